/*
 * Runs an entry screen that creates license plates. Configuration read at load decides which
 * fields exist and whether each one is required. PerformPost validates the entries and then
 * creates the plates through the shared Post object. It can then add a stock detail to each plate,
 * print labels, and create or reuse a parent plate that holds them. CreatePlateSet collects the
 * returned plate numbers in PlateList, and AddDetails, PrintPlates and AssignToParent read that
 * list, so they must run after plate creation in the same post. Each step resets the Post fields
 * it needs before calling a Perform method.
 */
#region Using

using System;
using System.Windows.Forms;

using SelbeNo.myControls;
using System.Collections.Generic;
using System.Xml;

#endregion Using

namespace SelbeNo
{

    /// <summary>
    /// Screen for the eLPLabels program. Clear and PerformPost both read fields that frm_Load fills
    /// from configuration, so the load must complete first.
    /// </summary>
    public class clsFrmLPLabel : DirectForm
    {


        #region Defines/Globals
        /// <summary>
        /// Helper used here only to format the notices shown after a post.
        /// </summary>
        gclsLP LP;
        myTextbox tbContainer;

        /// <summary>
        /// Exists only when parent plates are enabled and the parent container flag is not Fixed;
        /// otherwise it stays null and sParentContainer is used.
        /// </summary>
        myTextbox tbParentContainer;
        QuantityTextBox tbStockQty;
        /// <summary>
        /// When false, the configured sContainer is posted instead of a typed value, and
        /// tbContainer is never created.
        /// </summary>
        bool bAskContainer;
        string sContainer;
        bool bAskParentContainer;
        string sParentContainer;
        /// <summary>
        /// Parent plate mode. "No", which is also used when the setting is blank, disables parents.
        /// A value starting with "Ask" adds a checkbox, and one that also ends with "Entry" adds a
        /// parent plate entry box.
        /// </summary>
        string sParentPlate;
        /// <summary>
        /// Soft limit on LP quantity: above it the user must confirm. A value of 0 disables the
        /// check.
        /// </summary>
        int iMaxLP;
        /// <summary>
        /// Hard limit on LP quantity: above it the post is refused. A value of 0 disables the
        /// check.
        /// </summary>
        int iErrorLP;
        /// <summary>
        /// When "One", Clear prefills the LP quantity with 1.
        /// </summary>
        string sLPDefaultQty;
        /// <summary>
        /// Each eRequired setting is IsNotRequested (no control is created and no check runs),
        /// IsOptional, or IsRequired.
        /// </summary>
        gclsInfo.eRequired bAskLP;
        gclsInfo.eRequired bAskStock;
        gclsInfo.eRequired bAskStockQty;
        gclsInfo.eRequired bAskSO;
        gclsInfo.eRequired bAskPO;
        gclsInfo.eRequired bAskJob;
        gclsInfo.eRequired bAskWhse;
        gclsInfo.eRequired bAskBin;
        gclsInfo.eRequired bAskLot;
        string sWhse;
        string sBin;
        gclsInfo.eRequired bAskUser1;
        gclsInfo.eRequired bAskUser2;
        gclsInfo.eRequired bAskUser3;
        gclsInfo.eRequired bAskUser4;
        gclsInfo.eRequired bAskUser5;
        string sUser1;
        string sUser2;
        string sUser3;
        string sUser4;
        string sUser5;
        /// <summary>
        /// Plate numbers returned during the current post; the list is rebuilt at the start of
        /// every post.
        /// </summary>
        List<string> PlateList;
        /// <summary>
        /// Maximum number of plates per create call; 0 means all plates are created in a single
        /// call.
        /// </summary>
        int iLoopQty;
        /// <summary>
        /// Either "Job" or empty. It decides whether the job field is created before the stock
        /// code, and it turns off auto quantity.
        /// </summary>
        string sFirst;
        #endregion Defines/Globals


        /*=========================================================================*/
        #region Clear

        internal override void Clear()
        {
            // Full clear, which also resets the warehouse and bin.
            Clear(true);
        }


