/*
 * Edits the charge report job list and its FTP and folder settings in a Windows Forms dialog, and
 * runs single jobs on request. Load first fills the controls from the stored ChargeReports config.
 * It then fills the grid from stored jobs, or from the .sql files in the source folder when no
 * jobs are stored, and finally shows the Windows service state. Each grid row carries its
 * ChargeJobModel in Tag, which save, manual run and delete read back. The source and output path
 * labels are shared state read by the file fallback, the config save and the job save, so they
 * must be filled before the grid loads. Saving writes the config first, then the jobs, then
 * reloads the grid.
 */
using log4net;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Extensions;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Jobs.ChargeService;
using ZaltaLin.Service.Helper.Jobs.ChargeService.Model;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CalbeTec
{
    /// <summary>
    /// Job grid columns by index: 0 Filename, 1 Next Run Date, 2 Format, 3 Path, 4 Email To, 5 For
    /// Upload, 6 Process When Empty, 7 Upload to Ftp Folder. The designer adds Column4 before
    /// Column3, so index 2 is Format and index 3 is Path. Every handler here reads cells by these
    /// indexes.
    /// </summary>
    public class ChageReport : Form
    {
        /// <summary>
        /// Used by the manual run and the service status check, the two places here that log caught
        /// exceptions.
        /// </summary>
        private readonly ILog _logger = LogManager.GetLogger(typeof(ChageReport));
        public ChageReport()
        {
            // Builds the controls and wires every event handler; no data is read until the Load
            // event fires.
            InitializeComponent();
        }

        #region DataPort
        /// <summary>
        /// Tests the FTP values as currently typed on the form, so a connection can be checked
        /// before the config is saved.
        /// </summary>
        private void TestFtpButton_Click(object sender, EventArgs e)
        {
            try
            {
                FtpHelper ftpHelper =
                    new FtpHelper(FtpHostTextbox.Text.Trim(), FtpPortTextbox.Text.Trim(),
                        FtpUsernameTextbox.Text.Trim(), FtpPasswordTextbox.Text.Trim(), UseSftpCheckbox.Checked, SSHHostKeyTextbox.Text.Trim(), this.chbAutoHostkey.Checked);

                // SFTP needs either a typed host key or auto host key ticked. With neither, the
                // test stops before TestConnection.
                if (UseSftpCheckbox.Checked && String.IsNullOrEmpty(SSHHostKeyTextbox.Text) && !this.chbAutoHostkey.Checked)
                {
                    MessageBox.Show("Set to use SFTP but the SSH Host key is missing.");
                    return;
                }
                // The trimmed FTP path box is the folder passed for the test; the boolean result
                // only chooses between the two messages.
                if (ftpHelper.TestConnection(FtpPathTextbox.Text.Trim()))
                {
                    MessageBox.Show("Ftp account is successfully connected.", "SI Agent", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("An error occured while connecting to Ftp Account.", "SI Agent",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
            catch (Exception ex)
            {
                // Exceptions from the helper or the connection are shown with their raw message.
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// In this form, InitializeComponent wires only ViewFailedChargeJobsButton to this handler.
        /// </summary>
        private void ViewFailedChargeJobsButton_Click(object sender, EventArgs e)
        {
            // Dispatches on the button's Name so one handler can serve several buttons. The
            // strings must match the designer's Name values exactly. An unlisted name does
            // nothing.
            var buttonName = ((Button)sender).Name;
            switch (buttonName)
            {
                case "ViewFailedChargeJobsButton":
                    OpenFailedJobsForm(JobType.Charge);
                    break;
                case "ViewResetFailedJobsButton":
                    OpenFailedJobsForm(JobType.Reset);
                    break;
                case "ViewImportFailedJobsButton":
                    OpenFailedJobsForm(JobType.Import);
                    break;
                case "DataPortalViewFailedJobsButton":
                    OpenFailedJobsForm(JobType.DataSync);
                    break;
                // JobType.ChargeReport has no case in OpenFailedJobsForm, so through this branch
                // isExist stays false and the no-failures message is shown.
                case "DownstreamViewFailedJobs":
                    OpenFailedJobsForm(JobType.ChargeReport);
                    break;
            }
        }

        /// <summary>
        /// Shows the failed jobs dialog for one job type after checking that failures are recorded.
        /// The enum name from ToString is the key passed to HasFailedJobs. A type without a case
        /// here keeps isExist false and gets the "No failed jobs recorded." message.
        /// </summary>
        private void OpenFailedJobsForm(JobType jobType)
        {
            // Used only to build the dialog title.
            var winserviceName = "";
            var isExist = false;

            switch (jobType)
            {
                case JobType.Charge:
                    winserviceName = "Charge";
                    isExist = CommonDataAccessHelper.HasFailedJobs(JobType.Charge.ToString());
                    break;
                case JobType.Reset:
                    winserviceName = "Reset";
                    isExist = CommonDataAccessHelper.HasFailedJobs(JobType.Reset.ToString());
                    break;
                case JobType.Import:
                    winserviceName = "Import";
                    isExist = CommonDataAccessHelper.HasFailedJobs(JobType.Import.ToString());
                    break;
                case JobType.DataSync:
                    // The display name has a space while the lookup key stays the enum name
                    // "DataSync"; the dialog title becomes "Data Sync Failed Jobs".
                    winserviceName = "Data Sync";
                    isExist = CommonDataAccessHelper.HasFailedJobs(JobType.DataSync.ToString());
                    break;
            }

            if (!isExist)
            {
                MessageBox.Show("No failed jobs recorded.", "SI Agent", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }
            // ShowDialog is modal, so this method returns only after the dialog closes.
            FailedChargeJobsForm form = new FailedChargeJobsForm();
            // The job type is set on the dialog before ShowDialog, so it is already in place when
            // the dialog opens.
            form.JobType = jobType;
            form.Text = winserviceName + " Failed Jobs";
            form.ShowDialog();
        }

        #region Charge Report

        /// <summary>
        /// Deletes every stored job after confirmation, then reloads. With the table empty, the
        /// grid falls back to the .sql files in the source folder. Returns false only when no jobs
        /// exist.
        /// </summary>
        private async Task<bool> ResetJobs()
        {
            // Checked before asking, so no confirmation prompt appears when the table is already
            // empty.
            if (!await ChargeServiceDataAccess.JobExistAsync())
            {
                MessageBox.Show("No jobs has been found.", "SI Agent", MessageBoxButtons.OK,
                     MessageBoxIcon.Information);
                return false;
            }

            var result =
                MessageBox.Show(
                    "Are you sure do you want to delete existing jobs?\n" +
                    "Deleted jobs cannot be recovered.", "SI Agent", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning);

            // Any answer other than Yes leaves the jobs in place, and the method still returns
            // true below.
            if (result == DialogResult.Yes)
            {
                var deleted = await ChargeServiceDataAccess.DeleteAllJobsAsync();
                // Zero deleted rows is reported as an error.
                if (deleted > 0)
                {
                    MessageBox.Show(
                        "Jobs is successfully deleted.\n" +
                        "Reloading jobs script defined on query source.", "SI Agent", MessageBoxButtons.OK,
                     MessageBoxIcon.Information);
                    // Not awaited, so the reload finishes after this method returns; with the
                    // table emptied it lists the .sql files as unsaved rows.
                    LoadChargeReportDataToGridview();
                }
                else
                {
                    MessageBox.Show("An error occured while processing the action.", "SI Agent", MessageBoxButtons.OK,
                     MessageBoxIcon.Error);
                }

            }
            // True covers a confirmed delete, a declined prompt and a delete that reported zero
            // rows alike.
            return true;
        }

        private async Task<List<ChargeJobModel>> GetChargeReportFromDB()
        {
            return await ChargeServiceDataAccess.GetJobsAsync(false);
        }
        /// <summary>
        /// Builds unsaved jobs, one per .sql file directly in the source folder; EnumerateFiles
        /// does not recurse by default. On Windows a three-letter extension pattern also matches
        /// longer extensions that start with it. Each job gets today's date, csv and the current
        /// output path, and no Id is set. Returns null when the source folder is not set or does
        /// not exist.
        /// </summary>
        private List<ChargeJobModel> GetChargeReportFromFile()
        {
            // Null means the folder is unset or missing, and an empty list means the folder holds
            // no .sql files; LoadChargeReportDataToGridview treats both as nothing to show.
            List<ChargeJobModel> reports = null;
            var sourcePath = ChargeReportSourceLabel.Text.Trim();
            if (Directory.Exists(sourcePath))
            {
                reports = new List<ChargeJobModel>();
                foreach (var file in Directory.EnumerateFiles(sourcePath, "*.sql"))
                {
                    // Path keeps the full file path and Filename only its last part; for a file
                    // ending in \a.sql the grid shows a.sql in column 0 and the full path in
                    // column 3.
                    reports.Add(new ChargeJobModel
                    {
                        Filename = Path.GetFileName(file),
                        Path = file,
                        NextRunDate = DateTime.Today.CustomStringToDate(),
                        Format = "csv",
                        OutputPath = ChargeReportOutputPathLabel.Text.Trim()
                    });
                }
            }
            return reports;
        }
        /// <summary>
        /// Jobs stored in the database take precedence. The .sql folder is read only when the
        /// database returns none. Being async void, callers do not wait, so code after a call runs
        /// before the grid is refilled.
        /// </summary>
        private async void LoadChargeReportDataToGridview()
        {
            // The await resumes on the UI thread, so the grid below can be changed directly.
            var reports = await GetChargeReportFromDB();
            // A null list and an empty list from the database both switch to the file fallback.
            if (reports == null || reports.Count <= 0)
            {
                reports = GetChargeReportFromFile();
            }

            // This runs after the await, so an empty result still leaves the grid cleared.
            dataGridView1.Rows.Clear();

            if (reports == null || reports.Count <= 0) { return; }

            int index = 0;
            foreach (var report in reports)
            {
                // Arguments follow the column indexes listed on the class, so Format lands at
                // index 2 and Path at index 3.
                dataGridView1.Rows.Add(report.Filename, report.NextRunDate, report.Format,
                    report.Path, report.EmailTo, report.ForUploadToFtp, report.EmailAndUploadWhenEmpty, report.UploadToFtpFolder);
                // The Tag holds the job model that save, manual run and delete cast back. Each row
                // needs one. Counting index alongside Rows.Add works because the grid was just
                // cleared and AllowUserToAddRows is false, so there is no placeholder row.
                dataGridView1.Rows[index].Tag = report;
                index++;
            }

        }

        /// <summary>
        /// The result of ResetJobs is not used; that method shows its own messages.
        /// </summary>
        private async void ResetExistingChargeReportJobsButton_Click(object sender, EventArgs e)
        {
            await ResetJobs();
        }

        private void ReportSourcePathPictureBox_Click(object sender, EventArgs e)
        {
            // Cancelling the picker leaves the label and the grid unchanged.
            if (folderBrowserDialog1.ShowDialog() != DialogResult.OK) return;
            // The new folder lives only in the label until Save Changes writes the config.
            ChargeReportSourceLabel.Text = folderBrowserDialog1.SelectedPath;

            // Reloads so the file fallback reflects the new source folder. Saved jobs still take
            // precedence.
            LoadChargeReportDataToGridview();
        }

        private void ReportOutputPathPictureBox_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() != DialogResult.OK) return;
            // No reload happens here; the new output path reaches each job only when Save Changes
            // copies the label into every row's model.
            ChargeReportOutputPathLabel.Text = folderBrowserDialog1.SelectedPath;
        }

        private void ResetChargeReportButton_Click(object sender, EventArgs e)
        {
            // Rebuilds the grid from the database or the .sql folder, so any unsaved edits in the
            // grid are dropped.
            LoadChargeReportDataToGridview();
        }

        /// <summary>
        /// Steps run in this order: both paths required, config saved, grid dates checked, jobs
        /// saved. An invalid date therefore stops the job save only after the config has been
        /// written.
        /// </summary>
        private async void ChargeReportSaveChangesButton_Click(object sender, EventArgs e)
        {
            // Both path checks look at the untrimmed label text; apart from the stored config,
            // only the two folder pickers set these labels.
            if (String.IsNullOrEmpty(ChargeReportOutputPathLabel.Text))
            {
                MessageBox.Show("Please select the output directory path.", "SI Agent", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }
            if (String.IsNullOrEmpty(ChargeReportSourceLabel.Text))
            {
                MessageBox.Show("Please select the source path of the query files.", "SI Agent", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            // SaveChargeReportConfig returns the add or update result, and only a value above zero
            // continues to the grid.
            var saved = SaveChargeReportConfig();

            if (saved > 0)
            {
                // Column 1 is Next Run Date; a single bad cell stops the whole job save.
                if (!ValidNextRunDateOnGridCells(dataGridView1, 1))
                {
                    MessageBox.Show("Cannot able to save data. Some data format is not valid for next run date.", "Error", MessageBoxButtons.OK,
                     MessageBoxIcon.Error);
                    return;
                }
                // Awaited so that the reload reads the rows just written.
                await SaveChargeReportJobs();
                // Cannot be awaited, so the success message below may appear while the grid is
                // still refilling.
                LoadChargeReportDataToGridview();
                // The count from SaveChargeReportJobs is not checked, so this message follows any
                // job save that completes without throwing.
                MessageBox.Show("Charge report configuration is successfully saved!", "SI Agent", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("An error has occured while performing the action.", "SI Agent", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private async void ChargeReportManualRunButton_Click(object sender, EventArgs e)
        {
            string winServiceName = "Charge Report";
            // CurrentRow is null when the grid has no rows.
            if (dataGridView1.CurrentRow == null || dataGridView1.CurrentRow.Index < 0)
            {
                MessageBox.Show("Select a record to execute.", "SI Agent", MessageBoxButtons.OK,
                     MessageBoxIcon.Information);
                return;
            }

            // Convert.ToString turns a null cell into an empty string, so the format check always
            // receives a string.
            var endDate = Convert.ToString(dataGridView1.CurrentRow.Cells[1].Value);
            if (!endDate.ValidFormatForDate())
            {
                MessageBox.Show("Next run date value is not a valid date format.", "Error Data Format", MessageBoxButtons.OK,
                     MessageBoxIcon.Error);
                return;
            }

            // Cell 0 is Filename, shown in the confirmation next to the date.
            var filename = dataGridView1.CurrentRow.Cells[0].Value.ToString();
            var result =
                MessageBox.Show(
                    "Are you sure do you want to manually run the charge report job?" +
                    "\nFilename: " + filename + "" +
                    "\nEnd Date: " + endDate, "Confirm", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);

            // The dialog offers only Yes and No, so anything but No proceeds.
            if (result == DialogResult.No)
            {
                return;
            }

            try
            {
                // Read inside the try, so a failure here is logged and the button is still
                // restored below.
                var settings = GetGeneralSettings();
                // The button is disabled during the run to block a second start. It is restored
                // after the try/catch on both success and failure.
                ChargeReportManualRunButton.Text = "Working...";
                ChargeReportManualRunButton.Enabled = false;

                // Rows from the .sql fallback carry a model with no Id; the run uses the model as
                // it stands, saved or not.
                var jobSettings = (ChargeJobModel)dataGridView1.CurrentRow.Tag;
                // This writes the date into the row's model object, so it stays in the Tag and a
                // later Save persists it. Convert.ToDateTime and ToString both use the current
                // culture.
                jobSettings.NextRunDate = Convert.ToDateTime(endDate).ToString();

                // FTP and report settings come from the stored config, not the form. Unsaved edits
                // to the FTP fields are not used by a manual run.
                var reportSettings = CommonDataAccessHelper.GetConfig<ChargeReportCustomConfigModel>(CustomConfigurationType.ChargeReports);
                // A new helper is built for each run from the General and ChargeReports configs.
                bool succeeded = await new ChargeJobHelper(settings, reportSettings)
                    .TriggerChargeReportAsync(true, jobSettings);

                if (succeeded)
                {
                    MessageBox.Show(winServiceName + " is successfully executed.", "SI Agent", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("Failed to execute the " + winServiceName + " script, Please check the query if the" +
                        " details are correct.", "SI Agent", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error on executing " + winServiceName + " job manually", ex);
                MessageBox.Show("An error occured while processing the request.", "SI Agent", MessageBoxButtons.OK,
                                   MessageBoxIcon.Error);
            }
            ChargeReportManualRunButton.Text = "Manual Run";
            ChargeReportManualRunButton.Enabled = true;
        }

        /// <summary>
        /// Reads the General config afresh on every call; nothing is cached on the form.
        /// </summary>
        private GeneralCustomConfigurationModel GetGeneralSettings()
        {
            return CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.General);
        }

        /// <summary>
        /// Copies each grid row back into its Tag model, then updates it when Id is above zero or
        /// adds it otherwise. Only the last write's result is returned, and counts are not summed.
        /// Every job takes the output path from the label.
        /// </summary>
        private async Task<int> SaveChargeReportJobs()
        {
            int saved = 0;

            if (dataGridView1.Rows.Count < 0) return 0;

            // Every row is visited; with AllowUserToAddRows false there is no empty new-row
            // placeholder whose Tag would be null.
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {

                var job = (ChargeJobModel)row.Tag;
                // The Filename and Path columns are read-only in the designer, so these two lines
                // copy back the values the grid was loaded with.
                job.Filename = row.Cells[0].Value.ToString();
                job.Path = row.Cells[3].Value.ToString();
                // The date text is parsed and re-written in the current culture's default format.
                job.NextRunDate = Convert.ToDateTime(row.Cells[1].Value.ToString()).ToString();
                job.Format = row.Cells[2].Value.ToString();
                job.OutputPath = ChargeReportOutputPathLabel.Text;
                // A blank email cell is stored as an empty string, while a blank folder cell below
                // stays null.
                job.EmailTo = row.Cells[4].Value != null ? row.Cells[4].Value.ToString() : string.Empty;
                // Convert.ToBoolean on a null cell gives false, so an untouched checkbox is stored
                // as 0.
                job.ForUploadToFtp = Convert.ToBoolean(row.Cells[5].Value) ? 1 : 0;
                job.EmailAndUploadWhenEmpty = Convert.ToBoolean(row.Cells[6].Value) ? 1 : 0;
                job.UploadToFtpFolder = row.Cells[7].Value?.ToString();
                // Rows loaded from the database carry an Id above zero and are updated; rows built
                // from the .sql folder have none and are inserted as new jobs.
                if (job.Id > 0)
                {
                    saved = await ChargeServiceDataAccess.UpdateJobAsync(job);
                }
                else
                {
                    saved = await ChargeServiceDataAccess.AddJobAsync(job);
                }

            }

            // With rows A, B and C, the value returned is whatever the write for C returned; with
            // no rows it stays 0.
            return saved;
        }

        /// <summary>
        /// Checks one column in every row. An empty grid passes.
        /// </summary>
        internal static bool ValidNextRunDateOnGridCells(DataGridView gridView, int columnIndex)
        {
            // Rows enumerates as object, hence the cast to DataGridViewRow below.
            foreach (var row in gridView.Rows)
            {
                if (!Convert.ToString(((DataGridViewRow)row).Cells[columnIndex].Value).ValidFormatForDate())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the config only from the controls. FTP fields are trimmed. The two folder paths
        /// are taken as shown.
        /// </summary>
        private ChargeReportCustomConfigModel GetChargeReportConfigFromUI()
        {
            // FtpAccount is written to without being assigned here, so a new model must already
            // hold an FtpAccount instance.
            var configs = new ChargeReportCustomConfigModel();

            configs.FtpAccount.Host = FtpHostTextbox.Text.Trim();
            configs.FtpAccount.Port = FtpPortTextbox.Text.Trim();
            configs.FtpAccount.Username = FtpUsernameTextbox.Text.Trim();
            configs.FtpAccount.Password = FtpPasswordTextbox.Text.Trim();
            configs.FtpAccount.FtpPath = FtpPathTextbox.Text.Trim();
            configs.FtpAccount.UseSFTP = UseSftpCheckbox.Checked;
            configs.FtpAccount.SSHHostKey = SSHHostKeyTextbox.Text.Trim();
            // The labels are taken untrimmed, while the FTP text boxes above are trimmed.
            configs.ReportSourcePath = ChargeReportSourceLabel.Text;
            configs.ReportOutputPath = ChargeReportOutputPathLabel.Text;
            configs.AttachGeneratedReportFileToEmailAlert = AttachToEmailCheckbox.Checked;
            configs.FtpAccount.UseAutoSSHHostKey = this.chbAutoHostkey.Checked;
            return configs;
        }
        /// <summary>
        /// Stores the whole UI config as one JSON document, adding it when none exists and
        /// replacing it otherwise. The save handler treats a result above zero as success.
        /// </summary>
        private int SaveChargeReportConfig()
        {
            // The stored config is read only to choose between add and update; its values are
            // replaced in full by the form's.
            var config = CommonDataAccessHelper.GetConfig<ChargeReportCustomConfigModel>(CustomConfigurationType.ChargeReports);
            // Serialized from a freshly built model, so any property the form does not set is
            // written with the model's own default.
            var jsonConfig = JsonConvert.SerializeObject(GetChargeReportConfigFromUI());

            if (config == null)
            {
                return CommonDataAccessHelper.AddConfig(CustomConfigurationType.ChargeReports, jsonConfig);
            }
            else
            {
                return CommonDataAccessHelper.UpdateConfig(CustomConfigurationType.ChargeReports, jsonConfig);
            }
        }
        #endregion

        /// <summary>
        /// The config is shown before the grid loads because the file fallback reads the source and
        /// output labels that DisplayChargeReportConfigToUI fills. The grid load is not awaited, so
        /// the status check runs before it finishes.
        /// </summary>
        private void ChageReport_Load(object sender, EventArgs e)
        {
            DisplayChargeReportConfigToUI();
            LoadChargeReportDataToGridview();
            WinServiceHealthStatusCheck(Globals.ChargeWinServiceName);
        }

        private void DisplayChargeReportConfigToUI()
        {
            // This is the same ChargeReports config that Save writes and the manual run reads.
            var chargeReportsConfig = CommonDataAccessHelper.GetConfig<ChargeReportCustomConfigModel>(CustomConfigurationType.ChargeReports);

            // With no stored config, the controls keep their designer defaults, including a
            // checked Attach box.
            if (chargeReportsConfig == null) return;

            // These assignments mirror GetChargeReportConfigFromUI field for field, so a new
            // setting needs a line in both to survive a save and reload.
            ChargeReportSourceLabel.Text = chargeReportsConfig.ReportSourcePath;
            ChargeReportOutputPathLabel.Text = chargeReportsConfig.ReportOutputPath;
            FtpHostTextbox.Text = chargeReportsConfig.FtpAccount.Host;
            FtpPortTextbox.Text = chargeReportsConfig.FtpAccount.Port;
            FtpUsernameTextbox.Text = chargeReportsConfig.FtpAccount.Username;
            FtpPasswordTextbox.Text = chargeReportsConfig.FtpAccount.Password;
            FtpPathTextbox.Text = chargeReportsConfig.FtpAccount.FtpPath;
            UseSftpCheckbox.Checked = chargeReportsConfig.FtpAccount.UseSFTP;
            SSHHostKeyTextbox.Text = chargeReportsConfig.FtpAccount.SSHHostKey;
            AttachToEmailCheckbox.Checked = chargeReportsConfig.AttachGeneratedReportFileToEmailAlert;
            chbAutoHostkey.Checked = chargeReportsConfig.FtpAccount.UseAutoSSHHostKey;
        }

        /// <summary>
        /// Matching on ServiceName uses ordinal, case-sensitive Equals. Only Running sets the green
        /// background. Any other state keeps the designer's colour and changes only the text.
        /// </summary>
        private bool WinServiceHealthStatusCheck(string serviceName)
        {
            // All three messages start with the service name, for example "X Status: Running".
            var runningMessage = serviceName + " Status: Running";
            var notRunning = serviceName + " Status: Not Running";
            var notInstalled = serviceName + " Status: Not Installed";

            try
            {
                // A service not found among the installed ones is shown as Not Installed. Any
                // exception shows Unknown and is logged.
                var serviceController = ServiceController.GetServices().FirstOrDefault(c => c.ServiceName.Equals(serviceName));
                // FirstOrDefault yields null when no installed service matches.
                if (serviceController != null)
                {
                    if (serviceController.Status == ServiceControllerStatus.Running)
                    {
                        ChargeReportServiceStatusLabel.Text = runningMessage;
                        ChargeReportServiceStatusLabel.BackColor = System.Drawing.Color.Green;
                    }
                    else
                    {
                        ChargeReportServiceStatusLabel.Text = notRunning;
                    }
                }
                else
                {
                    ChargeReportServiceStatusLabel.Text = notInstalled;
                }

                return false;
            }
            catch (Exception ex)
            {
                ChargeReportServiceStatusLabel.Text = serviceName + " Status: Unknown";
                _logger.Error("Error checking health check of win services", ex);
                return false;
            }
        }

        /// <summary>
        /// Rows built from the file fallback have no Id, so they are only removed from the grid and
        /// nothing is deleted in the database.
        /// </summary>
        private async void DeleteJobButton_Click(object sender, EventArgs e)
        {
            // Captured before the null check; the confirmation reads its Filename cell.
            var row = dataGridView1.CurrentRow;
            if (dataGridView1.CurrentRow == null)
            {
                MessageBox.Show("Select job to delete.", "SI Agent", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            var result =
                MessageBox.Show(
                    "Are you sure do you want to delete this job " + row.Cells[0].Value.ToString() + "?", "SI Agent", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);

            // The prompt offers only Yes and No, so anything but No continues.
            if (result == DialogResult.No) { return; }

            try
            {
                var jobRow = (ChargeJobModel)dataGridView1.CurrentRow.Tag;
                // A null Tag or an Id of zero skips the database and only removes the row from the
                // grid.
                if (jobRow != null && jobRow.Id > 0)
                {
                    // Awaited before the grid changes, so a delete that throws leaves the row in
                    // place.
                    await ChargeServiceDataAccess.DeleteJobAsync(jobRow.Id);
                }
                dataGridView1.Rows.RemoveAt(dataGridView1.CurrentRow.Index);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// No component in InitializeComponent is added to this container, so it stays null and
        /// Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the designer container when present, then lets the base Form dispose its child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, sets its layout and default values, and wires the Click and Load
        /// handlers. Layout is suspended at the start and resumed at the end, so the controls are
        /// arranged once. The grid columns are added in the order Column1, Column2, Column4,
        /// Column3, then Column5 to Column8, which fixes the cell indexes the handlers use. The FTP
        /// host, port and path boxes start with designer text that DisplayChargeReportConfigToUI
        /// replaces when a stored config exists.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChageReport));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.DeleteJobButton = new System.Windows.Forms.Button();
            this.ChargeReportManualRunButton = new System.Windows.Forms.Button();
            this.ChargeReportServiceStatusLabel = new System.Windows.Forms.Label();
            this.ChargeReportSaveChangesButton = new System.Windows.Forms.Button();
            this.ViewFailedChargeJobsButton = new System.Windows.Forms.Button();
            this.ResetExistingChargeReportJobsButton = new System.Windows.Forms.Button();
            this.ResetChargeReportButton = new System.Windows.Forms.Button();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column7 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AttachToEmailCheckbox = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.ReportOutputPathPictureBox = new System.Windows.Forms.PictureBox();
            this.ChargeReportOutputPathLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.grpChargeLocalPathInfo = new System.Windows.Forms.GroupBox();
            this.ReportSourcePathPictureBox = new System.Windows.Forms.PictureBox();
            this.ChargeReportSourceLabel = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.grpChargeFTPInfo = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SSHHostKeyTextbox = new System.Windows.Forms.TextBox();
            this.UseSftpCheckbox = new System.Windows.Forms.CheckBox();
            this.TestFtpButton = new System.Windows.Forms.Button();
            this.FtpPathTextbox = new System.Windows.Forms.TextBox();
            this.label34 = new System.Windows.Forms.Label();
            this.FtpPortTextbox = new System.Windows.Forms.TextBox();
            this.label33 = new System.Windows.Forms.Label();
            this.FtpPasswordTextbox = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.FtpUsernameTextbox = new System.Windows.Forms.TextBox();
            this.label30 = new System.Windows.Forms.Label();
            this.FtpHostTextbox = new System.Windows.Forms.TextBox();
            this.label31 = new System.Windows.Forms.Label();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.chbAutoHostkey = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ReportOutputPathPictureBox)).BeginInit();
            this.grpChargeLocalPathInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ReportSourcePathPictureBox)).BeginInit();
            this.grpChargeFTPInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.DeleteJobButton);
            this.groupBox1.Controls.Add(this.ChargeReportManualRunButton);
            this.groupBox1.Controls.Add(this.ChargeReportServiceStatusLabel);
            this.groupBox1.Controls.Add(this.ChargeReportSaveChangesButton);
            this.groupBox1.Controls.Add(this.ViewFailedChargeJobsButton);
            this.groupBox1.Controls.Add(this.ResetExistingChargeReportJobsButton);
            this.groupBox1.Controls.Add(this.ResetChargeReportButton);
            this.groupBox1.Controls.Add(this.dataGridView1);
            this.groupBox1.Controls.Add(this.AttachToEmailCheckbox);
            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Controls.Add(this.grpChargeLocalPathInfo);
            this.groupBox1.Controls.Add(this.grpChargeFTPInfo);
            this.groupBox1.Location = new System.Drawing.Point(4, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(790, 578);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // DeleteJobButton
            // 
            this.DeleteJobButton.BackColor = System.Drawing.Color.Red;
            this.DeleteJobButton.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.DeleteJobButton.Location = new System.Drawing.Point(421, 444);
            this.DeleteJobButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.DeleteJobButton.Name = "DeleteJobButton";
            this.DeleteJobButton.Size = new System.Drawing.Size(113, 28);
            this.DeleteJobButton.TabIndex = 75;
            this.DeleteJobButton.Text = "Delete Job";
            this.DeleteJobButton.UseVisualStyleBackColor = false;
            this.DeleteJobButton.Click += new System.EventHandler(this.DeleteJobButton_Click);
            // 
            // ChargeReportManualRunButton
            // 
            this.ChargeReportManualRunButton.Location = new System.Drawing.Point(540, 486);
            this.ChargeReportManualRunButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ChargeReportManualRunButton.Name = "ChargeReportManualRunButton";
            this.ChargeReportManualRunButton.Size = new System.Drawing.Size(114, 41);
            this.ChargeReportManualRunButton.TabIndex = 2;
            this.ChargeReportManualRunButton.Text = "&Manual Run";
            this.ChargeReportManualRunButton.UseVisualStyleBackColor = true;
            this.ChargeReportManualRunButton.Click += new System.EventHandler(this.ChargeReportManualRunButton_Click);
            // 
            // ChargeReportServiceStatusLabel
            // 
            this.ChargeReportServiceStatusLabel.AutoSize = true;
            this.ChargeReportServiceStatusLabel.BackColor = System.Drawing.Color.Salmon;
            this.ChargeReportServiceStatusLabel.Location = new System.Drawing.Point(6, 418);
            this.ChargeReportServiceStatusLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.ChargeReportServiceStatusLabel.Name = "ChargeReportServiceStatusLabel";
            this.ChargeReportServiceStatusLabel.Size = new System.Drawing.Size(182, 13);
            this.ChargeReportServiceStatusLabel.TabIndex = 74;
            this.ChargeReportServiceStatusLabel.Text = "Charge Report service is not running.";
            // 
            // ChargeReportSaveChangesButton
            // 
            this.ChargeReportSaveChangesButton.Location = new System.Drawing.Point(657, 486);
            this.ChargeReportSaveChangesButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ChargeReportSaveChangesButton.Name = "ChargeReportSaveChangesButton";
            this.ChargeReportSaveChangesButton.Size = new System.Drawing.Size(114, 41);
            this.ChargeReportSaveChangesButton.TabIndex = 0;
            this.ChargeReportSaveChangesButton.Text = "&Save Changes";
            this.ChargeReportSaveChangesButton.UseVisualStyleBackColor = true;
            this.ChargeReportSaveChangesButton.Click += new System.EventHandler(this.ChargeReportSaveChangesButton_Click);
            // 
            // ViewFailedChargeJobsButton
            // 
            this.ViewFailedChargeJobsButton.Location = new System.Drawing.Point(303, 444);
            this.ViewFailedChargeJobsButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ViewFailedChargeJobsButton.Name = "ViewFailedChargeJobsButton";
            this.ViewFailedChargeJobsButton.Size = new System.Drawing.Size(113, 28);
            this.ViewFailedChargeJobsButton.TabIndex = 55;
            this.ViewFailedChargeJobsButton.Text = "View Failed Jobs";
            this.ViewFailedChargeJobsButton.UseVisualStyleBackColor = true;
            this.ViewFailedChargeJobsButton.Click += new System.EventHandler(this.ViewFailedChargeJobsButton_Click);
            // 
            // ResetExistingChargeReportJobsButton
            // 
            this.ResetExistingChargeReportJobsButton.BackColor = System.Drawing.Color.Red;
            this.ResetExistingChargeReportJobsButton.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.ResetExistingChargeReportJobsButton.Location = new System.Drawing.Point(539, 444);
            this.ResetExistingChargeReportJobsButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ResetExistingChargeReportJobsButton.Name = "ResetExistingChargeReportJobsButton";
            this.ResetExistingChargeReportJobsButton.Size = new System.Drawing.Size(113, 28);
            this.ResetExistingChargeReportJobsButton.TabIndex = 54;
            this.ResetExistingChargeReportJobsButton.Text = "Reset Jobs";
            this.ResetExistingChargeReportJobsButton.UseVisualStyleBackColor = false;
            this.ResetExistingChargeReportJobsButton.Click += new System.EventHandler(this.ResetExistingChargeReportJobsButton_Click);
            // 
            // ResetChargeReportButton
            // 
            this.ResetChargeReportButton.Location = new System.Drawing.Point(656, 444);
            this.ResetChargeReportButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.ResetChargeReportButton.Name = "ResetChargeReportButton";
            this.ResetChargeReportButton.Size = new System.Drawing.Size(113, 28);
            this.ResetChargeReportButton.TabIndex = 53;
            this.ResetChargeReportButton.Text = "Reload List";
            this.ResetChargeReportButton.UseVisualStyleBackColor = true;
            this.ResetChargeReportButton.Click += new System.EventHandler(this.ResetChargeReportButton_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column4,
            this.Column3,
            this.Column5,
            this.Column6,
            this.Column7,
            this.Column8});
            this.dataGridView1.Location = new System.Drawing.Point(0, 313);
            this.dataGridView1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersWidth = 51;
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.Size = new System.Drawing.Size(770, 127);
            this.dataGridView1.TabIndex = 52;
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Filename";
            this.Column1.MinimumWidth = 6;
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Width = 200;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Next Run Date";
            this.Column2.MinimumWidth = 6;
            this.Column2.Name = "Column2";
            this.Column2.Width = 150;
            // 
            // Column4
            // 
            this.Column4.HeaderText = "Format";
            this.Column4.MinimumWidth = 6;
            this.Column4.Name = "Column4";
            this.Column4.Width = 125;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "Path";
            this.Column3.MinimumWidth = 6;
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            this.Column3.Width = 300;
            // 
            // Column5
            // 
            this.Column5.HeaderText = "Email To (comma separated)";
            this.Column5.MinimumWidth = 6;
            this.Column5.Name = "Column5";
            this.Column5.Width = 300;
            // 
            // Column6
            // 
            this.Column6.HeaderText = "For Upload";
            this.Column6.MinimumWidth = 6;
            this.Column6.Name = "Column6";
            this.Column6.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Column6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Column6.Width = 125;
            // 
            // Column7
            // 
            this.Column7.HeaderText = "Process When Empty";
            this.Column7.MinimumWidth = 6;
            this.Column7.Name = "Column7";
            this.Column7.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Column7.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Column7.Width = 120;
            // 
            // Column8
            // 
            this.Column8.HeaderText = "Upload to Ftp Folder";
            this.Column8.MinimumWidth = 6;
            this.Column8.Name = "Column8";
            this.Column8.Width = 125;
            // 
            // AttachToEmailCheckbox
            // 
            this.AttachToEmailCheckbox.AutoSize = true;
            this.AttachToEmailCheckbox.Checked = true;
            this.AttachToEmailCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AttachToEmailCheckbox.Location = new System.Drawing.Point(388, 180);
            this.AttachToEmailCheckbox.Name = "AttachToEmailCheckbox";
            this.AttachToEmailCheckbox.Size = new System.Drawing.Size(190, 17);
            this.AttachToEmailCheckbox.TabIndex = 50;
            this.AttachToEmailCheckbox.Text = "Attach Generated file to Email Alert";
            this.AttachToEmailCheckbox.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.ReportOutputPathPictureBox);
            this.groupBox3.Controls.Add(this.ChargeReportOutputPathLabel);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Location = new System.Drawing.Point(388, 107);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(344, 65);
            this.groupBox3.TabIndex = 49;
            this.groupBox3.TabStop = false;
            // 
            // ReportOutputPathPictureBox
            // 
            this.ReportOutputPathPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("ReportOutputPathPictureBox.Image")));
            this.ReportOutputPathPictureBox.Location = new System.Drawing.Point(321, 38);
            this.ReportOutputPathPictureBox.Name = "ReportOutputPathPictureBox";
            this.ReportOutputPathPictureBox.Size = new System.Drawing.Size(17, 20);
            this.ReportOutputPathPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ReportOutputPathPictureBox.TabIndex = 43;
            this.ReportOutputPathPictureBox.TabStop = false;
            this.ReportOutputPathPictureBox.Click += new System.EventHandler(this.ReportOutputPathPictureBox_Click);
            // 
            // ChargeReportOutputPathLabel
            // 
            this.ChargeReportOutputPathLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ChargeReportOutputPathLabel.Location = new System.Drawing.Point(8, 38);
            this.ChargeReportOutputPathLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.ChargeReportOutputPathLabel.Name = "ChargeReportOutputPathLabel";
            this.ChargeReportOutputPathLabel.Size = new System.Drawing.Size(308, 20);
            this.ChargeReportOutputPathLabel.TabIndex = 39;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(158, 13);
            this.label2.TabIndex = 38;
            this.label2.Text = "Local path to save report output";
            // 
            // grpChargeLocalPathInfo
            // 
            this.grpChargeLocalPathInfo.Controls.Add(this.ReportSourcePathPictureBox);
            this.grpChargeLocalPathInfo.Controls.Add(this.ChargeReportSourceLabel);
            this.grpChargeLocalPathInfo.Controls.Add(this.label25);
            this.grpChargeLocalPathInfo.Location = new System.Drawing.Point(388, 19);
            this.grpChargeLocalPathInfo.Name = "grpChargeLocalPathInfo";
            this.grpChargeLocalPathInfo.Size = new System.Drawing.Size(344, 69);
            this.grpChargeLocalPathInfo.TabIndex = 48;
            this.grpChargeLocalPathInfo.TabStop = false;
            // 
            // ReportSourcePathPictureBox
            // 
            this.ReportSourcePathPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("ReportSourcePathPictureBox.Image")));
            this.ReportSourcePathPictureBox.Location = new System.Drawing.Point(321, 40);
            this.ReportSourcePathPictureBox.Name = "ReportSourcePathPictureBox";
            this.ReportSourcePathPictureBox.Size = new System.Drawing.Size(17, 20);
            this.ReportSourcePathPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ReportSourcePathPictureBox.TabIndex = 42;
            this.ReportSourcePathPictureBox.TabStop = false;
            this.ReportSourcePathPictureBox.Click += new System.EventHandler(this.ReportSourcePathPictureBox_Click);
            // 
            // ChargeReportSourceLabel
            // 
            this.ChargeReportSourceLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ChargeReportSourceLabel.Location = new System.Drawing.Point(8, 40);
            this.ChargeReportSourceLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.ChargeReportSourceLabel.Name = "ChargeReportSourceLabel";
            this.ChargeReportSourceLabel.Size = new System.Drawing.Size(308, 21);
            this.ChargeReportSourceLabel.TabIndex = 39;
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(6, 16);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(154, 13);
            this.label25.TabIndex = 38;
            this.label25.Text = "Local path repository of queries";
            // 
            // grpChargeFTPInfo
            // 
            this.grpChargeFTPInfo.Controls.Add(this.chbAutoHostkey);
            this.grpChargeFTPInfo.Controls.Add(this.label1);
            this.grpChargeFTPInfo.Controls.Add(this.SSHHostKeyTextbox);
            this.grpChargeFTPInfo.Controls.Add(this.UseSftpCheckbox);
            this.grpChargeFTPInfo.Controls.Add(this.TestFtpButton);
            this.grpChargeFTPInfo.Controls.Add(this.FtpPathTextbox);
            this.grpChargeFTPInfo.Controls.Add(this.label34);
            this.grpChargeFTPInfo.Controls.Add(this.FtpPortTextbox);
            this.grpChargeFTPInfo.Controls.Add(this.label33);
            this.grpChargeFTPInfo.Controls.Add(this.FtpPasswordTextbox);
            this.grpChargeFTPInfo.Controls.Add(this.label29);
            this.grpChargeFTPInfo.Controls.Add(this.label28);
            this.grpChargeFTPInfo.Controls.Add(this.FtpUsernameTextbox);
            this.grpChargeFTPInfo.Controls.Add(this.label30);
            this.grpChargeFTPInfo.Controls.Add(this.FtpHostTextbox);
            this.grpChargeFTPInfo.Controls.Add(this.label31);
            this.grpChargeFTPInfo.Location = new System.Drawing.Point(8, 19);
            this.grpChargeFTPInfo.Name = "grpChargeFTPInfo";
            this.grpChargeFTPInfo.Size = new System.Drawing.Size(344, 289);
            this.grpChargeFTPInfo.TabIndex = 42;
            this.grpChargeFTPInfo.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 227);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(78, 13);
            this.label1.TabIndex = 53;
            this.label1.Text = "SSH Host Key:";
            // 
            // SSHHostKeyTextbox
            // 
            this.SSHHostKeyTextbox.Location = new System.Drawing.Point(88, 222);
            this.SSHHostKeyTextbox.Name = "SSHHostKeyTextbox";
            this.SSHHostKeyTextbox.Size = new System.Drawing.Size(241, 20);
            this.SSHHostKeyTextbox.TabIndex = 52;
            // 
            // UseSftpCheckbox
            // 
            this.UseSftpCheckbox.AutoSize = true;
            this.UseSftpCheckbox.Location = new System.Drawing.Point(88, 175);
            this.UseSftpCheckbox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.UseSftpCheckbox.Name = "UseSftpCheckbox";
            this.UseSftpCheckbox.Size = new System.Drawing.Size(75, 17);
            this.UseSftpCheckbox.TabIndex = 51;
            this.UseSftpCheckbox.Text = "Use SFTP";
            this.UseSftpCheckbox.UseVisualStyleBackColor = true;
            // 
            // TestFtpButton
            // 
            this.TestFtpButton.Location = new System.Drawing.Point(214, 247);
            this.TestFtpButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.TestFtpButton.Name = "TestFtpButton";
            this.TestFtpButton.Size = new System.Drawing.Size(113, 28);
            this.TestFtpButton.TabIndex = 50;
            this.TestFtpButton.Text = "&Test";
            this.TestFtpButton.UseVisualStyleBackColor = true;
            this.TestFtpButton.Click += new System.EventHandler(this.TestFtpButton_Click);
            // 
            // FtpPathTextbox
            // 
            this.FtpPathTextbox.Location = new System.Drawing.Point(69, 137);
            this.FtpPathTextbox.Name = "FtpPathTextbox";
            this.FtpPathTextbox.Size = new System.Drawing.Size(260, 20);
            this.FtpPathTextbox.TabIndex = 10;
            this.FtpPathTextbox.Text = "Resident_Charges";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(6, 140);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(32, 13);
            this.label34.TabIndex = 30;
            this.label34.Text = "Path:";
            // 
            // FtpPortTextbox
            // 
            this.FtpPortTextbox.Location = new System.Drawing.Point(69, 59);
            this.FtpPortTextbox.Name = "FtpPortTextbox";
            this.FtpPortTextbox.Size = new System.Drawing.Size(260, 20);
            this.FtpPortTextbox.TabIndex = 7;
            this.FtpPortTextbox.Text = "2600";
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(6, 62);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(29, 13);
            this.label33.TabIndex = 28;
            this.label33.Text = "Port:";
            // 
            // FtpPasswordTextbox
            // 
            this.FtpPasswordTextbox.Location = new System.Drawing.Point(69, 111);
            this.FtpPasswordTextbox.Name = "FtpPasswordTextbox";
            this.FtpPasswordTextbox.PasswordChar = '*';
            this.FtpPasswordTextbox.Size = new System.Drawing.Size(260, 20);
            this.FtpPasswordTextbox.TabIndex = 9;
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(6, 114);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(56, 13);
            this.label29.TabIndex = 24;
            this.label29.Text = "Password:";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(6, 14);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(127, 13);
            this.label28.TabIndex = 41;
            this.label28.Text = "Specify the FTP Location";
            // 
            // FtpUsernameTextbox
            // 
            this.FtpUsernameTextbox.Location = new System.Drawing.Point(69, 85);
            this.FtpUsernameTextbox.Name = "FtpUsernameTextbox";
            this.FtpUsernameTextbox.Size = new System.Drawing.Size(260, 20);
            this.FtpUsernameTextbox.TabIndex = 8;
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(6, 88);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(58, 13);
            this.label30.TabIndex = 22;
            this.label30.Text = "Username:";
            // 
            // FtpHostTextbox
            // 
            this.FtpHostTextbox.Location = new System.Drawing.Point(69, 33);
            this.FtpHostTextbox.Name = "FtpHostTextbox";
            this.FtpHostTextbox.Size = new System.Drawing.Size(260, 20);
            this.FtpHostTextbox.TabIndex = 6;
            this.FtpHostTextbox.Text = "ftp.prisatro.com";
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(6, 36);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(32, 13);
            this.label31.TabIndex = 20;
            this.label31.Text = "Host:";
            // 
            // chbAutoHostkey
            // 
            this.chbAutoHostkey.AutoSize = true;
            this.chbAutoHostkey.Location = new System.Drawing.Point(88, 197);
            this.chbAutoHostkey.Name = "chbAutoHostkey";
            this.chbAutoHostkey.Size = new System.Drawing.Size(136, 17);
            this.chbAutoHostkey.TabIndex = 76;
            this.chbAutoHostkey.Text = "Auto Hostkey Assigned";
            this.chbAutoHostkey.UseVisualStyleBackColor = true;
            // 
            // ChageReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 558);
            this.Controls.Add(this.groupBox1);
            this.Name = "ChageReport";
            this.Text = "Chage Report";
            this.Load += new System.EventHandler(this.ChageReport_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ReportOutputPathPictureBox)).EndInit();
            this.grpChargeLocalPathInfo.ResumeLayout(false);
            this.grpChargeLocalPathInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ReportSourcePathPictureBox)).EndInit();
            this.grpChargeFTPInfo.ResumeLayout(false);
            this.grpChargeFTPInfo.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox grpChargeFTPInfo;
        private System.Windows.Forms.Button TestFtpButton;
        private System.Windows.Forms.TextBox FtpPathTextbox;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.TextBox FtpPortTextbox;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.TextBox FtpPasswordTextbox;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.TextBox FtpUsernameTextbox;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.TextBox FtpHostTextbox;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.GroupBox groupBox3;
        /// <summary>
        /// Holds the output folder chosen by the picker or loaded from config; no other field
        /// stores it.
        /// </summary>
        private System.Windows.Forms.Label ChargeReportOutputPathLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox grpChargeLocalPathInfo;
        /// <summary>
        /// Holds the query source folder chosen by the picker or loaded from config; the file
        /// fallback reads it on every reload.
        /// </summary>
        private System.Windows.Forms.Label ChargeReportSourceLabel;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Button ViewFailedChargeJobsButton;
        private System.Windows.Forms.Button ResetExistingChargeReportJobsButton;
        private System.Windows.Forms.Button ResetChargeReportButton;
        /// <summary>
        /// Each row's Tag holds the ChargeJobModel the row was built from.
        /// </summary>
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Button ChargeReportManualRunButton;
        private System.Windows.Forms.Button ChargeReportSaveChangesButton;
        private System.Windows.Forms.PictureBox ReportOutputPathPictureBox;
        private System.Windows.Forms.PictureBox ReportSourcePathPictureBox;
        /// <summary>
        /// One dialog instance serves both folder pickers.
        /// </summary>
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        /// <summary>
        /// Its text, and its colour when the service is running, are set by
        /// WinServiceHealthStatusCheck during Load.
        /// </summary>
        private System.Windows.Forms.Label ChargeReportServiceStatusLabel;
        /// <summary>
        /// Unlike the other controls this field is public, so code outside the form can reach the
        /// checkbox.
        /// </summary>
        public System.Windows.Forms.CheckBox AttachToEmailCheckbox;
        private System.Windows.Forms.Button DeleteJobButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox SSHHostKeyTextbox;
        private System.Windows.Forms.CheckBox UseSftpCheckbox;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column6;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column7;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column8;
        /// <summary>
        /// Read by the FTP test and saved as UseAutoSSHHostKey; when ticked, the SFTP test proceeds
        /// without a typed host key.
        /// </summary>
        private System.Windows.Forms.CheckBox chbAutoHostkey;
    }

}
