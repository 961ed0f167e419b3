using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using SelbeNo;

namespace SelbeNo
{
    /// <summary>
    /// Screen that moves one or more scanned plates to another warehouse and bin, posting each
    /// plate separately.
    /// </summary>
    public class clsFrmLPWhseTransfers : DirectForm
    {
        private AskQueryClass AskQuery = new AskQueryClass();
        private gclsLP LP = new gclsLP();
        private RadioButton rbWhseIn;
        private RadioButton rbWhseOutND;
        private RadioButton rbWhseImmediate;
        private RadioButton rbWhseOut;
        private gclsInfo.eWhseTransfer TransferType;

        bool allowOut = true;
        bool allowIn = true;
        bool allowOutND = true;
        bool allowImmediate = true;
        /// <summary>
        /// Radio buttons for the transfer type are only built when this is above 1; at 1 no
        /// selector is shown and TransferType keeps its default.
        /// </summary>
        int allowed = 1;

        internal override void Clear()
        {
            Clear(true);
        }

        internal override void Clear(bool ClearAll)
        {
            base.Clear(ClearAll);
            tbLP.Clear();
            bd.Clear();
            tbBin.Clear();

            cChain.SetFirstFocus();
        }

        string TType = "";

        // to status configurations
        bool bRefToStatus = false;
        /// <summary>
        /// When set, validating a plate copies the looked-up bin into the destination bin field.
        /// </summary>
        bool bDefaultBin = false;

        /// <summary>
        /// Runs all field checks before anything is posted; the first failure stops the post and
        /// shows its own message.
        /// </summary>
        private bool PerformChecks()
        {
            // With an empty list, the plate in the entry box is checked here and added once all
            // checks pass, so a single scanned plate can be posted without listing it first.
            bool bAddEntryPlate = lbList.Items.Count == 0;
            if (bAddEntryPlate)
            {
                if (!gmdlChecks.CheckLP(tbLP))
                    return false;
            }

            if (!gmdlChecks.CheckDestinationWH(bd))
                return false;

            // Not the same warehouse
            if (Post.DestinationWarehouse == AskQuery.Warehouse)
            {
                Window.mBoxError("Destination warehouse must be different from current warehouse");
                return false;
            }

            if (!gmdlChecks.CheckDestinationBin(tbBin, Post.DestinationWarehouse))
                return false;

            if (!gmdlChecks.CheckRef(bf))
                return false;

            if (!gmdlChecks.CheckNote(tbNote))
                return false;
            
            // The type chosen here is overwritten just below, so every post goes out as an
            // immediate "WhseTransfer" whatever button is selected.
            switch (TransferType)
            {
                case gclsInfo.eWhseTransfer.eOut:
                    TType = "WhseTransferOut";
                    break;
                 case  gclsInfo.eWhseTransfer.eOutND:
                    break;
                case gclsInfo.eWhseTransfer.eImmediate:
                    TType = "WhseTransfer";
                    break;
                case gclsInfo.eWhseTransfer.eIn:
                    TType = "WhseTransferIn";
                    break;
            }

            Post.WhseTransferType = gclsInfo.eWhseTransfer.eImmediate;
            TType = "WhseTransfer";

            // The query object builds the per-plate request from these, so they must be set before
            // PerformActions runs.
            AskQuery.DestinationWarehouse = Post.DestinationWarehouse;
            AskQuery.DestinationBin = Post.DestinationBin;

            if (bAddEntryPlate)
                AddToList(tbLP.Text);

            return true;
        }

        /// <summary>
        /// Posts each listed plate in list order; a plate that fails shows its error and the loop
        /// carries on with the next one.
        /// </summary>
        private bool PerformActions()
        {
            if (lbList.Items.Count > 0)
            {
                string LPPlate = string.Empty;
                for (int i = 1; i <= lbList.Items.Count; i++)
                {
                    LPPlate = lbList.Items[i - 1].ToString();
                    GlobalInfo.gblMessage.ShowMessage("Checking Plate " + LPPlate);
                    PostOne(LPPlate);
                }
            }

            return true;
        }

