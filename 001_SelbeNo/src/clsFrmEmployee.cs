/*
 * Shows a login form that takes an employee code and, when settings require it, a password, by
 * typing, scanning or direct codes, and closes with DialogResult.OK once the employee is verified.
 * Load reads the EmployeePwdReqd and EmployeeAlwaysVerify settings and builds the controls through
 * a ControlChain. The Enter key, the Login button, the chain's Save event, scans and the V direct
 * code all lead to CheckUser, which calls VerifyUser. VerifyUser accepts the typed code outright
 * in Request mode; otherwise it tries a hash match against the employee already held in
 * GlobalInfo.Info and falls back to a remote query whose reply replaces that employee and saves
 * per-program settings. Activated resets the entries whenever the form becomes current again, and
 * bActive decides whether direct codes are acted on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using Scaling = System.Drawing.Scaling;

namespace SelbeNo
{
    internal class clsFrmEmployee : DirectForm
    {
        /// <summary>
        /// BeginInvoke uses this delegate so that DoPost runs after the current event handler has
        /// returned, not inside it.
        /// </summary>
        private delegate void CallPost();

        /// <summary>
        /// Records which textbox last had focus, so that a scan without codes goes into that box;
        /// NoField matches no case in UpdateFromScan, so input routed there is dropped.
        /// </summary>
        enum eCurrentField
        {
            Employee,
            Password,
            NoField
        }

        internal Label lblHeader;
        private eCurrentField CurrentField;
        private myControls.myTextbox tbEmployee;
        private myControls.myTextbox tbPassword;
        private Button btnlogin;
        private Button btnExit;
        /// <summary>
        /// Set when a scan or direct entry fills a box and reset in Activated; ProcessInput uses
        /// the two flags to decide when to check the user without a key press.
        /// </summary>
        private bool empEntered;
        private bool pasEntered;
        /// <summary>
        /// Replaced in Load by the EmployeePwdReqd setting; when it is false no password box is
        /// created and tbPassword stays null, which is why so many paths test it for null.
        /// </summary>
        private bool bPassword = true;
        /// <summary>
        /// When set, MatchLocal always fails, so every login goes through RetrieveEmployee.
        /// </summary>
        private bool bAlwaysVerify;
        internal Label lbltitle;
        internal Label lblSyspro;
        internal Label lblReleased;
        internal Label lblDate;
        internal Label lblCopyright;
        internal Label lblVelnovia;

        /// <summary>
        /// Only the header label is built here, with position and size multiplied by
        /// gblDisplayFactor (a width factor of 1.5 puts its left edge at 27); the other controls
        /// are created in Load.
        /// </summary>
        public clsFrmEmployee() : base(gclsInfo.eProgram.eUniversal)
        {
            Load += new EventHandler(frmEmployee_Load);
            Activated += new EventHandler(frmEmployee_Activated);
            Deactivate += new EventHandler(frmEmployee_Deactivate);

            int TopOffset = 0;
            lblHeader = new Label();
            lblHeader.Font = Scaling.Scaled(new Font("Tahoma", 9f, FontStyle.Bold));
            lblHeader.Location = new Point((int)(18f * GlobalInfo.gblDisplayFactor.Width), TopOffset + (int)(25f * GlobalInfo.gblDisplayFactor.Height));
            lblHeader.Name = "lblHeader";
            lblHeader.Size = new Size((int)(219f * GlobalInfo.gblDisplayFactor.Width), (int)(20f * GlobalInfo.gblDisplayFactor.Height));
            lblHeader.TabIndex = 6;
            lblHeader.Text = GlobalInfo.Translation.Translate("Please Login");
            lblHeader.TextAlign = ContentAlignment.TopCenter;
            this.Controls.Add(lblHeader);
            this.ControlBox = false;
            this.DialogResult = DialogResult.None;
            Start("Employee", GlobalInfo.gblSystemName);
        }

        /// <summary>
        /// Reads tbEmployee, so it has to run after Load has created the textboxes; the main panel
        /// starts five border heights below the header and is four border widths wider than the
        /// textbox's right edge.
        /// </summary>
        internal override void SetupForm()
        {
            Window.Center(this.lblHeader);

            SuspendLayout();

            cChain.SetupForm(GlobalInfo.gblProgram, -1, lblHeader.Top + lblHeader.Height + GlobalInfo.HeightBorder*5);

            cChain.MainPanel.Width = this.tbEmployee.Left + this.tbEmployee.Width + GlobalInfo.WidthBorder*4;
            Window.Center(cChain.MainPanel);

            cChain.PanelBtns.Visible = false;

            if (lblVelnovia != null) {
                Window.Bottom(lblVelnovia);
                Window.PlaceAbove(lblCopyright, lblVelnovia);
            }

            ResumeLayout();
        }

        /// <summary>
        /// Always returns false; logging in goes through DoPost and LogIn instead.
        /// </summary>
        public override bool PerformPost()
        {
            bool TransactionOK = false;
            return TransactionOK;
        }

        void LogIn()
        {
            CheckUser(true);
            Window.Waiting(false);
        }

        void CheckUser()
        {
            CheckUser(false);
        }

        /// <summary>
        /// On success both boxes are cleared, and the form is hidden and closed with DialogResult
        /// OK so the caller can read the result; on failure the entries stay and focus returns to
        /// the employee box.
        /// </summary>
        void CheckUser(bool Login)
        {
            if (VerifyUser(Login)) {
                tbEmployee.Clear();
                if (tbPassword != null) {
                    tbPassword.Clear();
                }
                tbEmployee.Focus();
				this.Visible = false;
				this.DialogResult = DialogResult.OK;
                this.Close();
            } else {
                tbEmployee.Focus();
            }
        }

        /// <summary>
        /// The typed code is trimmed, and an empty code stops here with a message; when there is no
        /// password box the password is the empty string.
        /// </summary>
        bool VerifyUser(bool Login)
        {
            string User = tbEmployee.Text.Trim();
            if (string.IsNullOrEmpty(User)) {
                Window.mBox("Employee Code Required", "Employee Login");
                return false;
            }

            string Password = string.Empty;
            if (tbPassword != null) {
                Password = tbPassword.Text.Trim();
            }
            //optional employee code request
            if (GlobalInfo.Info.EmployeeCheck == gclsInfo.eEmployeeCheck.Request) {
                //use code provided from user
                GlobalInfo.Info.Employee = User;
                // The other stored details are blanked so that nothing from an employee verified
                // earlier stays attached to the unchecked code.
                GlobalInfo.Info.EmployeeName = string.Empty;
                GlobalInfo.Info.EmployeeHash = string.Empty;
                GlobalInfo.Info.EmployeeModules = string.Empty;
                GlobalInfo.Info.EmployeeOperator = string.Empty;
                GlobalInfo.Info.EmployeePassword = string.Empty;
                return true;
            }

            // A local hash match lets the employee already stored log in again without a query;
            // the remote lookup runs only when that match fails.
            if (MatchLocal(User, Password) == false) {
                if (RetrieveEmployee(User, Password) == false) {
                    return false;
                }
            }

            // Reached after either a local match or a remote one, never in Request mode.
            GlobalInfo.Info.CheckForEmployeeOperator();

            return true;
        }

        /// <summary>
        /// The stored code must equal the typed code or its upper-case form, and the stored hash is
        /// then compared with hashes of seven case forms of code and password. Example: hash made
        /// from "ABC" and "pw", user types "abc" and "pw"; "abc".ToUpper() equals "ABC", and the
        /// (User.ToUpper(), Password) check matches.
        /// </summary>
        bool MatchLocal(string User, string Password)
        {
            if (bAlwaysVerify) {
                return false;
            }

            if (GlobalInfo.Info.Employee != User && GlobalInfo.Info.Employee != User.ToUpper()) return false;

            if (GlobalInfo.Info.EmployeeHash == GlobalInfo.Info.CreateHashCode(User, Password)) return true;
            if (GlobalInfo.Info.EmployeeHash == GlobalInfo.Info.CreateHashCode(User.ToUpper(), Password.ToUpper())) return true;
            if (GlobalInfo.Info.EmployeeHash == GlobalInfo.Info.CreateHashCode(User.ToUpper(), Password)) return true;
            if (GlobalInfo.Info.EmployeeHash == GlobalInfo.Info.CreateHashCode(User, Password.ToUpper())) return true;
            if (GlobalInfo.Info.EmployeeHash == GlobalInfo.Info.CreateHashCode(User, Password.ToLower())) return true;
            if (GlobalInfo.Info.EmployeeHash == GlobalInfo.Info.CreateHashCode(User.ToLower(), Password)) return true;
            if (GlobalInfo.Info.EmployeeHash == GlobalInfo.Info.CreateHashCode(User.ToLower(), Password.ToLower())) return true;
            return false;
        }

        /// <summary>
        /// Sends an EmployeeCheck document with one Employee tag through TryQuery and reads back
        /// the employee's details; an empty reply is reported as a communication error.
        /// </summary>
        bool RetrieveEmployee(string sEmployee, string sPassword)
        {
            string Function = "EDISCE";

            GlobalInfo.gblMessage.ShowMessage("Checking Employee");

            GlobalInfo.Info.InitializeSyspro();

            gclsXML XMLData = new gclsXML("EmployeeCheck");
            XMLData.AddTag("Employee", sEmployee);
            XMLData.Close();

            string Retval = GlobalInfo.SYSPRO.TryQuery(Function, XMLData.XMLString);

            // The progress message is hidden before any error box is shown.
            GlobalInfo.gblMessage.HideMessage();

            if (string.IsNullOrEmpty(Retval)) {
                Window.mBoxCommError("Unable to validate employee", "Employee Login");
                return false;
            }

            // A reply that does not parse as XML fails the login with an "Invalid XML" box.
            XmlDocument xml = new XmlDocument();
            try {
                xml.Load(new StringReader(Retval));
            } catch {
                Window.mBoxError("Invalid XML", "Employee Login");
                return false;
            }

            // Error starts non-empty, so a reply with no top-level EmployeeReturn element fails
            // with this text; finding that element clears it, and an Error child sets it again.
            string Error = "Invalid Information Returned";
            string Data = null;
            string EmployeeCode = string.Empty;
            string EmployeeName = string.Empty;
            string Hash = string.Empty;
            string Modules = string.Empty;
            string langCode = string.Empty;
            string OperatorCode = string.Empty;
            string Password = string.Empty;
            string scaleCode = string.Empty;
            string Level = string.Empty;
            string RBin = string.Empty;
            string SBin = string.Empty;


            XmlNode EmployeeReturn = null;
            // Only top-level elements named EmployeeReturn are read. Unknown child names and Menu
            // are ignored, and if a tag repeats its last value wins.
            foreach (XmlNode nd in xml.ChildNodes) {
                EmployeeReturn = nd;
                if (EmployeeReturn.Name == "EmployeeReturn") {
                    XmlNode nd2 = null;
                    Error = string.Empty;
                    foreach (XmlNode ndx in EmployeeReturn.ChildNodes) {
                        nd2 = ndx;
                        Data = nd2.InnerText;
                        switch (nd2.Name) {
                            case "Employee":
                                EmployeeCode = Data;
                                break;
                            case "Error":
                                Error = Data;
                                break;
                            case "Name":
                                EmployeeName = Data;
                                break;
                            case "Hash":
                                Hash = Data;
                                break;
                            case "Modules":
                                Modules = Data;
                                break;
                            case "Language":
                                langCode = Data;
                                break;
                            case "Menu":
                                break;
                            case "Operator":
                                OperatorCode = Data;
                                break;
                            case "Password":
                                // The returned password is passed through HexToAscii before it is
                                // kept.
                                Password = GlobalInfo.Info.HexToAscii(Data);
                                break;
                            case "Scale":
                                scaleCode = Data;
                                break;
                            case "Level":
                                Level = Data;
                                break;
                            case "ReceivingBin":
                                RBin = Data;
                                break;
                            case "ShippingBin":
                                SBin = Data;
                                break;
                        }
                    }
                }
            }

            // The returned hash must match the hash of the server's employee code with the typed
            // password, either as entered or upper-cased; "pw" is tried as "pw" and then as "PW"
            // before the login is refused.
            if (string.IsNullOrEmpty(Error)) {
                if (GlobalInfo.Info.CreateHashCode(EmployeeCode, sPassword) != Hash) {
                    if (GlobalInfo.Info.CreateHashCode(EmployeeCode, sPassword.ToUpper()) != Hash) {
                        Error = "Employee password incorrect";
                    }
                }
            }

            if (string.IsNullOrEmpty(Error) == false) {
                Window.mBoxError(Error, "Employee Login");
                return false;
            } else {
                // On success the returned details replace the stored employee, which lets a later
                // MatchLocal succeed without a query, and language, scale and level are saved
                // under EProgram.
                GlobalInfo.Info.Employee = EmployeeCode;
                GlobalInfo.Info.EmployeeName = EmployeeName;
                GlobalInfo.Info.EmployeeHash = Hash;
                GlobalInfo.Info.EmployeeModules = Modules;
                GlobalInfo.Info.EmployeeOperator = OperatorCode;
                GlobalInfo.Info.EmployeePassword = Password;
                GlobalInfo.Translation.EmployeeLanguage = langCode;

                GlobalInfo.Info.SaveInfo("EmployeeLanguage", EProgram, langCode);
                GlobalInfo.Info.SaveInfo("EmployeeScale", EProgram, scaleCode);
                GlobalInfo.Info.SaveInfo("EmployeeLevel", EProgram, Level);
                // Bins are saved under the Bin key with Receiving and Shipping sub-keys.
                GlobalInfo.Info.SaveInfoWithSub("Bin", "Receiving", RBin, true);
                GlobalInfo.Info.SaveInfoWithSub("Bin", "Shipping", SBin, true);

                return true;
            }
        }

        /// <summary>
        /// Fills the chosen box and moves focus to the next step: from employee to password, or to
        /// the Login button when there is no password box.
        /// </summary>
        void UpdateFromScan(eCurrentField UpdateField, string UpdateString)
        {
            switch (UpdateField) {
                case eCurrentField.Employee:
                    tbEmployee.Text = UpdateString;
                    if (tbPassword != null) {
                        tbPassword.Focus();
                    } else {
                        btnlogin.Focus();
                    }
                    break;
                case eCurrentField.Password:
                    if (tbPassword != null) {
                        tbPassword.Text = UpdateString;
                    }
                    btnlogin.Focus();
                    break;
            }
        }

        /// <summary>
        /// A blank scan is ignored. A scan with codes fills boxes by E and P and asks for a check
        /// with V; a scan without codes goes whole into the box that has focus. Since &amp;&amp;
        /// binds before ||, the check runs on V, or once the employee is in and the password is in
        /// or not required. An E-only scan with passwords required only moves focus to the password
        /// box.
        /// </summary>
        internal override void ProcessInput(string ScanString)
        {
            string ScanInput = ScanString.Trim();
            if (ScanInput.Length == 0) {
                return;
            }

            bool Verify = false;
            // The empty dictionary is replaced at once by ParseScan's result.
            Dictionary<string, string> CodeList = new Dictionary<string, string>();
            CodeList = gmdlScan.ParseScan(ScanInput);
            if (CodeList.Count > 0) {
                if (CodeList.ContainsKey("E")) {
                    UpdateFromScan(eCurrentField.Employee, CodeList["E"].ToString());
                    empEntered = true;
                }

                if (CodeList.ContainsKey("P")) {
                    UpdateFromScan(eCurrentField.Password, CodeList["P"].ToString());
                    pasEntered = true;
                }

                if (CodeList.ContainsKey("V")) {
                    Verify = true;
                }

            } else {
                switch (CurrentField) {
                    case eCurrentField.Employee:
                        empEntered = true;
                        break;
                    case eCurrentField.Password:
                        pasEntered = true;
                        break;
                }
                UpdateFromScan(CurrentField, ScanInput);
            }

            if (Verify || empEntered && (pasEntered || !bPassword)) {
                CheckUser();
            }
        }

        /// <summary>
        /// Target of the BeginInvoke calls from CheckCode and cChain_Save.
        /// </summary>
        void DoPost()
        {
            LogIn();
        }

        /// <summary>
        /// Handles the chain's DirectCode event and does nothing while the form is inactive. E and
        /// P fill and focus their boxes, V queues a login, and any other code comes back with Valid
        /// false; Collect is set false whenever the form is active.
        /// </summary>
        void CheckCode(string Code, string Info, ref bool Valid, ref bool Collect)
        {
            if (bActive == false) {
                return;
            }

            Valid = true;
            switch (Code.ToUpper()) {
                case "E":
                    tbEmployee.Text = Info;
                    cChain.ForceFocus(tbEmployee);
                    break;
                case "P":
                    if (tbPassword != null) {
                        tbPassword.Text = Info;
                        cChain.ForceFocus(tbPassword);
                    }
                    break;
                case "V":
                    BeginInvoke(new CallPost(DoPost));
                    break;
                default:
                    Valid = false;
                    break;
            }

            Collect = false;
        }

        void btnLogin_Click(object sender, EventArgs e)
        {
            LogIn();
        }

        /// <summary>
        /// Closes with Cancel, so the caller can tell that no one logged in.
        /// </summary>
        void btnExit_Click(object sender, EventArgs e)
        {
			DialogResult = DialogResult.Cancel;
			this.Close();
		}

        void txtEmployee_GotFocus(object sender, EventArgs e)
        {
            CurrentField = eCurrentField.Employee;
        }

        void txtPassword_GotFocus(object sender, EventArgs e)
        {
            CurrentField = eCurrentField.Password;
        }

        /// <summary>
        /// Enter moves to the password box, or logs in when no password is needed; Handled keeps
        /// the key out of the textbox.
        /// </summary>
        void txtEmployee_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' || e.KeyChar == '\n') {
                e.Handled = true;
                if (bPassword) {
                    tbPassword.Focus();
                } else {
                    LogIn();
                }
            }
        }

        /// <summary>
        /// Enter in the password box always tries the login.
        /// </summary>
        void tbPassword_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' || e.KeyChar == '\n') {
                e.Handled = true;
                LogIn();
            }
        }

        /// <summary>
        /// Skipped while the program exits. The module list and the other open forms are cleared,
        /// and the status image and message control are tied to this form.
        /// </summary>
        void frmEmployee_Activated(object sender, EventArgs e)
        {
            if (gmdlMain.Exiting) {
                return;
            }

            if (GlobalInfo.Info != null) {
                GlobalInfo.Info.ClearModuleList();
            }
            My.MyProject.MyForms.ClearAllForms();

            NetworkStatus.Image = imgSignal;
            GlobalInfo.gblMessage.Msg = msg;

            // Returning to a form that is already current only marks it active again, so the typed
            // entries are kept.
            if (gmdlMain.CurrentForm == Name) {
                bActive = true;
                return;
            }

            try {
                tbEmployee.Clear();
                if (tbPassword != null) {
                    tbPassword.Clear();
                }
            } catch {
            }
            empEntered = false;
            pasEntered = false;

            // In scan-only mode with scanning available both boxes are disabled, so the employee
            // can only log in by scanning.
            if (GlobalInfo.Info.EmployeeScanOnly == true && Scanning.Status) {
                tbEmployee.Enabled = false;
                if (tbPassword != null) {
                    tbPassword.Enabled = false;
                }
                btnlogin.Focus();
            } else {
                try {
                    cChain.SetFirstFocus();
                } catch {
                }
            }

            // Recorded as the current and return form; this is the check that the next activation
            // tests.
            gmdlMain.CurrentForm = Name;
            gmdlMain.ReturnForm = this;
            bActive = true;
        }

        /// <summary>
        /// With bActive false, CheckCode ignores direct codes while another window has focus.
        /// </summary>
        void frmEmployee_Deactivate(object sender, EventArgs e)
        {
            if (gmdlMain.Exiting) {
                return;
            }

            NetworkStatus.Image = null;
            bActive = false;
        }

        /// <summary>
        /// The early return stops a second Load from building the controls twice, because
        /// tbEmployee exists only after the first pass.
        /// </summary>
        void frmEmployee_Load(object sender, EventArgs e)
        {

            if (tbEmployee != null)
             {
                return;
            }

            Window.GlobalFormSetup(this);

            GlobalInfo.Translation.TranslateForm(this);

            msg = new gcntlMsg();
            msg.Visible = false;
            this.Controls.Add(msg);
            msg.Setup();

            // The settings are read before the textboxes are built, because bPassword decides
            // whether the password box exists.
            bPassword = GlobalInfo.Info.IsNotNo("EmployeePwdReqd");
            bAlwaysVerify = GlobalInfo.Info.IsYes("EmployeeAlwaysVerify");

            cChain = new ControlChain(this);
            cChain.IgnoreScanPrefix = true;
            cChain.IgnoreCodeE = true;
            cChain.IgnoreCodeP = true;
            this.Controls.Add(cChain.CreateMainPanel());

            tbEmployee = cChain.CreateTB(eFieldType.Other, "Employee", "Employee", 100);
            tbEmployee.KeyPress += new KeyPressEventHandler(txtEmployee_KeyPress);
            tbEmployee.GotFocus += new EventHandler(txtEmployee_GotFocus);
            if (bPassword) {
                tbPassword = cChain.CreateTB(eFieldType.Other, "Password", "Password", 100);
                tbPassword.KeyPress += new KeyPressEventHandler(tbPassword_KeyPress);
                tbPassword.GotFocus += new EventHandler(txtPassword_GotFocus);
                tbPassword.PasswordChar = '*';
            }
            btnlogin = cChain.CreateBTN("Login", "Login");
            btnlogin.Click += new EventHandler(btnLogin_Click);
            btnExit = cChain.CreateBTN("Exit", "Exit");
            btnExit.Click += new EventHandler(btnExit_Click);
            this.Controls.Add(cChain.AddButtons(false, false, false, false));
            SetupForm();

            gmdlMenus.AddServices(this);
            gmdlMenus.AddHelp(this);
            gmdlMenus.AddContextMenu(this);

            bMaximized = Window.Restore(this);
            // Event handlers are attached last, after every control they touch has been created.
            cChain.DirectCode += new ControlChain.DirectCodeEventHandler(CheckCode);
            cChain.Save += new ControlChain.SaveEventHandler(cChain_Save);
        }


        /// <summary>
        /// Queues DoPost instead of calling it so the chain's Save handler finishes first.
        /// </summary>
        void cChain_Save()
        {
            BeginInvoke(new CallPost(DoPost));
        }

        /// <summary>
        /// Asks for a scan by hand and passes any non-empty answer to ProcessInput as if it had
        /// been scanned.
        /// </summary>
        void cMenuScanEntry_Click(System.Object sender, System.EventArgs e)
        {
            string ScanString = null;
            ScanString = My.MyProject.Forms.InputForm.GetInput("Enter Scan");
            if (ScanString.Length > 0) {
                ProcessInput(ScanString.Trim());
            }
        }
    }
}
