/*
 * Runs a form that assigns an IC number to a load and line. A load and line number, typed or
 * scanned, are first sent to ltm.AssignIC with "no" and placeholder values, and the serial it
 * returns is shown. The operator then enters a nine-digit IC, picks a coil type and posts, which
 * sends the same call with "yes" and the real values. Each action first runs SetInfo, which checks
 * the input and copies it into the fields that both calls read. Enter presses come through cChain
 * and scans come through ProcessInput; both use CheckLoad, which can split one "load, separator,
 * line" value into the two boxes.
 */
namespace SelbeNo {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    
    public class ltmAssignIC : System.Windows.Forms.FormBase {
        
        private gcntlMsg msg;
        
        /// <summary>
        /// Set on the first Load event so that frmLoad builds the message control, the ltm object
        /// and the control chain only once.
        /// </summary>
        private bool frmLoaded = false;
        
        private ControlChain withEventsField_cChain;
        
        private ltmCls ltm;
        
        /// <summary>
        /// sLoad, iLine, bTest, sIC and sCoilType are written only by SetInfo and then read by
        /// GetSerial or btnPost_Click, so SetInfo must succeed before either calls AssignIC.
        /// </summary>
        private string sLoad;
        
        private int iLine;
        
        private bool bTest;
        
        private string sIC;
        
        private string sCoilType;
        
        private System.ComponentModel.IContainer components;
        
        private System.Windows.Forms.MainMenu mainMenu1;
        
        internal System.Windows.Forms.CheckBox cbTesting;
        
        internal System.Windows.Forms.Label Label1;
        
        internal System.Windows.Forms.Label Label2;
        
        internal System.Windows.Forms.Label Label3;
        
        internal System.Windows.Forms.Label Label4;
        
        internal System.Windows.Forms.PictureBox imgSignal;
        
        private System.Windows.Forms.Button withEventsField_btnExit;
        
        private System.Windows.Forms.Button withEventsField_btnReset;
        
        private System.Windows.Forms.Button withEventsField_btnPost;
        
        internal System.Windows.Forms.TextBox tbLoad;
        
        internal System.Windows.Forms.TextBox tbLine;
        
        internal System.Windows.Forms.TextBox tbSerial;
        
        internal System.Windows.Forms.TextBox tbIC;
        
        internal System.Windows.Forms.ContextMenu cMenuForm;
        
        private System.Windows.Forms.MenuItem withEventsField_cMenuScanEntry;
        
        internal System.Windows.Forms.Label Label5;
        
        internal System.Windows.Forms.TextBox tbMsg;
        
        internal System.Windows.Forms.Label Label6;
        
        internal System.Windows.Forms.Panel Panel1;
        
        internal System.Windows.Forms.RadioButton rbCTUnk;
        
        internal System.Windows.Forms.RadioButton rbCTMix;
        
        internal System.Windows.Forms.RadioButton rbCTCop;
        
        internal System.Windows.Forms.RadioButton rbCTAlu;
        
        /// <summary>
        /// The setter takes btnExit_Click off the old button and puts it on the new one, so the
        /// assignment in InitializeComponent is what wires the handler; the three properties below
        /// work the same way.
        /// </summary>
        internal virtual System.Windows.Forms.Button btnExit {
            get {
                return this.withEventsField_btnExit;
            }
            set {
                if ((this.withEventsField_btnExit != null)) {
                    this.withEventsField_btnExit.Click -= new System.EventHandler(this.btnExit_Click);
                }
                this.withEventsField_btnExit = value;
                if ((this.withEventsField_btnExit != null)) {
                    this.withEventsField_btnExit.Click += new System.EventHandler(this.btnExit_Click);
                }
            }
        }
        
        internal virtual System.Windows.Forms.Button btnReset {
            get {
                return this.withEventsField_btnReset;
            }
            set {
                if ((this.withEventsField_btnReset != null)) {
                    this.withEventsField_btnReset.Click -= new System.EventHandler(this.btnReset_Click);
                }
                this.withEventsField_btnReset = value;
                if ((this.withEventsField_btnReset != null)) {
                    this.withEventsField_btnReset.Click += new System.EventHandler(this.btnReset_Click);
                }
            }
        }
        
