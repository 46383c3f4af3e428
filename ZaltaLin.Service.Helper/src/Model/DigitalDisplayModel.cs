/*
 * FTP account settings extended with a remote path and a local path.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class DigitalDisplayModel : FtpAccountModel
    {
        public string Remotepath { get; set; }
        public string localPath { get; set; }
    }
}
