/*
 * Format choices for phone and date fields, each value carrying its display pattern as a
 * Description attribute; the patterns are plain text and nothing here parses or checks them.
 */
namespace Galtarix.FormXtra.Engine.Interface {

  /// <summary>
  /// SevenOrTenDigit is 0, so a RecognitionSettings object whose constructor never assigns
  /// PhoneFormat reports SevenOrTenDigit.
  /// </summary>
  public enum PhoneFormat {
    [System.ComponentModel.Description("[###-]###-####")]
    SevenOrTenDigit,
    [System.ComponentModel.Description("###-###-####")]
    TenDigit,
    [System.ComponentModel.Description("###-####")]
    SevenDigit,
    [System.ComponentModel.Description("###")]
    AreaCode
  };

  /// <summary>
  /// MMDDYYYY is 0 and becomes the DateFormat of any settings object whose constructor doesn't set
  /// one, such as the full-name or credit-card overloads.
  /// </summary>
  public enum DateFormat {
    [System.ComponentModel.Description("MM/DD/YYYY")]
    MMDDYYYY,
    [System.ComponentModel.Description("MMMM DD, YYYY")]
    MMMMDDYYYY,
    [System.ComponentModel.Description("DD/MM/YYYY")]
    DDMMYYYY,
    [System.ComponentModel.Description("DD MMMM YYYY")]
    DDMMMMYYYY,
    [System.ComponentModel.Description("YYYY")]
    YYYY,
    [System.ComponentModel.Description("MM")]
    MM,
    [System.ComponentModel.Description("DD")]
    DD,
    [System.ComponentModel.Description("MM/YYYY")]
    MMYYYY,
    [System.ComponentModel.Description("MM/DD")]
    MMDD,
    [System.ComponentModel.Description("YYYY/MM/DD")]
    YYYYMMDD,
    [System.ComponentModel.Description("Generic (US)")]
    GenericUS,
    [System.ComponentModel.Description("Generic (European)")]
    GenericEuropean,
    [System.ComponentModel.Description("Unspecified (US or European)")]
    Unspecified
  };

}
