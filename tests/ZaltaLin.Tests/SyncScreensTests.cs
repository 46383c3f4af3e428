// The tool's Upstream, Downstream and SIC_Newdataflow screens under Xvfb, each job through the screen's own handler
// (dialogs answered by a timer), on the SQL Server and portal stand-ins.
using CalbeTec;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using Xunit;

namespace ZaltaLin.Tests
{
    /// <summary>
    /// Exercises the tool's Upstream, Downstream and SIC_Newdataflow forms by setting and clicking
    /// their named controls through ScreenHarness. It then checks the agent database, the portal
    /// request log and files on disk. Each test starts with Prepare, which builds a database named
    /// for the test with three Orders rows, writes Orders.sql into its own folder and stores
    /// General settings that aim the API URLs at the portal fixture. The screens' jobs finish after
    /// the click returns, so the callbacks wait with Until for a visible effect, such as a logged
    /// POST or a failed job, before the form closes. The migration tests also start a second portal
    /// process on port 5081 as the hub and kill it in finally blocks.
    /// </summary>
    public class SyncScreensTests : ScreenHarness, IClassFixture<SqlServerFixture>, IClassFixture<PortalFixture>
    {
        private readonly SqlServerFixture _sql;
        private readonly PortalFixture _portal;

        public SyncScreensTests(SqlServerFixture sql, PortalFixture portal)
        {
            _sql = sql;
            _portal = portal;
        }

        [Fact]
        public void UpstreamSavesJobsAndRunNowPostsBatchesFlagsAndLogsTheRemainder()
        {
            // Prepare returns the folder holding Orders.sql, which ShowFolder then puts on the
            // screen.
            var folder = Prepare("Up1");
            // OnScreen returns the messages the screen showed while the callback ran, and the
            // saved job's filename is searched for among them below.
            var messages = OnScreen<Upstream>(form =>
            {
                ShowFolder(form, folder);
                // Saving stores one job per listed query file, and with only Orders.sql present
                // that is the single job asserted later.
                Click(form, "DataPortalSaveChangesButton");
                Invoke(form, "LoadDataPortalQueryFilesToGridview");
                Click(form, "DataPortalManualRunButton");
                // The two posts are expected to carry 2 rows and then 1, matching the CountData of
                // 2 that Prepare set against three Orders rows.
                Until(() => Posts("/upstream").Length == 2);
                Pump(1000); // the flags after the last post (SyncSuccess, SentToDataPortal: both 1 in the bit, as the request was)
            });
            // Assert.Single fails on zero or several saved jobs; the one expected job belongs to
            // Orders.sql.
            var job = Assert.Single(CommonDataAccessHelper.GetDataSyncJobs(false));
            Assert.Equal("Orders.sql", job.Filename);
            // The saved folder is read back from the DataSyncing configuration, not from the
            // General settings Prepare wrote.
            Assert.Equal(folder, CommonDataAccessHelper.GetConfig<DataSyncCustomConfigModel>(CustomConfigurationType.DataSyncing).QueriesFilePath);
            Assert.Contains(messages, m => m.Contains("Filename: Orders.sql"));
            // Each body is parsed as a JSON array and only its length is compared, giving 2 and
            // then 1.
            Assert.Equal(new[] { 2, 1 }, Posts("/upstream").Select(p => ((Newtonsoft.Json.Linq.JArray)JsonConvert.DeserializeObject((string)p.body)).Count).ToArray());
            // Every post must carry the Token that Prepare set, sent as X-Api-Key.
            Assert.All(Posts("/upstream"), p => Assert.Equal("up-key", (string)p.headers["X-Api-Key"]));
            // The run is expected to leave a remainderRecords_ entry in TableBeenSubmitted.csv
            // inside the queries folder.
            Assert.Contains("remainderRecords_", File.ReadAllText(Path.Combine(folder, "TableBeenSubmitted.csv")));

            // A refused post (the batch is a DataTable) is recorded as a failed job.
            _portal.Answer("POST", "/upstream", "{}", 500);
            // The finally removes the .status file even when the wait fails, so later tests in the
            // class get 200 from /upstream again.
            try
            {
                OnScreen<Upstream>(form =>
                {
                    ShowFolder(form, folder);
                    Click(form, "DataPortalManualRunButton");
                    Until(() => CommonDataAccessHelper.HasFailedJobs(JobType.DataSyncing.ToString()), 30);
                });
            }
            finally { File.Delete(Path.Combine(_portal.DataFolder, "responses", "POST__upstream.status")); }
            // Only the first failed-job row is read, and its Exception text must name the
            // InternalServerError status.
            Assert.Contains("status code: InternalServerError", (string)CommonDataAccessHelper.DataSetQuery("SELECT Exception FROM SIA_FailedJobs", null).Tables[0].Rows[0][0]);
        }

