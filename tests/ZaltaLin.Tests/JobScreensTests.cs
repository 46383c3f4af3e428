// The tool's job screens ChageReport, Reset, Executables, AutoMenu and DBSchema under Xvfb, driven through their own
// handlers on the SQL Server stand-in (and a pyftpdlib FTP server for the charge report): each saves its jobs, a fresh
// screen loads them back, run now runs one, a failure its job records shows in View failed, delete / reset remove jobs.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using CalbeTec;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Extensions;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Jobs.ChargeService;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using Xunit;

namespace ZaltaLin.Tests
{
    /// <summary>
    /// Every test drives a real form through the harness's Ui, Open, Click, Set and Expect helpers,
    /// then checks the outcome in SQL Server through CommonDataAccessHelper, so a passing test
    /// covers both the screen and the data it stores.
    /// </summary>
    public class JobScreensTests : ScreenHarness, IClassFixture<SqlServerFixture>
    {
        private readonly SqlServerFixture _sql;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own GUID-named folder
        /// under the fixture's data folder, and scripts, reports and FTP files from one test never
        /// mix with another's.
        /// </summary>
        private readonly string _dir;

        public JobScreensTests(SqlServerFixture sql)
        {
            _sql = sql;
            _dir = Path.Combine(sql.DataFolder, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            // The database name is "A" followed by 32 hex digits from a fresh GUID, so each test
            // instance prepares a database of its own and jobs saved in one test are not seen by
            // the next.
            AgentDatabase.Prepare(sql, "A" + Guid.NewGuid().ToString("N"));
            // Stores a General configuration whose SendEmailNotification is false; General() reads
            // this row back for the job helpers that the tests build directly.
            CommonDataAccessHelper.AddConfig(CustomConfigurationType.General, JsonConvert.SerializeObject(new GeneralCustomConfigurationModel { SendEmailNotification = false }));
        }

        [Fact]
        public void ChargeReportSavesTestsFtpRunsUploadsDeletesAndListsFailures()
        {
            // One script returns a row to report, and the other queries a table that does not
            // exist, so a later service run has exactly one job to record as failed.
            var scripts = Scripts("charge", ("Charges.sql", "SELECT Name, Amount FROM Charges"), ("Broken.sql", "SELECT Name FROM NoSuchTable"));
            // With no database named, Query passes a null connection string, so the Charges table
            // is created where the helper's default connection points.
            Query("CREATE TABLE Charges(Name nvarchar(50), Amount int) INSERT INTO Charges VALUES('Ann', 5)");
            string reports = Dir("reports"), ftpRoot = Dir("ftp");
            // The using block disposes the FTP server only after the whole UI run, including the
            // upload, has finished.
            using (var ftp = new FtpServer(ftpRoot))
            {
                Ui(() =>
                {
                    // Saving before any path is set must stop at the output-directory check, which
                    // Expect answers before the fields are filled.
                    var form = Open(new ChageReport());
                    Click(form, "ChargeReportSaveChangesButton");
                    Expect("Please select the output directory path.");
                    Set(form, "ChargeReportOutputPathLabel", reports);
                    Set(form, "ChargeReportSourceLabel", scripts);
                    Set(form, "FtpHostTextbox", "127.0.0.1");
                    Set(form, "FtpPortTextbox", ftp.Port.ToString());
                    Set(form, "FtpUsernameTextbox", "u");
                    Set(form, "FtpPasswordTextbox", "p");
                    Set(form, "FtpPathTextbox", "/");
                    // The FTP connection is tested with the same host, port and credentials that
                    // are saved afterwards.
                    Click(form, "TestFtpButton");
                    Expect("Ftp account is successfully connected.");
                    Click(form, "ResetChargeReportButton");
                    // Row waits until the grid holds both scripts before it writes the sixth cell
                    // of the Charges.sql row.
                    Row(form, "dataGridView1", "Charges.sql", 2).Cells[5].Value = true;
                    Click(form, "ChargeReportSaveChangesButton");
                    Expect("Charge report configuration is successfully saved!");
                    // The form is disposed and opened again, so the assertions that follow read
                    // settings and jobs loaded back from the database, not values left on the
                    // first form.
                    form.Dispose();

                    form = Open(new ChageReport());
                    Assert.Equal(ftp.Port.ToString(), Get<Control>(form, "FtpPortTextbox").Text);
                    Select(Row(form, "dataGridView1", "Charges.sql", 2));
                    Click(form, "ChargeReportManualRunButton");
                    // Expect is given the confirmation and then the success text, in the order the
                    // run shows them.
                    Expect("Are you sure", "Charge Report is successfully executed.");
                    // Single fails if the run wrote no file or more than one file into the reports
                    // folder.
                    var report = Directory.GetFiles(reports).Single();
                    Assert.Contains("Ann,5", File.ReadAllText(report));
                    // The upload is proven by a file of the same name appearing in the FTP
                    // server's root folder, the path "/" saved above.
                    Assert.True(File.Exists(Path.Combine(ftpRoot, Path.GetFileName(report))));

                    // The service's run records the broken job's failure under the name View failed reads.
                    var config = CommonDataAccessHelper.GetConfig<ChargeReportCustomConfigModel>(CustomConfigurationType.Charge);
                    // The async trigger runs through Task.Run and then Wait blocks the UI thread;
                    // the trigger starts on a pool thread with no UI synchronization context, so
                    // its continuations do not need the blocked UI thread and cannot deadlock on
                    // it.
                    Task.Run(() => new ChargeJobHelper(General(), config).TriggerChargeReportAsync(false)).Wait();
                    Click(form, "ViewFailedChargeJobsButton");
                    // Only Broken.sql can fail, so the failed-job count must be exactly one.
                    Expect("Charge Failed Jobs: 1");

                    Select(Row(form, "dataGridView1", "Broken.sql", 2));
                    Click(form, "DeleteJobButton");
                    Expect("Are you sure do you want to delete this job Broken.sql?");
                    // The grid refresh after a delete is awaited with Until rather than checked
                    // once, and the next line confirms in the database that only Charges.sql is
                    // left.
                    Until(() => Get<DataGridView>(form, "dataGridView1").Rows.Count == 1);
                    Assert.Equal("Charges.sql", Task.Run(() => ChargeServiceDataAccess.GetJobsAsync()).Result.Single().Filename);
                    Click(form, "ResetExistingChargeReportJobsButton");
                    Expect("Are you sure do you want to delete existing jobs?", "Jobs is successfully deleted.");
                    // Task.Run(...).Result blocks on the async data call from the UI thread, for
                    // the same reason as the trigger call above.
                    Assert.False(Task.Run(ChargeServiceDataAccess.JobExistAsync).Result);
                    form.Dispose();
                });
            }
        }

        [Fact]
        public void ResetSavesRunsTheScriptListsFailuresAndResetsJobs()
        {
            // Balances.sql zeroes every balance and ends with a SELECT of a date string, and
            // Broken.sql fails at run time.
            var scripts = Scripts("reset", ("Balances.sql", "UPDATE Customer SET Balance = 0 SELECT '2030-01-01'"), ("Broken.sql", "SELECT * FROM NoSuchTable"));
            Query("CREATE TABLE Customer(Name nvarchar(50), Balance int) INSERT INTO Customer VALUES('Ann', 9)");
            Ui(() =>
            {
                var form = Open(new Reset());
                Click(form, "CustomerResetSaveChangesButton");
                Expect("Please select the source path of the query files.");
                Set(form, "CustomerResetSourceLabel", scripts);
                Click(form, "CustomerResetReloadListButton");
                // Clearing the second cell of the Broken.sql row makes the save fail, and the
                // empty job list asserted next shows that a failed save stores none of the rows.
                Row(form, "CustomerResetDatagridview", "Broken.sql", 2).Cells[1].Value = null;
                Click(form, "CustomerResetSaveChangesButton");
                Expect("Cannot able to save data.");
                Assert.Empty(CommonDataAccessHelper.GetCustomerResetJobs(false));
                // Reloading the list restores the cleared cell, so the second save goes through.
                Click(form, "CustomerResetReloadListButton");
                Click(form, "CustomerResetSaveChangesButton");
                Expect("Job configuration is successfully saved!");
                form.Dispose();

                form = Open(new Reset());
                Assert.Equal(scripts, Get<Control>(form, "CustomerResetSourceLabel").Text);
                Select(Row(form, "CustomerResetDatagridview", "Balances.sql", 2));
                Click(form, "CustomerResetManualRunButton");
                Expect("Are you sure", "Reset is successfully executed.");
                // Convert.ToInt64 keeps the comparison independent of the CLR type the int column
                // comes back as.
                Assert.Equal(0L, Convert.ToInt64(Query("SELECT Balance FROM Customer").Rows[0][0]));

                var config = CommonDataAccessHelper.GetConfig<CustomerResetCustomConfigModel>(CustomConfigurationType.CustomerReset);
                // TriggerCustomerResetJob is synchronous, so it runs directly on the UI thread and
                // has finished before the failed list is opened.
                new ResetJobHelper(General(), config).TriggerCustomerResetJob();
                Click(form, "ViewResetFailedJobsButton");
                Expect("Reset Failed Jobs: 1");
                Click(form, "CustomerResetJobsButton");
                Expect("Are you sure do you want to delete existing jobs?", "Jobs is successfully deleted.");
                Assert.Empty(CommonDataAccessHelper.GetCustomerResetJobs(false));
                form.Dispose();

                // The saved folder is gone and no jobs are left: the screen still opens, with no rows.
                Directory.Delete(scripts, true);
                form = Open(new Reset());
                Assert.Equal(0, Get<DataGridView>(form, "CustomerResetDatagridview").Rows.Count);
                form.Dispose();
            });
        }

        [Fact]
        public void ExecutablesPicksSavesRunsDeletesResetsAndListsFailures()
        {
            // Both files are shell scripts named .exe: a.exe sleeps one second and then creates
            // a.exe.ran next to itself, which proves it ran, and b.exe does nothing.
            var exes = Scripts("exe", ("a.exe", "#!/bin/sh\nsleep 1\ntouch \"$0.ran\"\n"), ("b.exe", "#!/bin/sh\n"));
            // The scripts need the execute bit, and WaitForExit makes sure chmod has finished
            // before the screen uses them.
            Process.Start("chmod", "+x " + Path.Combine(exes, "a.exe") + " " + Path.Combine(exes, "b.exe")).WaitForExit();
            Ui(() =>
            {
                var form = Open(new Executables());
                Pick(form, "ExecutablePictureBox", exes);
                // A second pick that is answered by Cancel must leave the two loaded rows as they
                // are, neither added to nor cleared.
                Pick(form, "ExecutablePictureBox", exes, "cancelButton");
                Assert.Equal(2, Get<DataGridView>(form, "ExecutableDatagridview").Rows.Count);
                Click(form, "ExecutableSaveChangesButton");
                Expect("Data has successfully save.");
                // Saving a second time must not duplicate the jobs; the database still holds two.
                Click(form, "ExecutableSaveChangesButton");
                Expect("Data has successfully save.");
                Assert.Equal(2, CommonDataAccessHelper.GetExecutablesJobs(false).Count);
                form.Dispose();

                form = Open(new Executables());
                var a = Path.Combine(exes, "a.exe");
                // This grid lists full paths, unlike the SQL screens that list bare file names, so
                // the row is looked up by path.
                Select(Row(form, "ExecutableDatagridview", a, 2));
                Click(form, "ExecutableManualRunButton");
                Expect("Are you sure", "Job is successfully run.");
                Assert.True(File.Exists(a + ".ran"));
                // The first cell is pointed at a file that does not exist, so the next manual run
                // shows the error message.
                Row(form, "ExecutableDatagridview", a, 2).Cells[0].Value = a + ".missing";
                Click(form, "ExecutableManualRunButton");
                Expect("Are you sure", "An error occured while processing the request.");

                // The service's run records a due job whose file is gone (a manual run's job has no run date to record).
                CommonDataAccessHelper.InsertJob(JobType.Executable, new ExecutableJobModel { Filename = a + ".gone", Path = "", NextRunDate = DateTime.Now });
                Task.Run(() => new ExecutableJobHelper(General(), null).ExecuteJobAsync()).Wait();
                Click(form, "ExecutableViewFailedJobButton");
                Expect("Executable Failed Jobs: 1");

                Click(form, "ExecutableDeleteJobButton");
                Expect("Are you sure do you want to delete this job?");
                // After the delete prompt, both saved jobs are still in the database.
                Assert.Equal(2, CommonDataAccessHelper.GetExecutablesJobs(false).Count);
                Click(form, "ExecutableResetJobsButton");
                Expect("Are you sure do you want to delete existing jobs?", "Jobs is successfully deleted.");
                // Reset removes every executable job, so the list comes back empty.
                Assert.Empty(CommonDataAccessHelper.GetExecutablesJobs(false));
                form.Dispose();
            });
        }

        [Fact]
        public void AutoMenuSavesRunsOnEachSiteListsItsFailuresAndResetsOnlyItsJobs()
        {
            // The placeholders are replaced at run time with the site ID and the two dates chosen
            // on the screen.
            var scripts = Scripts("menu", ("Menu.sql", "INSERT INTO Menu VALUES('<<SiteID>>', '<<StartDate>>', '<<EndDate>>')"));
            // The Menu table exists only in the Site1 database, and the assertion below reads it
            // back from there.
            Query("CREATE TABLE Menu(Site nvarchar(50), StartDate nvarchar(20), EndDate nvarchar(20))", "Site1");
            // An Executable job saved beforehand must survive the AutoMenu reset, which the final
            // Assert.Single checks.
            CommonDataAccessHelper.InsertJob(JobType.Executable, new ExecutableJobModel { Filename = "other.exe", Path = "", NextRunDate = DateTime.Now });
            Ui(() =>
            {
                // AutoMenu uses the same control names as the Executables screen but its own grid,
                // dgItemScheduled, which has one row here.
                var form = Open(new AutoMenu());
                Pick(form, "ExecutablePictureBox", scripts);
                Click(form, "ExecutableSaveChangesButton");
                Expect("Data has successfully save.");
                Click(form, "ExecutableSaveChangesButton");
                Expect("Data has successfully save.");
                form.Dispose();

                form = Open(new AutoMenu());
                var menu = Path.Combine(scripts, "Menu.sql");
                var row = Row(form, "dgItemScheduled", menu, 1);
                Select(row);
                // The second cell of the selected row is set to yesterday's date, formatted by
                // CustomStringToDate, before the manual run.
                row.Cells[1].Value = DateTime.Now.AddDays(-1).CustomStringToDate();
                Get<DateTimePicker>(form, "dateTimePicker1").Value = new DateTime(2030, 1, 2);
                Get<DateTimePicker>(form, "dateTimePicker2").Value = new DateTime(2030, 1, 9);
                Click(form, "ExecutableManualRunButton");
                Expect("Are you sure", "Job is successfully run.");
                var added = Query("SELECT Site, StartDate, EndDate FROM Menu", "Site1").Rows[0];
                // In the regex, [|] matches the literal separator and .* allows a time part after
                // the start date, while the end date only has to begin with 2030-01-09.
                Assert.Matches("^Site1[|]2030-01-02.*[|]2030-01-09", string.Join("|", added.ItemArray));

                row.Cells[0].Value = Path.Combine(scripts, "missing.sql");
                Click(form, "ExecutableManualRunButton");
                // A run on a missing script still reports success, yet the failure is recorded and
                // the failed list shows it.
                Expect("Are you sure", "Job is successfully run.");
                Click(form, "ExecutableViewFailedJobButton");
                Expect("AutoMenu Failed Jobs: 1");
                Click(form, "ExecutableResetJobsButton");
                Expect("Are you sure do you want to delete existing jobs?", "Jobs is successfully deleted.");
                Assert.Empty(CommonDataAccessHelper.GetScheduledJobs(JobType.AutoMenu.ToString(), false));
                // Only the AutoMenu jobs were reset; the Executable job inserted at the start is
                // still there.
                Assert.Single(CommonDataAccessHelper.GetExecutablesJobs(false));
                form.Dispose();
            });
        }

        [Fact]
        public void DBSchemaSavesAndRunsTheScriptWithTheDatabaseNames()
        {
            var scripts = Scripts("schema", ("Schema.sql", "INSERT INTO SchemaRun VALUES('<<SITELOCALDBNAME>>', '<<TerminalDBName>>')"));
            Query("CREATE TABLE SchemaRun(Site nvarchar(50), Terminal nvarchar(50))");
            Ui(() =>
            {
                var form = Open(new CalbeTec.Others.DBSchema());
                Pick(form, "SchemaPictureBox", scripts);
                Click(form, "SchemaSaveChangesButton");
                // Saving without database names stops at the Site-Local check, before any job is
                // stored.
                Expect("Please enter Site-Local DB Name.");
                Set(form, "SiteDbName", "SiteDb");
                Set(form, "TerminalDbName", "TermDb");
                Click(form, "SchemaSaveChangesButton");
                Expect("Job configuration is successfully saved!");
                form.Dispose();

                form = Open(new CalbeTec.Others.DBSchema());
                Assert.Equal("TermDb", Get<Control>(form, "TerminalDbName").Text);
                Select(Row(form, "SchemaDatagridview", "Schema.sql", 1));
                Click(form, "SchemaManualRunButton");
                // Expect here names only the confirmation, whose text includes the file name of
                // the selected row.
                Expect("Are you sure do you want to run?\nFilename: Schema.sql");
                // The saved database names replace both placeholders in the script, so the single
                // inserted row reads SiteDb|TermDb.
                Assert.Equal("SiteDb|TermDb", string.Join("|", Query("SELECT Site, Terminal FROM SchemaRun").Rows.Cast<System.Data.DataRow>().Single().ItemArray));
                form.Dispose();
            });
        }

        /// <summary>
        /// Reads back the General configuration stored in the constructor, for the job helpers
        /// built directly in the tests.
        /// </summary>
        private static GeneralCustomConfigurationModel General() =>
            CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.General);

