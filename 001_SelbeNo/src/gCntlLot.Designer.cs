using System.Windows.Forms;

namespace SelbeNo
{
	public partial class gcntlLot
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
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

			#region Component Designer generated code

			/// <summary> 
			/// Required method for Designer support - do not modify 
			/// the contents of this method with the code editor.
			/// </summary>
		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnAccept = new System.Windows.Forms.Button();
			this.txtInput = new System.Windows.Forms.TextBox();
			this.lblMsg = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			//cmdCancel
			//
			this.btnCancel.Location = new System.Drawing.Point(83, 100);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(54, 21);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = GlobalInfo.Translation.Translate(R.gcCancel);
			//
			//cmdAccept
			//
			this.btnAccept.Location = new System.Drawing.Point(12, 100);
			this.btnAccept.Name = "btnAccept";
			this.btnAccept.Size = new System.Drawing.Size(54, 21);
			this.btnAccept.TabIndex = 6;
			this.btnAccept.Text = GlobalInfo.Translation.Translate(R.gcAccept);
			//
			//txtInput
			//
			this.txtInput.Location = new System.Drawing.Point(3, 73);
			this.txtInput.Name = "txtInput";
			this.txtInput.Size = new System.Drawing.Size(142, 20);
			this.txtInput.TabIndex = 5;
			//
			//Label3
			//
			this.lblMsg.Location = new System.Drawing.Point(5, 28);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(143, 30);
			this.lblMsg.TabIndex = 8;
			this.lblMsg.Text = GlobalInfo.Translation.Translate("Enter Lot") + " :";
			//
			//gcntlLot
			//
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnAccept);
			this.Controls.Add(this.txtInput);
			this.Controls.Add(this.lblMsg);
			this.Name = "gcntlLot";
			this.Size = new System.Drawing.Size(148, 148);
			Window.ScaleControl(this);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Button withEventsField_btnCancel;
		internal System.Windows.Forms.Button btnCancel {
			get { return withEventsField_btnCancel; }
			set {
				if (withEventsField_btnCancel != null) {
					withEventsField_btnCancel.Click -= cmdCancel_Click;
				}
				withEventsField_btnCancel = value;
				if (withEventsField_btnCancel != null) {
					withEventsField_btnCancel.Click += cmdCancel_Click;
				}
			}
		}
		private System.Windows.Forms.Button withEventsField_btnAccept;
		internal System.Windows.Forms.Button btnAccept {
			get { return withEventsField_btnAccept; }
			set {
				if (withEventsField_btnAccept != null) {
					withEventsField_btnAccept.Click -= cmdAccept_Click;
				}
				withEventsField_btnAccept = value;
				if (withEventsField_btnAccept != null) {
					withEventsField_btnAccept.Click += cmdAccept_Click;
				}
			}
		}
		private System.Windows.Forms.TextBox withEventsField_txtInput;
		internal System.Windows.Forms.TextBox txtInput {
			get { return withEventsField_txtInput; }
			set {
				if (withEventsField_txtInput != null) {
					withEventsField_txtInput.KeyPress -= txtInput_KeyPress;
				}
				withEventsField_txtInput = value;
				if (withEventsField_txtInput != null) {
					withEventsField_txtInput.KeyPress += txtInput_KeyPress;
				}
			}
		}
		internal System.Windows.Forms.Label lblMsg;

#endregion
		public delegate void AcceptedEventHandler();
		public delegate void CancelledEventHandler();
		public event AcceptedEventHandler Accepted;
		public event CancelledEventHandler Cancelled;

		public void Setup()
		{
			this.Visible = false;
			Width = Parent.Width - 2;
			Left = 1;
			Top = (Parent.Height - Height) / 2;
			Height = lblMsg.Height + txtInput.Height + btnAccept.Height + 25;
			iYMax = Parent.Height - Height;
			lblMsg.Top = 10;
			lblMsg.Left = 3;
			lblMsg.Width = Width - 6;
			lblMsg.Text = GlobalInfo.Translation.Translate("Enter Lot for") + " " + GlobalInfo.Items.Item;
			lblMsg.Visible = true;
			lblMsg.BringToFront();
			txtInput.Top = lblMsg.Top + lblMsg.Height + 5 ;
			txtInput.Left = 3;
			txtInput.Width = Width - 6;
			txtInput.Text = string.Empty;
			txtInput.Visible = true;
			txtInput.BringToFront();
			btnAccept.Top = Height - btnAccept.Height - 3;
			btnCancel.Top = btnAccept.Top;
			Window.HDistribute(btnAccept, btnCancel);
		}
		public string Message {
			set {
				lclMsg = value;
				lblMsg.Text = value;
			}
		}
		public string Text {
			get { return txtInput.Text; }
			set { txtInput.Text = value; }
		}
		public string ToString {
            get { return txtInput.Text; }
		}
		public void Show()
		{
			Show(lclMsg);
		}
		public void Show(string Message)
		{
			lclMsg = Message;
			lblMsg.Text = Message;
			txtInput.Text = string.Empty;
			BringToFront();
			Visible = true;
			txtInput.Focus();
		}
		public void Accept()
		{
            string s = txtInput.Text;
			if (s.Length == 0) {
				MessageBox.Show("Lot Required", "Lot Verification", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				txtInput.Focus();
				return;
			}
			if (gmdlChecks.ValidateLot(ref s) == false) {
				MessageBox.Show("Invalid Lot", "Lot Verification", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				txtInput.Focus();
				return;
			}
			if (GlobalInfo.Info.GetCaseFlag) {
				s = s.ToUpper();
			}
			txtInput.Text = s;
			this.Visible = false;
			if (Accepted != null) {
				Accepted();
			}
		}
		public void Cancel()
		{
			this.Visible = false;
			if (Cancelled != null) {
				Cancelled();
			}
		}
		private void cmdAccept_Click(object sender, System.EventArgs e)
		{
			Accept();
		}
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			Cancel();
		}
		private void txtInput_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			e.Handled = false;
			if (e.KeyChar == GlobalInfo.Cr) {
				e.Handled = true;
				Accept();
			} else if (e.KeyChar == GlobalInfo.Esc) {
				e.Handled = true;
				Cancel();
			}
		}
		private void lot_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			iY = e.Y;
		}
		private void lot_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.None)
				return;
			this.Top = this.Top + (e.Y - iY);
			if (this.Top < 1) {
				this.Top = 1;
			}
			if (this.Top > iYMax) {
				this.Top = iYMax;
			}
		}

        public gcntlLot()
        {
            lclMsg = string.Empty;
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lot_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lot_MouseDown);
            InitializeComponent();
        }
	}
}
