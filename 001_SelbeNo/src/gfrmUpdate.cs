/*
 * Shows a screen of check boxes, one for each kind of local data that can be refreshed from the
 * server: scan codes, stock codes, bins, warehouses, queries, sounds, resources and the program
 * itself. The Update button runs each ticked item in a fixed order and unticks it as it finishes.
 * The Clear menu wipes the matching local tables or files. After either action, Setup rewrites
 * each box caption with its last-updated text. Form activation hands this form's message control
 * and signal picture to the shared globals.
 */
using System;
using System.Xml.Xsl;
using Microsoft.Win32;
using System.Threading;
namespace SelbeNo
{
    public class gfrmUpdate : System.Windows.Forms.Form
    {
        /// <summary>
        /// The form's own message control, created once in frm_Load; frm_Activated points
        /// GlobalInfo.gblMessage at it each time the form becomes active.
        /// </summary>
        private gcntlMsg msg;
        /// <summary>
        /// Set on the first Load so that the control, menu and caption setup in frm_Load runs only
        /// once per form instance.
        /// </summary>
        private bool frmLoaded;
        private string UpdateFile;
        /// <summary>
        /// Re-entry guard for cbProgram_Clicked, which changes cbProgram itself while it runs.
        /// </summary>
        private bool inCbProgram;
        /// <summary>
        /// Set by UpdateInformation when at least one box was processed; decides between refreshing
        /// captions and showing the "select information" prompt.
        /// </summary>
        private bool oneSelected;

        private void SetupOne(System.Windows.Forms.CheckBox cb, string name)
        {
            SetupOne(cb, name, string.Empty);
        }

        /// <summary>
        /// Names the box and scales its font only while it has no name, so later calls from Setup
        /// after an update or clear don't scale the font again. The caption is the label (or the
        /// key name when no label is given) followed by WhenUpdated for that key.
        /// </summary>
        private void SetupOne(System.Windows.Forms.CheckBox cb, string name, string Text)
        {
            if (string.IsNullOrEmpty(cb.Name))
            {
                cb.Name = "cb" + name;
                cb.Font = System.Drawing.Scaling.Scaled(cb.Font);
            }

            if (string.IsNullOrEmpty(Text))
                Text = name;

            cb.Text = Text + GlobalInfo.Info.WhenUpdated(name);
        }

        /// <summary>
        /// Called after load, after each clear and after an update, so the captions always show the
        /// latest stored update times. The stock-code, bin and program conditions match those in
        /// InitializeComponent, so only boxes placed in the layout get captions.
        /// </summary>
        private void Setup()
        {
            this.SuspendLayout();
            Window.CheckPosition(this);

            SetupOne(this.cbScanCodes, "ScanCodes", "Scan Codes");
            if (gmdlStockCodes.Enabled()) SetupOne(this.cbStockCodes, "StockCodes", "Stock Codes");
            if (GlobalInfo.Info.BinTable != gclsInfo.eBinTable.Disable) SetupOne(this.cbBins, "Bins");
            SetupOne(this.cbWhses, "Warehouses");
            SetupOne(this.cbQuery, "Queries");
            SetupOne(this.cbSounds, "Sounds");
            SetupOne(this.cbResources, "Resources");

            if (GlobalInfo.Info.IsNotNo("AllowUpdate", string.Empty, gclsInfo.eProgram.eUnknown))
            {
                SetupOne(this.cbProgram, "Program");
                // Replaces the WhenUpdated caption SetupOne just wrote with the build date from
                // ProgramLastUpdated.
                this.cbProgram.Text = ProgramLastUpdated();
            }
            this.ResumeLayout(true);
        }

