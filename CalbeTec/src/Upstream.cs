/*
 * Lets an operator manage the data-sync upstream jobs, one grid row per job, with each row's Tag
 * holding the DataSyncModel that later handlers read back. On load, the saved query-folder path
 * goes into the label. The grid is then filled from stored jobs, or from the .sql files in that
 * folder when none are stored, and the status of the upstream Windows service is shown. Buttons
 * act on the current row: delete it, run it once, or migrate its table, either by file or within a
 * date range picked in a small dialog. Saving writes the folder path as JSON config and then each
 * row as an inserted or updated job, and resetting removes stored jobs and rebuilds the grid.
 */
using log4net;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Extensions;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Windows.Forms;

namespace CalbeTec
{
    public partial class Upstream : Form
    {
        /// <summary>
        /// Logger used for errors caught by the handlers and handed to the migration and sync
        /// helpers they create.
        /// </summary>
        ILog _logger = LogManager.GetLogger(typeof(Upstream));

        /// <summary>
        /// The constructor only builds the controls; data is loaded later by the Load event in
        /// Upstream_Load.
        /// </summary>
        public Upstream()
        {
            InitializeComponent();

        }

        private void QueryPathPictureBox_Click(object sender, EventArgs e)
        {
            // On Cancel the label and the grid stay as they are.
            if (folderBrowserDialog1.ShowDialog() != DialogResult.OK) return;
            DataSyncQueriesPathLabel.Text = folderBrowserDialog1.SelectedPath;

            // Stored jobs take precedence over files, so a newly chosen folder changes the grid
            // only when the database holds no data-sync jobs.
            LoadDataPortalQueryFilesToGridview();

        }

        private void DataPortalViewFailedJobsButton_Click(object sender, EventArgs e)
        {
            // The handler dispatches on the clicking button's Name rather than its reference, so
            // renaming a button in the designer changes which case runs, or makes none match and
            // the click does nothing.
            string senderButtonName = ((Button)sender).Name;

            switch (senderButtonName) {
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
                    OpenFailedJobsForm(JobType.DataSyncing);
                    break;
                case "DownstreamViewFailedJobs":
                    OpenFailedJobsForm(JobType.Downstream);
                    break;
            }
        }

        private void DeleteJobButton_Click(object sender, EventArgs e)
        {
            // With no rows or no current row nothing happens and no confirmation is asked.
            if (DataPortalGridView.Rows.Count > 0)
            {
                if (DataPortalGridView.CurrentRow != null) 
                { 
                    DialogResult confirmDelete = MessageBox.Show("Are you sure do you want to delete this job?", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    if (confirmDelete == DialogResult.Yes)
                    {
                        // Rows built from .sql files and never saved have no Id set, so only their
                        // grid row is removed; rows with a positive Id are also deleted in the
                        // database.
                        var jobTag = ((DataSyncModel)DataPortalGridView.CurrentRow.Tag);

                        if (jobTag != null)
                        {
                            if (jobTag.Id > 0)
                            {
                                CommonDataAccessHelper.DeleteJob(jobTag.Id);
                            }
                        }

                        // The row leaves the grid even when no database delete was made, so an
                        // unsaved file row vanishes only until the grid is reloaded.
                        DataPortalGridView.Rows.Remove(DataPortalGridView.CurrentRow);
                    }            
                }
            }
        }

        private void DataPortalResetJobsButton_Click(object sender, EventArgs e)
        {
            // As in the failed-jobs handler, the button's Name picks the JobType; on this form the
            // Reset Jobs button is named DataPortalResetJobsButton and so maps to DataSyncing.
            string senderButtonName = ((Button)sender).Name;

            switch (senderButtonName)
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
                    ResetJobs(JobType.DataSyncing);
                    break;
                case "DownstreamResetButton":
                    ResetJobs(JobType.Downstream);
                    break;
            }
        }

