/*
 * Runs a settings window for a local database login, site details, email account, recipient lists
 * and two API endpoints. On load, InitDatabase decrypts a login file, points the static connection
 * strings in DataAccessHelper and CommonDataAccessHelper at that database, tests it, and creates
 * or extends the SIA_ tables; LoadGeneralSettingsToUI then fills the fields from a JSON entry
 * stored under the GeneralSiteInfo key. Saving tests the typed login, rewrites the login file,
 * reruns InitDatabase and stores the form as that JSON entry. The helpers' static connection
 * strings are shared state, so every helper call depends on which of these steps ran last.
 */
using log4net;
using Newtonsoft.Json;
using System;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Extensions;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System.Data.SqlClient;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Data;
using CalbeTec.Utilities;

namespace CalbeTec
{
    public partial class General : Form
    {
        /// <summary>
        /// Set in General_Load with the logger name "CalbeTec"; it stays null until the form has
        /// loaded.
        /// </summary>
        private ILog _logger;

        public General()
        {
            // Builds the controls and wires the Load and Click handlers; no file or database work
            // happens until the Load event fires.
            InitializeComponent();
        }

        /// <summary>
        /// Sends one GET to a health-check path under url and returns true only for a 2xx status.
        /// Every exception, including a malformed or null url, a null token, or a network failure,
        /// is swallowed and gives false, so callers cannot tell a bad setting from an unreachable
        /// host.
        /// </summary>
        private async Task<bool> TestApiConnection(string url, string storeno, string token)
        {
            try
            {
                // A new client is made and disposed on each call, so the headers set below apply
                // only to this one request.
                using (var client = new HttpClient())
                {
                    client.BaseAddress = new Uri(url.Trim());
                    client.DefaultRequestHeaders.Accept.Clear();
                    // The trimmed token is sent in the X-Api-Key header instead of in the query
                    // string.
                    client.DefaultRequestHeaders.Add("X-Api-Key", token.Trim());
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // The store number is trimmed and then appended to the query as it is.
                    var response = await client.GetAsync("health-check?storeId=" + storeno.Trim());
                    if (response.IsSuccessStatusCode)
                    {
                        return true;
                    }
                    else
                    {

                        return false;
                    }
                }
            }
            catch
            {
            }

            // Reached only after the catch has swallowed an exception, because both branches of
            // the status check return.
            return false;
        }

        /// <summary>
        /// Writes the four database fields as JSON, encrypted with JsonEncryption, over the file
        /// at ConfigFolder\GlobalConfigFilename. InitDatabase reads the same path back, so both
        /// must build the path the same way.
        /// </summary>
        private void SaveDBConfigToTextfile()
        {
            // Each value is trimmed before it is saved, so a server typed as "  srv  " is stored
            // as "srv". Later reads of the file therefore see the trimmed form.
            DatabaseModel dbConfig = new DatabaseModel()
            {
                Server = DatabaseServerTextbox.Text.Trim(),
                Database = DatabaseNameTextbox.Text.Trim(),
                Username = DatabaseUsernameTextbox.Text.Trim(),
                Password = DatabasePasswordTextbox.Text.Trim()
            };

            var dbConfigJson = JsonConvert.SerializeObject(dbConfig);

            var encryptedResult = ZaltaLin.Service.Helper.Utilities.JsonEncryption.Encrypt(dbConfigJson);

            // WriteAllText replaces any existing file, so only the latest login is kept.
            File.WriteAllText(ZaltaLinDefaultDirectory.ConfigFolder + "\\" + ZaltaLinDefaultDirectory.GlobalConfigFilename, encryptedResult);
        }

