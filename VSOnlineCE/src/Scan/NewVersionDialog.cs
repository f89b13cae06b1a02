/*
 * Tells the user that a newer version of VeriScan Online is available, with an info icon, a
 * message label and an OK button that closes the dialog. The constructor builds the controls and
 * then widens the form to the primary screen's working area. Setting Message afterwards resizes
 * the label and may make the dialog taller. The Update Now button is created hidden.
 */
using System;
using Microsoft.WindowsCE.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VSOnlineCE.Properties;

namespace VSOnlineCE.Scan
{
	public class NewVersionDialog : Form
	{
		private IContainer components;
        private Label labelMessage;
        private Button buttonIgnore;
        private PictureBox pictureBox1;
        private Button button1;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #region Designer

		private void InitializeComponent()
		{
            this.labelMessage = new System.Windows.Forms.Label();
            this.buttonIgnore = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelMessage.Location = new System.Drawing.Point(42, 4);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(171, 45);
            this.labelMessage.Text = "Newer version of VeriScan Online is available.";
            // 
            // buttonIgnore
            // 
            this.buttonIgnore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonIgnore.Location = new System.Drawing.Point(111, 52);
            this.buttonIgnore.Name = "buttonIgnore";
            this.buttonIgnore.Size = new System.Drawing.Size(102, 37);
            this.buttonIgnore.TabIndex = 2;
            this.buttonIgnore.Text = "OK";
            this.buttonIgnore.Click += new System.EventHandler(this.ButtonIgnoreClick);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(4, 4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(4, 52);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(102, 37);
            this.button1.TabIndex = 4;
            this.button1.Text = "Update Now";
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // NewVersionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(216, 96);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.buttonIgnore);
            this.Controls.Add(this.labelMessage);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewVersionDialog";
            this.Text = "New version";
            this.ResumeLayout(false);

		}

        #endregion


        public string Message
        {
            get { return labelMessage.Text; }
            set
            {
                labelMessage.Text = value;
                // The label is resized to fit its new text before the height check, so the check
                // below sees the new height.
                labelMessage.AutoSize();

                // The dialog is kept 76 pixels taller than the label, capped at the screen's
                // working area. For example, a label 120 high gives a dialog 196 high.
                if (labelMessage.Height > this.Height - 76)
                {
                    this.Height = labelMessage.Height + 76;
                    // The cap is applied after growing the dialog, so a very long message can
                    // leave the label taller than the dialog. AutoScroll, set in the designer
                    // code, lets that part scroll.
                    this.Height = Math.Min(this.Height, Screen.PrimaryScreen.WorkingArea.Height);
                }
            }
        }
		public NewVersionDialog()
		{
			InitializeComponent();

            pictureBox1.Image = Resources.Info_32x32_72;
            Rectangle rect = Screen.PrimaryScreen.WorkingArea;
            
            // Full working-area width; the anchored label and buttons stretch or move with it.
            this.Width = rect.Width;
            // At its location, as the Compact Framework shows forms; Mono would move it aside.
            this.StartPosition = FormStartPosition.Manual;
            
		}
       

        private void ButtonIgnoreClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {

        }
	}
}