        private void ManualMigratebyFileButton_Click(object sender, EventArgs e)
        {
            // The question is asked before the try block, so an answer of No still reaches the
            // result messages inside it.
            DialogResult confirmMigration = MessageBox.Show("Do you want to migrate data?", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            try
            {
                bool isMigrate = false;
                // isMigrate becomes true only if the user confirmed and the migration by files
                // was started. Answering No therefore shows the failure message.
                if (confirmMigration == DialogResult.Yes)
                {
                    GeneralCustomConfigurationModel generalSettings = GetGeneralSettings();
                    DataSyncCustomConfigModel dataSyncSettings = CommonDataAccessHelper.GetConfig<DataSyncCustomConfigModel>(CustomConfigurationType.DataSyncSettings);

                    // This helper gets null in place of migration settings and the current row's
                    // model, or null when no row is current.
                    DataMigrationHelper migrationHelper = new DataMigrationHelper(null, generalSettings,dataSyncSettings, _logger, true, (DataSyncModel)DataPortalGridView.CurrentRow?.Tag);

                    migrationHelper.FilePerformDataMigrationUsingDapperAsync();

                    isMigrate = true;


                }
                if (isMigrate)
                {
                    MessageBox.Show("Migrated data is successfully executed.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("Failed to Migrate Something went wrong.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error on data migration", ex);
                MessageBox.Show("An error occured while processing the request.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Follows the same steps as MigrateDataButton_Click: count the table's records, confirm,
        /// offer to resume from the last migrated page, then run the helper with the button
        /// disabled. This one passes empty date bounds and calls the file-based migration.
        /// </summary>
        private async void MigratebyFileButton_Click(object sender, EventArgs e)
        {
            if (DataPortalGridView.CurrentRow == null)
            {
                MessageBox.Show("Select a table to migrate.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            DataSyncModel migrationJob = (DataSyncModel)DataPortalGridView.CurrentRow.Tag;
            // Example: "Orders.sql" gives the table name "Orders". Replace removes every ".sql" in
            // the name, not only a trailing one.
            string tableName = migrationJob.Filename.Replace(".sql", "");
            // Empty start and end strings are passed as the count's date range, where the
            // date-bounded handler passes formatted dates.
            int totalRecords = await CommonDataAccessHelper.CountDataForSyncingDynamic(tableName, "", "");

            if (MessageBox.Show($"Are you sure do you want to execute data migration for {tableName} table with {totalRecords} records?", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }
            //GET LAST MIGRATION PAGE
            int lastMigratedPage = await CommonDataAccessHelper.GetLastMigratedPageNumber(tableName);
            // Resume choice: Yes keeps the stored page, No restarts at page 1, Cancel aborts. When
            // the stored value is 0 nobody is asked and 0 is passed on unchanged.
            if (lastMigratedPage > 0)
            {
                DialogResult confirmStart = MessageBox.Show($"The last migrated page record number is {lastMigratedPage}.\nWould you like to start from this point?", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (confirmStart == DialogResult.Cancel)
                {
                    return;
                }

                if (confirmStart == DialogResult.No)
                {
                    lastMigratedPage = 1;
                }
            }

            DataMigrationSettings migrationSettings = CommonDataAccessHelper.GetConfig<DataMigrationSettings>(CustomConfigurationType.DataMigration);
            // The button is disabled before the long await so a second click cannot start another
            // run; it is re-enabled after the try/catch below, whose catch turns a migration
            // exception into a message box so the lines after it still run.
            MigratebyFileButton.Enabled = false;
            MigratebyFileButton.Text = "Working...";        

            GeneralCustomConfigurationModel generalSettings = GetGeneralSettings();
            DataSyncCustomConfigModel dataSyncSettings = CommonDataAccessHelper.GetConfig<DataSyncCustomConfigModel>(CustomConfigurationType.DataSyncSettings);

            DataMigrationHelper migrationHelper = new DataMigrationHelper(migrationSettings, generalSettings, dataSyncSettings, _logger, true, migrationJob, lastMigratedPage, "", "");

            try
            {
                // The result maps labels to counts; each pair becomes one line, so a pair ("A",
                // 120) shows as "A : 120". A null result is reported as an unknown error.
                Dictionary<string, int> result = await migrationHelper.FilePerformDataMigrationUsingDapperAsync();
                StringBuilder sbResult = new StringBuilder();
                sbResult.Append("Migration Result:\n");
                if (result != null)
                {
                    foreach(var item in result)
                    {
                        sbResult.Append($"{item.Key} : {item.Value}\n");
                    }
                    MessageBox.Show(sbResult.ToString(), CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("Unknown error has occurd while perfoming migration.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            MigratebyFileButton.Enabled = true;
            MigratebyFileButton.Text = "Migrate Data file";   
        }

        /// <summary>
        /// Works like the file migration, but the record count and the migration are bounded by
        /// start and end dates, and tables named in the "Tables" app setting let the operator pick
        /// those dates first.
        /// </summary>
        private async void MigrateDataButton_Click(object sender, EventArgs e)
        {
            // The pickers are created whether or not the date dialog is shown, so their values are
            // always available below; pickers never shown keep the current date and time they get
            // on creation.
            Button okButton = new Button();
            Button cancelButton = new Button();
            DateTimePicker startpicker = new DateTimePicker();
            Form form = new Form();
            DateTimePicker endpicker = new DateTimePicker();

            if (DataPortalGridView.CurrentRow == null)
            {
                MessageBox.Show("Select a table to migrate.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            DataSyncModel migrationJob = (DataSyncModel)DataPortalGridView.CurrentRow.Tag;
            string tableName = migrationJob.Filename.Replace(".sql", "");

            // The "Tables" setting is a comma-separated list compared by exact, case-sensitive
            // match; Split does not trim, so "A, B" yields " B", which never equals "B".
            var searchTables = ConfigurationManager.AppSettings["Tables"].Split(',').ToList();

            if (searchTables.Contains(tableName))
            {
                form.Text = "SELECT DATE TO SYNC";

                startpicker.Location = new Point(20, 50);
                startpicker.Format = DateTimePickerFormat.Custom;
                startpicker.CustomFormat = "yyyy-MM-dd";
                // The defaults give a range from one month ago to today, since the end picker
                // keeps its creation-time value.
                startpicker.Value = DateTime.Now.AddMonths(-1);
                form.FormBorderStyle = FormBorderStyle.FixedDialog; 
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.Controls.Add(startpicker);

                endpicker.Location = new Point(20, 100);
                endpicker.Format = DateTimePickerFormat.Custom;
                endpicker.CustomFormat = "yyyy-MM-dd";
                form.Controls.Add(endpicker);

                form.Controls.Add(okButton);
                form.Controls.Add(cancelButton);
                okButton.Text = "OK";
                okButton.Location = new Point(200, 150);
                cancelButton.Text = "Cancel";
                // Cancel sits 10 pixels below OK: with the default button height of 23 and OK at
                // top 150, Cancel's top is 150 + 23 + 10 = 183.
                cancelButton.Location = new Point(okButton.Left, okButton.Height + okButton.Top + 10);
                // Setting DialogResult on each button makes a click close the modal form with that
                // result, so no click handlers are needed.
                okButton.DialogResult = DialogResult.OK;
                cancelButton.DialogResult = DialogResult.Cancel;

                // Closing the dialog any way other than OK stops the migration before anything is
                // counted.
                if (form.ShowDialog() != DialogResult.OK)
                {
                    MessageBox.Show("Select a datetime to migrate.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }

            // Both bounds are cut to midnight with .Date, so a day picked at any hour is sent as
            // that day at 00:00:00.000.
            int totalRecords = await CommonDataAccessHelper.CountDataForSyncingDynamic(tableName, startpicker.Value.Date.ToString("yyyy-MM-dd HH:mm:ss.fff"), endpicker.Value.Date.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            // A zero count stops here before any confirmation, whereas the file migration goes on
            // to ask even with zero records.
            if (totalRecords == 0)
            {
                MessageBox.Show($"There is  {totalRecords} records for {tableName}. Cannot proceed upstream", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (MessageBox.Show($"Are you sure do you want to execute data migration for {tableName} table with {totalRecords} records?", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            //GET LAST MIGRATION PAGE
            int lastMigratedPage = await CommonDataAccessHelper.GetLastMigratedPageNumber(tableName);
            if (lastMigratedPage > 0)
            {
                DialogResult confirmStart = MessageBox.Show($"The last migrated page record number is {lastMigratedPage}.\nWould you like to start from this point?", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (confirmStart == DialogResult.Cancel)
                {
                    return;
                }

                if (confirmStart == DialogResult.No)
                {
                    lastMigratedPage = 1;
                }
            }

            DataMigrationSettings dataMigrationSettings = CommonDataAccessHelper.GetConfig<DataMigrationSettings>(CustomConfigurationType.DataMigration);
            MigrateDataButton.Enabled = false;
            MigrateDataButton.Text = "Working...";

            var generalSettings = GetGeneralSettings();
            var dataSyncSettings = CommonDataAccessHelper.GetConfig<DataSyncCustomConfigModel>(CustomConfigurationType.DataSyncSettings);
            // The helper receives the same midnight dates, but as DateTime.ToString() in the
            // current culture's default format rather than the fixed format used for the count
            // above.
            DataMigrationHelper migrationHelper = new DataMigrationHelper(dataMigrationSettings, generalSettings, dataSyncSettings, _logger, true, migrationJob, lastMigratedPage, startpicker.Value.Date.ToString(), endpicker.Value.Date.ToString());

            try
            {
                // Unlike the file handler, this calls PerformDataMigrationUsingDapperAsync.
                Dictionary<string, int> result = await migrationHelper.PerformDataMigrationUsingDapperAsync();
                StringBuilder sbResult = new StringBuilder();
                sbResult.Append("Migration Result:\n");
                if (result != null)
                {
                    foreach (var item in result)
                    {
                        sbResult.Append($"{item.Key} : {item.Value}\n");
                    }
                    MessageBox.Show(sbResult.ToString(), CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("Unknown error has occurd while perfoming migration.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            MigrateDataButton.Enabled = true;
            MigrateDataButton.Text = "Migrate Data";
        }

        private void DataPortalManualRunButton_Click(object sender, EventArgs e)
        {
            // The button's Name chooses the grid and the job-type label; a name with no case
            // leaves the new empty grid, whose null CurrentRow ends the handler at the selection
            // check.
            Button senderBtn = (Button)sender;
            string senderBtnName = senderBtn.Name;

            DataGridView gridView = new DataGridView();
            string jobType = "";
            bool isSuccess = false;
            string origButtonText = senderBtn.Text;

            switch (senderBtnName)
            {
                case "DataPortalManualRunButton":
                    gridView = DataPortalGridView;
                    jobType = "Data Syncing Upstream";
                    break;
            }

            if (gridView.CurrentRow == null || gridView.CurrentRow.Index < 0)
            {
                MessageBox.Show($"Select a record to execute.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // NextRunDate is read from the row's Tag model, not from a cell; it appears in the
            // prompt and is date-checked only for the Charge, Reset and Import labels.
            string nextRun = ((DataSyncModel)gridView.CurrentRow.Tag).NextRunDate.ToString();

            // For this form's button the label is "Data Syncing Upstream", which equals none of
            // those JobType names, so the date check is skipped.
            if (jobType.Equals(JobType.Charge.ToString()) || jobType.Equals(JobType.Reset.ToString()) || jobType.Equals(JobType.Import.ToString()))
            {
                if (!nextRun.ValidFormatForDate())
                {
                    MessageBox.Show("Next run date value is not a valid date format.", "Error Data Format", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            string fileName = "";
            if (senderBtnName.Equals("DataPortalManualRunButton") || senderBtnName.Equals("ManualRunDownstreamButton"))
            {
                // Cell 2 is the Filename column in this grid, whose columns run checkbox,
                // Sequence, Filename, File path.
                fileName = gridView.CurrentRow.Cells[2].Value.ToString();
            }
            else
            {
                fileName = gridView.CurrentRow.Cells[0].Value.ToString();
            }

            string confirmMsg = $"Are you sure do you want to manually run the {jobType} job?\nFilename: {fileName}\nEnd Date: {nextRun}";
            if (jobType.Equals("Data Syncing Upstream"))
            {
                // Data-sync runs leave the end date out of the prompt.
                confirmMsg = $"Are you sure do you want to manually run the {jobType} job?\nFilename: {fileName}";
            }


            DialogResult confirmTask = MessageBox.Show(confirmMsg, "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (confirmTask == DialogResult.No) return;

            try
            {
                GeneralCustomConfigurationModel generalSettings = GetGeneralSettings();

                senderBtn.Text = "Working...";
                senderBtn.Enabled = false;

                if (senderBtnName == "DataPortalManualRunButton")
                {
                    // A second question decides whether the helper also writes the payload out as
                    // a JSON file.
                    var isGeneratedToJsonNeeded = false;
                    if (MessageBox.Show("Do you want to generate a json file of the payload?", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        isGeneratedToJsonNeeded = true;
                    }
                    DataSyncCustomConfigModel dataSyncSettings = CommonDataAccessHelper.GetConfig<DataSyncCustomConfigModel>(CustomConfigurationType.DataSyncSettings);
                    DataSyncModel dataSyncJob = (DataSyncModel)gridView.CurrentRow.Tag;

                    DataSyncUpstreamJobHelper dataSyncUpstreamHelper = new DataSyncUpstreamJobHelper(generalSettings, dataSyncSettings, _logger, true, dataSyncJob, isGeneratedToJsonNeeded);
                    dataSyncUpstreamHelper.TriggerDataSyncing();


                    // isSuccess becomes true once TriggerDataSyncing returns without throwing; a
                    // thrown exception goes to the catch instead and is logged with the job label.
                    isSuccess = true;
                }

                if (isSuccess)
                {
                    MessageBox.Show($"{jobType} is successfully executed.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show($"Failed to execute the {jobType} script, Please check the query if the details are correct.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"Error on executing {jobType} job manually", ex);
                MessageBox.Show("An error occured while processing the request.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // The caption captured at the start is put back after the try/catch, together with
            // re-enabling the button.
            senderBtn.Text = origButtonText;
            senderBtn.Enabled = true;

        }

        private void DataPortalSaveChangesButton_Click(object sender, EventArgs e)
        {
            // Jobs are saved only after the config write reports at least one affected row. A
            // failed config save leaves the jobs unsaved, and a job write that reports no row (the
            // last one written) shows the error.
            if (SaveDataSyncCustomConfig() > 0 && (SaveDataSyncJobs() > 0 || DataPortalGridView.Rows.Count == 0))
            {

                MessageBox.Show("Data Sync jobs has successfully saved.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("An error occured while performing the request.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }


        }

        /// <summary>
        /// Rebuilds the grid from scratch: stored jobs first, the folder's .sql files when none are
        /// stored, and an empty grid when neither yields any.
        /// </summary>
        private void LoadDataPortalQueryFilesToGridview()
        {
            // Clearing first keeps each new row's index equal to rowCounter; with
            // AllowUserToAddRows off there is no placeholder row to shift the indexes.
            DataPortalGridView.Rows.Clear();

            List<DataSyncModel> dataSyncJobs = GetDataSyncJobsFromDB();
            if (dataSyncJobs == null || dataSyncJobs.Count <= 0)
            {
                dataSyncJobs = GetDataSyncQueryFromFile();//LOAD QUERY FROM FILES
            }

            if (dataSyncJobs == null || dataSyncJobs.Count <= 0)
            {
                return;
            }

            int rowCounter = 0;

            foreach (var job in dataSyncJobs)
            {

                // Values go in column order (checkbox, Sequence, Filename, File path);
                // SaveDataSyncJobs reads them back by these same indexes.
                DataPortalGridView.Rows.Add(
                        job.IsSelected,
                        job.Sequence,
                        job.Filename,
                        job.Path
                    );

                // The Tag keeps the whole model, including Id and NextRunDate, which have no
                // column; delete, run, migrate and save all read it from here.
                DataPortalGridView.Rows[rowCounter].Tag = job;

                rowCounter++;
            }
        }

        private List<DataSyncModel> GetDataSyncJobsFromDB()
        {
            return CommonDataAccessHelper.GetDataSyncJobs(false);
        }

        private List<DataSyncModel> GetDataSyncQueryFromFile()
        {
            List<DataSyncModel> dataSyncJobs = null;

            string queryPath = DataSyncQueriesPathLabel.Text;
            // An empty path, or a folder that no longer exists, yields null rather than an empty
            // list; the caller treats both the same.
            if (Directory.Exists(queryPath))
            {
                dataSyncJobs = new List<DataSyncModel>();

                int fileSequence = 0;
                // Only files directly in the folder are listed, in whatever order the file system
                // returns, so sequence numbers follow that order rather than a sort by name.
                IEnumerable<string> sqlFiles = Directory.EnumerateFiles(queryPath, "*.sql");
                foreach (string filePath in sqlFiles)
                {
                    // Numbering starts at 1: the first file listed gets 1, the third gets 3.
                    fileSequence = fileSequence + 1;
                    // Each file becomes a selected job with its name, full path, format "sql" and
                    // a next run two days from now; no Id is set, so saving inserts it.
                    dataSyncJobs.Add(
                        new DataSyncModel
                        {
                            IsSelected = true,
                            Filename = Path.GetFileName(filePath),
                            Path = filePath,
                            NextRunDate = DateTime.Now.AddDays(2),
                            Format = "sql",
                            Sequence = fileSequence
                        });
                }
            }

            return dataSyncJobs;
        }

        #region FAILED JOBS
        /// <summary>
        /// Maps a JobType to a display name and a failed-jobs check, then opens
        /// FailedChargeJobsForm modally for that type only when failed jobs exist; a type with no
        /// case here keeps hasFailedJobs false and ends at the no-failed-jobs message.
        /// </summary>
        private void OpenFailedJobsForm(JobType jobType)
        {
            string jobTypeDisplayName = "";
            bool hasFailedJobs = false;
            switch (jobType)
            {
                case JobType.Charge:
                    jobTypeDisplayName = "Charge";
                    hasFailedJobs = CommonDataAccessHelper.HasFailedJobs(JobType.Charge.ToString());
                    break;
                case JobType.Reset:
                    jobTypeDisplayName = "Reset";
                    hasFailedJobs = CommonDataAccessHelper.HasFailedJobs(JobType.Reset.ToString());
                    break;
                case JobType.Import:
                    jobTypeDisplayName = "Import";
                    hasFailedJobs = CommonDataAccessHelper.HasFailedJobs(JobType.Import.ToString());
                    break;
                case JobType.DataSyncing:
                    jobTypeDisplayName = "Data Sync";
                    hasFailedJobs = CommonDataAccessHelper.HasFailedJobs(JobType.DataSyncing.ToString());
                    break;
            }


            if (!hasFailedJobs)
            {
                MessageBox.Show("No failed jobs recorded.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            FailedChargeJobsForm failedChargeJobsForm = new FailedChargeJobsForm();
            failedChargeJobsForm.JobType = jobType;

            // Example: JobType.DataSyncing gives the title "Data Sync Failed Jobs".
            failedChargeJobsForm.Text = jobTypeDisplayName + " Failed Jobs";
            failedChargeJobsForm.ShowDialog();
        }

        #endregion

        /// <summary>
        /// Checks that jobs of the type exist, asks for confirmation, resets them through the data
        /// helper and, for DataSyncing, rebuilds the grid.
        /// </summary>
        private void ResetJobs(JobType jobType)
        {
            //CHECK IF JOBS EXIST
            if (!CommonDataAccessHelper.JobExist(jobType.ToString()))
            {
                MessageBox.Show("No jobs has been found.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            };

            DialogResult confirmtask = MessageBox.Show("Are you sure do you want to delete existing jobs?\nDeleted jobs cannot be recovered.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            if (confirmtask == DialogResult.Yes)
            {
                // A positive count from ResetScheduledTask counts as success; zero shows the error
                // message and leaves the grid as it was.
                if (CommonDataAccessHelper.ResetScheduledTask(jobType.ToString()) > 0)
                {
                    MessageBox.Show("Jobs is successfully deleted.\nReloading jobs script defined on query source.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);

                    switch (jobType)
                    {
                        case JobType.DataSyncing:
                            // If the reset removed the stored jobs, this reload falls back to the
                            // .sql files in the label's folder, which the success message calls
                            // the query source.
                            LoadDataPortalQueryFilesToGridview();
                            break;
                    }


                }
                else
                {
                    MessageBox.Show("An error occured while processing the action.", CommonConstants.ErrorHandlingTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #region CONFIG

        /// <summary>
        /// General settings are read fresh on each call, so every run or migration uses what is
        /// stored at the moment it starts.
        /// </summary>
        private GeneralCustomConfigurationModel GetGeneralSettings()
        {
            return CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.General);
        }

        /// <summary>
        /// Reads the stored config only to choose between add and update; stored values are not
        /// merged, so the saved JSON holds just what GetDataSyncConfigFromUI builds. The helper's
        /// count is returned, and the save handler needs it above zero.
        /// </summary>
        private int SaveDataSyncCustomConfig()
        {
            DataSyncCustomConfigModel dataSyncConfig = CommonDataAccessHelper.GetConfig<DataSyncCustomConfigModel>(CustomConfigurationType.DataSyncSettings);
            string serializedJsonConfig = JsonConvert.SerializeObject(GetDataSyncConfigFromUI());

            if (dataSyncConfig == null)
            {//ADD
                return CommonDataAccessHelper.AddConfig(CustomConfigurationType.DataSyncSettings, serializedJsonConfig);
            }
            else //UPDATE
            {
                return CommonDataAccessHelper.UpdateConfig(CustomConfigurationType.DataSyncSettings, serializedJsonConfig);
            }
        }

        private DataSyncCustomConfigModel GetDataSyncConfigFromUI()
        {
            // Only QueriesFilePath comes from the screen: the label text with surrounding
            // whitespace trimmed.
            return new DataSyncCustomConfigModel()
            {
                QueriesFilePath = DataSyncQueriesPathLabel.Text.Trim(),
            };
        }

        #endregion

        #region JOBS
        /// <summary>
        /// Copies every grid row back into its Tag model and writes it as an update when it has a
        /// positive Id, otherwise as an insert.
        /// </summary>
        private int SaveDataSyncJobs()
        {
            int hasSave = 0;
            if (DataPortalGridView.Rows.Count < 0)
            {
                return hasSave;
            }

            foreach (DataGridViewRow row in DataPortalGridView.Rows)
            {
                DataSyncModel dataSyncJob = (DataSyncModel)row.Tag;

                // bool.Parse accepts the checkbox value's "True"/"False" text and int.Parse the
                // sequence text, so a null cell or text that does not parse throws here, leaving
                // rows already written in place.
                dataSyncJob.IsSelected = bool.Parse(row.Cells[0].Value.ToString());
                dataSyncJob.Sequence = int.Parse(row.Cells[1].Value.ToString());
                dataSyncJob.Filename = row.Cells[2].Value.ToString();
                dataSyncJob.Path = row.Cells[3].Value.ToString();
                // Saving also sets NextRunDate to now and clears OutputPath for every row,
                // whatever the Tag held before.
                dataSyncJob.NextRunDate = DateTime.Now;
                dataSyncJob.OutputPath = "";

                if (dataSyncJob.Id > 0)
                {
                    //UPDATE
                    hasSave = CommonDataAccessHelper.UpdateJob(JobType.DataSyncing, dataSyncJob);
                }
                else
                {
                    //INSERT
                    hasSave = CommonDataAccessHelper.InsertJob(JobType.DataSyncing, dataSyncJob);
                }
            }
            // With no rows the loop never runs and 0 is returned, which the save handler accepts
            // through its Rows.Count == 0 check.
            return hasSave;
        }
        #endregion

        private void Upstream_Load(object sender, EventArgs e)
        {
            // The saved query path reaches the label before the grid fills, so when the database
            // holds no jobs the file fallback lists the files of that folder.
            LoadDataSyncCustomConfigOnUI();
            LoadDataPortalQueryFilesToGridview();

            //CHECK SERVICE
            WinServiceHealthStatusCheck(Globals.UpstreamDataSyncWinServiceName);
        }

        /// <summary>
        /// Finds the service by exact, case-sensitive ServiceName among the installed services and
        /// writes one of four status texts to the label; only Running turns it green, while the
        /// other states keep the designer's salmon colour. For a stopped service named X the label
        /// reads "X Status: Not Running".
        /// </summary>
        private bool WinServiceHealthStatusCheck(string serviceName)
        {
            string serviceRunningDisplayText = serviceName + " Status: Running";
            string serviceNotRunningDisplayText = serviceName + " Status: Not Running";
            string serviceNotFoundDisplayText = serviceName + " Status: Not Installed";
            try
            {
                var service = ServiceController.GetServices().FirstOrDefault(c => c.ServiceName.Equals(serviceName));

                if (service != null)
                {
                    if (service.Status == ServiceControllerStatus.Running)
                    {
                        UpstreamServiceStatusLabel.Text = serviceRunningDisplayText;
                        UpstreamServiceStatusLabel.BackColor = System.Drawing.Color.Green;
                    }
                    else
                    {
                        UpstreamServiceStatusLabel.Text = serviceNotRunningDisplayText;
                    }
                }
                else
                {
                    UpstreamServiceStatusLabel.Text = serviceNotFoundDisplayText;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any exception while listing or reading the services shows "Status: Unknown" and
                // is logged.
                UpstreamServiceStatusLabel.Text = serviceName + " Status: Unknown";
                _logger.Error("Error checking health check of win services", ex);
                return false;
            }
        }

        /// <summary>
        /// When no data-sync config is stored the label is left untouched; otherwise its text
        /// becomes the stored QueriesFilePath, which the grid load then uses for the file fallback.
        /// </summary>
        private void LoadDataSyncCustomConfigOnUI()
        {
            var dataSyncConfigSettings = CommonDataAccessHelper.GetConfig<DataSyncCustomConfigModel>(CustomConfigurationType.DataSyncSettings);
            if (dataSyncConfigSettings != null)
            {
                DataSyncQueriesPathLabel.Text = dataSyncConfigSettings.QueriesFilePath;
            }
        }
    }
}
