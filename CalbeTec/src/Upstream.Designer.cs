namespace CalbeTec
{
    partial class Upstream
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Upstream));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ManualMigratebyFileButton = new System.Windows.Forms.Button();
            this.DeleteJobButton = new System.Windows.Forms.Button();
            this.MigratebyFileButton = new System.Windows.Forms.Button();
            this.groupBox15 = new System.Windows.Forms.GroupBox();
            this.QueryPathPictureBox = new System.Windows.Forms.PictureBox();
            this.DataSyncQueriesPathLabel = new System.Windows.Forms.Label();
            this.MigrateDataButton = new System.Windows.Forms.Button();
            this.DataPortalResetJobsButton = new System.Windows.Forms.Button();
            this.UpstreamServiceStatusLabel = new System.Windows.Forms.Label();
            this.DataPortalViewFailedJobsButton = new System.Windows.Forms.Button();
            this.DataPortalManualRunButton = new System.Windows.Forms.Button();
            this.DataPortalGridView = new System.Windows.Forms.DataGridView();
            this.Column8 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataPortalSaveChangesButton = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBox1.SuspendLayout();
            this.groupBox15.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.QueryPathPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataPortalGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ManualMigratebyFileButton);
            this.groupBox1.Controls.Add(this.DeleteJobButton);
            this.groupBox1.Controls.Add(this.MigratebyFileButton);
            this.groupBox1.Controls.Add(this.groupBox15);
            this.groupBox1.Controls.Add(this.MigrateDataButton);
            this.groupBox1.Controls.Add(this.DataPortalResetJobsButton);
            this.groupBox1.Controls.Add(this.UpstreamServiceStatusLabel);
            this.groupBox1.Controls.Add(this.DataPortalViewFailedJobsButton);
            this.groupBox1.Controls.Add(this.DataPortalManualRunButton);
            this.groupBox1.Controls.Add(this.DataPortalGridView);
            this.groupBox1.Controls.Add(this.DataPortalSaveChangesButton);
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(798, 593);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // ManualMigratebyFileButton
            // 
            this.ManualMigratebyFileButton.Location = new System.Drawing.Point(254, 490);
            this.ManualMigratebyFileButton.Name = "ManualMigratebyFileButton";
            this.ManualMigratebyFileButton.Size = new System.Drawing.Size(108, 41);
            this.ManualMigratebyFileButton.TabIndex = 77;
            this.ManualMigratebyFileButton.Text = "Manual Run Migration by Files";
            this.ManualMigratebyFileButton.UseVisualStyleBackColor = true;
            this.ManualMigratebyFileButton.Visible = false;
            this.ManualMigratebyFileButton.Click += new System.EventHandler(this.ManualMigratebyFileButton_Click);
            // 
            // DeleteJobButton
            // 
            this.DeleteJobButton.Location = new System.Drawing.Point(551, 411);
            this.DeleteJobButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.DeleteJobButton.Name = "DeleteJobButton";
            this.DeleteJobButton.Size = new System.Drawing.Size(113, 28);
            this.DeleteJobButton.TabIndex = 80;
            this.DeleteJobButton.Text = "&Delete";
            this.DeleteJobButton.UseVisualStyleBackColor = true;
            this.DeleteJobButton.Click += new System.EventHandler(this.DeleteJobButton_Click);
            // 
            // MigratebyFileButton
            // 
            this.MigratebyFileButton.Location = new System.Drawing.Point(368, 490);
            this.MigratebyFileButton.Name = "MigratebyFileButton";
            this.MigratebyFileButton.Size = new System.Drawing.Size(86, 41);
            this.MigratebyFileButton.TabIndex = 76;
            this.MigratebyFileButton.Text = "Migration by &Files";
            this.MigratebyFileButton.UseVisualStyleBackColor = true;
            this.MigratebyFileButton.Visible = false;
            this.MigratebyFileButton.Click += new System.EventHandler(this.MigratebyFileButton_Click);
            // 
            // groupBox15
            // 
            this.groupBox15.Controls.Add(this.QueryPathPictureBox);
            this.groupBox15.Controls.Add(this.DataSyncQueriesPathLabel);
            this.groupBox15.Location = new System.Drawing.Point(15, 401);
            this.groupBox15.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox15.Name = "groupBox15";
            this.groupBox15.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox15.Size = new System.Drawing.Size(346, 45);
            this.groupBox15.TabIndex = 79;
            this.groupBox15.TabStop = false;
            this.groupBox15.Text = "Query files path";
            // 
            // QueryPathPictureBox
            // 
            this.QueryPathPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("QueryPathPictureBox.Image")));
            this.QueryPathPictureBox.Location = new System.Drawing.Point(324, 20);
            this.QueryPathPictureBox.Name = "QueryPathPictureBox";
            this.QueryPathPictureBox.Size = new System.Drawing.Size(17, 20);
            this.QueryPathPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.QueryPathPictureBox.TabIndex = 75;
            this.QueryPathPictureBox.TabStop = false;
            this.QueryPathPictureBox.Click += new System.EventHandler(this.QueryPathPictureBox_Click);
            // 
            // DataSyncQueriesPathLabel
            // 
            this.DataSyncQueriesPathLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DataSyncQueriesPathLabel.Location = new System.Drawing.Point(8, 19);
            this.DataSyncQueriesPathLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.DataSyncQueriesPathLabel.Name = "DataSyncQueriesPathLabel";
            this.DataSyncQueriesPathLabel.Size = new System.Drawing.Size(311, 19);
            this.DataSyncQueriesPathLabel.TabIndex = 73;
            // 
            // MigrateDataButton
            // 
            this.MigrateDataButton.Location = new System.Drawing.Point(458, 490);
            this.MigrateDataButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.MigrateDataButton.Name = "MigrateDataButton";
            this.MigrateDataButton.Size = new System.Drawing.Size(88, 41);
            this.MigrateDataButton.TabIndex = 75;
            this.MigrateDataButton.Text = "Migrate Data";
            this.MigrateDataButton.UseVisualStyleBackColor = true;
            this.MigrateDataButton.Click += new System.EventHandler(this.MigrateDataButton_Click);
            // 
            // DataPortalResetJobsButton
            // 
            this.DataPortalResetJobsButton.BackColor = System.Drawing.Color.Red;
            this.DataPortalResetJobsButton.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.DataPortalResetJobsButton.Location = new System.Drawing.Point(671, 411);
            this.DataPortalResetJobsButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.DataPortalResetJobsButton.Name = "DataPortalResetJobsButton";
            this.DataPortalResetJobsButton.Size = new System.Drawing.Size(113, 28);
            this.DataPortalResetJobsButton.TabIndex = 77;
            this.DataPortalResetJobsButton.Text = "Reset Jobs";
            this.DataPortalResetJobsButton.UseVisualStyleBackColor = false;
            this.DataPortalResetJobsButton.Click += new System.EventHandler(this.DataPortalResetJobsButton_Click);
            // 
            // UpstreamServiceStatusLabel
            // 
            this.UpstreamServiceStatusLabel.AutoSize = true;
            this.UpstreamServiceStatusLabel.BackColor = System.Drawing.Color.Salmon;
            this.UpstreamServiceStatusLabel.Location = new System.Drawing.Point(11, 454);
            this.UpstreamServiceStatusLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.UpstreamServiceStatusLabel.Name = "UpstreamServiceStatusLabel";
            this.UpstreamServiceStatusLabel.Size = new System.Drawing.Size(158, 13);
            this.UpstreamServiceStatusLabel.TabIndex = 73;
            this.UpstreamServiceStatusLabel.Text = "Upstream service is not running.";
            // 
            // DataPortalViewFailedJobsButton
            // 
            this.DataPortalViewFailedJobsButton.Location = new System.Drawing.Point(433, 411);
            this.DataPortalViewFailedJobsButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.DataPortalViewFailedJobsButton.Name = "DataPortalViewFailedJobsButton";
            this.DataPortalViewFailedJobsButton.Size = new System.Drawing.Size(113, 28);
            this.DataPortalViewFailedJobsButton.TabIndex = 78;
            this.DataPortalViewFailedJobsButton.Text = "View Failed Jobs";
            this.DataPortalViewFailedJobsButton.UseVisualStyleBackColor = true;
            this.DataPortalViewFailedJobsButton.Click += new System.EventHandler(this.DataPortalViewFailedJobsButton_Click);
            // 
            // DataPortalManualRunButton
            // 
            this.DataPortalManualRunButton.Location = new System.Drawing.Point(604, 490);
            this.DataPortalManualRunButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.DataPortalManualRunButton.Name = "DataPortalManualRunButton";
            this.DataPortalManualRunButton.Size = new System.Drawing.Size(88, 41);
            this.DataPortalManualRunButton.TabIndex = 2;
            this.DataPortalManualRunButton.Text = "Manual Run";
            this.DataPortalManualRunButton.UseVisualStyleBackColor = true;
            this.DataPortalManualRunButton.Visible = false;
            this.DataPortalManualRunButton.Click += new System.EventHandler(this.DataPortalManualRunButton_Click);
            // 
            // DataPortalGridView
            // 
            this.DataPortalGridView.AllowUserToAddRows = false;
            this.DataPortalGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataPortalGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column8,
            this.Column7,
            this.Column5,
            this.Column6});
            this.DataPortalGridView.Location = new System.Drawing.Point(15, 11);
            this.DataPortalGridView.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.DataPortalGridView.Name = "DataPortalGridView";
            this.DataPortalGridView.RowTemplate.Height = 24;
            this.DataPortalGridView.Size = new System.Drawing.Size(769, 388);
            this.DataPortalGridView.TabIndex = 76;
            // 
            // Column8
            // 
            this.Column8.HeaderText = "";
            this.Column8.Name = "Column8";
            this.Column8.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Column8.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Column8.Width = 50;
            // 
            // Column7
            // 
            this.Column7.HeaderText = "Sequence";
            this.Column7.Name = "Column7";
            this.Column7.Width = 80;
            // 
            // Column5
            // 
            this.Column5.HeaderText = "Filename";
            this.Column5.Name = "Column5";
            this.Column5.Width = 300;
            // 
            // Column6
            // 
            this.Column6.HeaderText = "File path";
            this.Column6.Name = "Column6";
            this.Column6.Width = 600;
            // 
            // DataPortalSaveChangesButton
            // 
            this.DataPortalSaveChangesButton.Location = new System.Drawing.Point(696, 490);
            this.DataPortalSaveChangesButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.DataPortalSaveChangesButton.Name = "DataPortalSaveChangesButton";
            this.DataPortalSaveChangesButton.Size = new System.Drawing.Size(88, 41);
            this.DataPortalSaveChangesButton.TabIndex = 0;
            this.DataPortalSaveChangesButton.Text = "&Save Changes";
            this.DataPortalSaveChangesButton.UseVisualStyleBackColor = true;
            this.DataPortalSaveChangesButton.Click += new System.EventHandler(this.DataPortalSaveChangesButton_Click);
            // 
            // Upstream
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(802, 540);
            this.Controls.Add(this.groupBox1);
            this.Name = "Upstream";
            this.Text = "Upstream";
            this.Load += new System.EventHandler(this.Upstream_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox15.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.QueryPathPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataPortalGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button DeleteJobButton;
        private System.Windows.Forms.GroupBox groupBox15;
        private System.Windows.Forms.PictureBox QueryPathPictureBox;
        private System.Windows.Forms.Button DataPortalResetJobsButton;
        private System.Windows.Forms.Button DataPortalViewFailedJobsButton;
        private System.Windows.Forms.DataGridView DataPortalGridView;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column8;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column7;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column5;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column6;
        private System.Windows.Forms.Button ManualMigratebyFileButton;
        private System.Windows.Forms.Button MigratebyFileButton;
        private System.Windows.Forms.Button MigrateDataButton;
        private System.Windows.Forms.Label UpstreamServiceStatusLabel;
        private System.Windows.Forms.Button DataPortalManualRunButton;
        private System.Windows.Forms.Button DataPortalSaveChangesButton;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        public System.Windows.Forms.Label DataSyncQueriesPathLabel;
    }
}
