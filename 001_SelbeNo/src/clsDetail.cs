using System;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.Data;
using System.Data.SqlServerCe;
using System.Globalization;

namespace SelbeNo

{
    public class clsDetail
    {
        string sID;                             // Folder that detail works in.
        int iItem;                              // Item this detail is associated with.
        int iCounter;                           // Unique counter for each detail record.
        decimal dQuantity;                      // Detail quantity. Always stored in StockingUnits
        decimal dStockingQty;                   // Quantity in stocking units (Always used as Orders Units)
        int iTare;                              // Which Tare does this detail belong to.
        int iPack;                              // Which Pack does this detail belong to.
        string sTareScan;                       // Actual Tare Scan used.
        string sPackScan;                       // Actual Pack Scan used.
        string sStockScan;                      // Actual Stock Scan used.
        string sLot;                            // Lot Number, if used.
        string sBin;                            // Bin, if used.
        string sSerial;                         // Serial Number, if used.

        public String EnteredBin;              // Used in GoodsIn to indicate the Bin that was entered or selected.
        public int Line;                       // Used in GoodsIn to indicate the line that this detail is for.
        public String Employee;                // Must always be filled
        decimal dWeight;                        // Used with WMS cross docking quick

        public bool CalcWeight = false;         // Must calc weight
        public string WeightCFFType;            // Used if calcing weight
        public string WeightCFFName;            // Used if calcing weight
        SqlCeDataReader dr;                     // Internal use only, this is the sql data reader used for lookups and views.
        bool bEOF, bActive;                     // Internal use only.
        bool bMinLookup;                        // Use for bin checking
        string sView;                           // If used to view details, this is the table name.

        // db points to the correct folder in the database before anything else is done.
        // Constructor of clsDetail
        gclsDatabase db;

        public clsDetail(gclsDatabase dbClass)
        {
            // gblDatabase points to the correct folder after gblStatus is loaded and Options are then checked.
            db = dbClass;
            // The table must exist before the column checks below, because each check looks at the
            // Details table.
            if (!db.TableExists("Details"))
            {
                // Create the table if it does not exist.
                CreateTable();
            }
            // Each step tests the current schema first, so running the constructor again on an
            // updated table changes nothing.
            if (!db.ColumnExists("Details", "Quantity", "numeric"))
            {
                db.Alter("Details", "Quantity", 11, 3);
            }
            if (!db.ColumnExists("Details", "Weight"))
            {
                db.Add("Details", "Weight", 8, 3);
            }
            // A Bin column still at width 6 marks the oldest layout, so Lot and Serial are widened
            // in the same step.
            if (db.ColumnExists("Details", "Bin", 6))
            {
                db.Alter("Details", "Bin", 20);
                db.Alter("Details", "Lot", 50);
                db.Alter("Details", "Serial", 50);
            }
            if (!db.ColumnExists("Details", "StockingQty"))
            {
                db.Add("Details", "StockingQty", 18, 3);
            }
            if (db.ColumnExists("Details", "TareScan", 20))
            {
                db.Alter("Details", "TareScan", 50);
                db.Alter("Details", "StockScan", 50);
            }
            if (!db.ColumnExists("Details", "StockScan"))
            {
                db.Add("Details", "StockScan", 50);
            }
            // EnteredBin and Line were added together, so only EnteredBin is tested.
            if (!db.ColumnExists("Details", "EnteredBin")) 
            {
                db.Add("Details", "EnteredBin", 20);
                db.Add("Details", "Line", 4, -1);
            }
            if (!db.ColumnExists("Details", "Employee"))
            {
                db.Add("Details", "Employee", 20);
            }
            // The fields start empty so that lookups and saves never read null strings from a new
            // object.
            this.Clear();
        }

