/*
 * Hosts the sale upstream sync as a Windows service through Topshelf. log4net is configured from
 * the application config before the host starts. The host is then named, set to run as LocalSystem
 * and to start automatically, and each lifecycle event is routed to the matching method of one
 * Service instance.
 */
using Topshelf;
using Quartz;
using Quartz.Impl;
using log4net;
using log4net.Config;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using ZaltaLin.Service.Helper.Enums;

namespace ZaltaLin.SaleUpstreamWinService
{
    class Program
    {
        static void Main(string[] args)
        {
            XmlConfigurator.Configure();
            HostFactory.Run(hostConfigurator =>
            {
                hostConfigurator.SetServiceName("ZaltaLinSaleUpstreamWinService");
                hostConfigurator.SetDisplayName("SI Agent Sale Upstream Win Service");
                hostConfigurator.SetDescription("Perform data sync for FPOS");

                hostConfigurator.RunAsLocalSystem();

                hostConfigurator.UseLog4Net();

                hostConfigurator.Service<Service>(serviceConfigurator =>
                {
                    serviceConfigurator.ConstructUsing(() =>
                    {
                        return new Service();
                    });
                    serviceConfigurator.WhenStarted(service =>
                                      {
                                          service.OnStart();
                                      });
                    serviceConfigurator.WhenStopped(service =>
                    {
                        service.OnStop();
                    });
                    serviceConfigurator.WhenPaused(service => { service.OnPause(); });
                    serviceConfigurator.WhenContinued(service => { service.OnContinue(); });
                    // Shutdown is the machine going down, separate from a manual stop, yet both
                    // shut down the scheduler and send the same alert.
                    serviceConfigurator.WhenShutdown(s =>
                    {
                        s.OnShutdown();
                    });
                });

                // Recovery applies only after a crash, not a normal stop. The first failure
                // restarts the service at once and the second after one minute, and the failure
                // count resets after one day.
                hostConfigurator.EnableServiceRecovery(src =>
                {
                    src.OnCrashOnly();
                    src.RestartService(0);
                    src.RestartService(1);
                    src.SetResetPeriod(1);
                });
                hostConfigurator.StartAutomatically();
            });
        }
    }
}
