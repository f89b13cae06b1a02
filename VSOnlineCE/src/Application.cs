/*
 * Prepares and runs the application: it installs a last-resort handler for unhandled exceptions,
 * registers the factory methods behind the app's services, and sets up first-run state, folders
 * and registry keys while a splash form is shown. Run attaches the AppDomain handler and then
 * hands control to the base Run. Saving settings rewrites the registry launch entry.
 * Window-manager events ask for confirmation on close, and on exit they close the scan provider
 * and the log.
 */
using System;
using System.Text;
using System.Windows.Forms;
using IDScan.CE;
using IDScan.CE.Windows;
using IDScan.CE.Windows.Forms;
using IDScan.CE.Windows.IoC;
using Microsoft.Win32;
using VSOnlineCE.Core;
using VSOnlineCE.Data;
using VSOnlineCE.Forms;
using System.IO;
using System.ComponentModel;
using VSOnlineCE.Scan;

namespace VSOnlineCE
{
    public class Application : Application<MainWindow>
    {
        /// <summary>
        /// Captured once in BeforeApplicationRun before the stored flag is cleared, so it stays
        /// true for the whole first session even though the saved settings already say otherwise.
        /// </summary>
        public static bool IsFirstRun { get; private set; }

        #region Event handlers

        private static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            HandleUnhandledException(e != null ? e.ExceptionObject : null);
        }

        #endregion
            
        /// <summary>
        /// Builds error text for three cases: null, an Exception, or some other object. It logs the
        /// text as fatal, shows it in a dialog and exits. If reporting itself fails, a plain
        /// message box is tried instead, and the finally still calls Exit even if that box throws.
        /// </summary>
        private static void HandleUnhandledException(object obj)
        {
            try
            {
                string text;

                const string message = "Unhandled exception was thrown.";

                if (obj == null)
                {
                    text = message;
                    Log.Fatal(message);
                }
                else if (obj is Exception)
                {
                    Exception exception = (Exception)obj;
                    text = exception.ToString();
                    Log.Fatal(message, exception);
                }
                else
                {
                    // A non-Exception object carries no stack trace, so its type and its ToString
                    // text are both recorded.
                    StringBuilder builder = new StringBuilder();
                    builder.AppendLine("Exception = " + obj.GetType());
                    builder.AppendLine("FullText = " + obj);
                    text = builder.ToString();
                    Log.Fatal(message + Environment.NewLine + builder);
                }

                using (UnhandledExceptionForm form = new UnhandledExceptionForm())
                {
                    form.ErrorText = text;
                    form.ShowDialog();
                }
                // Runs only after the dialog is dismissed, so the user sees the error before the
                // app shuts down.
                System.Windows.Forms.Application.Exit();
            }
            catch (Exception ex)
            {
                try
                {
                    MessageBox.Show(
                        "Trying to catch an unhandled exception the program was crashed." + Environment.NewLine + ex,
                        Application.Title + " - Fatal error", MessageBoxButtons.OK, MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1);
                }
                finally
                {
                    System.Windows.Forms.Application.Exit();
                }
            }
        }
        public void Run()
        {
            try
            {
                // A failure to attach is reported through the same path, and startup then goes on
                // to base.Run.
                AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;
            }
            catch (Exception ex)
            {
                HandleUnhandledException(ex);
            }
            base.Run();
        }

        protected override void AddServices(IServiceRegister serviceRegister)
        {
            base.AddServices(serviceRegister);

            // Each interface maps to a static method on Factory looked up by the name in the
            // string, so renaming a Factory method means updating the matching string here.
            serviceRegister.RegisterFactoryMethod<ICardRepository>(typeof(Factory), "CreateCardRepository");
            serviceRegister.RegisterFactoryMethod<IScanProvider>(typeof(Factory), "CreateScanProvider");
            serviceRegister.RegisterFactoryMethod<IGroupRepository>(typeof(Factory), "CreateGroupRepository");
            serviceRegister.RegisterFactoryMethod<IAlertService>(typeof(Factory), "CreateAlertService");
            serviceRegister.RegisterFactoryMethod<IConnectionService>(typeof(Factory), "CreateConnectionService");
            serviceRegister.RegisterFactoryMethod<IDScan.CE.Camera.ICamera>(typeof(Factory), "CreateCamera");
        }

