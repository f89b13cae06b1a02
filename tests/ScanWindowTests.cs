// VSOnlineCE scan window: every action, through the window as the program opens it, against the
// service stand-in and the scanner and camera stand-ins.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IDScan.CE.Camera;
using VSOnlineCE.Core;
using VSOnlineCE.Core.Providers;
using VSOnlineCE.Scan;
using VSOnlineService.StandIn;
using Xunit;

namespace VSOnlineCE.Tests
{
    /// <summary>
    /// Each test opens the scan window inside a ProgramSession, feeds card text with
    /// ServiceHelper.Drop and answers each dialog by its form name. The checks read the controls by
    /// field name through UiHelper. Data.Settings.Instance is shared by every test, so a test that
    /// changes a setting sets it back itself.
    /// </summary>
    public class ScanWindowTests
    {
        /// <summary>
        /// Disposed by each test's using block, which ends the program. The three control fields
        /// are filled by Open, so the helpers below work only after Open has run.
        /// </summary>
        private ProgramSession _session;
        private Form _scan;
        private Control _cardBox;
        private Control _statusBar;

        /// <summary>
        /// Starts behind the 72-hour check with an empty offline store and opens the scan window.
        /// </summary>
        private void Open(Data.NetworkMode mode, WebService service)
        {
            // The connection state is refreshed before any session exists, so the program starts
            // from the current state rather than one left by an earlier test.
            Factory.CreateConnectionService().UpdateState();
            // File.Delete does not throw when the file is absent, so this also works on the first
            // run.
            File.Delete(Path.Combine(Data.Application.GetStartupPath(), "OfflineScans.db"));
            // Set before ProgramSession is built, so the program has this mode from its start.
            Data.Settings.Instance.NetworkMode = mode;
            _session = new ProgramSession(service);
            _scan = _session.Open("Scan", "ScanWindow");
            // Both controls are looked up by field name, so renaming cardBox1 or statusBar1 in the
            // window breaks every test here.
            _cardBox = UiHelper.Field<Control>(_scan, "cardBox1");
            _statusBar = UiHelper.Field<Control>(_scan, "statusBar1");
        }

        private void Open(Data.NetworkMode mode)
        {
            // Starts a fresh service for each test, so cards from one test never reach another.
            Open(mode, ServiceHelper.Start(true));
        }

        private void ScanAndWait(string text)
        {
            // Every scan in these tests is of the holder SMITH, so waiting for that name shows the
            // card has been read and drawn.
            ServiceHelper.Drop(text);
            UiHelper.WaitUntil(_cardBox, () => UiHelper.Texts(_cardBox).Contains("SMITH"));
        }

        private void ClickStatusBar(string button)
        {
            // Windows Forms controls must be used from the thread that created them, so the click
            // is run through UiHelper.Run on the scan window.
            UiHelper.Run(_scan, UiHelper.Field<Button>(_statusBar, button).PerformClick);
        }

        /// <summary>
        /// The camera button, a capture once the camera is ready, then OK.
        /// </summary>
        private void TakePhoto()
        {
            ClickStatusBar("buttonCamera");
            Form camera = UiHelper.WaitForForm("CameraForm");
            // Capture is clicked only once panelControl is enabled, after the camera has been
            // opened and started.
            UiHelper.WaitUntil(camera, () => UiHelper.Field<Panel>(camera, "panelControl").Enabled);
            UiHelper.Click(camera, "Capture");
            // The window title ends in .jpg once the captured file is named, which is when OK has
            // a photo to accept.
            UiHelper.WaitUntil(camera, () => camera.Text.EndsWith(".jpg"));
            UiHelper.Dismiss(camera, "OK");
        }

        private static string Answer(string message, string button)
        {
            Form box = UiHelper.WaitForForm(message);
            // A MessageBoxForm gives only its message text, and any other dialog gives the texts
            // of all its controls. The text is read before the dialog is dismissed, so callers can
            // assert on it.
            string text = message == "MessageBoxForm" ? UiHelper.MessageText(box) : UiHelper.Texts(box);
            UiHelper.Dismiss(box, button);
            return text;
        }

