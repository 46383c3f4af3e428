/*
 * Hosts the Service class as a Windows service through Topshelf, after loading log4net settings
 * from the application configuration. Each Topshelf lifecycle event maps to the matching Service
 * method, so start, stop, pause, continue and system shutdown all reach the one Service instance
 * built by the factory lambda.
 */
using Topshelf;

namespace ZaltaLin.ExecutableWinService
{
    class Program
    {
        static void Main(string[] args)
        {
            // Must run before HostFactory.Run so that Topshelf's log4net hookup and the loggers
            // created later use the configured appenders.
            log4net.Config.XmlConfigurator.Configure();

            HostFactory.Run(hostConfigurator =>
            {
                hostConfigurator.SetServiceName("ZaltaLinExecutableWinService");
                hostConfigurator.SetDisplayName("SI Agent Executable Win Service");
                hostConfigurator.SetDescription("Executes FPOS exe files for data management");
                // The service process runs under the LocalSystem account.
                hostConfigurator.RunAsLocalSystem();

                hostConfigurator.UseLog4Net();

                hostConfigurator.Service<Service>(serviceConfigurator =>
                {
                    serviceConfigurator.ConstructUsing(() => new Service());
                    serviceConfigurator.WhenStarted((service) => service.OnStart());
                    serviceConfigurator.WhenStopped((service) => service.OnStop());
                    serviceConfigurator.WhenPaused((service) => service.OnPause());
                    serviceConfigurator.WhenContinued((service) => service.OnContinue());
                    serviceConfigurator.WhenShutdown((s) => s.OnShutdown());
                });

                // Applies only when the process crashes, not on a clean stop. The first failure
                // restarts at once, the second after a one-minute delay, and the failure count
                // resets after one day.
                hostConfigurator.EnableServiceRecovery(src =>
                {
                    src.OnCrashOnly();
                    src.RestartService(0);
                    src.RestartService(1);
                    src.SetResetPeriod(1);
                });

                // Sets the installed service's start type to automatic, so Windows starts it at
                // boot.
                hostConfigurator.StartAutomatically();
            });
        }
    }
}