        private void cbProgram_Clicked(object sender, System.EventArgs e)
        {
            // Unticking the box below changes cbProgram while the handler is still running; the
            // flag makes any nested call return at once instead of repeating the logon check.
            if (inCbProgram) return;
            inCbProgram = true;
            try
            {
                if (cbProgram.Checked)
                {
                    GlobalInfo.gblMessage.ShowMessage("Checking credentials...");
                    // Ticking Program needs a valid logon; if the check fails the tick is taken
                    // back at once.
                    if (!GlobalInfo.SYSPRO.CheckLogon())
                    {
                        cbProgram.Checked = false;
                        return;
                    }
                }
                else
                {
                    // Restores the program date caption when the box is unticked.
                    cbProgram.Text = ProgramLastUpdated();
                }

            }
            finally
            {
                inCbProgram = false;
            }
        }

        /// <summary>
        /// Keeps only the text before the first '(' of the fixed date string and parses it with the
        /// invariant culture. It then formats the date as two-digit month, two-digit day and
        /// four-digit year, so month 3 prints as 03. The result is wrapped as "Program ( ... )".
        /// </summary>
        private string ProgramLastUpdated()
        {
            string l_message = string.Empty;
            string[] l_parts;

            l_message = "Program ( ";
            l_parts = "October 29, 2025".Split('(');
            var dt = System.Convert.ToDateTime(l_parts[0], System.Globalization.CultureInfo.InvariantCulture);
            l_message = l_message + dt.ToString("MM/dd/yyyy") + " )";
            return l_message;
        }

        #region event handlers

        /// <summary>
        /// The four layout panels must exist before InitializeComponent, which sets their margins
        /// and adds controls to them. Creating them afterwards would fail with a null reference.
        /// </summary>
        public gfrmUpdate()
        {
            UpdateFile = string.Empty;

            llMain = new System.Windows.Forms.LinearLayoutPanel(System.Windows.Forms.Orientation.Vertical);
            llMain.BackColor = GlobalInfo.gblBackColor;
            llUpdates = new System.Windows.Forms.LinearLayoutPanel(System.Windows.Forms.Orientation.Vertical);
            llUpdates.BackColor = GlobalInfo.gblBackColor;
            llCommands = new System.Windows.Forms.LinearLayoutPanel(System.Windows.Forms.Orientation.Horizontal);
            llCommands.BackColor = GlobalInfo.gblBackColor;
            llSignal = new System.Windows.Forms.LinearLayoutPanel(System.Windows.Forms.Orientation.Horizontal);
            llSignal.BackColor = GlobalInfo.gblBackColor;

            Load += frm_Load;
            Deactivate += frm_Deactivate;
            Closed += frm_Closed;

            InitializeComponent();
        }

        /// <summary>
        /// The early return skips the handover when this form is already current, so a message it
        /// is showing stays up. On a switch from another form, any message is hidden and this form
        /// becomes the return form.
        /// </summary>
        private void frm_Activated(object sender, System.EventArgs e)
        {
            if (gmdlMain.Exiting) return;
            // The shared network indicator draws into this form's picture only while the form is
            // active; frm_Deactivate detaches it.
            NetworkStatus.Image = this.imgSignal;
            llCommands.RefreshLayout();
            GlobalInfo.gblMessage.Msg = this.msg;

            if (gmdlMain.CurrentForm == this.Name)
                return;
            GlobalInfo.gblMessage.HideMessage();
            gmdlMain.CurrentForm = this.Name;
            gmdlMain.ReturnForm = this;
        }

        /// <summary>
        /// A closed screen is no form to return to.
        /// </summary>
        private void frm_Closed(object sender, System.EventArgs e)
        {
            if (gmdlMain.ReturnForm == this) gmdlMain.ReturnForm = null;
        }

        private void frm_Deactivate(object sender, System.EventArgs e)
        {
            if (gmdlMain.Exiting) return;
            NetworkStatus.Image = null;
        }

