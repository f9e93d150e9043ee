using Galtarix.FormXtra.Engine.Interface;
using Xunit;

namespace Galtarix.Tests
{
    /// <summary>
    /// Checks that RecognitionSettings compares by value and hashes consistently, including on null
    /// and empty values. It also checks which defaults each constructor overload fills in for the
    /// fields it does not take.
    /// </summary>
    public class RecognitionSettingsTests
    {
        [Fact]
        public void SettingsCompareByValue()
        {
            // This overload takes a date format and a valid-dates range.
            var dates = new RecognitionSettings(Language.English, WritingStyle.Handprint, DateFormat.MMDD, new ValidDates("01/01", "12/31"));
            var sameDates = new RecognitionSettings(Language.English, WritingStyle.Handprint, DateFormat.MMDD, new ValidDates("01/01", "12/31"));
            Assert.True(dates.Equals(sameDates));
            Assert.Equal(dates.GetHashCode(), sameDates.GetHashCode());
            // A different end date, or no range at all, makes the settings unequal.
            Assert.NotEqual(dates, new RecognitionSettings(Language.English, WritingStyle.Handprint, DateFormat.MMDD, new ValidDates("01/01", "12/30")));
            Assert.NotEqual(dates, new RecognitionSettings(Language.English, WritingStyle.Handprint, DateFormat.MMDD, null));

            var ab = new RecognitionSettings(Language.English, FieldType.Alpha, WritingStyle.Cursive, new[] { "a", "b" });
            Assert.Equal(ab, new RecognitionSettings(Language.English, FieldType.Alpha, WritingStyle.Cursive, new[] { "a", "b" }));
            // Vocabulary order counts: ["a", "b"] and ["b", "a"] are unequal.
            Assert.NotEqual(ab, new RecognitionSettings(Language.English, FieldType.Alpha, WritingStyle.Cursive, new[] { "b", "a" }));

            var empty = new RecognitionSettings(Language.English, FieldType.Alpha, WritingStyle.Cursive, new string[] { });
            var none = new RecognitionSettings(Language.English, FieldType.Alpha, WritingStyle.Cursive, (string[])null);
            // An empty vocabulary and a null one are unequal but hash the same. That is allowed,
            // since equal hashes do not require equality.
            Assert.False(empty.Equals(none));
            Assert.Equal(empty.GetHashCode(), none.GetHashCode());
            // Comparing with an object of another type gives false.
            Assert.False(empty.Equals("not settings"));
        }

        [Fact]
        public void ConstructorsSetTheirDefaults()
        {
            var plain = new RecognitionSettings(Language.French, FieldType.Numeric, WritingStyle.BoxedHandprint);
            // The plain constructor gives an empty vocabulary, not a null one.
            Assert.Empty(plain.VocabularyFiles);
            Assert.Equal((SpeedAccuracyMode.Default, false, false, LineRemovalMode.None, BoxRemovalMode.None),
                (plain.SpeedAccuracyMode, plain.Deskew, plain.RemoveNoise, plain.LineRemovalMode, plain.BoxRemovalMode));

            var fullName = new RecognitionSettings(Language.English, WritingStyle.Handprint, FullNameFormat.LastFirst);
            Assert.Equal((FieldType.FullName, FullNameFormat.LastFirst), (fullName.FieldType, fullName.FullNameFormat));

            // The credit-card overload sets the field type itself and still defaults DateFormat to
            // MMDDYYYY.
            var card = new RecognitionSettings(Language.English, WritingStyle.Handprint, Country.CA, true);
            Assert.Equal((FieldType.CreditCardNumber, Country.CA, true, DateFormat.MMDDYYYY),
                (card.FieldType, card.CountryISO, card.UseCheckSum, card.DateFormat));

            // The trailing true in this overload sets RemoveNoise and leaves Deskew false.
            var noisy = new RecognitionSettings(Language.English, FieldType.Alpha, WritingStyle.Cursive, new[] { "v" }, SpeedAccuracyMode.Accuracy, true);
            Assert.Equal((SpeedAccuracyMode.Accuracy, true, false), (noisy.SpeedAccuracyMode, noisy.RemoveNoise, noisy.Deskew));

            // A lone bool after the writing style sets Deskew, and a lone string sets
            // SpecialCharset.
            Assert.True(new RecognitionSettings(Language.English, FieldType.Alpha, WritingStyle.Cursive, true).Deskew);
            Assert.Equal("0-9", new RecognitionSettings(Language.English, FieldType.Alpha, WritingStyle.Cursive, "0-9").SpecialCharset);
        }
    }
}
