// The General screen and the main menu's database actions of the configuration tool (008 CalbeTec), driven
// through the screens' own handlers on real forms under Xvfb; message boxes are answered "Yes" / "OK" as in
// ToolScreensTests, and each result is read back from the SQL Server stand-in or the file system.
using CalbeTec;
using Dapper;
using Newtonsoft.Json;
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;

namespace ZaltaLin.Tests
{
    /// <summary>
    /// Drives the configuration tool's forms through their handlers with ScreenHarness and checks
    /// the settings, database objects and files they leave; the tests change the process-wide
    /// working directory and the helper's static connection string.
    /// </summary>
    public class GeneralScreenTests : ScreenHarness, IClassFixture<SqlServerFixture>, IClassFixture<PortalFixture>, IDisposable
    {
        /// <summary>
        /// Captured per instance, since xUnit builds one instance per test, and put back by Dispose
        /// after RunFolder has changed it.
        /// </summary>
        private readonly string _cwd = Environment.CurrentDirectory;
        private readonly SqlServerFixture _sql;
        private readonly PortalFixture _portal;

        public GeneralScreenTests(SqlServerFixture sql, PortalFixture portal)
        {
            _sql = sql;
            _portal = portal;
        }

        public void Dispose() => Environment.CurrentDirectory = _cwd;

        [Fact]
        public void GeneralTestDbSaveLoadAndApiTest()
        {
            var run = RunFolder();
            CommonDataAccessHelper.DatabaseConnectionString = null;
            Ui(() =>
            {
                var general = Open(new General());
                Assert.False(general.IsDisposed);
                // An empty server name makes Test DB report a failure.
                Set(general, "DatabaseServerTextbox", "");
                Invoke(general, "ConfigureTestDbButton_Click");
                Assert.Contains("Cannot able to connect to database!", Said);

                // SQL Server's host,port form, reaching the fixture's server on its own port.
                Set(general, "DatabaseServerTextbox", "127.0.0.1," + _sql.Port);
                Set(general, "DatabaseNameTextbox", "Gen0");
                Set(general, "DatabaseUsernameTextbox", "sa");
                Set(general, "DatabasePasswordTextbox", "x");
                Set(general, "SiteIDTextbox", "11");
                // Saved without "Test DB" first: the settings go to the typed database.
                Invoke(general, "GeneralSaveChangesButton_Click");
                Assert.Equal("11", CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.GeneralConfig).SiteInformation.ID);

                // Test DB on a second name: later checks find Gen1 in config.json and in the
                // helper's connection string, so Test DB switches both to the typed database.
                Set(general, "DatabaseNameTextbox", "Gen1");
                Invoke(general, "ConfigureTestDbButton_Click");
                Assert.Contains("Database is successfully connected!", Said);
                Assert.True(CommonDataAccessHelper.TableExist("SIA_ImportJob"));
                // No Store table exists yet, so the lookup reports an error and the form stays
                // open.
                Invoke(general, "StoreNumberLookupButton_Click");
                Assert.Contains("Cannot able to get the store number from the database!", Said);
                Assert.False(general.IsDisposed);
                // Exec opens its own connection on the helper's current string, which now names
                // Gen1; with store 31 in place, the lookup fills the Data Portal store number.
                Exec(CommonDataAccessHelper.DatabaseConnectionString, "CREATE TABLE Store(StoreID int NOT NULL PRIMARY KEY); INSERT INTO Store VALUES(31)");
                Invoke(general, "StoreNumberLookupButton_Click");
                Assert.Equal("31", Get<TextBox>(general, "DataPortalStoreNumberTextbox").Text);

                Set(general, "SiteIDTextbox", "12");
                Set(general, "EmailListTextbox", "ops@site.example");
                Set(general, "DataPortalUrlTextbox", _portal.BaseUrl);
                Set(general, "txtSIProdUrl", _portal.BaseUrl);
                Set(general, "DataPortalTokenTextbox", "tok");
                Invoke(general, "GeneralSaveChangesButton_Click");
                Assert.Contains("General settings is succesfully saved.", Said);

                _portal.Answer("GET", "/health-check", "true");
                // The result message is awaited with WaitFor instead of being read from Said at
                // once.
                Invoke(general, "btnDPPAPITestFTP_Click");
                WaitFor("(Sidev and SiProd) Api connection successfully established.");
                // The request carries the looked-up store number and the typed token.
                Assert.Contains(_portal.Requests(), r => r.Contains("health-check?storeId=31") && r.Contains("tok"));
                // Only the SIDEV URL is broken here, so the failure message names SIDEV.
                Set(general, "DataPortalUrlTextbox", "http://127.0.0.1:1/");
                Invoke(general, "btnDPPAPITestFTP_Click");
                WaitFor("SIDEV Cannot able to establish connection to the Api endpoint.\nPlease check your settings.");
                general.Dispose();

                // The next start loads the login from config.json and the settings from the database.
                CommonDataAccessHelper.DatabaseConnectionString = null;
                var again = Open(new General());
                Assert.Equal("127.0.0.1," + _sql.Port, again.DatabaseServerTextbox.Text);
                Assert.Equal("ops@site.example", Get<TextBox>(again, "EmailListTextbox").Text);
                again.Dispose();
            });

