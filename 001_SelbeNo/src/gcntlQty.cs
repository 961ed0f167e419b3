/*
 * Shows a quantity prompt as a panel over its parent, with a read-only stock code and two figure
 * boxes above the entry, and hands a checked decimal back through Quantity and the Accepted event.
 * The owner adds it to a parent, calls Setup, sets Decimals, Multiplier, Maximum, MaxType and
 * Suffix, and then calls Show. Enter or the Accept button runs Accept, and Esc or the Cancel
 * button runs Cancel. Accept parses the entry, checks its decimals, scales it by the multiplier,
 * then applies either the item rule or the maximum before storing the result. Each opening resets
 * Quantity to zero, so it reads zero after a cancel.
 */
using System;
using System.Windows.Forms;

namespace SelbeNo
{
	/// <summary>
	/// Pop-up panel that asks for the quantity of the current item, with the stock code and the
	/// expected and counted figures shown above the entry. The entry is multiplied by Multiplier
	/// and then limited by Maximum or by the item's check-quantity rule, as MaxType says.
	/// </summary>
	public class gcntlQty : UserControl
	{
		public delegate void AcceptedEventHandler();
		public event AcceptedEventHandler Accepted;
		public delegate void CancelledEventHandler();
		public event CancelledEventHandler Cancelled;

		/// <summary>
		/// The number of decimal places an entry may have; the default of zero allows whole numbers
		/// only.
		/// </summary>
		private int iDecimals;
		/// <summary>
		/// The default of 1 leaves the entry unchanged.
		/// </summary>
		private int iMultiplier = 1;
		private decimal dMaximum;
		private decimal dQuantity;
		/// <summary>
		/// The default makes Accept test against dMaximum rather than the item rule.
		/// </summary>
		private gcntlNumbers.eMaxType lclMaxType = gcntlNumbers.eMaxType.UseMaximum;

