// Stands in for the framework's windows: full-screen forms shown one over another; closing one
// shows the window it was opened from, and closing the root window ends the program.
using System.ComponentModel;
using System.Windows.Forms;
using IDScan.CE.Windows.IoC;

namespace IDScan.CE.Windows
{
    public interface IWindowManager
    {
        /// <summary>
        /// Raised before the root window closes; setting Cancel keeps the program open.
        /// </summary>
        event CancelEventHandler ApplicationClosing;

        /// <summary>
        /// Raised when the root window has closed, before the program exits.
        /// </summary>
        event System.EventHandler ApplicationExiting;
    }

    internal sealed class WindowManager : IWindowManager
    {
        public event CancelEventHandler ApplicationClosing;
        public event System.EventHandler ApplicationExiting;

        internal static WindowManager Current;

        internal bool RaiseClosing()
        {
            var args = new CancelEventArgs();
            CancelEventHandler handler = ApplicationClosing;
            if (handler != null)
            {
                handler(this, args);
            }
            return !args.Cancel;
        }

        internal void RaiseExiting()
        {
            System.EventHandler handler = ApplicationExiting;
            if (handler != null)
            {
                handler(this, System.EventArgs.Empty);
            }
        }
    }

    public class Window : Form
    {
        private readonly IServiceLocator _serviceLocator;
        private readonly Window _next;

        public Window()
            : this(null, null)
        {
        }

        /// <summary>
        /// next is the window shown again when this one closes; null for the root window.
        /// </summary>
        public Window(IServiceLocator serviceLocator, Window next)
        {
            _serviceLocator = serviceLocator;
            _next = next;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            MaximizeBox = false;
        }

        public IServiceLocator ServiceLocator
        {
            get { return _serviceLocator; }
        }

        /// <summary>
        /// Shows this window full-screen, as on the device, in place of the one it was opened from.
        /// </summary>
        public new void Show()
        {
            Bounds = Screen.PrimaryScreen.Bounds;
            if (_next != null)
            {
                _next.Hide();
            }
            base.Show();
            OnShown();
        }

        /// <summary>
        /// Runs each time the window is shown, also when a window opened from it closes.
        /// </summary>
        protected virtual void OnShown()
        {
        }

        /// <summary>
        /// Runs when the window closes.
        /// </summary>
        protected virtual void OnClosing()
        {
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (_next == null && WindowManager.Current != null && !WindowManager.Current.RaiseClosing())
            {
                e.Cancel = true;
                return;
            }
            OnClosing();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (_next != null)
            {
                _next.Show();
            }
            else if (WindowManager.Current != null)
            {
                WindowManager.Current.RaiseExiting();
                System.Windows.Forms.Application.ExitThread();
            }
        }
    }

    /// <summary>
    /// A window laid out as a header, the content and a bar of controls at the bottom.
    /// </summary>
    public class LayoutWindow : Window
    {
        protected Panel panelHeader;
        protected Panel panelContent;
        protected Panel panelControl;

        public LayoutWindow()
            : this(null, null)
        {
        }

        public LayoutWindow(IServiceLocator serviceLocator, Window next)
            : base(serviceLocator, next)
        {
            panelContent = new Panel();
            panelContent.Dock = DockStyle.Fill;
            panelHeader = new Panel();
            panelHeader.Dock = DockStyle.Top;
            panelControl = new Panel();
            panelControl.Dock = DockStyle.Bottom;
            Controls.Add(panelContent);
            Controls.Add(panelHeader);
            Controls.Add(panelControl);
        }
    }
}
