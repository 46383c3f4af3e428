/*
 * Backs a settings form for a daily report job: it loads and saves one stored configuration record
 * (FTP or SFTP target, local folder, recipients, notification flag) and a list of scheduled job
 * rows shown in a grid. On load, the saved configuration fills the controls first, then the grid
 * is filled from the database, falling back to one default row when the database returns no jobs
 * and a local folder is set. Each grid row keeps its job object in Tag, and saving copies the
 * edited cells back into those objects. Save Changes writes the configuration before the jobs.
 * Manual Run runs the selected job through a handler chain and judges the outcome by whether the
 * report file appears in the saved local folder.
 */
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Infrastructure;
using ZaltaLin.Service.Helper.Jobs.DailyReportService;
using ZaltaLin.Service.Helper.Jobs.DailyReportService.Handler;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Model.DailyReport;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CalbeTec
{
    public partial class DailySyncingReport : Form
    {
        /// <summary>
        /// Shared by the manual run and the service health check to record caught exceptions.
        /// </summary>
        private log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(DailySyncingReport));

        public DailySyncingReport()
        {
            InitializeComponent();
        }

        private void LocalPathlepictureBox_Click(object sender, EventArgs e)
        {
            // On Cancel the label keeps its path. The grid is reloaded because the default row
            // depends on this label.
            if (folderBrowserDialog1.ShowDialog() != DialogResult.OK) return;
            LocalPathfile.Text = folderBrowserDialog1.SelectedPath;
            LoadDailySyncReportDatagridview();
        }

        /// <summary>
        /// Async void, so callers cannot await it and carry on while the query runs. The grid is
        /// cleared only after the query returns, so rows from the earlier load stay visible until
        /// then. An empty result from both the database and the default source leaves the grid
        /// empty.
        /// </summary>
        private async void LoadDailySyncReportDatagridview()
        {
            var jobs = await GetDailyReportFromDB();

            if (jobs == null || jobs.Count <= 0)
            {
                jobs = GetDailyReportDefault();
            }

            DailySyncReportDatagridview.Rows.Clear();

            if (jobs == null || jobs.Count <= 0) return;

            // rowNum matches the index of each added row because the grid was just cleared and
            // AllowUserToAddRows is off, so there is no placeholder row. The Tag lets save and
            // manual run get back the full job, including its Id, which the two columns do not
            // show.
            int rowNum = 0;
            foreach (var job in jobs)
            {
                DailySyncReportDatagridview.Rows.Add(job.NextRunDate, job.OnProcess);
                DailySyncReportDatagridview.Rows[rowNum].Tag = job;
                rowNum++;
            }
        }

        private async Task<List<DailyReportJob>> GetDailyReportFromDB()
        {
            return await DailyReportJobDataAccess.GetJobsAsync(false);
        }

        /// <summary>
        /// Returns null when no local folder is chosen, so the grid stays empty. Otherwise it
        /// returns one row dated today at midnight, formatted in the current culture, and not in
        /// process. The row's Id keeps its default, and SaveDailyReportJobs then sends it to
        /// AddJobAsync if that value is not above zero.
        /// </summary>
        private List<DailyReportJob> GetDailyReportDefault()
        {
            List<DailyReportJob> jobs = null;
            if (!string.IsNullOrEmpty(LocalPathfile.Text))
            {
                jobs = new List<DailyReportJob>();
                jobs.Add(new DailyReportJob()
                {
                    NextRunDate = DateTime.Today.ToString(),
                    OnProcess = 0
                });
            }
            return jobs;
        }

        private void ReloadListButton_Click(object sender, EventArgs e)
        {
            LoadDailySyncReportDatagridview();
        }

        private async void ManualRunButton_Click(object sender, EventArgs e)
        {
            // CurrentRow is null when the grid has no rows, for example before a local folder is
            // chosen and the database holds no jobs.
            if (DailySyncReportDatagridview.CurrentRow == null || DailySyncReportDatagridview.CurrentRow.Index < 0)
            {
                MessageBox.Show("Select a record to execute.", "SI Agent", MessageBoxButtons.OK,
                     MessageBoxIcon.Information);
                return;
            }

            var job = (DailyReportJob)DailySyncReportDatagridview.CurrentRow.Tag;
            var result = MessageBox.Show("Are you sure do you want to manually run the daily syncing report job?" +
                    "\nNext Run Date: " + job.NextRunDate, "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.No)
            {
                return;
            }

            // The button is disabled so it cannot be clicked again while the async run is still in
            // progress.
            ManualRunButton.Text = "Working...";
            ManualRunButton.Enabled = false;
            try
            {
                // These settings are read from the stored configuration, not from the form, so
                // unsaved edits on screen play no part in a manual run.
                var generalConfig = CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.General);
                var reportConfig = CommonDataAccessHelper.GetConfig<DailyReportConfigModel>(CustomConfigurationType.DailyReport);
                // A missing app setting key gives null, and calling ToString on it throws. The
                // catch below turns that into the generic error message.
                var mailConfig = new AppConfig
                {
                    FromEmail = ConfigurationManager.AppSettings["FromEmail"].ToString(),
                    MailGunApiKey = ConfigurationManager.AppSettings["MailgunApiKey"].ToString(),
                    MailGunDomain = ConfigurationManager.AppSettings["MailgunDomain"].ToString(),
                };
                var mailer = new MailGunApi(generalConfig, _logger, mailConfig);
                // ManualRun is set on the job model that the handler chain receives.
                var data = new DailyReportJobModel(job, generalConfig, reportConfig) { ManualRun = true };
                var dailyJobHandler = new DailyReportJobHandler();
                // The handlers are registered in this order: mark the job as processing, query
                // data, send the email notification, upload via FTP, then mark the job as done.
                dailyJobHandler.Initiatialize(new UpdateJobAsProcessingHandler(),
                                              new DataQueryHandler(),
                                              new DailyREportEmailNotificationHandler(mailer, new TextFileProvider()),
                                              new FtpFileHandler(),
                                              new UpdateJobAsDoneHandler());
                // The handlers block on their queries, so the chain runs off the UI thread.
                await Task.Run(() => dailyJobHandler.Handle(data));

                // For example, if LocalPathFile is C:\Reports and the attachment name is
                // report.csv, success means C:\Reports\report.csv exists. A file left there by an
                // earlier run would also count as success.
                if (File.Exists(reportConfig.LocalPathFile + @"\" + data.EmailAttachmentFilename))
                {
                    MessageBox.Show("Daily Syncing Report is successfully executed.", "SI Agent", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("Failed to generate the Daily Syncing Report, please check the logs.", "SI Agent",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error on executing the daily syncing report job manually", ex);
                MessageBox.Show("An error occured while processing the request.", "SI Agent", MessageBoxButtons.OK,
                                   MessageBoxIcon.Error);
            }
            // The catch handles every Exception, so this line runs after both success and handled
            // errors, and the button is always restored.
            ManualRunButton.Text = "&Manual Run";
            ManualRunButton.Enabled = true;
        }

        private void DailyReportTestFtpButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Uses the on-screen values, so a connection can be tested before saving. The
                // helper is built before the SFTP check below, so anything its constructor throws
                // reaches the catch first.
                var ftpHelper = new ZaltaLin.Service.Helper.Utilities.FtpHelper(FtpHostTextbox.Text.Trim()
                                             , FtpPortTextbox.Text.Trim()
                                             , FtpUsernameTextbox.Text.Trim()
                                             , FtpPasswordTextbox.Text.Trim()
                                             , UseSftpCheckbox.Checked
                                             , SSHHostKeyTextbox.Text.Trim()
                                             , chbAutoHostkey.Checked);

                // SFTP needs either a host key typed in or the auto host key option ticked.
                if (UseSftpCheckbox.Checked == true && string.IsNullOrEmpty(SSHHostKeyTextbox.Text) && chbAutoHostkey.Checked == false)
                {
                    MessageBox.Show("Set to use SFTP but the SSH Host key is missing.");
                    return;
                }
                if (ftpHelper.TestConnection(FtpPathTextbox.Text.Trim()))
                {
                    MessageBox.Show("Ftp account is successfully connected.", "SI Agent",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("An error occured while connecting to Ftp Account.", "SI Agent",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// res holds only the result of the last row's add or update. With no rows it stays 0, and
        /// SaveChangesButton_Click treats 0 as failure. Saving writes the edited cell values back
        /// into the row's Tag object.
        /// </summary>
        private async Task<int> SaveDailyReportJobs()
        {
            int res = 0;

            if (DailySyncReportDatagridview.Rows.Count < 0) return 0;
            foreach (DataGridViewRow row in DailySyncReportDatagridview.Rows)
            {
                var job = (DailyReportJob)row.Tag;
                job.NextRunDate = row.Cells[0].Value.ToString();
                // Convert.ToBoolean returns false for a null cell value, so an untouched checkbox
                // cell is stored as 0.
                job.OnProcess = Convert.ToBoolean(row.Cells[1].Value) == false ? 0 : 1;

                if (job.Id > 0)
                    res = await DailyReportJobDataAccess.UpdateJobAsync(job);
                else
                    res = await DailyReportJobDataAccess.AddJobAsync(job);
            }

            return res;
        }

        private async void SaveChangesButton_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(LocalPathfile.Text))
            {
                MessageBox.Show("Please select the path file directory.", "SI Agent",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The configuration is written first, and the jobs are saved only if that write
            // reports a count above zero. If the job save then fails, the configuration stays
            // saved even though the error message is shown.
            if (SaveDailyReportConfig() > 0)
            {
                if (await SaveDailyReportJobs() > 0)
                {
                    // This reload is not awaited, so the success message can appear before the
                    // grid is refilled from the database.
                    LoadDailySyncReportDatagridview();
                    MessageBox.Show("Job configuration is successfully saved!", "SI Agent",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            MessageBox.Show("An error has occured while performing the action.", "SI Agent",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private int SaveDailyReportConfig()
        {
            // The existing record is used only to choose between add and update. The new JSON
            // replaces the stored record as a whole.
            var existing = CommonDataAccessHelper.GetConfig<DailyReportConfigModel>(CustomConfigurationType.DailyReport);

            var reportModel = GetDailyReportConfigFromUI();
            var reportModelJson = JsonConvert.SerializeObject(reportModel);

            if (existing == null)
            {
                return CommonDataAccessHelper.AddConfig(CustomConfigurationType.DailyReport, reportModelJson);
            }
            return CommonDataAccessHelper.UpdateConfig(CustomConfigurationType.DailyReport, reportModelJson);
        }

        /// <summary>
        /// Relies on the DailyReportConfigModel constructor creating Ftp, because its members are
        /// assigned directly.
        /// </summary>
        private DailyReportConfigModel GetDailyReportConfigFromUI()
        {
            var dailyReportConfigModel = new DailyReportConfigModel();
            dailyReportConfigModel.Ftp.Host = FtpHostTextbox.Text.Trim();
            dailyReportConfigModel.Ftp.Port = FtpPortTextbox.Text.Trim();
            dailyReportConfigModel.Ftp.Username = FtpUsernameTextbox.Text.Trim();
            dailyReportConfigModel.Ftp.Password = FtpPasswordTextbox.Text.Trim();
            dailyReportConfigModel.Ftp.FtpPath = FtpPathTextbox.Text.Trim();
            dailyReportConfigModel.Ftp.UseSFTP = UseSftpCheckbox.Checked;
            dailyReportConfigModel.Ftp.SSHHostKey = SSHHostKeyTextbox.Text.Trim();
            dailyReportConfigModel.Ftp.UseAutoSSHHostKey = chbAutoHostkey.Checked;
            dailyReportConfigModel.SendEmailNotification = CustomerImportSendEmailNotificationCheckbox.Checked == false ? false : true;
            dailyReportConfigModel.LocalPathFile = LocalPathfile.Text.Trim();
            dailyReportConfigModel.ReportRecipientsEmail = EmailListTextbox.Text.Trim();
            return dailyReportConfigModel;
        }

        /// <summary>
        /// The configuration is shown before the grid loads, because the fallback default row
        /// depends on the local folder label that the configuration fills in.
        /// </summary>
        private void DailySyncingReport_Load(object sender, EventArgs e)
        {
            DisplayDailyReporttConfigToUI();
            LoadDailySyncReportDatagridview();

            //Health Check
            WinServiceHealthStatusCheck(Globals.DailyReportWinServiceName);
        }

        private void DisplayDailyReporttConfigToUI()
        {
            var config = CommonDataAccessHelper.GetConfig<DailyReportConfigModel>(CustomConfigurationType.DailyReport);

            // With no stored configuration, the controls keep their designer defaults, such as the
            // notification checkbox being ticked.
            if (config == null) return;

            LocalPathfile.Text = config.LocalPathFile;

            FtpHostTextbox.Text = config.Ftp.Host;
            FtpPortTextbox.Text = config.Ftp.Port;
            FtpUsernameTextbox.Text = config.Ftp.Username;
            FtpPasswordTextbox.Text = config.Ftp.Password;
            FtpPathTextbox.Text = config.Ftp.FtpPath;
            CustomerImportSendEmailNotificationCheckbox.Checked = config.SendEmailNotification == true ? true : false;
            UseSftpCheckbox.Checked = config.Ftp.UseSFTP == true ? true : false;
            SSHHostKeyTextbox.Text = config.Ftp.SSHHostKey;
            chbAutoHostkey.Checked = config.Ftp.UseAutoSSHHostKey == true ? true : false;
            EmailListTextbox.Text = config.ReportRecipientsEmail;
        }

        /// <summary>
        /// Every path returns false, so the outcome is shown only through the status label. The
        /// label turns green only when the service is running; otherwise it keeps its designer
        /// background color. The name match uses string.Equals, which is case-sensitive.
        /// </summary>
        private bool WinServiceHealthStatusCheck(string serviceName)
        {
            var serviceRunningStatus = $"{serviceName} Status: Running";
            var serviceNotRunningStatus = $"{serviceName} Status: Not Running";
            var serviceNotInstalledStatus = $"{serviceName} Status: Not Installed";

            try
            {
                var service = ServiceController.GetServices()
                                .FirstOrDefault(c => c.ServiceName.Equals(serviceName));

                if (service != null)
                {
                    if (service.Status == ServiceControllerStatus.Running)
                    {
                        ImportReportServiceStatusLabel.Text = serviceRunningStatus;
                        ImportReportServiceStatusLabel.BackColor = Color.Green;
                    }
                    else
                    {
                        ImportReportServiceStatusLabel.Text = serviceNotRunningStatus;
                    }
                }
                else
                {
                    ImportReportServiceStatusLabel.Text = serviceNotInstalledStatus;
                }

                return false;
            }
            catch (Exception ex)
            {
                // Errors from enumerating services are logged and shown as Unknown, and the form
                // keeps loading.
                ImportReportServiceStatusLabel.Text = serviceName + " Status: " + "Unknown";
                _logger.Error("Error checking health check of win services", ex);
                return false;
            }
        }
    }
}
