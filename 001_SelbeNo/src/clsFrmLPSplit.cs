/*
 * Runs a form that splits stock off one license plate onto another. Scanning the current plate
 * loads it into AskQuery and copies its warehouse, bin, container, sales order and job into
 * fields. A new plate scanned into the optional second field is loaded into AskQuery2 and must be
 * in the same warehouse and bin. On post, PerformChecks validates the entries and works out lot,
 * serial and target bin. PerformActions then runs between SYSPRO trace and registration calls: it
 * creates a plate if needed, may change the stock code or move bins, removes the quantity from the
 * original plate, adds it to the new one and prints labels. Per-program settings read at load
 * decide which fields exist.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Media;
using SelbeNo.myControls;

namespace SelbeNo
{
public class clsFrmLPSplit : DirectForm
{
    //Local variables
	private AskQueryClass AskQuery;
	/// <summary>
	/// AskQuery above holds the current plate's lookup and drives stock matching; this one holds
	/// the new plate's lookup and is only compared for warehouse and bin.
	/// </summary>
	private AskQueryClass AskQuery2;
	private gclsLP LP;
	//Local Setting variables
    private bool bSplitLP;
    private bool bMultiplier;
	protected myControls.StockTextBox tbNewStock;
	private bool bNewStock;
	private bool bTransfer;
	private bool bDefaultQtyToLP;
	private bool bFillStock;
	private string sDisplayDefault;
	private string StockCode;
	private string Warehouse;
	/// <summary>
	/// Bin of the current plate, set in SetLPDetails; PerformChecks sets NewBin to this or to the
	/// entered new bin.
	/// </summary>
	private string Bin;
	private string NewBin;
	private decimal Quantity;
	private string LPContainer;
	private string SO;
	private string Job;
	private string NewLP;

	/// <summary>
	/// True when there is no new-plate field, or when the user agreed to create a plate while that
	/// field was blank; CreateLP does nothing otherwise.
	/// </summary>
	private bool bCreate;
	private bool bLabelReprint;

	/// <summary>
	/// These are read from Post after the checks fill it. CreateLP clears Post, so PerformActions
	/// writes them back before the detail postings.
	/// </summary>
	private string sOrgLP;
	private string sStk;
	private decimal dQty;
	private string sLot;
	private string sSerial;
	
	internal override void Clear() { Clear(true); }
	
	/// <summary>
	/// The optional fields are null-checked because they exist only when their setting was on at
	/// load. The bin field is re-enabled because the default-bin checkbox may have locked it.
	/// </summary>
	internal override void Clear(bool ClearAll)
	{
		base.Clear(ClearAll);
		tbLPParent.Clear();
		be.Clear();
		tbQuantity.Clear();
		if (tbLP != null) { tbLP.Clear(); }
		if (tbNewStock != null) { tbNewStock.Clear(); }
		if (tbBin != null) 
		{
			tbBin.Clear();
			tbBin.Enabled= true;
			tbBin.BackColor = SystemColors.Window;
		}
		if (cbDefaultBin != null) 
		{
			cbDefaultBin.Enabled = true;
			cbDefaultBin.Checked = false;
		}
		cChain.ForceFirstFocus();
	}
	
	private bool PerformChecks()
	{
		if (!gmdlChecks.CheckLP(tbLPParent)) { return false; }
		if (!gmdlChecks.CheckStk(be)) { return false; }
		if (!gmdlChecks.CheckQty(tbQuantity)) { return false; }
		if (!gmdlChecks.CheckLot(tbLot)) { return false; }
		if (!gmdlChecks.CheckSerial(tbSerial)) { return false; }
		if (tbBin != null && tbBin.NotEmpty)
		{
			if (!gmdlChecks.CheckBin(tbBin)) { return false; }
		}
		// The target bin defaults to the current plate's bin and changes only when transfers are
		// on and a bin was entered; for example, a plate in A1 with B2 entered gives NewBin B2.
		NewBin = Bin;
		if ((bTransfer) && (tbBin.NotEmpty)) { NewBin = tbBin.Text; }

		sStk = Post.StockCode;
		dQty = Post.Quantity;
		sLot = Post.Lot;
		sSerial = Post.Serial;
		bool bFound = false;
		// A line matches on stock code, and also on serial when the stock lookup uses serials.
		// Blank lot or serial are filled from the first matching line, because later matches find
		// them no longer empty.
		foreach (AskQueryClass.LineDetail LD in AskQuery.LineDetails)
		{
			if (LD.StockCode == sStk)
			{
				if ((GlobalInfo.StockLookup.Serials == gclsStockCodes.eSerials.None) ||
					(LD.Serial == sSerial))
				{
					if (string.IsNullOrEmpty(sLot)) { sLot = LD.Lot; }
					if (string.IsNullOrEmpty(sSerial)) { sSerial = LD.Serial; }
					bFound = true;
				}
			}
		}
		if (!bFound)
		{
			Window.mBoxError("No details found for stock code on license plate");
			return false;
		}
		
		// Read before the new-plate check, which leaves that plate in Post.Plate and stores it in
		// NewLP.
		sOrgLP = Post.Plate;
				
		bCreate = true;
		// Without a new-plate field a plate is always created. With the field, a blank entry asks
		// whether to create one and No abandons the post; a scanned plate is checked instead.
		if (tbLP != null)
		{
			bCreate = false;
			if (tbLP.Empty) { 
				if (MessageBoxF.Show("No new plate - Create?", "Split Plate", 
					MessageBoxButtons.YesNo, MessageBoxIcon.Question, 
					MessageBoxDefaultButton.Button1) == DialogResult.No) { 
					return false; 
				}
				bCreate = true;
			} else {
				
				if (!gmdlChecks.CheckLP(tbLP)) { return false; }
				NewLP = Post.Plate;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Steps run in a fixed order and any failure stops the rest. CreateLP's outcome is read
	/// through Window.mBoxPostError, not through its return value.
	/// </summary>
	private bool PerformActions()
	{
		CreateLP();
		if (Window.mBoxPostError()) { return false; }
		Post.ParentPlate = sOrgLP;
		Post.Plate = string.Empty;
		Post.StockCode = sStk;
		Post.Quantity = dQty;
		Post.Lot= sLot;
		Post.Serial= sSerial;
		if (!LPChangeStock()) { return false; }
		if (!LPBinTransfer()) { return false; }
		if (!LPRemoveStock()) { return false; }
		if (!LPAddStock()) { return false; }
		
		// The original plate's label is reprinted only when LabelReprint is on. A new-plate label
		// prints unless the flag is NotRequired, which is the value frm_Load sets.
		if (bLabelReprint)
		{
			Post.Plate = sOrgLP;
			Post.LabelCode = LPContainer;
			Post.PerformEDISCL();		
		}
		
		if (LabelFlag != DirectForm.eLabelFlag.NotRequired)
		{
			Post.Plate = NewLP;
			Post.LabelCode = LPContainer;
			Post.PerformEDISCL();
		}
		return true;
	}
	
	public override bool PerformPost() 
	{
		Post.Clear();
		
		if (!PerformChecks()) { return false; }

		// The registration check is turned off and a trace ID set around the postings, and both
		// are restored whatever the outcome before the result is used.
		GlobalInfo.SYSPRO.DisableRegistrationCheck();
		GlobalInfo.SYSPRO.SetTraceID();

		bool bPost = PerformActions();

		GlobalInfo.SYSPRO.ClearTraceID();
		GlobalInfo.SYSPRO.EnableRegistrationCheck();
		GlobalInfo.gblMessage.HideMessage();

		if (!bPost) { return false; }

		Clear(false);
		return true;
	}
	
	/// <summary>
	/// Posts a Remove detail for the original plate after checking the parent field again. When a
	/// new-plate field exists, the plate left in Post.Plate by that check becomes ParentPlate.
	/// </summary>
	private bool LPRemoveStock()
	{
		Post.Action = "Remove";
		if (!gmdlChecks.CheckLP(tbLPParent)) { return false; }
		if (tbLP != null) { Post.ParentPlate = Post.Plate; }
		Post.Plate = string.Empty;
		GlobalInfo.gblMessage.ShowMessage("Updating Original License Plate");
		Post.PerformLPDetail();
		return !Window.mBoxPostError();
	}
	
	/// <summary>
	/// Adds the stock, quantity, lot and serial still in Post to NewLP, which is either the scanned
	/// plate or the one CreateLP returned.
	/// </summary>
	private bool LPAddStock()
	{
		Post.Action = "Add";
		Post.ParentPlate = NewLP;
		Post.Plate = string.Empty;
		GlobalInfo.gblMessage.ShowMessage("Updating New License Plate");
		Post.PerformLPDetail();
		return !Window.mBoxPostError();
	}
	
	/// <summary>
	/// A code change is two INVTMA postings. A quantity of 5 is first posted as -5 for the old code
	/// from Bin, then negated back to 5 under the new code into NewBin, leaving Post.Quantity as it
	/// was for the plate steps.
	/// </summary>
	private bool LPChangeStock()
	{
		if (!bNewStock) { return true; }
		if (tbNewStock.Empty) { return true; }
		GlobalInfo.gblMessage.ShowMessage("Changing Stock Code");
		Post.Quantity = -Post.Quantity;
		Post.Bin = Bin;
		Post.PerformINVTMA();
		if (Window.mBoxPostError()) { return false; }
		Post.StockCode = tbNewStock.Text;
		Post.Quantity = -Post.Quantity;
		Post.Bin = NewBin;
		Post.PerformINVTMA();
		return !Window.mBoxPostError();
	}
	
	/// <summary>
	/// Skipped when a code change ran, since that change already put the new code into NewBin.
	/// </summary>
	private bool LPBinTransfer()
	{
		if (!bTransfer) { return true; }
		if (tbBin.Empty) { return true; }
		if ((bNewStock) && (tbNewStock.NotEmpty)) { return true; }
		GlobalInfo.gblMessage.ShowMessage("Performing Bin Transfer");
		Post.Bin = Bin;
		Post.DestinationBin = NewBin;
		Post.PerformBinTransfer();
		return !Window.mBoxPostError();
	}
	
    /// <summary>
    /// These defaults are overwritten by the settings that frm_Load reads.
    /// </summary>
    public clsFrmLPSplit():base(gclsInfo.eProgram.eLPSplit) 
	{
		AskQuery = new AskQueryClass();
		AskQuery2 = new AskQueryClass();
		LP = new gclsLP();
		bSplitLP = true;
		bMultiplier = true;
		bNewStock = true;
		bFillStock = true;
		
		sDisplayDefault = string.Empty;
		StockCode = string.Empty;
		Warehouse = string.Empty;
		Bin = string.Empty;
		NewBin = string.Empty;
		LPContainer = string.Empty;
		SO = string.Empty;
		Job = string.Empty;
		NewLP = string.Empty;

		Load += new System.EventHandler(frm_Load);
		Start("LPSplit", "LP Split");
	}

	/// <summary>
	/// Reads program settings and builds the entry chain in scan order. Optional fields are created
	/// only when their setting is on, which is why other methods check them for null.
	/// </summary>
	private void frm_Load(Object sender, EventArgs e)
	{
		if (!StartLoad()) { return; }

		SetLabelFlagandCode(eLabelFlag.NotRequired);
		bLabelReprint = GlobalInfo.Info.IsYes("LabelReprint",EProgram);

		bSplitLP = GlobalInfo.Info.IsYes("SplitLP",EProgram);
		bNewStock = GlobalInfo.Info.IsYes("Change",EProgram);
		bTransfer = GlobalInfo.Info.IsYes("Transfer",EProgram);
		bFillStock = GlobalInfo.Info.IsNotNo("FillStock",EProgram);
		sDisplayDefault = GlobalInfo.Info.FindInfoString("DisplayDefault",EProgram);
		
		// A DefaultQty of Yes or blank makes a stock match fill the quantity from the plate; any
		// other value lets the chain set the quantity automatically.
		string sTemp = GlobalInfo.Info.FindInfoString("DefaultQty",EProgram);
		if ((sTemp == "Yes") || (string.IsNullOrEmpty(sTemp))) {
			bDefaultQtyToLP = true; }
		else { cChain.AutoQuantity = true; }
		bMultiplier = GlobalInfo.Info.IsYes("Multiplier",EProgram);
		
		tbLPParent = cChain.CreateTB(eFieldType.Plate,"LPParent","Current LP");
		be = cChain.CreateStockCode();
		tbQuantity = cChain.CreateQty(bMultiplier);
		tbSerial = cChain.CreateTB(eFieldType.Serial);
		tbLot = cChain.CreateTB(eFieldType.Lot);

		if (bSplitLP) { tbLP = cChain.CreateTB(eFieldType.Plate,"LP","New LP"); }
		if (bNewStock) { tbNewStock = cChain.CreateStockCode("NewStock", "New Stock"); }
		if (bTransfer) { tbBin = cChain.CreateTB(eFieldType.Bin,"NewBin","New Bin"); }
		
		if (sDisplayDefault == "Ask") { cbDefaultBin = cChain.CreateCB("cbDefaultBin","Transfer to default bin?"); }
		
		cChain.ValidatePlate += HandleValidate;
		
		EndLoad();
		cChain.StockEvent += LookupStock;
		frm_Activated(sender, e);
	}

	/// <summary>
	/// Setting the checkbox moves the CheckStateChanged handler from the old control to the new
	/// one, so only the current box raises it.
	/// </summary>
	protected virtual CheckBox cbDefaultBin
	{
		get
		{
			return withEventsField_cbDefaultBin;
		}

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

	private CheckBox withEventsField_cbDefaultBin;
	/// <summary>
	/// Ticking fills the new bin with the default bin and locks the field; unticking clears and
	/// unlocks it. SetBin runs before the field is disabled because it only writes to an enabled
	/// field.
	/// </summary>
	public void cbDefaultBin_CheckStateChanged(Object sender, EventArgs e)
	{
		if (cbDefaultBin.Checked)
		{
			if (tbBin != null) {
				SetBin();
				tbBin.Enabled = false;
				tbBin.BackColor = SystemColors.ControlLight;
			}
		}
		else {
			if (tbBin != null) {
				tbBin.Clear();
				tbBin.Enabled = true;
				tbBin.BackColor = SystemColors.Window;
			}
		}
	}
	
	public void HandleValidate(string Name, ref bool Cancel)
	{
		// Returns at once unless this form's name is gmdlMain.CurrentForm; Cancel is set true to
		// reject the field being validated.
		if (base.Name != gmdlMain.CurrentForm) { return; }

		switch (Name)
		{
			case "tbLPParent":
				Cancel = !LookupLP(tbLPParent.Text, true);
				if (!Cancel) { SetLPDetails(); }
				break;
			// Both the warehouse and the bin are compared even after a failed lookup, so these
			// tests can only add rejections.
			case "tbLP":
				Cancel = !LookupLP(tbLP.Text, false);
				if (AskQuery2.Warehouse != Warehouse)
				{ 
					Window.mBoxError("Plates are in different warehouses", LP.ErrorHeader(tbLP.Text));
					Cancel = true;
				}
				if (AskQuery2.Bin != Bin)
				{
					Window.mBoxError("Plates are in different bins", LP.ErrorHeader(tbLP.Text));
					Cancel = true;
				}
				break;
		}
	}

	/// <summary>
	/// Points the shared gclsLP at AskQuery for the parent or AskQuery2 for the new plate, so
	/// results land in the right object. Active and stock-take status are checked; stock, top plate
	/// and warehouse are not.
	/// </summary>
	private bool LookupLP(string Plate, bool Parent)
	{
		GlobalInfo.gblMessage.ShowMessage(LP.ShowMesssage(Plate));
		if (Parent) { LP.AskQuery = AskQuery; }
		else { LP.AskQuery = AskQuery2; }
		LP.CheckActive = true;
		LP.CheckStock = false;
		LP.CheckStockTake = true;
		LP.CheckTopPlate = false;
		LP.CheckWarehouse = false;
		bool bRet = LP.LookupLP(Plate);
		GlobalInfo.gblMessage.HideMessage();
		if (!bRet)
		{
			Window.mBoxError(LP.ErrorMessage, LP.ErrorHeader(Plate));
			return false;
		}
		return true;
	}

	/// <summary>
	/// Copies the lookup into the fields the postings use. When the plate holds one line and
	/// FillStock is on, the stock code is filled and focus moves to quantity.
	/// </summary>
	private void SetLPDetails()
	{
		Warehouse = AskQuery.Warehouse;
		Bin = AskQuery.Bin;
		Quantity = AskQuery.Quantity;
		LPContainer = AskQuery.Container;
		SO = AskQuery.SalesOrder;
		Job = AskQuery.Job;
		cChain.CheckBinsByWhse(Warehouse, tbBin);
		// The checkbox follows whatever enabled state the warehouse bin check left on the bin
		// field.
		if (cbDefaultBin != null && tbBin != null) { cbDefaultBin.Enabled = tbBin.Enabled; }
		if ((AskQuery.LineDetails.Count == 1) && (bFillStock))
		{
			be.Text = AskQuery.StockCode;
			cChain.ForceFocus(tbQuantity);
		}
		else { cChain.ForceFocus(be); }
	}

	/// <summary>
	/// On a valid code, clears the dependent fields and scans plate lines for the trimmed code. i
	/// is set to -1 to stop and mark success; for lines X, Y and code Y, i goes 0, 1, then -1.
	/// </summary>
	private void LookupStock(bool Valid)
	{
		if (!Valid) { return; }
		if (!cChain.QtyAutoSet) { ClearTB(tbQuantity); }
		ClearTB(tbLot);
		ClearTB(tbSerial);
		ClearTB(tbBin);
		int i = 0;
		while ((i < AskQuery.LineDetails.Count) && (i != -1))
		{
			if (AskQuery.LineDetails[i].StockCode == be.Trimmed)
			{
				// This fills the whole plate quantity from AskQuery, not the matched line's
				// quantity.
				if (bDefaultQtyToLP) { tbQuantity.Quantity = AskQuery.Quantity; }
				tbLot.Text = AskQuery.LineDetails[i].Lot;
				tbSerial.Text = AskQuery.LineDetails[i].Serial;
				if (sDisplayDefault == "Populate") { SetBin(); }
				i = -1; cChain.ForceFocus(tbQuantity);
			}
			else { i++; }
		}
		if (i != -1) { Window.mBoxError("Stock code not found on license plate!"); cChain.ForceFocus(be); }
	}
	
	/// <summary>
	/// Posts an LP master for one plate with the parent's container, warehouse, sales order and job
	/// at the target bin. Each Plate element in the returned XML then sets NewLP, so the last one
	/// wins.
	/// </summary>
	private bool CreateLP()
	{
		if (!bCreate) { return true; }
		GlobalInfo.gblMessage.ShowMessage ("Creating new license plate");
		Post.Clear();
		Post.Container = LPContainer;
		Post.Warehouse = Warehouse;
		Post.Bin = NewBin;
		Post.SO = SO;
		Post.Job = Job;
		Post.Quantity = 1;
		Post.PerformLPMaster();
		if (Window.mBoxPostError()) { return false; }
		XmlNodeList xmlNodes = Post.XMLReturn.GetElementsByTagName("Plate");
		if (xmlNodes.Count > 0)
		{
			foreach (XmlNode xn in xmlNodes)
			{
				switch (xn.Name)
				{
					case "Plate":
						NewLP = xn.InnerText;
						if (tbLP != null) { tbLP.Text = NewLP; }
						break;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Looks up the default bin for the entered stock code in the parent plate's warehouse, and
	/// does nothing when the bin field is missing or locked.
	/// </summary>
	private void SetBin()
	{
		if (tbBin != null && tbBin.Enabled)
		{
			GlobalInfo.gblMessage.ShowMessage ("Looking up Default Bin");
			tbBin.Text = GlobalInfo.BinLookup.DefaultBin(be.Text, AskQuery.Warehouse);
			GlobalInfo.gblMessage.HideMessage();
		}
	}

}
}
