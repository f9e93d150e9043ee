/*
 * Decodes a binary request into an Image and RecognitionSettings, runs the injected engine on them
 * and encodes the result into a new byte array; EncodeException builds the error reply instead.
 * Fields carry no tags, so the read order in ReadImage and ReadSettings must match the sender's
 * write order exactly; one field out of place shifts all later ones.
 */
using FoX.IPC.Server.Interface;
using Galtarix.FormXtra.Engine.Interface;
using Microsoft.Extensions.Logging;
using System;
using System.IO;

namespace Galtarix.FormXtra.Server
{
    /// <summary>
    /// A request is the Image (width, height, stride, DPI, pixel format, then the length and bytes
    /// of the data) and its RecognitionSettings in the order of their 17-argument constructor. The
    /// reply starts with true and holds the RecognitionResult, or with false and holds the
    /// exception's type name and message.
    /// </summary>
    public class MessageProcessor : IProcessor
    {
        private readonly IEngine _engine;
        private readonly ILogger<MessageProcessor> _log;

        public MessageProcessor(IEngine engine, ILogger<MessageProcessor> log)
        {
            _engine = engine ?? throw new ArgumentNullException(nameof(engine));
            _log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public ArraySegment<byte> ProcessMessage(ArraySegment<byte> request)
        {
            // The stream covers only Offset to Offset plus Count of the array; reading past that
            // throws EndOfStreamException, which propagates to the caller.
            using (var reader = new BinaryReader(new MemoryStream(request.Array, request.Offset, request.Count)))
            {
                var image = ReadImage(reader);
                // Settings start right after the image data; any bytes after the settings are
                // ignored.
                var settings = ReadSettings(reader);
                _log.LogDebug($"Recognizing a {image.Width}x{image.Height} field of type {settings.FieldType}...");
                // Engine exceptions propagate; no error reply is built here.
                var result = _engine.Recognize(image, settings);

                // The reply is encoded only after Recognize returns, so a success reply is never
                // partial; the count written first lets a reader size its array before the
                // character entries.
                return Encode(writer =>
                {
                    writer.Write(true);
                    writer.Write(result.TextResult);
                    writer.Write(result.Confidence);
                    writer.Write(result.Characters.Length);
                    foreach (var character in result.Characters)
                    {
                        writer.Write(character.Result);
                        writer.Write(character.Confidence);
                        writer.Write(character.Left);
                        writer.Write(character.Top);
                        writer.Write(character.Width);
                        writer.Write(character.Height);
                    }
                });
            }
        }

        public ArraySegment<byte> EncodeException(Exception exception)
        {
            return Encode(writer =>
            {
                writer.Write(false);
                // Only the type name and message travel; the stack trace and inner exceptions are
                // dropped.
                writer.Write(exception.GetType().FullName);
                writer.Write(exception.Message);
            });
        }

        /// <summary>
        /// Flush empties the writer's buffer first; ToArray copies just the written length, not the
        /// stream's capacity.
        /// </summary>
        private static ArraySegment<byte> Encode(Action<BinaryWriter> write)
        {
            using (var ms = new MemoryStream())
            using (var writer = new BinaryWriter(ms))
            {
                write(writer);
                writer.Flush();
                return new ArraySegment<byte>(ms.ToArray());
            }
        }

        private static Image ReadImage(BinaryReader reader)
        {
            var width = reader.ReadInt32();
            var height = reader.ReadInt32();
            var stride = reader.ReadInt32();
            var dpi = reader.ReadInt32();
            var pixelFormat = (PixelFormat)reader.ReadInt32();
            // A negative length makes ReadBytes throw; a length past the end returns only the
            // remaining bytes, without error.
            var data = reader.ReadBytes(reader.ReadInt32());
            return new Image(width, height, stride, dpi, pixelFormat, new ArraySegment<byte>(data));
        }

        /// <summary>
        /// ValidDates is one false byte when absent; on true the ternary reads both flagged
        /// strings, which keeps later fields aligned.
        /// </summary>
        private static RecognitionSettings ReadSettings(BinaryReader reader)
        {
            // Arguments are evaluated from left to right, in the order they were written.
            return new RecognitionSettings(
                (Language)reader.ReadInt32(),
                (FieldType)reader.ReadInt32(),
                (WritingStyle)reader.ReadInt32(),
                (SpeedAccuracyMode)reader.ReadInt32(),
                ReadStrings(reader),
                (PhoneFormat)reader.ReadInt32(),
                (DateFormat)reader.ReadInt32(),
                reader.ReadBoolean() ? new ValidDates(ReadString(reader), ReadString(reader)) : null,
                (Country)reader.ReadInt32(),
                reader.ReadBoolean(),
                ReadString(reader),
                ReadString(reader),
                (FullNameFormat)reader.ReadInt32(),
                reader.ReadBoolean(),
                (LineRemovalMode)reader.ReadInt32(),
                (BoxRemovalMode)reader.ReadInt32(),
                reader.ReadBoolean());
        }

        /// <summary>
        /// A string is preceded by a flag, false for null.
        /// </summary>
        private static string ReadString(BinaryReader reader)
        {
            // Null is the single byte false, while "" is true followed by a zero length.
            return reader.ReadBoolean() ? reader.ReadString() : null;
        }

        /// <summary>
        /// An array is preceded by its length, -1 for null.
        /// </summary>
        private static string[] ReadStrings(BinaryReader reader)
        {
            // Any negative count gives null and 0 gives an empty array; the array is allocated at
            // the stated count before any element is read.
            var count = reader.ReadInt32();
            if (count < 0)
                return null;
            var strings = new string[count];
            for (var i = 0; i < count; i++)
                strings[i] = ReadString(reader);
            return strings;
        }
    }
}
