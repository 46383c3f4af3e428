/*
 * Owns the Quartz scheduler for the service's lifetime. On start it sets up the database
 * connection and builds the DataSyncJob and a forever-repeating trigger from appSettings. It then
 * starts the scheduler, resets the shared error counter and sends a start alert in the background.
 * Pause and continue suspend and resume every trigger, while stop and shutdown halt a running
 * scheduler and send a shutdown alert. OnStart must run first, since the other methods use the
 * scheduler it assigns.
 */
using Quartz;
using Quartz.Impl;
using System.Configuration;
using System;
using System.Threading.Tasks;
using log4net;
using log4net.Config;
using ZaltaLin.Service.Helper.Utilities;
using ZaltaLin.Service.Helper.Constants;

namespace ZaltaLin.SaleUpstreamWinService
{
    public class Service
    {
        private IScheduler _scheduler;
        private ILog _logger;

        public void OnStart()
        {
            // Done before any scheduling, so the connection is in place before the first job run.
            CommonDataAccessHelper.InitDbConnectionFromEncryptedFile();
            _scheduler = StdSchedulerFactory.GetDefaultScheduler().GetAwaiter().GetResult();
            _logger = LogManager.GetLogger("SaleUpstreamLogger");
            ITrigger trigger;

            // define the job and tie it to the DataSyncJob class
            IJobDetail job = JobBuilder.Create<DataSyncJob>()
                .WithIdentity(typeof(DataSyncJob).Name, "DEFAULT")
                .Build();

            //if minute was selected to run the scheduler
            if (ConfigurationManager.AppSettings["Schedule"].ToString().Trim().ToLower() == "minute")
            {
                // A Schedule of "minute" (matched after trimming and lowercasing) reads StartAt
                // and Interval as minutes, and any other value reads them as seconds. For example,
                // with StartAt 2 and Interval 5 in minute mode, the first run comes two minutes
                // after start and then every five minutes. All three keys must exist, and the two
                // numbers must parse as integers.
                trigger = TriggerBuilder.Create()
                                        .WithIdentity("DataSyncTrigger", "DEFAULT")
                                        .StartAt(DateTime.Now.AddMinutes(Convert.ToInt32(ConfigurationManager.AppSettings["StartAt"].ToString())))
                                        .WithSimpleSchedule(x => x
                                         .WithIntervalInMinutes(Convert.ToInt32(ConfigurationManager.AppSettings["Interval"].ToString()))
                                         .RepeatForever())
                                        .Build();
            }
            else
            {
                trigger = TriggerBuilder.Create()
                                        .WithIdentity("DataSyncTrigger", "DEFAULT")
                                        .StartAt(DateTime.Now.AddSeconds(Convert.ToInt32(ConfigurationManager.AppSettings["StartAt"].ToString())))
                                        .WithSimpleSchedule(x => x
                                         .WithIntervalInSeconds(Convert.ToInt32(ConfigurationManager.AppSettings["Interval"].ToString()))
                                         .RepeatForever())
                                        .Build();
            }

            _scheduler.Start();

            _scheduler.ScheduleJob(job, trigger);

            // Reset on every start, so a restarted service begins counting errors from zero.
            Globals.SaleUpstreamErrorCounter = 0;

            // Sent on a pool thread, so start-up does not wait for the email.
            Task.Run(() =>
            {
                var emailAlert = new ServiceEmailAlert();

                emailAlert.SendEmailAlertOnWindowsServiceStarts("Upstream");
            });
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
            // Only a started scheduler is shut down, but the alert below is sent either way.
            if (_scheduler.IsStarted)
            {
                _scheduler.Shutdown();
            }

            var emailAlert = new ServiceEmailAlert();

            emailAlert.SendEmailAlertOnWindowsServiceShutdown("Upstream");
        }

        public void OnShutdown()
        {
            if (_scheduler.IsStarted)
            {
                _scheduler.Shutdown();
            }

            var emailAlert = new ServiceEmailAlert();

            emailAlert.SendEmailAlertOnWindowsServiceShutdown("Upstream");
        }
    }
}
