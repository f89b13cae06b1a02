/*
 * Runs a full-screen camera dialog that previews into a panel and captures a still picture into
 * the pictures folder, leaving its path in FileName. ShowDialog starts a one-shot timer whose tick
 * opens the camera on the panel, sizes a 4:3 output and creates a message window for capture
 * notifications. The tick then applies the saved flash mode and starts preview. The
 * Preview/Capture button toggles between restarting preview and capturing, using its own text as
 * the mode state. Capture polls the folder for a file named by a timestamp, and flash changes are
 * saved to settings at once. Camera must be assigned before the dialog is shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using IDScan.CE;
using IDScan.CE.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using IDScan.CE.Camera;
using VSOnlineCE.Core;
using VSOnlineCE.Data;

namespace VSOnlineCE.Scan
{
    using Application = VSOnlineCE.Data.Application;
    using Settings = VSOnlineCE.Data.Settings;
    /// <summary>
    /// Display a CameraForm
    /// </summary>
    public class CameraForm : DialogForm, IDisposable
    {
        #region Fields

        /// <summary>
        /// The button's Text doubles as the mode state read by TriggerMode. "Capture" means preview
        /// is running and the next press takes a picture; "Preview" means the next press restarts
        /// preview.
        /// </summary>
        private const string captureText = "Capture";
        private const string previewText = "Preview";
        /// <summary>
        /// Created in OpenCamera only after the camera has been opened and sized. A null value is
        /// how TimerOnTick learns that opening failed.
        /// </summary>
        private MsgWindow _messageWindow;
        private Timer _timer;

        private System.ComponentModel.IContainer components;
        private Label labelWait;
        private Panel panelCamera;
        private Panel panelControl;
        private Button buttonPreviewCapture;
        private Button button2;
        private Button button1;
        private RadioButton radioButtonFlashAuto;
        private RadioButton radioButtonFlashOff;
        private RadioButton radioButtonFlashOn;
        private Label label2;
        private Button buttonCamOK;
        private Button buttonCamClose;

        #endregion

        public ICamera Camera { get; set; }

        public CardScan Card { get; set; }

        /// <summary>
        /// Full path to the resultant captured file
        /// </summary>
        public string FileName { get; set; }

        public CameraForm()
        {
            InitializeComponent();
            // The base dialog's OK and close buttons are hidden, since the camera panel has its
            // own OK and Cancel buttons whose DialogResult values end the modal dialog. The
            // controls stay disabled until the camera has started.
            buttonOK.Visible = false;
            buttonClose.Visible = false;
            panelControl.Enabled = false;
            Closed += CameraForm_Closed;
        }

        void CameraForm_Closed(object sender, EventArgs e)
        {
        }

        #region Implementation

        /// <summary>
        /// Because the class lists IDisposable again, calls through that interface, such as a using
        /// block, reach this method. It closes the camera before disposing the message window and
        /// the form.
        /// </summary>
        public new void Dispose()
        {
            // Camera and _messageWindow are null here if the camera was never set or opened.
            if (Camera != null)
                Camera.Close();
            if (_messageWindow != null)
                _messageWindow.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// Does nothing while the form is disabled, so a keypress during a capture's polling does
        /// not start another toggle.
        /// </summary>
        private void OnEnterKeyPress()
        {
            if (Enabled)
            {
                TriggerMode();
            }
        }

        /// <summary>
        /// Hides the base method, so the full-screen sizing and the timer apply only when the
        /// method is called through a CameraForm reference. FileName is cleared first so that a
        /// dialog cancelled before any capture returns an empty path.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            this.Location = new Point(0, 0);
            this.Size = Screen.PrimaryScreen.Bounds.Size;
            FileName = string.Empty;

            // The 100 ms timer defers camera setup until the modal loop is running, so the dialog
            // appears with its wait label before the camera is opened.
            _timer = new Timer();
            _timer.Interval = 100;
            _timer.Tick += TimerOnTick;
            _timer.Enabled = true;

            return base.ShowDialog();
        }

        private void TimerOnTick(object sender, EventArgs eventArgs)
        {
            // An ObjectDisposedException during setup ends it silently. Other exceptions,
            // including the VsOnlineException thrown by OpenCamera for a null Camera, leave the
            // tick handler.
            try
            {
                // Stopped and disposed first so that the setup runs only once.
                _timer.Enabled = false;
                _timer.Dispose();

                OpenCamera();
                // The message window exists only once the camera has opened; a camera that did not
                // open is neither set up nor started, and the dialog closes.
                if (_messageWindow == null)
                {
                    MessageBox.Show("Camera initialisation failed.", ProductInfo.ProductName);
                    Close();
                    return;
                }

                // Setting a radio button below raises radioButtonFlash_CheckedChanged, which
                // applies the mode again and saves settings. With a stored On nothing fires,
                // because On is already checked by the designer. A value outside the three cases
                // still goes to the camera but leaves the On button checked.
                FlashMode flashMode = (FlashMode)Settings.Instance.CameraFlashMode;
                Camera.SetFlashMode(flashMode);

                switch (flashMode)
                {
                    case FlashMode.On:
                        radioButtonFlashOn.Checked = true;
                        break;
                    case FlashMode.Off:
                        radioButtonFlashOff.Checked = true;
                        break;
                    case FlashMode.Auto:
                        radioButtonFlashAuto.Checked = true;
                        break;
                }

                // Preview begins here, matching the initial "Capture" button text.
                Camera.Start();

                labelWait.Visible = false;
                panelControl.Enabled = true;
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Errors from Open and SetSize are logged and swallowed, leaving _messageWindow null. Only
        /// a missing Camera throws, and it does so before the try.
        /// </summary>
        private void OpenCamera()
        {
            var camera = Camera;
            if (camera == null)
            {
                throw new VsOnlineException("Camera initialisation failed.");
            }
            try
            {
                camera.Open(panelCamera.Handle);

                // The output keeps a 4:3 ratio inside the panel less a 2-pixel margin and is
                // offset to center it. For a 234x162 panel, camW is 232 and camH is 160;
                // 3*232/(4*160) = 1.0875 > 1, so the width becomes (int)(640/3) = 213 and the
                // height stays 160. The offsets are then (int)(1 + 0.5*19) = 10 and (int)(1 + 0) =
                // 1.
                const int margin = 2;
                int camW = panelCamera.Width - margin;
                int camH = panelCamera.Height - margin;

                int camOutputW, camOutputH;
                camOutputW = camW;
                camOutputH = camH;
                if (((3.0 * camOutputW) / (4.0 * camOutputH)) > 1.0)
                {
                    camOutputW = (int)((4.0 * camOutputH) / 3.0);
                }
                else
                {
                    camOutputH = (int)((3.0 * camOutputW) / 4.0);
                }

                int camSizeX = (int)(1 + 0.5 * (camW - camOutputW));
                int camSizeY = (int)(1 + 0.5 * (camH - camOutputH));

                camera.SetSize(camSizeX, camSizeY, camOutputW, camOutputH, AspectRatio.Ratio4b3);

                // The message window is only created when Open and SetSize succeed; if they throw,
                // the error is logged and _messageWindow stays null, which closes the dialog.
                _messageWindow = new MsgWindow(this);
                _messageWindow.CaptureCompleted += _messageWindow_CaptureCompleted;
                _messageWindow.CaptureFailed += _messageWindow_CaptureFailed;
            }
            catch (Exception ex)
            {
                Log.Error("Camera open error.", ex);
            }
        }

        /// <summary>
        /// Disables the form while preview restarts and re-enables it in finally, even if Start
        /// throws.
        /// </summary>
        private void SetPreviewMode()
        {
            Enabled = false;
            try
            {
                Title = "Camera";
                Camera.Start();
            }
            finally
            {
                Enabled = true;
            }
        }

        /// <summary>
        /// Runs on the UI thread and blocks it for up to ten 500 ms sleeps, about five seconds. The
        /// form and controls stay disabled throughout and are re-enabled in finally.
        /// </summary>
        private void SetCaptureMode()
        {
            panelControl.Enabled = false;
            Enabled = false;

            try
            {
                string path = Application.GetPicturesPath();
                // Hundredths of a second in the name keep captures taken at least 10 ms apart from
                // sharing a prefix. The search below only needs a file to start with this name, so
                // any suffix or extension added to it still matches.
                string filename = DateTime.Now.ToString("yyyyMMdd_HHmmssff");
                Camera.SetFile(path, filename, FileLocation.Dynamic);
                Camera.Capture();

                const string FileMask = "*";

                for (int i = 0; i < 10; i++)
                {
                    System.Threading.Thread.Sleep(500);

                    // The first file whose name starts with the timestamp wins. Its full path
                    // becomes FileName and its bare name becomes the title.
                    var files = Directory.GetFiles(path, filename + FileMask);
                    if (files.Length > 0)
                    {
                        FileName = files[0];
                        Title = Path.GetFileName(FileName);
                        return;
                    }
                }
                // After ten empty polls FileName and Title are cleared, so OK returns no path.
                FileName = string.Empty;
                Title = string.Empty;

                MessageBox.Show("Capture failed. Please, try again.", ProductInfo.ProductName);
            }
            finally
            {
                panelControl.Enabled = true;
                Enabled = true;
            }
        }

        /// <summary>
        /// Raised through the message window for a file write error. It clears FileName so the
        /// dialog result carries no picture.
        /// </summary>
        void _messageWindow_CaptureFailed(object sender, EventArgs e)
        {
            panelControl.Enabled = true;
            FileName = String.Empty;
        }

        /// <summary>
        /// Runs when the message window reports a finished capture file. It waits 500 ms, looks in
        /// the pictures folder for files starting with the current FileName and takes the first
        /// match. FileName is left unchanged when nothing is found.
        /// </summary>
        void _messageWindow_CaptureCompleted(object sender, EventArgs e)
        {
            panelControl.Enabled = true;
            // A capture that timed out cleared FileName: a bare mask would take any old picture.
            if (string.IsNullOrEmpty(FileName))
            {
                return;
            }
            System.Threading.Thread.Sleep(500);

            string path = Application.GetPicturesPath();
            const string FileMask = "*";
            var files = Directory.GetFiles(path, FileName + FileMask);

            if (files.Length < 1)
            {
                return;
            }
            FileName = files[0];
        }

        /// <summary>
        /// The on-screen button performs the same toggle as the Enter key.
        /// </summary>
        private void buttonPreviewCapture_Click(object sender, EventArgs e)
        {
            panelControl.Enabled = true;
            TriggerMode();
        }

        /// <summary>
        /// A button text matching neither case makes the press do nothing. After a capture the text
        /// becomes "Preview" even when the capture failed.
        /// </summary>
        private void TriggerMode()
        {
            switch (buttonPreviewCapture.Text)
            {
                case captureText:
                    SetCaptureMode();
                    buttonPreviewCapture.Text = previewText;
                    break;
                case previewText:
                    SetPreviewMode();
                    buttonPreviewCapture.Text = captureText;
                    break;
            }
        }

        private void radioButtonFlash_CheckedChanged(object sender, EventArgs e)
        {
            // Checking one radio button also raises this event for the one being unchecked. The
            // Checked test drops that second call, so the mode is applied and saved once per
            // change.
            var rb = sender as RadioButton;
            if (rb == null || !rb.Checked)
            {
                return;
            }

            FlashMode flashMode = FlashMode.Off;
            if (rb == radioButtonFlashOn)
            {
                flashMode = FlashMode.On;
            }
            else if (rb == radioButtonFlashOff)
            {
                flashMode = FlashMode.Off;
            }
            else if (rb == radioButtonFlashAuto)
            {
                flashMode = FlashMode.Auto;
            }
            Camera.SetFlashMode(flashMode);
            // The choice is saved at once and is read back in TimerOnTick the next time the dialog
            // opens.
            Settings.Instance.CameraFlashMode = (int)flashMode;
            Settings.Instance.Save();
        }


        #endregion

        #region Designer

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
            this.labelWait = new System.Windows.Forms.Label();
            this.panelCamera = new System.Windows.Forms.Panel();
            this.panelControl = new System.Windows.Forms.Panel();
            this.buttonCamOK = new System.Windows.Forms.Button();
            this.buttonCamClose = new System.Windows.Forms.Button();
            this.radioButtonFlashAuto = new System.Windows.Forms.RadioButton();
            this.radioButtonFlashOff = new System.Windows.Forms.RadioButton();
            this.radioButtonFlashOn = new System.Windows.Forms.RadioButton();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.buttonPreviewCapture = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.panelContent.SuspendLayout();
            this.panelCamera.SuspendLayout();
            this.panelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.panelCamera);
            this.panelContent.Controls.Add(this.panelControl);
            this.panelContent.Size = new System.Drawing.Size(234, 232);
            // 
            // buttonOK
            // 
            this.buttonOK.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonOK.Location = new System.Drawing.Point(173, 0);
            // 
            // buttonClose
            // 
            this.buttonClose.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.buttonClose.Location = new System.Drawing.Point(206, 0);
            // 
            // labelWait
            // 
            this.labelWait.Location = new System.Drawing.Point(73, 73);
            this.labelWait.Name = "labelWait";
            this.labelWait.Size = new System.Drawing.Size(128, 17);
            this.labelWait.Text = "Please, wait ...";
            // 
            // panelCamera
            // 
            this.panelCamera.Controls.Add(this.labelWait);
            this.panelCamera.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCamera.Location = new System.Drawing.Point(0, 0);
            this.panelCamera.Name = "panelCamera";
            this.panelCamera.Size = new System.Drawing.Size(234, 162);
            // 
            // panelControl
            // 
            this.panelControl.Controls.Add(this.buttonCamOK);
            this.panelControl.Controls.Add(this.buttonCamClose);
            this.panelControl.Controls.Add(this.radioButtonFlashAuto);
            this.panelControl.Controls.Add(this.radioButtonFlashOff);
            this.panelControl.Controls.Add(this.radioButtonFlashOn);
            this.panelControl.Controls.Add(this.button2);
            this.panelControl.Controls.Add(this.button1);
            this.panelControl.Controls.Add(this.buttonPreviewCapture);
            this.panelControl.Controls.Add(this.label2);
            this.panelControl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl.Location = new System.Drawing.Point(0, 162);
            this.panelControl.Name = "panelControl";
            this.panelControl.Size = new System.Drawing.Size(234, 70);
            // 
            // buttonCamOK
            // 
            this.buttonCamOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCamOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonCamOK.Location = new System.Drawing.Point(81, 29);
            this.buttonCamOK.Name = "buttonCamOK";
            this.buttonCamOK.Size = new System.Drawing.Size(72, 30);
            this.buttonCamOK.TabIndex = 7;
            this.buttonCamOK.Text = "OK";
            // 
            // buttonCamClose
            // 
            this.buttonCamClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCamClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCamClose.Location = new System.Drawing.Point(159, 29);
            this.buttonCamClose.Name = "buttonCamClose";
            this.buttonCamClose.Size = new System.Drawing.Size(72, 30);
            this.buttonCamClose.TabIndex = 8;
            this.buttonCamClose.Text = "Cancel";
            // 
            // radioButtonFlashAuto
            // 
            this.radioButtonFlashAuto.Location = new System.Drawing.Point(121, 4);
            this.radioButtonFlashAuto.Name = "radioButtonFlashAuto";
            this.radioButtonFlashAuto.Size = new System.Drawing.Size(52, 20);
            this.radioButtonFlashAuto.TabIndex = 5;
            this.radioButtonFlashAuto.Text = "Auto";
            this.radioButtonFlashAuto.CheckedChanged += new System.EventHandler(this.radioButtonFlash_CheckedChanged);
            // 
            // radioButtonFlashOff
            // 
            this.radioButtonFlashOff.Location = new System.Drawing.Point(81, 4);
            this.radioButtonFlashOff.Name = "radioButtonFlashOff";
            this.radioButtonFlashOff.Size = new System.Drawing.Size(42, 20);
            this.radioButtonFlashOff.TabIndex = 4;
            this.radioButtonFlashOff.Text = "Off";
            this.radioButtonFlashOff.CheckedChanged += new System.EventHandler(this.radioButtonFlash_CheckedChanged);
            // 
            // radioButtonFlashOn
            // 
            this.radioButtonFlashOn.Checked = true;
            this.radioButtonFlashOn.Location = new System.Drawing.Point(41, 4);
            this.radioButtonFlashOn.Name = "radioButtonFlashOn";
            this.radioButtonFlashOn.Size = new System.Drawing.Size(41, 20);
            this.radioButtonFlashOn.TabIndex = 3;
            this.radioButtonFlashOn.Text = "On";
            this.radioButtonFlashOn.CheckedChanged += new System.EventHandler(this.radioButtonFlash_CheckedChanged);
            // 
            // button2
            // 
            this.button2.Dock = System.Windows.Forms.DockStyle.Top;
            this.button2.Location = new System.Drawing.Point(0, 0);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(234, 2);
            this.button2.TabIndex = 2;
            // 
            // button1
            // 
            this.button1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.button1.Location = new System.Drawing.Point(0, 68);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(234, 2);
            this.button1.TabIndex = 1;
            // 
            // buttonPreviewCapture
            // 
            this.buttonPreviewCapture.Location = new System.Drawing.Point(3, 29);
            this.buttonPreviewCapture.Name = "buttonPreviewCapture";
            this.buttonPreviewCapture.Size = new System.Drawing.Size(72, 30);
            this.buttonPreviewCapture.TabIndex = 0;
            this.buttonPreviewCapture.Text = captureText;
            this.buttonPreviewCapture.Click += new System.EventHandler(this.buttonPreviewCapture_Click);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 5);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 20);
            this.label2.Text = "Flash:";
            // 
            // CameraForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(234, 256);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CameraForm";
            this.Title = "Camera";
            this.panelContent.ResumeLayout(false);
            this.panelCamera.ResumeLayout(false);
            this.panelControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Nested types

        /// <summary>
        /// Receives window messages posted for the camera on the thread that owns the window. It
        /// turns them into calls on the camera or into the two capture events.
        /// </summary>
        private class MsgWindow : MessageWindow
        {
            public event EventHandler CaptureCompleted;
            public event EventHandler CaptureFailed;

            public const int WM_USER = 0x0400;
            /// <summary>
            /// WM_USER is 0x0400, so this message is 0x07F1.
            /// </summary>
            public const int WM_APP_EVENT_NOTIFY = WM_USER + 0x3f1;
            public const int WM_MEDIA_EVENT = 0x101;

            public const int EC_CAP_FILE_COMPLETED = 0x101;
            public const int EC_CAP_FILE_WRITE_ERROR = 0x104;

            private CameraForm _cameraBox;

            public MsgWindow(CameraForm cameraBox)
            {
                _cameraBox = cameraBox;
            }

            protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message msg)
            {
                try
                {
                    switch (msg.Msg)
                    {
                        case WM_APP_EVENT_NOTIFY:
                            ICamera camera;
                            // WParam selects the action: 100 suspends the camera and 101 resumes
                            // it. WM_MEDIA_EVENT (0x101, that is 257, not 101) carries a capture
                            // event code in LParam.
                            switch ((int)msg.WParam)
                            {
                                case 100:
                                    camera = _cameraBox.Camera;
                                    if (camera != null)
                                        camera.Suspend();
                                    break;
                                case 101:
                                    camera = _cameraBox.Camera;
                                    if (camera != null)
                                        camera.Resume();
                                    break;
                                case WM_MEDIA_EVENT:
                                    switch ((int)msg.LParam)
                                    {
                                        case EC_CAP_FILE_COMPLETED:
                                            // The handler is copied to a local before the null
                                            // test, so an unsubscribe between the test and the
                                            // call cannot lead to a null call.
                                            var capComp = CaptureCompleted;
                                            if (capComp != null)
                                            {
                                                capComp(this, EventArgs.Empty);
                                            }
                                            break;
                                        case EC_CAP_FILE_WRITE_ERROR:
                                            var capFail = CaptureFailed;
                                            if (capFail != null)
                                            {
                                                capFail(this, EventArgs.Empty);
                                            }
                                            break;
                                    }
                                    break;
                            }
                            break;
                    }
                }
                catch (Exception ex) //catch everything
                {
                    // Errors during handling are logged rather than thrown. base.WndProc below
                    // still runs for every message, whether handled or not.
                    Log.Error("Window message processing error.", ex);
                }
                base.WndProc(ref msg);
            }
        }

        #endregion


    }
}
