/*
 * Moves license plates to a destination bin. Validating a scanned plate runs HandleValidate, which
 * rejects duplicates and, when LPCheck is not Post, looks the plate up and adds it to the
 * on-screen list. Posting runs PerformChecks, then PerformActions, which posts each listed plate
 * through PostOne. PostOne sends a query built from AskQuery, runs a plain or advanced bin
 * transfer depending on sAllocFlag, and then updates the plate's master record to the new bin.
 * LookupLP hands AskQuery to the plate lookup, and PostOne and SetBin later read its bin, stock
 * code and warehouse, so a plate is looked up before those steps use it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SelbeNo;
using System.Data.SqlServerCe;
using System.Xml;
using System.IO;

namespace SelbeNo
{
	public class clsFrmLPBinTransfers:DirectForm
	{								
		/// <summary>
		/// Passed to the plate lookup, then read for the source bin, warehouse, stock code and line
		/// details by the transfer query, the bin checks and the default-bin lookup.
		/// </summary>
		AskQueryClass		AskQuery;
		gclsLP				LP;
		/// <summary>
		/// A single character from the bin transfer program's settings; "N" picks the plain
		/// transfer, and any other value goes to the advanced transfer with the flag passed on.
		/// </summary>
		string sAllocFlag;
		/// <summary>
		/// Controls the default bin: "Ask" adds the default-bin check box, and "Populate" fills the
		/// bin after a plate with a single line detail is validated.
		/// </summary>
		string sDisplayDefault;
		bool bMultiplier;

	    internal override void Clear()
	    {
	        Clear(true);
	    }

	    /// <summary>
	    /// Besides emptying the fields, this undoes the lock that the default-bin check box puts on
	    /// tbBin, so the next plate starts with an editable, empty bin.
	    /// </summary>
	    internal override void Clear(bool ClearAll)
	    {
	        base.Clear(ClearAll);
	        tbLP.Clear();
	        tbBin.Clear();
	        tbBin.Enabled = true;
	        tbBin.BackColor = SystemColors.Window;
	        // The check box exists only when DisplayDefault is "Ask".
	        if (cbDefaultBin != null)
	        {
	            cbDefaultBin.Enabled = true;
	            cbDefaultBin.Checked = false;
	        }
	        cChain.SetFirstFocus();
	    }

	    private bool PerformChecks()
	    {
	        // With an empty list, the plate in tbLP is checked here and added once every check has
	        // passed. Because of this, PerformActions always has at least one plate to post.
	        if (lbList.Items.Count == 0)
	        {
	            if (!gmdlChecks.CheckLP(tbLP)) return false;
	        }

	        if (!gmdlChecks.CheckDestinationBin(tbBin, AskQuery.Warehouse)) return false;
	        if (!gmdlChecks.CheckRef(bf)) return false;
	        if (!gmdlChecks.CheckNote(tbNote)) return false;
	        if (lbList.Items.Count == 0) AddToList(tbLP.Text);
	        return true;
	    }

	    private bool PerformActions()
	    {
	        string lp;
	        bool bAllPosted = true;
	        if (lbList.Items.Count > 0)
	        {
	            lp = "";
	            // Posting goes through each plate in list order. A posted plate leaves the list; a
	            // failed one stays, does not stop the later ones, and the method then returns false.
	            for (int ctr = 1; ctr <= lbList.Items.Count; ctr++)
	            {
	                lp = lbList.Items[ctr - 1].ToString();
	                GlobalInfo.gblMessage.ShowMessage("Checking Plate " + lp);
	                // Removing an item shifts the rest down one, so ctr is stepped back to read
	                // the same index again: with A, B, C and A posted, the next pass reads index
	                // 0, which is now B.
	                if (PostOne(lp)) { lbList.Items.RemoveAt(ctr - 1); ctr--; }
	                else bAllPosted = false;
	            }
	        }
	        return bAllPosted;
	    }

	    public override bool PerformPost()
	    {
	        Post.Clear();
	        if (!PerformChecks()) return false;

	        // The registration check is off and a trace ID is set only while the plates post; both
	        // are restored before the result is looked at, so a failed post still puts them back.
	        GlobalInfo.SYSPRO.DisableRegistrationCheck();
	        GlobalInfo.SYSPRO.SetTraceID();

	        bool bResult = PerformActions();
	        GlobalInfo.SYSPRO.ClearTraceID();
	        GlobalInfo.SYSPRO.EnableRegistrationCheck();
	        GlobalInfo.gblMessage.HideMessage();
	        if(bResult == false) return false;

	        // Only a full success clears the form; on failure the unposted plates stay on the list
	        // with the entered bin, so the user can correct it and post again.
	        Clear(true);
	        return true;
	    }

	    private bool PostOne(string LP)
	    {
	        if (!LookupLP(LP)) return false;

	        // AskQuery has Bin, not FROMBIN for BinTransfers
	        if (AskQuery.Bin == Post.DestinationBin)
	        {
	            Window.mBoxError("Source and destination bins may not be the same");
	            cChain.ForceFocus(tbBin);
	            return false;
	        }

	        // The transfer query reads the destination from AskQuery, so it is copied across from
	        // Post first.
	        AskQuery.DestinationBin = Post.DestinationBin;

	        gclsXML myXML = this.AskQuery.LPQuery(LP, "BinTransfer");
	        string sResult = GlobalInfo.SYSPRO.Query("EDILPQ", myXML.XMLString);
	        System.Xml.XmlDocument myXMLDoc = new XmlDocument();
	        myXMLDoc.XmlResolver = null;
	        // A reply that does not parse is ignored here; only an ErrorDescription element in the
	        // reply stops this plate.
	        try
	        {
	            TextReader txtReader = new StringReader(sResult);
	            myXMLDoc.Load(txtReader);
	        }
	        catch
	        {
	        }

	        System.Xml.XmlNodeList ErrorDescription = myXMLDoc.GetElementsByTagName("ErrorDescription");
	        if (ErrorDescription.Count > 0)
	        {
	            Window.mBoxError(ErrorDescription.Item(0).InnerXml, "Processing Plate : " + LP);
	            cChain.ForceFocus(tbBin);
	            return false;
	        }

	        if (sAllocFlag == "N")
	        {
	            Post.PerformBinTransfer(sResult);
	        }
	        else
	        {
	            Post.PerformAdvancedBinTransfer(sAllocFlag, sResult);
	        }

	        // mBoxPostError returning true means a posting error was shown, and the plate then
	        // stays on the list.
	        if (Window.mBoxPostError("Processing Plate : " + LP)) return false;

	        // Records the plate's new location in the plate master: no parent plate, an empty
	        // warehouse and the destination bin as the bin.
	        Post.ParentPlate = "";
	        Post.Plate = LP;
	        Post.Action = "Update";
	        Post.Warehouse = "";
	        Post.Bin = Post.DestinationBin;
	        Post.PerformLPMaster();

	        if (Window.mBoxPostError("Processing Plate : " + LP)) return false;
	        return true;
	    }

	    /// <summary>
	    /// Returns false to cancel the scan for a plate that is already listed or that fails the
	    /// lookup. When LPCheck is Post, only the duplicate check runs here, and the lookup happens
	    /// at posting time instead.
	    /// </summary>
	    private bool CheckPlate()
	    {
	        if (!gmdlChecks.CheckLP(tbLP)) return true;
	        string lp = tbLP.Text.Trim();

	        if (OnList(lp))
	        {
	            Window.mBoxError("Already on the list");
	            return false;
	        }

	        Post.Clear();
	        if (LPCheck != eLPCheck.Post)
	        {
	            if (!LookupLP(lp)) return false;
	        }

	        if (LPCheck != eLPCheck.Post)
	        {
	            AddToList(lp);
	            tbLP.Clear();
	            tbLP.Focus();
	        }
	        return true;
	    }

	    public void HandleValidate(System.String Name, ref bool Cancel)
	    {
	        // NB THIS METHOD SPECIFICALLY HANDLES THE VALIDATION OF THE LIST
	        if (this.Name != gmdlMain.CurrentForm) return;

	        Cancel = !(CheckPlate());
	        if (Cancel) return;
	        SetLPDetails();
	    }

	    // Constructor
	    public clsFrmLPBinTransfers()
	        : base(gclsInfo.eProgram.eLPBinTransfers)
	    {
	        // Initializations for Main Chain

	        AskQuery = new AskQueryClass();
	        LP = new gclsLP();
	        sDisplayDefault = string.Empty;

	        this.Load += frm_Load;
	        Start("LPBinTransfers", "LP Bin Transfers");
	    }

	    // When the form loads
	    private void frm_Load(System.Object sender, System.EventArgs e)
	    {
	        if (!StartLoad()) return;

	        // Other Initializations / form setup once per session

	        sAllocFlag = GlobalInfo.Info.FindInfoString("AllocFlag", "", gclsInfo.eProgram.eBinTransfers);
	        // Only the first character counts, and an empty setting means "N": "Yes" becomes "Y"
	        // and "" becomes "N".
	        if (sAllocFlag.Length > 1)
	        {
	            sAllocFlag = sAllocFlag.Substring(0, 1);
	        }
	        if (sAllocFlag.Length == 0)
	        {
	            sAllocFlag = "N";
	        }
	        sDisplayDefault = GlobalInfo.Info.FindInfoString("DisplayDefault", "", EProgram);
	        bMultiplier = GlobalInfo.Info.IsYes("Multiplier", EProgram);

	        SetLPCheck(eLPCheck.Post);

	        // Setup Main Chain

	        tbLP = cChain.CreateTB(SelbeNo.eFieldType.Plate);
	        tbBin = cChain.CreateTB(SelbeNo.eFieldType.Bin, "Bin", "To Bin");

	        if (sDisplayDefault == "Ask") 
	        {
	        	cbDefaultBin = cChain.CreateCB("cbDefaultBin", "Transfer to default bin?");
	        }
            bf = cChain.CreateTB(SelbeNo.eFieldType.Reference);
	        tbNote = cChain.CreateTB(SelbeNo.eFieldType.Notation);

	        Panel panelparent = AddListBox("Selected LPs");
	        // In Post mode plates are not listed while scanning, so the list panel is collapsed to
	        // zero height.
	        if (LPCheck == eLPCheck.Post)
	        {
	            panelparent.Height = 0;
	        }

	        cChain.ValidatePlate += HandleValidate;

	        // Call the last lines of the Form Load sequence / logic to handle getting the form to display properly
	        EndLoad();

	        // Any other Initializations / Setup which need to happen immediately before form displays
	        // Also, in case any of this is changed with each activation of the form
	        frm_Activated(sender, e);
	    }

	    private bool LookupLP(string Plate)
	    {
	        GlobalInfo.gblMessage.ShowMessage(LP.ShowMesssage(Plate));
	        // Gives the lookup this form's AskQuery the first time, so the later reads of AskQuery
	        // use the same instance the lookup used.
	        if (LP.AskQuery == null) LP.AskQuery = this.AskQuery;

	        LP.CheckActive = true;
	        LP.CheckStock = true;
	        LP.CheckStockTake = true;
	        LP.CheckTopPlate = false;
	        LP.CheckWarehouse = true;

	        bool bResult = LP.LookupLP(Plate);
	        GlobalInfo.gblMessage.HideMessage();
	        if (!bResult)
	        {
	            Window.mBoxError(LP.ErrorMessage, LP.ErrorHeader(Plate));
	            return false;
	        }

	        // CheckBinsByWhse decides whether tbBin stays enabled for the plate's warehouse. A
	        // disabled field is taken to mean a non-binned warehouse, so the plate is refused and
	        // the field is re-enabled for the next try.
	        this.cChain.CheckBinsByWhse(AskQuery.Warehouse, this.tbBin);

	        if (!(tbBin.Enabled))
	        {
	            Window.mBoxError("Plate is in non-binned warehouse", LP.ErrorHeader(Plate));
	            tbBin.Enabled = true;
	            Window.SetFieldBkgrd(tbBin);
	            return false;
	        }

	        return true;
	    }

	    private void SetLPDetails()
	    {
	        // Only a plate with exactly one line detail gets its default bin, which is looked up
	        // from AskQuery's single stock code.
	        if (AskQuery.LineDetails.Count == 1 && sDisplayDefault == "Populate")
	            SetBin();
	    }

	    private void SetBin()
	    {
	        // A locked bin field keeps its current value.
	        if (tbBin.Enabled)
	        {
	            GlobalInfo.gblMessage.ShowMessage("Looking up Default Bin");
	            tbBin.Text = GlobalInfo.BinLookup.DefaultBin(AskQuery.StockCode, AskQuery.Warehouse);
	            GlobalInfo.gblMessage.HideMessage();
	        }
	    }

	    public void cbDefaultBin_CheckStateChanged(object sender, System.EventArgs e)
	    {
	        // SetBin only writes while the field is enabled, so the bin is filled before the field
	        // is locked.
	        if (cbDefaultBin.Checked)
	        {
	            SetBin();
	            tbBin.Enabled = false;
	            tbBin.BackColor = SystemColors.ControlLight;
	        }
	        else
	        {
	            tbBin.Clear();
	            tbBin.Enabled = true;
	            tbBin.BackColor = SystemColors.Window;
	        }
	    }

		/// <summary>
		/// Swaps the CheckStateChanged handler when the control is replaced, so only the current
		/// check box drives the bin field. It stays null when no check box was created.
		/// </summary>
		protected virtual System.Windows.Forms.CheckBox cbDefaultBin
		{
			get { return withEventsField_cbDefaultBin; }
			set
			{
				if (withEventsField_cbDefaultBin != null)
				{
					withEventsField_cbDefaultBin.CheckStateChanged -= cbDefaultBin_CheckStateChanged;
				}
				withEventsField_cbDefaultBin = value;
				if (withEventsField_cbDefaultBin != null)
				{
					withEventsField_cbDefaultBin.CheckStateChanged += cbDefaultBin_CheckStateChanged;
				}
			}
		}
		private System.Windows.Forms.CheckBox withEventsField_cbDefaultBin;

	}
}
