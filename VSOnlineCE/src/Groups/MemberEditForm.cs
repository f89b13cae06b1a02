/*
 * Shows a dialog for editing a member's name, driver license ID and comments. The values are
 * exposed as string properties that read and write the text boxes directly. Callers fill the
 * properties, show the dialog and read them back after OK. An OK with an empty name or ID is
 * refused with a message, both at the OK click and again at closing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using IDScan.CE;
using IDScan.CE.Windows;
using IDScan.CE.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using VSOnlineCE.Properties;

namespace VSOnlineCE.Groups {

    public class MemberEditForm : DialogForm {

        #region Designer

        private IContainer components;
        private Label label1;
        private TextBox textBoxName;
        private Label label2;
        private TextBox textBoxDLID;
        private InputPanel inputPanel1;
        private Label label3;
        private TextBox textBoxComments;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxDLID = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.textBoxComments = new System.Windows.Forms.TextBox();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.textBoxComments);
            this.panelContent.Controls.Add(this.label3);
            this.panelContent.Controls.Add(this.textBoxDLID);
            this.panelContent.Controls.Add(this.label2);
            this.panelContent.Controls.Add(this.textBoxName);
            this.panelContent.Controls.Add(this.label1);
            this.panelContent.Size = new System.Drawing.Size(234, 204);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(4, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(78, 20);
            this.label1.Text = "Name";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(4, 24);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(225, 23);
            this.textBoxName.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(4, 50);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(116, 20);
            this.label2.Text = "Driver License ID";
            // 
            // textBoxDLID
            // 
            this.textBoxDLID.Location = new System.Drawing.Point(4, 70);
            this.textBoxDLID.Name = "textBoxDLID";
            this.textBoxDLID.Size = new System.Drawing.Size(225, 23);
            this.textBoxDLID.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(4, 96);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 20);
            this.label3.Text = "Comments";
            // 
            // textBoxComments
            // 
            this.textBoxComments.Location = new System.Drawing.Point(4, 116);
            this.textBoxComments.Multiline = true;
            this.textBoxComments.Name = "textBoxComments";
            this.textBoxComments.Size = new System.Drawing.Size(225, 79);
            this.textBoxComments.TabIndex = 6;
            // 
            // MemberEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(234, 228);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MemberEditForm";
            this.Text = "Member Editor";
            this.Title = "Member Editor";
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Interface

        /// <summary>
        /// Requires both name and ID to be non-empty. A name made only of spaces still passes, and
        /// Comments are never checked.
        /// </summary>
        public static bool Validate(string memberName, string memberDLID) {
            return !string.IsNullOrEmpty(memberName) && !string.IsNullOrEmpty(memberDLID);
        }

        /// <summary>
        /// The properties read and write the text boxes directly. Values set before the dialog is
        /// shown become the initial field contents, and values read after it closes are whatever
        /// the user left there.
        /// </summary>
        public string MemberName {
            get { return textBoxName.Text; }
            set { textBoxName.Text = value; }
        }

        public string DLID {
            get { return textBoxDLID.Text; }
            set { textBoxDLID.Text = value; }
        }

        public string Comments {
            get { return textBoxComments.Text; }
            set { textBoxComments.Text = value; }
        }

        /// <summary>
        /// Ties the base form's soft-keyboard switch to the input panel component created in
        /// InitializeComponent.
        /// </summary>
        protected override bool SIPEnabled {
            get { return inputPanel1.Enabled; }
            set { inputPanel1.Enabled = value; }
        }

        #endregion

        #region Constructor

        public MemberEditForm() {
            InitializeComponent();
            this.Load += MemberEditFormLoad;
            this.Closing += MemberEditFormClosing;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Centers the form horizontally in the working area but pins its top at Y = 1. For
        /// example, a 240-pixel-wide area and a 234-pixel form give X = (240 - 234) / 2 = 3.
        /// </summary>
        private void CenterOnScreen() {
            var screenArea = Screen.PrimaryScreen.WorkingArea;

            int locX = (screenArea.Width - this.Width) / 2;

            int locY = 1;

            this.Location = new Point(locX, locY);
        }

        /// <summary>
        /// Second validation gate: any close with DialogResult OK is cancelled while the name or ID
        /// is empty, and the form stays open. This includes a close where the result is set
        /// directly, as in ButtonOkClick.
        /// </summary>
        void MemberEditFormClosing(object sender, CancelEventArgs e) {
            if (this.DialogResult == DialogResult.OK) {
                if (!Validate(MemberName, DLID))
                {
                    MessageBox.Show(Resources.MemberEditForm_InvalidValueText, Resources.MemberEditForm_InvalidValueCaption);

                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Returning false keeps the dialog open after the message is shown, so only valid input
        /// reaches the base OK handling.
        /// </summary>
        protected override bool ProcessOKClick() {
            if (!Validate(MemberName, DLID))
            {
                MessageBox.Show(Resources.MemberEditForm_InvalidValueText, Resources.MemberEditForm_InvalidValueCaption);
                return false;
            }
            return base.ProcessOKClick();
        }

        void MemberEditFormLoad(object sender, EventArgs e) {
            // Selecting the existing name lets the first keystroke replace it.
            textBoxName.SelectAll();
        }

        void ButtonCancelClick(object sender, EventArgs e) {
            this.Close();
        }

        void ButtonOkClick(object sender, EventArgs e) {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #endregion

    }

}
