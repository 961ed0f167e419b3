using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    /// <summary>The order-list modes that GlobalInfo.OpenDatabases makes for the run loop's gfrmMain programs.</summary>
    public class ModeTests : IClassFixture<SysproServerFixture>
    {
        readonly SysproServerFixture server;

        public ModeTests(SysproServerFixture server)
        {
            this.server = server;
        }

        static object Call(string name, params object[] args) =>
            typeof(gmdlMain).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);

        static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>Typed input, as the screen's entry box queues it.</summary>
        static void Enter(FormBase frm, params string[] inputs)
        {
            foreach (string input in inputs)
            {
                GlobalInfo.gblScans.AddToQueue(input);
                frm.ProcessScans();
                Application.DoEvents();
            }
        }

        /// <summary>Xvfb runs no window manager, so a screen gets the activation one would give it.</summary>
        static void Activate(Form frm) =>
            typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frm, new object[] { EventArgs.Empty });

        /// <summary>
        /// The mode's menu code opened as the run loop opens it (OpenDatabases, then gfrmMain); the
        /// document is entered in gfrmMain and continued to gfrmItems, where the lines are entered and
        /// Close is answered Yes. Returns the document the stand-in received for posting.
        /// </summary>
        XmlElement Posted(gclsInfo.eProgram program, string document, params string[] lines)
        {
            DirectFormTests.Start();
            server.ConnectScreens();
            GlobalInfo.gblProgram = program;
            GlobalInfo.Info.Program = program;
            GlobalInfo.Info.Read();
            Assert.True(GlobalInfo.OpenDatabases(false));
            // The run loop clears the screen before it opens it for the program, and its Exit
            // clears the items screen.
            My.MyProject.Forms.gfrmMain = null;
            My.MyProject.Forms.gfrmItems = null;
            gfrmMain main = My.MyProject.Forms.gfrmMain;
            gfrmItems items = My.MyProject.Forms.gfrmItems;
            items.Shown += delegate
            {
                Activate(items);
                Enter(items, lines);
                Field<Button>(items, "withEventsField_btnClose").PerformClick();
            };
            DirectFormTests.Run(main, delegate
            {
                Activate(main);
                Enter(main, document);
                Field<Button>(Field<gcntlVerify>(main, "withEventsField_Verify"), "withEventsField_btnContinue").PerformClick();
                main.Close();
            });
            DirectFormTests.Stop();
            // The wrong stock code is refused, and Close asks before it completes the document.
            Assert.Equal(new[] { "No Match Found", "Input Complete?", "Confirm completion with open items?" }, DirectFormTests.Boxes.Take(3));
            XmlDocument received = server.Received();
            Assert.NotNull(received.SelectSingleNode("//Call[@BusinessObject='EDIGCM']"));
            var posted = new XmlDocument();
            posted.LoadXml(received.SelectNodes("//Call[@BusinessObject='EDISXF']/XMLIn").Cast<XmlElement>().Last().InnerText);
            return posted.DocumentElement;
        }

        static string Counted(XmlElement posted, string stock) =>
            posted.SelectSingleNode(".//Item[@StockCode='" + stock + "']/Counted/@Quantity")?.Value;

        [Fact]
        public void ReceiverIsCountedCompletedAndPosted()
        {
            XmlElement posted = Posted(gclsInfo.eProgram.eReceipt, "P00002", "A100", "10", "X999", "B200", "15");
            Assert.Equal("Complete", posted.GetAttribute("Status"));
            Assert.Equal("P00002", posted.SelectSingleNode("Order/@Number").Value);
            Assert.Equal("10", Counted(posted, "A100"));
            Assert.Equal("15", Counted(posted, "B200"));
        }

        [Fact]
        public void TakeIsCountedCompletedAndPosted()
        {
            XmlElement posted = Posted(gclsInfo.eProgram.eStockTake, "FG", "A100", "70", "X999", "B200", "180");
            Assert.Equal("Complete", posted.GetAttribute("Status"));
            Assert.Equal("70", Counted(posted, "A100"));
            Assert.Equal("180", Counted(posted, "B200"));
        }

        [Theory]
        [InlineData(gclsInfo.eProgram.eVMI, typeof(VMI), "VMI")]
        [InlineData(gclsInfo.eProgram.ePickToLP, typeof(PickToLP), "Shipment")]
        public void ModeOpensItsSystemDatabaseAndKeepsAnItem(gclsInfo.eProgram program, Type mode, string system)
        {
            string dir = Path.Combine(Path.GetTempPath(), "selbeno-mode-" + Guid.NewGuid().ToString("N"));
            Call("SetCmdOptions", (object)new[] { "/data=" + dir, "/temp=" + dir + "-temp" });
            Assert.True((bool)Call("SetDataDirectory"));
            GlobalInfo.gblMessage = new clsMessage();
            GlobalInfo.Translation = new clsTranslate();
            Assert.True(gmdlMain.InitializeInfoDatabase());

            GlobalInfo.gblProgram = program;
            Assert.True(GlobalInfo.OpenDatabases(true));
            Assert.IsType(mode, GlobalInfo.Individual);
            Assert.Equal(system, GlobalInfo.gblSystem);

            GlobalInfo.Items.Clear();
            GlobalInfo.Items.ID = "000000007";
            GlobalInfo.Items.StockCode = "A100";
            GlobalInfo.Items.Warehouse = "FG";
            GlobalInfo.Items.Expected = 4m;
            GlobalInfo.Items.AddNew();
            GlobalInfo.Status.Current = "000000007";
            Assert.True(GlobalInfo.Items.LookUp("A100"));
            Assert.Equal(1, GlobalInfo.SystemDB.ExecuteScalerInteger("SELECT COUNT(*) FROM Items WHERE ID='000000007'"));
        }
    }
}
