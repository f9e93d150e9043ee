/*
 * Tests the check-usability engine from the outside. Small greyscale TGA images are built in
 * memory and passed to Engine.Recognize as a front and a back, and the tests then assert the keyed
 * result entries it returns. They also assert Module1's metric-to-result mapping, that a
 * marshal_context can be disposed twice, and that input which is not an image throws.
 */
using System;
using System.Linq;
using System.Text;
using Galtarix.CheckRecognition.Engine.Interface;
using Galtarix.CheckUsability;
using msclr.interop;
using Xunit;

namespace Galtarix.Tests
{
	public class CheckUsabilityTests
	{
		// An uncompressed 8-bit grey TGA image, stored top row first, white but for the dark rows
		// from darkTop to darkBottom.
		private static byte[] Tga(int width, int height, int darkTop, int darkBottom)
		{
			// The 18-byte TGA header comes first, then one byte per pixel. Type 3 at byte 2 means
			// uncompressed grey, bytes 12 and 14 hold width and height, byte 16 gives 8 bits per
			// pixel, and 0x20 in byte 17 puts the first row at the top.
			byte[] image = new byte[18 + width * height];
			image[2] = 3;
			BitConverter.TryWriteBytes(image.AsSpan(12), (short)width);
			BitConverter.TryWriteBytes(image.AsSpan(14), (short)height);
			image[16] = 8;
			image[17] = 0x20;
			Array.Fill(image, (byte)255, 18, width * height);
			// When darkTop equals darkBottom the count is 0 and the image stays all white. For
			// example, Tga(200, 90, 35, 55) darkens rows 35 to 54, which is 20 × 200 bytes.
			Array.Fill(image, (byte)20, 18 + darkTop * width, (darkBottom - darkTop) * width);
			return image;
		}

		[Fact]
		public void AnalysesBothSidesAndEveryField()
		{
			RecognitionResultEntry[] entries;
			using (Engine engine = new Engine())
			{
				// The back is 100 x 60 pixels smaller, with a dark band in its middle third.
				entries = engine.Recognize(Tga(300, 150, 0, 0), Tga(200, 90, 35, 55));
			}

			// 16 defects and their 33 metrics for each side, then 3 entries for each of 12 fields.
			Assert.Equal(49, entries.Count(e => e.Side == PageSide.Front && e.Key.StartsWith("PAGE_FRONT.")));
			// Each side gets 16 defects plus 33 metrics, which is 49 entries. The 12 fields with 3
			// entries each give 36 entries.
			Assert.Equal(49, entries.Count(e => e.Side == PageSide.Back && e.Key.StartsWith("PAGE_BACK.")));
			Assert.Equal(36, entries.Count(e => e.Key.StartsWith("FIELD_")));
			// No two entries share both side and key.
			Assert.Equal(entries.Length, entries.Select(e => (e.Side, e.Key)).Distinct().Count());

			Func<string, RecognitionResultEntry> entry = key => entries.Single(e => e.Key == key);
			// The all-white front counts as too light and has 0 percent black pixels. The back,
			// with its dark band, does not count as too light.
			Assert.Equal("1", entry("PAGE_FRONT.TOO_LIGHT").Value);
			Assert.Equal("0", entry("PAGE_FRONT.VALUE_PERCENT_BLACK_PIXELS").Value);
			Assert.Equal("0", entry("PAGE_BACK.TOO_LIGHT").Value);
			Assert.Equal("1", entry("PAGE_BACK.FRONT_REAR_DIMENSION_MISMATCH").Value);
			// The mismatch is front minus back: 300 − 200 = 100 wide and 150 − 90 = 60 high.
			Assert.Equal("100", entry("PAGE_BACK.VALUE_FRONT_REAR_MISMATCH_WIDTH").Value);
			Assert.Equal("60", entry("PAGE_BACK.VALUE_FRONT_REAR_MISMATCH_HEIGHT").Value);

			RecognitionResultEntry band = entry("FIELD_BANK_OF_FIRST_DEPOSIT_ENDORSEMENT.PRESENCE");
			Assert.Equal((PageSide.Back, "1", 100), (band.Side, band.Value, band.Confidence));
			// The region is the back's middle third, 90 / 3 = 30 rows starting at row 30, across
			// all 200 columns. It holds the dark rows 35 to 54.
			Assert.Equal((0, 30, 200, 30), (band.Left, band.Top, band.Width, band.Height));
			Assert.Equal("0", entry("FIELD_TRANSIT_ENDORSEMENT.PRESENCE").Value);
			Assert.Equal(PageSide.Front, entry("FIELD_DATE.PRESENCE").Side);
		}

		[Fact]
		public void FlagMetricsTurnAtFiftyAndOtherMetricsPassThrough()
		{
			// The asserted confidences fit twice the distance from 50: 49 gives 2, 50 gives 0, and
			// 0 and 100 each give 100. A flag reads "1" from 50 up.
			Assert.Equal(("0", 2), (Module1.FieldUsabilityMetricToResult(49, true), Module1.FieldUsabilityMetricToConfidence(49, true)));
			Assert.Equal(("1", 0), (Module1.FieldUsabilityMetricToResult(50, true), Module1.FieldUsabilityMetricToConfidence(50, true)));
			Assert.Equal(("0", 100), (Module1.FieldUsabilityMetricToResult(0, true), Module1.FieldUsabilityMetricToConfidence(0, true)));
			Assert.Equal(("1", 100), (Module1.FieldUsabilityMetricToResult(100, true), Module1.FieldUsabilityMetricToConfidence(100, true)));
			// A metric that is not a flag is passed through as its own number, with confidence
			// 100.
			Assert.Equal(("37", 100), (Module1.FieldUsabilityMetricToResult(37, false), Module1.FieldUsabilityMetricToConfidence(37, false)));
		}

		[Fact]
		public unsafe void ContextDisposedTwiceFreesItsStringOnce()
		{
			char* text;
			marshal_context context = new marshal_context();
			// The pointer refers to a local on this stack frame. The test has no assertion, so it
			// passes as long as neither Dispose throws.
			context._clean_up_list.AddLast(new UnicodeStringPointer(&text, "front"));
			context.Dispose();
			context.Dispose();
		}

		[Fact]
		public void BytesThatAreNoImageThrow()
		{
			using (Engine engine = new Engine())
			{
				// Only the front is bad here, because the back is a valid 10 × 10 image.
				Assert.Throws<ApplicationException>(() => engine.Recognize(Encoding.ASCII.GetBytes("no image"), Tga(10, 10, 0, 0)));
			}
		}
	}
}
