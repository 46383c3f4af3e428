/*
 * Hosts a Quartz scheduler that fires ImportJob one minute after start and every five minutes
 * after that. OnStart must run first, because it sets _scheduler, which the pause, continue, stop
 * and shutdown handlers use. Stop and shutdown do the same thing: they end the scheduler if it has
 * started, then send a shutdown email.
 */
using log4net;
using Quartz;
using Quartz.Impl;
using ZaltaLin.Service.Helper;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Utilities;
using System.Threading.Tasks;

namespace ZaltaLin.ImportWinService
{
    public class Service
    {
        private IScheduler _scheduler;
        private ILog _logger;

        public void OnStart()
        {
            // Runs before any job is scheduled, so that the config reads in ImportJob have a
            // database connection.
            CommonDataAccessHelper.InitDbConnectionFromEncryptedFile();
            _scheduler = StdSchedulerFactory.GetDefaultScheduler().GetAwaiter().GetResult();
            _logger = LogManager.GetLogger("Service");
            IJobDetail job = JobBuilder.Create<ImportJob>().WithIdentity(typeof(ImportJob).Name, "DEFAULT").Build();
            // For example, a start at 10:00 gives firings at 10:01, 10:06, 10:11 and so on, with
            // no end.
            ITrigger importTrigger = TriggerBuilder.Create().WithIdentity("ImportTrigger", "DEFAULT").StartAt(System.DateTime.Now.AddMinutes(1))
                                        .WithSimpleSchedule(x => x.WithIntervalInMinutes(5)
                                        .RepeatForever())
                                        .Build();
            _scheduler.Start();
            _scheduler.ScheduleJob(job, importTrigger);
            Globals.ImportErrorCounter = 0; // This counter is to raise alert when Import Win UI Service constantly failed. 
            // The start email is sent on a pool thread, so OnStart returns without waiting for the
            // mail send.
            Task.Run(() =>
            {
                ServiceEmailAlert serviceEmailAlert = new ServiceEmailAlert();
                serviceEmailAlert.SendEmailAlertOnWindowsServiceStarts("Import");
            });
        }

        public void OnPause()
        {
            // Pauses only the triggers, so an import already running carries on to the end.
            _scheduler.PauseAll();
        }

        public void OnContinue()
        {
            _scheduler.ResumeAll();
        }

        public void OnStop()
        {
            if (_scheduler.IsStarted)  // running, etc
            {
                // Shutdown() does not wait for a running job to finish.
                _scheduler.Shutdown();
            }
            // Sent on the calling thread, so the stop finishes only after the email call returns.
            ServiceEmailAlert serviceEmailAlert = new ServiceEmailAlert();
            serviceEmailAlert.SendEmailAlertOnWindowsServiceShutdown("Import");
        }

        public void OnShutdown()
        {
            if (_scheduler.IsStarted)  // running, etc
            {
                _scheduler.Shutdown();
            }
            ServiceEmailAlert serviceEmailAlert = new ServiceEmailAlert();
            serviceEmailAlert.SendEmailAlertOnWindowsServiceShutdown("Import");
        }
    }
}
