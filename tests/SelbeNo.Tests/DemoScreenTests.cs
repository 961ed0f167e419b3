using System;
using System.Linq;
using System.Reflection;
using System.Xml;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    /// <summary>
    /// Screens opened as the run loop opens them on the demo start: the demo back end answers from
    /// the shipped Demo_&lt;BO&gt;.xml files and the history database keeps what each job posted.
    /// </summary>
    public class DemoScreenTests
    {
        internal static void Open(gclsInfo.eProgram program)
        {
            DemoStartTests.StartFolder();
            gmdlMain.CurrentForm = string.Empty;
            gmdlMain.LoadImages();
            // Global.ini of the demo start: demo=yes, history=yes.
            Assert.True(gmdlMain.InitializeSystem());
            GlobalInfo.Info.WebServices = "http://127.0.0.1/";
            GlobalInfo.Info.InitializeSyspro();
            GlobalInfo.gblProgram = program;
            GlobalInfo.Info.Program = program;
            GlobalInfo.Info.Read();
            GlobalInfo.OpenDatabases(false);
        }

        /// <summary>Runs the screen from the demo start, then closes the system.</summary>
        internal static void Run(DirectForm frm, Action Steps, Action Show = null)
        {
            string cwd = Environment.CurrentDirectory;
            try
            {
                DirectFormTests.Run(frm, Steps, Show);
            }
            finally
            {
                GlobalInfo.StoreHistory = false;
                GlobalInfo.HistoryDB.Close();
                DirectFormTests.Stop();
                DemoStartTests.Reset(cwd);
            }
        }

        /// <summary>What the history database keeps as posted to the business object, or null.</summary>
        internal static XmlDocument Posted(string bo)
        {
            if (!GlobalInfo.HistoryLog.Lookup(bo)) { return null; }
            var doc = new XmlDocument();
            doc.LoadXml(GlobalInfo.HistoryLog.XMLIn);
            return doc;
        }

        static void Scans(DirectForm frm, params string[] scans)
        {
            for (int i = 0; i < scans.Length; i += 2)
                DirectFormTests.Scan(frm, scans[i], scans[i + 1]);
        }

        // The auto-issue's lot dialog closes by itself; back on the screen the job and quantity
        // are still there for the receipt.
        [Fact]
        public void JobReceiptPostsTheJobAfterTheAutoIssue()
        {
            Open(gclsInfo.eProgram.eJobReceipt);
            XmlDocument issue = null, receipt = null;
            bool busy = true;
            clsFrmJobReceipts frm = My.MyProject.Forms.clsFrmJobReceipts;
            Run(frm, delegate
            {
                Scans(frm, "J", "J00001", "Q", "4", "P", "");
                // The auto-issue's "Issuing material" is hidden again once the post is done.
                busy = frm.msg.Visible;
                Scans(frm, "E", "");
                issue = Posted("WIPTMI");
                receipt = Posted("WIPTJR");
            });

            Assert.True(receipt != null, string.Join(" / ", DirectFormTests.Boxes));
            Assert.Equal("J00001", receipt.SelectSingleNode("//Item/Job").InnerText);
            Assert.Equal("4", receipt.SelectSingleNode("//Item/Quantity").InnerText);
            Assert.Equal("B200", issue.SelectSingleNode("//Item/StockCode").InnerText);
            Assert.False(busy);

            // The demo answers no default bins of the warehouse: that is reported, and the issue
            // and the receipt still post.
            Open(gclsInfo.eProgram.eJobReceipt);
            GlobalInfo.Info.SaveInfo("IssueUseWhseBin", gclsInfo.eProgram.eJobReceipt, "Yes");
            frm = My.MyProject.Forms.clsFrmJobReceipts;
            receipt = null;
            Run(frm, delegate
            {
                Scans(frm, "J", "J00001", "Q", "4", "P", "", "E", "");
                receipt = Posted("WIPTJR");
            });
            Assert.Single(DirectFormTests.Boxes);
            Assert.True(receipt != null);
        }

        [Fact]
        public void KitIssuePostsTheMaterialTheJobNeeds()
        {
            Open(gclsInfo.eProgram.eKitIssues);
            XmlDocument issue = null;
            clsFrmKitIssues frm = My.MyProject.Forms.clsFrmKitIssues;
            Run(frm, delegate
            {
                Scans(frm, "J", "J00001", "Q", "2", "P", "", "E", "");
                issue = Posted("WIPTMI");
            });

            Assert.True(issue != null, string.Join(" / ", DirectFormTests.Boxes));
            Assert.Equal("J00001", issue.SelectSingleNode("//Item/Job").InnerText);
            Assert.Equal("B200", issue.SelectSingleNode("//Item/StockCode").InnerText);
        }

        // The demo recommends a bin for the receipt, with no message to answer.
        [Fact]
        public void PurchaseOrderReceiptPostsWithTheRecommendedBin()
        {
            Open(gclsInfo.eProgram.eDirectReceipt);
            XmlDocument receipt = null;
            clsFrmDirectReceiving frm = My.MyProject.Forms.frmDirectReceiving;
            Run(frm, delegate
            {
                Scans(frm, "O", "P00001", "W", "WH1", "S", "A100", "Q", "5", "P", "", "E", "");
                receipt = Posted("PORTOR");
            });

            Assert.Empty(DirectFormTests.Boxes);
            Assert.Equal("P00001", receipt.SelectSingleNode("//Receipt/PurchaseOrder").InnerText);
            Assert.Equal("A100", receipt.SelectSingleNode("//Receipt/StockCode").InnerText);
            Assert.Equal("5", receipt.SelectSingleNode("//Receipt/Quantity").InnerText);
        }

        // With open shipments loaded and their release asked for, leaving the release dialog
        // leaves the loading screen current: the next shipment is looked up.
        [Fact]
        public void ShipmentLoadingLooksUpTheNextShipmentAfterTheRelease()
        {
            Open(gclsInfo.eProgram.eShipmentLoading);
            GlobalInfo.Info.SaveInfo("StatusOpen", gclsInfo.eProgram.eShipLoading, "Yes");
            GlobalInfo.Info.SaveInfo("Release", gclsInfo.eProgram.eShipLoading, "Questions");
            // A new screen reads the settings on its load.
            My.MyProject.Forms.FrmShipmentLoading = null;
            clsFrmShipmentLoading frm = My.MyProject.Forms.FrmShipmentLoading;
            clsFrmShipmentRelease release = My.MyProject.Forms.FrmShipmentRelease;
            System.Windows.Forms.Timer exit = new System.Windows.Forms.Timer();
            exit.Interval = 100;
            exit.Tick += delegate { if (release.Visible) { DirectFormTests.Scan(release, "E", ""); } };
            bool loaded = false;
            string[] next = null;
            Run(frm, delegate
            {
                Scans(frm, "", "1", "", "SSCC012345000004711");
                exit.Start();
                Scans(frm, "P", "");
                exit.Stop();
                loaded = GlobalInfo.HistoryLog.Lookup("EDISLB");
                Scans(frm, "", "1");
                next = frm.lbList.Items.Cast<string>().ToArray();
                Scans(frm, "E", "");
            });
            My.MyProject.Forms.FrmShipmentLoading = null;

            Assert.True(loaded, string.Join(" / ", DirectFormTests.Boxes));
            Assert.Equal(new[] { "SSCC012345000004711" }, next);
            // From the release dialog, whose statuses are not set.
            Assert.Equal(new[] { "Invalid shipment status : Open" }, DirectFormTests.Boxes);
        }

        // A start that finds no Data/Resources/CustomForms.xml (Services > Updates > Clear > All
        // deletes it, and the demo's file list brings none) loads no custom forms: the run loop
        // refuses the demo's Stock Note (1000) and goes back to the menu.
        [Fact]
        public void CustomProgramWithoutItsFileIsRefused()
        {
            Open((gclsInfo.eProgram)1000);
            GlobalInfo.gblCustomForms = null;
            GlobalInfo.gblCustomFormsLoaded = false;
            // Straight to the program, as after the menu.
            gmdlMain.ExitToProgramForm = false;
            try
            {
                Run(My.MyProject.Forms.clsFrmCustom(0), delegate { }, () =>
                    typeof(clsFrmRunLoop).GetMethod("ProgramRunning", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new clsFrmRunLoop(), null));
            }
            finally
            {
                gmdlMain.ExitToProgramForm = true;
            }

            Assert.Equal(new[] { "Custom forms not loaded" }, DirectFormTests.Boxes);
        }

        // The demo settings load no shipment status: the shipment is refused once, and the
        // screen can still be left.
        [Fact]
        public void RefusedShipmentIsReportedOnce()
        {
            Open(gclsInfo.eProgram.eShipmentLoading);
            clsFrmShipmentLoading frm = My.MyProject.Forms.FrmShipmentLoading;
            Run(frm, delegate
            {
                Scans(frm, "", "1");
                System.Threading.Thread.Sleep(500);
                System.Windows.Forms.Application.DoEvents();
                Scans(frm, "E", "");
            });

            Assert.Equal(new[] { "Invalid shipment status : Open" }, DirectFormTests.Boxes);
        }

        // With the default quantity not One, the quantity posted is emptied for the next line.
        [Fact]
        public void DocumentPostLeavesNoQuantityForTheNextLine()
        {
            Open(gclsInfo.eProgram.eDocuments);
            XmlDocument print = null;
            string left = null;
            clsFrmDocuments frm = My.MyProject.Forms.frmDocuments;
            Run(frm, delegate
            {
                frm.Controls.Find("tbDocumentCode", true).Single().Text = "DOC1";
                Scans(frm, "W", "WH1", "S", "A100", "Q", "3", "P", "");
                print = Posted("EDISCL");
                left = frm.tbQuantity.Text;
                Scans(frm, "E", "");
            });

            Assert.True(print != null, string.Join(" / ", DirectFormTests.Boxes));
            Assert.Equal(string.Empty, left);
        }

        // A warehouse with bins is refused and emptied, so leaving it again asks nothing; the
        // demo's warehouse without bins is counted.
        [Fact]
        public void PhysicalCountsInTheWarehouseWithoutBins()
        {
            Open(gclsInfo.eProgram.ePhysicals);
            // As the demo settings and the warehouse list download give them.
            GlobalInfo.Info.Bins = true;
            Assert.True(gmdlWarehouses.UpdateWarehouseList());
            XmlDocument count = null;
            clsFrmPhysicals frm = My.MyProject.Forms.frmPhysicals;
            Run(frm, delegate
            {
                System.Windows.Forms.Control stock = frm.Controls.Find("tbStock", true).Single();
                foreach (string wh in new[] { "WH1", "", "WH3" })
                {
                    frm.bd.Focus();
                    if (wh.Length > 0) { frm.bd.Text = wh; }
                    stock.Focus();
                    System.Windows.Forms.Application.DoEvents();
                }
                Scans(frm, "S", "A100", "Q", "5", "P", "");
                count = Posted("INVTMA");
                Scans(frm, "E", "");
            });

            Assert.Equal(new[] { "Physicals not allowed on multi-bin warehouses" }, DirectFormTests.Boxes);
            Assert.Equal("WH3", count.SelectSingleNode("//Item/Warehouse").InnerText);
            Assert.Equal("5", count.SelectSingleNode("//Item/Quantity").InnerText);
        }
    }
}
