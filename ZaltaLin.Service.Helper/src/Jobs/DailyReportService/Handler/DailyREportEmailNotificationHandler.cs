/*
 * Emails the daily report file to the configured recipients, but only when the job's custom config
 * turns notifications on. It puts the local folder path into a fixed HTML body and builds the
 * subject from the site name. It attaches the file whose name and path are already stored on the
 * request, then sends the message as HTML. If sending fails, the job is marked as done processing
 * and the error is logged instead of rethrown.
 */
using Exceptionless;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using ZaltaLin.Service.Helper.Infrastructure;
using ZaltaLin.Service.Helper.Model.DailyReport;
using ZaltaLin.Service.Helper.Utilities;

namespace ZaltaLin.Service.Helper.Jobs.DailyReportService.Handler
{
    public class DailyREportEmailNotificationHandler : IDailyReportReceiver<DailyReportJobModel>
    {
        private readonly ILog _logger = LogManager.GetLogger("DailyREportEmailNotificationHandler");
        private readonly IEmailTemplateProvider _emailTemplateProvider;
        private readonly IMailer _mailer;

        public DailyREportEmailNotificationHandler(IMailer mailer, IEmailTemplateProvider templateProvider)
        {
            _mailer = mailer;
            _emailTemplateProvider = templateProvider;
        }

        public void Handle(DailyReportJobModel request)
        {
            if (request.CustomConfig.SendEmailNotification)
            {
                string bodyTemplate =
                    @"Good Day,
                                    <br><br><br>
                                    A new daily syncing file was generate on {local_path} folder.                                   
                                    <br><br><br>

                                    We are here to serve you,<br>
                                    PrisaTro Inc.";

                // A null folder path is replaced with an empty string, so the sentence simply has
                // nothing where the path would be.
                bodyTemplate = bodyTemplate.Replace("{local_path}", request.CustomConfig.LocalPathFile ?? "");

                string emailTitle = request.GeneralConfig.SiteInformation.Name + " - Daily Syncing Report";
                string reportRecipientsEmail = request.CustomConfig.ReportRecipientsEmail;

                var attachments = new Dictionary<string, string>();
                // The attachment key is the bare file name the recipient sees, and the value is
                // the full local path to read. This line runs outside the try, so an exception
                // here propagates to the caller.
                attachments.Add(Path.GetFileName(request.EmailAttachmentFilename), request.EmailAttachmentFilepath);
                try
                {
                    _mailer.SendEmail(reportRecipientsEmail, emailTitle, bodyTemplate, attachments, true);
                }
                catch (Exception e)
                {
                    DailyReportJobDataAccess.UpdateTaskAsDoneProcessing(request.Job.Id);
                    _logger?.Error(e);
                }
                // The path is cleared whether the send succeeded or failed.
                request.EmailAttachmentFilepath = "";
            }
        }
       
    }
}
