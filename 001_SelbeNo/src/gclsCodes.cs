/*
 * Maps scanned codes to stock codes in a local SQL Server Compact table named Codes, holding the
 * current record in fields. The constructor creates the table if it is missing and prepares a
 * parameterised insert, so Add and Replace depend on it. StartLookup opens a reader and loads the
 * first matching row, NextMatch steps through further rows for the same scan code, and CloseLookup
 * ends the lookup and releases the reader. View builds a sorted display table and records its
 * name, which Style then uses to build a matching grid style.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlServerCe;
using System.Drawing;
using SelbeNo.myControls;

namespace SelbeNo
{
    public class gclsCodes
    {
        private string sScanCode;
        private string sStockCode;
        /// <summary>
        /// Stored quantity. Zero means none was recorded, which the Quantity property reports as 1
        /// for a found code.
        /// </summary>
        private int iQuantity;
        private string sBoxFlag;
        private eQuantityFlag iQuantityFlag;
        private bool bFound;
        /// <summary>
        /// Reader kept open between StartLookup and NextMatch. It is only read while bActive is
        /// true.
        /// </summary>
        private SqlCeDataReader dr;
        private bool bEOF;
        private bool bActive;
        private string sView;
        private gclsDatabase db;
        private SqlCeCommand cmd;
        private int CmdResponse;
        private SqlCeCommand InsertCmd;
        /// <summary>
        /// When true, the three box flag tests report false whatever flag is stored. Clear,
        /// StartLookup and NextMatch reset it to false.
        /// </summary>
        public bool IgnoreBoxFlag = false;
        #region "Public Properties"
        public bool Found { get { return bFound; } }
        public string ScanCode
        {
            get { return sScanCode; }
            set { sScanCode = value; }
        }
        public string StockCode
        {
            get { return sStockCode; }
            set { sStockCode = value; }
        }
        public int Quantity
        {
            get
            {
                // Example: a found row stored with quantity 0 reports 1, a missing code reports 0,
                // and a stored 12 reports 12.
                if (this.iQuantity == 0)
                {
                    if (bFound) { return 1; }
                    else { return 0; }
                }
                else
                {
                    return this.iQuantity;
                }
            }
            set { iQuantity = value; }
        }
        public string BoxFlag
        {
            get { return sBoxFlag; }
            // Keeps only the first character, upper-cased, so "pack" stores "P". The value must
            // have at least one character.
            set { sBoxFlag = value.Substring(0, 1).ToUpper(); }
        }
        public bool BoxFlagSet
        {
            get
            {
                if (IgnoreBoxFlag) { return false; }
                if (sBoxFlag == "P") { return true; }
                if (sBoxFlag == "T") { return true; }
                return false;
            }
        }
        public bool BoxFlagPack
        {
            get
            {
                if (IgnoreBoxFlag) { return false; }
                return (sBoxFlag == "P");
            }
        }
        public bool BoxFlagTare
        {
            get
            {
                if (IgnoreBoxFlag) { return false; }
                return (sBoxFlag == "T");
            }
        }
        public eQuantityFlag QuantityFlag { get { return iQuantityFlag; } }
        public string BoxInfo
        {
            get
            {
                switch (sBoxFlag)
                {
                    case "P":
                        return "Pack";
                    case "T":
                        return "Tare";
                    default:
                        return "Neither";
                }
            }
        }
        public enum eQuantityFlag
        {
            eQuantityFlagDontAsk = 0,
            eQuantityFlagAsk = 1
        }
        public void setQuantityFlag(string vData)
        {
            // The match ignores case, so "ASK" or "Ask" selects asking and any other text selects
            // not asking.
            if (vData.ToLower() == "ask")
            {
                iQuantityFlag = eQuantityFlag.eQuantityFlagAsk;
            }
            else
            {
                iQuantityFlag = eQuantityFlag.eQuantityFlagDontAsk;
            }
        }
        #endregion "Public Properties"

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; null
            // becomes an empty string.
            return (value ?? string.Empty).Replace("'", "''");
        }

        public void Clear()
        {
            sScanCode = string.Empty;
            sStockCode = string.Empty;
            iQuantity = 0;
            sBoxFlag = string.Empty;
            iQuantityFlag = eQuantityFlag.eQuantityFlagDontAsk;
            bFound = false;
            IgnoreBoxFlag = false;
        }
        public int Count()
        {
            return Convert.ToInt32(gmdlUtility.ExecuteScalerLocked(cmd, "SELECT COUNT(*) FROM Codes"));
        }
        public void Replace()
        {
            try
            {
                // Every row with this scan code is deleted first. Any error from the delete is
                // ignored and the insert still runs.
                gmdlUtility.ExecuteNonQueryLocked(cmd, "DELETE FROM Codes WHERE ScanCode = '" + EscapeSql(sScanCode) + "'");
            }
            catch
            {
            }
            this.Add();
        }

        public bool SetTransactionOn(bool on)
        {
            return gmdlUtility.utilSetTransaction(db.Connection, on);
        }
        public bool Add()
        {
            // Copies the current fields into the prepared command, so SetupInsertCmd must have
            // succeeded. Returns false if the insert throws, for example on a repeated scan code
            // and stock code pair.
            InsertCmd.Parameters["@ScanCode"].Value = sScanCode;
            InsertCmd.Parameters["@StockCode"].Value = sStockCode;
            InsertCmd.Parameters["@Quantity"].Value = iQuantity;
            InsertCmd.Parameters["@BoxFlag"].Value = sBoxFlag;
            InsertCmd.Parameters["@QuantityFlag"].Value = Convert.ToInt32(iQuantityFlag);
            try
            {
                CmdResponse = InsertCmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                string test = ex.Message;
                return false;
            }

            return true;
        }
        public bool Lookup(string Code,bool CheckAgainstItems)
        {
            // Without item checking, or with no current status, the scan code alone decides the
            // result.
            if (!CheckAgainstItems)
            {
                return Lookup(Code);
            }
            if (GlobalInfo.Status == null)
            {
                return Lookup(Code);
            }
            if (string.IsNullOrEmpty(GlobalInfo.Status.Current))
            {
                return Lookup(Code);
            }
            bool bItemFound = false;
            bFound = this.StartLookup(Code);
            // Steps through the rows for this scan code until one has a stock code that the item
            // lookup also finds, closing the item reader after each try. If none matches, the loop
            // ends when NextMatch clears bFound, and false is returned with the fields still
            // holding the last row read.
            while (bFound && (!bItemFound))
            {
                bItemFound = GlobalInfo.Items.LookUp(this.StockCode);
                GlobalInfo.Items.CloseLookup();
                if (!bItemFound) { this.NextMatch(); }
            }
            this.CloseLookup();
            return bItemFound;
        }
        public bool Lookup(string Code)
        {
            bFound = this.StartLookup(Code);
            this.CloseLookup();
            return bFound;
        }
        public bool StartLookup(string Code)
        {
            IgnoreBoxFlag = false;
            // Closes any earlier reader first, so only one is open at a time.
            this.CloseLookup();
            dr = gmdlUtility.ExecuteReaderLocked(cmd, "SELECT * FROM Codes WHERE ScanCode = '" + EscapeSql(Code) + "'");
            bActive = true;
            bEOF = (!dr.Read());
            
            // With no match the reader is closed and all fields are cleared, so Found is false,
            // Quantity is 0 and StockCode is empty.
            if (bEOF) { this.CloseLookup(); this.Clear(); return false; }
            this.ReadValues();
            return true;
        }
        public string NextMatch()
        {
            IgnoreBoxFlag = false;
            // Once the lookup is closed or used up, this reports not found and returns an empty
            // string.
            if (!bActive || bEOF)
            {
                bFound = false;
                return string.Empty;
            }
            bEOF = (!dr.Read());
            if (bEOF)
            {
                this.CloseLookup();
                bFound = false;
            }
            else
            {
                this.ReadValues();
                bFound = true;
            }
            // At the end this still returns the stock code from the previous row, so callers
            // should test Found or EOF rather than the returned value.
            return this.sStockCode;
        }
        public bool EOF { get { return bEOF; } }
        public void CloseLookup()
        {
            // Marks the lookup as ended; EOF is true afterwards even if no reader was open.
            if (bActive) { dr.Close(); }
            bActive = false;
            bEOF = true;
        }
        private void ReadValues()
        {
            sScanCode = dr["ScanCode"].ToString();
            sStockCode = dr["StockCode"].ToString();
            // Columns are read by name here, so their order does not matter, unlike in the insert.
            iQuantity = Convert.ToInt32(dr["Quantity"]);
            sBoxFlag = dr["BoxFlag"].ToString();
            iQuantityFlag = (eQuantityFlag)Convert.ToInt32(dr["QuantityFlag"]);
        }
        public string ViewName { get { return sView; } }
        public DataTable View(int SortCol, bool SortAsc)
        {
            string strSQL = "SELECT ScanCode,";
            if (GlobalInfo.Info.InvKey.Key == gclsInfo.eKey.Numeric)
            {
                // Example: with a display length of 6 the column becomes the function applied to
                // (StockCode,10,6), a start of 16 minus the length, taking that many characters.
                strSQL = strSQL + GlobalInfo.SubString + "(StockCode," + (16 - GlobalInfo.Info.InvKey.Display).ToString() + "," + (GlobalInfo.Info.InvKey.Display).ToString() + ") as  StockCode";
            }
            else
            {
                strSQL = strSQL + "StockCode";
            }
            strSQL = strSQL + ", Quantity, BoxFlag FROM Codes ORDER BY ";
            // Column numbers follow the select list: 0 is the scan code, 1 the stock code, 2 the
            // quantity and 3 the box flag.
            switch (SortCol)
            {
                case 0:
                    strSQL = strSQL + "ScanCode";
                    break;
                case 1:
                    strSQL = strSQL + "StockCode";
                    break;
                case 2:
                    strSQL = strSQL + "Quantity";
                    break;
                case 3:
                    strSQL = strSQL + "BoxFlag";
                    break;
            }
            if (!SortAsc) { strSQL = strSQL + " DESC"; }
            return this.View(strSQL);
        }
        public DataTable View()
        {
            return this.View(string.Empty);
        }
        public DataTable View(string SelectCommand)
        {
            string strSQL = SelectCommand;
            // An empty command falls back to the default select, sorted by scan code.
            if (strSQL.Length == 0)
            {
                strSQL = ("SELECT ScanCode, StockCode, Quantity, BoxFlag FROM Codes ORDER BY ScanCode");
            }
            // Style maps its table style to this name, so View must run before Style.
            sView = "Codes";

            SqlCeDataAdapter da = null;
            da = new SqlCeDataAdapter(strSQL, GlobalInfo.InfoDB.Connection);
            DataSet ds = new DataSet();
            da.Fill(ds, sView);
            ds.Tables[0].DefaultView.AllowNew = false;

            int iRows = ds.Tables[0].Rows.Count;
            // Column 3 must hold the box flag, as it does in both built-in selects. "P" becomes
            // Pack, "T" becomes Tare and anything else becomes No.
            for (int i = 0; i <= iRows - 1; i++)
            {
                if (ds.Tables[0].Rows[i][3].ToString() == "P")
                {
                    ds.Tables[0].Rows[i][3] = "Pack";
                }
                else if (ds.Tables[0].Rows[i][3].ToString() == "T")
                {
                    ds.Tables[0].Rows[i][3] = "Tare";
                }
                else
                {
                    ds.Tables[0].Rows[i][3] = "No";
                }
            }
            return ds.Tables[sView];
        }
        public DataGridTableStyle Style(Font f, DataGrid c)
        {
            System.Windows.Forms.DataGridTableStyle TableStyle = new System.Windows.Forms.DataGridTableStyle();
            TableStyle.MappingName = sView;
            // The fixed 27, plus the measured quantity and flag widths, is taken from the grid
            // width, and the rest is split between the two code columns. Example: grid 240,
            // quantity 30 and flag 60 give (240 − 117) / 2 = 61 for each code column.
            int iTotalWidth = 27;
            DataGridColumnStyle aStyle = null;
            aStyle = new DataGridTextBoxColumn();
            aStyle.MappingName = "ScanCode";
            aStyle.Width = 0;
            aStyle.HeaderText = " Code ";
            TableStyle.GridColumnStyles.Add(aStyle);
            aStyle = new System.Windows.Forms.DataGridTextBoxColumn();
            aStyle.MappingName = "StockCode";
            aStyle.Width = 0;
            aStyle.HeaderText = "  Stock Code";
            TableStyle.GridColumnStyles.Add(aStyle);
            aStyle = new System.Windows.Forms.DataGridTextBoxColumn();
            aStyle.MappingName = "Quantity";
            aStyle.Width = (int)(c.CreateGraphics().MeasureString(" Qty  ", f).Width);
            iTotalWidth = iTotalWidth + (int)(aStyle.Width);
            aStyle.HeaderText = " Qty";
            TableStyle.GridColumnStyles.Add(aStyle);
            aStyle = new System.Windows.Forms.DataGridTextBoxColumn();
            aStyle.MappingName = "BoxFlag";
            aStyle.Width = (int)(c.CreateGraphics().MeasureString("Tare/Pack", f).Width);
            iTotalWidth = iTotalWidth + (int)(aStyle.Width);
            aStyle.HeaderText = "Tare/Pack";
            TableStyle.GridColumnStyles.Add(aStyle);

            iTotalWidth = (c.Width - iTotalWidth) / 2;
            TableStyle.GridColumnStyles["ScanCode"].Width = iTotalWidth;
            TableStyle.GridColumnStyles["StockCode"].Width = iTotalWidth;
            return TableStyle;
        }
        public void CreateTable()
        {
            string strSQL = "CREATE TABLE Codes ("
                + "ScanCode nvarchar (30) NOT NULL, "
                + "StockCode nvarchar (30) NOT NULL, "
                + "Quantity int, "
                + "BoxFlag nvarchar (1), "
                + "QuantityFlag int)";
            cmd.CommandText = strSQL;

            try { gmdlUtility.ExecuteNonQueryLocked(cmd, strSQL); }
            catch { db.DisplayError("Codes"); }

            // The unique index covers the scan code and stock code pair, so one scan code may map
            // to several stock codes, which is why lookups step through matches.
            strSQL = "CREATE UNIQUE INDEX idx_ScanCode ON Codes (ScanCode, StockCode)";
            cmd.CommandText = strSQL;

            try { gmdlUtility.ExecuteNonQueryLocked(cmd, strSQL); }
            catch { db.DisplayError("Codes"); }
        }
        public bool SetupInsertCmd()
        {
            SqlCeParameter p = null;
            try
            {
                InsertCmd = db.Connection.CreateCommand();
                // The insert has no column list, so the parameters must be added in the column
                // order set in CreateTable.
                InsertCmd.CommandText = "INSERT INTO Codes VALUES (@ScanCode, @StockCode, @Quantity, @BoxFlag, @QuantityFlag)";
                p = new SqlCeParameter("@ScanCode", SqlDbType.NVarChar);
                InsertCmd.Parameters.Add(p);
                p = new SqlCeParameter("@StockCode", SqlDbType.NVarChar);
                InsertCmd.Parameters.Add(p);
                p = new SqlCeParameter("@Quantity", SqlDbType.Int);
                InsertCmd.Parameters.Add(p);
                p = new SqlCeParameter("@BoxFlag", SqlDbType.NVarChar);
                InsertCmd.Parameters.Add(p);
                p = new SqlCeParameter("@QuantityFlag", SqlDbType.Int);
                InsertCmd.Parameters.Add(p);
                InsertCmd.Prepare();
            }
            catch { return false; }
            return true;
        }
        public bool DropTable() { return db.DropTable("Codes"); }
        public void ClearTable() { db.ClearTable("Codes"); }
        #region "Constructor/Destructor"
        public gclsCodes(gclsDatabase dbClass)
        {
            db = dbClass;
            cmd = db.Command;
            // The table must exist before the insert command is prepared against it.
            if (!db.TableExists("Codes")) { this.CreateTable(); }
            this.SetupInsertCmd();
        }
        #endregion "Constructor/Destructor"
    }
}
