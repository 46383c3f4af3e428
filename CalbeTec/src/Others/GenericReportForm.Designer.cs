namespace CalbeTec.Others
{
    partial class GenericReportForm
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
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.GenericReportingManualRunButton = new System.Windows.Forms.Button();
            this.GenericSaveChangesButton = new System.Windows.Forms.Button();
            this.ExecutableServiceStatus = new System.Windows.Forms.Label();
            this.ExecutableDeleteJobButton = new System.Windows.Forms.Button();
            this.ExecutableResetJobsButton = new System.Windows.Forms.Button();
            this.ExecutableViewFailedJobButton = new System.Windows.Forms.Button();
            this.grpChargeFTPInfo = new System.Windows.Forms.GroupBox();
            this.TestFtpButton = new System.Windows.Forms.Button();
            this.FtpPathTextbox = new System.Windows.Forms.TextBox();
            this.label34 = new System.Windows.Forms.Label();
            this.FtpPortTextbox = new System.Windows.Forms.TextBox();
            this.label33 = new System.Windows.Forms.Label();
            this.FtpPasswordTextbox = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.FtpUsernameTextbox = new System.Windows.Forms.TextBox();
            this.label30 = new System.Windows.Forms.Label();
            this.FtpHostTextbox = new System.Windows.Forms.TextBox();
            this.label31 = new System.Windows.Forms.Label();
            this.SendEmailNotificationCheckbox = new System.Windows.Forms.CheckBox();
            this.UploadToFtpCheckbox = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.BaseUriTextbox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.TestApiButton = new System.Windows.Forms.Button();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.grpChargeFTPInfo.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column4,
            this.Column3});
            this.dataGridView1.Location = new System.Drawing.Point(12, 264);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.Size = new System.Drawing.Size(990, 153);
            this.dataGridView1.TabIndex = 0;
            // 
            // GenericReportingManualRunButton
            // 
            this.GenericReportingManualRunButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.GenericReportingManualRunButton.Location = new System.Drawing.Point(695, 491);
            this.GenericReportingManualRunButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.GenericReportingManualRunButton.Name = "GenericReportingManualRunButton";
            this.GenericReportingManualRunButton.Size = new System.Drawing.Size(152, 50);
            this.GenericReportingManualRunButton.TabIndex = 78;
            this.GenericReportingManualRunButton.Text = "Manual Run";
            this.GenericReportingManualRunButton.UseVisualStyleBackColor = true;
            this.GenericReportingManualRunButton.Click += new System.EventHandler(this.GenericReportingManualRunButton_Click);
            // 
            // GenericSaveChangesButton
            // 
            this.GenericSaveChangesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.GenericSaveChangesButton.Location = new System.Drawing.Point(851, 491);
            this.GenericSaveChangesButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.GenericSaveChangesButton.Name = "GenericSaveChangesButton";
            this.GenericSaveChangesButton.Size = new System.Drawing.Size(152, 50);
            this.GenericSaveChangesButton.TabIndex = 77;
            this.GenericSaveChangesButton.Text = "&Save Changes";
            this.GenericSaveChangesButton.UseVisualStyleBackColor = true;
            this.GenericSaveChangesButton.Click += new System.EventHandler(this.GenericSaveChangesButton_Click);
            // 
            // ExecutableServiceStatus
            // 
            this.ExecutableServiceStatus.AutoSize = true;
            this.ExecutableServiceStatus.Location = new System.Drawing.Point(12, 436);
            this.ExecutableServiceStatus.Name = "ExecutableServiceStatus";
            this.ExecutableServiceStatus.Size = new System.Drawing.Size(139, 17);
            this.ExecutableServiceStatus.TabIndex = 82;
            this.ExecutableServiceStatus.Text = "Service not installed.";
            // 
            // ExecutableDeleteJobButton
            // 
            this.ExecutableDeleteJobButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ExecutableDeleteJobButton.Location = new System.Drawing.Point(711, 436);
            this.ExecutableDeleteJobButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ExecutableDeleteJobButton.Name = "ExecutableDeleteJobButton";
            this.ExecutableDeleteJobButton.Size = new System.Drawing.Size(151, 34);
            this.ExecutableDeleteJobButton.TabIndex = 85;
            this.ExecutableDeleteJobButton.Text = "&Delete";
            this.ExecutableDeleteJobButton.UseVisualStyleBackColor = true;
            this.ExecutableDeleteJobButton.Click += new System.EventHandler(this.ExecutableDeleteJobButton_Click);
            // 
            // ExecutableResetJobsButton
            // 
            this.ExecutableResetJobsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ExecutableResetJobsButton.BackColor = System.Drawing.Color.Red;
            this.ExecutableResetJobsButton.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.ExecutableResetJobsButton.Location = new System.Drawing.Point(871, 436);
            this.ExecutableResetJobsButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ExecutableResetJobsButton.Name = "ExecutableResetJobsButton";
            this.ExecutableResetJobsButton.Size = new System.Drawing.Size(132, 34);
            this.ExecutableResetJobsButton.TabIndex = 83;
            this.ExecutableResetJobsButton.Text = "Reset Jobs";
            this.ExecutableResetJobsButton.UseVisualStyleBackColor = false;
            this.ExecutableResetJobsButton.Click += new System.EventHandler(this.ExecutableResetJobsButton_Click);
            // 
            // ExecutableViewFailedJobButton
            // 
            this.ExecutableViewFailedJobButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ExecutableViewFailedJobButton.Location = new System.Drawing.Point(554, 436);
            this.ExecutableViewFailedJobButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ExecutableViewFailedJobButton.Name = "ExecutableViewFailedJobButton";
            this.ExecutableViewFailedJobButton.Size = new System.Drawing.Size(151, 34);
            this.ExecutableViewFailedJobButton.TabIndex = 84;
            this.ExecutableViewFailedJobButton.Text = "View Failed Jobs";
            this.ExecutableViewFailedJobButton.UseVisualStyleBackColor = true;
            this.ExecutableViewFailedJobButton.Click += new System.EventHandler(this.ExecutableViewFailedJobButton_Click);
            // 
            // grpChargeFTPInfo
            // 
            this.grpChargeFTPInfo.Controls.Add(this.TestFtpButton);
            this.grpChargeFTPInfo.Controls.Add(this.FtpPathTextbox);
            this.grpChargeFTPInfo.Controls.Add(this.label34);
            this.grpChargeFTPInfo.Controls.Add(this.FtpPortTextbox);
            this.grpChargeFTPInfo.Controls.Add(this.label33);
            this.grpChargeFTPInfo.Controls.Add(this.FtpPasswordTextbox);
            this.grpChargeFTPInfo.Controls.Add(this.label29);
            this.grpChargeFTPInfo.Controls.Add(this.label28);
            this.grpChargeFTPInfo.Controls.Add(this.FtpUsernameTextbox);
            this.grpChargeFTPInfo.Controls.Add(this.label30);
            this.grpChargeFTPInfo.Controls.Add(this.FtpHostTextbox);
            this.grpChargeFTPInfo.Controls.Add(this.label31);
            this.grpChargeFTPInfo.Location = new System.Drawing.Point(12, 13);
            this.grpChargeFTPInfo.Margin = new System.Windows.Forms.Padding(4);
            this.grpChargeFTPInfo.Name = "grpChargeFTPInfo";
            this.grpChargeFTPInfo.Padding = new System.Windows.Forms.Padding(4);
            this.grpChargeFTPInfo.Size = new System.Drawing.Size(459, 244);
            this.grpChargeFTPInfo.TabIndex = 86;
            this.grpChargeFTPInfo.TabStop = false;
            // 
            // TestFtpButton
            // 
            this.TestFtpButton.Location = new System.Drawing.Point(287, 198);
            this.TestFtpButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.TestFtpButton.Name = "TestFtpButton";
            this.TestFtpButton.Size = new System.Drawing.Size(151, 34);
            this.TestFtpButton.TabIndex = 50;
            this.TestFtpButton.Text = "&Test";
            this.TestFtpButton.UseVisualStyleBackColor = true;
            this.TestFtpButton.Click += new System.EventHandler(this.TestFtpButton_Click);
            // 
            // FtpPathTextbox
            // 
            this.FtpPathTextbox.Location = new System.Drawing.Point(92, 169);
            this.FtpPathTextbox.Margin = new System.Windows.Forms.Padding(4);
            this.FtpPathTextbox.Name = "FtpPathTextbox";
            this.FtpPathTextbox.Size = new System.Drawing.Size(345, 22);
            this.FtpPathTextbox.TabIndex = 10;
            this.FtpPathTextbox.Text = "Resident_Charges";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(8, 172);
            this.label34.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(41, 17);
            this.label34.TabIndex = 30;
            this.label34.Text = "Path:";
            // 
            // FtpPortTextbox
            // 
            this.FtpPortTextbox.Location = new System.Drawing.Point(92, 73);
            this.FtpPortTextbox.Margin = new System.Windows.Forms.Padding(4);
            this.FtpPortTextbox.Name = "FtpPortTextbox";
            this.FtpPortTextbox.Size = new System.Drawing.Size(345, 22);
            this.FtpPortTextbox.TabIndex = 7;
            this.FtpPortTextbox.Text = "2600";
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(8, 76);
            this.label33.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(38, 17);
            this.label33.TabIndex = 28;
            this.label33.Text = "Port:";
            // 
            // FtpPasswordTextbox
            // 
            this.FtpPasswordTextbox.Location = new System.Drawing.Point(92, 137);
            this.FtpPasswordTextbox.Margin = new System.Windows.Forms.Padding(4);
            this.FtpPasswordTextbox.Name = "FtpPasswordTextbox";
            this.FtpPasswordTextbox.PasswordChar = '*';
            this.FtpPasswordTextbox.Size = new System.Drawing.Size(345, 22);
            this.FtpPasswordTextbox.TabIndex = 9;
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(8, 140);
            this.label29.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(73, 17);
            this.label29.TabIndex = 24;
            this.label29.Text = "Password:";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(8, 17);
            this.label28.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(163, 17);
            this.label28.TabIndex = 41;
            this.label28.Text = "Specify the FTP Account";
            // 
            // FtpUsernameTextbox
            // 
            this.FtpUsernameTextbox.Location = new System.Drawing.Point(92, 105);
            this.FtpUsernameTextbox.Margin = new System.Windows.Forms.Padding(4);
            this.FtpUsernameTextbox.Name = "FtpUsernameTextbox";
            this.FtpUsernameTextbox.Size = new System.Drawing.Size(345, 22);
            this.FtpUsernameTextbox.TabIndex = 8;
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(8, 108);
            this.label30.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(77, 17);
            this.label30.TabIndex = 22;
            this.label30.Text = "Username:";
            // 
            // FtpHostTextbox
            // 
            this.FtpHostTextbox.Location = new System.Drawing.Point(92, 41);
            this.FtpHostTextbox.Margin = new System.Windows.Forms.Padding(4);
            this.FtpHostTextbox.Name = "FtpHostTextbox";
            this.FtpHostTextbox.Size = new System.Drawing.Size(345, 22);
            this.FtpHostTextbox.TabIndex = 6;
            this.FtpHostTextbox.Text = "ftp.reports.example";
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(8, 44);
            this.label31.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(41, 17);
            this.label31.TabIndex = 20;
            this.label31.Text = "Host:";
            // 
            // SendEmailNotificationCheckbox
            // 
            this.SendEmailNotificationCheckbox.AutoSize = true;
            this.SendEmailNotificationCheckbox.Checked = true;
            this.SendEmailNotificationCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.SendEmailNotificationCheckbox.Location = new System.Drawing.Point(478, 153);
            this.SendEmailNotificationCheckbox.Margin = new System.Windows.Forms.Padding(4);
            this.SendEmailNotificationCheckbox.Name = "SendEmailNotificationCheckbox";
            this.SendEmailNotificationCheckbox.Size = new System.Drawing.Size(175, 21);
            this.SendEmailNotificationCheckbox.TabIndex = 87;
            this.SendEmailNotificationCheckbox.Text = "Send Email Notification";
            this.SendEmailNotificationCheckbox.UseVisualStyleBackColor = true;
            // 
            // UploadToFtpCheckbox
            // 
            this.UploadToFtpCheckbox.AutoSize = true;
            this.UploadToFtpCheckbox.Checked = true;
            this.UploadToFtpCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.UploadToFtpCheckbox.Location = new System.Drawing.Point(478, 184);
            this.UploadToFtpCheckbox.Margin = new System.Windows.Forms.Padding(4);
            this.UploadToFtpCheckbox.Name = "UploadToFtpCheckbox";
            this.UploadToFtpCheckbox.Size = new System.Drawing.Size(115, 21);
            this.UploadToFtpCheckbox.TabIndex = 88;
            this.UploadToFtpCheckbox.Text = "Upload to Ftp";
            this.UploadToFtpCheckbox.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.TestApiButton);
            this.groupBox1.Controls.Add(this.BaseUriTextbox);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(478, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(524, 125);
            this.groupBox1.TabIndex = 89;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "API Endpoint";
            // 
            // BaseUriTextbox
            // 
            this.BaseUriTextbox.Location = new System.Drawing.Point(89, 41);
            this.BaseUriTextbox.Margin = new System.Windows.Forms.Padding(4);
            this.BaseUriTextbox.Name = "BaseUriTextbox";
            this.BaseUriTextbox.Size = new System.Drawing.Size(428, 22);
            this.BaseUriTextbox.TabIndex = 31;
            this.BaseUriTextbox.Text = "http://203.0.113.10:2324/";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 42);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(66, 17);
            this.label1.TabIndex = 32;
            this.label1.Text = "Base Uri:";
            // 
            // TestApiButton
            // 
            this.TestApiButton.Location = new System.Drawing.Point(366, 76);
            this.TestApiButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.TestApiButton.Name = "TestApiButton";
            this.TestApiButton.Size = new System.Drawing.Size(151, 34);
            this.TestApiButton.TabIndex = 51;
            this.TestApiButton.Text = "&Test";
            this.TestApiButton.UseVisualStyleBackColor = true;
            this.TestApiButton.Click += new System.EventHandler(this.TestApiButton_Click);
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Job Name";
            this.Column1.Name = "Column1";
            this.Column1.Width = 200;
            // 
            // Column4
            // 
            this.Column4.HeaderText = "Next Run";
            this.Column4.Name = "Column4";
            this.Column4.Width = 150;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "Destination path";
            this.Column3.Name = "Column3";
            this.Column3.Width = 400;
            // 
            // GenericReportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1014, 555);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.UploadToFtpCheckbox);
            this.Controls.Add(this.SendEmailNotificationCheckbox);
            this.Controls.Add(this.grpChargeFTPInfo);
            this.Controls.Add(this.ExecutableDeleteJobButton);
            this.Controls.Add(this.ExecutableResetJobsButton);
            this.Controls.Add(this.ExecutableViewFailedJobButton);
            this.Controls.Add(this.ExecutableServiceStatus);
            this.Controls.Add(this.GenericReportingManualRunButton);
            this.Controls.Add(this.GenericSaveChangesButton);
            this.Controls.Add(this.dataGridView1);
            this.Name = "GenericReportForm";
            this.Text = "Generic Report";
            this.Load += new System.EventHandler(this.GenericReportForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.grpChargeFTPInfo.ResumeLayout(false);
            this.grpChargeFTPInfo.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Button GenericReportingManualRunButton;
        private System.Windows.Forms.Button GenericSaveChangesButton;
        private System.Windows.Forms.Label ExecutableServiceStatus;
        private System.Windows.Forms.Button ExecutableDeleteJobButton;
        private System.Windows.Forms.Button ExecutableResetJobsButton;
        private System.Windows.Forms.Button ExecutableViewFailedJobButton;
        private System.Windows.Forms.GroupBox grpChargeFTPInfo;
        private System.Windows.Forms.Button TestFtpButton;
        private System.Windows.Forms.TextBox FtpPathTextbox;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.TextBox FtpPortTextbox;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.TextBox FtpPasswordTextbox;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.TextBox FtpUsernameTextbox;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.TextBox FtpHostTextbox;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.CheckBox SendEmailNotificationCheckbox;
        private System.Windows.Forms.CheckBox UploadToFtpCheckbox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button TestApiButton;
        private System.Windows.Forms.TextBox BaseUriTextbox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
    }
}