        /// <summary>
        /// Order matters: checks first, then the trace and registration switches wrap every plate
        /// post, and they are restored even when actions report failure.
        /// </summary>
        public override bool PerformPost()
        {
            Post.Clear();
            if (!PerformChecks())
                return false;

            GlobalInfo.SYSPRO.DisableRegistrationCheck();
            GlobalInfo.SYSPRO.SetTraceID();

            bool BooleanFlag = PerformActions();

            GlobalInfo.SYSPRO.ClearTraceID();
            GlobalInfo.SYSPRO.EnableRegistrationCheck();
            GlobalInfo.gblMessage.HideMessage();

            if (!BooleanFlag)
                return false;

            // The form is only cleared after the whole list has been posted.
            Clear(true);
            return true;
        }

        /// <summary>
        /// Queries the plate with the current transfer type, posts the warehouse transfer, then
        /// updates the plate master to its new warehouse and bin.
        /// </summary>
        private bool PostOne(string LP)
        {
            gclsXML XML = AskQuery.LPQuery(LP, TType);
            string Results = GlobalInfo.SYSPRO.Query("EDILPQ", XML.XMLString);
            XmlDocument DOM = new XmlDocument();
            try
            {
                // A reply that is not XML leaves the document empty, so no error node is found and
                // the raw reply still goes to the transfer post.
                DOM.Load(new StringReader(Results));
            }
            catch { }
            XmlNodeList MessageNodes = DOM.GetElementsByTagName("ErrorDescription");
            if (MessageNodes.Count > 0)
            {
                Window.mBoxError(MessageNodes.Item(0).InnerXml);
                cChain.ForceFocus(tbLP);
                return false;
            }

            Post.PerformWhseTransfer(Results);
            if (Window.mBoxPostError())
                return false;

            // clear parent first

            Post.ParentPlate = string.Empty;
            Post.Plate = LP;
            Post.Action = "Update";
            Post.Warehouse = Post.DestinationWarehouse;
            Post.Bin = Post.DestinationBin;

            // With reference-to-status on, an empty reference clears the plate's message and a
            // filled one stores it as the status message.
            if (bRefToStatus && bf != null)
            {
                if (bf.Empty)
                    Post.AddExtraXMLIn("Clear", "Message");
                else
                    Post.AddExtraXMLIn("StatusMessage", bf.Text.ToString());
            }

            Post.PerformLPMaster();
            if (Window.mBoxPostError())
                return false;

            
            return true;
        }

        /// <summary>
        /// Returning true when the plate check fails lets the field be left; a duplicate or failed
        /// lookup keeps focus on the plate box.
        /// </summary>
        private bool CheckPlate()
        {
            if (!gmdlChecks.CheckLP(tbLP))
                return true;

            string sLP = tbLP.Text.Trim();

            if (OnList(sLP))
            {
                Window.mBoxError("Already on the list");
                return false;
            }

            Post.Clear();

            if (LPCheck != eLPCheck.None)
                if (!LookupLP(sLP))
                    return false;

            // In Post mode plates are not listed, the list panel is given zero height and the
            // single plate in the box is posted directly.
            if (LPCheck != eLPCheck.Post)
            {
                AddToList(sLP);
                tbLP.Clear();
                tbLP.Focus();
            }

            return true;
        }

        public clsFrmLPWhseTransfers()
            : base(gclsInfo.eProgram.eLPWhseTransfers)
        {
            Load += new EventHandler(frm_Load);

            Start("LPWhseTransfers", "LP Whse Transfers");
        }

