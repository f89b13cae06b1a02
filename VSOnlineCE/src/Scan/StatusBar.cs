/*
 * Shows the state of a card scan: a total count tinted by the statistics level, the card holder's
 * age or an OK/Fail verdict, and a network icon with a card count. It also passes its buttons'
 * clicks out as events. A caller assigns Scan and Statistics, then calls UpdateState to refresh
 * everything from them and play at most one alert sound. UpdateNetworkStatusImage is called
 * separately with the count to show.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using IDScan.CE.Win32.Interop;
using IDScan.CE.Windows.Controls;
using VSOnlineCE.Core;
using VSOnlineCE.Data;
using VSOnlineService = VSOnlineCE.Core.VSOnlineService;

namespace VSOnlineCE.Scan
{
    using Settings = VSOnlineCE.Data.Settings;
    public partial class StatusBar : UserControl
    {
        #region Events

        /// <summary>
        /// Handlers attach straight to the button's Click, so the sender they receive is the
        /// button, not this control.
        /// </summary>
        public event EventHandler NoteClick
        {
            add { buttonNote.Click += value; }
            remove { buttonNote.Click -= value; }
        }

        public event EventHandler TagClick
        {
            add { buttonTag.Click += value; }
            remove { buttonTag.Click -= value; }
        }

        public event EventHandler CameraClick
        {
            add { buttonCamera.Click += value; }
            remove { buttonCamera.Click -= value; }
        }

        public event EventHandler ImageClick
        {
            add { buttonImage.Click += value; }
            remove { buttonImage.Click -= value; }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Read only when UpdateState runs, so assigning it has no visible effect until that call.
        /// </summary>
        public CardScan Scan { get; set; }

        public IStatistics Statistics { get; set; }

        #endregion

        #region Private Properties

        private int OKAgeCounts
        {
            get
            {
                return Statistics == null ? 0 : Statistics.OKAgeCounts;
            }
        }

        private int FailAgeCounts
        {
            get
            {
                return Statistics == null ? 0 : Statistics.FailAgeCounts;
            }
        }

        private int TotalCounts
        {
            get
            {
                // Returns -1 with no Statistics so that UpdateStatistics can tell "nothing to
                // show" apart from a real zero count.
                return Statistics == null ? -1 : Statistics.TotalCounts;
            }
        }

        private Color TotalColor
        {
            get
            {
                // Copied to a local so that all three level checks query the same object.
                var statistics = Statistics;
                if (statistics == null)
                {
                    return Color.LightBlue;
                }

                // The checks run from high to low and the first match wins, so a statistics object
                // that reports both high and middle shows red.
                if (statistics.IsHighTotalLevel())
                {
                    return Color.Red;
                }
                if (statistics.IsMiddleTotalLevel())
                {
                    return Color.Yellow;
                }
                if (statistics.IsLowTotalLevel())
                {
                    return Color.LightGreen;
                }

                return Color.LightBlue;
            }
        }

        #endregion

        #region Constructor and LifeCycle

        public StatusBar()
        {
            InitializeComponent();
            buttonNote.Image = VSOnlineCE.Properties.Resources.comment_edit;
            buttonTag.Image = VSOnlineCE.Properties.Resources.user_add;

            InitLabels();
        }

        /// <summary>
        /// Keeps each label's font name and size and only adds bold, so the designer's 24pt and
        /// 30pt sizes carry over.
        /// </summary>
        private void InitLabels()
        {
            var bigGoldLabels = new Control[] { labelTotal, labelAge };

            foreach (var label in bigGoldLabels)
            {
                label.Font = new Font(label.Font.Name, label.Font.Size, FontStyle.Bold);
            }
        }

        #endregion 

        public void UpdateState()
        {
            // Runs first, so the total colours are refreshed even when the scan is missing or
            // invalid.
            UpdateStatistics();
            CardScan currentCardScan = Scan;
            byte[] sound = null;

            // Both buttons start disabled and are enabled only for a valid scan; Image also needs
            // a non-empty photo string on the card.
            buttonCamera.Enabled = false;
            buttonImage.Enabled = false;
            if (currentCardScan != null && currentCardScan.IsValid)
            {
                buttonCamera.Enabled = true;
                buttonImage.Enabled = !string.IsNullOrEmpty(currentCardScan.Card.PhotoBase64);
                // Age is computed at the scan's own timestamp, not at the current time.
                var age = currentCardScan.Card.GetAge(currentCardScan.TimeStamp);
                if (Settings.Instance.CanVerifyAge)
                {
                    bool ageOk = AgeValidator.IsAgeOK(age);
                    labelAge.BackColor = ageOk ? Color.LightGreen : Color.Red;
                    if (Settings.Instance.CanDisplayAge)
                    {
                        labelAge.Text = age.ToString();
                    }
                    else
                    {
                        // With age display turned off, only the verdict is shown, so a 19 that
                        // fails shows "Fail" rather than 19.
                        labelAge.Text = ageOk ? "OK" : "Fail";
                    }
                    if(!ageOk)
                    {
                        // This is the only sound set inside the age branch, so the expiry check
                        // below sees null unless the age check failed.
                        sound = Properties.Resources.age;
                    }
                }
                else
                {
                    labelAge.BackColor = Color.LightBlue;
                    if (Settings.Instance.CanDisplayAge)
                    {
                        labelAge.Text = age.ToString();
                    }
                    else
                    {
                        labelAge.Text = string.Empty;
                    }
                }

                // Override with Expired sound, if the DOB is ok and the DL or Pass is expired
                if (sound == null && currentCardScan.Card.ExpirationDate < DateTime.UtcNow)
                {
                    // Expiry is compared with UtcNow, so the ExpirationDate value is treated as
                    // UTC.
                    sound = Properties.Resources.expired;
                }
            }
            else
            {
                labelAge.Text = string.Empty;
                labelAge.BackColor = Color.LightBlue;
                // A missing or invalid scan always plays this sound and clears the age label back
                // to its neutral colour.
                sound = Properties.Resources.exclam;
            }

            // At most one sound plays per update, in priority order: invalid scan, then age
            // failure, then expiry.
            Play(sound);
        }

        public void UpdateStatistics()
        {
            // A negative count (no Statistics) leaves the label blank instead of showing -1.
            labelTotal.Text = TotalCounts >= 0 ? TotalCounts.ToString() : string.Empty;
            labelTotal.BackColor = TotalColor;
            labelTotalLabel.BackColor = TotalColor;
        }

        public void UpdateNetworkStatusImage(int cardsCount)
        {
            if (VSOnlineService.Client.Online)
            {
                imageButtonNetworkStatus.Image = VSOnlineCE.Properties.Resources.online_32;
            }
            else
            {
                imageButtonNetworkStatus.Image = VSOnlineCE.Properties.Resources.offline_32;
            }

            // For zero or negative counts the label is hidden rather than showing "0".
            if(cardsCount > 0)
            {
                labelCardsCount.Visible = true;
                labelCardsCount.Text = Convert.ToString(cardsCount);
            }
            else
            {
                labelCardsCount.Visible = false;
            }
        }

        #region helpers

        private void Play(Stream wav)
        {
            if (wav == null)
                return;

            // read wav content
            byte[] buffer = new byte[wav.Length];
            // Reads the whole stream with a single Read call into a buffer sized from Length, then
            // passes it to the byte overload.
            wav.Read(buffer, 0, (int)wav.Length);

            // play
            Play(buffer);
        }

        private void Play(byte[] soundBytes)
        {
            if (soundBytes == null)
                return;
            // SND_MEMORY treats the bytes as an in-memory WAV image, and SND_ASYNC returns without
            // waiting, so the UI thread is not blocked while the sound plays.
            CoreDllWrapper.PlaySound(soundBytes, IntPtr.Zero, (int)(CoreDllWrapper.SndFlags.SND_MEMORY | CoreDllWrapper.SndFlags.SND_ASYNC));
        }
        #endregion
    }
}
