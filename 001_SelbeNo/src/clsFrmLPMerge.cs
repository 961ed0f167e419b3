using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using SelbeNo;

namespace SelbeNo
{
    /// <summary>
    /// Screen that merges one plate into a parent plate; both must be in the same warehouse and a
    /// bin transfer is done first when bins differ.
    /// </summary>
    public class clsFrmLPMerge : DirectForm
    {
        private AskQueryClass AskQuery = new AskQueryClass();
        private gclsLP LP = new gclsLP();
        private string fromWH = string.Empty;
        private string toWH = string.Empty;
        private string fromBin = string.Empty;
        private string toBin = string.Empty;
        private bool bReprint;
        private bool bMerge;

        internal override void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Reprint is ticked again on every clear; focus goes to the parent plate while it can be
        /// edited, otherwise the child box is emptied and focused.
        /// </summary>
        internal override void Clear(bool ClearAll)
        {
            base.Clear(ClearAll);
            tbLP.Clear();
            tbLPParent.Clear();
            
            if (cbReprint != null)
                cbReprint.Checked = true;
            
            if (tbLPParent.Enabled)
            {
                tbLPParent.Focus();
            }
            else
            {
                tbLP.Text = string.Empty;
                tbLP.Focus();
            }
        }

        public override bool PerformPost()
        {
            Post.Clear();

            // Validate
            if (!gmdlChecks.CheckLP(tbLPParent))
                return false;

            if (!gmdlChecks.CheckLP(tbLP))
                return false;

            // A plate cannot be merged into itself.
            if (tbLPParent.Text == tbLP.Text)
            {
                Window.mBoxError("Plates must be different");
                return false;
            }

            // These warehouse and bin values come from the lookups made when each plate field was
            // validated, so both fields must have passed validation.
            if (fromWH != toWH)
            {
                Window.mBoxError("Plates are in different warehouses");
                return false;
            }
            // transfer lps to the same wh and diff bins
            if (fromBin != toBin)
                if (!BinTransfer()) return false;   

            GlobalInfo.gblMessage.ShowMessage("Merging License Plate");

            Post.Action = "Merge";
            Post.ParentPlate = tbLPParent.Text;
            Post.Plate = tbLP.Text;
            // The MergeDetail setting is passed as "Yes" or "No".
            Post.AddExtraParameters("Merge", !bMerge?"No":"Yes");
            Post.PerformLPDetail();
            
            if (Window.mBoxPostError())
                return false;

            // The reprint prints the parent plate, using the fixed label code or otherwise the
            // container from the post.
            if (bReprint && (cbReprint == null || cbReprint.Checked))
            {
                Post.Plate = tbLPParent.Text;
                if (LabelFlag == eLabelFlag.Fixed)
                    Post.LabelCode = LabelCode;
                else
                    Post.LabelCode = Post.Container;
                Post.PerformEDISCL();
            }

            // A partial clear keeps the form ready for the next plate.
            Clear(false);
           
            return true;
        }

        /// <summary>
        /// Moves the plate to merge into the parent plate's bin inside the same warehouse.
        /// </summary>
        private bool BinTransfer()
        {
            gclsXML XML = null;

            AskQuery.DestinationBin = toBin;
            XML = AskQuery.LPQuery(tbLP.Text, "BinTransfer");

            string Results = GlobalInfo.SYSPRO.Query("EDILPQ", XML.XMLString);
            XmlDocument DOM = new XmlDocument();
            try
            {
                // An unparsable reply leaves the document empty, so the raw reply still reaches
                // the bin transfer post.
                DOM.Load(new StringReader(Results));
            }
            catch { }
            XmlNodeList MessageNodes = DOM.GetElementsByTagName("ErrorDescription");
            if (MessageNodes.Count > 0)
            {
                Window.mBoxError(MessageNodes.Item(0).InnerXml);
                return false;
            }

            Post.PerformBinTransfer(Results);
            if (Window.mBoxPostError())
                return false;

            return true;
        }

        public void HandleValidate(string Name, ref bool Cancel)
        {
            if (base.Name != gmdlMain.CurrentForm)
                return;

            switch (Name)
            {
                case "tbLPParent":
                    if (!gmdlChecks.CheckLP(tbLPParent))
                    {
                        Cancel = true;
                        break;
                    }

                    // The shared query object holds the last looked-up plate's location, so it is
                    // copied straight after each lookup into the fields for that plate.
                    Cancel = !LookupLP(tbLPParent.Text);
                    toWH = AskQuery.Warehouse;
                    toBin = AskQuery.Bin;
                    break;

                case "tbLP":
                    if (!gmdlChecks.CheckLP(tbLP))
                    {
                        Cancel = true;
                        break;
                    }

                    Cancel = !LookupLP(tbLP.Text);
                    fromWH = AskQuery.Warehouse;
                    fromBin = AskQuery.Bin;
                    break;
            }
        }

        public clsFrmLPMerge()
            : base(gclsInfo.eProgram.eLPMerge)
        {
            Load += new EventHandler(frm_Load);

            Start("LPMerge", "LP Merge");
        }

        void frm_Load(object sender, EventArgs e)
        {
            if (!StartLoad())
                return;

            bMerge = GlobalInfo.Info.IsYes("MergeDetail", EProgram);
            bReprint = GlobalInfo.Info.IsYes("Reprint", EProgram);
            
            SetLabelFlagandCode(eLabelFlag.NotRequired);

            tbLPParent = cChain.CreateTB(eFieldType.Plate, "LPParent", "Plate:");
            tbLP = cChain.CreateTB(eFieldType.Plate, "LP", "Plate to Merge:");
            // After a direct scan the cursor moves to the next field by itself.
            cChain.MoveAfterDirectScan = true;
            
            // The reprint checkbox only exists when a label is required, which is why Clear tests
            // it for null.
            if (LabelFlag != eLabelFlag.NotRequired)
                cbReprint = cChain.CreateCB("Reprint", "Reprint Label?");

            Controls.Add(cChain.AddButtons());
            cChain.ValidatePlate += new ControlChain.ValidateEventHandler(HandleValidate);
            EndLoad();
            frm_Activated(sender, e);
        }

        private bool LookupLP(string Plate)
        {
            GlobalInfo.gblMessage.ShowMessage("Checking Plate...");
            if (LP.AskQuery == null)
                LP.AskQuery = AskQuery;

            if (!LP.LookupLP(Plate))
            {
                GlobalInfo.gblMessage.HideMessage();
                Window.mBoxError(LP.ErrorMessage);
                return false;
            }

            GlobalInfo.gblMessage.HideMessage();
            return true;
        }
    }
}
