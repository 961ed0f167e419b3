namespace SelbeNo
{
    partial class gfrmRF
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.LblURL = new System.Windows.Forms.Label();
            this.txtURL = new System.Windows.Forms.TextBox();
            this.lblUser = new System.Windows.Forms.Label();
            this.txtUser = new System.Windows.Forms.TextBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtCompany = new System.Windows.Forms.TextBox();
            this.lblCompany = new System.Windows.Forms.Label();
            this.txtCompanyPassword = new System.Windows.Forms.TextBox();
            this.lblCompanyPassword = new System.Windows.Forms.Label();
            this.btnTest = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.cbEmbedded = new System.Windows.Forms.CheckBox();
            this.cbWCF = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // LblURL
            // 
            this.LblURL.Location = new System.Drawing.Point(3, 0);
            this.LblURL.Name = "LblURL";
            this.LblURL.Size = new System.Drawing.Size(145, 17);
            this.LblURL.Text = "Webservices URL : ";
            // 
            // txtURL
            // 
            this.txtURL.Location = new System.Drawing.Point(12, 17);
            this.txtURL.Name = "txtURL";
            this.txtURL.Size = new System.Drawing.Size(222, 23);
            this.txtURL.TabIndex = 0;
            this.txtURL.GotFocus += new System.EventHandler(this.txtURL_GotFocus);
            this.txtURL.LostFocus += new System.EventHandler(this.txtURL_LostFocus);
            // 
            // lblUser
            // 
            this.lblUser.Location = new System.Drawing.Point(12, 45);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new System.Drawing.Size(84, 18);
            this.lblUser.Text = "Operator : ";
            this.lblUser.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtUser
            // 
            this.txtUser.Location = new System.Drawing.Point(102, 43);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(124, 23);
            this.txtUser.TabIndex = 1;
            this.txtUser.GotFocus += new System.EventHandler(this.txtUser_GotFocus);
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(102, 69);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(124, 23);
            this.txtPassword.TabIndex = 2;
            this.txtPassword.GotFocus += new System.EventHandler(this.txtPassword_GotFocus);
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(12, 72);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(84, 18);
            this.lblPassword.Text = "Password : ";
            this.lblPassword.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtCompany
            // 
            this.txtCompany.Location = new System.Drawing.Point(102, 95);
            this.txtCompany.Name = "txtCompany";
            this.txtCompany.Size = new System.Drawing.Size(25, 23);
            this.txtCompany.TabIndex = 3;
            this.txtCompany.GotFocus += new System.EventHandler(this.txtCompany_GotFocus);
            // 
            // lblCompany
            // 
            this.lblCompany.Location = new System.Drawing.Point(12, 99);
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Size = new System.Drawing.Size(84, 18);
            this.lblCompany.Text = "Company : ";
            this.lblCompany.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtCompanyPassword
            // 
            this.txtCompanyPassword.Location = new System.Drawing.Point(102, 121);
            this.txtCompanyPassword.Name = "txtCompanyPassword";
            this.txtCompanyPassword.PasswordChar = '*';
            this.txtCompanyPassword.Size = new System.Drawing.Size(124, 23);
            this.txtCompanyPassword.TabIndex = 4;
            this.txtCompanyPassword.GotFocus += new System.EventHandler(this.txtCompanyPassword_GotFocus);
            // 
            // lblCompanyPassword
            // 
            this.lblCompanyPassword.Location = new System.Drawing.Point(4, 123);
            this.lblCompanyPassword.Name = "lblCompanyPassword";
            this.lblCompanyPassword.Size = new System.Drawing.Size(92, 18);
            this.lblCompanyPassword.Text = "Password : ";
            this.lblCompanyPassword.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(5, 195);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(51, 20);
            this.btnTest.TabIndex = 6;
            this.btnTest.Text = "Test";
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(65, 195);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(51, 20);
            this.btnSave.TabIndex = 7;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(125, 195);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(51, 20);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(185, 195);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(51, 20);
            this.btnClear.TabIndex = 9;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // cbEmbedded
            // 
            this.cbEmbedded.Location = new System.Drawing.Point(13, 147);
            this.cbEmbedded.Name = "cbEmbedded";
            this.cbEmbedded.Size = new System.Drawing.Size(189, 20);
            this.cbEmbedded.TabIndex = 5;
            this.cbEmbedded.Text = "Embedded e.Net License";
            // 
            // cbWCF
            // 
            this.cbWCF.Location = new System.Drawing.Point(13, 167);
            this.cbWCF.Name = "cbWCF";
            this.cbWCF.Size = new System.Drawing.Size(189, 20);
            this.cbWCF.TabIndex = 15;
            this.cbWCF.Text = "Use Velnovia WCF Service";
            // 
            // gfrmRF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            this.ControlBox = false;
            this.Controls.Add(this.cbWCF);
            this.Controls.Add(this.cbEmbedded);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.txtCompanyPassword);
            this.Controls.Add(this.lblCompanyPassword);
            this.Controls.Add(this.txtCompany);
            this.Controls.Add(this.lblCompany);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.txtURL);
            this.Controls.Add(this.LblURL);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "gfrmRF";
            this.Text = "Webservices Details";
            this.Load += new System.EventHandler(this.frmRF_Load);
            this.Deactivate += new System.EventHandler(this.gfrmRF_Deactivate);
            this.ResumeLayout(false);

        }

        #endregion

        internal System.Windows.Forms.Label LblURL;
        internal System.Windows.Forms.TextBox txtURL;
        internal System.Windows.Forms.Label lblUser;
        internal System.Windows.Forms.TextBox txtUser;
        internal System.Windows.Forms.TextBox txtPassword;
        internal System.Windows.Forms.Label lblPassword;
        internal System.Windows.Forms.TextBox txtCompany;
        internal System.Windows.Forms.Label lblCompany;
        internal System.Windows.Forms.TextBox txtCompanyPassword;
        internal System.Windows.Forms.Label lblCompanyPassword;
        internal System.Windows.Forms.CheckBox cbEmbedded;
        internal System.Windows.Forms.CheckBox cbWCF;
        internal System.Windows.Forms.Button btnTest;
        internal System.Windows.Forms.Button btnSave;
        internal System.Windows.Forms.Button btnCancel;
        internal System.Windows.Forms.Button btnClear;
    }
}
