/*
 * Builds the item-entry screen's chain of scan fields and Save/Reset buttons, then carries an
 * entered quantity through to saving it. ProcessQty sets the quantity values and gathers any bin,
 * lot, serial and pallet prompts into one multi-input dialog. It either shows that dialog, saving
 * on accept, or checks other picks and saves straight away. SaveQuantity verifies lot/bin stock,
 * updates pick info, optionally transfers bins, updates once per carton, prints labels and creates
 * carton license plates. EndTareAsync and EndPackAsync collect pallet or pack details into saved
 * options before closing the tare or pack through callbacks. Work passes through form fields (Lot,
 * Bin, Serial, Weight, Quantity, Cartons) and GlobalInfo, so the order in which they are set and
 * cleared matters.
 */
using System;
using System.ComponentModel;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Windows.Forms;

namespace SelbeNo
{
    public partial class gfrmItems : FormBase, IWideMode
    {
        /// <summary>
        /// Fields are created through cChain one after another. A first-scan field (serial, lot or
        /// bin) is created before the stock code and recorded in FirstField; otherwise FirstField
        /// stays Stock. FirstScan holds a single value, so at most one of the three first-scan
        /// blocks below runs.
        /// </summary>
        private void SetupFullEntry()
        {
            bAlternateLot = GlobalInfo.Info.IsYes("AlternateLot", "", GlobalInfo.gblProgram);
            // Serials become optional only when serial capture is set to Accept; every other
            // capture setting leaves them required.
            cChain.SerialsOptional = (GlobalInfo.Options.SerialCapture == clsOptions.eSerials.Accept);
            mainPanelHolder.Controls.Add(cChain.CreateMainPanel());
            FirstField = eCurrentField.Stock;
            // Serial-first needs capture set to Yes or Validate. If FirstScan is serial but
            // capture is anything else, the later serial block is also skipped because it requires
            // FirstScan to differ from serial. In that case no serial box is created at all.
            if (GlobalInfo.Options.SerialCapture == clsOptions.eSerials.Yes | GlobalInfo.Options.SerialCapture == clsOptions.eSerials.Validate)
            {
                if (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eSerial)
                {
                    tbSerial = cChain.CreateTB(eFieldType.Serial);
                    FirstField = eCurrentField.Serial;
                    cChain.SerialsUseOnHand = true;
                }
            }
            if (GlobalInfo.Options.LotCapture == clsOptions.eLots.Yes | GlobalInfo.Options.LotCapture == clsOptions.eLots.Validate)
            {
                if (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eLot)
                {
                    tbLot = cChain.CreateTB(eFieldType.Lot);
                    FirstField = eCurrentField.Lot;
                    cChain.SerialsUseOnHand = true;
                }
            }
            // A bin-first box is made only when bins are required. Without that requirement
            // FirstField stays whatever an earlier block or the default set.
            if (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eBin & GlobalInfo.Options.BinsRequired())
            {
                tbBin = cChain.CreateTB(eFieldType.Bin);
                FirstField = eCurrentField.Bin;
            }
            tbStock = cChain.CreateStockCode(string.Empty, string.Empty, GlobalInfo.Info.TextDescription);
            // This is the ordinary bin box, placed after the stock code. The FirstScan test stops
            // a second bin box when the bin was already created as the first field.
            if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eBin & GlobalInfo.Options.BinsRequired())
            {
                tbBin = cChain.CreateTB(eFieldType.Bin);
            }
            // A later serial box needs item serials on, a non-zero capture setting that is not
            // Simple, and serial not already used as the first field.
            if (GlobalInfo.Info.Serials & GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eSerial & GlobalInfo.Options.SerialCapture != 0 & GlobalInfo.Options.SerialCapture != clsOptions.eSerials.Simple)
            {
                tbSerial = cChain.CreateTB(eFieldType.Serial);
            }
            if (GlobalInfo.Info.Lots & GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eLot & GlobalInfo.Options.LotCapture != 0)
            {
                // When the alternate lot option is on, the lot box is narrower (92 instead of
                // 100). This leaves room for the Alt button added at x 175 on the same panel.
                tbLot = cChain.CreateTB(eFieldType.Lot, "Lot", "Lot", bAlternateLot ? 92 : 100);
                if (bAlternateLot)
                {
                    btnLot = EntryButton("Lot", "Alt", 175, (Panel)tbLot.Parent);
                    // The Alt button is taken out of tab navigation and given a high tab index, so
                    // tabbing moves between the entry fields instead of landing on it.
                    btnLot.TabStop = false;
                    btnLot.TabIndex = 999;
                }
            }

            // A second, stocking-unit quantity field is added only when split UOM is set to Yes.
            // It is created before the main quantity field.
            if (GlobalInfo.Options.SplitUOM == clsOptions.eSplitUOM.Yes)
            {
                tbStkQty = cChain.CreateQty(false, "StkQty");
                tbStkQty.Caption = "Stocking Qty:";
            }

            tbQty = cChain.CreateQty(false);
            if (bQtyIsWeight)
            {
                tbQty.Caption = "Weight";
            }
            // The zero button appears only when sZeroAllowed is exactly "Button".
            tbQty.DisplayZeroButton(sZeroAllowed == "Button");

