using System;
using System.Windows.Forms;

namespace SelbeNo
{
	/// <summary>
	/// Numeric keypad that owns a whole-number entry: digits are added one at a time, and a digit
	/// that would pass Maximum is refused with OverMaximum. Changed follows every edit.
	/// </summary>
	public class gcntlNumbers : UserControl
	{
		/// <summary>
		/// How an entry is limited: by Maximum, or by the current item's check-quantity rule.
		/// </summary>
		public enum eMaxType
		{
			UseMaximum,
			UseCheckQuantity
		}

		public delegate void AcceptedEventHandler();
		public event AcceptedEventHandler Accepted;
		public delegate void CancelledEventHandler();
		public event CancelledEventHandler Cancelled;
		public delegate void ChangedEventHandler();
		public event ChangedEventHandler Changed;
		public delegate void OverMaximumEventHandler();
		public event OverMaximumEventHandler OverMaximum;

		private string sDigits = string.Empty;
		private decimal dMaximum;
		private bool bLeadingZeros;

		private static readonly string[] KeyCaptions = { "7", "8", "9", "<", "4", "5", "6", "C", "1", "2", "3", "OK", "0" };

		public gcntlNumbers()
		{
			this.SuspendLayout();
			int w = 50, h = 30;
			for (int i = 0; i < KeyCaptions.Length; i++)
			{
				Button b = new Button();
				b.Text = KeyCaptions[i];
				b.Name = "btn" + i;
				b.Location = new System.Drawing.Point((i % 4) * w, (i / 4) * h);
				b.Size = new System.Drawing.Size(w - 2, h - 2);
				b.TabStop = false;
				b.Click += btnKey_Click;
				this.Controls.Add(b);
			}
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Name = "gcntlNumbers";
			this.Size = new System.Drawing.Size(4 * w, 4 * h);
			Window.ScaleControl(this);
			this.ResumeLayout(false);
		}

		public decimal Value
		{
			set
			{
				sDigits = (value == 0m) ? string.Empty : value.ToString();
				OnChanged();
			}
		}
		public decimal Maximum
		{
			set { dMaximum = value; }
		}
		/// <summary>
		/// With leading zeros a typed "007" stays "007"; without, zeros typed first are dropped.
		/// </summary>
		public bool LeadingZeros
		{
			set { bLeadingZeros = value; }
		}
		public new string ToString
		{
			get { return sDigits; }
		}

		public void Reset()
		{
			sDigits = string.Empty;
			OnChanged();
		}
		public void ProcessNumber(int Number)
		{
			string s = sDigits + Number.ToString();
			if (!bLeadingZeros && Convert.ToDecimal(s) == 0m)
				return;
			if (dMaximum > 0m && Convert.ToDecimal(s) > dMaximum)
			{
				if (OverMaximum != null)
					OverMaximum();
				return;
			}
			sDigits = s;
			OnChanged();
		}
		public void Backspace()
		{
			if (sDigits.Length == 0)
				return;
			sDigits = sDigits.Substring(0, sDigits.Length - 1);
			OnChanged();
		}
		public void Accept()
		{
			if (Accepted != null)
				Accepted();
		}
		public void Cancel()
		{
			if (Cancelled != null)
				Cancelled();
		}
		private void OnChanged()
		{
			if (Changed != null)
				Changed();
		}
		private void btnKey_Click(object sender, EventArgs e)
		{
			string k = ((Button)sender).Text;
			switch (k)
			{
				case "<":
					Backspace();
					break;
				case "C":
					Cancel();
					break;
				case "OK":
					Accept();
					break;
				default:
					ProcessNumber(Convert.ToInt32(k));
					break;
			}
		}
	}
}
