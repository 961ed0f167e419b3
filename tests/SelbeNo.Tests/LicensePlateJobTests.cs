/*
 * Drives each license plate screen against the SysproServerFixture and checks what was posted to
 * it. Run starts the system in a fresh data folder, connects the screens, turns bins on, and notes
 * how many calls the server had already received. It then opens the screen modally, plays the
 * steps, and ends with an Exit scan. Posts, Call and Calls read only the calls after that mark.
 * Text, imported from the fixture, reads a node from a call's XMLIn or XMLParameters. Demo tests
 * open screens through DemoScreenTests and read posts while the screen is still up.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using SelbeNo;
using Xunit;
using static SelbeNo.Tests.SysproServerFixture;

namespace SelbeNo.Tests
{
    /// <summary>
    /// The license plate jobs, each screen opened as the run loop opens it, its plates looked up on
    /// the ERP stand-in (plates 1 and 2 in FG bin A1, plate 3 on plate 1, plate 4 in RM) and its posts checked there.
    /// </summary>
    public class LicensePlateJobTests : IClassFixture<SysproServerFixture>
    {
        /// <summary>
        /// The fixture is shared by every test of the class, so its log of received calls keeps
        /// growing across tests.
        /// </summary>
        readonly SysproServerFixture server;
        /// <summary>
        /// The number of calls received before this test's screen opened. xUnit makes a new
        /// instance for each test, and a second Run in the same test resets it.
        /// </summary>
        int seen;

        public LicensePlateJobTests(SysproServerFixture server)
        {
            this.server = server;
        }

        /// <summary>Opens the screen of the program on the stand-in, runs the steps, posts, and closes it.</summary>
        void Run(gclsInfo.eProgram program, Func<DirectForm> form, Action<DirectForm> steps)
        {
            // Every run gets a new data folder, so settings saved with SaveInfo in one test do not
            // reach the next.
            DirectFormTests.Start();
            try
            {
                server.ConnectScreens();
                // A site that keeps stock in bins.
                GlobalInfo.Info.Bins = true;
                GlobalInfo.gblProgram = program;
                // Taken before form() runs, so calls made while the screen is created or loaded
                // count as this test's.
                seen = server.Received().SelectNodes("//Call").Count;
                // The factory can save settings first, as several tests do, because the info
                // database is open by now.
                DirectForm frm = form();
                DirectFormTests.Run(frm, delegate
                {
                    steps(frm);
                    // The Exit scan closes the screen; DirectFormTests.Run fails if it is still
                    // open after ten seconds.
                    DirectFormTests.Scan(frm, "E", string.Empty);
                });
                // The next test of the screen opens a new one.
                frm.Dispose();
            }
            finally
            {
                // In finally, so the info database is closed even when a step or the run itself
                // throws.
                DirectFormTests.Stop();
            }
        }

        /// <summary>
        /// Takes code and data pairs: "1", "2", "S", "B200" scans code 1 with data 2, then code S
        /// with data B200. An odd count throws at scans[i + 1].
        /// </summary>
        static void Scans(DirectForm frm, params string[] scans)
        {
            for (int i = 0; i < scans.Length; i += 2)
                DirectFormTests.Scan(frm, scans[i], scans[i + 1]);
        }

        /// <summary>
        /// The post scan comes after every pair has been scanned.
        /// </summary>
        static void ScansAndPost(DirectForm frm, params string[] scans)
        {
            Scans(frm, scans);
            DirectFormTests.Scan(frm, "P", string.Empty);
        }

        /// <summary>The posts of this test, in order, as business object names.</summary>
        string[] Posts()
        {
            // The calls come back in document order, so Skip(seen) leaves just this test's calls.
            return server.Received().SelectNodes("//Call").Cast<XmlElement>().Skip(seen).Select(c => c.GetAttribute("BusinessObject")).ToArray();
        }

        /// <summary>The last post of the business object in this test.</summary>
        XmlElement Call(string bo)
        {
            // When the same object is posted more than once, the last call wins. The failure
            // message lists this test's posts and message boxes.
            var call = server.Received().SelectNodes("//Call").Cast<XmlElement>().Skip(seen).LastOrDefault(c => c.GetAttribute("BusinessObject") == bo);
            Assert.True(call != null, bo + " not posted; posts: " + string.Join(",", Posts()) + "; boxes: " + string.Join(" / ", DirectFormTests.Boxes));
            return call;
        }

        /// <summary>The posts of the business object in this test, in order.</summary>
        XmlElement[] Calls(string bo)
        {
            // Returns an empty array when the object was never posted, which is how refusals are
            // checked.
            return server.Received().SelectNodes("//Call").Cast<XmlElement>().Skip(seen).Where(c => c.GetAttribute("BusinessObject") == bo).ToArray();
        }

        static decimal Number(string s)
        {
            // Invariant culture, so "-4" or "3.000" parse the same on any machine. Decimal
            // equality then treats 3.000 as 3.
            return decimal.Parse(s, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void CheckRemovesThePlateMissingFromTheParent()
        {
            // Plate 2 is scanned though not on plate 1; plate 3 is on plate 1 but not scanned.
            Run(gclsInfo.eProgram.eLPCheck, () => My.MyProject.Forms.clsFrmLPCheck, frm =>
            {
                // Plate 1 is scanned as the parent, then plate 2 as a child.
                ScansAndPost(frm, "1", "1", "1", "2");
                // The button is reached through a non-public property, not a field.
                Button accept = (Button)frm.GetType().GetProperty("btnAccept", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(frm);
                // Returns after five seconds even if the button never becomes enabled; the click
                // below is raised either way.
                WaitFor(() => accept.Enabled);
                // Accept sits under the list, off the panel in view; its click is raised directly.
                typeof(Button).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(accept, new object[] { EventArgs.Empty });
                Application.DoEvents();
            });
            // The check reports its problems and then posts them. Plate 3 is removed from parent
            // 1, A100 is adjusted by -4, and plate 3's master is posted.
            Assert.Contains("Problems with plate check found", DirectFormTests.Boxes);
            XmlElement remove = Call("EDILPD");
            Assert.Equal("Remove", Text(remove, "XMLParameters", "//Action"));
            Assert.EndsWith("1", Text(remove, "XMLIn", "//ParentPlate"));
            Assert.EndsWith("3", Text(remove, "XMLIn", "//Item/Plate"));
            XmlElement adjust = Call("INVTMA");
            Assert.Equal("A100", Text(adjust, "XMLIn", "//Item/StockCode"));
            Assert.Equal(-4m, Number(Text(adjust, "XMLIn", "//Item/Quantity")));
            XmlElement master = Call("EDILPM");
            Assert.EndsWith("3", Text(master, "XMLIn", "//LicensePlate/Plate"));
            // last() picks the final Status element of the plate, the one that must read I.
            Assert.Equal("I", Text(master, "XMLIn", "//LicensePlate/Status[last()]"));
        }

        [Fact]
        public void BinTransferMovesThePlateToTheNewBin()
        {
            // Plate 2 starts in bin A1 and is moved to A2.
            Run(gclsInfo.eProgram.eLPBinTransfer, () => My.MyProject.Forms.clsFrmLPBinTransfers, frm => ScansAndPost(frm, "1", "2", "B", "A2"));
            Call("INVTMB");
            XmlElement master = Call("EDILPM");
            Assert.EndsWith("2", Text(master, "XMLIn", "//LicensePlate/Plate"));
            Assert.Equal("A2", Text(master, "XMLIn", "//LicensePlate/Bin"));
        }

        [Fact]
        public void WarehouseTransferMovesThePlateToTheNewWarehouse()
        {
            Run(gclsInfo.eProgram.eLPWhseTransfer, () => My.MyProject.Forms.clsFrmLPWhseTransfers, frm =>
            {
                // A post refused for its empty warehouse leaves plate 1 off the list, so the next
                // post takes the plate then on screen.
                ScansAndPost(frm, "1", "1");
                // Plate 2 is scanned after the refused post. The warehouse and bin are typed into
                // nested fields, which All finds by name.
                Scans(frm, "1", "2");
                All(frm).First(c => c.Name == "tbWH").Text = "RM";
                All(frm).First(c => c.Name == "tbBin").Text = "R1";
                DirectFormTests.Scan(frm, "P", string.Empty);
            });
            Call("INVTMO");
            XmlElement master = Call("EDILPM");
            Assert.EndsWith("2", Text(master, "XMLIn", "//LicensePlate/Plate"));
            Assert.Equal("RM", Text(master, "XMLIn", "//LicensePlate/Warehouse"));
            Assert.Equal("R1", Text(master, "XMLIn", "//LicensePlate/Bin"));
        }

        [Theory]
        [InlineData(gclsInfo.eProgram.eLPAddPlate, "Move")]
        [InlineData(gclsInfo.eProgram.eLPDelPlate, "Remove")]
        [InlineData(gclsInfo.eProgram.eLPMerge, "Merge")]
        public void PlateOnPlateJobsPostThePlateWithTheirAction(gclsInfo.eProgram program, string action)
        {
            // Each program has its own screen property. Any program other than the first two gets
            // the merge screen.
            Func<DirectForm> form = () => program == gclsInfo.eProgram.eLPAddPlate ? (DirectForm)My.MyProject.Forms.clsFrmLPAddPlate
                : program == gclsInfo.eProgram.eLPDelPlate ? (DirectForm)My.MyProject.Forms.clsFrmLPDelPlate : My.MyProject.Forms.clsFrmLPMerge;
            // Plate 1 is scanned as the parent and plate 2 as the plate moved.
            Run(program, form, frm => ScansAndPost(frm, "1", "1", "1", "2"));
            XmlElement detail = Call("EDILPD");
            Assert.Equal(action, Text(detail, "XMLParameters", "//Action"));
            Assert.EndsWith("1", Text(detail, "XMLIn", "//ParentPlate"));
            Assert.EndsWith("2", Text(detail, "XMLIn", "//Item/Plate"));
        }

        [Fact]
        public void AddStockPostsTheStockPutOnThePlate()
        {
            // Plate 2 is the parent, and 3 of B200 are put on it.
            Run(gclsInfo.eProgram.eLPAddStock, () => My.MyProject.Forms.clsFrmLPAddStock, frm => ScansAndPost(frm, "1", "2", "S", "B200", "Q", "3"));
            XmlElement detail = Call("EDILPD");
            Assert.Equal("Move", Text(detail, "XMLParameters", "//Action"));
            Assert.EndsWith("2", Text(detail, "XMLIn", "//ParentPlate"));
            Assert.Equal("B200", Text(detail, "XMLIn", "//Item/StockCode"));
            Assert.Equal(3m, Number(Text(detail, "XMLIn", "//Item/Quantity")));
            // A post with the scan box repeating a listed line reports it and posts the list.
            Run(gclsInfo.eProgram.eLPAddStock, () => My.MyProject.Forms.clsFrmLPAddStock, frm =>
            {
                // The first run's line is added to the list with the Add button.
                Scans(frm, "1", "2", "S", "B200", "Q", "3");
                All(frm).OfType<Button>().First(b => b.Text == "Add").PerformClick();
                // The same stock and quantity are scanned again and then posted.
                ScansAndPost(frm, "S", "B200", "Q", "3");
            });
            // The array comparison asserts that exactly one message box appeared.
            Assert.Equal(new[] { "Already on the list" }, DirectFormTests.Boxes);
            // seen was reset by the second Run, so only this run's posts are counted. There is one
            // detail, with quantity 3: the repeat did not add to the line.
            Assert.Single(Calls("EDILPD"));
            Assert.Equal(3m, Number(Text(Call("EDILPD"), "XMLIn", "//Item/Quantity")));
        }

        [Fact]
        public void JobIssueIssuesThePlateToTheJob()
        {
            // The job is scanned before the plate.
            Run(gclsInfo.eProgram.eLPJobIssues, () => My.MyProject.Forms.clsFrmLPJobIssues, frm => ScansAndPost(frm, "J", "J00001", "1", "2"));
            Call("WIPTMI");
            XmlElement master = Call("EDILPM");
            Assert.Equal("Issue", Text(master, "XMLParameters", "//Action"));
            Assert.EndsWith("2", Text(master, "XMLIn", "//LicensePlate/Plate"));
            Assert.EndsWith("J00001", Text(master, "XMLIn", "//LicensePlate/Job"));
        }

        [Fact]
        public void AdjustmentAddsTheStockToThePlatesBin()
        {
            // Plate 2 sits in bin A1 on the server, and the adjustment's BinLocation must match
            // it.
            Run(gclsInfo.eProgram.eLPAdjustments, () => My.MyProject.Forms.clsFrmLPAdjustments, frm => ScansAndPost(frm, "1", "2", "S", "B200", "Q", "2"));
            XmlElement adjust = Call("INVTMA");
            Assert.Equal("B200", Text(adjust, "XMLIn", "//Item/StockCode"));
            Assert.Equal(2m, Number(Text(adjust, "XMLIn", "//Item/Quantity")));
            Assert.Equal("A1", Text(adjust, "XMLIn", "//Item/BinLocation"));
            XmlElement detail = Call("EDILPD");
            Assert.EndsWith("2", Text(detail, "XMLIn", "//ParentPlate"));
            Assert.Equal(2m, Number(Text(detail, "XMLIn", "//Item/Quantity")));
        }

        [Fact]
        public void VerifyAdjustsThePlateDownToTheCountedQuantity()
        {
            // Plate 4 holds 5 of A100 in RM; 2 are counted.
            Run(gclsInfo.eProgram.eLPVerify, () => My.MyProject.Forms.clsFrmLPVerify, frm => ScansAndPost(frm, "1", "4", "S", "A100", "Q", "2"));
            // The adjustment is the counted quantity minus the quantity held: 2 − 5 = -3.
            XmlElement adjust = Call("INVTMA");
            Assert.Equal("A100", Text(adjust, "XMLIn", "//Item/StockCode"));
            Assert.Equal(-3m, Number(Text(adjust, "XMLIn", "//Item/Quantity")));
            XmlElement detail = Call("EDILPD");
            // The plate's detail loses the same 3, posted as a positive quantity with the Remove
            // action.
            Assert.Equal("Remove", Text(detail, "XMLParameters", "//Action"));
            Assert.Equal(3m, Number(Text(detail, "XMLIn", "//Item/Quantity")));
        }

        [Fact]
        public void StockTakeTakesThePlate()
        {
            // Only plate 2 is scanned. The warehouse and stock code in the count come from what
            // the server holds for it.
            Run(gclsInfo.eProgram.eLPStockTakeBinSummary, () => My.MyProject.Forms.clsFrmLPStockTake, frm => ScansAndPost(frm, "1", "2"));
            XmlElement take = Call("INVTSC");
            Assert.Equal("FG", Text(take, "XMLIn", "//Item/WarehouseCode"));
            Assert.Equal("B200", Text(take, "XMLIn", "//Item/StockCode"));
            XmlElement master = Call("EDILPM");
            Assert.Equal("Take", Text(master, "XMLParameters", "//Action"));
            Assert.EndsWith("2", Text(master, "XMLIn", "//LicensePlate/Plate"));
        }

        [Fact]
        public void NegativeJobIssueReturnsThePlateFromTheJob()
        {
            // Plate 5 is issued to job J00001.
            Run(gclsInfo.eProgram.eLPJobIssuesNegative, () => My.MyProject.Forms.clsFrmLPJobIssuesNegative, frm => ScansAndPost(frm, "J", "J00001", "1", "5"));
            // Both the job's material issue and the plate's master update are posted.
            Call("WIPTMI");
            XmlElement master = Call("EDILPM");
            Assert.Equal("NegativeIssue", Text(master, "XMLParameters", "//Action"));
            Assert.EndsWith("5", Text(master, "XMLIn", "//LicensePlate/Plate"));
            Assert.EndsWith("J00001", Text(master, "XMLIn", "//LicensePlate/Job"));
        }

        [Fact]
        public void PurchaseOrderReceiptReceivesThePlateEnRouteIntoTheBin()
        {
            // Plate 6 is en route on purchase order P00001.
            Run(gclsInfo.eProgram.eLPPOReceiptByLP, () => My.MyProject.Forms.clsFrmLPPOReceiptByLP, frm => ScansAndPost(frm, "O", "P00001", "1", "6", "B", "A2"));
            // The receipt against the purchase order is posted along with the plate's master.
            Call("PORTOR");
            XmlElement master = Call("EDILPM");
            Assert.Equal("Receive", Text(master, "XMLParameters", "//Action"));
            Assert.EndsWith("6", Text(master, "XMLIn", "//LicensePlate/Plate"));
            Assert.EndsWith("P00001", Text(master, "XMLIn", "//LicensePlate/PurchaseOrder"));
            Assert.Equal("A2", Text(master, "XMLIn", "//LicensePlate/Bin"));
        }

        [Fact]
        public void PurchaseOrderReceiptReceivesTheDemosPlateEnRoute()
        {
            // On the demo start: plate 2 is en route on purchase order P00001.
            DemoScreenTests.Open(gclsInfo.eProgram.eLPPOReceiptByLP);
            // Set after Open, which starts the demo system.
            GlobalInfo.Info.Bins = true;
            clsFrmLPPOReceiptByLP frm = My.MyProject.Forms.clsFrmLPPOReceiptByLP;
            XmlDocument receipt = null, plate = null;
            DemoScreenTests.Run(frm, delegate
            {
                // On the demo, plates carry an LP prefix and bins are named like A-01. The post
                // and exit scans come in the same list.
                Scans(frm, "O", "P00001", "1", "LP2", "B", "A-01", "P", "", "E", "");
                // Read inside the steps, while the screen is still open, since
                // DemoScreenTests.Posted is called there.
                receipt = DemoScreenTests.Posted("PORTOR");
                plate = DemoScreenTests.Posted("EDILPM");
            });
            // Checked first, with the message box texts as its failure message.
            Assert.True(plate != null, string.Join(" / ", DirectFormTests.Boxes));
            Assert.NotNull(receipt);
            Assert.EndsWith("2", plate.SelectSingleNode("//LicensePlate/Plate").InnerText);
            Assert.Equal("A-01", plate.SelectSingleNode("//LicensePlate/Bin").InnerText);
            // The received plate's status must be A.
            Assert.Equal("A", plate.SelectSingleNode("//LicensePlate/Status").InnerText);
        }

        [Fact]
        public void ReceiptsByPlatePostThePlateOnScreenAfterARefusedPost()
        {
            // A post refused for its empty bin leaves no plate queued for the next post.
            Run(gclsInfo.eProgram.eLPJobReceiptByLP, () =>
            {
                // Saved under the job receipts program, not the receipt by plate program, before
                // the screen is made.
                GlobalInfo.Info.SaveInfo("AutoIssue", gclsInfo.eProgram.eJobReceipts, "No");
                return My.MyProject.Forms.clsFrmLPJobReceiptByLP;
            }, frm => ScansAndPost(frm, "1", "1", "P", "", "1", "7", "B", "A2"));
            // The detail's parent is plate 7, not the refused plate 1.
            Assert.EndsWith("7", Text(Call("EDILPD"), "XMLIn", "//ParentPlate"));
            // A second run, so seen is taken again and only this run's calls are read.
            Run(gclsInfo.eProgram.eLPPOReceiptByLP, () => My.MyProject.Forms.clsFrmLPPOReceiptByLP,
                frm => ScansAndPost(frm, "O", "P00001", "1", "1", "P", "", "1", "6", "B", "A2"));
            XmlElement[] masters = Calls("EDILPM");
            Assert.NotEmpty(masters);
            // Every master posted in this run is for plate 6; none is for plate 1.
            Assert.All(masters, m => Assert.EndsWith("6", Text(m, "XMLIn", "//LicensePlate/Plate")));
        }

        [Fact]
        public void StatusChangePostsTheChosenStatusAndReason()
        {
            Run(gclsInfo.eProgram.eLPStatusChange, () => My.MyProject.Forms.clsFrmLPStatusChange, frm =>
            {
                ((ComboBox)All(frm).First(c => c.Name == "boxStatus")).SelectedIndex = 1;
                // The reason is typed into a field found by name among the nested controls.
                All(frm).First(c => c.Name == "tbReason").Text = "Damaged";
                // The plate stays in its field: no list.
                frm.tbLP.Text = "2";
                // The plate is typed into tbLP, not scanned, before the post.
                DirectFormTests.Scan(frm, "P", string.Empty);
            });
            XmlElement master = Call("EDILPM");
            Assert.Equal("Status", Text(master, "XMLParameters", "//Action"));
            Assert.EndsWith("2", Text(master, "XMLIn", "//LicensePlate/Plate"));
            // Index 1 of the status box is asserted to post status I.
            Assert.Equal("I", Text(master, "XMLIn", "//LicensePlate/Status"));
            Assert.Equal("Damaged", Text(master, "XMLIn", "//LicensePlate/StatusMessage"));
        }

        [Fact]
        public void InterCompanyTransfersThePlateToTheCompany()
        {
            Run(gclsInfo.eProgram.eLPInterCompany, () => My.MyProject.Forms.clsFrmLPInterCompany, frm =>
            {
                // Company 2 is typed before the plate is scanned.
                All(frm).First(c => c.Name == "tbCompany").Text = "2";
                // Leaving the plate field looks the plate up.
                frm.tbLP.Focus();
                ScansAndPost(frm, "1", "2");
            });
            // No message box at all, so the lookup and post gave no warning.
            Assert.Empty(DirectFormTests.Boxes);
            XmlElement transfer = Call("EDILPT");
            Assert.EndsWith("2", Text(transfer, "XMLIn", "//Plate"));
            Assert.Equal("2", Text(transfer, "XMLIn", "//Company"));
        }

        [Fact]
        public void LabelCreatesAPlateInTheContainer()
        {
            Run(gclsInfo.eProgram.eLPLabel, () => My.MyProject.Forms.clsFrmLPLabel, frm =>
            {
                // Only the container and plate quantity are typed; no plate is scanned.
                All(frm).First(c => c.Name == "tbContainer").Text = "CARTON";
                All(frm).First(c => c.Name == "tbLPQty").Text = "1";
                DirectFormTests.Scan(frm, "P", string.Empty);
            });
            XmlElement master = Call("EDILPM");
            // The new plate's master carries the chosen container.
            Assert.Equal("CARTON", Text(master, "XMLIn", "//LicensePlate/Container"));
        }

        [Fact]
        public void ReceiptFromInspectionPostsThePlatesInspectionReceipt()
        {
            // One scan of plate 2, then the post.
            Run(gclsInfo.eProgram.eLPReceiptFromInspection, () => My.MyProject.Forms.clsFrmLPReceiptFromInspection, frm => ScansAndPost(frm, "1", "2"));
            XmlElement receipt = Call("WIPTAI");
            Assert.EndsWith("2", Text(receipt, "XMLIn", "//Plate"));
        }

        [Fact]
        public void AddPlateWithCreateNewParentMovesThePlateOntoANewParent()
        {
            Run(gclsInfo.eProgram.eLPAddPlate, () => My.MyProject.Forms.clsFrmLPAddPlate, frm =>
            {
                // With a new parent being made, only the child plate is typed before the post.
                frm.cbCreateParent.Checked = true;
                frm.tbLP.Text = "2";
                DirectFormTests.Scan(frm, "P", string.Empty);
            });
            XmlElement master = Call("EDILPM");
            // The new parent's container is PALLET, though none was entered.
            Assert.Equal("PALLET", Text(master, "XMLIn", "//LicensePlate/Container"));
            XmlElement detail = Call("EDILPD");
            Assert.Equal("Move", Text(detail, "XMLParameters", "//Action"));
            // The parent is the new plate, so only its presence is checked, not its number.
            Assert.NotEqual(string.Empty, Text(detail, "XMLIn", "//ParentPlate"));
            Assert.EndsWith("2", Text(detail, "XMLIn", "//Item/Plate"));
        }

        [Fact]
        public void AddStockWithCreateNewParentPutsTheStockOnANewParent()
        {
            Run(gclsInfo.eProgram.eLPAddStock, () => My.MyProject.Forms.clsFrmLPAddStock, frm =>
            {
                // No plate is scanned; the stock goes onto the parent made by the post.
                frm.cbCreateParent.Checked = true;
                ScansAndPost(frm, "S", "B200", "Q", "3");
            });
            // The new parent's master must be posted too.
            Call("EDILPM");
            XmlElement detail = Call("EDILPD");
            Assert.Equal("Move", Text(detail, "XMLParameters", "//Action"));
            Assert.NotEqual(string.Empty, Text(detail, "XMLIn", "//ParentPlate"));
            Assert.Equal("B200", Text(detail, "XMLIn", "//Item/StockCode"));
            Assert.Equal(3m, Number(Text(detail, "XMLIn", "//Item/Quantity")));
        }

        [Fact]
        public void AddStockPostsAPlateScannedAsStock()
        {
            Run(gclsInfo.eProgram.eLPAddStock, () =>
            {
                // Stock codes are looked up on the ERP, so a plate is no stock code.
                GlobalInfo.Info.SetStockTable("Query");
                // The setting is saved before the screen reads it.
                return My.MyProject.Forms.clsFrmLPAddStock;
            }, frm => ScansAndPost(frm, "1", "1", "S", "2"));
            // Plate 2, scanned in the stock field, is posted as a plate on parent 1 and not as
            // stock.
            XmlElement detail = Call("EDILPD");
            Assert.EndsWith("1", Text(detail, "XMLIn", "//ParentPlate"));
            Assert.EndsWith("2", Text(detail, "XMLIn", "//Item/Plate"));
        }

        [Fact]
        public void BuildKitPutsTheScannedPlateAndTheBomPartsOnACarton()
        {
            // Kit K300 takes 1 of A100 and 2 of B200 a kit; plate 1 holds A100.
            Run(gclsInfo.eProgram.eLPBuildKit, () => My.MyProject.Forms.clsFrmLPBuildKit, frm =>
            {
                // Focus is put on the field that takes the kit's stock code before the scan.
                frm.be.Focus();
                Scans(frm, "S", "K300");
                // The count typed here is what the B200 quantity below is worked from.
                frm.tbExtra1.Text = "3";
                frm.tbExtra2.Text = "QA";
                Scans(frm, "1", "1");
                // Add Plate posts the carton itself; there is no P scan in this test.
                All(frm).OfType<Button>().First(b => b.Text == "Add Plate").PerformClick();
            });
            XmlElement master = Call("EDILPM");
            Assert.Equal("CARTON", Text(master, "XMLIn", "//LicensePlate/Container"));
            XmlElement[] details = Calls("EDILPD");
            // Text gives null when a detail has no Item/Plate, hence the empty string fallback.
            Assert.Contains(details, d => (Text(d, "XMLIn", "//Item/Plate") ?? "").EndsWith("1"));
            // 2 of B200 per kit times 3 in tbExtra1 gives 6.
            Assert.Contains(details, d => Text(d, "XMLIn", "//Item/StockCode") == "B200" && Number(Text(d, "XMLIn", "//Item/Quantity")) == 6m);
        }

        [Fact]
        public void JobReceiptReceivesOneIntoTheCarton()
        {
            Run(gclsInfo.eProgram.eLPJobReceipt, () =>
            {
                // Saved with eUnknown, not with the job receipt program.
                GlobalInfo.Info.SaveInfo("CartonContainer", gclsInfo.eProgram.eUnknown, "CARTON");
                // A site that keeps serials: the serial box is open, and left empty for K300, which has none.
                GlobalInfo.Info.Serials = true;
                return My.MyProject.Forms.clsFrmLPJobReceipt;
            }, frm =>
            {
                frm.tbJob.Focus();
                // Only the job and bin are scanned; the serial box stays empty.
                ScansAndPost(frm, "J", "J00001", "B", "B1");
            });
            // No message box, so the empty serial box was accepted for K300.
            Assert.Empty(DirectFormTests.Boxes);
            XmlElement receipt = Call("WIPTJR");
            Assert.EndsWith("J00001", Text(receipt, "XMLIn", "//Item/Job"));
            // One unit is received for the job, and the same 1 of K300 goes onto the carton.
            Assert.Equal(1m, Number(Text(receipt, "XMLIn", "//Item/Quantity")));
            XmlElement detail = Call("EDILPD");
            Assert.Equal("K300", Text(detail, "XMLIn", "//Item/StockCode"));
            Assert.Equal(1m, Number(Text(detail, "XMLIn", "//Item/Quantity")));
        }

        [Fact]
        public void JobReceiptByPlateReceivesThePlatesJob()
        {
            // Plate 7 holds 3 of A100 made on job J00001.
            Run(gclsInfo.eProgram.eLPJobReceiptByLP, () =>
            {
                // A site that issues the job's materials on its own.
                GlobalInfo.Info.SaveInfo("AutoIssue", gclsInfo.eProgram.eJobReceipts, "No");
                // Saved before the screen is made, so the screen reads No.
                return My.MyProject.Forms.clsFrmLPJobReceiptByLP;
            }, frm => ScansAndPost(frm, "1", "7", "B", "A2"));
            // The receipt quantity of 3 is what plate 7 holds.
            XmlElement receipt = Call("EDITJR");
            Assert.EndsWith("J00001", Text(receipt, "XMLIn", "//Job"));
            Assert.Equal(3m, Number(Text(receipt, "XMLIn", "//Quantity")));
            XmlElement detail = Call("EDILPD");
            // The plate's detail is posted with the Update action.
            Assert.Equal("Update", Text(detail, "XMLParameters", "//Action"));
            Assert.EndsWith("7", Text(detail, "XMLIn", "//ParentPlate"));
        }

        [Fact]
        public void JobReceiptByPlateReceivesIntoTheScreensBinNotTheIssuesBin()
        {
            // On the demo start, whose auto-issue asks the bin of the material it issues.
            DemoScreenTests.Open(gclsInfo.eProgram.eLPJobReceiptByLP);
            // The demo's settings and warehouses: WH1 keeps its stock in bins.
            GlobalInfo.Info.Bins = true;
            // Adds warehouse WH1 to the lookup, with bins, so the bin prompt appears.
            GlobalInfo.WhseLookup.Warehouse = "WH1";
            GlobalInfo.WhseLookup.Description = "Main";
            GlobalInfo.WhseLookup.Bins = true;
            Assert.True(GlobalInfo.WhseLookup.Add());
            clsFrmLPJobReceiptByLP frm = My.MyProject.Forms.clsFrmLPJobReceiptByLP;
            // The bin prompt the issue raises, answered by the timer below.
            clsFrmLots bins = My.MyProject.Forms.frmLots;
            Timer issue = new Timer { Interval = 100 };
            // Every 100 ms the timer looks for the prompt and, once it is visible, accepts bin
            // A-01.
            issue.Tick += delegate { if (bins.Visible) { bins.tbInput.Text = "A-01"; bins.Accept(); } };
            issue.Start();
            XmlDocument material = null, receipt = null, plate = null;
            DemoScreenTests.Run(frm, delegate
            {
                // The screen's bin is A-02, which differs from the issue's A-01.
                Scans(frm, "1", "LP1", "B", "A-02", "P", "", "E", "");
                material = DemoScreenTests.Posted("WIPTMI");
                receipt = DemoScreenTests.Posted("EDITJR");
                plate = DemoScreenTests.Posted("EDILPM");
            });
            // Stopped once the screen has closed, so it answers no prompt of a later test.
            issue.Dispose();
            Assert.True(plate != null, string.Join(" / ", DirectFormTests.Boxes));
            // The material issue takes A-01, the answer to the prompt. The receipt and the plate
            // take A-02, the screen's bin.
            Assert.Equal("A-01", material.SelectSingleNode("//Bins/BinLocation").InnerText);
            Assert.Equal("A-02", receipt.SelectSingleNode("//BinLocation").InnerText);
            Assert.Equal("A-02", plate.SelectSingleNode("//LicensePlate/Bin").InnerText);
        }

        [Fact]
        public void SplitMovesTheStockToANewPlate()
        {
            // Moves 4 of A100 from plate 1 to a new plate.
            Run(gclsInfo.eProgram.eLPSplit, () => My.MyProject.Forms.clsFrmLPSplit, frm => ScansAndPost(frm, "1", "1", "S", "A100", "Q", "4"));
            XmlElement master = Call("EDILPM");
            Assert.Equal("PALLET", Text(master, "XMLIn", "//LicensePlate/Container"));
            XmlElement[] details = Calls("EDILPD");
            // The order matters: Remove from plate 1 comes first, then Add to the new plate.
            Assert.Equal(new[] { "Remove", "Add" }, details.Select(d => Text(d, "XMLParameters", "//Action")));
            Assert.EndsWith("1", Text(details[0], "XMLIn", "//ParentPlate"));
            // The second detail's parent is the new plate, so the two parents must differ.
            Assert.NotEqual(Text(details[0], "XMLIn", "//ParentPlate"), Text(details[1], "XMLIn", "//ParentPlate"));
            // Both details carry the quantity moved, 4.
            Assert.All(details, d => Assert.Equal(4m, Number(Text(d, "XMLIn", "//Item/Quantity"))));
        }

        [Fact]
        public void UpdateChangesThePlatesBin()
        {
            Run(gclsInfo.eProgram.eLPUpdate, () =>
            {
                // Saved under eLPUpdatePlate, while the program run is eLPUpdate, to open the bin
                // field.
                GlobalInfo.Info.SaveInfo("AskBin", gclsInfo.eProgram.eLPUpdatePlate, "Yes");
                return My.MyProject.Forms.clsFrmLPUpdate;
            }, frm =>
            {
                frm.tbLP.Focus();
                Scans(frm, "1", "2");
                // The bin is typed after the plate's lookup, so the new bin is what gets posted.
                frm.tbBin.Text = "A2";
                DirectFormTests.Scan(frm, "P", string.Empty);
            });
            XmlElement master = Call("EDILPM");
            Assert.Equal("Update", Text(master, "XMLParameters", "//Action"));
            Assert.EndsWith("2", Text(master, "XMLIn", "//LicensePlate/Plate"));
            Assert.Equal("A2", Text(master, "XMLIn", "//LicensePlate/Bin"));
        }

        [Theory]
        [InlineData("Optional", "", null)]
        [InlineData("Yes", "", "Weight is required")]
        [InlineData("Optional", "abc", "Invalid weight")]
        [InlineData("Optional", "2x.5", null)]
        public void UpdateSendsTheWeightAsTheBoxWorksItOut(string askWeight, string weight, string refused)
        {
            // Each case saves its own AskWeight setting before the screen is made.
            Run(gclsInfo.eProgram.eLPUpdate, () =>
            {
                GlobalInfo.Info.SaveInfo("AskWeight", gclsInfo.eProgram.eLPUpdatePlate, askWeight);
                return My.MyProject.Forms.clsFrmLPUpdate;
            }, frm =>
            {
                frm.tbLP.Focus();
                Scans(frm, "1", "2");
                // Typed a key at a time, so the box works out "2x." on the way.
                frm.tbQuantity.Text = string.Empty;
                // Each character is appended in turn, so the box sees every partial text, such as
                // "2x.", before the full weight.
                foreach (char key in weight)
                    frm.tbQuantity.Text += key;
                DirectFormTests.Scan(frm, "P", string.Empty);
            });
            // Both Optional cases with an accepted weight post the plate. Only a non-empty weight
            // is checked, and it must read 1.
            if (refused == null)
            {
                XmlElement master = Call("EDILPM");
                Assert.EndsWith("2", Text(master, "XMLIn", "//LicensePlate/Plate"));
                if (weight != string.Empty)
                    Assert.Equal(1m, Number(Text(master, "XMLIn", "//LicensePlate/Weight")));
            }
            else
            {
                // A refused weight shows its message and posts no master.
                Assert.Contains(refused, DirectFormTests.Boxes);
                Assert.Empty(Calls("EDILPM"));
            }
        }

        [Fact]
        public void FinishingPrintsTheMillRollsLabels()
        {
            // Mill roll MR001 of A100 is in the finishing warehouse; sales order 100 is for A100.
            Run(gclsInfo.eProgram.eLPFinishing, () => My.MyProject.Forms.clsfrmLPFinishing, frm =>
            {
                // Set inside the steps, after the screen is open, so the screen's post reads DEMO.
                GlobalInfo.Info.Employee = "DEMO";
                frm.be.Text = "A100";
                frm.tbSerial.Text = "MR001";
                frm.tbSO.Text = "100";
                // Scans for codes Y, F, Z and X, after the stock, serial and order are typed.
                Scans(frm, "Y", "C1", "F", "DEMO", "Z", "M1", "X", "E1");
                All(frm).First(c => c.Name == "tbStart").Text = "10";
                DirectFormTests.Scan(frm, "P", string.Empty);
            });
            XmlElement label = Call("EDISCL");
            Assert.Equal("FINISH", Text(label, "XMLParameters", "//LabelCode"));
            Assert.Equal("A100", Text(label, "XMLParameters", "//StockCode"));
            // The label sequence is the 10 typed into tbStart.
            Assert.Equal("10", Text(label, "XMLParameters", "//LabelSequence"));
        }

        [Fact]
        public void AcceptanceIssuesTheMillRollAndReceivesTheRollOnAPlate()
        {
            // Sales order 100 is for A100; mill roll MR001 is in the finishing warehouse.
            Run(gclsInfo.eProgram.eLPAcceptance, () =>
            {
                // All three settings are saved before the screen is made.
                GlobalInfo.Info.SaveInfo("CompWhse", gclsInfo.eProgram.eLPAcceptance, "FI");
                GlobalInfo.Info.SaveInfo("CompName", gclsInfo.eProgram.eLPAcceptance, "Mill Roll");
                GlobalInfo.Info.SaveInfo("FinishedLPContainer", gclsInfo.eProgram.eLPAcceptance, "CARTON");
                return My.MyProject.Forms.clsFrmLPAcceptance;
            }, frm =>
            {
                frm.tbSO.Text = "100";
                All(frm).First(c => c.Name == "tbCustom2").Text = "MR001";
                // The weight typed, 12, is the quantity issued from the mill roll.
                All(frm).First(c => c.Name == "tbWeight").Text = "12";
                DirectFormTests.Scan(frm, "P", string.Empty);
            });
            XmlElement job = Call("WIPTJB");
            Assert.Equal("A100", Text(job, "XMLIn", "//Item/StockCode"));
            XmlElement issue = Call("WIPTMI");
            Assert.Equal("MR001", Text(issue, "XMLIn", "//Item/Serials/SerialNumber"));
            Assert.Equal(12m, Number(Text(issue, "XMLIn", "//Item/QtyIssued")));
            XmlElement receipt = Call("WIPTJR");
            // The issue and the receipt name the same job, the one posted by WIPTJB.
            Assert.Equal(Text(issue, "XMLIn", "//Item/Job"), Text(receipt, "XMLIn", "//Item/Job"));
            Assert.Equal(1m, Number(Text(receipt, "XMLIn", "//Item/Quantity")));
            // The roll's serial goes with its issue, not with the finished goods.
            Assert.Null(Text(receipt, "XMLIn", "//Item/Serials"));
            XmlElement detail = Call("EDILPD");
            // The finished A100 is put on a plate in the CARTON container.
            Assert.Equal("A100", Text(detail, "XMLIn", "//Item/StockCode"));
        }

        /// <summary>Lets the screen work until the condition holds, for at most five seconds.</summary>
        static void WaitFor(Func<bool> condition)
        {
            // Returns after five seconds without failing, whether or not the condition holds; the
            // caller checks the outcome.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition() && clock.ElapsedMilliseconds < 5000)
            {
                // Pumps window messages so the screen's own handlers can run and change the
                // condition.
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Yields every control under c, each one before its own children, lazily. First throws
        /// when a named control is not found.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> All(Control c)
        {
            foreach (Control k in c.Controls)
            {
                yield return k;
                foreach (Control d in All(k)) yield return d;
            }
        }
    }
}