            // Save and Reset go on the cartons panel when cartons are entered, on a panel of their
            // own for long quantities, and otherwise on the quantity panel. Entering cartons also
            // forces Combine to SeparateItems.
            if (GlobalInfo.Info.LongQty | GlobalInfo.Info.InputCartons)
            {
                if (GlobalInfo.Info.InputCartons)
                {
                    tbCartons = cChain.CreateQty(false, "Cartons", false);
                    tbCartons.UOMDisplay = false;
                    tbCartons.Caption = GlobalInfo.Info.CartonLabel;
                    btnSave = EntryButton("Save", "Save", 135, (Panel)tbCartons.Parent);
                    btnClear = EntryButton("Reset", "Clr", 175, (Panel)tbCartons.Parent);
                    GlobalInfo.Info.Combine = gclsInfo.eCombine.SeparateItems;
                }
                else
                {
                    Panel tp = cChain.CreatePanel("SaveBtns");
                    tp.Enabled = true;
                    btnSave = EntryButton("Save", "Save", 135, tp);
                    btnClear = EntryButton("Reset", "Clr", 175, tp);
                }
            }
            else
            {
                btnSave = EntryButton("Save", "Save", 135, (Panel)tbQty.Parent);
                btnClear = EntryButton("Reset", "Clr", 175, (Panel)tbQty.Parent);
            }

            cChain.PostActive = true;

            // The main panel's height is the row count times the quantity row's height plus
            // border, less one border. A text description adds a row. For example, 5 rows of
            // height 30 with border 2 give 5 * 32 - 2 = 158.
            int cnt = cChain.PanelCount;
            if (GlobalInfo.Info.TextDescription)
                cnt += 1;

            cChain.MainPanel.Height = (cnt * (tbQty.Parent.Height + GlobalInfo.HeightBorder)) - GlobalInfo.HeightBorder;
            // The panels are spread over that height, and the item grid is placed below the
            // finished panel, so this must run after every field is created.
            Window.VDistribute(cChain.PanelList, cChain.MainPanel.Height);

            dgItems.Top = Window.Below(cChain.MainPanel);
        }

        /// <summary>
        /// Creates a button, adds it to the given panel, and places it at x offset Point on the
        /// panel's first row. Its name is "btn" plus Name. It is also registered with cChain.AddBTN
        /// so the chain knows about it.
        /// </summary>
        private Button EntryButton(string Name, string Text, int Point, Panel tp)
        {
            Button btn = new Button();
            tp.Controls.Add(btn);

            btn.Location = cChain.Point(Point, 0);
            btn.Name = "btn" + Name;
            btn.Size = cChain.SizeH(35);
            btn.Font = cChain.SizedFont(btn);
            btn.Text = Text;
            cChain.AddBTN(btn, tp);

            return btn;
        }

        /// <summary>
        /// Builds the header from the status header text. Staged bin transfers add " - Pulling" or
        /// " - Put Away", and when weight is calculated the running weight is appended with two
        /// decimals, e.g. 12.5 becomes " - 12.50". The window title is set separately from status.
        /// </summary>
        private void RefreshHeader()
        {
            string s = GlobalInfo.Status.Header();
            if (GlobalInfo.gblProgram == gclsInfo.eProgram.eStagedBinTransfers)
            {
                if (GlobalInfo.gblDirection == GlobalInfo.Direction.Pulling)
                {
                    s = s + " - Pulling";
                }
                else
                {
                    s = s + " - Put Away";
                }
            }
            if (GlobalInfo.Details.CalcWeight)
            {
                s = s + " - " + GlobalInfo.Details.GetWeight().ToString("F2");
            }

            lblHeader.Text = s;

            this.Text = GlobalInfo.Status.Title();
        }

        /// <summary>
        /// Prompts only when option Code/SubCode has no saved value (null or empty), and only if
        /// Check equals CheckCode. It returns false when a value already exists or the check fails.
        /// True means the shared Input box is now showing and the answer arrives through its
        /// events.
        /// </summary>
        private bool ShowInputBoxIfNotExists(string Msg, eCurrentField Field, string Check, string CheckCode, string Code, string SubCode)
        {
            return string.IsNullOrEmpty(GlobalInfo.Options.ReadOption(Code, SubCode)) ? ShowInputBox(Msg, Field, Check == CheckCode) : false;
        }

        /// <summary>
        /// Same as the overload above, but with the check already reduced to a bool.
        /// </summary>
        private bool ShowInputBoxIfNotExists(string Msg, eCurrentField Field, bool Check, string Code, string SubCode)
        {
            return string.IsNullOrEmpty(GlobalInfo.Options.ReadOption(Code, SubCode)) ? ShowInputBox(Msg, Field, Check) : false;
        }

        private bool ShowInputBox(string Msg, eCurrentField Field, string Check, string CheckCode)
        {
            return ShowInputBox(Msg, Field, Check == CheckCode);
        }

        /// <summary>
        /// Uses the shared Input box. If no field is pending (Field is 0), the field goes into
        /// Field; otherwise it goes into NewField so the pending field is kept. The prompt is
        /// required. Returning true tells the caller the answer will come later, so it should stop
        /// its own flow.
        /// </summary>
        private bool ShowInputBox(string Msg, eCurrentField Field, bool Check)
        {
            if (!Check)
                return false;

            SaveFocus();
            if (Input.Field == 0)
            {
                Input.Field = (int)Field;
            }
            else
            {
                Input.NewField = (int)Field;
            }
            Input.Message = "Enter " + Msg + " :";
            Input.Required = true;
            Input.Show();

            return true;
        }

        /// <summary>
        /// When a value is already saved, IsFalse runs at once and synchronously. Otherwise the
        /// async prompt decides which callback runs.
        /// </summary>
        private void ShowInputBoxIfNotExistsAsync(string Msg, eCurrentField Field, string Check, string CheckCode, string Code, string SubCode, Action IsTrue, Action IsFalse)
        {
            if (string.IsNullOrEmpty(GlobalInfo.Options.ReadOption(Code, SubCode)))
            {
                ShowInputBoxAsync(Msg, Field, Check == CheckCode, IsTrue, IsFalse);
            }
            else
            {
                IsFalse();
            }
        }