        // =======================================================================================
        internal override void Clear(bool ClearAll)
        {
            base.Clear(ClearAll);
            if (cbCreateParent != null) { cbCreateParent.Checked = false; }
            ClearTB(tbLPParent);
            // The second argument restores the configured container instead of a blank, so
            // configured containers survive between posts.
            ClearTB(tbParentContainer, sParentContainer);
            ClearTB(tbContainer, sContainer);
            ClearTB(tbLP);
            if (tbStockQty != null)
            {
                tbStockQty.Clear();
                // This default of one is applied only when the stock quantity box exists.
                if (cChain.CommonParameters.DefaultQty == gclsInfo.eDefaultQty.One)
                {
                    tbQuantity.Text = "1";
                }
            }
            if (sLPDefaultQty == "One") { tbQuantity.Text = "1"; }
            if (ClearAll)
            {
                // Warehouse and bin go back to their configured values only on a full clear; the
                // partial clear after a post leaves the last values in place.
                ClearTB(bd, sWhse);
                ClearTB(tbBin, sBin);
                // Re-evaluates the bin field against the restored warehouse.
                cChain.CheckBinsByWhse(bd, tbBin);
            }
            cChain.SetFirstFocus();
        }


        #endregion Clear

        /*=========================================================================*/
        #region Post
        public override bool PerformPost()
        {
            // Post is shared across every step, so values from an earlier post are dropped here.
            Post.Clear();
            cChain.Notice = string.Empty;

            // handle container
            if (bAskContainer) { Post.Container = tbContainer.Trimmed; }
            else { Post.Container = sContainer; }
            // A container is mandatory whether typed or configured; an empty configured value with
            // no container box blocks every post.
            if (string.IsNullOrEmpty(Post.Container))
            {
                Window.mBoxError("No container specified");
                return false;
            }

            // The configured warehouse and bin are posted; the text in bd and tbBin is only
            // validated below.
            Post.Warehouse = sWhse;
            Post.Bin = sBin;
            // we dont really post these fields but we do  validations
            if (bAskLP != gclsInfo.eRequired.IsNotRequested)
            {
                // The plate check runs when the plate is required, or when it is optional and
                // something was typed.
                if (bAskLP == gclsInfo.eRequired.IsRequired
                || (bAskLP == gclsInfo.eRequired.IsOptional && tbLP.NotEmpty))
                {
                    if (!gmdlChecks.CheckLP(tbLP)) { return false; }
                }
            }
            if (bAskStock != gclsInfo.eRequired.IsNotRequested
            && bAskStock == gclsInfo.eRequired.IsRequired
            | bAskStock == gclsInfo.eRequired.IsOptional & be.NotEmpty
            && !gmdlChecks.CheckStk(be))
            {
                return false;
            }
            if (bAskStockQty != gclsInfo.eRequired.IsNotRequested
            && bAskStockQty == gclsInfo.eRequired.IsRequired
            | bAskStockQty == gclsInfo.eRequired.IsOptional & tbStockQty.NotEmpty
            && !gmdlChecks.CheckQty(tbStockQty, false, "Stock Quantity"))
            {
                return false;
            }
            if (bAskWhse != gclsInfo.eRequired.IsNotRequested
            && bAskWhse == gclsInfo.eRequired.IsRequired
            | bAskWhse == gclsInfo.eRequired.IsOptional & bd.NotEmpty
            && !gmdlChecks.CheckWH(bd))
            {
                return false;
            }
            if (bAskBin != gclsInfo.eRequired.IsNotRequested
            && bAskBin == gclsInfo.eRequired.IsRequired
            | bAskBin == gclsInfo.eRequired.IsOptional & tbBin.NotEmpty
            && !gmdlChecks.CheckBin(tbBin))
            {
                return false;
            }
            if (bAskSO != gclsInfo.eRequired.IsNotRequested
            && bAskSO == gclsInfo.eRequired.IsRequired
            | bAskSO == gclsInfo.eRequired.IsOptional & tbSO.NotEmpty
            && !gmdlChecks.CheckSO(tbSO))
            {
                return false;
            }
            if (bAskPO != gclsInfo.eRequired.IsNotRequested
            && bAskPO == gclsInfo.eRequired.IsRequired
            | bAskPO == gclsInfo.eRequired.IsOptional & tbPO.NotEmpty
            && !gmdlChecks.CheckPO(tbPO))
            {
                return false;
            }
            if (bAskJob != gclsInfo.eRequired.IsNotRequested
            && bAskJob == gclsInfo.eRequired.IsRequired
            | bAskJob == gclsInfo.eRequired.IsOptional & tbJob.NotEmpty
            && !gmdlChecks.CheckJob(tbJob))
            {
                return false;
            }
            if (bAskLot != gclsInfo.eRequired.IsNotRequested
            && bAskLot == gclsInfo.eRequired.IsRequired
            | bAskLot == gclsInfo.eRequired.IsOptional & tbLot.NotEmpty
            && !gmdlChecks.CheckLot(tbLot))
            {
                return false;
            }
            // User fields exist only when requested. A filled value is sent as extra XML named
            // User1 to User5, and a required empty one stops the post with its configured caption.
            if (tbExtra1 != null)
            {
                if (bAskUser1 == gclsInfo.eRequired.IsRequired && tbExtra1.Empty)
                {
                    Window.mBoxError(sUser1 + " is required");
                    return false;
                }
                if (tbExtra1.NotEmpty) { Post.AddExtraXMLIn("User1", tbExtra1.Text); }
            }
            if (tbExtra2 != null)
            {
                if (bAskUser2 == gclsInfo.eRequired.IsRequired && tbExtra2.Empty)
                {
                    Window.mBoxError(sUser2 + " is required");
                    return false;
                }
                if (tbExtra2.NotEmpty) { Post.AddExtraXMLIn("User2", tbExtra2.Text); }
            }
            if (tbExtra3 != null)
            {
                if (bAskUser3 == gclsInfo.eRequired.IsRequired && tbExtra3.Empty)
                {
                    Window.mBoxError(sUser3 + " is required");
                    return false;
                }
                if (tbExtra3.NotEmpty) { Post.AddExtraXMLIn("User3", tbExtra3.Text); }
            }
            if (tbExtra4 != null)
            {
                if (bAskUser4 == gclsInfo.eRequired.IsRequired && tbExtra4.Empty)
                {
                    Window.mBoxError(sUser4 + " is required");
                    return false;
                }
                if (tbExtra4.NotEmpty) { Post.AddExtraXMLIn("User4", tbExtra4.Text); }
            }
            if (tbExtra5 != null)
            {
                if (bAskUser5 == gclsInfo.eRequired.IsRequired && tbExtra5.Empty)
                {
                    Window.mBoxError(sUser5 + " is required");
                    return false;
                }
                if (tbExtra5.NotEmpty) { Post.AddExtraXMLIn("User5", tbExtra5.Text); }
            }
            Post.Quantity = 1;

            if (string.IsNullOrEmpty(Post.Plate))
            {
                if (!gmdlChecks.CheckQty(tbQuantity))
                {
                    return false;
                }
                // The hard limit is checked before the soft one. For example, with iMaxLP 50 and
                // iErrorLP 100, a quantity of 75 asks for confirmation and 120 is refused without
                // a prompt.
                if (iErrorLP > 0 && Post.Quantity > iErrorLP)
                {
                    Window.mBoxError("LP quantity over maximum?");
                    cChain.ForceFocus(tbQuantity);
                    return false;
                }
                if (iMaxLP > 0 && Post.Quantity > iMaxLP)
                {
                    if (System.Windows.Forms.MessageBoxF.Show("LP quantity over maximum - Continue?",
                          "LP Quantity Check",
                          System.Windows.Forms.MessageBoxButtons.OKCancel,
                          System.Windows.Forms.MessageBoxIcon.Exclamation,
                          System.Windows.Forms.MessageBoxDefaultButton.Button1)
                          == DialogResult.Cancel)
                    {
                        return false;
                    }
                }

            }
            // A fresh list each post makes the notice, details, labels and parent refer only to
            // this post's plates.
            PlateList = new List<string>();
            // Details are added only if every plate set was created, and labels print only if the
            // details also succeeded; any failure is reported through mBoxPostError below.
            if (CreatePlates()
            && AddDetails())
            { PrintPlates(); }
            // On a posting error the method returns before Clear, so the user's entries stay on
            // screen.
            if (Window.mBoxPostError())
            {
                cChain.SetFirstFocus();
                return false;
            }
            // With plates A, B, C the notice reads "Created : A - C"; with one plate only its
            // number is shown.
            if (PlateList.Count > 0)
            { cChain.Notice = LP.Message("Created : {0}", PlateList[0]); }
            if (PlateList.Count > 1)
            { cChain.Notice += LP.Message(" - {0}", PlateList[PlateList.Count - 1]); }
            // A true result from CreateParent means there is a parent to fill; its notice then
            // replaces the created-range notice.
            if (CreateParent()
            && AssignToParent())
            { cChain.Notice = LP.Message("Parent created : {0}", Post.ParentPlate); }

            // Partial clear, keeping warehouse and bin.
            Clear(false);

            return true;
        }


