// The scan window's small dialogs: alerts, group comments, the online check, the photo and the
// note editors.
using System;
using System.Drawing;
using System.Windows.Forms;
using IDScan.CE.Windows.Forms;

namespace VSOnlineCE.Scan
{
    /// <summary>
    /// A message with OK and, where the dialog offers one, a button that goes on to something else.
    /// </summary>
    public class MessageDialog : Form
    {
        private readonly Label _message = new Label();
        private readonly Button _choice = new Button();
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel();

        protected MessageDialog(string title, string choice)
        {
            Text = title;
            Size = new Size(240, 200);
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            _message.Dock = DockStyle.Fill;
            _buttons.Dock = DockStyle.Bottom;
            _buttons.Height = 32;
            var ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            _buttons.Controls.Add(ok);
            if (choice != null)
            {
                _choice.Text = choice;
                _choice.Click += delegate { ChoiceSelected = true; DialogResult = DialogResult.OK; };
                _buttons.Controls.Add(_choice);
            }
            Controls.Add(_message);
            Controls.Add(_buttons);
            AcceptButton = ok;
        }

        public string Message
        {
            get { return _message.Text; }
            set { _message.Text = value; }
        }

        /// <summary>
        /// True when the dialog was left through its second button.
        /// </summary>
        protected bool ChoiceSelected { get; private set; }
    }

    /// <summary>
    /// The card was scanned shortly before; the user may go on to tag it.
    /// </summary>
    public class MultiScanAlertForm : MessageDialog
    {
        public MultiScanAlertForm()
            : base("Repeat scan", "Tag")
        {
        }

        public DateTime Time { get; set; }

        public bool IsTagSelected
        {
            get { return ChoiceSelected; }
        }
    }

    /// <summary>
    /// The card is on a watch list; the user may go on to tag it.
    /// </summary>
    public class AlertListForm : MessageDialog
    {
        public AlertListForm()
            : base("Alert", "Tag")
        {
        }

        public bool IsTagSelected
        {
            get { return ChoiceSelected; }
        }
    }

    public class GroupCommentForm : MessageDialog
    {
        public GroupCommentForm()
            : base("Group comments", null)
        {
        }
    }

    /// <summary>
    /// Offline scanning stopped: the service was not reached for 72 hours. The user may switch to
    /// the network settings.
    /// </summary>
    public class OnlineCheckForm : MessageDialog
    {
        public OnlineCheckForm()
            : base("Online check", "Network settings")
        {
            Message = "The service has not been reached for 72 hours. Please go online to continue scanning.";
        }

        public bool SwitchSelected
        {
            get { return ChoiceSelected; }
        }
    }

    /// <summary>
    /// Shows the card holder's photo; the camera button goes on to take a new one.
    /// </summary>
    public class ImageForm : Form
    {
        private readonly PictureBox _picture = new PictureBox();
        private readonly Button _camera = new Button();

        public ImageForm()
        {
            Text = "Picture";
            Size = new Size(240, 320);
            StartPosition = FormStartPosition.Manual;
            _picture.Dock = DockStyle.Fill;
            _picture.SizeMode = PictureBoxSizeMode.Zoom;
            var buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 32;
            _camera.Text = "Camera";
            _camera.Click += delegate { ShowCamera = true; DialogResult = DialogResult.OK; };
            var close = new Button();
            close.Text = "Close";
            close.DialogResult = DialogResult.Cancel;
            buttons.Controls.Add(_camera);
            buttons.Controls.Add(close);
            Controls.Add(_picture);
            Controls.Add(buttons);
        }

        public Image Image
        {
            get { return _picture.Image; }
            set { _picture.Image = value; }
        }

        /// <summary>
        /// True when the user asked for the camera.
        /// </summary>
        public bool ShowCamera { get; private set; }

        public void HideCameraButton()
        {
            _camera.Visible = false;
        }
    }

    /// <summary>
    /// Edits the phone, e-mail and comments of a card; the holder is shown above them.
    /// </summary>
    public class CommentEditForm : DialogForm
    {
        private readonly Label _holder = new Label();
        private readonly TextBox _phone = new TextBox();
        private readonly TextBox _email = new TextBox();
        private readonly TextBox _comments = new TextBox();
        private string _firstName, _lastName, _jurisdictionCode, _licenseId;

        public CommentEditForm()
        {
            Title = "Note";
            Size = new Size(240, 320);
            _comments.Multiline = true;
            _comments.Height = 80;
            var layout = new TableLayoutPanel();
            layout.Dock = DockStyle.Fill;
            layout.ColumnCount = 1;
            _holder.AutoSize = true;
            layout.Controls.Add(_holder);
            AddField(layout, "Phone", _phone);
            AddField(layout, "E-mail", _email);
            AddField(layout, "Comments", _comments);
            panelContent.Controls.Add(layout);
        }

        private static void AddField(TableLayoutPanel layout, string name, TextBox box)
        {
            var label = new Label();
            label.Text = name;
            label.AutoSize = true;
            box.Dock = DockStyle.Fill;
            layout.Controls.Add(label);
            layout.Controls.Add(box);
        }

        private void ShowHolder()
        {
            _holder.Text = string.Format("{0} {1}{2}{3} {4}", _firstName, _lastName, Environment.NewLine, _jurisdictionCode, _licenseId);
        }

        public string Phone { get { return _phone.Text; } set { _phone.Text = value; } }
        public string Email { get { return _email.Text; } set { _email.Text = value; } }
        public string Comments { get { return _comments.Text; } set { _comments.Text = value; } }
        public string FirstName { get { return _firstName; } set { _firstName = value; ShowHolder(); } }
        public string LastName { get { return _lastName; } set { _lastName = value; ShowHolder(); } }
        public string JurisdictionCode { get { return _jurisdictionCode; } set { _jurisdictionCode = value; ShowHolder(); } }
        public string LicenseID { get { return _licenseId; } set { _licenseId = value; ShowHolder(); } }
    }

    /// <summary>
    /// Edits the comments of a card.
    /// </summary>
    public class SimpleCommentEditForm : DialogForm
    {
        private readonly TextBox _comments = new TextBox();

        public SimpleCommentEditForm(string comments)
        {
            Title = "Comments";
            Size = new Size(240, 200);
            _comments.Multiline = true;
            _comments.Dock = DockStyle.Fill;
            _comments.Text = comments;
            panelContent.Controls.Add(_comments);
        }

        public string Comments
        {
            get { return _comments.Text; }
        }
    }
}
