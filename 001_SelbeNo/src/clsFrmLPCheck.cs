/*
 * Runs a license plate check screen. The user enters a parent plate, which is looked up through
 * gclsLP sharing this form's AskQueryClass, then scans child plates (and, in mixed mode, stock
 * lines) into a list. On post, the list is parsed into Post.PlateInfo entries and its plates are
 * matched against AskQuery.PlateDetails: scanned plates with no detail are listed as "E: " and
 * details that were not scanned as "M: ". If any problem lines exist the form enters accept mode,
 * where posting is off and Accept runs AcceptSelected, which removes each missing plate from the
 * parent through three postings and then clears the form. With no problems the form simply resets
 * for the next parent plate.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using SelbeNo.myControls;
namespace SelbeNo
{
    public class clsFrmLPCheck : DirectForm
    {
        /// <summary>
        /// Handed to LP on the first parent lookup; its PlateDetails list is what PerformCheck
        /// matches the scanned plates against.
        /// </summary>
        private AskQueryClass AskQuery;
        private gclsLP LP;

        private ListBox withEventsField_PlateList;
        private ListBox PlateList
        {
            get { return withEventsField_PlateList; }
            set
            {
                withEventsField_PlateList = value;
            }
        }
        /// <summary>
        /// The setter detaches btnAdd_Click from the old button and attaches it to the new one, so
        /// assigning the button created in frm_Load is what wires its click; the Accept and Reject
        /// properties follow the same pattern.
        /// </summary>
        private Button withEventsField_btnAdd;
        private Button btnAdd
        {
            get { return withEventsField_btnAdd; }
            set
            {
                if (withEventsField_btnAdd != null)
                    withEventsField_btnAdd.Click -= btnAdd_Click;
                withEventsField_btnAdd = value;
                if (withEventsField_btnAdd != null)
                    withEventsField_btnAdd.Click += btnAdd_Click;
            }
        }
        private Button withEventsField_btnAccept;
        private Button btnAccept
        {
            get { return withEventsField_btnAccept; }
            set
            {
                if (withEventsField_btnAccept != null)
                    withEventsField_btnAccept.Click -= btnAccept_Click;
                withEventsField_btnAccept = value;
                if (withEventsField_btnAccept != null)
                    withEventsField_btnAccept.Click += btnAccept_Click;
            }
        }
        private Button withEventsField_btnReject;
        private Button btnReject
        {
            get { return withEventsField_btnReject; }
            set
            {
                if (withEventsField_btnReject != null)
                    withEventsField_btnReject.Click -= btnReject_Click;
                withEventsField_btnReject = value;
                if (withEventsField_btnReject != null)
                    withEventsField_btnReject.Click += btnReject_Click;
            }
        }

        private bool bLabelReprint;
        private myTextbox tbGL;
        /// <summary>
        /// The parameterless clear is a full reset, used after a clean check and after accepting.
        /// </summary>
        internal override void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// A full clear ends accept mode and starts over at the parent plate; a partial clear only
        /// empties the entry fields so the next child plate or stock line can be scanned under the
        /// same parent.
        /// </summary>
        internal override void Clear(bool ClearAll)
        {
            base.Clear(ClearAll);
            if (ClearAll)
            {
                PlateList.Items.Clear();
                SetListLabel("Selected");
                tbLPParent.Clear();
                tbLPParent.Focus();
                bInAccept = false;
                btnAccept.Enabled = false;
                cChain.PostButton.Enabled = true;
            }
            else
            {
                if (tbLP != null)
                {
                    tbLP.Clear();
                    tbLP.Focus();
                }
                if (be != null)
                {
                    be.Clear();
                    tbQuantity.Clear();
                    be.Focus();
                }
            }
            // The G/L field exists only when AskGL is Optional or Required; it returns to the
            // configured default on every full clear, and also on partial clears when GLReset is
            // set.
            if ((object)tbGL != null)
            {
                if (ClearAll || bGLReset)
                {
                    tbGL.Text = sGLDefault;
                }
            }
        }

        /// <summary>
        /// While problems await acceptance a post does nothing and reports success, so the shown
        /// list is not re-checked. Otherwise each validation runs in order and the first failure
        /// stops the post; PerformCheck runs last.
        /// </summary>
        public override bool PerformPost()
        {
            if (bInAccept)
            {
                return true;
            }
            Post.Clear();
            if (!gmdlChecks.CheckLP(tbLPParent))
            {
                return false;
            }
            if (tbGL != null)
            {
                if (GLOption == "Required" && tbGL.Empty)
                {
                    Window.mBoxError("General ledger code is required");
                    return false;
                }
                Post.LedgerCode = tbGL.Text;
            }
            if (!gmdlChecks.CheckRef(bf))
            {
                return false;
            }
            if (!gmdlChecks.CheckNote(tbNote))
            {
                return false;
            }
            if (!GLCheckRef())
            {
                return false;
            }
            if (!GLCheckNote())
            {
                return false;
            }
            if (!PerformCheck())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parsed copy of the scanned list, rebuilt on each check.
        /// </summary>
        List<Post.PlateInfo> PlateCheck = new List<Post.PlateInfo>();
        private bool PerformCheck()
        {
            // Whatever plate Post holds at this point becomes the parent for any later removals,
            // and Plate is blanked.
            Post.ParentPlate = Post.Plate;
            Post.Plate = string.Empty;
            string s = string.Empty;
            int j;

            int i;
            PlateCheck.Clear();
            // Each entry starts with a one-letter prefix and ": ", so Substring(3) drops it; "P"
            // entries hold a plate and all others are stock lines built by btnAdd_Click.
            for (i = 1; (i <= PlateList.Items.Count); i++)
            {
                s = PlateList.Items[i - 1].ToString();
                Post.PlateInfo pi = new Post.PlateInfo();
                if (s.StartsWith("P"))
                {
                    pi.Plate = s.Substring(3);
                }
                else
                {
                    // Pieces come in the order code, quantity, lot if the item is lot traced,
                    // serial if serialised. For example "S: A100 / 5 / L7 / X9" on an item with
                    // both gives code A100, quantity 5, lot L7 at index 2 and serial X9 at index
                    // 3; without lots the serial is read from index 2.
                    List<string> si = SplitString(s.Substring(3));
                    pi.StockCode = si[0];
                    j = 2;
                    pi.Quantity = Convert.ToDecimal(si[1]);
                    GlobalInfo.StockLookup.Lookup(si[0]);
                    if (GlobalInfo.StockLookup.Lots != 0)
                    {
                        pi.Lot = si[2];
                        j += 1;
                    }
                    if (GlobalInfo.StockLookup.Serials != 0)
                    {
                        pi.Serial = si[j];
                    }
                }
                PlateCheck.Add(pi);
            }
            PlateList.Items.Clear();
            SetListLabel("Selected");
            ArrayList sl = new ArrayList();
            // Only plate entries are compared; stock lines are parsed but take no part in the
            // matching.
            foreach (Post.PlateInfo p in PlateCheck)
            {
                if (!string.IsNullOrEmpty(p.Plate))
                {
                    bool found = false;
                    for (i = 0; (i < AskQuery.PlateDetails.Count); i++)
                    {
                        AskQueryClass.PlateDetail pd = AskQuery.PlateDetails[i];
                        if (pd.Plate == p.Plate)
                        {
                            found = true;
                            // The marked detail is written back into the list so the mark is
                            // stored there whether PlateDetail is a value or a reference type.
                            pd.Found = true;
                            AskQuery.PlateDetails[i] = pd;
                        }
                    }
                    if (!found)
                    {
                        sl.Add("E: " + p.Plate);
                    }
                }
            }
            // Details never matched by a scanned plate are reported as missing; these "M: " lines
            // are what AcceptSelected removes.
            foreach (AskQueryClass.PlateDetail pd in AskQuery.PlateDetails)
            {
                if (!pd.Found)
                {
                    sl.Add("M: " + pd.Plate);
                }
            }
            PlateList.Items.AddRange(sl.ToArray());
            // Any problem line switches the form into accept mode, with the problem list replacing
            // the scanned list; an empty result means the scan matched and the form fully resets.
            if (PlateList.Items.Count > 0)
            {
                SetListLabel("Problems");
                Window.mBoxError("Problems with plate check found");
                bInAccept = true;
                btnAccept.Enabled = true;
                btnAccept.Focus();
            }
            else
            {
                Clear();
            }
            return true;
        }

        /// <summary>
        /// Runs only for the active form. After posting, the post button is left enabled only when
        /// Accept is disabled, so accept mode must be finished through Accept before the next post.
        /// </summary>
        internal override void cChain_Post()
        {
            if (gmdlMain.CurrentForm == this.Name)
            {
                cChain.DisableButtons();
                PerformPost();
                cChain.EnableButtons();
                cChain.PostButton.Enabled = !btnAccept.Enabled;
            }
        }
        private string sGLDefault;
        private bool bGLReset;
        /// <summary>
        /// Splits on " / " at most three times, so at most four pieces come back and any further
        /// separator stays inside the last piece. Cutting at z + 2 leaves a leading space that Trim
        /// removes; e.g. "A100 / 5" gives "A100", then " 5" trimmed to "5". An empty remainder is
        /// not added.
        /// </summary>
        private List<string> SplitString(string Info)
        {
            List<string> stringarray = new List<string>();
            int z;
            int j;
            z = Info.IndexOf(" / ");
            for (j = 1; (j < 4 & z > -1); j += 1, z = Info.IndexOf(" / "))
            {
                stringarray.Add(Info.Substring(0, z).Trim());
                Info = Info.Substring(z + 2);
            }
            if (!string.IsNullOrEmpty(Info))
            {
                stringarray.Add(Info.Trim());
            }
            return stringarray;
        }

        /// <summary>
        /// True between a check that found problems and the next full clear; it short-circuits
        /// PerformPost and lets AcceptSelected run.
        /// </summary>
        private bool bInAccept = false;


        /// <summary>
        /// Hooked to the Accept button alongside the btnAccept_Click wired by its property. Only
        /// "M: " lines are acted on, and extra "E: " plates are left alone. The parent is restored
        /// before each removal because LPRemove ends by setting Post.ParentPlate to the removed
        /// plate. A failed removal does not stop the loop, and the form is fully cleared afterwards
        /// either way.
        /// </summary>
        private void AcceptSelected(object sender, System.EventArgs e)
        {
            if (!bInAccept)
            {
                return;
            }
            string s = string.Empty;
            string parent = Post.ParentPlate;
            int i;
            for (i = 1; (i <= PlateList.Items.Count); i++)
            {
                s = PlateList.Items[i - 1].ToString();
                if (s.StartsWith("M"))
                {
                    Post.ParentPlate = parent;
                    LPRemove(s.Substring(3));
                }
            }
            Clear();
        }

        /// <summary>
        /// Three postings run in order, and the first that reports an error stops the rest. The
        /// plate's detail is removed from the parent. A negative adjustment built by AskQuery is
        /// queried through EDILPQ and posted as INVTMA. Finally the plate's master record is
        /// updated with status I.
        /// </summary>
        private bool LPRemove(string Plate)
        {
            GlobalInfo.gblMessage.ShowMessage("Removing License Plate : " + Plate);
            string pp = Post.ParentPlate;
            Post.Action = "Remove";
            Post.ParentPlate = pp;
            Post.Plate = Plate;
            Post.PerformLPDetail();
            if (Window.mBoxPostError())
            {
                return false;
            }
            gclsXML x = AskQuery.LPQuery(Plate, "NegativeAdjustment");
            string r = GlobalInfo.SYSPRO.Query("EDILPQ", x.XMLString);
            XmlDocument xd = new XmlDocument();
            // With no resolver, loading the reply cannot fetch external resources.
            xd.XmlResolver = null;
            // If the reply does not load as XML, the document stays empty, no ErrorDescription is
            // found, and the raw reply is still passed on to PerformINVTMA.
            try
            {
                xd.Load(new System.IO.StringReader(r));
            }
            catch
            {
            }
            // Only the first ErrorDescription is shown.
            XmlNodeList xn = xd.GetElementsByTagName("ErrorDescription");
            if (xn.Count > 0)
            {
                Window.mBoxError(xn.Item(0).InnerXml);
                return false;
            }
            Post.PerformINVTMA(r);
            if (Window.mBoxPostError())
            {
                return false;
            }
            Post.ParentPlate = Plate;
            Post.Action = "Update";
            Post.AddExtraXMLIn("Status", "I");
            Post.PerformLPMaster();
            return !Window.mBoxPostError();
        }

        public clsFrmLPCheck() : base(gclsInfo.eProgram.eLPCheck)
        {
            AskQuery = new AskQueryClass();
            LP = new gclsLP();
            Load += frm_Load;
            Start("LPCheck", "LP Check");
        }

        private bool bLPInUse;
        private void frm_Load(object sender, System.EventArgs e)
        {
            if (!StartLoad())
            {
                return;
            }
            bLabelReprint = GlobalInfo.Info.IsYes("LabelReprint", "", EProgram);
            GLOption = GlobalInfo.Info.FindInfoString("AskGL", "", EProgram);
            sGLDefault = GlobalInfo.Info.FindInfoString("GLDefault", "", EProgram);
            bGLReset = GlobalInfo.Info.IsYes("GLReset", "", EProgram);
            // Only the first letter of MixedEntry counts, defaulting to "P". "P" gives a
            // plate-only field handled through HandleValidate; any other letter gives a combined
            // stock/plate field with quantity and an Add button. For example "Mixed" becomes "M"
            // and selects the combined field.
            string sMixed = GlobalInfo.Info.FindInfoString("MixedEntry", string.Empty, EProgram);
            if (string.IsNullOrEmpty(sMixed))
            {
                sMixed = "P";
            }
            else
            {
                sMixed = sMixed.Substring(0, 1);
            }
            // Read under eUnknown rather than this program, so it is a global setting; when it
            // equals "InUse", stock lines must be license plated.
            bLPInUse = GlobalInfo.Info.FindInfoString("LPRequiredFlag", string.Empty, gclsInfo.eProgram.eUnknown) == "InUse";
            tbLPParent = cChain.CreateTB(eFieldType.Plate, "LPParent", "Parent Plate : ");
            if (sMixed == "P")
            {
                tbLP = cChain.CreateTB(eFieldType.Plate);
            }
            else
            {
                be = cChain.CreateStockCode("", "Plate/Stock :");
                tbQuantity = cChain.CreateQty();
                btnAdd = cChain.CreateBTN("Add", "Add");
            }
            if (GLOption == "Optional" || GLOption == "Required")
            {
                tbGL = cChain.CreateTB(eFieldType.Other, "GL", "G/L Code", 150);
            }
            bf = cChain.CreateTB(eFieldType.Reference);
            tbNote = cChain.CreateTB(eFieldType.Notation);
            PlateList = cChain.CreateListBox("LabelType", "Selected");
            Panel p = null;
            p = (Panel)PlateList.Parent;
            // The list is made eight times its created height, and Accept is placed directly under
            // it in the same panel, which is then resized to fit both plus a gap of 4 scaled by
            // the display factor.
            PlateList.Height = PlateList.Height * 8;
            btnAccept = cChain.CreateBTN(R.gcAccept, R.gcAccept);
            btnAccept.Parent = p;
            btnAccept.Top = PlateList.Top + PlateList.Height;
            btnAccept.Left = PlateList.Left;
            btnAccept.Enabled = false;
            // AcceptSelected returns at once unless bInAccept is set.
            btnAccept.Click += AcceptSelected;
            p.Height = PlateList.Top + PlateList.Height + btnAccept.Height + (int)(4 * GlobalInfo.gblDisplayFactor.Height);
            cChain.MoveAfterDirectScan = true;
            cChain.DisplayStockError = false;
            EndLoad();
            ClearStock = true;
            ContextMenu cm = new System.Windows.Forms.ContextMenu();
            System.Windows.Forms.MenuItem mi = new System.Windows.Forms.MenuItem();

            mi = new System.Windows.Forms.MenuItem();
            mi.Text = GlobalInfo.Translation.Translate(R.gcRemove);
            cm.MenuItems.Add(mi);
            mi.Click += RemoveFromList;
            PlateList.ContextMenu = cm;
            PlateList.MouseDown += platelist_MouseDown;
            // Chain events feed the list: HandleValidate handles the parent and plate fields, and
            // LookupStock lists a plate typed into the stock field.
            cChain.StockEvent += LookupStock;
            cChain.ValidatePlate += HandleValidate;
            frm_Activated(sender, e);
        }

        /// <summary>
        /// Searches PanelMain, then PanelLabelType, then lblLabelType by name and sets the caption
        /// of the first match; if any level is missing, the caption stays as it was.
        /// </summary>
        private void SetListLabel(string Text)
        {
            System.Windows.Forms.Control c = null;
            foreach (Control po in Controls)
            {
                if (po.Name == "PanelMain")
                {
                    foreach (Control pt in po.Controls)
                    {
                        if (pt.Name == "PanelLabelType")
                        {
                            foreach (Control pl in pt.Controls)
                            {
                                if (pl.Name == "lblLabelType")
                                {
                                    c = pl;
                                    break;
                                }
                            }
                        }
                        if (c != null)
                        {
                            break;
                        }
                    }
                }
                if (c != null)
                {
                    break;
                }
            }
            if (c != null)
            {
                c.Text = Text;
            }
        }

        public void RemoveFromList(object sender, System.EventArgs e)
        {
        }

        private void platelist_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }

        /// <summary>
        /// Returns true when the item is already listed (after an error) or once it is added, and
        /// false only when the first item arrives with no parent plate entered. Adding clears the
        /// entry fields for the next scan.
        /// </summary>
        private bool CheckList(string Item)
        {
            int i;
            for (i = 1; (i <= PlateList.Items.Count); i++)
            {
                if (Item == PlateList.Items[i - 1].ToString())
                {
                    Window.mBoxError("Already on the list");
                    return true;
                }
            }
            // The parent plate is demanded only for the first entry.
            if (PlateList.Items.Count == 0 && tbLPParent.Text.Trim().Length == 0)
            {
                Window.mBoxError("No master plate!");
                return false;
            }
            PlateList.Items.Add(Item);
            Clear(false);
            return true;
        }

        /// <summary>
        /// Runs only for the current form. Failing the parent lookup cancels the validation; an
        /// invalid child plate just returns without cancelling.
        /// </summary>
        public void HandleValidate(string Name, ref bool Cancel)
        {
            if (base.Name != gmdlMain.CurrentForm)
            {
                return;
            }
            switch (Name ?? "")
            {
                case "tbLPParent":
                    if (!gmdlChecks.CheckLP(tbLPParent))
                    {
                        Cancel = true;
                        return;
                    }
                    // LookupLP both validates and loads the parent through LP, which shares
                    // AskQuery.
                    Cancel = !LookupLP(tbLPParent.Text);
                    return;
                case "tbLP":
                    if (!gmdlChecks.CheckLP(tbLP))
                    {
                        return;
                    }
                    CheckList("P: " + tbLP.Text);
                    Clear(false);
                    return;
            }

        }

        /// <summary>
        /// The stock check runs first, so an entry valid as both a stock code and a plate is
        /// treated as stock. Stock lines pass quantity, lot and serial checks and are listed as "S:
        /// code / quantity", with lot and serial appended only when the item uses them, which is
        /// the format PerformCheck parses back.
        /// </summary>
        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            bool bStock = gmdlChecks.CheckStk(be, false, false);
            if (!bStock && !gmdlChecks.CheckLP(be, false))
            {
                // nothing was found
                Window.mBoxError("Invalid stock code or plate");
                be.Focus();
                return;
            }
            // A plate is listed as a plate, as LookupStock lists it.
            if (!bStock)
            {
                CheckList("P: " + be.Text);
                return;
            }
            if (!gmdlChecks.CheckQty(tbQuantity))
            {
                return;
            }
            if (!gmdlChecks.CheckLot(tbLot))
            {
                return;
            }
            if (!gmdlChecks.CheckSerial(tbSerial))
            {
                return;
            }
            // When plates are in use globally, stock not flagged for plating is rejected.
            if (bLPInUse && GlobalInfo.StockLookup.LPRequired == 0)
            {
                Window.mBoxError("Stock code is not license plated!");
                return;
            }
            string s;
            s = "S: " + be.Text + " / " + tbQuantity.Quantity;
            if (System.Convert.ToBoolean(GlobalInfo.StockLookup.Lots))
            {
                s = s + " / " + tbLot.Text;
            }
            if (System.Convert.ToBoolean(GlobalInfo.StockLookup.Serials))
            {
                s = s + " / " + tbSerial.Text;
            }
            CheckList(s);
        }

        private void btnAccept_Click(object sender, System.EventArgs e)
        {

        }

        private void btnReject_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Active and stock-take status are verified, while stock, top-plate and warehouse checks
        /// are off. The progress message is hidden before any error box. Returns false after
        /// showing LP's error.
        /// </summary>
        private bool LookupLP(string Plate)
        {
            GlobalInfo.gblMessage.ShowMessage(LP.ShowMesssage(Plate));
            if (LP.AskQuery == null)
            {
                LP.AskQuery = AskQuery;
            }
            LP.CheckActive = true;
            LP.CheckStock = false;
            LP.CheckStockTake = true;
            LP.CheckTopPlate = false;
            LP.CheckWarehouse = false;
            bool LPValid = LP.LookupLP(Plate, "Plate");
            GlobalInfo.gblMessage.HideMessage();
            if (!LPValid)
            {
                Window.mBoxError(LP.ErrorMessage, LP.ErrorHeader(Plate));
                return false;
            }
            return true;
        }

        /// <summary>
        /// An invalid stock code is tried as a plate and listed if it is one; a valid stock code is
        /// left to the Add button.
        /// </summary>
        private void LookupStock(bool Valid)
        {
            if (Valid)
            {
                return;
            }
            if (!gmdlChecks.CheckLP(be))
            {
                return;
            }
            CheckList("P: " + be.Text);
            Clear(false);
        }
    }
}
