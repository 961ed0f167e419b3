/*
 * Keeps per-bin quantities in a local SQL Server Compact table named Bins, where each row is keyed
 * by ID, Item, Bin, Tare, Pack and Counter and carries a Quantity. Save merges a counted amount
 * into the matching row by inserting, updating or deleting it, so the stored value stays a running
 * total. Lookup opens a reader over the rows whose ID equals GlobalInfo.Status.Current. NextMatch
 * then copies one row at a time into the public fields, and CloseLookup releases the reader.
 * BinsView fills a DataTable for display and BinsStyle builds its grid columns, so BinsView must
 * run first.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Xml;

using System.Data.SqlServerCe;
using System.Drawing;

namespace SelbeNo
{
    public class clsBin
    {
        #region Properties

        /// <summary>
        /// These fields mirror one Bins row: Save, SetFields and FromXML fill them, while Add and
        /// SetWhere read them back into SQL.
        /// </summary>
        private String sID;
        private int iItem;
        private String sBin;
        private int iCounter;
        private int iQuantity;
        private int iTare;
        private int iPack;
        /// <summary>
        /// Holds the WHERE clause that Save builds so Update can reuse it; Update empties it after
        /// use.
        /// </summary>
        private string wText;

        /// <summary>
        /// These three fields form the lookup cursor: bActive is true only while dr is open, and it
        /// is checked so an open reader is closed before another one replaces it.
        /// </summary>
        private SqlCeDataReader dr;
        private Boolean bEOF;
        private bool bActive;

        /// <summary>
        /// The adapter is kept and rebuilt only when the query text changes. viewColumns is set by
        /// BinsView and read by BinsStyle.
        /// </summary>
        private String sView;
        private String sViewText;
        private SqlCeDataAdapter daView;
        private DataSet dsView;
        private bool bView;
        private int viewColumns;

        private gclsDatabase db;

        #endregion

        #region public properties
        public String ID
        {
            get { return sID; }
            set { sID = value; }
        }
        public int Item
        {
            get { return iItem; }
            set { iItem = value; }
        }
        public String Bin
        {
            get { return sBin; }
            set { sBin = value; }
        }
        public int Quantity
        {
            get { return iQuantity; }
            set { iQuantity = value; }
        }
        public int Counter
        {
            get { return iCounter; }
            set { iCounter = value; }
        }
        public int Tare
        {
            get { return iTare; }
            set { iTare = value; }
        }
        public int Pack
        {
            get { return iPack; }
            set { iPack = value; }
        }

        #endregion

        #region Database methods
        public clsBin(gclsDatabase dbClass)
        {
            db = dbClass;
            // The table is created here if it is missing, so every later query on this instance
            // can assume it exists.
            if (!db.TableExists("Bins"))
            {
                CreateTable();
            }
        }
        #endregion

        #region standard public methods
        /// <summary>
        /// Shared result slot: Save stores the existing quantity in it, and ExecuteNonQuery stores
        /// the affected-row count.
        /// </summary>
        private int CmdResponse;
        
        /// <summary>
        /// Resets only the row fields; the open reader and the cached view are left as they are.
        /// </summary>
        public void Clear()
        {
            sID = string.Empty;
            iItem = 0;
            sBin = string.Empty;
            iTare = 0;
            iPack = 0;
            iQuantity = 0;
            iCounter = 0;
        }

        private String SetWhere()
        {
            // Matches all six key columns and leaves out Quantity, so it finds the row whatever
            // amount it holds; string values go through Sql to escape quotes.
            return " WHERE ID='" + Sql(sID) + "' AND Item=" + iItem + " AND Bin='" + Sql(sBin) + "' AND Tare=" + iTare + " AND Pack=" + iPack + " AND Counter=" + iCounter;
        }

        /// <summary>
        /// A Tare or Pack of -1 means "use the current option value", so -1 itself can never be
        /// saved through these overloads.
        /// </summary>
        public bool Save(String Bin, int Quantity)
        {
            return Save(Bin, Quantity, -1, -1);
        }
        public bool Save(String Bin, int Quantity, int Tare)
        {
            return Save(Bin, Quantity, Tare, -1);
        }
        public bool Save(String Bin, int Quantity, int Tare, int Pack)
        {
            bool bResult;
            int iValue;

            // Clear runs first so no value from an earlier lookup leaks into the key.
            Clear();
            sID = GlobalInfo.Status.ID;
            iItem = GlobalInfo.Items.Item;
            sBin = Bin;
            if (Tare==-1)
            {
                iTare = GlobalInfo.Options.CurrentTare;
            }
            else
            {
                iTare = Tare;
            }
            if (Pack == -1)
            {
                iPack = GlobalInfo.Options.CurrentPack;
            }
            else
            {
                iPack = Pack;
            }
            iQuantity = Quantity;
            iCounter = GlobalInfo.Details.Counter;
            wText = SetWhere();
            // A result of 0 is taken to mean that no matching row exists yet.
            CmdResponse = db.ExecuteScalerInteger("SELECT Quantity FROM Bins" + wText);
            if (db.Exception)
            {
                db.DisplayError("Bins");
            }
            if (CmdResponse == 0)
            {
                bResult = Add();
            }
            else
            {
                // Worked example: a stored 5 plus a Quantity of -5 gives 0, so the row is deleted;
                // a stored 5 plus 3 updates the row to 8.
                iValue = iQuantity + CmdResponse;
                if (iValue == 0)
                {
                    bResult = ExecuteNonQuery("DELETE FROM Bins" + wText);
                }
                else
                {
                    // Update reuses the wText built above and then empties it.
                    bResult = Update(R.gcQuantity, iQuantity + CmdResponse);
                }
            }
            return bResult;
        }

        public bool Lookup(int Item, Int32 Counter)
        {
            String sSQL;

            // Lookups filter on GlobalInfo.Status.Current, while Save keys rows by
            // GlobalInfo.Status.ID.
            sSQL = "SELECT * FROM Bins WHERE ID='" + Sql(GlobalInfo.Status.Current) + "' AND Item=" + Item +
                " AND Counter=" + Counter;
            return StartLookup(sSQL);
        }
        public bool Lookup(int Item)
        {
            String sSQL;

            sSQL = "SELECT * FROM Bins WHERE ID='" + Sql(GlobalInfo.Status.Current) + "' AND Item=" + Item;
            return StartLookup(sSQL);
        }

        public bool Lookup()
        {
            String sSQL;

            sSQL = "SELECT * FROM Bins WHERE ID='" + Sql(GlobalInfo.Status.Current) + "'";
            sSQL = sSQL + "ORDER BY ID, Item, Bin, Counter";
            return StartLookup(sSQL);
        }
        /// <summary>
        /// Closes any reader still open, runs the query and reads the first row. It returns true
        /// when at least one row exists; with no rows the reader is closed straight away.
        /// </summary>
        private bool StartLookup(String cText)
        {
            if (bActive)
            {
                dr.Close();
            }
            bActive = false;

            dr = db.ExecuteReader(cText);
            if (db.Exception)
            {
                db.DisplayError("Bins");
            }
            // The first row is only positioned here; NextMatch is what copies it into the fields.
            bEOF = !dr.Read();

            if (bEOF)
            {
                dr.Close();
                bActive = false;
            }
            else
            {
                bActive = true;
            }
            return !bEOF;
        }

        /// <summary>
        /// Copies the current row into the fields, then advances. With two rows, the first call
        /// loads row 1 and returns false, the second loads row 2 and returns true, and any later
        /// call returns false without changing anything.
        /// </summary>
        public bool NextMatch()
        {
            if (bEOF)
            {
                return false;
            }
            SetFields();
            bEOF = !dr.Read();
            return bEOF;
        }

        public bool EOF()
        {
            return bEOF;
        }

        public bool Active()
        {
            return bActive;
        }

        /// <summary>
        /// Must be called after NextMatch reaches the end, because NextMatch leaves the reader
        /// open.
        /// </summary>
        public void CloseLookup()
        {
            if (bActive)
            {
                dr.Close();
            }
            bActive = false;
        }

        #endregion

        #region views
        public String View
        {
            get { return sView; }
        }

        /// <summary>
        /// The column list is reused as the sort prefix. For eDetailTare the query reads "SELECT
        /// Tare, Bin, Quantity ... ORDER BY Tare, Bin" and viewColumns becomes 3.
        /// </summary>
        public DataTable BinsView(String tmpID, int tmpItem)
        {
            String sWhere;

            sView = "Bins";
            sWhere = String.Empty;
            viewColumns = 2;

            switch (GlobalInfo.Info.Detail)
            {
                case gclsInfo.eDetail.eDetailBoth:
                    sWhere = sWhere + "Tare, Pack,";
                    viewColumns = 4;
                    break;
                case gclsInfo.eDetail.eDetailTare:
                    sWhere = sWhere + "Tare,";
                    viewColumns = 3;
                    break;
                case gclsInfo.eDetail.eDetailPack:
                    sWhere = sWhere + "Pack,";
                    viewColumns = 3;
                    break;
                default:
                    break;
            }

            sWhere = "SELECT " + sWhere + " Bin, Quantity FROM Bins WHERE ID='" + Sql(tmpID) +
                    "' AND Item=" + tmpItem + " ORDER BY " + sWhere + " Bin";

            return SetView(sWhere);
        }

        /// <summary>
        /// A new DataSet is filled on every call, so the returned table always holds fresh rows
        /// under the name in sView.
        /// </summary>
        private DataTable SetView(String vText)
        {
            if (!bView || vText != sViewText)
            {
                daView = new SqlCeDataAdapter(vText, db.Connection);
                bView = true;
                sViewText = vText;
            }
            dsView = new DataSet();
            daView.Fill(dsView, sView);

            return dsView.Tables[sView];
        }

        public DataGridTableStyle BinsStyle(Font f, DataGrid c)
        {
            DataGridTableStyle ts1 = new DataGridTableStyle();
            // The mapping name matches the DataTable name from SetView, so the grid applies this
            // style to it.
            ts1.MappingName = sView;

            DataGridColumnStyle cs;

            // Set the WIDTH
            int iWidth;

            // Needs BinsView first, since a viewColumns of 0 would divide by zero. Worked example:
            // a 245-pixel grid with 4 columns gives (245-5)/4 = 60 pixels each.
            iWidth = (c.Width - 5) / viewColumns;
            // Which columns appear here depends on TareDetail and PackDetail, while BinsView
            // chooses its columns from Info.Detail.
            if (GlobalInfo.Info.TareDetail)
            {
                // Create a new text box column.
                cs = new DataGridTextBoxColumn();
                // Set the MappingName.
                cs.MappingName = "Tare";
                cs.Width = iWidth;
                cs.HeaderText = "  " + GlobalInfo.Translation.Translate("Tare");
                ts1.GridColumnStyles.Add(cs);
            }

            if (GlobalInfo.Info.PackDetail)
            {
                // Create a new text box column.
                cs = new DataGridTextBoxColumn();
                // Set the MappingName.
                cs.MappingName = "Pack";
                cs.Width = iWidth;
                cs.HeaderText = "  " + GlobalInfo.Translation.Translate("Pack");
                ts1.GridColumnStyles.Add(cs);
            }
            // Create a new text box column.
            cs = new DataGridTextBoxColumn();
            // Set the MappingName.
            cs.MappingName = "Bin";
            cs.Width = iWidth;
            cs.HeaderText = "  " + GlobalInfo.Translation.Translate("Bin");
            ts1.GridColumnStyles.Add(cs);

            //	QUANTITY
            // Create a new text box column.
            cs = new DataGridTextBoxColumn();
            // Set the MappingName.
            cs.MappingName = "Quantity";
            cs.Width = iWidth;
            cs.HeaderText = " " + GlobalInfo.Translation.Translate("Qty");
            ts1.GridColumnStyles.Add(cs);

            return ts1;
        }

        #endregion

        #region privates
        /// <summary>
        /// Reads the reader's current row; it is only valid after a successful Read.
        /// </summary>
        private void SetFields()
        {
            sID = dr["ID"].ToString();
            sBin = dr["Bin"].ToString();
            iQuantity = Convert.ToInt32(dr["Quantity"]);
            iItem = Convert.ToInt32(dr["Item"]);
            iTare = Convert.ToInt32(dr["Tare"]);
            iPack = Convert.ToInt32(dr["Pack"]);
            iCounter = Convert.ToInt32(dr["Counter"]);
        }

        /// <summary>
        /// Inserts the current fields as a new row without checking for an existing one; it returns
        /// true only when exactly one row was inserted.
        /// </summary>
        public bool Add()
        {
            string cText = "INSERT INTO Bins (ID, Item, Bin, Quantity, Tare, Pack, Counter ) ";
            cText = cText + "values ('" + Sql(sID) + "', " + iItem + ", '" + Sql(sBin) + "', " + iQuantity + ", " +
                iTare + ", " + iPack + ", " + iCounter + ")";
            return ExecuteNonQuery(cText);
        }

        /// <summary>
        /// Falls back to SetWhere when no clause is pending, and clears wText afterwards so a stale
        /// key is not reused.
        /// </summary>
        private bool Update(String Field, int Value)
        {
            if (wText.Length == 0)
            {
                wText = SetWhere();
            }
            string cText = "UPDATE Bins SET " + Field + "=" + Value + wText;
            wText = string.Empty;
            return ExecuteNonQuery(cText);
        }

        public bool CreateTable()
        {
            string cText = "CREATE TABLE Bins (ID nvarchar (20), Item int, Bin nvarchar(20), Counter int, Quantity int, Tare int, Pack int)";
            return ExecuteNonQuery(cText);
        }

        /// <summary>
        /// Because ExecuteNonQuery reports success only for exactly one affected row, this returns
        /// false when zero rows or several rows are deleted; ClearItem behaves the same way.
        /// </summary>
        public bool ClearTable()
        {
            string cText = "DELETE FROM Bins";
            return ExecuteNonQuery(cText);
        }

        public bool ClearItem(int iItem)
        {
            String sSQL = "DELETE FROM Bins WHERE ID='" + Sql(GlobalInfo.Status.Current) + "' AND Item=" + iItem;
            return ExecuteNonQuery(sSQL);
        }

        public void ToXML(gclsXML XML)
        {
            // Exports only the rows of the current ID.
            db.ToXML(XML, "Bins", "SELECT * FROM Bins WHERE ID='" + Sql(GlobalInfo.Status.Current) + "'");
        }

        #endregion

        #region privates

        /// <summary>
        /// Attribute names match the column names; unknown attributes are ignored, and missing ones
        /// keep their Clear defaults of empty or 0.
        /// </summary>
        public void FromXML(XmlNode Node)
        {
            Clear();
            XmlAttribute A = null;
            foreach (XmlAttribute xA in Node.Attributes)
            {
                A = xA;
                switch (A.Name)
                {
                    case "ID":
                        sID = A.InnerText;
                        break;
                    case "Item":
                        iItem = Convert.ToInt32(A.InnerText);
                        break;
                    case "Bin":
                        sBin = A.InnerText;
                        break;
                    case "Quantity":
                        iQuantity = Convert.ToInt32(A.InnerText);
                        break;
                    case "Tare":
                        iTare = Convert.ToInt32(A.InnerText);
                        break;
                    case "Pack":
                        iPack = Convert.ToInt32(A.InnerText);
                        break;
                    case "Counter":
                        iCounter = Convert.ToInt32(A.InnerText);
                        break;
                    default:
                        break;
                }
            }
            // Uses Add rather than Save, so an imported row is inserted as-is instead of being
            // merged into an existing total.
            Add();
        }

        /// <summary>
        /// Any database exception is shown to the user and turned into a false result.
        /// </summary>
        private bool ExecuteNonQuery(string cText)
        {
            CmdResponse = db.ExecuteNonQuery(cText);
            if (db.Exception)
            {
                CmdResponse = 0;
                db.DisplayError("Bin");
            }
            return (CmdResponse == 1);
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, for example A'1
        /// becomes A''1; a null value becomes an empty string.
        /// </summary>
        private static string Sql(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value.ToString().Replace("'", "''");
        }
        #endregion
    }
}
