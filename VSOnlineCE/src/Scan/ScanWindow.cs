/*
 * Shows the most recent ID card scan and polls a scan provider for new ones. A 500 ms timer drives
 * the loop: each tick refreshes the clock, network icon and statistics, reads a pending scan, then
 * walks it through shared-group, multi-scan, alert-list and group-comment dialogs. The provider,
 * resolved once from the service locator, holds the current scan and the counters, and every
 * member checks it for null. The timer is switched off around every modal dialog and back on when
 * they close, and OnShown restarts it whenever this window is shown again.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using IDScan.CE;
using IDScan.CE.Net;
using IDScan.CE.Camera;
using IDScan.CE.Windows.IoC;
using IDScan.CE.Reflection;
using IDScan.CE.Windows.Controls;
using IDScan.CE.Windows.Forms;
using VSOnlineCE.Core;
using VSOnlineCE.Data;
using VSOnlineCE.Core.Providers;
using VSOnlineCE.Groups;
using VSOnlineCE.Settings;
using MessageBox = System.Windows.Forms.MessageBox;
using VSOnlineService = VSOnlineCE.Core.VSOnlineService;

namespace VSOnlineCE.Scan
{
	using Settings = VSOnlineCE.Data.Settings;
	internal class ScanWindow: IDScan.CE.Windows.LayoutWindow
	{
		/// <summary>
		/// Static, so it is shared by every ScanWindow: the first-show work (version check,
		/// connection refresh) runs once per process, not once per window instance.
		/// </summary>
		private static bool _firstShown = true;
	    /// <summary>
	    /// Resolved once in the constructor and never reassigned; it stays null when there is no
	    /// locator or no registered provider.
	    /// </summary>
	    private readonly IScanProvider _provider;
	    /// <summary>
	    /// Set on every tick that reaches ReadScan, even when Read returns false. HideScanInfo
	    /// measures the hide delay from it, and null means there is nothing left to hide.
	    /// </summary>
	    private DateTime? lastScanTime = null;

		/// <summary>
		/// Controls created and laid out by InitializeComponent.
		/// </summary>
		private CardBox cardBox1;
		private StatusBar statusBar1;
		private Panel panelMenu;
		private Panel panelNext;
		private Panel panelPrev;
		private System.Windows.Forms.Timer timer1;
		private TimeInfoBar timeInfoBar1;
		private ImageTextButton buttonIncrement;
		private ImageTextButton buttonDecrement;
		private ImageTextButton buttonMenu;

		public VSOnlineCE.Data.Settings Settings
		{
			get
			{
				// Always the shared singleton, so changes made in other windows are visible on the
				// next access.
				return VSOnlineCE.Data.Settings.Instance;
			}
		}

		private IScanProvider Provider
		{
			get
			{
			    return _provider;
			}
		}

        /// <summary>
        /// Returns the same provider object through its iterator interface; TagScanCard uses this
        /// view to read the current scan.
        /// </summary>
        private IScanIterator ScanIterator
        {
            get
            {
                return _provider;
            }
        }

        public ICardRepository Repository
        {
            get
            {
                // Resolved again on every access rather than cached; null when the window has no
                // service locator.
                return ServiceLocator != null ? ServiceLocator.Resolve<ICardRepository>() : null;
            }
        }

        public IAlertService AlertService
        {
            get
            {
                return ServiceLocator != null ? ServiceLocator.Resolve<IAlertService>() : null;
            }
        }

	    /// <summary>
	    /// The window is still built when the provider is missing; the user is told once here and
	    /// later calls quietly skip provider work.
	    /// </summary>
	    public ScanWindow(IServiceLocator serviceLocator, IDScan.CE.Windows.Window next)
			: base(serviceLocator, next)
		{
			InitializeComponent();

            lastScanTime = null;

			buttonMenu.Image = Properties.Resources.home;
			buttonDecrement.Image = Properties.Resources.minus_32x32;
			buttonDecrement.DisableImage = Properties.Resources.minus_32x32;
			// Overrides the designer placeholder text on both counter buttons.
			buttonDecrement.Text = "Total";
			buttonIncrement.Image = Properties.Resources.plus_32x32;
			buttonIncrement.DisableImage = Properties.Resources.plus_32x32;
			buttonIncrement.Text = "Total";

			statusBar1.TagClick += StatusBar1TagClick;
			statusBar1.NoteClick += StatusBar1NoteClick;
			statusBar1.CameraClick += StatusBar1OnCameraClick;
            statusBar1.ImageClick += StatusBar1OnImageClick;

			_provider = serviceLocator != null ? serviceLocator.Resolve<IScanProvider>() : null;
			if (_provider != null)
			{
                Log.Info("Scan service was found");

				// Virtual mode means a provider exists but no real scan service is behind it, so
				// scanning goes on after this warning.
				if (_provider.IsVirtualMode)
				{
					string addition = "Scan service was not detected. " + Environment.NewLine +
						"It will continue in virtual mode." + Environment.NewLine +
						"See program log for more information";
					System.Windows.Forms.MessageBox.Show(addition, "Scanning", System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
				}
			}
			else
			{
                Log.Error("Scan service was not found");

				string addition = "Scan service is not accessable." + Environment.NewLine +
					"See program log for more information";
				System.Windows.Forms.MessageBox.Show(addition, "Scanning", System.Windows.Forms.MessageBoxButtons.OK,
					System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1);
			}
		}

	    protected override void OnShown()
		{
		    // Assigned before base.OnShown so the card box already has its group repository when
		    // the base class shows it.
		    IGroupRepository repository = ServiceLocator != null ? ServiceLocator.Resolve<IGroupRepository>() : null;

            cardBox1.Repository = repository;

			base.OnShown();

			if (_firstShown)
			{
				_firstShown = false;
				OnFirstShown();
			}

		    // The counter buttons show only when the counter is enabled and not hidden by
		    // settings.
		    buttonDecrement.Visible =
                buttonIncrement.Visible = 
                    !Settings.IsCounterDisabled && !Settings.HideCounterButtons;

            // Clears a displayed scan when the window returns, so old card data is not left on
            // screen after another window closes.
            if (Settings.HideScansEnabled && Provider != null)
			{
                Provider.HideScan();
			}

            if (Provider != null)
                Provider.ChangeNetworkStatus();

            // Pending offline cards are pushed only when the client reports it is online.
            if (VSOnlineService.Client.Online && Provider != null)
                Provider.UploadCardsAsync();

            UpdateState();
            // Polling starts or resumes here. This is also how the timer comes back on after a
            // tick left it off while a group or settings window covered this one.
            timer1.Enabled = true;
		}

		private void OnFirstShown()
		{
			// Runs before the wait form is shown; any new-version dialog appears first and
			// failures are swallowed.
			CheckNewVersion();

			Exception error = null;

			// The window is disabled while the wait form is up and re-enabled in finally, so a
			// failure cannot leave it locked.
			Enabled = false;
		    WaitForm wait = WaitForm.Show("Loading ...");
			try
			{
                // In Offline mode no connection call is made, so the WebException branch below
                // cannot be reached.
                if (Settings.Instance.NetworkMode != NetworkMode.Offline)
			{
                    IConnectionService service = this.Resolve<IConnectionService>();
                    service.UpdateState();
			    }
			}
                catch (WebException wex)
                {
                    // A failed connection in any mode other than Online starts background
                    // restoring and is not shown. Only Online mode reports it, using the inner
                    // exception when there is one.
                    if (Settings.Instance.NetworkMode != NetworkMode.Online)
                    {
                        if (this.Provider != null)
                            this.Provider.StartConnectionRestoring();
                    }
                    else
                    {
                        error = wex.InnerException ?? wex;
                    }
                }
                catch (Exception e)
			{
				error = e;
			}
			finally
			{
				wait.Close();
				Enabled = true;
			}

            // Refreshed after the try so the icon reflects the outcome, whether the connection
            // attempt succeeded or not.
            if (this.Provider != null)
                statusBar1.UpdateNetworkStatusImage(this.Provider.GetOfflineCards());

			if (error != null)
			{
				String message = "Can't update current state.";

                // Falls back to the generic text when the exception has an empty message.
                MessageBox.Show(String.IsNullOrEmpty(error.Message) ? message : error.Message, ProductInfo.ProductName);

				Log.Error(message, error);
			}
		}

	    private static void CheckNewVersion()
		{
			try
			{
		        string newVersionString = VSOnlineService.Client.CheckNewVersion();
                // An unparsable version string throws and is silently ignored by the catch below.
                var newVersion = new Version(newVersionString);

				System.Reflection.Assembly assembly = Assembly.GetEntryAssembly();
				Version currentVersion = assembly.GetName().Version;

				if (currentVersion.CompareTo(newVersion) < 0)
				{
					using (NewVersionDialog dialog = new NewVersionDialog())
					{
						dialog.Message = string.Format("Newer version {0} of VeriScan Online is available.", newVersion.ToString());

						dialog.ShowDialog();
					}
				}
			}
			catch (Exception)
			{
				// No error message if there is no connection
			}
		}

        private void StatusBar1OnImageClick(object sender, EventArgs eventArgs)
        {
            try
            {
                // Polling stops and the window is disabled while the image dialog is modal;
                // finally restores both.
                timer1.Enabled = false;
                Enabled = false;

                bool showCamera = false;

                using (ImageForm form = new ImageForm())
                {
                    CardScan scan = Provider != null ? Provider.Current : null;
                    if (scan != null && scan.IsValid && scan.Card != null)
                    {
                        // The photo is fetched from the provider by database id each time and
                        // stored on the card before decoding. Bad base64 or image data falls to
                        // the catch.
                        scan.Card.PhotoBase64 = Provider.GetCardPhoto(scan.Card.DbId);
                        
                        var bytes = System.Convert.FromBase64String(FixBase64ForImage(scan.Card.PhotoBase64));
                        MemoryStream ms = new MemoryStream(bytes);
                        var newBitMap = new Bitmap(ms);
                        ms.Close();
                        form.Image = newBitMap;
                    }
                    else
                    {
                        // With no valid scan the dialog opens with an empty image and can still be
                        // used to reach the camera.
                        form.Image = null;
                    }

                    form.ShowDialog();
                    showCamera = form.ShowCamera;
                }

                // The camera opens only after the image form is disposed. ShowCamera re-enables
                // the window and timer itself, and this method's finally sets them again.
                if (showCamera)
                {
                    ShowCamera();
                }
            }
            catch (Exception e)
            {
                const String message = "Cannot show image.";

                MessageBox.Show(message + Environment.NewLine + e.Message, ProductInfo.ProductName);

                Log.Error(message, e);
            }
            finally
            {
                Enabled = true;
                timer1.Enabled = true;
            }
        }

        //Removes newlines and spaces from the string passed to it . base64 decoder cannot handle these
        private string FixBase64ForImage(string Image)
        {
            var sbText = new StringBuilder(Image, Image.Length);
            sbText.Replace("\r\n", String.Empty);
            sbText.Replace(" ", String.Empty);
            return sbText.ToString();
        }

	    private void StatusBar1OnCameraClick(object sender, EventArgs eventArgs)
		{
			ShowCamera();
		}

	    /// <summary>
	    /// Captures a photo for the current card and uploads it through the card repository. If the
	    /// upload fails outside Online mode, the photo is handed to the provider.
	    /// </summary>
	    private void ShowCamera()
		{
			try
			{
				timer1.Enabled = false;
				Enabled = false;

				using (CameraForm form = new CameraForm())
				{
					form.Camera = this.Resolve<ICamera>();

                    CardScan scan = Provider != null ? Provider.Current : null;
                    if (scan != null && scan.IsValid)
                    {
                        // The form gets the scan only when it is valid, but saving below only
                        // requires the scan to be non-null.
                        form.Card = scan;
                    }

					if (form.ShowDialog() == DialogResult.OK && scan != null && !String.IsNullOrEmpty(form.FileName))
					{
                        var fs = File.OpenRead(form.FileName);
                        int fileSize = (int) fs.Length;
                        // An empty capture file is ignored; the return still runs the outer
                        // finally, so the window and timer come back on.
                        if (fileSize < 1)
                        {
                            fs.Close();
                            return;
                        }

                        var bytes = new byte[fileSize];
                        fs.Read(bytes, 0, fileSize);
                        fs.Close();
                        fs.Dispose();
                        // Example: a 3-byte file becomes a 4-character base64 string, which is
                        // stored on the card before any upload attempt.
                        scan.Card.PhotoBase64 = System.Convert.ToBase64String(bytes, 0, fileSize);

                        try
			            {
                            Repository.UpdatePhoto(scan.Card);
                            // The temp file is deleted only once the photo is uploaded or handed
                            // to the provider. In Online mode a failed upload keeps the file and
                            // shows an error.
                            File.Delete(form.FileName);
			            }
                        catch (WebException wex)
                        {
                            if (Settings.NetworkMode != NetworkMode.Online)
                            {
                                Provider.SetCardPhoto(scan.Card.PhotoBase64);
                                File.Delete(form.FileName);
                            }
                            else
                            {
                                string text = string.Format("Cannot upload photo.{0}{1}",
                                                            Environment.NewLine,
                                                            wex.InnerException == null ? wex.Message : wex.InnerException.Message);
                                MessageBox.Show(text, ProductInfo.ProductName);
                                Log.Error(text,wex);
                            }
                        }

					    // Runs whether the upload succeeded or not, so the card box picks up the
					    // new PhotoBase64.
					    UpdateState();
					}
				}
			}
			catch (Exception e)
			{
				const String message = "Cannot start camera.";

				MessageBox.Show(message + Environment.NewLine + e.Message, ProductInfo.ProductName);

				Log.Error(message, e);
			}
			finally
			{
				Enabled = true;
				timer1.Enabled = true;
			}
		}

        /// <summary>
        /// Returns true only when an alert was shown and the user chose to tag. No alert service or
        /// an empty message means no alert.
        /// </summary>
        private bool ShowMultiScan(CardScan scan)
        {
            IAlertService service = AlertService;
            if (service == null)
            {
                return false;
            }

            DateTime lastScanDate;
            // The service also supplies when the card was last scanned; the form displays it next
            // to the message.
            string message = service.GetMultiScanNotification(scan, out lastScanDate);
            if (String.IsNullOrEmpty(message))
            {
                return false;
            }

            using (MultiScanAlertForm form = new MultiScanAlertForm())
            {
                form.Time = lastScanDate;
                form.Message = message;
                form.ShowDialog();
                return form.IsTagSelected;
            }
        }

        /// <summary>
        /// Same contract as ShowMultiScan, for cards matching an alert list: true only when the
        /// user selected tag in the shown form.
        /// </summary>
        private bool ShowAlertList(CardScan scan)
        {
            IAlertService service = AlertService;
            if (service == null)
            {
                return false;
            }

            string message = service.GetAlertListNotification(scan);
            if (String.IsNullOrEmpty(message))
            {
                return false;
            }

            using (AlertListForm form = new AlertListForm())
            {
                form.Message = message;
                form.ShowDialog();
                return form.IsTagSelected;
            }
	    }

		/// <summary>
		/// Pushes the provider's current scan and statistics into the card box and status bar. With
		/// no provider both receive null and show an empty state.
		/// </summary>
		private void UpdateState()
		{
            CardScan scan = (Provider != null ? Provider.Current : null);
            IStatistics statistics = (Provider != null ? Provider.Statistics : null);

			cardBox1.Scan = scan;
			cardBox1.UpdateState();

			statusBar1.Scan = scan;
			statusBar1.Statistics = statistics;
			statusBar1.UpdateState();
            if (Provider != null)
                statusBar1.UpdateNetworkStatusImage(this.Provider.GetOfflineCards());
		}

		private void TagScanCard()
		{
            // Tagging needs the online service; offline the user only gets this notice.
            if (!VSOnlineService.Client.Online)
            {
                MessageBox.Show("This feature is unavailable without active internet connection.");
                return;
            }

            IScanIterator iterator = ScanIterator;
			if (iterator == null)
			{
				return;
			}

            CardScan scan = iterator.Current;
			if (scan == null || !scan.IsValid)
			{
				return;
			}

			Card card = scan.Card;
			// The timer is left off: the group window is shown non-modally, this method returns at
			// once, and polling resumes when OnShown runs after this window is shown again.
			timer1.Enabled = false;
			SimpleGroupWindow dialog = new SimpleGroupWindow(ServiceLocator, this, card.FullName, card.ID,
				card.GroupName, card.GroupComments, card.DbId, card.Email, card.Phone, card.Comments);
		    dialog.Show();
		}

		/// <summary>
		/// Polls the scan provider every 500 ms. The timer is switched off first so no tick fires
		/// while this one shows modal dialogs, and every exit path switches it back on, unless a
		/// window opened from here hides this one.
		/// </summary>
		private void Timer1Tick(object sender, EventArgs e)
		{
			timer1.Enabled = false;

		    DateTime time = DateTime.Now;

			timeInfoBar1.CurrentTime = time;
			timeInfoBar1.UpdateState();
            if (Provider != null)
                statusBar1.UpdateNetworkStatusImage(this.Provider.GetOfflineCards());
		    // Keeps the previous statistics object when there is no provider, so the bar still
		    // redraws.
		    statusBar1.Statistics = Provider != null ? Provider.Statistics : statusBar1.Statistics;
			statusBar1.UpdateStatistics();

		    CardScan scan = null;
			try
			{
			    if (Provider == null)
			    {
				                    timer1.Enabled = true;
			                            return;
			                        }

			    // With nothing waiting to be read, the tick only checks whether the displayed scan
			    // has been up long enough to hide.
			    if (!Provider.IsPendingRead)
			                {
                    HideScanInfo();
                                    timer1.Enabled = true;
				    return;
				}

			    // Read errors are caught below and leave scan null, so they end in the same
			    // hide-and-resume path as an empty read.
			    scan = ReadScan(Provider);
                lastScanTime = DateTime.Now;
			}
            catch (OnlineCheckExpiredException)
            {
                // An expired online check is the only read failure that offers to open network
                // settings. Setting the timer to Visible leaves polling off if that window now
                // covers this one.
                using (OnlineCheckForm dlg = new OnlineCheckForm())
                {
                    dlg.ShowDialog();
                    if (dlg.SwitchSelected)
                    {
                        NetworkSettingsWindow window = new NetworkSettingsWindow(ServiceLocator, this);
                        window.Show();
                    }
                }

                timer1.Enabled = Visible;
                return;
            }
			catch (ScanProviderException exception)
			{
                MessageBox.Show(exception.MessageIncludeInner, ProductInfo.ProductName);
                Log.Error("For new card checking error", exception);
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message, ProductInfo.ProductName);
				Log.Error("Unknown error when checking for new card", exception);
			}

			if (scan == null)
			{
                HideScanInfo();
				timer1.Enabled = true;
				return;
			}

			try
			{
                UpdateState();

                // Cards shared into other groups list those group names first, joined as "A, B".
                if( scan.Card.SharedInfo.Count > 0 )
                {
                    timer1.Enabled = false;
                    SharedGroupsList list = new SharedGroupsList(String.Join(", ", scan.Card.SharedInfo.ToArray()));
                    list.ShowDialog();
                    timer1.Enabled = true;
                }

			    // With notifications on, the multi-scan check runs before the alert-list check. A
			    // tag choice in either opens the group window and skips the remaining dialogs; the
			    // finally below still runs.
			    if (Settings.AlertNotification)
			    {
			        timer1.Enabled = false;

                    if (ShowMultiScan(scan))
			        {
                        TagScanCard();
                        return;
			        }

                    timer1.Enabled = true;
			    }

			    if (Settings.AlertNotification)
			    {
			        timer1.Enabled = false;

                    if (ShowAlertList(scan))
			        {
                        TagScanCard();
				        return;
			        }

                    timer1.Enabled = true;
			    }

                // Group comments are shown last, only for non-empty text, after any alert dialogs
                // that did not lead to tagging.
                if( string.IsNullOrEmpty(scan.Card.GroupComments) == false)
                {
                    // Show comments
                    using (GroupCommentForm form = new GroupCommentForm())
                    {
                        form.Message = scan.Card.GroupComments;
                        form.ShowDialog();
                    }
                }
			}
            catch (Exception x)
            {
                Log.Error("Card proccessing error", x);
            }
            finally
            {
                // Stays off while a window opened from here, such as the group window for tagging,
                // is up; showing this window again switches it back on.
                timer1.Enabled = Visible;
            }
		}

        /// <summary>
        /// Example: HideScansSeconds = 10 and the last read was at 12:00:00. A tick at 12:00:11
        /// hides the scan and clears lastScanTime, so later idle ticks do nothing until the next
        /// read.
        /// </summary>
        private void HideScanInfo()
        {
            if (Settings.HideScansEnabled && lastScanTime.HasValue)
            {
                if (lastScanTime.Value.AddSeconds(Settings.HideScansSeconds) < DateTime.Now)
                {
                    if (Provider != null)
                    {
                        Provider.HideScan();
                    }

                    lastScanTime = null;
                    UpdateState();
                }
            }
		}

        /// <summary>
        /// Returns the provider's current scan when Read reports a new card, else null. Exceptions
        /// pass to Timer1Tick after the wait form is closed and the window re-enabled.
        /// </summary>
        private CardScan ReadScan(IScanProvider provider)
		{
            CardScan result = null;

            Enabled = false;
            WaitForm wait = WaitForm.Show("Processing ...");
			try
			{
				if (Provider.Read())
				{
                    result = Provider.Current;
				}
			}
			finally
			{
				wait.Close();
				Enabled = true;
			}

			return result;
		}

		/// <summary>
		/// Gives default(T), null for interface types, when there is no locator. Callers such as
		/// ShowCamera pass the result on unchecked.
		/// </summary>
		private T Resolve<T>()
		{
			return ServiceLocator != null ? ServiceLocator.Resolve<T>() : default(T);
		}

		private void StatusBar1TagClick(object sender, EventArgs e)
		{
			TagScanCard();
		}

		/// <summary>
		/// Edits phone, email and comments of the current valid scan. Name, jurisdiction and
		/// licence id are shown in the form but not copied back.
		/// </summary>
		private void StatusBar1NoteClick(object sender, EventArgs e)
		{
            CardScan scan = Provider != null ? Provider.Current : null;
			if (scan == null || !scan.IsValid)
			{
				return;
			}

            Card card = scan.Card;
            using (CommentEditForm form = new CommentEditForm())
			{
                form.Phone = card.Phone;
                form.Email = card.Email;
                form.Comments = card.Comments;
               
                form.FirstName=card.FirstName;
                form.LastName = card.LastName;
                form.JurisdictionCode = card.JurisdictionCode;
                form.LicenseID = card.ID;

                form.WindowState = FormWindowState.Maximized;
				if (form.ShowDialog() == DialogResult.OK)
				{
                    card.Phone = form.Phone;
                    card.Email = form.Email;
                    card.Comments = form.Comments;

                    try
                    {
                        if (Repository != null)
				        {
                            // A missing repository skips saving; the edits stay only on the
                            // in-memory card.
                            Repository.Update(card);
                        }
                    }
                    catch (WebException)
                    {
                        // A network failure hands the edited values to the provider instead of
                        // dropping them, whatever the network mode.
                        Provider.SetCardInfo(form.Comments, form.Email, form.Phone);
                    }
				}
			}
		}

		/// <summary>
		/// Lowers the running total by one under a wait form. An error is shown only after the wait
		/// form has closed and the window is enabled again.
		/// </summary>
		private void ButtonDecrementClick(object sender, EventArgs e)
		{
            IScanProvider provider = Provider;
			if (provider == null)
			{
				return;
			}

			Exception error = null;
			Enabled = false;
            WaitForm wait = WaitForm.Show("Decrement ...");
			try
			{
				provider.Statistics.DecrementTotal();
				UpdateState();
			}
			catch (Exception ex)
			{
				error = ex;
			}
			finally
			{
				wait.Close();
				Enabled = true;
			}

			if (error != null)
			{
                MessageBox.Show(error.Message, ProductInfo.ProductName);

				Log.Error("Decrement total failed.", error);
			}
		}

		/// <summary>
		/// Mirror of ButtonDecrementClick that raises the running total by one instead.
		/// </summary>
		private void ButtonIncrementClick(object sender, EventArgs e)
		{
            IScanProvider provider = Provider;
			if (provider == null)
			{
				return;
			}

			Exception error = null;
			Enabled = false;
            WaitForm wait = WaitForm.Show("Increment ...");
			try
			{
				provider.Statistics.IncrementTotal();
				UpdateState();
			}
			catch (Exception ex)
			{
				error = ex;
			}
			finally
			{
				wait.Close();
				Enabled = true;
			}

			if (error != null)
			{
                MessageBox.Show(error.Message, ProductInfo.ProductName);

				Log.Error("Increment total failed.", error);
			}
		}

		private void ButtonMenuClick(object sender, EventArgs e)
		{
			// Closing returns to the menu; the timer is stopped in Dispose.
			Close();
		}

		protected override void Dispose(Boolean disposing)
		{
			if (disposing)
			{
				// Stops polling first so no tick can reach disposed controls.
				if (timer1.Enabled)
					timer1.Enabled = false;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out a 217x282 window: a hidden header; a content area with the clock bar (15 high)
		/// and card box (150) docked top and the status bar filling the remaining 45; and a 50-high
		/// control strip with decrement left, increment right and menu filling the 77 between. The
		/// 500 ms timer is created disabled, and OnShown starts it.
		/// </summary>
		private void InitializeComponent()
		{
			this.timeInfoBar1 = new TimeInfoBar();
			this.cardBox1 = new CardBox();
			this.statusBar1 = new StatusBar();
			this.panelPrev = new Panel();
			this.buttonDecrement = new ImageTextButton();
			this.panelNext = new Panel();
			this.buttonIncrement = new ImageTextButton();
			this.panelMenu = new Panel();
			this.buttonMenu = new ImageTextButton();
			this.timer1 = new System.Windows.Forms.Timer();
			this.panelControl.SuspendLayout();
			this.panelContent.SuspendLayout();
			this.panelPrev.SuspendLayout();
			this.panelNext.SuspendLayout();
			this.panelMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelControl
			// 
			this.panelControl.Controls.Add(this.panelMenu);
			this.panelControl.Controls.Add(this.panelNext);
			this.panelControl.Controls.Add(this.panelPrev);
			this.panelControl.Location = new Point(0, 232);
			this.panelControl.Size = new Size(217, 50);
			// 
			// panelHeader
			// 
			this.panelHeader.Size = new Size(217, 22);
			this.panelHeader.Visible = false;
			// 
			// panelContent
			// 
			this.panelContent.Controls.Add(this.statusBar1);
			this.panelContent.Controls.Add(this.cardBox1);
			this.panelContent.Controls.Add(this.timeInfoBar1);
			this.panelContent.Size = new Size(217, 210);
			// 
			// timeInfoBar1
			// 
			this.timeInfoBar1.CurrentTime = new DateTime(0L);
			this.timeInfoBar1.Dock = DockStyle.Top;
			this.timeInfoBar1.Location = new Point(0, 0);
			this.timeInfoBar1.Name = "timeInfoBar1";
			this.timeInfoBar1.Size = new Size(217, 15);
			this.timeInfoBar1.TabIndex = 12;
			// 
			// cardBox1
			// 
			this.cardBox1.BackColor = Color.LightBlue;
			this.cardBox1.Dock = DockStyle.Top;
			this.cardBox1.Location = new Point(0, 15);
			this.cardBox1.Name = "cardBox1";
			this.cardBox1.Size = new Size(217, 150);
			this.cardBox1.TabIndex = 20;
			// 
			// statusBar1
			// 
			this.statusBar1.Dock = DockStyle.Fill;
			this.statusBar1.Location = new Point(0, 165);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Size = new Size(217, 45);
			this.statusBar1.TabIndex = 29;
			// 
			// panelPrev
			// 
			this.panelPrev.Controls.Add(this.buttonDecrement);
			this.panelPrev.Dock = DockStyle.Left;
			this.panelPrev.Location = new Point(0, 0);
			this.panelPrev.Name = "panelPrev";
			this.panelPrev.Size = new Size(70, 50);
			// 
			// buttonDecrement
			// 
			this.buttonDecrement.Dock = DockStyle.Fill;
			this.buttonDecrement.Location = new Point(0, 0);
			this.buttonDecrement.Name = "buttonDecrement";
			this.buttonDecrement.Size = new Size(70, 50);
			this.buttonDecrement.TabIndex = 0;
			this.buttonDecrement.Text = "imageButton1";
			this.buttonDecrement.Click += new EventHandler(this.ButtonDecrementClick);
			// 
			// panelNext
			// 
			this.panelNext.Controls.Add(this.buttonIncrement);
			this.panelNext.Dock = DockStyle.Right;
			this.panelNext.Location = new Point(147, 0);
			this.panelNext.Name = "panelNext";
			this.panelNext.Size = new Size(70, 50);
			// 
			// buttonIncrement
			// 
			this.buttonIncrement.Dock = DockStyle.Fill;
			this.buttonIncrement.Location = new Point(0, 0);
			this.buttonIncrement.Name = "buttonIncrement";
			this.buttonIncrement.Size = new Size(70, 50);
			this.buttonIncrement.TabIndex = 0;
			this.buttonIncrement.Text = "imageButton1";
			this.buttonIncrement.Click += new EventHandler(this.ButtonIncrementClick);
			// 
			// panelMenu
			// 
			this.panelMenu.Controls.Add(this.buttonMenu);
			this.panelMenu.Dock = DockStyle.Fill;
			this.panelMenu.Location = new Point(70, 0);
			this.panelMenu.Name = "panelMenu";
			this.panelMenu.Size = new Size(77, 50);
			// 
			// buttonMenu
			// 
			this.buttonMenu.Dock = DockStyle.Fill;
			this.buttonMenu.Location = new Point(0, 0);
			this.buttonMenu.Name = "buttonMenu";
			this.buttonMenu.Size = new Size(77, 50);
			this.buttonMenu.TabIndex = 0;
			this.buttonMenu.Text = "MENU";
			this.buttonMenu.Click += new EventHandler(this.ButtonMenuClick);
			// 
			// timer1
			// 
			this.timer1.Interval = 500;
			this.timer1.Tick += new EventHandler(this.Timer1Tick);
			// 
			// ScanWindow
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Name = "ScanWindow";
			this.Size = new Size(217, 282);
			this.panelControl.ResumeLayout(false);
			this.panelContent.ResumeLayout(false);
			this.panelPrev.ResumeLayout(false);
			this.panelNext.ResumeLayout(false);
			this.panelMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