        private void frm_Load(object sender, System.EventArgs e)
        {
            {
                if (frmLoaded) return;
                frmLoaded = true;
                // Everything from here to the end of the block runs once per form, guarded by
                // frmLoaded.
                Window.GlobalFormSetup(this);

                msg = new gcntlMsg();
                msg.Visible = false;
                Controls.Add(msg);
                msg.Setup();

                // Every Clear submenu item shares MenuClr_Click, which chooses what to wipe by
                // comparing the item's Text.
                MenuClr = gmdlMenus.AddTransaltedToMenu(this, "Clear");
                EventHandler h = MenuClr_Click;
                gmdlMenus.AddTranslatedToSubMenu(MenuClr, "Scan Codes", h);
                gmdlMenus.AddTranslatedToSubMenu(MenuClr, "Stock Codes", h);
                if (GlobalInfo.Info.BinTable != gclsInfo.eBinTable.Disable) gmdlMenus.AddTranslatedToSubMenu(MenuClr, "Bins", h);
                gmdlMenus.AddTranslatedToSubMenu(MenuClr, "Warehouses", h);
                gmdlMenus.AddTranslatedToSubMenu(MenuClr, "Queries", h);
                gmdlMenus.AddTranslatedToSubMenu(MenuClr, "Sounds", h);
                gmdlMenus.AddTranslatedToSubMenu(MenuClr, "Resources", h);
                gmdlMenus.AddTranslatedToSubMenu(MenuClr, "All", h);

                var l_upds = gmdlMenus.AddTransaltedToMenu(this, "Download");
                gmdlMenus.AddTranslatedToSubMenu(l_upds, "Program Update", h);

                gmdlMenus.AddServices(this, false);
                gmdlMenus.AddHelp(this);
                // Activated is hooked only after the message control exists, which frm_Activated
                // hands to gblMessage. It is then called directly so this first showing gets the
                // same state.
                Activated += frm_Activated;

                frm_Activated(sender, e);
                this.Setup();
            }
        }


        private void MenuClr_Click(object sender, System.EventArgs e)
        {
            // The comparisons use non-short-circuit | on bools, so both sides are evaluated; "All"
            // matches every block below, clearing everything in turn.
            var mi = (System.Windows.Forms.MenuItem)sender;
            if (mi.Text == "Scan Codes" | mi.Text == "All")
            {
                GlobalInfo.Codes.ClearTable();
                // Clearing a table also blanks its "Updated" entry, so the caption's WhenUpdated
                // text reflects the cleared state.
                GlobalInfo.Info.SaveInfo("Updated", "ScanCodes", string.Empty, true);
                // The scan-code and stock-code blocks also blank the stored LastKey for that table
                // along with the rows.
                GlobalInfo.Info.SaveInfo("ScanCodes", gclsInfo.eProgram.eUniversal, "LastKey", string.Empty, true);
            }

            if (mi.Text == "Stock Codes" | mi.Text == "All")
            {
                GlobalInfo.StockLookup.ClearTable();
                GlobalInfo.Info.SaveInfo("Updated", "StockCodes", string.Empty, true);
                GlobalInfo.Info.SaveInfo("StockCodes", gclsInfo.eProgram.eUniversal, "LastKey", string.Empty, true);
            }

            if (mi.Text == "Bins" | mi.Text == "All")
            {
                GlobalInfo.BinLookup.ClearTable();
                GlobalInfo.Info.SaveInfo("Updated", "Bins", string.Empty, true);
            }

            if (mi.Text == "Warehouses" | mi.Text == "All")
            {
                GlobalInfo.WhseLookup.ClearTable();
                GlobalInfo.Info.SaveInfo("Updated", "Warehouses", string.Empty, true);
            }

            if (mi.Text == "Queries" | mi.Text == "All")
            {
                // Queries, sounds and resources live as files, so clearing deletes files of the
                // listed extensions from the matching directory instead of a table.
                gmdlUpdate.ClearFiles(gmdlMain.QueryDir, new string[] { "css", "xsl" });
            }

            if (mi.Text == "Sounds" | mi.Text == "All")
            {
                gmdlUpdate.ClearFiles(gmdlMain.SoundsDir, new string[] { "wav" });
            }

            if (mi.Text == "Resources" | mi.Text == "All")
            {
                gmdlUpdate.ClearFiles(gmdlMain.ResourceDir, new string[] { "txt", "lbl", "xml" });
            }

            // Refreshes the captions so the cleared items show their new update state.
            Setup();
        }

