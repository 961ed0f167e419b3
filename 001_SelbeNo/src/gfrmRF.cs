/*
 * Collects the connection settings (web service URL, operator and company credentials, and the
 * embedded-license and WCF flags), either typed in or read from barcode scans. While the form is
 * active, the Scanning handler calls HandleScan, which drains GlobalInfo.gblScans through
 * ProcessInput. A scan with recognised keys fills several fields at once; any other scan goes to
 * the field that last took focus. Test points GlobalInfo.SYSPRO at a new client built from the
 * fields, while Save copies the fields into GlobalInfo.Info and closes. CheckURL picks its suffix
 * from cbWCF, so the checkbox must be set before a URL is normalized.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;

namespace SelbeNo
{
    public partial class gfrmRF : Form
    {
        /// <summary>
        /// Path segments that CheckURL appends to a bare host: WebDefault when cbWCF is unchecked,
        /// WCFDefault when it is checked.
        /// </summary>
        const string WebDefault = "SysproWebServices";
        const string WCFDefault = "VelnoviaWCFService";

        /// <summary>
        /// CurrentField starts as URL, the enum's first value, until a text box takes focus; no
        /// focus handler sets Embedded, WCF or NoField, so those change only through keyed scans.
        /// </summary>
        enum eCurrentField { URL, User, UserPassword, Company, CompanyPassword, Embedded, WCF, NoField };
        private eCurrentField CurrentField;
        private gcntlMsg msg;
        /// <summary>
        /// Set for the whole drain loop in ProcessScans, so a scan event raised while the loop runs
        /// does not start a second, nested drain.
        /// </summary>
        bool ProcessingScans;
        /// <summary>
        /// Created once in Load and handed to Scanning on every activation, so the same delegate is
        /// attached and detached each time.
        /// </summary>
        EventHandler ScanEventHandler;

        /// <summary>
        /// The language the form was last translated into, compared on each activation so
        /// TranslateForm runs only after the language changes.
        /// </summary>
        string lclLanguage;

        public gfrmRF()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Checks only that the trimmed text parses as a Uri; on any parse exception it shows the
        /// message and returns false. Empty text fails here because the Uri constructor throws on
        /// it.
        /// </summary>
        private bool URLTest()
        {
            try
            {
                Uri uri = new Uri(txtURL.Text.Trim());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Problem with URL", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Does the same parse check as URLTest, then looks the host up in DNS. It fails if the
        /// lookup throws or returns an empty address list, so Test needs network access while Save
        /// does not.
        /// </summary>
        private bool ExtendedURLTest()
        {
            Uri uri = null;
            try
            {
                uri = new Uri(txtURL.Text.Trim());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Problem with URL", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return false;
            }
            try
            {
                IPHostEntry hostInfo = Dns.GetHostEntry(uri.Host);
                if (hostInfo.AddressList.GetLength(0) == 0)
                {
                    MessageBox.Show("Could not resolve host address", "Problem with URL", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                    return false;
                }
                IPAddress address = hostInfo.AddressList[0];
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not resolve host name: " + ex.Message, "Problem with URL", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return false;
            }
            return true;
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            if (!ExtendedURLTest())
            {
                return;
            }
            string URL = txtURL.Text.Trim();

            if (GlobalInfo.SYSPRO != null)
            {
                GlobalInfo.SYSPRO = null;
            }

            // The client class follows cbWCF: clsSysproWCF when it is checked, clsSysproWeb
            // otherwise.
            if (cbWCF.Checked)
            {
                GlobalInfo.SYSPRO = new clsSysproWCF();
            }
            else
            {
                GlobalInfo.SYSPRO = new clsSysproWeb();
            }
            GlobalInfo.SYSPRO.Server = URL;

            GlobalInfo.SYSPRO.OperatorCode = txtUser.Text.Trim();
            GlobalInfo.SYSPRO.OperatorPassword = txtPassword.Text.Trim();
            GlobalInfo.SYSPRO.CompanyID = txtCompany.Text.Trim();
            GlobalInfo.SYSPRO.CompanyPassword = txtCompanyPassword.Text.Trim();
            GlobalInfo.SYSPRO.Embedded = cbEmbedded.Checked;
            GlobalInfo.SYSPRO.VelnoviaWCF = cbWCF.Checked;
            // CheckWebServices is told whether the plain web service is in use; because it can
            // change Server, Server is compared with the typed URL afterwards and any new value is
            // copied back into txtURL.
            gmdlMain.CheckWebServices(!cbWCF.Checked);
            if (GlobalInfo.SYSPRO.Server != URL)
            {
                txtURL.Text = GlobalInfo.SYSPRO.Server;
            }

            GlobalInfo.Info.InitializeSyspro();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Save checks only the URL syntax, not host resolution, so settings for a server that
            // cannot be reached at the moment can still be stored.
            if (!URLTest())
            {
                return;
            }
            GlobalInfo.Info.WebServices = txtURL.Text.Trim();
            GlobalInfo.Info.OperatorCode = txtUser.Text.Trim();
            // Passwords go through the encrypt methods rather than being assigned directly like
            // the other values.
            GlobalInfo.Info.EncryptOperatorPassword(txtPassword.Text.Trim());
            GlobalInfo.Info.Company = txtCompany.Text.Trim();
            GlobalInfo.Info.EncryptCompanyPassword(txtCompanyPassword.Text.Trim());
            GlobalInfo.Info.EmbeddedLicense = cbEmbedded.Checked;
            GlobalInfo.Info.VelnoviaWCF = cbWCF.Checked;
            GlobalInfo.Info.InitializeSyspro();
            Close();
        }

        /// <summary>
        /// Runs on every activation and once directly from Load. It points the global message
        /// control at this form's msg, routes scan events here, and restarts reading, so msg and
        /// ScanEventHandler must already exist.
        /// </summary>
        private void gfrmRF_Activated(object sender, EventArgs e)
        {
            GlobalInfo.gblMessage.Msg = msg;

            Scanning.MyEventHandler = ScanEventHandler;
            Scanning.StartRead();

            if (lclLanguage != GlobalInfo.Translation.Language)
            {
                GlobalInfo.Translation.TranslateForm(this);
                lclLanguage = GlobalInfo.Translation.Language;
            }
            gmdlMain.CurrentForm = this.Name;
        }

        /// <summary>
        /// Unhooks and stops the scanner, so scans made while another form is active are not
        /// handled by this one.
        /// </summary>
        private void gfrmRF_Deactivate(object sender, EventArgs e)
        {
            Scanning.MyEventHandler = null;
            Scanning.StopRead();
        }

        private void frmRF_Load(object sender, EventArgs e)
        {
            //' Setup global stuff
            Window.GlobalFormSetup(this);

            //' Setup Message control
            msg = new gcntlMsg();
            // The message control is created and added before the direct Activated call, because
            // Activated assigns msg to GlobalInfo.gblMessage.
            msg.Visible = false;
            this.Controls.Add(msg);
            msg.Setup();

            // Must be set before Activated runs, otherwise Scanning would be handed a null
            // handler.
            ScanEventHandler = new EventHandler(HandleScan);

            gmdlMenus.AddHelp(this);
            gmdlMenus.AddContextMenu(this);
            // Activated is subscribed here rather than in InitializeComponent, and is then called
            // directly so the setup runs now without waiting for the next Activated event.
            this.Activated += new EventHandler(gfrmRF_Activated);
            gfrmRF_Activated(sender, e);
        }

        // ''' <summary>
        // ''' Update the specified text box with the scanned value
        // ''' </summary>
        // ''' <param name="UpdateField"></param>
        // ''' <param name="UpdateString"></param>
        // ''' <remarks></remarks>
        private void UpdateFromScan(eCurrentField UpdateField, string UpdateString)
        {
            // Each text field takes the value and moves focus to the next one, so a run of unkeyed
            // scans fills URL, user, password, company and company password in that order and ends
            // on Save. NoField does nothing.
            switch (UpdateField)
            {
                case eCurrentField.URL:
                    txtURL.Text = CheckURL(UpdateString);
                    txtUser.Focus();
                    break;
                case eCurrentField.User:
                    txtUser.Text = UpdateString;
                    txtPassword.Focus();
                    break;
                case eCurrentField.UserPassword:
                    txtPassword.Text = UpdateString;
                    txtCompany.Focus();
                    break;
                case eCurrentField.Company:
                    txtCompany.Text = UpdateString;
                    txtCompanyPassword.Focus();
                    break;
                case eCurrentField.CompanyPassword:
                    txtCompanyPassword.Text = UpdateString;
                    btnSave.Focus();
                    break;
                case eCurrentField.Embedded:
                    // Anything not starting with N, in any case, checks the box: "Y", "1" and an
                    // empty value check it, and "no" clears it.
                    cbEmbedded.Checked = !UpdateString.ToUpper().StartsWith("N");
                    break;
                case gfrmRF.eCurrentField.WCF:
                    cbWCF.Checked = !UpdateString.ToUpper().StartsWith("N");
                    break;
            }
        }

        /// <summary>
        /// Blank scans are dropped. Otherwise gmdlScan.ParseScan splits the trimmed text into keyed
        /// values; if it finds none, the whole text goes to the focused field.
        /// </summary>
        public void ProcessInput(string ScanString)
        {
            string ss = ScanString.Trim();
            if (ss.Length == 0)
            {
                return; // Ignore blank scans
            }
            {
                Dictionary<string, string> dict = gmdlScan.ParseScan(ss);
                if (dict.Count > 0)
                {
                    // WCF is applied before the URL, so CheckURL adds the suffix for the service
                    // type given in the same scan.
                    if (dict.ContainsKey("WCF"))
                    {
                        UpdateFromScan(eCurrentField.WCF, dict["WCF"].ToString());
                    }
                    if (dict.ContainsKey("WS"))
                    {
                        UpdateFromScan(eCurrentField.URL, dict["WS"].ToString());
                    }
                    // WS and IP both feed the URL; if one scan carries both, IP is applied second
                    // and overwrites the WS value.
                    if (dict.ContainsKey("IP"))
                    {
                        UpdateFromScan(eCurrentField.URL, dict["IP"].ToString());
                    }
                    if (dict.ContainsKey("U"))
                    {
                        UpdateFromScan(eCurrentField.User, dict["U"].ToString());
                    }
                    if (dict.ContainsKey("UP"))
                    {
                        UpdateFromScan(eCurrentField.UserPassword, dict["UP"].ToString());
                    }
                    if (dict.ContainsKey("C"))
                    {
                        UpdateFromScan(eCurrentField.Company, dict["C"].ToString());
                    }
                    if (dict.ContainsKey("CP"))
                    {
                        UpdateFromScan(eCurrentField.CompanyPassword, dict["CP"].ToString());
                    }
                    // Keyed updates also move focus, so after a multi-key scan the focus rests
                    // wherever the last applied key sent it.
                    if (dict.ContainsKey("E"))
                    {
                        UpdateFromScan(eCurrentField.Embedded, dict["E"].ToString());
                    }
                }
                else
                {
                    //' Didn't find standard codes, so update the current field
                    UpdateFromScan(this.CurrentField, ss);
                }
            }
        }

        /// <summary>
        /// Empties the global queue completely, so scans queued while earlier ones were being
        /// handled are processed in the same pass.
        /// </summary>
        private void ProcessScans()
        {
            ProcessingScans = true;
            while (GlobalInfo.gblScans.Count > 0)
            {
                ProcessInput(GlobalInfo.gblScans.Dequeue().ToString());
            }
            ProcessingScans = false;
        }

        private void HandleScan(object sender, EventArgs e)
        {
            if (!ProcessingScans)
            {
                ProcessScans();
            }
        }

        //''' <summary>
        //''' Determine which field is in focus, so we can modify it if there is scan data.
        //''' </summary>
        //''' <param name="sender"></param>
        //''' <param name="e"></param>
        //''' <remarks></remarks>
        private void txtURL_GotFocus(object sender, EventArgs e)
        {
            CurrentField = eCurrentField.URL;
        }

        private void txtCompany_GotFocus(object sender, EventArgs e)
        {
            CurrentField = eCurrentField.Company;
        }

        private void txtCompanyPassword_GotFocus(object sender, EventArgs e)
        {
            CurrentField = eCurrentField.CompanyPassword;
        }

        private void txtPassword_GotFocus(object sender, EventArgs e)
        {
            CurrentField = eCurrentField.UserPassword;
        }

        private void txtUser_GotFocus(object sender, EventArgs e)
        {
            CurrentField = eCurrentField.User;
        }

        private void txtURL_LostFocus(object sender, EventArgs e)
        {
            // Normalizes a typed URL as soon as the user leaves the box, using the cbWCF state at
            // that moment.
            txtURL.Text = CheckURL(txtURL.Text);
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            // CheckURL runs before cbWCF is cleared, so the placeholder's suffix follows the
            // checkbox state at the moment of the click.
            txtURL.Text = CheckURL("<server>");
            txtUser.Text = "";
            txtPassword.Text = "";
            txtCompany.Text = "";
            txtCompanyPassword.Text = "";
            cbEmbedded.Checked = false;
            cbWCF.Checked = false;
            txtURL.Focus();
        }

        public string CheckURL(string UpdateString)
        {
            string url = UpdateString.Trim();
            string Suffix;

            if (cbWCF.Checked == false)
            {
                Suffix = WebDefault;
            }
            else
            {
                Suffix = WCFDefault;
            }

            // Only text that does not already start with "http:" or "https:" (any case) gets the
            // scheme and suffix added. Empty text is left alone here.
            if ((!url.StartsWith("HTTP:", StringComparison.CurrentCultureIgnoreCase)) && (!url.StartsWith("HTTPS:", StringComparison.CurrentCultureIgnoreCase)) && (url.Length > 0))
            {
                url = "http://" + url + "/" + ((Suffix.Length > 0) ? Suffix + "/" : "");
            }
            // Applies to every result; for example, empty input skips the prefix step and comes
            // back as "/".
            if (!url.EndsWith("/"))
            {
                url = url + "/";
            }
            return url;
        }
    }
}
