/*
 * Owns the Quartz scheduler for the service's lifetime and is driven by the Topshelf lifecycle
 * calls. OnStart opens the database connection, copies the EnableDynamicReset setting into
 * ResetJob and schedules the job. Pause and continue suspend and resume every job. Stop and
 * shutdown end the scheduler and send a shutdown email alert. _scheduler is assigned only in
 * OnStart, so the other handlers depend on OnStart having run.
 */
using log4net;
using Quartz;
using Quartz.Impl;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Configuration;
using System.Threading.Tasks;

namespace ZaltaLin.ResetWinService
{
    public class Service
    {
        private IScheduler _scheduler;
        private ILog _logger;

        public void OnStart()
        {
            // This must happen before the first trigger, because ResetJob reads its configuration
            // through CommonDataAccessHelper.
            CommonDataAccessHelper.InitDbConnectionFromEncryptedFile();

            // bool.Parse accepts only "true" or "false", ignoring case. Any other value, or a
            // missing key, throws and start-up fails.
            ResetJob.EnableDynamicReset = bool.Parse(ConfigurationManager.AppSettings["EnableDynamicReset"].ToString());

            _scheduler = StdSchedulerFactory.GetDefaultScheduler().GetAwaiter().GetResult();
            _logger = LogManager.GetLogger("ResetLogger");

            var job = JobBuilder.Create<ResetJob>()
                .WithIdentity(typeof(ResetJob).Name, "DEFAULT")
                .Build();

            // The first run is one minute after start, then every five minutes with no end. For
            // example, a start at 10:00 gives runs at 10:01, 10:06 and 10:11.
            var trigger = TriggerBuilder.Create()
                .WithIdentity("ResetTrigger", "DEFAULT")
                .StartAt(DateTime.Now.AddMinutes(1))
                .WithSimpleSchedule(x => x.WithIntervalInMinutes(5).RepeatForever())
                .Build();

            _scheduler.Start();
            _scheduler.ScheduleJob(job, trigger);

            Globals.ResetErrorCounter = 0;
            // The start alert goes out on a background task so OnStart does not wait for it. Both
            // shutdown alerts below are sent synchronously.
            Task.Run(() => new ServiceEmailAlert().SendEmailAlertOnWindowsServiceStarts("Reset"));
        }

        public void OnPause()
        {
            _scheduler.PauseAll();
        }

        public void OnContinue()
        {
            _scheduler.ResumeAll();
        }

        public void OnStop()
        {
            if (_scheduler.IsStarted)
            {
                _scheduler.Shutdown();
            }
            new ServiceEmailAlert().SendEmailAlertOnWindowsServiceShutdown("Reset");
        }

        public void OnShutdown()
        {
            if (_scheduler.IsStarted)
            {
                _scheduler.Shutdown();
            }
            new ServiceEmailAlert().SendEmailAlertOnWindowsServiceShutdown("Reset");
        }
    }
}
