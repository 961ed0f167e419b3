// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which this machine lacks: the command and
// parameter members SelbeNo calls, run on SQLite through Mono.Data.Sqlite.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand
    {
        private readonly SqlCeParameterCollection parameters = new SqlCeParameterCollection();

        /// <summary>
        /// Internal here, so only this assembly, such as SqlCeDataAdapter, can set it; SQL CE
        /// exposes Connection as a public property.
        /// </summary>
        internal SqlCeConnection Connection { get; set; }

        public string CommandText { get; set; }

        public SqlCeParameterCollection Parameters
        {
            get { return parameters; }
        }

        // SQLite prepares each statement as it runs.
        public void Prepare() { }

        // DDL gives 1 (the program takes 1 as "the statement ran"); other statements give the rows affected.
        public int ExecuteNonQuery()
        {
            Match m = SqlCeSql.AlterColumn.Match(CommandText);
            if (m.Success)
            {
                AlterColumn(m.Groups[1].Value, m.Groups[2].Value);
                return 1;
            }
            int rows = 0;
            foreach (string sql in SqlCeSql.Translate(CommandText))
                using (SqliteCommand c = Make(sql)) rows = c.ExecuteNonQuery();
            return SqlCeSql.IsDdl(CommandText) ? 1 : rows;
        }

        public object ExecuteScalar()
        {
            using (SqlCeDataReader r = ExecuteReader())
                return r.Read() ? r[0] : null;
        }

        // The rows are read at once, so the command can be reused and tables dropped while the reader is open.
        public SqlCeDataReader ExecuteReader()
        {
            SqlCeDataReader reader = new SqlCeDataReader();
            Fill(reader);
            return reader;
        }

        /// <summary>
        /// options is ignored in this stub and the rows are always copied in full, giving a
        /// read-only set that ReadFirst can rewind; SQL CE honours the flags, such as Updatable.
        /// </summary>
        public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
        {
            SqlCeResultSet rs = new SqlCeResultSet();
            Fill(rs);
            return rs;
        }

        private void Fill(SqlCeDataReader reader)
        {
            List<string> statements = SqlCeSql.Translate(CommandText);
            using (SqliteCommand c = Make(statements[statements.Count - 1]))
            using (SqliteDataReader r = c.ExecuteReader())
                reader.Load(r);
        }

        private SqliteCommand Make(string sql)
        {
            SqliteCommand c = Connection.Sqlite.CreateCommand();
            c.CommandText = sql;
            foreach (SqlCeParameter p in parameters.List)
                c.Parameters.Add(new SqliteParameter(p.ParameterName, p.Value ?? DBNull.Value));
            return c;
        }

        // SQLite has no ALTER COLUMN: the column's declaration is changed in the stored schema (SQLite keeps
        // values as they are, as SQL CE does for a wider or compatible type).
        private void AlterColumn(string table, string definition)
        {
            string column = Regex.Match(definition, @"^\[?(\w+)").Groups[1].Value;
            string create = Convert.ToString(Run("SELECT sql FROM sqlite_master WHERE type='table' AND name=@t COLLATE NOCASE", table, true));
            int open = create.IndexOf('('), close = create.LastIndexOf(')');
            if (open < 0) throw new SqliteException("no such table: " + table);
            List<string> columns = SqlCeSql.SplitTop(create.Substring(open + 1, close - open - 1));
            int i = columns.FindIndex(c => string.Equals(Regex.Match(c, @"^\[?(\w+)").Groups[1].Value, column, StringComparison.OrdinalIgnoreCase));
            if (i < 0) throw new SqliteException("no such column: " + column);
            columns[i] = SqlCeSql.Types(definition);
            string sql = create.Substring(0, open + 1) + string.Join(", ", columns.ToArray()) + ")";
            long version = Convert.ToInt64(Run("PRAGMA schema_version", null, true));
            Run("PRAGMA writable_schema=ON", null, false);
            try
            {
                using (SqliteCommand c = Connection.Sqlite.CreateCommand())
                {
                    c.CommandText = "UPDATE sqlite_master SET sql=@s WHERE type='table' AND name=@t COLLATE NOCASE";
                    c.Parameters.Add(new SqliteParameter("@s", sql));
                    c.Parameters.Add(new SqliteParameter("@t", table));
                    c.ExecuteNonQuery();
                }
                Run("PRAGMA schema_version=" + (version + 1), null, false);
            }
            finally
            {
                Run("PRAGMA writable_schema=OFF", null, false);
            }
        }

        private object Run(string sql, string table, bool scalar)
        {
            using (SqliteCommand c = Connection.Sqlite.CreateCommand())
            {
                c.CommandText = sql;
                if (table != null) c.Parameters.Add(new SqliteParameter("@t", table));
                if (scalar) return c.ExecuteScalar();
                return c.ExecuteNonQuery();
            }
        }
    }

    public sealed class SqlCeParameter
    {
        // SQLite binds by the value's own type.
        public SqlCeParameter(string parameterName, SqlDbType dbType)
        {
            ParameterName = parameterName;
        }

        public string ParameterName { get; private set; }

        public object Value { get; set; }
    }

    public sealed class SqlCeParameterCollection
    {
        internal readonly List<SqlCeParameter> List = new List<SqlCeParameter>();

        public SqlCeParameter Add(SqlCeParameter value)
        {
            List.Add(value);
            return value;
        }

        public SqlCeParameter this[string parameterName]
        {
            get
            {
                SqlCeParameter p = List.Find(x => string.Equals(x.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
                if (p == null) throw new IndexOutOfRangeException(parameterName);
                return p;
            }
        }
    }
}
