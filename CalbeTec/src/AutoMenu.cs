/*
 * Manages a grid of scheduled SQL-file jobs of the AutomenuJob type, with the grid's Tag on each
 * row holding the job model behind it. Rows come either from the database on form load, after a
 * reset or after a save, or from a folder the user picks. Save writes every row back, updating
 * rows that already have a stored Id and inserting the rest. Manual Run sends the selected row and
 * the two date pickers' values to AutoMenuJobHelper. The load handler also checks whether the
 * background Windows service is installed and running and shows the result in a colored label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Windows.Forms;
using log4net;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Extensions;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using Directory = System.IO.Directory;
   

namespace CalbeTec
{
    public partial class AutoMenu : Form
    {
        /// <summary>
        /// Handed to AutoMenuJobHelper on a manual run.
        /// </summary>
        private ILog _logger;        

        public AutoMenu()
        {
            InitializeComponent();
        }

        private void ExecutablePictureBox_Click(object sender, EventArgs e)
        {
            // A cancelled dialog leaves both the label and the grid unchanged.
            if (folderBrowserDialog1.ShowDialog() != DialogResult.OK) return;
            FilePathLabel.Text = folderBrowserDialog1.SelectedPath;

            // The label holds the chosen path, so the emptiness check works on the selected
            // folder.
            if (string.IsNullOrEmpty(FilePathLabel.Text)) return;

            // Only files matching *.sql directly in the chosen folder are listed, and they are
            // added after any rows already in the grid.
            foreach (var item in Directory.EnumerateFiles(FilePathLabel.Text, "*.sql"))
            {
                // Id is not set here, so a save sends these rows down the insert branch because
                // their Id is not above zero.
                var execItemModel = new ExecutableJobModel
                {
                    Filename = item,
                    NextRunDate = DateTime.Now.AddDays(1)
                };

                // Rows.Add returns the new row's index, which is used to attach the model so save
                // and delete can read its Id.
                var index = dgItemScheduled.Rows.Add(execItemModel.Filename, execItemModel.NextRunDate.CustomStringToDate());
                dgItemScheduled.Rows[index].Tag = execItemModel;
            }
        }

        private async void ExecutableManualRunButton_Click(object sender, EventArgs e)
        {
            // The user confirms before the row checks, so answering Yes with no row selected still
            // ends at the selection message.
            if (MessageBox.Show("Are you sure do you want to manually execute the job?", "SI Agent",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;

            if (dgItemScheduled.CurrentRow == null)
            {
                MessageBox.Show("Select a job to manually execute.", "SI Agent",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Column 1 holds the displayed next run date. This check runs first so the
            // Convert.ToDateTime below only sees text that ValidFormatForDate has accepted.
            if (!Convert.ToString(dgItemScheduled.CurrentRow.Cells[1].Value).ValidFormatForDate())
            {
                MessageBox.Show("Next run date value is not a valid date format.", "Error Data Format",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            var job = new ExecutableJobModel
            {
                Filename = dgItemScheduled.CurrentRow.Cells[0].Value.ToString(),
                NextRunDate = Convert.ToDateTime(dgItemScheduled.CurrentRow.Cells[1].Value.ToString())
            };

            // The job is rebuilt from the grid cells rather than taken from the row Tag, so
            // unsaved edits to the cells are used. Both picker dates are passed as MM/dd/yyyy
            // strings, for example 03/07/2024.
            var result = await new AutoMenuJobHelper(CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.General), _logger, job, true)
                .AutoMenuJobAsync(dateTimePicker1.Value.ToString("MM/dd/yyyy"), dateTimePicker2.Value.ToString("MM/dd/yyyy"));

            // A null result from the helper is the only case reported as an error.
            if (result != null)
            {
                MessageBox.Show("Job is successfully run.", "SI Agent",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("An error occured while processing the request.", "SI Agent",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ExecutableSaveChangesButton_Click(object sender, EventArgs e)
        {
            var result = 0;

            // Every row's column 1 is checked before anything is written, so one bad date blocks
            // the whole save.
            if (!ChageReport.ValidNextRunDateOnGridCells(dgItemScheduled, 1))
            {
                MessageBox.Show("Cannot able to save data. Some data format is not valid for next run date.", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (dgItemScheduled.Rows.Count > 0)
            {
                foreach (DataGridViewRow row in dgItemScheduled.Rows)
                {
                    // Rows are filled only by the folder picker and the database load, and both
                    // set Tag to an ExecutableJobModel.
                    var existingJob = row.Tag as ExecutableJobModel;

                    // Path, Format and OutputPath are saved as empty strings and Sequence as 1 for
                    // every row. Filename and NextRunDate come from the cells, so edits made in
                    // the grid are saved.
                    var jobModel = new ExecutableJobModel
                    {
                        Id = existingJob.Id,
                        Path = "",
                        Format = "",
                        OutputPath = "",
                        Filename = row.Cells[0].Value.ToString(),
                        NextRunDate = Convert.ToDateTime(row.Cells[1].Value.ToString()),
                        Sequence = 1
                    };

                    // A model read from the database carries its stored Id and is updated; a
                    // picker-added row is inserted.
                    if (jobModel.Id > 0)
                        result = CommonDataAccessHelper.UpdateJob(JobType.AutomenuJob, jobModel);
                    else
                        result = CommonDataAccessHelper.InsertJob(JobType.AutomenuJob, jobModel);
                }
            }

            // result holds only the last row's return value. With three rows where the last call
            // returns 0, the error message shows even if the first two succeeded. With no rows,
            // result stays 0 and the error message shows.
            if (result > 0)
            {
                // Reloaded so the inserted rows carry their stored Ids and a later save updates them.
                LoadExecutableJobsFromDb();
                MessageBox.Show("Data has successfully save.", "SI Agent", MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("An error occured while processing the request.", "SI Agent",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ExecutableViewFailedJobButton_Click(object sender, EventArgs e)
        {
            var button = (Button)sender;

            // The handler dispatches on the clicked button's Name. On this form only
            // ExecutableViewFailedJobButton is wired, which reaches the AutomenuJob case.
            switch (button.Name)
            {
                case "ViewFailedChargeJobsButton":
                    OpenFailedJobsForm(JobType.ChargeJob);
                    break;

                case "ViewResetFailedJobsButton":
                    OpenFailedJobsForm(JobType.ResetAccountJob);
                    break;

                case "ViewImportFailedJobsButton":
                    OpenFailedJobsForm(JobType.ImportJob);
                    break;
                case "DataPortalViewFailedJobsButton":
                    OpenFailedJobsForm(JobType.DataPortalDataSync);
                    break;
                case "DownstreamViewFailedJobs":
                    OpenFailedJobsForm(JobType.DownstreamJob);
                    break;
                case "ExecutableViewFailedJobButton":
                    OpenFailedJobsForm(JobType.AutomenuJob);
                    break;
            }
        }

        /// <summary>
        /// Looks up whether failed jobs exist for the type, then opens the failed-jobs dialog with
        /// a title built from name. For example, AutomenuJob gives "AutoMenu Failed Jobs".
        /// </summary>
        private void OpenFailedJobsForm(JobType jobType)
        {
            var name = "";
            var exist = false;
            // DownstreamJob has no case here, so name stays empty and exist stays false, and the
            // "No failed jobs recorded." message is shown.
            switch (jobType)
            {
                case JobType.ChargeJob:
                    name = "Charge";
                    exist = CommonDataAccessHelper.HasFailedJobs(JobType.ChargeJob.ToString());
                    break;
                case JobType.ResetAccountJob:
                    name = "Reset";
                    exist = CommonDataAccessHelper.HasFailedJobs(JobType.ResetAccountJob.ToString());
                    break;
                case JobType.ImportJob:
                    name = "Import";
                    exist = CommonDataAccessHelper.HasFailedJobs(JobType.ImportJob.ToString());
                    break;
                case JobType.DataPortalDataSync:
                    name = "Data Sync";
                    exist = CommonDataAccessHelper.HasFailedJobs(JobType.DataPortalDataSync.ToString());
                    break;
                case JobType.AutomenuJob:
                    name = "AutoMenu";
                    exist = CommonDataAccessHelper.HasFailedJobs(JobType.AutomenuJob.ToString());
                    break;
            }


            if (!exist)
            {
                MessageBox.Show("No failed jobs recorded.", "SI Agent",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var form = new FailedChargeJobsForm
            {
                JobType = jobType,
                Text = name + " Failed Jobs"
            };

            // The dialog is modal, so this form waits until it is closed.
            form.ShowDialog();
        }

        private void ExecutableDeleteJobButton_Click(object sender, EventArgs e)
        {
            if (dgItemScheduled.Rows.Count > 0 && dgItemScheduled.CurrentRow != null)
            {
                if (MessageBox.Show("Are you sure do you want to delete this job?", "SI Agent",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    //delete schedule on db
                    var jobModel = (ExecutableJobModel)dgItemScheduled.CurrentRow.Tag;

                    // Only rows with a stored Id are deleted from the database. Rows added by the
                    // picker and never saved are just removed from the grid.
                    if (jobModel != null && jobModel.Id > 0) CommonDataAccessHelper.DeleteJob(jobModel.Id);
                    dgItemScheduled.Rows.Remove(dgItemScheduled.CurrentRow);
                }
            }
        }

        private void ExecutableResetJobsButton_Click(object sender, EventArgs e)
        {
            var button = (Button)sender;

            // Dispatches on the button's Name in the same way as the failed-jobs handler. Here
            // ExecutableResetJobsButton maps to AutomenuJob.
            switch (button.Name)
            {
                case "ResetExistingChargeReportJobsButton":
                    ResetJobs(JobType.ChargeJob);
                    break;

                case "CustomerResetJobsButton":
                    ResetJobs(JobType.ResetAccountJob);
                    break;

                case "CustomerImportResetJobsButton":
                    ResetJobs(JobType.ImportJob);
                    break;
                case "DataPortalResetJobsButton":
                    ResetJobs(JobType.DataPortalDataSync);
                    break;
                case "DownstreamResetButton":
                    ResetJobs(JobType.DownstreamJob);
                    break;
                case "ExecutableResetJobsButton":
                    ResetJobs(JobType.AutomenuJob);
                    break;
            }
        }

        private void ResetJobs(JobType jobType)
        {
            // Checking first means the destructive confirmation only appears when jobs of this
            // type exist.
            if (!CommonDataAccessHelper.JobExist(jobType.ToString()))
            {
                MessageBox.Show(string.Format("No jobs has been found."), "SI Agent",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }


            if (MessageBox.Show("Are you sure do you want to delete existing jobs?\nDeleted jobs cannot be recovered.", "SI Agent",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                // A count above zero counts as success. A zero return falls through to the error
                // message.
                if (CommonDataAccessHelper.ResetScheduledTask(jobType.ToString()) > 0)
                {
                    MessageBox.Show("Jobs is successfully deleted.\nReloading jobs script defined on query source.", "SI Agent",
                   MessageBoxButtons.OK, MessageBoxIcon.Information);

                    // Only the AutomenuJob grid lives on this form, so only that reset reloads it.
                    if (jobType == JobType.AutomenuJob)
                        LoadExecutableJobsFromDb();

                    return;
                }

                MessageBox.Show("An error occured while processing the action.", "SI Agent",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void LoadExecutableJobsFromDb()
        {
            // Clearing first keeps a reload from appending duplicates, and it also lets
            // LoadJobsToDatagridview use its own counter as the row index.
            dgItemScheduled.Rows.Clear();
            var models = CommonDataAccessHelper.GetScheduledJobs(JobType.AutomenuJob.ToString(), false);
            LoadJobsToDatagridview(models);
        }

        private void Executables_Load(object sender, EventArgs e)
        {
            LoadExecutableJobsFromDb();

            // The label starts in the "not installed" colors. Success below turns it green, but
            // "not running" keeps the salmon background.
            AutoMenuServiceStatus.Text = "Background service not installed";
            AutoMenuServiceStatus.BackColor = System.Drawing.Color.Salmon;
            AutoMenuServiceStatus.ForeColor = System.Drawing.Color.White;

            try
            {
                // ServiceController.GetServices lists the services on the local machine, and the
                // match is an exact, case-sensitive comparison with
                // Globals.AutoMenuWinServiceName.
                var service =
                    ServiceController.GetServices().FirstOrDefault(c => c.ServiceName
                        .Equals(Globals.AutoMenuWinServiceName));

                if (service != null && service.Status == ServiceControllerStatus.Running)
                {
                    AutoMenuServiceStatus.Text = "Background service is running.";
                    AutoMenuServiceStatus.BackColor = System.Drawing.Color.Green;
                }
                else AutoMenuServiceStatus.Text = "Background service not running.";
            }
            catch (Exception)
            {
                // Any failure while querying services is shown as not installed.
                AutoMenuServiceStatus.Text = "Background service not installed.";
            }
        }

        private void LoadJobsToDatagridview(List<ExecutableJobModel> jobs)
        {
            // Assumes jobs is not null. An empty list adds nothing.
            if (jobs.Count > 0)
            {
                var i = 0;
                foreach (var job in jobs)
                {
                    dgItemScheduled.Rows.Add(job.Filename, job.NextRunDate.CustomStringToDate());

                    // i matches the index of the row just added only because the grid was cleared
                    // before this call and AllowUserToAddRows is off. For example, the third job
                    // goes to row 2.
                    dgItemScheduled.Rows[i].Tag = job;
                    i++;
                }
            }
        }
    }
}