        // ================================================================
        private bool CreatePlates()
        {
            Post.Message = "Creating License Plates";
            // The quantity is cast to int, so any fractional part is dropped.
            int iQty = (int)Post.Quantity;
            // Example with iLoopQty 10 and quantity 25: the loop posts sets of 10, 10 and 5. With
            // iLoopQty 0 or quantity 1, a single call creates everything.
            if (iLoopQty == 0 || iQty == 1)
            {
                return CreatePlateSet(iQty);
            }
            bool bError = true;
            // bError holds true while each set succeeds. The loop stops at the first failed set
            // and returns false, and plates from earlier sets stay in PlateList.
            while (iQty > 0 && bError)
            {
                int iPosted = iLoopQty;
                if (iQty < iLoopQty) { iPosted = iQty; }
                iQty -= iPosted;
                bError = CreatePlateSet(iPosted);
            }
            // The progress message is hidden only on the looped path.
            GlobalInfo.gblMessage.HideMessage();
            return bError;
        }

        // ================================================================
        private bool CreatePlateSet(int Quantity)
        {
            // Every set starts from cleared plate fields; a typed plate number is sent again with
            // each set.
            Post.Plate = string.Empty;
            if (tbLP != null && tbLP.NotEmpty) { Post.Plate = tbLP.Trimmed; }
            Post.ParentPlate = string.Empty;
            Post.Quantity = Quantity;
            Post.PerformLPMaster();
            // An error flag or a missing reply both count as failure, and no plates are added from
            // that call.
            if (Post.ErrorsOrWarning) { return false; }
            if (Post.XMLReturn == null) { return false; }

            // Collects the text of every Plate element in document order.
            XmlNodeList nlPlate = Post.XMLReturn.GetElementsByTagName("Plate");
            if (nlPlate.Count > 0)
            {
                foreach (XmlNode xm in nlPlate)
                {
                    switch (xm.Name)
                    {
                        case "Plate":
                            PlateList.Add(xm.InnerText);
                            break;
                    }
                }
            }
            return true;
        }