        /// <summary>
        /// True when option Code/SubCode has no saved value, meaning null or empty.
        /// </summary>
        private bool IfNotExists(string Code, string SubCode)
        {
            return string.IsNullOrEmpty(GlobalInfo.Options.ReadOption(Code, SubCode));
        }

        /// <summary>
        /// Bool-check form of the async helper: IsFalse runs immediately when a saved value exists.
        /// </summary>
        private void ShowInputBoxIfNotExistsAsync(string Msg, eCurrentField Field, bool Check, string Code, string SubCode, Action IsTrue, Action IsFalse)
        {
            if (string.IsNullOrEmpty(GlobalInfo.Options.ReadOption(Code, SubCode)))
            {
                ShowInputBoxAsync(Msg, Field, Check, IsTrue, IsFalse);
            }
            else
            {
                IsFalse();
            }
        }

        private void ShowInputBoxAsync(string Msg, eCurrentField Field, string Check, string CheckCode, Action IsTrue, Action IsFalse)
        {
            ShowInputBoxAsync(Msg, Field, Check == CheckCode, IsTrue, IsFalse);
        }

        /// <summary>
        /// A failed check calls IsFalse synchronously. Otherwise a fresh clsInputBox is built for
        /// each call and wired to the same Input_Accepted and Input_Cancelled handlers as the
        /// shared box. It is added to the form's controls and set up before the field and message
        /// are filled in. ShowDialogAsync then receives IsTrue and IsFalse.
        /// </summary>
        private void ShowInputBoxAsync(string Msg, eCurrentField Field, bool Check, Action IsTrue, Action IsFalse)
        {

            // setup async input box
            // if field = 0 then normal else set to NewField
            if (!Check)
            {
                IsFalse();
                return;
            }

            clsInputBox asyncInput = new clsInputBox();
            asyncInput.Accepted += new clsInputBox.clsInputBoxEventHandler(Input_Accepted);
            asyncInput.Cancelled += new clsInputBox.clsInputBoxEventHandler(Input_Cancelled);

            Action clearInput = delegate ()
            {
                asyncInput = null;
            };

            this.Controls.Add(asyncInput);
            asyncInput.Setup();
            SaveFocus();
            if (asyncInput.Field == 0)
            {
                asyncInput.Field = (int)Field;
            }
            else
            {
                asyncInput.NewField = (int)Field;
            }
            asyncInput.Message = "Enter " + Msg + " :";
            asyncInput.Required = true;
            asyncInput.Enabled = true;
            asyncInput.ShowDialogAsync(IsTrue, IsFalse);
        }

        /// <summary>
        /// Returns true when the license plate check fails, so callers treat true as an error.
        /// </summary>
        private bool CheckLP(string lp, eLPCheck LPCheck, string TarePack)
        {
            return CheckLP(lp, LPCheck, TarePack, true);
        }

        /// <summary>
        /// With LPCheck None nothing is checked and false is returned. Otherwise the plate must
        /// parse for "Validate". With an Order check, its sales order must also equal Status.Extra.
        /// Each failure shows a message prefixed with TarePack and returns true.
        /// </summary>
        private bool CheckLP(string lp, eLPCheck LPCheck, string TarePack, bool Close)
        {
            bool lpCheckError = false;
            if (LPCheck != eLPCheck.None)
            {
                if (AskQuery.ParseLPQuery(lp, "Validate"))
                {
                    if (LPCheck == eLPCheck.Order & GlobalInfo.Status.Extra != AskQuery.SalesOrder)
                    {
                        Window.mBoxError(TarePack + " license plate does not match sales order");
                        lpCheckError = true;
                    }
                }
                else
                {
                    Window.mBoxError(TarePack + " license plate does not exist");
                    lpCheckError = true;
                }
            }

            return lpCheckError;
        }

        /// <summary>
        /// The option key is the two words joined, e.g. "Pallet" and "Tracking" give
        /// "PalletTracking", stored under subcode Number.
        /// </summary>
        private void SaveInput(string PalletOrPack, string TrackingOrMark, string Number, string Input)
        {
            string Code = PalletOrPack + TrackingOrMark;

            GlobalInfo.Options.SaveOption(Code, Number, Input);
            if ((sPalletLPCreate == TrackingOrMark))
            {
                // if the tracking is being used to create a new license plate,
                //    then save the LP entry in .PalletLP, so that it is easy
                //    to access when saving the LP detail information
                GlobalInfo.Options.PalletLP = Input;
            }
        }

        private void EndTareAsync(Action onReturn)
        {
            EndTareAsync(true, onReturn, null);
        }

        private void EndTareAsync(bool closeTare, Action onReturn)
        {
            EndTareAsync(closeTare, onReturn, null);
        }

