namespace CalbeTec
{
    partial class MainConfiguration
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("General Settings", "if_settings_115801.ico");
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("Charge Report", "icons8-profit-report-64.png");
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem("Reset", "icons8-reset-64.png");
            System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem("Import", "icons8-import-file-64.png");
            System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem("Manual Upstream", "icons8-upload-to-the-cloud-16.png");
            System.Windows.Forms.ListViewItem listViewItem6 = new System.Windows.Forms.ListViewItem("Downstream", "icons8-download-from-the-cloud-16.png");
            System.Windows.Forms.ListViewItem listViewItem7 = new System.Windows.Forms.ListViewItem("Auto Sync Upstream", "icons8-upload-to-the-cloud-16.png");
            System.Windows.Forms.ListViewItem listViewItem8 = new System.Windows.Forms.ListViewItem("Online Ordering", "icons8-online-store-80.png");
            System.Windows.Forms.ListViewItem listViewItem9 = new System.Windows.Forms.ListViewItem("Executables", "icons8-exe-50.png");
            System.Windows.Forms.ListViewItem listViewItem10 = new System.Windows.Forms.ListViewItem("PointClickCare", "2165022.png");
            System.Windows.Forms.ListViewItem listViewItem11 = new System.Windows.Forms.ListViewItem("Generic Report", "if_business_economic_finance_interprise_company_news_2570309.ico");
            System.Windows.Forms.ListViewItem listViewItem12 = new System.Windows.Forms.ListViewItem("Digital Display");
            System.Windows.Forms.ListViewItem listViewItem13 = new System.Windows.Forms.ListViewItem("SIC Account");
            System.Windows.Forms.ListViewItem listViewItem14 = new System.Windows.Forms.ListViewItem("SIC Newdataflow");
            System.Windows.Forms.ListViewItem listViewItem15 = new System.Windows.Forms.ListViewItem("AutoMenu");
            System.Windows.Forms.ListViewItem listViewItem16 = new System.Windows.Forms.ListViewItem("DailySyncing");
            System.Windows.Forms.ListViewItem listViewItem17 = new System.Windows.Forms.ListViewItem("DB Schema");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainConfiguration));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.utilitiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chargeWinServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.installToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uninstallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetWinServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.installToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.uninstallToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.importWinServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.installToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.uninstallToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.dataSyncServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.installUpstreamServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uninstallUpstreamServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.installDownstreamServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uninstallDownstreamServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.installMigrationServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uninstallMigrationServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.installExecutableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uninstallExecutableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.installSaleUpstreamServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uninstallSaleUpstreamServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.initializeDataSyncToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.onlineOrderingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.installOnlineOrderWinServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unInstallOnlineOrderWinServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeTableAndTriggerOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.maintenanceWinServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.installToolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.uninstallToolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.manualInitializeTableToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.initializeSQLiteDBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataMigrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.destinationDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sICConnectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsCompany = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.LeftTopPanel = new System.Windows.Forms.Panel();
            this.lstMenu = new System.Windows.Forms.ListView();
            this.colMNU = new System.Windows.Forms.ColumnHeader();
            this.imgMNU = new System.Windows.Forms.ImageList(this.components);
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.dgMain = new System.Windows.Forms.DataGridView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.error = new System.Windows.Forms.ErrorProvider(this.components);
            this.pnlRight = new System.Windows.Forms.Panel();
            this.menuStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.pnlLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.error)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenu,
            this.utilitiesToolStripMenuItem,
            this.settingsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Padding = new System.Windows.Forms.Padding(4, 2, 0, 2);
            this.menuStrip.Size = new System.Drawing.Size(1026, 24);
            this.menuStrip.TabIndex = 0;
            this.menuStrip.Text = "MenuStrip";
            // 
            // fileMenu
            // 
            this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem});
            this.fileMenu.ImageTransparentColor = System.Drawing.SystemColors.ActiveBorder;
            this.fileMenu.Name = "fileMenu";
            this.fileMenu.Size = new System.Drawing.Size(37, 20);
            this.fileMenu.Text = "&File";
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(93, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolsStripMenuItem_Click);
            // 
            // utilitiesToolStripMenuItem
            // 
            this.utilitiesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chargeWinServiceToolStripMenuItem,
            this.resetWinServiceToolStripMenuItem,
            this.importWinServiceToolStripMenuItem,
            this.dataSyncServiceToolStripMenuItem,
            this.initializeDataSyncToolStripMenuItem,
            this.onlineOrderingToolStripMenuItem,
            this.removeTableAndTriggerOnlyToolStripMenuItem,
            this.maintenanceWinServiceToolStripMenuItem,
            this.manualInitializeTableToolStripMenuItem,
            this.initializeSQLiteDBToolStripMenuItem});
            this.utilitiesToolStripMenuItem.Name = "utilitiesToolStripMenuItem";
            this.utilitiesToolStripMenuItem.Size = new System.Drawing.Size(58, 20);
            this.utilitiesToolStripMenuItem.Text = "&Utilities";
            // 
            // chargeWinServiceToolStripMenuItem
            // 
            this.chargeWinServiceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.installToolStripMenuItem,
            this.uninstallToolStripMenuItem});
            this.chargeWinServiceToolStripMenuItem.Name = "chargeWinServiceToolStripMenuItem";
            this.chargeWinServiceToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.chargeWinServiceToolStripMenuItem.Text = "Charge Win Service";
            // 
            // installToolStripMenuItem
            // 
            this.installToolStripMenuItem.Name = "installToolStripMenuItem";
            this.installToolStripMenuItem.Size = new System.Drawing.Size(120, 22);
            this.installToolStripMenuItem.Tag = "Charge";
            this.installToolStripMenuItem.Text = "Install";
            this.installToolStripMenuItem.Click += new System.EventHandler(this.installToolStripMenuItem_Click);
            // 
            // uninstallToolStripMenuItem
            // 
            this.uninstallToolStripMenuItem.Name = "uninstallToolStripMenuItem";
            this.uninstallToolStripMenuItem.Size = new System.Drawing.Size(120, 22);
            this.uninstallToolStripMenuItem.Tag = "Charge";
            this.uninstallToolStripMenuItem.Text = "Uninstall";
            this.uninstallToolStripMenuItem.Click += new System.EventHandler(this.uninstallToolStripMenuItem_Click);
            // 
            // resetWinServiceToolStripMenuItem
            // 
            this.resetWinServiceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.installToolStripMenuItem1,
            this.uninstallToolStripMenuItem1});
            this.resetWinServiceToolStripMenuItem.Name = "resetWinServiceToolStripMenuItem";
            this.resetWinServiceToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.resetWinServiceToolStripMenuItem.Text = "Reset Win Service";
            // 
            // installToolStripMenuItem1
            // 
            this.installToolStripMenuItem1.Name = "installToolStripMenuItem1";
            this.installToolStripMenuItem1.Size = new System.Drawing.Size(120, 22);
            this.installToolStripMenuItem1.Tag = "Reset";
            this.installToolStripMenuItem1.Text = "Install";
            this.installToolStripMenuItem1.Click += new System.EventHandler(this.installToolStripMenuItem_Click);
            // 
            // uninstallToolStripMenuItem1
            // 
            this.uninstallToolStripMenuItem1.Name = "uninstallToolStripMenuItem1";
            this.uninstallToolStripMenuItem1.Size = new System.Drawing.Size(120, 22);
            this.uninstallToolStripMenuItem1.Tag = "Reset";
            this.uninstallToolStripMenuItem1.Text = "Uninstall";
            this.uninstallToolStripMenuItem1.Click += new System.EventHandler(this.uninstallToolStripMenuItem_Click);
            // 
            // importWinServiceToolStripMenuItem
            // 
            this.importWinServiceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.installToolStripMenuItem2,
            this.uninstallToolStripMenuItem2});
            this.importWinServiceToolStripMenuItem.Name = "importWinServiceToolStripMenuItem";
            this.importWinServiceToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.importWinServiceToolStripMenuItem.Text = "Import Win Service";
            // 
            // installToolStripMenuItem2
            // 
            this.installToolStripMenuItem2.Name = "installToolStripMenuItem2";
            this.installToolStripMenuItem2.Size = new System.Drawing.Size(120, 22);
            this.installToolStripMenuItem2.Tag = "Import";
            this.installToolStripMenuItem2.Text = "Install";
            this.installToolStripMenuItem2.Click += new System.EventHandler(this.installToolStripMenuItem_Click);
            // 
            // uninstallToolStripMenuItem2
            // 
            this.uninstallToolStripMenuItem2.Name = "uninstallToolStripMenuItem2";
            this.uninstallToolStripMenuItem2.Size = new System.Drawing.Size(120, 22);
            this.uninstallToolStripMenuItem2.Tag = "Import";
            this.uninstallToolStripMenuItem2.Text = "Uninstall";
            this.uninstallToolStripMenuItem2.Click += new System.EventHandler(this.uninstallToolStripMenuItem_Click);
            // 
            // dataSyncServiceToolStripMenuItem
            // 
            this.dataSyncServiceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.installUpstreamServiceToolStripMenuItem,
            this.uninstallUpstreamServiceToolStripMenuItem,
            this.toolStripSeparator5,
            this.installDownstreamServiceToolStripMenuItem,
            this.uninstallDownstreamServiceToolStripMenuItem,
            this.toolStripSeparator1,
            this.installMigrationServiceToolStripMenuItem,
            this.uninstallMigrationServiceToolStripMenuItem,
            this.toolStripSeparator4,
            this.installExecutableToolStripMenuItem,
            this.uninstallExecutableToolStripMenuItem,
            this.toolStripSeparator3,
            this.installSaleUpstreamServiceToolStripMenuItem,
            this.uninstallSaleUpstreamServiceToolStripMenuItem});
            this.dataSyncServiceToolStripMenuItem.Name = "dataSyncServiceToolStripMenuItem";
            this.dataSyncServiceToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.dataSyncServiceToolStripMenuItem.Text = "Data Sync Service";
            // 
            // installUpstreamServiceToolStripMenuItem
            // 
            this.installUpstreamServiceToolStripMenuItem.Name = "installUpstreamServiceToolStripMenuItem";
            this.installUpstreamServiceToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.installUpstreamServiceToolStripMenuItem.Tag = "DataSyncUpstream";
            this.installUpstreamServiceToolStripMenuItem.Text = "Install Upstream Service";
            this.installUpstreamServiceToolStripMenuItem.Click += new System.EventHandler(this.installToolStripMenuItem_Click);
            // 
            // uninstallUpstreamServiceToolStripMenuItem
            // 
            this.uninstallUpstreamServiceToolStripMenuItem.Name = "uninstallUpstreamServiceToolStripMenuItem";
            this.uninstallUpstreamServiceToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.uninstallUpstreamServiceToolStripMenuItem.Tag = "DataSyncUpstream";
            this.uninstallUpstreamServiceToolStripMenuItem.Text = "Uninstall Upstream Service";
            this.uninstallUpstreamServiceToolStripMenuItem.Click += new System.EventHandler(this.uninstallToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(268, 6);
            // 
            // installDownstreamServiceToolStripMenuItem
            // 
            this.installDownstreamServiceToolStripMenuItem.Name = "installDownstreamServiceToolStripMenuItem";
            this.installDownstreamServiceToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.installDownstreamServiceToolStripMenuItem.Tag = "DataSyncDownstream";
            this.installDownstreamServiceToolStripMenuItem.Text = "Install Downstream Service";
            this.installDownstreamServiceToolStripMenuItem.Click += new System.EventHandler(this.installToolStripMenuItem_Click);
            // 
            // uninstallDownstreamServiceToolStripMenuItem
            // 
            this.uninstallDownstreamServiceToolStripMenuItem.Name = "uninstallDownstreamServiceToolStripMenuItem";
            this.uninstallDownstreamServiceToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.uninstallDownstreamServiceToolStripMenuItem.Tag = "DataSyncDownstream";
            this.uninstallDownstreamServiceToolStripMenuItem.Text = "Uninstall Downstream Service";
            this.uninstallDownstreamServiceToolStripMenuItem.Click += new System.EventHandler(this.uninstallToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(268, 6);
            // 
            // installMigrationServiceToolStripMenuItem
            // 
            this.installMigrationServiceToolStripMenuItem.Name = "installMigrationServiceToolStripMenuItem";
            this.installMigrationServiceToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.installMigrationServiceToolStripMenuItem.Tag = "Migration";
            this.installMigrationServiceToolStripMenuItem.Text = "Install Migration Service";
            this.installMigrationServiceToolStripMenuItem.Click += new System.EventHandler(this.installToolStripMenuItem_Click);
            // 
            // uninstallMigrationServiceToolStripMenuItem
            // 
            this.uninstallMigrationServiceToolStripMenuItem.Name = "uninstallMigrationServiceToolStripMenuItem";
            this.uninstallMigrationServiceToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.uninstallMigrationServiceToolStripMenuItem.Tag = "Migration";
            this.uninstallMigrationServiceToolStripMenuItem.Text = "Uninstall Migration Service";
            this.uninstallMigrationServiceToolStripMenuItem.Click += new System.EventHandler(this.uninstallToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(268, 6);
            // 
            // installExecutableToolStripMenuItem
            // 
            this.installExecutableToolStripMenuItem.Name = "installExecutableToolStripMenuItem";
            this.installExecutableToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.installExecutableToolStripMenuItem.Tag = "Executable";
            this.installExecutableToolStripMenuItem.Text = "Install Executable";
            this.installExecutableToolStripMenuItem.Click += new System.EventHandler(this.installToolStripMenuItem_Click);
            // 
            // uninstallExecutableToolStripMenuItem
            // 
            this.uninstallExecutableToolStripMenuItem.Name = "uninstallExecutableToolStripMenuItem";
            this.uninstallExecutableToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.uninstallExecutableToolStripMenuItem.Tag = "Executable";
            this.uninstallExecutableToolStripMenuItem.Text = "Uninstall Executable";
            this.uninstallExecutableToolStripMenuItem.Click += new System.EventHandler(this.uninstallToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(268, 6);
            // 
            // installSaleUpstreamServiceToolStripMenuItem
            // 
            this.installSaleUpstreamServiceToolStripMenuItem.Name = "installSaleUpstreamServiceToolStripMenuItem";
            this.installSaleUpstreamServiceToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.installSaleUpstreamServiceToolStripMenuItem.Tag = "SaleUpstream";
            this.installSaleUpstreamServiceToolStripMenuItem.Text = "Install Auto Sync Upstream Service";
            this.installSaleUpstreamServiceToolStripMenuItem.Click += new System.EventHandler(this.installToolStripMenuItem_Click);
            // 
            // uninstallSaleUpstreamServiceToolStripMenuItem
            // 
            this.uninstallSaleUpstreamServiceToolStripMenuItem.Name = "uninstallSaleUpstreamServiceToolStripMenuItem";
            this.uninstallSaleUpstreamServiceToolStripMenuItem.Size = new System.Drawing.Size(271, 22);
            this.uninstallSaleUpstreamServiceToolStripMenuItem.Tag = "SaleUpstream";
            this.uninstallSaleUpstreamServiceToolStripMenuItem.Text = "Uninstall Auto Sync Upstream Service";
            this.uninstallSaleUpstreamServiceToolStripMenuItem.Click += new System.EventHandler(this.uninstallToolStripMenuItem_Click);
            // 
            // initializeDataSyncToolStripMenuItem
            // 
            this.initializeDataSyncToolStripMenuItem.Name = "initializeDataSyncToolStripMenuItem";
            this.initializeDataSyncToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.initializeDataSyncToolStripMenuItem.Text = "Initialize Data Sync";
            this.initializeDataSyncToolStripMenuItem.Click += new System.EventHandler(this.initializeDataSyncToolStripMenuItem_Click);
            // 
            // onlineOrderingToolStripMenuItem
            // 
            this.onlineOrderingToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.installOnlineOrderWinServiceToolStripMenuItem,
            this.unInstallOnlineOrderWinServiceToolStripMenuItem});
            this.onlineOrderingToolStripMenuItem.Name = "onlineOrderingToolStripMenuItem";
            this.onlineOrderingToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.onlineOrderingToolStripMenuItem.Text = "Online Ordering";
            // 
            // installOnlineOrderWinServiceToolStripMenuItem
            // 
            this.installOnlineOrderWinServiceToolStripMenuItem.Name = "installOnlineOrderWinServiceToolStripMenuItem";
            this.installOnlineOrderWinServiceToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.installOnlineOrderWinServiceToolStripMenuItem.Tag = "Orders";
            this.installOnlineOrderWinServiceToolStripMenuItem.Text = "Install Online Order WinService";
            this.installOnlineOrderWinServiceToolStripMenuItem.Click += new System.EventHandler(this.installToolStripMenuItem_Click);
            // 
            // unInstallOnlineOrderWinServiceToolStripMenuItem
            // 
            this.unInstallOnlineOrderWinServiceToolStripMenuItem.Name = "unInstallOnlineOrderWinServiceToolStripMenuItem";
            this.unInstallOnlineOrderWinServiceToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
            this.unInstallOnlineOrderWinServiceToolStripMenuItem.Tag = "Orders";
            this.unInstallOnlineOrderWinServiceToolStripMenuItem.Text = "UnInstall Online Order WinService";
            this.unInstallOnlineOrderWinServiceToolStripMenuItem.Click += new System.EventHandler(this.uninstallToolStripMenuItem_Click);
            // 
            // removeTableAndTriggerOnlyToolStripMenuItem
            // 
            this.removeTableAndTriggerOnlyToolStripMenuItem.Name = "removeTableAndTriggerOnlyToolStripMenuItem";
            this.removeTableAndTriggerOnlyToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.removeTableAndTriggerOnlyToolStripMenuItem.Text = "Remove Table and Trigger Only";
            this.removeTableAndTriggerOnlyToolStripMenuItem.Click += new System.EventHandler(this.removeTableAndTriggerOnlyToolStripMenuItem_Click);
            // 
            // maintenanceWinServiceToolStripMenuItem
            // 
            this.maintenanceWinServiceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.installToolStripMenuItem3,
            this.toolStripSeparator2,
            this.uninstallToolStripMenuItem3});
            this.maintenanceWinServiceToolStripMenuItem.Name = "maintenanceWinServiceToolStripMenuItem";
            this.maintenanceWinServiceToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.maintenanceWinServiceToolStripMenuItem.Text = "Maintenance Win Service";
            // 
            // installToolStripMenuItem3
            // 
            this.installToolStripMenuItem3.Name = "installToolStripMenuItem3";
            this.installToolStripMenuItem3.Size = new System.Drawing.Size(120, 22);
            this.installToolStripMenuItem3.Tag = "Executable";
            this.installToolStripMenuItem3.Text = "Install";
            this.installToolStripMenuItem3.Click += new System.EventHandler(this.installToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(117, 6);
            // 
            // uninstallToolStripMenuItem3
            // 
            this.uninstallToolStripMenuItem3.Name = "uninstallToolStripMenuItem3";
            this.uninstallToolStripMenuItem3.Size = new System.Drawing.Size(120, 22);
            this.uninstallToolStripMenuItem3.Tag = "Executable";
            this.uninstallToolStripMenuItem3.Text = "Uninstall";
            this.uninstallToolStripMenuItem3.Click += new System.EventHandler(this.uninstallToolStripMenuItem_Click);
            // 
            // manualInitializeTableToolStripMenuItem
            // 
            this.manualInitializeTableToolStripMenuItem.Name = "manualInitializeTableToolStripMenuItem";
            this.manualInitializeTableToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.manualInitializeTableToolStripMenuItem.Text = "Manual Initialize Table";
            this.manualInitializeTableToolStripMenuItem.Click += new System.EventHandler(this.manualInitializeTableToolStripMenuItem_Click);
            // 
            // initializeSQLiteDBToolStripMenuItem
            // 
            this.initializeSQLiteDBToolStripMenuItem.Name = "initializeSQLiteDBToolStripMenuItem";
            this.initializeSQLiteDBToolStripMenuItem.Size = new System.Drawing.Size(237, 22);
            this.initializeSQLiteDBToolStripMenuItem.Text = "Initialize SQLite DB";
            this.initializeSQLiteDBToolStripMenuItem.Click += new System.EventHandler(this.initializeSQLiteDBToolStripMenuItem_Click);
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dataMigrationToolStripMenuItem,
            this.sICConnectionToolStripMenuItem});
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
            this.settingsToolStripMenuItem.Text = "&Settings";
            // 
            // dataMigrationToolStripMenuItem
            // 
            this.dataMigrationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.destinationDatabaseToolStripMenuItem});
            this.dataMigrationToolStripMenuItem.Name = "dataMigrationToolStripMenuItem";
            this.dataMigrationToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.dataMigrationToolStripMenuItem.Text = "Data Migration";
            // 
            // destinationDatabaseToolStripMenuItem
            // 
            this.destinationDatabaseToolStripMenuItem.Name = "destinationDatabaseToolStripMenuItem";
            this.destinationDatabaseToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
            this.destinationDatabaseToolStripMenuItem.Text = "Destination Database";
            this.destinationDatabaseToolStripMenuItem.Click += new System.EventHandler(this.destinationDatabaseToolStripMenuItem_Click);
            // 
            // sICConnectionToolStripMenuItem
            // 
            this.sICConnectionToolStripMenuItem.Name = "sICConnectionToolStripMenuItem";
            this.sICConnectionToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.sICConnectionToolStripMenuItem.Text = "SIC Connection";
            this.sICConnectionToolStripMenuItem.Click += new System.EventHandler(this.sICConnectionToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
            this.aboutToolStripMenuItem.Text = "About";
            // 
            // toolStrip
            // 
            this.toolStrip.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.toolStrip.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.toolStrip.Location = new System.Drawing.Point(170, 24);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.toolStrip.Size = new System.Drawing.Size(846, 25);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Text = "ToolStrip";
            // 
            // statusStrip
            // 
            this.statusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel,
            this.tsCompany});
            this.statusStrip.Location = new System.Drawing.Point(0, 685);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1026, 22);
            this.statusStrip.TabIndex = 2;
            this.statusStrip.Text = "StatusStrip";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // tsCompany
            // 
            this.tsCompany.Name = "tsCompany";
            this.tsCompany.Size = new System.Drawing.Size(0, 17);
            // 
            // pnlLeft
            // 
            this.pnlLeft.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.pnlLeft.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pnlLeft.Controls.Add(this.LeftTopPanel);
            this.pnlLeft.Controls.Add(this.lstMenu);
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLeft.Location = new System.Drawing.Point(0, 24);
            this.pnlLeft.Margin = new System.Windows.Forms.Padding(4);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(170, 661);
            this.pnlLeft.TabIndex = 4;
            // 
            // LeftTopPanel
            // 
            this.LeftTopPanel.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.LeftTopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.LeftTopPanel.Location = new System.Drawing.Point(0, 0);
            this.LeftTopPanel.Margin = new System.Windows.Forms.Padding(4);
            this.LeftTopPanel.Name = "LeftTopPanel";
            this.LeftTopPanel.Size = new System.Drawing.Size(170, 21);
            this.LeftTopPanel.TabIndex = 10;
            // 
            // lstMenu
            // 
            this.lstMenu.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colMNU});
            this.lstMenu.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstMenu.ForeColor = System.Drawing.Color.Black;
            this.lstMenu.HideSelection = false;
            listViewItem1.Tag = "GENERAL";
            listViewItem2.Tag = "CHARGEREPORT";
            listViewItem3.Tag = "RESET";
            listViewItem4.Tag = "IMPORT";
            listViewItem5.Tag = "UPSTREAM";
            listViewItem6.Tag = "DOWNSTREAM";
            listViewItem7.Tag = "SALESUPSTREAM";
            listViewItem8.Tag = "ONLINEORDER";
            listViewItem9.Tag = "EXEC";
            listViewItem10.Tag = "PCC";
            listViewItem11.Tag = "GenericReport";
            listViewItem12.Tag = "DIGITALDISPLAY";
            listViewItem13.Tag = "SICA";
            listViewItem14.Tag = "SDF";
            listViewItem15.Tag = "MNU";
            listViewItem16.Tag = "DS";
            listViewItem17.Tag = "SCHM";
            this.lstMenu.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3,
            listViewItem4,
            listViewItem5,
            listViewItem6,
            listViewItem7,
            listViewItem8,
            listViewItem9,
            listViewItem10,
            listViewItem11,
            listViewItem12,
            listViewItem13,
            listViewItem14,
            listViewItem15,
            listViewItem16,
            listViewItem17});
            this.lstMenu.LargeImageList = this.imgMNU;
            this.lstMenu.Location = new System.Drawing.Point(0, 23);
            this.lstMenu.Margin = new System.Windows.Forms.Padding(4);
            this.lstMenu.Name = "lstMenu";
            this.lstMenu.Scrollable = false;
            this.lstMenu.Size = new System.Drawing.Size(171, 638);
            this.lstMenu.SmallImageList = this.imgMNU;
            this.lstMenu.TabIndex = 0;
            this.lstMenu.UseCompatibleStateImageBehavior = false;
            this.lstMenu.View = System.Windows.Forms.View.Details;
            this.lstMenu.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstTNA_ColumnClick);
            this.lstMenu.SelectedIndexChanged += new System.EventHandler(this.lstMenu_SelectedIndexChanged);
            this.lstMenu.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lstMenu_MouseClick);
            this.lstMenu.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstMenu_MouseDoubleClick);
            // 
            // colMNU
            // 
            this.colMNU.Text = "                  MENU";
            this.colMNU.Width = 245;
            // 
            // imgMNU
            // 
            this.imgMNU.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgMNU.ImageStream")));
            this.imgMNU.TransparentColor = System.Drawing.Color.Transparent;
            this.imgMNU.Images.SetKeyName(0, "if_Document FTP_36697.ico");
            this.imgMNU.Images.SetKeyName(1, "if_settings_115801.ico");
            this.imgMNU.Images.SetKeyName(2, "if_seo_emailer_1009242.ico");
            this.imgMNU.Images.SetKeyName(3, "if_icon-124-printer-text_314821.ico");
            this.imgMNU.Images.SetKeyName(4, "if_business_economic_finance_interprise_company_news_2570309.ico");
            this.imgMNU.Images.SetKeyName(5, "icons8-profit-report-64.png");
            this.imgMNU.Images.SetKeyName(6, "icons8-reset-64.png");
            this.imgMNU.Images.SetKeyName(7, "icons8-exe-50.png");
            this.imgMNU.Images.SetKeyName(8, "icons8-online-store-80.png");
            this.imgMNU.Images.SetKeyName(9, "icons8-upload-to-the-cloud-16.png");
            this.imgMNU.Images.SetKeyName(10, "icons8-download-from-the-cloud-16.png");
            this.imgMNU.Images.SetKeyName(11, "icons8-import-file-64.png");
            this.imgMNU.Images.SetKeyName(12, "2165022.png");
            // 
            // dgMain
            // 
            this.dgMain.AllowUserToAddRows = false;
            this.dgMain.AllowUserToDeleteRows = false;
            this.dgMain.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgMain.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgMain.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgMain.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgMain.Location = new System.Drawing.Point(170, 24);
            this.dgMain.Margin = new System.Windows.Forms.Padding(4);
            this.dgMain.Name = "dgMain";
            this.dgMain.ReadOnly = true;
            this.dgMain.RowHeadersWidth = 51;
            this.dgMain.Size = new System.Drawing.Size(846, 661);
            this.dgMain.TabIndex = 6;
            this.dgMain.Visible = false;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // pnlBottom
            // 
            this.pnlBottom.AutoSize = true;
            this.pnlBottom.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(170, 685);
            this.pnlBottom.Margin = new System.Windows.Forms.Padding(4);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(846, 0);
            this.pnlBottom.TabIndex = 8;
            // 
            // error
            // 
            this.error.ContainerControl = this;
            // 
            // pnlRight
            // 
            this.pnlRight.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.pnlRight.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pnlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlRight.Location = new System.Drawing.Point(1016, 24);
            this.pnlRight.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(10, 661);
            this.pnlRight.TabIndex = 5;
            // 
            // MainConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1026, 707);
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.dgMain);
            this.Controls.Add(this.pnlRight);
            this.Controls.Add(this.pnlLeft);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainConfiguration";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SI Agent Win Service v2025.2.3.12.0";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainConfiguration_FormClosed);
            this.Load += new System.EventHandler(this.MainConfiguration_Load);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.pnlLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.error)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.ToolStripMenuItem fileMenu;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.DataGridView dgMain;
        private System.Windows.Forms.ListView lstMenu;
        private System.Windows.Forms.ColumnHeader colMNU;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tsCompany;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.ImageList imgMNU;
        private System.Windows.Forms.Panel LeftTopPanel;
        public System.Windows.Forms.ErrorProvider error;
        private System.Windows.Forms.Panel pnlLeft;
        private System.Windows.Forms.ToolStripMenuItem utilitiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem chargeWinServiceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem installToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uninstallToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resetWinServiceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem installToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem uninstallToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem importWinServiceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem installToolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem uninstallToolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem dataSyncServiceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem installUpstreamServiceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uninstallUpstreamServiceToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem installDownstreamServiceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uninstallDownstreamServiceToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem installMigrationServiceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uninstallMigrationServiceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem initializeDataSyncToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem onlineOrderingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem installOnlineOrderWinServiceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unInstallOnlineOrderWinServiceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeTableAndTriggerOnlyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dataMigrationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem destinationDatabaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.PictureBox pictureBox7;
        private System.Windows.Forms.ToolStripMenuItem maintenanceWinServiceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem installToolStripMenuItem3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem uninstallToolStripMenuItem3;
        private System.Windows.Forms.Panel pnlRight;
        private System.Windows.Forms.ToolStripMenuItem manualInitializeTableToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem initializeSQLiteDBToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem installSaleUpstreamServiceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uninstallSaleUpstreamServiceToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem installExecutableToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uninstallExecutableToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sICConnectionToolStripMenuItem;
    }
}
