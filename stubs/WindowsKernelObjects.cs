// Stand-in for two Windows kernel objects that Linux lacks: a named semaphore shared across
// processes and a message-mode named pipe server. Compiled into FoX.IPC.Server, in its own
// namespace, so that NamedPipeChannel finds these before the framework's types and stays as
// written. Only the members that NamedPipeChannel and the stand-in parent call are here.
using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Net.Sockets;
using System.Threading;

namespace FoX.IPC.Server
{
    /// <summary>
    /// A named semaphore kept as a file in the temp folder: the file's length is the count.
    /// maximumCount is not enforced.
    /// </summary>
    internal sealed class Semaphore : IDisposable
    {
        private readonly string _path;

        public Semaphore(int initialCount, int maximumCount, string name)
        {
            _path = PathOf(name);
            File.WriteAllBytes(_path, new byte[initialCount]);
        }

        private Semaphore(string path)
        {
            _path = path;
        }

        public static Semaphore OpenExisting(string name)
        {
            var path = PathOf(name);
            if (!File.Exists(path))
                throw new WaitHandleCannotBeOpenedException($"No semaphore named '{name}' exists.");
            return new Semaphore(path);
        }

        public int Release()
        {
            using (var file = Lock())
            {
                var previousCount = (int)file.Length;
                file.SetLength(previousCount + 1);
                return previousCount;
            }
        }

        public bool WaitOne(int millisecondsTimeout)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                using (var file = Lock())
                {
                    if (file.Length > 0)
                    {
                        file.SetLength(file.Length - 1);
                        return true;
                    }
                }
                if (watch.ElapsedMilliseconds >= millisecondsTimeout)
                    return false;
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            File.Delete(_path);
        }

        private static string PathOf(string name)
        {
            return Path.Combine(Path.GetTempPath(), "FoXSemaphore_" + name);
        }

        // FileShare.None takes an exclusive lock that other processes see, so a count is changed
        // by one process at a time.
        private FileStream Lock()
        {
            while (true)
            {
                try
                {
                    return new FileStream(_path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException) when (File.Exists(_path))
                {
                    Thread.Sleep(1);
                }
            }
        }
    }

    /// <summary>
    /// A message-mode pipe server on a Unix domain socket at the path where the framework's
    /// NamedPipeClientStream connects for the same name. Each message crosses as a 4-byte
    /// little-endian length and its bytes.
    /// </summary>
    internal sealed class NamedPipeServerStream : IDisposable
    {
        private readonly string _path;
        private readonly Socket _listener;
        private NetworkStream _stream;
        // Bytes of the current message not read yet.
        private int _remaining;

        public NamedPipeServerStream(string pipeName, PipeDirection direction, int maxNumberOfServerInstances, PipeTransmissionMode transmissionMode)
        {
            _path = Path.Combine(Path.GetTempPath(), "CoreFxPipe_" + pipeName);
            // A socket file left by a host that did not stop cleanly would block the bind.
            File.Delete(_path);
            _listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            _listener.Bind(new UnixDomainSocketEndPoint(_path));
            _listener.Listen();
        }

        public bool IsMessageComplete => _remaining == 0;

        public void WaitForConnection()
        {
            _stream = new NetworkStream(_listener.Accept(), true);
        }

        /// <summary>
        /// Returns at most the rest of the current message. A closed connection reads 0 and leaves
        /// the message complete.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            if (_remaining == 0)
            {
                var header = new byte[sizeof(int)];
                if (_stream.ReadAtLeast(header, header.Length, throwOnEndOfStream: false) < header.Length)
                    return 0;
                _remaining = BinaryPrimitives.ReadInt32LittleEndian(header);
                if (_remaining == 0)
                    return 0;
            }
            var bytesRead = _stream.Read(buffer, offset, Math.Min(count, _remaining));
            _remaining = bytesRead == 0 ? 0 : _remaining - bytesRead;
            return bytesRead;
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            var header = new byte[sizeof(int)];
            BinaryPrimitives.WriteInt32LittleEndian(header, count);
            _stream.Write(header, 0, header.Length);
            _stream.Write(buffer, offset, count);
        }

        public void Flush()
        {
            _stream.Flush();
        }

        /// <summary>
        /// A socket has no drain to wait for: what Write sent is already with the peer's system.
        /// </summary>
        public void WaitForPipeDrain()
        {
        }

        public void Dispose()
        {
            _stream?.Dispose();
            _listener.Dispose();
            File.Delete(_path);
        }
    }
}
