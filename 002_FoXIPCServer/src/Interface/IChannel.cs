using System;

namespace FoX.IPC.Server.Interface
{
    /// <summary>
    /// The connection to the parent process: one request in, one response out.
    /// </summary>
    public interface IChannel : IDisposable
    {
        void DoHandshake();

        ArraySegment<byte> ReadRequest();

        void SendResponse(ArraySegment<byte> buffer);
    }
}
