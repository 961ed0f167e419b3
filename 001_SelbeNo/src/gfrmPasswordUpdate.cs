/*
 * Dialog that asks for the old password and the new one twice, and on a valid Accept hands back
 * the new password through NewPassword with Cancelled cleared.
 */
using System.Windows.Forms;
using System.Drawing;

namespace SelbeNo
{
    class gfrmPasswordUpdate : Form
    {
        public string NewPassword;
        /// <summary>
        /// Starts true so any close other than a successful Accept reads as cancelled.
        /// </summary>
        public bool Cancelled = true;

        private string UserName;
        private string OldPassword;

        #region Controls
        private Button btnCancel;
        private Button btnAccept;
        private LinearLayoutPanel llMain;
        private LinearLayoutPanel llLine1;
        private LinearLayoutPanel llLine2;
        private LinearLayoutPanel llLine3;
        private LinearLayoutPanel llCommands;
        private Label lblUser;
        private Label lblOldPwd;
        private TextBoxStyled tbOldPwd;
        private Label lblNewPwd1;
        private TextBoxStyled tbNewPwd1;
        private Label lblNewPwd2;
        private TextBoxStyled tbNewPwd2;
        #endregion


        /// <summary>
        /// Keeps the user name and old password for use by the form, so they must be set before
        /// InitializeComponent runs.
        /// </summary>
        public gfrmPasswordUpdate(string userName, string oldPassword)
        {
            UserName = userName;
            OldPassword = oldPassword;

            InitializeComponent();
        }

        /// <summary>
        /// Rows are sized from the scaled Accept button height, with a quarter of it as margin,
        /// e.g. a height of 24 gives a margin of 6.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAccept = new Button();
            this.btnCancel = new Button();
            this.lblUser = new Label();
            this.lblOldPwd = new Label();
            this.lblNewPwd1 = new Label();
            this.lblNewPwd2 = new Label();
            this.tbOldPwd = new TextBoxStyled();
            this.tbNewPwd1 = new TextBoxStyled();
            this.tbNewPwd2 = new TextBoxStyled();

            this.llMain = new LinearLayoutPanel(Orientation.Vertical);
            this.llMain.BackColor = GlobalInfo.gblBackColor;
            this.llCommands = new LinearLayoutPanel(Orientation.Horizontal);
            this.llCommands.BackColor = GlobalInfo.gblBackColor;
            this.llLine1 = new LinearLayoutPanel(Orientation.Horizontal);
            this.llLine1.BackColor = GlobalInfo.gblBackColor;
            this.llLine2 = new LinearLayoutPanel(Orientation.Horizontal);
            this.llLine2.BackColor = GlobalInfo.gblBackColor;
            this.llLine3 = new LinearLayoutPanel(Orientation.Horizontal);
            this.llLine3.BackColor = GlobalInfo.gblBackColor;
            this.SuspendLayout();

            // 
            // Form1
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(238, 240);

            //
            // Prompt with username
            //
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new System.Drawing.Size(234, 52);
            this.lblUser.TabIndex = 0;
            this.lblUser.Text = "Label1";
            this.lblUser.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            // 
            // lblOldPwd
            // 
            this.lblOldPwd.Name = "lblOldPwd";
            this.lblOldPwd.Size = new System.Drawing.Size(234, 52);
            this.lblOldPwd.TabIndex = 1;
            this.lblOldPwd.Text = GlobalInfo.Translation.Translate("Old Password") + ":";
            this.lblOldPwd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbOldPwd
            // 
            this.tbOldPwd.Name = "tbOldPwd";
            this.tbOldPwd.Size = new System.Drawing.Size(181, 20);
            this.tbOldPwd.TabIndex = 2;
            this.tbOldPwd.Text = string.Empty;
            // 
            // lblNewPwd1
            // 
            this.lblNewPwd1.Name = "lblNewPwd1";
            this.lblNewPwd1.Size = new System.Drawing.Size(234, 52);
            this.lblNewPwd1.TabIndex = 1;
            this.lblNewPwd1.Text = GlobalInfo.Translation.Translate("New Password") + ":";
            this.lblNewPwd1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbNewPwd1
            // 
            this.tbNewPwd1.Name = "tbNewPwd1";
            this.tbNewPwd1.Size = new System.Drawing.Size(181, 20);
            this.tbNewPwd1.TabIndex = 2;
            this.tbNewPwd1.Text = string.Empty;
            // 
            // lblNewPwd2
            // 
            this.lblNewPwd2.Name = "lblNewPwd2";
            this.lblNewPwd2.Size = new System.Drawing.Size(234, 52);
            this.lblNewPwd2.TabIndex = 1;
            this.lblNewPwd2.Text = GlobalInfo.Translation.Translate("New Password") + ":";
            this.lblNewPwd2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            // 
            // tbNewPwd2
            // 
            this.tbNewPwd2.Name = "tbNewPwd2";
            this.tbNewPwd2.Size = new System.Drawing.Size(181, 20);
            this.tbNewPwd2.TabIndex = 2;
            this.tbNewPwd2.Text = string.Empty;

