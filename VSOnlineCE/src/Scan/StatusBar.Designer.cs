namespace VSOnlineCE.Scan
{
    partial class StatusBar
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelDetail = new System.Windows.Forms.Panel();
            this.panelTag = new System.Windows.Forms.Panel();
            this.buttonImage = new System.Windows.Forms.Button();
            this.buttonTag = new IDScan.CE.Windows.Controls.ImageButton();
            this.buttonNote = new IDScan.CE.Windows.Controls.ImageButton();
            this.panelStat = new System.Windows.Forms.Panel();
            this.buttonCamera = new System.Windows.Forms.Button();
            this.labelTotalLabel = new System.Windows.Forms.Label();
            this.labelTotal = new System.Windows.Forms.Label();
            this.panelAge = new System.Windows.Forms.Panel();
            this.imageButtonNetworkStatus = new IDScan.CE.Windows.Controls.ImageButton();
            this.labelAge = new System.Windows.Forms.Label();
            this.labelCardsCount = new System.Windows.Forms.Label();
            this.panelDetail.SuspendLayout();
            this.panelTag.SuspendLayout();
            this.panelStat.SuspendLayout();
            this.panelAge.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelDetail
            // 
            this.panelDetail.Controls.Add(this.panelTag);
            this.panelDetail.Controls.Add(this.panelStat);
            this.panelDetail.Controls.Add(this.panelAge);
            this.panelDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDetail.Location = new System.Drawing.Point(0, 0);
            this.panelDetail.Name = "panelDetail";
            this.panelDetail.Size = new System.Drawing.Size(333, 93);
            // 
            // panelTag
            // 
            this.panelTag.Controls.Add(this.buttonImage);
            this.panelTag.Controls.Add(this.buttonTag);
            this.panelTag.Controls.Add(this.buttonNote);
            this.panelTag.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTag.Location = new System.Drawing.Point(90, 0);
            this.panelTag.Name = "panelTag";
            this.panelTag.Size = new System.Drawing.Size(173, 93);
            // 
            // buttonImage
            // 
            this.buttonImage.Location = new System.Drawing.Point(3, 53);
            this.buttonImage.Name = "buttonImage";
            this.buttonImage.Size = new System.Drawing.Size(72, 27);
            this.buttonImage.TabIndex = 25;
            this.buttonImage.Text = "Image";
            // 
            // buttonTag
            // 
            this.buttonTag.BorderWidth = 1;
            this.buttonTag.Location = new System.Drawing.Point(39, 0);
            this.buttonTag.Name = "buttonTag";
            this.buttonTag.Size = new System.Drawing.Size(36, 48);
            this.buttonTag.TabIndex = 4;
            this.buttonTag.Text = "imageButton1";
            // 
            // buttonNote
            // 
            this.buttonNote.BorderWidth = 1;
            this.buttonNote.Location = new System.Drawing.Point(2, 0);
            this.buttonNote.Name = "buttonNote";
            this.buttonNote.Size = new System.Drawing.Size(36, 48);
            this.buttonNote.TabIndex = 3;
            this.buttonNote.Text = "imageButton1";
            // 
            // panelStat
            // 
            this.panelStat.Controls.Add(this.buttonCamera);
            this.panelStat.Controls.Add(this.labelTotalLabel);
            this.panelStat.Controls.Add(this.labelTotal);
            this.panelStat.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelStat.Location = new System.Drawing.Point(0, 0);
            this.panelStat.Name = "panelStat";
            this.panelStat.Size = new System.Drawing.Size(90, 93);
            // 
            // buttonCamera
            // 
            this.buttonCamera.Location = new System.Drawing.Point(11, 53);
            this.buttonCamera.Name = "buttonCamera";
            this.buttonCamera.Size = new System.Drawing.Size(72, 27);
            this.buttonCamera.TabIndex = 24;
            this.buttonCamera.Text = "Camera";
            // 
            // labelTotalLabel
            // 
            this.labelTotalLabel.BackColor = System.Drawing.Color.LightBlue;
            this.labelTotalLabel.Location = new System.Drawing.Point(0, 0);
            this.labelTotalLabel.Name = "labelTotalLabel";
            this.labelTotalLabel.Size = new System.Drawing.Size(90, 15);
            this.labelTotalLabel.Text = " Total:";
            // 
            // labelTotal
            // 
            this.labelTotal.BackColor = System.Drawing.Color.LightBlue;
            this.labelTotal.Font = new System.Drawing.Font("Tahoma", 24F, System.Drawing.FontStyle.Regular);
            this.labelTotal.Location = new System.Drawing.Point(0, 10);
            this.labelTotal.Name = "labelTotal";
            this.labelTotal.Size = new System.Drawing.Size(90, 38);
            this.labelTotal.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelAge
            // 
            this.panelAge.Controls.Add(this.labelCardsCount);
            this.panelAge.Controls.Add(this.imageButtonNetworkStatus);
            this.panelAge.Controls.Add(this.labelAge);
            this.panelAge.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelAge.Location = new System.Drawing.Point(263, 0);
            this.panelAge.Name = "panelAge";
            this.panelAge.Size = new System.Drawing.Size(70, 93);
            // 
            // imageButtonNetworkStatus
            // 
            this.imageButtonNetworkStatus.BorderWidth = 0;
            this.imageButtonNetworkStatus.Location = new System.Drawing.Point(0, 49);
            this.imageButtonNetworkStatus.Name = "imageButtonNetworkStatus";
            this.imageButtonNetworkStatus.Size = new System.Drawing.Size(30, 32);
            this.imageButtonNetworkStatus.TabIndex = 26;
            // 
            // labelAge
            // 
            this.labelAge.BackColor = System.Drawing.Color.LightBlue;
            this.labelAge.Font = new System.Drawing.Font("Tahoma", 30F, System.Drawing.FontStyle.Regular);
            this.labelAge.Location = new System.Drawing.Point(0, 0);
            this.labelAge.Name = "labelAge";
            this.labelAge.Size = new System.Drawing.Size(70, 48);
            this.labelAge.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelCardsCount
            // 
            this.labelCardsCount.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular);
            this.labelCardsCount.Location = new System.Drawing.Point(31, 53);
            this.labelCardsCount.Name = "labelCardsCount";
            this.labelCardsCount.Size = new System.Drawing.Size(39, 27);
            this.labelCardsCount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // StatusBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panelDetail);
            this.Name = "StatusBar";
            this.Size = new System.Drawing.Size(333, 93);
            this.panelDetail.ResumeLayout(false);
            this.panelTag.ResumeLayout(false);
            this.panelStat.ResumeLayout(false);
            this.panelAge.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelDetail;
        private System.Windows.Forms.Panel panelAge;
        private System.Windows.Forms.Label labelTotal;
        private System.Windows.Forms.Label labelTotalLabel;
        private System.Windows.Forms.Label labelAge;
        private System.Windows.Forms.Panel panelStat;
        private System.Windows.Forms.Panel panelTag;
        private IDScan.CE.Windows.Controls.ImageButton buttonNote;
        private IDScan.CE.Windows.Controls.ImageButton buttonTag;
        private System.Windows.Forms.Button buttonImage;
        private System.Windows.Forms.Button buttonCamera;
        private IDScan.CE.Windows.Controls.ImageButton imageButtonNetworkStatus;
        private System.Windows.Forms.Label labelCardsCount;
    }
}
