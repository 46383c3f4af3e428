/*
 * Settings for customer import: local file path, FTP account with backup path, source and output
 * paths, plus deletion, file generation, email and XML flags.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public class CustomerImportConfigModel
    {
        public string LocalPathOfImportFile { get; set; } = string.Empty;
        /// <summary>
        /// Deletes the source file after import unless this is set to false.
        /// </summary>
        public bool DeleteSourceFileAfterImport { get; set; } = true;

        public CustomerImportConfigModel() 
        {
            Ftp = new CustomerImportFtpAccountModel();
        }
        public CustomerImportFtpAccountModel Ftp { get; set; }
        public bool GenerateFileSource { get; set; }

        public bool SendEmailNotification { get; set; }
        public string SourcePath { get; set; }
        public string OutputPath { get; set; }
        public bool XMLSource { get; set; }
    }
}
