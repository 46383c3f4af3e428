/*
 * Edits the sale-upstream service's connection settings and its list of query-file jobs, runs a
 * chosen job on demand, and shows whether the Windows service is installed and running. On load,
 * the stored settings fill the text boxes. The grid is then filled from stored jobs or, when none
 * are stored, from the .sql files of the query folder, and the service status is read. Each grid
 * row keeps its DataSyncModel in Tag, which Save, Delete and Manual Run read back. Save writes the
 * settings first and then every row, inserting or updating each job by its Id.
 */
using log4net;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Windows.Forms;

namespace CalbeTec.Sales
{
    /// <summary>
    /// Auto sync upstream (sales) screen: the sale-upstream service's settings
    /// (SaleUpstreamSyncConfigModel under SaleUpstream) and its jobs, one per query file.
    /// Grid columns by index, as on Upstream: 0 Selected, 1 Sequence, 2 Filename, 3 Path.
    /// </summary>
    public class SaleUpstream : Form
    {
        /// <summary>
        /// Matched case-sensitively against the installed service names by
        /// WinServiceHealthStatusCheck.
        /// </summary>
        private const string SaleUpstreamWinServiceName = "ZaltaLinSaleUpstreamWinService";
        private readonly ILog _logger = LogManager.GetLogger(typeof(SaleUpstream));
        private readonly DataGridView SaleUpstreamGridView = new DataGridView();
        private readonly FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
        /// <summary>
        /// The status label starts salmon and turns green only when the service is found running.
        /// </summary>
        private readonly Label QueriesFilePathLabel = new Label(), SaleUpstreamServiceStatusLabel = new Label();
        private readonly TextBox BaseUriTextbox = new TextBox(), ApiKeyTextbox = new TextBox();
        private readonly Button SaleUpstreamManualRunButton = new Button();

