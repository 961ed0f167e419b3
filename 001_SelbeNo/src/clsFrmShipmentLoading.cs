/*
 * Loads a shipment by picking it and then scanning each of its pallets off a list until none
 * remain. Validation of the two text boxes reaches HandleShipment or HandlePallet. A shipment, or
 * a pallet from which the shipment is found, goes through LookupShipment. That method checks the
 * shipment's status against the statuses allowed at load, fills the list with its pallet marks and
 * posts the start of loading. CheckPallet removes each scanned pallet from the list. PerformPost
 * refuses while the list still has items; otherwise it posts the end of loading and, depending on
 * the Release setting, shows a release dialog or posts a release directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SelbeNo.My;
using SelbeNo.myControls;

namespace SelbeNo
{
	/// <summary>
	/// Form used to load the pallets of a shipment
	/// </summary>
	internal class clsFrmShipmentLoading : DirectForm
	{
		private AskQueryClass AskQuery;
		private myControls.myTextbox tbShipment;
		private myControls.myTextbox tbPallet;
		/// <summary>
		/// Shipment for which loading was last started; it lets LookupShipment skip a repeat
		/// lookup, and Clear(true) resets it.
		/// </summary>
		private string sLastShipment;
		/// <summary>
		/// Read at load, these flags choose which shipment statuses may be loaded.
		/// </summary>
		private bool bStatusOpen;
		private bool bStatusWaiting;
		private bool bStatusLoaded;
		/// <summary>
		/// Release setting read at load. "Questions" and "Direct" each trigger a release in
		/// PerformPost; any other value triggers none.
		/// </summary>
		private string sRelease;

		internal override void Clear()
		{
			Clear(true);
		}
		/// <summary>
		/// ClearAll also unlocks and empties the shipment box, which HandleShipment disables after
		/// a successful lookup. Without ClearAll, only the pallet box is cleared.
		/// </summary>
		internal override void Clear(bool ClearAll)
		{
			base.Clear(ClearAll);
			tbPallet.Clear();
			if (ClearAll)
			{
				tbShipment.Enabled = true;
				sLastShipment = string.Empty;
				tbShipment.Clear();
			}
			cChain.SetFirstFocus(true);
		}
		public override bool PerformPost()
		{

			Post.Clear();

			// The shipment box is normally disabled by this point, and the flag is raised only
			// around this one check.
			gmdlChecks.IgnoreEnabledState = true;
			bool shipmentOk = gmdlChecks.CheckShipment(tbShipment);
			gmdlChecks.IgnoreEnabledState = false;
			if (!shipmentOk)
			{
				return false;
			}
			if (!PerformCheck())
			{
				return false;
			}
			GlobalInfo.gblMessage.ShowMessage("Completing shipment load");
			Post.Action = "End";
			Post.PerformEDISLB();
			if (Window.mBoxPostError())
			{
				return false;
			}

			// After the end of loading posts, a release follows only for the two recognised
			// settings.
			if (sRelease == "Questions")
			{
				My.MyProject.Forms.FrmShipmentRelease.SetShipment(tbShipment.Text);
				My.MyProject.Forms.FrmShipmentRelease.ShowDialog();
			}

			if (sRelease == "Direct")
			{
				GlobalInfo.gblMessage.ShowMessage("Releasing shipment");
				Post.Notation = string.Empty;
				Post.PerformEDISRB();
				if (Window.mBoxPostError())
				{
					return false;
				}
			}

			// Resets the form for the next shipment, which also forces a fresh lookup.
			Clear(true);
			return true;
		}
		private bool PerformCheck()
		{
			// Any pallet still typed in the box is processed first, so a last scan that was not
			// yet validated counts before the list is judged.
			CheckPallet();
			if (lbList.Items.Count > 0)
			{
				Window.mBoxError("Not all pallets are loaded!");
				return false;
			}
			return true;
		}
		public void HandleValidate(string Name, ref bool Cancel)
		{
			// Reacts only when this form is current; Cancel takes the handler's return value.
			if (base.Name != gmdlMain.CurrentForm)
				return;
			switch (Name)
			{
				case "tbShipment":
					Cancel = HandleShipment();
					break;
				case "tbPallet":
					Cancel = HandlePallet();
					break;
			}

		}
		private bool HandleShipment()
		{
			bool blnExit;
			// Input longer than nine characters is taken as a pallet scanned into the shipment
			// box. It is moved to the pallet box and the shipment box is emptied, so HandlePallet
			// looks the shipment up from the pallet.
			if (tbShipment.Text.Length > 9)
			{
				tbPallet.Text = tbShipment.Text;
				tbShipment.Clear();
				blnExit = HandlePallet();
			}
			else if (!gmdlChecks.CheckShipment(tbShipment))
			{
				blnExit = true;
			}
			else
			{
				blnExit = !LookupShipment();
			}
			if (blnExit)
			{
				cChain.ForceFocus(tbShipment);
			}
			else
			{
				// Locking the shipment box keeps the list tied to one shipment until Clear(true).
				tbShipment.Enabled = false;
			}
			cChain.ForceFocus(tbPallet);
			return blnExit;
		}
		private bool HandlePallet()
		{
			bool blnExit = false;
			if (string.IsNullOrEmpty(tbShipment.Text))
			{
				// With no shipment yet, LookupShipment uses the pallet text as its query.
				blnExit = !LookupShipment();
				cChain.ForceFocus(tbShipment);
			}
			if (!blnExit)
			{
				blnExit = CheckPallet();
				cChain.ForceFocus(tbPallet);
			}
			return blnExit;
		}
		private bool CheckPallet()
		{
			string Pallet = tbPallet.Text.Trim();
			if (string.IsNullOrEmpty(Pallet))
			{
				return false;
			}
			// Short entries are padded to nine digits, so "123" becomes "000000123", and compared
			// with the nine characters starting at position 10 of each list entry. A match is
			// replaced by the full list entry, and the last match wins.
			if (Pallet.Length <= 9)
			{
				Pallet = Pallet.PadLeft(9, '0');
				foreach (string Check in lbList.Items)
				{
					if (Check.Substring(10, 9) == Pallet)
					{
						Pallet = Check;
					}
				}
			}
			if (!OnList(Pallet))
			{
				// A pallet that is in the shipment's marks but no longer on the list was removed
				// by an earlier scan.
				if (AskQuery.ShipmentMarks.IndexOf(Pallet) > -1)
				{
					Window.mBoxError("Already scanned!");
				}
				else
				{
					Window.mBoxError("Not on shipment!");
				}
				tbPallet.Clear();
				return false;
			}
			if (lbList.Items.Count == 0 && tbShipment.Text.Trim().Length == 0 && !cbCreateParent.Checked)
			{
				Window.mBoxError("No Shipment", "Shipment");
				return false;
			}
			// Removing the entry marks the pallet as loaded; once the list is empty, PerformCheck
			// lets the post go ahead.
			lbList.Items.Remove(Pallet);
			tbPallet.Clear();
			return true;

		}

		public clsFrmShipmentLoading() : base(SelbeNo.gclsInfo.eProgram.eShipLoading)
		{
			AskQuery = new AskQueryClass();
			sLastShipment = string.Empty;
			sRelease = string.Empty;
			this.Load += new EventHandler(frm_Load);
			Start("ShipmentLoading", "Shipment Loading");
		}
		void frm_Load(object sender, EventArgs e)
		{

			if (!StartLoad())
			{
				return;
			}
			// Missing or non-yes settings leave a status disallowed.
			bStatusOpen = GlobalInfo.Info.IsYes("StatusOpen", EProgram);
			bStatusWaiting = GlobalInfo.Info.IsYes("StatusWaiting", EProgram);
			bStatusLoaded = GlobalInfo.Info.IsYes("StatusLoaded", EProgram);
			sRelease = GlobalInfo.Info.FindIfExists("Release", EProgram, string.Empty);

			tbShipment = cChain.CreateTB(eFieldType.Shipment, "Shipment", "Shipment:");
			tbPallet = cChain.CreateTB(eFieldType.Unknown, "Pallet", "Pallet:");
			cChain.MoveAfterDirectScan = true;
			AddListBox("Pallets to load :");
			base.Controls.Add(cChain.AddButtons());

			cChain.Validate += HandleValidate;
			EndLoad();
			Activated += new System.EventHandler(frm_Activated);
			// Called once directly so the Activated handling also runs for this first display.
			frm_Activated(sender,e);
		}

		bool LookupShipment()
		{

			if (!(string.IsNullOrEmpty(tbShipment.Text))
			
			 && tbShipment.Text == sLastShipment)
			{
				// Already did it for this shipment
				return true;

			}
			// The query is restricted by setting addresses, orders, packs and items to "No".
			GlobalInfo.gblMessage.ShowMessage("Checking Shipment...");
			AskQuery.IncludeOptions.Add("Addresses", "No");
			AskQuery.IncludeOptions.Add("Orders", "No");
			AskQuery.IncludeOptions.Add("Packs", "No");
			AskQuery.IncludeOptions.Add("Items", "No");
			string strQueryString;
			// Without a shipment number, the pallet text is sent as the query so the shipment can
			// be found from it.
			if (!string.IsNullOrEmpty(tbShipment.Text))
			{
				strQueryString = tbShipment.Text;
			}
			else
			{
				strQueryString = tbPallet.Text;
			}
			if (!AskQuery.ParseShipQuery(strQueryString))
			{
				if (GlobalInfo.SYSPRO.ErrorExists)
				{
					Window.mBoxError(GlobalInfo.SYSPRO.ErrorString);
				}
				else
				{
					Window.mBoxPostError();
				}
				return false;
			}
			bool Process = false;
			// Status codes I, T and K each pass only if the matching option was enabled at load;
			// any other code is refused.
			if (AskQuery.Status2 == "I" && bStatusOpen)
			{
				Process = true;
			}
			if (AskQuery.Status2 == "T" && bStatusWaiting)
			{
				Process = true;
			}
			if (AskQuery.Status2 == "K" && bStatusLoaded)
			{
				Process = true;
			}
			if (!Process)
			{
				Window.mBoxError("Invalid shipment status : " + AskQuery.Status);
				return false;
			}
			if (AskQuery.ShipmentMarks.Count == 0)
			{
				Window.mBoxError("No pallets found on shipment");
				return false;
			}

			// The shipment returned by the query replaces what was typed, for example when it was
			// found from a pallet. sLastShipment keeps that value for the repeat check once the
			// start of loading has been posted.
			tbShipment.Text = AskQuery.Shipment;
			// The list is rebuilt from the shipment's marks, so pallets scanned before a new
			// lookup reappear.
			lbList.Items.Clear();
			foreach (string str in AskQuery.ShipmentMarks)
			{
				AddToList(str);
			}
			lbList.SelectedIndex = -1;
			GlobalInfo.gblMessage.ShowMessage("Starting load...");
			if (!(gmdlChecks.CheckShipment(tbShipment)))
			{
				return false;
			}
			// The start is posted only after the list is filled. sLastShipment is set only when
			// this post succeeds, so after a failure the next validation looks the shipment up
			// again.
			Post.Action = "Start";
			Post.PerformEDISLB();
			if (Window.mBoxPostError())
			{
				return false;
			}
			sLastShipment = tbShipment.Text;
			GlobalInfo.gblMessage.HideMessage();

			return true;


		}

	}

}
