/*
 * A cycle counting entry form. frm_Load reads the program settings and builds the field chain;
 * which fields exist, and in what order, depends on the RetainStock, RetainBin and AssumeWhse
 * settings and on the configured first scan. PerformPost checks each field in turn and fills the
 * shared Post object. It then runs the cycle count post, reposts with warnings ignored when
 * CheckWarnings reports they were accepted, prints a label and clears for the next count. When
 * current quantities are displayed, leaving the stock code field looks up stock in the warehouse.
 * It caches the last warehouse and stock pair, and Clear resets that cache.
 */
using System;

namespace SelbeNo
{
	internal class clsFrmDirectCycleCounting: DirectForm
	{

		/// <summary>
		/// Used only by tbStock_LostFocus to fetch the quantity of a stock code in a warehouse.
		/// </summary>
		AskQueryClass AskQuery = new AskQueryClass();
		bool showCurrent;
		bool bLabel;
		bool bLabelLocal;

		bool bRetainStk;

		bool bRetainBin;

		myControls.StockTextBox withEventsField_tbStock;
		/// <summary>
		/// Setting this property moves the LostFocus handler from the old text box to the new one,
		/// so only the current stock code box triggers the current-quantity lookup.
		/// </summary>
		myControls.StockTextBox tbStockCode
		{
			get { return withEventsField_tbStock; }
			set
			{
				if (withEventsField_tbStock != null)
				{
					withEventsField_tbStock.LostFocus -= tbStock_LostFocus;
				}
				withEventsField_tbStock = value;
				if (withEventsField_tbStock != null)
				{
					withEventsField_tbStock.LostFocus += tbStock_LostFocus;
				}
			}
		}
		myControls.myTextbox tbCycleCount;
		bool bAssumeWhse;

		bool bNegatives;
		bool bCreateBins;
		bool bCreateLots;
		bool bCreateSerials;
		bool bAddStock;
		eReplaceOptions ReplaceOptions;

		// v10 Added
		myControls.myTextbox tbCurrentQty;
		myControls.myTextbox tbTicket;
		System.Windows.Forms.CheckBox cbReplace;
		System.Windows.Forms.Panel pnlReplace;
		internal override void Clear()
		{
			Clear(true);
		}

		/// <summary>
		/// ClearAll is false after a successful post. The cycle count then survives, and stock code
		/// and bin are kept when their Retain settings are Yes, so the next item can be counted
		/// under the same count.
		/// </summary>
		internal override void Clear(bool ClearAll)
		{

			Post.Clear();
			if (ClearAll)
				tbCycleCount.Clear();
			if (!bRetainStk || ClearAll)
				tbStockCode.Clear();
			if (!bRetainBin || ClearAll)
				tbBin.Clear();
			if (showCurrent)
			{
				// v6.0
				tbCurrentQty.Text = string.Empty;
				// Emptying the cache makes the next focus loss query again, even for the same
				// stock code and warehouse.
				tbStock_LostFocus_lastWhse = string.Empty;
				tbStock_LostFocus_lastStk = string.Empty;
			}
			tbQuantity.Clear();
			// v6.6 
			tbSerial.Clear();
			tbLot.Clear();
			if(tbTicket != null)
				tbTicket.Clear();
			tbSerial.Enabled = true;
			tbLot.Enabled = true;
			// The box is reset only under Allowed; under AllowedAndSet it keeps whatever state it
			// had.
			if(cbReplace != null && ReplaceOptions == eReplaceOptions.Allowed)
				cbReplace.Checked = false;

			ClearNoteAndReference(ClearAll);
			if (bd != null)
			{
				if (ClearAll)
					bd.Clear();
				// The warehouse is also cleared after a post whenever a first-scan field is
				// configured.
				if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eNot)
					bd.Clear();
			}

			cChain.FirstFocus(true);
			cChain.ForceFocus();

		}