        /// <summary>
        /// Returns null and changes nothing when the login file is missing or decrypts to an empty
        /// string. Otherwise it sets both helpers' connection strings from the file, copies the
        /// four values into the textboxes, and tests the connection. On success it runs the helper
        /// setup calls and the table checks; on failure it warns the user.
        /// </summary>
        private DatabaseModel InitDatabase()
        {
            try
            {
                DatabaseModel databaseInfo = null;
                string path = ZaltaLinDefaultDirectory.ConfigFolder + "\\" + ZaltaLinDefaultDirectory.GlobalConfigFilename;

                // A first run has no login file, so the helpers keep whatever connection string
                // they already had.
                if (!File.Exists(path))
                    return databaseInfo;


                var jsonStr = ZaltaLin.Service.Helper.Utilities.JsonEncryption.Decrypt(File.ReadAllText(path));

                if (!string.IsNullOrEmpty(jsonStr))
                {

                    databaseInfo = JsonConvert.DeserializeObject<DatabaseModel>(jsonStr);

                    // DataAccessHelper must be set first because the next line reads its
                    // connection string for CommonDataAccessHelper.
                    DataAccessHelper.SetDatabaseConnectionString(databaseInfo.Server, databaseInfo.Database, databaseInfo.Username, databaseInfo.Password);

                    CommonDataAccessHelper.DatabaseConnectionString = DataAccessHelper.GetConnectionString;
                    // The database name is kept apart from the connection string for helper code
                    // that needs the name alone.
                    CommonDataAccessHelper.fposDbName = databaseInfo.Database;

                    // The textboxes are filled before the test because DBConnectionSucceeded
                    // builds its connection string from these fields, not from databaseInfo.
                    DatabaseServerTextbox.Text = databaseInfo.Server;
                    DatabaseNameTextbox.Text = databaseInfo.Database;
                    DatabaseUsernameTextbox.Text = databaseInfo.Username;
                    DatabasePasswordTextbox.Text = databaseInfo.Password;

                    if (DBConnectionSucceeded())
                    {
                        // These helper setup calls and the table checks run only after a
                        // connection has actually opened.
                        CommonDataAccessHelper.ExecuteDBCommandQueryAsync();
                        CommonDataAccessHelper.InitDbConnectionForSI();
                        InitRequiredDbTables();
                    }
                    else
                    {
                        // DBConnectionSucceeded has already shown its own error by this point, so
                        // a failed connection here produces two dialogs in a row.
                        MessageBox.Show("Database connection is not yet configured.\nIt is necessary to run the service worker", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }


                return databaseInfo;
            }
            catch (Exception ex)
            {
                // Any failure, such as an unreadable or undecryptable file, reaches the caller;
                // neither General_Load nor the click handlers that call this method catch it.
                throw ex;
            }
        }

        /// <summary>
        /// Can be run on every load: each table is created only when TableExist reports it missing,
        /// and each added column is guarded by COL_LENGTH IS NULL. For example, an older SIA_Jobs
        /// table without IsSelected gains that column, with null in its existing rows, while a
        /// current one is left untouched.
        /// </summary>
        private void InitRequiredDbTables()
        {

            if (!CommonDataAccessHelper.TableExist("SIA_Configuration"))
            {
                // Key/value store with an identity Id as the clustered primary key; ConfigValue is
                // nvarchar(max), hence the TEXTIMAGE_ON clause.
                string query = @"
                                                            CREATE TABLE [dbo].[SIA_Configuration](
	                                                            [Id] [int] IDENTITY(1,1) NOT NULL,
	                                                            [ConfigKey] [nvarchar](255) NOT NULL,
	                                                            [ConfigValue] [nvarchar](max) NULL,
                                                             CONSTRAINT [PK_SIA_Configuration] PRIMARY KEY CLUSTERED 
                                                            (
	                                                            [Id] ASC
                                                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                                            ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";

                CommonDataAccessHelper.ExecuteCommandQuery(query);

            }

            if (!CommonDataAccessHelper.TableExist("SIA_Jobs"))
            {
                // A newly created SIA_Jobs already has OnProcess and Sequence, so the first two
                // column checks below only change tables that were created without them.
                string query = @"
                                                    CREATE TABLE [dbo].[SIA_Jobs](
	                                                    [Id] [int] IDENTITY(1,1) NOT NULL,
	                                                    [TaskName] [nvarchar](255) NOT NULL,
	                                                    [FileName] [nvarchar](255) NOT NULL,
	                                                    [FilePath] [nvarchar](255) NOT NULL,
	                                                    [OutputFormat] [nvarchar](255) NULL,
	                                                    [OutputPath] [nvarchar](255) NULL,
	                                                    [NextRunDatetime] [datetime] NULL,
                                                        [OnProcess] bit null,
                                                        [Sequence] int null
                                                     CONSTRAINT [PK_SIA_Jobs] PRIMARY KEY CLUSTERED 
                                                    (
	                                                    [Id] ASC
                                                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                                    ) ON [PRIMARY]";

                CommonDataAccessHelper.ExecuteCommandQuery(query);

            }

            // These column additions must run after the SIA_Jobs check above, because ALTER TABLE
            // needs the table to exist.
            string addOnProcess = @"IF COL_Length('SIA_Jobs','OnProcess') IS NULL
                                                    BEGIN
                                                    ALTER TABLE SIA_Jobs
                                                    ADD OnProcess bit null END";

            CommonDataAccessHelper.ExecuteCommandQuery(addOnProcess);

            string addSequence = @"IF COL_Length('SIA_Jobs','Sequence') IS NULL
                                                    BEGIN
                                                    ALTER TABLE SIA_Jobs
                                                    ADD Sequence int null END";

            CommonDataAccessHelper.ExecuteCommandQuery(addSequence);

            string isSelectedUpdate = @"IF COL_Length('SIA_Jobs','IsSelected') IS NULL
                                                    BEGIN
                                                    ALTER TABLE SIA_Jobs
                                                    ADD IsSelected bit null END";

            CommonDataAccessHelper.ExecuteCommandQuery(isSelectedUpdate);

            string emailTo = @"IF COL_Length('SIA_Jobs','EmailTo') IS NULL
                                                    BEGIN
                                                    ALTER TABLE SIA_Jobs
                                                    ADD EmailTo nvarchar(max) null END";

            CommonDataAccessHelper.ExecuteCommandQuery(emailTo);

            string uploadToFtp = @"IF COL_Length('SIA_Jobs','UploadToFtp') IS NULL
                                                    BEGIN
                                                    ALTER TABLE SIA_Jobs
                                                    ADD UploadToFtp bit null END";

            CommonDataAccessHelper.ExecuteCommandQuery(uploadToFtp);


            string apiEndpoint = @"IF COL_Length('SIA_Jobs','ApiEndpoint') IS NULL
                                                    BEGIN
                                                    ALTER TABLE SIA_Jobs
                                                    ADD ApiEndpoint nvarchar(MAX) null END";

            CommonDataAccessHelper.ExecuteCommandQuery(apiEndpoint);

            if (!CommonDataAccessHelper.TableExist("SIA_FailedJobs"))
            {
                // Stores one row per failed run, recording the job type and id, the run date, when
                // the row was created, and the exception text.
                string query = @"CREATE TABLE [dbo].[SIA_FailedJobs](
	                                                    [Id] [int] IDENTITY(1,1) NOT NULL,
	                                                    [JobType] [nvarchar](255) NOT NULL,
	                                                    [JobId] [int] NOT NULL,
	                                                    [RunDate] [datetime] NOT NULL,
	                                                    [Created] [datetime] NOT NULL,
	                                                    [Exception] [nvarchar](max) NULL,
                                                     CONSTRAINT [PK_SIA_FailedJobs] PRIMARY KEY CLUSTERED 
                                                    (
	                                                    [Id] ASC
                                                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                                    ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";

                CommonDataAccessHelper.ExecuteCommandQuery(query);

            }

            if (!CommonDataAccessHelper.TableExist("SIA_MigrationHistory"))
            {
                // Tracks paging progress per table: the last sync date plus the page size and page
                // number reached.
                string query = @"CREATE TABLE [dbo].[SIA_MigrationHistory](
	                                        [Id] [int] IDENTITY(1,1) NOT NULL,
	                                        [TableName] [nvarchar](255) NOT NULL,
	                                        [LastSyncDate] [datetime] NOT NULL,
                                            [PageSize] [int] NOT NULL,
	                                        [PageNumber] [int] NOT NULL
                                         CONSTRAINT [PK_SIA_Migration] PRIMARY KEY CLUSTERED 
                                        (
	                                        [Id] ASC
                                        )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                        ) ON [PRIMARY]
                                       ";
                CommonDataAccessHelper.ExecuteCommandQuery(query);
            }

            if (!CommonDataAccessHelper.TableExist("SIA_ChargeJob"))
            {
                string query = @"CREATE TABLE [dbo].[SIA_ChargeJob](
	                                            [Id] [int] IDENTITY(1,1) NOT NULL,
	                                            [FileName] [nvarchar](max) NULL,
	                                            [Path] [nvarchar](max) NULL,
	                                            [OutputPath] [nvarchar](max) NULL,
	                                            [NextRunDate] [datetime] NULL,
	                                            [Format] [nvarchar](50) NULL,
	                                            [EmailTo] [nvarchar](max) NULL,
	                                            [ForUploadToFtp] [bit] NULL,
	                                            [EmailAndUploadWhenEmpty] [bit] NULL,
                                                [OnProcess] [bit] NULL,
                                             CONSTRAINT [PK_SIA_ChargeJob] PRIMARY KEY CLUSTERED 
                                            (
	                                            [Id] ASC
                                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                            ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";
                CommonDataAccessHelper.ExecuteCommandQuery(query);
            }

            if (!CommonDataAccessHelper.TableExist("SIA_ImportJob"))
            {
                // DeleteAfterImport and UseFilename default to 1 and EnableBeforeAfterResult to 0,
                // so an insert that leaves out these NOT NULL columns still succeeds with those
                // values.
                string query = @"CREATE TABLE [dbo].[SIA_ImportJob](
	                                                [Id] [int] IDENTITY(1,1) NOT NULL,
	                                                [FileName] [nvarchar](500) NOT NULL,
	                                                [NextRunDate] [datetime] NOT NULL,
	                                                [Path] [nvarchar](500) NOT NULL,
	                                                [DeleteAfterImport] [bit] NOT NULL,
	                                                [UseFilename] [bit] NOT NULL,
                                                    [EnableBeforeAfterResult] [bit] NOT NULL,
	                                                [OnProcess] [bit] NULL,
                                                 CONSTRAINT [PK_SIA_ImportJob] PRIMARY KEY CLUSTERED 
                                                (
	                                                [Id] ASC
                                                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                                ) ON [PRIMARY]

                                                ALTER TABLE [dbo].[SIA_ImportJob] ADD  CONSTRAINT [DF_SIA_ImportJob_DeleteAfterImport]  DEFAULT ((1)) FOR [DeleteAfterImport]

                                                ALTER TABLE [dbo].[SIA_ImportJob] ADD  CONSTRAINT [DF_SIA_ImportJob_UseFilename]  DEFAULT ((1)) FOR [UseFilename]
                                                ALTER TABLE [dbo].[SIA_ImportJob] ADD  CONSTRAINT [DF_SIA_ImportJob_EnableBeforeAfterResult]  DEFAULT ((0)) FOR [EnableBeforeAfterResult]

                                                ";
                CommonDataAccessHelper.ExecuteCommandQuery(query);
            }

            if (!CommonDataAccessHelper.TableExist("SIA_DailyReportJob"))
            {
                // The create script for this table comes from the daily report job's data access
                // class, not from this form.
                CommonDataAccessHelper.ExecuteCommandQuery(ZaltaLin.Service.Helper.Jobs.DailyReportService.DailyReportJobDataAccess.TableScript);
            }

            // Runs after the SIA_ChargeJob check so that the table exists before the column is
            // added.
            string uploadToFtpFolder = @"IF COL_Length('SIA_ChargeJob','UploadToFtpFolder') IS NULL
                                                    BEGIN
                                                    ALTER TABLE SIA_ChargeJob
                                                    ADD UploadToFtpFolder nvarchar(MAX) null END";

            CommonDataAccessHelper.ExecuteCommandQuery(uploadToFtpFolder);
        }

        /// <summary>
        /// Builds the model that SaveGeneralSettings stores, with every text field trimmed. The
        /// nested braces without new set properties on sub-objects that the model already holds
        /// after construction, so SiteInformation, EmailAccount, DataPortlApiAccount and
        /// DatabaseInfo must be non-null at that point or this throws.
        /// </summary>
        private GeneralCustomConfigurationModel GetConfigFromUI()
        {
            return new GeneralCustomConfigurationModel()
            {

                SiteInformation =
                {
                    ID = SiteIDTextbox.Text.Trim(),
                    Name = SiteNameTextbox.Text.Trim(),
                    Description = SiteNameDescription.Text.Trim(),
                    SiteId = txtSiteId.Text.Trim()
                },
                EmailAccount =
                {
                    Account = EmailAccountTextbox.Text.Trim(),
                    Password = EmailAccountPasswordTextbox.Text.Trim(),
                    Username = EmailAccountUsernameTextbox.Text.Trim()
                },
                ReportRecipientsEmail = EmailListTextbox.Text.Trim(),
                ReportLogsRecipientsEmail = EmailLogsTextbox.Text.Trim(),

                DataPortlApiAccount =
                                        {
                                            Url = DataPortalUrlTextbox.Text.Trim(),
                                            Token = DataPortalTokenTextbox.Text.Trim(),
                                            StoreNumber = DataPortalStoreNumberTextbox.Text.Trim(),
                                            Url2 = txtSIProdUrl.Text.Trim()
                                        },

                SendEmailNotification = AutoEmailCheckbox.Checked,
                AutoUpdate = AutoUpdateCheckbox.Checked,
                DatabaseInfo =
                {
                    Database = DatabaseNameTextbox.Text.Trim(),
                    Server = DatabaseServerTextbox.Text.Trim(),
                    Username = DatabaseUsernameTextbox.Text.Trim(),
                    Password = DatabasePasswordTextbox.Text.Trim()
                },
            };
        }

        /// <summary>
        /// Rebuilds DataAccessHelper's connection string from the textboxes and then tries to open
        /// it. The new string stays in place even when the test fails, so later helper calls use
        /// the typed values. A failed open shows an error dialog and returns false.
        /// </summary>
        private bool DBConnectionSucceeded()
        {
            SetupDBConnectionString();

            using (SqlConnection cnn = new SqlConnection(DataAccessHelper.GetConnectionString))
            {
                try
                {
                    cnn.Open();

                    // Open either succeeds or throws, so this check is the success path; the
                    // connection is closed at once because it is only a test.
                    if (cnn.State == ConnectionState.Open)
                    {
                        cnn.Close();
                        return true;
                    }

                }
                catch (Exception)
                {
                    MessageBox.Show("Cannot able to connect to database!", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }



            return false;
        }

        /// <summary>
        /// Updates only DataAccessHelper; CommonDataAccessHelper's copy changes only when
        /// InitDatabase runs.
        /// </summary>
        private void SetupDBConnectionString()
        {
            DataAccessHelper.SetDatabaseConnectionString(DatabaseServerTextbox.Text.Trim(), DatabaseNameTextbox.Text.Trim(), DatabaseUsernameTextbox.Text.Trim(), DatabasePasswordTextbox.Text.Trim());
        }

        /// <summary>
        /// Serialises the whole form, including both passwords, to JSON and stores it under the
        /// GeneralSiteInfo key. It looks the entry up first, so the first save goes through
        /// AddConfig and later saves go through UpdateConfig.
        /// </summary>
        private void SaveGeneralSettings()
        {
            GeneralCustomConfigurationModel generalInfo = GetConfigFromUI();

            var data = JsonConvert.SerializeObject(generalInfo);
            var config = CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.GeneralSiteInfo);

            if (config == null)
            {

                CommonDataAccessHelper.AddConfig(CustomConfigurationType.GeneralSiteInfo, data);
            }
            else
            {

                CommonDataAccessHelper.UpdateConfig(CustomConfigurationType.GeneralSiteInfo, data);
            }
        }

        private GeneralCustomConfigurationModel GetGeneralSettings()
        {
            return CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.GeneralSiteInfo);
        }

        private OnlineorderModel GetOnlineOrderSettings()
        {
            return CommonDataAccessHelper.GetConfig<OnlineorderModel>(CustomConfigurationType.OnlineOrder);
        }

        /// <summary>
        /// Leaves the designer defaults, such as the two checked boxes and the sample recipient
        /// text, in place when no GeneralSiteInfo entry exists. When an entry exists, its nested
        /// objects must be non-null, because each line below dereferences them.
        /// </summary>
        private void LoadGeneralSettingsToUI()
        {
            var config = GetGeneralSettings();
            var onlineOrderCustomizationSettings = GetOnlineOrderSettings();

            if (config == null)
                return;

            SiteIDTextbox.Text = config.SiteInformation.ID;
            SiteNameTextbox.Text = config.SiteInformation.Name;
            SiteNameDescription.Text = config.SiteInformation.Description;
            txtSiteId.Text = config.SiteInformation.SiteId;
            EmailAccountTextbox.Text = config.EmailAccount.Account;
            EmailAccountPasswordTextbox.Text = config.EmailAccount.Password;
            EmailAccountUsernameTextbox.Text = config.EmailAccount.Username;

            EmailListTextbox.Text = config.ReportRecipientsEmail;
            EmailLogsTextbox.Text = config.ReportLogsRecipientsEmail;
            DataPortalUrlTextbox.Text = config.DataPortlApiAccount.Url;
            DataPortalTokenTextbox.Text = config.DataPortlApiAccount.Token;
            DataPortalStoreNumberTextbox.Text = config.DataPortlApiAccount.StoreNumber;
            txtSIProdUrl.Text = config.DataPortlApiAccount.Url2;

            AutoEmailCheckbox.Checked = config.SendEmailNotification;

            AutoUpdateCheckbox.Checked = config.AutoUpdate;
        }

        private void InitializeDataSync()
        {

        }

        /// <summary>
        /// Returns false at the first row whose cell text fails ValidFormatForDate (an empty cell
        /// fails), and true for a grid with no rows. The new-row placeholder is not a row to check.
        /// </summary>
        private bool ValidNextRunDateOnGridCells(DataGridView gridView, int columnIndex)
        {
            foreach (DataGridViewRow row in gridView.Rows)
            {
                // Convert.ToString turns a null or DBNull cell value into an empty string instead
                // of throwing, so such a cell is rejected as an invalid date.
                if (!row.IsNewRow && !Convert.ToString(row.Cells[columnIndex].Value).ValidFormatForDate())
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Tests URL 1 and then URL 2 one after the other, using the same store number and key, and
        /// shows a single message. When both fail, only the URL 1 message appears, because the URL
        /// 1 branch is checked first. The raw text is passed because TestApiConnection trims it.
        /// </summary>
        private async void btnDPPAPITestFTP_Click(object sender, EventArgs e)
        {
            var apiResult = await TestApiConnection(DataPortalUrlTextbox.Text, DataPortalStoreNumberTextbox.Text, DataPortalTokenTextbox.Text);
            var siReult = await TestApiConnection(txtSIProdUrl.Text, DataPortalStoreNumberTextbox.Text, DataPortalTokenTextbox.Text);

            // Both tests have always finished by this point, since each is awaited before the
            // results are compared.
            if(apiResult&& siReult)
            {
                MessageBox.Show("(Sidev and SiProd) Api connection successfully established.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else if(!apiResult)
            {
                MessageBox.Show("SIDEV Cannot able to establish connection to the Api endpoint.\nPlease check your settings.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                MessageBox.Show("SIPROD Cannot able to establish connection to the Api endpoint.\nPlease check your settings.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }


        }



        private void StoreNumberLookupButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The lookup uses whatever connection string DataAccessHelper last received,
                // either from the login file at load or from the last connection test, not
                // necessarily the values now typed.
                DataPortalStoreNumberTextbox.Text = DataAccessHelper.GetStoreNumber().ToString();
            }
            catch (Exception)
            {
                MessageBox.Show("Cannot able to get the store number from the database!", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A successful test also saves the login file and reruns InitDatabase, which connects
        /// again and creates any missing tables, so testing the connection also persists it.
        /// </summary>
        private void ConfigureTestDbButton_Click(object sender, EventArgs e)
        {
            if (DBConnectionSucceeded())
            {
                MessageBox.Show("Database is successfully connected!", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                SaveDBConfigToTextfile();
                InitDatabase();
            }

            else
            {
                // DBConnectionSucceeded has already shown this same error, so a failed test shows
                // it twice.
                MessageBox.Show("Cannot able to connect to database!", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }



        private void General_Load(object sender, EventArgs e)
        {
            _logger = LogManager.GetLogger("CalbeTec");

            // Must run before LoadGeneralSettingsToUI because it sets CommonDataAccessHelper's
            // connection string, which GetConfig reads.
            InitDatabase();
            LoadGeneralSettingsToUI();

            // Runs after the login file has already been read, so InitDatabase does not depend on
            // this call.
            ZaltaLinDefaultDirectory.InitRequiredDirectory(Application.StartupPath);

        }

        /// <summary>
        /// Nothing is written unless the typed login can open a connection. The login file is
        /// written before the settings entry, and InitDatabase then points the helpers at that
        /// database and creates its tables, so the settings go to the typed database.
        /// </summary>
        private void GeneralSaveChangesButton_Click(object sender, EventArgs e)
        {
            if (!DBConnectionSucceeded())
            {
                MessageBox.Show("Database connection is not ready.\nIt is necessary to make the service work.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            SaveDBConfigToTextfile();
            InitDatabase();
            // SaveGeneralSettings reads the textboxes again; InitDatabase has just refilled them
            // from the file with the same trimmed values.
            SaveGeneralSettings();
            MessageBox.Show("General settings is succesfully saved.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);

        }
    }
}
