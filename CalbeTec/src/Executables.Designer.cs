namespace CalbeTec
{
	partial class Executables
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Executables));
			this.groupBox16 = new System.Windows.Forms.GroupBox();
			this.ExecutableServiceStatus = new System.Windows.Forms.Label();
			this.ServiceStatusLabel = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox17 = new System.Windows.Forms.GroupBox();
			this.ExecutableFilePathLabel = new System.Windows.Forms.Label();
			this.ExecutablePictureBox = new System.Windows.Forms.PictureBox();
			this.ExecutableDeleteJobButton = new System.Windows.Forms.Button();
			this.ExecutableResetJobsButton = new System.Windows.Forms.Button();
			this.ExecutableViewFailedJobButton = new System.Windows.Forms.Button();
			this.ExecutableDatagridview = new System.Windows.Forms.DataGridView();
			this.Column9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.ExecutableManualRunButton = new System.Windows.Forms.Button();
			this.ExecutableSaveChangesButton = new System.Windows.Forms.Button();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.groupBox16.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox17.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ExecutablePictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ExecutableDatagridview)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox16
			// 
			this.groupBox16.Controls.Add(this.ExecutableServiceStatus);
			this.groupBox16.Controls.Add(this.ServiceStatusLabel);
			this.groupBox16.Controls.Add(this.groupBox1);
			this.groupBox16.Controls.Add(this.ExecutableManualRunButton);
			this.groupBox16.Controls.Add(this.ExecutableSaveChangesButton);
			this.groupBox16.Location = new System.Drawing.Point(2, 11);
			this.groupBox16.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.groupBox16.Name = "groupBox16";
			this.groupBox16.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.groupBox16.Size = new System.Drawing.Size(783, 427);
			this.groupBox16.TabIndex = 79;
			this.groupBox16.TabStop = false;
			// 
			// ExecutableServiceStatus
			// 
			this.ExecutableServiceStatus.AutoSize = true;
			this.ExecutableServiceStatus.Location = new System.Drawing.Point(4, 364);
			this.ExecutableServiceStatus.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.ExecutableServiceStatus.Name = "ExecutableServiceStatus";
			this.ExecutableServiceStatus.Size = new System.Drawing.Size(105, 13);
			this.ExecutableServiceStatus.TabIndex = 81;
			this.ExecutableServiceStatus.Text = "Service not installed.";
			// 
			// ServiceStatusLabel
			// 
			this.ServiceStatusLabel.AutoSize = true;
			this.ServiceStatusLabel.Location = new System.Drawing.Point(9, 542);
			this.ServiceStatusLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.ServiceStatusLabel.Name = "ServiceStatusLabel";
			this.ServiceStatusLabel.Size = new System.Drawing.Size(16, 13);
			this.ServiceStatusLabel.TabIndex = 80;
			this.ServiceStatusLabel.Text = "...";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.groupBox17);
			this.groupBox1.Controls.Add(this.ExecutableDeleteJobButton);
			this.groupBox1.Controls.Add(this.ExecutableResetJobsButton);
			this.groupBox1.Controls.Add(this.ExecutableViewFailedJobButton);
			this.groupBox1.Controls.Add(this.ExecutableDatagridview);
			this.groupBox1.Location = new System.Drawing.Point(4, 29);
			this.groupBox1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.groupBox1.Size = new System.Drawing.Size(775, 320);
			this.groupBox1.TabIndex = 79;
			this.groupBox1.TabStop = false;
			// 
			// groupBox17
			// 
			this.groupBox17.Controls.Add(this.ExecutableFilePathLabel);
			this.groupBox17.Controls.Add(this.ExecutablePictureBox);
			this.groupBox17.Location = new System.Drawing.Point(8, 261);
			this.groupBox17.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.groupBox17.Name = "groupBox17";
			this.groupBox17.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.groupBox17.Size = new System.Drawing.Size(425, 51);
			this.groupBox17.TabIndex = 82;
			this.groupBox17.TabStop = false;
			this.groupBox17.Text = "File path";
			// 
			// ExecutableFilePathLabel
			// 
			this.ExecutableFilePathLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ExecutableFilePathLabel.Location = new System.Drawing.Point(4, 18);
			this.ExecutableFilePathLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.ExecutableFilePathLabel.Name = "ExecutableFilePathLabel";
			this.ExecutableFilePathLabel.Size = new System.Drawing.Size(388, 19);
			this.ExecutableFilePathLabel.TabIndex = 73;
			// 
			// ExecutablePictureBox
			// 
			this.ExecutablePictureBox.Image = ((System.Drawing.Image)(resources.GetObject("ExecutablePictureBox.Image")));
			this.ExecutablePictureBox.Location = new System.Drawing.Point(397, 16);
			this.ExecutablePictureBox.Name = "ExecutablePictureBox";
			this.ExecutablePictureBox.Size = new System.Drawing.Size(17, 20);
			this.ExecutablePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.ExecutablePictureBox.TabIndex = 74;
			this.ExecutablePictureBox.TabStop = false;
			this.ExecutablePictureBox.Click += new System.EventHandler(this.ExecutablePictureBox_Click);
			// 
			// ExecutableDeleteJobButton
			// 
			this.ExecutableDeleteJobButton.Location = new System.Drawing.Point(556, 274);
			this.ExecutableDeleteJobButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.ExecutableDeleteJobButton.Name = "ExecutableDeleteJobButton";
			this.ExecutableDeleteJobButton.Size = new System.Drawing.Size(113, 28);
			this.ExecutableDeleteJobButton.TabIndex = 81;
			this.ExecutableDeleteJobButton.Text = "&Delete";
			this.ExecutableDeleteJobButton.UseVisualStyleBackColor = true;
			this.ExecutableDeleteJobButton.Click += new System.EventHandler(this.ExecutableDeleteJobButton_Click);
			// 
			// ExecutableResetJobsButton
			// 
			this.ExecutableResetJobsButton.BackColor = System.Drawing.Color.Red;
			this.ExecutableResetJobsButton.ForeColor = System.Drawing.SystemColors.ButtonFace;
			this.ExecutableResetJobsButton.Location = new System.Drawing.Point(676, 274);
			this.ExecutableResetJobsButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.ExecutableResetJobsButton.Name = "ExecutableResetJobsButton";
			this.ExecutableResetJobsButton.Size = new System.Drawing.Size(99, 28);
			this.ExecutableResetJobsButton.TabIndex = 79;
			this.ExecutableResetJobsButton.Text = "Reset Jobs";
			this.ExecutableResetJobsButton.UseVisualStyleBackColor = false;
			this.ExecutableResetJobsButton.Click += new System.EventHandler(this.ExecutableResetJobsButton_Click);
			// 
			// ExecutableViewFailedJobButton
			// 
			this.ExecutableViewFailedJobButton.Location = new System.Drawing.Point(438, 274);
			this.ExecutableViewFailedJobButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.ExecutableViewFailedJobButton.Name = "ExecutableViewFailedJobButton";
			this.ExecutableViewFailedJobButton.Size = new System.Drawing.Size(113, 28);
			this.ExecutableViewFailedJobButton.TabIndex = 80;
			this.ExecutableViewFailedJobButton.Text = "View Failed Jobs";
			this.ExecutableViewFailedJobButton.UseVisualStyleBackColor = true;
			this.ExecutableViewFailedJobButton.Click += new System.EventHandler(this.ExecutableViewFailedJobButton_Click);
			// 
			// ExecutableDatagridview
			// 
			this.ExecutableDatagridview.AllowUserToAddRows = false;
			this.ExecutableDatagridview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.ExecutableDatagridview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.ExecutableDatagridview.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.Column9,
			this.Column10});
			this.ExecutableDatagridview.Location = new System.Drawing.Point(8, 16);
			this.ExecutableDatagridview.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.ExecutableDatagridview.Name = "ExecutableDatagridview";
			this.ExecutableDatagridview.RowTemplate.Height = 24;
			this.ExecutableDatagridview.Size = new System.Drawing.Size(754, 239);
			this.ExecutableDatagridview.TabIndex = 75;
			// 
			// Column9
			// 
			this.Column9.HeaderText = "Filename";
			this.Column9.Name = "Column9";
			this.Column9.Width = 500;
			// 
			// Column10
			// 
			this.Column10.HeaderText = "Next Run";
			this.Column10.Name = "Column10";
			this.Column10.Width = 200;
			// 
			// ExecutableManualRunButton
			// 
			this.ExecutableManualRunButton.Location = new System.Drawing.Point(548, 364);
			this.ExecutableManualRunButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.ExecutableManualRunButton.Name = "ExecutableManualRunButton";
			this.ExecutableManualRunButton.Size = new System.Drawing.Size(114, 41);
			this.ExecutableManualRunButton.TabIndex = 76;
			this.ExecutableManualRunButton.Text = "Manual Run";
			this.ExecutableManualRunButton.UseVisualStyleBackColor = true;
			this.ExecutableManualRunButton.Click += new System.EventHandler(this.ExecutableManualRunButton_Click);
			// 
			// ExecutableSaveChangesButton
			// 
			this.ExecutableSaveChangesButton.Location = new System.Drawing.Point(664, 364);
			this.ExecutableSaveChangesButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
			this.ExecutableSaveChangesButton.Name = "ExecutableSaveChangesButton";
			this.ExecutableSaveChangesButton.Size = new System.Drawing.Size(114, 41);
			this.ExecutableSaveChangesButton.TabIndex = 75;
			this.ExecutableSaveChangesButton.Text = "&Save Changes";
			this.ExecutableSaveChangesButton.UseVisualStyleBackColor = true;
			this.ExecutableSaveChangesButton.Click += new System.EventHandler(this.ExecutableSaveChangesButton_Click);
			// 
			// Executables
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(790, 444);
			this.Controls.Add(this.groupBox16);
			this.Name = "Executables";
			this.Text = "Executables";
			this.Load += new System.EventHandler(this.Executables_Load);
			this.groupBox16.ResumeLayout(false);
			this.groupBox16.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox17.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ExecutablePictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ExecutableDatagridview)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox groupBox16;
		private System.Windows.Forms.Button ExecutableManualRunButton;
		private System.Windows.Forms.Button ExecutableSaveChangesButton;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox17;
		private System.Windows.Forms.Label ExecutableFilePathLabel;
		private System.Windows.Forms.PictureBox ExecutablePictureBox;
		private System.Windows.Forms.Button ExecutableDeleteJobButton;
		private System.Windows.Forms.Button ExecutableResetJobsButton;
		private System.Windows.Forms.Button ExecutableViewFailedJobButton;
		private System.Windows.Forms.DataGridView ExecutableDatagridview;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column9;
		private System.Windows.Forms.DataGridViewTextBoxColumn Column10;
		private System.Windows.Forms.Label ServiceStatusLabel;
		private System.Windows.Forms.Label ExecutableServiceStatus;
	}
}
