/*
 * Lets a user scan a license plate, see its current details and post changes to them. frm_Load
 * reads one setting per field and creates only the controls whose field is requested, so every
 * other control stays null and each later step checks for that. Validating the plate field looks
 * the plate up through LP, which is pointed at the shared AskQuery, and SetLPDetails copies
 * AskQuery's values into the controls. PerformPost checks the entries, adds them to Post, posts
 * the update and may then print labels for the plate and its parent.
 */
using System;
using System.Windows.Forms;
using SelbeNo.myControls;


namespace SelbeNo
{
    public class clsFrmLPUpdate : DirectForm
    {
        private AskQueryClass AskQuery;
        private gclsLP LP;

        /// <summary>
        /// Each holds one field's setting, read in frm_Load: not requested (no control is made),
        /// optional (may be left empty) or required (must be filled).
        /// </summary>
        private gclsInfo.eRequired bAskWhse;
        private gclsInfo.eRequired bAskBin;
        private gclsInfo.eRequired bAskSO;
        private gclsInfo.eRequired bAskPO;
        private gclsInfo.eRequired bAskJob;
        private gclsInfo.eRequired bAskWeight;
        private gclsInfo.eRequired bAskLength;
        private gclsInfo.eRequired bAskWidth;
        private gclsInfo.eRequired bAskHeight;
        private gclsInfo.eRequired bAskUser1;
        private gclsInfo.eRequired bAskUser2;
        private gclsInfo.eRequired bAskUser3;
        private gclsInfo.eRequired bAskUser4;
        private gclsInfo.eRequired bAskUser5;

        /// <summary>
        /// Captions for the five user fields, read in frm_Load; they label the fields and also name
        /// them in "is required" errors.
        /// </summary>
        private string sUser1;
        private string sUser2;
        private string sUser3;
        private string sUser4;
        private string sUser5;

        /// <summary>
        /// Read from yes/no settings; each decides whether its reprint checkbox is created at all.
        /// </summary>
        private bool bAskPlateReprint;
        private bool bAskParentReprint;

        private SelbeNo.myControls.myTextbox tbLength;
        private SelbeNo.myControls.myTextbox tbHeight;
        private SelbeNo.myControls.myTextbox tbWidth;
        private CheckBox cbReprintParent;

        /// <summary>
        /// When set, every update post carries SalesOrderStockCheck with the value Yes.
        /// </summary>
        private bool bSoStkCheck;

        /// <summary>
        /// Full clear, the same as Clear(true).
        /// </summary>
        internal override void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// ClearAll is only passed on to base.Clear; every field here is emptied and both
        /// checkboxes unticked either way. The null checks skip fields that frm_Load did not
        /// create, and tbLP has none because it is created whenever the form loads.
        /// </summary>
        internal override void Clear(bool ClearAll)
        {
            base.Clear(ClearAll);

            tbLP.Clear();

            if ( bd != null )
                bd.Clear();
            if ( tbBin != null )
                tbBin.Clear();

            if ( tbSO != null )
                tbSO.Clear();
            if ( tbPO != null )
                tbPO.Clear();
            if ( tbJob != null )
                tbJob.Clear();

            if ( tbQuantity != null )
                tbQuantity.Clear();
            if ( tbLength != null )
                tbLength.Clear();
            if ( tbWidth != null )
                tbWidth.Clear();
            if ( tbHeight != null )
                tbHeight.Clear();

            if ( tbExtra1 != null )
                tbExtra1.Clear();
            if ( tbExtra2 != null )
                tbExtra2.Clear();
            if ( tbExtra3 != null )
                tbExtra3.Clear();
            if ( tbExtra4 != null )
                tbExtra4.Clear();
            if ( tbExtra5 != null )
                tbExtra5.Clear();

            if ( cbReprint != null )
                cbReprint.Checked = false;
            if ( cbReprintParent != null )
                cbReprintParent.Checked = false;

            // Focus goes back to the first control of the chain once all fields are empty.
            cChain.SetFirstFocus();
        }

