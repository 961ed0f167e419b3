/*
 * Writes one history row per Add call to a local SQL Server Compact table named Transactions and
 * reads rows back by BO value. The constructor creates the table if it does not exist and prepares
 * a parameterized insert once. Add reuses that insert after copying the public fields into its
 * parameters. Lookup loads the first matching row, while StartLookup, NextMatch and CloseLookup
 * walk all matches over one open reader whose state lives in the dr, bActive and bEOF fields. The
 * View and Style methods instead query the Lists table and build grid column styles for it.
 */
namespace SelbeNo
{
    using System;
    using System.Data;
    using System.Windows.Forms;
    using System.Data.SqlServerCe;
    using SelbeNo.My;

    public class gclsHistoryLog
    {

        /// <summary>
        /// Set to Transactions by the constructor and concatenated into the lookup, create, insert
        /// and purge statements.
        /// </summary>
        private string TableName;

        public string BO;

        public string XMLIn;

        public string XMLParameters;

        public string XMLOut;

        public string ExceptionMsg;

        public DateTime StartTime;

        public DateTime EndTime;

        /// <summary>
        /// Reader kept open across StartLookup and NextMatch calls; Lookup closes it before
        /// returning.
        /// </summary>
        private SqlCeDataReader dr;

        /// <summary>
        /// True once no unread row remains; the row loaded last stays in the public fields.
        /// </summary>
        private bool bEOF;

        /// <summary>
        /// True only while dr is open for a multi-row lookup, so CloseLookup knows whether to close
        /// it.
        /// </summary>
        private bool bActive;

        private bool bfound;

        private string sView;

        private gclsDatabase db;

        /// <summary>
        /// The database's shared command object, reused for lookups, table creation and purging.
        /// </summary>
        private SqlCeCommand cmd;

        private int CmdResponse;

        /// <summary>
        /// Prepared once by SetupInsertCmd; Add only fills its seven parameters and executes it.
        /// </summary>
        private SqlCeCommand InsertCmd;


        public void Clear()
        {
            BO = string.Empty;
            XMLIn = string.Empty;
            XMLParameters = string.Empty;
            XMLOut = string.Empty;
            ExceptionMsg = string.Empty;
            StartTime = default(DateTime);
            EndTime = default(DateTime);
        }

        public bool Add()
        {
            // With history storage off, nothing is written and the call still counts as success.
            if (!GlobalInfo.StoreHistory)
            {
                return true;
            }

            InsertCmd.Parameters["@BO"].Value = this.BO;
            InsertCmd.Parameters["@XMLIn"].Value = this.XMLIn;
            InsertCmd.Parameters["@XMLParameters"].Value = this.XMLParameters;
            InsertCmd.Parameters["@XMLOut"].Value = this.XMLOut;
            InsertCmd.Parameters["@ExceptionMsg"].Value = this.ExceptionMsg;
            InsertCmd.Parameters["@StartTime"].Value = this.StartTime;
            InsertCmd.Parameters["@EndTime"].Value = this.EndTime;
            bool bRetVal = true;
            // Any insert failure is caught and reported only through the false return.
            try
            {
                this.CmdResponse = this.InsertCmd.ExecuteNonQuery();
            }
            catch
            {
                bRetVal = false;
            }
            return bRetVal;
        }

