/*
 * Allocates stock to a sales order line, with an optional bin transfer first. Entering the order
 * runs ParseSOQuery, and its LineDetails drive the rest of the form. A scanned stock code, or in
 * line-entry mode a line number, is matched against those lines, and SetDefaults copies the stock
 * code and warehouse into private state. Depending on BinFlag and DefaultQty it also copies the
 * bin and the backorder quantity. PerformPost parses the order again, runs the field checks,
 * settles the line, optionally moves the stock to the transfer bin, and then posts the allocation.
 * IsBusyAndroidWaits blocks the handlers and the post while an order query runs.
 */
#pragma warning disable IDE0007
using SelbeNo.myControls;

namespace SelbeNo
{
    public class clsFrmSOAllocations : DirectForm
    {
        private AskQueryClass AskQuery = new AskQueryClass();
        private string sLastSO = string.Empty;
        /// <summary>
        /// Stock code, warehouse and bin are taken from the matched order line in SetDefaults;
        /// PerformPost copies them into Post and Clear empties them.
        /// </summary>
        private string sStk = string.Empty;
        private string sWhse = string.Empty;
        private string sBin = string.Empty;
        /// <summary>
        /// True when EntryStyle is "Line": a line box is created, the stock code box is disabled,
        /// and PerformPost takes the line from the box instead of searching by stock code.
        /// </summary>
        private bool bLineEntry;
        private bool bDefaultQty;
        /// <summary>
        /// When set, and the warehouse uses bins, stock is first transferred to this bin and then
        /// allocated from it.
        /// </summary>
        private string sTransferBin = string.Empty;
        /// <summary>
        /// "Operator" and "Default" create a bin box, "Default" also fills it from the order line,
        /// and "Restrict" takes the line's bin without creating a box.
        /// </summary>
        private string sBinFlag = string.Empty;
        private myTextbox tbLine;

        internal override void Clear()
        {
            Clear(true);
        }

        internal override void Clear(bool ClearAll)
        {
            Post.Clear();
            sLastSO = string.Empty;
            sStk = string.Empty;
            sWhse = string.Empty;
            sBin = string.Empty;
            this.ClearTB(this.tbLine);
            if (tbBin is object)
                this.tbBin.Enabled = true;
            this.ClearTB(this.tbLot);
            this.ClearTB(this.tbSerial);
            this.ClearStock = ClearAll;
            base.Clear(ClearAll);
            cChain.SetFirstFocus();
        }

        public override bool PerformPost()
        {
            // A post started while the order query is still running is refused.
            if (IsBusyAndroidWaits)
                return false;

            Post.Clear();

            if (!gmdlChecks.CheckSO(tbSO))
                return false;
            // The order is parsed again here so LineDetails match the order now in tbSO.
            if (!AskQuery.ParseSOQuery(tbSO.Text))
            {
                Window.mBoxError("Unable to query sales order");
                return false;
            }
            // In line-entry mode CheckLine runs without screen defaults, so a bin or quantity the
            // user has edited is not overwritten at post time.
            if (this.tbLine is object)
            {
                if (CheckLine(false))
                {
                    Post.SOLine = tbLine.Text;
                }
                else
                {
                    return false;
                }
            }
            Post.StockCode = sStk;
            if (!gmdlChecks.CheckStk(be))
                return false;
            if (!gmdlChecks.CheckWH(bd))
                return false;
            Post.Bin = sBin;
            if (!gmdlChecks.CheckBin(tbBin))
                return false;
            if (!gmdlChecks.CheckQty(tbQuantity))
                return false;
            if (!gmdlChecks.CheckLot(tbLot))
                return false;
            if (this.tbSerial.NotEmpty)
                Post.AddSerial(tbSerial.Text, Post.Quantity);
            Post.Warehouse = sWhse;
            if (!bLineEntry)
            {
                string errorMessage = "Stock code not found on sales order!";
                foreach (AskQueryClass.LineDetail ld in AskQuery.LineDetails)
                {
                    if (ld.StockCode == Post.StockCode)
                    {
                        errorMessage = "Entered quantity greater than backorder quantity";
                        if (ld.Quantity > 0m && ld.Backorder >= Post.Quantity)
                        {
                            Post.SOLine = ld.Line.ToString();
                            Post.Warehouse = ld.Warehouse;
                            break;
                        }
                    }
                }
                if (string.IsNullOrEmpty(Post.SOLine))
                {
                    Window.mBoxError(errorMessage);
                    return false;
                }
            }
            // The transfer runs first, and Post.Bin is then switched to the transfer bin so the
            // allocation draws from where the stock now sits; a transfer error stops before any
            // allocation.
            if (GlobalInfo.WhseLookup.Bins && !string.IsNullOrEmpty(this.sTransferBin))
            {
                Post.DestinationBin = sTransferBin;
                Post.PerformBinTransfer();
                if (Window.mBoxPostError())
                    return false;
                Post.Bin = sTransferBin;
            }
            Post.PerformSOAllocations();
            Window.FlashGood(this);
            // Fields are cleared only when the allocation shows no post error, so a failed entry
            // can be corrected.
            if (!Window.mBoxPostError())
                this.Clear(true);                              // this must be the last line; don't put code after it (to keep the focus)
            return true;
        }

