/*
 * A movable pop-up panel that asks for one value. It reports the answer through the Accepted and
 * Cancelled events, or through callbacks when opened with ShowDialogAsync. Setup must run once the
 * panel has a parent, because it sizes the panel to the parent's width and limits dragging to the
 * parent's height. Accept trims and checks the entry, hides the panel and raises Accepted. If the
 * handler calls Show again the panel stays up for the next question; otherwise the callback runs
 * and the panel leaves its parent. Enter and Esc in the text box act as Accept and Cancel.
 */
using System;
using System.Windows.Forms;

namespace SelbeNo
{
	/// <summary>
	/// Pop-up panel that asks for one value on the items screen. Field tells the handler what is
	/// being asked; a handler that asks a further question sets NewField and calls Show, and that
	/// field becomes Field once the handler returns.
	/// </summary>
	public class clsInputBox : UserControl
	{
		/// <summary>
		/// Handlers get the box and a cancel flag; Cancel reads the flag back after the handlers
		/// run, while Accept does not read it.
		/// </summary>
		public delegate void clsInputBoxEventHandler(clsInputBox sender, ref bool cancel);
		public event clsInputBoxEventHandler Accepted;
		public event clsInputBoxEventHandler Cancelled;

		private string lclMsg;
		private bool bRequired;
		private int iField;
		private int iNewField;
		private Action lclIsTrue;
		private Action lclIsFalse;
		/// <summary>
		/// Show sets it and Accept and Cancel clear it; after the handlers run, Accept uses it to
		/// see whether a handler reopened the box.
		/// </summary>
		private bool bShown;
		/// <summary>
		/// The largest Top the panel may be dragged to, set in Setup from the parent's height.
		/// </summary>
		private int iYMax;
		/// <summary>
		/// The mouse Y inside the panel at the last button press, used as the anchor for dragging.
		/// </summary>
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
			//clsInputBox
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96.0f, 96.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnAccept);
			this.Controls.Add(this.txtInput);
			this.Controls.Add(this.lblMsg);
			this.Name = "clsInputBox";
			this.Size = new System.Drawing.Size(148, 148);
			Window.ScaleControl(this);
			this.ResumeLayout(false);
		}
		#endregion

		public clsInputBox()
		{
			lclMsg = string.Empty;

			MouseMove += input_MouseMove;
			MouseDown += input_MouseDown;
			InitializeComponent();
		}

		internal virtual string DefaultMessage()
		{
			return "Enter Value :";
		}

		/// <summary>
		/// Must run after the panel is added to a parent.
		/// </summary>
		public void Setup()
		{
			this.Visible = false;
			this.Width = this.Parent.Width - 2;
			this.Left = 1;
			// Top is centred using the designer height before Height is recomputed; at designer
			// sizes 30 + 20 + 21 + 25 gives a height of 96.
			this.Top = (this.Parent.Height - this.Height) / 2;
			this.Height = lblMsg.Height + txtInput.Height + btnAccept.Height + 25;
			// iYMax uses the new height, so a dragged panel keeps its bottom edge inside the
			// parent.
			iYMax = this.Parent.Height - this.Height;

			lblMsg.Top = 10;
			lblMsg.Left = 3;
			lblMsg.Width = this.Width - 6;
			lblMsg.Text = GlobalInfo.Translation.Translate(DefaultMessage());

			txtInput.Top = lblMsg.Top + lblMsg.Height + 5;
			txtInput.Left = 3;
			txtInput.Width = this.Width - 6;
			txtInput.Text = string.Empty;

			btnAccept.Top = this.Height - btnAccept.Height - 3;
			btnCancel.Top = btnAccept.Top;
			Window.HDistribute(btnAccept, btnCancel);
		}

		public int Field
		{
			get { return iField; }
			set { iField = value; }
		}
		public int NewField
		{
			// Write-only; Accept copies it into Field after the Accepted handlers return and then
			// resets it to 0.
			set { iNewField = value; }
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
			// Reuses the last message shown, or the default when none has been set.
			Show(string.IsNullOrEmpty(lclMsg) ? DefaultMessage() : lclMsg);
		}
		public void Show(string Message)
		{
			Show(Message, true);
		}
		/// <summary>
		/// ClearText false keeps a value put in Text beforehand as the suggested entry.
		/// </summary>
		public void Show(string Message, bool ClearText)
		{
			lclMsg = Message;
			lblMsg.Text = Message;
			if (ClearText)
				txtInput.Text = string.Empty;

			this.BringToFront();
			this.Visible = true;
			bShown = true;
			txtInput.Focus();
		}
		/// <summary>
		/// Shows the box for one answer: IsTrue runs after an accepted entry that asks nothing
		/// further, IsFalse after a cancel; the box then leaves its parent.
		/// </summary>
		public void ShowDialogAsync(Action IsTrue, Action IsFalse)
		{
			lclIsTrue = IsTrue;
			lclIsFalse = IsFalse;
			Show();
		}
		public void Accept()
		{
			string s = txtInput.Text.Trim();

			// An empty entry that is required keeps the box open and raises no event.
			if (bRequired && s.Length == 0)
			{
				MessageBox.Show("Entry Required", "Verification", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);txtInput.Focus();
				return;
			}
			txtInput.Text = s;

			bool cancel = false;
			this.Visible = false;
			bShown = false;
			// NewField is zeroed before the handlers run so an old value cannot become the next
			// Field.
			iNewField = 0;
			if (Accepted != null)
				Accepted(this, ref cancel);
			// A further question asked by the handler becomes the pending field.
			iField = iNewField;
			iNewField = 0;
			// bShown is true here only when a handler called Show, and the pending callback then
			// waits for the next answer.
			if (!bShown)
				Finish(lclIsTrue);
		}
		public void Cancel()
		{
			bool cancel = false;
			if (Cancelled != null)
				Cancelled(this, ref cancel);
			// A Cancelled handler that sets cancel keeps the box shown with Field unchanged.
			if (cancel)
				return;
			this.Visible = false;
			bShown = false;
			iField = 0;
			iNewField = 0;
			Finish(lclIsFalse);
		}
		private void Finish(Action Done)
		{
			// A box opened with plain Show has no callbacks, so it stays in its parent to be used
			// again.
			if (lclIsTrue == null && lclIsFalse == null)
				return;
			// The callbacks are cleared before Done runs, so Done may set new ones.
			lclIsTrue = null;
			lclIsFalse = null;
			if (this.Parent != null)
				this.Parent.Controls.Remove(this);
			if (Done != null)
				Done();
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
			// Dragging follows vertical movement only, clamped between 1 and iYMax; with Top 50
			// and a press at Y 10, moving to Y 30 gives Top 70.
			if (e.Button == System.Windows.Forms.MouseButtons.None)
				return;
			this.Top = this.Top + (e.Y - iY);
			if (this.Top < 1)
				this.Top = 1;
			if (this.Top > iYMax)
				this.Top = iYMax;
		}
	}
}
