namespace CalbeTec
{
    partial class General
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.GeneralSaveChangesButton = new System.Windows.Forms.Button();
            this.panel11 = new System.Windows.Forms.Panel();
            this.AutoUpdateCheckbox = new System.Windows.Forms.CheckBox();
            this.AutoEmailCheckbox = new System.Windows.Forms.CheckBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.txtSIProdUrl = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.StoreNumberLookupButton = new System.Windows.Forms.Button();
            this.label66 = new System.Windows.Forms.Label();
            this.btnDPPAPITestFTP = new System.Windows.Forms.Button();
            this.DataPortalStoreNumberTextbox = new System.Windows.Forms.TextBox();
            this.DataPortalTokenTextbox = new System.Windows.Forms.TextBox();
            this.DataPortalUrlTextbox = new System.Windows.Forms.TextBox();
            this.label67 = new System.Windows.Forms.Label();
            this.label68 = new System.Windows.Forms.Label();
            this.label69 = new System.Windows.Forms.Label();
            this.grpGeneralEmailList = new System.Windows.Forms.GroupBox();
            this.EmailLogsTextbox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.EmailListTextbox = new System.Windows.Forms.TextBox();
            this.grpGeneralSiteInfo = new System.Windows.Forms.GroupBox();
            this.txtSiteId = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.SiteNameDescription = new System.Windows.Forms.TextBox();
            this.grpGeneralEmailInfo = new System.Windows.Forms.GroupBox();
            this.EmailAccountUsernameTextbox = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.EmailAccountTextbox = new System.Windows.Forms.TextBox();
            this.label42 = new System.Windows.Forms.Label();
            this.EmailAccountPasswordTextbox = new System.Windows.Forms.TextBox();
            this.label43 = new System.Windows.Forms.Label();
            this.label44 = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.DatabaseNameTextbox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ConfigureTestDbButton = new System.Windows.Forms.Button();
            this.DatabasePasswordTextbox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.DatabaseUsernameTextbox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.DatabaseServerTextbox = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.label65 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.SiteIDTextbox = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.SiteNameTextbox = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.panel11.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.grpGeneralEmailList.SuspendLayout();
            this.grpGeneralSiteInfo.SuspendLayout();
            this.grpGeneralEmailInfo.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.GeneralSaveChangesButton);
            this.groupBox1.Controls.Add(this.panel11);
            this.groupBox1.Controls.Add(this.groupBox6);
            this.groupBox1.Controls.Add(this.grpGeneralEmailList);
            this.groupBox1.Controls.Add(this.grpGeneralSiteInfo);
            this.groupBox1.Location = new System.Drawing.Point(13, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(869, 608);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // GeneralSaveChangesButton
            // 
            this.GeneralSaveChangesButton.Location = new System.Drawing.Point(696, 562);
            this.GeneralSaveChangesButton.Margin = new System.Windows.Forms.Padding(2);
            this.GeneralSaveChangesButton.Name = "GeneralSaveChangesButton";
            this.GeneralSaveChangesButton.Size = new System.Drawing.Size(114, 41);
            this.GeneralSaveChangesButton.TabIndex = 0;
            this.GeneralSaveChangesButton.Text = "&Save Changes";
            this.GeneralSaveChangesButton.UseVisualStyleBackColor = true;
            this.GeneralSaveChangesButton.Click += new System.EventHandler(this.GeneralSaveChangesButton_Click);
            // 
            // panel11
            // 
            this.panel11.Controls.Add(this.AutoUpdateCheckbox);
            this.panel11.Controls.Add(this.AutoEmailCheckbox);
            this.panel11.Location = new System.Drawing.Point(347, 498);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(463, 54);
            this.panel11.TabIndex = 35;
            // 
            // AutoUpdateCheckbox
            // 
            this.AutoUpdateCheckbox.AutoSize = true;
            this.AutoUpdateCheckbox.Checked = true;
            this.AutoUpdateCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AutoUpdateCheckbox.Location = new System.Drawing.Point(12, 34);
            this.AutoUpdateCheckbox.Name = "AutoUpdateCheckbox";
            this.AutoUpdateCheckbox.Size = new System.Drawing.Size(86, 17);
            this.AutoUpdateCheckbox.TabIndex = 9;
            this.AutoUpdateCheckbox.Text = "Auto Update";
            this.AutoUpdateCheckbox.UseVisualStyleBackColor = true;
            // 
            // AutoEmailCheckbox
            // 
            this.AutoEmailCheckbox.AutoSize = true;
            this.AutoEmailCheckbox.Checked = true;
            this.AutoEmailCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AutoEmailCheckbox.Location = new System.Drawing.Point(12, 11);
            this.AutoEmailCheckbox.Name = "AutoEmailCheckbox";
            this.AutoEmailCheckbox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.AutoEmailCheckbox.Size = new System.Drawing.Size(135, 17);
            this.AutoEmailCheckbox.TabIndex = 8;
            this.AutoEmailCheckbox.Text = "Send Email Notification";
            this.AutoEmailCheckbox.UseVisualStyleBackColor = true;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.txtSIProdUrl);
            this.groupBox6.Controls.Add(this.label1);
            this.groupBox6.Controls.Add(this.StoreNumberLookupButton);
            this.groupBox6.Controls.Add(this.label66);
            this.groupBox6.Controls.Add(this.btnDPPAPITestFTP);
            this.groupBox6.Controls.Add(this.DataPortalStoreNumberTextbox);
            this.groupBox6.Controls.Add(this.DataPortalTokenTextbox);
            this.groupBox6.Controls.Add(this.DataPortalUrlTextbox);
            this.groupBox6.Controls.Add(this.label67);
            this.groupBox6.Controls.Add(this.label68);
            this.groupBox6.Controls.Add(this.label69);
            this.groupBox6.Location = new System.Drawing.Point(347, 314);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(463, 178);
            this.groupBox6.TabIndex = 34;
            this.groupBox6.TabStop = false;
            // 
            // txtSIProdUrl
            // 
            this.txtSIProdUrl.Location = new System.Drawing.Point(69, 75);
            this.txtSIProdUrl.Name = "txtSIProdUrl";
            this.txtSIProdUrl.Size = new System.Drawing.Size(385, 20);
            this.txtSIProdUrl.TabIndex = 71;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 78);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 13);
            this.label1.TabIndex = 70;
            this.label1.Text = "URL 2:";
            // 
            // StoreNumberLookupButton
            // 
            this.StoreNumberLookupButton.Location = new System.Drawing.Point(162, 149);
            this.StoreNumberLookupButton.Name = "StoreNumberLookupButton";
            this.StoreNumberLookupButton.Size = new System.Drawing.Size(24, 23);
            this.StoreNumberLookupButton.TabIndex = 69;
            this.StoreNumberLookupButton.Text = "...";
            this.StoreNumberLookupButton.UseVisualStyleBackColor = true;
            this.StoreNumberLookupButton.Click += new System.EventHandler(this.StoreNumberLookupButton_Click);
            // 
            // label66
            // 
            this.label66.AutoSize = true;
            this.label66.Location = new System.Drawing.Point(10, 19);
            this.label66.Name = "label66";
            this.label66.Size = new System.Drawing.Size(278, 13);
            this.label66.TabIndex = 35;
            this.label66.Text = "Specify the API details where the data portal will connect.";
            // 
            // btnDPPAPITestFTP
            // 
            this.btnDPPAPITestFTP.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(102)))));
            this.btnDPPAPITestFTP.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDPPAPITestFTP.ForeColor = System.Drawing.Color.White;
            this.btnDPPAPITestFTP.Location = new System.Drawing.Point(320, 144);
            this.btnDPPAPITestFTP.Name = "btnDPPAPITestFTP";
            this.btnDPPAPITestFTP.Size = new System.Drawing.Size(133, 32);
            this.btnDPPAPITestFTP.TabIndex = 67;
            this.btnDPPAPITestFTP.Text = "Test API Connection";
            this.btnDPPAPITestFTP.UseVisualStyleBackColor = false;
            this.btnDPPAPITestFTP.Click += new System.EventHandler(this.btnDPPAPITestFTP_Click);
            // 
            // DataPortalStoreNumberTextbox
            // 
            this.DataPortalStoreNumberTextbox.Location = new System.Drawing.Point(72, 151);
            this.DataPortalStoreNumberTextbox.Name = "DataPortalStoreNumberTextbox";
            this.DataPortalStoreNumberTextbox.Size = new System.Drawing.Size(84, 20);
            this.DataPortalStoreNumberTextbox.TabIndex = 66;
            // 
            // DataPortalTokenTextbox
            // 
            this.DataPortalTokenTextbox.Location = new System.Drawing.Point(69, 113);
            this.DataPortalTokenTextbox.Name = "DataPortalTokenTextbox";
            this.DataPortalTokenTextbox.Size = new System.Drawing.Size(384, 20);
            this.DataPortalTokenTextbox.TabIndex = 65;
            // 
            // DataPortalUrlTextbox
            // 
            this.DataPortalUrlTextbox.Location = new System.Drawing.Point(70, 42);
            this.DataPortalUrlTextbox.Name = "DataPortalUrlTextbox";
            this.DataPortalUrlTextbox.Size = new System.Drawing.Size(384, 20);
            this.DataPortalUrlTextbox.TabIndex = 64;
            // 
            // label67
            // 
            this.label67.AutoSize = true;
            this.label67.Location = new System.Drawing.Point(8, 154);
            this.label67.Name = "label67";
            this.label67.Size = new System.Drawing.Size(55, 13);
            this.label67.TabIndex = 23;
            this.label67.Text = "Store No.:";
            // 
            // label68
            // 
            this.label68.AutoSize = true;
            this.label68.Location = new System.Drawing.Point(19, 112);
            this.label68.Name = "label68";
            this.label68.Size = new System.Drawing.Size(48, 13);
            this.label68.TabIndex = 22;
            this.label68.Text = "API Key:";
            // 
            // label69
            // 
            this.label69.AutoSize = true;
            this.label69.Location = new System.Drawing.Point(25, 45);
            this.label69.Name = "label69";
            this.label69.Size = new System.Drawing.Size(38, 13);
            this.label69.TabIndex = 21;
            this.label69.Text = "URL 1";
            // 
            // grpGeneralEmailList
            // 
            this.grpGeneralEmailList.Controls.Add(this.EmailLogsTextbox);
            this.grpGeneralEmailList.Controls.Add(this.label5);
            this.grpGeneralEmailList.Controls.Add(this.EmailListTextbox);
            this.grpGeneralEmailList.Location = new System.Drawing.Point(347, 34);
            this.grpGeneralEmailList.Name = "grpGeneralEmailList";
            this.grpGeneralEmailList.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.grpGeneralEmailList.Size = new System.Drawing.Size(463, 281);
            this.grpGeneralEmailList.TabIndex = 2;
            this.grpGeneralEmailList.TabStop = false;
            this.grpGeneralEmailList.Text = "Email List";
            // 
            // EmailLogsTextbox
            // 
            this.EmailLogsTextbox.Location = new System.Drawing.Point(6, 141);
            this.EmailLogsTextbox.Multiline = true;
            this.EmailLogsTextbox.Name = "EmailLogsTextbox";
            this.EmailLogsTextbox.Size = new System.Drawing.Size(448, 133);
            this.EmailLogsTextbox.TabIndex = 8;
            this.EmailLogsTextbox.Text = "failure@company.example";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 123);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(58, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "Email Logs";
            // 
            // EmailListTextbox
            // 
            this.EmailListTextbox.Location = new System.Drawing.Point(6, 16);
            this.EmailListTextbox.Multiline = true;
            this.EmailListTextbox.Name = "EmailListTextbox";
            this.EmailListTextbox.Size = new System.Drawing.Size(448, 104);
            this.EmailListTextbox.TabIndex = 6;
            this.EmailListTextbox.Text = "success@company.example";
            // 
            // grpGeneralSiteInfo
            // 
            this.grpGeneralSiteInfo.Controls.Add(this.txtSiteId);
            this.grpGeneralSiteInfo.Controls.Add(this.label10);
            this.grpGeneralSiteInfo.Controls.Add(this.SiteNameDescription);
            this.grpGeneralSiteInfo.Controls.Add(this.grpGeneralEmailInfo);
            this.grpGeneralSiteInfo.Controls.Add(this.groupBox5);
            this.grpGeneralSiteInfo.Controls.Add(this.label24);
            this.grpGeneralSiteInfo.Controls.Add(this.SiteIDTextbox);
            this.grpGeneralSiteInfo.Controls.Add(this.label23);
            this.grpGeneralSiteInfo.Controls.Add(this.label22);
            this.grpGeneralSiteInfo.Controls.Add(this.SiteNameTextbox);
            this.grpGeneralSiteInfo.Controls.Add(this.label21);
            this.grpGeneralSiteInfo.Location = new System.Drawing.Point(6, 19);
            this.grpGeneralSiteInfo.Name = "grpGeneralSiteInfo";
            this.grpGeneralSiteInfo.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.grpGeneralSiteInfo.Size = new System.Drawing.Size(332, 483);
            this.grpGeneralSiteInfo.TabIndex = 1;
            this.grpGeneralSiteInfo.TabStop = false;
            // 
            // txtSiteId
            // 
            this.txtSiteId.Location = new System.Drawing.Point(79, 52);
            this.txtSiteId.Name = "txtSiteId";
            this.txtSiteId.Size = new System.Drawing.Size(233, 20);
            this.txtSiteId.TabIndex = 24;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(11, 54);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(40, 13);
            this.label10.TabIndex = 23;
            this.label10.Text = "SiteId :";
            // 
            // SiteNameDescription
            // 
            this.SiteNameDescription.Location = new System.Drawing.Point(79, 130);
            this.SiteNameDescription.Name = "SiteNameDescription";
            this.SiteNameDescription.Size = new System.Drawing.Size(233, 20);
            this.SiteNameDescription.TabIndex = 3;
            // 
            // grpGeneralEmailInfo
            // 
            this.grpGeneralEmailInfo.Controls.Add(this.EmailAccountUsernameTextbox);
            this.grpGeneralEmailInfo.Controls.Add(this.label7);
            this.grpGeneralEmailInfo.Controls.Add(this.EmailAccountTextbox);
            this.grpGeneralEmailInfo.Controls.Add(this.label42);
            this.grpGeneralEmailInfo.Controls.Add(this.EmailAccountPasswordTextbox);
            this.grpGeneralEmailInfo.Controls.Add(this.label43);
            this.grpGeneralEmailInfo.Controls.Add(this.label44);
            this.grpGeneralEmailInfo.Location = new System.Drawing.Point(6, 354);
            this.grpGeneralEmailInfo.Name = "grpGeneralEmailInfo";
            this.grpGeneralEmailInfo.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.grpGeneralEmailInfo.Size = new System.Drawing.Size(323, 115);
            this.grpGeneralEmailInfo.TabIndex = 0;
            this.grpGeneralEmailInfo.TabStop = false;
            // 
            // EmailAccountUsernameTextbox
            // 
            this.EmailAccountUsernameTextbox.Location = new System.Drawing.Point(76, 88);
            this.EmailAccountUsernameTextbox.Name = "EmailAccountUsernameTextbox";
            this.EmailAccountUsernameTextbox.Size = new System.Drawing.Size(230, 20);
            this.EmailAccountUsernameTextbox.TabIndex = 7;
            this.EmailAccountUsernameTextbox.Text = "donotreply@company.example";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(5, 90);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(61, 13);
            this.label7.TabIndex = 6;
            this.label7.Text = "Username :";
            // 
            // EmailAccountTextbox
            // 
            this.EmailAccountTextbox.Location = new System.Drawing.Point(76, 35);
            this.EmailAccountTextbox.Name = "EmailAccountTextbox";
            this.EmailAccountTextbox.Size = new System.Drawing.Size(230, 20);
            this.EmailAccountTextbox.TabIndex = 4;
            this.EmailAccountTextbox.Text = "donotreply@company.example";
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Location = new System.Drawing.Point(8, 38);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(50, 13);
            this.label42.TabIndex = 0;
            this.label42.Text = "Account:";
            // 
            // EmailAccountPasswordTextbox
            // 
            this.EmailAccountPasswordTextbox.Location = new System.Drawing.Point(76, 61);
            this.EmailAccountPasswordTextbox.Name = "EmailAccountPasswordTextbox";
            this.EmailAccountPasswordTextbox.PasswordChar = '*';
            this.EmailAccountPasswordTextbox.Size = new System.Drawing.Size(230, 20);
            this.EmailAccountPasswordTextbox.TabIndex = 5;
            this.EmailAccountPasswordTextbox.Text = "<EMAIL_PASSWORD>";
            // 
            // label43
            // 
            this.label43.AutoSize = true;
            this.label43.Location = new System.Drawing.Point(8, 64);
            this.label43.Name = "label43";
            this.label43.Size = new System.Drawing.Size(56, 13);
            this.label43.TabIndex = 0;
            this.label43.Text = "Password:";
            // 
            // label44
            // 
            this.label44.AutoSize = true;
            this.label44.Location = new System.Drawing.Point(8, 16);
            this.label44.Name = "label44";
            this.label44.Size = new System.Drawing.Size(87, 13);
            this.label44.TabIndex = 0;
            this.label44.Text = "Email Information";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.DatabaseNameTextbox);
            this.groupBox5.Controls.Add(this.label3);
            this.groupBox5.Controls.Add(this.ConfigureTestDbButton);
            this.groupBox5.Controls.Add(this.DatabasePasswordTextbox);
            this.groupBox5.Controls.Add(this.label4);
            this.groupBox5.Controls.Add(this.DatabaseUsernameTextbox);
            this.groupBox5.Controls.Add(this.label6);
            this.groupBox5.Controls.Add(this.DatabaseServerTextbox);
            this.groupBox5.Controls.Add(this.label20);
            this.groupBox5.Controls.Add(this.label65);
            this.groupBox5.Location = new System.Drawing.Point(6, 156);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(320, 192);
            this.groupBox5.TabIndex = 22;
            this.groupBox5.TabStop = false;
            // 
            // DatabaseNameTextbox
            // 
            this.DatabaseNameTextbox.Location = new System.Drawing.Point(73, 72);
            this.DatabaseNameTextbox.Name = "DatabaseNameTextbox";
            this.DatabaseNameTextbox.Size = new System.Drawing.Size(230, 20);
            this.DatabaseNameTextbox.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(56, 13);
            this.label3.TabIndex = 28;
            this.label3.Text = "Database:";
            // 
            // ConfigureTestDbButton
            // 
            this.ConfigureTestDbButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(102)))));
            this.ConfigureTestDbButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.ConfigureTestDbButton.ForeColor = System.Drawing.Color.White;
            this.ConfigureTestDbButton.Location = new System.Drawing.Point(163, 150);
            this.ConfigureTestDbButton.Name = "ConfigureTestDbButton";
            this.ConfigureTestDbButton.Size = new System.Drawing.Size(139, 32);
            this.ConfigureTestDbButton.TabIndex = 5;
            this.ConfigureTestDbButton.Text = "Test DB Connection";
            this.ConfigureTestDbButton.UseVisualStyleBackColor = false;
            this.ConfigureTestDbButton.Click += new System.EventHandler(this.ConfigureTestDbButton_Click);
            // 
            // DatabasePasswordTextbox
            // 
            this.DatabasePasswordTextbox.Location = new System.Drawing.Point(73, 124);
            this.DatabasePasswordTextbox.Name = "DatabasePasswordTextbox";
            this.DatabasePasswordTextbox.PasswordChar = '*';
            this.DatabasePasswordTextbox.Size = new System.Drawing.Size(230, 20);
            this.DatabasePasswordTextbox.TabIndex = 4;
            this.DatabasePasswordTextbox.Text = "<DB_PASSWORD>";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 127);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(56, 13);
            this.label4.TabIndex = 24;
            this.label4.Text = "Password:";
            // 
            // DatabaseUsernameTextbox
            // 
            this.DatabaseUsernameTextbox.Location = new System.Drawing.Point(73, 98);
            this.DatabaseUsernameTextbox.Name = "DatabaseUsernameTextbox";
            this.DatabaseUsernameTextbox.Size = new System.Drawing.Size(230, 20);
            this.DatabaseUsernameTextbox.TabIndex = 3;
            this.DatabaseUsernameTextbox.Text = "sa";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(10, 101);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(58, 13);
            this.label6.TabIndex = 22;
            this.label6.Text = "Username:";
            // 
            // DatabaseServerTextbox
            // 
            this.DatabaseServerTextbox.Location = new System.Drawing.Point(73, 46);
            this.DatabaseServerTextbox.Name = "DatabaseServerTextbox";
            this.DatabaseServerTextbox.Size = new System.Drawing.Size(230, 20);
            this.DatabaseServerTextbox.TabIndex = 1;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(10, 49);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(41, 13);
            this.label20.TabIndex = 20;
            this.label20.Text = "Server:";
            // 
            // label65
            // 
            this.label65.Location = new System.Drawing.Point(8, 14);
            this.label65.Name = "label65";
            this.label65.Size = new System.Drawing.Size(321, 29);
            this.label65.TabIndex = 35;
            this.label65.Text = "Specify the Local FPOS database that will be used to generate report.";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(8, 133);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(63, 13);
            this.label24.TabIndex = 0;
            this.label24.Text = "Description:";
            // 
            // SiteIDTextbox
            // 
            this.SiteIDTextbox.Location = new System.Drawing.Point(79, 78);
            this.SiteIDTextbox.Name = "SiteIDTextbox";
            this.SiteIDTextbox.Size = new System.Drawing.Size(233, 20);
            this.SiteIDTextbox.TabIndex = 1;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(6, 16);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(80, 13);
            this.label23.TabIndex = 0;
            this.label23.Text = "Site Information";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(8, 81);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(46, 13);
            this.label22.TabIndex = 0;
            this.label22.Text = "StoreID:";
            // 
            // SiteNameTextbox
            // 
            this.SiteNameTextbox.Location = new System.Drawing.Point(79, 104);
            this.SiteNameTextbox.Name = "SiteNameTextbox";
            this.SiteNameTextbox.Size = new System.Drawing.Size(233, 20);
            this.SiteNameTextbox.TabIndex = 2;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(8, 107);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(38, 13);
            this.label21.TabIndex = 0;
            this.label21.Text = "Name:";
            // 
            // General
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(832, 621);
            this.Controls.Add(this.groupBox1);
            this.Name = "General";
            this.Text = "General Settings";
            this.Load += new System.EventHandler(this.General_Load);
            this.groupBox1.ResumeLayout(false);
            this.panel11.ResumeLayout(false);
            this.panel11.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.grpGeneralEmailList.ResumeLayout(false);
            this.grpGeneralEmailList.PerformLayout();
            this.grpGeneralSiteInfo.ResumeLayout(false);
            this.grpGeneralSiteInfo.PerformLayout();
            this.grpGeneralEmailInfo.ResumeLayout(false);
            this.grpGeneralEmailInfo.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox grpGeneralSiteInfo;
        private System.Windows.Forms.TextBox txtSiteId;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox SiteNameDescription;
        private System.Windows.Forms.GroupBox grpGeneralEmailInfo;
        private System.Windows.Forms.TextBox EmailAccountUsernameTextbox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox EmailAccountTextbox;
        private System.Windows.Forms.Label label42;
        private System.Windows.Forms.TextBox EmailAccountPasswordTextbox;
        private System.Windows.Forms.Label label43;
        private System.Windows.Forms.Label label44;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button ConfigureTestDbButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label65;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.TextBox SiteIDTextbox;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.TextBox SiteNameTextbox;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.GroupBox grpGeneralEmailList;
        private System.Windows.Forms.TextBox EmailLogsTextbox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox EmailListTextbox;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Button StoreNumberLookupButton;
        private System.Windows.Forms.Label label66;
        private System.Windows.Forms.Button btnDPPAPITestFTP;
        private System.Windows.Forms.TextBox DataPortalStoreNumberTextbox;
        private System.Windows.Forms.TextBox DataPortalTokenTextbox;
        private System.Windows.Forms.TextBox DataPortalUrlTextbox;
        private System.Windows.Forms.Label label67;
        private System.Windows.Forms.Label label68;
        private System.Windows.Forms.Label label69;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.CheckBox AutoEmailCheckbox;
        private System.Windows.Forms.Button GeneralSaveChangesButton;
        public System.Windows.Forms.TextBox DatabaseNameTextbox;
        public System.Windows.Forms.TextBox DatabasePasswordTextbox;
        public System.Windows.Forms.TextBox DatabaseUsernameTextbox;
        public System.Windows.Forms.TextBox DatabaseServerTextbox;
        private System.Windows.Forms.CheckBox AutoUpdateCheckbox;
        private System.Windows.Forms.TextBox txtSIProdUrl;
        private System.Windows.Forms.Label label1;
    }
}