        public clsFrmSOAllocations() : base(gclsInfo.eProgram.eSOAllocations)
        {
            this.Load += this.frm_Load;
            Start("SOAllocations", "Sales Order Allocations");
        }

        private void frm_Load(System.Object sender, System.EventArgs e)
        {
            if (!StartLoad())
                return;

            // All four settings are read for this program.
            this.bLineEntry = GlobalInfo.Info.IsValue("Line", "EntryStyle", string.Empty, this.EProgram);
            this.bDefaultQty = GlobalInfo.Info.IsYes("DefaultQty", this.EProgram);
            this.sTransferBin = GlobalInfo.Info.FindInfoString("TransferBin", string.Empty, this.EProgram);
            this.sBinFlag = GlobalInfo.Info.FindInfoString("BinFlag", string.Empty, this.EProgram);

            this.tbSO = cChain.CreateTB(eFieldType.SO);

            if (bLineEntry)
            {
                this.tbLine = cChain.CreateTB(eFieldType.Line);
                this.tbLine.LostFocus += this.tbLine_Event;
            }

            // FirstScan decides whether the serial or the lot box comes before the stock code; the
            // checks further down skip whichever box was made here, so each box is created once.
            switch (GlobalInfo.Info.FirstScan)
            {
                case gclsInfo.eFirstScan.eSerial:
                    {
                        this.tbSerial = cChain.CreateTB(eFieldType.Serial);
                        break;
                    }
                case gclsInfo.eFirstScan.eLot:
                    {
                        this.tbLot = cChain.CreateTB(eFieldType.Lot);
                        break;
                    }
            }

            this.be = cChain.CreateStockCode();
            // In line-entry mode the stock code comes from the chosen line rather than being
            // typed.
            this.be.Enabled = !this.bLineEntry;
            this.cChain.StockEvent += this.tbStock_Event;

            if (sBinFlag == "Operator" || sBinFlag == "Default")
                this.tbBin = cChain.CreateTB(eFieldType.Bin);
            if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eSerial)
                this.tbSerial = cChain.CreateTB(eFieldType.Serial);
            if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eLot)
                this.tbLot = cChain.CreateTB(eFieldType.Lot);

            this.tbQuantity = cChain.CreateQty();

            cChain.SOEvent += this.tbSO_Event;

