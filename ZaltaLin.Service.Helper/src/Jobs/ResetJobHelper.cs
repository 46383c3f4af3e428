/*
 * Runs two kinds of scheduled reset jobs: SQL script files described by CustomerResetModel
 * records, and per-meal-plan SQL files described by MealPlanDto records. Each trigger method loads
 * the due jobs from the database, or takes one job for a manual run. It marks the job as
 * processing, runs its SQL with placeholders filled from the job, works out the next run time,
 * clears the processing mark and sends email. The constructor must run first, because it builds
 * the connection string that script jobs use. Both triggers share Globals.ResetErrorCounter, which
 * limits error emails to the first failure in a series.
 */
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Extensions;
using ZaltaLin.Service.Helper.Infrastructure;
using ZaltaLin.Service.Helper.Jobs.DownstreamDirectConnection.DTO;
using ZaltaLin.Service.Helper.MealPlanSettings;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.ResetDynamic;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs
{
    public class ResetJobHelper
    {
        /// <summary>
        /// Every log call goes through ?. because the logger parameter defaults to null.
        /// </summary>
        private log4net.ILog _logger;
        private IMailer _mailer;
        private IEmailTemplateProvider _emailTemplateProvider;
        /// <summary>
        /// Used only by the meal plan path, to load plans and to update their processing status and
        /// run dates.
        /// </summary>
        private DataAccess _dataAccess;
        public GeneralCustomConfigurationModel GeneralConfig { get; private set; }
        public CustomerResetCustomConfigModel CustomerResetConfig { get; private set; }
        /// <summary>
        /// Holds the decrypted setting that supplies the database settings for script jobs; it is
        /// read only in the constructor.
        /// </summary>
        private DataMigrationSettings dataMigrationSettings { get; set; }
        public string sicConnectionDb { get; private set; }

        public ResetJobHelper(GeneralCustomConfigurationModel generalConfig, CustomerResetCustomConfigModel customerResetConfig, log4net.ILog logger = null)
        {
            GeneralConfig = generalConfig;
            CustomerResetConfig = customerResetConfig;
            _logger = logger;
            // Each app setting is read with ToString, so a missing key throws and construction
            // fails.
            var settings = new AppConfig
            {
                FromEmail = ConfigurationManager.AppSettings["FromEmail"].ToString(),
                MailGunApiKey = ConfigurationManager.AppSettings["MailgunApiKey"].ToString(),
                MailGunDomain = ConfigurationManager.AppSettings["MailgunDomain"].ToString()
            };
            _mailer = new MailGunApi(GeneralConfig, _logger, settings);
            _emailTemplateProvider = new TextFileProvider();
            _dataAccess = new DataAccess();

            // When the stored setting is present, it is decrypted to JSON. The connection string
            // built from it is written onto generalConfig, the same object held in GeneralConfig,
            // and GetDataFromDb later reads it from there. When the setting is empty, the config
            // keeps whatever connection string the caller set.
            string config = CommonDataAccessHelper.GetConfig(CustomConfigurationType.SiccSetting);
            if (!String.IsNullOrEmpty(config))
            {
                string configJson = JsonEncryption.Decrypt(config);
                dataMigrationSettings = JsonConvert.DeserializeObject<DataMigrationSettings>(configJson);
                generalConfig.sicConnectionDb = $"Data Source={dataMigrationSettings.DatabaseSettings.Server};Initial Catalog={dataMigrationSettings.DatabaseSettings.Database};User ID={dataMigrationSettings.DatabaseSettings.Username};Password={dataMigrationSettings.DatabaseSettings.Password};Persist Security Info=False;MultipleActiveResultSets=True";
            }

        }


        /// <summary>
        /// Executes Customer Reset Job.
        /// </summary>
        /// <param name="manualRun">If the call is manually triggered by the user</param>
        /// <param name="jobToManuallyExecute">customer reset</param>
        /// <returns></returns>
        public bool TriggerCustomerResetJob(bool manualRun = false, CustomerResetModel jobToManuallyExecute = null)
        {
            _logger?.Info($"Service run @{DateTime.Now}");
            // A manual run processes only the given job, ignores its next run date, and writes
            // neither the next run date nor a failure record. A scheduled run processes every job
            // returned by GetCustomerResetJobs(true).
            List<CustomerResetModel> jobs = new List<CustomerResetModel>();
            // The result reflects only the last job that was not skipped. If one job fails and a
            // later one succeeds, the method returns true. If every job is skipped, it stays
            // false.
            bool isSuccessStatus = false;
            if (manualRun)
            {
                jobs.Add(jobToManuallyExecute);
            }
            else
            {
                jobs = CommonDataAccessHelper.GetCustomerResetJobs(true);
            }

            _logger?.Info($"Total resets to process {jobs.Count}");
            foreach (var job in jobs)
            {

                _logger?.Info($"Job found for execution is {job.Filename}.");

                try
                {
                    if (job.NextRunDate > DateTime.Now && !manualRun)
                    {
                        _logger?.Info($"Job found {job.Filename} but the next run date is {job.NextRunDate}");
                        continue;
                    }

                    _logger?.Info($"Processing job for {job.Filename}");
                    // The job is marked as processing before its script runs; both the success
                    // path and the catch block clear the mark with UpdateTaskAsDoneProcessing.
                    CommonDataAccessHelper.UpdateTaskAsCurrentlyProcessing(job.Id);

                    var nextRunDate = DateTime.Now;
                    _logger?.Info("Executing the method GetDataFromDb().");
                    var dataset = GetDataFromDb(job);

                    // The next run date is the first cell of the first row of the last result
                    // table. With one table both branches pick Tables[0]; with three tables the
                    // else branch picks Tables[2]. A cell that does not parse as a date, an empty
                    // table, or a result with no tables throws and is handled by the catch block.
                    _logger?.Info($"Trying to parse next run date.");               
                    //check if table count is 1 means the procedure doesn't have an output to display
                    if(dataset.Tables.Count == 1)
                    {
                        nextRunDate = Convert.ToDateTime(dataset.Tables[0].Rows[0][0].ToString());

                    }
                    else
                    {
                        //next run date needs to be from the last table
                        nextRunDate = Convert.ToDateTime(dataset.Tables[dataset.Tables.Count - 1].Rows[0][0].ToString());
                    }
                    _logger?.Info($"Paresed next run date is {nextRunDate}");




                    // The script version of SendEmailNotification catches and logs its own errors,
                    // so a mail failure does not fail the job.
                    if (GeneralConfig.SendEmailNotification)
                    {
                        _logger?.Info($"Attempting to send an email.");
                        SendEmailNotification(job);
                    }

                    if (!manualRun)
                    {
                        _logger?.Info($"Updating next run date to {nextRunDate}");
                        CommonDataAccessHelper.UpdateTaskNextRunDate(job.Id, nextRunDate);

                        // Only a successful scheduled run clears the shared counter, so the next
                        // failure after it sends an error email again.
                        Globals.ResetErrorCounter = 0; // Reset Error Counter
                    }


                    isSuccessStatus = true;
                    CommonDataAccessHelper.UpdateTaskAsDoneProcessing(job.Id);

                    _logger?.Info($"Done executing the job {job.Filename}.");
                }
                catch (Exception ex)
                {
                    _logger?.Error(ex);
                    isSuccessStatus = false;
                    Globals.ResetErrorCounter++;


                    if (!manualRun)
                    {
                        // A failure record is written at most once per job per day. RunDate holds
                        // the scheduled run time that failed, not the current time.
                        if (!CommonDataAccessHelper.JobFailureAlreadyExist(job.Id, DateTime.Today.Date))
                        {
                            CommonDataAccessHelper.InsertFailedJob(new FailedJobModel()
                            {
                                JobId = job.Id,
                                JobType = JobType.CustomerReset,
                                RunDate = job.NextRunDate,
                                Exception = ex.Message
                            });

                        }

                    }

                    CommonDataAccessHelper.UpdateTaskAsDoneProcessing(job.Id);

                    // The counter is shared by both job kinds and is reset only by a successful
                    // scheduled run. For example, three failing jobs in a row give counts 1, 2 and
                    // 3, and send one email.
                    if (Globals.ResetErrorCounter == 1)
                        SendErrorNotification(job);


                }

            }

            return isSuccessStatus;
        }


        /// <summary>
        /// Executes Dynamic reset Job
        /// </summary>
        /// <param name="manualRun">If the call is manually triggered by the user</param>
        /// <param name="jobToManuallyExecute">Dynamic Reset Schedule to process when manualRun is yes</param>
        /// <returns></returns>
        public async Task<bool> TriggerDynamicResetJob(bool manualRun = false, MealPlanDto jobToManuallyExecute = null)
        {
            _logger?.Info($"Executing TriggerCustomerResetJob().");
            List<MealPlanDto> jobs = new List<MealPlanDto>();
            bool succeeded = false;
            // As with script jobs, a manual run handles only the given plan and neither checks nor
            // stores its next run date. A scheduled run takes every plan from GetMealPlan(true).
            if (manualRun)
            {
                jobs.Add(jobToManuallyExecute);
            }
            else
            {
                jobs = _dataAccess.GetMealPlan(true).ToList();
            }

            _logger?.Info($"Total job found {jobs.Count}.");
            foreach (var job in jobs)
            {
                _logger?.Info($"Job found for execution is {job.MealPlanName}.");

                try
                {
                    if (!manualRun)
                    {
                        // NextRun is nullable. A plan without one passes this check, then throws
                        // at NextRun.Value below, and the catch block handles it.
                        if (job.NextRun > DateTime.Now)
                        {
                            _logger?.Info($"Job {job.MealPlanName} skip to execute because next run date is {job.NextRun}");
                            continue;
                        }

                    }

                    DateTime nextRun;

                    _logger?.Info($"Executing job {job.MealPlanName}. with next run date of {job.NextRun}");

                    await _dataAccess.UpdateProcessingStatus(job.MealPlanID, true);

                    _logger?.Info($"Executing the method ExecuteResetQueryAsync().");
                    // The last run is recorded only when the query returned a count above zero.
                    // The next run date is still advanced when the count is zero.
                    if (await ExecuteResetQueryAsync(job))
                    {
                        _logger?.Info($"ExecuteResetQueryAsync() call is successfull.");
                        await _dataAccess.UpdateLastRun(job.NextRun.Value, job.MealPlanID);

                    }
                    else
                    {
                        _logger?.Info($"ExecuteResetQueryAsync() call is failed.");
                    }

                    _logger?.Info($"Trying to calculate next run date.");

                    // The next run is computed from the plan's scheduled NextRun and its
                    // frequency, not from the current time.
                    var resetFrequency = (ResetFrequency)job.ResetFrequency;

                    var calculator = new ResetNextRunDateCalculator(job.NextRun.Value, resetFrequency);

                    nextRun = calculator.ComputeNextRunDate();

                    _logger?.Info($"Calculated next run date is {nextRun}");

                    if (!manualRun)
                    {
                        _logger?.Info($"Trying to update the next run date with {nextRun}");
                        await _dataAccess.UpdateNextRun(nextRun, job.MealPlanID);

                        Globals.ResetErrorCounter = 0; // Reset Error Counter
                    }

                    _logger?.Info($"Updating job {job.MealPlanName} as done.");
                    // The processing mark is cleared before the email goes out. The meal plan
                    // email method does not catch its own errors, so a mail failure lands in the
                    // catch block, counts as a failed run and clears the mark a second time.
                    await _dataAccess.UpdateProcessingStatus(job.MealPlanID, false);

                    _logger?.Info($"Done executing the job {job.MealPlanName}.");

                    if (GeneralConfig.SendEmailNotification)
                    {
                        _logger?.Info($"Trying to send email notification.");
                        SendEmailNotification(job);

                    }

                    succeeded = true;
                }
                catch (Exception e)
                {
                    _logger?.Error($"Error occured while executing job {job.MealPlanName}", e);
                    succeeded = false;
                    Globals.ResetErrorCounter++;
                    // Clearing the mark here ensures the plan is not left marked as processing
                    // after an exception.
                    await _dataAccess.UpdateProcessingStatus(job.MealPlanID, false);


                    // Uses the same shared counter as script jobs, so only the first failure in a
                    // series sends an error email.
                    if (Globals.ResetErrorCounter == 1)
                        SendErrorNotification(job);

                }
            }

            // As with script jobs, the result reflects only the last plan that was not skipped.
            return succeeded;

        }

        /// <summary>
        /// Reads the script at the job's Path and substitutes every exact &lt;&lt;enddate&gt;&gt;
        /// with NextRunDate as two-digit month/day, four-digit year and 24-hour hour:minute. It
        /// then runs the script against the connection string set up in the constructor and returns
        /// all result tables. Exceptions reach the catch block in TriggerCustomerResetJob.
        /// </summary>
        private DataSet GetDataFromDb(CustomerResetModel schedule)
        {

            try
            {
                _logger?.Info($"Attempt to process script of {schedule.Filename}");
                string lines = FileHelper.Read(schedule.Path);
                string endDate = "<<enddate>>";
                var dateTs = schedule.NextRunDate;
                return CommonDataAccessHelper.DataSetQuery(lines.Replace(endDate, dateTs.ToString("MM/dd/yyyy HH:mm")), GeneralConfig.sicConnectionDb);


            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads {QueriesSourcePath}/{MealPlanID}.sql, so plan ID 42 reads "…/42.sql". It fills the
        /// placeholders, executes the query and returns true only when ExecuteCommandQueryAsync
        /// returns a count above zero. Exceptions reach TriggerDynamicResetJob.
        /// </summary>
        private async Task<bool> ExecuteResetQueryAsync(MealPlanDto schedule)
        {
            try
            {
                string query = FileHelper.Read($"{CustomerResetConfig.QueriesSourcePath}/{schedule.MealPlanID}.sql");

                return await CommonDataAccessHelper.ExecuteCommandQueryAsync(ReplaceQueryParameter(query, schedule)) > 0;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Fills {reset_file} with the file name, or an empty string when it is null. When EmailTo
        /// is set, it is appended to the report recipients with a comma, so lists A and B give
        /// "A,B". Any failure is logged and swallowed.
        /// </summary>
        private void SendEmailNotification(CustomerResetModel job)
        {
            try
            {
                var emailTemplate = _emailTemplateProvider.GetEmailTemplate(ZaltaLinDefaultDirectory.ResetEmailTemplateSource);
                emailTemplate = emailTemplate.Replace("{reset_file}", job.Filename ?? "");

                var subject = GeneralConfig.SiteInformation.Name + " - Reset";

                var to = GeneralConfig.ReportRecipientsEmail;
                if (!String.IsNullOrEmpty(job.EmailTo))
                {
                    to = GeneralConfig.ReportRecipientsEmail + "," + job.EmailTo;
                }

                _mailer.SendEmail(to, subject, emailTemplate, null, true);
                _logger?.Info($"Email is successfully sent.");
            }
            catch (Exception e)
            {
                _logger?.Error("Failed sending of email", e);
            }


        }

        /// <summary>
        /// Uses the same template as the script version, but a non-empty EmailTo replaces the
        /// report recipients instead of being added to them. Exceptions are not caught here.
        /// </summary>
        private void SendEmailNotification(MealPlanDto job)
        {

            var emailTemplate = _emailTemplateProvider.GetEmailTemplate(ZaltaLinDefaultDirectory.ResetEmailTemplateSource);
            emailTemplate = emailTemplate.Replace("{reset_file}", job.MealPlanName ?? "");

            var subject = GeneralConfig.SiteInformation.Name + " - Reset";

            var to = GeneralConfig.ReportRecipientsEmail;
            if (!String.IsNullOrEmpty(job.EmailTo))
            {
                to = job.EmailTo;
            }

            _mailer.SendEmail(to, subject, emailTemplate, null, true);


        }

        /// <summary>
        /// Sends to the logs recipients. The message names the file and the current local time, not
        /// the exception text.
        /// </summary>
        private void SendErrorNotification(CustomerResetModel job)
        {
            var emailTemplate = _emailTemplateProvider.GetEmailTemplate(ZaltaLinDefaultDirectory.GenericEmailTemplateForError);
            emailTemplate = emailTemplate.Replace("{error_message}", $"{job.Filename} as of {DateTime.Now}");
            var subject = GeneralConfig.SiteInformation.Name + " - Error";

            _mailer.SendEmail(GeneralConfig.ReportLogsRecipientsEmail, subject, emailTemplate, null, true);
        }

        /// <summary>
        /// Adds the plan's scheduled next run to the message and leaves the choice of recipients to
        /// the mailer's own SendErrorNotification.
        /// </summary>
        private void SendErrorNotification(MealPlanDto job)
        {
            var emailTemplate = _emailTemplateProvider.GetEmailTemplate(ZaltaLinDefaultDirectory.GenericEmailTemplateForError);
            emailTemplate = emailTemplate.Replace("{error_message}", $"{job.MealPlanName} with next run date of {job.NextRun} as of {DateTime.Now}");
            var subject = GeneralConfig.SiteInformation.Name + " - Error";
            _mailer.SendErrorNotification(subject, emailTemplate, true);
        }

        /// <summary>
        /// Fills &lt;&lt;enddate&gt;&gt; with NextRun in the same format that GetDataFromDb uses
        /// for script jobs. &lt;&lt;MealCount&gt;&gt; and &lt;&lt;Dollar&gt;&gt; take each value's
        /// ToString output. NextRun.Value throws when the plan has no next run.
        /// </summary>
        private string ReplaceQueryParameter(string query, MealPlanDto schedule)
        {
            // The placeholders must match their exact case in the script; the rest of the query
            // is kept as written.
            return new StringBuilder(query).Replace("<<enddate>>", schedule.NextRun.Value.ToString("MM/dd/yyyy HH:mm"))
                                       .Replace("<<MealCount>>", schedule.MealCount.ToString())
                                       .Replace("<<Dollar>>", schedule.Dollar.ToString())
                                       .ToString();
        }

    }
}
