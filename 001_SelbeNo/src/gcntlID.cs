/*
 * A numeric entry panel for typing an ID to recall. Keys pressed in the text box are passed to an
 * embedded gcntlNumbers pad, which keeps the value and reports back through Changed, Accepted,
 * Cancelled and OverMaximum. Changed rewrites the text box from the pad, and Accepted and
 * Cancelled are passed on unchanged to this control's own listeners. Setup must run before Show,
 * because Show resets the pad and Setup is what creates it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace SelbeNo
{
	
	public class gcntlID:UserControl
	{
		
		[DebuggerNonUserCode()]
		public gcntlID() : base()
		{
			
			//This call is required by the Windows Form Designer.
			InitializeComponent();
			
		}
		
		#region "Events"
		
		public delegate void AcceptedEventHandler();
		private AcceptedEventHandler AcceptedEvent;
		
		public event AcceptedEventHandler Accepted {
			add {
				AcceptedEvent = (AcceptedEventHandler) Delegate.Combine(AcceptedEvent, value);
			}
			remove {
				AcceptedEvent = (AcceptedEventHandler) Delegate.Remove(AcceptedEvent, value);
			}
		}
		
		public delegate void CancelledEventHandler();
		private CancelledEventHandler CancelledEvent;
		
		public event CancelledEventHandler Cancelled {
			add {
				CancelledEvent = (CancelledEventHandler) Delegate.Combine(CancelledEvent, value);
			}
			remove {
				CancelledEvent = (CancelledEventHandler) Delegate.Remove(CancelledEvent, value);
			}
		}
		#endregion
		
		private gcntlNumbers withEventsField_cntlNumbers;
		/// <summary>
		/// Moves the pad's four event handlers whenever the field is assigned, so a replaced pad is
		/// never left wired to this control.
		/// </summary>
		private gcntlNumbers cntlNumbers {
			get { return withEventsField_cntlNumbers; }
			set {
				if (withEventsField_cntlNumbers != null) {
					withEventsField_cntlNumbers.Accepted -= cntlNumbers_Accepted;
					withEventsField_cntlNumbers.Cancelled -= cntlNumbers_Cancelled;
					withEventsField_cntlNumbers.Changed -= cntlNumbers_Changed;
					withEventsField_cntlNumbers.OverMaximum -= cntlNumbers_OverMaximum;
				}
				withEventsField_cntlNumbers = value;
				if (withEventsField_cntlNumbers != null) {
					withEventsField_cntlNumbers.Accepted += cntlNumbers_Accepted;
					withEventsField_cntlNumbers.Cancelled += cntlNumbers_Cancelled;
					withEventsField_cntlNumbers.Changed += cntlNumbers_Changed;
					withEventsField_cntlNumbers.OverMaximum += cntlNumbers_OverMaximum;
				}
			}
		}
		/// <summary>
		/// Set once Setup has created the pad, so later Setup calls add no second pad.
		/// </summary>
		private bool bNumbers;
		
		public override string Text {
			get { return txtRecall.Text; }
			set { txtRecall.Text = value; }
		}
		
		private void cntlNumbers_Accepted()
		{
			if (AcceptedEvent != null)
				AcceptedEvent();
		}
		
		private void cntlNumbers_Cancelled()
		{
			if (CancelledEvent != null)
				CancelledEvent();
		}
		
		private void cntlNumbers_Changed()
		{
			txtRecall.Text = cntlNumbers.ToString;
			// Keeps the caret after the last digit, where the text grows.
			txtRecall.SelectionStart = txtRecall.Text.Length;
		}
		
		#region "Methods"
		
		public new void Show()
		{
			
			this.txtRecall.Text = string.Empty;
			
			this.cntlNumbers.Value = 0m;
			cntlNumbers.Reset();
			
			cntlNumbers.LeadingZeros = true;
			// Limits entries to nine digits, the limit the OverMaximum warning states.
			cntlNumbers.Maximum = 999999999m;
			
			this.BringToFront();
			this.Visible = true;
			
			this.txtRecall.Focus();
			
		}
		
		public void Setup()
		{
			
			if (!bNumbers) {
				
				bNumbers = true;
				
				cntlNumbers = new gcntlNumbers();
				this.Controls.Add(cntlNumbers);
				
				// Places the pad 10 pixels above the bottom edge and centres it horizontally.
				cntlNumbers.Top = this.Height - cntlNumbers.Height - 10;
				
				cntlNumbers.Left = (this.Width - cntlNumbers.Width) / 2;
				
				cntlNumbers.BringToFront();
				
				cntlNumbers.Value = 0;
				
			}
			
		}
		
		private void txtRecall_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if ("0123456789".IndexOf(e.KeyChar) != -1) {
				
				// Turns the key's character code into its digit value: '7' is code 55, and 55 - 48
				// = 7.
				cntlNumbers.ProcessNumber(Convert.ToInt32(e.KeyChar) - 48);
				
			} else if (e.KeyChar == '\r' | e.KeyChar == '\n') {
				
				cntlNumbers.Accept();
				
			} else if (e.KeyChar == '\b') {
				
				cntlNumbers.Backspace();
				
			}
			// Every key is marked handled, so the text box never inserts characters itself. Its
			// text changes only through cntlNumbers_Changed, and other keys are simply dropped.
			e.Handled = true;
		}
		
		private void cntlNumbers_OverMaximum()
		{
			MessageBox.Show("Entry can not be larger the 9 digits", "ID Number", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
		}
		#endregion
		
		//UserControl overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try {
				if (disposing && components != null) {
					components.Dispose();
				}
			} finally {
				base.Dispose(disposing);
			}
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.lblHeader = new System.Windows.Forms.Label();
			this.txtRecall = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			//
			//lblHeader
			//
			this.lblHeader.Location = new System.Drawing.Point(27, 25);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(145, 20);
			this.lblHeader.TabIndex = 2;
			this.lblHeader.Text = GlobalInfo.Translation.Translate("Enter ID to Recall") + " :";
			//
			//txtRecall
			//
			this.txtRecall.Location = new System.Drawing.Point(37, 60);
			this.txtRecall.Name = "txtRecall";
			this.txtRecall.Size = new System.Drawing.Size(168, 20);
			this.txtRecall.TabIndex = 1;
			this.txtRecall.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			//
			//gcntlID
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96.0f, 96.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.txtRecall);
			this.Controls.Add(this.lblHeader);
			this.Name = "gcntlID";
			this.Size = new System.Drawing.Size(240, 268);
			Window.ScaleControl(this);
			this.ResumeLayout(false);
		}
		internal System.Windows.Forms.Label lblHeader;
		
		private System.Windows.Forms.TextBox withEventsField_txtRecall;
		/// <summary>
		/// Moves the KeyPress hook along with the text box, the same way cntlNumbers does for the
		/// pad.
		/// </summary>
		internal System.Windows.Forms.TextBox txtRecall {
			get { return withEventsField_txtRecall; }
			set {
				if (withEventsField_txtRecall != null) {
					withEventsField_txtRecall.KeyPress -= txtRecall_KeyPress;
				}
				withEventsField_txtRecall = value;
				if (withEventsField_txtRecall != null) {
					withEventsField_txtRecall.KeyPress += txtRecall_KeyPress;
				}
			}
		}
	}
	
}
