/*
 * Collects lot numbers, serials and bins for each component in a clsLSInfo list until each
 * component's required quantity is covered. The caller sets LSInfo and ParentQty and calls
 * Initialize. The first activation then calls NextItem, which walks the list and picks lots,
 * serials or bins for each component. Each Enter or Accept runs CheckAccept, which validates the
 * entry, records it with the parent quantity's sign, and either lowers the remaining quantity or
 * moves on. Past the last component the dialog closes with OK; Cancel or Esc closes it with
 * Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using SelbeNo.myControls;

namespace SelbeNo
{
    internal class clsFrmLots : DirectForm
    {
        private string lclMsg;
        /// <summary>
        /// The component list being worked through; SetTo moves its current component, and the Add
        /// calls record entries against that component.
        /// </summary>
        private clsLSInfo cList;
        /// <summary>
        /// Size of the parent quantity only; its sign is kept in bNegative.
        /// </summary>
        private decimal iParentQty;
        /// <summary>
        /// Quantity still to enter for the current component and mode; each SetFor method resets
        /// it, and partial entries lower it.
        /// </summary>
        private decimal iQty;
        /// <summary>
        /// Index of the current component; it is -1 before the first one.
        /// </summary>
        private int iPtr;

        /// <summary>
        /// The SetFor methods set exactly one of these flags. NextItem also sets OnSerials after
        /// lots, to mark the serials step as done.
        /// </summary>
        private bool OnLots;
        private bool OnSerials;
        private bool OnBins;
        /// <summary>
        /// Stops later activations, such as a return from a message box, from advancing to the next
        /// item; only the first activation after Initialize starts the walk.
        /// </summary>
        private bool frmActive;
        private bool bNegative;

        internal Label lblMsg;
        internal Label lblQty;
        internal QuantityTextBox tbQty;

        internal Button btnCancel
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

        internal Button btnAccept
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

        internal myTextbox tbInput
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

        /// <summary>
        /// Splits the parent quantity into size and sign. For example, -3 gives iParentQty 3 and
        /// bNegative true, so a component with 2 per parent needs 6, and each entry for it is
        /// recorded as a negative quantity.
        /// </summary>
        public decimal ParentQty
        {
            set
            {
                iParentQty = Math.Abs(value);
                bNegative = (value < 0);
            }
        }

        /// <summary>
        /// Run before showing the dialog, so that the next activation restarts the walk at the
        /// first component.
        /// </summary>
        public void Initialize()
        {
            iPtr = -1;
            OnLots = false;
            OnSerials = false;
            OnBins = false;
            frmActive = false;
        }

        /// <summary>
        /// Nothing posts from this dialog; its results are the entries added to the list and the
        /// DialogResult.
        /// </summary>
        public override bool PerformPost()
        {
            bool bResult = false;
            return bResult;
        }

        public clsLSInfo LSInfo
        {
            set { cList = value; }
        }

        public string Message
        {
            set
            {
                lclMsg = value;
                lblMsg.Text = value;
            }
        }

        public void Accept()
        {
            if (!CheckAccept()) tbInput.Focus();
        }

        public bool CheckAccept()
        {
            string sMsg;

            if (tbInput.Empty)
            {
                sMsg = string.Empty;
                if (OnLots) sMsg = "Lot number required";
                if (OnSerials) sMsg = "Serial number required";
                if (OnBins) sMsg = "Bin required";
                Window.mBoxError(sMsg);
                return false;
            }


            if (OnLots)
            {
                if (!gmdlChecks.CheckLot(tbInput)) return false;
            }

            if (OnSerials)
            {
                if (!gmdlChecks.CheckSerial((myControls.myTextbox)tbInput)) return false;
            }

            if (OnBins)
            {
                // Only checked: the bin goes into cList, not into the screen's Post.Bin.
                string sBin = string.Empty;
                if (!gmdlChecks.TestBin(tbInput, ref sBin, Post.Warehouse)) return false;
            }

            string sAccept = tbInput.Text;
            // With the case flag set, entries are stored in upper case.
            if (GlobalInfo.Info.GetCaseFlag) { sAccept = sAccept.ToUpper(); };

            // The quantity must be numeric and positive. The sign is applied below from bNegative.
            decimal decQty;
            if (!decimal.TryParse(tbQty.Text, out decQty) || decQty <= 0)
            {
                Window.mBoxError("Invalid quantity!");
                return false;
            }

            // More than the remaining quantity is refused. An equal amount finishes this
            // component's mode, and a smaller amount leaves the rest to enter.
            if (decQty > iQty)
            {
                Window.mBoxError("Quantity greater then required!");
                return false;
            }

            decimal decAdjQty = decQty;
            if (bNegative) decAdjQty = decAdjQty * -1;

            if (OnLots)
            {
                cList.AddLot(cList.Component, sAccept, decAdjQty);
            }

            if (OnSerials)
            {
                // With a negative quantity, a serial that already exists asks for confirmation;
                // answering No clears the entry and keeps the same quantity pending.
                if ((bNegative) && SerialExists(sAccept))
                {
                    if ((MessageBoxF.Show("Serial Number Already Exists - Continue?", "Serial Check", MessageBoxButtons.YesNo, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button2)) == System.Windows.Forms.DialogResult.No)
                    {
                        tbInput.Clear();
                        return false;
                    }
                }
                cList.AddSerial(cList.Component, sAccept, decAdjQty);
            }

            if (OnBins)
            {
                cList.AddBin(cList.Component, sAccept, decAdjQty);
            }

            // With 6 required, entering 4 leaves 2 and redisplays the prompt; entering 2 then
            // matches, and NextItem moves on.
            if (decQty == iQty)
            {
                NextItem();
            }
            else
            {
                iQty = iQty - decQty;
                SetItem();
            }

            return true;
        }

        private void SetForLots()
        {
            this.OnLots = true;
            this.OnSerials = false;
            this.OnBins = false;
            // Per-component quantity times the parent size: for example, 2 times 3 needs 6.
            this.iQty = cList.Quantity * iParentQty;
            lblMsg.Text = GlobalInfo.Translation.Translate("Enter Lot for") + " " + this.cList.Component;
            this.tbInput.Label.Text = GlobalInfo.Translation.Translate("Lot")+" : ";
            SetItem();
        }

        private void SetForSerials()
        {
            this.OnLots = false;
            this.OnSerials = true;
            this.OnBins = false;
            this.iQty = cList.Quantity * iParentQty;
            lblMsg.Text = GlobalInfo.Translation.Translate("Enter Serials for") + " " + this.cList.Component;
            this.tbInput.Label.Text = GlobalInfo.Translation.Translate(R.gcSerial) + " : ";
            SetItem();
        }

        private void SetForBins()
        {
            this.OnLots = false;
            this.OnSerials = false;
            this.OnBins = true;
            this.iQty = cList.Quantity * iParentQty;
        
            lblMsg.Text = GlobalInfo.Translation.Translate("Enter Bins for") + " " + this.cList.Component;
            this.tbInput.Label.Text = GlobalInfo.Translation.Translate("Bin")+" : ";
            SetItem();
        }

        private void SetItem()
        {
            lblQty.Text = GlobalInfo.Translation.Translate("Quantity required") + " : " + iQty.ToString("#.###") + " " + cList.UOM;
            tbInput.Text = string.Empty;

            // Lots, bins and batch serials take any quantity up to the remaining one, pre-filled
            // with it. Other serials are entered one at a time, with the quantity fixed at 1. The
            // format "#.###" shows 6 as "6" and 2.5 as "2.5".
            if (OnLots || OnBins || cList.Serials == gclsStockCodes.eSerials.Batch)
            {
                tbQty.Text = iQty.ToString("#.###");
                tbQty.Enabled = true;
            }
            else
            {
                tbQty.Text = "1";
                tbQty.Enabled = false;
            }
            cChain.ForceFocus(tbInput);
        }

        /// <summary>
        /// Within a component, this moves through lots, then serials, then bins, and then on to the
        /// next component. After lots, a component without serials gets OnSerials set so the bins
        /// step below still runs. Components that need none of the three are skipped by the
        /// recursive call.
        /// </summary>
        private void NextItem()
        {
            if (this.OnLots)
            {
                if (cList.Serials == gclsStockCodes.eSerials.None)
                {
                    this.OnSerials = true;
                }
                else
                {
                    SetForSerials();
                    return;
                }
            }

            if ((this.OnSerials) & (this.cList.Bins))
            {
                SetForBins();
                return;
            }

            this.iPtr = this.iPtr + 1;
            if (this.iPtr < this.cList.Count)
            {
                this.cList.SetTo(this.iPtr);
                if (this.cList.Lots == gclsStockCodes.eLots.Traceable)
                {
                    SetForLots();
                    return;
                }

                if (cList.Serials != gclsStockCodes.eSerials.None)
                {
                    SetForSerials();
                    return;
                }

                if (this.cList.Bins)  
                {
                    this.SetForBins();
                    return;
                }

                NextItem();
            } 
            
            else 
            {
                // Past the last component the dialog closes with OK.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.frmActive = false;
                this.Close();
            }
        }
    
        public void Cancel()
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.frmActive = false;
            this.Close();
        }

	    public clsFrmLots()
	        : base(gclsInfo.eProgram.eUnknown)
	    {
	        lclMsg = string.Empty;
	        this.Load += frmLots_Load;
	        this.InitializeComponent();
	        this.Start("Lots", "Lots");
	    }

	    private void btnAccept_Click(System.Object sender, System.EventArgs e)
	    {
	        this.Accept();
	    }

	    private void btnCancel_Click(System.Object sender, System.EventArgs e)
	    {
	        this.Cancel();
	    }

	    private void txtInput_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
	    {
	        System.Windows.Forms.KeyPressEventArgs KeyAscii = e;
	        KeyAscii.Handled = false;

	        // Enter accepts and Esc cancels; setting Handled stops the key from reaching the text
	        // box.
	        if (KeyAscii.KeyChar == GlobalInfo.Cr)
	        {
	            KeyAscii.Handled = true;
	            this.Accept();
	        }

	        if (KeyAscii.KeyChar == GlobalInfo.Esc)
	        {
	            KeyAscii.Handled = true;
	            this.Cancel();
	        }
	    }

	    private void frmLots_Load(System.Object sender, System.EventArgs e)
	    {
	        if (! StartLoad()) return;

	        // Stacks the message and quantity labels at full width, puts the input panel below
	        // them and the buttons below that; these positions replace the ones set in
	        // InitializeComponent.
	        lblMsg.Left = 0 ;
	        lblMsg.Width = this.ClientSize.Width;
	        lblMsg.Font = cChain.SizedFont(lblMsg);
	        lblMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
	        Window.Top(lblMsg);

	        lblQty.Left = lblMsg.Left;
	        lblQty.Width = lblMsg.Width;
	        lblQty.Font = lblMsg.Font;
	        lblQty.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
	        lblQty.Top = Window.Below(lblMsg);

	        tbInput = cChain.CreateTB(eFieldType.Other, "tbInput", "");
	        tbQty = cChain.CreateQty();

	        cChain.MainPanel.Top = Window.Below(lblQty);
	        cChain.DistributePanels();
	        cChain.MainPanel.Height = (int)(100 * GlobalInfo.gblDisplayFactor.Height);

	        btnAccept.Top = Window.Below(cChain.MainPanel);
	        btnCancel.Top = btnAccept.Top;
	        Window.HDistribute(btnAccept, btnCancel);

	        gmdlMenus.AddQueries(this);
	        gmdlMenus.AddModules(this);
	        gmdlMenus.AddHelp(this);

	        imgSignal = NetworkStatus.CreateImage();
	        this.Controls.Add(imgSignal);

	        // Hooked after the controls exist; the direct call makes this first load show the
	        // first component.
	        this.Activated += frm_Activated;
	        this.frm_Activated(sender, e);
	    }

		internal override void frm_Activated(object sender, System.EventArgs e)
	    {
            base.frm_Activated(sender, e);
	        if (!frmActive) NextItem();
	        this.frmActive = true;
	    }

		internal override void ProcessInput(string sInput)
		{
			// This only fills the input field; it does not accept the entry.
			this.tbInput.Text = sInput;
		}

	    /// <summary>
	    /// Asks the system whether the serial is already known, using an INVQSE query filtered on
	    /// the serial alone.
	    /// </summary>
	    private bool SerialExists(string Serial)
	    {
	        // If Serial Exists Then Run Serial Check and return result

	        msg.Message = "Checking Serial";
	        msg.Show();
	        // The serial is escaped for XML because it goes inside an attribute value; a null
	        // serial becomes empty.
	        string sSerial = (Serial ?? "").Replace("&", "&amp;").Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;");
	        System.Text.StringBuilder ds = new System.Text.StringBuilder();
	        ds.Append("<Query xmlns:xsd=\"http://www.w3.org/2001/XMLSchema-instance\" xsd:noNamespaceSchemaLocation=\"INVQSE.XSD\">");
	        ds.Append("<Option>");
	        ds.Append("<Sequence>S</Sequence>");
	        ds.Append("<IncludeTransactions>N</IncludeTransactions>");
	        ds.Append("<IncludeZeroQtyOnHand>Y</IncludeZeroQtyOnHand>");
	        ds.Append("<IncludeOnlyUnitsInService>N</IncludeOnlyUnitsInService>");
	        ds.Append("<IncludeOnlyUnitsOnLoan>N</IncludeOnlyUnitsOnLoan>");
	        ds.Append("<IncludeOnlyUnitsAtDepot>N</IncludeOnlyUnitsAtDepot>");
	        ds.Append("<XslStylesheet/>");
	        ds.Append("</Option>");
	        ds.Append("<Filter>");
	        ds.Append("<SerialNumber FilterType=\"L\" FilterValue=\"" + sSerial + "\"/>");
	        ds.Append("<StockCode FilterType=\"A\" FilterValue=\" \"/>");
	        ds.Append("<Warehouse FilterType=\"A\" FilterValue=\" \"/>");
	        ds.Append("<Location FilterType=\"A\" FilterValue=\" \"/>");
	        ds.Append("<ExpiryDate FilterType=\"A\" FilterValue=\" \"/>");
	        ds.Append("<ScrapDate FilterType=\"A\" FilterValue=\" \"/>");
	        ds.Append("<DateCreated FilterType=\"A\" FilterValue=\" \"/>");
	        ds.Append("<Customer FilterType=\"A\" FilterValue=\" \"/>");
	        ds.Append("<EntryDate FilterType=\"A\" FilterValue=\" \"/>");
	        ds.Append("</Filter>");
	        ds.Append("</Query>");

	        string sResult = GlobalInfo.SYSPRO.Query("INVQSE", ds.ToString());
	        msg.Hide();
	        // Recieve Serial Infomation
	        if (sResult.Length < 300)
	            return false;
	        else
	            return true;
	    }

	    /// <summary>
	    /// Sets up the buttons and labels with fixed positions; frmLots_Load later reworks the
	    /// label and button layout.
	    /// </summary>
	    private void InitializeComponent()
	    {
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnAccept = new System.Windows.Forms.Button();
            this.lblMsg = new System.Windows.Forms.Label();
            this.lblQty = new System.Windows.Forms.Label();
            base.SuspendLayout();
            this.btnCancel.Location = new System.Drawing.Point(126, 177);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(54, 21);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = GlobalInfo.Translation.Translate(R.gcCancel);
            this.btnAccept.Location = new System.Drawing.Point(37, 177);
            this.btnAccept.Name = "btnAccept";
            this.btnAccept.Size = new System.Drawing.Size(54, 21);
            this.btnAccept.TabIndex = 10;
            this.btnAccept.Text = GlobalInfo.Translation.Translate(R.gcAccept);
            this.lblMsg.BackColor = System.Drawing.Color.Transparent;
            this.lblMsg.Location = new System.Drawing.Point(49, 71);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(143, 24);
            this.lblMsg.TabIndex = 12;
            this.lblQty.BackColor = System.Drawing.Color.Transparent;
            this.lblQty.Location = new System.Drawing.Point(49, 71);
            this.lblQty.Name = "lblQty";
            this.lblQty.Size = new System.Drawing.Size(143, 24);
            this.lblQty.TabIndex = 13;
            this.lblQty.Text = GlobalInfo.Translation.Translate(R.gcQuantity) + " :";
            base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            base.ClientSize = new System.Drawing.Size(240, 242);
            base.Controls.Add(this.lblQty);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.btnAccept);
            base.Controls.Add(this.lblMsg);
            Window.ScaleForm(this);
            base.ResumeLayout(false);
	        
	    }

	    private Button withEventsField_btnCancel;
	    private Button withEventsField_btnAccept;
	    private myTextbox withEventsField_txtInput;
	}
}
