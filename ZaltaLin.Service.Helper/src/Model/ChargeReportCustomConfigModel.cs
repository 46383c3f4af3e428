/*
 * Settings for the charge report job: FTP account, report source and output paths, output format,
 * and the email attachment flag.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class ChargeReportCustomConfigModel
    {
        public ChargeReportCustomConfigModel()
        {
            // Preset so a fresh instance has an FTP account object ready to fill.
            FtpAccount = new FtpAccountModel();
        }

        public FtpAccountModel FtpAccount { get; set; }
        public string ReportSourcePath { get; set; }
        public string ReportOutputPath { get; set; }
        public string ReportOutputFormat { get; set; }
        public bool AttachGeneratedReportFileToEmailAlert { get; set; }
    }
}