        /// <summary>
        /// Returns false at the first failing check and true once the update is posted. All checks
        /// run before anything is posted, and the post result is checked before any label is
        /// printed.
        /// </summary>
        public override bool PerformPost()
        {
            Post.Clear();

            if (!gmdlChecks.CheckLP(tbLP))
                return false;

            // A code field is checked when it is required, or when it is optional and filled; an
            // optional field left blank passes unchecked. A not-requested field fails the first
            // test, and because && stops there its null control is never touched.
            if ( bAskWhse != gclsInfo.eRequired.IsNotRequested && ( bAskWhse == gclsInfo.eRequired.IsRequired ||
                ( bAskWhse == gclsInfo.eRequired.IsOptional && bd.NotEmpty ) ) && !gmdlChecks.CheckWH(bd) )
                return false;
            
            if ( bAskBin != gclsInfo.eRequired.IsNotRequested && ( bAskBin == gclsInfo.eRequired.IsRequired ||
                ( bAskBin == gclsInfo.eRequired.IsOptional && tbBin.NotEmpty ) ) && !gmdlChecks.CheckBin(tbBin) )
                return false;

            if (bAskSO != gclsInfo.eRequired.IsNotRequested && (bAskSO == gclsInfo.eRequired.IsRequired ||
                (bAskSO == gclsInfo.eRequired.IsOptional && tbSO.NotEmpty)) && !gmdlChecks.CheckSO(tbSO, false))
                return false;

            if ( bAskPO != gclsInfo.eRequired.IsNotRequested && ( bAskPO == gclsInfo.eRequired.IsRequired ||
                ( bAskPO == gclsInfo.eRequired.IsOptional && tbPO.NotEmpty ) ) && !gmdlChecks.CheckPO(tbPO) )
                return false;

            if ( bAskJob != gclsInfo.eRequired.IsNotRequested && ( bAskJob == gclsInfo.eRequired.IsRequired ||
                ( bAskJob == gclsInfo.eRequired.IsOptional && tbJob.NotEmpty ) ) && !gmdlChecks.CheckJob(tbJob) )
                return false;

            // The weight field reuses the quantity control, which works the text out (2x3 is 6)
            // and marks text that is no number invalid.
            if ( tbQuantity != null )
            {
                // The required test comes first, so an empty required weight gives "Weight is
                // required"; an empty optional weight leaves Post.Weight unset.
                if ( bAskWeight == gclsInfo.eRequired.IsRequired && tbQuantity.Empty )
                {
                    Window.mBoxError("Weight is required");
                    return false;
                }

                if ( tbQuantity.NotEmpty && !tbQuantity.Valid )
                {
                    Window.mBoxError("Invalid weight");
                    return false;
                }

                if ( tbQuantity.NotEmpty )
                    Post.Weight = tbQuantity.Quantity;
            }

            // Length, width and height are sent as typed text under their own names; only the
            // required rule is enforced here, with no number check.
            if ( tbLength != null )
            {
                if ( bAskLength == gclsInfo.eRequired.IsRequired && tbLength.Empty )
                {
                    Window.mBoxError("Length is required");
                    return false;
                }

                if ( tbLength.NotEmpty )
                    Post.AddExtraXMLIn("Length", tbLength.Text);
            }

            if ( tbWidth != null )
            {
                if ( bAskWidth == gclsInfo.eRequired.IsRequired && tbWidth.Empty )
                {
                    Window.mBoxError("Width is required");
                    return false;
                }

                if ( tbWidth.NotEmpty )
                    Post.AddExtraXMLIn("Width", tbWidth.Text);
            }

            if ( tbHeight != null )
            {
                if ( bAskHeight == gclsInfo.eRequired.IsRequired && tbHeight.Empty )
                {
                    Window.mBoxError("Height is required");
                    return false;
                }

                if ( tbHeight.NotEmpty )
                    Post.AddExtraXMLIn("Height", tbHeight.Text);
            }

            // Each user field follows the same pattern: its caption goes into the error, so a
            // caption "User 1" gives "User 1 is required", and its text is sent as User1 to User5.
            if ( tbExtra1 != null )
            {
                if ( bAskUser1 == gclsInfo.eRequired.IsRequired && tbExtra1.Empty )
                {
                    Window.mBoxError(sUser1 + " is required");
                    return false;
                }

                if ( tbExtra1.NotEmpty )
                    Post.AddExtraXMLIn("User1", tbExtra1.Text);
            }

            if ( tbExtra2 != null )
            {
                if ( bAskUser2 == gclsInfo.eRequired.IsRequired && tbExtra2.Empty )
                {
                    Window.mBoxError(sUser2 + " is required");
                    return false;
                }

                if ( tbExtra2.NotEmpty )
                    Post.AddExtraXMLIn("User2", tbExtra2.Text);
            }

            if ( tbExtra3 != null )
            {
                if ( bAskUser3 == gclsInfo.eRequired.IsRequired && tbExtra3.Empty )
                {
                    Window.mBoxError(sUser3 + " is required");
                    return false;
                }

                if ( tbExtra3.NotEmpty )
                    Post.AddExtraXMLIn("User3", tbExtra3.Text);
            }

            if ( tbExtra4 != null )
            {
                if ( bAskUser4 == gclsInfo.eRequired.IsRequired && tbExtra4.Empty )
                {
                    Window.mBoxError(sUser4 + " is required");
                    return false;
                }

                if ( tbExtra4.NotEmpty )
                    Post.AddExtraXMLIn("User4", tbExtra4.Text);
            }

            if ( tbExtra5 != null )
            {
                if ( bAskUser5 == gclsInfo.eRequired.IsRequired && tbExtra5.Empty )
                {
                    Window.mBoxError(sUser5 + " is required");
                    return false;
                }

                if ( tbExtra5.NotEmpty )
                    Post.AddExtraXMLIn("User5", tbExtra5.Text);
            }

            GlobalInfo.gblMessage.ShowMessage("Updated License Plate");

            // Action is set only after every check has passed.
            Post.Action = "Update";

            // Fields left empty are not sent above, so this comma list is what names removed
            // values: a field goes in when the plate had a value in AskQuery and its box is now
            // empty. If a plate had SalesOrder and Job set and both boxes were emptied, the list
            // is "SalesOrder,Job," with its trailing comma. Warehouse, bin, weight and the
            // dimensions are never put in it.
            string sClearList = string.Empty;

            if (tbSO != null && !string.IsNullOrEmpty(AskQuery.SalesOrder) && string.IsNullOrEmpty(tbSO.Text))
                sClearList += "SalesOrder,";

            if (tbPO != null && !string.IsNullOrEmpty(AskQuery.PurchaseOrder) && string.IsNullOrEmpty(tbPO.Text))
                sClearList += "PurchaseOrder,";

            if (tbJob != null && !string.IsNullOrEmpty(AskQuery.Job) && string.IsNullOrEmpty(tbJob.Text))
                sClearList += "Job,";

            if (tbExtra1 != null && !string.IsNullOrEmpty(AskQuery.User1) && string.IsNullOrEmpty(tbExtra1.Text))
                sClearList += "User1,";

            if (tbExtra2 != null && !string.IsNullOrEmpty(AskQuery.User2) && string.IsNullOrEmpty(tbExtra2.Text))
                sClearList += "User2,";

            if (tbExtra3 != null && !string.IsNullOrEmpty(AskQuery.User3) && string.IsNullOrEmpty(tbExtra3.Text))
                sClearList += "User3,";

            if (tbExtra4 != null && !string.IsNullOrEmpty(AskQuery.User4) && string.IsNullOrEmpty(tbExtra4.Text))
                sClearList += "User4,";

            if (tbExtra5 != null && !string.IsNullOrEmpty(AskQuery.User5) && string.IsNullOrEmpty(tbExtra5.Text))
                sClearList += "User5,";

            // Nothing is sent under Clear when no value was removed.
            if (sClearList != string.Empty)
                Post.AddExtraXMLIn("Clear", sClearList);

            if ( bSoStkCheck )
                Post.AddExtraXMLIn("SalesOrderStockCheck", "Yes");

            // The update is posted before any reprint. When mBoxPostError returns true the method
            // stops without printing or clearing, so the user's entries stay for another try.
            Post.PerformLPMaster();

            if ( Window.mBoxPostError() )
                return false;

            // The plate's own label is printed first, while AskQuery still holds this plate's
            // container.
            if ( cbReprint != null && cbReprint.Checked )
            {
                Post.LabelCode = AskQuery.Container;
                Post.LabelType = "LICENSE PLATE";
                Post.PerformEDISCL();
            }

            // LookupLP on the parent plate reloads AskQuery, so Container below is the parent's;
            // that is why the parent label must come after the plate label. The box is enabled
            // only when the plate had a parent (see SetLPDetails).
            if ( cbReprintParent != null && cbReprintParent.Checked ) 
            {
                Post.Plate = AskQuery.ParentPlate;
                LookupLP(AskQuery.ParentPlate);
                Post.LabelCode = AskQuery.Container;
                Post.LabelType = "LICENSE PLATE";
                Post.PerformEDISCL();
            }

            // Empties the fields for the next plate before reporting success.
            Clear(false);

            return true;
        }