        [Fact]
        public void AnOnlineScanShowsTheHolderCountersAndRefusals()
        {
            // The scan stays visible, so its texts can be read at leisure. The setting is global,
            // so it is set here rather than relied on.
            Data.Settings.Instance.HideScansEnabled = false;
            Open(Data.NetworkMode.Auto);
            using (_session)
            {
                ScanAndWait(SelvariaTests.StripeText);
                string card = UiHelper.Texts(_cardBox);
                Assert.Contains("JOHN Q. SMITH", card);
                Assert.Contains("123 MAIN ST", card);
                Assert.Contains("ID: 1234567", card);
                Assert.Contains("DOB: 01/15/80", card);
                Assert.Contains("Expires: 01/15/30", card);
                Label total = UiHelper.Field<Label>(_statusBar, "labelTotal");
                // After an online scan the counter becomes 1 and turns LightGreen, and the wait
                // covers both changes.
                UiHelper.WaitUntil(_scan, () => total.Text == "1" && total.BackColor == Color.LightGreen);
                foreach (string name in new[] { "buttonCamera", "buttonImage", "labelTotal" })
                {
                    Control control = UiHelper.Field<Control>(_statusBar, name);
                    // A control counts as visible only if its screen rectangle lies wholly inside
                    // the part of the status bar that falls within the window's client area, so a
                    // control that is clipped or pushed off the edge fails.
                    Assert.True(UiHelper.Get(_scan, () => Rectangle.Intersect(_scan.RectangleToScreen(_scan.ClientRectangle), _statusBar.RectangleToScreen(_statusBar.ClientRectangle))
                        .Contains(control.RectangleToScreen(control.ClientRectangle))), name + " cannot be seen in the scan window");
                }
                // labelCardsCount holds the offline count, so it stays hidden in an online
                // session.
                Assert.False(UiHelper.Get(_scan, () => UiHelper.Field<Label>(_statusBar, "labelCardsCount").Visible));
                // The bar must show more than its '|' separators.
                Assert.NotEqual("", UiHelper.Get(_scan, () => UiHelper.Texts(UiHelper.Field<Control>(_scan, "timeInfoBar1"))).Trim('|'));

                // Text that no parser takes gives a message box instead of a card.
                ServiceHelper.Drop("hello world");
                Assert.Contains("Card is unrecognized.", Answer("MessageBoxForm", "OK"));
            }
        }

        [Fact]
        public void OfflineScansAreShownAndKeepTheirNotePhotoAndAfter72HoursTheCheckOpensNetworkSettings()
        {
            Open(Data.NetworkMode.Offline);
            using (_session)
            {
                // With the service stopped, every action below has to go through the offline
                // store.
                _session.Service.Stop();
                ScanAndWait(SelvariaTests.StripeText);
                // Offline scans are counted in labelCardsCount, not in labelTotal.
                UiHelper.WaitForText(_scan, "1", () => UiHelper.Field<Label>(_statusBar, "labelCardsCount").Text);

                ClickStatusBar("buttonNote");
                var note = (CommentEditForm)UiHelper.WaitForForm("CommentEditForm");
                UiHelper.Run(note, delegate { note.Comments = "regular"; note.Phone = "555-0100"; });
                UiHelper.Dismiss(note, "ok");

                ClickStatusBar("buttonTag");
                // Tagging needs the service, so offline it gives only this message.
                Assert.Equal("This feature is unavailable without active internet connection.", Answer("MessageBoxForm", "OK"));

                TakePhoto();
                // The photo is written after the dialog closes, so the test waits for it before it
                // reads the stored scan.
                ServiceHelper.WaitFor(() => new CardStoringProvider().GetCardPhoto() != null);
                // The note, the phone number and the photo must all be kept in the one stored
                // request for the scan.
                UploadCardRequestAssert(new CardStoringProvider().GetNextScan());

                // Moving the last online check back 72 hours makes the next scan bring up
                // OnlineCheckForm.
                Data.Settings.Instance.LastOnlineCheck = DateTime.Now.AddHours(-72);
                ServiceHelper.Drop(SelvariaTests.StripeText);
                // The "Network settings" button of the check leads straight to
                // NetworkSettingsWindow.
                Answer("OnlineCheckForm", "Network settings");
                UiHelper.WaitForForm("NetworkSettingsWindow");
            }
        }

