// VSOnlineCE.Core online: the core as Factory joins it, against the web service stand-in.
using System;
using System.Linq;
using VSOnlineCE.Core;
using VSOnlineCE.Core.Cryptography;
using VSOnlineCE.Core.VSOnlineService;
using VSOnlineService.StandIn;
using Xunit;

namespace VSOnlineCE.Tests
{
    public class CoreOnlineTests : IDisposable
    {
        private readonly WebService _service = ServiceHelper.Start(true);

        public void Dispose()
        {
            _service.Stop();
        }

        /// <summary>
        /// A read must be pending as soon as the text is dropped, and Read must return true for it.
        /// </summary>
        private static IScanProvider Scan(IScanProvider provider, string text)
        {
            ServiceHelper.Drop(text);
            Assert.True(provider.IsPendingRead);
            Assert.True(provider.Read());
            return provider;
        }

        [Fact]
        public void AScanComesBackFromTheServiceWithItsNotificationsAndCounters()
        {
            IScanProvider provider = Factory.CreateScanProvider();
            Scan(provider, SelvariaTests.StripeText);
            Card card = provider.Current.Card;
            Assert.Equal("SMITH", card.LastName);
            Assert.Equal("1234567", card.ID);
            // The card's DbId must equal the id the service gave its stored card, and the total
            // counter counts the scan.
            Assert.Equal(_service.Cards[0].Id, card.DbId);
            Assert.Equal(1, provider.Statistics.TotalCounts);
            Assert.False(provider.IsPendingRead);

            // Scanning the same stripe again must give a non-empty multi-scan notification whose
            // last time is the first card's ScanTime; no alert-list notification is given, and the
            // counter reaches 2.
            Scan(provider, SelvariaTests.StripeText);
            DateTime last;
            Assert.NotEqual("", Factory.CreateAlertService().GetMultiScanNotification(provider.Current, out last));
            Assert.Equal(_service.Cards[0].ScanTime, last);
            Assert.Equal("", Factory.CreateAlertService().GetAlertListNotification(provider.Current));
            Assert.Equal(2, provider.Statistics.TotalCounts);
        }

        [Fact]
        public void RefusalsBecomeTheValidatorsMessages()
        {
            IScanProvider provider = Factory.CreateScanProvider();
            ServiceHelper.Drop("hello world");
            var error = Assert.Throws<ScanProviderException>(() => provider.Read());
            // ScanProviderException wraps the refusal; the validator's message is on its
            // InnerException.
            Assert.Equal("Card is unrecognized.", error.InnerException.Message);

            Data.Settings.Instance.Password = "wrong";
            ServiceHelper.Drop(SelvariaTests.StripeText);
            error = Assert.Throws<ScanProviderException>(() => provider.Read());
            Assert.Equal("Login Name and/or Password do not match. Please verify.", error.InnerException.Message);

            _service.Stop();
            // Start(false) gives a service that refuses the scan with the expired-subscription
            // message, in contrast to Start(true) used elsewhere.
            ServiceHelper.Start(false);
            ServiceHelper.Drop(SelvariaTests.StripeText);
            error = Assert.Throws<ScanProviderException>(() => provider.Read());
            Assert.Equal("Subscription is expired.", error.InnerException.Message);
        }

        [Fact]
        public void CounterFollowsTheServiceAndCountsLocallyWhenItIsUnreachable()
        {
            IStatistics statistics = Factory.CreateScanProvider().Statistics;
            // Two increments and one decrement give 1, and a count of 1 already counts as a low
            // total level.
            statistics.IncrementTotal();
            statistics.IncrementTotal();
            statistics.DecrementTotal();
            Assert.Equal(1, statistics.TotalCounts);
            Assert.True(statistics.IsLowTotalLevel());

            ServiceHelper.Unreachable();
            // While the service is unreachable the increment is counted locally, so 1 becomes 2;
            // in Offline mode the increment throws WebException instead and the count stays 2.
            statistics.IncrementTotal();
            Assert.Equal(2, statistics.TotalCounts);
            Data.Settings.Instance.NetworkMode = Data.NetworkMode.Offline;
            Assert.Throws<System.Net.WebException>(() => statistics.IncrementTotal());
            Assert.Equal(2, statistics.TotalCounts);
        }

