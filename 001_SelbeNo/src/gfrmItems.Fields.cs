/*
 * Handles scanner input and navigation on the items screen. ProcessInput checks each scan and
 * hands it to an open input box, the tare/pack and dimension checks, or a control-chain split.
 * Otherwise it picks a target text box, writes the value and moves focus through SetNextField and
 * FindNextField. CurrentField, FieldOverride and NextField are the shared state: CurrentField
 * names the box a scan feeds, FieldOverride redirects a single scan, and NextField is where focus
 * goes next. Stock scans go through CheckStockScan, which finds the item line and then asks or
 * processes its quantity. LoadData, activation, focus save/restore and the asynchronous close
 * confirmation complete the screen's cycle.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;


using SelbeNo;

namespace SelbeNo
{
    public partial class gfrmItems : FormBase, IWideMode
    {
        /// <summary>
        /// Returns false without changing mode when the item has no serial type or serial capture
        /// is switched off. Otherwise it puts the form into SerialInput mode, so the next scan goes
        /// to the serial dialog, and returns true. The dialog opens only when showInput is true.
        /// </summary>
        private bool AskSerial(bool showInput)
        {
            // Cleared before either early return, so a false result never leaves an earlier serial
            // in place.
            Serial = string.Empty;

            if (GlobalInfo.Items.Serials == clsItem.eSerialType.None) return false;
            if (GlobalInfo.Options.SerialCapture == clsOptions.eSerials.No) return false;

            CurrentField = eCurrentField.SerialInput;
            DisableMenu();

            string strPrompt = "Enter Serial for " + GlobalInfo.Items.StockCode;

            // dSimpleDone is pre-incremented each time the prompt is built while dSimpleQty is
            // above zero, even when showInput is false. Example: dSimpleQty 3 and dSimpleDone 0
            // give "(1 of 3)" and leave dSimpleDone at 1.
            if ((dSimpleQty > 0))
                strPrompt = strPrompt + " (" + ++dSimpleDone + " of " + dSimpleQty + ")";

            if (showInput == true)
                SerialInput.Show(strPrompt);

            return true;
        }

        private bool AskTare()
        {
            return AskTare(true);
        }

        /// <summary>
        /// Returns false when bTareFlag is off. Otherwise it switches to TareNumber mode, disables
        /// the menu and, if asked, shows the pallet prompt. ProcessInput's TareNumber case leaves
        /// the scan with no target box.
        /// </summary>
        private bool AskTare(bool showInput)
        {
            if (bTareFlag == false) return false;

            CurrentField = eCurrentField.TareNumber;
            DisableMenu();

            string strPrompt = "Enter pallet number for " + GlobalInfo.Items.StockCode;

            if (showInput == true)
            {
                TareInput.Show(strPrompt);
            }
            return true;
        }

        /// <summary>
        /// Sets CurrentField to Field only when the control exists and is eligible. With
        /// bScanToFirst, the control must be empty. Without it, the control must have focus.
        /// ProcessInput calls this several times in a row, so the last eligible control wins.
        /// </summary>
        private void CheckField(Control cntrl, eCurrentField Field)
        {
            if (cntrl == null)
            {
                return;
            }

            if (bScanToFirst == true)
            {
                if (!string.IsNullOrEmpty(cntrl.Text))
                {
                    return;
                }
            }
            else
            {
                if (cntrl.Focused == false)
                {
                    return;
                }
            }

            CurrentField = Field;
        }

        /// <summary>
        /// Posted through BeginInvoke from ProcessInput, so the dimensions dialog opens after the
        /// scan handler has returned. Input.Field is tagged so the dialog's result can be matched
        /// to the Dimensions field.
        /// </summary>
        private void InputBoxDimensions()
        {
            DisableMenu();
            CurrentField = eCurrentField.Dimensions;
            Input.Field = (int)eCurrentField.Dimensions;
            Input.Show("Enter Dimensions :");
        }

        /// <summary>
        /// Routes one raw scan. ValidateScan must accept it before anything else runs. The early
        /// checks each end the method: an open input box, a tare/pack code, and dimension codes. A
        /// control-chain scan is then split into sub-codes; any other scan picks its target box
        /// from CurrentField. The value is written, run through CheckScanInterface and the stock
        /// lookup, and focus moves to the next open field.
        /// </summary>
        internal override void ProcessInput(string sInput)
        {
            // strScanCode can be replaced later by ValidateScan, a Q sub-code, a "1" sub-code,
            // CheckScanInterface or CheckStockScan.
            string strScanCode = sInput;
            // Never reassigned here. CheckStockScan receives it by value, so it is always 0 when
            // passed.
            int quantity = 0;
            // Set after a control-chain scan. It skips field detection and CheckScanInterface,
            // because the sub-codes have already placed their values.
            bool flagProcessedRules = false;

            int iManagedThreadID = System.Threading.Thread.CurrentThread.ManagedThreadId;
            gmdlUtility.WriteDebug("gfrItems.ProcessInput", "ManagedThreadId: " + iManagedThreadID);

            gmdlUtility.WriteDebug("gfrItems.ProcessInput", "sInput: " + sInput);

            if (gmdlScan.ValidateScan(ref strScanCode))
            {
                // With the TextClear option the raw input box is emptied once the scan is
                // accepted.
                if (GlobalInfo.Info.TextClear) txtInput.Text = string.Empty;

                // An open generic input box takes the scan as its value. With bAutoAccept it is
                // accepted at once and no field logic runs.
                if (Input.Visible == true)
                {
                    Input.Text = strScanCode;
                    if (bAutoAccept == true) Input.Accept();
                    return;
                }

                if (gmdlScan.CheckScanForTareOrPack(strScanCode))
                {
                    RefreshHeader();
                    return;
                }

                // Reset on every scan so a Q override from an earlier scan does not carry over.
                FieldOverride = eCurrentField.NoField;

                // CheckScanForDimensions is called again for each outcome. A result other than
                // NoPack, Ask or Yes falls through to normal field handling.
                if (gmdlScan.CheckScanForDimensions(strScanCode) == gmdlScan.eDimensions.NoPack)
                {
                    DisplayError("No open pack for dimensions");
                    return;
                }
                if (gmdlScan.CheckScanForDimensions(strScanCode) == gmdlScan.eDimensions.Ask)
                {
                    // Focus is cleared before the dialog is posted, so no text box keeps the next
                    // scan.
                    cChain.ForceFocus(null);
                    BeginInvoke(new CallInputBox(InputBoxDimensions));
                    return;
                }
                if (gmdlScan.CheckScanForDimensions(strScanCode) == gmdlScan.eDimensions.Yes)
                {
                    RefreshHeader();
                    return;
                }

                // Cleared so FindNextField starts from the first-scan field unless the switch
                // below names a successor.
                NextField = eCurrentField.NoField;

                string strExtra = string.Empty;
                bool askControlCode = false;
                // A control-chain scan starts with ControlChain.cStart. SplitScan breaks it into
                // parts, and SplitDirect yields each part's sub-code and value. Parts run in
                // order, so a later part can overwrite an earlier one.
                if (strScanCode.StartsWith(ControlChain.cStart.ToString()))
                {
                    string[] sSplit = GlobalInfo.Info.SplitScan(strScanCode);

                    string strSubCode = string.Empty;

                    foreach (string s in sSplit)
                    {
                        string strScan = s;
                        if (ControlChain.SplitDirect(0, ref strScan, ref strSubCode))
                        {
                            switch (strSubCode)
                            {
                                case "S":
                                    tbStock.Text = strScan;
                                    CurrentField = eCurrentField.NoField;
                                    break;
                                case "L":
                                    // When lot is the first scan field, the value goes through
                                    // cChain.CheckLot instead of being written straight into the
                                    // box.
                                    if (tbLot != null)
                                    {
                                        if (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eLot)
                                        {
                                            cChain.CheckLot(strScan);
                                        }
                                        else
                                        {
                                            tbLot.Text = strScan;
                                        }
                                        CurrentField = eCurrentField.NoField;
                                    }
                                    break;
                                case "I":
                                    if (tbSerial != null)
                                    {
                                        if (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eSerial)
                                        {
                                            cChain.CheckSerial(strScan);
                                        }
                                        else
                                        {
                                            tbSerial.Text = strScan;
                                        }

                                        CurrentField = eCurrentField.NoField;
                                    }
                                    else
                                    {
                                        askControlCode = true;
                                    }
                                    break;
                                case "B":
                                    if (tbBin != null)
                                    {
                                        tbBin.Text = strScan;
                                        CurrentField = eCurrentField.NoField;
                                    }
                                    break;
                                // Held back and, after the loop, handled as if it had been scanned
                                // alone (see strExtra below).
                                case "1":
                                    strExtra = strScan;
                                    break;
                                // Forces the value into the quantity field regardless of
                                // CurrentField. strScanCode becomes that value.
                                case "Q":
                                    FieldOverride = eCurrentField.Qty;
                                    strScanCode = strScan;
                                    break;
                                // Returns at once, so parts after P are not processed. The save
                                // runs only when FirstFocus(true) returns false.
                                case "P":
                                    if (!cChain.FirstFocus(true))
                                    {
                                        ProcessSaveAsync();
                                    }
                                    return;
                                // W, J, O and U only mark the scan as a control code. The method
                                // then returns after the loop without writing any field.
                                case "W":
                                    askControlCode = true;
                                    break;
                                case "J":
                                    askControlCode = true;
                                    break;
                                case "O":
                                    askControlCode = true;
                                    break;
                                case "U":
                                    askControlCode = true;
                                    break;
                                case "V":
                                    // V and X call SetTrackingOrMark for "Mark", and Y and Z for
                                    // "Tracking", with true for V and Y and false for X and Z. All
                                    // four then end the scan like the other control codes.
                                    SetTrackingOrMark(true, "Mark", strScan);
                                    askControlCode = true;
                                    break;
                                case "X":
                                    SetTrackingOrMark(false, "Mark", strScan);
                                    askControlCode = true;
                                    break;
                                case "Y":
                                    SetTrackingOrMark(true, "Tracking", strScan);
                                    askControlCode = true;
                                    break;
                                case "Z":
                                    SetTrackingOrMark(false, "Tracking", strScan);
                                    askControlCode = true;
                                    break;
                            }
                        }
                    }

                    flagProcessedRules = true;
                }

                // A control code ends the scan here, so strExtra is dropped and ClearXStatus is
                // not called.
                if (askControlCode) return;

                if (!flagProcessedRules)
                {
                    // Field detection runs only for CurrentField values ordered before TareNumber.
                    // Any other mode keeps CurrentField as it is.
                    if ((CurrentField < eCurrentField.TareNumber))
                    {
                        // Quantity is checked first so that any text field below overrides it. In
                        // each FirstScan branch the configured first-scan box is checked last and
                        // so has priority. Example: eDefault, bScanToFirst on, and Bin and Stock
                        // both empty gives CurrentField Stock.
                        CheckField(tbQty, eCurrentField.Qty);

                        switch (GlobalInfo.Info.FirstScan)
                        {
                            case gclsInfo.eFirstScan.eSerial:
                                CheckField(tbStock, eCurrentField.Stock);
                                CheckField(tbBin, eCurrentField.Bin);
                                CheckField(tbLot, eCurrentField.Lot);
                                CheckField(tbSerial, eCurrentField.Serial);
                                break;
                            case gclsInfo.eFirstScan.eBin:
                                CheckField(tbStock, eCurrentField.Stock);
                                CheckField(tbSerial, eCurrentField.Serial);
                                CheckField(tbLot, eCurrentField.Lot);
                                CheckField(tbBin, eCurrentField.Bin);
                                break;
                            case gclsInfo.eFirstScan.eLot:
                                CheckField(tbStock, eCurrentField.Stock);
                                CheckField(tbBin, eCurrentField.Bin);
                                CheckField(tbSerial, eCurrentField.Serial);
                                CheckField(tbLot, eCurrentField.Lot);
                                break;
                            case gclsInfo.eFirstScan.eDefault:
                                CheckField(tbBin, eCurrentField.Bin);
                                CheckField(tbSerial, eCurrentField.Serial);
                                CheckField(tbLot, eCurrentField.Lot);
                                CheckField(tbStock, eCurrentField.Stock);
                                break;
                        }
                    }
                }

                // A "1" value replaces the whole scan. Inputs and both field states are cleared,
                // and flagProcessedRules is reset. With CurrentField NoField no box is picked, so
                // CheckStockScan treats the value as a stock scan.
                if (!string.IsNullOrEmpty(strExtra))
                {
                    ClearInputs();
                    FieldOverride = eCurrentField.NoField;
                    CurrentField = eCurrentField.NoField;
                    strScanCode = strExtra;
                    flagProcessedRules = false;
                }

                myControls.myTextbox fTmpTB = null;

                // FieldOverride wins over CurrentField. Each case chooses the box to write and,
                // where it can, a suggested successor for FindNextField.
                switch (((FieldOverride != eCurrentField.NoField) ? FieldOverride : CurrentField))
                {
                    case eCurrentField.Stock:
                        fTmpTB = tbStock;
                        NextField = eCurrentField.Bin;
                        break;
                    case eCurrentField.Bin:
                        fTmpTB = tbBin;
                        NextField = eCurrentField.Lot;
                        break;
                    case eCurrentField.Lot:
                        fTmpTB = tbLot;
                        NextField = eCurrentField.Serial;
                        break;
                    case eCurrentField.Serial:
                        fTmpTB = tbSerial;
                        // NextField stays on Serial while the serial box is still empty after
                        // validation. Once it holds a value, NextField moves on to Qty.
                        cChain.ValidateSerial();

                        if (string.IsNullOrEmpty(tbSerial.Text))
                        {
                            NextField = eCurrentField.Serial;
                        }
                        else
                        {
                            NextField = eCurrentField.Qty;
                        }
                        break;
                    case eCurrentField.Qty:
                        // The quantity is written straight into its box. If no other open field
                        // remains, the line is saved unless the scan carries a process flag, and
                        // the method returns.
                        tbQty.Text = strScanCode;

                        if (SetNextField())
                        {
                            fTmpTB = tbQty;
                        }
                        else
                        {
                            if (!ScanHasProcessFlag)
                            {
                                ProcessSaveAsync();
                            }
                            return;
                        }
                        break;
                    case eCurrentField.SimpleQty:
                        fTmpTB = tbStkQty;
                        NextField = eCurrentField.Qty;
                        break;
                    case eCurrentField.TareNumber:
                        break;
                    // In each dialog mode from here on, the scan becomes the dialog's value and is
                    // accepted at once, and the method returns.
                    case eCurrentField.BinInput:
                        BinInput.Text = strScanCode;
                        BinInput.Accept();
                        return;
                    case eCurrentField.LotInput:
                        LotInput.Text = strScanCode;
                        LotInput.Accept();
                        return;
                    case eCurrentField.SerialInput:
                        SerialInput.Text = strScanCode;
                        SerialInput.Accept();
                        return;
                    case eCurrentField.QtyInput:
                        Qty.Text = strScanCode;
                        Qty.Accept();
                        return;
                    case eCurrentField.FLengthInput:
                        Input.Text = strScanCode;
                        Input.Accept();
                        return;
                    case eCurrentField.FWidthInput:
                        Input.Text = strScanCode;
                        Input.Accept();
                        return;
                    case eCurrentField.FHeightInput:
                        Input.Text = strScanCode;
                        Input.Accept();
                        return;
                    case eCurrentField.LLengthInput:
                        Input.Text = strScanCode;
                        Input.Accept();
                        return;
                    case eCurrentField.LWidthInput:
                        break;
                    case eCurrentField.LHeightInput:
                        Input.Text = strScanCode;
                        Input.Accept();
                        return;
                    case eCurrentField.WeightInput:
                        Input.Text = strScanCode;
                        Input.Accept();
                        return;
                    case eCurrentField.VolumenInput:
                        Input.Text = strScanCode;
                        Input.Accept();
                        return;
                }
                
                // After an override, the search for the next field restarts at Stock.
                if (FieldOverride != eCurrentField.NoField)
                {
                    NextField = eCurrentField.Stock;
                }

                // Only plain scans reach CheckScanInterface, which may rewrite strScanCode. Exit
                // drops the target box. The refresh and update outcomes reload the grid and drop
                // it too. Continue runs the stock check, and Invalid leaves everything as is.
                if (!flagProcessedRules)
                {
                    switch (gmdlScan.CheckScanInterface(ref strScanCode))
                    {
                        case gmdlScan.eCheckScan.eCheckScanExit:
                            fTmpTB = null;
                            break;
                        case gmdlScan.eCheckScan.eCheckScanRefresh:
                        case gmdlScan.eCheckScan.eCheckScanUpdate:
                        case gmdlScan.eCheckScan.eCheckScanFullRefresh:
                            LoadData();
                            fTmpTB = null;
                            break;
                        case gmdlScan.eCheckScan.eCheckScanContinue:
                            strScanCode = CheckStockScan(fTmpTB, strScanCode, quantity);
                            break;
                        case gmdlScan.eCheckScan.eCheckScanInvalid:
                            break;
                    }
                }

                // An empty code means the scan was consumed, usually by CheckStockScan processing
                // a quantity. Nothing is written then and focus stays put.
                if (!string.IsNullOrEmpty(strScanCode))
                {
                    if ((fTmpTB != null)) fTmpTB.Text = strScanCode;

                    bool FirstField = false;

                    // FirstField is true when the box just filled is the configured first-scan
                    // field. SetNextField then restarts from that field. Example: FirstScan eBin
                    // with a bin just written makes FindNextField find tbBin filled and move on
                    // from Stock.
                    if (((CurrentField == eCurrentField.Bin) && (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eBin)))
                    {
                        FirstField = true;
                    }
                    else if ((CurrentField == eCurrentField.Lot) && (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eLot))
                    {
                        FirstField = true;
                    }
                    else if ((CurrentField == eCurrentField.Serial) && (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eSerial))
                    {
                        FirstField = true;
                    }

                    // CurrentField and focus move only when an open field was found. Otherwise the
                    // current box keeps focus.
                    if (SetNextField(FirstField))
                    {
                        CurrentField = NextField;
                        SetFocus();
                    }
                }

                ClearXStatus();
            }
        }

        /// <summary>
        /// Runs the item lookup only when there is no target box or the target is tbStock.
        /// Otherwise the scan code is returned unchanged. It returns an empty string when a
        /// quantity was processed, so the caller writes nothing. When it returns the code itself,
        /// the caller puts it into the box.
        /// </summary>
        private string CheckStockScan(myControls.myTextbox tmpTB, string ScanCode, decimal Quantity)
        {
            bool flagCheckThisStock = false;

            string strScanCode = ScanCode;

            if (tmpTB == null)
            {
                flagCheckThisStock = true;
            }
            else if (tmpTB.Name == "tbStock")
            {
                flagCheckThisStock = true;
            }

            if (flagCheckThisStock)
            {
                // Convert.ToInt32 rounds a decimal to the nearest integer, and halves go to the
                // even number. From ProcessInput the value is always 0.
                int iQuantity = Convert.ToInt32(Quantity);

                // ProcessItemScan can rewrite both the code and the quantity. FindItemLine must
                // then locate a matching item line before anything is processed.
                if (gmdlScan.ProcessItemScan(ref strScanCode, ref iQuantity))
                {
                    if (GlobalInfo.Items.FindItemLine(strScanCode, iQuantity))
                    {
                        // If Stock not Shown, ask Quantity too
                        // useful on Physical Count where there is no stock field
                        if (XStatus || iQuantity <= 0)
                        {
                            // When XStatus is set or no positive quantity came with the scan, the
                            // quantity is not processed here. The scan code is kept and
                            // IgnoreBoxFlag is raised.
                            GlobalInfo.Codes.IgnoreBoxFlag = true;

                            if (tbStock == null)
                            {
                                // Waiting is switched off around the quantity dialog, which is
                                // shown only when the screen has no stock box, and switched on
                                // again afterwards.
                                Window.Waiting(false);
                                AskQuantity(iQuantity);
                                Window.Waiting(true);
                            }
                        }
                        else
                        {
                            // Tare/pack state is checked both before and after the quantity is
                            // booked, so a pack that fills up is caught by the second check.
                            CheckTarePack();
                            ProcessQty(iQuantity, 0);
                            CheckTarePack();
                            strScanCode = string.Empty;
                        }
                    }
                }
                else if (iQuantity != -1)
                {
                    DisplayError("No Match Found");
                }

                // Assigns only the local parameter, so the caller's quantity is unchanged.
                Quantity = iQuantity;
            }

            return strScanCode;
        }

        /// <summary>
        /// Maps the configured first scan to NextField. eDefault and any unlisted value start at
        /// Stock.
        /// </summary>
        private void FirstScanField()
        {
            switch (GlobalInfo.Info.FirstScan)
            {
                case gclsInfo.eFirstScan.eSerial:
                    NextField = eCurrentField.Serial;
                    break;
                case gclsInfo.eFirstScan.eBin:
                    NextField = eCurrentField.Bin;
                    break;
                case gclsInfo.eFirstScan.eLot:
                    NextField = eCurrentField.Lot;
                    break;
                default:
                    NextField = eCurrentField.Stock;
                    break;
            }
        }

        private bool SetNextField()
        {
            return SetNextField(false);
        }

        /// <summary>
        /// Returns true when FindNextField leaves an open field in NextField. FirstField restarts
        /// the search at the first-scan field, discarding any suggested successor.
        /// </summary>
        private bool SetNextField(bool FirstField)
        {
            if (FirstField == true)
            {
                FirstScanField();
            }

            FindNextField();

            return (NextField == eCurrentField.NoField) ? false : true;
        }

        /// <summary>
        /// A box counts as open only when it exists, is enabled and is empty. A missing, disabled
        /// or filled box is skipped.
        /// </summary>
        private bool CheckField(myControls.myTextbox Field)
        {
            if (Field == null)
            {
                return false;
            }
            else if (Field.Enabled != true)
            {
                return false;
            }
            else if (!string.IsNullOrEmpty(Field.Text))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// First tests the configured first-scan field and stops there if it is open. Otherwise it
        /// walks Stock, Bin, Serial, Lot, Qty from NextField and stops at the first open box. It
        /// ends with NoField when none is open. The walk starts at whatever NextField holds, so
        /// earlier stages are never revisited. Example: eDefault, NextField Lot, lot filled, qty
        /// empty gives Qty.
        /// </summary>
        private void FindNextField()
        {
            if (NextField == eCurrentField.NoField)
            {
                FirstScanField();
            }

            bool flagFieldOpen = false;
            eCurrentField tmpNextField = NextField;

            switch (GlobalInfo.Info.FirstScan)
            {
                case gclsInfo.eFirstScan.eSerial:
                    if (NextField == eCurrentField.Serial)
                    {
                        flagFieldOpen = CheckField(tbSerial);
                        // After the first-scan field the walk resumes at Stock. In the default
                        // order Stock was the first field, so it resumes at Bin.
                        tmpNextField = eCurrentField.Stock;
                    }
                    break;
                case gclsInfo.eFirstScan.eBin:
                    if (NextField == eCurrentField.Bin)
                    {
                        flagFieldOpen = CheckField(tbBin);
                        tmpNextField = eCurrentField.Stock;
                    }
                    break;
                case gclsInfo.eFirstScan.eLot:
                    if (NextField == eCurrentField.Lot)
                    {
                        flagFieldOpen = CheckField(tbLot);
                        tmpNextField = eCurrentField.Stock;
                    }
                    break;
                default:
                    if ((NextField == eCurrentField.Stock))
                    {
                        flagFieldOpen = CheckField(tbStock);
                        tmpNextField = eCurrentField.Bin;
                    }
                    break;
            }

            if (flagFieldOpen == true)
            {
                return;
            }

            NextField = tmpNextField;

            if (NextField == eCurrentField.Stock)
            {
                // Same test as CheckField(tbStock): an existing, enabled, empty stock box.
                if (tbStock != null)
                {
                    if (tbStock.Enabled == true)
                    {
                        if (string.IsNullOrEmpty(tbStock.Text))
                        {
                            return;	// Stock as first
                        }
                    }
                }

                NextField = eCurrentField.Bin;
            }

            if (NextField == eCurrentField.Bin)
            {
                if (CheckField(tbBin))
                {
                    return;
                }

                NextField = eCurrentField.Serial;
            }

            if (NextField == eCurrentField.Serial)
            {
                if (CheckField(tbSerial))
                {
                    return;
                }

                NextField = eCurrentField.Lot;
            }

            if (NextField == eCurrentField.Lot)
            {
                if (CheckField(tbLot))
                {
                    return;
                }

                NextField = eCurrentField.Qty;
            }

            if (NextField == eCurrentField.Qty)
            {
                if (CheckField(tbQty))
                {
                    return;
                }
                else
                {
                    NextField = eCurrentField.NoField;
                }
            }
        }

        private void AskQuantity()
        {
            AskQuantity(1);
        }

        /// <summary>
        /// Opens the quantity dialog and sets CurrentField to QtyInput, so the next scan is
        /// accepted into it. iMult is the dialog multiplier. The Expected line is filled only when
        /// expected values are shown and Expected is above zero. Receiving and shipping use
        /// UseCheckQuantity for the limit; other programs use UseMaximum with Maximum 0.
        /// </summary>
        private void AskQuantity(int iMult)
        {
            DisableMenu();
            CurrentField = eCurrentField.QtyInput;

            Qty.Decimals = GlobalInfo.Items.Decimals;

            if (lclShowExpected == true && GlobalInfo.Items.Expected > 0)
            {
                Qty.lblInfo1.Text = GlobalInfo.Translation.Translate(R.gcExpected) + " : ";
                Qty.txtInfo1.Text = GlobalInfo.Items.ExpectedString() + GlobalInfo.Items.DisplayUOM();
            }
            else
            {
                Qty.lblInfo1.Text = string.Empty;
                Qty.txtInfo1.Text = string.Empty;
            }

            Qty.Multiplier = iMult;

            Qty.Maximum = 0;
            if ((GlobalInfo.gblProgram == gclsInfo.eProgram.eReceiving) ||
                (GlobalInfo.gblProgram == gclsInfo.eProgram.eShipping))
            {
                Qty.MaxType = gcntlNumbers.eMaxType.UseCheckQuantity;
            }
            else
            {
                Qty.MaxType = gcntlNumbers.eMaxType.UseMaximum;
            }

            Qty.txtStockCode.Text = GlobalInfo.Items.StockCode;

            Qty.txtInfo2.Text = GlobalInfo.Items.Counted.ToString() + GlobalInfo.Items.DisplayUOM();
            Qty.Suffix = GlobalInfo.Items.DisplayUOM();

            // With DefaultQty on, the dialog opens with the remaining quantity. Example: Expected
            // 10 and Counted 4 give 6. The difference is passed unclamped.
            if (GlobalInfo.Options.DefaultQty == clsOptions.eYesNo.Yes)
            {
                Qty.Show(GlobalInfo.Items.Expected - GlobalInfo.Items.Counted);
            }
            else
            {
                Qty.Show();
            }
        }

        /// <summary>
        /// Handles a tap on the current grid line and returns false on every path. AllowTap starts
        /// at 0 and is decided once: 2 when no TAP password exists, 1 when one does. While it is 1,
        /// each tap prompts for the password, and a correct entry raises it to 2 for later taps.
        /// Below 2 the tap does nothing.
        /// </summary>
        private bool ProcessTap(gclsInfo.eTapOptions Type)
        {
            if (cntlActive || Type == gclsInfo.eTapOptions.Ignore)
            {
                return false;
            }

            GlobalInfo.StockLookup.Lookup(GlobalInfo.Items.StockCode);

            // With license plates in use, a stock code that requires one cannot be tapped.
            if (bLPInUse && GlobalInfo.StockLookup.LPRequired == gclsStockCodes.eYesNo.Yes)
            {
                DisplayError("Stock code is license plated!");
                return false;
            }

            if (AllowTap == 0)
            {
                if (GlobalInfo.Info.PasswordExists("TAP"))
                {
                    AllowTap = 1;
                }
                else
                {
                    AllowTap = 2;
                }
            }

            if ((AllowTap == 1) && (GlobalInfo.Info.CheckPassword("TAP", "Enable screen selection")))
            {
                AllowTap = 2;
            }

            if (AllowTap < 2)
            {
                return false;
            }

            ChangeQty = false;

            switch (Type)
            {
                case gclsInfo.eTapOptions.Qty:
                    if (XStatus)
                    {
                        AskQuantity();
                    }
                    else
                    {
                        // Without XStatus a quantity tap books one unit straight away, with the
                        // simple counter reset to 0 first.
                        dSimpleQty = 0;
                        ProcessQty(1, dSimpleQty);
                    }
                    break;
                case gclsInfo.eTapOptions.Change:
                    AskQuantity();
                    break;
                case gclsInfo.eTapOptions.Description:
                    StockCodeQuery();
                    break;
                // Copies the tapped item's stock code into the stock box, then moves focus on as a
                // scan would. Nothing happens when the screen has no stock box.
                case gclsInfo.eTapOptions.Select:
                    if (tbStock != null)
                    {
                        CurrentField = eCurrentField.Stock;
                        SetFocus();
                        tbStock.Text = GlobalInfo.Items.StockCode;
                        if (SetNextField())
                        {
                            CurrentField = NextField;
                            SetFocus();
                        }
                    }
                    break;
                case gclsInfo.eTapOptions.Script:
                    TapScript(Type);
                    break;
            }

            return false;
        }

        private void LoadData()
        {
            LoadData(eCurrentField.FirstField);
        }

        /// <summary>
        /// The parameter hides the NextField member and only sets CurrentField after the reload.
        /// Column widths are saved before the grid is rebound and restored after it. Waiting is
        /// always switched off in the finally block, even when a step fails.
        /// </summary>
        private void LoadData(eCurrentField NextField)
        {
            Window.Waiting(true);

            try
            {
                if (((dgItems.TableStyles != null) && (dgItems.TableStyles.Count > 0)))
                {
                    Window.SaveColumnWidths(dgItems.TableStyles[0], Name + GlobalInfo.gblSystem);
                }

                DataTable dtView = null;

                try
                {
                    dtView = GlobalInfo.Items.ItemView(lclShowExpected, lclShowCompleted, bHistoryView, bQuantityRemaining);

                    // A kit view with fewer than two rows is reset once to the parent level and
                    // loaded again. Example: a child view with one row is replaced by the parent's
                    // rows.
                    if (dtView.Rows.Count < 2 && GlobalInfo.Items.ParentView > 0)
                    {
                        GlobalInfo.Items.ResetKit();
                        dtView = GlobalInfo.Items.ItemView(lclShowExpected, lclShowCompleted, bHistoryView, bQuantityRemaining);
                    }

                    iRows = dtView.Rows.Count;

                    dgItems.DataSource = dtView;
                }
                catch (Exception ex)
                {
                    gmdlUtility.WriteDebug("gfrmItems.LoadData", ex.Message);
                    Window.mBoxError(ex.Message, "Error Loading Data");
                }

                // A table style is built and added only when none for the current view is present,
                // so repeated loads reuse it.
                if (((dgItems.TableStyles != null) && (dgItems.TableStyles.Contains(GlobalInfo.Items.View) == false)))
                {
                    dgItems.Font = cChain.SizedFont(dgItems);

                    dgItems.RowHeadersVisible = false;

                    dgItems.SelectionBackColor = Color.Cyan;
                    dgItems.SelectionForeColor = dgItems.ForeColor;

                    Font fTmp = new Font(dgItems.Font.Name, dgItems.Font.Size, FontStyle.Bold);

                    DataGridTableStyle cTblStyle = GlobalInfo.Items.ItemsStyle(fTmp, dgItems);
                    dgItems.TableStyles.Add(cTblStyle);

                    GlobalInfo.Items.SetColumnWidths(dgItems.TableStyles[0], dgItems.Width);
                }

                RefreshHeader();
                CurrentField = NextField;

                cChain.ForceFirstFocus();

                Window.RestoreColumnWidths(dgItems.TableStyles[0], (this.Name + GlobalInfo.gblSystem));
                Window.RestoreColumnSort(dgItems, (this.Name + GlobalInfo.gblSystem), true);
            }
            finally
            {
                Window.Waiting(false);
            }

            // Outside wide mode, with comments set to Automatic, the comments view opens once per
            // item ID. lastItemId stops it reopening on every reload of the same item.
            if ((!WideMode && OrderComments == DisplayComments.Automatic && lastItemId != GlobalInfo.Items.ID))
            {
                lastItemId = GlobalInfo.Items.ID;
                this.MenuViewComments_Click(null, null);
            }
        }

        private void FunctionKey(Keys Key)
        {
            CheckFunctionKey(Key);
        }

        /// <summary>
        /// F3 jumps to the first row, F4 moves down one visible page, and F5 jumps to the last row.
        /// F4 example: current 5, 8 visible and 10 rows give 13, clamped to 9. With no rows, F4 and
        /// F5 give -1, so nothing moves and the method returns false.
        /// </summary>
        private bool CheckFunctionKey(Keys Key)
        {
            int intRow = -1;

            switch (Key)
            {
                case Keys.F3:
                    intRow = 0;
                    break;
                case Keys.F4:
                    intRow = dgItems.CurrentRowIndex + dgItems.VisibleRowCount;
                    if (intRow >= iRows)
                    {
                        intRow = (iRows - 1);
                    }
                    break;
                case Keys.F5:
                    intRow = (iRows - 1);
                    break;
            }

            if (intRow != -1)
            {
                dgItems.CurrentRowIndex = intRow;
                return true;
            }

            return false;
        }

        /// <summary>
        /// sAuto decides the mode: "Allowed" runs at once and "Confirm" first asks a Yes/No
        /// question with No as the default button. AutoProcessShipment is passed as the question's
        /// callback. Any other value only shows a refusal.
        /// </summary>
        private void AutoSelected()
        {
            gmdlUtility.WriteDebug("gfrmItems.AutoSelected", "Start");

            switch (sAuto)
            {
                case "Allowed":
                    AutoProcessShipment();
                    break;
                case "Confirm":
                    System.Windows.Forms.MessageBoxAsync.Show("Auto process shipment?", "Please Confirm", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2, AutoProcessShipment);
                    break;
                default:
                    Window.mBox("Auto processing not allowed");
                    break;
            }
        }

        /// <summary>
        /// Books the expected quantity for each matching line until EOF, with LookUpCounted(true)
        /// setting the start, then ends the pack with no follow-up action.
        /// </summary>
        private void AutoProcessShipment()
        {
            gmdlUtility.WriteDebug("gfrmItems.AutoProcessShipment", "Start");

            GlobalInfo.Items.LookUpCounted(true);
            while (GlobalInfo.Items.EOF() == false)
            {
                ProcessQty(GlobalInfo.Items.Expected, 0);
                GlobalInfo.Items.NextMatch();
            }

            EndPackAsync(null);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            gmdlUtility.WriteDebug("gfrmItems.btnClose_Click", "Start");
            Close_Selected();
        }

        /// <summary>
        /// Yes closes the screen with the document completed (CloseConfirmed saves and posts it),
        /// No closes it with the document left in process, and Cancel runs Canceled.
        /// </summary>
        private void CheckCloseAsync(Action Canceled, Action Closed)
        {

            // bCompleteOnClose is set before Closed runs, so the close path can read whether the
            // document is to be completed.
            Action blockOnYes = () =>
            {
                bCompleteOnClose = true;
                Closed.Invoke();
            };

            Action blockOnCancel = () =>
            {
                Canceled.Invoke();
            };

            Action blockOnNo = () =>
            {
                bCompleteOnClose = false;
                Closed.Invoke();
            };

            mdlPost.CheckCompleteAsync(blockOnYes, blockOnNo, blockOnCancel);
        }

        /// <summary>
        /// Ignored while a control is active, and refused when the special detail check fails. The
        /// form is disabled before the asynchronous dialogs open. Every cancel path re-enables it,
        /// and CloseConfirmed runs only after both the completion and the close-options dialogs go
        /// ahead.
        /// </summary>
        private void Close_Selected()
        {
            gmdlUtility.WriteDebug("gfrmItems.Close_Selected", "Start");

            if (cntlActive == true) return;

            if (!GlobalInfo.Details.SpecialCheck())
            {
                Window.mBoxError("Special data detail check failed. Please contact support");
                return;
            }

            DisableForm();

            CheckCloseAsync(() =>
            {
                EnableFormAction();
            },
            () =>
            {
                CheckCloseOptionsAsync(() =>
                {
                    CloseConfirmed();
                },
                () =>
                {
                    EnableFormAction();
                });
            });
        }

        /// <summary>
        /// Returns at once when this form is already current, so repeated activations do not
        /// reload. The first activation runs SetupForm and records the program. Later ones put the
        /// global program back to this form's own.
        /// </summary>
        private void frm_Activated(object sender, EventArgs e)
        {
            GlobalInfo.gblMessage.Msg = msg;
            Window.Waiting(false);

            if (gmdlMain.CurrentForm == Name)
            {
                return;
            }

            if (lclProgram == gclsInfo.eProgram.eNotAssigned)
            {
                SetupForm();
                lclProgram = GlobalInfo.gblProgram;
            }
            else if (lclProgram != GlobalInfo.gblProgram)
            {
                GlobalInfo.gblProgram = lclProgram;
            }

            // On a fresh start, other picks are updated with RefreshRequired off before this form
            // loads its data.
            if (GlobalInfo.gblFormStart)
            {
                gmdlMain.PickUpdate update = new gmdlMain.PickUpdate();
                update.RefreshRequired = false;
                gmdlMain.UpdateOtherPicks(ref update);
            }

            LoadData();

            gmdlMain.CurrentForm = Name;
            gmdlMain.ReturnForm = this;

            // A fresh start clears inputs and puts focus on the first field, then clears the start
            // flag. Any other activation restores the focus saved on deactivation.
            if (GlobalInfo.gblFormStart)
            {
                GlobalInfo.gblFormStart = false;

                ClearInputs();
                if (cChain != null)
                {
                    cChain.FirstFocus();
                    cChain.ForceFocus();
                }
            }
            else
            {
                ResetFocus();
            }
        }

        /// <summary>
        /// Shown again, the screen does not load again and under Mono gets no Activated, so it is
        /// activated here, as Load activates its first showing.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // The check against CurrentForm skips activation when this form is already marked
            // current, so activation is not run twice.
            if (Visible && frmLoaded && gmdlMain.CurrentForm != Name)
            {
                OnActivated(e);
            }
        }

        private void frm_Deactivate(object sender, EventArgs e)
        {
            SaveFocus();
        }

        /// <summary>
        /// Only the stock, bin and quantity boxes are remembered. When none has focus, FocusedField
        /// stays null and ResetFocus falls back to the stock box.
        /// </summary>
        public void SaveFocus()
        {
            FocusedField = null;

            if ((tbStock != null))
            {
                if (tbStock.Focused)
                {
                    FocusedField = tbStock;
                }
            }

            if ((tbBin != null))
            {
                if (tbBin.Focused)
                {
                    FocusedField = tbBin;
                }
            }

            if ((tbQty != null))
            {
                if (tbQty.Focused)
                {
                    FocusedField = tbQty;
                }
            }

            if ((FocusedField == null))
            {
                gmdlUtility.WriteDebug("gfrmItems.SaveFocus", "No focus saved");
            }
            else
            {
                gmdlUtility.WriteDebug("gfrmItems.SaveFocus", "Focus saved : " + FocusedField.Name);
            }
        }

        private void ResetFocus()
        {
            if ((FocusedField != null))
            {
                cChain.ForceFocus(FocusedField);

                gmdlUtility.WriteDebug("gfrmItems.ResetFocus", "Focus set to : " + FocusedField.Name);
            }
            else
            {
                if ((tbStock != null))
                {
                    cChain.ForceFocus(tbStock);
                }

                gmdlUtility.WriteDebug("gfrmItems.ResetFocus", "Focus set to tbStock");
            }
        }
    }
}
