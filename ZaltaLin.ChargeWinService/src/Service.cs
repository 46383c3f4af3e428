/*
 * Owns the Quartz scheduler for the service's lifetime. OnStart sets up database access, then
 * schedules ChargeJob to fire one minute after start and every five minutes after that. It sends
 * its start alert on a background task. Pause and continue suspend and resume all triggers, while
 * stop and shutdown both shut the scheduler down if it was started and send a stop alert
 * synchronously.
 */
using log4net;
using Quartz;
using Quartz.Impl;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Utilities;
using System.Threading.Tasks;

namespace ZaltaLin.ChargeWinService
{
    public class Service
    {
        private IScheduler _scheduler;

        private ILog _logger;

        public void OnStart()
        {
            // OnStart returns void, so the async factory call is blocked on with GetResult.
            _scheduler = StdSchedulerFactory.GetDefaultScheduler().GetAwaiter().GetResult();

            _logger = LogManager.GetLogger("ChargeLogger");

            // Runs before the job is scheduled, so the connection string is set well before the
            // first run, which is at least one minute away.
            DataAccessHelper.Init();

            var jobDetail = JobBuilder.Create<ChargeJob>()
                .WithIdentity(typeof(ChargeJob).Name, "DEFAULT")
                .Build();

            var trigger = TriggerBuilder.Create()
                .WithIdentity("ChargeTrigger", "DEFAULT")
                .StartAt(System.DateTime.Now.AddMinutes(1)) // Start in 1 minute's time
                .WithSimpleSchedule(x => x.WithIntervalInMinutes(5).RepeatForever())
                .Build();

            _scheduler.Start();
            _scheduler.ScheduleJob(jobDetail, trigger);

            // Reset error counter
            Globals.ChargeErrorCounter = 0;

            // The start alert is sent on a thread-pool task so a slow send does not hold up
            // OnStart returning to Topshelf.
            Task.Run(() =>
            {
                // Send email alert (that this windows service have started)
                var alert = new ServiceEmailAlert();
                alert.SendEmailAlertOnWindowsServiceStarts("Charge");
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
            if (_scheduler.IsStarted){
                _scheduler.Shutdown();
            }

            // Send email alert (that this windows service have stopped)
            var alert = new ServiceEmailAlert();
            alert.SendEmailAlertOnWindowsServiceShutdown("Charge");
        }

        public void OnShutdown()
        {
            if (_scheduler.IsStarted)
            {
                _scheduler.Shutdown();
            }

            // Send email alert (that this windows service have stopped)
            var alert = new ServiceEmailAlert();
            alert.SendEmailAlertOnWindowsServiceShutdown("Charge");
        }
    }
}
