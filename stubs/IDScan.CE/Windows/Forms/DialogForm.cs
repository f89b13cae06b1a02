// Stands in for the framework's dialog: a titled form with its content and OK / Close buttons.
using System;
using System.Windows.Forms;

namespace IDScan.CE.Windows.Forms
{
    public class DialogForm : Form
    {
        protected Panel panelContent;
        protected Button buttonOK;
        protected Button buttonClose;
        private bool _sipEnabled;

        public DialogForm()
        {
            panelContent = new Panel();
            panelContent.Dock = DockStyle.Fill;
            buttonOK = new Button();
            buttonOK.Text = "ok";
            buttonOK.Size = new System.Drawing.Size(30, 22);
            buttonOK.Click += delegate { ProcessOKClick(); };
            buttonClose = new Button();
            buttonClose.Text = "X";
            buttonClose.Size = new System.Drawing.Size(30, 22);
            buttonClose.Click += delegate { DialogResult = DialogResult.Cancel; };
            var bar = new Panel();
            bar.Dock = DockStyle.Top;
            bar.Height = 24;
            bar.Controls.Add(buttonOK);
            bar.Controls.Add(buttonClose);
            Controls.Add(panelContent);
            Controls.Add(bar);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// Whether the soft keyboard is up; on while the dialog shows.
        /// </summary>
        protected virtual bool SIPEnabled
        {
            get { return _sipEnabled; }
            set { _sipEnabled = value; }
        }

        /// <summary>
        /// OK closes the dialog with DialogResult.OK; returns false to keep it open.
        /// </summary>
        protected virtual bool ProcessOKClick()
        {
            DialogResult = DialogResult.OK;
            return true;
        }

        protected override void OnLoad(EventArgs e)
        {
            SIPEnabled = true;
            base.OnLoad(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            SIPEnabled = false;
            base.OnFormClosed(e);
        }
    }

    /// <summary>
    /// A small box that says what the program is busy with.
    /// </summary>
    public class WaitForm : Form
    {
        private readonly Label _label = new Label();

        public WaitForm()
        {
            _label.Dock = DockStyle.Fill;
            _label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            Controls.Add(_label);
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new System.Drawing.Size(160, 40);
            ShowInTaskbar = false;
        }

        public string Status
        {
            get { return _label.Text; }
            set { _label.Text = value; }
        }

        public static WaitForm Show(string status)
        {
            var form = new WaitForm();
            form.Status = status;
            form.Show();
            return form;
        }

        public new void Show()
        {
            base.Show();
            System.Windows.Forms.Application.DoEvents();
        }
    }
}
