/*
 * Sends the import notification e-mail for a request whose source flags are still set, using an
 * injected template provider and mailer. It fills the template with the file source and the
 * attachment name left by DataQueryHandler, picks one attachment file and sends. It then resets
 * the report fields on the shared request.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Security.Cryptography.X509Certificates;



using log4net;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Infrastructure;
using ZaltaLin.Service.Helper.Jobs.ImportService;

using ZaltaLin.Service.Helper.Jobs.ImportService.DataAccess;


namespace ZaltaLin.Service.Helper.Jobs.ImportService.Handler
{
    public class EmailNotificationHandler : IReceiver<ImportJobModel>
    {
        readonly ILog _logger = LogManager.GetLogger("EmailNotificationHandler");
        private IEmailTemplateProvider _emailTemplateProvider;
        private IMailer _mailer;

        public EmailNotificationHandler(IMailer mailer, IEmailTemplateProvider templateProvider)
        {
            _mailer = mailer;
            _emailTemplateProvider = templateProvider;
        }

        public void Handle(ImportJobModel request)
        {
            // Upstream failures clear these flags, so a failed import sends no e-mail. When both
            // flags are set, the local path wins because it is assigned last.
            if (request.HasFileToProcessFromFtp || request.HasFileToProcessFromLocal)
            {
                string fileSource = string.Empty;

                if (request.HasFileToProcessFromFtp)
                    fileSource = "Ftp " + request.CustomConfig.Ftp.FtpPath;

                if (request.HasFileToProcessFromLocal)
                    fileSource = request.CustomConfig.LocalPathOfImportFile;

                if (request.CustomConfig.SendEmailNotification)
                {
                    string template = _emailTemplateProvider.GetEmailTemplate(ZaltaLinDefaultDirectory.ImportEmailTemplateSource);
                    template = template.Replace("{ftp_path}", fileSource ?? "");
                    template = template.Replace("{report_filename}", request.EmailAttachmentFilename);

                    var subject = request.GeneralConfig.SiteInformation.Name + " - Import";
                    var recipientTo = request.GeneralConfig.ReportRecipientsEmail;

                    Dictionary<string, string> attachment = new Dictionary<string, string>();

                    // Exactly one attachment is added, keyed by file name with the full path as
                    // value. The choice goes in this order: the before/after report, then the file
                    // found by a directory scan, then the staged FilePathToProcess.
                    if (request.HasOutputForEmailAttachment && !string.IsNullOrEmpty(request.EmailAttachmentFilepath))
                    {
                        attachment.Add(Path.GetFileName(request.EmailAttachmentFilepath), request.EmailAttachmentFilepath);
                    }
                    else if (!string.IsNullOrEmpty(request.HasFileProcessFromLocal))
                    {
                        attachment.Add(Path.GetFileName(request.HasFileProcessFromLocal), request.HasFileProcessFromLocal);
                    }
                    else
                    {
                        attachment.Add(Path.GetFileName(request.FilePathToProcess), request.FilePathToProcess);
                    }

                    // When the EnabledAttachment setting is false, only a Census.csv import drops
                    // its attachment; other imports still attach. A missing setting throws here.
                    if (!Convert.ToBoolean(ConfigurationManager.AppSettings["EnabledAttachment"].ToString()) && request.ImportFilename.ToString() == "Census.csv")
                    {
                        attachment = null;
                    }

                    try
                    {
                        _mailer.SendEmail(recipientTo, subject, template, attachment, true);
                    }
                    catch (Exception e)
                    {
                        // A send failure marks the task done processing and is logged, not
                        // rethrown.
                        ImportJobDataAccess.UpdateTaskAsDoneProcessing(request.Job.Id);
                        _logger?.Error(e);
                    }

                    // Resetting the report fields stops a later pass over the same request from
                    // attaching a stale report. The fields stay set when notifications are
                    // disabled.
                    request.HasOutputForEmailAttachment = false;
                    request.EmailAttachmentFilepath = "";
                }
            }
        }
    }
}
