/*
 * Runs a handheld form that adds stock lines and license plates to a parent license plate,
 * optionally creating that parent plate first. Scans go through btnAdd_Click or LookupStock, then
 * CheckList, which fills ItemList and the PlateList box that it drives. PerformPost either chains
 * a pending scan through btnAdd_Click or starts posting. When a parent is to be created,
 * AskNextInput and Input_Accepted walk a sequence of prompts tracked in LastInput, then
 * CreateParent and PerformAdd run. The shared Post object carries the state between these steps,
 * so Post.Clear must come before each new request is built.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using SelbeNo;

namespace SelbeNo
{
    #region AddStock Form Class (clsFrmLPAddStock)
    public partial class clsFrmLPAddStock : DirectForm
    {
        private AskQueryClass AskQuery;
        private gclsLP LP;
        private clsItemList ItemList;

        /// <summary>
        /// Every string setting starts empty rather than null, so later comparisons such as
        /// sSoStkCheck == "Yes" and the values copied into Post never meet null before frm_Load
        /// replaces the defaults.
        /// </summary>
        public clsFrmLPAddStock()
            : base(gclsInfo.eProgram.eLPAddStock)
        {
            AskQuery = new AskQueryClass();
            LP = new gclsLP();
            ItemList = new clsItemList();
            sDefaultContainer = "";
            sDefaultWhse = "";
            sDefaultBin = "";
            sContainer = "";
            sWhse = "";
            sBin = "";
            sSO = "";
            sPO = "";
            sJob = "";
            sUser1 = "";
            sUser2 = "";
            sUser3 = "";
            sUser4 = "";
            sUser5 = "";
            sSoStkCheck = "";
            bAllowMultiples = true;
            sNewPlate = "";
            this.Load += new System.EventHandler(frm_Load);
            Start("LPAddStock", "LP Add Stock");
        }

        /// <summary>
        /// Backing field for PlateList. The setter unhooks MouseDown from the old control before
        /// hooking the new one, so replacing the list box leaves no handler on the old control.
        /// </summary>
        private System.Windows.Forms.ListBox withEventsField_PlateList;
        private System.Windows.Forms.ListBox PlateList
        {
            get { return withEventsField_PlateList; }
            set
            {
                if (withEventsField_PlateList != null)
                {
                    withEventsField_PlateList.MouseDown -= platelist_MouseDown;
                }
                withEventsField_PlateList = value;
                if (withEventsField_PlateList != null)
                {
                    withEventsField_PlateList.MouseDown += platelist_MouseDown;
                }
            }
        }
        /// <summary>
        /// Same pattern as PlateList. Click is moved from the old button to the new one, so
        /// assigning a new control in frm_Load wires btnAdd_Click without double-hooking.
        /// </summary>
        private System.Windows.Forms.Button withEventsField_btnAdd;
        private System.Windows.Forms.Button btnAdd
        {
            get { return withEventsField_btnAdd; }
            set
            {
                if (withEventsField_btnAdd != null)
                {
                    withEventsField_btnAdd.Click -= btnAdd_Click;
                }
                withEventsField_btnAdd = value;
                if (withEventsField_btnAdd != null)
                {
                    withEventsField_btnAdd.Click += btnAdd_Click;
                }
            }
        }

        // UI Methods
        #region UI Stuff

        internal override void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// Resets the lists and the warehouse but leaves the other parent-plate inputs alone. Focus
        /// returns to the parent plate box when it is enabled; otherwise it goes to the stock code
        /// box, so the next scan lands in the right place.
        /// </summary>
        internal override void Clear(bool ClearAll)
        {
            base.Clear(ClearAll);
            PlateList.Items.Clear();
            ItemList.Clear();
            sWhse = "";
            // cbReprint is created in frm_Load, so a Clear that runs before loading finishes must
            // not touch it.
            if (cbReprint != null)
            {
                cbReprint.Checked = true;
            }
            tbLPParent.Clear();
            if (tbLPParent.Enabled)
            {
                tbLPParent.Text = "";
                tbLPParent.Focus();
            }
            else
            {
                be.Text = "";
                be.Focus();
            }
        }

        #endregion

        // Required Methods

        private DirectForm.eLPCheck bLPCheck;
        private string sDefaultContainer;
        private string sDefaultWhse;
        private string sDefaultBin;
        private string sContainer;
        private string sWhse;
        private string sBin;
        private string sSO;
        private string sPO;
        private string sJob;
        private string sUser1;
        private string sUser2;
        private string sUser3;
        private string sUser4;
        private string sUser5;

        private bool bLPInUse;
        private string sSoStkCheck;
        private bool bCreateDefault;
        private bool bCreateReset;
        private bool bAllowMultiples;
        /// <summary>
        /// Feeds the bSum argument of ItemList.AddStockToList in CheckList.
        /// </summary>
        private bool bSum;                //If another plate is added to the PlateList that already exists on the PlateList, then the quantity is increased
        private bool bRemovals;
        private bool bMultiplier;
        private string sNewPlate;

        /// <summary>
        /// Three-state setting: IsNotRequested skips the prompt, IsRequired makes Input mandatory,
        /// and any other value shows the prompt as optional. See CheckNextInput.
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

        private enum eInputs
        {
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
        /// Records the prompt step in progress. It is None when no prompt sequence is running, and
        /// reaching None again marks the end of the sequence.
        /// </summary>
        private eInputs LastInput;

        /// <summary>
        /// Set while a Post pressed with text still in the stock box is sent through btnAdd_Click
        /// first. Each validation failure in btnAdd_Click clears it, so a failed scan stops the
        /// chained post.
        /// </summary>
        private bool ChainAddToPost;

        public override bool PerformPost()
        {
            // A scan that has not yet been added is processed first. btnAdd_Click calls back into
            // this method with the flag set, so the second pass skips this branch and posts the
            // list.
            if (!string.IsNullOrEmpty(be.Text) && !ChainAddToPost)
            {
                ChainAddToPost = true;
                btnAdd_Click(null, null);
                return true;
            }

            Post.Clear();

            // The parent plate is only checked when an existing plate is used. When a new parent
            // is created, the box may still be empty.
            if (!cbCreateParent.Checked && !gmdlChecks.CheckLP(tbLPParent))
            {
                return false;
            }

            LastInput = eInputs.None;

            // Creating a parent defers the add. The prompt sequence ends in Input_Accepted, which
            // calls CreateParent and then PerformAdd.
            if (cbCreateParent.Checked)
            {
                //Create new parent!
                AskAllInput();
            }
            else
            {
                if (!PerformAdd()) return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one LP detail request from ItemList and posts it, then optionally reprints the
        /// parent's label. The plate left in Post by the earlier step becomes the parent, and
        /// Post.Plate is blanked so that the request names only the parent.
        /// </summary>
        private bool PerformAdd()
        {
            if (!string.IsNullOrEmpty(Post.Plate))
            {
                Post.ParentPlate = Post.Plate;
            }
            Post.Plate = string.Empty;

            if (ItemList.Count > 0)
            {
                foreach (ListItemDetail sx in ItemList.ListItems)
                {
                    Post.PlateInfo t1 = new Post.PlateInfo();

                    // Plate entries carry only the plate number. Stock entries carry the stock
                    // code, lot, serial, quantity and the per-line user fields.
                    if (sx.Type == ListItemDetail.eItemType.Plate)
                    {
                        t1.Plate = sx.Plate;
                    }
                    else
                    {
                        t1.StockCode = sx.StockCode;
                        t1.Lot = sx.Lot;
                        t1.Serial = sx.Serial;
                        // A negative quantity is sent as a removal of the positive amount. For
                        // example, -3 becomes Action "Remove" with Quantity 3, while 5 is sent as
                        // 5 with no action set.
                        if (sx.Quantity < 0)
                        {
                            t1.Action = "Remove";
                            t1.Quantity = -sx.Quantity;
                        }
                        else
                        {
                            t1.Quantity = sx.Quantity;
                        }
                        // Pass through extra plate details.
                        t1.DetailUser1 = sx.User1;
                        t1.DetailUser2 = sx.User2;
                        t1.DetailUser3 = sx.User3;
                        t1.DetailUser4 = sx.User4;
                        t1.DetailUser5 = sx.User5;
                    }
                    Post.PlateList.Add(t1);
                }
            }

            GlobalInfo.gblMessage.ShowMessage("Updating license plate");
            Post.Action = "Move";
            Post.AddExtraXMLIn("CopyDown", "Warehouse");
            if (sSoStkCheck == "Yes")
            {
                Post.AddExtraXMLIn("SalesOrderStockCheck", "Yes");
            }
            Post.PerformLPDetail();
            GlobalInfo.gblMessage.HideMessage();

            // Stops before the reprint and the clear when the post reports an error, so the list
            // stays on screen for another try.
            if (Window.mBoxPostError()) return false;

            if (cbReprint.Checked)
            {
                Post.Plate = tbLPParent.Text;
                // frm_Load sets the label flag to NotRequired. Unless the flag is Fixed, the label
                // code is taken from the container code.
                if (LabelFlag == eLabelFlag.Fixed)
                {
                    Post.LabelCode = LabelCode;
                }
                else
                {
                    Post.LabelCode = Post.Container;
                }
                Post.PerformEDISCL();
            }

            if (cbCreateParent.Checked)
            {
                cChain.Notice = "Plate created : " + sNewPlate;
            }
            else
            {
                cChain.Notice = "";
            }

            Clear(false);
            // When CreateReset is not "No", the create-parent box returns to its configured
            // default after each successful add.
            if (bCreateReset)
            {
                cbCreateParent.Checked = bCreateDefault;
            }

            return true;
        }

        /// <summary>
        /// Splits text on " / " into at most four trimmed parts, because the loop stops after three
        /// separators. "A / B / C" yields A and B from the loop, then C as the remainder.
        /// Substring(i + 2) keeps the space after the slash, which the next Trim removes.
        /// </summary>
        private List<string> SplitString(string Info)
        {
            List<string> List = new List<string>();
            int i = 0;
            int n = 0;
            i = Info.IndexOf(" / ");
            for (n = 1; (n <= 3) & (i > -1); n++)
            {
                List.Add(Info.Substring(0, i).Trim());
                Info = Info.Substring(i + 2);
                i = Info.IndexOf(" / ");
            }
            if (!string.IsNullOrEmpty(Info)) List.Add(Info.Trim());

            return List;
        }

        /// <summary>
        /// Records the step even when the prompt is skipped. This lets AskNextInput fall through to
        /// the following step when this returns false. Returns true only when a prompt was shown,
        /// and the caller must then wait for Input_Accepted.
        /// </summary>
        private bool CheckNextInput(gclsInfo.eRequired ask, eInputs InputType, string Prompt, string DefaultInfo)
        {
            LastInput = InputType;
            if (ask != gclsInfo.eRequired.IsNotRequested)
            {
                Input.Required = (ask == gclsInfo.eRequired.IsRequired);
                Input.Show(Prompt + " :", DefaultInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each block runs when LastInput names the previous step, so one call shows the next
        /// requested prompt or falls through every unrequested one. For example, if Whse and Bin
        /// are not requested, a call after Container skips both and prompts for the sales order.
        /// </summary>
        internal override void AskNextInput()
        {
            if (LastInput == eInputs.None)
            {
                // Always want to ask for Container if user want's to ask during Post.
                sContainer = sDefaultContainer;
                if (CheckNextInput(bAskContainer, eInputs.Container, "Container", sContainer)) return;
            }

            // After a warehouse entry that the lookup rejects, the state is wound back to
            // Container. The block below then resets to the default warehouse and asks again.
            if ((LastInput == eInputs.Whse) && (!GlobalInfo.WhseLookup.Lookup(sWhse)))
            {
                Window.mBoxError("Invalid Warehouse");
                LastInput = eInputs.Container;
            }

            if (LastInput == eInputs.Container)
            {
                sWhse = sDefaultWhse;
                GlobalInfo.WhseLookup.Lookup(sWhse);
                if (CheckNextInput(bAskWhse, eInputs.Whse, "Warehouse", sWhse)) return;
            }

            if (LastInput == eInputs.Whse)
            {
                // A warehouse without bins skips the bin prompt entirely, with sBin empty, by
                // jumping the state straight to Bin.
                if (!GlobalInfo.WhseLookup.Bins)
                {
                    sBin = string.Empty;
                    LastInput = eInputs.Bin;
                }
                else
                {
                    sBin = sDefaultBin;
                    if (CheckNextInput(bAskBin, eInputs.Bin, "Bin", sBin)) return;
                }
            }

            if (LastInput == eInputs.Bin)
            {
                if (CheckNextInput(bAskSO, eInputs.SO, "Sales order", string.Empty)) return;
            }

            if (LastInput == eInputs.SO)
            {
                if (CheckNextInput(bAskPO, eInputs.PO, "Purchase order", string.Empty)) return;
            }

            if (LastInput == eInputs.PO)
            {
                if (CheckNextInput(bAskJob, eInputs.Job, "Job", string.Empty)) return;
            }

            if (LastInput == eInputs.Job)
            {
                // The prompts for the five user fields come from the LPMaster1 to LPMaster5
                // settings rather than fixed text.
                if (CheckNextInput(bAskUser1, eInputs.User1, GlobalInfo.Info.FindInfoString("LPMaster1"), string.Empty)) return;
            }

            if (LastInput == eInputs.User1)
            {
                if (CheckNextInput(bAskUser2, eInputs.User2, GlobalInfo.Info.FindInfoString("LPMaster2"), string.Empty)) return;
            }

            if (LastInput == eInputs.User2)
            {
                if (CheckNextInput(bAskUser3, eInputs.User3, GlobalInfo.Info.FindInfoString("LPMaster3"), string.Empty)) return;
            }

            if (LastInput == eInputs.User3)
            {
                if (CheckNextInput(bAskUser4, eInputs.User4, GlobalInfo.Info.FindInfoString("LPMaster4"), string.Empty)) return;
            }

            if (LastInput == eInputs.User4)
            {
                if (CheckNextInput(bAskUser5, eInputs.User5, GlobalInfo.Info.FindInfoString("LPMaster5"), string.Empty)) return;
            }

            // Marks the end of the sequence. Input_Accepted treats None after AskNextInput as the
            // signal to create the parent.
            LastInput = eInputs.None;
        }

        private void Input_Accepted()
        {
            // Stores the accepted text in the field for the current step. If a warehouse, sales
            // order, purchase order or job fails validation, the method returns before
            // AskNextInput, so LastInput stays on that step.
            switch (LastInput)
            {
                case eInputs.Container:
                    sContainer = Input.Text;
                    break;
                case eInputs.Whse:
                    sWhse = Input.Text;
                    if (!(gmdlChecks.ValidateWH(sWhse))) return;
                    break;
                case eInputs.Bin:
                    sBin = Input.Text;
                    break;
                case eInputs.SO:
                    sSO = Input.Text;
                    // The sales order, purchase order and job are passed by ref, so the validators
                    // can rewrite the stored value.
                    if (!gmdlChecks.ValidateSO(ref sSO)) return;
                    break;
                case eInputs.PO:
                    sPO = Input.Text;
                    if (!gmdlChecks.ValidatePO(ref sPO)) return;
                    break;
                case eInputs.Job:
                    sJob = Input.Text;
                    if (!gmdlChecks.ValidateJob(ref sJob)) return;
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

            // CreateParent runs only once every prompt has been answered or skipped, and
            // PerformAdd runs only if the master plate post succeeded.
            if ((LastInput == eInputs.None) && CreateParent())
            {
                PerformAdd();
            }
        }

        /// <summary>
        /// Cancelling a prompt abandons the sequence and returns focus to the parent plate box.
        /// </summary>
        private void Input_Cancelled()
        {
            cChain.ForceFocus(tbLPParent);
        }

        /// <summary>
        /// Posts a new master plate, quantity 1, using the gathered container, location, order, job
        /// and user values. It then stores the returned plate number in the parent box and in
        /// Post.Plate, which PerformAdd then moves to ParentPlate.
        /// </summary>
        private bool CreateParent()
        {
            sNewPlate = "";

            Post.Clear();
            if (tbLPParent.Enabled)
            {
                // A plate number is proposed only when the parent box is enabled. Otherwise
                // Post.Plate stays empty after Post.Clear.
                Post.Plate = tbLPParent.Text;
            }
            Post.Container = sContainer;
            Post.Warehouse = sWhse;
            Post.Bin = sBin;
            Post.SO = sSO;
            Post.PO = sPO;
            Post.Job = sJob;
            Post.AddExtraXMLIn("User1", sUser1);
            Post.AddExtraXMLIn("User2", sUser2);
            Post.AddExtraXMLIn("User3", sUser3);
            Post.AddExtraXMLIn("User4", sUser4);
            Post.AddExtraXMLIn("User5", sUser5);
            Post.Quantity = 1;
            Post.PerformLPMaster();

            if (Window.mBoxPostError()) return false;

            // Every element in the list is named Plate, so the switch always matches. If several
            // are returned, the last one wins.
            XmlNodeList XMLList = Post.XMLReturn.GetElementsByTagName("Plate");
            if (XMLList.Count > 0)
            {
                foreach (XmlNode Node in XMLList)
                {
                    switch (Node.Name)
                    {
                        case "Plate":
                            sNewPlate = Node.InnerText;
                            break;
                    }
                }
            }
            tbLPParent.Text = sNewPlate;
            Post.Plate = sNewPlate;

            return true;
        }
        
        /// <summary>
        /// Reads the program settings, builds the control chain in scan order, sizes the list panel
        /// and wires the input, menu and stock events. StartLoad returning false skips all of this.
        /// </summary>
        private void frm_Load(object sender, EventArgs e)
        {
            if (!StartLoad()) return;

            SetLabelFlagandCode(eLabelFlag.NotRequired);

            sDefaultContainer = GlobalInfo.Info.FindInfoString("Container", "", EProgram);
            if (string.IsNullOrEmpty(sDefaultContainer))
            {
                // An empty Container setting falls back to PALLET.
                sDefaultContainer = "PALLET";
            }
            sDefaultWhse = GlobalInfo.Info.FindInfoString("Whse", "", EProgram);
            sDefaultBin = GlobalInfo.Info.FindInfoString("Bin", "", EProgram);

            bAskContainer = gclsInfo.eRequired.IsNotRequested;
            if (GlobalInfo.Info.IsYes("AskContainer", "", EProgram))
            {
                bAskContainer = gclsInfo.eRequired.IsRequired;
            }

            // Check mode maps to eLPCheck, and any value other than Check, Post or Block becomes
            // None. Block rejects plate scans. Check and Post look plates up before listing them,
            // and Post also posts straight after a plate scan.
            switch (GlobalInfo.Info.FindIfExists("Check", "", EProgram, "None"))
            {
                case "Check":
                    bLPCheck = eLPCheck.Check;
                    break;
                case "Post":
                    bLPCheck = eLPCheck.Post;
                    break;
                case "Block":
                    bLPCheck = eLPCheck.Block;
                    break;
                default:
                    bLPCheck = eLPCheck.None;
                    break;
            }

            bAskWhse = GlobalInfo.Info.IsRequired("AskWarehouse", "", EProgram);
            bAskBin = GlobalInfo.Info.IsRequired("AskBin", "", EProgram);
            bAskSO = GlobalInfo.Info.IsRequired("AskSalesOrder", "", EProgram);
            bAskPO = GlobalInfo.Info.IsRequired("AskPurchaseOrder", "", EProgram);
            bAskJob = GlobalInfo.Info.IsRequired("AskJob", "", EProgram);
            bAskUser1 = GlobalInfo.Info.IsRequired("AskUser1", "", EProgram);
            bAskUser2 = GlobalInfo.Info.IsRequired("AskUser2", "", EProgram);
            bAskUser3 = GlobalInfo.Info.IsRequired("AskUser3", "", EProgram);
            bAskUser4 = GlobalInfo.Info.IsRequired("AskUser4", "", EProgram);
            bAskUser5 = GlobalInfo.Info.IsRequired("AskUser5", "", EProgram);

            sSoStkCheck = GlobalInfo.Info.FindInfoString("SoStkCheck", EProgram);

            bCreateDefault = GlobalInfo.Info.IsYes("CreateDefault", EProgram);
            // IsNotNo makes CreateReset and Multiple default to on unless set to No. The IsYes
            // settings default to off.
            bCreateReset = GlobalInfo.Info.IsNotNo("CreateReset", EProgram);
            bAllowMultiples = GlobalInfo.Info.IsNotNo("Multiple", EProgram);
            bSum = GlobalInfo.Info.IsYes("Sum", EProgram);
            bRemovals = GlobalInfo.Info.IsYes("Removals", EProgram);
            bMultiplier = GlobalInfo.Info.IsYes("Multiplier", EProgram);

            // Creation order sets the order of the chain. Parent, stock code, quantity, lot,
            // serial, Add, Reprint and then the list.
            cbCreateParent = cChain.CreateCB("CreateParent", "Create New Parent");
            tbLPParent = cChain.CreateTB(eFieldType.Plate, "LPParent", "Parent Plate", 150);
            cbCreateParent.Checked = bCreateDefault;
            cChain.AutoQuantity = true;
            be = cChain.CreateStockCode();
            tbQuantity = cChain.CreateQty(bMultiplier);
            tbLot = cChain.CreateTB(eFieldType.Lot);
            tbSerial = cChain.CreateTB(eFieldType.Serial);
            this.btnAdd = cChain.CreateBTN("Add", "Add");
            cbReprint = cChain.CreateCB("Reprint", "Reprint Label?");

            this.PlateList = cChain.CreateListBox("LabelType", "Selected");
            ItemList.List = PlateList;

            //Resize panel height to hold items if PlateList is > PlateList height..
            //And hide panel if posting and multiples is No (so it doesn't post twice)...
            Panel PlateListPanel = null;
            PlateListPanel = (Panel)PlateList.Parent;
            // The list is made eight rows tall, and its panel grows to fit it plus a small margin
            // scaled by the display factor.
            PlateList.Height = PlateList.Height * 8;
            PlateListPanel.Height = PlateList.Top + PlateList.Height + (int)(4 * GlobalInfo.gblDisplayFactor.Height);
            // In Post mode with multiples off, each plate scan posts at once, so the list panel is
            // collapsed to zero height.
            if ((bLPCheck == eLPCheck.Post) && (!bAllowMultiples))
            {
                PlateListPanel.Height = 0;
            }

            // Stock errors are not shown by the chain. LookupStock receives an invalid scan and
            // treats it as a plate.
            cChain.MoveAfterDirectScan = true;
            cChain.DisplayStockError = false;

            Input.Accepted += new gcntlInput.AcceptedEventHandler(Input_Accepted);
            Input.Cancelled += new gcntlInput.CancelledEventHandler(Input_Cancelled);

            cbCreateParent.CheckStateChanged += new EventHandler(cbCreateParent_CheckStateChanged);

            EndLoad();
            ClearStock = true;

            //Need a context menu to remove items...
            System.Windows.Forms.ContextMenu context = new System.Windows.Forms.ContextMenu();
            System.Windows.Forms.MenuItem IT = new System.Windows.Forms.MenuItem();
            System.Windows.Forms.MenuItem option1 = null;
            option1 = new System.Windows.Forms.MenuItem();
            option1.Text = GlobalInfo.Translation.Translate(R.gcRemove);
            context.MenuItems.Add(option1);
            option1.Click += new System.EventHandler(RemoveFromList);
            PlateList.ContextMenu = context;
            PlateList.MouseDown += new System.Windows.Forms.MouseEventHandler(platelist_MouseDown);

            // LookupStock receives the chain's stock event for every scan, with Valid false when
            // the scan is not a known stock code.
            cChain.StockEvent += new ControlChain.EventHandlerWithValid(LookupStock);

            frm_Activated(sender, e);
        }

        /// <summary>
        /// Keeps the list panel and list box 20 scaled units inside their parents' right edges.
        /// Math.Abs stops a narrow parent from producing a negative width.
        /// </summary>
        private void frm_Resize(object sender, EventArgs e)
        {
            if ((PlateList != null) && (PlateList.Parent != null))
            {
                Panel PlateListPanel = (Panel)PlateList.Parent;

                PlateListPanel.Width = System.Math.Abs(PlateListPanel.Parent.Width - PlateListPanel.Left - (int)(20 * GlobalInfo.gblDisplayFactor.Width));
                PlateList.Width = System.Math.Abs(PlateListPanel.Width - PlateList.Left - (int)(20 * GlobalInfo.gblDisplayFactor.Width));
            }
        }

        public void RemoveFromList(object sender, EventArgs e)
        {
            // Empty. Don't do anything here - is done in Control.MouseDown
            // (but the menu must be here, to trap right-click event..)
        }


        private void platelist_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Empty. Don't do anything here - is done in Control.MouseDown
            // (but the menu must be here, to trap right-click event..)
        }

        //Check plate or stock is on list already.
        private bool CheckList(ListItemDetail.eItemType type)
        {
            bool ok;
            if (type == ListItemDetail.eItemType.Plate)
            {
                ok = ItemList.AddPlateToList(be.Trimmed, tbQuantity.Quantity);
            }
            else
            {
                ok = ItemList.AddStockToList(be.Trimmed, tbQuantity.Quantity, tbLot.Trimmed, tbSerial.Trimmed, bSum, Post.LPDetailUser1, Post.LPDetailUser2, Post.LPDetailUser3, Post.LPDetailUser4, Post.LPDetailUser5);
            }

            if (!ok)
            {
                Window.mBoxError("Already on the list");
                return true;
            }

            // This runs after the add, so a count of 1 means the item just added is the first, and
            // a parent plate or creation is needed before going on.
            if ((PlateList.Items.Count == 1) && tbLPParent.Empty && !cbCreateParent.Checked)
            {
                Window.mBoxError("No master plate", "Master Plate");
                return false;
            }

            base.Clear(false);
            be.Focus();
            // With multiples off, a plate scan posts on its own at once.
            if ((type == ListItemDetail.eItemType.Plate) && (!bAllowMultiples))
            {
                PerformPost();
            }

            return true;
        }

        /// <summary>
        /// Matches the item text against the list box entries directly, and checks for a master
        /// plate before adding rather than after. An item starting with S: posts at once when
        /// multiples are off.
        /// </summary>
        private bool oldCheckList(string Item)
        {
            int i = 1;
            for (i = 1; i <= PlateList.Items.Count; i++)
            {
                if (Item == PlateList.Items[i - 1].ToString())
                {
                    Window.mBoxError("Already on the list");
                    return true;
                }
            }

            if ((PlateList.Items.Count == 0) && tbLPParent.Empty && !cbCreateParent.Checked)
            {
                Window.mBoxError("No master plate", "Master Plate");
                return false;
            }

            PlateList.Items.Add(Item);
            base.Clear(false);
            be.Focus();
            if (Item.StartsWith("S:") && (!bAllowMultiples))
            {
                PerformPost();
            }

            return true;
        }

        /// <summary>
        /// Validates the current scan step by step. Each failure clears ChainAddToPost, and a full
        /// pass adds the scan and, if this call came from PerformPost, finishes that post.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The scan is rejected only when it is neither a valid stock code nor a valid plate.
            if (!gmdlChecks.CheckStk(be, false, false) && !gmdlChecks.CheckLP(tbLP, false))
            {
                Window.mBoxError("Invalid stock code or plate");
                be.Focus();
                ChainAddToPost = false;
                return;
            }
            Post.ScanCode = cChain.LastScanCode;

            if (!gmdlChecks.CheckQty(tbQuantity))
            {
                ChainAddToPost = false;
                return;
            }

            // Negative quantities are removals. They need the Removals setting and an existing
            // parent plate to remove from.
            if (tbQuantity.Quantity < 0)
            {
                if (!bRemovals)
                {
                    Window.mBoxError("Removals during add stock not allowed");
                    tbQuantity.Focus();
                    ChainAddToPost = false;
                    return;
                }

                if (tbLPParent.Empty)
                {
                    Window.mBoxError("Parent LP required for removals");
                    tbQuantity.Focus();
                    ChainAddToPost = false;
                    return;
                }
            }

            if (!gmdlChecks.CheckLot(tbLot))
            {
                ChainAddToPost = false;
                return;
            }

            if (!gmdlChecks.CheckSerial(tbSerial))
            {
                ChainAddToPost = false;
                return;
            }

            if (bLPInUse && GlobalInfo.StockLookup.LPRequired == gclsStockCodes.eYesNo.No)
            {
                Window.mBoxError("Stock code is not license plated!");
                ChainAddToPost = false;
                return;
            }

            // In OnEntry mode, the stock must be on the sales order attached to the parent plate
            // before it can join the list.
            if (sSoStkCheck == "OnEntry")
            {
                if (tbLPParent.Empty)
                {
                    Window.mBoxError("Parent LP required for sales order stock check!");
                    ChainAddToPost = false;
                    return;
                }
                // The plate lookup is reused when it already describes the current parent plate
                // and repeated otherwise.
                if ((LP.AskQuery == null) || (LP.AskQuery.ParentPlate != tbLPParent.Text))
                {
                    LookupLP(tbLPParent.Text);
                }
                if (string.IsNullOrEmpty(LP.AskQuery.SalesOrder))
                {
                    Window.mBoxError("No sales order attached to license plate!");
                    ChainAddToPost = false;
                    return;
                }
                if (!StockOnOrder())
                {
                    Window.mBoxError("Stock code is not on sales order attached to LP!");
                    ChainAddToPost = false;
                    return;
                }
            }

            if (!PostVerify())
            {
                ChainAddToPost = false;
                return;
            }

            CheckList(ListItemDetail.eItemType.StockCode);

            // The flag stays set through the chained post, so it posts the list rather than adding
            // the scan box again.
            if (ChainAddToPost)
            {
                PerformPost();
                ChainAddToPost = false;
            }
        }

        /// <summary>
        /// Asks COMFND for at most one SorDetail row matching both the plate's sales order and the
        /// scanned stock code. It returns true when RowsReturned is non-zero.
        /// </summary>
        private bool StockOnOrder()
        {
            StringBuilder cStr = new StringBuilder();

            cStr.Append("<?xml version=\"1.0\" encoding=\"Windows-1252\"?>");
            cStr.Append("<Query xmlns:xsd=\"http://www.w3.org/2001/XMLSchema-instance\" xsd:noNamespaceSchemaLocation=\"COMFND.XSD\">");
            cStr.Append("<TableName>SorDetail</TableName>");
            cStr.Append("<ReturnRows>1</ReturnRows>");
            cStr.Append("<Columns>");
            cStr.Append("<Column>MStockCode</Column>");
            cStr.Append("</Columns>");
            cStr.Append("<Where>");
            cStr.Append("<Expression>");
            cStr.Append("<OpenBracket>(</OpenBracket>");
            cStr.Append("<Column>SalesOrder</Column>");
            cStr.Append("<Condition>EQ</Condition>");
            // Both values are XML-escaped before insertion, so characters such as & or < in a code
            // keep the query well-formed.
            cStr.Append("<Value>" + System.Security.SecurityElement.Escape(LP.AskQuery.SalesOrder) + "</Value>");
            cStr.Append("<CloseBracket>)</CloseBracket>");
            cStr.Append("</Expression>");
            cStr.Append("<Expression>");
            cStr.Append("<AndOr>And</AndOr>");
            cStr.Append("<OpenBracket>(</OpenBracket>");
            cStr.Append("<Column>MStockCode</Column>");
            cStr.Append("<Condition>EQ</Condition>");
            cStr.Append("<Value>" + System.Security.SecurityElement.Escape(be.Text) + "</Value>");
            cStr.Append("<CloseBracket>)</CloseBracket>");
            cStr.Append("</Expression>");
            cStr.Append("</Where>");
            cStr.Append("</Query>");

            ParseXML.XML = GlobalInfo.SYSPRO.Query("COMFND", cStr.ToString());
            ParseXML.Load();
            string RowsReturned = ParseXML.GetXMLTagString("RowsReturned");

            return (Convert.ToInt16(RowsReturned) != 0);
        }

        /// <summary>
        /// Handles scans that are not valid stock codes by treating them as plates. Valid stock
        /// scans are ignored here and are added through btnAdd_Click.
        /// </summary>
        private void LookupStock(bool Valid)
        {
            if (!Valid)
            {
                if (bLPCheck == eLPCheck.Block)
                {
                    Window.mBoxError("Plate scanning is disabled.");
                    return;
                }

                if (!gmdlChecks.CheckLP(be))
                {
                    return;
                }

                string p99 = be.Text.Trim();

                //If checking or posting do LP lookup first to see if its a real plate.
                if ((bLPCheck != eLPCheck.None) && !LookupLP(p99))
                {
                    return;
                }

                CheckList(ListItemDetail.eItemType.Plate);
                base.Clear(false);
                if (bLPCheck == eLPCheck.Post)
                {
                    PerformPost();
                }
            }
        }

        /// <summary>
        /// Looks up a plate with the active, stock, stock-take, top-plate and warehouse checks all
        /// on, showing a progress message while it runs. On failure it shows the lookup's error and
        /// returns false.
        /// </summary>
        private bool LookupLP(string Plate)
        {
            GlobalInfo.gblMessage.ShowMessage(LP.ShowMesssage(Plate));
            // The form's AskQuery object is attached on first use. Later lookups keep the results
            // that btnAdd_Click reads for the sales order check.
            if (LP.AskQuery == null)
            {
                LP.AskQuery = AskQuery;
            }
            LP.CheckActive = true;
            LP.CheckStock = true;
            LP.CheckStockTake = true;
            LP.CheckTopPlate = true;
            LP.CheckWarehouse = true;
            bool ok = LP.LookupLP(Plate);
            GlobalInfo.gblMessage.HideMessage();
            if (!ok)
            {
                Window.mBoxError(LP.ErrorMessage, LP.ErrorHeader(Plate));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes the same position from ItemList that was removed from the list box, so the two
        /// stay in step for PerformAdd.
        /// </summary>
        internal override void UpdateAfterLBRemove(int Position)
        {
            ItemList.Remove(Position);
        }

        /// <summary>
        /// Once the parent is to be created, no parent plate needs entering, so focus moves
        /// straight to the stock code box.
        /// </summary>
        private void cbCreateParent_CheckStateChanged(object chksender, EventArgs chke)
        {
            if (cbCreateParent.Checked)
            {
                be.Focus();
            }
        }
    }
    #endregion
}
