/*
 * Keeps the handheld's local Warehouses table, turns raw barcode input into tagged queue entries,
 * and carries the values for one posting. gclsWarehouses creates and upgrades the table in its
 * constructor, caches one looked-up row in its fields, and supplies DataTables and a matching
 * DataGrid style to the UI. Scanning picks a scanner implementation from settings or from the
 * device OEM string, and sends typed-in scans to GlobalInfo.gblScans. ScanQueue splits GS1 and
 * prefixed scans into pieces tagged <S>, <Q>, <P> and so on before enqueuing them. ScanInfoA is a
 * simple first-in first-out list of scans, and PostDetails resets, defaults and copies its many
 * properties by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SelbeNo
{
    /// <summary>
    /// Wraps the Warehouses table. The private fields from sWarehouse to bFIFO hold the one row
    /// last looked up or about to be added, and iCount holds a cached row count that Loaded and
    /// Lookup rely on.
    /// </summary>
    public class gclsWarehouses
    {
        private string sWarehouse;
        private string sDescription;
        private bool bBins;
        private string sCompWhse;
        private string sRoute;
        private bool bFIFO;

        /// <summary>
        /// Reader shared between Lookup and ReadValues; ReadValues only works while Lookup has it
        /// positioned on a row.
        /// </summary>
        private System.Data.SqlServerCe.SqlCeDataReader dr;
        /// <summary>
        /// Cached row count, set by Count, NonBinned and ClearTable and raised by Add. NonBinned
        /// overwrites it with the unbinned count, so Loaded and Lookup then follow that figure.
        /// </summary>
        private int iCount;
        /// <summary>
        /// Table name set by View and reused by Style as the grid's MappingName, so View has to run
        /// before Style for the style to bind.
        /// </summary>
        private string sView;
        private gclsDatabase db;
        /// <summary>
        /// Command taken from the database object and reused for every statement; Add and
        /// CreateTable also set its CommandText.
        /// </summary>
        private System.Data.SqlServerCe.SqlCeCommand cmd;
        private bool CmdResponse;

        public string Warehouse
        {
            get
            {
                return sWarehouse;
            }

            set
            {
                sWarehouse = value;
            }
        }

        public string Description
        {
            get
            {
                return sDescription;
            }

            set
            {
                sDescription = value;
            }
        }

        /// <summary>
        /// Reports false whenever bins are switched off globally, whatever the stored row says. The
        /// stored value is kept and shows again once the global flag is on.
        /// </summary>
        public bool Bins
        {
            get
            {
                if (GlobalInfo.Info.Bins == false)
                {
                    return false;
                }
                return bBins;
            }

            set
            {
                bBins = value;
            }
        }

        public string CompWhse
        {
            get
            {
                return sCompWhse;
            }

            set
            {
                sCompWhse = value;
            }
        }

        public string Route
        {
            get
            {
                return sRoute;
            }

            set
            {
                sRoute = value;
            }
        }

        /// <summary>
        /// Same gating as Bins, using the global FIFO flag.
        /// </summary>
        public bool FIFO
        {
            get
            {
                if (GlobalInfo.Info.FIFO == false)
                {
                    return false;
                }
                return bFIFO;
            }

            set
            {
                bFIFO = value;
            }
        }

        /// <summary>
        /// Resets the cached row. Bins defaults to true while FIFO defaults to false, so a fresh
        /// record counts as binned.
        /// </summary>
        public void Clear()
        {
            sWarehouse = string.Empty;
            sDescription = string.Empty;
            bBins = true;
            sCompWhse = string.Empty;
            sRoute = string.Empty;
            bFIFO = false;
        }

        /// <summary>
        /// True only while the cached count is positive. It is not requeried, so it reflects the
        /// last Count, NonBinned, Add or ClearTable.
        /// </summary>
        public bool Loaded
        {
            get
            {
                return iCount > 0;
            }
        }

        /// <summary>
        /// Requeries the row count and caches it for Loaded and Lookup.
        /// </summary>
        public int Count()
        {
            iCount = System.Convert.ToInt32(gmdlUtility.ExecuteScalerLocked(cmd, "SELECT COUNT(*) FROM Warehouses"));
            return iCount;
        }

        /// <summary>
        /// Counts rows whose Bins column is 0 and, as a side effect, replaces iCount with that
        /// number.
        /// </summary>
        public bool NonBinned()
        {
            iCount = System.Convert.ToInt32(gmdlUtility.ExecuteScalerLocked(cmd, "SELECT COUNT(*) FROM Warehouses where Bins = 0"));
            return iCount > 0;
        }

        /// <summary>
        /// Builds the INSERT from the current fields and writes the two flags as literal 0 or 1. On
        /// success the cached count goes up by one, so Loaded and Lookup see the new row without a
        /// recount.
        /// </summary>
        public bool Add()
        {
            var com = "INSERT INTO Warehouses (Warehouse, Description, Bins, CompWhse, Route, FIFO) ";
            com = com + "values (" + db.Quote(sWarehouse, true) + db.Quote(Description, true) + (bBins == false ? "0" : "1") + ",";
            com = com + db.Quote(sCompWhse, true) + db.Quote(sRoute, true) + (bFIFO == false ? "0" : "1") + ")";
            cmd.CommandText = com;
            CmdResponse = System.Convert.ToBoolean(gmdlUtility.ExecuteNonQueryLocked(cmd, com));
            if (CmdResponse)
            {
                iCount += 1;
            }
            return CmdResponse;
        }

        /// <summary>
        /// Returns false straight away when the cached count is zero, without touching the
        /// database. A code equal to the cached warehouse returns true with no query. "**" yields a
        /// cleared record holding that code with Bins false. Any other code is read from the table;
        /// a miss clears the fields, so after a failed lookup Warehouse is empty.
        /// </summary>
        public bool Lookup(string Code)
        {
            if (iCount == 0)
            {
                return false;
            }
            if (Code == sWarehouse)
            {
                return true;
            }
            else if (Code == "**")
            {
                Clear();
                sWarehouse = Code;
                bBins = false;
                return true;
            }

            // The reader is closed below after ReadValues, since it is held in a field and later
            // statements reuse the same command object.
            dr = gmdlUtility.ExecuteReaderLocked(cmd, "SELECT * FROM Warehouses WHERE Warehouse=" + db.Quote(Code));
            var ret = dr.Read();

            if (ret)
            {
                ReadValues();
            }
            else
            {
                Clear();
            }
            dr.Close();
            return ret;
        }

        /// <summary>
        /// Copies the current reader row into the fields; the bit columns go through
        /// Convert.ToBoolean.
        /// </summary>
        private void ReadValues()
        {
            sWarehouse = dr["Warehouse"].ToString();
            sDescription = dr["Description"].ToString();
            bBins = System.Convert.ToBoolean(dr["Bins"]);
            sCompWhse = dr["CompWhse"].ToString();
            sRoute = dr["Route"].ToString();
            bFIFO = System.Convert.ToBoolean(dr["FIFO"]);
        }

        public string ViewName
        {
            get
            {
                return sView;
            }
        }

        /// <summary>
        /// Grid query: Warehouse and Description first, then Yes/No text columns DBins and DFIFO
        /// only when those features are on globally, then CompWhse and Route. SortCol 0 sorts by
        /// Warehouse and 1 by Description, and SortAsc false appends DESC.
        /// </summary>
        public System.Data.DataTable View(int SortCol, bool SortAsc)
        {
            sView = "Warehouses";

            var sQry = "SELECT Warehouse, Description, ";
            if (GlobalInfo.Info.Bins)
            {
                sQry += "CASE Bins WHEN 1 THEN 'Yes' ELSE 'No' END AS DBins, ";
            }
            if (GlobalInfo.Info.FIFO)
            {
                sQry += "CASE FIFO WHEN 1 THEN 'Yes' ELSE 'No' END AS DFIFO, ";
            }
            sQry += "CompWhse, Route FROM Warehouses ORDER BY ";
            switch (SortCol)
            {
                case 0:
                    sQry += "Warehouse";
                    break;

                case 1:
                    sQry += "Description";
                    break;
            }
            if (SortAsc == false)
            {
                sQry += " DESC";
            }

            System.Data.SqlServerCe.SqlCeDataAdapter dataAdapter = null;
            dataAdapter = new System.Data.SqlServerCe.SqlCeDataAdapter(sQry, GlobalInfo.InfoDB.Connection);
            var ds = new System.Data.DataSet();

            dataAdapter.Fill(ds, sView);
            // Disable Adding
            ds.Tables[0].DefaultView.AllowNew = false;
            // The table is fetched by the name passed to Fill, so it matches sView and therefore
            // Style's MappingName.
            return ds.Tables[sView];
        }

        /// <summary>
        /// Two-column list of codes and descriptions with no sorting or optional columns. It sets
        /// sView the same way, so Style can follow.
        /// </summary>
        public System.Data.DataTable View()
        {
            sView = "Warehouses";

            System.Data.SqlServerCe.SqlCeDataAdapter dataAdapter = null;
            dataAdapter = new System.Data.SqlServerCe.SqlCeDataAdapter("SELECT Warehouse, Description FROM Warehouses", GlobalInfo.InfoDB.Connection);
            var ds = new System.Data.DataSet();

            dataAdapter.Fill(ds, sView);
            // Disable Adding
            ds.Tables[0].DefaultView.AllowNew = false;
            return ds.Tables[sView];
        }

        /// <summary>
        /// Builds column styles for the table named by sView. The Bins and FIFO columns get a fixed
        /// width of 27; the four text columns start at zero width and are sized at the end.
        /// </summary>
        public System.Windows.Forms.DataGridTableStyle Style(System.Drawing.Font f, System.Windows.Forms.DataGrid c)
        {
            System.Windows.Forms.DataGridTableStyle ts = new System.Windows.Forms.DataGridTableStyle();
            ts.MappingName = sView;

            var colWidth = 27;
            // Five width units: Warehouse, Route and CompWhse take one each and Description takes
            // two. Each optional column adds one more unit.
            var numCols = 5;
            System.Windows.Forms.DataGridColumnStyle col;

            col = new System.Windows.Forms.DataGridTextBoxColumn();
            col.MappingName = "Warehouse";
            col.Width = 0;
            col.HeaderText = " Code ";
            ts.GridColumnStyles.Add(col);

            col = new System.Windows.Forms.DataGridTextBoxColumn();
            col.MappingName = "Description";
            col.Width = 0;
            col.HeaderText = "  Description";
            ts.GridColumnStyles.Add(col);

            if (GlobalInfo.Info.Bins)
            {
                numCols += 1;
                col = new System.Windows.Forms.DataGridTextBoxColumn();
                col.MappingName = "DBins";
                col.Width = colWidth;
                col.HeaderText = "  Bins";
                ts.GridColumnStyles.Add(col);
            }

            if (GlobalInfo.Info.FIFO)
            {
                numCols += 1;
                col = new System.Windows.Forms.DataGridTextBoxColumn();
                col.MappingName = "DFIFO";
                col.Width = colWidth;
                col.HeaderText = "  FIFO";
                ts.GridColumnStyles.Add(col);
            }

            col = new System.Windows.Forms.DataGridTextBoxColumn();
            col.MappingName = "Route";
            col.Width = 0;
            col.HeaderText = "  Route";
            ts.GridColumnStyles.Add(col);

            col = new System.Windows.Forms.DataGridTextBoxColumn();
            col.MappingName = "CompWhse";
            col.Width = 0;
            col.HeaderText = "  Comp Whse";
            ts.GridColumnStyles.Add(col);

            // Splits the grid width minus 27 into equal units using integer division. For a
            // 240-wide grid with neither optional column, (240-27)/5 = 42, so Code, Route and Comp
            // Whse get 42 and Description gets 84. With both optional columns the unit is 213/7 =
            // 30.
            colWidth = (c.Width - colWidth) / numCols;
            ts.GridColumnStyles["Warehouse"].Width = colWidth;
            ts.GridColumnStyles["Description"].Width = colWidth * 2;
            ts.GridColumnStyles["Route"].Width = colWidth;
            ts.GridColumnStyles["CompWhse"].Width = colWidth;

            return ts;
        }

        /// <summary>
        /// Column sizes: Warehouse and CompWhse are 10 characters, Description 50 and Route 2, with
        /// Bins and FIFO as bit columns.
        /// </summary>
        public void CreateTable()
        {
            var c = "CREATE TABLE Warehouses (Warehouse nvarchar (10), Description nvarchar (50), Bins bit, CompWhse nvarchar(10), Route nvarchar(2), FIFO bit)";
            cmd.CommandText = c;
            gmdlUtility.ExecuteNonQueryLocked(cmd, c);
        }

        /// <summary>
        /// Empties the table through the database helper and zeroes the cached count, so Lookup
        /// returns false until rows are added.
        /// </summary>
        public void ClearTable()
        {
            db.ClearTable("Warehouses");
            iCount = 0;
        }

        /// <summary>
        /// Needs a database object that supplies Command. Creates the table when it is missing or
        /// else caches its row count, then upgrades older layouts in place.
        /// </summary>
        public gclsWarehouses(gclsDatabase dbClass)
        {
            db = dbClass;
            cmd = db.Command;

            if (db.TableExists("Warehouses") == false)
            {
                CreateTable();
            }
            else
            {
                Count();
            }

            if (!db.ColumnExists("Warehouses", "CompWhse"))
            {
                // Adds CompWhse and Route together when CompWhse is absent. Route is created one
                // character wide here and is widened to two by the check below.
                gmdlUtility.ExecuteNonQueryLocked(cmd, "ALTER TABLE Warehouses ADD CompWhse nvarchar (10), Route nvarchar(1)");
            }
            else if (db.ColumnExists("Warehouses", "CompWhse", 2))
            {
                // Where ColumnExists reports CompWhse with the width argument 2, the column is
                // altered to 10, matching CreateTable.
                db.Alter("Warehouses", "CompWhse", 10);
            }
            // Likewise, a Route found with width 1 is altered to 2.
            if (db.ColumnExists("Warehouses", "Route", 1))
            {
                db.Alter("Warehouses", "Route", 2);
            }
            if (!db.ColumnExists("Warehouses", "FIFO"))
            {
                gmdlUtility.ExecuteNonQueryLocked(cmd, "ALTER TABLE Warehouses ADD FIFO bit");
                // Rows that predate the FIFO column are given 0, so ReadValues finds a bit value
                // rather than null.
                gmdlUtility.ExecuteNonQueryLocked(cmd, "Update Warehouses Set FIFO=0");
            }

        }
    }

    /// <summary>
    /// First-in first-out list of scan strings, created on the first Add.
    /// </summary>
    public class ScanInfoA
    {
        private System.Collections.Generic.List<string> gblScans;

        /// <summary>
        /// Reading this property consumes the oldest scan: it is removed before being returned, so
        /// two reads yield two different scans. The scan is uppercased when the global case flag is
        /// set, and the result is an empty string when nothing is waiting.
        /// </summary>
        public string Scan
        {
            get
            {
                if (gblScans != null && gblScans.Count > 0)
                {
                    var Item = gblScans[0];
                    gblScans.RemoveAt(0);
                    string Scan = Item.ToString();
                    if (GlobalInfo.Info.GetCaseFlag)
                    {
                        Scan = Scan.ToUpper();
                    }
                    return Scan;
                }
                return string.Empty;
            }
        }

        public int Count
        {
            get
            {
                if (gblScans == null)
                {
                    return 0;
                }
                return gblScans.Count;
            }
        }

        /// <summary>
        /// Same test as Count &gt; 0, and also false before the first Add.
        /// </summary>
        public bool Available
        {
            get
            {
                if (gblScans != null && gblScans.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        public void Add(string Scan)
        {
            if (gblScans == null)
            {
                gblScans = new System.Collections.Generic.List<string>();
            }

            gblScans.Add(Scan);
        }

        /// <summary>
        /// Finalizer that empties the list when the object is collected.
        /// </summary>
        ~ScanInfoA()
        {
            if (gblScans != null)
            {
                gblScans.Clear();
            }
        }
    }

    /// <summary>
    /// Static front end for the single active scanner. InitReader must run before Status, the event
    /// handler or reads are used.
    /// </summary>
    public class Scanning
    {
        /// <summary>
        /// What a scan turned out to be; SSCC is a GS1 serial shipping container code.
        /// </summary>
        public enum ScanType { Unknown, SSCC }

        /// <summary>
        /// Type actually in use; InitReader replaces a configured None with whatever it detects.
        /// </summary>
        private static gclsInfo.eScanner ScannerType = gclsInfo.eScanner.None;
        private static IScanner Scanner;

        /// <summary>
        /// Readable name of ScannerType. Honeywell and Windows still report their own names,
        /// although InitReader gives them the no-scanner implementation.
        /// </summary>
        public static string ScannerDesc
        {
            get
            {
                var cmp = ScannerType;
                switch (cmp)
                {
                    case gclsInfo.eScanner.Symbol:
                        return "Motorola/Zebra";
                    case gclsInfo.eScanner.Intermec:
                        return "Intermec";
                    case gclsInfo.eScanner.Honeywell:
                        return "Honeywell";
                    case gclsInfo.eScanner.Windows:
                        return "Windows";
                    default:
                        return "Unknown";
                }
            }
        }

        /// <summary>
        /// Passes straight through to the scanner, so InitReader must have run.
        /// </summary>
        public static bool Status
        {
            get
            {
                return Scanner.Status();
            }
        }

        /// <summary>
        /// Handler the scanner raises for each scan. Reading it before initialisation gives null;
        /// setting it before then shows an error and keeps nothing.
        /// </summary>
        public static EventHandler MyEventHandler
        {
            get
            {
                if (Scanner == null)
                {
                    return null;
                }
                return Scanner.EventHandler;
            }
            set
            {
                if (Scanner == null)
                {
                    Window.mBoxError("Cannot use scanner before it is initialized.");
                    return;
                }
                Scanner.EventHandler = value;
            }
        }

        /// <summary>
        /// Creates the implementation for the configured type and returns that implementation's own
        /// InitReader result. With None it searches the lower-cased OEM string. The checks run in
        /// order and later matches win, so a string holding both "intermec" and "symbol" ends up
        /// with the Symbol reader. With no match, or with any other type, the no-scanner
        /// implementation is used.
        /// </summary>
        public static bool InitReader()
        {
            ScannerType = GlobalInfo.Info.ScannerType;
            switch (GlobalInfo.Info.ScannerType)
            {
                case gclsInfo.eScanner.Symbol:
                    Scanner = new gclsSymbol();
                    break;
                case gclsInfo.eScanner.Intermec:
                    Scanner = new gclsIntermec();
                    break;
                case gclsInfo.eScanner.Honeywell:
                    Scanner = new gclsNoScanner();
                    break;
                case gclsInfo.eScanner.Windows:
                    Scanner = new gclsNoScanner();
                    break;
                case gclsInfo.eScanner.None:
                    {
                        var oem = gmdlUtility.GetOemInfo().ToLower();
                        if (oem.IndexOf("intermec") > -1)
                        {
                            Scanner = new gclsIntermec();
                            ScannerType = gclsInfo.eScanner.Intermec;
                        }
                        if (oem.IndexOf("symbol") > -1)
                        {
                            Scanner = new gclsSymbol();
                            ScannerType = gclsInfo.eScanner.Symbol;
                        }
                        if (oem.IndexOf("motorola") > -1)
                        {
                            Scanner = new gclsSymbol();
                            ScannerType = gclsInfo.eScanner.Symbol;
                        }

                        if (Scanner == null)
                        {
                            Scanner = new gclsNoScanner();
                        }

                        break;
                    }

                default:
                    Scanner = new gclsNoScanner();
                    break;
            }

            return Scanner.InitReader();
        }

        /// <summary>
        /// Releases the scanner and nulls it, so a later InitReader starts afresh and
        /// MyEventHandler reports null until then.
        /// </summary>
        public static void TermReader()
        {
            if (Scanner != null)
            {
                Scanner.TermReader();
                Scanner = null;
            }
        }

        /// <summary>
        /// StartRead and StopRead clear the queue's TestMode flag and StartTestRead sets it. All
        /// three do nothing further when no scanner exists.
        /// </summary>
        public static void StartRead()
        {
            GlobalInfo.gblScans.TestMode = false;
            if (Scanner != null)
            {
                Scanner.StartRead();
            }
        }

        public static void StartTestRead()
        {
            GlobalInfo.gblScans.TestMode = true;
            if (Scanner != null)
            {
                Scanner.StartRead();
            }
        }

        public static void StopRead()
        {
            GlobalInfo.gblScans.TestMode = false;
            if (Scanner != null)
            {
                Scanner.StopRead();
            }
        }

        /// <summary>
        /// Lets the user type a scan. Non-empty input is queued through AddToQueue exactly like
        /// hardware input, then the scanner's event is fired so the same handler picks it up. Empty
        /// input is dropped.
        /// </summary>
        public static void ScanEntry(object sender, EventArgs e)
        {
            string sInput = null;

            sInput = global::SelbeNo.My.MyProject.Forms.InputForm.GetInput("Enter Scan");

            if (sInput.Length > 0)
            {
                GlobalInfo.gblScans.AddToQueue(sInput);
                Scanner.TriggerEvent(sender, e);
            }
        }
    }

    /// <summary>
    /// Queue of processed scans. Each raw scan may be split into GS1 application-identifier fields
    /// and is then split again at embedded tag markers. Each piece is either saved as a printer
    /// code or enqueued, with a leading stock, quantity or PO prefix rewritten to &lt;S&gt;,
    /// &lt;Q&gt; or &lt;P&gt;.
    /// </summary>
    class ScanQueue<T> : System.Collections.Queue
    {
        /// <summary>
        /// Prefix settings read once in the constructor and compared with a scan's first character.
        /// </summary>
        private string ScanStock;

        private string ScanQty;

        private string ScanPO;
        /// <summary>
        /// Set by Scanning's StartRead, StartTestRead and StopRead.
        /// </summary>
        internal bool TestMode=false;

        /// <summary>
        /// Strips a leading "]d2" or "]C1" symbology identifier, and for an http: link keeps only
        /// the text after the first GS separator, then splits on GS. Each element whose application
        /// identifier is known is rewritten by GS1ReWork. Any text left past a fixed-length field
        /// is appended to the array and handled on a later pass, which is why the loop re-reads
        /// GS1.Length. If anything was rewritten, a trailing "&lt;P&gt;" is added.
        /// </summary>
        private string[] SplitGS1(string Scan)
        {
            string Test = Scan;

            string DebugScan=string.Empty;
            if (Test.StartsWith("]d2"))
            {
                Test = Test.Substring(3);
            }
            if (Test.StartsWith("]C1"))
            {
                Test = Test.Substring(3);
            }
            string[] GS1 = new string[] { Test };
            int cnt = 0;

            if (Test.ToLower().StartsWith("http:"))
            {
                cnt = Test.IndexOf(GlobalInfo.GS);
                if (cnt > -1)
                {
                    Test = Test.Substring(cnt + 1, Test.Length - cnt - 1);
                }
            }

            // Split always yields at least one element, so the first pass of the do-while has an
            // element to read.
            GS1 = Test.Split(GlobalInfo.GS);

            cnt = 0;
            bool HasRework = false;
            // Trace with no GS between fields: "01" + 14 digits + "17" + "201231" + "10ABC". The
            // 01 pass keeps the 14 digits as "<S>..." and appends "17201231" + "10ABC". The 17
            // pass has no tag, so that element becomes empty and "10ABC" is appended. The 10 pass
            // gives "<L>ABC". The result is "<S>...", "", "<L>ABC", "<P>", and QueueIt later skips
            // the empty entry.
            do
            {
                if (GS1[cnt].StartsWith("01")) // SCC-14 with checksum
                {
                    DebugScan = GS1ReWork(ref GS1[cnt], 2, 14, "S", ref HasRework);
                }
                else if (GS1[cnt].StartsWith("02")) // GTIN-14
                {
                    DebugScan = GS1ReWork(ref GS1[cnt], 2, 14, "S", ref HasRework);
                }
                else if (GS1[cnt].StartsWith("10")) //  Batch/Lot Number
                {
                    DebugScan = GS1ReWork(ref GS1[cnt], 2, 0, "L", ref HasRework);
                }
                else if (GS1[cnt].StartsWith("15")) // Best by 
                {
                    DebugScan = GS1ReWork(ref GS1[cnt], 2, 6, string.Empty, ref HasRework);
                }
                else if (GS1[cnt].StartsWith("17")) // Expiration Date
                {
                    DebugScan = GS1ReWork(ref GS1[cnt], 2, 6, string.Empty, ref HasRework);
                }
                else if (GS1[cnt].StartsWith("21")) // Serial Number
                {
                    DebugScan = GS1ReWork(ref GS1[cnt], 2, 0, "I", ref HasRework);
                }
                else if (GS1[cnt].StartsWith("30")) // Quantity
                {
                    DebugScan = GS1ReWork(ref GS1[cnt], 2, 0, "Q", ref HasRework);
                }
                else if (GS1[cnt].StartsWith("37")) // Quantity
                {
                    DebugScan = GS1ReWork(ref GS1[cnt], 2, 0, "Q", ref HasRework);
                }
                else if (GS1[cnt].StartsWith("240")) // Date of Manufacture
                {
                    DebugScan = GS1ReWork(ref GS1[cnt], 3, 0, "S", ref HasRework);
                }
                else if (GS1[cnt].StartsWith("250")) // Site Code
                {
                    DebugScan = GS1ReWork(ref GS1[cnt], 3, 0, "1", ref HasRework);
                }
                else if (GS1[cnt].StartsWith("320")) // Weight (Net)
                {
                    // For AI 320n the fourth digit n is the number of decimal places. "3202001250"
                    // gives "<Q>001250", and 2 places turns it into "<Q>0012.50".
                    var tmpS = "<Q>" + GS1[cnt].Substring(4);
                    var dpl = System.Convert.ToInt32(GS1[cnt].Substring(3, 1));
                    if (dpl > 0)
                    {
                        tmpS = tmpS.Substring(0, tmpS.Length - dpl) + "." + tmpS.Substring(tmpS.Length - dpl);
                    }
                    GS1[cnt] = tmpS;
                    HasRework = true;
                }

                // A non-empty remainder from GS1ReWork becomes a new element at the end, so the
                // loop treats it as a field of its own.
                if (!string.IsNullOrEmpty(DebugScan))
                {
                    System.Array.Resize<string>(ref GS1, GS1.Length + 1);
                    GS1[GS1.Length - 1] = DebugScan;
                    DebugScan = string.Empty;
                }
                cnt += 1;
            }
            while (cnt != GS1.Length);

            if (HasRework)
            {
                System.Array.Resize<string>(ref GS1, GS1.Length + 1);
                GS1[GS1.Length - 1] = "<P>";
            }

            return GS1;
        }
        /// <summary>
        /// Rewrites one element in place. FieldLength 0 means variable length: everything after the
        /// identifier is the value and nothing remains. Otherwise, for an element of at least
        /// FieldLength characters, the value is the FieldLength characters after the identifier,
        /// and anything past them is returned as the remainder. A rewritten element becomes
        /// "&lt;Tag&gt;value", or empty when the tag or value is empty, which is how the 15 and 17
        /// dates are dropped.
        /// </summary>
        private string GS1ReWork(ref string GS1Info, int IDLength, int FieldLength, string Tag, ref bool Reworked)
        {
            string tmpGS1=string.Empty;
            string tmpOut=string.Empty;

            if (FieldLength<=0)
            {
                tmpGS1 = GS1Info.Substring(IDLength);
                tmpOut = string.Empty;
                Reworked = true;
            }
            else if (GS1Info.Length>=FieldLength)
            {
                // Padding with spaces covers an element shorter than identifier plus field. For
                // "01" plus 14 digits plus "17...", the value is characters 2 to 15 and everything
                // from 16 on is returned.
                tmpGS1 = GS1Info.PadRight(IDLength + FieldLength);
                tmpOut = tmpGS1.Substring(IDLength + FieldLength);
                tmpGS1 = tmpGS1.Substring(IDLength, FieldLength);
                Reworked = true;
            }

            if (Reworked)
            {
                if (string.IsNullOrEmpty(Tag) || string.IsNullOrEmpty(tmpGS1))
                {
                    GS1Info = string.Empty;
                }
                else
                {
                    GS1Info = "<" + Tag + ">" + tmpGS1;
                }
            }

            return tmpOut;
        }

        /// <summary>
        /// Splits a trimmed scan that begins with a tag (ScanStart, one character, ScanEnd)
        /// wherever another ScanStart follows. With start '&lt;' and end '&gt;',
        /// "&lt;S&gt;ABC&lt;Q&gt;5" becomes "&lt;S&gt;ABC" and "&lt;Q&gt;5". Splitting continues on
        /// the last piece until it holds no further ScanStart. An untagged scan comes back as a
        /// single element.
        /// </summary>
        public string[] SplitScan(string Scan)
        {
            string Test = Scan.Trim();
            string[] Output = new string[] { Test };
            int cnt1 = 0;
            int cnt2 = 0;

            bool goAgain = true;
            while (goAgain)
            {
                goAgain = false;
                if (!(string.IsNullOrEmpty(Output[cnt1])) && Output[cnt1].ToCharArray()[0] == GlobalInfo.Info.ScanStart && Output[cnt1].ToCharArray()[2] == GlobalInfo.Info.ScanEnd)
                {
                    cnt2 = Output[cnt1].IndexOf(GlobalInfo.Info.ScanStart, 1);
                    if (cnt2 > 0)
                    {
                        System.Array.Resize<string>(ref Output, Output.Length + 1);
                        Output[cnt1 + 1] = Output[cnt1].Substring(cnt2);
                        Output[cnt1] = Output[cnt1].Substring(0, cnt2);
                        cnt1 += 1;
                        goAgain = true;
                    }
                }
            }

            return Output;
        }

        /// <summary>
        /// Entry point for raw scans. In GS1 mode each GS1 field is split again by SplitScan;
        /// otherwise only SplitScan is used. Every piece goes through QueueIt.
        /// </summary>
        public void AddToQueue(string Scan)
        {
            Scan = ScanScript(Scan);
            if (GlobalInfo.Info.ScanType == gclsInfo.eScanType.GS1)
            {
                string[] GS1Scans = SplitGS1(Scan);
                for (int cnt1 = 0; cnt1 < GS1Scans.Length; cnt1++)
                {
                    
                    string Test = GS1Scans[cnt1];
                    string[] SplitScans = SplitScan(Test);
                    for (int cnt2 = 0; cnt2 < SplitScans.Length; cnt2++)
                    {
                        string Item = SplitScans[cnt2];
                        QueueIt(Item);
                    }
                }
            }
            else
            {
                
                
                string[] SplitScans = SplitScan(Scan);
                for (int cnt1 = 0; cnt1 < SplitScans.Length; cnt1++)
                {
                    string Item = SplitScans[cnt1];
                    QueueIt(Item);
                }
            }
        }

        /// <summary>
        /// Empty pieces are ignored. A piece starting with the printer prefix is saved as the
        /// printer code and is not queued. Otherwise its first character is compared with the
        /// stock, quantity and PO settings and swapped for the matching tag; a setting longer than
        /// one character never matches. Pieces that match none are queued as they are.
        /// </summary>
        public void QueueIt(string SingleScan)
        {
            if (!string.IsNullOrEmpty(SingleScan))
            {
                if (SingleScan.StartsWith(GlobalInfo.gblScanPrinterPrefix) && GlobalInfo.Info != null)
                {
                    string Printer = SingleScan.Substring(GlobalInfo.gblScanPrinterPrefix.Length);
                    gmdlMain.SavePrinterCode(Printer);
                    return;
                }

                string Scan = SingleScan;

                var tmpScan = SingleScan.Substring(0, 1);

                if (tmpScan==ScanStock)
                {
                    Scan = "<S>" + Scan.Substring(1);
                }
                else if (tmpScan == ScanQty)
                {
                    Scan = "<Q>" + Scan.Substring(1);
                }
                else if (tmpScan  == ScanPO)
                {
                    Scan = "<P>" + Scan.Substring(1);
                }

                Enqueue(Scan);
            }
        }

        private string ScanScript(string value)
        {
            string Scan = value;
            return Scan;
        }

        /// <summary>
        /// Reads the three prefix settings once, so GlobalInfo.Info must be loaded before the queue
        /// is built, and later changes to those settings are not picked up.
        /// </summary>
        public ScanQueue()
            : base()
        {
            ScanStock = GlobalInfo.Info.FindInfoString("ScanStock");
            ScanQty = GlobalInfo.Info.FindInfoString("ScanQuantity");
            ScanPO = GlobalInfo.Info.FindInfoString("ScanPO");
        }
    }

    /// <summary>
    /// Flat set of transaction values with reflection-based defaulting, reset and copy.
    /// </summary>
    public class PostDetails
    {

        public string GRN { get; set; }
        public string Job { get; set; }

        public string Operation { get; set; }

        public int Shipment { get; set; }

        public string ToCompany { get; set; }

        public bool CaptureReplace { get; set; }

        public string Employee { get; set; }

        public string Supplier { get; set; }

        public string WorkCenter { get; set; }

        public string RateIndicator { get; set; }

        public decimal Runtime { get; set; }

        public decimal SetupTime { get; set; }

        public decimal StartupTime { get; set; }

        public decimal TeardownTime { get; set; }

        public bool Complete { get; set; }

        public string Customer { get; set; }

        public string PO { get; set; }

        public string SO{ get; set; }

        public string SOLine { get; set; }

        public string StockCode { get; set; }

        public decimal Quantity { get; set; }

        public decimal JobQty { get; set; }

        public decimal KitQty { get; set; }

        public decimal ReceiptQty { get; set; }

        public string Bin { get; set; }

        public string DestinationBin { get; set; }

        public string Lot { get; set; }

        public string Serial { get; set; }

        public bool AutoSerial { get; set; }

        public string Revision { get; set; }

        public string Release { get; set; }

        public string Reference { get; set; }

        public string Notation { get; set; }

        public string Ticket { get; set; }

        public string UOM { get; set; }

        public bool Physical { get; set; }

        public bool BFIssue { get; set; }

        public bool BFLevel { get; set; }

        public string JnlWH { get; set; }

        public string Request { get; set; }

        public bool ForceIgnoreWarnings { get; set; }

        public bool AdjustExpiredLots { get; set; }

        public string Classification { get; set; }

        public string Route { get; set; }

        public int Line { get; set; }

        public string AlphaLine { get; set; }

        public decimal Cost { get; set; }

        public decimal MaterialValue { get; set; }

        public decimal LaborValue { get; set; }

        public bool Labels { get; set; }

        public string LabelType { get; set; }

        public string LabelCode { get; set; }

        public bool LabelCodeOptional { get; set; }

        public string Action { get; set; }

        public string Status { get; set; }

        public string JobCreationUOM { get; set; }

        public bool IssueSubContractLabor { get; set; }

        public string LedgerCode { get; set; }

        public bool IncludeAllocations { get; set; }

        public bool IssueCompletedAllocations { get; set; }

        public bool IssueToMaxOutstanding { get; set; }

        public bool ReturnWhenQtyIssueZero { get; set; }

        public string ID { get; set; }

        public int LabelCount { get; set; }

        public int LabelSets { get; set; }

        public int LabelSequence { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

        public bool RealTimeGL { get; set; }

        public bool Inspection { get; set; }

        public string LotExpiry { get; set; }

        public string Hierarchy { get; set; }

        public bool CreateBins { get; set; }

        public bool CreateLots { get; set; }

        public bool CreateSerials { get; set; }

        public string Container { get; set; }

        public string Plate { get; set; }

        /// <summary>
        /// The constructor, and Clear, give PlateList and Material fresh empty lists; CopyTo relies
        /// on the target's lists existing.
        /// </summary>
        public System.Collections.Generic.List<Post.PlateInfo> PlateList { get; set; }

        public string ParentPlate { get; set; }

        public string PalletCarton { get; set; }

        public decimal Weight { get; set; }

        public string VBValidation { get; set; }

        public string VBProcess { get; set; }

        public bool ShowMessage { get; set; }

        public string NmReference { get; set; }

        public string NmLedgerCode { get; set; }

        public string NmSupplier { get; set; }

        public decimal NmAmount { get; set; }

        public string LastJournal { get; set; }

        public System.Collections.Generic.List<Post.SerialInfo> Serials { get; set; }

        public bool KeepSerials { get; set; }

        public gclsCFF CFFClass { get; set; }

        public decimal ScrapQty { get; set; }

        public System.Collections.Generic.List<Post.MaterialInfo> Material { get; set; }

        public System.Xml.XmlDocument ScriptDoc { get; set; }

        public string Warehouse { get; set; }

        public string DestinationWarehouse { get; set; }

        public string IssueWarehouse { get; set; }

        public string Basis { get; set; }

        public DateTime TransactionDate { get; set; }

        public DateTime LotExpiryDate { get; set; }

        public string LPMasterUser1 { get; set; }
        public string LPMasterUser2 { get; set; }
        public string LPMasterUser3 { get; set; }
        public string LPMasterUser4 { get; set; }
        public string LPMasterUser5 { get; set; }
        public string LPDetailUser1 { get; set; }
        public string LPDetailUser2 { get; set; }
        public string LPDetailUser3 { get; set; }
        public string LPDetailUser4 { get; set; }
        public string LPDetailUser5 { get; set; }

        public string CycleCount { get; set; }

        public string ScanCode { get; set; }
        public string Bucket { get; set; }

        public System.Drawing.Bitmap Image { get; set; }

        /// <summary>
        /// Resets by building a fresh PostDetails and copying every public property value from it,
        /// so defaults come from the constructor, including the current global IgnoreWarnings
        /// setting. The lists end up as the fresh instance's empty lists, not the nulls set first.
        /// With keepSerials true the Serials list is left as it is. DateTime properties fall back
        /// to DateTime.MinValue, since the constructor does not set them.
        /// </summary>
        public void Clear(bool keepSerials)
        {
            Material=null;
            if (keepSerials == false)
            {
                Serials=null;
            }
            PlateList=null;
            PostDetails newClass= new PostDetails();
            var properties = this.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (var property in properties)
            {
                var defaultValue = property.GetValue(newClass, null);
                if (property.Name != "Serials" || keepSerials == false)
                {
                    property.SetValue(this, defaultValue, null);
                }
            }
            newClass = null;
        }
        /// <summary>
        /// Copies every non-list property value to newPD; reference-typed ones such as CFFClass,
        /// ScriptDoc and Image end up shared, not duplicated. A List&lt;T&gt; type name is
        /// "List`1", which the test skips. The three lists are instead refilled item by item, so
        /// newPD keeps its own list objects holding the same items. Both objects need non-null
        /// lists.
        /// </summary>
        public void CopyTo(PostDetails newPD)
        {
            var properties = this.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (var property in properties)
            {
                var defaultValue = property.GetValue(this, null);
                var pType = property.PropertyType.Name;
                if (!pType.StartsWith("List`"))
                {
                    property.SetValue(newPD, defaultValue, null);
                }
            }
            newPD.Material.Clear();
            foreach(var itm in this.Material)
            {
                newPD.Material.Add(itm);
            }
            newPD.Serials.Clear();
            foreach (var itm in this.Serials)
            {
                newPD.Serials.Add(itm);
            }
            newPD.PlateList.Clear();
            foreach (var itm in this.PlateList)
            {
                newPD.PlateList.Add(itm);
            }
        }
        /// <summary>
        /// By type name, sets each string property to empty, each bool to false and each int and
        /// decimal to 0, so no string starts null; properties of other types are left alone. The
        /// named defaults after the loop override those values and create the three lists.
        /// </summary>
        public PostDetails()
        {
            var properties = this.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (var property in properties)
            {
                var pType = property.PropertyType.Name;
                if (pType=="String")
                {
                    property.SetValue(this, string.Empty, null);
                }
                else if (pType == "Boolean")
                {
                    property.SetValue(this, false, null);
                }
                else if (pType == "Int32")
                {
                    property.SetValue(this, 0, null);
                }
                else if (pType == "Decimal")
                {
                    property.SetValue(this, 0.0M, null);
                }
            }
            RateIndicator = "1";

            // Taken from global info when the object is built, so Info must be loaded first.
            ForceIgnoreWarnings = GlobalInfo.Info.IgnoreWarnings;
            JobCreationUOM = "S";

            IncludeAllocations = true;
            IssueToMaxOutstanding = true;
            ReturnWhenQtyIssueZero = false;
            PlateList = new List<Post.PlateInfo>();
            ShowMessage = true;
            Serials = new List<Post.SerialInfo>();
            CFFClass = null;
            Material = new List<Post.MaterialInfo>();
            ScriptDoc = null;
        }
    }
}
