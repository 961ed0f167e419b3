/*
 * Shows one reference table, picked through Display, in a read-only grid under a translated
 * heading that also becomes the window title, with an Exit button below. Load calls
 * Window.GlobalFormSetup and lays out the controls once. Each Activated reloads the table unless
 * gmdlMain.CurrentForm already holds this form's Name. Exit clears that name before hiding, so the
 * next activation reads the data again.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace SelbeNo
{
	/// <summary>
	/// Read-only view of one of the reference tables in the info database: scan codes, stock
	/// codes, warehouses, bins or lists, as Display says. The table is read again each time the
	/// form is shown.
	/// </summary>
	public class gfrmCodes : Form
	{
		public enum eDisplay
		{
			Codes,
			StockCodes,
			Warehouses,
			Bins,
			Lists
		}

		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.Button btnExit;
		internal gcntDataGrid dgCodes;
		internal System.Windows.Forms.Label lblHeader;
		private eDisplay lclDisplay;

		/// <summary>
		/// Write-only, and read only by LoadData: while this form is the current one, a new value
		/// shows only after Exit clears CurrentForm or after LoadData is called directly.
		/// </summary>
		public eDisplay Display
		{
			set { lclDisplay = value; }
		}

		public gfrmCodes()
		{
			Load += frmLoad;
			Activated += frmActivated;
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
					components.Dispose();
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		private void SetupForm()
		{
			Window.Top(lblHeader);
			// Layout runs bottom up: the button sits one border above the client bottom, then the
			// grid stretches from just below the header to one border above the button, 3 pixels
			// in from each side.
			btnExit.Top = ClientRectangle.Height - GlobalInfo.HeightBorder - btnExit.Height;
			Window.Center(btnExit);
			dgCodes.Top = Window.Below(lblHeader);
			dgCodes.Height = btnExit.Top - GlobalInfo.HeightBorder - dgCodes.Top;
			dgCodes.Left = 3;
			dgCodes.Width = ClientRectangle.Width - 6;
		}

		/// <summary>
		/// The table for the current Display, from the lookup class that owns it.
		/// </summary>
		internal DataTable LoadData()
		{
			DataTable dt = null;
			// A Display outside the five cases leaves dt null: the grid is emptied, null is
			// returned and the header keeps its previous text.
			switch (lclDisplay)
			{
				case eDisplay.Codes:
					lblHeader.Text = GlobalInfo.Translation.Translate(R.gcScanCodes);
					dt = GlobalInfo.Codes.View();
					break;
				case eDisplay.StockCodes:
					lblHeader.Text = GlobalInfo.Translation.Translate(R.gcStockCodes);
					dt = GlobalInfo.StockLookup.View();
					break;
				case eDisplay.Warehouses:
					lblHeader.Text = GlobalInfo.Translation.Translate(R.gcWarehouses);
					dt = GlobalInfo.WhseLookup.View();
					break;
				case eDisplay.Bins:
					lblHeader.Text = GlobalInfo.Translation.Translate(R.gcBins);
					dt = GlobalInfo.BinLookup.View();
					break;
				case eDisplay.Lists:
					lblHeader.Text = GlobalInfo.Translation.Translate("Lists");
					dt = GlobalInfo.Lists.View();
					break;
			}
			this.Text = lblHeader.Text;
			// Clearing the source first makes the grid rebind even when View hands back the same
			// table object.
			dgCodes.DataSource = null;
			dgCodes.DataSource = dt;
			return dt;
		}

		private void frmLoad(object sender, EventArgs e)
		{
			Window.GlobalFormSetup(this);
			SetupForm();
		}

		private void frmActivated(object sender, EventArgs e)
		{
			// Activated also fires on returning from a dialog or another window; this name check
			// keeps those from re-reading the table.
			if (gmdlMain.CurrentForm == Name)
				return;
			Window.Waiting(true);
			LoadData();
			Window.Waiting(false);
			gmdlMain.CurrentForm = Name;
		}

		private void btnExit_Click(object sender, EventArgs e)
		{
			gmdlMain.CurrentForm = string.Empty;
			this.Hide();
		}

		private void InitializeComponent()
		{
			this.btnExit = new System.Windows.Forms.Button();
			this.dgCodes = new SelbeNo.gcntDataGrid();
			this.lblHeader = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnExit
			// 
			this.btnExit.BackColor = System.Drawing.SystemColors.Control;
			this.btnExit.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnExit.Location = new System.Drawing.Point(117, 238);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size((int)(48F * SelbeNo.GlobalInfo.gblDisplayFactor.Width), (int)(21F * SelbeNo.GlobalInfo.gblDisplayFactor.Height));
			this.btnExit.TabIndex = 5;
			this.btnExit.Text = SelbeNo.GlobalInfo.Translation.Translate(R.gcExit);
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// dgCodes
			// 
			this.dgCodes.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgCodes.Location = new System.Drawing.Point(3, 25);
			this.dgCodes.Name = "dgCodes";
			this.dgCodes.ReadOnly = true;
			this.dgCodes.RowHeadersVisible = false;
			this.dgCodes.Size = new System.Drawing.Size(236, 207);
			this.dgCodes.TabIndex = 4;
			// 
			// lblHeader
			// 
			this.lblHeader.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.lblHeader.Location = new System.Drawing.Point(32, 7);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size((int)(232F * SelbeNo.GlobalInfo.gblDisplayFactor.Width), (int)(15F * SelbeNo.GlobalInfo.gblDisplayFactor.Height));
			this.lblHeader.TabIndex = 6;
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// gfrmCodes
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.dgCodes);
			this.Controls.Add(this.lblHeader);
			this.Font = SelbeNo.GlobalInfo.gblFont;
			this.Name = "gfrmCodes";
			this.ResumeLayout(false);
		}
	}
}
