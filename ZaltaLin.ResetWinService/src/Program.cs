/*
 * Configures log4net from the application config, then hands control to Topshelf, which runs the
 * process as a Windows service under the local system account. Topshelf builds one Service
 * instance and routes each lifecycle event (start, stop, pause, continue, shutdown) to the
 * matching method on it, so all scheduling work begins in Service.OnStart.
 */
using Quartz;
using Quartz.Impl;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Jobs.DownstreamDirectConnection.DTO;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using Topshelf;

namespace ZaltaLin.ResetWinService
{
    class Program
    {
        static void Main(string[] args)
        {
            // Logging is configured before HostFactory.Run so the Topshelf log4net integration and
            // the job loggers write through this configuration from the first message.
            log4net.Config.XmlConfigurator.Configure();

            HostFactory.Run(hostConfigurator =>
            {
                hostConfigurator.SetServiceName("ZaltaLinResetWinService");
                hostConfigurator.SetDisplayName("SI Agent Reset Win Service");
                hostConfigurator.SetDescription("Perform data reset for FPOS");
                hostConfigurator.RunAsLocalSystem();

                hostConfigurator.UseLog4Net();

                // All hooks call the same Service instance, so the scheduler created in OnStart is
                // what the pause, continue, stop and shutdown handlers act on.
                hostConfigurator.Service<Service>(serviceConfigurator =>
                {
                    serviceConfigurator.ConstructUsing(() => new Service());
                    serviceConfigurator.WhenStarted(service => service.OnStart());
                    serviceConfigurator.WhenStopped(service => service.OnStop());
                    serviceConfigurator.WhenPaused(service => service.OnPause());
                    serviceConfigurator.WhenContinued(service => service.OnContinue());
                    serviceConfigurator.WhenShutdown(s => s.OnShutdown());
                });

                // Recovery only fires on a crash, not on a normal stop. The first failure restarts
                // the service immediately, the second after one minute, and the failure count
                // resets after one day.
                hostConfigurator.EnableServiceRecovery(src =>
                {
                    src.OnCrashOnly();
                    src.RestartService(0);
                    src.RestartService(1);
                    src.SetResetPeriod(1);
                });

                // The installed service starts with Windows rather than waiting to be started by
                // hand.
                hostConfigurator.StartAutomatically();
            });
        }
    }
}
