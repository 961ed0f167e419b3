/*
 * Lets a user scan a license plate, confirm the stock on it and correct its quantity. Validating
 * the plate field looks the plate up into AskQuery, and SetLPDetails keeps its warehouse, bin,
 * quantity, lot, serial and container in fields while showing the quantity for editing.
 * PerformPost turns the difference between the entered and recorded quantity into an inventory
 * adjustment, then posts the same change against the plate and may reprint its label.
 */
using System;
using System.Windows.Forms;
using SelbeNo.myControls;


namespace SelbeNo
{
    public class clsFrmLPVerify : DirectForm
    {
        private AskQueryClass AskQuery;
        private gclsLP LP;

        private myControls.myTextbox tbGL;

        private string StockCode;
        private string Warehouse;
        private decimal Quantity;
        private string Bin;
        private string Lot;
        private string Serial;
        private string LPContainer;

        private bool bLabelReprint;

        /// <summary>
        /// Default G/L code, written back whenever Clear runs with ClearAll or with bGLReset set.
        /// </summary>
        private string sGLDefault;
        private bool bGLReset;

        internal override void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Plate, stock code and quantity are cleared without null checks because frm_Load creates
        /// them on every load.
        /// </summary>
        internal override void Clear(bool ClearAll)
        {
            base.Clear(ClearAll);

            tbLP.Clear();
            be.Clear();
            tbQuantity.Clear();

            if ( tbGL != null )
            {
                if ( ClearAll || bGLReset )
                    tbGL.Text = sGLDefault;
            }

            ClearNoteAndReference(ClearAll);

            cChain.ForceFirstFocus();
        }

        public override bool PerformPost()
        {
            Post.Clear();
            
            if (!gmdlChecks.CheckLP(tbLP))
                return false;

            if (!gmdlChecks.CheckStk(be))
                return false;

            if (!gmdlChecks.CheckQty(tbQuantity))
                return false;

            // An unchanged quantity is accepted with nothing posted: the form is cleared and true
            // returned.
            if ( tbQuantity.Quantity == Quantity )
            {
                Clear();
                return true;
            }

            // The new total may be zero but not negative.
            if ( tbQuantity.Quantity < 0 )
            {
                Window.mBoxError("Quantity can not be less than zero");
                return false;
            }

            // tbGL exists only when AskGL is Optional or Required; with Optional an empty code is
            // still copied to Post.
            if ( tbGL != null )
            {
                if ( GLOption == "Required" && tbGL.Empty )
                {
                    Window.mBoxError("General ledger code is required");
                    return false;
                }

                Post.LedgerCode = tbGL.Text;
            }
                    
            if (!gmdlChecks.CheckRef(bf))
                return false;

            if (!gmdlChecks.CheckNote(tbNote))
                return false;

            if (!GLCheckRef())
                return false;

            if (!GLCheckNote())
                return false;

            GlobalInfo.gblMessage.ShowMessage("Adjusting inventory...");

            GlobalInfo.StockLookup.Lookup(Post.StockCode);

            Post.Warehouse = Warehouse;
            GlobalInfo.WhseLookup.Lookup(Warehouse);

            if ( GlobalInfo.WhseLookup.Bins )
                Post.Bin = Bin;

            // The adjustment is the difference: recorded 10 and entered 7 posts -3, entered 12
            // posts 2.
            Post.Quantity = tbQuantity.Quantity - Quantity;

            // Lot goes on the adjustment only for traceable stock and serial only when the stock
            // code has serials; the plate post below carries both either way.
            if ( GlobalInfo.StockLookup.Lots == gclsStockCodes.eLots.Traceable )
                Post.Lot = Lot;

            if ( GlobalInfo.StockLookup.Serials != gclsStockCodes.eSerials.None )
                Post.Serial = Serial;

            Post.PerformINVTMA();

            GlobalInfo.gblMessage.HideMessage();

            // A post with only warnings is sent again ignoring them when CheckWarnings returns
            // true; otherwise false is returned before the plate is changed.
            if ( Post.WarningsOnly )
            {
                if ( Post.CheckWarnings() )
                {
                    Post.ForceIgnoreWarnings = true;
                    Post.PerformINVTMA();
                }
            else
                    return false;
            }

            if ( Window.mBoxPostError() )
                return false;

            GlobalInfo.gblMessage.ShowMessage("Adjusting license plate...");

            // The plate moves to ParentPlate and Plate is emptied for the detail post.
            Post.ParentPlate = Post.Plate;
            Post.Plate = string.Empty;
            Post.Lot = Lot;
            Post.Serial = Serial;

            // A reduction is sent as a positive quantity with Action Remove, so -3 becomes 3; an
            // increase keeps whatever Action Post holds.
            if ( Post.Quantity < 0 )
            {
                Post.Quantity = -Post.Quantity;
                Post.Action = "Remove";
            }

            Post.PerformLPDetail();

            if ( Window.mBoxPostError() )
                return false;

            // The reprint puts the plate back and uses the container saved at lookup.
            if ( bLabelReprint )
            {
                Post.Plate = Post.ParentPlate;
                Post.ParentPlate = string.Empty;
                Post.Container = LPContainer;
                Post.PerformEDISCL();
            }

            Clear();

            return true;
        }

