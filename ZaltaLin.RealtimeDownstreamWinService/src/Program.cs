/*
 * Entry point that loads log4net settings from the application config and hands control to
 * Topshelf. Topshelf hosts Service as a Windows service running as LocalSystem and starting
 * automatically. Each service lifecycle event is forwarded to the matching Service method.
 */
using log4net;
using log4net.Config;

using ZaltaLin.Service.Helper.Utilities;

using Topshelf;

namespace ZaltaLin.RealtimeDownstreamWinService
{
    class Program
    {
        static void Main(string[] args) 
        {
            // Must run before HostFactory.Run so that Topshelf's log4net logging, enabled below,
            // has its appenders configured.
            XmlConfigurator.Configure();
            HostFactory.Run((hostConfigurator) =>
            {
                hostConfigurator.SetServiceName("ZaltaLinRealtimeDownstreamWinService");
                hostConfigurator.SetDisplayName("SI Agent Realtime Downstream Win Service");
                hostConfigurator.SetDescription("Perform data sync for FPOS");

                hostConfigurator.RunAsLocalSystem();

                hostConfigurator.UseLog4Net();

                hostConfigurator.Service<Service>((serviceConfigurator) =>
                {
                    serviceConfigurator.ConstructUsing(() => { return new Service(); });
                    serviceConfigurator.WhenStarted((service) => { service.OnStart(); });
                    serviceConfigurator.WhenStopped((service) => { service.OnStop(); });
                    serviceConfigurator.WhenPaused((service) => { service.OnPause(); });
                    serviceConfigurator.WhenContinued((service) => { service.OnContinue(); });
                    serviceConfigurator.WhenShutdown((s) => s.OnShutdown());
                });

                // Recovery applies only when the process crashes, not on a normal stop. The first
                // failure restarts immediately, the second after one minute, and the failure count
                // resets after one day.
                hostConfigurator.EnableServiceRecovery(src =>
                {
                    src.OnCrashOnly();
                    src.RestartService(delayInMinutes: 0);
                    src.RestartService(1);
                    src.SetResetPeriod(1);
                });

                hostConfigurator.StartAutomatically();


            });
        }
    }

}
