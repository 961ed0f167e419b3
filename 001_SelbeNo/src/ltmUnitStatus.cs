/*
 * Looks up the status of one unit by a 9-digit IC number or by a serial number through
 * ltmCls.ReviewUnit. On success it turns the matching XML file from the system folder into HTML
 * and shows it in the embedded browser. On failure it hides the browser and shows the error. A
 * lookup can start from Enter in either text box, the Show button, a barcode scan, or the manual
 * scan-entry menu. All of these go through Post, which ignores a new request while one is still
 * running.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace SelbeNo
{
    public partial class ltmUnitStatus : FormBase
    {
        public ltmUnitStatus() : base(GlobalInfo.gblProgram)
        {
            Load += ltmUnitStatus_Load;
            Deactivate += ltmUnitStatus_Deactivate;

            //This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        #region " Basic Setup "


        private gcntlMsg msg;
        private bool frmLoaded = false;

        private ControlChain withEventsField_cChain;
        /// <summary>
        /// Assigning a chain moves the CREvent subscription from the old chain to the new one, so
        /// Enter keys reach HandleCR only once.
        /// </summary>
        private ControlChain cChain {
            get { return withEventsField_cChain; }
            set {
                if (withEventsField_cChain != null) {
                    withEventsField_cChain.CREvent -= HandleCR;
                }
                withEventsField_cChain = value;
                if (withEventsField_cChain != null) {
                    withEventsField_cChain.CREvent += HandleCR;
                }
            }
        }
        private ltmCls ltm;

        /// <summary>
        /// After Post, only one of these holds a search value and the other is empty. LoadXML picks
        /// the output file by whether sIC is set.
        /// </summary>
        private string sIC;
        private string sSerialNum;

        private void Clear()
        {
            tbReviewIC.Text = string.Empty;
            tbSerialNum.Text = string.Empty;
            tbReviewIC.Focus();
        }

        private void LoadXML()
        {
            Uri uri = null;
            if (sIC.Length > 0)
            {
                // An IC search shows the LTMUnit file and a serial search shows the LTMSerial
                // file.
                uri = new Uri("file://" + gmdlUtility.TransformXmlToHtml(gmdlMain.SystemDir + "LTMUnit.xml", "LTMUnit"));
            }
            else
            {
                uri = new Uri("file://" + gmdlUtility.TransformXmlToHtml(gmdlMain.SystemDir + "LTMSerial.xml", "LTMSerial"));
            }

            WebBrowser1.Url = uri;
            WebBrowser1.Show();
        }

        private void DisplayError()
        {
            // The server's return message is preferred, and the object's error string is used only
            // when that message is empty.
            if (ltm.ReturnMessage.Length == 0) {
                Window.mBoxError(ltm.ErrorString);
            } else {
                Window.mBoxError(ltm.ReturnMessage);
            }


            tbReviewIC.Focus();
        }

        #endregion

        #region " Validation "


        /// <summary>
        /// The IC number must be exactly 9 characters and must parse as an integer. The value,
        /// padded back to 9 digits with leading zeros, must then match the input, so only plain
        /// digits pass the first two checks. For example, "000012345" gives 12345, which pads back
        /// to "000012345" and is accepted. "+12345678" parses to 12345678, which pads to
        /// "012345678" and is rejected. Nine digits always fit in Int32.
        /// </summary>
        private bool SetInfo()
        {
            sIC = tbReviewIC.Text.Trim();
            if (sIC.Length != 9) {
                Window.mBoxError("Invalid Length for IC#");
                tbReviewIC.Focus();
                return false;
            }
            long TestValue = 0;
            try {
                TestValue = Convert.ToInt32(sIC);
            } catch (Exception) {
                Window.mBoxError("Invalid IC #");
                tbReviewIC.Focus();
                return false;
            }
            if (TestValue.ToString().PadLeft(9, '0') != sIC) {
                Window.mBoxError("Invalid IC#");
                tbReviewIC.Focus();
                return false;
            }

            return true;
        }


        #endregion

        #region " Handle events"

        /// <summary>
        /// Guards against a second lookup starting while ReviewUnit runs, for example from a scan
        /// arriving during an Enter. The finally block clears it on every exit, including the early
        /// return when validation fails.
        /// </summary>
        private bool Posting;
        private void Post(bool Serial)
        {
            if (Posting) return;

            try {
                Posting = true;
                if (Serial) {
                    sIC = string.Empty;
                    sSerialNum = tbSerialNum.Text.Trim();
                } else {
                    if (!SetInfo()) return;
                    sSerialNum = string.Empty;
                }

                GlobalInfo.gblMessage.Message = "Retrieving...";
                GlobalInfo.gblMessage.ShowMessage();

                bool Success = ltm.ReviewUnit(sIC, sSerialNum);
                if (Success) {
                    LoadXML();
                    Clear();
                } else {
                    WebBrowser1.Hide();
                    DisplayError();
                }
            } finally {
                GlobalInfo.gblMessage.HideMessage();
                Posting = false;
            }
        }

        #endregion

        #region " Handle events"

        private void btnPost_Click(System.Object sender, System.EventArgs e)
        {
            // Any text in the IC box makes this an IC search, even if a serial number is also
            // entered. Only an empty IC box gives a serial search.
            Post((tbReviewIC.Text.Length == 0));
        }

        #endregion


        #region " Form events "

        private void frmActivated(object sender, System.EventArgs e)
        {
            // The shared message control and signal icon are bound to this form on every
            // activation. The fields are cleared only when switching in from another form.
            GlobalInfo.gblMessage.Msg = msg;
            NetworkStatus.Image = imgSignal;
            if (gmdlMain.CurrentForm == Name) return; //Only when entering new
            gmdlMain.CurrentForm = Name;
            Clear();
            WebBrowser1.Hide();
        }

        private void ltmUnitStatus_Deactivate(object sender, System.EventArgs e)
        {
            // Removes this form's signal picture from the shared network status while another form
            // is active.
            NetworkStatus.Image = null;
        }

        private void ltmUnitStatus_Load(object sender, System.EventArgs e)
        {
            //Exit if the form is already loaded
            if (frmLoaded)
                return;
            frmLoaded = true;


            //Start new activities
            Window.GlobalFormSetup(this);

            // msg and ltm must exist before frmActivated and Post use them.
            msg = new gcntlMsg();
            msg.Visible = false;
            Controls.Add(msg);
            msg.Setup();

            ltm = new ltmCls();

            cChain = new ControlChain(this);
            cChain.AddTB(tbReviewIC, eFieldType.Other);
            cChain.AddTB(tbSerialNum, eFieldType.Other);
            cChain.Current.IgnoreCaseOption = true;
            cChain.AddBTN(btnPost);
            cChain.AddBTN(btnReset);
            cChain.AddBTN(btnExit);

            Activated += frmActivated;
            // Called directly so the first-entry setup runs now, without waiting for a later
            // Activated event.
            frmActivated(sender, e);

        }

        #endregion

        #region " CR "



        private void HandleCR(object sender, ref bool MoveFocus)
        {
            var Control = (Control)sender;
            switch (Control.Name) {
                case "tbReviewIC":
                    Post(false);
                    // Focus stays in the box after an Enter lookup. Enter on other controls keeps
                    // the chain's default behaviour.
                    MoveFocus = false;
                    break;
                case "tbSerialNum":
                    Post(true);
                    MoveFocus = false;
                    break;
            }
        }


        #endregion


        #region " Barcode "

        private void HandleFocus(object sender, System.EventArgs e)
        {
            cChain.Find(sender);
        }

        internal override void ProcessInput(string sInput)
        {
            // A scan fills the focused text box. In the IC or serial box it starts a lookup at
            // once, and in any other box focus moves on. A scan with no text box focused is
            // rejected.
            if (cChain.IsTextBox) {
                cChain.Text = sInput;
                switch (cChain.Name) {
                    case "tbReviewIC":
                        Post(false);
                        break;
                    case "tbSerialNum":
                        Post(true);
                        break;
                    default:
                        cChain.After().Focus();
                        break;
                }
            } else {
                Window.mBoxError("Invalid Scan");
            }
        }

        /// <summary>
        /// Lets the user type a scan by hand, and an empty entry is ignored.
        /// </summary>
        private void cMenuScanEntry_Click(object sender, System.EventArgs e)
        {
            string sEntry = null;

            sEntry = My.MyProject.Forms.InputForm.GetInput("Enter Scan");
            if (sEntry.Length > 0)
            {
                ProcessInput(sEntry.Trim());
            }
        }

        #endregion

        #region Reset Button
        private void btnReset_Click(object sender, System.EventArgs e)
        {
            Clear();
            WebBrowser1.Hide();
        }
        #endregion
    }
}
