/*
 * Drives a form that adjusts the quantity of stock on a license plate. The operator scans a plate,
 * and its lookup fills the warehouse, bin, container and the first line's stock code. Confirming a
 * stock code then copies that line's lot, serial and, when configured, its negated quantity into
 * the fields. PerformPost checks every field, posts through Post.PerformINVTMA, updates the plate
 * detail and can reprint the label. Settings read in frm_Load decide whether the G/L field exists
 * and set the quantity behaviour.
 */
using System;
using SelbeNo;
namespace SelbeNo
{
    public class clsFrmLPAdjustments : DirectForm
    {
        /// <summary>
        /// Given to LP on the first lookup; SetLPDetails and LookupStock then read the plate's
        /// header and line details from this object.
        /// </summary>
        private AskQueryClass AskQuery;
        private gclsLP LP;
        private string StockCode;
        private string Warehouse;
        private string Lot;
        private string Bin;
        private string Serial;
        private string LPContainer;
        /// <summary>
        /// When true, confirming a stock code fills the quantity with the matching line's quantity,
        /// negated. It is set when DefaultQty is "Yes" or empty.
        /// </summary>
        private bool bDefaultQtyToLP;
        private bool bMultiplier;
        private bool bLabelReprint;
        private string sGLDefault;
        private bool bGLReset;
        private bool bExpiredLots;
        private SelbeNo.myControls.myTextbox tbGL;

        internal override void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Clears the entry fields. The G/L box goes back to its default on a full clear, or on
        /// every clear when GLReset is on, so after a successful post, which calls Clear(false), it
        /// keeps the last code unless GLReset is set.
        /// </summary>
        internal override void Clear(bool ClearAll)
        {
            base.Clear(ClearAll);
            tbLP.Clear();
            be.Clear();
            tbSerial.Clear();
            tbLot.Clear();
            tbQuantity.Clear();
            if (tbGL != null)
            {
                if (ClearAll || bGLReset)
                {
                    tbGL.Text = sGLDefault;
                }
            }
            cChain.SetFirstFocus();
        }

        /// <summary>
        /// Runs the checks in field order and stops at the first failure, and each check shows its
        /// own message. The plate is looked up again here, so the post fails if the plate no longer
        /// passes LP's checks. Only after every check passes are the warehouse, bin and expired-lot
        /// setting copied into Post.
        /// </summary>
        private bool PerformChecks()
        {
            if (!gmdlChecks.CheckLP(tbLP, true, true, true))
            {
                return false;
            }
            if (!gmdlChecks.CheckStk(be))
            {
                return false;
            }
            if (!gmdlChecks.CheckSerial(tbSerial))
            {
                return false;
            }
            if (!gmdlChecks.CheckLot(tbLot, true))
            {
                return false;
            }
            if (!gmdlChecks.CheckQty(tbQuantity))
            {
                return false;
            }
            if (!LookupLP(tbLP.Text))
            {
                return false;
            }
            if (tbGL != null)
            {
                // When GLOption is "Required", an empty box blocks the post; otherwise the box
                // text, even if empty, becomes the ledger code.
                if (GLOption == "Required" & tbGL.Empty)
                {
                    Window.mBoxError("General ledger code is required");
                    return false;
                }
                Post.LedgerCode = tbGL.Text;
            }
            if (!gmdlChecks.CheckRef(bf))
            {
                return false;
            }
            if (!gmdlChecks.CheckNote(tbNote))
            {
                return false;
            }
            if (!GLCheckRef())
            {
                return false;
            }
            if (!GLCheckNote())
            {
                return false;
            }
            // Warehouse and Bin come from the last plate lookup, through SetLPDetails, rather than
            // from a field on the form.
            Post.Warehouse = Warehouse;
            Post.Bin = Bin;
            Post.AdjustExpiredLots = bExpiredLots;
            return true;
        }

