/*
 * Runs the main window of a service-configuration tool as an MDI container. The left list view
 * dispatches on each item's Tag string to a single stored instance of a child form, which is
 * rebuilt whenever it has been disposed, and only after ClearMDI has closed the current child. The
 * Utilities menu installs or uninstalls Windows services: each menu item's Tag picks a service
 * name and folder, and cmd.exe runs that service's executable there. The data-sync actions take
 * table names from the .sql files in the folder shown on the Upstream form. Static fields carry
 * the SIC account email, base address and site location into the SIC account form.
 */
using log4net;
using Newtonsoft.Json;
using ZaltaLin.Service.Helper;
using ZaltaLin.Service.Helper.Constants;
using ZaltaLin.Service.Helper.Jobs.ChargeService;
using ZaltaLin.Service.Helper.Model;
using ZaltaLin.Service.Helper.SicAccount;
using ZaltaLin.Service.Helper.Utilities;
using CalbeTec.Sales;
using CalbeTec.Utilities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.ServiceProcess;
using System.Windows.Forms;

namespace CalbeTec
{
    public partial class MainConfiguration : Form
    {
    
        /// <summary>
        /// Every child page is created when the field is initialized and reused until it is
        /// disposed. GenApps also supplies the server, database, user and password textboxes that
        /// SetupDBConnectionString reads, so it has to be alive when that method runs.
        /// </summary>
        General GenApps = new General();
        ChageReport CR = new ChageReport();
        Reset RR = new Reset();
        /// <summary>
        /// The Import form built here gets its own new ChageReport instance. Only a rebuilt Import,
        /// created in the dispatch code, receives the CR field instead.
        /// </summary>
        Import IR = new Import(new ChageReport());
        /// <summary>
        /// Apart from being a page, UD supplies the folder label that GetDataSyncQueryFromFile
        /// reads, which makes the data-sync menu actions depend on this instance.
        /// </summary>
        Upstream UD = new Upstream();
        Downstream DD = new Downstream();
        OnlineOrdering OO = new OnlineOrdering();
        Executables EF = new Executables();
        ManualInitializeTable MT = new ManualInitializeTable();
        frmPCC PCC = new frmPCC();
        /// <summary>
        /// Static, so code outside this form can set it. The SICA branch reads it after dl closes,
        /// and when it equals "" that branch returns without calling the API.
        /// </summary>
        public static string sicAccountEmail;
        CalbeTec.Others.GenericReportForm GenericReportForm = new Others.GenericReportForm();
        DigitalDisplay Digital = new DigitalDisplay();
        frmSicAccount SicAccount = new frmSicAccount();
        /// <summary>
        /// SiteLocation and baseAddress are static and copied into frmSicAccount's own static
        /// fields just before that form is shown. baseAddress is also the base for the CheckEmail
        /// request.
        /// </summary>
        public static string SiteLocation;
        public static string baseAddress;
        SIC_Newdataflow sNewdataflow = new SIC_Newdataflow();
        SaleUpstream saleUpstream = new SaleUpstream();
        private log4net.ILog _logger;
        /// <summary>
        /// Shown with ShowDialog, which hides the dialog on close rather than disposing it, so this
        /// one instance can be reopened on every SICA selection.
        /// </summary>
        private CalbeTec.Others.frmDialog dl = new CalbeTec.Others.frmDialog();
        AutoMenu menu = new AutoMenu();
        DailySyncingReport DSR = new DailySyncingReport();
        CalbeTec.Others.DBSchema DBS = new Others.DBSchema();
        string message = "Please Enter valid UserLogin";
        string title = "Please Enter valid UserLogin";
        string defaultValue = "Input valid SIC Account";
        public MainConfiguration()
        {
            // Builds every control and wires the handlers in this class, including the list-view
            // events and the Tag strings on the install and uninstall menu items.
            InitializeComponent();
        }

