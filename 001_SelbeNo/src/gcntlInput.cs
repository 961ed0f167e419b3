/*
 * Shows a single-line text prompt as a panel laid over its parent and hands the result back
 * through events. The owner adds the panel to a parent, calls Setup to size and hide it, then
 * calls a Show overload. Enter or the Accept button runs Accept, and Esc or the Cancel button runs
 * Cancel; each hides the panel before raising Accepted or Cancelled. The entered value is read
 * back through Text. Dragging with a mouse button held moves the panel up and down inside its
 * parent.
 */
using System;
using System.Windows.Forms;

namespace SelbeNo
{
	/// <summary>
	/// Pop-up panel that asks for one free value (container, warehouse, plate ...); Required
	/// refuses an empty entry.
	/// </summary>
	public class gcntlInput : UserControl
	{
		public delegate void AcceptedEventHandler();
		public event AcceptedEventHandler Accepted;
		public delegate void CancelledEventHandler();
		public event CancelledEventHandler Cancelled;
		/// <summary>
		/// Holds the prompt untranslated, so Show() with no arguments passes it through translation
		/// again.
		/// </summary>
		private string lclMsg;
		private bool bRequired;
		/// <summary>
		/// iYMax is the lowest Top allowed while dragging and is set by Setup from the parent's
		/// height; iY is the mouse Y inside the panel at the last button press.
		/// </summary>
		private int iYMax;
		private int iY;
		#region " Designer Generated Code "

		private System.ComponentModel.IContainer components;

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
			//
			//gcntlInput
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96.0f, 96.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnAccept);
			this.Controls.Add(this.txtInput);
			this.Controls.Add(this.lblMsg);
			this.Name = "gcntlInput";
			this.Size = new System.Drawing.Size(148, 148);
			Window.ScaleControl(this);
			this.ResumeLayout(false);
		}
		#endregion

		public gcntlInput()
		{
			lclMsg = string.Empty;

			// The drag handlers are on the panel itself, so only presses on its background, not on
			// the child controls, start a drag.
			MouseMove += input_MouseMove;
			MouseDown += input_MouseDown;
			InitializeComponent();
		}
		/// <summary>
		/// Must run after the panel is added to a parent.
		/// </summary>
		public void Setup()
		{
			this.Visible = false;
			this.Width = this.Parent.Width - 2;
			this.Left = 1;
			this.Top = (this.Parent.Height - this.Height) / 2;
			// The height fits label, box and buttons plus 25 for margins and gaps; with the
			// designer sizes that is 30 + 20 + 21 + 25 = 96 before scaling.
			this.Height = lblMsg.Height + txtInput.Height + btnAccept.Height + 25;
			iYMax = this.Parent.Height - this.Height;

			lblMsg.Top = 10;
			lblMsg.Left = 3;
			lblMsg.Width = this.Width - 6;

			txtInput.Top = lblMsg.Top + lblMsg.Height + 5;
			txtInput.Left = 3;
			txtInput.Width = this.Width - 6;
			txtInput.Text = string.Empty;

			// The buttons sit 3 pixels above the bottom edge.
			btnAccept.Top = this.Height - btnAccept.Height - 3;
			btnCancel.Top = btnAccept.Top;
			Window.HDistribute(btnAccept, btnCancel);
		}
		public bool Required
		{
			set { bRequired = value; }
		}
		public string Message
		{
			set
			{
				lclMsg = value;lblMsg.Text = value;
			}
		}
		public override string Text
		{
			get { return txtInput.Text; }
			set { txtInput.Text = value; }
		}
		public new void Show()
		{
			Show(lclMsg, string.Empty);
		}
		public void Show(string Message)
		{
			Show(Message, string.Empty);
		}
		/// <summary>
		/// DefaultInfo is put in the box as the suggested entry.
		/// </summary>
		public void Show(string Message, string DefaultInfo)
		{
			lclMsg = Message;
			// The label shows the translated text while lclMsg keeps the untranslated key.
			lblMsg.Text = GlobalInfo.Translation.Translate(Message);
			txtInput.Text = DefaultInfo;
			// Selecting the whole suggestion lets the first keystroke replace it.
			txtInput.SelectAll();

			this.BringToFront();
			this.Visible = true;
			txtInput.Focus();
		}
		public void Accept()
		{
			// The trimmed text is written back, so Text returns it without surrounding spaces and
			// an entry of only spaces counts as empty.
			txtInput.Text = txtInput.Text.Trim();
			if (bRequired && txtInput.Text.Length == 0)
			{
				// When refused, the panel stays visible and no event is raised.
				MessageBox.Show("Entry Required", "Verification", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);txtInput.Focus();
				return;
			}

			// The panel is hidden before Accepted is raised, so a handler that calls Show again
			// leaves it visible.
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
			if (e.KeyChar == GlobalInfo.Cr)
			{
				// Marking the key handled keeps Enter and Esc from reaching the text box.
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
		private void input_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			iY = e.Y;
		}
		private void input_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Moving the mouse with no button held does nothing.
			if (e.Button == System.Windows.Forms.MouseButtons.None)
				return;
			// e.Y is relative to the panel, so the offset from iY is the drag step: a press at Y
			// 10 then a move to Y 25 lowers the panel 15 pixels, and the result is then kept
			// between 1 and iYMax.
			this.Top = this.Top + (e.Y - iY);
			if (this.Top < 1)
				this.Top = 1;
			if (this.Top > iYMax)
				this.Top = iYMax;
		}
	}
}
