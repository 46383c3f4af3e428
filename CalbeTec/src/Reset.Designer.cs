namespace CalbeTec
{
    partial class Reset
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Reset));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.CustomerResetManualRunButton = new System.Windows.Forms.Button();
            this.ResetServiceStatusLabel = new System.Windows.Forms.Label();
            this.CustomerResetSaveChangesButton = new System.Windows.Forms.Button();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.ResetPictureBox = new System.Windows.Forms.PictureBox();
            this.CustomerResetSourceLabel = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.ViewResetFailedJobsButton = new System.Windows.Forms.Button();
            this.CustomerResetJobsButton = new System.Windows.Forms.Button();
            this.CustomerResetReloadListButton = new System.Windows.Forms.Button();
            this.CustomerResetDatagridview = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.groupBox1.SuspendLayout();
            this.groupBox7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ResetPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerResetDatagridview)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.CustomerResetManualRunButton);
            this.groupBox1.Controls.Add(this.ResetServiceStatusLabel);
            this.groupBox1.Controls.Add(this.CustomerResetSaveChangesButton);
            this.groupBox1.Controls.Add(this.groupBox7);
            this.groupBox1.Controls.Add(this.ViewResetFailedJobsButton);
            this.groupBox1.Controls.Add(this.CustomerResetJobsButton);
            this.groupBox1.Controls.Add(this.CustomerResetReloadListButton);
            this.groupBox1.Controls.Add(this.CustomerResetDatagridview);
            this.groupBox1.Location = new System.Drawing.Point(5, 0);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox1.Size = new System.Drawing.Size(1056, 722);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // CustomerResetManualRunButton
            // 
            this.CustomerResetManualRunButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CustomerResetManualRunButton.Location = new System.Drawing.Point(740, 407);
            this.CustomerResetManualRunButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.CustomerResetManualRunButton.Name = "CustomerResetManualRunButton";
            this.CustomerResetManualRunButton.Size = new System.Drawing.Size(152, 60);
            this.CustomerResetManualRunButton.TabIndex = 2;
            this.CustomerResetManualRunButton.Text = "&Manual Run";
            this.CustomerResetManualRunButton.UseVisualStyleBackColor = true;
            this.CustomerResetManualRunButton.Click += new System.EventHandler(this.CustomerResetManualRunButton_Click);
            // 
            // ResetServiceStatusLabel
            // 
            this.ResetServiceStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ResetServiceStatusLabel.AutoSize = true;
            this.ResetServiceStatusLabel.BackColor = System.Drawing.Color.Salmon;
            this.ResetServiceStatusLabel.Location = new System.Drawing.Point(13, 345);
            this.ResetServiceStatusLabel.Name = "ResetServiceStatusLabel";
            this.ResetServiceStatusLabel.Size = new System.Drawing.Size(188, 17);
            this.ResetServiceStatusLabel.TabIndex = 75;
            this.ResetServiceStatusLabel.Text = "Reset service is not running.";
            // 
            // CustomerResetSaveChangesButton
            // 
            this.CustomerResetSaveChangesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CustomerResetSaveChangesButton.Location = new System.Drawing.Point(897, 407);
            this.CustomerResetSaveChangesButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.CustomerResetSaveChangesButton.Name = "CustomerResetSaveChangesButton";
            this.CustomerResetSaveChangesButton.Size = new System.Drawing.Size(152, 60);
            this.CustomerResetSaveChangesButton.TabIndex = 0;
            this.CustomerResetSaveChangesButton.Text = "&Save Changes";
            this.CustomerResetSaveChangesButton.UseVisualStyleBackColor = true;
            this.CustomerResetSaveChangesButton.Click += new System.EventHandler(this.CustomerResetSaveChangesButton_Click);
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.ResetPictureBox);
            this.groupBox7.Controls.Add(this.CustomerResetSourceLabel);
            this.groupBox7.Controls.Add(this.label8);
            this.groupBox7.Location = new System.Drawing.Point(16, 15);
            this.groupBox7.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.groupBox7.Size = new System.Drawing.Size(1043, 85);
            this.groupBox7.TabIndex = 56;
            this.groupBox7.TabStop = false;
            // 
            // ResetPictureBox
            // 
            this.ResetPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("ResetPictureBox.Image")));
            this.ResetPictureBox.Location = new System.Drawing.Point(545, 49);
            this.ResetPictureBox.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ResetPictureBox.Name = "ResetPictureBox";
            this.ResetPictureBox.Size = new System.Drawing.Size(27, 26);
            this.ResetPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.ResetPictureBox.TabIndex = 43;
            this.ResetPictureBox.TabStop = false;
            this.ResetPictureBox.Click += new System.EventHandler(this.ResetPictureBox_Click);
            // 
            // CustomerResetSourceLabel
            // 
            this.CustomerResetSourceLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.CustomerResetSourceLabel.Location = new System.Drawing.Point(11, 49);
            this.CustomerResetSourceLabel.Name = "CustomerResetSourceLabel";
            this.CustomerResetSourceLabel.Size = new System.Drawing.Size(527, 25);
            this.CustomerResetSourceLabel.TabIndex = 39;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(8, 20);
            this.label8.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(208, 17);
            this.label8.TabIndex = 38;
            this.label8.Text = "Local path repository of queries";
            // 
            // ViewResetFailedJobsButton
            // 
            this.ViewResetFailedJobsButton.Location = new System.Drawing.Point(583, 345);
            this.ViewResetFailedJobsButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ViewResetFailedJobsButton.Name = "ViewResetFailedJobsButton";
            this.ViewResetFailedJobsButton.Size = new System.Drawing.Size(151, 34);
            this.ViewResetFailedJobsButton.TabIndex = 60;
            this.ViewResetFailedJobsButton.Text = "View Failed Jobs";
            this.ViewResetFailedJobsButton.UseVisualStyleBackColor = true;
            this.ViewResetFailedJobsButton.Click += new System.EventHandler(this.ViewResetFailedJobsButton_Click);
            // 
            // CustomerResetJobsButton
            // 
            this.CustomerResetJobsButton.BackColor = System.Drawing.Color.Red;
            this.CustomerResetJobsButton.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.CustomerResetJobsButton.Location = new System.Drawing.Point(740, 345);
            this.CustomerResetJobsButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.CustomerResetJobsButton.Name = "CustomerResetJobsButton";
            this.CustomerResetJobsButton.Size = new System.Drawing.Size(151, 34);
            this.CustomerResetJobsButton.TabIndex = 59;
            this.CustomerResetJobsButton.Text = "Reset Jobs";
            this.CustomerResetJobsButton.UseVisualStyleBackColor = false;
            this.CustomerResetJobsButton.Click += new System.EventHandler(this.CustomerResetJobsButton_Click);
            // 
            // CustomerResetReloadListButton
            // 
            this.CustomerResetReloadListButton.Location = new System.Drawing.Point(897, 345);
            this.CustomerResetReloadListButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.CustomerResetReloadListButton.Name = "CustomerResetReloadListButton";
            this.CustomerResetReloadListButton.Size = new System.Drawing.Size(151, 34);
            this.CustomerResetReloadListButton.TabIndex = 58;
            this.CustomerResetReloadListButton.Text = "Reload List";
            this.CustomerResetReloadListButton.UseVisualStyleBackColor = true;
            this.CustomerResetReloadListButton.Click += new System.EventHandler(this.CustomerResetReloadListButton_Click);
            // 
            // CustomerResetDatagridview
            // 
            this.CustomerResetDatagridview.AllowUserToAddRows = false;
            this.CustomerResetDatagridview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.CustomerResetDatagridview.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn3});
            this.CustomerResetDatagridview.Location = new System.Drawing.Point(16, 118);
            this.CustomerResetDatagridview.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.CustomerResetDatagridview.Name = "CustomerResetDatagridview";
            this.CustomerResetDatagridview.RowTemplate.Height = 24;
            this.CustomerResetDatagridview.Size = new System.Drawing.Size(1033, 210);
            this.CustomerResetDatagridview.TabIndex = 57;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Filename";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 300;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Next Run Date";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Width = 200;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.HeaderText = "Path";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Width = 500;
            // 
            // Reset
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1060, 480);
            this.Controls.Add(this.groupBox1);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "Reset";
            this.Text = "Reset";
            this.Load += new System.EventHandler(this.Reset_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ResetPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CustomerResetDatagridview)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.Label CustomerResetSourceLabel;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button ViewResetFailedJobsButton;
        private System.Windows.Forms.Button CustomerResetJobsButton;
        private System.Windows.Forms.Button CustomerResetReloadListButton;
        private System.Windows.Forms.DataGridView CustomerResetDatagridview;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.Button CustomerResetManualRunButton;
        private System.Windows.Forms.Button CustomerResetSaveChangesButton;
        private System.Windows.Forms.PictureBox ResetPictureBox;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Label ResetServiceStatusLabel;
    }
}
