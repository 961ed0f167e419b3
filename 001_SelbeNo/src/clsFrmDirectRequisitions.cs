/*
 * Builds a requisition form that collects user, password, requisition, optional warehouse and
 * supplier, stock code, quantity, reason and notes, then posts them as a requisition request.
 * frm_Load creates the fields through cChain. The warehouse and supplier fields are created only
 * when configuration enables them for this program, so later code null-checks both. PerformPost
 * runs CheckPost to validate the fields and fill Post, then submits the request. On success it
 * calls Clear(false), which keeps the header fields so several lines can be entered against the
 * same requisition.
 */
using System;
using System.Windows.Forms;
using SelbeNo.myControls;

namespace SelbeNo
{
    class clsFrmDirectRequisitions : DirectForm
    {
        private myTextbox tbUser;
        private myTextbox tbPassword;
        private myTextbox tbRequisition;
        private myTextbox tbSupplier;

        internal override void Clear()
        {
            Clear(true);
        }
        /// <summary>
        /// ClearAll true also resets the header fields and focuses the requisition. False keeps
        /// user, password, requisition, warehouse and supplier, and moves focus back to the stock
        /// code for the next line.
        /// </summary>
        internal override void Clear(bool ClearAll)
        {
            Post.Clear();

            be.Text = String.Empty;
            if (tbQuantity != null) { tbQuantity.Clear(); }

            ClearNoteAndReference(ClearAll);

            if (ClearAll)
            {
                tbUser.Clear();
                tbPassword.Clear();
                tbRequisition.Clear();
                if (bd != null) { bd.Clear(); }
                if (tbSupplier != null) { tbSupplier.Clear(); }
                cChain.ToFocus = tbRequisition;
            }
            else
            {
                cChain.ToFocus = be;
            }
            cChain.ForceFocus();
        }

        private bool CheckPost()
        {
            bool Exit = false;
            Exit = false;

            Post.Clear(); 

            Post.User = tbUser.Text.Trim();
            Post.Password = tbPassword.Text.Trim();

            if (bd != null && !gmdlChecks.CheckWH(bd)) { return Exit; }
            if (tbSupplier != null && !gmdlChecks.CheckSupplier(tbSupplier)) {return Exit;}
            // A blank requisition is rejected only when requisition keys are manual. Otherwise it
            // may stay empty, and the number comes back from the post.
            if (string.IsNullOrEmpty(tbRequisition.Text.Trim()) && GlobalInfo.Info.ReqKey.Auto == gclsInfo.InfoKey.ifAuto.Manual) { Window.mBoxError("Requisition is required"); return Exit; }
            Post.PO = tbRequisition.Text.Trim();
            if (!gmdlChecks.CheckReq(tbRequisition)) { return Exit; }

            // Checks run in field order and stop at the first failure, which CheckPost reports as
            // false.
            if (!gmdlChecks.CheckStk(be)) { return Exit; }
            if (!gmdlChecks.CheckQty(tbQuantity)) { return Exit; }
            if (!gmdlChecks.CheckRef(bf)) { return Exit; }
            if (!gmdlChecks.CheckNote(tbNote)) { return Exit; }

            return true;
        }

        public override bool PerformPost()
        {
            bool Exit = false;

            if (!CheckPost()) { return Exit; }

            // With no requisition entered, the request asks for the generated requisition value
            // back. After a successful post that value is copied into the field, so the following
            // lines reuse it.
            if (tbRequisition.Empty) { Post.AddReturn("Requisition"); }

            Post.PerformReqRequest();

            cChain.LastVisible = true;

            be.Focus();

            if (!Window.mBoxPostError())
            {
                if (tbRequisition.Empty)
                {
                    tbRequisition.Text = Post.GetReturnValue("Requisition");
                }
                Clear(false);
            }

            return Exit;
        }
        
        private void frm_Load(object sender, System.EventArgs e)
        {
            if (!StartLoad()) { return; }

            tbUser = cChain.CreateTB(eFieldType.Other, "User", "User:");
            tbPassword = cChain.CreateTB(eFieldType.Other, "Password", "Password:");
            tbPassword.PasswordChar = '*';
            tbRequisition = cChain.CreateTB(eFieldType.Other, "Requisition", "Requisition:");

            // Warehouse and supplier exist only when configured Yes for this program. Clear and
            // CheckPost skip them when they are null.
            if (GlobalInfo.Info.IsYes("Warehouse", "", EProgram)) { bd = cChain.CreateTB(eFieldType.Warehouse); }
            if (GlobalInfo.Info.IsYes("Supplier", "", EProgram)) { tbSupplier= cChain.CreateTB(eFieldType.Other,"Supplier","Supplier:"); }

            be = cChain.CreateStockCode();
            tbQuantity = cChain.CreateQty();
            be.Qty = tbQuantity;

            bf = cChain.CreateTB(eFieldType.Reference,"","Reason:");
            tbNote = cChain.CreateTB(eFieldType.Notation, "", "Notes:");


            Controls.Add(cChain.AddButtons());

            gmdlMenus.AddQueries(this);
            gmdlMenus.AddModules(this);
            gmdlMenus.AddHelp(this);

            gmdlMenus.AddContextMenu(this);
            imgSignal = NetworkStatus.CreateImage();
            Controls.Add(imgSignal);

            bMaximized = Window.Restore(this);

            this.Activated += new System.EventHandler(frm_Activated);

            frm_Activated(sender, e);
        }

        public clsFrmDirectRequisitions()
            : base(gclsInfo.eProgram.eDirectRequisitions)
        {
            this.Load += new System.EventHandler(frm_Load);
            this.Start("DirectRequisitions", "Requisitions");
        }



    }
}
