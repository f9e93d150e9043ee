// Stand-in for the parent program that starts Galtarix.FormXtra.Host: it creates the semaphore,
// starts the host, waits for the release, connects to the pipe and sends field images. Main sends
// one image file and prints the reply.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using FoX.IPC.Server;
using Galtarix.FormXtra.Engine.Interface;
using StbImageSharp;

namespace Galtarix.FormXtra.Parent
{
    public sealed class HostClient : IDisposable
    {
        private const int TIMEOUT = 30000;

        private readonly Semaphore _semaphore;
        private readonly NamedPipeClientStream _pipe;

        public HostClient() : this(Environment.ProcessId)
        {
        }

        /// <summary>
        /// Starts the host to watch the given parent process, under a fresh pipe name.
        /// </summary>
        public HostClient(int parentProcessId)
        {
            var name = "formxtra_" + Guid.NewGuid().ToString("N");
            _semaphore = new Semaphore(0, 1, name);
            Host = Process.Start("dotnet", new[] {
                Path.Combine(AppContext.BaseDirectory, "Galtarix.FormXtra.Host.dll"),
                "-p", parentProcessId.ToString(), "-n", name });
            if (!_semaphore.WaitOne(TIMEOUT))
                throw new TimeoutException("The host did not release the semaphore.");
            _pipe = new NamedPipeClientStream(".", name, PipeDirection.InOut);
            _pipe.Connect(TIMEOUT);
        }

        public Process Host { get; }

        public RecognitionResult Recognize(Image image, RecognitionSettings settings)
        {
            return ReadReply(Send(EncodeRequest(image, settings)));
        }

        /// <summary>
        /// Sends one message, a 4-byte length and its bytes, and returns the reply's bytes.
        /// </summary>
        public byte[] Send(byte[] request)
        {
            var writer = new BinaryWriter(_pipe);
            writer.Write(request.Length);
            writer.Write(request);
            writer.Flush();
            var reader = new BinaryReader(_pipe);
            return reader.ReadBytes(reader.ReadInt32());
        }

        public static byte[] EncodeRequest(Image image, RecognitionSettings settings)
        {
            using (var ms = new MemoryStream())
            using (var writer = new BinaryWriter(ms))
            {
                writer.Write(image.Width);
                writer.Write(image.Height);
                writer.Write(image.Stride);
                writer.Write(image.DPI);
                writer.Write((int)image.PixelFormat);
                writer.Write(image.Data.Count);
                writer.Write(image.Data.Array, image.Data.Offset, image.Data.Count);

                writer.Write((int)settings.Language);
                writer.Write((int)settings.FieldType);
                writer.Write((int)settings.WritingStyle);
                writer.Write((int)settings.SpeedAccuracyMode);
                writer.Write(settings.VocabularyFiles?.Length ?? -1);
                foreach (var vocabularyFile in settings.VocabularyFiles ?? new string[] { })
                    WriteString(writer, vocabularyFile);
                writer.Write((int)settings.PhoneFormat);
                writer.Write((int)settings.DateFormat);
                writer.Write(settings.ValidDates != null);
                if (settings.ValidDates != null)
                {
                    WriteString(writer, settings.ValidDates.StartDate);
                    WriteString(writer, settings.ValidDates.EndDate);
                }
                writer.Write((int)settings.CountryISO);
                writer.Write(settings.UseCheckSum);
                WriteString(writer, settings.Template);
                WriteString(writer, settings.SpecialCharset);
                writer.Write((int)settings.FullNameFormat);
                writer.Write(settings.RemoveNoise);
                writer.Write((int)settings.LineRemovalMode);
                writer.Write((int)settings.BoxRemovalMode);
                writer.Write(settings.Deskew);
                writer.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Returns the result of a reply, or throws with the type and message of an error reply.
        /// </summary>
        public static RecognitionResult ReadReply(byte[] reply)
        {
            using (var reader = new BinaryReader(new MemoryStream(reply)))
            {
                if (!reader.ReadBoolean())
                    throw new InvalidOperationException($"{reader.ReadString()}: {reader.ReadString()}");
                var text = reader.ReadString();
                var confidence = reader.ReadInt32();
                var characters = new Character[reader.ReadInt32()];
                for (var i = 0; i < characters.Length; i++)
                    characters[i] = new Character(reader.ReadChar(), reader.ReadInt32(), reader.ReadInt32(),
                        reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32());
                return new RecognitionResult(text, confidence, characters);
            }
        }

        private static void WriteString(BinaryWriter writer, string value)
        {
            writer.Write(value != null);
            if (value != null)
                writer.Write(value);
        }

        /// <summary>
        /// Closes the pipe and the semaphore; the host ends with the pipe or with its parent process.
        /// </summary>
        public void Dispose()
        {
            _pipe.Dispose();
            _semaphore.Dispose();
        }

        /// <summary>
        /// Usage: Galtarix.FormXtra.Parent IMAGE_FILE [FIELD_TYPE]
        /// </summary>
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("Usage: Galtarix.FormXtra.Parent IMAGE_FILE [FIELD_TYPE]");
                return 2;
            }
            var file = ImageResult.FromMemory(File.ReadAllBytes(args[0]), ColorComponents.Grey);
            var image = new Image(file.Width, file.Height, file.Width, 300, PixelFormat.Format8bppIndexed,
                new ArraySegment<byte>(file.Data));
            var fieldType = args.Length > 1 ? Enum.Parse<FieldType>(args[1]) : FieldType.Alphanumeric;
            var settings = new RecognitionSettings(Language.English, fieldType, WritingStyle.Handprint);

            using (var client = new HostClient())
            {
                var result = client.Recognize(image, settings);
                Console.WriteLine($"Text: \"{result.TextResult}\", confidence {result.Confidence}");
                foreach (var character in result.Characters)
                    Console.WriteLine($"'{character.Result}' confidence {character.Confidence}, " +
                        $"left {character.Left}, top {character.Top}, width {character.Width}, height {character.Height}");
            }
            return 0;
        }
    }
}