        // =======================================================
        private bool AddDetails()
        {
            // A stock code that is not asked for or is left blank returns true, so the labels
            // still print.
            if (bAskStock == gclsInfo.eRequired.IsNotRequested) {return true; }
            if (be.Empty) {return true;}
            // The lot is saved because PushAndClear wipes the Post fields; it is restored below so
            // every detail carries it.
            string s = Post.Lot;
            Post.PushAndClear();
            Post.StockCode = be.Text;
            Post.Quantity = 1;
            // Stock quantities of 1 or less, or a stock quantity that is not asked for, leave the
            // detail quantity at 1.
            if (bAskStockQty != gclsInfo.eRequired.IsNotRequested
            && tbStockQty.Quantity > 1)
            { Post.Quantity = tbStockQty.Quantity; }
            Post.Lot = s;
            foreach(string sPlate in PlateList)
            {
                Post.Message = "Updating license plate : "
                + gmdlChecks.DisplayLP(sPlate);
                // Each detail call targets one plate through the ParentPlate field, so N plates
                // mean N calls.
                Post.ParentPlate = sPlate;
                Post.PerformLPDetail();
                if (Post.ErrorsOrWarning) { return false; }
            }
            // Restores the Post values saved by PushAndClear.
            Post.PopDetails();
            GlobalInfo.gblMessage.HideMessage();
            return true;
        }


