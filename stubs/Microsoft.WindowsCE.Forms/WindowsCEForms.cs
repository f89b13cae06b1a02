// Stand-in for Microsoft.WindowsCE.Forms: the soft keyboard (there is none here: a flag) and
// message windows, which receive messages posted to their handle or broadcast to all of them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    /// <summary>
    /// The soft input panel; Enabled says whether it is up.
    /// </summary>
    public class InputPanel : Component
    {
        public InputPanel()
        {
        }

        public InputPanel(IContainer container)
        {
            container.Add(this);
        }

        public bool Enabled { get; set; }
    }

    public struct Message
    {
        public IntPtr HWnd { get; set; }
        public int Msg { get; set; }
        public IntPtr WParam { get; set; }
        public IntPtr LParam { get; set; }
        public IntPtr Result { get; set; }

        public static Message Create(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
        {
            var message = new Message();
            message.HWnd = hWnd;
            message.Msg = msg;
            message.WParam = wparam;
            message.LParam = lparam;
            return message;
        }
    }

    /// <summary>
    /// A window that only receives messages, on the thread that created it.
    /// </summary>
    public class MessageWindow : IDisposable
    {
        /// <summary>
        /// Posting to this handle reaches every message window.
        /// </summary>
        public static readonly IntPtr HWND_BROADCAST = new IntPtr(0xffff);

        private static readonly Dictionary<IntPtr, MessageWindow> _windows = new Dictionary<IntPtr, MessageWindow>();
        private static int _lastHandle = 0x10000;
        private readonly Control _thread = new Control();
        private readonly IntPtr _hwnd;

        public MessageWindow()
        {
            _thread.CreateControl();
            lock (_windows)
            {
                _hwnd = new IntPtr(++_lastHandle);
                _windows.Add(_hwnd, this);
            }
        }

        public IntPtr Hwnd
        {
            get { return _hwnd; }
        }

        protected virtual void WndProc(ref Message m)
        {
        }

        /// <summary>
        /// Delivers the message on the receiver's thread and returns at once.
        /// </summary>
        public static void PostMessage(ref Message m)
        {
            var receivers = new List<MessageWindow>();
            lock (_windows)
            {
                foreach (KeyValuePair<IntPtr, MessageWindow> window in _windows)
                {
                    if (m.HWnd == HWND_BROADCAST || m.HWnd == window.Key)
                    {
                        receivers.Add(window.Value);
                    }
                }
            }
            foreach (MessageWindow receiver in receivers)
            {
                Message copy = m;
                copy.HWnd = receiver._hwnd;
                receiver._thread.BeginInvoke((MethodInvoker)delegate { receiver.WndProc(ref copy); });
            }
        }

        public void Dispose()
        {
            lock (_windows)
            {
                _windows.Remove(_hwnd);
            }
            _thread.Dispose();
        }
    }
}
