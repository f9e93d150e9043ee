/*
 * Get-only bundle of options for one recognition call, built through constructor overloads that
 * mostly chain down to the three-argument constructor, which writes the baseline values; each
 * longer overload then overwrites only what it adds. Properties that no constructor in a chain
 * assigns keep their type defaults: PhoneFormat SevenOrTenDigit, DateFormat MMDDYYYY, CountryISO
 * Unknown, FullNameFormat FirstLast, with Template, SpecialCharset and ValidDates left null.
 * Equals compares every property by value, and GetHashCode mixes the same properties.
 */
using System;
using System.ComponentModel;

namespace Galtarix.FormXtra.Engine.Interface {

  public enum WritingStyle {
    Cursive = 0x1,
    Handprint = 0x2,
    BoxedHandprint = 0x4
  }

  public enum SpeedAccuracyMode {
    [Description("Accuracy")]
    Accuracy, 
    [Description("Speed")]
    Speed,
    [Description("Default")]
    Default
  }

  public enum FullNameFormat {
    [Description("First Last")]
    FirstLast, 
    [Description("Last, First")]
    LastFirst
  }

  public class RecognitionSettings {

    //
    // The main constructor with fullname format.
    //
    public RecognitionSettings(
      Language language, 
      WritingStyle writingStyle, 
      FullNameFormat fullNameFormat) : this(
      language,
      FieldType.FullName,
      writingStyle,
      new string[] { }) {
        // Chains through the string[] overload with an empty vocabulary, so FieldType is fixed to
        // FullName and only FullNameFormat is added on top of the baseline.
        FullNameFormat = fullNameFormat;
    }

    //
    // The main constructor with credit card number format.
    //
    public RecognitionSettings(
      Language language, 
      WritingStyle writingStyle, 
      Country countryISO,
      bool useCheckSum) : this(
      language,
      FieldType.CreditCardNumber,
      writingStyle,
      new string[] { }) {
        // FieldType is fixed to CreditCardNumber, and CountryISO and UseCheckSum are the only
        // options added on top of the baseline.
        CountryISO = countryISO;
        UseCheckSum = useCheckSum;
    }

    //
    // The main constructor with date format.
    //
    public RecognitionSettings(
      Language language, 
      WritingStyle writingStyle, 
      DateFormat dateFormat,
      ValidDates dates) : this(
      language,
      FieldType.Date,
      writingStyle,
      new string[] { }) {
        DateFormat = dateFormat;
        // A null dates argument leaves ValidDates null; otherwise a new ValidDates with the same
        // two strings is stored, so the settings never keep the caller's instance.
        if (dates != null)
          ValidDates = new ValidDates(dates.StartDate, dates.EndDate);
    }

    //
    // The main wide-options constructor.
    //
    public RecognitionSettings(
      Language language, 
      FieldType fieldType,
      WritingStyle writingStyle,
      SpeedAccuracyMode speedAccuracyMode,
      string[] vocabularyFiles,
      PhoneFormat phoneFormat,
      DateFormat dateFormat,
      ValidDates dates,
      Country countryISO,
      bool useCheckSum,
      string strTemplate,
      string specialCharset,
      FullNameFormat fullNameFormat,
      bool removeNoise,
      LineRemovalMode lineRemovalMode,
      BoxRemovalMode boxRemovalMode,
      bool deskew) : this(
      language,
      fieldType,
      writingStyle,
      vocabularyFiles,
      speedAccuracyMode,
      removeNoise) {
        // The chain runs from this overload to the six-argument one, then the five-argument one,
        // then the string[] one, then the three-argument one, so vocabulary, speed mode and noise
        // removal are already set and this body adds the remaining eleven options.
        PhoneFormat = phoneFormat;
        DateFormat = dateFormat;
        if (dates != null)
          ValidDates = new ValidDates(dates.StartDate, dates.EndDate);
        CountryISO = countryISO;
        UseCheckSum = useCheckSum;
        Template = strTemplate;
        SpecialCharset = specialCharset;
        FullNameFormat = fullNameFormat;
        LineRemovalMode = lineRemovalMode;
        BoxRemovalMode = boxRemovalMode;
        Deskew = deskew;
    }

    //
    // The wide-options constructor with noise removal.
    //
    public RecognitionSettings(
      Language language, 
      FieldType fieldType,
      WritingStyle writingStyle,
      string[] vocabularyFiles,
      SpeedAccuracyMode speedAccuracyMode,
      bool removeNoise) : this(
      language,
      fieldType,
      writingStyle,
      vocabularyFiles,
      speedAccuracyMode) {        
        // Unlike the five-argument (speed, removeNoise) overload, this one also takes a vocabulary
        // list and keeps whatever array is passed, including null.
        RemoveNoise = removeNoise;
    }