        private static void UploadCardRequestAssert(VSWebService.Core.UploadCardRequest stored)
        {
            Assert.Equal("regular", stored.Comments);
            Assert.Equal("555-0100", stored.Phone);
            // Convert.FromBase64String throws on bad base64 and the Bitmap constructor throws on
            // data that is not an image, so this passes only when a real image is stored.
            Assert.NotNull(new Bitmap(new MemoryStream(Convert.FromBase64String(stored.PhotoBase64))));
        }

        [Fact]
        public void TotalButtonsChangeTheCounterAndHideWhenItIsDisabled()
        {
            Open(Data.NetworkMode.Auto);
            using (_session)
            {
                Label total = UiHelper.Field<Label>(_statusBar, "labelTotal");
                Button increment = UiHelper.Field<Button>(_scan, "buttonIncrement");
                // Each click goes through UiHelper.Run, and the counter is awaited in between
                // because it updates asynchronously.
                UiHelper.Run(_scan, increment.PerformClick);
                UiHelper.WaitForText(_scan, "1", () => total.Text);
                UiHelper.Run(_scan, increment.PerformClick);
                UiHelper.WaitForText(_scan, "2", () => total.Text);
                UiHelper.Run(_scan, UiHelper.Field<Button>(_scan, "buttonDecrement").PerformClick);
                UiHelper.WaitForText(_scan, "1", () => total.Text);
                Assert.True(UiHelper.Get(_scan, () => increment.Visible));

                // The window is closed and opened again so that the new setting takes effect for
                // it.
                Data.Settings.Instance.IsCounterDisabled = true;
                UiHelper.Run(_scan, _scan.Close);
                UiHelper.WaitForForm("MainWindow");
                Form again = _session.Open("Scan", "ScanWindow");
                Assert.False(UiHelper.Get(again, () => UiHelper.Field<Button>(again, "buttonIncrement").Visible));
                // Set back by hand, since the setting is global and would otherwise hide the
                // buttons in later tests.
                Data.Settings.Instance.IsCounterDisabled = false;
            }
        }

        [Fact]
        public void NoteTagCameraAndPictureReachTheService()
        {
            Open(Data.NetworkMode.Auto);
            using (_session)
            {
                ScanAndWait(SelvariaTests.StripeText);
                ClickStatusBar("buttonNote");
                var note = (CommentEditForm)UiHelper.WaitForForm("CommentEditForm");
                // The note form carries the license number taken from the scan (track 2 gives
                // 1234567).
                Assert.Equal("1234567", note.LicenseID);
                UiHelper.Run(note, delegate { note.Comments = "regular"; note.Email = "john@example.com"; });
                UiHelper.Dismiss(note, "ok");
                // Cards[0] is the one card this test has scanned, and the wait lasts until the
                // service has the note.
                ServiceHelper.WaitFor(() => _session.Service.Cards[0].Comments == "regular");
                Assert.Equal("john@example.com", _session.Service.Cards[0].Email);

                ClickStatusBar("buttonTag");
                Form tag = UiHelper.WaitForForm("SimpleGroupWindow");
                // Index 0 is the first group in the list, which the service's data gives as VIP.
                UiHelper.Run(tag, delegate { UiHelper.Field<ListBox>(tag, "listGroups").SelectedIndex = 0; });
                UiHelper.Click(tag, "OK");
                UiHelper.WaitForForm("ScanWindow");
                Assert.Equal("VIP", _session.Service.Cards[0].GroupName);
                // Tagging must leave the note's comment in place.
                Assert.Equal("regular", _session.Service.Cards[0].Comments);

                TakePhoto();
                ServiceHelper.WaitFor(() => _session.Service.Cards[0].PhotoBase64 != null);
                // Online, the photo goes to the service, and no file is left in the local Pictures
                // folder.
                Assert.Empty(Directory.GetFiles(Data.Application.GetStartupPath() + "/Pictures"));

                // The image button is enabled only once the scan has a photo to show.
                UiHelper.WaitUntil(_scan, () => UiHelper.Field<Button>(_statusBar, "buttonImage").Enabled);
                ClickStatusBar("buttonImage");
                var picture = (ImageForm)UiHelper.WaitForForm("ImageForm");
                Assert.NotNull(UiHelper.Get(picture, () => picture.Image));
                // The image window's Camera button opens the camera window again, and cancelling
                // it is enough for this test.
                UiHelper.Click(picture, "Camera");
                Answer("CameraForm", "Cancel");
            }
        }

