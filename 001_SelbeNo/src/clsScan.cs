/*
 * Keeps one row of the Scans table in public fields and moves it to and from a SQL Server Compact
 * database through the gclsDatabase given to the constructor, which also creates or upgrades the
 * table. Statements are built as text, with string values passed through SqlText. Every write goes
 * through the private ExecuteNonQuery, which reports success only when exactly one row is
 * affected. Lookups work as a cursor: a LookUp method opens a reader on the first matching row,
 * each NextMatch copies that row into the fields and reads ahead, EOF says when the rows are used
 * up, and CloseLookup releases the reader. Add, Change, Update and FromXML all work from these
 * same fields, so each call acts on whatever row was loaded or set last.
 */
using System;
using System.Data.SqlServerCe;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace SelbeNo
{
    public class clsScan
    {
        public string ID;
        public string Scan;
        /// <summary>
        /// Reader opened by StartLookUp and left open while rows remain; SetFields reads its
        /// current row and NextMatch advances it.
        /// </summary>
        private SqlCeDataReader dr;
        /// <summary>
        /// Set when the reader has no further row to hand out, by StartLookUp on an empty result
        /// and by the read-ahead in NextMatch.
        /// </summary>
        private bool bEOF;
        /// <summary>
        /// True while dr is open and still has to be closed; CloseLookup checks it before closing.
        /// </summary>
        private bool bActive;
        private gclsDatabase db;
        /// <summary>
        /// Holds the last row count or affected-row total from the database; ExecuteNonQuery forces
        /// it to 0 when the database reports an error.
        /// </summary>
        private int CmdResponse;
        public string TareInfo;
        public string PackInfo;
        public string StockInfo;
        /// <summary>
        /// Together with ID and Scan, picks the row that Change and Update(string[]) write to.
        /// </summary>
        public int Counter;
        public int Tare;
        public int Pack;
        public string StockCode;
        public decimal Quantity;
        public decimal Weight;
        public string Extra;
        public int Line;
        public int Item;
        public string Warehouse;
        public string Lot;
        public string Serial;
        public string Bin;
        public decimal ToShip;
        public gclsInfo.eYesNo DetailPick;
        public eScanStatus ScanStatus;

        /// <summary>
        /// True only when a positive ToShip differs from Quantity. For example, Quantity 10 and
        /// ToShip 4 give true, ToShip 10 gives false, and ToShip 0 gives false whatever Quantity
        /// is.
        /// </summary>
        public bool Split
        {
            get
            {
                if (this.ToShip > 0)
                {
                    return ToShip != Quantity;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Stored as its int value in declaration order (0 to 3) by Add, Update and FromXML, so
        /// reordering members changes the meaning of rows already saved.
        /// </summary>
        public enum eScanStatus : int { eScanOpen, eScanComplete, eScanChecking, eScanInProcess };

        /// <summary>
        /// Doubles each single quote so the value stays inside a '...' literal; for example, it's
        /// becomes it''s. A null becomes an empty string, giving ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        public void IncrementCounter()
        {
            this.Counter += 1;
        }

        public void NextCounter()
        {
            // Takes the highest Counter stored for this ID and adds one. For example, rows with
            // counters 1, 2 and 5 give 6. Rows with other IDs are not considered.
            string sCommand = "SELECT Top(1) Counter FROM Scans WHERE ID='" + SqlText(this.ID) + "' Order By Counter desc";
            this.Counter = db.ExecuteScalerInteger(sCommand) + 1;
        }

        public void IncrementTare()
        {
            this.Tare += 1;
        }

        public void IncrementPack()
        {
            this.Pack += 1;
        }

        /// <summary>
        /// Returns the first non-empty value in the order tare, pack, stock. For example, with
        /// TareInfo empty, PackInfo P1 and StockInfo S1, the result is P1.
        /// </summary>
        public string HighestScan()
        {
            if (!string.IsNullOrEmpty(TareInfo))
            {
                return TareInfo;
            }
            if (!string.IsNullOrEmpty(PackInfo))
            {
                return PackInfo;
            }
            if (!string.IsNullOrEmpty(StockInfo))
            {
                return StockInfo;
            }
            return string.Empty;
        }


        /// <summary>
        /// Same test in the reverse order: with the values above, StockInfo S1 is returned. All
        /// three empty gives an empty string.
        /// </summary>
        public string LowestScan()
        {
            if (!string.IsNullOrEmpty(StockInfo))
            {
                return StockInfo;
            }
            if (!string.IsNullOrEmpty(PackInfo))
            {
                return PackInfo;
            }
            if (!string.IsNullOrEmpty(TareInfo))
            {
                return TareInfo;
            }
            return string.Empty;
        }


        /// <summary>
        /// Serial is reset to an empty string rather than null, so Add can run straight after
        /// Clear. Status returns to eScanOpen and DetailPick to No.
        /// </summary>
        public void Clear()
        {
            this.ID = string.Empty;
            this.Scan = string.Empty;
            this.TareInfo = string.Empty;
            this.PackInfo = string.Empty;
            this.StockInfo = string.Empty;
            this.Counter = 0;
            this.Tare = 0;
            this.Pack = 0;
            this.StockCode = string.Empty;
            this.Quantity = 0;
            this.Weight = 0;
            this.Extra = string.Empty;
            this.Line = 0;
            this.Item = 0;
            this.Warehouse = string.Empty;
            this.Lot = string.Empty;
            this.Serial = string.Empty;
            this.Bin = string.Empty;
            this.ToShip = 0;
            this.DetailPick = gclsInfo.eYesNo.No;
            this.ScanStatus = eScanStatus.eScanOpen;
        }//Clear

        /// <summary>
        /// Copies the reader's current row, so it is only valid after Read has returned true.
        /// Column names must match those in CreateTable. A NULL in a numeric column makes Convert
        /// throw, because DBNull cannot be cast to a number.
        /// </summary>
        private void SetFields()
        {
            this.ID = dr["ID"].ToString();
            this.Scan = dr["Scan"].ToString();
            this.TareInfo = dr["TareInfo"].ToString();
            this.PackInfo = dr["PackInfo"].ToString();
            this.StockInfo = dr["StockInfo"].ToString();
            this.Counter = Convert.ToInt32(dr["Counter"]);
            this.Tare = Convert.ToInt32(dr["Tare"]);
            this.Pack = Convert.ToInt32(dr["Pack"]);
            this.StockCode = dr["StockCode"].ToString();
            this.Quantity = Convert.ToDecimal(dr["Quantity"]);
            this.Extra = dr["Extra"].ToString();
            this.Line = Convert.ToInt32(dr["Line"]);
            this.Item = Convert.ToInt32(dr["Item"]);
            this.Warehouse = dr["Warehouse"].ToString();
            this.Lot = dr["Lot"].ToString();
            this.Bin = dr["Bin"].ToString();
            this.ToShip = Convert.ToDecimal(dr["ToShip"]);
            this.DetailPick = (gclsInfo.eYesNo)Convert.ToInt32(dr["DetailPick"]);
            this.ScanStatus = (eScanStatus)Convert.ToInt32(dr["ScanStatus"]);
            this.Serial = dr["Serial"].ToString();
            this.Weight = Convert.ToDecimal(dr["Weight"]);
        }//SetFields

        /// <summary>
        /// Compares only the Scan column within the given ID. It returns true for one or more
        /// matches, and the count is left in CmdResponse.
        /// </summary>
        public bool CheckScanByScan(string tmpID, string tmpScan)
        {
            string
                sLookup =
                    "SELECT COUNT(*) FROM Scans WHERE ID='" +
                    SqlText(tmpID) +
                    "' AND Scan='" +
                    SqlText(tmpScan) +
                    "'";

            CmdResponse = db.ExecuteScalerInteger(sLookup);

            return CmdResponse >= 1;
        }


        /// <summary>
        /// Unlike CheckScanByScan, this matches the value against TareInfo or PackInfo, not Scan.
        /// The parameters hide the fields of the same names, so this.ID and this.Scan are not used.
        /// </summary>
        public bool CheckScan(string ID, string Scan)
        {
            string
                sLookup =
                    "SELECT COUNT(*) FROM Scans WHERE ID='" +
                    SqlText(ID) +
                    "' AND (TareInfo='" +
                    SqlText(Scan) +
                    "' OR PackInfo='" +
                    SqlText(Scan) +
                    "')";

            CmdResponse = db.ExecuteScalerInteger(sLookup);

            return CmdResponse >= 1;
        }


        /// <summary>
        /// Works within this.ID, so ID must be set first. A value equal to a PackInfo deletes every
        /// row of that pack. The result is true only when exactly one row went, so removing a pack
        /// of three rows returns false even though all three are deleted.
        /// </summary>
        public bool RemoveScan(string Scan)
        {
            string
                sCommand =
                    "DELETE FROM Scans WHERE ID='" +
                    SqlText(this.ID) +
                    "' AND (Scan='" +
                    SqlText(Scan) +
                    "' OR PackInfo='" +
                    SqlText(Scan) +
                    "')";

            return ExecuteNonQuery(sCommand);
        }


        public bool LookUpByID()
        {
            return this.LookUpByID(string.Empty);
        }


        /// <summary>
        /// An empty or null argument keeps the current ID; otherwise the field is overwritten. Rows
        /// come back ordered by Scan, which is the order NextMatch hands them out.
        /// </summary>
        public bool LookUpByID(string IDToLookup)
        {
            if (!string.IsNullOrEmpty(IDToLookup))
            {
                this.ID = IDToLookup;
            }

            string sLookup = "SELECT * FROM Scans WHERE ID='" + SqlText(this.ID) + "' ORDER BY Scan";
            return StartLookUp(sLookup);
        }//LookUpByID


        public bool LookUpByScan()
        {
            return LookUpByScan(string.Empty);
        }


        /// <summary>
        /// Searches within the current ID, matching the scan against Scan or PackInfo, so one pack
        /// label can return several rows.
        /// </summary>
        public bool LookUpByScan(string ScanToLookup)
        {
            if (!string.IsNullOrEmpty(ScanToLookup))
            {
                this.Scan = ScanToLookup;
            }

            string
                sLookup =
                    "SELECT * FROM Scans WHERE ID='" +
                    SqlText(this.ID) +
                    "' AND (Scan='" +
                    SqlText(this.Scan) +
                    "' OR PackInfo='" +
                    SqlText(this.Scan) +
                    "')";

            return StartLookUp(sLookup);
        }//LookUpByScan


        /// <summary>
        /// Leaves the reader on the first row without copying it. With two matching rows: this
        /// returns true and EOF is false; the first NextMatch loads row 1 and reads row 2; the
        /// second loads row 2, the read fails, and EOF becomes true. With no rows the reader is
        /// closed here and Active is false.
        /// </summary>
        public bool StartLookUp(string sLookup)
        {
            dr = db.ExecuteReader(sLookup);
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
        }//StartLookUp


        /// <summary>
        /// Copies the current row into the fields, then reads ahead, and returns the Scan of the
        /// row just copied. Once EOF is set, it returns an empty string and leaves the fields as
        /// they were. Reaching the end does not close the reader; CloseLookup does that.
        /// </summary>
        public string NextMatch()
        {
            if (bEOF)
            {
                return string.Empty;
            }

            SetFields();
            bEOF = !dr.Read();
            return this.Scan;
        }//NextMatch


        public bool EOF
        {
            get { return this.bEOF; }
        }


        public bool Active
        {
            get { return this.bActive; }
        }


        /// <summary>
        /// Can be called when no lookup is open; the reader is closed only when bActive is set.
        /// </summary>
        public void CloseLookup()
        {
            if (this.bActive) { dr.Close(); }
            this.bActive = false;
        }//CloseLookUp


        /// <summary>
        /// Whole numbers are joined using the current culture's ToString. Decimal values use the
        /// invariant culture so the statement keeps a dot separator. Serial must not be null here, unlike the
        /// fields passed through SqlText.
        /// </summary>
        public bool Add()
        {
            // Columns and values are listed in the same order, so a new column must be added to
            // both. The result is true when exactly one row is inserted.
            string
                sCommand =
                    "INSERT INTO Scans (ID, Scan, TareInfo, PackInfo, Counter, Tare, Pack, StockCode, Quantity, Extra, " +
                    "Line, Item, Warehouse, Lot, Bin, ToShip, DetailPick, ScanStatus, Serial, Weight, StockInfo) " +
                    "values ('" +
                    SqlText(this.ID) +
                    "', '" +
                    SqlText(this.Scan) +
                    "', '" +
                    SqlText(this.TareInfo) +
                    "', '" +
                    SqlText(this.PackInfo) +
                    "', " +
                    this.Counter +
                    ", " +
                    this.Tare +
                    ", " +
                    this.Pack +
                    ", '" +
                    SqlText(this.StockCode) +
                    "', " +
                    this.Quantity.ToString(CultureInfo.InvariantCulture) +
                    ", '" +
                    SqlText(this.Extra) +
                    "', " +
                    this.Line +
                    ", " +
                    this.Item +
                    ", '" +
                    SqlText(this.Warehouse) +
                    "', '" +
                    SqlText(this.Lot) +
                    "', '" +
                    SqlText(this.Bin) +
                    "', " +
                    this.ToShip.ToString(CultureInfo.InvariantCulture) +
                    ", " +
                    Convert.ToInt32(this.DetailPick) +
                    ", " +
                    Convert.ToInt32(this.ScanStatus) +
                    ", '" +
                    this.Serial.ToSqlString() +
                    "'," +
                    this.Weight.ToString(CultureInfo.InvariantCulture) +
                    ",'" +
                    SqlText(this.StockInfo) +
                    "')";

            return ExecuteNonQuery(sCommand);
        }//Add


        /// <summary>
        /// Finds the row by ID, the current Scan and Counter.
        /// </summary>
        public bool Change(string NewScan, string NewTare, string NewPack)
        {
            string
                sCommand =
                    "UPDATE Scans SET Scan='" +
                    SqlText(NewScan) +
                    "', TareInfo='" +
                    SqlText(NewTare) +
                    "', PackInfo='" +
                    SqlText(NewPack) +
                    "'" +
                    " WHERE ID='" +
                    SqlText(this.ID) +
                    "' AND Scan='" +
                    SqlText(this.Scan) +
                    "' AND Counter=" +
                    this.Counter;

            // The fields are overwritten only after sCommand is built, so the WHERE clause still
            // holds the old Scan. They stay changed even if the update fails.
            this.Scan = NewScan;
            this.TareInfo = NewTare;
            this.PackInfo = NewPack;
            return ExecuteNonQuery(sCommand);
        }//Change

        /// <summary>
        /// Loads each row for the ID in Scan order and passes its Scan to PickLicensePlate; rows
        /// with DetailPick Yes also pass ToShip. After the loop, the fields hold the last row.
        /// CloseLookup then releases the reader left open at the end of the rows.
        /// </summary>
        public void ResetPlates(string ID)
        {
            if (LookUpByID(ID))
            {
                GlobalInfo.gblMessage.ShowMessage("Resetting license plates");
                while(!this.EOF)
                {
                    this.NextMatch();
                    if (this.DetailPick == gclsInfo.eYesNo.Yes)
                    {
                        mdlLicensePlates.PickLicensePlate(this.Scan, true, this.ToShip);
                    }
                    else
                    {
                        mdlLicensePlates.PickLicensePlate(this.Scan, true);
                    }
                }
                GlobalInfo.gblMessage.HideMessage();
            }
            CloseLookup();
        }

        /// <summary>
        /// Each name in Fields is written into the statement as a column name, and every value is
        /// quoted, numbers included. For example, Quantity 2.5 and Bin A1 give SET Quantity='2.5',
        /// Bin='A1'. The row is found by the current ID, Scan and Counter, so listing one of those
        /// fields also changes what the WHERE clause matches.
        /// </summary>
        public bool Update(string[] Fields)
        {
            string sCommand = "UPDATE Scans SET ";


            string sValue = string.Empty;

            for (int i = 0; i < Fields.Length; i++)
            {
                switch (Fields[i])
                {
                    case "ID":
                        sValue = this.ID;
                        break;

                    case "Scan":
                        sValue = this.Scan;
                        break;

                    case "TareInfo":
                        sValue = this.TareInfo;
                        break;

                    case "PackInfo":
                        sValue = this.PackInfo;
                        break;

                    case "StockInfo":
                        sValue = this.StockInfo;
                        break;

                    case "Counter":
                        sValue = this.Counter.ToString();
                        break;

                    case "Tare":
                        sValue = this.Tare.ToString();
                        break;

                    case "Pack":
                        sValue = this.Pack.ToString();
                        break;

                    case "StockCode":
                        sValue = this.StockCode;
                        break;

                    case "Quantity":
                        sValue = this.Quantity.ToString(CultureInfo.InvariantCulture);
                        break;

                    case "Extra":
                        sValue = this.Extra;
                        break;

                    case "Line":
                        sValue = this.Line.ToString();
                        break;

                    case "Item":
                        sValue = this.Item.ToString();
                        break;

                    case "Warehouse":
                        sValue = this.Warehouse;
                        break;

                    case "Lot":
                        sValue = this.Lot;
                        break;

                    case "Bin":
                        sValue = this.Bin;
                        break;

                    case "ToShip":
                        sValue = this.ToShip.ToString(CultureInfo.InvariantCulture);
                        break;

                    case "DetailPick":
                        sValue = ((int)this.DetailPick).ToString() ;
                        break;

                    case "ScanStatus":
                        sValue = ((int)this.ScanStatus).ToString();
                        break;

                    case "Serial":
                        sValue = this.Serial;
                        break;

                    case "Weight":
                        sValue = this.Weight.ToString(CultureInfo.InvariantCulture);
                        break;

                }//switch


                // A separator goes before every assignment except the first.
                if (i > 0)
                {
                    sCommand = sCommand + ", ";
                }

                sCommand = sCommand + Fields[i] + "='" + SqlText(sValue) + "'";
            }//for each field

            sCommand = sCommand +
                       " WHERE ID='" +
                       SqlText(this.ID) +
                       "' AND Scan='" +
                       SqlText(this.Scan) +
                       "' AND Counter=" +
                       this.Counter;
            return ExecuteNonQuery(sCommand);
        }//Update

        /// <summary>
        /// Finds rows by ID, Item, Tare and Pack rather than by Scan and Counter, so it can change
        /// every row of one pack. Field is placed in the statement as given, and the value is not
        /// quoted.
        /// </summary>
        private bool Update(string Field, int Value)
        {
            string sCommand = "UPDATE Scans SET " + Field + "=" + Value + " WHERE ID = '" + SqlText(ID) + "' AND Item = " + Item +
                              " AND Tare = " + Tare + " AND Pack = " + Pack;
            return ExecuteNonQuery(sCommand);
        }


        /// <summary>
        /// The index on (ID, Scan) matches the filter most lookups here use. The index is not
        /// attempted when creating the table fails.
        /// </summary>
        public bool CreateTable()
        {
            string
                sCommand =
                    "CREATE TABLE Scans (ID nvarchar (20), Scan nvarchar(30), TareInfo nvarchar(30), PackInfo nvarchar(30), " +
                    "Counter int, Tare int, Pack int, StockCode nvarchar(30), Quantity numeric(18,6), Extra nvarchar(20), Line int, Item int, " +
                    "Warehouse nvarchar(10), Lot nvarchar(50), Bin nvarchar(20), ToShip numeric(18,6), DetailPick int, ScanStatus int, Serial nvarchar(50), Weight numeric(18,6), StockInfo nvarchar(50))";


            if (!ExecuteNonQuery(sCommand))
            {
                return false;
            }
            sCommand = "CREATE INDEX IdxScans ON Scans (ID, Scan)";
            return ExecuteNonQuery(sCommand);
        }//CreateTable


        public bool ClearTable()
        {
            return ExecuteNonQuery("DELETE FROM Scans");
        }//ClearTable


        /// <summary>
        /// Exports only the rows whose ID equals GlobalInfo.Status.Current converted to text.
        /// </summary>
        public void ToXML(gclsXML XML)
        {//ToXML
            db.ToXML(XML, "Scans", "SELECT * FROM Scans WHERE ID='" + SqlText(Convert.ToString(GlobalInfo.Status.Current)) + "'");
        }


        /// <summary>
        /// Clear runs first, so attributes missing from the node keep their reset values, and
        /// unknown attribute names are ignored. Numbers are parsed with the current culture. Each
        /// call ends by inserting a new row through Add.
        /// </summary>
        public void FromXML(XmlNode Node)
        {
            this.Clear();
            XmlAttribute oAttrib = null;

            foreach (XmlAttribute iAttrib in Node.Attributes)
            {
                oAttrib = iAttrib;

                switch (oAttrib.Name)
                {

                    case "ID":
                        this.ID = oAttrib.InnerText;
                        break;

                    case "Scan":
                        this.Scan = oAttrib.InnerText;
                        break;

                    case "TareInfo":
                        this.TareInfo = oAttrib.InnerText;
                        break;

                    case "PackInfo":
                        this.PackInfo = oAttrib.InnerText;
                        break;

                    case "StockInfo":
                        this.StockInfo = oAttrib.InnerText;
                        break;

                    case "Counter":
                        this.Counter = Convert.ToInt32(oAttrib.InnerText);
                        break;

                    case "Tare":
                        this.Tare = Convert.ToInt32(oAttrib.InnerText);
                        break;

                    case "Pack":
                        this.Pack = Convert.ToInt32(oAttrib.InnerText);
                        break;

                    case "StockCode":
                        this.StockCode = oAttrib.InnerText;
                        break;

                    case "Quantity":
                        this.Quantity = Convert.ToDecimal(oAttrib.InnerText);
                        break;

                    case "Extra":
                        this.Extra = oAttrib.InnerText;
                        break;

                    case "Line":
                        this.Line = Convert.ToInt32(oAttrib.InnerText);
                        break;

                    case "Item":
                        this.Item = Convert.ToInt32(oAttrib.InnerText);
                        break;

                    case "Warehouse":
                        this.Warehouse = oAttrib.InnerText;
                        break;

                    case "Lot":
                        this.Lot = oAttrib.InnerText;
                        break;

                    case "Bin":
                        this.Bin = oAttrib.InnerText;
                        break;

                    case "ToShip":
                        this.ToShip = Convert.ToDecimal(oAttrib.InnerText);
                        break;

                    case "DetailPick":
                        this.DetailPick = (gclsInfo.eYesNo)Convert.ToInt32(oAttrib.InnerText);
                        break;

                    case "ScanStatus":
                        this.ScanStatus = (eScanStatus) Convert.ToInt32(oAttrib.InnerText);
                        break;

                    case "Serial":
                        this.Serial = oAttrib.InnerText;
                        break;

                    case "Weight":
                        this.Weight = Convert.ToDecimal(oAttrib.InnerText);
                        break;
                }
            }
            this.Add();
        }


        /// <summary>
        /// Every statement here counts as successful only when exactly one row is affected. On a
        /// database error the count becomes 0 and the error is shown under the name Scan.
        /// </summary>
        private bool ExecuteNonQuery(string cText)
        {
            CmdResponse = db.ExecuteNonQuery(cText);
            if (db.Exception)
            {
                CmdResponse = 0;
                db.DisplayError("Scan");
            }

            return CmdResponse == 1;
        }


        /// <summary>
        /// Creates the table if it is absent, then applies column upgrades in turn, so an older
        /// table is brought to the current layout before any other method runs.
        /// </summary>
        public clsScan(gclsDatabase dbClass)
        {
            db = dbClass;
            if (!db.TableExists("Scans")) { CreateTable(); }

            // Adds Weight with precision 18 and scale 3, where CreateTable uses 18,6, and sets
            // existing rows to 0.
            if (!db.ColumnExists("Scans", "Weight"))
            {
                db.Add("Scans", "Weight", 18, 3);
                db.Update("Scans", "Weight", 0m);
            }

            // When the TareInfo check against 30 passes, both TareInfo and StockInfo are altered
            // to 50.
            if (db.ColumnExists("Scans","TareInfo",30))
            {
                db.Alter("Scans", "TareInfo", 50);
                db.Alter("Scans", "StockInfo", 50);
            }

            // Adds StockInfo at length 50 and sets existing rows to an empty string.
            if (!db.ColumnExists("Scans", "StockInfo"))
            {
                db.Add("Scans", "StockInfo",50);
                db.Update("Scans", "StockInfo",string.Empty);
            }

            // Converts an int ToShip column to numeric(18,6), matching CreateTable, so fractional
            // ship quantities can be stored.
            if (db.ColumnExists("Scans","ToShip","int"))
            {
                db.Alter("Scans", "ToShip", 18, 6);
            }
        }//clsScan

    }//clsScan
}
