using System;
using System.Threading;
using System.Threading.Tasks;
using FoX.IPC.Server.Interface;
using Microsoft.Extensions.Logging;

namespace FoX.IPC.Server
{
    public class Service : IService
    {
        private readonly IChannel _channel;
        private readonly IProcessor _processor;
        private readonly IConfiguration _config;
        private readonly IWatchdog<int> _processWatchdog;
        private readonly ILogger<Service> _log;
        private readonly CancellationTokenSource _cancelSource;

        public Service(IConfiguration config, IChannel channel, IProcessor processor, IWatchdog<int> processWatchdog, ILogger<Service> log)
        {
            _channel = channel ?? throw new ArgumentNullException(nameof(channel));
            _processor = processor ?? throw new ArgumentNullException(nameof(processor));
            _config = config ?? throw new ArgumentNullException(nameof(config));
            _processWatchdog = processWatchdog ?? throw new ArgumentNullException(nameof(processWatchdog));
            _log = log ?? throw new ArgumentNullException(nameof(log));

            _cancelSource = new CancellationTokenSource();
        }

        public async Task RunAsync()
        {
            // The watchdog starts running as soon as it is called, before the server loop starts.
            using (var watchdogTask = _processWatchdog.WatchAsync(_cancelSource.Token, _config.ParentProcessId))
            {
                // Not disposed: a task may only be disposed once it has completed, and the loop may
                // still be blocked on the pipe when the service ends.
                var serverTask = new Task(ServerLoop, TaskCreationOptions.LongRunning);
                serverTask.Start(TaskScheduler.Default);
                // Whichever ends first, parent exit or server loop, stops the service. The cancel
                // that follows only stops the watchdog; the loop checks the token only between
                // requests, so after a parent exit the loop, which may be blocked waiting for a
                // connection or a request, is not waited for.
                var firstTask = await Task.WhenAny(watchdogTask, serverTask).ConfigureAwait(false);
                _cancelSource.Cancel();
                try
                {
                    // A fault in the server loop is rethrown here, and only cancellation is
                    // swallowed.
                    await Task.WhenAll(watchdogTask, firstTask).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    _log.LogDebug("Service task has been canceled.");
                }
            }
        }

        private void ServerLoop()
        {
            _channel.DoHandshake();
            _log.LogDebug("Handshake successfull.");

            while (true)
            {
                if (_cancelSource.Token.IsCancellationRequested)
                    return;
                
                var request = _channel.ReadRequest();
                // An empty request means the client has closed its end of the pipe, which ends
                // the loop.
                if (request.Count != 0)
                {
                    _log.LogDebug($"Received {request.Count} bytes.");
                    try
                    {
                        var response = _processor.ProcessMessage(request);
                        _channel.SendResponse(response);
                    }
                    catch(OperationCanceledException ex)
                    {
                        _log.LogDebug(ex, "Message processing has been canceled.");
                        throw;
                    }
                    catch (Exception ex)
                    {
                        _log.LogError(ex, "Error on message processing, sending error info back...");
                        var response = _processor.EncodeException(ex);
                        _channel.SendResponse(response);
                        throw;
                    }
                }
                else
                {
                    return;
                }
            }
        }

        public void Dispose()
        {
            _cancelSource.Dispose();
        }
    }
}