		#region " Designer Generated Code "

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
		internal System.Windows.Forms.Label lblSuffix;
		/// <summary>
		/// The display boxes are read-only and out of the tab order, so Tab moves only between the
		/// entry and the buttons.
		/// </summary>
		internal System.Windows.Forms.TextBox txtStockCode;
		internal System.Windows.Forms.Label lblInfo1;
		internal System.Windows.Forms.TextBox txtInfo1;
		internal System.Windows.Forms.Label lblInfo2;
		internal System.Windows.Forms.TextBox txtInfo2;

		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnAccept = new System.Windows.Forms.Button();
			this.txtInput = new System.Windows.Forms.TextBox();
			this.lblMsg = new System.Windows.Forms.Label();
			this.lblSuffix = new System.Windows.Forms.Label();
			this.txtStockCode = new System.Windows.Forms.TextBox();
			this.lblInfo1 = new System.Windows.Forms.Label();
			this.txtInfo1 = new System.Windows.Forms.TextBox();
			this.lblInfo2 = new System.Windows.Forms.Label();
			this.txtInfo2 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			//
			//txtStockCode
			//
			this.txtStockCode.Location = new System.Drawing.Point(3, 5);
			this.txtStockCode.Name = "txtStockCode";
			this.txtStockCode.ReadOnly = true;
			this.txtStockCode.Size = new System.Drawing.Size(142, 20);
			this.txtStockCode.TabStop = false;
			//
			//lblInfo1 / txtInfo1
			//
			this.lblInfo1.Location = new System.Drawing.Point(3, 30);
			this.lblInfo1.Name = "lblInfo1";
			this.lblInfo1.Size = new System.Drawing.Size(70, 20);
			this.txtInfo1.Location = new System.Drawing.Point(75, 30);
			this.txtInfo1.Name = "txtInfo1";
			this.txtInfo1.ReadOnly = true;
			this.txtInfo1.Size = new System.Drawing.Size(70, 20);
			this.txtInfo1.TabStop = false;
			//
			//lblInfo2 / txtInfo2
			//
			this.lblInfo2.Location = new System.Drawing.Point(3, 55);
			this.lblInfo2.Name = "lblInfo2";
			this.lblInfo2.Size = new System.Drawing.Size(70, 20);
			this.lblInfo2.Text = GlobalInfo.Translation.Translate("Counted") + " : ";
			this.txtInfo2.Location = new System.Drawing.Point(75, 55);
			this.txtInfo2.Name = "txtInfo2";
			this.txtInfo2.ReadOnly = true;
			this.txtInfo2.Size = new System.Drawing.Size(70, 20);
			this.txtInfo2.TabStop = false;
			//
			//lblMsg / txtInput / lblSuffix
			//
			this.lblMsg.Location = new System.Drawing.Point(3, 80);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(70, 20);
			this.lblMsg.Text = GlobalInfo.Translation.Translate(R.gcQuantity) + " : ";
			this.txtInput.Location = new System.Drawing.Point(75, 80);
			this.txtInput.Name = "txtInput";
			this.txtInput.Size = new System.Drawing.Size(50, 20);
			this.txtInput.TabIndex = 5;
			this.lblSuffix.Location = new System.Drawing.Point(127, 80);
			this.lblSuffix.Name = "lblSuffix";
			this.lblSuffix.Size = new System.Drawing.Size(20, 20);
			//
			//btnAccept / btnCancel
			//
			this.btnAccept.Location = new System.Drawing.Point(12, 110);
			this.btnAccept.Name = "btnAccept";
			this.btnAccept.Size = new System.Drawing.Size(54, 21);
			this.btnAccept.TabIndex = 6;
			this.btnAccept.Text = GlobalInfo.Translation.Translate(R.gcAccept);
			this.btnCancel.Location = new System.Drawing.Point(83, 110);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(54, 21);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = GlobalInfo.Translation.Translate(R.gcCancel);
			//
			//gcntlQty
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96.0f, 96.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.txtStockCode);
			this.Controls.Add(this.lblInfo1);
			this.Controls.Add(this.txtInfo1);
			this.Controls.Add(this.lblInfo2);
			this.Controls.Add(this.txtInfo2);
			this.Controls.Add(this.lblMsg);
			this.Controls.Add(this.txtInput);
			this.Controls.Add(this.lblSuffix);
			this.Controls.Add(this.btnAccept);
			this.Controls.Add(this.btnCancel);
			this.Name = "gcntlQty";
			this.Size = new System.Drawing.Size(148, 136);
			Window.ScaleControl(this);
			this.ResumeLayout(false);
		}
		#endregion

		public gcntlQty()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Must run after the panel is added to a parent: the panel spans the parent's width and
		/// sits in the middle.
		/// </summary>
		public void Setup()
		{
			this.Visible = false;
			this.Width = this.Parent.Width - 2;
			this.Left = 1;
			this.Top = (this.Parent.Height - this.Height) / 2;
			txtStockCode.Width = this.Width - 6;
			// The suffix label sits just right of the entry and takes the remaining width up to 3
			// pixels from the right edge.
			lblSuffix.Left = txtInput.Right + 2;
			lblSuffix.Width = this.Width - lblSuffix.Left - 3;
			Window.HDistribute(btnAccept, btnCancel);
		}

		public int Decimals
		{
			set { iDecimals = value; }
		}
		public int Multiplier
		{
			set { iMultiplier = value; }
		}
		/// <summary>
		/// Zero means no maximum.
		/// </summary>
		public decimal Maximum
		{
			set { dMaximum = value; }
		}
		public gcntlNumbers.eMaxType MaxType
		{
			set { lclMaxType = value; }
		}
		public string Suffix
		{
			set { lblSuffix.Text = value; }
		}
		public override string Text
		{
			get { return txtInput.Text; }
			set { txtInput.Text = value; }
		}
		/// <summary>
		/// The accepted quantity, multiplier applied.
		/// </summary>
		public decimal Quantity
		{
			get { return dQuantity; }
		}

		public new void Show()
		{
			// The no-argument Show opens with an empty entry.
			txtInput.Text = string.Empty;
			Open();
		}
		/// <summary>
		/// Opens with Default as the suggested quantity.
		/// </summary>
		public void Show(decimal Default)
		{
			// ToString and the later TryParse both use the current culture, so the suggestion
			// parses back to the same value.
			txtInput.Text = Default.ToString();
			Open();
		}
		private void Open()
		{
			// Resetting here means a value from an earlier accept is not read after this opening
			// is cancelled.
			dQuantity = 0m;
			this.BringToFront();
			this.Visible = true;
			txtInput.SelectAll();
			txtInput.Focus();
		}

		/// <summary>
		/// Refuses text that is not a number or has more decimals than the item allows, then a
		/// quantity over Maximum, or one the item's check-quantity rule turns down.
		/// </summary>
		public void Accept()
		{
			string s = txtInput.Text.Trim();
			decimal d;
			// Rounding to iDecimals and comparing refuses extra places: with 2 decimals, 1.234
			// rounds to 1.23, which differs, so it is refused, while 1.230 equals its rounded
			// value and passes.
			if (!decimal.TryParse(s, out d) || decimal.Round(d, iDecimals) != d)
			{
				MessageBox.Show("Invalid Quantity", "Quantity", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);txtInput.Focus();
				return;
			}
			// A multiplier of 1 or less is ignored; an entry of 3 with a multiplier of 12 gives
			// 36, and the limits below test 36, not 3.
			if (iMultiplier > 1)
				d = d * iMultiplier;

			if (lclMaxType == gcntlNumbers.eMaxType.UseCheckQuantity)
			{
				// In this mode dMaximum is not consulted. When CheckQuantity returns false, the
				// panel stays open with no message shown here.
				if (!GlobalInfo.Items.CheckQuantity(d))
				{
					txtInput.Focus();
					return;
				}
			}
			else if (dMaximum > 0m && d > dMaximum)
			{
				// A Maximum of zero or less disables the limit, and a quantity equal to the
				// maximum is accepted.
				MessageBox.Show("Quantity over maximum of " + dMaximum.ToString(), "Quantity", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);txtInput.Focus();
				return;
			}

			// The quantity is stored only after every check has passed.
			dQuantity = d;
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
				// Marking the key handled keeps Enter and Esc from reaching the entry box.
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
	}
}