		public override bool PerformPost()
		{

			// Post is cleared before the create flags are set, so values from an earlier post
			// cannot leak in; the first failing check ends the post with false.
			Post.Clear();
			Post.CreateBins = bCreateBins;
			Post.CreateLots = bCreateLots;
			Post.CreateSerials = bCreateSerials;
			if(tbCycleCount.Empty)
			{
				Window.mBoxError("Cycle Count required!");
				return false;
			}
			Post.CycleCount = tbCycleCount.Trimmed;
			if (!gmdlChecks.CheckWH(bd))
			{
				return false;
			}
			if (!gmdlChecks.CheckStk(tbStockCode))
			{
				return false;
			}
			if (!gmdlChecks.CheckQty(tbQuantity, Post.Physical))
			{
				// 7.01
				return false;
			}
			// Negatives is read with IsNotNo, so negative counts are accepted unless the setting
			// is explicitly No.
			if (Post.Quantity < 0 && !bNegatives)
			{
				Window.mBoxError("Negative quantities are not allowed!");
				return false;
			}
			// A zero count is rejected when replace is not allowed, and otherwise only passes with
			// the Replace box ticked: under Allowed, quantity 0 with the box unticked gives the
			// same zero-quantity error.
			if (Post.Quantity == 0)
			{
				// v10.2
				if (ReplaceOptions == eReplaceOptions.NotAllowed)
				{
					Window.mBoxError("Zero quantity is not allowed!");
					return false;
				}
				else if (!cbReplace.Checked)
				{
					// Allowed = not mandatory
					Window.mBoxError("Zero quantity is not allowed!");
					return false;
				}
			}
			if (!gmdlChecks.CheckBin(tbBin))
			{
				return false;
			}
			if (!gmdlChecks.CheckSerial(tbSerial))
			{
				return false;
			}
			if (!gmdlChecks.CheckLot(tbLot))
			{
				return false;
			}
			if (!gmdlChecks.CheckRef(bf))
			{
				return false;
			}
			if (tbTicket != null)
			{
				if (!gmdlChecks.CheckTicket(tbTicket))
				{
					return false;
				}
			}
			// Without a warehouse field, the warehouse comes from the global warehouse to use, and
			// the post stops if that is empty.
			if (bAssumeWhse)
			{
				// v8.0 Warehouse to use is a new global
				if (string.IsNullOrEmpty(GlobalInfo.StockLookup.WarehouseToUse))
				{
					Window.mBoxError("Warehouse to use unknown!");
					return false;
				}
				Post.Warehouse = GlobalInfo.StockLookup.WarehouseToUse;
			}
			if (cbReplace != null)
				Post.PostDetail.CaptureReplace = cbReplace.Checked;
			if (!PostVerify())
				// 8.1
				return false;
			// A script may end the post after verification; the form then clears as after a post
			// and reports success without posting.
			if(ScriptResponse == Post.ScriptActionResponse.EndPost)
			{
				// Ended by a script
				Clear(false);
				return true;
			}

			Post.PerformCycleCounting();
			// True means the warnings were declined, so the form stays filled for the user to
			// respond.
			if (CheckWarnings())
			{
				// Rerun with override
				// Exit to wait for response
				return false;
			}
			if (Window.mBoxPostError())
			{
				cChain.FirstFocus(true);
				cChain.ForceFocus();
			}
			else
			{
				PrintLabel();
				AfterPost();
				Clear(false);
			}
			cChain.LastVisible = true;
			// Returns false even after a successful post, because the form has already cleared
			// itself above.
			return false;
		}

