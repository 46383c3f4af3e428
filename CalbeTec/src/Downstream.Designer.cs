namespace CalbeTec
{
    partial class Downstream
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ExecuteManualRunButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ApiKeyTextbox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.TestApiButton = new System.Windows.Forms.Button();
            this.BaseUriTextbox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.DownstreamSaveChangesButton = new System.Windows.Forms.Button();
            this.DownStreamStatusLabel = new System.Windows.Forms.Label();
            this.ManualRunDownstreamButton = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.DownstreamQueryPathPictureBox = new System.Windows.Forms.PictureBox();
            this.DownstreamDeleteButton = new System.Windows.Forms.Button();
            this.DownstreamResetButton = new System.Windows.Forms.Button();
            this.DownstreamViewFailedJobs = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ExecuteManualRunButton);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.DownstreamSaveChangesButton);
            this.groupBox1.Controls.Add(this.DownStreamStatusLabel);
            this.groupBox1.Controls.Add(this.ManualRunDownstreamButton);
            this.groupBox1.Controls.Add(this.DownstreamQueryPathPictureBox);
            this.groupBox1.Controls.Add(this.DownstreamDeleteButton);
            this.groupBox1.Controls.Add(this.DownstreamResetButton);
            this.groupBox1.Controls.Add(this.DownstreamViewFailedJobs);
            this.groupBox1.Location = new System.Drawing.Point(4, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(779, 588);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // ExecuteManualRunButton
            // 
            this.ExecuteManualRunButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ExecuteManualRunButton.Location = new System.Drawing.Point(422, 472);
            this.ExecuteManualRunButton.Margin = new System.Windows.Forms.Padding(2);
            this.ExecuteManualRunButton.Name = "ExecuteManualRunButton";
            this.ExecuteManualRunButton.Size = new System.Drawing.Size(113, 41);
            this.ExecuteManualRunButton.TabIndex = 91;
            this.ExecuteManualRunButton.Text = "Manual Run";
            this.ExecuteManualRunButton.UseVisualStyleBackColor = true;
            this.ExecuteManualRunButton.Click += new System.EventHandler(this.ExecuteManualRunButton_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.ApiKeyTextbox);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.TestApiButton);
            this.groupBox2.Controls.Add(this.BaseUriTextbox);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(5, 18);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox2.Size = new System.Drawing.Size(401, 138);
            this.groupBox2.TabIndex = 90;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "API Endpoint";
            // 
            // ApiKeyTextbox
            // 
            this.ApiKeyTextbox.Location = new System.Drawing.Point(68, 60);
            this.ApiKeyTextbox.Name = "ApiKeyTextbox";
            this.ApiKeyTextbox.Size = new System.Drawing.Size(322, 20);
            this.ApiKeyTextbox.TabIndex = 52;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 61);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(45, 13);
            this.label2.TabIndex = 53;
            this.label2.Text = "API Key";
            // 
            // TestApiButton
            // 
            this.TestApiButton.Location = new System.Drawing.Point(274, 98);
            this.TestApiButton.Margin = new System.Windows.Forms.Padding(2);
            this.TestApiButton.Name = "TestApiButton";
            this.TestApiButton.Size = new System.Drawing.Size(113, 28);
            this.TestApiButton.TabIndex = 51;
            this.TestApiButton.Text = "&Test";
            this.TestApiButton.UseVisualStyleBackColor = true;
            this.TestApiButton.Click += new System.EventHandler(this.TestApiButton_Click);
            // 
            // BaseUriTextbox
            // 
            this.BaseUriTextbox.Location = new System.Drawing.Point(67, 33);
            this.BaseUriTextbox.Name = "BaseUriTextbox";
            this.BaseUriTextbox.Size = new System.Drawing.Size(322, 20);
            this.BaseUriTextbox.TabIndex = 31;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 34);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 13);
            this.label1.TabIndex = 32;
            this.label1.Text = "Base Uri:";
            // 
            // DownstreamSaveChangesButton
            // 
            this.DownstreamSaveChangesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DownstreamSaveChangesButton.Location = new System.Drawing.Point(659, 471);
            this.DownstreamSaveChangesButton.Margin = new System.Windows.Forms.Padding(2);
            this.DownstreamSaveChangesButton.Name = "DownstreamSaveChangesButton";
            this.DownstreamSaveChangesButton.Size = new System.Drawing.Size(113, 41);
            this.DownstreamSaveChangesButton.TabIndex = 87;
            this.DownstreamSaveChangesButton.Text = "&Save Changes";
            this.DownstreamSaveChangesButton.UseVisualStyleBackColor = true;
            this.DownstreamSaveChangesButton.Click += new System.EventHandler(this.DownstreamSaveChangesButton_Click);
            // 
            // DownStreamStatusLabel
            // 
            this.DownStreamStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DownStreamStatusLabel.AutoSize = true;
            this.DownStreamStatusLabel.BackColor = System.Drawing.Color.Salmon;
            this.DownStreamStatusLabel.Location = new System.Drawing.Point(11, 471);
            this.DownStreamStatusLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.DownStreamStatusLabel.Name = "DownStreamStatusLabel";
            this.DownStreamStatusLabel.Size = new System.Drawing.Size(169, 13);
            this.DownStreamStatusLabel.TabIndex = 82;
            this.DownStreamStatusLabel.Text = "Downstream service is not running";
            // 
            // ManualRunDownstreamButton
            // 
            this.ManualRunDownstreamButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ManualRunDownstreamButton.Location = new System.Drawing.Point(539, 471);
            this.ManualRunDownstreamButton.Margin = new System.Windows.Forms.Padding(2);
            this.ManualRunDownstreamButton.Name = "ManualRunDownstreamButton";
            this.ManualRunDownstreamButton.Size = new System.Drawing.Size(113, 41);
            this.ManualRunDownstreamButton.TabIndex = 80;
            this.ManualRunDownstreamButton.Text = "Try Fetching Data";
            this.ManualRunDownstreamButton.UseVisualStyleBackColor = true;
            this.ManualRunDownstreamButton.Click += new System.EventHandler(this.ManualRunDownstreamButton_Click);
            // 
            // DownstreamQueryPathPictureBox
            // 
            this.DownstreamQueryPathPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DownstreamQueryPathPictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.DownstreamQueryPathPictureBox.Location = new System.Drawing.Point(5, 170);
            this.DownstreamQueryPathPictureBox.Name = "DownstreamQueryPathPictureBox";
            this.DownstreamQueryPathPictureBox.Size = new System.Drawing.Size(32, 32);
            this.DownstreamQueryPathPictureBox.Click += new System.EventHandler(this.DownstreamQueryPathPictureBox_Click);
            // 
            // DownstreamDeleteButton
            // 
            this.DownstreamDeleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DownstreamDeleteButton.Location = new System.Drawing.Point(422, 426);
            this.DownstreamDeleteButton.Name = "DownstreamDeleteButton";
            this.DownstreamDeleteButton.Size = new System.Drawing.Size(113, 41);
            this.DownstreamDeleteButton.Text = "Delete";
            this.DownstreamDeleteButton.Click += new System.EventHandler(this.DownstreamDeleteButton_Click);
            // 
            // DownstreamResetButton
            // 
            this.DownstreamResetButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DownstreamResetButton.Location = new System.Drawing.Point(539, 426);
            this.DownstreamResetButton.Name = "DownstreamResetButton";
            this.DownstreamResetButton.Size = new System.Drawing.Size(113, 41);
            this.DownstreamResetButton.Text = "Reset Jobs";
            this.DownstreamResetButton.Click += new System.EventHandler(this.DownstreamResetButton_Click);
            // 
            // DownstreamViewFailedJobs
            // 
            this.DownstreamViewFailedJobs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DownstreamViewFailedJobs.Location = new System.Drawing.Point(659, 426);
            this.DownstreamViewFailedJobs.Name = "DownstreamViewFailedJobs";
            this.DownstreamViewFailedJobs.Size = new System.Drawing.Size(113, 41);
            this.DownstreamViewFailedJobs.Text = "View Failed Jobs";
            this.DownstreamViewFailedJobs.Click += new System.EventHandler(this.DownstreamViewFailedJobs_Click);
            // 
            // Downstream
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(785, 522);
            this.Controls.Add(this.groupBox1);
            this.Name = "Downstream";
            this.Text = "Down Stream";
            this.Load += new System.EventHandler(this.Downstream_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button DownstreamSaveChangesButton;
        private System.Windows.Forms.Label DownStreamStatusLabel;
        private System.Windows.Forms.Button ManualRunDownstreamButton;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button TestApiButton;
        private System.Windows.Forms.TextBox BaseUriTextbox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox ApiKeyTextbox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button ExecuteManualRunButton;
        private System.Windows.Forms.PictureBox DownstreamQueryPathPictureBox;
        private System.Windows.Forms.Button DownstreamDeleteButton;
        private System.Windows.Forms.Button DownstreamResetButton;
        private System.Windows.Forms.Button DownstreamViewFailedJobs;
    }
}
