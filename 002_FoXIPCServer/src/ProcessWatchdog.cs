/*
 * Completes when the process with the given id exits or when the token is canceled, logging which
 * happened; cancellation is caught, so the task ends without error in both cases.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using FoX.IPC.Server.Interface;
using Microsoft.Extensions.Logging;
using Microsoft.VisualStudio.Threading;

namespace FoX.IPC.Server
{
    public class ProcessWatchdog : IWatchdog<int>
    {
        private readonly ILogger<ProcessWatchdog> _log;
        public ProcessWatchdog(ILogger<ProcessWatchdog> log)
        {
            _log = log ?? throw new ArgumentNullException(nameof(log));
        }

        public async Task WatchAsync(CancellationToken cancel, int @object)
        {
            // GetProcessById throws if no process with this id is running, which faults the
            // returned task.
            using (var process = Process.GetProcessById(@object))
            {
                try
                {
                    await process.WaitForExitAsync(cancel);
                    _log.LogDebug($"Parent process has been exited (PID={process.Id}).");
                }
                catch (OperationCanceledException)
                {
                    _log.LogInformation("Watchdog has been canceled.");
                }
            }
        }
    }
}
