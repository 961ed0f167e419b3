/*
 * Shows the detail rows for the current status in a grid, lets a scanned barcode jump to the
 * matching row, and lets the user clear a row from a context menu. Load lays out the controls,
 * subscribes Activated and runs it once. Activation reloads the grid only when
 * gmdlMain.CurrentForm differs from this form's name, and Deactivate empties that name so the next
 * activation reloads. Queued scans in GlobalInfo.gblScans are drained one by one, and each search
 * starts just after the last matched row. Clearing either removes a license plate after
 * confirmation or reverses a picked quantity, and then reloads.
 */
using global::System.Diagnostics;
using global::System.Drawing;
using global::System.Windows.Forms;
using System;
using System.Data;
using System.Windows.Forms;
using static SelbeNo.gclsInfo;

namespace SelbeNo
{
	public class gfrmDetails : Form
	{
		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.Button btnExit;
		internal gcntDataGrid dgDetails;
		internal System.Windows.Forms.Label lblHeader;
		internal System.Windows.Forms.ContextMenu cMenuDetails;
		internal System.Windows.Forms.MenuItem cMenuClear;
		/// <summary>
		/// True while ProcessScans is draining the queue, so HandleScan does not start a second
		/// drain.
		/// </summary>
		private bool ProcessingScans;
		/// <summary>
		/// Holds the HandleScan delegate, assigned in frmLoad.
		/// </summary>
		private EventHandler ScanEventHandler;
		/// <summary>
		/// Row count of the bound table, captured by LoadData and used as the search bound in
		/// ProcessInput.
		/// </summary>
		private int Rows;
		/// <summary>
		/// Index of the row selected by the last matching scan; LoadData resets it to -1 so the
		/// next search starts at row 0.
		/// </summary>
		private int CurrentRow;
		/// <summary>
		/// Row under the last press on a cell or row header, otherwise -1; cMenuClear_Click does
		/// nothing while it is negative.
		/// </summary>
		private int ClickRow;
		/// <summary>
		/// Program part of the header whose table style is installed; starts empty so the first
		/// load removes no style.
		/// </summary>
		private string CurrentView;
		private bool bMaximized;
		/// <summary>
		/// Set when MouseDown has already opened the menu, so the matching MouseUp does not open it
		/// a second time.
		/// </summary>
		private bool bInRightClick;

		[DebuggerNonUserCode()]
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

		/// <summary>
		/// Places the header at the top and the Exit button centered at the bottom, and stretches
		/// the grid to fill the space between them; it reads ClientRectangle, so it runs after
		/// GlobalFormSetup.
		/// </summary>
		private void SetupForm()
		{
			Window.Top(lblHeader);
			btnExit.Top = ClientRectangle.Height - GlobalInfo.HeightBorder - btnExit.Height;
			Window.Center(btnExit);
			dgDetails.Top = Window.Below(lblHeader);
			dgDetails.Height = btnExit.Top - GlobalInfo.HeightBorder - dgDetails.Top;
			dgDetails.Left = 0;
			dgDetails.Width = Width;
		}
		
		/// <summary>
		/// Rebinds the grid and resets the scan search state; the cast assumes Details.View()
		/// returns a DataTable.
		/// </summary>
		private void LoadData()
		{
			Window.Waiting(true);
			LoadDetails();
			dgDetails.RowHeadersVisible = false;
			// Trims 3 pixels from each side of the full width that SetupForm gave the grid.
			dgDetails.Left = 3;
			dgDetails.Width = Width - 6;
			var s = (DataTable)dgDetails.DataSource;
			Rows = s.Rows.Count;
			CurrentRow = -1;
			// An empty table leaves the current row index untouched.
			if (Rows > 0)
				dgDetails.CurrentRowIndex = 0;
			Window.Waiting(false);
		}

