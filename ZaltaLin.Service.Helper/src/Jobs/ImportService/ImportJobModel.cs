/*
 * Carries one import run's job, configuration and progress flags between the handlers; each
 * handler reads and updates the same instance.
 */
using ZaltaLin.Service.Helper.Jobs.ImportService.Model;
using ZaltaLin.Service.Helper.Model;
using System.IO;

namespace ZaltaLin.Service.Helper.Jobs.ImportService
{
    public class ImportJobModel
    {
        public ImportJob Job { get; private set; }

        public GeneralCustomConfigurationModel GeneralConfig { get; private set; }

        public CustomerImportConfigModel CustomConfig { get; private set; }

        public ImportJobModel(ImportJob job, GeneralCustomConfigurationModel generalConfig, CustomerImportConfigModel customConfig)
        {
            this.Job = job;
            this.GeneralConfig = generalConfig;
            this.CustomConfig = customConfig;
            // Swaps "sql" for "xml" or "csv" anywhere in the job file name, so "orders.sql"
            // becomes "orders.csv".
            this.ImportFilename = CustomConfig.XMLSource == true ? Job.Filename.Replace("sql", "xml") : Job.Filename.Replace("sql", "csv");
        }

        public string ImportFilename { get; set; }

        /// <summary>
        /// Recomputed on each read, so it follows later changes to ImportFilename or OutputPath.
        /// </summary>
        public string FilePathToProcess => Path.Combine(CustomConfig.OutputPath, ImportFilename);

        public bool ManualRun { get; set; } = false;

        public bool HasFileToProcessFromFtp { get; set; } = false;


        public bool HasFileToProcessFromLocal { get; set; } = false;

        public bool HasOutputForEmailAttachment { get; set; } = false;

        public string EmailAttachmentFilepath { get; set; }

        public string EmailAttachmentFilename { get; set; }

        /// <summary>
        /// Holds the staged path of a file found by a directory scan, not a flag; it stays unset in
        /// exact-name mode.
        /// </summary>
        public string HasFileProcessFromLocal { get; set; }
    }
}
