/*
 * IMailer implementation that hands each call to a new EmailHelper built from the stored
 * configuration and logger, so no helper instance is shared between sends; how the mail actually
 * goes out is decided by EmailHelper.
 */
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System.Collections.Generic;
using log4net;

namespace ZaltaLin.Service.Helper.Infrastructure
{
    public class Mailer : IMailer
    {
        private GeneralCustomConfigurationModel _generalConfig;
        private ILog _logger;
        public Mailer(GeneralCustomConfigurationModel generalConfig, ILog logger)
        {
            _generalConfig = generalConfig;
            _logger = logger;
        }
        public void SendEmail(string to, string subject, string body, Dictionary<string, string> attachments = null, bool isBodyHtml = false)
        {
            EmailHelper emailHelper = new EmailHelper(_generalConfig, _logger);
            emailHelper.SendEmail(to, subject, body, attachments, isBodyHtml);
        }
        public void SendErrorNotification(string subject, string body, bool isBodyHtml = false)
        {
            EmailHelper emailHelper = new EmailHelper(_generalConfig, _logger);
            emailHelper.SendErrorNotification(subject, body, isBodyHtml);
        }
    }
}