        private void LoadDetails()
		{
			switch (GlobalInfo.gblProgram) {
				case gclsInfo.eProgram.eReceiving:
					lblHeader.Text = GlobalInfo.Translation.Translate("Receiver");
					break;
				case gclsInfo.eProgram.eShipping:
					lblHeader.Text = GlobalInfo.Translation.Translate("Shipment");
					break;
				case gclsInfo.eProgram.eWaveStd:
					lblHeader.Text = GlobalInfo.Translation.Translate("Take");
					break;
				case gclsInfo.eProgram.eMakeToStock:
					lblHeader.Text = GlobalInfo.Translation.Translate("Orders");
					break;
				case gclsInfo.eProgram.eCmtToLot:
					lblHeader.Text = GlobalInfo.Translation.Translate("Issues");
					break;
				case gclsInfo.eProgram.eVerify:
					lblHeader.Text = GlobalInfo.Translation.Translate("Verify");
					break;
				case gclsInfo.eProgram.ePickToLP:
					lblHeader.Text = GlobalInfo.Translation.Translate("Pick to LP");
					break;
                case gclsInfo.eProgram.eLCTVerification:
                    lblHeader.Text = GlobalInfo.Translation.Translate("LCT");
                    break;
				case gclsInfo.eProgram.eInvAdjCycle:
					lblHeader.Text = GlobalInfo.Translation.Translate("Cycle");
					break;
				case gclsInfo.eProgram.eWavePick:
					lblHeader.Text = GlobalInfo.Translation.Translate("Wave Picking");
					break;
            }
            // The style is swapped only when the program part of the header changes; on the first
            // load CurrentView is empty, so nothing is removed.
            if (CurrentView != lblHeader.Text)
            {
                if (CurrentView.Length > 0)
                {
                    dgDetails.TableStyles.RemoveAt(0);
                }
                CurrentView = lblHeader.Text;
            }
            // The status text is appended after CurrentView is recorded, so the next comparison
            // sees only the program part.
            lblHeader.Text += " " + GlobalInfo.Status.Current + " Details";
			if (dgDetails.TableStyles.Count > 0)
				dgDetails.TableStyles.RemoveAt(0);
			// Clearing the source first makes the grid drop the old binding before the new view is
			// attached.
			dgDetails.DataSource = null;
			dgDetails.DataSource = GlobalInfo.Details.View();
			// When no style is mapped to the view name, one is built from Details.Style using a
			// bold copy of the grid font.
			if (!dgDetails.TableStyles.Contains(GlobalInfo.Details.ViewName)) {
				var fntDump = new Font(dgDetails.Font.Name, dgDetails.Font.Size, FontStyle.Bold);
				dgDetails.TableStyles.Add(GlobalInfo.Details.Style(fntDump, dgDetails));
			}
		}
		
		private void frmActivated(object sender, EventArgs e)
		{
			// Skips the reload when this form is already current, so repeated Activated events do
			// not rebuild the grid.
			if (gmdlMain.CurrentForm == Name)
				return;
			LoadData();
			gmdlMain.CurrentForm = Name;
		}
		
		public gfrmDetails()
		{
			// Must be set before the first LoadDetails, which reads CurrentView.Length.
			CurrentView = string.Empty;
			Load += frmLoad;
            Deactivate += gfrmDetails_Deactivate;
            InitializeComponent();
        }


		private void gfrmDetails_Deactivate(object sender, EventArgs e)
		{
			// Clearing the name makes the next activation reload the data.
			gmdlMain.CurrentForm = string.Empty;
		}


        private void frmLoad(object sender, EventArgs e)
		{
			Window.GlobalFormSetup(this);
			SetupForm();
			ScanEventHandler = HandleScan;
			Activated += frmActivated;
			// Called directly so the data loads during Load; later activations reload only after a
			// Deactivate.
			frmActivated(sender, e);
			bMaximized = Window.Restore(this);
		}
		
		/// <summary>
		/// A press on a cell or row header records ClickRow, and other hit types leave it at -1. On
		/// a cell, when gmdlUtility.RecognizeGesture returns true, the menu opens at once and
		/// bInRightClick tells MouseUp to stay quiet.
		/// </summary>
		private void dgDetails_MouseDown(object sender, MouseEventArgs e)
		{
			DataGrid.HitTestInfo ck = null;
			ck = dgDetails.HitTest(e.X, e.Y);
			ClickRow = -1;
			switch (ck.Type) {
				case DataGrid.HitTestType.None:
				case DataGrid.HitTestType.Caption:
				case DataGrid.HitTestType.ColumnResize:
				case DataGrid.HitTestType.RowResize:
				case DataGrid.HitTestType.ParentRows:
				case DataGrid.HitTestType.ColumnHeader:
				default:
            {
                    break;
                }
				case DataGrid.HitTestType.Cell:
            {
                    ClickRow = ck.Row;
                    if (gmdlUtility.RecognizeGesture(dgDetails.Handle.ToInt32(), e.X, e.Y, e.Button))
                    {
                        bInRightClick = true;
                        cMenuDetails.Show(dgDetails, new Point(e.X, e.Y));
                    }
                    break;
                }
				case DataGrid.HitTestType.RowHeader:
            {
                    ClickRow = ck.Row;
                    break;
                }
            }
        }

