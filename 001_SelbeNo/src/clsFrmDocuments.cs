/*
 * Prints a document or label from a configurable set of optional fields. frm_Load creates each
 * field only when its setting asks for it, so every other method checks a field exists before
 * using it. PerformPost validates whatever is present and non-empty, adds label code, extra and
 * date values, and sends the request through PerformEDISCL. A successful print resets every field
 * for the next document.
 */
using System;
using System.Windows.Forms;
using SelbeNo.My;
using SelbeNo.myControls;

namespace SelbeNo
{
	internal class clsFrmDocuments : DirectForm
	{
		bool bAskStockCode;
		bool bAskJob;
		bool bAskPO;
		bool bAskWhse;
		bool bAskBin;
		bool bAskLot;
		bool bAskSerial;
		bool bAskPlate;
		bool bAskQty;
		bool bAskCode;
		bool bAskExtra;
		string sExtraDesc;
		bool bAskDate;
		string sDateDesc;

		string sDefaultWhse;

		myTextbox tbWhse;
		myTextbox tbDate;
		myTextbox tbPlate;

		internal override void Clear()
		{
			Clear(true);
		}

		/// <summary>
		/// ClearAll is ignored: warehouse and date go back to their defaults rather than blank, and
		/// focus returns to the first field.
		/// </summary>
		internal override void Clear(bool ClearAll)
		{
			Post.Clear();

			if ((be is object))
				be.Clear();
			if ((tbJob is object))
				tbJob.Clear();
			if ((tbPO is object))
				tbPO.Clear();
			if ((tbWhse is object))
				tbWhse.Text = sDefaultWhse;
			if ((tbBin is object))
				tbBin.Clear();
			if ((tbLot is object))
				tbLot.Clear();
			if ((tbSerial is object))
				tbSerial.Clear();
			if ((tbPlate is object))
				tbPlate.Clear();
			// Quantity is cleared, or given "1" when the default quantity setting is One.
			ClearTB(tbQuantity, "1", cChain.CommonParameters.DefaultQty == gclsInfo.eDefaultQty.One);
			if ((tbLabelCode is object))
				tbLabelCode.Clear();
			if ((tbExtra1 is object))
				tbExtra1.Clear();
			if ((tbDate is object))
				tbDate.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
			cChain.ForceFirstFocus();
		}

