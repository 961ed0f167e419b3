/*
 * Provides a serial-number entry panel with the same layout, dragging, Setup/Show order and
 * Enter/Escape handling as the bin panel in gcntlBin. Accept differs: the text is not trimmed, and
 * anything from 1 to 20 characters passes without a lookup. The normalised value is written back
 * to the box before the panel hides and raises Accepted.
 */
using System;
using System.Windows.Forms;

namespace SelbeNo
{
	public class gcntlSerial : UserControl
	{
		public delegate void AcceptedEventHandler();
		public event AcceptedEventHandler Accepted;
		public delegate void CancelledEventHandler();
		public event CancelledEventHandler Cancelled;
		private string lclMsg;
		/// <summary>
		/// Lowest Top allowed while dragging. It is set by Setup and stays 0 before that.
		/// </summary>
		private int iYMax;
		/// <summary>
		/// Pointer Y within the control at mouse press, which anchors the drag offset.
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
			this.lblMsg.Text = GlobalInfo.Translation.Translate("Enter Serial") + " :";
			//
			//serial
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96.0f, 96.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnAccept);
			this.Controls.Add(this.txtInput);
			this.Controls.Add(this.lblMsg);
			this.Name = "gcntlSerial";
			this.Size = new System.Drawing.Size(148, 148);
			Window.ScaleControl(this);
			this.ResumeLayout(false);
		}
		#endregion

		public gcntlSerial()
		{
			lclMsg = string.Empty;

			MouseMove += serial_MouseMove;
			MouseDown += serial_MouseDown;
			//
			//This call is required by the Windows Form Designer.
			InitializeComponent();
		}
		/// <summary>
		/// Needs a Parent. Top is centred with the designer height before Height shrinks to label
		/// plus input plus button plus 25.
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
			lblMsg.Text = GlobalInfo.Translation.Translate("Enter Serial for") + " " + GlobalInfo.Items.Item;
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
		/// Shows lclMsg, replacing the label text Setup wrote unless Message was set first.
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
			// Unlike the bin panel, the raw text is checked, so leading or trailing spaces count
			// toward the 20-character limit and are kept.
			string s = txtInput.Text;
			if (s.Length == 0)
			{
				MessageBox.Show("Serial Required", "Serial Verification", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);txtInput.Focus();
				return;
			}

			// The length check comes first, so a 21-character entry is rejected before any padding
			// is considered.
			if (s.Length > 20)
			{
				MessageBox.Show("Invalid Serial Number", "Serial Verification", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);txtInput.Focus();
				return;
			}

			if (GlobalInfo.Info.GetCaseFlag)
			{
				s = s.ToUpper();
			}
			// Numeric keys are zero-padded on the left to 15 characters, so '1234' becomes
			// '000000000001234'. Entries of 15 to 20 characters are left as they are.
			if (GlobalInfo.Info.SerialKey.Key == gclsInfo.eKey.Numeric)
			{
				s = s.PadLeft(15, '0');
			}
			// Written back even when unchanged, so Accepted handlers read the final value through
			// Text.
			txtInput.Text = s;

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
			// Enter accepts and Escape cancels, both marked handled so the box does not receive
			// them.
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
		private void serial_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			iY = e.Y;
		}


		private void serial_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.None)
				return;
			// Moves by the offset between the pointer and its press position, kept between 1 and
			// the iYMax set by Setup.
			this.Top = this.Top + (e.Y - iY);
			if (this.Top < 1)
				this.Top = 1;
			if (this.Top > iYMax)
				this.Top = iYMax;
		}
		
	}
}