        /// <summary>
        /// Opens an empty MDI child titled from childFormNumber. The post-increment means the first
        /// window is titled "Window 0", the next "Window 1", and so on.
        /// </summary>
        private void ShowNewForm(object sender, EventArgs e)
        {
            Form childForm = new Form
            {
                MdiParent = this,
                Text = $"Window {childFormNumber++}"
            };
            childForm.Show();
        }
        private void ExitToolsStripMenuItem_Click(object sender, EventArgs e)
        {
            // Hides the form instead of closing it, so the form and its MDI children stay alive.
            this.Hide();
        }
        private void CloseAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Closing a child shown with Show disposes it, so the next dispatch builds a new
            // instance.
            foreach (Form childForm in MdiChildren)
            {
                childForm.Close();
            }
        
        }
        /// <summary>
        /// Counter used only by ShowNewForm for window titles. It is never reset.
        /// </summary>
        private int childFormNumber = 0;
        private void lstTNA_ColumnClick(object sender, ColumnClickEventArgs e)
        {

        }

        /// <summary>
        /// Closes every open MDI child, then disposes every control placed in the right and bottom
        /// panels. Both dispatch methods and the manual-table handler call it before showing a
        /// page, so only one page is visible at a time.
        /// </summary>
        public void ClearMDI()
        {
            foreach (Form childForm in MdiChildren)
            {
                // A closed child is disposed, and that is what the IsDisposed checks in the
                // dispatch code detect before building a replacement.
                childForm.Close();
            }
            //Clear Controls
            for (int i = pnlRight.Controls.Count - 1; i >= 0; i--)
            {
                // The loop runs from the end because disposing a control removes it from its
                // parent's Controls collection. Counting upward would shift the later controls
                // down and skip every other one.
                pnlRight.Controls[i].Dispose();
            }

            for (int i = pnlBottom.Controls.Count - 1; i >= 0; i--)
            {
                pnlBottom.Controls[i].Dispose();
            }
        }

