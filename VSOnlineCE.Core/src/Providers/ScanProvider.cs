/*
 * Reads ID scans from the scanner, turns them into cards through the web service or by local
 * parsing, and keeps a browsable history of the latest 50 scans. Read is the entry point: online,
 * Client.CreateCard returns the card; when Client.Online is false, Read parses the text itself and
 * queues an upload request in the offline store. RestoreConnection retries connectivity after
 * network failures. Once it reports success, the provider goes online, uploads stored files and
 * then stored records, and refreshes statistics. The IScanIterator members move over the history,
 * with an extra hidden state past the newest scan when hiding is enabled.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SELVARIA;
using IDScan.CE.Net;
using IDScan.CE.Scanner;
using VSOnlineCE.Core.VSOnlineService;
using VSWebService.Core;
using Settings = VSOnlineCE.Data.Settings;

namespace VSOnlineCE.Core.Providers
{
    internal sealed class ScanProvider : IScanProvider, IScanIterator
    {
        private const string parserID = "24EF4CCF3115";
        private readonly IScanner _scanner;
        private readonly Statistics _statistics;
        /// <summary>
        /// The current position in _scans; null before the first Read and after Reset or Close.
        /// </summary>
        private CardScan _scan;
        /// <summary>
        /// The history in scan order, oldest first; Read drops the oldest once 50 are held.
        /// </summary>
        private readonly List<CardScan> _scans;
        private bool hideScanInfo;

        /// <summary>
        /// Reads true only while Settings.HideScansEnabled is on and the flag is set, so with
        /// hiding disabled the flag is kept but has no effect.
        /// </summary>
        private bool HideScanInfo
        {
            get
            {
                return Settings.HideScansEnabled && hideScanInfo;
            }
            set
            {
                hideScanInfo = value;
            }
        }

        private RestoreConnection RestoreConnection { get; set; }

        private CardStoringProvider OfflineCardStore { get; set; }

        public Settings Settings
        {
            get { return Settings.Instance; }
        }

        public ScanProvider(IScanner scanner)
        {
            _scanner = scanner;
            _statistics = VSOnlineCE.Core.Providers.Statistics.Instance;
            _scans = new List<CardScan>();
            RestoreConnection = new RestoreConnection();
            // Subscribed once here; retries themselves begin only through StartConnectionRestoring
            // or after a network failure.
            RestoreConnection.ConnectionRestored += new EventHandler(RestoreConnection_ConnectionRestored);
            OfflineCardStore = new CardStoringProvider();
        }

        private void RestoreConnection_ConnectionRestored(object sender, EventArgs e)
        {
            // Retries stop before Client.Online is set and the stored scans are uploaded.
            RestoreConnection.Stop();
            Client.Online = true;
            UploadCards();
        }

        public void StartConnectionRestoring()
        {
            RestoreConnection.Start();
        }

        public void SetCardPhoto(string photoBase64)
        {
            OfflineCardStore.SetCardPhoto(photoBase64);
        }

        public void SetCardInfo(string comments, string email, string phone)
        {
            OfflineCardStore.SetCardInfo(comments, email, phone);
        }

        public void ChangeNetworkStatus()
        {
            // Any network mode other than Offline counts as online.
            Client.Online = this.Settings.NetworkMode != Data.NetworkMode.Offline;
        }

        public Thread UploadCardsAsync()
        {
            // The thread is returned so the caller can wait for the upload to finish.
            var thread = new Thread(UploadCards);
            thread.Start();
            return thread;
        }

        private void UploadCards()
        {
            // With nothing stored, only the statistics are refreshed.
            int count = OfflineCardStore.GetCardsCount();
            if (count == 0)
            {
                GetServiceState();
                return;
            }
            // Files go first, then database records; each pass stops at its first failed send, so
            // unsent items stay stored for the next run.
            UploadXmlFiles();
            UploadDatabaseRecords();
            GetServiceState();
        }

        private void UploadDatabaseRecords()
        {
            // The count is taken once, so the loop makes that many GetNextScan calls; a null entry
            // is skipped, and a record is deleted only after the service accepts it.
            int count = OfflineCardStore.GetCardsCount();
            for (int i = 0; i < count; i++)
            {
                var request = OfflineCardStore.GetNextScan();
                if (request == null)
                {
                    continue;
                }
                if (!SendRequest(request))
                {
                    return;
                }
                OfflineCardStore.DeleteScan(request.LocalId);
            }
        }

        /// <summary>
        /// Returns false on a WebException, which also restarts the connection retry, and on any
        /// other failure, so the caller keeps that stored scan.
        /// </summary>
        private bool SendRequest(UploadCardRequest request)
        {
            // Credentials come from the current settings at send time, replacing whatever the
            // stored request held.
            request.Login = Settings.Instance.Login;
            request.Password = Settings.Instance.Password;
            try
            {
                var response = Client.UploadCard(request);
                response.ValidateStatus();
            }
            catch (WebException)
            {
                RestoreConnection.Start();
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private void UploadXmlFiles()
        {
            var files = OfflineCardStore.GetFiles();
            foreach (var fileName in files)
            {
                var request = OfflineCardStore.Read(fileName);
                // A file that reads as null is skipped and not deleted.
                if (request == null)
                {
                    continue;
                }
                if (!SendRequest(request))
                {
		            return;
		        }
		        OfflineCardStore.DeleteFile(fileName);
            }
        }

        private void GetServiceState()
        {
            // Built directly instead of through RequestHelper; failures below are swallowed, and a
            // network failure only restarts the retry loop.
            var request = new Request { 
                Login = Settings.Instance.Login, 
                Password = Settings.Instance.Password 
            };
            StateResponse response;
            try
            {
                response = Client.GetState(request);
                response.ValidateStatus();
                UpdateStatistics(response.Statistics);
            }
            catch (WebException)
            {
                RestoreConnection.Start();
            }
            catch (Exception)
            {
            }
        }

        public int GetOfflineCards()
        {
            return OfflineCardStore.GetCardsCount();
        }

        private bool IsAgeOK(int age)
        {
            // The check is inclusive: with ValidAge 21, age 21 passes and 20 fails.
            return age >= Settings.ValidAge;
        }

        private bool IsAgeOK(Card card, DateTime refTime)
        {
            int age = this.GetAge(card, refTime);
            return this.IsAgeOK(age);
        }

        private int GetAge(Card card, DateTime refTime)
        {
            // Returns -1 for a missing card or birth date, which fails any ValidAge of zero or
            // more; otherwise the year difference, less one before this year's birthday.
            if (card == null || card.BirthDate == null)
            {
                return -1;
            }
            DateTime birthdate = card.BirthDate.Value;
            int age = refTime.Year - birthdate.Year;
            if (birthdate.AddYears(age) > refTime)
            {
                age--;
            }
            return age;
        }

        private void UpdateStatistics(VSWebService.Core.Statistics statistics)
        {
            // The totals are overwritten with the service's values, not added to the local counts.
            _statistics.TotalCounts = statistics.Total;
            _statistics.TotalLevel = statistics.TotalLevel;
        }

        public bool IsVirtualMode
        {
            get { return _scanner.IsVirtual; }
        }

        public bool IsPendingRead
        {
            get { return _scanner.BytesToRead > 0; }
        }

        public bool Read()
        {
            try
            {
                // With nothing buffered there is no scan; the caller gets false and nothing
                // changes.
                if (_scanner.BytesToRead <= 0)
                {
                    return false;
                }
                var text = _scanner.ReadExisting();
                // Counted before any service call, so scans that later fail still add to the
                // total.
                _statistics.TotalCounts += 1;
                VSWebService.Core.Card card = null;
                AlertListNotification alertNotification = null;
                MultiScanNotification multiScanNotification = null;
                if (Client.Online)
                {
                    try
                    {
                        var request = RequestHelper.CreateWithCredentials<CreateRequest>();
                        request.LicenseText = text;
                        request.HardwareId = Data.Device.ID;
                        var response = Client.CreateCard(request);
                        response.ValidateStatus();
                        UpdateStatistics(response.Statistics);
                        card = response.Card;
                        alertNotification = response.AlertListNotification;
                        multiScanNotification = response.MultiScanNotification;
                    }
                    catch (WebException ex)
                    {
                        // Outside Online network mode, a network failure starts the retry loop and
                        // falls through; the offline branch below then runs only if Client.Online
                        // is false by now.
                        if (Settings.NetworkMode != Data.NetworkMode.Online)
                        {
                            RestoreConnection.Start();
                        }
                        else
                        {
                            // In Online network mode the inner exception, when present, is thrown
                            // in place of the WebException; either one ends in the generic catch
                            // below.
                            var innerEx = ex.InnerException;
                            if (innerEx != null)
                                throw innerEx;

                            throw;
                        }
                    }
                }

                if (!Client.Online)
                {
                    // Offline scanning is refused once 72 hours or more have passed since
                    // Settings.LastOnlineCheck. The buffer is read again and discarded first, so
                    // the refused input is not picked up by the next Read.
                    TimeSpan currentPeriod = (DateTime.Now - Settings.LastOnlineCheck);
                    if (currentPeriod.TotalHours >= 72)
                    {
                        _scanner.ReadExisting();
                        throw new OnlineCheckExpiredException();
                    }
                    var parsedData = CommonParser.Parse(text);
                    IdentityCardPresenter presenter = parsedData.GetIdentityCardPresenter();

                    // An unparsable scan throws a bare Exception, which reaches the caller as
                    // ScanProviderException with no inner exception.
                    if (presenter == null)
                    {
                        throw new Exception();
                    }

                    // Address1 and Address2 are joined with a space here, so the upload request
                    // below sends Address2 empty.
                    card = new VSWebService.Core.Card
                    {
                        Address = presenter.Address1 + " " + presenter.Address2,
                        BirthDate = presenter.Birthdate,
                        City = presenter.City,
                        ExpirationDate = presenter.ExpirationDate,
                        FirstName = presenter.FirstName,
                        Gender = presenter.Gender,
                        JurisdictionCode = presenter.JurisdictionCode,
                        LastName = presenter.LastName,
                        LicenseNumber = presenter.LicenseNumber,
                        MiddleName = presenter.MiddleName,
                        PostalCode = presenter.PostalCode,
                        ScanTime = DateTime.Now
                    };
                    if (card.BirthDate.HasValue)
                    {
                        // The year counts once this year's birthday has come, on the day itself
                        // too, as in GetAge.
                        card.Age =
                            (byte)
                                ((card.BirthDate.Value.AddYears(DateTime.Now.Year - card.BirthDate.Value.Year) <= DateTime.Now)
                                    ? (DateTime.Now.Year - card.BirthDate.Value.Year)
                                    : (DateTime.Now.Year - card.BirthDate.Value.Year - 1));
                    }
                    var unixStartDate = new DateTime(1970, 01, 01, 0, 0, 0, DateTimeKind.Utc);
                    // Dates go to the service as whole seconds since the Unix epoch: a birth date
                    // one day after the epoch sends 86400, and dates before it send negative
                    // numbers.
                    long unixStartTime = unixStartDate.Ticks;

                    // FullName is the first name, then the middle name plus a space when present,
                    // then the last name: "A", "Bee", "C" gives "A Bee C", and without a middle
                    // name "A C".
                    var request = new UploadCardRequest() {
                        Address1 = card.Address,
                        Address2 = string.Empty,
                        Age = (card.Age == null) ? 0 : Convert.ToInt32(card.Age),
                        City = card.City,
                        Comments = card.Comments,
                        DOB1970Ticks = (card.BirthDate == null) ? 0 : (int)((card.BirthDate.Value.Ticks - unixStartTime) / TimeSpan.TicksPerSecond),
                        Email = card.Email,
                        ExpirationDate1970Ticks = (card.ExpirationDate == null) ? 0 : (int)((card.ExpirationDate.Value.Ticks - unixStartTime) / TimeSpan.TicksPerSecond),
                        FirstName = card.FirstName,
                        FullName = string.Format("{0} {2}{1}",
                                       card.FirstName,
                                       card.LastName,
                                       string.IsNullOrEmpty(card.MiddleName)
                                           ? string.Empty
                                           : string.Format("{0} ", card.MiddleName)),
                        Gender = card.Gender,
                        GroupComments = card.GroupComments,
                        IIN = card.LicenseNumber,
                        JurisdictionCode = card.JurisdictionCode,
                        LastName = card.LastName,
                        LicenseNumber = card.LicenseNumber,
                        Phone = card.Phone,
                        PhotoBase64 = card.PhotoBase64,
                        PostalCode = card.PostalCode,
                        TimeStamp1970Ticks = (int)((DateTime.UtcNow.Ticks - unixStartTime) / TimeSpan.TicksPerSecond),
                        TracksString = text
                    };

                    // The request is only queued here; UploadCards sends it after the connection
                    // comes back.
                    OfflineCardStore.Store(request);
                }
                // card.ScanTime is read here, so a null card from the online branch ends in the
                // generic catch below.
                _scan = new CardScan(card, card.ScanTime, text, multiScanNotification, alertNotification);
                // At 50 entries, the oldest scan is dropped before the new one is added.
                if (_scans.Count >= 50)
                {
                    _scans.RemoveAt(0);
                }
                _scans.Add(_scan);
                // Age counters change only for scans with a card, and only when
                // Settings.CanVerifyAge is on.
                if (_scan.IsValid && Settings.CanVerifyAge)
                {
                    if (IsAgeOK(_scan.Card, _scan.TimeStamp))
                    {
                        _statistics.OKAgeCounts += 1;
                    }
                    else
                    {
                        _statistics.FailAgeCounts += 1;
                    }
                }
                // A new scan always becomes visible as Current, even if the history was hidden.
                HideScanInfo = false;
                return true;
            }
            catch (OnlineCheckExpiredException)
            {
                // Rethrown as is, so the caller can tell an expired offline period from an
                // unreadable card.
                throw;
            }
            catch (Exception e)
            {
                // The cause is kept as the inner exception only when it is a VsOnlineException;
                // any other cause is dropped and the inner exception is null.
                throw new ScanProviderException("Cannot recognize the ID. Please try again.", e as VsOnlineException);
            }
        }

        public string GetCardPhoto(int id)
        {
            try
            {
                var request = RequestHelper.CreateWithCredentials<GetPhotoRequest>();
                request.CardId = id;
                string str = string.Empty;
                try
                {
                    var response = Client.GetCardPhoto(request);
                    response.ValidateStatus();
                    str = response.CardPhotoBase64;
                }
                catch (WebException)
                {
                    // On a network failure, the photo comes from the offline store, which takes no
                    // card id.
                    str = OfflineCardStore.GetCardPhoto();
                }
                return str;
            }
            catch (Exception e)
            {
                throw new ScanProviderException("Operation failed", e);
            }
        }

        public bool IsFirst
        {
            get
            {
                if (_scan == null)
                {
                    return true;
                }
                // With no scan yet, both IsFirst and IsLast are true; while hidden, IsFirst is
                // false.
                return !HideScanInfo && _scans.IndexOf(_scan) == 0;
            }
        }

        public bool IsLast
        {
            get
            {
                if (_scan == null)
                {
                    return true;
                }
                // With hiding enabled, the newest real scan is not last, because MoveNext can
                // still step into the hidden state; only that state counts as last.
                var lastIndex = _scans.Count - 1;
                if (!Settings.HideScansEnabled)
                {
                    return _scans.IndexOf(_scan) == lastIndex;
                }
                return HideScanInfo;
            }
        }

        public CardScan Current
        {
            get
            {
                // The hidden state shows no scan, although _scan keeps its position.
                if (HideScanInfo)
                {
                    return null;
                }
                return _scan;
            }
        }

        public void HideScan()
        {
            HideScanInfo = true;
        }

        public bool MovePrev()
        {
            if (_scan == null)
            {
                return false;
            }
            // From the hidden state pos is Count, so with 3 scans the move lands on _scans[2], the
            // newest.
            var pos = HideScanInfo ? _scans.Count : _scans.IndexOf(this._scan);
            if (pos <= 0)
            {
                return false;
            }
            _scan = _scans[pos - 1];
            HideScanInfo = false;
            return true;
        }

        public bool MoveNext()
        {
            // Nothing moves when there is no scan or from the hidden state.
            if (_scan == null || HideScanInfo)
            {
                return false;
            }
            var pos = _scans.IndexOf(_scan);
            var lastIndex = _scans.Count - 1;
            // Stepping past the last scan goes into the hidden state when hiding is enabled;
            // otherwise nothing moves and false is returned.
            if (pos == lastIndex)
            {
                HideScanInfo = true;
                return HideScanInfo;
            }
            if (pos > lastIndex)
            {
                return false;
            }
            HideScanInfo = false;
            _scan = _scans[pos + 1];
            return true;
        }

        public void Reset()
        {
            // The hide flag is left as is; the next Read clears it.
            _scans.Clear();
            _scan = null;
        }

        public IStatistics Statistics
        {
            get { return _statistics; }
        }

        public void Close()
        {
            try
            {
                // The scanner is closed first; if that throws, the history is kept and the error
                // is wrapped.
                _scanner.Close();
                _scan = null;
                _scans.Clear();
            }
            catch (Exception e)
            {
                throw new ScanProviderException("Cannot free resources", e);
            }
        }
    }
}
