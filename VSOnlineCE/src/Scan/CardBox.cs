// The scan window's view of the scanned card, and its clock bar.
using System;
using System.Drawing;
using System.Windows.Forms;
using VSOnlineCE.Core;
using VSOnlineCE.Core.Globalization;

namespace VSOnlineCE.Scan
{
    using Settings = VSOnlineCE.Data.Settings;

    /// <summary>
    /// The holder of the shown scan: name, address and ID as the display settings say, date of
    /// birth and age, expiry, and the group.
    /// </summary>
    public class CardBox : UserControl
    {
        /// <summary>
        /// Shown in place of the address parts or the ID when the display settings hide them.
        /// </summary>
        private const string Mask = "*****";
        private readonly Label _name = new Label();
        private readonly Label _address = new Label();
        private readonly Label _id = new Label();
        private readonly Label _birth = new Label();
        private readonly Label _expiry = new Label();
        private readonly Label _group = new Label();
        private readonly IDateTimeFormatter _dateFormatter = new StandartDateTimeFormatter();

        public CardBox()
        {
            // The labels are listed bottom to top. Among Top-docked controls, the one added last
            // docks topmost, so the box reads name, address, ID, birth, expiry, group from the top
            // down.
            foreach (Label label in new[] { _group, _expiry, _birth, _id, _address, _name })
            {
                label.Dock = DockStyle.Top;
                label.AutoSize = false;
                // Heights are fixed because AutoSize is off: 34 pixels for the address, 18 for
                // every other line.
                label.Height = label == _address ? 34 : 18;
                Controls.Add(label);
            }
            _name.Font = new Font(Font, FontStyle.Bold);
        }

        public IGroupRepository Repository { get; set; }

        public CardScan Scan { get; set; }

        /// <summary>
        /// Redraws every line from Scan, Repository and the current settings. Nothing refreshes by
        /// itself, so call this after changing Scan or the display settings. A null or invalid scan
        /// counts as no card, and the lines below the name are then emptied.
        /// </summary>
        public void UpdateState()
        {
            CardScan scan = Scan;
            Card card = scan != null && scan.IsValid ? scan.Card : null;
            Settings settings = Settings.Instance;
            _name.Text = card.GetFullName();
            _address.Text = card == null ? string.Empty : settings.DisplayAddress ? card.GetFullAddress() : card.GetMaskedAddress(Mask);
            _id.Text = card == null ? string.Empty : "ID: " + (settings.DisplayId ? card.GetID() : Mask);
            // Age and the OK verdict are judged at the scan's time stamp, but expiry below is
            // judged against the clock now. A card that lapses after its scan therefore shows
            // EXPIRED on the next update.
            _birth.Text = card == null ? string.Empty : string.Format("DOB: {0}  Age: {1} {2}", card.GetDOB(_dateFormatter),
                card.GetAge(scan.TimeStamp), card.IsAgeOK(scan.TimeStamp) ? "OK" : "UNDER AGE");
            _expiry.Text = card == null ? string.Empty : string.Format("Expires: {0}{1}", card.GetExpireDate(_dateFormatter),
                card.ExpirationDate < DateTime.Now ? " EXPIRED" : string.Empty);
            // Without a group repository, the group line stays empty.
            _group.Text = card == null || Repository == null ? string.Empty : string.Join(", ", new System.Collections.Generic.List<string>(Repository.GetGroupNames(card)).ToArray());
        }
    }

    /// <summary>
    /// The current time.
    /// </summary>
    public class TimeInfoBar : UserControl
    {
        private readonly Label _time = new Label();
        private readonly IDateTimeFormatter _formatter = new TimeFormatter();

        public TimeInfoBar()
        {
            _time.Dock = DockStyle.Fill;
            _time.TextAlign = ContentAlignment.MiddleRight;
            Controls.Add(_time);
        }

        /// <summary>
        /// Stays at its default, DateTime.MinValue, until set; the label changes only when
        /// UpdateState is called.
        /// </summary>
        public DateTime CurrentTime { get; set; }

        public void UpdateState()
        {
            _time.Text = _formatter.Format(CurrentTime);
        }
    }
}