        /// <summary>
        /// Runs the same Tag dispatch as ChangeSelectedListMenu, which the single-click and
        /// selection-change handlers also call. A double click can therefore show the chosen page
        /// more than once in a row, each time after ClearMDI.
        /// </summary>
        private async void lstMenu_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // When nothing is selected, for example while the selection is being cleared, no page
            // is closed or shown.
            if (lstMenu.SelectedItems.Count != 0)
            {
                // ClearMDI runs before the Tag is checked, so the current page closes even if the
                // Tag matches no branch.
                ClearMDI();
                // Tags are compared exactly and case-sensitively against the values set in the
                // designer. "GenericReport" is mixed case while the other tags are upper case.
                if (lstMenu.SelectedItems[0].Tag.ToString() == "GENERAL")
                {
                  
                    // Recreate the page if an earlier ClearMDI or a user close disposed it.
                    // Setting MdiParent or calling Show on a disposed form throws.
                    if (GenApps.IsDisposed)
                    {
                  
                        GenApps = new General();
                    }
                    // MdiParent must be set before Show so the page opens inside this window.
                    // Maximized makes it fill the client area beside the left menu.
                    GenApps.MdiParent = this;
                    GenApps.WindowState = FormWindowState.Maximized;
                    GenApps.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "CHARGEREPORT")
                {
                    if (CR.IsDisposed)
                    {
                        CR = new ChageReport();
                    }
                    CR.MdiParent = this;
                    CR.WindowState = FormWindowState.Maximized;
                    CR.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "RESET")
                {
                    if (RR.IsDisposed)
                    {
                        RR = new Reset();
                    }
                    RR.MdiParent = this;
                    RR.WindowState = FormWindowState.Maximized;
                    RR.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "IMPORT")
                {
                    if (IR.IsDisposed)
                    {
                        // A rebuilt Import form is given the current CR instance, not a new
                        // ChageReport.
                        IR = new Import(CR);
                    }
                    IR.MdiParent = this;
                    IR.WindowState = FormWindowState.Maximized;
                    IR.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "UPSTREAM")
                {
              
                    if (UD.IsDisposed)
                    {
                     
                        UD = new Upstream();
                    }
                    UD.MdiParent = this;
                    UD.WindowState = FormWindowState.Maximized;
                    UD.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "DOWNSTREAM")
                {
                    if (DD.IsDisposed)
                    {
                        DD = new Downstream();
                    }
                    DD.MdiParent = this;
                    DD.WindowState = FormWindowState.Maximized;
                    DD.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "ONLINEORDER")
                {
                    if (OO.IsDisposed)
                    {
                        OO = new OnlineOrdering();
                    }
                    OO.MdiParent = this;
                    OO.WindowState = FormWindowState.Maximized;
                    OO.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "EXEC")
                {
                    if (EF.IsDisposed)
                    {
                        EF = new Executables();
                    }
                    EF.MdiParent = this;
                    EF.WindowState = FormWindowState.Maximized;
                    EF.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "PCC")
                {
                    if (PCC.IsDisposed)
                    {
                        PCC = new frmPCC();
                    }
                    PCC.MdiParent = this;
                    PCC.WindowState = FormWindowState.Maximized;
                    PCC.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "GenericReport")
                {
                    if (GenericReportForm.IsDisposed)
                    {
                        GenericReportForm = new Others.GenericReportForm();
                    }
                    GenericReportForm.MdiParent = this;
                    GenericReportForm.WindowState = FormWindowState.Maximized;
                    GenericReportForm.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "DIGITALDISPLAY")
                {
                    if (Digital.IsDisposed)
                    {
                        Digital = new DigitalDisplay();
                    }
                    Digital.MdiParent = this;
                    Digital.WindowState = FormWindowState.Maximized;
                    Digital.Show();
                }
                // Selecting SICA first asks for an account email through the modal dl dialog. Only
                // an email that the remote CheckEmail endpoint confirms opens the SIC account
                // page.
                if (lstMenu.SelectedItems[0].Tag.ToString() == "SICA")
                {
                    //SicAccountMenu
                    dl.ShowDialog();
                    if (sicAccountEmail == "")
                    {
                        return;
                    }
                    // Sends a GET to baseAddress plus the CheckEmail path, with the email appended
                    // as the query value. Because the await resumes on the UI thread, the forms
                    // and message boxes that follow can be shown directly.
                    var result = await new SicAccountGeneration(new GeneralCustomConfigurationModel(), _logger).GetAsync(baseAddress, "/api/v1/account/CheckEmail?Email=" + sicAccountEmail);
                    // A null response (the request failed) is handled the same way as a false answer.
                    if (result == null)
                    {
                        MessageBox.Show("Invalid SIC Account!!!");
                        return;
                    }

                    // The response text is parsed as a JSON boolean. For example, a body of true
                    // opens the page, while false shows the invalid-account message.
                    if (JsonConvert.DeserializeObject<bool>((string)result))
                    {
                        if (SicAccount.IsDisposed)
                        {
                            SicAccount = new frmSicAccount();
                        }
                        // These static fields are set before Show so the SIC account form can read
                        // them when it loads.
                        frmSicAccount.baseAddress = baseAddress;
                        frmSicAccount.siteLocation = SiteLocation;
                        SicAccount.MdiParent = this;
                        SicAccount.WindowState = FormWindowState.Maximized;
                        SicAccount.Show();
                    }
                    else
                    {
                        MessageBox.Show("Invalid SIC Account!!!");
                        return;
                    }


                }
                //SDF
                if (lstMenu.SelectedItems[0].Tag.ToString() == "SDF")
                {
                    if (sNewdataflow.IsDisposed)
                    {
                        sNewdataflow = new SIC_Newdataflow();
                    }
                    sNewdataflow.MdiParent = this;
                    sNewdataflow.WindowState = FormWindowState.Maximized;
                    sNewdataflow.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "MNU")
                {
                    if (menu.IsDisposed)
                    {
                        menu = new AutoMenu();
                    }
                    menu.MdiParent = this;
                    menu.WindowState = FormWindowState.Maximized;
                    menu.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "SALESUPSTREAM")
                {
                    if (saleUpstream.IsDisposed)
                    {
                        saleUpstream = new SaleUpstream();
                    }
                    saleUpstream.MdiParent = this;
                    saleUpstream.WindowState = FormWindowState.Maximized;
                    saleUpstream.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "DS")
                {
                    if (DSR.IsDisposed)
                    {
                        DSR = new DailySyncingReport();
                    }
                    DSR.MdiParent = this;
                    DSR.WindowState = FormWindowState.Maximized;
                    DSR.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "SCHM")
                {
                    if (DBS.IsDisposed)
                    {
                        DBS = new Others.DBSchema();
                    }
                    DBS.MdiParent = this;
                    DBS.WindowState = FormWindowState.Maximized;
                    DBS.Show();
                }
            }
      
        }

        /// <summary>
        /// Shows the General page as the default view when the window first loads. ClearMDI runs
        /// first, and the IsDisposed check covers a General instance closed earlier.
        /// </summary>
        private void MainConfiguration_Load(object sender, EventArgs e)
        {
            ClearMDI();
            if (GenApps.IsDisposed)
            {
                GenApps = new General();
            }
            GenApps.MdiParent = this;
            GenApps.WindowState = FormWindowState.Maximized;
            GenApps.Show();
        }

        /// <summary>
        /// Installs the Windows service chosen by the clicked item's Tag. The steps are: confirm
        /// with the user, require the global config file, map the Tag to a service name and folder,
        /// refuse if the service already exists, then run the installer through cmd.exe.
        /// </summary>
        private void installToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var executablePath = Application.StartupPath;
            var winServiceName = ((ToolStripMenuItem)sender).Tag.ToString();
            // The base folder is StartupPath\WinServices\, and each switch case appends the Tag.
            // Charge, for example, gives StartupPath\WinServices\Charge.
            var serviceFolder = $"{executablePath}\\WinServices\\";
            var executableFile = "";
            var serviceName = "";

            if (MessageBox.Show($"Are you sure do you want to install the {winServiceName} win service?", "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            // Only installation needs the global config file from ConfigFolder; the uninstall
            // handler does not check for it. The message asks the user to save the General tab,
            // which suggests saving writes this file.
            if (!File.Exists($"{ZaltaLinDefaultDirectory.ConfigFolder}\\{ZaltaLinDefaultDirectory.GlobalConfigFilename}"))
            {
                MessageBox.Show("If the database connection is valid, make sure to save the changes in the general tab and try installing the service again.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Every Tag set on the install items in the designer has a case here. For Tag "Charge"
            // the service name is ZaltaLinChargeWinService, the folder ends in \Charge, and the
            // command is "ZaltaLin.ChargeWinService install start".
            switch (winServiceName)
            {
                case "Charge":
                    serviceName = "ZaltaLinChargeWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.ChargeWinService install start";
                    break;
                case "Reset":
                    serviceName = "ZaltaLinResetWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.ResetWinService install start";
                    break;
                case "Import":
                    serviceName = "ZaltaLinImportWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.ImportWinService install start";
                    break;
                case "DataSyncUpstream":
                    serviceName = "ZaltaLinDataSyncUpstreamWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.DataSyncUpstreamWinService install start";
                    break;
                // The DataSyncDownstream Tag maps to the RealtimeDownstream service name and
                // executable, so the Tag and the service name differ here.
                case "DataSyncDownstream":
                    serviceName = "ZaltaLinRealtimeDownstreamWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.RealtimeDownstreamWinService install start";
                    break;
                // The Maintenance Win Service Install and Uninstall items also carry the
                // "Executable" Tag, so they act on ZaltaLinExecutableWinService just like Install
                // Executable does.
                case "Executable":
                    serviceName = "ZaltaLinExecutableWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.ExecutableWinService install start";
                    break;
                case "Migration":
                    serviceName = "ZaltaLinMigrationWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.MigrationWinService install start";
                    break;
                case "Orders":
                    serviceName = "ZaltaLinOrdersWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.OrdersWinService install start";
                    break;
                case "SaleUpstream":
                    serviceName = "ZaltaLinSaleUpstreamWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.SaleUpstreamWinService install start";
                    break;
                default:
                    break;
            }

            // The existence check compares against the service name set by the switch. An
            // installed service has to be removed before it can be installed again.
            if (CheckIfWindowsServiceIsInstalled(serviceName))
            {
                MessageBox.Show($"{serviceName} is already installed. Uninstall it first then try again.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }





            try
            {
                // "/C" makes cmd run the command once and exit. Because WorkingDirectory is the
                // service folder, the executable name in the command is resolved from that folder.
                var process = new System.Diagnostics.Process
                {
                    StartInfo =
                      {
                             WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal,
                             FileName = "cmd.exe",
                             WorkingDirectory = serviceFolder,
                             Arguments = "/C " + executableFile
                }
                };
                process.Start();
                // Blocks the UI thread for up to 5000 ms. If cmd is still running when the time is
                // up, execution continues without checking the outcome.
                process.WaitForExit(5000);
                process.Exited += new System.EventHandler(Process_Exited);
            }
            catch (Exception ex)
            {
                // The null-conditional call means nothing is logged when no logger is set, but the
                // error message box is still shown.
                _logger?.Error("Error installing " + winServiceName, ex);
                MessageBox.Show("An error occured while installing the " + winServiceName + " win service.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Mirrors the install handler with the same Tag-to-service mapping, but the command is
        /// "&lt;exe&gt; uninstall" with no start. It refuses when the service is not installed, and
        /// it does not check for the config file.
        /// </summary>
        private void uninstallToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var executablePath = Application.StartupPath;
            var winServiceName = ((ToolStripMenuItem)sender).Tag.ToString();
            var serviceFolder = $"{executablePath}\\WinServices\\";
            var serviceName = "";
            var executableFile = "";

            if (MessageBox.Show($"Are you sure do you want to uninstall the {winServiceName} win service?", "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            switch (winServiceName)
            {
                case "Charge":
                    serviceName = "ZaltaLinChargeWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.ChargeWinService uninstall";
                    break;
                case "Reset":
                    serviceName = "ZaltaLinResetWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.ResetWinService uninstall";
                    break;
                case "Import":
                    serviceName = "ZaltaLinImportWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.ImportWinService uninstall";
                    break;
                case "DataSyncUpstream":
                    serviceName = "ZaltaLinDataSyncUpstreamWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.DataSyncUpstreamWinService uninstall";
                    break;
                case "DataSyncDownstream":
                    serviceName = "ZaltaLinRealtimeDownstreamWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.RealtimeDownstreamWinService uninstall";
                    break;
                case "Executable":
                    serviceName = "ZaltaLinExecutableWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.ExecutableWinService uninstall";
                    break;
                case "Migration":
                    serviceName = "ZaltaLinMigrationWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.MigrationWinService uninstall";
                    break;
                case "Orders":
                    serviceName = "ZaltaLinOrdersWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.OrdersWinService uninstall";
                    break;
                case "SaleUpstream":
                    serviceName = "ZaltaLinSaleUpstreamWinService";
                    serviceFolder += winServiceName;
                    executableFile = $"ZaltaLin.SaleUpstreamWinService uninstall";
                    break;
                default:
                    break;
            }

            // Removal only goes ahead if a service with exactly this name exists.
            if (!CheckIfWindowsServiceIsInstalled(serviceName))
            {
                MessageBox.Show($"{serviceName} does not exist, no need to uninstall.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }


            try
            {
                var process = new System.Diagnostics.Process
                {
                    StartInfo =
                      {
                             WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal,
                             FileName = "cmd.exe",
                             WorkingDirectory = serviceFolder,
                             Arguments = "/C " + executableFile
                }
                };
                process.Start();
                process.WaitForExit(5000);
                process.Exited += new System.EventHandler(Process_Exited1);
            }
            catch (Exception ex)
            {
                _logger?.Error("Error uninstalling " + winServiceName, ex);
                MessageBox.Show("An error occured while installing the " + winServiceName + " win service.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds the connection string from the General page, opens a SqlConnection, and returns
        /// true only if the connection reaches the Open state. If opening throws, the exception is
        /// swallowed, an error box is shown, and false is returned.
        /// </summary>
        private bool DBConnectionSucceeded()
        {
            SetupDBConnectionString();

            using (SqlConnection objConnection = new SqlConnection(DataAccessHelper.GetConnectionString))
            {
                try
                {
                    objConnection.Open();
                    if (objConnection.State == System.Data.ConnectionState.Open)
                    {
                        objConnection.Close();
                        return true;
                    }
                }
                catch (System.Exception)
                {
                    MessageBox.Show("Cannot able to connect to database!", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return false;
        }

        private void SetupDBConnectionString()
        {
            // Passes the trimmed server, database, username and password text from the General
            // page into the shared DataAccessHelper connection string, which DBConnectionSucceeded
            // then reads.
            DataAccessHelper.SetDatabaseConnectionString(GenApps.DatabaseServerTextbox.Text.Trim(), GenApps.DatabaseNameTextbox.Text.Trim(), GenApps.DatabaseUsernameTextbox.Text.Trim(), GenApps.DatabasePasswordTextbox.Text.Trim());
        }

        /// <summary>
        /// Enumerates every installed service and matches ServiceName, not the display name, with
        /// string.Equals. The match is ordinal and case-sensitive.
        /// </summary>
        private bool CheckIfWindowsServiceIsInstalled(string serviceName)
        {
            // the service is installed
            if (ServiceController.GetServices().FirstOrDefault(c => c.ServiceName.Equals(serviceName)) != null)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Shows a completion box when the install process's Exited event is raised.
        /// </summary>
        void Process_Exited(object sender, System.EventArgs e)
        {
            MessageBox.Show("Done!");
        }
        /// <summary>
        /// Shows a completion box when the uninstall process's Exited event is raised.
        /// </summary>
        void Process_Exited1(object sender, System.EventArgs e)
        {
            MessageBox.Show("Done!");
        }

        /// <summary>
        /// After confirmation, drops and re-creates the sync tables and triggers for every .sql
        /// file in the Upstream query folder. Any exception becomes a generic error box, and its
        /// details are discarded.
        /// </summary>
        private void initializeDataSyncToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (MessageBox.Show("Are you sure do you want to initialize data sync config?\nThis will re-create the tables and triggers needed.", "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                try
                {
                    InitializeDataSync();
                    MessageBox.Show("Initialization completed.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception)
                {
                    MessageBox.Show("An error occured while performing the action.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Table names come from the query file names, taking the part before the first dot. For
        /// example, "Customers.Upstream.sql" becomes "Customers.Upstream" without its extension and
        /// then "Customers" after Split.
        /// </summary>
        private void InitializeDataSync()
        {
            var tables = GetDataSyncQueryFromFile().Select(x => Path.GetFileNameWithoutExtension(x.Filename).Split('.')[0]).ToList();

            // The drop runs before InitializeSync so that the tables and triggers are re-created
            // rather than left over from an earlier setup.
            CommonDataAccessHelper.DropTableAndTrigger(tables);
            CommonDataAccessHelper.InitializeSync(tables);
        }

        /// <summary>
        /// Lists every *.sql file directly inside the folder shown on UD's label, as DataSyncModel
        /// entries that are all marked selected.
        /// </summary>
        private List<DataSyncModel> GetDataSyncQueryFromFile()
        {
            List<DataSyncModel> dataSyncQueryResult = null;

            // The path comes from a label on the Upstream form, so it reflects whatever that form
            // last displayed.
            string dataSyncQueriesPath = UD.DataSyncQueriesPathLabel.Text;

            // When the path is empty this returns null rather than an empty list, and the Select
            // in the callers then throws ArgumentNullException, which their catch reports.
            if (!string.IsNullOrEmpty(dataSyncQueriesPath))
            {
                dataSyncQueryResult = new List<DataSyncModel>();
                // Sequence numbers start at 1 and follow the order in which EnumerateFiles returns
                // the files. No sorting is applied.
                int ctr = 0;
                foreach (string file in Directory.EnumerateFiles(dataSyncQueriesPath, "*.sql"))
                {
                    ctr++;
                    // Every entry's NextRunDate is two days after the current local time. A run at
                    // 10:00 on one day gives 10:00 two days later.
                    dataSyncQueryResult.Add(new DataSyncModel
                    {
                        IsSelected = true,
                        Filename = Path.GetFileName(file),
                        Path = file,
                        NextRunDate = DateTime.Now.AddDays(2),
                        Format = "sql",
                        Sequence = ctr
                    });
                }
            }

            return dataSyncQueryResult;
        }

        /// <summary>
        /// After confirmation, drops the triggers for the Upstream query files and then calls
        /// InitializebyTableSync with the same table list. Errors become a generic message box.
        /// </summary>
        private void removeTableAndTriggerOnlyToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (MessageBox.Show("Are you sure do you want to remove table and trigger config?\nThis will remove the tables and triggers.", "SI Agent", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                try
                {
                    RemoveTableAndTriggerOnly();
                    MessageBox.Show("Removing completed.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception)
                {
                    MessageBox.Show("An error occured while performing the action.", "SI Agent", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        private void RemoveTableAndTriggerOnly()
        {
            var tables = GetDataSyncQueryFromFile().Select(x => Path.GetFileNameWithoutExtension(x.Filename).Split('.')[0]).ToList();

            // The triggers are dropped before InitializebyTableSync runs with the same table list,
            // which is derived exactly as in InitializeDataSync.
            CommonDataAccessHelper.DropTrigger(tables);
            CommonDataAccessHelper.InitializebyTableSync(tables);

        }

        /// <summary>
        /// Opens the destination database settings modally, as a new instance each time.
        /// </summary>
        private void destinationDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var dbSettingsForm = new DatabaseSettingsForm();
            dbSettingsForm.ShowDialog();
        }

        /// <summary>
        /// A single click reruns the dispatch even when the selection does not change, which
        /// reopens a page the user closed.
        /// </summary>
        private void lstMenu_MouseClick(object sender, MouseEventArgs e)
        {
            ChangeSelectedListMenu();
        }

        /// <summary>
        /// Shows the manual-initialize page from the Utilities menu, following the same clear,
        /// recreate-if-disposed and maximize steps as the list-menu pages.
        /// </summary>
        private void manualInitializeTableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ClearMDI();
            if (MT.IsDisposed)
            {
                MT = new ManualInitializeTable();
            }
            MT.MdiParent = this;
            MT.WindowState = FormWindowState.Maximized;
            MT.Show();
        }

        /// <summary>
        /// Calls Hide when the form has closed.
        /// </summary>
        private void MainConfiguration_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// After confirmation, runs SQLiteDB_script.txt through
        /// ChargeServiceDataAccess.ExecuteNonQuery. Any failure is shown together with its
        /// exception message.
        /// </summary>
        private void initializeSQLiteDBToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure do you want to initialize SQLite DB?", "ZaltaLin", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                try
                {
                    // The script path is resolved against the process's current directory, not
                    // Application.StartupPath, which the service installers use.
                    string path = System.IO.Path.Combine(Environment.CurrentDirectory, "SQLiteDB_script.txt");
                    string script = System.IO.File.ReadAllText(path);
                    // The whole file is read into one string and sent in a single ExecuteNonQuery
                    // call.
                    ChargeServiceDataAccess.ExecuteNonQuery(script);
                    MessageBox.Show("DB initialization succeeded.", "ZaltaLin", MessageBoxButtons.OK, MessageBoxIcon.Information);

                }
                catch (Exception objEx)
                {
                    MessageBox.Show("An error occured " + objEx.Message);
                }
            }
        }

        /// <summary>
        /// The selection can change while the list is being cleared; in that case nothing is
        /// selected and the Count guard skips the dispatch.
        /// </summary>
        private void lstMenu_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChangeSelectedListMenu();
        }
        /// <summary>
        /// Closes the current page and shows the one that matches the selected item's Tag. Each
        /// page follows the same steps: recreate it if disposed, attach it as an MDI child,
        /// maximize it, and show it. SICA instead checks the account email with the API first.
        /// </summary>
        private async void ChangeSelectedListMenu()
        {
            if (lstMenu.SelectedItems.Count != 0)
            {
                ClearMDI();
                if (lstMenu.SelectedItems[0].Tag.ToString() == "GENERAL")
                {

                    if (GenApps.IsDisposed)
                    {

                        GenApps = new General();
                    }
                    GenApps.MdiParent = this;
                    GenApps.WindowState = FormWindowState.Maximized;
                    GenApps.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "CHARGEREPORT")
                {
                    if (CR.IsDisposed)
                    {
                        CR = new ChageReport();
                    }
                    CR.MdiParent = this;
                    CR.WindowState = FormWindowState.Maximized;
                    CR.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "RESET")
                {
                    if (RR.IsDisposed)
                    {
                        RR = new Reset();
                    }
                    RR.MdiParent = this;
                    RR.WindowState = FormWindowState.Maximized;
                    RR.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "IMPORT")
                {
                    if (IR.IsDisposed)
                    {
                        IR = new Import(CR);
                    }
                    IR.MdiParent = this;
                    IR.WindowState = FormWindowState.Maximized;
                    IR.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "UPSTREAM")
                {

                    if (UD.IsDisposed)
                    {

                        UD = new Upstream();
                    }
                    UD.MdiParent = this;
                    UD.WindowState = FormWindowState.Maximized;
                    UD.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "DOWNSTREAM")
                {
                    if (DD.IsDisposed)
                    {
                        DD = new Downstream();
                    }
                    DD.MdiParent = this;
                    DD.WindowState = FormWindowState.Maximized;
                    DD.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "ONLINEORDER")
                {
                    if (OO.IsDisposed)
                    {
                        OO = new OnlineOrdering();
                    }
                    OO.MdiParent = this;
                    OO.WindowState = FormWindowState.Maximized;
                    OO.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "EXEC")
                {
                    if (EF.IsDisposed)
                    {
                        EF = new Executables();
                    }
                    EF.MdiParent = this;
                    EF.WindowState = FormWindowState.Maximized;
                    EF.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "PCC")
                {
                    if (PCC.IsDisposed)
                    {
                        PCC = new frmPCC();
                    }
                    PCC.MdiParent = this;
                    PCC.WindowState = FormWindowState.Maximized;
                    PCC.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "GenericReport")
                {
                    if (GenericReportForm.IsDisposed)
                    {
                        GenericReportForm = new Others.GenericReportForm();
                    }
                    GenericReportForm.MdiParent = this;
                    GenericReportForm.WindowState = FormWindowState.Maximized;
                    GenericReportForm.Show();
                }
                if (lstMenu.SelectedItems[0].Tag.ToString() == "DIGITALDISPLAY")
                {
                    if (Digital.IsDisposed)
                    {
                        Digital = new DigitalDisplay();
                    }
                    Digital.MdiParent = this;
                    Digital.WindowState = FormWindowState.Maximized;
                    Digital.Show();
                }
                // As in the double-click handler, this branch awaits the CheckEmail call and opens
                // the SIC account page only when the endpoint answers true.
                if (lstMenu.SelectedItems[0].Tag.ToString() == "SICA")
                {
                    //SicAccountMenu
                    dl.ShowDialog();
                    if (sicAccountEmail == "")
                    {
                        return;
                    }
                    var result = await new SicAccountGeneration(new GeneralCustomConfigurationModel(), _logger).GetAsync(baseAddress, "/api/v1/account/CheckEmail?Email=" + sicAccountEmail);
                    if (result == null)
                    {
                        MessageBox.Show("Invalid SIC Account!!!");
                        return;
                    }

                    if (JsonConvert.DeserializeObject<bool>((string)result))
                    {
                        if (SicAccount.IsDisposed)
                        {
                            SicAccount = new frmSicAccount();
                        }
                        frmSicAccount.baseAddress = baseAddress;
                        frmSicAccount.siteLocation = SiteLocation;
                        SicAccount.MdiParent = this;
                        SicAccount.WindowState = FormWindowState.Maximized;
                        SicAccount.Show();
                    }
                    else
                    {
                        MessageBox.Show("Invalid SIC Account!!!");
                        return;
                    }


                }
                // SDF opens the SIC_Newdataflow page.
                if (lstMenu.SelectedItems[0].Tag.ToString() == "SDF")
                {
                    if (sNewdataflow.IsDisposed)
                    {
                        sNewdataflow = new SIC_Newdataflow();
                    }
                    sNewdataflow.MdiParent = this;
                    sNewdataflow.WindowState = FormWindowState.Maximized;
                    sNewdataflow.Show();
                }
                // MNU opens the AutoMenu page.
                if (lstMenu.SelectedItems[0].Tag.ToString() == "MNU")
                {
                    if (menu.IsDisposed)
                    {
                        menu = new AutoMenu();
                    }
                    menu.MdiParent = this;
                    menu.WindowState = FormWindowState.Maximized;
                    menu.Show();
                }
                // SALESUPSTREAM opens the SaleUpstream page.
                if (lstMenu.SelectedItems[0].Tag.ToString() == "SALESUPSTREAM")
                {
                    if (saleUpstream.IsDisposed)
                    {
                        saleUpstream = new SaleUpstream();
                    }
                    saleUpstream.MdiParent = this;
                    saleUpstream.WindowState = FormWindowState.Maximized;
                    saleUpstream.Show();
                }
                // DS opens the daily syncing report.
                if (lstMenu.SelectedItems[0].Tag.ToString() == "DS")
                {
                    if (DSR.IsDisposed)
                    {
                        DSR = new DailySyncingReport();
                    }
                    DSR.MdiParent = this;
                    DSR.WindowState = FormWindowState.Maximized;
                    DSR.Show();
                }
                // SCHM opens the DBSchema page.
                if (lstMenu.SelectedItems[0].Tag.ToString() == "SCHM")
                {
                    if (DBS.IsDisposed)
                    {
                        DBS = new Others.DBSchema();
                    }
                    DBS.MdiParent = this;
                    DBS.WindowState = FormWindowState.Maximized;
                    DBS.Show();
                }
            }
        }

        /// <summary>
        /// Opens a new SICConnection window on every click. It is non-modal and not an MDI child,
        /// so ClearMDI does not close it.
        /// </summary>
        private void sICConnectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CalbeTec.Others.SICConnection sICConnection = new CalbeTec.Others.SICConnection();
            sICConnection.Show();
        }
    }
}
