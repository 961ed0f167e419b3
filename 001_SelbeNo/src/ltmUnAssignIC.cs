/*
 * Form for unassigning a nine-digit IC number through ltmCls.UnassignIC. When an IC is typed and
 * Enter is pressed, or an IC is scanned, it is validated and UnassignIC is called with "no", and
 * the returned message is shown as the serial number. Post makes the same call with "yes" and
 * clears the form on success. Setup waits for the first Load, which builds the message control,
 * the ltmCls instance and the control chain that routes Enter in the IC box to HandleCR.
 */
using System;
using System.Windows.Forms;
namespace SelbeNo
{
    public class ltmUnAssignIC : System.Windows.Forms.FormBase
    {



        private delegate string XMLString();

        private delegate void CallPost();

        #region Windows Form Designer generated code
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Required designer variable.
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        internal System.Windows.Forms.PictureBox imgSignal;

        /// <summary>
        /// Each setter of this kind unhooks the handler from the old control and hooks it to the
        /// new one, so the assignments in InitializeComponent wire up Click.
        /// </summary>
        internal System.Windows.Forms.Button btnExit
        {
            get { return withEventsField_btnExit; }
            set
            {
                if (withEventsField_btnExit != null)
                {
                    withEventsField_btnExit.Click -= btnExit_Click;
                }
                withEventsField_btnExit = value;
                if (withEventsField_btnExit != null)
                {
                    withEventsField_btnExit.Click += btnExit_Click;
                }
            }
        }
        private System.Windows.Forms.Button withEventsField_btnExit;
        internal System.Windows.Forms.Button btnReset
        {
            get { return withEventsField_btnReset; }
            set
            {
                if (withEventsField_btnReset != null)
                {
                    withEventsField_btnReset.Click -= btnReset_Click;
                }
                withEventsField_btnReset = value;
                if (withEventsField_btnReset != null)
                {
                    withEventsField_btnReset.Click += btnReset_Click;
                }
            }
        }
        private System.Windows.Forms.Button withEventsField_btnReset;
        internal System.Windows.Forms.Button btnPost
        {
            get { return withEventsField_btnPost; }
            set
            {
                if (withEventsField_btnPost != null)
                {
                    withEventsField_btnPost.Click -= btnPost_Click;
                }
                withEventsField_btnPost = value;
                if (withEventsField_btnPost != null)
                {
                    withEventsField_btnPost.Click += btnPost_Click;
                }
            }
        }
        private System.Windows.Forms.Button withEventsField_btnPost;
        internal System.Windows.Forms.TextBox tbSerial;
        internal System.Windows.Forms.TextBox tbUnAssignIC;

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.imgSignal = new System.Windows.Forms.PictureBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnPost = new System.Windows.Forms.Button();
            this.tbSerial = new System.Windows.Forms.TextBox();
            this.tbUnAssignIC = new System.Windows.Forms.TextBox();
            this.cMenuForm = new System.Windows.Forms.ContextMenu();
            this.cMenuScanEntry = new System.Windows.Forms.MenuItem();
            this.Label4 = new System.Windows.Forms.Label();
            this.Label3 = new System.Windows.Forms.Label();
            this.tbMsg = new System.Windows.Forms.TextBox();
            this.Label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // imgSignal
            // 
            this.imgSignal.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(221, 239));
            this.imgSignal.Name = "imgSignal";
            this.imgSignal.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(16, 16));
            this.imgSignal.TabIndex = 45;
            this.imgSignal.TabStop = false;
            // 
            // btnExit
            // 
            this.btnExit.DialogResult = DialogResult.OK;
            this.btnExit.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(144, 230));
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(58, 23));
            this.btnExit.TabIndex = 3;
            this.btnExit.Text = GlobalInfo.Translation.Translate(R.gcExit);
            // 
            // btnReset
            // 
            this.btnReset.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(74, 230));
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(58, 23));
            this.btnReset.TabIndex = 2;
            this.btnReset.Text = GlobalInfo.Translation.Translate(R.gcReset);
            // 
            // btnPost
            // 
            this.btnPost.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(3, 230));
            this.btnPost.Name = "btnPost";
            this.btnPost.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(59, 23));
            this.btnPost.TabIndex = 1;
            this.btnPost.Text = GlobalInfo.Translation.Translate(R.gcPost);
            // 
            // tbSerial
            // 
            this.tbSerial.BackColor = SelbeNo.GlobalInfo.gblInfoColor;
            this.tbSerial.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(91, 59));
            this.tbSerial.Name = "tbSerial";
            this.tbSerial.ReadOnly = true;
            this.tbSerial.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(111, 20));
            this.tbSerial.TabIndex = 38;
            this.tbSerial.TabStop = false;
            // 
            // tbUnAssignIC
            // 
            this.tbUnAssignIC.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(91, 30));
            this.tbUnAssignIC.Name = "tbUnAssignIC";
            this.tbUnAssignIC.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(111, 20));
            this.tbUnAssignIC.TabIndex = 0;
            // 
            // cMenuForm
            // 
            this.cMenuForm.MenuItems.Add(this.cMenuScanEntry);
            // 
            // cMenuScanEntry
            // 
            this.cMenuScanEntry.Text = GlobalInfo.Translation.Translate(R.gcScanEntry);
            // 
            // Label4
            // 
            this.Label4.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(31, 33));
            this.Label4.Name = "Label4";
            this.Label4.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(54, 20));
            this.Label4.TabIndex = 46;
            this.Label4.Text = GlobalInfo.Translation.Translate(R.gcIC) + " #";
            // 
            // Label3
            // 
            this.Label3.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(31, 62));
            this.Label3.Name = "Label3";
            this.Label3.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(67, 20));
            this.Label3.TabIndex = 47;
            this.Label3.Text = GlobalInfo.Translation.Translate(R.gcSerial) + " #";
            // 
            // tbMsg
            // 
            this.tbMsg.BackColor = SelbeNo.GlobalInfo.gblInfoColor;
            this.tbMsg.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(3, 125));
            this.tbMsg.Multiline = true;
            this.tbMsg.Name = "tbMsg";
            this.tbMsg.ReadOnly = true;
            this.tbMsg.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(233, 99));
            this.tbMsg.TabIndex = 43;
            this.tbMsg.TabStop = false;
            // 
            // Label5
            // 
            this.Label5.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(3, 102));
            this.Label5.Name = "Label5";
            this.Label5.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(101, 20));
            this.Label5.TabIndex = 44;
            this.Label5.Text = GlobalInfo.Translation.Translate("Last Message");
            // 
            // ltmUnAssignIC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ContextMenu = this.cMenuForm;
            this.Controls.Add(this.tbMsg);
            this.Controls.Add(this.Label5);
            this.Controls.Add(this.imgSignal);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnPost);
            this.Controls.Add(this.tbSerial);
            this.Controls.Add(this.tbUnAssignIC);
            this.Controls.Add(this.Label4);
            this.Controls.Add(this.Label3);
            this.Menu = this.mainMenu1;
            this.Name = "ltmUnAssignIC";
            this.Text = GlobalInfo.Translation.Translate("LTM Unassign IC");
            this.ResumeLayout(false);
        }


        internal System.Windows.Forms.MenuItem cMenuScanEntry
        {
            get { return withEventsField_cMenuScanEntry; }
            set
            {
                if (withEventsField_cMenuScanEntry != null)
                {
                    withEventsField_cMenuScanEntry.Click -= cMenuScanEntry_Click;
                }
                withEventsField_cMenuScanEntry = value;
                if (withEventsField_cMenuScanEntry != null)
                {
                    withEventsField_cMenuScanEntry.Click += cMenuScanEntry_Click;
                }
            }
        }
        private System.Windows.Forms.MenuItem withEventsField_cMenuScanEntry;
        internal System.Windows.Forms.ContextMenu cMenuForm;
        internal System.Windows.Forms.Label Label4;
        internal System.Windows.Forms.Label Label3;
        internal System.Windows.Forms.TextBox tbMsg;
        internal System.Windows.Forms.Label Label5;

        #endregion
        gcntlMsg msg;
        bool frmLoaded;

        /// <summary>
        /// The same hook-on-assign pattern routes the chain's CREvent to HandleCR once frmLoad
        /// assigns the chain.
        /// </summary>
        ControlChain cChain
        {
            get { return withEventsField_cChain; }
            set
            {
                if (withEventsField_cChain != null)
                {
                    withEventsField_cChain.CREvent -= HandleCR;
                }
                withEventsField_cChain = value;
                if (withEventsField_cChain != null)
                {
                    withEventsField_cChain.CREvent += HandleCR;
                }
            }
        }
        private ControlChain withEventsField_cChain;
        ltmCls ltm;
        /// <summary>
        /// Validated IC number, written by SetInfo and read by GetSerial and btnPost_Click right
        /// after a successful SetInfo.
        /// </summary>
        private string sIC;

        #region Form Routines
        public ltmUnAssignIC()
            : base(GlobalInfo.gblProgram)
        {
            // These handlers are attached before InitializeComponent. Activated is attached only
            // later, in frmLoad, after the objects it uses exist.
            Load += frmLoad;
            Deactivate += frmDeactivate;

            //This call is required by the Windows Form Designer.
            InitializeComponent();
        }
        private void Clear()
        {
            tbUnAssignIC.Text = string.Empty;
            tbSerial.Text = string.Empty;
            tbMsg.Text = string.Empty;
            tbUnAssignIC.Focus();
        }



        /// <summary>
        /// Prefers the server's ReturnMessage. The ErrorString is shown only when ReturnMessage is
        /// empty.
        /// </summary>
        private void DisplayError()
        {
            if (ltm.ReturnMessage.Length == 0)
            {
                Window.mBoxError(ltm.ErrorString);
            }
            else
            {
                Window.mBoxError(ltm.ReturnMessage);
            }
        }
        #endregion

        #region Button Routines
        /// <summary>
        /// Accepts exactly nine characters after trimming, all of which must survive a round trip
        /// through an integer. For example, "001234567" parses to 1234567, pads back to "001234567"
        /// and passes. "+01234567" also parses to 1234567, but it pads to "001234567", does not
        /// match, and is rejected.
        /// </summary>
        private bool SetInfo()
        {

            sIC = tbUnAssignIC.Text.Trim();
            if (sIC.Length != 9)
            {
                Window.mBoxError("Invalid Length for IC#");
                tbUnAssignIC.Focus();
                return false;
            }

            long ntmp = 0;  // To verify it is numeric

            try
            {
                // A nine-digit value is at most 999,999,999, which fits in Int32. Text that is not
                // numeric throws and is reported as an invalid IC.
                ntmp = Convert.ToInt32(sIC);
            }
            catch (Exception)
            {
                Window.mBoxError("Invalid IC #");
                tbUnAssignIC.Focus();
                return false;
            }

            if (ntmp.ToString().PadLeft(9, '0') != sIC)
            {
                Window.mBoxError("Invalid IC#");
                tbUnAssignIC.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Performs the lookup with the "no" flag, so nothing is posted. On success, focus moves to
        /// Post; on failure, the serial box is cleared, the error is shown, and focus returns to
        /// the IC box for re-entry.
        /// </summary>
        private void GetSerial()
        {

            if (!SetInfo())
            {
                return;
            }


            tbMsg.Text = string.Empty;
            GlobalInfo.gblMessage.ShowMessage("Retrieving Serial #");
            bool success = ltm.UnassignIC(sIC, "no", GlobalInfo.Info.Employee, gmdlUtility.DeviceUserName);
            GlobalInfo.gblMessage.HideMessage();
            if (!success)
            {
                tbSerial.Text = string.Empty;
                DisplayError();
                tbMsg.Text = ltm.ReturnMessage;
                tbUnAssignIC.Focus();
                return;
            }
            else
            {
                tbSerial.Text = ltm.ReturnMessage;
                btnPost.Focus();
                return;
            }

        }

        /// <summary>
        /// The text is validated again because the IC box may have been edited after the lookup.
        /// </summary>
        private void btnPost_Click(object eventSender, System.EventArgs eventArgs)
        {
            if (!SetInfo())
            {
                return;
            }

            tbMsg.Text = string.Empty;
            GlobalInfo.gblMessage.ShowMessage("Posting...");
            bool success = ltm.UnassignIC(sIC, "yes", GlobalInfo.Info.Employee, gmdlUtility.DeviceUserName);
            GlobalInfo.gblMessage.HideMessage();
            if (success)
            {
                Clear();
            }
            else
            {
                DisplayError();
            }
            // This runs after Clear, so the server's message stays visible whether the post
            // succeeded or failed.
            tbMsg.Text = ltm.ReturnMessage;

        }
        #endregion
        #region Misc Routines
        private void btnReset_Click(object eventSender, System.EventArgs eventArgs)
        {
            Clear();
        }
        /// <summary>
        /// Hands the shared message display and the network signal image to this form, so status
        /// output lands on whichever form is active.
        /// </summary>
        private void frmActivated(object eventSender, System.EventArgs eventArgs)
        {
            GlobalInfo.gblMessage.Msg = msg;
            NetworkStatus.Image = imgSignal;

            if (gmdlMain.CurrentForm != this.Name)
            {
                gmdlMain.CurrentForm = this.Name;
            }
        }
        private void frmDeactivate(object eventSender, System.EventArgs eventArgs)
        {
            NetworkStatus.Image = null;
        }



        /// <summary>
        /// The frmLoaded guard keeps the message control, ltmCls instance and control chain from
        /// being built a second time if Load fires again.
        /// </summary>
        private void frmLoad(object eventSender, System.EventArgs eventArgs)
        {
            if (frmLoaded)
                return;
            frmLoaded = true;
            Window.GlobalFormSetup(this);
            msg = new gcntlMsg();
            msg.Visible = false;
            this.Controls.Add(msg);
            msg.Setup();
            ltm = new ltmCls();
            cChain = new ControlChain(this);
            cChain.AddTB(tbUnAssignIC, eFieldType.Other);
            cChain.AddBTN(btnPost);
            cChain.AddBTN(btnReset);
            cChain.AddBTN(btnExit);
            Clear();
            Activated += frmActivated;
            // Activated is hooked only after setup, so the current activation is applied here with
            // a direct call.
            frmActivated(eventSender, eventArgs);
        }
        /// <summary>
        /// MoveFocus is set to false so the chain does not move focus on Enter. GetSerial has
        /// already put focus on Post, or back on the IC box after an error.
        /// </summary>
        private void HandleCR(object sender, ref bool MoveFocus)
        {
            System.Windows.Forms.Control txt = (System.Windows.Forms.Control)sender;
            switch (txt.Name)
            {

                case "tbUnAssignIC":
                    GetSerial();
                    MoveFocus = false;
                    break;

            }
        }
        #endregion
        internal override void ProcessInput(string sInput)
        {
            // FormBase OnDeactivate closes Barcode reader so Enter for the 
            // open-ended scan is not returned so adding the CR if needed
            if (cChain.IsTextBox)
            {
                // The name is read before focus moves to the next control, so the switch tests the
                // field that received the scan.
                string txtName = cChain.Name;
                cChain.Text = sInput;
                cChain.After().Focus();
                switch (txtName)
                {

                    case "tbUnAssignIC":
                        GetSerial();
                        break;

                }
            }
            else
            {
                Window.mBoxError("Invalid Scan");
            }
        }
        /// <summary>
        /// Manual entry goes through ProcessInput, just as a scan does. Empty input is ignored.
        /// </summary>
        private void cMenuScanEntry_Click(object eventSender, System.EventArgs eventArgs)
        {
            string scan = string.Empty;
            scan = SelbeNo.My.MyProject.Forms.InputForm.GetInput("Enter Scan");
            if (scan.Length > 0)
            {
                ProcessInput(scan.Trim());
            }
        }
        /// <summary>
        /// Only clears the fields. When the form is shown as a dialog, the button's DialogResult of
        /// OK closes it.
        /// </summary>
        private void btnExit_Click(object eventSender, System.EventArgs eventArgs)
        {
            Clear();
        }


    }


}