        void frm_Load(object sender, EventArgs e)
        {
            if (!StartLoad())
                return;

            if (allowed > 1)
            {
                Panel rbGroup = cChain.CreatePanel("RB");
                if (allowOut)
                {
                    rbWhseOut = cChain.CreateRB(rbGroup, "WhseOut", "Out");
                    rbWhseOut.CheckedChanged += new EventHandler(rbWhseOut_CheckedChanged);
                }
                if (allowImmediate)
                {
                    rbWhseImmediate = cChain.CreateRB(rbGroup, "WhseImmed", "Immediate");
                    rbWhseImmediate.CheckedChanged += new EventHandler(rbWhseImmediate_CheckedChanged);
                }
                if (allowOutND)
                {
                    rbWhseOutND = cChain.CreateRB(rbGroup, "WhseOutND", "Out (No Dest)"); 
                    rbWhseOutND.CheckedChanged += new EventHandler(rbWhseOutND_CheckedChanged);
                }
                if (allowIn)
                {
                    rbWhseIn = cChain.CreateRB(rbGroup, "WhseIn", "In");
                    rbWhseIn.CheckedChanged += new EventHandler(rbWhseIn_CheckedChanged);
                }
            }

            // configuration load for to status
            bRefToStatus = GlobalInfo.Info.IsYes("RefToStatus");
            bDefaultBin = GlobalInfo.Info.IsYes("DefaultBin");

            // Post mode is set before the list box is created so the height check below sees it.
            SetLPCheck(eLPCheck.Post);
            tbLP = cChain.CreateTB(eFieldType.Plate);
            bd = cChain.CreateTB(eFieldType.Warehouse, "WH", "To Warehouse");
            tbBin = cChain.CreateTB(eFieldType.Bin, "Bin", "To Bin");

            bf = cChain.CreateTB(eFieldType.Reference);
            tbNote = cChain.CreateTB(eFieldType.Notation);

            Panel pList = AddListBox("Selected LPs");
            if (LPCheck == eLPCheck.Post)
                pList.Height = 0;

            cChain.ValidatePlate += new ControlChain.ValidateEventHandler(HandleValidate);

            EndLoad();
            frm_Activated(sender, e);
        }
        private void rbWhseOut_CheckedChanged(object sender, EventArgs e)
        {
            if (!rbWhseOut.Checked) return;

            TransferType = gclsInfo.eWhseTransfer.eOut;
            AfterTransferTypeChanged();
        }

        private void rbWhseOutND_CheckedChanged(object sender, EventArgs e)
        {
            if (!rbWhseOutND.Checked) return;

            TransferType = gclsInfo.eWhseTransfer.eOutND;
            AfterTransferTypeChanged();
        }

        private void rbWhseImmediate_CheckedChanged(object sender, EventArgs e)
        {
            if (!rbWhseImmediate.Checked) return;

            TransferType = gclsInfo.eWhseTransfer.eImmediate;
            AfterTransferTypeChanged();
        }

        private void rbWhseIn_CheckedChanged(object sender, EventArgs e)
        {
            if (!rbWhseIn.Checked) return;

            TransferType = gclsInfo.eWhseTransfer.eIn;
            AfterTransferTypeChanged();
        }

        private void AfterTransferTypeChanged()
        {

        }

        /// <summary>
        /// Ignores validation events raised while another form is current.
        /// </summary>
        public void HandleValidate(string Name, ref bool Cancel)
        {
            if (base.Name != gmdlMain.CurrentForm)
                return;

            switch (Name)
            {
                case "tbLP":
                    Cancel = !CheckPlate();

                    if (! Cancel)
                        SetLPDetails();
                    
                    break;
            }
        }

        /// <summary>
        /// Lookup insists on an active, stocked top-level plate that is not in a stock take and is
        /// in the right warehouse.
        /// </summary>
        private bool LookupLP(string Plate)
        {
            GlobalInfo.gblMessage.ShowMessage(LP.ShowMesssage(Plate));
            if (LP.AskQuery == null)
                LP.AskQuery = AskQuery;
            
            LP.CheckActive = true;
            LP.CheckStock = true;
            LP.CheckStockTake = true;
            LP.CheckTopPlate = true;
            LP.CheckWarehouse = true;

            if (!LP.LookupLP(Plate))
            {
                GlobalInfo.gblMessage.HideMessage();
                Window.mBoxError(LP.ErrorMessage, LP.ErrorHeader(Plate));
                return false;
            }

            GlobalInfo.gblMessage.HideMessage();
            return true;
        }

        private void SetLPDetails()
        {
            if (bDefaultBin)
                tbBin.Text = AskQuery.Bin;
        }
    }
}
