/*
 * Edits the application's shared settings on a Windows CE form. The constructor fills the controls
 * from Settings.Instance, OK copies every control back and saves, and Cancel closes without
 * writing anything. Server-tied fields load through their own method, so Verify/Sync can send the
 * typed login and password through IConnectionService and then refresh just those fields. The soft
 * input panel is on only while the Security tab, which holds the only text boxes, is selected; its
 * state from construction is put back on closing.
 */
using System;
using System.Windows.Forms;
using IDScan.CE;
using IDScan.CE.Windows;
using IDScan.CE.Windows.IoC;
using VSOnlineCE.Core;
using VSOnlineCE.Data;
using VSOnlineCE.Properties;

namespace VSOnlineCE.Settings
{
	/// <summary>
	/// Settings window
	/// </summary>
	internal partial class SettingsWindow : LayoutWindow
	{
		/// <summary>
		/// One-shot request to open on the Security tab; the constructor clears it after use, so
		/// the next window opens on the first tab again.
		/// </summary>
		public static bool ShowSecuritySettingsGroup;

		/// <summary>
		/// Every read goes to the shared singleton, so all loads and saves here act on global state
		/// rather than a local copy.
		/// </summary>
		public VSOnlineCE.Data.Settings Settings { get { return VSOnlineCE.Data.Settings.Instance; } }

		public SettingsWindow(IServiceLocator serviceLocator, Window next)
			: base(serviceLocator, next)
		{
			// init components
			InitializeComponent();

			// Captured before the tab selection below toggles the panel.
			_initialInputPanelEnabled = inputPanel1.Enabled;

			// Select the security tab
			if (ShowSecuritySettingsGroup)
			{
				tabControl1.SelectedIndex = tabPageSecurity.TabIndex;
				ShowSecuritySettingsGroup = false;
			}
			
			// modify strings after designer initialization
			checkBoxOpenOnStartup.Text = checkBoxOpenOnStartup.Text.Replace("[ProductName]", ProductInfo.ProductFamily);

			// setup images
			buttonOK.Image = Resources.apply_32;
			buttonOK.DisableImage = Resources.apply_32;
			buttonOK.Text = "OK";
			buttonCancel.Image = Resources.close_32;
			buttonCancel.DisableImage = Resources.close_32;
			buttonCancel.Text = "Cancel";

			// load settings
			LoadSettings();
		}

		private bool _initialInputPanelEnabled;

		protected override void OnShown()
		{
			base.OnShown();
		}

		protected override void OnClosing()
		{
			// Undoes any toggling by tabControl1_SelectedIndexChanged so the panel state does not
			// carry past this window.
			inputPanel1.Enabled = _initialInputPanelEnabled;

			base.OnClosing();
		}

		#region	Init settings

		private void LoadSettings()
		{
			// Startup settings
			checkBoxOpenOnStartup.Checked = Settings.OpenOnSystemStartup;
			textBoxLogin.Text = Settings.Login;
			textBoxPassword.Text = Settings.Password;
			checkBoxHideScan.Checked = Settings.HideScansEnabled;
			// Must lie within the control's range of 1 to 100 (Minimum set in the designer,
			// Maximum left at its default), since NumericUpDown throws on an out-of-range Value;
			// ValidAge likewise must be 0 to 150.
			numericHideScanSeconds.Value = Settings.HideScansSeconds;
			checkBoxDisplayAge.Checked = Settings.CanDisplayAge;
			checkDisplayAddress.Checked = Settings.DisplayAddress;
			checkDisplayId.Checked = Settings.DisplayId;
			checkDisplayCounterButtons.Checked = Settings.HideCounterButtons;

			// Server settings
			LoadServerSettings();
		}