        public SaleUpstream()
        {
            Text = "Auto Sync Upstream";
            ClientSize = new Size(900, 560);

            Controls.Add(new Label { Text = "Base Uri", Location = new Point(10, 14), Width = 120 });
            BaseUriTextbox.SetBounds(140, 10, 400, 22);
            Controls.Add(new Label { Text = "Api Key", Location = new Point(10, 42), Width = 120 });
            ApiKeyTextbox.SetBounds(140, 38, 400, 22);
            Controls.Add(new Label { Text = "Queries File Path", Location = new Point(10, 70), Width = 120 });
            // Btn already adds the button to Controls, so it is left out of the AddRange below.
            var browse = Btn("...", QueryPathButton_Click, 140, 66, 30);
            QueriesFilePathLabel.SetBounds(180, 70, 700, 20);
            QueriesFilePathLabel.BorderStyle = BorderStyle.FixedSingle;
            Controls.AddRange(new Control[] { BaseUriTextbox, ApiKeyTextbox, QueriesFilePathLabel });

            SaleUpstreamGridView.SetBounds(10, 100, 870, 300);
            SaleUpstreamGridView.AllowUserToAddRows = false;
            SaleUpstreamGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // Only Selected and Sequence are editable; Save reads them back from cells 0 and 1.
            SaleUpstreamGridView.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = "Selected" });
            SaleUpstreamGridView.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Sequence" });
            SaleUpstreamGridView.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Filename", ReadOnly = true });
            SaleUpstreamGridView.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "File path", ReadOnly = true });
            Controls.Add(SaleUpstreamGridView);

            Btn("Delete", DeleteJobButton_Click, 10, 410, 130);
            Btn("Reset Jobs", ResetJobsButton_Click, 150, 410, 130);
            Btn("View Failed Jobs", ViewFailedJobsButton_Click, 290, 410, 130);
            Btn("Reload List", (s, e) => LoadSaleUpstreamJobsToGridview(), 430, 410, 130);
            Btn("Save Changes", SaveChangesButton_Click, 10, 450, 130);
            SaleUpstreamManualRunButton.Text = "Manual Run";
            SaleUpstreamManualRunButton.SetBounds(150, 450, 130, 30);
            SaleUpstreamManualRunButton.Click += ManualRunButton_Click;
            Controls.Add(SaleUpstreamManualRunButton);
            SaleUpstreamServiceStatusLabel.SetBounds(10, 500, 500, 20);
            SaleUpstreamServiceStatusLabel.BackColor = Color.Salmon;
            Controls.Add(SaleUpstreamServiceStatusLabel);

            Load += SaleUpstream_Load;
        }

        /// <summary>
        /// Creates a 30-pixel-high button at the given spot, wires its click, adds it to the form
        /// and returns it for callers that need it.
        /// </summary>
        private Button Btn(string caption, EventHandler click, int x, int y, int width)
        {
            var button = new Button { Text = caption };
            button.SetBounds(x, y, width, 30);
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        private void SaleUpstream_Load(object sender, EventArgs e)
        {
            try
            {
                // A null config leaves the three boxes empty; any exception is only logged so the
                // grid and the status still load.
                var config = CommonDataAccessHelper.GetConfig<SaleUpstreamSyncConfigModel>(CustomConfigurationType.SaleUpstream);
                if (config != null)
                {
                    BaseUriTextbox.Text = config.BaseUri;
                    ApiKeyTextbox.Text = config.ApiKey;
                    QueriesFilePathLabel.Text = config.QueriesFilePath;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error loading the sale upstream settings", ex);
            }
            // Runs after the path label is set, because the file fallback in the grid load reads
            // that label.
            LoadSaleUpstreamJobsToGridview();
            WinServiceHealthStatusCheck(SaleUpstreamWinServiceName);
        }

        private void QueryPathButton_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() != DialogResult.OK) return;
            QueriesFilePathLabel.Text = folderBrowserDialog1.SelectedPath;
            LoadSaleUpstreamJobsToGridview();
        }

        private void LoadSaleUpstreamJobsToGridview()
        {
            // Rows are cleared up front, so a failed or empty load leaves an empty grid rather
            // than stale rows.
            SaleUpstreamGridView.Rows.Clear();

            // Stored jobs win; the query files are offered only while none is stored.
            List<DataSyncModel> jobs = null;
            try
            {
                // A failed read is logged and treated like no stored jobs, which lets the file
                // fallback below run.
                jobs = CommonDataAccessHelper.GetSaleUpstreamJobs(false);
            }
            catch (Exception ex)
            {
                _logger.Error("Error loading the sale upstream jobs", ex);
            }
            if ((jobs == null || jobs.Count <= 0) && Directory.Exists(QueriesFilePathLabel.Text))
            {
                // Sequences follow file enumeration order from 1, so three files get 1, 2 and 3.
                // These models are not given an Id here, and Save inserts a job whose Id is not
                // above zero.
                int sequence = 0;
                jobs = Directory.EnumerateFiles(QueriesFilePathLabel.Text, "*.sql").Select(file => new DataSyncModel
                {
                    IsSelected = true,
                    Filename = Path.GetFileName(file),
                    Path = file,
                    NextRunDate = DateTime.Now,
                    Format = "sql",
                    Sequence = ++sequence
                }).ToList();
            }
            // Null here means nothing is stored and the folder does not exist; an empty list
            // simply adds no rows.
            if (jobs == null) return;

            foreach (var job in jobs)
            {
                int index = SaleUpstreamGridView.Rows.Add(job.IsSelected, job.Sequence, job.Filename, job.Path);
                // The model rides in Tag so that later handlers get the full job, including fields
                // the grid does not show.
                SaleUpstreamGridView.Rows[index].Tag = job;
            }
        }

        private void SaveChangesButton_Click(object sender, EventArgs e)
        {
            // The settings need a query folder, so nothing is written without one.
            if (string.IsNullOrEmpty(QueriesFilePathLabel.Text))
            {
                MessageBox.Show("Please select the path of the query files.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            try
            {
                var config = new SaleUpstreamSyncConfigModel
                {
                    BaseUri = BaseUriTextbox.Text.Trim(),
                    ApiKey = ApiKeyTextbox.Text.Trim(),
                    QueriesFilePath = QueriesFilePathLabel.Text.Trim()
                };
                var json = JsonConvert.SerializeObject(config);
                // Adds the settings when none are stored and updates them otherwise; saved is then
                // overwritten by each job write below, so with one or more rows it holds the last
                // job's result.
                int saved = CommonDataAccessHelper.GetConfig<SaleUpstreamSyncConfigModel>(CustomConfigurationType.SaleUpstream) == null
                    ? CommonDataAccessHelper.AddConfig(CustomConfigurationType.SaleUpstream, json)
                    : CommonDataAccessHelper.UpdateConfig(CustomConfigurationType.SaleUpstream, json);

                foreach (DataGridViewRow row in SaleUpstreamGridView.Rows)
                {
                    var job = (DataSyncModel)row.Tag;
                    // Convert.ToBoolean turns an unset (null) cell into false.
                    job.IsSelected = Convert.ToBoolean(row.Cells[0].Value);
                    // A blank sequence cell makes Value null and a non-number fails int.Parse;
                    // both throw into the catch after earlier rows have already been written, and
                    // the generic error is shown.
                    job.Sequence = int.Parse(row.Cells[1].Value.ToString());
                    // Every saved job gets its next run set to now and its output path cleared,
                    // whether or not the row changed.
                    job.NextRunDate = DateTime.Now;
                    job.OutputPath = "";
                    saved = job.Id > 0
                        ? CommonDataAccessHelper.UpdateJob(JobType.SaleUpstream, job)
                        : CommonDataAccessHelper.InsertJob(JobType.SaleUpstream, job);
                }

                // With no rows this tests the settings write alone; on success the grid reloads
                // from storage, so newly inserted jobs come back as stored jobs.
                if (saved > 0)
                {
                    LoadSaleUpstreamJobsToGridview();
                    MessageBox.Show("Sale upstream jobs has successfully saved.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error saving sale upstream jobs", ex);
            }
            // Reached both on an exception and when the last write reported zero or fewer rows.
            MessageBox.Show("An error occured while performing the request.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private async void ManualRunButton_Click(object sender, EventArgs e)
        {
            if (SaleUpstreamGridView.CurrentRow == null)
            {
                MessageBox.Show("Please select a job to run.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // CurrentRow is the row holding the focused cell, and its Selected box is not
            // consulted here.
            var job = (DataSyncModel)SaleUpstreamGridView.CurrentRow.Tag;
            SaleUpstreamManualRunButton.Text = "Working...";
            SaleUpstreamManualRunButton.Enabled = false;
            try
            {
                // Both configs are read from storage, so edits in the text boxes take effect only
                // after Save Changes.
                var generalConfig = CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.General);
                var config = CommonDataAccessHelper.GetConfig<SaleUpstreamSyncConfigModel>(CustomConfigurationType.SaleUpstream);
                var result = await new SaleUpstreamSyncJobHelper(generalConfig, config, _logger, true, job).TriggerSaleDataSyncing();
                // Success needs every value in the result to be true; an empty result also counts
                // as success, because All is true for no items.
                MessageBox.Show(result.Values.All(v => v) ? "Sale upstream job has successfully run." : "Sale upstream job finished with errors.",
                    "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                _logger.Error("Error running sale upstream job", ex);
                MessageBox.Show("An error occured while running the sale upstream job.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Restored after both the success path and the error path, since the catch handles
            // every exception of the run.
            SaleUpstreamManualRunButton.Text = "Manual Run";
            SaleUpstreamManualRunButton.Enabled = true;
        }

        private void DeleteJobButton_Click(object sender, EventArgs e)
        {
            if (SaleUpstreamGridView.CurrentRow == null) return;
            if (MessageBox.Show("Are you sure do you want to delete this job?", "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            var job = (DataSyncModel)SaleUpstreamGridView.CurrentRow.Tag;
            // Only stored jobs (Id above zero) are deleted from the database; a file-offered row
            // just leaves the grid and reappears on the next reload while no job is stored.
            if (job != null && job.Id > 0)
            {
                CommonDataAccessHelper.DeleteJob(job.Id);
            }
            SaleUpstreamGridView.Rows.Remove(SaleUpstreamGridView.CurrentRow);
        }

        private void ResetJobsButton_Click(object sender, EventArgs e)
        {
            // The job type's name, as a string, keys this existence check, the reset and the
            // failed-job check below.
            if (!CommonDataAccessHelper.JobExist(JobType.SaleUpstream.ToString()))
            {
                MessageBox.Show("No jobs to reset.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (MessageBox.Show("Are you sure do you want to reset the jobs?", "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            CommonDataAccessHelper.ResetScheduledTask(JobType.SaleUpstream.ToString());
            // Reloaded so the grid shows the jobs as the reset left them.
            LoadSaleUpstreamJobsToGridview();
        }

        private void ViewFailedJobsButton_Click(object sender, EventArgs e)
        {
            if (!CommonDataAccessHelper.HasFailedJobs(JobType.SaleUpstream.ToString()))
            {
                MessageBox.Show("No failed jobs found.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Opened modally, so this screen waits until the failed-jobs form closes.
            new FailedChargeJobsForm { JobType = JobType.SaleUpstream, Text = "Sale Upstream Failed Jobs" }.ShowDialog();
        }

        private void WinServiceHealthStatusCheck(string serviceName)
        {
            try
            {
                // Enumerates all installed services; a name missing from that list shows Not
                // Installed.
                var service = ServiceController.GetServices().FirstOrDefault(c => c.ServiceName.Equals(serviceName));
                if (service == null)
                {
                    SaleUpstreamServiceStatusLabel.Text = serviceName + " Status: Not Installed";
                }
                else if (service.Status == ServiceControllerStatus.Running)
                {
                    SaleUpstreamServiceStatusLabel.Text = serviceName + " Status: Running";
                    SaleUpstreamServiceStatusLabel.BackColor = Color.Green;
                }
                else
                {
                    // Any state other than Running, such as Stopped or Paused, keeps the salmon
                    // colour.
                    SaleUpstreamServiceStatusLabel.Text = serviceName + " Status: Not Running";
                }
            }
            catch (Exception ex)
            {
                // A failure while reading the services is shown as Unknown and logged, not raised.
                SaleUpstreamServiceStatusLabel.Text = serviceName + " Status: Unknown";
                _logger.Error("Error checking health check of win services", ex);
            }
        }
    }
}
