/*
 * Builds plain-text alert messages for service start and shutdown, realtime sync start and stop,
 * and a resident import notice, and sends each one through a single SMTP routine. Each public
 * method gets its recipients from GetServiceEmails, builds the subject and body from the machine
 * name and the local time, and returns whatever Send returns. Failures come back as false, not as
 * exceptions.
 */
using log4net;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Infrastructure;
using System;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;

namespace ZaltaLin.Service.Helper.Utilities
{
    /// <summary>
    /// Sends plain-text alert emails for service and sync events to the addresses read from the
    /// service email template.
    /// </summary>
    public class ServiceEmailAlert
    {
        /// <summary>
        /// Set once in the constructor to a TextFileProvider, and used only to read the recipient
        /// list.
        /// </summary>
        private IEmailTemplateProvider _templateProvider;
        /// <summary>
        /// Comma-separated, so Send splits it into three separate recipients.
        /// </summary>
        private string _defaultServiceEmail = $"ops.one@alerts.example,ops.two@alerts.example,ops.three@alerts.example";
        public ServiceEmailAlert()
        {
            _templateProvider = new TextFileProvider();
        }
        public bool SendEmailAlertOnWindowsServiceStarts(string serviceName)
        {          
            // The machine name goes into both the subject and the body, so each alert names the
            // host that sent it.
            var computerName = Environment.MachineName;
            string emails = GetServiceEmails();

            var subject = computerName + " " + serviceName + " Service Started";
            // DateTime.Now is local time, formatted with the current culture's default pattern.
            var body = $"{computerName} {serviceName} Service Started @{DateTime.Now}";

            // A false result here means the message was not sent; no exception reaches the caller.
            return Send(serviceName, emails, subject, body);
        }

        public bool SendEmailAlertOnWindowsServiceShutdown(string serviceName)
        {
            var computerName = Environment.MachineName;
            string emails = GetServiceEmails();
           
            var subject = computerName + " " + serviceName + " Service Shutdown";
            var body = $"{computerName} {serviceName} Service Shutdown @{DateTime.Now}";

            return Send(serviceName, emails, subject, body);
        }

        public bool SendEmailAlertOnRealtimeSyncStopped(string errorMessage)
        {
            var computerName = Environment.MachineName;
            string emails = GetServiceEmails();

            var subject = computerName + " Realtime Sync Stopped";
            // The errorMessage is inserted as given, so a null value leaves nothing after "due
            // to".
            var body = $"{computerName} Realtime sync stopped @{DateTime.Now} due to {errorMessage}";

            // The service name passed on here is not used by Send.
            return Send("Realtime Downstream", emails, subject, body);
        }

        public bool SendEmailAlertOnRealtimeSyncStarted()
        {
            var computerName = Environment.MachineName;
            string emails = GetServiceEmails();

            var subject = computerName + " Realtime Sync Started";
            var body = $"{computerName} Realtime sync started @{DateTime.Now}";

            return Send("Realtime Downstream", emails, subject, body);
        }

        /// <summary>
        /// The name, customer number and email parameters are not used in the message.
        /// </summary>
        public bool SendEmailNotification(string firstname, string lastname, string customerNumber, string email)
        {          
            string emails = GetServiceEmails();

            var subject = "PCC Resident Import Notification";
            var body = "Hello! A new resident has been created and needs to be configured. Use the link below to complete the resident profile set-up as soon as possible: https://enterprise.portal.example/ ) \n\n***WARNING: Not completing the profile configuration will result in billing issues. Please complete this step as soon as possible.";

            return Send("PCC Notification", emails, subject, body);
        }

        /// <summary>
        /// Returns false when sending throws.
        /// </summary>
        private bool Send(string serviceName, string to, string subject, string body)
        {
            var from = new MailAddress("donotreply@alerts.example");
            try
            {
                // The client is built inside the try block, so an error while setting it up also
                // ends in false.
                var smtp = new SmtpClient
                {
                    Host = "smtp.alerts.example",
                    Port = 587,
                    EnableSsl = true,
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    UseDefaultCredentials = false,
                    Credentials = new NetworkCredential("donotreply@alerts.example", "<SMTP_PASSWORD>")
                };
                using (var smtpClient = smtp)
                {
                    using (var message = new MailMessage())
                    {
                        // The recipient string is a comma-separated list; empty entries are
                        // dropped, but spaces around an address are kept.
                        foreach (var email in to.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            // Add throws on a malformed address, and the catch turns that into
                            // false, so one bad entry stops the whole message.
                            message.To.Add(email);
                        }
                        message.From = from;
                        message.Subject = subject;
                        message.Body = body;
                        // Send is synchronous, so the calling thread waits until the server
                        // accepts the message or an error is thrown.
                        smtpClient.Send(message);
                    }
                }
            }
            catch (Exception)
            {
                // The exception is discarded without being logged, so the cause of a failure is
                // lost.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Falls back to the built-in address list when the template provider throws.
        /// </summary>
        private string GetServiceEmails()
        {
            try
            {
                // A null returned by the provider is passed on unchanged; Send then fails on Split
                // and returns false.
                return _templateProvider.GetEmailTemplate(ZaltaLinDefaultDirectory.ServiceEmails);
            }
            catch (Exception)
            {
            }
            return _defaultServiceEmail;
        }
    }
}