        // ======================================================
        private bool PrintPlates()
        {
            // Fixed mode uses the configured label code; any mode other than NotRequired or Fixed
            // uses the container as the label code.
            if (LabelFlag == eLabelFlag.NotRequired) { return true; }
            if (LabelFlag == eLabelFlag.Fixed) { Post.LabelCode = LabelCode; }
            else { Post.LabelCode = Post.Container; }
            Post.LabelType = "LICENSE PLATE";
            if (PlateList.Count > 0)
            {
                foreach (string sPlate in PlateList)
                {
                    Post.Message = "Printing license plate : "
                    + gmdlChecks.DisplayLP(sPlate);
                    Post.Plate = sPlate;
                    // One print call per plate, stopping at the first one that fails.
                    Post.PerformEDISCL();
                    if (Post.ErrorsOrWarning) { return false; }
                }
            }
            GlobalInfo.gblMessage.HideMessage();
            return true;
        }


        // =================================================
        private bool CreateParent()
        {
            // "No" returns false, so AssignToParent is skipped.
            if (sParentPlate == "No") { return false; }
            // A typed parent plate is used as is, with no parent created; the new plates are then
            // assigned to it.
            if (tbLPParent != null && tbLPParent.NotEmpty)
            {
                Post.ParentPlate = tbLPParent.Text;
                return true;
            }
            // An unchecked checkbox means no parent. When there is no checkbox at all, a parent is
            // always created here.
            if (cbCreateParent != null
            && !cbCreateParent.Checked) { return false; }
            Post.Message = "Creating Parent Plate";
            Post.Plate = string.Empty;
            Post.ParentPlate = string.Empty;
            Post.Quantity = 1;
            // The parent container is the typed value when its box exists, otherwise the
            // configured one.
            Post.Container = sParentContainer;
            if (tbParentContainer != null) { Post.Container = tbParentContainer.Text; }
            Post.PerformLPMaster();
            return (!Window.mBoxPostError());
        }


        // ======================================================
        private bool AssignToParent()
        {
            Post.Message = "Populating Parent Plate";
            // All plates go in a single detail call as a list with quantity 1 each, against the
            // Post.ParentPlate left by CreateParent.
            foreach (string sPlate in PlateList)
            {
                var xPlate = new Post.PlateInfo();
                xPlate.Plate = sPlate;
                xPlate.Quantity = 1;
                Post.PlateList.Add(xPlate);
            }
            Post.PerformLPDetail();
            return (!Window.mBoxPostError());
        }
        #endregion Post

        /*=========================================================================*/
        /*=========================================================================*/
        #region Events, Activation


        /*=====================================================================*/
        public clsFrmLPLabel()
            : base(gclsInfo.eProgram.eLPLabels)
        {
            // The Load handler is attached before Start runs.
            LP = new gclsLP();
            Load += frm_Load;
            Start("LPLabels", "LP Creation");
        }


