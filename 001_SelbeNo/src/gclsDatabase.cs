/*
 * Wraps one SQL Server Compact database file, chosen by eDatabases and, for a system database, by
 * program. The history file lives in HistoryDir and the others in DataDir, each named Name plus
 * ".sdf". Open creates a missing file and sets up the shared Connection and Command; CheckVersion
 * then stamps or checks the Version table. Each Execute method clears the last error and runs
 * either through gmdlUtility's locked helpers or a parameterised command. On failure it sets
 * Exception and returns 0, null or empty. Schema helpers build SQL from strings, and Backup and
 * Restore round-trip every table through HandheldDatabase XML.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Xml;

namespace SelbeNo
{
    /// <summary>
    /// One local SQL CE database file: the common info database, the log and history databases, or
    /// the system database of one program. The data classes share its Connection and Command.
    /// Execute* report a failure through Exception and ExceptionMessage instead of throwing.
    /// </summary>
    public class gclsDatabase
    {
        public enum eDatabases
        {
            eDBSystem,
            eDBInfo,
            eDBLog,
            eDBHistory,
        }

        public enum dType
        {
            ClearType,      // bit
            PQSMallInt,     // smallint
        }

        // The id of a backup file (HandheldDatabase/@id); a system database uses its program's name.
        public const string InfoDbName = "Info";
        public const string HistoryDbName = "History";
        public const string LogDbName = "Log";

        private const int DbVersion = 1;
        private const string DbExt = ".sdf";

        private eDatabases database;
        private gclsInfo.eProgram program;
        private SqlCeConnection connection = null;
        private SqlCeCommand command = null;
        private bool bException = false;
        private string sExceptionMessage = string.Empty;
        /// <summary>
        /// The SQL of the most recent call, which DisplayError(Context) shows with the error.
        /// </summary>
        private string sLastSQL = string.Empty;

        public gclsDatabase(eDatabases Database) : this(Database, GlobalInfo.gblProgram) { }

        public gclsDatabase(eDatabases Database, gclsInfo.eProgram Program)
        {
            database = Database;
            program = Program;
            // The path is fixed here, so a system database keeps the program given to the
            // constructor even if gblProgram changes later.
            FileName = Path.Combine((database == eDatabases.eDBHistory) ? gmdlMain.HistoryDir : gmdlMain.DataDir, Name + DbExt);
        }

        public string Name
        {
            get
            {
                switch (database)
                {
                    case eDatabases.eDBInfo: return InfoDbName;
                    case eDatabases.eDBHistory: return HistoryDbName;
                    case eDatabases.eDBLog: return LogDbName;
                    default:
                        // A system database uses the program enum's name with one leading "e"
                        // removed; for example, eLPHoldOn gives LPHoldOn.sdf.
                        string p = program.ToString();
                        return p.StartsWith("e") ? p.Substring(1) : p;
                }
            }
        }

        private string FileName;

        private string ConnectionString
        {
            get { return "Data Source=" + FileName; }
        }

        public SqlCeConnection Connection
        {
            get { return connection; }
        }

        public SqlCeCommand Command
        {
            get { return command; }
        }

        public bool Exception
        {
            get { return bException; }
        }

        public string ExceptionMessage
        {
            get { return sExceptionMessage; }
        }

        #region Open / Close
        /// <summary>
        /// Creates the file when it is missing.
        /// </summary>
        public bool Open()
        {
            // An open connection is reused, so calling Open again does not replace Command.
            if (IsOpen()) return true;
            try
            {
                if (!File.Exists(FileName))
                {
                    // A missing file is created empty; no tables exist until callers such as
                    // CheckVersion create them.
                    using (SqlCeEngine engine = new SqlCeEngine(ConnectionString)) { engine.CreateDatabase(); }
                }
                connection = new SqlCeConnection(ConnectionString);
                connection.Open();
                command = connection.CreateCommand();
                return true;
            }
            catch (System.Exception ex)
            {
                // Connection is left null, so IsOpen reports false and a later Open tries again.
                SetError(ex);
                connection = null;
                return false;
            }
        }

        public void Close()
        {
            // Does nothing when the database was never opened or is already closed.
            if (connection == null) return;
            connection.Close();
            connection.Dispose();
            connection = null;
        }

        public bool IsOpen()
        {
            return connection != null && connection.State == ConnectionState.Open;
        }

        public void Delete()
        {
            // The connection is closed before the file is deleted; the next Open then creates a
            // new empty file.
            Close();
            if (File.Exists(FileName)) File.Delete(FileName);
        }

        /// <summary>
        /// A new file gets this program's version; a file from a newer version is refused with a message.
        /// </summary>
        public bool CheckVersion()
        {
            if (!TableExists("Version"))
            {
                // A missing Version table means a new file, so it gets DbVersion as its only row.
                ExecuteNonQuery("CREATE TABLE Version (Version int)");
                Execute(false, "INSERT INTO Version (Version) VALUES (@0)", DbVersion);
            }
            int Version = ExecuteScalerInteger("SELECT Version FROM Version");
            // A read error is refused as well; an empty Version table reads as 0 and passes.
            if (Exception || Version > DbVersion)
            {
                Window.mBoxError("The " + Name + " database (version " + Version + ") does not suit this program (version " + DbVersion + ")" +
                    GlobalInfo.CrLf + ExceptionMessage, GlobalInfo.gblSystemName);
                return false;
            }
            return true;
        }

        public void Shrink()
        {
            try
            {
                using (SqlCeEngine engine = new SqlCeEngine(ConnectionString)) { engine.Shrink(); }
            }
            catch (System.Exception ex) { SetError(ex); }
        }
        #endregion

        #region Execute
        private void Reset(string sql)
        {
            // Every call starts by clearing the previous error, so Exception reflects only the
            // latest call.
            bException = false;
            sExceptionMessage = string.Empty;
            sLastSQL = sql;
        }

        private void SetError(System.Exception ex)
        {
            bException = true;
            sExceptionMessage = ex.Message;
        }

        public int ExecuteNonQuery(string sql)
        {
            Reset(sql);
            // Uses gmdlUtility's locked helper with the shared Command; a failure returns 0, the
            // same value as zero rows affected.
            try { return gmdlUtility.ExecuteNonQueryLocked(command, sql); }
            catch (System.Exception ex) { SetError(ex); return 0; }
        }

        public SqlCeDataReader ExecuteReader(string sql)
        {
            Reset(sql);
            // Returns null on failure, so callers test the reader before reading it.
            try { return gmdlUtility.ExecuteReaderLocked(command, sql); }
            catch (System.Exception ex) { SetError(ex); return null; }
        }

        public SqlCeResultSet ExecuteResultSet(string sql)
        {
            Reset(sql);
            try { return gmdlUtility.ExecuteResultSetLocked(command, sql, ResultSetOptions.Scrollable); }
            catch (System.Exception ex) { SetError(ex); return null; }
        }

        private object ExecuteScalar(string sql)
        {
            Reset(sql);
            try { return gmdlUtility.ExecuteScalerLocked(command, sql); }
            catch (System.Exception ex) { SetError(ex); return null; }
        }

        // No row, NULL or an error give 0.
        public int ExecuteScalerInteger(string sql)
        {
            object o = ExecuteScalar(sql);
            // A value that Convert.ToInt32 cannot convert throws from here rather than setting
            // Exception.
            return (o == null || o == DBNull.Value) ? 0 : Convert.ToInt32(o);
        }

        public decimal ExecuteScalerDecimal(string sql)
        {
            object o = ExecuteScalar(sql);
            return (o == null || o == DBNull.Value) ? 0m : Convert.ToDecimal(o);
        }

        public string ExecuteScalerString(string sql)
        {
            object o = ExecuteScalar(sql);
            return (o == null || o == DBNull.Value) ? string.Empty : Convert.ToString(o);
        }

        // Runs sql with the values as parameters @0, @1 ...; a scalar query gives its value.
        private object Execute(bool Scalar, string sql, params object[] values)
        {
            Reset(sql);
            try
            {
                // A fresh command per call keeps these parameters off the shared Command; this
                // path does not go through the locked helpers.
                SqlCeCommand cmd = connection.CreateCommand();
                cmd.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                {
                    // The parameter type follows the value: string is NVarChar, int is Int and
                    // anything else is Decimal. For example, TableExists("Version") sends @0 as
                    // NVarChar.
                    cmd.Parameters.Add(new SqlCeParameter("@" + i, (values[i] is string) ? SqlDbType.NVarChar : (values[i] is int) ? SqlDbType.Int : SqlDbType.Decimal)).Value = values[i];
                }
                // A non-scalar call returns the boxed count of affected rows; a failure returns
                // null.
                return Scalar ? cmd.ExecuteScalar() : cmd.ExecuteNonQuery();
            }
            catch (System.Exception ex) { SetError(ex); return null; }
        }

        public void DisplayError(string Context)
        {
            DisplayError(Context, sLastSQL, sExceptionMessage);
        }

        public void DisplayError(string Context, string SQL, string Message)
        {
            // Shows the database name and context, then the error message, then the SQL, each on
            // its own line.
            Window.mBoxError(Name + " database error (" + Context + ")" + GlobalInfo.CrLf + Message + GlobalInfo.CrLf + SQL, GlobalInfo.gblSystemName);
        }
        #endregion

        #region SQL text
        public string Fix(string Text)
        {
            // Doubles single quotes for a SQL literal, so it's becomes it''s; null gives an empty
            // string.
            return (Text == null) ? string.Empty : Text.Replace("'", "''");
        }

        public string Quote(string Text)
        {
            return "'" + Fix(Text) + "'";
        }

        public string Quote(string Text, bool Comma)
        {
            // Comma appends ", " for building value lists.
            return Quote(Text) + (Comma ? ", " : string.Empty);
        }
        #endregion

        #region Tables and columns
        public bool TableExists(string Table)
        {
            // A failed query returns null, which is treated as 0, so the table reads as missing.
            return Convert.ToInt32(Execute(true, "SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @0", Table) ?? 0) > 0;
        }

        public bool ColumnExists(string Table, string Column)
        {
            return Convert.ToInt32(Execute(true, "SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @0 AND COLUMN_NAME = @1", Table, Column) ?? 0) > 0;
        }

        public bool ColumnExists(string Table, string Column, string DataType)
        {
            return Convert.ToInt32(Execute(true, "SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @0 AND COLUMN_NAME = @1 AND DATA_TYPE = @2",
                Table, Column, DataType) ?? 0) > 0;
        }

        // True when the column is nvarchar(Length).
        public bool ColumnExists(string Table, string Column, int Length)
        {
            return Convert.ToInt32(Execute(true, "SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @0 AND COLUMN_NAME = @1 AND DATA_TYPE = 'nvarchar' AND CHARACTER_MAXIMUM_LENGTH = @2",
                Table, Column, Length) ?? 0) > 0;
        }

        public bool ColumnExists(string Table, string Column, string DataType, int Precision)
        {
            return Convert.ToInt32(Execute(true, "SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @0 AND COLUMN_NAME = @1 AND DATA_TYPE = @2 AND NUMERIC_PRECISION = @3",
                Table, Column, DataType, Precision) ?? 0) > 0;
        }

        private static string Numeric(int Precision, int Scale)
        {
            // A negative Scale is left out: Numeric(18, 2) gives numeric(18,2) and Numeric(18, -1)
            // gives numeric(18).
            return "numeric(" + Precision + ((Scale < 0) ? string.Empty : "," + Scale) + ")";
        }

        public void Add(string Table, string Column, int Length)
        {
            ExecuteNonQuery("ALTER TABLE " + Table + " ADD " + Column + " nvarchar(" + Length + ")");
        }

        public void Add(string Table, string Column, int Precision, int Scale)
        {
            ExecuteNonQuery("ALTER TABLE " + Table + " ADD " + Column + " " + Numeric(Precision, Scale));
        }

        public void Add(string Table, string Column, dType Type)
        {
            // ClearType maps to bit and any other dType to smallint.
            ExecuteNonQuery("ALTER TABLE " + Table + " ADD " + Column + ((Type == dType.ClearType) ? " bit" : " smallint"));
        }

        public void Alter(string Table, string Column, int Length)
        {
            ExecuteNonQuery("ALTER TABLE " + Table + " ALTER COLUMN " + Column + " nvarchar(" + Length + ")");
        }

        public void Alter(string Table, string Column, int Precision, int Scale)
        {
            ExecuteNonQuery("ALTER TABLE " + Table + " ALTER COLUMN " + Column + " " + Numeric(Precision, Scale));
        }

        // Widens an nvarchar(OldLength) column to NewLength.
        public void CheckColumn(string Table, string Column, int OldLength, int NewLength)
        {
            // For example, CheckColumn(T, C, 20, 40) alters C to nvarchar(40) only when C is
            // currently nvarchar(20).
            if (ColumnExists(Table, Column, OldLength)) Alter(Table, Column, NewLength);
        }

        public bool DropTable(string Table)
        {
            ExecuteNonQuery("DROP TABLE " + Table);
            // Success is read from Exception, which ExecuteNonQuery has just set for this
            // statement.
            return !Exception;
        }

        public void ClearTable(string Table)
        {
            ExecuteNonQuery("DELETE FROM " + Table);
        }

        public void DropIndex(string Table, string Index)
        {
            ExecuteNonQuery("DROP INDEX " + Table + "." + Index);
        }

        public void AddIndex(string Table, string Index, string Columns)
        {
            // The index is always unique; Columns is a comma-separated list inserted exactly as
            // written.
            ExecuteNonQuery("CREATE UNIQUE INDEX " + Index + " ON " + Table + " (" + Columns + ")");
        }

        // Sets Column on every row.
        public void Update(string Table, string Column, decimal Value)
        {
            Execute(false, "UPDATE " + Table + " SET " + Column + " = @0", Value);
        }

        public void Update(string Table, string Column, string Value)
        {
            Execute(false, "UPDATE " + Table + " SET " + Column + " = @0", Value);
        }
        #endregion

        #region XML
        // One element per row, the columns as attributes (empty values are left out).
        public void ToXML(gclsXML XML, string Element, string Select)
        {
            // Nothing is written when the query fails.
            SqlCeDataReader dr = ExecuteReader(Select);
            if (dr == null) return;
            while (dr.Read())
            {
                XML.AddTag(Element, true);
                // Values are converted with the current culture here, whereas Backup uses the
                // invariant culture.
                for (int i = 0; i < dr.FieldCount; i++) XML.AddAttribute(dr.GetName(i), Convert.ToString(dr[i]));
                XML.EndTag(true);
            }
            dr.Close();
        }

        /// <summary>
        /// Every table as HandheldDatabase/table rows, as read back by Restore.
        /// </summary>
        public StringWriter Backup()
        {
            StringWriter sw = new StringWriter();
            using (XmlWriter xw = XmlWriter.Create(sw, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                xw.WriteStartElement("HandheldDatabase");
                xw.WriteAttributeString("id", Name);
                xw.WriteAttributeString("program", program.ToString());
                // Lists every table, including Version, so a restore also brings back the version
                // row.
                SqlCeDataReader tables = ExecuteReader("SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES");
                // A failed read of the table list or of a table ends that loop, and the backup
                // holds whatever rows were read.
                while (tables != null && tables.Read())
                {
                    SqlCeDataReader dr = ExecuteReader("SELECT * FROM " + tables[0]);
                    while (dr != null && dr.Read())
                    {
                        xw.WriteStartElement(Convert.ToString(tables[0]));
                        for (int i = 0; i < dr.FieldCount; i++)
                            if (!dr.IsDBNull(i)) xw.WriteAttributeString(dr.GetName(i), Convert.ToString(dr[i], CultureInfo.InvariantCulture));
                        xw.WriteEndElement();
                    }
                }
                xw.WriteEndElement();
            }
            // Disposing the XmlWriter flushes its output into sw before sw is returned.
            return sw;
        }

        /// <summary>
        /// Replaces the rows of every table in the backup with the backup's rows.
        /// </summary>
        public bool Restore(XmlDocument Xml)
        {
            Reset(string.Empty);
            try
            {
                System.Collections.Generic.List<string> Cleared = new System.Collections.Generic.List<string>();
                foreach (XmlNode row in Xml.DocumentElement.ChildNodes)
                {
                    if (!(row is XmlElement)) continue;
                    // Each table is emptied once, at its first row in the backup, so tables absent
                    // from the backup keep their rows.
                    if (!Cleared.Contains(row.Name))
                    {
                        gmdlUtility.ExecuteNonQueryLocked(command, "DELETE FROM " + row.Name);
                        Cleared.Add(row.Name);
                    }
                    // A query that returns no rows still supplies the column types used to convert
                    // each attribute.
                    SqlCeDataReader types = gmdlUtility.ExecuteReaderLocked(command, "SELECT * FROM " + row.Name + " WHERE 1 = 0");
                    SqlCeCommand cmd = connection.CreateCommand();
                    string Columns = string.Empty, Values = string.Empty;
                    foreach (XmlAttribute a in row.Attributes)
                    {
                        Type t = types.GetFieldType(types.GetOrdinal(a.Name));
                        Columns += ((Columns.Length > 0) ? ", " : string.Empty) + a.Name;
                        Values += ((Values.Length > 0) ? ", " : string.Empty) + "@" + a.Name;
                        // Values are parsed with the invariant culture to match Backup; for
                        // example, "1.5" for a numeric column becomes 1.5m. An attribute that
                        // names an unknown column throws from GetOrdinal and sets Exception.
                        cmd.Parameters.Add(new SqlCeParameter("@" + a.Name, SqlDbType.NVarChar)).Value = Convert.ChangeType(a.Value, t, CultureInfo.InvariantCulture);
                    }
                    // Only columns present as attributes are inserted, so NULLs left out by Backup
                    // stay NULL.
                    cmd.CommandText = "INSERT INTO " + row.Name + " (" + Columns + ") VALUES (" + Values + ")";
                    cmd.ExecuteNonQuery();
                }
                return true;
            }
            catch (System.Exception ex)
            {
                SetError(ex);
                return false;
            }
        }
        #endregion
    }
}
