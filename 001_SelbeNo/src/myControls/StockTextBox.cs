using System;
using System.Windows.Forms;
using System.Drawing;
namespace SelbeNo.myControls
{
	/// <summary>
	/// A descendent of myTextbox just for stock codes
	/// </summary>
	public class StockTextBox : myTextbox
	{
		// When we're configured for job access we
		// won't inspect the stock codes.
		// This field indicates if we should access this info.
		public bool ShowInspection = false;

		private Label lclDesc;
		private QuantityTextBox lclQty;
		private Font lclDescAssignedFont;

		// quantity control to update with prorata info
		// stockTextbox [because it's part of the class] will know a quantity needs updated, but not what control contains it.
		public QuantityTextBox Qty
		{
			set
			{
				lclQty = value;
			}
		}

		// Sets the description display
		public Label Description
		{
			get
			{
				return lclDesc;
			}
			set
			{
				// Clearing detaches the resize handler from the old label, so this path expects a
				// label to have been assigned before.
				if (value == null)
				{
					lclDescAssignedFont = null;
					lclDesc.Resize -= new EventHandler(AdjustTextSize);
					lclDesc = value;
				}
				else
				{
					// The label's font is captured on assignment so text sizing can start from the
					// font it was given.
					lclDesc = value;
					lclDescAssignedFont = lclDesc.Font;
					lclDesc.Resize += new EventHandler(AdjustTextSize);
				}
			}
		}

		private void AdjustTextSize(Object sender, EventArgs e)
		{
		}

		/// <summary>Constructs a Stock Code Box</summary>
		public StockTextBox() : base(eFieldType.StockCode) { }

		// Have the Description display update when the entry changes
		protected override void OnTextChanged(EventArgs e)
		{
			// The description and unit are refreshed before base handlers run, so subscribers see
			// the updated secondary display.
			UpdateSecondary();
			base.OnTextChanged(e);
		}

		/// <summary>Updates the description and pro-rata info.</summary>
		/// <remarks>This function assumes successive calls should clear the display and start over, 
		/// and won't report any unknown stocks as errors, and will make the 
		/// stock code available to be posted, after the current HH session.</remarks>
		public void UpdateSecondary()
		{
			if (lclDesc != null)
			{
				lclDesc.BackColor = GlobalInfo.gblInfoColor;
				// A failed lookup blanks the description, and an unknown code is never flagged as
				// an error.
				if (GlobalInfo.StockLookup.Lookup(this.Text))
				{
					lclDesc.Text = GlobalInfo.StockLookup.DescriptionDisplay.ToString();
					if (GlobalInfo.StockLookup.Inspection == gclsStockCodes.eInspection.Yes)
						if (ShowInspection)
						{
							lclDesc.Text = GlobalInfo.Translation.Translate("Inspection Required");
							lclDesc.BackColor = Color.Red;
						}
				}
				else
					lclDesc.Text = string.Empty;
				AdjustTextSize(lclDesc, null);
			}
			if (lclQty != null)
			{
				// Any multiplier from the previous stock code is dropped when the code changes.
				lclQty.Multiplier = 0;

				// The unit is taken from the last lookup even when it failed, so the quantity
				// label follows whatever the lookup left behind.
				switch (GlobalInfo.Info.UOM)
				{
					case gclsInfo.eUOM.alt:
						lclQty.UOM = GlobalInfo.StockLookup.AUOM;
						break;
					case gclsInfo.eUOM.other:
						lclQty.UOM = GlobalInfo.StockLookup.OUOM;
						break;
					default: // primary
						lclQty.UOM = GlobalInfo.StockLookup.UOM;
						break;
				}
			}
		}
	}
}
