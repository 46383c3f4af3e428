/*
 * Entry point of the program. It starts Exceptionless and loads the log4net configuration, then
 * hands control to Topshelf. Topshelf runs the process as an automatically started Windows service
 * under LocalSystem. It routes each lifecycle event to the matching Service method and restarts
 * the service after crashes.
 */
using Exceptionless;
using ZaltaLin.Service.Helper;
using Topshelf;
using Topshelf.Log4Net;

namespace ZaltaLin.ImportWinService
{
    class Program
    {
        static void Main(string[] args)
        {
            Exceptionless.ExceptionlessClient.Default.Startup("YOUR_EXCEPTIONLESS_API_KEY");

            // Runs before HostFactory.Run so that UseLog4Net and every logger already have the
            // configuration from the app config file.
            log4net.Config.XmlConfigurator.Configure();

            HostFactory.Run(hostConfigurator =>
            {
                hostConfigurator.SetServiceName("ZaltaLinImportWinService");
                hostConfigurator.SetDisplayName("SI Agent Import Win Service");
                hostConfigurator.SetDescription("Perform data import for FPOS");

                hostConfigurator.RunAsLocalSystem();
                hostConfigurator.UseLog4Net();
                // Topshelf builds a single Service through ConstructUsing, and every callback
                // below acts on that one instance.
                hostConfigurator.Service<Service>(serviceConfigurator =>
                {
                    serviceConfigurator.ConstructUsing(() => new Service());
                    serviceConfigurator.WhenStarted(service => service.OnStart());
                    serviceConfigurator.WhenStopped(service => service.OnStop());
                    serviceConfigurator.WhenPaused(service => service.OnPause());
                    serviceConfigurator.WhenContinued(service => service.OnContinue());
                    serviceConfigurator.WhenShutdown(s => s.OnShutdown());
                });

                // Recovery applies only to crashes: the first failure restarts at once, the second
                // after one minute, and the failure count resets after one day.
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
