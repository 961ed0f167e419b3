/*
 * Sets up and drives the item-entry form. SetupForm can run more than once: it rebuilds the
 * ControlChain and clears the entry boxes it owned, sizes the header and panels, and copies
 * settings from GlobalInfo.Info and GlobalInfo.Options into form fields, button and menu states,
 * GlobalInfo.Details and the chain. It then subscribes to the chain's code, carriage-return and
 * stock events. SetFocus and ClearInputs then work on the boxes that exist for the current
 * text-entry mode. Stock_Event turns an unknown stock code into a tare or pack attempt. The button
 * properties move their Click handler whenever the control is replaced.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace SelbeNo {
	public partial class gfrmItems : FormBase, IWideMode {

        #region Controls

        #region Variables - Hidden Form Elements

        #region MenuHelpAbout
		/// <summary>
		/// The setter detaches the handler from the old item before storing the new one and
		/// attaches it afterwards, so swapping items never leaves a handler on two items. Assigning
		/// null only detaches.
		/// </summary>
		internal System.Windows.Forms.MenuItem MenuHelpAbout {
			get { return withEventsField_MenuHelpAbout; }
			set {
				if (withEventsField_MenuHelpAbout != null) {
					withEventsField_MenuHelpAbout.Click -= MenuHelpAbout_Click;
				}
				withEventsField_MenuHelpAbout = value;
				if (withEventsField_MenuHelpAbout != null) {
					withEventsField_MenuHelpAbout.Click += MenuHelpAbout_Click;
				}
			}
		}
        #endregion
        #endregion

        #endregion

       


        #region Methods - FormOperations
        /// <summary>
        /// Focus depends first on the entry mode: eNone focuses nothing, eSimple focuses the single
        /// txtInput box, and only full entry goes on to choose a box from CurrentField.
        /// </summary>
        public void SetFocus()
        {
            if (GlobalInfo.Info.TextEntry == gclsInfo.eTextEntry.eNone)
            {
                return;
            }

            if (GlobalInfo.Info.TextEntry == gclsInfo.eTextEntry.eSimple )
            {
                txtInput.Focus();
                return;
            }

            // The FirstField placeholder is replaced by the form's FirstField value. SetupForm
            // resets that value to NoField, so if nothing sets it afterwards, this case ends with
            // no box focused.
            if (CurrentField == eCurrentField.FirstField)
            {
                CurrentField = FirstField;
            }

            // ToFocus is cleared before the switch, so a CurrentField with no case here (NoField,
            // for example) leaves it null and focus is not moved.
            cChain.ToFocus = null;
            switch (CurrentField)
            {
                case eCurrentField.Stock:
                    cChain.ToFocus = tbStock;
                    break;

                case eCurrentField.Bin:
                    cChain.ToFocus = tbBin;
                    break;

                case eCurrentField.Lot:
                    cChain.ToFocus = tbLot;
                    break;

                case eCurrentField.Serial:
                    cChain.ToFocus = tbSerial;
                    break;

                case eCurrentField.Qty:
                    cChain.ToFocus = tbQty;
                    break;

                case eCurrentField.StkQty:
                    cChain.ToFocus = tbStkQty;
                    break;

            }

            if (cChain.ToFocus != null)
            {
                cChain.ToFocus.Focus();
                // ToFocus is cleared again after use, so the chain holds no stale target between
                // calls.
                cChain.ToFocus = null;
            }
        }
        #endregion

        #region Methods - UserDefined

        /// <summary>
        /// Each box is null-checked because SetupForm drops these references when it rebuilds the
        /// chain, and outside full entry they may stay null.
        /// </summary>
        private void ClearInputs()
        {
            if (tbStock != null)
            {
                tbStock.Clear();
                // Setting ClickRow also calls UpdateAdditionalInfo, so clearing the stock box also
                // resets the selected row and its extra information before the highlight is
                // refreshed.
                ClickRow = -1;
                HighlightStockCode();
            }
            if (tbBin != null)
            {
                tbBin.Clear();
                // The bin box is re-enabled only when any bins exist, while lot and serial are
                // always re-enabled. The background is set after each Enabled change.
                tbBin.Enabled = GlobalInfo.Items.AnyBins();
                Window.SetFieldBkgrd(tbBin);
            }
            if (tbLot != null)
            {
                tbLot.Clear();
                tbLot.Enabled = true;
                Window.SetFieldBkgrd(tbLot);
            }
            if (tbSerial != null)
            {
                tbSerial.Clear();
                tbSerial.Enabled = true;
                Window.SetFieldBkgrd(tbSerial);
            }
            if (tbQty != null)
            {
                tbQty.Clear();
            }
			if (tbCartons != null) {
				tbCartons.Clear();
			}
            if (tbStkQty != null)
            {
                tbStkQty.Clear();
            } 
        }
        
        /// <summary>
        /// cntlActive is the inverse of the menu state: false while the menu is enabled, true while
        /// DisableMenu has it switched off.
        /// </summary>
        private void EnableMenu()
        {
            Window.SetMenu(mainMenu, true);
            cntlActive = false;
        }

        private void DisableMenu()
        {
            Window.SetMenu(mainMenu, false);
            cntlActive = true;
        }

        /// <summary>
        /// Only the form's direct children are walked. Nested controls keep their own Enabled value
        /// and follow their container. Any exception while enabling is swallowed, so the loop may
        /// stop part way without notice.
        /// </summary>
        private void EnableForm()
        {
            try
            {
                foreach (Control ctl in Controls)
                {
                    ctl.Enabled = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The controls named gcntlMsg and clsInputBox are left enabled so that they still take
        /// input while the rest of the form is disabled. Exceptions are swallowed as in EnableForm.
        /// </summary>
        private void DisableForm()
        {
            try
            {
                foreach (Control ctl in Controls)
                {
                    if ((ctl.Name != "gcntlMsg") && (ctl.Name != "clsInputBox"))
                        ctl.Enabled = false;
                }
            }
            catch
            {
            }

            
        }

        /// <summary>
        /// Call order matters: the chain is recreated before layout and settings, because the
        /// header sizing, AutoQuantity, CheckSerialZeroOK and the event subscriptions at the end
        /// all use the new chain.
        /// </summary>
        public void SetupForm()
        {
			gclsInfo.eDetail Detail;
			gclsInfo.eXFlag XFlag;
			gclsInfo.eShow Show;
            string sValue;

			Text = GlobalInfo.gblName;

            // On a repeat call the old chain is disposed and the entry-box references are dropped,
            // so every box reference is null until something assigns it again.
            if(cChain != null)
            {
                cChain.Dispose();
                cChain = null;

                tbStock = null;
                tbBin = null;
                tbLot=null;
                tbSerial=null;
                tbQty=null;
                tbStkQty=null;
                btnSave=null;
                btnClear=null;
                btnLot=null;
            }
            
            // The chain is created on every call, so it is never null for the rest of this method.
            cChain = new ControlChain(this);
            cChain.CheckCodesAgainstItems = true;

            // The header spans the form's full width, with its font and height taken from the
            // chain's sizing for that width.
            lblHeader.Left = 0;
            lblHeader.Width = Width;
			lblHeader.Font = cChain.SizedFont(lblHeader);
			lblHeader.Size = cChain.SizeH(Width);
			Window.Top(lblHeader);

            //Add context menu to error label
            gmdlMenus.AddContextMenu(lblHeader);

            // Buttons are created only while the panel is empty, so later calls reuse the existing
            // ones instead of adding duplicates.
            if (PanelBtns.Controls.Count == 0)
            {
                SetupButtons();
            }
			// The button panel follows btnClose's height but never goes below 20; a 16-pixel
			// button gives a 20-pixel panel.
			PanelBtns.Height = btnClose.Height;
			if (PanelBtns.Height < 20) {
				PanelBtns.Height = 20;
			}
            PanelInput.Height = txtInput.Height;			
            // Reset before SetupFullEntry runs, so a mode that never sets it leaves SetFocus with
            // nothing to focus.
            FirstField = eCurrentField.NoField;

            // The program-level ZeroAllowed value is kept as a string and defaults to "No" when it
            // is not set.
            sZeroAllowed = GlobalInfo.Info.FindIfExists("ZeroAllowed", GlobalInfo.gblProgram, "No");

			if (GlobalInfo.Info.TextEntry == gclsInfo.eTextEntry.eFull) {
                SetupFullEntry();
            }
            // Only full entry fills the holder; an empty one, shown again, covers the grid under
            // Mono.
            mainPanelHolder.Visible = GlobalInfo.Info.TextEntry == gclsInfo.eTextEntry.eFull;

            // The single-line input panel is shown only when the entry mode is neither eNone nor
            // full entry.
            if (GlobalInfo.Info.TextEntry == gclsInfo.eTextEntry.eNone || GlobalInfo.Info.TextEntry == gclsInfo.eTextEntry.eFull)
            {
                this.PanelInput.Visible = false;
            }
            else
            {
                this.PanelInput.Visible = true;
            }

            //----------------
            //Read Settings
            //----------------
			Detail = GlobalInfo.Info.Detail;
			// The Detail setting decides which of Tare and Pack is available. A value with no case
			// here leaves both buttons as they were.
			switch(Detail) {
			case gclsInfo.eDetail.eDetailBoth:
				btnTare.Enabled = true;
				btnPack.Enabled = true;
				break;
			case gclsInfo.eDetail.eDetailTare:
				btnTare.Enabled = true;
				btnPack.Enabled = false;
				break;
			case gclsInfo.eDetail.eDetailPack:
				btnTare.Enabled = false;
				btnPack.Enabled = true;
				break;
			case gclsInfo.eDetail.eDetailNone:
				btnTare.Enabled = false;
				btnPack.Enabled = false;
				break;
			}
            // The menu items copy the button states, so menu and buttons always agree after setup.
            MenuActionsPack.Enabled = btnPack.Enabled;
            MenuActionsTare.Enabled = btnTare.Enabled;
            
			XFlag = GlobalInfo.Info.XFlag;
			// StartOff and StayOn both start with X off. StartOn starts it on and relabels the
			// button with the translated cancel text. AlwaysOn and Disable fix the state and
			// disable the button. Any other value leaves XStatus unchanged.
			switch(XFlag) {
			case gclsInfo.eXFlag.StartOff:
                XStatus = false;
				break;
			case gclsInfo.eXFlag.StayOn:
                XStatus = false;
				break;
			case gclsInfo.eXFlag.StartOn:
                XStatus = true;
				btnX.Text = GlobalInfo.Translation.Translate("cncl X");
				break;
			case gclsInfo.eXFlag.AlwaysOn:
                XStatus = true;
				btnX.Enabled = false;
				break;
			case gclsInfo.eXFlag.Disable:
                XStatus = false;
                btnX.Enabled = false;
				break;

			}

            // Pull and Put are offered only in the staged bin transfer program.
            btnPull.Enabled = (GlobalInfo.gblProgram == gclsInfo.eProgram.eStagedBinTransfers);
            btnPut.Enabled = btnPull.Enabled;

            sAuto = GlobalInfo.Options.GetOptionString("AutoComplete");
			btnAuto.Enabled = ((sAuto == "Allowed") || (sAuto == "Confirm"));
			btnAuto.Enabled = false;

            btnRefresh.Enabled = GlobalInfo.Options.IsSplit();

            btnAskQty.Enabled = GlobalInfo.Options.AutoQtyButton;

            Window.HDistribute(new Control[] { btnClose, btnTare, btnPack, btnPull, btnPut, btnAuto, btnRefresh, btnX, btnAskQty});

            // Without a network connection the Save menu is disabled. Otherwise it keeps its
            // current state.
            if (GlobalInfo.Info.Network == false)
			{
                MenuActionsSave.Enabled = false;
            }

			// Checked should be default false
			Show = GlobalInfo.Info.ShowExpected;
			// AlwaysOn and Disabled fix the view and lock the menu item, while the two Initially
			// values set a starting state the user can toggle. A value with no case keeps
			// lclShowExpected's previous value.
			switch(Show) {
			case gclsInfo.eShow.AlwaysOn:
				MenuViewExpected.Enabled = false;
				lclShowExpected = true;
				break;
			case gclsInfo.eShow.Disabled:
				MenuViewExpected.Enabled = false;
				lclShowExpected = false;
				break;
			case gclsInfo.eShow.InitiallyOn:
				MenuViewExpected.Enabled = true;
				lclShowExpected = true;
				break;
			case gclsInfo.eShow.InitiallyOff:
				MenuViewExpected.Enabled = true;
				lclShowExpected = false;
				break;
			}
			MenuViewExpected.Checked = lclShowExpected;

			// Checked should be default true
			Show = GlobalInfo.Info.ShowCompleted;
			// The completed-lines view is mapped the same way as the expected view, with its own
			// flag and menu item.
			switch(Show) {
			case gclsInfo.eShow.AlwaysOn:
				MenuViewCompleted.Enabled = false;
				lclShowCompleted = true;
				break;
			case gclsInfo.eShow.Disabled:
				MenuViewCompleted.Enabled = false;
				lclShowCompleted = false;
				break;
			case gclsInfo.eShow.InitiallyOn:
				MenuViewCompleted.Enabled = true;
				lclShowCompleted = true;
				break;
			case gclsInfo.eShow.InitiallyOff:
				MenuViewCompleted.Enabled = true;
				lclShowCompleted = false;
				break;
			}
			MenuViewCompleted.Checked = lclShowCompleted;

            //Ask for Tare
            bTareFlag = GlobalInfo.Info.IsValue("Ask", "TareFlag", string.Empty, GlobalInfo.gblProgram);

            //Open Tare Allowed
            bTareOpenFlag = GlobalInfo.Info.IsYes("TareOpenFlag", string.Empty, GlobalInfo.gblProgram);

            //Check Pack Tare
            bCheckPackTare = GlobalInfo.Info.IsYes("CheckPackTare", string.Empty, GlobalInfo.gblProgram);

            // Read with IsNotNo rather than IsYes, unlike its neighbours.
            bCheckDupSerials = GlobalInfo.Info.IsNotNo("CheckDupSerials", string.Empty, GlobalInfo.gblProgram);

            //Check for duplicate lot numbers
            bCheckDupLots = GlobalInfo.Info.IsYes("CheckDupLots", string.Empty, GlobalInfo.gblProgram);

            //Use Inspection window popup
            bInspection = GlobalInfo.Info.FindInfoString("Inspection", string.Empty, GlobalInfo.gblProgram).ToLower() == "popup";

            // Read without the program argument, unlike the neighbouring settings.
            bWideQueries = GlobalInfo.Info.IsYes("WideQueries", string.Empty);

            //If Single mode, assume screen quantities represent the quantity remaining to be picked
            bQuantityRemaining = (GlobalInfo.Options.GetOptionString("Quantity") == "Remaining");
            // Either the Quantity option or the program's Quantity info can switch
            // remaining-quantity mode on. The info lookup can only set it, never clear it.
            if (GlobalInfo.Info.IsValue("Remaining", "Quantity", string.Empty, GlobalInfo.gblProgram))
            {
                bQuantityRemaining = true;
            }

            // Exact, case-sensitive string comparisons: any spelling other than "First" or
            // "Online" leaves these flags false.
            bScanToFirst = (GlobalInfo.Info.FindInfoString("ScanTo") == "First");

            bLabelsOnline = (GlobalInfo.Info.FindInfoString("Labels", string.Empty, GlobalInfo.gblProgram) == "Online");

            //We will Ask user to select expected line if multiple expected matches for scanned UPC (clsop), but going back to display on first scan on screen
            bSelectIfMultiple = GlobalInfo.Info.IsYes("SelectIfMult", string.Empty, GlobalInfo.gblProgram);

            //--- Record Options and Settings: -------------------
            bPackageTracking = (GlobalInfo.Options.GetOptionString("PackageID") == "Tracking");
            // These pack and pallet options are stored lower-cased, so any test against them has
            // to use lower-case text. bPackageTracking above compares the raw PackageID value.
            sPackMark = GlobalInfo.Options.GetOptionString("PackMark").ToLower();
            sPackCode = GlobalInfo.Options.GetOptionString("PackCode").ToLower();
            sPackWeight = GlobalInfo.Options.GetOptionString("PackWeight").ToLower();
            sPackDimensions = GlobalInfo.Options.GetOptionString("PackDimensions").ToLower();

            sPalletTracking = GlobalInfo.Options.GetOptionString("PalletID").ToLower();
            sPalletMark = GlobalInfo.Options.GetOptionString("PalletMark").ToLower();
            sPalletCode = GlobalInfo.Options.GetOptionString("PalletCode").ToLower();
            sPalletWeight = GlobalInfo.Options.GetOptionString("PalletWeight").ToLower();
            sPalletDimensions = GlobalInfo.Options.GetOptionString("PalletDimensions").ToLower();

            sValue = GlobalInfo.Options.GetOptionString("PalletMarkLPCheck");
            // Only exactly "Yes" and "Order" change the check. Any other value, including an empty
            // one, leaves bPalletMarkLPCheck as it was, which on a repeat call is the previous
            // setting.
            switch (sValue)
            {
                case "Yes":
                    bPalletMarkLPCheck = eLPCheck.Yes;
                    break;
                case "Order":
                    bPalletMarkLPCheck = eLPCheck.Order;
                    break;
            }

            sPalletLPCreate = GlobalInfo.Options.GetOptionString("PalletLPCreate");

            // Same mapping as PalletMarkLPCheck; unmatched values keep the field's earlier value.
            sValue = GlobalInfo.Options.GetOptionString("PackMarkLPCheck");
            switch(sValue)
            {
                case "Yes":
                    bPackMarkLPCheck = eLPCheck.Yes;
                    break;
                case "Order":
                    bPackMarkLPCheck = eLPCheck.Order;
                    break;
            }

            // Same mapping for the pallet tracking check.
            sValue = GlobalInfo.Options.GetOptionString("PalletTrackLPCheck");
            switch(sValue)
            {
                case "Yes":
                    bPalletTrackLPCheck = eLPCheck.Yes;
                    break;
                case "Order":
                    bPalletTrackLPCheck = eLPCheck.Order;
                    break;
            }

            // Same mapping for the pack tracking check.
            sValue = GlobalInfo.Options.GetOptionString("PackTrackLPCheck");
            switch(sValue)
            {
                case "Yes":
                    bPackTrackLPCheck = eLPCheck.Yes;
                    break;
                case "Order":
                    bPackTrackLPCheck = eLPCheck.Order;
                    break;
            }

            // AutoAccept is read with IsNotNo, while ClosePack and CloseTare come from OptionYes
            // on the options.
            bAutoAccept = GlobalInfo.Info.IsNotNo("AutoAccept", string.Empty, GlobalInfo.gblProgram);
            bClosePack = GlobalInfo.Options.OptionYes("ClosePack");
            bCloseTare = GlobalInfo.Options.OptionYes("CloseTare");
            sTareBtnAction = GlobalInfo.Options.GetOptionString("TareBtnAction").ToLower();

            // The weight settings are reset before the switch, so any CalculateWght value other
            // than "Yes" or "CFF" leaves weight calculation off with blank field names.
            GlobalInfo.Details.CalcWeight = false;
            GlobalInfo.Details.WeightCFFName = "";
            GlobalInfo.Details.WeightCFFType = "";

            // "Yes" turns calculation on alone. "CFF" also reads the type and name of the field
            // that holds the weight.
            sValue = GlobalInfo.Options.GetOptionString("CalculateWght");
            switch(sValue)
            {
                case "Yes":
                    GlobalInfo.Details.CalcWeight = true;
                    break;
                case "CFF":
                    GlobalInfo.Details.CalcWeight = true;
                    GlobalInfo.Details.WeightCFFType = GlobalInfo.Options.GetOptionString("WghtCFFType");
                    GlobalInfo.Details.WeightCFFName = GlobalInfo.Options.GetOptionString("WghtCFFName");
                    break;
            }

            // Only the three listed options change DefaultQty. Any other QtyOnStockScan value
            // keeps its earlier setting.
            switch(GlobalInfo.Options.QtyOnStockScan)
            {
                case clsOptions.eQtyOptions.QtyOne:
                    GlobalInfo.Info.DefaultQty = gclsInfo.eDefaultQty.One;
                    break;

                case clsOptions.eQtyOptions.QtyAUM:
                    GlobalInfo.Info.DefaultQty = gclsInfo.eDefaultQty.AUOM;
                    break;

                case clsOptions.eQtyOptions.QtyOUM:
                    GlobalInfo.Info.DefaultQty = gclsInfo.eDefaultQty.OUOM;
                    break;
            }

            // Only QtyAsk makes the user enter a quantity after a UPC scan. Every other option
            // turns automatic quantity on.
            switch(GlobalInfo.Options.QtyOnUPCScan)
            {
                case clsOptions.eQtyOptions.QtyAsk:
                    cChain.AutoQuantity = false;
                    break;

                default:
                    cChain.AutoQuantity = true;
                    break;
            }

            //if a default quantity setting has been applied at the program or Client level
            //but QtyOnUPCScan was set as the default of QtyAsk, then the default quantity setting should take precedence.
            //this was dewsigned to work around historical behavour.
            if((!(cChain.CommonParameters.DefaultQty == gclsInfo.eDefaultQty.None)) && !(EProgram == gclsInfo.eProgram.eShipping))
            {
                // This overrides the switch above: any default quantity other than None turns
                // AutoQuantity on even when QtyOnUPCScan is QtyAsk, except in the shipping
                // program.
                cChain.AutoQuantity = true;
            }
            if (cChain != null)
            {
                // A zero serial is accepted by the chain only when serial capture is set to
                // Validate.
                cChain.CheckSerialZeroOK = (GlobalInfo.Options.SerialCapture == clsOptions.eSerials.Validate);
            }

            // bAssumeBin needs BinFlag to be exactly "Assume".
            bBinSel = GlobalInfo.Info.IsYes("BinSelection", string.Empty, GlobalInfo.gblProgram);
            bAssumeBin = (GlobalInfo.Options.GetOptionString("BinFlag") == "Assume");

            //Forced Transfers - Will also require field for bin2 entry
            //If pickpath option set to Auto, then user wants to default pick to first item bin
            sValue = GlobalInfo.Options.GetOptionString("BinTransfer");
            // Both flags start false: "Pick" turns on a plain transfer, "E-Pick" turns on the
            // enhanced one as well, and any other value leaves transfers off.
            bPerformTransfer = false;
            bPerformEnhancedTransfer = false;
            switch(sValue) {
                case "Pick":
                    bPerformTransfer = true;
                    bPerformEnhancedTransfer = false;
                    break;
                    
                case "E-Pick":
                    bPerformTransfer = true;
                    bPerformEnhancedTransfer = true;
                    break;
            }
            
            //Transfer Settings
            sTransferBin = "";
            // The transfer strings are cleared on every call, so they stay empty whenever
            // transfers are off.
            sBinTransferFixedRef = "";
            sBinTransferRef = "";
            if (bPerformTransfer == true)
            {
                //bPerformEnhancedTransfer is only for Pick Operations that perform Enhanced Pick Transfers (from any bin to a secondary staging location 
                //   - secondary staging risker reduction), as opposed to Regular Transfers, for those operations using Scan To First Assumes Bin & Transfer to Pick Bin Bin, 
                //   where items will only go to the staging location (and aren't taken from their original bin) if the item requested canot be fulfilled fully from its related bin(s)
                sTransferBin = GlobalInfo.Options.GetOptionString("TransferBin");
                // An empty TransferBin switches transfers back off. The references and the
                // control-file bin below are still read, so sTransferBin can end up non-empty
                // while bPerformTransfer stays false.
                if (string.IsNullOrEmpty(sTransferBin) == true)
                {
                    bPerformTransfer = false;
                }
                sBinTransferRef = GlobalInfo.Options.GetOptionString("TransferRef");
                sBinTransferFixedRef = GlobalInfo.Options.GetOptionString("TransferFixed");

                //By Control File
                sValue = null;
                // Only purchasing (mapped to "Receiving") and shipping have a control-file
                // section. Other programs leave sValue null and skip the lookup.
                switch(GlobalInfo.gblProgram)
                {
                    
                    case gclsInfo.eProgram.ePurchasing:
                        sValue = "Receiving";
                        break;

                    case gclsInfo.eProgram.eShipping:
                        sValue = "Shipping";
                        break;
                }

				if (string.IsNullOrEmpty(sValue) == false) {
					sValue = GlobalInfo.Info.FindInfoString("Bin", sValue);
				}

				// A non-empty control-file bin takes priority over the TransferBin option; an
				// empty result keeps the option's value.
				if (string.IsNullOrEmpty(sValue) == false) {
                    sTransferBin = sValue;
                }
            }

            // With KeyPreview on, the form receives key events before the focused control does.
            KeyPreview = true;

            // Only exactly "OnRequest" and "Automatic" enable order comments. Anything else,
            // including an empty option, means No.
            sValue = GlobalInfo.Options.GetOptionString("OrderComments");
            switch(sValue)
            {
                case "OnRequest":
                    OrderComments = DisplayComments.OnRequest;
                    break;

                case "Automatic":
                    OrderComments = DisplayComments.Automatic;
                    break;

                default:
                    OrderComments = DisplayComments.No;
                    break;
            }

            // Line comments use the same mapping as order comments.
            sValue = GlobalInfo.Options.GetOptionString("LineComments");
            switch(sValue)
            {
                case "OnRequest":
                    LineComments = DisplayComments.OnRequest;
                    break;

                case "Automatic":
                    LineComments = DisplayComments.Automatic;
                    break;

                default:
                    LineComments = DisplayComments.No;
                    break;
            }

            // The Comments menu item is removed only when both comment kinds are off.
            if(OrderComments == DisplayComments.No && LineComments == DisplayComments.No)
            {
                MenuView.MenuItems.Remove(MenuViewComments);
            }

            // The item view and grid table styles are cleared so the grid is rebuilt from scratch
            // after setup.
            GlobalInfo.Items.ClearView();
            dgItems.TableStyles.Clear();

            // The handlers go onto the chain created in this call. Because a repeat call disposes
            // and replaces the chain, subscriptions do not pile up.
            cChain.DirectCode += new ControlChain.DirectCodeEventHandler(CheckDirectCode);
            cChain.CollectCode += new ControlChain.CollectCodeEventHandler(CollectDirectCode);
            cChain.CREvent += new ControlChain.CREventEventHandler(HandleDirectCR);
            // The chain does not report bad stock codes itself; Stock_Event below decides whether
            // to show the error.
            cChain.DisplayStockError = false;
            cChain.StockEvent += new ControlChain.EventHandlerWithValid(Stock_Event);

        }

        /// <summary>
        /// Valid codes need no action, and in warehouse "**" an unknown code is silently accepted.
        /// Otherwise the trimmed text is tried as a tare or pack value: on success the stock box is
        /// cleared, and on failure "Unknown stock code!" is shown and the text is kept for
        /// correction.
        /// </summary>
        private void Stock_Event(bool Valid)
        {
            if (Valid || GlobalInfo.Items.Warehouse == "**")
            {
                return;
            }

            Valid = TarePackValue(true, tbStock.Trimmed, false);
            if (Valid)
            {
                tbStock.Clear();
            }
            if (!Valid)
            {
                DisplayError("Unknown stock code!");
            }
        }
        #endregion

        #region Variables - Auto Complete Variables

        /// <summary>
        /// Chosen separately for order and line comments from the options. Unrecognised option
        /// values map to No.
        /// </summary>
        public enum DisplayComments
        {
            No,
            OnRequest,
            Automatic
        }


        /// <summary>
        /// Every assignment calls UpdateAdditionalInfo, even when the row does not change.
        /// ClearInputs uses -1 to mean no row is selected.
        /// </summary>
        private int ClickRow
        {
            get { return _clickrow; }
            set {
                _clickrow = value;
                UpdateAdditionalInfo(); 
            }
        }

        //button can perform auto-complete dialogue in case when normally it is not allowed or 
        //operation has option to require confirmation
        internal System.Windows.Forms.Button btnAuto
        {
            // Same detach-then-attach wiring as MenuHelpAbout, routing Click to btnAuto_Click.
            // SetupForm always leaves this button disabled.
            get { return withEventsField_btnAuto; }
            set
            {
                if (withEventsField_btnAuto != null)
                {
                    withEventsField_btnAuto.Click -= btnAuto_Click;
                }
                withEventsField_btnAuto = value;
                if (withEventsField_btnAuto != null)
                {
                    withEventsField_btnAuto.Click += btnAuto_Click;
                }
            }
        }

        /// <summary>
        /// Put is enabled by SetupForm only in the staged bin transfer program, together with Pull.
        /// </summary>
        internal System.Windows.Forms.Button btnPut
        {
            get { return withEventsField_btnPut; }
            set
            {
                if (withEventsField_btnPut != null)
                {
                    withEventsField_btnPut.Click -= btnPut_Click;
                }
                withEventsField_btnPut = value;
                if (withEventsField_btnPut != null)
                {
                    withEventsField_btnPut.Click += btnPut_Click;
                }
            }
        }
        /// <summary>
        /// Pull shares its enabled state with Put.
        /// </summary>
        internal System.Windows.Forms.Button btnPull
        {
            get { return withEventsField_btnPull; }
            set
            {
                if (withEventsField_btnPull != null)
                {
                    withEventsField_btnPull.Click -= btnPull_Click;
                }
                withEventsField_btnPull = value;
                if (withEventsField_btnPull != null)
                {
                    withEventsField_btnPull.Click += btnPull_Click;
                }
            }
        }

        /// <summary>
        /// The X button's label and Enabled state come from the XFlag setting in SetupForm.
        /// </summary>
        internal System.Windows.Forms.Button btnX
        {
            get { return withEventsField_btnX; }
            set
            {
                if (withEventsField_btnX != null)
                {
                    withEventsField_btnX.Click -= btnX_Click;
                }
                withEventsField_btnX = value;
                if (withEventsField_btnX != null)
                {
                    withEventsField_btnX.Click += btnX_Click;
                }
            }
        }
        /// <summary>
        /// Pack's Enabled state comes from the Detail setting, and MenuActionsPack copies it.
        /// </summary>
        internal System.Windows.Forms.Button btnPack
        {
            get { return withEventsField_btnPack; }
            set
            {
                if (withEventsField_btnPack != null)
                {
                    withEventsField_btnPack.Click -= btnPack_Click;
                }
                withEventsField_btnPack = value;
                if (withEventsField_btnPack != null)
                {
                    withEventsField_btnPack.Click += btnPack_Click;
                }
            }
        }
        /// <summary>
        /// Tare's Enabled state comes from the Detail setting, and MenuActionsTare copies it.
        /// </summary>
        internal System.Windows.Forms.Button btnTare
        {
            get { return withEventsField_btnTare; }
            set
            {
                if (withEventsField_btnTare != null)
                {
                    withEventsField_btnTare.Click -= btnTare_Click;
                }
                withEventsField_btnTare = value;
                if (withEventsField_btnTare != null)
                {
                    withEventsField_btnTare.Click += btnTare_Click;
                }
            }
        }
        /// <summary>
        /// The button panel's height is derived from this button's height, with a 20-pixel minimum.
        /// </summary>
        internal System.Windows.Forms.Button btnClose
        {
            get { return withEventsField_btnClose; }
            set
            {
                if (withEventsField_btnClose != null)
                {
                    withEventsField_btnClose.Click -= btnClose_Click;
                }
                withEventsField_btnClose = value;
                if (withEventsField_btnClose != null)
                {
                    withEventsField_btnClose.Click += btnClose_Click;
                }
            }
        }
        /// <summary>
        /// Refresh is enabled only when the options report a split setup.
        /// </summary>
        internal System.Windows.Forms.Button btnRefresh
        {
            get { return withEventsField_btnRefresh; }
            set
            {
                if (withEventsField_btnRefresh != null)
                {
                    withEventsField_btnRefresh.Click -= btnRefresh_Click;
                }
                withEventsField_btnRefresh = value;
                if (withEventsField_btnRefresh != null)
                {
                    withEventsField_btnRefresh.Click += btnRefresh_Click;
                }
            }
        }
        /// <summary>
        /// AskQty is enabled from the AutoQtyButton option.
        /// </summary>
        internal System.Windows.Forms.Button btnAskQty
        {
            get { return withEventsField_btnAskQty; }
            set
            {
                if (withEventsField_btnAskQty != null)
                {
                    withEventsField_btnAskQty.Click -= btnAskQty_Click;
                }
                withEventsField_btnAskQty = value;
                if (withEventsField_btnAskQty != null)
                {
                    withEventsField_btnAskQty.Click += btnAskQty_Click;
                }
            }
        }

        #endregion
    }
}
