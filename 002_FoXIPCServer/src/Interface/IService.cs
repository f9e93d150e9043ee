/*
 * A disposable service with one asynchronous entry point, RunAsync.
 */
using System;
using System.Threading.Tasks;

namespace FoX.IPC.Server.Interface
{
    public interface IService : IDisposable
    {
        Task RunAsync();
    }
}