        private void UpdateAsync()
        {
            if (cbScanCodes.Checked)
            {
                new Thread(() =>
                {
                    oneSelected = true;
                    gmdlCodes.UpdateScanCodes();
                    cbScanCodes.Checked = false;
                    UpdateAsync();
                }).Start();
            }
            else if (cbStockCodes.Checked)
            {
                new Thread(() =>
                {
                    oneSelected = true;
                    gmdlStockCodes.UpdateStockCodes();
                    cbStockCodes.Checked = false;
                    UpdateAsync();
                }).Start();
            }
            else if (cbBins.Checked)
            {
                new Thread(() =>
                {
                    oneSelected = true;
                    gmdlBins.UpdateBins(string.Empty);
                    cbBins.Checked = false;
                    UpdateAsync();
                }).Start();
            }
            else if (cbWhses.Checked)
            {
                new Thread(() =>
                {
                    oneSelected = true;
                    gmdlWarehouses.UpdateWarehouses();
                    cbWhses.Checked = false;
                    UpdateAsync();
                }).Start();
            }
            else if (cbQuery.Checked)
            {
                new Thread(() =>
                {
                    oneSelected = true;
                    gmdlUpdate.UpdateQuery();
                    cbQuery.Checked = false;
                    UpdateAsync();
                }).Start();
            }
            else if (cbResources.Checked)
            {
                new Thread(() =>
                {
                    oneSelected = true;
                    gmdlUpdate.UpdateResources();
                    gmdlUpdate.UpdateLists();
                    cbResources.Checked = false;
                    UpdateAsync();
                }).Start();
            }
            else if (cbSounds.Checked)
            {
                new Thread(() =>
                {
                    oneSelected = true;
                    gmdlUpdate.UpdateSounds();
                    cbSounds.Checked = false;
                    UpdateAsync();
                }).Start();
            }
            else if (cbProgram.Checked)
            {
                new Thread(() =>
                {
                    if (GlobalInfo.Info.CheckPassword("PRG-UPD", "Program Update Restricted", false))
                        if (gmdlUpdate.UpdateSystem(true))
                        {
                            DialogResult = System.Windows.Forms.DialogResult.Cancel;
                            Close();
                        }
                }).Start();
            }
            else if (oneSelected)
            {
                Setup();
            }
            else
            {
                Window.mBox("Please select information to update", "System Update");
            }
        }

        private void SetCheckAsync(System.Windows.Forms.CheckBox chk, bool value)
        {
            chk.Checked = value;
        }


        private void btnUpdate_Click(object sender, System.EventArgs e)
        {
            // Both the server setting and a valid logon are required before any download starts.
            if (!GlobalInfo.SYSPRO.ServerSet)
            {
                Window.mBoxError("Server connection has not been setup!");
                return;
            }

            if (!GlobalInfo.SYSPRO.CheckLogon())
                return;

            GlobalInfo.gblMessage.ShowMessage("Retrieving Settings");
            // Registration checking is turned off only for the span of UpdateInformation and
            // turned back on right after it returns.
            GlobalInfo.SYSPRO.DisableRegistrationCheck();
            UpdateInformation();
            GlobalInfo.SYSPRO.EnableRegistrationCheck();
            GlobalInfo.gblMessage.HideMessage();
        }