        internal virtual System.Windows.Forms.Button btnPost {
            get {
                return this.withEventsField_btnPost;
            }
            set {
                if ((this.withEventsField_btnPost != null)) {
                    this.withEventsField_btnPost.Click -= new System.EventHandler(this.btnPost_Click);
                }
                this.withEventsField_btnPost = value;
                if ((this.withEventsField_btnPost != null)) {
                    this.withEventsField_btnPost.Click += new System.EventHandler(this.btnPost_Click);
                }
            }
        }
        
        internal virtual System.Windows.Forms.MenuItem cMenuScanEntry {
            get {
                return this.withEventsField_cMenuScanEntry;
            }
            set {
                if ((this.withEventsField_cMenuScanEntry != null)) {
                    this.withEventsField_cMenuScanEntry.Click -= new System.EventHandler(this.cMenuScanEntry_Click);
                }
                this.withEventsField_cMenuScanEntry = value;
                if ((this.withEventsField_cMenuScanEntry != null)) {
                    this.withEventsField_cMenuScanEntry.Click += new System.EventHandler(this.cMenuScanEntry_Click);
                }
            }
        }
        
        /// <summary>
        /// Assigning the chain in frmLoad is what connects its CREvent to HandleCR; replacing it
        /// unhooks the previous instance.
        /// </summary>
        private ControlChain cChain {
            get {
                return this.withEventsField_cChain;
            }
            set {
                if ((this.withEventsField_cChain != null)) {
                    this.withEventsField_cChain.CREvent -= new SelbeNo.ControlChain.CREventEventHandler(this.HandleCR);
                }
                this.withEventsField_cChain = value;
                if ((this.withEventsField_cChain != null)) {
                    this.withEventsField_cChain.CREvent += new SelbeNo.ControlChain.CREventEventHandler(this.HandleCR);
                }
            }
        }
        
        /// <summary>
        /// Resets every input and the last message, and selects "Unk" as the coil type, so the next
        /// entry starts again at the load box.
        /// </summary>
        private void Clear() {
            this.cbTesting.Checked = false;
            this.tbLoad.Text = System.String.Empty;
            this.tbLine.Text = System.String.Empty;
            this.tbSerial.Text = System.String.Empty;
            this.tbIC.Text = System.String.Empty;
            this.tbMsg.Text = System.String.Empty;
            this.rbCTUnk.Checked = true;
            this.tbLoad.Focus();
        }
        
        private void DisplayError() {
            // Shows ReturnMessage, and falls back to ErrorString only when ReturnMessage is empty.
            if ((this.ltm.ReturnMessage.Length == 0)) {
                  Window.mBoxError(ltm.ErrorString);
                }
            else {
                  Window.mBoxError(ltm.ReturnMessage);
            }
        }
        
        /// <summary>
        /// With CheckIC false, only the load and line are checked, so GetSerial can run before any
        /// IC has been typed.
        /// </summary>
        private bool SetInfo(bool CheckIC) {
            this.sLoad = this.tbLoad.Text.Trim();
            if ((this.sLoad.Length == 0)) {
                  Window.mBoxError("Invalid Load #");
                  this.tbLoad.Focus();
                  return false;
            }
            if ((this.tbLine.Text.Trim().Length == 0)) {
                  Window.mBoxError("Invalid Blank Line #");
                  this.tbLine.Focus();
                  return false;
            }
            try {
                  // The line text is truncated, not rounded: "12.7" gives 12. Text that does not
                  // convert is caught and reported.
                  this.iLine = ((int)(decimal.Truncate(System.Convert.ToDecimal(this.tbLine.Text))));
            }
            catch (System.Exception) {
                  Window.mBoxError(("Invalid Line #:" + this.tbLine.Text));
                  this.tbLine.Focus();
                  return false;
            }
            this.bTest = this.cbTesting.Checked;
            this.sIC = this.tbIC.Text.Trim();
            // Starts at "U". Each checked box overwrites it, and the radio buttons share Panel1,
            // so at most one of these branches applies.
            this.sCoilType = "U";
            if (this.rbCTAlu.Checked) {
                  this.sCoilType = "A";
            }
            if (this.rbCTCop.Checked) {
                  this.sCoilType = "C";
            }
            if (this.rbCTMix.Checked) {
                  this.sCoilType = "M";
            }
            if ((CheckIC == false)) {
                  return true;
            }
            // The length check and the round trip below together require exactly nine digits:
            // "000001234" parses to 1234, pads back to "000001234" and passes, while "+12345678"
            // parses to 12345678, pads to "012345678" and fails.
            if ((this.sIC.Length != 9)) {
                  Window.mBoxError("Invalid Length for IC#");
                  this.tbIC.Focus();
                  return false;
            }
            long iic = 0;
            try {
                  iic = System.Convert.ToInt32(this.sIC);
            }
            catch (System.Exception) {
                  Window.mBoxError("Invalid IC#");
                  this.tbIC.Focus();
                  return false;
            }
            if ((Convert.ToString(iic).PadLeft(9, '0') != this.sIC)) {
                  Window.mBoxError("Invalid IC#");
                  this.tbIC.Focus();
                  return false;
            }
            return true;
        }
        
