// The tool's Upstream, Downstream and SIC_Newdataflow screens under Xvfb, each job through the screen's own handler
// (dialogs answered by a timer), on the SQL Server and portal stand-ins.
using CalbeTec;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using Xunit;

namespace ZaltaLin.Tests
{
    public class SyncScreensTests : IClassFixture<SqlServerFixture>, IClassFixture<PortalFixture>
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
        private readonly SqlServerFixture _sql;
        private readonly PortalFixture _portal;
        private readonly List<string> _messages = new List<string>();

        public SyncScreensTests(SqlServerFixture sql, PortalFixture portal)
        {
            _sql = sql;
            _portal = portal;
        }

        [Fact]
        public void UpstreamSavesJobsAndRunNowPostsBatchesFlagsAndLogsTheRemainder()
        {
            var folder = Prepare("Up1");
            var messages = OnScreen<Upstream>(form =>
            {
                ShowFolder(form, folder);
                Click(form, "DataPortalSaveChangesButton");
                Call(form, "LoadDataPortalQueryFilesToGridview");
                Click(form, "DataPortalManualRunButton");
                Until(() => Posts("/upstream").Length == 2 && Scalar("SELECT MIN(RequestStatus) FROM SynchronizationRequest") == (int)SyncFlag.SentToDataPortal);
            });
            var job = Assert.Single(CommonDataAccessHelper.GetDataSyncJobs(false));
            Assert.Equal("Orders.sql", job.Filename);
            Assert.Equal(folder, CommonDataAccessHelper.GetConfig<DataSyncCustomConfigModel>(CustomConfigurationType.DataSyncing).QueriesFilePath);
            Assert.Contains(messages, m => m.Contains("End Date: " + job.NextRunDate));
            Assert.Equal(new[] { 2, 1 }, Posts("/upstream").Select(p => ((Newtonsoft.Json.Linq.JArray)JsonConvert.DeserializeObject((string)p.body)).Count).ToArray());
            Assert.All(Posts("/upstream"), p => Assert.Equal("up-key", (string)p.headers["X-Api-Key"]));
            Assert.Contains("remainderRecords_", File.ReadAllText(Path.Combine(folder, "TableBeenSubmitted.csv")));
        }

