namespace CalbeTec
{
    partial class OnlineOrdering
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OnlineOrdering));
            this.panel19 = new System.Windows.Forms.Panel();
            this.PCSPathPictureBox = new System.Windows.Forms.PictureBox();
            this.OnlineOrderServiceStatusLabel = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.WinServiceStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.txtPCSPath = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.ManualOrder = new System.Windows.Forms.Button();
            this.btnOnlineOrderSaving = new System.Windows.Forms.Button();
            this.txtPosCloudSyncApi = new System.Windows.Forms.TextBox();
            this.txtEcommerceApi = new System.Windows.Forms.TextBox();
            this.label40 = new System.Windows.Forms.Label();
            this.label39 = new System.Windows.Forms.Label();
            this.panel19.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PCSPathPictureBox)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel19
            // 
            this.panel19.Controls.Add(this.PCSPathPictureBox);
            this.panel19.Controls.Add(this.OnlineOrderServiceStatusLabel);
            this.panel19.Controls.Add(this.statusStrip1);
            this.panel19.Controls.Add(this.txtPCSPath);
            this.panel19.Controls.Add(this.label18);
            this.panel19.Controls.Add(this.ManualOrder);
            this.panel19.Controls.Add(this.btnOnlineOrderSaving);
            this.panel19.Controls.Add(this.txtPosCloudSyncApi);
            this.panel19.Controls.Add(this.txtEcommerceApi);
            this.panel19.Controls.Add(this.label40);
            this.panel19.Controls.Add(this.label39);
            this.panel19.Location = new System.Drawing.Point(-2, 12);
            this.panel19.Name = "panel19";
            this.panel19.Size = new System.Drawing.Size(790, 313);
            this.panel19.TabIndex = 47;
            // 
            // PCSPathPictureBox
            // 
            this.PCSPathPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("PCSPathPictureBox.Image")));
            this.PCSPathPictureBox.Location = new System.Drawing.Point(646, 106);
            this.PCSPathPictureBox.Name = "PCSPathPictureBox";
            this.PCSPathPictureBox.Size = new System.Drawing.Size(17, 20);
            this.PCSPathPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PCSPathPictureBox.TabIndex = 82;
            this.PCSPathPictureBox.TabStop = false;
            this.PCSPathPictureBox.Click += new System.EventHandler(this.PCSPathPictureBox_Click);
            // 
            // OnlineOrderServiceStatusLabel
            // 
            this.OnlineOrderServiceStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.OnlineOrderServiceStatusLabel.BackColor = System.Drawing.Color.Salmon;
            this.OnlineOrderServiceStatusLabel.Location = new System.Drawing.Point(13, 262);
            this.OnlineOrderServiceStatusLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.OnlineOrderServiceStatusLabel.Name = "OnlineOrderServiceStatusLabel";
            this.OnlineOrderServiceStatusLabel.Size = new System.Drawing.Size(229, 18);
            this.OnlineOrderServiceStatusLabel.TabIndex = 81;
            this.OnlineOrderServiceStatusLabel.Text = "Online Order service is not running.";
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.WinServiceStatusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 291);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 10, 0);
            this.statusStrip1.Size = new System.Drawing.Size(790, 22);
            this.statusStrip1.TabIndex = 80;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // WinServiceStatusLabel
            // 
            this.WinServiceStatusLabel.Name = "WinServiceStatusLabel";
            this.WinServiceStatusLabel.Size = new System.Drawing.Size(0, 17);
            // 
            // txtPCSPath
            // 
            this.txtPCSPath.Location = new System.Drawing.Point(235, 106);
            this.txtPCSPath.Name = "txtPCSPath";
            this.txtPCSPath.Size = new System.Drawing.Size(405, 20);
            this.txtPCSPath.TabIndex = 52;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(60, 106);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(86, 13);
            this.label18.TabIndex = 51;
            this.label18.Text = "CloudSync Path:";
            // 
            // ManualOrder
            // 
            this.ManualOrder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ManualOrder.Location = new System.Drawing.Point(555, 248);
            this.ManualOrder.Margin = new System.Windows.Forms.Padding(2);
            this.ManualOrder.Name = "ManualOrder";
            this.ManualOrder.Size = new System.Drawing.Size(114, 41);
            this.ManualOrder.TabIndex = 50;
            this.ManualOrder.Text = "Manual Run";
            this.ManualOrder.UseVisualStyleBackColor = true;
            this.ManualOrder.Click += new System.EventHandler(this.ManualOrder_Click);
            // 
            // btnOnlineOrderSaving
            // 
            this.btnOnlineOrderSaving.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOnlineOrderSaving.Location = new System.Drawing.Point(674, 248);
            this.btnOnlineOrderSaving.Margin = new System.Windows.Forms.Padding(2);
            this.btnOnlineOrderSaving.Name = "btnOnlineOrderSaving";
            this.btnOnlineOrderSaving.Size = new System.Drawing.Size(114, 41);
            this.btnOnlineOrderSaving.TabIndex = 46;
            this.btnOnlineOrderSaving.Text = "&Save Changes";
            this.btnOnlineOrderSaving.UseVisualStyleBackColor = true;
            this.btnOnlineOrderSaving.Click += new System.EventHandler(this.btnOnlineOrderSaving_Click);
            // 
            // txtPosCloudSyncApi
            // 
            this.txtPosCloudSyncApi.Location = new System.Drawing.Point(235, 65);
            this.txtPosCloudSyncApi.Name = "txtPosCloudSyncApi";
            this.txtPosCloudSyncApi.Size = new System.Drawing.Size(405, 20);
            this.txtPosCloudSyncApi.TabIndex = 47;
            // 
            // txtEcommerceApi
            // 
            this.txtEcommerceApi.Location = new System.Drawing.Point(235, 17);
            this.txtEcommerceApi.Name = "txtEcommerceApi";
            this.txtEcommerceApi.Size = new System.Drawing.Size(405, 20);
            this.txtEcommerceApi.TabIndex = 46;
            // 
            // label40
            // 
            this.label40.AutoSize = true;
            this.label40.Location = new System.Drawing.Point(54, 64);
            this.label40.Name = "label40";
            this.label40.Size = new System.Drawing.Size(101, 13);
            this.label40.TabIndex = 45;
            this.label40.Text = "POS CloudSync Api";
            // 
            // label39
            // 
            this.label39.AutoSize = true;
            this.label39.Location = new System.Drawing.Point(54, 24);
            this.label39.Name = "label39";
            this.label39.Size = new System.Drawing.Size(78, 13);
            this.label39.TabIndex = 44;
            this.label39.Text = "EcommerceApi";
            // 
            // OnlineOrdering
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(789, 329);
            this.Controls.Add(this.panel19);
            this.Name = "OnlineOrdering";
            this.Text = "OnlineOrdering";
            this.Load += new System.EventHandler(this.OnlineOrdering_Load);
            this.panel19.ResumeLayout(false);
            this.panel19.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PCSPathPictureBox)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel19;
        private System.Windows.Forms.TextBox txtPCSPath;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Button ManualOrder;
        private System.Windows.Forms.Button btnOnlineOrderSaving;
        private System.Windows.Forms.TextBox txtPosCloudSyncApi;
        private System.Windows.Forms.TextBox txtEcommerceApi;
        private System.Windows.Forms.Label label40;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel WinServiceStatusLabel;
        private System.Windows.Forms.Label OnlineOrderServiceStatusLabel;
        private System.Windows.Forms.PictureBox PCSPathPictureBox;
    }
}
