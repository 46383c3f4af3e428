/*
 * Lets an operator edit, save and test the downstream API settings (base URI and key) and start
 * downstream fetches by hand. The settings are kept through CommonDataAccessHelper as JSON under
 * CustomConfigurationType.DataSyncConfiguration. On load they are read back into the textboxes,
 * and the label shows the Windows service state. Both manual-run handlers read the general
 * settings and the stored data-sync config, then hand them to a DataPooling instance. The
 * fetch-only path passes true and reports a count. The full run passes false after subscribing a
 * DataReceiver to the pooling object. The reset and failed-jobs handlers pick a JobType from the
 * clicked button's Name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows.Forms;
using log4net;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs.DownstreamDirectConnection;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using LogManager = log4net.LogManager;

namespace CalbeTec
{
    public partial class Downstream : Form
    {
        #region Global Variables

        /// <summary>
        /// Stays null until the last step of Downstream_Load, so the health check made during load
        /// sees null and its ?. call writes no log entry.
        /// </summary>
        private ILog _logger;
        #endregion
        public Downstream()
        {
            // Creates the controls and wires every Click handler and the Load handler. Nothing may
            // touch a control before this runs.
            InitializeComponent();
        }

        #region Event Handlers

        private void DownstreamQueryPathPictureBox_Click(object sender, EventArgs e)
        {
            // The dialog's result is not checked, so the grid reload below runs whether the user
            // picks a folder or cancels.
            folderBrowserDialog1.ShowDialog();
            LoadDownstreamQueryFilesToGridview();
        }

        private void DownstreamViewFailedJobs_Click(object sender, EventArgs e)
        {
            // The cast throws InvalidCastException if sender is not a Button. A name that matches
            // no case does nothing. Of the cases, only "DownstreamViewFailedJobs" matches a button
            // on this form, and it maps to JobType.DownstreamSync.
            var controlName = ((Button)sender).Name;

            switch (controlName)
            {
                case "ViewFailedChargeJobsButton":
                    OpenFailedJobsForm(JobType.Charge);
                    break;
                case "ViewResetFailedJobsButton":
                    OpenFailedJobsForm(JobType.Reset);
                    break;
                case "ViewImportFailedJobsButton":
                    OpenFailedJobsForm(JobType.Import);
                    break;
                case "DataPortalViewFailedJobsButton":
                    OpenFailedJobsForm(JobType.DataSync);
                    break;
                case "DownstreamViewFailedJobs":
                    OpenFailedJobsForm(JobType.DownstreamSync);
                    break;
            }
        }


        private void DownstreamDeleteButton_Click(object sender, EventArgs e)
        {
        }
        private void DownstreamResetButton_Click(object sender, EventArgs e)
        {
            // Same name-based dispatch as the failed-jobs handler. On this form the button named
            // "DownstreamResetButton" selects JobType.DownstreamSync, and any unmatched name is
            // ignored.
            var controlName = ((Button)sender).Name;

            switch (controlName)
            {
                case "ResetExistingChargeReportJobsButton":
                    ResetJobs(JobType.Charge);
                    break;
                case "CustomerResetJobsButton":
                    ResetJobs(JobType.Reset);
                    break;
                case "CustomerImportResetJobsButton":
                    ResetJobs(JobType.Import);
                    break;
                case "DataPortalResetJobsButton":
                    ResetJobs(JobType.DataSync);
                    break;
                case "DownstreamResetButton":
                    ResetJobs(JobType.DownstreamSync);
                    break;
            }
        }

        private async void ManualRunDownstreamButton_Click(object sender, EventArgs e)
        {
            // The label is saved and the button disabled so it cannot be clicked again while the
            // await is pending. Both are restored after the try/catch.
            var oldText = ManualRunDownstreamButton.Text;
            ManualRunDownstreamButton.Text = @"Working...";
            ManualRunDownstreamButton.Enabled = false;

            var siteInfo = GetGeneralSettings();
            var dataSyncConfigurationModel = CommonDataAccessHelper.GetConfig<DownstreamDataSyncConfigModel>(CustomConfigurationType.DataSyncConfiguration);
            try
            {
                // Passes true, unlike ExecuteManualRunButton_Click, which passes false and
                // subscribes a DataReceiver first. Here the result is only counted.
                var downstreamData = await new ZaltaLin.Service.Helper.Jobs.DownstreamDirectConnection.DataPooling(siteInfo, dataSyncConfigurationModel)
                    .FetchDataFromSynchronizationTable(true);
                // With a null result, ?.Count yields null and string.Format prints an empty slot,
                // e.g. "Total sync data fetched from api: ".
                MessageBox.Show(string.Format("Total sync data fetched from api: {0}", downstreamData?.Count), "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception exception)
            {
                // The catch shows the exception text and swallows it, so the restore lines below
                // run after both success and failure.
                MessageBox.Show(exception.Message);
            }

            ManualRunDownstreamButton.Text = oldText;
            ManualRunDownstreamButton.Enabled = true;

        }
        private void DownstreamSaveChangesButton_Click(object sender, EventArgs e)
        {
            // Takes the value returned by AddConfig/UpdateConfig. Any value above zero counts as
            // saved; zero or a negative value shows the error box.
            var result = SaveDownstreamDataSyncCustomConfig();

            if (result > 0)
            {
                MessageBox.Show("Data Sync jobs has successfully saved.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show("An error occured while performing the request.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        #endregion

        #region Downstream Service Function

        private void ResetJobs(JobType jobType)
        {
            // Existence is checked first, so the destructive confirmation only appears when there
            // is something to delete.
            var jobExist = CommonDataAccessHelper.JobExist(jobType.ToString());

            if (!jobExist)
            {
                MessageBox.Show(@"No jobs has been found.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Anything other than Yes ends the method without a message.
            if (MessageBox.Show("Are you sure do you want to delete existing jobs?\nDeleted jobs cannot be recovered.", "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                var deleteResult = CommonDataAccessHelper.ResetScheduledTask(jobType.ToString());
                // A positive return from ResetScheduledTask is taken as success; zero or less
                // shows the error box.
                if (deleteResult > 0)
                {
                    MessageBox.Show("Jobs is successfully deleted.\nReloading jobs script defined on query source.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    // USE CASE FOR DATA SYNCING
                    if (jobType == JobType.DownstreamSync)
                        LoadDownstreamQueryFilesToGridview();
                }
                else
                {
                    MessageBox.Show(@"An error occured while processing the action.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void OpenFailedJobsForm(JobType jobType)
        {
            var title = "";
            var hasData = false;

            // Each case sets the caption prefix and asks whether that job type has failures. A
            // JobType outside these cases leaves hasData false and ends in the "No failed jobs
            // recorded." box.
            switch (jobType)
            {
                case JobType.Charge:
                    title = "Charge";
                    hasData = CommonDataAccessHelper.HasFailedJobs(JobType.Charge.ToString());
                    break;
                case JobType.Reset:
                    title = "Reset";
                    hasData = CommonDataAccessHelper.HasFailedJobs(JobType.Reset.ToString());
                    break;
                case JobType.Import:
                    title = "Import";
                    hasData = CommonDataAccessHelper.HasFailedJobs(JobType.Import.ToString());
                    break;
                case JobType.DataSync:
                    title = "Data Sync";
                    hasData = CommonDataAccessHelper.HasFailedJobs(JobType.DataSync.ToString());
                    break;
                case JobType.DownstreamSync:
                    title = "Downstream";
                    hasData = CommonDataAccessHelper.HasFailedJobs(JobType.DownstreamSync.ToString());
                    break;
            };

            if (!hasData)
            {
                MessageBox.Show("No failed jobs recorded.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The same form class serves every job type; the JobType property selects the data.
            // For DownstreamSync the caption becomes "Downstream Failed Jobs". ShowDialog blocks
            // until it closes.
            var form = new FailedChargeJobsForm() { JobType = jobType, Text = title + " Failed Jobs" };
            form.ShowDialog();
        }
        #endregion

        #region Database Manipulation
        private GeneralCustomConfigurationModel GetGeneralSettings()
        {
            return CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.GeneralSettings);
        }
        private void LoadDownstreamQueryFilesToGridview()
        {
        }

        private List<DataSyncModel> GetDataSyncJobsFromDB()
        {
            return CommonDataAccessHelper.GetDataSyncJobs(false);
        }

        private List<DownstreamSyncModel> GetDownstreamSyncJobsFromDB()
        {
            // Passing onlyActiveJobs: false asks for inactive jobs as well.
            return CommonDataAccessHelper.GetDownstreamSyncJobs(onlyActiveJobs: false);
        }

        private DownstreamDataSyncConfigModel GetDownstreamDataSyncConfigFromUI()
        {
            // Values are trimmed, so leading and trailing spaces typed into either box are never
            // stored or sent.
            return new DownstreamDataSyncConfigModel
            {
                BaseUri = BaseUriTextbox.Text.Trim(),
                ApiKey = ApiKeyTextbox.Text.Trim()
            };
        }

        private void LoadDownstreamDataSyncCustomConfigOnUI()
        {
            var config = CommonDataAccessHelper.GetConfig<DownstreamDataSyncConfigModel>(CustomConfigurationType.DataSyncConfiguration);
            // When nothing has been saved yet, the textboxes keep their designer defaults.
            if (config != null)
            {
                BaseUriTextbox.Text = config.BaseUri;
                ApiKeyTextbox.Text = config.ApiKey;
            }

        }

        /// <summary>
        /// Works as an upsert. The stored config is read only to choose AddConfig (none stored) or
        /// UpdateConfig (one exists). The UI values replace it entirely rather than being merged.
        /// </summary>
        private int SaveDownstreamDataSyncCustomConfig()
        {
            var config = CommonDataAccessHelper.GetConfig<DownstreamDataSyncConfigModel>(CustomConfigurationType.DataSyncConfiguration);
            var jsonData = JsonConvert.SerializeObject(GetDownstreamDataSyncConfigFromUI());

            if (config == null)
            {
                return CommonDataAccessHelper.AddConfig(CustomConfigurationType.DataSyncConfiguration, jsonData);
            }
            else
            {
                return CommonDataAccessHelper.UpdateConfig(CustomConfigurationType.DataSyncConfiguration, jsonData);
            }
        }

        #endregion

        /// <summary>
        /// The lookup always uses Globals.RealtimeDownstreamDataSyncWinServiceName. The serviceName
        /// argument appears only in the label text set on an exception.
        /// </summary>
        private bool WinServiceHealthStatusCheck(string serviceName)
        {
            var running = $"{serviceName } Status: Running";
            var notRunning = $"{serviceName } Status: Not Running";
            var notInstalled = $"{serviceName } Status: Not Installed";

            try
            {
                // Equals is an ordinal, case-sensitive match on ServiceName. No match gives null,
                // and realTimeService?.Status is then null, which is not Running, so the method
                // returns false.
                var realTimeService = ServiceController.GetServices().FirstOrDefault(c => c.ServiceName.Equals(Globals.RealtimeDownstreamDataSyncWinServiceName));

                if (realTimeService?.Status == ServiceControllerStatus.Running)
                {
                    DownStreamStatusLabel.Text = "Downstream service is running.";
                    DownStreamStatusLabel.BackColor = Color.Green;
                    return true;
                }
                else
                {
                    // The label is changed only on the running path and the exception path.
                    // Otherwise it keeps the designer's salmon "Downstream service is not running"
                    // text.
                    return false;
                }
            }
            catch (Exception ex)
            {
                DownStreamStatusLabel.Text = serviceName + " Status: Unknown";
                _logger?.Error("Error checking health check of win services", ex);
                return false;
            }
        }

        private void Downstream_Load(object sender, EventArgs e)
        {
            // The steps run in this order: the grid reload, then the saved settings into the
            // textboxes, then the service status label. The logger is created last.
            LoadDownstreamQueryFilesToGridview();
            LoadDownstreamDataSyncCustomConfigOnUI();
            WinServiceHealthStatusCheck(Globals.RealtimeDownstreamDataSyncWinServiceName);
            _logger = LogManager.GetLogger("CalbeTec");

        }

        private async void TestApiButton_Click(object sender, EventArgs e)
        {
            TestApiButton.Text = @"Working...";
            TestApiButton.Enabled = false;

            var generalSettings = GetGeneralSettings();
            // Tests the values currently in the textboxes, not the stored config, so a URI or key
            // can be checked before it is saved.
            var isSucceed = await TestApiConnection(BaseUriTextbox.Text.Trim(), generalSettings.SiteInformation.ID, ApiKeyTextbox.Text.Trim());

            if (isSucceed)
            {
                MessageBox.Show(@"Successfully connected to API.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(@"Cannot able to establish api connection.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            TestApiButton.Text = @"Test";
            TestApiButton.Enabled = true;
        }

        private async Task<bool> TestApiConnection(string url, string storeno, string token)
        {
            try
            {
                // A fresh HttpClient is created and disposed for each test. The key is sent in the
                // X-Api-Key header and JSON is requested via Accept.
                using (var client = new HttpClient())
                {
                    // new Uri throws on malformed or relative text. That lands in the catch below
                    // and yields false.
                    client.BaseAddress = new Uri(url.Trim());
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Add("X-Api-Key", token.Trim());
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    // The relative path resolves against BaseAddress by standard URI rules. A base
                    // path ending in /api/ gives /api/health-check?storeId=…, while /api without
                    // the trailing slash drops that segment and gives /health-check?storeId=…
                    var response = await client.GetAsync("health-check?storeId=" + storeno.Trim());
                    // Only a 2xx status counts as success. Redirect-free 4xx or 5xx responses
                    // return false, as does any exception.
                    return response.IsSuccessStatusCode;
                }
            }
            catch
            {
                return false;
            }
        }

        private async void ExecuteManualRunButton_Click(object sender, EventArgs e)
        {
            // Answering No returns before the button is touched, so nothing needs restoring.
            if (MessageBox.Show(@"Are you sure do you want to manual run?", "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            var oldText = ExecuteManualRunButton.Text;
            ExecuteManualRunButton.Text = @"Working...";
            ExecuteManualRunButton.Enabled = false;

            var siteInfo = GetGeneralSettings();
            var dataSyncConfigurationModel = CommonDataAccessHelper.GetConfig<DownstreamDataSyncConfigModel>(CustomConfigurationType.DataSyncConfiguration);

            try
            {
                var downstreamData = new DataPooling(siteInfo, dataSyncConfigurationModel);
                var downstreamDataProcessor = new DataReceiver(siteInfo, dataSyncConfigurationModel);

                // The receiver is attached to this pooling instance before the fetch is started.
                downstreamDataProcessor.Subscribe(downstreamData);

                await downstreamData.FetchDataFromSynchronizationTable(false);

                // Shown once the awaited fetch finishes. Unlike the fetch-only handler, no count
                // is reported.
                MessageBox.Show("Done!", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }

            ExecuteManualRunButton.Text = oldText;
            ExecuteManualRunButton.Enabled = true;
        }
    }
}
