/*
 * Owns the Quartz scheduler that drives ExecutableJob. OnStart opens the database connection,
 * builds the job and its trigger, starts the scheduler and sends a start alert in the background.
 * OnPause and OnContinue pause and resume every trigger, while OnStop and OnShutdown shut the
 * scheduler down if it is running and send a shutdown alert. OnStart has to run first, because the
 * other methods use the scheduler it creates.
 */
using Quartz;
using Quartz.Impl;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Utilities;
using System.Threading.Tasks;

namespace ZaltaLin.ExecutableWinService
{
    public class Service
    {
        private IScheduler _scheduler;
        private log4net.ILog _logger;

        public void OnStart()
        {
            // Runs before anything is scheduled, so the connection is ready when the job first
            // reads its configuration.
            CommonDataAccessHelper.InitDbConnectionFromEncryptedFile();
            _scheduler = StdSchedulerFactory.GetDefaultScheduler().GetAwaiter().GetResult();
            _logger = log4net.LogManager.GetLogger("ExecutableJobLogger");

            var job = JobBuilder.Create<ExecutableJob>().WithIdentity(typeof(ExecutableJob).Name)
                             .Build();

            // The first run comes one minute after start and then every five minutes: starting at
            // minute 0 gives runs at minutes 1, 6, 11 and so on.
            var trigger = TriggerBuilder.Create().WithIdentity("ExecutableTrigger")
                     .StartAt(System.DateTime.Now.AddMinutes(1)).WithSimpleSchedule(x => x
                     .WithIntervalInMinutes(5)
                     .RepeatForever()).Build();

            _scheduler.Start();
            _scheduler.ScheduleJob(job, trigger);
            // Sent on a pool thread so a slow alert does not hold up service start.
            Task.Run(() =>
            {
                new ServiceEmailAlert().SendEmailAlertOnWindowsServiceStarts("Executables");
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
            if (_scheduler.IsStarted)
            {
                _scheduler.Shutdown();
            }
            new ServiceEmailAlert().SendEmailAlertOnWindowsServiceShutdown("Executables");
        }

        public void OnShutdown()
        {
            if (_scheduler.IsStarted)
            {
                _scheduler.Shutdown();
            }
            new ServiceEmailAlert().SendEmailAlertOnWindowsServiceShutdown("Executables");
        }
    }
}
