/*
 * Lets the user choose the network mode (Auto, Online or Offline) and upload cards held offline.
 * The constructor resolves the scan provider, reads the offline card count, shows the saved mode
 * in the radio buttons and puts the window in its idle state. Sync/Upload forces Online in memory
 * and starts the provider's upload thread, with a one-second timer that polls the remaining count.
 * The upload ends when that count reaches zero or when the user clicks again to cancel; either way
 * the earlier mode is put back. OK saves the selected mode, and Cancel closes without saving.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using IDScan.CE.Windows;
using IDScan.CE.Windows.Forms;
using IDScan.CE.Windows.IoC;
using Microsoft.WindowsCE.Forms;
using VSOnlineCE.Core;
using VSOnlineCE.Data;
using VSOnlineCE.Properties;

namespace VSOnlineCE.Settings
{
    /// <summary>
    /// Built on LayoutWindow, whose header, content and control panels are filled in
    /// InitializeComponent. The next argument is passed straight to the base class.
    /// </summary>
    internal class NetworkSettingsWindow : LayoutWindow
    {
        /// <summary>
        /// Offline card count taken when the window opens; progress shows the uploaded part as
        /// totalCount - remains, e.g. 10 total and 4 left gives "6/10".
        /// </summary>
        private int totalCount;
        /// <summary>
        /// Offline cards still waiting, refreshed on each timer tick. The upload counts as done
        /// when this reaches zero.
        /// </summary>
        private int remains;
        System.Windows.Forms.Timer timer;
        /// <summary>
        /// Upload thread returned by the provider, kept only so that a cancel can abort it.
        /// </summary>
        Thread thread;
        /// <summary>
        /// The user's chosen mode, kept here so it can be written back after an upload has forced
        /// Online.
        /// </summary>
        VSOnlineCE.Data.NetworkMode mode;
        /// <summary>
        /// Null when no service locator is given or it resolves to null. In that case the upload
        /// button stays disabled and both counts stay 0.
        /// </summary>
        private IScanProvider provider;
        private bool _initialInputPanelEnabled;

        public VSOnlineCE.Data.Settings Settings { get { return VSOnlineCE.Data.Settings.Instance; } }

        public NetworkSettingsWindow(IServiceLocator serviceLocator, Window next)
            : base(serviceLocator, next)
        {
            InitializeComponent();

            buttonOK.Image = Resources.apply_32;
            buttonOK.DisableImage = Resources.apply_32;
            buttonOK.Text = "OK";
            buttonCancel.Image = Resources.close_32;
            buttonCancel.DisableImage = Resources.close_32;
            buttonCancel.Text = "Cancel";
            provider = serviceLocator != null ? serviceLocator.Resolve<IScanProvider>() : null;
            if (provider == null)
                buttonUpload.Enabled = false;
            else
                remains = totalCount = provider.GetOfflineCards();
            timer = new System.Windows.Forms.Timer();
            timer.Tick += new EventHandler(timer_Tick);
            // Interval is in milliseconds, so progress is refreshed once a second.
            timer.Interval = 1000;
            // LoadSettings must run first: it sets mode, which ChangeBusyStatus(false) writes back
            // into Settings.
            LoadSettings();
            ChangeBusyStatus(false);
        }

        protected override void OnShown()
        {
            // Captured on show and restored on closing, so this window leaves the soft input panel
            // as it found it.
            this._initialInputPanelEnabled = this.inputPanel1.Enabled;

            base.OnShown();
        }
        protected override void OnClosing()
        {
            this.inputPanel1.Enabled = this._initialInputPanelEnabled;

            base.OnClosing();
        }


        /// <summary>
        /// Copies the stored mode into mode and checks the matching radio button. Any value other
        /// than Offline or Online shows as Auto.
        /// </summary>
        private void LoadSettings()
        {
            mode = Settings.NetworkMode;
            switch (Settings.NetworkMode)
            {
                case NetworkMode.Offline:
                    radioButtonOffline.Checked = true;
                    break;
                case NetworkMode.Online:
                    radioButtonOnline.Checked = true;
                    break;
                default:
                    radioButtonAuto.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Maps the checked radio button back to a mode, falling back to Auto if none is checked.
        /// It then saves and lets the provider react to the new mode.
        /// </summary>
        private void SaveSettings()
        {
            if (radioButtonAuto.Checked)
                Settings.NetworkMode = NetworkMode.Auto;
            else if (radioButtonOffline.Checked)
                Settings.NetworkMode = NetworkMode.Offline;
            else if (radioButtonOnline.Checked)
                Settings.NetworkMode = NetworkMode.Online;
            else
                Settings.NetworkMode = NetworkMode.Auto;
            // Save raises SettingsSaved, which the application uses to update the boot launch
            // entry.
            Settings.Save();
            if (provider != null)
                provider.ChangeNetworkStatus();
        }

        /// <summary>
        /// Always passes, so OK always saves and closes.
        /// </summary>
        private bool ValidateSettings()
        {
            return true;
        }

        #region Events

        private void ButtonCancelClick(object sender, EventArgs e)
        {
            Close();
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            if (ValidateSettings())
            {
                SaveSettings();
                Close();
            }
        }
        /// <summary>
        /// Switches the window between uploading and idle. The busy branch calls the provider
        /// without a null check, so it is reached only from the upload button, which is disabled
        /// when there is no provider.
        /// </summary>
        void ChangeBusyStatus(bool isBusy)
        {
            if (isBusy)
            {
                // Online is forced only in memory and is not saved. The user's mode is kept in
                // mode and restored when busy ends.
                mode = Settings.NetworkMode;
                Settings.NetworkMode = NetworkMode.Online;
                provider.ChangeNetworkStatus();

                buttonUpload.Text = "Cancel";
                labelUploading.Visible = true;
                labelUploadProgress.Visible = true;
                labelUploading.Text = "Uploading...";

                // While the mode is forced to Online, the user cannot save it or close the window.
                buttonCancel.Enabled = false;
                buttonOK.Enabled = false;
                radioButtonAuto.Enabled = false;
                radioButtonOffline.Enabled = false;
                radioButtonOnline.Enabled = false;
            }
            else
            {
                // Writes back the mode stored on entering busy. When called from the constructor,
                // this is the mode LoadSettings read.
                Settings.NetworkMode = mode;
                if (provider != null)
                    provider.ChangeNetworkStatus();
                buttonUpload.Enabled = provider != null;
                buttonUpload.Text = "Sync/Upload";
                labelUploading.Text = "Uploaded";

                buttonCancel.Enabled = true;
                buttonOK.Enabled = true;
                radioButtonAuto.Enabled = true;
                radioButtonOffline.Enabled = true;
                radioButtonOnline.Enabled = true;
            }
        }
        private void buttonUpload_Click(object sender, EventArgs e)
        {
            // A running timer means an upload is in progress, so a second click cancels it.
            if (timer.Enabled)
            {
                ChangeBusyStatus(false);
                labelUploading.Text = "Cancelled";
                timer.Enabled = false;
                try
                {
                    // Any exception from aborting is ignored; the UI has already returned to idle
                    // above.
                    thread.Abort();
                }
                catch { }
            }
            else
            {
                // The timer starts before the upload thread does, and the first progress text uses
                // the current counts.
                timer.Enabled = true;
                ChangeBusyStatus(true);
                labelUploadProgress.Text = string.Format("{0}/{1}", totalCount - remains, totalCount);

                // The provider runs the upload on its own thread, so this handler returns at once
                // and progress comes from timer_Tick.
                thread = provider.UploadCardsAsync();
            }
        }
        private void timer_Tick(object sender, EventArgs e)
        {
            // Progress is polled once a second from the remaining offline count, not reported by
            // the upload thread. The upload counts as finished only when the count reaches zero;
            // until then the window stays busy unless the user cancels.
            remains = provider.GetOfflineCards();
            labelUploadProgress.Text = string.Format("{0}/{1}", totalCount - remains, totalCount);
            if (remains == 0)
            {
                ChangeBusyStatus(false);
                timer.Enabled = false;
            }
        }

        #endregion

        #region Designer

        System.ComponentModel.IContainer components;
        IDScan.CE.Windows.Controls.ImageTextButton buttonOK;
        IDScan.CE.Windows.Controls.ImageTextButton buttonCancel;
        private TabControl tabControl1;
        private TabPage tabPageGeneral;
        private RadioButton radioButtonOffline;
        private RadioButton radioButtonOnline;
        private InputPanel inputPanel1;
        private RadioButton radioButtonAuto;
        private Label labelUploading;
        private Button buttonUpload;
        private Label labelUploadProgress;
      
      /// <summary>
      /// Sizes are set so the parts stack: the header's 22 plus the content's 275 equals the
      /// control panel's top at 297, and 297 plus 50 equals the window height of 347.
      /// </summary>
      private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonOK = new IDScan.CE.Windows.Controls.ImageTextButton();
            this.buttonCancel = new IDScan.CE.Windows.Controls.ImageTextButton();
            this.tabPageGeneral = new System.Windows.Forms.TabPage();
            this.labelUploadProgress = new System.Windows.Forms.Label();
            this.labelUploading = new System.Windows.Forms.Label();
            this.buttonUpload = new System.Windows.Forms.Button();
            this.radioButtonOffline = new System.Windows.Forms.RadioButton();
            this.radioButtonOnline = new System.Windows.Forms.RadioButton();
            this.radioButtonAuto = new System.Windows.Forms.RadioButton();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.panelControl.SuspendLayout();
            this.panelContent.SuspendLayout();
            this.tabPageGeneral.SuspendLayout();
            this.tabControl1.SuspendLayout();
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
            // tabPageGeneral
            // 
            this.tabPageGeneral.Controls.Add(this.labelUploadProgress);
            this.tabPageGeneral.Controls.Add(this.labelUploading);
            this.tabPageGeneral.Controls.Add(this.buttonUpload);
            this.tabPageGeneral.Controls.Add(this.radioButtonOffline);
            this.tabPageGeneral.Controls.Add(this.radioButtonOnline);
            this.tabPageGeneral.Controls.Add(this.radioButtonAuto);
            this.tabPageGeneral.Location = new System.Drawing.Point(4, 25);
            this.tabPageGeneral.Name = "tabPageGeneral";
            this.tabPageGeneral.Size = new System.Drawing.Size(225, 246);
            this.tabPageGeneral.Text = "Offline/Online";
            // 
            // labelUploadProgress
            // 
            this.labelUploadProgress.Location = new System.Drawing.Point(4, 169);
            this.labelUploadProgress.Name = "labelUploadProgress";
            this.labelUploadProgress.Size = new System.Drawing.Size(218, 20);
            this.labelUploadProgress.Text = "0/0";
            this.labelUploadProgress.Visible = false;
            // 
            // labelUploading
            // 
            this.labelUploading.Location = new System.Drawing.Point(4, 145);
            this.labelUploading.Name = "labelUploading";
            this.labelUploading.Size = new System.Drawing.Size(147, 20);
            this.labelUploading.Text = "Uploading...";
            this.labelUploading.Visible = false;
            // 
            // buttonUpload
            // 
            this.buttonUpload.Location = new System.Drawing.Point(4, 94);
            this.buttonUpload.Name = "buttonUpload";
            this.buttonUpload.Size = new System.Drawing.Size(112, 44);
            this.buttonUpload.TabIndex = 3;
            this.buttonUpload.Text = "Sync/Upload";
            this.buttonUpload.Click += new System.EventHandler(this.buttonUpload_Click);
            // 
            // radioButtonOffline
            // 
            this.radioButtonOffline.Location = new System.Drawing.Point(3, 56);
            this.radioButtonOffline.Name = "radioButtonOffline";
            this.radioButtonOffline.Size = new System.Drawing.Size(100, 20);
            this.radioButtonOffline.TabIndex = 2;
            this.radioButtonOffline.Text = "Offline";
            // 
            // radioButtonOnline
            // 
            this.radioButtonOnline.Location = new System.Drawing.Point(4, 30);
            this.radioButtonOnline.Name = "radioButtonOnline";
            this.radioButtonOnline.Size = new System.Drawing.Size(100, 20);
            this.radioButtonOnline.TabIndex = 1;
            this.radioButtonOnline.Text = "Online";
            // 
            // radioButtonAuto
            // 
            this.radioButtonAuto.Location = new System.Drawing.Point(4, 4);
            this.radioButtonAuto.Name = "radioButtonAuto";
            this.radioButtonAuto.Size = new System.Drawing.Size(100, 20);
            this.radioButtonAuto.TabIndex = 0;
            this.radioButtonAuto.Text = "Auto";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageGeneral);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(233, 275);
            this.tabControl1.TabIndex = 24;
            // 
            // NetworkSettingsWindow
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Name = "NetworkSettingsWindow";
            this.Size = new System.Drawing.Size(233, 347);
            this.panelControl.ResumeLayout(false);
            this.panelContent.ResumeLayout(false);
            this.tabPageGeneral.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
