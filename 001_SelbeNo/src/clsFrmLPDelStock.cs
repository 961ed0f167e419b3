/*
 * Removes a quantity of stock from a license plate. frm_Load builds the plate, stock code,
 * quantity, serial and lot fields through cChain. PerformPost checks them in that order, stops at
 * the first that fails, and then posts a "Remove" detail. After a successful post the form is only
 * partly cleared, so the plate stays for the next line.
 */
using System;

namespace SelbeNo
{
    /// <summary>
    /// Removes a quantity of a stock code (with its lot or serial) from a license plate.
    /// </summary>
    public class clsFrmLPDelStock : DirectForm
    {
        public clsFrmLPDelStock() : base(gclsInfo.eProgram.eLPDelStock)
        {
            this.Load += new System.EventHandler(this.frm_Load);
            Start("LPDelStock", "LP Remove Stock");
        }

        private void frm_Load(Object sender, EventArgs e)
        {
            if (!StartLoad()) { return; }

            tbLP = cChain.CreateTB(eFieldType.Plate);
            be = cChain.CreateStockCode();
            tbQuantity = cChain.CreateQty();
            tbSerial = cChain.CreateTB(eFieldType.Serial);
            tbLot = cChain.CreateTB(eFieldType.Lot);

            EndLoad();
            frm_Activated(sender, e);
        }

        internal override void Clear() { Clear(true); }

        internal override void Clear(Boolean ClearAll)
        {
            base.Clear(ClearAll);

            be.Clear();
            tbQuantity.Clear();
            tbSerial.Clear();
            tbLot.Clear();
            // A partial clear keeps the plate so several lines can be removed from it in a row.
            if (ClearAll) { tbLP.Clear(); tbLP.Focus(); }
            else { be.Focus(); }
        }

        public override Boolean PerformPost()
        {
            // Post is reset before every attempt so nothing from an earlier post carries over; the
            // action is set before the checks run.
            Post.Clear();
            Post.Action = "Remove";

            if (!gmdlChecks.CheckLP(tbLP, true, true, true)) { return false; }
            if (!gmdlChecks.CheckStk(be)) { return false; }
            if (!gmdlChecks.CheckSerial(tbSerial)) { return false; }
            if (!gmdlChecks.CheckLot(tbLot)) { return false; }
            if (!gmdlChecks.CheckQty(tbQuantity)) { return false; }

            GlobalInfo.gblMessage.ShowMessage("Updating License Plate");
            Post.PerformLPDetail();
            GlobalInfo.gblMessage.HideMessage();

            // On a post error no field is cleared, so the user can correct the entry and post
            // again.
            if (Window.mBoxPostError()) { return false; }

            Clear(false);
            return true;
        }
    }
}
