/*
 * Runs a handheld bin transfer screen that moves stock from one bin to another. Settings read in
 * frm_Load decide which fields exist and in what order. Post validates them, and SelectPost then
 * picks a plain or an allocation transfer. Scanned "B" codes fill the from and to bins in turn.
 * F4, the Next button or entering an empty To Bin ask the server for a recommended bin. BinList
 * keeps the bins already suggested and is emptied on every Clear.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SelbeNo.My;
using SelbeNo.myControls;

namespace SelbeNo
{
	/// <summary>
	/// Fields below are set once from program settings in frm_Load and only read afterwards.
	/// </summary>
	internal class clsFrmBinTransfer : DirectForm
	{
		/// <summary>
		/// Stays true until the first focus loss of bd, which then shows the form once through iw.
		/// </summary>
		bool isStarting = true;
		AskQueryClass AskQuery = new AskQueryClass();
		string sDefaultWhse;
		bool bWhseFlag;
		/// <summary>
		/// When true, the warehouse field comes after the stock code and is filled from the stock
		/// lookup on leaving the stock code.
		/// </summary>
		bool bWhseToUse;

		StockTextBox _tbStockCode;
		myTextbox _tbBinTo;
		myTextbox tbRevision;
		myTextbox tbRelease;

		/// <summary>
		/// A single upper-case letter after frm_Load, for example "Y" from a setting of "Yes"; "N"
		/// selects the plain transfer.
		/// </summary>
		string sAllocFlag;
		bool bDisplayDefault;
		bool bFromSticky;
		bool bRealTime;
		bool bRecommend;
		bool bValidateSerial;
		bool bSerialAsRef;
		string sValidation;

		/// <summary>
		/// Assigned nowhere in the shown code.
		/// </summary>
		string sLastCode = string.Empty;

		List<string> BinList = new List<string>();

		bool bLabels;

		/// <summary>
		/// The setter moves the LostFocus handler to the new box, so replacing the control never
		/// leaves two handlers attached.
		/// </summary>
		StockTextBox tbStockCode
		{
			get { return _tbStockCode; }
			set
			{
				if ((_tbStockCode is object))
					_tbStockCode.LostFocus -= tbStock_LostFocus;
				_tbStockCode = value;
				if ((_tbStockCode is object))
					_tbStockCode.LostFocus += tbStock_LostFocus;
			}
		}

		myTextbox tbBinTo
		{
			get { return _tbBinTo; }
			set
			{
				if ((_tbBinTo is object))
					_tbBinTo.GotFocus -= tbBinTo_GotFocus;
				_tbBinTo = value;
				if ((_tbBinTo is object))
					_tbBinTo.GotFocus += tbBinTo_GotFocus;
			}
		}

		internal override void Clear()
		{
			Clear(true);
		}

		/// <summary>
		/// ClearAll true starts a whole new transfer; false keeps the user in the same session
		/// after a post. Focus is chosen in steps, and the first-scan setting can override the
		/// earlier choice.
		/// </summary>
		internal override void Clear(bool ClearAll)
		{
			Post.Clear();

			tbSerial.Clear();
			tbStockCode.Clear();
			tbQuantity.Clear();
			// With FromSticky the From Bin survives a partial clear, so one bin can be emptied
			// item by item.
			if (!bFromSticky)
				tbBin.Clear();
			tbBinTo.Clear();
			tbLot.Clear();
			tbRevision.Clear();
			tbRelease.Clear();
			ClearNoteAndReference(ClearAll);

			BinList.Clear();

			if (ClearAll)
			{
				tbBin.Clear();
				if (bd is null)
					cChain.ToFocus = tbStockCode;
				else
				{
					bd.Text = sDefaultWhse;
					cChain.ToFocus = bd;
				}
			}
			else
			{
				cChain.ToFocus = tbStockCode;
			}

			// A serial or lot first-scan layout always resets the warehouse and starts at that
			// field, whatever ClearAll chose.
			switch (GlobalInfo.Info.FirstScan)
			{
				case gclsInfo.eFirstScan.eSerial:
					if ((bd is object))
						bd.Text = sDefaultWhse;
					cChain.ToFocus = tbSerial;
                    break;
				case gclsInfo.eFirstScan.eLot:
					if ((bd is object))
						bd.Text = sDefaultWhse;
					cChain.ToFocus = tbLot;
                    break;
			}

			cChain.ForceFocus();
		}

		/// <summary>
		/// Returns true only after a post succeeds or a script ends it early. Each check stops at
		/// the first failing field. Field checks run in screen order before the serial, the custom
		/// validation, the test run and the verification steps.
		/// </summary>
		public override bool PerformPost()
		{
			Post.Clear();

			Post.RealTimeGL = bRealTime;

			// A restricted warehouse is forced to the default with no field to check.
			if (bWhseFlag)
			{
				Post.Warehouse = sDefaultWhse;
			}
			else
			{
				if (!gmdlChecks.CheckWH(bd))
					return false;
			}
			if (!gmdlChecks.CheckStk(tbStockCode))
				return false;
			if (!gmdlChecks.CheckQty(tbQuantity))
				return false;
			if (!gmdlChecks.CheckBin(tbBin))
				return false;
			if (!gmdlChecks.CheckDestinationBin(tbBinTo, Post.Warehouse))
				return false;
			if (!gmdlChecks.CheckLot(tbLot))
				return false;
			if (!gmdlChecks.CheckRevRel(tbRevision, tbRelease))
				return false;
			if (!gmdlChecks.CheckRef(bf))
				return false;
			if (!gmdlChecks.CheckNote(tbNote))
				return false;

			if ((tbSerial is object))
			{
				string Serial = tbSerial.Text.Trim();
				if (Serial.Length > 0)
				{
					if (bValidateSerial && !Scan.LookupSerial(Serial, false))
					{
						tbSerial.Focus();
						Window.mBoxError("Unable to validate serial number: " + Serial);
						return false;
					}

					// Uses the quantity already held on Post for the serial.
					Post.AddSerial(Serial, Post.Quantity);
					Post.Serial = Serial;
					if (bSerialAsRef)
						Post.Reference = Serial;
				}
			}

			// A non-empty Validation setting names a custom check run before posting.
			if (sValidation.Length > 0 && !Post.PerformCustom(sValidation))
			{
				Window.mBoxPostError("", "Validation Error");
				return false;
			}

			// A true result from RunTest stops the post.
			if (Post.RunTest(bf, tbNote))
				return false;
			if (!PostVerify())
				return false;

			// A script may end the post here: the form clears for the next entry and reports
			// success without posting.
			if (ScriptResponse == Post.ScriptActionResponse.EndPost)
			{
				Clear(false);
				return true;
			}

			if (!SelectPost())
				return false;

			// When only warnings came back and the user accepts them, the same transfer is sent
			// again with warnings ignored.
			if (Post.WarningsOnly)
			{
				if (Post.CheckWarnings())
				{
					Post.ForceIgnoreWarnings = true;
					SelectPost();
				}
				else
					return false;
			}

			if (Window.mBoxPostError())
				return false;


			//Update the SIDS
			gmdlBins.UpdateSerialLocation();


			//Print Labels
			if (bLabels)
			{
				Post.Bin = Post.DestinationBin;
				Post.LabelType = "Bin Transfer";
				Post.LabelCount = 1;

				if ((tbLabelCode is object))
					Post.LabelCode = tbLabelCode.Text;
				if ((tbLabelQty is object) && (GlobalInfo.TryParseInt32(tbLabelQty.Text)))
					Post.LabelCount = Convert.ToInt32(tbLabelQty.Text);

				Post.PerformEDISCL();
			}


			AfterPost();
			Clear(false);
			cChain.LastVisible = true;
			return true;
		}

		private bool SelectPost()
		{
			// Any allocation letter other than "N", such as "Y", goes to the advanced transfer
			// with that letter.
			if (sAllocFlag == "N")
			{
				return Post.PerformBinTransfer();
			}
			else
			{
				return Post.PerformAdvancedBinTransfer(sAllocFlag);
			}
		}

		/// <summary>
		/// The order of the Create calls fixes the scan order of the fields, so moving a line
		/// changes the workflow.
		/// </summary>
		private void frm_Load(object sender, System.EventArgs e)
		{
			if (!StartLoad())
				return;

			sDefaultWhse = GlobalInfo.Info.FindInfoString("DefaultWhse", string.Empty, EProgram);
			bWhseFlag = GlobalInfo.Info.IsValue("Restrict", "WhseFlag", string.Empty, EProgram);
			bWhseToUse = GlobalInfo.Info.IsValue("Yes", "WhseToUse", string.Empty, EProgram);
			sAllocFlag = GlobalInfo.Info.FindInfoString("AllocFlag", string.Empty, EProgram);
			// Keeps only the first character, and an empty value becomes "N".
			if (sAllocFlag.Length > 1)
				sAllocFlag = sAllocFlag.Substring(0, 1);
			if (sAllocFlag.Length == 0)
				sAllocFlag = "N";
			bDisplayDefault = GlobalInfo.Info.IsYes("DisplayDefault", string.Empty, EProgram);
			bFromSticky = GlobalInfo.Info.IsYes("FromSticky", string.Empty, EProgram);
			bRealTime = GlobalInfo.Info.IsYes("RealTimeInv");
			bRecommend = GlobalInfo.Info.IsYes("RecommendBin", string.Empty, EProgram);
			bValidateSerial = GlobalInfo.Info.IsYes("ValidateSerial", string.Empty, EProgram);
			bSerialAsRef = GlobalInfo.Info.IsYes("SerialAsRef", string.Empty, EProgram);
			sValidation = GlobalInfo.Info.FindInfoString("Validation", string.Empty, EProgram);

			// Decides which panel holds the "last" button: the first-scan field when the warehouse
			// is restricted, then the warehouse field when it comes first, else the stock code.
			Control ButtonParent = null;

			switch (GlobalInfo.Info.FirstScan)
			{
				case gclsInfo.eFirstScan.eSerial:
					tbSerial = cChain.CreateTB(eFieldType.Serial);
					if (bWhseFlag)
						ButtonParent = tbSerial.Parent;
                    break;
				case gclsInfo.eFirstScan.eLot:
					tbLot = cChain.CreateTB(eFieldType.Lot);
					if (bWhseFlag)
						ButtonParent = tbLot.Parent;
                    break;
			}
			// Neither flag set means the warehouse is asked before the stock code; this replaces
			// any parent picked in the switch.
			if (!bWhseFlag & !bWhseToUse)
			{
				bd = cChain.CreateTB(eFieldType.Warehouse);
				ButtonParent = bd.Parent;
			}
			tbStockCode = cChain.CreateStockCode();
            if (ButtonParent is null)
            {
                ButtonParent = tbStockCode.Parent;
                BinList.Clear();
            }
            cChain.AddLastButton(ButtonParent);
			// Warehouse-to-use places the warehouse after the stock code, so tbStock_LostFocus can
			// fill it.
			if (!bWhseFlag && bWhseToUse)
				bd = cChain.CreateTB(eFieldType.Warehouse);
			tbQuantity = cChain.CreateQty();
			tbStockCode.Qty = tbQuantity;
			cChain.DirectBinCode = false;
			tbBin = cChain.CreateTB(eFieldType.Bin);
			// Recommendation narrows To Bin to width 90 to make room for a Next button that asks
			// for another bin.
			if (bRecommend)
			{
				tbBinTo = cChain.CreateTB(eFieldType.Bin, "BinTo", "To Bin", 90);
				cChain.AddButton(tbBinTo.Panel, "Next", btnNextBin);
			}
			else
			{
				tbBinTo = cChain.CreateTB(eFieldType.Bin, "BinTo", "To Bin");
			}
			if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eSerial)
				tbSerial = cChain.CreateTB(eFieldType.Serial);
			if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eLot)
				tbLot = cChain.CreateTB(eFieldType.Lot);
			cChain.AddRevRel(ref tbRevision, ref tbRelease);
			bf = cChain.CreateTB(eFieldType.Reference);
			tbNote = cChain.CreateTB(eFieldType.Notation);

			// "Yes" prints labels silently; "Operator" also asks for a label code; other values
			// print none.
			switch (GlobalInfo.Info.FindInfoString("Labels", string.Empty, EProgram))
			{
				case "Yes":
					bLabels = true;
					break;
				case "Operator":
					bLabels = true;
					tbLabelCode = cChain.CreateTB(eFieldType.Other, "LabelCode", "Label");
					break;
			}
			if (bLabels && GlobalInfo.Info.IsValue("Ask", "LabelQty", string.Empty, EProgram))
				tbLabelQty = cChain.CreateTB(eFieldType.Other, "LabelQty", "Label Qty");


			Controls.Add(cChain.AddButtons());

			gmdlMenus.AddQueries(this);
			gmdlMenus.AddModules(this);
			gmdlMenus.AddHelp(this);
			gmdlMenus.AddContextMenu(this);

			imgSignal = NetworkStatus.CreateImage();
			Controls.Add(imgSignal);

			bMaximized = Window.Restore(this);

			cChain.FunctionKey += cChain_FunctionKey;
			cChain.StockEvent += ValidateStock;
			cChain.DirectCode += CheckCode;

			Activated += frm_Activated;
			// Called once by hand because Activated has only just been subscribed.
			frm_Activated(sender, e);

			if ((bd is object))
				bd.LostFocus += iw;
		}
		/// <summary>
		/// F4 shows the recommended-bin query, using the warehouse field if present, else the
		/// default, and does nothing without a stock code and warehouse. A non-empty selection
		/// overwrites To Bin.
		/// </summary>
		void cChain_FunctionKey(Keys Key)
		{
			//Recommended Bin
			switch (Key)
			{
				case Keys.F4:
					if (tbStockCode.Empty)
						return;
					string sWhse = sDefaultWhse;
					if ((bd is object))
						sWhse = bd.Text.Trim();
					if (string.IsNullOrEmpty(sWhse))
						return;

					My.MyProject.Forms.gfrmQuery.QueryType = gfrmQuery.eQueryType.RecommendedBin;
					My.MyProject.Forms.gfrmQuery.LookupCode = tbStockCode.Text;
					My.MyProject.Forms.gfrmQuery.Warehouse = sWhse;
					My.MyProject.Forms.gfrmQuery.AcceptResponse = true;
					My.MyProject.Forms.gfrmQuery.ShowDialog();
					if (My.MyProject.Forms.gfrmQuery.Selected.Length > 0)
						tbBinTo.Text = My.MyProject.Forms.gfrmQuery.Selected;
					break;
			}
		}

		/// <summary>
		/// Leaving a filled stock code can refill the warehouse from the lookup and return to the
		/// first field. With DisplayDefault it then puts that stock's default bin into To Bin.
		/// </summary>
		private void tbStock_LostFocus(object sender, EventArgs e)
		{
			if (tbStockCode.Empty)
				return;

			if (bWhseToUse && (bd is object))
			{
				bd.Text = GlobalInfo.StockLookup.WarehouseToUse;
				cChain.SetFirstFocus(true);
			}

			if (!bDisplayDefault)
				return;

			string whse = sDefaultWhse;
			if ((bd is object))
				whse = bd.Trimmed;
			if (string.IsNullOrEmpty(whse))
				return;

			GlobalInfo.gblMessage.ShowMessage("Looking up Default Bin");
			tbBinTo.Text = GlobalInfo.BinLookup.DefaultBin(tbStockCode.Text, whse);
			GlobalInfo.gblMessage.HideMessage();
		}

		/// <summary>
		/// Only a valid stock code is checked; license-plated stock is refused and focus returns to
		/// the stock code.
		/// </summary>
		private void ValidateStock(bool Valid)
		{
			if (!Valid)
				return;

			if (GlobalInfo.StockLookup.LPRequired == gclsStockCodes.eYesNo.Yes)
			{
				Window.mBoxError("Stock code is license plated");
				cChain.ForceFocus(tbStockCode);
			}
		}

		/// <summary>
		/// Needs a stock code, a warehouse and a quantity that parses as a decimal, otherwise
		/// returns silently.
		/// </summary>
		private void RecommendedBin()
		{
			if (tbStockCode.Empty)
				return;

			string sWhse = sDefaultWhse;
			if ((bd is object))
				sWhse = bd.Text.Trim();
			if (string.IsNullOrEmpty(sWhse))
				return;

			if (!GlobalInfo.TryParseDecimal(tbQuantity.Text))
				return;

			GlobalInfo.gblMessage.ShowMessage("Requesting Bin");
			gclsXML strXML = null;
			// Bins already suggested are sent along so each Next press asks for a different bin;
			// with no quantity, no bin is requested.
			strXML = AskQuery.NextBinQuery(sWhse, tbStockCode.Text, Convert.ToDecimal(tbQuantity.Text), BinList);
			ParseXML.XML = GlobalInfo.SYSPRO.Query("EDIQRB", strXML.XMLString);
			GlobalInfo.gblMessage.HideMessage();

			// A reply without a RecommendedBin level is shown as the server's error and nothing
			// changes.
			if (!ParseXML.FindLevel("RecommendedBin"))
			{
				MessageBox.Show(GlobalInfo.SYSPRO.ExtractError(), "Recommended Bin", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				return;
			}

			MyNode tLevel = null;
			// Each Bin node overwrites To Bin and joins BinList, so with several nodes the last
			// one shows.
			foreach (MyNode tLevel_loopVariable in ParseXML.cLevel)
			{
				tLevel = tLevel_loopVariable;
				switch (tLevel.Name ?? "")
				{
					case "Bin":
						tbBinTo.Text = tLevel.sInfo;
						BinList.Add(tLevel.sInfo);
						break;
				}
			}
		}

		private void btnNextBin(object sender, EventArgs e)
		{
			RecommendedBin();
		}

		/// <summary>
		/// Auto-recommends only on the first arrival at an empty To Bin once stock, warehouse (when
		/// shown), quantity and From Bin are filled, then jumps ahead to the lot.
		/// </summary>
		private void tbBinTo_GotFocus(object sender, EventArgs e)
		{
			if (!bRecommend)
				return;

			if (tbStockCode.Empty)
				return;
			if (bd is object && bd.Empty)
				return;
			if (tbQuantity.Empty)
				return;
			if (tbBin.Empty)
				return;
			if (tbBinTo.NotEmpty)
				return;

			RecommendedBin();
			cChain.ForceFocus(tbLot);
		}

		/// <summary>
		/// Handles scanned direct codes while the form is active. "B" fills From Bin when it is
		/// empty, otherwise To Bin. An empty payload only moves focus to that bin. Other codes are
		/// marked invalid, and Collect is cleared each time.
		/// </summary>
		private void CheckCode(string Code, string InputInfo, ref bool Valid, ref bool Collect)
		{
			if (!bActive)
				return;

			Valid = true;
			switch (Code)
			{
				case "B":
					if (tbBin.Empty)
					{
						if (string.IsNullOrEmpty(InputInfo))
						{
							cChain.ForceFocus(tbBin);
						}
						else
						{
							tbBin.Text = InputInfo;
							cChain.SetFirstFocus(true);
						}
					}
					else
					{
						if (string.IsNullOrEmpty(InputInfo))
						{
							cChain.ForceFocus(tbBinTo);
						}
						else
						{
							tbBinTo.Text = InputInfo;
							switch (GlobalInfo.Info.FirstScan)
							{
								case gclsInfo.eFirstScan.eSerial:
									cChain.ForceFocus(tbSerial);
                                    break;
								case gclsInfo.eFirstScan.eLot:
									cChain.ForceFocus(tbLot);
                                    break;
								default:
									cChain.ForceFocus(tbStockCode);
                                    break;
							}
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
		/// Shows the form once, on the first focus loss of bd after loading; later losses do
		/// nothing.
		/// </summary>
		private void iw(object slf, EventArgs elf)
		{
			if (isStarting)
			{
				isStarting = false;
				Show();
			}
		}

		public clsFrmBinTransfer() : base(gclsInfo.eProgram.eBinTransfers)
		{
			// Load is subscribed before Start, so the load handler is in place when Start runs.
			Load += frm_Load;
			Start("BinTransfer", "Bin Transfers");
		}
	}
}
