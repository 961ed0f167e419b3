/*
 * Shows a DataTable in a grid as a modal picker. A click on a data cell picks that row right away:
 * it hands the row and column to the onAccept callback, saves the column widths, drops its
 * references and closes with OK. Cancel runs onCancel, saves the widths and closes with Cancel.
 * Show binds the table, adds the item table style once, restores the saved column widths and sort,
 * then blocks in ShowDialog. Widths and sort are stored under the form Name plus
 * GlobalInfo.gblSystem.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.ComponentModel;

namespace SelbeNo
{
    class gfrmSelectRecord : FormBase
    {
        #region Controls
        gcntDataGrid withEventsField_dgItems; // [cvt-HHPC-296] event handling
        /// <summary>
        /// The setter moves the mouse and sort handlers to whichever grid is assigned.
        /// </summary>
        gcntDataGrid dgItems
        {
            get { return withEventsField_dgItems; }
            set
            {
                if (withEventsField_dgItems != null)
                {
                    withEventsField_dgItems.MouseDown -= dgItems_MouseDown;
                    withEventsField_dgItems.MouseUp -= dgItems_MouseUp;
                    withEventsField_dgItems.ColumnSorted -= dgItems_ColumnSorted;
                }
                withEventsField_dgItems = value;
                if (withEventsField_dgItems != null)
                {
                    withEventsField_dgItems.MouseDown += dgItems_MouseDown;
                    withEventsField_dgItems.MouseUp += dgItems_MouseUp;
                    withEventsField_dgItems.ColumnSorted += dgItems_ColumnSorted;
                }
            }
        }

        #endregion
        DataTable drSource;
        /// <summary>
        /// Holds -1 unless the last mouse down or up hit a cell or row header.
        /// </summary>
        int ClickRow;

        LinearLayoutPanel llMain;
        LinearLayoutPanel llCommands;
        Label lblInstructions;
        Button btnAccept;
        Button btnCancel;

        // callbacks to invoke
        Action<DataRow, int> OnAccept;
        Action OnCancel;

        #region Constructor
        /// <summary>
        /// The instructions must be set before InitializeComponent, which leaves the label out of
        /// the layout when the text is null or empty.
        /// </summary>
        public gfrmSelectRecord(FormBase owner, string instructions, DataTable dataRows, Action<DataRow, int> onAccept, Action onCancel)
            : base(gclsInfo.eProgram.eUniversal)
        {
            drSource = new DataTable();
            lblInstructions = new Label();

            drSource = dataRows;
            Owner = (Form)owner;
            OnAccept = onAccept;
            OnCancel = onCancel;
            lblInstructions.Text = instructions;
            this.Load += new System.EventHandler(this.InputForm_Load);
            this.Activated += new System.EventHandler(this.InputForm_Activated);
            this.Deactivate += new System.EventHandler(this.InputForm_Deactivated);
            InitializeComponent();
        }
        #endregion
        #region Windows Form Designer generated code
        /// <summary>
        /// Only Cancel is placed in the command row. With a 23-pixel button height, the label row
        /// is 46 high and the command row 34 (34.5 truncated), and the grid fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
        	this.llMain = new System.Windows.Forms.LinearLayoutPanel(System.Windows.Forms.Orientation.Vertical);
        	this.llMain.BackColor = GlobalInfo.gblBackColor;
        	this.llCommands = new System.Windows.Forms.LinearLayoutPanel(System.Windows.Forms.Orientation.Horizontal);
        	this.llCommands.BackColor = GlobalInfo.gblBackColor;
        	this.btnAccept = new System.Windows.Forms.Button();
        	this.btnCancel = new System.Windows.Forms.Button();
        	System.Drawing.Size calculatedbuttonsize = System.Drawing.Scaling.Scaled(new System.Drawing.Size(75, 23));
        	System.Drawing.Font calculatedfont = System.Drawing.Scaling.Scaled(this.btnAccept.Font);
        	this.SuspendLayout();
        	// 
        	// llMain
        	// 
        	this.llMain.LayoutMargin = System.Windows.Forms.Scaling.Scaled(new System.Windows.Forms.Padding(3, 3, 3, 0));
        	this.llMain.Dock = System.Windows.Forms.DockStyle.Fill;
        	// 
        	// llCommands
        	// 
        	this.llCommands.Dock = System.Windows.Forms.DockStyle.Bottom;
        	this.llCommands.LayoutMargin = new System.Windows.Forms.Padding(calculatedbuttonsize.Height / 4);
        	// 
        	// lblInstructions
        	// 
        	this.lblInstructions.Font = calculatedfont;
        	this.lblInstructions.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        	// 
        	// btnAccept
        	// 
        	this.btnAccept.BackColor = System.Drawing.SystemColors.Control;
        	this.btnAccept.Name = "btnAccept";
        	this.btnAccept.Size = calculatedbuttonsize;
        	this.btnAccept.Text = GlobalInfo.Translation.Translate(R.gcAccept);
        	this.btnAccept.Click += new System.EventHandler(this.Accept_Click);
        	this.btnAccept.Font = calculatedfont;
        	// 
        	// btnCancel
        	// 
        	this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
        	this.btnCancel.Name = "btnCancel";
        	this.btnCancel.Size = calculatedbuttonsize;
        	this.btnCancel.Text = GlobalInfo.Translation.Translate(R.gcCancel);
        	this.btnCancel.Click += new System.EventHandler(this.Cancel_Click);
        	this.btnCancel.Font = calculatedfont;
        	// 
        	// dgItems
        	// 
        	this.dgItems = new gcntDataGrid();
        	this.dgItems.BackgroundColor = System.Drawing.Color.FromArgb(((int)(System.Convert.ToByte(128))), ((int)(System.Convert.ToByte(128))), ((int)(System.Convert.ToByte(128))));
        	this.dgItems.HeaderForeColor = System.Drawing.SystemColors.ControlText;
        	this.dgItems.Name = "dgItems";
        	this.dgItems.RowHeadersVisible = false;
        	this.dgItems.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(236, 43));
        	this.dgItems.Font = new Font(this.dgItems.Font.Name, System.Convert.ToSingle(this.dgItems.Font.Size * (float)GlobalInfo.gblDisplayMultiplier), FontStyle.Regular);
        	
        	
        	this.llCommands.AddControl(this.btnCancel, System.Windows.Forms.LinearLayoutPanel.LayoutModes.FillEvenly, 0, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, calculatedbuttonsize.Height);
        	
        	
        	if (! string.IsNullOrEmpty(lblInstructions.Text))
        	{
        		this.llMain.AddControl(this.lblInstructions, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Percent, 100, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, calculatedbuttonsize.Height*2);
        	}
        	this.llMain.AddControl(this.dgItems, System.Windows.Forms.LinearLayoutPanel.LayoutModes.FillEvenly, 0, System.Windows.Forms.LinearLayoutPanel.LayoutModes.FillEvenly, 0);
        	this.llMain.AddControl(this.llCommands, System.Windows.Forms.LinearLayoutPanel.LayoutModes.FillEvenly, 0, System.Windows.Forms.LinearLayoutPanel.LayoutModes.Fixed, (int)(calculatedbuttonsize.Height*1.5));
        	
        	
        	// 
        	// gfrmSelRec
        	// 
        	this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        	this.AutoScroll = true;
        	this.BackColor = System.Drawing.SystemColors.Window;
        	this.ClientSize = System.Drawing.Scaling.Scaled(new System.Drawing.Size(240, 268));
        	this.ControlBox = false;
        	this.Controls.Add(this.llMain);
        	this.Name = "gfrmSelRec";
        	this.Text = GlobalInfo.Translation.Translate("Select Record");
        	this.ResumeLayout(false);
        	
        } // InitializeComponent 
        #endregion
        #region Events
        /// <summary>
        /// Buttons are disabled while a callback runs and enabled again afterwards.
        /// </summary>
        private void EnableButtons(bool enable)
        {
            btnAccept.Enabled = enable;
            btnCancel.Enabled = enable;
        }

        /// <summary>
        /// Closes with OK without calling OnAccept or Release.
        /// </summary>
        private void Accept_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Window.SaveColumnWidths(dgItems.TableStyles[0], Name + GlobalInfo.gblSystem);
            Close();
            return;
        }

        /// <summary>
        /// The callback runs first, and widths are saved before Release clears the grid's data
        /// source.
        /// </summary>
        private void Cancel_Click(object sender, EventArgs e)
        {
            EnableButtons(false);
            if (OnCancel != null)
            {
                OnCancel();
            }
            Window.SaveColumnWidths(dgItems.TableStyles[0], Name + GlobalInfo.gblSystem);
            EnableButtons(true);
            Release();
            DialogResult = DialogResult.Cancel;
            Close();
            return;
        }

        /// <summary>
        /// Drops the table and callbacks so the closed form keeps none of them reachable.
        /// </summary>
        private void Release()
        {
            dgItems.DataSource = null;
            drSource = null;
            OnAccept = null;
            OnCancel = null;
        }

        /// <summary>
        /// The item table style is added only when the grid does not already contain it;
        /// SetColumnWidths fits it to the grid, and the saved widths restored next override that.
        /// </summary>
        public void Show()
        {
            dgItems.DataSource = drSource;
            if (dgItems.TableStyles != null && !dgItems.TableStyles.Contains(GlobalInfo.Items.View))
            {
            	dgItems.RowHeadersVisible = false;
                dgItems.SelectionBackColor = Color.Cyan;
                dgItems.SelectionForeColor = dgItems.ForeColor;
                Font f = new Font(dgItems.Font.Name, (float)dgItems.Font.Size, FontStyle.Bold);
                dgItems.TableStyles.Add(GlobalInfo.Items.ItemsStyle(f, dgItems));
                GlobalInfo.Items.SetColumnWidths(dgItems.TableStyles[0], dgItems.Width);
            }
            Window.RestoreColumnWidths(dgItems.TableStyles[0], Name + GlobalInfo.gblSystem);
            Window.RestoreColumnSort(dgItems, Name + GlobalInfo.gblSystem, true);
            llMain.RefreshLayout(); // redo layout for new controls etc [cvt-HHPC-332]
            EnableButtons(true);
            this.ShowDialog();
        }
        #endregion
        #region Event handling
        private void InputForm_Activated(System.Object sender, System.EventArgs e)
        {
        }

        private void InputForm_Deactivated(System.Object sender, System.EventArgs e)
        {
        }

        private void InputForm_Load(System.Object sender, System.EventArgs e)
        {
            Window.GlobalFormSetup(this);
        }

        private void dgItems_ColumnSorted(object sender, DataGridColumnSortArgs e)
        {
            Window.SaveColumnSort(e.ColumnName, e.Ascending, Name + GlobalInfo.gblSystem);
        }

        /// <summary>
        /// A cell hit selects immediately through ProcessClick; a row header hit only records
        /// ClickRow.
        /// </summary>
        private void dgItems_MouseDown(object sender, MouseEventArgs e)
        {
            DataGrid.HitTestInfo hit = null;

            hit = dgItems.HitTest(e.X, e.Y);
            ClickRow = -1;
            switch (hit.Type)
            {
                case DataGrid.HitTestType.Cell:
                    ClickRow = hit.Row;
                    ProcessClick(hit.Row, hit.Column);
                    break;
                case DataGrid.HitTestType.RowHeader:
                    ClickRow = hit.Row;
                    break;
            }
        }

        private void dgItems_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                DataGrid.HitTestInfo hit = null;
                hit = dgItems.HitTest(e.X, e.Y);
                switch (hit.Type)
                {
                    case DataGrid.HitTestType.Cell:
                    case DataGrid.HitTestType.RowHeader:
                        ClickRow = hit.Row;
                        break;
                }
            }
            catch { }
        }

        void ProcessClick(int Row, int Column)
        {
            // A header row (Row below 0) or an empty grid selects nothing.
            if (Row < 0)
            {
                return;
            }
            if (dgItems.VisibleRowCount == 0)
            {
                return;
            }
            try
            {
                EnableButtons(false);
                if (OnAccept != null)
                {
                    // Row is the grid index, so it is looked up through the bound view, which
                    // follows the grid's current sort order.
                    OnAccept(drSource.DefaultView[Row].Row, Column);
                }
                Window.SaveColumnWidths(dgItems.TableStyles[0], Name + GlobalInfo.gblSystem);
                EnableButtons(true);
                Release();
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (System.Exception er)
            {
                string sMsg = er.Message;
                EnableButtons(true);
                MessageBox.Show(sMsg);
            }
        }
        #endregion
    }
}
