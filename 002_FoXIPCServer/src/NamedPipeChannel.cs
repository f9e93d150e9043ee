/*
 * Serves one client over a message-mode named pipe created under the configured channel name.
 * DoHandshake must run first: it signals the client through a named semaphore of that name, then
 * blocks until the client connects. After that, ReadRequest and SendResponse each move one whole
 * pipe message.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using FoX.IPC.Server.Interface;
using Microsoft.Extensions.Logging;

namespace FoX.IPC.Server
{
    public class NamedPipeChannel : IChannel
    {
        /// <summary>
        /// -1 asks for as many server instances as the system allows.
        /// </summary>
        private const short MAX_SERVER_INSTANCES = -1;
        private const int BUFFER_SIZE = 1024;

        private readonly NamedPipeServerStream _serverStream;
        private readonly IConfiguration _config;
        private readonly ILogger<NamedPipeChannel> _log;

        public NamedPipeChannel(IConfiguration config, ILogger<NamedPipeChannel> log)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
            _log = log ?? throw new ArgumentNullException(nameof(log));

            _serverStream = new NamedPipeServerStream(
                _config.ChannelName,
                PipeDirection.InOut,
                MAX_SERVER_INSTANCES,
                PipeTransmissionMode.Message);
        }

        public void DoHandshake()
        {
            // Throws if no semaphore of this name exists; the pipe already exists from the
            // constructor, so the client may connect once this is released.
            Semaphore.OpenExisting(_config.ChannelName).Release();
            _log.LogDebug("Semaphore released, waiting for connection...");
            _serverStream.WaitForConnection();
        }

        public void SendResponse(ArraySegment<byte> buffer)
        {
            _serverStream.Write(buffer.Array, buffer.Offset, buffer.Count);
            _serverStream.Flush();
            // Blocks until the client has read every byte written.
            _serverStream.WaitForPipeDrain();
        }

        public ArraySegment<byte> ReadRequest()
        {
            var buffer = new byte[BUFFER_SIZE];

            using (var ms = new MemoryStream())
            {
                // A message longer than 1024 bytes arrives over several reads, so read until the
                // pipe marks the message complete.
                do
                {
                    var bytesReceived = _serverStream.Read(buffer, 0, buffer.Length);
                    ms.Write(buffer, 0, bytesReceived);
                } while (!_serverStream.IsMessageComplete);

                // GetBuffer can be longer than the data, so the segment is cut to ms.Length.
                return new ArraySegment<byte>(ms.GetBuffer(), 0, (int)ms.Length);
            }
        }

        public void Dispose()
        {
            _serverStream.Dispose();
        }
    }
}
