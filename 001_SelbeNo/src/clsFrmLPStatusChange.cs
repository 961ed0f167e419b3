/*
 * Sets license plates to Active or Inactive with a "Status" action on the plate master.
 * HandleValidate is attached to cChain's ValidatePlate event and checks each scanned plate,
 * refusing duplicates and, unless LPCheck is None, looking it up, before adding it to the list. In
 * Post mode each accepted scan is posted at once through PerformPost. Otherwise the list is posted
 * as one batch with the chosen status and the reason text. The form loads with LPCheck set to
 * None, so scans are listed without a lookup.
 */
using System.Windows.Forms;
using SelbeNo.myControls;

namespace SelbeNo
{
    internal class clsFrmLPStatusChange : DirectForm
    {
        private AskQueryClass AskQuery = new AskQueryClass();
        private gclsLP LP = new gclsLP();
        private myTextbox tbReason;
        private ComboBox cBoxStatus;
        private string sLastLP = string.Empty;

        internal override void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// A partial clear keeps the chosen status and reason for the next batch; the plate box is
        /// emptied in both cases.
        /// </summary>
        internal override void Clear(bool ClearAll)
        {
            base.Clear(ClearAll);
            this.tbLP.Clear();
            if (ClearAll)
            {
                this.cBoxStatus.SelectedIndex = -1;
                this.tbReason.Clear();
            }
            cChain.SetFirstFocus();
        }

        public override bool PerformPost()
        {
            Post.Clear();
            if (!PerformAction())
                return false;
            return true;
        }

        private bool PerformAction()
        {
            // Both single-plate fields are blanked because the plates go to the post through
            // PlateList.
            Post.ParentPlate = string.Empty;
            Post.Plate = string.Empty;
            // A listed batch takes priority over the text box; the box is checked, and posted,
            // only when the list is empty.
            if (lbList.Items.Count > 0)
            {
                // Each list entry becomes one PlateInfo, added in list order.
                for (int i = 1, loopTo = lbList.Items.Count; i <= loopTo; i++)
                {
                    var pi = new Post.PlateInfo();
                    pi.Plate = lbList.Items[i - 1].ToString();
                    Post.PlateList.Add(pi);
                }
            }
            else if (!gmdlChecks.CheckLP(this.tbLP))
                return false;
            else
                Post.PlateList.Add(new Post.PlateInfo { Plate = Post.Plate });
            GlobalInfo.gblMessage.ShowMessage("Updating License Plate");
            // Only the two combo entries set a status; with nothing selected the switch sets
            // nothing and Post.Status is posted as it was left after Post.Clear.
            switch (this.cBoxStatus.Text)
            {
                case "Active":
                    {
                        Post.Status = "A";
                        break;
                    }
                case "Inactive":
                    {
                        Post.Status = "I";
                        break;
                    }
            }
            Post.Action = "Status";
            // The status and the reason are also sent as the extra XML elements "Status" and
            // "StatusMessage".
            Post.AddExtraXMLIn("Status", Post.Status);
            Post.AddExtraXMLIn("StatusMessage", tbReason.Text);
            Post.PerformLPMaster();
            if (Window.mBoxPostError())
                return false;
            // After a clean post, the partial clear keeps the status and reason for the next
            // batch.
            Clear(false);
            return true;
        }

        private bool CheckPlate()
        {
            if (!gmdlChecks.CheckLP(this.tbLP))
                return true;
            string sLP = this.tbLP.Text.Trim();
            if (this.OnList(sLP))
            {
                Window.mBoxError("Already on the list");
                return false;
            }
            if (LPCheck != eLPCheck.None)        // test the plate
            {
                // The untrimmed box text is looked up, while the trimmed text is what gets listed.
                if (!LookupLP(this.tbLP.Text))
                    return false;
            }
            // The trimmed plate is listed and the box emptied; in Post mode the post runs at once,
            // otherwise focus goes back to the plate box for the next scan.
            AddToList(sLP);
            this.tbLP.Clear();
            if (LPCheck == eLPCheck.Post)
                PerformPost();
            else
                cChain.ForceFocus(this.tbLP);
            return true;
        }

        public clsFrmLPStatusChange() : base(gclsInfo.eProgram.eLPStatusChange)
        {
            this.Load += this.frm_Load;
            Start("LPStatusChange", "LP Status Change");
        }

        public void HandleValidate(string Name, ref bool Cancel)
        {
            // Acts only while this form is gmdlMain.CurrentForm, since the event is raised through
            // cChain.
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
            cBoxStatus = cChain.CreateComboBox("Status", "New Status");
            cBoxStatus.Items.Add("Active");
            cBoxStatus.Items.Add("Inactive");
            tbReason = cChain.CreateTB(eFieldType.Unknown, "Reason", "Reason", 100);
            cChain.MoveAfterDirectScan = true;
            Controls.Add(cChain.AddButtons());
            var p = AddListBox("Selected LPs");

            // In Post mode the list only holds a plate until its immediate post, so its panel is
            // given zero height.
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
            // Only the stocktake and top-plate checks are on; the active, hold, stock and
            // warehouse checks are off.
            LP.CheckActive = false;
            LP.CheckHold = false;
            LP.CheckStock = false;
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