		/// <summary>
		/// Only acts when the post produced warnings alone. If Post.CheckWarnings is true, it
		/// reposts with ForceIgnoreWarnings and returns false, so PerformPost goes on to check the
		/// repost's errors. If it is false, it returns true to hold the form.
		/// </summary>
		private bool CheckWarnings()
		{
			if (Post.WarningsOnly)
			{
				if (Post.CheckWarnings())
				{
					Post.ForceIgnoreWarnings = true;
					Post.PerformCycleCounting();
					return false;
				}
				else
				{
					return true;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Label printing either builds a local CycleCounting label or sends a STOCK TAKE label
		/// post carrying the ticket as an extra; remote errors are shown through mBoxPostError.
		/// </summary>
		void PrintLabel()
		{
			if (!bLabel)
				return;
			GlobalInfo.gblMessage.ShowMessage("Printing label");
			if (bLabelLocal)
			{
				mdlPrinting.GenerateLabel("CycleCounting");
			}
			else
			{
				Post.LabelType = "STOCK TAKE";
				// CheckQty runs again on the quantity field before the label post is made.
				gmdlChecks.CheckQty(tbQuantity);
				Post.AddExtra("Ticket", Post.Ticket);
				Post.PerformEDISCL();
				Window.mBoxPostError();
			}
			GlobalInfo.gblMessage.HideMessage();
		}

		private void frm_Load(object sender, EventArgs e)
		{
			if (!StartLoad())
				return;
			showCurrent = GlobalInfo.Info.FindInfoString("CurrentQty", string.Empty, EProgram) == "Display";
			bLabel = GlobalInfo.Info.IsYes("Labels", string.Empty, gclsInfo.eProgram.eCycleCounting);
			bLabelLocal = GlobalInfo.Info.IsYes("LocalLabels", string.Empty, gclsInfo.eProgram.eCycleCounting);
			bRetainStk = GlobalInfo.Info.IsYes("RetainStock", string.Empty, EProgram);
			bRetainBin = GlobalInfo.Info.IsYes("RetainBin", string.Empty, EProgram);
			bAssumeWhse = GlobalInfo.Info.IsYes("AssumeWhse", string.Empty, EProgram);
			bNegatives = GlobalInfo.Info.IsNotNo("Negatives", string.Empty, EProgram);
			bCreateBins = GlobalInfo.Info.IsYes("CreateBins", "", EProgram);
			bCreateLots = GlobalInfo.Info.IsYes("CreateLots", "", EProgram);
			bCreateSerials = GlobalInfo.Info.IsYes("CreateSerials", "", EProgram);
			bAddStock = GlobalInfo.Info.IsYes("AddStockCodes", "", EProgram);
			// Any Replace value other than Allow or Set leaves ReplaceOptions at its default,
			// NotAllowed.
			string Option = GlobalInfo.Info.FindInfoString("Replace", string.Empty, EProgram);
			switch (Option)
			{
				case "Allow":
					// v10
					ReplaceOptions = eReplaceOptions.Allowed;
					break;
				case "Set": // v11.5
					ReplaceOptions = eReplaceOptions.AllowedAndSet;
					break;
			}
			// The first-scan field is created before every other field. The later Serial and Lot
			// creation skips the matching kind, so each of them is created exactly once.
			switch (GlobalInfo.Info.FirstScan)
			{
				case gclsInfo.eFirstScan.eSerial:
					tbSerial = cChain.CreateTB(eFieldType.Serial);
					break;
				case gclsInfo.eFirstScan.eBin:
					// v6.6
					break;
				case gclsInfo.eFirstScan.eLot:
					tbLot = cChain.CreateTB(eFieldType.Lot);
					break;
			}
			tbCycleCount = cChain.CreateTB(eFieldType.Other, "CycleCount", "Cycle Count");
			// Creation order is the scan order. For example, with RetainStock Yes, RetainBin No
			// and AssumeWhse No the order is cycle count, stock, warehouse, quantity, bin.
			if (bRetainStk)
			{
				tbStockCode = cChain.CreateStockCode();
			}
			if (bRetainBin)
			{
				tbBin = cChain.CreateTB(eFieldType.Bin);
			}
			if (!bAssumeWhse)
			{
				bd = cChain.CreateTB(eFieldType.Warehouse);
				cChain.AddLastButton((System.Windows.Forms.Panel)bd.Parent);
			}
			if (!bRetainStk)
			{
				tbStockCode = cChain.CreateStockCode();
			}
			// With no warehouse field, the last-button panel goes to the bin when the bin is
			// retained, otherwise to the stock code.
			if (bAssumeWhse)
			{
				if (bRetainBin)
				{
					cChain.AddLastButton((System.Windows.Forms.Panel)tbBin.Parent);
				}
				else
				{
					cChain.AddLastButton((System.Windows.Forms.Panel)tbStockCode.Parent);
				}
			}
			if (showCurrent)
			{
				tbCurrentQty = cChain.CreateTB(eFieldType.Other, "CurrentQty", "Current Qty:", 100);
				tbCurrentQty.Enabled = false;
			}
			tbQuantity = cChain.CreateQty();
			// Links the quantity field to the stock code field.
			tbStockCode.Qty = tbQuantity;
			if (!bRetainBin)
			{
				tbBin = cChain.CreateTB(eFieldType.Bin);
			}
			if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eSerial)
			{
				tbSerial = cChain.CreateTB(eFieldType.Serial);
			}
			if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eLot)
			{
				tbLot = cChain.CreateTB(eFieldType.Lot);
			}
			bf = cChain.CreateTB(eFieldType.Reference);
			// v10
			if (ReplaceOptions != eReplaceOptions.NotAllowed)
			{
				pnlReplace = cChain.CreatePanel("pnlReplace");
				cbReplace = cChain.CreateCB(pnlReplace, "cbReplace", "Replace?");
			}
			Controls.Add(cChain.AddButtons());
			gmdlMenus.AddQueries(this);
			gmdlMenus.AddModules(this);
			gmdlMenus.AddHelp(this);
			gmdlMenus.AddContextMenu(this);
			imgSignal = NetworkStatus.CreateImage();
			Controls.Add(imgSignal);
			bMaximized = Window.Restore(this);
			Activated += frm_Activated;
			// Activated is subscribed for later activations and also run once directly here.
			frm_Activated(sender, e);
		}

		// V6.0
		string tbStock_LostFocus_lastWhse = string.Empty;
		string tbStock_LostFocus_lastStk = string.Empty;
		/// <summary>
		/// The warehouse is the warehouse field's text, or the global warehouse to use when that
		/// field does not exist. A pair equal to the cached one skips the query. The cache holds
		/// trimmed values but is compared with untrimmed text, so " W1" against a cached "W1"
		/// queries again.
		/// </summary>
		private void tbStock_LostFocus(object sender, EventArgs e)
		{
			if (!showCurrent)
			{
				return;
			}
			string whse = bd != null ? bd.Text : (GlobalInfo.StockLookup.WarehouseToUse ?? string.Empty);
			if (tbStock_LostFocus_lastWhse == whse && tbStock_LostFocus_lastStk == tbStockCode.Text)
			{
				// v6.1
				return;
			}
			// The warehouse comes from the warehouse field, or from the warehouse to use when that
			// field is not shown.
			if (whse.Trim().Length == 0 || tbStockCode.Text.Trim().Length == 0)
			{
				return;
			}
			tbStock_LostFocus_lastWhse = whse.Trim();
			tbStock_LostFocus_lastStk = tbStockCode.Text.Trim();
			tbCurrentQty.Text = GlobalInfo.StockLookup.QuantityToString(AskQuery.StockInWhse(tbStock_LostFocus_lastStk, tbStock_LostFocus_lastWhse));
		}

		public clsFrmDirectCycleCounting(): base(gclsInfo.eProgram.eCycleCounting)
		{
			Load += frm_Load;
			Start("CycleCounting", "Cycle Counting");
		}

		/// <summary>
		/// NotAllowed is the default (zero) value, so an unset Replace setting means no Replace
		/// box.
		/// </summary>
		private enum eReplaceOptions
		{
			NotAllowed,
			Allowed,
			AllowedAndSet
		}
	}

}
