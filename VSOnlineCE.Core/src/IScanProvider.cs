/*
 * Scan cursor extended with reading and closing, photo and info setters, an offline card count,
 * network status switching, and an upload that runs on a Thread returned to the caller.
 */
using System.Threading;

namespace VSOnlineCE.Core
{
    public interface IScanProvider : IScanIterator
    {
        bool IsVirtualMode { get; }
        
        IStatistics Statistics { get; }
        
        bool IsPendingRead { get; }

        bool Read();

        void Close();

        void HideScan();

        void StartConnectionRestoring();

        void SetCardPhoto(string photoBase64);

        void SetCardInfo(string comments, string email, string phone);

        string GetCardPhoto(int id);

        int GetOfflineCards();

        void ChangeNetworkStatus();

        Thread UploadCardsAsync();
    }
}
