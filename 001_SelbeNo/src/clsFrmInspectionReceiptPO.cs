/*
 * Drives a purchase-order receipt screen. The operator enters a PO, an optional warehouse, a stock
 * code and a quantity, plus optional bin, serial, lot, expiry, delivery note, label, reference and
 * note fields, and these are validated and posted as a PO receipt. Load reads per-program settings
 * that decide which boxes exist, and whether each box is null or present steers Clear and
 * CheckPost. Entering a stock code can trigger a purchase-order query that finds the matching line
 * and caches its warehouse, outstanding quantity, UOM, job, operation, price and GL code for
 * CheckPost and PerformPost. After a receipt, PerformPost can also issue a subcontract labour
 * operation to the line's job.
 */
using System.Diagnostics;
using System.IO;
using System.Xml;
using System;
using SelbeNo.myControls;
using System.Windows.Forms;
using SelbeNo.My;

namespace SelbeNo
{
	class clsFrmInspectionReceiptPO: DirectForm
	{
		
		private AskQueryClass AskQuery = new AskQueryClass();
		
		private bool bClosedPOLines;
		private string sLotsOption;
		private string sBinsOption;
		private string sBinsDefault;
		private string sWhseFlag;
		private gclsCFF CFF;
		private string sAutoSerial;
		private bool bLabels;
		private bool bRealTime;
		private bool bSerialize;
		private bool bDispQty;
		private bool bDispUOM;
		
		private string sUOM;
		private string sPO;
		private string sLineStk = string.Empty;
		private string sLineWH = string.Empty;
		private string sLineUOM = string.Empty;
		/// <summary>
		/// Outstanding quantity of the matched PO line, set by CheckStockInPO; it is used for the
		/// overage check, the quantity hint, and deciding whether the subcontract operation is
		/// marked complete.
		/// </summary>
		private decimal dLineQty;
		private decimal dPrice;
		private string sNonStockedWhse;
		private string sJob = string.Empty;
		private string sOperation = string.Empty;
		private string sDesc = string.Empty;
		private string sJobGLCode = string.Empty;
		private string sGLCode = string.Empty;
		
		/// <summary>
		/// True when every stock code entry must look up the PO line: for quantity or UOM display,
		/// for auto labour, or for a restricted overage rule.
		/// </summary>
		private bool bNeedLookup;
		private gclsInfo.eOverage OverageFlag;
		private decimal OveragePct;
		private enum eAutoJobPost
		{
			No = 0,
			Yes = 1,
			POPricing = 2
		}
		private eAutoJobPost AutoJobPost;
		private string sAutoJobPost = string.Empty;
		private string sEmployee = string.Empty;
		private bool bInspection;
		private bool bGRNDisplay;
		
		internal override void Clear()
		{
			Clear(true);
		}
		
		internal override void Clear(bool ClearAll)
		{
			Post.Clear();
			
			sLineUOM = string.Empty;
			dLineQty = 0;
			
			be.Clear();
			
			ClearTB(tbQuantity, "1", cChain.CommonParameters.DefaultQty == gclsInfo.eDefaultQty.One);
			
			// With the Single bin option, the bin survives a partial clear. The bin box is
			// re-enabled here only when there is no warehouse box.
			if (sBinsOption != "Single" | ClearAll) {
				if ((tbBin != null)) {
					tbBin.Clear();
					if ((tbWarehouse == null)) {
						tbBin.Enabled = true;
						Window.SetFieldBkgrd(tbBin);
					}
				}
			}
			
			if ((tbSerial != null)) {
				tbSerial.Clear();
				tbSerial.Enabled = true;
				Window.SetFieldBkgrd(tbSerial);
			}
			
			if ((tbLot != null)) {
				tbLot.Clear();
				tbLot.Enabled = true;
				Window.SetFieldBkgrd(tbLot);
			}
			
			ClearNoteAndReference(ClearAll);
			
			if ((CFF != null)) {
				CFF.Clear();
			}
			if ((tbLabelCode != null)) {
				tbLabelCode.Clear();
			}
			if ((tbLabelQty != null)) {
				tbLabelQty.Clear();
				tbLabelQty.Text = "1";
			}
			if ((tbLotExpiry != null)) {
				tbLotExpiry.Clear();
			}
			if ((tbDeliveryNote != null)) {
				tbDeliveryNote.Clear();
			}
			
			// A full clear also empties the PO and warehouse and sends focus to the PO. A partial
			// clear keeps the PO and sends focus to the stock code for the next line.
			if (ClearAll) {
				tbPO.Clear();
				if ((tbWarehouse != null)) {
					tbWarehouse.Clear();
					if ((tbBin != null)) {
						tbBin.Enabled = true;
						Window.SetFieldBkgrd(tbBin);
					}
				}
				cChain.ToFocus = tbPO;
			} else {
				cChain.ToFocus = be;
			}
			cChain.ForceFocus();
		}
		