        [Fact]
        public void CardsAreUpdatedPhotographedAndPagedThroughTheRepository()
        {
            IScanProvider provider = Factory.CreateScanProvider();
            // Ten scans of the same stripe give ten service cards, with the last one at index 9,
            // which is the card edited below.
            for (int i = 0; i < 10; i++)
            {
                Scan(provider, SelvariaTests.StripeText);
            }
            ICardRepository repository = Factory.CreateCardRepository();
            Card card = provider.Current.Card;
            card.Comments = "regular";
            card.Phone = "555-0100";
            repository.Update(card);
            card.PhotoBase64 = "cGhvdG8=";
            repository.UpdatePhoto(card);
            Assert.Equal("regular", _service.Cards[9].Comments);
            Assert.Equal("cGhvdG8=", repository.GetCardPhoto(card.DbId));
            Assert.Equal("cGhvdG8=", provider.GetCardPhoto(card.DbId));

            IGroupRepository groups = Factory.CreateGroupRepository();
            // The state update is made before GetGroups, and the first group it yields is "VIP",
            // which the attached card must then show.
            Factory.CreateConnectionService().UpdateState();
            groups.AttachCardToGroup(card.DbId, card.Email, card.Phone, card.Comments, groups.GetGroups().First(), "member");
            Assert.Equal("VIP", _service.Cards[9].GroupName);

            int pages;
            // With ten cards and nine per page the page count is 2: page 0 holds 9 cards, newest
            // first, so the just-edited card leads it, and page 1 holds the remaining card.
            var first = repository.GetCards(0, 9, out pages).ToList();
            Assert.Equal(2, pages);
            Assert.Equal(9, first.Count);
            Assert.Equal(card.DbId, first[0].DbId);
            Assert.Equal("VIP", first[0].GroupName);
            Assert.Single(repository.GetCards(1, 9, out pages));
            // Updating the unknown id 999 must throw exactly Exception, since Assert.Throws does
            // not accept subclasses.
            Assert.Throws<Exception>(() => repository.Update(999, null, null, null, 0, null));
        }

        [Fact]
        public void StateUpdateBringsSettingsGroupsAndTheOnlineCheck()
        {
            // ValidAge is set to 18 first, so that the 21 read afterwards can only have come from
            // the state update.
            Data.Settings.Instance.ValidAge = 18;
            DateTime before = DateTime.Now;
            Factory.CreateConnectionService().UpdateState();
            Assert.Equal(21, Data.Settings.Instance.ValidAge);
            Assert.True(Data.Settings.Instance.LastOnlineCheck >= before);
            Assert.Equal(new[] { "VIP", "Banned" }, Factory.CreateGroupRepository().GetGroups().Select(g => g.Name));
            // The group names must come in the service's order, and the counter starts at 0 on a
            // fresh service.
            Assert.Equal(0, Factory.CreateScanProvider().Statistics.TotalCounts);

            // Wrong credentials passed to UpdateState must throw VsOnlineException.
            Assert.Throws<VsOnlineException>(() => Factory.CreateConnectionService().UpdateState(ServiceHelper.Login, "wrong"));
        }

        [Fact]
        public void ScansReadSoFarCanBeBrowsedAndHidden()
        {
            Data.Settings.Instance.HideScansEnabled = false;
            IScanProvider provider = Factory.CreateScanProvider();
            // With no scans yet, Current is null and the provider counts as both first and last.
            Assert.Null(provider.Current);
            Assert.True(provider.IsFirst && provider.IsLast);
            Scan(provider, SelvariaTests.StripeText);
            // The second scan is barcode text instead of stripe text, and it must become the
            // current, last scan.
            Scan(provider, SelvariaTests.Pdf417(4, "DAQD7654321\nDCSDOE\nDACJANE"));
            Assert.Equal("DOE", provider.Current.Card.LastName);
            Assert.Equal(2, _service.Cards.Count);
            Assert.True(provider.IsLast);
            Assert.True(provider.MovePrev());
            Assert.Equal("SMITH", provider.Current.Card.LastName);
            Assert.True(provider.IsFirst);
            Assert.False(provider.MovePrev());
            Assert.True(provider.MoveNext());
            Assert.Equal("DOE", provider.Current.Card.LastName);
            // The last scan with hiding off: nothing to move to.
            Assert.False(provider.MoveNext());

            Data.Settings.Instance.HideScansEnabled = true;
            provider.HideScan();
            Assert.Null(provider.Current);
            Assert.True(provider.IsLast);
            Assert.False(provider.MoveNext());
            Assert.True(provider.MovePrev());
            Assert.Equal("DOE", provider.Current.Card.LastName);
            // HideScansEnabled lives in the shared settings, so it is set back off for other
            // tests.
            Data.Settings.Instance.HideScansEnabled = false;
        }

        [Fact]
        public void ANetworkFailureTurnsTheClientOffline()
        {
            // Unlike Auto mode, where a failed read falls back to offline storage, Online mode
            // makes the failed read throw; the client still goes offline.
            Data.Settings.Instance.NetworkMode = Data.NetworkMode.Online;
            IScanProvider provider = Factory.CreateScanProvider();
            provider.ChangeNetworkStatus();
            Assert.True(Client.Online);
            ServiceHelper.Unreachable();
            ServiceHelper.Drop(SelvariaTests.StripeText);
            Assert.Throws<ScanProviderException>(() => provider.Read());
            Assert.False(Client.Online);
        }

        [Fact]
        public void HexXorEncryptsEachByteWithTheKey()
        {
            // Each character is XORed with the key character and written as two hex digits: 'A'
            // (0x41) XOR 'B' (0x42) gives 03, and 'B' XOR 'B' gives 00.
            Assert.Equal("0300", new HexXor().Encrypt("AB", "BB"));
            // Six characters under the one-argument overload give 12 hex digits.
            Assert.Equal(12, new HexXor().Encrypt("secret").Length);
        }
    }
}
