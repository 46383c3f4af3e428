/*
 * Row shape for SIA_ChargeJob as Dapper reads and writes it. New instances set both upload flags
 * to 1 and the FTP folder to an empty string, and NextRunDate is held as text.
 */
namespace ZaltaLin.Service.Helper.Jobs.ChargeService.Model
{
    public class ChargeJobModel
    {
        public int Id { get; set; }
        public string Filename { get; set; }
        public string Path { get; set; }
        public string OutputPath { get; set; }
        public string NextRunDate { get; set; }
        public string Format { get; set; }
        public string EmailTo { get; set; }
        public int? ForUploadToFtp { get; set; } = 1;
        public int? EmailAndUploadWhenEmpty { get; set; } = 1;
        public string UploadToFtpFolder { get; set; } = string.Empty;
    }
}