        /*=====================================================================*/
        private void frm_Load(object sender, EventArgs e)
        {
            // If StartLoad fails, setup stops and no settings are read and no controls are
            // created.
            if (!StartLoad()) { return; }
            sParentPlate = GlobalInfo.Info.FindInfoString("ParentPlate", string.Empty, EProgram);
            // A blank setting is treated as "No" so the later checks only compare against known
            // values.
            if (string.IsNullOrEmpty(sParentPlate)) { sParentPlate = "No"; }
            sFirst = GlobalInfo.Info.FindInfoString("First", string.Empty, EProgram);
            bAskParentContainer = false;
            // The parent container is asked for only when parent plates are enabled and
            // ParentContainerFlag is not Fixed.
            if (sParentPlate != "No") { bAskParentContainer = !GlobalInfo.Info.IsValue("Fixed", "ParentContainerFlag"); }
            sParentContainer = GlobalInfo.Info.FindInfoString("ParentContainer", string.Empty, EProgram);
            // The container is asked for unless ContainerFlag is Fixed.
            bAskContainer = !GlobalInfo.Info.IsValue("Fixed", "ContainerFlag");
            sContainer = GlobalInfo.Info.FindInfoString("Container", string.Empty, EProgram);
            bAskLP = GlobalInfo.Info.IsRequired("AskLicensePlate", string.Empty, EProgram);
            bAskStock = GlobalInfo.Info.IsRequired("AskStockCode", string.Empty, EProgram);
            bAskStockQty = GlobalInfo.Info.IsRequired("AskStockQty", string.Empty, EProgram);
            bAskSO = GlobalInfo.Info.IsRequired("AskSalesOrder", string.Empty, EProgram); ;
            bAskPO = GlobalInfo.Info.IsRequired("AskPurchaseOrder", string.Empty, EProgram);
            bAskJob = GlobalInfo.Info.IsRequired("AskJob", string.Empty, EProgram);
            bAskWhse = GlobalInfo.Info.IsRequired("AskWarehouse", string.Empty, EProgram);
            bAskBin = GlobalInfo.Info.IsRequired("AskBin", string.Empty, EProgram);
            bAskLot = GlobalInfo.Info.IsRequired("AskLot", string.Empty, EProgram);
            bAskUser1 = GlobalInfo.Info.IsRequired("AskUser1", "", EProgram);
            bAskUser2 = GlobalInfo.Info.IsRequired("AskUser2", "", EProgram);
            bAskUser3 = GlobalInfo.Info.IsRequired("AskUser3", "", EProgram);
            bAskUser4 = GlobalInfo.Info.IsRequired("AskUser4", "", EProgram);
            bAskUser5 = GlobalInfo.Info.IsRequired("AskUser5", "", EProgram);
            // Captions for the user fields come from the eUnknown program, defaulting to "User 1"
            // to "User 5"; they label the boxes and the required-field messages.
            sUser1 = GlobalInfo.Info.FindIfExists("LPMaster1", "", gclsInfo.eProgram.eUnknown, "User 1");
            sUser2 = GlobalInfo.Info.FindIfExists("LPMaster2", "", gclsInfo.eProgram.eUnknown, "User 2");
            sUser3 = GlobalInfo.Info.FindIfExists("LPMaster3", "", gclsInfo.eProgram.eUnknown, "User 3");
            sUser4 = GlobalInfo.Info.FindIfExists("LPMaster4", "", gclsInfo.eProgram.eUnknown, "User 4");
            sUser5 = GlobalInfo.Info.FindIfExists("LPMaster5", "", gclsInfo.eProgram.eUnknown, "User 5");
            sWhse = GlobalInfo.Info.FindInfoString("Whse", string.Empty, EProgram);
            sBin = GlobalInfo.Info.FindInfoString("Bin", string.Empty, EProgram);
            // Clearing sFirst makes the job field follow the PO field instead of preceding the
            // stock code.
            if (bAskJob == gclsInfo.eRequired.IsNotRequested) { sFirst = string.Empty; }

            SetLabelFlagandCode(DirectForm.eLabelFlag.NotRequired); // Needs to be done after we have set AskContainer and sContainer

            //// FrmLPLabel specific
            iLoopQty = GlobalInfo.Info.FindIfExists("LoopQty", EProgram);
            iMaxLP = GlobalInfo.Info.FindIfExists("LPMaxQty", EProgram);
            iErrorLP = GlobalInfo.Info.FindIfExists("LPErrorQty", EProgram);
            sLPDefaultQty = GlobalInfo.Info.FindInfoString("LPDefaultQty", string.Empty, EProgram);

            //// CONTROLS

            if (sParentPlate.StartsWith("Ask"))
            {
                cbCreateParent = cChain.CreateCB("cbCreateParent", "Create Parent Plate?");
                if (sParentPlate.EndsWith("Entry")) { tbLPParent = cChain.CreateTB(eFieldType.Plate, "LPParent", "Parent Plate", 150); }
            }
            if (bAskParentContainer) { tbParentContainer = cChain.CreateTB(eFieldType.Other, "ParentContainer", "Parent Cont.", 100); }
            if (bAskContainer) { tbContainer = cChain.CreateTB(eFieldType.Other, "Container", "Container", 100); }
            if (bAskLP != gclsInfo.eRequired.IsNotRequested) { tbLP = cChain.CreateTB(eFieldType.Plate, "LP", "Plate"); }

            // In job-first mode the job field is created before the stock code, and the stock code
            // is made read-only.
            if (sFirst == "Job"
            && bAskJob != gclsInfo.eRequired.IsNotRequested) { tbJob = cChain.CreateTB(eFieldType.Job); }
            if (bAskStock != gclsInfo.eRequired.IsNotRequested)
            {
                be = cChain.CreateStockCode();
                ClearStock = true;
                if (sFirst == "Job") { be.ReadOnly = true; }
            }
            if (bAskStockQty != gclsInfo.eRequired.IsNotRequested)
            {
                // The stock quantity shows its unit of measure, unlike the LP quantity created
                // below.
                tbStockQty = cChain.CreateQty(false, "StockQty");
                tbStockQty.UOMDisplay = true;
                tbStockQty.Caption = "Stock Qty:";
            }
            if (bAskWhse != gclsInfo.eRequired.IsNotRequested)
            {
                bd = cChain.CreateTB(eFieldType.Warehouse);
                // Warehouse and bin are not cleared by the base clear; this class restores their
                // configured defaults itself.
                ClearWH = false;
            }
            if (bAskBin != gclsInfo.eRequired.IsNotRequested)
            {
                tbBin = cChain.CreateTB(eFieldType.Bin);
                ClearBin = false;
            }
            if (bAskSO != gclsInfo.eRequired.IsNotRequested) { tbSO = cChain.CreateTB(eFieldType.SO); }
            if (bAskPO != gclsInfo.eRequired.IsNotRequested) { tbPO = cChain.CreateTB(eFieldType.PO); }
            if (sFirst != "Job" && bAskJob != gclsInfo.eRequired.IsNotRequested) { tbJob = cChain.CreateTB(eFieldType.Job); }
            if (bAskLot != gclsInfo.eRequired.IsNotRequested) { tbLot = cChain.CreateTB(eFieldType.Lot); }
            // The LP quantity box is always created, because PerformPost always checks it.
            tbQuantity = cChain.CreateQty(false, "LPQty", false);
            tbQuantity.UOMDisplay = false;
            tbQuantity.Caption = "LP Qty:";
            if (bAskUser1 != gclsInfo.eRequired.IsNotRequested) { tbExtra1 = cChain.CreateTB(eFieldType.Unknown, "User1", sUser1); }
            if (bAskUser2 != gclsInfo.eRequired.IsNotRequested) { tbExtra2 = cChain.CreateTB(eFieldType.Unknown, "User2", sUser2); }
            if (bAskUser3 != gclsInfo.eRequired.IsNotRequested) { tbExtra3 = cChain.CreateTB(eFieldType.Unknown, "User3", sUser3); }
            if (bAskUser4 != gclsInfo.eRequired.IsNotRequested) { tbExtra4 = cChain.CreateTB(eFieldType.Unknown, "User4", sUser4); }
            if (bAskUser5 != gclsInfo.eRequired.IsNotRequested) { tbExtra5 = cChain.CreateTB(eFieldType.Unknown, "User5", sUser5); }

            // The stock event enables auto quantity; the job handler does nothing.
            cChain.JobEvent += tbJob_Event;
            cChain.StockEvent += tbStock_Event;
            EndLoad();
            // Activation is invoked directly once loading finishes.
            frm_Activated(sender, e);
        }


        // ==========================================================================
        void tbJob_Event(ref bool Cancel)
        {
        }

        // ==========================================================================
        void tbStock_Event(bool Valid)
        {
            // Auto quantity is turned on only for a valid stock code outside job-first mode.
            if (!Valid) { return; }
            if (sFirst == "Job") { return; }
            cChain.AutoQuantity = true;
            cChain.CheckAutoQuantity();
        }


        #endregion Events, Activation
    }
}
