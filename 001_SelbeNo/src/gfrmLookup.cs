/*
 * Lets the user pick a stock code, bin or warehouse from a lookup table and hands the choice back
 * to the caller's text box. Text typed or scanned into tbInfo, plus an optional filter passed to
 * the constructor, becomes a DataTable.Select expression. Up to a configured number of matching
 * rows are written as XML that references an XSL stylesheet, saved to a file and shown in the
 * embedded WebBrowser. Clicking an entry in the rendered list is caught in wbResults_Navigating,
 * which copies the code to the caller's text box, raises LookupPicked and closes the form. The
 * constructor must set LookupType so that Constants exists before anything reads it; frm_Load
 * builds the controls once, and every later activation can start a fresh lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Forms;

namespace SelbeNo
{
    public class gfrmLookup : System.Windows.Forms.FormBase
    {
        private const string URL_PREFIX = "";
        /// <summary>
        /// Stylesheet name written into each generated result XML, under the Query folder.
        /// </summary>
        public const string LookupXLS = "LookupList.xsl";

        #region " Fields "

        /// <summary>
        /// Delegate list behind LookupPicked; it is invoked only after the picked code has been
        /// written to LookupTextBox.
        /// </summary>
        private EventHandler hp;
        /// <summary>
        /// Message control created in frm_Load and made the global message target on each
        /// activation.
        /// </summary>
        private gcntlMsg msg;

        #endregion

        #region " Create and Dispose "

        /// <summary>
        /// Setting LookupType here builds Constants, including the source table, before any lookup
        /// can run. Load and Deactivate are hooked before the controls exist, and the handlers only
        /// run later. An empty filter adds no filter clause to the search, and a null lookupTextBox
        /// makes activation skip the first lookup.
        /// </summary>
        public gfrmLookup(eLookupType lookupType, TextBoxStyled lookupTextBox, string filter) : base(gclsInfo.eProgram.eUnknown)
        {
            Filter = String.Empty;
            Filter = filter;
            LookupTextBox = lookupTextBox;
            LookupType = lookupType;

            // whenever the form is loaded, run frm_Load()
            Load += frm_Load;
            Deactivate += frm_Deactivate;

            // Add any initialization after the InitializeComponent() call.
            InitializeComponent();
        }

        /// <summary>
        /// is raised in wbResults_Navigating()
        /// </summary>
        public event EventHandler LookupPicked
        {
            // Synchronized locks the instance during add and remove, so two concurrent subscribers
            // cannot lose each other in the read-combine-write of hp.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                hp = (EventHandler)System.Delegate.Combine(hp, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                hp = (EventHandler)System.Delegate.Remove(hp, value);
            }
        }
        #endregion

        #region " Properties "

        /// <summary>
        /// Compared for equality against Constants.FilterField; when it is empty, GetWhereClause
        /// ignores it.
        /// </summary>
        private string Filter;
        /// <summary>
        /// The caller's box: its text seeds tbInfo on activation, and it receives the picked code.
        /// </summary>
        private TextBoxStyled LookupTextBox;
        /// <summary>
        /// Built in frm_Load; ProcessInput uses it to find the focused control and write scanned
        /// text into it.
        /// </summary>
        private ControlChain cChain;

        /// <summary>
        /// Backing field; ProcessInput reads it directly to decide which scan prefixes to accept.
        /// </summary>
        private gfrmLookup.eLookupType lclLookupType;

        /// <summary>
        /// The setter rebuilds Constants, so the field names and table always match the current
        /// type.
        /// </summary>
        private gfrmLookup.eLookupType LookupType
        {
            get
            {
                return lclLookupType;
            }
            set
            {
                lclLookupType = value;
                Constants = InitializeLookupConst(value);
            }
        }

        /// <summary>
        /// Only StockCode, LPStockCode, Bin and Warehouse get columns and a table in
        /// InitializeLookupConst; every other value gets placeholder labels and no table.
        /// </summary>
        public enum eLookupType : int
        {
            None,
            StockCode,
            Bin,
            Warehouse,
            SalesOrder,
            PurchaseOrder,
            LotNumber,
            Job,
            Serial,
            LPSummary,
            LPDetail,
            LPList,
            LPListBySO,
            LPStockCode,
            RecommendedBin,
            FIFOBuckets,
            WhereUsed,
            DispatchNote
        }

        #endregion

        #region " Private Methods "

        /// <summary>
        /// Path of the XML shown in wbResults, set by Save or to the demo file; ShowResults does
        /// nothing while it is null or empty.
        /// </summary>
        private string qFile;
        /// <summary>
        /// Makes a NewPost call that arrives while another is running return at once.
        /// </summary>
        private bool inLookup = false;

        /// <summary>
        /// True from Activated to Deactivate; it keeps ResizeForm and frm_Activated from doing
        /// their work twice in one activation.
        /// </summary>
        private bool bActive = false;
        private bool bMaximized;

        #region "Optional fields"
        /// <summary>
        /// Read once in frm_Load from the Query* settings for EProgram.
        /// </summary>
        private bool bInvLot;
        // inventory Q
        private string sInvWhses;
        private bool bWipMA, bWipMT, bWipOA, bWipOT;
        // Job Q
        #endregion

        private int OrgBtnWidth;
        internal System.Windows.Forms.Button btnExit;
        /// <summary>
        /// Stops frm_Load from adding a second message control and button if Load is raised again.
        /// </summary>
        private bool bBtnsCreated = false;


        /// <summary>
        /// Per-type settings: label text, search name used in error titles, base name for saved and
        /// demo files, the columns for code, filter and description, and the source table.
        /// </summary>
        private class LookupConst
        {
            public string sLbl = string.Empty;
            public string sSearch = string.Empty;
            public string BO = string.Empty;
            public string LookupField = string.Empty;
            public string FilterField = string.Empty;
            public string DescriptionField = string.Empty;
            public DataTable DT;
        }

        private LookupConst Constants;

        /// <summary>
        /// For Bin, the filter column is Warehouse, so a filter of "W1" keeps bins of W1 plus bins
        /// with a blank warehouse. StockCode and Warehouse filter on their own code column.
        /// </summary>
        private LookupConst InitializeLookupConst(eLookupType lt)
        {
            LookupConst temp = new LookupConst();
            switch (lt)
            {
                case eLookupType.StockCode:
                case eLookupType.LPStockCode:
                    temp.sLbl = "Stock Code :";
                    temp.sSearch = "StockCode";
                    temp.BO = "StockList";
                    temp.LookupField = "StockCode";
                    temp.FilterField = "StockCode";
                    temp.DescriptionField = "Description";
                    // View() is called each time LookupType is set, so the table is taken fresh
                    // for that type.
                    temp.DT = GlobalInfo.StockLookup.View();
                    break;
                case eLookupType.Bin:
                    temp.sLbl = "Bin :";
                    temp.sSearch = "Bin";
                    temp.BO = "BinList";
                    temp.LookupField = "Bin";
                    temp.FilterField = "Warehouse";
                    temp.DescriptionField = "Location";
                    temp.DT = GlobalInfo.BinLookup.View();
                    break;
                case eLookupType.Warehouse:
                    temp.sLbl = "Warehouse :";
                    temp.sSearch = "Warehouse";
                    temp.BO = "WarehouseList";
                    temp.LookupField = "Warehouse";
                    temp.FilterField = "Warehouse";
                    temp.DescriptionField = "Description";
                    temp.DT = GlobalInfo.WhseLookup.View();
                    break;
                // DT stays null here, and sLbl becomes the label "UNKNOWN :".
                default:
                    temp.sLbl = "UNKNOWN :";
                    temp.sSearch = "UNKNOWN";
                    temp.BO = "UNKNOWN";
                    break;
            }
            return temp;
        }

        /// <summary> clears selection and text box </summary>
        private void Clear()
        {
            ((Control)tbInfo).Focus();
            ((Control)lblInfo).Text = GlobalInfo.Translation.Translate(Constants.sLbl);
        }

        /// <summary>
        /// Layout only happens while the form is active. The entry panel goes to the top and the
        /// button panel to the bottom, and the browser fills the space between them.
        /// </summary>
        private void ResizeForm()
        {
            if (!bActive)
                return;

            // Adjust Layout
            Window.Top(PanelEntry);
            Window.Center(PanelEntry);

            // Leaves room for the signal icon plus 20 px: with a form width of 240 and an icon
            // width of 16, the panel is 204 wide.
            PanelBtns.Width = Width - (imgSignal.Width + 20);
            Window.Center(PanelBtns, imgSignal);
            Window.Bottom(PanelBtns);

            int btnWidth;

            // With a single button, the button takes the panel width less 5: a 204-wide panel
            // gives 199.
            if (OrgBtnWidth > PanelBtns.Width)
            {
                btnWidth = PanelBtns.Width / 1 - 5;
                btnExit.Width = btnWidth;
            }

            Buttons(true);
            NetworkStatus.Image = imgSignal;
            NetworkStatus.Resize();

            wbResults.Top = Window.Below(PanelEntry);
            wbResults.Width = base.ClientRectangle.Width - GlobalInfo.WidthBorder;
            // The browser stops 5 px above the buttons: with Top 31 and PanelBtns.Top 243, its
            // height is 207.
            wbResults.Height = PanelBtns.Top - 5 - wbResults.Top;
        }
        /// <summary>
        /// Waiting(true) turns on the busy indicator, and the Navigated and DocumentCompleted
        /// handlers turn it off. An error from setting Url is shown under the title "Invalid File
        /// Path", and the browser is shown either way.
        /// </summary>
        private void ShowResults()
        {
            if (string.IsNullOrEmpty(qFile))
                return;
            Window.Waiting(true);
            Uri uri = new Uri(qFile);
            try
            {
                wbResults.Url = uri;
            }
            catch (Exception e)
            {
                Window.mBoxError(qFile + " - " + e.Message, "Invalid File Path");
            }
            ((Control)wbResults).Show();
        }

        /// <summary>
        /// The error title is sSearch plus "Lookup", for example "BinLookup". The text is selected
        /// afterwards, so the next keystroke or scan replaces it.
        /// </summary>
        private void DisplayError()
        {
            if (GlobalInfo.SYSPRO.ErrorExists)
            {
                Window.mBoxError(GlobalInfo.SYSPRO.ExtractError(Constants.sSearch), Constants.sSearch + "Lookup");
            }
            else
            {
                Window.mBoxError("Unknown Error during Lookup", "Handheld Lookup");
            }
            ((TextBoxBase)tbInfo).SelectAll();
            ((Control)tbInfo).Focus();
        }

        private void Save(string BO, string HTML, string Extension)
        {
            // The file name is the BO name, a dash and a timestamp to the second, such as
            // StockList-yyyyMMddHHmmss. ClearOldLookupFiles deletes files whose names match
            // "*List-*.xml".
            qFile = gmdlSave.SaveToFile(HTML, BO + "-" + DateTime.Now.ToString("yyyyMMddHHmmss"), Extension);
        }

        /// <summary>
        /// Only btnExit's Enabled state changes; it is always left visible and re-laid out.
        /// </summary>
        private void Buttons(bool Enabled)
        {
            btnExit.Enabled = Enabled;
            btnExit.Visible = true;
            Window.HDistribute(new Control[] { btnExit });
        }

        /// <summary>
        /// Runs one full lookup: it deletes old result files, builds the XML list from the table,
        /// saves it (or uses the demo file) and shows it, or shows an error when there is no XML.
        /// Buttons are disabled for the duration.
        /// </summary>
        private void NewPost()
        {
            if (inLookup)
                return;
            inLookup = true;
            ClearOldLookupFiles();
            Buttons(false);
            GlobalInfo.gblMessage.ShowMessage("Retrieving...");

            gclsXML objXML = null;
            objXML = new gclsXML();
            objXML.AddVersion();
            objXML.AddXSL("Query" + System.IO.Path.DirectorySeparatorChar + LookupXLS);

            objXML.AddLevel("List");
            // Trailing spaces and colons are trimmed, so "Stock Code :" becomes the list name
            // "Stock Code".
            objXML.AddTag("Name", Constants.sLbl.TrimEnd(new char[] { ' ', ':' }));

            int count;
            // The prefixed "0" turns an empty setting into 0, which gets the default of 20; a
            // setting of "15" becomes "015", which is 15.
            count = Convert.ToInt32("0" + GlobalInfo.Info.FindInfoString("LookupLimit"));
            if (count == 0)
            {
                count = 20; //default
            }

            int i = 0;
            DataRow row;

            // With an empty where clause, Select returns every row. The loop below stops once
            // count items are written.
            DataRow[] RowsToProcess = Constants.DT.Select(GetWhereClause());
            foreach (var currRow in RowsToProcess)
            {
                row = currRow;

                objXML.AddLevel("Item");
                objXML.AddTag("Code", row[Constants.LookupField].ToString());
                objXML.AddTag("Description", row[Constants.DescriptionField].ToString());
                objXML.EndLevel();
                i++;
                if (i >= count)
                    break;
            }
            objXML.EndLevel();
            objXML.Close();

            string HTML = String.Empty;
            // In demo mode, the built XML is discarded and a data-folder file named after BO, such
            // as BinList.xml, is shown. The placeholder HTML keeps the success branch running
            // without saving.
            if (GlobalInfo.gblDemo == GlobalInfo.Demo.Yes)
            {
                qFile = gmdlMain.DataDir + Constants.BO + ".xml";
                HTML = "<Dummy/>";
            }
            else
            {
                HTML = objXML.XMLString;
            }
            GlobalInfo.gblMessage.HideMessage();

            string Extension = "xml";

            // Empty XML hides the browser and reports the error instead of showing a file.
            if (!string.IsNullOrEmpty(HTML))
            {
                if (GlobalInfo.gblDemo != GlobalInfo.Demo.Yes)
                {
                    Save(Constants.BO, HTML, Extension);
                }
                ShowResults();
                Clear();
            }
            else
            {
                ((Control)wbResults).Hide();
                DisplayError();
            }
            Buttons(true);
            inLookup = false;
        }


        /// <summary>
        /// Bit value 1 means tbInfo has text (and a caller box exists); bit value 2 means a filter
        /// is set. Text "AB" with filter "W1" gives 3.
        /// </summary>
        private byte GetFilterOrTextByte()
        {
            // returns a flag with the bits indicating whether the Filter and
            // the TextBox should be looked at

            byte rv = 0;
            if ((LookupTextBox != null) && !string.IsNullOrEmpty(((Control)tbInfo).Text))
                rv = 1;
            if (!string.IsNullOrEmpty(Filter))
                rv = (byte)(rv + 2);
            return rv;
        }

        /// <summary>
        /// Case 1: "AB" against StockCode gives StockCode LIKE 'AB%'. Case 2 keeps rows whose
        /// filter column equals the filter or is blank or null. Case 3 requires both. Case 0
        /// returns empty, so every row is listed. The filter only has its quotes doubled, because
        /// it is compared with = and not LIKE.
        /// </summary>
        private string GetWhereClause()
        {
            switch (GetFilterOrTextByte())
            {
                case 1:
                    return String.Format("{0} LIKE '{1}%' ", Constants.LookupField, Escape(((Control)tbInfo).Text));
                case 2:
                    return String.Format("{0} = '{1}' OR {0} = '' OR {0} IS NULL", Constants.FilterField, Filter.Replace("'", "''"));
                case 3:
                    return String.Format("({0} LIKE '{1}%') AND ({2} = '{3}' OR {2} = '' OR {2} IS NULL)",
                                    /* 0 */ Constants.LookupField,
                                    /* 1 */ Escape(((Control)tbInfo).Text),
                                    /* 2 */ Constants.FilterField,
                                    /* 3 */ Filter.Replace("'", "''"));
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// In a DataColumn LIKE expression, % and * are wildcards and brackets mark a literal. Each
        /// of these characters is wrapped in brackets, and quotes are doubled to stay inside the
        /// literal: "5%*O'B" becomes "5[%][*]O''B".
        /// </summary>
        private string Escape(string value)
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            foreach (char c in value)
            {
                switch (c)
                {
                    case '%':
                        s.Append("[%]");
                        break;
                    case '\'':
                        s.Append("''");
                        break;
                    case '*':
                        s.Append("[*]");
                        break;
                    case '[':
                        s.Append("[[]");
                        break;
                    case ']':
                        s.Append("[]]");
                        break;
                    default:
                        s.Append(c);
                        break;
                }
            }
            return s.ToString();
        }

        private void PostLookup()
        {
            NewPost();
        }

        /// <summary>
        /// The button's DialogResult is OK, so closing this way reports OK to a modal caller.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            ResetForm();
            base.Close();
        }

        /// <summary>
        /// Any exception from listing or deleting is swallowed, so the lookup goes on even when old
        /// files cannot be removed.
        /// </summary>
        private void ClearOldLookupFiles()
        {
            string[] ss = null;
            try
            {
                ss = Directory.GetFileSystemEntries(SelbeNo.gmdlMain.DataDir, "*List-*.xml");
                try
                {
                    foreach (string s in ss)
                        File.Delete(s);
                }
                catch { /* do nothing */ }
            }
            catch { /* do nothing */ }
        }

        private void ResetForm()
        {
            Clear();
            ((Control)wbResults).Hide();
        }

        /// <summary>
        /// Redirects global messages to this form's control and lays out the form. It copies the
        /// caller's text into tbInfo, then runs a lookup.
        /// </summary>
        private void frm_Activated(object sender, EventArgs e)
        {
            if (bActive) return;
            GlobalInfo.gblMessage.Msg = msg;

            bActive = true;

            ResizeForm();

            if ((object)LookupTextBox != null)
            {
                if (((Control)tbInfo).Text != ((Control)LookupTextBox).Text)
                {
                    ((Control)tbInfo).Text = ((Control)LookupTextBox).Text;
                }
                PostLookup();
            }

            // Focus is posted through BeginInvoke so it runs after the activation handling has
            // finished.
            CallSetFocus fd = SetFocus;
            base.BeginInvoke(fd);
        }

        private delegate void CallSetFocus();
        private void SetFocus()
        {
            ((Control)tbInfo).Focus();
        }

        /// <summary>
        /// Every change to tbInfo, whether typed, scanned or copied from the caller, runs a full
        /// lookup.
        /// </summary>
        private void tbInfo_AfterTextChanged(object sender, EventArgs e)
        {
            PostLookup();
        }

        /// <summary>
        /// Clearing bActive lets the next Activated run its setup and lookup again.
        /// </summary>
        private void frm_Deactivate(object sender, EventArgs e)
        {
            bActive = false;
            NetworkStatus.Image = null;
        }

        /// <summary>
        /// Runs its body once: it creates the message control, reads the optional settings, hooks
        /// tbInfo, scales the fonts by the display multiplier and builds the exit button.
        /// </summary>
        private void frm_Load(object sender, EventArgs e)
        {
            if (bBtnsCreated) return;

            bBtnsCreated = true;

            Window.GlobalFormSetup(this);
            msg = new gcntlMsg();
            ((Control)msg).Visible = false;
            Controls.Add(msg);
            msg.Setup();

            bInvLot = GlobalInfo.Info.IsYes("QueryInvLot", string.Empty, EProgram);
            sInvWhses = GlobalInfo.Info.FindInfoString("QueryInvWhses", "", EProgram);
            bWipMA = GlobalInfo.Info.IsYes("QueryWipMatAlloc", string.Empty, EProgram);
            bWipMT = GlobalInfo.Info.IsYes("QueryWipMatTrans", string.Empty, EProgram);
            bWipOA = GlobalInfo.Info.IsYes("QueryWipOpAlloc", string.Empty, EProgram);
            bWipOT = GlobalInfo.Info.IsYes("QueryWipOpTrans", string.Empty, EProgram);

            ((Control)tbInfo).KeyPress += new KeyPressEventHandler(HandleKeyPress);
            ((Control)tbInfo).TextChanged += new EventHandler(tbInfo_AfterTextChanged);
            cChain = new ControlChain(this);
            cChain.AddTB((Control)tbInfo, eFieldType.Other);

            ((Control)lblInfo).Font = new Font(((Control)lblInfo).Font.Name, Convert.ToSingle(((Control)lblInfo).Font.Size * (float)GlobalInfo.gblDisplayMultiplier), FontStyle.Regular);
            ((Control)tbInfo).Font = new Font(((Control)tbInfo).Font.Name, Convert.ToSingle(((Control)tbInfo).Font.Size * (float)GlobalInfo.gblDisplayMultiplier), FontStyle.Regular);

            // Setup the buttons at the bottom of the screen
            btnExit = cChain.CreateBTN(PanelBtns, "btnExit", R.gcCancel);
            btnExit.DialogResult = DialogResult.OK;

            // get height, and set it for all controlls on the line
            PanelBtns.Height = btnExit.Height;

            // this prevents shrinking the button past it's initial size
            OrgBtnWidth = btnExit.Width;

            btnExit.Click += btnExit_Click;

            gmdlMenus.AddHelp(this);
            gmdlMenus.AddContextMenu(this);

            bMaximized = Window.Restore(this);

            // Activated is subscribed only now, after the controls and the button exist, which
            // frm_Activated relies on.
            Activated += frm_Activated;

            // should not need, but does not hurt
            frm_Activated(sender, e);
        }

        private void HandleKeyPress(object sender, KeyPressEventArgs e)
        {
            // handles any key before text is added to text box
        }

        private void HandleFocus(object sender, EventArgs e)
        {
            // Needed to track the current location of the input focus
            cChain.Find(sender);
        }
        // ProcessInput is called externally via the pipe mechanism
        internal override void ProcessInput(string sInput)
        {
            // truncate if it is a symbology character
            string sLoc = sInput;

            // Scans are accepted only while the control chain's current control is a text box;
            // otherwise the user sees "Invalid Scan".
            if (cChain.IsTextBox)
            {
                // A three-character prefix such as "<B>" marks the scan type. It is stripped only
                // when it fits the lookup type, and the scan is discarded otherwise: "<B>A01"
                // gives "A01" for a Bin lookup and nothing for a StockCode lookup. Unprefixed
                // input passes unchanged.
                if (sLoc.Length >= 3 && sLoc.StartsWith("<") && sLoc.Substring(2, 1) == ">")
                {
                    switch (sLoc.Substring(0, 3))
                    {
                        case "<B>":
                            // Barcode
                            if (lclLookupType == eLookupType.Bin)
                            {
                                sLoc = sLoc.Substring(3);
                            }
                            else
                            {
                                sLoc = string.Empty;
                            }
                            break;
                        case "<S>":
                            // SPS
                            if (lclLookupType == eLookupType.StockCode)
                            {
                                sLoc = sLoc.Substring(3);
                            }
                            else
                            {
                                sLoc = string.Empty;
                            }
                            break;
                        case "<O>":
                            // Sales Order
                            if (lclLookupType == eLookupType.SalesOrder || lclLookupType == eLookupType.LPListBySO || lclLookupType == eLookupType.DispatchNote)
                            {
                                sLoc = sLoc.Substring(3);
                            }
                            else
                            {
                                sLoc = string.Empty;
                            }
                            break;
                        case "<U>":
                            // Purchase Order
                            if (lclLookupType == eLookupType.PurchaseOrder || lclLookupType == eLookupType.DispatchNote)
                            {
                                sLoc = sLoc.Substring(3);
                            }
                            else
                            {
                                sLoc = string.Empty;
                            }
                            break;
                        // Scans with this prefix are always discarded.
                        case "<Q>":
                            sLoc = string.Empty;
                            break;
                        case "<L>":
                            // Lot Number
                            if (lclLookupType == eLookupType.LotNumber)
                                sLoc = sLoc.Substring(3);
                            else
                                sLoc = string.Empty;
                            break;
                        // Accepted only for the LP detail, list and summary lookups.
                        case "<1>":

                            if (lclLookupType == eLookupType.LPDetail || lclLookupType == eLookupType.LPList || lclLookupType == eLookupType.LPSummary)
                            {
                                sLoc = sLoc.Substring(3);
                            }
                            else
                            {
                                sLoc = string.Empty;
                            }
                            break;
                        default:
                            // Invalid
                            sLoc = string.Empty;
                            break;
                    }
                }

                // Discarded or empty scans do nothing. A kept value goes into the current control,
                // and for a StockCode lookup, a match in Codes replaces it with the resolved
                // StockCode.
                if (!string.IsNullOrEmpty(sLoc))
                {
                    cChain.Text = sLoc;

                    if (lclLookupType == eLookupType.StockCode)
                    {
                        if (GlobalInfo.Codes.Lookup(sLoc))
                        {
                            cChain.Text = GlobalInfo.Codes.StockCode;
                        }
                    }

                    // don't advance focus on a text box, we need to preserve it
                    if (cChain.Name != "tbInfo")
                        cChain.After().Focus();
                }
            }
            else
            {
                Window.mBox("Invalid Scan");
            }
        }

        /// <summary>
        /// Drains the scan queue in order; a nonzero Count converts to true. The flag is reset in
        /// finally even if a scan throws.
        /// </summary>
        internal override void ProcessScans()
        {
            ProcessingScans = true;
            try
            {
                while (Convert.ToBoolean(GlobalInfo.gblScans.Count))
                {
                    ProcessInput(GlobalInfo.gblScans.Dequeue().ToString());
                }
            }
            finally
            {
                ProcessingScans = false;
            }
        }
        /// <summary>
        /// Ends the busy indicator that ShowResults started.
        /// </summary>
        private void wbResults_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            Window.Waiting(false);
        }

        /// <summary>
        /// Also ends the busy indicator, in case only this event arrives.
        /// </summary>
        private void wbResults_DocumentComplete(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            Window.Waiting(false);
        }


        /// <summary>
        /// Only a fragment that starts with '#' and has a '-' after its first character counts as a
        /// pick; any other navigation goes ahead. The text after the first '-' is unescaped, so
        /// "#i-AB%2F1" picks "AB/1". The caller's box is updated before LookupPicked is raised, and
        /// the form then closes.
        /// </summary>
        private void wbResults_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            string fragment = gmdlUtility.FindUriFragment(e.Url);
            if (fragment.Length == 0)
                return;
            if (!fragment.StartsWith("#"))
                return;
            string Picked = null;
            int i = fragment.IndexOf("-");
            if (i <= 0)
                return; //should not happen, but if does we want to exit here
            Picked = Uri.UnescapeDataString(fragment.Substring(i + 1));
            ((Control)LookupTextBox).Text = Picked;
            //for some reason, this stuff hangs if not cancelled
            e.Cancel = true;
            if ((object)hp != null)
                hp(this, new System.EventArgs());
            Close();
        }
        #endregion

        #region " Windows Form Designer generated code "

        /// <summary>
        /// Standard dispose of the designer's component container before the base form.
        /// </summary>
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Backing field for wbResults; the property keeps the event handlers attached to whichever
        /// browser it holds.
        /// </summary>
        private WebBrowser withEventsField_wbResults;

        /// <summary>
        /// The setter moves the Navigated, Navigating and DocumentCompleted handlers from the old
        /// browser to the new one, so the assignment in InitializeComponent wires them up.
        /// </summary>
        internal WebBrowser wbResults
        {
            get
            {
                return withEventsField_wbResults;
            }
            set
            {
                if (withEventsField_wbResults != null)
                {
                    withEventsField_wbResults.Navigated -= new WebBrowserNavigatedEventHandler(wbResults_Navigated);
                    withEventsField_wbResults.Navigating -= new WebBrowserNavigatingEventHandler(wbResults_Navigating);
                    withEventsField_wbResults.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(wbResults_DocumentComplete);
                }
                withEventsField_wbResults = value;
                if (withEventsField_wbResults != null)
                {
                    withEventsField_wbResults.Navigated += new WebBrowserNavigatedEventHandler(wbResults_Navigated);
                    withEventsField_wbResults.Navigating += new WebBrowserNavigatingEventHandler(wbResults_Navigating);
                    withEventsField_wbResults.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(wbResults_DocumentComplete);
                }
            }
        }
        internal System.Windows.Forms.PictureBox imgSignal;
        internal System.Windows.Forms.Panel PanelBtns;
        internal System.Windows.Forms.Panel PanelEntry;
        internal TextBoxStyled tbInfo;
        internal System.Windows.Forms.Label lblInfo;
        /// <summary>
        /// Most sizes are scaled by gblDisplayFactor, while some positions are fixed; ResizeForm
        /// recomputes the layout on each activation.
        /// </summary>
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            wbResults = new WebBrowser();
            imgSignal = new System.Windows.Forms.PictureBox();
            PanelBtns = new System.Windows.Forms.Panel();
            PanelEntry = new System.Windows.Forms.Panel();
            tbInfo = new TextBoxStyled();
            lblInfo = new System.Windows.Forms.Label();

            PanelEntry.SuspendLayout();
            SuspendLayout();
            // 
            // wbResults
            // 
            wbResults.Location = new Point(3, 31);
            wbResults.Name = "wbResults";
            wbResults.Size = new Size((int)(235f * GlobalInfo.gblDisplayFactor.Width), (int)(209f * GlobalInfo.gblDisplayFactor.Height));
            wbResults.TabIndex = 0;
            // 
            // imgSignal
            // 
            imgSignal.Location = new Point(219, 245);
            imgSignal.Name = "imgSignal";
            imgSignal.Size = new Size((int)(16f * GlobalInfo.gblDisplayFactor.Width), (int)(18f * GlobalInfo.gblDisplayFactor.Height));
            imgSignal.TabIndex = 1;
            imgSignal.TabStop = false;
            // 
            // PanelBtns
            // 
            PanelBtns.Location = new Point(6, 243);
            PanelBtns.Name = "PanelBtns";
            PanelBtns.Size = new Size(209, 21);
            PanelBtns.TabIndex = 54;
            // 
            // PanelEntry
            // 
            PanelEntry.Controls.Add(tbInfo);
            PanelEntry.Controls.Add(lblInfo);
            PanelEntry.Location = new Point(1, 1);
            PanelEntry.Name = "PanelEntry";
            PanelEntry.Size = new Size((int)(237f * GlobalInfo.gblDisplayFactor.Width), (int)(25f * GlobalInfo.gblDisplayFactor.Height));
            PanelEntry.TabIndex = 55;
            // 
            // tbInfo
            // 
            tbInfo.Location = new Point((int)(84f * GlobalInfo.gblDisplayFactor.Width), (int)(2f * GlobalInfo.gblDisplayFactor.Height));
            tbInfo.Name = "tbInfo";
            tbInfo.Size = new Size((int)(150f * GlobalInfo.gblDisplayFactor.Width), (int)(20f * GlobalInfo.gblDisplayFactor.Height));
            tbInfo.TabIndex = 55;
            // 
            // lblInfo
            // 
            lblInfo.Location = new Point((int)(3f * GlobalInfo.gblDisplayFactor.Width), (int)(4f * GlobalInfo.gblDisplayFactor.Height));
            lblInfo.Name = "lblInfo";
            lblInfo.Size = new Size((int)(75f * GlobalInfo.gblDisplayFactor.Width), (int)(20f * GlobalInfo.gblDisplayFactor.Height));
            lblInfo.TabIndex = 54;
            lblInfo.Text = GlobalInfo.Translation.Translate("Lookup Info");
            lblInfo.TextAlign = ContentAlignment.TopRight;
            // 
            // gfrmLookup
            // 
            AutoScaleDimensions = new SizeF(96f, 96f);
            AutoScroll = false;
            BackColor = SystemColors.Window;
            ClientSize = new Size(240, 268);
            Controls.Add(PanelEntry);
            Controls.Add(PanelBtns);
            Controls.Add(wbResults);
            Controls.Add(imgSignal);
            Name = "gfrmLookup";
            Text = GlobalInfo.Translation.Translate("Lookup");
            PanelEntry.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
    }
}
