/*
 * Attaches scanned child license plates to a parent plate, creating a new parent first when the
 * Create New Parent box is ticked. Each child scan is checked in CheckPlate and collected in the
 * list box; PerformPost then either posts a "Move" of the whole list under the parent through
 * PerformAdd, or starts a prompt sequence. That sequence runs AskNextInput and Input_Accepted in
 * turns, using LastInput as its cursor through eInputs. When the sequence ends, CreateParent posts
 * the new master plate and its number becomes Post.Plate, which PerformAdd then uses as the
 * parent. Settings read in frm_Load decide which prompts appear, whether plates are looked up, and
 * whether each scan posts at once.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace SelbeNo {
    public partial class clsFrmLPAddPlate : DirectForm {
    /// <summary>
    /// Steps of the parent-plate prompt sequence, in the order AskNextInput asks them; None means
    /// no sequence is running or the last one has finished.
    /// </summary>
    private enum eInputs {
        None,
        Container,
        Whse,
        Bin,
        SO,
        PO,
        Job,
        User1,
        User2,
        User3,
        User4,
        User5
    }
    /// <summary>
    /// Shared with LP in LookupLP, so the warehouse of the last looked-up plate can be read back
    /// here in CheckPlate.
    /// </summary>
    AskQueryClass AskQuery = new AskQueryClass();
    private gclsLP LP = new gclsLP();
    private string sLastLP = string.Empty;
    /// <summary>
    /// Check looks each child plate up, Post also posts after every accepted scan, and None skips
    /// the lookup.
    /// </summary>
    private eLPCheck bLPCheck;
    private string sDefaultContainer = string.Empty;
    private string sDefaultWhse = string.Empty;
    private string sDefaultBin = string.Empty;
    private string sContainer = string.Empty;
    private string sWhse = string.Empty;
    private string sBin = string.Empty;
    private string sSO = string.Empty;
    private string sPO = string.Empty;
    private string sJob = string.Empty;
    private string sUser1 = string.Empty;
    private string sUser2 = string.Empty;
    private string sUser3 = string.Empty;
    private string sUser4 = string.Empty;
    private string sUser5 = string.Empty;
    private string sNewPlate = string.Empty;
    private string lpWarehouse = string.Empty;
    /// <summary>
    /// Set once a child plate's warehouse differs from the first plate's; it stops warehouse and
    /// bin from going on a new parent and stops the warehouse being copied up.
    /// </summary>
    private bool bWhseMisMatch;
    private bool bAllowWhseMisMatch;
    /// <summary>
    /// bCreateDefault is the starting state of the Create New Parent box, and bCreateReset restores
    /// that state after each successful add.
    /// </summary>
    private bool bCreateDefault;
    private bool bCreateReset;
    /// <summary>
    /// Each prompt's mode: IsNotRequested skips the step, and IsRequired makes the input box demand
    /// a value.
    /// </summary>
    private gclsInfo.eRequired bAskContainer;
    private gclsInfo.eRequired bAskWhse;
    private gclsInfo.eRequired bAskBin;
    private gclsInfo.eRequired bAskSO;
    private gclsInfo.eRequired bAskPO;
    private gclsInfo.eRequired bAskJob;
    private gclsInfo.eRequired bAskUser1;
    private gclsInfo.eRequired bAskUser2;
    private gclsInfo.eRequired bAskUser3;
    private gclsInfo.eRequired bAskUser4;
    private gclsInfo.eRequired bAskUser5;
    /// <summary>
    /// Cursor for the prompt sequence, holding the step last shown or skipped.
    /// </summary>
    private eInputs LastInput = eInputs.None;
    internal override void Clear() {
    // Clear the form
        Clear(true);
    }
    /// <summary>
    /// Clears the parent and child plate fields, the sales order and the remembered warehouse of
    /// the first child plate, then focuses the parent field if it can be edited.
    /// </summary>
    internal override void Clear(bool ClearAll) {
    // Clear the form
        base.Clear(ClearAll);
        tbLP.Clear();
        tbLPParent.Clear();
        sSO = string.Empty;
        this.lpWarehouse = string.Empty;
        // The reprint box exists only when a label flag is set, so it may be null.
        if (cbReprint != null) {
            cbReprint.Checked = true;
        }

        if (tbLPParent.Enabled) {
            tbLPParent.Focus();
        } else {
            tbLP.Focus();
        }
        cChain.SetFirstFocus();
    }

    /// <summary>
    /// Without Create New Parent, an existing parent plate must be valid before anything is posted.
    /// With it, posting is deferred until the prompts end, and true here only means the sequence
    /// has started.
    /// </summary>
    public override bool PerformPost() {
    // Perform post
        Post.Clear();
        if (!cbCreateParent.Checked && !gmdlChecks.CheckLP(tbLPParent)) {
            return false;
        }
        LastInput = eInputs.None;
        if (cbCreateParent.Checked) {
            AskAllInput();
            return true;
        }
        return PerformAdd();
    }
    /// <summary>
    /// Posts a move of every listed plate under the parent, then reprints the parent label if asked
    /// and resets the form. Returns false if the child field is invalid when the list is empty, or
    /// if the post reports an error.
    /// </summary>
    private bool PerformAdd() {
    // Perform add
        if (!string.IsNullOrEmpty(Post.Plate)) {
            Post.ParentPlate = Post.Plate;
        }

        Post.Plate = string.Empty;
        // The loop runs from 1 to Count and reads item i - 1, so every list entry is added once,
        // in list order.
        if (lbList.Items.Count > 0) {
            for (var i = 1; i <= lbList.Items.Count; i++) {
                Post.PlateInfo pinf = new Post.PlateInfo();
                pinf.Plate = lbList.Items[i - 1].ToString();
                Post.PlateList.Add(pinf);
            }
        } else if (!gmdlChecks.CheckLP(tbLP)) {
            return false;
        }

        GlobalInfo.gblMessage.ShowMessage("Updating license plates");
        Post.Action = "Move";
        Post.AddExtraXMLIn("CopyDown", "SalesOrder");
        // With mixed warehouses among the children, the warehouse is not copied up to the parent,
        // while the sales order is still copied down.
        if (!bWhseMisMatch) {
            Post.AddExtraXMLIn("CopyUp", "Warehouse");
        }

        Post.PerformLPDetail();
        GlobalInfo.gblMessage.HideMessage();
        // On a post error the form is left as it is, so the scanned list survives for another
        // attempt.
        if (Window.mBoxPostError()) {
            return false;
        }

        if (cbReprint != null && cbReprint.Checked) {
            Post.Plate = tbLPParent.Text;
            // A fixed label flag uses the form's label code; any other flag prints with the
            // container value held on Post.
            if (LabelFlag == eLabelFlag.Fixed) {
                Post.LabelCode = LabelCode;
            } else {
                Post.LabelCode = Post.Container;
            }
            Post.PerformEDISCL();
        }
        if (cbCreateParent.Checked) {
            cChain.Notice = "Plate created : " + sNewPlate;
        } else {
            cChain.Notice = string.Empty;
        }

        // Clear(false) is passed on to the base clear, and afterwards the Create New Parent box is
        // reset to its configured default when CreateReset is on.
        Clear(false);
        if (bCreateReset) {
            cbCreateParent.Checked = bCreateDefault;
        }
        return true;
    }

    /// <summary>
    /// Always records the step in LastInput, even when it is skipped, so that AskNextInput can move
    /// on to the next step. Returns true only when a prompt was shown and the caller must wait for
    /// input.
    /// </summary>
    private bool CheckNextInput(gclsInfo.eRequired ask, eInputs InputType, string Prompt, string DefaultInfo) {
    // Check input
        LastInput = InputType;
        if (ask == gclsInfo.eRequired.IsNotRequested) {
            return false;
        }
        Input.Required = ask == gclsInfo.eRequired.IsRequired;
        Input.Show(Prompt + " :", DefaultInfo);
        return true;
    }

    /// <summary>
    /// Moves the prompt sequence on from LastInput, one step at a time, until a step shows a prompt
    /// or the end is reached. For example, with the warehouse not asked, the container step sets
    /// LastInput to Container, the warehouse step sets it to Whse, and a bin-enabled warehouse then
    /// shows the bin prompt.
    /// </summary>
    internal override void AskNextInput() {
    // Ask next input
        if (LastInput == eInputs.None) {
            sContainer = sDefaultContainer;
            if (CheckNextInput(bAskContainer, eInputs.Container, "Container", sContainer)) {
                return;
            }
        }
        // After a warehouse entry, a failed lookup rewinds the cursor to Container, so the
        // warehouse step below asks again with the default value.
        if (LastInput == eInputs.Whse) {
            if (!GlobalInfo.WhseLookup.Lookup(sWhse)) {
                Window.mBoxError("Invalid Warehouse");
                LastInput = eInputs.Container;
            }
        }
        // The lookup of the default warehouse loads its bin setting, which the bin step below
        // needs when the warehouse prompt is skipped.
        if (LastInput == eInputs.Container) {
            sWhse = sDefaultWhse;
            GlobalInfo.WhseLookup.Lookup(sWhse);
            if (CheckNextInput(bAskWhse, eInputs.Whse, "Warehouse", sWhse)) {
                return;
            }
        }
        // A warehouse without bins skips the bin prompt and leaves the bin empty.
        if (LastInput == eInputs.Whse) {
            if (!GlobalInfo.WhseLookup.Bins) {
                sBin = string.Empty;
                LastInput = eInputs.Bin;
            } else {
                sBin = sDefaultBin;
                if (CheckNextInput(bAskBin, eInputs.Bin, "Bin", sBin)) {
                    return;
                }
            }
        }
        if (LastInput == eInputs.Bin) {
            if (CheckNextInput(bAskSO, eInputs.SO, "Sales order", string.Empty)) {
                return;
            }
        }
        if (LastInput == eInputs.SO) {
            if (CheckNextInput(bAskPO, eInputs.PO, "Purchase order", string.Empty)) {
                return;
            }
        }
        if (LastInput == eInputs.PO) {
            if (CheckNextInput(bAskJob, eInputs.Job, "Job", string.Empty)) {
                return;
            }
        }
        // The five user prompts take their text from the LPMaster1 to LPMaster5 settings.
        if (LastInput == eInputs.Job) {
            if (CheckNextInput(bAskUser1, eInputs.User1, GlobalInfo.Info.FindInfoString("LPMaster1", string.Empty, gclsInfo.eProgram.eUnknown), string.Empty)) {
                return;
            }
        }
        if (LastInput == eInputs.User1) {
            if (CheckNextInput(bAskUser2, eInputs.User2, GlobalInfo.Info.FindInfoString("LPMaster2", string.Empty, gclsInfo.eProgram.eUnknown), string.Empty)) {
                return;
            }
        }
        if (LastInput == eInputs.User2) {
            if (CheckNextInput(bAskUser3, eInputs.User3, GlobalInfo.Info.FindInfoString("LPMaster3", string.Empty, gclsInfo.eProgram.eUnknown), string.Empty)) {
                return;
            }
        }
        if (LastInput == eInputs.User3) {
            if (CheckNextInput(bAskUser4, eInputs.User4, GlobalInfo.Info.FindInfoString("LPMaster4", string.Empty, gclsInfo.eProgram.eUnknown), string.Empty)) {
                return;
            }
        }
        if (LastInput == eInputs.User4) {
            if (CheckNextInput(bAskUser5, eInputs.User5, GlobalInfo.Info.FindInfoString("LPMaster5", string.Empty, gclsInfo.eProgram.eUnknown), string.Empty)) {
                return;
            }
        }
        // Reaching the end resets the cursor, and Input_Accepted reads that as the sequence being
        // finished.
        LastInput = eInputs.None;
    }

    /// <summary>
    /// Stores the answer for the current step and advances the sequence. When no steps remain, it
    /// creates the parent and, if that succeeds, posts the move.
    /// </summary>
    private void Input_Accepted() {
    // Input accepted
        switch (LastInput) {
            case eInputs.Container:
                sContainer = Input.Text;
                break;
            case eInputs.Whse:
                sWhse = Input.Text;
                // An invalid warehouse or sales order returns without advancing, so the sequence
                // stays at that step.
                if (!gmdlChecks.ValidateWH(sWhse)) {
                    return;
                }
                break;
            case eInputs.Bin:
                sBin = Input.Text;
                break;
            case eInputs.SO:
                sSO = Input.Text;
                // ValidateSO takes the value by reference and may change the stored sales order.
                if (!gmdlChecks.ValidateSO(ref sSO)) {
                    return;
                }
                break;
            case eInputs.PO:
                sPO = Input.Text;
                break;
            case eInputs.Job:
                sJob = Input.Text;
                break;
            case eInputs.User1:
                sUser1 = Input.Text;
                break;
            case eInputs.User2:
                sUser2 = Input.Text;
                break;
            case eInputs.User3:
                sUser3 = Input.Text;
                break;
            case eInputs.User4:
                sUser4 = Input.Text;
                break;
            case eInputs.User5:
                sUser5 = Input.Text;
                break;
        }

        AskNextInput();
        if (LastInput == eInputs.None) {
            if (CreateParent()) {
                PerformAdd();
            }
        }
    }
    /// <summary>
    /// Cancelling a prompt abandons the sequence and returns focus to the parent plate field.
    /// </summary>
    private void Input_Cancelled() {
    // Input cancelled
        cChain.ForceFocus(tbLPParent);
    }

    /// <summary>
    /// Setting Cancel to true rejects the field's value. This handler acts only while this form is
    /// the current form.
    /// </summary>
    public void HandleValidate(string Name, ref bool Cancel) {
    // Handle validate
        if (this.Name != gmdlMain.CurrentForm) {
            return;
        }

        switch (Name) {
            case "tbLPParent":
                if (!gmdlChecks.CheckLP(tbLPParent)) {
                    Cancel = true;
                } else {
                    // The parent is looked up with its stock check off, unlike child plates.
                    Cancel = !LookupLP(tbLPParent.Text, true);
                }
                break;
            case "tbLP":
                Cancel = !CheckPlate();
                break;
        }
    }
    /// <summary>
    /// Validates a scanned child plate and adds it to the list. It rejects duplicates, and it
    /// rejects a first scan when there is no parent and none is to be created. It also performs the
    /// optional lookup and keeps the warehouses of the children consistent.
    /// </summary>
    private bool CheckPlate() {
    // Check plate
        if (!gmdlChecks.CheckLP(tbLP)) {
            return false;
        }

        string NewPlate = tbLP.Trimmed;
        if (OnList(NewPlate)) {
            Window.mBoxError("Already on the list");
            return false;
        }

        // Once a plate is listed, an empty parent field no longer blocks further scans.
        if (lbList.Items.Count == 0 && tbLPParent.Empty) {
            if (!cbCreateParent.Checked) {
                Window.mBoxError("Please enter master plate", "Master Plate");
                return false;
            }
        }

        if (bLPCheck != eLPCheck.None && !LookupLP(NewPlate, false)) {
            return false;
        }

        // The first child sets the reference warehouse. Later children are compared with it, for
        // example a first child in W1 and a second in W2 gives a mismatch.
        if (lbList.Items.Count == 0) {
            lpWarehouse = AskQuery.Warehouse;
            bWhseMisMatch = false;
        } else if (lpWarehouse != AskQuery.Warehouse) {
            if (bAllowWhseMisMatch) {
                bWhseMisMatch = true;
            } else {
                Window.mBoxError("Warehouse mis-match between license plates");
                return false;
            }
        }

        AddToList(NewPlate);
        tbLP.Clear();
        // In Post mode each accepted scan is posted straight away instead of being collected.
        if (bLPCheck == eLPCheck.Post) {
            PerformPost();
        } else {
            tbLP.Focus();
        }

        return true;
    }
    /// <summary>
    /// Posts a new master plate from the answers gathered by the prompts, with quantity 1. Returns
    /// true without posting when Create New Parent is not ticked.
    /// </summary>
    private bool CreateParent() {
    // Create parent
        sNewPlate = string.Empty;
        if (!cbCreateParent.Checked) {
            return true;
        }

        Post.Clear();
        Post.Container = sContainer;
        // Warehouse and bin are left off the new parent when the children come from different
        // warehouses.
        if (!bWhseMisMatch) {
            Post.Warehouse = sWhse;
            Post.Bin = sBin;
        }

        Post.SO = sSO;
        Post.PO = sPO;
        Post.Job = sJob;
        Post.AddExtraXMLIn("User1", sUser1);
        Post.AddExtraXMLIn("User2", sUser2);
        Post.AddExtraXMLIn("User3", sUser3);
        Post.AddExtraXMLIn("User4", sUser4);
        Post.AddExtraXMLIn("User5", sUser5);
        Post.Quantity = 1m;
        Post.PerformLPMaster();
        GlobalInfo.gblMessage.HideMessage();
        if (Window.mBoxPostError()) {
            return false;
        }

        // If several Plate elements come back, the last one wins; with none, the new plate number
        // stays empty.
        System.Xml.XmlNodeList Nodes = Post.XMLReturn.GetElementsByTagName("Plate");
        if (Nodes.Count > 0) {
            foreach (System.Xml.XmlNode n in Nodes) {
                switch (n.Name) {
                    case "Plate":
                        sNewPlate = n.InnerText;
                        break;
                }
            }
        }
        // The new plate number goes into both the parent field and Post.Plate, which PerformAdd
        // turns into the parent.
        tbLPParent.Text = sNewPlate;
        Post.Plate = sNewPlate;
        return true;
    }
    public clsFrmLPAddPlate()
            : base(gclsInfo.eProgram.eLPAddPlate) {
        this.Load += new System.EventHandler(this.frm_Load);
        Start("LPAddPlate", "LP Add Plate");
    }
    /// <summary>
    /// Reads the program settings and builds the control chain, then wires the validation, input
    /// and checkbox handlers.
    /// </summary>
    private void frm_Load(object sender, System.EventArgs e)
    // Form load
    {
        if (!base.StartLoad()) {
            return;
        }
        SetLabelFlagandCode(eLabelFlag.NotRequired);
        // Any value of the Check setting other than "Check" or "Post" turns the lookup off.
        switch (GlobalInfo.Info.FindIfExists("Check", "", this.EProgram, "None")) {
            case "Check":
                bLPCheck = eLPCheck.Check;
                break;
            case "Post":
                bLPCheck = eLPCheck.Post;
                break;
            default:
                bLPCheck = eLPCheck.None;
                break;
        }

        sDefaultContainer = GlobalInfo.Info.FindInfoString("Container", string.Empty, this.EProgram);
        // With no container setting for this program, the PalletContainer setting is used, falling
        // back to "PALLET".
        if (string.IsNullOrEmpty(sDefaultContainer)) {
            sDefaultContainer = GlobalInfo.Info.FindIfExists("PalletContainer", "", gclsInfo.eProgram.eUnknown, "PALLET");
        }

        sDefaultWhse = GlobalInfo.Info.FindInfoString("Whse", string.Empty, this.EProgram);
        sDefaultBin = GlobalInfo.Info.FindInfoString("Bin", string.Empty, this.EProgram);
        // The container prompt is required when AskContainer is yes and is skipped otherwise, so
        // it never appears as optional.
        bAskContainer = gclsInfo.eRequired.IsNotRequested;
        if (GlobalInfo.Info.IsYes("AskContainer", "", this.EProgram)) {
            bAskContainer = gclsInfo.eRequired.IsRequired;
        }

        // Parent plate
        bAskWhse = GlobalInfo.Info.IsRequired("AskWarehouse", "", this.EProgram);
        bAskBin = GlobalInfo.Info.IsRequired("AskBin", "", this.EProgram);
        bAskSO = GlobalInfo.Info.IsRequired("AskSalesOrder", "", this.EProgram);
        bAskPO = GlobalInfo.Info.IsRequired("AskPurchaseOrder", "", this.EProgram);
        bAskJob = GlobalInfo.Info.IsRequired("AskJob", "", this.EProgram);
        bAskUser1 = GlobalInfo.Info.IsRequired("AskUser1", "", this.EProgram);
        bAskUser2 = GlobalInfo.Info.IsRequired("AskUser2", "", this.EProgram);
        bAskUser3 = GlobalInfo.Info.IsRequired("AskUser3", "", this.EProgram);
        bAskUser4 = GlobalInfo.Info.IsRequired("AskUser4", "", this.EProgram);
        bAskUser5 = GlobalInfo.Info.IsRequired("AskUser5", "", this.EProgram);
        bCreateDefault = GlobalInfo.Info.IsYes("CreateDefault", "", this.EProgram);
        // IsNotNo makes the reset on by default unless the setting is explicitly no.
        bCreateReset = GlobalInfo.Info.IsNotNo("CreateReset", "", this.EProgram);
        cbCreateParent = cChain.CreateCB("CreateParent", "Create New Parent");
        tbLPParent = cChain.CreateTB(eFieldType.Plate, "LPParent", "Parent:");
        cbCreateParent.Checked = bCreateDefault;
        tbLP = cChain.CreateTB(eFieldType.Plate);
        cChain.MoveAfterDirectScan = true;
        // The reprint box is created only when a label flag is set, which is why other code checks
        // it for null.
        if (this.LabelFlag != eLabelFlag.None) {
            cbReprint = cChain.CreateCB("Reprint", "Reprint Label?");
        }

        base.Controls.Add(cChain.AddButtons());
        var lb = AddListBox("Selected LPs");
        // In Post mode plates are posted one at a time, so the list box is hidden by giving it
        // zero height.
        if (bLPCheck == eLPCheck.Post) {
            lb.Height = 0;
        }

        cChain.ValidatePlate += new ControlChain.ValidateEventHandler(HandleValidate);
        Input.Accepted += new gcntlInput.AcceptedEventHandler(Input_Accepted);
        Input.Cancelled += new gcntlInput.CancelledEventHandler(Input_Cancelled);
        // Ticking Create New Parent moves focus to the child plate field, since no parent needs to
        // be scanned.
        cbCreateParent.CheckStateChanged += delegate (object chksender, System.EventArgs chke) {
            if (cbCreateParent.Checked) {
                tbLP.Focus();
            }
        };
        base.EndLoad();
        frm_Activated(sender, e);
    }
    /// <summary>
    /// Looks up a plate with the active, stock-take, top-plate and warehouse checks on, and shows
    /// the lookup's error message when it fails.
    /// </summary>
    private bool LookupLP(string Plate, bool Parent) {
    // Lookup LP
        GlobalInfo.gblMessage.ShowMessage(LP.ShowMesssage(Plate));
        if (LP.AskQuery == null) {
            LP.AskQuery = this.AskQuery;
        }

        LP.CheckActive = true;
        // Stock is checked only for child plates.
        LP.CheckStock = !Parent;
        LP.CheckStockTake = true;
        LP.CheckTopPlate = true;
        LP.CheckWarehouse = true;
        bool Result = LP.LookupLP(Plate);
        GlobalInfo.gblMessage.HideMessage();
        if (!Result) {
            Window.mBoxError(LP.ErrorMessage, LP.ErrorHeader(Plate));
            return false;
        }
        return true;
    }
}
}
