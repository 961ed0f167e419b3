/*
 * Runs a warehouse transfer screen built on DirectForm. frm_Load reads per-program settings and
 * module permissions, settles on a permitted transfer type, and creates the input fields in chain
 * order through cChain. The transfer type, set at load or by the radio buttons, drives
 * AfterTransferTypeChanged, which enables or disables the destination fields and the expense
 * checkbox before Clear resets values and focus. PerformPost validates the fields into the shared
 * Post object through gmdlChecks, applies the warehouse-pair rules in GlobalInfo.WhseTransfers,
 * then posts the transfer and optionally an expense. Validating, lost-focus, carriage-return,
 * scanned-code and F4 handlers keep the destination warehouse and bin consistent while the user
 * enters data.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SelbeNo.myControls;
using SelbeNo.My;

namespace SelbeNo
{
	class clsFrmWarehouse : DirectForm
	{
		/// <summary>
		/// Cleared the first time ShowOnFirstLostFocus runs, so the form's Show call happens only
		/// once.
		/// </summary>
		private bool isStarting = true;
		/// <summary>
		/// Current transfer mode, read by Clear, PerformPost, AfterTransferTypeChanged and the
		/// label logic.
		/// </summary>
		private gclsInfo.eWhseTransfer TransferType;
		private bool allowOut;
		private bool allowIn;
		private bool allowOutND;
		private bool allowImmediate;
		/// <summary>
		/// Count of the four transfer types the user may use, 0 to 4. The radio-button panel is
		/// built only when it is above 1, so with a single type every rb field stays null.
		/// </summary>
		private int allowed;
		/// <summary>
		/// Becomes true once the warehouse-pair message has been dealt with for the current pair.
		/// Clear resets it, so the message can appear again on the next transaction.
		/// </summary>
		private bool bWhseTransChecked;
		/// <summary>
		/// From/to pair last confirmed in CheckMessage. Any difference from the current fields
		/// makes the message show again.
		/// </summary>
		private string sFromWhse;
		private string sToWhse;
		private bool bCheckGITRef;
		private bool bDisplayDefault;
		private bool bDisplayGIT;
		private bool bRealTime;
		private string sDefaultWhse;
		private bool bWhseFlag;
		private string sDefaultToWhse;
		private bool bExpense;
		private bool bToWhEnabled;
		private bool bToBinEnabled;
		private bool bToWhseFlag;
		/// <summary>
		/// Loaded from the SerialFirstWhse setting. Clear(true) copies it into cChain for every
		/// type except In.
		/// </summary>
		private bool bCheckSerialSetWhse;
		private string sReportCode;

		private RadioButton rbWhseIn;
		private RadioButton rbWhseOutND;
		private RadioButton rbWhseImmediate;
		private RadioButton rbWhseOut;
        private myControls.myTextbox withEventsField_tbToWh;




		/// <summary>
		/// The setter moves the Validating subscription from the old control to the new one. Only
		/// the current destination textbox then raises tbToWh_Validating, and a replaced control is
		/// never left attached.
		/// </summary>
		private myTextbox tbToWhse
		{
			get
			{
				return withEventsField_tbToWh;
			}
			set
			{
				if (withEventsField_tbToWh != null)
				{
					withEventsField_tbToWh.Validating -= tbToWh_Validating;
				}
				withEventsField_tbToWh = value;
				if (withEventsField_tbToWh != null)
				{
					withEventsField_tbToWh.Validating += tbToWh_Validating;
				}
			}
		}
		private myTextbox tbToBin;
        private myTextbox tbRev;
        private myTextbox tbRel;
		private Button btnReport;
		private CheckBox cbExpense;

		internal override void Clear()
        {
            Clear(true);
        }

		/// <summary>
		/// Every call empties the entry fields. A full clear also restores the serial-check flags,
		/// the radio selection and the default warehouses, and puts focus on bd when it exists. A
		/// partial clear (ClearAll false, used after posting) keeps them and focuses be.
		/// </summary>
		internal override void Clear(bool ClearAll)
		{
			be.Clear();
			tbQuantity.Clear();
			if (tbBin != null)
			{
				tbBin.Clear();
				tbBin.Enabled = true;
				Window.SetFieldBkgrd(tbBin);
			}
			if (tbToBin != null)
			{
				tbToBin.Clear();
				tbToBin.Enabled = bToBinEnabled;
				Window.SetFieldBkgrd(tbToBin);
			}
			if (tbSerial != null)
			{
				tbSerial.Clear();
			}
			if (tbLot != null)
			{
				tbLot.Clear();
			}
			tbRev.Clear();
			tbRel.Clear();
			sFromWhse = string.Empty;
			// Restoring the default here, together with the flag reset on the next line, makes
			// CheckMessage treat the next pair as unconfirmed.
			sToWhse = sDefaultToWhse;
			bWhseTransChecked = false;
			ClearNoteAndReference(ClearAll);
			if (ClearAll)
			{
				cChain.CheckSerialZeroOK = false;
				cChain.CheckSerialSetWhse = bCheckSerialSetWhse;
				// In transfers accept a zero serial check and do not take the warehouse from the
				// serial.
				if (TransferType == gclsInfo.eWhseTransfer.eIn)
				{
					cChain.CheckSerialZeroOK = true;
					cChain.CheckSerialSetWhse = false;
				}
				// Setting Checked to the value the button already has raises no CheckedChanged, so
				// re-checking the current type does not loop back into AfterTransferTypeChanged
				// and Clear.
				if (allowed > 1)
				{
					switch (TransferType)
					{
						case gclsInfo.eWhseTransfer.eOut:
							rbWhseOut.Checked = true;
							break;
						case gclsInfo.eWhseTransfer.eOutND:
							rbWhseOutND.Checked = true;
							break;
						case gclsInfo.eWhseTransfer.eImmediate:
							rbWhseImmediate.Checked = true;
							break;
						case gclsInfo.eWhseTransfer.eIn:
							rbWhseIn.Checked = true;
							break;
					}
				}
				if (tbToWhse != null)
				{
					tbToWhse.Text = sDefaultToWhse;
				}
				if (bd == null)
				{
					cChain.ToFocus = be;
				}
				else
				{
					bd.Text = sDefaultWhse;
					cChain.ToFocus = bd;
				}
			}
			else
			{
				cChain.ToFocus = be;
			}
			// In serial-first mode this overrides the focus chosen above on both full and partial
			// clears, and refills bd with the default warehouse.
			if (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eSerial)
			{
				if (bd != null)
				{
					bd.Text = sDefaultWhse;
				}
				cChain.ToFocus = tbSerial;
			}
            cChain.CheckBinsByWhse((TextBox)bd, (TextBox)tbBin);
            // The destination bin lookup runs only while both destination fields exist and are
            // enabled, i.e. for Immediate transfers with bins.
            if (tbToWhse != null && tbToBin != null && tbToWhse.Enabled && tbToBin.Enabled)
			{
                cChain.CheckBinsByWhse((TextBox)tbToWhse, (TextBox)tbToBin);
			}
			cChain.ForceFocus();
		}
		/// <summary>
		/// Returns true when no goods-in-transit transfer with Post.Reference is found. It queries
		/// INVQGT by reference alone, with both warehouses left empty and completed transfers
		/// included. It reads Post.Reference, so PerformPost calls it only after its reference
		/// check.
		/// </summary>
		private bool CheckGITReference()
		{
			GlobalInfo.gblMessage.Message = "Checking GIT Reference";
			GlobalInfo.gblMessage.ShowMessage();
			var SB = new StringBuilder();
			SB.Append("<?xml version=\"1.0\" encoding=\"Windows-1252\"?>");
			SB.Append("<Query>");
			SB.Append("<Key>");
			SB.Append("<GtrReference>" + Post.Reference + "</GtrReference>");
			SB.Append("<SourceWarehouse></SourceWarehouse>");
			SB.Append("<TargetWarehouse></TargetWarehouse>");
			SB.Append("</Key>");
			SB.Append("<Option>");
			SB.Append("<IncludeWarehouseTransfers>Y</IncludeWarehouseTransfers>");
			SB.Append("<IncludeSupplyChainTransfers>Y</IncludeSupplyChainTransfers>");
			SB.Append("<IncludeCompletedTransfers>Y</IncludeCompletedTransfers>");
			SB.Append("<IncludeZeroOutstandingQty>Y</IncludeZeroOutstandingQty>");
			SB.Append("<IncludeCompletedLines>Y</IncludeCompletedLines>");
			SB.Append("<IncludeTransactions>Y</IncludeTransactions>");
			SB.Append("<IncludeLotSerial>N</IncludeLotSerial>");
			SB.Append("<IncludeFifoBuckets>N</IncludeFifoBuckets>");
			SB.Append("<XslStylesheet/>");
			SB.Append("</Option>");
			SB.Append("</Query>");
			string sResponse = GlobalInfo.SYSPRO.Query("INVQGT", SB.ToString());
			GlobalInfo.gblMessage.HideMessage();
			// A response shorter than 300 characters is taken to mean no match. Anything longer
			// shows the message, moves focus to bf and blocks the post.
			if (sResponse.Length < 300)
			{
				return true;
			}
			MessageBox.Show("GIT Reference Exists", "Warehouse Transfers", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			bf.Focus();
			return false;
		}

		/// <summary>
		/// Returns true only when the transfer posts or a script ends the post. Each false return
		/// leaves the entered values in place for correction. Post.Clear must come first, because
		/// the checks that follow fill Post in order.
		/// </summary>
		public override bool PerformPost()
		{
			Post.Clear();
            Post.RealTimeGL = bRealTime;
			Post.WhseTransferType = TransferType;
			// With the source warehouse restricted, no bd field exists and the default warehouse
			// is posted instead.
			if (bWhseFlag)
			{
				Post.Warehouse = sDefaultWhse;
			}
			else
			{
				if (!gmdlChecks.CheckWH(bd))
					return false;
			}
			if (!gmdlChecks.CheckStk(be))
				return false;
			if (!gmdlChecks.CheckQty(tbQuantity.Multiplier, tbQuantity))
				return false;
			if (!gmdlChecks.CheckBin(tbBin))
				return false;
			if (!gmdlChecks.CheckLot(tbLot))
				return false;
			// Adds the serial with Post.Quantity, so this relies on the quantity check above
			// having already run.
			if (tbSerial.NotEmpty)
			{
				Post.AddSerial(tbSerial.Text, Post.Quantity);
			}
			if (!gmdlChecks.CheckRevRel(tbRev, tbRel))
				return false;
			// Only Out and Immediate need a destination warehouse. OutND and In skip it.
			if (TransferType != gclsInfo.eWhseTransfer.eOutND && TransferType != gclsInfo.eWhseTransfer.eIn)
			{
				if (bToWhseFlag)
				{
					Post.DestinationWarehouse = sDefaultToWhse;
				}
				else
				{
					if (!gmdlChecks.CheckDestinationWH(tbToWhse))
						return false;
				}
			}
			if (TransferType == gclsInfo.eWhseTransfer.eImmediate || TransferType == gclsInfo.eWhseTransfer.eIn)
			{
				if (!gmdlChecks.CheckDestinationBin(tbToBin, Post.DestinationWarehouse))
					return false;
			}
			if (!gmdlChecks.CheckRef(bf))
				return false;
			// The duplicate goods-in-transit check applies only to Out transfers, when the setting
			// is on and a reference was entered.
			if (TransferType == gclsInfo.eWhseTransfer.eOut && bCheckGITRef && Post.Reference.Length > 0)
			{
				if (!CheckGITReference())
					return false;
			}
			if (!gmdlChecks.CheckNote(tbNote))
				return false;
			// Warehouse-pair rules apply to Out and Immediate only. On a first attempt with a pair
			// message, CheckMessage shows it and, after OK, this block sets bWhseTransChecked and
			// returns false. A second post with the same pair then gets past this block.
			if (TransferType != gclsInfo.eWhseTransfer.eIn && TransferType != gclsInfo.eWhseTransfer.eOutND)
			{
				if (CheckTransfers(false))
					return false;
				if (GlobalInfo.WhseTransfers.Msg.Length > 0)
				{
					if (CheckMessage())
						return false;
					if (!bWhseTransChecked)
					{
						bWhseTransChecked = true;
						return false;
					}
				}
			}
			if (Post.RunTest(bf, tbNote))
				return false;
			if (!PostVerify())
				return false;
			// A script can end the post early. The form is partly cleared and success is reported
			// without posting the transfer.
			if (ScriptResponse == Post.ScriptActionResponse.EndPost)
			{
				Clear(false);
				return true;
			}
			// The GtrReference return value is requested only when it is to be displayed
			// afterwards.
			if (bDisplayGIT)
			{
				Post.AddReturn("GtrReference");
			}
			Post.PerformWhseTransfer();
			if (Window.mBoxPostError())
			{
				cChain.SetFirstFocus();
				return false;
			}
			string sGITRef = Post.GetReturnValue("GtrReference");
			if (!string.IsNullOrEmpty(sGITRef))
			{
				Window.mBox("GIT Reference : " + sGITRef);
			}
			Post.Bin = string.Empty;
			gmdlBins.UpdateSerialLocation();
			// The expense follows only Immediate transfers with the box ticked, and only after the
			// transfer itself posted without error.
			if (cbExpense != null)
			{
				if ((cbExpense.Checked == true) & (TransferType == gclsInfo.eWhseTransfer.eImmediate))
				{
					ExpenseAfterTransfer();
				}
			}
			AfterPost();
			Clear(false);
			cChain.LastVisible = true;
			return true;
		}
		/// <summary>
		/// Reuses Post, putting the destination warehouse and bin in as the source for
		/// PerformINVTME. It returns false when either check fails and true once the call is made.
		/// </summary>
		private bool ExpenseAfterTransfer()
		{
			bool ExpenseEntered = false;
			if (bToWhseFlag)
			{
				Post.Warehouse = sDefaultToWhse;
			}
			else if (!gmdlChecks.CheckWH(tbToWhse))
				return ExpenseEntered;
			if (!gmdlChecks.CheckBin(tbToBin))
				return ExpenseEntered;
			Post.PerformINVTME();
			return true;
		}

		/// <summary>
		/// The order matters. Settings and permissions are read first, then the transfer type is
		/// chosen, and then fields are created, because creation order defines the input chain.
		/// AfterTransferTypeChanged(false) applies enable states without clearing.
		/// </summary>
		private void frm_Load(System.Object sender, System.EventArgs e)
        {
            if (!StartLoad())
                return;

			sDefaultWhse = GlobalInfo.Info.FindInfoString("DefaultWhse", sUser: EProgram);
			bWhseFlag = GlobalInfo.Info.IsValue("Restrict", "WhseFlag", sUser: EProgram);
			sDefaultToWhse = GlobalInfo.Info.FindInfoString("DefaultToWhse", sUser: EProgram);
			bToWhseFlag = GlobalInfo.Info.IsValue("Restrict", "ToWhseFlag", sUser: EProgram);
            bRealTime = GlobalInfo.Info.IsYes("RealTimeInv");
			bCheckGITRef = GlobalInfo.Info.IsYes("CheckGITRef", sUser: GlobalInfo.gblProgram);
			bDisplayGIT = GlobalInfo.Info.IsYes("DisplayGIT", sUser: GlobalInfo.gblProgram);
			bDisplayDefault = GlobalInfo.Info.IsYes("DisplayDefault", sUser: GlobalInfo.gblProgram);
			sReportCode = GlobalInfo.Info.FindInfoString("ReportCode", sUser: EProgram);
			// Each type is permitted when either of its module numbers is allowed. In also
			// requires GIT to be off.
			allowOut = GlobalInfo.Info.ModuleAllowed(23) | GlobalInfo.Info.ModuleAllowed(6);
			allowImmediate = GlobalInfo.Info.ModuleAllowed(24) | GlobalInfo.Info.ModuleAllowed(6);
			allowOutND = GlobalInfo.Info.ModuleAllowed(25) | GlobalInfo.Info.ModuleAllowed(6);
			allowIn = (GlobalInfo.Info.ModuleAllowed(26) | GlobalInfo.Info.ModuleAllowed(6)) && (!GlobalInfo.Info.GIT);
			// Example: only Out and Immediate permitted gives allowed = 2, so the radio panel gets
			// two buttons.
			allowed = 0;
			if (allowOut)
				allowed += 1;
			if (allowImmediate)
				allowed += 1;
			if (allowOutND)
				allowed += 1;
			if (allowIn)
				allowed += 1;
			TransferType = GlobalInfo.Info.TransferMethod;
			bool TransferError = false;
			switch (TransferType)
			{
				case gclsInfo.eWhseTransfer.eOut:
				    if(!allowOut) TransferError = true;
				    break;
				case gclsInfo.eWhseTransfer.eOutND:
					if (!allowOutND) TransferError = true;
					break;
				case gclsInfo.eWhseTransfer.eImmediate:
					if (!allowImmediate) TransferError = true;
					break;
				case gclsInfo.eWhseTransfer.eIn:
					if (!allowIn) TransferError = true;
					break;
			}
			// When the configured type is not permitted, preference runs Out, Immediate, OutND,
			// then In. For example, a configured In with GIT on falls to Out when Out is allowed.
			if (TransferError)
			{
				if (allowOut)
				{
					TransferType = gclsInfo.eWhseTransfer.eOut;
				}
				else
				{
					if (allowImmediate)
					{
						TransferType = gclsInfo.eWhseTransfer.eImmediate;
					}
					else
					{
						if (allowOutND)
						{
							TransferType = gclsInfo.eWhseTransfer.eOutND;
						}
						else
						{
							TransferType = gclsInfo.eWhseTransfer.eIn;
						}
					}
				}
			}
			Panel WhseType;
			if (allowed > 1)
			{
				WhseType = cChain.CreatePanel("RB");
				if (allowOut)
				{
					rbWhseOut = cChain.CreateRB(WhseType, "WhseOut", "Out");
					rbWhseOut.CheckedChanged += rbWhseOut_CheckedChanged;
				}
				if (allowImmediate)
				{
					rbWhseImmediate = cChain.CreateRB(WhseType, "WhseImmed", "Immediate");
					rbWhseImmediate.CheckedChanged += rbWhseImmediate_CheckedChanged;
				}
				if (allowOutND)
				{
					rbWhseOutND = cChain.CreateRB(WhseType, "WhseOutND", "Out (No Dest)");
					rbWhseOutND.CheckedChanged += rbWhseOutND_CheckedChanged;
				}
				if (allowIn)
				{
					rbWhseIn = cChain.CreateRB(WhseType, "WhseIn", "In");
					rbWhseIn.CheckedChanged += rbWhseIn_CheckedChanged;
				}
			}
			// In serial-first mode the serial field is created first in the chain; otherwise it
			// follows the bin field.
			if (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eSerial)
			{
				tbSerial = cChain.CreateTB(eFieldType.Serial);
				if (bWhseFlag)
				{
					cChain.AddLastButton((Panel)tbSerial.Parent);
				}
			}
			// bd exists only when the source warehouse is not restricted. Elsewhere the code falls
			// back to sDefaultWhse when bd is null.
			if (!bWhseFlag)
			{
				bd = cChain.CreateTB(eFieldType.Warehouse);
				cChain.AddLastButton((Panel)bd.Parent);
				bd.LostFocus += tbWh_LostFocus;
			}
			be = cChain.CreateStockCode();
			if (bWhseFlag & GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eStockCode)
			{
				cChain.AddLastButton((Panel)be.Parent);
			}
			tbQuantity = cChain.CreateQty();
			be.Qty = tbQuantity;
			cChain.DirectBinCode = false;
			if (GlobalInfo.Info.Bins)
			{
				tbBin = cChain.CreateTB(eFieldType.Bin);
			}
			if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eSerial)
			{
				tbSerial = cChain.CreateTB(eFieldType.Serial);
			}
			tbLot = cChain.CreateTB(eFieldType.Lot);
			cChain.AddRevRel(ref tbRev, ref tbRel);
			// Assigning through the property also attaches tbToWh_Validating.
			if (!bToWhseFlag)
			{
				tbToWhse = cChain.CreateTB(eFieldType.Warehouse, "ToWhse", "To Whse:");
				tbToWhse.LostFocus += tbToWh_LostFocus;
			}           
			if (GlobalInfo.Info.Bins)
			{
				tbToBin = cChain.CreateTB(eFieldType.Bin, "ToBin", "To Bin:");
			}
			bf = cChain.CreateTB(eFieldType.Reference);
			tbNote = cChain.CreateTB(eFieldType.Notation);
			// The expense checkbox exists only when the Expense setting is exactly "Allow".
			if (GlobalInfo.Info.FindInfoString("Expense", sUser: GlobalInfo.gblProgram) == "Allow")
			{
				cbExpense = cChain.CreateCB("Expense", "Expense after transfer");
				cbExpense.Checked = false;
			}
			if (!string.IsNullOrEmpty(sReportCode))
			{
				btnReport = cChain.CreateBTN("Report", "Report", btnReport_Click);
			}
			Controls.Add(cChain.AddButtons());
			cChain.AutoPost = GlobalInfo.Info.IsYes("AutoPost", sUser: EProgram);
			bCheckSerialSetWhse = GlobalInfo.Info.IsNotNo("SerialFirstWhse", sUser: EProgram);
			cChain.CheckSerialSetBin = GlobalInfo.Info.IsNotNo("SerialFirstBin", sUser: EProgram);
			AfterTransferTypeChanged(false);
			gmdlMenus.AddQueries(this);
			gmdlMenus.AddModules(this);
			gmdlMenus.AddHelp(this);
			gmdlMenus.AddContextMenu(this);
			imgSignal = NetworkStatus.CreateImage();
			Controls.Add(imgSignal);
			bMaximized = Window.Restore(this);
			cChain.FunctionKey += cChain_FunctionKey;
			cChain.CREvent += HandleCR;
			cChain.DirectCode += CheckCode;
			Activated += frm_Activated;
			// Calls the activation handler directly once, so its logic also runs for this first
			// load.
			frm_Activated(sender, e);
            if (this.bd != null)
            {
                this.bd.LostFocus += ShowOnFirstLostFocus;
            }
		}
		/// <summary>
		/// With GIT on, the text of the first control in bf's parent changes between "GTR Ref." for
		/// Out and "Reference" for the other types.
		/// </summary>
		private void SetWhseLabels()
		{
			if (GlobalInfo.Info.GIT)
			{
				if (TransferType == gclsInfo.eWhseTransfer.eOut)
				{
					bf.Parent.Controls[0].Text = GlobalInfo.Translation.Translate("GTR Ref.") + ":";
				}
				else
				{
					bf.Parent.Controls[0].Text = GlobalInfo.Translation.Translate("Reference") + ":";
				}
			}
		}
		/// <summary>
		/// CheckedChanged fires on both the button being unchecked and the one being checked. The
		/// guard lets AfterTransferTypeChanged run once per switch.
		/// </summary>
		private void rbWhseOut_CheckedChanged(object sender, EventArgs e)
		{
			if (!rbWhseOut.Checked)
				return;
			TransferType = gclsInfo.eWhseTransfer.eOut;
			AfterTransferTypeChanged(true);
		}
		private void rbWhseOutND_CheckedChanged(object sender, EventArgs e)
		{
			if (!rbWhseOutND.Checked)
				return;
			TransferType = gclsInfo.eWhseTransfer.eOutND;
			AfterTransferTypeChanged(true);
		}
		private void rbWhseImmediate_CheckedChanged(object sender, EventArgs e)
		{
			if (!rbWhseImmediate.Checked)
				return;
			TransferType = gclsInfo.eWhseTransfer.eImmediate;
			AfterTransferTypeChanged(true);
		}
		private void rbWhseIn_CheckedChanged(object sender, EventArgs e)
		{
			if (!rbWhseIn.Checked)
				return;
			TransferType = gclsInfo.eWhseTransfer.eIn;
			AfterTransferTypeChanged(true);
		}
		/// <summary>
		/// Sets defaults, then adjusts them per type: OutND and In disable the destination
		/// warehouse, Immediate enables the destination bin when bins are in use and allows
		/// expense, and In allows zero serials. The results are then applied to whichever fields
		/// exist. bToBinEnabled is also reused by Clear.
		/// </summary>
		private void AfterTransferTypeChanged(bool CallClear)
		{
			bExpense = false;
			bToWhEnabled = true;
			bToBinEnabled = false;
			SetWhseLabels();
			cChain.CheckSerialZeroOK = false;
			switch (TransferType)
			{
				case gclsInfo.eWhseTransfer.eOut:
					bExpense = false;
					break;
				case gclsInfo.eWhseTransfer.eOutND:
					bToWhEnabled = false;
					break;
				case gclsInfo.eWhseTransfer.eImmediate:
					bToBinEnabled = GlobalInfo.Info.Bins;
					bExpense = true;
					break;
				case gclsInfo.eWhseTransfer.eIn:
					bToWhEnabled = false;
					cChain.CheckSerialZeroOK = true;
					break;
			}
			if (tbToWhse != null)
			{
				tbToWhse.Enabled = bToWhEnabled;
				Window.SetFieldBkgrd(tbToWhse);
			}
			if (tbToBin != null)
			{
				tbToBin.Enabled = bToBinEnabled;
				Window.SetFieldBkgrd(tbToBin);
			}
			if (cbExpense != null)
			{
				cbExpense.Enabled = bExpense;
			}
			if (CallClear)
			{
				Clear();
			}
		}
		/// <summary>
		/// Only acts in serial-first mode, when bd holds text, the quantity is empty and
		/// Scan.Warehouses is set. The quantity is filled from that map when it has bd's text as a
		/// key; focus is reset either way.
		/// </summary>
		private void tbWh_LostFocus(object sender, EventArgs e)
		{
			if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eSerial)
			{
				return;
			}
			if (string.IsNullOrEmpty(bd.Text))
			{
				return;
			}
			if (!string.IsNullOrEmpty(tbQuantity.Text))
			{
				return;
			}
			if (Scan.Warehouses == null)
			{
				return;
			}
			if (Scan.Warehouses.ContainsKey(bd.Text))
			{
				tbQuantity.Text = Scan.Warehouses[bd.Text].ToString();
			}
			cChain.FirstFocus(true);
			cChain.ForceFocus();
		}
		/// <summary>
		/// Refreshes the bin state for the typed destination warehouse, then sends focus to the
		/// destination bin when it is enabled and empty.
		/// </summary>
		private void tbToWh_LostFocus(object sender, EventArgs e)
		{
			if (tbToBin == null)
			{
				return;
			}
            cChain.CheckBinsByWhse((TextBox)tbToWhse, (TextBox)tbToBin);
			if (tbToBin.Enabled && string.IsNullOrEmpty(tbToBin.Text))
			{
				cChain.ForceFocus(tbToBin);
			}
		}
		/// <summary>
		/// Acts only while this form is current and the carriage return came from tbToWhse, with
		/// both warehouses non-empty. A refused pair (CheckTransfers returns true) clears the
		/// destination and keeps focus there.
		/// </summary>
		private void HandleCR(object sender, ref bool MoveFocus)
		{
			if (gmdlMain.CurrentForm == this.Name)
			{
				Control c = (Control)sender;
				if (c.Name == "tbToWhse")
				{
					string sWH = sDefaultWhse;
					if (bd != null)
					{
						sWH = bd.Text;
					}
					if (sWH.Length == 0 | tbToWhse.Text.Length == 0)
						return;
					bool ExpenseAvailable = CheckTransfers();
					if (ExpenseAvailable)
					{
						tbToWhse.Text = string.Empty;
						MoveFocus = false;
					}
				}
			}
		}
		private bool CheckTransfers()
		{
			return CheckTransfers(true);
		}
		/// <summary>
		/// Returns true when the transfer must be refused and false when it may go ahead, including
		/// when Lookup finds no rule for the pair. SetExpense controls whether the expense checkbox
		/// follows the pair's ExpenseFlag.
		/// </summary>
		private bool CheckTransfers(bool SetExpense)
		{
			string fromWhse = sDefaultWhse;
			string toWhse = sDefaultToWhse;
			if (bd != null)
			{
				fromWhse = bd.Text;
			}
			if (tbToWhse != null)
			{
				toWhse = tbToWhse.Text;
			}
			if (GlobalInfo.WhseTransfers.Lookup(fromWhse, toWhse))
			{
				if (GlobalInfo.WhseTransfers.Allowed)
				{
					if (cbExpense != null & SetExpense)
					{
						switch (GlobalInfo.WhseTransfers.ExpenseFlag)
						{
							case gclsWhseTrans.eExpenseFlag.Allowed:
								cbExpense.Enabled = true;
								break;
							case gclsWhseTrans.eExpenseFlag.Auto:
								cbExpense.Enabled = true;
								cbExpense.Checked = true;
								break;
							case gclsWhseTrans.eExpenseFlag.NotAllowed:
								cbExpense.Enabled = false;
								cbExpense.Checked = false;
								break;
						}
					}
					// The per-type refusals need the radio buttons, so with a single permitted
					// type only the overall Allowed flag is applied.
					if (rbWhseImmediate != null && rbWhseImmediate.Checked && GlobalInfo.WhseTransfers.Immediate == false)
					{
						MessageBox.Show("Immediate transfers from warehouse " + fromWhse + " to " + toWhse + " are not allowed.", "Warehouse Transfers", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
						return true;
					}
					if (rbWhseOut != null && rbWhseOut.Checked && GlobalInfo.WhseTransfers.Out == false)
					{
						MessageBox.Show("Transfers out from warehouse " + fromWhse + " to " + toWhse + " are not allowed.", "Warehouse Transfers", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
						return true;
					}
				}
				else
				{
					MessageBox.Show("Transfers from warehouse " + fromWhse + " to " + toWhse + " are not allowed.", "Warehouse Transfers", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns true only when the user cancels the pair message. The message is shown only when
		/// the pair differs from the last confirmed one or has not been checked yet. An empty
		/// message marks the pair as checked without prompting.
		/// </summary>
		private bool CheckMessage()
		{
			string fromWhse = sDefaultWhse;
			string toWhse = sDefaultToWhse;
			if (bd != null)
			{
				fromWhse = bd.Text;
			}
			if (tbToWhse != null)
			{
				toWhse = tbToWhse.Text;
			}
			if (fromWhse != sFromWhse | toWhse != sToWhse | bWhseTransChecked == false)
			{
				if (GlobalInfo.WhseTransfers.Msg.Length == 0)
				{
					bWhseTransChecked = true;
				}
				else
				{
					if (MessageBoxF.Show(GlobalInfo.WhseTransfers.Msg, "Warehouse Transfers", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
					{
						return true;
					}
				}
				sFromWhse = fromWhse;
				sToWhse = toWhse;
			}
			return false;
		}
		/// <summary>
		/// Same pair check as the destination validator; on refusal the source field is emptied and
		/// validation cancelled.
		/// </summary>
		private void tbWH_Validating(object sender, CancelEventArgs e)
		{
			string sWh = sDefaultWhse;
			string sToWh = sDefaultToWhse;
			if (bd != null)
			{
				sWh = bd.Text;
			}
			if (tbToWhse != null)
			{
				sToWh = tbToWhse.Text;
			}
			if (sWh.Length == 0 | sToWh.Length == 0)
				return;
			e.Cancel = CheckTransfers();
			if (e.Cancel)
			{
				bd.Text = string.Empty;
			}
		}
		/// <summary>
		/// A same-warehouse or refused route cancels validation and empties the destination.
		/// </summary>
		private void tbToWh_Validating(object sender, CancelEventArgs e)
		{
			string sWh = sDefaultWhse;
			string sToWh = sDefaultToWhse;
			if (bd != null)
			{
				sWh = bd.Text;
			}
			if (tbToWhse != null)
			{
				sToWh = tbToWhse.Text;
			}
			// Skips validation until both warehouses have values.
			if (string.IsNullOrEmpty(sWh) | string.IsNullOrEmpty(sToWh))
				return;
			if (sWh == sToWh)
			{
				Window.mBoxError("From and to warehouses must be different!");
				e.Cancel = true;
				tbToWhse.Text = string.Empty;
				return;
			}
			e.Cancel = CheckTransfers();
			if (e.Cancel)
			{
				tbToWhse.Text = string.Empty;
				return;
			}
			// With DisplayDefault on, fills the destination bin with the stock code's default bin
			// in the destination warehouse, but only when that warehouse uses bins.
			if (!bDisplayDefault)
				return;
			if (tbToWhse.Text.Length == 0 | be.Text.Length == 0)
				return;
			GlobalInfo.WhseLookup.Lookup(tbToWhse.Text);
			if (GlobalInfo.WhseLookup.Bins == false)
				return;
			GlobalInfo.gblMessage.ShowMessage("Looking up Default Bin");
			tbToBin.Text = Post.COMFCH("InvWarehouse", "DefaultBin", be.Text, "N", tbToWhse.Text);
			GlobalInfo.gblMessage.HideMessage();
		}
		/// <summary>
		/// Handles only scanned code "B" and marks every other code invalid. A first bin scan fills
		/// the source bin when it is empty or the destination bin is disabled; otherwise it fills
		/// the destination bin. Collect always ends false, and nothing is set while the form is
		/// inactive.
		/// </summary>
		private void CheckCode(string Code, string InputInfo, ref bool Valid, ref bool Collect)
		{
			if (bActive == false)
			{
				return;
			}
			Valid = true;
			switch (Code)
			{
				case "B":
					if (tbBin.Text.Length == 0 | !tbToBin.Enabled)
					{
						tbBin.Text = InputInfo;
						cChain.ForceFocus(tbToBin);
					}
					else
					{
						tbToBin.Text = InputInfo;
						if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eSerial)
						{
							cChain.ForceFocus(tbSerial);
						}
						else
						{
							cChain.ForceFocus(tbLot);
						}
					}
					break;
				default:
					Valid = false;
					break;
			}
			Collect = false;
		}
		/// <summary>
		/// Sends sReportCode as a REPORT label request through Post.PerformEDISCL, then shows any
		/// post error.
		/// </summary>
		private void btnReport_Click(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(sReportCode))
			{
				return;
			}
			Post.LabelType = "REPORT";
			Post.LabelCode = sReportCode;
			Post.PerformEDISCL();
			Window.mBoxPostError();
		}
		/// <summary>
		/// F4 opens the modal recommended-bin query for the stock code in the source warehouse, or
		/// the default one when bd is absent. A selected value goes into the destination bin.
		/// </summary>
		private void cChain_FunctionKey(Keys Key)
		{
			if (Key != Keys.F4)
				return;
			if (be.Empty)
				return;
			string sWh = sDefaultWhse;
			if (bd != null)
			{
				sWh = bd.Text.Trim();
			}
			if (string.IsNullOrEmpty(sWh))
			{
				return;
			}
			MyProject.Forms.gfrmQuery.QueryType = gfrmQuery.eQueryType.RecommendedBin;
			MyProject.Forms.gfrmQuery.LookupCode = be.Text;
			MyProject.Forms.gfrmQuery.Warehouse = sWh;
			MyProject.Forms.gfrmQuery.AcceptResponse = true;
			MyProject.Forms.gfrmQuery.ShowDialog();
			if (MyProject.Forms.gfrmQuery.Selected.Length > 0)
			{
				tbToBin.Text = MyProject.Forms.gfrmQuery.Selected;
			}
        }

		/// <summary>
		/// Subscribes the Load handler before Start so frm_Load runs when the form loads.
		/// </summary>
		public clsFrmWarehouse() : base(gclsInfo.eProgram.eWhseTransfers)
		{
			bToWhEnabled = true;
			Load += frm_Load;

			this.Start("Warehouse", "Warehouse Transfers");
		}

        /// <summary>
        /// Attached to bd's LostFocus at the end of frm_Load; shows the form on the first
        /// occurrence only.
        /// </summary>
        private void ShowOnFirstLostFocus(object sender, EventArgs e)
        {
            if(isStarting) { isStarting = false; this.Show(); }

        }
	}

}
