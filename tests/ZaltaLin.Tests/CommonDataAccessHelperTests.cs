// The job table rule the services rest on: a kind's getter lists a job for a service run only while it is due and not
// on process, and every job of that kind (and no other) for its screen; jobs and failures are stored under the kind's
// declared name, whatever alias the caller used.
using System;
using System.Linq;
using Xunit;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;

namespace ZaltaLin.Tests
{
    public class CommonDataAccessHelperTests : IClassFixture<SqlServerFixture>
    {
        private readonly SqlServerFixture _sql;
        public CommonDataAccessHelperTests(SqlServerFixture sql) { _sql = sql; }

        [Fact]
        public void JobsAreDueForTheServicesOnlyWhileDueAndNotOnProcess()
        {
            AgentDatabase.Prepare(_sql, "JobRules");
            CommonDataAccessHelper.InsertJob(JobType.Executable, new ExecutableJobModel { Filename = "due.exe", Path = "", NextRunDate = DateTime.Now.AddHours(-1) });
            CommonDataAccessHelper.InsertJob(JobType.Executable, new ExecutableJobModel { Filename = "later.exe", Path = "", NextRunDate = DateTime.Now.AddHours(1) });
            CommonDataAccessHelper.InsertJob(JobType.AutomenuJob, new ExecutableJobModel { Filename = "menu.sql", Path = "", NextRunDate = DateTime.Now.AddHours(-1) });

            var due = Assert.Single(CommonDataAccessHelper.GetExecutablesJobs(true));
            Assert.Equal("due.exe", due.Filename);
            Assert.Equal(new[] { "due.exe", "later.exe" }, CommonDataAccessHelper.GetExecutablesJobs(false).Select(j => j.Filename));
            Assert.Single(CommonDataAccessHelper.GetScheduledJobs(JobType.AutoMenu.ToString(), true)); // the screen writes AutomenuJob, the helper reads AutoMenu
            CommonDataAccessHelper.InsertFailedJob(new FailedJobModel { JobType = JobType.ChargeJob, JobId = due.Id, RunDate = DateTime.Now });
            Assert.Equal("AutoMenu,ChargeReport,Executable", string.Join(",", CommonDataAccessHelper.DataSetQuery(
                "SELECT TaskName FROM SIA_Jobs UNION SELECT JobType FROM SIA_FailedJobs ORDER BY 1", null).Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => r[0])));
            Assert.True(CommonDataAccessHelper.HasFailedJobs(JobType.Charge.ToString()));

            CommonDataAccessHelper.UpdateTaskAsCurrentlyProcessing(due.Id);
            Assert.Empty(CommonDataAccessHelper.GetExecutablesJobs(true));
            CommonDataAccessHelper.UpdateTaskAsDoneProcessing(due.Id);
            Assert.Single(CommonDataAccessHelper.GetExecutablesJobs(true));
            CommonDataAccessHelper.UpdateTaskNextRunDate(due.Id, DateTime.Now.AddDays(1));
            Assert.Empty(CommonDataAccessHelper.GetExecutablesJobs(true));
        }
    }
}
