/*
 * Entry point that configures log4net from the application config and then hands control to
 * Topshelf, which runs the process as a Windows service under LocalSystem. Topshelf builds one
 * Service and maps each control event to its matching method. Start, stop, pause, continue and
 * shutdown therefore all reach the same instance and its scheduler.
 */
using log4net.Config;
using Topshelf;
using Topshelf.Log4Net;

namespace ZaltaLin.ChargeWinService
{
    class Program
    {
        static void Main(string[] args)
        {
            // Runs before HostFactory.Run so that Topshelf's log4net integration and the loggers
            // fetched in other classes have their appenders from the start.
            XmlConfigurator.Configure();

            HostFactory.Run(hostConfigurator =>
            {
                hostConfigurator.SetServiceName("ZaltaLinChargeWinService");
                hostConfigurator.SetDisplayName("SI Agent Charge Win Service");
                hostConfigurator.SetDescription("Perform generation of charge report from FPOS");
                hostConfigurator.RunAsLocalSystem();

                hostConfigurator.UseLog4Net();

                // Pause and continue are wired here as well, so the host accepts those control
                // requests and routes them to the scheduler.
                hostConfigurator.Service<Service>(serviceConfigurator =>
                {
                    serviceConfigurator.ConstructUsing(() => new Service());
                    serviceConfigurator.WhenStarted(service => service.OnStart());
                    serviceConfigurator.WhenStopped(service => service.OnStop());
                    serviceConfigurator.WhenPaused(service => service.OnPause());
                    serviceConfigurator.WhenContinued(service => service.OnContinue());
                    serviceConfigurator.WhenShutdown(service => service.OnShutdown());
                });

                // Recovery applies only to crashes, not to clean stops: the first failure
                // restarts immediately (0 minutes), the second after 1 minute, and the
                // failure count resets after 1 day.
                hostConfigurator.EnableServiceRecovery(src =>
                {
                    src.OnCrashOnly();
                    src.RestartService(0);
                    src.RestartService(1);
                    src.SetResetPeriod(1);
                });

                // The installed service is set to start automatically when Windows starts.
                hostConfigurator.StartAutomatically();
            });
        }
    }
}