        protected override void BeforeApplicationRun()
        {
            base.BeforeApplicationRun();

            // DoEvents lets the splash paint before the blocking startup work below.
            SplashForm form = new SplashForm();
            form.Show();

            Application.DoEvents();

            // Subscribing before the first-run Save means that if that save raises SettingsSaved,
            // the startup registry entry is already updated.
            Data.Settings.Instance.SettingsSaved += OnSettingsSaved;
            IsFirstRun = Data.Settings.Instance.IsFirstStart;
            if (IsFirstRun)
            {
                Data.Settings.Instance.FirstStartTime = DateTime.Now;
                Data.Settings.Instance.IsFirstStart = false;
                Data.Settings.Instance.Save();
            }
            CheckDirectoryStructure();

            IWindowManager windowManager = WindowManager;
            if (windowManager != null)
            {
                windowManager.ApplicationClosing += OnApplicationClosing;
                windowManager.ApplicationExiting += OnApplicationExiting;
            }
            if (form != null)
            {
                // Keeps the splash up for at least 3000 in total: with ShowTime 1200 the thread
                // sleeps 1800, and with ShowTime 3500 it does not sleep at all.
                double time = 3000 - form.ShowTime;
                if (time > 0)
                    System.Threading.Thread.Sleep((int)time);
                form.Close();
                Application.DoEvents();
            }
        }

        
    
        #region Events

        private void OnApplicationClosing(object sender, CancelEventArgs e)
        {
            DialogResult result = MessageBox.Show("Are you sure you want to exit the program ?", Title,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            // No is the default button, so pressing Enter keeps the app open.
            e.Cancel = result == DialogResult.No;
        }

        private void OnApplicationExiting(object sender, EventArgs e)
        {
            // The provider is closed before Log.Terminate, so anything it logs while closing can
            // still be written.
            IScanProvider provider = ServiceLocator.Resolve<IScanProvider>();
            if (provider != null)
                provider.Close();
            Log.Terminate();
        }

        private void OnSettingsSaved(object sender, EventArgs e)
        {
            // Null senders and senders that are not Settings are ignored, and the registry is left
            // untouched.
            if (sender == null)
                return;

            Data.Settings settings = sender as Data.Settings;
            if (settings == null)
                return;

            HandleStartupSetting(settings);
        }

        #endregion

        #region Private methods

        private void HandleStartupSetting(Data.Settings settings)
        {

            // Opens HKLM\init for writing. If the key is missing, nothing is written. Launch105
            // gets the exe path when OpenOnSystemStartup is set, and the fixed path otherwise.
            using (RegistryKey init = Registry.LocalMachine.OpenSubKey("init", true))
            {
                if (init != null)
                {
                    string path = settings.OpenOnSystemStartup ? Data.Application.GetExePath() : @"\Windows\Startup1.exe";
                    init.SetValue("Launch105", path);
                }
            }
        }

        private void CheckDirectoryStructure()
        {
            string[] paths = new string[]
                    {
                        Data.Application.GetPicturesPath()
                    };

            foreach (var path in paths)
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }

            // Makes sure the company and product keys exist under HKCU. A failure on one path is
            // logged and the loop moves on to the next one.
            var reg = new[] { Data.Application.GetRegistryCompanyPath(), Data.Application.GetRegistryProductPath() };
            foreach (var path in reg)
            {
                RegistryKey key = null;
                try
                {
                    key = Registry.CurrentUser.OpenSubKey(path);
                    if (key == null)
                    {
                        key = Registry.CurrentUser.CreateSubKey(path);
                    }
                }
                catch (Exception e)
                {
                    Log.Error("Registry entry checking error (" + path + ")", e);
                }
                finally
                {
                    // Each opened or created key is closed here, whether or not the check
                    // succeeded.
                    if (key != null)
                        key.Close();
                }
            }
        }

        #endregion
    }
}
