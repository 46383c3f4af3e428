/*
 * Runs report jobs. Each job is flagged as in process, its CSV is fetched through RemoteCaller and
 * written under the job's OutputPath with a timestamped name, then optionally emailed as an
 * attachment and uploaded by FTP, and finally flagged as done. A manual run handles only the job
 * passed in. A scheduled run loads idle jobs from DataManager, skips those not yet due, and moves
 * each finished job's next run one day ahead. Failures inside the per-job work are written to
 * SIA_FailedJobs through LogFailedJobAsync, and the loop goes on with the next job.
 */
using log4net;
using Newtonsoft.Json.Linq;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Infrastructure;
using ZaltaLin.Service.Helper.Jobs.GenericReporting.Model;
using ZaltaLin.Service.Helper.Model;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ZaltaLin.Service.Helper.Jobs.GenericReporting.Dto;

namespace ZaltaLin.Service.Helper.Jobs.GenericReporting
{
    public class JobProcessor : IJobProcessor
    {
        private readonly GeneralCustomConfigurationModel _generalConfig;
        private readonly GenericReportCustomConfig _customConfig;
        private readonly ILog _logger = LogManager.GetLogger("JobProcessor");
        private readonly IEmailTemplateProvider _emailTemplateProvider;
        private readonly IMailer _mailer;

        public JobProcessor(GeneralCustomConfigurationModel generalConfig, GenericReportCustomConfig customConfig)
        {
            // A missing configuration stops construction with a NullReferenceException carrying
            // the type name.
            _generalConfig = generalConfig ?? throw new NullReferenceException(nameof(GeneralCustomConfigurationModel));
            _customConfig = customConfig ?? throw new NullReferenceException(nameof(GenericReportCustomConfig));

            // Mailer and template provider are built here from the general configuration rather
            // than passed in.
            _mailer = new Mailer(generalConfig, _logger);
            _emailTemplateProvider = new TextFileProvider();
        }

    
        public async Task<Dictionary<ReportJob, bool>> ProcessAsync(ReportJob manualJob = null, bool manualRun = false)
        {
            Dictionary<ReportJob, bool> result = new Dictionary<ReportJob, bool>();
            var jobs = new List<ReportJob>();
            var dataManager = new DataManager();
            // Manual runs ignore the database list; with no job given, nothing is processed.
            if (manualRun)
            {
                if (manualJob != null)
                {
                    jobs.Add(manualJob);
                }
            }
            else
            {
               // Passing false hides jobs whose OnProcess flag is set, so a job still running in
               // another pass is not picked up twice.
               jobs= (await dataManager.GetJobAsync(false)).ToList();
            }
            foreach (var job in jobs)
            {
                if (!manualRun)
                {
                    // Scheduled jobs run only once their NextRunDatetime is now or earlier; manual
                    // runs ignore the schedule.
                    if (job.NextRunDatetime.Value > DateTime.Now)
                    {
                        continue;
                    }
                }
                try
                {
                    // Set first so overlapping scheduled passes skip this job while it runs; it is
                    // cleared after the try below.
                    await dataManager.MarkJobAsOnProcessAsync(job.Id);
                    var remotecaller = new RemoteCaller(_generalConfig, _customConfig);
                    var rawdata = await remotecaller.GetConnectedLivingReportAsync(job);
                    // RemoteCaller returns null both when authentication fails and when the report
                    // request fails or throws.
                    if (rawdata == null)
                    {
                        await LogFailedJobAsync(job,"Failed to retrieve report from API");
                        continue;
                    }
                    if (rawdata != null && rawdata.FileContent==null)
                    {
                        await LogFailedJobAsync(job, "No data has been returned from API");
                        continue;
                    }
                    // 24-hour clock, so a morning and an afternoon run never share a name.
                    var formattedFilename = job.FileName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + rawdata.FileExtension;
                    var saveToPath = Path.Combine(job.OutputPath, formattedFilename);
                    File.WriteAllBytes(saveToPath, rawdata.FileContent);
                   
                    if (!manualRun)
                    {
                        // The next run is the old due time plus one day, not now plus one day. A
                        // job due at 06:00 that ran at 09:15 falls due again at 06:00 the
                        // following day, and a job several days behind stays due on later passes
                        // until it catches up.
                        var nextRunDate = job.NextRunDatetime.Value.AddDays(1);
                        await dataManager.UpdateNextRunDateAsync(new ReportJob { Id = job.Id, NextRunDatetime = nextRunDate });
                    }
                    // Email goes before FTP; both use the file just written, and an FTP failure is
                    // only logged.
                    if (_customConfig.SendEmailNotification)
                    {
                        SendEmailNotification(new FileModel { Filename = formattedFilename, FilePath = saveToPath }, job);
                    }
                    if (_customConfig.UploadToFtp)
                    {
                        UploadUsingFtp(saveToPath, job);
                    }
                }
                catch (Exception ex)
                {
                    _logger?.Error(ex);
                   await  LogFailedJobAsync(job, ex.Message);
                }
                // Runs after success or a caught exception, so the job becomes visible to
                // scheduled runs again.
                await dataManager.MarkJobAsDoneProcessAsync(job.Id);
            }
            return result;
        }

