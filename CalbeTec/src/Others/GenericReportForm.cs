/*
 * Shows the generic reporting settings and scheduled jobs and writes them back. On load, stored
 * FTP, email and API settings fill the inputs and the jobs fill the grid, with each row keeping
 * its ReportJob in Tag; delete, save and manual run read that Tag to get the stored Id. Save
 * writes the settings as JSON first, then inserts or updates each row. The manual run and the API
 * test read the settings back from storage, not from the text boxes, so unsaved edits to those
 * inputs do not reach them. The FTP test is the one check that uses the live text box values.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Extensions;
using ZaltaLin.Service.Helper.Jobs.GenericReporting;
using ZaltaLin.Service.Helper.Jobs.GenericReporting.Model;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using log4net;

namespace CalbeTec.Others
{
    public partial class GenericReportForm : Form
    {
        /// <summary>
        /// Only the API test writes to this logger; the other handlers report failures with message
        /// boxes instead.
        /// </summary>
        readonly ILog _logger = LogManager.GetLogger("GenericReporting");

        public GenericReportForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Settings are shown first, then the jobs are awaited, then the service label is set. The
        /// label starts salmon with "not installed". It turns green only when the service is found
        /// and running. A service that is missing from the list, or present but stopped, both end
        /// with "not running." on salmon. Only an exception while listing services gives "not
        /// installed.".
        /// </summary>
        private async void GenericReportForm_Load(object sender, EventArgs e)
        {
            DisplayCustomConfigToUI();
            await LoadJobsToGridview();
        
            ExecutableServiceStatus.Text = "Background service not installed";
            ExecutableServiceStatus.BackColor = Color.Salmon;
            ExecutableServiceStatus.ForeColor = Color.White;

            try
            {
                // ServiceController.GetServices lists the installed services, and Equals matches
                // the name exactly, case included.
                var service = ServiceController.GetServices().FirstOrDefault(c => c.ServiceName.Equals(Globals.GenericReportingWinServiceName));
                if (service != null && service.Status == ServiceControllerStatus.Running)
                {
                    ExecutableServiceStatus.Text = "Background service is running.";
                    ExecutableServiceStatus.BackColor = Color.Green;
                    return;
                }
                ExecutableServiceStatus.Text = "Background service not running.";
            }
            catch (Exception)
            {
                ExecutableServiceStatus.Text = "Background service not installed.";
            }
        }

        /// <summary>
        /// Rebuilds the grid from the stored jobs. Cell 0 is Job Name, cell 1 is Next Run
        /// (formatted text, or null when the job has none) and cell 2 is the output path. The save
        /// and run handlers read cells by these indices. It returns the fetched list, which may be
        /// null, but the load handler discards it.
        /// </summary>
        private async Task<IList<ReportJob>> LoadJobsToGridview()
        {
            dataGridView1.Rows.Clear();
            var generic = new DataManager();
            var result = await generic.GetJobAsync(true);
            if (result != null)
            {
                if (result.Count > 0)
                {
                    foreach (var job in result)
                    {
                        // Rows.Add returns the index of the new row, which is used to attach the
                        // job as its Tag.
                        var i = dataGridView1.Rows.Add(job.FileName, job.NextRunDatetime.HasValue ? StringToDateExtension.CustomStringToDate(job.NextRunDatetime.GetValueOrDefault()) : null, job.OutputPath);
                        dataGridView1.Rows[i].Tag = job;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// With the grid's new-row placeholder counted, a count of 1 or less means there are no
        /// jobs, so nothing is asked or deleted.
        /// </summary>
        private async void ExecutableResetJobsButton_Click(object sender, EventArgs e)
        {
            if (dataGridView1.Rows.Count <= 1)
            {
                return;
            }

            if (MessageBox.Show("Are you sure do you want to delete all jobs?\nDeleted data cannot be restored.", "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            var data = new DataManager();
            try
            {
                // The grid is cleared only after the stored delete succeeds; on failure the rows
                // stay as they were.
                await data.DeleteJobAsync();
                dataGridView1.Rows.Clear();
            }
            catch (Exception)
            {
                MessageBox.Show("An error occured while processing the request.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Deletes the selected row's stored job, found through the ReportJob in its Tag. The grid
        /// row is removed only after the stored delete completes.
        /// </summary>
        private async void ExecutableDeleteJobButton_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentRow == null)
            {
                return;
            }

            if (MessageBox.Show("Are you sure do you want to delete the job?\nDeleted data cannot be restored.", "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            var data = new DataManager();
            try
            {
                var model = (ReportJob)dataGridView1.CurrentRow.Tag;
                await data.DeleteJobAsync(model);
                dataGridView1.Rows.Remove(dataGridView1.CurrentRow);
            }
            catch (Exception)
            {
                MessageBox.Show("An error occured while processing the request.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the failed-job list modally, filtered to the generic report job type.
        /// </summary>
        private void ExecutableViewFailedJobButton_Click(object sender, EventArgs e)
        {
            var f = new FailedChargeJobsForm { JobType = JobType.GenericReport, Text = "Generic Reporting Failed Jobs" };
            f.ShowDialog();
        }

        /// <summary>
        /// Settings are saved before any check on the grid, so they are written even when the job
        /// save is rejected below; the int returned by SaveCustomConfig is ignored. The date check
        /// runs over every row before anything is written, so one bad Next Run value blocks all job
        /// saves. Empty Next Run cells pass the check.
        /// </summary>
        private async void GenericSaveChangesButton_Click(object sender, EventArgs e)
        {
            SaveCustomConfig();
            if (dataGridView1.Rows.Count > 0)
            {
                if (dataGridView1.Rows.Cast<DataGridViewRow>().Any(r => r.Cells[1].Value != null && !r.Cells[1].Value.ToString().ValidFormatForDate()))
                {
                    MessageBox.Show("Cannot able to save data. Some data format is not valid for next run date.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                var service = new DataManager();

                foreach (DataGridViewRow r in dataGridView1.Rows)
                {
                    // Skips rows with no Job Name: the new-row placeholder (a null cell) and rows
                    // whose name is empty text.
                    if (r.Cells[0]?.Value == null)
                    {
                        continue;
                    }

                    if (string.IsNullOrEmpty(r.Cells[0]?.Value?.ToString()))
                    {
                        continue;
                    }

                    // Rows typed in by the user have no Tag, so their Id is 0 and they are
                    // inserted; the row then keeps the job with its new Id, so a later save
                    // updates it. A blank Next Run becomes this time tomorrow.
                    var model = new ReportJob
                    {
                        Id = ((ReportJob) r.Tag)?.Id ?? 0,
                        TaskName = CommonDataAccessHelper.TaskName(JobType.GenericReport),
                        FileName = r.Cells[0]?.Value?.ToString(),
                        NextRunDatetime = r.Cells[1].Value != null ? Convert.ToDateTime(r.Cells[1].Value) : DateTime.Now.AddDays(1),
                        ApiEndpoint = string.Empty,
                        OutputPath = r.Cells[2]?.Value?.ToString()
                    };

                    try
                    {
                        // A positive Id means the job is already stored and is updated in place.
                        if (model.Id > 0)
                        {
                            // On an SqlException the loop stops. Rows already inserted or updated
                            // earlier in the loop stay saved, and later rows are not attempted.
                            await service.UpdateJobAsync(model);
                        }
                        else
                        {
                            // InsertJobAsync returns the new Id. Storing it on the model and the
                            // row's Tag makes the next save take the update branch for this row.
                            model.Id = await service.InsertJobAsync(model);
                            r.Tag = model;
                        }
                    }
                    catch (SqlException se)
                    {
                        MessageBox.Show("An error occured while processing the request.\n" + se.Message, "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                MessageBox.Show("Jobs successfully saved.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Runs the selected job now, after checking that its Next Run cell holds a valid date. The
        /// new-row placeholder is ignored. While the job runs, the button is disabled and shows
        /// "Working...". Because the catch swallows any exception, the button text and state are
        /// restored whether the run succeeds or fails.
        /// </summary>
        private async void GenericReportingManualRunButton_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentRow == null || dataGridView1.CurrentRow.IsNewRow)
            {
                return;
            }

            var r = dataGridView1.CurrentRow;
            if (!Convert.ToString(r.Cells[1].Value).ValidFormatForDate())
            {
                MessageBox.Show("Next run date value is not a valid date format.", "Error Data Format", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Id and TaskName come from the loaded job (a row typed in and not saved yet has
            // none). Name, next run and output path come from the current cells, so unsaved grid
            // edits apply to this run.
            var job = (ReportJob)dataGridView1.CurrentRow.Tag;
            var model = new ReportJob
            {
                Id = job?.Id ?? 0,
                TaskName = job?.TaskName,
                FileName = r.Cells[0].Value?.ToString(),
                NextRunDatetime = Convert.ToDateTime(r.Cells[1].Value.ToString()),
                ApiEndpoint = "",
                OutputPath = r.Cells[2].Value?.ToString()
            };

            if (MessageBox.Show("Are you sure do you want manually run " + model.FileName + "?", "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            GenericReportingManualRunButton.Text = "Working...";
            GenericReportingManualRunButton.Enabled = false;

            // Both settings objects come from storage, so FTP or endpoint edits on this form apply
            // to the run only after Save Changes.
            var generalConfig = CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.General);
            var genericConfig = CommonDataAccessHelper.GetConfig<GenericReportCustomConfig>(CustomConfigurationType.GenericReporting);
            var processor = new JobProcessor(generalConfig, genericConfig);
            try
            {
                await processor.ProcessAsync(model, true);
                MessageBox.Show("Done executing job.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception)
            {
                MessageBox.Show("An error occured while executing the request.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            GenericReportingManualRunButton.Text = "Manual Run";
            GenericReportingManualRunButton.Enabled = true;
        }

        /// <summary>
        /// Tests the connection with the trimmed text box values as typed, so it works before
        /// saving. The call runs synchronously, so the form does not respond until TestConnection
        /// returns.
        /// </summary>
        private void TestFtpButton_Click(object sender, EventArgs e)
        {
            var ftp = new FtpHelper(FtpHostTextbox.Text.Trim(), FtpPortTextbox.Text.Trim(), FtpUsernameTextbox.Text.Trim(), FtpPasswordTextbox.Text.Trim(), false, "", false);
            var isSuccess = ftp.TestConnection(FtpPathTextbox.Text.Trim());
            if (isSuccess)
            {
                MessageBox.Show("Ftp account is successfully connected.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("An error occured while connecting to Ftp Account.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Serializes the current inputs and adds a new GenericReporting config when none is
        /// stored, otherwise replaces the stored one. The helper's int result is passed through
        /// unchanged.
        /// </summary>
        private int SaveCustomConfig()
        {
            var customConfig = CommonDataAccessHelper.GetConfig<GenericReportCustomConfig>(CustomConfigurationType.GenericReporting);
            string json = JsonConvert.SerializeObject(GetCustomConfigFromUI());

            if (customConfig == null)
            {
                return CommonDataAccessHelper.AddConfig(CustomConfigurationType.GenericReporting, json);
            }
            return CommonDataAccessHelper.UpdateConfig(CustomConfigurationType.GenericReporting, json);
        }

        /// <summary>
        /// The nested "Ftp = { ... }" initializer sets properties on the Ftp object that
        /// GenericReportCustomConfig already holds after construction; it does not create a new
        /// one. It therefore needs Ftp to be non-null once the constructor has run.
        /// </summary>
        private GenericReportCustomConfig GetCustomConfigFromUI()
        {
            return new GenericReportCustomConfig()
            {
                Ftp =
                {
                    Host = FtpHostTextbox.Text.Trim(),
                    Port = FtpPortTextbox.Text.Trim(),
                    Username = FtpUsernameTextbox.Text.Trim(),
                    Password = FtpPasswordTextbox.Text.Trim(),
                    FtpPath = FtpPathTextbox.Text.Trim()
                },
                SendEmailNotification = SendEmailNotificationCheckbox.Checked,
                UploadToFtp = UploadToFtpCheckbox.Checked,
                BaseUri = BaseUriTextbox.Text.Trim()
            };
        }

        /// <summary>
        /// When no config is stored, the inputs keep the defaults set in the designer, including
        /// both checkboxes checked.
        /// </summary>
        private void DisplayCustomConfigToUI()
        {
            var customConfig = CommonDataAccessHelper.GetConfig<GenericReportCustomConfig>(CustomConfigurationType.GenericReporting);
            if (customConfig == null)
            {
                return;
            }

            FtpHostTextbox.Text = customConfig.Ftp.Host;
            FtpPortTextbox.Text = customConfig.Ftp.Port;
            FtpUsernameTextbox.Text = customConfig.Ftp.Username;
            FtpPasswordTextbox.Text = customConfig.Ftp.Password;
            FtpPathTextbox.Text = customConfig.Ftp.FtpPath;
            SendEmailNotificationCheckbox.Checked = customConfig.SendEmailNotification ? true : false;
            UploadToFtpCheckbox.Checked = customConfig.UploadToFtp ? true : false;
            BaseUriTextbox.Text = customConfig.BaseUri;
        }

        /// <summary>
        /// Checks the API by asking RemoteCaller for an access token, using the stored settings
        /// rather than the Base Uri text box. A null or empty token shows an error box. An
        /// exception is only logged and shows no message. The button is restored in every case.
        /// </summary>
        private async void TestApiButton_Click(object sender, EventArgs e)
        {
            TestApiButton.Text = "Working...";
            TestApiButton.Enabled = false;
            var generalConfig = CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.General);
            var genericConfig = CommonDataAccessHelper.GetConfig<GenericReportCustomConfig>(CustomConfigurationType.GenericReporting);
            var caller = new RemoteCaller(generalConfig, genericConfig);
            try
            {
                var accessToken = await caller.Authenticate();
                if (!string.IsNullOrEmpty(accessToken))
                {
                    MessageBox.Show("Successfully established connection to API.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("An error occurred while establishing connection to API.\nPlease check API configuration settings.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception exception)
            {
                _logger?.Error(exception);
            }
            TestApiButton.Text = "Test";
            TestApiButton.Enabled = true;
        }
    }
}
