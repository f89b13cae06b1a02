// VSOnlineCE history, settings and network settings windows: every action, through the windows
// as the program opens them, against the service stand-in.
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using VSOnlineCE.Core;
using VSOnlineCE.Core.Providers;
using VSOnlineCE.Core.VSOnlineService;
using VSOnlineService.StandIn;
using VSWebService.Core;
using Xunit;

namespace VSOnlineCE.Tests
{
    public class HistorySettingsTests
    {
        private static int Rows(Form history)
        {
            // Counts the rows of the DataTable bound to the grid, which is one page of history.
            return UiHelper.Get(history, () => ((DataTable)UiHelper.Field<BindingSource>(history, "bindingSource1").DataSource).Rows.Count);
        }

        private static string Page(Form history)
        {
            // The position label reads as current page over page count, for example "1/3".
            return UiHelper.Get(history, () => UiHelper.Field<Label>(history, "labelPosition").Text);
        }

        private static bool Enabled(Form window, string button)
        {
            return UiHelper.Get(window, () => UiHelper.Field<Control>(window, button).Enabled);
        }

        /// <summary>
        /// Whether the button's caption is drawn: Mono draws none that does not fit whole.
        /// </summary>
        private static bool CaptionDrawn(Button button)
        {
            using (Bitmap picture = new Bitmap(button.Width, button.Height))
            {
                button.DrawToBitmap(picture, new Rectangle(0, 0, button.Width, button.Height));
                // Only pixels at least five pixels inside the edge are scanned, so the button's
                // border is not taken for text; any pixel darker than 0.3 brightness counts as
                // drawn caption. A button ten pixels wide or less yields false.
                for (int x = 5; x < button.Width - 5; x++)
                    for (int y = 5; y < button.Height - 5; y++)
                        if (picture.GetPixel(x, y).GetBrightness() < 0.3f)
                            return true;
            }
            return false;
        }

        /// <summary>
        /// A tap-and-hold on the first row is recognised as the gesture that opens the context
        /// menu; then the menu's item is chosen.
        /// </summary>
        private static void ContextMenu(Form history, string item)
        {
            Assert.True(UiHelper.Get(history, delegate
            {
                Control grid = UiHelper.Field<Control>(history, "dataGrid1");
                // The press lands two pixels inside the first cell of row 0, so it hits the first
                // row and not its edge.
                Rectangle row = ((DataGrid)grid).GetCellBounds(0, 0);
                var press = new MouseEventArgs(MouseButtons.Left, 1, row.X + 2, row.Y + 2, 0);
                // OnMouseDown is protected, so it is invoked through reflection on the grid
                // itself.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { press });
                return UiHelper.Field<bool>(history, "showContextMenu");
            }));
            UiHelper.Run(history, UiHelper.Field<MenuItem>(history, item).PerformClick);
        }

        [Fact]
        public void HistoryPagesSearchesAndEditsThroughItsContextMenu()
        {
            WebService service = ServiceHelper.Start(true);
            // Twenty cards with ids 1000000 to 1000019; only the last one, index 19, is DOE. At
            // nine rows per page that gives three pages of 9, 9 and 2.
            for (int i = 0; i < 20; i++)
            {
                string name = i == 19 ? "DOE" : "SMITH";
                Client.CreateCard(new CreateRequest { Login = ServiceHelper.Login, Password = ServiceHelper.Password,
                    LicenseText = SelvariaTests.Pdf417(4, "DAQD" + (1000000 + i) + "\nDCS" + name + "\nDACJOHN") });
            }
            using (var session = new ProgramSession(service))
            {
                Form history = session.Open("History", "HistoryWindow");
                UiHelper.WaitForText(history, "1/3", () => Page(history));
                Assert.Equal(9, Rows(history));
                Assert.False(Enabled(history, "buttonFirst") || Enabled(history, "buttonPrev"));
                Assert.True(Enabled(history, "buttonNext") && Enabled(history, "buttonLast"));
                UiHelper.Click(history, ">");
                UiHelper.WaitForText(history, "2/3", () => Page(history));
                UiHelper.Click(history, ">>");
                UiHelper.WaitForText(history, "3/3", () => Page(history));
                Assert.Equal(2, Rows(history));
                Assert.False(Enabled(history, "buttonNext") || Enabled(history, "buttonLast"));
                UiHelper.Click(history, "<");
                UiHelper.WaitForText(history, "2/3", () => Page(history));
                UiHelper.Click(history, "<<");
                UiHelper.WaitForText(history, "1/3", () => Page(history));

                // The search text is lower case while the name is upper case, yet it must still
                // find the single DOE row.
                UiHelper.Run(history, delegate { UiHelper.Field<TextBox>(history, "searchTextBox").Text = "doe"; });
                UiHelper.Click(history, "Search");
                UiHelper.WaitUntil(history, () => Rows(history) == 1);
                UiHelper.Click(history, "Clear");
                // Clearing the search must return to a full first page with the next-page button
                // enabled.
                UiHelper.WaitUntil(history, () => Rows(history) == 9);
                Assert.Equal("1/3", Page(history));
                Assert.True(Enabled(history, "buttonNext"));

                // The history's first row is the newest card, index 19, so the comment edit must
                // arrive on service.Cards[19].
                ContextMenu(history, "commentsMenuItem");
                Form comments = UiHelper.WaitForForm("SimpleCommentEditForm");
                UiHelper.Run(comments, delegate { UiHelper.Field<TextBox>(comments, "_comments").Text = "vip guest"; });
                UiHelper.Dismiss(comments, "ok");
                ServiceHelper.WaitFor(() => service.Cards[19].Comments == "vip guest");
                Assert.Equal("vip guest", service.Cards[19].Comments);

                ContextMenu(history, "pictureMenuItem");
                Assert.Equal("There is no photo for selected scan", UiHelper.MessageText(UiHelper.WaitForForm("MessageBoxForm")));
                UiHelper.Dismiss(UiHelper.WaitForForm("MessageBoxForm"), "OK");
                var photo = new MemoryStream();
                new Bitmap(8, 8).Save(photo, System.Drawing.Imaging.ImageFormat.Png);
                // An 8x8 PNG is put straight onto the service's card, so the next picture request
                // finds a photo.
                service.Cards[19].PhotoBase64 = Convert.ToBase64String(photo.ToArray());
                ContextMenu(history, "pictureMenuItem");
                var picture = (Scan.ImageForm)UiHelper.WaitForForm("ImageForm");
                // The image form opened from history must not show its camera button.
                Assert.False(UiHelper.Get(picture, () => UiHelper.Field<Button>(picture, "_camera").Visible));
                UiHelper.Dismiss(picture, "Close");

                ContextMenu(history, "groupMenuItem");
                UiHelper.Dismiss(UiHelper.WaitForForm("SimpleGroupWindow"), "Cancel");
                UiHelper.WaitForForm("HistoryWindow");

                // After the service stops, reopening the history must report that data cannot be
                // fetched.
                service.Stop();
                UiHelper.Click(history, "Close");
                session.Open("History", "HistoryWindow");
                Assert.StartsWith("Cannot fetch data", UiHelper.MessageText(UiHelper.WaitForForm("MessageBoxForm")));
            }
        }