        /// <summary>
        /// RunDate is the job's due time, not the moment of failure; InsertFailedJobAsync stores
        /// that moment separately as Created.
        /// </summary>
        private async Task<int> LogFailedJobAsync(ReportJob item, string errorMessage)
        {
            var failedJob = new FailedJobModel
            {
                JobType = JobType.GenericReporting,
                Id = item.Id,
                RunDate = item.NextRunDatetime.Value,
                Exception = errorMessage
            };

            var dataManager = new DataManager();
            return await dataManager.InsertFailedJobAsync(failedJob);
        }

        private void SendEmailNotification(FileModel attachment, ReportJob job)
        {
            // The {ftp_path} and {report_filename} placeholders are filled in; a null FTP path
            // becomes empty text.
            var message = _emailTemplateProvider.GetEmailTemplate(ZaltaLinDefaultDirectory.ConnectedLivingReport);
            message = message.Replace("{ftp_path}", _customConfig.Ftp.FtpPath??"");
            message = message.Replace("{report_filename}", attachment?.Filename);

            string subject = $"{_generalConfig.SiteInformation.Name} - Report";

            // Recipients come from the general configuration, not from the job.
            string email = _generalConfig.ReportRecipientsEmail;
            Dictionary<string, string> attachments = null;

            if (attachment != null)
            {
                // Keyed by the file name the mail shows, with the local path as the value.
                attachments = new Dictionary<string, string>();
                attachments.Add(attachment.Filename, attachment.FilePath);
            }

            _mailer.SendEmail(email, subject, message, attachments, isBodyHtml: true);
        }

        private void SendErrorEmailNotification(ChargeReportModel job)
        {
            var message = _emailTemplateProvider.GetEmailTemplate(ZaltaLinDefaultDirectory.GenericEmailTemplateForError);
            // The error text is the job's file name followed by the current local time.
            message = message.Replace("{error_message}", $"{job.Filename} as of {DateTime.Now}");

            string subject = $"{_generalConfig.SiteInformation.Name} - Error";

            _mailer.SendErrorNotification(subject, message, isBodyHtml: true);
        }

        private void UploadUsingFtp(string localSourcePath, ReportJob job)
        {
            try
            {
                // Built per upload from the FTP settings; any error here is logged and swallowed,
                // so the job still counts as processed.
                var ftpHelper = new Utilities.FtpHelper(_customConfig.Ftp.Host, _customConfig.Ftp.Port, _customConfig.Ftp.Username, _customConfig.Ftp.Password, false, "", false);
                // Takes the text after the last backslash, so "out\Daily.csv" gives "Daily.csv".
                // With no backslash, LastIndexOf returns -1, the start becomes 0, and the whole
                // path is used.
                var filename = localSourcePath.Substring(localSourcePath.LastIndexOf("\\") + 1);
                ftpHelper.UploadFile(filename, _customConfig.Ftp.FtpPath, localSourcePath);
            }
            catch (Exception ex)
            {
                _logger?.Error(ex);
            }
        }
    }
}