            // 
            // btnAccept
            // 
            this.btnAccept.DialogResult = DialogResult.OK;
            this.btnAccept.Name = "btnContinue";
            this.btnAccept.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(100, 24));
            this.btnAccept.TabIndex = 1;
            this.btnAccept.Text = GlobalInfo.Translation.Translate(R.gcAccept);
            this.btnAccept.Enabled = true;
            this.btnAccept.Click += new System.EventHandler(this.btnAccept_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Name = "btnClear";
            this.btnCancel.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(50, 24));
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = GlobalInfo.Translation.Translate(R.gcCancel);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);


            this.Name = "Password Update";
            this.Text = GlobalInfo.Translation.Translate("Password Update");

            //
            // System.Windows.Forms.LinearLayoutPanel
            //
            int iHeight = btnAccept.Height;

            llLine1.LayoutMargin = new Padding((iHeight/4));
            llLine1.AddControl(lblOldPwd, LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, iHeight);
            llLine1.AddControl(tbOldPwd, LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, iHeight);

            llLine2.LayoutMargin = new Padding((iHeight / 4));
            llLine2.AddControl(lblNewPwd1, LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, iHeight);
            llLine2.AddControl(tbNewPwd1, LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, iHeight);

            llLine3.LayoutMargin = new Padding((iHeight / 4));
            llLine3.AddControl(lblNewPwd2, LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, iHeight);
            llLine3.AddControl(tbNewPwd2, LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, iHeight);

            // Setup Commands LinearLayoutPanel
            this.llCommands.Dock = DockStyle.Bottom;
            llCommands.LayoutMargin = new Padding((iHeight/4));
            llCommands.AddControl(btnAccept, LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, iHeight);
            llCommands.AddControl(btnCancel, LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, iHeight);

            // Main Layout Panel
            this.llMain.Dock = System.Windows.Forms.DockStyle.Fill;

            this.llMain.AddControl(this.lblUser, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Fixed, iHeight);
            this.llMain.AddControl(this.llLine1, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Fixed, iHeight);
            this.llMain.AddControl(this.llLine2, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Fixed, iHeight);
            this.llMain.AddControl(this.llLine3, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Fixed, iHeight);
            this.llMain.AddControl(this.llCommands, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Fixed, this.llCommands.Height);
            this.Controls.Add(this.llMain);

            this.ResumeLayout(false);
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            NewPassword = string.Empty;
            Cancelled = true;
            this.Close();
        }

        /// <summary>
        /// The first new-password box is returned once the old password and both new boxes match.
        /// </summary>
        private void btnAccept_Click(object sender, System.EventArgs e)
        {
            if (tbOldPwd.Text != OldPassword || tbNewPwd1.Text != tbNewPwd2.Text)
            {
                // Accept has DialogResult OK, which would close the dialog; setting None keeps it
                // open after a mismatch, and the message box shows the translated form title.
                this.DialogResult = DialogResult.None;
                MessageBox.Show(GlobalInfo.Translation.Translate("Password Update"));
                return;
            }
            NewPassword = tbNewPwd1.Text;
            Cancelled = false;
            this.Close();
        }
    }
}
