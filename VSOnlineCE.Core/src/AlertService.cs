// Turns the notifications the service sent with a scan into the texts the scan window shows.
using System;

namespace VSOnlineCE.Core
{
    sealed class AlertService : IAlertService
    {
        /// <summary>
        /// Empty, with lastScanTime MinValue, when the card was not scanned shortly before.
        /// </summary>
        public string GetMultiScanNotification(CardScan scan, out DateTime lastScanTime)
        {
            lastScanTime = DateTime.MinValue;
            if (scan == null || scan.MultiScanNotification == null)
            {
                return string.Empty;
            }
            lastScanTime = scan.MultiScanNotification.LastScanTime;
            return scan.MultiScanNotification.Message ?? string.Empty;
        }

        /// <summary>
        /// Empty when the card is on no watch list.
        /// </summary>
        public string GetAlertListNotification(CardScan scan)
        {
            if (scan == null || scan.AlertListNotification == null)
            {
                return string.Empty;
            }
            return scan.AlertListNotification.Message ?? string.Empty;
        }
    }
}
