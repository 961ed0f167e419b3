/*
 * Saves a scanned item line on the items form through a chain of success and failure callbacks
 * rather than return values. ProcessSaveAsync rejects a second save while one is running, locks
 * the save button and chain input, and passes wrapped callbacks to ActualProcessSaveAsync; both
 * wrappers restore that input and clear the in-process flag before calling the caller's callback.
 * SaveRecord checks cartons, then bin, lot and serial, scales the quantities by cartons, and
 * updates GlobalInfo.Items according to the scan direction. CheckCloseOptionsAsync asks the
 * release and optional questions before a close, and DoHighlightStock selects the grid rows that
 * match the stock box.
 */
using SelbeNo;
using SelbeNo.My;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Windows.Forms;

namespace SelbeNo
{
	public partial class gfrmItems : FormBase, IWideMode
	{
		/// <summary>
		/// Synchronized holds the instance lock only while this method runs; the in-process flag is
		/// what covers the time until a wrapper callback runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private void ProcessSaveAsync(Action isTrue, Action isFalse)
		{
			// While a save is already in progress the caller's success callback runs at once and
			// no second save is started.
			if (this.static_ProcessSave_inProcess)
			{
				gmdlUtility.WriteDebug("gfrmItems.ProcessSaveAsync", new string[] { "End Abort" });
				isTrue.Invoke();
				return;
			}
			// With the stock, bin, quantity and lot boxes all null or empty there is nothing to
			// save: the inputs are cleared and the caller's failure callback runs.
			if ((tbStock is null || string.IsNullOrEmpty(tbStock.Text)) && (tbBin is null || string.IsNullOrEmpty(tbBin.Text)) && (tbQty is null || string.IsNullOrEmpty(tbQty.Text)) && (tbLot is null || string.IsNullOrEmpty(tbLot.Text)))
			{
				gmdlUtility.WriteDebug($"{nameof(gfrmItems)}.{nameof(ProcessSaveAsync)}", "Abort Start");
				btnClear_Click(null, null);
				isFalse();
				return;
			}
			// A tare that is flagged open but whose status is not in process blocks the save.
			if (bTareOpenFlag && GlobalInfo.Options.TareStatus != clsOptions.eStatus.eStatusInProcess)
			{
				DisplayError("No tare open!");
				isFalse();
				return;
			}
			// The flag is set only after every early return, so those exits never leave it stuck
			// true.
			this.static_ProcessSave_inProcess = true;
			gmdlUtility.WriteDebug("gfrmItems.ProcessSaveAsync", new string[] { "TRUE Process" });
			// Save and chain input stay disabled until one of the two wrappers below restores
			// them.
			this.btnSave.Enabled = false;
			this.cChain.PostActive = false;
			this.cChain.IgnoreKeyboard = true;
			Action action = new Action(delegate
			{
				this.btnSave.Enabled = true;
				this.cChain.PostActive = true;
				this.cChain.IgnoreKeyboard = false;
				this.static_ProcessSave_inProcess = false;
				isTrue.Invoke();
				gmdlUtility.WriteDebug("gfrmItems.ProcessSaveAsync", new string[] { "End TRUE" });
			});
			// The failure wrapper reloads the data first, so the grid shows the state left after
			// the failed save.
			Action action2 = new Action(delegate
			{
				this.LoadData();
				this.btnSave.Enabled = true;
				this.cChain.PostActive = true;
				this.cChain.IgnoreKeyboard = false;
				this.static_ProcessSave_inProcess = false;
				isFalse.Invoke();
				gmdlUtility.WriteDebug("gfrmItems.ProcessSaveAsync", new string[] { "End FALSE" });
			});
			this.ActualProcessSaveAsync(action, action2);
			// This line follows the call directly, so it is logged whichever wrapper later runs.
			gmdlUtility.WriteDebug("gfrmItems.ProcessSaveAsync", new string[] { "End TRUE" });
		}