        [Fact]
        public void UpstreamMigrateDataPostsThePageAndRecordsIt()
        {
            var folder = Prepare("Up2");
            var hub = Hub();
            try
            {
                OnScreen<Upstream>(form =>
                {
                    ShowFolder(form, folder);
                    Click(form, "MigrateDataButton");
                    Until(() => _messages.Any(m => m.Contains("Migration Result")));
                });
            }
            finally { hub.Kill(); }
            Assert.Contains(_messages, m => m.Contains("Orders : 100"));
            var post = Assert.Single(Posts("/migration"));
            Assert.Equal(3, ((Newtonsoft.Json.Linq.JArray)JsonConvert.DeserializeObject<dynamic>((string)post.body).Data).Count);
            Assert.Equal(1, Scalar("SELECT PageNumber FROM SIA_MigrationHistory WHERE TableName = 'Orders'"));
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
                    Click(form, "MigratebyFileButton");
                    Until(() => _messages.Any(m => m.Contains("Migration Result")));
                    hub.Kill();
                    hub.WaitForExit();
                    Click(form, "ManualMigratebyFileButton");
                    Until(() => CommonDataAccessHelper.HasFailedJobs(JobType.DataSyncing.ToString()));
                    Click(form, "DataPortalViewFailedJobsButton");
                });
            }
            finally { if (!hub.HasExited) hub.Kill(); }
            Assert.Contains(_messages, m => m.Contains("Orders : 100"));
            Assert.Equal(2, Posts("/migrationbyfile").Length);
            Assert.Equal(1, Scalar("SELECT PageNumber FROM SIA_MigrationHistory WHERE TableName = 'Orders'"));
            var calls = HubCalls();
            Assert.Equal(2, calls.Length);
            Assert.Contains("\"M\":\"TransferTableData\"", calls[0]);
            Assert.Contains("\"OrderID\":3", calls[0]);
            Assert.Contains("\"M\":\"RemoveHubConnection\"", calls[1]);
            Assert.Contains(_messages, m => m.StartsWith(nameof(FailedChargeJobsForm)));
        }

        [Fact]
        public void UpstreamDeletesAndResetsJobs()
        {
            var folder = Prepare("Up4");
            File.WriteAllText(Path.Combine(folder, "Items.sql"), "SELECT 1");
            OnScreen<Upstream>(form =>
            {
                ShowFolder(form, folder);
                Click(form, "DataPortalSaveChangesButton");
                Call(form, "LoadDataPortalQueryFilesToGridview");
                Click(form, "DeleteJobButton");
                Assert.Single(CommonDataAccessHelper.GetDataSyncJobs(false));
                Click(form, "DataPortalResetJobsButton");
                Assert.Empty(CommonDataAccessHelper.GetDataSyncJobs(false));
                Assert.Equal(2, Field<DataGridView>(form, "DataPortalGridView").Rows.Count);
            });
        }

        [Fact]
        public void SicNewdataflowExecutesTheScriptOnTheSiteDatabaseOnceAndKeepsItsOwnJobs()
        {
            Prepare("Sic");
            CommonDataAccessHelper.ExecuteCommandQuery(@"CREATE TABLE SIA_EnterpriseSites(ID int, SiteId int)
                INSERT INTO SIA_EnterpriseSites(ID, SiteId) VALUES(1, 21)
                CREATE TABLE SIA_Querys(ID int IDENTITY(1,1), DateProcess datetime, ServerName nvarchar(50), TableName nvarchar(255), Status nvarchar(50))");
            var folder = Path.Combine(_sql.DataFolder, "SicScripts");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Menu.sql"), "CREATE TABLE Menu(Id int, Name nvarchar(50))\nINSERT INTO Menu(Id, Name) VALUES(1, 'Soup')");
            var messages = OnScreen<SIC_Newdataflow>(form =>
            {
                Assert.Equal("21", Field<ComboBox>(form, "cboServerList").SelectedValue);
                ShowFolder(form, folder);
                Click(form, "btnSave");
                Call(form, "LoadDataPortalQueryFilesToGridview");
                Click(form, "btnExecute");
                Until(() => Scalar("SELECT COUNT(*) FROM SIA_Querys") > 0);
                Click(form, "btnExecute");
                Until(() => false, 1500);
                Assert.Single(CommonDataAccessHelper.GetNewdataflow(false));
                Assert.Empty(CommonDataAccessHelper.GetDataSyncJobs(false));
                Click(form, "SicNewDataResetJobsButton");
            });
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM Menu WHERE Name = 'Soup'", "21"));
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM SIA_Querys WHERE ServerName = '21' AND TableName = 'Menu.sql' AND Status = 'SUCCESS'"));
            Assert.Contains(messages, m => m.Contains("Already Exists"));
            Assert.Empty(CommonDataAccessHelper.GetNewdataflow(false));
        }

        [Fact]
        public void DownstreamSavesSettingsTestsTheApiAndCountsPendingRequests()
        {
            Prepare("Down");
            CommonDataAccessHelper.ExecuteCommandQueryAsync(@"CREATE TABLE SynchronizationRequest(ID int IDENTITY(1,1), TableName nvarchar(100), PrimaryIDInt int,
                IsSync bit, Activity nvarchar(20), SIC_SiteID int, Created datetime, ErrorCount int)
                INSERT INTO SynchronizationRequest(TableName, PrimaryIDInt, IsSync, Activity, SIC_SiteID, Created, ErrorCount) VALUES('Menu', 1, 0, 'INSERT', 7, GETDATE(), 0)
                INSERT INTO SynchronizationRequest(TableName, PrimaryIDInt, IsSync, Activity, SIC_SiteID, Created, ErrorCount) VALUES('Menu', 2, 0, 'INSERT', 8, GETDATE(), 0)", _sql.ConnectionString("SicDown")).Wait();
            _portal.Answer("GET", "/health-check", "{}");
            var messages = OnScreen<Downstream>(form =>
            {
                Field<TextBox>(form, "BaseUriTextbox").Text = _portal.BaseUrl;
                Field<TextBox>(form, "ApiKeyTextbox").Text = "down-key";
                Click(form, "DownstreamSaveChangesButton");
                Click(form, "TestApiButton");
                Until(() => Field<Button>(form, "TestApiButton").Enabled);
                Click(form, "ManualRunDownstreamButton");
                Until(() => Field<Button>(form, "ManualRunDownstreamButton").Enabled);
            });
            Assert.Equal("down-key", CommonDataAccessHelper.GetConfig<DownstreamDataSyncConfigModel>(CustomConfigurationType.DownstreamDataSyncConfig).ApiKey);
            var get = Assert.Single(_portal.Requests().Select(r => JsonConvert.DeserializeObject<dynamic>(r)).Where(r => ((string)r.path).StartsWith("/health-check")));
            Assert.Equal("/health-check?storeId=5", (string)get.path);
            Assert.Contains(messages, m => m.Contains("Successfully connected to API."));
            Assert.Contains(messages, m => m.Contains("Total sync data fetched from api: 1"));
        }

        /// <summary>A fresh agent database with an Orders table of 3 rows and their sync requests, the Orders.sql
        /// query in a folder of its own, and the General settings pointing at the portal stand-in.</summary>
        private string Prepare(string database)
        {
            AgentDatabase.Prepare(_sql, database);
            CommonDataAccessHelper.ExecuteCommandQuery(ZaltaLin.Service.Helper.Constants.DataAccessConfig.SynchronizationRequests);
            CommonDataAccessHelper.ExecuteCommandQuery(@"CREATE TABLE Orders(OrderID int NOT NULL PRIMARY KEY, Amount decimal(10,2) NOT NULL)
                INSERT INTO Orders(OrderID, Amount) VALUES(1, 1.50)
                INSERT INTO Orders(OrderID, Amount) VALUES(2, 2.50)
                INSERT INTO Orders(OrderID, Amount) VALUES(3, 3.50)
                INSERT INTO SynchronizationRequest(TableName, PrimaryID, PrimaryKeyID, Activity, RequestedDate) VALUES('Orders', NEWID(), 1, 'INSERT', DATEADD(minute, -5, GETDATE()))");
            var folder = Path.Combine(_sql.DataFolder, database + "Queries");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Orders.sql"), "SELECT OrderID, Amount FROM Orders");
            var general = new GeneralCustomConfigurationModel { GenFilesFolder = folder, sicConnectionDb = _sql.ConnectionString("Sic" + database) };
            general.DataPortlApiAccount.Url = general.DataPortlApiAccount.Url2 = _portal.BaseUrl;
            general.DataPortlApiAccount.Token = "up-key";
            general.DatabaseInfo.Database = database;
            general.DatabaseInfo.CountData = 2;
            general.SiteInformation.SiteId = "7";
            general.SiteInformation.ID = "5";
            CommonDataAccessHelper.AddConfig(CustomConfigurationType.General, JsonConvert.SerializeObject(general));
            File.Delete(Path.Combine(_portal.DataFolder, "requests.jsonl"));
            File.Delete(Path.Combine(Directory.CreateDirectory(Path.Combine(_portal.DataFolder, "hub")).FullName, "requests.jsonl"));
            return folder;
        }

        /// <summary>The portal stand-in as the data hub of EpiDataHubUrl (127.0.0.1:5081 in App.config), its requests
        /// in the portal's data folder under hub/.</summary>
        private System.Diagnostics.Process Hub()
        {
            var exe = Path.Combine(Path.GetDirectoryName(new Uri(typeof(SyncScreensTests).Assembly.CodeBase).LocalPath), "PortalStandIn.exe");
            var hub = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + exe + "\" 5081 \"" + Path.Combine(_portal.DataFolder, "hub") + "\"") { UseShellExecute = false });
            for (var until = DateTime.Now.AddSeconds(30); ; Thread.Sleep(100))
            {
                try { using (new System.Net.Sockets.TcpClient("127.0.0.1", 5081)) return hub; }
                catch (System.Net.Sockets.SocketException) when (DateTime.Now < until) { }
            }
        }

        /// <summary>The hub calls received (the form-encoded bodies of /signalr/send).</summary>
        private string[] HubCalls() => File.ReadAllLines(Path.Combine(_portal.DataFolder, "hub", "requests.jsonl")).Select(r => JsonConvert.DeserializeObject<dynamic>(r))
            .Where(r => ((string)r.path).StartsWith("/signalr/send")).Select(r => Uri.UnescapeDataString((string)r.body)).ToArray();

        private dynamic[] Posts(string path) => _portal.Requests().Select(r => JsonConvert.DeserializeObject<dynamic>(r))
            .Where(r => (string)r.method == "POST" && (string)r.path == path).ToArray();

        private int Scalar(string sql, string database = null) =>
            Convert.ToInt32(CommonDataAccessHelper.DataSetQuery(sql, database == null ? null : _sql.ConnectionString(database)).Tables[0].Rows[0][0]);

        private static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, Private).GetValue(owner);

        private static void Call(Form form, string method) => form.GetType().GetMethod(method, Private).Invoke(form, null);

        /// <summary>What the folder picker does after the dialog: the path label, then the grid; the first row is current.</summary>
        private static void ShowFolder(Form form, string folder)
        {
            Field<Label>(form, "DataSyncQueriesPathLabel").Text = folder;
            Call(form, "LoadDataPortalQueryFilesToGridview");
            Pump();
        }

        /// <summary>The button's own Click handlers (hidden buttons too), then the events they started.</summary>
        private static void Click(Form form, string button)
        {
            var control = Field<Button>(form, button);
            typeof(Control).GetMethod("OnClick", Private).Invoke(control, new object[] { EventArgs.Empty });
            Pump();
        }

        private static void Until(Func<bool> done, int milliseconds = 30000)
        {
            for (var until = DateTime.Now.AddMilliseconds(milliseconds); DateTime.Now < until && !done();) Pump(100);
        }

        private static void Pump(int milliseconds = 300)
        {
            for (var until = DateTime.Now.AddMilliseconds(milliseconds); DateTime.Now < until; Thread.Sleep(10)) Application.DoEvents();
        }

        /// <summary>Opens the screen on an STA thread and runs the steps; every modal dialog is recorded (type,
        /// caption and text) and answered Yes, else OK, else closed.</summary>
        private List<string> OnScreen<T>(Action<T> steps) where T : Form, new()
        {
            var messages = _messages;
            Exception failure = null;
            var ui = new Thread(() =>
            {
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        var text = dialog.GetType().Name + ":" + dialog.Text + ":" + string.Join("|", dialog.GetType()
                            .GetFields(Private).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(dialog)));
                        messages.Add(text);
                        var button = dialog.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Yes")
                            ?? dialog.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "OK");
                        if (button != null) button.PerformClick(); else dialog.Close();
                    }
                };
                // Mono posts every await's continuation to one control made by whichever thread first made a control
                // (here the test thread, through AgentDatabase's General); the tool has one thread, so give it this one.
                var poster = new Control();
                poster.CreateControl();
                var invokeControl = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);
                var first = invokeControl.GetValue(null);
                invokeControl.SetValue(null, poster);
                Application.ThreadException += (s, e) => failure = failure ?? e.Exception;
                try
                {
                    using (var form = new T())
                    {
                        form.Show();
                        Pump();
                        timer.Start();
                        steps(form);
                    }
                }
                catch (Exception ex) { failure = failure ?? ex; }
                timer.Stop();
                invokeControl.SetValue(null, first);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(TimeSpan.FromMinutes(3)), "the screen hung");
            if (failure != null) throw new Exception("the screen failed", failure);
            return messages;
        }
    }
}
