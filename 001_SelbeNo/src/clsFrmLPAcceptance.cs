/*
 * Accepts finished rolls against a sales order line by issuing the scanned roll to a job,
 * receipting the product and labelling it. On load it reads configuration and builds the input
 * chain. Scanned prefix codes arrive through CheckCode and CollectCode, and a "D" code runs
 * DoPost. DoPost checks the order, rejects a temporary plate that was already used, reads the
 * scale weight and calls PerformPost. LookupSO, JobLookup and JobCreate load the order line, stock
 * custom fields and job into fields that every later post relies on. Good units get carton license
 * plates and pallets, and reject units are transferred to the reject warehouse; progress counters
 * are written back to custom form fields.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SelbeNo
{
    /// <summary>
    /// State held in the fields below carries over between posts for the same sales order. Clear
    /// resets the scanned values, and LookupSO reloads the order-derived ones.
    /// </summary>
    public class clsFrmLPAcceptance : DirectForm
    {
        /// <summary>
        /// Shared query helper for order, job, stock and plate lookups. Its parsed values,
        /// including custom form fields, are read right after each Parse call.
        /// </summary>
        private AskQueryClass AskQuery = new AskQueryClass();
        private SelbeNo.myControls.myTextbox tbLine;
        private SelbeNo.myControls.myTextbox tbCustom1;
        private SelbeNo.myControls.myTextbox tbCustom2;
        private SelbeNo.myControls.myTextbox tbCustom3;
        private SelbeNo.myControls.myTextbox tbCustom4;
        private SelbeNo.myControls.myTextbox tbCustom5;
        private SelbeNo.myControls.myTextbox tbReject;
        private SelbeNo.myControls.myTextbox tbSplice;
        private SelbeNo.myControls.myTextbox tbSpliceLength;
        private SelbeNo.myControls.QuantityTextBox tbWeight;
        /// <summary>
        /// Together with bSOChecked, lets CheckSODetails skip a fresh order query when the same
        /// order is scanned again and no line is asked for.
        /// </summary>
        private string sLastSO = string.Empty;
        private string sLastJob = string.Empty;
		private string Job = string.Empty;
        private string Customer = string.Empty;
        private string CustomerName = string.Empty;
        private string StockCode = string.Empty;
		private string SO = string.Empty;
		private string SOLine = string.Empty;
        /// <summary>
        /// Used with SO as the key when order custom form fields are written.
        /// </summary>
        private string SOInitLine = string.Empty;
        private string PO = string.Empty;
		private string Warehouse = string.Empty;

        private enum Tracking
        {
            Serial,
            LotTraceable
        }
        /// <summary>
        /// Set from the CompType setting. It is Serial unless the setting is exactly
        /// "LotTraceable".
        /// </summary>
        private Tracking RollTracking;

        private enum FinishedUnit
        {
            One,
            Weight
        }
        /// <summary>
        /// Decides the receipt quantity. With One, the receipt counts units; with Weight, it uses
        /// scale weight times quantity.
        /// </summary>
        private FinishedUnit FinUnit;

        private enum eInputType
        {
            CartonLP,
            PalletLP
        }

        /// <summary>
        /// Sales order line quantity in the stocking unit, set by LookupSO. It caps the carton size
        /// and sets the total number of cartons.
        /// </summary>
        decimal dQtyToMake = 0;
		/// <summary>
		/// Quantity on the job, used by CheckRounding and as the base when a reject adds one to the
		/// job.
		/// </summary>
		decimal dQtyToMakeOnJob = 0;
		decimal dVariance = 0;
		decimal dStandard = 0;
        decimal dCore = 0;
        decimal dLength = 0;
        decimal dMin = 0;
        decimal dMax = 0;
        /// <summary>
        /// Per-unit limits including core, before they are multiplied by the carton quantity.
        /// </summary>
        decimal dRejMin;
        decimal dRejMax;
        decimal dRejQty = 0;
        /// <summary>
        /// Units per carton, always at least 1 after LookupSO.
        /// </summary>
        int iCtnQty = 0;
		int iPltQty = 0;
		/// <summary>
		/// Running pallet number, cartons on the current pallet, and the expected cartons on this
		/// pallet. All three are restored from order custom fields and stored on each plate.
		/// </summary>
		int iPltCnt = 0;
        int iFinQty = 0;
        int iCtnCnt = 0;
		int iCtnMax = 0;
        int iCtnLast = 0;
        int iPltCtnMax = 0;
		/// <summary>
		/// Pallet plate last written to the order custom field. ProcessGood compares against it so
		/// the pallet fields are only rewritten when the pallet changes.
		/// </summary>
		string sPPlate = string.Empty;
        string sCPlate = string.Empty;
        string sLastCode = string.Empty;
        string sChart = string.Empty;
        string sLine = string.Empty;
        string sMillMaterial = string.Empty;
        string sMillWH = string.Empty;
        /// <summary>
        /// Temporary plate from an "N" scan. CheckPlate uses it to refuse a repeat, and it is
        /// stored as User1 on the new license plate.
        /// </summary>
        string sTempPlate = string.Empty;
        string sEBCU = string.Empty;
        string sOperator = string.Empty;
        Boolean bSplice;
        bool bAskQty = true;
        bool bSOChecked = false;
		/// <summary>
		/// Re-entrancy guard for DoPost, so a second "D" scan during a post is ignored.
		/// </summary>
		bool bInProcess = false;
        /// <summary>
        /// Roll weight less core, and the quantity actually issued. Both are set in
        /// PerformActualPost and read by DoAllocation.
        /// </summary>
        decimal tmpAlloc = 0;
        decimal tmpMillQty = 0;
		decimal tmpWeight = 0;
		decimal tmpQty = 0;

        string sBasis = string.Empty;
        string sCompWhse = string.Empty;
        string sCompName = string.Empty;
        string sCompStock = string.Empty;
        string sFinBin = string.Empty;
        string sFinWhse = string.Empty;
        string sFinLPContainer = string.Empty;
        string sFinLPLabel = string.Empty;
        string sRejWhse = string.Empty;
        string sRejLPContainer = string.Empty;
        string sPalletLPContainer = string.Empty;
        string sPalletLPLabel = string.Empty;
        /// <summary>
        /// Custom form field names, read from the universal settings. Which fields are filled and
        /// read depends on them.
        /// </summary>
        string sSOJobCFF = string.Empty;
        string sSOFinishedQtyCFF = string.Empty;
        string sSOPalletLPCFF = string.Empty;
        string sSOPalletCntCFF = string.Empty;
        string sSOLastCTNCFF = string.Empty;
        string sSOCartonPlateCFF = string.Empty;
        string sJobRejectCFF = string.Empty;
        string sJobSOCFF = string.Empty;
        string sSTKVarianceCFF = string.Empty;
        string sSTKCoreCFF = string.Empty;
        string sSTKCartonQtyCFF = string.Empty;
        string sSTKPalletQtyCFF = string.Empty;
        string sSTKLengthCFF = string.Empty;
        /// <summary>
        /// Variance percentage used when the stock item has none, or has zero or less.
        /// </summary>
        decimal dDefaultVariance = 0;
        bool bAttachJobs = false;
        private string sJobQtyDesc = string.Empty;
        /// <summary>
        /// When set, order custom form fields are written at line level ("ORDLIN") and read for the
        /// selected line; otherwise they are handled at order level.
        /// </summary>
        bool bSOCFOptionLine;
        private string sSOCFFType = "ORD";

        bool bAskSOLine;

        string sScale = string.Empty;

        /// <summary>
        /// The Load handler is attached before Start so that frm_Load runs when the form loads.
        /// </summary>
        public clsFrmLPAcceptance() : base(gclsInfo.eProgram.eLPAcceptance)
        {
            this.Load += new System.EventHandler(this.frm_Load);
            Start("LPAcceptance", "LP Acceptance");
        }

        private void frm_Load(Object sender, System.EventArgs e)
        {
            if (!StartLoad())
                return;

            string stype = GlobalInfo.Info.FindInfoString("CompType", string.Empty, EProgram);
            RollTracking = Tracking.Serial;
            // Any value other than "LotTraceable" keeps serial tracking.
            if (stype == "LotTraceable")
                RollTracking = Tracking.LotTraceable;

            stype = GlobalInfo.Info.FindInfoString("FinishedUnit", string.Empty, EProgram);
            FinUnit = FinishedUnit.One;
            if (stype == "Weight")
                FinUnit = FinishedUnit.Weight;

            sCompWhse = GlobalInfo.Info.FindIfExists("CompWhse", EProgram, sCompWhse);
            sCompName = GlobalInfo.Info.FindIfExists("CompName", EProgram, sCompName);
            sCompStock = GlobalInfo.Info.FindIfExists("CompStock", EProgram, sCompStock);
            sFinBin = GlobalInfo.Info.FindIfExists("FinishedBin", EProgram, sFinBin);
            sFinWhse = GlobalInfo.Info.FindIfExists("FinishedWhse", EProgram, sFinWhse);
            sFinLPContainer = GlobalInfo.Info.FindIfExists("FinishedLPContainer", EProgram, sFinLPContainer);
            sFinLPLabel = GlobalInfo.Info.FindIfExists("FinishedLPLabel", EProgram, sFinLPLabel);
            sRejWhse = GlobalInfo.Info.FindIfExists("RejectWhse", EProgram, sRejWhse);
            sRejLPContainer = GlobalInfo.Info.FindIfExists("RejectLPContainer", EProgram, sRejLPContainer);
            sPalletLPContainer = GlobalInfo.Info.FindIfExists("PalletLPContainer", EProgram, sPalletLPContainer);
            // Pallet container and label go straight to Palletize, which creates the pallet plates
            // in ProcessGood.
            Palletize.PalletType = sPalletLPContainer;
            sPalletLPLabel = GlobalInfo.Info.FindIfExists("PalletLPLabel", EProgram, sPalletLPLabel);
            Palletize.PalletLabel = sPalletLPLabel;

            sSOJobCFF = GlobalInfo.Info.FindIfExists("CFF", "SOJob", gclsInfo.eProgram.eUniversal, sSOJobCFF);
            sSOFinishedQtyCFF = GlobalInfo.Info.FindIfExists("CFF", "SOFinished", gclsInfo.eProgram.eUniversal, sSOFinishedQtyCFF);
            sSOPalletLPCFF = GlobalInfo.Info.FindIfExists("CFF", "SOPalletLP", gclsInfo.eProgram.eUniversal, sSOPalletLPCFF);
            sSOPalletCntCFF = GlobalInfo.Info.FindIfExists("CFF", "SOPalletCount", gclsInfo.eProgram.eUniversal, sSOPalletCntCFF);
            sSOLastCTNCFF = GlobalInfo.Info.FindIfExists("CFF", "SOLastCarton", gclsInfo.eProgram.eUniversal, sSOLastCTNCFF);
            sSOCartonPlateCFF = GlobalInfo.Info.FindIfExists("CFF", "SOCartonLP", gclsInfo.eProgram.eUniversal, sSOCartonPlateCFF);

            sJobRejectCFF = GlobalInfo.Info.FindIfExists("CFF", "JobReject", gclsInfo.eProgram.eUniversal, sJobRejectCFF);
            sJobSOCFF = GlobalInfo.Info.FindIfExists("CFF", "JobSalesOrder", gclsInfo.eProgram.eUniversal, sJobSOCFF);

            stype = GlobalInfo.Info.FindInfoString("StkVarianceDefault", string.Empty, gclsInfo.eProgram.eUnknown);
            // Converted with Convert.ToDecimal, so a non-numeric setting throws here rather than
            // being ignored.
            if (stype.Length > 0)
                dDefaultVariance = Convert.ToDecimal(stype);

            sSTKVarianceCFF = GlobalInfo.Info.FindIfExists("CFF", "StkVariance", gclsInfo.eProgram.eUniversal, sSTKVarianceCFF);
            sSTKCoreCFF = GlobalInfo.Info.FindIfExists("CFF", "StkCore", gclsInfo.eProgram.eUniversal, sSTKCoreCFF);
            sSTKCartonQtyCFF = GlobalInfo.Info.FindIfExists("CFF", "StkCartonQty", gclsInfo.eProgram.eUniversal, sSTKCartonQtyCFF);
            sSTKPalletQtyCFF = GlobalInfo.Info.FindIfExists("CFF", "StkPalletQty", gclsInfo.eProgram.eUniversal, sSTKPalletQtyCFF);
            sSTKLengthCFF = GlobalInfo.Info.FindIfExists("CFF", "StkLength", gclsInfo.eProgram.eUniversal, sSTKLengthCFF);

            sJobQtyDesc = GlobalInfo.Info.FindIfExists("JobQtyDescription", EProgram, sJobQtyDesc);
            
            // When AskQty is off, the quantity box is disabled and each post counts as one unit.
            bAskQty = GlobalInfo.Info.IsYes("AskQty", string.Empty, EProgram);
            bAttachJobs = GlobalInfo.Info.IsYes("AttachJobs", string.Empty, EProgram);

            bSOCFOptionLine = GlobalInfo.Info.IsValue("Line", "SOCustomFormsOption", string.Empty, gclsInfo.eProgram.eUnknown);
            if (bSOCFOptionLine)
                sSOCFFType = "ORDLIN";

            bAskSOLine = GlobalInfo.Info.IsYes("AskSOLine", string.Empty, EProgram);

            sBasis = GlobalInfo.Info.FindInfoString("CostBasis", string.Empty, EProgram);
            // Only the first character of CostBasis is kept; for example, "Std" becomes "S". A
            // missing value defaults to "C".
            if (String.IsNullOrEmpty(sBasis))
                sBasis = "C";
            else
                sBasis = sBasis.Substring(0, 1);

            // With no scale configured, DoPosting gets no weight and sends focus to the weight box
            // instead of posting.
            sScale = GlobalInfo.Info.FindInfoString("EmployeeScale", string.Empty, gclsInfo.eProgram.eUniversal);

            bSplice = GlobalInfo.Info.IsYes("Splicing", string.Empty, EProgram);

            tbSO = cChain.CreateTB(eFieldType.SO);
            // tbLine exists only when a line is asked for, so Clear checks it for null.
            if (bAskSOLine)
                tbLine = cChain.CreateTB(eFieldType.Other, "Line", "Line");
            
            eFieldType et = eFieldType.Serial;
			// The roll box uses the lot field type under lot tracking and the serial type
			// otherwise.
			if (RollTracking == Tracking.LotTraceable)
				et = eFieldType.Lot;
			tbCustom2 = cChain.CreateTB(et, "Custom2", sCompName + ":", 150);
			// The splice boxes exist only when splicing is on. Clear and PerformActualPost touch
			// them only under bSplice.
			if (bSplice)
            {
                tbSpliceLength = cChain.CreateTB(eFieldType.Other, "SpliceLength", "Splice Length :", 150);
                tbSplice = cChain.CreateTB(et, "Splice", sCompName + " 2 :", 150);
            }
            tbWeight = cChain.CreateQty(false, "Weight", false);
            tbWeight.UOMDisplay = false;
            tbWeight.Caption = "Weight:";
            tbQuantity = cChain.CreateQty();
            // Disables the quantity box's parent container rather than the box itself.
            tbQuantity.Parent.Enabled = bAskQty;
            tbCustom1 = cChain.CreateTB(eFieldType.Other, "Custom1", "Variance:", 100);
			// These boxes are display only and are filled by LookupSO and CheckSODetails.
			tbCustom1.Enabled = false;
            tbCustom3 = cChain.CreateTB(eFieldType.Other, "Custom3", sJobQtyDesc, 100);
            tbCustom3.Enabled = false;
            tbJob = cChain.CreateTB(eFieldType.Job);
            tbJob.Enabled = false;
            tbCustom5 = cChain.CreateTB(eFieldType.Other, "Custom5", "Stock:", 200);
            tbCustom5.Enabled = false;
            tbCustom4 = cChain.CreateTB(eFieldType.Other, "Custom4", "Customer:", 200);
            tbCustom4.Enabled = false;
            tbReject = cChain.CreateTB(eFieldType.Other, "RejectCode", "Reject Code:", 100);
            // Scanned prefix codes go to CheckCode, continuation data to CollectCode. The SO event
            // handler does nothing.
            cChain.DirectCode += new SelbeNo.ControlChain.DirectCodeEventHandler(CheckCode);
            cChain.CollectCode += new SelbeNo.ControlChain.CollectCodeEventHandler(CollectCode);
            cChain.SOEvent += new ControlChain.EventHandlerWithCancel(tbSO_Event);
            GlobalInfo.gblScanPrinterPrefix = "<~>";

            EndLoad();

            // Runs the activation logic once right after load, as if the form had just been
            // activated.
            frm_Activated(sender, e);
        }

        /// <summary>
        /// Checks the roll's format, then looks it up in the component warehouse. On success, Scan
        /// holds that roll's stock code and warehouse, which the caller reads next. On failure it
        /// shows an error and focuses the roll box.
        /// </summary>
        private Boolean CheckRoll(SelbeNo.myControls.myTextbox Roll)
        {
            Boolean bFound = false;
            if (RollTracking == Tracking.LotTraceable)
            {
                if (!gmdlChecks.CheckLot(Roll))
                    return false;
                bFound = Scan.LookupLot(Roll.Text, false, sCompWhse);
            }
            else
            {
                if (!gmdlChecks.CheckSerial(Roll))
                    return false;
                bFound = Scan.LookupSerial(Roll.Text, false, sCompWhse);
            }
            if (!bFound)
            {
                Window.mBoxError("Unable to validate " + sCompName + " : " + Roll.Text);
                cChain.ForceFocus(Roll);
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Opens a fresh, persistent SYSPRO session with the registration check off, so all issues,
        /// receipts and plates in one post share it. After a logon, the session settings are put
        /// back whatever PerformActualPost returns.
        /// </summary>
        public override bool PerformPost()
        {
            Boolean Retval = true;
            GlobalInfo.SYSPRO.Logoff();
            GlobalInfo.SYSPRO.StayConnected = true;
            GlobalInfo.SYSPRO.DisableRegistrationCheck();
            if (!GlobalInfo.SYSPRO.Logon())
            {
                Window.mBoxError("Unable to logon to SYSPRO");
                return false;
            }

            Retval = PerformActualPost();

            GlobalInfo.SYSPRO.Logoff();
            GlobalInfo.SYSPRO.StayConnected = false;
            GlobalInfo.SYSPRO.EnableRegistrationCheck();

            return Retval;
        }

        /// <summary>
        /// Validates order, roll, weight and quantity first. It then issues material to the job,
        /// receipts the product, and processes each unit as good or reject. Any failed step returns
        /// false, leaving earlier posts in place.
        /// </summary>
        private Boolean PerformActualPost()
        {
            if (!CheckSODetails())
                return false;

            Post.Clear();
			if (!gmdlChecks.CheckSO(tbSO))
                return false;
            if (tbCustom2.Text.Length == 0)
            {
                Window.mBoxError(sCompName + " Required!");
                return false;
            }

            decimal dSpliceAmount = 0;
            if (bSplice)
            {
                // A splice needs the roll length from the stock custom field, because the splice
                // length is turned into a fraction of it.
                if (dLength == 0)
                {
                    Window.mBoxError("Unable to process splice - unknown length");
                    return false;
                }
                dSpliceAmount = 0;
                if (tbSpliceLength.NotEmpty)
                {
                    if (!decimal.TryParse(tbSpliceLength.Text, out dSpliceAmount))
                    {
                        Window.mBoxError("Invalid splice length");
                        cChain.ForceFocus(tbSpliceLength);
                        return false;
                    }
                    // A splice length of zero or less means no splice, so the second roll is not
                    // checked or issued. For example, length 1000 and splice 250 give a fraction
                    // of 0.25.
                    if (dSpliceAmount > 0)
                    {
                        if (dSpliceAmount > dLength)
                        {
                            Window.mBoxError("Unable to process splice - splice length > roll length");
                            return false;
                        }
                        dSpliceAmount = dSpliceAmount / dLength;
                    }
                }
                // The splice roll is validated before the main roll. Checking the main roll last
                // leaves Scan holding the main roll's stock code and warehouse for the lines
                // below.
                if ((dSpliceAmount > 0) && (!CheckRoll(tbSplice)))
                    return false;
            }

			if (!CheckRoll(tbCustom2))
                return false;
            
            sMillMaterial = Scan.StockCode;
            sMillWH = Scan.Warehouse;
            // An empty warehouse from the lookup falls back to the component warehouse.
            if (sMillWH.Length == 0)
                sMillWH = sCompWhse;

            // The warehouse match is enforced only for serial tracking.
            if ((sMillWH != sCompWhse) && (RollTracking != Tracking.LotTraceable))
            {
                Window.mBoxError(sCompName + " not in proper warehouse!");
                return false;
            }

            if (!gmdlChecks.CheckQty(tbWeight, false, "Weight"))
                return false;
            if (bAskQty && !gmdlChecks.CheckQty(tbQuantity))
                return false;
            
            Boolean bIsReject = tbReject.NotEmpty;
			tmpWeight = Convert.ToDecimal(tbWeight.Quantity);
			tmpQty = 1;
			if (bAskQty)
				tmpQty = tbQuantity.Quantity;
            Boolean bContinue = true;
            
            // Rejects skip the weight range check. The below-core check still lives in
            // WeightMinMax, which good units pass through.
            if (!bIsReject)
            {
                if (!WeightMinMax(tmpWeight, dMin, dMax))
                    return false;
            }

            Post.Job = tbJob.Text;
            Post.Warehouse = sCompWhse;
            
			// Net weight: a reject removes one core, a good carton one core per unit. For example,
			// weight 52 with core 0.5 and 4 per carton gives 50.
			tmpAlloc = tmpWeight;
			if (bIsReject)
				tmpAlloc -= dCore;
			else
				tmpAlloc -= dCore * iCtnQty;

            tmpMillQty = tmpAlloc;
            if (dSpliceAmount > 0)
                tmpMillQty = tmpMillQty * dSpliceAmount;

            tmpMillQty = tmpMillQty * tmpQty;

            Post.Quantity = tmpMillQty;
            Post.StockCode = sMillMaterial;
            if (RollTracking == Tracking.Serial)
                Post.AddSerial(tbCustom2.Text, tmpAlloc);
            
            gmdlUtility.WriteDebug("Post.PerformJobIssue");
            Post.PerformJobIssue();
            // On known shortage or serial errors, CheckJobIssue tries an allocation and issue
            // before this is treated as failed.
            if (!CheckJobIssue())
            {
                Window.mBoxPostError("Error issuing " + sCompName + " to Job");
                return false;
            }

            if (dSpliceAmount > 0)
            {
                // Re-running CheckRoll on the splice roll reloads Scan with that roll's stock
                // code.
                if (!CheckRoll(tbSplice))
                    return false;
                Post.StockCode = Scan.StockCode;
                Post.ClearSerials();
                if (RollTracking == Tracking.Serial)
                    Post.AddSerial(tbSplice.Text, tmpAlloc);
                // The splice roll supplies the rest: 50 − 12.5 = 37.5, times the quantity.
                tmpMillQty = (tmpAlloc - tmpAlloc * dSpliceAmount);
                tmpMillQty = tmpMillQty * tmpQty;
                Post.Quantity = tmpMillQty;
                Post.PerformJobIssue();
                if (!CheckJobIssue())
                {
                    Window.mBoxPostError("Error issuing " + sCompName + " to Job");
                    return false;
                }
            }

			// Custom form field writes from here on are flushed together by WriteDelayedCFF after
			// processing.
			Post.WriteCFFDelayed = true;
            
            if (bIsReject)
			{
				// For a reject the job quantity is raised first, and the receipt is for the unit
				// count rather than the carton count.
				if (!ProcessReject1())
					return false;
				Post.Quantity = tmpQty;
			}
			else
			{
				Post.Quantity = iCtnQty * tmpQty;
			}
			// In weight mode, the receipt is the gross scale weight times the quantity. This
			// overrides both branches above.
			if (FinUnit == FinishedUnit.Weight)
				Post.Quantity = tmpWeight * tmpQty;

			Post.Bin = sFinBin;
			Post.StockCode = StockCode;
            Post.Reference = tbReject.Text;
            Post.Basis = sBasis;
            Post.Lot = string.Empty;
            Post.ClearSerials();
            gmdlUtility.WriteDebug("Post.PerformJobReceipt");
            Post.PerformJobReceipt();

            // mBoxPostError returns true when it found and showed an error, so a failed receipt
            // stops before any plate is made.
            if (Window.mBoxPostError("Error performing job receipt"))
            {
                tbSO.Focus();
                return false;
            }
            
            if (bIsReject)
                bContinue = ProcessReject2(); 
            else
            {
                // One carton is processed per unit, stopping at the first failure. The decimal
                // comparison means a quantity of 2.5 runs twice.
                for (int i = 1; (Convert.ToDecimal(i) <= tmpQty) & bContinue; i++)
                    bContinue = ProcessGood();
                if (bContinue)
                    Clear(true);
            }

            gmdlUtility.WriteDebug("Post.WriteDelayedCFF");
            Post.WriteDelayedCFF();
            
			if (bIsReject)
				Window.mBox("Reject processed");

            cChain.LastVisible = true;
            gmdlUtility.WriteDebug("Done");
            // The form is cleared again here even after the Clear(true) above, so the next scan
            // always starts fresh.
            Clear(false);
            return true;
        }

		/// <summary>
		/// Gross weight below one core is always refused. When the variance is zero there is no
		/// range. Otherwise, weights outside the range need a Yes, and No is the default button.
		/// </summary>
		private bool WeightMinMax(decimal Weight, decimal Min, decimal Max)
		{
			if (Weight < dCore)
			{
				Window.mBoxError("Weight less then core weight of " + dCore.ToString("N2"));
				return false;
			}
            if (dVariance == 0)
                return true;
			if ((Weight < Min) && (System.Windows.Forms.MessageBox.Show("Under minimum weight of " + Min.ToString("N2") + " - Accept?", "Variance", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No))
				return false;
			if ((Weight > Max) && (System.Windows.Forms.MessageBox.Show("Over maximum weight of " + Max.ToString("N2") + " - Accept?", "Variance", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No))
				return false;
			return true;
		}

		/// <summary>
		/// With no error the issue succeeded. Shortage errors first try allocating the issued stock
		/// code, then the component stock code. Serial or allocation errors go straight to the
		/// component stock code, and any other error fails.
		/// </summary>
		private bool CheckJobIssue()
		{
			if (Post.ErrorMessage.Length == 0)
				return true;

			if (Post.ErrorExists(300088) || Post.ErrorExists(300092) || Post.ErrorExists(300368))
			{
                // Sufficient material not available
                // Not sufficient quantity available on selected lot(s)
                if (DoAllocation())
                    return true;
                else
				    return DoCompAllocation();
			}
			if (Post.ErrorExists(300091) || Post.ErrorExists(240144))
			{
                // Requested quantity not available on selected serial numbers
                // Not allocated a serial number to the job, or serial/lot quantity is not entered in the job to be issued
				return DoCompAllocation();
			}
            return false;
		}

		/// <summary>
		/// Converts the value to a per-job-unit figure rounded to six decimals, then scales it
		/// back. For example, 10 with a job quantity of 3 gives 3.333333 × 3 = 9.999999. A zero job
		/// quantity returns the value unchanged.
		/// </summary>
		private decimal CheckRounding(decimal Value)
		{
			if (dQtyToMakeOnJob == 0)
				return Value;

			decimal Qty = 0;
			Qty = Value / dQtyToMakeOnJob;
			return Convert.ToDecimal(Qty.ToString("N6")) * dQtyToMakeOnJob;
		}

		private bool DoCompAllocation()
		{
			// With no component stock code configured, no second attempt is made.
			if (sCompStock.Length == 0)
				return false;
			return DoAllocation(sCompStock);
		}

		private bool DoAllocation()
		{
			return DoAllocation(string.Empty);
		}

		/// <summary>
		/// Inside this method StockCode is the parameter, not the field. An empty value leaves
		/// Post.StockCode as the caller set it.
		/// </summary>
		private bool DoAllocation(string StockCode)
		{
			bool Retval = true;

            if (StockCode.Length > 0)
            
                Post.StockCode = StockCode;
			
            decimal DesiredQty = tmpMillQty;
            decimal CorrectedValue = CheckRounding(DesiredQty);
			// Raises the allocation in steps of 0.01 until its rounded value reaches the net
			// weight. For example, with no job quantity, 9.995 becomes 10.005. The issue itself
			// still uses tmpMillQty.
			while (CorrectedValue < tmpAlloc)
            {
				DesiredQty = DesiredQty + new decimal(1, 0, 0, false, 2);
				CorrectedValue = CheckRounding(DesiredQty);
			}
			Post.Quantity = DesiredQty;

            Retval = Post.PerformJobAllocation();
            if (Retval && (Post.ErrorMessage.Length == 0))
            {
                // The allocation's response must return the job line, which the issue is then
                // posted against. Without it the method fails.
                string jobline = Post.GetTag("Line");
                if (jobline.Length > 0)
                {
                    Post.AlphaLine = jobline;
                    Post.Quantity = tmpMillQty;
                    Post.PerformJobIssue();
                    return (Post.ErrorMessage.Length == 0);
                }
            }
            return false;
		}

		/// <summary>
		/// Creates one carton plate, prints its label, adds it to the pallet and updates the order
		/// progress fields.
		/// </summary>
		private bool ProcessGood()
		{
			gmdlUtility.WriteDebug("ProcessGood");
			Post.ClearSerials();
			Post.Serial = string.Empty;
			// An empty pallet plate means a new pallet: its carton count resets, the pallet number
			// goes up, and this carton is number one on it.
			if (Palletize.PalletPlate.Length == 0)
			{
				Palletize.PalletCount = 0;
				iPltCnt++;
				iCtnLast = 1;
			}
			else
				iCtnLast++;
			// Expected cartons on this pallet: those still due on the line plus those already on
			// it, capped at the pallet size. For example, 10 − 9 + 3 = 4, which with pallet size 4
			// stays 4.
			iPltCtnMax = iCtnMax - iCtnCnt + iCtnLast;
			if (iPltCtnMax > iPltQty)
				iPltCtnMax = iPltQty;

			if (!CreateProductLP(sFinLPContainer, Warehouse, true))
				return false;
			gmdlUtility.WriteDebug("ProcessGood - 2");
			Post.ClearExtra();
			Post.LabelCode = sFinLPLabel;
			Post.LabelType = "LICENSE PLATE";
			// The parent plate returned by PerformLPMaster is the plate that gets labelled.
			Post.Plate = Post.ParentPlate;
			Post.AddExtra("SerialCheck", "No");
			Post.AddExtra("SerialStock", sMillMaterial);
			Post.AddExtra("SerialWhse", sMillWH);
            gmdlUtility.WriteDebug("Post.PerformEDISCL");
			Post.PerformEDISCL();
			// A label printing error is shown but does not stop the carton from being palletized.
			Window.mBoxPostError("Error printing stock license plate");

			gmdlUtility.WriteDebug("ProcessGood - 3");
			Post.Weight = 0;
			Palletize.Plate = Post.ParentPlate;
			Palletize.User3 = iPltCnt.ToString();
			Palletize.AddPlate();

			gmdlUtility.WriteDebug("ProcessGood - 4");
			iFinQty += iCtnQty;
            Post.WriteCFF(sSOCFFType, sSOFinishedQtyCFF, iFinQty, SO, SOInitLine);
            // The pallet is closed only when the finished quantity exactly equals the line
            // quantity.
            if (iFinQty == dQtyToMake)
            {
                Palletize.ClosePallet();
            }
            gmdlUtility.WriteDebug("ProcessGood - 5");
            // Pallet plate and pallet number are written only when the pallet plate differs from
            // the last one written.
            if (sPPlate != Palletize.PalletPlate)
            {
                Post.WriteCFF(sSOCFFType, sSOPalletLPCFF, Palletize.PalletPlate, SO, SOInitLine);
                Post.WriteCFF(sSOCFFType, sSOPalletCntCFF, iPltCnt, SO, SOInitLine);
                sPPlate = Palletize.PalletPlate;
            }
            gmdlUtility.WriteDebug("ProcessGood - 6");
            Post.WriteCFF(sSOCFFType, sSOLastCTNCFF, iCtnLast, SO, SOInitLine);
			return true;
		}

		/// <summary>
		/// Posts a plate master, then its detail. The master carries the unit quantity, order
		/// references and, optionally, the carton and pallet counters. The detail carries the
		/// carton quantity, gross weight and scanned values. It returns false if either post
		/// reports an error, skipping the detail when the master fails.
		/// </summary>
		private bool CreateProductLP(string Container, string Warehouse, bool IncludeCounts)
		{
            gmdlUtility.WriteDebug("CreateProductLP");
            Post.Container = Container;
			Post.Quantity = tmpQty;
			Post.PO = PO;
			Post.Warehouse = Warehouse;
			Post.SO = SO;
			Post.Line = 0;
			Post.SOLine = SOLine;
            Post.Job = tbJob.Text;
            Post.ClearExtra();
			Post.AddExtra("User1", sTempPlate);
			if (IncludeCounts)
			{
				Post.AddExtra("User2", iCtnCnt);
				Post.AddExtra("User3", iPltCnt);
				Post.AddExtra("User4", iCtnLast);
				Post.AddExtra("User5", iPltCtnMax);
			}
            gmdlUtility.WriteDebug("Post.PerformLPMaster");
            Post.PerformLPMaster();
			if (Window.mBoxPostError("Error creating license plate"))
				return false;

			// The detail quantity is the carton size, while the master above uses the unit count.
			Post.Quantity = iCtnQty;
			Post.Weight = tmpWeight;
			Post.ClearExtra();
			Post.AddExtra("User1", sChart);
			Post.AddExtra("User2", sLine);
			Post.AddExtra("User3", sEBCU);
			Post.AddExtra("User4", sOperator);
            Post.AddExtra("User5", tbCustom2.Text);
            gmdlUtility.WriteDebug("Post.PerformLPDetail");
            Post.PerformLPDetail();
			return !Window.mBoxPostError("Error adding license plate details");			
		}

		/// <summary>
		/// Posts the job again with Action "C" and one more than its known quantity, to cover the
		/// reject unit. The job's reject count field is then set to the loaded count plus one. It
		/// always returns true.
		/// </summary>
		private bool ProcessReject1()
		{
			decimal dRejn = (dRejQty + 1);
			Post.Clear();
            Post.Job = Job;
			Post.Action = "C";
			Post.Quantity = dQtyToMakeOnJob + 1;
			Post.PerformJobCreate();
			Post.Action = string.Empty;
            Post.WriteCFF("JOB", sJobRejectCFF, dRejn, Job);
			return true;
		}


        /// <summary>
        /// Creates a plate in the reject warehouse without counters. It then moves one unit from
        /// the finished to the reject warehouse at once, with the reject code as reference.
        /// </summary>
        private bool ProcessReject2()
        {
            CreateProductLP(sRejLPContainer, sRejWhse, false);
            
			Post.Quantity = 1;
			Post.Warehouse = sFinWhse;
			Post.WhseTransferType = gclsInfo.eWhseTransfer.eImmediate;
			Post.DestinationWarehouse = sRejWhse;
            Post.Reference = tbReject.Text;
            Post.PerformWhseTransfer();

			if (Window.mBoxPostError("Unable to transfer reject"))
            {
                tbSO.Focus();
                return false;
            }
            else
            {
                Clear(true);
                return true;
            }
        }

        internal override void Clear()
		{
			this.Clear(true);
		}

		/// <summary>
		/// Resets Post, the base form, the order check flag, all input boxes and the scanned plate
		/// values. sTempPlate and the progress counters are not reset; the next "N" scan and
		/// LookupSO replace them.
		/// </summary>
		internal override void Clear(bool ClearAll)
		{
			Post.Clear();
			base.Clear(ClearAll);
			bSOChecked = false;

			tbSO.Clear();
            if (tbLine != null)
				tbLine.Clear();
			tbJob.Clear();
            tbWeight.Clear();
            tbQuantity.Clear();
            tbCustom1.Clear();
            tbCustom2.Clear();
            tbCustom3.Clear();
            tbCustom4.Clear();
            tbCustom5.Clear();
            if (bSplice)
            {
                tbSplice.Clear();
                tbSpliceLength.Clear();
            }
            sMillMaterial = string.Empty;
            sMillWH = string.Empty;
            StockCode = string.Empty;

			sChart = string.Empty;
			sLine = string.Empty;
			sEBCU = string.Empty;
			sOperator = string.Empty;

            tbReject.Clear();
            sLastSO = string.Empty;
            SO = String.Empty;
            SOLine = string.Empty;
            SOInitLine = string.Empty;
            cChain.SetFirstFocus();
		}
        /// <summary>
        /// Queries plates whose User1 holds the temporary plate. A query with no error means such a
        /// plate exists, so the scan is refused and the form cleared. A query error lets the post
        /// go ahead.
        /// </summary>
        private Boolean CheckPlate()
        {
            gclsXML LPQ = null;

            LPQ = AskQuery.LPQuery(sTempPlate, "Plate", "User1");
            ParseXML.XML = GlobalInfo.SYSPRO.Query("EDILPQ", LPQ.XMLString);
            if (GlobalInfo.SYSPRO.ErrorString.Length == 0)
            {
                Window.mBoxError("Already processed!");
                Clear(true);
                return false;
            }
            return true;
        }

        private delegate void CallPost();
        /// <summary>
        /// Ignores re-entry while a post runs. The form turns red and keyboard input is ignored
        /// during the post, and keys typed meanwhile are drained. The finally block restores input,
        /// colour and the guard even if posting throws.
        /// </summary>
        private void DoPost()
        {
            if (bInProcess)
				return;
			bInProcess = true;
			try
			{
				this.BackColor = System.Drawing.Color.Red;
				cChain.IgnoreKeyboard = true;
				DoPosting();
				cChain.DrainKeyboard();
			}
			finally
			{
				cChain.IgnoreKeyboard = false;
				this.BackColor = GlobalInfo.gblBackColor;
				bInProcess = false;
			}
        }


        private void DoPosting()
        {
            // Its result is not checked here. PerformActualPost calls it again and stops there on
            // failure.
            CheckSODetails();
			if (!CheckPlate())
				return;

            decimal weight = 0;
            if (!string.IsNullOrEmpty(sScale))
                weight = GlobalInfo.SYSPRO.Weight(sScale);

			// Without a scale, or with a reading of zero or less, the weight box is emptied and
			// focused, and no post is made.
			if (weight <= 0)
			{
				tbWeight.Text = string.Empty;
				cChain.ForceFocus(tbWeight);
				return;
			}
            tbWeight.Text = weight.ToString();

			PerformPost();
        }

        /// <summary>
        /// Handles one prefixed scan. Codes that set sLastCode start a value that later CollectCode
        /// calls append to. "I" and "C" fill the roll and reject boxes, and "D" posts. Unknown
        /// codes mark the scan invalid. While the form is inactive, Valid and Collect are left
        /// untouched.
        /// </summary>
        private void CheckCode(string Code, string Info, ref Boolean Valid, ref Boolean Collect)
		{
			if (!bActive)
				return;
			Valid = true;
			sLastCode = string.Empty;

			switch (Code)
			{
				case "F":
					sOperator = Info;
					sLastCode = Code;
					break;
                case "M":
                    sMillMaterial = Info;
					sLastCode = Code;
					break;
                case "N":
                    sTempPlate = Info;
					sLastCode = Code;
					break;
				case "I":
                    tbCustom2.Text = Info;
					cChain.ForceFocus(tbCustom2);
					break;
				case "W":
					sMillWH = Info;
					sLastCode = Code;
					break;
				case "X":
					sEBCU = Info;
					sLastCode = Code;
					break;
				case "Y":
					sChart = Info;
					sLastCode = Code;
					break;
				case "Z":
					sLine = Info;
					sLastCode = Code;
					break;
                case "C":
                    cChain.ForceFocus(tbReject);
                    tbReject.Text = Info;
					break;
				case "D":
					DoPost();
					break;
                default:
					Valid = false;
					break;
			}
			// Collection continues only after codes that start an appended value.
			Collect = sLastCode.Length > 0;
		}

		/// <summary>
		/// Appends continuation data to whichever value the last prefix code started. After "I",
		/// "C", "D" or an unknown code, nothing is appended.
		/// </summary>
		private void CollectCode(string Code)
		{
			if (!bActive)
				return;

			switch (sLastCode)
			{
				case "F":
					sOperator += Code;
					break;
				case "M":
                    sMillMaterial += Code;
					break;
				case "N":
                    sTempPlate += Code;
					break;
				case "W":
					sMillWH += Code;
					break;
				case "X":
					sEBCU += Code;
					break;
				case "Y":
					sChart += Code;
					break;
				case "Z":
					sLine += Code;
					break;
                default:
					break;
			}
		}

        /// <summary>
        /// Makes sure the order, line and job are loaded before posting. A repeat of the same order
        /// is accepted without a query when no line is asked for.
        /// </summary>
        private Boolean CheckSODetails()
        {

            if (bSOChecked && tbSO.Text == sLastSO && !bAskSOLine)
                return true;

            if (!gmdlChecks.CheckSO(tbSO))
            {
                cChain.ToFocus = tbSO;
                return false;
            }
            if (!gmdlChecks.CheckSOLine(tbLine))
            {
                cChain.ToFocus = tbLine;
                return false;
            }
            // The flag is cleared, then pending UI events are processed. If one of them completes
            // an order check meanwhile, that result is used instead of querying again.
            bSOChecked = false;
			Application.DoEvents();
			if (bSOChecked)
				return true;
            

            if (tbLine != null)
                SOLine = tbLine.Text;
            if (!LookupSO())
            {
                cChain.ToFocus = tbSO;
                return false;
            }
            bSOChecked = true;
            sLastSO = tbSO.Text;
            SO = sLastSO;
            
			// A job already recorded on the order is read back; otherwise a new job is created for
			// the line.
			if (Job.Length > 0)
				JobLookup();
			else
				JobCreate();
			tbJob.Text = Job;

			return true;
		}

		/// <summary>
		/// Reads the job's quantity and reject count. If the job cannot be parsed, the job quantity
		/// stays at the zero LookupSO set.
		/// </summary>
		private void JobLookup()
		{
			AskQuery.IncludeCustomForms = true;
			if (!AskQuery.ParseJobQuery(Job))
				return;
			dQtyToMakeOnJob = AskQuery.QtyToMake;
			dRejQty = AskQuery.CFFInteger(sJobRejectCFF);	
		}

		/// <summary>
		/// Creates a job for the line's stock code in the finished warehouse, for the line
		/// quantity. It is linked to the order only when AttachJobs is set. The job number is then
		/// stored on the order field and the order number on the job field, written at once.
		/// </summary>
		private Boolean JobCreate()
		{
            Post.Clear();
			Post.StockCode = StockCode;
			Post.Warehouse = sFinWhse;
			Post.Quantity = dQtyToMake;
            Post.ShowMessage = false;
            if (bAttachJobs)
            {
                Post.SO = SO;
                Post.SOLine = SOLine;
            }
            Post.PerformJobCreate();
			if (Window.mBoxPostError())
				return false;
			Job = Post.GetXMLTagString("Job");
            gmdlChecks.ValidateJob(ref Job);
            tbJob.Text = Job;
			dQtyToMakeOnJob = dQtyToMake;
			dRejQty = 0;
			Post.WriteCFFDelayed = true;
            Post.WriteCFF(sSOCFFType, sSOJobCFF, Job, SO, SOInitLine);
            Post.WriteCFF("JOB", sJobSOCFF, SO, Job);
            Post.WriteDelayedCFF();
			return true;
		}

        /// <summary>
        /// Never sets Cancel, so SO scans always proceed.
        /// </summary>
        private void tbSO_Event(ref Boolean Cancel)
        {
        }

		/// <summary>
		/// Loads the order, selects its line, reads the progress custom fields and stock settings,
		/// then works out weight limits and carton counts. It returns false on a bad order status,
		/// no lines, no matching line, or a failed stock query.
		/// </summary>
		private Boolean LookupSO()
		{
            Post.Clear();

			Warehouse = string.Empty;
			dQtyToMake = 0;
			dQtyToMakeOnJob = 0;
			AskQuery.IncludeCustomForms = true;
			if (!AskQuery.ParseSOQuery(tbSO.Text))
				return false;                                  
			Customer = AskQuery.Customer;
			CustomerName = AskQuery.CustomerName;
			PO = AskQuery.PurchaseOrder;

			// Only statuses 1, 2, 3 and S pass; any other status is refused.
			if ("123S".IndexOf(AskQuery.Status) == -1)
			{
				Window.mBoxError("Order not at valid status");
				return false;
			}
            if (AskQuery.LineDetails.Count == 0)
            {
                Window.mBoxError("No line detail found on sales order");
                return false;
            }
			int POS = -1;
            // When a line is asked for, the index used is the Count of the detail whose line
            // matches. Otherwise the first line is used and its number becomes SOLine.
            if (bAskSOLine)
                foreach (AskQueryClass.LineDetail detail in AskQuery.LineDetails)
                {    
                    if (detail.Line.ToString() == SOLine)
                        POS = detail.Count;
				}
            else
            {
                POS = 0;
                SOLine = AskQuery.LineDetails[0].Line.ToString();
            }

            if (POS == -1)
            {
                Window.mBoxError("No details found for line on sales order");
                return false;
            }
            StockCode = AskQuery.LineDetails[POS].StockCode;
			Warehouse = AskQuery.LineDetails[POS].Warehouse;
			dQtyToMake = AskQuery.LineDetails[POS].QuantityInStockingUOM;
            SOInitLine = AskQuery.LineDetails[POS].InitLine;
			GlobalInfo.StockLookup.Lookup(StockCode);

            // Without line-level custom forms, the custom fields below are read with −1 instead of
            // a line index.
            if (!bSOCFOptionLine)
                POS = -1;

            Job = AskQuery.CFFString(sSOJobCFF, POS);
			// An invalid recorded job is dropped, so CheckSODetails creates a new one.
			if (!gmdlChecks.ValidateJob(ref Job))
				Job = string.Empty;
			iFinQty = AskQuery.CFFInteger(sSOFinishedQtyCFF, POS);
			sCPlate = AskQuery.CFFString(sSOCartonPlateCFF, POS);
            sPPlate = AskQuery.CFFString(sSOPalletLPCFF, POS);
			iPltCnt = AskQuery.CFFInteger(sSOPalletCntCFF, POS);
			iCtnLast = AskQuery.CFFInteger(sSOLastCTNCFF, POS);

			if (!AskQuery.ParseStkQuery(StockCode))
				return false;

			// The standard weight per unit is read from the ConvFactMuM tag.
			dStandard = ParseXML.GetXMLTagDecimal("ConvFactMuM");
			dVariance = AskQuery.CFFDecimal(sSTKVarianceCFF);
			dCore = AskQuery.CFFDecimal(sSTKCoreCFF);
			iCtnQty = AskQuery.CFFInteger(sSTKCartonQtyCFF);
			if (iCtnQty == 0)
				iCtnQty = 1;
			// The carton size is capped at the line quantity. For example, a size of 12 on an
			// order for 5 becomes 5.
			if (iCtnQty > dQtyToMake)
				iCtnQty = (int)dQtyToMake;
			// A line for less than one still makes cartons of one.
			if (iCtnQty < 1)
				iCtnQty = 1;
			iPltQty = AskQuery.CFFInteger(sSTKPalletQtyCFF);
            dLength = AskQuery.CFFInteger(sSTKLengthCFF);
			dMin = dStandard;
			dMax = dStandard;
			// Variance is a percentage. For example, 5 becomes 0.05, so a standard of 10 gives 9.5
			// to 10.5, plus a core of 0.5 gives 10 to 11 per unit.
			if (dVariance <= 0)
				dVariance = dDefaultVariance;
			dVariance = dVariance / 100;
			dMin = dMin * (1 - dVariance);
			dMax = dMax * (1 + dVariance);

			dMin = dMin + dCore;
			dRejMin = dMin;
			dMax = dMax + dCore;
			dRejMax = dMax;

			// The carton limits scale by units per carton: with 4 per carton, 10 to 11 becomes 40
			// to 44.
			dMin = dMin * iCtnQty;
			dMax = dMax * iCtnQty;
			if (dVariance == 0)
				tbCustom1.Text = dMin.ToString("N2");
			else
				tbCustom1.Text = dMin.ToString("N2") + " to " + dMax.ToString("N2");
            
			// Total cartons are truncated: 100 ÷ 12 gives 8. The current carton number is finished
			// units ÷ carton size + 1 by integer division, so 24 ÷ 12 + 1 = 3, shown as "3 of 8".
			iCtnMax = (int)(dQtyToMake / iCtnQty);
			iCtnCnt = (iFinQty / iCtnQty) + 1;
            tbCustom3.Text = iCtnCnt.ToString("N0") + " of " + iCtnMax.ToString("N0");
            tbCustom4.Text = CustomerName;
            tbCustom5.Text = GlobalInfo.StockLookup.Description;
            // Palletize is reset and restored from the order fields with the open pallet plate and
            // its carton count, so the next carton continues that pallet.
            Palletize.Clear();
            Palletize.PerPallet = iPltQty;
            Palletize.CreatePlates = true;
            Palletize.PalletCount = iCtnLast;
            Palletize.PalletPlate = sPPlate;
			return true;
		}


	}

}