        private void UpdateInformation()
        {
            // Reset here so each click reports based only on the boxes ticked for this run.
            oneSelected = false;
            if (cbScanCodes.Checked)
            {
                oneSelected = true;
                gmdlCodes.UpdateScanCodes();
                cbScanCodes.Checked = false;
            }

            if (cbStockCodes.Checked)
            {
                oneSelected = true;
                gmdlStockCodes.UpdateStockCodes();
                cbStockCodes.Checked = false;
            }

            if (cbBins.Checked)
            {
                oneSelected = true;
                gmdlBins.UpdateBins(string.Empty);
                cbBins.Checked = false;
            }

            if (cbWhses.Checked)
            {
                oneSelected = true;
                gmdlWarehouses.UpdateWarehouses();
                cbWhses.Checked = false;
            }

            if (cbQuery.Checked)
            {
                oneSelected = true;
                gmdlUpdate.UpdateQuery();
                cbQuery.Checked = false;
            }

            if (cbResources.Checked)
            {
                oneSelected = true;
                gmdlUpdate.UpdateResources();
                gmdlUpdate.UpdateLists();
                cbResources.Checked = false;
            }

            if (cbSounds.Checked)
            {
                oneSelected = true;
                gmdlUpdate.UpdateSounds();
                cbSounds.Checked = false;
            }

            // Program update runs last and needs the PRG-UPD password first. If UpdateSystem
            // reports success, the form closes with Cancel and returns at once, skipping the
            // caption refresh and prompt below.
            if (cbProgram.Checked)
            {
                if (GlobalInfo.Info.CheckPassword("PRG-UPD", "Program Update Restricted", false))
                    if (gmdlUpdate.UpdateSystem(true))
                    {
                        DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        Close();
                        return;
                    }
            }

            // Reached when no program update closed the form; with nothing ticked the user is
            // prompted instead.
            if (oneSelected)
            {
                Setup();
            }
            else
            {
                Window.mBox("Please select information to update", "System Update");
            }
        }
        #endregion

        #region Designer
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.LinearLayoutPanel llMain;

        internal System.Windows.Forms.LinearLayoutPanel llUpdates;

        internal System.Windows.Forms.LinearLayoutPanel llCommands;

        internal System.Windows.Forms.LinearLayoutPanel llSignal;

        internal System.Windows.Forms.Button btnExit;

        internal System.Windows.Forms.Label lblHeader;

        internal System.Windows.Forms.Button btnUpdate;

        internal System.Windows.Forms.Label lblInfo;

        internal System.Windows.Forms.CheckBox cbScanCodes;

        internal System.Windows.Forms.CheckBox cbStockCodes;

        internal System.Windows.Forms.CheckBox cbBins;

        internal System.Windows.Forms.CheckBox cbWhses;

        internal System.Windows.Forms.CheckBox cbQuery;

        internal System.Windows.Forms.CheckBox cbResources;

        internal System.Windows.Forms.CheckBox cbSounds;

        internal System.Windows.Forms.CheckBox cbProgram;

        internal System.Windows.Forms.Button btnProgram;

