/*
 * Starts the real host process through HostClient and checks how it behaves. A recognize round
 * trip is checked against the character boxes it reports. The tests also cover an error reply to a
 * garbled request and host exit codes when the parent dies, the pipe closes, or options or the
 * semaphore are missing. The last two tests run the host directly with dotnet, capture its console
 * output, and search that output for help and log lines. TIMEOUT bounds each wait for the host to
 * exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Galtarix.FormXtra.Engine.Interface;
using Galtarix.FormXtra.Parent;
using Xunit;

namespace Galtarix.Tests
{
    /// <summary>
    /// Runs the real host process, with the stand-in parent's client as its parent.
    /// </summary>
    public class HostTests
    {
        /// <summary>
        /// The timeout is 30 seconds, in milliseconds as Process.WaitForExit expects.
        /// </summary>
        private const int TIMEOUT = 30000;

        [Fact]
        public void HandshakeThenRecognizeAnswersOneCharacterForEachMark()
        {
            // Two marks in a white 8bpp field, whose pixels start 5 bytes into the array.
            var data = new byte[5 + 40 * 20];
            // Pixel (x, y) sits at 5 + y × 40 + x because the stride is 40 and the first 5 bytes
            // come before the segment.
            Array.Fill(data, (byte)255);
            // The first mark covers rows 3 to 14 and columns 4 to 8, so its box is (4, 3, 5, 12).
            // The second mark is the one-pixel column 20 over rows 6 to 17, so its box is (20, 6,
            // 1, 12).
            for (var y = 3; y < 15; y++)
                for (var x = 4; x < 9; x++)
                    data[5 + y * 40 + x] = 0;
            for (var y = 6; y < 18; y++)
                data[5 + y * 40 + 20] = 100;
            // The arguments are width 40, height 20, stride 40 and 300 dpi. The segment starts at
            // offset 5, so the host must read from the offset and not from the array's start.
            var image = new Image(40, 20, 40, 300, PixelFormat.Format8bppIndexed, new ArraySegment<byte>(data, 5, 40 * 20));

            using (var client = new HostClient())
            {
                try
                {
                    var result = client.Recognize(image, new RecognitionSettings(Language.English, FieldType.Numeric, WritingStyle.Handprint));

                    // One '?' is returned for each of the two marks.
                    Assert.Equal("??", result.TextResult);
                    Assert.Equal(new[] { (4, 3, 5, 12), (20, 6, 1, 12) },
                        Array.ConvertAll(result.Characters, c => (c.Left, c.Top, c.Width, c.Height)));
                }
                finally
                {
                    // Killing the host in the finally block ends it whatever the assertions did.
                    client.Host.Kill();
                }
            }
        }

        [Fact]
        public void UnreadableRequestGetsErrorReplyAndHostExitsWithFailure()
        {
            using (var client = new HostClient())
            {
                // Three bytes are not a whole request. The host's error reply surfaces here as an
                // InvalidOperationException whose message begins with the host-side exception
                // type.
                var error = Assert.Throws<InvalidOperationException>(() => HostClient.ReadReply(client.Send(new byte[] { 1, 2, 3 })));

                Assert.StartsWith("System.IO.EndOfStreamException", error.Message);
                // After sending the error reply, the host exits with code 1.
                Assert.True(client.Host.WaitForExit(TIMEOUT));
                Assert.Equal(1, client.Host.ExitCode);
            }
        }

        [Fact]
        public void HostExitsWithSuccessWhenParentExits()
        {
            // The host is given the id of a sleep process as its parent, so killing that process
            // should end the host with code 0.
            using (var parent = Process.Start("sleep", "60"))
            using (var client = new HostClient(parent.Id))
            {
                // The client stays connected, so only the watchdog can end the service.
                parent.Kill();

                Assert.True(client.Host.WaitForExit(TIMEOUT));
                Assert.Equal(0, client.Host.ExitCode);
            }
        }

        [Fact]
        public void HostExitsWithSuccessWhenClientClosesThePipe()
        {
            // Disposing the client at once closes the pipe without sending anything. Host stays
            // readable afterwards for the exit checks.
            var client = new HostClient();
            client.Dispose();

            Assert.True(client.Host.WaitForExit(TIMEOUT));
            Assert.Equal(0, client.Host.ExitCode);
        }

        [Fact]
        public async Task WithoutParentIdHostPrintsHelpAndDoesNotServe()
        {
            // The -n option is given but -p is not.
            var (exitCode, output) = await RunHostAsync("-n", "unused");

            Assert.Contains("Required option 'p, parent_process_id' is missing.", output);
            Assert.Equal(1, exitCode);
            // No socket file appears at the path a pipe named "unused" would bind to, which shows
            // the host never started serving.
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "CoreFxPipe_unused")));
        }

        [Fact]
        public async Task HostLogsItsSettingsAndFailsWithoutTheParentsSemaphore()
        {
            // The test's own process id is passed as a live parent. A fresh GUID in the name makes
            // sure no semaphore by that name exists.
            var (exitCode, output) = await RunHostAsync("-p", Environment.ProcessId.ToString(), "-n", "no_semaphore_" + Guid.NewGuid().ToString("N"));

            Assert.Contains("DEBUG Galtarix.FormXtra.Host.Program - FieldReaderCacheSize: 16", output);
            Assert.Contains("ERROR Galtarix.FormXtra.Host.Program - Critical error.", output);
            Assert.Equal(1, exitCode);
        }

        private static async Task<(int, string)> RunHostAsync(params string[] args)
        {
            // The host dll is expected beside the test assembly.
            var start = new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "Galtarix.FormXtra.Host.dll") }.Concat(args))
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (var host = Process.Start(start))
            {
                // Both streams are read before waiting for exit, so a full output pipe cannot
                // block the host.
                var output = host.StandardOutput.ReadToEndAsync();
                var errors = host.StandardError.ReadToEndAsync();
                await host.WaitForExitAsync();
                // The two outputs are joined, so a message is found whichever stream it was
                // written to.
                return (host.ExitCode, await output + await errors);
            }
        }
    }
}