        /// <summary>
        /// An already closed tare needs nothing, so onReturn runs at once. Otherwise a multi-input
        /// dialog is built for the pallet details, and each accepted item saves its value under the
        /// current tare number.
        /// </summary>
        private void EndTareAsync(bool closeTare, Action onReturn, Action onCancel)
        {
            string SubCode = string.Empty;

            if ((GlobalInfo.Options.TareStatus == clsOptions.eStatus.eStatusClosed))
            {
                onReturn?.Invoke();
                return;
            }

            gfrmInputMany PalletInput;

            Action<string> arr = delegate (string Match)
            {
                GlobalInfo.Options.SaveOption("PalletTracking", SubCode, Match);
                SaveInput("Pallet", "Tracking", SubCode, Match);
            };

            Action<string> ass = delegate (string Match)
            {
                GlobalInfo.Options.SaveOption("PalletMark", SubCode, Match);
                SaveInput("Pallet", "Mark", SubCode, Match);
            };

            Action<string> asu = delegate (string Match)
            {
                GlobalInfo.Options.SaveOption("PalletCode", SubCode, Match);
                SaveInput("Pallet", "Code", SubCode, Match);
            };

            Action<string> apf = delegate (string Match)
            {
                SaveInput("Pallet", "Weight", SubCode, Match);
            };

            Action<string> aph = delegate (string Match)
            {
                SaveInput("Pallet", "Dimensions", SubCode, Match);
            };

            gfrmInputManyItem newItem;

            // SubCode is assigned the tare number before any handler can run. The save delegates
            // above capture the variable, so they read this value when an item is accepted.
            SubCode = GlobalInfo.Options.CurrentTare.ToString();
            // Accepting runs SaveInputOptions, which closes the tare if asked and continues with
            // onReturn. Cancelling only drops the dialog reference, so the tare stays open and
            // onReturn is not run.
            PalletInput = new gfrmInputMany(this, "Enter Pallet Information", delegate ()
            {
                SaveInputOptions(closeTare, onReturn);
            }, delegate ()
            {
                PalletInput = null;
            });

            PalletInput.Text = GlobalInfo.Translation.Translate("Tare Details");

            // Tracking is asked in "open" mode when nothing is saved yet for this tare, or in
            // close mode when the tare is being closed. The validator accepts only integers, so
            // "12a" is refused.
            if ((IfNotExists("PalletTracking", SubCode) && sPalletTracking == "open") || (sPalletTracking == CLOSE && closeTare))
            {

                newItem = new gfrmInputManyItem("Tracking Number", true, null, eFieldType.Plate, arr, null);
                newItem.OnValidate = (string s, CancelEventArgs ev) => ev.Cancel = !int.TryParse(s, out int _);
                PalletInput.Items.Add(newItem);
            }

            // Mark is asked only in close mode, while closing, and when no mark is saved yet for
            // this tare. It must also parse as an integer.
            if ((IfNotExists("PalletMark", SubCode) && sPalletMark == CLOSE && closeTare))
            {

                newItem = new gfrmInputManyItem("Mark", true, null, eFieldType.Other, ass, null);
                newItem.OnValidate = (string s, CancelEventArgs ev) => ev.Cancel = !int.TryParse(s, out int _);
                PalletInput.Items.Add(newItem);
            }

            if (sPalletCode == CLOSE && closeTare)
            {
                PalletInput.Items.Add(new gfrmInputManyItem("Code", true, null, eFieldType.Other, asu, null));
            }

            // In close mode, weight uses a scale-aware item unless scale selection is disabled, in
            // which case a plain text item is used.
            if (sPalletWeight == CLOSE & closeTare)
            {
                if (GlobalInfo.Info.ScaleSelection != gclsInfo.eScaleSelection.Disable)
                {
                    PalletInput.Items.Add(new gfrmInputManyWeightItem("Weight", true, null, eFieldType.Other, apf, null));
                }
                else
                {
                    PalletInput.Items.Add(new gfrmInputManyItem("Weight", true, null, eFieldType.Other, apf, null));
                }
            }

            if (sPalletDimensions == CLOSE & closeTare)
            {
                PalletInput.Items.Add(new gfrmInputManyItem("Dimensions", true, null, eFieldType.Other, aph, null));
            }

            // With nothing to ask, the dialog is never shown. The tare is closed (when closeTare)
            // and onReturn runs synchronously.
            if (PalletInput.Items.Count > 0)
            {
                PalletInput.Show();
            }
            else
            {
                if (closeTare)
                {
                    CloseTare(CLOSE);
                }

                onReturn?.Invoke();
            }
        }

        /// <summary>
        /// The pallet details were saved by their own items when accepted. What is left is what
        /// EndTareAsync does when there is nothing to ask: close the tare, then carry on.
        /// </summary>
        private void SaveInputOptions(bool closeTare, Action onReturn)
        {
            if (closeTare)
            {
                CloseTare(CLOSE);
            }

            onReturn?.Invoke();
        }

        /// <summary>
        /// Ends the open pack: asks the pack details set to be captured at close (tracking when
        /// packages are tracked, then mark, code, weight and dimensions), as the Input chain in
        /// Input_Accepted does, then closes the pack and runs onReturn. A closed pack needs
        /// nothing more.
        /// </summary>
        private void EndPackAsync(Action onReturn)
        {
            if (GlobalInfo.Options.PackStatus == clsOptions.eStatus.eStatusClosed)
            {
                onReturn?.Invoke();
                return;
            }

            // Pack details are saved under the current pack number. The accept callback closes the
            // pack and continues; cancel leaves the pack open.
            string SubCode = GlobalInfo.Options.CurrentPack.ToString();
            gfrmInputMany PackInput = null;
            PackInput = new gfrmInputMany(this, "Enter Pack Information", delegate ()
            {
                ClosePack();
                onReturn?.Invoke();
            }, delegate ()
            {
                PackInput = null;
            });
            PackInput.Text = GlobalInfo.Translation.Translate("Pack Details");

            gfrmInputManyItem newItem;
            // Pack tracking is asked whenever package tracking is on, even if a value is already
            // saved. Mark, by contrast, is skipped once saved.
            if (bPackageTracking)
            {
                newItem = new gfrmInputManyItem("Tracking Number", true, null, eFieldType.Plate, s => GlobalInfo.Options.SaveOption("PackTracking", SubCode, s), null);
                newItem.OnValidate = PackTrackingInput_Validating;
                PackInput.Items.Add(newItem);
            }

            if (IfNotExists("PackMark", SubCode) && sPackMark == CLOSE)
            {
                newItem = new gfrmInputManyItem("Mark", true, null, eFieldType.Other, s => GlobalInfo.Options.SaveOption("PackMark", SubCode, s), null);
                newItem.OnValidate = PackMarkInput_Validating;
                PackInput.Items.Add(newItem);
            }

            if (sPackCode == CLOSE)
            {
                PackInput.Items.Add(new gfrmInputManyItem("Code", true, null, eFieldType.Other, s => GlobalInfo.Options.SaveOption("PackCode", SubCode, s), null));
            }

            if (sPackWeight == CLOSE)
            {
                PackInput.Items.Add(new gfrmInputManyItem("Weight", true, null, eFieldType.Other, s => GlobalInfo.Options.SaveOption("PackWeight", SubCode, s), null));
            }

            if (sPackDimensions == CLOSE)
            {
                // Dimensions go through DimensionsInput_Accepted rather than a direct option save
                // like the other pack items.
                PackInput.Items.Add(new gfrmInputManyItem("Dimensions", true, null, eFieldType.Other, DimensionsInput_Accepted, null));
            }

            if (PackInput.Items.Count > 0)
            {
                PackInput.Show();
            }
            else
            {
                ClosePack();
                onReturn?.Invoke();
            }
        }

