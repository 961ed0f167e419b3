/*
 * Extends the Windows Forms DataGrid for touch input and sort notifications. A press held at least
 * 500 ms without moving is passed on as a right-button mouse-up. Every mouse-up is then hit-tested
 * and raised as a column-header, row-header or cell event carrying column and row indexes. A
 * column-header click also tracks the sort column and direction and raises ColumnSorted, while
 * SortColumn sorts the grid itself through the base class's private header-click method. The
 * text-box column draws values containing AltFlag as indented, prefixed text and colours other
 * rows by their CountedFlag value.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

namespace SelbeNo
{
    class gcntDataGrid : DataGrid
    {
        #region DECLARATIONS
        private System.DateTime MouseDownAt;
        private string LastColSorted = "";
        private bool SortAsc = true;
        private int MouseDownX, MouseDownY;
        /// <summary>
        /// Times each press from mouse-down to mouse-up to tell a long press from a tap.
        /// </summary>
        private Stopwatch sw = new Stopwatch();
        /// <summary>
        /// When false, header clicks still raise GridColumnHeaderClick but leave the sort state
        /// alone and raise no ColumnSorted.
        /// </summary>
        public bool AllowSorting = true;
        #endregion
        #region EVENTS
        public delegate void DataGridCellMouseEventHandler(object sender, DataGridCellMouseEventArgs e);
        /// <summary>
        /// Backing delegates for the public events in EVENT CONTROL; each one is raised by its
        /// matching internal On method only when it has subscribers.
        /// </summary>
        private DataGridCellMouseEventHandler DataGridCellMouseEvent;
        public delegate void DataGridColumnSortEventHandler(object sender, DataGridColumnSortArgs e);
        private DataGridColumnSortEventHandler DataGridSorting;
        private DataGridCellMouseEventHandler GridRowHeaderClickEvent;
        private DataGridCellMouseEventHandler GridColumnHeaderClickEvent;
        #endregion
        #region PROPERTIES
        public bool ReadOnly { get; set; }
        public bool CaptionVisible { get; set; }
        public bool RowHeadersVisible
        {
            get { return base.RowHeadersVisible; }
            set { base.RowHeadersVisible = value; }
        }
        /// <summary>
        /// Setting these changes only the remembered state used to toggle direction on the next
        /// header click; it does not re-sort the grid.
        /// </summary>
        public string SortedOnColumn
        {
            get { return LastColSorted; }
            set { LastColSorted = value; }
        }
        public bool SortedColumnAscending
        {
            get { return SortAsc; }
            set { SortAsc = value; }
        }
        #endregion
        #region METHODS
        /// <summary>
        /// Mouse Down Event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            MouseDownAt = DateTime.Now;
            MouseDownX = e.X;
            MouseDownY = e.Y;
            // Reset stops and zeroes the stopwatch, so each press is timed from its own
            // mouse-down.
            sw.Reset();
            if (!sw.IsRunning)
            {
                sw.Start();
            }
        }
        /// <summary>
        /// Mouse Up Event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Any exception, including one thrown by an event handler, is swallowed and stops the
            // events still to be raised for that click.
            try
            {
                MouseEventArgs mouseEvent;

                if (sw.IsRunning)
                {
                    // Distance is horizontal plus vertical pixel movement, so distance < 1 means
                    // the pointer came up exactly where it went down. Example: a press held 600 ms
                    // without moving gives a right-button event, while one held 600 ms but moved 1
                    // pixel, or released after 300 ms, keeps its own button.
                    int distance = System.Math.Abs(MouseDownY - e.Y) + System.Math.Abs(MouseDownX - e.X);
                    if (sw.ElapsedMilliseconds >= 500 && distance < 1)
                    {
                        mouseEvent = new MouseEventArgs(MouseButtons.Right, 0, e.X, e.Y, 0);
                    }
                    else
                    {
                        mouseEvent = new MouseEventArgs(e.Button, 0, e.X, e.Y, 0);
                    }
                    // Stopping here means a mouse-up without a fresh mouse-down passes its button
                    // through unchanged.
                    sw.Stop();
                }
                else
                {
                    mouseEvent = new MouseEventArgs(e.Button, 0, e.X, e.Y, 0);
                }

                // The base grid and the hit test both receive the possibly converted arguments.
                base.OnMouseUp(mouseEvent);

                DataGrid.HitTestInfo hti = base.HitTest(mouseEvent.X, mouseEvent.Y);
                if (hti.Type == DataGrid.HitTestType.ColumnHeader)
                {
                    if (this.AllowSorting)
                    {
                        // The table style is matched against the data source's string form; for a
                        // DataTable this is normally its table name.
                        string MappingName = base.DataSource.ToString();
                        // We need to find the column name by index because the user may move the column with the grid.
                        foreach (DataGridTableStyle ts in this.TableStyles)
                        {
                            if (ts.MappingName == MappingName)
                            {
                                // The hit-test column is a display position that is mapped to the
                                // column's MappingName through the style. Only the first matching
                                // style is used, and an index beyond its columns ends the search
                                // without sorting.
                                if (ts.GridColumnStyles.Count > hti.Column)
                                {
                                    string ColName = ts.GridColumnStyles[hti.Column].MappingName;
                                    // Clicking the same column again flips the direction, and a
                                    // different column always starts ascending. Example: Name,
                                    // Name, Qty gives Name ascending, Name descending, then Qty
                                    // ascending.
                                    if (LastColSorted == ColName)
                                    {
                                        SortAsc = !SortAsc;
                                    }
                                    else
                                    {
                                        SortAsc = true;
                                    }
                                    LastColSorted = ColName;
                                    // Only ColumnSorted subscribers are told; nothing here
                                    // reorders the rows.
                                    OnSort(ColName, SortAsc);
                                }
                                break;
                            }
                        }
                    }
                    // Raised for every header click whatever AllowSorting is, with row index -1;
                    // row-header clicks use column index -1.
                    this.OnColumnHeaderClick(new DataGridCellMouseEventArgs(hti.Column, -1, mouseEvent));   // fires this event
                }
                if (hti.Type == DataGrid.HitTestType.RowHeader)
                {
                    this.OnRowHeaderClick(new DataGridCellMouseEventArgs(-1, hti.Row, mouseEvent));   // fires this event
                }
                if (hti.Type == DataGrid.HitTestType.Cell)
                {
                    this.OnCellClick(new DataGridCellMouseEventArgs(hti.Column, hti.Row, mouseEvent));
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Dummy For Feature Processing
        /// </summary>
        /// <param name="index"></param>
        public void Feature(int index)
        {
        }
        /// <summary>
        /// Get DataTable of Selected Rows
        /// </summary>
        /// <param name="selectText"></param>
        /// <returns></returns>
        public DataTable SelectRows(string selectText)
        {
            // Null when the grid is bound to anything other than a DataTable; Source.Select then
            // throws and the catch returns that null.
            DataTable Source = base.DataSource as DataTable;
            DataTable NewDT;

            try
            {
                // selectText is a DataTable filter expression. CopyToDataTable throws on an empty
                // row set, so no matches yield a schema-only clone instead.
                DataRow[] rows = Source.Select(selectText);
                NewDT = (rows.Length == 0) ? Source.Clone() : rows.CopyToDataTable();
                // The result takes the source table's name, so a table style mapped to that name
                // still applies when the result is bound.
                NewDT.TableName = Source.TableName;
            }
            catch
            {
                // An invalid filter returns the source table itself rather than a copy, so changes
                // to the result reach the bound data.
                NewDT = Source;
            }

            return NewDT;
        }
        /// <summary>
        /// Method for sorting a DataGrid column (implements the ColumnHeaderClicked method defined privately in the class System.Windows.Forms.DataGrid,
        /// from which gcntDataGrid inherits).
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="ascending"></param>
        public void SortColumn(string columnName, bool ascending)
        {
            // Only the first table style is consulted. A grid with no table styles throws here,
            // and the exception is swallowed without changing the sort state.
            try
            {
                // check DataGrid's data source property is not null (ie: it is bound to a datasource)
                // and the grid contains the column in its DataGridTableStyle
                if (this.DataSource != null && this.TableStyles[0].GridColumnStyles.Contains(columnName))
                {
                    // get the bound data source type
                    Type bindingType = this.DataSource.GetType();

                    // check it has a property
                    TypeDescriptor.GetProperties(bindingType);

                    // get the DataGridTableStyle's ColumnGridStyle for the column name passed in
                    PropertyDescriptor prop = this.TableStyles[0].GridColumnStyles[columnName].PropertyDescriptor;
                    // The column's PropertyDescriptor is the argument passed to the private base
                    // method.
                    if (prop != null)
                    {
                        // get the non-public ColumnHeaderClicked method from DataGrid
                        System.Reflection.MethodInfo mi = typeof(DataGrid).GetMethod("ColumnHeaderClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                        if (mi != null)
                        {
                            // invoke the method required
                            mi.Invoke(this, new object[] { prop });

                            // if descending, invoke it again
                            if (!ascending)
                            {
                                // Descending is produced by invoking the private header-click
                                // method a second time for the same column: ascending takes one
                                // call and descending two.
                                mi.Invoke(this, new object[] { prop });
                            }
                            // update zit vars
                            this.LastColSorted = columnName;
                            // The sort state is updated only after the reflected calls succeed, so
                            // the next header click toggles from this direction. No ColumnSorted
                            // event is raised here.
                            this.SortAsc = ascending;
                        }
                    }
                }
            }
            catch
            {
            }
        }
        internal void OnColumnHeaderClick(DataGridCellMouseEventArgs e)
        {
            if (GridColumnHeaderClickEvent != null)
            {
                GridColumnHeaderClickEvent(this, e);
            }
        }
        internal void OnRowHeaderClick(DataGridCellMouseEventArgs e)
        {
            if (GridRowHeaderClickEvent != null)
            {
                GridRowHeaderClickEvent(this, e);
            }
        }
        internal void OnSort(string ColName, bool Asc)
        {
            if (DataGridSorting != null)
            {
                DataGridSorting(this, new DataGridColumnSortArgs(ColName, Asc));
            }
        }
        internal void OnCellClick(DataGridCellMouseEventArgs e)
        {
            if (DataGridCellMouseEvent != null)
            {
                DataGridCellMouseEvent(this, e);
            }
        }
        #endregion
        #region EVENT CONTROL
        public event DataGridCellMouseEventHandler CellClick
        {
            add
            {
                DataGridCellMouseEvent += value;
            }
            remove
            {
                DataGridCellMouseEvent -= value;
            }
        }
        public event DataGridColumnSortEventHandler ColumnSorted
        {
            add
            {
                DataGridSorting += value;
            }
            remove
            {
                DataGridSorting -= value;
            }
        }
        public event DataGridCellMouseEventHandler GridRowHeaderClick
        {
            add
            {
                GridRowHeaderClickEvent += value;
            }
            remove
            {
                GridRowHeaderClickEvent -= value;
            }
        }
        public event DataGridCellMouseEventHandler GridColumnHeaderClick
        {
            add
            {
                GridColumnHeaderClickEvent += value;
            }
            remove
            {
                GridColumnHeaderClickEvent -= value;
            }
        }
        #endregion
        public class DataGridCellMouseEventArgs : MouseEventArgs
        {
            /// <summary>
            /// Zero-based column and row of the hit, with -1 for the header row or header column
            /// that was clicked.
            /// </summary>
            public readonly int ColumnIndex;
            public readonly int RowIndex;

            /// <summary>
            /// Copies the button and position from the mouse event; clicks and wheel delta are set
            /// to zero.
            /// </summary>
            internal DataGridCellMouseEventArgs(int columnIndex, int rowIndex, MouseEventArgs e)
                : base(e.Button, 0, e.X, e.Y, 0)
            {
                ColumnIndex = columnIndex;
                RowIndex = rowIndex;
            }
        }
    }
    class gcntDataGridTextBoxColumn : DataGridTextBoxColumn
    {
        #region PROPERTIES
        public int AltIndent { get; set; }
        public string AltPrefix { get; set; }
        /// <summary>
        /// A value containing this character is drawn in the alternate style; the null character
        /// set by the constructor switches that style off.
        /// </summary>
        public char AltFlag { get; set; }
        public Color AltForeColor = System.Drawing.SystemColors.WindowText;
        public Color AltBackColor = System.Drawing.SystemColors.Window;
        Padding Padding = new Padding(0);
        #endregion
        #region METHODS
        public gcntDataGridTextBoxColumn(): base()
        {
            this.AltPrefix = string.Empty;
            this.AltFlag = '\0';
        }
        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
        {
            int i = 0;
            // Brushes made here are disposed in finally; abAlt keeps the AltBackColor brush even
            // after ab is reassigned.
            Brush ib = new SolidBrush(AltForeColor);
            Brush ab = new SolidBrush(AltBackColor);
            Brush abAlt = ab;
            try
            {
                Rectangle rIndented = new Rectangle(bounds.Location.X + AltIndent, bounds.Location.Y, bounds.Size.Width - AltIndent, bounds.Size.Height);
                DataRowView drv = (DataRowView)source.List[rowNum];
                // A grid brush whose red channel is below 255 is used in place of the alternate
                // background; only a brush with full red keeps AltBackColor.
                if (((SolidBrush)backBrush).Color.R < 255)
                {
                    ab = backBrush;
                }
                Font ff = GlobalInfo.gblFont;
                i = i + 1;
                string sPath = ((object)drv[this.MappingName]).ToString();
                if (this.AltFlag != '\0' && sPath.IndexOf(this.AltFlag) > -1)
                {
                    g.FillRectangle(ab, bounds);
                    // Everything up to and including the first flag is dropped. Example: AltFlag
                    // '|', AltPrefix "> " and value "Box|Item 7" draw "> Item 7", shifted right by
                    // AltIndent pixels.
                    sPath = sPath.Substring(sPath.IndexOf(this.AltFlag) + 1);
                    DrawText(g, rIndented, AltPrefix + sPath, ff, ib);
                }
                else
                {
                    // The brushes passed in by the grid stay with the grid; only the brushes
                    // created here are disposed in finally.
                    ab = backBrush;
                    // Rows of tables that have a CountedFlag column get a background from the item
                    // colour lookup for that flag; other rows use the grid's brush.
                    if (drv.DataView.Table.Columns.Contains("CountedFlag"))
                    {
                        ab = new SolidBrush(GlobalInfo.Items.getCountedColor(drv["CountedFlag"].ToString()));
                    }
                    i = i + 1;
                    base.Paint(g, bounds, source, rowNum, ab, foreBrush, alignToRight);
                }
            }
            catch (Exception oruler)
            {
                // i records progress: 0 means the failure came before the font was read, 1 after
                // that including the alternate drawing, and 2 inside the base paint.
                string pos = i.ToString() + ":";
                System.Diagnostics.Debug.WriteLine(pos + oruler.Message);
            }
            finally
            {
                abAlt.Dispose();
                // ab is disposed only when it is the CountedFlag brush made here, never when it is
                // the grid's brush or abAlt, which is already disposed.
                if (ab != backBrush && ab != abAlt)
                {
                    ab.Dispose();
                }
                ib.Dispose();
            }
        }

        private void DrawText(Graphics g, RectangleF Rect, string text, Font font, Brush brush)
        {
            float lHeightDelta = 0;
            float lWidthDelta = 0.5F;
            System.Drawing.Point Pos = new System.Drawing.Point();
            StringFormat mFormat = new System.Drawing.StringFormat();
            // With zero height delta and zero padding, X is Rect.X plus 0.5 truncated, so 10 gives
            // 10. Y is the vertical middle, so Y 20 and height 16 give 28, and centre line
            // alignment centres the text on that line.
            Pos.X = (int)(Rect.X + (lHeightDelta / 2) + lWidthDelta + Padding.Left);
            Pos.Y = (int)(Rect.Y + Rect.Height / 2);
            mFormat.LineAlignment = StringAlignment.Center;
            g.DrawString(text, font, brush, Pos.X, Pos.Y, mFormat);
        }
        #endregion
    }
}
