/*
 * Shows a module menu: one button per active module for the current menu number, laid out in
 * columns, and records the chosen module in GlobalInfo when one is clicked. frm_Load builds the
 * controls once, hooks Activated and runs frm_Activated directly. Each activation refreshes the
 * title and header and rebuilds the buttons when GlobalInfo.gblReloadButtons is set. On the first
 * activation it may also queue a server-settings prompt, it may apply forced settings updates, and
 * it starts a one-shot data refresh. Button clicks write the module's codes into GlobalInfo
 * statics, and the buttons' DialogResult values close the form so the caller can read them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SelbeNo
{
    public class gfrmProgram : Form, IWideMode
    {
        /// <summary>
        /// Starting size for the constructor; LoadButtons replaces both sizes with display-scaled
        /// values before any button is built.
        /// </summary>
        private const int orgBtnHeight = 22;

        private const int orgBtnWidth = 110;

        private gcntlMsg msg;

        /// <summary>
        /// Guards frm_Load so the controls are created only once per form instance.
        /// </summary>
        private bool frmLoaded;

        /// <summary>
        /// Set on the first activation so the server-settings prompt handler is attached at most
        /// once.
        /// </summary>
        private bool CheckedServices;

        /// <summary>
        /// Shows the server-settings prompt from its Tick, after the Activated handler has
        /// returned; the Tick handler disables the timer first so the prompt appears once.
        /// </summary>
        private Timer PromptForServiceSettings;

        private PictureBox imgSignal;

        private int btnHeight;

        private int btnWidth;

        private int ButtonColumns;

        /// <summary>
        /// Running counter across every AddButton call, used for button names and TabIndex; it is
        /// never reset, so rebuilt buttons get new numbers.
        /// </summary>
        private int ts;

        private Panel panelMain;

        private LinearLayoutPanel panelBtns;

        /// <summary>
        /// One vertical panel per button column, sized to ButtonColumns in LoadButtons and torn
        /// down there before each rebuild.
        /// </summary>
        private LinearLayoutPanel[] panelBtnsCols;

        private VScrollBar _vsb;

        private Label lblHeader;

        private Button btnExit;

        private Button btnChange;

        private bool bMaximized;

        private Timer UpdateTimer;

        private System.ComponentModel.IContainer components;

        public bool WideMode
        {
            get; set;
        }

        /// <summary>
        /// Replacing the scrollbar unhooks the old one's ValueChanged, so only the current
        /// scrollbar moves panelBtns.
        /// </summary>
        private VScrollBar vsb
        {
            get
            {
                return this._vsb;
            }

            set
            {
                if (this._vsb != null)
                {
                    this._vsb.ValueChanged -= this.vsb_ValueChanged;
                }
                this._vsb = value;
                if (this._vsb != null)
                {
                    this._vsb.ValueChanged += this.vsb_ValueChanged;
                }
            }
        }

        public void RefreshHeader()
        {
            // Tokens are expanded on every call, so <TIME> shows the moment of the call;
            // frm_Activated calls this on each activation.
            this.lblHeader.Text = this.ReplaceTokens(GlobalInfo.gblHeader, "<TIME>");
        }

        /// <summary>
        /// Pins the header to the top and the two buttons to the bottom, then sizes panelMain to
        /// fill the gap. For example, with the header ending at 30, btnExit.Top 250 and
        /// HeightBorder 4, panelMain gets height 250 - 30 - 8 = 212.
        /// </summary>
        private void SetupForm()
        {
            Window.CheckPosition(this);
            Window.Top(this.lblHeader);
            Window.Center(this.lblHeader);
            Window.Bottom(this.btnChange);
            Window.Bottom(this.btnExit);
            // Change User is disabled when the employee check is set to DoNotAsk.
            this.btnChange.Enabled = GlobalInfo.Info.EmployeeCheck != gclsInfo.eEmployeeCheck.DoNotAsk;
            Window.HDistribute(this.btnChange, this.btnExit);
            this.panelMain.AutoScroll = false;
            this.panelMain.Location = new System.Drawing.Point(0, Window.Below(this.lblHeader));
            this.panelMain.Name = "PanelMain";
            this.panelMain.Size = new System.Drawing.Size(Window.Width(this), this.btnExit.Top - this.panelMain.Top - GlobalInfo.HeightBorder * 2);
        }

        private void SetSystem(gclsInfo.eProgram newSystem)
        {
            this.SetSystem(newSystem, true);
        }

        /// <summary>
        /// With Save true, picking the current default clears it to eUnknown, and any other value
        /// becomes the new default. With Save false nothing changes. If the default is already
        /// eUnknown and eUnknown is passed, the second test fails and the default stays.
        /// </summary>
        private void SetSystem(gclsInfo.eProgram newSystem, bool Save)
        {
            if (Save && newSystem == GlobalInfo.gblDefault)
            {
                newSystem = gclsInfo.eProgram.eUnknown;
            }
            if (Save && newSystem != GlobalInfo.gblDefault)
            {
                GlobalInfo.gblDefault = newSystem;
            }
        }

        private void frm_Activated(object sender, EventArgs e)
        {
            // A pending update install closes the form with Cancel before any other activation
            // work.
            if (GlobalInfo.InstallUpdate)
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
                return;
            }
            if (gmdlMain.Exiting)
            {
                return;
            }
            if (GlobalInfo.Info != null)
            {
                GlobalInfo.Info.SetModuleList();
            }
            // Registers this form's signal image, message control and name as the current globals;
            // frm_Deactivate clears the image again.
            NetworkStatus.Image = this.imgSignal;
            GlobalInfo.gblMessage.Msg = this.msg;
            gmdlMain.CurrentForm = base.Name;
            gmdlMain.ReturnForm = this;
            this.Text = this.ReplaceTokens(GlobalInfo.gblTitle, GlobalInfo.gblSystemName);
            if (!string.IsNullOrEmpty(GlobalInfo.ConfigurationName))
            {
                this.Text =
                    string.Concat(GlobalInfo.ConfigurationName, " - ",
                        this.ReplaceTokens(GlobalInfo.gblTitle, GlobalInfo.gblSystemName));
            }
            // Buttons are rebuilt only when the flag is set, for example after HandleClick
            // switches menus; LoadButtons clears the flag.
            if (GlobalInfo.gblReloadButtons)
            {
                this.SetupForm();
                this.LoadButtons();
            }
            this.RefreshHeader();
            if (!this.CheckedServices)
            {
                this.CheckedServices = true;
                if (!GlobalInfo.SYSPRO.ServerSet)
                {
                    PromptForServiceSettings.Tick += delegate
                    {
                        PromptForServiceSettings.Enabled = false;
                        if (MessageBoxF.Show("Please enter the server connection settings.", "Server Connection", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.OK)
                        {
                            gmdlMain.SetupWebservices();
                        }
                    };
                    PromptForServiceSettings.Enabled = true;
                }
            }
            // The forced-update stamp is date "yyyyMMdd" plus time "HHmmssff". Settings are
            // updated only when that stamp is later than the stored SettingsUpdate value. Any
            // parse or conversion failure is swallowed, and the update is skipped.
            if (GlobalInfo.SYSPRO.ServerSet && !string.IsNullOrEmpty(GlobalInfo.Info.ForceUpdateDate) && !string.IsNullOrEmpty(GlobalInfo.Info.ForceUpdateTime))
            {
                try
                {
                    DateTime dt =
                        DateTime.ParseExact(
                            string.Concat(GlobalInfo.Info.ForceUpdateDate, " ", GlobalInfo.Info.ForceUpdateTime),
                            "yyyyMMdd HHmmssff", null);
                    DateTime dtInfoDate = Convert.ToDateTime(GlobalInfo.Info.FindInfoString("SettingsUpdate"));
                    if (DateTime.Compare(dt, dtInfoDate) > 0)
                    {
                        gmdlSettings.UpdateSettings();
                    }
                }
                catch
                {
                }
            }
            // Re-enabled on every activation, but UpdateTimer_Tick unsubscribes itself on its
            // first tick, so the data refresh runs at most once per form instance.
            this.UpdateTimer.Enabled = true;
        }

        private void OpenServiceSettings()
        {
        }

        private void frm_Deactivate(object sender, EventArgs e)
        {
            if (gmdlMain.Exiting)
            {
                return;
            }
            NetworkStatus.ClearImage();
        }

        private void handle_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Logs the sender, the character and its numeric code joined by dashes.
            string[] message =
            {
                sender.ToString() + "-" + Convert.ToChar(e.KeyChar) + "-" + e.KeyChar
            };
            gmdlUtility.WriteDebug("gfrmProgram.handle_KeyPress", message);
        }

        /// <summary>
        /// Order matters: panelMain, the header and the bottom buttons must exist before
        /// frm_Activated calls SetupForm and LoadButtons. Activated is hooked here and also invoked
        /// directly so the activation work runs during load.
        /// </summary>
        private void frm_Load(object sender, EventArgs e)
        {
            if (gmdlMain.Exiting)
            {
                return;
            }
            if (this.frmLoaded)
            {
                return;
            }
            this.frmLoaded = true;
            Window.GlobalFormSetup(this);
            GlobalInfo.Translation.TranslateForm(this);
            this.msg = new gcntlMsg();
            this.msg.Visible = false;
            base.Controls.Add(this.msg);
            this.msg.Setup();
            this.SetSystem(GlobalInfo.gblDefault, false);
            this.panelMain = new Panel();
            this.panelMain.BackColor = this.BackColor;
            base.Controls.Add(this.panelMain);
            gmdlMenus.AddMenu(this);
            this.lblHeader = Window.Label("Header", "Please Select Module", 150);
            base.Controls.Add(this.lblHeader);
            this.btnExit = Window.Button("Exit", 100);
            // Cancel for Exit and Retry for Change User close a modally shown form with that
            // result.
            this.btnExit.DialogResult = DialogResult.Cancel;
            base.Controls.Add(this.btnExit);
            this.btnChange = Window.Button("Change User", 100);
            this.btnChange.DialogResult = DialogResult.Retry;
            base.Controls.Add(this.btnChange);
            Window.AddHoverHighlight(this.btnExit);
            Window.AddHoverHighlight(this.btnChange);
            this.imgSignal = NetworkStatus.CreateImage();
            base.Controls.Add(this.imgSignal);
            this.bMaximized = Window.Restore(this);
            base.Activated += this.frm_Activated;
            this.frm_Activated(sender, e);
        }

        /// <summary>
        /// Discards any previous column panels, then rebuilds. Columns = panel width / (btnWidth +
        /// horizontal spacing), clamped to between 1 and the module count. Example at display
        /// factor 1: height 22, width 100, spacing 4 vertical and 5 horizontal; a 240-wide panel
        /// gives 240/105 = 2 columns. With 5 modules the column height is ceil(5/2) * (22 + 8) + 4
        /// = 94.
        /// </summary>
        private void LoadButtons()
        {
            GlobalInfo.gblReloadButtons = false;
            int totalCount = GlobalInfo.Info.ActiveModules(GlobalInfo.gblMenuNumber);
            this.panelMain.SuspendLayout();
            this.btnHeight = (int)(22f * GlobalInfo.gblDisplayFactor.Height);
            this.btnWidth = (int)(100f * GlobalInfo.gblDisplayFactor.Width);
            int btnSpacingVert = this.btnHeight / 5;
            int btnSpacingHoriz = this.btnHeight / 4;
            if (this.panelBtns != null)
            {
                this.panelBtns.SuspendLayout();
                int i = 0;
                int loopTo = this.panelBtnsCols.Length - 1;
                for (; i <= loopTo; ++i)
                {
                    this.panelBtnsCols[i].Controls.Clear();
                    this.panelBtnsCols[i] = null;
                }
                this.panelBtns.Controls.Clear();
                if (this.panelMain.Controls.Contains(this.panelBtns))
                {
                    this.panelMain.Controls.Remove(this.panelBtns);
                }
                this.panelBtnsCols = null;
                this.panelBtns = null;
            }
            this.panelBtns = new LinearLayoutPanel(Orientation.Horizontal);
            this.panelBtns.AutoScroll = true;
            this.panelBtns.Wrap = false;
            this.panelBtns.Dock = DockStyle.Fill;
            this.panelBtns.Name = "PanelBtns";
            this.panelBtns.BackColor = this.panelMain.BackColor;
            this.panelBtns.LayoutMargin = new Padding(0, -btnSpacingVert, 0, 0);
            this.panelMain.Controls.Add(this.panelBtns);
            // The division is integer division, so partial columns are dropped before
            // Convert.ToInt32 runs.
            this.ButtonColumns = Convert.ToInt32(this.panelMain.ClientRectangle.Width / (this.btnWidth + btnSpacingHoriz));
            if (this.ButtonColumns > totalCount)
            {
                this.ButtonColumns = totalCount;
            }
            if (this.ButtonColumns < 1)
            {
                this.ButtonColumns = 1;
            }
            // Every column is given the height of the longest column, so all columns line up even
            // when the last row is partly filled.
            int colHeight = Convert.ToInt32(Math.Ceiling(totalCount / (double)this.ButtonColumns)) * (this.btnHeight + 2 * btnSpacingVert) + btnSpacingVert;
            this.panelBtnsCols = new LinearLayoutPanel[this.ButtonColumns];
            int i2 = 0;
            int loopTo2 = this.ButtonColumns - 1;
            for (; i2 <= loopTo2; i2++)
            {
                this.panelBtnsCols[i2] = new LinearLayoutPanel(Orientation.Vertical);
                this.panelBtnsCols[i2].SuspendLayout();
                this.panelBtnsCols[i2].LayoutMargin = new Padding(btnSpacingHoriz, btnSpacingVert, 0, btnSpacingVert);
                this.panelBtnsCols[i2].AutoScroll = false;
                this.panelBtns.AddControl(panelBtnsCols[i2], LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, colHeight);
            }
            // With no active modules, one empty column remains and no buttons are added.
            if (totalCount == 0)
            {
                this.panelMain.ResumeLayout();
                return;
            }
            int j = 0;
            // Buttons are dealt round-robin in ModuleList order: with 2 columns, the 1st, 3rd and
            // 5th matches go into column 0. The filter here has to agree with the ActiveModules
            // count, or the fixed column height will not fit the buttons.
            foreach (gclsInfo.ModuleStruct Program in GlobalInfo.Info.ModuleList.Values)
            {
                if (Program.Menu == GlobalInfo.gblMenuNumber && Program.Active)
                {
                    int column = j % this.ButtonColumns;
                    this.AddButton(Program, this.panelBtnsCols[column]);
                    j += 1;
                }
            }
            int i3 = 0;
            int loopTo4 = this.ButtonColumns - 1;
            for (; i3 <= loopTo4; i3++)
            {
                this.panelBtnsCols[i3].ResumeLayout();
            }
            this.panelMain.ResumeLayout();
            this.panelBtns.ResumeLayout();
            this.panelBtns.RefreshLayout();
        }

        /// <summary>
        /// Any exception while building a button is swallowed, so that module simply gets no
        /// button; ts has already been incremented.
        /// </summary>
        private void AddButton(gclsInfo.ModuleStruct Program, LinearLayoutPanel Column)
        {
            this.ts += 1;
            try
            {
                Program.Icon = Program.Name.Replace(" ", "_") + ".svg";
                ButtonStyled thisButton = new ButtonStyled();
                thisButton.DialogResult = DialogResult.OK;
                thisButton.Name = "Btn" + this.ts;
                // Font size is scaled only when the display multiplier differs from 1.
                if (GlobalInfo.gblDisplayMultiplier != 1M)
                {
                    thisButton.Font = new Font(thisButton.Font.Name, Convert.ToSingle(thisButton.Font.Size * (float)GlobalInfo.gblDisplayMultiplier), FontStyle.Regular);
                }
                thisButton.TabIndex = this.ts;
                int thisBtnHeight = this.btnHeight;
                thisButton.Text = GlobalInfo.Translation.Translate(Program.Name);
                thisButton.Size = new Size(this.btnWidth, thisBtnHeight);
                Window.FitText(thisButton, 0);
                // Tag carries the module so HandleClick can read it back.
                thisButton.Tag = Program;
                thisButton.BackColor = SystemColors.Control;
                Column.AddControl(thisButton, LinearLayoutPanel.LayoutModes.Fixed, this.btnWidth, LinearLayoutPanel.LayoutModes.Fixed, thisBtnHeight);
                thisButton.Click += this.HandleClick;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies the clicked module's codes into GlobalInfo; the button's DialogResult OK then
        /// closes the form, and the caller reads these values. A menu-type entry instead switches
        /// gblMenuNumber, remembers the previous menu and flags the buttons for rebuild on the next
        /// activation.
        /// </summary>
        private void HandleClick(object sender, EventArgs e)
        {
            Control btn = (Control)sender;
            gclsInfo.ModuleStruct Program = (gclsInfo.ModuleStruct)btn.Tag;
            GlobalInfo.gblProgram = Program.pCode;
            GlobalInfo.gblCustom = Program.CustomCode;
            GlobalInfo.gblSettings = Program.Settings;
            GlobalInfo.gblMenuAction = Program.mAction;
            if (GlobalInfo.gblProgram == gclsInfo.eProgram.eMenu)
            {
                GlobalInfo.gblMenuNumber = Program.NextMenu;
                GlobalInfo.gblPreviousMenu = Program.Menu;
                GlobalInfo.gblReloadButtons = true;
            }
        }

        private void MenuServicesSettings_Click(object sender, EventArgs e)
        {
            // Closes with Retry, the same result the Change User button gives.
            this.DialogResult = DialogResult.Retry;
            this.Close();
        }

        private void vsb_ValueChanged(object sender, EventArgs e)
        {
            VScrollBar vsb = (VScrollBar)sender;
            // Shifts the button panel up by the scroll amount.
            this.panelBtns.Top = -vsb.Value;
        }

        /// <summary>
        /// Each token is replaced only at its first occurrence, and matching ignores case.
        /// Underscores become spaces after substitution, including inside substituted values. If
        /// everything is blank, IfBlank is returned as given, apart from the underscore change.
        /// </summary>
        private string ReplaceTokens(string Input, string IfBlank)
        {
            string result = Input;
            result = this.ReplaceOne(result, "<COMPANY>", GlobalInfo.Info.Company);
            result = this.ReplaceOne(result, "<COMPANYNAME>", GlobalInfo.Info.CompanyName);
            result = this.ReplaceOne(result, "<EMPLOYEE>", GlobalInfo.Info.Employee);
            result = this.ReplaceOne(result, "<TIME>", DateTime.Now.ToString("ddd. MMM. dd, yyyy  h:mm tt"));

            if (string.IsNullOrEmpty(result))
            {
                result = IfBlank;
            }
            return result.Replace("_", " ");
        }

        private string ReplaceOne(string Input, string Token, string Info)
        {
            // Only the input is upper-cased, so tokens must be written in upper case. For example,
            // "Hi <employee>" matches at index 3, and the result is "Hi " + Info.
            int Idx = Input.ToUpper().IndexOf(Token);
            if (Idx == -1)
            {
                return Input;
            }
            string result = string.Empty;
            if (Idx > 0)
            {
                result = Input.Substring(0, Idx);
            }
            result = result + Info + Input.Substring(Idx + Token.Length);
            return result;
        }

        private void UpdateTimer_Tick(object sender, EventArgs e)
        {
            // Disabled and unsubscribed first, so later re-enabling by frm_Activated triggers
            // nothing.
            this.UpdateTimer.Enabled = false;
            this.UpdateTimer.Tick -= this.UpdateTimer_Tick;
            if (GlobalInfo.Info.AutoUpdate)
            {
                try
                {
                    // Steps run in order; an exception stops all remaining steps, skips saving
                    // DataLastUpdated and shows the error message.
                    gmdlCodes.UpdateScanCodes();
                    if (gmdlStockCodes.Enabled())
                    {
                        gmdlStockCodes.UpdateStockCodes();
                    }
                    if (GlobalInfo.Info.BinTable != gclsInfo.eBinTable.Disable)
                    {
                        gmdlBins.UpdateBins(string.Empty);
                    }
                    gmdlWarehouses.UpdateWarehouses();
                    gmdlUpdate.UpdateQuery();
                    gmdlUpdate.UpdateResources();
                    gmdlUpdate.UpdateLists();
                    gmdlUpdate.UpdateSounds();
                    GlobalInfo.Info.SaveInfo("DataLastUpdated", string.Empty, DateTime.Now.ToString("MM/dd/yyyy HH:mm"), true);
                }
                catch (Exception ex)
                {
                    Window.mBoxError("Update failed: " + ex.Message);
                }
            }
        }

        public gfrmProgram()
        {
            // Both timers start disabled: frm_Activated enables them when needed.
            this.PromptForServiceSettings = new Timer();
            this.PromptForServiceSettings.Interval = 200;
            this.PromptForServiceSettings.Enabled = false;
            this.btnHeight = orgBtnHeight;
            this.btnWidth = orgBtnWidth;
            this.UpdateTimer = new Timer();
            this.UpdateTimer.Interval = 500;
            this.UpdateTimer.Enabled = false;
            this.Load += this.frm_Load;
            this.Deactivate += this.frm_Deactivate;
            this.UpdateTimer.Tick += this.UpdateTimer_Tick;
            this.InitializeComponent();
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(257, 285);
            this.Name = "gfrmProgram";
            this.Text = GlobalInfo.gblSystemName;
            this.ResumeLayout(false);
        }
    }
}
