/*
 * A job material issue form for kits, sharing a clsJobUtilities instance (Job) for the job lookup,
 * issue building, labour and scrap. PerformPost checks the job, quantity, operation, reference and
 * note. It gathers scrap from the entry fields and the scrap list, and can derive the quantity
 * from the previous operation. For operations listed in IncQtyByScrap it first posts a job change
 * adding the scrap to the quantity. PerformAutoIssue builds the issue XML and can collect lots and
 * serials through frmLots, writing serials into the XML before posting the issue. When the issue
 * succeeds and auto labour passes, scrap is posted. tbJob_Event looks up the scanned job to show
 * quantities, UOM and stock code.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

namespace SelbeNo
{
	public partial class clsFrmKitIssues: DirectForm
	{
		AskQueryClass AskQuery = new AskQueryClass();
		bool bOperation;
		string IssueXML;
		string sUOM;
		string sBasis = string.Empty;
		string sComplete = string.Empty;
		/// <summary>
		/// Read from the Clear setting with IsNotNo; decides whether a successful post clears every
		/// field or keeps the job.
		/// </summary>
		bool bClearAll = true;
		bool bDispQty;
		bool bDispUOM;
		bool bDispStk;
		string sLastJob = string.Empty;
		bool bCheck;
		bool bScrap;
		/// <summary>
		/// When set, no quantity field is created and PerformPost works out the quantity from the
		/// routing.
		/// </summary>
		bool bQtyFromPrevOp;
        Button btnScrap;
		string sAutoSerial;
		bool bDisplayJnl;
		/// <summary>
		/// Operation numbers parsed from the IncQtyByScrap setting in frm_Load.
		/// </summary>
		List<int> opsQtyAdj = new List<int>();

		clsJobUtilities Job = new clsJobUtilities();

		internal override void Clear()
		{

			Clear(true);

		}

		/// <summary>
		/// Resetting Job.LastJob and sLastJob makes the next job scan look the job up again; focus
		/// goes to the job on a full clear, otherwise to the quantity.
		/// </summary>
		internal override void Clear(bool ClearAll)
		{
			Post.Clear();
			base.Clear(ClearAll);
			Job.LastJob = string.Empty;
			sLastJob = string.Empty;
			if (bDispStk)
			{
				be.Clear();
			}
			if (ClearAll)
			{
				tbJob.Clear();
				cChain.ToFocus = tbJob;
				if (tbQuantity != null)
					tbQuantity.Extra = string.Empty;
			}
			else if (tbQuantity != null)
			{
				cChain.ToFocus = tbQuantity;
			}

			cChain.ForceFocus();
		}

		public override bool PerformPost()
		{

			Post.Clear();
			Post.RealTimeGL = RealTime;
			if (!gmdlChecks.CheckJob(tbJob))
			{
				return false;
			}

			if (!gmdlChecks.CheckQty(tbQuantity))
			{
				return false;
			}
			// The operation field exists only when the Operation setting is Yes. CheckOperation
			// runs before Convert.ToInt32, and the job/operation check uses the quantity Post
			// already holds.
			if (tbOperation != null)
			{
				if (!gmdlChecks.CheckOperation(tbOperation))
				{
					return false;
				}
				if (!Job.CheckJobOperation(tbJob.Text, Convert.ToInt32(tbOperation.Text), Post.Quantity))
				{
					tbOperation.Focus();
					return false;
				}
			}
			if (!gmdlChecks.CheckRef(bf))
			{
				return false;
			}
			if (!gmdlChecks.CheckNote(tbNote))
			{
				return false;
			}
			// Scrap comes from the entry fields and from list items written by btnScrap_Click as
			// "code/qty". For example "S1/2.5" is split into AddScrap(2.5, "S1").
			if (bScrap)
			{
				if (tbScrapCode.Text.Length > 0)
				{
					if (!Job.CheckScrap(tbScrapCode.Text, tbScrapQty.Quantity))
					{
						return false;
					}
					Post.AddScrap(tbScrapQty.Quantity, tbScrapCode.Text);
				}
				if (lbList.Items.Count > 0)
				{
					string[] splitter = null;
					foreach (string item in lbList.Items)
					{
						splitter = item.Split('/');
						Post.AddScrap(Convert.ToDecimal(splitter[1]), splitter[0]);
					}
				}
			}
			
			if (bQtyFromPrevOp)
			{
				// Operation 1 uses the job's quantity to make; later operations use completed
				// minus scrapped on the previous operation. For example, 100 completed and 4
				// scrapped gives 96. Zero or less stops the post.
				if(Job.Operation == 1)
				{	// first op in route
					Post.Quantity = Job.QtyToMake;
				}
				else
				{
					Post.Quantity = AskQuery.LaborAlloc[Job.PreviousOp].QtyCompleted - AskQuery.LaborAlloc[Job.PreviousOp].QtyScrapped;
				}
				if(Post.Quantity <= 0)
				{
					Window.mBoxError("Quantity from previous operation <= 0 (" + Post.Quantity + ")");
					return false;
				}
			}
			// For listed operations with scrap, a job change (Action "C") raises the quantity by
			// the scrap before issuing. For example, 50 plus 2 scrap posts 52, so the issue is
			// built from the enlarged quantity.
			if(opsQtyAdj.Contains(Job.Operation))
			{
				if(Post.ScrapQty > 0)
				{
					// Add to the quantity to make when issuing
					// Otherwise issues will be based on remaining quantity w/o the scrap
					Post.Action = "C";
					Post.Quantity = Post.Quantity + Post.ScrapQty;
					Post.PerformJobCreate();
				}

			}
			// Labour runs only after a successful issue, and scrap only when auto labour also
			// succeeds.
			bool bIssued = PerformAutoIssue();
			if (bIssued && Job.PerformAutoLabor())
			{
				Job.PerformScrap();
			}
			cChain.LastVisible = true;

			if (Window.mBoxPostError())
			{
				tbJob.Focus();
				return false;
			}
			// Returns true and clears only when the issue succeeded and no post error is shown;
			// otherwise the fields stay and focus returns to the job.
			if (!bIssued)
			{
				tbJob.Focus();
				return false;
			}

			if (bDisplayJnl)
			{
				Window.mBox("Journal Number : " + Post.LastJournal);
			}
			Clear(bClearAll);
			return true;
		}

		/// <summary>
		/// eError aborts. eNoMaterial and eNotRequired return true without posting any issue; eOk
		/// and any other response build and post the issue XML.
		/// </summary>
		private bool PerformAutoIssue()
		{
			XmlNodeList oComponents = null;
			clsLSInfo LSInfo = new clsLSInfo();
			string sStockCode = string.Empty;
			decimal dQty = 0;
			string sMsg = string.Empty;
			string sUOM = string.Empty;
			switch (Job.PerformAutoIssueBuild())
			{
				case clsJobUtilities.AutoIssueResponse.eError:
					return false;
				case clsJobUtilities.AutoIssueResponse.eOk:
					break;
				case clsJobUtilities.AutoIssueResponse.eNoMaterial:
					return true;
				case clsJobUtilities.AutoIssueResponse.eNotRequired:
					return true;
				default:
					break;
			}
			// With Check on, each Item node is read for StockCode, QtyIssued and
			// QuantityToIssueUom. The variables live outside the loop, so a missing child keeps
			// the previous item's value.
			if (bCheck)
			{
				oComponents = Job.XMLDoc.GetElementsByTagName("Item");
				foreach (XmlNode item in oComponents)
				{
					foreach (XmlNode node in item.ChildNodes)
					{
						switch (node.Name)
						{
							case "StockCode":
								sStockCode = node.InnerText;
								break;
							case "QtyIssued":
								sMsg = node.InnerText;
								dQty = Convert.ToDecimal(sMsg);
								break;
							case "QuantityToIssueUom":
								sUOM = node.InnerText;
								break;
							default:
								break;
						}
					}
					LSInfo.AddItem(Job.StockCode, sStockCode, dQty, sUOM);
					// Traceable lots or any serial tracking open frmLots while this form is
					// hidden; a cancel there aborts the whole issue before anything is posted.
					if (LSInfo.ComponentInfo.Lots == gclsStockCodes.eLots.Traceable || LSInfo.ComponentInfo.Serials != gclsStockCodes.eSerials.None)
					{

						SelbeNo.My.MyProject.Forms.frmLots.LSInfo = LSInfo;
						SelbeNo.My.MyProject.Forms.frmLots.ParentQty = 1;
						SelbeNo.My.MyProject.Forms.frmLots.Initialize();
						Hide();
						if (SelbeNo.My.MyProject.Forms.frmLots.ShowDialog() == DialogResult.Cancel)
						{
							Show();
							Application.DoEvents();
							return false;
						}
						Show();
						Application.DoEvents();
						// Each captured serial is appended under its Item as a Serials element
						// holding SerialNumber and SerialQuantity.
						if(LSInfo.SerialInfo != null)
						{
							XmlElement ndParent = null;
							XmlElement ndChild = null;
							foreach (LSDetail.LotSerialDetail detail in LSInfo.SerialInfo.SerialList)
							{
								ndParent = Job.XMLDoc.CreateElement("Serials");
								item.AppendChild(ndParent);
								ndChild = Job.XMLDoc.CreateElement("SerialNumber");
								ndChild.InnerText = detail.LSInfo;
								ndParent.AppendChild(ndChild);
								ndChild = Job.XMLDoc.CreateElement("SerialQuantity");
								ndChild.InnerText = detail.Quantity.ToString();
								ndParent.AppendChild(ndChild);
							}

						
						}
					}
					// A fresh LSInfo per item keeps one component's lot and serial details out of
					// the next.
					LSInfo = new clsLSInfo();
				}
			}

			// The XML is serialised before Job.XMLDoc is released, and that string is what gets
			// posted.
			IssueXML = Job.XMLDoc.OuterXml;
			oComponents = null;
			Job.XMLDoc = null;

			GlobalInfo.gblMessage.ShowMessage();
			Post.PerformJobIssue(IssueXML);
			GlobalInfo.gblMessage.HideMessage();

			// Success means the issue post left no error message.
			return Post.ErrorMessage.Length == 0;
		}

		private void frm_Load(object sender, EventArgs e)
		{
			
			if (!StartLoad())
				return;
			RealTime = GlobalInfo.Info.IsYes("RealTimeWip");
			Job.AutoIssue = GlobalInfo.Info.IsNotNo("AutoIssue", string.Empty, EProgram);
			Job.AutoIssueBin = GlobalInfo.Info.FindInfoString("AutoIssueBin", string.Empty, EProgram);
			Job.AutoIssueWhseBin = GlobalInfo.Info.IsYes("IssueUseWhseBin", string.Empty, EProgram);
			Job.NoMaterialOK = !GlobalInfo.Info.IsYes("IssueNoMaterialAbort", string.Empty, EProgram);
			Job.AutoLabor = GlobalInfo.Info.IsYes("AutoLabor", string.Empty, EProgram);
			Job.Complete = GlobalInfo.Info.IsYes("LaborComplete", string.Empty, EProgram);
			bOperation = GlobalInfo.Info.IsYes("Operation", string.Empty, EProgram);
			bQtyFromPrevOp = GlobalInfo.Info.IsYes("QtyFromPrevOp", string.Empty, EProgram);
			bScrap = GlobalInfo.Info.IsYes("Scrap", string.Empty, EProgram);
			// IncQtyByScrap is a comma-separated list of operation numbers: "10,20" gives 10 and
			// 20. A bad entry silently stops parsing, keeping only the entries before it, so
			// "10,x,30" gives just 10.
			string opsList = GlobalInfo.Info.FindInfoString("IncQtyByScrap", string.Empty, EProgram);
			try 
			{
				if(opsList.Length > 0) {
					string[] split = opsList.Split(',');
					foreach(string info in split)
					{
						opsList = info;
						opsQtyAdj.Add(Convert.ToInt32(opsList));
					}
				}
			}
			catch
			{
			}
			bClearAll = GlobalInfo.Info.IsNotNo("Clear", string.Empty, EProgram);
			bDispQty = GlobalInfo.Info.IsYes("DisplayQtys", string.Empty, EProgram);
			bDispUOM = GlobalInfo.Info.IsYes("UOMDisplay", string.Empty, EProgram);
			bDispStk = GlobalInfo.Info.IsYes("DisplayStock", string.Empty, EProgram);
			// Check is read under the global program, not this form's program.
			bCheck = GlobalInfo.Info.IsYes("Check", string.Empty, GlobalInfo.gblProgram);
			bDisplayJnl = GlobalInfo.Info.IsYes("DisplayJnl", string.Empty, EProgram);
			// AutoSerial is read from the Job Receipts settings.
			sAutoSerial = GlobalInfo.Info.FindInfoString("AutoSerial", string.Empty, gclsInfo.eProgram.eJobReceipts);
			tbJob = cChain.CreateTB(eFieldType.Job);
			cChain.AddLastButton((Panel)tbJob.Parent);
			if (bOperation)
				tbOperation = cChain.CreateTB(eFieldType.Operation);
			if (bDispStk)
			{
				be = cChain.CreateStockCode();
				be.Enabled = false;
			}
			// With QtyFromPrevOp set, tbQuantity stays null, which is why later code tests it for
			// null.
			if (!bQtyFromPrevOp)
				tbQuantity = cChain.CreateQty();
			if (bScrap)
			{
				AddList();
				tbScrapQty = cChain.CreateQty(false, "ScrapQty");
				tbScrapQty.UOMDisplay = false;
				tbScrapQty.Caption = "Scrap Qty:";
				tbScrapCode = cChain.CreateTB(eFieldType.Other, "ScrapCode", "Scrap Code");
				// The scrap code panel is doubled in height to fit the Add Scrap button, which is
				// placed at the bottom.
				Control C = tbScrapCode.Parent;
				C.Height = C.Height * 2;
				btnScrap = cChain.AddButton(tbScrapCode.Panel, "Add Scrap", new EventHandler(btnScrap_Click));
				Button B = btnScrap;
				B.Width = B.Width * 2;
				Window.Bottom(btnScrap);
				Window.HDistribute(new Control[] { btnScrap });
			}

			cChain.CheckSerialOverride = false;

			bf = cChain.CreateTB(eFieldType.Reference);
			tbNote = cChain.CreateTB(eFieldType.Notation);
			cChain.DirectCode += CheckCode;
			cChain.JobEvent += tbJob_Event;

			EndLoad();
			frm_Activated(sender, e);
		}

		/// <summary>
		/// Only the direct code "C" is accepted; every other code is marked invalid.
		/// </summary>
		private void CheckCode(string Code, string Info, ref bool Valid, ref bool Collect)
		{
			Valid = false;
			if (Code == "C")
			{
				Valid = true;
			}
		}

		/// <summary>
		/// Skips a job equal to sLastJob. The lookup runs only when quantities, UOM, or an Ask
		/// completion option or a UOM setting need it. A job that is not found or not confirmed
		/// sends focus back to the job field.
		/// </summary>
		private void tbJob_Event(ref bool Cancel)
		{
			if (tbJob.Text == sLastJob)
			{
				return;
			}
			sUOM = string.Empty;
			if (!bDispQty && !bDispUOM && sComplete != "AskOne" && sComplete != "AskQty" && GlobalInfo.Info.UOM == gclsInfo.eUOM.None)
			{
				return;
			}
			if (tbQuantity != null)
				tbQuantity.Extra = string.Empty;
			if (!Job.LookupJob(tbJob.Text))
			{
				cChain.ToFocus = tbJob;
				return;
			}
			else
			{
				if (!Job.Confirmed)
				{
					Window.mBoxError("Job not confirmed");
					cChain.ToFocus = tbJob;
					return;
				}
			}

			if (bDispQty && tbQuantity != null)
				tbQuantity.Extra = string.Concat(Job.QtyToMake, " / ", Job.QtyManufactured, " ", Job.UOM);
			sUOM = Job.UOM;
			// A UOM setting replaces the job's UOM with the stocking, alternate or other UOM from
			// the stock lookup.
			switch (GlobalInfo.Info.UOM)
			{
				case gclsInfo.eUOM.Stocking:
					sUOM = GlobalInfo.StockLookup.UOM;
					break;
				case gclsInfo.eUOM.Alternate:
					sUOM = GlobalInfo.StockLookup.AUOM;
					break;
				case gclsInfo.eUOM.Other:
					sUOM = GlobalInfo.StockLookup.OUOM;
					break;

			}
			if (bDispUOM && tbQuantity != null)
			{
				tbQuantity.UOM = sUOM;
				tbQuantity.UOMDisplay = true;
			}

			if (bDispStk)
				be.Text = GlobalInfo.StockLookup.StockCode;

		}

		private void tbQty_TextChanged(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// The scrap entry is validated like at post time, then stored in the list as "code/qty"
		/// for PerformPost to split, and the entry fields are cleared for the next one.
		/// </summary>
		private void btnScrap_Click(object sender, System.EventArgs e)
		{
			if (!Job.CheckScrap(tbScrapCode.Text, tbScrapQty.Quantity))
			{
				return;
			}
			AddToList(string.Concat(tbScrapCode.Text, '/', tbScrapQty.Quantity));
			tbScrapCode.Clear();
			tbScrapQty.Clear();
			cChain.ForceFocus(tbScrapQty);
		}
	}


}
