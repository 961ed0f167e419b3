/*
 * Runs a license plate stock take form: the operator scans plates, each plate is checked and added
 * to a list, and posting sends every listed plate through a stock take and then marks it as taken.
 * Settings read in frm_Load decide whether plates are looked up when entered, whether they are
 * posted at once, and how the warehouse and bin entries are checked against the plate. CheckPlate
 * and LookupLP handle entry, and PerformPost walks the list through PerformOnePost. The shared
 * Post object carries each request and its errors, so each step clears or overwrites its fields
 * before use. Plates picked for reversal are kept in the list with an "R: " prefix, which
 * PerformOnePost strips again.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace SelbeNo
{
    //
    // ===============================================================
    // LP StockTake
    //
    // 18 Feb 2013 - created
    //     
    //
    public class clsFrmLPStockTake : DirectForm
    {
        //
        // ===========================================================
        //
        //
        // Data Members
        //
        AskQueryClass AskQuery;
        /// <summary>
        /// Lookup helper used by LookupLP; it is given this form's AskQuery instance on first use,
        /// so both read the same warehouse and bin results.
        /// </summary>
        gclsLP LP;
        //
        // Page Information
        //
        private string sLastLP;
        //
        // Whse/Bin Verification
        //
        private enum eLPVerify
        {
            Verify,     // LP must match entry
            Correct,    // LP will be corrected, no message
            OpVerify,   // LP mismatch is allowed on operator choice
            Alternate,  // Stock Take on different warehouse
            None        // Whse/Bin not checked
        }
        /// <summary>
        /// Warehouse mode can be any value, but frm_Load never sets the bin mode to Alternate
        /// because its bin switch has no such case.
        /// </summary>
        eLPVerify vWhse;
        eLPVerify vBin;
        //
        // Create New Stock?
        //
        private bool bCreateBins;
        /// <summary>
        /// Passed to Post before every stock take so the posting may create missing lots and
        /// serials.
        /// </summary>
        private bool bCreateLots;
        private bool bCreateSerials;
        /// <summary>
        /// Allows the prompt in PerformOnePost that adds stock codes missing from the stock take
        /// table.
        /// </summary>
        private bool bAddStock;
        //
        //
        // Check LP is TopLevel
        //
        private bool bLPTopLevel;
        //
        //
        // ============================================================
        // Override Clears
        //
        //
        internal override void Clear()
        //
        {
            // A full clear also empties the warehouse and bin entries.
            Clear(true);
        }

        /// <summary>
        /// Clear(false) runs after each post, so warehouse and bin stay filled for the next round
        /// while the plate entry is emptied.
        /// </summary>
        internal override void Clear(bool ClearAll)
        {
            base.Clear(ClearAll);
            //
            if (ClearAll)
            {
                // bd and tbBin exist only when their verify mode is not None, hence the null
                // checks.
                if (bd != null)
                {
                    bd.Clear();
                }
                if (tbBin != null)
                {
                    tbBin.Clear();
                }
            }
            tbLP.Clear();
            cChain.SetFirstFocus();
        }
        //
        //
        // ==========================================================
        // PerformPost - Multi Level
        //
        //
        public override bool PerformPost()
        //
        {
            //
            // Make Sure No Residual Info
            //
            Post.Clear();
            //
            // Last LP Not On List
            //
            if (tbLP.NotEmpty)
            {
                // A plate typed but never validated is checked and listed first. If CheckPlate
                // then posts on its own, tbLP is already empty, so the nested PerformPost skips
                // this branch.
                CheckPlate();
            }
            //
            // Process List
            //
            if (lbList.Items.Count > 0)
            {
                // Entries are posted in list order; one plate failing only shows its error and
                // does not stop the rest.
                for (int i = 1; i <= lbList.Items.Count; i ++)
                {
                    Post.Plate = lbList.Items[i-1].ToString();
                    PerformOnePost();
                }
            }
            // Hides the last progress message left by PerformOnePost.
            GlobalInfo.gblMessage.HideMessage();
            //
            // Reprint
            //
            if (cbReprint != null && cbReprint.Checked)
            {
                //
                // Unless Label Flag is Fixed, put in Container
                //
                Post.Plate = tbLPParent.Text;
                // The reprint box exists only when LabelFlag is not NotRequired; the label goes to
                // the parent plate using either the fixed code or the container.
                if (LabelFlag == eLabelFlag.Fixed)
                {
                    Post.LabelCode = LabelCode;
                }
                else
                {
                    Post.LabelCode = Post.Container;
                }
                Post.PerformEDISCL();
            }
            //
            // Start New Round
            //
            Clear(false);
            // Always returns true; per-plate failures are reported by message boxes only.
            return true;
            //
            //
        }
        //
        //
        // ============================================================
        // Post This LP
        //
        private void PerformOnePost()
        {
            //
            // Check for Reversal
            //
            bool Reverse = false;
            // List entries look like "R: LP1", so Substring(3) leaves "LP1".
            if (Post.Plate.StartsWith("R:"))
            {
                Reverse = true;
                Post.Plate = Post.Plate.Substring(3);
            }
            //
            // Check LP
            //
            string Title = "License Plate - " + Post.Plate;
            GlobalInfo.gblMessage.ShowMessage("Checking " + Title);
            // Top-level checking in the query follows the LPTopLevel setting.
            AskQuery.DisableLPTopLevelRequired = !bLPTopLevel;
            gclsXML Request;
            if (Reverse)
            {
                // The query type decides whether the response posts a stock take or its reversal.
                Request = AskQuery.LPQuery(Post.Plate, "ReverseStockTake");
            }
            else
            {
                Request = AskQuery.LPQuery(Post.Plate, "StockTake");
            }
            //
            string Response = GlobalInfo.SYSPRO.Query("EDILPQ", Request.XMLString);
            //
            XmlDocument Document = new XmlDocument();
            // A response that is not valid XML is ignored here, leaving an empty document.
            try
            {
                Document.Load(new StringReader(Response));
            }
            // ReSharper disable EmptyGeneralCatchClause
            catch { }
            // ReSharper restore EmptyGeneralCatchClause
            XmlNodeList Errors = Document.GetElementsByTagName("ErrorDescription");
            GlobalInfo.gblMessage.HideMessage();
            // Only the first error is shown and the plate is skipped with nothing posted.
            if (Errors.Count > 0)
            {
                Window.mBoxError(Errors.Item(0).InnerXml, Title);
                return;
            }
            //
            // Post Stock Take
            //
            GlobalInfo.gblMessage.ShowMessage("Performing Stock Take - " + Post.Plate);
            // The Errors list is reused to hold WarehouseCode nodes; the first one supplies the
            // warehouse for the post.
            Errors = Document.GetElementsByTagName("WarehouseCode");
            Post.Warehouse = Errors.Item(0).InnerXml;
            // If Alternative - Correct the XML string
            if (vWhse == eLPVerify.Alternate)
            {
                // In Alternate mode every child of the first WarehouseCode element gets the
                // entered warehouse, and the rewritten XML is what gets posted, so stock is taken
                // into that warehouse.
                XmlNode WHNode = Errors.Item(0).FirstChild;
                while (WHNode != null)
                {
                    WHNode.InnerText = bd.Text.Trim();
                    WHNode = WHNode.NextSibling;
                }   
                Response = Document.OuterXml;
            }
            Post.CreateBins = bCreateBins;
            Post.CreateLots = bCreateLots;
            Post.CreateSerials = bCreateSerials;
            // Post.ErrorMessage from this call drives the add-stock check below.
            Post.PerformStockTake(Response);
            //
            // If Add Items Not in Stock take and enabled
            //
            if (bAddStock && Post.ErrorMessage.Contains("not in stock take table") &&
                MessageBoxF.Show(Post.ErrorMessage + GlobalInfo.CrLf + "Add stock code(s) to stock take?",
                                  "Stock Take", 
                                   MessageBoxButtons.YesNo, 
                                   MessageBoxIcon.Question, 
                                   MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                Request = AskQuery.LPQuery(Post.Plate, "StockTakeAdd");
                //
                //
                string Response2 = GlobalInfo.SYSPRO.Query("EDILPQ", Request.XMLString);
                Post.PerformSelectStockTake(Response2);
                if (!Post.ErrorsOrWarning)
                {
                    Post.PerformStockTake(Response);
                }
            }
            // Any error left in Post stops the plate before the license plate master is marked.
            if (Window.mBoxPostError(Title))
            {
                return;
            }
            //
            // Update License Plate as Stock Taken
            //
            Post.Action = "Take";
            // Reversals mark the plate with ReverseTake instead of Take.
            if (Reverse)
            {
                Post.Action = "ReverseTake";
            }
            Post.PerformLPMaster();
            // The result is only shown; nothing follows in this method.
            Window.mBoxPostError(Title);
            //
            //
        }
        //
        //
        // ============================================================
        // Handle Validate -
        //
        public void HandleValidate(string Name, ref bool Cancel)
        //
        {
            // Validation events for other forms are ignored.
            if (base.Name != gmdlMain.CurrentForm)
            {
                return;
            }
            switch (Name)
            {
                case "tbLP":
                    // The plate is rechecked only when its text changed since the last check, so
                    // leaving the field again with the same value does not repeat prompts.
                    if (tbLP.Text != sLastLP)
                    {
                        // Cancel is set when the check fails.
                        Cancel = !CheckPlate();
                        sLastLP = tbLP.Text;
                    }
                    break;
                default:
                    // Validating any other field resets the remembered plate so the next plate
                    // validation checks again.
                    sLastLP = string.Empty;
                    break;
            }
        }
        //
        //
        // ===========================================================
        // Check Plate
        //
        private bool CheckPlate()
        //
        {
            //
            // Check Plate Number
            //
            if (!gmdlChecks.CheckLP(tbLP))
            {
                // When CheckLP returns false nothing is listed, yet validation is not cancelled.
                return true;
            }
            string Plate = tbLP.Text.Trim();
            //
            // Check If Already On List
            //
            if (OnList(Plate))
            {
                // Duplicates are refused, so a plate is posted at most once per round.
                Window.mBoxError("Already on the list");
                return false;
            }
            bool Reverse = false;
            // With LPCheck None the plate is listed unchecked and problems appear only at post
            // time.
            if (LPCheck != eLPCheck.None)
            {
                //
                // Look Up License Plate
                //
                if (!LookupLP(tbLP.Text, ref Reverse))
                {
                    return false;
                }
            }
            if (Reverse)
            {
                // The "R: " prefix is read back by PerformOnePost.
                AddToList("R: " + Plate);
            }
            else
            {
                AddToList(Plate);
            }
            tbLP.Clear();
            // In Post mode each accepted plate is posted at once instead of building a list.
            if (LPCheck == eLPCheck.Post)
            {
                PerformPost();
            }
            else
            {
                tbLP.Focus();
            }
            return true;
            //
            //
        }
        //
        //
        // ============================================================
        // Constructor = called by Main
        //
        public clsFrmLPStockTake()
            : base(gclsInfo.eProgram.eLPStockTake)
        {
            //
            // Access to AskQuery Class
            //
            AskQuery = new AskQueryClass();
            // LookupLP reuses this single lookup object for every plate.
            LP = new gclsLP();
            //
            // Create / initialize page members
            //
            sLastLP = string.Empty;
            //
            //
            // Event Handlers
            //
            Load += new EventHandler(frm_Load);
            // frm_Load is attached before Start, so the handler is ready for the form's load.
            Start("LPStockTake", "LP Stock Take");
            //
        }
        //
        //
        // =========================================================
        // Load - initialize the page info
        // 
        private void frm_Load(object sender, EventArgs e)
        //
        {
            //
            // Start Loading the Page
            //
            if (!StartLoad())
            {
                // A failed StartLoad stops the rest of the setup.
                return;
            }
            //
            // Set additional fields on a per page basis
            // Check if Whse, Bin or Stock needs to be created
            //
            ClearWH = false;
            ClearBin = false;
            // Read once per load and reused for every post.
            bCreateBins = GlobalInfo.Info.IsYes("CreateBins", "", gclsInfo.eProgram.eLPStockTake);
            bCreateLots = GlobalInfo.Info.IsYes("CreateLots", "", gclsInfo.eProgram.eLPStockTake);
            bCreateSerials = GlobalInfo.Info.IsYes("CreateSerials", "", gclsInfo.eProgram.eLPStockTake);
            bAddStock = GlobalInfo.Info.IsYes("AddStockCodes", "", gclsInfo.eProgram.eLPStockTake);
            //
            // Check LP is Top Level
            //
            bLPTopLevel = GlobalInfo.Info.IsNotNo("LPTopLevel", "", gclsInfo.eProgram.eLPStockTake);
            //
            // Reprint
            //
            SetLabelFlagandCode(eLabelFlag.NotRequired);
            //  
            // Control Booleans
            //
            string LP = GlobalInfo.Info.FindIfExists("Check", "", gclsInfo.eProgram.eLPStockTake, "None");
            // Missing or unknown values fall back to None.
            switch (LP)
            {
                case "Check":
                    LPCheck = eLPCheck.Check;
                    break;
                case "Post":
                    LPCheck = eLPCheck.Post;
                    break;
                default:
                    LPCheck = eLPCheck.None;
                    break;
            }
            // 
            // Whse / Bin Default
            //
            string WH = GlobalInfo.Info.FindInfoString("Whse", "", gclsInfo.eProgram.eLPStockTake);
            // Only these four strings select a mode; anything else disables warehouse checking.
            switch (WH)
            {
                case "Verify":
                    vWhse = eLPVerify.Verify;
                    break;
                case "Correct":
                    vWhse = eLPVerify.Correct;
                    break;
                case "Operator":
                    vWhse = eLPVerify.OpVerify;
                    break;
                case "Alternate":
                    vWhse = eLPVerify.Alternate;
                    break;
                default:
                    vWhse = eLPVerify.None;
                    break;
            }
            //
            string Bin = GlobalInfo.Info.FindInfoString("Bin", "", gclsInfo.eProgram.eLPStockTake);
            // Bin has no Alternate case, so such a setting disables bin checking.
            switch (Bin)
            {
                case "Verify":
                    vBin = eLPVerify.Verify;
                    break;
                case "Correct":
                    vBin = eLPVerify.Correct;
                    break;
                case "Operator":
                    vBin = eLPVerify.OpVerify;
                    break;
                default:
                    vBin = eLPVerify.None;
                    break;
            }
            //
            // Create Acceptable Fields
            //
            if (vWhse != eLPVerify.None)
            {
                // Fields exist only when checked; CheckItem also returns true at once for None.
                bd = cChain.CreateTB(eFieldType.Warehouse);
            }
            if (vBin != eLPVerify.None)
            {
                tbBin = cChain.CreateTB(eFieldType.Bin);
            }
            tbLP = cChain.CreateTB(eFieldType.Plate);
            //
            // List Boxes
            //
            Panel LB = AddListBox("Selected LPs");
            // In Post mode plates never stay on the list, so the list panel gets zero height.
            if (LPCheck == eLPCheck.Post)
            {
                LB.Height = 0;
            }
            //
            //
            cChain.MoveAfterDirectScan = true;
            //
            // Print Options
            //
            if (LabelFlag != eLabelFlag.NotRequired)
            {
                // The reprint box is created only when a label is needed.
                cbReprint = cChain.CreateCB("Reprint", "Reprint Label?");
            }
            //
            // Description Logic
            //
            cChain.ValidatePlate += HandleValidate;
            //
            // End Load
            //
            EndLoad();
            // frm_Activated is called directly once loading ends.
            frm_Activated(sender, e);
            //
        }
        //
        //
        // ==============================================================
        // Look Up LP
        //
        private bool LookupLP(string Plate, ref bool Reverse)
        //
        {
            GlobalInfo.gblMessage.ShowMessage(LP.ShowMesssage(Plate));
            Post.Clear();
            // The AskQuery instance is shared, so the warehouse and bin compared below come from
            // this lookup.
            if (LP.AskQuery == null)
            {
                LP.AskQuery = AskQuery;
            }
            // These flags choose what LP.LookupLP verifies; top-level checking follows the
            // setting.
            LP.CheckActive = true;
            LP.CheckStock = true;
            LP.CheckStockTake = true;
            LP.CheckTopPlate = bLPTopLevel;
            LP.CheckWarehouse = true;
            //
            bool Result = LP.LookupLP(Plate);
            GlobalInfo.gblMessage.HideMessage();
            // On SYSPRO 7 or later a plate already in a stock take may be reversed. Yes overrides
            // a failed lookup and marks the reversal; No rejects the plate with no error shown.
            if (LP.StockTakeInProcess && GlobalInfo.Info.SYSPROVersion >= 7)
            {
                if (MessageBoxF.Show("Stock take in process for license plate - Reverse?", 
                    "Stock Take",
			        MessageBoxButtons.YesNo, 
                    MessageBoxIcon.Question, 
                    MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    Result = true;
                    Reverse = true;
                }
                else
                {
                    return false;
                }
            }
            // Shows the lookup error with a heading built for this plate.
            if (!Result)
            {
                Window.mBoxError(LP.ErrorMessage, LP.ErrorHeader(Plate));
                return false;
            }
            // The warehouse is checked before the bin; a failure skips the bin check.
            if (Result && bd != null)
            {
                Result = CheckItem(vWhse, bd.Text, AskQuery.Warehouse, "Warehouse");
            }
            if (Result && tbBin != null)
            {
                Result = CheckItem(vBin, tbBin.Text, AskQuery.Bin, "Bin");
            }
            return Result;
            //
        }
        //
        private bool CheckItem(eLPVerify vCheck,
                               string Info,
                               string LPInfo,
                               string Message)
        //
        {
            //
            // Check None or Alternate
            //
            if (vCheck == eLPVerify.None)
            {
                // None and Alternate accept any value without comparing.
                return true;
            }
            if (vCheck == eLPVerify.Alternate)
            {
                return true;
            }
            // A matching value needs no correction.
            if (Info == LPInfo)
            {
                return true;
            }
            //
            // Process Verify or Correct
            //
            // ReSharper disable SwitchStatementMissingSomeCases
            switch (vCheck)
            // ReSharper restore SwitchStatementMissingSomeCases
            {
                // Verify rejects the mismatch and shows the plate's recorded value.
                case eLPVerify.Verify:
                    Window.mBoxError("Mismatch on " + Message + " - LP marked as " + LPInfo);
                    return false;
                // OpVerify offers correction with Yes as the default; answering Yes falls through
                // to the correction, and Correct always reaches it with no message.
                case eLPVerify.OpVerify:
                    if (MessageBoxF.Show("Mismatch on " + Message + " - LP marked as " + LPInfo + GlobalInfo.CrLf + "Allow correction?",
                        "LP Stock Take",
                       MessageBoxButtons.YesNo,
                       MessageBoxIcon.Question,
                       MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {
                        return false;
                    }
                    break;
            }
            //
            // Perform Warehouse Correction
            //
            Post.Clear();
            Post.Plate = tbLP.Text;
            // The Message text, "Bin" or "Warehouse", chooses which field is corrected.
            if (Message == "Bin")
            {
                Post.Bin = Info;
            }
            else
            {
                Post.Warehouse = Info;
            }
            // Returns true only when the update reports no error.
            Post.Action = "Update";
            Post.PerformLPMaster();
            //            
            return !Window.mBoxPostError();
            //
            //
        }
    }
}
