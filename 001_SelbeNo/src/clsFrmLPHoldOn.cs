/*
 * Puts license plates on hold in one master post, or takes them off hold when a derived form
 * passes another action to the protected constructor. cChain raises ValidatePlate for a scanned
 * plate, and HandleValidate hands it to CheckPlate. CheckPlate rejects duplicates, may look the
 * plate up through gclsLP, and adds it to the list box. PerformPost sends every listed plate, or
 * the scanned one when the list is empty, with the reason as StatusMessage. When LPCheck is Post,
 * each accepted plate is posted at once and the list box is hidden.
 */
using SelbeNo.myControls;

namespace SelbeNo
{
    /// <summary>
    /// Puts one scanned plate, or every plate in the list, on hold in one post.
    /// clsFrmLPHoldOff takes plates off hold the same way.
    /// </summary>
    internal class clsFrmLPHoldOn : DirectForm
    {
        private AskQueryClass AskQuery = new AskQueryClass();
        private gclsLP LP = new gclsLP();
        private myTextbox tbReason;
        /// <summary>
        /// The action sent with the post; LookupLP also uses it to decide whether the plate must
        /// already be on hold.
        /// </summary>
        private readonly string sAction;

        internal override void Clear()
        {
            Clear(true);
        }

        internal override void Clear(bool ClearAll)
        {
            // The reason is kept on a partial clear so the next batch reuses it.
            base.Clear(ClearAll);
            this.tbLP.Clear();
            if (ClearAll)
                this.tbReason.Clear();
            cChain.SetFirstFocus();
        }

        public override bool PerformPost()
        {
            Post.Clear();
            Post.ParentPlate = string.Empty;
            Post.Plate = string.Empty;
            // A non-empty list takes precedence over the scanned field; each listed item's text
            // becomes one PlateInfo.
            if (lbList.Items.Count > 0)
            {
                foreach (object item in lbList.Items)
                {
                    var pi = new Post.PlateInfo();
                    pi.Plate = item.ToString();
                    Post.PlateList.Add(pi);
                }
            }
            else if (!gmdlChecks.CheckLP(this.tbLP, true, false, true))
                return false;
            else
            {
                var pi = new Post.PlateInfo();
                pi.Plate = Post.Plate;
                Post.PlateList.Add(pi);
            }
            GlobalInfo.gblMessage.ShowMessage("Updating License Plate");
            Post.Action = sAction;
            // The reason goes out as an extra StatusMessage value and is empty when nothing was
            // typed.
            Post.AddExtraXMLIn("StatusMessage", tbReason.Text);
            Post.PerformLPMaster();
            GlobalInfo.gblMessage.HideMessage();
            // On a post error neither the list nor the reason is cleared, so the same batch can be
            // posted again.
            if (Window.mBoxPostError())
                return false;
            Clear(false);
            return true;
        }

        private bool CheckPlate()
        {
            if (!gmdlChecks.CheckLP(this.tbLP))
                return true;
            string sLP = this.tbLP.Text.Trim();
            // A plate already listed is refused; HandleValidate then sets Cancel, so the plate
            // field stays in the validation.
            if (this.OnList(sLP))
            {
                Window.mBoxError("Already on the list");
                return false;
            }
            // When LPCheck is None the lookup is skipped and the plate is listed without being
            // checked.
            if (LPCheck != eLPCheck.None && !LookupLP(sLP))
                return false;
            AddToList(sLP);
            this.tbLP.Clear();
            // In Post mode each accepted plate is posted at once instead of being collected for a
            // batch.
            if (LPCheck == eLPCheck.Post)
                PerformPost();
            else
                cChain.ForceFocus(this.tbLP);
            return true;
        }

        /// <summary>
        /// The public form passes "Hold" as its action; the protected constructor lets a derived
        /// form supply its own action, form name and title.
        /// </summary>
        public clsFrmLPHoldOn() : this(gclsInfo.eProgram.eLPHoldOn, "Hold", "LPHoldOn", "LP Hold On")
        {
        }

        protected clsFrmLPHoldOn(gclsInfo.eProgram Program, string Action, string FormName, string Title) : base(Program)
        {
            sAction = Action;
            this.Load += this.frm_Load;
            Start(FormName, Title);
        }

        public void HandleValidate(string Name, ref bool Cancel)
        {
            // Ignores ValidatePlate raised while another form is current, since the handler is
            // attached to cChain at load.
            if (this.Name != gmdlMain.CurrentForm)
                return;
            Cancel = !CheckPlate();
        }

        private void frm_Load(System.Object sender, System.EventArgs e)
        {
            if (!StartLoad())
                return;

            SetLPCheck(eLPCheck.None);

            tbLP = cChain.CreateTB(eFieldType.Plate);
            tbReason = cChain.CreateTB(eFieldType.Unknown, "Reason", "Reason", 100);
            cChain.MoveAfterDirectScan = true;
            Controls.Add(cChain.AddButtons());
            var p = AddListBox("Selected LPs");
            // In Post mode no plates are ever collected, so the list box is given no height.
            if (LPCheck == eLPCheck.Post)
                p.Height = 0;

            cChain.ValidatePlate += HandleValidate;

            EndLoad();
            frm_Activated(sender, e);
        }

        private bool LookupLP(string Plate)
        {
            // The form's AskQuery is given to LP on the first lookup if none is set yet.
            GlobalInfo.gblMessage.ShowMessage(LP.ShowMesssage(Plate));
            if (LP.AskQuery is null)
                LP.AskQuery = AskQuery;
            // Only a plate already on hold can be taken off hold.
            LP.CheckActive = false;
            LP.CheckHold = sAction == "UnHold";
            LP.CheckStock = false;
            // Stock-take and top-plate checks always apply here, while active, stock and warehouse
            // checks are turned off.
            LP.CheckStockTake = true;
            LP.CheckTopPlate = true;
            LP.CheckWarehouse = false;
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