        private void ClosePack()
        {
            PackStatusClosed();
        }

        /// <summary>
        /// Acts only for the CLOSE value. Verification labels are saved first when the Verify
        /// tables are enabled. UpdateTareLP must run before PalletLP is cleared, because it reads
        /// that plate. Focus then moves to the next field if SetNextField allows it.
        /// </summary>
        private void CloseTare(string CheckValue)
        {
            if (CheckValue != CLOSE)
                return;

            if (GlobalInfo.Info.IsValue("Verify", "Tables", string.Empty, gclsInfo.eProgram.eVerify))
            {
                gmdlLabels.SaveVerification(gmdlLabels.eLabelType.eLabelTare);
            }

            UpdateTareLP();
            GlobalInfo.Options.TareStatus = clsOptions.eStatus.eStatusClosed;
            GlobalInfo.Options.PalletLP = string.Empty;
            RefreshHeader();
            if (SetNextField(true))
            {
                CurrentField = NextField;
                SetFocus();
            }
        }

        /// <summary>
        /// With no pallet plate recorded there is nothing to update. Otherwise each detail line of
        /// the current tare, with its stock code, lot, serial and quantity, is added to the plate
        /// list. The list is then posted as a "ClearAdd" detail under the pallet plate.
        /// </summary>
        private void UpdateTareLP()
        {
            if (string.IsNullOrEmpty(GlobalInfo.Options.PalletLP))
                return;

            GlobalInfo.Details.LookUpTare(GlobalInfo.Options.CurrentTare);
            // EOF is tested before NextMatch, so the loop stops as soon as the lookup has no more
            // matching details.
            while (!GlobalInfo.Details.EOF())
            {
                GlobalInfo.Details.NextMatch();
                GlobalInfo.Items.ReadItem(GlobalInfo.Details.Item);
                Post.Clear();
                var tmpV = new Post.PlateInfo();
                tmpV.StockCode = GlobalInfo.Items.StockCode;
                tmpV.Lot = GlobalInfo.Details.Lot;
                tmpV.Serial = GlobalInfo.Details.Serial;
                tmpV.Quantity = GlobalInfo.Details.Quantity;
                Post.PlateList.Add(tmpV);
            }

            Post.ParentPlate = GlobalInfo.Options.PalletLP;
            Post.Action = "ClearAdd";
            GlobalInfo.gblMessage.ShowMessage("Updating pallet license plate");
            Post.PerformLPDetail();
            GlobalInfo.gblMessage.HideMessage();
        }

        /// <summary>
        /// Skipped (true) when verification is off for the program or the item uses neither lots
        /// nor bins. An empty Bin is replaced by the default bin option, which is read only once
        /// and cached through DefaultBinChecked. This writes the form's Bin field.
        /// </summary>
        private bool VerifyQty()
        {
            if (!GlobalInfo.Info.GetVerify(GlobalInfo.gblProgram))
                return true;

            if (GlobalInfo.Items.Lots != gclsInfo.eYesNo.Yes & GlobalInfo.Items.Bins != gclsInfo.eYesNo.Yes)
            {
                return true;
            }

            if (string.IsNullOrEmpty(Bin))
            {
                if (!DefaultBinChecked)
                {
                    DefaultBin = GlobalInfo.Options.ReadOption("Option", "BinDefault");
                    DefaultBinChecked = true;
                }
                Bin = DefaultBin;
            }

            return gmdlLots.VerifyLotBinQty(GlobalInfo.Items.Warehouse, GlobalInfo.Items.StockCode, Lot, Bin, Quantity, GlobalInfo.Items.Extra, GlobalInfo.Items.Line);
        }

        private void SaveQuantity()
        {
            SaveQuantity(true);
        }

        private void SaveQuantity(bool PerformLoadData)
        {
            SaveQuantity(PerformLoadData, false);
        }

