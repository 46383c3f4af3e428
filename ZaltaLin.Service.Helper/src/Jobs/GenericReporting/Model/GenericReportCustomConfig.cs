/*
 * Holds the report job's settings. Email notification and FTP upload both default to on, BaseUri
 * starts empty and must be set before RemoteCaller builds a Uri from it, and the constructor gives
 * Ftp an empty account object.
 */
using ZaltaLin.Service.Helper.Model;

namespace ZaltaLin.Service.Helper.Jobs.GenericReporting.Model
{
    public class GenericReportCustomConfig
    {
        public bool SendEmailNotification { get; set; } = true;

        public bool UploadToFtp { get; set; } = true;

        public string BaseUri { get; set; } = string.Empty;

        public GenericReportCustomConfig()
        {
            Ftp = new FtpAccountModel();
        }

        public FtpAccountModel Ftp { get; set; }
    }

   
}
