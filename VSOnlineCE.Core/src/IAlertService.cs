/*
 * Contract for building alert texts about a card scan; the multi-scan variant also hands back a
 * time through an out parameter.
 */
using VSOnlineCE.Data;
using System;
namespace VSOnlineCE.Core
{
    public interface IAlertService
    {
        string GetMultiScanNotification(CardScan scan, out DateTime lastScanTime);

        string GetAlertListNotification(CardScan scan);
    }
}
