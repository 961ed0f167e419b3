/*
 * Receives goods-in-transit transfers against a GIT reference. Validating the reference box runs
 * LoadGIT, which queries INVQGT and flattens the reply into Lines (one entry per lot, per serial
 * or per plain line with outstanding quantity), plus the source and target warehouses. A
 * single-line reference prefills and locks stock code, serial, lot and quantity. PerformPost
 * validates the entries, picks the matching line, posts the transfer, lowers that line's cached
 * quantity and optionally prints labels. Clear keeps the reference between posts while bStickyRef
 * is on, unless the reference had only one line.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using SelbeNo.myControls;
	
namespace SelbeNo
{
	internal class clsFrmGITIn : DirectForm
	{
		/// <summary>
		/// When set, the typed line number is posted as is; otherwise PerformPost searches Lines
		/// for a matching entry.
		/// </summary>
		bool bAskLine;
		myTextbox tbLine;
		myTextbox _tbReference;
		myTextbox tbReference
		{
			get { return _tbReference; }
			// Moves the Validating handler from the old box to the new one, so the lookup follows
			// whichever control is current and is not attached twice.
			set
			{
				if (_tbReference != null) _tbReference.Validating -= tbRef_Validating;
				_tbReference = value;
				if (_tbReference != null) _tbReference.Validating += tbRef_Validating;
			}
		}
		myTextbox tbToWhse;
		bool bRealTime;
		bool bLots;
		bool bSerials;
		/// <summary>
		/// Reference and warehouses from the last successful LoadGIT; sCurRef lets validation skip
		/// a reload when the same reference is entered again.
		/// </summary>
		string sCurRef;
		string sCurFromWH;
		string sCurToWh;
		struct LineInfo
		{
			public int Line;
			public string StockCode;
			public decimal Quantity;
			public string Serial;
			public string Lot;
		}
		/// <summary>
		/// Open entries for sCurRef; after each successful post, PerformPost lowers the posted
		/// entry's Quantity instead of reloading.
		/// </summary>
		List<LineInfo> Lines;
		bool bStickyRef;
		string sBinOption;
		string sBinDefault;
		bool bLabels;
		/// <summary>
		/// Set during reference validation; when true, Clear drops the reference and warehouses
		/// even though bStickyRef is on.
		/// </summary>
		bool bLastRefHadOneLine;

		internal override void Clear()
		{
			Clear(true);
		}

		internal override void Clear(bool ClearAll)
		{
			Post.Clear();
			if(!bStickyRef || bLastRefHadOneLine)
			{
				tbReference.Clear();
				bd.Clear();
				tbToWhse.Clear();
			}
			// tbLine and tbBin exist only under certain settings in frm_Load.
			ClearTB(tbLine);
			be.Clear();
			tbQuantity.Clear();
			ClearTB(tbBin);
			ClearTB(tbSerial);
			ClearTB(tbLot);
			// A full clear also empties the note, and it empties the reference and warehouses
			// whatever the sticky setting.
			if(ClearAll)
			{
				tbReference.Clear();
				bd.Clear();
				tbToWhse.Clear();
				tbNote.Clear();
			}
			// Bin handling is tied to the destination warehouse, where the goods arrive.
			cChain.CheckBinsByWhse(tbToWhse, tbBin);
			cChain.SetFirstFocus(true);
		}

		public override bool PerformPost()
		{
			Post.Clear();
			Post.Warehouse = bd.Text;
			Post.DestinationWarehouse = tbToWhse.Text;
			if(!gmdlChecks.CheckStk(be))
				return false;
			// A disabled stock code was prefilled from a single-line reference, so its trimmed
			// text is copied into Post directly.
			if(!be.Enabled)
				Post.StockCode = be.Trimmed;
			if(!gmdlChecks.CheckQty(tbQuantity, true))
				return false;
			if(!gmdlChecks.CheckBin(tbBin, Post.DestinationWarehouse))
				return false;
			// With a bin option starting with "D", no bin box is created and the configured
			// default bin is posted.
			if(sBinOption.StartsWith("D"))
				Post.Bin = sBinDefault;
			if(!gmdlChecks.CheckSerial(tbSerial))
				return false;
			if(!gmdlChecks.CheckLot(tbLot))
				return false;
			if(!gmdlChecks.CheckRef(tbReference))
				return false;
			if(!gmdlChecks.CheckNote(tbNote))
				return false;
			if(tbSerial.NotEmpty)
				Post.AddSerial(tbSerial.Text, Post.Quantity);
			Post.RealTimeGL = bRealTime;
			Post.WhseTransferType = gclsInfo.eWhseTransfer.eIn;
			string sError = "Unable to find open GIT line for stock code";
			int iLineFound = 0;
			if(bAskLine)
			{
				if(!GlobalInfo.TryParseInt32(tbLine.Text))
				{
					Window.mBoxError("Invalid GIT line number");
					tbLine.Focus();
					return false;
				}
				Post.Line = Convert.ToInt32(tbLine.Text);
			}
			else
			{
				// Takes the first entry with the same stock code, lot and serial and a positive
				// quantity that covers the entered quantity. Example: entries A with 2 and A with
				// 5, entered 4: the first sets the over-quantity message, and the loop goes on to
				// match the second.
				for(iLineFound = 0; iLineFound < Lines.Count; iLineFound++)
				{
					if(Lines[iLineFound].StockCode == Post.StockCode && Lines[iLineFound].Lot == Post.Lot && Lines[iLineFound].Serial == Post.Serial && Lines[iLineFound].Quantity > 0)
					{
						if(tbQuantity.Quantity > Lines[iLineFound].Quantity)
							sError = "Quantity entered over GIT quantity of " + Lines[iLineFound].Quantity.ToString("#.###");
						else
						{
							Post.Line = Lines[iLineFound].Line;
							break;
						}
					}
				}
			}
			// No accepted line leaves Post.Line at zero; sError then holds the default text or the
			// message from the last entry that was too small.
			if(Post.Line == 0)
			{
				Window.mBoxError(sError);
				be.Focus();
				return false;
			}
			Post.PerformWhseTransfer();
			cChain.LastVisible = true;
			if(Window.mBoxPostError())
			{
				// tbLine exists only when line numbers are asked for; otherwise focus goes to the
				// stock code or, if that is locked, to the quantity.
				if(tbLine != null)
					tbLine.Focus();
				else if(be.Enabled)
					be.Focus();
				else
					tbQuantity.Focus();
			}
			else
			{
				// iLineFound still indexes the entry matched by the loop. Example: 5 outstanding,
				// 4 posted leaves 1, and an entry that reaches 0 no longer matches.
				LineInfo Changer = Lines[iLineFound];
				Changer.Quantity -= Post.Quantity;
				Lines[iLineFound] = Changer;
				if(bLabels)
				{
					Post.LabelType = "GIT";
					gmdlChecks.CheckQty(tbQuantity);
					// The label request carries the destination warehouse, not the source.
					Post.Warehouse = Post.DestinationWarehouse;
					if(tbLabelCode != null)
						Post.LabelCode = tbLabelCode.Text;
					if (tbLabelQty != null && GlobalInfo.TryParseInt32(tbLabelQty.Text))
						Post.LabelCount = Convert.ToInt32(tbLabelQty.Text);
					Post.PerformEDISCL();
					Window.mBoxPostError();
				}
				// Clearing after the post applies the sticky-reference rule, so the operator can
				// post the next line of the same reference.
				gmdlBins.UpdateSerialLocation();
				Clear(false);
			}
			return true;
		}

		private void frm_Load(object sender, EventArgs e)
		{
			if (!StartLoad())
				return;
			bRealTime = GlobalInfo.Info.IsYes("RealTimeInv");
			// Bin and label settings are read for the GIT transfer-in program, not for EProgram.
			sBinOption = GlobalInfo.Info.FindInfoString("BinOption", "", gclsInfo.eProgram.eGITTransferIn);
			sBinDefault = GlobalInfo.Info.FindInfoString("BinDefault", "", gclsInfo.eProgram.eGITTransferIn);
			GlobalInfo.Info.LookupCommonParameters(EProgram);
			
			// The reference comes first, because its validation fills the warehouse, stock,
			// serial, lot and quantity fields that follow.
			tbReference = cChain.CreateTB(eFieldType.Other, "", "GIT Ref:");
			cChain.AddLastButton(tbReference.Parent);
			if (bAskLine)
				tbLine = cChain.CreateTB(eFieldType.Other, "Line", "GIT Line:", 50);
			// Both warehouses are locked and filled only from the GIT reply.
			bd = cChain.CreateTB(eFieldType.Warehouse);
			bd.Enabled = false;
			Window.SetFieldBkgrd(bd);
			tbToWhse = cChain.CreateTB(eFieldType.Warehouse, "ToWhse", "To Whse:");
			tbToWhse.Enabled = false;
			Window.SetFieldBkgrd(tbToWhse);
			// FirstScan decides whether the serial or the lot box comes before the stock code; the
			// other is created after it, so both always exist.
			switch (GlobalInfo.Info.FirstScan)
			{
				case gclsInfo.eFirstScan.eSerial:
					tbSerial = cChain.CreateTB(eFieldType.Serial);
					cChain.CheckSerialZeroOK = true;
					break;
				case gclsInfo.eFirstScan.eStockCode:
					break;
				case gclsInfo.eFirstScan.eLot:
					tbLot = cChain.CreateTB(eFieldType.Lot);
					break;
			}
			be = cChain.CreateStockCode();
			be.Enabled = false;
			Window.SetFieldBkgrd(be);
			if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eSerial)
				tbSerial = cChain.CreateTB(eFieldType.Serial);
			if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eLot)
				tbLot = cChain.CreateTB(eFieldType.Lot);
			tbQuantity = cChain.CreateQty();
			be.Qty = tbQuantity;
			if (!sBinOption.StartsWith("D"))
				tbBin = cChain.CreateTB(eFieldType.Bin);
			string sLabels = GlobalInfo.Info.FindInfoString("Labels", "", gclsInfo.eProgram.eGITTransferIn);
			// "Yes" prints labels with no extra input; "Operator" also adds a label code box. Any
			// other value leaves labels off.
			switch(sLabels)
			{
				case "Yes":
					bLabels = true;
					break;
				case "Operator":
					bLabels = true;
					tbLabelCode = cChain.CreateTB(eFieldType.Other, "LabelCode", "Label");
					break;
			}
			if(bLabels && GlobalInfo.Info.IsValue("Ask", "LabelQty", "", gclsInfo.eProgram.eGITTransferIn))
				tbLabelQty = cChain.CreateTB(eFieldType.Other, "LabelQty", "Label Qty");
			tbNote = cChain.CreateTB(eFieldType.Notation);
			Controls.Add(cChain.AddButtons());
			cChain.AutoPost = GlobalInfo.Info.IsYes("AutoPost", "", EProgram);
			gmdlMenus.AddQueries(this);
			gmdlMenus.AddModules(this);
			gmdlMenus.AddHelp(this);
			gmdlMenus.AddContextMenu(this);
			imgSignal = NetworkStatus.CreateImage();
			Controls.Add(imgSignal);
			Clear();
			// Empty current reference forces the first validation to call LoadGIT.
			sCurRef = "";
			sCurFromWH = "";
			sCurToWh = "";
			Lines = new List<LineInfo>();
			bMaximized = Window.Restore(this);
			this.Activated += frm_Activated;
			frm_Activated(sender, e);
		}

		void tbRef_Validating(object sender, CancelEventArgs e)
		{
			// An empty reference passes validation untouched, so the operator can leave the box.
			if (tbReference.Empty)
				return;
			string _Trim = tbReference.Text.Trim();
			// Only a changed reference reloads; the same one reuses Lines with quantities already
			// lowered by earlier posts.
			if(_Trim != sCurRef)
			{
				if(!LoadGIT(_Trim))
				{
					e.Cancel=true;
					return;
				}
			}
			// Cancelling keeps focus in the reference box, and the full clear wipes its dependent
			// fields.
			if(Lines.Count == 0)
			{
				MessageBox.Show("No open lines for GIT reference", "GIT Reference Query", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				e.Cancel=true;
				tbReference.Text = "";
				Clear(true);
				return;
			}
			bd.Text = sCurFromWH;
			tbToWhse.Text = sCurToWh;
			be.Clear();
			tbSerial.Clear();
			tbLot.Clear();
			tbQuantity.Clear();
			// One entry needs no choice: its fields are filled and locked, and focus goes to the
			// quantity, which defaults to the whole outstanding amount.
			if(Lines.Count == 1)
			{
				bLastRefHadOneLine = true;
				be.Enabled = false;
				be.BackColor = GlobalInfo.gblInfoColor;
				be.Text = Lines[0].StockCode;
				tbSerial.Enabled = false;
				tbSerial.BackColor = GlobalInfo.gblInfoColor;
				tbSerial.Text = Lines[0].Serial;
				tbLot.Enabled = false;
				tbLot.BackColor = GlobalInfo.gblInfoColor;
				tbLot.Text = Lines[0].Lot;
				tbQuantity.Text = Lines[0].Quantity.ToString("#.###");
				cChain.Stock_Lookup();
				cChain.ToFocus = tbQuantity;
			}
			else
			{
				// Several entries: the operator scans the stock code, with serial and lot unlocked
				// as bSerials and bLots allow.
				bLastRefHadOneLine = false;
				be.Clear();
				be.Enabled = true; Window.SetFieldBkgrd(be);
				tbSerial.Clear();
				tbSerial.Enabled = bSerials; Window.SetFieldBkgrd(tbSerial);
				tbLot.Clear();
				tbLot.Enabled = bLots; Window.SetFieldBkgrd(tbLot);
				cChain.ToFocus = be;
			}
			cChain.CheckBinsByWhse(tbToWhse, tbBin);
			cChain.ForceFocus();
		}

		public bool LoadGIT(string Ref)
		{
			GlobalInfo.gblMessage.Message = "Checking GIT Reference";
			GlobalInfo.gblMessage.ShowMessage();
			gclsXML XMLQuery = new gclsXML();
			XMLQuery.AddLevel("Query");
			// Selects open lines only (no completed transfers, lines or zero-outstanding
			// quantities) and asks for lot and serial detail, which the parsing below splits into
			// entries.
			XMLQuery.AddLevel("Key");
			XMLQuery.AddTag("GtrReference", Ref);
			XMLQuery.EndLevel();
			XMLQuery.AddLevel("Option");
			XMLQuery.AddTag("IncludeWarehouseTransfers", "Y");
			XMLQuery.AddTag("IncludeSupplyChainTransfers", "Y");
			XMLQuery.AddTag("IncludeCompletedTransfers", "N");
			XMLQuery.AddTag("IncludeZeroOutstanding", "N");
			XMLQuery.AddTag("IncludeCompletedLines", "N");
			XMLQuery.AddTag("IncludeTransactions", "N");
			XMLQuery.AddTag("IncludeLotSerial", "Y");
			XMLQuery.AddTag("IncludeFifoBuckets", "N");
			XMLQuery.Close();
			string sResult = GlobalInfo.SYSPRO.Query("INVQGT", XMLQuery.XMLString);
			GlobalInfo.gblMessage.HideMessage();
			// An empty reply is treated as failure, and the query's error text is shown.
			if(sResult.Length == 0)
			{
				MessageBox.Show(GlobalInfo.SYSPRO.ErrorString, "GIT Reference Query", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				tbReference.Text = "";
				return false;
			}
			XmlDocument XMLResponse = new XmlDocument();
			// No resolver, so loading the reply cannot fetch external resources.
			XMLResponse.XmlResolver = null;
			try
			{
				XMLResponse.Load(new StringReader(sResult));
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message, "GIT Reference Query", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				tbReference.Text = "";
				return false;
			}
			// Lines and sCurRef change only after the reply parses, so a failed lookup keeps the
			// previous reference's data.
			Lines.Clear();
			sCurRef = Ref;
			string sCurLineStk = "";
			string sCurLineLot = "";
			string sCurLineSer = "";
			decimal dCurLineQty = 0;
			int iCurLineLine = 0;
			bLots = true;
			bSerials = true;

			foreach (XmlNode XMLLev1 in XMLResponse.ChildNodes)
			{
				if (XMLLev1.Name == "GoodsInTransitQuery")
				{
					foreach (XmlNode XMLLev2 in XMLLev1.ChildNodes)
					{
						if (XMLLev2.Name == "GoodsInTransitItem")
						{
							foreach (XmlNode XMLLev3 in XMLLev2.ChildNodes)
							{
								switch (XMLLev3.Name)
								{
									case "SourceWarehouse":
										sCurFromWH = XMLLev3.InnerText;
										break;
									case "TargetWarehouse":
										sCurToWh = XMLLev3.InnerText;
										break;
									case "GoodsInTransitDetail":
										foreach (XmlNode XMLLev4 in XMLLev3.ChildNodes)
										{
											switch (XMLLev4.Name)
											{
												case "Line":
													iCurLineLine = Convert.ToInt32(XMLLev4.InnerText);
													break;
												case "StockCode":
													sCurLineStk = XMLLev4.InnerText;
													break;
												case "OutstandingQty":
													dCurLineQty = Convert.ToDecimal(XMLLev4.InnerText);
													break;
												case "LotTransferItem":
													foreach (XmlNode XMLLev5 in XMLLev4.ChildNodes)
													{
														switch (XMLLev5.Name)
														{
															case "Lot":
																sCurLineLot = XMLLev5.InnerText;
																break;
															case "QtyOutstanding":
																dCurLineQty = Convert.ToDecimal(XMLLev5.InnerText);
																break;
														}
													}
													if (dCurLineQty > 0)
													{
														LineInfo ALine;
														ALine.Line = iCurLineLine;
														ALine.StockCode = sCurLineStk;
														ALine.Quantity = dCurLineQty;
														ALine.Lot = sCurLineLot;
														ALine.Serial = "";
														Lines.Add(ALine);
														sCurLineLot = "";
														dCurLineQty = 0;
														bLots = true;
													}
													break;
												case "SerialTransferItem":
													foreach (XmlNode XMLLev5 in XMLLev4.ChildNodes)
														switch (XMLLev5.Name)
														{
															case "Serial":
																sCurLineSer = XMLLev5.InnerText;
																break;
															case "QtyOutstanding":
																dCurLineQty = Convert.ToDecimal(XMLLev5.InnerText);
																break;
														}
													if (dCurLineQty > 0)
													{
														LineInfo ALine;
														ALine.Line = iCurLineLine;
														ALine.StockCode = sCurLineStk;
														ALine.Quantity = dCurLineQty;
														ALine.Lot = "";
														ALine.Serial = sCurLineSer;
														Lines.Add(ALine);
														sCurLineLot = "";
														dCurLineQty = 0;
														bSerials = true;
													}
													break;
											}
										}
										// A quantity left over means no lot or serial child
										// consumed it, so a plain entry with empty lot and serial
										// is added.
										if(dCurLineQty > 0)
										{
											LineInfo ALine;
											ALine.Line = iCurLineLine;
											ALine.StockCode = sCurLineStk;
											ALine.Quantity = dCurLineQty;
											ALine.Lot = "";
											ALine.Serial = "";
											Lines.Add(ALine);
										}
										break;
								}
							}
						}
					}
				}
			}
			return true;
		}

		public clsFrmGITIn()
			: base(gclsInfo.eProgram.eWhseTransfers)
		{
			// Turns on the sticky reference: Clear keeps a multi-line reference for the next post.
			bStickyRef = true;
			Load += frm_Load;
			Start("GITIn", "Warehouse Transfers");

		}
	}
}
