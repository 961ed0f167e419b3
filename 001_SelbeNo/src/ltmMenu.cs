/*
 * A menu form that opens four modal dialogs and has a hidden panel for setting and testing a web
 * service address. On first load it adds a message control, hands it to the global message holder,
 * creates the ltmCls instance and copies its Server into the URL box, then hides the panel. The
 * Test button depends on that load step, because it writes the box text into that instance, calls
 * Hello and reads ErrorString. Save stores the trimmed box text under the "LTMServer" info key.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SelbeNo
{
    public class ltmMenu : System.Windows.Forms.Form
    {
        public ltmMenu()
        {
            Load += ltmMenu_Load;
            InitializeComponent();
        }

        /// <summary>
        /// Stays null until ltmMenu_Load runs, and btnTest_Click dereferences it.
        /// </summary>
        private ltmCls LTM = null;
        private gcntlMsg msg = null;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        internal System.Windows.Forms.Button btnExit;
        internal System.Windows.Forms.Button btnAssignIC;
        internal System.Windows.Forms.Button btnDetachIC;
        internal System.Windows.Forms.Button btnLoad;
        internal System.Windows.Forms.Button btnUnit;
        internal System.Windows.Forms.MenuItem MenuItem1;
        internal System.Windows.Forms.MenuItem MenuWS;
        internal System.Windows.Forms.TextBox txtURL;
        internal System.Windows.Forms.Label LblURL;
        internal System.Windows.Forms.Button btnTest;
        internal System.Windows.Forms.Button btnSave;

        private void btnAssignIC_Click(System.Object sender, System.EventArgs e)
        {
            My.MyProject.Forms.ltmAssignIC.ShowDialog();
        }

        private void btnDetachIC_Click(System.Object sender, System.EventArgs e)
        {
            My.MyProject.Forms.ltmUnAssignIC.ShowDialog();
        }
        private void btnLoad_Click(System.Object sender, System.EventArgs e)
        {
            My.MyProject.Forms.ltmReviewLoad.ShowDialog();
        }
        private void btnUnit_Click(System.Object sender, System.EventArgs e)
        {
            My.MyProject.Forms.ltmUnitStatus.ShowDialog();
        }


        private void btnTest_Click(System.Object sender, System.EventArgs e)
        {
            // Applies the typed address to the shared instance before Hello, so the check targets
            // the box text; only Save persists it.
            LTM.Server = txtURL.Text;
            GlobalInfo.gblMessage.Message = "Checking Webservices";
            GlobalInfo.gblMessage.ShowMessage();
            // The interval starts just before Hello and stops right after it, so SpanInterval
            // measures the call and not the message box.
            gmdlMain.StartInterval();

            //'Verify webservice
            LTM.Hello();
            gmdlMain.StopInterval();

            string smsg = null;

            // An empty ErrorString after Hello counts as success; any text is appended to the
            // failure message on a new line.
            if (LTM.ErrorString.Length == 0)
            {
                smsg = "Connection to webservice Successful";
            }
            else
            {
                smsg = "Not Successful!" + GlobalInfo.CrLf + LTM.ErrorString;
            }
            GlobalInfo.gblMessage.HideMessage();
            Window.mBox(smsg + GlobalInfo.CrLf + "Elapsed Time : " + gmdlMain.SpanInterval(), "Web Services Check");
        }
        private bool frmLoaded = false;
        private void ltmMenu_Load(object sender, EventArgs e)
        {
            // Stops a second Load from adding another message control and another Activated
            // handler.
            if (frmLoaded)
                return;
            frmLoaded = true;
            Window.GlobalFormSetup(this);

            //Add unique control.
            msg = new gcntlMsg();
            msg.Visible = false;
            Controls.Add(msg);
            msg.Setup();
            GlobalInfo.gblMessage.Msg = msg;

            LTM = new ltmCls();
            txtURL.Text = LTM.Server;
            LblURL.Hide();
            txtURL.Hide();
            btnTest.Hide();
            btnSave.Hide();

            //'Translate Display
            MenuWS.Text = GlobalInfo.Translation.Translate(R.gcShowwebservice);

            this.Activated += frmActivated;
            // Called once here so CurrentForm is set now instead of waiting for the next Activated
            // event.
            frmActivated(sender, e);
        }

        private void frmActivated(System.Object sender, System.EventArgs e)
        {
            if (gmdlMain.CurrentForm == Name)
            {
                return;
            }
            gmdlMain.CurrentForm = Name;
        }

        private void btnSave_Click(System.Object sender, System.EventArgs e)
        {
            GlobalInfo.Info.SaveInfo("LTMServer", txtURL.Text.Trim());
        }

        private void MenuWS_Click(System.Object sender, System.EventArgs e)
        {
            // The label's visibility stands for the whole panel, so all four controls are shown or
            // hidden together and the menu caption flips with them.
            if (LblURL.Visible)
            {
                LblURL.Hide();
                txtURL.Hide();
                btnTest.Hide();
                btnSave.Hide();
                MenuWS.Text = GlobalInfo.Translation.Translate(R.gcShowwebservice);
            }
            else
            {
                LblURL.Show();
                txtURL.Show();
                btnTest.Show();
                btnSave.Show();
                MenuWS.Text = GlobalInfo.Translation.Translate("Hide webservice");
            }
        }

        private void txtURL_LostFocus(System.Object sender, System.EventArgs e)
        {
            // No default path is passed, so a bare host only gains a scheme and a trailing slash.
            txtURL.Text = CheckURL(txtURL.Text, string.Empty);
        }

        public string CheckURL(string UpdateString, string sDefault)
        {
            //Make sure the text entered is not an already formed URL
            //Call this function on the on textbox LostFocus event
            string tmpString = UpdateString.Trim();
            if (tmpString.Length > 0)
            {
                if (!tmpString.StartsWith("HTTP:", StringComparison.CurrentCultureIgnoreCase) && !tmpString.StartsWith("HTTPS:", StringComparison.CurrentCultureIgnoreCase))
                {
                    tmpString = "http://" + tmpString + "/" + (sDefault.Length > 0 ? sDefault + "/" : string.Empty);
                }
            }
            return tmpString;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Positions and sizes pass through Scaling.Scaled, and captions are translated when the
        /// form is constructed. The URL panel starts visible here and is hidden later in
        /// ltmMenu_Load.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.MenuItem1 = new System.Windows.Forms.MenuItem();
            this.MenuWS = new System.Windows.Forms.MenuItem();
            this.btnExit = new System.Windows.Forms.Button();
            this.btnAssignIC = new System.Windows.Forms.Button();
            this.btnDetachIC = new System.Windows.Forms.Button();
            this.btnLoad = new System.Windows.Forms.Button();
            this.btnUnit = new System.Windows.Forms.Button();
            this.txtURL = new System.Windows.Forms.TextBox();
            this.LblURL = new System.Windows.Forms.Label();
            this.btnTest = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // mainMenu1
            //
            this.mainMenu1.MenuItems.Add(this.MenuItem1);
            //
            // MenuItem1
            //
            this.MenuItem1.MenuItems.Add(this.MenuWS);
            this.MenuItem1.Text = GlobalInfo.Translation.Translate("Services");
            //
            // MenuWS
            //
            this.MenuWS.Text = GlobalInfo.Translation.Translate(R.gcShowwebservice);
            this.MenuWS.Click += new System.EventHandler(this.MenuWS_Click);
            //
            // btnExit
            //
            this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnExit.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(71, 189));
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(92, 23));
            this.btnExit.TabIndex = 13;
            this.btnExit.Text = GlobalInfo.Translation.Translate(R.gcExit);
            //
            // btnAssignIC
            //
            this.btnAssignIC.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(51, 27));
            this.btnAssignIC.Name = "btnAssignIC";
            this.btnAssignIC.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(138, 25));
            this.btnAssignIC.TabIndex = 14;
            this.btnAssignIC.Text = GlobalInfo.Translation.Translate("Assign IC");
            this.btnAssignIC.Click += new System.EventHandler(this.btnAssignIC_Click);
            //
            // btnDetachIC
            //
            this.btnDetachIC.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(51, 66));
            this.btnDetachIC.Name = "btnDetachIC";
            this.btnDetachIC.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(138, 25));
            this.btnDetachIC.TabIndex = 15;
            this.btnDetachIC.Text = GlobalInfo.Translation.Translate("Unassign IC");
            this.btnDetachIC.Click += new System.EventHandler(this.btnDetachIC_Click);
            //
            // btnLoad
            //
            this.btnLoad.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(51, 105));
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(138, 25));
            this.btnLoad.TabIndex = 16;
            this.btnLoad.Text = GlobalInfo.Translation.Translate("Review Load Sheet");
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            //
            // btnUnit
            //
            this.btnUnit.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(51, 144));
            this.btnUnit.Name = "btnUnit";
            this.btnUnit.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(138, 25));
            this.btnUnit.TabIndex = 17;
            this.btnUnit.Text = GlobalInfo.Translation.Translate("Review Unit Status");
            this.btnUnit.Click += new System.EventHandler(this.btnUnit_Click);
            //
            // txtURL
            //
            this.txtURL.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(12, 235));
            this.txtURL.Name = "txtURL";
            this.txtURL.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(177, 20));
            this.txtURL.TabIndex = 19;
            this.txtURL.LostFocus += new System.EventHandler(this.txtURL_LostFocus);
            //
            // LblURL
            //
            this.LblURL.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(3, 215));
            this.LblURL.Name = "LblURL";
            this.LblURL.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(145, 17));
            this.LblURL.TabIndex = 23;
            this.LblURL.Text = GlobalInfo.Translation.Translate("Webservice URL") + " : ";
            //
            // btnTest
            //
            this.btnTest.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(195, 215));
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(42, 23));
            this.btnTest.TabIndex = 21;
            this.btnTest.Text = GlobalInfo.Translation.Translate("Test");
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            //
            // btnSave
            //
            this.btnSave.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(195, 242));
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(42, 23));
            this.btnSave.TabIndex = 22;
            this.btnSave.Text = GlobalInfo.Translation.Translate(R.gcSave);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            //
            // ltmMenu
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(257, 285);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.txtURL);
            this.Controls.Add(this.LblURL);
            this.Controls.Add(this.btnUnit);
            this.Controls.Add(this.btnLoad);
            this.Controls.Add(this.btnDetachIC);
            this.Controls.Add(this.btnAssignIC);
            this.Controls.Add(this.btnExit);
            this.Menu = this.mainMenu1;
            this.Name = "ltmMenu";
            this.Text = GlobalInfo.Translation.Translate("LTM Menu");
            this.ResumeLayout(false);
        }
    }
}
