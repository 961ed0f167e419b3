/*
 * Event data that carries a column name and a sort direction, both fixed at construction and
 * exposed read-only.
 */
using System;

namespace System.Windows.Forms
{
    public class DataGridColumnSortArgs : EventArgs
    {
        private string ColName = string.Empty;
        /// <summary>
        /// Defaults to true, but the only constructor always overwrites it.
        /// </summary>
        private bool Asc = true;
        public DataGridColumnSortArgs(string columnName, bool Ascending)
        {
            ColName = columnName;
            Asc = Ascending;
        }

        public string ColumnName
        {
            get { return ColName; }
        }

        public bool Ascending
        {
            get { return Asc; }
        }
    }
}
