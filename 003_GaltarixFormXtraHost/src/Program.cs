/*
 * Entry point that registers logging, IPC and processor services, then parses the command line
 * into the configuration. It then runs the service inside one lifetime scope until the run
 * completes. It returns 1 if the arguments fail to parse or the run throws, and 0 otherwise.
 */
using Autofac;
using CommandLine;
using FoX.IPC.Server.Interface;
using FoX.IPC.Server;
using Galtarix.FormXtra.Engine.Interface;
using Galtarix.FormXtra.Server;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Galtarix.FormXtra.Host
{
    internal class Program
    {
        private static async Task<Int32> Main(string[] args)
        {
            var builder = new ContainerBuilder();
            builder.RegisterLog4Net();
            builder.RegisterGaltarixIpc();
            builder.RegisterProcessor();

            // If parsing fails, or help is asked for, the parser has printed its text and no
            // IConfiguration is registered, so the process ends with the failure code.
            var parserResult = Parser.Default.ParseArguments<Configuration>(args)
                .WithParsed(config => builder.RegisterInstance<IConfiguration>(config));
            if (parserResult.Tag == ParserResultType.NotParsed)
                return (Int32)ExitCode.Failure;

            var container = builder.Build();
            // Each per-lifetime-scope registration yields one shared instance within this scope,
            // which is disposed when the block exits.
            using (var scope = container.BeginLifetimeScope())
            {
                var service = scope.Resolve<IService>();

                var log = scope.Resolve<ILogger<Program>>();
                var config = scope.Resolve<IConfiguration>();

                log.LogDebug($"Current process Id: {Process.GetCurrentProcess().Id}");
                log.LogDebug($"Parent Process ID: {config?.ParentProcessId ?? 0}");
                log.LogDebug($"FieldReaderCacheSize: {Engine.AppConfigReader.GetFieldReaderCacheSize()}");

                try
                {
                    await service.RunAsync();
                }
                catch (Exception ex)
                {
                    // Any exception from the run is logged and turned into the failure code;
                    // leaving the using block still disposes the scope.
                    log.LogError(ex, "Critical error.");
                    return (Int32)ExitCode.Failure;
                }
            }
            // Reached only when RunAsync finishes without throwing.
            return (Int32)ExitCode.Success;
        }
    }
}
