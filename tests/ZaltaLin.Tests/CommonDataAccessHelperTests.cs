// The job table rule the services rest on: a kind's getter lists a job for a service run only while it is due and not
// on process, and every job of that kind (and no other) for its screen.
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

            CommonDataAccessHelper.UpdateTaskAsCurrentlyProcessing(due.Id);
            Assert.Empty(CommonDataAccessHelper.GetExecutablesJobs(true));
            CommonDataAccessHelper.UpdateTaskAsDoneProcessing(due.Id);
            Assert.Single(CommonDataAccessHelper.GetExecutablesJobs(true));
            CommonDataAccessHelper.UpdateTaskNextRunDate(due.Id, DateTime.Now.AddDays(1));
            Assert.Empty(CommonDataAccessHelper.GetExecutablesJobs(true));
        }
    }
}
