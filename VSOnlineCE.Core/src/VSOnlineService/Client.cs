// The client of the web service: each operation is an HTTP POST of the XmlSerializer form of its
// request to <base address><Operation>, answered with the XmlSerializer form of the response;
// control characters of card text travel as character references.
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Serialization;
using VSWebService.Core;

namespace VSOnlineCE.Core.VSOnlineService
{
    public static class Client
    {
        private static string _baseAddress;

        /// <summary>
        /// False after a call failed on the network; the scan provider sets it from the network
        /// mode and when the connection is restored.
        /// </summary>
        public static bool Online { get; set; }

        /// <summary>
        /// The service's address, by default the ServiceAddress setting of the program's
        /// configuration file.
        /// </summary>
        public static string BaseAddress
        {
            get { return _baseAddress ?? (_baseAddress = ConfigurationManager.AppSettings["ServiceAddress"]); }
            set { _baseAddress = value; }
        }

        public static CreateResponse CreateCard(CreateRequest request)
        {
            return Call<CreateResponse>("CreateCard", request);
        }

        public static UploadCardResponse UploadCard(UploadCardRequest request)
        {
            return Call<UploadCardResponse>("UploadCard", request);
        }

        public static StateResponse GetState(Request request)
        {
            return Call<StateResponse>("GetState", request);
        }

        public static CardPhotoResponse GetCardPhoto(GetPhotoRequest request)
        {
            return Call<CardPhotoResponse>("GetCardPhoto", request);
        }

        public static Response UpdateCard(UpdateRequest request)
        {
            return Call<Response>("UpdateCard", request);
        }

        public static Response UpdateCardPhoto(UpdatePhotoRequest request)
        {
            return Call<Response>("UpdateCardPhoto", request);
        }

        public static HistoryResponse GetHistory(HistoryRequest request)
        {
            return Call<HistoryResponse>("GetHistory", request);
        }

        public static TotalCounterResponse ChangeTotal(TotalCounterRequest request)
        {
            return Call<TotalCounterResponse>("ChangeTotal", request);
        }

        /// <summary>
        /// The newest program version the service knows of.
        /// </summary>
        public static string CheckNewVersion()
        {
            return Call<string>("CheckNewVersion", RequestHelper.CreateWithCredentials<Request>());
        }

        /// <summary>
        /// A network failure sets Online to false and throws IDScan.CE.Net.WebException with the
        /// cause inside.
        /// </summary>
        private static T Call<T>(string operation, object request)
        {
            try
            {
                var webRequest = (HttpWebRequest)WebRequest.Create(BaseAddress + operation);
                webRequest.Method = "POST";
                webRequest.ContentType = "text/xml; charset=utf-8";
                webRequest.Timeout = 30000;
                using (Stream stream = webRequest.GetRequestStream())
                {
                    new XmlSerializer(request.GetType()).Serialize(stream, request);
                }
                using (WebResponse response = webRequest.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(XmlReader.Create(stream, new XmlReaderSettings { CheckCharacters = false }));
                }
            }
            catch (System.Net.WebException ex)
            {
                Online = false;
                throw new IDScan.CE.Net.WebException("The service cannot be reached.", ex);
            }
        }
    }
}
