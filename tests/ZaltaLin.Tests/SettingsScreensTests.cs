// The tool's Import, SaleUpstream, OnlineOrdering, GenericReport, DigitalDisplay and DailySyncingReport screens under
// Xvfb, driven through their own handlers on the SQL Server / portal stand-ins and a pyftpdlib FTP server: each saves
// its settings (and jobs), a fresh screen loads them back, and its run-now / download runs the job once.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CalbeTec;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using Xunit;

namespace ZaltaLin.Tests
{
    /// <summary>
    /// Each test drives one settings screen through its own private handlers. It first runs the
    /// check for a missing path, then saves, then opens a fresh screen to see the values come back.
    /// Last it runs the job once and checks what it left in the database, the portal's request log,
    /// a folder or the FTP root.
    /// </summary>
    public class SettingsScreensTests : ScreenHarness, IClassFixture<SqlServerFixture>, IClassFixture<PortalFixture>
    {
        private readonly SqlServerFixture _sql;
        private readonly PortalFixture _portal;
        private readonly string _dir;

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder under the
        /// fixture's data folder and its own database named "A" plus a GUID. AgentDatabase.Prepare
        /// readies that database, and the General configuration that points at it is added there.
        /// </summary>
        public SettingsScreensTests(SqlServerFixture sql, PortalFixture portal)
        {
            _sql = sql;
            _portal = portal;
            _dir = Path.Combine(sql.DataFolder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            var db = "A" + Guid.NewGuid().ToString("N");
            AgentDatabase.Prepare(sql, db);
            // The site values are checked later by the runs. ID "42" shows up in the portal access
            // path and as StoreNumber, SiteId "7" as siteId, and SiteId plus Name give the
            // workbook prefix "7_Site_".
            var general = new GeneralCustomConfigurationModel();
            general.DatabaseInfo.Database = db;
            general.SiteInformation.ID = "42";
            general.SiteInformation.SiteId = "7";
            general.SiteInformation.Name = "Site";
            general.ReportRecipientsEmail = "ops@site.example";
            // Url2 and Token make up the portal account used by the report runs. The daily-syncing
            // test later empties Url2 to force a failure.
            general.DataPortlApiAccount.Url2 = portal.BaseUrl;
            general.DataPortlApiAccount.Token = "key";
            CommonDataAccessHelper.AddConfig(CustomConfigurationType.General, JsonConvert.SerializeObject(general));
        }

        [Fact]
        public void ImportSavesJobsAndManualRunImportsTheLocalFile()
        {
            // The query's '<<filename>>' placeholder is filled in by the run. The final assertion
            // expects it to hold the CSV's path in the output folder, not in the source folder.
            var queries = Dir("queries");
            File.WriteAllText(Path.Combine(queries, "Customers.sql"),
                "INSERT INTO Imported(FileName) VALUES('<<filename>>') SELECT 1, 'ok', '2030-01-01'");
            var source = Dir("source");
            File.WriteAllText(Path.Combine(source, "Customers.csv"), "1,Ann\n");
            CommonDataAccessHelper.ExecuteCommandQuery("CREATE TABLE Imported(FileName nvarchar(400))");

            Ui(() =>
            {
                var form = Open(new Import(null));
                // Saving before any path is set must stop at the output-directory prompt. Answered
                // takes that text off Said, so later checks see only newer boxes.
                Invoke(form, "ImportSaveChangesButton_Click");
                Assert.Equal("Please select the output directory path.", Answered());
                Set(form, "ImportOutputPathLabel", Dir("output"));
                Set(form, "LocalPathOfImportFileLabel", source);
                Set(form, "ImportSourceLabel", queries);
                // Loading the jobs fills the grid from the query folder's .sql files. Until waits
                // for at least one row, because saving with an empty grid would have nothing to
                // store.
                Invoke(form, "LoadImportJobsToGridview");
                Pump();
                Until(() => Get<DataGridView>(form, "ImportJobsDatagridview").Rows.Count > 0);
                Invoke(form, "ImportSaveChangesButton_Click");
                Assert.Equal("Import jobs has successfully saved.", Answered());
                // Pumps for a second before disposing, so anything the save posted back to this
                // thread gets to run.
                Pump(1000);
                form.Dispose();

                // A new Import reads the saved settings back. The label text must equal
                // Path.Combine(_dir, "output"), which is the same folder Dir("output") returned.
                form = Open(new Import(null));
                Assert.Equal(Path.Combine(_dir, "output"), Get<Label>(form, "ImportOutputPathLabel").Text);
                var grid = Get<DataGridView>(form, "ImportJobsDatagridview");
                Until(() => grid.Rows.Count > 0);
                // A positive Id on the row's ImportJob tag shows the job was loaded from storage,
                // not just built from the query folder.
                Assert.True(((ZaltaLin.Service.Helper.Jobs.ImportService.Model.ImportJob)grid.Rows[0].Tag).Id > 0);
                // The manual run works on the grid's current row, so the first row is selected
                // before the click.
                grid.CurrentCell = grid.Rows[0].Cells[0];
                Invoke(form, "ImportManualRunButton_Click");
                Assert.Equal("Import job has successfully run.", Answered(120));
                form.Dispose();
            });
            // Exactly one Imported row must exist, and it holds the path the placeholder became,
            // e.g. _dir/output/Customers.csv.
            Assert.Equal(Path.Combine(_dir, "output", "Customers.csv"),
                CommonDataAccessHelper.DataSetQuery("SELECT FileName FROM Imported", null).Tables[0].Rows.Cast<System.Data.DataRow>().Single()[0]);
        }

        [Fact]
        [Trait("Category", "Slow")] // the run first calls the linked-server procedures one minute apart, as written (~20 minutes)
        public void SaleUpstreamSavesItsJobsAndManualRunPostsTheChosenJobsSales()
        {
            // SynchronizationRequests creates the request table. The UPDATE request for sale 1 is
            // dated five minutes back, so it falls before the '<<RequestedDate>>' cut-off the
            // query is given.
            CommonDataAccessHelper.ExecuteCommandQuery(ZaltaLin.Service.Helper.Constants.DataAccessConfig.SynchronizationRequests);
            CommonDataAccessHelper.ExecuteCommandQuery(@"CREATE TABLE Sales(SaleID int NOT NULL PRIMARY KEY, Amount decimal(10,2) NOT NULL)
                INSERT INTO Sales(SaleID, Amount) VALUES(1, 12.50)
                INSERT INTO SynchronizationRequest(TableName, PrimaryID, PrimaryKeyID, Activity, RequestedDate) VALUES('SALES', NEWID(), 1, 'UPDATE', DATEADD(minute, -5, GETDATE()))");
            var queries = Dir("sales");
            File.WriteAllText(Path.Combine(queries, "Sales.sql"), @"SELECT s.SaleID, s.Amount FROM Sales s
                INNER JOIN SynchronizationRequest r ON r.PrimaryKeyID = s.SaleID
                WHERE r.TableName = 'SALES' AND r.Activity = '<<SyncType>>' AND r.RequestStatus = 1 AND r.RequestedDate <= '<<RequestedDate>>'");
            // Other.sql gives the grid a second job whose query would fail. Only the Sales.sql row
            // is run below, so its failure is never reached.
            File.WriteAllText(Path.Combine(queries, "Other.sql"), "SELECT * FROM NoSuchTable");

            Ui(() =>
            {
                var form = Open(new CalbeTec.Sales.SaleUpstream());
                // The first save with nothing set must stop at the query-path prompt. After that
                // the portal address, the key and the query folder are filled in.
                Invoke(form, "SaveChangesButton_Click");
                Assert.Equal("Please select the path of the query files.", Answered());
                Set(form, "BaseUriTextbox", _portal.BaseUrl);
                Set(form, "ApiKeyTextbox", "sale-key");
                Set(form, "QueriesFilePathLabel", queries);
                Invoke(form, "LoadSaleUpstreamJobsToGridview");
                Invoke(form, "SaveChangesButton_Click");
                Assert.Equal("Sale upstream jobs has successfully saved.", Answered());
                form.Dispose();

                form = Open(new CalbeTec.Sales.SaleUpstream());
                Assert.Equal("sale-key", Get<TextBox>(form, "ApiKeyTextbox").Text);
                var grid = Get<DataGridView>(form, "SaleUpstreamGridView");
                // Rows are matched by the file name in the third cell rather than by position,
                // because the grid holds both query files.
                var row = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[2].Value == "Sales.sql");
                Assert.True(((DataSyncModel)row.Tag).Id > 0);
                grid.CurrentCell = row.Cells[2];
                Invoke(form, "ManualRunButton_Click");
                // The Answered wait of 30 minutes and the Ui limit of 40 minutes leave room for
                // the slow run noted on the Fact.
                Assert.Equal("Sale upstream job has successfully run.", Answered(30 * 60));
                form.Dispose();
            }, 40);
            // Exactly one POST to /upstream is expected. Its body must carry the sale's amount,
            // which decimal 12.50 serializes as 12.5.
            var post = _portal.Requests().Select(r => JsonConvert.DeserializeObject<dynamic>(r)).Single(r => (string)r.method == "POST" && (string)r.path == "/upstream"); // the class's other tests post elsewhere
            Assert.Contains("12.5", (string)post.body);
        }

        [Fact]
        public void OnlineOrderingSavesTheCloudSyncAccountAndManualRunHandsTheOrdersOn()
        {
            var pcs = Dir("pcs");
            // A SQLite core.db holds one account whose AccessToken "tok-1" the save is expected to
            // copy into the OnlineOrder configuration.
            Sh("/usr/bin/sqlite3", $"\"{pcs}/core.db\" \"CREATE TABLE UserAccounts(ID int, SiteName text, SitePassword text, StoreNumber int, AccessToken text); INSERT INTO UserAccounts VALUES(1, 'site1', 'pw', 5, 'tok-1');\"");
            // appsettings.json names core.db as CoreDB. The screen locates the database through
            // this file, which the "nopcs" folder lacks.
            File.WriteAllText(Path.Combine(pcs, "appsettings.json"), JsonConvert.SerializeObject(new { ConnectionStrings = new { CoreDB = pcs + "/core.db" } }));
            // The ecommerce endpoint answers with orders 11 and 12, which the manual run must pass
            // on in its POST to cloudsync.
            _portal.Answer("GET", "/ecommerce/orders", "[{\"OrderId\":11},{\"OrderId\":12}]");

            Ui(() =>
            {
                var form = Open(new OnlineOrdering());
                // Saving with no PCS path and then with a folder lacking appsettings.json both end
                // in the same generic message.
                Invoke(form, "btnOnlineOrderSaving_Click");
                Assert.Equal("Something went wrong.", Answered());
                Set(form, "txtPCSPath", Dir("nopcs")); // a folder without the settings file
                Invoke(form, "btnOnlineOrderSaving_Click");
                Assert.Equal("Something went wrong.", Answered());
                Set(form, "txtPCSPath", pcs);
                Set(form, "txtEcommerceApi", _portal.BaseUrl + "ecommerce/orders");
                Set(form, "txtPosCloudSyncApi", _portal.BaseUrl + "cloudsync/orders");
                Invoke(form, "btnOnlineOrderSaving_Click");
                Assert.Equal("Online order settings is succesfully saved.", Answered());
                form.Dispose();

                form = Open(new OnlineOrdering());
                Assert.Equal(pcs, Get<TextBox>(form, "txtPCSPath").Text);
                // The run first asks for confirmation, which the harness timer answers Yes, and
                // then reports success, so two boxes are read in order.
                Invoke(form, "ManualOrder_Click");
                Assert.StartsWith("Are you sure", Answered());
                Assert.Equal("OnlineOrdering is successfully executed.", Answered());
                form.Dispose();
            });
            // The token saved is the one read from core.db. The POST must send it as a Bearer
            // header and carry order 12 in its body.
            Assert.Equal("tok-1", CommonDataAccessHelper.GetConfig<OnlineorderModel>(CustomConfigurationType.OnlineOrder).Token);
            var post = _portal.Requests().Select(r => JsonConvert.DeserializeObject<dynamic>(r)).Single(r => (string)r.method == "POST" && (string)r.path == "/cloudsync/orders");
            Assert.Contains("Bearer tok-1", post.headers.ToString());
            Assert.Contains("12", (string)post.body);
        }

        [Fact]
        public void GenericReportSavesItsJobAndManualRunWritesTheReportFromThePortal()
        {
            // The access call for site ID 42 returns the token "rep-token". The CSV endpoint
            // returns the report body that must land unchanged in the output folder and on FTP.
            _portal.Answer("GET", "/api/account/v1/access/42", "{\"result\":{\"AccessToken\":\"rep-token\"}}");
            _portal.Answer("GET", "/api/v1/SIEWEB/GetConnectedLivingCsv", "Resident,Room\nAnn,12\n");
            var output = Dir("reports");
            var root = Dir("ftp");
            Directory.CreateDirectory(Path.Combine(root, "up"));
            // The FTP root has an "up" folder, which is the FtpPathTextbox target. Disposing the
            // server kills the python process.
            using (var ftp = new FtpServer(root))
            {
                Ui(() =>
                {
                    var form = Open(new CalbeTec.Others.GenericReportForm());
                    Set(form, "BaseUriTextbox", _portal.BaseUrl);
                    Set(form, "FtpHostTextbox", "127.0.0.1");
                    Set(form, "FtpPortTextbox", ftp.Port.ToString());
                    Set(form, "FtpUsernameTextbox", "u");
                    Set(form, "FtpPasswordTextbox", "p");
                    Set(form, "FtpPathTextbox", "/up");
                    Get<CheckBox>(form, "UploadToFtpCheckbox").Checked = true;
                    // The upload names the file after the last '\' of the saved path, as on Windows.
                    Get<DataGridView>(form, "dataGridView1").Rows.Add("Residents", null, output + "\\");
                    Invoke(form, "GenericSaveChangesButton_Click");
                    Assert.Equal("Jobs successfully saved.", Answered());
                    // A second save must succeed as well, and the reloaded grid is then expected
                    // to show exactly two rows.
                    Invoke(form, "GenericSaveChangesButton_Click");
                    Assert.Equal("Jobs successfully saved.", Answered());
                    form.Dispose();

                    form = Open(new CalbeTec.Others.GenericReportForm());
                    Assert.Equal(_portal.BaseUrl, Get<TextBox>(form, "BaseUriTextbox").Text);
                    var grid = Get<DataGridView>(form, "dataGridView1");
                    Until(() => grid.Rows.Count > 1);
                    Assert.Equal(2, grid.Rows.Count);
                    // The connection test uses the reloaded base URI, which shows the saved
                    // address is actually used.
                    Invoke(form, "TestApiButton_Click");
                    Assert.Equal("Successfully established connection to API.", Answered());
                    grid.CurrentCell = grid.Rows[0].Cells[0];
                    Invoke(form, "GenericReportingManualRunButton_Click");
                    Assert.StartsWith("Are you sure do you want manually run Residents", Answered());
                    Assert.Equal("Done executing job.", Answered(120));
                    // A row added only in the grid, with a date in its second cell, is run
                    // straight away without a save. Rows.Add returns its index, and that index
                    // selects it.
                    grid.CurrentCell = grid.Rows[grid.Rows.Add("Typed", DateTime.Now.ToString(), output + "\\")].Cells[0];
                    Invoke(form, "GenericReportingManualRunButton_Click");
                    Assert.StartsWith("Are you sure do you want manually run Typed", Answered());
                    Assert.Equal("Done executing job.", Answered(120));
                    form.Dispose();
                });
            }
            // Only one Residents_*.csv may exist. Its name is reused to find the uploaded copy
            // under root/up.
            var report = Directory.GetFiles(output, "Residents_*.csv").Single();
            Assert.Equal("Resident,Room\nAnn,12\n", File.ReadAllText(report));
            Assert.Equal("Resident,Room\nAnn,12\n", File.ReadAllText(Path.Combine(root, "up", Path.GetFileName(report))));
            // The report request must carry the access token and the site values from the
            // constructor: siteId=7 from SiteId, StoreNumber=42 from ID.
            Assert.Contains(_portal.Requests(), r => r.Contains("Bearer rep-token") && r.Contains("siteId=7&StoreNumber=42&FileType=csv"));
        }

        [Fact]
        public void DigitalDisplaySavesItsAccountAndDownloadsTheDisplayFiles()
        {
            var root = Dir("ftp");
            Directory.CreateDirectory(Path.Combine(root, "display"));
            File.WriteAllText(Path.Combine(root, "display", "menu.html"), "<p>Soup</p>");
            var local = Dir("display");
            // The link is named after the local folder plus one backslash and points back at the
            // folder, so a path built that way opens the same directory on Linux.
            Sh("ln", $"-sfn \"{local}\" \"{local}\\\\\""); // FtpHelper.DigitalDisplay lists localPath + "\"
            using (var ftp = new FtpServer(root))
            {
                Ui(() =>
                {
                    var form = Open(new DigitalDisplay());
                    // Saving before the local path is set must stop at the local-path prompt.
                    Invoke(form, "SaveChangesButton_Click");
                    Assert.Equal("Please select the local path.", Answered());
                    Set(form, "FtpHostTextbox", "127.0.0.1");
                    Set(form, "FtpPortTextbox", ftp.Port.ToString());
                    Set(form, "FtpUsernameTextbox", "u");
                    Set(form, "FtpPasswordTextbox", "p");
                    Set(form, "RemotePathTextbox", "/display");
                    Set(form, "LocalPathLabel", local);
                    Invoke(form, "SaveChangesButton_Click");
                    Assert.Equal("Digital display settings has successfully saved.", Answered());
                    form.Dispose();

                    // The port reloads as text, so it is compared against the port number
                    // formatted the same way.
                    form = Open(new DigitalDisplay());
                    Assert.Equal(ftp.Port.ToString(), Get<TextBox>(form, "FtpPortTextbox").Text);
                    Invoke(form, "DownloadButton_Click");
                    Assert.Equal("Display files has successfully downloaded.", Answered());
                    form.Dispose();
                });
            }
            // The download copies menu.html from the FTP display folder into the local folder,
            // byte for byte.
            Assert.Equal("<p>Soup</p>", File.ReadAllText(Path.Combine(local, "menu.html")));
        }

        [Fact]
        public void DailySyncingReportSavesItsSettingsAndJobAndTestsTheFtpAccount()
        {
            // Yesterday's sales and a master table in the main database; the portal counts one customer more.
            foreach (var table in "Sale SaleItem SaleDiscount SaleItemDiscount SaleMedia SaleTax SaleTender CustomerCharge Customer DeliveryZone Department DinePointJobCode DinePointOrderType DinePointRevenueCenter DinePointServingPeriod Discount Employee Item ItemModifier ItemPrice Media Tax".Split(' '))
                CommonDataAccessHelper.ExecuteCommandQuery("CREATE TABLE " + table + "(SaleID int, SaleItemID int, StartDate datetime, ChargeDate datetime)");
            // Sale 1 starts at 10:00 yesterday, which is today's midnight minus 14 hours, and sale
            // 2 starts now. Only sale 1 counts as yesterday's, which gives "Sale|1|1" against the
            // portal's 1.
            CommonDataAccessHelper.ExecuteCommandQuery("INSERT INTO Sale(SaleID, StartDate) VALUES(1, DATEADD(HOUR, -14, CAST(CAST(GETDATE() AS DATE) AS DATETIME))), (2, GETDATE())");
            // Items 1 and 2 belong to sale 1 and item 3 to sale 2. Only the first two count, which
            // gives "SaleItem|2|2".
            CommonDataAccessHelper.ExecuteCommandQuery("INSERT INTO SaleItem(SaleItemID, SaleID) VALUES(1, 1), (2, 1), (3, 2)");
            // Customer is counted whole, so both rows count. The local 2 against the portal's 3
            // puts Customer in the NOT MATCH part.
            CommonDataAccessHelper.ExecuteCommandQuery("INSERT INTO Customer(SaleID) VALUES(1), (2)");
            _portal.Answer("GET", "/api/v4/dailydatasyncing/GetDailySyncing", "{\"Sale\":1,\"SaleItem\":2,\"Customer\":3}");
            // The upload folder sits inside the FTP root, which is Dir("ftp"), so the uploaded
            // workbook can be checked on disk under a yyyyMMdd subfolder.
            var uploads = Dir("ftp/DailySyncingReports");
            using (var ftp = new FtpServer(Dir("ftp")))
            {
                Ui(() =>
                {
                    var form = Open(new DailySyncingReport());
                    Invoke(form, "SaveChangesButton_Click");
                    Assert.Equal("Please select the path file directory.", Answered());
                    Set(form, "LocalPathfile", Dir("daily"));
                    Set(form, "FtpHostTextbox", "127.0.0.1");
                    Set(form, "FtpPortTextbox", ftp.Port.ToString());
                    Set(form, "FtpUsernameTextbox", "u");
                    Set(form, "FtpPasswordTextbox", "p");
                    Set(form, "FtpPathTextbox", "/");
                    // The job grid must hold a row before saving, so the save stores a job as well
                    // as the settings.
                    Invoke(form, "LoadDailySyncReportDatagridview");
                    Until(() => Get<DataGridView>(form, "DailySyncReportDatagridview").Rows.Count > 0);
                    Invoke(form, "SaveChangesButton_Click");
                    Assert.Equal("Job configuration is successfully saved!", Answered());
                    Pump(1000);
                    form.Dispose();

                    form = Open(new DailySyncingReport());
                    Assert.Equal(Path.Combine(_dir, "daily"), Get<Label>(form, "LocalPathfile").Text);
                    var grid = Get<DataGridView>(form, "DailySyncReportDatagridview");
                    // The wait covers both the rows and their tags. Id 1 is the first job saved to
                    // this test's new database.
                    Until(() => grid.Rows.Count > 0 && ((ZaltaLin.Service.Helper.Model.DailyReport.DailyReportJob)grid.Rows[0].Tag).Id > 0);
                    Assert.Equal(1, ((ZaltaLin.Service.Helper.Model.DailyReport.DailyReportJob)grid.Rows[0].Tag).Id);
                    Invoke(form, "DailyReportTestFtpButton_Click");
                    Assert.Equal("Ftp account is successfully connected.", Answered());

                    grid.CurrentCell = grid.Rows[0].Cells[0];
                    // The run is confirmed Yes by the timer. Its success message is awaited for up
                    // to two minutes.
                    Invoke(form, "ManualRunButton_Click");
                    Assert.StartsWith("Are you sure do you want to manually run the daily syncing report job?", Answered());
                    Assert.Equal("Daily Syncing Report is successfully executed.", Answered(120));
                    // The grid is cleared first, so the Until below can only pass once the reload
                    // has refilled it.
                    grid.Rows.Clear();
                    // Click raises OnClick directly, so the reload runs even if the button is
                    // hidden.
                    Click(form, "ReloadListButton");
                    Until(() => grid.Rows.Count == 1 && ((ZaltaLin.Service.Helper.Model.DailyReport.DailyReportJob)grid.Rows[0].Tag).Id == 1);
                    Assert.Equal(0, ((ZaltaLin.Service.Helper.Model.DailyReport.DailyReportJob)grid.Rows[0].Tag).OnProcess);
                    Assert.Equal(DateTime.Today, Convert.ToDateTime(grid.Rows[0].Cells[0].Value));

                    // Without a portal address no report is made, and the log says why: the portal call, then the workbook.
                    var errors = new log4net.Appender.MemoryAppender();
                    // BasicConfigurator adds the memory appender to the root logger, so the failed
                    // run's log events can be counted. It is removed before the count is checked.
                    log4net.Config.BasicConfigurator.Configure(errors);
                    var general = CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.General);
                    // The empty portal address is written back to the stored General
                    // configuration, where the next run reads it.
                    general.DataPortlApiAccount.Url2 = "";
                    CommonDataAccessHelper.UpdateConfig(CustomConfigurationType.General, JsonConvert.SerializeObject(general));
                    grid.CurrentCell = grid.Rows[0].Cells[0];
                    Invoke(form, "ManualRunButton_Click");
                    Assert.StartsWith("Are you sure", Answered());
                    Assert.Equal("Failed to generate the Daily Syncing Report, please check the logs.", Answered(120));
                    ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root.RemoveAppender(errors);
                    // Two exceptions are expected from DataQueryHandler: the portal call and then
                    // the workbook.
                    Assert.Equal(2, errors.GetEvents().Count(e => e.LoggerName == "DataQueryHandler" && e.MessageObject is Exception));
                    form.Dispose();
                });
            }
            // Only the first, successful run wrote a workbook. Its name starts with SiteId and
            // site Name, "7_Site_".
            var workbook = Directory.GetFiles(Path.Combine(_dir, "daily"), "7_Site_DailySyncingReport_*.xlsx").Single();
            Assert.True(File.Exists(Path.Combine(uploads, DateTime.Now.ToString("yyyyMMdd"), Path.GetFileName(workbook))));
            using (var package = new OfficeOpenXml.ExcelPackage(new FileInfo(workbook)))
            {
                var cells = package.Workbook.Worksheets[1].Cells;
                // The first 40 rows are read as "name|local|portal". An empty cell reads as
                // nothing, so the marker row appears as "NOT MATCH||".
                var rows = Enumerable.Range(1, 40).Select(r => $"{cells[r, 1].Value}|{cells[r, 2].Value}|{cells[r, 3].Value}").ToList();
                Assert.Contains("Sale|1|1", rows);
                Assert.Contains("SaleItem|2|2", rows);
                // The Customer row must sit two rows below the NOT MATCH marker.
                Assert.Equal(rows.IndexOf("NOT MATCH||") + 2, rows.IndexOf("Customer|2|3"));
            }
        }

        /// <summary>
        /// CreateDirectory also accepts a folder that already exists, so asking for the same name
        /// again returns the same full path. A nested name like "ftp/DailySyncingReports" creates
        /// every level.
        /// </summary>
        private string Dir(string name) => Directory.CreateDirectory(Path.Combine(_dir, name)).FullName;
    }
}
