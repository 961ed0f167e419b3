/*
 * Provides a bin-entry panel that sits inside a parent control and can be dragged vertically.
 * Setup must run once the control has a Parent. Show then sets the prompt, clears the input and
 * focuses it. Enter or the Accept button runs Accept, which validates the bin and hides the panel
 * before raising Accepted. Escape or the Cancel button hides it and raises Cancelled, and callers
 * read the bin through Text.
 */
using System;
using System.Windows.Forms;

namespace SelbeNo
{
	public class gcntlBin : UserControl
	{
		public delegate void AcceptedEventHandler();
		public event AcceptedEventHandler Accepted;
		public delegate void CancelledEventHandler();
		public event CancelledEventHandler Cancelled;
		private string lclMsg;
		/// <summary>
		/// Lowest Top allowed while dragging. It stays 0 until Setup computes it from the parent's
		/// height.
		/// </summary>
		private int iYMax;
		/// <summary>
		/// Pointer Y in control coordinates, recorded on mouse press and used as the drag anchor.
		/// </summary>
		private int iY;
		#region " Designer Generated Code "

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		//NOTE: The following procedure is required by the Windows Form Designer
		//Do not modify it using the code editor.
		private System.Windows.Forms.Button withEventsField_btnCancel;
		internal System.Windows.Forms.Button btnCancel
		{
			get { return withEventsField_btnCancel; }
			set
			{
				if (withEventsField_btnCancel != null)
				{
					withEventsField_btnCancel.Click -= btnCancel_Click;
				}
				withEventsField_btnCancel = value;
				if (withEventsField_btnCancel != null)
				{
					withEventsField_btnCancel.Click += btnCancel_Click;
				}
			}
		}
		private System.Windows.Forms.Button withEventsField_btnAccept;
		internal System.Windows.Forms.Button btnAccept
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
		private System.Windows.Forms.TextBox withEventsField_txtInput;
		internal System.Windows.Forms.TextBox txtInput
		{
			get { return withEventsField_txtInput; }
			set
			{
				if (withEventsField_txtInput != null)
				{
					withEventsField_txtInput.KeyPress -= txtInput_KeyPress;
				}
				withEventsField_txtInput = value;
				if (withEventsField_txtInput != null)
				{
					withEventsField_txtInput.KeyPress += txtInput_KeyPress;
				}
			}
		}
		internal System.Windows.Forms.Label lblMsg;
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if ((components != null))
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnAccept = new System.Windows.Forms.Button();
			this.txtInput = new System.Windows.Forms.TextBox();
			this.lblMsg = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			//btnCancel
			//
			this.btnCancel.Location = new System.Drawing.Point(83, 100);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(54, 21);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = GlobalInfo.Translation.Translate(R.gcCancel);
			//
			//btnAccept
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
			//lblMsg
			//
			this.lblMsg.Location = new System.Drawing.Point(5, 28);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(143, 30);
			this.lblMsg.TabIndex = 8;
			this.lblMsg.Text = GlobalInfo.Translation.Translate("Enter Bin") + " :";
			//
			//bin
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96.0f, 96.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnAccept);
			this.Controls.Add(this.txtInput);
			this.Controls.Add(this.lblMsg);
			this.Name = "gcntlBin";
			this.Size = new System.Drawing.Size(148, 148);
			Window.ScaleControl(this);
			this.ResumeLayout(false);
		}
		#endregion

		public gcntlBin()
		{
			lclMsg = string.Empty;

			MouseMove += bin_MouseMove;
			MouseDown += bin_MouseDown;
			//
			//This call is required by the Windows Form Designer.
			InitializeComponent();
		}
		/// <summary>
		/// Reads Parent, so it fails before the control is added to one. Top is centred using the
		/// designer height before Height is recomputed. With a 300-pixel parent and height 148, Top
		/// is 76. A 30 label, 20 text box and 21 button then give Height 96 and iYMax 204.
		/// </summary>
		public void Setup()
		{
			this.Visible = false;
			this.Width = this.Parent.Width - 2;
			this.Left = 1;
			this.Top = (this.Parent.Height - this.Height) / 2;
			this.Height = lblMsg.Height + txtInput.Height + btnAccept.Height + 25;
			iYMax = this.Parent.Height - this.Height;

			lblMsg.Top = 10;
			lblMsg.Left = 3;
			lblMsg.Width = this.Width - 6;
			lblMsg.Text = GlobalInfo.Translation.Translate("Enter Bin for") + " " + GlobalInfo.Items.Item;
			lblMsg.Visible = true;
			lblMsg.BringToFront();

			txtInput.Top = lblMsg.Top + lblMsg.Height + 5;
			txtInput.Left = 3;
			txtInput.Width = this.Width - 6;
			txtInput.Text = string.Empty;
			txtInput.Visible = true;
			txtInput.BringToFront();

			btnAccept.Top = this.Height - btnAccept.Height - 3;
			btnCancel.Top = btnAccept.Top;
			Window.HDistribute(btnAccept, btnCancel);
		}
		public string Message
		{
			set
			{
				lclMsg = value;lblMsg.Text = value;
			}
		}
		public string Text
		{
			get { return txtInput.Text; }
			set { txtInput.Text = value; }
		}
		public string ToString
		{
			get { return txtInput.Text; }
		}
		/// <summary>
		/// Redisplays lclMsg, so the label text written by Setup is replaced unless Message or
		/// Show(string) set lclMsg first.
		/// </summary>
		public void Show()
		{
			Show(lclMsg);
		}
		public void Show(string Message)
		{
			lclMsg = Message;
			lblMsg.Text = Message;
			txtInput.Text = string.Empty;

			this.BringToFront();
			this.Visible = true;
			txtInput.Focus();
		}
		public void Accept()
		{
			// Checks run in order: trimmed empty, too long, case folding, then lookup. Each
			// failure shows a message, refocuses the box and returns without raising any event.
			string s
			= txtInput.Text.Trim();

			if (s.Length == 0)
			{
				MessageBox.Show("Bin Required", "Bin Verification", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);txtInput.Focus();
				return;
			}

			if (s.Length > GlobalInfo.Info.BinLength)
			{
				MessageBox.Show("Invalid Bin", "Bin Verification", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);txtInput.Focus();
				return;
			}

			// The upper-cased value is written back, so Accepted handlers reading Text get the
			// string that was looked up.
			if (GlobalInfo.Info.GetCaseFlag)
			{
				s = s.ToUpper();
				txtInput.Text = s;
			}

			// The lookup runs only when the table is loaded and Info.Bins is set. An unknown bin
			// with a local table asks the user, defaulting to No, while any other table rejects it
			// outright.
			if (GlobalInfo.BinLookup.Loaded && GlobalInfo.Info.Bins && !GlobalInfo.BinLookup.Lookup(s))
			{
				if (GlobalInfo.Info.BinTable == gclsInfo.eBinTable.Local)
				{
					// The answer arrives later through the callbacks, so Accept returns at once
					// and the panel stays visible. Yes hides it and raises Accepted, and the other
					// callback returns focus to the box.
					MessageBoxAsync.Show("Unknown Bin - Accept?", "Bin Verification", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, delegate()
					{
						this.Visible = false;
						if (Accepted != null)
							Accepted();
					}, null, delegate()
					{
						txtInput.Focus();
					});
					return;
				}
				else
				{
					MessageBox.Show("Unknown Bin", "Verification", MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);txtInput.Focus();
					return;
				}
			}

			this.Visible = false;
			if (Accepted != null)
				Accepted();
		}
		public void Cancel()
		{
			this.Visible = false;
			if (Cancelled != null)
				Cancelled();
		}
		private void btnAccept_Click(System.Object sender, System.EventArgs e)
		{
			Accept();
		}
		private void btnCancel_Click(System.Object sender, System.EventArgs e)
		{
			Cancel();
		}
		private void txtInput_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			e.Handled = false;
			// Enter and Escape are marked handled so the text box does not receive them, and other
			// keys pass through.
			if (e.KeyChar == GlobalInfo.Cr)
			{
				e.Handled = true;
				Accept();
				return;
			}
			if (e.KeyChar == GlobalInfo.Esc)
			{
				e.Handled = true;
				Cancel();
				return;
			}
		}
		private void bin_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			iY = e.Y;
		}


		private void bin_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.None)
				return;
			// Top moves by the pointer's offset from the press point and is clamped to 1..iYMax.
			// For example, Top 76, iY 40 and e.Y 55 give Top 91.
			this.Top = this.Top + (e.Y - iY);
			if (this.Top < 1)
				this.Top = 1;
			if (this.Top > iYMax)
				this.Top = iYMax;
		}
		
	}
}
