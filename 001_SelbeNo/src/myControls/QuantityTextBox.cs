using System;
using System.Windows.Forms;
using SelbeNo.Utility;
using System.Drawing;
namespace SelbeNo.myControls

{
    public class QuantityTextBox : myTextbox
    {

        //Show the UOM above the box - This is placeholder
        private bool lclUOMDisplay = true;
        // holds UOM
        private string lclUOM;

		/// <summary>
		/// Characters that mark the entry as an expression: X or * multiply, space or + add.
		/// </summary>
		private char[] lclTestChars = new char[]{'X', '*', ' ', '+'};

        // holds numeric qty
        private decimal lclQty;

        //How many decimals to allow when fudging the box.
        private int lclDecimals = -1;

        // holds multiplier amount
        private int lclMultiplier;

        // holds label to display multiplier info
        private Label lblMult;

        // holds valid status
        private bool lclValid;

        //flag to keep the setinfo from overwriting values once set.
        private bool bExtra = false;

        // multiplier display.  Is mult visible or not.
        private int lclMultDisplay;

        // zero quantity button
        private PictureBox btnZero;

        // display
        private bool ResizedForButton, InDisplayButton;

        ///<summary>Decimal places allowed for number entered</summary>
        public int Decimals
        {
            set
            {
                // Values outside 0 to 6 are ignored, and the field keeps its old value, -1 by
                // default.
                if (value >=0 && value <= 6)
                    lclDecimals = value;
            }
        }

        /// <summary>Determines if we are handling multipliers</summary>
        public bool HasMultiplier
        {
            get
            {
                return (lblMult != null);
            }
        }

        /// <summary>Displays more text in multiplier area.</summary>
        public string Extra
        {
            set
            {
                if (lblMult != null)
                {
                    lblMult.Text = value;
                    if (string.IsNullOrEmpty(value))
                    {
                        lblMult.Visible = false;
                    }
                    else
                    {
                        lblMult.Visible = true;
                    }
                    // While extra text is showing, SetInfo leaves the multiplier label untouched
                    // until Extra is cleared.
                    bExtra = lblMult.Visible;
                }
            }
        }

        /// <summary>Sets the display to show the UOM label or not.</summary>
        /// <remarks>Reset this property each time you access the control since it is a placeholder</remarks>
        public bool UOMDisplay
        {
            set
            {
                lclUOMDisplay = value;
            }
        }

        /// <summary>Displays or sets the current UOM.</summary>
        /// <remarks>blank =  display the label 'quantity'</remarks>
        public string UOM
        {
            get
            {
                return lclUOM;
            }
            set
            {
                // A null keeps the current unit but still refreshes the caption, so setting null
                // only redraws the label.
                if (value != null)
                    lclUOM = value;
                if ((string.IsNullOrEmpty(lclUOM)) || (!lclUOMDisplay))
                {
                    if (!string.IsNullOrEmpty(lclCaption))       //'Provides the ability to show long questions in the spot
                    {
                        Label.Text = lclCaption;
                    }
                    else
                        Label.Text = GlobalInfo.Translation.Translate(R.gcQuantity) + ":";
                }
                else
                {
                    Label.Text = GlobalInfo.Translation.Translate("Qty in") + " " + lclUOM + "'s:";
                }
            }
        }

        /// <summary>Displays or sets the quantity.</summary>
        /// <remarks>If a multiplier exists, the quantity and multiplier are
        /// multiplied together to get the quantity.  If the value is set directly,
        /// it is set with a blank multiplier.  The text of the quantity will be the numeric only.</remarks>
        public decimal Quantity
        {
            get
            {
                // Multipliers of 0 or 1 are ignored, so Clear (multiplier 1) and a stock change
                // (multiplier 0) both return the raw quantity.
                if (lclMultiplier > 1)
                    return lclQty * lclMultiplier;
                else
                    return lclQty;
            }
            set
            {

                lclQty = value;

                // The default shows up to three decimals. For Decimals = 2 the format is
                // "#.######".Substring(0, 4) = "#.##", so up to the setting's places are shown.
                // With "#", a zero quantity displays as empty text.
                string decPlace = "#.###";
                //for no decimals
                if (lclDecimals == 0)
                    decPlace = "#";
                if (lclDecimals > 0)
                {
                    string str = "#.######";
                    decPlace = str.Substring(0, lclDecimals + 2);
                }
                // Setting Text runs OnTextChanged, which parses the text and sets lclQty again
                // from it.
                Text = lclQty.ToString(decPlace);

                SetInfo();
            }
        }