		/// <summary>
		/// Checks cartons, bin, lot and serial in that order, then writes the line. Each check that
		/// fails shows its message, sets the field to return to, and calls isFalse exactly once.
		/// An invalid carton quantity returns -1 with the reason in Msg instead.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		private int SaveRecord(string Code, string bin, string lot, decimal Qty, decimal StkQty, decimal QtyPer, decimal StkQtyPer, ref string Msg, Action isTrue, Action isFalse)
		{
			// The working values live in tmp fields because the bin check continues in a delegate;
			// a carton count of 1 leaves the quantities unchanged when no cartons are entered.
			this.tmpCode = Code;
			this.tmpQty = Qty;
			this.tmpStkQty = StkQty;
			this.tmpQtyPer = QtyPer;
			this.tmpStkQtyPer = StkQtyPer;
			this.tmpCartons = 1m;
			string tmpMsg = string.Empty;
			if (this.tbCartons != null)
			{
				// Empty cartons text keeps the count at 1; otherwise the text must pass
				// TryParseInt32, and for example "3" makes tmpCartons 3.
				string tmpSQty = Trimming.TrimX(this.tbCartons.Text);
				if (!string.IsNullOrEmpty(tmpSQty))
				{
					if (!GlobalInfo.TryParseInt32(tmpSQty))
					{
						tmpMsg = "Carton quantity invalid";
					}
					if (!string.IsNullOrEmpty(tmpMsg))
					{
						Msg = tmpMsg;
						this.tbCartons.Focus();
						return -1;
					}
					this.tmpCartons = Convert.ToDecimal(tmpSQty);
				}
			}
			if (GlobalInfo.Items.CatchWeight)
			{
				// With catch weight and AutoOne the entered amount becomes the stocking quantity
				// and the unit quantity is forced to 1, so Qty 12.5 becomes StkQty 12.5 and Qty 1.
				if (GlobalInfo.Options.SplitUOM == clsOptions.eSplitUOM.AutoOne)
				{
					this.tmpStkQty = this.tmpQty;
					this.tmpQty = 1m;
				}
			}
			else if (this.tbStkQty == null)
			{
				// Without a stocking quantity box (SplitUOM) there is no stocking quantity.
				this.tmpStkQty = 0m;
			}
			string tmpBin = string.Empty;
			// The first delegate continues the save after the bin check. The second reports the
			// bin failure, shows tmpMsg only when it is set, and sends the user back to Bin.
			this.CheckBinDuringSaveAsync(ref tmpBin, ref tmpMsg, this.tmpCode, delegate
			{
				// The lookup bin stays empty only when the direction is PutAwayOrCount and
				// BinCapture is neither Verify nor Track.
				string tmpLookBin = string.Empty;
				if (GlobalInfo.gblDirection != GlobalInfo.Direction.PutAwayOrCount)
				{
					tmpLookBin = tmpBin;
				}
				if (GlobalInfo.Options.BinCapture == clsOptions.eCapture.Verify)
				{
					tmpLookBin = tmpBin;
				}
				if (GlobalInfo.Options.BinCapture == clsOptions.eCapture.Track)
				{
					tmpLookBin = tmpBin;
				}
				string tmpLot = string.Empty;
				if (!this.CheckLotDuringSave(ref tmpLot, ref tmpMsg, this.tmpCode, tmpBin))
				{
					this.DisplayError(tmpMsg);
					this.NextField = gfrmItems.eCurrentField.Lot;
					isFalse();
					return;
				}
				// The lookup lot stays empty only when the direction is PutAwayOrCount and
				// LotCapture is not Validate.
				string tmpLookLot = string.Empty;
				if (GlobalInfo.gblDirection != GlobalInfo.Direction.PutAwayOrCount)
				{
					tmpLookLot = tmpLot;
				}
				if (GlobalInfo.Options.LotCapture == clsOptions.eLots.Validate)
				{
					tmpLookLot = tmpLot;
				}
				string tmpSerial = string.Empty;
				if (this.tbSerial != null)
				{
					this.Serial = this.tbSerial.Text.Trim();
					if (!this.CheckSerialDuringSave(ref tmpSerial, ref tmpMsg, this.tmpCode, tmpLookBin, tmpLookLot))
					{
						this.DisplayError(tmpMsg);
						this.NextField = gfrmItems.eCurrentField.Serial;
						isFalse();
						return;
					}
				}
				// The per-carton values are kept before multiplying: Qty 4 with 3 cartons gives
				// QtyPer 4 and Qty 12.
				this.tmpStkQtyPer = this.tmpStkQty;
				this.tmpStkQty = this.tmpStkQty * this.tmpCartons;
				this.tmpQtyPer = this.tmpQty;
				this.tmpQty = this.tmpQty * this.tmpCartons;
				this.Lot = tmpLot;
				this.Bin = tmpBin;
				this.Serial = tmpSerial;
				this.Quantity = this.tmpQty;
				this.QuantityPer = this.tmpQtyPer;
				this.StockingQty = this.tmpStkQty;
				this.StockingQtyPer = this.tmpStkQtyPer;
				this.Cartons = this.tmpCartons;
				GlobalInfo.Details.Lot = tmpLot;
				GlobalInfo.Details.Bin = tmpBin;
				GlobalInfo.Details.Serial = tmpSerial;
				// PickUpdate starts with RefreshRequired false. UpdateOtherPicks may set it to ask
				// for a reload, and a false return from it ends the save as a failure.
				gmdlMain.PickUpdate pickUpdate = default(gmdlMain.PickUpdate);
				gmdlMain.PickUpdate newPickUpdate = pickUpdate;
				newPickUpdate.RefreshRequired = false;
				pickUpdate = newPickUpdate;
				if (!gmdlMain.UpdateOtherPicks(ref pickUpdate, GlobalInfo.Items.Line, tmpSerial))
				{
					isFalse();
					return;
				}
				if (pickUpdate.RefreshRequired)
				{
					this.LoadData();
				}
				gmdlUtility.WriteDebug("ActualProcessSaveAsync", new string[]
				{
				GlobalInfo.Items.StockCode,
				this.Bin,
				this.Quantity.ToString(),
				this.Lot,
				this.Serial
				});
				// For a matching line, Pulling only updates the expected quantity, Adding saves
				// the quantity, and PutAwayOrCount checks the quantity before saving or asking for
				// serials.
				if (GlobalInfo.Items.LookUp(this.tmpCode, tmpLookBin, tmpLookLot))
				{
					if (GlobalInfo.Items.FindItemLine(this.tmpCode, this.tmpQty, this.HoldSelectedItem))
					{
						GlobalInfo.Direction direction = GlobalInfo.gblDirection;
						if (direction == GlobalInfo.Direction.Pulling)
						{
							GlobalInfo.Items.UpdateExpected(this.tmpQty);
						}
						else if (direction == GlobalInfo.Direction.Adding)
						{
							this.SaveQuantity(false);
						}
						else if (direction == GlobalInfo.Direction.PutAwayOrCount)
						{
							// The weight-adjusted quantity replaces tmpQty before CheckQuantity
							// checks it.
							this.tmpQty = this.CheckQtyIsWeight(this.tmpQty);
							if (!GlobalInfo.Items.CheckQuantity(this.tmpQty))
							{
								isFalse();
								return;
							}
							// With manual serials and Simple capture the quantity is saved only
							// from the input form's OK callback. When no form is shown, isTrue
							// runs without SaveQuantity, and all of these returns skip the input
							// clearing and reload below.
							if (GlobalInfo.Items.Serials == clsItem.eSerialType.Manual && GlobalInfo.Options.SerialCapture == clsOptions.eSerials.Simple)
							{
								this.dSimpleQty = this.tmpQty;
								if (this.AskSerial(false))
								{
									// The quantity is copied before AskSerialInputs builds the
									// form's inputs from it.
									decimal simpleQty = this.dSimpleQty;
									gfrmInputMany inputMany = new gfrmInputMany(this, "Item Details", delegate
									{
										this.EnableMenu();
										this.SaveQuantity(false);
										isTrue.Invoke();
									}, delegate
									{
										this.EnableMenu();
										this.CurrentField = gfrmItems.eCurrentField.NoField;
										this.Serial = string.Empty;
										GlobalInfo.Details.Serial = string.Empty;
										this.Quantity = 0m;
										this.DisplayError("Input Cancelled");
										isFalse();
									});
									this.AskSerialInputs(inputMany, simpleQty);
									if (inputMany.Items.Count > 0)
									{
										inputMany.Show();
										return;
									}
									else
									{
										isTrue();
										return;
									}
								}
								else
								{
									isTrue();
									return;
								}
							}
							else
							{
								this.SaveQuantity(false);
							}
						}
					}
					else
					{
						// FindItemLine has shown "No Open Lines!": nothing is saved.
						isFalse();
						return;
					}
				}
				else if (this.AllowNewItem(this.tmpCode))
				{
					// An unknown but allowed code is added as a new item under the current status
					// ID and bin, then looked up again so SaveQuantity applies to it.
					GlobalInfo.Items.Clear();
					GlobalInfo.Items.ID = GlobalInfo.Status.ID;
					GlobalInfo.Items.StockCode = this.tmpCode;
					GlobalInfo.Items.Bin = tmpBin;
					GlobalInfo.Items.AddNew();
					GlobalInfo.Items.LookUp(this.tmpCode, tmpLookBin, tmpLookLot);
					this.SaveQuantity(false);
				}
				else
				{
					this.DisplayError("No Match Found");
					isFalse();
					return;
				}
				// With TextClear the inputs are cleared and focus moves to the next field;
				// otherwise entry returns to the quantity field. The quantity box is emptied in
				// both cases.
				if (GlobalInfo.Info.TextClear)
				{
					this.ClearInputs();
					if (this.SetNextField(true))
					{
						this.CurrentField = this.NextField;
						this.SetFocus();
					}
				}
				else
				{
					this.CurrentField = gfrmItems.eCurrentField.Qty;
				}
				this.tbQty.Text = string.Empty;
				this.ValidResponse();
				if (GlobalInfo.Items.Kit)
				{
					// For a kit the view returns to the parent line before the reload.
					GlobalInfo.Items.ParentView = GlobalInfo.Items.ParentLine;
				}
				this.LoadData(this.CurrentField);
				this.CheckTarePack();
				isTrue();
			}, delegate
			{
				if (!string.IsNullOrEmpty(tmpMsg))
				{
					DisplayError(tmpMsg);
				}
				this.NextField = gfrmItems.eCurrentField.Bin;
				isFalse();
			});
			// The method returns 0 whatever the checks decide; the outcome reaches the caller only
			// through isTrue or isFalse.
			return 0;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		private void CheckCloseOptionsAsync(Action okIsTrue, Action cancelIsFalse)
		{
			// Once the release and optional questions are answered, the ClosePack option ends the
			// open pack before the caller closes the form.
			Action closeOk = okIsTrue;
			okIsTrue = () => { if (bClosePack) EndPackAsync(closeOk); else closeOk(); };
			// Button3 marks the case with no question. The "Release" option defaults to the first
			// button, "Incomplete" to the second, and any other value or null stores Yes without
			// asking.
			MessageBoxDefaultButton tmpDefault = MessageBoxDefaultButton.Button3;
			string tmpRelease = GlobalInfo.Options.GetOptionString("Release");
			if (tmpRelease != null)
			{
				if (!(tmpRelease == "Release"))
				{
					if (tmpRelease == "Incomplete")
					{
						tmpDefault = MessageBoxDefaultButton.Button2;
					}
				}
				else
				{
					tmpDefault = MessageBoxDefaultButton.Button1;
				}
			}
			// The answer is stored as the text "Yes" or "No". Optional questions are asked only
			// when OptionalCount is above zero, and otherwise the close goes straight on.
			Action<string> CheckOptions = delegate(string tmpReleaseString)
			{
				GlobalInfo.Options.SetGenericString("Release", tmpReleaseString, clsOptions.eYesNo.No);
				if (GlobalInfo.Options.OptionalCount > 0)
				{
					gmdlUtility.WriteDebug("gfrmItems.CheckCloseOptions", new string[] { "Checking for Options" });
					MyProject.Forms.gfrmOptional.ShowDialogAsync(okIsTrue, cancelIsFalse, this);
					return;
				}
				okIsTrue();
			};
			if (tmpDefault != MessageBoxDefaultButton.Button3)
			{
				// The first callback stores Yes and the third stores No; the middle one abandons
				// the close through cancelIsFalse.
				MessageBoxAsync.Show("Release?", "Please Select", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, tmpDefault, delegate
				{
					CheckOptions.Invoke(DialogResult.Yes.ToString());
				}, delegate
				{
					cancelIsFalse();
				}, delegate
				{
					CheckOptions.Invoke(DialogResult.No.ToString());
				});
				return;
			}
			CheckOptions(DialogResult.Yes.ToString());
		}

		/// <summary>
		/// Each row whose StockCode matches the stock box, trimmed and compared case-insensitively,
		/// is selected and every other row is unselected. The current row ends on the last match
		/// and HoldSelectedItem is reset to -1. Errors are only logged, and layout is resumed in
		/// the finally block.
		/// </summary>
		private void DoHighlightStock(DataTable CurrentGridDatatable)
		{
			try
			{
				if (CurrentGridDatatable != null && CurrentGridDatatable.Columns.Contains("StockCode"))
				{
					int gridRow = 0;
					int gridCol = CurrentGridDatatable.Columns["StockCode"].Ordinal;
					int gridPrecol = -1;
					this.dgItems.SuspendLayout();
					foreach (DataRow row in CurrentGridDatatable.Rows)
					{
						if (row.ItemArray[gridCol].ToString().Trim().ToUpper() == this.tbStock.Text.Trim().ToUpper())
						{
							this.dgItems.Select(gridRow);
							this.dgItems.CurrentRowIndex = gridRow;
							this.HoldSelectedItem = -1;
						}
						else
						{
							this.dgItems.UnSelect(gridRow);
						}
						gridRow++;
					}
					this.dgItems.Feature(gridPrecol);
				}
			}
			catch (Exception ex)
			{
				gmdlUtility.WriteLog("Highlight Stock Error: " + ex.Message);
			}
			finally
			{
				this.dgItems.ResumeLayout();
			}
		}

		#region "Classes"

		/// <summary>
		/// These values name the fields that NextField and CurrentField send focus to, for example
		/// Lot after a failed lot check.
		/// </summary>
		private enum eCurrentField
		{
			NoField,
			FirstField,
			Stock,
			Bin,
			Lot,
			Serial,
			Qty,
			StkQty,
			SimpleQty,
			OrderQty,
			OrderQtyRem,
			eFieldLastInput,
			PopupInputs,
			BinInput,
			LotInput,
			SerialInput,
			QtyInput,
			Dimensions,
			PackTracking,
			PackMark,
			PackCode,
			PackDimensions,
			PalletTracking,
			PalletMark,
			PalletCode,
			PalletDimensions,
			TareNumber,
			PackNumber,
			FLengthInput,
			FWidthInput,
			FHeightInput,
			LLengthInput,
			LWidthInput,
			LHeightInput,
			WeightInput,
			VolumenInput
		}

		private enum eLPCheck
		{
			None,
			Yes,
			Order
		}

		private enum LPBasis
		{
			None,
			Quantity,
			Carton
		}


		private delegate void CallInputBox();

		private delegate void CallPackStatusClosed();

		private delegate void DoProcessScans();


		private delegate bool CallAskSerial();


		#endregion

	}
}
