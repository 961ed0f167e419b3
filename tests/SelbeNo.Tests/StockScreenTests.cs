/*
 * Tests each stock and order transaction screen against the fixture's server. Open points the
 * global program settings at one screen, reads its settings, opens the databases and connects the
 * screens to the server. Most tests then call server.Posted with the form, the business object
 * expected and pairs of field code (or control name) and value, and get back a call element whose
 * XMLIn and XMLParameters the assertions read through Text and Number. Tests that need finer
 * control drive the form themselves through DirectFormTests.Run and Scan, then look up the call in
 * server.Received. Every test shares global state (GlobalInfo, My.MyProject.Forms), so Open comes
 * first in each test and again before each later phase of one.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using SelbeNo;
using Xunit;
using static SelbeNo.Tests.SysproServerFixture;

namespace SelbeNo.Tests
{
    /// <summary>
    /// The stock and order transaction screens, opened as the run loop opens them, posting to the
    /// ERP stand-in through the program's WCF client.
    /// </summary>
    public class StockScreenTests : IClassFixture<SysproServerFixture>
    {
        /// <summary>
        /// The one fixture xUnit shares across this class's tests, so its record of received calls
        /// can hold calls from earlier tests as well as this one.
        /// </summary>
        readonly SysproServerFixture server;

        public StockScreenTests(SysproServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Prepares the globals for one screen. Both program fields are set before Info.Read and
        /// OpenDatabases run, so those calls see the screen's program. Settings applied after this,
        /// and before the form is opened, take effect on that form.
        /// </summary>
        void Open(gclsInfo.eProgram program)
        {
            DirectFormTests.Start();
            server.ConnectScreens();
            GlobalInfo.gblProgram = program;
            GlobalInfo.Info.Program = program;
            GlobalInfo.Info.Read();
            GlobalInfo.OpenDatabases(false);
        }

        /// <summary>Applies settings elements as a settings download does.</summary>
        static void Settings(params string[] elements)
        {
            foreach (string element in elements)
            {
                var doc = new XmlDocument();
                doc.LoadXml(element);
                gmdlSettings.SetOne(doc.DocumentElement);
            }
        }

        /// <summary>
        /// Parses with the invariant culture, so "0.05" reads as 0.05 whatever the machine's
        /// culture. A path that finds nothing leaves decimal.Parse without text to read, and the
        /// test fails there.
        /// </summary>
        static decimal Number(XmlElement call, string path)
        {
            return decimal.Parse(Text(call, "XMLIn", path), CultureInfo.InvariantCulture);
        }

        [Fact]
        public void CycleCountPostsTheQuantityCounted()
        {
            Open(gclsInfo.eProgram.eDirectCycleCounting);
            // The first pair names a control, tbCycleCount, rather than a letter code. The count's
            // key is checked in XMLParameters and the counted item in XMLIn.
            XmlElement call = server.Posted(My.MyProject.Forms.frmDirectCycleCounting, "INVTCR", "tbCycleCount", "CC01", "W", "FG", "S", "A100", "Q", "7");
            Assert.Equal("CC01", Text(call, "XMLParameters", "//Key/CycleCount"));
            Assert.Equal("A100", Text(call, "XMLIn", "//PostCycleCountCapture/Item/StockCode"));
            Assert.Equal(7m, Number(call, "//Item/QtyCaptured"));
        }

        [Fact]
        public void RequisitionPostsTheStockRequested()
        {
            Open(gclsInfo.eProgram.eRequisitions);
            XmlElement call = server.Posted(My.MyProject.Forms.frmDirectRequisitions, "PORTRQ", "tbRequisition", "R0001", "S", "B200", "Q", "4");
            Assert.Equal("R0001", Text(call, "XMLIn", "//PostRequisition/Item/RequisitionNumber"));
            Assert.Equal("B200", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(4m, Number(call, "//Item/Quantity"));
        }

        [Fact]
        public void StockChangeMovesTheQuantityToTheNewCode()
        {
            Open(gclsInfo.eProgram.eStockChange);
            XmlElement call = server.Posted(My.MyProject.Forms.frmStockChange, "INVTMR", "W", "FG", "S", "B200", "Q", "2", "tbtbNewStock", "A100");
            // A stock change posts two calls: an INVTMA taking 2 of B200 out, with quantity -2,
            // and the INVTMR receipt that Posted returns, which puts 2 into A100. Last picks the
            // newest INVTMA, since the record can hold others.
            XmlElement taken = server.Received().SelectNodes("//Call[@BusinessObject='INVTMA']").Cast<XmlElement>().Last();
            Assert.Equal("B200", Text(taken, "XMLIn", "//Item/StockCode"));
            Assert.Equal(-2m, decimal.Parse(Text(taken, "XMLIn", "//Item/Quantity"), CultureInfo.InvariantCulture));
            Assert.Equal("A100", Text(call, "XMLIn", "//PostInvReceipts/Item/StockCode"));
            Assert.Equal(2m, Number(call, "//Item/Quantity"));
            // At the old code's cost.
            Assert.Equal(0.05m, Number(call, "//Item/UnitCost"));
        }

        [Fact]
        public void WarehouseTransferPostsToTheOtherWarehouse()
        {
            Open(gclsInfo.eProgram.eWarehouse);
            XmlElement call = server.Posted(My.MyProject.Forms.frmWarehouse, "INVTMO", "W", "FG", "S", "A100", "Q", "3", "tbToWhse", "RM");
            Assert.Equal("FG", Text(call, "XMLIn", "//PostInvWhTransferOut/Item/FromWarehouse"));
            Assert.Equal("RM", Text(call, "XMLIn", "//Item/ToWarehouse"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(3m, Number(call, "//Item/Quantity"));
        }

        // Leaving the destination with the source warehouse in it empties it, so nothing goes
        // from a warehouse to itself.
        [Fact]
        public void WarehouseTransferRefusesTheSameWarehouse()
        {
            Open(gclsInfo.eProgram.eWarehouse);
            clsFrmWarehouse frm = My.MyProject.Forms.frmWarehouse;
            // Driven by hand because the checked outcome is a message box rather than a post: W, S
            // and Q are scanned first, then the destination is typed.
            DirectFormTests.Run(frm, delegate
            {
                DirectFormTests.Scan(frm, "W", "FG");
                DirectFormTests.Scan(frm, "S", "A100");
                DirectFormTests.Scan(frm, "Q", "3");
                Control to = frm.Controls.Find("tbToWhse", true).Single();
                to.Focus();
                to.Text = "FG";
                // Moving the focus away and pumping messages lets tbToWhse's leave handling run
                // before P posts and E exits.
                frm.tbQuantity.Focus();
                Application.DoEvents();
                DirectFormTests.Scan(frm, "P", string.Empty);
                DirectFormTests.Scan(frm, "E", string.Empty);
            });
            DirectFormTests.Stop();
            Assert.Contains("From and to warehouses must be different!", DirectFormTests.Boxes);
            // Only a call with FG as both source and destination fails this, so INVTMO calls
            // posted by other tests do not matter.
            Assert.DoesNotContain(server.Received().SelectNodes("//Call[@BusinessObject='INVTMO']").Cast<XmlElement>(),
                c => Text(c, "XMLIn", "//Item/FromWarehouse") == "FG" && Text(c, "XMLIn", "//Item/ToWarehouse") == "FG");
        }

        [Fact]
        public void GITInReceivesTheTransferOfItsReference()
        {
            Open(gclsInfo.eProgram.eWIPReceipt);
            // The GIT reference is the screen's first field, which a scan with no code fills.
            XmlElement call = server.Posted(My.MyProject.Forms.frmGITIn, "INVTMI", "", "GIT001", "S", "A100", "Q", "3");
            Assert.Equal("GIT001", Text(call, "XMLIn", "//PostInvWhTransferIn/Item/Reference"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(3m, Number(call, "//Item/Quantity"));
        }

        [Fact]
        public void LabelPrintsTheLabelsAsked()
        {
            Open(gclsInfo.eProgram.eLabels);
            // Label quantities are compared as strings because they sit in XMLParameters as text,
            // not through Number.
            XmlElement call = server.Posted(My.MyProject.Forms.frmLabels, "EDISCL", "S", "A100", "Q", "2", "tbLabelQty", "3");
            Assert.Equal("A100", Text(call, "XMLParameters", "/LabelPrint/StockCode"));
            Assert.Equal("2", Text(call, "XMLParameters", "/LabelPrint/Quantity"));
            Assert.Equal("3", Text(call, "XMLParameters", "/LabelPrint/LabelCount"));
        }

        [Fact]
        public void DocumentPrintsForTheStockCode()
        {
            Open(gclsInfo.eProgram.eDocuments);
            XmlElement call = server.Posted(My.MyProject.Forms.frmDocuments, "EDISCL", "S", "B200", "Q", "5", "tbDocumentCode", "PACK");
            Assert.Equal("B200", Text(call, "XMLParameters", "/LabelPrint/StockCode"));
            Assert.Equal("5", Text(call, "XMLParameters", "/LabelPrint/Quantity"));
            Assert.Equal("PACK", Text(call, "XMLParameters", "/LabelPrint/LabelCode"));
        }

        [Fact]
        public void AdjustmentIsNotPostedAsAPhysicalCount()
        {
            Open(gclsInfo.eProgram.eAdjustments);
            XmlElement call = server.Posted(My.MyProject.Forms.frmAdjustments, "INVTMA", "W", "FG", "S", "A100", "Q", "2");
            // Adjustments and physicals both post INVTMA; the PhysicalCount flag, N here and Y in
            // the next test, is what tells them apart.
            Assert.Equal("N", Text(call, "XMLParameters", "//PhysicalCount"));
            Assert.Equal("FG", Text(call, "XMLIn", "//Item/Warehouse"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(2m, Number(call, "//Item/Quantity"));
        }

        [Fact]
        public void PhysicalPostsAnAdjustmentAsAPhysicalCount()
        {
            Open(gclsInfo.eProgram.ePhysicals);
            XmlElement call = server.Posted(My.MyProject.Forms.frmPhysicals, "INVTMA", "W", "FG", "S", "A100", "Q", "5");
            Assert.Equal("Y", Text(call, "XMLParameters", "//PhysicalCount"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(5m, Number(call, "//Item/Quantity"));
        }

        [Fact]
        public void ExpensePostsAnExpenseIssue()
        {
            Open(gclsInfo.eProgram.eExpenses);
            XmlElement call = server.Posted(My.MyProject.Forms.frmExpenses, "INVTME", "W", "FG", "S", "A100", "Q", "1");
            Assert.Equal("FG", Text(call, "XMLIn", "//PostInvExpenseIssues/Item/Warehouse"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(1m, Number(call, "//Item/Quantity"));
        }

        [Fact]
        public void ReceiptPostsAReceipt()
        {
            Open(gclsInfo.eProgram.eReceipts);
            XmlElement call = server.Posted(My.MyProject.Forms.frmReceipts, "INVTMR", "W", "FG", "S", "A100", "Q", "3");
            Assert.Equal("FG", Text(call, "XMLIn", "//PostInvReceipts/Item/Warehouse"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(3m, Number(call, "//Item/Quantity"));
        }

        [Fact]
        public void BackFlushPostsTheStockForTheJob()
        {
            Open(gclsInfo.eProgram.eBackflush);
            XmlElement call = server.Posted(My.MyProject.Forms.frmBackFlush, "INVTBF", "J", "J00001", "S", "A100", "W", "FG", "Q", "1");
            Assert.Equal("FG", Text(call, "XMLIn", "//PostInvBackflushing/Item/Warehouse"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(1m, Number(call, "//Item/Quantity"));
            // Issuing from the warehouse in use, fixed, hides its box and still issues from it.
            Open(gclsInfo.eProgram.eBackflush);
            // Stored after Open and before Posted opens the screen, so the new form is built with
            // the F-Whse option.
            GlobalInfo.Info.SaveInfo("IssueFrom", gclsInfo.eProgram.eBackflush, "F-Whse");
            call = server.Posted(My.MyProject.Forms.frmBackFlush, "INVTBF", "J", "J00001", "S", "A100", "W", "FG", "Q", "1");
            Assert.Equal("Y", Text(call, "XMLParameters", "//IssueFromComponentWarehouseToUse"));
            // The issue warehouse fixed by the warehouse's component warehouse: after another
            // warehouse was entered, Reset goes back to the default warehouse's.
            Open(gclsInfo.eProgram.eBackflush);
            GlobalInfo.Info.SaveInfo("IssueFrom", gclsInfo.eProgram.eBackflush, "F-Control");
            GlobalInfo.Info.SaveInfo("Whse", gclsInfo.eProgram.eBackflush, "FG");
            // Two lookup rows: FG's component warehouse is RM and RM's is FG. With the default
            // warehouse FG, the expected issue warehouse after Reset is FG's component warehouse,
            // RM, even though RM was typed into the box first.
            foreach (string[] w in new[] { new[] { "FG", "RM" }, new[] { "RM", "FG" } })
            {
                GlobalInfo.WhseLookup.Warehouse = w[0];
                GlobalInfo.WhseLookup.CompWhse = w[1];
                GlobalInfo.WhseLookup.Add();
            }
            clsFrmBackFlush frm = My.MyProject.Forms.frmBackFlush;
            DirectFormTests.Run(frm, delegate
            {
                // The warehouse box is private, so it is read by reflection; renaming _tbWH breaks
                // this line.
                TextBox wh = (TextBox)typeof(clsFrmBackFlush).GetField("_tbWH", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm);
                wh.Focus();
                wh.Text = "RM";
                frm.tbQuantity.Focus();
                Application.DoEvents();
                // R comes first, to undo the typed RM, then the same scans as Posted makes, ending
                // with P to post and E to exit.
                foreach (string[] scan in new[] { new[] { "R", "" }, new[] { "J", "J00001" }, new[] { "S", "A100" }, new[] { "W", "FG" }, new[] { "Q", "1" }, new[] { "P", "" }, new[] { "E", "" } })
                    DirectFormTests.Scan(frm, scan[0], scan[1]);
            });
            // Run's delegate returns no call, so the newest INVTBF in the server's record is
            // taken.
            call = server.Received().SelectNodes("//Call[@BusinessObject='INVTBF']").Cast<XmlElement>().Last();
            Assert.Equal("RM", Text(call, "XMLParameters", "//ComponentWarehouseToIssueFrom"));
        }

        [Fact]
        public void BinTransferPostsToTheSecondBin()
        {
            Open(gclsInfo.eProgram.eBinTransfer);
            // Two B pairs: the first fills B1 as the source bin, the second B2 as the destination,
            // which is the one checked.
            XmlElement call = server.Posted(My.MyProject.Forms.frmBinTransfer, "INVTMB", "W", "FG", "S", "A100", "B", "B1", "B", "B2", "Q", "1");
            Assert.Equal("A100", Text(call, "XMLIn", "//PostInvBinTransfers/Item/StockCode"));
            Assert.Equal("B2", Text(call, "XMLIn", "//Item/ToBin"));
            Assert.Equal(1m, Number(call, "//Item/Quantity"));
        }

        [Fact]
        public void JobIssuePostsTheMaterialToTheJob()
        {
            Open(gclsInfo.eProgram.eIssues);
            XmlElement call = server.Posted(My.MyProject.Forms.frmJobIssues, "WIPTMI", "J", "J00001", "S", "A100", "W", "FG", "Q", "1");
            Assert.Equal("J00001", Text(call, "XMLIn", "//PostMaterial/Item/Job"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(1m, Number(call, "//Item/QtyIssued"));
            // A bin restricted to its default leaves the screen without a bin field; it issues from that bin.
            Open(gclsInfo.eProgram.eIssues);
            // Applied after Open so the settings reach the freshly opened screen; the scans give
            // no bin, yet the call must name A-01.
            Settings("<JobIssues BinFlag=\"Restrict\" BinDefault=\"A-01\"/>");
            call = server.Posted(My.MyProject.Forms.frmJobIssues, "WIPTMI", "J", "J00001", "S", "A100", "W", "FG", "Q", "1");
            Assert.Equal("A-01", Text(call, "XMLIn", "//Item/Bins/BinLocation"));
        }

        [Fact]
        public void JobAllocationPostsTheMaterialRequiredByTheJob()
        {
            Open(gclsInfo.eProgram.eTickets);
            XmlElement call = server.Posted(My.MyProject.Forms.frmJobAllocations, "WIPTJM", "J", "J00001", "S", "A100", "W", "FG", "Q", "1");
            Assert.Equal("J00001", Text(call, "XMLIn", "//PostMaterialAllocations/Item/Job"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(1m, Number(call, "//Item/QtyReqd"));
        }

        [Fact]
        public void StockTakePostsTheQuantityCounted()
        {
            Open(gclsInfo.eProgram.eDirectStockTake);
            XmlElement call = server.Posted(My.MyProject.Forms.frmDirectStockTake, "INVTSC", "W", "FG", "S", "A100", "Q", "5");
            Assert.Equal("FG", Text(call, "XMLParameters", "//Key/WarehouseCode"));
            Assert.Equal("A100", Text(call, "XMLIn", "//StockTakeDetail/Item/StockCode"));
            Assert.Equal(5m, Number(call, "//Item/QtyCaptured"));
        }

        // Scan Entry's box takes the focus and, under Mono, gives the stock code no focus back; a code
        // entered in the box, plain or with its field's code, or read by the scanner after the box is
        // cancelled, is still checked on moving on, as a scan into the focused field is.
        [Theory]
        [InlineData("A100")]
        [InlineData("<S>A100")]
        [InlineData("")]
        public void StockTakeChecksAStockCodeScannedAfterScanEntry(string entered)
        {
            Open(gclsInfo.eProgram.eDirectStockTake);
            // Serials on and an Intermec reader started, so the screen has a serial box and a
            // scanner path that feeds it.
            Settings("<Option Serials=\"Yes\"/>");
            GlobalInfo.Info.setScannerType = "Intermec";
            Scanning.InitReader();
            clsFrmDirectStockTake frm = My.MyProject.Forms.frmDirectStockTake;
            InputForm input = My.MyProject.Forms.InputForm;
            bool serialEnabled = true;
            // Stands in for the user: the moment InputForm shows, its box gets the case's text and
            // OK is pressed. It is detached after the run so later InputForm uses are not answered
            // the same way.
            EventHandler shown = delegate { input.tbInput.Text = entered; input.btnOk.PerformClick(); };
            input.Shown += shown;
            DirectFormTests.Run(frm, delegate
            {
                DirectFormTests.Raise(frm, "OnActivated");
                DirectFormTests.Scan(frm, "W", "FG");
                Application.DoEvents();
                frm.ContextMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Scan Entry").PerformClick();
                // With nothing typed in the box, the code has to arrive as a scan instead; the
                // assertion checks that Trigger delivered it.
                if (entered == string.Empty) Assert.True(Intermec.DataCollection2.BarcodeReader.Trigger("A100"));
                Application.DoEvents();
                // Read before exiting: a disabled serial box shows the code A100 was checked on
                // moving on, which is the same result in all three cases.
                serialEnabled = frm.tbSerial.Enabled;
                DirectFormTests.Scan(frm, "E", string.Empty);
            });
            input.Shown -= shown;
            // The reader is stopped after the form closes, mirroring InitReader above.
            Scanning.TermReader();
            DirectFormTests.Stop();
            Assert.False(serialEnabled);
        }

        [Fact]
        public void SOAllocationReleasesTheBackOrderOfTheOrderLine()
        {
            Open(gclsInfo.eProgram.eSOAllocations);
            XmlElement call = server.Posted(My.MyProject.Forms.clsFrmSOAllocations, "SORTBO", "O", "100", "S", "A100", "Q", "2");
            Assert.EndsWith("100", Text(call, "XMLIn", "//Item/SalesOrder"));
            Assert.Equal("1", Text(call, "XMLIn", "//Item/SalesOrderLine"));
            Assert.Equal(2m, Number(call, "//Item/Quantity"));
        }

        // Leaving the stock code for the serial box disables the box for a code without serials;
        // the focus moves on, so what is typed next is the quantity.
        [Fact]
        public void SOAllocationTypesTheQuantityPastTheSerialBoxItDisables()
        {
            Open(gclsInfo.eProgram.eSOAllocations);
            Settings("<Option Serials=\"Yes\"/>");
            clsFrmSOAllocations frm = My.MyProject.Forms.clsFrmSOAllocations;
            string typedInto = null;
            DirectFormTests.Run(frm, delegate
            {
                Application.DoEvents();
                frm.tbSO.Focus();
                frm.tbSO.Text = "100";
                frm.be.Focus();
                Application.DoEvents();
                frm.be.Text = "A100";
                // Entering tbSerial, whose code has no serials, should push the focus on, so
                // ActiveControl is captured after DoEvents lets that happen.
                frm.tbSerial.Focus();
                Application.DoEvents();
                typedInto = frm.ActiveControl.Name;
                frm.ActiveControl.Text = "2";
                DirectFormTests.Scan(frm, "P", string.Empty);
                DirectFormTests.Scan(frm, "E", string.Empty);
            });
            DirectFormTests.Stop();
            Assert.Equal("tbQty", typedInto);
            XmlElement call = server.Received().SelectNodes("//Call[@BusinessObject='SORTBO']").Cast<XmlElement>().Last();
            Assert.Equal(2m, Number(call, "//Item/Quantity"));
            // No serial number element may appear, since the serial box was passed over.
            Assert.Null(Text(call, "XMLIn", "//SerialNumber"));
        }

        [Fact]
        public void SOTransferMovesTheShipQuantityFromTheSetWarehouse()
        {
            Open(gclsInfo.eProgram.eSOTransfer);
            Settings("<SOTransfers FromWarehouse=\"RM\"/>");
            // Only the order is scanned: warehouse RM comes from the settings, while FG, B200 and
            // quantity 4 come from order 101 as the server returns it.
            XmlElement call = server.Posted(My.MyProject.Forms.clsFrmSOTransfers, "INVTMO", "O", "101");
            Assert.Equal("RM", Text(call, "XMLIn", "//Item/FromWarehouse"));
            Assert.Equal("FG", Text(call, "XMLIn", "//Item/ToWarehouse"));
            Assert.Equal("B200", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(4m, Number(call, "//Item/Quantity"));
        }

        [Fact]
        public void ShipmentReleasePostsTheAnswersToItsQuestions()
        {
            Open(gclsInfo.eProgram.eShipmentRelease);
            Settings("<SRL StatusOpen=\"Yes\"/>", "<Release Counter=\"1\" Line=\"TRL\" Question=\"Trailer:\"/>");
            clsFrmShipmentRelease frm = My.MyProject.Forms.FrmShipmentRelease;
            // As shipment loading hands its shipment on: looked up on opening, closed by the post.
            frm.SetShipment("1");
            XmlElement call = server.Posted(frm, "EDISRB", "tbTRL", "T-42");
            Assert.DoesNotContain("Invalid shipment status : Open", DirectFormTests.Boxes);
            // Leading zeros are trimmed because the shipment may be padded in the call.
            Assert.Equal("1", Text(call, "XMLIn", "//Item/Shipment").TrimStart('0'));
            Assert.Equal("TRL", Text(call, "XMLIn", "//Question/Line"));
            Assert.Equal("T-42", Text(call, "XMLIn", "//Question/Response"));
        }

        [Fact]
        public void CustomFormPostsItsFieldsToItsFunction()
        {
            Open((gclsInfo.eProgram)1000);
            // File.Copy without overwrite throws if CustomForms.xml already exists in ResourceDir;
            // LoadCustomForms must run after the copy to pick it up.
            File.Copy(Path.Combine(DemoStartTests.DemoFolder(), "Data", "Resources", "CustomForms.xml"), gmdlMain.ResourceDir + "CustomForms.xml");
            gmdlMain.LoadCustomForms();
            // Index 0 is the first custom form loaded from that file.
            clsFrmCustom frm = My.MyProject.Forms.clsFrmCustom(0);
            // This screen sets itself up on its first activation, which a window manager gives it.
            frm.Shown += delegate { typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frm, new object[] { EventArgs.Empty }); };
            // The fields are given by control name, tbStock and tbNote, and come back in XMLIn
            // under the names Stock and Note alongside the form's Function.
            XmlElement call = server.Posted(frm, "EDIQCV", "tbStock", "A100", "tbNote", "count again");
            Assert.Equal("StockNote", Text(call, "XMLIn", "//Function"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Stock"));
            Assert.Equal("count again", Text(call, "XMLIn", "//Note"));
        }
    }
}
