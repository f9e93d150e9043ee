/*
 * Field kinds as single-bit values that can be ORed into masks, plus three named masks built from
 * them.
 */
namespace Galtarix.FormXtra.Engine.Interface {

  /// <summary>
  /// No [Flags] attribute is applied, so ToString on a combined value prints a bare number unless
  /// it equals a named mask, as Alpha | Numeric prints "3".
  /// </summary>
  public enum FieldType {
    None = 0,
    Alpha = 1,
    Numeric = 2,
    Alphanumeric = 4,
    Address = 8,
    Age = 0x00000010,
    Amount = 0x00000020,
    Barcode = 0x00000040,
    CheckBox = 0x00000080,
    CreditCardNumber = 0x00000100,
    Date = 0x00000200,
    Empty = 0x00000400,
    FirstName = 0x00000800,
    FullName = 0x00001000,
    LastName = 0x00002000,
    MiddleName = 0x00004000,
    Phone = 0x00008000,
    PostnetBarcode = 0x00010000,
    SocialSecurityNumber = 0x00020000,
    Length = 0x00040000,
    Measure = 0x00080000,

    CheckType = 0x00100000,
    CheckAmount = 0x00200000,
    CheckDate = 0x00400000,
    CheckNumber = 0x00800000,
    CheckMICRLine = 0x01000000,
    /// <summary>
    /// CheckReader ORs the five check bits, 0x00100000 through 0x01000000, giving 0x01F00000.
    /// </summary>
    CheckReader = CheckType | CheckAmount | CheckDate | CheckNumber | CheckMICRLine,

    Signature = 0x02000000,
    Logo = 0x04000000,
    Initials = 0x08000000,
    HandwritingPresence = 0x10000000,
    Vendor = 0x20000000,
    PageOfPages = 0x40000000,

    Complex = Vendor | PageOfPages,
    /// <summary>
    /// 0x7C0FFFFF holds the low 20 bits, Alpha through Measure, plus Logo through PageOfPages, so
    /// All leaves out Signature and every check bit.
    /// </summary>
    All = 0x7C0FFFFF
  }

}