        private void GetSerial() {
            if ((this.SetInfo(false) == false)) {
                  return;
            }
            this.tbMsg.Text = System.String.Empty;
            GlobalInfo.gblMessage.ShowMessage("Retrieving Serial #");
            // Sends the placeholder IC "dummy", the flag "no" and an empty coil type. On success,
            // ReturnMessage is shown as the serial.
            bool success = this.ltm.AssignIC(this.sLoad, this.iLine, "dummy", GlobalInfo.Info.Employee, gmdlUtility.DeviceUserName, this.bTest, "no", System.String.Empty);
            GlobalInfo.gblMessage.HideMessage();
            if (success) {
                  this.tbSerial.Text = this.ltm.ReturnMessage;
                  this.tbIC.Focus();
                }
            else {
                  this.DisplayError();
                  // On failure, focus goes back to the line box so the line can be entered again.
                  this.tbLine.Focus();
            }
        }
        
        private void btnPost_Click(object sender, System.EventArgs e) {
            if ((this.SetInfo(true) == false)) {
                  return;
            }
            this.tbMsg.Text = System.String.Empty;
            GlobalInfo.gblMessage.ShowMessage("Posting...");
            bool success = this.ltm.AssignIC(this.sLoad, this.iLine, this.sIC, GlobalInfo.Info.Employee, gmdlUtility.DeviceUserName, this.bTest, "yes", this.sCoilType);
            GlobalInfo.gblMessage.HideMessage();
            if (success) {
                  // Clear also empties tbMsg, so the return message is written after it to keep it
                  // on screen whether or not the post succeeded.
                  this.Clear();
                }
            else {
                  this.DisplayError();
            }
            this.tbMsg.Text = this.ltm.ReturnMessage;
        }
        
        private void btnReset_Click(object sender, System.EventArgs e) {
            this.Clear();
        }
        
        private void frmActivated(object sender, System.EventArgs e) {
            // Each time the form is activated, the shared message holder and the network status
            // image are pointed at this form's controls. Focus moves to the load box only when a
            // different form was the current one.
            GlobalInfo.gblMessage.Msg = this.msg;
            NetworkStatus.Image = this.imgSignal;
            if ((gmdlMain.CurrentForm == this.Name)) {
                return;
            }
            gmdlMain.CurrentForm = this.Name;
            this.tbLoad.Focus();
        }
        
        private void frmDeactivate(object sender, System.EventArgs e) {
            // Lets go of this form's picture box while another form is active.
            NetworkStatus.Image = null;
        }
        
        private void frmLoad(object sender, System.EventArgs e) {
            if (this.frmLoaded) {
                return;
            }
            this.frmLoaded = true;
            // The message control is created hidden, added to the form and then set up. The cChain
            // assignment then hooks HandleCR for the controls registered after it.
            Window.GlobalFormSetup(this);
            this.msg = new gcntlMsg();
            this.msg.Visible = false;
            this.Controls.Add(this.msg);
            this.msg.Setup();
            this.ltm = new ltmCls();
            this.cChain = new ControlChain(this);
            this.cChain.AddCB(ref this.cbTesting);
            this.cChain.AddTB(this.tbLoad, eFieldType.Other);
            this.cChain.AddTB(this.tbLine, eFieldType.Other);
            this.cChain.AddTB(this.tbIC, eFieldType.Other);
            this.cChain.AddRB(ref this.rbCTAlu);
            this.cChain.AddRB(ref this.rbCTCop);
            this.cChain.AddRB(ref this.rbCTMix);
            this.cChain.AddRB(ref this.rbCTUnk);
            this.cChain.AddBTN(this.btnPost);
            this.cChain.AddBTN(this.btnReset);
            this.cChain.AddBTN(this.btnExit);
            this.Clear();
            this.rbCTUnk.Checked = true;
            // Activated is hooked only after setup. frmActivated is then called directly, so its
            // state is in place without waiting for the next Activated event.
            this.Activated += new System.EventHandler(this.frmActivated);
            this.frmActivated(sender, e);
        }
        