        /// <summary>
        /// The camera stand-in, but one that does not open, or whose capture ends after the camera
        /// window stopped waiting for it.
        /// </summary>
        private sealed class SlowCamera : ICamera
        {
            /// <summary>
            /// The FolderCamera does the real file writing, and this class only delays or refuses
            /// it.
            /// </summary>
            private readonly FolderCamera _camera = new FolderCamera();
            /// <summary>
            /// When set, Open throws, as a camera that cannot be opened would.
            /// </summary>
            public bool Broken;

            public void Open(IntPtr owner)
            {
                if (Broken)
                    throw new IOException("No camera");
            }

            public void SetSize(int x, int y, int width, int height, AspectRatio ratio) { }
            public void SetFlashMode(FlashMode mode) { }
            public void Start() { }
            public void SetFile(string path, string fileName, FileLocation location) { _camera.SetFile(path, fileName, location); }
            /// <summary>
            /// The capture runs 6 seconds later on another thread, after the camera window has
            /// already reported the capture as failed, so the file is still written late.
            /// </summary>
            public void Capture() { new Thread(delegate() { Thread.Sleep(6000); _camera.Capture(); }).Start(); }
            public void Suspend() { }
            public void Resume() { }
            public void Close() { }
        }

        /// <summary>
        /// CameraForm is shown modally on a thread of its own, so the test thread stays free to
        /// answer its dialogs. closed receives the result of ShowDialog.
        /// </summary>
        private static CameraForm ShowCamera(ICamera camera, Action<DialogResult> closed)
        {
            CameraForm form = null;
            var thread = new Thread(delegate() { form = new CameraForm(); form.Camera = camera; closed(form.ShowDialog()); });
            // Windows Forms windows need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            // As a background thread it cannot keep the test process alive if a window stays open.
            thread.IsBackground = true;
            thread.Start();
            // This waits only until the form object exists, not until it is shown, so callers
            // still wait for the form itself.
            ServiceHelper.WaitFor(() => form != null);
            return form;
        }

        [Fact]
        public void TheCameraWindowClosesWhenTheCameraDoesNotOpenAndTakesNoLateCapture()
        {
            // A CameraForm that was never shown and has no camera must still dispose without
            // error.
            var unused = new CameraForm();
            ((IDisposable)unused).Dispose();
            Assert.True(unused.IsDisposed);

            var camera = new SlowCamera { Broken = true };
            DialogResult result = DialogResult.None;
            ShowCamera(camera, delegate(DialogResult r) { result = r; });
            // When Open throws, the form shows this message and then closes by itself with Cancel.
            Assert.Equal("Camera initialisation failed.", Answer("MessageBoxForm", "OK"));
            ServiceHelper.WaitFor(() => result != DialogResult.None);
            Assert.Equal(DialogResult.Cancel, result);

            camera.Broken = false;
            // Files already in the folder are noted, so that only the late capture's file is
            // deleted at the end.
            string[] pictures = Directory.GetFiles(Data.Application.GetPicturesPath());
            CameraForm form = ShowCamera(camera, delegate { });
            UiHelper.WaitForForm("CameraForm");
            UiHelper.WaitUntil(form, () => UiHelper.Field<Panel>(form, "panelControl").Enabled);
            UiHelper.Click(form, "Capture");
            Assert.Equal("Capture failed. Please, try again.", Answer("MessageBoxForm", "OK"));
            // Gives the delayed capture time to land, so the check below shows that the form
            // ignored it.
            Thread.Sleep(3000);
            Assert.Equal("", UiHelper.Get(form, () => form.FileName));
            UiHelper.Dismiss(form, "Cancel");
            // Removes the file the late capture wrote, leaving the folder as it was before the
            // test.
            foreach (string late in Directory.GetFiles(Data.Application.GetPicturesPath()).Except(pictures))
            {
                File.Delete(late);
            }
        }

