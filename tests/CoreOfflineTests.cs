// VSOnlineCE.Core offline: local parsing and store, upload when back online, connection
// restoring, 72 hours.
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using VSOnlineCE.Core;
using VSOnlineCE.Core.VSOnlineService;
using VSOnlineService.StandIn;
using UploadCardRequest = VSWebService.Core.UploadCardRequest;
using Xunit;

namespace VSOnlineCE.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so the constructor runs before every test and
    /// Dispose runs after it.
    /// </summary>
    public class CoreOfflineTests : IDisposable
    {
        private WebService _service = ServiceHelper.Start(true);
        private readonly IScanProvider _provider = Factory.CreateScanProvider();

        /// <summary>
        /// Each test begins behind the 72-hour check: a successful state update, then an empty store.
        /// </summary>
        public CoreOfflineTests()
        {
            Factory.CreateConnectionService().UpdateState();
            // File.Delete does not throw for a missing file, but Directory.Delete does, which is
            // why only the folder is checked first.
            File.Delete(Path.Combine(Data.Application.GetStartupPath(), "OfflineScans.db"));
            string saved = Path.Combine(Data.Application.GetStartupPath(), "SavedCards");
            if (Directory.Exists(saved))
            {
                Directory.Delete(saved, true);
            }
        }

        public void Dispose()
        {
            _service.Stop();
            // Settings.Instance is shared across tests, so the network mode set by GoOffline is
            // put back to Auto here.
            Data.Settings.Instance.NetworkMode = Data.NetworkMode.Auto;
        }

        /// <summary>
        /// Both steps are taken: the mode is set in the shared settings, then the provider is told
        /// through ChangeNetworkStatus.
        /// </summary>
        private void GoOffline()
        {
            Data.Settings.Instance.NetworkMode = Data.NetworkMode.Offline;
            _provider.ChangeNetworkStatus();
        }

        private void ScanOffline(string text)
        {
            ServiceHelper.Drop(text);
            Assert.True(_provider.Read());
        }

        [Fact]
        public void AnOfflineScanIsParsedShownAndStoredWithItsPhotoAndNote()
        {
            GoOffline();
            ScanOffline(SelvariaTests.StripeText);
            // With the network mode set to Offline, the card must still come back parsed, with its
            // names and birth date; it is counted in the local store, and nothing reaches the
            // service.
            Card card = _provider.Current.Card;
            Assert.Equal("SMITH", card.LastName);
            Assert.Equal("QUINCY", card.MiddleName);
            Assert.Equal(new DateTime(1980, 1, 15), card.BirthDate);
            Assert.Equal(1, _provider.GetOfflineCards());
            Assert.Empty(_service.Cards);

            _provider.SetCardPhoto("cGhvdG8=");
            _provider.SetCardInfo("regular", "john@example.com", "555-0100");
            // The service is made unreachable before reading the photo back, so the photo asserted
            // here has to come from the local store.
            ServiceHelper.Unreachable();
            Assert.Equal("cGhvdG8=", _provider.GetCardPhoto(card.DbId));
        }

        [Fact]
        public void OfflineScanningIsRefused72HoursAfterTheLastOnlineCheck()
        {
            GoOffline();
            // Exactly 72 hours back is already refused, so the limit is inclusive at its boundary.
            Data.Settings.Instance.LastOnlineCheck = DateTime.Now.AddHours(-72);
            ServiceHelper.Drop(SelvariaTests.StripeText);
            Assert.Throws<OnlineCheckExpiredException>(() => _provider.Read());
            // A refused read must leave no read pending and store nothing.
            Assert.False(_provider.IsPendingRead);
            Assert.Equal(0, _provider.GetOfflineCards());
        }

        [Fact]
        public void UnreadableTextGivesTheRecognitionErrorAndStoresNothing()
        {
            GoOffline();
            ServiceHelper.Drop("hello world");
            var error = Assert.Throws<ScanProviderException>(() => _provider.Read());
            Assert.Equal("Cannot recognize the ID. Please try again.", error.Message);
            Assert.Equal(0, _provider.GetOfflineCards());
        }

        [Fact]
        public void StoredScansAndSavedCardFilesAreUploadedOnceOnline()
        {
            GoOffline();
            ScanOffline(SelvariaTests.StripeText);
            _provider.SetCardInfo("regular", "john@example.com", "555-0100");
            string saved = Path.Combine(Data.Application.GetStartupPath(), "SavedCards");
            Directory.CreateDirectory(saved);
            // A saved-card file holds an XML-serialised UploadCardRequest whose TracksString is
            // the Base64 of the UTF-16 bytes of the text.
            var file = new UploadCardRequest
            {
                FirstName = "ANNA",
                LastName = "ERIKSSON",
                TimeStamp1970Ticks = 1700000000,
                TracksString = Convert.ToBase64String(Encoding.Unicode.GetBytes("P<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<\nL898902C36UTO7408122F1204159ZE184226B<<<<<10"))
            };
            using (var writer = File.Create(Path.Combine(saved, "card1.xml")))
            {
                new XmlSerializer(typeof(UploadCardRequest)).Serialize(writer, file);
            }
            // The count of 2 is the one stored scan plus the one saved-card file.
            Assert.Equal(2, _provider.GetOfflineCards());

            Data.Settings.Instance.NetworkMode = Data.NetworkMode.Auto;
            _provider.ChangeNetworkStatus();
            // Uploads the service refuses stay stored.
            Data.Settings.Instance.Password = "wrong";
            // UploadCardsAsync returns a thread; Join waits for the upload to finish before the
            // count is read.
            _provider.UploadCardsAsync().Join();
            Assert.Equal(2, _provider.GetOfflineCards());
            Data.Settings.Instance.Password = ServiceHelper.Password;
            _provider.UploadCardsAsync().Join();

            // After the upload succeeds, the store is empty, the file is deleted, and the service
            // holds the saved file's card first (MARIA) and the stored scan second.
            Assert.Equal(0, _provider.GetOfflineCards());
            Assert.False(File.Exists(Path.Combine(saved, "card1.xml")));
            Assert.Equal(2, _service.Cards.Count);
            Assert.Equal("MARIA", _service.Cards[0].MiddleName);
            Assert.Equal("QUINCY", _service.Cards[1].MiddleName);
            Assert.Equal("regular", _service.Cards[1].Comments);
            // The birth date is compared as a local calendar date after ToLocalTime, so only the
            // day has to match.
            Assert.Equal(new DateTime(1980, 1, 15), _service.Cards[1].BirthDate.Value.ToLocalTime().Date);
        }

        [Fact]
        public void AFailedCallIsRetriedUntilTheServiceAnswersThenTheStoredScansGoUp()
        {
            // The service is stopped, and Unreachable returns the port that is reused at the
            // restart.
            _service.Stop();
            int port = ServiceHelper.Unreachable();
            ServiceHelper.Drop(SelvariaTests.StripeText);
            // In the default Auto mode a failed call does not fail the read: the client goes
            // offline and the scan is parsed and stored locally.
            Assert.True(_provider.Read());
            Assert.False(Client.Online);
            Assert.Equal("SMITH", _provider.Current.Card.LastName);
            Assert.Equal(1, _provider.GetOfflineCards());

            _service = ServiceHelper.Start(true, port);
            // Online is forced to false before waiting, so that the later true can only come from
            // a retry that reached the restarted service.
            Client.Online = false;
            ServiceHelper.WaitFor(() => _service.Cards.Count == 1 && _provider.GetOfflineCards() == 0);
            Assert.True(Client.Online);
            Assert.Equal(0, _provider.GetOfflineCards());
            Assert.Equal("SMITH", _service.Cards[0].LastName);
            // The upload ends with a state update: let it reach the service before it stops, so no
            // retry outlives this test.
            Thread.Sleep(1000);
        }
    }
}
