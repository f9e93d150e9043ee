using System.Threading;
using System.Threading.Tasks;

namespace FoX.IPC.Server.Interface
{
    /// <summary>
    /// Watches an object and completes when it is gone.
    /// </summary>
    public interface IWatchdog<T>
    {
        Task WatchAsync(CancellationToken cancel, T @object);
    }
}