        /// <summary>
        /// The plate is updated only after the adjustment posts without error, and the label is
        /// reprinted only after the plate update succeeds.
        /// </summary>
        private bool PerformActions()
        {
            Post.PerformINVTMA();
            if (Window.mBoxPostError())
            {
                return false;
            }
            // Updating LP
            if (Post.Quantity < 0M)
            {
                // The plate update receives a negative adjustment as a positive quantity with the
                // action "Remove", so -5 becomes 5 with "Remove". A positive quantity keeps
                // whatever Action Post already holds.
                Post.Quantity = -Post.Quantity;
                Post.Action = "Remove";
            }

            Post.PerformLPDetail();
            if (Window.mBoxPostError())
            {
                return false;
            }
            if (bLabelReprint)
            {
                // The label uses the container captured at plate lookup.
                Post.Container = LPContainer;
                Post.PerformEDISCL();
            }
            return true;
        }

        /// <summary>
        /// Clears Post and runs the checks, then runs the actions between the registration and
        /// trace calls. Those calls and the hiding of the message run whether the actions succeed
        /// or fail. On success the form is cleared only partly, so the G/L code can carry over.
        /// </summary>
        public override bool PerformPost()
        {
            Post.Clear();
            if (!PerformChecks())
            {
                return false;
            }
            GlobalInfo.SYSPRO.DisableRegistrationCheck();
            GlobalInfo.SYSPRO.SetTraceID();
            var actionResult = PerformActions();
            GlobalInfo.SYSPRO.ClearTraceID();
            GlobalInfo.SYSPRO.EnableRegistrationCheck();
            GlobalInfo.gblMessage.HideMessage();
            if (!actionResult)
            {
                return false;
            }
            Clear(false);
            return true;
        }

        public clsFrmLPAdjustments()
            : base(gclsInfo.eProgram.eLPAdjustments)
        {
            AskQuery = new AskQueryClass();
            LP = new gclsLP();

            StockCode = string.Empty;
            Warehouse = string.Empty;
            Lot = string.Empty;
            Bin = string.Empty;
            Serial = string.Empty;
            LPContainer = string.Empty;
            this.Load += this.frm_Load;

            Start("LPAdjustments", "LP Adjustments");
        }

        private void frm_Load(object sender, System.EventArgs e)
        {
            // Check files are installed correctly
            if (!StartLoad())
            {
                return;
            }

            GLOption = GlobalInfo.Info.FindInfoString("AskGL", "", EProgram);
            bLabelReprint = GlobalInfo.Info.IsYes("LabelReprint", "", EProgram);
            sGLDefault = GlobalInfo.Info.FindInfoString("GLDefault", string.Empty, EProgram);
            bGLReset = GlobalInfo.Info.IsYes("GLReset", string.Empty, EProgram);
            bExpiredLots = GlobalInfo.Info.IsYes("ExpiredLots", string.Empty, EProgram);
            string sQtyDefault;
            sQtyDefault = GlobalInfo.Info.FindInfoString("DefaultQty", EProgram);
            // The default quantity from the plate applies unless DefaultQty holds some other
            // value; in that case the chain fills the quantity itself, as a negative.
            if (sQtyDefault == "Yes" || string.IsNullOrEmpty(sQtyDefault))
            {
                this.bDefaultQtyToLP = true;
            }
            else
            {
                cChain.AutoQuantity = true;
                cChain.AutoQuantityNegative = true;
            }
            bMultiplier = GlobalInfo.Info.IsYes("Multiplier", EProgram);
            tbLP = cChain.CreateTB(eFieldType.Plate);

            be = cChain.CreateStockCode();
            tbQuantity = cChain.CreateQty(bMultiplier);
            tbSerial = cChain.CreateTB(eFieldType.Serial);
            tbLot = cChain.CreateTB(eFieldType.Lot);

            // If the user is required to enter an AskGL, we'll create the txt box always
            // If we will use a GL, but the user doesnt have to enter one, we'll process it like the other fields
            if (GLOption == "Optional" | GLOption == "Required")
            {
                // The G/L box is created only when GLOption is "Optional" or "Required". For any
                // other value tbGL stays null, which Clear and PerformChecks both test for.
                tbGL = cChain.CreateTB(eFieldType.Other, "GL", "G/L Code", 150);
                tbGL.Text = sGLDefault;
            }
            bf = cChain.CreateTB(eFieldType.Reference);
            tbNote = cChain.CreateTB(eFieldType.Notation);

            // Plate validation is routed to HandleValidate, and the stock code handler is attached
            // after EndLoad.
            cChain.ValidatePlate += HandleValidate;
            EndLoad();
            cChain.StockEvent += LookupStock;
            frm_Activated(sender, e);
        }

