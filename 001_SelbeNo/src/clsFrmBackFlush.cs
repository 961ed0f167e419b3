/*
 * Drives a backflushing entry form built on DirectForm. Program options read in SetupOptionsNew
 * and SetupOptions decide which inputs frm_Load creates and which values are fixed instead. Clear
 * fills those fields from the defaults and from the warehouse lookup. PerformPost validates the
 * fields in a fixed order into the shared Post structure and stops at the first failure. It can
 * then load the bill of materials and ask for lot and serial details before posting the backflush.
 * After a post with no error message, it sends label settings when labels are enabled and clears
 * the per-entry fields, keeping the warehouse, route and option settings.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using SelbeNo.My;
using SelbeNo.myControls;

namespace SelbeNo
{
	internal class clsFrmBackFlush : DirectForm
	{
		// IssueFrom Checkbox on/off, if off have Warehouse Textbox on/off
		private CheckBox _cbIssueFrom;
		/// <summary>
		/// The setter moves the CheckStateChanged handler from the old control to the new one, so
		/// assigning the checkbox in frm_Load wires it once and leaves no handler on a replaced
		/// control.
		/// </summary>
		private CheckBox cbIssueFrom
		{
			get
			{
				return _cbIssueFrom;
			}

			set
			{
				if (_cbIssueFrom != null)
				{
					_cbIssueFrom.CheckStateChanged -= cbIssueFrom_CheckStateChanged;
				}
				_cbIssueFrom = value;
				if (_cbIssueFrom != null)
				{
					_cbIssueFrom.CheckStateChanged += cbIssueFrom_CheckStateChanged;
				}
			}
		}
		/// <summary>
		/// Set by SetupOptionsNew: bIssueCB shows the issue-from checkbox and bIssueTB shows the
		/// issue warehouse textbox. bIssueFrom is the checkbox's initial state, or the fixed value
		/// when the checkbox is hidden. bIssueWhse takes the issue warehouse from the warehouse
		/// lookup's CompWhse.
		/// </summary>
		bool bIssueCB;
		bool bIssueTB;
		bool bIssueFrom;
		bool bIssueWhse;
		// Used to determine which whse to issue from
		string dIssueWH;
		myTextbox tbIssueWhse;

		// Backflush all Levels switch
		System.Windows.Forms.CheckBox cbLevel;
		/// <summary>
		/// bLevel shows the all-levels checkbox; bLevelDefault is its initial state, or the value
		/// posted when the checkbox is hidden.
		/// </summary>
		bool bLevel;
		bool bLevelDefault;

		// Warehouse TextBox and Variable
		private myTextbox _tbWH;
		private myTextbox tbWarehouse
		{
			get
			{
				return _tbWH;
			}

			set
			{
				if (_tbWH != null)
				{
					_tbWH.LostFocus -= tbWH_LostFocus;
				}
				_tbWH = value;
				if (_tbWH != null)
				{
					_tbWH.LostFocus += tbWH_LostFocus;
				}
			}
		}
		/// <summary>
		/// Configured default warehouse. It is posted directly when bAskWH is off, and Clear uses
		/// it to refill the warehouse field and run the warehouse lookup.
		/// </summary>
		string sWH;

		// Bin Textbox and Variable
		string sBin;
		/// <summary>
		/// bAskWH and bAskBin decide whether warehouse and bin fields are created and validated, or
		/// whether sWH and sBin are posted unchanged.
		/// </summary>
		bool bAskWH;
		bool bAskBin;
		// Route Textbox and Variable
		myTextbox tbRoute;
		/// <summary>
		/// Route prefilled into the route textbox, or posted when no textbox exists. It comes from
		/// the Route option or, when bRouteWhse is set, from the warehouse lookup.
		/// </summary>
		string dRoute;
		bool bRoute;
		bool bRouteWhse;

        /// <summary>
        /// bLabels enables the label step after a successful post; bCheck makes PerformPost load
        /// the bill of materials and ask for lot and serial details.
        /// </summary>
        bool bLabels;
        bool bCheck;
        // Do not recalc OO
        bool bRealTime;

		/// <summary>
		/// Lot and serial information created by GetBOM and read afterwards by AskLSInfo and
		/// AddSerials during the same post.
		/// </summary>
		clsLSInfo cList;

		/// <summary>
		/// Turns the AskRoute, IssueFrom and Levels options into the flags above; an option value
		/// matched by no case keeps the defaults set just before each switch. It runs before
		/// frm_Load creates any controls, because the flags decide which controls are made.
		/// </summary>
		private void SetupOptionsNew()
		{


			// Setup Warehouse and Bin
			sWH = GlobalInfo.Info.FindInfoString("Whse", "", GlobalInfo.gblProgram);
			bAskWH = GlobalInfo.Info.IsNotNo("AskWhse","", gclsInfo.eProgram.eBackFlushing);


			sBin = GlobalInfo.Info.FindInfoString("Bin", "", GlobalInfo.gblProgram);
			bAskBin = GlobalInfo.Info.IsNotNo("AskBin","", gclsInfo.eProgram.eBackFlushing);

			// Setup Route information
			bRoute = false;
			bRouteWhse = false;
			dRoute = string.Empty;

			// D-Route shows a route textbox prefilled from the Route option, and F-Route posts
			// that option with no textbox. D-Control shows the textbox but fills it from the
			// warehouse lookup, and F-Control uses the lookup route with no textbox. Any other
			// value gives no textbox and an empty route.
			switch (GlobalInfo.Info.FindInfoString("AskRoute", string.Empty, GlobalInfo.gblProgram))
			{
				case "D-Route":
					bRoute = true;
					dRoute = GlobalInfo.Info.FindInfoString("Route", string.Empty, GlobalInfo.gblProgram);
					break;

				case "F-Route":
					dRoute = GlobalInfo.Info.FindInfoString("Route", string.Empty, GlobalInfo.gblProgram);
					break;

				case "D-Control":
					bRoute = true;
					bRouteWhse = true;
					break;

				case "F-Control":
					bRouteWhse = true;
					break;
			}


			// Setup IssueFrom and Issue Warehouse Overrides
			bIssueCB = true;
			bIssueTB = true;
			bIssueFrom = true;
			bIssueWhse = false;
			dIssueWH = string.Empty;

			// D-Whse keeps the defaults: checkbox and issue textbox shown, checkbox initially on.
			// F-Whse hides both and always issues from the warehouse. D-Issue and F-Issue turn
			// issue-from off and take the issue warehouse from the IssueWhse option; F-Issue has
			// no textbox. D-Control and F-Control take the issue warehouse from the warehouse
			// lookup instead.
			switch (GlobalInfo.Info.FindInfoString("IssueFrom", string.Empty, GlobalInfo.gblProgram))
			{
				case "D-Whse":
					bIssueFrom = true;
					break;
				case "F-Whse":
					bIssueFrom = true;
					bIssueCB = false;
					bIssueTB = false;
					break;

				case "D-Issue":
					bIssueFrom = false;
					bIssueCB = false;
					dIssueWH = GlobalInfo.Info.FindInfoString("IssueWhse", string.Empty, GlobalInfo.gblProgram);
					break;

				case "F-Issue":
					bIssueFrom = false;
					bIssueCB = false;
					bIssueTB = false;
					dIssueWH = GlobalInfo.Info.FindInfoString("IssueWhse", string.Empty, GlobalInfo.gblProgram);
					break;

				case "D-Control":
					bIssueFrom = false;
					bIssueCB = false;
					bIssueWhse = true;
					break;

				case "F-Control":
					bIssueFrom = false;
					bIssueCB = false;
					bIssueTB = false;
					bIssueWhse = true;
					break;
			}

			// Backflush All Levels
			bLevel = true;
			bLevelDefault = false;

			// For example, F-On hides the checkbox and always posts all levels as on. D-On shows
			// it checked, and F-Off hides it and posts off. Any other value shows it unchecked.
			switch (GlobalInfo.Info.FindInfoString("Levels", string.Empty, GlobalInfo.gblProgram))
			{
				case "D-On":
					bLevelDefault = true;
					break;

				case "F-Off":
					bLevel = false;
					break;

				case "F-On":
					bLevel = false;
					bLevelDefault = true;
					break;

				default:
					bLevelDefault = false;
					break;
			}

		}

        /// <summary>
        /// Called after the controls are created in frm_Load; the Check option turns on the
        /// bill-of-materials and lot/serial step in PerformPost.
        /// </summary>
        private void SetupOptions()
        {

            // Check
            bCheck = GlobalInfo.Info.IsYes("Check", string.Empty, GlobalInfo.gblProgram);


        }

		internal override void Clear()
		{
			Clear(true);
		}

		/// <summary>
		/// With ClearAll true (start-up, or Clear()), the checkboxes, warehouse, issue warehouse
		/// and route are also reset. With false, used after a successful post, only per-entry
		/// fields are cleared, so the same warehouse and options carry over to the next entry.
		/// </summary>
		internal override void Clear(bool ClearAll)
		{

			Post.Clear();


			// Clear all Text Boxes
			be.Clear();
			tbQuantity.Clear();
			if (tbBin != null)
			{
				tbBin.Clear();
				// The bin is refilled with the configured default instead of being left empty.
				tbBin.Text = sBin;
			}

			tbLot.Clear();
			ClearNoteAndReference(ClearAll);

			if (tbLabelCode != null)
			{
				tbLabelCode.Clear();
			}

			if (tbLabelQty != null)
			{
				tbLabelQty.Clear();
				// The label quantity returns to 1 after every clear.
				tbLabelQty.Text = "1";
			}

			if (ClearAll)
			{

				// Set Backflush All Levels
				if (bLevel)
				{
					cbLevel.Checked = bLevelDefault;
				}

				// Issue From
				if (bIssueCB)
				{
					cbIssueFrom.Checked = bIssueFrom;
				}

				// The lookup runs on the default warehouse before the issue warehouse and route
				// are derived from it, so CompWhse and Route below reflect sWH.
				GlobalInfo.WhseLookup.Lookup(sWH);

				// Issue From Whse
				if (bIssueWhse)
				{
					// Control mode: the issue warehouse and route come from the default
					// warehouse's lookup.
					dIssueWH = GlobalInfo.WhseLookup.CompWhse;
				}

				if (bIssueTB)
				{
					tbIssueWhse.Text = dIssueWH;
				}

				if (bRouteWhse)
				{
					dRoute = GlobalInfo.WhseLookup.Route;
				}

				if (bRoute)
				{
					tbRoute.Text = dRoute;
				}

				// Clear all default values
				if (tbWarehouse != null)
				{
					tbWarehouse.Text = sWH;
				}
			}

			cChain.FirstFocus(true);

			cChain.ForceFocus();
		}


		/// <summary>
		/// Called from PerformPost after the field checks; it loads the bill of materials for the
		/// stock code and route held in Post. Each call replaces cList with a new clsLSInfo. On
		/// failure the list's error is shown, and false stops the post.
		/// </summary>
		private bool GetBOM()
		{
			cList = new clsLSInfo();

			msg.Message = "Retrieving BOM";

			msg.Show();

			bool retVal = cList.LoadBOM(Post.StockCode, Post.Route);

			msg.Hide();


			if (!retVal)
			{

				MessageBox.Show(cList.ErrorMessage.ToString(), "SYSPRO e.Net", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}


			return retVal;


		}

		/// <summary>
		/// Hands cList and the entered quantity to the lots form, and hides this form while the
		/// modal dialog runs. Cancel returns false and aborts the post. Otherwise lot and serial
		/// details from cList are copied into Post, with the serials created first.
		/// </summary>
		private bool AskLSInfo()
		{

            My.MyProject.Forms.frmLots.LSInfo = cList;
			My.MyProject.Forms.frmLots.ParentQty = tbQuantity.Quantity;

            My.MyProject.Forms.frmLots.Initialize();

			Hide();

			bool bCancel = My.MyProject.Forms.frmLots.ShowDialog()==System.Windows.Forms.DialogResult.Cancel;

			Show();
			// Processes pending messages so the re-shown form is handled before posting continues.
			Application.DoEvents();

			if (bCancel)
			{
				return false;
			}


			if (!(cList.LotInfo == null))
			{
				Post.LotList = cList.LotInfo;
			}

			if (!(cList.SerialInfo == null))
			{
				AddSerials();

				Post.SerialList = cList.SerialInfo;
			}


			return true;

		}

		/// <summary>
		/// Serials are created in the warehouse being posted: the entered warehouse when that field
		/// exists, otherwise sWH. Only entries whose Quantity is -1 are sent to AddSerial, and the
		/// method returns true in every case.
		/// </summary>
		private bool AddSerials()
		{

			msg.Message = "Creating Serials";

			msg.Show();

			string sWHse = sWH;
			if (tbWarehouse != null)
			{
				sWHse = tbWarehouse.Text;
			}
			foreach (LSDetail.LotSerialDetail L in cList.SerialInfo.SerialList)
			{
				if (L.Quantity == -1)
				{
					AddSerial(L.Component, sWHse, L.LSInfo);
				}
			}


			msg.Hide();

			return true;
		}
		/// <summary>
		/// Builds a CreateSerial XML request for one stock code, warehouse and serial and posts it
		/// with business object EDIGSC. The post's result is not read and true is always returned,
		/// so the backflush continues whatever the outcome.
		/// </summary>
		private bool AddSerial(string Stock, string Whse, string Serial)
		{

			// OK, see if we add a Serial in Stock Codes
			// If not just ignore
			gclsXML xmlIn = new gclsXML();
			xmlIn.AddLevel("CreateSerial");
			xmlIn.AddTag("StockCode", Stock);
			xmlIn.AddTag("Warehouse", Whse);
			xmlIn.AddTag("SerialNumber", Serial);
			xmlIn.Close();


			GlobalInfo.SYSPRO.Post("EDIGSC", xmlIn.XMLString);

			return true;

		}

		/// <summary>
		/// Every return gives false, including after a successful post; clearing after success
		/// happens here through Clear(false). The order is fixed: options go into Post, then the
		/// issue warehouse, warehouse, route, stock code, quantity, bin, lot, reference and note
		/// are checked. Each check returns at once on failure, leaving the entered values for
		/// correction.
		/// </summary>
		public override bool PerformPost()
		{

			// Assume False return to Do Not Clear all TextBoxes
			bool retVal = false;

			Post.Clear(); // Clear the Structure

            // bRealTime comes from the RealTimeInv option read in frm_Load.
            Post.RealTimeGL = bRealTime;





			// Hidden checkboxes fall back to the values fixed by SetupOptionsNew.
			if (bLevel)
			{
				Post.BFLevel = cbLevel.Checked;
			}
			else
			{
				Post.BFLevel = bLevelDefault;
			}

			if (bIssueCB)
			{
				Post.BFIssue = cbIssueFrom.Checked;
			}
			else
			{
				Post.BFIssue = bIssueFrom;
			}

            // The issue warehouse matters only when issue-from is off. A shown textbox is
            // validated; otherwise the configured or looked-up dIssueWH is posted.
            if (!Post.BFIssue)
            {

                if (bIssueTB)
                {
                    if (!gmdlChecks.CheckIssueWH(tbIssueWhse))
					{
						return retVal;
					}

                }
                else
                {
                    Post.IssueWarehouse = dIssueWH;
				}
			}


			// Warehouse
			if (bAskWH)
			{
				if (!gmdlChecks.CheckWH(tbWarehouse))
				{
					return retVal;
				}

			}
			else
			{
				Post.Warehouse = sWH;
			}



			// Route
			if (bRoute)
			{
				if (!gmdlChecks.CheckRoute(tbRoute))
				{
					return retVal;
				}

			}
			else
			{
				Post.Route = dRoute;
			}

			if (!gmdlChecks.CheckStk(be))
			{
				return retVal;
			}

			if (!gmdlChecks.CheckQty(tbQuantity))
			{
				return retVal;
			}


			// Bin
			if (bAskBin)
			{
				if (!gmdlChecks.CheckBin(tbBin))
				{
					return retVal;
				}
			}
			else
			{
				Post.Bin = sBin;
			}


			if (!gmdlChecks.CheckLot(tbLot))
			{
				return retVal;
			}

			if (!gmdlChecks.CheckRef(bf))
			{
				return retVal;
			}

			if (!gmdlChecks.CheckNote(tbNote))
			{
				return retVal;
			}

            // If they want the Stock Check
            // Do it First, it will also be OK if there is no Lots and or Serials

            if (tbSerial.Text.Length>0)
            {
				Post.AddSerial(tbSerial.Text, Post.Quantity);
			}

			// If either step fails, the method returns before anything is posted.
			if (bCheck)
			{
				if (!GetBOM())
				{
					return retVal;
				}

				if (!AskLSInfo())
				{
					return retVal;
				}

			}


			// Ok everything is good then post the transactin to SYSPRO
			bool blnPosted = Post.PerformBackFlush();


			// the returned boolean is true/false the posted the transaction correctly
			if (!blnPosted)
			{
				// something went wrong with the Post
				return retVal;
			}


			// A post that returns true can still carry an error message. In that case the entries
			// stay on the form and focus goes back to the first field instead of clearing.
			if (Post.ErrorMessage.Length > 0)
			{

                MessageBox.Show(Post.ErrorMessage, "Posting Error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                cChain.FirstFocus();
				cChain.ForceFocus();
            }
			else
			{
                CheckLabels();
                Clear(false);
            }


			cChain.LastVisible = true; // Set to Start to Show Software Button
			return retVal;
		}


        /// <summary>
        /// Does nothing unless labels are enabled. CheckQty runs again before the label values are
        /// set. The label code is taken only in Operator mode, where its textbox exists. The count
        /// is set only when the label quantity textbox holds text that TryParseInt32 accepts.
        /// </summary>
        private void CheckLabels()
        {
            if (!bLabels)
            {
				return;
            }

            Post.LabelType = "BACKFLUSH";

            gmdlChecks.CheckQty(tbQuantity);

			if (tbLabelCode != null)
			{

                Post.LabelCode = tbLabelCode.Text;


			}

            if (tbLabelQty != null && GlobalInfo.TryParseInt32(tbLabelQty.Text))
            {
                Post.LabelCount = Convert.ToInt32(tbLabelQty.Text);
			}

            Post.PerformEDISCL();

			Window.mBoxPostError();



        }


        /// <summary>
        /// Returns early if StartLoad fails. Options are read before any control is created. The
        /// issue warehouse textbox is created before the warehouse field, unless bIssueWhse is set;
        /// in that case it is created after the warehouse field.
        /// </summary>
        private void frm_Load(object sender, System.EventArgs e)
		{

            if (!StartLoad())
			{
				return;
			}


			SetupOptionsNew();


            bRealTime = GlobalInfo.Info.IsYes("RealTimeInv");



			// Set all Standard Labels and Textboxes first

			if (bIssueCB)
			{
				cbIssueFrom = cChain.CreateCB("IssueFrom", "Issue from 'warehouse to use'");

			}

			if (bIssueTB && !bIssueWhse)
			{
				tbIssueWhse = cChain.CreateTB(eFieldType.Warehouse, "IssueWhse", "Issue Whse:");
			}

			if (bLevel)
			{
				cbLevel = cChain.CreateCB("Level", "Backflush all Levels");
			}

			if (bAskWH)
			{

				tbWarehouse = cChain.CreateTB(eFieldType.Warehouse);
				cChain.AddLastButton(tbWarehouse.Parent);

            }

			if (bIssueTB && bIssueWhse)
			{
				tbIssueWhse = cChain.CreateTB(eFieldType.Warehouse, "IssueWhse", "Issue Whse:");
			}

			if (bRoute)
			{
				tbRoute = cChain.CreateTB(eFieldType.Other, "Route", "Route:", 30);

			}


			be = cChain.CreateStockCode();

			// Without a warehouse field, the stock code field takes its place as the AddLastButton
			// target.
			if (!bAskWH)
			{
				cChain.AddLastButton(be.Parent);
			}

			tbQuantity = cChain.CreateQty();

			be.Qty = tbQuantity;

			if (bAskBin)
			{
				tbBin = cChain.CreateTB(eFieldType.Bin);

			}

			tbSerial = cChain.CreateTB(eFieldType.Serial);
			cChain.CheckSerialOverride = false;

			tbLot = cChain.CreateTB(eFieldType.Lot);

			bf = cChain.CreateTB(eFieldType.Reference);
			tbNote = cChain.CreateTB(eFieldType.Notation);

			// The Labels option Yes enables labels with no code field, and Operator also adds a
			// label code textbox. The label quantity textbox is added only when labels are on and
			// the Ask option for LabelQty is set.
			if (string.Compare(GlobalInfo.Info.FindInfoString("Labels", "",EProgram),"Yes")==0)
			{
				bLabels = true;

            }
            else if (string.Compare(GlobalInfo.Info.FindInfoString("Labels", "", EProgram), "Operator") == 0)
            {
					bLabels = true;
					tbLabelCode = cChain.CreateTB(eFieldType.Other, "LabelCode", "Label");
			}

            if (bLabels && GlobalInfo.Info.IsValue("Ask","LabelQty","",EProgram))
            {
				tbLabelQty = cChain.CreateTB(eFieldType.Other, "LabelQty", "Label Qty");
			}
            

            Controls.Add(cChain.AddButtons());

			gmdlMenus.AddQueries(this);
			gmdlMenus.AddModules(this);
			gmdlMenus.AddHelp(this);
			gmdlMenus.AddContextMenu(this);

			imgSignal = NetworkStatus.CreateImage();
			Controls.Add(imgSignal);

            // The Check option is read once the controls exist. Clear(true) then fills the
            // defaults, which needs both the options and the controls in place.
            SetupOptions();


            Clear(true);

			bMaximized = Window.Restore(this);

			// The Activated handler is attached and also called once directly, so its work runs on
			// this first load too.
			Activated += frm_Activated;
			frm_Activated(sender, e);

		}

		/// <summary>
		/// The issue warehouse entry is enabled only while issue-from is unchecked, and its
		/// background is refreshed to match.
		/// </summary>
		private void cbIssueFrom_CheckStateChanged(object sender, System.EventArgs e)
		{
			tbIssueWhse.Enabled = !cbIssueFrom.Checked;
			Window.SetFieldBkgrd(tbIssueWhse);

		}

		/// <summary>
		/// Leaving the field with the same value as GlobalInfo.WhseLookup.Warehouse does nothing. A
		/// new value is looked up, and the route and issue warehouse are refreshed as in
		/// Clear(true), so control-mode values follow the entered warehouse. A shown issue textbox
		/// is rewritten with dIssueWH.
		/// </summary>
		private void tbWH_LostFocus(object sender, System.EventArgs e)
		{
            if (tbWarehouse.Text == GlobalInfo.WhseLookup.Warehouse)
            {
				return;
			}

            GlobalInfo.WhseLookup.Lookup(tbWarehouse.Text);

            if (bRouteWhse)
            {
                dRoute = GlobalInfo.WhseLookup.Route;
            }

            if (bRoute)
            {
                tbRoute.Text = dRoute;
			}

			if (bIssueWhse)
            {
				dIssueWH=GlobalInfo.WhseLookup.CompWhse;
			}

            if (bIssueTB)
            {
                tbIssueWhse.Text = dIssueWH;
            }
			

        }

		private delegate void CallPost();

		/// <summary>
		/// Hooks Load so frm_Load builds the fields when the form loads, then calls Start.
		/// </summary>
		public clsFrmBackFlush() : base(gclsInfo.eProgram.eBackFlushing)
		{
			Load += frm_Load;
			Start("BackFlush", "Backflushing");
		}

	}
}
