/*
 * Holds the shared base types for the service messages: Request carries credentials and Response
 * carries a status string. Alongside them are the payloads for account state, settings, scan
 * statistics, groups and history pages. CreateResponse bundles the resulting card with optional
 * multi-scan and alert-list notices and updated statistics. TotalCounterRequest asks for the total
 * counter to move by one in either direction.
 */
using System;
using System.Collections.Generic;

namespace VSWebService.Core
{
    public sealed class Statistics
    {
        public Int32 Total { get; set; }
        public Level TotalLevel { get; set; }
    }

    /// <summary>
    /// The members have values None = 0, High = 1, Middle = 2 and Low = 3, so an unset
    /// Statistics.TotalLevel is None.
    /// </summary>
    public enum Level
    {
        None,
        High,
        Middle,
        Low
    }

    public class Response
    {
        public String Status { get; set; }

        /// <summary>
        /// Status starts as the unknown-error text, so a handler must overwrite it, typically with
        /// ToStatusName, or the caller sees an error even on success.
        /// </summary>
        public Response()
        {
            Status = StatusNames.Unknown;
        }
    }

    public sealed class StateResponse : Response
    {
        public Settings Settings { get; set; }
        public Statistics Statistics { get; set; }
        public List<Group> Groups { get; set; }
    }

    public sealed class MultiScanNotification
    {
        public String Message { get; set; }
        public DateTime LastScanTime { get; set; }
    }

    public class Request
    {
        public String Login { get; set; }
        public String Password { get; set; }
    }

    public sealed class CreateResponse : Response
    {
        public Card Card { get; set; }
        public MultiScanNotification MultiScanNotification { get; set; }
        public AlertListNotification AlertListNotification { get; set; }
        public Statistics Statistics { get; set; } 
    }

    public sealed class SettingsResponse : Response
    {
        public Settings Settings { get; set; }
    }

    public sealed class Settings
    {
        /// <summary>
        /// As Byte, MinimumAge and MultiScanHours are limited to 0 through 255.
        /// </summary>
        public Byte MinimumAge { get; set; }

        public Boolean AutoincrementTotalCounter { get; set; }

        public Boolean CheckAlertList { get; set; }

        public Byte MultiScanHours { get; set; }

        /// <summary>
        /// Because this is nullable, an unset value (null) stays distinct from an explicit 0.
        /// </summary>
        public Byte? CollectHistory { get; set; }

        /// <summary>
        /// GreenTotalLevel, YellowTotalLevel and RedTotalLevel are three independent integer
        /// thresholds, and nothing here enforces any order among them.
        /// </summary>
        public Int32 GreenTotalLevel { get; set; }

        public Int32 YellowTotalLevel { get; set; }

        public Int32 RedTotalLevel { get; set; }

        public Boolean IsCounterDisabled { get; set; }

        public Boolean AlertNotification { get; set; }

        public Boolean AssignedGroup { get; set; }

        public Boolean AllowSharedAlerts { get; set; }

        public int ShowHistoryHours { get; set; }

        public int NumberOfDevices { get; set; }

        public SubscribtionEnum MembershipSubscribtion { get; set; }
        public SubscribtionEnum OfflineModeSubscribtion { get; set; }
        public SubscribtionEnum VehiclesSubscribtion { get; set; }
        public SubscribtionEnum NotificationsSubscribtion { get; set; }
        public SubscribtionEnum PicturesSubscribtion { get; set; }
    }

    public sealed class TotalCounterResponse : Response
    {
        public Statistics Statistics { get; set; }
    }

    public sealed class GroupResponse : Response
    {
        public List<Group> Groups { get; set; }
    }

    public sealed class TotalCounterRequest : Request
    {
        public TotalCounterChangeType ChangeType { get; set; }
    }

    public sealed class HistoryResponse : Response
    {
        /// <summary>
        /// TotalPages counts the available pages, while Cards holds only the entries of the
        /// requested page.
        /// </summary>
        public Int32 TotalPages { get; set; }

        public List<Card> Cards { get; set; }
    }

    public sealed class CreateRequest : Request
    {
        public String HardwareId { get; set; }
        public String LicenseText { get; set; }
    }

    public enum TotalCounterChangeType : Int32
    {
        /// <summary>
        /// None sits at Int32.MinValue rather than 0. A new TotalCounterRequest whose ChangeType is
        /// never assigned therefore holds 0, which is Decrement, not None.
        /// </summary>
        None = Int32.MinValue,
        Decrement = 0,
        Increment = 1
    }
}
