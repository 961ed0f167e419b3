/*
 * Moves the stock of one plate onto another. frm_Load creates the From and To plate fields, and
 * PerformPost checks both with different CheckLP options before posting a "Transfer" detail. On
 * success the From plate is cleared and gets focus for the next plate.
 */
using System;

namespace SelbeNo
{
    /// <summary>
    /// Transfers the stock of one license plate onto another plate.
    /// </summary>
    public class clsFrmLPStockTransfer : DirectForm
    {
        public clsFrmLPStockTransfer() : base(gclsInfo.eProgram.eLPStockTransfer)
        {
            this.Load += new System.EventHandler(this.frm_Load);
            Start("LPStockTransfer", "LP Stock Transfer");
        }

        private void frm_Load(Object sender, EventArgs e)
        {
            if (!StartLoad()) { return; }

            tbLP = cChain.CreateTB(eFieldType.Plate, "LP", "From Plate");
            tbLPParent = cChain.CreateTB(eFieldType.Plate, "LPParent", "To Plate");
            cChain.MoveAfterDirectScan = true;

            EndLoad();
            frm_Activated(sender, e);
        }

        internal override void Clear() { Clear(true); }

        internal override void Clear(Boolean ClearAll)
        {
            base.Clear(ClearAll);

            tbLP.Clear();
            // A partial clear keeps the plate transferred to, so several plates can be emptied
            // onto it in a row.
            if (ClearAll) { tbLPParent.Clear(); }
            // Focus goes back to From in both cases, because To is kept on a partial clear.
            tbLP.Focus();
        }

        public override Boolean PerformPost()
        {
            Post.Clear();
            Post.Action = "Transfer";

            // The source is checked first; the target is checked only after the source passes.
            if (!gmdlChecks.CheckLP(tbLP, true, false, true)) { return false; }
            if (!gmdlChecks.CheckLP(tbLPParent, true, true, true)) { return false; }

            GlobalInfo.gblMessage.ShowMessage("Updating License Plate");
            Post.PerformLPDetail();
            GlobalInfo.gblMessage.HideMessage();

            // On a post error both plates stay entered so the transfer can be retried.
            if (Window.mBoxPostError()) { return false; }

            Clear(false);
            return true;
        }
    }
}