        [Fact]
        public void UpstreamMigrateDataPostsThePageAndRecordsIt()
        {
            var folder = Prepare("Up2");
            // The hub is a plain process outside the fixtures, started before the click and killed
            // in finally so that a failing assertion leaves no process on port 5081.
            var hub = Hub();
            try
            {
                OnScreen<Upstream>(form =>
                {
                    ShowFolder(form, folder);
                    // Seen gathers every message the harness intercepted, and the wait ends when
                    // the migration result message appears.
                    Click(form, "MigrateDataButton");
                    Until(() => Seen.Any(m => m.Contains("Migration Result")));
                });
            }
            finally { hub.Kill(); }
            Assert.Contains(Seen, m => m.Contains("Orders : 100"));
            // Exactly one POST /migration is expected, and its Data array holds all three Orders
            // rows.
            var post = Assert.Single(Posts("/migration"));
            Assert.Equal(3, ((Newtonsoft.Json.Linq.JArray)JsonConvert.DeserializeObject<dynamic>((string)post.body).Data).Count);
            // SIA_MigrationHistory is expected to record page 1 for Orders.
            Assert.Equal(1, Scalar("SELECT PageNumber FROM SIA_MigrationHistory WHERE TableName = 'Orders'"));
            // Hub calls are read from its log as unescaped form bodies, and the first must be
            // TransferTableData.
            Assert.Contains("\"M\":\"TransferTableData\"", HubCalls()[0]);
        }

        [Fact]
        public void UpstreamMigrateByFilesPostsAndTransfersThroughTheHubThenRecordsAMissingHub()
        {
            var folder = Prepare("Up3");
            var hub = Hub();
            try
            {
                OnScreen<Upstream>(form =>
                {
                    ShowFolder(form, folder);
                    // The first migration by file runs while the hub is up and transfers through
                    // it.
                    Click(form, "MigratebyFileButton");
                    Until(() => Seen.Any(m => m.Contains("Migration Result")));
                    // Killing the hub and waiting for it to exit leaves the manual run with no
                    // hub, and that run is expected to record a DataSyncing failed job.
                    hub.Kill();
                    hub.WaitForExit();
                    Click(form, "ManualMigratebyFileButton");
                    Until(() => CommonDataAccessHelper.HasFailedJobs(JobType.DataSyncing.ToString()));
                    // Opening the failed jobs view must bring up FailedChargeJobsForm, which the
                    // check after the callback finds in Seen by its type name.
                    Click(form, "DataPortalViewFailedJobsButton");
                });
            }
            finally { if (!hub.HasExited) hub.Kill(); }
            Assert.Contains(Seen, m => m.Contains("Orders : 100"));
            // The count of 2 matches the two migration clicks, one made with the hub up and one
            // after it was killed.
            Assert.Equal(2, Posts("/migrationbyfile").Length);
            Assert.Equal(1, Scalar("SELECT PageNumber FROM SIA_MigrationHistory WHERE TableName = 'Orders'"));
            var calls = HubCalls();
            // Only two hub calls are logged: the transfer, which includes OrderID 3, and
            // RemoveHubConnection. The killed hub logged nothing from the manual run.
            Assert.Equal(2, calls.Length);
            Assert.Contains("\"M\":\"TransferTableData\"", calls[0]);
            Assert.Contains("\"OrderID\":3", calls[0]);
            Assert.Contains("\"M\":\"RemoveHubConnection\"", calls[1]);
            Assert.Contains(Seen, m => m.StartsWith(nameof(FailedChargeJobsForm)));
        }

