// Stand-in for the cloud web service: serves the client's operations on 127.0.0.1 as HTTP POST of
// the XmlSerializer form of a request to /<Operation>, answered with the XmlSerializer form of the
// response. Sign-in is a plain login/password pair; the subscription is a billing matter that
// only a test's own call (MarkSubscribed) can settle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using SELVARIA;
using VSWebService.Core;

namespace VSOnlineService.StandIn
{
    /// <summary>
    /// The settings, groups and latest program version the service reports, read from its data file.
    /// </summary>
    public sealed class ServiceData
    {
        public Settings Settings { get; set; }
        public List<Group> Groups { get; set; }
        public List<int> AlertGroupIds { get; set; }
        public string LatestVersion { get; set; }
    }

    public sealed class WebService
    {
        private readonly int _port;
        private readonly string _login;
        private readonly string _password;
        private readonly ServiceData _data;
        private readonly List<Card> _cards = new List<Card>();
        private HttpListener _listener;
        private bool _subscribed;
        private int _total;
        private int _lastId;

        public WebService(int port, string login, string password, string dataFile)
        {
            _port = port;
            _login = login;
            _password = password;
            using (var reader = File.OpenRead(dataFile))
            {
                _data = (ServiceData)new XmlSerializer(typeof(ServiceData)).Deserialize(reader);
            }
        }

        /// <summary>
        /// Billing: marks the account subscribed. Only a test calls this; nothing else can.
        /// </summary>
        public void MarkSubscribed()
        {
            _subscribed = true;
        }

        /// <summary>
        /// The cards stored so far, oldest first.
        /// </summary>
        public List<Card> Cards
        {
            get { lock (_cards) return new List<Card>(_cards); }
        }

