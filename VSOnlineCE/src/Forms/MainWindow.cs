// The program's root window: buttons to the scan, history, settings and network settings windows,
// and Exit.
using System;
using System.Drawing;
using System.Windows.Forms;
using IDScan.CE.Windows;
using IDScan.CE.Windows.Controls;
using IDScan.CE.Windows.IoC;
using VSOnlineCE.History;
using VSOnlineCE.Scan;
using VSOnlineCE.Settings;

namespace VSOnlineCE.Forms
{
    public class MainWindow : LayoutWindow
    {
        /// <summary>
        /// Limits the first-run check to the first time the window is shown; later shows skip it.
        /// </summary>
        private bool _firstShown = true;
        private readonly ImageTextButton buttonScan = new ImageTextButton();
        private readonly ImageTextButton buttonHistory = new ImageTextButton();
        private readonly ImageTextButton buttonSettings = new ImageTextButton();
        private readonly ImageTextButton buttonNetwork = new ImageTextButton();
        private readonly ImageTextButton buttonExit = new ImageTextButton();

        public MainWindow(IServiceLocator serviceLocator, Window next)
            : base(serviceLocator, next)
        {
            // The title is the product name. The header panel is hidden, and the bottom panel is
            // sized to the 50-pixel Exit button.
            Text = IDScan.CE.ProductInfo.ProductName;
            panelHeader.Visible = false;
            panelControl.Height = 50;
            // Each click creates a new window, with this window passed as its second argument.
            AddButton(panelContent, buttonNetwork, "Network Settings", delegate { new NetworkSettingsWindow(ServiceLocator, this).Show(); });
            AddButton(panelContent, buttonSettings, "Settings", delegate { new SettingsWindow(ServiceLocator, this).Show(); });
            AddButton(panelContent, buttonHistory, "History", delegate { new HistoryWindow(ServiceLocator, this).Show(); });
            AddButton(panelContent, buttonScan, "Scan", delegate { new ScanWindow(ServiceLocator, this).Show(); });
            AddButton(panelControl, buttonExit, "Exit", delegate { Close(); });
            // Exit shows its text beside its image instead of under it.
            buttonExit.Image = Properties.Resources.close_32;
            buttonExit.IsTextUnderImage = false;
        }

        /// <summary>
        /// Docks the button to the top of the given panel at 50 pixels high and wires its click
        /// handler. The panel is a parameter, so one helper serves both the content and control
        /// panels.
        /// </summary>
        private static void AddButton(Panel panel, ImageTextButton button, string text, EventHandler click)
        {
            button.Text = text;
            button.Dock = DockStyle.Top;
            button.Height = 50;
            button.Click += click;
            panel.Controls.Add(button);
        }

        /// <summary>
        /// On the program's first run the settings open on their security tab.
        /// </summary>
        protected override void OnShown()
        {
            base.OnShown();
            if (_firstShown)
            {
                _firstShown = false;
                // The flag is cleared before the first-run check, so this MainWindow opens the
                // settings window this way at most once.
                if (Application.IsFirstRun)
                {
                    // The flag is static, so it is set on the class before the window is created
                    // rather than passed to it.
                    SettingsWindow.ShowSecuritySettingsGroup = true;
                    new SettingsWindow(ServiceLocator, this).Show();
                }
            }
        }
    }

    /// <summary>
    /// Shown while the program starts.
    /// </summary>
    public class SplashForm : Form
    {
        /// <summary>
        /// Starts at construction and is reset in OnShown, so ShowTime counts from when the form
        /// appeared.
        /// </summary>
        private DateTime _shown = DateTime.Now;

        public SplashForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(240, 120);
            var label = new Label();
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Text = IDScan.CE.ProductInfo.ProductName + Environment.NewLine + "Loading ...";
            Controls.Add(label);
        }

        /// <summary>
        /// Milliseconds since the splash was shown.
        /// </summary>
        public double ShowTime
        {
            // Shown 1.5 seconds ago gives 1500; before OnShown it counts from construction.
            get { return (DateTime.Now - _shown).TotalMilliseconds; }
        }

        protected override void OnShown(EventArgs e)
        {
            _shown = DateTime.Now;
            base.OnShown(e);
        }
    }

    /// <summary>
    /// Shows the text of an error that nothing handled, until the user closes it.
    /// </summary>
    public class UnhandledExceptionForm : Form
    {
        /// <summary>
        /// Read-only, multiline and scrollable, so long error text can be read in full.
        /// </summary>
        private readonly TextBox _text = new TextBox();

        public UnhandledExceptionForm()
        {
            Text = "Unhandled exception";
            Size = new Size(240, 320);
            _text.Multiline = true;
            _text.ReadOnly = true;
            _text.ScrollBars = ScrollBars.Both;
            _text.Dock = DockStyle.Fill;
            var close = new Button();
            close.Text = "Close";
            close.Dock = DockStyle.Bottom;
            close.Click += delegate { Close(); };
            // The text box fills what the Close button, docked at the bottom, leaves free.
            Controls.Add(_text);
            Controls.Add(close);
        }

        /// <summary>
        /// The text assigned here is shown as is, and the user cannot edit it.
        /// </summary>
        public string ErrorText
        {
            get { return _text.Text; }
            set { _text.Text = value; }
        }
    }
}
