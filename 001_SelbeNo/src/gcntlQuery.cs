/*
 * Implements a query screen as a user control: the user types a lookup value, the control
 * normalises and validates it for the current query type, builds request XML, posts it, saves the
 * returned page as an HTML file and shows that file in an embedded browser. Links in a result page
 * whose fragment starts with "#" are caught before navigation and either run a follow-up query,
 * hand a value back to the owner through Selected and Closed, print a label or run a script. The
 * current query type, the normalised entry, the last searched value, the shown file path and a
 * re-entry flag are shared by every step. The parent form's Load must run before the buttons
 * exist, because they are created there rather than in InitializeComponent; VerifyLoad forces that
 * order when the event was not seen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace SelbeNo
{
	public class gcntlQuery : System.Windows.Forms.UserControl
	{
		private const string URL_PREFIX = "";

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Shows the saved result pages; its Navigated handler keeps the Back/Fwd buttons and
		/// prompt in step, and its Navigating handler turns "#" links into actions.
		/// </summary>
		internal System.Windows.Forms.WebBrowser wbResults;
		internal System.Windows.Forms.PictureBox imgSignal;
		internal System.Windows.Forms.Panel PanelBtns;
		internal System.Windows.Forms.Panel PanelEntry;
		internal TextBoxStyled tbInfo;
		internal System.Windows.Forms.Label lblInfo;

		/// <summary>
		/// The parent form passed to the constructor; its events drive loading and activation, and
		/// it is the form the focus chain is built on.
		/// </summary>
		private System.Windows.Forms.FormBase ChainForm;
		/// <summary>
		/// One request builder reused for every query, so flags set on it, such as IncludeBins or
		/// the Wip flags, keep their last value until this control assigns them again.
		/// </summary>
		private AskQueryClass AskQuery = new AskQueryClass();
		/// <summary>
		/// When true, the next Clear leaves focus where it is; Clear resets it to false, so it
		/// affects a single call.
		/// </summary>
		private bool SkipNextClearRefocus;
		/// <summary>
		/// Message control created in frm_Load and installed as the global message target each time
		/// the form is activated.
		/// </summary>
		private gcntlMsg msg;

		/// <summary>
		/// If set before the form is activated, frm_Activated puts it in the entry box, empties it
		/// and runs the query straight away.
		/// </summary>
		public string LookupCode = string.Empty;
		public TextBoxStyled QueryTextBox;
		/// <summary>
		/// Restricts stock and warehouse queries to one warehouse; when empty they use the
		/// configured QueryInvWhses list. Exit empties it.
		/// </summary>
		public string Warehouse = string.Empty;
		/// <summary>
		/// Passed both to the request builder and as the XSL tag of the parameters document; Exit
		/// empties it.
		/// </summary>
		public string XSL = string.Empty;
		/// <summary>
		/// Value handed back to the owner when Closed is raised from a "sel" link or from Enter in
		/// AcceptResponse mode; emptied on each activation.
		/// </summary>
		public string Selected = string.Empty;
		/// <summary>
		/// When true, Enter returns the typed text through Selected instead of querying, and
		/// NewPost empties the box after a valid entry.
		/// </summary>
		public bool AcceptResponse;

		/// <summary>
		/// Focus chain built in frm_Load; HandleFocus keeps its current item in step with the
		/// focused control so HandleKeyPress can tell whether the entry box has focus.
		/// </summary>
		private ControlChain cChain;
		/// <summary>
		/// Normalised entry produced by SetInfo and passed to every request builder.
		/// </summary>
		private string sInfo;
		/// <summary>
		/// Value of the last query run; a result-page link without a "-" value part searches for it
		/// again.
		/// </summary>
		private string LastInfo;
		/// <summary>
		/// Parsed value of a numeric entry; SetInfo writes it only when the key type is numeric and
		/// the entry is not empty.
		/// </summary>
		private int iInfo;
		/// <summary>
		/// Path of the HTML page ShowResults displays; set after a post, to the demo page, or to a
		/// script's output.
		/// </summary>
		private string qFile;
		/// <summary>
		/// Re-entry guard: set for the whole of NewPost so a second Enter or link during a post is
		/// ignored.
		/// </summary>
		private bool inQuery;
		/// <summary>
		/// Lets frm_Activated do its work once per activation; cleared by frm_Deactivate and by
		/// VerifyLoad.
		/// </summary>
		private bool bActive;
		private bool bMaximized;

		/// <summary>
		/// Settings read once in frm_Load from configuration flags and applied to the inventory,
		/// lot and job requests.
		/// </summary>
		private bool bInvLot;
		private string sInvWhses;
		private bool bWipMA;
		private bool bWipMT;
		private bool bWipOA;
		private bool bWipOT;
		private bool bLotCFF;

		/// <summary>
		/// Button width as created; ResizeAll shrinks the buttons only when five of this width do
		/// not fit the panel.
		/// </summary>
		private int OrgBtnWidth;
		/// <summary>
		/// Makes frm_Load run once; until it has run, the five button fields below are null.
		/// </summary>
		private bool bBtnsCreated;
		/// <summary>
		/// Created at run time through the focus chain in frm_Load, so Buttons checks them for null
		/// before touching them.
		/// </summary>
		internal System.Windows.Forms.Button btnPost;
		internal System.Windows.Forms.Button btnBack;
		internal System.Windows.Forms.Button btnFwd;
		internal System.Windows.Forms.Button btnReset;
		internal System.Windows.Forms.Button btnExit;

		// Event declaration 
		internal event EventHandler Closed;

		/// <summary>
		/// Current query type; chooses the prompt, key validation, request and error label, and is
		/// changed by result-page links and by navigating between saved pages.
		/// </summary>
		private gfrmQuery.eQueryType lclQueryType;

        public gfrmQuery.eQueryType QueryType { get { return lclQueryType; } set { lclQueryType = value; } }

		/// <summary>
		/// Only subscribes to the parent form's events and builds the fixed controls; buttons,
		/// settings and key handling are set up later in frm_Load.
		/// </summary>
		public gcntlQuery(System.Windows.Forms.FormBase parentForm)
		{
			ChainForm = parentForm;
			parentForm.Load += new System.EventHandler(frm_Load);
			parentForm.Deactivate += new System.EventHandler(frm_Deactivate);
			parentForm.Activated += new System.EventHandler(frm_Activated);
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the fixed child controls at design sizes passed through Scaling.Scaled;
		/// ResizeAll later repositions them for the real size. The button panel is left empty here
		/// and filled in frm_Load.
		/// </summary>
		private void InitializeComponent()
		{
			this.wbResults = new System.Windows.Forms.WebBrowser();
			this.imgSignal = new System.Windows.Forms.PictureBox();
			this.PanelBtns = new System.Windows.Forms.Panel();
			this.PanelEntry = new System.Windows.Forms.Panel();
			this.tbInfo = new TextBoxStyled();
			this.lblInfo = new System.Windows.Forms.Label();
			this.PanelEntry.SuspendLayout();
			this.SuspendLayout();
			// 
			// wbResults
			// 
			this.wbResults.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(3, 31));
			this.wbResults.Name = "wbResults";
			this.wbResults.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(235, 209));
			this.wbResults.TabIndex = 0;
			this.wbResults.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.wbResults_Navigated);
			this.wbResults.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.wbResults_Navigating);
			// 
			// imgSignal
			// 
			this.imgSignal.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(219, 245));
			this.imgSignal.Name = "imgSignal";
			this.imgSignal.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(16, 18));
			this.imgSignal.TabIndex = 1;
			this.imgSignal.TabStop = false;
			// 
			// PanelBtns
			// 
			this.PanelBtns.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(6, 243));
			this.PanelBtns.Name = "PanelBtns";
			this.PanelBtns.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(209, 21));
			this.PanelBtns.TabIndex = 54;
			this.PanelBtns.BackColor = GlobalInfo.gblBackColor;
			// 
			// PanelEntry
			// 
			this.PanelEntry.Controls.Add(this.tbInfo);
			this.PanelEntry.Controls.Add(this.lblInfo);
			this.PanelEntry.Location = new System.Drawing.Point(1, 1);
			this.PanelEntry.Name = "PanelEntry";
			this.PanelEntry.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(237, 25));
			this.PanelEntry.TabIndex = 55;
			this.PanelEntry.BackColor = GlobalInfo.gblBackColor;
			// 
			// tbInfo
			// 
			this.tbInfo.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(84, 2));
			this.tbInfo.Name = "tbInfo";
			this.tbInfo.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(150, 20));
			this.tbInfo.TabIndex = 55;
			// 
			// lblInfo
			// 
			this.lblInfo.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(3, 4));
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(75, 20));
			this.lblInfo.TabIndex = 54;
			this.lblInfo.Text = GlobalInfo.Translation.Translate("Query Info");
			this.lblInfo.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// gcntlQuery
			// 
			this.BackColor = GlobalInfo.gblBackColor;
			this.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(240, 268));
			this.Controls.Add(this.PanelEntry);
			this.Controls.Add(this.PanelBtns);
			this.Controls.Add(this.wbResults);
			this.Controls.Add(this.imgSignal);
			this.Name = "gfrmQuery";
			this.Text = GlobalInfo.Translation.Translate("Query");
			this.PanelEntry.ResumeLayout(false);
			this.ResumeLayout(false);
		}

        /// <summary>
        /// Empties the entry box and sets the prompt label for the current query type, translated
        /// at the end. Types without a case, such as Customer or None, get the stock code prompt.
        /// </summary>
        private void Clear()
        {
            tbInfo.Text = string.Empty;
            if (!SkipNextClearRefocus) // @Aug7 To avoid keybord button issue on focusing next time after query.
                tbInfo.Focus();

            // Reset after use so one skipped refocus does not carry over to later calls.
            SkipNextClearRefocus = false;

            string sMsg = string.Empty;

            switch (lclQueryType)
            {
                case gfrmQuery.eQueryType.StockCode:
                    sMsg = "Stock Code :";
                    break;
                case gfrmQuery.eQueryType.Bin:
                    sMsg = "Bin :";
                    break;
                case gfrmQuery.eQueryType.SalesOrder:
                    sMsg = "SO # :";
                    break;
                case gfrmQuery.eQueryType.PurchaseOrder:
                    sMsg = "PO # :";
                    break;
                case gfrmQuery.eQueryType.LotNumber:
                    sMsg = "Lot # :";
                    break;
                case gfrmQuery.eQueryType.Job:
                    sMsg = "Job :";
                    break;
                case gfrmQuery.eQueryType.Serial:
                    sMsg = "Serial/Stock :";
                    break;
                case gfrmQuery.eQueryType.LPSummary:
                case gfrmQuery.eQueryType.LPDetail:
                case gfrmQuery.eQueryType.LPList:
                    sMsg = "Plate :";
                    break;
                case gfrmQuery.eQueryType.LPListBySO:
                    sMsg = "SO # :";
                    break;
                case gfrmQuery.eQueryType.LPStockCode:
                    sMsg = "Stock Code :";
                    break;
                case gfrmQuery.eQueryType.RecommendedBin:
                    sMsg = "Bin :";
                    break;
                case gfrmQuery.eQueryType.DispatchNote:
                    sMsg = "Dispatch :";
                    break;
                case gfrmQuery.eQueryType.PalletCarton:
                    sMsg = "Pallet/Carton :";
                    break;
                case gfrmQuery.eQueryType.Warehouse:
                    sMsg = "Stock Code :";
                    break;
                case gfrmQuery.eQueryType.Shipment:
                    sMsg = "Shipment :";
                    break;
                // Custom1 to Custom6 read their prompts from QueryList entries 0 to 5, so those
                // entries must exist when these types are used.
                case gfrmQuery.eQueryType.Custom1:
                    sMsg = SetCustomQuery(0);
                    break;
                case gfrmQuery.eQueryType.Custom2:
                    sMsg = SetCustomQuery(1);
                    break;
                case gfrmQuery.eQueryType.Custom3:
                    sMsg = SetCustomQuery(2);
                    break;
                case gfrmQuery.eQueryType.Custom4:
                    sMsg = SetCustomQuery(3);
                    break;
                case gfrmQuery.eQueryType.Custom5:
                    sMsg = SetCustomQuery(4);
                    break;
                case gfrmQuery.eQueryType.Custom6:
                    sMsg = SetCustomQuery(5);
                    break;
                default: 
                    sMsg = "Stock Code :";
                    break;
            }

            lblInfo.Text = GlobalInfo.Translation.Translate(sMsg);
        }

        /// <summary>
        /// Trims the configured prompt and appends " :" unless it already ends with a colon:
        /// "Customer" becomes "Customer :", while "Order:" is returned unchanged.
        /// </summary>
        internal string SetCustomQuery(int Index)
        {
            string sMsg = GlobalInfo.Info.QueryList[Index].Prompt.Trim();
            if (sMsg.EndsWith(":"))
                return sMsg;
            else
                return sMsg + " :";
        }

        /// <summary>
        /// Picks the key type for a custom query from its Input setting, compared trimmed and
        /// lower-case. "stockcode" uses the inventory key and, when the code lookup matches,
        /// replaces the caller's value with the resolved stock code through the ref parameter;
        /// "salesorder" uses the sales order key; anything else stays Alpha.
        /// </summary>
        internal gclsInfo.eKey SetCustomKey(int Index, ref string Info)
        {
            gclsInfo.eKey keyType = gclsInfo.eKey.Alpha;

            switch (GlobalInfo.Info.QueryList[Index].Input.ToLower().Trim())
            {
                case "stockcode":
                    keyType = GlobalInfo.Info.InvKey.Key;
                    if (GlobalInfo.Codes.Lookup(Info))
                        Info = GlobalInfo.Codes.StockCode;
                    break;
                case "salesorder":
                    keyType = GlobalInfo.Info.SOKey.Key;
                    break;
            }

            return keyType;
        }
		/// <summary>
		/// Resizes the control and lays out its parts in order: entry panel at top centre, button
		/// panel beside the signal image at the bottom, buttons shrunk if needed, then the browser
		/// filling the space between. The browser height depends on the button panel's final Top,
		/// so the panel must be placed first.
		/// </summary>
		internal void ResizeAll(System.Drawing.Size size)
		{
            Size = size;
            Window.Top(PanelEntry);
            Window.Center(PanelEntry);
            // The panel leaves room for the signal image plus 20: for a 240-wide control and a
            // 16-wide image it becomes 204.
            PanelBtns.Width = this.Width - (imgSignal.Width + 20);
            Window.Center(PanelBtns, imgSignal);
            Window.Bottom(PanelBtns);
			// Five buttons of 50 need 250, so on a 204-wide panel each is set to 204/5 - 5 = 35.
			// Before frm_Load OrgBtnWidth is 0, so this is skipped for any non-negative panel
			// width.
			if (OrgBtnWidth * 5 > PanelBtns.Width) {
				int iWidth = (PanelBtns.Width / 5) - 5;
				btnPost.Width = iWidth;
				btnBack.Width = iWidth;
				btnFwd.Width = iWidth;
				btnReset.Width = iWidth;
				btnExit.Width = iWidth;
			}
			// Re-enables and redistributes the buttons across the new panel width; Back and Fwd
			// still follow the browser history.
			Buttons(true);
			// Gives the network status display this control's signal image; frm_Deactivate
			// detaches it again.
			NetworkStatus.Image = this.imgSignal;
			NetworkStatus.Resize();
			wbResults.Top = Window.Below(PanelEntry);
			wbResults.Width = ClientRectangle.Width - GlobalInfo.WidthBorder;
			// The browser ends 5 pixels above the buttons: entry panel bottom at 30 and buttons at
			// 243 give a height of 243 - 5 - 30 = 208.
			wbResults.Height = PanelBtns.Top - 5 - wbResults.Top;
		}

        /// <summary>
        /// Does nothing when no page has been saved yet. Otherwise it turns on the waiting
        /// indicator, which wbResults_Navigated turns off, and points the browser at the local
        /// file.
        /// </summary>
        private void ShowResults()
        {
            if (string.IsNullOrEmpty(qFile))
                return;

            Window.Waiting(true);

            Uri fileUri = new Uri("file://" + qFile);
            wbResults.Url = fileUri;
            wbResults.Show();
        }

        /// <summary>
        /// Shows the stored error for the current query type, or a generic message when none is
        /// stored, then selects the entry text so the user can retype it.
        /// </summary>
        private void DisplayError()
        {
            if (GlobalInfo.SYSPRO.ErrorExists)
            {
                string sErrorType = string.Empty;
                switch (lclQueryType)
                {
                    case gfrmQuery.eQueryType.StockCode:
                    case gfrmQuery.eQueryType.Warehouse:
                    case gfrmQuery.eQueryType.LPStockCode:
                        sErrorType = "StockCode";
                        break;
                    case gfrmQuery.eQueryType.Bin:
                        sErrorType = "Bin";
                        break;
                    case gfrmQuery.eQueryType.SalesOrder:
                        sErrorType = "Sales";
                        break;
                    case gfrmQuery.eQueryType.PurchaseOrder:
                        sErrorType = "Purchase";
                        break;
                    case gfrmQuery.eQueryType.LotNumber:
                        sErrorType = "Lot";
                        break;
                    case gfrmQuery.eQueryType.Job:
                        sErrorType = "Job";
                        break;
                    case gfrmQuery.eQueryType.Serial:
                        sErrorType = "Serial/Stock";
                        break;
                    case gfrmQuery.eQueryType.LPSummary:
                    case gfrmQuery.eQueryType.LPDetail:
                    case gfrmQuery.eQueryType.LPList:
                    case gfrmQuery.eQueryType.LPListBySO:
                        sErrorType = "Plate";
                        break;
                    case gfrmQuery.eQueryType.DispatchNote:
                        sErrorType = "Dispatch";
                        break;
                    case gfrmQuery.eQueryType.PalletCarton:
                        sErrorType = "Pallet/Carton";
                        break;
                    case gfrmQuery.eQueryType.Shipment:
                        sErrorType = "Shipment";
                        break;
                }

                // The type label both selects the error to extract and prefixes the title; types
                // without a case, such as custom queries, leave it empty and the title is just
                // "Query".
                Window.mBoxError(GlobalInfo.SYSPRO.ExtractError(sErrorType), sErrorType + "Query");
            }
            else
                Window.mBoxError("Unknown Error during Query", "Handheld Query");
            tbInfo.SelectAll();
            tbInfo.Focus();
        }

        /// <summary>
        /// Validation with the full checks that NewPost needs before posting.
        /// </summary>
        private bool SetInfo()
        {
            return (SetInfo(true));
        }

        /// <summary>
        /// Normalises the entry into sInfo and validates it for the current query type: optional
        /// upper-casing, key type choice with code lookups, numeric parsing and record checks,
        /// then, when Check is set, rejection of empty or zero entries and bin or plate checks.
        /// Every false return leaves the entry in tbInfo for correction; most refocus it.
        /// </summary>
        private bool SetInfo(bool Check)
        {
            // The box itself is upper-cased, so the user sees the same value that is searched.
            if (GlobalInfo.Info.GetCaseFlag)
                tbInfo.Text = tbInfo.Text.Trim().ToUpper();
            sInfo = tbInfo.Text.Trim();

            gclsInfo.eKey keyType = gclsInfo.eKey.Alpha;

            switch (lclQueryType)
            {
                case gfrmQuery.eQueryType.StockCode:
                case gfrmQuery.eQueryType.Warehouse:
                case gfrmQuery.eQueryType.LPStockCode:
                    keyType = GlobalInfo.Info.InvKey.Key;
                    // A match in the alternate code lookup replaces the typed value with the
                    // resolved stock code.
                    if (GlobalInfo.Codes.Lookup(sInfo))
                        sInfo = GlobalInfo.Codes.StockCode;
                    break;
              case gfrmQuery.eQueryType.Bin:
                    keyType = gclsInfo.eKey.Alpha;
                    break;
                case gfrmQuery.eQueryType.SalesOrder:
                case gfrmQuery.eQueryType.LPListBySO:
                    keyType = GlobalInfo.Info.SOKey.Key;
                    break;
                case gfrmQuery.eQueryType.PurchaseOrder:
                    keyType = GlobalInfo.Info.POKey.Key;
                    break;
                case gfrmQuery.eQueryType.LotNumber:
                    keyType = GlobalInfo.Info.LotKey.Key;
                    break;
                case gfrmQuery.eQueryType.Job:
                    keyType = GlobalInfo.Info.JobKey.Key;
                    break;
                case gfrmQuery.eQueryType.Serial:
                    // A code lookup match replaces the entry and leaves the key Alpha; otherwise a
                    // value matching a stock code uses the inventory key, and anything else is
                    // treated as a serial.
                    if (GlobalInfo.Codes.Lookup(sInfo))
                        sInfo = GlobalInfo.Codes.StockCode;
                    else if (GlobalInfo.StockLookup.Lookup(sInfo))
                        keyType = GlobalInfo.Info.InvKey.Key;
                    else
                        keyType = GlobalInfo.Info.SerialKey.Key;
                    break;
                case gfrmQuery.eQueryType.LPSummary:
                case gfrmQuery.eQueryType.LPDetail:
                case gfrmQuery.eQueryType.LPList:
                    keyType = gclsInfo.eKey.Alpha;
                    break;
                case gfrmQuery.eQueryType.DispatchNote:
                    keyType = GlobalInfo.Info.MDNKey.Key;
                    break;
                case gfrmQuery.eQueryType.PalletCarton:
                    keyType = gclsInfo.eKey.Alpha;
                    break;
                case gfrmQuery.eQueryType.Customer:
                    keyType = GlobalInfo.Info.CustomerKey.Key;
                    break;
                case gfrmQuery.eQueryType.Shipment:
                    keyType = gclsInfo.eKey.Numeric;
                    break;
                case gfrmQuery.eQueryType.Custom1:
                    keyType = SetCustomKey(0, ref sInfo);
                    break;
                case gfrmQuery.eQueryType.Custom2:
                    keyType = SetCustomKey(1, ref sInfo);
                    break;
                case gfrmQuery.eQueryType.Custom3:
                    keyType = SetCustomKey(2, ref sInfo);
                    break;
                case gfrmQuery.eQueryType.Custom4:
                    keyType = SetCustomKey(3, ref sInfo);
                    break;
                case gfrmQuery.eQueryType.Custom5:
                    keyType = SetCustomKey(4, ref sInfo);
                    break;
                case gfrmQuery.eQueryType.Custom6:
                    keyType = SetCustomKey(5, ref sInfo);
                    break;
            }

            // Numeric checks apply only to non-empty entries with a numeric key; empty entries are
            // caught by the Check step below.
            if (keyType == gclsInfo.eKey.Numeric && sInfo.Length > 0)
            {
                if (!GlobalInfo.TryParseInt32(sInfo))
                    return false;

                try
                {
                    // Convert.ToInt32 still throws for values outside the Int32 range, which is
                    // reported as an invalid entry.
                    iInfo = Convert.ToInt32(sInfo);
                }
                catch
                {
                    Window.mBoxError("Invalid Entry");
                    tbInfo.Focus();
                    return false;
                }
                // Record validators run only for positive numbers and may replace sInfo through
                // the ref parameter; zero falls through to the Check step.
                if (iInfo > 0)
                {
                    switch (lclQueryType)
                    {
                        case gfrmQuery.eQueryType.SalesOrder:
                            if (!gmdlChecks.ValidateSO(ref sInfo))
                            {
                                Window.mBoxError("Invalid Sales Order");
                                tbInfo.Focus();
                                return false;
                            }
                            break;
                        case gfrmQuery.eQueryType.PurchaseOrder:
                            if (!gmdlChecks.ValidatePO(ref sInfo))
                            {
                                Window.mBoxError("Invalid Purchase Order");
                                tbInfo.Focus();
                                return false;
                            }
                            break;
                        case gfrmQuery.eQueryType.LotNumber:
                            if (!gmdlChecks.ValidateLot(ref sInfo))
                            {
                                Window.mBoxError("Invalid Lot");
                                tbInfo.Focus();
                                return false;
                            }
                            break;
                        case gfrmQuery.eQueryType.Job:
                            if (!gmdlChecks.ValidateJob(ref sInfo))
                            {
                                Window.mBoxError("Invalid Job");
                                tbInfo.Focus();
                                return false;
                            }
                            break;
                        case gfrmQuery.eQueryType.Serial:
                            if (!gmdlChecks.ValidateSerial(ref sInfo))
                            {
                                Window.mBoxError("Invalid Lot");
                                tbInfo.Focus();
                                return false;
                            }
                            break;
                        case gfrmQuery.eQueryType.DispatchNote:
                            if (!gmdlChecks.ValidateDispatch(ref sInfo))
                            {
                                Window.mBoxError("Invalid Dispatch Note");
                                tbInfo.Focus();
                                return false;
                            }
                            break;
                        case gfrmQuery.eQueryType.PalletCarton:
                            if (!gmdlChecks.ValidatePalletCarton(ref sInfo))
                            {
                                Window.mBoxError("Invalid Pallet/Carton");
                                tbInfo.Focus();
                                return false;
                            }
                            break;
                        case gfrmQuery.eQueryType.Shipment:
                            if (!gmdlChecks.ValidateShipment(ref sInfo))
                            {
                                Window.mBoxError("Invalid Shipment");
                                tbInfo.Focus();
                                return false;
                            }
                            break;
                    }
                }
            }
            // Writes the normalised value back so the box shows exactly what will be searched.
            tbInfo.Text = sInfo;

            if (Check)
            {
                // A numeric key with "0" parses to 0 and is rejected here without a message, as is
                // an empty entry.
                if (sInfo.Length == 0 || (keyType == gclsInfo.eKey.Numeric && iInfo == 0))
                {
                    tbInfo.Focus();
                    return false;
                }
                switch (lclQueryType)
                {
                    case gfrmQuery.eQueryType.Bin:
                        // The bin check receives the text box itself rather than sInfo.
                        if (!gmdlChecks.CheckBin(tbInfo))
                        {
                            tbInfo.Focus();
                            return false;
                        }
                        break;
                    case gfrmQuery.eQueryType.LPSummary:
                    case gfrmQuery.eQueryType.LPDetail:
                        // The plate validator may rewrite the value, which is then shown in the
                        // box; it returns false without refocusing.
                        if (!gmdlChecks.ValidateLP(ref sInfo))
                        {
                            return false;
                        }
                        tbInfo.Text = sInfo;
                        break;
                }

            }
            return true;
        }


        #region File handling
        /// <summary>
        /// Names the file from the query type, a "-" and a timestamp; wbResults_Navigated splits on
        /// that "-" to recover the query type from the file name.
        /// </summary>
        private void SaveHTML(string BO, string HTML)
        {
            qFile = gmdlSave.SaveToFile(HTML, BO + "-" + System.DateTime.Now.ToString("yyyyMMddHHmmss"), "html");
        }
        private void SaveQuery(string BO, string XML)
        {
            qFile = gmdlSave.SaveToFile(XML, BO, "xml");
        }
        #endregion

        #region Query logic
        /// <summary>
        /// Enables or disables all five buttons, forcing them visible before spacing them across
        /// the panel; Back and Fwd are then limited to what the browser history allows. Does
        /// nothing before frm_Load has created them.
        /// </summary>
        private void Buttons(bool Enabled)
        {
            if (btnPost == null || btnBack == null || btnFwd == null || btnExit == null || btnReset == null)
                return;

            btnPost.Enabled = Enabled;
            btnBack.Enabled = Enabled;
            btnFwd.Enabled = Enabled;
            btnExit.Enabled = Enabled;
            btnReset.Enabled = Enabled;

            //@Aug 20 - Fix for SDA Invalid Stock Code issue.
            //sometimes to make enable controls, button width are getting miscalculated because visibility getting changed along the process
            //so to make sure this to work all time, make sure buttons are visible and make sure control buttons will show on row (visible) 
            btnPost.Visible = true;
            btnBack.Visible = true;
            btnFwd.Visible = true;
            btnExit.Visible = true;
            btnReset.Visible = true;


            Window.HDistribute(btnPost, btnBack, btnFwd, btnReset, btnExit);
            // Applied after the spacing so enabling the buttons never turns on Back or Fwd without
            // history.
            btnBack.Enabled = Enabled && wbResults.CanGoBack;
            btnFwd.Enabled = Enabled && wbResults.CanGoForward;
        }

        private void NewPost()
        {
            NewPost(gfrmQuery.eQueryType.None);
        }

        /// <summary>
        /// Builds the request for a custom query from QueryList entry Index: the configured
        /// function name, the entry value, the operator code and both passwords passed through
        /// Info.Encrypt rather than sent as typed.
        /// </summary>
        private gclsXML SetCustomXML(int Index)
        {
            gclsXML xmlIn;

            xmlIn = new gclsXML("Query");
            xmlIn.AddTag("Function", GlobalInfo.Info.QueryList[Index].Function.Trim());
            xmlIn.AddTag("Input", sInfo);
            xmlIn.AddTag("OperatorCode", GlobalInfo.SYSPRO.OperatorCode);
            xmlIn.AddTag("OperatorPassword", GlobalInfo.Info.Encrypt(GlobalInfo.SYSPRO.OperatorPassword, "<operator-password-key>", 30));
            xmlIn.AddTag("CompanyPassword", GlobalInfo.Info.Encrypt(GlobalInfo.SYSPRO.CompanyPassword, "<company-password-key>", 30));
            xmlIn.Close();

            return (xmlIn);
        }

        private delegate void CallPost();
        /// <summary>
        /// Used with BeginInvoke in frm_Activated to move focus after the activation event has
        /// returned.
        /// </summary>
        private delegate void CallSetFocus();

        /// <summary>
        /// Runs one query: validate the entry, disable the buttons, build the request for the
        /// current type, post it (or pick the demo page), save and show the result or show an
        /// error, then re-enable the buttons and clear the re-entry guard.
        /// </summary>
        private void NewPost(gfrmQuery.eQueryType QueryType)
        {
            if (inQuery)
            {
                return;    
            }

            inQuery = true;
            // The guard is cleared on a validation failure so the user can correct the entry and
            // try again.
            if (!SetInfo())
            {
                inQuery = false;
                return;
            }

            if (AcceptResponse)
            {
                // sInfo still holds the value, so the query runs after the box has been emptied.
                tbInfo.Text = string.Empty;         //@2-July-2014 Reset Text Field for next Enty
            }

            Buttons(false);
            // Recorded before posting so "#type" links on the result page can search for this
            // value again.
            LastInfo = sInfo;
            string lclWhs = Warehouse;

            // Hidden again once the post returns, whether it succeeded or not.
            GlobalInfo.gblMessage.ShowMessage("Retrieving...");

            if (Warehouse != lclWhs)
                Warehouse = lclWhs;
            string sQueryType = string.Empty;
            gclsXML xmlIn = null;

            // XSL and custom forms are reset on every call; the lot query below overrides
            // IncludeCustomForms with its own setting.
            AskQuery.XSL = XSL;
            AskQuery.IncludeCustomForms = true;
            // Types with no case here, such as Customer, None or BinBuckets handled
            // elsewhere, leave xmlIn null. In live mode nothing is then posted and the error
            // path below is taken.
            switch (lclQueryType)
            {
                case gfrmQuery.eQueryType.StockCode:
                    sQueryType = "InvQuery";
                    AskQuery.IncludeBins = true;
                    AskQuery.IncludeLots = bInvLot;
                    // Without a selected warehouse the configured warehouse list is used.
                    if (String.IsNullOrEmpty(Warehouse))
                        xmlIn = AskQuery.STKQuery(sInfo, sInvWhses);
                    else
                    {
                        xmlIn = AskQuery.STKQuery(sInfo, Warehouse);
                    }
                    break;
                case gfrmQuery.eQueryType.Bin:
                    sQueryType = "BinQuery";
                    xmlIn = AskQuery.BinQuery(sInfo);
                    break;
                case gfrmQuery.eQueryType.SalesOrder:
                    sQueryType = "SoQuery";
                    xmlIn = AskQuery.SOQuery(sInfo);
                    break;
                case gfrmQuery.eQueryType.PurchaseOrder:
                    sQueryType = "PoQuery";
                    xmlIn = AskQuery.POQuery(sInfo);
                    break;
                case gfrmQuery.eQueryType.LotNumber:
                    sQueryType = "LotQuery";
                    AskQuery.IncludeCustomForms = bLotCFF;
                    xmlIn = AskQuery.LotQuery(sInfo);
                    break;
                case gfrmQuery.eQueryType.Job:
                    sQueryType = "JobQuery";
                    AskQuery.IncludeMaterialAllocations = bWipMA;
                    AskQuery.IncludeMaterialTransactions = bWipMT;
                    AskQuery.IncludeOperationAllocations = bWipOA;
                    AskQuery.IncludeOperationTransactions = bWipOT;
                    xmlIn = AskQuery.JobQuery(sInfo);
                    break;
                case gfrmQuery.eQueryType.Serial:
                    sQueryType = "SerialQuery";
                    // A value matching a stock code is passed in the second position with false;
                    // anything else is passed in the first position with true.
                    if (GlobalInfo.StockLookup.Lookup(sInfo))
                        xmlIn = AskQuery.SerialQuery(string.Empty, sInfo, false);
                    else
                        xmlIn = AskQuery.SerialQuery(sInfo, string.Empty, true);
                    break;
                case gfrmQuery.eQueryType.LPSummary:
                    sQueryType = "LPSummary";
                    xmlIn = AskQuery.LPQuery(sInfo, "Summary");
                    break;
                case gfrmQuery.eQueryType.LPDetail:
                    sQueryType = "LPDetail";
                    xmlIn = AskQuery.LPQuery(sInfo, "Plate");
                    break;
                case gfrmQuery.eQueryType.LPList:
                    sQueryType = "LPList";
                    xmlIn = AskQuery.LPQuery(sInfo, "List", "Plate");
                    break;
                case gfrmQuery.eQueryType.LPListBySO:
                    sQueryType = "LPListBySO";
                    xmlIn = AskQuery.LPQuery(sInfo, "List", "SalesOrder");
                    break;
                case gfrmQuery.eQueryType.LPStockCode:
                    sQueryType = "LPStockCode";
                    xmlIn = AskQuery.LPStockCodeQuery(sInfo);
                    break;
                case gfrmQuery.eQueryType.RecommendedBin:
                    sQueryType = "RecommendedBin";
                    xmlIn = AskQuery.RecommendedBinQuery(Warehouse, sInfo);
                    break;
                case gfrmQuery.eQueryType.FIFOBuckets:
                    sQueryType = "FIFOBuckets";
                    xmlIn = AskQuery.WhereReferenced(sInfo, "FIFOBuckets");
                    break;
                case gfrmQuery.eQueryType.DispatchNote:
                    sQueryType = "DispatchQuery";
                    xmlIn = AskQuery.DispatchQuery(sInfo);
                    break;
                case gfrmQuery.eQueryType.PalletCarton:
                    sQueryType = "PalletCartonQuery";
                    xmlIn = AskQuery.PalletCartonQuery(sInfo);
                    break;
                case gfrmQuery.eQueryType.Warehouse:
                    sQueryType = "InvQuery";
                    AskQuery.IncludeBins = true;
                    AskQuery.IncludeLots = true;
                    if (String.IsNullOrEmpty(Warehouse))
                        xmlIn = AskQuery.STKQuery(sInfo, sInvWhses);
                    else
                        xmlIn = AskQuery.STKQuery(sInfo, Warehouse);
                    break;
                case gfrmQuery.eQueryType.Shipment:
                    sQueryType = "Shipment";
                    xmlIn = AskQuery.ShipmentQuery(sInfo);
                    break;
                case gfrmQuery.eQueryType.Custom1:
                    sQueryType = "Custom";
                    xmlIn = SetCustomXML(0);
                    break;
                case gfrmQuery.eQueryType.Custom2:
                    sQueryType = "Custom";
                    xmlIn = SetCustomXML(1);
                    break;
                case gfrmQuery.eQueryType.Custom3:
                    sQueryType = "Custom";
                    xmlIn = SetCustomXML(2);
                    break;
                case gfrmQuery.eQueryType.Custom4:
                    sQueryType = "Custom";
                    xmlIn = SetCustomXML(3);
                    break;
                case gfrmQuery.eQueryType.Custom5:
                    sQueryType = "Custom";
                    xmlIn = SetCustomXML(4);
                    break;
                case gfrmQuery.eQueryType.Custom6:
                    sQueryType = "Custom";
                    xmlIn = SetCustomXML(5);
                    break;
            }

            // The Query tag carries the same name that prefixes the saved file, which is how
            // navigation later maps a page back to its query type.
            gclsXML xmlParm = new gclsXML("Parameters");
            xmlParm.AddTag("Query", sQueryType);
            xmlParm.AddTag("XSL", XSL);
            xmlParm.AddDeviceInfo();
            xmlParm.AddTag("SaveXML", "Y");
            xmlParm.Close();

            string sXMLOut = string.Empty;

            // Demo mode posts nothing: it shows a page named after the query type from the system
            // folder, such as "BinQuery.html", and sets a non-empty dummy output so the success
            // path runs without saving.
            if (GlobalInfo.gblDemo == GlobalInfo.Demo.Yes)
            {
                qFile = gmdlMain.SystemDir + sQueryType + ".html";
                sXMLOut = "<Dummy/>"; 
            }
            else if (xmlIn != null)
            {
                // The returned string is saved as an HTML page, so an empty result means the post
                // failed.
                sXMLOut = GlobalInfo.SYSPRO.Post("EDIQRY", xmlParm.XMLString, xmlIn.XMLString);
            }
                
            GlobalInfo.gblMessage.HideMessage();

            if (sXMLOut.Length > 0)
            {
                if (GlobalInfo.gblDemo != GlobalInfo.Demo.Yes)                
                    SaveHTML(sQueryType, sXMLOut.Replace("a href=\"#","a href=\"#"));
                
                ShowResults();
                // Clear runs after ShowResults so the entry box is empty and refocused for the
                // next search while the page loads.
                Clear();
            }
            else
            {
                // The previous page is hidden so an old result is not mistaken for this query's
                // answer.
                wbResults.Hide();
                DisplayError();
            }
            Buttons(true);
            inQuery = false;
        }
        #endregion

        #region Event handling

        /// <summary>
        /// Shared entry point for the Show button, Enter in the entry box, an activation with
        /// LookupCode and result-page links.
        /// </summary>
        internal void PostQuery()
        {
            NewPost();
        }

        private void btnPost_Click(object sender, System.EventArgs e)
        {
            PostQuery();
        }

        private void btnBack_Click(object sender, System.EventArgs e)
        {
            // History is checked first and any browser exception is ignored so a failed move
            // leaves the current page shown.
            try
            {
                if (wbResults.CanGoBack)
                    wbResults.GoBack();
            }
            catch
            {
            }

        }

        private void btnFwd_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (wbResults.CanGoForward)
                    wbResults.GoForward();
            }
            catch
            {

            }

        }

        private void btnReset_Click(object sender, System.EventArgs e)
        {
            ResetForm();
        }

        /// <summary>
        /// Resets the screen, forgets the warehouse and XSL, hides the control and raises Closed;
        /// Selected is left as it is.
        /// </summary>
        private void btnExit_Click(object sender, System.EventArgs e)
        {
            ResetForm();
            Warehouse = string.Empty;
            XSL = string.Empty;
            this.Hide();
            OnClosed();   
        }

        /// <summary>
        /// Deletes every .html file in the system folder, not only those from this control. In demo
        /// mode, where the result pages are read from that folder, nothing is deleted.
        /// Deletion errors are ignored.
        /// </summary>
        internal void ResetForm()
        {
            // Resets the prompt to the current query type and hides the last page before the saved
            // files are removed.
            this.Clear();
            this.wbResults.Hide();

            //@Aug-8 Delete temp html files
            if (GlobalInfo.gblDemo != GlobalInfo.Demo.Yes)
            try
            {
                // GetFileSystemEntries returns full paths; the name is taken and recombined with
                // the same folder before deletion.
                string[] filters = System.IO.Directory.GetFileSystemEntries(gmdlMain.SystemDir, "*.html");

                foreach (string fileName in filters)
                    System.IO.File.Delete(System.IO.Path.Combine(gmdlMain.SystemDir, System.IO.Path.GetFileName(fileName)));
            }
            catch { } //if any error occurs because of file locks or missing file ignore that silently
        }

		/// <summary>
		/// Runs once per activation. It installs this control's message display, clears Selected,
		/// and either runs the query for a preset LookupCode or switches AcceptResponse off; with a
		/// LookupCode, AcceptResponse keeps whatever the owner set. Focus is queued with
		/// BeginInvoke so it is applied after activation finishes.
		/// </summary>
		private void frm_Activated(object sender, System.EventArgs e)
		{
			if (bActive)
				return;

            GlobalInfo.gblMessage.Msg = msg;
		    bActive = true;
			Selected = string.Empty;

			if (LookupCode.Length > 0)
			{
				this.tbInfo.Text = LookupCode;
                LookupCode = string.Empty;
                PostQuery();
			}
			else
				AcceptResponse = false;

			CallSetFocus c = new CallSetFocus(SetFocus);
			BeginInvoke(c);
		}

		private void SetFocus()
		{
			tbInfo.Focus();
		}
		/// <summary>
		/// Allows the next activation to run again and detaches the signal image; ResizeAll assigns
		/// it back.
		/// </summary>
		private void frm_Deactivate(object sender, System.EventArgs e)
		{
			bActive = false;
			NetworkStatus.Image = null;
		}

        /// <summary>
        /// Makes sure setup has run, creating the buttons if the Load event was not seen, then
        /// forces the activation steps to run again.
        /// </summary>
        internal void VerifyLoad()
        {
            if (bBtnsCreated == false) frm_Load(null, null);

            bActive = false;        // The form may not always pass through frm_Deactivate, so force a fresh activation.
            frm_Activated(null, null); // so getting form out of Activations and Entering again..cleared other fields.
        }

		/// <summary>
		/// One-time setup run on the parent form's Load: message control, configuration flags,
		/// Enter handling, the focus chain, scaled fonts and the five buttons with their focus and
		/// click handlers.
		/// </summary>
		private void frm_Load(object sender, System.EventArgs e)
		{
			if (bBtnsCreated)
				return;

            bBtnsCreated = true;

            msg = new gcntlMsg();
            msg.Visible = false;
            this.Controls.Add(msg);
            msg.Setup();
            
            // Inventory
            bInvLot = GlobalInfo.Info.IsYes("QueryInvLot");
            // Warehouse list used by stock and warehouse queries when no Warehouse is set.
            sInvWhses = GlobalInfo.Info.FindInfoString("QueryInvWhses");

            // Lot
            bLotCFF = GlobalInfo.Info.IsYes("QueryLotCFF");

            // Wip
            bWipMA = GlobalInfo.Info.IsYes("QueryWipMatAlloc");
            bWipMT = GlobalInfo.Info.IsYes("QueryWipMatTrans");
            bWipOA = GlobalInfo.Info.IsYes("QueryWipOpAlloc");
            bWipOT = GlobalInfo.Info.IsYes("QueryWipOpTrans");

            
            // Only the entry box gets this handler, so Enter is handled only while typing there.
            this.tbInfo.KeyPress += new KeyPressEventHandler(HandleKeyPress);
           
            #region End Of chain

            // The entry box is the chain's only text field; the buttons are added to the chain as
            // they are created below.
            cChain = new ControlChain(ChainForm);
            cChain.AddTB((System.Windows.Forms.Control)tbInfo, eFieldType.Other);
            #endregion

            // Fonts are scaled by the display multiplier: an 8 point font with a multiplier of 1.5
            // becomes 12 points.
            this.lblInfo.Font = new System.Drawing.Font(this.lblInfo.Font.Name, Convert.ToSingle(this.lblInfo.Font.Size * (float)GlobalInfo.gblDisplayMultiplier), System.Drawing.FontStyle.Regular);
            this.tbInfo.Font = new System.Drawing.Font(this.tbInfo.Font.Name, Convert.ToSingle(this.tbInfo.Font.Size * (float)GlobalInfo.gblDisplayMultiplier), System.Drawing.FontStyle.Regular);

            btnPost = cChain.CreateBTN(PanelBtns, "btnPost", "Show");
            // Back and Fwd start disabled because the browser has no history yet.
            btnBack = cChain.CreateBTN(PanelBtns, "btnBack", "Back");  btnBack.Enabled = false;
            btnFwd = cChain.CreateBTN(PanelBtns, "btnFws", "Fwd"); btnFwd.Enabled = false;
            btnReset = cChain.CreateBTN(PanelBtns, "btnReset", "Reset");
            btnExit = cChain.CreateBTN(PanelBtns, "btnExit", "Exit");
            // The panel is sized to the button height so ResizeAll can place it at the bottom.
            PanelBtns.Height = btnExit.Height;
            // Taken before any ResizeAll call can shrink the buttons.
            OrgBtnWidth = btnPost.Width;

            // Every focusable control reports to the chain, so its current name reflects the
            // focused control.
            tbInfo.GotFocus += new System.EventHandler(HandleFocus);
            btnPost.GotFocus += new System.EventHandler(HandleFocus);
            btnReset.GotFocus += new System.EventHandler(HandleFocus);
            btnExit.GotFocus += new System.EventHandler(HandleFocus);
            btnBack.GotFocus += new System.EventHandler(HandleFocus);
            btnFwd.GotFocus += new EventHandler(HandleFocus);

            btnPost.Click += new System.EventHandler(btnPost_Click);
            btnReset.Click += new System.EventHandler(btnReset_Click);
            btnBack.Click += new System.EventHandler(btnBack_Click);
            btnFwd.Click += new System.EventHandler(btnFwd_Click);
            btnExit.Click += new System.EventHandler(btnExit_Click);
		}

		#region KeyPress Handling
		/// <summary>
		/// On Enter or newline in the entry box, either returns the text as Selected and raises
		/// Closed (AcceptResponse mode) or runs the query; if the chain's current item is not the
		/// entry box, focus moves to the next item instead. Other keys are left to the box.
		/// </summary>
		private void HandleKeyPress(object sender, KeyPressEventArgs e)
		{
			e.Handled = false;
			if (e.KeyChar == '\r' || e.KeyChar == '\n')
			{
				e.Handled = true;

				if (cChain.Name == "tbInfo")
				{
					if (AcceptResponse)
					{
						this.Selected = tbInfo.Text;
						OnClosed();
					}
					else
						PostQuery();
				}
				else
				{
					cChain.After().Focus();
				}
			}
		}

		/// <summary>
		/// Moves the chain's current item to whichever control just got focus.
		/// </summary>
		private void HandleFocus(object sender, System.EventArgs e)
		{
			cChain.Find(sender);
		}
		#endregion
		#region WebBrowser Events
		/// <summary>
		/// Runs after each page load, including Back and Fwd. It ends the waiting indicator,
		/// updates Back/Fwd, and restores the query type from the saved file name's prefix so the
		/// prompt matches the page shown: "SoQuery-&lt;timestamp&gt;.html" gives "SoQuery" and
		/// SalesOrder. Names without a "-", such as demo pages or "vbq.html", and unlisted prefixes
		/// leave the type unchanged.
		/// </summary>
		private void wbResults_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
		{
            Window.Waiting(false);
		    if (wbResults.Url == null) //@May -2013 null ref fix Added this
                gmdlUtility.WriteDebug("gfrmQuery.wbResults_Navigated", "URL is null");
            else
                gmdlUtility.WriteDebug("gfrmQuery.wbResults_Navigated", "URL: " + wbResults.Url.ToString());

			// Buttons are null until frm_Load, while the browser can navigate before that.
			if (btnBack != null)
				btnBack.Enabled = wbResults.CanGoBack;
			if (btnFwd != null)
				btnFwd.Enabled = wbResults.CanGoForward;

			string sType = string.Empty;
			if (wbResults.Url != null)
                sType = System.IO.Path.GetFileName(wbResults.Url.ToString());

            if (sType == null)
                gmdlUtility.WriteDebug("gfrmQuery.wbResults_Navigated", "sType is null");
            else
                gmdlUtility.WriteDebug("gfrmQuery.wbResults_Navigated", "stype: " + sType.ToString());

			if (!string.IsNullOrEmpty(sType) && sType.IndexOf("-") > -1)
			{
				sType = sType.Substring(0, sType.IndexOf("-"));
				switch (sType)
				{
					case "PoQuery":
						lclQueryType = gfrmQuery.eQueryType.PurchaseOrder;
                        break;
					case "SoQuery":
						lclQueryType = gfrmQuery.eQueryType.SalesOrder;
                        break;
				    case "DispatchQuery":
				        lclQueryType = gfrmQuery.eQueryType.DispatchNote;                           
					    break;
					case "InvQuery":
						lclQueryType = gfrmQuery.eQueryType.StockCode;
                        break;
					case "LotQuery":
						lclQueryType = gfrmQuery.eQueryType.LotNumber;
						break;
					case "SerialQuery":
						lclQueryType = gfrmQuery.eQueryType.Serial;
						break;
					case "JobQuery":
						lclQueryType = gfrmQuery.eQueryType.Job;
						break;
					case "BinQuery":
						lclQueryType = gfrmQuery.eQueryType.Bin;
						break;
					case "LPSummary":
						lclQueryType = gfrmQuery.eQueryType.LPSummary;
						break;
					case "LPDetail":
						lclQueryType = gfrmQuery.eQueryType.LPDetail;
						break;
					case "LPList":
						lclQueryType = gfrmQuery.eQueryType.LPList;
						break;
					case "LPListBySO":
						lclQueryType = gfrmQuery.eQueryType.LPListBySO;
						break;
					case "LPStockCode":
						lclQueryType = gfrmQuery.eQueryType.LPStockCode;
						break;
					case "RecommendedBin":
						lclQueryType = gfrmQuery.eQueryType.RecommendedBin;
						break;
					case "PalletCarton":
						lclQueryType = gfrmQuery.eQueryType.PalletCarton;
						break;
				}
			}
			// Refreshes the prompt for the possibly new type; this also empties the entry box.
			Clear();
		}

		/// <summary>
		/// Intercepts "#" links in result pages. A fragment "#so-1234" gives type "so" and search
		/// "1234"; "#stk" gives type "stk" and searches LastInfo again. Query types cancel the
		/// navigation and run a new query; "sel" returns a value and closes; "lbl" prints a label;
		/// "vbs" and "vbq" run a script and log off. Any other link navigates normally.
		/// </summary>
		private void wbResults_Navigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
		{
            gmdlUtility.WriteDebug("gfrmQuery.wbResults_Navigating", "URL: " + e.Url.ToString());
			string sFrag = gmdlUtility.FindUriFragment(e.Url);
			gmdlUtility.WriteDebug("gfrmQuery.wbResults_Navigating", "Fragment: " + sFrag);
			// Links without a fragment navigate as usual.
			if (sFrag.Length < 1)
				return;

			if(!sFrag.StartsWith("#"))
				return;

			string QueryType = null;
			string sSearch = null;

			int pos = sFrag.IndexOf("-");
			if (pos == -1)
			{
				// The "#" is dropped and the type lower-cased, so "#SO-1" and "#so-1" match the
				// same case.
				QueryType = sFrag.Substring(1).ToLower();
				sSearch = LastInfo;
			}
			else
			{
				// The length pos - 1 skips the leading "#": for "#so-1234" pos is 3, giving "so".
				QueryType = sFrag.Substring(1, (pos-1)).ToLower();
				// The search part keeps its case and escaping; only %20 is turned into spaces,
				// when it is put in the entry box.
				sSearch = sFrag.Substring(pos+1);
			}

            // The link's destination is collected here and only applied to lclQueryType when a query is to be run.
            gfrmQuery.eQueryType newQueryType = gfrmQuery.eQueryType.None;

            switch (QueryType)
            {
                case "bin":
                    newQueryType = gfrmQuery.eQueryType.Bin;
                    break;
                case "job":
                    newQueryType = gfrmQuery.eQueryType.Job;
                    break;
                case "lot":
                    newQueryType = gfrmQuery.eQueryType.LotNumber;
                    break;
                case "lpd":
                    newQueryType = gfrmQuery.eQueryType.LPDetail;
                    break;
                case "lps":
                    newQueryType = gfrmQuery.eQueryType.LPSummary;
                    break;
                case "lpstk":
                    newQueryType = gfrmQuery.eQueryType.LPStockCode;
                    break;
                case "po":
                    newQueryType = gfrmQuery.eQueryType.PurchaseOrder;
                    break;
                case "ser":
                    newQueryType = gfrmQuery.eQueryType.Serial;
                    break;
                case "so":
                    newQueryType = gfrmQuery.eQueryType.SalesOrder;
                    break;
                case "dn":
                    newQueryType = gfrmQuery.eQueryType.DispatchNote;
                    break;
                case "stk":
                    newQueryType = gfrmQuery.eQueryType.StockCode;
                    break;
                case "wh":
                    newQueryType = gfrmQuery.eQueryType.Warehouse;
                    break;
                case "sel":
                    Selected = sSearch;
                    e.Cancel = true;
                    OnClosed();
                    break;
                case "lbl":
                    PrintLabel(sSearch);
                    e.Cancel = true;
                    break;
                case "vbs":
                    PerformVBS(sSearch);
                    GlobalInfo.SYSPRO.Logoff();
                    e.Cancel = true;
                    break;
                // On success the script's XML output is saved as "vbq.html" and shown. No query
                // is rerun afterwards.
                case "vbq":
                    if (PerformVBS(sSearch))
                    {
                        qFile = gmdlSave.SaveToFile(Post.XMLOut, "vbq", "html");
                        ShowResults();
                    }
                    GlobalInfo.SYSPRO.Logoff();
                    e.Cancel = true;
                    break;
                case "pc":
                    newQueryType = gfrmQuery.eQueryType.PalletCarton;
                    break;
                default: break;
            }

			if (newQueryType != gfrmQuery.eQueryType.None)
			    {
                    // The type is changed only here, for links that run a query, so "sel", "lbl"
                    // and script links leave the current type alone.
                    lclQueryType = newQueryType;
                    tbInfo.Text = sSearch.Replace("%20", " ");

                    e.Cancel = true; // NewPost did the navigation.
                    PostQuery();

			    }
		}

		/// <summary>
		/// Runs a custom script from "name/arg/message", split on "/" with argument and message
		/// URL-unescaped: "X/a%20b/Wait" runs X with argument "a b" and message "Wait", and a
		/// missing message defaults to "Performing VBScript". Returns true only when the script ran
		/// and reported no error message.
		/// </summary>
		private bool PerformVBS(string VBSInfo)
		{
			if (VBSInfo.Length == 0)
			{
				Window.mBoxError("Invalid VBScript request");
				return false;
			}
			string[] parms = VBSInfo.Split(new char[] {'/'});

			string arg = string.Empty;
			string msg = "Performing VBScript";
			if (parms.Length > 1)
				arg = System.Uri.UnescapeDataString(parms[1]);
			if (parms.Length > 2)
				msg = System.Uri.UnescapeDataString(parms[2]);
			if (Post.PerformCustom(parms[0], arg, msg))
			{
				if (Post.ErrorMessage.Length > 0)
				{
					Window.mBox(Post.ErrorMessage);
					return false;
				}
			}
			else
			{
				Window.mBoxPostError();
				return false;
			}

			return true;
		}

		/// <summary>
		/// Fills the label post from "key=value" pairs separated by "/", after unescaping the whole
		/// string: "lp=P1/type=X" sets Plate to P1 and LabelType to X. Keys are case-insensitive,
		/// unknown keys are ignored, and a value is cut at the next "/" or "=". Post is cleared
		/// first so no field from an earlier label carries over.
		/// </summary>
		private void PrintLabel(string LabelInfo)
		{
			Post.Clear();

			string sHTML = System.Uri.UnescapeDataString(LabelInfo);
			string[] parms = sHTML.Split(new char[] {'/'});
			string[] parm = null;
			for (int I = 0; I <= parms.GetUpperBound(0); I++)
			{
				parm = parms[I].Split(new char[] {'='});
				switch (parm[0].ToLower())
				{
					case "lp":
						Post.Plate = parm[1];
						break;
					case "so":
						Post.SO = parm[1];
						break;
					case "po":
						Post.PO = parm[1];
						break;
					case "job":
						Post.Job = parm[1];
						break;
					case "type":
						Post.LabelType = parm[1];
						break;
					case "code":
						Post.LabelCode = parm[1];
						break;
					case "ct":
						Post.Container = parm[1];
						break;
                    case "pc":
                        Post.PalletCarton = parm[1];
                        break;
				}
			}
			Post.PerformEDISCL();
		}

		/// <summary>
		/// Raises Closed only when the owner subscribed; called on Exit, on a "sel" link and on
		/// Enter in AcceptResponse mode.
		/// </summary>
		private void OnClosed()
		{
			if (Closed != null)
				Closed(this, new System.EventArgs());
		}
		#endregion
		#endregion
	}
}