    //
    // The wide-options constructor with deskew.
    //
    public RecognitionSettings (
      Language language,
      FieldType fieldType,
      WritingStyle writingStyle,
      bool deskew) : this (
      language,
      fieldType,
      writingStyle) {
        // Only Deskew differs from the baseline; a bool fourth argument is what selects this
        // overload over the string, string[] and SpeedAccuracyMode ones.
        Deskew = deskew;
    }

    //
    // The wide-options constructor.
    //
    public RecognitionSettings(
      Language language, 
      FieldType fieldType,
      WritingStyle writingStyle,
      string[] vocabularyFiles,
      SpeedAccuracyMode speedAccuracyMode) : this(
      language, 
      fieldType, 
      writingStyle,
      vocabularyFiles) {
      // Overwrites the Default speed mode that the three-argument constructor, which runs first,
      // has already written.
      this.SpeedAccuracyMode = speedAccuracyMode;
    }

    //
    // The wide-options constructor.
    //
    public RecognitionSettings(
      Language language, 
      FieldType fieldType,
      WritingStyle writingStyle,
      string[] vocabularyFiles) : this(language, fieldType, writingStyle) {
        // Replaces the empty baseline array with the caller's array reference itself, so changing
        // its elements later changes what Equals and GetHashCode see; null is stored as null.
        VocabularyFiles = vocabularyFiles;
    }

    /// <summary>
    /// A bare null fourth argument is ambiguous between this string overload and the string[] one,
    /// so callers must cast it to choose.
    /// </summary>
    public RecognitionSettings(
      Language language,
      FieldType fieldType,
      WritingStyle writingStyle,
      string specialCharset) : this(language, fieldType, writingStyle) {
        SpecialCharset = specialCharset;
    }
    //
    // The wide-options constructor.
    //
    public RecognitionSettings(
      Language language, 
      FieldType fieldType,
      WritingStyle writingStyle,
      SpeedAccuracyMode speedAccuracyMode) : this(language, fieldType, writingStyle) {
      // Same effect as the vocabulary-and-speed overload, but the vocabulary stays the empty
      // baseline array.
      this.SpeedAccuracyMode = speedAccuracyMode;
    }

    /// <summary>
    /// Sets its fields directly without chaining; Deskew, LineRemovalMode and BoxRemovalMode keep
    /// their type defaults, false and None, which match what the three-argument constructor writes.
    /// </summary>
    public RecognitionSettings (
      Language language,
      FieldType fieldType,
      WritingStyle writingStyle,
      SpeedAccuracyMode speedAccuracyMode,
      bool removeNoise) {
      WritingStyle = writingStyle;
      Language = language;
      FieldType = fieldType;
      VocabularyFiles = new string [] { };
      SpeedAccuracyMode = speedAccuracyMode;
      RemoveNoise = removeNoise;
    }

    /// <summary>
    /// Standalone overload selected by a LineRemovalMode fifth argument; apart from
    /// SpeedAccuracyMode and LineRemovalMode, it writes the same values as the baseline.
    /// </summary>
    public RecognitionSettings (
      Language language,
      FieldType fieldType,
      WritingStyle writingStyle,
      SpeedAccuracyMode speedAccuracyMode,
      LineRemovalMode lineRemovalMode) {
      WritingStyle = writingStyle;
      Language = language;
      FieldType = fieldType;
      VocabularyFiles = new string[] { };
      SpeedAccuracyMode = speedAccuracyMode;
      RemoveNoise = false;
      LineRemovalMode = lineRemovalMode;
      BoxRemovalMode = BoxRemovalMode.None;
    }
    /// <summary>
    /// Standalone overload selected by a BoxRemovalMode fifth argument; like the LineRemovalMode
    /// overload, it writes every baseline field itself instead of chaining.
    /// </summary>
    public RecognitionSettings (
      Language language,
      FieldType fieldType,
      WritingStyle writingStyle,
      SpeedAccuracyMode speedAccuracyMode,
      BoxRemovalMode boxRemovalMode) {
      WritingStyle = writingStyle;
      Language = language;
      FieldType = fieldType;
      VocabularyFiles = new string [] { };
      SpeedAccuracyMode = speedAccuracyMode;
      Deskew = false;
      RemoveNoise = false;
      LineRemovalMode = LineRemovalMode.None;
      BoxRemovalMode = boxRemovalMode;
    }
    /// <summary>
    /// Baseline that most overloads chain to: an empty vocabulary, Default speed, and every cleanup
    /// step off.
    /// </summary>
    public RecognitionSettings (
      Language language,
      FieldType fieldType,
      WritingStyle writingStyle) {
      WritingStyle = writingStyle;
      Language = language;
      FieldType = fieldType;
      VocabularyFiles = new string [] { };
      SpeedAccuracyMode = SpeedAccuracyMode.Default;
      Deskew = false;
      RemoveNoise = false;
      LineRemovalMode = LineRemovalMode.None;
      BoxRemovalMode = BoxRemovalMode.None;
    }

    public Language Language { get; }

    public FieldType FieldType { get; }

    public bool RemoveNoise { get; }

    public PhoneFormat PhoneFormat { get; }