        public clsFrmLPVerify() : base(gclsInfo.eProgram.eLPVerify)
        {
            AskQuery = new AskQueryClass();
            LP = new gclsLP();

            StockCode = string.Empty;
            Warehouse = string.Empty;
            Bin = string.Empty;
            Lot = string.Empty;
            Serial = string.Empty;
            LPContainer = string.Empty;

            this.Load += new EventHandler(this.frm_Load);

            Start("LPVerify", "LP Verify");
        }

        private void frm_Load(object sender, EventArgs e)
        {
            if ( !StartLoad() )
                return;

            bLabelReprint = GlobalInfo.Info.IsYes("LabelReprint", string.Empty, EProgram);

            GLOption = GlobalInfo.Info.FindInfoString("AskGL", string.Empty, EProgram);
            sGLDefault = GlobalInfo.Info.FindInfoString("GLDefault", string.Empty, EProgram);
            bGLReset = GlobalInfo.Info.IsYes("GLReset", string.Empty, EProgram);

            tbLP = cChain.CreateTB(eFieldType.Plate);

            be = cChain.CreateStockCode();
            tbQuantity = cChain.CreateQty();

            if (GLOption == "Optional" || GLOption == "Required")
                tbGL = cChain.CreateTB(eFieldType.Other, "GL", "G/L Code", 150);

            bf = cChain.CreateTB(eFieldType.Reference);
            tbNote = cChain.CreateTB(eFieldType.Notation);

            cChain.ValidatePlate += new ControlChain.ValidateEventHandler(HandleValidate);

            EndLoad();

            frm_Activated(sender, e);
        }

        /// <summary>
        /// Acts only while this form's Name matches gmdlMain.CurrentForm; for tbLP a failed lookup
        /// cancels validation and a good one loads the plate details.
        /// </summary>
        public void HandleValidate(string Name, ref bool Cancel)
        {
            if (this.Name != gmdlMain.CurrentForm)
                return;

            switch (Name)
            {
                case "tbLP":
                    Cancel = !LookupLP(tbLP.Text);

                    if (!Cancel)
                        SetLPDetails();
                    break;
            }
        }

        private bool LookupLP(string Plate)
        {
            GlobalInfo.gblMessage.ShowMessage(LP.ShowMesssage(Plate));

            if (LP.AskQuery == null)
                LP.AskQuery = AskQuery;

            LP.CheckActive = true;
            LP.CheckStock = false;
            LP.CheckStockTake = false;
            LP.CheckTopPlate = false;
            LP.CheckWarehouse = false;

            bool success = LP.LookupLP(Plate);

            GlobalInfo.gblMessage.HideMessage();

            if (!success)
            {
                Window.mBoxError(LP.ErrorMessage, LP.ErrorHeader(Plate));
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Saves the plate's details for PerformPost, puts the recorded quantity in the box and
        /// moves focus there.
        /// </summary>
        private void SetLPDetails()
        {
            be.Text = AskQuery.StockCode;
            Warehouse = AskQuery.Warehouse;
            Bin = AskQuery.Bin;
            Quantity = AskQuery.Quantity;
            tbQuantity.Quantity = Quantity;
            Lot = AskQuery.Lot;
            Serial = AskQuery.Serial;
            LPContainer = AskQuery.Container;

            cChain.ForceFocus(tbQuantity);
        }
    }
}