		/// <summary>
		/// Kept apart from LoadSettings so buttonVerify_Click can reload only these fields after a
		/// sync without overwriting the user's other unsaved edits.
		/// </summary>
		private void LoadServerSettings()
		{
			// server settings
			numericUpDownValidAge.Value = Settings.ValidAge;
			checkBoxVerifyAge.Checked = Settings.CanVerifyAge;
			checkBoxAutoincrementTotal.Checked = Settings.AutoincrementTotalCounter;
			checkBoxAlertNotification.Checked = Settings.AlertNotification;
			checkBoxAssignedGroup.Checked = Settings.AssignedGroup;
			checkBoxIsCounterDisabled.Checked = Settings.IsCounterDisabled;
		}

		#endregion

		#region Save settings

		private void SaveSettings()
		{
			Settings.OpenOnSystemStartup = checkBoxOpenOnStartup.Checked;
			Settings.ValidAge = Convert.ToInt32(numericUpDownValidAge.Value);
			Settings.CanVerifyAge = checkBoxVerifyAge.Checked;
			Settings.AutoincrementTotalCounter = checkBoxAutoincrementTotal.Checked;
			Settings.AlertNotification = checkBoxAlertNotification.Checked;
			Settings.AssignedGroup = checkBoxAssignedGroup.Checked;
			Settings.IsCounterDisabled = checkBoxIsCounterDisabled.Checked;

			Settings.Login = textBoxLogin.Text;
			Settings.Password = textBoxPassword.Text;
			Settings.HideScansEnabled = checkBoxHideScan.Checked;
			Settings.HideScansSeconds = Convert.ToInt32(numericHideScanSeconds.Value);
			Settings.CanDisplayAge = checkBoxDisplayAge.Checked;
			Settings.DisplayAddress = checkDisplayAddress.Checked;
			Settings.DisplayId = checkDisplayId.Checked;
			Settings.HideCounterButtons = checkDisplayCounterButtons.Checked;

			// Runs only after every field is assigned, so one call persists the whole form.
			Settings.Save();
		}

		private bool ValidateSettings()
		{
			// Always true, so OK always saves and closes.
			return true;
		}
		#endregion

		#region Event handlers

		private void ButtonCancelClick(object sender, EventArgs e)
		{
			Close();
		}

		private void ButtonOkClick(object sender, EventArgs e)
		{
			if (ValidateSettings())
			{
				SaveSettings();
				Close();
			}
		}

		private void CheckBoxVerifyAgeCheckStateChanged(object sender, EventArgs e)
		{
			numericUpDownValidAge.Enabled = checkBoxVerifyAge.Checked;
		}

		private void buttonVerify_Click(object sender, EventArgs e)
		{
			var serviceLocator = ServiceLocator;
			var connectionService = serviceLocator.Resolve<IConnectionService>();

			Exception lastError = null;
			Enabled = false;
			labelVerify.Visible = true;
			// Lets the disabled state and the wait label paint before the blocking connection
			// call.
			IDScan.CE.Windows.Application.DoEvents();
			try
			{
				string userName = textBoxLogin.Text;
				string password = textBoxPassword.Text;

				// verify username and password
				connectionService.UpdateState(userName, password);

				// These refreshed values reach storage only if the user later presses OK.
				LoadServerSettings();
			}
			catch (Exception ex)
			{
				lastError = ex;
			}
			finally
			{
				// Runs on success and failure alike, so the window is usable again before the
				// message box appears.
				labelVerify.Visible = false;
				Enabled = true;
			}

			// show result
			if (lastError == null)
			{
				var text = "Verify/Sync completed successfully";
				System.Windows.Forms.MessageBox.Show(text, ProductInfo.ProductName);
			}
			else
			{
				var text = "Verify/Sync failed!" + Environment.NewLine + ">> " + lastError.Message;
				System.Windows.Forms.MessageBox.Show(text, ProductInfo.ProductName);
				Log.Error("Verify/Sync failed.", lastError);
			}
		}

		private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			inputPanel1.Enabled = tabControl1.SelectedIndex == tabPageSecurity.TabIndex;
		}

		private void checkBoxHideScan_CheckStateChanged(object sender, EventArgs e)
		{
			numericHideScanSeconds.Enabled = checkBoxHideScan.Checked;
		}
		#endregion
	}
}
