namespace CalbeTec
{
    partial class DailySyncingReport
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DailySyncingReport));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.DeleteJobButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.LocalPathlepictureBox = new System.Windows.Forms.PictureBox();
            this.LocalPathfile = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.ManualRunButton = new System.Windows.Forms.Button();
            this.ImportReportServiceStatusLabel = new System.Windows.Forms.Label();
            this.SaveChangesButton = new System.Windows.Forms.Button();
            this.FailedJobsButton = new System.Windows.Forms.Button();
            this.CustomerImportSendEmailNotificationCheckbox = new System.Windows.Forms.CheckBox();
            this.ResetJobsButton = new System.Windows.Forms.Button();
            this.ReloadListButton = new System.Windows.Forms.Button();
            this.DailySyncReportDatagridview = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.chbAutoHostkey = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SSHHostKeyTextbox = new System.Windows.Forms.TextBox();
            this.UseSftpCheckbox = new System.Windows.Forms.CheckBox();
            this.DailyReportTestFtpButton = new System.Windows.Forms.Button();
            this.FtpPathTextbox = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.FtpPortTextbox = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.FtpPasswordTextbox = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.FtpUsernameTextbox = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.FtpHostTextbox = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.EmailListTextbox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LocalPathlepictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DailySyncReportDatagridview)).BeginInit();
            this.groupBox10.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.DeleteJobButton);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.ManualRunButton);
            this.groupBox1.Controls.Add(this.ImportReportServiceStatusLabel);
            this.groupBox1.Controls.Add(this.SaveChangesButton);
            this.groupBox1.Controls.Add(this.FailedJobsButton);
            this.groupBox1.Controls.Add(this.CustomerImportSendEmailNotificationCheckbox);
            this.groupBox1.Controls.Add(this.ResetJobsButton);
            this.groupBox1.Controls.Add(this.ReloadListButton);
            this.groupBox1.Controls.Add(this.DailySyncReportDatagridview);
            this.groupBox1.Controls.Add(this.groupBox10);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(782, 589);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            // 
            // DeleteJobButton
            // 
            this.DeleteJobButton.BackColor = System.Drawing.Color.Red;
            this.DeleteJobButton.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.DeleteJobButton.Location = new System.Drawing.Point(422, 450);
            this.DeleteJobButton.Margin = new System.Windows.Forms.Padding(2);
            this.DeleteJobButton.Name = "DeleteJobButton";
            this.DeleteJobButton.Size = new System.Drawing.Size(113, 28);
            this.DeleteJobButton.TabIndex = 77;
            this.DeleteJobButton.Text = "Delete";
            this.DeleteJobButton.UseVisualStyleBackColor = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.EmailListTextbox);
            this.groupBox2.Controls.Add(this.LocalPathlepictureBox);
            this.groupBox2.Controls.Add(this.LocalPathfile);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Location = new System.Drawing.Point(364, 11);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(406, 214);
            this.groupBox2.TabIndex = 76;
            this.groupBox2.TabStop = false;
            // 
            // LocalPathlepictureBox
            // 
            this.LocalPathlepictureBox.Image = ((System.Drawing.Image)(resources.GetObject("LocalPathlepictureBox.Image")));
            this.LocalPathlepictureBox.Location = new System.Drawing.Point(383, 28);
            this.LocalPathlepictureBox.Name = "LocalPathlepictureBox";
            this.LocalPathlepictureBox.Size = new System.Drawing.Size(17, 20);
            this.LocalPathlepictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.LocalPathlepictureBox.TabIndex = 44;
            this.LocalPathlepictureBox.TabStop = false;
            this.LocalPathlepictureBox.Click += new System.EventHandler(this.LocalPathlepictureBox_Click);
            // 
            // LocalPathfile
            // 
            this.LocalPathfile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LocalPathfile.Location = new System.Drawing.Point(8, 31);
            this.LocalPathfile.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.LocalPathfile.Name = "LocalPathfile";
            this.LocalPathfile.Size = new System.Drawing.Size(370, 21);
            this.LocalPathfile.TabIndex = 39;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 13);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(73, 13);
            this.label3.TabIndex = 38;
            this.label3.Text = "Local path file";
            // 
            // ManualRunButton
            // 
            this.ManualRunButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ManualRunButton.Location = new System.Drawing.Point(539, 498);
            this.ManualRunButton.Margin = new System.Windows.Forms.Padding(2);
            this.ManualRunButton.Name = "ManualRunButton";
            this.ManualRunButton.Size = new System.Drawing.Size(114, 41);
            this.ManualRunButton.TabIndex = 2;
            this.ManualRunButton.Text = "&Manual Run";
            this.ManualRunButton.UseVisualStyleBackColor = true;
            this.ManualRunButton.Click += new System.EventHandler(this.ManualRunButton_Click);
            // 
            // ImportReportServiceStatusLabel
            // 
            this.ImportReportServiceStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ImportReportServiceStatusLabel.AutoSize = true;
            this.ImportReportServiceStatusLabel.BackColor = System.Drawing.Color.Salmon;
            this.ImportReportServiceStatusLabel.Location = new System.Drawing.Point(12, 525);
            this.ImportReportServiceStatusLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.ImportReportServiceStatusLabel.Name = "ImportReportServiceStatusLabel";
            this.ImportReportServiceStatusLabel.Size = new System.Drawing.Size(177, 13);
            this.ImportReportServiceStatusLabel.TabIndex = 75;
            this.ImportReportServiceStatusLabel.Text = "Import Report service is not running.";
            // 
            // SaveChangesButton
            // 
            this.SaveChangesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.SaveChangesButton.Location = new System.Drawing.Point(656, 498);
            this.SaveChangesButton.Margin = new System.Windows.Forms.Padding(2);
            this.SaveChangesButton.Name = "SaveChangesButton";
            this.SaveChangesButton.Size = new System.Drawing.Size(114, 41);
            this.SaveChangesButton.TabIndex = 0;
            this.SaveChangesButton.Text = "&Save Changes";
            this.SaveChangesButton.UseVisualStyleBackColor = true;
            this.SaveChangesButton.Click += new System.EventHandler(this.SaveChangesButton_Click);
            // 
            // FailedJobsButton
            // 
            this.FailedJobsButton.Location = new System.Drawing.Point(304, 450);
            this.FailedJobsButton.Margin = new System.Windows.Forms.Padding(2);
            this.FailedJobsButton.Name = "FailedJobsButton";
            this.FailedJobsButton.Size = new System.Drawing.Size(113, 28);
            this.FailedJobsButton.TabIndex = 70;
            this.FailedJobsButton.Text = "View Failed Jobs";
            this.FailedJobsButton.UseVisualStyleBackColor = true;
            // 
            // CustomerImportSendEmailNotificationCheckbox
            // 
            this.CustomerImportSendEmailNotificationCheckbox.AutoSize = true;
            this.CustomerImportSendEmailNotificationCheckbox.Checked = true;
            this.CustomerImportSendEmailNotificationCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.CustomerImportSendEmailNotificationCheckbox.Location = new System.Drawing.Point(364, 231);
            this.CustomerImportSendEmailNotificationCheckbox.Name = "CustomerImportSendEmailNotificationCheckbox";
            this.CustomerImportSendEmailNotificationCheckbox.Size = new System.Drawing.Size(132, 17);
            this.CustomerImportSendEmailNotificationCheckbox.TabIndex = 69;
            this.CustomerImportSendEmailNotificationCheckbox.Text = "Send email notification";
            this.CustomerImportSendEmailNotificationCheckbox.UseVisualStyleBackColor = true;
            // 
            // ResetJobsButton
            // 
            this.ResetJobsButton.BackColor = System.Drawing.Color.Red;
            this.ResetJobsButton.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.ResetJobsButton.Location = new System.Drawing.Point(540, 450);
            this.ResetJobsButton.Margin = new System.Windows.Forms.Padding(2);
            this.ResetJobsButton.Name = "ResetJobsButton";
            this.ResetJobsButton.Size = new System.Drawing.Size(113, 28);
            this.ResetJobsButton.TabIndex = 68;
            this.ResetJobsButton.Text = "Reset Jobs";
            this.ResetJobsButton.UseVisualStyleBackColor = false;
            // 
            // ReloadListButton
            // 
            this.ReloadListButton.Location = new System.Drawing.Point(657, 450);
            this.ReloadListButton.Margin = new System.Windows.Forms.Padding(2);
            this.ReloadListButton.Name = "ReloadListButton";
            this.ReloadListButton.Size = new System.Drawing.Size(113, 28);
            this.ReloadListButton.TabIndex = 67;
            this.ReloadListButton.Text = "Reload List";
            this.ReloadListButton.UseVisualStyleBackColor = true;
            this.ReloadListButton.Click += new System.EventHandler(this.ReloadListButton_Click);
            // 
            // DailySyncReportDatagridview
            // 
            this.DailySyncReportDatagridview.AllowUserToAddRows = false;
            this.DailySyncReportDatagridview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DailySyncReportDatagridview.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn5,
            this.Column2});
            this.DailySyncReportDatagridview.Location = new System.Drawing.Point(6, 314);
            this.DailySyncReportDatagridview.Margin = new System.Windows.Forms.Padding(2);
            this.DailySyncReportDatagridview.Name = "DailySyncReportDatagridview";
            this.DailySyncReportDatagridview.RowHeadersWidth = 51;
            this.DailySyncReportDatagridview.RowTemplate.Height = 24;
            this.DailySyncReportDatagridview.Size = new System.Drawing.Size(764, 131);
            this.DailySyncReportDatagridview.TabIndex = 66;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.HeaderText = "Next Run Date";
            this.dataGridViewTextBoxColumn5.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.Width = 200;
            // 
            // Column2
            // 
            this.Column2.HeaderText = "On Process";
            this.Column2.MinimumWidth = 6;
            this.Column2.Name = "Column2";
            this.Column2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Column2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Column2.Width = 125;
            // 
            // groupBox10
            // 
            this.groupBox10.Controls.Add(this.chbAutoHostkey);
            this.groupBox10.Controls.Add(this.label2);
            this.groupBox10.Controls.Add(this.SSHHostKeyTextbox);
            this.groupBox10.Controls.Add(this.UseSftpCheckbox);
            this.groupBox10.Controls.Add(this.DailyReportTestFtpButton);
            this.groupBox10.Controls.Add(this.FtpPathTextbox);
            this.groupBox10.Controls.Add(this.label12);
            this.groupBox10.Controls.Add(this.FtpPortTextbox);
            this.groupBox10.Controls.Add(this.label13);
            this.groupBox10.Controls.Add(this.FtpPasswordTextbox);
            this.groupBox10.Controls.Add(this.label14);
            this.groupBox10.Controls.Add(this.label15);
            this.groupBox10.Controls.Add(this.FtpUsernameTextbox);
            this.groupBox10.Controls.Add(this.label16);
            this.groupBox10.Controls.Add(this.FtpHostTextbox);
            this.groupBox10.Controls.Add(this.label17);
            this.groupBox10.Location = new System.Drawing.Point(6, 12);
            this.groupBox10.Name = "groupBox10";
            this.groupBox10.Size = new System.Drawing.Size(344, 297);
            this.groupBox10.TabIndex = 62;
            this.groupBox10.TabStop = false;
            // 
            // chbAutoHostkey
            // 
            this.chbAutoHostkey.AutoSize = true;
            this.chbAutoHostkey.Location = new System.Drawing.Point(80, 193);
            this.chbAutoHostkey.Name = "chbAutoHostkey";
            this.chbAutoHostkey.Size = new System.Drawing.Size(136, 17);
            this.chbAutoHostkey.TabIndex = 57;
            this.chbAutoHostkey.Text = "Auto Hostkey Assigned";
            this.chbAutoHostkey.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(-2, 216);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(78, 13);
            this.label2.TabIndex = 56;
            this.label2.Text = "SSH Host Key:";
            // 
            // SSHHostKeyTextbox
            // 
            this.SSHHostKeyTextbox.Location = new System.Drawing.Point(80, 216);
            this.SSHHostKeyTextbox.Name = "SSHHostKeyTextbox";
            this.SSHHostKeyTextbox.Size = new System.Drawing.Size(241, 20);
            this.SSHHostKeyTextbox.TabIndex = 55;
            // 
            // UseSftpCheckbox
            // 
            this.UseSftpCheckbox.AutoSize = true;
            this.UseSftpCheckbox.Location = new System.Drawing.Point(80, 173);
            this.UseSftpCheckbox.Margin = new System.Windows.Forms.Padding(2);
            this.UseSftpCheckbox.Name = "UseSftpCheckbox";
            this.UseSftpCheckbox.Size = new System.Drawing.Size(75, 17);
            this.UseSftpCheckbox.TabIndex = 54;
            this.UseSftpCheckbox.Text = "Use SFTP";
            this.UseSftpCheckbox.UseVisualStyleBackColor = true;
            // 
            // DailyReportTestFtpButton
            // 
            this.DailyReportTestFtpButton.Location = new System.Drawing.Point(207, 239);
            this.DailyReportTestFtpButton.Margin = new System.Windows.Forms.Padding(2);
            this.DailyReportTestFtpButton.Name = "DailyReportTestFtpButton";
            this.DailyReportTestFtpButton.Size = new System.Drawing.Size(113, 28);
            this.DailyReportTestFtpButton.TabIndex = 50;
            this.DailyReportTestFtpButton.Text = "&Test";
            this.DailyReportTestFtpButton.UseVisualStyleBackColor = true;
            this.DailyReportTestFtpButton.Click += new System.EventHandler(this.DailyReportTestFtpButton_Click);
            // 
            // FtpPathTextbox
            // 
            this.FtpPathTextbox.Location = new System.Drawing.Point(80, 137);
            this.FtpPathTextbox.Name = "FtpPathTextbox";
            this.FtpPathTextbox.Size = new System.Drawing.Size(249, 20);
            this.FtpPathTextbox.TabIndex = 10;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(6, 140);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(64, 13);
            this.label12.TabIndex = 30;
            this.label12.Text = "Import Path:";
            // 
            // FtpPortTextbox
            // 
            this.FtpPortTextbox.Location = new System.Drawing.Point(80, 59);
            this.FtpPortTextbox.Name = "FtpPortTextbox";
            this.FtpPortTextbox.Size = new System.Drawing.Size(249, 20);
            this.FtpPortTextbox.TabIndex = 7;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(6, 62);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(29, 13);
            this.label13.TabIndex = 28;
            this.label13.Text = "Port:";
            // 
            // FtpPasswordTextbox
            // 
            this.FtpPasswordTextbox.Location = new System.Drawing.Point(80, 111);
            this.FtpPasswordTextbox.Name = "FtpPasswordTextbox";
            this.FtpPasswordTextbox.PasswordChar = '*';
            this.FtpPasswordTextbox.Size = new System.Drawing.Size(249, 20);
            this.FtpPasswordTextbox.TabIndex = 9;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(6, 114);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(56, 13);
            this.label14.TabIndex = 24;
            this.label14.Text = "Password:";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(6, 14);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(127, 13);
            this.label15.TabIndex = 41;
            this.label15.Text = "Specify the FTP Location";
            // 
            // FtpUsernameTextbox
            // 
            this.FtpUsernameTextbox.Location = new System.Drawing.Point(80, 85);
            this.FtpUsernameTextbox.Name = "FtpUsernameTextbox";
            this.FtpUsernameTextbox.Size = new System.Drawing.Size(249, 20);
            this.FtpUsernameTextbox.TabIndex = 8;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(6, 88);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(58, 13);
            this.label16.TabIndex = 22;
            this.label16.Text = "Username:";
            // 
            // FtpHostTextbox
            // 
            this.FtpHostTextbox.Location = new System.Drawing.Point(80, 33);
            this.FtpHostTextbox.Name = "FtpHostTextbox";
            this.FtpHostTextbox.Size = new System.Drawing.Size(249, 20);
            this.FtpHostTextbox.TabIndex = 6;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(6, 36);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(32, 13);
            this.label17.TabIndex = 20;
            this.label17.Text = "Host:";
            // 
            // EmailListTextbox
            // 
            this.EmailListTextbox.Location = new System.Drawing.Point(9, 86);
            this.EmailListTextbox.Multiline = true;
            this.EmailListTextbox.Name = "EmailListTextbox";
            this.EmailListTextbox.Size = new System.Drawing.Size(369, 122);
            this.EmailListTextbox.TabIndex = 45;
            this.EmailListTextbox.Text = "reports1@company.example,reports2@company.example,reports3@company.example";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 67);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(91, 13);
            this.label1.TabIndex = 46;
            this.label1.Text = "Email Recipient(s)";
            // 
            // DailySyncingReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(795, 561);
            this.Controls.Add(this.groupBox1);
            this.Name = "DailySyncingReport";
            this.Text = "DailySyncingReport";
            this.Load += new System.EventHandler(this.DailySyncingReport_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LocalPathlepictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DailySyncReportDatagridview)).EndInit();
            this.groupBox10.ResumeLayout(false);
            this.groupBox10.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button DeleteJobButton;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.PictureBox LocalPathlepictureBox;
        private System.Windows.Forms.Label LocalPathfile;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button ManualRunButton;
        private System.Windows.Forms.Label ImportReportServiceStatusLabel;
        private System.Windows.Forms.Button SaveChangesButton;
        private System.Windows.Forms.Button FailedJobsButton;
        private System.Windows.Forms.CheckBox CustomerImportSendEmailNotificationCheckbox;
        private System.Windows.Forms.Button ResetJobsButton;
        private System.Windows.Forms.Button ReloadListButton;
        private System.Windows.Forms.DataGridView DailySyncReportDatagridview;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.CheckBox chbAutoHostkey;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox SSHHostKeyTextbox;
        private System.Windows.Forms.CheckBox UseSftpCheckbox;
        private System.Windows.Forms.Button DailyReportTestFtpButton;
        private System.Windows.Forms.TextBox FtpPathTextbox;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox FtpPortTextbox;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox FtpPasswordTextbox;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox FtpUsernameTextbox;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox FtpHostTextbox;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column2;
        private System.Windows.Forms.TextBox EmailListTextbox;
        private System.Windows.Forms.Label label1;
    }
}
