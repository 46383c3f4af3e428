/*
 * Lets the user edit the online-order settings and run the online-order job on demand. On load it
 * fills the three text boxes from the stored OnlineOrder configuration and shows whether the
 * Windows service named by Globals.OnlineOrderWinServiceName is installed and running. Saving
 * takes the text box values, adds site credentials found through the CoreDB connection string in
 * the chosen folder's appsettings.json, serializes the result to JSON and inserts or updates the
 * stored configuration. A manual run loads the General and OnlineOrder configurations and awaits
 * OnlineOrderingJobHelper.TriggerOnlineOrdersJob.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using log4net;
using log4net.Config;
using log4net.Repository;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using static ZaltaLin.Service.Helper.Utilities.CommonDataAccessHelper;
using CalbeTec.Utilities;
using System.ServiceProcess;

namespace CalbeTec
{
    public partial class OnlineOrdering : Form
    {
        #region Initialization

        /// <summary>
        /// Shared by the manual run, the save path and the service check; errors caught in those
        /// methods are logged here rather than rethrown.
        /// </summary>
        private ILog _logger = LogManager.GetLogger(typeof(OnlineOrdering));

        public OnlineOrdering()
        {
             InitializeComponent();
        }
        /// <summary>
        /// The button is disabled before the job is awaited and restored after the try/catch, so a
        /// second click cannot start another run while one is still in progress.
        /// </summary>
        async private void ManualOrder_Click(object sender, EventArgs e)
        {
           
            // This value only appears in the confirmation, success and log messages; it does not
            // select which service or job runs.
            string winServiceName = "OnlineOrdering";


            if (MessageBox.Show("Are you sure do you want to manually run the " + winServiceName + " job?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                return;

            try
            {
                var generalConfig = GetGeneralSettings();

                ManualOrder.Text = "Working...";
                ManualOrder.Enabled = false;
                var configModel = GetConfig<OnlineorderModel>(CustomConfigurationType.OnlineOrder);
                // Both configurations are read from storage on each run, so edits in the text
                // boxes that have not been saved are not used by the job.
                await new OnlineOrderingJobHelper(generalConfig, configModel, _logger, true).TriggerOnlineOrdersJob();

                MessageBox.Show(winServiceName + " is successfully executed.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                _logger.Error("Error on executing " + winServiceName + " job manually", ex);
                MessageBox.Show("An error occured while processing the request.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Reached after both success and a caught error, so the button always returns to its
            // enabled state.
            ManualOrder.Text = "Manual Run";
            ManualOrder.Enabled = true;
        }

        private void btnOnlineOrderSaving_Click(object sender, EventArgs e)
        {
            // An empty path is rejected before any storage or file access, because
            // GetOnlineorderFromUI reads appsettings.json from this folder.
            if (string.IsNullOrEmpty(txtPCSPath.Text))
            {
                MessageBox.Show("Something went wrong.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // SaveOnlineConfig returns false both for a caught read error and when the add or
            // update affects no rows, so the user sees the same message in either case.
            if (this.SaveOnlineConfig())
            {
                MessageBox.Show("Online order settings is succesfully saved.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
                MessageBox.Show("Something went wrong.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private GeneralCustomConfigurationModel GetGeneralSettings()
        {
            return CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.General);
        }

        private bool SaveOnlineConfig()
        {
            var rowsAffected = 0;
            var config = CommonDataAccessHelper.GetConfig<OnlineorderModel>(CustomConfigurationType.OnlineOrder);

            // The model is built and serialized before choosing insert or update, so the
            // credential lookup runs on every save. A settings file or account that cannot be
            // read fails the save.
            string jsonString;
            try
            {
                jsonString = JsonConvert.SerializeObject(GetOnlineorderFromUI());
            }
            catch (Exception ex)
            {
                _logger.Error("Error reading the sync application's settings", ex);
                return false;
            }

            // Whether a configuration already exists decides between insert and update; on a first
            // save, GetConfig returns null and AddConfig is called.
            if (config == null)
            {
                rowsAffected = CommonDataAccessHelper.AddConfig(CustomConfigurationType.OnlineOrder, jsonString);
            }
            else
            {
                rowsAffected = CommonDataAccessHelper.UpdateConfig(CustomConfigurationType.OnlineOrder, jsonString);
            }

            // A count of zero or less is treated as a failed save.
            if (rowsAffected <= 0)
                return false;

            return true;
        }

        private OnlineorderModel GetOnlineorderFromUI()
        {
            OnlineorderModel model = new OnlineorderModel
            {
                ApiEcommerce = txtEcommerceApi.Text,
                ApiCloludSync = txtPosCloudSyncApi.Text,
                PCSPath = txtPCSPath.Text

            };
            PCSAppSetting pCSAppSetting = new PCSAppSetting();

            // The file path is the text box value followed by \appsettings.json. A missing or
            // unreadable file throws here, and SaveOnlineConfig catches that.
            JsonConvert.PopulateObject(File.ReadAllText($@"{txtPCSPath.Text}\appsettings.json"), pCSAppSetting);
            // The site name, password and token copied into the model come from this account, so
            // the stored configuration carries them together with the three text box values.
            UserAccounts userAccount = DataAccessHelper.GetUserAccount(pCSAppSetting.ConnectionStrings.CoreDB);

            model.SiteName = userAccount.SiteName;
            model.SitePassword = userAccount.SitePassword;
            model.Token = userAccount.AccessToken;
            return model;

        }

        private void OnlineOrdering_Load(object sender, EventArgs e)
        {
            // Settings are loaded before the service check. If nothing has been stored yet, the
            // text boxes stay empty.
            LoadOnlineOrderSettingsUI();
            WinServiceHealthStatusCheck(Globals.OnlineOrderWinServiceName);
        }

        bool WinServiceHealthStatusCheck(string serviceName)
        {
            string onlineOrderRunningMsg = serviceName + " Status: Running";
            string onlineOrderNotRunningMsg = serviceName + " Status: Not Running";
            string onlineOrderNotInstalled = serviceName + " Status: Not Installed";

            try
            {
                // The match uses the exact service name. When no installed service has that name,
                // the status strip shows "Not Installed".
                var sc = ServiceController.GetServices().FirstOrDefault(c => c.ServiceName.Equals(serviceName));
                if (sc != null)
                {
                    if (sc.Status == System.ServiceProcess.ServiceControllerStatus.Running)
                    {
                        WinServiceStatusLabel.Text = onlineOrderRunningMsg;
                        OnlineOrderServiceStatusLabel.Text = onlineOrderRunningMsg;
                        // Only the running case changes the panel label. In every other case it
                        // keeps its designer text and salmon background.
                        OnlineOrderServiceStatusLabel.BackColor = Color.Green;
                    }
                    else
                    {
                            WinServiceStatusLabel.Text = onlineOrderNotRunningMsg;                        
                    }

                }
                else
                {                  WinServiceStatusLabel.Text = onlineOrderNotInstalled;
                }
                return false;
            }
            catch (Exception exc)
            {
                // Any error while enumerating services leaves the status as Unknown instead of
                // failing the form load.
                WinServiceStatusLabel.Text = serviceName + " Status: Unknown";
                _logger.Error("Error checking health check of win services", exc);
                return false;
            }
        }

        private void LoadOnlineOrderSettingsUI()
        {

            // This is null until the first successful save.
            var config = GetOnlineSettings();
            if (config == null)
                return;


            txtEcommerceApi.Text = config.ApiEcommerce;
            txtPosCloudSyncApi.Text = config.ApiCloludSync;
            txtPCSPath.Text = config.PCSPath;

        }

        private OnlineorderModel GetOnlineSettings()
        {
            return CommonDataAccessHelper.GetConfig<OnlineorderModel>(CustomConfigurationType.OnlineOrder);
        }


        /// <summary>
        /// Choosing a folder only fills the text box. Nothing is stored until Save Changes is
        /// clicked.
        /// </summary>
        private void PCSPathPictureBox_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                txtPCSPath.Text = folderBrowserDialog.SelectedPath;
            }
        }
        #endregion
    }
}
