/*
 * Drives the customer import service from one form: it edits the service settings, lists the
 * import jobs in a grid, saves both, and can run one job at once. On Load, the stored settings
 * fill the controls first. The grid then shows the stored jobs or, when none exist, one proposed
 * job per .sql file in the query source folder, and finally the status of the import Windows
 * service is shown. Each grid row keeps its ImportJob in Tag, and saving copies the editable cells
 * back into that object before adding or updating it. Manual Run uses the stored settings, while
 * the FTP test uses the typed values.
 */
using log4net;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Jobs.ImportService.DataAccess;
using ZaltaLin.Service.Helper.Jobs.ImportService.Model;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CalbeTec
{
    /// <summary>
    /// Customer import screen: the import service's settings (CustomerImportConfigModel under
    /// CustomerImport) and its SIA_ImportJob jobs, one per query file of the source folder.
    /// Grid columns by index: 0 Filename, 1 Path, 2 Next Run Date, 3 Delete After Import,
    /// 4 Use Filename, 5 Before/After Result.
    /// </summary>
    public class Import : Form
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(Import));
        private readonly ChageReport _chargeReportForm;
        private readonly DataGridView ImportJobsDatagridview = new DataGridView();
        /// <summary>
        /// One dialog serves all three path rows. Each row's callback reads SelectedPath right
        /// after the dialog closes with OK.
        /// </summary>
        private readonly FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
        private readonly Label ImportSourceLabel = new Label(), ImportOutputPathLabel = new Label(), LocalPathOfImportFileLabel = new Label();
        private readonly Label ImportServiceStatusLabel = new Label();
        private readonly TextBox FtpHostTextbox = new TextBox(), FtpPortTextbox = new TextBox(), FtpUsernameTextbox = new TextBox(),
            FtpPasswordTextbox = new TextBox(), FtpPathTextbox = new TextBox(), FtpBackupPathTextbox = new TextBox(), SSHHostKeyTextbox = new TextBox();
        private readonly CheckBox UseSftpCheckbox = new CheckBox(), chbAutoHostkey = new CheckBox(), DeleteSourceFileCheckbox = new CheckBox(),
            GenerateFileSourceCheckbox = new CheckBox(), SendEmailNotificationCheckbox = new CheckBox(), XMLSourceCheckbox = new CheckBox();
        private readonly Button ImportManualRunButton = new Button();

        public Import(ChageReport chargeReportForm)
        {
            _chargeReportForm = chargeReportForm;
            Text = "Import";
            // Starts the checkbox at the model's own default, so a form without a stored config
            // shows the value a fresh config would save.
            DeleteSourceFileCheckbox.Checked = new CustomerImportConfigModel().DeleteSourceFileAfterImport;
            ClientSize = new Size(900, 620);
            AutoScroll = true;

            // Running top coordinate, shared with the layout helpers through ref. The three path
            // rows take y 10, 40 and 70 and leave it at 100 for the grid.
            int y = 10;
            // Choosing a source folder reloads the grid, so when no jobs are stored the proposed
            // .sql jobs follow the newly picked folder.
            PathRow("Query Source Path", ImportSourceLabel, ref y, () => { ImportSourceLabel.Text = folderBrowserDialog1.SelectedPath; LoadImportJobsToGridview(); });
            PathRow("Output Path", ImportOutputPathLabel, ref y, () => ImportOutputPathLabel.Text = folderBrowserDialog1.SelectedPath);
            PathRow("Local Import File Path", LocalPathOfImportFileLabel, ref y, () => LocalPathOfImportFileLabel.Text = folderBrowserDialog1.SelectedPath);

            ImportJobsDatagridview.SetBounds(10, y, 870, 180);
            ImportJobsDatagridview.AllowUserToAddRows = false;
            ImportJobsDatagridview.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            ImportJobsDatagridview.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Filename", ReadOnly = true });
            ImportJobsDatagridview.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Path", ReadOnly = true });
            ImportJobsDatagridview.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Next Run Date" });
            ImportJobsDatagridview.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Delete After Import" });
            ImportJobsDatagridview.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Use Filename" });
            ImportJobsDatagridview.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Before/After Result" });
            Controls.Add(ImportJobsDatagridview);
            // Moves past the 180-pixel grid plus a 10-pixel gap, to 290 for the button row.
            y += 190;

            int x = 10;
            // The four buttons are created and added by Btn, then placed 140 pixels apart on one
            // row.
            foreach (var b in new[] { Btn("Delete", DeleteJobButton_Click), Btn("Reset Jobs", ResetImportJobsButton_Click),
                Btn("View Failed Jobs", ViewImportFailedJobsButton_Click), Btn("Reload List", (s, e) => LoadImportJobsToGridview()) })
            {
                b.SetBounds(x, y, 130, 26);
                x += 140;
            }
            y += 40;

            // The FTP fields and the checkboxes form two columns that start at the same top. top
            // and bottom remember where the left column began and ended, so the right column can
            // restart at top.
            int top = y;
            Field("FTP Host", FtpHostTextbox, 10, ref y);
            Field("FTP Port", FtpPortTextbox, 10, ref y);
            Field("FTP Username", FtpUsernameTextbox, 10, ref y);
            Field("FTP Password", FtpPasswordTextbox, 10, ref y);
            FtpPasswordTextbox.PasswordChar = '*';
            Field("FTP Path", FtpPathTextbox, 10, ref y);
            Field("FTP Backup Path", FtpBackupPathTextbox, 10, ref y);
            Field("SSH Host Key", SSHHostKeyTextbox, 10, ref y);
            int bottom = y;
            y = top;
            foreach (var c in new[] { Check(UseSftpCheckbox, "Use SFTP"), Check(chbAutoHostkey, "Auto SSH Host Key"),
                Check(DeleteSourceFileCheckbox, "Delete source file after import"), Check(GenerateFileSourceCheckbox, "Generate file source"),
                Check(SendEmailNotificationCheckbox, "Send email notification"), Check(XMLSourceCheckbox, "XML source") })
            {
                c.SetBounds(480, y, 300, 24);
                y += 28;
            }
            // With the rows above, top is 330, the seven fields end at 526 and the six checkboxes
            // at 498. The final button row therefore starts at 536, below the taller column.
            y = Math.Max(y, bottom) + 10;

            x = 10;
            // The Manual Run button is a field, so this loop only places it, and it gets its text,
            // handler and parent below. Being a field also lets the run handler change its text
            // and Enabled state.
            foreach (var b in new[] { Btn("Test FTP", ImportTestFtpButton_Click), Btn("Save Changes", ImportSaveChangesButton_Click), ImportManualRunButton })
            {
                b.SetBounds(x, y, 130, 30);
                x += 140;
            }
            ImportManualRunButton.Text = "Manual Run";
            ImportManualRunButton.Click += ImportManualRunButton_Click;
            Controls.Add(ImportManualRunButton);
            ImportServiceStatusLabel.SetBounds(480, y + 6, 400, 20);
            // Salmon is the colour for every state except Running, which the health check turns
            // green.
            ImportServiceStatusLabel.BackColor = Color.Salmon;
            Controls.Add(ImportServiceStatusLabel);

            Load += Import_Load;
        }

        #region Layout
        /// <summary>
        /// Adds a caption, a browse button and a bordered label showing the chosen folder, then
        /// advances y by 30. picked runs only when the dialog returns OK.
        /// </summary>
        private void PathRow(string caption, Label pathLabel, ref int y, Action picked)
        {
            Controls.Add(new Label { Text = caption, Location = new Point(10, y + 4), Width = 150 });
            var browse = Btn("...", (s, e) => { if (folderBrowserDialog1.ShowDialog() == DialogResult.OK) picked(); });
            browse.SetBounds(160, y, 30, 24);
            pathLabel.SetBounds(200, y + 4, 680, 20);
            pathLabel.BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(pathLabel);
            y += 30;
        }

        private void Field(string caption, TextBox box, int x, ref int y)
        {
            Controls.Add(new Label { Text = caption, Location = new Point(x, y + 4), Width = 120 });
            box.SetBounds(x + 130, y, 300, 22);
            Controls.Add(box);
            y += 28;
        }

        /// <summary>
        /// Only sets the caption and adds the box; the caller positions it.
        /// </summary>
        private CheckBox Check(CheckBox box, string caption)
        {
            box.Text = caption;
            Controls.Add(box);
            return box;
        }

        /// <summary>
        /// Returns the button without bounds so that each caller places it in its own row.
        /// </summary>
        private Button Btn(string caption, EventHandler click)
        {
            var button = new Button { Text = caption };
            button.Click += click;
            Controls.Add(button);
            return button;
        }
        #endregion

        private void Import_Load(object sender, EventArgs e)
        {
            // The stored config comes first, because the file fallback of the grid reads the
            // source path label.
            try
            {
                DisplayImportConfigToUI();
            }
            catch (Exception ex)
            {
                _logger.Error("Error loading the import settings", ex);
            }
            // LoadImportJobsToGridview is async void, so it returns at its first pending await.
            // The service check below may therefore run before the grid is filled.
            LoadImportJobsToGridview();
            WinServiceHealthStatusCheck(Globals.ImportWinServiceName);
        }

        /// <summary>
        /// Copies the stored config into the controls. With no stored record, every control keeps
        /// its constructor default.
        /// </summary>
        private void DisplayImportConfigToUI()
        {
            var config = CommonDataAccessHelper.GetConfig<CustomerImportConfigModel>(CustomConfigurationType.CustomerImport);
            if (config == null) return;

            ImportSourceLabel.Text = config.SourcePath;
            ImportOutputPathLabel.Text = config.OutputPath;
            LocalPathOfImportFileLabel.Text = config.LocalPathOfImportFile;
            DeleteSourceFileCheckbox.Checked = config.DeleteSourceFileAfterImport;
            GenerateFileSourceCheckbox.Checked = config.GenerateFileSource;
            SendEmailNotificationCheckbox.Checked = config.SendEmailNotification;
            XMLSourceCheckbox.Checked = config.XMLSource;
            // Settings without an Ftp part leave the FTP fields and the two SFTP checkboxes as
            // they were.
            if (config.Ftp == null) return;
            FtpHostTextbox.Text = config.Ftp.Host;
            FtpPortTextbox.Text = config.Ftp.Port;
            FtpUsernameTextbox.Text = config.Ftp.Username;
            FtpPasswordTextbox.Text = config.Ftp.Password;
            FtpPathTextbox.Text = config.Ftp.FtpPath;
            FtpBackupPathTextbox.Text = config.Ftp.BackupPath;
            UseSftpCheckbox.Checked = config.Ftp.UseSFTP;
            SSHHostKeyTextbox.Text = config.Ftp.SSHHostKey;
            chbAutoHostkey.Checked = config.Ftp.UseAutoSSHHostKey;
        }

        /// <summary>
        /// Builds a new config entirely from the controls, trimmed. Nothing from the stored record
        /// is merged in, so the save replaces it as a whole.
        /// </summary>
        private CustomerImportConfigModel GetImportConfigFromUI()
        {
            var config = new CustomerImportConfigModel
            {
                SourcePath = ImportSourceLabel.Text.Trim(),
                OutputPath = ImportOutputPathLabel.Text.Trim(),
                LocalPathOfImportFile = LocalPathOfImportFileLabel.Text.Trim(),
                DeleteSourceFileAfterImport = DeleteSourceFileCheckbox.Checked,
                GenerateFileSource = GenerateFileSourceCheckbox.Checked,
                SendEmailNotification = SendEmailNotificationCheckbox.Checked,
                XMLSource = XMLSourceCheckbox.Checked
            };
            config.Ftp.Host = FtpHostTextbox.Text.Trim();
            config.Ftp.Port = FtpPortTextbox.Text.Trim();
            config.Ftp.Username = FtpUsernameTextbox.Text.Trim();
            config.Ftp.Password = FtpPasswordTextbox.Text.Trim();
            config.Ftp.FtpPath = FtpPathTextbox.Text.Trim();
            config.Ftp.BackupPath = FtpBackupPathTextbox.Text.Trim();
            config.Ftp.UseSFTP = UseSftpCheckbox.Checked;
            config.Ftp.SSHHostKey = SSHHostKeyTextbox.Text.Trim();
            config.Ftp.UseAutoSSHHostKey = chbAutoHostkey.Checked;
            return config;
        }

        /// <summary>
        /// Returns the row count from the store. The existence check picks Add for the first save
        /// and Update afterwards.
        /// </summary>
        private int SaveImportConfig()
        {
            var existing = CommonDataAccessHelper.GetConfig<CustomerImportConfigModel>(CustomConfigurationType.CustomerImport);
            var json = JsonConvert.SerializeObject(GetImportConfigFromUI());
            if (existing == null)
            {
                return CommonDataAccessHelper.AddConfig(CustomConfigurationType.CustomerImport, json);
            }
            return CommonDataAccessHelper.UpdateConfig(CustomConfigurationType.CustomerImport, json);
        }

        /// <summary>
        /// Rebuilds the grid from scratch: it clears the rows and awaits the stored jobs. It falls
        /// back to the source folder's files only when the store gives none or throws.
        /// </summary>
        private async void LoadImportJobsToGridview()
        {
            ImportJobsDatagridview.Rows.Clear();

            // Stored jobs win; the query files of the source folder are offered only while none
            // is stored.
            List<ImportJob> jobs = null;
            try
            {
                jobs = await ImportJobDataAccess.GetJobsAsync(false);
            }
            catch (Exception ex)
            {
                // A failed read is logged and treated like an empty store, so the file fallback
                // still runs.
                _logger.Error("Error loading the import jobs", ex);
            }
            if (jobs == null || jobs.Count <= 0)
            {
                jobs = GetImportJobsFromFiles();
            }
            // Null here means no stored jobs and no usable source folder, so the grid stays empty.
            if (jobs == null) return;

            foreach (var job in jobs)
            {
                // The int flags of the job become booleans for the three checkbox columns. A value
                // of 1 shows checked, and any other value shows unchecked.
                int index = ImportJobsDatagridview.Rows.Add(job.Filename, job.Path, job.NextRunDate,
                    job.DeleteAfterImport == 1, job.UseFilename == 1, job.EnableBeforeAfterResult == 1);
                // Keeping the ImportJob in Tag lets save, delete and manual run reach the object,
                // including its Id, without looking it up again.
                ImportJobsDatagridview.Rows[index].Tag = job;
            }
        }

        private List<ImportJob> GetImportJobsFromFiles()
        {
            // An unset or missing source folder yields null rather than an empty list.
            if (string.IsNullOrEmpty(ImportSourceLabel.Text) || !Directory.Exists(ImportSourceLabel.Text)) return null;

            // Searches only the top folder, for files matching *.sql. Each becomes a job with its
            // full path and a next run at midnight tomorrow, formatted by the current culture.
            return Directory.EnumerateFiles(ImportSourceLabel.Text, "*.sql")
                .Select(file => new ImportJob
                {
                    Filename = Path.GetFileName(file),
                    Path = file,
                    NextRunDate = DateTime.Today.AddDays(1).ToString()
                }).ToList();
        }

        /// <summary>
        /// Writes every grid row back to the store in row order and returns the count of the last
        /// Add or Update. With several rows, only the final one decides the caller's success check.
        /// </summary>
        private async Task<int> SaveImportJobs()
        {
            int res = 0;
            foreach (DataGridViewRow row in ImportJobsDatagridview.Rows)
            {
                // The cast relies on each row having been added by LoadImportJobsToGridview with
                // its job in Tag.
                var job = (ImportJob)row.Tag;
                // The cell value is parsed and re-formatted. Text that is not a date throws
                // FormatException, which the save handler turns into a message, and a null cell
                // becomes DateTime.MinValue.
                job.NextRunDate = Convert.ToDateTime(row.Cells[2].Value).ToString();
                // Checkbox cells are converted back to 1 or 0, and a null cell counts as
                // unchecked.
                job.DeleteAfterImport = Convert.ToBoolean(row.Cells[3].Value) ? 1 : 0;
                job.UseFilename = Convert.ToBoolean(row.Cells[4].Value) ? 1 : 0;
                job.EnableBeforeAfterResult = Convert.ToBoolean(row.Cells[5].Value) ? 1 : 0;

                // A positive Id marks a job already in the store, so it is updated; any other job
                // is added.
                res = job.Id > 0 ? await ImportJobDataAccess.UpdateJobAsync(job) : await ImportJobDataAccess.AddJobAsync(job);
            }
            return res;
        }

        /// <summary>
        /// Both paths must be chosen before anything is written, and the output path is checked
        /// first.
        /// </summary>
        private async void ImportSaveChangesButton_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(ImportOutputPathLabel.Text))
            {
                MessageBox.Show("Please select the output directory path.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (string.IsNullOrEmpty(ImportSourceLabel.Text))
            {
                MessageBox.Show("Please select the source path of the query files.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            try
            {
                // The config is saved first, and the jobs only if that save reported rows. An
                // empty grid counts as success for the jobs part. On success the grid is reloaded,
                // so added jobs show what the store now returns.
                if (SaveImportConfig() > 0 && (ImportJobsDatagridview.Rows.Count == 0 || await SaveImportJobs() > 0))
                {
                    LoadImportJobsToGridview();
                    MessageBox.Show("Import jobs has successfully saved.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            catch (FormatException)
            {
                // Raised by Convert.ToDateTime in SaveImportJobs. Rows before the bad one may
                // already be saved.
                MessageBox.Show("Please enter a valid Next Run Date.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            catch (Exception ex)
            {
                _logger.Error("Error saving import jobs", ex);
            }
            // Reached when either save reports no rows or an unexpected exception was logged.
            MessageBox.Show("An error occured while performing the request.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Runs the selected row's job right away with the settings as stored, not as typed, so
        /// unsaved edits to the form are not used.
        /// </summary>
        private async void ImportManualRunButton_Click(object sender, EventArgs e)
        {
            if (ImportJobsDatagridview.CurrentRow == null)
            {
                MessageBox.Show("Please select a job to run.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Cell edits reach this ImportJob only through SaveImportJobs, so unsaved edits in the
            // row are not part of the run.
            var job = (ImportJob)ImportJobsDatagridview.CurrentRow.Tag;
            var oldText = ImportManualRunButton.Text;
            // The button shows progress and is disabled, so the job cannot be started twice while
            // it runs.
            ImportManualRunButton.Text = "Working...";
            ImportManualRunButton.Enabled = false;
            try
            {
                var generalConfig = CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.General);
                var importConfig = CommonDataAccessHelper.GetConfig<CustomerImportConfigModel>(CustomConfigurationType.CustomerImport);
                if (await new ImportJobHelper(generalConfig, importConfig, _logger).TriggerCustomerImportJob(true, job))
                {
                    MessageBox.Show("Import job has successfully run.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("An error occured while running the import job.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error running import job", ex);
                MessageBox.Show("An error occured while running the import job.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Restored after both the success path and the failure path, since every exception is
            // caught above.
            ImportManualRunButton.Text = oldText;
            ImportManualRunButton.Enabled = true;
        }

        private void ImportTestFtpButton_Click(object sender, EventArgs e)
        {
            try
            {
                // SFTP needs either a typed host key or the automatic host key mode. Without both,
                // the test stops before any connection.
                if (UseSftpCheckbox.Checked && string.IsNullOrEmpty(SSHHostKeyTextbox.Text) && !chbAutoHostkey.Checked)
                {
                    MessageBox.Show("Set to use SFTP but the SSH Host key is missing.");
                    return;
                }
                // Uses the typed values, including the SFTP options, and tests against the path in
                // the FTP Path box.
                var ftpHelper = new FtpHelper(FtpHostTextbox.Text.Trim(), FtpPortTextbox.Text.Trim(), FtpUsernameTextbox.Text.Trim(),
                    FtpPasswordTextbox.Text.Trim(), UseSftpCheckbox.Checked, SSHHostKeyTextbox.Text.Trim(), chbAutoHostkey.Checked);
                if (ftpHelper.TestConnection(FtpPathTextbox.Text.Trim()))
                {
                    MessageBox.Show("Ftp account is successfully connected.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("An error occured while connecting to Ftp Account.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are shown with their own message and are not logged.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Asks for confirmation and deletes the job from the store only when it has a positive Id,
        /// then removes the row. A job without a positive Id is only removed from the grid.
        /// </summary>
        private async void DeleteJobButton_Click(object sender, EventArgs e)
        {
            if (ImportJobsDatagridview.CurrentRow == null) return;
            if (MessageBox.Show("Are you sure do you want to delete this job?", "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            var job = (ImportJob)ImportJobsDatagridview.CurrentRow.Tag;
            if (job != null && job.Id > 0)
            {
                await ImportJobDataAccess.DeleteJobAsync(job.Id);
            }
            ImportJobsDatagridview.Rows.Remove(ImportJobsDatagridview.CurrentRow);
        }

        /// <summary>
        /// Deletes every stored job and reloads. With the store empty, the grid then falls back to
        /// the .sql files of the source folder.
        /// </summary>
        private async void ResetImportJobsButton_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure do you want to reset the import jobs?", "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            await ImportJobDataAccess.DeleteAllJobsAsync();
            LoadImportJobsToGridview();
        }

        private void ViewImportFailedJobsButton_Click(object sender, EventArgs e)
        {
            // When there is nothing to list, the dialog is skipped and an information message is
            // shown instead.
            if (!CommonDataAccessHelper.HasFailedJobs(JobType.CustomerImport.ToString()))
            {
                MessageBox.Show("No failed jobs found.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // JobType is set before ShowDialog because the list form reads it in its Load handler.
            new FailedChargeJobsForm { JobType = JobType.CustomerImport, Text = "Import Failed Jobs" }.ShowDialog();
        }

        private void WinServiceHealthStatusCheck(string serviceName)
        {
            try
            {
                // Compares the name exactly and case-sensitively with each installed service; no
                // match means the service is not installed.
                var service = ServiceController.GetServices().FirstOrDefault(c => c.ServiceName.Equals(serviceName));
                if (service == null)
                {
                    ImportServiceStatusLabel.Text = serviceName + " Status: Not Installed";
                }
                else if (service.Status == ServiceControllerStatus.Running)
                {
                    ImportServiceStatusLabel.Text = serviceName + " Status: Running";
                    // Only this state changes the colour. The other states keep the salmon set in
                    // the constructor.
                    ImportServiceStatusLabel.BackColor = Color.Green;
                }
                else
                {
                    ImportServiceStatusLabel.Text = serviceName + " Status: Not Running";
                }
            }
            catch (Exception ex)
            {
                // Any failure while querying services leaves the colour unchanged and shows
                // Unknown.
                ImportServiceStatusLabel.Text = serviceName + " Status: Unknown";
                _logger.Error("Error checking health check of win services", ex);
            }
        }
    }
}
