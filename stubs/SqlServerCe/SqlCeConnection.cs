// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which this machine lacks: the connection and
// engine members SelbeNo calls, handing on to SQLite through Mono.Data.Sqlite (one SQLite file per database).
using System.Data;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : IDisposable
    {
        internal readonly SqliteConnection Sqlite;

        static SqlCeConnection()
        {
            SqliteFunction.RegisterFunction(typeof(CeDateCollation));
        }

        public SqlCeConnection(string connectionString)
        {
            Sqlite = new SqliteConnection(connectionString);
        }

        public ConnectionState State
        {
            get { return Sqlite.State; }
        }

        public void Open() { Sqlite.Open(); }

        public void Close() { Sqlite.Close(); }

        public void Dispose() { Sqlite.Dispose(); }

        public SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand { Connection = this };
        }
    }

    public sealed class SqlCeEngine : IDisposable
    {
        private readonly string connectionString;

        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public void CreateDatabase()
        {
            string file = new SqliteConnectionStringBuilder(connectionString).DataSource;
            if (IO.File.Exists(file)) throw new InvalidOperationException("The database file already exists: " + file);
            SqliteConnection.CreateFile(file);
        }

        // SQL CE's Shrink reclaims empty pages; SQLite's VACUUM does the same.
        public void Shrink()
        {
            using (SqlCeConnection c = new SqlCeConnection(connectionString))
            {
                c.Open();
                using (SqliteCommand cmd = c.Sqlite.CreateCommand())
                {
                    cmd.CommandText = "VACUUM";
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public void Dispose() { }
    }

    // SQL CE compares datetime columns as dates; the program writes them both as ISO text (parameters,
    // getdate()) and as 'MM/dd/yyyy HH:mm:ss' text, so datetime columns are declared with this collation.
    [SqliteFunction(Name = "CEDATE", FuncType = FunctionType.Collation)]
    internal sealed class CeDateCollation : SqliteFunction
    {
        public override int Compare(string param1, string param2)
        {
            DateTime d1, d2;
            if (SqlCeSql.TryParseDate(param1, out d1) && SqlCeSql.TryParseDate(param2, out d2)) return d1.CompareTo(d2);
            return string.CompareOrdinal(param1, param2);
        }
    }
}
