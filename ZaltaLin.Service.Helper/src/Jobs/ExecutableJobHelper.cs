/*
 * Runs scheduled external programs one at a time and reports the outcome of each. In scheduled
 * mode it loads the jobs from data access, skips any whose next run date is still in the future,
 * marks each one as processing, starts the program and waits for it to exit, then marks it done
 * and moves its next run date one day forward. In manual mode it runs only the single job supplied
 * to the constructor and leaves the stored job state untouched. A program that fails to start is
 * logged, recorded as a failed job and reported as "Failed". Any other exception makes the whole
 * call return null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using log4net;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;

/// <summary>
/// A Windows Service Job Helper that executes .exe files
/// </summary>
namespace ZaltaLin.Service.Helper.Jobs
{
	public class ExecutableJobHelper
	{
		private GeneralCustomConfigurationModel _generalConfig;
		private ILog _logger;

		private bool _manualRun;
		private ExecutableJobModel _manualJob;
		/// <summary>
		/// The manualJob argument is only read when manualRun is true. The logger may be null,
		/// because every log call uses the null-conditional operator.
		/// </summary>
		public ExecutableJobHelper(GeneralCustomConfigurationModel generalConfig, ILog logger, ExecutableJobModel manualJob = null, bool manualRun = false)
		{
			_generalConfig = generalConfig;
			_logger = logger;

			_manualRun = manualRun;
			_manualJob = manualJob;
		}

		public async Task<Dictionary<string, string>> ExecuteJobAsync()
		{
			var result = new Dictionary<string, string>();
			var executableJobs = new List<ExecutableJobModel>();
			try
			{
				if (_manualRun)
				{
					executableJobs.Add(_manualJob);
				}
				else
				{
					// Loading the jobs runs on the thread pool so the awaiting caller is not
					// blocked during the data access call.
					executableJobs = await Task.Run(() => CommonDataAccessHelper.GetExecutablesJobs(true));
				}

				foreach (var job in executableJobs)
				{
					var runDate = job.NextRunDate;
					// The due-date check applies in both modes, so a manual job whose next run
					// date lies in the future is skipped as well.
					if (runDate > DateTime.Now)
					{
						continue;
					}

					if (!_manualRun)
					{
						CommonDataAccessHelper.UpdateTaskAsCurrentlyProcessing(job.Id);
					}

					var executed = ExecuteExeFile(job);

					if (!_manualRun)
					{
						CommonDataAccessHelper.UpdateTaskAsDoneProcessing(job.Id);
						// The next date is computed from the stored run date, not from now. For
						// example, a job due on day 1 at 02:00 that actually runs on day 3 is set
						// to day 2 at 02:00, so it is still due on the next cycle.
						CommonDataAccessHelper.UpdateTaskNextRunDate(job.Id, job.NextRunDate.AddDays(1));
					}

					// Filename is the dictionary key, so two jobs with the same filename make Add
					// throw. The catch then discards the whole result.
					result.Add(job.Filename, executed ? "Succeeded" : "Failed");
				}
			}
			catch (Exception ex)
			{
				// A null result tells the caller that loading or updating the jobs failed, as
				// distinct from a per-job "Failed" entry.
				result = null;
				_logger?.Error(ex);
			}

			return result;
		}


		void LogMessage(string message)
		{
			_logger?.Info(message);
		}

		/// <summary>
		/// Success means only that the program started and exited. The exit code is not examined,
		/// so a program that exits with an error still counts as "Succeeded".
		/// </summary>
		bool ExecuteExeFile(ExecutableJobModel job)
		{
			try
			{
				// Start returns a process whose Id is used to look it up again; the wait blocks
				// this loop until the program exits. Both process objects are released after it.
				using (var started = System.Diagnostics.Process.Start(job.Filename))
				using (var extProc = System.Diagnostics.Process.GetProcessById(started.Id))
				{
					extProc.WaitForExit();
				}
				LogMessage($"Executed {job.Filename} at {DateTime.Now}");
				return true;
			}
			catch (Exception ex)
			{
				_logger?.Error(ex);
				// The failure record keeps the run date the job was due for, together with the
				// exception message.
				CommonDataAccessHelper.InsertFailedJob(new FailedJobModel
				{
					JobType = JobType.Executable,
					JobId = job.Id,
					RunDate = job.NextRunDate,
					Created = DateTime.Now,
					Exception = "Failed to execute " + job.Filename + " cause of " + ex.Message
				});
				return false;
			}
		}
	}
}
