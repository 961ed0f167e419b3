/*
 * A scanner test screen that lists every scan it receives in a one-column grid, with the newest
 * scan at the top. On load it builds the grid, restores the window and saved column widths, and
 * warns if Scanning.Status is false. Each activation hands HandleScan to Scanning and starts a
 * test read, and each deactivation unhooks it and stops reading. Scanned values arrive through the
 * GlobalInfo.gblScans queue, which ProcessScans drains on the UI thread into the bound DataTable.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Scaling = System.Drawing.Scaling;
using System.Data.SqlServerCe;

namespace SelbeNo
{
	public class ScanTest : System.Windows.Forms.Form
	{

		#region " Windows Form Designer generated code "

		private System.Windows.Forms.Button _btnContinue;
		private System.Windows.Forms.Button _btnClear;
		private const string btnClearText = "Clear";

		private System.Windows.Forms.PictureBox imgSignal;
		private System.Data.DataTable dt;

		private bool bMaximized;

		/// <summary>
		/// True while ProcessScans is draining the queue, so HandleScan does not start a second
		/// drain.
		/// </summary>
		protected bool ProcessingScans;
		/// <summary>
		/// Created in frm_Load and handed to Scanning.MyEventHandler on every activation.
		/// </summary>
		protected EventHandler ScanEventHandler;

		private delegate void CallPost();

		public ScanTest() : base()
		{

			//This call is required by the Windows Form Designer.
			Load += new EventHandler(frm_Load);
			Activated += new EventHandler(frm_Activated);
			Deactivate += new EventHandler(frm_Deactivate);

			InitializeComponent();
		}

		//Form overrides dispose to clean up the component list.
		[System.Diagnostics.DebuggerNonUserCode()]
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

		internal System.Windows.Forms.Button btnContinue {
			get { return _btnContinue; }
			// Moves the Click handler from the old button to the new one, so assigning the button
			// in InitializeComponent is what wires up btnExit_Click.
			set {
				if (_btnContinue != null) {
					_btnContinue.Click -= new EventHandler(btnExit_Click);
				}
				_btnContinue = value;
				if (_btnContinue != null) {
					_btnContinue.Click += new EventHandler(btnExit_Click);
				}
			}
		}

		internal System.Windows.Forms.Button btnClear {
			get { return _btnClear; }
			set {
				if (_btnClear != null) {
					_btnClear.Click -= new EventHandler(btnClear_Click);
				}
				_btnClear = value;
				if (_btnClear != null) {
					_btnClear.Click += new EventHandler(btnClear_Click);
				}
			}
		}

		internal System.Windows.Forms.Button btnHelp;
		internal System.Windows.Forms.Panel pnlPanel;
		internal System.Windows.Forms.DataGrid dgInfo;
		//Required by the Windows Form Designer

		private System.ComponentModel.IContainer components;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.btnContinue = new System.Windows.Forms.Button();
			btnClear = new System.Windows.Forms.Button();
			btnHelp = new System.Windows.Forms.Button();
			dgInfo = new System.Windows.Forms.DataGrid();
			pnlPanel = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			//
			//pnlPanel
			//
			pnlPanel.Location = Scaling.Scaled(new Point(0, 204));
			pnlPanel.Name = "pnlPanel";
			pnlPanel.Size = Scaling.Scaled(new Size(200, 30));
			pnlPanel.TabStop = false;
			pnlPanel.BackColor = GlobalInfo.gblBackColor;
			//
			//btnContinue
			//
			this.btnContinue.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnContinue.Location = Scaling.Scaled(new Point(5, 2));
			this.btnContinue.Name = "btnContinue";
			this.btnContinue.Size = Scaling.Scaled(new Size(100, 24));
			this.btnContinue.TabIndex = 5;
			this.btnContinue.Text = GlobalInfo.Translation.Translate(R.gcContinue);
			//
			//btnClear
			//
			btnClear.Location = Scaling.Scaled(new Point(118, 2));
			btnClear.Name = "btnClear";
			btnClear.Size = Scaling.Scaled(new Size(50, 24));
			btnClear.TabIndex = 6;
			btnClear.Text = btnClearText;
			//
			//btnHelp
			//
			btnHelp.Location = Scaling.Scaled(new Point(178, 2));
			btnHelp.Name = "btnHelp";
			btnHelp.Size = Scaling.Scaled(new Size(18, 24));
			btnHelp.TabIndex = 6;
			btnHelp.Text = "?";
			//
			//dgInfo
			//
			dgInfo.BackgroundColor = Color.FromArgb(Convert.ToInt32(Convert.ToByte(128)), Convert.ToInt32(Convert.ToByte(128)), Convert.ToInt32(Convert.ToByte(128)));
			dgInfo.Location = Scaling.Scaled(new Point(13, 24));
			dgInfo.Name = "dgInfo";
			dgInfo.Size = Scaling.Scaled(new Size(212, 174));
			dgInfo.TabIndex = 7;
			//
			//ScanTest
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96.0f, 96.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(238, 240);
			this.Controls.Add(dgInfo);
			pnlPanel.Controls.Add(this.btnContinue);
			pnlPanel.Controls.Add(btnClear);
			this.Controls.Add(pnlPanel);
			this.Name = "ScanTest";
			// Use Translation system
			this.Text = GlobalInfo.Translation.Translate("Scanner Test");
			this.ResumeLayout(false);
		}

		#endregion

		private void SetupForm()
		{
			Window.Bottom(pnlPanel);
			Window.Center(pnlPanel);
			dgInfo.RowHeadersVisible = false;
			dgInfo.ColumnHeadersVisible = true;
			dgInfo.Left = GlobalInfo.WidthBorder;
			dgInfo.Width = ClientRectangle.Width - (GlobalInfo.WidthBorder * 2);
			dgInfo.Top = GlobalInfo.HeightBorder * 2;
			// The grid fills the space down to the panel, so Window.Bottom must place the panel
			// before this line runs.
			dgInfo.Height = pnlPanel.Top - dgInfo.Top - GlobalInfo.HeightBorder;
			// DataSource is null only on the first call, so the table and its style are built
			// once.
			if (dgInfo.DataSource == null) {
				SetupTableStyle();
				//Data tables
				dt = new System.Data.DataTable("ScanTest");
				dt.Columns.Add(new System.Data.DataColumn("Scan", typeof(String)));
				dgInfo.DataSource = dt;
			}
			SetupValueWidth();
		}

		private void SetupValueWidth()
		{
			// Set the final width of the value column to fill the rest of 
			// the screen
			int newWidth = 0;
			// The value column is the grid width less two borders; for example, a 220-wide grid
			// with a border of 4 gives a width of 212.
			newWidth = dgInfo.Width - (GlobalInfo.WidthBorder * 2);
			if (dgInfo.TableStyles.Count > 0) {
				dgInfo.TableStyles[0].GridColumnStyles[0].Width = newWidth;
			}
		}

		private void SetupTableStyle()
		{
			//Setup tablestyle
			DataGridTableStyle ts = new DataGridTableStyle();
			ts.MappingName = "ScanTest";
			DataGridColumnStyle cs = null;
			int newWidth = dgInfo.Width - (GlobalInfo.WidthBorder * 2);
			cs = new DataGridTextBoxColumn();
			cs.MappingName = "Scan";
			cs.Width = newWidth;
			cs.HeaderText = "Scan";
			ts.GridColumnStyles.Clear();
			ts.GridColumnStyles.Add(cs);
			dgInfo.TableStyles.Clear();
			dgInfo.TableStyles.Add(ts);
		}

		private void ProcessScans()
		{
			ProcessingScans = true;
			try {
				// Count is checked on every pass, so scans queued while the loop runs are picked
				// up too; inserting each row at index 0 turns a queue of A, B into rows B, A.
				while (GlobalInfo.gblScans.Count > 0) {
					var row = default(System.Data.DataRow);
					row = dt.NewRow();
					row[0] = GlobalInfo.gblScans.Dequeue();
					dt.Rows.InsertAt(row, 0);
				}
			} finally {
				// Runs in finally so an exception while draining does not leave scans blocked for
				// good.
				ProcessingScans = false;
			}
		}

		private void HandleScan(object sender, EventArgs e)
		{
			if ((ProcessingScans == false)) {
				// Scan events may be raised off the UI thread, so the drain is posted to the
				// form's thread with BeginInvoke.
				if (InvokeRequired) {
					CallPost d = ProcessScans;
					BeginInvoke(d);
				} else {
					ProcessScans();
				}
			}
		}

		private void frm_Activated(System.Object sender, System.EventArgs e)
		{
			NetworkStatus.Image = imgSignal;
			// Deactivate stopped the reader, so it starts again each time the form comes back.
			Scanning.MyEventHandler = ScanEventHandler;
			Scanning.StartTestRead();

			// Activated fires every time the form comes back to the front. This check stops the
			// list from being cleared while this form is already current.
			if (gmdlMain.CurrentForm == Name)
				return;
			gmdlMain.CurrentForm = Name;
			// Runs only when arriving from another form, so returning to this form starts with an
			// empty list.
			dt.Clear();
		}

		private void frm_Deactivate(object sender, EventArgs e)
		{
			NetworkStatus.ClearImage();

			// Unhooked before stopping so scans taken while another form is in front are not
			// routed here.
			Scanning.MyEventHandler = null;
			Scanning.StopRead();

		}

		private void frm_Load(System.Object sender, System.EventArgs e)
		{
			Window.GlobalFormSetup(this);
			SetupForm();
			imgSignal = NetworkStatus.CreateImage();
			Controls.Add(imgSignal);
			ScanEventHandler = new EventHandler(HandleScan);
			bMaximized = Window.Restore(this);
			if (dgInfo.TableStyles.Count > 0)
				Window.RestoreColumnWidths(dgInfo.TableStyles[0], Name);
			// Runs after the saved widths are restored, so the Scan column width is always
			// recomputed from the grid width.
			SetupValueWidth();
			if ((!Scanning.Status)) {
				Window.mBoxError("Scanner is not ready.");
			}
			// Any change to the Clear button's text is reverted by ho.
			btnClear.TextChanged += new EventHandler(ho);

		}

		private void btnClear_Click(System.Object sender, System.EventArgs e)
		{
			// Only the displayed rows are removed; the scan queue itself is left alone.
			dt.Rows.Clear();
			dgInfo.Focus();
		}

		private void btnExit_Click(System.Object sender, System.EventArgs e)
		{
			// btnContinue has DialogResult OK, so the widths are saved as the dialog closes.
			if (dgInfo.TableStyles.Count > 0)
				Window.SaveColumnWidths(dgInfo.TableStyles[0], Name);
		}

		private void ho(object s, System.EventArgs ec)
		{
			// Setting Text raises TextChanged again, and this equality check ends that second
			// call.
			if (btnClear.Text != btnClearText)
				btnClear.Text = btnClearText;
		}

	}
}