		private myTextbox tbWH;
		/// <summary>
		/// Swapping the box moves the LostFocus handler, so only the current warehouse box toggles
		/// stock-code checking.
		/// </summary>
		private myTextbox tbWarehouse {
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return tbWH; }
			[System.Diagnostics.DebuggerNonUserCode()]
			set {
				if (tbWH != null) {
					tbWH.LostFocus -= tbWH_LostFocus;
				}
				tbWH = value;
				if (tbWH != null) {
					tbWH.LostFocus += tbWH_LostFocus;
				}
			}
		}
		
		private myTextbox tbLotExpiry;
		private myTextbox tbDeliveryNote;
		
		/// <summary>
		/// Rebuilds Post from scratch, checking fields in screen order. The first failing check
		/// returns false and leaves Post partly filled.
		/// </summary>
		private bool CheckPost()
		{
			
			Post.Clear();
			
			if (!gmdlChecks.CheckPO(tbPO)) {
				return false;
			}
			
			// With no warehouse box, the warehouse comes from the PO line last matched by
			// CheckStockInPO. The value "**" marks a non-stocked receipt.
			if (tbWarehouse == null) {
				Post.Warehouse = sLineWH;
			} else if (tbWarehouse.Text == "**") {
				Post.Warehouse = "**";
			} else if (!gmdlChecks.CheckWH(tbWarehouse)) {
				return false;
			}
			
			// Non-stocked lines skip stock validation: the typed code is posted as it stands, and
			// the configured NonStockedWhse becomes the destination.
			if (Post.Warehouse == "**") {
				Post.StockCode = be.Text;
				Post.DestinationWarehouse = sNonStockedWhse;
			} else {
				if (!gmdlChecks.CheckStk(be)) {
					return false;
				}
				Post.Inspection = GlobalInfo.StockLookup.Inspection == gclsStockCodes.eInspection.Yes;
			}
			
			if (Post.Warehouse != "**") {
				if (!gmdlChecks.CheckStk(be)) {
					return false;
				}
				Post.Inspection = GlobalInfo.StockLookup.Inspection == gclsStockCodes.eInspection.Yes;
			}
			
			if (!gmdlChecks.CheckQty(tbQuantity)) {
				return false;
			}
			
			// Compares the posted quantity with the line's outstanding quantity under the
			// configured overage rule and percentage.
			if (!gmdlChecks.CheckOverage(OverageFlag, OveragePct, dLineQty, Post.Quantity)) {
				return false;
			}
			
			if (tbBin != null) {
				if (!gmdlChecks.CheckBin(tbBin)) {
					return false;
				}
			}
			
			// The Default bin option has no bin box, so the configured default bin is posted.
			if (sBinsOption == "Default") {
				Post.Bin = sBinsDefault;
			}
			
			if (tbLot != null) {
				if (!gmdlChecks.CheckLot(tbLot)) {
					return false;
				}
			}
			
			// The UsePO lot option posts the PO number as the lot.
			if (sLotsOption == "UsePO") {
				Post.Lot = Post.PO;
			}
			
			if (tbLotExpiry != null) {
				// CheckDate works on a local copy passed by ref. The result is written back to
				// Post.LotExpiry whether or not the check passes.
				string date = Post.LotExpiry;
				if (!gmdlChecks.CheckDate(tbLotExpiry, ref date)) {
					Post.LotExpiry = date;
					return false;
				} else {
					Post.LotExpiry = date;
				}
			}
			
			if (tbDeliveryNote != null) {
				Post.AddExtraXMLIn("DeliveryNote", tbDeliveryNote.Text);
			}
			
			
			// A serial box means serials are typed by hand. Without one, the AutoSerial setting is
			// applied only to stock codes that carry serials, and it covers the whole posted
			// quantity.
			if ((tbSerial != null)) {
				if (tbSerial.Text.Length > 0) {
					Post.AddSerial(tbSerial.Text, Post.Quantity);
				}
			} else if (sAutoSerial.Length > 0 && GlobalInfo.StockLookup.Serials != gclsStockCodes.eSerials.None) {
				Post.AutoSerial = true;
				Post.AddSerial(sAutoSerial, Post.Quantity);
			}
			
			if (!gmdlChecks.CheckRef(bf)) {
				return false;
			}
			
			if (!gmdlChecks.CheckNote(tbNote)) {
				return false;
			}
			
			Post.CFFClass = CFF;
			
			// The UOM is the matched line's order UOM. It is empty if no lookup has run since the
			// last Clear.
			Post.UOM = sLineUOM;
			
			if (bLabels) {
				Post.Labels = bLabels;
				if (tbLabelCode != null) {
					Post.LabelCode = tbLabelCode.Text;
				}
				if (tbLabelQty != null) {
					// The label quantity must be a whole number.
					int labelCount;
					if (!gmdlChecks.CheckInteger(tbLabelQty, true, out labelCount)) {
						return false;
					}
					Post.LabelCount = labelCount;
				}
			}
			
			return true;
		}

