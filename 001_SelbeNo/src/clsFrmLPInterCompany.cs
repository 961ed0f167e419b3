/*
 * Transfers a licence plate or a shipment to another company. frm_Load builds the plate, shipment,
 * company and reprocess controls and subscribes HandleValidate to plate validation. There,
 * LookupLP checks the plate with gclsLP, using rules set by the reprocess box. PerformPost
 * requires a plate or a shipment plus a target company, validates whichever identifiers were
 * entered, and posts the transfer through Post.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using SelbeNo.myControls;

namespace SelbeNo
{
    public class clsFrmLPInterCompany : DirectForm
    {
        myTextbox tbCompany;
        myTextbox tbShipment;
        CheckBox cbReprocess;
        AskQueryClass AskQuery;
        gclsLP LP;

        internal override void Clear()
        {
            Clear(true);
        }
        /// <summary>
        /// Even with ClearAll false, every field here is cleared and reprocess is unchecked.
        /// ClearAll only reaches base.Clear.
        /// </summary>
        internal override void Clear(bool ClearAll)
        {
            base.Clear(ClearAll);

            tbLP.Clear();
            tbShipment.Clear();
            tbCompany.Clear();

            cbReprocess.Checked = false;

            cChain.SetFirstFocus();
        }

        public override bool PerformPost()
        {
            Post.Clear();

            // The concatenation is empty only when both fields are empty, so "" + "S100" passes.
            // Values are not trimmed, so spaces count as entered.
            if (string.IsNullOrEmpty(tbLP.Text + tbShipment.Text))
            {
                Window.mBoxError("Either Plate or Shipment number required!");

                return false;
            }
            if (!string.IsNullOrEmpty(tbLP.Text))
            {
                if (!gmdlChecks.CheckLP(tbLP)) { return false; }
            }
            if (!string.IsNullOrEmpty(tbShipment.Text))
            {
                if (!gmdlChecks.CheckShipment(tbShipment)) { return false; }
            }

            if (string.IsNullOrEmpty(tbCompany.Text))
            {
                Window.mBoxError("Company to transfer to required!");

                return false;
            }

            Post.ToCompany = tbCompany.Text.Trim();


            Post.PerformLPTransfer();

            // On a post error the fields are kept, so the user can correct them and retry.
            if (Window.mBoxPostError()) { return false; }

            Clear(false);

            return true;

        }

        public clsFrmLPInterCompany()
            : base(gclsInfo.eProgram.eLPInterCompany)
        {
            this.Load += new System.EventHandler(this.frm_Load);
            AskQuery = new AskQueryClass();
            LP = new gclsLP();

            this.Start("LPInterCompany", "LP Inter-Company Transfer");
        }

        private void frm_Load(object sender, System.EventArgs e)
        {
            if (!StartLoad()) { return; }

            tbLP = cChain.CreateTB(eFieldType.Plate);
            tbShipment = cChain.CreateTB(eFieldType.Other, "Shipment", "-or- Shipment");
            tbCompany = cChain.CreateTB(eFieldType.Other, "Company", "To Company");
            cbReprocess = cChain.CreateCB("Reprocess", "Re-Process");

            cChain.ValidatePlate += new ControlChain.ValidateEventHandler(HandleValidate);

            EndLoad();

            frm_Activated(sender, e);
        }


        public void HandleValidate(string Name, ref bool Cancel)
        {
            // The handler acts only while this form is the current form, so validation events
            // raised while another form is in front are ignored.
            if (this.Name != gmdlMain.CurrentForm) { return; }

            switch (Name)
            {
                case "tbLP":
                    // A failed lookup sets Cancel to true. Other control names pass through
                    // untouched.
                    if (!LookupLP(tbLP.Text)) { Cancel = true; }
                    break;
            }
        }

        private bool LookupLP(string Plate)
        {
            GlobalInfo.gblMessage.ShowMessage(LP.ShowMesssage(Plate));

            // The shared AskQuery instance is attached once, on the first lookup.
            if (LP.AskQuery == null)
            {
                LP.AskQuery = AskQuery;
            }

            // Reprocess relaxes the transfer and active checks together (a plate on hold is not
            // active), while stock, stock take, top plate and warehouse checks always apply.
            LP.CheckTransfer = !cbReprocess.Checked;
            LP.CheckActive = LP.CheckTransfer;
            LP.CheckHold = false;
            LP.CheckStock = true;
            LP.CheckStockTake = true;
            LP.CheckTopPlate = true;
            LP.CheckWarehouse = true;

            // The message shown above stays up during the lookup and is hidden whether or not the
            // lookup succeeds.
            bool Check = LP.LookupLP(Plate);

            GlobalInfo.gblMessage.HideMessage();

            if (!Check)
            {
                Window.mBoxError(LP.ErrorMessage, LP.ErrorHeader(Plate));

                return false;
            }

            return true;

        }


    }

}
