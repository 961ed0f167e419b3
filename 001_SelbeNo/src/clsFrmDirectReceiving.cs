/*
 * Receives stock against purchase order lines. frm_Load reads the receiving settings and builds
 * only the input fields those settings call for. When a stock code is entered, Stock_Event calls
 * CheckStockInPO to find the matching PO line and keep its warehouse, outstanding quantity, UOM,
 * job, price and sales order in fields. CheckPost and PerformPost later read those fields to check
 * and post the receipt. After a post, the code can issue a subcontract operation to a job, create
 * a carton license plate and print its label. Clear(false) then keeps the PO and warehouse for the
 * next item.
 */
using SelbeNo.myControls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
namespace SelbeNo
{
	class clsFrmDirectReceiving : DirectForm
	{
		/// <summary>
		/// Builds the PO query in CheckStockInPO and the next-bin query in RecommendedBin;
		/// CheckStockInPO sets its IncludeSalesOrders flag before each PO query.
		/// </summary>
		AskQueryClass AskQuery;
		gclsLP LP;
		
		/// <summary>
		/// True only when the ClosedPOLines setting is "Prompt"; only then does PerformPost ask
		/// about posting to a closed line after error 250073.
		/// </summary>
		bool bClosedPOLines;
		
		/// <summary>
		/// These three fields stay null unless frm_Load creates them from the settings, so code
		/// that reads them checks for null first.
		/// </summary>
		myTextbox tbLotExpiry;
		myTextbox tbDeliveryNote;
		myTextbox tbGRN;
		/// <summary>
		/// Receiving options read in frm_Load; the lot and serial options become "Ask" when the
		/// setting is empty, and sBinsDefault is only filled when sBinsOption is "Default".
		/// </summary>
		string sLotsOption;
		string sLotsExpiryOption;
		string sSerialsOption;
		string sBinsOption;
		string sBinsDefault;
		string sWhseFlag;
		gclsCFF CFF;
		/// <summary>
		/// When this is not empty, no serial field is created, and CheckPost adds this value as the
		/// serial for serialized stock.
		/// </summary>
		string sAutoSerial;
		
		bool bLabels;
		bool bRealTime;
		bool bSerialize;
		bool bDispQty = false;
		bool bDispUOM;
		string sUOM;
		string sPO;
		/// <summary>
		/// The sLine* fields and dLineQty hold the PO line last looked up; CheckStockInPO resets
		/// them before each query.
		/// </summary>
		string sLineStk = string.Empty;
		string sLineWH = string.Empty;
		string sLineUOM = string.Empty;
		/// <summary>
		/// Outstanding quantity on the PO line, used by the overage check and by PerformAutoLabor
		/// to leave the operation open on a partial receipt.
		/// </summary>
		decimal dLineQty;
		decimal dPrice;
		/// <summary>
		/// Destination warehouse for lines received with warehouse "**".
		/// </summary>
		string sNonStockedWhse;
		string sJob = string.Empty;
		string sOperation = string.Empty;
		string sDesc = string.Empty;
		
		/// <summary>
		/// Replaces sGLCode as the ledger code when CheckJobPost is true and this is not empty.
		/// </summary>
		string sJobGLCode = string.Empty;
		string sGLCode = string.Empty;
		
		string sSalesOrder = string.Empty;
		string sSalesOrderLine = string.Empty;
		List<string> BinList;
		private myTextbox withEventsField_tbWH;
		/// <summary>
		/// The setter moves the LostFocus handler to each new control, so only the current
		/// warehouse box is wired. The box stays null when WhseFlag is "Auto", and the warehouse
		/// then comes from the PO line.
		/// </summary>
		private myTextbox tbWarehouse {
			get { return withEventsField_tbWH; }
			set {
				if (withEventsField_tbWH != null) {
					withEventsField_tbWH.LostFocus -= tbWH_LostFocus;
				}
				withEventsField_tbWH = value;
				if (withEventsField_tbWH != null) {
					withEventsField_tbWH.LostFocus += tbWH_LostFocus;
				}
			}
		}
		
		/// <summary>
		/// When false and a real warehouse has been typed, Stock_Event skips the PO query.
		/// </summary>
		bool bNeedLookup;
		
		/// <summary>
		/// The overage rule and percentage come from the Receiving settings; CheckPost compares
		/// them against dLineQty and the posted quantity.
		/// </summary>
		gclsInfo.eOverage OverageFlag;
		decimal OveragePct;
		
		/// <summary>
		/// Maps the LaborPosting setting, compared in lower case: "yes" and "popricing" are
		/// recognised, and any other value means No.
		/// </summary>
		enum eAutoJobPost
		{
			No,
			Yes,
			POPricing,
		}
		
		eAutoJobPost AutoJobPost;
		string sAutoJobPost = string.Empty;
		string sEmployee = string.Empty;
		
		/// <summary>
		/// Set from the PO line's ReceiptIntoFlag being "I"; PerformPost then forces inspection.
		/// </summary>
		bool bInspection;
		bool bGRNDisplay;
		bool bSODisplay;
		bool bMergeLPDetail;
		
