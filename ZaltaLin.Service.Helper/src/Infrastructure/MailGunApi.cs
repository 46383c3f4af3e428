/*
 * Sends mail through the Mailgun HTTP API. SendEmail builds one POST to the configured domain's
 * messages resource, with basic auth, sender and domain taken from AppConfig and the recipients,
 * subject, body and attachments from its arguments. SendErrorNotification routes to SendEmail with
 * the report recipients from the general configuration. SendEmail catches every exception and logs
 * it, as it does a non-OK status, so callers get no failure signal.
 */
using log4net;
using Newtonsoft.Json.Linq;
using RestSharp;
using RestSharp.Authenticators;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace ZaltaLin.Service.Helper.Infrastructure
{
    public class MailGunApi : IMailer
    {
        private GeneralCustomConfigurationModel _generalConfig;
        private ILog _logger;
        private AppConfig _appConfig;
        public MailGunApi(GeneralCustomConfigurationModel generalConfig, ILog logger, AppConfig appConfig)
        {
            _generalConfig = generalConfig;
            _logger = logger;
            _appConfig = appConfig;
        }
        public void SendEmail(string to, string subject, string body, Dictionary<string, string> attachments = null, bool isBodyHtml = false)
        {
            _logger?.Info("Sending email via mail gun api...");
            try
            {
                var client = new RestClient();
                client.BaseUrl = new Uri("https://api.mailgun.net/v3");
                client.Authenticator =
                        new HttpBasicAuthenticator("api",
                                                    _appConfig.MailGunApiKey);
                RestRequest request = new RestRequest();
                request.AddParameter("domain", _appConfig.MailGunDomain, ParameterType.UrlSegment);
                request.Resource = $"{_appConfig.MailGunDomain}/messages";
                request.AddParameter("from", _appConfig.FromEmail);
                // Splits on commas and drops empty pieces, adding one "to" parameter per
                // recipient; "a,,b" gives two. Pieces are not trimmed, so a space after a comma
                // stays part of the address, and a null list throws inside the try and is only
                // logged.
                foreach (string mailRecipient in to.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries))
                {
                    request.AddParameter("to", mailRecipient);
                }
                request.AddParameter("subject", subject);
                // Mailgun receives either an html or a text body field for the message, never
                // both.
                if (isBodyHtml)
                {
                    request.AddParameter("html", body);
                }
                else
                {
                    request.AddParameter("text", body);
                }
                if (attachments != null && attachments.Count > 0) {
                    // Only the dictionary values are used, as file paths handed to AddFile; the
                    // keys play no part.
                    foreach (KeyValuePair<string, string> pairs in attachments) {
                        request.AddFile("attachment", pairs.Value);
                    }
                }
                request.Method = Method.POST;
                var response = client.Execute(request);
                // Any status other than 200, including other 2xx codes, is logged as an error with
                // the whole response object; nothing is thrown.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    _logger?.Error(response);
                }
            }
            catch (Exception ex)
            {
                _logger?.Error(ex);
            }
        }
        /// <summary>
        /// Sends to the configuration's error recipients (ReportLogsRecipientsEmail) through the same
        /// Mailgun call; a failure is logged as in SendEmail.
        /// </summary>
        public void SendErrorNotification(string subject, string body, bool isBodyHtml = false)
        {
            SendEmail(_generalConfig.ReportLogsRecipientsEmail, subject, body, null, isBodyHtml);
        }
    }
}