        public void Start()
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + _port + "/");
            _listener.Start();
            var thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start(_listener);
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Serve(object listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = ((HttpListener)listener).GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    object response;
                    lock (_cards)
                    {
                        response = Dispatch(context.Request.Url.AbsolutePath.Trim('/'), context.Request.InputStream);
                    }
                    if (response == null)
                    {
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        new XmlSerializer(response.GetType()).Serialize(context.Response.OutputStream, response);
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private object Dispatch(string operation, Stream body)
        {
            switch (operation)
            {
                case "CreateCard":
                    return Call<CreateRequest, CreateResponse>(body, CreateCard);
                case "UploadCard":
                    return Call<UploadCardRequest, UploadCardResponse>(body, UploadCard);
                case "GetState":
                    return Call<Request, StateResponse>(body, GetState);
                case "GetCardPhoto":
                    return Call<GetPhotoRequest, CardPhotoResponse>(body, GetCardPhoto);
                case "UpdateCard":
                    return Call<UpdateRequest, Response>(body, UpdateCard);
                case "UpdateCardPhoto":
                    return Call<UpdatePhotoRequest, Response>(body, UpdateCardPhoto);
                case "GetHistory":
                    return Call<HistoryRequest, HistoryResponse>(body, GetHistory);
                case "ChangeTotal":
                    return Call<TotalCounterRequest, TotalCounterResponse>(body, ChangeTotal);
                case "CheckNewVersion":
                    return _data.LatestVersion;
            }
            return null;
        }

        /// <summary>
        /// Signs the request in, then checks the subscription, before the operation runs.
        /// </summary>
        private TResponse Call<TRequest, TResponse>(Stream body, Func<TRequest, TResponse> operation)
            where TRequest : Request
            where TResponse : Response, new()
        {
            // Card text carries control characters (the PDF417 separators) as character references.
            var request = (TRequest)new XmlSerializer(typeof(TRequest)).Deserialize(XmlReader.Create(body, new XmlReaderSettings { CheckCharacters = false }));
            if (request.Login != _login || request.Password != _password)
            {
                return new TResponse { Status = StatusNames.AccessDenied };
            }
            if (!_subscribed)
            {
                return new TResponse { Status = StatusNames.SubscriptionExpired };
            }
            return operation(request);
        }

        private CreateResponse CreateCard(CreateRequest request)
        {
            IdentityCardPresenter parsed = null;
            if (!string.IsNullOrEmpty(request.LicenseText))
            {
                parsed = CommonParser.Parse(request.LicenseText).GetIdentityCardPresenter();
            }
            if (parsed == null)
            {
                return new CreateResponse { Status = StatusNames.CardUnrecognized };
            }
            var card = new Card
            {
                Id = ++_lastId,
                FirstName = parsed.FirstName,
                MiddleName = parsed.MiddleName,
                LastName = parsed.LastName,
                Address = (parsed.Address1 + " " + parsed.Address2).Trim(),
                City = parsed.City,
                JurisdictionCode = parsed.JurisdictionCode,
                PostalCode = parsed.PostalCode,
                Gender = parsed.Gender,
                LicenseNumber = parsed.LicenseNumber,
                BirthDate = parsed.Birthdate,
                ExpirationDate = parsed.ExpirationDate,
                ScanTime = DateTime.Now
            };
            card.Age = GetAge(card.BirthDate, card.ScanTime);

            var response = new CreateResponse { Status = StatusNames.Success, Card = card };
            Card previous = FindLast(card.LicenseNumber);
            if (previous != null)
            {
                card.GroupId = previous.GroupId;
                card.GroupName = previous.GroupName;
                card.GroupComments = previous.GroupComments;
                if ((card.ScanTime - previous.ScanTime).TotalHours < _data.Settings.MultiScanHours)
                {
                    response.MultiScanNotification = new MultiScanNotification
                    {
                        Message = "This ID was already scanned at " + previous.ScanTime.ToString("MM/dd/yy HH:mm:ss") + ".",
                        LastScanTime = previous.ScanTime
                    };
                }
            }
            card.SharedInfo = GetGroupNames(card.LicenseNumber);
            if (_data.Settings.CheckAlertList && card.GroupId != null && _data.AlertGroupIds.Contains(card.GroupId.Value))
            {
                response.AlertListNotification = new AlertListNotification
                {
                    Message = "This ID is in the alert group " + card.GroupName + ".",
                    GroupAlert = FindGroup(card.GroupId.Value),
                    Comment = card.GroupComments,
                    IsMembership = true
                };
            }
            _cards.Add(card);
            if (_data.Settings.AutoincrementTotalCounter)
            {
                _total++;
            }
            response.Statistics = GetStatistics();
            return response;
        }

        private UploadCardResponse UploadCard(UploadCardRequest request)
        {
            var card = new Card
            {
                Id = ++_lastId,
                FirstName = request.FirstName,
                LastName = request.LastName,
                Address = (request.Address1 + " " + request.Address2).Trim(),
                City = request.City,
                JurisdictionCode = request.JurisdictionCode,
                PostalCode = request.PostalCode,
                Gender = request.Gender,
                LicenseNumber = request.LicenseNumber,
                Email = request.Email,
                Phone = request.Phone,
                Comments = request.Comments,
                GroupComments = request.GroupComments,
                PhotoBase64 = request.PhotoBase64,
                BirthDate = FromUnixSeconds(request.DOB1970Ticks),
                ExpirationDate = FromUnixSeconds(request.ExpirationDate1970Ticks),
                ScanTime = FromUnixSeconds(request.TimeStamp1970Ticks).Value.ToLocalTime(),
                Age = (byte)request.Age
            };
            if (!string.IsNullOrEmpty(request.TracksString))
            {
                // The offline request has no middle name: it is read from the text as scanned.
                IdentityCardPresenter parsed = CommonParser.Parse(request.TracksString).GetIdentityCardPresenter();
                card.MiddleName = parsed != null ? parsed.MiddleName : null;
            }
            card.SharedInfo = GetGroupNames(card.LicenseNumber);
            _cards.Add(card);
            if (_data.Settings.AutoincrementTotalCounter)
            {
                _total++;
            }
            return new UploadCardResponse { Status = StatusNames.Success, CardId = card.Id, LocalId = request.LocalId, ResultMessage = "Uploaded" };
        }

        private StateResponse GetState(Request request)
        {
            return new StateResponse { Status = StatusNames.Success, Settings = _data.Settings, Statistics = GetStatistics(), Groups = _data.Groups };
        }

        private CardPhotoResponse GetCardPhoto(GetPhotoRequest request)
        {
            Card card = FindCard(request.CardId);
            if (card == null)
            {
                return new CardPhotoResponse { Status = StatusNames.CardNotFound };
            }
            return new CardPhotoResponse { Status = StatusNames.Success, CardId = card.Id, CardPhotoBase64 = card.PhotoBase64 };
        }

        private Response UpdateCard(UpdateRequest request)
        {
            Card card = FindCard(request.CardId);
            if (card == null)
            {
                return new Response { Status = StatusNames.CardNotFound };
            }
            card.Email = request.Email;
            card.Phone = request.Phone;
            card.Comments = request.Comments;
            card.GroupComments = request.GroupComments;
            Group group = FindGroup(request.GroupId);
            card.GroupId = group != null ? (int?)group.Id : null;
            card.GroupName = group != null ? group.Name : null;
            return new Response { Status = StatusNames.Success };
        }

        private Response UpdateCardPhoto(UpdatePhotoRequest request)
        {
            Card card = FindCard(request.CardId);
            if (card == null)
            {
                return new Response { Status = StatusNames.CardNotFound };
            }
            card.PhotoBase64 = request.PhotoBase64;
            return new Response { Status = StatusNames.Success };
        }

        /// <summary>
        /// Pages the cards newest first; PageNumber counts from 0.
        /// </summary>
        private HistoryResponse GetHistory(HistoryRequest request)
        {
            var newestFirst = new List<Card>(_cards);
            newestFirst.Reverse();
            int length = request.PageLength > 0 ? request.PageLength : Math.Max(newestFirst.Count, 1);
            int start = request.PageNumber * length;
            var page = new List<Card>();
            for (int i = start; i >= 0 && i < newestFirst.Count && i < start + length; i++)
            {
                page.Add(newestFirst[i]);
            }
            return new HistoryResponse
            {
                Status = StatusNames.Success,
                TotalPages = (newestFirst.Count + length - 1) / length,
                Cards = page
            };
        }

        private TotalCounterResponse ChangeTotal(TotalCounterRequest request)
        {
            if (request.ChangeType == TotalCounterChangeType.Increment)
            {
                _total++;
            }
            else if (request.ChangeType == TotalCounterChangeType.Decrement)
            {
                _total--;
            }
            return new TotalCounterResponse { Status = StatusNames.Success, Statistics = GetStatistics() };
        }

        /// <summary>
        /// The level follows the thresholds: red is High, yellow Middle, green Low.
        /// </summary>
        private VSWebService.Core.Statistics GetStatistics()
        {
            Settings settings = _data.Settings;
            Level level = Level.None;
            if (_total >= settings.RedTotalLevel)
            {
                level = Level.High;
            }
            else if (_total >= settings.YellowTotalLevel)
            {
                level = Level.Middle;
            }
            else if (_total >= settings.GreenTotalLevel)
            {
                level = Level.Low;
            }
            return new VSWebService.Core.Statistics { Total = _total, TotalLevel = level };
        }

        private Card FindCard(int id)
        {
            return _cards.Find(delegate(Card c) { return c.Id == id; });
        }

        private Card FindLast(string licenseNumber)
        {
            if (string.IsNullOrEmpty(licenseNumber))
            {
                return null;
            }
            return _cards.FindLast(delegate(Card c) { return c.LicenseNumber == licenseNumber; });
        }

        private Group FindGroup(int id)
        {
            return _data.Groups.Find(delegate(Group g) { return g.Id == id; });
        }

        /// <summary>
        /// The names of the groups that stored cards of this licence are tagged with.
        /// </summary>
        private List<string> GetGroupNames(string licenseNumber)
        {
            var names = new List<string>();
            foreach (Card c in _cards)
            {
                if (!string.IsNullOrEmpty(licenseNumber) && c.LicenseNumber == licenseNumber
                    && c.GroupName != null && !names.Contains(c.GroupName))
                {
                    names.Add(c.GroupName);
                }
            }
            return names;
        }

        private static byte? GetAge(DateTime? birthDate, DateTime at)
        {
            if (birthDate == null)
            {
                return null;
            }
            int age = at.Year - birthDate.Value.Year;
            if (birthDate.Value.AddYears(age) > at)
            {
                age--;
            }
            return (byte)age;
        }

        private static DateTime? FromUnixSeconds(int seconds)
        {
            if (seconds == 0)
            {
                return null;
            }
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds);
        }
    }
}
