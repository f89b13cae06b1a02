/*
 * Holds one scan's raw scanner text, timestamp, optional card and service notifications, all fixed
 * at construction. The shorter constructors chain into the full one. They default the time to
 * DateTime.UtcNow and the notifications to null. The public Card wrapper is built only when an
 * internal card is passed, and IsValid reports exactly that.
 */
using System;
using VSWebService.Core;

namespace VSOnlineCE.Core
{
    public sealed class CardScan
    {
        private readonly string _text;
        private readonly Card _card;
        internal readonly MultiScanNotification MultiScanNotification;
        public readonly DateTime ScanTime;
        internal readonly AlertListNotification AlertListNotification;

        public Card Card
        {
            get
            {
                return _card;
            }
        }

        /// <summary>
        /// Returns null for a scan without a card instead of throwing, which IsValid relies on.
        /// </summary>
        internal VSWebService.Core.Card InternalCard
        {
            get
            {
                if (_card == null)
                {
                    return null;
                }
                return _card.InternalCard;
            }
        }

        public DateTime TimeStamp
        {
            get { return ScanTime; }
        }

        public bool IsValid
        {
            get { return InternalCard != null; }
        }

        public string Text
        {
            get { return _text; }
        }


        internal CardScan(string text)
            : this(null, DateTime.UtcNow, text, null, null)
        {
        }

        internal CardScan(DateTime scanTime, string text)
            : this(null, scanTime, text, null, null)
        {
        }

        internal CardScan(VSWebService.Core.Card internalCard, string text)
            : this(internalCard, DateTime.UtcNow, text, null, null)
        {
        }

        internal CardScan(VSWebService.Core.Card internalCard, DateTime scanTime, string text, MultiScanNotification multiScanNotification, AlertListNotification alertListNotification)
        {
            // Without an internal card, _card stays null, so Card returns null and IsValid is
            // false.
            if (internalCard != null)
            {
                _card = new Card(internalCard);
            }

            ScanTime = scanTime;
            _text = text;
            MultiScanNotification = multiScanNotification;
            AlertListNotification = alertListNotification;
        }
    }
}
