/*
 * Collects a sorted list of distinct entries, typed or scanned, and passes it as a list of strings
 * to GlobalInfo.Individual.RetrieveNew before hiding itself. Every input path goes through
 * ProcessInput: the Add button, Enter with text, the '.' key and the scanner queue. ProcessInput
 * vets each entry with Individual.Check and inserts it at its ordered position. Create is reached
 * from the Load button, from '.' and from Enter on an empty box. Load wires the message control
 * and the scan handler, and Activated attaches scanning whenever the form becomes current again.
 * Because the form is hidden rather than closed, one instance is reused.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Scaling = System.Drawing.Scaling;
using System.Drawing;

namespace SelbeNo
{
    public class gfrmNew : Form
    {

        #region  Designer generated code

        /// <summary>
        /// The five layout panels must exist before InitializeComponent runs, because it calls
        /// AddControl on llAdd, llList, llListCommands, llCommands and llMain; reversing the order
        /// would throw a null reference there.
        /// </summary>
        public gfrmNew()
        {

            //This call is required by the Windows Form Designer.
            LinearLayoutPanel p = new LinearLayoutPanel(Orientation.Vertical);
            p.BackColor = GlobalInfo.gblBackColor;
            llMain = p;
            LinearLayoutPanel p1 = new LinearLayoutPanel(Orientation.Horizontal);
            p1.BackColor = GlobalInfo.gblBackColor;
            llAdd = p1;
            LinearLayoutPanel p2 = new LinearLayoutPanel(Orientation.Horizontal);
            p2.BackColor = GlobalInfo.gblBackColor;
            llList = p2;
            LinearLayoutPanel p3 = new LinearLayoutPanel(Orientation.Vertical); 
            p3.BackColor = GlobalInfo.gblBackColor;
            llListCommands = p3;
            LinearLayoutPanel p4 = new LinearLayoutPanel(Orientation.Horizontal);
            p4.BackColor = GlobalInfo.gblBackColor;
            llCommands = p4;
            // Only Load is hooked here; Activated is hooked inside frmNew_Load, after
            // ScanEventHandler has been set.
            this.Load += frmNew_Load;
            InitializeComponent();
        }

        //Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not from the finalizer
            // path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        
        /// <summary>
        /// Builds the controls and nests them into the layout panels. rH and BH are the scaled
        /// heights 23 and 20 used as fixed row heights. Assigning through the txtNew and button
        /// properties subscribes their handlers. llMain stacks the header, the entry row, the list
        /// row (which fills the remaining height), the command row, and a blank Panel as tall as
        /// the text box. The list row gives 60 percent of its width to the list box and 40 percent
        /// to the Remove/Clear column.
        /// </summary>
        private void InitializeComponent()
        {
            int rH = Scaling.Scaled(new System.Drawing.Size(0, 23)).Height;;
        int BH = Scaling.Scaled(new System.Drawing.Size(0, 20)).Height;; 
        this.components = new System.ComponentModel.Container();
        this.mainMenu1 = new System.Windows.Forms.MainMenu();
        this.lblHeader = new System.Windows.Forms.Label();
        this.txtNew = new SelbeNo.TextBoxStyled();
        this.lbNew = new System.Windows.Forms.ListBox();
        this.btnAdd = new System.Windows.Forms.Button();
        this.btnRemove = new System.Windows.Forms.Button();
        this.btnClear = new System.Windows.Forms.Button();
        this.btnLoad = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.SuspendLayout();
        //
        //lblHeader
        //
        this.lblHeader.Location = new System.Drawing.Point(11, 10);
        this.lblHeader.Name = "lblHeader";
        this.lblHeader.Size = Scaling.Scaled(new System.Drawing.Size(211, 20));
        this.lblHeader.TabIndex = 8;
        this.lblHeader.Text = GlobalInfo.Translation.Translate(SelbeNo.R.gcEnter) + " :";
        //
        //txtNew
        //
        this.txtNew.Location = new System.Drawing.Point(2, 43);
        this.txtNew.Name = "txtNew";
        this.txtNew.Size = Scaling.Scaled(new System.Drawing.Size(129, 20));
        this.txtNew.TabIndex = 1;
        //
        //lbNew
        //
        this.lbNew.Location = new System.Drawing.Point(3, 93);
        this.lbNew.Name = "lbNew";
        this.lbNew.Size = Scaling.Scaled(new System.Drawing.Size(127, 95));
        this.lbNew.TabIndex = 2;
        //
        //btnAdd
        //
        this.btnAdd.Location = new System.Drawing.Point(151, 41);
        this.btnAdd.Name = "btnAdd";
        this.btnAdd.Size = Scaling.Scaled(new System.Drawing.Size(66, 23));
        this.btnAdd.TabIndex = 3;
        this.btnAdd.Text = GlobalInfo.Translation.Translate(SelbeNo.R.gcAdd);
        //
        //btnRemove
        //
        this.btnRemove.Location = new System.Drawing.Point(151, 120);
        this.btnRemove.Name = "btnRemove";
        this.btnRemove.Size = Scaling.Scaled(new System.Drawing.Size(66, 23));
        this.btnRemove.TabIndex = 4;
        this.btnRemove.Text = GlobalInfo.Translation.Translate(SelbeNo.R.gcRemove);
        //
        //btnClear
        //
        this.btnClear.Location = new System.Drawing.Point(151, 157);
        this.btnClear.Name = "btnClear";
        this.btnClear.Size = Scaling.Scaled(new System.Drawing.Size(66, 23));
        this.btnClear.TabIndex = 5;
        this.btnClear.Text = GlobalInfo.Translation.Translate(SelbeNo.R.gcClear);
        //
        //btnLoad
        //
        this.btnLoad.Location = new System.Drawing.Point(48, 215);
        this.btnLoad.Name = "btnLoad";
        this.btnLoad.Size = Scaling.Scaled(new System.Drawing.Size(125, 23));
        this.btnLoad.TabIndex = 6;
        this.btnLoad.Text = GlobalInfo.Translation.Translate(SelbeNo.R.gcLoad);
        //
        //btnCancel
        //
        this.btnCancel.Location = new System.Drawing.Point(48, 243);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size =Scaling.Scaled(new System.Drawing.Size(125, 23));
        this.btnCancel.TabIndex = 7;
        this.btnCancel.Text = GlobalInfo.Translation.Translate(SelbeNo.R.gcCancel);
        //
        //gfrmNew
        //
        this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;;
        this.BackColor = System.Drawing.SystemColors.Window;
        this.ClientSize = new System.Drawing.Size(240, 268);
        this.AutoScroll = true;
        this.ControlBox = false;
        this.llAdd.AddControl(txtNew, LinearLayoutPanel.LayoutModes.Percent, 60, LinearLayoutPanel.LayoutModes.Fixed, BH);
        this.llAdd.AddControl(btnAdd, LinearLayoutPanel.LayoutModes.Percent, 40, LinearLayoutPanel.LayoutModes.Fixed, BH);
        this.llListCommands.LayoutMargin = new Padding(txtNew.Height / 4, txtNew.Height, txtNew.Height / 4, txtNew.Height / 4);
        this.llListCommands.AddControl(btnRemove, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Fixed, rH);
        this.llListCommands.AddControl(btnClear, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Fixed, rH);
        llList.AutoScroll = true;
        llList.AddControl(lbNew, LinearLayoutPanel.LayoutModes.Percent, 60, LinearLayoutPanel.LayoutModes.Percent, 100);
        llList.AddControl(llListCommands, LinearLayoutPanel.LayoutModes.Percent, 40, LinearLayoutPanel.LayoutModes.FillEvenly, 0);
        llCommands.Dock = DockStyle.Bottom;
        llCommands.LayoutMargin = new Padding(txtNew.Height / 4);;
        llCommands.AddControl(btnLoad, LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, rH);
        llCommands.AddControl(btnCancel, LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, rH);
        llMain.Dock = DockStyle.Fill;
        llMain.AddControl(lblHeader, LinearLayoutPanel.LayoutModes.None, lblHeader.Width, LinearLayoutPanel.LayoutModes.Fixed, BH);
        llMain.AddControl(llAdd, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Fixed, BH);
        llMain.AddControl(llList, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.FillEvenly, 0);
        llMain.AddControl(llCommands, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Fixed, rH);
		llMain.AddControl(new Panel(), LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Fixed, txtNew.Height);
        this.Controls.Add(llMain);
        this.Menu = this.mainMenu1;
        this.Name = "gfrmNew";
        this.Text = GlobalInfo.gblSystemName;
        this.ResumeLayout(false);

        }
        private System.Windows.Forms.MainMenu mainMenu1;
        /// <summary>
        /// Vertical root panel, docked to fill the form.
        /// </summary>
        internal System.Windows.Forms.LinearLayoutPanel llMain;
        internal System.Windows.Forms.LinearLayoutPanel llAdd;
        internal System.Windows.Forms.LinearLayoutPanel llList;
        internal System.Windows.Forms.LinearLayoutPanel llListCommands;
        internal System.Windows.Forms.LinearLayoutPanel llCommands;
        internal System.Windows.Forms.Label lblHeader;
        private TextBoxStyled _txtNew;

        /// <summary>
        /// Setting this property moves the KeyPress subscription from the old text box to the new
        /// one, so Enter and '.' handling follow whichever box is assigned.
        /// </summary>
        internal TextBoxStyled txtNew
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _txtNew; }
            [System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                if (_txtNew != null)
                {
                    _txtNew.KeyPress -= txtNew_KeyPress;
                }
                _txtNew = value;
                if (_txtNew != null)
                {
                    _txtNew.KeyPress += txtNew_KeyPress;
                }
            }
        }
        internal System.Windows.Forms.ListBox lbNew;
        private Button _btnAdd;

        /// <summary>
        /// The button properties below use the same pattern: the setter unhooks the Click handler
        /// from the previous button and hooks it to the new one.
        /// </summary>
        internal Button btnAdd
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _btnAdd; }
            [System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                if (_btnAdd != null)
                {
                    _btnAdd.Click -= btnAdd_Click;
                }
                _btnAdd = value;
                if (_btnAdd != null)
                {
                    _btnAdd.Click += btnAdd_Click;
                }
            }
        }
        private Button _btnRemove;

        internal Button btnRemove
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _btnRemove; }
            [System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                if (_btnRemove != null)
                {
                    _btnRemove.Click -= btnRemove_Click;
                }
                _btnRemove = value;
                if (_btnRemove != null)
                {
                    _btnRemove.Click += btnRemove_Click;
                }
            }
        }
        private Button _btnClear;

        internal Button btnClear
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _btnClear; }
            [System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                if (_btnClear != null)
                {
                    _btnClear.Click -= btnClear_Click;
                }
                _btnClear = value;
                if (_btnClear != null)
                {
                    _btnClear.Click += btnClear_Click;
                }
            }
        }
        private Button _btnLoad;

        internal Button btnLoad
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _btnLoad; }
            [System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                if (_btnLoad != null)
                {
                    _btnLoad.Click -= btnLoad_Click;
                }
                _btnLoad = value;
                if (_btnLoad != null)
                {
                    _btnLoad.Click += btnLoad_Click;
                }
            }
        }
        private Button _btnCancel;

        internal Button btnCancel
        {
            [System.Diagnostics.DebuggerNonUserCode()]
            get { return _btnCancel; }
            [System.Diagnostics.DebuggerNonUserCode()]
            set
            {
                if (_btnCancel != null)
                {
                    _btnCancel.Click -= btnCancel_Click;
                }
                _btnCancel = value;
                if (_btnCancel != null)
                {
                    _btnCancel.Click += btnCancel_Click;
                }
            }
        }
       
        #endregion

        #region "Form Controls"
        /// <summary>
        /// Stays null until frmNew_Load creates it, and frmNew_Activated then publishes it through
        /// GlobalInfo.gblMessage.Msg.
        /// </summary>
        gcntlMsg msg = default(gcntlMsg);

        #endregion

        #region "Form Variables"
        #endregion

        #region "Form Routines"

        //routine to process name of item to be added
        void ProcessInput(string sAdd)
        {
            //local variables
            var s1 = sAdd.Trim();

            //verify that we have something to process
            if (s1.Length == 0)
            {
                // Blank or whitespace-only input returns here, and the text box is not cleared.
                return;
            }

            //verify add is allowed
            bool bFirst = false;
            // An empty list marks the first entry, so Check can treat it differently from the
            // rest, as the comment below notes.
            if (lbNew.Items.Count == 0)
            {
                bFirst = true;
            }
            //we do not want to test each item added to verify no duplicates
            //so we ask if this is the first item
            if (!GlobalInfo.Individual.Check(ref s1, bFirst))
            {
                return;
            }

            //check if in list
            int n = 0;
            bool bFound = false;
            // The walk stops on an equal item or on the first item that sorts after s1, so n ends
            // as the insertion point, or as Count when s1 belongs at the end. For example, with
            // [A, C] and s1 = "B", "B" sorts after "A", then before "C", so the loop stops with n
            // = 1 and the list becomes [A, B, C].
            for (n = 0; n <= lbNew.Items.Count - 1; n++)
            {
                bFound = false;
                if (s1 == lbNew.Items[n].ToString())
                {
                    bFound = true;
                    break;
                } //found
                if (s1.CompareTo(lbNew.Items[n].ToString()) < 0)
                {
                    break;
                } //place passed
            }
            //in order if found then message else add it
            if (bFound)
            {
                // A duplicate is reported and not inserted, but the text box is still cleared
                // below.
                MessageBox.Show("Already in list", GlobalInfo.gblNewInfo + " Selection", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }
            else
            {
                lbNew.Items.Insert(n, s1);
            }
            // Clearing and refocusing readies the box for the next keyed or scanned entry.
            txtNew.Text = string.Empty;
            txtNew.Focus();
        } //ProcessInput

        //create the work order
        void Create(bool ZeroMsg, bool ask)
        {

            //disable form buttons
            EnableForm(false);

            //verify we have some items to process
            if (lbNew.Items.Count == 0)
            {
                // ZeroMsg is true only from the Load button. Enter on an empty box and '.' fail
                // silently when the list is empty.
                if (ZeroMsg)
                {
                    MessageBox.Show("Must add at least one " + GlobalInfo.gblNewInfo, GlobalInfo.gblNewInfo + " Selection", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                }
                EnableForm(true);
                txtNew.Focus();
                //exit sub
                return;
            }
            //ask
            if (ask)
            {
                // Answering No aborts the load with the list untouched.
                if (MessageBoxF.Show("Load " + GlobalInfo.gblNewInfo + "?", GlobalInfo.gblNewInfo + " Selection", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                    EnableForm(true);
                    txtNew.Focus();
                    //exit sub
                    return;
                }
            }

            //create a lists 
            var NewCodes = new List<string>();

            //add to list
            int n = 0;
            // Copies the displayed strings in list order, so RetrieveNew receives them in the same
            // order they are shown.
            for (n = 0; n <= lbNew.Items.Count - 1; n++)
            {
                NewCodes.Add(lbNew.Items[n].ToString());
            }

            // The codes are handed over before the form resets, because ExitScreen empties lbNew.
            GlobalInfo.Individual.RetrieveNew(NewCodes);

            //enable the form
            EnableForm(true);
            NewCodes.Clear();
            //exit the form
            ExitScreen();
        }//create

        //routine to enable the form
        void EnableForm(bool enabled)
        {
            //disable form buttons
            btnAdd.Enabled = enabled;
            // All five buttons toggle together; the text box and list box stay enabled.
            btnRemove.Enabled = enabled;
            btnClear.Enabled = enabled;
            btnLoad.Enabled = enabled;
            btnCancel.Enabled = enabled;
        }

        //routine to clear form parameters
        void ExitScreen()
        {
            // The form is hidden, not closed, so the same instance and its list are reused when it
            // is shown again, and Activated runs its steps once more.
            txtNew.Text = string.Empty;
            lbNew.Items.Clear();
            this.Hide();
        }

        #endregion

        #region "Form Events"

        /// <summary>
        /// Parameterless delegate that lets BeginInvoke queue ProcessScans onto the UI thread.
        /// </summary>
        private delegate void CallPost();

        private void btnAdd_Click(object sender, EventArgs e)
        {
            ProcessInput(txtNew.Text);
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected. Entries are unique, so removing by
            // value removes exactly the selected row.
            if (lbNew.SelectedIndex > -1)
            {
                lbNew.Items.Remove(lbNew.SelectedItem);
            }
            txtNew.Focus();
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            lbNew.Items.Clear();
            txtNew.Focus();
        }

        /// <summary>
        /// The header is rebuilt from gblNewInfo on each activation, replacing the gcEnter text set
        /// in InitializeComponent.
        /// </summary>
        private void frmNew_Activated(object sender, EventArgs e)
        {
            //my message
            GlobalInfo.gblMessage.Msg = msg;
            //set title
            lblHeader.Text = GlobalInfo.Translation.Translate("Enter") + " " + GlobalInfo.gblNewInfo + " : ";
            txtNew.Text = string.Empty;
            txtNew.Focus();
            // When this form is already recorded as current, scanning is not re-registered, so the
            // handler and StartRead are set only on a switch from another form.
            if (gmdlMain.CurrentForm == this.Name)
            {
                return;
            }
            Scanning.MyEventHandler = ScanEventHandler;
            Scanning.StartRead();
            gmdlMain.CurrentForm = this.Name;
        }

        private void frmNew_Load(object sender, EventArgs e)
        {
            // The order matters: msg must exist before Activated publishes it, and
            // ScanEventHandler must be set before Activated hands it to Scanning.
            Window.GlobalFormSetup(this);
            msg = new gcntlMsg();
            msg.Visible = false;
            this.Controls.Add(msg);
            msg.Setup();
            ScanEventHandler = HandleScan;
            Activated += frmNew_Activated;
            // Runs the activation steps immediately, instead of waiting for the Activated event to
            // fire.
            frmNew_Activated(sender, e);
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            Create(true, false);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            ExitScreen();
        }

        private void txtNew_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Other keys are left unhandled so they type normally.
            e.Handled = false;
            if (e.KeyChar == '.')
            {
                // '.' is swallowed, any pending text is added, and the list is then loaded without
                // a confirmation or an empty-list message.
                e.Handled = true;
                ProcessInput(txtNew.Text);
                //create
                Create(false, false);
                //exit sub
                return;
            }
            //if enter is hit we add the entry or create
            if ((e.KeyChar == '\r') || (e.KeyChar == '\n'))
            {
                // Enter with text only adds the entry. Enter on an empty box loads the list after
                // asking, and in that case the key is not marked handled.
                if (txtNew.Text.Length > 0)
                {
                    e.Handled = true;
                    ProcessInput(txtNew.Text);
                }
                else
                {
                    //create
                    Create(false, true);
                }
            }
        }

        //used to process scans
        bool ProcessingScans = false;
        /// <summary>
        /// The flag is reset in finally, so an exception from ProcessInput cannot leave later scans
        /// ignored.
        /// </summary>
        void ProcessScans()
        {
            ProcessingScans = true;
            try
            {
                // Drains every queued scan, including any that arrive while the loop runs, so
                // scans that HandleScan skips are still processed here.
                while (GlobalInfo.gblScans.Count > 0)
                {
                    ProcessInput(GlobalInfo.gblScans.Dequeue().ToString());
                }
            }
            finally
            {
                ProcessingScans = false;
            }
        }
        EventHandler ScanEventHandler = default(EventHandler);
        /// <summary>
        /// Scan notifications that arrive while a drain is running are skipped, since the running
        /// loop picks up their queued items.
        /// </summary>
        void HandleScan(object sender, EventArgs e)
        {
            if (!ProcessingScans)
            {
                // A notification raised off the UI thread is marshalled asynchronously with
                // BeginInvoke, because ProcessInput touches controls and may show message boxes.
                if (this.InvokeRequired)
                {
                    CallPost d = ProcessScans;
                    this.BeginInvoke(d);
                }
                else
                {
                    ProcessScans();
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// String keys passed to GlobalInfo.Translation.Translate for control captions, plus fixed
    /// names and single-character symbols. This form uses gcEnter, gcAdd, gcRemove, gcClear, gcLoad
    /// and gcCancel.
    /// </summary>
    internal struct R
    {

        internal static readonly string gcAccept = "Accept";
        internal static readonly string gcActions = "Actions";
        internal static readonly string gcAdd = "Add";
        internal static readonly string gcAppName = "Handhelds";
        internal static readonly string gcArrow = "-> ";
        internal static readonly char gcStockFlag = '⇩';
        internal static readonly char gcScale = '⚖';
        internal static readonly char gcDown = '▼';
        internal static readonly char gcUp = '▲';
        internal static readonly string gcGlobalScripts = "GlobalScripts.txt";
        internal static readonly string gcScripts = "Scripts.txt";
        internal static readonly string gcBins = "Bins";
        internal static readonly string gcCancel = "Cancel";
        internal static readonly string gcClear = "Clear";
        internal static readonly string gcContinue = "Continue";
        internal static readonly string gcDelete = "Delete";
        internal static readonly string gcDetails = "Details";
        internal static readonly string gcEnter = "Enter";
        internal static readonly string gcExit = "Exit";
        internal static readonly string gcExpected = "Expected";
        internal static readonly string gcIC = "IC";
        internal static readonly string gcLoad = "Load";
        internal static readonly string gcPost = "Post";
        internal static readonly string gcQuantity = "Quantity";
        internal static readonly string gcRecall = "Recall";
        internal static readonly string gcRemove = "Remove";
        internal static readonly string gcReset = "Reset";
        internal static readonly string gcReturn = "Return";
        internal static readonly string gcSave = "Save";
        internal static readonly string gcScanCodes = "Scan Codes";
        internal static readonly string gcScanEntry = "Scan Entry";
        internal static readonly string gcSend = "Send";
        internal static readonly string gcSerial = "Serial";
        internal static readonly string gcSerialize = "Serialize";
        internal static readonly string gcShowwebservice = "Show webservice";
        internal static readonly string gcShow = "Show";
        internal static readonly string gcStockCodes = "Stock Codes";
        internal static readonly string gcSupportLogs = "Support Logs";
        internal static readonly string gcSystemInformation = "System Information";
        internal static readonly string gcVerify = "Verify";
        internal static readonly string gcView = "View";
        internal static readonly string gcWarehouses = "Warehouses";
    }
}