        [Fact]
        public void UpstreamDeletesAndResetsJobs()
        {
            var folder = Prepare("Up4");
            // A second query file, Items.sql, gives two jobs after saving, so deleting one leaves
            // exactly one.
            File.WriteAllText(Path.Combine(folder, "Items.sql"), "SELECT 1");
            OnScreen<Upstream>(form =>
            {
                ShowFolder(form, folder);
                Click(form, "DataPortalSaveChangesButton");
                Invoke(form, "LoadDataPortalQueryFilesToGridview");
                // Delete acts on the current row, which ShowFolder left as the first.
                Click(form, "DeleteJobButton");
                Assert.Single(CommonDataAccessHelper.GetDataSyncJobs(false));
                // Reset clears every stored job, yet the grid still lists both files of the
                // folder.
                Click(form, "DataPortalResetJobsButton");
                Assert.Empty(CommonDataAccessHelper.GetDataSyncJobs(false));
                Assert.Equal(2, Get<DataGridView>(form, "DataPortalGridView").Rows.Count);
                // A fresh screen lists the files of the saved folder while no jobs are stored.
                using (var again = Open(new Upstream()))
                    Assert.Equal(2, Get<DataGridView>(again, "DataPortalGridView").Rows.Count);
                // ... and opens with an empty grid once that folder is gone.
                Directory.Delete(folder, true);
                // Open builds the form anew, so its load reads the saved folder again after that
                // folder was deleted just above.
                using (var gone = Open(new Upstream()))
                    Assert.Equal(0, Get<DataGridView>(gone, "DataPortalGridView").Rows.Count);
            });
        }

