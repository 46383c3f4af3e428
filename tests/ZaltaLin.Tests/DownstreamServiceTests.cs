// Service 005 (Realtime downstream) through DownstreamJob.Execute: the pending SynchronizationRequest rows of this
// site in the SIC database (SiccSetting, as the SIC Connection screen stores it) are applied to the local database
// by DataPooling + DataReceiver and marked synced; another site's rows stay; a request for a missing row is counted;
// a meal plan whose plan information is not found is still applied and marked synced.
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ZaltaLin.RealtimeDownstreamWinService;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using Xunit;

namespace ZaltaLin.Tests
{
    /// <summary>
    /// Seeds a local and a SIC database, runs the downstream Quartz job once, and compares both
    /// databases' rows with what site 7 should end up with.
    /// </summary>
    public class DownstreamServiceTests : IClassFixture<SqlServerFixture>
    {
        private readonly SqlServerFixture _sql;

        public DownstreamServiceTests(SqlServerFixture sql)
        {
            _sql = sql;
        }

        /// <summary>
        /// Runs a query through DataSetQuery on the given database and joins each row's values with
        /// '|', so a bit column reads True or False and rows compare as plain strings.
        /// </summary>
        private static string[] Rows(string sql, string connectionString) =>
            CommonDataAccessHelper.DataSetQuery(sql, connectionString).Tables[0].Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray();

        [Fact]
        public async Task DownstreamJobAppliesThisSitesRequests()
        {
            var local = AgentDatabase.Prepare(_sql);
            var sic = _sql.ConnectionString("Sic");
            // Local start: row 2 holds the old name, row 3 has no SIC counterpart and is the
            // target of the DELETE request, and the meal plan table is empty.
            CommonDataAccessHelper.ExecuteCommandQuery(@"CREATE TABLE Customer(CustomerID int NOT NULL PRIMARY KEY, Name nvarchar(50) NULL)
                INSERT INTO Customer(CustomerID, Name) VALUES(2, 'Old')
                INSERT INTO Customer(CustomerID, Name) VALUES(3, 'Gone')
                CREATE TABLE SIC_MealPlanInformation(MealPlanID int NOT NULL PRIMARY KEY, ResetFrequency int, ResetStartDate datetime)");
            // SIC side: customer 1 is new, 2 is renamed, 4 belongs to site 8; request 9 names a
            // customer missing from SIC, and meal plan 5 is the only row of its table.
            await CommonDataAccessHelper.ExecuteCommandQueryAsync(@"CREATE TABLE Customer(CustomerID int NOT NULL PRIMARY KEY, Name nvarchar(50) NULL)
                CREATE TABLE SynchronizationRequest(ID int IDENTITY(1,1) NOT NULL PRIMARY KEY, TableName nvarchar(250) NOT NULL, PrimaryIDGuid uniqueidentifier NULL,
                    PrimaryIDInt int NULL, IsSync bit NOT NULL DEFAULT 0, Activity nvarchar(10) NOT NULL, SIC_SiteID int NOT NULL, Created datetime NOT NULL DEFAULT GETDATE(), ErrorCount int NOT NULL DEFAULT 0)
                INSERT INTO Customer(CustomerID, Name) VALUES(1, 'New')
                INSERT INTO Customer(CustomerID, Name) VALUES(2, 'Renamed')
                INSERT INTO Customer(CustomerID, Name) VALUES(4, 'Other site')
                CREATE TABLE SIC_MealPlanInformation(MealPlanID int NOT NULL PRIMARY KEY, ResetFrequency int, ResetStartDate datetime)
                INSERT INTO SIC_MealPlanInformation(MealPlanID, ResetFrequency, ResetStartDate) VALUES(5, 2, '2026-01-01')
                INSERT INTO SynchronizationRequest(TableName, PrimaryIDInt, Activity, SIC_SiteID) VALUES('Customer', 1, 'INSERT', 7)
                INSERT INTO SynchronizationRequest(TableName, PrimaryIDInt, Activity, SIC_SiteID) VALUES('Customer', 2, 'UPDATE', 7)
                INSERT INTO SynchronizationRequest(TableName, PrimaryIDInt, Activity, SIC_SiteID) VALUES('Customer', 3, 'DELETE', 7)
                INSERT INTO SynchronizationRequest(TableName, PrimaryIDInt, Activity, SIC_SiteID) VALUES('Customer', 9, 'INSERT', 7)
                INSERT INTO SynchronizationRequest(TableName, PrimaryIDInt, Activity, SIC_SiteID) VALUES('Customer', 4, 'INSERT', 8)
                INSERT INTO SynchronizationRequest(TableName, PrimaryIDInt, Activity, SIC_SiteID) VALUES('SIC_MealPlanInformation', 5, 'INSERT', 7)", sic);

            var general = new GeneralCustomConfigurationModel();
            // Site 7 matches the SIC_SiteID of every request except the one for customer 4.
            general.SiteInformation.SiteId = "7";
            CommonDataAccessHelper.AddConfig(CustomConfigurationType.GeneralSiteInfo, JsonConvert.SerializeObject(general));
            CommonDataAccessHelper.AddConfig(CustomConfigurationType.DataSyncConfiguration, JsonConvert.SerializeObject(new DownstreamDataSyncConfigModel { BaseUri = "http://127.0.0.1:1/", ApiKey = "k" }));
            // Stores the SIC login as SiccSetting, where the job finds the database that holds the
            // requests.
            AgentDatabase.SicSetting(sic);

            // The loop below waits for this counter to fall back to zero, so it must not carry a
            // count from an earlier run.
            BaseDataProcessor.DataForProcessingCount = 0; // as Service.OnStart
            await Task.Run(() => new DownstreamJob().Execute(null)); // on a pool thread, as Quartz runs the job
            // Counted work can still be pending when Execute returns; this polls every 100 ms for
            // up to 30 seconds, and on timeout the assertions run on whatever state was reached.
            for (var watch = Stopwatch.StartNew(); BaseDataProcessor.DataForProcessingCount > 0 && watch.Elapsed < TimeSpan.FromSeconds(30);)
                Thread.Sleep(100);

            // Customer 1 is inserted, 2 updated and 3 deleted; 4 is another site's, and 9 had
            // nothing to copy.
            Assert.Equal(new[] { "1|New", "2|Renamed" }, Rows("SELECT CustomerID, Name FROM Customer ORDER BY CustomerID", local));
            Assert.Equal(new[] { "5" }, Rows("SELECT MealPlanID FROM SIC_MealPlanInformation", local));
            // In ID order, the three customer requests and the meal plan are marked synced, 9
            // stays unsynced with ErrorCount 1, and site 8's request is left as it was.
            Assert.Equal(new[] { "1|True|0", "2|True|0", "3|True|0", "9|False|1", "4|False|0", "5|True|0" },
                Rows("SELECT PrimaryIDInt, IsSync, ErrorCount FROM SynchronizationRequest ORDER BY ID", sic));
        }
    }
}
