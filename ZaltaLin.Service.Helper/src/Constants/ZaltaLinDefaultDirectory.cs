/*
 * Holds the folder and template paths the services use, and creates the fixed service and config
 * folders. InitRequiredDirectory must run before the charge paths are read, because their initial
 * values are built while RootDirectory is still null.
 */
using System.IO;

namespace ZaltaLin.Service.Helper.Constants
{
    public class ZaltaLinDefaultDirectory
    {
        public static string RootDirectory { get; set; }
        public static string WinServiceRootFolder { get; set; }
                
        /// <summary>
        /// Static initializers run while RootDirectory is null, which concatenates as empty, so
        /// this path starts as \Scripts\Charge until InitRequiredDirectory recomputes it.
        /// </summary>
        public static string ChargeReportSourcePath = RootDirectory + "\\Scripts\\Charge";
        public static string ChargeReportOutputPath = RootDirectory + "\\Scripts\\Charge\\Archive";
        public static string StaticDirectory = @"C:\PrisaTro\ZaltaLinWinService";
        /// <summary>
        /// ConfigFolder is computed once from StaticDirectory, so assigning StaticDirectory later
        /// does not move it.
        /// </summary>
        public static string ConfigFolder = StaticDirectory + "\\Config";
        public static string GlobalConfigFilename = "config.json";        
        public static string ChargeReportEmailTemplateSource = $"Templates\\charge_email_template.txt";
        public static string GenericEmailTemplateForError = $"Templates\\error_message_template.txt";
        public static string ResetEmailTemplateSource = $"Templates\\reset_email_template.txt";
        public static string ImportEmailTemplateSource = $"Templates\\import_email_template.txt";
        public static string ServiceEmails = $"Templates\\service_emails.txt";
        public static string ConnectedLivingReport = $"Templates\\connected_living_report.txt";

        /// <summary>
        /// Example: with rootDirectory D:\Svc, ChargeReportSourcePath becomes D:\Svc\Scripts\Charge
        /// and ChargeReportOutputPath becomes D:\Svc\Scripts\Charge\Archive; neither of these
        /// folders is created here, only StaticDirectory and ConfigFolder.
        /// </summary>
        public static void InitRequiredDirectory(string rootDirectory)
        {
            RootDirectory = rootDirectory;
            ChargeReportSourcePath = RootDirectory + "\\Scripts\\Charge";
            ChargeReportOutputPath = RootDirectory + "\\Scripts\\Charge\\Archive";

            if (!Directory.Exists(ZaltaLinDefaultDirectory.StaticDirectory))
            {
                Directory.CreateDirectory(ZaltaLinDefaultDirectory.StaticDirectory);
            }                       

            if (!Directory.Exists(ConfigFolder))
            {
                Directory.CreateDirectory(ConfigFolder);
            }
        }
    }
}
