/*
 * Holds the sender address and the MailGun API key and domain for outgoing mail.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class AppConfig
    {
        public string FromEmail { get; set; }
        public string MailGunApiKey { get; set; }
        public string MailGunDomain { get; set; }
    }
}