        /// <summary>
        /// A release on a cell or row header opens the Clear menu for that row, unless MouseDown
        /// already opened it for the same press.
        /// </summary>
        private void dgDetails_MouseUp(object sender, MouseEventArgs e)
		{
			if (bInRightClick) {
				bInRightClick = false;
				return;
			}
			DataGrid.HitTestInfo ck = null;
			ck = dgDetails.HitTest(e.X, e.Y);
			switch (ck.Type) {
				case DataGrid.HitTestType.Cell:
				case DataGrid.HitTestType.RowHeader:
					ClickRow = ck.Row;
					cMenuDetails.Show(dgDetails, new Point(e.X, e.Y));
					break;
				case DataGrid.HitTestType.None:
					break;
				case DataGrid.HitTestType.Caption:
					break;
				case DataGrid.HitTestType.ColumnResize:
					break;
				case DataGrid.HitTestType.ParentRows:
					break;
				case DataGrid.HitTestType.ColumnHeader:
					break;
				case DataGrid.HitTestType.RowResize:
					break;
			}
		}

		/// <summary>
		/// Reads the scan and locates it in the Details DataGrid.  Scrolls the
		/// DataGrid to the row.
		/// </summary>
		/// <param name="Scan">Barcode that must be found.</param>
		private void ProcessInput(string Scan)
		{
			// Searches forward from the row after CurrentRow and wraps to the top. With Rows=5 and
			// CurrentRow=2 it checks rows 3 and 4, then wraps and checks rows 0 to 2, because the
			// bound becomes the grid's current row index plus 1. With CurrentRow=4 it starts at 0
			// and checks 0 to 4 once. With Rows=0 the loop never runs.
			int iLocate = CurrentRow + 1;
			if (iLocate == Rows)
				iLocate = 0;
			int iLastRowToCheck = Rows;
			int iFound = -1;
			bool bStartAtZero = iLocate == 0;

			dgDetails.SuspendLayout();
			try
			{
				while (iLocate < iLastRowToCheck)
				{
					// A row matches when the scan equals the text of column 0 or column 1; the
					// non-short-circuit | evaluates both sides.
					if (Scan == dgDetails[iLocate, 0].ToString() | Scan == dgDetails[iLocate, 1].ToString())
					{
						if (CurrentRow > -1)
							dgDetails.UnSelect(CurrentRow);
						CurrentRow = iLocate;
						dgDetails.CurrentRowIndex = iLocate;
						iFound = iLocate;
						dgDetails.Select(iLocate);
						// Returning inside try still runs the finally block, so layout resumes.
						return;
					}
					else
					{
						iLocate++;
						if (iLocate == Rows && !bStartAtZero)
						{
							iLocate = 0;
							iLastRowToCheck = dgDetails.CurrentRowIndex + 1;
						}
					}
				}
				// Reached only when no row matched, so iFound is -1 here.
				dgDetails.Feature(iFound);
			}
			finally
			{
				dgDetails.ResumeLayout();
			}
		}

		private void ProcessScans()
		{
			ProcessingScans = true;
			try
			{
				// A nonzero queue count converts to true, so the loop runs until the queue is
				// empty.
				while (Convert.ToBoolean(GlobalInfo.gblScans.Count))
				{
					ProcessInput(GlobalInfo.gblScans.Dequeue().ToString());
				}
			}
			finally
			{
				ProcessingScans = false;
			}
		}

		private delegate void CallPost();
		private void HandleScan(object sender, EventArgs e)
		{
			if (ProcessingScans)
				return;
			// From another thread, BeginInvoke queues ProcessScans onto the form's thread without
			// waiting for it.
			if (InvokeRequired)
			{
				var d = new CallPost(ProcessScans);
				BeginInvoke(d);
			}
			else
			{
				ProcessScans();
			}
		}
		
