/*
 * Runs a settings screen with a header and a panel holding two buttons, driven by a ControlChain.
 * Each activation rebuilds the chain in SetupForm, marks the form active, lays out the controls
 * and records the form's Name in gmdlMain.CurrentForm. The chain's Post, Reset and Close events
 * act only while CurrentForm matches this form. Post closes with OK, Close closes with Cancel, and
 * Reset sends focus back to the start of the chain. Resizes are ignored until the first
 * activation; after that the size is saved and the layout rerun.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelbeNo
{
    public class gfrmSettings : FormBase
    {
        internal Label lblHeader;
        internal Panel PanelEntry;
        internal Button bntResetGrids;
        internal Button bntResetForms;

        private void InitializeComponent()
        {
            this.lblHeader = new System.Windows.Forms.Label();
            this.PanelEntry = new System.Windows.Forms.Panel();
            this.bntResetGrids = new System.Windows.Forms.Button();
            this.bntResetForms = new System.Windows.Forms.Button();
            this.PanelEntry.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblHeader
            // 
            this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblHeader.Location = new System.Drawing.Point(0, 11);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(240, 20);
            this.lblHeader.TabIndex = 26;
            this.lblHeader.Text = GlobalInfo.Translation.Translate("Settings");
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // bntResetGrids
            // 
            this.bntResetGrids.Location = new System.Drawing.Point(1, 1);
            this.bntResetGrids.Name = "bntResetGrids";
            this.bntResetGrids.Text = GlobalInfo.Translation.Translate("Reset Grids");
            this.bntResetGrids.Size = new Size((int)(100f * GlobalInfo.gblDisplayFactor.Width), (int)(25f * GlobalInfo.gblDisplayFactor.Height));
            //
            // bntResetForms
            //
            this.bntResetForms.Location = new System.Drawing.Point(1, 1);
            this.bntResetForms.Name = "bntResetForms";
            this.bntResetForms.Text = GlobalInfo.Translation.Translate("Reset Forms");
            this.bntResetForms.Size = new Size((int)(100f * GlobalInfo.gblDisplayFactor.Width), (int)(25f * GlobalInfo.gblDisplayFactor.Height));
            // 
            // PanelEntry
            // 
            this.PanelEntry.Controls.Add(this.bntResetGrids);
            this.PanelEntry.Controls.Add(this.bntResetForms);
            this.PanelEntry.Location = new System.Drawing.Point(1, 1);
            this.PanelEntry.Name = "PanelEntry";
            this.PanelEntry.Size = new Size((int)(237f * GlobalInfo.gblDisplayFactor.Width), (int)(25f * GlobalInfo.gblDisplayFactor.Height));
            this.PanelEntry.TabIndex = 55;
            // 
            // gfrmSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.lblHeader);
            this.Controls.Add(this.PanelEntry);
            this.Name = "gfrmSettings";
            this.Text = GlobalInfo.gblSystemName;
            this.PanelEntry.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #region Private Locals
        /// <summary>
        /// Stays false until the first Activated. Resize is hooked before InitializeComponent sets
        /// ClientSize, and this flag stops that early Resize from laying out or saving the form.
        /// </summary>
        private bool bActive = false;
        /// <summary>
        /// Passed by ref to Window.Save, which may update it between resizes.
        /// </summary>
        private bool bMaximized = false;
        #endregion
        #region Public Methods
        public gfrmSettings() : base(GlobalInfo.gblProgram)
        {
            Load += gfrmSettings_Load;
            Activated += gfrmSettings_Activated;
            Resize += frm_Resize;
            InitializeComponent();
        }
        #endregion

        #region Private Fields

        private ControlChain withEventsField_cChain;
        /// <summary>
        /// Reassigning the chain moves the Post, Reset and Close subscriptions. Setting it to null
        /// in SetupForm detaches the old chain before the new one is created, so handlers never
        /// fire twice.
        /// </summary>
        private ControlChain cChain
        {
            get { return withEventsField_cChain; }
            set
            {
                if (withEventsField_cChain != null)
                {
                    withEventsField_cChain.Post -= cChain_Post;
                    withEventsField_cChain.Reset -= cChain_Reset;
                    withEventsField_cChain.Close -= cChain_Close;
                }

                withEventsField_cChain = value;
                if (withEventsField_cChain != null)
                {
                    withEventsField_cChain.Post += cChain_Post;
                    withEventsField_cChain.Reset += cChain_Reset;
                    withEventsField_cChain.Close += cChain_Close;
                }
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Runs on every activation, so the previous chain's panel is removed and the chain
        /// disposed first; otherwise each activation would stack another panel and set of buttons.
        /// The header is placed first because the new panel is positioned below it.
        /// </summary>
        private void SetupForm()
        {
            Window.Top(lblHeader);

            if (cChain != null)
            {
                this.Controls.Remove(cChain.MainPanel);
                cChain.Dispose();
                cChain = null;
            }
            cChain = new ControlChain(this);

            //Create a panel below the header
            this.Controls.Add(cChain.CreateMainPanel(Window.Below(lblHeader)));

            //Set the Prompt for the GO button
            cChain.PostButtonText = R.gcAccept;
            cChain.ExitButtonText = "Cancel";

            //Create the buttons most likely to be used - include a Close button
            this.Controls.Add(cChain.AddButtons());

            // Setups focus and such to start with the first thing in chain
            cChain.FirstFocus();
            cChain.ForceFocus();
        }

        //Return focus to the start of the chain. Call if Reset Keyed
        private void Clear()
        {
            cChain.FirstFocus();
            cChain.ForceFocus();
        }

        /// <summary>
        /// Window.Save runs before ResizeForm, so the saved size reflects the resize just made.
        /// </summary>
        private void frm_Resize(object sender, EventArgs e)
        {
            if (!bActive)
                return;

            Window.Save(this, ref bMaximized);
            ResizeForm();
        }

        private void frm_ResizeEnd(object sender, EventArgs e)
        {
            if (!bActive)
                return;

            Window.Save(this);
        }

        /// <summary>
        /// Order matters: the header is placed before the panel goes below it, and the Grids button
        /// is centered before the Forms button goes below it. The panel's height is then set to the
        /// Forms button's bottom so it encloses both buttons.
        /// </summary>
        private void ResizeForm()
        {
            if (!bActive)
                return;

            Window.Top(lblHeader);
            Window.Center(lblHeader);
            PanelEntry.Top = Window.Below (lblHeader);
            Window.Center(PanelEntry);
            Window.Center(bntResetGrids);
            Window.Center(bntResetForms);
            bntResetForms.Top = Window.Below(bntResetGrids);
            PanelEntry.Height = bntResetForms.Bottom;
        }
        #endregion
        #region Form/Control Events
        /// <summary>
        /// bActive is set after SetupForm but before ResizeForm, because ResizeForm does nothing
        /// while it is false. CurrentForm is set last and is what the chain handlers compare
        /// against.
        /// </summary>
        private void gfrmSettings_Activated(object sender, EventArgs e)
        {
            SetupForm();
            bActive = true;
            ResizeForm();
            gmdlMain.CurrentForm = this.Name;
        }

        private void gfrmSettings_Load(object sender, EventArgs e)
        {
            Window.GlobalFormSetup(this);
        }

        private void cChain_Post()
        {
            // Chain events are ignored unless this form is the one recorded as current.
            if (gmdlMain.CurrentForm != Name)
                return;

            DialogResult = DialogResult.OK;
            Close();
        }

        private void cChain_Reset()
        {
            if (gmdlMain.CurrentForm != Name)
                return;

            Clear();
        }

        private void cChain_Close()
        {
            if (gmdlMain.CurrentForm != Name)
                return;

            DialogResult = DialogResult.Cancel;
            Close();
        }
        #endregion
        #region Delegates

        private delegate void CallPost();
        #endregion
        #region Class Methods

        //-----<summary>
        //Return whether this options is valid should it be required. If not
        //supplied the return False
        //-----</summary>
        private bool OptionValid(int Item, string Info)
        {
            // The option passes when it is not required, or when Info has non-space text.
            // Otherwise an error naming the option's Prompt is shown and false is returned.
            if (!GlobalInfo.Options.OptionalItem(Item).Required || Info.Trim().Length > 0)
                return true;

            Window.mBoxError(GlobalInfo.Options.OptionalItem(Item).Prompt + " Required", GlobalInfo.gblSystemName);
            return false;
        }
        #endregion
    }
}
