/*
 * Shows a dialog that lists system information in a two-column grid, with a continue button and a
 * network signal image along the bottom. The constructor creates the layout panels before
 * InitializeComponent places the grid and command row in them. The Load handler finishes the
 * command row, restores the saved window state and column widths, and refits the value column. On
 * activation as the current form the data is rebound, and the continue button saves column widths
 * before the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelbeNo {
    public class SystemInfo : Form, IWideMode {
        private LinearLayoutPanel llMain;
        private LinearLayoutPanel llCommands;
        internal LinearLayoutPanel llSignal;
        private System.Drawing.Size btnSize;
        private System.ComponentModel.IContainer components = null;
        internal Button btnContinue;
        internal DataGrid dgInfo;
        private PictureBox imgSignal;
        private bool bMaximized;
        private bool SetupForm_FirstTime;

        public bool WideMode { get; set; }

        /// <summary>
        /// These panels and btnSize must exist before InitializeComponent, which sizes the button
        /// from btnSize and adds the grid and command panel to llMain.
        /// </summary>
        public SystemInfo() {

            llMain = new LinearLayoutPanel(Orientation.Vertical);
            llMain.BackColor = GlobalInfo.gblBackColor;
            llCommands = new LinearLayoutPanel(Orientation.Horizontal);
            llCommands.BackColor = GlobalInfo.gblBackColor;
            llSignal = new LinearLayoutPanel(Orientation.Horizontal);
            llSignal.BackColor = GlobalInfo.gblBackColor;
            btnSize = System.Drawing.Scaling.Scaled(new System.Drawing.Size(100, 24));
            SetupForm_FirstTime = true;
            this.Load += new EventHandler(frm_Load);
            this.Activated += new EventHandler(frm_Activated);
            this.Deactivate += new EventHandler(frm_Deactivate);
            InitializeComponent();

        }
        protected override void Dispose(bool disposing) {
            try {
                if (disposing && components != null) {
                    components.Dispose();
                }
            } finally {
                base.Dispose(disposing);
            }
        }
        private void InitializeComponent() {
            this.btnContinue = new Button();
            this.dgInfo = new DataGrid();
            this.SuspendLayout();
            // 
            // btnContinue
            // 
            this.btnContinue.DialogResult = DialogResult.OK;
            this.btnContinue.Location = new System.Drawing.Point(67, 204);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = btnSize;
            this.btnContinue.TabIndex = 5;
            this.btnContinue.Text = GlobalInfo.Translation.Translate(R.gcContinue);
            this.btnContinue.Click += new EventHandler(this.btnExit_Click);
            // 
            // dgInfo
            // 
            this.dgInfo.BackgroundColor = System.Drawing.Color.FromArgb(128, 128, 128);
            this.dgInfo.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgInfo.Location = new System.Drawing.Point(13, 24);
            this.dgInfo.Name = "dgInfo";
            this.dgInfo.RowHeadersVisible = false;
            this.dgInfo.Size = new System.Drawing.Size(212, 174);
            this.dgInfo.TabIndex = 6;
            this.dgInfo.Tag = string.Empty;
            // 
            // SystemInfo
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(238, 240);
            llSignal.LayoutMargin = new Padding(0, 0, 0, 0);
            llMain.Dock = DockStyle.Fill;
            llMain.LayoutMargin = System.Windows.Forms.Scaling.Scaled(new Padding(10, 10, 10, 10));
            llMain.AddControl(dgInfo, LinearLayoutPanel.LayoutModes.Percent, 100,
                                      LinearLayoutPanel.LayoutModes.FillEvenly, 0);
            llMain.AddControl(llCommands, LinearLayoutPanel.LayoutModes.Percent, 100,
                                          LinearLayoutPanel.LayoutModes.Fixed, btnSize.Height);
            this.Controls.Add(llMain);
            this.Name = "SystemInfo";
            this.Text = GlobalInfo.Translation.Translate(R.gcSystemInformation);
            this.ResumeLayout(false);
        }
        private void LoadSystemInfo() {
            this.dgInfo.DataSource = GlobalInfo.GetSystemInfoDV();
            this.Refresh();
        }
        private void SetupForm() {
            dgInfo.RowHeadersVisible = false;
            dgInfo.ColumnHeadersVisible = true;
            dgInfo.Width = this.ClientRectangle.Width - GlobalInfo.WidthBorder * 2;  // Constant from experience
            // The style is built once only, because each call would add another table style while
            // SetupValueWidth always sizes style 0.
            if (SetupForm_FirstTime) {
                SetupTableStyle();
            }
            SetupForm_FirstTime = false;
            SetupValueWidth();

        }
        /// <summary>
        /// Gives the value column whatever width the info column leaves. For example, a grid 212
        /// wide with WidthBorder 2 has 208 usable, so an info column of 69 leaves 139. A table
        /// style must already be at index 0, so SetupTableStyle has to run first.
        /// </summary>
        private void SetupValueWidth() {
            int nWidth = dgInfo.Width - GlobalInfo.WidthBorder * 2;
            dgInfo.TableStyles[0].GridColumnStyles[1].Width = nWidth - dgInfo.TableStyles[0].GridColumnStyles[0].Width;
        }

        private void SetupTableStyle() {
            DataGridTableStyle ts1 = new DataGridTableStyle();
            // The grid applies this style only when its mapping name matches the bound table's
            // name, and each column's mapping name must match a data column.
            ts1.MappingName = "SystemInfo";

            DataGridColumnStyle TextCol = null;
            int nWidth = dgInfo.Width - GlobalInfo.WidthBorder * 2;

            TextCol = new DataGridTextBoxColumn();
            TextCol.MappingName = "Info";
            // The info column starts at a third of the usable width, while the value column starts
            // at the full width and is then trimmed by SetupValueWidth.
            TextCol.Width = nWidth/3;
            TextCol.HeaderText = "Information";
            ts1.GridColumnStyles.Add(TextCol);

            TextCol = new DataGridTextBoxColumn();
            TextCol.MappingName = "Value";
            TextCol.Width = nWidth;
            TextCol.HeaderText = "Value";
            ts1.GridColumnStyles.Add(TextCol);

            dgInfo.TableStyles.Add(ts1);
        }
        private void frm_Load(object sender, EventArgs e) {
            Window.GlobalFormSetup(this);
            SetupForm();
            imgSignal = NetworkStatus.CreateImage();
            llSignal.Dock = DockStyle.Right;
            llSignal.LayoutMargin = new Padding(0, GlobalInfo.HeightBorder * 2, GlobalInfo.HeightBorder, 0);
            llSignal.AddControl(imgSignal, LinearLayoutPanel.LayoutModes.Fixed, imgSignal.Width, 
                                      LinearLayoutPanel.LayoutModes.Fixed, imgSignal.Height);

            llCommands.AddControl(btnContinue, LinearLayoutPanel.LayoutModes.FillEvenly, 0, 
                                            LinearLayoutPanel.LayoutModes.Fixed, btnSize.Height);
            llCommands.AddControl(llSignal, LinearLayoutPanel.LayoutModes.Fixed, 
                                        (imgSignal.Width + (GlobalInfo.HeightBorder * 2)),
                                        LinearLayoutPanel.LayoutModes.Fixed, 
                                        (imgSignal.Height + (GlobalInfo.HeightBorder * 2)));
            // Restoring can change the form size and the column widths, so the value column is
            // refitted afterwards.
            bMaximized = Window.Restore(this);
            if (dgInfo.TableStyles.Count > 0) {
                Window.RestoreColumnWidths(dgInfo.TableStyles[0], this.Name + GlobalInfo.gblSystem);
            }

            SetupValueWidth();
        }
        private void frm_Activated(object sender, EventArgs e) {
            NetworkStatus.Image = imgSignal;
            if (gmdlMain.CurrentForm == this.Name) return;   // Do not do this more than once
            gmdlMain.CurrentForm = this.Name;
            LoadSystemInfo();
            SetupForm();
        }
        private void frm_Deactivate(object sender, EventArgs e) {
            NetworkStatus.ClearImage();
        }

        /// <summary>
        /// The OK DialogResult closes a modal dialog after this handler runs; widths are saved
        /// under the same key frm_Load restores from.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e) {
            if (dgInfo.TableStyles.Count > 0) {
                Window.SaveColumnWidths(dgInfo.TableStyles[0], this.Name + GlobalInfo.gblSystem);
            }
        }
    }
}
