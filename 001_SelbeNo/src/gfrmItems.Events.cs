/*
 * Handles the events of the items form. Load builds the hidden entry controls once and reads the
 * carton and license-plate settings. Grid presses are split into context-menu gestures and plain
 * taps. Taps run the configured tap action for the column and reload the grid. ClickRow carries
 * the pressed row from the mouse handlers to the context-menu handlers, and
 * GlobalInfo.Items.Current picks the item that all of them act on. Accepting a bin, lot, serial or
 * tare input chains to the next prompt or saves the quantity. Scans are queued and processed on
 * the UI thread, and queries appear either in the wide-mode right panel or as a modal dialog.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Linq;

namespace SelbeNo
{
    public partial class gfrmItems : FormBase, IWideMode
    {
        /// <summary>
        /// frmLoaded makes the setup below run once per form instance; a second call returns at
        /// once, so the helper controls are not added to Controls again.
        /// </summary>
        private void frm_Load(System.Object sender, System.EventArgs e)
        {
            if (frmLoaded)
            {
                return;
            }
            frmLoaded = true;

            // Do once
            displayComments.ColumnSettingsName = Name + GlobalInfo.gblSystem;

            Window.GlobalFormSetup(this);
            // Read after GlobalFormSetup, so it holds whatever colour that setup applied.
            GoodBackColor = BackColor;

            // Each helper control is added to the form before its Setup call; Input and BinInput
            // are the only ones whose visibility is left at its default.
            msg = new gcntlMsg();
            msg.Visible = false;
            Controls.Add(msg);
            msg.Setup();

            Qty = new gcntlQty();
            Qty.Visible = false;
            Controls.Add(Qty);
            Qty.Setup();

            Input = new clsInputBox();
            Controls.Add(Input);
            Input.Setup();

            BinInput = new clsInputBoxBin();
            Controls.Add(BinInput);
            BinInput.Setup();

            LotInput = new gcntlLot();
            LotInput.Visible = false;
            Controls.Add(LotInput);
            LotInput.Setup();

            SerialInput = new gcntlSerial();
            SerialInput.Visible = false;
            Controls.Add(SerialInput);
            SerialInput.Setup();

            TareInput = new clsInputBox();
            TareInput.Visible = false;
            Controls.Add(TareInput);
            TareInput.Setup();

            DisplayInfo = new gcntlInfo();
            DisplayInfo.Visible = false;
            Controls.Add(DisplayInfo);
            DisplayInfo.Setup();

            // Exact, case-sensitive match against "InUse", read with the eUnknown program scope
            // rather than the current program.
            bLPInUse = GlobalInfo.Info.FindInfoString("LPRequiredFlag", string.Empty, gclsInfo.eProgram.eUnknown) == "InUse";
            // "Quantity" and "Carton" map to their LPBasis values; any other text, including the
            // "None" returned when the key is missing, gives LPBasis.None.
            switch (GlobalInfo.Info.FindIfExists("CartonLP", GlobalInfo.gblProgram, "None"))
            {
                case "Quantity":
                    {
                        CartonLP = LPBasis.Quantity;
                        break;
                    }

                case "Carton":
                    {
                        CartonLP = LPBasis.Carton;
                        break;
                    }

                default:
                    {
                        CartonLP = LPBasis.None;
                        break;
                    }
            }

            bCartonLP = GlobalInfo.Info.IsYes("CartonLPFlag", string.Empty, GlobalInfo.gblProgram);
            sLPContainer = GlobalInfo.Info.FindInfoString("LPContainer", string.Empty, GlobalInfo.gblProgram);
            // A null or empty LPContainer for this program falls back to the CartonContainer value
            // read with the eUnknown scope.
            if (string.IsNullOrEmpty(sLPContainer))
            {
                sLPContainer = GlobalInfo.Info.FindInfoString("CartonContainer", string.Empty, gclsInfo.eProgram.eUnknown);
            }

            CreateMainMenu();
            CreateStatusArea();

            cMenuQuery = new MenuItem();
            cMenuQuery.Text = GlobalInfo.Translation.Translate("Query");

            // Query goes on the grid's context menu, which dgItems_MouseDown shows after a
            // recognised gesture.
            cMenuItems.MenuItems.Add(cMenuQuery);

            Activated += new EventHandler(frm_Activated);
            // Calling the handler directly makes its work run now, during load, and not only on a
            // later activation.
            frm_Activated(sender, e);

            GlobalInfo.ItemsFormLoaded = true;
            // bMaximized keeps the result of restoring the saved window placement.
            bMaximized = Window.Restore(this);
        }

        /// <summary>Act on data in the item grid.</summary>
        /// <param name="Row">The grid row that was tapped.</param>
        /// <param name="Column">The grid column that was tapped.</param>
        private void ProcessClick(int Row, int Column)
        {
            // A negative row means no cell was hit; an empty grid has nothing to act on either.
            if (Row < 0)
            {
                return;
            }

            if (dgItems.VisibleRowCount == 0)
            {
                return;
            }

            try
            {
                // The item number stored in the tapped row's ItemColumn selects the current item;
                // a BinColumn of -1 means the grid shows no bins, and then the clicked bin stays
                // empty.
                GlobalInfo.Items.Current = Convert.ToInt32(dgItems[Row, GlobalInfo.Items.ItemColumn]);
                sClickedBin = string.Empty;
                if (GlobalInfo.Items.BinColumn >= 0)
                {
                    sClickedBin = dgItems[Row, GlobalInfo.Items.BinColumn].ToString();
                }

                // The inspection warning is only informational; the tap goes on being processed
                // afterwards.
                if (bInspection)
                {
                    GlobalInfo.StockLookup.Lookup(GlobalInfo.Items.StockCode);
                    if (GlobalInfo.StockLookup.Inspection == gclsStockCodes.eInspection.Yes)
                    {
                        Window.mBoxWarning("Inspection Required");
                    }
                }

                bool processTapSucceeded = false;
                // The tapped column picks which configured tap action runs, tested in this order;
                // for example, with QuantityColumn 3 a tap in column 3 runs QuantityTap, and a
                // column matching none of them runs OtherTap.
                if (Column == GlobalInfo.Items.StockCodeColumn)
                {
                    processTapSucceeded = ProcessTap(GlobalInfo.Info.ItemTap);
                }
                else if (Column == GlobalInfo.Items.QuantityColumn)
                {
                    processTapSucceeded = ProcessTap(GlobalInfo.Info.QuantityTap);
                }
                else if (Column == GlobalInfo.Items.BinColumn)
                {
                    processTapSucceeded = ProcessTap(GlobalInfo.Info.BinTap);
                }
                else
                {
                    processTapSucceeded = ProcessTap(GlobalInfo.Info.OtherTap);
                }

                // The grid is reloaded only when the tap action reports success.
                if (processTapSucceeded)
                {
                    LoadData();
                }

                // The row is made current again only if it still falls within ViewRows after a
                // reload.
                if (dgItems.VisibleRowCount > 0 && Row < GlobalInfo.Items.ViewRows)
                {
                    dgItems.CurrentRowIndex = Row;

                    // In narrow mode with automatic comments, HasViewed lets the comments open
                    // only on the first tap of an item line; cMenuComments_Click reads ClickRow,
                    // which dgItems_MouseDown set to this same row before calling here.
                    if (!WideMode && LineComments == DisplayComments.Automatic && !HasViewed(GlobalInfo.Items.ID, GlobalInfo.Items.Line))
                    {
                        cMenuComments_Click(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is shown as a warning and swallowed, so the grid handler carries on.
                Window.mBoxWarning("Processing Item error: " + ex.Message);
            }
        }

        private bool HasViewed(string id, int line)
        {
            try
            {
                string DataCommsKey = id + '*' + line.ToString();
                if (!hasViewedList.Contains(DataCommsKey))
                {
                    hasViewedList.Add(DataCommsKey);
                    return false;
                }

                return true;
            }
            catch
            {
                return true;
            }
        }

        private void dgItems_ColumnSorted(object sender, DataGridColumnSortArgs e)
        {
            // Saved under Name + gblSystem, the same key given to
            // displayComments.ColumnSettingsName in frm_Load.
            Window.SaveColumnSort(e.ColumnName, e.Ascending, Name + GlobalInfo.gblSystem);
        }

        private void dgItems_MouseDown(object sender, MouseEventArgs e)
        {
            // Presses are ignored while cntlActive is set.
            if (cntlActive)
            {
                return;
            }
            DataGrid.HitTestInfo hti = null;
            hti = dgItems.HitTest(e.X, e.Y);
            // Reset first, so a press outside cells and row headers leaves -1, which makes every
            // context-menu handler return without acting.
            ClickRow = -1;
            switch (hti.Type)
            {
                case DataGrid.HitTestType.Cell:
                    {
                        ClickRow = hti.Row;
                        int h = dgItems.Handle.ToInt32();
                        // A recognised gesture on the grid handle opens the context menu instead
                        // of running a tap; bInRightClick tells the following MouseUp to leave
                        // ClickRow alone.
                        if (gmdlUtility.RecognizeGesture(h, e.X, e.Y, e.Button))
                        {
                            bInRightClick = true;
                            GlobalInfo.Items.Current = Convert.ToInt32(dgItems[ClickRow, GlobalInfo.Items.ItemColumn]);
                            // Change stays enabled unless an active capture applies to the item;
                            // for example, with lot capture on and the item's Lots flag other than
                            // No, LotOK is false and Change is disabled. Serials are checked when
                            // serial capture is on or bin capture is DoNotAsk.
                            bool LotOK = true, SerialOK = true;
                            if (GlobalInfo.Options.LotCapture != clsOptions.eLots.No)
                            {
                                LotOK = GlobalInfo.Items.Lots == gclsInfo.eYesNo.No;
                            }

                            if (GlobalInfo.Options.SerialCapture != clsOptions.eSerials.No || GlobalInfo.Options.BinCapture == clsOptions.eCapture.DoNotAsk)
                            {
                                SerialOK = GlobalInfo.Items.Serials == clsItem.eSerialType.None;
                            }

                            cMenuChange.Enabled = LotOK && SerialOK;
                            // Bins is offered only when the grid has no bin column of its own
                            // (BinColumn is -1).
                            cMenuBins.Enabled = GlobalInfo.Items.BinColumn == -1;
                            cMenuItems.Show(dgItems, new System.Drawing.Point(e.X, e.Y));
                        }
                        else
                        {
                            ProcessClick(ClickRow, hti.Column);
                        }
                        break;
                    }

                case DataGrid.HitTestType.RowHeader:
                    {
                        // A row-header press only records the row; no tap action runs.
                        ClickRow = hti.Row;
                        break;
                    }
            }
        }

        private void dgItems_MouseUp(object sender, MouseEventArgs e)
        {
            // After a context-menu gesture the flag is cleared and ClickRow kept, so the menu
            // handlers still see the row from MouseDown.
            if (bInRightClick)
            {
                bInRightClick = false;
                return;
            }
            DataGrid.HitTestInfo hti = null;
            hti = dgItems.HitTest(e.X, e.Y);
            // Other hit types leave ClickRow as it was.
            switch (hti.Type)
            {
                case DataGrid.HitTestType.Cell:
                case DataGrid.HitTestType.RowHeader:
                    {
                        ClickRow = hti.Row;
                        break;
                    }
            }
        }

        private void Qty_Accepted()
        {
            EnableMenu();
            CurrentField = eCurrentField.NoField;
            // The entry box takes the keys back from the hidden quantity box, its text selected
            // for the next code.
            txtInput.Focus();
            txtInput.SelectAll();
            // dSimpleQty takes the accepted quantity only when it is above 1: 5 gives
            // ProcessQty(5, 5), while 1 gives ProcessQty(1, 0). It is reset to 0 once ProcessQty
            // returns.
            if (Qty.Quantity > 1m)
            {
                dSimpleQty = Qty.Quantity;
            }
            else
            {
                dSimpleQty = 0m;
            }

            ProcessQty(Qty.Quantity, dSimpleQty);
            dSimpleQty = 0;
        }

        private void Qty_Cancelled()
        {
            // A cancelled quantity only restores the menu and the entry box; nothing is processed.
            EnableMenu();
            CurrentField = eCurrentField.NoField;
            txtInput.Focus();
            txtInput.SelectAll();
        }

        private void btnGo_Click(System.Object sender, System.EventArgs e)
        {
            if (cntlActive)
            {
                return;
            }

            // An empty entry only takes focus back; nothing is queued.
            if (txtInput.TextLength == 0)
            {
                txtInput.Focus();
                return;
            }

            // Typed text goes through the same scan queue and InvokeProcessScans path as a
            // hardware scan.
            GlobalInfo.gblScans.AddToQueue(txtInput.Text.Trim());
            InvokeProcessScans();
        }

        private void MenuViewDetails_Click(System.Object sender, System.EventArgs e)
        {
            // This form is hidden before the details form is shown.
            Hide();
            My.MyProject.Forms.gfrmDetails.Show();
        }

        private void MenuViewCodes_Click(System.Object sender, System.EventArgs e)
        {
            gmdlMain.ShowCodes();
        }

        private void MenuHelpAbout_Click(System.Object sender, System.EventArgs e)
        {
            Hide();
            // The splash runs between Hide and Show, so this form reappears only after ShowSplash
            // returns.
            gmdlMain.ShowSplash();
            Show();
        }

        private void MenuViewExpected_Click(System.Object sender, System.EventArgs e)
        {
            // The menu check mirrors the flag, and the grid is reloaded to apply it.
            lclShowExpected = !lclShowExpected;
            MenuViewExpected.Checked = lclShowExpected;
            LoadData();
        }

        private void AskTarePack(bool Tare)
        {
            // Prompts for the tare or pack number to open, for example "Tare to open :". A new
            // gcntlInput is created on every call, including each retry.
            string msg;
            msg = "Pack";
            if (Tare)
            {
                msg = "Tare";
            }

            gcntlInput TarePack = new gcntlInput();
            TarePack.Visible = false;
            DisableMenu();
            DisableForm();
            Controls.Add(TarePack);
            TarePack.Setup();
            // A rejected entry opens a fresh prompt of the same kind through a recursive call; an
            // empty entry or one below 1 is rejected silently, and the other rejections show their
            // message first.
            TarePack.Accepted += () =>
                {
                    EnableMenu();
                    if (TarePackValue(Tare, TarePack.Text, true))
                    {
                        if (txtInput is not null)
                        {
                            cChain.ForceFocus(txtInput);
                        }

                    }
                    else
                    {
                        AskTarePack(Tare);
                    }
                };

            // Cancelling only re-enables the menu.
            TarePack.Cancelled += () => { EnableMenu(); };
            TarePack.Show(msg + " to open :");
        }

        /// <summary>
        /// Returns false for blank text, non-integer text, values below 1 and values above
        /// HighestPack or HighestTare. For example, with HighestTare 20, "7" opens tare 7 and
        /// returns true, "25" reports "Tare entry exceeds 20", and "0" fails without a message.
        /// Only a true result switches the pack or tare.
        /// </summary>
        private bool TarePackValue(bool Tare, string newInfo, bool DisplayError)
        {
            if (string.IsNullOrEmpty(newInfo.Trim()))
            {
                return false;
            }

            string msg = "Pack";
            int max = GlobalInfo.Options.HighestPack;
            if (Tare)
            {
                msg = "Tare";
                max = GlobalInfo.Options.HighestTare;
                // For a tare, a PalletTracking sub-code read from the entry replaces the raw text
                // when one is found.
                string tareFromBarcode = GlobalInfo.Options.ReadSubCode("PalletTracking", newInfo);
                if (!string.IsNullOrEmpty(tareFromBarcode))
                {
                    newInfo = tareFromBarcode;
                }
            }

            if (!GlobalInfo.TryParseInt32(newInfo))
            {
                if (DisplayError)
                {
                    Window.mBoxError("Invalid " + msg + " entry!");
                }

                return false;
            }

            int Maybe = Convert.ToInt32(newInfo);
            if (Maybe < 1)
            {
                return false;
            }

            if (Maybe > max)
            {
                if (DisplayError)
                {
                    Window.mBoxError(msg + " entry exceeds " + max.ToString());
                }

                return false;
            }

            if (Tare)
            {
                GlobalInfo.Options.GoToTare(Maybe);
            }
            else
            {
                GlobalInfo.Options.GoToPack(Maybe);
            }

            // After the switch the header is refreshed and focus goes to the stock box, if it
            // exists.
            RefreshHeader();
            if (tbStock is not null)
            {
                cChain.ForceFocus(tbStock);
            }

            return true;
        }

        private void MenuActionsPack_Click(System.Object sender, System.EventArgs e)
        {
            AskTarePack(false);
        }

        private void MenuActionsTare_Click(System.Object sender, System.EventArgs e)
        {
            AskTarePack(true);
        }

        private void MenuActionsReloadData_Click(System.Object sender, System.EventArgs e)
        {
            // Save is re-enabled before the reload.
            btnSave.Enabled = true;
            LoadData();
        }

        private void MenuActionsSave_Click(System.Object sender, System.EventArgs e)
        {
            gmdlSave.SaveData();
        }

        private void btnPack_Click(System.Object sender, System.EventArgs e)
        {
            if (cntlActive)
            {
                return;
            }

            // With the pack closed, a pack number is asked for only when HighestPack is above 0,
            // and otherwise nothing happens; an open pack is ended.
            if (GlobalInfo.Options.PackStatus == clsOptions.eStatus.eStatusClosed)
            {
                if (GlobalInfo.Options.HighestPack > 0)
                {
                    AskTarePack(false);
                }

                return;
            }

            if (GlobalInfo.Options.PackStatus != clsOptions.eStatus.eStatusClosed)
            {
                EndPackAsync(null);
            }
        }

        private void MenuActionsImages_Click(System.Object sender, System.EventArgs e)
        {
            // A new images window is created on every click.
            var img = new gfrmImages(EProgram);
            img.Show();
        }

        private void btnTare_Click(System.Object sender, System.EventArgs e)
        {
            if (cntlActive)
            {
                return;
            }

            // For a closed tare with sTareBtnAction "open", the tare is marked in process before
            // EndTareAsync is called with the return and cancel callbacks, then the header is
            // refreshed.
            if (GlobalInfo.Options.TareStatus == clsOptions.eStatus.eStatusClosed)
            {
                if (sTareBtnAction == "open")
                {
                    GlobalInfo.Options.TareStatus = clsOptions.eStatus.eStatusInProcess;
                    EndTareAsync(false, OnTareReturn, OnTareCancel);
                    RefreshHeader();
                    return;
                }

                // Otherwise a tare number is asked for when HighestTare is above 0, or
                // EndTareAsync runs with no number prompt.
                if (GlobalInfo.Options.HighestTare > 0)
                {
                    AskTarePack(true);
                }
                else
                {
                    EndTareAsync(false, (Action)null);
                }

                return;
            }

            // With the tare open, an open pack is ended first and the tare is ended in its
            // continuation, so the pack closes before the tare.
            if (GlobalInfo.Options.PackStatus != clsOptions.eStatus.eStatusClosed)
            {
                EndPackAsync(() => EndTareAsync((Action)null));
            }
            else
            {
                EndTareAsync((Action)null);
            }
        }
        internal override void HandleScan(object sender, EventArgs e)
        {
            // Hardware scans take the same path as the Go button.
            InvokeProcessScans();
        }

        /// <summary>Initiates a ProcessScans in the gui context</summary>
        private void InvokeProcessScans()
        {

            // Process scans on the UI (main) thread 
            if (ProcessingScans)
            {
                // While ProcessingScans is set, the request is only logged; this method does not
                // set the flag itself.
                gmdlUtility.WriteDebug($"{nameof(gfrmItems)}.{nameof(InvokeProcessScans)}", "Skip ProcessingScans");
                return;
            }
            try
            {
                var invokeProcessScans = new DoProcessScans(ProcessScans);
                gmdlUtility.WriteDebug($"{nameof(gfrmItems)}.{nameof(InvokeProcessScans)}", "ProcessingScans");
                // BeginInvoke queues ProcessScans on lblHeader's UI thread and returns without
                // waiting. When called on that thread, ProcessScans cannot start until this method
                // returns, and the 250 ms sleep blocks that thread meanwhile. The "Complete" line
                // is logged after the sleep, not after ProcessScans finishes.
                lblHeader.BeginInvoke(invokeProcessScans);
                Thread.Sleep(250);

                gmdlUtility.WriteDebug($"{nameof(gfrmItems)}.{nameof(InvokeProcessScans)}", "ProcessingScans Complete");
            }
            catch (Exception ex)
            {
                Window.mBoxError(ex.Message);
            }
        }

        private void ClearXStatus()
        {
            // Only the StartOff setting clears the X toggle here; under other settings it keeps
            // its state.
            if (GlobalInfo.Info.XFlag == gclsInfo.eXFlag.StartOff)
            {
                XStatus = false;
                btnX.Text = "X";
            }
        }

        private void btnX_Click(System.Object sender, System.EventArgs e)
        {
            if (cntlActive)
            {
                return;
            }

            // The button label shows the way back: a translated "cncl X" while X is on, a plain
            // "X" when it is off.
            XStatus = !XStatus;
            if (XStatus)
            {
                btnX.Text = GlobalInfo.Translation.Translate("cncl X");
            }
            else
            {
                btnX.Text = "X";
            }

            txtInput.Focus();
        }

        private void btnAskQty_Click(System.Object sender, System.EventArgs e)
        {
            // Unlike the other buttons this toggle is not blocked by cntlActive; "AQ" shows that
            // automatic quantity is on, "Q" that it is off.
            cChain.AutoQuantity = !cChain.AutoQuantity;
            if (cChain.AutoQuantity)
            {
                btnAskQty.Text = "AQ";
            }
            else
            {
                btnAskQty.Text = "Q";
            }
        }

        private void BinInput_Accepted(clsInputBox sender, ref bool cancel)
        {
            EnableMenu();
            CurrentField = eCurrentField.NoField;
            // The bin goes into both the form field and Details. Lot, serial and tare are then
            // asked for in that order. When an Ask call returns true this handler stops, and the
            // accept handler of that step carries on the chain. The quantity is saved here only
            // when all three return false.
            Bin = BinInput.ToString();
            GlobalInfo.Details.Bin = Bin;
            if (AskLot())
            {
                return;
            }

            if (AskSerial())
            {
                return;
            }

            if (AskTare())
            {
                return;
            }

            SaveQuantity();
        }

        private void BinInput_Cancelled(clsInputBox sender, ref bool cancel)
        {
            EnableMenu();
            CurrentField = eCurrentField.NoField;
            // Clearing the captured bin and zeroing Quantity drops the pending count after a
            // cancel.
            Bin = string.Empty;
            GlobalInfo.Details.Bin = string.Empty;
            Quantity = 0m;
            DisplayError("Input Cancelled");
        }

        private void LotInput_Accepted()
        {
            EnableMenu();
            CurrentField = eCurrentField.NoField;
            // The chain goes on with serial and then tare, the same tail as the bin handler.
            Lot = LotInput.ToString;
            GlobalInfo.Details.Lot = Lot;

            if (AskSerial())
            {
                return;
            }

            if (AskTare())
            {
                return;
            }

            SaveQuantity();
        }

        private void LotInput_Cancelled()
        {
            EnableMenu();
            CurrentField = eCurrentField.NoField;
            // Cancelling clears the lot in both places and zeroes the pending quantity.
            Lot = string.Empty;
            GlobalInfo.Details.Lot = string.Empty;
            Quantity = 0m;
            DisplayError("Input Cancelled");
        }

        private void SerialInput_Accepted()
        {
            EnableMenu();
            CurrentField = eCurrentField.NoField;
            Serial = SerialInput.ToString;
            var isValidSerial = true;
            // A serial already held in Details is rejected when duplicate checking is on; the
            // rejected serial is neither saved nor counted.
            if (bCheckDupSerials && GlobalInfo.Details.SerialExists(Serial))
            {
                DisplayError("Serial already selected");
                isValidSerial = false;
            }

            if (isValidSerial)
            {
                GlobalInfo.Details.Serial = Serial;
                // In simple-quantity mode each accepted serial saves quantity 1 and counts one
                // toward dSimpleDone.
                if (dSimpleQty > 0m)
                {
                    Quantity = 1m;
                    dSimpleDone += 1m;
                }

                SaveQuantity();
            }

            // The serial is cleared whether or not it was saved, so the next prompt starts empty.
            Serial = string.Empty;
            GlobalInfo.Details.Serial = string.Empty;
            // While fewer serials than dSimpleQty have been accepted, AskSerial is queued to run
            // after this handler returns. For example, with dSimpleQty 3 and dSimpleDone starting
            // from 0, the third accepted serial makes dSimpleDone 3 and the inputs are reset. A
            // rejected duplicate adds nothing, so it is asked for again.
            if (dSimpleQty > 0m && dSimpleQty > dSimpleDone)
            {
                CallAskSerial callAskSerail = new CallAskSerial(AskSerial);
                BeginInvoke(callAskSerail);
                return;
            }

            ClearInputs();
            CurrentField = FirstField;
            SetFocus();
        }

        private void SerialInput_Cancelled()
        {
            EnableMenu();
            CurrentField = eCurrentField.NoField;
            Serial = string.Empty;
            GlobalInfo.Details.Serial = string.Empty;
            Quantity = 0m;
            DisplayError("Input Cancelled");
        }

        private void TareInput_Accepted(clsInputBox sender, ref bool cancel)
        {
            EnableMenu();
            // Only an integer entry sets CurrentTare and saves; any other text shows an error and
            // saves nothing. Either way the inputs are then reset to the first field.
            if (GlobalInfo.TryParseInt32(TareInput.ToString()))
            {
                GlobalInfo.Options.CurrentTare = int.Parse(TareInput.ToString());
                SaveQuantity();
            }
            else
            {
                DisplayError("Invalid pallet number");
            }

            CurrentField = eCurrentField.NoField;

            ClearInputs();
            CurrentField = FirstField;
            SetFocus();
        }

        private void TareInput_Cancelled(clsInputBox sender, ref bool cancel)
        {
            // Unlike the bin, lot and serial cancels, this leaves Quantity and Details as they
            // are.
            EnableMenu();
            CurrentField = eCurrentField.NoField;
            DisplayError("Input Cancelled");
        }

        private void cMenuQuery_Click(System.Object sender, System.EventArgs e)
        {
            if (ClickRow < 0)
            {
                return;
            }

            // Unlike the other context-menu handlers, this one resets ClickRow, so another query
            // needs a new press.
            GlobalInfo.Items.Current = Convert.ToInt32(dgItems[ClickRow, GlobalInfo.Items.ItemColumn]);
            ClickRow = -1;

            StockCodeQuery();
        }

        private string PerformQuery(gfrmQuery.eQueryType Type, string LookUP, string Warehouse, string XSL)
        {
            string Result = string.Empty;
            // In wide mode with wide queries, the embedded query control is created on first use
            // only. Its Closed and resize handlers are attached at creation alone, so they are
            // never doubled. It replaces the comments and images panels and fills the right panel.
            // Result stays empty on this path; a selection arrives later through cQuery_Closed.
            if (WideMode && bWideQueries)
            {
                if (cQuery is null)
                {
                    cQuery = new gcntlQuery(new FormBase(EProgram));
                    cQuery.Closed += cQuery_Closed;
                    llRight.Resize += llRight_Resize;
                }

                cQuery.QueryType = Type;
                cQuery.LookupCode = LookUP;
                cQuery.Warehouse = Warehouse;
                cQuery.XSL = XSL;
                cQuery.ResetForm();

                if (llComments.Parent is not null)
                {
                    llRight.RemoveControl(llComments);
                }

                if (llImages.Parent is not null)
                {
                    llRight.RemoveControl(llImages);
                }

                if (cQuery.Parent is null)
                {
                    llRight.AddControl(cQuery, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Percent, 100);
                }

                cQuery.Visible = true;
                cQuery.VerifyLoad();
                cQuery.ResizeAll(llRight.ClientSize);
            }
            else
            {
                // Otherwise the shared query form opens as a modal dialog, and its Selected value
                // is returned once it closes.
                My.MyProject.Forms.gfrmQuery.QueryType = Type;
                My.MyProject.Forms.gfrmQuery.LookupCode = LookUP;
                My.MyProject.Forms.gfrmQuery.Warehouse = Warehouse;
                My.MyProject.Forms.gfrmQuery.XSL = XSL;
                My.MyProject.Forms.gfrmQuery.ShowDialog();
                Result = My.MyProject.Forms.gfrmQuery.Selected;
            }

            return Result;
        }

        private void StockCodeQuery()
        {
            // The returned selection is not used here.
            PerformQuery(gfrmQuery.eQueryType.StockCode, GlobalInfo.Items.StockCode, GlobalInfo.Items.Warehouse, string.Empty);
        }

        private void cQuery_Closed(object sender, EventArgs e)
        {
            // An alternate lot query copies a non-empty selection into the lot box before the
            // panel is removed.
            if (bAltLotQueryActive && !string.IsNullOrEmpty(cQuery.Selected))
            {
                tbLot.Text = cQuery.Selected;
            }

            RemoveQuery();
        }

        private void RemoveQuery()
        {
            // Nothing happens if the embedded query was never created; otherwise it is hidden, the
            // alternate-lot flag is cleared, and the comments and images panels are put back.
            if (cQuery is not null)
            {
                cQuery.Visible = false;
                bAltLotQueryActive = false;
                llRight.RemoveControl(cQuery);
                SetWidviewContents();
            }
        }

        private void SetWidviewContents()
        {
            // Images are placed above comments when gblImagesOverComments is set, and comments
            // first otherwise; each is added with a 50 percent share.
            if (GlobalInfo.gblImagesOverComments)
            {
                llRight.AddControl(llImages, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Percent, 50);
                llRight.AddControl(llComments, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Percent, 50);
            }
            else
            {
                llRight.AddControl(llComments, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Percent, 50);
                llRight.AddControl(llImages, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Percent, 50);
            }
        }

        private void cMenuClear_Click(System.Object sender, System.EventArgs e)
        {
            if (ClickRow < 0)
            {
                return;
            }

            GlobalInfo.Items.Current = Convert.ToInt32(dgItems[ClickRow, GlobalInfo.Items.ItemColumn]);
            // An item with nothing counted is left alone.
            if (GlobalInfo.Items.Counted == 0m)
            {
                return;
            }

            // The count must be read before ClearItem: with 4 counted, pick info is adjusted by
            // -4, then the item and its details are cleared and the grid reloaded.
            gmdlMain.UpdatePickInfo(-GlobalInfo.Items.Counted);
            GlobalInfo.Items.ClearItem();
            GlobalInfo.Details.ClearItem(GlobalInfo.Items.Item);
            LoadData();
        }

        private void cMenuChange_Click(System.Object sender, System.EventArgs e)
        {
            if (ClickRow < 0)
            {
                return;
            }

            GlobalInfo.Items.Current = Convert.ToInt32(dgItems[ClickRow, GlobalInfo.Items.ItemColumn]);
            // ChangeQty marks the following quantity prompt as a change to an existing count;
            // MouseDown enables this entry only for items that need no lot or serial capture.
            ChangeQty = true;
            AskQuantity();
        }

        private void cMenuBins_Click(System.Object sender, System.EventArgs e)
        {
            if (ClickRow < 0)
            {
                return;
            }

            GlobalInfo.Items.Current = Convert.ToInt32(dgItems[ClickRow, GlobalInfo.Items.ItemColumn]);
            DisplayInfo.Type = gcntlInfo.eInfoType.eInfoTypeBins;
            // Shows the bin list for the selected item's stock code in the info panel.
            DisplayInfo.Show("Bins for " + GlobalInfo.Items.StockCode);
        }

        private void cMenuComments_Click(System.Object sender, System.EventArgs e)
        {
            if (ClickRow < 0)
            {
                return;
            }

            // A null sender means the automatic call from ProcessClick, which shows the comments
            // with immediate false; a menu click passes true. The line number limits the comments
            // to the tapped line.
            bool immediate = !(sender is null);
            GlobalInfo.Items.Current = Convert.ToInt32(dgItems[ClickRow, GlobalInfo.Items.ItemColumn]);
            DisplayInfo.Type = gcntlInfo.eInfoType.eInfoTypeComments;
            DisplayInfo.Line = GlobalInfo.Items.Line;
            DisplayInfo.Show("Comments for " + GlobalInfo.Items.StockCode, immediate);
        }

        private void btnSave_Click(System.Object sender, System.EventArgs e)
        {
            // Any embedded query is closed before saving; btnPost goes straight to HandleSave.
            RemoveQuery();
            HandleSave();
        }

        private void btnPost()
        {
            gmdlUtility.WriteDebug($"{nameof(gfrmItems)}.btnPost", "btnPost");
            HandleSave();
        }

        private void HandleSave()
        {
            // A save runs only when no entry control is active and this form is the one gmdlMain
            // names as current.
            if (cntlActive)
            {
                return;
            }

            if (gmdlMain.CurrentForm != Name)
            {
                return;
            }

            ProcessSaveAsync();
        }

        private void tbQty_GotFocus(System.Object sender, System.EventArgs e)
        {
            // The static flag stops the focus event from starting a second save while one is
            // running. It is cleared by the action given to ProcessSaveAsync, which is passed for
            // both outcomes, or at once when no box check is needed.
            if (static_tbQty_GotFocus_bInRoutine)
            {
                return;
            }

            static_tbQty_GotFocus_bInRoutine = true;
            if (bCheckPackTare && GlobalInfo.Codes.BoxFlagSet)
            {
                ProcessSaveAsync(() => { static_tbQty_GotFocus_bInRoutine = false; });
            }
            else
            {
                static_tbQty_GotFocus_bInRoutine = false;
            }
        }

        private void tbQty_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' || e.KeyChar == '\n')
            {
                // With InputAutoSave, Enter or newline is consumed, and the save runs through
                // RunUiDelayed instead of inside the key handler.
                if (GlobalInfo.Info.InputAutoSave)
                {
                    e.Handled = true;
                    SharedOS.RunUiDelayed(() => ProcessSaveAsync(), 1);
                }
            }
        }

        private void ProcessSaveAsync()
        {
            // The no-argument form passes an empty action, so nothing runs after the save.
            ProcessSaveAsync(() => { });
        }

        private void ProcessSaveAsync(Action isTrueOrFalse)
        {
            // The same action is used for both outcomes of the two-action overload.
            ProcessSaveAsync(isTrueOrFalse, isTrueOrFalse);
        }

        private bool LookupStockInItems(string Code, out string msg, out string NewCode)
        {
            msg = string.Empty;
            NewCode = string.Empty;
            // An empty code fails with "Stock Code Required". A direct hit in the items returns
            // true with NewCode left empty, meaning the code itself matched.
            if (string.IsNullOrEmpty(Code))
            {
                msg = "Stock Code Required";
                return false;
            }

            if (GlobalInfo.Items.LookUp(Code))
            {
                return true;
            }

            gmdlUtility.WriteLog("LookupStockInItems Items.Lookup failed to find: " + Code);
            // If the last scan resolved to this stock code, code-table entries for the scan are
            // walked, and each entry's stock code is tried against the items. The loop body runs
            // at least once, even when StartLookup fails. For example, a scan mapping first to
            // "A", which is not in the items, and then to "B", which is, ends with NewCode "B".
            if (!string.IsNullOrEmpty(GlobalInfo.Codes.ScanCode) && GlobalInfo.Codes.StockCode == Code)
            {
                bool ok = GlobalInfo.Codes.StartLookup(GlobalInfo.Codes.ScanCode);
                if (ok)
                {
                    gmdlUtility.WriteLog("LookupStockInItems Codes.StartLookup found: " + GlobalInfo.Codes.ScanCode);
                }
                else
                {
                    gmdlUtility.WriteLog("LookupStockInItems Codes.StartLookup failed to find: " + GlobalInfo.Codes.ScanCode);
                }

                bool foundLook = false;
                string matchedCode = string.Empty;
                do
                {
                    foundLook = GlobalInfo.Items.LookUp(GlobalInfo.Codes.StockCode);
                    if (foundLook)
                    {
                        matchedCode = GlobalInfo.Codes.StockCode;
                        gmdlUtility.WriteLog("LookupStockInItems Items.LookUp found: " + GlobalInfo.Codes.ScanCode);
                    }
                    else
                    {
                        gmdlUtility.WriteLog("LookupStockInItems Items.LookUp failed to find: " + GlobalInfo.Codes.ScanCode);
                    }

                    // The cursor is advanced even after a match, so the matching stock code has to
                    // be read before NextMatch moves past it. After the loop, the saved code is
                    // used rather than whatever the cursor now points to.
                    GlobalInfo.Codes.NextMatch();
                }
                while (!foundLook && !GlobalInfo.Codes.EOF);

                GlobalInfo.Codes.CloseLookup();
                if (foundLook)
                {
                    NewCode = matchedCode;
                    gmdlUtility.WriteLog("LookupStockInItems NewCode =  " + GlobalInfo.Codes.ScanCode);
                    return true;
                }
            }

            // With StockCheck on, a code missing from the items is refused outright.
            if (GlobalInfo.Options.StockCheck)
            {
                msg = "Stock code not found";
                gmdlUtility.WriteLog("LookupStockInItems returned Stock code not found.");
                return false;
            }

            // Otherwise a code found in the stock master is accepted with NewCode empty; anything
            // else fails with "Invalid stock code".
            if (!GlobalInfo.StockLookup.Lookup(Code))
            {
                msg = "Invalid stock code";
                gmdlUtility.WriteLog("LookupStockInItems returned Invalid stock code: " + Code);
                return false;
            }

            return true;
        }
    }
}