        private static string SqlText(string value)
        {
            // Returns empty for null and doubles each single quote for use inside a quoted SQL
            // literal, so it's becomes it''s.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        public bool Lookup(string BO)
        {
            // Only the first matching row is read, and the reader is closed at once with bEOF set,
            // so a following NextMatch returns without reading.
            dr = gmdlUtility.ExecuteReaderLocked(cmd, "SELECT * FROM " + this.TableName + " WHERE BO='" + SqlText(BO) + "'");
            bfound = dr.Read();
            if (bfound)
            {
                ReadValues();
            }
            else
            {
                Clear();
            }
            dr.Close();
            bEOF = true;
            bActive = false;
            return bfound;

        }

        public bool StartLookup(string BO)
        {
            // Closing first lets a new lookup start while an earlier one is still open.
            CloseLookup();
            dr = gmdlUtility.ExecuteReaderLocked(cmd, "SELECT * FROM " + this.TableName + " WHERE BO='" + SqlText(BO) + "'");
            bActive = true;
            bEOF = !dr.Read();
            if (bEOF)
            {
                CloseLookup();
                Clear();
                return false;
            }
            else
            {
                // Loads the first row into the fields and advances the reader, so EOF already
                // tells whether another match follows.
                NextMatch();
                return true;
            }
        }

        /// <summary>
        /// Copies the current row into the fields, then reads ahead and closes the reader when no
        /// row follows. After StartLookup returns true, call NextMatch while EOF is false: with two
        /// matches, StartLookup loads row one and a single NextMatch loads row two and sets EOF.
        /// The return value is always empty.
        /// </summary>
        public string NextMatch()
        {
            if (!bActive || bEOF) return string.Empty;
            ReadValues();
            bEOF = !dr.Read();
            if (bEOF) CloseLookup();
            return string.Empty;
        }

        public bool EOF
        {
            get
            {
                return bEOF;
            }
        }

        public void CloseLookup()
        {
            if (bActive) dr.Close();
            bActive = false;
            bEOF = true;
        }

        private void ReadValues()
        {
            // XMLOut, ExceptionMsg and the two times are not read from the row.
            BO = dr["BO"].ToString();
            XMLIn = dr["XMLIn"].ToString();
            XMLParameters = dr["XMLParameters"].ToString();
        }

        public string ViewName
        {
            get
            {
                return sView;
            }
        }

        /// <summary>
        /// SortCol 0 orders by ID then Code, 1 by Code and 2 by Description, and SortAsc false
        /// appends DESC, so SortCol 2 descending gives ORDER BY Description DESC.
        /// </summary>
        public DataTable View(int SortCol, bool SortAsc)
        {
            string SelectCommand = "SELECT ID, Code, Description FROM Lists ORDER BY ";
            switch (SortCol)
            {
                case 0:
                    SelectCommand += "ID, Code";
                    break;
                case 1:
                    SelectCommand += "Code";
                    break;
                case 2:
                    SelectCommand += "Description";
                    break;
            }
            if (!SortAsc)
            {
                SelectCommand += " DESC";
            }
            return this.View(SelectCommand);
        }

        public DataTable View()
        {
            return this.View(string.Empty);
        }

        public DataTable View(string SelectCommand)
        {

            // An empty command falls back to all lists ordered by ID and Code.
            if (SelectCommand.Length == 0)
            {
                SelectCommand = "SELECT ID, Code, Description FROM Lists ORDER BY ID, Code";
            }

            // Also names the table inside the DataSet and is the mapping name Style uses, so View
            // must run before Style.
            sView = "Lists";

            SqlCeDataAdapter da = null;
            da = new SqlCeDataAdapter(SelectCommand, GlobalInfo.InfoDB.Connection);

            DataSet dataSet = new DataSet();
            da.Fill(dataSet, sView);
            dataSet.Tables[0].DefaultView.AllowNew = false;

            return dataSet.Tables[sView];
        }

        public DataGridTableStyle Style(System.Drawing.Font f, DataGrid c)
        {
            DataGridTableStyle gts = new DataGridTableStyle();
            gts.MappingName = sView;
            int columnwidth = 27;
            DataGridColumnStyle colStyle = null;

            colStyle = new DataGridTextBoxColumn();
            colStyle.MappingName = "ID";
            // Widths start at zero and are set below once the grid width is known.
            colStyle.Width = 0;
            colStyle.HeaderText = " List ";
            gts.GridColumnStyles.Add(colStyle);

            colStyle = new DataGridTextBoxColumn();
            colStyle.MappingName = "Code";
            colStyle.Width = 0;
            colStyle.HeaderText = "  Code";
            gts.GridColumnStyles.Add(colStyle);

            colStyle = new DataGridTextBoxColumn();
            colStyle.MappingName = "Description";
            colStyle.Width = 0;
            colStyle.HeaderText = "Description";
            gts.GridColumnStyles.Add(colStyle);

            // Subtracts 27 pixels from the grid width and splits the rest into quarters, with two
            // going to Description; a 240-pixel grid gives 213 / 4 = 53, so widths of 53, 53 and
            // 106.
            columnwidth = (c.Width - columnwidth) / 4;
            gts.GridColumnStyles["ID"].Width = columnwidth;
            gts.GridColumnStyles["Code"].Width = columnwidth;
            gts.GridColumnStyles["Description"].Width = columnwidth * 2;

            return gts;
        }

        public void CreateTable()
        {
            // BO holds at most six characters, and ID is an identity column filled by the
            // database.
            string CreateCommand = "CREATE TABLE " + this.TableName + " (ID int identity, BO nvarchar (6) NOT NULL, XMLIn ntext, XMLParameters ntext, XMLOut ntext, ExceptionMsg ntext, StartTime datetime, EndTime datetime)";

            cmd.CommandText = CreateCommand;

            try
            {
                gmdlUtility.ExecuteNonQueryLocked(cmd, CreateCommand);
            }
            catch
            {
                this.db.DisplayError(this.TableName);
            }
        }

        /// <summary>
        /// Defines typed parameters so Add needs no string building; any failure here makes the
        /// method return false.
        /// </summary>
        public bool SetupInsertCmd()
        {
            SqlCeParameter Param = null;
            try
            {
                this.InsertCmd = this.db.Connection.CreateCommand();
                this.InsertCmd.CommandText = "INSERT INTO " + this.TableName + " (BO,XMLIn,XMLParameters,XMLOut,ExceptionMsg,StartTime,EndTime) VALUES (@BO, @XMLIn, @XMLParameters, @XMLOut, @ExceptionMsg, @StartTime, @EndTime)";
                Param = new SqlCeParameter("@BO", SqlDbType.NVarChar);
                this.InsertCmd.Parameters.Add(Param);
                Param = new SqlCeParameter("@XMLIn", SqlDbType.NVarChar);
                this.InsertCmd.Parameters.Add(Param);
                Param = new SqlCeParameter("@XMLParameters", SqlDbType.NVarChar);
                this.InsertCmd.Parameters.Add(Param);
                Param = new SqlCeParameter("@XMLOut", SqlDbType.NVarChar);
                this.InsertCmd.Parameters.Add(Param);
                Param = new SqlCeParameter("@ExceptionMsg", SqlDbType.NVarChar);
                this.InsertCmd.Parameters.Add(Param);
                Param = new SqlCeParameter("@StartTime", SqlDbType.DateTime);
                this.InsertCmd.Parameters.Add(Param);
                Param = new SqlCeParameter("@EndTime", SqlDbType.DateTime);
                this.InsertCmd.Parameters.Add(Param);
                this.InsertCmd.Prepare();
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool DropTable()
        {
            return this.db.DropTable(this.TableName);
        }

        public void ClearTable()
        {
            this.db.ClearTable(this.TableName);
        }

        public void Purge()
        {
            // A HistoryDays value of zero or less turns purging off.
            int HistoryDays = GlobalInfo.Info.FindInfoInteger("HistoryDays", string.Empty, gclsInfo.eProgram.eUniversal, 0);
            if (HistoryDays <= 0)
            {
                return;
            }


            // With HistoryDays 30, rows whose StartTime is before the short date of 30 days ago
            // are deleted, with the cutoff written as text in the SQL.
            DateTime dt = DateTime.Now.AddDays(-1 * HistoryDays);
            string SQLCmd = "DELETE FROM " + this.TableName + " WHERE StartTime < '" + dt.ToShortDateString() + "'";

            cmd.CommandText = SQLCmd;

            try
            {
                gmdlUtility.ExecuteNonQueryLocked(cmd, SQLCmd);
            }
            catch
            {
                this.db.DisplayError(this.TableName);
            }
        }

        public gclsHistoryLog(gclsDatabase dbClass)
        {
            this.db = dbClass;
            // Must be set before CreateTable, which executes through this command.
            this.cmd = this.db.Command;

            this.TableName = "Transactions";

            if (!this.db.TableExists(this.TableName))
            {
                this.CreateTable();
            }

            // Runs after any table creation so the insert targets an existing table.
            SetupInsertCmd();
        }
    }
}