        [Fact]
        public void AfterAScanSharedGroupsAlertsAndGroupCommentsShowAndCanGoOnToTagging()
        {
            // Without this setting AlertListForm would not appear in the chain below.
            Data.Settings.Instance.AlertNotification = true;
            Open(Data.NetworkMode.Auto);
            using (_session)
            {
                ScanAndWait(SelvariaTests.StripeText);
                IGroupRepository groups = Factory.CreateGroupRepository();
                // The card is put into Banned with the comment "watch" through the repository, not
                // through the window.
                groups.AttachCardToGroup(_session.Service.Cards[0].Id, null, null, null, groups.GetGroups().First(g => g.Name == "Banned"), "watch");

                ServiceHelper.Drop(SelvariaTests.StripeText);
                // Answer waits for each form in turn, so these four dialogs must come in this
                // order: shared groups, repeat scan, alert list, group comment.
                Assert.Contains("Banned", Answer("SharedGroupsList", "OK"));
                Assert.Contains("already scanned", Answer("MultiScanAlertForm", "OK"));
                Assert.Contains("alert group Banned", Answer("AlertListForm", "OK"));
                Assert.Contains("watch", Answer("GroupCommentForm", "OK"));

                ServiceHelper.Drop(SelvariaTests.StripeText);
                Answer("SharedGroupsList", "OK");
                // Choosing Tag on the repeat-scan alert goes straight to the group window and
                // skips the rest of the chain.
                Answer("MultiScanAlertForm", "Tag");
                UiHelper.WaitForForm("SimpleGroupWindow");
                // No scan is read while the group window is up.
                Assert.False(UiHelper.Get(_scan, () => UiHelper.Field<System.Windows.Forms.Timer>(_scan, "timer1").Enabled));
            }
        }

        [Fact]
        public void AScanHidesAfterItsSecondsAndANewerVersionIsAnnounced()
        {
            string data = Path.Combine(Path.GetTempPath(), "service-data-newer.xml");
            File.WriteAllText(data, File.ReadAllText(Path.Combine(Data.Application.GetStartupPath(), "service-data.xml")).Replace("<LatestVersion>1.0.0.0", "<LatestVersion>999.0.0.0"));
            WebService service = ServiceHelper.Start(true);
            // The usual service is started and stopped again. The newer one then listens on the
            // port taken from Client.BaseAddress.
            service.Stop();
            var newer = new WebService(new Uri(Core.VSOnlineService.Client.BaseAddress).Port, ServiceHelper.Login, ServiceHelper.Password, data);
            newer.MarkSubscribed();
            newer.Start();
            // Sets the window's private static _firstShown field to true by reflection before the
            // window opens. As a static, it outlives earlier tests in the same process.
            typeof(ImageForm).Assembly.GetType("VSOnlineCE.Scan.ScanWindow")
                .GetField("_firstShown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
            Data.Settings.Instance.HideScansEnabled = true;
            // The scan is hidden one second after it is shown.
            Data.Settings.Instance.HideScansSeconds = 1;
            try
            {
                Factory.CreateConnectionService().UpdateState();
                Data.Settings.Instance.NetworkMode = Data.NetworkMode.Auto;
                _session = new ProgramSession(newer);
                // The steps of Open are done by hand here because NewVersionDialog comes before
                // ScanWindow.
                UiHelper.Click(_session.Main, "Scan");
                Assert.Contains("999.0.0.0", Answer("NewVersionDialog", "OK"));
                _scan = UiHelper.WaitForForm("ScanWindow");
                _cardBox = UiHelper.Field<Control>(_scan, "cardBox1");
                // The using sits inside the try, so the session is disposed before the setting is
                // reset.
                using (_session)
                {
                    ScanAndWait(SelvariaTests.StripeText);
                    // The holder's name must leave the card box once the hiding time has passed.
                    UiHelper.WaitUntil(_cardBox, () => !UiHelper.Texts(_cardBox).Contains("SMITH"));
                }
            }
            finally
            {
                Data.Settings.Instance.HideScansEnabled = false;
            }
        }
    }
}
