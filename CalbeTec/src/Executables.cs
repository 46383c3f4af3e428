/*
 * Manages scheduled executable jobs in a WinForms grid. Each grid row shows a filename and a
 * next-run date, and its Tag holds the ExecutableJobModel behind it. An Id above 0 marks a row
 * already stored through CommonDataAccessHelper; Id 0 marks a row added from a folder that has not
 * been saved yet. Saving, deleting and resetting go through the data helper. Reset and save reload
 * the grid from the database, so each row's Tag matches the stored data again. On load, the form
 * also reports whether the background Windows service is running.
 */
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Extensions;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Windows.Forms;
using System.IO;

namespace CalbeTec
{
	public partial class Executables : Form
	{
		public Executables()
		{
			// Only builds the controls; jobs and the service status are filled in by the Load
			// handler.
			InitializeComponent();
		}

		#region Private Member Declaration
		private ILog _logger;
		#endregion

		#region Event

		private void ExecutablePictureBox_Click(object sender, EventArgs e)
		{
			if (folderBrowserDialog1.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			// The label keeps the chosen folder for display only; the loop below reads it back as
			// the folder to enumerate.
			ExecutableFilePathLabel.Text = folderBrowserDialog1.SelectedPath;
			if (string.IsNullOrEmpty(ExecutableFilePathLabel.Text))
			{
				return;
			}

			// Only the chosen folder itself is searched, not its subfolders. Rows are appended
			// without clearing, so picking the same folder twice lists its files twice.
			foreach (string file in Directory.EnumerateFiles(ExecutableFilePathLabel.Text, "*.exe"))
			{
				// New models keep the default Id, so Save inserts them instead of updating. For
				// example, a folder holding a.exe and b.exe adds two rows, each due one day from
				// now.
				ExecutableJobModel jobModel = new ExecutableJobModel()
				{
					Filename = file,
					NextRunDate = DateTime.Now.AddDays(1)
				};

				int index = ExecutableDatagridview.Rows.Add(jobModel.Filename, jobModel.NextRunDate.CustomStringToDate());
				ExecutableDatagridview.Rows[index].Tag = jobModel;
			}
		}

		private async void ExecutableManualRunButton_Click(object sender, EventArgs e)
		{
			var result = MessageBox.Show("Are you sure do you want to manually execute the job?", "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (result == DialogResult.No)
			{
				return;
			}

			// The user is asked to confirm before this check, so with no row selected they confirm
			// and then see this prompt.
			if (ExecutableDatagridview.CurrentRow == null)
			{
				MessageBox.Show("Select a job to manually execute.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			// Only the filename from column 0 is passed; the row's stored Id and date are not used
			// for a manual run.
			ExecutableJobModel jobModel = new ExecutableJobModel()
			{
				Filename = ExecutableDatagridview.CurrentRow.Cells[0].Value.ToString()
			};

			var generalConfiguration = CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.General);
			var helper = new ExecutableJobHelper(generalConfiguration, _logger, jobModel, true);
			// Awaited on the UI thread, so the message boxes below show once the job finishes.
			var results = await helper.ExecuteJobAsync();

			// Success needs a non-null result that holds no "Failed" value; anything else falls
			// through to the error message.
			if (results != null && !results.ContainsValue("Failed"))
			{
				MessageBox.Show("Job is successfully run.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			MessageBox.Show("An error occured while processing the request.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		private void ExecutableSaveChangesButton_Click(object sender, EventArgs e)
		{
			int result = 0;

			// Column 1 holds the next-run text. It is checked for every row before anything is
			// written, so one bad cell blocks the whole save.
			if (!ChageReport.ValidNextRunDateOnGridCells(ExecutableDatagridview, 1))
			{
				MessageBox.Show("Cannot able to save data. Some data format is not valid for next run date.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			if (ExecutableDatagridview.Rows.Count > 0)
			{
				foreach (DataGridViewRow row in ExecutableDatagridview.Rows)
				{
					// The model from the Tag supplies only the Id; filename and date are read from
					// the cells, so edits in the grid are what get saved.
					var rowJobModel = row.Tag as ExecutableJobModel;
					var executableJobModel = new ExecutableJobModel
					{
						Id = rowJobModel.Id,
						Path = "",
						Format = "",
						OutputPath = "",
						Filename = row.Cells[0].Value.ToString(),
						NextRunDate = Convert.ToDateTime(row.Cells[1].Value.ToString()),
						Sequence = 1
					};

					// Rows with a stored Id are updated and the rest inserted. result keeps only
					// the last call's return value.
					if (executableJobModel.Id > 0)
					{
						result = CommonDataAccessHelper.UpdateJob(JobType.Executable, executableJobModel);
						continue;
					}

					result = CommonDataAccessHelper.InsertJob(JobType.Executable, executableJobModel);
				}
			}

			// With no rows, result stays 0, so an empty grid shows the error message.
			if (result > 0)
			{
				// Reloaded so the inserted rows carry their stored Ids and a later save updates them.
				LoadExecutableJobsFromDb();
				MessageBox.Show("Data has successfully save.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			MessageBox.Show("An error occured while processing the request.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}

		private void ExecutableViewFailedJobButton_Click(object sender, EventArgs e)
		{
			// The clicked button's Name picks the job type. The button wired on this form is named
			// ExecutableViewFailedJobButton.
			switch (((Button)sender).Name)
			{
				case "ViewFailedChargeJobsButton":
					{
						OpenFailedJobsForm(JobType.Charge);
					}
					break;
				case "ViewResetFailedJobsButton":
					{
						OpenFailedJobsForm(JobType.Reset);
					}
					break;
				case "ViewImportFailedJobsButton":
					{
						OpenFailedJobsForm(JobType.Import);
					}
					break;
				case "DataPortalViewFailedJobsButton":
					{
						OpenFailedJobsForm(JobType.DataPortal);
					}
					break;
				case "DownstreamViewFailedJobs":
					{
						OpenFailedJobsForm(JobType.Downstream);
					}
					break;
				case "ExecutableViewFailedJobButton":
					{
						OpenFailedJobsForm(JobType.Executable);
					}
					break;
			}
		}

		private void OpenFailedJobsForm(JobType jobType)
		{
			string title = "";
			bool hasData = false;
			// Types without a case here, such as DataPortal and Downstream, leave hasData false,
			// so the "No failed jobs" message is shown for them.
			switch (jobType)
			{
				case JobType.Charge:
					{
						title = "Charge";
						hasData = CommonDataAccessHelper.HasFailedJobs(JobType.Charge.ToString());
					}
					break;
				case JobType.Reset:
					{
						title = "Reset";
						hasData = CommonDataAccessHelper.HasFailedJobs(JobType.Reset.ToString());
					}
					break;
				case JobType.Import:
					{
						title = "Import";
						hasData = CommonDataAccessHelper.HasFailedJobs(JobType.Import.ToString());
					}
					break;
				case JobType.DataSync:
					{
						title = "Data Sync";
						hasData = CommonDataAccessHelper.HasFailedJobs(JobType.DataSync.ToString());
					}
					break;
				case JobType.Executable:
					{
						title = "Executable";
						hasData = CommonDataAccessHelper.HasFailedJobs(JobType.Executable.ToString());
					}
					break;
			}

			if (!hasData)
			{
				MessageBox.Show("No failed jobs recorded.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			var frm = new FailedChargeJobsForm
			{
				JobType = jobType,
				Text = title + " Failed Jobs"
			};

			frm.ShowDialog();
		}

		private void ExecutableDeleteJobButton_Click(object sender, EventArgs e)
		{
			if (ExecutableDatagridview.Rows.Count > 0 && ExecutableDatagridview.CurrentRow != null)
			{
				var result = MessageBox.Show("Are you sure do you want to delete this job?", "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (result == DialogResult.Yes)
				{
					// Rows added from a folder but never saved have Id 0, so they are only removed
					// from the grid and nothing is deleted in the database.
					var jobModel = (ExecutableJobModel)ExecutableDatagridview.CurrentRow.Tag;
					if (jobModel != null && jobModel.Id > 0)
					{
						CommonDataAccessHelper.DeleteJob(jobModel.Id);
					}

					ExecutableDatagridview.Rows.Remove(ExecutableDatagridview.CurrentRow);
				}
			}
		}

		private void ExecutableResetJobsButton_Click(object sender, EventArgs e)
		{
			// Works like the failed-jobs handler: the sender's Name picks the job type, and only
			// the Executable case matches this form's button.
			switch (((Button)sender).Name)
			{
				case "ResetExistingChargeReportJobsButton":
					{
						ResetJobs(JobType.Charge);
					}
					break;
				case "CustomerResetJobsButton":
					{
						ResetJobs(JobType.Reset);
					}
					break;
				case "CustomerImportResetJobsButton":
					{
						ResetJobs(JobType.Import);
					}
					break;
				case "DataPortalResetJobsButton":
					{
						ResetJobs(JobType.DataPortal);
					}
					break;
				case "DownstreamResetButton":
					{
						ResetJobs(JobType.Downstream);
					}
					break;
				case "ExecutableResetJobsButton":
					{
						ResetJobs(JobType.Executable);
					}
					break;
			}
		}

		private void ResetJobs(JobType jobType)
		{
			if (!CommonDataAccessHelper.JobExist(jobType.ToString()))
			{
				MessageBox.Show("No jobs has been found.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}

			var result = MessageBox.Show("Are you sure do you want to delete existing jobs?\nDeleted jobs cannot be recovered.", "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
			if (result == DialogResult.Yes)
			{
				// A count above 0 is taken as success; 0 shows the error message.
				if (CommonDataAccessHelper.ResetScheduledTask(jobType.ToString()) > 0)
				{
					MessageBox.Show("Jobs is successfully deleted.\nReloading jobs script defined on query source.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					// Only this form's grid is reloaded; other job types have no grid here.
					if (jobType == JobType.Executable)
					{
						LoadExecutableJobsFromDb();
					}

					return;
				}

				MessageBox.Show("An error occured while processing the action.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void LoadExecutableJobsFromDb()
		{
			// Clearing first is required because LoadJobsToDatagridview tags rows by a counter
			// that starts at 0.
			ExecutableDatagridview.Rows.Clear();
			var jobs = CommonDataAccessHelper.GetExecutablesJobs(false);
			LoadJobsToDatagridview(jobs);
		}

		private void Executables_Load(object sender, EventArgs e)
		{
			LoadExecutableJobsFromDb();

			// These salmon-on-white defaults remain when the service is missing. When it exists
			// but is not running, only the text changes.
			ExecutableServiceStatus.Text = "Background service not installed";
			ExecutableServiceStatus.BackColor = System.Drawing.Color.Salmon;
			ExecutableServiceStatus.ForeColor = System.Drawing.Color.White;
			try
			{
				var services = ServiceController.GetServices();
				// The service is matched by an exact, case-sensitive name comparison.
				var service = services.FirstOrDefault(c => c.ServiceName.Equals(ZaltaLin.Service.Helper.Constants.Globals.ExecutableWinServiceName));
				if (service != null && service.Status == ServiceControllerStatus.Running)
				{
					ExecutableServiceStatus.Text = "Background service is running.";
					ExecutableServiceStatus.BackColor = System.Drawing.Color.Green;
					return;
				}

				ExecutableServiceStatus.Text = "Background service not running.";
			}
			catch (Exception)
			{
				ExecutableServiceStatus.Text = "Background service not installed.";
			}

			return;
		}
		#endregion

		private void LoadJobsToDatagridview(List<ExecutableJobModel> jobs)
		{
			if (jobs.Count > 0)
			{
				var i = 0;
				foreach (var jobModel in jobs)
				{
					// Rows.Add appends at the end, so counter i matches each new row's index only
					// when the grid started empty.
					ExecutableDatagridview.Rows.Add(jobModel.Filename, jobModel.NextRunDate.CustomStringToDate());
					ExecutableDatagridview.Rows[i].Tag = jobModel;
					i++;
				}
			}
		}
	}
}
