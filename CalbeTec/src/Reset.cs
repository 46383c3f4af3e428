/*
 * Manages Reset jobs: it lists jobs in a grid, saves edits and the query folder, deletes scheduled
 * jobs, shows failed jobs, runs one job by hand and reports the Windows service state. Jobs come
 * from the database first and from the chosen folder's .sql files only when the database has none.
 * Each grid row keeps its CustomerResetModel in Tag: loading fills it, and both saving and manual
 * runs read it back. On load, the saved folder path must be shown before the grid fills, because
 * the folder fallback reads the path from the label.
 */
using ZaltaLin.Service.Helper;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Extensions;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Windows.Forms;

namespace CalbeTec
{
    public partial class Reset : Form
    {
        /// <summary>
        /// Used by the manual-run and service-check error paths.
        /// </summary>
        private log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Reset));
        public Reset()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The database list still wins over the folder, so a newly chosen folder shows in the grid
        /// only while no reset jobs are stored.
        /// </summary>
        private void ResetPictureBox_Click(object sender, EventArgs e)
        {
            // A cancelled dialog keeps the label and the grid as they are.
            if (folderBrowserDialog1.ShowDialog() != DialogResult.OK) { return; }
            CustomerResetSourceLabel.Text = folderBrowserDialog1.SelectedPath;
            LoadCustomerResetDataToGridview();
        }

        /// <summary>
        /// Rebuilds the grid from scratch: database jobs first, then the label's folder as a
        /// fallback when the database gives null or an empty list.
        /// </summary>
        private void LoadCustomerResetDataToGridview()
        {
            List<CustomerResetModel> resets = GetCustomerResetFromDB();

            if (resets == null || resets.Count <= 0)
            {
                resets = GetCustomerResetFromFile();
            }

            // Clearing comes before the empty check, so when neither source has jobs the grid ends
            // up empty rather than keeping stale rows.
            CustomerResetDatagridview.Rows.Clear();

            if (resets == null || resets.Count <= 0) { return; }

            int count = 0;
            foreach (CustomerResetModel reset in resets)
            {
                CustomerResetDatagridview.Rows.Add(
                    reset.Filename,
                    reset.NextRunDate.CustomStringToDate(),
                    reset.Path
                );

                // Rows are cleared and then appended in order, and AllowUserToAddRows is off, so
                // the running count is the index of the row just added.
                CustomerResetDatagridview.Rows[count].Tag = reset;
                count++;
            }
        }

        private List<CustomerResetModel> GetCustomerResetFromDB() 
        {
            return CommonDataAccessHelper.GetCustomerResetJobs(false);
        }

        /// <summary>
        /// Returns null when the label's path is not an existing folder, and an empty list when the
        /// folder has no .sql files; the loader treats both as "no jobs".
        /// </summary>
        private List<CustomerResetModel> GetCustomerResetFromFile()
        {
            List<CustomerResetModel> resets = null;

            string queriesSourcePath = CustomerResetSourceLabel.Text.Trim();
            if (Directory.Exists(queriesSourcePath))
            {
                resets = new List<CustomerResetModel>();
                // Only .sql files directly in the folder are listed, not subfolders. A path that
                // no longer exists lists nothing.
                var files = Directory.EnumerateFiles(queriesSourcePath, "*.sql");
                foreach (string file in files)
                {
                    // Id is not set here, so SaveCustomerResetJobs inserts these rows through its
                    // Id > 0 test instead of updating them.
                    resets.Add(new CustomerResetModel
                    {
                        Filename = Path.GetFileName(file),
                        Path = file,
                        NextRunDate = DateTime.Today,
                        Format = "csv",
                        OutputPath = ""
                    });
                }
            }

            return resets;
        }

        /// <summary>
        /// Only four job types are matched here; any other type keeps hasJobs false and ends at the
        /// "No failed jobs" message.
        /// </summary>
        private void OpenFailedJobsForm(JobType jobType) 
        {
            string title = "";
            bool hasJobs = false;

            switch (jobType)
            {
                case JobType.Charge:
                    title = "Charge";
                    hasJobs = CommonDataAccessHelper.HasFailedJobs(JobType.Charge.ToString());
                    break;
                case JobType.Reset:
                    title = "Reset";
                    hasJobs = CommonDataAccessHelper.HasFailedJobs(JobType.Reset.ToString());
                    break;
                case JobType.Import:
                    title = "Import";
                    hasJobs = CommonDataAccessHelper.HasFailedJobs(JobType.Import.ToString());
                    break;
                case JobType.DataSync:
                    title = "Data Sync";
                    hasJobs = CommonDataAccessHelper.HasFailedJobs(JobType.DataSync.ToString());
                    break;
            }

            if (!hasJobs)
            {
                MessageBox.Show("No failed jobs recorded.", 
                    "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // JobType and the title are set before ShowDialog, and the call blocks until that form
            // closes.
            FailedChargeJobsForm form = new FailedChargeJobsForm();
            form.JobType = jobType;
            form.Text = title + " Failed Jobs";
            form.ShowDialog();
        }

        /// <summary>
        /// Deletes every scheduled job of one type after two gates: at least one job must exist,
        /// and the user must answer Yes; answering No returns without a message.
        /// </summary>
        private void ResetJobs(JobType jobType) 
        {
            if(!CommonDataAccessHelper.JobExist(jobType.ToString()))
            {
                MessageBox.Show("No jobs has been found.",
                    "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);

                return;
            }

            DialogResult dialogResult = MessageBox.Show("Are you sure do you want to delete existing jobs?\nDeleted jobs cannot be recovered.",
                "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            if(dialogResult == DialogResult.Yes)
            {
                int result = CommonDataAccessHelper.ResetScheduledTask(jobType.ToString());
                if(result > 0)
                {
                    MessageBox.Show("Jobs is successfully deleted.\nReloading jobs script defined on query source.",
                        "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    // Only the Reset type reloads this grid; deleting other types leaves the grid
                    // as it is.
                    if (jobType == JobType.Reset)
                    {
                        LoadCustomerResetDataToGridview();
                    }
                }
                else
                {
                    MessageBox.Show("An error occured while processing the action.",
                        "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return;
                }
            }
        }

        /// <summary>
        /// Writes every grid row back as a Reset job, updating rows with a stored Id and inserting
        /// the rest, and returns 0 unless every row was written.
        /// </summary>
        private int SaveCustomerResetJobs() 
        {
            int result = 0;

            if (CustomerResetDatagridview.Rows.Count < 0)
            {
                return 0;
            }

            foreach (DataGridViewRow row in CustomerResetDatagridview.Rows)
            {
                // The Tag comes from LoadCustomerResetDataToGridview, so rows must have been
                // loaded by it before saving.
                CustomerResetModel reset = (CustomerResetModel)row.Tag;
                reset.Filename = row.Cells[0].Value.ToString();
                reset.Path = row.Cells[2].Value.ToString();
                // The caller has checked that every Next Run Date parses.
                reset.NextRunDate = Convert.ToDateTime(row.Cells[1].Value.ToString());
                reset.OutputPath = "";
                // OutputPath and Sequence are overwritten with fixed values on every save,
                // whatever the loaded model held.
                reset.Sequence = 1;

                if (reset.Id > 0)
                {
                    // result counts the rows written, so the caller sees success only if every row
                    // was saved.
                    result += CommonDataAccessHelper.UpdateJob(JobType.Reset, reset);
                }
                else
                {
                    result += CommonDataAccessHelper.InsertJob(JobType.Reset, reset);
                }
            }

            // With 3 rows and 3 writes returning 1 each, result is 3 and is returned; if one write
            // returns 0, result is 2 and the method returns 0. An empty grid gives 0 == 0, which
            // also returns 0.
            return result == CustomerResetDatagridview.Rows.Count ? result : 0;
        }

        /// <summary>
        /// Inserts the Reset configuration if none is stored yet, otherwise overwrites it; in both
        /// cases the JSON holds only the folder path from the label.
        /// </summary>
        private int SaveResetConfig()
        {
            CustomerResetCustomConfigModel resetConfig = CommonDataAccessHelper.GetConfig<CustomerResetCustomConfigModel>(CustomConfigurationType.Reset);
            string resetConfigJsonString = Newtonsoft.Json.JsonConvert.SerializeObject(GetResetConfigFromUI());

            if (resetConfig == null)
            {
                return CommonDataAccessHelper.AddConfig(CustomConfigurationType.Reset, resetConfigJsonString);
            }

            return CommonDataAccessHelper.UpdateConfig(CustomConfigurationType.Reset, resetConfigJsonString);
        }

        private CustomerResetCustomConfigModel GetResetConfigFromUI()
        {
            return new CustomerResetCustomConfigModel
            {
                QueriesSourcePath = CustomerResetSourceLabel.Text.Trim()
            };
        }

        private GeneralCustomConfigurationModel GetGeneralSettings()
        {
            return CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.GeneralConfiguration);
        }

        /// <summary>
        /// Picks the job type from the clicking button's Name; a name outside the switch does
        /// nothing. On this form the button is named ViewResetFailedJobsButton, so the Reset case
        /// runs.
        /// </summary>
        private void ViewResetFailedJobsButton_Click(object sender, EventArgs e)
        {
            string controlName = ((Button)sender).Name;

            switch (controlName)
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
                case "DownstreamViewFailedJobs":
                    OpenFailedJobsForm(JobType.DownstreamSync);
                    break;
            }
        }

        /// <summary>
        /// Same name-based dispatch as the failed-jobs handler; this form's button name selects
        /// JobType.Reset.
        /// </summary>
        private void CustomerResetJobsButton_Click(object sender, EventArgs e)
        {
            string controlName = ((Button)sender).Name;

            switch (controlName)
            {
                case "ResetExistingChargeReportJobsButton":
                    ResetJobs(JobType.Charge);
                    break;
                case "CustomerResetJobsButton":
                    ResetJobs(JobType.Reset);
                    break;
                case "CustomerImportResetJobsButton":
                    ResetJobs(JobType.Import);
                    break;
                case "DataPortalResetJobsButton":
                    ResetJobs(JobType.DataSync);
                    break;
                case "DownstreamResetButton":
                    ResetJobs(JobType.DownstreamSync);
                    break;
            }
        }

        private void CustomerResetReloadListButton_Click(object sender, EventArgs e)
        {
            LoadCustomerResetDataToGridview();
        }

        /// <summary>
        /// Saving needs a chosen folder and a parseable Next Run Date in every row; either failure
        /// stops before anything is written.
        /// </summary>
        private void CustomerResetSaveChangesButton_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(CustomerResetSourceLabel.Text))
            {
                MessageBox.Show("Please select the source path of the query files.",
                    "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;
            }

            if (!ChageReport.ValidNextRunDateOnGridCells(CustomerResetDatagridview, 1))
            {
                MessageBox.Show("Cannot able to save data. Some data format is not valid for next run date.",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return;
            }

            int resetJobsResult = SaveCustomerResetJobs();

            // The && short-circuits, so the folder configuration is saved only after every job row
            // was saved.
            if (resetJobsResult > 0 && SaveResetConfig() > 0)
            {
                // Reloading picks up the stored Ids, so a second save updates the rows just
                // inserted rather than inserting them again.
                LoadCustomerResetDataToGridview();

                MessageBox.Show("Job configuration is successfully saved!",
                    "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("An error has occured while performing the action.",
                    "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs the selected row's job now, after checking its date and asking for confirmation,
        /// and keeps the button disabled while it runs.
        /// </summary>
        private void CustomerResetManualRunButton_Click(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            string controlName = button.Name;
            // For a button name that is not matched, this placeholder grid has no current row, so
            // the handler stops at the "Select a record" message.
            DataGridView datagridview = new DataGridView();
            string jobTypeText = "";
            bool isSuccess = false;
            string buttonOriginalText = button.Text;

            if (controlName == "CustomerResetManualRunButton")
            {
                datagridview = CustomerResetDatagridview;
                jobTypeText = "Reset";
            }

            if (datagridview.CurrentRow == null || datagridview.CurrentRow.Index < 0)
            {
                MessageBox.Show("Select a record to execute.",
                    "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);

                return;
            }

            // The date is taken from the grid cell as typed, not from the Tag's model.
            string endDate = Convert.ToString(datagridview.CurrentRow.Cells[1].Value);
            if (jobTypeText.Equals("Charge") || jobTypeText.Equals("Reset") || jobTypeText.Equals("Import"))
            {
                if (!endDate.ValidFormatForDate())
                {
                    MessageBox.Show("Next run date value is not a valid date format.",
                        "Error Data Format", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return;
                }
            }

            string fileName = "";
            // Neither of these names is this form's button, so here the filename always comes from
            // column 0.
            if (controlName.Equals("DataPortalManualRunButton") || controlName.Equals("ManualRunDownstreamButton"))
            {
                fileName = datagridview.CurrentRow.Cells[2].Value.ToString();
            }
            else { fileName = datagridview.CurrentRow.Cells[0].Value.ToString(); }

            string confirmMessage = "Are you sure do you want to manually run the " + jobTypeText + " job?\n" +
                "Filename: " + fileName + "\n" +
                "End Date: " + endDate;

            if (jobTypeText.Equals("Data Syncing"))
            {
                confirmMessage = "Are you sure do you want to manually run the " + jobTypeText + " job?\n" +
                "Filename: " + fileName;
            }

            DialogResult confirmResult = MessageBox.Show(confirmMessage,
                "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            // The dialog offers only Yes and No, so any answer other than No goes on to run the
            // job.
            if (confirmResult == DialogResult.No) { return; }

            try
            {
                GeneralCustomConfigurationModel generalConfig = GetGeneralSettings();
                

                button.Text = "Working...";
                button.Enabled = false;
                if (controlName == "CustomerResetManualRunButton")
                {
                    CustomerResetModel currentReset = (CustomerResetModel)datagridview.CurrentRow.Tag;
                    // This changes the in-memory model in Tag even though nothing is saved, so a
                    // later Save Changes writes the same date anyway.
                    currentReset.NextRunDate = Convert.ToDateTime(endDate);
                    CustomerResetCustomConfigModel resetConfig = CommonDataAccessHelper.GetConfig<CustomerResetCustomConfigModel>(CustomConfigurationType.Reset);
                    // Reset configuration is read again from the store, so a folder path changed
                    // on screen but not saved is not used here.
                    ResetJobHelper resetJobHelper = new ResetJobHelper(generalConfig, resetConfig, null);
                    isSuccess = resetJobHelper.TriggerCustomerResetJob(true, currentReset);
                }

                if (isSuccess)
                {
                    MessageBox.Show(jobTypeText + " is successfully executed.",
                        "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("Failed to execute the " + jobTypeText + " script, Please check the query if the details are correct.",
                        "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error on executing " + jobTypeText + " job manually", ex);
                MessageBox.Show("An error occured while processing the request.",
                    "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Restoring after the try/catch means the button is re-enabled after success, failure
            // or an exception; the earlier returns come before the button was changed.
            button.Text = buttonOriginalText;
            button.Enabled = true;
        }

        /// <summary>
        /// Order matters: the label must hold the saved folder before the grid loads, since the
        /// folder fallback reads it.
        /// </summary>
        private void Reset_Load(object sender, EventArgs e)
        {
            DisplayCustomerResetConfigToUI();
            LoadCustomerResetDataToGridview();

            WinServiceHealthStatusCheck(Globals.ResetWinServiceName);
        }

        private void DisplayCustomerResetConfigToUI()
        {
            CustomerResetCustomConfigModel config = CommonDataAccessHelper.GetConfig<CustomerResetCustomConfigModel>(CustomConfigurationType.Reset);

            if (config == null) { return; }

            CustomerResetSourceLabel.Text = config.QueriesSourcePath;
        }

        /// <summary>
        /// Updates the status label for one Windows service; Load ignores the returned bool, which
        /// is false on every path.
        /// </summary>
        private bool WinServiceHealthStatusCheck(string serviceName)
        {
            string serviceRunningText = serviceName + " Status: Running";
            string serviceNotRunningText = serviceName + " Status: Not Running";
            string serviceNotInstalledText = serviceName + " Status: Not Installed";

            try
            {
                // The name comparison uses Equals and is case-sensitive, so a name differing only
                // in case reports "Not Installed".
                ServiceController sc = ServiceController.GetServices()
                                 .FirstOrDefault(c => c.ServiceName.Equals(serviceName));

                if (sc != null)
                {
                    if (sc.Status == ServiceControllerStatus.Running)
                    {
                        ResetServiceStatusLabel.Text = serviceRunningText;
                        ResetServiceStatusLabel.BackColor = System.Drawing.Color.Green;
                    }
                    else
                    {
                        // Only the Running case changes the colour; other states and "Not
                        // Installed" keep the label's current colour, Salmon from the designer on
                        // first load.
                        ResetServiceStatusLabel.Text = serviceNotRunningText;
                    }
                }
                else
                {
                    ResetServiceStatusLabel.Text = serviceNotInstalledText;
                }

                return false;

            }
            catch (Exception ex)
            {
                // An error while listing services shows "Unknown" rather than failing the form
                // load.
                ResetServiceStatusLabel.Text = serviceName + " Status: Unknown";
                _logger.Error("Error checking health check of win services", ex);
                return false;
            }
        }
    }
}