        [Fact]
        public void SettingsLoadSaveCancelAndVerifyWithTheService()
        {
            WebService service = ServiceHelper.Start(true);
            Data.Settings settings = Data.Settings.Instance;
            // The settings are set before the window opens, so the assertions show that the window
            // loads them.
            settings.HideScansEnabled = true;
            settings.HideScansSeconds = 20;
            settings.DisplayAddress = false;
            settings.OpenOnSystemStartup = false;
            settings.ValidAge = 18;
            // The "init" key is created up front; saving with start-up enabled must write the
            // executable path into it as Launch105.
            Registry.LocalMachine.CreateSubKey("init").Close();
            using (var session = new ProgramSession(service))
            {
                Form window = session.Open("Settings", "SettingsWindow");
                Assert.True(UiHelper.Get(window, () => UiHelper.Field<CheckBox>(window, "checkBoxHideScan").Checked));
                Assert.Equal(20m, UiHelper.Get(window, () => UiHelper.Field<NumericUpDown>(window, "numericHideScanSeconds").Value));
                Assert.False(UiHelper.Get(window, () => UiHelper.Field<CheckBox>(window, "checkDisplayAddress").Checked));
                Assert.Equal("demo", UiHelper.Get(window, () => UiHelper.Field<TextBox>(window, "textBoxLogin").Text));

                UiHelper.Run(window, delegate { UiHelper.Field<CheckBox>(window, "checkDisplayAddress").Checked = true; });
                // Cancel must discard the checkbox change.
                UiHelper.Dismiss(window, "Cancel");
                Assert.False(settings.DisplayAddress);

                window = session.Open("Settings", "SettingsWindow");
                UiHelper.Run(window, delegate
                {
                    UiHelper.Field<TabControl>(window, "tabControl1").SelectedTab = UiHelper.Field<TabPage>(window, "tabPageSecurity");
                    UiHelper.Field<TextBox>(window, "textBoxPassword").Text = "wrong";
                });
                // The caption check is made on the security tab, where the button sits, before it
                // is clicked.
                Assert.True(UiHelper.Get(window, () => CaptionDrawn(UiHelper.Field<Button>(window, "buttonVerify"))), "Verify/Sync caption not drawn");
                UiHelper.Click(window, "Verify/Sync");
                Assert.Contains("Login Name and/or Password do not match", UiHelper.MessageText(UiHelper.WaitForForm("MessageBoxForm")));
                UiHelper.Dismiss(UiHelper.WaitForForm("MessageBoxForm"), "OK");
                UiHelper.Run(window, delegate { UiHelper.Field<TextBox>(window, "textBoxPassword").Text = ServiceHelper.Password; });
                UiHelper.Click(window, "Verify/Sync");
                Assert.Equal("Verify/Sync completed successfully", UiHelper.MessageText(UiHelper.WaitForForm("MessageBoxForm")));
                UiHelper.Dismiss(UiHelper.WaitForForm("MessageBoxForm"), "OK");
                // A successful Verify/Sync must load the service's ValidAge of 21 into the form,
                // replacing the 18 set above.
                Assert.Equal(21m, UiHelper.Get(window, () => UiHelper.Field<NumericUpDown>(window, "numericUpDownValidAge").Value));

                UiHelper.Run(window, delegate
                {
                    UiHelper.Field<CheckBox>(window, "checkDisplayAddress").Checked = true;
                    UiHelper.Field<CheckBox>(window, "checkBoxOpenOnStartup").Checked = true;
                    UiHelper.Field<NumericUpDown>(window, "numericHideScanSeconds").Value = 30;
                });
                // OK saves to the shared settings and to the product's registry key, where values
                // are stored as strings such as "30" and "True".
                UiHelper.Dismiss(window, "OK");
                Assert.True(settings.DisplayAddress);
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Data.Application.GetRegistryProductPath()))
                {
                    Assert.Equal("30", key.GetValue("HideScansSeconds"));
                    Assert.Equal("True", key.GetValue("DisplayAddress"));
                }
                using (RegistryKey init = Registry.LocalMachine.OpenSubKey("init"))
                {
                    Assert.Equal(Data.Application.GetExePath(), init.GetValue("Launch105"));
                }
            }
            Data.Settings.Instance.HideScansEnabled = false;
        }

        [Fact]
        public void NetworkModeIsSavedAndAppliedAndStoredScansUploadWithProgress()
        {
            WebService service = ServiceHelper.Start(true);
            // The state update keeps the 72-hour limit from refusing work; the store is then
            // emptied, so only the two scans stored below exist.
            Factory.CreateConnectionService().UpdateState();
            File.Delete(Path.Combine(Data.Application.GetStartupPath(), "OfflineScans.db"));
            var store = new CardStoringProvider();
            store.Store(new UploadCardRequest { LastName = "SMITH", TracksString = SelvariaTests.StripeText, TimeStamp1970Ticks = 1700000000 });
            store.Store(new UploadCardRequest { LastName = "DOE", TracksString = SelvariaTests.StripeText, TimeStamp1970Ticks = 1700000001 });
            using (var session = new ProgramSession(service))
            {
                Form window = session.Open("Network Settings", "NetworkSettingsWindow");
                Assert.True(UiHelper.Get(window, () => UiHelper.Field<RadioButton>(window, "radioButtonAuto").Checked));
                UiHelper.Run(window, delegate { UiHelper.Field<RadioButton>(window, "radioButtonOffline").Checked = true; });
                // Choosing Offline and OK must save the mode and take the client offline.
                UiHelper.Dismiss(window, "OK");
                Assert.Equal(Data.NetworkMode.Offline, Data.Settings.Instance.NetworkMode);
                Assert.False(Client.Online);

                window = session.Open("Network Settings", "NetworkSettingsWindow");
                Assert.True(UiHelper.Get(window, () => UiHelper.Field<RadioButton>(window, "radioButtonOffline").Checked));
                // Sync/Upload uploads in Offline mode too: progress reaches "2/2", the button
                // caption returns, and the saved mode stays Offline.
                UiHelper.Click(window, "Sync/Upload");
                UiHelper.WaitForText(window, "2/2", () => UiHelper.Field<Label>(window, "labelUploadProgress").Text);
                UiHelper.WaitForText(window, "Sync/Upload", () => UiHelper.Field<Button>(window, "buttonUpload").Text);
                Assert.Equal(2, service.Cards.Count);
                Assert.Equal(Data.NetworkMode.Offline, Data.Settings.Instance.NetworkMode);

                // The port is kept so that a service can be restarted on it after the failed
                // upload.
                int port = new Uri(Client.BaseAddress).Port;
                service.Stop();
                store.Store(new UploadCardRequest { LastName = "ROE", TracksString = SelvariaTests.StripeText, TimeStamp1970Ticks = 1700000002 });
                UiHelper.Dismiss(window, "Cancel");
                window = session.Open("Network Settings", "NetworkSettingsWindow");
                UiHelper.Click(window, "Sync/Upload");
                // While the upload runs, the upload button reads Cancel and OK is disabled;
                // cancelling restores both.
                UiHelper.WaitForText(window, "Cancel", () => UiHelper.Field<Button>(window, "buttonUpload").Text);
                Assert.False(Enabled(window, "buttonOK"));
                UiHelper.Click(window, "Cancel");
                UiHelper.WaitForText(window, "Sync/Upload", () => UiHelper.Field<Button>(window, "buttonUpload").Text);
                Assert.True(Enabled(window, "buttonOK"));

                // The failed upload retries in the background: let it reach a service again.
                WebService back = ServiceHelper.Start(true, port);
                Data.Settings.Instance.NetworkMode = Data.NetworkMode.Offline;
                ServiceHelper.WaitFor(() => store.GetCardsCount() == 0);
                // After the store empties, the last call is given time to reach the service before
                // it stops.
                System.Threading.Thread.Sleep(1000);
                back.Stop();
            }
            // The network mode is put back to Auto for other tests.
            Data.Settings.Instance.NetworkMode = Data.NetworkMode.Auto;
        }
    }
}