        /// <summary>
        /// Stops early if the lot/bin quantity check or the pick info update fails. The lot, bin,
        /// serial and weight are copied into Details before UpdatePickInfo so the update sees them.
        /// </summary>
        private void SaveQuantity(bool PerformLoadData, bool retainGobals)
        {
            if (!VerifyQty())
                return;

            GlobalInfo.Details.Lot = Lot;
            GlobalInfo.Details.Bin = Bin;
            GlobalInfo.Details.EnteredBin = Bin;
            GlobalInfo.Details.Serial = Serial;
            GlobalInfo.Details.Weight = Weight;
            if (!gmdlMain.UpdatePickInfo(Quantity, Serial, Bin, sTransferBin, Lot))
                return;

            // For a bin transfer, the reference is the fixed value unless sBinTransferRef names a
            // source: formatted or raw sales order, employee, or device user. The quantity is
            // converted to the item's UOM. After a successful transfer, Bin becomes the transfer
            // bin, so the quantity update and labels use it.
            if (bPerformTransfer)
            {
                string tempTransferRef = sBinTransferFixedRef;
                switch (sBinTransferRef ?? "")
                {
                    case "SODisplay":
                        {
                            tempTransferRef = GlobalInfo.Info.SOKey.FormatValue(GlobalInfo.Items.Extra);
                            break;
                        }

                    case "SOKey":
                        {
                            tempTransferRef = GlobalInfo.Items.Extra;
                            break;
                        }

                    case "Employee":
                        {
                            tempTransferRef = GlobalInfo.Info.Employee;
                            break;
                        }

                    case "Device":
                        {
                            tempTransferRef = gmdlUtility.DeviceUserName;
                            break;
                        }
                }

                if (!gmdlMain.BinTransferOnPick(GlobalInfo.StockLookup.ConvertUOM(Quantity, GlobalInfo.Items.UOM), Bin, sTransferBin, Lot, tempTransferRef, bPerformEnhancedTransfer))
                    return;

                GlobalInfo.Details.Bin = sTransferBin;
                Bin = sTransferBin;
            }

            // The tare status is read before the updates, so the check at the end compares against
            // the status as it was when the save began.
            var tareStatusOpen = GlobalInfo.Options.TareStatus;

            // Cartons below 1 count as 1. The loop runs while i < Cartons, once per carton, e.g. 3
            // cartons update QuantityPer three times. A fractional 2.5 also runs three times (i =
            // 0, 1, 2).
            if (Cartons < 1m)
                Cartons = 1m;

            for (int i = 0; i < Cartons; i++)
            {
                if (gmdlMain.UpdateQty(QuantityPer, StockingQtyPer, Bin))
                {
                    // With more than one carton, the pack is closed after each successful update,
                    // so each carton ends a pack.
                    if (Cartons > 1m)
                        ClosePack();

                    if (bLabelsOnline)
                        PrintLabels();

                    if (PerformLoadData)
                    {
                        if (GlobalInfo.Items.Kit)
                            GlobalInfo.Items.ParentView = GlobalInfo.Items.ParentLine;
                        LoadData();
                    }
                }
            }

            CheckCartonLP();

            // Unless the caller keeps them, lot, bin, serial and weight are cleared so the next
            // entry starts empty.
            if (!retainGobals)
            {
                Lot = string.Empty;
                Bin = string.Empty;
                Serial = string.Empty;
                Weight = 0m;
            }

            // In "open" tracking mode, a tare that was closed when the save began gets a new
            // pallet details prompt. It is passed closeTare false so it does not close, and the
            // next first-field focus is skipped.
            if (sPalletTracking == "open" & tareStatusOpen == clsOptions.eStatus.eStatusClosed)
            {
                // skip closing tare just because tare input came back
                cChain.SkipNextFirstFocus = true;
                EndTareAsync(false, null); // to prevent closing tare
            }
        }

        /// <summary>
        /// Creates license plates only in receiving, when carton plates are enabled with a basis
        /// other than None. It is also skipped when a plate is in use and the stock code does not
        /// require one.
        /// </summary>
        private void CheckCartonLP()
        {
            if (GlobalInfo.gblProgram != gclsInfo.eProgram.eReceiving)
                return;

            if (CartonLP == LPBasis.None | !bCartonLP)
                return;

            if ((bLPInUse & GlobalInfo.StockLookup.LPRequired == gclsStockCodes.eYesNo.No))
                return;

            decimal Qty = Quantity;
            // Each plate holds the whole quantity, or the carton quantity for a Carton basis.
            // Below 1 it falls back to QuantityPer.
            decimal PlateQty = Quantity;
            if (CartonLP == LPBasis.Carton)
                PlateQty = GlobalInfo.StockLookup.CartonQty();
            if (PlateQty < 1m)
                PlateQty = QuantityPer;

            GlobalInfo.gblMessage.ShowMessage("Creating license plates");
            // Qty counts down by PlateQty per plate, e.g. 10 with carton quantity 4 makes plates
            // while Qty is 10, 6 and 2, so three plates. A posting error at any step sets Qty to 0
            // and ends the loop.
            while (Qty > 0m)
            {
                Post.Clear();
                Post.Container = sLPContainer;
                Post.PO = GlobalInfo.Items.Extra;
                Post.Warehouse = GlobalInfo.Items.Warehouse;
                GlobalInfo.WhseLookup.Lookup(GlobalInfo.Items.Warehouse);
                // Bin is sent only for warehouses that use bins, falling back to the item's bin
                // when none was entered.
                if (GlobalInfo.WhseLookup.Bins)
                {
                    Post.Bin = Bin;
                    if (string.IsNullOrEmpty(Bin))
                    {
                        Post.Bin = GlobalInfo.Items.Bin;
                    }
                }
                Post.PerformLPMaster();
                if (!Window.mBoxPostError())
                {
                    Post.Plate = string.Empty;
                    Post.StockCode = GlobalInfo.Items.StockCode;
                    Post.Quantity = PlateQty;
                    Post.Lot = Lot;
                    Post.Serial = Serial;
                    Post.PerformLPDetail();
                    if (!Window.mBoxPostError())
                    {
                        Post.LabelType = "LICENSE PLATE";
                        // After the detail posts, the plate label is printed for the master plate
                        // just created.
                        Post.Plate = Post.ParentPlate;
                        Post.PerformEDISCL();
                        if (Window.mBoxPostError())
                        {
                            Qty = 0m;
                        }
                        else
                        {
                            Qty = Qty - PlateQty;
                        }
                    }
                    else
                    {
                        Qty = 0m;
                    }
                }
                else
                {
                    Qty = 0m;
                }
            }

            GlobalInfo.gblMessage.HideMessage();
        }

