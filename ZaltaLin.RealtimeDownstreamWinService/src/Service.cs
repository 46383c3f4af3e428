/*
 * Owns the service lifecycle around a Quartz scheduler. OnStart initialises the database
 * connection and reads ServiceInterval, the MealPlanDb connection string and IsNewDataFlow into
 * fields and Globals. It then schedules DownstreamJob on the default scheduler to fire first 30
 * seconds later and repeat every ServiceInterval seconds forever. Pause and continue act on all
 * scheduled jobs. Stop and shutdown both shut the scheduler down if it had started and send a
 * shutdown email. OnStart must run first because every other method uses _scheduler.
 */
using log4net;
using Quartz;
using Quartz.Impl;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Configuration;
using System.Threading.Tasks;

namespace ZaltaLin.RealtimeDownstreamWinService
{
    public class Service
    {

        private ILog _logger;
        private IScheduler _scheduler;
        /// <summary>
        /// Overwritten in OnStart by the ServiceInterval setting; int.Parse throws there if the
        /// value is missing or not numeric, which aborts the start.
        /// </summary>
        private int _serviceInterval = 30;


        public void OnStart()
        {
            CommonDataAccessHelper.InitDbConnectionFromEncryptedFile();            
            BaseDataProcessor.DataForProcessingCount = 0;
            _logger = LogManager.GetLogger("Service");

            _serviceInterval = int.Parse(ConfigurationManager.AppSettings["ServiceInterval"]);           

            Globals.MealPlanSettingsLocalDBConnectionString = ConfigurationManager.ConnectionStrings["MealPlanDb"].ToString();

            Globals.IsNewDataFlow = bool.Parse(ConfigurationManager.AppSettings["IsNewDataFlow"].ToString());

            // Blocks on the asynchronous factory because Topshelf calls OnStart synchronously.
            _scheduler = StdSchedulerFactory.GetDefaultScheduler().GetAwaiter().GetResult();

            IJobDetail job = JobBuilder.Create<DownstreamJob>()
                .WithIdentity(typeof(DownstreamJob).Name, "DEFAULT")
                .Build();

            // With ServiceInterval set to 60, the job fires at start+30s, start+90s, start+150s,
            // and so on.
            ITrigger trigger = TriggerBuilder.Create()
                .WithIdentity(typeof(DownstreamJob).Name, "DEFAULT")                
                .StartAt(DateTime.Now.AddSeconds(30))
                .WithSimpleSchedule(x => x.WithIntervalInSeconds(_serviceInterval).RepeatForever())
                .Build();

            _scheduler.Start();
            _scheduler.ScheduleJob(job, trigger);

            // Sent on the thread pool, so OnStart returns without waiting for the email.
            _ = Task.Run(() => new ServiceEmailAlert().SendEmailAlertOnWindowsServiceStarts($"Downstream"));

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
            // The check skips Shutdown when the scheduler never reached the started state.
            if (_scheduler.IsStarted)
            {
                _scheduler.Shutdown();
            }

            // Unlike the start alert, this is sent synchronously, so stopping waits for the email.
            new ServiceEmailAlert().SendEmailAlertOnWindowsServiceShutdown($"Downstream");
        }

        public void OnShutdown()
        {
            if (_scheduler.IsStarted)
            {
                _scheduler.Shutdown();
            }

            new ServiceEmailAlert().SendEmailAlertOnWindowsServiceShutdown($"Downstream");
        }
    }
}