        /// <summary>
        /// With no database named, the connection argument is null; otherwise it is the fixture's
        /// connection string for that database. It returns the first result table, or null when the
        /// batch returns no result set, as with CREATE TABLE.
        /// </summary>
        private System.Data.DataTable Query(string sql, string db = null) =>
            CommonDataAccessHelper.DataSetQuery(sql, db == null ? null : _sql.ConnectionString(db)).Tables.Cast<System.Data.DataTable>().FirstOrDefault();

        /// <summary>
        /// CreateDirectory also returns an existing folder, so calling Dir twice with a name is
        /// harmless, and FullName gives an absolute path.
        /// </summary>
        private string Dir(string name) => Directory.CreateDirectory(Path.Combine(_dir, name)).FullName;

        /// <summary>
        /// Writes each file into the named folder, overwriting any file of the same name, and
        /// returns the folder's full path for the screens' source fields.
        /// </summary>
        private string Scripts(string folder, params (string name, string text)[] files)
        {
            var dir = Dir(folder);
            foreach (var (name, text) in files) File.WriteAllText(Path.Combine(dir, name), text);
            return dir;
        }

        /// <summary>The row whose first cell is text, once the grid holds count rows.</summary>
        private static DataGridViewRow Row(Form form, string grid, string text, int count)
        {
            var view = Get<DataGridView>(form, grid);
            Until(() => view.Rows.Count == count);
            return view.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == text);
        }

        /// <summary>
        /// Setting CurrentCell to the row's first cell makes that row the one the Run and Delete
        /// handlers act on.
        /// </summary>
        private static void Select(DataGridViewRow row) => row.DataGridView.CurrentCell = row.Cells[0];

        /// <summary>The folder picker with its dialog on the folder given, answered by its OK (or another) button.</summary>
        private static void Pick(Form form, string pictureBox, string folder, string button = "okButton")
        {
            var dialog = Get<FolderBrowserDialog>(form, "folderBrowserDialog1");
            dialog.SelectedPath = folder;
            var box = Get<Form>(dialog, "form");
            // BeginInvoke queues the button click to run once the dialog's modal loop is pumping
            // messages; the Visible check skips the hide event raised when the dialog closes.
            EventHandler ok = (s, e) => { if (box.Visible) box.BeginInvoke((Action)Get<Button>(dialog, button).PerformClick); };
            box.VisibleChanged += ok;
            Click(form, pictureBox);
            // The handler is detached, so a later Pick on the same dialog does not also fire this
            // click.
            box.VisibleChanged -= ok;
        }
    }
}
