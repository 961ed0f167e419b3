/*
 * Validates and saves one item line on the items screen, and also handles the screen's scan entry,
 * pack and pallet input boxes, grid highlighting, count verification and error feedback. The save
 * is a chain of callbacks: ActualProcessSaveAsync checks the stock code and quantities, then hands
 * on in turn to CheckQuantityDuringSaveAsync, CheckTarePack, CheckBinDuringSaveAsync,
 * CheckLotDuringSave and CheckSerialsDuringSaveAsync, and the last success action calls
 * SaveRecord. The steps share a message string by reference, and the caller shows it with
 * DisplayError when a step fails. Nearly every decision reads the shared GlobalInfo state, and
 * several steps call GlobalInfo.Items.LookUp before reading item properties, so the order of calls
 * matters.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Windows.Forms;
using SelbeNo.myControls;

namespace SelbeNo
{
    public partial class gfrmItems : FormBase, IWideMode
    {
        /// <summary>
        /// Reports its outcome through isFalse after a failed check, or through isTrue from
        /// SaveRecord's callback once the record is written. Later steps can wait on prompts or
        /// asynchronous bin checks, so the method may return before either action has run. Callers
        /// must wait for the actions instead of treating the return as completion.
        /// </summary>
        private void ActualProcessSaveAsync(Action isTrue, Action isFalse)
        {
            #region Setup

            // tmpMsg is passed by reference through the quantity, bin, lot, serial and save steps,
            // so each step's failure text reaches the DisplayError call that follows it.
            String tmpMsg = string.Empty;

            // Read before the lot handling and read again after a successful CheckLot, because
            // that call may change tbStock.
            String tmpCode = this.tbStock.Text.TrimX();

            String tmpSQty;

            Decimal
                tmpQty = 0,
                tmpQtyPer = 0;

            Decimal
                tmpStkQty = 0,
                tmpStkQtyPer = 0,
                tmpCartons = 1;

            #endregion Setup

            #region Check Stock Code

            // Check to see if we are dealing with an LP for Receiving!
            if (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eLot &&
                String.IsNullOrEmpty(tmpCode) && !String.IsNullOrEmpty(tbLot.Text))
            {
                // When the first scan is a lot and only a lot was entered, the chain validates the
                // lot before any stock lookup. A failed lot ends the save here without a
                // DisplayError call in this method.
                if (!this.cChain.CheckLot(tbLot.Text))
                {
                    isFalse();
                    return;
                }

                tmpCode = this.tbStock.Text.TrimX();
            }

            String item;
            string code;

            // On failure, LookupStockInItems returns its error text in item. On success, code may
            // hold a replacement stock code, which is written back to tbStock. tmpCode keeps the
            // value that was looked up, and the later checks and SaveRecord use that value.
            if (!this.LookupStockInItems(tmpCode, out item, out code))
            {
                this.DisplayError(item);
                this.tbStock.Focus();
                isFalse();
                return;
            }
            if (!string.IsNullOrEmpty(code))
                this.tbStock.Text = code;

            // If the Stock Code is LP'ed they cannot use SmartEntity to issue their stock...
            if (this.bLPInUse && GlobalInfo.StockLookup.LPRequired == gclsStockCodes.eYesNo.Yes)
                if (!(GlobalInfo.gblProgram == gclsInfo.eProgram.eReceiving))
                {
                    // Only the receiving program may save a line for a licence-plated stock code
                    // when the stock lookup marks plates as required. Every other program stops
                    // here.
                    this.DisplayError("Stock code is license plated!");
                    isFalse();
                    return;
                }

            #endregion Stock Code

            #region Check Quantity

            tmpCartons = 1;

            // tmpSQty is reused, first for the stocking quantity and then for the quantity, so it
            // starts empty here.
            tmpSQty = String.Empty;

            // The stocking quantity field may be absent on this screen. In that case tmpStkQty
            // stays 0 and is passed to SaveRecord as 0.
            if (null != this.tbStkQty)
            {
                tmpSQty = this.tbStkQty.Text.TrimX();
                // The tests run in this order, so an empty entry reaches the 'required' branch
                // only if TryParseInt32 accepts it. An entry longer than 12 characters is refused
                // even when it parses.
                if ((!GlobalInfo.TryParseInt32(tmpSQty)))
                {
                    tmpMsg = "Stocking quantity invalid";
                }
                else if (tmpSQty.Length == 0)
                {
                    tmpMsg = "Stocking quantity required";
                }
                else if (tmpSQty.Length > 12)
                {
                    tmpMsg = "Stocking quantity invalid";
                }

                if (!string.IsNullOrEmpty(tmpMsg))
                {
                    DisplayError(tmpMsg);
                    this.tbStkQty.Focus();
                    isFalse();
                    return;
                }

                tmpStkQty = Convert.ToDecimal(tmpSQty);
            }

            // A blank quantity becomes "0" so that it passes the decimal parse. The zero-quantity
            // rules in CheckQuantityDuringSaveAsync then judge it, instead of it being rejected as
            // invalid.
            tmpSQty = this.tbQty.Text.TrimX();
            if (tmpSQty.Length == 0)
            {
                tmpSQty = "0";
            }

            // GlobalInfo.TryParseDecimal serves only as a yes/no test; the value itself comes from
            // the Convert.ToDecimal call that follows. The failure message quotes the trimmed
            // text, for example Quantity '1,2x' Invalid.
            if ((!GlobalInfo.TryParseDecimal(tmpSQty)))
            {
                tmpMsg = "Quantity '" + tmpSQty + "' Invalid";
                this.DisplayError(tmpMsg);
                isFalse();
                return;
            }

            tmpQty = Convert.ToDecimal(tmpSQty);
            // The rest of the save runs inside this success action, which may fire later from a
            // prompt. The lambdas capture the locals tmpMsg and tmpQty, so they see the values
            // current when they run, including any set through the ref parameters.
            CheckQuantityDuringSaveAsync(ref tmpMsg, ref tmpQty, () =>
                                                                     {
                    #endregion Quantity

                    #region Check Tare/Pack

                    // EndPackAsync is started with an empty callback, so the bin check below goes
                    // ahead without waiting for the pack to end.
                    this.CheckTarePack();

                    #endregion Tare/Pack

                    #region Check Bin

                string Bin = string.Empty;
                // CheckBinDuringSaveAsync clears Bin and tmpMsg first and then fills Bin from
                // tbBin or the default bin. The lot check, serial check and SaveRecord all use the
                // resulting value.
                this.CheckBinDuringSaveAsync(ref Bin, ref tmpMsg, tmpCode, () =>
                {
                    #region Lot

                    string lot = string.Empty;
                    // The lot check is synchronous. On failure the message is shown and focus
                    // returns to the lot box, unless licence plates are in use.
                    if (!this.CheckLotDuringSave(ref lot, ref tmpMsg, tmpCode, Bin))
                    {
                        this.DisplayError(tmpMsg);
                        if (!this.bLPInUse)
                            this.tbLot.Focus();

                        isFalse();
                        return;
                    }

                    #endregion

                    #region Serial

                    string serial = string.Empty;
                    // The serial check takes two continuations. The first saves the record. The
                    // second shows the serial error and, when no serial was typed, clears all
                    // inputs before reporting failure.
                    this.CheckSerialsDuringSaveAsync(ref serial, ref tmpMsg, tmpCode, Bin, lot, () =>
                                                     {
                                                         #region Record

                                                         // The stocking quantity is multiplied by tmpCartons,
                                                         // which is fixed at 1 here, so the value passed is
                                                         // the stocking quantity as typed. Both per-unit
                                                         // values stay 0 because nothing in this method
                                                         // assigns them.
                                                         // SaveRecord reports the saved line through the callback below, so the
                                                         // pallet check runs after the record is written.
                                                         int ret = this.SaveRecord(tmpCode, Bin, lot, tmpQty,
                                                                                   tmpCartons * tmpStkQty, tmpQtyPer,
                                                                                   tmpStkQtyPer, ref tmpMsg, () =>
                                                         {
                                                         #region Clear
                                                         // On a pick order, the current pallet item is marked
                                                         // loaded once the total loaded reaches its quantity.
                                                         // Both sides are rounded to 4 places first. For
                                                         // example, quantity 10.00004 against 10 loaded
                                                         // rounds to 10.0000 <= 10.0000 and counts as loaded,
                                                         // whereas the raw comparison would not.
                                                         if (this.sPickOrder != string.Empty)
                                                         {
                                                             if (this.currentPalletItem != null)
                                                             {
                                                                 if (Math.Round(this.currentPalletItem.Quantity, 4) <=
                                                                     Math.Round(this.sTotalLoaded, 4))
                                                                 {
                                                                     this.currentPalletItem.Loaded = true;
                                                                 }
                                                             }
                                                         }
                                                         // This is the only place the outer isTrue runs,
                                                         // after the record is saved and the pallet state
                                                         // updated.
                                                         isTrue();
                                                         #endregion
                                                         }, isFalse);

                                                         #endregion

                                                         #region Ret Code

                                                         // A negative return from SaveRecord counts as a
                                                         // failed save, with the reason left in tmpMsg.
                                                         if (ret < 0)
                                                         {
                                                             this.DisplayError(tmpMsg);
                                                             isFalse();
                                                             return;
                                                         }

                                                         #endregion

                                                     }
                        ,
                        () =>                                           // Check Serial
                        {
                            this.DisplayError(tmpMsg);
                            if (this.tbSerial.Text.Trim().Length == 0)
                            {
                                ClearInputs();
                            }
                            isFalse();
                        });

                    #endregion
                }, isFalse); // Check Bin

                #endregion

                                                                     }, isFalse); // Check Quantity - Zero
        }

        /// <summary>
        /// A non-zero quantity passes at once. A zero quantity follows sZeroAllowed: "Yes" accepts
        /// it, "Button" accepts it only when the quantity box's zero option was selected, and
        /// "Verify" hands both actions to an asynchronous Yes/No prompt that defaults to its second
        /// button. Any other value refuses it with "Quantity required" left in tmpMsg. The caller
        /// passes its own isFalse here, so a refusal is reported without DisplayError.
        /// </summary>
        private void CheckQuantityDuringSaveAsync(ref String tmpMsg, ref decimal tmpQty
            ,Action isTrue, Action isFalse)
        {
            if (tmpQty == 0)
            {
                tmpMsg = "Quantity required";
                if (this.sZeroAllowed == "Yes")
                {
                    tmpMsg = string.Empty;
                    isTrue();
                    return;
                }
                else if (this.sZeroAllowed == "Button")
                {
                    if (this.tbQty.ZeroSelected)
                    {
                        tmpMsg = string.Empty;
                        isTrue();
                        return;
                    }
                }
                else if (this.sZeroAllowed == "Verify")
                {
                    MessageBoxAsync.Show("Verify zero quantity?", "Stock Take",
                                         MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, isTrue, null, isFalse);
                    return;
                }
                isFalse();
                return;
            }
            isTrue();
        }

        /// <summary>
        /// Ends the current pack only when both the form's pack/tare check flag and the codes' pack
        /// box flag are set. Nothing waits for the end to finish, because its callback is empty.
        /// </summary>
        private void CheckTarePack()
        {
            if (this.bCheckPackTare)
                if (GlobalInfo.Codes.BoxFlagPack)
                    EndPackAsync(() => { });
        }

        private void CheckBinDuringSaveAsync(ref string Bin, ref String Msg, String StockCode,
                                            Action isTrue, Action isFalse)
        {
            // Msg and Bin are reset first, so nothing from an earlier step carries over.
            Msg = String.Empty;
            Bin = String.Empty;

            if (null != this.tbBin)
            {
                Bin = this.tbBin.Text.TrimX();
            }

            // Items that do not use bins pass at once. Bin still carries the bin box text on to
            // the lot and serial checks and to SaveRecord.
            if (GlobalInfo.Items.Bins != gclsInfo.eYesNo.Yes)
            {
                isTrue();
                return;
            }

            // The BinCapture option decides how the bin is checked. AskOnce, DoNotAsk and any
            // value not listed fall through to success with the typed bin.
            switch (GlobalInfo.Options.BinCapture)
            {
                case clsOptions.eCapture.Ask:
                    // Ask and Track return right after handing off, so success or failure arrives
                    // later through CheckBinAsync's callbacks. Bin keeps the text read above.
                    gmdlChecks.CheckBinAsync(this.tbBin, GlobalInfo.Items.Warehouse, () => isTrue(), () => isFalse());
                    return;
                case clsOptions.eCapture.UseDefault:
                    // UseDefault discards the typed bin and saves against the configured default
                    // bin.
                    Bin = GlobalInfo.Options.Bin;
                    isTrue();
                    return;
                case clsOptions.eCapture.AskOnce:
                case clsOptions.eCapture.DoNotAsk:
                    break;

                case clsOptions.eCapture.Verify:
                    // Verify requires the stock code and bin pair to exist in the items. Otherwise
                    // "Stock Code/Bin not found" is set and failure is reported.
                    if (!GlobalInfo.Items.LookUp(StockCode, Bin))
                    {
                        Msg = "Stock Code/Bin not found";
                        isFalse();
                        return;
                    }
                    isTrue();
                    return;

                case clsOptions.eCapture.Track:                   
                    gmdlChecks.CheckBinAsync(this.tbBin, GlobalInfo.Items.Warehouse, () => isTrue(), () => isFalse());
                    return;
            }

            isTrue();
        }

        /// <summary>
        /// Lot is always filled from tbLot when that box exists, but no check applies unless both
        /// the items and the looked-up stock code use lots. In that case the lot must be present
        /// and no longer than LotKey. When duplicate checking is on, it must not already be in the
        /// details. Under Validate capture, it must exist for this stock code and bin. The first
        /// failing rule sets Msg and returns false.
        /// </summary>
        private Boolean CheckLotDuringSave(ref String Lot, ref String Msg, String StockCode,
                                            String Bin)
        {

            Msg = String.Empty;
            Lot = String.Empty;

            if (null != this.tbLot)
            {
                Lot = this.tbLot.Text.TrimX();
            }

            if (GlobalInfo.Items.Lots != gclsInfo.eYesNo.Yes)
            {
                return true;
            }

            if (GlobalInfo.StockLookup.Lots == gclsStockCodes.eLots.None)
            {
                return true;
            }

            // Lot is required...
            if (String.IsNullOrEmpty(Lot))
            {
                Msg = "Lot Required";
                return false;
            }

            // The lot length is bounded by the length of the configured LotKey. For example, with
            // a 10-character LotKey an 11-character lot is refused.
            if (Lot.Length > GlobalInfo.Info.LotKey.Length)
            {
                Msg = "Invalid Lot Number";
                return false;
            }
            //Could have multiple serial or lots to the same line...
            if (this.bCheckDupLots && GlobalInfo.Details.LotExists(Lot))
            {
                Msg = "Lot already selected";
                return false;
            }

            if (GlobalInfo.Options.LotCapture == clsOptions.eLots.Validate &&
                !GlobalInfo.Items.LookUp(StockCode, Bin, Lot))
            {
                Msg = "Stock Code/Bin/Lot not found";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Callback form of the serial check used by the save. It fills Serial from tbSerial, sets
        /// Msg on failure, and continues through isTrue or isFalse.
        /// </summary>
        private void CheckSerialsDuringSaveAsync(ref String Serial, ref String Msg,
                                      String StockCode, String Bin, String Lot, 
            Action isTrue, Action isFalse)
        {
            Msg = String.Empty;
            Serial = String.Empty;

            if (null != this.tbSerial)
            {
                Serial = this.tbSerial.Text.Trim();
            }

            // Serial checks are skipped when the item has no serial type, except under Accept
            // capture. Accept keeps the duplicate and validation steps even for items without
            // serials.
            if (GlobalInfo.Items.Serials == clsItem.eSerialType.None && GlobalInfo.Options.SerialCapture != clsOptions.eSerials.Accept)
            {
                isTrue();
                return;
            }

            //Ask
            if (GlobalInfo.Options.SerialCapture == clsOptions.eSerials.Yes ||
                GlobalInfo.Options.SerialCapture == clsOptions.eSerials.Validate)
            {
                // Under Yes or Validate capture, an empty serial fails with "Serial Required".
                if (Serial.Length == 0)
                {
                    Msg = "Serial Required";
                    isFalse();
                    return;
                }
                if (Serial.Length > 20)
                {
                    Msg = "Invalid Serial Number";
                    
                }
            }

            if (this.bCheckDupSerials)
            {
                // With SameSerials set, the item is looked up again by stock code, bin and lot
                // before the duplicate test.
                if (GlobalInfo.Info.SameSerials)
                {
                    // Need the original item's details...
                    GlobalInfo.Items.LookUp(StockCode, Bin, Lot);
                }
                // An empty serial can still match here. That case reports "Serial Required" rather
                // than a duplicate.
                if (GlobalInfo.Details.SerialExists(Serial))
                {
                    if (Serial.Length == 0)
                    {
                        Msg = "Serial Required";
                    }
                    else
                    {
                        Msg = "Serial already selected";
                    }
                    isFalse();
                    return;
                }
            }

            if (GlobalInfo.Options.SerialCapture == clsOptions.eSerials.Validate)
            {
                // Under Validate capture, the stored "Serial" option for this serial must give an
                // order line of 1 or more. A result below 1 fails with "Serial not allocated to
                // order".
                int line = GlobalInfo.Options.ReadInteger("Serial", Serial);
                if (line < 1)
                {
                    Msg = "Serial not allocated to order";
                    isFalse();
                    return;
                }
            }
            isTrue();
        }

        /// <summary>
        /// Boolean form of CheckSerialsDuringSaveAsync with the same settings. Unlike the callback
        /// form, it runs the duplicate test only for a non-empty serial, so a duplicate here always
        /// reports "Serial already selected".
        /// </summary>
        private Boolean CheckSerialDuringSave(ref String Serial, ref String Msg,
                                      String StockCode, String Bin, String Lot)
        {

            Msg = String.Empty;
            Serial = String.Empty;

            if (null != this.tbSerial)
            {
                Serial = this.tbSerial.Text.Trim();
            }

            if (GlobalInfo.Items.Serials == clsItem.eSerialType.None &&
                GlobalInfo.Options.SerialCapture != clsOptions.eSerials.Accept)
            {
                return true;
            }

            //Ask
            if (GlobalInfo.Options.SerialCapture == clsOptions.eSerials.Yes ||
                GlobalInfo.Options.SerialCapture == clsOptions.eSerials.Validate)
            {
                if (Serial.Length == 0)
                {
                    Msg = "Serial Required";
                }
                else
                {
                    if (Serial.Length > 20)
                    {
                        Msg = "Invalid Serial Number";
                    }
                }
            }

            if (this.bCheckDupSerials)
            {
                if (Serial.Length > 0)
                {
                    if (GlobalInfo.Info.SameSerials)
                    {
                        // Need the original item's details...
                        GlobalInfo.Items.LookUp(StockCode, Bin, Lot);
                    }
                    if (GlobalInfo.Details.SerialExists(Serial))
                    {
                        Msg = "Serial already selected";
                        return false;
                    }
                }
            }

            if (GlobalInfo.Options.SerialCapture == clsOptions.eSerials.Validate)
            {
                int line = GlobalInfo.Options.ReadInteger("Serial", Serial);
                if (line < 1)
                {
                    Msg = "Serial not allocated to order";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A new item is allowed outright when the item settings allow new items and the direction
        /// is not put-away/count. Otherwise, only stock take or cycle counting with Track bin
        /// capture may add one, and only if the stock code is found. For example, a stock take in
        /// put-away direction with AllowNew set still has to pass the Track and lookup tests.
        /// </summary>
        private Boolean AllowNewItem(String StockCode)
        {
            if (GlobalInfo.Items.AllowNew)
            {
                if (GlobalInfo.gblDirection != GlobalInfo.Direction.PutAwayOrCount)
                {
                    return true;
                }
            }

            if (GlobalInfo.gblProgram != gclsInfo.eProgram.eStockTake &&
                GlobalInfo.gblProgram != gclsInfo.eProgram.eCycleCounting)
            {
                return false;
            }

            if (GlobalInfo.Options.BinCapture != clsOptions.eCapture.Track)
            {
                return false;
            }

            return GlobalInfo.Items.LookUp(StockCode);
        }

        /// <summary>
        /// Enter, as either a carriage return or a line feed, is swallowed so the box gets no
        /// newline. A non-empty entry is queued trimmed and scan processing is started, while an
        /// empty entry only keeps focus. Every other key passes through.
        /// </summary>
        private void txtInput_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' || e.KeyChar == '\n')
            {
                e.Handled = true;

                if (this.txtInput.TextLength == 0)
                {
                    this.txtInput.Focus();
                    return;
                }
                GlobalInfo.gblScans.AddToQueue(this.txtInput.Text.Trim());
                InvokeProcessScans();
            }
            else
            {
                e.Handled = false;
            }
        }

        private void btnPut_Click(object sender, EventArgs e)
        {
            // AllowNewItem reads gblDirection, so the switch affects later new-item checks. The
            // header is refreshed to show the direction.
            GlobalInfo.gblDirection = GlobalInfo.Direction.PutAwayOrCount;
            this.RefreshHeader();
        }

        private void btnPull_Click(object sender, EventArgs e)
        {
            // Pulling direction lets AllowNewItem accept new items whenever the item settings
            // allow them.
            GlobalInfo.gblDirection = GlobalInfo.Direction.Pulling;
            this.RefreshHeader();
        }

        private void cMenuScanEntry_Click(object sender, EventArgs e)
        {
            // The menu stays disabled while the scan box is open; Input_Accepted and
            // Input_Cancelled both re-enable it.
            this.DisableMenu();
            this.Input.Show("Enter Scan:");
        }
        /// <summary>
        /// Marks the pack closed and refreshes the header. Input_Accepted queues it with
        /// BeginInvoke after dimensions are entered, so it runs after that handler returns.
        /// </summary>
        private void PackStatusClosed()
        {
            GlobalInfo.Options.PackStatus = clsOptions.eStatus.eStatusClosed;
            this.RefreshHeader();
        }

        /// <summary>
        /// Handles whatever the shared input box returns, switching on the field it was opened for.
        /// Pack and pallet answers are saved against the current pack or tare number. The handler
        /// then offers the next box in the order tracking, mark, code, dimensions, and returns
        /// early whenever ShowInputBox or ShowInputBoxIfNotExists returns true. When no box is
        /// opened, the pack is closed or CloseTare runs. Any other field is treated as a scan.
        /// </summary>
        private void Input_Accepted(clsInputBox Input,ref bool cancel)
        {
            EnableMenu();
            // The same test against eFieldLastInput is used at the end to move on to the next
            // field.
            if (this.CurrentField < eCurrentField.eFieldLastInput)
                this.ResetFocus();

            // An empty answer ends the handler here. Nothing is saved and the field does not
            // advance.
            if (string.IsNullOrEmpty(Input.ToString()))
                return;

            switch ((eCurrentField) Input.Field)
            {
                case eCurrentField.Dimensions:
                    // FieldOverride is cleared so the normal field order resumes. Closing the pack
                    // is deferred through BeginInvoke.
                    this.FieldOverride = eCurrentField.NoField;
                    GlobalInfo.Options.SetDimensions(Input.ToString());
                    CallPackStatusClosed a = PackStatusClosed;
                    BeginInvoke(a);
                    break;

                case eCurrentField.PackTracking:
                    GlobalInfo.Options.SaveOption("PackTracking", GlobalInfo.Options.CurrentPack.ToString(),
                                                  Input.ToString());

                    if (ShowInputBoxIfNotExists("Pack Mark", eCurrentField.PackMark, sPackMark, CLOSE, "PackMark",
                                                GlobalInfo.Options.CurrentPack.ToString()))
                        return;

                    if (ShowInputBox("Pack Code", eCurrentField.PackCode, sPackCode, CLOSE))
                        return;

                    if (ShowInputBox("Pack Dimensions", eCurrentField.PackDimensions, sPackDimensions, CLOSE))
                        return;

                    // After a pack tracking entry with no further box opened, the pack closes only
                    // when package tracking is on.
                    if (bPackageTracking)
                    {
                        GlobalInfo.Options.PackStatus = clsOptions.eStatus.eStatusClosed;
                        this.RefreshHeader();
                    }
                    break;

                case eCurrentField.PackMark:
                    GlobalInfo.Options.SaveOption("PackMark", GlobalInfo.Options.CurrentPack.ToString(),
                                                  Input.ToString());
                    if (ShowInputBox("Pack Code", eCurrentField.PackCode, sPackCode, CLOSE))
                        return;

                    if (ShowInputBox("Pack Dimensions", eCurrentField.PackDimensions, sPackDimensions, CLOSE))
                        return;

                    // After a mark entry, the pack closes only when sPackMark equals CLOSE. The
                    // header is refreshed either way.
                    if (sPackMark == CLOSE)
                    {
                        GlobalInfo.Options.PackStatus = clsOptions.eStatus.eStatusClosed;
                    }
                    this.RefreshHeader();
                    break;
                case eCurrentField.PackCode:
                    GlobalInfo.Options.SaveOption("PackCode", GlobalInfo.Options.CurrentPack.ToString(),
                                                  Input.ToString());

                    if (ShowInputBox("Pack Dimensions", eCurrentField.PackDimensions, sPackDimensions, CLOSE))
                        return;

                    if (sPackCode == CLOSE)
                    {
                        GlobalInfo.Options.PackStatus = clsOptions.eStatus.eStatusClosed;
                    }
                    this.RefreshHeader();
                    break;

                case eCurrentField.PackDimensions:
                    GlobalInfo.Options.SetDimensions(Input.ToString());

                    if (sPackDimensions == CLOSE)
                    {
                        GlobalInfo.Options.PackStatus = clsOptions.eStatus.eStatusClosed;
                    }
                    this.RefreshHeader();
                    break;

                case eCurrentField.PalletTracking:
                    // When the Verify tables setting exists, a pallet tracking ID that
                    // ParseVerifyQuery accepts is refused as already used. The error is shown, the
                    // same box reopens as a required field, cancel is set, and nothing is saved.
                    if (GlobalInfo.Info.IsValue("Verify", "Tables", string.Empty, gclsInfo.eProgram.eVerify))
                    {
                        // Check to see if this tare tracking ID has a useable value...
                        if (this.AskQuery.ParseVerifyQuery(Input.ToString()))
                        {
                            // Show the entry window...
                            Window.mBoxError("ID already used");
                            Input.NewField = (int) eCurrentField.PalletTracking;
                            Input.Required = true;
                            cancel = true;                            
                            Input.Show();
                            return;
                        }


                    }

                    // The tracking ID is stored against the current tare number before the mark,
                    // code and dimensions boxes are offered.
                    GlobalInfo.Options.SaveOption("PalletTracking", GlobalInfo.Options.CurrentTare.ToString(),
                                                  Input.ToString());

                    if (ShowInputBoxIfNotExists("Pallet Mark", eCurrentField.PalletMark, sPalletMark, CLOSE, "PalletMark",
                                                GlobalInfo.Options.CurrentTare.ToString()))
                        return;

                    if (ShowInputBox("Pallet Code", eCurrentField.PalletCode, sPalletCode, CLOSE))
                        return;

                    if (ShowInputBox("Pallet Dimensions", eCurrentField.PalletDimensions, sPalletDimensions, CLOSE))
                        return;

                    // Each pallet case passes CloseTare the setting of the last step it handled:
                    // sPalletTracking here, and sPalletMark, sPalletCode or sPalletDimensions in
                    // the cases below.
                    this.CloseTare(sPalletTracking);

                    // After the pack 
                    if (null != tbStock)
                    {
                        // After the tare is closed, focus is forced back to the stock box for the
                        // next item.
                        cChain.ForceFocus(tbStock);
                    }

                    break;

                case eCurrentField.PalletMark:
                    GlobalInfo.Options.SaveOption("PalletMark", GlobalInfo.Options.CurrentTare.ToString(),
                                                  Input.ToString());

                    if (ShowInputBox("Pallet Code", eCurrentField.PalletCode, sPalletCode, CLOSE))
                        return;

                    if (ShowInputBox("Pallet Dimensions", eCurrentField.PalletDimensions, sPalletDimensions, CLOSE))
                        return;

                    this.CloseTare(sPalletMark);
                    break;
                case eCurrentField.PalletCode:
                    GlobalInfo.Options.SaveOption("PalletCode", GlobalInfo.Options.CurrentTare.ToString(),
                                                  Input.ToString());

                    if (ShowInputBox("Pallet Dimensions", eCurrentField.PalletDimensions, sPalletDimensions, CLOSE))
                        return;

                    this.CloseTare(sPalletCode);
                    break;

                case eCurrentField.PalletDimensions:
                    GlobalInfo.Options.SaveOption("PalletDimensions", GlobalInfo.Options.CurrentTare.ToString(),
                                                  Input.ToString());
                    this.CloseTare(sPalletDimensions);

                    break;

                default:
                    {
                        // Answers from the scan menu, and from any field not listed, are queued
                        // and processed like a keyed scan.
                        GlobalInfo.gblScans.AddToQueue(Input.ToString());
                        this.InvokeProcessScans();
                        break;
                    }
            }
            // Moves on only when SetNextField reports a next field. Fields at or past
            // eFieldLastInput stay where they are.
            if (this.CurrentField < eCurrentField.eFieldLastInput)
            {
                if (this.SetNextField())
                {
                    this.CurrentField = this.NextField;
                    this.SetFocus();
                }
            }
        }

        private void Input_Cancelled(clsInputBox sender, ref bool cancel)
        {
            // Cancelling re-enables the menu and clears FieldOverride, so an override does not
            // carry into the next entry.
            this.EnableMenu();
            this.FieldOverride = eCurrentField.NoField;
        }

        #region StockCode

        /// <summary>
        /// Returns false for a blank stock box. Unless NoCodesLookup is set, a match in
        /// GlobalInfo.Codes first replaces the text with its stock code. The lookup is closed
        /// before returning, and the result only says whether the item was found.
        /// </summary>
        private Boolean CheckStock(Boolean NoCodesLookup)
        {
            String
                sWork = this.tbStock.Text.Trim();

            if (String.IsNullOrEmpty(sWork))
            {
                return false;
            }

            if ((!NoCodesLookup) && GlobalInfo.Codes.Lookup(sWork))
            {
                sWork = GlobalInfo.Codes.StockCode;
            }

            Boolean bFound = GlobalInfo.Items.LookUp(sWork);
            GlobalInfo.Items.CloseLookup();
            return bFound;
        }

        #endregion StockCode

        /// <summary>
        /// Skips everything when the stock box text is not found directly, with the codes lookup
        /// bypassed. Otherwise the quantity box takes the item's decimals and, optionally, a
        /// default of the remaining quantity. The bin may be prefilled, the bin box is enabled only
        /// for bin-tracked items, and the matching grid row is highlighted.
        /// </summary>
        private void cChain_StockEvent(Boolean Valid)
        {
            if (!CheckStock(true))
            {
                return;
            }
            this.tbQty.Decimals = GlobalInfo.Items.Decimals;

            // Default the quantity?
            if (GlobalInfo.Options.DefaultQty == clsOptions.eYesNo.Yes)
            {
                this.tbQty.Text = GlobalInfo.Items.Remaining.ToString();
            }

            // Assume FIRST FOCUS IS A BIN SCAN
            if (bAssumeBin && null != this.tbBin)
            {
                // With bAssumeBin set, the item's bin is filled in and the chain's first focus is
                // set. This is skipped when the first scan is a lot and the lot box is missing or
                // already filled.
                bool val = false;
                if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eLot)
                {
                    val = true;
                }
                else if (null != this.tbLot && tbLot.Empty)
                {
                    val = true;
                }
                if (val)
                {
                    this.tbBin.Text = GlobalInfo.Items.Bin;
                    this.cChain.FirstFocus(true);
                }
            }            

            String
                sWork = this.tbStock.Text.Trim();

            // The item is looked up again by the stock box text and closed before Bins is read for
            // the bin box below.
            GlobalInfo.Items.LookUp(sWork);

            GlobalInfo.Items.CloseLookup();

            if (null != this.tbBin)
            {
                // The single & evaluates both sides. The box is enabled only when it is visible
                // and the item uses bins.
                this.tbBin.Enabled =
                    this.tbBin.Visible & GlobalInfo.Items.Bins == gclsInfo.eYesNo.Yes;

                Window.SetFieldBkgrd(this.tbBin);
            }

            this.HighlightStockCode();
        }

        /// <summary>
        /// Selects the grid row for the stock code just entered. When multiple selection is off, or
        /// fewer than two lines with this code still have Counted below Expected, DoHighlightStock
        /// picks the row. With two or more such lines, a selection form lists them and the chosen
        /// line becomes the current row.
        /// </summary>
        private void HighlightStockCode()
        {
            // Reset to -1 here. It is set again only when the user picks a line from the selection
            // form.
            this.HoldSelectedItem = -1;

            DataTable CurrentGridDatatable = this.dgItems.DataSource as DataTable;

            // A sorted grid is copied through DefaultView and ToTable, so CurrentGridDatatable
            // holds the rows in display order. For example, a descending sort on StockCode gives
            // the sort string "StockCode DESC".
            if (!String.IsNullOrEmpty(this.dgItems.SortedOnColumn))
            {
                String sSortDirection = " DESC";
                if (this.dgItems.SortedColumnAscending)
                {
                    sSortDirection = " ASC";
                }
                DataView dv = CurrentGridDatatable.DefaultView;
                dv.Sort = this.dgItems.SortedOnColumn + sSortDirection;
                CurrentGridDatatable = dv.ToTable();
            }

            Action action = () => this.DoHighlightStock(CurrentGridDatatable);

            String StockCode = this.tbStock.Text.Trim().ToUpper();

            if (!this.bSelectIfMultiple || String.IsNullOrEmpty(StockCode))
            {
                action();
                return;
            }

            if (String.IsNullOrEmpty(StockCode))
            {
                return;
            }

            // Single quotes are doubled for the DataTable filter syntax. For example, AB'1 becomes
            // StockCode = 'AB''1' and Counted<Expected.
            String Query = String.Format("StockCode = '{0}'", StockCode.Replace("'", "''")) + "  and Counted<Expected";

            DataTable dt = this.dgItems.SelectRows(Query);

            if (dt.Rows.Count < 2)
            {
                action();
            }
            else
            {
                // DoHighlightStock is passed as the form's second action, and the lambda handles a
                // chosen row and its index.
                gfrmSelectRecord grmSelectRecord = new gfrmSelectRecord(this, "Please Select", dt
                    , (row, index) =>
                    {
                        ((DataTable) this.dgItems.DataSource).DefaultView.Sort = "";
                        // After the grid's default sort is cleared, each grid row whose Line
                        // matches a row of the sorted copy takes that row's values. The first
                        // column is used as the Line value.
                        foreach (DataRow sourceRow in CurrentGridDatatable.Rows)
                        {
                            DataRow[] dgRow = ((DataTable) this.dgItems.DataSource).Select(
                                "Line=" + sourceRow.ItemArray[0]);
                            if (dgRow.Length == 1)
                            {
                                dgRow[0].ItemArray = sourceRow.ItemArray;
                            }
                        }

                        String sQuery = "Line=" + row.ItemArray[0];

                        DataRow[] srchRow =
                            CurrentGridDatatable.Select(sQuery);

                        // Only when exactly one copy row has the chosen Line does its position in
                        // the sorted copy become the grid's current row. The first scan is then
                        // set to stock code and the form's index is held.
                        if (srchRow.Length == 1)
                        {
                            this.dgItems.CurrentRowIndex = CurrentGridDatatable.Rows.IndexOf(srchRow[0]);
                            GlobalInfo.Info.FirstScan = gclsInfo.eFirstScan.eStockCode;
                            this.HoldSelectedItem = index;
                        }
                    }, action);
                grmSelectRecord.Show();
            }
        }

        #region Screen Events

        private void btnClear_Click(object sender, EventArgs e)
        {
            // Stop any active queries...
            this.RemoveQuery();

            ClearInputs();
            this.UpdateAdditionalInfo();

            this.ClearError();
            // Reset the focus...
            if (this.SetNextField(true))
            {
                this.CurrentField = this.NextField;
                this.SetFocus();
            }
        }

        private void MenuActionsPicks_Click(object sender, EventArgs e)
        {
            // PickUpdate is a struct passed by ref, so UpdateOtherPicks reports back through its
            // RefreshRequired flag. The grid reloads only when that flag comes back true.
            gmdlMain.PickUpdate PickUpdate = default(gmdlMain.PickUpdate);
            PickUpdate.RefreshRequired = false;

            gmdlMain.UpdateOtherPicks(ref PickUpdate);

            if (PickUpdate.RefreshRequired)
            {
                this.LoadData();
            }
        }

        /// <summary>
        /// Sums Details.Quantity per Item for GlobalInfo.Status.Current, loads each item, and flags
        /// it when Counted differs from the summed detail or exceeds Expected. Each mismatch is
        /// shown and written to the debug log, and the loop carries on, so all mismatches are
        /// reported. The result is false if any were found or the query could not run.
        /// </summary>
        public Boolean Verify()
        {
            Boolean bVerified = true;

            SqlCeCommand Command =
                GlobalInfo.Details.Command;
            SqlCeDataReader ExReader = null;
            try
            {
                // A null current status is queried as an empty ID, and quotes are doubled for the
                // SQL literal.
                ExReader = gmdlUtility.ExecuteReaderLocked(Command, "SELECT DISTINCT Details.Item, Sum(Details.Quantity) AS Total" +
                                       " FROM Details" +
                                       " WHERE Details.ID='" +
                                       (GlobalInfo.Status.Current ?? string.Empty).Replace("'", "''") +
                                       "'" +
                                       " GROUP BY Details.Item");
            }
            catch
            {
            }

            // When the query cannot run, the reader stays null, and the message and debug entry
            // use whichever item GlobalInfo.Items last held.
            if (ExReader == null)
            {
                this.DisplayError("Verify error on stock code " + GlobalInfo.Items.StockCode + GlobalInfo.CrLf +
                                  "Expected = " + GlobalInfo.Items.Expected + GlobalInfo.CrLf + "Counted = " +
                                  GlobalInfo.Items.Counted);
                gmdlUtility.WriteDebug("Verify", GlobalInfo.Status.ID, GlobalInfo.Items.Line.ToString(),
                                       GlobalInfo.Items.StockCode, GlobalInfo.Items.ExpectedString(),
                                       GlobalInfo.Items.Counted.ToString());

                return false;
            }

            Boolean bRead = false;
            bRead = ExReader.Read();

            while (bRead)
            {
                // ReadItem loads the item by the number in the first column, so the Items
                // properties below describe that row.
                GlobalInfo.Items.ReadItem(Convert.ToInt32(ExReader[0]));

                // For example, Expected 10, Counted 12 with a detail total of 12 fails on the
                // second test. Expected 10, Counted 8 with a detail total of 9 fails on the first.
                if (GlobalInfo.Items.Counted != Convert.ToDecimal(ExReader[1]) ||
                    GlobalInfo.Items.Counted > GlobalInfo.Items.Expected)
                {
                    this.DisplayError("Verify error on stock code " + GlobalInfo.Items.StockCode + GlobalInfo.CrLf +
                                      "Expected = " + GlobalInfo.Items.Expected + GlobalInfo.CrLf + "Counted = " +
                                      GlobalInfo.Items.Counted + GlobalInfo.CrLf + "Detail = " + ExReader[1]);
                    gmdlUtility.WriteDebug("Verify", GlobalInfo.Status.ID,
                                           GlobalInfo.Items.Line.ToString(),
                                           GlobalInfo.Items.StockCode, GlobalInfo.Items.ExpectedString(),
                                           GlobalInfo.Items.Counted.ToString());
                    bVerified = false;
                }
                bRead = ExReader.Read();
            }
            ExReader.Close();

            return bVerified;
        }

        private void MenuActionsVerify_Click(object sender, EventArgs e)
        {
            // The completion message is shown whatever Verify returns, because mismatches have
            // already been reported through DisplayError.
            this.Verify();
            this.DisplayMessage("Verify Complete");
        }

        private void CreateStatusArea()
        {
        }

        /// <summary>
        /// Success feedback plays the "Valid" sound when sound feedback is on, restores the
        /// background, and beeps with the configured success value.
        /// </summary>
        private void ValidResponse()
        {
            if (GlobalInfo.Info.ErrSound)
            {
                Window.Play("Valid");
            }
            this.ClearError();
            Window.Beep(GlobalInfo.Info.BeepSuccess, 0);
        }

        /// <summary>
        /// Restores the colour only when colour feedback is on, the same setting under which
        /// DisplayError turns the form red.
        /// </summary>
        private void ClearError()
        {
            if (GlobalInfo.Info.ErrColor)
            {
                this.BackColor = this.GoodBackColor;
            }
        }

        /// <summary>
        /// Error feedback comes from three independent settings. Sound plays the "Error" sound, and
        /// otherwise a failure beep sounds. A popup is shown asynchronously. A red background stays
        /// until ClearError. With all three settings off, only the beep remains.
        /// </summary>
        private void DisplayError(string msg)
        {
            if (GlobalInfo.Info.ErrSound)
            {
                Window.Play("Error");
            }
            else
            {
                Window.Beep(GlobalInfo.Info.BeepFailure, 16);
            }

            if (GlobalInfo.Info.ErrPopup)
            {
                Window.mBoxErrorAsync(msg);
            }

            if (GlobalInfo.Info.ErrColor)
            {
                this.BackColor = Color.Red;
            }
        }

        /// <summary>
        /// Unlike DisplayError, this uses a blocking MessageBox titled with the system name.
        /// </summary>
        private void DisplayMessage(string msg)
        {
            MessageBox.Show(msg, GlobalInfo.gblSystemName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                            MessageBoxDefaultButton.Button1);
        }

        #endregion Screen Events
    }
}
