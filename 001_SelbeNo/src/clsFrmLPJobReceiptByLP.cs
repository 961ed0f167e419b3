/*
 * Receives finished job output by license plate. The operator scans plates, and each is looked up
 * to find its job. The operation, bin, cost, reference and note are then checked and a job receipt
 * is posted, after which the plate's master and detail records are updated and carton or plate
 * labels may be printed. Settings read in frm_Load choose between posting each scanned plate at
 * once and queuing plates in a list box, and, with summary posting, one combined receipt for a
 * list of plates from the same job. Post, AskQuery, sJob and sBin are shared across the posting
 * helpers and reset by Clear.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SelbeNo.myControls;

namespace SelbeNo
{
    public class clsFrmLPJobReceiptByLP : DirectForm
    {
        AskQueryClass AskQuery;
        gclsLP LP;

        string sLabel;
        string sLPLabel;

        /// <summary>
        /// When true, listed plates are added together into one receipt and then updated one by
        /// one; frm_Load turns it off when the form posts plates directly.
        /// </summary>
        bool bSummaryPosting;
        string sJob;
        string sBin;
        string sComplete;

        bool bAllowComplete;

        CheckBox cbComplete;

        clsJobUtilities Job;

        // 29-Sep-2014 New for cost true-up
        myTextbox tbCost;

        // New for interop to track posting mode
        bool bInterop;

        // cl 05-Sep-2014 New Clear that doesn't clear list box
        internal override void Clear() { Clear(true); }
        /// <summary>
        /// Resets per-batch state: sJob is emptied so the next summary batch accepts any job for
        /// its first plate, and sBin is emptied so PostOne goes back to each plate's own bin.
        /// </summary>
        internal override void Clear(bool ClearAll)
        {
            base.Clear(ClearAll);

            sJob = string.Empty;
            sBin = string.Empty;

            tbLP.Clear();
            tbBin.Clear();

            ClearTB(tbCost); // 29-Sep-2014

            if (cbComplete != null)
            {
                // Restores the default tick: e.g. a Complete setting ending in "Yes" starts each
                // receipt ticked, and any other value starts it unticked.
                cbComplete.Checked = sComplete.EndsWith("Yes");
            }

            cChain.SetFirstFocus(); // 10-Oct-2014 Fix

        }

        /// <summary>
        /// Validates the screen, then posts every listed plate (or the plate in the field when the
        /// list is empty) and clears the form. Returns false as soon as a check fails or the
        /// summary receipt fails; a single plate that fails is reported and skipped, and the call
        /// still returns true.
        /// </summary>
        public override bool PerformPost()
        {
            // Post is cleared first so summary posting adds up plate quantities from a fresh state
            // and reuses nothing from the previous receipt.
            Post.Clear();
            Post.RealTimeGL = RealTime;
            Post.Basis = Job.Basis;

            // Check Plate --------------------------------------------
            if (lbList.Items.Count == 0)
            {
                // With plates already listed the plate field may be empty, so it is checked only
                // when it supplies the plate to post.
                if (!gmdlChecks.CheckLP(tbLP)) { return false; }
            }

            // Check Operation ---------------------------------------
            bInterop = false;
            // tbOperation exists only when an operation is asked for; otherwise no operation is
            // checked and bInterop stays false.
            if (tbOperation != null)
            {
                if (!gmdlChecks.CheckOperation(tbOperation)) { return false; }
                if (!Job.CheckJobOperation(Job.LastJob, Convert.ToInt32(tbOperation.Text), Post.Quantity))
                {
                    tbOperation.Focus();
                    return false;
                }

                // Any operation short of the last marks an inter-operation receipt: e.g. operation
                // 3 of 5 sets bInterop, so PostJob skips the receipt and PostLP stops after the
                // master update.
                if (Job.Operation > 0 && Job.Operation != Job.TotalOps) { bInterop = true; }
            }

            // Check Bin  ------------------------------------------------

            if (!gmdlChecks.CheckBin(tbBin, AskQuery.Warehouse))
            {
                return false;
            }
            // The bin left in Post.Bin after the check is kept in sBin so PostOne applies it to
            // every plate instead of each plate's own bin.
            sBin = Post.Bin;

            // Check Cost ----------------------------------------------- 29-Sep-2014
            if (!Job.CheckCost(tbCost))
            {
                Window.mBoxError(Job.Error, "Validation Error");
                tbCost.Focus(); return false;
            }

            // Check References ------------------------------------------
            if (!gmdlChecks.CheckRef(bf))
            {
                return false;
            }
            if (!gmdlChecks.CheckNote(tbNote))
            {
                return false;
            }

            // Only a setting containing "Confirm" asks again before marking the job complete; No,
            // which is the default button, cancels the whole post.
            if (cbComplete != null && cbComplete.Checked && sComplete.Contains("Confirm"))
            {
                if (MessageBox.Show("Confirm completion of job", "Job Complete?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    return false;
                }
            }

            // Log information for plate execution
            string complete = "N";
            // Without the check box, the flag comes from the fifth character of the setting: e.g.
            // the default "SendNo" gives "N". A setting of four characters or fewer leaves "N".
            if (cbComplete != null)
            {
                complete = "N";
                if (cbComplete.Checked) { complete = "Y"; }
            }
            else if (sComplete.Length > 4) { complete = sComplete.Substring(4, 1); } // 27-Jul-2017

            // JobComplete
            Post.AddExtraXMLIn("JobComplete", complete);

            // The plate in the field is queued only once every check has passed, so a refused
            // post leaves nothing queued.
            if (lbList.Items.Count == 0) { AddToList(tbLP.Text); }

            // 21-May-2014 New - post job as each plate or total jobs
            bool[] bPlateOK = new bool[lbList.Items.Count];
            // bPlateOK[i - 1] records whether plate i passed PostOne, so the summary pass below
            // updates only the plates that passed.
            if (lbList.Items.Count > 0)
            {
                string pp = string.Empty;
                for (int i = 1; i <= lbList.Items.Count; i++)
                {
                    pp = lbList.Items[i - 1].ToString();

                    GlobalInfo.gblMessage.ShowMessage("Checking plate " + pp);
                    // A plate that fails lookup or posting is skipped and the rest still post.
                    bPlateOK[i - 1] = PostOne(pp);
                    GlobalInfo.gblMessage.HideMessage();
                }
            }
            // In summary mode PostOne only added up quantities, so the single receipt is posted
            // here and then each accepted plate is updated; a failed receipt stops before any
            // plate is touched.
            if (bSummaryPosting)
            {
                if (!PostJob()) { return false; }

                string pp = string.Empty;

                for (int i = 1; i <= lbList.Items.Count; i++)
                {
                    pp = lbList.Items[i - 1].ToString();

                    if (!bPlateOK[i - 1]) { continue; }
                    GlobalInfo.gblMessage.ShowMessage("Updating plate " + pp);
                    PostLP(pp);
                    GlobalInfo.gblMessage.HideMessage();
                }
            }
            Clear(true);
            return true;
        }

        /// <summary>
        /// Posts one plate: LookupLP loads it into AskQuery, then the job, warehouse, bin and
        /// quantity are copied into Post. In summary mode it only adds the plate's quantity and
        /// returns; e.g. plates of 10 and 15 give one receipt of 25. Otherwise it posts the receipt
        /// and updates the plate.
        /// </summary>
        bool PostOne(string LP)
        {
            if (!LookupLP(LP, false)) { return false; }

            // 05-Sep-2014 New
            Post.Job = AskQuery.Job;
            Post.Warehouse = AskQuery.Warehouse;

            // 18-Sep-2014 Opertor adjusts Bin on posting, up to Job For Inventory option
            // If Bin is already set, summary posting
            if (string.IsNullOrEmpty(sBin)) { Post.Bin = AskQuery.Bin; }
            else { Post.Bin = sBin; }

            if (bSummaryPosting)
            {
                Post.Quantity = Post.Quantity + AskQuery.Quantity;
                return true;
            }
            Post.Quantity = AskQuery.Quantity;

            // If posting at this point,
            if (!PostJob()) { return false; }
            return PostLP(LP);
        }

        /// <summary>
        /// Runs the auto issue and auto labour steps, then the receipt and an optional carton
        /// label. Inter-operation receipts return true after the labour step without receiving
        /// anything. Post.Lot is emptied first so the issue steps start without the previous
        /// receipt's lot.
        /// </summary>
        bool PostJob()
        {
            // 11-Sep-2014 Fix for transfers not abort in job issue posting 
            Post.Lot = string.Empty;

            // A failed auto issue also hides the progress message shown by the caller.
            if (!Job.PerformAutoIssue()) { GlobalInfo.gblMessage.HideMessage(); return false; }

            // 11-APR-2011 Tidy -- this checks goods-to-receive vs labour performed
            if (!Job.PerformAutoLabor()) { return false; }

            // InterOp : Check if interop, if so exit
            if (bInterop) { return true; }

            // Passed validations
            Post.PerformJobReceipt("EDITJR");
            if (Window.mBoxPostError("Processing plate : " + LP)) { return false; }

            Post.Lot = Post.GetXMLTagString("Lot");

            // printing of labels for output containers
            if (!string.IsNullOrEmpty(sLabel))
            {
                // A carton label is printed only when a LabelCode is set for this program.
                GlobalInfo.gblMessage.ShowMessage("Printing Carton Label");

                Post.LabelType = "Job Receipt"; Post.LabelCode = sLabel;

                Post.LabelCount = 1;

                Post.PerformEDISCL();


                if (Window.mBoxPostError("Processing Plate : " + LP)) { return false; ; }
            }
            return true;
        }

        // Update LP to show job
        bool PostLP(string LP)
        {
            // 18-Sep-2014 Update Plate includes warehouse and bin - do not overwrite Bin on Plate update ie used for Job LP Move
            if (!UpdatePlate(LP)) { return false; }

            if (bInterop) { return true; } // Interop exits after job, doesn't update LP to new job inforamtion

            // 05-Sep-2014New
            Post.ParentPlate = LP;
            // With ParentPlate set to the plate and Plate empty, the Update goes to the plate's
            // detail rather than its master, carrying AskQuery's stock code and a quantity of 0.
            Post.Plate = string.Empty;

            Post.StockCode = AskQuery.StockCode;
            Post.Quantity = 0;
            Post.Action = "Update";
            Post.PerformLPDetail();
            if (Window.mBoxPostError("Processing Plate : " + LP)) { return false; }

            // op printing of labels for output containers - LP
            if (!string.IsNullOrEmpty(sLPLabel))
            {
                GlobalInfo.gblMessage.ShowMessage("Printing LP Label");

                // Plate is set to the plate only for the label, since the detail update above
                // needed it empty.
                Post.Plate = LP;

                Post.LabelType = "License Plate"; Post.LabelCode = sLPLabel;

                Post.LabelCount = 1;

                Post.PerformEDISCL();
                if (Window.mBoxPostError("Processing Plate : " + LP)) { return false; ; }
            }
            return true;
        }

        /// <summary>
        /// Master update: Plate holds the plate, and ParentPlate is emptied so a detail setting
        /// left by an earlier step does not carry over. Returns true when no post error was
        /// reported.
        /// </summary>
        bool UpdatePlate(string LP)
        {
            // 05-Sep-2014
            Post.ParentPlate = string.Empty;
            Post.Plate = LP;
            Post.Action = "Update";
            Post.PerformLPMaster();

            return !Window.mBoxPostError("Updating plate : " + LP);
        }

        /// <summary>
        /// Returns false only to keep focus in the plate field. A plate the field check rejects
        /// does not block leaving the field, while a plate already listed is refused. In Check mode
        /// the plate is looked up and queued, and the field is emptied for the next scan; in Post
        /// mode nothing more happens here and PerformPost handles the plate.
        /// </summary>
        bool CheckPlate()
        {
            if (!gmdlChecks.CheckLP(tbLP)) { return true; }
            string sTempLP = tbLP.Text.Trim();

            if (OnList(sTempLP))
            {
                Window.mBoxError("Already on the list");
                return false;
            }

            Post.Clear();
            if (LPCheck != eLPCheck.Post)
            {
                if (!LookupLP(sTempLP, true)) { return false; }
            }

            if (LPCheck != eLPCheck.Post)
            {
                AddToList(sTempLP);

                tbLP.Clear();
                tbLP.Focus();
            }
            return true;
        }

        public void HandleValidate(string Name, ref bool Cancel)
        {
            // Acts only when this form is the current form; otherwise Cancel is left as it was.
            if (this.Name != gmdlMain.CurrentForm) { return; }
            Cancel = !CheckPlate();
        }

        /// <summary>
        /// Creates the helpers and hooks Load before Start, so frm_Load reads the settings and
        /// builds the fields once the form loads.
        /// </summary>
        public clsFrmLPJobReceiptByLP()
            : base(gclsInfo.eProgram.eLPJobReceiptByLP)
        {
            AskQuery = new AskQueryClass();
            LP = new gclsLP();

            sLabel = string.Empty;
            sLPLabel = string.Empty;

            sJob = string.Empty;
            sBin = string.Empty;

            sComplete = string.Empty;

            Job = new clsJobUtilities();

            this.Load += new System.EventHandler(this.frm_Load);
            this.Start("LPJobReceiptByLP", "LP Job Receipt By LP");
        }

        private void frm_Load(object sender, EventArgs e)
        {
            if (!StartLoad()) { return; }

            sLabel = GlobalInfo.Info.FindInfoString("LabelCode", string.Empty, EProgram);
            sLPLabel = GlobalInfo.Info.FindInfoString("LPLabelCode", string.Empty, EProgram);

            // cl 26-Sep-2014 Info now in clsJobUtilities

            bSummaryPosting = GlobalInfo.Info.IsValue("Summary", "Posting");

            // 30-Aug-2014 cl - New
            Job.Basis = GlobalInfo.Info.FindInfoString("CostBasis", string.Empty, gclsInfo.eProgram.eJobReceipts);
            Job.ZeroCostOK = GlobalInfo.Info.FindInfoString("ZeroCost", string.Empty, gclsInfo.eProgram.eJobReceipts) == "Allowed";
            Job.AutoIssue = GlobalInfo.Info.IsNotNo("AutoIssue", string.Empty, gclsInfo.eProgram.eJobReceipts);

            Job.AutoIssueBin = GlobalInfo.Info.FindInfoString("AutoIssueBin", string.Empty, gclsInfo.eProgram.eJobReceipts);
            Job.IssueCompletedAllocations = GlobalInfo.Info.IsYes("AutoIssueComplete", string.Empty, gclsInfo.eProgram.eJobReceipts);
            Job.IssueToMaxOutstanding = GlobalInfo.Info.IsNotNo("IssueToMax", string.Empty, gclsInfo.eProgram.eJobReceipts);
            Job.AutoIssueWhseBin = GlobalInfo.Info.IsYes("IssueUseWhseBin", string.Empty, gclsInfo.eProgram.eJobReceipts);
            Job.NoMaterialOK = !GlobalInfo.Info.IsYes("IssueNoMaterialAbort", string.Empty, gclsInfo.eProgram.eJobReceipts);

            // Whether to ask for an issue bin is decided only when neither a fixed issue bin nor
            // the warehouse bin is configured; otherwise AutoIssueAskBin keeps its existing value.
            if (string.IsNullOrEmpty(Job.AutoIssueBin) && !Job.AutoIssueWhseBin)
            {
                Job.AutoIssueAskBin = !GlobalInfo.Info.IsYes("AutoDepleteKits", "", gclsInfo.eProgram.eUniversal);
            }

            Job.AutoIssueLotsSerialsFlag = GlobalInfo.Info.FindInfoString("Check", string.Empty, GlobalInfo.gblProgram);
            // A missing Check setting counts as "No"; AutoIssueCheck is then on whenever the flag
            // is not "No", and otherwise follows AutoIssueAskBin.
            if (string.IsNullOrEmpty(Job.AutoIssueLotsSerialsFlag)) { Job.AutoIssueLotsSerialsFlag = "No"; }
            
            // 09-Nov-2014 Fix ,used AutoIssue instead of AskBin in the following line
            Job.AutoIssueCheck = (Job.AutoIssueLotsSerialsFlag != "No") ? true : Job.AutoIssueAskBin;

            Job.AutoLabor = GlobalInfo.Info.IsYes("AutoLabor", string.Empty, gclsInfo.eProgram.eJobReceipts);
            Job.Employee = GlobalInfo.Info.FindInfoString("LaborEmployee", string.Empty, gclsInfo.eProgram.eJobReceipts);
            Job.Complete = GlobalInfo.Info.IsYes("LaborComplete", string.Empty, gclsInfo.eProgram.eJobReceipts);

            sComplete = GlobalInfo.Info.FindInfoString("Complete", string.Empty, gclsInfo.eProgram.eJobReceipts);
            // An empty Complete setting defaults to "SendNo": no check box is shown, and
            // JobComplete is sent as "N".
            if (sComplete.Length == 0) { sComplete = "SendNo"; }

            bAllowComplete = GlobalInfo.Info.IsYes("AllowComplete", string.Empty, gclsInfo.eProgram.eJobReceipts);

            // 11-Sep-2014 Provide for use of record for next operation to be completed
            string sOperation = GlobalInfo.Info.FindInfoString("Operation", string.Empty, EProgram).ToLower();

            // The setting is lowered first, so "Yes" and "YES" both mean Ask; any value other than
            // yes or last means no operation is needed.
            switch (sOperation)
            {
                case "yes":
                    Job.eOperation = clsJobUtilities.OperationFlag.Ask;
                    break;

                case "last":
                    Job.eOperation = clsJobUtilities.OperationFlag.UseLast;
                    break;

                default:
                    Job.eOperation = clsJobUtilities.OperationFlag.NotRequired;
                    break;
            }

            // Ask puts plate validation in Check mode, which looks each plate up as it is scanned
            // and so fills the AskQuery.Operation that tbOperation_Event compares against; the
            // other choices use Post mode.
            if (Job.eOperation == clsJobUtilities.OperationFlag.Ask)
            {
                SetLPCheck(eLPCheck.Check);
            }
            else { SetLPCheck(eLPCheck.Post); }

            tbLP = cChain.CreateTB(eFieldType.Plate);

            if (Job.OperationAsk) { tbOperation = cChain.CreateTB(eFieldType.Operation); } // 11-Sep-2014

            tbBin = cChain.CreateTB(eFieldType.Bin);

            // 29-Sep-2014 New - Cost change with Job Receipt
            if (Job.Basis == "M") { tbCost = cChain.CreateTB(eFieldType.Other, "Cost", "Receipt Cost"); }

            // The check box exists only for settings starting with "Ask"; with any other setting,
            // PerformPost takes the fifth character instead.
            if (sComplete.StartsWith("Ask"))
            {
                cbComplete = cChain.CreateCB("Complete", "Job complete?");
            }
            bf = cChain.CreateTB(eFieldType.Reference);
            tbNote = cChain.CreateTB(eFieldType.Notation);

            // 21-May-2014 Changed to allow selection of condition for summary posting of all
            ListBoxEditor ListBox = AddListBox("Selected LPs");

            // In Post mode plates are never queued, so the list is hidden by giving it zero
            // height, and summary posting is turned off.
            if (LPCheck == eLPCheck.Post)
            {
                ListBox.Height = 0;
                bSummaryPosting = false;
            }
            else if (bSummaryPosting) { LPCheck = eLPCheck.Check; }

            cChain.ValidatePlate += new ControlChain.ValidateEventHandler(HandleValidate);
            cChain.OperationEvent += new ControlChain.EventHandlerWithCancel(tbOperation_Event);

            EndLoad();

            frm_Activated(sender, e);
        }

        /// <summary>
        /// Looks a plate up into AskQuery and refuses it, with a message, when the lookup fails,
        /// when the plate has no job, when its first line already has a lot (taken as already
        /// received), or, in summary mode, when its job differs from the batch's.
        /// </summary>
        bool LookupLP(string Plate, bool ShowMessage)
        {
            if (ShowMessage) { GlobalInfo.gblMessage.ShowMessage(LP.ShowMesssage(Plate)); }

            // 10-Sep-2012 Warehouse test failed if H check before L check ??
            // 04-Mar-2014 Check warehouse true by default, fails for packout
            if (LP.AskQuery == null) { LP.AskQuery = AskQuery; }
            // Every lookup checks active status, stock, stock take, top plate and warehouse.
            LP.CheckActive = true;
            LP.CheckStock = true;
            LP.CheckStockTake = true;
            LP.CheckTopPlate = true;
            LP.CheckWarehouse = true;

            bool bResult = LP.LookupLP(Plate);
            if (ShowMessage) { GlobalInfo.gblMessage.HideMessage(); }

            if (!bResult) { Window.mBoxError(LP.ErrorMessage, LP.ErrorHeader(Plate)); return false; }

            if (string.IsNullOrEmpty(AskQuery.Job))
            {
                Window.mBoxError("No job assigned to license plate", LP.ErrorHeader(Plate));
                return false;
            }

            if (!string.IsNullOrEmpty(AskQuery.LineDetails[0].Lot))
            {
                Window.mBoxError("License plate already received", LP.ErrorHeader(Plate));
                return false;
            }

            if (Job.OperationAsk) { Job.LookupJob(AskQuery.Job); }

            // Check that all Job/Order numbers are the same
            if (bSummaryPosting)
            {
                // The first plate of a summary batch fixes sJob; e.g. after a plate for job 100, a
                // plate for job 200 is refused until Clear empties sJob.
                if (string.IsNullOrEmpty(sJob))
                {
                    sJob = AskQuery.Job;
                }
                else if (sJob != AskQuery.Job)
                {
                    Window.mBoxError("License plate for a different job", LP.ErrorHeader(Plate));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks an entered operation against the job with quantity 0, and then against the plate:
        /// an operation at or below the plate's recorded one is refused, e.g. with the plate at 20,
        /// entering 20 or 10 fails. Errors are shown without blocking and keep focus in the field;
        /// a valid operation updates the bin field.
        /// </summary>
        void tbOperation_Event(ref bool Cancel)
        {
            string sMsg = string.Empty;
            int iOp = 0;

            if (tbOperation.Empty) { sMsg = "Operation required"; }
            else
            {
                iOp = Convert.ToInt32(tbOperation.Text);
                Job.CheckJobOperation(Job.LastJob, iOp, 0, ref sMsg);
            }

            if (string.IsNullOrEmpty(sMsg) && iOp <= AskQuery.Operation)
            {
                sMsg = "Operation already performed on plate";
            }

            if (!string.IsNullOrEmpty(sMsg))
            {
                Window.mBoxErrorAsync(sMsg);
                Cancel = true;
                return;
            }

            tbOperation_CheckBin();
            Cancel = false;
        }

        // Bin is already checked with new function, just enable

        // Near identical function in LPJobReceiptByNumber
        void tbOperation_CheckBin()
        {
            if (tbBin == null) { return; }
            if (tbOperation == null) { return; }

            // Reenable, just in case
            tbBin.Enabled = true;

            // The bin is used only on the last operation: e.g. in a three-operation job, operation
            // 2 disables it and operation 3 leaves it enabled; a single-operation job always keeps
            // it enabled.
            if (!string.IsNullOrEmpty(tbOperation.Text) && Job.TotalOps > 1 && Convert.ToInt32(tbOperation.Text) < Job.TotalOps)
            {
                tbBin.Enabled = false;
            }

            Window.SetFieldBkgrd(tbBin);
        }
    }
}
