namespace CalbeTec.Others
{
    partial class DBSchema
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DBSchema));
            this.groupBox16 = new System.Windows.Forms.GroupBox();
            this.ServiceStatusLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox17 = new System.Windows.Forms.GroupBox();
            this.SchemaFilePathLabel = new System.Windows.Forms.Label();
            this.SchemaDatagridview = new System.Windows.Forms.DataGridView();
            this.SchemaManualRunButton = new System.Windows.Forms.Button();
            this.SchemaSaveChangesButton = new System.Windows.Forms.Button();
            this.SchemaPictureBox = new System.Windows.Forms.PictureBox();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.Column9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SiteDbName = new System.Windows.Forms.TextBox();
            this.TerminalDbName = new System.Windows.Forms.TextBox();
            this.groupBox16.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox17.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SchemaDatagridview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SchemaPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox16
            // 
            this.groupBox16.Controls.Add(this.TerminalDbName);
            this.groupBox16.Controls.Add(this.SiteDbName);
            this.groupBox16.Controls.Add(this.label2);
            this.groupBox16.Controls.Add(this.label1);
            this.groupBox16.Controls.Add(this.ServiceStatusLabel);
            this.groupBox16.Controls.Add(this.groupBox1);
            this.groupBox16.Controls.Add(this.SchemaManualRunButton);
            this.groupBox16.Controls.Add(this.SchemaSaveChangesButton);
            this.groupBox16.Location = new System.Drawing.Point(6, 11);
            this.groupBox16.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox16.Name = "groupBox16";
            this.groupBox16.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox16.Size = new System.Drawing.Size(783, 554);
            this.groupBox16.TabIndex = 80;
            this.groupBox16.TabStop = false;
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
            this.groupBox1.Controls.Add(this.SchemaDatagridview);
            this.groupBox1.Location = new System.Drawing.Point(4, 29);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(775, 320);
            this.groupBox1.TabIndex = 79;
            this.groupBox1.TabStop = false;
            // 
            // groupBox17
            // 
            this.groupBox17.Controls.Add(this.SchemaFilePathLabel);
            this.groupBox17.Controls.Add(this.SchemaPictureBox);
            this.groupBox17.Location = new System.Drawing.Point(8, 261);
            this.groupBox17.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox17.Name = "groupBox17";
            this.groupBox17.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox17.Size = new System.Drawing.Size(425, 51);
            this.groupBox17.TabIndex = 82;
            this.groupBox17.TabStop = false;
            this.groupBox17.Text = "File path";
            // 
            // SchemaFilePathLabel
            // 
            this.SchemaFilePathLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SchemaFilePathLabel.Location = new System.Drawing.Point(4, 18);
            this.SchemaFilePathLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.SchemaFilePathLabel.Name = "SchemaFilePathLabel";
            this.SchemaFilePathLabel.Size = new System.Drawing.Size(388, 19);
            this.SchemaFilePathLabel.TabIndex = 73;
            // 
            // SchemaDatagridview
            // 
            this.SchemaDatagridview.AllowUserToAddRows = false;
            this.SchemaDatagridview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SchemaDatagridview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.SchemaDatagridview.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column9,
            this.Column10});
            this.SchemaDatagridview.Location = new System.Drawing.Point(8, 16);
            this.SchemaDatagridview.Margin = new System.Windows.Forms.Padding(2);
            this.SchemaDatagridview.Name = "SchemaDatagridview";
            this.SchemaDatagridview.RowTemplate.Height = 24;
            this.SchemaDatagridview.Size = new System.Drawing.Size(754, 239);
            this.SchemaDatagridview.TabIndex = 75;
            // 
            // SchemaManualRunButton
            // 
            this.SchemaManualRunButton.Location = new System.Drawing.Point(549, 496);
            this.SchemaManualRunButton.Margin = new System.Windows.Forms.Padding(2);
            this.SchemaManualRunButton.Name = "SchemaManualRunButton";
            this.SchemaManualRunButton.Size = new System.Drawing.Size(114, 41);
            this.SchemaManualRunButton.TabIndex = 76;
            this.SchemaManualRunButton.Text = "Manual Run";
            this.SchemaManualRunButton.UseVisualStyleBackColor = true;
            this.SchemaManualRunButton.Click += new System.EventHandler(this.SchemaManualRunButton_Click);
            // 
            // SchemaSaveChangesButton
            // 
            this.SchemaSaveChangesButton.Location = new System.Drawing.Point(665, 496);
            this.SchemaSaveChangesButton.Margin = new System.Windows.Forms.Padding(2);
            this.SchemaSaveChangesButton.Name = "SchemaSaveChangesButton";
            this.SchemaSaveChangesButton.Size = new System.Drawing.Size(114, 41);
            this.SchemaSaveChangesButton.TabIndex = 75;
            this.SchemaSaveChangesButton.Text = "&Save Changes";
            this.SchemaSaveChangesButton.UseVisualStyleBackColor = true;
            this.SchemaSaveChangesButton.Click += new System.EventHandler(this.SchemaSaveChangesButton_Click);
            // 
            // SchemaPictureBox
            // 
            this.SchemaPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("SchemaPictureBox.Image")));
            this.SchemaPictureBox.Location = new System.Drawing.Point(397, 16);
            this.SchemaPictureBox.Name = "SchemaPictureBox";
            this.SchemaPictureBox.Size = new System.Drawing.Size(17, 20);
            this.SchemaPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.SchemaPictureBox.TabIndex = 74;
            this.SchemaPictureBox.TabStop = false;
            this.SchemaPictureBox.Click += new System.EventHandler(this.SchemaPictureBox_Click);
            // 
            // Column9
            // 
            this.Column9.HeaderText = "Filename";
            this.Column9.Name = "Column9";
            this.Column9.Width = 200;
            // 
            // Column10
            // 
            this.Column10.HeaderText = "Path";
            this.Column10.Name = "Column10";
            this.Column10.Width = 600;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 378);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(133, 13);
            this.label1.TabIndex = 81;
            this.label1.Text = "Enter Site Local Db Name:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 425);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(126, 13);
            this.label2.TabIndex = 82;
            this.label2.Text = "Enter Terminal Db Name:";
            // 
            // SiteDbName
            // 
            this.SiteDbName.Location = new System.Drawing.Point(141, 378);
            this.SiteDbName.Name = "SiteDbName";
            this.SiteDbName.Size = new System.Drawing.Size(263, 20);
            this.SiteDbName.TabIndex = 83;
            // 
            // TerminalDbName
            // 
            this.TerminalDbName.Location = new System.Drawing.Point(141, 425);
            this.TerminalDbName.Name = "TerminalDbName";
            this.TerminalDbName.Size = new System.Drawing.Size(263, 20);
            this.TerminalDbName.TabIndex = 84;
            // 
            // DBSchema
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 576);
            this.Controls.Add(this.groupBox16);
            this.Name = "DBSchema";
            this.Text = "DBSchema";
            this.Load += new System.EventHandler(this.DBSchema_Load);
            this.groupBox16.ResumeLayout(false);
            this.groupBox16.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox17.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SchemaDatagridview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SchemaPictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox16;
        private System.Windows.Forms.Label ServiceStatusLabel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox17;
        private System.Windows.Forms.Label SchemaFilePathLabel;
        private System.Windows.Forms.PictureBox SchemaPictureBox;
        private System.Windows.Forms.DataGridView SchemaDatagridview;
        private System.Windows.Forms.Button SchemaManualRunButton;
        private System.Windows.Forms.Button SchemaSaveChangesButton;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column9;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column10;
        private System.Windows.Forms.TextBox TerminalDbName;
        private System.Windows.Forms.TextBox SiteDbName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
    }
}
