/*
 * Receives manufactured stock against a job and places it on license plates and cartons. Entering
 * a job runs LookupJob, which loads the stock code, carton quantity and remaining quantity.
 * PerformPost validates through CheckPost, then posts once or in carton-sized chunks through
 * OnePost. OnePost performs the receipt, creates product plates, adds the stock or plates to the
 * open carton plate, and prints the carton label when the carton closes. The shared Post object is
 * cleared and refilled between these steps, so the order of assignments before each Perform call
 * matters. In combine mode, scanned serials build up in one posting until the carton fills or the
 * print button closes it.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SelbeNo.myControls;

#endregion

namespace SelbeNo
{
	public class clsFrmLPJobReceipt : DirectForm
	{
		/// <summary>
		/// Parses the job entered and supplies its stock code, warehouse, quantities, unit of
		/// measure and custom form fields to LookupJob.
		/// </summary>
		AskQueryClass AskQuery = new AskQueryClass();

		/// <summary>
		/// Holds the last job looked up successfully; when the job entry matches it, LookupJob
		/// skips the password check and the query.
		/// </summary>
		string sLastJob = string.Empty;
		QuantityTextBox tbCtnQty;
		myTextbox tbCustom2;

		string StockCode = string.Empty;
		string Warehouse = string.Empty;
		int dQtyManufactured;
		int dQtyToMake;
		/// <summary>
		/// Equals dQtyToMake minus dQtyManufactured, so 100 to make with 40 made leaves 60;
		/// DisplayJobInfo recomputes it and also counts a pending combined quantity.
		/// </summary>
		int dQtyRemaining;
		string sJobUOM;
		/// <summary>
		/// Starts as the stock item's carton quantity, then CheckPost overwrites it from the Ctn
		/// Qty field.
		/// </summary>
		int iCtnQty;
		int iPltQty;
		
		/// <summary>
		/// Holds the product plates created by CreateStockLP; when it has entries, AddStockToCarton
		/// nests these plates in the carton instead of adding loose stock.
		/// </summary>
		List<string> sStkPlate = new List<string>();
		string CtnPlate = string.Empty;
		string PltPlate = string.Empty;
		/// <summary>
		/// Holds the item count on the carton plate, as returned by PlateDetails; it is compared
		/// with iCtnQty to decide when to print.
		/// </summary>
		int iCnt = 0;
		bool bRealTime = false;

		/// <summary>
		/// Holds the open carton plate; empty means the next AddStockToCarton creates a new one,
		/// and outside combine mode it is also stored in a custom form field on the job.
		/// </summary>
		string sCartonPlate = string.Empty;
		string sCartonPlateCF = string.Empty;
		string sProductContainer = string.Empty;
		string sProductLPLabel = string.Empty;

		string sCartonContainer = string.Empty;
		string sCartonLPLabel = string.Empty;

		bool bAskLot = true;
		bool bAskSerial = true;
		bool bAskQty = true;

		string sBinOption = string.Empty;
		string sBinDefault = string.Empty;
		
		/// <summary>
		/// bCombine turns on combine mode; bCombining stays true while scans are being gathered for
		/// the current carton.
		/// </summary>
		bool bCombine;
		bool bCombining = false;
		string sLastPlate = string.Empty;
		string sLastPlateCount = string.Empty;
		string sBasis = string.Empty;
		bool bOverageAllowed = false;
		bool bLPInUse = false;
		/// <summary>
		/// Holds the quantity of the chunk being posted, which AddStockToPlate puts on the plate.
		/// </summary>
		decimal dQty = 0;

		internal override void Clear(){ Clear(true); }
		/// <summary>
		/// A full clear resets the job; a partial clear keeps the job, moves focus to the first
		/// entry field that is asked, and calls LookupJob.
		/// </summary>
		internal override void Clear(bool ClearAll)
		{
			if(ClearAll) bCombining = false;
			// Post is kept while combining so the quantity and serials gathered so far survive
			// between scans.
			if(!bCombining) Post.Clear();
			base.Clear(ClearAll);
			if(tbBin != null) tbBin.Clear();
			if(tbLot != null) tbLot.Clear();
			if(tbSerial != null) tbSerial.Clear();
			ClearTB(tbQuantity, "1", cChain.CommonParameters.DefaultQty == gclsInfo.eDefaultQty.One);
			sStkPlate.Clear();

			if(ClearAll)
			{
				tbJob.Clear();
				StockCode = string.Empty;
				if(be != null) be.Text = string.Empty;
				cChain.ToFocus = tbJob;
				if(tbQuantity != null) tbQuantity.Extra = string.Empty;
			} else {
				if(bAskLot) cChain.ToFocus = tbLot;
				else if(bAskSerial) cChain.ToFocus = tbSerial;
				else cChain.ToFocus = tbQuantity;
				// The job text is unchanged here, so LookupJob normally returns at the sLastJob
				// match and does not query again.
				LookupJob();
			}
			if(ClearAll)
			{
				if(tbCtnQty != null) tbCtnQty.Clear();
				if(tbCustom2 != null) tbCustom2.Clear();
				sLastJob = string.Empty;
				if(lbList != null) lbList.Items.Clear();
			}
			if(!bCombining && lbList != null) lbList.Items.Clear();
			cChain.ForceFocus();
		}

		public bool CheckPost()
		{
			// Post is rebuilt from the entry fields, and the first failed check stops validation.
			Post.Clear();
			Post.RealTimeGL = bRealTime;
			Post.Basis = sBasis;

			if(!gmdlChecks.CheckStk(be)) return false;
			if(!gmdlChecks.CheckBin(tbBin)) return false;
			// A bin option starting with D means no bin field was created, so the configured
			// default bin is used.
			if(sBinOption.StartsWith("D")) Post.Bin = sBinDefault;
			if(!gmdlChecks.CheckJob(tbJob)) return false;
			if(bAskQty)
			{
				if(!gmdlChecks.CheckQty(tbQuantity)) return false;
				// With 60 remaining, entering 70 is rejected here.
				if(Post.Quantity > dQtyRemaining) { Window.mBoxError("Quantity entered over quantity remaining"); return false; }
			}
			else Post.Quantity = 1;
			if(!gmdlChecks.CheckSerial(tbSerial)) return false;
			// The serial is attached with the whole entered quantity.
			if(tbSerial != null && tbSerial.Text.Length > 0) Post.AddSerial(tbSerial.Text, Post.Quantity);
			if(!gmdlChecks.CheckLot(tbLot)) return false;
			if(!gmdlChecks.CheckRef(bf)) return false;
			if(!gmdlChecks.CheckNote(tbNote)) return false;
			if(bd != null && bd.TextLength > 0 && !gmdlChecks.CheckDestinationWH(bd)) return false;
			if(GlobalInfo.StockLookup.StockCode != StockCode) GlobalInfo.StockLookup.Lookup(StockCode);
			// The Ctn Qty field may have been edited, so its value replaces the stock item's
			// carton quantity.
			iCtnQty = (int)tbCtnQty.Quantity;
			return true;
		}

		public override bool PerformPost()
		{
			// Later scans in a combine cycle only add their serial to the gathered posting; a
			// serial that Post refuses is reported as a duplicate.
			if(bCombine && bCombining)
			{
				if(tbSerial != null)
				{
					if (Post.Quantity != (decimal)iCtnQty || tbSerial.Text.Length > 0)
					{
						if (!gmdlChecks.CheckSerial(tbSerial)) return false;
					}
					if (tbSerial.Text.Length > 0)
					{
						if (!Post.AddSerial(tbSerial.Text, Convert.ToDecimal(tbQuantity.Text), false))
						{
							tbSerial.Text = string.Empty;
							Window.FlashError(this);
							Window.mBoxError("Duplicate Serial Number");
							return false;
						}
						AddToList(tbSerial.Text);
						Post.Quantity += Convert.ToDecimal(tbQuantity.Text);
						tbSerial.Text = string.Empty;
					}
				}
			} else {
				if(!CheckPost()) return false;
				// The first scan that passes validation opens the combine cycle.
				if(bCombine) //First item on the combine
				{
					bCombining = true;
					AddToList(tbSerial.Text);
				}
			}

			cChain.DisableEntry();
			cChain.DisableButtons();

			Window.FlashGood(this);

			DisplayJobInfo();

			bool bGood = true;
			// With no carton quantity, or a quantity that fits one carton, there is one post.
			// Otherwise it loops in carton-sized chunks, so 25 with a carton of 10 posts 10, 10,
			// then 5, and each chunk is forced to close its carton.
			if (tbCtnQty.Quantity == 0 || Post.Quantity <= tbCtnQty.Quantity)
			{
				dQty = Post.Quantity;
				bGood = OnePost();
			} else {
				decimal dQtyLeft = Post.Quantity;
				while (dQtyLeft > 0 && bGood)
				{
					dQty = tbCtnQty.Quantity;
					if (dQty > dQtyLeft) dQty = dQtyLeft;
					Post.Quantity = dQty;
					bGood = OnePost(true);
					dQtyLeft -= dQty;
					// OnePost and its helpers clear Post, so CheckPost rebuilds it from the fields
					// before the next chunk sets its own quantity.
					CheckPost();
				}
			}

			cChain.EnableEntry();
			cChain.EnableButtons();

			if (bGood)
			{
				Clear(false);
				DisplayJobInfo();
			}
			return bGood;
		}

		bool OnePost() { return OnePost(false); }
		bool OnePost(bool Force)
		{
			// A finished job blocks posting unless overage is allowed.
			if(dQtyRemaining <= 0 && !bOverageAllowed)
			{
				Window.mBoxError("Job Quantity Complete");
				return false;
			}

			// While combining, a carton that is not yet full returns without posting so more scans
			// can be added; Force overrides this.
			if (bCombining && !Force && Post.Quantity < iCtnQty) return true;

			Window.FlashWarning(this);

			Post.PerformJobReceipt();
			cChain.LastVisible = true;	//Dont revert back after post
			if(Window.mBoxPostError(string.Empty, "Error performing job receipt")) { tbJob.Focus(); return false; }

			// Captured before CreateStockLP clears Post and sets its quantity to 1.
			int iPostedQty = (int)Post.Quantity;
			CreateStockLP();
			AddStockToCarton(Force);
			// Ending a combine cycle adds the carton quantity to the manufactured total and resets
			// the count.
			if (bCombining)
			{
				dQtyManufactured += iCtnQty;
				iCnt = 0;
				bCombining = false;
			} else {
				dQtyManufactured += iPostedQty;
			}
			return true;
		}

		bool AddStockToCarton() { return AddStockToCarton(false); }
		bool AddStockToCarton(bool ForcePrint)
		{
			// With no open carton, a new carton plate of quantity 1 is created, and outside
			// combine mode it is recorded on the job so it can be reopened later.
			if(sCartonPlate.Length == 0)
			{
				Post.Container = sCartonContainer;
				Post.Warehouse = Warehouse;
				Post.Job = tbJob.Text;
				if(tbBin != null) Post.Bin = tbBin.Text;
				Post.Quantity = 1;
				Post.ClearExtra();
				Post.PerformLPMaster();
				if(Window.mBoxPostError("Error creating carton license plate")) return false;
				sCartonPlate = Post.ParentPlate;
				if(!bCombine) Post.WriteCFF("JOB", sCartonPlateCF, sCartonPlate, new string[] { tbJob.Text });
			}

			if(sStkPlate.Count > 0) AddPlateToPlate();
			else AddStockToPlate();
			// The carton is printed and closed when combining, when forced, when the count reaches
			// the carton quantity (for example the 12th item of 12), or when there is no carton
			// quantity.
			if(bCombine || ForcePrint ||  iCnt == iCtnQty || iCtnQty == 0)
			{
				sLastPlate = sCartonPlate;
				sLastPlateCount = iCnt.ToString();
				PrintCartonLabel();
				sCartonPlate = string.Empty;
			}
			return true;
		}

		void PrintCartonLabel() { PrintCartonLabel(string.Empty); }
		/// <summary>
		/// Nothing happens if no carton label is configured. An explicit plate, as on reprint, uses
		/// the saved count; otherwise the open carton and the live count are used.
		/// </summary>
		void PrintCartonLabel(string Plate)
		{
			if(sCartonLPLabel.Length == 0) return;
			string PlateToUse = Plate;
			string PlateCount = sLastPlateCount;
			if (PlateToUse.Length == 0)
			{
				PlateToUse = sCartonPlate;
				PlateCount = iCnt.ToString();
			}
			if(PlateToUse.Length == 0) { Window.mBoxError("No LP carton label to print"); return; }

			GlobalInfo.gblMessage.Message = "Printing carton label";
			GlobalInfo.gblMessage.ShowMessage();

			Post.Serial = string.Empty;
			Post.Plate = PlateToUse;
			Post.LabelType = "License Plate";
			Post.LabelCode = sCartonLPLabel;
			Post.LabelCount = 1;
			Post.AddExtra("Extra1", PlateCount);
			Post.PerformEDISCL();
			Window.mBoxPostError("Error printing carton label");
			// Only when the open carton was printed: the job's carton field and sCartonPlate are
			// cleared so the next receipt starts a new carton.
			if (Plate.Length == 0)
			{
				if (!bCombine) Post.WriteCFF("JOB", sCartonPlateCF, string.Empty, new string[] { tbJob.Text });
				sCartonPlate = string.Empty;
			}
		}

		bool CreateStockLP()
		{
			// Returns false without creating plates when no product container is set, or when the
			// LP-in-use flag is on and the stock item has no LP requirement.
			if(string.IsNullOrEmpty(sProductContainer)) return false;
			if (bLPInUse && GlobalInfo.StockLookup.LPRequired == 0) return false;
			Post.Container = sProductContainer;
			Post.Warehouse = Warehouse;
			Post.Job = tbJob.Text;
			if (tbBin != null) Post.Bin = tbBin.Text;
			Post.ClearExtra();

			Post.Message = "Creating License Plates";
			Post.PerformLPMaster();
			if (Post.ErrorsOrWarning) return false;
			// Each Plate element returned by the LP master post gets a detail line of quantity 1
			// for the stock code and is kept in sStkPlate for nesting and label printing.
			System.Xml.XmlNodeList NewPlateNodes = Post.XMLReturn.GetElementsByTagName("Plate");
			sStkPlate.Clear();
			Post.Clear();
			Post.StockCode = be.Text;
			Post.Quantity = 1;

			if (NewPlateNodes.Count > 0)
			{
				foreach (System.Xml.XmlNode NewPlate in NewPlateNodes)
				{
					switch (NewPlate.Name)
					{
						case "Plate": 
							Post.Message = "Updated License Plate";
							Post.ParentPlate = NewPlate.InnerText;
							sStkPlate.Add(NewPlate.InnerText);
							Post.PerformLPDetail();
							if (Window.mBoxPostError()) return false;
							break;
					}
				}
			}
			if (!string.IsNullOrEmpty(sProductLPLabel))
			{
				Post.LabelCode = sProductLPLabel;
				Post.LabelType = "LICENSE PLATE";
				if (sStkPlate.Count > 0)
				{
					foreach (string sPlateToPrint in sStkPlate)
					{
						Post.Message = "Printing License Plates";
						Post.Plate = sPlateToPrint;
						Post.PerformEDISCL();
						if (Window.mBoxPostError()) return false;
					}
				}
			}
			GlobalInfo.gblMessage.HideMessage();
			return true;
		}
		/// <summary>
		/// Creates a single product plate, adds the stock to it, and prints the product label when
		/// one is configured.
		/// </summary>
		bool CreateStockLPOld()
		{
			if(string.IsNullOrEmpty(sProductContainer)) return false;
			Post.Container = sProductContainer;
			Post.Warehouse = Warehouse;																	//Warehouse
			Post.Job = tbJob.Text;																			//Job
			Post.ClearExtra();
			Post.PerformLPMaster();																			//License Plate
			if(Window.mBoxPostError("Error creating product license plate")) return false;
			Post.ClearExtra();
			Post.PerformLPDetail();																			//Add stock to license plate
			if(Window.mBoxPostError("Error adding product to license plate")) return false;
			if(sProductLPLabel.Length > 0)																	
			{
				GlobalInfo.gblMessage.Message = "Printing product label";
				GlobalInfo.gblMessage.ShowMessage();
				Post.LabelType = "License Plate";
				Post.LabelCode = sProductLPLabel;
				Post.LabelCount = 1;
				Post.PerformEDISCL();																			//Print label
				Window.mBoxPostError("Error printing product label");
			}
			return true;
		}

		/// <summary>
		/// Asks the detail post to return the Count element and sets iCnt from the first one found.
		/// </summary>
		bool PlateDetails()
		{
			GlobalInfo.gblMessage.ShowMessage("Updated License Plate");
			Post.AddExtraXMLIn("Return", "Count");
			Post.PerformLPDetail();
			GlobalInfo.gblMessage.HideMessage();
			if(Post.ErrorMessage.Length > 0) { Window.mBoxError(Post.ErrorMessage, "Posting Error"); return false; }
			iCnt = 0;
			System.Xml.XmlNodeList colNodes = Post.XMLReturn.GetElementsByTagName("Count");
			if (colNodes != null) iCnt = Convert.ToInt32(colNodes.Item(0).InnerText);
			return true;
		}

		/// <summary>
		/// Nests each product plate, with quantity 1, under the open carton plate.
		/// </summary>
		bool AddPlateToPlate()
		{
			Post.Clear();
			Post.ParentPlate = sCartonPlate;
			foreach(string Plate in sStkPlate)
			{
				Post.PlateInfo item = new Post.PlateInfo();
				item.Plate = Plate;
				item.Quantity = 1;
				Post.PlateList.Add(item);
			}
			return PlateDetails();
		}

		bool AddStockToPlate()
		{
			Post.KeepSerials = true;
			Post.Clear();
			// When no carton is open, the stock goes onto the pallet plate entered through the
			// Input prompt.
			if(sCartonPlate.Length == 0) Post.ParentPlate = PltPlate;
			else Post.ParentPlate = sCartonPlate;
			Post.StockCode = StockCode;
			Post.Quantity = dQty;
			if(tbSerial != null) Post.Serial = tbSerial.Text;
			if(tbLot != null) Post.Lot = tbLot.Text;

			return PlateDetails();
		}

		void RequestLP()
		{
			CtnPlate = string.Empty;
			PltPlate = string.Empty;
			AskAllInput();
		}

		enum eInputType { CartonLP, PalletLP }
		eInputType InputType;

		private void Input_Accepted()
		{
			// A carton plate entry adds stock to the plate. Once the count reaches the carton
			// quantity, it prints a CARTON label and prompts for a pallet plate.
			if (InputType == eInputType.CartonLP)
			{
				CtnPlate = Input.txtInput.Text;
				AddStockToPlate();
				if (iCnt == iCtnQty)
				{
					Post.Plate = CtnPlate;
					Post.LabelCode = "CARTON";
					Post.PerformEDISCL();
					Input.Message = "Pallet LP :";
					InputType = eInputType.PalletLP;
					Input.Show();
				}
			} else {
				PltPlate = Input.txtInput.Text;
				if(CtnPlate.Length == 0) AddStockToPlate(); //Carton handling
				else AddPlateToPlate();
				// The PALLET label is printed once the count equals iPltQty.
				if(iCnt == iPltQty)
				{
					Post.Plate = PltPlate;
					Post.LabelCode = "PALLET";
					Post.PerformEDISCL();
				}
			}
		}

		private void Input_Cancelled()
		{
		}

		public clsFrmLPJobReceipt() : base(gclsInfo.eProgram.eLPJobReceipt)
		{
			Load += new EventHandler(frm_Load);
			Start("LPJobReceipts", "LP Job Receipts");
		}

		private void frm_Load(object sender, EventArgs e)
		{
			if(!StartLoad()) return;

			bRealTime = GlobalInfo.Info.IsYes("RealTimeWip");
			sProductContainer = GlobalInfo.Info.FindInfoString("ProductContainer", string.Empty, gclsInfo.eProgram.eUnknown);
			sProductLPLabel = GlobalInfo.Info.FindInfoString("ProductLPLabel", string.Empty, EProgram);
			sCartonContainer = GlobalInfo.Info.FindInfoString("CartonContainer", string.Empty, gclsInfo.eProgram.eUnknown);
			sCartonLPLabel = GlobalInfo.Info.FindInfoString("CartonLPLabel", string.Empty, EProgram);
			sCartonPlateCF = GlobalInfo.Info.FindInfoString("CFF", "JobCartonLP", gclsInfo.eProgram.eUniversal);
			bAskLot = GlobalInfo.Info.IsNotNo("AskLot", string.Empty, EProgram);
			bAskSerial = GlobalInfo.Info.IsNotNo("AskSerial", string.Empty, EProgram);
			bAskQty = GlobalInfo.Info.IsYes("AskQty", string.Empty, EProgram);
			sBinOption = GlobalInfo.Info.FindInfoString("BinOption", string.Empty, gclsInfo.eProgram.eJobReceipts);
			sBinDefault = GlobalInfo.Info.FindInfoString("BinDefault", string.Empty, gclsInfo.eProgram.eJobReceipts);
			// The LP requirement flag counts only when its value is exactly InUse.
			bLPInUse = GlobalInfo.Info.FindInfoString("LPRequiredFlag", string.Empty, gclsInfo.eProgram.eUnknown) == "InUse";
			sBasis = GlobalInfo.Info.FindInfoString("CostBasis", string.Empty, gclsInfo.eProgram.eJobReceipts);
			// The cost basis is cut to its first letter and defaults to C when unset.
			if(sBasis.Length == 0) sBasis = "C";
			else sBasis = sBasis.Substring(0, 1);

			tbJob = cChain.CreateTB(eFieldType.Job);
			be = cChain.CreateStockCode();
			be.Enabled = false;
			if (!sBinOption.StartsWith("D"))
			{
				tbBin = cChain.CreateTB(eFieldType.Bin);
			}
			if(bAskLot)
			{
				tbLot = cChain.CreateTB(eFieldType.Lot);
			}
			if(bAskSerial)
			{
				this.tbSerial = cChain.CreateTB(eFieldType.Serial);
			}
			tbQuantity = cChain.CreateQty();
			// When quantity is not asked, the quantity field is disabled and a read-only Job Qty
			// field shows progress instead.
			tbQuantity.Parent.Enabled = bAskQty;
			if(!bAskQty)
			{
				tbCustom2 = cChain.CreateTB(eFieldType.Other, "JobDetail", "Job Qty");
				tbCustom2.Enabled = false;
			}

			tbCtnQty = cChain.CreateQty(true, "Carton");
			tbCtnQty.Caption = "Ctn Qty:";
			tbCtnQty.Enabled = false;

			// A failed LookupJob cancels the job entry event.
			cChain.JobEvent += new ControlChain.EventHandlerWithCancel(tbJob_Event);
			Input.Accepted += new gcntlInput.AcceptedEventHandler(Input_Accepted);
			Input.Cancelled += new gcntlInput.CancelledEventHandler(Input_Cancelled);

			EndLoad();
			if (bCombine) AddList();
			frm_Activated(sender, e);
		}

		private void tbJob_Event(ref bool Cancel)
		{
			if(!LookupJob()) Cancel = true;
		}

		bool LookupJob()
		{
			if(tbJob.Empty) return false;
			if(!gmdlChecks.CheckJob(tbJob)) return false;
			if(tbJob.Text == sLastJob) return true;
			// Changing to a different job requires the CHG-JOB password.
			if(!GlobalInfo.Info.CheckPassword("CHG-JOB", "Job Change", false)) return false;
			if(tbJob.Text != sLastJob) iCnt = 0;
			sLastJob = string.Empty;
			if (tbQuantity != null) tbQuantity.Extra = string.Empty;

			GlobalInfo.gblMessage.ShowMessage("Checking Job...");
			AskQuery.IncludeCustomForms = true;
			if (!AskQuery.ParseJobQuery(tbJob.Text))
			{
				MessageBox.Show(AskQuery.ParseError, "Job Number",
				  MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				GlobalInfo.gblMessage.HideMessage();
				return false;
			}
			GlobalInfo.gblMessage.HideMessage();
			StockCode = AskQuery.StockCode;
			GlobalInfo.StockLookup.Lookup(StockCode);

			if(be != null) be.Text = StockCode;
			iCtnQty = (int)GlobalInfo.StockLookup.CartonQty();
			Warehouse = AskQuery.Warehouse;
			dQtyManufactured = (int)AskQuery.QtyManufactured;
			dQtyToMake = (int)AskQuery.QtyToMake;
			dQtyRemaining = dQtyToMake - dQtyManufactured;
			// A complete job is rejected unless overage is allowed.
			if(dQtyRemaining <= 0 && !bOverageAllowed)
			{
				Window.mBoxError("Job Quantity Complete");
				return false;
			}
			sJobUOM = AskQuery.JobUOM;
			sLastJob = tbJob.Text;
			// Outside combine mode, the carton left open on the job is resumed from its custom
			// form field; combine mode always starts with no carton.
			if (bCombine) sCartonPlate = string.Empty;
			else sCartonPlate = AskQuery.CFFString(sCartonPlateCF);
			sLastJob = tbJob.Text.Trim();
			DisplayJobInfo();
			return true;
		}

		/// <summary>
		/// Shows "to make / made UOM", such as 100 / 45 EA; while combining, the pending Post
		/// quantity is counted as made and the remaining quantity is recomputed to match.
		/// </summary>
		void DisplayJobInfo()
		{
			decimal QtyMfg = dQtyManufactured;
			if(bCombining) QtyMfg += Post.Quantity;
			string sExtra = dQtyToMake + " / " + QtyMfg + " " + sJobUOM;
			if (tbQuantity != null) tbQuantity.Extra = sExtra;
			if(tbCustom2 != null) tbCustom2.Text = sExtra;
			dQtyRemaining = dQtyToMake - (int)QtyMfg;

			if (be != null) be.Text = GlobalInfo.StockLookup.StockCode;
			if(tbCtnQty != null)
			{
				if (iCtnQty > 0)
				{
					tbCtnQty.Text = iCtnQty.ToString();
					tbCtnQty.Enabled = true;
				} else {
					tbCtnQty.Clear();
					tbCtnQty.Enabled = true;
				}
			}
		}

		/// <summary>
		/// In combine mode, closes a partly filled carton after the CLS-CTN password by forcing
		/// OnePost.
		/// </summary>
		void btnPrint_Click(object sender, System.EventArgs e)
		{
			if(!bCombining) return;
			if(!GlobalInfo.Info.CheckPassword("CLS-CTN", "Close Carton", true)) return;
			OnePost(true);
			DisplayJobInfo();
			if(lbList != null) lbList.Items.Clear();
		}

		/// <summary>
		/// Reprints the last closed carton's label with the count saved when it closed.
		/// </summary>
		void btnReprint_Click(object sender, System.EventArgs e)
		{
			PrintCartonLabel(sLastPlate);
			if(tbSerial != null) tbSerial.Focus();
		}
	}
}
