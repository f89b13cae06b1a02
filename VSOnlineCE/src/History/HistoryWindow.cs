/*
 * Shows the scan history as a paged grid of nine rows at a time, read from the history repository
 * with card and group repositories resolved from the service locator. _position holds the row
 * offset of the current page. OnShown resets it, and the navigation buttons move it by
 * FetchingCount before UpdateGrid refetches and rebinds bindingSource1 and UpdateNavigationBar
 * sets the label and buttons. Search filters only the rows already bound and keeps the page in
 * fullTable so Clear can restore it. A gesture recognised on mouse down opens a context menu on
 * mouse up, whose items edit comments, open the group window or show the card photo for the
 * current row.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;

using IDScan.CE;
using IDScan.CE.Windows;
using IDScan.CE.Windows.Controls;
using IDScan.CE.Windows.IoC;
using IDScan.CE.Windows.Forms;

using VSOnlineCE.Core;
using VSOnlineCE.Groups;
using VSOnlineCE.Data;

namespace VSOnlineCE.History {
	using Settings = VSOnlineCE.Data.Settings;
	/// <summary>
	/// Builds on LayoutWindow's panelControl, panelHeader and panelContent, which
	/// InitializeComponent fills with the close button, the search box and the grid.
	/// </summary>
	internal class HistoryWindow : LayoutWindow {
		#region Constants
		/// <summary>
		/// Rows per page: the offset step for every navigation button, the divisor for page counts,
		/// and the row-index bound in the context menu handlers.
		/// </summary>
		private const int FetchingCount = 9;
		#endregion

		#region Fields
		/// <summary>
		/// True while bindingSource1 holds search results rather than the fetched page; it also
		/// decides whether searchButton searches or clears.
		/// </summary>
		private bool filtered;
		/// <summary>
		/// The fetched page saved when a search starts, rebound by Clear and kept in step by
		/// comment edits made on search results.
		/// </summary>
		private DataTable fullTable;
		/// <summary>
		/// Page count at the moment the search began, given back to the navigation bar on Clear.
		/// </summary>
		private int fullPagesCount;
		/// <summary>
		/// Zero-based offset of the first row of the current page; the buttons keep it a multiple
		/// of FetchingCount from 0 up to (pages - 1) * FetchingCount.
		/// </summary>
		private int _position;
		/// <summary>
		/// Page count from the last fetch or search; bounds Next and Last.
		/// </summary>
		private int _pagesCount;
		#endregion

		/// <summary>
		/// Set by MouseDown when the gesture is recognised and consumed by the next MouseUp, so the
		/// menu opens once per gesture.
		/// </summary>
		private bool showContextMenu = false;		
		
		#region Structures
		[System.Runtime.InteropServices.DllImport("aygshell.dll")] 
		private static extern int SHRecognizeGesture(ref SHRGINFO shrg);
		
		/// <summary>
		/// Marshalled as laid out to the native call, so field order and types must stay as
		/// declared; cbSize is set to 20, the five fields at four bytes each on a 32-bit device.
		/// </summary>
		public struct SHRGINFO
		{
		  public int    cbSize;               // Size of our SHRGINFO struct
		  public System.IntPtr hwndClient;     // Window handle 
		  //POINTS 
		  public int  ptDownx;
		  public int ptDowny;            // Screen coordinates of touch 
		  public int     dwFlags;              // Determines how to use lParam 
		} // SHRGINFO struct 		
		#endregion

		#region Properties
		public Settings Settings {
			get { return Settings.Instance; }
		}
		#endregion

		/// <summary>
		/// Singleton that GetViewDataTable reads pages from.
		/// </summary>
		public HistoryRepository HistoryRepository {
			get { return HistoryRepository.Instance; }
		}

		public HistoryWindow(IServiceLocator serviceLocator, Window next) 
			: base(serviceLocator, next) {
			InitializeComponent();
			// The close button shows the same image whether enabled or not.
			buttonClose.Image = Properties.Resources.close_32;
			buttonClose.DisableImage = Properties.Resources.close_32;
			buttonClose.Text = "Close";
		}

		/// <summary>
		/// Every showing starts over at the first page with no search, so an offset or filter from
		/// an earlier visit is dropped.
		/// </summary>
		protected override void OnShown() {
			base.OnShown();
			_position = 0;
			_pagesCount = 0;
			// A fresh page is bound, so an earlier search no longer applies.
			filtered = false;
			searchButton.Text = "Search";
			UpdateGrid();
		}

		#region Methods
		/// <summary>
		/// The window is disabled and a wait form shown; DoEvents lets the form paint before the
		/// blocking fetch. If the fetch throws, pagesCount stays 0, so the finally block hides the
		/// navigation bar, and the error appears only after the wait form closes and the window is
		/// enabled again.
		/// </summary>
		private void UpdateGrid() {
			Exception exFetching = null;
			int pagesCount = 0;

			Enabled = false;
			WaitForm form = new WaitForm();
			form.Status = "Fetching ...";
			form.Show();
			IDScan.CE.Windows.Application.DoEvents();
			try {
				bindingSource1.DataSource = GetViewDataTable(out pagesCount);
			} catch (Exception ex) {
				exFetching = ex;
			} finally {
				UpdateNavigationBar(pagesCount);
				form.Close();
				Enabled = true;
			}
			if (exFetching != null) {
				string message = "Cannot fetch data" + Environment.NewLine +
					">> " + exFetching.Message;
				MessageBox.Show(message, ProductInfo.ProductName);
				Log.Error("History table fetching was failed.", exFetching);
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// The bar is hidden unless there are at least two pages. The label reads current/total: at
		/// _position 9, lastPosition is 17 and GetFetchPosition gives 2, so with 3 pages it shows
		/// 2/3. Next and Last stay enabled until the last page: with 3 pages Count is 27, and they
		/// turn off once _position reaches 18.
		/// </summary>
		private void UpdateNavigationBar(int pagesCount) {
			_pagesCount = pagesCount;
			panelNavigate.Visible = _pagesCount > 1;
			int lastPosition = _position + FetchingCount - 1;
			labelPosition.Text = string.Format("{0}/{1}", GetFetchPosition(lastPosition), pagesCount);

			buttonFirst.Enabled = _position > 0;
			buttonPrev.Enabled = _position > 0;
			buttonNext.Enabled = _position < Count(_pagesCount) - FetchingCount;
			buttonLast.Enabled = _position < Count(_pagesCount) - FetchingCount;
		}

		/// <summary>
		/// Rows covered by that many full pages; 3 pages give 27.
		/// </summary>
		private int Count(int pagesCount) {
			return FetchingCount * pagesCount;
		}

		/// <summary>
		/// Divides by FetchingCount rounding up: 8 gives 0 remainder 8, so 1; 17 gives 1 remainder
		/// 8, so 2; 18 gives exactly 2.
		/// </summary>
		private int GetFetchPosition(int position) {
			int fetchPosition = position / FetchingCount;
			int rest = position % FetchingCount;
			if (rest > 0) {
				fetchPosition++;
			}
			return fetchPosition;
		}

		private void buttonClose_Click(object sender, System.EventArgs e) {
			Close();
		}

		/// <summary>
		/// The card and group repositories are resolved on each call and handed to the history
		/// repository, which returns FetchingCount rows from _position and the total page count.
		/// </summary>
		private DataTable GetViewDataTable(out int pagesCount) {
			pagesCount = 0;
			IServiceLocator serviceLocator = ServiceLocator;
			ICardRepository repository = serviceLocator.Resolve<ICardRepository>();
			IGroupRepository groupRepository = serviceLocator.Resolve<IGroupRepository>();
			return HistoryRepository.Get(_position, FetchingCount, repository, groupRepository, out pagesCount);
		}
		#endregion

		private void buttonFirst_Click(object sender, System.EventArgs e) {
			_position = 0;
			UpdateGrid();
		}

		private void buttonPrev_Click(object sender, System.EventArgs e) {
			// Stepping back from the first page clamps to 0 instead of going negative.
			_position -= FetchingCount;
			if (_position < 0) {
				_position = 0;
			}
			UpdateGrid();
		}

		private void buttonLast_Click(object sender, System.EventArgs e) {
			// Jumps to the start of the last page: 3 pages give 27 - 9 = 18. With no pages the
			// result is -9, clamped to 0.
			_position = Count(_pagesCount) - FetchingCount;
			if (_position < 0) {
				_position = 0;
			}
			UpdateGrid();
		}

		private void buttonNext_Click(object sender, System.EventArgs e) {
			// If the step passes the last page (with 3 pages, 18 + 9 = 27, which is not below 27)
			// it is undone and the same page is refetched.
			_position += FetchingCount;
			if (_position >= Count(_pagesCount)) {
				_position -= FetchingCount;
			}
			UpdateGrid();
		}

		private void searchTextBox_GotFocus(object sender, System.EventArgs e) {
			// Brings up the soft keyboard for typing a search; the search button hides it again.
			inputPanel1.Enabled = true;
		}

		private void searchTextBox_TextChanged(object sender, System.EventArgs e) {
		}

		/// <summary>
		/// Matches the lower-cased text as a substring of Number, Comments, FullName, Gender or
		/// GroupName in the rows now bound, which is the current page only, and copies matches into
		/// a new table. Empty text, or a data source that is not a history table, returns with no
		/// change of state.
		/// </summary>
		private void searchButton_Click(object sender, System.EventArgs e) {
			inputPanel1.Enabled = false;
			if (filtered) {
				filtered = false;
				searchButton.Text = "Search";
				bindingSource1.DataSource = fullTable;
			} else {
				string searchingText = searchTextBox.Text.ToLower();
				if (string.IsNullOrEmpty(searchingText)) {
					return;
				}
				HistoryDataSet.HistoryDataTable dataTable = bindingSource1.DataSource as HistoryDataSet.HistoryDataTable;
				if (dataTable == null) {
					return;
				}
				// Saved before rebinding so Clear and later comment edits can reach the original
				// rows.
				this.fullTable = dataTable;
				fullPagesCount = _pagesCount;
				filtered = true;
				searchButton.Text = "Clear";

				HistoryDataSet.HistoryDataTable resultTable = new HistoryDataSet.HistoryDataTable();
				foreach (HistoryDataSet.HistoryRow row in dataTable.Rows) {
					if ((!row.IsNumberNull() && row.Number.ToLower().Contains(searchingText)) ||
						(!row.IsCommentsNull() && row.Comments.ToLower().Contains(searchingText)) ||
						(!row.IsFullNameNull() && row.FullName.ToLower().Contains(searchingText)) ||
						(!row.IsGenderNull() && row.Gender.ToLower().Contains(searchingText)) ||
						(!row.IsGroupNameNull() && row.GroupName.ToLower().Contains(searchingText))) {
						// Each match is copied field by field; a missing BirthDate becomes
						// DateTime.MinValue, a missing Time the current time, and a missing Id or
						// GroupId 0, so those columns are never null in the results.
						HistoryDataSet.HistoryRow inserting = resultTable.NewHistoryRow();
						inserting.Number = row.IsNumberNull() ? null : row.Number;
						inserting.Comments = row.IsCommentsNull() ? null : row.Comments;
						inserting.FullName = row.IsFullNameNull() ? null : row.FullName;
						inserting.Gender = row.IsGenderNull() ? null : row.Gender;
						inserting.GroupName = row.IsGroupNameNull() ? null : row.GroupName;
						inserting.BirthDate = row.IsBirthDateNull() ? System.DateTime.MinValue : row.BirthDate;
						inserting.Time = row.IsTimeNull() ? System.DateTime.Now : row.Time;
						inserting.Id = row.IsIdNull() ? 0 : row.Id;
						inserting.JurisdictionCode = row.IsJurisdictionCodeNull() ? null : row.JurisdictionCode;
						inserting.Phone = row.IsPhoneNull() ? null : row.Phone;
						inserting.Email = row.IsEmailNull() ? null : row.Email;
						inserting.GroupComment = row.IsGroupCommentNull() ? null : row.GroupComment;
						inserting.GroupId = row.IsGroupIdNull() ? 0 : row.GroupId;
						inserting.PhotoBase64 = row.IsPhotoBase64Null() ? null : row.PhotoBase64;
						resultTable.AddHistoryRow(inserting);
					}
				}
				bindingSource1.DataSource = resultTable;
			}
			// After a search, the page count is rows divided by FetchingCount, rounded down. Eight
			// matches give 0 pages and hide the navigation bar; twenty give 2. Clear brings back
			// the page count of the restored page.
			int pagesCount = filtered ? (bindingSource1.DataSource as DataTable).Rows.Count / FetchingCount : fullPagesCount;
			UpdateNavigationBar(pagesCount);
		}

		private void dataGrid1_MouseUp(object sender, MouseEventArgs e)
		{
			if (!showContextMenu)
			{
				return;
			}

			// Cleared first so a later plain tap does not reopen the menu.
			showContextMenu = false;
			Point p = new Point(e.X, e.Y);
			contextMenu.Show(dataGrid1, p);
		}

		private void dataGrid1_MouseDown(object sender, MouseEventArgs e)
		{
			Control dataGrid = sender as Control;
			dataGrid1.HitTest(e.X, e.Y);
			SHRGINFO shrGInfo = new SHRGINFO();
			shrGInfo.cbSize = 20;
			shrGInfo.hwndClient = dataGrid.Handle;
			shrGInfo.dwFlags = 0x00000003;
			shrGInfo.ptDownx = e.X;
			shrGInfo.ptDowny = e.Y;

			// The flag is set only for the return value checked below; any other result leaves it
			// false and MouseUp does nothing.
			int res = SHRecognizeGesture(ref shrGInfo);
			if (res == 0x3E8)
			{
				showContextMenu = true;
			}
		}

		private void pictureMenuItem_Click(object sender, System.EventArgs e)
		{
			// Index into the bound table, so in search mode it points into the results, not the
			// stored page.
			int rowIndex = dataGrid1.CurrentRowIndex;
			if (rowIndex < 0 || rowIndex > FetchingCount)
			{
				return;
			}

            HistoryDataSet.HistoryRow selectedItem = (bindingSource1.DataSource as DataTable).Rows[rowIndex] as HistoryDataSet.HistoryRow;
			int id = selectedItem.IsIdNull() ? 0 : selectedItem.Id;

            ICardRepository cardsRepository = ServiceLocator.Resolve<ICardRepository>();
            // The photo is read from the card repository by Id, not from the row's PhotoBase64
            // column; a missing Id is looked up as 0.
            string photoBase64 = cardsRepository.GetCardPhoto(id);

            if (string.IsNullOrEmpty(photoBase64))
            {
                MessageBox.Show("There is no photo for selected scan", ProductInfo.ProductName);
                return;
            }

            try
            {
                using (Scan.ImageForm form = new Scan.ImageForm())
                {
                    // A malformed string or an undecodable image throws into the catch below,
                    // which reports and logs it.
                    byte[] imageBytes = Convert.FromBase64String(FixBase64ForImage(photoBase64));
                    System.IO.MemoryStream ms = new System.IO.MemoryStream(imageBytes);
                    Bitmap bmp = new Bitmap(ms);
                    ms.Close();

                    form.Image = bmp;
                    form.HideCameraButton();
                    form.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                string message = "Cannot show image.";
                MessageBox.Show(message, ProductInfo.ProductName);
                Log.Error(message, ex);
            }
        }

        /// <summary>
        /// Returns the text with every CRLF pair and every space removed; other whitespace, such as
        /// a lone LF or a tab, is kept.
        /// </summary>
        string FixBase64ForImage(string Image)
        {
            System.Text.StringBuilder sbText = new System.Text.StringBuilder(Image, Image.Length);

            sbText.Replace("\r\n", string.Empty);
            sbText.Replace(" ", string.Empty);

            return sbText.ToString();
        }

		/// <summary>
		/// Opens the group window for the current row, with this window as the one to return to;
		/// missing Comments and GroupName become empty strings, other missing text null and a
		/// missing Id 0.
		/// </summary>
		private void groupMenuItem_Click(object sender, System.EventArgs e)
		{
			int rowIndex = dataGrid1.CurrentRowIndex;
			if (rowIndex < 0 || rowIndex > FetchingCount)
			{
				return;
			}

			HistoryDataSet.HistoryRow selectedItem = (bindingSource1.DataSource as DataTable).Rows[rowIndex] as HistoryDataSet.HistoryRow;
			string comment = selectedItem.IsCommentsNull() ? string.Empty : selectedItem.Comments;
			int cardId = selectedItem.IsIdNull() ? 0 : selectedItem.Id;
			string phone = selectedItem.IsPhoneNull() ? null : selectedItem.Phone;
			string email = selectedItem.IsEmailNull() ? null : selectedItem.Email;
			string groupComments = selectedItem.IsGroupCommentNull() ? null : selectedItem.GroupComment;
			string GroupName = selectedItem.IsGroupNameNull() ? string.Empty : selectedItem.GroupName;
			int GroupId = selectedItem.IsGroupIdNull() ? 0 : selectedItem.GroupId;
			string ID = selectedItem.IsNumberNull() ? null : selectedItem.Number;
			string name = selectedItem.IsFullNameNull() ? null : selectedItem.FullName;
			SimpleGroupWindow screen = new SimpleGroupWindow(ServiceLocator, this, name, ID, GroupName, groupComments, cardId, email, phone, comment);
			screen.Show();
		}

		/// <summary>
		/// On OK the card is saved through the repository with the row's other fields passed back
		/// as they are, then the bound row is updated so the grid shows the new text without
		/// refetching.
		/// </summary>
		private void commentsMenuItem_Click(object sender, System.EventArgs e)
		{
			int rowIndex = dataGrid1.CurrentRowIndex;
			if (rowIndex < 0 || rowIndex > FetchingCount)
			{
				return;
			}

			HistoryDataSet.HistoryRow selectedItem = (bindingSource1.DataSource as DataTable).Rows[rowIndex] as HistoryDataSet.HistoryRow;
			string comments = selectedItem.IsCommentsNull() ? string.Empty : selectedItem.Comments;
			using (Scan.SimpleCommentEditForm form = new Scan.SimpleCommentEditForm(comments)) 
			{
				form.WindowState = FormWindowState.Maximized;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    ICardRepository cardRepository = ServiceLocator.Resolve<ICardRepository>();
                    int cardId = selectedItem.IsIdNull() ? 0 : selectedItem.Id;
                    string addingComments = form.Comments;
                    string phone = selectedItem.IsPhoneNull() ? null : selectedItem.Phone;
                    string email = selectedItem.IsEmailNull() ? null : selectedItem.Email;
                    string groupComments = selectedItem.IsGroupCommentNull() ? null : selectedItem.GroupComment;
                    int groupId = selectedItem.IsGroupIdNull() ? 0 : selectedItem.GroupId;

                    cardRepository.Update(cardId, email, phone, addingComments, groupId, groupComments);
                    selectedItem.Comments = form.Comments;
                    // A row of the search results is a copy: its row in the stored page changes too.
                    if (filtered)
                    {
                        foreach (HistoryDataSet.HistoryRow row in fullTable.Rows)
                        {
                            if (!row.IsIdNull() && row.Id == cardId)
                            {
                                row.Comments = form.Comments;
                            }
                        }
                    }
                }
			}
		}

		#region Designer
		private DataGrid dataGrid1;
		private BindingSource bindingSource1;
		private System.ComponentModel.IContainer components;
		private DataGridTableStyle styleHistory;
		private DataGridTextBoxColumn colID;
		private DataGridTextBoxColumn colScanTime;
		private DataGridTextBoxColumn colFullName;
		private DataGridTextBoxColumn colBirthDate;
		private DataGridTextBoxColumn colGender;
		private ImageTextButton buttonClose;
		private DataGridTextBoxColumn colGroupName;
		private DataGridTextBoxColumn colComments;
		private Panel panelNavigate;
		private Label labelPosition;
		private Button buttonLast;
		private Button buttonNext;
		private Button buttonPrev;
		private Button buttonFirst;
		private Button searchButton;
		private TextBox searchTextBox;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
		private ContextMenu contextMenu;
		private MenuItem commentsMenuItem;
		private MenuItem groupMenuItem;
		private MenuItem pictureMenuItem;

		/// <summary>
		/// The binding source starts typed as HistoryDataTable so the grid has a schema before the
		/// first fetch; the table style and each column match the bound data only through their
		/// MappingName, so these names must equal the table and column names.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.bindingSource1 = new BindingSource(this.components);
			this.dataGrid1 = new DataGrid();
			this.styleHistory = new DataGridTableStyle();
			this.colScanTime = new DataGridTextBoxColumn();
			this.colFullName = new DataGridTextBoxColumn();
			this.colID = new DataGridTextBoxColumn();
			this.colGender = new DataGridTextBoxColumn();
			this.colBirthDate = new DataGridTextBoxColumn();
			this.colGroupName = new DataGridTextBoxColumn();
			this.colComments = new DataGridTextBoxColumn();
			this.buttonClose = new ImageTextButton();
			this.panelNavigate = new Panel();
			this.labelPosition = new Label();
			this.buttonNext = new Button();
			this.buttonLast = new Button();
			this.buttonPrev = new Button();
			this.buttonFirst = new Button();
			this.searchTextBox = new TextBox();
			this.searchButton = new Button();
			this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
			this.contextMenu = new ContextMenu();
			this.commentsMenuItem = new MenuItem();
			this.groupMenuItem = new MenuItem();
			this.pictureMenuItem = new MenuItem();
			this.panelControl.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.panelContent.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
			this.panelNavigate.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelControl
			// 
			this.panelControl.Controls.Add(this.buttonClose);
			this.panelControl.Location = new Point(0, 235);
			this.panelControl.Size = new Size(223, 50);
			// 
			// panelHeader
			// 
			this.panelHeader.Controls.Add(this.searchButton);
			this.panelHeader.Controls.Add(this.searchTextBox);
			this.panelHeader.Size = new Size(223, 23);
			// 
			// panelContent
			// 
			this.panelContent.Controls.Add(this.dataGrid1);
			this.panelContent.Controls.Add(this.panelNavigate);
			this.panelContent.Location = new Point(0, 23);
			this.panelContent.Size = new Size(223, 212);
			// 
			// bindingSource1
			// 
			this.bindingSource1.DataSource = typeof(HistoryDataSet.HistoryDataTable);
			// 
			// dataGrid1
			// 
			this.dataGrid1.BackgroundColor = Color.FromArgb(128, 128, 128);
			this.dataGrid1.DataSource = this.bindingSource1;
			this.dataGrid1.Dock = DockStyle.Fill;
			this.dataGrid1.Location = new Point(0, 22);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.RowHeadersVisible = false;
			this.dataGrid1.Size = new Size(223, 190);
			this.dataGrid1.TabIndex = 1;
			this.dataGrid1.TableStyles.Add(this.styleHistory);
			this.dataGrid1.MouseUp += new MouseEventHandler(this.dataGrid1_MouseUp);
			this.dataGrid1.MouseDown += new MouseEventHandler(this.dataGrid1_MouseDown);
			// 
			// styleHistory
			// 
			this.styleHistory.GridColumnStyles.Add(this.colScanTime);
			this.styleHistory.GridColumnStyles.Add(this.colFullName);
			this.styleHistory.GridColumnStyles.Add(this.colID);
			this.styleHistory.GridColumnStyles.Add(this.colGender);
			this.styleHistory.GridColumnStyles.Add(this.colBirthDate);
			this.styleHistory.GridColumnStyles.Add(this.colGroupName);
			this.styleHistory.GridColumnStyles.Add(this.colComments);
			this.styleHistory.MappingName = "History";
			// 
			// colScanTime
			// 
			this.colScanTime.Format = "MM/dd/yyyy H:mm";
			this.colScanTime.FormatInfo = null;
			this.colScanTime.HeaderText = "Date";
			this.colScanTime.MappingName = "Time";
			this.colScanTime.Width = 100;
			// 
			// colFullName
			// 
			this.colFullName.Format = "";
			this.colFullName.FormatInfo = null;
			this.colFullName.HeaderText = "Name";
			this.colFullName.MappingName = "FullName";
			this.colFullName.Width = 70;
			// 
			// colID
			// 
			this.colID.Format = "";
			this.colID.FormatInfo = null;
			this.colID.HeaderText = "ID#";
			this.colID.MappingName = "Number";
			this.colID.Width = 70;
			// 
			// colGender
			// 
			this.colGender.Format = "";
			this.colGender.FormatInfo = null;
			this.colGender.HeaderText = "Gender";
			this.colGender.MappingName = "Gender";
			// 
			// colBirthDate
			// 
			this.colBirthDate.Format = "MM/dd/yyyy";
			this.colBirthDate.FormatInfo = null;
			this.colBirthDate.HeaderText = "DOB";
			this.colBirthDate.MappingName = "BirthDate";
			this.colBirthDate.Width = 70;
			// 
			// colGroupName
			// 
			this.colGroupName.Format = "";
			this.colGroupName.FormatInfo = null;
			this.colGroupName.HeaderText = "Group";
			this.colGroupName.MappingName = "GroupName";
			this.colGroupName.NullText = "";
			this.colGroupName.Width = 100;
			// 
			// colComments
			// 
			this.colComments.Format = "";
			this.colComments.FormatInfo = null;
			this.colComments.HeaderText = "Comments";
			this.colComments.MappingName = "Comments";
			this.colComments.NullText = "";
			this.colComments.Width = 80;
			// 
			// buttonClose
			// 
			this.buttonClose.Dock = DockStyle.Right;
			this.buttonClose.IsTextUnderImage = false;
			this.buttonClose.Location = new Point(123, 0);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new Size(100, 50);
			this.buttonClose.TabIndex = 1;
			this.buttonClose.Text = "Close";
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// panelNavigate
			// 
			this.panelNavigate.Controls.Add(this.labelPosition);
			this.panelNavigate.Controls.Add(this.buttonNext);
			this.panelNavigate.Controls.Add(this.buttonLast);
			this.panelNavigate.Controls.Add(this.buttonPrev);
			this.panelNavigate.Controls.Add(this.buttonFirst);
			this.panelNavigate.Dock = DockStyle.Top;
			this.panelNavigate.Location = new Point(0, 0);
			this.panelNavigate.Name = "panelNavigate";
			this.panelNavigate.Size = new Size(223, 22);
			this.panelNavigate.Visible = false;
			// 
			// labelPosition
			// 
			this.labelPosition.BackColor = SystemColors.Window;
			this.labelPosition.Dock = DockStyle.Fill;
			this.labelPosition.Location = new Point(80, 0);
			this.labelPosition.Name = "labelPosition";
			this.labelPosition.Size = new Size(63, 22);
			this.labelPosition.Text = "0/0";
			this.labelPosition.TextAlign = ContentAlignment.TopCenter;
			// 
			// buttonNext
			// 
			this.buttonNext.Dock = DockStyle.Right;
			this.buttonNext.Enabled = false;
			this.buttonNext.Location = new Point(143, 0);
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.Size = new Size(40, 22);
			this.buttonNext.TabIndex = 2;
			this.buttonNext.Text = ">";
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// buttonLast
			// 
			this.buttonLast.Dock = DockStyle.Right;
			this.buttonLast.Enabled = false;
			this.buttonLast.Location = new Point(183, 0);
			this.buttonLast.Name = "buttonLast";
			this.buttonLast.Size = new Size(40, 22);
			this.buttonLast.TabIndex = 3;
			this.buttonLast.Text = ">>";
			this.buttonLast.Click += new System.EventHandler(this.buttonLast_Click);
			// 
			// buttonPrev
			// 
			this.buttonPrev.Dock = DockStyle.Left;
			this.buttonPrev.Enabled = false;
			this.buttonPrev.Location = new Point(40, 0);
			this.buttonPrev.Name = "buttonPrev";
			this.buttonPrev.Size = new Size(40, 22);
			this.buttonPrev.TabIndex = 1;
			this.buttonPrev.Text = "<";
			this.buttonPrev.Click += new System.EventHandler(this.buttonPrev_Click);
			// 
			// buttonFirst
			// 
			this.buttonFirst.Dock = DockStyle.Left;
			this.buttonFirst.Enabled = false;
			this.buttonFirst.Location = new Point(0, 0);
			this.buttonFirst.Name = "buttonFirst";
			this.buttonFirst.Size = new Size(40, 22);
			this.buttonFirst.TabIndex = 0;
			this.buttonFirst.Text = "<<";
			this.buttonFirst.Click += new System.EventHandler(this.buttonFirst_Click);
			// 
			// searchTextBox
			// 
			this.searchTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			this.searchTextBox.Location = new Point(0, 0);
			this.searchTextBox.Name = "searchTextBox";
			this.searchTextBox.Size = new Size(165, 23);
			this.searchTextBox.TabIndex = 0;
			this.searchTextBox.TextChanged += new System.EventHandler(this.searchTextBox_TextChanged);
			this.searchTextBox.GotFocus += new System.EventHandler(this.searchTextBox_GotFocus);
			// 
			// searchButton
			// 
			this.searchButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.searchButton.Location = new Point(166, 0);
			this.searchButton.Name = "searchButton";
			this.searchButton.Size = new Size(60, 23);
			this.searchButton.TabIndex = 1;
			this.searchButton.Text = "Search";
			this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.Add(this.commentsMenuItem);
			this.contextMenu.MenuItems.Add(this.groupMenuItem);
			this.contextMenu.MenuItems.Add(this.pictureMenuItem);
			// 
			// commentsMenuItem
			// 
			this.commentsMenuItem.Text = "Comments";
			this.commentsMenuItem.Click += new System.EventHandler(this.commentsMenuItem_Click);
			// 
			// groupMenuItem
			// 
			this.groupMenuItem.Text = "Group";
			this.groupMenuItem.Click += new System.EventHandler(this.groupMenuItem_Click);
			// 
			// pictureMenuItem
			// 
			this.pictureMenuItem.Text = "Picture";
			this.pictureMenuItem.Click += new System.EventHandler(this.pictureMenuItem_Click);
			// 
			// HistoryWindow
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Name = "HistoryWindow";
			this.Size = new Size(223, 285);
			this.panelControl.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.panelContent.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
			this.panelNavigate.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
