/*
 * Checks that a request built by HostClient.EncodeRequest goes through
 * MessageProcessor.ProcessMessage and reaches the engine unchanged. It also checks that the reply
 * decodes back with HostClient.ReadReply. A recording engine captures what the processor passes to
 * it and returns a fixed result.
 */
using System;
using Galtarix.FormXtra.Engine.Interface;
using Galtarix.FormXtra.Parent;
using Galtarix.FormXtra.Server;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Galtarix.Tests
{
    public class MessageProcessorTests
    {
        /// <summary>
        /// Keeps the last image and settings it was given and always answers "A" with confidence
        /// 91.
        /// </summary>
        private class RecordingEngine : IEngine
        {
            public Image Image;
            public RecognitionSettings Settings;

            public RecognitionResult Recognize(Image image, RecognitionSettings settings)
            {
                Image = image;
                Settings = settings;
                // The character values 'A', 91, 1, 2, 3, 4 are read back as Result, Confidence,
                // Left, Top, Width and Height.
                return new RecognitionResult("A", 91, new[] { new Character('A', 91, 1, 2, 3, 4) });
            }
        }

        [Fact]
        public void ImageAndSettingsReachTheEngineUnchanged()
        {
            // The segment takes the 8 bytes from index 1, leaving out the 9 at each end, so only
            // those 8 bytes may reach the engine.
            var image = new Image(3, 2, 4, 200, PixelFormat.Format24bppRgb, new ArraySegment<byte>(new byte[] { 9, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, 1, 8));
            // Every optional setting is given a value here, so that each one is carried through
            // encoding.
            var everyField = new RecognitionSettings(Language.German, FieldType.Date, WritingStyle.Cursive,
                SpeedAccuracyMode.Speed, new[] { "a.voc", "b.voc" }, PhoneFormat.TenDigit, DateFormat.DDMMYYYY,
                new ValidDates("01/01/2020", "31/12/2030"), Country.DE, true, "##", "-/", FullNameFormat.LastFirst,
                true, LineRemovalMode.HorizontalLines, BoxRemovalMode.RemoveCombs, true);
            // Nulls stay null: a null vocabulary differs from an empty one.
            var nulls = new RecognitionSettings(Language.English, FieldType.Alpha, WritingStyle.Handprint,
                SpeedAccuracyMode.Default, null, PhoneFormat.SevenDigit, DateFormat.YYYY, null, Country.US, false,
                null, null, FullNameFormat.FirstLast, false, LineRemovalMode.None, BoxRemovalMode.None, false);

            // A new engine and processor are made for each settings value, so nothing recorded in
            // one pass carries into the next.
            foreach (var settings in new[] { everyField, nulls })
            {
                var engine = new RecordingEngine();
                var processor = new MessageProcessor(engine, NullLogger<MessageProcessor>.Instance);

                var reply = processor.ProcessMessage(new ArraySegment<byte>(HostClient.EncodeRequest(image, settings)));

                // This comparison relies on RecognitionSettings comparing by value, because the
                // engine receives a decoded copy.
                Assert.Equal(settings, engine.Settings);
                Assert.Equal((3, 2, 4, 200, PixelFormat.Format24bppRgb),
                    (engine.Image.Width, engine.Image.Height, engine.Image.Stride, engine.Image.DPI, engine.Image.PixelFormat));
                // The engine's data must hold the same 8 bytes as the segment sent.
                Assert.Equal(image.Data, engine.Image.Data);
                var result = HostClient.ReadReply(reply.ToArray());
                Assert.Equal(("A", 91), (result.TextResult, result.Confidence));
                Assert.Equal(('A', 91, 1, 2, 3, 4), (result.Characters[0].Result, result.Characters[0].Confidence,
                    result.Characters[0].Left, result.Characters[0].Top, result.Characters[0].Width, result.Characters[0].Height));
            }
        }
    }
}
