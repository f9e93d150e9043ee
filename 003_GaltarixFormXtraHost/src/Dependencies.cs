/*
 * Provides the Autofac registration extensions that Program calls before building its container:
 * the IPC watchdog, named-pipe channel and service, the message processor and engine, and
 * log4net-backed logging. The IPC and processor types get one instance per lifetime scope, so
 * everything resolved from Program's single scope shares them.
 */
using Autofac;
using FoX.IPC.Server;
using FoX.IPC.Server.Interface;
using Galtarix.FormXtra.Engine.Interface;
using Galtarix.FormXtra.Server;
using Microsoft.Extensions.Logging;
using System;

namespace Galtarix.FormXtra.Host
{
    internal static class Dependencies
    {
        public static void RegisterGaltarixIpc(this ContainerBuilder builder)
        {
            builder.RegisterType<ProcessWatchdog>().As<IWatchdog<Int32>>().InstancePerLifetimeScope();
            builder.RegisterType<NamedPipeChannel>().As<IChannel>().InstancePerLifetimeScope();
            builder.RegisterType<Service>().As<IService>().InstancePerLifetimeScope();
        }

        public static void RegisterProcessor(this ContainerBuilder builder)
        {
            builder.RegisterType<MessageProcessor>().As<IProcessor>().InstancePerLifetimeScope();
            builder.RegisterType<Engine.Engine>().As<IEngine>().InstancePerLifetimeScope();
        }

        public static void RegisterLog4Net(this ContainerBuilder builder)
        {
            // One factory instance, with the log4net provider added, is registered for the whole
            // container.
            var logger = new LoggerFactory();
            logger.AddLog4Net();

            builder.RegisterInstance<ILoggerFactory>(logger);
            // Open generic, so any ILogger<T> resolves to Logger<T>, which is built from the
            // registered factory.
            builder.RegisterGeneric(typeof(Logger<>)).As(typeof(ILogger<>)).SingleInstance();
        }
    }
}