        private void CheckDecimals()
        {
            //See if we take too many characters for the decimal
            string strqty = string.Empty;
            string decchar = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            int dcpos = this.Text.IndexOf(decchar);
            // This truncates and never rounds. With Decimals = 2, "1.2345" becomes "1.23".
            if (lclDecimals >= 0 && dcpos >= 0 && this.Text.Length > dcpos + lclDecimals + 1)
            {
                strqty = this.Text.Substring(0, dcpos + lclDecimals + 1);
            }
            //We don't try to correct invalid entries at this point
            if (!string.IsNullOrEmpty(strqty) && strqty != ".")
            {
                this.Text = strqty;
                this.SelectionStart = strqty.Length;
                this.SelectionLength = 0;
                // This assignment runs OnTextChanged again, and the shortened text no longer
                // triggers truncation, so the recursion stops.
                lclQty = System.Convert.ToDecimal(strqty);
            }
        }

        /// <summary>Sets the multiplier.  If the multiplier does not exist, then
        /// sets the quantity.</summary>
        /// <remarks>Note that the multiplier (and quantity) is (are) cleared after a
        /// transaction.  So if set, then accessed, we display 1.</remarks>
        public int Multiplier
        {
            get
            {
                return lclMultiplier;
            }
            set
            {

                if (lblMult != null)
                {
                    lclMultiplier = value;
                    // The display modes are 0 none, 1 "x m = total" and 2 "= computed sum". Only a
                    // multiplier above 1 is shown.
                    lclMultDisplay = (lclMultiplier > 1) ? 1 : 0; // 0 = none, 1 = mult, 2 = qty          
                    SetInfo();
                }
                else
                {
                    //Give the value back, just don't show the multiplier
                    Quantity = value;
                }


            }
        }

        /// <summary>Flag to determine if the text is good.</summary>
        /// <returns>True if text is valid, false if it's not.</returns>
        public bool Valid
        {
            get
            {
                return lclValid;
            }
        }

        ///	<summary>Updates the multiplier area (if it exists) based on the visibility flag.</summary>
        public void SetInfo()
        {
            if (lblMult == null)
            {
                return;
            }
            // Extra text has priority over the multiplier display.
            if (bExtra)
            {
                return;
            }

            switch (lclMultDisplay)
            {
                case 0:
                    lblMult.Text = string.Empty;
                    lblMult.Visible = false;
                    break;
                case 1:
                    lblMult.Text = "x " + lclMultiplier.ToString() + " = " + (lclQty * lclMultiplier) + " ";
                    lblMult.Visible = true;
                    break;
                case 2:
                    lblMult.Text = " = " + lclQty.ToString() + " ";
                    lblMult.Visible = true;
                    break;
            }
        }

        /// <summary>Creates the multiplier quantity info area.</summary>
        public void CreateMult()
        {

            // setup mult display
            this.lblMult = new Label();
            this.Panel.Controls.Add(this.lblMult);
            this.lblMult.BackColor = GlobalInfo.gblInfoColor;
            // The label sits 2 pixels to the right of the box, so the box must be positioned
            // before this call.
            this.lblMult.Location = new System.Drawing.Point(this.Left + this.Width + 2, this.Top);
            this.lblMult.Name = "lblInfo";
            this.lblMult.Size = new System.Drawing.Size((int)(95 * GlobalInfo.gblDisplayFactor.Width), (int)(18 * GlobalInfo.gblDisplayFactor.Height));
            this.lblMult.Text = string.Empty;
            this.lblMult.Visible = false;
            lblMult.Font = Window.SizedFont(lblMult);

        }

        ///<summary>Clears the text and clears stored values.</summary>
        public void Clear()
        {
            base.Clear();
            lclQty = 0;
            // The cleared multiplier is 1, not 0, and the Quantity getter treats both as having no
            // multiplier.
            lclMultiplier = 1;
            lclMultDisplay = 0;
            // An empty unit makes the caption fall back to the custom caption or the plain
            // "Quantity:" label.
            this.UOM = string.Empty;
            lclValid = true;
            this.Extra = string.Empty;
            ZeroSelected = false;
            if (btnZero != null)
                btnZero.Enabled = true;
            SetInfo();
        }

