// Stand-in for the Topshelf service host (HostFactory, HostConfigurator, ServiceConfigurator,
// ServiceRecoveryConfigurator). There is no Windows service manager here: the service always runs
// in this console. Called members only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Mono.Unix;
using Mono.Unix.Native;

namespace Topshelf
{
    public static class HostFactory
    {
        /// <summary>
        /// With no argument or "run": constructs the service, starts it, waits for Ctrl+C (SIGINT),
        /// SIGTERM or the end of standard input, then stops it. "install", "uninstall", "start" and
        /// "stop" fail, as no Windows service manager is here. Returns the exit code, also set in
        /// Environment.ExitCode.
        /// </summary>
        public static int Run(Action<HostConfigurator> configure)
        {
            var host = new HostConfigurator();
            configure(host);
            var args = Environment.GetCommandLineArgs().Skip(1).ToArray();
            var command = args.Length == 0 ? "run" : args[0].ToLowerInvariant();
            int exitCode;
            switch (command)
            {
                case "run":
                    exitCode = host.RunInConsole();
                    break;
                case "install":
                case "uninstall":
                case "start":
                case "stop":
                    host.Log.Error($"Cannot {command} the service {host.ServiceName}: there is no Windows service manager here. Run it in the console instead (no argument or 'run').");
                    exitCode = 1;
                    break;
                default:
                    host.Log.Error($"Unknown command '{args[0]}'. Commands: run (default), install, uninstall, start, stop.");
                    exitCode = 1;
                    break;
            }
            Environment.ExitCode = exitCode;
            return exitCode;
        }
    }

    /// <summary>Where the host writes its own messages: the console unless UseLog4Net() says otherwise.</summary>
    public interface HostLog
    {
        void Info(string message);
        void Error(string message, Exception exception = null);
    }

    internal class ConsoleHostLog : HostLog
    {
        public void Info(string message) => Console.WriteLine(message);
        public void Error(string message, Exception exception = null) => Console.Error.WriteLine(exception == null ? message : message + Environment.NewLine + exception);
    }

    public class HostConfigurator
    {
        private Func<int> _run;

        public string ServiceName { get; private set; }
        public string DisplayName { get; private set; }
        public string Description { get; private set; }
        public bool RunsAsLocalSystem { get; private set; }
        public bool StartsAutomatically { get; private set; }
        public ServiceRecoveryConfigurator Recovery { get; private set; }
        public HostLog Log { get; set; } = new ConsoleHostLog();

        public void SetServiceName(string name) { ServiceName = name; }
        public void SetDisplayName(string name) { DisplayName = name; }
        public void SetDescription(string description) { Description = description; }
        public void RunAsLocalSystem() { RunsAsLocalSystem = true; }
        public void StartAutomatically() { StartsAutomatically = true; }

        public void EnableServiceRecovery(Action<ServiceRecoveryConfigurator> configure)
        {
            Recovery = new ServiceRecoveryConfigurator();
            configure(Recovery);
        }

        public void Service<T>(Action<ServiceConfigurator<T>> configure) where T : class
        {
            var service = new ServiceConfigurator<T>();
            configure(service);
            _run = () => RunService(service);
        }

        internal int RunInConsole()
        {
            if (_run == null)
            {
                Log.Error("No service was configured.");
                return 1;
            }
            return _run();
        }

        private int RunService<T>(ServiceConfigurator<T> configurator) where T : class
        {
            T service;
            try
            {
                service = configurator.Factory();
                Log.Info($"Starting {ServiceName} in the console.");
                configurator.Started?.Invoke(service);
            }
            catch (Exception e)
            {
                Log.Error($"{ServiceName} failed to start.", e);
                return 1;
            }
            Log.Info($"{ServiceName} started. Press Ctrl+C or end standard input to stop.");

            WaitForStopRequest();

            try
            {
                Log.Info($"Stopping {ServiceName}.");
                configurator.Stopped?.Invoke(service);
                Log.Info($"{ServiceName} stopped.");
                return 0;
            }
            catch (Exception e)
            {
                Log.Error($"{ServiceName} failed to stop.", e);
                return 1;
            }
        }

        // Mono delivers Ctrl+C to Console.CancelKeyPress only on a terminal; SIGINT and SIGTERM
        // are also watched directly so a service run without one can be stopped too.
        private static void WatchUnixSignals(ManualResetEvent stop)
        {
            var signals = new[] { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) };
            new Thread(() =>
            {
                UnixSignal.WaitAny(signals);
                stop.Set();
            }) { IsBackground = true }.Start();
        }

        private static void WaitForStopRequest()
        {
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            var input = new Thread(() =>
            {
                try
                {
                    while (Console.In.ReadLine() != null) { }
                }
                catch (Exception) { }
                stop.Set();
            }) { IsBackground = true };
            input.Start();
            try
            {
                WatchUnixSignals(stop);
            }
            catch (Exception) { }
            stop.WaitOne();
        }
    }

    public class ServiceConfigurator<T> where T : class
    {
        internal Func<T> Factory { get; private set; }
        internal Action<T> Started { get; private set; }
        internal Action<T> Stopped { get; private set; }
        // Pause, continue and shutdown come only from a service manager, which is not here.
        internal Action<T> Paused { get; private set; }
        internal Action<T> Continued { get; private set; }
        internal Action<T> Shutdown { get; private set; }

        public void ConstructUsing(Func<T> factory) { Factory = factory; }
        public void WhenStarted(Action<T> start) { Started = start; }
        public void WhenStopped(Action<T> stop) { Stopped = stop; }
        public void WhenPaused(Action<T> pause) { Paused = pause; }
        public void WhenContinued(Action<T> resume) { Continued = resume; }
        public void WhenShutdown(Action<T> shutdown) { Shutdown = shutdown; }
    }

    /// <summary>Recovery settings; only a service manager acts on them, so here they are only kept.</summary>
    public class ServiceRecoveryConfigurator
    {
        public bool CrashOnly { get; private set; }
        public List<int> RestartDelaysInMinutes { get; } = new List<int>();
        public int ResetPeriodInDays { get; private set; }

        public void OnCrashOnly() { CrashOnly = true; }
        public void RestartService(int delayInMinutes) { RestartDelaysInMinutes.Add(delayInMinutes); }
        public void SetResetPeriod(int days) { ResetPeriodInDays = days; }
    }
}
