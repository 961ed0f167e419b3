// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which this machine lacks: the reader, result set
// and data adapter members SelbeNo calls, filled from SQLite through Mono.Data.Sqlite.
using System.Collections.Generic;
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public enum ResultSetOptions
    {
        Scrollable = 2,
    }

    public class SqlCeDataReader : IDisposable
    {
        private readonly List<string> names = new List<string>();
        private readonly List<Type> types = new List<Type>();
        internal readonly List<object[]> Rows = new List<object[]>();
        internal int Row = -1;

        internal SqlCeDataReader() { }

        // Reads every row at once. datetime columns hold either ISO text or 'MM/dd/yyyy HH:mm:ss' text, both
        // given back as DateTime as SQL CE does.
        internal void Load(SqliteDataReader r)
        {
            for (int i = 0; i < r.FieldCount; i++)
            {
                names.Add(r.GetName(i));
                types.Add(null);
            }
            while (r.Read())
            {
                object[] values = new object[r.FieldCount];
                for (int i = 0; i < values.Length; i++)
                {
                    if (types[i] == null) types[i] = FieldType(r, i);
                    if (r.IsDBNull(i)) values[i] = DBNull.Value;
                    else if (types[i] == typeof(DateTime)) values[i] = DateTime.Parse(r.GetString(i), CultureInfo.InvariantCulture);
                    else if (types[i] == typeof(decimal)) values[i] = Convert.ToDecimal(r.GetValue(i), CultureInfo.InvariantCulture);
                    else values[i] = r.GetValue(i);
                }
                Rows.Add(values);
            }
            for (int i = 0; i < types.Count; i++)
                if (types[i] == null || types[i] == typeof(object)) types[i] = FieldType(r, i);
        }

        // numeric columns are declared "numeric real(p,s)" (see SqlCeSql) and read back as decimal.
        private static Type FieldType(SqliteDataReader r, int i)
        {
            string declared = r.GetDataTypeName(i) ?? string.Empty;
            if (declared.StartsWith("numeric", StringComparison.OrdinalIgnoreCase) || declared.StartsWith("decimal", StringComparison.OrdinalIgnoreCase))
                return typeof(decimal);
            return r.GetFieldType(i);
        }

        public int FieldCount
        {
            get { return names.Count; }
        }

        public string GetName(int ordinal) { return names[ordinal]; }

        public Type GetFieldType(int ordinal) { return types[ordinal]; }

        public int GetOrdinal(string name)
        {
            int i = names.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) throw new IndexOutOfRangeException(name);
            return i;
        }

        public bool Read()
        {
            if (Row < Rows.Count) Row++;
            return Row < Rows.Count;
        }

        public object this[int index]
        {
            get { return Rows[Row][index]; }
        }

        public object this[string name]
        {
            get { return this[GetOrdinal(name)]; }
        }

        public bool IsDBNull(int ordinal)
        {
            return this[ordinal] == DBNull.Value;
        }

        /// <summary>
        /// Close does nothing in this stub, so Read still works after it; a closed SQL CE reader
        /// throws on Read.
        /// </summary>
        public void Close() { }

        public void Dispose() { }
    }

    public sealed class SqlCeResultSet : SqlCeDataReader
    {
        internal SqlCeResultSet() { }

        public bool HasRows
        {
            get { return Rows.Count > 0; }
        }

        public bool ReadFirst()
        {
            Row = -1;
            return Read();
        }
    }

    public sealed class SqlCeDataAdapter
    {
        private readonly SqlCeCommand selectCommand;

        public SqlCeDataAdapter(string selectCommandText, SqlCeConnection selectConnection)
        {
            selectCommand = new SqlCeCommand { Connection = selectConnection, CommandText = selectCommandText };
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            SqlCeDataReader r = selectCommand.ExecuteReader();
            DataTable table = dataSet.Tables.Contains(srcTable) ? dataSet.Tables[srcTable] : dataSet.Tables.Add(srcTable);
            string[] columns = new string[r.FieldCount];
            for (int i = 0; i < columns.Length; i++)
            {
                columns[i] = r.GetName(i);
                for (int n = 1; Array.IndexOf(columns, columns[i]) < i; n++) columns[i] = r.GetName(i) + n;
                if (!table.Columns.Contains(columns[i])) table.Columns.Add(columns[i], r.GetFieldType(i));
            }
            int count = 0;
            for (; r.Read(); count++)
            {
                DataRow row = table.NewRow();
                for (int i = 0; i < columns.Length; i++)
                {
                    object v = r[i];
                    Type t = table.Columns[columns[i]].DataType;
                    row[columns[i]] = (v != DBNull.Value && v is IConvertible && v.GetType() != t && t != typeof(object)) ? Convert.ChangeType(v, t, CultureInfo.InvariantCulture) : v;
                }
                table.Rows.Add(row);
            }
            return count;
        }
    }
}
