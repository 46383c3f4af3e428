/*
 * Shows the facility list as a read-only, full-row grid and runs PCCHelper calls against the
 * selected facility or, for Sync All, with no facility. Every run goes through Run, which disables
 * all four buttons, awaits the call and reports success only when the result has a Success key. It
 * then re-enables the buttons. Each call builds a fresh PCCHelper from the stored General settings
 * at click time.
 */
using log4net;
using ZaltaLin.Service.Helper.Enums;
using ZaltaLin.Service.Helper.Jobs;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CalbeTec
{
    /// <summary>
    /// PointClickCare screen: lists the facilities of SIC_PccOrgMasterList and runs PCCHelper for
    /// the selected one (patients, or an update of its existing customers) or for every AutoSync
    /// facility.
    /// </summary>
    public class frmPCC : Form
    {
        private readonly ILog _logger = LogManager.GetLogger(typeof(frmPCC));
        private readonly DataGridView PccFacilitiesDatagridview = new DataGridView();
        /// <summary>
        /// Filled by Btn so that Run can disable every button, Reload List included, while a call
        /// is in progress.
        /// </summary>
        private readonly List<Button> _runButtons = new List<Button>();

        public frmPCC()
        {
            Text = "PointClickCare";
            ClientSize = new Size(900, 500);
            PccFacilitiesDatagridview.SetBounds(10, 10, 870, 400);
            PccFacilitiesDatagridview.ReadOnly = true;
            PccFacilitiesDatagridview.AllowUserToAddRows = false;
            PccFacilitiesDatagridview.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            PccFacilitiesDatagridview.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            Controls.Add(PccFacilitiesDatagridview);
            Btn("Sync Patients", SyncPatientsButton_Click, 10);
            Btn("Update Customers", UpdateCustomersButton_Click, 170);
            Btn("Sync All AutoSync", SyncAllButton_Click, 330);
            Btn("Reload List", (s, e) => LoadFacilities(), 490);
            Load += (s, e) => LoadFacilities();
        }

        private void Btn(string caption, EventHandler click, int x)
        {
            var button = new Button { Text = caption };
            button.SetBounds(x, 420, 150, 30);
            button.Click += click;
            Controls.Add(button);
            _runButtons.Add(button);
        }

        private PCCHelper NewHelper(bool manualRun)
        {
            var generalConfig = CommonDataAccessHelper.GetConfig<GeneralCustomConfigurationModel>(CustomConfigurationType.General);
            return new PCCHelper(generalConfig, _logger, manualRun);
        }

        private async void LoadFacilities()
        {
            try
            {
                // Binding a List lets the grid generate its columns from SIC_PccOrgMasterList's
                // properties, and DataBoundItem later hands back each row's object; a failed load
                // is only logged and leaves the previous binding.
                PccFacilitiesDatagridview.DataSource = (await NewHelper(true).GetSICPccOrgMaster()).ToList();
            }
            catch (Exception ex)
            {
                _logger.Error("Error loading the PCC facilities", ex);
            }
        }

        private SIC_PccOrgMasterList SelectedFacility()
        {
            // With no current row, or a row not bound to a facility, the result is null and the
            // user is told to pick one; callers then skip the run.
            var facility = PccFacilitiesDatagridview.CurrentRow?.DataBoundItem as SIC_PccOrgMasterList;
            if (facility == null)
            {
                MessageBox.Show("Please select a facility.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return facility;
        }

        private async Task Run(Func<Task<Dictionary<string, bool>>> call)
        {
            _runButtons.ForEach(b => b.Enabled = false);
            try
            {
                var result = await call();
                // Only the presence of the Success key decides the message, so a result of
                // {Success: false} still reports success, while a null result reports an error.
                if (result != null && result.ContainsKey("Success"))
                {
                    MessageBox.Show("PCC run has successfully completed.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("An error occured while running PCC.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error running PCC", ex);
                MessageBox.Show("An error occured while running PCC.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Reached after both outcomes, since exceptions from the call are caught above.
            _runButtons.ForEach(b => b.Enabled = true);
        }

        private async void SyncPatientsButton_Click(object sender, EventArgs e)
        {
            var facility = SelectedFacility();
            if (facility != null) await Run(() => NewHelper(true).TriggerPccCall(facility));
        }

        private async void UpdateCustomersButton_Click(object sender, EventArgs e)
        {
            var facility = SelectedFacility();
            if (facility != null) await Run(() => NewHelper(true).TriggerCustomerUpdate(facility));
        }

        private async void SyncAllButton_Click(object sender, EventArgs e)
        {
            // Passes false as manualRun and no facility.
            await Run(() => NewHelper(false).TriggerPccCall(null));
        }
    }
}