        /// <summary>Constructs a new myQuantity[Textbox] field.</summary>
        public QuantityTextBox() : base(eFieldType.Quantity) { }

        /// <summary>Constructs a new myQuantity[Textbox] field with a name.</summary>
        public QuantityTextBox(string Name) : base(eFieldType.Quantity, Name) { }

        protected override void OnTextChanged(EventArgs e)
        {
            gmdlUtility.WriteDebug("myControls.QuantityTextBox.OnTextChanged", this.Text);
            // return calculated result.
            lclQty = 0;

            base.SuspendLayout();
            if (GlobalInfo.gblUseControlStyling)
                IsValid = true;
            else
                BackColor = SystemColors.Window;
            lclValid = true;
            // Partial numbers such as "-", "." and "-." count as valid while typing and are not
            // parsed.
            if (this.Text.Trim() != "-" && this.Text.Trim() != "." && this.Text.Trim() != "-." && this.Text.Trim().Length > 0)
            {

                // The letters C and P switch to the alternate and other units, then empty the box.
                // That empties lclQty again through a nested text change.
                switch (this.Text)
                {
                    //ALT UOM
                    case "C":
                        UOM = GlobalInfo.StockLookup.AUOM;
                        this.Text = string.Empty;
                        lclMultiplier = 1;
                        break;
                    case "P":
                        //OUR UOM
                        UOM = GlobalInfo.StockLookup.OUOM;
                        this.Text = string.Empty;
                        lclMultiplier = 1;

                        break;
                    default:
                        // An expression is evaluated first, and only text without operators
                        // reaches the plain number parse.
                        if (!(CheckQty()))  //this checks for math operators (+, X, etc)
                        {

                            //if still not set (not blank, not negative, not integer), ensures integral entry only.
                            if (!GlobalInfo.TryParseDecimal(this.Text))
                            {
                                //if we take it from a bar code, we cut off everything but digits
                                if (GlobalInfo.Info.GetQtyFlag)
                                {
                                    int i = 0;
                                    string strQty = this.Text;
                                    while (i < strQty.Length)
                                    {
                                        if (!GlobalInfo.TryParseInt32(strQty.Substring(i, 1)))
                                        {
                                            strQty = strQty.Remove(i, 1);
                                        }
                                        else
                                        {
                                            i++;
                                        }
                                    }
                                    this.Text = strQty;
                                }
                                else
                                {
                                    if (GlobalInfo.gblUseControlStyling)
                                        IsValid = false;
                                    else
                                        BackColor = Color.Red;
                                    lclValid = false;
                                }
                            }
                            else
                            {
                                lclQty = System.Convert.ToDecimal(this.Text);
                                CheckDecimals();
                            }
                        }

                        break;
                }
            }
            SetInfo();
            
            base.ResumeLayout();

            base.OnTextChanged(e);
        }

        /// <summary>Checks the text for math operators X, *, space or +.</summary>
        /// <remarks>True if something is found.</remarks>
        private bool CheckQty()
        {
            string strQty = this.Text.Trim().ToUpper();
            if (strQty.IndexOfAny(lclTestChars) >= 0)
            {
                // The computed result is shown as "= total". The text itself stays the expression,
                // so Quantity returns the result and not the text.
                lclQty = ComputeQty(strQty);
                lclMultDisplay = 2;
                SetInfo();
                return true;
            }
            else
                return false;
        }

