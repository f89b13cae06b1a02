// Test helper: runs the program as Main starts it on its own thread and works its windows from
// the test, as a user would.
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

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

        public static void Run(Control form, MethodInvoker action)
        {
            form.BeginInvoke(action);
        }

        public static T Get<T>(Control form, Func<T> read)
        {
            return (T)form.Invoke(read);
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
