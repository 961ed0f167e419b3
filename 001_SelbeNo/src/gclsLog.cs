/*
 * Keeps a rolling application log in a SQL Server Compact table named Log, one row per time,
 * severity and message. Open must run first: it opens the database, creates the table and index if
 * needed, prepares the insert, delete and select commands, and purges rows older than seven days.
 * WriteLog and PurgeTable do nothing when the connection is not open and ignore errors, while
 * GetLogSince returns formatted lines from a given time on.
 */
using System;
using System.Data.SqlServerCe;
using System.Collections.Generic;
using System.Data;

namespace SelbeNo
{
    class gclsLog
    {
        private gclsDatabase db;

        private bool DBCreated;

        private SqlCeCommand InsertCmd;
        private SqlCeCommand DeleteCmd;
        private SqlCeCommand SelectCmd;

        /// <summary>
        /// Stored as its integer value: Error 0, Warning 1, Information 2.
        /// </summary>
        public enum eSeverity
        {
            Error = 0,
            Warning,
            Information
        }


        public gclsLog(gclsDatabase dbClass)
        {
            db = dbClass;
        }

        public bool Open()
        {
            bool bRetValue;

            bRetValue = db.Open();

            try
            {
                if (bRetValue)
                {
                    CreateTable();

                    // The one @Entry parameter object is added to the delete, select and insert
                    // commands, so each method sets its value just before running its own command.
                    SqlCeParameter p = null;

                    // Setup delete statement
                    DeleteCmd = db.Connection.CreateCommand();
                    DeleteCmd.CommandText = "DELETE FROM Log WHERE Entry < @Entry";
                    p = new SqlCeParameter("@Entry", SqlDbType.DateTime);
                    DeleteCmd.Parameters.Add(p);

                    SelectCmd = db.Connection.CreateCommand();
                    SelectCmd.CommandText = "SELECT Entry, Severity, Message FROM Log WHERE Entry >= @Entry ORDER BY Entry";
                    SelectCmd.Parameters.Add(p);

                    // Setup Insert statement
                    InsertCmd = db.Connection.CreateCommand();
                    InsertCmd.CommandText = "INSERT INTO Log (Entry, Severity, Message) values(@Entry, @Severity, @Message)";
                    InsertCmd.Parameters.Add(p);
                    p = new SqlCeParameter("@Severity", SqlDbType.Int);
                    InsertCmd.Parameters.Add(p);
                    p = new SqlCeParameter("@Message", SqlDbType.NText);
                    InsertCmd.Parameters.Add(p);

                    PurgeTable(DateTime.Now.AddDays(-7));
                }
            }
            catch (Exception ex)
            {
                string xx = ex.Message;
                // Any failure while preparing commands or purging makes Open return false even
                // though the database opened.
                return false;
            }

            return bRetValue;
        }

        public void CreateTable()
        {
            if (db.Connection.State != ConnectionState.Open)
                return;

            // Returns early when the table exists, so repeated Opens leave existing rows alone.
            if (db.TableExists("Log"))
                return;

            string sSQL = "CREATE TABLE Log (Entry datetime, Severity INT, Message TEXT)";
            db.Command.CommandText = sSQL;
            gmdlUtility.ExecuteNonQueryLocked(db.Command, sSQL);

            // The index on Entry backs the range filters used by the purge and the select.
            gmdlUtility.ExecuteNonQueryLocked(db.Command, "CREATE INDEX IdxEntry ON Log (Entry)");

        }

        public void PurgeTable(DateTime OlderThanDate)
        {
            if (db.Connection.State != ConnectionState.Open)
                return;

            try
            {
                DeleteCmd.Parameters["@Entry"].Value = OlderThanDate;

                DeleteCmd.ExecuteNonQuery();
            }
            catch { }
        }

        public void WriteLog(eSeverity severity, string message)
        {
            if (db.Connection == null || db.Connection.State != ConnectionState.Open)
                return;

            try
            {
                InsertCmd.Parameters["@Entry"].Value = DateTime.Now;
                InsertCmd.Parameters["@Severity"].Value = (int)severity;
                InsertCmd.Parameters["@Message"].Value = message;

                InsertCmd.ExecuteNonQuery();
            }
            catch { }
        }

        /// <summary>
        /// Needs a successful Open, since it uses the SelectCmd prepared there; unlike WriteLog it
        /// does not catch errors.
        /// </summary>
        public List<string> GetLogSince(DateTime SinceDate)
        {
            List<string> Logs = new List<string>();

            SelectCmd.Parameters["@Entry"].Value = SinceDate;

            SqlCeDataReader reader = SelectCmd.ExecuteReader();

            while (reader.Read())
            {
                DateTime entry = Convert.ToDateTime(reader["Entry"]);
                string msg = reader["Message"].ToString();
                // Each line is the time in "s" format (yyyy-MM-ddTHH:mm:ss) followed by the
                // message; severity is not included.
                Logs.Add(entry.ToString("s") + ": " + msg);
            }

            reader.Close();

            return Logs;
        }

    }
}