        /// <summary>Takes a math expression X + Y and parses it into a decimal equivalent.</summary>
        private decimal ComputeQty(string textQty)
        {
            decimal retVal = 0;
            string value = string.Empty;
            // The running total starts at 0 with a pending add, so the first number is added to
            // it.
            int func = 1;
            int i = 0;
            string chr = null;

            for (i = 0; i <= textQty.Length - 1; i++)
            {
                chr = textQty.Substring(i, 1);
				// Digits, '-' and '.' build the current number. A bad combination such as "1-2"
				// is no number, and calcQty marks the entry invalid.
				if (GlobalInfo.TryParseInt32(chr) || chr == "-" || chr == ".")
					value = value + chr;
                else
                {
                    retVal = calcQty(ref func, ref value, retVal);
                    switch (chr)
                    {
						case " ":
							// A space counts as an add only when no operator is pending, so "3 x
							// 4" still multiplies. Example: "2X3+4" gives (0+2)*3+4 = 10.
							if (func == 0)
								func = 1;
							break;
						case "X":
						case "*":
                            func = 2;
							break;
						case "+":
                            func = 1;
							break;

                        // Any other character marks the entry invalid but does not stop
                        // evaluation, and the remaining numbers are still combined.
                        default:
                            if (GlobalInfo.gblUseControlStyling)
                                IsValid = false;
                            else
                                BackColor = Color.Red;
                            lclValid = false;
                            break;
                    }
                }
            }

            retVal = calcQty(ref func, ref value, retVal);
            return retVal;
        }

        private decimal calcQty(ref int Func, ref string Value, decimal Current)
        {
            decimal ret = Current;
            // The pending operator is used up only when a number is present, so a run of
            // separators applies the last operator to the next number.
            if (Func != 0 && Value.Trim().Length > 0)
            {
                decimal mqty = 0;
                if (GlobalInfo.TryParseDecimal(Value.Trim()))
                    mqty = System.Convert.ToDecimal(Value.Trim());
                else
                {
                    if (GlobalInfo.gblUseControlStyling)
                        IsValid = false;
                    else
                        BackColor = Color.Red;
                    lclValid = false;
                }

                switch (Func)
                {
                    case 1:
                        ret = ret + mqty;
                        break;
                    case 2:
                        ret = ret * mqty;
                        break;
                }
                // Func = 0 means the next number needs an operator. A number that follows with
                // none gets appended to the previous digits.
                Func = 0;
                Value = "";
            }
            return ret;
        }

		public bool ZeroSelected
		{
			get { return zeroSelected; }
			set
			{
				zeroSelected = value;
				if (btnZero != null)
				{
					// When selected, the button shows the unlocked image, and otherwise the locked
					// one.
					if (zeroSelected)
						btnZero.Image = new Bitmap(GlobalInfo.myAssembly.GetManifestResourceStream(Window.GetCurrentNamespace() + ".Images.unlocked.png"));
					else
						btnZero.Image = new Bitmap(GlobalInfo.myAssembly.GetManifestResourceStream(Window.GetCurrentNamespace() + ".Images.locked.png"));
				}
			}
		}

		public void DisplayZeroButton(bool display)
		{
			InDisplayButton = true;
			if (display)
			{
				if (btnZero == null)
				{
					btnZero = new PictureBox();
					btnZero.Name = "btnZero";

					btnZero.Image = new Bitmap(GlobalInfo.myAssembly.GetManifestResourceStream(Window.GetCurrentNamespace() + ".Images.locked.png"));
					
					// The button goes on the parent, so the box must already be parented before
					// the first call with display set to true.
					if (!Parent.Controls.Contains(btnZero))
						Parent.Controls.Add(btnZero);
					btnZero.Click += new EventHandler(btnZero_Click);
				}

				btnZero.SizeMode = PictureBoxSizeMode.StretchImage;
				btnZero.Size = new Size(this.Height, this.Height);
				// ResizedForButton stops repeated calls from shrinking the box more than once, and
				// hiding restores the width only if it was actually reduced.
				if (Width > Height)
				{
					if (!ResizedForButton)
						Width -= Height;
					ResizedForButton = true;
				}
				else
					ResizedForButton = false;

				// The button takes up the square of width equal to the box's height freed to the
				// right of the shrunk box.
				btnZero.Location = new Point(Right, Top);
				if (!btnZero.Visible)
					btnZero.Visible = true;
				btnZero.TabStop = false;
				btnZero.BringToFront();
			}
			else if (btnZero != null)
			{
				btnZero.Visible = false;
				if (ResizedForButton)
					Width += Height;
				ResizedForButton = false;
			}
			InDisplayButton = false;
		}

		void btnZero_Click(object sender, EventArgs e)
		{
			// Toggling is blocked while the quantity box is disabled.
			if (!this.Enabled)
				return;
			ZeroSelected = !ZeroSelected;
		}

		private bool zeroSelected;

		new private void SetZeroImage()
		{
		}

	}

}
