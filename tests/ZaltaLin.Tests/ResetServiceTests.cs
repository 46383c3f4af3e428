// Service 006: ResetJob.Execute runs the due customer resets the Reset screen saved in SIA_Jobs, or, with dynamic reset
// on, the due meal plans of the SI360 database (a plan whose script is missing fails alone: the error mail is sent and
// the next plan still runs).
using Dapper;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;
using ZaltaLin.ResetWinService;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;

namespace ZaltaLin.Tests
{
    public class ResetServiceTests : IClassFixture<SqlServerFixture>
    {
        private readonly SqlServerFixture _sql;
        /// <summary>
        /// _agent holds the connection string that AgentDatabase.Prepare returns, which the
        /// assertions open directly with Dapper.
        /// </summary>
        private readonly string _agent, _dir;

        public ResetServiceTests(SqlServerFixture sql)
        {
            _sql = sql;
            _agent = AgentDatabase.Prepare(sql);
            // All tests in the class share this reset folder; each test writes the scripts it
            // needs into it.
            _dir = Path.Combine(sql.DataFolder, "reset");
            Directory.CreateDirectory(_dir);
            CommonDataAccessHelper.AddConfig(CustomConfigurationType.GeneralSiteInfo, JsonConvert.SerializeObject(new GeneralCustomConfigurationModel { SendEmailNotification = false }));
            // The Reset configuration points QueriesSourcePath at the folder, where the dynamic
            // test's plan scripts are named after their plan IDs.
            CommonDataAccessHelper.AddConfig(CustomConfigurationType.Reset, JsonConvert.SerializeObject(new CustomerResetCustomConfigModel { QueriesSourcePath = _dir }));
            // ResetDynamic.DataAccess reads ConnectionStrings["SI360"]; the stand-in's port is only known now, so the loaded
            // (read-only) setting is pointed at it (field: Mono's name, else .NET Framework's).
            var si360 = ConfigurationManager.ConnectionStrings["SI360"];
            var readOnly = typeof(ConfigurationElement).GetField("readOnly", BindingFlags.NonPublic | BindingFlags.Instance) ?? typeof(ConfigurationElement).GetField("_bReadOnly", BindingFlags.NonPublic | BindingFlags.Instance);
            // Clearing the flag lets the setter on the next line change the connection string
            // instead of throwing.
            readOnly.SetValue(si360, false);
            si360.ConnectionString = sql.ConnectionString("SI360");
        }

        [Fact]
        public async Task CustomerResetRunsTheScriptAndTakesTheNextRunDateItReturns()
        {
            CommonDataAccessHelper.ExecuteCommandQuery("CREATE TABLE Customer(CustomerNo nvarchar(20), Balance decimal(10,2), Opened datetime)");
            // C1 opened before the due date and C2 after it, so only C1 falls within <<enddate>>.
            CommonDataAccessHelper.ExecuteCommandQuery("INSERT INTO Customer VALUES('C1', 40, '2026-01-01'), ('C2', 15, '2026-03-01')");
            var script = Path.Combine(_dir, "weekly.sql");
            // The job is due 2026-02-01 06:00. C1, opened 2026-01-01, is zeroed while C2, opened
            // 2026-03-01, keeps 15. The SELECT returns 2026-02-08 06:00, which the job takes as
            // its next run.
            File.WriteAllText(script, "UPDATE Customer SET Balance = 0 WHERE Opened <= '<<enddate>>'\nSELECT DATEADD(day, 7, '<<enddate>>') AS NextRun");
            var due = new DateTime(2026, 2, 1, 6, 0, 0);
            CommonDataAccessHelper.InsertJob(JobType.Reset, new CustomerResetModel { Filename = "weekly.sql", Path = script, NextRunDate = due });

            // EnableDynamicReset is static, so it is set explicitly here to take the SIA_Jobs
            // path, not the meal-plan path.
            ResetJob.EnableDynamicReset = false;
            await Task.Run(() => new ResetJob().Execute(null)); // on the thread pool, as Quartz runs it

            using (var conn = new SqlConnection(_agent))
            {
                Assert.Equal(new[] { 0m, 15m }, conn.Query<decimal>("SELECT Balance FROM Customer ORDER BY CustomerNo"));
                var job = conn.QuerySingle<(DateTime NextRunDatetime, bool? OnProcess)>("SELECT NextRunDatetime, OnProcess FROM SIA_Jobs");
                Assert.Equal(due.AddDays(7), job.NextRunDatetime);
                // OnProcess is false again after the run, so the job is not left marked as in
                // progress.
                Assert.False(job.OnProcess);
            }
        }