        /// <summary>
        /// Does nothing unless this form is gmdlMain.CurrentForm. For the plate field, a failed
        /// lookup sets Cancel to reject the value, and a successful one fills the plate details.
        /// </summary>
        public void HandleValidate(string Name, ref bool Cancel)
        {
            if (base.Name != gmdlMain.CurrentForm)
            {
                return;
            }
            switch (Name ?? "")
            {
                case "tbLP":
                    {
                        Cancel = !LookupLP(tbLP.Text);
                        if (!Cancel)
                        {
                            SetLPDetails();
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Sets LP's check flags before every lookup, with the top-plate check turned off, and
        /// hides the progress message whether or not the lookup succeeds. A failure shows LP's own
        /// error text with a header for the plate.
        /// </summary>
        private bool LookupLP(string Plate)
        {
            GlobalInfo.gblMessage.ShowMessage(LP.ShowMesssage(Plate));
            if (LP.AskQuery == null)
            {
                LP.AskQuery = AskQuery;
            }
            LP.CheckActive = true;
            LP.CheckStock = true;
            LP.CheckStockTake = true;
            LP.CheckTopPlate = false;
            LP.CheckWarehouse = true;
            bool result = LP.LookupLP(Plate);
            GlobalInfo.gblMessage.HideMessage();
            if (!result)
            {
                Window.mBoxError(LP.ErrorMessage, LP.ErrorHeader(Plate));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads LineDetails[0], so the plate must have at least one line. Only the stock code is
        /// filled here; lot, serial and quantity are filled once a stock code is confirmed, through
        /// LookupStock.
        /// </summary>
        private void SetLPDetails()
        {
            Warehouse = AskQuery.Warehouse;
            Bin = AskQuery.Bin;
            LPContainer = AskQuery.Container;
            be.Text = AskQuery.LineDetails[0].StockCode;
            cChain.ForceFocus(tbQuantity);
        }

        private void OldSetLPDetails()
        {
            //stockcode
            be.Text = AskQuery.StockCode;
            //lot
            tbLot.Text = AskQuery.Lot;
            //serial
            tbSerial.Text = AskQuery.Serial;
            Warehouse = AskQuery.Warehouse;
            Bin = AskQuery.Bin;
            LPContainer = AskQuery.Container;
            //qty
            tbQuantity.Quantity = -AskQuery.Quantity;
            if (AskQuery.LineDetails.Count == 1)
            {
                tbLot.Text = AskQuery.LineDetails[0].Lot;
            }
            cChain.ForceFocus(tbQuantity);
        }

        /// <summary>
        /// Searches the plate lines for the first one whose stock code matches the trimmed entry,
        /// and sets iCount to -1 to mark a match and end the loop. For lines [A, B] and an entry of
        /// B, iCount goes 0 and then 1, matches, and becomes -1. If no line matches, iCount ends at
        /// Count, so the fields are cleared, an error is shown and focus returns to the stock code.
        /// </summary>
        private void LookupStock(bool Valid)
        {
            if (!Valid)
            {
                return;
            }
            int iCount = 0;
            while (iCount < AskQuery.LineDetails.Count & iCount != -1)
            {
                if (AskQuery.LineDetails[iCount].StockCode == be.Trimmed)
                {
                    if (this.bDefaultQtyToLP)
                    {
                        tbQuantity.Quantity = -AskQuery.LineDetails[iCount].Quantity;
                    }
                    tbLot.Text = AskQuery.LineDetails[iCount].Lot;
                    tbSerial.Text = AskQuery.LineDetails[iCount].Serial;
                    iCount = -1;
                }
                else
                {
                    iCount = iCount + 1;
                }
            }
            if (iCount != -1)
            {
                ClearTB(tbQuantity);
                ClearTB(tbLot);
                ClearTB(tbSerial);
                Window.mBoxError("Stock code not found on license plate!");
                cChain.ForceFocus(be);
            }
        }
    }
}