        /// <summary>
        /// MoveFocus is passed back to the chain. It is set false wherever this handler has already
        /// moved focus itself, or when a serial lookup has taken over.
        /// </summary>
        private void HandleCR(object sender, ref bool MoveFocus) {
            Control frm = ((Control)(sender));
            switch (frm.Name) {
                case "tbLoad":
                    // For "1234-7", CheckLoad splits the text and fetches the serial, so focus
                    // stays where GetSerial left it. Plain digits return false, and the chain
                    // moves on to the line box.
                    MoveFocus = !(this.CheckLoad(this.tbLoad.Text));
                    break;
                case "tbLine":
                    // A line value that contains a separator is split by CheckLoad into load and
                    // line, which then fetches the serial itself. Otherwise GetSerial runs with
                    // the current boxes.
                    if ((this.CheckLoad(this.tbLine.Text) == false)) {
                        this.GetSerial();
                    }
                    MoveFocus = false;
                    break;
                case "tbIC":
                    MoveFocus = false;
                    this.btnPost.Focus();
                    break;
            }
        }
        
        /// <summary>
        /// Returns true only when it found a non-digit and ran GetSerial. Empty input or digits
        /// only return false, and the boxes are left as they were.
        /// </summary>
        private bool CheckLoad(string Load) {
            if ((Load.Length == 0)) {
                return false;
            }
            for (short i = 0; (i <= (Load.Length - 1)); i++) {
                if ((GlobalInfo.TryParseInt32(Load[i].ToString()) == false)) {
                    // The character at i is dropped as the separator. For "1234-7", i is 4, so the
                    // load becomes "1234" and the line "7". A trailing separator leaves the line
                    // empty, and SetInfo then reports a blank line.
                    this.tbLoad.Text = Load.Substring(0, i);
                    this.tbLine.Text = Load.Substring((i + 1));
                    this.GetSerial();
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// The scan is written into whichever text box the chain is on, then routed as HandleCR
        /// routes an Enter press. In the load case the scanned text itself is passed to CheckLoad.
        /// A scan while a non-text control is current is rejected.
        /// </summary>
        internal override void ProcessInput(string sInput) {
            gmdlUtility.WriteDebug(("Scan Input:" + sInput));
            if (this.cChain.IsTextBox) {
                this.cChain.Text = sInput;
                switch (this.cChain.Name) {
                    case "tbLoad":
                        this.CheckLoad(sInput);
                        break;
                    case "tbLine":
                        if ((this.CheckLoad(this.tbLine.Text) == false)) {
                            this.GetSerial();
                        }
                        break;
                    case "tbIC":
                        this.btnPost.Focus();
                        break;
                }
                return;
            }
            Window.mBoxError("Invalid Scan");
        }
        
        private void cMenuScanEntry_Click(object sender, System.EventArgs e) {
            string sInput = null;
            sInput = My.MyProject.Forms.InputForm.GetInput("Enter Scan");
            // Only non-empty input is passed on, trimmed.
            if ((sInput.Length > 0)) {
                this.ProcessInput(sInput.Trim());
            }
        }
        
        /// <summary>
        /// Only clears the fields here; InitializeComponent sets this button's DialogResult to OK.
        /// </summary>
        private void btnExit_Click(object sender, System.EventArgs e) {
            this.Clear();
        }
        
        public ltmAssignIC() : 
                base(GlobalInfo.gblProgram) {
            // Load and Deactivate are hooked before InitializeComponent runs. The button and menu
            // handlers are hooked inside it through the property setters.
            this.Load += new System.EventHandler(this.frmLoad);
            this.Deactivate += new System.EventHandler(this.frmDeactivate);
            this.InitializeComponent();
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void Dispose(bool disposing) {
            // Disposes the designer container only when called from Dispose, not from a finalizer.
            if ((disposing && (this.components != null))) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Creates the controls with Scaling.Scaled positions and sizes and translated captions.
        /// tbSerial and tbMsg are read-only, and the coil type radio buttons sit together in
        /// Panel1.
        /// </summary>
        [System.Diagnostics.DebuggerStepThroughAttribute()]
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.cbTesting = new System.Windows.Forms.CheckBox();
            this.Label1 = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.Label3 = new System.Windows.Forms.Label();
            this.Label4 = new System.Windows.Forms.Label();
            this.imgSignal = new System.Windows.Forms.PictureBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnPost = new System.Windows.Forms.Button();
            this.tbLoad = new System.Windows.Forms.TextBox();
            this.tbLine = new System.Windows.Forms.TextBox();
            this.tbSerial = new System.Windows.Forms.TextBox();
            this.tbIC = new System.Windows.Forms.TextBox();
            this.cMenuForm = new System.Windows.Forms.ContextMenu();
            this.cMenuScanEntry = new System.Windows.Forms.MenuItem();
            this.Label5 = new System.Windows.Forms.Label();
            this.tbMsg = new System.Windows.Forms.TextBox();
            this.Label6 = new System.Windows.Forms.Label();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.rbCTUnk = new System.Windows.Forms.RadioButton();
            this.rbCTMix = new System.Windows.Forms.RadioButton();
            this.rbCTCop = new System.Windows.Forms.RadioButton();
            this.rbCTAlu = new System.Windows.Forms.RadioButton();
            this.Panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbTesting
            // 
            this.cbTesting.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(70, 4));
            this.cbTesting.Name = "cbTesting";
            this.cbTesting.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(156, 24));
            this.cbTesting.TabIndex = 15;
            this.cbTesting.Text = GlobalInfo.Translation.Translate("Hold for oil testing");
            // 
            // Label1
            // 
            this.Label1.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(7, 31));
            this.Label1.Name = "Label1";
            this.Label1.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(60, 17));
            this.Label1.TabIndex = 43;
            this.Label1.Text = GlobalInfo.Translation.Translate(R.@gcLoad) + " #";
            // 
            // Label2
            // 
            this.Label2.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(7, 54));
            this.Label2.Name = "Label2";
            this.Label2.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(60, 17));
            this.Label2.TabIndex = 42;
            this.Label2.Text = GlobalInfo.Translation.Translate("Line") + " #";
            // 
            // Label3
            // 
            this.Label3.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(7, 77));
            this.Label3.Name = "Label3";
            this.Label3.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(60, 17));
            this.Label3.TabIndex = 41;
            this.Label3.Text = GlobalInfo.Translation.Translate(R.@gcSerial) + " #";
            // 
            // Label4
            // 
            this.Label4.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(7, 100));
            this.Label4.Name = "Label4";
            this.Label4.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(60, 17));
            this.Label4.TabIndex = 40;
            this.Label4.Text = GlobalInfo.Translation.Translate(R.@gcIC) + " #";
            // 
            // imgSignal
            // 
            this.imgSignal.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(222, 241));
            this.imgSignal.Name = "imgSignal";
            this.imgSignal.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(16, 16));
            this.imgSignal.TabIndex = 39;
            this.imgSignal.TabStop = false;
            // 
            // btnExit
            // 
            this.btnExit.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnExit.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(145, 232));
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(58, 23));
            this.btnExit.TabIndex = 26;
            this.btnExit.Text = GlobalInfo.Translation.Translate(R.@gcExit);
            // 
            // btnReset
            // 
            this.btnReset.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(75, 232));
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(58, 23));
            this.btnReset.TabIndex = 25;
            this.btnReset.Text = GlobalInfo.Translation.Translate(R.@gcReset);
            // 
            // btnPost
            // 
            this.btnPost.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(4, 232));
            this.btnPost.Name = "btnPost";
            this.btnPost.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(59, 23));
            this.btnPost.TabIndex = 24;
            this.btnPost.Text = GlobalInfo.Translation.Translate(R.@gcPost);
            // 
            // tbLoad
            // 
            this.tbLoad.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(69, 28));
            this.tbLoad.Name = "tbLoad";
            this.tbLoad.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(126, 20));
            this.tbLoad.TabIndex = 28;
            // 
            // tbLine
            // 
            this.tbLine.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(69, 51));
            this.tbLine.Name = "tbLine";
            this.tbLine.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(126, 20));
            this.tbLine.TabIndex = 29;
            // 
            // tbSerial
            // 
            this.tbSerial.BackColor = GlobalInfo.gblInfoColor;
            this.tbSerial.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(69, 74));
            this.tbSerial.Name = "tbSerial";
            this.tbSerial.ReadOnly = true;
            this.tbSerial.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(126, 20));
            this.tbSerial.TabIndex = 30;
            // 
            // tbIC
            // 
            this.tbIC.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(69, 97));
            this.tbIC.Name = "tbIC";
            this.tbIC.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(126, 20));
            this.tbIC.TabIndex = 31;
            // 
            // cMenuForm
            // 
            this.cMenuForm.MenuItems.Add(this.cMenuScanEntry);
            // 
            // cMenuScanEntry
            // 
            this.cMenuScanEntry.Text = GlobalInfo.Translation.Translate(R.@gcScanEntry);
            // 
            // Label5
            // 
            this.Label5.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(4, 147));
            this.Label5.Name = "Label5";
            this.Label5.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(101, 20));
            this.Label5.TabIndex = 38;
            this.Label5.Text = GlobalInfo.Translation.Translate("Last Message");
            // 
            // tbMsg
            // 
            this.tbMsg.BackColor = GlobalInfo.gblInfoColor;
            this.tbMsg.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(3, 165));
            this.tbMsg.Multiline = true;
            this.tbMsg.Name = "tbMsg";
            this.tbMsg.ReadOnly = true;
            this.tbMsg.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(233, 61));
            this.tbMsg.TabIndex = 37;
            // 
            // Label6
            // 
            this.Label6.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(7, 123));
            this.Label6.Name = "Label6";
            this.Label6.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(60, 17));
            this.Label6.TabIndex = 45;
            this.Label6.Text = GlobalInfo.Translation.Translate("Coil Type") + " :";
            // 
            // Panel1
            // 
            this.Panel1.Controls.Add(this.rbCTUnk);
            this.Panel1.Controls.Add(this.rbCTMix);
            this.Panel1.Controls.Add(this.rbCTCop);
            this.Panel1.Controls.Add(this.rbCTAlu);
            this.Panel1.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(65, 120));
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(168, 25));
            this.Panel1.TabIndex = 46;
            // 
            // rbCTUnk
            // 
            this.rbCTUnk.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(125, 3));
            this.rbCTUnk.Name = "rbCTUnk";
            this.rbCTUnk.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(45, 17));
            this.rbCTUnk.TabIndex = 3;
            this.rbCTUnk.TabStop = true;
            this.rbCTUnk.Text = GlobalInfo.Translation.Translate("Unk");
            // 
            // rbCTMix
            // 
            this.rbCTMix.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(84, 3));
            this.rbCTMix.Name = "rbCTMix";
            this.rbCTMix.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(41, 17));
            this.rbCTMix.TabIndex = 2;
            this.rbCTMix.TabStop = true;
            this.rbCTMix.Text = GlobalInfo.Translation.Translate("Mix");
            // 
            // rbCTCop
            // 
            this.rbCTCop.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(42, 3));
            this.rbCTCop.Name = "rbCTCop";
            this.rbCTCop.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(44, 17));
            this.rbCTCop.TabIndex = 1;
            this.rbCTCop.TabStop = true;
            this.rbCTCop.Text = GlobalInfo.Translation.Translate("Cop");
            // 
            // rbCTAlu
            // 
            this.rbCTAlu.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(3, 3));
            this.rbCTAlu.Name = "rbCTAlu";
            this.rbCTAlu.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(40, 17));
            this.rbCTAlu.TabIndex = 0;
            this.rbCTAlu.TabStop = true;
            this.rbCTAlu.Text = GlobalInfo.Translation.Translate("Alu");
            // 
            // ltmAssignIC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ContextMenu = this.cMenuForm;
            this.Controls.Add(this.Panel1);
            this.Controls.Add(this.Label6);
            this.Controls.Add(this.tbMsg);
            this.Controls.Add(this.Label5);
            this.Controls.Add(this.tbIC);
            this.Controls.Add(this.tbSerial);
            this.Controls.Add(this.tbLine);
            this.Controls.Add(this.tbLoad);
            this.Controls.Add(this.imgSignal);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnPost);
            this.Controls.Add(this.Label4);
            this.Controls.Add(this.Label3);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.cbTesting);
            this.Menu = this.mainMenu1;
            this.Name = "ltmAssignIC";
            this.Text = GlobalInfo.Translation.Translate("LTM Assign IC");
            this.Panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        
        private delegate void CallPost();
        
        private delegate string XMLString();
    }
}