		/// <summary>
		/// Blank optional fields are skipped rather than rejected, except quantity and date, which
		/// are checked whenever they are shown.
		/// </summary>
		public override bool PerformPost()
		{
			Post.Clear();

			if ((be is object) && be.NotEmpty && !gmdlChecks.CheckStk(be))
				return false;
			if ((tbJob is object) && tbJob.NotEmpty && !gmdlChecks.CheckJob(tbJob))
				return false;
			if ((tbPO is object) && tbPO.NotEmpty && !gmdlChecks.CheckPO(tbPO))
				return false;
			// The default warehouse is set first, so a missing or blank warehouse field still
			// posts with it.
			Post.Warehouse = sDefaultWhse;
			if ((tbWhse is object) && tbWhse.NotEmpty && !gmdlChecks.CheckWH(tbWhse))
				return false;
			if ((tbBin is object) && tbBin.NotEmpty && !gmdlChecks.CheckBin(tbBin))
				return false;
			if ((tbLot is object) && tbLot.NotEmpty && !gmdlChecks.CheckLot(tbLot))
				return false;
			if ((tbSerial is object) && tbSerial.NotEmpty && !gmdlChecks.CheckSerial(tbSerial))
				return false;
			if ((tbPlate is object) && tbPlate.NotEmpty && !gmdlChecks.CheckLP(tbPlate))
				return false;
			if ((tbQuantity is object) && !gmdlChecks.CheckQty(tbQuantity))
				return false;
			if ((tbLabelCode is object))
				Post.LabelCode = tbLabelCode.Text;
			if ((tbExtra1 is object))
				Post.AddExtra("Extra1", tbExtra1.Text);
			if ((tbDate is object))
			{
				string sDate = string.Empty;
				// The date box text is checked and its converted value is sent as the LabelDate
				// extra.
				if (!gmdlChecks.CheckDate(tbDate, ref sDate))
					return false;
				Post.AddExtra("LabelDate", sDate);
			}

			GlobalInfo.gblMessage.ShowMessage("Printing Document");
			Post.PerformEDISCL();
			GlobalInfo.gblMessage.HideMessage();
			// Any error text left by the print request is shown and the fields are kept for
			// correction.
			if (Post.ErrorMessage.Length > 0)
			{
				MessageBox.Show(Post.ErrorMessage, "Posting Error", MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
				return false;
			}
			Clear(true);
			return true;
		}

		private void frm_Load(object sender, System.EventArgs e)
		{
			if (!StartLoad())
				return;

			bAskStockCode = GlobalInfo.Info.IsNotNo("AskStockCode", string.Empty, EProgram);
			bAskJob = GlobalInfo.Info.IsNotNo("AskJob", string.Empty, EProgram);
			bAskPO = GlobalInfo.Info.IsNotNo("AskPO", string.Empty, EProgram);

			bAskWhse = GlobalInfo.Info.IsNotNo("AskWarehouse", string.Empty, EProgram);
			bAskBin = GlobalInfo.Info.IsNotNo("AskBin", string.Empty, EProgram);
			// Lot and plate use IsYes, while the other fields use IsNotNo.
			bAskLot = GlobalInfo.Info.IsYes("AskLot", string.Empty, EProgram);
			bAskSerial = GlobalInfo.Info.IsNotNo("AskSerial", string.Empty, EProgram);
			bAskPlate = GlobalInfo.Info.IsYes("AskPlate", string.Empty, EProgram);

			bAskQty = GlobalInfo.Info.IsNotNo("AskQty", string.Empty, EProgram);
			bAskCode = GlobalInfo.Info.IsNotNo("AskCode", string.Empty, EProgram);
			bAskExtra = GlobalInfo.Info.IsNotNo("AskExtra", string.Empty, EProgram);
			sExtraDesc = GlobalInfo.Info.FindIfExists("ExtraDesc", EProgram, "Extra");
			bAskDate = GlobalInfo.Info.IsNotNo("AskDate", string.Empty, EProgram);
			sDateDesc = GlobalInfo.Info.FindIfExists("DateDesc", EProgram, "Label Date");
			sDefaultWhse = GlobalInfo.Info.FindInfoString("DefaultWhse", string.Empty, EProgram);

			//Initialize Controls
			cChain.CheckSerialOverride = false;
			if (bAskStockCode)
				be = cChain.CreateStockCode();

			if (bAskJob)
				tbJob = cChain.CreateTB(eFieldType.Job);
			if (bAskPO)
				tbPO = cChain.CreateTB(eFieldType.PO);

			if (bAskWhse)
				tbWhse = cChain.CreateTB(eFieldType.Warehouse);
			// The bin field also needs the global Bins setting.
			if (bAskBin && GlobalInfo.Info.Bins)
				tbBin = cChain.CreateTB(eFieldType.Bin);
			if (bAskLot)
				tbLot = cChain.CreateTB(eFieldType.Lot);
			if (bAskSerial)
				tbSerial = cChain.CreateTB(eFieldType.Serial);
			if (bAskPlate)
				tbPlate = cChain.CreateTB(eFieldType.Plate);

			if (bAskQty)
				tbQuantity = cChain.CreateQty();
			if (bAskCode)
				tbLabelCode = cChain.CreateTB(eFieldType.Other, "DocumentCode", "Document");
			if (bAskExtra)
				tbExtra1 = cChain.CreateTB(eFieldType.Other, "Extra1", sExtraDesc);
			if (bAskDate)
				tbDate = cChain.CreateTB(eFieldType.Other, "Date", sDateDesc);

			Controls.Add(cChain.AddButtons());

			gmdlMenus.AddQueries(this);
			gmdlMenus.AddModules(this);
			gmdlMenus.AddHelp(this);
			gmdlMenus.AddContextMenu(this);

			imgSignal = NetworkStatus.CreateImage();
			Controls.Add(imgSignal);

			bMaximized = Window.Restore(this);

			Activated += frm_Activated;
			frm_Activated(sender, e);
		}

		public clsFrmDocuments() : base(gclsInfo.eProgram.eDocuments)
		{
			Load += frm_Load;
			Start("Documents", "Documents");
		}
	}
}