        internal System.Windows.Forms.PictureBox imgSignal;
        internal System.Windows.Forms.MenuItem MenuClr;
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls with scaled sizes and fonts and translated text. llMain stacks the
        /// header, the scrolling list of check boxes, the info line and the command row, and the
        /// check-box list takes the remaining height. Each box row is 1.5 times the header height,
        /// and the list is indented by twice that height. If the header is 18 high, rows are 27 and
        /// the indent is 36. btnExit closes the form through its OK DialogResult.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnExit = new System.Windows.Forms.Button();
            this.lblHeader = new System.Windows.Forms.Label();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.lblInfo = new System.Windows.Forms.Label();
            this.cbScanCodes = new System.Windows.Forms.CheckBox();
            this.cbStockCodes = new System.Windows.Forms.CheckBox();
            this.cbBins = new System.Windows.Forms.CheckBox();
            this.cbWhses = new System.Windows.Forms.CheckBox();
            this.cbQuery = new System.Windows.Forms.CheckBox();
            this.cbResources = new System.Windows.Forms.CheckBox();
            this.cbSounds = new System.Windows.Forms.CheckBox();
            this.cbProgram = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnExit
            // 
            this.btnExit.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnExit.Location = new System.Drawing.Point(139, 242);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(68, 23));
            this.btnExit.Font = System.Drawing.Scaling.Scaled(this.btnExit.Font);
            this.btnExit.TabIndex = 14;
            this.btnExit.Text = GlobalInfo.Translation.Translate(R.gcExit);
            // 
            // lblHeader
            // 
            this.lblHeader.Location = new System.Drawing.Point(13, 3);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(152, 18));
            this.lblHeader.Font = System.Drawing.Scaling.Scaled(this.lblHeader.Font);
            this.lblHeader.TabIndex = 31;
            this.lblHeader.Text = GlobalInfo.Translation.Translate("Select information to update") + " :";
            // 
            // btnUpdate
            // 
            this.btnUpdate.Location = new System.Drawing.Point(39, 242);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(68, 23));
            this.btnUpdate.Font = System.Drawing.Scaling.Scaled(this.btnUpdate.Font);
            this.btnUpdate.TabIndex = 30;
            this.btnUpdate.Text = GlobalInfo.Translation.Translate("Update");
            this.btnUpdate.Click += btnUpdate_Click;
            // 
            // lblInfo
            // 
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(149, 16));
            this.lblInfo.Font = System.Drawing.Scaling.Scaled(this.lblInfo.Font);
            this.lblInfo.TabIndex = 33;
            this.lblInfo.Text = "    " + "(" + ") " + GlobalInfo.Translation.Translate("Indicates when last updated");
            this.imgSignal = NetworkStatus.CreateImage();

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(265, 303);
            llUpdates.LayoutMargin = new System.Windows.Forms.Padding(lblHeader.Height * 2, 0, 0, 0);
            this.llMain.Name = "llMain";
            var tallFactor = (int)(lblHeader.Height * 1.5);
            llUpdates.AddControl(this.cbScanCodes, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Percent, 100, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, tallFactor);
            if (gmdlStockCodes.Enabled()) llUpdates.AddControl(this.cbStockCodes, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Percent, 100, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, tallFactor);
            if (GlobalInfo.Info.BinTable != gclsInfo.eBinTable.Disable) llUpdates.AddControl(this.cbBins, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Percent, 100, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, tallFactor);
            llUpdates.AddControl(this.cbWhses, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Percent, 100, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, tallFactor);
            llUpdates.AddControl(this.cbQuery, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Percent, 100, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, tallFactor);
            llUpdates.AddControl(this.cbSounds, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Percent, 100, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, tallFactor);
            llUpdates.AddControl(this.cbResources, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Percent, 100, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, tallFactor);
            if (GlobalInfo.Info.IsNotNo("AllowUpdate", string.Empty, gclsInfo.eProgram.eUnknown)) llUpdates.AddControl(this.cbProgram, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Percent, 100, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, tallFactor);

            llSignal.LayoutMargin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            llSignal.AddControl(imgSignal, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, imgSignal.Width + GlobalInfo.HeightBorder, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, imgSignal.Height + GlobalInfo.HeightBorder);
            llSignal.Dock = System.Windows.Forms.DockStyle.Right;

            llCommands.LayoutMargin = new System.Windows.Forms.Padding(lblHeader.Height / 2, 0, lblHeader.Height / 2, lblHeader.Height / 4);
            llCommands.Dock = System.Windows.Forms.DockStyle.Bottom;
            llCommands.AddControl(this.btnUpdate, System.Windows.Forms.LinearLayoutPanel.LayoutModes.FillEvenly, 0, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, btnExit.Height);
            llCommands.AddControl(this.btnExit, System.Windows.Forms.LinearLayoutPanel.LayoutModes.FillEvenly, 0, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, btnExit.Height);
            llCommands.AddControl(llSignal, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, imgSignal.Width + GlobalInfo.HeightBorder, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, imgSignal.Height + GlobalInfo.HeightBorder);
            llCommands.Height = btnExit.Height;
            var tmp = llCommands.Left;
            llUpdates.AutoScroll = true;

            llMain.Dock = System.Windows.Forms.DockStyle.Fill;
            llMain.AddControl(this.lblHeader, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Percent, 100, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, lblHeader.Height);
            llMain.AddControl(llUpdates, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Percent, 100, System.Windows.Forms.LinearLayoutPanel.LayoutModes.FillEvenly, 0);
            llMain.AddControl(this.lblInfo, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Percent, 100, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, lblInfo.Height);
            llMain.AddControl(llCommands, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Percent, 100, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, btnExit.Height + lblHeader.Height);
            this.Controls.Add(llMain);

            this.Name = "gfrmUpdate";
            this.Text = GlobalInfo.gblSystemName;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
