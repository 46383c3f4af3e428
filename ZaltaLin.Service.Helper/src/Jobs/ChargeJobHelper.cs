/*
 * Runs scheduled or on-demand charge report jobs. Each due job is flagged as processing, and its
 * SQL file is filled in with the job's next run date as the end date and then executed. A result
 * with rows, or any result when the job asks for it, is written to a csv or xlsx file that is
 * emailed and may be uploaded by FTP. A scheduled run then moves the job's next run date one day
 * on, and every run, whether it succeeds or fails, clears the processing flag.
 */
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Infrastructure;
using ZaltaLin.Service.Helper.Jobs.ChargeService;
using ZaltaLin.Service.Helper.Jobs.ChargeService.Model;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ZaltaLin.Service.Helper.Jobs
{
    /// <summary>
    /// Runs the charge report jobs of SIA_ChargeJob: the job's query, the report file, the email
    /// and the FTP upload, then the next run date.
    /// </summary>
    public class ChargeJobHelper
    {
        private log4net.ILog _logger = log4net.LogManager.GetLogger("ChargeJobHelper");
        private IMailer _mailer;
        private IEmailTemplateProvider _emailTemplateProvider;
        public GeneralCustomConfigurationModel GeneralConfig { get; private set; }
        public ChargeReportCustomConfigModel ChargeReportConfig { get; private set; }

        public ChargeJobHelper(GeneralCustomConfigurationModel generalConfig, ChargeReportCustomConfigModel chargeReportConfig)
        {
            GeneralConfig = generalConfig;
            ChargeReportConfig = chargeReportConfig;
            _mailer = new Mailer(GeneralConfig, _logger);
            _emailTemplateProvider = new TextFileProvider();
        }

        /// <summary>
        /// Executes the charge report jobs.
        /// </summary>
        /// <param name="ignoreAlreadyPostedFlag">Run now from the screen: the job runs whatever its next run date, and its
        /// stored next run date is left as it is</param>
        /// <param name="job">The job to run; when null the due jobs are read from SIA_ChargeJob</param>
        public async Task<bool> TriggerChargeReportAsync(bool ignoreAlreadyPostedFlag, ChargeJobModel job = null)
        {
            // Holds the outcome of the last job actually processed, not of all jobs: a failure
            // followed by a success returns true, and with no jobs, or only jobs not yet due, it
            // stays false.
            var succeeded = false;
            var jobs = new List<ChargeJobModel>();
            if (job != null)
            {
                jobs.Add(job);
            }
            else
            {
                // A null result from the data access layer becomes an empty list, so the loop
                // simply does nothing.
                jobs = await ChargeServiceDataAccess.GetJobsAsync(true) ?? new List<ChargeJobModel>();
            }
            _logger?.Info($"Total charge jobs found {jobs.Count} @ cycle {DateTime.Now}");

            foreach (var item in jobs)
            {
                try
                {
                    // A scheduled run skips jobs whose next run date is still in the future;
                    // Convert.ToDateTime turns a null date into DateTime.MinValue, so such a job
                    // is always due.
                    if (!ignoreAlreadyPostedFlag && Convert.ToDateTime(item.NextRunDate) > DateTime.Now)
                    {
                        continue;
                    }
                    _logger?.Info($"Processing charge job {item.Filename}");
                    // The processing flag set here is cleared on both the success path and the
                    // failure path below, so any new path past this line must also reach
                    // UpdateTaskAsDoneProcessingAsync.
                    await ChargeServiceDataAccess.UpdateTaskAsCurrentlyProcessingAsync(item.Id);

                    // The job's next run date is the end date of the report.
                    var sql = FileHelper.Read(item.Path).Replace("<<enddate>>", Convert.ToDateTime(item.NextRunDate).ToString("MM/dd/yyyy HH:mm"));
                    var dataset = await ChargeServiceDataAccess.DataSetQueryAsync(sql);

                    // A result with no tables counts as empty, just like a first table with no
                    // rows; rows in later tables are not looked at.
                    var isEmpty = dataset.Tables.Count == 0 || dataset.Tables[0].Rows.Count == 0;
                    if (!isEmpty || item.EmailAndUploadWhenEmpty == 1)
                    {
                        var reportFile = WriteReport(item, dataset);
                        _logger?.Info($"Report written to {reportFile}");

                        // The email goes out before the upload, so the FTP folder named in the
                        // message is the intended one even if the upload then fails.
                        if (GeneralConfig.SendEmailNotification)
                        {
                            SendEmailNotification(item, reportFile);
                        }
                        if (item.ForUploadToFtp == 1)
                        {
                            UploadToFtp(item, reportFile);
                        }
                    }
                    else
                    {
                        _logger?.Info($"Charge job {item.Filename} returned no rows; nothing sent.");
                    }

                    if (!ignoreAlreadyPostedFlag)
                    {
                        // The new date is one day after the stored date, not after now: a job two
                        // days overdue runs on this cycle and again on the next, each time with
                        // the following end date. A run-now leaves both the date and the error
                        // counter as they are.
                        await ChargeServiceDataAccess.UpdateTaskNextRunDateAsync(item.Id, Convert.ToDateTime(item.NextRunDate).AddDays(1));
                        Globals.ChargeErrorCounter = 0;
                    }
                    await ChargeServiceDataAccess.UpdateTaskAsDoneProcessingAsync(item.Id);
                    succeeded = true;
                }
                catch (Exception ex)
                {
                    // Nothing done in the try block is undone; the next run date stays as it was,
                    // so a scheduled job that failed is due again on the next cycle.
                    _logger?.Error("An error occured while processing the " + item.Filename, ex);
                    succeeded = false;
                    Globals.ChargeErrorCounter++;

                    // The failure is stored at most once per job per day, and never for a run-now;
                    // the run date falls back to now when the stored next run date does not parse.
                    if (!ignoreAlreadyPostedFlag && !CommonDataAccessHelper.JobFailureAlreadyExist(item.Id, DateTime.Today.Date))
                    {
                        CommonDataAccessHelper.InsertFailedJob(new FailedJobModel
                        {
                            JobId = item.Id,
                            JobType = JobType.Charge,
                            RunDate = DateTime.TryParse(item.NextRunDate, out var runDate) ? runDate : DateTime.Now,
                            Exception = ex.Message
                        });
                    }
                    await ChargeServiceDataAccess.UpdateTaskAsDoneProcessingAsync(item.Id);

                    // The counter is shared by all charge jobs and reset only by a scheduled
                    // success, so the error email goes out for the first failure in a row and not
                    // for later ones, whichever job they belong to.
                    if (Globals.ChargeErrorCounter == 1)
                    {
                        SendErrorNotification(item);
                    }
                }
            }
            return succeeded;
        }

        /// <summary>
        /// Writes the report as xlsx (every table a sheet) or csv (first table) into the job's
        /// output folder and returns the file path.
        /// </summary>
        private string WriteReport(ChargeJobModel job, DataSet dataset)
        {
            // The format comes from the job, else the config, else csv, and is then trimmed,
            // stripped of a leading dot and lower-cased: " .XLSX" becomes "xlsx".
            var format = (string.IsNullOrEmpty(job.Format) ? ChargeReportConfig.ReportOutputFormat : job.Format) ?? "csv";
            format = format.Trim().TrimStart('.').ToLower();
            var outputPath = string.IsNullOrEmpty(job.OutputPath) ? ChargeReportConfig.ReportOutputPath : job.OutputPath;
            if (!Directory.Exists(outputPath))
            {
                Directory.CreateDirectory(outputPath);
            }

            // Any of the three Excel names produces an .xlsx file, while other formats are written
            // as CSV text under the given extension; for Filename "charges.sql" and format csv the
            // file is named charges_, then a yyyyMMddHHmmss stamp, then .csv.
            var isExcel = format == "xlsx" || format == "xls" || format == "excel";
            var fileName = Path.GetFileNameWithoutExtension(job.Filename) + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + (isExcel ? ".xlsx" : "." + format);
            var filePath = Path.Combine(outputPath, fileName);

            if (isExcel)
            {
                OfficeHelper.ExportDataSetToExcel(dataset, filePath);
                return filePath;
            }

            using (var writer = new StreamWriter(filePath, false))
            {
                // Only the first table is written, as a header line and one line per row; with no
                // tables the file is left empty.
                if (dataset.Tables.Count > 0)
                {
                    var table = dataset.Tables[0];
                    writer.WriteLine(string.Join(",", table.Columns.Cast<DataColumn>().Select(c => CsvValue(c.ColumnName))));
                    foreach (DataRow row in table.Rows)
                    {
                        writer.WriteLine(string.Join(",", row.ItemArray.Select(v => CsvValue(v.ToString()))));
                    }
                }
            }
            return filePath;
        }

        private static string CsvValue(string value)
        {
            // A field holding a comma, quote or line break is wrapped in quotes with its inner
            // quotes doubled, so a,"b becomes "a,""b"; other values pass through unchanged.
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            return value;
        }

        private void UploadToFtp(ChargeJobModel job, string reportFile)
        {
            var ftp = ChargeReportConfig.FtpAccount;
            var folder = FtpFolder(job);
            var ftpHelper = new FtpHelper(ftp.Host, ftp.Port, ftp.Username, ftp.Password, ftp.UseSFTP, ftp.SSHHostKey, ftp.UseAutoSSHHostKey);
            // A false return is only logged, and the job still counts as succeeded.
            if (!ftpHelper.UploadFile(Path.GetFileName(reportFile), folder, reportFile))
            {
                _logger?.Error($"Failed to upload {reportFile} to ftp folder {folder}");
            }
        }

        /// <summary>
        /// The job's own upload folder, else the FTP account's path.
        /// </summary>
        private string FtpFolder(ChargeJobModel job)
        {
            return string.IsNullOrEmpty(job.UploadToFtpFolder) ? ChargeReportConfig.FtpAccount.FtpPath : job.UploadToFtpFolder;
        }

        private void SendEmailNotification(ChargeJobModel job, string reportFile)
        {
            try
            {
                var emailTemplate = _emailTemplateProvider.GetEmailTemplate(ZaltaLinDefaultDirectory.ChargeReportEmailTemplateSource);
                emailTemplate = emailTemplate.Replace("{report_filename}", Path.GetFileName(reportFile))
                                             .Replace("{ftp_path}", job.ForUploadToFtp == 1 ? FtpFolder(job) ?? "" : "");

                var subject = GeneralConfig.SiteInformation.Name + " - Charge Report";
                var to = GeneralConfig.ReportRecipientsEmail;
                // The job's EmailTo is appended to the configured recipients with a comma, or used
                // alone when none are configured.
                if (!String.IsNullOrEmpty(job.EmailTo))
                {
                    to = String.IsNullOrEmpty(to) ? job.EmailTo : to + "," + job.EmailTo;
                }

                Dictionary<string, string> attachments = null;
                if (ChargeReportConfig.AttachGeneratedReportFileToEmailAlert)
                {
                    attachments = new Dictionary<string, string> { { Path.GetFileName(reportFile), reportFile } };
                }

                _mailer.SendEmail(to, subject, emailTemplate, attachments, true);
            }
            catch (Exception e)
            {
                // Email failures are logged and swallowed here, so they do not mark the job as
                // failed.
                _logger?.Error("Failed sending of email", e);
            }
        }

        private void SendErrorNotification(ChargeJobModel job)
        {
            try
            {
                var emailTemplate = _emailTemplateProvider.GetEmailTemplate(ZaltaLinDefaultDirectory.GenericEmailTemplateForError);
                emailTemplate = emailTemplate.Replace("{error_message}", $"{job.Filename} as of {DateTime.Now}");
                var subject = GeneralConfig.SiteInformation.Name + " - Error";
                // Sent to the log recipients rather than the report recipients; the message names
                // the job file and the time but not the exception.
                _mailer.SendEmail(GeneralConfig.ReportLogsRecipientsEmail, subject, emailTemplate, null, true);
            }
            catch (Exception e)
            {
                _logger?.Error("Failed sending of error email", e);
            }
        }
    }
}
