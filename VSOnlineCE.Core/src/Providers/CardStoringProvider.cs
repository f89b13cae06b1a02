/*
 * Keeps scanned card upload requests for later sending. New scans, photos and contact info go
 * through a local repository, while a SavedCards folder under the startup directory holds
 * XML-serialized requests. Every repository call opens a fresh instance, so the only state kept
 * here is the folder path. Counts combine both stores, and Read reverses the track encoding that
 * Store applies.
 */
using System;
using System.Text;
using VSWebService.Core;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using VSOnlineCE.Data;

namespace VSOnlineCE.Core.Providers
{
    public class CardStoringProvider
    {
        private string path;
        
        public CardStoringProvider()
        {
            // Fixed at construction; GetFiles and GetXmlCardsCount both read it and treat a
            // missing folder as empty.
            path = string.Format("{0}\\SavedCards", Application.GetStartupPath());
        }

        public int GetCardsCount()
        {
            var db = new VeriScanOnlineRepository();

            // Pending total is repository rows plus saved files, e.g. 3 rows and 2 files give 5.
            return db.GetCount() + GetXmlCardsCount();
        }
        
        public void Store(UploadCardRequest card)
        {
            // Tracks are kept as Base64 of their UTF-16 bytes, e.g. "ab" becomes "YQBiAA=="; the
            // caller's object is changed in place.
            card.TracksString = Convert.ToBase64String(Encoding.Unicode.GetBytes(card.TracksString));
            card.TracksString = card.TracksString.Replace("\r", string.Empty);
            card.TracksString = card.TracksString.Replace("\n", string.Empty);
            
            var db = new VeriScanOnlineRepository();

            db.AddScan(card);
        }

        public void SetCardPhoto(string photoBase64)
        {
            var db = new VeriScanOnlineRepository();

            db.SetPhoto(photoBase64);           
        }

        public string GetCardPhoto()
        {
            var db = new VeriScanOnlineRepository();

            return db.GetPhoto();
        }

        public void SetCardInfo(string comments, string email, string phone)
        {
            var db = new VeriScanOnlineRepository();

            db.SetInfo(comments, email, phone);
        }

        public UploadCardRequest GetNextScan()
        {
            var db = new VeriScanOnlineRepository();
            return db.GetNextScan();
        }

        public void DeleteScan(int id)
        {
            var db = new VeriScanOnlineRepository();
            db.DeleteScan(id);
        }

        public string[] GetFiles()
        {
            if (!Directory.Exists(path))
            {
                return new string[] { };
            }

            return Directory.GetFiles(path);
        }

        public void DeleteFile(string fileName)
        {
            // Delete failures, such as a locked file, are swallowed, so callers get no signal.
            try
            {
                File.Delete(fileName);
            }
            catch
            {
            
            }
        }

        public int GetXmlCardsCount()
        {
            if (!Directory.Exists(path))
            {
                return 0;
            }

            return Directory.GetFiles(path).Length;
        }

        public UploadCardRequest Read(string fileName)
        {
            var serializer = new XmlSerializer(typeof(UploadCardRequest));

            UploadCardRequest result = null;

            using (var fileReader = XmlReader.Create(fileName))
            {
                // A file that does not deserialize yields null instead of an exception, so callers
                // must check the result.
                try
                {
                    result = (UploadCardRequest)serializer.Deserialize(fileReader);
                }
                catch
                {
                    result = null;
                }

                if (result != null)
                {
                    // Undoes Store's encoding: Base64 back to UTF-16 bytes, then back to text.
                    var cardBits = Convert.FromBase64String(result.TracksString);
                    result.TracksString = Encoding.Unicode.GetString(cardBits, 0, cardBits.Length);
                }

                fileReader.Close();
            }

            return result;
        }
    }
}
