using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    /// <summary>
    /// The stock and order transaction screens, opened as the run loop opens them, posting to the
    /// ERP stand-in through the program's WCF client.
    /// </summary>
    public class StockScreenTests : IClassFixture<SysproServerFixture>
    {
        readonly SysproServerFixture server;

        public StockScreenTests(SysproServerFixture server)
        {
            this.server = server;
        }

        void Open(gclsInfo.eProgram program)
        {
            DirectFormTests.Start();
            server.ConnectScreens();
            GlobalInfo.gblProgram = program;
            GlobalInfo.Info.Program = program;
            GlobalInfo.Info.Read();
            GlobalInfo.OpenDatabases(false);
        }

        /// <summary>Runs the scans on the screen, posts, closes it, and returns the last post of the business object.</summary>
        XmlElement Posted(DirectForm frm, string bo, params string[] scans)
        {
            return Posted(frm, bo, null, scans);
        }

        /// <summary>The same, with fields typed (name, text) after the scans.</summary>
        XmlElement Posted(DirectForm frm, string bo, string[] typed, params string[] scans)
        {
            DirectFormTests.Run(frm, delegate
            {
                for (int i = 0; i < scans.Length; i += 2)
                    DirectFormTests.Scan(frm, scans[i], scans[i + 1]);
                for (int i = 0; typed != null && i < typed.Length; i += 2)
                    frm.Controls.Find(typed[i], true)[0].Text = typed[i + 1];
                DirectFormTests.Scan(frm, "P", string.Empty);
                DirectFormTests.Scan(frm, "E", string.Empty);
            });
            DirectFormTests.Stop();
            var call = server.Received().SelectNodes("//Call[@BusinessObject='" + bo + "']").Cast<XmlElement>().LastOrDefault();
            Assert.True(call != null, string.Join(" / ", DirectFormTests.Boxes));
            return call;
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

        static string Text(XmlElement call, string part, string path)
        {
            var doc = new XmlDocument();
            doc.LoadXml(call[part].InnerText);
            return doc.SelectSingleNode(path)?.InnerText;
        }

        static decimal Number(XmlElement call, string path)
        {
            return decimal.Parse(Text(call, "XMLIn", path), CultureInfo.InvariantCulture);
        }

        [Fact]
        public void AdjustmentIsNotPostedAsAPhysicalCount()
        {
            Open(gclsInfo.eProgram.eAdjustments);
            XmlElement call = Posted(My.MyProject.Forms.frmAdjustments, "INVTMA", "W", "FG", "S", "A100", "Q", "2");
            Assert.Equal("N", Text(call, "XMLParameters", "//PhysicalCount"));
            Assert.Equal("FG", Text(call, "XMLIn", "//Item/Warehouse"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(2m, Number(call, "//Item/Quantity"));
        }

        [Fact]
        public void PhysicalPostsAnAdjustmentAsAPhysicalCount()
        {
            Open(gclsInfo.eProgram.ePhysicals);
            XmlElement call = Posted(My.MyProject.Forms.frmPhysicals, "INVTMA", "W", "FG", "S", "A100", "Q", "5");
            Assert.Equal("Y", Text(call, "XMLParameters", "//PhysicalCount"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(5m, Number(call, "//Item/Quantity"));
        }

        [Fact]
        public void ExpensePostsAnExpenseIssue()
        {
            Open(gclsInfo.eProgram.eExpenses);
            XmlElement call = Posted(My.MyProject.Forms.frmExpenses, "INVTME", "W", "FG", "S", "A100", "Q", "1");
            Assert.Equal("FG", Text(call, "XMLIn", "//PostInvExpenseIssues/Item/Warehouse"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(1m, Number(call, "//Item/Quantity"));
        }

        [Fact]
        public void ReceiptPostsAReceipt()
        {
            Open(gclsInfo.eProgram.eReceipts);
            XmlElement call = Posted(My.MyProject.Forms.frmReceipts, "INVTMR", "W", "FG", "S", "A100", "Q", "3");
            Assert.Equal("FG", Text(call, "XMLIn", "//PostInvReceipts/Item/Warehouse"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(3m, Number(call, "//Item/Quantity"));
        }

        [Fact]
        public void BackFlushPostsTheStockForTheJob()
        {
            Open(gclsInfo.eProgram.eBackflush);
            XmlElement call = Posted(My.MyProject.Forms.frmBackFlush, "INVTBF", "J", "J00001", "S", "A100", "W", "FG", "Q", "1");
            Assert.Equal("FG", Text(call, "XMLIn", "//PostInvBackflushing/Item/Warehouse"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(1m, Number(call, "//Item/Quantity"));
        }

        [Fact]
        public void BinTransferPostsToTheSecondBin()
        {
            Open(gclsInfo.eProgram.eBinTransfer);
            XmlElement call = Posted(My.MyProject.Forms.frmBinTransfer, "INVTMB", "W", "FG", "S", "A100", "B", "B1", "B", "B2", "Q", "1");
            Assert.Equal("A100", Text(call, "XMLIn", "//PostInvBinTransfers/Item/StockCode"));
            Assert.Equal("B2", Text(call, "XMLIn", "//Item/ToBin"));
            Assert.Equal(1m, Number(call, "//Item/Quantity"));
        }

        [Fact]
        public void JobIssuePostsTheMaterialToTheJob()
        {
            Open(gclsInfo.eProgram.eIssues);
            XmlElement call = Posted(My.MyProject.Forms.frmJobIssues, "WIPTMI", "J", "J00001", "S", "A100", "W", "FG", "Q", "1");
            Assert.Equal("J00001", Text(call, "XMLIn", "//PostMaterial/Item/Job"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(1m, Number(call, "//Item/QtyIssued"));
        }

        [Fact]
        public void JobAllocationPostsTheMaterialRequiredByTheJob()
        {
            Open(gclsInfo.eProgram.eTickets);
            XmlElement call = Posted(My.MyProject.Forms.frmJobAllocations, "WIPTJM", "J", "J00001", "S", "A100", "W", "FG", "Q", "1");
            Assert.Equal("J00001", Text(call, "XMLIn", "//PostMaterialAllocations/Item/Job"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(1m, Number(call, "//Item/QtyReqd"));
        }

        [Fact]
        public void StockTakePostsTheQuantityCounted()
        {
            Open(gclsInfo.eProgram.eDirectStockTake);
            XmlElement call = Posted(My.MyProject.Forms.frmDirectStockTake, "INVTSC", "W", "FG", "S", "A100", "Q", "5");
            Assert.Equal("FG", Text(call, "XMLParameters", "//Key/WarehouseCode"));
            Assert.Equal("A100", Text(call, "XMLIn", "//StockTakeDetail/Item/StockCode"));
            Assert.Equal(5m, Number(call, "//Item/QtyCaptured"));
        }

        [Fact]
        public void SOAllocationReleasesTheBackOrderOfTheOrderLine()
        {
            Open(gclsInfo.eProgram.eSOAllocations);
            XmlElement call = Posted(My.MyProject.Forms.clsFrmSOAllocations, "SORTBO", "O", "100", "S", "A100", "Q", "2");
            Assert.EndsWith("100", Text(call, "XMLIn", "//Item/SalesOrder"));
            Assert.Equal("1", Text(call, "XMLIn", "//Item/SalesOrderLine"));
            Assert.Equal(2m, Number(call, "//Item/Quantity"));
        }

        [Fact]
        public void SOTransferMovesTheShipQuantityFromTheSetWarehouse()
        {
            Open(gclsInfo.eProgram.eSOTransfer);
            Settings("<SOTransfers FromWarehouse=\"RM\"/>");
            XmlElement call = Posted(My.MyProject.Forms.clsFrmSOTransfers, "INVTMO", "O", "101");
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
            XmlElement call = Posted(frm, "EDISRB", typed: new[] { "tbTRL", "T-42" });
            Assert.DoesNotContain("Invalid shipment status : Open", DirectFormTests.Boxes);
            Assert.Equal("1", Text(call, "XMLIn", "//Item/Shipment").TrimStart('0'));
            Assert.Equal("TRL", Text(call, "XMLIn", "//Question/Line"));
            Assert.Equal("T-42", Text(call, "XMLIn", "//Question/Response"));
        }

        [Fact]
        public void CustomFormPostsItsFieldsToItsFunction()
        {
            Open((gclsInfo.eProgram)1000);
            File.Copy(Path.Combine(DemoStartTests.DemoFolder(), "Data", "Resources", "CustomForms.xml"), gmdlMain.ResourceDir + "CustomForms.xml");
            gmdlMain.LoadCustomForms();
            clsFrmCustom frm = My.MyProject.Forms.clsFrmCustom(0);
            // This screen sets itself up on its first activation, which a window manager gives it.
            frm.Shown += delegate { typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frm, new object[] { EventArgs.Empty }); };
            XmlElement call = Posted(frm, "EDIQCV", typed: new[] { "tbStock", "A100", "tbNote", "count again" });
            Assert.Equal("StockNote", Text(call, "XMLIn", "//Function"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Stock"));
            Assert.Equal("count again", Text(call, "XMLIn", "//Note"));
        }
    }
}