        /// <summary>
        /// Creates the lookup objects and hooks frm_Load; the controls are made there, not here.
        /// </summary>
        public clsFrmLPUpdate() : base (gclsInfo.eProgram.eLPUpdatePlate)
        {
            AskQuery = new AskQueryClass();
            LP = new gclsLP();

            this.Load += new EventHandler(this.frm_Load);

            Start("LPUpdate", "LP Update");
        }

        private void frm_Load(object sender, EventArgs e)
        {
            // If StartLoad fails, the rest of setup is skipped and no field controls are created.
            if ( !StartLoad() )
                return;

            bAskWhse = GlobalInfo.Info.IsRequired("AskWarehouse", string.Empty, EProgram);
            bAskBin = GlobalInfo.Info.IsRequired("AskBin", string.Empty, EProgram);
            bAskSO = GlobalInfo.Info.IsRequired("AskSalesOrder", string.Empty, EProgram);
            bAskPO = GlobalInfo.Info.IsRequired("AskPurchaseOrder", string.Empty, EProgram);
            bAskJob = GlobalInfo.Info.IsRequired("AskJob", string.Empty, EProgram);
            bAskWeight = GlobalInfo.Info.IsRequired("AskWeight", string.Empty, EProgram);
            bAskLength = GlobalInfo.Info.IsRequired("AskLength", string.Empty, EProgram);
            bAskWidth = GlobalInfo.Info.IsRequired("AskWidth", string.Empty, EProgram);
            bAskHeight = GlobalInfo.Info.IsRequired("AskHeight", string.Empty, EProgram);
            bAskUser1 = GlobalInfo.Info.IsRequired("AskUser1", string.Empty, EProgram);
            bAskUser2 = GlobalInfo.Info.IsRequired("AskUser2", string.Empty, EProgram);
            bAskUser3 = GlobalInfo.Info.IsRequired("AskUser3", string.Empty, EProgram);
            bAskUser4 = GlobalInfo.Info.IsRequired("AskUser4", string.Empty, EProgram);
            bAskUser5 = GlobalInfo.Info.IsRequired("AskUser5", string.Empty, EProgram);
            bAskPlateReprint = GlobalInfo.Info.IsYes("AskPlateReprint", EProgram);
            bAskParentReprint = GlobalInfo.Info.IsYes("AskParentReprint", EProgram);

            bSoStkCheck = GlobalInfo.Info.IsYes("SoStkCheck", EProgram);

            // The plate field is made on every load; every other control depends on its setting.
            tbLP = cChain.CreateTB(eFieldType.Plate);

            if ( bAskWhse != gclsInfo.eRequired.IsNotRequested )
                bd = cChain.CreateTB(eFieldType.Warehouse);
            if ( bAskBin != gclsInfo.eRequired.IsNotRequested )
                tbBin = cChain.CreateTB(eFieldType.Bin);

            if ( bAskSO != gclsInfo.eRequired.IsNotRequested )
                tbSO = cChain.CreateTB(eFieldType.SO);
            if ( bAskPO != gclsInfo.eRequired.IsNotRequested )
                tbPO = cChain.CreateTB(eFieldType.PO);
            if ( bAskJob != gclsInfo.eRequired.IsNotRequested )
                tbJob = cChain.CreateTB(eFieldType.Job);

            // Weight reuses the quantity control, with the unit of measure hidden and the caption
            // changed.
            if ( bAskWeight != gclsInfo.eRequired.IsNotRequested )
            {
                tbQuantity = cChain.CreateQty(false);
                tbQuantity.UOMDisplay = false;
                tbQuantity.Caption = "Weight:";
            }
            // Dimensions are plain text fields, named and captioned by the strings passed in.
            if ( bAskLength != gclsInfo.eRequired.IsNotRequested )
                tbLength = cChain.CreateTB(eFieldType.Unknown, "Length", "Length");
            if ( bAskWidth != gclsInfo.eRequired.IsNotRequested )
                tbWidth = cChain.CreateTB(eFieldType.Unknown, "Width", "Width");
            if ( bAskHeight != gclsInfo.eRequired.IsNotRequested )
                tbHeight = cChain.CreateTB(eFieldType.Unknown, "Height", "Height");

            // Captions are read on every load, even for fields not requested, and must exist
            // before the user fields below are created with them.
            sUser1 = GlobalInfo.Info.FindIfExists("LPMaster1", string.Empty, gclsInfo.eProgram.eUnknown, "User 1");
            sUser2 = GlobalInfo.Info.FindIfExists("LPMaster2", string.Empty, gclsInfo.eProgram.eUnknown, "User 2");
            sUser3 = GlobalInfo.Info.FindIfExists("LPMaster3", string.Empty, gclsInfo.eProgram.eUnknown, "User 3");
            sUser4 = GlobalInfo.Info.FindIfExists("LPMaster4", string.Empty, gclsInfo.eProgram.eUnknown, "User 4");
            sUser5 = GlobalInfo.Info.FindIfExists("LPMaster5", string.Empty, gclsInfo.eProgram.eUnknown, "User 5");

            if ( bAskUser1 != gclsInfo.eRequired.IsNotRequested )
                tbExtra1 = cChain.CreateTB(eFieldType.Unknown, "User1", sUser1);
            if ( bAskUser2 != gclsInfo.eRequired.IsNotRequested )
                tbExtra2 = cChain.CreateTB(eFieldType.Unknown, "User2", sUser2);
            if ( bAskUser3 != gclsInfo.eRequired.IsNotRequested )
                tbExtra3 = cChain.CreateTB(eFieldType.Unknown, "User3", sUser3);
            if ( bAskUser4 != gclsInfo.eRequired.IsNotRequested )
                tbExtra4 = cChain.CreateTB(eFieldType.Unknown, "User4", sUser4);
            if ( bAskUser5 != gclsInfo.eRequired.IsNotRequested )
                tbExtra5 = cChain.CreateTB(eFieldType.Unknown, "User5", sUser5);

            // Reprint checkboxes exist only when their setting is yes, which is why PerformPost
            // and Clear test them for null.
            if ( bAskPlateReprint )
                cbReprint = cChain.CreateCB("Reprint", "Reprint Label?");
            if ( bAskParentReprint )
                cbReprintParent = cChain.CreateCB("ReprintP", "Reprint Parent Label?");

            // Plate validation runs CheckInfo, which does the lookup and fills the fields.
            cChain.ValidatePlate += new ControlChain.ValidateEventHandler(CheckInfo);

            EndLoad();

            frm_Activated(sender, e);
        }