            // config.json holds the encrypted JSON of a DatabaseModel; off Windows the C:/ path is
            // not rooted, so Path.Combine places it inside the run folder.
            var saved = JsonConvert.DeserializeObject<DatabaseModel>(JsonEncryption.Decrypt(File.ReadAllText(Path.Combine(run, "C:/PrisaTro/ZaltaLinWinService/Config/config.json"))));
            Assert.Equal("Gen1", saved.Database);
            Assert.Contains("Gen1", CommonDataAccessHelper.DatabaseConnectionString);
            // The services read the same settings under their own names.
            var stored = CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.GeneralConfig);
            Assert.Equal("12", stored.SiteInformation.ID);
            Assert.Equal("31", stored.DataPortlApiAccount.StoreNumber);
        }

        [Fact]
        public void InitializeDataSyncRecordsChangesAndRemoveStopsIt()
        {
            // The triggers write into SIA_IntegrationDb, so the agent database carries that name.
            var cs = AgentDatabase.Prepare(_sql, "SIA_IntegrationDb");
            // The table the data sync initialization covers; its identity ids let the inserts
            // below omit Id.
            Exec(cs, "CREATE TABLE Customer(Id int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(50) NULL)");
            // A fresh, uniquely named folder for the query files; the one file is named after the
            // Customer table.
            var queries = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sync-" + Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(queries, "Customer.Upstream.sql"), "SELECT * FROM Customer");

            Ui(() =>
            {
                using (var main = new MainConfiguration())
                {
                    // Before the queries folder is set, both menu actions fail, and each shows the
                    // same error text.
                    Invoke(main, "initializeDataSyncToolStripMenuItem_Click");
                    Invoke(main, "removeTableAndTriggerOnlyToolStripMenuItem_Click");
                    Assert.Equal(2, Said.Count(b => b == "An error occured while performing the action."));
                    Get<Upstream>(main, "UD").DataSyncQueriesPathLabel.Text = queries;
                    Invoke(main, "initializeDataSyncToolStripMenuItem_Click");
                    Assert.Contains("Initialization completed.", Said);
                    // One insert, one update and one delete, each recorded in order under the
                    // table name in upper case.
                    Exec(cs, "INSERT INTO Customer(Name) VALUES ('a'); UPDATE Customer SET Name = 'b'; DELETE FROM Customer");
                    Assert.Equal(new[] { "INSERT", "UPDATE", "DELETE" }, Query(cs, "SELECT Activity FROM SynchronizationRequest WHERE TableName = 'CUSTOMER' ORDER BY ID"));

                    Invoke(main, "removeTableAndTriggerOnlyToolStripMenuItem_Click");
                    Assert.Contains("Removing completed.", Said);
                }
            });
            // Removing drops SynchronizationRequest from the agent database.
            Assert.False(CommonDataAccessHelper.TableExist("SynchronizationRequest"));
            // With the table back, a change still leaves no row: the trigger is gone.
            CommonDataAccessHelper.ExecuteCommandQuery(ZaltaLin.Service.Helper.Constants.DataAccessConfig.SynchronizationRequests);
            Exec(cs, "INSERT INTO Customer(Name) VALUES ('c')");
            Assert.Empty(Query(cs, "SELECT Activity FROM SynchronizationRequest"));
        }

        [Fact]
        public void InitializeSQLiteDbRunsTheScriptOfTheWorkingFolder()
        {
            // Prepare comes before RunFolder: the menu action runs against Gen3, and the script is
            // looked for in the working directory that RunFolder sets.
            var cs = AgentDatabase.Prepare(_sql, "Gen3");
            var run = RunFolder();
            Ui(() =>
            {
                using (var main = new MainConfiguration())
                {
                    Invoke(main, "initializeSQLiteDBToolStripMenuItem_Click");
                    // Without the script file, the action reports an error naming
                    // SQLiteDB_script.txt.
                    Assert.Contains(Said, b => b.StartsWith("An error occured") && b.Contains("SQLiteDB_script.txt"));

                    File.WriteAllText(Path.Combine(run, "SQLiteDB_script.txt"), "CREATE TABLE LocalCache(Id int NULL, Name nvarchar(50) NULL)");
                    Invoke(main, "initializeSQLiteDBToolStripMenuItem_Click");
                    Assert.Contains("DB initialization succeeded.", Said);
                }
            });
            // Despite the SQLite name, the script's table is found where TableExist looks, in the
            // Gen3 database.
            Assert.True(CommonDataAccessHelper.TableExist("LocalCache"));
        }

        [Fact]
        public void DestinationSicConnectionAndManualInitializeSaveWhatTheirReadersRead()
        {
            var cs = AgentDatabase.Prepare(_sql, "Gen4");
            Exec(cs, "CREATE TABLE Customer(Id int NOT NULL PRIMARY KEY, Name nvarchar(50) NULL); CREATE TABLE Orders(Id int NOT NULL PRIMARY KEY)");
            var queries = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sync-" + Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(queries, "Customer.sql"), "SELECT 1");
            File.WriteAllText(Path.Combine(queries, "Orders.sql"), "SELECT 1");
            // DataSyncSettings points at the query folder that the manual initialization lists
            // tables from.
            CommonDataAccessHelper.AddConfig(CustomConfigurationType.DataSyncSettings, JsonConvert.SerializeObject(new DataSyncCustomConfigModel { QueriesFilePath = queries }));

            Ui(() =>
            {
                // SICConnection derives from DatabaseSettingsForm, so both saves share one loop;
                // different server names tell the two stored settings apart.
                foreach (var form in new DatabaseSettingsForm[] { new DatabaseSettingsForm(), new CalbeTec.Others.SICConnection() })
                {
                    Open(form);
                    Set(form, "ServerTextbox", form is CalbeTec.Others.SICConnection ? "sic-host" : "dest-host");
                    Set(form, "DatabaseTextbox", "SIC");
                    // Single throws unless the form has exactly one button with this text.
                    form.Controls.OfType<Button>().Single(b => b.Text == "Save Changes").PerformClick();
                    form.Dispose();
                }
                Assert.Equal(2, Said.Count(b => b == "Database settings has successfully saved."));
                using (var reopened = Open(new CalbeTec.Others.SICConnection()))
                    Assert.Equal("sic-host", Get<TextBox>(reopened, "ServerTextbox").Text);

                using (var manual = Open(new ManualInitializeTable()))
                {
                    var list = Get<CheckedListBox>(manual, "TablesCheckedListBox");
                    Assert.Equal(new[] { "Customer", "Orders" }, list.Items.Cast<string>().OrderBy(t => t));
                    // Only Customer is checked, so TRG_Customer is the only trigger expected.
                    list.SetItemChecked(list.Items.IndexOf("Customer"), true);
                    Invoke(manual, "InitializeButton_Click");
                    Assert.Contains("Initialization completed.", Said);
                }
            });

            // The destination form saves under DataMigration, which GetConfig reads back.
            Assert.Equal("dest-host", CommonDataAccessHelper.GetConfig<DataMigrationSettings>(CustomConfigurationType.DataMigration).DatabaseSettings.Server);
            // The SIC form saves under SiccSetting, and the stored text does not contain the host
            // name as it was typed.
            Assert.DoesNotContain("sic-host", CommonDataAccessHelper.GetConfig(CustomConfigurationType.SiccSetting));
            var general = new GeneralCustomConfigurationModel();
            // Constructing ResetJobHelper fills the given model's sicConnectionDb from
            // SiccSetting, which shows the stored SIC login can be read back.
            new ResetJobHelper(general, null, null);
            Assert.StartsWith("Data Source=sic-host;Initial Catalog=SIC;", general.sicConnectionDb);
            Assert.Equal(new[] { "TRG_Customer" }, Query(cs, "SELECT name FROM sys.objects WHERE type = 'TR'"));
        }

        // A run folder as the tool's: an empty config.json under C:/PrisaTro/... (as before the first "Test DB") and
        // the literal-named link to it that File.Exists on the code's backslash path sees (Mono maps '\' only for
        // open/read/write, and takes a dangling link for an existing file).
        private static string RunFolder()
        {
            // Unique per call, so tests never share a config.json.
            var run = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "gen-" + Guid.NewGuid().ToString("N"))).FullName;
            // Off Windows this path is not rooted, so it builds nested folders named C:, PrisaTro
            // and so on under the run folder.
            Directory.CreateDirectory(Path.Combine(run, "C:/PrisaTro/ZaltaLinWinService/Config"));
            File.WriteAllText(Path.Combine(run, "C:/PrisaTro/ZaltaLinWinService/Config/config.json"), "");
            // ln runs in the run folder, so the link's relative target points at the config.json
            // written above; -f lets it replace an existing name.
            Process.Start(new ProcessStartInfo("ln", "-sfn C:/PrisaTro/ZaltaLinWinService/Config/config.json \"C:\\PrisaTro\\ZaltaLinWinService\\Config\\config.json\"")
            { WorkingDirectory = run, UseShellExecute = false }).WaitForExit();
            // The tool's relative paths now resolve inside the run folder.
            Environment.CurrentDirectory = run;
            return run;
        }

        /// <summary>
        /// Opens its own connection to the given string, independent of the helper's static one.
        /// </summary>
        private static void Exec(string cs, string sql)
        {
            using (var conn = new SqlConnection(cs)) conn.Execute(sql);
        }

        private static string[] Query(string cs, string sql)
        {
            using (var conn = new SqlConnection(cs)) return conn.Query<string>(sql).ToArray();
        }
    }
}
