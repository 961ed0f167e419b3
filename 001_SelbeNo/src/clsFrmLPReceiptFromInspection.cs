/*
 * Accepts license plates from inspection, one or many per post. Plates are collected in a list as
 * cChain.ValidatePlate validates them; when the list stays empty, the plate in the text box is
 * used at post time. PerformPost runs PerformChecks, then PerformActions with the registration
 * check disabled and a trace ID set. Each listed plate is looked up again and posted through a
 * WIPAccept query. AskQuery is shared with LP, so the lookup and the query use one instance.
 */
using System;
using System.Windows.Forms;

namespace SelbeNo
{
	internal class clsFrmLPReceiptFromInspection : DirectForm
	{
        #region Variables

        /// <summary>
        /// Handed to LP in LookupLP on first use.
        /// </summary>
        AskQueryClass AskQuery;
        gclsLP LP;
        string sLabel;
        string sLPLabel;

        #endregion
        #region Routines
        internal override void Clear()
        {
            Clear(true);
        }
        internal override void Clear(bool ClearAll)
        {
            base.Clear(ClearAll);
            tbLP.Clear();
            cChain.SetFirstFocus();
        }
        #endregion
        #region Events
        bool PerformChecks()
        {
            // When the list is empty, the plate in the text box is checked, and added once every
            // check has passed, so that a single scan can be posted.
            if (lbList.Items.Count == 0)
            {
                if (!gmdlChecks.CheckLP(tbLP))
                    return false;
            }
            // These two checks run whether or not plates were listed.
            if (!gmdlChecks.CheckInspectionReference(tbInspectionReference)) return false;
            if (!gmdlChecks.CheckNote(tbNote)) return false;
            if (lbList.Items.Count == 0) AddToList(tbLP.Text);
            return true;
        }
        bool PerformActions()
        {
            if (lbList.Items.Count > 0)
            {
                string Plate = string.Empty;
                // Plates are posted in list order; the loop's 1-based counter is turned into the
                // 0-based item index.
                for (int i = 1; i <= lbList.Items.Count; i += 1)
                {
                    Plate = lbList.Items[i - 1].ToString();
                    GlobalInfo.gblMessage.ShowMessage("Checking Plate " + Plate);
                    PostOne(Plate);
                }
            }
            return true;
        }
        public override bool PerformPost()
        {
            Post.Clear();
            if (!PerformChecks())
                return false;
            GlobalInfo.SYSPRO.DisableRegistrationCheck();
            GlobalInfo.SYSPRO.SetTraceID();
            bool Ret = PerformActions();
            GlobalInfo.SYSPRO.ClearTraceID();
            GlobalInfo.SYSPRO.EnableRegistrationCheck();
            GlobalInfo.gblMessage.HideMessage();
            if (Ret == false)
                return false;
            Clear(false);
            return true;
        }
        bool PostOne(string LP)
        {
            // Each plate is looked up again at post time, even if it was checked when it was
            // listed.
            if (!LookupLP(LP))
                return false;

            gclsXML xml = AskQuery.LPQuery(LP, "WIPAccept");
            string s = GlobalInfo.SYSPRO.Query("EDILPQ", xml.XMLString);

            // Warnings are ignored for the accept, while errors still stop this plate and name it
            // in the message.
            Post.ForceIgnoreWarnings = true;
            Post.PerformWIPAccept(s);
            if (Window.mBoxPostError("Processing plate : " + LP))
                return false;
            return true;
        }

        bool UpdatePlate(string LP)
        {
            Post.ParentPlate = string.Empty;
            Post.Plate = LP;
            Post.Action = "Update";
            Post.PerformLPMaster();
            if (Window.mBoxPostError("Updating plate : " + LP))
                return false;
            return true;
        }
        bool CheckPlate()
        {
            // A plate that fails CheckLP returns true, which leaves Cancel false and adds nothing.
            if (!gmdlChecks.CheckLP(tbLP)) return true;
            string Plate = tbLP.Text.Trim();
            // A plate already on the list is rejected and validation is cancelled.
            if (OnList(Plate))
            {
                Window.mBoxError("Already on the list");
                return false;
            }
            Post.Clear();
            // With LPCheck None no lookup is done. In Post mode the plate is not listed, so the
            // empty list makes PerformChecks post the typed plate.
            if ((LPCheck != DirectForm.eLPCheck.None) && (LookupLP(Plate) == false)) return false;
            if (LPCheck != DirectForm.eLPCheck.Post)
            {
                AddToList(Plate);
                tbLP.Clear();
                tbLP.Focus();
            }

            return true;
        }
        public void HandleValidate(string Name, ref bool Cancel)
        {
            // Acts only when this form is the current form.
            if (base.Name != gmdlMain.CurrentForm) return;
            Cancel = !CheckPlate();
        }
        #endregion

        public clsFrmLPReceiptFromInspection()
            : base(gclsInfo.eProgram.eLPReceiptFromInspection)
        {
            AskQuery = new AskQueryClass();
            LP = new gclsLP();
            sLabel = string.Empty;
            sLPLabel = string.Empty;
            Load += frm_Load;
            Start("LPReceiptFromInspection", "LP Accept From Inspection");
        }

        private void frm_Load(object sender, System.EventArgs e)
        {
            if (!StartLoad()) return;
            tbLP = cChain.CreateTB(eFieldType.Plate);
            tbInspectionReference = cChain.CreateTB(eFieldType.InspectionRef);
            tbNote = cChain.CreateTB(eFieldType.Notation);

            Panel MyList = AddListBox("Selected LPs");
            // Post mode never fills the list, so its panel is collapsed.
            if (LPCheck == DirectForm.eLPCheck.Post) MyList.Height = 0;

            cChain.ValidatePlate += HandleValidate;
            EndLoad();
            frm_Activated(sender, e);
        }

        bool LookupLP(string Plate)
        {
            GlobalInfo.gblMessage.ShowMessage(LP.ShowMesssage(Plate));
            if (LP.AskQuery == null)
                LP.AskQuery = AskQuery;

            // Only top-level plates that hold stock and are not in a stock take pass; the
            // warehouse is not checked, and Job and StockCode stay empty, so those comparisons are
            // skipped.
            LP.CheckActive = true;
            LP.CheckStock = true;
            LP.CheckStockTake = true;
            LP.CheckTopPlate = true;
            LP.CheckWarehouse=false;
            bool Found = LP.LookupLP(Plate);
            GlobalInfo.gblMessage.HideMessage();
            if (!Found)
            {
                Window.mBoxError(LP.ErrorMessage, LP.ErrorHeader(Plate));
                return false;
            }

            return true;
        }

	}
}