		/// <summary>
		/// Validates the entry and stores it with SavePOReceipt without posting, then does a
		/// partial clear so another line can be entered.
		/// </summary>
		private bool PerformSave()
		{
			if (!CheckPost())
			{
				return false;
			}
			Post.SavePOReceipt();
			Clear(false);
			return true;
		}
		
		public override bool PerformPost()
		{
			bool PerformPost = false;
			string sGRN;
			
			// While saved entries exist, the screen is saved as one more entry only if a stock
			// code or quantity was typed; an empty screen just posts what is saved. With nothing
			// saved, the screen itself must pass CheckPost.
			if (Post.SaveActive())
			{
				if (be.TextLength > 0 || tbQuantity.TextLength > 0)
				{
					if (!PerformSave())
					{
						return PerformPost;
					}
				}
			}
			else if (!CheckPost())
			{
				return PerformPost;
			}
			
			Post.RealTimeGL = bRealTime;
			Post.LedgerCode = sGLCode;
			
			// The job GL code replaces the line's GL code only for non-stocked lines that have
			// both a job and a subcontract operation.
			if (CheckJobPost() && !string.IsNullOrEmpty(sJobGLCode))
			{
				Post.LedgerCode = sJobGLCode;
			}
			
			if (!PostVerify())
			{
				return false;
			}
			// A script response of EndPost ends the post: the screen is partly cleared and the
			// post counts as done.
			if (ScriptResponse == Post.ScriptActionResponse.EndPost) {
				Clear(false);
				return true;
			}
			if (bInspection) {
				Post.Inspection = true;
			}
			
			Post.AddReturn("Grn");
			
			Post.PerformPOReceipt();
			
			// When the receipt reports error 250089, it is sent once more with Inspection forced
			// on.
			if (Post.ErrorExists(250089)) {
				Post.Inspection = true;
				Post.PerformPOReceipt();
			}
			
			cChain.LastVisible = true;
			
			tbPO.Focus();
			// If only warnings came back and the operator accepts them, the receipt is resent with
			// warnings ignored. Declining returns false before ClearSave, so saved entries stay.
			if (Post.WarningsOnly) {
				if (Post.CheckWarnings()) {
					Post.ForceIgnoreWarnings = true;
					Post.PerformPOReceipt();
				} else {
					return PerformPost;
				}
			}
			
			// Error 250073 leads to a prompt only when closed-line prompting is configured and the
			// PO still has a matching line. Answering Yes resends the receipt with warnings
			// ignored.
			if (Post.ErrorExists(250073) && bClosedPOLines && CheckStockInPO()) {
				if (MessageBoxF.Show("Post to closed PO line?", "PO Posting", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes) {
					Post.ForceIgnoreWarnings = true;
					Post.PerformPOReceipt();
				}
			}
			
			sGRN = Post.GetReturnValue("Grn");
			
			if (!Post.PostError)
			{
				if (AutoJobPost != eAutoJobPost.No)
				{
					PerformAutoLabor();
				}
			}
			
			// Success means mBoxPostError returned false; only then is the GRN shown and the
			// screen partly cleared.
			if (!Window.mBoxPostError())
			{
				PerformPost = true;
				AfterPost();
				if (bGRNDisplay & !string.IsNullOrEmpty(sGRN))
				{
					Window.mBox("GRN Assigned : " + sGRN);
				}
				Clear(false);
			}
			
			// Saved entries are dropped here whether the post succeeded or not; the early returns
			// above skip this.
			Post.ClearSave();
			return PerformPost;
		}
		
		/// <summary>
		/// True only for a non-stocked ("**") line with both a job and a subcontract operation. For
		/// example, a job with an empty operation gives false.
		/// </summary>
		private bool CheckJobPost()
		{
			if (sJob.Length == 0 || sOperation.Length == 0 || Post.Warehouse != "**")
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Has Post build a labour issue document, rewrites it into a PostLabour document for the
		/// configured employee, sets the completion flag and value, then posts it. Returns true
		/// when the line has no job operation to issue.
		/// </summary>
		private bool PerformAutoLabor()
		{
			if (!CheckJobPost())
			{
				return true;
			}
			GlobalInfo.gblMessage.ShowMessage("Issuing subcontract operation to job...");
			string sResult = string.Empty;
			Post.Job = sJob;
			Post.Operation = sOperation;
			Post.IssueSubContractLabor = true;
			Post.Employee = sEmployee;
			Post.BuildLaborIssue(ref sResult);
			GlobalInfo.gblMessage.HideMessage();
			if (Window.mBoxPostError())
			{
				return false;
			}
			// Renames the IssueDetails markers to PostLabour and adds an LEmployee element before
			// each closing Item tag.
			sResult = sResult.Replace("IssueDetails", "PostLabour");
			sResult = sResult.Replace("</Item>", "<LEmployee>" + sEmployee + "</LEmployee></Item>");
			XmlDocument doc = new XmlDocument();
			try
			{
				doc.Load(new StringReader(sResult));
			}
			catch
			{

            }
			
			// A partial receipt leaves the operation open: receiving 4 of 10 outstanding sets
			// OperCompleted to N.
			if (Post.Quantity < dLineQty)
			{
				XmlNodeList nodes = doc.GetElementsByTagName("OperCompleted");
				nodes.Item(0).InnerText = "N";
			}
			
			// PO pricing values the subcontract at price times received quantity; 12.5 × 4 gives
			// "50". The "#.##" format drops trailing zeros and turns zero into an empty string.
			if (AutoJobPost == eAutoJobPost.POPricing)
			{
				XmlNodeList nodes = doc.GetElementsByTagName("SubcontractValue");
				XmlNode node = nodes.Item(0);
				node.InnerText = ((dPrice * Post.Quantity).ToString("#.##"));
			}
			sResult = doc.InnerXml;
			doc = null;
			GlobalInfo.gblMessage.ShowMessage();
			Post.PerformLaborIssue(sResult);
			GlobalInfo.gblMessage.HideMessage();
			if (Window.mBoxPostError())
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Queries the PO and scans its Merchandise lines for the first one whose stock code
		/// matches Post.StockCode and, if Post.Warehouse is set, whose warehouse matches. The line
		/// number goes into Post.Line, and the line's details stay in the cached fields. Returns
		/// whether a line matched.
		/// </summary>
		private bool CheckStockInPO()
		{

			GlobalInfo.gblMessage.ShowMessage("Checking purchase order");
			
			string Results = GlobalInfo.SYSPRO.Query("PORQRY", AskQuery.POQuery(Post.PO).XMLString);
			if (Window.mBoxCommError("Querying Purchase Order", false))
			{
				return false;
			}
			int line=0;
			
			// Cached line values are reset before the scan. The scan then writes each line's
			// values in turn, so when nothing matches they hold the last line read.
			sPO = Post.PO;
			sLineStk = string.Empty;
			sLineWH = string.Empty;
			dLineQty = 0;
			sLineUOM = string.Empty;
			sJob = string.Empty;
			sOperation = string.Empty;
			bInspection = false;
			sGLCode = string.Empty;
			
			XmlDocument xdoc = new XmlDocument();
			try
			{
				xdoc.Load(new StringReader(Results));
			}
			catch { }
			XmlNodeList nodelist = xdoc.GetElementsByTagName("PurchaseOrderLine");
			
			foreach (XmlNode poNode in nodelist)
			{
				if (poNode.ChildNodes.Item(0).Name == "Merchandise")
				{
					foreach (XmlNode node in poNode.ChildNodes.Item(0).ChildNodes)
					{
						switch (node.Name) {
                            // A line can match only if its Line element comes before its stock
                            // code and warehouse elements, because those reset line to 0 on a
                            // mismatch.
                            case "Line":
                                line = Convert.ToInt32(node.InnerText);
                                break;
                            case "MStockCode":
                                sLineStk = node.InnerText;
                                if (node.InnerText != Post.StockCode)
                                {
                                    line = 0;
                                }
                                break;
                            case "MStockDes":
                                sDesc = node.InnerText;
                                break;
                            case "MWarehouse":
                                sLineWH = node.InnerText;
                                // An empty Post.Warehouse, which Stock_Event sets when there is no
                                // warehouse box, matches any line warehouse.
                                if (Post.Warehouse.Length > 0 && node.InnerText != Post.Warehouse)
                                {
                                    line = 0;
                                }
                                break;
                            case "MOutstandingQty":
                                dLineQty = Convert.ToDecimal(node.InnerText);
                                break;
                            case "MOrderUom":
                                sLineUOM = node.InnerText;
                                break;
                            case "MStockingUom":
                                sUOM = node.InnerText;
                                break;
                            case "MJob":
                                sJob = node.InnerText;
                                break;
                            case "MSubcontractOp":
                                sOperation = node.InnerText;
                                break;
                            case "ReceiptIntoFlag":
                                bInspection = (node.InnerText == "I");
                                break;
                            case "MPrice": // Get price for auto labor pricing
                                dPrice = Convert.ToDecimal(node.InnerText);
                                break;
                            case "MGlCode":
                                sGLCode = node.InnerText;
                                break;
						}
					}
					if (line > 0)
					{
						break;
					}
				}
			}
			
			Post.Line = line;
			
			if (line > 0)
			{
				be.Description.Text = sDesc;
				// Without a warehouse box, the line's warehouse is adopted and its bins are
				// checked. Serial, lot and ECC settings come from the line's stock code unless the
				// line is non-stocked.
				if (tbWarehouse == null)
				{
					Post.Warehouse = sLineWH;
					if ((tbBin != null))
					{
						cChain.CheckBinsByWhse(sLineWH, tbBin);
					}
					if (sLineWH != "**")
					{
						cChain.SetSerialLotECC(GlobalInfo.StockLookup.Lookup(sLineStk));
					}
				}
				// Serial and lot boxes are disabled for non-stocked lines; Clear re-enables them.
				if (sLineWH == "**")
				{
					if ((tbSerial != null))
					{
						tbSerial.Enabled = false;
						Window.SetFieldBkgrd(tbSerial);
					}
					if ((tbLot != null))
					{
						tbLot.Enabled = false;
						Window.SetFieldBkgrd(tbLot);
					}
				}
			}
			
			GlobalInfo.gblMessage.HideMessage();
			
			return line > 0;
		}
		
		/// <summary>
		/// Reads this program's settings, then creates boxes in screen order. Each optional box
		/// stays null when its setting is off, and those nulls decide behaviour in Clear, CheckPost
		/// and Stock_Event.
		/// </summary>
		private void frm_Load(object sender, EventArgs e)
		{
			
			if (!StartLoad())
			{
				return;
			}
			
			bClosedPOLines = GlobalInfo.Info.FindInfoString("ClosedPOLines", string.Empty, EProgram) == "Prompt";
			sLotsOption = GlobalInfo.Info.FindInfoString("RecLots", string.Empty, EProgram);
			if (sLotsOption.Length == 0)
			{
				// With no RecLots setting, lots are typed in a lot box.
				sLotsOption = "Ask";
			}
			sBinsOption = GlobalInfo.Info.FindInfoString("RecBins", string.Empty, EProgram);
			if (sBinsOption == "Default")
			{
				sBinsDefault = GlobalInfo.Info.FindInfoString("RecBinsDefault", string.Empty, EProgram);
			}
			else
			{
				sBinsDefault = string.Empty;
			}
			sWhseFlag = GlobalInfo.Info.FindInfoString("WhseFlag", string.Empty, EProgram);
			sJobGLCode = GlobalInfo.Info.FindInfoString("JobGL", string.Empty, EProgram);
			sAutoSerial = GlobalInfo.Info.FindInfoString("AutoSerial", string.Empty, EProgram);
			bRealTime = GlobalInfo.Info.IsYes("RealTimeInv");
			bSerialize = GlobalInfo.Info.IsYes("AllowSerialize", EProgram);
			bDispUOM = GlobalInfo.Info.IsYes("UOMDisplay", EProgram);
			bDispQty = GlobalInfo.Info.IsYes("DisplayQtys", EProgram);
			
			string gsLaborPosting = GlobalInfo.Info.FindInfoString("LaborPosting", "", EProgram);
			switch (gsLaborPosting.ToLower()) {
                case "yes":
                    AutoJobPost = eAutoJobPost.Yes;
                    break;
                case "popricing":
                    AutoJobPost = eAutoJobPost.POPricing;
                    break;
                default:
                    AutoJobPost = eAutoJobPost.No;
                    break;
			}
			sEmployee = GlobalInfo.Info.FindInfoString("LaborEmployee", string.Empty, EProgram);
			
			bGRNDisplay = GlobalInfo.Info.IsYes("GrnDisplay", EProgram);
			sNonStockedWhse = GlobalInfo.Info.FindInfoString("NonStockedWhse", string.Empty, EProgram);
			
			bNeedLookup = (bDispQty || bDispUOM || AutoJobPost != eAutoJobPost.No);
			OverageFlag = (gclsInfo.eOverage) GlobalInfo.Info.FindInfoInteger("Overage", string.Empty, EProgram, 0);
			// The overage check needs the line's outstanding quantity, which only the lookup sets.
			if (OverageFlag != gclsInfo.eOverage.eOverageAllowed) { bNeedLookup = true; }
			OveragePct = GlobalInfo.Info.FindInfoInteger("OveragePct", string.Empty, EProgram, 0);

			tbPO = cChain.CreateTB(eFieldType.PO);
			cChain.AddLastButton((Panel)tbPO.Parent);
			
			// Any WhseFlag other than Auto gives a warehouse box. With Auto, stock-code checking
			// stays on only when auto labour is off.
			if (sWhseFlag != "Auto")
			{
				tbWarehouse = cChain.CreateTB(eFieldType.Warehouse);
			}
			else
			{
				cChain.CheckStockCode = AutoJobPost == eAutoJobPost.No;
			}
			
			be = cChain.CreateStockCode();
			// The chain shows stock errors itself only when no PO lookup follows each stock entry.
			cChain.DisplayStockError = !bNeedLookup;
			
			tbQuantity = cChain.CreateQty();
			be.Qty = tbQuantity;
			
			if (sBinsOption != "Default")
			{
				tbBin = cChain.CreateTB(eFieldType.Bin);
			}
			if (sAutoSerial.Length == 0)
			{
				tbSerial = cChain.CreateTB(eFieldType.Serial);
				cChain.CheckSerialOverride = false;
			}
			if (sLotsOption == "Ask")
			{
				tbLot = cChain.CreateTB(eFieldType.Lot);
			}
			
			if (GlobalInfo.Info.IsYes("LotExpiry", string.Empty, EProgram))
			{
				tbLotExpiry = cChain.CreateTB(eFieldType.Other, "LotExpiry", "Lot Expiry");
			}
			if (GlobalInfo.Info.IsYes("DeliveryNote", string.Empty, EProgram))
			{
				tbDeliveryNote = cChain.CreateTB(eFieldType.Other, "DeliveryNote", "Delivery Note");
			}
			CFF = new gclsCFF();
			CFF.Setup(cChain);
			
			// "Yes" posts labels with no code box, "Operator" also adds a label code box, and any
			// other value leaves labels off.
			switch (GlobalInfo.Info.FindInfoString("Labels", string.Empty, EProgram)) {
                case "Yes":
                    bLabels = true;
                    break;
                case "Operator":
                    bLabels = true;
                    tbLabelCode = cChain.CreateTB(eFieldType.Other, "LabelCode", "Label");
                    break;
			}
			if (bLabels && GlobalInfo.Info.IsValue("Ask", "LabelQty", string.Empty, EProgram))
			{
				tbLabelQty = cChain.CreateTB(eFieldType.Other, "LabelQty", "Label Qty");
			}
			
			bf = cChain.CreateTB(eFieldType.Reference);
			tbNote = cChain.CreateTB(eFieldType.Notation);
			
			Controls.Add(cChain.AddButtons(true));
			
			if (bSerialize)
			{
				AddActions();
			}
			
			gmdlMenus.AddQueries(this);
			gmdlMenus.AddModules(this);
			gmdlMenus.AddHelp(this);
			
			gmdlMenus.AddContextMenu(this);
			
			imgSignal = NetworkStatus.CreateImage();
			Controls.Add(imgSignal);
			
			bMaximized = Window.Restore(this);
			
			cChain.Save += cChain_Save;
			cChain.StockEvent += Stock_Event;
			
			Activated += frm_Activated;
			// Subscribes the Activated handler and also runs it once immediately.
			frm_Activated(sender, e);
		}

		private void AddActions()
		{
			MenuItem actMenu = gmdlMenus.AddTransaltedToMenu(this, "Actions");
			if (actMenu == null)
			{
				return;
			}
			MenuItem mItem = null;

            mItem = new MenuItem();
            mItem.Text = GlobalInfo.Translation.Translate(R.gcSerialize);
            actMenu.MenuItems.Add(mItem);
            mItem.Click += MenuActionsSerialize;
        }
		
		/// <summary>
		/// Marks the current stock code for manual serials through an INVSST update. If the result
		/// is empty, the error string is shown and nothing else changes; otherwise the cached
		/// StockLookup is set to Manual, so later checks see it as serialized.
		/// </summary>
		private void MenuActionsSerialize(object sender, EventArgs e)
		{
			if (!gmdlChecks.CheckStk(be))
			{
				return;
			}
			if (GlobalInfo.StockLookup.Serials != gclsStockCodes.eSerials.None)
			{
				Window.mBox("Stock code is serialized");
				return;
			}
			GlobalInfo.gblMessage.ShowMessage("Serializing Stock Code");
			gclsXML XMLDet = new gclsXML("SetupInvMaster", false);
			XMLDet.AddLevel("Item");
			XMLDet.AddLevel("Key");
			XMLDet.AddTag("StockCode", be.Text);
			XMLDet.EndLevel();
			XMLDet.AddTag("SerialMethod", "M");
			XMLDet.Close();
			System.Text.StringBuilder sb = new System.Text.StringBuilder("<SetupInvMaster>");
			sb.Append("<Parameters>");
			sb.Append("<ApplyProductClassDefault>BA</ApplyProductClassDefault>");
			sb.Append("<IgnoreWarnings>N</IgnoreWarnings>");
			sb.Append("<ApplyIfEntireDocumentValid>Y</ApplyIfEntireDocumentValid>");
			sb.Append("<ValidateOnly>N</ValidateOnly>");
			sb.Append("<ValidateAgainstConfiguration>Y</ValidateAgainstConfiguration>");
			sb.Append("</Parameters>");
			sb.Append("</SetupInvMaster>");
			string Results = GlobalInfo.SYSPRO.Update("INVSST", sb.ToString(), XMLDet.XMLString);
			GlobalInfo.gblMessage.HideMessage();
			
			if (Results.Length == 0)
			{
				MessageBox.Show(GlobalInfo.SYSPRO.ErrorString);
				return;
			}
			
			GlobalInfo.StockLookup.Serials = gclsStockCodes.eSerials.Manual;
		}
		
		
		/// <summary>
		/// Acts only when this form is current; the buttons are disabled while the save runs.
		/// </summary>
		private void cChain_Save()
		{
			if (gmdlMain.CurrentForm == Name)
			{
				cChain.DisableButtons();
				PerformSave();
				cChain.EnableButtons();
			}
		}
		
		private void Stock_Event(bool Valid)
		{
			if (gmdlMain.CurrentForm != Name)
			{
				return;
			}
			
			// A "**" warehouse always forces the PO lookup, since the stock code cannot be
			// validated against stock; so does no warehouse field, as the line gives the warehouse.
			bool bDoPOCheck = bNeedLookup;
			if (tbWarehouse == null || tbWarehouse.Text == "**")
			{
				bDoPOCheck = true;
			}
			
			if (bDoPOCheck)
			{
				if (bDispQty)
				{
					tbQuantity.Extra = string.Empty;
				}
				
				if (!gmdlChecks.CheckPO(tbPO))
				return;
				
				// Post's warehouse and stock code are reset, so the lookup matches on this entry
				// alone.
				Post.Warehouse = string.Empty;
				Post.StockCode = string.Empty;
				if ((tbWarehouse != null))
				{
					if (tbWarehouse.Text == "**")
					{
						Post.Warehouse = "**";
						Post.StockCode = be.Text;
					}
					else
					{
						if (!gmdlChecks.CheckWH(tbWarehouse))
							return;
						if (!gmdlChecks.CheckStk(be))
							return;
					}
				}
				else
				{
					Post.StockCode = be.Text;
				}
				
				if (!CheckStockInPO())
				{
					// The not-found message appears only when no query error string is set.
					if (string.IsNullOrEmpty(GlobalInfo.SYSPRO.ErrorString))
					{
						MessageBox.Show("Stock code not found on purchase order", "PO Inspection Receiving", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					}
					be.Focus();
					return;
				}
				
				if (bDispQty) {
					// For example, 12.5 outstanding in EA shows "12.5 EA".
					tbQuantity.Extra = dLineQty.ToString("#0.### ") + sLineUOM;
				}
				if (bDispUOM) {
					tbQuantity.UOM = sLineUOM;
					tbQuantity.UOMDisplay = true;
				}
			}
		}
		
		private void tbWH_LostFocus(object sender, System.EventArgs e)
		{
			// Stock-code checking is off while the warehouse is "**" and on otherwise.
			cChain.CheckStockCode = tbWarehouse.Text != "**";
		}

		public clsFrmInspectionReceiptPO(): base(gclsInfo.eProgram.eInspectionReceiptPO)
		{
			this.Load += frm_Load;
			Start("PoInspectionReceiving", "PO Inspection Receiving");
		}
	}
}
