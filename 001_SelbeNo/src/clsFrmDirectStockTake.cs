/*
 * Runs a stock take entry screen. On load it reads per-program settings and creates the input
 * fields in an order those settings decide. On post it validates each field, submits the count,
 * handles warnings, offers to add an unknown stock code to the stock take and retry, and prints a
 * label. When the CurrentQty setting is Display, leaving the stock code field looks up the
 * quantity already held for that stock code and warehouse and shows it. Post values such as
 * Quantity are read only after the gmdlChecks call for the matching field has run. Clear resets
 * the fields between entries and keeps a retained stock code and bin unless ClearAll is true.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SelbeNo.myControls;
namespace SelbeNo
{
    /// <summary>
    /// The flag fields are set once in frm_Load from settings. They control both which fields exist
    /// and how PerformPost validates the entry.
    /// </summary>
    class clsFrmDirectStockTake : DirectForm
    {
        private AskQueryClass AskQuery;

        Boolean showCurrent;
        Boolean bTicket, bLabel, bLabelLocal;
        Boolean bRetainStk, bRetainBin;
        /// <summary>
        /// CheckZero compares this against the exact strings Yes, Button and Verify. The default
        /// No, or any other value, rejects a zero quantity.
        /// </summary>
        String sZeroAllowed;
        Boolean bZeroButton;

        private StockTextBox _tbStock;

        Boolean bAssumeWhse;

        Boolean bNegatives;
        Boolean bCreateBins, bCreateLots, bCreateSerials;
        Boolean bAddStock;

        enum eReplaceOptions { NotAllowed, Allowed, AllowedAndSet }
        /// <summary>
        /// NotAllowed is the enum's default value, so it stays in effect unless the Replace setting
        /// is exactly Allow or Set.
        /// </summary>
        eReplaceOptions ReplaceOptions;

        private myTextbox tbCurrentQty;
        private myTextbox tbTicket;
        private CheckBox cbReplace;
        private Panel pnlReplace;

        #region Constructors
        public clsFrmDirectStockTake()
        : base(gclsInfo.eProgram.eDirectStockTake)
        {
            AskQuery = new AskQueryClass();
            this.Load += new System.EventHandler(this.frm_Load);
            // Start runs in the constructor, while field creation waits until frm_Load fires.
            Start("DirectStockTake","Stock Take");
        }
        private void frm_Load(Object sender, EventArgs e)
        {
            // If StartLoad returns false, loading stops here and none of the fields below are
            // created.
            if(!StartLoad()) { return; }

            sZeroAllowed = GlobalInfo.Info.FindIfExists("ZeroAllowed",EProgram,"No");
            showCurrent = GlobalInfo.Info.FindInfoString("CurrentQty",String.Empty,EProgram) == "Display";

            bTicket = GlobalInfo.Info.IsNotNo("Ticket",String.Empty,EProgram);

            bLabel = GlobalInfo.Info.IsYes("Labels",String.Empty,gclsInfo.eProgram.eStockTake);
            bLabelLocal = GlobalInfo.Info.IsYes("LocalLabels",String.Empty,gclsInfo.eProgram.eStockTake);

            bRetainStk = GlobalInfo.Info.IsYes("RetainStock",String.Empty,EProgram);
            bRetainBin = GlobalInfo.Info.IsYes("RetainBin",String.Empty,EProgram);

            bAssumeWhse = GlobalInfo.Info.IsYes("AssumeWhse",String.Empty,EProgram);
            bNegatives = GlobalInfo.Info.IsNotNo("Negatives",String.Empty,EProgram);

            bCreateBins = GlobalInfo.Info.IsYes("CreateBins",String.Empty,EProgram);
            bCreateLots = GlobalInfo.Info.IsYes("CreateLots",String.Empty,EProgram);
            bCreateSerials = GlobalInfo.Info.IsYes("CreateSerials",String.Empty,EProgram);
            bAddStock = GlobalInfo.Info.IsYes("AddStockCodes",String.Empty,EProgram);

            String sInfo = GlobalInfo.Info.FindInfoString("Replace",String.Empty,EProgram);
            switch (sInfo)
            {
                case "Allow" : { ReplaceOptions = eReplaceOptions.Allowed; break; }
                case "Set" : { ReplaceOptions = eReplaceOptions.AllowedAndSet; break; }
                default : { break; }
            }

            // When the first scan is serial or lot, that field is created before all others. The
            // matching creation further down is then skipped for that kind.
            switch (GlobalInfo.Info.FirstScan)
            {
                case gclsInfo.eFirstScan.eSerial:   { tbSerial = cChain.CreateTB(eFieldType.Serial); break; }
                case gclsInfo.eFirstScan.eLot:      { tbLot = cChain.CreateTB(eFieldType.Lot); break; }
                default :                           { break; }
            }

            // A retained stock code or bin is created ahead of the warehouse and the per-entry
            // fields. Otherwise those fields are created in their normal later positions.
            if (bRetainStk) { tbStockCode = cChain.CreateStockCode(); }
            if (bRetainBin) { tbBin = cChain.CreateTB(eFieldType.Bin); }

            // Without an assumed warehouse, a warehouse field is created and its panel goes to
            // AddLastButton. With one, bd stays null, and the retained bin's panel goes there, or
            // else the stock code's panel.
            if (!bAssumeWhse) { bd = cChain.CreateTB(eFieldType.Warehouse);
                                cChain.AddLastButton((Panel)bd.Parent); }

            if (!bRetainStk) { tbStockCode = cChain.CreateStockCode(); }

            if (bAssumeWhse)
            {
                if (bRetainBin) { cChain.AddLastButton((Panel)tbBin.Parent); }
                else { cChain.AddLastButton((Panel)tbStockCode.Parent); }
            }

            if (showCurrent)
            {
                // tbCurrentQty exists only when showCurrent is true, so every use of it is guarded
                // by that flag. It is disabled because it only displays a looked-up value.
                tbCurrentQty = cChain.CreateTB(eFieldType.Other, "CurrentQty", "Current Qty:", 100);
                tbCurrentQty.Enabled = false;
            }

            tbQuantity = cChain.CreateQty();

            // The zero button is shown only for the Button setting. CheckZero then accepts a zero
            // quantity only if that button was selected.
            tbQuantity.DisplayZeroButton(sZeroAllowed == "Button");
            tbStockCode.Qty = tbQuantity;

            if (!bRetainBin) { tbBin = cChain.CreateTB(eFieldType.Bin); }

            // For example, with FirstScan set to eSerial, the serial field already exists, so only
            // the lot field is created here.
            if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eSerial) { tbSerial = cChain.CreateTB(eFieldType.Serial); }
            if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eLot) { tbLot = cChain.CreateTB(eFieldType.Lot); }

            bf = cChain.CreateTB(eFieldType.Reference);

            if (bTicket) { tbTicket = cChain.CreateTB(eFieldType.Other, "Ticket", "Ticket #"); }

            // cbReplace and pnlReplace stay null when replacing is not allowed, which is why Clear
            // and PerformPost check them for null.
            if (ReplaceOptions != eReplaceOptions.NotAllowed)
            {
                pnlReplace = cChain.CreatePanel("pnlReplace");
                cbReplace = cChain.CreateCB(pnlReplace, "cbReplace", "Replace?");
            }

            this.Controls.Add(cChain.AddButtons());

            gmdlMenus.AddQueries(this);
            gmdlMenus.AddModules(this);
            gmdlMenus.AddHelp(this);
            gmdlMenus.AddContextMenu(this);
            this.imgSignal = NetworkStatus.CreateImage();
            this.Controls.Add(this.imgSignal);

            bMaximized = Window.Restore(this);
            this.Activated += new System.EventHandler(this.frm_Activated);
            // Runs the activation logic once now; later activations go through the handler
            // registered above.
            frm_Activated(sender, e);
        }

        /// <summary>
        /// These hold the trimmed warehouse and stock code from the last current-quantity lookup,
        /// so leaving the field again with the same pair does not query again. Clear empties them.
        /// </summary>
        private String tbStock_LostFocus_lastWhse = String.Empty, tbStock_LostFocus_lastStk = String.Empty;
        /// <summary>
        /// The setter moves the LostFocus subscription from the old textbox to the new one. This
        /// way only the current stock code field triggers the lookup, and reassigning the same
        /// field does not add a second handler.
        /// </summary>
        private StockTextBox tbStockCode
        {
            get { return _tbStock; }
            set
            {
                if (null != _tbStock)
                {
                    _tbStock.LostFocus -= tbStock_LostFocus;
                }
                _tbStock = value;
                if (null != _tbStock)
                {
                    _tbStock.LostFocus += tbStock_LostFocus;
                }
            }
        }
        private void tbStock_LostFocus(object sender, EventArgs e)
        {
            if (!showCurrent) { return; }
            // The warehouse comes from the warehouse field when one exists; otherwise it comes
            // from the assumed warehouse, with null treated as empty.
            String sWhse = bd != null ? bd.Text : (GlobalInfo.StockLookup.WarehouseToUse ?? String.Empty);
            // For example, leaving stock A100 twice in warehouse 01 queries only the first time.
            if (tbStock_LostFocus_lastWhse == sWhse && tbStock_LostFocus_lastStk == tbStockCode.Text) { return; }
            // If either value is blank, no lookup happens and the shown quantity keeps its
            // previous text.
            if (sWhse.Trim().Length == 0 || tbStockCode.Text.Trim().Length == 0) { return; }

            tbStock_LostFocus_lastWhse = sWhse.Trim();
            tbStock_LostFocus_lastStk = tbStockCode.Text.Trim();

            tbCurrentQty.Text = GlobalInfo.StockLookup.QuantityToString(AskQuery.StockInWhse(tbStock_LostFocus_lastStk, tbStock_LostFocus_lastWhse));
        }
        #endregion //constructors

        internal override void Clear() { Clear(true); }

        internal override void Clear(Boolean ClearAll)
        {
            Post.Clear();
    
            // Retained fields survive a partial clear. For example, Clear(false) with RetainBin
            // set empties the stock code but keeps the bin for the next count.
            if (!bRetainStk || ClearAll) { tbStockCode.Clear(); }
            if (!bRetainBin || ClearAll) { tbBin.Clear(); }

            if (showCurrent) { tbCurrentQty.Text = String.Empty; tbStock_LostFocus_lastWhse = String.Empty; tbStock_LostFocus_lastStk = String.Empty; }

            tbQuantity.Clear();

            tbSerial.Clear();
            tbLot.Clear();

            if (tbTicket != null) { tbTicket.Clear(); }

            tbSerial.Enabled = true;
            tbLot.Enabled = true;

            // Only in Allowed mode is the Replace tick reset. In AllowedAndSet mode the user's
            // choice carries over between entries.
            if (cbReplace != null && ReplaceOptions == eReplaceOptions.Allowed) { cbReplace.Checked = false; }

            ClearNoteAndReference(ClearAll);

            if (bd != null)
            {
                if (ClearAll) { bd.Clear(); }
                // The warehouse is cleared on a full clear, and also on every clear unless the
                // first scan is a plate.
                if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.ePlate) { bd.Clear(); }
            }
            bZeroButton = false;

            cChain.FirstFocus(true);
            cChain.ForceFocus();
        }

        /// <summary>
        /// Returns true only when the verification script ends the post early. A completed stock
        /// take still returns false after clearing the fields.
        /// </summary>
        public override Boolean PerformPost()
        {
            Post.Clear();
            // These are set after Post.Clear so that each post starts from the current creation
            // settings.
            Post.CreateBins = bCreateBins;
            Post.CreateLots = bCreateLots;
            Post.CreateSerials = bCreateSerials;

            if (!gmdlChecks.CheckWH(bd)) { return false; }
            if (!gmdlChecks.CheckStk(tbStockCode)) { return false; }
            if (!gmdlChecks.CheckQty(tbQuantity, true)) { return false; }
            // Post.Quantity is read only after CheckQty has processed the quantity field.
            if (Post.Quantity < 0 && !bNegatives) { Window.mBoxError("Negative quantities are not allowed!"); return false; }

            // A zero quantity needs CheckZero when replacing is not allowed, or when the Replace
            // box exists but is unticked. A ticked box lets zero through as a replacement. The two
            // conditions cannot both hold, because cbReplace is null in NotAllowed mode.
            if (Post.Quantity == 0 && ReplaceOptions == eReplaceOptions.NotAllowed) { if (!CheckZero()) { return false; } }
            if (Post.Quantity == 0 && cbReplace != null && cbReplace.Checked == false) { if (!CheckZero()) { return false; } }

            if (!gmdlChecks.CheckBin(tbBin)) { return false; }
            if (!gmdlChecks.CheckSerial(tbSerial)) { return false; }
            if (!gmdlChecks.CheckLot(tbLot)) { return false; }
            if (!gmdlChecks.CheckRef(bf)) { return false; }
            if (tbTicket != null && !gmdlChecks.CheckTicket(tbTicket)) { return false; }

            // With an assumed warehouse there is no warehouse field, so Post.Warehouse is taken
            // from the stock lookup after the field checks. The post stops if that value is empty.
            if (bAssumeWhse)
            {
                if(string.IsNullOrEmpty(GlobalInfo.StockLookup.WarehouseToUse))
                {
                    Window.mBoxError("Warehouse to use unknown!");
                    return false;
                }
                Post.Warehouse = GlobalInfo.StockLookup.WarehouseToUse;
            }
            if (cbReplace != null) { Post.PostDetail.CaptureReplace = cbReplace.Checked; }

            if (!PostVerify()) { return false; }
            // The verification script may end the post. In that case the form does a partial clear
            // without posting.
            if (ScriptResponse == Post.ScriptActionResponse.EndPost) { Clear(false); return true; }

            Post.PerformStockTake();
            // CheckWarnings returns true only when the user declines to continue past warnings,
            // which ends the post with the fields intact.
            if (CheckWarnings()) { return false; }

            // The offer to add the stock code appears only when AddStockCodes is set and the error
            // text contains this exact phrase. The dialog defaults to No.
            if (bAddStock & Post.ErrorsFound && Post.ErrorMessage.Contains("not in stock take table"))
            {
                if (MessageBoxF.Show(Post.ErrorMessage + GlobalInfo.CrLf + "Add stock code to stock take?",
                                     "Stock Take",
                                     MessageBoxButtons.YesNo,
                                     MessageBoxIcon.Question,
                                     MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // After the stock code is selected into the stock take without errors or
                    // warnings, the count is posted once more.
                    Post.PerformSelectStockTake();
                    if (!Post.ErrorsOrWarning)
                    {
                        Post.PerformStockTake();
                        if (CheckWarnings()) { return false; }
                    }
                }
            }

            // If mBoxPostError reports an error, the fields are kept and focus returns to the
            // first field for correction. Otherwise the label is printed, the post is finished off
            // and a partial clear follows.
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
            return false;
        }

        private Boolean CheckZero()
        {
            // For example, with the setting Button and qty 0, this passes only if the zero button
            // was pressed. With Verify, the user must answer Yes in a dialog that defaults to No.
            if (sZeroAllowed == "Yes") { return true; }
            if (sZeroAllowed == "Button" && tbQuantity.ZeroSelected) { return true; }
            if (sZeroAllowed == "Verify")
            {
                if(MessageBoxF.Show("Verify zero quantity?",
                                    "Stock Take",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question,
                                    MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    return true; 
                }
                else
                {
                    return false;
                }
            }

            Window.mBoxError("Zero quantity is not allowed!"); 
            return false;

        }
        /// <summary>
        /// Returns true only when the post produced warnings only and the user declined them. On
        /// acceptance it reposts with warnings ignored and returns false, so PerformPost carries
        /// on.
        /// </summary>
        private Boolean CheckWarnings()
        {
            if (Post.WarningsOnly)
            {
                if (Post.CheckWarnings())
                {
                    Post.ForceIgnoreWarnings = true;
                    Post.PerformStockTake();
                    return false;
                }
                return true;
            }
            return false;
        }

        private void PrintLabel()
        {
            if (!bLabel) { return; }
            GlobalInfo.gblMessage.ShowMessage("Printing label");
            // A local label is generated on the device. Otherwise a STOCK TAKE label request is
            // posted with the ticket attached as an extra value.
            if (bLabelLocal) { mdlPrinting.GenerateLabel("StockTake"); }
            else
            {
                Post.LabelType = "STOCK TAKE";
                gmdlChecks.CheckQty(tbQuantity);
                Post.AddExtra("Ticket", Post.Ticket);
                Post.PerformEDISCL();
                Window.mBoxPostError();
            }
            GlobalInfo.gblMessage.HideMessage();
        }
    }
}