		private void cMenuClear_Click(object sender, EventArgs e)
		{
			
			int I;
			decimal decPick;
			int lclItem;
			string sSerial;
			string sBinCode;
			string sLot;
			string sScan = string.Empty;
			if (ClickRow < 0)
				return;
			I = Convert.ToInt32(dgDetails[ClickRow, GlobalInfo.Details.CounterInView]);
			sScan = string.Empty;
			// A column index of -1 means the view has no such column, and the value stays empty.
			if (GlobalInfo.Details.ScanInView > -1)
				sScan = dgDetails[ClickRow, GlobalInfo.Details.ScanInView].ToString();
			if (!string.IsNullOrEmpty(sScan))
			{
				GlobalInfo.Details.Read(I);
				sScan = GlobalInfo.Details.TareScan;
				if (string.IsNullOrEmpty(sScan))
					sScan = GlobalInfo.Details.PackScan;
				if (string.IsNullOrEmpty(sScan))
					sScan = GlobalInfo.Details.StockScan;

				MessageBoxAsync.Show("Please confirm removal of the license plate : " + sScan, "Confirm Request",
					MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2,
					() => {
						mdlLicensePlates.RemoveScan(sScan);
						LoadData();
					},
					() => LoadData());
				return;
			}
			// Otherwise the pick is reversed: a quantity of 3 is passed as -3 to UpdatePickInfo
			// and UpdateCounted. The item is read before both calls, and ClearItem then clears the
			// detail row.
			decPick = Convert.ToDecimal(dgDetails[ClickRow, GlobalInfo.Details.QuantityInView]);
			lclItem = Convert.ToInt32(dgDetails[ClickRow, GlobalInfo.Details.ItemInView]);
			sSerial = string.Empty;
			if (GlobalInfo.Details.SerialInView > -1)
				sSerial = dgDetails[ClickRow, GlobalInfo.Details.SerialInView].ToString();
			sBinCode = string.Empty;
			if (GlobalInfo.Details.BinInView > -1)
				sBinCode = dgDetails[ClickRow, GlobalInfo.Details.BinInView].ToString();
			sLot = string.Empty;
			if (GlobalInfo.Details.LotInView > -1)
				sLot = dgDetails[ClickRow, GlobalInfo.Details.LotInView].ToString();
			GlobalInfo.Items.ReadItem(lclItem);
			gmdlMain.UpdatePickInfo(-decPick, sSerial, sBinCode, string.Empty, sLot);
			GlobalInfo.Items.UpdateCounted(-decPick);
			GlobalInfo.Details.ClearItem(lclItem, I);
			LoadData();
		}

		private void btnExit_Click(object sender, EventArgs e)
		{
			// Hides this form and shows the items form.
			this.Hide();
			My.MyProject.Forms.gfrmItems.Show();
        }

        private void InitializeComponent()
        {
            this.btnExit = new System.Windows.Forms.Button();
            this.dgDetails = new SelbeNo.gcntDataGrid();
            this.lblHeader = new System.Windows.Forms.Label();
            this.cMenuDetails = new System.Windows.Forms.ContextMenu();
            this.cMenuClear = new System.Windows.Forms.MenuItem();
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
            // dgDetails
            // 
            this.dgDetails.BackgroundColor = System.Drawing.Color.FromArgb(Convert.ToByte(128), Convert.ToByte(128), Convert.ToByte(128));
            this.dgDetails.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgDetails.Location = new System.Drawing.Point(28, 25);
            this.dgDetails.Name = "dgDetails";
            this.dgDetails.Size = new System.Drawing.Size(236, 207);
            this.dgDetails.TabIndex = 4;
            this.dgDetails.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgDetails_MouseDown);
            this.dgDetails.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dgDetails_MouseUp);
            // 
            // lblHeader
            // 
            this.lblHeader.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblHeader.Location = new System.Drawing.Point(32, 7);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size((int)(232F * SelbeNo.GlobalInfo.gblDisplayFactor.Width), (int)(15F * SelbeNo.GlobalInfo.gblDisplayFactor.Height));
            this.lblHeader.TabIndex = 6;
            this.lblHeader.Text = SelbeNo.GlobalInfo.Translation.Translate(R.gcDetails);
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // cMenuDetails
            // 
            this.cMenuDetails.MenuItems.Add(this.cMenuClear);
            // 
            // cMenuClear
            // 
            this.cMenuClear.Text = SelbeNo.GlobalInfo.Translation.Translate(R.gcClear);
            this.cMenuClear.Click += new System.EventHandler(this.cMenuClear_Click);
            // 
            // gfrmDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(289, 301);
            this.ControlBox = false;
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.dgDetails);
            this.Controls.Add(this.lblHeader);
            this.Font = SelbeNo.GlobalInfo.gblFont;
            this.Name = "gfrmDetails";
            this.Text = SelbeNo.GlobalInfo.Translation.Translate(R.gcDetails);
            this.ResumeLayout(false);
        }
    }
}
