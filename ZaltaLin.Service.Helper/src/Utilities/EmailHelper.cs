/*
 * Builds and sends one mail message per call over SMTP. The configured account is both the sender
 * address and the login. SendErrorNotification is SendEmail aimed at the configured recipient list
 * with no attachments, and every failure ends in the catch below.
 */
using log4net;
using ZaltaLin.Service.Helper.Model;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;

namespace ZaltaLin.Service.Helper.Utilities
{
    /// <summary>
    /// Sends mail over SMTP from the account in GeneralCustomConfigurationModel.EmailAccount, with
    /// the server settings ServiceEmailAlert uses. Failures are logged, not thrown.
    /// </summary>
    public class EmailHelper
    {
        private readonly GeneralCustomConfigurationModel _generalConfig;
        private readonly ILog _logger;

        public EmailHelper(GeneralCustomConfigurationModel generalConfig, ILog logger)
        {
            _generalConfig = generalConfig;
            _logger = logger;
        }

        /// <summary>
        /// to is a comma-separated list; attachments maps a file name to its path.
        /// </summary>
        public void SendEmail(string to, string subject, string body, Dictionary<string, string> attachments, bool isBodyHtml)
        {
            try
            {
                var account = _generalConfig.EmailAccount;
                // Client and message are both disposed after each send, so nothing is reused
                // between calls.
                using (var smtpClient = new SmtpClient
                {
                    Host = "smtp.alerts.example",
                    Port = 587,
                    EnableSsl = true,
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    UseDefaultCredentials = false,
                    Credentials = new NetworkCredential(account.Username, account.Password)
                })
                using (var message = new MailMessage())
                {
                    foreach (var email in to.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        message.To.Add(email);
                    }
                    // Account gives the From address while Username and Password do the login, so
                    // the two may differ.
                    message.From = new MailAddress(account.Account);
                    message.Subject = subject;
                    message.Body = body;
                    message.IsBodyHtml = isBodyHtml;
                    if (attachments != null)
                    {
                        foreach (var attachment in attachments)
                        {
                            // Each value is a file path opened from disk and its key becomes the
                            // name the recipient sees; a missing file throws, is logged, and no
                            // mail goes out.
                            message.Attachments.Add(new Attachment(attachment.Value) { Name = attachment.Key });
                        }
                    }
                    smtpClient.Send(message);
                }
            }
            catch (Exception ex)
            {
                // With no logger the failure is dropped without a trace.
                _logger?.Error(ex);
            }
        }

        /// <summary>
        /// Sends to ReportLogsRecipientsEmail.
        /// </summary>
        public void SendErrorNotification(string subject, string body, bool isBodyHtml)
        {
            SendEmail(_generalConfig.ReportLogsRecipientsEmail, subject, body, null, isBodyHtml);
        }
    }
}
