/*
 * Receives purchase-order stock against one or more license plates. Plates are checked as they are
 * scanned through cChain's ValidatePlate event, which calls HandleValidate; when LPCheck is Post,
 * the list box is collapsed and the plate left in the text box is posted instead. PerformPost runs
 * the field checks, then posts each plate while a SYSPRO trace ID is set and registration checks
 * are off. For each plate it looks the plate up, queries "EDILPQ" for the receipt XML, performs
 * the PO receipt and then writes the plate master. PostOne reads Post.PO and Post.Bin only after
 * the field checks have run.
 */
namespace SelbeNo
{
    public class clsFrmLPPOReceiptByLP : DirectForm
    {
        private AskQueryClass AskQuery = new AskQueryClass();
        private gclsLP LP = new gclsLP();
        private string sLPStatus = string.Empty;

        internal override void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// A partial clear (ClearAll false, used after a successful post) keeps the PO so more
        /// plates can be received against the same order; the plate and bin boxes are emptied in
        /// both cases.
        /// </summary>
        internal override void Clear(bool ClearAll)
        {
            base.Clear(ClearAll);
            if (ClearAll)
                this.tbPO.Clear();
            this.tbLP.Clear();
            this.tbBin.Clear();
            cChain.SetFirstFocus(true);
        }

        private bool PerformChecks()
        {
            if (lbList.Items.Count == 0)
            {
                if (!gmdlChecks.CheckLP(this.tbLP))
                    return false;
            }
            if (!gmdlChecks.CheckPO(tbPO))
                return false;
            if (!gmdlChecks.CheckBin(tbBin))
                return false;
            if (!gmdlChecks.CheckRef(bf))
                return false;
            if (!gmdlChecks.CheckNote(tbNote))
                return false;
            // With an empty list the scanned plate is added so PerformActions always has at least
            // one plate; only once every check has passed, so a refused post queues nothing.
            if (lbList.Items.Count == 0)
                AddToList(this.tbLP.Text);
            return true;
        }

        private bool PerformActions()
        {
            if (lbList.Items.Count > 0)
            {
                string sLP = string.Empty;
                // The loop is 1-based and shifts the index down by one, so plates are posted in
                // list order, each with its own progress message, receipt and master update.
                for (int i = 1, loopTo = lbList.Items.Count; i <= loopTo; i++)
                {
                    sLP = lbList.Items[i - 1].ToString();
                    GlobalInfo.gblMessage.ShowMessage("Checking Plate " + sLP);
                    PostOne(sLP);
                }
            }
            return true;
        }

        public override bool PerformPost()
        {
            Post.Clear();
            if (!PerformChecks())
                return false;
            // The registration check is turned off and the trace ID set around the whole batch,
            // then both are undone in reverse order before the message is hidden.
            GlobalInfo.SYSPRO.DisableRegistrationCheck();
            GlobalInfo.SYSPRO.SetTraceID();
            bool b = PerformActions();
            GlobalInfo.SYSPRO.ClearTraceID();
            GlobalInfo.SYSPRO.EnableRegistrationCheck();
            GlobalInfo.gblMessage.HideMessage();
            if (!b)
                return false;
            Clear(false);
            return true;
        }

        private bool PostOne(string LP)
        {
            // A failed lookup stops this plate before any query or post is sent for it.
            if (!LookupLP(LP))
                return false;
            AskQuery.PurchaseOrder = Post.PO;
            AskQuery.Bin = Post.Bin;
            gclsXML xml = AskQuery.LPQuery(LP, "POReceipt");
            string sResult = GlobalInfo.SYSPRO.Query("EDILPQ", xml.XMLString);
            // Warnings are ignored for the receipt; mBoxPostError returns true when it has shown
            // an error, and the plate master is then left unchanged.
            Post.ForceIgnoreWarnings = true;
            Post.PerformPOReceipt(sResult);
            if (Window.mBoxPostError("Processing plate : " + LP))
                return false;
            if (!UpdatePlate(LP))
                return false;
            return true;
        }

        private bool UpdatePlate(string LP)
        {
            // Writes a "Receive" action for the plate with no parent plate.
            Post.ParentPlate = string.Empty;
            Post.Plate = LP;
            Post.Action = "Receive";
            Post.Status = "A";
            if (sLPStatus == "Inactive")
                Post.Status = "I";
            Post.PerformLPMaster();
            return !Window.mBoxPostError("Updating plate : " + LP);
        }

        private bool CheckPlate()
        {
            // When CheckLP rejects the box this returns true, so the scan does not cancel
            // validation.
            if (!gmdlChecks.CheckLP(this.tbLP))
                return true;
            string sLP = this.tbLP.Text.Trim();
            if (this.OnList(sLP))
            {
                Window.mBoxError("Already on the list");
                return false;
            }
            Post.Clear();
            // Every mode except None looks the plate up, and every mode except Post lists it and
            // empties the box; in Post mode the plate stays in the box for PerformChecks to add.
            if (LPCheck != eLPCheck.None)
            {
                if (!LookupLP(sLP))
                    return false;
            }
            if (LPCheck != eLPCheck.Post)
            {
                AddToList(sLP);
                this.tbLP.Clear();
                this.tbLP.Focus();
            }
            return true;
        }

        public void HandleValidate(string Name, ref bool Cancel)
        {
            // The handler is attached to cChain's event, so it acts only while this form is
            // gmdlMain.CurrentForm.
            if (this.Name != gmdlMain.CurrentForm)
                return;
            Cancel = !CheckPlate();
        }

        public clsFrmLPPOReceiptByLP() : base(gclsInfo.eProgram.eLPPOReceiptByLP)
        {
            this.Load += this.frm_Load;
            Start("LPPOReceiptByLP", "LP PO Receipt By LP");
        }

        private void frm_Load(System.Object sender, System.EventArgs e)
        {
            if (!StartLoad())
                return;

            SetLPCheck(eLPCheck.Post);
            sLPStatus = GlobalInfo.Info.FindIfExists("LPStatus", EProgram, "Active");
            tbPO = cChain.CreateTB(eFieldType.PO);
            tbLP = cChain.CreateTB(eFieldType.Plate);
            tbBin = cChain.CreateTB(eFieldType.Bin);
            bf = cChain.CreateTB(eFieldType.Reference);
            tbNote = cChain.CreateTB(eFieldType.Notation);
            var p = AddListBox("Selected LPs");

            // In Post mode plates never reach the list before posting, so its panel is given zero
            // height.
            if (LPCheck == eLPCheck.Post)
                p.Height = 0;

            cChain.ValidatePlate += HandleValidate;

            EndLoad();
            frm_Activated(sender, e);
        }

        private bool LookupLP(string Plate)
        {
            GlobalInfo.gblMessage.ShowMessage(LP.ShowMesssage(Plate));
            if (LP.AskQuery is null)
                LP.AskQuery = AskQuery;
            // The lookup skips the active check but checks stock, stocktake, top plate, warehouse
            // and en-route.
            LP.CheckActive = false;
            LP.CheckStock = true;
            LP.CheckStockTake = true;
            LP.CheckTopPlate = true;
            LP.CheckWarehouse = true;
            LP.CheckEnRoute = true;
            bool bValid = LP.LookupLP(Plate);
            GlobalInfo.gblMessage.HideMessage();
            if (!bValid)
            {
                Window.mBoxError(LP.ErrorMessage, LP.ErrorHeader(Plate));
                return false;
            }
            return true;
        }
    }
}
