/*
 * Provides two scanning screens. The shipment release form reads a numbered list of configurable
 * questions from settings and builds one textbox per question. It looks up the scanned shipment to
 * check its status and prefill answers from the shipment header. It then releases the shipment
 * with an optional signature and the answers packed as XML notation. SetShipment lets a caller
 * preset a shipment, which the next activation loads; a successful post then closes the form with
 * DialogResult OK. The license plate form removes a plate from a parent plate and can reprint the
 * parent's label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SelbeNo.myControls;

namespace SelbeNo
{
    class clsFrmShipmentRelease : DirectForm
    {
        private AskQueryClass AskQuery;
        private myTextbox tbShipment;
        private gfrmSignature frmSignature;
        /// <summary>
        /// This is the shipment that last passed LookupShipment. Validating the same text again
        /// skips the query, and Clear empties it so the next lookup runs.
        /// </summary>
        private String sLastShipment;
        private String sNextShipment;
        private Boolean bOnePost;
        private Boolean bNoClear;
        private Boolean bStatusOpen;
        private Boolean bStatusWaiting;
        private Boolean bStatusLoaded;
        private Boolean bSignature;

        /// <summary>
        /// This is a value type, so foreach yields copies. Writing Q.tb.Text still reaches the
        /// shared textbox, because tb is a reference.
        /// </summary>
        internal struct ReleaseQuestion
        {
            internal Int32 Counter;
            internal String Line;
            internal String Question;
            internal String Location;
            internal Boolean Required;
            internal Boolean DisplayOnly;
            internal myTextbox tb;
        };

        private List<ReleaseQuestion> Questions;

        #region Constructors
        public clsFrmShipmentRelease()
        : base(gclsInfo.eProgram.eShipRelease)
        {
            AskQuery = new AskQueryClass();
            sLastShipment = String.Empty;
            sNextShipment = String.Empty;
            // This default is overwritten from the Signature setting during load.
            bSignature = true;

            Questions = new List<ReleaseQuestion>();

            this.Load += new System.EventHandler(this.frm_Load);
            Start("ShipmentRelease","Shipment Release");
        }
        private void frm_Load(Object sender, EventArgs e)
        {
            if(!StartLoad()) { return; }

            frmSignature = new gfrmSignature();

            bStatusOpen = GlobalInfo.Info.IsYes("StatusOpen",EProgram);
            bStatusWaiting = GlobalInfo.Info.IsYes("StatusWaiting",EProgram);
            bStatusLoaded = GlobalInfo.Info.IsYes("StatusLoaded",EProgram);
            bSignature = GlobalInfo.Info.IsYes("Signature",EProgram);

            tbShipment = cChain.CreateTB(eFieldType.Shipment,"Shipment","Shipment:");
            cChain.MoveAfterDirectScan = true;
            
            // Question keys are Q plus the counter padded to five digits, such as Q00001 and
            // Q00002. The loop stops at the first missing Question entry, so with Q00001, Q00002
            // and Q00004 configured, only two questions load.
            int C = 1;
            string Line = string.Empty;
            string Question = string.Empty;
            string Location = string.Empty;
            bool DisplayOnly = false;
            bool Required = false;

            int T = 0;
            bool bD = false;

            // The flag on the Question entry becomes Required, and the flag on the Line entry
            // becomes DisplayOnly. The Location flag and T are not used.
            while (GlobalInfo.Info.FindAllInfo("Q" + C.ToString().PadLeft(5, '0'), "Question", EProgram, ref Question, ref T, ref Required))
            {
                GlobalInfo.Info.FindAllInfo("Q" + C.ToString().PadLeft(5, '0'), "Line", EProgram, ref Line, ref T, ref DisplayOnly);
                GlobalInfo.Info.FindAllInfo("Q" + C.ToString().PadLeft(5, '0'), "Location", EProgram, ref Location, ref T, ref bD);

                ReleaseQuestion rq = new ReleaseQuestion();
                rq.Counter = C;
                rq.Line = Line;
                rq.Question = Question;
                rq.Location = Location;
                rq.DisplayOnly = DisplayOnly;
                rq.Required = Required;

                myTextbox tb = new myTextbox();
                tb = cChain.CreateTB(eFieldType.Other, rq.Line, rq.Question);
                // A display-only answer is disabled and grey. LookupShipment can still fill it,
                // but PerformPost never sends it.
                if (DisplayOnly)
                {
                    tb.Enabled = false;
                    tb.BackColor = Color.LightGray;
                }
                rq.tb = tb;

                Questions.Add(rq);

                C++;
            }

            this.Controls.Add(cChain.AddButtons());

            // HandleValidate runs as fields are validated, so the shipment is looked up as soon as
            // it is entered.
            cChain.Validate += new ControlChain.ValidateEventHandler(this.HandleValidate);

            EndLoad();
            frm_Activated(sender, e);
        }

        #endregion //constructors

        internal override void Clear() { Clear(true); }

        internal override void Clear(Boolean ClearAll)
        {
            if (bNoClear) { bNoClear = false; return; }

            base.Clear(ClearAll);

            tbShipment.Clear();
            // Forgetting the last shipment forces a fresh lookup even if the same number is
            // scanned again.
            sLastShipment = String.Empty;

            foreach (ReleaseQuestion Q in Questions)
            {
                Q.tb.Clear();
            }

            frmSignature.Clear();
        }

        public override Boolean PerformPost()
        {
            Post.Clear();

            if (!gmdlChecks.CheckShipment(tbShipment)) { return false; }
            String Signature = string.Empty;
            if (bSignature)
            {
                // The signature dialog is modal. An empty signature stops the post, and a captured
                // image is uploaded first so that its returned value can be attached below.
                frmSignature.ShowDialog();
                if (frmSignature.IsEmpty) { Window.mBoxError("Signature required!"); return false; }
                Post.Image = frmSignature.Image;
                Signature = Post.PostImage();
            }

            GlobalInfo.gblMessage.ShowMessage("Releasing shipment");

            gclsXML Notations = new gclsXML();

            foreach (ReleaseQuestion Q in Questions)
            {
                // The first required question left empty stops the post with an error naming that
                // question.
                if (Q.Required && String.IsNullOrEmpty(Q.tb.Text)) { Window.mBoxError(Q.Question + " required!"); return false; }

                // Only editable, non-empty answers are sent, each as a Question level holding its
                // configured Line and the Response text.
                if (!Q.DisplayOnly && !String.IsNullOrEmpty(Q.tb.Text))
                {
                    Notations.AddLevel("Question");
                    Notations.AddTag("Line", Q.Line);
                    Notations.AddTag("Response", Q.tb.Text);
                    Notations.EndLevel();
                }
            }

            Post.Notation = Notations.XMLString;
            if (!String.IsNullOrEmpty(Signature))
            {
                Post.AddExtra("Signature", Signature);
            }

            Post.PerformEDISRB();
            if (Window.mBoxPostError()) { return false; }

            Clear(true);
            // When the shipment was preset through SetShipment, one successful post closes the
            // form with DialogResult OK.
            if (bOnePost) { bOnePost = false; this.DialogResult = System.Windows.Forms.DialogResult.OK; this.Close(); }
            return true;
        }

        public void HandleValidate(String Name, ref Boolean Cancel)
        {
            // Validation events are ignored unless this form is the current one. Field names other
            // than tbShipment leave Cancel unchanged.
            if (this.Name != gmdlMain.CurrentForm) { return; }

            Boolean Cncl = Cancel;

            switch (Name)
            {
                case "tbShipment":
                    {
                        if (!gmdlChecks.CheckShipment(tbShipment)) { Cncl = true; }
                        else { Cncl = !LookupShipment(); }
                        break;
                    }
            }

            Cancel = Cncl;
        }
        internal override void frm_Activated(object sender, EventArgs e)
        {
            base.frm_Activated(sender, e);

            // A shipment preset by SetShipment is used once and then cleared, so later activations
            // do not load it again.
            if (!String.IsNullOrEmpty(sNextShipment))
            {
                tbShipment.Text = sNextShipment;
                sNextShipment = String.Empty;
                LookupShipment();
            }
        }
        private Boolean LookupShipment()
        {
            if (tbShipment.Text == sLastShipment) { return true; }

            GlobalInfo.gblMessage.ShowMessage("Checking Shipment...");

            sLastShipment = String.Empty;

            // Addresses, orders, tares, packs and items are excluded from the query, since only
            // the header status and header values are used.
            AskQuery.IncludeOptions.Add("Addresses", "No");
            AskQuery.IncludeOptions.Add("Orders", "No");
            AskQuery.IncludeOptions.Add("Tares", "No");
            AskQuery.IncludeOptions.Add("Packs", "No");
            AskQuery.IncludeOptions.Add("Items", "No");

            if (!AskQuery.ParseShipQuery(tbShipment.Text)) { Window.mBoxCommError(String.Empty, "Shipment Query"); return false; }

            GlobalInfo.gblMessage.HideMessage();

            Boolean statuspass = false;

            if (AskQuery.Status2 == "I" && bStatusOpen) { statuspass = true; }
            if (AskQuery.Status2 == "T" && bStatusWaiting) { statuspass = true; }
            if (AskQuery.Status2 == "K" && bStatusLoaded) { statuspass = true; }

            if (!statuspass) { Window.mBoxError("Invalid shipment status : " + AskQuery.Status); return false; }

            // The shipment is remembered only after it passes, so a rejected shipment is queried
            // again on the next attempt.
            sLastShipment = tbShipment.Text;

            String CPName = string.Empty;
            String CPValue;

            foreach (ReleaseQuestion Q in Questions)
            {
                CPName = string.Empty;

                // Only location codes B, P, T, A, Z, L, E, 3 and 4 map to header values. Any other
                // code leaves the answer untouched.
                switch (Q.Location)
                {
                    case "C": { break; }
                    case "S": { break; }
                    case "F": { break; }
                    case "W": { break; }
                    case "D": { break; }
                    case "B": { CPName = "BillOfLading"; break; }
                    case "P": { CPName = "PRONUmber"; break; }
                    case "T": { CPName = "Trailer"; break; }
                    case "A": { CPName = "Appointment"; break; }
                    case "1": { break; }
                    case "I": { break; }
                    case "2": { break; }
                    case "Z": { CPName = "SCAC"; break; }
                    case "L": { CPName = "LoadNumber"; break; }
                    case "E": { CPName = "SealNumber"; break; }
                    case "3": { CPName = "UserDefined1"; break; }
                    case "4": { CPName = "UserDefined2"; break; }
                    case "N": { break; }
                    case "H": { break; }
                    case "O": { break; }
                }

                if (!String.IsNullOrEmpty(CPName))
                {
                    CPValue = String.Empty;

                    // For example, a question with Location E is filled from the SealNumber header
                    // value. If the header lacks that key, the textbox keeps its current text.
                    if (AskQuery.HeaderInfo.TryGetValue(CPName, out CPValue))
                    {
                        Q.tb.Text = CPValue;
                    }
                }
            }

            return true;
        }
        public void SetShipment(String Shipment)
        {
            // The shipment is loaded on the next activation, and bOnePost makes the first
            // successful post close the form.
            sNextShipment = Shipment;
            bOnePost = true;
        }
    }

    public class clsFrmLPDelPlate : DirectForm
    {
        #region Constructors
        public clsFrmLPDelPlate() : base(gclsInfo.eProgram.eLPDelPlate)
        {
            this.Load += new System.EventHandler(this.frm_Load);
            Start("LPDelPlate", "LP Remove Plate");
        }
        private void frm_Load(Object sender, EventArgs e)
        {
            if (!StartLoad()) { return; }

            // The parent plate field comes first, then the plate to remove, in the order
            // PerformPost checks them.
            tbLPParent = cChain.CreateTB(eFieldType.Plate, "LPParent", "Parent Plate");
            tbLP = cChain.CreateTB(eFieldType.Plate, "LP", "Plate");
            cChain.MoveAfterDirectScan = true;

            cbReprint = cChain.CreateCB("Reprint", "Reprint Label?");

            EndLoad();
            frm_Activated(sender, e);
        }
        #endregion //constructors

        internal override void Clear() { Clear(true); }

        internal override void Clear(Boolean ClearAll)
        {
            base.Clear(ClearAll);

            tbLP.Clear();
            if (cbReprint != null) { cbReprint.Checked = true; }
            // A full clear empties the parent plate and focuses it. A partial clear keeps the
            // parent so that several plates can be removed from it in a row.
            if (ClearAll) { tbLPParent.Clear(); tbLPParent.Focus(); }
            else { tbLP.Text = String.Empty; tbLP.Focus(); }
        }

        public override Boolean PerformPost()
        {
            Post.Clear();
            Post.Action = "Remove";

            if (!gmdlChecks.CheckLP(tbLPParent)) { return false; }
            // This copy of Post.Plate must happen before the second CheckLP, which processes the
            // child field next. For example, parent P1 is copied to ParentPlate before child C7 is
            // checked.
            Post.ParentPlate = Post.Plate;

            if (!gmdlChecks.CheckLP(tbLP)) { return false; }

            GlobalInfo.gblMessage.ShowMessage("Updating License Plate");

            Post.PerformLPDetail();

            GlobalInfo.gblMessage.HideMessage();

            if (Window.mBoxPostError()) { return false; }
            // Reprinting posts a PALLET label request for the parent plate; the Reprint box is
            // checked again by each Clear.
            if (cbReprint.Checked)
            {
                Post.Plate = tbLPParent.Text;
                Post.LabelCode = "PALLET";
                Post.PerformEDISCL();
            }

            Clear(false);
            return true;
        }
    }
}
