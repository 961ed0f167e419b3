/*
 * Exercises the program's local database layer end to end, against real .sdf files in a fresh
 * temporary folder for each test. The constructor points gmdlMain's data and history folders there
 * and opens the info database, and Dispose closes every database before deleting the folder, so
 * each test starts from empty files. The tests share the static GlobalInfo and gmdlMain state, so
 * the settings they rely on (program, Combine, TareCode, StoreHistory) are set explicitly and some
 * are put back afterwards. Each test writes rows and then reads them back through lookups, a
 * reopen or an XML round trip, to check what actually reached the file.
 */
using System;
using System.IO;
using System.Xml;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    // The local databases, through the program's own data classes as gmdlMain and GlobalInfo join them.
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// A new GUID in N format (32 hex digits, no hyphens) keeps each test's folder apart, and
        /// the path ends in a directory separator, the form in which it is handed to DataDir and
        /// HistoryDir.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "selbeno-db-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public DatabaseTests()
        {
            Directory.CreateDirectory(dir);
            gmdlMain.DataDir = dir;
            gmdlMain.HistoryDir = dir;
            // The translation object is set before the info database is initialized, and the
            // constructor asserts that initialization succeeds, so every test starts with an open
            // InfoDB.
            GlobalInfo.Translation = new clsTranslate();
            Assert.True(gmdlMain.InitializeInfoDatabase());
        }

        public void Dispose()
        {
            // Every database is closed before the recursive delete, so no open connection is left
            // on the .sdf files it removes.
            GlobalInfo.CloseDatabases();
            GlobalInfo.InfoDB.Close();
            // Only the history test opens HistoryDB, so it may be null here; it is reset
            // afterwards so a later test never reuses a closed instance.
            if (GlobalInfo.HistoryDB != null) GlobalInfo.HistoryDB.Close();
            GlobalInfo.HistoryDB = null;
            Directory.Delete(dir, true);
        }

        // The start opens the info database, creates its tables and brings them to the current layout.
        [Fact]
        public void InfoDatabaseStartsWithItsTables()
        {
            gclsDatabase db = GlobalInfo.InfoDB;
            // The info database file is InfoDbName plus .sdf, placed inside DataDir.
            Assert.True(File.Exists(Path.Combine(dir, gclsDatabase.InfoDbName + ".sdf")));
            foreach (string table in new[] { "Codes", "Lists", "StockCodes", "Warehouses", "WhseTransfers", "Bins", "Translate" })
                Assert.True(db.TableExists(table), table);
            // The upgrade checks of gclsStockCodes change a new table's factor columns to numeric(10,6).
            Assert.True(db.ColumnExists("StockCodes", "AUOMQuantity", "numeric", 10));
            // Asking for precision 18 must fail, which shows that ColumnExists compares the
            // precision and not only the type name.
            Assert.False(db.ColumnExists("StockCodes", "AUOMQuantity", "numeric", 18));

            GlobalInfo.Lists.ID = "Reason";
            GlobalInfo.Lists.Code = "DMG";
            GlobalInfo.Lists.Description = "Damaged";
            Assert.True(GlobalInfo.Lists.Add());
            GlobalInfo.WhseLookup.Warehouse = "W1";
            GlobalInfo.WhseLookup.Description = "Main";
            Assert.True(GlobalInfo.WhseLookup.Add());
            GlobalInfo.BinLookup.Bin = "A-01";
            GlobalInfo.BinLookup.Warehouse = "W1";
            GlobalInfo.BinLookup.Location = "Aisle A";
            Assert.True(GlobalInfo.BinLookup.Add());

            // Closing and initializing again proves that the rows reached the file, and that
            // starting on an existing database keeps its data instead of recreating it.
            GlobalInfo.InfoDB.Close();
            Assert.True(gmdlMain.InitializeInfoDatabase());
            Assert.True(GlobalInfo.Lists.Lookup("Reason", "DMG"));
            // A successful Lookup loads the row's fields into the object's properties, which is
            // how Description reads back.
            Assert.Equal("Damaged", GlobalInfo.Lists.Description);
            Assert.True(GlobalInfo.WhseLookup.Lookup("W1"));
            Assert.True(GlobalInfo.BinLookup.Lookup("A-01", "W1"));
            Assert.Equal("Aisle A", GlobalInfo.BinLookup.Location);
        }

        // An import (as gmdlCodes/gmdlStockCodes do it) rebuilds the table in one transaction while a
        // lookup still holds its reader, and lookups match whatever the case of the scan.
        [Fact]
        public void ImportRebuildsCodesAndLookupsIgnoreCase()
        {
            gclsCodes codes = GlobalInfo.Codes;
            codes.ScanCode = "OLD";
            codes.StockCode = "GONE";
            Assert.True(codes.Add());
            // The lookup is left open on purpose until after the commit below.
            Assert.True(codes.StartLookup("old"));

            Assert.True(codes.SetTransactionOn(true));
            Assert.True(codes.DropTable());
            codes.CreateTable();
            // Clear drops the OLD/GONE values still held on the object, so the new row carries
            // only the fields set next.
            codes.Clear();
            codes.ScanCode = "ABC-1";
            codes.StockCode = "WIDGET";
            codes.Quantity = 12;
            Assert.True(codes.Add());
            Assert.True(codes.SetTransactionOn(false));
            // The reader is closed only after the transaction has been committed.
            codes.CloseLookup();

            // A count of one and no match for OLD show that the drop removed the earlier data
            // instead of adding to it.
            Assert.Equal(1, codes.Count());
            Assert.False(codes.Lookup("OLD"));
            Assert.True(codes.Lookup("abc-1"));
            Assert.Equal("WIDGET", codes.StockCode);
            Assert.Equal(12, codes.Quantity);

            gclsStockCodes stock = GlobalInfo.StockLookup;
            Assert.True(stock.SetTransactionOn(true));
            stock.Clear();
            stock.StockCode = "WIDGET";
            stock.Description = "Widget, blue";
            stock.AUOM = "BOX";
            // 2.5 fits the numeric(10,6) factor column exactly, so it reads back as 2.5m.
            stock.AUOMQuantity = 2.5m;
            Assert.True(stock.Add());
            Assert.True(stock.SetTransactionOn(false));
            Assert.True(stock.Lookup("widget"));
            Assert.Equal("Widget, blue", stock.Description);
            Assert.Equal(2.5m, stock.AUOMQuantity);
        }

        /// <summary>
        /// The program is set first, and the test below shows that eAdjustments gives
        /// Adjustments.sdf in DataDir. The version check must pass before any table class is built
        /// on the connection.
        /// </summary>
        static void OpenSystem(gclsInfo.eProgram program)
        {
            // As GlobalInfo.OpenDatabases does for a program.
            GlobalInfo.gblProgram = program;
            GlobalInfo.SystemDB = new gclsDatabase(gclsDatabase.eDatabases.eDBSystem);
            Assert.True(GlobalInfo.SystemDB.Open());
            Assert.True(GlobalInfo.SystemDB.CheckVersion());
            GlobalInfo.Status = new clsStatus(GlobalInfo.SystemDB);
            GlobalInfo.Items = new clsItem(GlobalInfo.SystemDB);
            GlobalInfo.Details = new clsDetail(GlobalInfo.SystemDB);
            GlobalInfo.Bins = new clsBin(GlobalInfo.SystemDB);
            GlobalInfo.Lots = new clsLot(GlobalInfo.SystemDB);
            GlobalInfo.Scans = new clsScan(GlobalInfo.SystemDB);
            GlobalInfo.Options = new clsOptions(GlobalInfo.SystemDB);
        }

        // A program's order goes into its system database, out as the save XML (gmdlSave) and back in as
        // a recall (mdlRecall) does it.
        [Fact]
        public void SystemDatabaseSavesAndRecallsAnOrder()
        {
            OpenSystem(gclsInfo.eProgram.eAdjustments);
            Assert.True(File.Exists(Path.Combine(dir, "Adjustments.sdf")));

            clsStatus status = GlobalInfo.Status;
            status.Clear();
            status.ID = "000012345";
            status.Company = "A";
            Assert.True(status.Add());
            // Saved is stored as 'MM/dd/yyyy HH:mm:ss' text and read back as a date.
            status.SetSaved();
            // Only seconds survive the text form, so the two values are compared as formatted
            // text: a direct DateTime comparison would also compare any sub-second part that the
            // text drops.
            DateTime saved = status.Saved;
            Assert.True(status.ReadStatus("000012345"));
            Assert.Equal(saved.ToString("MM/dd/yyyy HH:mm:ss"), status.Saved.ToString("MM/dd/yyyy HH:mm:ss"));

            clsItem items = GlobalInfo.Items;
            items.Clear();
            items.ID = status.ID;
            items.StockCode = "WIDGET";
            // The apostrophes check that text with quotes survives both the database insert and
            // the XML round trip.
            items.Description = "O'Brien's widget";
            items.Line = 1;
            items.Item = 1;
            items.Expected = 10;
            Assert.True(items.Add());
            // LookUp leaves a reader open, and it is closed right after the check.
            Assert.True(items.LookUp("WIDGET"));
            items.CloseLookup();

            GlobalInfo.Details.Lot = "L1";
            Assert.True(GlobalInfo.Details.Save(4, 4));
            // A combined detail keeps its fraction: 1.5 and 1.5 of lot L2 make 3.
            gclsInfo.eCombine combine = GlobalInfo.Info.Combine;
            // Combine is read from the shared Info and put back at the end, so the setting does
            // not leak into later steps or tests.
            GlobalInfo.Info.Combine = gclsInfo.eCombine.CombineItems;
            GlobalInfo.Details.Lot = "L2";
            Assert.True(GlobalInfo.Details.Save(1.5m, 1.5m));
            Assert.True(GlobalInfo.Details.Save(1.5m, 1.5m));
            Assert.Equal(3m, GlobalInfo.Details.LotQuantity("L2", "WIDGET"));
            GlobalInfo.Info.Combine = combine;
            // A tare scan opens the tare numbered after its prefix, a single digit too.
            GlobalInfo.Info.TareCode = "T";
            // With the prefix "T", the scan "T5" selects tare 5, as the check on CurrentTare
            // shows; TareCode is then emptied so the rest of the test does not see the prefix.
            Assert.True(gmdlScan.CheckScanForTareOrPack("T5"));
            Assert.Equal(5, GlobalInfo.Options.CurrentTare);
            GlobalInfo.Info.TareCode = string.Empty;
            Assert.True(GlobalInfo.Lots.Save("L1", 4));
            clsScan scan = GlobalInfo.Scans;
            scan.Clear();
            scan.ID = status.ID;
            scan.Scan = "PLATE-7";
            scan.StockCode = "WIDGET";
            scan.Quantity = 4;
            scan.NextCounter();
            Assert.True(scan.Add());
            // Counter goes up by one with each call, so two calls after Clear leave it at 2.
            scan.NextCounter();
            Assert.Equal(2, scan.Counter);
            GlobalInfo.Options.SetOptionString("Note", "fragile");

            // The save XML is one Saved root carrying the order ID, with one child element per
            // class as each ToXML writes it; the recall loop below matches those children by name.
            gclsXML xml = new gclsXML();
            xml.Start("Saved", true);
            xml.AddAttribute("ID", status.ID);
            xml.EndTag(false);
            status.ToXML(xml);
            items.ToXML(xml);
            GlobalInfo.Details.ToXML(xml);
            GlobalInfo.Options.ToXML(xml);
            GlobalInfo.Scans.ToXML(xml);
            xml.Close();

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml.XMLString);
            XmlNode root = doc.DocumentElement;
            // The status row is deleted by the ID read back from the XML, and the failed
            // ReadStatus proves that the recall below is what brings it back.
            status.Delete(root.Attributes["ID"].Value);
            Assert.False(status.ReadStatus("000012345"));
            foreach (XmlNode n in root.ChildNodes)
            {
                switch (n.Name)
                {
                    case "Status": Assert.True(status.FromXML(n)); break;
                    case "Items": items.FromXML(n, false); break;
                    case "Details": GlobalInfo.Details.FromXML(n); break;
                    case "Options": GlobalInfo.Options.FromXML(n); break;
                    case "Scans": GlobalInfo.Scans.FromXML(n); break;
                }
            }

            Assert.True(status.ReadStatus("000012345"));
            Assert.True(items.LookUp("WIDGET"));
            Assert.Equal("O'Brien's widget", items.Description);
            Assert.Equal(10m, items.Expected);
            items.CloseLookup();
            Assert.True(GlobalInfo.Details.LotExists("L1"));
            Assert.True(GlobalInfo.Scans.LookUpByScan("PLATE-7"));
            Assert.Equal(4m, GlobalInfo.Scans.Quantity);
            GlobalInfo.Scans.CloseLookup();
            Assert.Equal("fragile", GlobalInfo.Options.GetOptionString("Note"));
        }

        // Counting adds to an item's Counted (stamping LastUpdate); counted over expected is a fraction even
        // when both sums are whole numbers.
        [Fact]
        public void FillRateIsAFraction()
        {
            OpenSystem(gclsInfo.eProgram.eReceiving);
            GlobalInfo.Status.Clear();
            GlobalInfo.Status.ID = "000000777";
            Assert.True(GlobalInfo.Status.Add());
            clsItem items = GlobalInfo.Items;
            for (int i = 1; i <= 2; i++)
            {
                items.Clear();
                items.ID = "000000777";
                items.StockCode = "S" + i;
                items.Line = i;
                items.Item = i;
                items.Expected = 4;
                Assert.True(items.Add());
                // Counted ends at 1 for S1 and 2 for S2, against 4 expected for each, as the
                // FilledQty of 3 confirms.
                Assert.True(items.UpdateNumber("Counted", i, i));
            }
            Assert.Equal(3m, items.FilledQty());
            // The fill rate is filled over expected: 3 / (4 + 4) = 0.375.
            Assert.Equal(0.375m, items.FillRate());
        }

        // With history on, each business object call is recorded in the history database; opening it at
        // start drops the calls older than HistoryDays.
        [Fact]
        public void HistoryLogRecordsTransactionsAndPurgesOldOnes()
        {
            // StoreHistory is static, so the finally block switches it off again even when an
            // assertion fails, which keeps later tests from recording history.
            GlobalInfo.StoreHistory = true;
            try
            {
                Assert.True(gmdlMain.InitializeHistoryDatabase());
                Assert.True(File.Exists(Path.Combine(dir, gclsDatabase.HistoryDbName + ".sdf")));
                foreach (string bo in new[] { "OLDQRY", "INVQRY" })
                {
                    // As clsSysproBase.TryQuery records a call.
                    gclsHistoryLog log = GlobalInfo.HistoryLog;
                    log.Clear();
                    log.BO = bo;
                    log.XMLIn = "<Query><Key>WIDGET</Key></Query>";
                    // OLDQRY is dated ten days back and INVQRY today, one on each side of the
                    // five-day limit set below.
                    log.StartTime = DateTime.Now.AddDays(bo == "OLDQRY" ? -10 : 0);
                    log.XMLOut = "<Reply/>";
                    log.EndTime = log.StartTime;
                    Assert.True(log.Add());
                }
                Assert.True(GlobalInfo.HistoryLog.Lookup("INVQRY"));
                Assert.Equal("<Query><Key>WIDGET</Key></Query>", GlobalInfo.HistoryLog.XMLIn);

                // HistoryDays is saved as a universal setting before the reopen, because the purge
                // runs when the history database is opened: the ten-day-old call is dropped (10 >
                // 5) and today's call is kept.
                GlobalInfo.Info.SaveInfo("HistoryDays", gclsInfo.eProgram.eUniversal, 5);
                GlobalInfo.HistoryDB.Close();
                Assert.True(gmdlMain.InitializeHistoryDatabase());
                Assert.False(GlobalInfo.HistoryLog.Lookup("OLDQRY"));
                Assert.True(GlobalInfo.HistoryLog.Lookup("INVQRY"));
            }
            finally
            {
                GlobalInfo.StoreHistory = false;
            }
        }
    }
}