        /// <summary>
        /// Only the plate field is handled: a failed lookup sets Cancel, and a good one fills the
        /// other fields from AskQuery. Any other name leaves Cancel as passed in.
        /// </summary>
        private void CheckInfo(string Name, ref bool Cancel)
        {
            switch(Name)
            {
                case "tbLP":
                    Cancel = !LookupLP(tbLP.Text);

                    if ( !Cancel )
                        SetLPDetails();
                    break;
            }
        }

        /// <summary>
        /// Shows a progress message and looks the plate up with only the active check on; the
        /// stock, stock-take, top-plate and warehouse checks are off. The message is hidden before
        /// any error box, and true comes back only when the lookup succeeds. PerformPost also calls
        /// this for the parent plate.
        /// </summary>
        private bool LookupLP(string Plate)
        {
            GlobalInfo.gblMessage.ShowMessage(LP.ShowMesssage(Plate));

            // Set once and kept, so every later lookup works on this form's AskQuery.
            if ( LP.AskQuery == null )
                LP.AskQuery = AskQuery;

            LP.CheckActive = true;
            LP.CheckStock = false;
            LP.CheckStockTake = false;
            LP.CheckTopPlate = false;
            LP.CheckWarehouse = false;

            bool success = LP.LookupLP(Plate);

            GlobalInfo.gblMessage.HideMessage();

            if ( !success )
            {
                Window.mBoxError(LP.ErrorMessage, LP.ErrorHeader(Plate));
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// Copies the looked-up values into whichever controls exist. Weight shows up to six
        /// decimals and dimensions up to two, with trailing zeros dropped: a length of 12.50 shows
        /// "12.5", 3.14159 shows "3.14" and 5 shows "5".
        /// </summary>
        private void SetLPDetails()
        {
            if ( bd != null )
                bd.Text = AskQuery.Warehouse;
            if ( tbBin != null )
                tbBin.Text = AskQuery.Bin;
            // Sales order, purchase order and job pass through display helpers instead of being
            // copied as they are.
            if ( tbSO != null )
                tbSO.Text = gmdlChecks.DisplaySO(AskQuery.SalesOrder);
            if ( tbPO != null )
                tbPO.Text = gmdlChecks.DisplayPO(AskQuery.PurchaseOrder);
            if ( tbJob != null )
                tbJob.Text = gmdlChecks.DisplayJob(AskQuery.Job);

            if ( tbQuantity != null )
                tbQuantity.Text = AskQuery.Weight.ToString("0.######");
            if ( tbLength != null )
                tbLength.Text = AskQuery.Length.ToString("0.##");
            if ( tbWidth != null )
                tbWidth.Text = AskQuery.Width.ToString("0.##");
            if ( tbHeight != null )
                tbHeight.Text = AskQuery.Height.ToString("0.##");

            if ( tbExtra1 != null )
                tbExtra1.Text = AskQuery.User1;
            if ( tbExtra2 != null )
                tbExtra2.Text = AskQuery.User2;
            if ( tbExtra3 != null )
                tbExtra3.Text = AskQuery.User3;
            if ( tbExtra4 != null )
                tbExtra4.Text = AskQuery.User4;
            if ( tbExtra5 != null )
                tbExtra5.Text = AskQuery.User5;

            // The parent reprint box can be ticked only when this plate has a parent plate.
            if ( cbReprintParent != null )
                cbReprintParent.Enabled = !string.IsNullOrEmpty(AskQuery.ParentPlate);
        }
    }
}
