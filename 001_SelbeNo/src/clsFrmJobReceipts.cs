/*
 * Runs the job receipt screen: it reads program settings at load, validates the operator's entries
 * and posts a receipt against a job, or against a newly created job, through the shared Post
 * object. frm_Load turns settings into flags and builds the entry chain. PerformPost then calls
 * CheckEntries, which fills Post and stops at the first failing field, and PerformActions, which
 * issues material, labor and scrap, posts the receipt, transfers stock and prints labels. License
 * plate handling nests stock in carton and pallet plates and keeps a per-pallet count in iCnt. The
 * pallet plate code is stored in a job custom field, so later receipts on the same job keep
 * filling the same pallet. In trigger mode a one-second timer polls a scale or an outside trigger
 * and runs the same CheckEntries and PerformActions pair for each event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using static SelbeNo.LSDetail;
using System.Threading;
using SelbeNo.My;
using SelbeNo.myControls;

namespace SelbeNo
{
	/// <summary>
	/// Job receipt form built on DirectForm; the Post, cChain and entry fields it uses come from
	/// the base form.
	/// </summary>
	public class clsFrmJobReceipts : DirectForm
	{
		/// <summary>
		/// Query holder for job details; the form reads labor allocations, priority,
		/// QtyToMakeFactor, operation custom fields and license plate queries from it.
		/// </summary>
		private AskQueryClass AskQuery = new AskQueryClass();
		/// <summary>
		/// Query holder handed to LP by LookupLP when LP has none; ValidateLP compares its
		/// Warehouse and Bin with the job's after a plate lookup.
		/// </summary>
		private AskQueryClass AskQuery2 = new AskQueryClass();
		/// <summary>
		/// License plate helper used for plate lookups, the check on the plate's stock and the
		/// permission to exceed the standard plate quantity.
		/// </summary>
		private gclsLP LP = new gclsLP();
		private bool bWhseTransfer;
		private string IssueXML;
		private string sUOM;
		/// <summary>
		/// Comes from the "Clear" setting. When false, a successful post clears the whole form only
		/// if the job was marked complete; otherwise the job stays and only the quantity-level
		/// fields are reset.
		/// </summary>
		private bool bClearAll = true;
		private bool bDispQty;
		private bool bDispUOM;
		private bool bDispStk;
		private string sLastJob = string.Empty;
		private bool bQtyFromPrevOp;
		private bool bCreateJob;
		private bool bAllowUnconfirmed;
		private string sComplete = string.Empty;
		private bool bAllowComplete;
		private CheckBox cbComplete;
		private bool bAllowCompleteZero;
		/// <summary>
		/// Set for one post when a zero quantity is allowed to close the job. PerformActions then
		/// skips issue, labor, scrap and receipt, and runs a job close instead.
		/// </summary>
		private bool tmpCompleteZero;
		private bool bJobCompleted;
		/// <summary>
		/// Replaced at load by the CreateJobsUOM setting; only its first character is sent with a
		/// job creation.
		/// </summary>
		private string sCreateJobsUOM = "S";
		private myTextbox tbCost;
		private Button btnScrap;
		private Button btnMaterial;
		private gclsCFF CFF;
		private string sAutoSerial;
		private bool bLabels;
		private bool bInterOpLabels;
		private bool bDisplayJnl;
		/// <summary>
		/// Operation numbers listed in the IncQtyByScrap setting. At these operations the scrap
		/// quantity is added to the quantity sent in the job posting.
		/// </summary>
		private List<int> opsQtyAdj = new List<int>();
		private clsJobUtilities Job = new clsJobUtilities();
		private Button btnPallet;
		private Label lblPalletQty;
		private string sLastPalletJob = string.Empty;
		private string sBinOption = string.Empty;
		private string sBinDefault = string.Empty;
		/// <summary>
		/// Minimum job priority from MinPriority; 0 turns the priority check off.
		/// </summary>
		private int iPriorityCheck;
		private bool bCatchWeight;
		private decimal dWeight;
		private bool bSerialAsRef;
		private string sLotFlag;
		private string sLotCFF;
		private string sLotCFFInfo = string.Empty;
		private bool bJobAsSerial;
		private bool bAskQty;
		private gclsInfo.eOverage OverageFlag;
		private decimal OveragePct;
		private string sStockPlate = string.Empty;
		private bool bStockLP;
		private bool bStockLPInterop;
		private bool bStockLPAsk;
		private string sStockLPLabel = string.Empty;
		private string sStockContainer = string.Empty;
		private string sCartonPlate = string.Empty;
		private bool bCartonLP;
		private bool bCartonLPInterop;
		private bool bCartonLPAsk;
		private string sCartonLPLabel = string.Empty;
		private string sCartonContainer = string.Empty;
		private string sPalletPlate = string.Empty;
		private string sPalletPlateCF = string.Empty;
		private bool bPalletLP;
		private bool bPalletLPInterop;
		private bool bPalletLPAsk;
		private bool bPalletLPCreate;
		/// <summary>
		/// Set by LookupLP when a pallet plate typed by the operator is not found and
		/// PalletLPCreate allows it to be created. ValidateLP and CreatePalletLP read it.
		/// </summary>
		private bool bPalletLPDoesNotExist;
		private bool bPalletLPEmpty;
		private string sPalletLPLabel = string.Empty;
		private string sPalletContainer = string.Empty;
		private int iPalletQty;
		/// <summary>
		/// True unless LPProcessFlag is "After"; it decides whether carton and pallet plates are
		/// updated before the receipt is posted or after it succeeds.
		/// </summary>
		private bool bLPProcessBeforePost = true;
		private bool bMergeLPDetail;
		private myTextbox tbCartonLP;
		private myTextbox tbPalletLP;
		private myTextbox tbTrigger;
		private Button btnTrigger;
		private Button btnTest;
		private bool bTrigger;
		/// <summary>
		/// True while auto-post mode runs; a click on the trigger button while it is set cancels
		/// the mode.
		/// </summary>
		private bool bTriggerInProcess;
		/// <summary>
		/// Re-entrance guard for timer ticks. CheckEntries also uses it to ignore the enabled state
		/// of fields, because the form is disabled while auto mode runs.
		/// </summary>
		private bool bInTriggerEvent;
		private System.Windows.Forms.Timer timerTrigger;
		private string sTrigger = string.Empty;
		private TriggerType eTriggerType = TriggerType.Simple;
		private bool bAllowOverrun = true;
		/// <summary>
		/// Number of items on the current pallet. It is read from the Count in a plate detail
		/// response, rebuilt from an existing pallet for catch weight, and reset when the pallet
		/// label prints.
		/// </summary>
		private int iCnt;
		/// <summary>
		/// Quantity on the plate just updated, taken from the plate detail response; the carton
		/// label prints only when it is nonzero.
		/// </summary>
		private decimal dLPQuantity;
		private bool bInterop;
		private bool bLPInterop;
		private string sLPInteropCFF = string.Empty;
		/// <summary>
		/// Cache of the lower-cased interop custom field value, keyed by job number followed by
		/// operation, so each job and operation is queried only once.
		/// </summary>
		private Dictionary<string, string> dLPInterop = new Dictionary<string, string>();
		private bool bTestMode;
		/// <summary>
		/// Quantity already on the entered carton plate; CheckLPStdQty adds it to the receipt
		/// quantity.
		/// </summary>
		private decimal CurrentLPCartonQty;
		/// <summary>
		/// Quantity already on the entered pallet plate; it is used the same way for the pallet
		/// limit.
		/// </summary>
		private decimal CurrentLPPalletQty;

		/// <summary>
		/// Scale reads a weight from a scale, and the other kinds poll an outside trigger. Scale is
		/// chosen only when ScaleFlag is set.
		/// </summary>
		private enum TriggerType
		{
			Scale,
			Simple,
			Detailed
		}

		#region form setup

		/// <summary>
		/// Full reset, used when the form is cleared without a post.
		/// </summary>
		internal override void Clear()
		{
			Clear(true);
		}

		/// <summary>
		/// Resets the form after a post or cancel. ClearAll=false keeps the job and moves focus to
		/// the quantity, so the next receipt is for the same job; true also empties the job (or
		/// stock code and warehouse when creating jobs).
		/// </summary>
		internal override void Clear(bool ClearAll)
		{
			Post.Clear();
			base.Clear(ClearAll);
			// Emptying the remembered job makes the next job entry run its lookup, because
			// tbJob_Event returns early when the text matches sLastJob.
			sLastJob = string.Empty;
			Job.LastJob = string.Empty;
			if (bDispStk && ClearAll)
			{
				be.Clear();
			}
			if ((tbQuantity != null))
			{
				tbQuantity.Clear();
				// Refreshes the "to make / manufactured" text beside the quantity after the field
				// is emptied.
				DisplayInfo();
				// With the DefaultQty setting at One, each new entry starts at quantity 1.
				if (cChain.CommonParameters.DefaultQty == gclsInfo.eDefaultQty.One)
				{
					tbQuantity.Text = "1";
				}
				// When only the quantity is cleared and the stock code is shown, the chain can
				// refill the quantity automatically.
				if (bDispStk && !ClearAll)
				{
					cChain.CheckAutoQuantity();
				}
			}
			ClearTB(tbCost);
			if ((cbComplete != null))
			{
				// The checkbox starts ticked when the Complete setting contains "Yes".
				cbComplete.Checked = sComplete.Contains("Yes");
			}
			if ((CFF != null))
				CFF.Clear();
			ClearTB(tbLabelCode);
			if ((tbLabelQty != null))
			{
				tbLabelQty.Clear();
				tbLabelQty.Text = "1";
			}
			if (bCartonLPAsk)
			{
				tbCartonLP.Clear();
			}
			if (bPalletLPAsk)
			{
				tbPalletLP.Clear();
			}
			// Enables or disables the bin again for the operation still in the field.
			tbOperation_CheckBin();
			if (ClearAll)
			{
				// In create-job mode the stock code and warehouse are the first entries, so they
				// are cleared and the stock code gets focus.
				if (bCreateJob)
				{
					be.Clear();
					cChain.ToFocus = be;
					bd.Clear();
				}
				else
				{
					tbJob.Clear();
					cChain.ToFocus = tbJob;
				}
				if ((tbQuantity != null))
				{
					tbQuantity.Extra = string.Empty;
				}
			}
			else if ((tbQuantity != null))
			{
				cChain.ToFocus = tbQuantity;
			}
			cChain.ForceFocus();
		}

		#endregion

		#region user entries

		/// <summary>
		/// Validates entries in screen order and copies them into Post, returning false at the
		/// first failure with focus or a message on that field. Pass CheckQuantity=false to skip
		/// the quantity, as the trigger button does before a quantity exists.
		/// </summary>
		private bool CheckEntries(bool CheckQuantity)
		{
			Post.Clear();
			Post.RealTimeGL = RealTime;
			Post.Basis = Job.Basis;
			// Auto mode disables the form, so checks must not reject fields for being disabled.
			gmdlChecks.IgnoreEnabledState = bInTriggerEvent;
			if (!gmdlChecks.CheckJob(tbJob))
				return false;

			// tmpCompleteZero lets CheckQty accept zero only when CompleteZero is set and the
			// complete box, if shown, is ticked. A nonzero quantity clears the flag again.
			// Example: CompleteZero on, box ticked, quantity 0 gives true, and PerformActions
			// closes the job.
			tmpCompleteZero = false;
			if (CheckQuantity)
			{
				tmpCompleteZero = bAllowCompleteZero;
				if (tmpCompleteZero && (cbComplete != null) && !cbComplete.Checked)
					tmpCompleteZero = false;
				if (!gmdlChecks.CheckQty(tbQuantity, tmpCompleteZero))
					return false;
				if ((decimal)Post.Quantity != 0)
					tmpCompleteZero = false;
			}

			if (bCreateJob)
			{
				if (!gmdlChecks.CheckStk((TextBox)be))
					return false;
				if (!gmdlChecks.CheckWH(bd))
					return false;
			}

			// bInterop becomes true only when an operation other than the job's last is entered.
			bInterop = false;
			if (tbOperation != null)
			{
				if (!gmdlChecks.CheckOperation(tbOperation))
					return false;
				// Checks the operation against the job using the quantity CheckQty placed in Post;
				// a failure leaves focus on the operation.
				if (!Job.CheckJobOperation(tbJob.Text, Convert.ToInt32(tbOperation.Text), Post.Quantity))
				{
					tbOperation.Focus();
					return false;
				}
				if ((Job.Operation > 0) && (Job.Operation != Job.TotalOps))
					bInterop = true;
			}
			// A created job is always received at operation 1. With the operation setting "last",
			// the job's final operation is used without asking.
			if (bCreateJob)
			{
				Post.Operation = "1";
				Job.Operation = 1;
				Job.StockCode = Post.StockCode;
			}
			else if (Job.OperationUseLast)
			{
				Post.Operation = Job.TotalOps.ToString();
				Job.Operation = Job.TotalOps;
			}

			if (!gmdlChecks.CheckBin(tbBin))
				return false;
			// A BinOption starting with "D" replaces the bin with the BinDefault setting.
			if (sBinOption.StartsWith("D"))
				Post.Bin = sBinDefault;

			// A lot is entered only for a nonzero quantity. Otherwise LotFlag decides: "Job" uses
			// the job number, "CFF" uses the value read from the job custom field, and "Ask"
			// leaves the lot unset.
			if ((tbLot != null) && ((decimal)Post.Quantity != 0))
			{
				if (!gmdlChecks.CheckLot(tbLot, tbLot.Enabled))
					return false;
			}
			else
			{
				switch (sLotFlag)
				{
					case "Job":
						Post.Lot = Post.Job;
						break;
					case "CFF":
						Post.Lot = sLotCFFInfo;
						break;
				}
			}

			if (!gmdlChecks.CheckRef(bf))
				return false;
			if (!gmdlChecks.CheckNote(tbNote))
				return false;
			// A destination warehouse is checked only outside create-job mode; there it drives the
			// transfer after posting.
			if (!bCreateJob && (bd != null) && bd.NotEmpty)
			{
				if (!gmdlChecks.CheckDestinationWH(bd))
				{
					return false;
				}
			}

			// A typed serial is used when the field exists. Without the field, the serial comes
			// from the AutoSerial setting and/or the job number; frm_Load creates the field only
			// when neither is configured.
			if (tbSerial != null)
			{
				if (tbSerial.NotEmpty)
				{
					Post.AddSerial(tbSerial.Text, Post.Quantity);
					if (bSerialAsRef)
						Post.Reference = tbSerial.Text;
				}
			}
			else
			{
				if (sAutoSerial.Length > 0)
				{
					Post.AutoSerial = true;
					Post.AddSerial(sAutoSerial, Post.Quantity);
				}

				if (bJobAsSerial)
				{
					string JobAsSerial = gmdlChecks.DisplaySerial(Post.Job);
					Post.AddSerial(JobAsSerial, Post.Quantity);
				}
			}

			// Validates the receipt cost field, which exists only for the manual cost basis "M".
			if (!Job.CheckCost(tbCost))
			{
				Window.mBoxError(Job.Error, "Validation Error");
				tbCost.Focus();
				return false;
			}

			Post.CFFClass = CFF;
			// Refreshes the shared stock lookup only when it holds a different stock code, so UOM
			// conversion and plate limits use this job's item.
			if ((GlobalInfo.StockLookup.StockCode != Job.StockCode))
				GlobalInfo.StockLookup.Lookup(Job.StockCode);
			// Converts the quantity from the displayed UOM to the job's UOM when they differ, for
			// example from an alternate unit chosen by the UOM setting.
			if (sUOM != Job.UOM)
				Post.Quantity = GlobalInfo.StockLookup.ConvertUOM(tbQuantity.Quantity, sUOM, Job.UOM);
			if (bLabels)
			{
				Post.Labels = bLabels;
				if ((tbLabelCode != null))
				{
					Post.LabelCode = tbLabelCode.Text;
				}
				if ((tbLabelQty != null))
				{
					// The label quantity must be a whole number.
					int labelCount;
					if (!gmdlChecks.CheckInteger(tbLabelQty, true, out labelCount))
					{
						return false;
					}
					Post.LabelCount = labelCount;
				}
			}
			// A Complete setting containing "Confirm" asks the operator before a ticked box
			// completes the job; No cancels the post.
			if ((cbComplete != null) && cbComplete.Checked && sComplete.Contains("Confirm"))
			{
				if (MessageBoxF.Show("Confirm completion of job", "Job Complete?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
				{
					return false;
				}
			}

			if (!CheckLPFields())
				return false;

			// Plate quantities and the carton plate are reset so values from an earlier post
			// cannot feed the standard quantity checks.
			CurrentLPCartonQty = 0;
			CurrentLPPalletQty = 0;
			sCartonPlate = string.Empty;

			if (!ValidateLP(tbCartonLP, "Carton"))
			{
				tbCartonLP.Focus();
				return false;
			}
			if (((tbCartonLP != null)))
			{
				// After a successful lookup, the first detail line gives the quantity already on
				// the carton plate, and Post.Plate holds the plate code.
				if (tbCartonLP.NotEmpty && (LP.AskQuery != null) && LP.AskQuery.LineDetails.Count > 0)
				{
					CurrentLPCartonQty = LP.AskQuery.LineDetails[0].Quantity;
					sCartonPlate = Post.Plate;
				}
				// A negative receipt takes stock back out of a plate, so it needs a carton plate
				// holding at least the reversed amount. Example: plate holds 5 and the receipt is
				// -8; since 5 < 8, the post is refused.
				if ((decimal)Post.Quantity < 0)
				{
					if (tbCartonLP.Empty)
					{
						Window.mBoxError("License plate required for negative job receipts");
						tbCartonLP.Focus();
						return false;
					}
					if (LP.AskQuery != null)
					{
					    if (LP.AskQuery.LineDetails.Count > 0 && (AskQuery2.LineDetails[0].Quantity) < -(decimal)Post.Quantity)
					    {
					        Window.mBoxError("License plate quantity of " + AskQuery2.LineDetails[0].Quantity.ToString() + " is less then negative receipt quantity");
					        tbCartonLP.Focus();
					        return false;
					    }
					}
				}
			}
			if (!ValidateLP(tbPalletLP, "Pallet"))
			{
				tbPalletLP.Focus();
				return false;
			}
			// Same capture for the pallet plate: the quantity already on it and its plate code.
			if ((tbPalletLP != null))
			{
				if (tbPalletLP.NotEmpty && (LP.AskQuery.LineDetails.Count > 0))
				{
					CurrentLPPalletQty = LP.AskQuery.LineDetails[0].Quantity;
					sPalletPlate = Post.Plate;
				}
			}

			// Three checks against the standard plate quantity: the receipt alone, the receipt
			// plus the carton's contents, and the receipt plus the pallet's. Example: standard
			// 100, receipt 60, carton holds 50; 110 exceeds 100.
			if (bPalletLP || bCartonLP || bStockLP)
			{
				if ((GlobalInfo.StockLookup.LPStdQty > 0))
				{
					if (!CheckLPStdQty(0, "Quantity over standard license plate quantity"))
					{
						return false;
					}
					if (!CheckLPStdQty(CurrentLPCartonQty, "Quantity added to carton will exceed standard license plate quantity"))
					{
						return false;
					}
					if (!CheckLPStdQty(CurrentLPPalletQty, "Quantity added to pallet will exceed standard license plate quantity"))
					{
						return false;
					}
				}
			}

			// Scrap comes from the entry fields plus list lines of the form "S: code/qty".
			// Substring(3) drops the "S: " prefix and the split gives code then quantity.
			if (Job.Scrap)
			{
				if ((tbScrapCode.Text.Length > 0))
				{
					if (!Job.CheckScrap(tbScrapCode.Text, tbScrapQty.Quantity))
						return false;
					Post.AddScrap(tbScrapQty.Quantity, tbScrapCode.Text);
				}
				if ((lbList != null) && (lbList.Items.Count > 0))
				{
					string[] split = null;
					foreach (string item in lbList.Items)
					{
						if (item.StartsWith("S:"))
						{
							split = item.Substring(3).Split('/');
							Post.AddScrap(Convert.ToDecimal(split[1]), split[0]);
						}
					}
				}
			}

			// Material list lines are "M: code[/bin][/qty]". The quantity sits at index 2 when a
			// bin is configured, else at index 1. Example: "M: A1/B2/4" with bin and quantity on
			// gives bin B2 and quantity 4; the quantity defaults to "1".
			if (Job.Material)
			{
				if ((tbMaterialCode.Text.Length > 0))
				{
					if (!Job.CheckMaterial(tbMaterialCode.Text, tbMaterialQty))
						return false;
					Post.AddMaterial(tbMaterialCode.Text, tbMaterialBin, tbMaterialQty);
				}
				if ((lbList != null) && (lbList.Items.Count > 0))
				{
					string[] split = null;
					string stk = string.Empty;
					string bin = string.Empty;
					string qty = "1";
					int i = 1;
					if (Job.MaterialBin)
						i = 2;
					foreach (string item in lbList.Items)
					{
						if (item.StartsWith("M:"))
						{
							split = item.Substring(3).Split('/');
							stk = split[0];
							if (split.Length > 1)
							{
								if (Job.MaterialBin)
									bin = split[1];
								if (Job.MaterialQty)
									qty = split[i];
							}
							Post.AddMaterial(stk, bin, Convert.ToDecimal(qty));
						}
					}
				}
			}
			// With QtyFromPrevOp, the receipt quantity is not typed. Operation 1 takes the job's
			// quantity to make; later operations take the previous operation's completed minus
			// scrapped, for example 50 - 3 = 47. Zero or less is refused.
			if (bQtyFromPrevOp)
			{
				if ((Job.Operation == 1))
					Post.Quantity = Job.QtyToMake;
				else
					Post.Quantity = (AskQuery.LaborAlloc[Job.PreviousOp].QtyCompleted - AskQuery.LaborAlloc[Job.PreviousOp].QtyScrapped);
				if (Post.Quantity <= 0)
				{
					Window.mBoxError("Quantity from previous operation <= 0 (" + Post.Quantity + ")");
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns true when Post.Quantity plus AdditionalQuantity stays within the item's standard
		/// plate quantity. Above it, the operator may confirm if LP allows exceeding, otherwise the
		/// check fails.
		/// </summary>
		private bool CheckLPStdQty(decimal AdditionalQuantity, string Message)
		{
			if ((Post.Quantity + AdditionalQuantity) > GlobalInfo.StockLookup.LPStdQty)
			{
				if (LP.AllowedToExceedLPStdQty)
				{
					if (MessageBoxF.Show(Message, "Please confirm", MessageBoxButtons.OKCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
						return false;
				}
				else
				{
					Window.mBoxError(Message, "LP Standard Quantity Error");
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Checks one plate field. A missing or empty field passes. Otherwise the plate is looked
		/// up and must sit in the job's warehouse and, if a bin is set, the same bin. Name
		/// ("Carton" or "Pallet") prefixes the messages.
		/// </summary>
		private bool ValidateLP(myControls.myTextbox LPToCheck, string Name)
		{
			if ((LPToCheck == null))
				return true;
			if (!gmdlChecks.CheckLP((TextBox)LPToCheck, true, false, false))
				return false;
			if (LPToCheck.Empty)
				return true;
			// With PalletLPEmpty, a pallet plate is looked up without checking its stock.
			LP.CheckStock = !(Name == "Pallet" && bPalletLPEmpty == true);
			if (!LookupLP(LPToCheck.Text))
				return false;
			// A pallet plate that is still to be created has no warehouse or bin to compare.
			if ((bPalletLPCreate) && (bPalletLPDoesNotExist))
				return true;
			if ((Job.Warehouse != AskQuery2.Warehouse))
			{
				Window.mBoxError((Name + " LP warehouse does not match"), "Validation Error");
				return false;
			}
			if ((!string.IsNullOrEmpty(Post.Bin)) && (Post.Bin != AskQuery2.Bin))
			{
				Window.mBoxError((Name + " LP bin does not match"), "Validation Error");
				return false;
			}
			return true;
		}

		#endregion

		#region processing

		/// <summary>
		/// Posts one receipt after CheckEntries has filled Post. Steps run in order: script verify,
		/// overrun and overage checks, job create or adjust, material issue, labor, scrap, optional
		/// plates, then receipt or close, warehouse transfer, labels and AfterPost. It returns
		/// false at the first failure.
		/// </summary>
		private bool PerformActions()
		{
			Post.StockCode = Job.StockCode;
			if (!PostVerify())
				return false;
			// A script can end the post early; this counts as success and keeps the job for the
			// next entry.
			if (ScriptResponse == Post.ScriptActionResponse.EndPost)
			{
				Clear(false);
				return true;
			}
			// Only job creation needs the stock code at this stage; it is set again from the stock
			// field before the receipt is posted.
			if (!bCreateJob)
				Post.StockCode = string.Empty;
			if ((GlobalInfo.StockLookup.StockCode != Job.StockCode))
				GlobalInfo.StockLookup.Lookup(Job.StockCode);
			Post.UOM = sUOM;
			// For catch weight, the entered value is a weight: each receipt becomes one unit, and
			// the weight goes to the label as Extra1. Example: 12.5 entered gives Quantity 1 and
			// Extra1 "12.5".
			if (bCatchWeight)
			{
				dWeight = Post.Quantity;
				Post.Quantity = 1;
				if (bLabels)
				{
					Post.AddExtra("Extra1", dWeight.ToString());
					if (bTrigger)
						Post.AddExtra("Extra2", tbTrigger.Text);
					if (bTestMode)
						Post.AddExtra("Extra3", "Test");
				}
			}
			// With AllowOverrun off, an existing job cannot receive more than its remaining
			// quantity.
			if (!bAllowOverrun && !bCreateJob && (decimal)Post.Quantity > Job.QtyRemaining)
			{
				Window.FlashError(this);
				Window.mBoxError("Quantity over remaining (" + Job.QtyRemaining + ")", "Validation Error");
				cChain.ForceFocus(tbQuantity);
				return false;
			}

			// The overage check uses the quantity already manufactured plus this receipt against
			// the quantity to make.
			if (!gmdlChecks.CheckOverage(OverageFlag, OveragePct, Job.QtyToMake, Job.QtyManufactured + Post.Quantity))
			{
				cChain.ForceFocus(tbQuantity);
				return false;
			}

			// A new job is created with action "A", its number is read from the returned XML, and
			// the job is looked up before anything is issued against it. Scrap is added to the
			// quantity when operation 1 is listed in IncQtyByScrap.
			if (bCreateJob)
			{
				Post.Action = "A";
				if ((opsQtyAdj.Contains(1)) && (Post.ScrapQty > 0))
					Post.Quantity = Post.Quantity + Post.ScrapQty;
				if (!string.IsNullOrEmpty(sCreateJobsUOM))
				{
					Post.JobCreationUOM = sCreateJobsUOM.Substring(0, 1);
				}
				Post.PerformJobCreate();
				if (Window.mBoxPostError())
					return false;
				Post.Job = Post.GetXMLTagString("Job");
				if (!Job.LookupJob(Post.Job))
				{
					Window.mBoxError("Error querying created job!");
					return false;
				}
			}
			else
			{
				// At an operation listed in IncQtyByScrap, a job posting with action "C" is sent,
				// carrying the receipt plus scrap quantity.
				if ((opsQtyAdj.Contains(Job.Operation)) && (Post.ScrapQty > 0))
				{
					Post.Action = "C";
					Post.Quantity = Post.Quantity + Post.ScrapQty;
					Post.PerformJobCreate();
					if (Window.mBoxPostError())
						return false;
				}
			}

			// A zero-quantity close skips issue, labor, scrap and plates.
			if (tmpCompleteZero == false)
			{
				if (!PerformAutoIssue())
				{
					GlobalInfo.gblMessage.HideMessage();
					return false;
				}

				if (!Job.PerformAutoLabor())
					return false;

				if (!Job.PerformScrap())
					return false;

				// Clears any plate left from validation so plate processing starts from the values
				// stored in the form's fields.
				Post.Plate = string.Empty;

				if (bLPProcessBeforePost)
				{
					CheckLPCartonLabel();
					CheckLPPalletLabel();
				}

				// At an intermediate operation, only the inter-operation label is printed; no
				// receipt is posted.
				if (bInterop)
					return CheckInterOpLabel();
			}

			// Test mode runs checks and plate labels but posts no receipt or close.
			if (!bTestMode)
			{
				cChain.LastVisible = true;
				if ((be != null))
					Post.StockCode = be.Text;
				// Without the checkbox, the fifth character of the Complete setting is sent.
				// Example: "SendYes" gives "Y" and "SendNo" gives "N"; shorter values send "N".
				string complete = "N";
				if ((cbComplete != null))
				{
					complete = "N";
					if (cbComplete.Checked)
						complete = "Y";
				}
				else if (sComplete.Length > 4)
					complete = sComplete.Substring(4, 1);
				bJobCompleted = (complete == "Y");
				// A zero-quantity close is refused for a job already complete; otherwise the job
				// is closed.
				if (tmpCompleteZero)
				{
					if (Job.Status2 == "Complete")
					{
						Window.FlashError(this);
						Window.mBoxError("Job already closed");
						return false;
					}
					GlobalInfo.gblMessage.ShowMessage("Closing job");
					Post.PerformJobClose();
				}
				else
				{
					Post.AddExtraXMLIn("JobComplete", complete);
					GlobalInfo.gblMessage.ShowMessage("Posting job receipt");
					Post.PerformJobReceipt();
					// On a WIP cost basis, error 300082 means the WIP cost is zero. If ZeroCostOK
					// is set, the receipt is posted again at manual basis with zero cost; if not,
					// it is refused.
					if ((Job.Basis == "W") && (Post.ErrorsOrWarning) && (Post.ErrorExists(300082)))
					{
						// WIP cost is zero
						if (Job.ZeroCostOK)
						{
							Post.Basis = "M";
							Post.Cost = 0;
							Post.PerformJobReceipt();
						}
						else
						{
							Window.FlashError(this);
							Window.mBoxError("WIP cost is zero - Receipt not allowed", "Posting Error");
							return false;
						}
					}
				}
			}

			// Any error or warning from the posting stops here, with focus back on the first
			// entry.
			if (Post.ErrorsOrWarning)
			{
				Window.FlashError(this);
				Window.mBoxPostError();
				if ((bCreateJob))
					be.Focus();
				else
					tbJob.Focus();
				return false;
			}

			GlobalInfo.gblMessage.HideMessage();
			if (bDisplayJnl)
				Window.mBox("Journal Number : " + Post.LastJournal);

			// Moves the received stock to the destination warehouse after the receipt is posted.
			CheckWhseTransfer();

			// Keeps the local manufactured count current, so DisplayInfo and the carton label
			// multiple include this receipt.
			if (!bTestMode)
				Job.QtyManufactured += Post.Quantity;

			DisplayInfo();
			CheckCartonLabel();

			// With LPProcessFlag "After", plates are updated only once the receipt has posted.
			if (bLPProcessBeforePost == false)
			{
				CheckLPCartonLabel();
				CheckLPPalletLabel();
			}
			AfterPost();

			Window.FlashGood(this);
			return true;
		}

		/// <summary>
		/// Entry point for the post button: validate, post inside a trace ID with the registration
		/// check off, then clear. A failure leaves the form filled and focuses the job.
		/// </summary>
		public override bool PerformPost()
		{
			if (!CheckEntries(true))
				return false;

			GlobalInfo.SYSPRO.DisableRegistrationCheck();
			GlobalInfo.SYSPRO.SetTraceID();
			bool Result = PerformActions();
			GlobalInfo.SYSPRO.ClearTraceID();
			GlobalInfo.SYSPRO.EnableRegistrationCheck();
			GlobalInfo.gblMessage.HideMessage();
			if (!Result)
			{
				cChain.ForceFocus(tbJob);
				return false;
			}
			// With Clear set to no, the job stays for further receipts unless it was just
			// completed.
			Clear(((!bClearAll) ? bJobCompleted : true));
			return true;
		}

		/// <summary>
		/// Returns false when Post has no material collection. Manually entered materials go
		/// through allocation and issue; otherwise the job builds an auto-issue list. No material
		/// or not required count as success, and an error fails the post.
		/// </summary>
		private bool PerformAutoIssue()
		{
			if ((Post.Material == null))
				return false;
			if ((Post.Material.Count > 0))
				return PerformManualKitIssue();
			int i = 0;
			while ((Job == null))
			{
				Thread.Sleep(100);
				i += 1;
				if (i >= 10)
					break;
			}
			if ((Job == null))
				return false;

			switch (Job.PerformAutoIssueBuild(Job.Scrap, AskQuery.QtyToMakeFactor))
			{
				case clsJobUtilities.AutoIssueResponse.eError:
					return false;
				case clsJobUtilities.AutoIssueResponse.eOk:
					break;
				case clsJobUtilities.AutoIssueResponse.eNoMaterial:
					return true;
				case clsJobUtilities.AutoIssueResponse.eNotRequired:
					return true;
			}

			return PerformAutoKitIssue();
		}

		/// <summary>
		/// Issues the auto-built kit. When AutoIssueCheck is set, each Item in the job XML is read.
		/// Lot- or serial-tracked items are dropped under the "Skip" flag, or the lots form
		/// collects bins, lots and serials, which are added as child elements. The edited XML is
		/// then posted as one issue.
		/// </summary>
		private bool PerformAutoKitIssue()
		{
			GlobalInfo.gblMessage.ShowMessage("Issuing material");
			XmlNodeList list = null;
			clsLSInfo MyLS = new clsLSInfo();
			string sKey = string.Empty;
			decimal dQty = 0;
			string sIssueQty = string.Empty;
			string sIssueUOM = string.Empty;
			string sIssueWhse = string.Empty;
			List<XmlNode> NodesToRemove = new List<XmlNode>();

			if (Job.AutoIssueCheck)
			{
				list = Job.XMLDoc.GetElementsByTagName("Item");
				foreach (XmlNode node in list)
				{
					foreach (XmlNode subnode in node.ChildNodes)
					{
						switch (subnode.Name)
						{
							case "StockCode":
								sKey = subnode.InnerText;
								break;
							case "QtyIssued":
								sIssueQty = subnode.InnerText;
								dQty = Convert.ToDecimal(sIssueQty);
								break;
							case "QuantityToIssueUom":
								sIssueUOM = subnode.InnerText;
								break;
							case "Warehouse":
								sIssueWhse = subnode.InnerText;
								break;
						}
					}
					// Reads the component's lot, serial and bin details for the current item into
					// MyLS.
					MyLS.AddItem(Job.StockCode, sKey, dQty, sIssueUOM, string.Empty, sIssueWhse);

					if (Job.AutoIssueLotsSerialsFlag == "Skip")
					{
						if ((MyLS.ComponentInfo.Lots == gclsStockCodes.eLots.Traceable) || (MyLS.ComponentInfo.Serials != gclsStockCodes.eSerials.None))
						{
							// Nodes are removed only after the loop, because GetElementsByTagName
							// returns a live list that would shift if children were removed during
							// enumeration.
							NodesToRemove.Add(node);
							MyLS = new clsLSInfo();
							continue;
						}
					}

					// The lots form opens when bins must be asked for or the component is
					// lot-traceable or serialised.
					if (Job.AutoIssueAskBin || (MyLS.ComponentInfo.Lots == gclsStockCodes.eLots.Traceable || MyLS.ComponentInfo.Serials != gclsStockCodes.eSerials.None))
					{
						MyProject.Forms.frmLots.LSInfo = MyLS;
						MyProject.Forms.frmLots.ParentQty = 1;
						MyProject.Forms.frmLots.Initialize();
						// The receipt form is hidden while the lots dialog is open. Cancel aborts
						// the whole issue, so PerformActions stops before the receipt.
						Hide();
						bool abort = MyProject.Forms.frmLots.ShowDialog() == DialogResult.Cancel;
						Show();
						Application.DoEvents();
						if (abort)
						{
							return false;
						}

						if (MyLS.LotInfo != null)
						{
							XmlNode lxn = null;
							foreach (LotSerialDetail lsLot in MyLS.LotInfo.LotList)
							{
								lxn = Job.XMLDoc.CreateElement("Lot");
								lxn.InnerText = lsLot.LSInfo;
								node.AppendChild(lxn);
							}
						}

						if ((MyLS.SerialInfo != null))
						{
							XmlNode lxn = null;
							XmlNode lxn2 = null;
							foreach (LotSerialDetail lsSerial in MyLS.SerialInfo.SerialList)
							{
								lxn = Job.XMLDoc.CreateElement("Serials");
								node.AppendChild(lxn);
								lxn2 = Job.XMLDoc.CreateElement("SerialNumber");
								lxn2.InnerText = lsSerial.LSInfo;
								lxn.AppendChild(lxn2);
								lxn2 = Job.XMLDoc.CreateElement("SerialQuantity");
								lxn2.InnerText = lsSerial.Quantity.ToString();
								lxn.AppendChild(lxn2);
							}
						}

						if ((MyLS.BinInfo != null))
						{
							XmlNode lxn = null;
							XmlNode lxn2 = null;
							foreach (LotSerialDetail lsSerial in MyLS.BinInfo.BinList)
							{
								lxn = Job.XMLDoc.CreateElement("Bins");
								node.AppendChild(lxn);
								lxn2 = Job.XMLDoc.CreateElement("BinLocation");
								lxn2.InnerText = lsSerial.LSInfo;
								lxn.AppendChild(lxn2);
								lxn2 = Job.XMLDoc.CreateElement("BinQuantity");
								lxn2.InnerText = lsSerial.Quantity.ToString();
								lxn.AppendChild(lxn2);
							}
						}
					}

					// A fresh MyLS for each item keeps details from one component out of the next.
					MyLS = new clsLSInfo();
				}

				// If every item was skipped, nothing is left to issue, and the issue counts as
				// successful.
				if (NodesToRemove.Count == list.Count)
				{
					// if only Skip's then nothing to issue
					return true;
				}

				while ((NodesToRemove.Count > 0))
				{
					XmlNode NodeToRemove = NodesToRemove[0];
					NodesToRemove.RemoveAt(0);

					NodeToRemove.ParentNode.RemoveChild(NodeToRemove);
				}
			}
			IssueXML = Job.XMLDoc.OuterXml;
			list = null;
			Job.XMLDoc = null;
			// Warnings are ignored when creating a job, when completed allocations may be issued,
			// or when issuing is not capped at the outstanding quantity.
			Post.ForceIgnoreWarnings = (bCreateJob || Job.IssueCompletedAllocations || !Job.IssueToMaxOutstanding);
			Post.PerformJobIssue(IssueXML);
			Post.ForceIgnoreWarnings = false;
			return !Window.mBoxPostError();
		}

		/// <summary>
		/// Issues the materials added on screen: an allocation posting first, then the issue itself
		/// with warnings ignored.
		/// </summary>
		private bool PerformManualKitIssue()
		{
			GlobalInfo.gblMessage.ShowMessage("Issuing material");
			Post.PerformJobAllocation();
			if (Window.mBoxPostError(false))
				return false;
			Post.ForceIgnoreWarnings = true;
			Post.PerformJobIssue();
			return !Window.mBoxPostError();
		}

		#endregion

		#region events

		/// <summary>
		/// Names the program and hooks the load handler that builds the screen.
		/// </summary>
		public clsFrmJobReceipts() : base(gclsInfo.eProgram.eJobReceipts)
		{
			Load += new EventHandler(frm_Load);
			Start("JobReceipts", "Job Receipts");
		}

		/// <summary>
		/// Reads every program setting into the form and the job helper, then creates the entry
		/// fields the settings call for, wires chain events and activates the first entry.
		/// </summary>
		private void frm_Load(object sender, EventArgs e)
		{
			if (!StartLoad())
				return;
			RealTime = GlobalInfo.Info.IsYes("RealTimeWip");
			RealTime = true;

			Job.AutoIssue = GlobalInfo.Info.IsNotNo("AutoIssue", string.Empty, EProgram);
			Job.AutoIssueBin = GlobalInfo.Info.FindInfoString("AutoIssueBin", string.Empty, EProgram);
			Job.IssueCompletedAllocations = GlobalInfo.Info.IsYes("AutoIssueComplete", "", EProgram);
			Job.IssueToMaxOutstanding = GlobalInfo.Info.IsNotNo("AutoIssueMax", "", EProgram);
			Job.AutoIssueWhseBin = GlobalInfo.Info.IsYes("IssueUseWhseBin", string.Empty, EProgram);
			Job.NoMaterialOK = !GlobalInfo.Info.IsYes("IssueNoMaterialAbort", string.Empty, EProgram);
			// The bin is asked for only when no fixed issue bin is set and the warehouse bin is
			// not used, and then only when AutoDepleteKits is off.
			if (string.IsNullOrEmpty(Job.AutoIssueBin) && !Job.AutoIssueWhseBin)
				Job.AutoIssueAskBin = !GlobalInfo.Info.IsYes("AutoDepleteKits", "", gclsInfo.eProgram.eUniversal);
			// The "Check" setting of the running program controls lot and serial handling on
			// auto-issue. Empty means "No", and any other value, or asking for bins, turns on the
			// per-item checks.
			Job.AutoIssueLotsSerialsFlag = GlobalInfo.Info.FindInfoString("Check", string.Empty, GlobalInfo.gblProgram);
			if (string.IsNullOrEmpty(Job.AutoIssueLotsSerialsFlag))
				Job.AutoIssueLotsSerialsFlag = "No";
			Job.AutoIssueCheck = (Job.AutoIssueLotsSerialsFlag != "No") || Job.AutoIssueAskBin;
			Job.AutoLabor = GlobalInfo.Info.IsYes("AutoLabor", string.Empty, EProgram);
			Job.Employee = GlobalInfo.Info.FindInfoString("LaborEmployee", "", EProgram);
			Job.Complete = GlobalInfo.Info.IsYes("LaborComplete", string.Empty, EProgram);
			Job.UseWCRates = GlobalInfo.Info.IsYes("UseWCRates", string.Empty, EProgram);
			bQtyFromPrevOp = GlobalInfo.Info.IsYes("QtyFromPrevOp", string.Empty, EProgram);

			bWhseTransfer = GlobalInfo.Info.IsYes("WhseTransfer", string.Empty, EProgram);

			// Operation setting: "yes" asks for it, "last" uses the job's last operation, and
			// anything else needs no operation.
			switch (GlobalInfo.Info.FindInfoString("Operation", string.Empty, EProgram).ToLower())
			{
				case "yes":
					Job.eOperation = clsJobUtilities.OperationFlag.Ask;
					break;
				case "last":
					Job.eOperation = clsJobUtilities.OperationFlag.UseLast;
					break;
				default:
					Job.eOperation = clsJobUtilities.OperationFlag.NotRequired;
					break;
			}

			bQtyFromPrevOp = GlobalInfo.Info.IsYes("QtyFromPrevOp", string.Empty, EProgram);
			Job.Scrap = GlobalInfo.Info.IsYes("Scrap", string.Empty, EProgram);
			// IncQtyByScrap is a comma list of operation numbers, for example "1,3" gives [1, 3].
			// The first entry that does not parse stops the loop, and the empty catch drops it and
			// any later entries without a message.
			string str = GlobalInfo.Info.FindInfoString("IncQtyByScrap", string.Empty, EProgram);
			try
			{
				if ((str.Length > 0))
				{
					string[] split = null;
					split = str.Split(',');
					foreach (string s in split)
					{
						str = s;
						opsQtyAdj.Add(Convert.ToInt32(str));
					}
				}
			}
			catch
			{
			}
			Job.Material = GlobalInfo.Info.IsYes("RawMtrlCode", string.Empty, EProgram);
			Job.MaterialWhse = GlobalInfo.Info.IsYes("RawMtrlWhse", string.Empty, EProgram);
			Job.MaterialBin = GlobalInfo.Info.IsYes("RawMtrlBin", string.Empty, EProgram);
			Job.MaterialQty = GlobalInfo.Info.IsYes("RawMtrlQty", string.Empty, EProgram);
			bClearAll = GlobalInfo.Info.IsNotNo("Clear", string.Empty, EProgram);
			bDispQty = GlobalInfo.Info.IsYes("DisplayQtys", string.Empty, EProgram);
			bDispUOM = GlobalInfo.Info.IsYes("UOMDisplay", string.Empty, EProgram);
			bDispStk = GlobalInfo.Info.IsYes("DisplayStock", string.Empty, EProgram);
			bDisplayJnl = GlobalInfo.Info.IsYes("DisplayJnl", string.Empty, EProgram);

			bSerialAsRef = GlobalInfo.Info.IsYes("SerialAsRef", string.Empty, EProgram);
			sAutoSerial = GlobalInfo.Info.FindInfoString("AutoSerial", string.Empty, EProgram);
			sLotFlag = GlobalInfo.Info.FindInfoString("LotFlag", string.Empty, EProgram);
			// Any LotFlag other than "Job" or "CFF" is treated as "Ask".
			if (sLotFlag != "Job" && sLotFlag != "CFF")
				sLotFlag = "Ask";
			sLotCFF = GlobalInfo.Info.FindInfoString("LotCFF", string.Empty, EProgram);
			Job.AddCFFKey(sLotCFF);
			bJobAsSerial = GlobalInfo.Info.IsYes("JobAsSerial", string.Empty, EProgram);
			bAskQty = GlobalInfo.Info.IsNotNo("AskQty", string.Empty, EProgram);

			sBinOption = GlobalInfo.Info.FindInfoString("BinOption", string.Empty, EProgram);
			sBinDefault = GlobalInfo.Info.FindInfoString("BinDefault", string.Empty, EProgram);

			bStockLP = GlobalInfo.Info.IsYes("StockLP", string.Empty, EProgram);
			bStockLPInterop = GlobalInfo.Info.IsYes("StockLPInterop", string.Empty, EProgram);
			bStockLPAsk = GlobalInfo.Info.IsYes("StockLPAsk", string.Empty, EProgram);
			sStockLPLabel = GlobalInfo.Info.FindInfoString("StockLPLabel", string.Empty, EProgram);
			// Container codes fall back from the program setting to the general setting to a
			// built-in default such as "STOCK".
			sStockContainer = GlobalInfo.Info.FindIfExists("StockContainer", string.Empty, gclsInfo.eProgram.eUnknown, "STOCK");
			sStockContainer = GlobalInfo.Info.FindIfExists("StockLPContainer", string.Empty, EProgram, sStockContainer);

			bCartonLP = GlobalInfo.Info.IsYes("CartonLP", string.Empty, EProgram);
			bCartonLPInterop = GlobalInfo.Info.IsYes("CartonLPInterop", string.Empty, EProgram);
			bCartonLPAsk = GlobalInfo.Info.IsYes("CartonLPAsk", string.Empty, EProgram);
			sCartonLPLabel = GlobalInfo.Info.FindInfoString("CartonLPLabel", string.Empty, EProgram);
			sCartonContainer = GlobalInfo.Info.FindIfExists("CartonContainer", string.Empty, gclsInfo.eProgram.eUnknown, "CARTON");
			sCartonContainer = GlobalInfo.Info.FindIfExists("CartonLPContainer", string.Empty, EProgram, sCartonContainer);

			bPalletLP = GlobalInfo.Info.IsYes("PalletLP", string.Empty, EProgram);
			bPalletLPInterop = GlobalInfo.Info.IsYes("PalletLPInterop", string.Empty, EProgram);
			bPalletLPAsk = GlobalInfo.Info.IsYes("PalletLPAsk", "", EProgram);
			bPalletLPCreate = GlobalInfo.Info.IsYes("PalletLPCreate", "", EProgram);
			bPalletLPEmpty = GlobalInfo.Info.IsYes("PalletLPEmpty", "", EProgram);

			sPalletLPLabel = GlobalInfo.Info.FindInfoString("PalletLPLabel", string.Empty, EProgram);
			// Only the value "After" moves plate processing behind the receipt posting.
			bLPProcessBeforePost = (GlobalInfo.Info.FindIfExists("LPProcessFlag", string.Empty, EProgram, "Before") != "After");
			bMergeLPDetail = GlobalInfo.Info.IsYes("MergeLPDetail", string.Empty, EProgram);
			sLPInteropCFF = GlobalInfo.Info.FindInfoString("InteropCFF", string.Empty, EProgram);

			sPalletContainer = GlobalInfo.Info.FindIfExists("PalletContainer", string.Empty, gclsInfo.eProgram.eUnknown, "PALLET");
			sPalletContainer = GlobalInfo.Info.FindIfExists("PalletLPContainer", string.Empty, EProgram, sPalletContainer);
			// Name of the job custom field that stores the current pallet plate.
			sPalletPlateCF = GlobalInfo.Info.FindInfoString("CFF", "JobPalletLP", gclsInfo.eProgram.eUniversal);
			Job.AddCFFKey(sPalletPlateCF);
			bCatchWeight = GlobalInfo.Info.IsYes("CatchWeight", string.Empty, EProgram);
			bTrigger = GlobalInfo.Info.IsYes("ScaleFlag", string.Empty, EProgram);
			if (bTrigger)
				eTriggerType = TriggerType.Scale;
			sTrigger = GlobalInfo.Info.FindInfoString("EmployeeScale", string.Empty, gclsInfo.eProgram.eUniversal);
			string MinPriority = GlobalInfo.Info.FindInfoString("MinPriority", string.Empty, EProgram);
			// MinPriority must be numeric when set, because it is converted with Convert.ToInt32.
			if ((MinPriority.Length > 0))
				iPriorityCheck = Convert.ToInt32(MinPriority);

			sAutoSerial = GlobalInfo.Info.FindInfoString("AutoSerial", string.Empty, EProgram);
			Job.Basis = GlobalInfo.Info.FindInfoString("CostBasis", string.Empty, EProgram);
			Job.ZeroCostOK = GlobalInfo.Info.FindInfoString("ZeroCost", string.Empty, EProgram) == "Allowed";
			sComplete = GlobalInfo.Info.FindInfoString("Complete", string.Empty, EProgram);
			// An empty Complete setting behaves as "SendNo": no checkbox, and "N" is sent.
			if (sComplete.Length == 0)
				sComplete = "SendNo";
			bAllowComplete = GlobalInfo.Info.IsYes("AllowComplete", string.Empty, EProgram);
			bAllowCompleteZero = GlobalInfo.Info.IsYes("CompleteZero", string.Empty, EProgram);
			bAllowOverrun = GlobalInfo.Info.IsNotNo("AllowOverrun", string.Empty, EProgram);
			// Overage handling defaults to "Allow", and OveragePct defaults to 0.
			OverageFlag = GlobalInfo.Info.TranslateOverage(GlobalInfo.Info.FindIfExists("Overage", string.Empty, EProgram, "Allow"));
			OveragePct = GlobalInfo.Info.FindInfoInteger("OveragePct", string.Empty, EProgram, 0);
			bCreateJob = GlobalInfo.Info.IsYes("CreateJobs", string.Empty, EProgram);
			sCreateJobsUOM = GlobalInfo.Info.FindInfoString("CreateJobsUOM", string.Empty, EProgram);
			bAllowUnconfirmed = GlobalInfo.Info.IsYes("AllowUnconfirmed", string.Empty, EProgram);

			// Create-job mode starts with stock code and warehouse; otherwise it starts with the
			// job number.
			if ((bCreateJob))
			{
				be = cChain.CreateStockCode();
				cChain.AddLastButton((Panel)be.Parent);
				bd = cChain.CreateTB(eFieldType.Warehouse);
			}
			else
			{
				tbJob = cChain.CreateTB(eFieldType.Job);
				cChain.AddLastButton((Panel)tbJob.Parent);
			}

			if (Job.OperationAsk)
				tbOperation = cChain.CreateTB(eFieldType.Operation);
			// The stock code is shown read-only for existing jobs when DisplayStock is set.
			if (bDispStk && !bCreateJob)
			{
				be = cChain.CreateStockCode();
				be.Enabled = false;
			}
			if ((be != null))
			{
				be.ShowInspection = true;
			}

			// No quantity field is created when the quantity comes from the previous operation.
			if ((bQtyFromPrevOp == false))
			{
				tbQuantity = cChain.CreateQty();
				tbQuantity.Parent.Enabled = bAskQty;
			}
			if (bCatchWeight)
			{
				tbQuantity.UOMDisplay = false;
				tbQuantity.Caption = "Weight :";
			}

			// A default bin option means no bin field is created.
			if (!(sBinOption.StartsWith("D")))
				tbBin = cChain.CreateTB(eFieldType.Bin);

			if ((sAutoSerial.Length == 0) && (!bJobAsSerial))
				tbSerial = cChain.CreateTB(eFieldType.Serial);

			// For "Ask", a lot field is created unless lots are automatic. For "CFF", a read-only
			// field displays the lot from the job.
			switch (sLotFlag)
			{
				case "Ask":
					if (!GlobalInfo.Info.AutoLots)
						tbLot = cChain.CreateTB(eFieldType.Lot);
					break;
				case "CFF":
					tbLot = cChain.CreateTB(eFieldType.Other, "LotDisplay", "Lot", 150);
					tbLot.ReadOnly = true;
					break;
			}

			if (Job.Basis == "M")
			{
				tbCost = cChain.CreateTB(eFieldType.Other, "Cost", "Receipt Cost");
			}

			if (sComplete.StartsWith("Ask"))
				cbComplete = cChain.CreateCB("Complete", "Job complete?");

			// Without a checkbox, a zero-quantity close is allowed only when the setting is
			// "SendYes".
			if ((cbComplete == null) && (sComplete != "SendYes"))
				bAllowCompleteZero = false;

			CFF = new gclsCFF();
			CFF.Setup(cChain);

			// "Yes" prints labels with the default code; "Operator" also asks for the label code.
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

			switch (GlobalInfo.Info.FindInfoString("InterOpLabels", "", EProgram))
			{
				case "Yes":
					bInterOpLabels = true;
					break;
				case "Operator":
					bInterOpLabels = true;
					if ((tbLabelCode == null))
						tbLabelCode = cChain.CreateTB(eFieldType.Other, "LabelCode", "Label");
					break;
			}

			// A label quantity field is created only when LabelQty or InterOpLabelQty is set to
			// Ask; only one such field exists.
			if (bLabels)
				if (GlobalInfo.Info.IsValue("Ask", "LabelQty", string.Empty, EProgram))
					tbLabelQty = cChain.CreateTB(eFieldType.Other, "LabelQty", "Label Qty");
			if (bInterOpLabels)
				if ((tbLabelQty == null))
					if (GlobalInfo.Info.IsValue("Ask", "InterOpLabelQty", "", EProgram))
						tbLabelQty = cChain.CreateTB(eFieldType.Other, "LabelQty", "Label Qty");

			// "Yes" prints carton labels with no code, "Coded" uses CartonLabelCode, and anything
			// else prints none.
			switch (GlobalInfo.Info.FindInfoString("CartonLabels", string.Empty, EProgram))
			{
				case "Yes":
					CtnLabels = eCtnLabels.Xref;
					break;
				case "Coded":
					CtnLabels = eCtnLabels.Coded;
					break;
				default:
					CtnLabels = eCtnLabels.None;
					break;
			}
			sCtnLabelCode = GlobalInfo.Info.FindInfoString("CartonLabelCode", string.Empty, EProgram);
			cChain.CheckSerialOverride = false;

			// Auto mode adds a scale or trigger field, prefilled from EmployeeScale, with "Auto
			// Post" and "Auto Test" buttons that share one handler.
			if (bTrigger)
			{
				if (eTriggerType == TriggerType.Scale)
					tbTrigger = cChain.CreateTB(eFieldType.Other, "Scale", "Scale");
				else
					tbTrigger = cChain.CreateTB(eFieldType.Other, "Trigger", "Trigger");
				tbTrigger.Text = sTrigger;
				System.Windows.Forms.Control ctrl = tbTrigger.Parent;
				ctrl.Height = ctrl.Height * 2;
				btnTrigger = cChain.AddButton((Panel)tbTrigger.Parent, "Auto Post", new EventHandler(btnTriggerAuto));
				btnTrigger.Width = btnTrigger.Width * 2;
				btnTest = cChain.AddButton((Panel)tbTrigger.Parent, "Auto Test", new EventHandler(btnTriggerAuto));
				btnTest.Width = btnTest.Width * 2;
				Window.Bottom(btnTrigger);
				Window.Bottom(btnTest);
				Window.Center(btnTrigger);
				Window.HDistribute(btnTrigger, btnTest);

				if (eTriggerType == TriggerType.Simple)
				{
					AddList();
					ClearList = false;
				}
			}

			AddLPFields();
			// Pallet plates get a Close Pallet button and a label showing items counted against
			// the pallet quantity.
			if (bPalletLP)
			{
				btnPallet = cChain.CreateBTN("btnPallet", "Close Pallet");
				btnPallet.Width = Convert.ToInt32((btnPallet.Width * 1.5));
				Window.Center(btnPallet);
				btnPallet.Click += new EventHandler(btnPallet_Click);
				lblPalletQty = new Label();
				btnPallet.Parent.Controls.Add(lblPalletQty);
				lblPalletQty.BackColor = GlobalInfo.gblInfoColor;
				lblPalletQty.Location = new Point(this.Left + this.Width + 2, this.Top);
				lblPalletQty.Name = "lblPalletQty";
				lblPalletQty.Size = new System.Drawing.Size((int)(95f * GlobalInfo.gblDisplayFactor.Width), (int)(18f * GlobalInfo.gblDisplayFactor.Height));
				lblPalletQty.Text = string.Empty;
				lblPalletQty.Visible = true;
				lblPalletQty.Font = cChain.SizedFont(lblPalletQty);
				lblPalletQty.TextAlign = ContentAlignment.TopCenter;
				Window.Bottom(lblPalletQty);
				Window.HDistribute(btnPallet, lblPalletQty);
				if (bCatchWeight)
				{
					AddList();
					ClearList = false;
				}
			}

			// Scrap entries can be added to a list before posting, so one receipt can carry
			// several scrap codes.
			if (Job.Scrap)
			{
				AddList();
				tbScrapQty = cChain.CreateQty(false, "ScrapQty");
				tbScrapQty.UOMDisplay = false;
				tbScrapQty.Caption = "Scrap Qty:";
				tbScrapCode = cChain.CreateTB(eFieldType.Other, "ScrapCode", "Scrap Code");
				System.Windows.Forms.Control ctrl = tbScrapCode.Parent;
				ctrl.Height = ctrl.Height * 2;
				btnScrap = cChain.AddButton(tbScrapCode.Panel, "Add Scrap", new EventHandler(btnScrap_Click));
				btnScrap.Width = btnScrap.Width * 2;
				Window.Bottom(btnScrap);
				Window.HDistribute(btnScrap);
			}

			// The Add Material button is placed under whichever material field is created last.
			if (Job.Material)
			{
				AddList();
				Panel lastpanel = null;
				tbMaterialCode = cChain.CreateTB(eFieldType.Other, "MaterialCode", "Raw Material");
				lastpanel = tbMaterialCode.Panel;
				if (Job.MaterialBin)
				{
					tbMaterialBin = cChain.CreateTB(eFieldType.Other, "MaterialBin", "Material Bin");
					lastpanel = tbMaterialBin.Panel;
				}
				if (Job.MaterialQty)
				{
					tbMaterialQty = cChain.CreateQty(false, "MaterialQty");
					tbMaterialQty.UOMDisplay = false;
					tbMaterialQty.Caption = "Material Qty:";
					lastpanel = tbMaterialQty.Panel;
				}
				lastpanel.Height = lastpanel.Height * 2;
				btnMaterial = cChain.AddButton(lastpanel, "Add Material", new EventHandler(btnMaterial_Click));
				btnMaterial.Width = btnMaterial.Width * 3;
				Window.Bottom(btnMaterial);
				Window.HDistribute(btnMaterial);
			}

			bf = cChain.CreateTB(eFieldType.Reference);
			tbNote = cChain.CreateTB(eFieldType.Notation);

			if (bWhseTransfer)
			{
				bd = cChain.CreateTB(eFieldType.Warehouse);
				cChain.ConnectWhseToBin = false;
			}

			if (bCartonLPAsk)
			{
				tbCartonLP = cChain.CreateTB(eFieldType.Unknown, "CartonLP", "Carton LP:");
			}

			if (bPalletLPAsk)
			{
				tbPalletLP = cChain.CreateTB(eFieldType.Unknown, "PalletLP", "Pallet LP:");
			}

			// Hooks the chain's direct codes and its job and operation events to this form.
			cChain.DirectCode += CheckCode;
			cChain.JobEvent += tbJob_Event;
			cChain.OperationEvent += tbOperation_Event;

			EndLoad();

			// force activation for first entry
			frm_Activated(sender, e);
		}

		/// <summary>
		/// Handles direct codes typed into the chain. "C" ticks complete, "1" prints a job receipt
		/// stock label using the label field values, and "2" prints a carton label with the carton
		/// label code.
		/// </summary>
		private void CheckCode(string Code, string Info, ref bool Valid, ref bool Collect)
		{
			Valid = false;
			switch (Code)
			{
				case "C":
					Valid = true;
					if ((cbComplete != null))
						cbComplete.Checked = true;
					break;
				case "1":
					GlobalInfo.gblMessage.ShowMessage("Printing Stock Label");
					Post.LabelType = "Job Receipt";
					Post.LabelCode = string.Empty;
					if ((tbLabelCode != null))
						Post.LabelCode = tbLabelCode.Text;
					Post.LabelCount = 1;
					// The label count falls back to 1 unless the label quantity field holds a
					// whole number.
					if ((tbLabelQty != null) && GlobalInfo.TryParseInt32(tbLabelQty.Text))
						Post.LabelCount = Convert.ToInt32(tbLabelQty.Text);
					Post.PerformEDISCL();
					GlobalInfo.gblMessage.HideMessage();
					break;
				case "2":
					GlobalInfo.gblMessage.ShowMessage("Printing Carton Label");
					Post.LabelType = "Job Receipt";
					Post.LabelCode = sCtnLabelCode;
					Post.LabelCount = 1;
					Post.AddExtra("Extra1", sCtnLabelCode);
					Post.PerformEDISCL();
					GlobalInfo.gblMessage.HideMessage();
					break;
			}
		}

		/// <summary>
		/// Runs when a job is entered. It looks the job up only if a feature needs job data now,
		/// rejects jobs failing the lot, priority or status rules, then sets the UOM, the complete
		/// box, the stock display, catch-weight pallet contents and the bins.
		/// </summary>
		private void tbJob_Event(ref bool Cancel)
		{
			if (tbJob.Text == sLastJob)
				return;
			sUOM = string.Empty;
			// Each listed setting needs job data at entry time; if none applies, the method
			// returns without a lookup.
			bool DisplayQty = (bDispQty || bDispUOM);
			if ((sComplete == "AskOne") || (sComplete == "AskQty"))
				DisplayQty = true;
			if (((GlobalInfo.Info.UOM != gclsInfo.eUOM.None)))
				DisplayQty = true;
			if ((iPriorityCheck > 0))
				DisplayQty = true;
			if ((CtnLabels != eCtnLabels.None))
				DisplayQty = true;
			if ((!bAllowOverrun))
				DisplayQty = true;
			if ((bWhseTransfer))
				DisplayQty = true;
			if ((OverageFlag != gclsInfo.eOverage.eOverageAllowed))
				DisplayQty = true;

			if (!DisplayQty)
				return;
			if ((tbQuantity != null))
				tbQuantity.Extra = string.Empty;
			if (!Job.LookupJob(tbJob.Text))
			{
				cChain.ToFocus = tbJob;
				return;
			}
			// The pallet plate and lot come from job custom fields, so a pallet started on an
			// earlier receipt is picked up again.
			sPalletPlate = Job.LookupCFF(sPalletPlateCF);
			sLotCFFInfo = Job.LookupCFF(sLotCFF);
			string strErr = string.Empty;
			// Only the first failing rule is reported. Example: MinPriority 5 and job priority 3
			// gives 5 > 3, "Job below minimum priority". Cancel keeps the operator on the job
			// field.
			if (((sLotCFF.Length > 0) && ((int)(GlobalInfo.StockLookup.Lots) != 0) && (sLotCFFInfo.Length == 0)))
				strErr = "No lot information found on job";
			else if (((iPriorityCheck > 0) && (iPriorityCheck > AskQuery.Priority)))
				strErr = "Job below minimum priority";
			else if ((Job.Status2 == "Unconfirmed") && (!bAllowUnconfirmed))
				strErr = "Job is unconfirmed";
			else if ((Job.Status2 == "Complete") && (!bAllowComplete))
				strErr = "Job is complete";
			if (!string.IsNullOrEmpty(strErr))
			{
				Window.mBoxError(strErr);
				Job.LastJob = string.Empty;
				sLastJob = string.Empty;
				Cancel = true;
				return;
			}
			if (((tbLot != null) && (string.IsNullOrEmpty(tbLot.Text))))
			{
				tbLot.Text = sLotCFFInfo;
			}

			DisplayInfo();
			sUOM = Job.UOM;

			// The UOM setting chooses the stocking, alternate or other unit for entry; otherwise
			// the job's own UOM is used.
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

			if (!bCatchWeight)
			{
				if (((bDispUOM) && (tbQuantity != null)))
				{
					tbQuantity.UOM = sUOM;
					tbQuantity.UOMDisplay = true;
				}
			}

			// With AskOne, a job with exactly one left to make has complete ticked.
			if ((sComplete == "AskOne") && (Job.QtyRemaining == 1))
				cbComplete.Checked = true;
			if (bDispStk)
				be.Text = Job.StockCode;

			cChain.AutoQuantity = true;
			cChain.CheckAutoQuantity();

			// For catch weight, an empty list is refilled from the pallet already on the job. Each
			// PlateDetail adds "weight / plate" and counts toward iCnt. TrimEnd drops trailing
			// zeros, for example "12.500" becomes "12.5".
			if ((bCatchWeight && (lbList != null) && lbList.Items.Count == 0 && !string.IsNullOrEmpty(sPalletPlate)))
			{
				gclsXML x = AskQuery.LPQuery(sPalletPlate);
				ParseXML.XML = GlobalInfo.SYSPRO.Query("EDILPQ", x.XMLString);
				ParseXML.Load();
				ParseXML.FindLevel("LicensePlateQuery", "LicensePlate", "Item");
				decimal cw = 0;
				string dim = string.Empty;
				foreach (MyNode levelNode in ParseXML.cLevel)
				{
					cw = 0;
					dim = string.Empty;
					if ((levelNode.Name == "PlateDetail"))
					{
						foreach (XmlNode node in levelNode.ChildNodes)
						{
							switch (node.Name)
							{
								case "Plate":
									dim = node.InnerText;
									break;
								case "Weight":
									if (GlobalInfo.TryParseDecimal(node.InnerText))
										cw = Convert.ToDecimal(node.InnerText.TrimEnd('0'));
									break;
							}
						}
						if ((bCatchWeight))
						{
							InsertToList(cw + " / " + dim);
							iCnt += 1;
						}
					}

				}
			}
			// Shows the pallet count for the job just entered.
			UpdatePalletDisplay();

			if ((tbBin != null))
			{
				cChain.CheckBinsByWhse(Job.Warehouse, tbBin);
			}

			// Sets serial and lot handling in the chain from the stock item's settings.
			cChain.SetSerialLotECC(GlobalInfo.StockLookup.Lookup(Job.StockCode));
		}

		/// <summary>
		/// Shows "to make / manufactured UOM" beside the quantity when DisplayQtys is set. Example:
		/// 100 and 40 each give "100 / 40 EA"; the format drops trailing zeros.
		/// </summary>
		private void DisplayInfo()
		{
			if (bDispQty)
			{
				if ((tbQuantity != null))
				{
					tbQuantity.Extra = Job.QtyToMake.ToString("0.######") + " / " + Job.QtyManufactured.ToString("0.######") + " " + Job.UOM;
				}
			}
		}

		/// <summary>
		/// Validates the entered operation against the last job. It refuses operations whose
		/// interop custom field starts with "l", sets bInterop for any operation but the last, and
		/// switches the plate fields to the matching settings.
		/// </summary>
		private void tbOperation_Event(ref bool Cancel)
		{
			string strErr = string.Empty;
			int iValue = 0;
			if (tbOperation.Empty)
				strErr = "Operation required";
			else
			{
				iValue = Convert.ToInt32(tbOperation.Text);
				Job.CheckJobOperation(Job.LastJob, iValue, 0, ref strErr);
			}
			if ((string.IsNullOrEmpty(strErr)) && (InterOpCFF().StartsWith("l")))
				strErr = "Operation requires receipts by LP!";
			if (!string.IsNullOrEmpty(strErr))
			{
				Window.mBoxError(strErr);
				Cancel = true;
				return;
			}
			bInterop = Job.Operation != Job.TotalOps;

			if (bInterop)
			{
				SetLPInterop();
				SetLPFields(bLPInterop);
			}
			else
			{
				bLPInterop = false;
				SetLPFields(bStockLP || bCartonLP || bPalletLP);
			}
			tbOperation_CheckBin();
			Cancel = false;
		}

		/// <summary>
		/// With no InteropCFF configured, intermediate operations always use plates; otherwise only
		/// operations whose field value starts with "i" do.
		/// </summary>
		private void SetLPInterop()
		{
			bLPInterop = string.IsNullOrEmpty(sLPInteropCFF);
			if ((bLPInterop))
				return;
			bLPInterop = InterOpCFF().StartsWith("i");
		}

		/// <summary>
		/// Returns the lower-cased BOMOPS custom field for the job's item and operation, cached by
		/// job plus operation; for example job "J10" operation 2 gives key "J102". The value is
		/// cached even when empty or the lookup failed.
		/// </summary>
		private string InterOpCFF()
		{
			string Key = Job.LastJob + Job.Operation;
			string f = string.Empty;
			if (dLPInterop.ContainsKey(Key))
				f = dLPInterop[Key];
			else
			{
				Dictionary<string, string> d = new Dictionary<string, string>();
				d.Add("StockCode", Job.StockCode);
				d.Add("Version", Job.Version);
				d.Add("Release", Job.Release);
				d.Add("Route", Job.Route);
				d.Add("Operation", Job.Operation.ToString());
				AskQuery.CFFDetails("BOMOPS", d);
				if (!string.IsNullOrEmpty(AskQuery.ParseError))
					Window.mBoxError("Unable to lookup interop custom form field for LP label!" + GlobalInfo.CrLf + AskQuery.ParseError);
				if (AskQuery.CFFInfo.ContainsKey(sLPInteropCFF))
					f = AskQuery.CFFInfo[sLPInteropCFF].ToLower();
				dLPInterop.Add(Key, f);
			}
			return f;
		}

		/// <summary>
		/// The bin is disabled for intermediate operations of a multi-operation job. Example: 3
		/// operations, operation 2 gives a disabled bin, and operation 3 enables it.
		/// </summary>
		private void tbOperation_CheckBin()
		{
			if (tbBin == null)
				return;
			if (tbOperation == null)
				return;
			tbBin.Enabled = true;
			if (!string.IsNullOrEmpty(tbOperation.Text) && Job.TotalOps > 1 && Convert.ToInt32(tbOperation.Text) < Job.TotalOps)
				tbBin.Enabled = false;
			Window.SetFieldBkgrd(tbBin);
		}

		#endregion

		#region qty display

		/// <summary>
		/// With AskQty, a valid positive quantity equal to the remaining quantity ticks complete,
		/// and any other value unticks it.
		/// </summary>
		private void tbQty_TextChanged(object sender, EventArgs e)
		{
			if (sComplete == "AskQty")
				if ((tbQuantity.Valid))
					if ((tbQuantity.Quantity > 0))
						cbComplete.Checked = (tbQuantity.Quantity == Job.QtyRemaining);
		}

		#endregion

		#region misc processing

		/// <summary>
		/// Validates the scrap and adds it as "S: code/qty", the format CheckEntries parses.
		/// </summary>
		private void btnScrap_Click(object sender, EventArgs e)
		{
			if (!Job.CheckScrap(tbScrapCode.Text, tbScrapQty.Quantity))
				return;
			AddToList("S: " + tbScrapCode.Text + "/" + tbScrapQty.Quantity);
			tbScrapCode.Clear();
			tbScrapQty.Clear();
			cChain.ForceFocus(tbScrapQty);
		}

		/// <summary>
		/// Builds "M: code", adding "/bin" and "/qty" only when entered; for example "M: A1/4" has
		/// no bin.
		/// </summary>
		private void btnMaterial_Click(object sender, EventArgs e)
		{
			if (!Job.CheckMaterial(tbMaterialCode.Text, tbMaterialQty))
				return;
			string S = "M: " + tbMaterialCode.Text;
			tbMaterialCode.Clear();
			if ((tbMaterialBin != null) && (tbMaterialBin.Text.Trim().Length > 0))
			{
				S = S + "/" + tbMaterialBin.Text;
				tbMaterialBin.Clear();
			}
			if ((tbMaterialQty != null) && (tbMaterialQty.Quantity > 0))
			{
				S = S + "/" + tbMaterialQty.Quantity;
				tbMaterialQty.Clear();
			}
			AddToList(S);
			cChain.ForceFocus(tbMaterialCode);
		}

		private void btnPallet_Click(System.Object sender, System.EventArgs e)
		{
			PalletLPLabel();
			UpdatePalletDisplay();
		}

		/// <summary>
		/// Starts or cancels auto mode. The button text selects test mode. Entries are validated
		/// without a quantity and a trigger is required; a scale must first read zero. The form is
		/// then locked, except for the trigger button, and a one-second timer drives posting.
		/// </summary>
		private void btnTriggerAuto(System.Object sender, System.EventArgs e)
		{
			Button bt = (Button)sender;
			if (bTriggerInProcess)
			{
				CancelTriggerTimer();
				return;
			}
			if ((bt.Text == "Auto Test")) bTestMode = true; else bTestMode = false;

			if (!CheckEntries(false))
				return;
			if (tbTrigger.Empty)
			{
				if (eTriggerType == TriggerType.Scale)
					Window.mBoxError("No scale specified");
				else
					Window.mBoxError("No trigger code specified");
				return;
			}
			sTrigger = tbTrigger.Trimmed;
			if (eTriggerType == TriggerType.Scale)
			{
				decimal dWeight = GlobalInfo.SYSPRO.Weight(sTrigger);
				if ((dWeight == -1))
				{
					Window.mBoxError("Unknown Scale");
					return;
				}
				// Polls until the scale is empty, so an item already on it is not posted at once.
				while ((dWeight > 0))
				{
					dWeight = (int)GlobalInfo.SYSPRO.Weight(sTrigger);
				}
			}

			bTriggerInProcess = true;
			btnTrigger.Text = GlobalInfo.Translation.Translate("Cancel Auto");
			Window.Disable(this);
			btnTrigger.Enabled = true;
			cChain.PostButton.Enabled = false;
			Window.BackColor(this, Color.CadetBlue);
			this.Refresh();

			timerTrigger = new System.Windows.Forms.Timer();
			timerTrigger.Interval = 1000;
			timerTrigger.Tick += OnTriggerTimedEvent;
			timerTrigger.Enabled = true;
		}

		private delegate void SetButtonTextDelegate(Button TB, string txt);
		/// <summary>
		/// Sets button text on the control's own thread, using Invoke when called from another
		/// thread.
		/// </summary>
		private void SetButtonText(Button BTN, string txt)
		{
			if ((BTN).InvokeRequired)
			{
				BTN.Invoke(new SetButtonTextDelegate(SetButtonText), BTN, txt);
			}
			else
				BTN.Text = txt;
		}

		private delegate void SetTextDelegate(TextBox TB, string txt);
		/// <summary>
		/// Same thread marshaling for a text box.
		/// </summary>
		private void SetText(TextBox TB, string txt)
		{
			if ((TB).InvokeRequired)
				TB.Invoke(new SetTextDelegate(SetText), TB, txt);
			else
				TB.Text = txt;
		}

		/// <summary>
		/// Ends auto mode: stops and disposes the timer, unlocks the form, restores the colour and
		/// the post button, and clears both trigger flags.
		/// </summary>
		private void CancelTriggerTimer()
		{
			if ((!bTrigger))
				return;
			if (timerTrigger == null)
				return;
			timerTrigger.Enabled = false;
			timerTrigger.Tick -= OnTriggerTimedEvent;
			timerTrigger.Dispose();
			SetButtonText(btnTrigger, "Auto");
			Window.Enable(this);
			bTriggerInProcess = false;
			bInTriggerEvent = false;
			cChain.PostButton.Enabled = true;
			Window.BackColor(this, GlobalInfo.gblBackColor);
		}

		private void OnTriggerTimedEvent(object source, EventArgs e)
		{
			ProcessTrigger();
		}

		/// <summary>
		/// Handles one timer tick. The timer is paused while the trigger is processed and restarted
		/// only if auto mode is still on, so a cancel during processing leaves it stopped.
		/// </summary>
		public void ProcessTrigger()
		{
			if (bInTriggerEvent)
				return;
			bInTriggerEvent = true;
			timerTrigger.Enabled = false;

			if (eTriggerType == TriggerType.Scale)
				CheckScaleWeight();
			else
				ProcessOutsideTrigger();

			if (timerTrigger != null)
				timerTrigger.Enabled = bTriggerInProcess;

			bInTriggerEvent = false;
		}

		/// <summary>
		/// Polls the outside trigger. "NotEnabled" and "NotDefined" mean nothing to do yet, and an
		/// empty reply ends auto mode. Any other reply is a trigger: validate, post, and list the
		/// reply. A failure suspends auto mode.
		/// </summary>
		private void ProcessOutsideTrigger()
		{
			string sResult = string.Empty;
			sResult = GlobalInfo.SYSPRO.CheckTrigger(sTrigger);
			if ((sResult == "NotEnabled"))
				return;
			if (string.IsNullOrEmpty(sResult))
			{
				CancelTriggerTimer();
				Window.mBoxError("Invalid trigger response");
				return;
			}
			if ((sResult == "NotDefined"))
				return;

			if (!CheckEntries(true))
			{
				CancelTriggerTimer();
				Window.mBoxError("Information Error - Trigger suspended");
				return;
			}

			if (!PerformActions())
			{
				CancelTriggerTimer();
				Window.mBoxError("Posting Error - Trigger suspended");
				return;
			}
			InsertToList(sResult);

		}

		/// <summary>
		/// Last weight posted; it returns to 0 when the scale reads empty, so the same weight after
		/// an empty reading is not treated as a duplicate.
		/// </summary>
		private decimal dLastWeight = 0;
		/// <summary>
		/// Reads the scale. -1 means an unknown scale and ends auto mode, and 0 means empty. A
		/// weight equal to the last one needs confirmation. Example: 12.5 read twice without an
		/// empty reading in between prompts once. The weight goes into the quantity, then entries
		/// are validated and posted.
		/// </summary>
		public void CheckScaleWeight()
		{
			decimal dQty = new decimal(0d);
			dQty = GlobalInfo.SYSPRO.Weight(sTrigger);
			if ((dQty == -1))
			{
				CancelTriggerTimer();
				Window.mBoxError("Unknown Scale");
				return;
			}
			if ((dQty == 0))
			{
				dLastWeight = 0;
				return;
			}
			if ((dQty == dLastWeight))
				if (MessageBoxF.Show("Duplicate weight (" + dQty + ") - Process?", "Scale", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) == DialogResult.No)
					return;

			dLastWeight = dQty;
			SetText(tbQuantity, dLastWeight.ToString());
			if (!CheckEntries(true))
			{
				CancelTriggerTimer();
				Window.mBoxError("Information Error - Scale suspended");
				return;
			}

			if (!PerformActions())
			{
				CancelTriggerTimer();
				Window.mBoxError("Posting Error - Scale suspended");
				return;
			}

		}
		#endregion

		#region warehouse transfer
		/// <summary>
		/// Transfers the receipt immediately when a destination warehouse was entered and differs
		/// from the job's warehouse.
		/// </summary>
		private void CheckWhseTransfer()
		{
			if (bWhseTransfer && bd.TextLength > 0)
			{
				if (Post.DestinationWarehouse != Job.Warehouse)
				{
					Post.StockCode = Job.StockCode;
					Post.Warehouse = Job.Warehouse;
					Post.WhseTransferType = gclsInfo.eWhseTransfer.eImmediate;
					Post.PerformWhseTransfer();
					Window.mBoxPostError();
				}
			}
		}
		#endregion

		#region InterOp labels

		/// <summary>
		/// Prints the inter-operation label when enabled, with the label code and count from the
		/// fields or their defaults, and returns false on a posting error.
		/// </summary>
		private bool CheckInterOpLabel()
		{
			if ((!bInterOpLabels))
				return true;

			GlobalInfo.gblMessage.ShowMessage("Printing Inter-Operation label");
			Post.LabelType = "Job InterOperation";
			Post.LabelCode = string.Empty;
			if ((tbLabelCode != null))
				Post.LabelCode = tbLabelCode.Text;
			Post.LabelCount = 1;
			if ((tbLabelQty != null) && GlobalInfo.TryParseInt32(tbLabelQty.Text))
				Post.LabelCount = Convert.ToInt32(tbLabelQty.Text);
			Post.PerformEDISCL();
			return !(Window.mBoxPostError());
		}
		#endregion

		#region CartonLabels

		/// <summary>
		/// Carton label mode chosen at load from CartonLabels.
		/// </summary>
		private eCtnLabels CtnLabels;
		private string sCtnLabelCode;
		private enum eCtnLabels
		{
			None,
			Xref,
			Coded
		}

		/// <summary>
		/// Prints a carton label when the manufactured count is a whole multiple of the item's
		/// carton quantity. Example: carton 12 with 24 made prints; 30 made does not.
		/// </summary>
		private bool CheckCartonLabel()
		{
			if ((CtnLabels == eCtnLabels.None))
				return true;

			decimal cq = GlobalInfo.StockLookup.CartonQty();
			if (((cq != 0) && ((Job.QtyManufactured % cq) == 0)))
			{
				GlobalInfo.gblMessage.ShowMessage("Printing Carton Label");
				Post.LabelType = "Job Receipt";
				if ((CtnLabels == eCtnLabels.Coded))
					Post.LabelCode = sCtnLabelCode;
				else
					Post.LabelCode = string.Empty;
				Post.LabelCount = 1;
				Post.AddExtra("Extra1", sCtnLabelCode);
				Post.PerformEDISCL();
				return !(Window.mBoxPostError());
			}
			return true;
		}

		/// <summary>
		/// Adds the receipt to a carton plate, using the entered plate or a new one, and prints its
		/// label if the plate holds stock. It is skipped for zero quantity, test mode, or when
		/// carton plates are off for this kind of operation.
		/// </summary>
		private void CheckLPCartonLabel()
		{
			if (Post.Quantity == 0)
				return;
			if ((bTestMode == true)) return;
			if ((bInterop == false) && (bCartonLP == false))
				return;
			if ((bInterop == true) && ((bLPInterop == false) || (bCartonLPInterop == false)))
				return;
			if (!CreateCartonLP())
				return;
			AddStockToPlate();
			if (dLPQuantity != 0)
				CartonLPLabel();
		}

		/// <summary>
		/// Adds the receipt, or the carton plate, to the job's pallet plate, creating the pallet
		/// first when none exists. The new plate is saved in the job custom field, and the pallet
		/// label prints once the count reaches the item's pallet quantity. Example: pallet quantity
		/// 40 and iCnt 40 closes the pallet.
		/// </summary>
		private void CheckLPPalletLabel()
		{
			if (Post.Quantity == 0)
				return;
			if ((bTestMode == true)) return;
			if (((bInterop == false)) && ((bPalletLP == false)))
				return;
			if ((bInterop == true) && ((bLPInterop == false) || (bPalletLPInterop == false)))
				return;
			if ((string.IsNullOrEmpty(sPalletPlate)) || ((bPalletLPCreate) && (bPalletLPDoesNotExist)))
			{
				if (!CreatePalletLP())
					return;
				Post.WriteCFF("JOB", sPalletPlateCF, sPalletPlate, tbJob != null ? tbJob.Text : Post.Job);
			}

			if ((string.IsNullOrEmpty(sLastPalletJob)))
				sLastPalletJob = tbJob != null ? tbJob.Text : Post.Job;
			// Without a carton, the stock goes straight onto the pallet; with one, the carton
			// plate is nested in the pallet.
			if ((string.IsNullOrEmpty(sCartonPlate)))
				AddStockToPlate();
			else
				AddPlateToPlate();
			if (bCatchWeight)
			{
				InsertToList(dWeight + " / " + Post.Plate);
			}
			iPalletQty = GlobalInfo.StockLookup.PltQuantity;
			if ((iPalletQty != 0) && (iCnt >= iPalletQty))
				PalletLPLabel();

			UpdatePalletDisplay();
		}

		/// <summary>
		/// Shows items counted so far against the pallet quantity, for example "12/40".
		/// </summary>
		private void UpdatePalletDisplay()
		{
			if (lblPalletQty != null)
				lblPalletQty.Text = iCnt + "/" + GlobalInfo.StockLookup.PltQuantity;
		}

		/// <summary>
		/// Prints the carton plate label when carton plates apply to this operation and a carton
		/// plate exists.
		/// </summary>
		private bool CartonLPLabel()
		{
			if ((bInterop == false) && (bCartonLP == false))
				return true;
			if ((bInterop == true) && ((bLPInterop == false) || (bCartonLPInterop == false)))
				return true;
			if (string.IsNullOrEmpty(sCartonPlate))
				return true;
			GlobalInfo.gblMessage.ShowMessage("Printing Carton LP Label");
			Post.Plate = sCartonPlate;
			Post.LabelType = "License Plate";
			Post.LabelCode = sCartonLPLabel;
			Post.LabelCount = 1;
			if (bTrigger) Post.AddExtra("Extra2", tbTrigger.Text);
			Post.PerformEDISCL();
			return !(Window.mBoxPostError());
		}

		/// <summary>
		/// Prints the pallet label and closes the pallet. It clears the plate, blanks the job
		/// custom field so the next receipt starts a new pallet, and resets the count and list.
		/// </summary>
		private void PalletLPLabel()
		{
			if ((bInterop == false) && (bPalletLP == false))
				return;
			if ((bInterop == true) && ((bLPInterop == false) || (bPalletLPInterop == false)))
				return;
			if (string.IsNullOrEmpty(sPalletPlate))
				return;
			GlobalInfo.gblMessage.ShowMessage("Printing Pallet Label");
			Post.Plate = sPalletPlate;
			Post.LabelType = "License Plate";
			Post.LabelCode = sPalletLPLabel;
			Post.LabelCount = 1;
			if (bTrigger) Post.AddExtra("Extra2", tbTrigger.Text);
			Post.PerformEDISCL();
			sPalletPlate = string.Empty;
			Post.WriteCFF("JOB", sPalletPlateCF, " ", sLastPalletJob);
			sLastPalletJob = string.Empty;
			iCnt = 0;
			if (lbList != null)
				lbList.Items.Clear();
			GlobalInfo.gblMessage.HideMessage();
		}

		/// <summary>
		/// Posts plate details, then clears the extra XML so settings such as Merge do not carry
		/// into the next posting. It reads the first Count and Quantity in the reply into iCnt and
		/// dLPQuantity.
		/// </summary>
		private bool PlateDetails()
		{
			GlobalInfo.gblMessage.ShowMessage("Updating License Plate");
			Post.PerformLPDetail();
			Post.ExtraXMLIn.Clear();
			GlobalInfo.gblMessage.HideMessage();
			if (Post.ErrorMessage.Length > 0)
			{
				Window.mBoxError(Post.ErrorMessage, "Posting Error");
				return false;
			}
			iCnt = 0;
			XmlNodeList xl = Post.XMLReturn.GetElementsByTagName("Count");
			if ((xl != null) && (xl.Count > 0))
				iCnt = Convert.ToInt32(xl.Item(0).InnerText);
			dLPQuantity = 0;
			xl = Post.XMLReturn.GetElementsByTagName("Quantity");
			if ((xl != null) && (xl.Count > 0))
				dLPQuantity = Convert.ToDecimal(xl.Item(0).InnerText);
			return true;
		}

		/// <summary>
		/// Puts the received stock on the carton plate if there is one, else on the pallet. For
		/// catch weight, one unit goes on with the entered weight.
		/// </summary>
		private bool AddStockToPlate()
		{
			if ((string.IsNullOrEmpty(sCartonPlate)))
				Post.ParentPlate = sPalletPlate;
			else
				Post.ParentPlate = sCartonPlate;
			Post.AddExtraXMLIn("Merge", ((bMergeLPDetail) ? "Yes" : "No"));
			Post.StockCode = Job.StockCode;
			if (bCatchWeight)
			{
				Post.Quantity = 1;
				Post.Weight = Convert.ToDecimal(tbQuantity.Text);
			}
			return PlateDetails();
		}

		/// <summary>
		/// Nests the carton plate in the pallet plate.
		/// </summary>
		private bool AddPlateToPlate()
		{
			Post.ParentPlate = sPalletPlate;
			Post.Plate = sCartonPlate;
			return PlateDetails();
		}

		/// <summary>
		/// Returns true with Plate set when plate entry is enabled and the operator typed a plate,
		/// after normalising it. Otherwise Plate is emptied and false tells the caller to create a
		/// plate.
		/// </summary>
		private bool CheckLP(myTextbox LP, bool Ask, ref string Plate)
		{
			Plate = string.Empty;
			if ((Ask))
			{
				string sPlate = LP.Text;
				gmdlChecks.ValidateLP(ref sPlate);
				LP.Text = sPlate;
				if (LP.NotEmpty)
				{
					Plate = LP.Text;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Uses the entered carton plate, or creates one: the quantity is saved, a one-unit plate
		/// master is posted in the job's or destination warehouse, the new plate code is read from
		/// ParentPlate, and the quantity is restored.
		/// </summary>
		private bool CreateCartonLP()
		{
			if (CheckLP(tbCartonLP, bCartonLPAsk, ref sCartonPlate))
				return true;
			Post.SaveQuantity();
			Post.Container = sCartonContainer;
			Post.Quantity = 1;
			Post.Warehouse = Job.Warehouse;
			if (!string.IsNullOrEmpty(Post.DestinationWarehouse))
			{
				Post.Warehouse = Post.DestinationWarehouse;
			}
			if (tbJob != null)
				Post.Job = tbJob.Text;
			Post.Weight = Convert.ToDecimal(tbQuantity.Text);
			Post.PerformLPMaster();
			sCartonPlate = Post.ParentPlate;
			Post.ParentPlate = string.Empty;
			Post.Plate = string.Empty;
			Post.RestoreQuantity();
			cChain.Notice = string.Empty;
			if (string.IsNullOrEmpty(Post.ErrorMessage))
				cChain.Notice = LP.Message("Created plate : {0}", sCartonPlate);
			return !(Window.mBoxPostError("Error creating carton license plate"));
		}

		/// <summary>
		/// Uses an entered pallet plate that exists. A typed plate that was not found is passed as
		/// ParentPlate to the master posting; otherwise a plate is created the same way as for a
		/// carton.
		/// </summary>
		private bool CreatePalletLP()
		{
			if ((CheckLP(tbPalletLP, bPalletLPAsk, ref sPalletPlate)) && (!bPalletLPDoesNotExist))
				return true;
			Post.SaveQuantity();
			Post.Plate = string.Empty;
			Post.ParentPlate = string.Empty;
			if ((bPalletLPDoesNotExist))
				Post.ParentPlate = sPalletPlate;
			Post.Container = sPalletContainer;
			Post.Quantity = 1;
			Post.Warehouse = Job.Warehouse;
			if (!string.IsNullOrEmpty(Post.DestinationWarehouse))
			{
				Post.Warehouse = Post.DestinationWarehouse;
			}
			if (tbJob != null)
				Post.Job = tbJob.Text;
			Post.PerformLPMaster();
			sPalletPlate = Post.ParentPlate;
			Post.ParentPlate = string.Empty;
			Post.Plate = string.Empty;
			Post.RestoreQuantity();
			return !(Window.mBoxPostError("Error creating pallet license plate"));
		}

		/// <summary>
		/// Looks up a plate, leaving the warehouse and top-plate checks to ValidateLP. A pallet
		/// plate the operator typed that is not found and may be created only sets
		/// bPalletLPDoesNotExist; any other failure is shown and returns false.
		/// </summary>
		private bool LookupLP(string Plate)
		{
			if ((LP.AskQuery == null))
				LP.AskQuery = AskQuery2;
			LP.CheckWarehouse = false;
			LP.CheckTopPlate = false;
			bool Result = LP.LookupLP(Plate);
			GlobalInfo.gblMessage.HideMessage();
			bPalletLPDoesNotExist = false;
			if (!Result)
			{
				if (((bPalletLPCreate) && LP.ErrorMessage.Contains("not found") && (tbPalletLP != null) && (Plate == tbPalletLP.Text)))
					bPalletLPDoesNotExist = true;
				else
				{
					Window.mBoxError(LP.ErrorMessage, "License Plate : " + Plate);
					return false;
				}
			}
			return true;
		}
		#endregion
	}
}