		/// <summary>
		/// sCartonPlate holds the plate created by CreateCartonLP for AddStockToPlate and
		/// CartonLPLabel to use. A sCartonFlag of "None" turns the carton step off.
		/// </summary>
		string sCartonPlate = string.Empty;
		string sCartonFlag = string.Empty;
		string sCartonContainer = string.Empty;
		
		#region "Functions"
		internal override void Clear()
		{
			Clear(true);
		}
		
		/// <summary>
		/// With ClearAll, the PO and warehouse are also cleared and focus goes to the PO. Without
		/// it, the header is kept and focus goes to the stock code for the next item.
		/// </summary>
		internal override void Clear(bool ClearAll)
		{
			Post.Clear();
			
			
			sLineUOM = string.Empty;
			dLineQty = 0;
			
			be.Clear();
			// The quantity box is cleared, with "1" passed along with whether the DefaultQty
			// setting is One.
			ClearTB(tbQuantity, "1",  cChain.CommonParameters.DefaultQty == gclsInfo.eDefaultQty.One);
			// With the "Single" bin option, the bin is kept between items and only a full clear
			// empties it.
			if ((sBinsOption != "Single" || ClearAll) && tbBin != null) {
				tbBin.Clear();
				if (tbWarehouse == null) {
					
					tbBin.Enabled = true;
					Window.SetFieldBkgrd(tbBin);
					
				}
			}
			if (tbSerial != null) {
				
				tbSerial.Clear();
				tbSerial.Enabled = true;
				Window.SetFieldBkgrd(tbSerial);
				
			}
			if (tbLot != null) {
				
				tbLot.Clear();
				tbLot.Enabled = true;
				Window.SetFieldBkgrd(tbLot);
				
			}
			ClearNoteAndReference(ClearAll);
			if ((CFF != null)) {
				CFF.Clear();
			}
			ClearTB(tbLabelCode);
			if (tbLabelQty != null) {
				
				tbLabelQty.Clear();
				tbLabelQty.Text = "1";
				
			}
			ClearTB(tbLotExpiry);
			ClearTB(tbDeliveryNote);
			ClearTB(tbGRN);
			if (tbNote != null) {
				
				// Resets the caption, which Stock_Event changes to "Narration:" for inspection
				// lines.
				tbNote.Caption = "Notation:";
				
			}
			if (ClearAll) {
				tbPO.Clear();
				if (tbWarehouse != null) {
					
					tbWarehouse.Clear();
					if (tbBin != null) {
						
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
		
		
		/// <summary>
		/// Checks each field in turn and fills Post, returning false at the first check that fails.
		/// Post.Clear runs first, so a failed attempt leaves no earlier values behind.
		/// </summary>
		bool CheckPost()
		{
			Post.Clear();
			
			if (!gmdlChecks.CheckPO(tbPO)) {
				return false;
			}
			// With no warehouse box, the PO line's warehouse is used. "**" marks a non-stocked
			// line, whose stock code is taken as typed without a stock check.
			if (tbWarehouse == null) {
				Post.Warehouse = sLineWH;
			} else if (tbWarehouse.Text == "**") {
				Post.Warehouse = "**";
			} else if (!gmdlChecks.CheckWH(tbWarehouse)) {
				return false;
			}
			if (Post.Warehouse == "**") {
				Post.StockCode = be.Text;
				Post.DestinationWarehouse = sNonStockedWhse;
			} else {
				
				if (!gmdlChecks.CheckStk(be)) {
					return false;
				}
				Post.Inspection = GlobalInfo.StockLookup.Inspection == gclsStockCodes.eInspection.Yes;
			}
			if (!gmdlChecks.CheckQty(tbQuantity)) {
				return false;
			}
			// The received quantity is checked against the outstanding quantity from the last PO
			// lookup, using the overage rule.
			if (!gmdlChecks.CheckOverage(OverageFlag, OveragePct, dLineQty, Post.Quantity)) {
				return false;
			}
			if (tbBin != null && !gmdlChecks.CheckBin(tbBin)) {
				return false;
			}
			// The "Default" bin option overrides any bin with the configured default.
			if (sBinsOption == "Default") {
				Post.Bin = sBinsDefault;
			}
			
			if (tbLot != null && !gmdlChecks.CheckLot(tbLot)) {
				return false;
			}
			// With "UsePO", the lot or serial is set to the PO number.
			if (sLotsOption == "UsePO") {
				Post.Lot = Post.PO;
			}
			if (sSerialsOption == "UsePO") {
				Post.Serial = Post.PO;
			}
			if (tbLotExpiry != null) {
				// With "Require", an empty expiry stops the post; with other non-"No" options, an
				// empty expiry goes on to the date check.
				if (sLotsExpiryOption == "Require" && tbLotExpiry.Empty) {
					Window.mBoxError("Lot expiry date is required");
					return false;
				}
				// The date goes in by ref, and whatever comes back is stored in Post, even when
				// the check fails.
				string date = Post.LotExpiry;
				if (!gmdlChecks.CheckDate(tbLotExpiry, ref date)) {
					Post.LotExpiry = date;
					return false;
				}
				Post.LotExpiry = date;
			}
			if (tbDeliveryNote != null) {
				Post.AddExtraXMLIn("DeliveryNote", tbDeliveryNote.Text);
			}
			if (tbGRN != null) {
				Post.AddExtraXMLIn("GRNNumber", tbGRN.Text);
			}
			
			// A typed serial takes the whole posted quantity. Without a serial box, the auto
			// serial is used only when the stock code is serialized.
			if (tbSerial != null) {
				if (tbSerial.Text.Length > 0) {
					Post.AddSerial(tbSerial.Text, Post.Quantity);
				}
			}
			else if (sAutoSerial.Length > 0 && GlobalInfo.StockLookup.Serials != gclsStockCodes.eSerials.None) {
				Post.AutoSerial = true;
				Post.AddSerial(sAutoSerial, Post.Quantity);
			}
			
			if (!gmdlChecks.CheckGRN(tbGRN)) {
				return false;
			}
			
			if (!CheckLPFields()) {
				return false;
			}
			if (!gmdlChecks.CheckRef(bf)) {
				return false;
			}
			if (!gmdlChecks.CheckNote(tbNote)) {
				return false;
			}
			
			Post.CFFClass = CFF;
			
			Post.UOM = sLineUOM;
			
			if (bLabels) {
				
				Post.Labels = bLabels;
				if (tbLabelCode != null) {
					Post.LabelCode = tbLabelCode.Text;
				}
				if (tbLabelQty != null) {
					// The label quantity must be a whole number.
					int labelCount;
					// true is passed to CheckInteger, and the parsed count only reaches Post when
					// the check passes.
					if (!gmdlChecks.CheckInteger(tbLabelQty, true, out labelCount)) {
						return false;
					}
					Post.LabelCount = labelCount;
				}
			}
			
			
			return true;
		}
		/// <summary>
		/// Saves one checked line into Post's pending receipt without posting it, then keeps the
		/// header for the next line.
		/// </summary>
		bool PerformSave()
		{
			if (!CheckPost()) {
				return false;
			}
			
			Post.SavePOReceipt();
			Clear(false);
			return true;
		}
		/// <summary>
		/// When lines are already saved, the entry on screen is saved too, but only if a stock code
		/// or quantity was typed, so an empty entry posts just the saved lines. Otherwise the
		/// single entry is checked directly.
		/// </summary>
		public override bool PerformPost()
		{
			if (Post.SaveActive()) {
				if ((be.Text.Length > 0 || tbQuantity.TextLength > 0)) {
					if (!PerformSave()) {
						return false;
					}
				}
			} else {
				if (!CheckPost()) {
					return false;
				}
			}
			
			
			Post.RealTimeGL = bRealTime;
			Post.LedgerCode = sGLCode;
			// Job postings use the job GL code when one is configured; other postings use the PO
			// line's GL code.
			if (CheckJobPost() && sJobGLCode.Length > 0) {
				Post.LedgerCode = sJobGLCode;
			}
			
			
			if (!PostVerify()) {
				return false;
			}
			
			// A script response of EndPost ends here: the form is cleared and the receipt is not
			// performed.
			if (ScriptResponse == Post.ScriptActionResponse.EndPost) {
				Clear(false);
				return true;
			}
			
			
			if (bInspection) {
				Post.Inspection = true;
			}
			
			// The GRN is requested as a return value before posting, so it can be read after the
			// retries below.
			Post.AddReturn("Grn");
			Post.PerformPOReceipt();
			
			// When error 250089 is reported, the receipt is tried once more with inspection set.
			if (Post.ErrorExists(250089)) {
				Post.Inspection = true;
				Post.PerformPOReceipt();
			}
			
			cChain.LastVisible = true;
			tbPO.Focus();
			
			// For warnings only, the receipt is posted again with warnings ignored if
			// CheckWarnings returns true. Otherwise false is returned and the entry stays on
			// screen.
			if (Post.WarningsOnly) {
				if (Post.CheckWarnings()) {
					Post.ForceIgnoreWarnings = true;
					Post.PerformPOReceipt();
				} else {
					return false;
				}
			}
			
			// A closed line error leads to a prompt only when prompting is on and the PO line is
			// found again by a fresh query.
			if (Post.ErrorExists(250073) && bClosedPOLines && CheckStockInPO()) {
				if (MessageBox.Show("Post to closed PO line?", "PO Posting", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes) {
					Post.ForceIgnoreWarnings = true;
					Post.PerformPOReceipt();
				}
			}
			
			
			string sGRN = Post.GetReturnValue("Grn");
			// Labor is issued only after a receipt with no error.
			if (!Post.PostError && AutoJobPost != eAutoJobPost.No) {
				PerformAutoLabor();
			}
			
			if (Window.mBoxPostError()) {
				return false;
			}
			
			// Runs after the receipt error check, so plates are only created for a receipt that
			// went through.
			CheckLPCartonLabel();
			
			if (bGRNDisplay && !string.IsNullOrEmpty(sGRN)) {
				Window.mBox("GRN Assigned : " + sGRN);
			}
			
			if (bSODisplay && sSalesOrder.Length > 0) {
				Window.mBox("Part is for sales order : " + gmdlChecks.DisplaySO(sSalesOrder));
			}
			
			AfterPost();
			Clear(false);
			// Pending saved lines are cleared only after a full post, so a failed post keeps them.
			Post.ClearSave();
			
			return true;
		}
		/// <summary>
		/// Labor posting applies only to "**" lines that have both a job and a subcontract
		/// operation.
		/// </summary>
		bool CheckJobPost()
		{
			if (sJob.Length == 0 || sOperation.Length == 0 || Post.Warehouse != "**") {
				return false;
			}
			
			return true;
		}
		/// <summary>
		/// Returns true when there is nothing to issue. It builds the labor issue XML, rewrites it
		/// as a PostLabour request, adjusts completion and value, then posts it.
		/// </summary>
		bool PerformAutoLabor()
		{
			if (!CheckJobPost()) {
				return true;
			}
			
			GlobalInfo.gblMessage.ShowMessage("Issuing subcontract operation to job...");
			
			string sXML = string.Empty;
			
			Post.Job = sJob;
			Post.Operation = sOperation;
			Post.IssueSubContractLabor = true;
			Post.Employee = sEmployee;
			Post.BuildLaborIssue(ref sXML);
			
			
			GlobalInfo.gblMessage.HideMessage();
			
			if (Window.mBoxPostError()) {
				return false;
			}
			
			sXML = sXML.Replace("IssueDetails", "PostLabour");
			// Replace affects every "</Item>", so each Item gets the employee tag.
			sXML = sXML.Replace("</Item>", "<LEmployee>"+sEmployee+"</LEmployee></Item>");
			
			XmlDocument xDoc = new XmlDocument();
			try {
				xDoc.Load(new StringReader(sXML));
			} catch (Exception ex) {
				Window.mBoxError("PerformAutoLabor: " + ex.Message);
				return false;
			}
			
			XmlNodeList nlXml;
			
			// A partial receipt leaves the operation open; for example, receiving 4 against 10
			// outstanding sets OperCompleted to "N".
			if (Post.Quantity < dLineQty) {
				nlXml = xDoc.GetElementsByTagName("OperCompleted");
				nlXml[0].InnerText = "N";
			}
			
			// With POPricing, the subcontract value is the line price times the quantity received;
			// for example, 2.50 times 3 is 7.50, written as "7.5" by the "#.##" format.
			if (AutoJobPost == eAutoJobPost.POPricing) {
				nlXml = xDoc.GetElementsByTagName("SubcontractValue");
				XmlNode xmlVal = nlXml[0];
				decimal dVal = dPrice * Post.Quantity;
				xmlVal.InnerText = dVal.ToString("#.##");
			}
			
			sXML = xDoc.InnerXml;
			xDoc = null;
			
			GlobalInfo.gblMessage.ShowMessage();
			Post.PerformLaborIssue(sXML);
			GlobalInfo.gblMessage.HideMessage();
			
			if (Window.mBoxPostError()) {
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// The steps run in order: create the plate, add the received stock to it, then print its
		/// label. The last two are skipped when creating the plate fails.
		/// </summary>
		void CheckLPCartonLabel()
		{
			if (sCartonFlag == "None") {
				return;
			}
			if (!CreateCartonLP()) {
				return;
			}
			AddStockToPlate();
			CartonLPLabel();
		}
		
		bool AddStockToPlate()
		{
			Post.ParentPlate = sCartonPlate;
			// bMergeLPDetail is sent as a "Yes" or "No" Merge value.
			Post.AddExtraXMLIn("Merge", bMergeLPDetail ? "Yes" : "No");
			return PlateDetails();
		}
		bool PlateDetails()
		{
			GlobalInfo.gblMessage.ShowMessage("Updating License Plate");
			Post.PerformLPDetail();
			return !Window.mBoxPostError("Error updating carton license plate");
		}
		
		/// <summary>
		/// The plate master is posted with quantity 1, so the receipt quantity is saved first and
		/// restored afterwards. The new plate is kept in sCartonPlate, and Plate and ParentPlate
		/// are emptied so they do not carry into the next call.
		/// </summary>
		bool CreateCartonLP()
		{
			Post.SaveQuantity();
			Post.Container = sCartonContainer;
			Post.Quantity = 1;
			Post.PerformLPMaster();
			sCartonPlate = Post.ParentPlate;
			Post.ParentPlate = string.Empty;
			Post.Plate = string.Empty;
			Post.RestoreQuantity();
			cChain.Notice = string.Empty;
			if (string.IsNullOrEmpty(Post.ErrorMessage)) {
				cChain.Notice = LP.Message("Created plate : {0}", sCartonPlate);
			}
			return !Window.mBoxPostError("Error creating carton license plate");
		}
		bool CartonLPLabel()
		{
			
			// With no plate number, there is no label to print, and this counts as success.
			if (string.IsNullOrEmpty(sCartonPlate)) {
				return true;
			}
			
			GlobalInfo.gblMessage.ShowMessage("Printing Carton LP Label");
			
			Post.Plate = sCartonPlate;
			
			Post.LabelType = "License Plate";
			Post.LabelCode = sCartonContainer;
			Post.LabelCount = 1;
			
			Post.PerformEDISCL();
			
			return !Window.mBoxPostError();
		}
		/// <summary>
		/// Queries the PO and walks its lines; only lines whose first child is Merchandise are
		/// read. On a match, it returns true and sets Post.Line.
		/// </summary>
		bool CheckStockInPO()
		{
			GlobalInfo.gblMessage.ShowMessage("Checking purchase order");
			
			AskQuery.IncludeSalesOrders = bSODisplay;
			
			string sXML = GlobalInfo.SYSPRO.Query("PORQRY", AskQuery.POQuery(Post.PO).XMLString);
			
			if (Window.mBoxCommError("Querying Purchase Order", false)) {
				return false;
			}
			
			// A line matches when its Line value is set and not later zeroed by a stock code or,
			// when a warehouse is chosen, a warehouse that differs. This only works if Line comes
			// before MStockCode and MWarehouse in the reply.
			int iLine = 0;
			sPO = Post.PO;
			sLineStk = string.Empty;
			sLineWH = string.Empty;
			dLineQty = 0;
			sLineUOM = string.Empty;
			sJob = string.Empty;
			sOperation = string.Empty;
			bInspection = false;
			
			sGLCode = string.Empty;
			
			sSalesOrder = string.Empty;
			sSalesOrderLine = string.Empty;
			
			XmlDocument xDoc = new XmlDocument();
			try {
				xDoc.Load(new StringReader(sXML));
			} catch {
				
			}
			
			
			XmlNodeList nlXml = xDoc.GetElementsByTagName("PurchaseOrderLine");
			foreach (XmlNode node in nlXml) {
				if (node.ChildNodes.Item(0).Name == "Merchandise") {
					foreach (XmlNode nChild in node.ChildNodes.Item(0).ChildNodes) {
						switch (nChild.Name) {
							case "Line":
								iLine = Convert.ToInt32(nChild.InnerText);
								break;
							case "MStockCode":
								sLineStk = nChild.InnerText;
								if (nChild.InnerText != Post.StockCode) {
									iLine = 0;
								}
								break;
							case "MStockDes":
								sDesc = nChild.InnerText;
								break;
							case "MWarehouse":
								sLineWH = nChild.InnerText;
								if (Post.Warehouse.Length > 0 && nChild.InnerText != Post.Warehouse) {
									iLine = 0;
								}
								break;
							case "MOutstandingQty":
								dLineQty = Convert.ToDecimal(nChild.InnerText);
								break;
							case "MOrderUom":
								sLineUOM = nChild.InnerText;
								break;
							case "MStockingUom":
								sUOM = nChild.InnerText;
								break;
							case "MJob":
								sJob = nChild.InnerText;
								break;
							case "MSubcontractOp":
								sOperation = nChild.InnerText;
								break;
							case "ReceiptIntoFlag":
								bInspection = nChild.InnerText == "I";
								break;
							case "MPrice":
								dPrice = Convert.ToDecimal(nChild.InnerText);
								break;
							case "MGlCode":
								sGLCode = nChild.InnerText;
								break;
							case "SalesOrder":
								// Sales order details are taken only from the line that still
								// matches at this point.
								if (iLine > 0) {
									foreach (XmlNode nChildSO in nChild.ChildNodes) {
										switch (nChildSO.Name) {
											case "SalesOrder":
												sSalesOrder = nChildSO.InnerText;
												break;
											case "SalesOrderLine":
												sSalesOrderLine = nChildSO.InnerText;
												break;
										}
									}
								}
								break;
						}
					}
					// The first matching line ends the search. With no match, the fields keep the
					// values of the last line read, but Post.Line is 0.
					if (iLine > 0) {
						break;
					}
				}
			}
			
			
			Post.Line = iLine;
			if (iLine > 0) {
				be.Description.Text = sDesc;
				// With no warehouse box, the line's warehouse drives the bin check and, for
				// stocked lines, the serial and lot setup.
				if (tbWarehouse == null) {
					Post.Warehouse = sLineWH;
					if (tbBin != null) {
						cChain.CheckBinsByWhse(sLineWH, tbBin);
					}
					
					if (sLineWH != "**") {
						bool stock = GlobalInfo.StockLookup.Lookup(sLineStk);
						cChain.SetSerialLotECC(stock);
					}
				}
				// Non-stocked lines take no serial or lot, so those boxes are disabled.
				if (sLineWH == "**") {
					if (tbSerial != null) {
						tbSerial.Enabled = false;
						Window.SetFieldBkgrd(tbSerial);
					}
					if (tbLot != null) {
						tbLot.Enabled = false;
						Window.SetFieldBkgrd(tbLot);
					}
				}
			}
			
			
			GlobalInfo.gblMessage.HideMessage();
			return (iLine > 0);
		}
		
		#endregion
		
		void frm_Load(object sender, EventArgs e)
		{
			if (!StartLoad()) {
				return;
			}
			
			
			// Reads every setting first; the fields below are created in order, and only those the
			// settings need.
			bClosedPOLines = GlobalInfo.Info.FindInfoString("ClosedPOLines", string.Empty, EProgram) == "Prompt";
			
			
			sLotsOption = GlobalInfo.Info.FindInfoString("RecLots", string.Empty, gclsInfo.eProgram.eReceiving);
			if (sLotsOption.Length == 0) {
				sLotsOption = "Ask";
			}
			sLotsExpiryOption = GlobalInfo.Info.FindInfoString("LotExpiry", string.Empty, EProgram);
			if (sLotsExpiryOption.Length == 0) {
				sLotsExpiryOption = "No";
			}
			sSerialsOption = GlobalInfo.Info.FindInfoString("RecSerials", string.Empty, gclsInfo.eProgram.eReceiving);
			if (sSerialsOption.Length == 0) {
				sSerialsOption = "Ask";
			}
			sBinsOption = GlobalInfo.Info.FindInfoString("RecBins", string.Empty, gclsInfo.eProgram.eReceiving);
			if (sBinsOption == "Default") {
				sBinsDefault = GlobalInfo.Info.FindInfoString("RecBinsDefault", string.Empty, gclsInfo.eProgram.eReceiving);
			} else {
				sBinsDefault = string.Empty;
			}
			sWhseFlag = GlobalInfo.Info.FindInfoString("WhseFlag", string.Empty, EProgram);
			
			sJobGLCode = GlobalInfo.Info.FindInfoString("JobGL", string.Empty, EProgram);
			sAutoSerial = GlobalInfo.Info.FindInfoString("AutoSerial", string.Empty, EProgram);
			
			bRealTime = GlobalInfo.Info.IsYes("RealTimeInv");
			bSerialize = GlobalInfo.Info.IsYes("AllowSerialize", EProgram);
			bDispUOM = GlobalInfo.Info.IsYes("UOMDisplay", EProgram);
			bDispQty = GlobalInfo.Info.IsYes("DisplayQtys", EProgram);
			
			sAutoJobPost = GlobalInfo.Info.FindInfoString("LaborPosting", "", EProgram);
			string sAuto = sAutoJobPost.ToLower();
			switch (sAuto) {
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
			bSODisplay = GlobalInfo.Info.IsYes("SODisplay", EProgram);
			
			sNonStockedWhse = GlobalInfo.Info.FindInfoString("NonStockedWhse", string.Empty, EProgram);
			
			// A PO lookup on each stock code is needed for quantity or UOM display, labor posting,
			// sales order display, or any overage rule other than allowed.
			bNeedLookup = bDispQty || bDispUOM || AutoJobPost != eAutoJobPost.No || bSODisplay;
			
			OverageFlag = (gclsInfo.eOverage)GlobalInfo.Info.FindInfoInteger("Overage", string.Empty, gclsInfo.eProgram.eReceiving, 0);
			if (OverageFlag != gclsInfo.eOverage.eOverageAllowed) {
				bNeedLookup = true;
			}
			OveragePct = GlobalInfo.Info.FindInfoInteger("OveragePct", string.Empty, gclsInfo.eProgram.eReceiving, 0);
			
			// A container set for Receiving in LPContainer overrides the general CartonContainer,
			// which itself falls back to "CARTON".
			sCartonFlag = GlobalInfo.Info.FindIfExists("CartonLP", string.Empty, gclsInfo.eProgram.eReceiving, "None");
			sCartonContainer = GlobalInfo.Info.FindIfExists("CartonContainer", string.Empty, gclsInfo.eProgram.eUnknown, "CARTON");
			sCartonContainer = GlobalInfo.Info.FindIfExists("LPContainer", string.Empty, gclsInfo.eProgram.eReceiving, sCartonContainer);
			
			
			tbPO = cChain.CreateTB(eFieldType.PO);
			cChain.AddLastButton((Panel)tbPO.Parent);
			
			// With "Auto", there is no warehouse box, and stock code checking is turned on only
			// when labor posting is off.
			if (sWhseFlag != "Auto") {
				tbWarehouse = cChain.CreateTB(eFieldType.Warehouse);
			} else {
				cChain.CheckStockCode = (AutoJobPost == eAutoJobPost.No);
			}
			
			
			be = cChain.CreateStockCode();
			be.ShowInspection = true;
			
			cChain.DisplayStockError = !bNeedLookup;
			
			tbQuantity = cChain.CreateQty();
			be.Qty = tbQuantity;
			
			if (sBinsOption != "Default") {
				tbBin = cChain.CreateTB(eFieldType.Bin);
			}
			// The serial box appears only when there is no auto serial and the option is "Ask";
			// then the chain's serial override check is turned off.
			if (sAutoSerial.Length == 0 && sSerialsOption == "Ask") {
				tbSerial = cChain.CreateTB(eFieldType.Serial);
				cChain.CheckSerialOverride = false;
			}
			if (sLotsOption == "Ask") {
				tbLot = cChain.CreateTB(eFieldType.Lot);
			}
			if (sLotsExpiryOption != "No") {
				tbLotExpiry = cChain.CreateTB(eFieldType.Other, "LotExpiry", "Lot Expiry");
			}
			if (GlobalInfo.Info.IsYes("DeliveryNote", string.Empty, EProgram)) {
				tbDeliveryNote = cChain.CreateTB(eFieldType.Other, "DeliveryNote", "Delivery Note");
			}
			if (GlobalInfo.Info.FindInfoString("GRNKeyAuto", string.Empty, gclsInfo.eProgram.eUnknown) == "Manual") {
				tbGRN = cChain.CreateTB(eFieldType.Other, "GRN", "GRN");
			}
			
			CFF = new gclsCFF();
			CFF.Setup(cChain);
			
			
			// "Yes" prints labels with no code entry, while "Operator" also adds a label code box;
			// any other value leaves labels off.
			switch (GlobalInfo.Info.FindInfoString("Labels", string.Empty, EProgram)) {
				case "Yes":
					bLabels = true;
					break;
				case "Operator":
					bLabels = true;
					tbLabelCode = cChain.CreateTB(eFieldType.Other, "LabelCode", "Label");
					break;
			}
			if (bLabels && GlobalInfo.Info.IsValue("Ask", "LabelQty", string.Empty, EProgram)) {
				tbLabelQty = cChain.CreateTB(eFieldType.Other, "LabelQty", "Label Qty");
			}
			
			AddLPFields();
			
			bf = cChain.CreateTB(eFieldType.Reference);
			tbNote = cChain.CreateTB(eFieldType.Notation);
			
			
			Controls.Add(cChain.AddButtons(true));
			
			if (bSerialize) {
				AddActions();
			}
			gmdlMenus.AddQueries(this);
			gmdlMenus.AddModules(this);
			gmdlMenus.AddHelp(this);
			gmdlMenus.AddContextMenu(this);
			
			imgSignal = NetworkStatus.CreateImage();
			Controls.Add(imgSignal);
			
			bMaximized = Window.Restore(this);
			
			// Events are wired after all fields exist, then the Activated handler runs once
			// directly for the first show.
			cChain.Save += cChain_Save;
			cChain.StockEvent += Stock_Event;
			cChain.Validate += HandleValidate;
			
			Activated += frm_Activated;
			frm_Activated(sender, e);
		}
		void AddActions()
		{
			MenuItem mActions = gmdlMenus.AddTransaltedToMenu(this, "Actions");
			if (mActions == null) {
				return;
			}
			MenuItem mItem = null;
			
			mItem = new MenuItem();
			mItem.Text = GlobalInfo.Translation.Translate(R.gcSerialize);
			mActions.MenuItems.Add(mItem);
			mItem.Click += MenuActionsSerialize;
		}
		
		/// <summary>
		/// Sets the stock code to manual serials through the INVSST update, but only when it is not
		/// serialized yet. An empty reply counts as failure; on success, the cached lookup is
		/// marked Manual so later checks see it.
		/// </summary>
		void MenuActionsSerialize(object sender, EventArgs e)
		{
			if (!gmdlChecks.CheckStk(be)) {
				return;
			}
			if (GlobalInfo.StockLookup.Serials != gclsStockCodes.eSerials.None) {
				Window.mBox("Stock code is serialized");
				return;
			}
			GlobalInfo.gblMessage.ShowMessage("Serializing Stock Code");
			
			
			gclsXML xQuery = new gclsXML("SetupInvMaster", false);
			xQuery.AddLevel("Item");
			xQuery.AddLevel("Key");
			xQuery.AddTag("StockCode", be.Text);
			xQuery.EndLevel();
			xQuery.AddTag("SerialMethod", "M");
			xQuery.Close();

			System.Text.StringBuilder xParams = new System.Text.StringBuilder();
			xParams.Append("<SetupInvMaster>");
			xParams.Append("<Parameters>");
			xParams.Append("<ApplyProductClassDefault>BA</ApplyProductClassDefault>");
			xParams.Append("<IgnoreWarnings>N</IgnoreWarnings>");
			xParams.Append("<ApplyIfEntireDocumentValid>Y</ApplyIfEntireDocumentValid>");
			xParams.Append("<ValidateOnly>N</ValidateOnly>");
			xParams.Append("<ValidateAgainstConfiguration>Y</ValidateAgainstConfiguration>");
			xParams.Append("</Parameters>");
			xParams.Append("</SetupInvMaster>");
			
			string sXML = GlobalInfo.SYSPRO.Update("INVSST", xParams.ToString(), xQuery.XMLString);
			
			GlobalInfo.gblMessage.HideMessage();
			if (sXML.Length == 0) {
				MessageBox.Show(GlobalInfo.SYSPRO.ErrorString);
				return;
			}
			GlobalInfo.StockLookup.Serials = gclsStockCodes.eSerials.Manual;
		}
		
		/// <summary>
		/// Acts only when this form is the current one, with the buttons disabled while the line is
		/// saved.
		/// </summary>
		void cChain_Save()
		{
			if (gmdlMain.CurrentForm == Name) {
				cChain.DisableButtons();
				PerformSave();
				cChain.EnableButtons();
			}
		}
		/// <summary>
		/// Runs when a stock code is entered and looks it up on the PO to fill the line fields and
		/// the quantity and note displays.
		/// </summary>
		void Stock_Event(bool Valid)
		{
			// ignore events when not on current form
			if (gmdlMain.CurrentForm != Name) {
				return;
			}
			
			// check SYSPRO for stock usage in PO
			if (!bNeedLookup && tbWarehouse != null && tbWarehouse.Text != "**") {
				return;
			}
			
			if (bDispQty) {
				tbQuantity.Extra = string.Empty;
			}
			
			// lookup stock code on PO
			if (!gmdlChecks.CheckPO(tbPO)) {
				return;
			}
			Post.Warehouse = string.Empty;
			Post.StockCode = string.Empty;
			if (tbWarehouse != null) {
				if (tbWarehouse.Text == "**") {
					Post.Warehouse = "**";
					Post.StockCode = be.Text;
				} else if (!gmdlChecks.CheckWH(tbWarehouse)) {
					return;
				} else if (!gmdlChecks.CheckStk(be)) {
					return;
				}
			} else {
				Post.StockCode = be.Text;
			}
			// With no SYSPRO error, the stock code was simply not on the PO and focus returns to
			// it; with an error, focus goes back to the PO.
			if (!CheckStockInPO()) {
				if (string.IsNullOrEmpty(GlobalInfo.SYSPRO.ErrorString)) {
					MessageBox.Show("Stock code not found on purchase order", "Direct Receiving", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					be.Focus();
				} else {
					tbPO.Focus();
				}
				return;
			}
			
			// display line Qty
			if (bDispQty) {
				// For example, 12.5 outstanding in "EA" shows as "12.5 EA".
				tbQuantity.Extra = dLineQty.ToString("#0.### ") + sLineUOM;
			}
			if (bDispUOM) {
				tbQuantity.UOM = sLineUOM;
				tbQuantity.UOMDisplay = true;
			}
			if (bInspection) {
				tbNote.Caption = "Narration:";
			}
		}
		
		void tbWH_LostFocus(object sender, EventArgs e)
		{
			// Stock code checking is turned off while the warehouse is "**", because non-stocked
			// lines have no stock master entry.
			cChain.CheckStockCode = tbWarehouse.Text != "**";
		}
		
		public void HandleValidate(string Name, ref bool Cancel)
		{
			switch (Name) {
				case "tbQty":
					RecommendedBin();
					break;
			}
		}
		
		#region "next bin handling"
		/// <summary>
		/// Asks SYSPRO for a recommended bin once the quantity is validated. It needs a stock code,
		/// a bin box and a numeric quantity.
		/// </summary>
		void RecommendedBin()
		{
			if (be.Empty || tbBin == null) {
				return;
			}
			
			// With no warehouse box, the fixed code "E" is sent in place of a warehouse; an empty
			// warehouse in the box stops the request.
			string sWhse = "E";
			if (tbWarehouse != null) {
				sWhse = tbWarehouse.Text.Trim();
			}
			if (sWhse.Length == 0) {
				return;
			}
			
			if (!GlobalInfo.TryParseDecimal(tbQuantity.Text)) {
				return;
			}
			GlobalInfo.gblMessage.ShowMessage("Requesting Bin");
			
			gclsXML xQuery = null;
			// The quantity is sent as entered, a fractional one too.
			xQuery = AskQuery.NextBinQuery(sWhse, be.Text, Convert.ToDecimal(tbQuantity.Text), BinList);
			
			ParseXML.XML = GlobalInfo.SYSPRO.Query("EDIQRB", xQuery.XMLString);
			GlobalInfo.gblMessage.HideMessage();
			
			if (!ParseXML.FindLevel("RecommendedBin")) {
				MessageBox.Show(GlobalInfo.SYSPRO.ExtractError(), "Recommended Bin", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				return;
			}
			MyNode node = null;
			// If several Bin nodes come back, the last one is kept; focus then moves to the lot
			// box.
			foreach (MyNode tempLoopVar_node in ParseXML.cLevel) {
				node = tempLoopVar_node;
				switch (node.Name) {
					
					case "Bin":
						tbBin.Text = node.sInfo;
						cChain.ForceFocus(tbLot);
						break;
				}
			}
		}
		void btnNextBin(object sender, EventArgs e)
		{
			RecommendedBin();
		}
		#endregion
		
		/// <summary>
		/// Creates the query, plate and bin list helpers before Start, and loads the form's fields
		/// in frm_Load.
		/// </summary>
		public clsFrmDirectReceiving() : base(gclsInfo.eProgram.eDirectReceiving)
		{
			Load += frm_Load;
			AskQuery = new AskQueryClass();
			
			LP = new gclsLP();
			
			BinList = new List<string>();
			
			Start("DirectReceiving", "Receiving");
		}
	}
	
}
