namespace VSOnlineCE.Settings
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Microsoft.WindowsCE.Forms;
	using VSOnlineCE.Properties;

	internal partial class SettingsWindow
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		private IDScan.CE.Windows.Controls.ImageTextButton buttonOK;
		private IDScan.CE.Windows.Controls.ImageTextButton buttonCancel;
		private TabControl tabControl1;
		private TabPage tabPageGeneral;
		private CheckBox checkBoxOpenOnStartup;
		private CheckBox checkBoxVerifyAge;
		private NumericUpDown numericUpDownValidAge;
		private TabPage tabPageSecurity;
		private CheckBox checkBoxDisplayID;
		private CheckBox checkBoxDisplayAddress;
		private CheckBox checkBoxAutoincrementTotal;
		private Button buttonVerify;
		private TextBox textBoxPassword;
		private Label labelPassword;
		private TextBox textBoxLogin;
		private Label labelLogin;
		private	Label labelVerify;
		private InputPanel inputPanel1;

		/// <summary>
		/// Required method for designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.buttonOK = new IDScan.CE.Windows.Controls.ImageTextButton();
			this.buttonCancel = new IDScan.CE.Windows.Controls.ImageTextButton();
			this.tabPageSecurity = new System.Windows.Forms.TabPage();
			this.buttonVerify = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.labelVerify = new System.Windows.Forms.Label();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.labelPassword = new System.Windows.Forms.Label();
			this.textBoxLogin = new System.Windows.Forms.TextBox();
			this.labelLogin = new System.Windows.Forms.Label();
			this.checkBoxDisplayID = new System.Windows.Forms.CheckBox();
			this.checkBoxDisplayAddress = new System.Windows.Forms.CheckBox();
			this.tabPageGeneral = new System.Windows.Forms.TabPage();
			this.label9 = new System.Windows.Forms.Label();
			this.numericHideScanSeconds = new System.Windows.Forms.NumericUpDown();
			this.checkBoxHideScan = new System.Windows.Forms.CheckBox();
			this.checkBoxIsCounterDisabled = new System.Windows.Forms.CheckBox();
			this.checkBoxAssignedGroup = new System.Windows.Forms.CheckBox();
			this.checkBoxAlertNotification = new System.Windows.Forms.CheckBox();
			this.checkBoxAutoincrementTotal = new System.Windows.Forms.CheckBox();
			this.checkBoxOpenOnStartup = new System.Windows.Forms.CheckBox();
			this.checkBoxVerifyAge = new System.Windows.Forms.CheckBox();
			this.numericUpDownValidAge = new System.Windows.Forms.NumericUpDown();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageDisplay = new System.Windows.Forms.TabPage();
			this.checkBoxDisplayAge = new System.Windows.Forms.CheckBox();
			this.checkDisplayCounterButtons = new System.Windows.Forms.CheckBox();
			this.checkDisplayAddress = new System.Windows.Forms.CheckBox();
			this.checkDisplayId = new System.Windows.Forms.CheckBox();
			this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.panelControl.SuspendLayout();
			this.panelContent.SuspendLayout();
			this.tabPageSecurity.SuspendLayout();
			this.tabPageGeneral.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPageDisplay.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelControl
			// 
			this.panelControl.Controls.Add(this.buttonCancel);
			this.panelControl.Controls.Add(this.buttonOK);
			this.panelControl.Location = new System.Drawing.Point(0, 297);
			this.panelControl.Size = new System.Drawing.Size(233, 50);
			// 
			// panelHeader
			// 
			this.panelHeader.Size = new System.Drawing.Size(233, 22);
			this.panelHeader.Visible = false;
			// 
			// panelContent
			// 
			this.panelContent.AutoScroll = true;
			this.panelContent.Controls.Add(this.tabControl1);
			this.panelContent.Size = new System.Drawing.Size(233, 275);
			// 
			// buttonOK
			// 
			this.buttonOK.Dock = System.Windows.Forms.DockStyle.Left;
			this.buttonOK.IsTextUnderImage = false;
			this.buttonOK.Location = new System.Drawing.Point(0, 0);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(100, 50);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.ButtonOkClick);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Dock = System.Windows.Forms.DockStyle.Right;
			this.buttonCancel.IsTextUnderImage = false;
			this.buttonCancel.Location = new System.Drawing.Point(133, 0);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(100, 50);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.ButtonCancelClick);
			// 
			// tabPageSecurity
			// 
			this.tabPageSecurity.Controls.Add(this.buttonVerify);
			this.tabPageSecurity.Controls.Add(this.label1);
			this.tabPageSecurity.Controls.Add(this.labelVerify);
			this.tabPageSecurity.Controls.Add(this.textBoxPassword);
			this.tabPageSecurity.Controls.Add(this.labelPassword);
			this.tabPageSecurity.Controls.Add(this.textBoxLogin);
			this.tabPageSecurity.Controls.Add(this.labelLogin);
			this.tabPageSecurity.Controls.Add(this.checkBoxDisplayID);
			this.tabPageSecurity.Controls.Add(this.checkBoxDisplayAddress);
			this.tabPageSecurity.Location = new System.Drawing.Point(4, 25);
			this.tabPageSecurity.Name = "tabPageSecurity";
			this.tabPageSecurity.Size = new System.Drawing.Size(225, 246);
			this.tabPageSecurity.Text = "Security";
			// 
			// buttonVerify
			// 
			this.buttonVerify.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonVerify.Location = new System.Drawing.Point(90, 104);
			this.buttonVerify.Name = "buttonVerify";
			this.buttonVerify.Size = new System.Drawing.Size(128, 24);
			this.buttonVerify.TabIndex = 43;
			this.buttonVerify.Text = "Verify/Sync";
			this.buttonVerify.Click += new System.EventHandler(this.buttonVerify_Click);
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.label1.Location = new System.Drawing.Point(4, 55);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(214, 46);
			this.label1.Text = "You can find your Device login and password on your VeriScan Online web portal www.portal.example";
			// 
			// labelVerify
			// 
			this.labelVerify.Location = new System.Drawing.Point(28, 137);
			this.labelVerify.Name = "labelVerify";
			this.labelVerify.Size = new System.Drawing.Size(164, 20);
			this.labelVerify.Text = " Verifying, please wait...";
			this.labelVerify.Visible = false;
			// 
			// textBoxPassword
			// 
			this.textBoxPassword.Location = new System.Drawing.Point(90, 29);
			this.textBoxPassword.Name = "textBoxPassword";
			this.textBoxPassword.PasswordChar = '*';
			this.textBoxPassword.Size = new System.Drawing.Size(128, 23);
			this.textBoxPassword.TabIndex = 42;
			// 
			// labelPassword
			// 
			this.labelPassword.Location = new System.Drawing.Point(4, 32);
			this.labelPassword.Name = "labelPassword";
			this.labelPassword.Size = new System.Drawing.Size(81, 20);
			this.labelPassword.Text = "Password";
			// 
			// textBoxLogin
			// 
			this.textBoxLogin.Location = new System.Drawing.Point(90, 3);
			this.textBoxLogin.Name = "textBoxLogin";
			this.textBoxLogin.Size = new System.Drawing.Size(128, 23);
			this.textBoxLogin.TabIndex = 40;
			// 
			// labelLogin
			// 
			this.labelLogin.Location = new System.Drawing.Point(4, 6);
			this.labelLogin.Name = "labelLogin";
			this.labelLogin.Size = new System.Drawing.Size(93, 20);
			this.labelLogin.Text = "Device Login";
			// 
			// checkBoxDisplayID
			// 
			this.checkBoxDisplayID.Checked = true;
			this.checkBoxDisplayID.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxDisplayID.Location = new System.Drawing.Point(0, 213);
			this.checkBoxDisplayID.Name = "checkBoxDisplayID";
			this.checkBoxDisplayID.Size = new System.Drawing.Size(142, 20);
			this.checkBoxDisplayID.TabIndex = 38;
			this.checkBoxDisplayID.Text = "Display/Save ID#";
			this.checkBoxDisplayID.Visible = false;
			// 
			// checkBoxDisplayAddress
			// 
			this.checkBoxDisplayAddress.Checked = true;
			this.checkBoxDisplayAddress.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxDisplayAddress.Location = new System.Drawing.Point(0, 187);
			this.checkBoxDisplayAddress.Name = "checkBoxDisplayAddress";
			this.checkBoxDisplayAddress.Size = new System.Drawing.Size(142, 20);
			this.checkBoxDisplayAddress.TabIndex = 36;
			this.checkBoxDisplayAddress.Text = "Display Address";
			this.checkBoxDisplayAddress.Visible = false;
			// 
			// tabPageGeneral
			// 
			this.tabPageGeneral.Controls.Add(this.label9);
			this.tabPageGeneral.Controls.Add(this.numericHideScanSeconds);
			this.tabPageGeneral.Controls.Add(this.checkBoxHideScan);
			this.tabPageGeneral.Controls.Add(this.checkBoxIsCounterDisabled);
			this.tabPageGeneral.Controls.Add(this.checkBoxAssignedGroup);
			this.tabPageGeneral.Controls.Add(this.checkBoxAlertNotification);
			this.tabPageGeneral.Controls.Add(this.checkBoxAutoincrementTotal);
			this.tabPageGeneral.Controls.Add(this.checkBoxOpenOnStartup);
			this.tabPageGeneral.Controls.Add(this.checkBoxVerifyAge);
			this.tabPageGeneral.Controls.Add(this.numericUpDownValidAge);
			this.tabPageGeneral.Location = new System.Drawing.Point(4, 25);
			this.tabPageGeneral.Name = "tabPageGeneral";
			this.tabPageGeneral.Size = new System.Drawing.Size(225, 246);
			this.tabPageGeneral.Text = "General";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(173, 168);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(56, 20);
			this.label9.Text = "seconds";
			// 
			// numericHideScanSeconds
			// 
			this.numericHideScanSeconds.Location = new System.Drawing.Point(122, 164);
			this.numericHideScanSeconds.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericHideScanSeconds.Name = "numericHideScanSeconds";
			this.numericHideScanSeconds.Size = new System.Drawing.Size(50, 24);
			this.numericHideScanSeconds.TabIndex = 40;
			this.numericHideScanSeconds.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
			// 
			// checkBoxHideScan
			// 
			this.checkBoxHideScan.Location = new System.Drawing.Point(3, 166);
			this.checkBoxHideScan.Name = "checkBoxHideScan";
			this.checkBoxHideScan.Size = new System.Drawing.Size(129, 20);
			this.checkBoxHideScan.TabIndex = 39;
			this.checkBoxHideScan.Text = "Hide scans after";
			this.checkBoxHideScan.CheckStateChanged += new System.EventHandler(this.checkBoxHideScan_CheckStateChanged);
			// 
			// checkBoxIsCounterDisabled
			// 
			this.checkBoxIsCounterDisabled.Checked = true;
			this.checkBoxIsCounterDisabled.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxIsCounterDisabled.Enabled = false;
			this.checkBoxIsCounterDisabled.Location = new System.Drawing.Point(3, 140);
			this.checkBoxIsCounterDisabled.Name = "checkBoxIsCounterDisabled";
			this.checkBoxIsCounterDisabled.Size = new System.Drawing.Size(219, 20);
			this.checkBoxIsCounterDisabled.TabIndex = 37;
			this.checkBoxIsCounterDisabled.Text = "Hide counter buttons";
			// 
			// checkBoxAssignedGroup
			// 
			this.checkBoxAssignedGroup.Checked = true;
			this.checkBoxAssignedGroup.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxAssignedGroup.Enabled = false;
			this.checkBoxAssignedGroup.Location = new System.Drawing.Point(3, 114);
			this.checkBoxAssignedGroup.Name = "checkBoxAssignedGroup";
			this.checkBoxAssignedGroup.Size = new System.Drawing.Size(219, 20);
			this.checkBoxAssignedGroup.TabIndex = 36;
			this.checkBoxAssignedGroup.Text = "Show group info on screen";
			// 
			// checkBoxAlertNotification
			// 
			this.checkBoxAlertNotification.Checked = true;
			this.checkBoxAlertNotification.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxAlertNotification.Enabled = false;
			this.checkBoxAlertNotification.Location = new System.Drawing.Point(3, 88);
			this.checkBoxAlertNotification.Name = "checkBoxAlertNotification";
			this.checkBoxAlertNotification.Size = new System.Drawing.Size(219, 20);
			this.checkBoxAlertNotification.TabIndex = 35;
			this.checkBoxAlertNotification.Text = "Show alerts on screen";
			// 
			// checkBoxAutoincrementTotal
			// 
			this.checkBoxAutoincrementTotal.Checked = true;
			this.checkBoxAutoincrementTotal.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxAutoincrementTotal.Enabled = false;
			this.checkBoxAutoincrementTotal.Location = new System.Drawing.Point(3, 62);
			this.checkBoxAutoincrementTotal.Name = "checkBoxAutoincrementTotal";
			this.checkBoxAutoincrementTotal.Size = new System.Drawing.Size(219, 20);
			this.checkBoxAutoincrementTotal.TabIndex = 34;
			this.checkBoxAutoincrementTotal.Text = "Autoincrement Total if ID OK ";
			// 
			// checkBoxOpenOnStartup
			// 
			this.checkBoxOpenOnStartup.Location = new System.Drawing.Point(3, 5);
			this.checkBoxOpenOnStartup.Name = "checkBoxOpenOnStartup";
			this.checkBoxOpenOnStartup.Size = new System.Drawing.Size(219, 20);
			this.checkBoxOpenOnStartup.TabIndex = 24;
			this.checkBoxOpenOnStartup.Text = "Open [ProductName] on system startup";
			// 
			// checkBoxVerifyAge
			// 
			this.checkBoxVerifyAge.Checked = true;
			this.checkBoxVerifyAge.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxVerifyAge.Enabled = false;
			this.checkBoxVerifyAge.Location = new System.Drawing.Point(3, 32);
			this.checkBoxVerifyAge.Name = "checkBoxVerifyAge";
			this.checkBoxVerifyAge.Size = new System.Drawing.Size(92, 20);
			this.checkBoxVerifyAge.TabIndex = 28;
			this.checkBoxVerifyAge.Text = "Verify age";
			this.checkBoxVerifyAge.CheckStateChanged += new System.EventHandler(this.CheckBoxVerifyAgeCheckStateChanged);
			// 
			// numericUpDownValidAge
			// 
			this.numericUpDownValidAge.Enabled = false;
			this.numericUpDownValidAge.Location = new System.Drawing.Point(101, 32);
			this.numericUpDownValidAge.Maximum = new decimal(new int[] {
            150,
            0,
            0,
            0});
			this.numericUpDownValidAge.Name = "numericUpDownValidAge";
			this.numericUpDownValidAge.Size = new System.Drawing.Size(50, 24);
			this.numericUpDownValidAge.TabIndex = 25;
			this.numericUpDownValidAge.Value = new decimal(new int[] {
            21,
            0,
            0,
            0});
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPageGeneral);
			this.tabControl1.Controls.Add(this.tabPageSecurity);
			this.tabControl1.Controls.Add(this.tabPageDisplay);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(233, 275);
			this.tabControl1.TabIndex = 24;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			// 
			// tabPageDisplay
			// 
			this.tabPageDisplay.Controls.Add(this.checkBoxDisplayAge);
			this.tabPageDisplay.Controls.Add(this.checkDisplayCounterButtons);
			this.tabPageDisplay.Controls.Add(this.checkDisplayAddress);
			this.tabPageDisplay.Controls.Add(this.checkDisplayId);
			this.tabPageDisplay.Location = new System.Drawing.Point(4, 25);
			this.tabPageDisplay.Name = "tabPageDisplay";
			this.tabPageDisplay.Size = new System.Drawing.Size(225, 246);
			this.tabPageDisplay.Text = "Display";
			// 
			// checkBoxDisplayAge
			// 
			this.checkBoxDisplayAge.Checked = true;
			this.checkBoxDisplayAge.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxDisplayAge.Location = new System.Drawing.Point(4, 57);
			this.checkBoxDisplayAge.Name = "checkBoxDisplayAge";
			this.checkBoxDisplayAge.Size = new System.Drawing.Size(218, 20);
			this.checkBoxDisplayAge.TabIndex = 30;
			this.checkBoxDisplayAge.Text = "Display age";
			// 
			// checkDisplayCounterButtons
			// 
			this.checkDisplayCounterButtons.Location = new System.Drawing.Point(4, 85);
			this.checkDisplayCounterButtons.Name = "checkDisplayCounterButtons";
			this.checkDisplayCounterButtons.Size = new System.Drawing.Size(218, 20);
			this.checkDisplayCounterButtons.TabIndex = 3;
			this.checkDisplayCounterButtons.Text = "Hide \"-\" and \"+\"";
			// 
			// checkDisplayAddress
			// 
			this.checkDisplayAddress.Checked = true;
			this.checkDisplayAddress.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkDisplayAddress.Location = new System.Drawing.Point(4, 31);
			this.checkDisplayAddress.Name = "checkDisplayAddress";
			this.checkDisplayAddress.Size = new System.Drawing.Size(218, 20);
			this.checkDisplayAddress.TabIndex = 1;
			this.checkDisplayAddress.Text = "Display Address";
			// 
			// checkDisplayId
			// 
			this.checkDisplayId.Checked = true;
			this.checkDisplayId.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkDisplayId.Location = new System.Drawing.Point(4, 4);
			this.checkDisplayId.Name = "checkDisplayId";
			this.checkDisplayId.Size = new System.Drawing.Size(218, 20);
			this.checkDisplayId.TabIndex = 0;
			this.checkDisplayId.Text = "Display ID#";
			// 
			// SettingsWindow
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Name = "SettingsWindow";
			this.Size = new System.Drawing.Size(233, 347);
			this.panelControl.ResumeLayout(false);
			this.panelContent.ResumeLayout(false);
			this.tabPageSecurity.ResumeLayout(false);
			this.tabPageGeneral.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tabPageDisplay.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private CheckBox checkBoxIsCounterDisabled;
		private CheckBox checkBoxAssignedGroup;
		private CheckBox checkBoxAlertNotification;
		private Label label9;
		private NumericUpDown numericHideScanSeconds;
		private CheckBox checkBoxHideScan;
		private Label label1;
		private TabPage tabPageDisplay;
		private CheckBox checkDisplayCounterButtons;
		private CheckBox checkDisplayAddress;
		private CheckBox checkDisplayId;
		private CheckBox checkBoxDisplayAge;
	}
}