        /// <summary>
        /// The label type and document key depend on the program: purchase order, sales order or
        /// job. Any other program sets no label type here. Lot, bin, serial and quantity come from
        /// Details, so this must run after Details is filled. A failure is reported with a
        /// program-prefixed title, e.g. "Picking label printing error".
        /// </summary>
        private void PrintLabels()
        {
            Post.Clear();
            string errorDescription = " label printing error";
            switch (GlobalInfo.gblProgram)
            {
                case gclsInfo.eProgram.eReceiving:
                    {
                        Post.LabelType = "PURCHASE ORDER";
                        Post.PO = GlobalInfo.Items.Extra;
                        Post.AddExtra("SerialCheck", "No");
                        Post.AddExtra("LotCheck", "No");
                        errorDescription = "Receiving" + errorDescription;
                        break;
                    }

                case gclsInfo.eProgram.ePicking:
                    {
                        Post.LabelType = "ORDER PICK";
                        Post.SO = GlobalInfo.Items.Extra;
                        errorDescription = "Picking" + errorDescription;
                        break;
                    }

                case gclsInfo.eProgram.eBulkJobIssues:
                    {
                        Post.LabelType = "JOB ISSUE";
                        Post.Job = GlobalInfo.Items.Extra;
                        errorDescription = "Job issue" + errorDescription;
                        break;
                    }
            }

            Post.ID = GlobalInfo.Status.ID;
            Post.StockCode = GlobalInfo.Items.StockCode;
            Post.Warehouse = GlobalInfo.Items.Warehouse;
            Post.Lot = GlobalInfo.Details.Lot;
            Post.Bin = GlobalInfo.Details.Bin;
            Post.Serial = GlobalInfo.Details.Serial;
            Post.Quantity = GlobalInfo.Details.Quantity;
            Post.Line = GlobalInfo.Items.Line;
            GlobalInfo.gblMessage.ShowMessage("Printing Label");

            Post.PerformEDISCL();
            GlobalInfo.gblMessage.HideMessage();

            if (!string.IsNullOrEmpty(Post.ErrorMessage))
            {
                Window.mBoxError(Post.ErrorMessage, errorDescription);
            }

        }

        /// <summary>
        /// In weight mode the entered value is a weight: e.g. 2.35 sets Weight to 2.35, QuantityPer
        /// to 1, and returns 1 as the quantity. Otherwise the value is returned unchanged.
        /// </summary>
        private decimal CheckQtyIsWeight(decimal Quantity)
        {
            if (bQtyIsWeight)
            {
                Weight = Quantity;
                QuantityPer = 1m;
                return 1m;
            }
            else
            {
                return Quantity;
            }
        }

        /// <summary>
        /// With ChangeQty set, the entry is a new total and only the difference is saved: 12
        /// entered with 8 counted gives 4. The flag is reset after one use. All per-unit values
        /// start equal to the quantity, with one carton.
        /// </summary>
        private void ProcessQty(decimal newQuantity, decimal simpleQty)
        {

            // must check if base-item was scanned properly
            if (!GlobalInfo.Items.CheckQuantity(newQuantity))
            {
                return;
            }

            if (ChangeQty)
            {
                Quantity = newQuantity - GlobalInfo.Items.Counted;
                ChangeQty = false;
            }
            else
            {
                Quantity = newQuantity;
            }

            QuantityPer = Quantity;
            StockingQty = Quantity;
            StockingQtyPer = StockingQty;
            Cartons = 1m;
            // Accept saves the quantity and cancel only reports it. Both re-enable the menu
            // because the Ask methods disable it. The order of the Ask calls sets the order of the
            // dialog items.
            var InputBox = new gfrmInputMany(this, GlobalInfo.Translation.Translate("Item Details for") + " " + GlobalInfo.Items.StockCode, delegate ()
            {
                EnableMenu();
                SaveQuantity();
            }, delegate ()
            {
                EnableMenu();
                GlobalInfo.gblMessage.ShowMessage("Entry Cancelled");
            });
            AskBinInputs(InputBox);
            AskLotInputs(InputBox);
            AskSerialInputs(InputBox, simpleQty);
            AskTareInputs(InputBox);

            // is anything to input by user (bin, lot, serial, tare)
            if (InputBox.Items.Count > 0)
            {
                InputBox.Show();
            }
            else
            {
                // Without prompts, other pick lines are updated first. Saving stops if that update
                // fails or if the refreshed stock can no longer cover the quantity.
                EnableMenu();
                gmdlMain.PickUpdate Refresh;
                Refresh = default;
                Refresh.RefreshRequired = false;
                if (!gmdlMain.UpdateOtherPicks(ref Refresh, GlobalInfo.Items.Line, Serial))
                    return;
                if (InsufficentStockPicked(Refresh))
                    return;

                SaveQuantity();
            }
        }