    public WritingStyle WritingStyle { get; }

    /// <summary>
    /// Can be null when a vocabulary overload receives null; Equals and GetHashCode both handle
    /// that case.
    /// </summary>
    public string[] VocabularyFiles { get; }

    public DateFormat DateFormat { get; }

    /// <summary>
    /// Null unless a date-taking overload received a non-null ValidDates.
    /// </summary>
    public ValidDates ValidDates { get; }

    public bool UseCheckSum { get; }

    public Country CountryISO { get; }

    public string Template { get; }

    public string SpecialCharset { get; }

    public SpeedAccuracyMode SpeedAccuracyMode { get; }

    public FullNameFormat FullNameFormat { get; }

    public LineRemovalMode LineRemovalMode { get; }

    public BoxRemovalMode BoxRemovalMode { get; }

    public bool Deskew { get; }

    public override bool Equals(object obj) {
      // Any object that is not RecognitionSettings, including null, becomes null through as and so
      // compares unequal.
      return Equals(obj as RecognitionSettings);
    }

    public bool Equals(RecognitionSettings other) {
      if (other == null)
        return false;
      // Every property takes part; ValidDates is compared through its two strings rather than by
      // reference, so two separately built ranges with the same start and end match.
      if (Language.Equals(other.Language) &&
          FieldType == other.FieldType &&
          RemoveNoise == other.RemoveNoise &&
          PhoneFormat == other.PhoneFormat &&
          WritingStyle == other.WritingStyle &&
          VocabularyFilesAreSame(VocabularyFiles, other.VocabularyFiles) &&
          DateFormat == other.DateFormat &&
          ValidDates?.StartDate == other.ValidDates?.StartDate &&
          ValidDates?.EndDate == other.ValidDates?.EndDate &&
          UseCheckSum == other.UseCheckSum &&
          CountryISO == other.CountryISO &&
          Template == other.Template &&
          SpecialCharset == other.SpecialCharset &&
          SpeedAccuracyMode == other.SpeedAccuracyMode &&
          FullNameFormat == other.FullNameFormat &&
          LineRemovalMode == other.LineRemovalMode &&
          BoxRemovalMode == other.BoxRemovalMode &&
          Deskew == other.Deskew)
        return true;
      else
        return false;
    }

    /// <summary>
    /// Comparison is order-sensitive: {"a","b"} and {"b","a"} differ, and an empty array differs
    /// from null.
    /// </summary>
    private static bool VocabularyFilesAreSame(string[] vocabularyFiles1,
      string[] vocabularyFiles2) {
      if (vocabularyFiles1 == null && vocabularyFiles2 == null)
        return true;
      if (vocabularyFiles1 == null || vocabularyFiles2 == null)
        return false;
      if (vocabularyFiles1.Length != vocabularyFiles2.Length)
        return false;
      // Each pair is compared with string ==, which is ordinal and case-sensitive, so paths that
      // differ only in letter case count as different.
      for (int i = 0; i != vocabularyFiles1.Length; ++i)
        if (vocabularyFiles1[i] != vocabularyFiles2[i])
          return false;
      return true;
    }

    /// <summary>
    /// Seeds with 17 and folds in each property with multiplier 23, then adds vocabulary files with
    /// multiplier 31; unchecked lets the products wrap on overflow instead of throwing.
    /// </summary>
    public override int GetHashCode() {
      unchecked {
        int hash = 17;
        hash = hash * 23 + Language.GetHashCode();
        hash = hash * 23 + FieldType.GetHashCode();
        hash = hash * 23 + RemoveNoise.GetHashCode();
        hash = hash * 23 + PhoneFormat.GetHashCode();
        hash = hash * 23 + WritingStyle.GetHashCode();
        hash = hash * 23 + DateFormat.GetHashCode();
        // ValidDates contributes its own value-based hash, and a missing range contributes 0.
        hash = hash * 23 + (ValidDates?.GetHashCode() ?? 0);
        hash = hash * 23 + UseCheckSum.GetHashCode();
        hash = hash * 23 + CountryISO.GetHashCode();
        hash = hash * 23 + (Template?.GetHashCode() ?? 0);
        hash = hash * 23 + (SpecialCharset?.GetHashCode() ?? 0);
        hash = hash * 23 + SpeedAccuracyMode.GetHashCode();
        hash = hash * 23 + FullNameFormat.GetHashCode();
        hash = hash * 23 + LineRemovalMode.GetHashCode ();
        hash = hash * 23 + BoxRemovalMode.GetHashCode ();
        hash = hash * 23 + Deskew.GetHashCode();
        // Files are mixed in list order, matching the order-sensitive comparison, so reordering
        // files changes the hash; null entries add 0 but still apply the multiplier.
        if (VocabularyFiles != null)
          foreach (var vocabularyFile in VocabularyFiles)
            hash = hash * 31 + (vocabularyFile?.GetHashCode() ?? 0);
        return hash;
      }
    }
  }

}
