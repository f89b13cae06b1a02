// Test helper: runs the program as Main starts it on its own thread and works its windows from
// the test, as a user would.
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VSOnlineService.StandIn;
using Xunit;

namespace VSOnlineCE.Tests
{
    static class UiHelper
    {
        public static Thread StartProgram()
        {
            MethodInfo main = typeof(VSOnlineCE.Application).Assembly.EntryPoint;
            var thread = new Thread(delegate() { main.Invoke(null, main.GetParameters().Length == 0 ? null : new object[] { new string[0] }); });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }

        /// <summary>
        /// The visible form of that type, once it shows.
        /// </summary>
        public static Form WaitForForm(string typeName)
        {
            Form found = null;
            ServiceHelper.WaitFor(delegate
            {
                foreach (Form form in System.Windows.Forms.Application.OpenForms)
                {
                    if (form.GetType().Name == typeName && form.Visible)
                    {
                        found = form;
                        return true;
                    }
                }
                return false;
            });
            // Lets the window finish its start-up work (it may pump messages while busy).
            Thread.Sleep(1000);
            if (found == null)
            {
                string open = string.Empty;
                foreach (Form form in System.Windows.Forms.Application.OpenForms)
                {
                    open += form.GetType().Name + (form.Visible ? "+ " : "- ");
                }
                throw new TimeoutException(typeName + " did not show; open: " + open);
            }
            return found;
        }

        /// <summary>
        /// Clicks the button with that text, on the form's thread, without waiting for what it opens.
        /// </summary>
        public static void Click(Control form, string text)
        {
            form.BeginInvoke((MethodInvoker)delegate { Find(form, text).PerformClick(); });
        }

        /// <summary>
        /// Clicks the button that closes a dialog, and waits until it has gone.
        /// </summary>
        public static void Dismiss(Form dialog, string text)
        {
            Click(dialog, text);
            ServiceHelper.WaitFor(delegate { return !dialog.Visible; });
            Thread.Sleep(300);
        }

        public static void Run(Control form, MethodInvoker action)
        {
            form.BeginInvoke(action);
        }

        public static T Get<T>(Control form, Func<T> read)
        {
            return (T)form.Invoke(read);
        }

        /// <summary>
        /// The texts of the labels inside the control, joined by '|'.
        /// </summary>
        public static string Texts(Control control)
        {
            return Get(control, delegate
            {
                var texts = new System.Text.StringBuilder();
                AddTexts(control, texts);
                return texts.ToString();
            });
        }

        private static void AddTexts(Control parent, System.Text.StringBuilder texts)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is Label)
                {
                    texts.Append(control.Text).Append('|');
                }
                AddTexts(control, texts);
            }
        }

        /// <summary>
        /// The text of a message box the program shows.
        /// </summary>
        public static string MessageText(Form messageBox)
        {
            return (string)messageBox.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(messageBox);
        }

        /// <summary>
        /// A private field of a window, such as one of its buttons.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void WaitForText(Control form, string expected, Func<string> read)
        {
            ServiceHelper.WaitFor(delegate { return Get(form, read) == expected; });
            Assert.Equal(expected, Get(form, read));
        }

        public static void WaitUntil(Control form, Func<bool> condition)
        {
            ServiceHelper.WaitFor(delegate { return Get(form, condition); });
            Assert.True(Get(form, condition));
        }

        private static Button Find(Control parent, string text)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is Button && control.Text == text)
                {
                    return (Button)control;
                }
                Button inner = Find(control, text);
                if (inner != null)
                {
                    return inner;
                }
            }
            return null;
        }
    }
}

namespace VSOnlineCE.Tests
{
    /// <summary>
    /// The program running against a subscribed service stand-in, from its main window.
    /// </summary>
    sealed class ProgramSession : IDisposable
    {
        public readonly WebService Service;
        public readonly Thread Program;
        public readonly Form Main;

        public ProgramSession(WebService service)
        {
            Service = service;
            System.IO.Directory.CreateDirectory(ServiceHelper.ScannerFolder);
            foreach (string file in System.IO.Directory.GetFiles(ServiceHelper.ScannerFolder))
            {
                System.IO.File.Delete(file);
            }
            Data.Settings.Instance.IsFirstStart = false;
            Program = UiHelper.StartProgram();
            Main = UiHelper.WaitForForm("MainWindow");
        }

        public Form Open(string button, string window)
        {
            UiHelper.Click(Main, button);
            return UiHelper.WaitForForm(window);
        }

        /// <summary>
        /// Ends the program without its exit question; its windows are disposed.
        /// </summary>
        public void Dispose()
        {
            UiHelper.Run(Main, delegate
            {
                foreach (Form form in new System.Collections.ArrayList(System.Windows.Forms.Application.OpenForms))
                {
                    form.Dispose();
                }
                System.Windows.Forms.Application.ExitThread();
            });
            Program.Join(10000);
            Service.Stop();
        }
    }
}
