/*
 * Declares mail sending: SendEmail takes a recipient, subject, body and optional string-keyed
 * attachments, while SendErrorNotification takes no recipient.
 */
using System.Collections.Generic;

namespace ZaltaLin.Service.Helper.Infrastructure
{
    public interface IMailer
    {
        void SendEmail(string to, string subject, string body, Dictionary<string, string> attachments = null, bool isBodyHtml = false);
        void SendErrorNotification(string subject, string body, bool isBodyHtml = false);
    }
}
