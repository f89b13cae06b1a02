// VSOnlineCE: the program starts as Main starts it and reaches each of its windows.
using System.IO;
using System.Threading;
using System.Windows.Forms;
using VSOnlineService.StandIn;
using Xunit;

namespace VSOnlineCE.Tests
{
    public class AppStartTests
    {
        [Fact]
        public void TheProgramStartsReachesEveryWindowAndAsksBeforeExit()
        {
            WebService service = ServiceHelper.Start(true);
            Directory.CreateDirectory(ServiceHelper.ScannerFolder);
            // With IsFirstStart set, the first window awaited is SettingsWindow and not
            // MainWindow; the assertion after it checks that the flag is already cleared by the
            // time that window appears.
            Data.Settings.Instance.IsFirstStart = true;
            // The program runs on its own thread; IsAlive on that thread is what shows later that
            // answering No keeps it running.
            Thread program = UiHelper.StartProgram();
            try
            {
                Form settings = UiHelper.WaitForForm("SettingsWindow");
                Assert.False(Data.Settings.Instance.IsFirstStart);
                UiHelper.Dismiss(settings, "Cancel");
                Form main = UiHelper.WaitForForm("MainWindow");

                // Each pair is a main-window button caption followed by the form type name that
                // the click must open.
                foreach (string[] window in new[] {
                    new[] { "Scan", "ScanWindow" }, new[] { "History", "HistoryWindow" },
                    new[] { "Settings", "SettingsWindow" }, new[] { "Network Settings", "NetworkSettingsWindow" } })
                {
                    UiHelper.Click(main, window[0]);
                    Form opened = UiHelper.WaitForForm(window[1]);
                    // The main window must stay hidden while a child window is open; closing the
                    // child must bring MainWindow back before the next button is clicked.
                    Assert.False(UiHelper.Get(main, () => main.Visible));
                    UiHelper.Run(opened, opened.Close);
                    UiHelper.WaitForForm("MainWindow");
                }

                UiHelper.Click(main, "Exit");
                // Answering No to the exit question must leave both the thread and the visible
                // main window in place.
                UiHelper.Dismiss(UiHelper.WaitForForm("MessageBoxForm"), "No");
                Assert.True(program.IsAlive, "still running");
                Assert.True(UiHelper.Get(main, () => main.Visible), "main window shown");

                UiHelper.Click(main, "Exit");
                UiHelper.Dismiss(UiHelper.WaitForForm("MessageBoxForm"), "Yes");
                // The wait comes before the assertion so that the check does not race the program
                // thread's shutdown; the log file must then end with the terminating line and a
                // newline.
                ServiceHelper.WaitFor(() => main.IsDisposed);
                Assert.True(main.IsDisposed, "main window closed");
                Assert.EndsWith("Log terminated." + System.Environment.NewLine, File.ReadAllText(IDScan.CE.Log.FileName));
            }
            finally
            {
                service.Stop();
            }
        }
    }
}