        // Doubles single quotes so that a value can be placed inside a SQL string literal.
        static string SqlText(string value)
        {
            // A null value becomes an empty string, so the SQL compares against '' rather than
            // NULL.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        // Properties of gblDetail. There are no methods for setting the detail, only for saving,
        // looking up and updating it.

        // Used by the client programs.
        public string ID
        {
            get { return sID; }
            set { sID = value; }
        }
        // Used by the client programs.
        public int Item
        {
            get { return iItem; }
            set { iItem = value; }
        }
        // Used by the client programs.
        public int Counter
        {
            get { return iCounter; }
            set { iCounter = Counter; } // Only added so that the runtime does not complain.
        }
        
        // Used by the client programs
        public decimal Quantity
        {
            get { return dQuantity; }
            set { dQuantity = value; }
        }
        
        /// <summary>
        /// Stocking Qty in however many Number of stocking units it was delivered in Orders.
        /// </summary>
        public decimal StockingQty
        {
            get { return dStockingQty; }
            set { dStockingQty = value; }
        }

        // Used by the client programs.
        public int Tare
        {
            get { return iTare; }
            set { iTare = value; }
        }
        
        // Used by the client programs.
        public int Pack
        {
            get { return iPack; }
            set { iPack = value; }
        }
        // Used by the client programs.
        public string TareScan
        {
            get { return sTareScan; }
            set { sTareScan = value; }
        }
        // Used by the client programs.
        public string PackScan
        {
            get { return sPackScan; }
            set { sPackScan = value; }
        }
        // Used by the client programs.
        public string StockScan
        {
            get { return sStockScan; }
            set { sStockScan = value; }
        }
        
        // Used by the client programs.
        public string Lot
        {
            get { return sLot; }
            set
            {
                sLot = value.Trim();
                // Numeric lot keys are left-padded with zeros to the configured length. For
                // example, "123" with a length of 6 becomes "000123". An empty lot stays empty. A
                // null value throws on Trim.
                if ((sLot.Length > 0) && (GlobalInfo.Info.LotKey.Key == gclsInfo.eKey.Numeric))
                {
                    sLot = sLot.PadLeft(GlobalInfo.Info.LotKey.Length, '0');
                }
            }
        }
        // Used by the client programs.
        public string Bin
        {
            get { return sBin; }
            set { sBin = value.Trim(); }
        }
        // Used by the client programs.
        public string Serial
        {
            get { return sSerial; }
            set { sSerial = value.Trim(); }
        }

        public decimal Weight
        {
            get { return dWeight; }
            set { dWeight = value; }
        }

        // The methods for gblDetail are done here.
        public void Clear()
        {
            // Clears the gblDetail class.
            sID = string.Empty;
            dQuantity = 0;
            dStockingQty = 0;
            iItem = 0;
            iCounter = 0;
            iTare = 0;
            iPack = 0;
            sTareScan = string.Empty;
            sPackScan = string.Empty;
            sStockScan = string.Empty;
            sLot = string.Empty;
            sBin = string.Empty;
            sSerial = string.Empty;
            dWeight = 0;
            EnteredBin = string.Empty;
            Line = 0;
            Employee = string.Empty;
        }

        public bool Save(decimal Quantity, decimal StockingQty)
        {
            // This function is used to Save the detail into the database in the correct folder.

            // WMS: Testing is only ever going to be done when just finishing off a tare or a pack, in which case the globals sTare and sPack or sMaster
            // will be settable.
            if (GlobalInfo.Options.TareStatus == clsOptions.eStatus.eStatusMaster)
            {
                // This is the last record associated with a master pack.
                GlobalInfo.Options.PackStatus = clsOptions.eStatus.eStatusInProcess;
                AddRecord(Quantity);
                GlobalInfo.Options.TareStatus = clsOptions.eStatus.eStatusClosed;
                return true;
            }
            // A master pack is handled the same way but ends in eStatusEndMaster rather than
            // closed. Both master branches return before ID, item, tare and pack are copied below,
            // because AddRecord copies them itself.
            if (GlobalInfo.Options.PackStatus == clsOptions.eStatus.eStatusMaster)
            {
                GlobalInfo.Options.TareStatus = clsOptions.eStatus.eStatusInProcess;
                AddRecord(Quantity);
                GlobalInfo.Options.PackStatus = clsOptions.eStatus.eStatusEndMaster;
                return true;
            }
            if (GlobalInfo.Info.TareDetail)
            {
                GlobalInfo.Options.TareStatus = clsOptions.eStatus.eStatusInProcess;
            }
            if (GlobalInfo.Info.PackDetail)
            {
                GlobalInfo.Options.PackStatus = clsOptions.eStatus.eStatusInProcess;
            }

            // Combine is one of the options and is set from the options screen.
            bool bAdd = true;
            sID = GlobalInfo.Status.ID;
            iItem = GlobalInfo.Items.Item;
            iTare = GlobalInfo.Options.CurrentTare;
            iPack = GlobalInfo.Options.CurrentPack;
            dQuantity = Quantity;
            dStockingQty = StockingQty;
            string cSQL;
            if (GlobalInfo.Info.Combine != gclsInfo.eCombine.SeparateItems)
            {
                // Should only consider a possible combine if the complete information is known.
                // Tare/Pack Lot/Bin/Serial. and if there was no stock scan (for Material Receipts) it will be null on both sides.
                if (string.IsNullOrEmpty(GlobalInfo.Details.StockScan))
                {
                    //***** VERY IMPORTANT! BE CAREFUL BECAUSE MODIFYING THIS WILL REQUIRE MODIFYING THE CODE IN FRMGOODSINDETAIL.TEXTCHANGED.

                    cSQL = $"SELECT COUNT(*) FROM Details WHERE ID = '{SqlText(sID)}' AND Item = {iItem} AND Tare={iTare} AND Pack={iPack} " +
                        $"AND Lot='{SqlText(sLot)}' AND Bin='{SqlText(sBin)}' AND Serial='{SqlText(sSerial)}' AND TareScan='{SqlText(sTareScan)}' AND PackScan='{SqlText(sPackScan)}'";
                    // The count matches on the tare and pack scans as well. UpdateQuantity's
                    // filter matches on the same fields and changes only the first matching row.
                    if (ExecuteScaler(cSQL))
                    {
                        switch (GlobalInfo.Info.Combine)
                        {
                            case gclsInfo.eCombine.CombineItems:
                                // Option is to Combine always
                                bAdd = false;
                                break;
                            case gclsInfo.eCombine.CombineIfOne:
                                // Option is to Combine if only one, the one case would be if Quantity = 1
                                if (Quantity == 1)
                                {
                                    bAdd = false;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            if (bAdd)
            {
                return AddRecord(Quantity, StockingQty);
            }
            else
            {
                return UpdateQuantity(Quantity, iTare, iPack, StockingQty);
            }
        }
        public void Remove(decimal Quantity, int Tare, int Pack)
        {
            // By taking the negative quantity, the quantity will negate itself to zero.
            this.UpdateQuantity(-Quantity, Tare, Pack);
        }

        bool UpdateQuantity(decimal Quantity, int Tare, int Pack)
        {
            return UpdateQuantity(Quantity, Tare, Pack, 0);
        }

        bool UpdateQuantity(decimal Quantity, int Tare, int Pack, decimal StockingQty)
        {
            // This is done in little steps to show the operation better
            string cFilter = " WHERE ID = '" + SqlText(sID) + "' AND Item = " + iItem + " AND Tare=" + Tare + " AND Pack=" + Pack +
                " AND Lot='" + SqlText(sLot) + "' AND Bin='" + SqlText(sBin) + "' AND Serial='" + SqlText(sSerial) + "'" +
                " AND TareScan='" + SqlText(sTareScan) + "' AND PackScan='" + SqlText(sPackScan) + "'";
            // Only the first matching record is changed.
            cFilter += " AND Counter=" + db.ExecuteScalerInteger("SELECT MIN(Counter) FROM Details" + cFilter);
            string cSQL = "SELECT Quantity FROM Details" + cFilter;
            decimal dQuantity = db.ExecuteScalerDecimal(cSQL);
            // The delta is added to the stored value. For example, 5 stored plus a delta of -2
            // leaves 3. This is how Remove works with a negative quantity.
            dQuantity += Quantity;
            cSQL = "UPDATE Details SET Quantity=" + dQuantity.ToString(CultureInfo.InvariantCulture) + cFilter;
            if (ExecuteNonQuery(cSQL))
            {
                // A stocking quantity of zero means only Quantity is changed.
                // UpdateQuantity(Quantity, Tare, Pack) and Remove depend on this.
                if (StockingQty == 0)
                {
                    return true;
                }
                cSQL = "SELECT StockingQty FROM Details" + cFilter;
                dQuantity = db.ExecuteScalerDecimal(cSQL);
                dQuantity += StockingQty;
                cSQL = "UPDATE Details SET StockingQty=" + dQuantity.ToString(CultureInfo.InvariantCulture) + cFilter;
                return ExecuteNonQuery(cSQL);
            }
            return false;
        }

        bool AddRecord(decimal Quantity)
        {
            return AddRecord(Quantity, 0);
        }
        
        bool AddRecord(decimal Quantity, decimal StockingQty)
        {
            sID = GlobalInfo.Status.ID;
            iItem = GlobalInfo.Items.Item;
            iTare = GlobalInfo.Options.CurrentTare;
            iPack = GlobalInfo.Options.CurrentPack;
            dQuantity = Quantity;
            dStockingQty = StockingQty;
            Line = GlobalInfo.Items.Line;
            // sLot, sBin, sSerial are all filled in the methods that are calling this routine.
            SetWeight();
            bool bPassed = this.Add();
            // The scans are cleared after each insert so the next record does not pick up the
            // previous record's license plates.
            sTareScan = string.Empty;
            sPackScan = string.Empty;
            sStockScan = string.Empty;
            return bPassed;
        }

        void SetWeight()
        {
            // calls CFF to set weight when calculating it.
            if (!CalcWeight)
            {
                return;
            }
            // Weight is only fetched for serialised lines. Otherwise dWeight keeps its current
            // value.
            if (this.sSerial.Length == 0)
            {
                return;
            }
            gclsXML xml = new gclsXML("CFFQuery");
            xml.AddTag("CFFType", WeightCFFType);
            xml.AddTag("CFFName", WeightCFFName);
            xml.AddTag("StockCode", GlobalInfo.Items.StockCode);
            xml.AddTag("Warehouse", GlobalInfo.Items.Warehouse);
            xml.AddTag("Serial", this.sSerial);
            xml.Close();
            string cResult = GlobalInfo.SYSPRO.Query("EDIQCF", xml.XMLString);
            // An empty reply shows the error and leaves the weight unchanged.
            if (cResult.Length == 0)
            {
                Window.mBoxError(GlobalInfo.SYSPRO.ErrorString, "CFF Query");
            }
            else
            {
                XmlDocument doc = xml.StringToXMLDoc(cResult);
                foreach (XmlNode check in doc)
                {
                    if (check.Name == "CFFQueryResult")
                    {
                        foreach (XmlNode field in check.ChildNodes)
                        {
                            switch (field.Name)
                            {
                                case "Numeric":
                                    // Only a "Numeric" child of "CFFQueryResult" sets the weight.
                                    // When more than one is present, the last one wins.
                                    this.dWeight = Convert.ToDecimal(field.InnerText);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }

        public decimal GetWeight()
        {
            decimal dResult = 0;
            // When weight is not being calculated, 0 is returned without querying.
            if (!CalcWeight)
            {
                return dResult;
            }
            decimal dResult2 = 0;
            try
            {
                dResult2 = db.ExecuteScalerDecimal("SELECT SUM(Weight) FROM Details WHERE ID='" + SqlText(GlobalInfo.Status.Current) + "'");
            }
            catch
            {
                // A failed query returns 0.
                return dResult2;
            }
            return dResult2;
        }
        
        public bool SerialExists()
        {
            return SerialExists(string.Empty);
        }

        public bool SerialExists(string Serial)
        {
            // An empty argument falls back to the stored serial. A null argument throws on Length.
            string cSerial = (Serial.Length > 0 ? Serial : sSerial);
            if (cSerial.Length == 0)
            {
                return false;
            }
            string cSQL = "SELECT COUNT(*) FROM Details WHERE ID='" + SqlText(GlobalInfo.Status.Current) + "'";
            cSQL += " AND Serial='" + SqlText(cSerial) + "'";
            // With SameSerials, a serial only counts as a duplicate within the current item, and
            // only when an item has been chosen (Item > 0). Otherwise any item in the folder
            // matches.
            if (GlobalInfo.Info.SameSerials && (GlobalInfo.Items.Item > 0))
            {
                cSQL += " AND Item=" + GlobalInfo.Items.Item;
            }
            return ExecuteScaler(cSQL);
        }

        public bool LotExists()
        {
            return LotExists(string.Empty);
        }

        public bool LotExists(string Lot)
        {
            string cLot = (Lot.Length > 0 ? Lot : sLot);
            if (cLot.Length == 0)
            {
                return false;
            }
            string cSQL = "SELECT COUNT(*) FROM Details WHERE ID='" + SqlText(GlobalInfo.Status.Current) + "'";
            cSQL += " AND Lot='" + SqlText(cLot) + "'";
            return ExecuteScaler(cSQL);
        }

        public decimal LotQuantity(string Lot, string StockCode)
        {
            string cLot = (Lot.Length > 0 ? Lot : sLot);
            if (string.IsNullOrEmpty(cLot))
            {
                return 0;
            }
            // Details are joined to Items to get the stock code, so that lots can be checked by item.
            string cSQL = "SELECT Sum(Details.Quantity) FROM Details INNER JOIN Items ON (Details.ID = Items.ID) " +
                          "AND (Details.Item=Items.Item) WHERE Details.ID='" + SqlText(GlobalInfo.Status.Current) + "'";
            cSQL += " AND Details.Lot='" + SqlText(cLot) + "'";
            // With no stock code, the lot is summed across all items in the folder.
            if (!string.IsNullOrEmpty(StockCode))
            {
                cSQL += " AND Items.StockCode='" + SqlText(StockCode) + "'";
            }
            return ExecuteSum(cSQL);
        }

        public decimal LotQuantity(string Lot, string Bin, string StockCode)
        {
            string cLot = (Lot.Length > 0 ? Lot : sLot);
            if (string.IsNullOrEmpty(cLot))
            {
                return 0;
            }
            // An empty bin after the fallback drops the bin filter, so the sum then covers every
            // bin for the lot.
            string cBin = (Bin.Length > 0 ? Bin : sBin);
            string cSQL = "SELECT Sum(Details.Quantity) FROM Details INNER JOIN Items ON (Details.ID = Items.ID) " +
                          "AND (Details.Item=Items.Item) WHERE Details.ID='" + SqlText(GlobalInfo.Status.Current) + "'";
            cSQL += " AND Details.Lot='" + SqlText(cLot) + "'";
            if (!string.IsNullOrEmpty(cBin))
            {
                cSQL += " AND Details.Bin='" + SqlText(cBin) + "'";
            }
            if (!string.IsNullOrEmpty(StockCode))
            {
                cSQL += " AND Items.StockCode='" + SqlText(StockCode) + "'";
            }
            return ExecuteSum(cSQL);
        }

        public bool LookUp()
        {
            // By Tare & Pack
            string cSQL = "SELECT * FROM Details WHERE ID = '" + SqlText(GlobalInfo.Status.Current) + "'";
            cSQL += " ORDER BY Tare, Pack, Item, Lot, Bin, Counter";
            bMinLookup = false;
            return StartLookup(cSQL);
        }

        public bool LookUpTare(int Number)
        {
            // By Tare
            string cSQL = "SELECT * FROM Details WHERE ID = '" + SqlText(GlobalInfo.Status.Current) + "'";
            cSQL += " AND Tare = " + Number;
            cSQL += " ORDER BY Item";
            bMinLookup = false;
            return StartLookup(cSQL);
        }

        public bool LookUpPack(int Number)
        {
            // By Pack
            string cSQL = "SELECT * FROM Details WHERE ID = '" + SqlText(GlobalInfo.Status.Current) + "'";
            cSQL += " AND Pack = " + Number;
            cSQL += " ORDER BY Item";
            bMinLookup = false;
            return StartLookup(cSQL);
        }

        public bool LookUpScan(string Scan)
        {
            // By scan
            string cSQL = "SELECT * FROM Details WHERE ID='" + SqlText(GlobalInfo.Status.Current) + "'";
            cSQL += " AND (TareScan='" + SqlText(Scan) + "' OR PackScan='" + SqlText(Scan) + "' OR StockScan='" + SqlText(Scan) + "')";
            bMinLookup = false;
            return StartLookup(cSQL);
        }

        public bool LookUpEnteredBin(int Line, string Bin, string Lot)
        {
            string cSQL = "select ID, Bin, EnteredBin, Lot, Line, sum(Quantity) as Quantity from Details where ID='" + SqlText(GlobalInfo.Status.Current) + "'" +
                            " and Line=" + Line + " and Bin='" + SqlText(Bin) + "' Group by ID, Line, Bin, EnteredBin, Lot ";
            bMinLookup = true;
            return StartLookup(cSQL);
        }

        public bool SumQuantities()
        {
            // Used only to retrieve the minimum detail information still usefull.
            string cSQL = "select ID, Bin, Lot, Line, sum(Quantity) as Quantity from Details where ID='" 
                        + SqlText(GlobalInfo.Status.Current) + "' Group by ID, Line, Bin, Lot ";
            bMinLookup = true;
            return StartLookup(cSQL);
        }

        public bool Read(int Counter)
        {
            // By Counter Number
            string cSQL = "select * from Details where ID='" + SqlText(GlobalInfo.Status.Current) + "' and Counter=" + Counter.ToString();
            // Counter values come from IncrementCounter, so at most one row is expected. The
            // reader is closed straight after it is copied.
            if (this.StartLookup(cSQL))
            {
                this.NextMatch();
                this.CloseLookup();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any reader still open is closed before a new one is made, so only one lookup is active
        /// at a time.
        /// </summary>
        bool StartLookup(string cText)
        {
            // Starts a reader lookup
            if (bActive)
            {
                dr.Close();
            }
            bActive = false;
            dr = db.ExecuteReader(cText);
            if (db.Exception)
            {
                db.DisplayError("Detail");
            }
            // The first row is read here in advance. NextMatch copies the row already loaded and
            // then moves on, so callers must call NextMatch before reading the properties.
            bEOF = !dr.Read();      // Load first record and set eof if needed
            // When no rows come back, the reader is closed at once and bActive stays false, so
            // CloseLookup does nothing.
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

        public bool NextMatch()
        {
            // Reads the next record and sets the EOF correctly.
            if (bEOF)
            {
                return false;
            }
            SetFields();
            bEOF = !dr.Read();          // Load next record and set bEOF if needed
            // This returns true when the row just copied was the last one, not when a row was
            // read.
            return bEOF;
        }

        public bool EOF()
        {
            // End of records was reached.
            return bEOF;
        }

        public bool Active()
        {
            // In case someone needs to know.
            return bActive;
        }

        public void CloseLookup()
        {
            // Closes the datareader connection
            if (bActive)
            {
                dr.Close();
            }
            bActive = false;
        }

        void SetFields()
        {
            // Sets the fields. Assumes that the correct record has been selected.
            sID = dr["ID"].ToString();
            dQuantity = Convert.ToDecimal(dr["Quantity"]);
            sBin = dr["Bin"].ToString();
            sLot = dr["Lot"].ToString();
            Line = Convert.ToInt32(dr["Line"]);
            // Grouped lookups select only ID, Bin or EnteredBin, Lot, Line and summed Quantity.
            // Reading any other column here would throw, so the method stops early.
            if (bMinLookup)
            {
                for (int i = 0; i < dr.FieldCount; i++)
                {
                    if (dr.GetName(i) == "EnteredBin")
                    {
                        EnteredBin = dr["EnteredBin"].ToString();
                    }
                }
                return;
            }
            EnteredBin = dr["EnteredBin"].ToString();
            iItem = Convert.ToInt32(dr["Item"]);
            iCounter = Convert.ToInt32(dr["Counter"]);
            iTare = Convert.ToInt32(dr["Tare"]);
            iPack = Convert.ToInt32(dr["Pack"]);
            sTareScan = dr["TareScan"].ToString();
            sPackScan = dr["PackScan"].ToString();
            sStockScan = dr["StockScan"].ToString();
            sSerial = dr["Serial"].ToString();
            dWeight = Convert.ToDecimal(dr["Weight"]);
            dStockingQty = Convert.ToDecimal(dr["StockingQty"]);
            Employee = dr["Employee"].ToString();
        }

        public bool Add()
        {
            return Add(true);
        }

        public bool Add(bool UpdateCounter)
        {
            // This function is used to add a new detail.
            // Assumes that the global variables contain the correct values. Except for the counter.
            // Assumes correct folder in the database.
            if (UpdateCounter)
            {
                // Counters come from the folder status so each record gets a new one. FromXML
                // passes false to keep the counter it imported.
                iCounter = GlobalInfo.Status.IncrementCounter();
            }
            string cSQL = "INSERT INTO Details (ID, Item, Counter, Quantity, Tare, Pack, TareScan, PackScan, Lot, Bin, " +
                "Serial, Weight, StockingQty, StockScan, EnteredBin, Line, Employee ) ";
            // Numeric values are concatenated through ToString, and decimals use the invariant
            // number format.
            cSQL += "values ('" + SqlText(sID) + "', ";             // Folder part
            cSQL += iItem + ", ";
            cSQL += iCounter + ", ";
            cSQL += dQuantity.ToString(CultureInfo.InvariantCulture) + ", ";
            cSQL += iTare + ", ";
            cSQL += iPack + ", '";
            cSQL += SqlText(sTareScan) + "', '";
            cSQL += SqlText(sPackScan) + "', '";
            cSQL += SqlText(sLot) + "', '";
            cSQL += SqlText(sBin) + "', '";
            cSQL += SqlText(sSerial) + "',";
            cSQL += dWeight.ToString(CultureInfo.InvariantCulture) + ",";
            cSQL += dStockingQty.ToString(CultureInfo.InvariantCulture) + ",'";
            cSQL += SqlText(sStockScan) + "','";
            cSQL += SqlText(EnteredBin) + "',";
            cSQL += Line + ",'";
            // Employee is written from GlobalInfo.Info, not from this object's Employee field, so
            // a record loaded by FromXML is stored under the current employee.
            cSQL += SqlText(GlobalInfo.Info.Employee) + "')";
            return ExecuteNonQuery(cSQL);
        }

        public bool CreateTable()
        {
            // This also uses db which is the folder in the correct database table dependant on the splitting.
            string cSQL = "CREATE TABLE Details (ID nvarchar(20), Item int, Counter int, Quantity numeric(18,6), " +
                "Tare int, Pack int, TareScan nvarchar(20), PackScan nvarchar(20), Lot nvarchar(50), Bin nvarchar(20), " +
                "Serial nvarchar(50), Weight numeric(8,3), StockingQty numeric(18,6), " +
                "StockScan nvarchar(50), EnteredBin nvarchar(20), Line numeric(4,0), Employee nvarchar(20))";
            return ExecuteNonQuery(cSQL);

        }

        public bool ClearTable()
        {
            string cSQL = "DELETE FROM Details";
            return ExecuteNonQuery(cSQL);
        }

        public bool ClearItem(int iItem)
        {
            // Clears ALL the details of the item, whatever their counter.
            string cSQL = "DELETE FROM Details WHERE ID='" + SqlText(GlobalInfo.Status.Current) + "' AND Item=" + iItem.ToString();
            return ExecuteNonQuery(cSQL);
        }

        public bool ClearItem(int iItem, int iCounter)
        {
            // clears the detail of this item with this counter.
            string cSQL = "DELETE FROM Details WHERE ID='" + SqlText(GlobalInfo.Status.Current) + "' AND Item=" + iItem.ToString() + " AND Counter=" + iCounter.ToString();
            return ExecuteNonQuery(cSQL);
        }

        public bool ClearScan(string sScan)
        {
            // clears all details for this scan.
            string cSQL = "DELETE FROM Details WHERE ID='" + SqlText(GlobalInfo.Status.Current) + "'";
            cSQL += " AND (TareScan='" + SqlText(sScan) + "' OR PackScan='" + SqlText(sScan) + "' OR StockScan='" + SqlText(sScan) + "')";
            return ExecuteNonQuery(cSQL);
        }

        public int ExtraInView = -1;
        public int StockInView = -1;
        public int LineInView = -1;
        public int CounterInView = -1;
        public int TareInView = -1;
        public int PackInView = -1;
        public int LotInView = -1;
        public int BinInView = -1;
        public int SerialInView = -1;
        public int WeightInView = -1;
        public int ItemInView = -1;
        public int ScanInView = -1;
        public int QuantityInView = -1;
        public string ViewName
        {
            get { return sView; }
        }


        public DataTable View()
        {
            // Creates a datatable which matches the dataview used by the dataset.
            sView = "Details";                      // Same as ViewName
            SqlCeDataAdapter da = null;
            // i holds the zero-based index of the last column selected. Each *InView is that
            // column's position in the result, or -1 when it is left out.
            int i = -1;
            string cSQL = "SELECT ";
            ExtraInView = -1;
            StockInView = -1;
            LineInView = -1;
            QuantityInView = -1;
            TareInView = -1;
            PackInView = -1;
            LotInView = -1;
            BinInView = -1;
            SerialInView = -1;
            ScanInView = -1;
            WeightInView = -1;
            ItemInView = -1;
            CounterInView = -1;
            // VMI, stock take and cycle counting have no Extra, Line or Weight columns.
            if ((GlobalInfo.gblProgram != gclsInfo.eProgram.eVMI) && (GlobalInfo.gblProgram != gclsInfo.eProgram.eStockTake) && (GlobalInfo.gblProgram != gclsInfo.eProgram.eCycleCounting))
            {
                cSQL += "Items.Extra, ";
                i++;
                ExtraInView = i;
            }
            cSQL += "Items.StockCode";
            i++;
            StockInView = i;
            if ((GlobalInfo.gblProgram != gclsInfo.eProgram.eVMI) && (GlobalInfo.gblProgram != gclsInfo.eProgram.eStockTake) && (GlobalInfo.gblProgram != gclsInfo.eProgram.eCycleCounting))
            {
                cSQL += ", Details.Line";
                i++;
                LineInView = i + 2;          // Because quantity is added after line.
            }
            cSQL += ", Details.Quantity";
            i++;
            QuantityInView = i;
            switch (GlobalInfo.Info.Detail)
            {
                case gclsInfo.eDetail.eDetailBoth:
                    cSQL += ", Details.Tare, Details.Pack";
                    i += 2; TareInView = i - 1; PackInView = i;
                    break;
                case gclsInfo.eDetail.eDetailTare:
                    cSQL += ", Details.Tare";
                    i++; TareInView = i;
                    break;
                case gclsInfo.eDetail.eDetailPack:
                    cSQL += ", Details.Pack";
                    i++; PackInView = i;
                    break;
                default:
                    break;
            }
            if ((GlobalInfo.Options.LotCapture == clsOptions.eLots.Yes) || (GlobalInfo.Options.LotCapture == clsOptions.eLots.Validate))
            {
                cSQL += ", Details.Lot";
                i++;
                LotInView = i;
            }
            // Bin is not shown when BinCapture is any option other than No, AskOnce or Track.
            if ((GlobalInfo.Options.BinCapture == clsOptions.eCapture.DoNotAsk) || (GlobalInfo.Options.BinCapture == clsOptions.eCapture.AskOnce) || (GlobalInfo.Options.BinCapture == clsOptions.eCapture.Track))
            {
                cSQL += ", Details.Bin";
                i++;
                BinInView = i;
            }
            if (GlobalInfo.Options.SerialCapture != clsOptions.eSerials.No)
            {
                cSQL += ", Details.Serial";
                i++;
                SerialInView = i;
            }
            if ((GlobalInfo.Info.ScanInterface != gclsInfo.eScanInterface.ScanInterfaceNone) && (GlobalInfo.Options.ScanInterface != clsOptions.eScanInterface.eScanInterfaceNo))
            {
                cSQL += ", Details.TareScan, Details.PackScan, Details.StockScan";
                // ScanInView is the first of three adjacent scan columns, and i moves past all
                // three. For example, with every option on: Extra 0, StockCode 1, Line 2, Quantity
                // 3, Tare 4, Pack 5, Lot 6, Bin 7, Serial 8, scans 9 to 11, Weight 12, Item 13,
                // Counter 14.
                ScanInView = i + 1;         // Group Scans together & combine them.
                i += 3;
            }
            if ((GlobalInfo.gblProgram != gclsInfo.eProgram.eVMI) && (GlobalInfo.gblProgram != gclsInfo.eProgram.eStockTake) && (GlobalInfo.gblProgram != gclsInfo.eProgram.eCycleCounting))
            {
                cSQL += ", Details.Weight";
                i++;
                WeightInView = i;
            }
            cSQL +=", Details.Item, Details.Counter " +
                            "FROM Details INNER JOIN Items ON (Details.ID = Items.ID) AND (Details.Item=Items.Item) WHERE ((Details.ID)='" + SqlText(GlobalInfo.Status.Current) + "')";	
            // Item and Counter are always selected last, so they follow whatever column came
            // before them.
            ItemInView = i + 1;            // Item always has to be the column after scans if they exist at all.
            CounterInView = i + 2;         // Counter is always last.
            da = new SqlCeDataAdapter(cSQL, db.Connection);
            DataSet ds = new DataSet();
            da.Fill(ds, sView);
            string cScanOne;
            string cScanTwo;
            string cScanThree;
            foreach (DataRow dr in ds.Tables[sView].Rows)
            {
                if (ExtraInView != -1)
                {
                    dr[ExtraInView] = gmdlChecks.ReformBasedOnProgram(dr[ExtraInView].ToString());
                }
                if (ScanInView != -1)
                {
                    cScanOne = gmdlChecks.DisplayLP(dr[ScanInView].ToString());
                    cScanTwo = gmdlChecks.DisplayLP(dr[ScanInView + 1].ToString());
                    cScanThree = gmdlChecks.DisplayLP(dr[ScanInView + 2].ToString());
                    // Tare and pack scans are joined as "tare/pack". Only the pack scan is shown
                    // when the tare scan is empty. The stock scan is shown only when both are
                    // empty. When the tare scan is set and the pack scan is empty, the tare scan
                    // is kept.
                    if (!string.IsNullOrEmpty(cScanOne))
                    {
                        if (!string.IsNullOrEmpty(cScanTwo))
                        {
                            cScanOne = cScanOne + "/" + cScanTwo;
                        }
                    }
                    else if (!string.IsNullOrEmpty(cScanTwo))
                    {
                        cScanOne = cScanTwo;
                    }
                    else
                    {
                        cScanOne = cScanThree;
                    }
                    // The combined text goes back into the TareScan column. The PackScan and
                    // StockScan columns are hidden in Style.
                    dr[ScanInView] = cScanOne;
                }
            }
            return ds.Tables[sView];
        }
        

        void AddColumn(ref DataGridTableStyle ts, int ViewTest, string Name, string Text, int Width)
        {
            // Used while adding the columns to the view above. If the column is not used it is ignored.
            if (ViewTest == -1)
            {
                return;
            }
            DataGridTextBoxColumn style = new DataGridTextBoxColumn();
            style.MappingName = Name;
            // Widths are scaled by the display factor. For example, 80 at a factor of 1.5 gives
            // 120. A width of 0 keeps the column mapped but hidden.
            style.Width = (int)(Width * GlobalInfo.gblDisplayFactor.Width);
            style.HeaderText = Text;
            ts.GridColumnStyles.Add(style);
        }

        public DataGridTableStyle Style(Font f, DataGrid c)
        {
            // Needed to view details
            DataGridTableStyle tsTableStyle = new DataGridTableStyle();
            // View must run first so that sView and the *InView indexes are set. Otherwise every
            // column is skipped and the mapping name is null.
            tsTableStyle.MappingName = sView;
            // First column is either extra or the stock code
            AddColumn(ref tsTableStyle, ExtraInView, "Extra", " Order ", 50);
            AddColumn(ref tsTableStyle, StockInView, "StockCode", " Stock Code ", 80);
            AddColumn(ref tsTableStyle, LineInView, "Line", "Line", 30);
            AddColumn(ref tsTableStyle, QuantityInView, "Quantity", "  Qty", 40);
            AddColumn(ref tsTableStyle, TareInView, "Tare", " Tare", 40);
            AddColumn(ref tsTableStyle, PackInView, "Pack", " Pack", 40);
            AddColumn(ref tsTableStyle, BinInView, "Bin", " Bin", 40);
            AddColumn(ref tsTableStyle, LotInView, "Lot", " Lot", 60);
            AddColumn(ref tsTableStyle, SerialInView, "Serial", " Serial", 80);
            AddColumn(ref tsTableStyle, ScanInView, "TareScan", " License Plate", 80);
            AddColumn(ref tsTableStyle, ScanInView, "PackScan", " ", 0);
            AddColumn(ref tsTableStyle, ScanInView, "StockScan", " ", 0);
            AddColumn(ref tsTableStyle, WeightInView, "Weight", " Weight", 60);
            AddColumn(ref tsTableStyle, ItemInView, "Item", " ", 0);
            AddColumn(ref tsTableStyle, CounterInView, "Counter", " ", 0);
            return tsTableStyle;

        }

        public void ToXML(gclsXML XML)
        {
            // Stores lookup info in XML file.
            // End result is a record set with one record per detail.
            db.ToXML(XML, "Details", "SELECT * FROM Details WHERE ID='" + SqlText(GlobalInfo.Status.Current) + "' ORDER BY Counter");
        }

        public void FromXML(XmlNode Node)
        {
            // Loads Lookup data from XML file.
            this.Clear();
            // Only known attributes are copied. Missing ones keep the defaults set by Clear, and
            // unknown ones are ignored.
            foreach (XmlAttribute Data in Node.Attributes)
            {
                switch (Data.Name)
                {
                    case "ID":
                        sID = Data.InnerText;
                        break;
                    case "Item":
                        iItem = Convert.ToInt32(Data.InnerText);
                        break;
                    case "Counter":
                        iCounter = Convert.ToInt32(Data.InnerText);
                        break;
                    case "Quantity":
                        dQuantity = Convert.ToDecimal(Data.InnerText);
                        break;
                    case "Tare":
                        iTare = Convert.ToInt32(Data.InnerText);
                        break;
                    case "Pack":
                        iPack = Convert.ToInt32(Data.InnerText);
                        break;
                    case "TareScan":
                        sTareScan = Data.InnerText;
                        break;
                    case "PackScan":
                        sPackScan = Data.InnerText;
                        break;
                    case "StockScan":
                        sStockScan = Data.InnerText;
                        break;
                    case "Lot":
                        sLot = Data.InnerText;
                        break;
                    case "Bin":
                        sBin = Data.InnerText;
                        break;
                    case "Serial":
                        sSerial = Data.InnerText;
                        break;
                    case "Weight":
                        dWeight = Convert.ToDecimal(Data.InnerText);
                        break;
                    case "StockingQty":
                        dStockingQty = Convert.ToDecimal(Data.InnerText);
                        break;
                    case "EnteredBin":
                        EnteredBin = Data.InnerText;
                        break;
                    case "Line":
                        this.Line = Convert.ToInt32(Data.InnerText);
                        break;
                    case "Employee":
                        Employee = Data.InnerText;
                        break;
                    default:
                        break;
                }
            }
            // Each node is inserted at once with its original counter.
            this.Add(false);
        }

        // All this does is just to save the extensive error handling needed in this class. It would have been exactly the same code.
        int CmdResponse;
        // First two exposed for error handling
        bool ExecuteNonQuery(string cText)
        {
            CmdResponse = 0;
            CmdResponse = db.ExecuteNonQuery(cText);
            if (db.Exception)
            {
                CmdResponse = 0;
                db.DisplayError("Detail");
            }
            // This is true only when exactly one row is affected. A delete or update that touches
            // several rows, or none, returns false.
            return CmdResponse == 1;

        }
        public bool ExecuteScaler(string cText)
        {
            CmdResponse = 0;
            CmdResponse = db.ExecuteScalerInteger(cText);
            if (db.Exception)
            {
                CmdResponse = 0;
                db.DisplayError("Detail");
            }
            // This is true when the scalar returned is above zero, so it serves as an "exists"
            // test on COUNT queries.
            return CmdResponse > 0;
        }
        public decimal ExecuteSum(string cText)
        {
            CmdResponse = 0;
            decimal dSum = db.ExecuteScalerDecimal(cText);
            if (db.Exception)
            {
                dSum = 0;
                db.DisplayError("Detail");
            }
            // The scalar is returned as a decimal value, and 0 is returned after an error.
            return dSum;
        }
        
        public SqlCeCommand Command
        {
            get { return db.Command; }
        }
        
        public bool SpecialCheck()
        {
            // Used to check on any special criteria related to Screens (GoodsInDetails). for example all details must have a specific lot number.
            bool ExtraCheck = true;
            // For this special setting, any detail with lot '1' on a stock code other than 'AAA'
            // fails the check. The query covers every folder, not just the current one.
            if (GlobalInfo.Info.Special == "KBL")
            {
                string cSQL = "Select count(*) from Details d join Items i on d.ID=i.ID and d.Item=i.Item Where i.StockCode<>'AAA' and d.Lot='1'";
                ExtraCheck = (this.ExecuteSum(cSQL) == 0);
            }
            return ExtraCheck;
        }
    }
}
