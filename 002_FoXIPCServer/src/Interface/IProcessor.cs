using System;

namespace FoX.IPC.Server.Interface
{
    /// <summary>
    /// Turns one request into its response, or an exception into an error response.
    /// </summary>
    public interface IProcessor
    {
        ArraySegment<byte> ProcessMessage(ArraySegment<byte> request);

        ArraySegment<byte> EncodeException(Exception exception);
    }
}
