/*
 * Account name, username and password for an email account.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class EmailAccountModel
    {
        public string Account { get; set; }
        public string Password { get; set; }
        public string Username { get; set; }
    }
}
