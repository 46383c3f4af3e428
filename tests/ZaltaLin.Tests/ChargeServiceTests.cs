// Service 003: ChargeJob.Execute builds the due charge reports the ChageReport screen saved in SIA_ChargeJob.
using Dapper;
using Newtonsoft.Json;
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using ZaltaLin.ChargeWinService;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs.ChargeService;
using ZaltaLin.Service.Helper.Jobs.ChargeService.Model;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;

namespace ZaltaLin.Tests
{
    /// <summary>
    /// Runs the charge service's Quartz job once over three fresh jobs, then checks the report
    /// files, the job rows and the failed-job record it leaves.
    /// </summary>
    public class ChargeServiceTests : IClassFixture<SqlServerFixture>
    {
        private readonly SqlServerFixture _sql;
        public ChargeServiceTests(SqlServerFixture sql) { _sql = sql; }

        [Fact]
        public async Task ExecuteWritesTheReportMovesTheDateAndRecordsAFailingJob()
        {
            // Prepare points the helper's static connection string at the Agent database and
            // creates the SIA_* tables; the returned string is used below for direct Dapper reads.
            var connectionString = AgentDatabase.Prepare(_sql);
            var dir = Path.Combine(_sql.DataFolder, "charge");
            // This folder is not created here, so the Directory.GetFiles check below throws if the
            // run does not create it.
            var output = Path.Combine(dir, "out");
            Directory.CreateDirectory(dir);
            CommonDataAccessHelper.ExecuteCommandQuery("CREATE TABLE Charges(Id int IDENTITY(1,1) PRIMARY KEY, CustomerNo nvarchar(20), Amount decimal(10,2), ChargeDate datetime DEFAULT getdate())");
            // The first two charges fall before the due time and the third after it; the expected
            // report holds only C1 and C2, so the value put in for <<enddate>> lies between the
            // second and third ChargeDate.
            CommonDataAccessHelper.ExecuteCommandQuery("INSERT INTO Charges(CustomerNo, Amount, ChargeDate) VALUES('C1', 12.50, '2026-01-10 08:00'), ('C2', 7.25, '2026-01-12 09:30'), ('C3', 99.00, '2026-01-20 10:00')");
            File.WriteAllText(Path.Combine(dir, "charges.sql"), "SELECT CustomerNo, Amount FROM Charges WHERE ChargeDate <= '<<enddate>>' ORDER BY CustomerNo");
            // Queries a table that does not exist, so this job's run fails; it is the second job
            // inserted, which the JobId of 2 checked below relies on.
            File.WriteAllText(Path.Combine(dir, "broken.sql"), "SELECT x FROM NoSuchTable");
            File.WriteAllText(Path.Combine(dir, "empty.sql"), "SELECT CustomerNo, Amount FROM Charges WHERE Amount < 0");
            CommonDataAccessHelper.AddConfig(CustomConfigurationType.GeneralSiteInfo, JsonConvert.SerializeObject(new GeneralCustomConfigurationModel { SendEmailNotification = false }));
            CommonDataAccessHelper.AddConfig(CustomConfigurationType.ChargeReports, JsonConvert.SerializeObject(new ChargeReportCustomConfigModel { ReportOutputPath = output, ReportOutputFormat = "csv" }));
            var due = new DateTime(2026, 1, 15, 6, 0, 0);
            foreach (var name in new[] { "charges.sql", "broken.sql" })
                await ChargeServiceDataAccess.AddJobAsync(new ChargeJobModel { Filename = name, Path = Path.Combine(dir, name), Format = "csv", OutputPath = output, NextRunDate = due.ToString(), ForUploadToFtp = 0, EmailAndUploadWhenEmpty = 0 });
            // An xlsx report with no rows, written anyway.
            await ChargeServiceDataAccess.AddJobAsync(new ChargeJobModel { Filename = "empty.sql", Path = Path.Combine(dir, "empty.sql"), Format = "xlsx", OutputPath = Path.Combine(dir, "xlsx"), NextRunDate = due.ToString(), ForUploadToFtp = 0, EmailAndUploadWhenEmpty = 1 });

            await Task.Run(() => new ChargeJob().Execute(null)); // on the thread pool, as Quartz runs it

            // Single throws unless the output folder holds exactly one file, so the failing
            // broken.sql job must write nothing there.
            var report = Directory.GetFiles(output).Single();
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "xlsx"), "empty_*.xlsx"));
            // A header line, then one line per row; C3 is left out by the end date.
            Assert.Equal(new[] { "CustomerNo,Amount", "C1,12.50", "C2,7.25" }, File.ReadAllLines(report));
            using (var conn = new SqlConnection(connectionString))
            {
                var jobs = conn.Query<(string FileName, DateTime NextRunDate, bool? OnProcess)>("SELECT FileName, NextRunDate, OnProcess FROM SIA_ChargeJob ORDER BY Id").ToList();
                // In insertion order, charges and empty move on by one day, while broken keeps its
                // due time and so stays due.
                Assert.Equal(new[] { due.AddDays(1), due, due.AddDays(1) }, jobs.Select(j => j.NextRunDate));
                Assert.All(jobs, j => Assert.False(j.OnProcess));
                // QuerySingle throws unless SIA_FailedJobs holds exactly one row, and that row's
                // JobId must be broken.sql's.
                Assert.Equal(2, conn.QuerySingle<int>("SELECT JobId FROM SIA_FailedJobs"));
            }
            Assert.True(CommonDataAccessHelper.HasFailedJobs(JobType.Charge.ToString())); // what the ChageReport screen's "view failed jobs" asks
        }
    }
}
