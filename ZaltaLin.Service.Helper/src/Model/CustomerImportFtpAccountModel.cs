/*
 * FTP account settings for customer import, with an added backup path.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class CustomerImportFtpAccountModel : FtpAccountModel
    {   
        public string BackupPath { get; set; }
    }
}