        [Fact]
        public void SicNewdataflowExecutesTheScriptOnTheSiteDatabaseOnceAndKeepsItsOwnJobs()
        {
            Prepare("Sic");
            // Site 21 is the only enterprise site, which is why cboServerList is expected to
            // select it; SIA_Querys logs each script run with its server, file name and status.
            CommonDataAccessHelper.ExecuteCommandQuery(@"CREATE TABLE SIA_EnterpriseSites(ID int, SiteId int)
                INSERT INTO SIA_EnterpriseSites(ID, SiteId) VALUES(1, 21)
                CREATE TABLE SIA_Querys(ID int IDENTITY(1,1), DateProcess datetime, ServerName nvarchar(50), TableName nvarchar(255), Status nvarchar(50))");
            // The script folder sits in the SQL fixture's data folder, apart from Prepare's query
            // folder.
            var folder = Path.Combine(_sql.DataFolder, "SicScripts");
            Directory.CreateDirectory(folder);
            // The script creates Menu as well as filling it, so a second run against the same
            // database would fail at CREATE TABLE, and the Soup count must stay 1.
            File.WriteAllText(Path.Combine(folder, "Menu.sql"), "CREATE TABLE Menu(Id int, Name nvarchar(50))\nINSERT INTO Menu(Id, Name) VALUES(1, 'Soup')");
            var messages = OnScreen<SIC_Newdataflow>(form =>
            {
                // SelectedValue is the SiteId as the string "21", which is also the database name
                // the script is run in.
                Assert.Equal("21", Get<ComboBox>(form, "cboServerList").SelectedValue);
                ShowFolder(form, folder);
                Click(form, "btnSave");
                Invoke(form, "LoadDataPortalQueryFilesToGridview");
                Click(form, "btnExecute");
                // Waits until the first execution has logged a row in SIA_Querys.
                Until(() => Scalar("SELECT COUNT(*) FROM SIA_Querys") > 0);
                // The second execute is expected to report "Already Exists" rather than run the
                // script again.
                Click(form, "btnExecute");
                // The second click leaves no effect to wait on, so a fixed pump gives it time to
                // show its message.
                Pump(1500);
                // The screen's jobs are stored apart from DataSync jobs: one Newdataflow job and
                // no DataSync jobs.
                Assert.Single(CommonDataAccessHelper.GetNewdataflow(false));
                Assert.Empty(CommonDataAccessHelper.GetDataSyncJobs(false));
                // Reset is expected to empty the Newdataflow jobs, which is checked after the form
                // closes.
                Click(form, "SicNewDataResetJobsButton");
            });
            // Queried in database 21, a single Soup row shows the script ran there once.
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM Menu WHERE Name = 'Soup'", "21"));
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM SIA_Querys WHERE ServerName = '21' AND TableName = 'Menu.sql' AND Status = 'SUCCESS'"));
            Assert.Contains(messages, m => m.Contains("Already Exists"));
            Assert.Empty(CommonDataAccessHelper.GetNewdataflow(false));
        }

        [Fact]
        public void DownstreamSavesSettingsTestsTheApiAndCountsPendingRequests()
        {
            Prepare("Down");
            // The request table lives in SicDown, the database Prepare("Down") named in
            // sicConnectionDb as "Sic" plus "Down". It holds one pending request for site 7 and
            // one for site 8, and Wait blocks until they exist.
            CommonDataAccessHelper.ExecuteCommandQueryAsync(@"CREATE TABLE SynchronizationRequest(ID int IDENTITY(1,1), TableName nvarchar(100), PrimaryIDInt int,
                IsSync bit, Activity nvarchar(20), SIC_SiteID int, Created datetime, ErrorCount int)
                INSERT INTO SynchronizationRequest(TableName, PrimaryIDInt, IsSync, Activity, SIC_SiteID, Created, ErrorCount) VALUES('Menu', 1, 0, 'INSERT', 7, GETDATE(), 0)
                INSERT INTO SynchronizationRequest(TableName, PrimaryIDInt, IsSync, Activity, SIC_SiteID, Created, ErrorCount) VALUES('Menu', 2, 0, 'INSERT', 8, GETDATE(), 0)", _sql.ConnectionString("SicDown")).Wait();
            // An empty JSON body is enough here, because only the health-check request's path and
            // query are checked later.
            _portal.Answer("GET", "/health-check", "{}");
            // One stored downstream failure, so the failed-jobs view is expected to report a count
            // of 1.
            CommonDataAccessHelper.InsertFailedJob(new FailedJobModel { JobType = JobType.DownstreamSync, JobId = 1, RunDate = DateTime.Now, Exception = "down" });
            var messages = OnScreen<Downstream>(form =>
            {
                // The boxes are filled before saving, so the ApiKey read back afterwards comes
                // from this save.
                Get<TextBox>(form, "BaseUriTextbox").Text = _portal.BaseUrl;
                Get<TextBox>(form, "ApiKeyTextbox").Text = "down-key";
                Click(form, "DownstreamSaveChangesButton");
                Click(form, "TestApiButton");
                // The button becoming enabled again is taken as the end of the API test.
                Until(() => Get<Button>(form, "TestApiButton").Enabled);
                // Of the two pending requests, 1 is expected to be fetched, which matches the
                // single site 7 request, since SiteId is 7.
                Click(form, "ManualRunDownstreamButton");
                Until(() => Get<Button>(form, "ManualRunDownstreamButton").Enabled);
                Click(form, "DownstreamViewFailedJobs");
                // With the source table gone the fetch fails: the error is shown and the button comes back.
                CommonDataAccessHelper.DataSetQuery("DROP TABLE SynchronizationRequest", _sql.ConnectionString("SicDown"));
                Click(form, "ManualRunDownstreamButton");
                Until(() => Get<Button>(form, "ManualRunDownstreamButton").Enabled);
            });
            // This exact message must be among Said, with the count of 1 from the single failure
            // inserted before the screen opened.
            Assert.Contains("Downstream Failed Jobs: 1", Said);
            Assert.Contains(Said, m => m.Contains("SynchronizationRequest"));
            Assert.Equal("down-key", CommonDataAccessHelper.GetConfig<DownstreamDataSyncConfigModel>(CustomConfigurationType.DownstreamDataSyncConfig).ApiKey);
            // Exactly one health-check request is expected, and its query carries storeId=5, the
            // SiteInformation.ID from Prepare rather than SiteId 7.
            var get = Assert.Single(_portal.Requests().Select(r => JsonConvert.DeserializeObject<dynamic>(r)).Where(r => ((string)r.path).StartsWith("/health-check")));
            Assert.Equal("/health-check?storeId=5", (string)get.path);
            Assert.Contains(messages, m => m.Contains("Successfully connected to API."));
            Assert.Contains(messages, m => m.Contains("Total sync data fetched from api: 1"));
        }

        /// <summary>A fresh agent database with an Orders table of 3 rows and their sync requests, the Orders.sql
        /// query in a folder of its own, and the General settings pointing at the portal stand-in.</summary>
        private string Prepare(string database)
        {
            // The test's name for its database also names its query folder and its SIC database,
            // Sic plus that name, so tests in the class do not share rows.
            AgentDatabase.Prepare(_sql, database);
            // Creates the SynchronizationRequest table that the insert below writes to.
            CommonDataAccessHelper.ExecuteCommandQuery(ZaltaLin.Service.Helper.Constants.DataAccessConfig.SynchronizationRequests);
            // Three Orders rows, plus one sync request for OrderID 1 dated five minutes in the
            // past.
            CommonDataAccessHelper.ExecuteCommandQuery(@"CREATE TABLE Orders(OrderID int NOT NULL PRIMARY KEY, Amount decimal(10,2) NOT NULL)
                INSERT INTO Orders(OrderID, Amount) VALUES(1, 1.50)
                INSERT INTO Orders(OrderID, Amount) VALUES(2, 2.50)
                INSERT INTO Orders(OrderID, Amount) VALUES(3, 3.50)
                INSERT INTO SynchronizationRequest(TableName, PrimaryID, PrimaryKeyID, Activity, RequestedDate) VALUES('Orders', NEWID(), 1, 'INSERT', DATEADD(minute, -5, GETDATE()))");
            var folder = Path.Combine(_sql.DataFolder, database + "Queries");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Orders.sql"), "SELECT OrderID, Amount FROM Orders");
            // GenFilesFolder and sicConnectionDb both follow the database name; for example,
            // Prepare("Down") points at SicDown.
            var general = new GeneralCustomConfigurationModel { GenFilesFolder = folder, sicConnectionDb = _sql.ConnectionString("Sic" + database) };
            // Both data portal URLs point at the portal fixture.
            general.DataPortlApiAccount.Url = general.DataPortlApiAccount.Url2 = _portal.BaseUrl;
            general.DataPortlApiAccount.Token = "up-key";
            general.DatabaseInfo.Database = database;
            // CountData 2 is what the Upstream test's split of three rows into 2 and 1 is checked
            // against.
            general.DatabaseInfo.CountData = 2;
            general.SiteInformation.SiteId = "7";
            // ID 5 is what the Downstream health check sends as storeId, while SiteId 7 selects
            // the site's requests.
            general.SiteInformation.ID = "5";
            CommonDataAccessHelper.AddConfig(CustomConfigurationType.General, JsonConvert.SerializeObject(general));
            // Emptying the portal log makes Posts and Requests see only this test's requests;
            // File.Delete does nothing when the file is absent.
            File.Delete(Path.Combine(_portal.DataFolder, "requests.jsonl"));
            // File.Delete throws when the folder is missing, so hub/ is created first, which also
            // leaves it ready for the hub's own log.
            File.Delete(Path.Combine(Directory.CreateDirectory(Path.Combine(_portal.DataFolder, "hub")).FullName, "requests.jsonl"));
            return folder;
        }

        /// <summary>The portal stand-in as the data hub of EpiDataHubUrl (127.0.0.1:5081 in App.config), its requests
        /// in the portal's data folder under hub/.</summary>
        private System.Diagnostics.Process Hub()
        {
            // The exe is found beside the test assembly through CodeBase, as the fixtures find
            // theirs.
            var exe = Path.Combine(Path.GetDirectoryName(new Uri(typeof(SyncScreensTests).Assembly.CodeBase).LocalPath), "PortalStandIn.exe");
            // Port 5081 is fixed to the configured hub URL, and the data folder is the portal's
            // hub/ folder that HubCalls reads.
            return Serve(new System.Diagnostics.ProcessStartInfo("mono", "\"" + exe + "\" 5081 \"" + Path.Combine(_portal.DataFolder, "hub") + "\"") { UseShellExecute = false }, 5081);
        }

        /// <summary>The hub calls received (the form-encoded bodies of /signalr/send).</summary>
        private string[] HubCalls() => File.ReadAllLines(Path.Combine(_portal.DataFolder, "hub", "requests.jsonl")).Select(r => JsonConvert.DeserializeObject<dynamic>(r))
            .Where(r => ((string)r.path).StartsWith("/signalr/send")).Select(r => Uri.UnescapeDataString((string)r.body)).ToArray();

        /// <summary>
        /// The path must match exactly, so a request with a query string is not counted.
        /// </summary>
        private dynamic[] Posts(string path) => _portal.Requests().Select(r => JsonConvert.DeserializeObject<dynamic>(r))
            .Where(r => (string)r.method == "POST" && (string)r.path == path).ToArray();

        /// <summary>
        /// Reads the first cell as int; a null database passes no connection string, as the
        /// agent-database queries elsewhere here do.
        /// </summary>
        private int Scalar(string sql, string database = null) =>
            Convert.ToInt32(CommonDataAccessHelper.DataSetQuery(sql, database == null ? null : _sql.ConnectionString(database)).Tables[0].Rows[0][0]);

        /// <summary>What the folder picker does after the dialog: the path label, then the grid; the first row is current.</summary>
        private static void ShowFolder(Form form, string folder)
        {
            // The label is set directly in place of picking a folder through the dialog.
            Get<Label>(form, "DataSyncQueriesPathLabel").Text = folder;
            Invoke(form, "LoadDataPortalQueryFilesToGridview");
            // Pump lets the grid reload finish before the caller clicks anything.
            Pump();
        }

    }
}
