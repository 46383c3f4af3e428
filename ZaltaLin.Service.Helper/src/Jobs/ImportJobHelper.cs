/*
 * Runs customer import jobs through a fixed chain of handlers and reports failures by log,
 * failed-job record and email. The constructor builds the mailer and email template provider from
 * application settings. If a stored setting exists, it also decrypts it to JSON and builds a SQL
 * Server connection string on the general configuration. TriggerCustomerImportJob sets the static
 * CurrentlyProcessing flag for the whole run and loads the due jobs, or takes the single manual
 * job. Each job is wrapped in an ImportJobModel and passed to a new handler chain. Failures are
 * counted in Globals.ImportErrorCounter, which a successful job resets, so only the first of a run
 * of consecutive failures sends an email.
 */
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Infrastructure;
using ZaltaLin.Service.Helper.Jobs.ImportService;
using ZaltaLin.Service.Helper.Jobs.ImportService.DataAccess;
using ZaltaLin.Service.Helper.Jobs.ImportService.Handler;
using ZaltaLin.Service.Helper.Jobs.ImportService.Model;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs
{
	public class ImportJobHelper
	{
		/// <summary>
		/// This named logger is the default and is replaced in the constructor when the caller
		/// passes its own logger.
		/// </summary>
		private log4net.ILog _logger = log4net.LogManager.GetLogger("ImportJobHelper");

		/// <summary>
		/// Gets or Sets the boolean that indicates when the date module is processing records
		/// </summary>
		public static bool CurrentlyProcessing { get; set; }
		public GeneralCustomConfigurationModel GeneralConfig { get; private set; }
		public CustomerImportConfigModel customConfig { get; private set; }
		private DataMigrationSettings dataMigrationSettings { get; set; }
		public string sicConnectionDb { get; private set; }

		/// <summary>
		/// Provides an Email Provider
		/// </summary>
		private IEmailTemplateProvider _emailTemplateProvider;

		/// <summary>
		/// Provides the Mailing Service
		/// </summary>
		private IMailer _mailer;

		/// <summary>
		/// Constructs an ImportJobHelper that is used to process the Customer Import
		/// </summary>
		/// <param name="generalConfig">The general configuration</param>
		/// <param name="customConfig">The custom config for customer import</param>
		/// <param name="logger">Log object</param>
		public ImportJobHelper(GeneralCustomConfigurationModel generalConfig, CustomerImportConfigModel customConfig, log4net.ILog logger = null)
		{
			_logger = logger ?? _logger;
			GeneralConfig = generalConfig;
			this.customConfig = customConfig;
			// AppSettings returns null for a missing key, so ToString throws and construction
			// fails if any of these three settings is absent.
			var mailConfig = new AppConfig
			{
				FromEmail = ConfigurationManager.AppSettings["FromEmail"].ToString(),
				MailGunApiKey = ConfigurationManager.AppSettings["MailgunApiKey"].ToString(),
				MailGunDomain = ConfigurationManager.AppSettings["MailgunDomain"].ToString(),
			};
			_mailer = new MailGunApi(GeneralConfig, _logger, mailConfig);
			_emailTemplateProvider = new TextFileProvider();

			// When no stored setting exists, no connection string is built and
			// dataMigrationSettings stays null.
			string config = CommonDataAccessHelper.GetConfig(CustomConfigurationType.SiccSetting);
			if(!String.IsNullOrEmpty(config))
            {
				var configJson = JsonEncryption.Decrypt(config);
				dataMigrationSettings = Newtonsoft.Json.JsonConvert.DeserializeObject<DataMigrationSettings>(configJson);
				// The string is written to the generalConfig argument, which is the same object
				// held in GeneralConfig, so every ImportJobModel built later carries it.
				generalConfig.sicConnectionDb = "Data Source=" + dataMigrationSettings.DatabaseSettings.Server +
										  ";Initial Catalog=" + dataMigrationSettings.DatabaseSettings.Database +
										  ";User ID=" + dataMigrationSettings.DatabaseSettings.Username +
										  ";Password=" + dataMigrationSettings.DatabaseSettings.Password +
										  ";Persist Security Info=False;MultipleActiveResultSets=True";
			}
		}

		/// <summary>
		/// Handles the Import via Customer Portal.
		/// </summary>
		public async Task<bool> TriggerCustomerImportJob(bool manualRun = false, ImportJob jobToManuallyExecute = null)
		{
			// The flag is static, so it is shared by every instance of this class.
			CurrentlyProcessing = true;
			// This value is overwritten for each job, so the method reports only the last job
			// processed. For example, if job A fails and job B then succeeds, the result is true;
			// with no jobs at all, the result is false.
			var succeeded = false;
			try
			{
				var unProcessedJobs = new List<ImportJob>();
				if (manualRun)
				{
					unProcessedJobs.Add(jobToManuallyExecute);
				}
				else
				{
					unProcessedJobs = await ImportJobDataAccess.GetJobsAsync(true);
				}
				_logger?.Info($"Total import jobs found {unProcessedJobs.Count} @ cycle {DateTime.Now}");

				foreach (var job in unProcessedJobs)
				{
					try
					{
						// Manual runs skip the due-date check, unlike scheduled runs.
						if (Convert.ToDateTime(job.NextRunDate) > DateTime.Now && !manualRun)
						{
							continue;
						}
						_logger?.Info($"Job for processing {job.Filename} @ cycle {DateTime.Now}");

						// A new model and a new handler chain are created for each job, so no
						// handler state carries over from one job to the next.
						var data = new ImportJobModel(job, GeneralConfig, this.customConfig);
						data.ManualRun = manualRun;
						ImportJobHandler importJobHandler = new ImportJobHandler();
						// Each handler is a separate instance, and the cleanup, query and email
						// notification handlers each appear twice in the list.
						importJobHandler.Initiatialize(new FileCleanupHandler(),
													   new FtpFileHandler(),
													   new UpdateJobAsProcessingHandler(),
													   new DataQueryHandler(),
													   new EmailNotificationHandler(_mailer, _emailTemplateProvider),
													   new FileCleanupHandler(),
													   new UpdateFtpProcessingAsDoneHandler(),
													   new LocalImportSourceHandler(),
													   new DataQueryHandler(),
													   new EmailNotificationHandler(_mailer, _emailTemplateProvider),
													   new UpdateJobAsDoneHandler()
													   );
						importJobHandler.Handle(data);
						// Resetting the counter after a success means the next failure sends an
						// email again.
						Globals.ImportErrorCounter = 0;
						succeeded = true;
					}
					catch (Exception ex)
					{
						_logger?.Error("An error occured while processing the " + job.Filename);
						succeeded = false;
						Globals.ImportErrorCounter++;
						// At most one failure record is kept per job per calendar day, even if the
						// job fails on every cycle.
						if (!CommonDataAccessHelper.JobFailureAlreadyExist(job.Id, DateTime.Today.Date))
						{
							LogFailedJob(job, ex.Message);
						}
						// Clearing the processing mark lets later cycles pick this job up again.
						await ImportJobDataAccess.UpdateTaskAsDoneProcessingAsync(job.Id);

						// An email goes out only when the counter has just risen from 0 to 1. For
						// example, three consecutive failing jobs send one email, but a success in
						// between resets the count and allows another.
						if (Globals.ImportErrorCounter == 1)
						{
							SendErrorEmailNotification(job);
						}

						_logger?.Error(ex);
					}
				}
			}
			finally
			{
				// Reset even when reading the jobs or the failure handling throws, so later cycles still run.
				CurrentlyProcessing = false;
			}
			return succeeded;
		}


		/// <summary>
		/// The {error_message} placeholder is filled with the job's filename and the current time,
		/// not with the exception text. The email goes to the report-logs recipients.
		/// </summary>
		private void SendErrorEmailNotification(ImportJob job)
		{
			String emailTemplate = _emailTemplateProvider.GetEmailTemplate(ZaltaLinDefaultDirectory.GenericEmailTemplateForError);
			emailTemplate = emailTemplate.Replace("{error_message}", string.Format("{0} as of {1}", job.Filename, DateTime.Now));

			var emailSubject = GeneralConfig.SiteInformation.Name + " - Error";

			//Send email
			_mailer.SendEmail(GeneralConfig.ReportLogsRecipientsEmail, emailSubject, emailTemplate, null, true);
		}

		/// <summary>
		/// Only the job id, type, due date and message are set on this record; Created is left
		/// unset.
		/// </summary>
		private void LogFailedJob(ImportJob schedule, string exception)
		{
			CommonDataAccessHelper.InsertFailedJob(new FailedJobModel
			{
				JobId = schedule.Id,
				JobType = JobType.CustomerImport,
				RunDate = Convert.ToDateTime(schedule.NextRunDate),
				Exception = exception
			});
		}
	}
}
