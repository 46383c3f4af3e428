/*
 * Groups site, email, data-portal and database settings with notification and update flags. The
 * constructor creates all four nested models, so they are non-null on a new instance. The string
 * properties start as null.
 */
namespace ZaltaLin.Service.Helper.Model
{
    public partial class GeneralCustomConfigurationModel
    {
        public GeneralCustomConfigurationModel()
        {
            SiteInformation = new SiteInfoModel();
            EmailAccount = new EmailAccountModel();
            DataPortlApiAccount = new DataPortalModel();
            DatabaseInfo = new DatabaseModel();

        }
        public SiteInfoModel SiteInformation { get; set; }
        public EmailAccountModel EmailAccount { get; set; }
		/// <summary>
		/// Both flags default to true, so they stay on unless the configuration turns them off.
		/// </summary>
		public bool SendEmailNotification { get; set; } = true;
		public bool AutoUpdate { get; set; } = true;
		public string ReportRecipientsEmail { get; set; }
		public string ReportLogsRecipientsEmail { get; set; }
		public DataPortalModel DataPortlApiAccount { get; set; }

		public DatabaseModel DatabaseInfo { get; set; }
		/// <summary>
		/// This has no initializer and stays null unless it is set.
		/// </summary>
		public string sicConnectionDb { get; set; }
		/// <summary>
		/// Folder of the files the data sync writes (TableBeenSubmitted.csv).
		/// </summary>
		public string GenFilesFolder { get; set; }

	}
}