        [Fact]
        public async Task DynamicResetRunsEachPlanScriptAndMovesLastAndNextRun()
        {
            var due = new DateTime(2026, 2, 1, 6, 0, 0);
            using (var si360 = new SqlConnection(_sql.ConnectionString("SI360")))
            {
                si360.Execute("CREATE TABLE SIC_MealPlanInformation(MealPlanID int, MealPlanName nvarchar(50), MealPlanTypeID int, MealCount decimal(10,2), Dollar decimal(10,2), ResetFrequency int, ResetStartDate datetime, IsActive bit)");
                si360.Execute("CREATE TABLE SIC_MealPlanSchedule(MealPlanID int, NextRun datetime, LastRun datetime, EmailTo nvarchar(255), OnProcessingState bit)");
                // Plan 8 has no script in the folder, which makes it the one plan that fails.
                si360.Execute("INSERT INTO SIC_MealPlanInformation VALUES(7, 'Weekly plan', 1, 14, 50, 2, '2026-01-01', 1), (8, 'No script', 1, 1, 1, 2, '2026-01-01', 1), (9, 'Other plan', 1, 21, 70, 2, '2026-01-01', 1)");
                // All three schedules are due at the same time, so a single run reaches every
                // plan.
                si360.Execute("INSERT INTO SIC_MealPlanSchedule(MealPlanID, NextRun) VALUES(7, @due), (8, @due), (9, @due)", new { due });
            }
            CommonDataAccessHelper.ExecuteCommandQuery("CREATE TABLE MealPlanBalance(MealPlanID int, Meals decimal(10,2), Dollars decimal(10,2))");
            // Balances start at 3 and 1.5, so any change made by a plan script shows; plan 8 has
            // no balance row.
            CommonDataAccessHelper.ExecuteCommandQuery("INSERT INTO MealPlanBalance VALUES(7, 3, 1.5), (9, 3, 1.5)");
            foreach (var id in new[] { 7, 9 })
                File.WriteAllText(Path.Combine(_dir, id + ".sql"), "UPDATE MealPlanBalance SET Meals = <<MealCount>>, Dollars = <<Dollar>> WHERE MealPlanID = " + id);

            ResetJob.EnableDynamicReset = true;
            // The finally block restores the static flag even if the run throws, so other tests
            // still run with dynamic reset off.
            try { await Task.Run(() => new ResetJob().Execute(null)); }
            finally { ResetJob.EnableDynamicReset = false; }

            using (var conn = new SqlConnection(_agent))
                Assert.Equal(new[] { (14m, 50m), (21m, 70m) }, conn.Query<(decimal, decimal)>("SELECT Meals, Dollars FROM MealPlanBalance ORDER BY MealPlanID"));
            using (var si360 = new SqlConnection(_sql.ConnectionString("SI360")))
            {
                var plans = si360.Query<(DateTime? LastRun, DateTime NextRun, bool OnProcessingState)>("SELECT LastRun, NextRun, OnProcessingState FROM SIC_MealPlanSchedule ORDER BY MealPlanID");
                // Plans 7 and 9 get LastRun = due and NextRun seven days later; plan 8 keeps no
                // LastRun and its old NextRun, and every plan ends with OnProcessingState false.
                Assert.Equal(new (DateTime?, DateTime, bool)[] { (due, due.AddDays(7), false), (null, due, false), (due, due.AddDays(7), false) }, plans);
            }
        }
    }
}
