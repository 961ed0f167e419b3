/*
 * Runs a modal dialog that asks for a customer value and an optional second value. GetInfo sets
 * the captions and starting values, hides the second box when its caption is empty, calls Reset to
 * fill the boxes and place focus, and then shows the form. Leaving the first box runs the customer
 * check: the box either keeps a rewritten value or is cleared and keeps focus. Enter in either
 * box, or the Accept button, leads to Accept, which closes with OK only when the first box is not
 * blank. The values stay in tb1.Text and tb2.Text after the form closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Scaling = System.Drawing.Scaling;

namespace SelbeNo
{
    public class gfrmCreate : Form
    {
        /// <summary>
        /// Captions and starting values kept from GetInfo; Reset reloads the boxes from sInfo1 and
        /// sInfo2, and Accept uses sLabel1 in its "Required" message.
        /// </summary>
        private string sLabel1;
        private string sLabel2;
        private string sInfo1;
        private string sInfo2;

        /// <summary>
        /// The layout panels must exist before InitializeComponent, because it adds controls to
        /// them. Validating is hooked only after it, because tb1 is created inside
        /// InitializeComponent.
        /// </summary>
        public gfrmCreate()
        {
            this.llMain = new LinearLayoutPanel(Orientation.Vertical) { BackColor = GlobalInfo.gblBackColor };
            this.llSub1 = new LinearLayoutPanel(Orientation.Horizontal) { BackColor = GlobalInfo.gblBackColor };
            this.llSub2 = new LinearLayoutPanel(Orientation.Horizontal) { BackColor = GlobalInfo.gblBackColor };
            this.llCommands = new LinearLayoutPanel(Orientation.Vertical) { BackColor = GlobalInfo.gblBackColor };
            this.Load += new System.EventHandler(this.gfrmCreate_Load);
            this.Activated += new System.EventHandler(this.gfrmCreate_Activated);
            InitializeComponent();
            this.tb1.Validating += new CancelEventHandler(this.tb1_Validating);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.lbl1 = new System.Windows.Forms.Label();
            this.tb1 = new SelbeNo.myControls.myTextbox(SelbeNo.eFieldType.Customer, string.Empty, string.Empty, 0);
            this.tb2 = new System.Windows.Forms.TextBox();
            this.lbl2 = new System.Windows.Forms.Label();
            this.btnAccept = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();

            this.SuspendLayout();

            // Prompt 1
            this.lbl1.Name = "lbl1";
            this.lbl1.Size = Scaling.Scaled(new Size(77, 20));
            this.lbl1.TabIndex = 9;
            this.lbl1.TextAlign = System.Drawing.ContentAlignment.TopLeft;

            // Entry Field 1
            this.tb1.Location = new Point(123, 60);
            this.tb1.Name = "tb1";
            this.tb1.Size = Scaling.Scaled(new Size(77, 20));
            this.tb1.TabIndex = 1;
            ControlChain.SetNumeric(this.tb1, GlobalInfo.Info.CustomerKey.Key);

            // Entry Field 2
            this.tb2.Location = new Point(123, 100);
            this.tb2.Name = "tb2";
            this.tb2.Size = Scaling.Scaled(new Size(107, 20));
            this.tb2.TabIndex = 3;

            // Prompt 2
            this.lbl2.Location = new Point(10, 102);
            this.lbl2.Name = "lbl2";
            this.lbl2.Size = Scaling.Scaled(new Size(107, 20));
            this.lbl2.TabIndex = 8;
            this.lbl2.TextAlign = System.Drawing.ContentAlignment.TopLeft;

            // Button 1
            this.btnAccept.Location = new Point(65, 156);
            this.btnAccept.Name = "btnAccept";
            this.btnAccept.Size = Scaling.Scaled(new Size(109, 22));
            this.btnAccept.TabIndex = 5;
            this.btnAccept.Text = GlobalInfo.Translation.Translate(R.gcAccept);

            // Button 2
            this.btnReset.Location = new Point(65, 192);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = Scaling.Scaled(new Size(109, 20));
            this.btnReset.TabIndex = 6;
            this.btnReset.Text = GlobalInfo.Translation.Translate(R.gcReset);

            // Cancel Button
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(65, 228);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = Scaling.Scaled(new Size(109, 20));
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = GlobalInfo.Translation.Translate(R.gcCancel);

            // Form
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = Scaling.Scaled(new Size(240, 268));
            this.ControlBox = false;
            this.Font = GlobalInfo.gblFont;
            this.Text = GlobalInfo.gblSystemName;

            // Main Panel (Top to Bottom)
            this.llMain.LayoutMargin = System.Windows.Forms.Scaling.Scaled(new Padding(3, 30, 3, 0));
            this.llCommands.Dock = DockStyle.Bottom;
            this.llCommands.LayoutMargin = new Padding(this.btnAccept.Height / 2);
            
            this.llCommands.AddControl(this.btnAccept, LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, this.tb1.Height);
            this.llCommands.AddControl(this.btnReset, LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, this.btnAccept.Height);
            this.llCommands.AddControl(this.btnCancel, LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, this.btnAccept.Height);

            this.llMain.Dock = DockStyle.Fill;
            this.llSub1.AddControl(this.lbl1, LinearLayoutPanel.LayoutModes.Percent, 30, LinearLayoutPanel.LayoutModes.Fixed, this.lbl1.Height);
            this.llSub1.AddControl(this.tb1, LinearLayoutPanel.LayoutModes.Percent, 70, LinearLayoutPanel.LayoutModes.Fixed, this.tb1.Height);
            this.llSub2.AddControl(this.lbl2, LinearLayoutPanel.LayoutModes.Percent, 30, LinearLayoutPanel.LayoutModes.Fixed, this.lbl2.Height);
            this.llSub2.AddControl(this.tb2, LinearLayoutPanel.LayoutModes.Percent, 70, LinearLayoutPanel.LayoutModes.Fixed, this.tb2.Height);
            this.llMain.AddControl(this.llSub1, LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, this.lbl1.Height * 2);
            this.llMain.AddControl(this.llSub2, LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, this.lbl1.Height * 2);
            this.llMain.AddControl(this.llCommands, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Fixed, this.btnAccept.Height * 5);

            // Setup Form
            this.Controls.Add(this.llMain);
            this.Menu = this.mainMenu1;
            this.Name = "gfrmCreate";
            this.ResumeLayout(false);
        }

        #endregion

        #region Controls

        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;
        internal LinearLayoutPanel llMain;
        internal LinearLayoutPanel llSub1;
        internal LinearLayoutPanel llSub2;
        internal LinearLayoutPanel llCommands;
        internal Label lbl1;
        internal Label lbl2;

        private TextBox withEventsField_tb1;
        /// <summary>
        /// The setter moves the KeyPress handler from the old box to the new one, so Enter handling
        /// follows whatever control is assigned; assigning null just detaches it.
        /// </summary>
        internal TextBox tb1
        {
            get { return withEventsField_tb1; }
            set
            {
                if (withEventsField_tb1 != null)
                {
                    withEventsField_tb1.KeyPress -= tb1_KeyPress;
                }

                withEventsField_tb1 = value;
                if (withEventsField_tb1 != null)
                {
                    withEventsField_tb1.KeyPress += tb1_KeyPress;
                }
            }
        }

        private TextBox withEventsField_tb2;
        internal TextBox tb2
        {
            get { return withEventsField_tb2; }
            set
            {
                if (withEventsField_tb2 != null)
                {
                    withEventsField_tb2.KeyPress -= tb2_KeyPress;
                }

                withEventsField_tb2 = value;
                if (withEventsField_tb2 != null)
                {
                    withEventsField_tb2.KeyPress += tb2_KeyPress;
                }
            }
        }

        private Button withEventsField_btnAccept;
        internal Button btnAccept
        {
            get { return withEventsField_btnAccept; }
            set
            {
                if (withEventsField_btnAccept != null)
                {
                    withEventsField_btnAccept.Click -= btnAccept_Click;
                }

                withEventsField_btnAccept = value;
                if (withEventsField_btnAccept != null)
                {
                    withEventsField_btnAccept.Click += btnAccept_Click;
                }
            }
        }

        private Button withEventsField_btnReset;
        internal Button btnReset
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

        internal Button btnCancel;

        #endregion

        #region Private Methods

        /// <summary>
        /// A value of only spaces counts as blank, so the form stays open with focus on tb1. The
        /// second box is never checked. On success tb1.Text is replaced by
        /// gmdlChecks.DisplayCustomer's result before the form closes with OK.
        /// </summary>
        private void Accept()
        {
            if (tb1.Text.Trim().Length == 0)
            {
                Window.mBox(sLabel1 + " Required", GlobalInfo.gblSystemName);
                tb1.Focus();
                return;
            }

            tb1.Text = gmdlChecks.DisplayCustomer(tb1.Text);
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Focus goes to tb1 when its restored value is empty, otherwise to tb2 when tb2 is shown,
        /// otherwise to Accept. For example, Info1 "" gives tb1; Info1 "17" with no Label2 gives
        /// the Accept button.
        /// </summary>
        private void Reset()
        {
            tb1.Text = sInfo1;
            tb2.Text = sInfo2;
            tb1.Focus();

            if (tb1.Text.Length == 0)
            {
                tb1.Focus();
                return;
            }

            if (tb2.Visible)
            {
                tb2.Focus();
                return;
            }

            btnAccept.Focus();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// When Label2 is "", lbl2 gets no " : " suffix and tb2 is hidden, so Enter in tb1 accepts
        /// straight away. For example, GetInfo("Customer", "", "", "") shows "Customer : " beside
        /// one empty box.
        /// </summary>
        public DialogResult GetInfo(string Label1, string Label2, string Info1, string Info2)
        {
            sLabel1 = Label1;
            sLabel2 = Label2;
            lbl1.Text = sLabel1 + " : ";
            lbl2.Text = sLabel2 + (sLabel2.Length > 0 ? " : " : string.Empty);
            sInfo1 = Info1;
            sInfo2 = Info2;
            tb2.Visible = sLabel2.Length > 0;
            Reset();
            return ShowDialog();
        }

        #endregion

        #region Form/Control Events

        private void btnReset_Click(object sender, EventArgs e)
        {
            Reset();
        }

        private void btnAccept_Click(object sender, EventArgs e)
        {
            Accept();
        }

        /// <summary>
        /// A blank box passes, so the user can still move to Cancel; Accept rejects the blank
        /// later. ValidateCustomer may rewrite the value through ref, and that rewritten text is
        /// put back in the box. On failure, Cancel = true keeps focus here, and the box is cleared
        /// after the error message.
        /// </summary>
        private void tb1_Validating(object sender, CancelEventArgs e)
        {
            string customer = tb1.Text.Trim();
            if (string.IsNullOrEmpty(customer))
            {
                e.Cancel = false;
                return;
            }

            if (gmdlChecks.ValidateCustomer(ref customer))
            {
                e.Cancel = false;
                tb1.Text = customer;
                return;
            }

            e.Cancel = true;
            Window.mBoxError("Invalid Customer: " + customer);
            tb1.Text = string.Empty;
            tb1.Focus();
        }

        /// <summary>
        /// CR and LF are marked handled so the box does not process them as typed keys. Enter moves
        /// on to tb2 when it is visible and accepts otherwise; all other keys pass through
        /// unchanged.
        /// </summary>
        private void tb1_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = false;
            if (e.KeyChar == '\r' || e.KeyChar == '\n')
            {
                e.Handled = true;
                if (tb2.Visible)
                {
                    tb2.Focus();
                    return;
                }
                Accept();
            }
        }

        /// <summary>
        /// Enter in the second box always accepts, because it is the last entry field.
        /// </summary>
        private void tb2_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' || e.KeyChar == '\n')
            {
                e.Handled = true;
                Accept();
                return;
            }
            e.Handled = false;
        }

        /// <summary>
        /// The layout is recomputed on every activation, so panel sizes match the current form
        /// size.
        /// </summary>
        private void gfrmCreate_Activated(object sender, EventArgs e)
        {
            llMain.RefreshLayout();
        }

        private void gfrmCreate_Load(object sender, EventArgs e)
        {
            Window.GlobalFormSetup(this);
        }

        #endregion
    }
}