        /// <summary>
        /// When a refresh is needed the data reloads first. The quantity must then fit within the
        /// new available quantity less what is already counted: 5 against 10 available and 7
        /// counted exceeds 3, so an error shows and true is returned.
        /// </summary>
        private bool InsufficentStockPicked(gmdlMain.PickUpdate Refresh)
        {
            if (Refresh.RefreshRequired)
            {
                LoadData();
                if (Quantity > Refresh.NewAvailableQty - GlobalInfo.Items.Counted)
                {
                    Window.mBoxError(UC);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// AskBinInputs, AskLotInputs and AskTareInputs add the bin, lot and pallet number to the
        /// item details box when AskBin, AskLot and AskTare say they are needed, like
        /// AskSerialInputs below.
        /// </summary>
        private void AskBinInputs(gfrmInputMany InputBox)
        {
            if (AskBin(false))
            {
                gfrmInputManyItem input = new gfrmInputManyItem("Enter Bin", true, bAssumeBin ? GlobalInfo.Items.Bin : string.Empty, eFieldType.Bin, BinInput_Accepted, BinInput_Cancelled);
                input.OnValidateTB = BinInput_Validating;
                InputBox.Items.Add(input);
            }
        }

        private void AskLotInputs(gfrmInputMany InputBox)
        {
            if (AskLot(false))
            {
                gfrmInputManyItem input = new gfrmInputManyItem("Enter Lot", true, string.Empty, eFieldType.Lot, LotInput_Accepted, LotInput_Cancelled);
                input.OnValidateTB = LotInput_Validating;
                InputBox.Items.Add(input);
            }
        }

        private void AskTareInputs(gfrmInputMany InputBox)
        {
            if (AskTare(false))
            {
                gfrmInputManyItem input = new gfrmInputManyItem("Enter pallet number", true, string.Empty, eFieldType.Other, TareNumberInput_Accepted, NoOpTareNumber);
                input.OnValidate = TareNumberInput_Validating;
                InputBox.Items.Add(input);
            }
        }

        /// <summary>
        /// Serials already chosen in the current item details box.
        /// </summary>
        private System.Collections.Generic.List<string> sSerialCheck = new System.Collections.Generic.List<string>();

        /// <summary>
        /// The chosen-serial list is cleared for each dialog, so duplicates are caught only within
        /// one entry. The do-while adds at least one serial item. simpleQty 0 gives one "Enter
        /// Serial", while simpleQty 3 gives items titled (1/3), (2/3) and (3/3).
        /// </summary>
        private void AskSerialInputs(gfrmInputMany InputBox, decimal simpleQty)
        {
            sSerialCheck.Clear();

            if (AskSerial(false))
            {
                Action<string> selectSerial = delegate (string MatchInput)
                {
                    // A repeated serial is refused with a message. Otherwise it is recorded, and
                    // Serial holds the last serial accepted.
                    if (sSerialCheck.FindIndex(serial => serial == MatchInput) > -1)
                    {
                        Window.mBoxError("SERIAL ALREADY SELECTED");
                    }
                    else
                    {
                        sSerialCheck.Add(MatchInput);
                        Serial = MatchInput;
                    }
                };

                decimal dSimpleCount = 0m;
                do
                {
                    string dialogTitle = "Enter Serial";
                    if (simpleQty > 0m)
                    {
                        dialogTitle += $" ({++dSimpleCount}/{simpleQty})";
                    }

                    gfrmInputManyItem input = new gfrmInputManyItem(dialogTitle, true, string.Empty, eFieldType.Serial, selectSerial, delegate ()
                    {
                        SetFocus();
                        if (SerialInput is object)
                            // reset serial entry box when cancelled
                            SerialInput.Text = string.Empty;
                    }
                    );
                    // Each serial box must pass gmdlChecks.CheckSerial before the item is
                    // accepted.
                    input.OnValidateTB = (TextBoxStyled tb, CancelEventArgs e) => e.Cancel = !gmdlChecks.CheckSerial(tb);
                    InputBox.Items.Add(input);
                }
                while (simpleQty > 0m & simpleQty > dSimpleCount);
            }
        }

        private bool AskBin()
        {
            return AskBin(true);
        }

        /// <summary>
        /// Bin is cleared first. A bin clicked in bin-selection mode is used without a prompt.
        /// UseDefault takes the options bin and capture 0 clears it. A warehouse without bins never
        /// prompts.
        /// </summary>
        private bool AskBin(bool showInput)
        {
            Bin = string.Empty;
            if (!GlobalInfo.Info.Bins)
                return false;

            if (bBinSel && !string.IsNullOrEmpty(sClickedBin))
            {
                Bin = sClickedBin;
                return false;
            }

            if ((GlobalInfo.Options.BinCapture == clsOptions.eCapture.UseDefault))
            {
                Bin = GlobalInfo.Options.Bin;
            }

            if ((GlobalInfo.Options.BinCapture == 0))
            {
                Bin = string.Empty;
            }

            GlobalInfo.WhseLookup.Lookup(GlobalInfo.Items.Warehouse);
            if (!GlobalInfo.WhseLookup.Bins)
            {
                return false;
            }

            // A prompt is needed when bins are required, or when capture is AskOnce and no bin is
            // set yet. CurrentField and the menu state change even when showInput is false.
            // ProcessQty relies on that by adding the item to its dialog and re-enabling the menu
            // on accept or cancel.
            if ((GlobalInfo.Options.BinsRequired() || (GlobalInfo.Options.BinCapture == clsOptions.eCapture.AskOnce && string.IsNullOrEmpty(Bin))))
            {
                CurrentField = eCurrentField.BinInput;
                NextField = CurrentField;
                DisableMenu();
                if (showInput)
                {
                    if (bAssumeBin)
                    {
                        BinInput.Text = GlobalInfo.Items.Bin;
                    }
                    BinInput.Show("Enter Bin for " + GlobalInfo.Items.StockCode, !bAssumeBin);
                }
                return true;
            }

            return false;
        }

        private bool AskLot()
        {
            return AskLot(true);
        }

        /// <summary>
        /// Lot is cleared first. Lots are asked whenever the item's lots are not No and lot capture
        /// is non-zero. With showInput false only the field and menu state are set.
        /// </summary>
        private bool AskLot(bool showInput)
        {
            Lot = string.Empty;
            if ((GlobalInfo.Items.Lots == gclsInfo.eYesNo.No))
                return false;

            if ((GlobalInfo.Options.LotCapture == 0))
                return false;

            CurrentField = eCurrentField.LotInput;
            DisableMenu();
            if (showInput)
            {
                LotInput.Show("Enter Lot for " + GlobalInfo.Items.StockCode);
            }

            return true;
        }

        private bool AskSerial()
        {
            return AskSerial(true);
        }
    }
}
