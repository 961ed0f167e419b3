/*
 * Builds the item screen's View and Actions menus and its button strip, and handles the menu
 * clicks, scanned direct codes, pallet and pack tracking, and the input callbacks for the form.
 * Most menu handlers flip a view flag, mirror it in the item's check mark and call LoadData.
 * Direct codes run in three steps in order: CheckDirectCode arms the mode and remembers the
 * letter, CollectDirectCode appends later scanned text, and HandleDirectCR dispatches to
 * SetTrackingOrMark on carriage return and disarms. Tracking and mark IDs are stored as options
 * keyed by the current tare or pack number, so a known ID jumps back to its tare or pack. Small
 * callbacks finish async steps such as EndTareAsync and ProcessSaveAsync.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SelbeNo.myControls;

namespace SelbeNo
{
    public partial class gfrmItems : FormBase, IWideMode
    {
        /// <summary>
        /// Items are created first, then attached, then given translated text and click handlers.
        /// Translate receives both resource keys (R.gc...) and literal English. The order of the
        /// Add calls fixes the order of entries in each menu.
        /// </summary>
        private void CreateMainMenu()
        {
            mainMenu = gmdlMenus.CreateMenu(this);

            MenuView = new MenuItem();
            MenuViewCompleted = new MenuItem();
            MenuViewCodes = new MenuItem();
            MenuViewExpected = new MenuItem();
            MenuViewDetails = new MenuItem();
            MenuViewHistory = new MenuItem();
            MenuViewFill = new MenuItem();
            MenuViewComments = new MenuItem();
            MenuActions = new MenuItem();
            MenuActionsPack = new MenuItem();
            MenuActionsTare = new MenuItem();
            MenuActionsReloadData = new MenuItem();
            MenuActionsSave = new MenuItem();
            MenuActionsVerify = new MenuItem();
            MenuActionsPicks = new MenuItem();
            MenuActionsImages = new MenuItem();

            mainMenu.MenuItems.Add(MenuView);
            mainMenu.MenuItems.Add(MenuActions);

            MenuView.MenuItems.Add(MenuViewCompleted);
            MenuView.MenuItems.Add(MenuViewCodes);
            MenuView.MenuItems.Add(MenuViewExpected);
            MenuView.MenuItems.Add(MenuViewDetails);
            MenuView.MenuItems.Add(MenuViewHistory);
            MenuView.MenuItems.Add(MenuViewFill);
            MenuView.MenuItems.Add(MenuViewComments);
            MenuView.Text = GlobalInfo.Translation.Translate(R.gcView);
            MenuViewCompleted.Text = GlobalInfo.Translation.Translate("Completed Lines");
            MenuViewCompleted.Click += new EventHandler(MenuViewCompleted_Click);
            MenuViewCodes.Text = GlobalInfo.Translation.Translate(R.gcScanCodes);
            MenuViewCodes.Click += new EventHandler(MenuViewCodes_Click);
            MenuViewExpected.Text = GlobalInfo.Translation.Translate(R.gcExpected);
            MenuViewExpected.Click += new EventHandler(MenuViewExpected_Click);
            MenuViewDetails.Text = GlobalInfo.Translation.Translate(R.gcDetails);
            MenuViewDetails.Click += new EventHandler(MenuViewDetails_Click);
            MenuViewHistory.Text = GlobalInfo.Translation.Translate("History");
            MenuViewHistory.Click += new EventHandler(MenuViewHistory_Click);
            MenuViewFill.Text = GlobalInfo.Translation.Translate("Filled Percentage");
            MenuViewFill.Click += new EventHandler(MenuViewFill_Click);
            MenuViewComments.Text = GlobalInfo.Translation.Translate("Comments");
            MenuViewComments.Click += new EventHandler(MenuViewComments_Click);

            // Actions order is Pack, Tare, Refresh Data, Verify, Save, then Update Picks. Save is
            // added after Verify even though its text is set before Verify's.
            MenuActions.MenuItems.Add(MenuActionsPack);
            MenuActions.MenuItems.Add(MenuActionsTare);
            MenuActions.MenuItems.Add(MenuActionsReloadData);
            MenuActions.MenuItems.Add(MenuActionsVerify);
            MenuActions.MenuItems.Add(MenuActionsSave);
            // Update Picks is attached and wired only in split mode. Otherwise the item is created
            // but never shown.
            if (GlobalInfo.Options.IsSplit())
                MenuActions.MenuItems.Add(MenuActionsPicks);
            MenuActions.Text = GlobalInfo.Translation.Translate(R.gcActions);
            if (GlobalInfo.Options.IsSplit())
            {
                MenuActionsPicks.Text = GlobalInfo.Translation.Translate("Update Picks");
                MenuActionsPicks.Click += new EventHandler(MenuActionsPicks_Click);
            }
            MenuActionsReloadData.Text = GlobalInfo.Translation.Translate("Refresh Data");
            MenuActionsReloadData.Click += new EventHandler(MenuActionsReloadData_Click);
            MenuActionsSave.Text = GlobalInfo.Translation.Translate(R.gcSave);
            MenuActionsSave.Click += new EventHandler(MenuActionsSave_Click);
            MenuActionsVerify.Text = GlobalInfo.Translation.Translate("Verify");
            MenuActionsVerify.Click += new EventHandler(MenuActionsVerify_Click);
            MenuActionsPack.Text = GlobalInfo.Translation.Translate("Pack");
            MenuActionsPack.Click += new EventHandler(MenuActionsPack_Click);
            MenuActionsTare.Text = GlobalInfo.Translation.Translate("Tare");
            MenuActionsTare.Click += new EventHandler(MenuActionsTare_Click);
            MenuActionsImages.Text = GlobalInfo.Translation.Translate("Images");
            MenuActionsImages.Click += new EventHandler(MenuActionsImages_Click);

            // lclMenuQuery becomes the click handler for the query items that gmdlMenus adds.
            gmdlMenus.AddQueries(this, new EventHandler(lclMenuQuery));
            gmdlMenus.AddModules(this);
            gmdlMenus.AddHelp(this);
        }

        private void lclMenuQuery(object sender, EventArgs e)
        {
            // The cast holds only for items built by gmdlMenus.AddQueries. The query then runs
            // with no stock code, warehouse or table.
            var mi = (gmdlMenus.MyMenuItem)sender;
            PerformQuery(mi.Query, string.Empty, string.Empty, string.Empty);
        }

        private void MenuViewCompleted_Click(object sender, EventArgs e)
        {
            // The check mark always follows the flag. LoadData reloads so the list reflects the
            // new setting.
            lclShowCompleted = !lclShowCompleted;
            MenuViewCompleted.Checked = lclShowCompleted;
            LoadData();
        }

        private void MenuViewHistory_Click(object sender, EventArgs e)
        {
            bHistoryView = !bHistoryView;
            MenuViewHistory.Checked = bHistoryView;
            LoadData();
        }

        private void MenuViewFill_Click(object sender, EventArgs e)
        {
            decimal dFillRate, dCountedQty;
            int iRemaining;
            string sPrompt;

            // The default rate comes from the item data. A positive "RemainingQty" option
            // overrides it with counted / remaining. For example, 45 counted of 60 remaining gives
            // 0.75.
            dFillRate = GlobalInfo.Items.FillRate();
            dCountedQty = GlobalInfo.Items.FilledQty();
            iRemaining = GlobalInfo.Options.ReadInteger("RemainingQty", "");
            if (iRemaining > 0)
                dFillRate = dCountedQty / iRemaining;

            // The "%" format multiplies by 100, so 0.75 shows "75%" and 0.7533 shows "75.33%".
            sPrompt = "Current fill = " + dFillRate.ToString("#0.##%");

            Window.mBox(sPrompt);
        }

        private void MenuViewComments_Click(object sender, EventArgs e)
        {
            bool bPauseToDisplay;
            // A real menu click passes a sender, so the panel pauses. A code call with a null
            // sender shows it without pausing.
            bPauseToDisplay = !(sender is null);
            DisplayInfo.Type = gcntlInfo.eInfoType.eInfoTypeComments;
            DisplayInfo.Line = 0;
            DisplayInfo.Show("Comments", bPauseToDisplay);
        }

        private void btnAuto_Click(object sender, EventArgs e)
        {
            AutoSelected();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            gmdlMain.PickUpdate MyPickUpdate;

            // RefreshRequired starts false, so only UpdateOtherPicks setting it true causes a
            // reload.
            MyPickUpdate = default;
            MyPickUpdate.RefreshRequired = false;
            gmdlMain.UpdateOtherPicks(ref MyPickUpdate);

            if (MyPickUpdate.RefreshRequired)
                LoadData();
        }

        private void btnLot_Click(object sender, EventArgs e)
        {
            string sTemp;
            // Lots are queried only when the typed stock code resolves. A blank query result, such
            // as a cancel, leaves the lot box unchanged.
            if (GlobalInfo.Items.LookUp(tbStock.Text))
            {
                bAltLotQueryActive = true;
                sTemp = PerformQuery(gfrmQuery.eQueryType.StockCode, GlobalInfo.Items.StockCode, GlobalInfo.Items.Warehouse, "INVLOT");
                if (!string.IsNullOrEmpty(sTemp))
                    tbLot.Text = sTemp;
            }
        }

        private void CheckDirectCode(string Code, string Info, ref bool Valid, ref bool Collect)
        {
            // All direct-code state is reset first. A code other than V, X, Y or Z therefore
            // leaves the mode off and Valid false, and Collect untouched. A null code is treated
            // as "".
            Valid = false;
            bDirectCodeActive = false;
            sLastDirectCode = string.Empty;
            sLastDirectString = string.Empty;
            switch (Code ?? "")
            {
                case "V":
                    {
                        bDirectCodeActive = true;
                        break;
                    }

                case "X":
                    {
                        bDirectCodeActive = true;
                        break;
                    }

                case "Y":
                    {
                        bDirectCodeActive = true;
                        break;
                    }

                case "Z":
                    {
                        bDirectCodeActive = true;
                        break;
                    }
            }

            // Collect is only ever set to true here, never cleared. The caller's value survives a
            // non-matching code.
            if (bDirectCodeActive)
            {
                Valid = true;
                sLastDirectCode = Code;
                Collect = true;
            }
        }

        private void CollectDirectCode(string Code)
        {
            // Text is appended only while a direct code is armed. Null parts count as empty, so
            // "AB" then null then "C" gives "ABC".
            if (bDirectCodeActive)
                sLastDirectString = ((sLastDirectString ?? "") + (Code ?? "")).ToString();
        }

        private void HandleDirectCR(object sender, ref bool MoveFocus)
        {
            // MoveFocus is cleared only for an armed code, so the carriage return stays in place.
            // Mapping: V sets a pallet mark, X sets a pack mark, Y sets pallet tracking, Z sets
            // pack tracking.
            if (bDirectCodeActive)
            {
                MoveFocus = false;
                switch (sLastDirectCode ?? "")
                {
                    case "V":
                        {
                            SetTrackingOrMark(true, "Mark", sLastDirectString);
                            break;
                        }

                    case "X":
                        {
                            SetTrackingOrMark(false, "Mark", sLastDirectString);
                            break;
                        }

                    case "Y":
                        {
                            SetTrackingOrMark(true, "Tracking", sLastDirectString);
                            break;
                        }

                    case "Z":
                        {
                            SetTrackingOrMark(false, "Tracking", sLastDirectString);
                            break;
                        }
                }

                // Disarming here makes the next carriage return behave normally. The collected
                // text is cleared by the next CheckDirectCode.
                bDirectCodeActive = false;
            }
        }

        private void SetTareTracking(string ID)
        {
            string sSourceBin;
            // Three cases. First, an ID already recorded moves to its tare. Second, if the tare is
            // closed, it is reopened and the ID is saved under the current tare. Third, if the
            // tare is open, the ID is saved there unless that tare already has one.
            sSourceBin = GlobalInfo.Options.ReadSubCode("PalletTracking", ID);
            if (!string.IsNullOrEmpty(sSourceBin))
                GlobalInfo.Options.GoToTare(int.Parse(sSourceBin));
            else if ((int)GlobalInfo.Options.TareStatus == (int)clsOptions.eStatus.eStatusClosed)
            {
                GlobalInfo.Options.TareStatus = clsOptions.eStatus.eStatusInProcess;
                GlobalInfo.Options.SaveOption("PalletTracking", GlobalInfo.Options.CurrentTare.ToString(), ID);
            }
            else
            {
                sSourceBin = GlobalInfo.Options.ReadOption("PalletTracking", GlobalInfo.Options.CurrentTare.ToString());
                if (string.IsNullOrEmpty(sSourceBin))
                    GlobalInfo.Options.SaveOption("PalletTracking", GlobalInfo.Options.CurrentTare.ToString(), ID);
                else
                {
                    // Status is set to closed and then in process, and CurrentTare is read again
                    // afterwards. The ID is saved under whatever tare number is current after both
                    // status changes.
                    GlobalInfo.Options.TareStatus = clsOptions.eStatus.eStatusClosed;
                    GlobalInfo.Options.TareStatus = clsOptions.eStatus.eStatusInProcess;
                    GlobalInfo.Options.SaveOption("PalletTracking", GlobalInfo.Options.CurrentTare.ToString(), ID);
                }
            }

            RefreshHeader();
        }

        /// <summary>
        /// Generalizes SetTareTracking. Tare picks the Pallet prefix with TareStatus and
        /// CurrentTare, otherwise Pack with PackStatus and CurrentPack. For example, (false,
        /// "Tracking") uses option "PackTracking".
        /// </summary>
        private void SetTrackingOrMark(bool Tare, string Code, string ID)
        {
            string sOption;
            clsOptions.eStatus eCurrentStatus;
            string sCurrentTare;
            bool bCloseOption = false;
            string sSourceBin;
            if (Tare)
            {
                sOption = "Pallet" + Code;
                eCurrentStatus = GlobalInfo.Options.TareStatus;
                sCurrentTare = GlobalInfo.Options.CurrentTare.ToString();
            }
            else
            {
                sOption = "Pack" + Code;
                eCurrentStatus = GlobalInfo.Options.PackStatus;
                sCurrentTare = GlobalInfo.Options.CurrentPack.ToString();
            }

            // A known ID moves to the tare or pack it was recorded under, and nothing is saved.
            // Either a closed status or an occupied current number leads to the close-and-reopen
            // path below.
            sSourceBin = GlobalInfo.Options.ReadSubCode(sOption, ID);
            if (!string.IsNullOrEmpty(sSourceBin))
            {
                if (Tare)
                    GlobalInfo.Options.GoToTare(int.Parse(sSourceBin));
                else
                    GlobalInfo.Options.GoToPack(int.Parse(sSourceBin));
            }
            else if ((int)eCurrentStatus == (int)clsOptions.eStatus.eStatusClosed)
                bCloseOption = true;
            else
            {
                sSourceBin = GlobalInfo.Options.ReadOption(sOption, sCurrentTare);
                if (string.IsNullOrEmpty(sSourceBin))
                    GlobalInfo.Options.SaveOption(sOption, sCurrentTare, ID);
                else
                    bCloseOption = true;
            }

            if (bCloseOption)
            {
                // The number is read again after the status pair, not taken from sCurrentTare, so
                // the ID follows any number change the status setters make.
                if (Tare)
                {
                    GlobalInfo.Options.TareStatus = clsOptions.eStatus.eStatusClosed;
                    GlobalInfo.Options.TareStatus = clsOptions.eStatus.eStatusInProcess;
                    GlobalInfo.Options.SaveOption(sOption, GlobalInfo.Options.CurrentTare.ToString(), ID);
                }
                else
                {
                    GlobalInfo.Options.PackStatus = clsOptions.eStatus.eStatusClosed;
                    GlobalInfo.Options.PackStatus = clsOptions.eStatus.eStatusInProcess;
                    GlobalInfo.Options.SaveOption(sOption, GlobalInfo.Options.CurrentPack.ToString(), ID);
                }
            }

            RefreshHeader();
        }

        private void SetupButtons()
        {
            // Suspending layout while the nine buttons are added lets the panel lay out once, on
            // ResumeLayout.
            PanelBtns.SuspendLayout();
            btnClose = SetupButton("Close");
            btnTare = SetupButton("Tare");
            btnPack = SetupButton("Pack");
            btnRefresh = SetupButton("Refresh");
            btnAuto = SetupButton("Auto");
            btnPut = SetupButton("Put");
            btnPull = SetupButton("Pull");
            btnX = SetupButton("X");
            btnAskQty = SetupButton("Qty", "AQ");
            PanelBtns.ResumeLayout(true);
        }

        private Button SetupButton(string Name)
        {
            return SetupButton(Name, string.Empty);
        }

        /// <summary>
        /// Name gives both the control name ("btn" + Name) and the default caption. The caption is
        /// translated after it is chosen. SetupButton("Qty", "AQ") gives name "btnQty" and caption
        /// Translate("AQ").
        /// </summary>
        private Button SetupButton(string Name, string Text)
        {
            var NewButton = new Button();
            NewButton.Location = cChain.Point(3, 0);
            NewButton.Name = "btn" + Name;
            NewButton.Size = cChain.Size(45, 20);
            NewButton.Font = cChain.SizedFont(NewButton);
            if (string.IsNullOrEmpty(Text))
                NewButton.Text = Name;
            else
                NewButton.Text = Text;
            NewButton.Text = GlobalInfo.Translation.Translate(NewButton.Text);
            PanelBtns.Controls.Add(NewButton);
            return NewButton;
        }

        private void UpdateAdditionalInfo()
        {
        }

        private void displayWebImage_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // The browser is shown only once a document has finished loading.
            displayWebImage.Visible = true;
        }

        private string ParseDisplayURL(string url, string ImageURL)
        {
            int iStart = -1;
            int iEnd = -1;
            // "None" disables images and gives an empty string.
            if (ImageURL == "None")
                return string.Empty;
            if (iEnd == -1)
            {
                // The "<stockcode>" placeholder (11 characters) is found case-insensitively and
                // replaced by url. For example, "img/<StockCode>.png" with "A100" gives iStart 4
                // and "img/A100.png".
                iStart = ImageURL.ToLower().IndexOf("<stockcode>");
                iEnd = iStart + 11;
                if (iEnd > ImageURL.Length)
                    iEnd = -1;
            }

            string sURL = ImageURL.Substring(0, iStart) + url;
            if (iEnd >= 0)
                sURL = sURL + ImageURL.Substring(iStart + 11);
            return sURL;
        }

        private bool TapScript(gclsInfo.eTapOptions Type)
        {
            // The XML sent to the "Tap" custom post holds the column (the enum name), status ID,
            // system, stock code, and the bin only when it is not blank.
            var data = new gclsXML("Details", false);
            data.AddTag("Column", Type.ToString());
            data.AddTag("ID", GlobalInfo.Status.ID);
            data.AddTag("System", GlobalInfo.gblName);
            data.AddTag("StockCode", GlobalInfo.Items.StockCode);
            data.AddTagIfNotBlank("Bin", GlobalInfo.Items.Bin);
            data.Close();
            // The result is false when the post itself fails, with the post error shown, or when
            // it succeeds but returns an error message. Otherwise it is true.
            if (Post.PerformCustom("Tap", data.XMLString, false, "Executing tap script"))
            {
                if (Post.ErrorMessage.Length > 0)
                {
                    Window.mBox(Post.ErrorMessage);
                    return false;
                }
            }
            else
            {
                Window.mBoxPostError();
                return false;
            }

            return true;
        }

        private void PalletTrackingInput_Validating(string inputString, CancelEventArgs e)
        {
            // With verify tables enabled, an ID the verify query already knows is rejected before
            // any licence-plate check.
            if (GlobalInfo.Info.IsValue("Verify", "Tables", "", gclsInfo.eProgram.eVerify) && AskQuery.ParseVerifyQuery(inputString))
            {
                Window.mBoxError("ID already used");
                e.Cancel = true;
                return;
            }

            // CheckLP's result becomes Cancel, so true means the input is rejected. Pallet inputs
            // check against "Tare" and pack inputs against "Pack", each with its own LP-check
            // flag.
            e.Cancel = CheckLP(inputString, bPalletTrackLPCheck, "Tare");
        }

        private void PalletMarkInput_Validating(string inputString, CancelEventArgs e)
        {
            e.Cancel = CheckLP(inputString, bPalletMarkLPCheck, "Tare");
        }

        private static void NoOpPalletMark()
        {
        }

        private void PackTrackingInput_Validating(string inputString, CancelEventArgs e)
        {
            e.Cancel = CheckLP(inputString, bPackTrackLPCheck, "Pack");
        }

        private void PackMarkInput_Validating(string inputString, CancelEventArgs e)
        {
            e.Cancel = CheckLP(inputString, bPackMarkLPCheck, "Pack");
        }

        private static void DimensionsInput_Accepted(string inputString)
        {
            GlobalInfo.Options.SetDimensions(inputString);
        }

        private void QuantityInput_Accepted()
        {
            // The menu and current field are restored first, so the form is usable even when a
            // later step returns early.
            EnableMenu();
            CurrentField = eCurrentField.NoField;
            var MyPickUpdate = default(gmdlMain.PickUpdate);
            MyPickUpdate.RefreshRequired = false;
            // The save happens only if other picks update for this line and serial and enough
            // stock was picked.
            if (!gmdlMain.UpdateOtherPicks(ref MyPickUpdate, GlobalInfo.Items.Line, Serial))
                return;
            if (InsufficentStockPicked(MyPickUpdate))
                return;
            SaveQuantity();
        }

        private void QuantityInput_Cancelled()
        {
            EnableMenu();
            CurrentField = eCurrentField.NoField;
            // Cancelling zeroes the quantity so no stale value gets saved.
            Quantity = 0m;
            DisplayError("Input Cancelled");
        }

        private void BinInput_Accepted(string inputString)
        {
            // The bin is kept both on the form and in GlobalInfo.Details so the two agree.
            // Cancelling blanks both.
            Bin = inputString;
            GlobalInfo.Details.Bin = Bin;
        }

        private void BinInput_Cancelled()
        {
            Bin = string.Empty;
            GlobalInfo.Details.Bin = string.Empty;
        }

        private static void BinInput_Validating(TextBoxStyled inputTB, CancelEventArgs e)
        {
            // Upper-casing happens before CheckBin, so the check sees the final text.
            if (GlobalInfo.Info.GetCaseFlag)
                inputTB.Text = inputTB.Text.ToUpper();
            e.Cancel = !gmdlChecks.CheckBin(inputTB);
        }

        private void LotInput_Accepted(string inputString)
        {
            Lot = inputString;
            GlobalInfo.Details.Lot = Lot;
        }

        private static void LotInput_Validating(TextBoxStyled inputTB, CancelEventArgs e)
        {
            string s;
            s = inputTB.Text;
            // An empty lot is refused outright. ValidateLot takes s by ref and may rewrite it.
            // Upper-casing applies only to a valid lot.
            if (s.Length == 0)
            {
                MessageBox.Show("Lot Required", "Lot Verification", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                e.Cancel = true;
            }
            else if (!gmdlChecks.ValidateLot(ref s))
            {
                MessageBox.Show("Invalid Lot", "Lot Verification", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                e.Cancel = true;
            }
            else if (GlobalInfo.Info.GetCaseFlag)
                s = s.ToUpper();
            // The text is written back in every case, so any value ValidateLot rewrites reaches
            // the box.
            inputTB.Text = s;
        }

        private static void TareNumberInput_Accepted(string inputString)
        {
            // Pairs with TareNumberInput_Validating, which rejects text that fails TryParseInt32.
            // int.Parse throws on such text.
            GlobalInfo.Options.CurrentTare = int.Parse(inputString);
        }

        private static void NoOpTareNumber()
        {
        }

        private void TareNumberInput_Validating(string inputString, CancelEventArgs e)
        {
            if (!GlobalInfo.TryParseInt32(inputString))
            {
                DisplayError("Invalid pallet number");
                e.Cancel = true;
            }
        }

        private static void TrimInput_Validating(TextBoxStyled inputTB, CancelEventArgs e)
        {
            // The text is trimmed before case conversion, so "  ab " becomes "AB" when the case
            // flag is set.
            inputTB.Text = inputTB.Text.Trim();
            if (GlobalInfo.Info.GetCaseFlag)
                inputTB.Text = inputTB.Text.ToUpper();
        }

        private void CloseAfterEndTare()
        {
            // CloseIfNothingOpen runs as the continuation once the tare has ended.
            EndTareAsync(CloseIfNothingOpen);
        }

        private void CloseIfNothingOpen()
        {
            // The form closes only when the tare is closed and the pack is closed too, or package
            // tracking is off.
            if ((int)GlobalInfo.Options.TareStatus == (int)clsOptions.eStatus.eStatusClosed)
            {
                if ((int)GlobalInfo.Options.PackStatus == (int)clsOptions.eStatus.eStatusClosed || !bPackageTracking)
                    Close_Selected();
            }
        }

        private void EnableFormAction()
        {
            EnableForm();
        }

        private void CloseConfirmed()
        {
            gmdlUtility.WriteDebug("gfrmItems.Close_Selected", "CheckClose OK");
            // Order: post and print if set to complete on close, then save grid widths. Widths are
            // saved only when a grid with a table style exists, keyed by form name plus system.
            if (bCompleteOnClose)
                mdlPost.SavePostPrint(true);
            if (dgItems is object && dgItems.TableStyles.Count > 0)
                Window.SaveColumnWidths(dgItems.TableStyles[0], Name + GlobalInfo.gblSystem);
            SelbeNo.My.MyProject.Forms.gfrmMain.DoNotActivate = false;
            // TopMost is set around Show to bring the main form to the front, then cleared so it
            // does not stay on top.
            SelbeNo.My.MyProject.Forms.gfrmMain.TopMost = true;
            SelbeNo.My.MyProject.Forms.gfrmMain.Show();
            SelbeNo.My.MyProject.Forms.gfrmMain.TopMost = false;
            Close();
            EnableForm();
            gmdlUtility.WriteDebug("gfrmItems.Close_Selected", "End");
        }

        private void EndTareOnClosing()
        {
            EndTareAsync(null);
        }

        private void llRight_Resize(object s, EventArgs e)
        {
            if (cQuery.Visible)
                cQuery.ResizeAll(llRight.ClientSize);
        }

        private void QtyGotFocusContinue()
        {
            bool TotalQtyPostBack;
            Action TotalQtyAction = null;
            // Auto-save needs this flag or InputAutoSave. For a found scan code, the flag is set
            // only if the code says don't ask and the UPC-scan option is not QtyAsk. Otherwise it
            // depends on the stock-scan option.
            TotalQtyPostBack = false;
            if (GlobalInfo.Codes.Found)
            {
                TotalQtyPostBack = GlobalInfo.Codes.QuantityFlag == gclsCodes.eQuantityFlag.eQuantityFlagDontAsk;
                if (TotalQtyPostBack)
                    TotalQtyPostBack = GlobalInfo.Options.QtyOnUPCScan != clsOptions.eQtyOptions.QtyAsk;
            }
            else
                TotalQtyPostBack = GlobalInfo.Options.QtyOnStockScan != clsOptions.eQtyOptions.QtyAsk;
            if (TotalQtyPostBack || GlobalInfo.Info.InputAutoSave)
            {
                if (!string.IsNullOrEmpty(tbQty.Text))
                {
                    // Only a positive number saves. "0", "-1" or "abc" fall through and clear the
                    // re-entry flag.
                    if (GlobalInfo.TryParseDecimal(tbQty.Text) && Convert.ToDecimal(tbQty.Text) > 0m)
                    {
                        // QtySaveCompleted clears the re-entry flag after the async save, so the
                        // flag stays set while saving.
                        if (TotalQtyAction is null)
                            TotalQtyAction = QtySaveCompleted;
                        ProcessSaveAsync(TotalQtyAction);
                        return;
                    }
                }
            }

            static_tbQty_GotFocus_bInRoutine = false;
        }

        private void QtySaveCompleted()
        {
            // Focus goes back to the stock box for the next scan before the flag is released.
            cChain.ForceFocus(tbStock);
            static_tbQty_GotFocus_bInRoutine = false;
        }

        private static void NoOpQtyFirst()
        {
        }

        private static void NoOpQtySecond()
        {
        }

        private void EndTareIfBoxFlag()
        {
            // The tare is ended automatically only when the scanned code's box flag asks for it.
            if (GlobalInfo.Codes.BoxFlagTare)
                EndTareAsync(null);
        }

        private static void NoOpTare()
        {
        }

        private void StartSerialEntry()
        {
            // Inputs are cleared first, then the serial box is queued for focus and marked as the
            // next field.
            ClearInputs();
            cChain.ToFocus = tbSerial;
            NextField = eCurrentField.Serial;
        }

        private static void NoOpSerial()
        {
        }

        private static void CancelTare()
        {
            // Sets the tare status to cancelled. Nothing else changes here.
            GlobalInfo.Options.TareStatus = clsOptions.eStatus.eStatusCancel;
        }
    }
}
