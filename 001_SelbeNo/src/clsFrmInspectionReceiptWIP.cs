/*
 * Runs a receiving screen that posts goods received against purchase order lines, with inspection
 * and optional subcontract labour issue to a job. frm_Load reads the program settings and builds
 * the chain of entry fields; when a stock code is entered, Stock_Event calls CheckStockInPO, which
 * queries the purchase order and stores the matched line's outstanding quantity, units, warehouse,
 * job, operation, price and GL code in fields. CheckPost copies and validates the entry fields
 * into Post. PerformSave queues one receipt, while PerformPost posts, retries on particular errors
 * and warnings, and may then call PerformAutoLabor. PerformAutoLabor reuses the stored line values
 * to build and post a labour request.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using SelbeNo.myControls;

namespace SelbeNo
{
    class clsFrmInspectionReceiptWIP : DirectForm
    {
        /// <summary>
        /// Blanks the line strings so the Length checks in CheckJobPost and PerformAutoLabor work
        /// before any PO lookup has run, then hooks frm_Load, which builds every field.
        /// </summary>
        public clsFrmInspectionReceiptWIP() : base(gclsInfo.eProgram.eInspectionReceiptWIP)
        {
            AskQuery = new AskQueryClass();
            sLineStk = string.Empty;
            sLineWH = string.Empty;
            sLineUOM = string.Empty;
            sJob = string.Empty;
            sOperation = string.Empty;
            sDesc = string.Empty;
            sJobGLCode = string.Empty;
            sGLCode = string.Empty;
            sAutoJobPost = string.Empty;
            sEmployee = string.Empty;
            this.Load += new System.EventHandler(this.frm_Load);
            this.Start("WipInspectionReceiving", "WIP Inspection Receiving");
        }
        /// <summary>
        /// Set in frm_Load from the LaborPosting setting: "yes" gives Yes, "popricing" gives
        /// POPricing and anything else gives No. Any value but No makes PerformPost call
        /// PerformAutoLabor, and POPricing also replaces the subcontract value with PO price times
        /// quantity.
        /// </summary>
        private enum eAutoJobPost
        {
            No,
            Yes,
            POPricing
        }

        #region  VARIABLES and PROPERTIES
        AskQueryClass AskQuery;
        /// <summary>
        /// True only when the ClosedPOLines setting is "Prompt"; it enables the post-to-closed-line
        /// question in PerformPost.
        /// </summary>
        bool bClosedPOLines;

        myTextbox tbLotExpiry;
        myTextbox tbDeliveryNote;
        /// <summary>
        /// Empty in the settings becomes "Ask"; "Ask" creates the lot box and "UsePO" makes
        /// CheckPost use the PO number as the lot.
        /// </summary>
        String sLotsOption;
        String sBinsOption;
        String sBinsDefault;
        String sWhseFlag;
        gclsCFF CFF;
        /// <summary>
        /// A non-empty value suppresses the serial box and is posted as the serial for serialized
        /// items.
        /// </summary>
        String sAutoSerial;
        bool bLabels;
        bool bRealTime;
        bool bSerialize;
        bool bDispQty;
        bool bDispUOM;
        string sUOM;
        string sPO;
        /// <summary>
        /// The line values from here to sGLCode are filled by CheckStockInPO from the matched PO
        /// line and read later by CheckPost, PerformPost and PerformAutoLabor; Clear resets only
        /// sLineUOM and dLineQty.
        /// </summary>
        string sLineStk;
        string sLineWH;
        string sLineUOM;
        /// <summary>
        /// Outstanding quantity of the matched line; it feeds the overage check and decides whether
        /// the subcontract operation is marked complete. It is 0 until a lookup succeeds.
        /// </summary>
        decimal dLineQty;
        decimal dPrice;
        /// <summary>
        /// Destination warehouse given to receipts entered against the "**" warehouse.
        /// </summary>
        string sNonStockedWhse;
        string sJob;
        string sOperation;
        string sDesc;
        string sJobGLCode;
        string sGLCode;
        /// <summary>
        /// True when a display option, labour posting or an overage limit needs the PO line looked
        /// up as soon as the stock code is entered.
        /// </summary>
        bool bNeedLookup;
        gclsInfo.eOverage OverageFlag;
        decimal OveragePct;
        eAutoJobPost AutoJobPost;
        string sAutoJobPost;
        string sEmployee;
        bool bInspection;
        bool bGRNDisplay;
        myTextbox withEventsField_tbWH;
        /// <summary>
        /// Stays null when WhseFlag is "Auto", and the code then takes the warehouse from the PO
        /// line; the setter moves the LostFocus handler so only the current box raises it.
        /// </summary>
        myTextbox tbWarehouse
        {
            get { return withEventsField_tbWH; }
            set
            {
                if (withEventsField_tbWH != null)
                {
                    withEventsField_tbWH.LostFocus -= tbWH_LostFocus;
                }
                withEventsField_tbWH = value;
                if (withEventsField_tbWH != null)
                {
                    withEventsField_tbWH.LostFocus += tbWH_LostFocus;
                }
            }
        }

        #endregion


        #region  CLEAR and POST

        /// <summary>
        /// A full clear: it also empties the PO and warehouse and returns focus to the PO box.
        /// </summary>
        internal override void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// A partial clear (ClearAll false) keeps the PO and warehouse, and with the "Single" bins
        /// option also the bin, so the next item on the same order can be scanned straight away;
        /// focus then goes to the stock code.
        /// </summary>
        internal override void Clear(bool ClearAll)
        {
            Post.Clear();
            sLineUOM = string.Empty;
            dLineQty = 0;
            be.Clear();
            ClearTB(tbQuantity, "1", (cChain.CommonParameters.DefaultQty == gclsInfo.eDefaultQty.One));
            // The bin survives only a partial clear under the "Single" option; it is re-enabled
            // here only when there is no warehouse box, otherwise on a full clear below.
            if (sBinsOption != "Single" | ClearAll)
            {
                if (tbBin != null)
                {
                    tbBin.Clear();
                    if (tbWarehouse == null)
                    {
                        tbBin.Enabled = true;
                        Window.SetFieldBkgrd(tbBin);
                    }
                }
            }
            // Serial and lot are re-enabled because CheckStockInPO disables them for "**" lines.
            if (tbSerial != null)
            {
                tbSerial.Clear();
                tbSerial.Enabled = true;
                Window.SetFieldBkgrd(tbSerial);
            }
            if (tbLot != null)
            {
                tbLot.Clear();
                tbLot.Enabled = true;
                Window.SetFieldBkgrd(tbLot);
            }
            ClearNoteAndReference(ClearAll);
            if (CFF != null)
            {
                CFF.Clear();
            }
            if (tbLabelCode != null)
            {
                tbLabelCode.Clear();
            }
            if (tbLabelQty != null)
            {
                tbLabelQty.Clear();
                tbLabelQty.Text = "1";
            }
            if (tbLotExpiry != null)
            {
                tbLotExpiry.Clear();
            }
            if (tbDeliveryNote != null)
            {
                tbDeliveryNote.Clear();
            }
            // A full clear also empties the PO and warehouse, and the focus target depends on
            // which clear ran.
            if (ClearAll)
            {
                tbPO.Clear();
                if (tbWarehouse != null)
                {
                    tbWarehouse.Clear();
                    if (tbBin != null)
                    {
                        tbBin.Enabled = true;
                        Window.SetFieldBkgrd(tbBin);
                    }
                }
                cChain.ToFocus = tbPO;
            }
            else
            {
                cChain.ToFocus = be;
            }
            cChain.ForceFocus();
        }

        /// <summary>
        /// Rebuilds Post from the fields on every call and stops at the first failing check. The
        /// order matters: the PO and warehouse come before the stock code, and the overage check
        /// runs after CheckQty so that it compares Post.Quantity with the outstanding dLineQty.
        /// </summary>
        bool CheckPost()
        {
            Post.Clear();
            if (!gmdlChecks.CheckPO(tbPO))
            {
                return false;
            }
            // Without a warehouse box the warehouse comes from the last PO lookup; the literal
            // "**" skips CheckWH.
            if (tbWarehouse == null)
            {
                Post.Warehouse = sLineWH;
            }
            else if (tbWarehouse.Text == "**")
            {
                Post.Warehouse = "**";
            }
            else if (!gmdlChecks.CheckWH(tbWarehouse))
            {
                return false;
            }
            // For "**" the stock code is taken as typed, without stock validation, and is received
            // into the NonStockedWhse warehouse; otherwise CheckStk validates it and the
            // inspection flag comes from the stock record.
            if (Post.Warehouse == "**")
            {
                Post.StockCode = be.Text;
                Post.DestinationWarehouse = sNonStockedWhse;
            }
            else
            {
                if (!gmdlChecks.CheckStk((TextBox)be))
                {
                    return false;
                }
                Post.Inspection = GlobalInfo.StockLookup.Inspection == gclsStockCodes.eInspection.Yes;
            }
            if (Post.Warehouse != "**")
            {
                if (!gmdlChecks.CheckStk((TextBox)be))
                {
                    return false;
                }
                Post.Inspection = GlobalInfo.StockLookup.Inspection == gclsStockCodes.eInspection.Yes;
            }
            if (!gmdlChecks.CheckQty(tbQuantity))
            {
                return false;
            }
            // dLineQty comes from the last CheckStockInPO; frm_Load forces that lookup whenever
            // overage is not simply allowed.
            if (!gmdlChecks.CheckOverage(OverageFlag, OveragePct, dLineQty, Post.Quantity))
            {
                return false;
            }
            if (tbBin != null)
            {
                if (!gmdlChecks.CheckBin((TextBox)tbBin))
                {
                    return false;
                }
            }
            // With "Default" bins there is no bin box, so the RecBinsDefault setting from the
            // receiving program is used.
            if (sBinsOption == "Default")
            {
                Post.Bin = sBinsDefault;
            }
            if (tbLot != null)
            {
                if (!gmdlChecks.CheckLot((TextBox)tbLot))
                {
                    return false;
                }
            }
            if (sLotsOption == "UsePO")
            {
                Post.Lot = Post.PO;
            }
            // The date is passed by ref and written back to Post.LotExpiry even when the check
            // fails.
            if (tbLotExpiry != null)
            {
                string DateString = Post.LotExpiry;
                if (!gmdlChecks.CheckDate(tbLotExpiry, ref DateString))
                {
                    Post.LotExpiry = DateString;
                    return false;
                }
                Post.LotExpiry = DateString;
            }
            if (tbDeliveryNote != null)
            {
                Post.AddExtraXMLIn("DeliveryNote", tbDeliveryNote.Text);
            }
            // With a serial box, a serial is added only if one was typed and covers the whole
            // quantity. Without one (AutoSerial is non-empty), the configured serial is used, but
            // only when the stock code is serialized.
            if (tbSerial != null)
            {
                if (tbSerial.Text.Length > 0)
                {
                    Post.AddSerial(tbSerial.Text, Post.Quantity);
                }
            }
            else if (sAutoSerial.Length > 0 & GlobalInfo.StockLookup.Serials != gclsStockCodes.eSerials.None)
            {
                Post.AutoSerial = true;
                Post.AddSerial(sAutoSerial, Post.Quantity);
            }
            if (!gmdlChecks.CheckRef(bf))
            {
                return false;
            }
            if (!gmdlChecks.CheckNote(tbNote))
            {
                return false;
            }
            Post.CFFClass = CFF;
            Post.UOM = sLineUOM;
            // LabelCode and LabelCount are set only when their boxes exist, so "Yes" labels post
            // without an operator-entered code.
            if (bLabels)
            {
                Post.Labels = bLabels;
                if (tbLabelCode != null)
                {
                    Post.LabelCode = tbLabelCode.Text;
                }
                if (tbLabelQty != null)
                {
                    // The label quantity must be a whole number.
                    int labelCount;
                    if (!gmdlChecks.CheckInteger(tbLabelQty, true, out labelCount))
                    {
                        return false;
                    }
                    Post.LabelCount = labelCount;
                }
            }
            return true;
        }

        /// <summary>
        /// Validates and queues one receipt with SavePOReceipt, then clears partially for the next
        /// item; the Save button and PerformPost both use it.
        /// </summary>
        bool PerformSave()
        {
            if (!CheckPost())
            {
                return false;
            }
            Post.SavePOReceipt();
            Clear(false);
            return true;
        }

        /// <summary>
        /// Posts the queued or current receipt, applies the retries below, then runs the labour
        /// issue and the clean-up. Exit stays false on every return path.
        /// </summary>
        public override bool PerformPost()
        {
            bool Exit = false;
            // With receipts already queued, the current entry is added first when anything was
            // typed; without a queue, the current entry must pass CheckPost.
            if (Post.SaveActive())
            {
                // make sure there actually is something to save for a scanned item
                if (be.TextLength > 0 || tbQuantity.TextLength > 0)
                {
                    if (!PerformSave()) return Exit;
                }
            }
            else if (!CheckPost())
            {
                return Exit;
            }
            Post.RealTimeGL = bRealTime;
            Post.LedgerCode = sGLCode;
            // The GL code comes from the matched line, and the JobGL setting replaces it for "**"
            // lines that carry a job and operation.
            if (CheckJobPost() & !string.IsNullOrEmpty(sJobGLCode))
            {
                Post.LedgerCode = sJobGLCode;
            }
            if (!PostVerify())
            {
                return false;
            }
            // A script response of EndPost stops after verification: the entry is cleared and
            // nothing is posted here.
            if (ScriptResponse == Post.ScriptActionResponse.EndPost)
            {
                Clear(false);
                return true;
            }
            // The line's ReceiptIntoFlag "I" forces an inspection receipt whatever the stock
            // record says.
            if (bInspection)
            {
                Post.Inspection = true;
            }
            Post.AddReturn("Grn");
            Post.PerformPOReceipt();
            // After error 250089 the receipt is posted again with Inspection forced on.
            if (Post.ErrorExists(250089))
            {
                Post.Inspection = true;
                Post.PerformPOReceipt();
            }
            cChain.LastVisible = true;
            tbPO.Focus();
            // When only warnings came back, the user confirms them and the receipt is posted again
            // ignoring warnings; declining returns without clearing, so the entries stay for
            // correction.
            if (Post.WarningsOnly)
            {
                if (Post.CheckWarnings())
                {
                    Post.ForceIgnoreWarnings = true;
                    Post.PerformPOReceipt();
                }
                else
                {
                    return Exit;
                }
            }
            // After error 250073, under the "Prompt" setting, the PO is queried again to confirm
            // the stock code is on it, which also refreshes the line fields. The user is then
            // asked before posting once more, ignoring warnings.
            if (Post.ErrorExists(250073) && bClosedPOLines && CheckStockInPO())
            {
                if (MessageBox.Show("Post to closed PO line?", "PO Posting", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    Post.ForceIgnoreWarnings = true;
                    Post.PerformPOReceipt();
                }
            }
            // The GRN is read here because AddReturn("Grn") asked for it before the first post.
            string Grn = Post.GetReturnValue("Grn");
            // Runs only when posting succeeded and labour posting is on; PerformAutoLabor returns
            // at once unless CheckJobPost holds.
            if (!Post.PostError & AutoJobPost != eAutoJobPost.No)
            {
                PerformAutoLabor();
            }
            // AfterPost, the GRN message and the partial clear run only when no posting error is
            // shown, but the save queue is always emptied.
            if (!Window.mBoxPostError())
            {
                AfterPost();
                if (bGRNDisplay & !string.IsNullOrEmpty(Grn))
                {
                    Window.mBox("GRN Assigned : " + Grn);
                }
                Clear(false);
            }
            Post.ClearSave();
            return Exit;
        }
        #endregion

        // this is similar to writing Labour against a Job
        bool CheckJobPost()
        {
            // Only "**" lines whose PO lookup gave both a job and an operation are posted as
            // subcontract labour.
            if (sJob.Length == 0 || sOperation.Length == 0 || Post.Warehouse != "**")
                return false;
            return true;
        }
        /// <summary>
        /// Builds a labour issue request with BuildLaborIssue and turns it into a labour posting by
        /// text replacement. It then edits the XML for partial receipts and PO pricing and posts it
        /// with PerformLaborIssue; false means an error message was shown.
        /// </summary>
        bool PerformAutoLabor()
        {
            if (!CheckJobPost())
                return true;
            GlobalInfo.gblMessage.ShowMessage("Issuing subcontract operation to job...");
            string strRequest = string.Empty;
            Post.Job = sJob;
            Post.Operation = sOperation;
            Post.IssueSubContractLabor = true;
            Post.Employee = sEmployee;
            Post.BuildLaborIssue(ref strRequest);
            GlobalInfo.gblMessage.HideMessage();
            if (Window.mBoxPostError())
            {
                return false;
            }
            // now clean up xmlin
            strRequest = strRequest.Replace("IssueDetails", "PostLabour");
            // Replace changes every occurrence, so each Item gets the configured employee.
            strRequest = strRequest.Replace("</Item>", "<LEmployee>" + sEmployee + "</LEmployee></Item>");
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(new System.IO.StringReader(strRequest));
            }
            catch
            {
            }
            XmlNodeList ElementList;
            // A partial receipt leaves the operation open: with 10 outstanding, receiving 4 sets
            // OperCompleted to "N", while receiving 10 leaves the built value.
            if (Post.Quantity < dLineQty)
            {
                ElementList = doc.GetElementsByTagName("OperCompleted");
                ElementList.Item(0).InnerText = "N";
            }
            // For POPricing, price 2.5 times quantity 3 gives "7.5"; the "#.##" format gives at
            // most two decimals and an empty string for zero.
            if (AutoJobPost == eAutoJobPost.POPricing)
            {
                ElementList = doc.GetElementsByTagName("SubcontractValue");
                XmlNode elementNode = ElementList.Item(0);
                decimal dValue = dPrice * Post.Quantity;
                elementNode.InnerText = dValue.ToString("#.##");
            }
            // The edited document becomes the request text sent to PerformLaborIssue.
            strRequest = doc.InnerXml;
            doc = null;
            GlobalInfo.gblMessage.ShowMessage();
            try
            {
                Post.PerformLaborIssue(strRequest);
            }
            finally
            {
                GlobalInfo.gblMessage.HideMessage();
            }
            if (Window.mBoxPostError())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Queries the order and resets the line fields, then scans the merchandise lines until one
        /// matches Post.StockCode, and Post.Warehouse when that is non-empty. It stores Post.Line
        /// (0 when nothing matches) and returns whether a line matched.
        /// </summary>
        bool CheckStockInPO()
        {
            GlobalInfo.gblMessage.ShowMessage("Checking purchase order");
            string strResult = GlobalInfo.SYSPRO.Query("PORQRY", AskQuery.POQuery(Post.PO).XMLString);
            if (Window.mBoxCommError("Querying Purchase Order", false))
            {
                return false;
            }
            // Matching relies on Line appearing before MStockCode and MWarehouse in each line,
            // since a mismatch sets iLine to 0 and a later Line would set it again.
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
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(new System.IO.StringReader(strResult));
            }
            catch
            {
            }
            XmlNodeList nodes = doc.GetElementsByTagName("PurchaseOrderLine");
            foreach (XmlNode node in nodes)
            {
                // Only lines whose first child is Merchandise are read; other line types are
                // skipped.
                if (node.ChildNodes.Item(0).Name == "Merchandise")
                {
                    foreach (XmlNode merchNode in node.ChildNodes.Item(0).ChildNodes)
                    {
                        switch (merchNode.Name)
                        {
                            case "Line":
                                iLine = Convert.ToInt32(merchNode.InnerText);
                                break;
                            case "MStockCode":
                                sLineStk = merchNode.InnerText;
                                if (merchNode.InnerText != Post.StockCode)
                                    iLine = 0;
                                break;
                            case "MStockDes":
                                sDesc = merchNode.InnerText;
                                break;
                            case "MWarehouse":
                                sLineWH = merchNode.InnerText;
                                if ((Post.Warehouse.Length > 0) && (merchNode.InnerText != Post.Warehouse))
                                    iLine = 0;
                                break;
                            case "MOutstandingQty":
                                dLineQty = Convert.ToDecimal(merchNode.InnerText);
                                break;
                            case "MOrderUom":
                                sLineUOM = merchNode.InnerText;
                                break;
                            case "MStockingUom":
                                sUOM = merchNode.InnerText;
                                break;
                            case "MJob":
                                sJob = merchNode.InnerText;
                                break;
                            case "MSubcontractOp":
                                sOperation = merchNode.InnerText;
                                break;
                            case "ReceiptIntoFlag":
                                bInspection = merchNode.InnerText == "I";
                                break;
                            case "MPrice":
                                dPrice = Convert.ToDecimal(merchNode.InnerText);
                                break;
                            case "MGlCode":
                                sGLCode = merchNode.InnerText;
                                break;
                        }
                    }
                    // The first matching line wins, so its values stay in the fields.
                    if (iLine > 0)
                        break;
                }
            }
            Post.Line = iLine;
            if (iLine > 0)
            {
                be.Description.Text = sDesc;
                // Without a warehouse box the line's warehouse is adopted, the bin is checked
                // against it, and serial, lot and expiry settings come from the stock record
                // unless the line is "**".
                if (tbWarehouse == null)
                {
                    Post.Warehouse = sLineWH;
                    if (tbBin != null)
                    {
                        cChain.CheckBinsByWhse(sLineWH, tbBin);
                    }
                    if (sLineWH != "**")
                    {
                        cChain.SetSerialLotECC(GlobalInfo.StockLookup.Lookup(sLineStk));
                    }
                }
                // A "**" line has no stock record, so serial and lot entry are disabled until
                // Clear enables them again.
                if (sLineWH == "**")
                {
                    if (tbSerial != null)
                    {
                        tbSerial.Enabled = false;
                        Window.SetFieldBkgrd(tbSerial);
                    }
                    if (tbLot != null)
                    {
                        tbLot.Enabled = false;
                        Window.SetFieldBkgrd(tbLot);
                    }
                }
            }
            GlobalInfo.gblMessage.HideMessage();
            return iLine > 0;
        }

        #region  KEY and BUTTON EVENTS

        #region  LOAD

        /// <summary>
        /// Reads the program settings and creates the fields in this order: PO, warehouse, stock
        /// code, quantity, bin, serial, lot, expiry, delivery note, custom fields, labels,
        /// reference and note. It then adds menus and hooks the save, stock and activation events.
        /// </summary>
        void frm_Load(object sender, EventArgs e)
        {
            if (!StartLoad())
                return;
            bClosedPOLines = GlobalInfo.Info.FindInfoString("ClosedPOLines", string.Empty, EProgram) == "Prompt";
            sLotsOption = GlobalInfo.Info.FindInfoString("RecLots", string.Empty, EProgram);
            if (sLotsOption.Length == 0)
            {
                sLotsOption = "Ask";
            }
            sBinsOption = GlobalInfo.Info.FindInfoString("RecBins", string.Empty, EProgram);
            if (sBinsOption == "Default")
            {
                sBinsDefault = GlobalInfo.Info.FindInfoString("RecBinsDefault", string.Empty, gclsInfo.eProgram.eReceiving);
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
            string aLbr = GlobalInfo.Info.FindInfoString("LaborPosting", "", EProgram);
            switch (aLbr.ToLower())
            {
                case "yes":
                    AutoJobPost = eAutoJobPost.Yes;
                    break;
                case "popricing":
                    AutoJobPost = eAutoJobPost.POPricing;
                    break;
                default:
                    AutoJobPost =eAutoJobPost.No;
                    break;
            }
            sEmployee = GlobalInfo.Info.FindInfoString("LaborEmployee", string.Empty, EProgram);
            bGRNDisplay = GlobalInfo.Info.IsYes("GrnDisplay", EProgram);
            sNonStockedWhse = GlobalInfo.Info.FindInfoString("NonStockedWhse", string.Empty, EProgram);
            // The lookup is needed when a display option or labour posting needs the line values.
            bNeedLookup = (bDispQty | bDispUOM | AutoJobPost != eAutoJobPost.No);
            OverageFlag = (gclsInfo.eOverage)GlobalInfo.Info.FindInfoInteger("Overage", string.Empty, EProgram, 0);
            // The overage check needs the line's outstanding quantity, which only the lookup sets.
            if (OverageFlag != gclsInfo.eOverage.eOverageAllowed) { bNeedLookup = true; }
            OveragePct = GlobalInfo.Info.FindInfoInteger("OveragePct", string.Empty, EProgram, 0);
            tbPO = cChain.CreateTB(eFieldType.PO);
            cChain.AddLastButton((Panel)tbPO.Parent);
            // With "Auto" there is no warehouse box; stock code checking stays on only when labour
            // posting is off, because labour posting works on "**" lines.
            switch (sWhseFlag)
            {
                default:
                    tbWarehouse = cChain.CreateTB(eFieldType.Warehouse);
                    break;
                case "Auto":
                    cChain.CheckStockCode = AutoJobPost == eAutoJobPost.No;
                    break;
            }
            be = cChain.CreateStockCode();
            // Stock errors are left to Stock_Event's lookup when one will run.
            cChain.DisplayStockError = !bNeedLookup;

            tbQuantity = cChain.CreateQty();
            be.Qty = tbQuantity;
            switch (sBinsOption)
            {
                default:
                    tbBin = cChain.CreateTB(eFieldType.Bin);
                    break;
                case "Default":
                    // do nothing to allow auto assignment of bin
                    break;
            }
            // The serial box exists only when AutoSerial is empty; otherwise CheckPost applies the
            // automatic serial.
            switch (sAutoSerial)
            {
                case "":
                    tbSerial = cChain.CreateTB(eFieldType.Serial);
                    cChain.CheckSerialOverride = false;
                    break;
            }
            switch (sLotsOption)
            {
                case "Ask":
                    tbLot = cChain.CreateTB(eFieldType.Lot);
                    break;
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
            // "Yes" turns labels on without a code box, "Operator" adds one, and a label quantity
            // box appears only when LabelQty is "Ask".
            switch (GlobalInfo.Info.FindInfoString("Labels", string.Empty, EProgram))
            {
                case "Yes":
                    bLabels = true;
                    break;
                case "Operator":
                    bLabels = true;
                    tbLabelCode = cChain.CreateTB(eFieldType.Other, "LabelCode", "Label");
                    break;
            }
            if (bLabels)
            {
                if (GlobalInfo.Info.IsValue("Ask", "LabelQty", string.Empty, EProgram))
                {
                    tbLabelQty = cChain.CreateTB(eFieldType.Other, "LabelQty", "Label Qty");
                }
            }
            bf = cChain.CreateTB(eFieldType.Reference);
            tbNote = cChain.CreateTB(eFieldType.Notation);
            this.Controls.Add(cChain.AddButtons(true));
            // The Serialize action is offered only when AllowSerialize is yes.
            if (bSerialize)
            {
                AddActions();
            }
            gmdlMenus.AddQueries(this);
            gmdlMenus.AddModules(this);
            gmdlMenus.AddHelp(this);
            gmdlMenus.AddContextMenu(this);
            imgSignal = NetworkStatus.CreateImage();
            this.Controls.Add(imgSignal);
            bMaximized = Window.Restore(this);
            cChain.Save += new ControlChain.SaveEventHandler(cChain_Save);
            cChain.StockEvent += new ControlChain.EventHandlerWithValid(Stock_Event);
            this.Activated += new EventHandler(frm_Activated);
            // Called once directly so the form does its activation work without waiting for an
            // Activated event.
            frm_Activated(sender, e);
        }

        /// <summary>
        /// Adds a Serialize item under the translated Actions menu; if that menu cannot be added,
        /// nothing is added.
        /// </summary>
        private void AddActions()
        {
            MenuItem tmnu;
            MenuItem mnuActions = gmdlMenus.AddTransaltedToMenu(this, "Actions");
            if (mnuActions == null)
                return;
            tmnu = null;
            tmnu = new MenuItem();
            tmnu.Text = GlobalInfo.Translation.Translate(R.gcSerialize);
            mnuActions.MenuItems.Add(tmnu);
            tmnu.Click += new EventHandler(MenuActionsSerialize);
        }

        /// <summary>
        /// Marks a non-serialized stock code for manual serials with a setup update that sends
        /// SerialMethod "M". An empty response is treated as failure and shows the error string. On
        /// success the cached stock record is set to Manual so later checks in CheckPost treat the
        /// item as serialized.
        /// </summary>
        private void MenuActionsSerialize(object sender, EventArgs e)
        {
            string strRequest;
            if (!gmdlChecks.CheckStk((TextBox)be))
            {
                return;
            }
            if (GlobalInfo.StockLookup.Serials != gclsStockCodes.eSerials.None)
            {
                Window.mBox("Stock code is serialized");
                return;
            }
            GlobalInfo.gblMessage.ShowMessage("Serializing Stock Code");
            gclsXML QueryXML = new gclsXML("SetupInvMaster", false);
            QueryXML.AddLevel("Item");
            QueryXML.AddLevel("Key");
            QueryXML.AddTag("StockCode", be.Text);
            QueryXML.EndLevel();
            QueryXML.AddTag("SerialMethod", "M");
            QueryXML.Close();
            StringBuilder strParameters = new StringBuilder();
            strParameters.Append("<SetupInvMaster>");
            strParameters.Append("<Parameters>");
            strParameters.Append("<ApplyProductClassDefault>BA</ApplyProductClassDefault>");
            strParameters.Append("<IgnoreWarnings>N</IgnoreWarnings>");
            strParameters.Append("<ApplyIfEntireDocumentValid>Y</ApplyIfEntireDocumentValid>");
            strParameters.Append("<ValidateOnly>N</ValidateOnly>");
            strParameters.Append("<ValidateAgainstConfiguration>Y</ValidateAgainstConfiguration>");
            strParameters.Append("</Parameters>");
            strParameters.Append("</SetupInvMaster>");
            strRequest = GlobalInfo.SYSPRO.Update("INVSST", strParameters.ToString(), QueryXML.XMLString);
            GlobalInfo.gblMessage.HideMessage();
            if (strRequest.Length == 0)
            {
                MessageBox.Show(GlobalInfo.SYSPRO.ErrorString);
                return;
            }
            GlobalInfo.StockLookup.Serials = gclsStockCodes.eSerials.Manual;
        }

        #endregion

        #region  KEY / BUTTON EVENTS

        /// <summary>
        /// Only the active form saves, and the buttons are disabled during the save so it cannot
        /// start twice.
        /// </summary>
        void cChain_Save()
        {
            if (gmdlMain.CurrentForm == this.Name)
            {
                cChain.DisableButtons();
                PerformSave();
                cChain.EnableButtons();
            }
        }

        /// <summary>
        /// Looks up the PO line as soon as the stock code is entered, when needed, and shows the
        /// outstanding quantity and unit.
        /// </summary>
        void Stock_Event(bool Valid)
        {
            if (gmdlMain.CurrentForm != this.Name) return;
            bool bDisplayInfo = bNeedLookup;
            // A "**" warehouse always needs the PO lookup to find the non-stocked line, even when
            // no display option asks for it; so does no warehouse field, as the line gives the
            // warehouse.
            if (tbWarehouse == null || tbWarehouse.Text == "**")
            {
                bDisplayInfo = true;
            }
            if (!bDisplayInfo)
            {
                return;
            }
            // The quantity hint is emptied first so a stale outstanding quantity does not stay
            // after a failed lookup.
            if (bDispQty)
            {
                tbQuantity.Extra = string.Empty;
            }
            if (!gmdlChecks.CheckPO(tbPO))
            {
                return;
            }
            // Both values are reset so CheckStockInPO matches only the current entry; an empty
            // warehouse matches a line in any warehouse.
            Post.Warehouse = string.Empty;
            Post.StockCode = string.Empty;
            if (tbWarehouse != null)
            {
                if (tbWarehouse.Text == "**")
                {
                    Post.Warehouse = "**";
                    Post.StockCode = be.Text;
                }
                else
                {
                    if (!gmdlChecks.CheckWH(tbWarehouse))
                    {
                        return;
                    }
                    if (!gmdlChecks.CheckStk((TextBox)be))
                    {
                        return;
                    }
                }
            }
            else
            {
                Post.StockCode = be.Text;
            }
            if (!CheckStockInPO())
            {
                // When the query itself failed its error was already shown, so the not-found
                // warning appears only for a clean miss.
                if (string.IsNullOrEmpty(GlobalInfo.SYSPRO.ErrorString))
                {
                    MessageBox.Show("Stock code not found on purchase order", "WIP Inspection Receiving", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
                be.Focus();
                return;
            }
            if (bDispQty)
            {
                // For example 12.5 outstanding in "EA" shows "12.5 EA"; zero shows "0 EA".
                tbQuantity.Extra = dLineQty.ToString("#0.### ") + sLineUOM;
            }
            if (bDispUOM)
            {
                tbQuantity.UOM = sLineUOM;
                tbQuantity.UOMDisplay = true;
            }
        }

        /// <summary>
        /// Stock code validation is switched off for "**", which receives codes without a stock
        /// record.
        /// </summary>
        void tbWH_LostFocus(object sender, EventArgs e)
        {
            cChain.CheckStockCode = (tbWarehouse.Text != "**");
        }
        #endregion
        #endregion

    }
}