            EndLoad();
            frm_Activated(sender, e);
        }

        private void tbSO_Event(ref bool Cancel)
        {
            // Order text equal to sLastSO skips the query.
            if (tbSO.Text == this.sLastSO)
                return;

            try
            {
                // The busy flag covers the query and is reset in finally, even if the query
                // throws.
                IsBusyAndroidWaits = true;
                if (!AskQuery.ParseSOQuery(tbSO.Text))
                {
                    Window.mBoxError("Unable to query sales order");
                    Cancel = true;
                }
            }
            finally
            {
                IsBusyAndroidWaits = false;
            }
        }

        private void tbStock_Event(bool Valid)
        {
            if (!Valid)
                return;
            if (IsBusyAndroidWaits)
                return;

            // The first line with the scanned stock code wins, and its values fill the screen.
            bool bFound = false;
            foreach (AskQueryClass.LineDetail ld in AskQuery.LineDetails)
            {
                if (ld.StockCode == be.Text)
                {
                    bFound = true;
                    SetDefaults(ld, true);
                    break;
                }
            }
            if (!bFound)
            {
                Window.mBoxError("Stock Code not found on sales order!");
                cChain.ForceFocus(this.be);
                return;
            }
            // After a match, the warehouse lookup decides whether the bin box is usable; it is
            // disabled for warehouses without bins.
            if (this.tbBin is object)
            {
                GlobalInfo.WhseLookup.Lookup(sWhse);
                this.tbBin.Enabled = GlobalInfo.WhseLookup.Bins;
            }
        }

        private void tbLine_Event(object sender, System.EventArgs e)
        {
            if (IsBusyAndroidWaits)
                return;
            // Text that is not a number, or zero, is ignored when focus leaves the line box.
            int iLine = 0;
            if (GlobalInfo.TryParseInt32(tbLine.Text))
                iLine = int.Parse(tbLine.Text);
            if (iLine == 0)
                return;
            this.CheckLine(true);
            if (this.tbBin is object)
            {
                GlobalInfo.WhseLookup.Lookup(sWhse);
                this.tbBin.Enabled = GlobalInfo.WhseLookup.Bins;
            }
        }

        /// <summary>
        /// SetScreenDefaults is true when called on leaving the line box and false from
        /// PerformPost. The method returns true when there is no line box, and false for a zero
        /// line, while busy, or when no order line has that number.
        /// </summary>
        private bool CheckLine(bool SetScreenDefaults)
        {
            if (this.tbLine is null)
                return true;

            int iLine = 0;
            if (GlobalInfo.TryParseInt32(tbLine.Text))
                iLine = int.Parse(tbLine.Text);
            if (iLine == 0)
            {
                cChain.ForceFocus(this.tbLine);
                return false;
            }
            if (IsBusyAndroidWaits)
                return false;

            bool bFound = false;
            foreach (AskQueryClass.LineDetail ld in AskQuery.LineDetails)
            {
                if (ld.Line == iLine)
                {
                    bFound = true;
                    SetDefaults(ld, SetScreenDefaults);
                    break;
                }
            }
            if (!bFound)
            {
                Window.mBoxError("Line not found on sales order!");
                cChain.ForceFocus(this.tbLine);
            }
            return bFound;
        }

        private void SetDefaults(AskQueryClass.LineDetail LD, bool SetScreenDefaults)
        {
#pragma warning restore IDE0007


            this.be.Text = LD.StockCode;
            this.sStk = LD.StockCode;
            this.sWhse = LD.Warehouse;
            // "Restrict" sets the bin even without screen defaults, so the post always uses the
            // line's bin.
            if (sBinFlag == "Restrict")
                this.sBin = LD.Bin;
            if (!SetScreenDefaults)
                return;

            if (sBinFlag == "Default")
            {
                this.sBin = LD.Bin;
                if (tbBin is object)
                    this.tbBin.Text = LD.Bin;
            }
            // Example: a line with backorder 10 puts "10" in the quantity box.
            if (this.bDefaultQty)
                this.tbQuantity.Text = LD.Backorder.ToString();
        }
    }
}
