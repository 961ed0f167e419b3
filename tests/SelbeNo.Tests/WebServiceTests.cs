/*
 * Starts SysproServer under mono on a free loopback port once per test class, and prepares a fresh
 * data folder with the program's info database. The fixture's helpers drive a screen through its
 * scans and read back everything the server has recorded, always picking the last call of a
 * business object because the list only grows while the class runs. WebServiceTests connects the
 * program's ERP client in both WCF and web-services modes against one server and checks logon,
 * queries, error replies, posts, fetches, updates, queued posts and the ltmCls calls. Both modes
 * change the same server data, so tests read quantities before changing them or use values that
 * differ per mode.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    /// <summary>
    /// Starts the ERP stand-in (stubs/SysproServer, copied beside the tests by the project reference)
    /// on a free port of 127.0.0.1, and a data folder with the program's settings database.
    /// </summary>
    public sealed class SysproServerFixture : IDisposable
    {
        public readonly string Url;
        readonly Process server;

        public SysproServerFixture()
        {
            // Binding port 0 makes the system choose a free port, which is read back and released
            // so the server process can listen on it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // CodeBase, not Location: the runner may shadow-copy the test assembly without the server.
            string exe = Path.Combine(Path.GetDirectoryName(new Uri(typeof(SysproServerFixture).Assembly.CodeBase).LocalPath), "SysproServer.exe");
            // The port is the server's only argument; standard output is redirected so the
            // constructor can wait on it.
            server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true });
            // Waits for the server's first line of output before any request is sent; a null line
            // means its output closed without writing anything, and the fixture fails.
            Assert.NotNull(server.StandardOutput.ReadLine());
            Url = "http://127.0.0.1:" + port + "/";

            // A fresh folder per fixture keeps each class's settings database apart from other
            // runs.
            string dir = Path.Combine(Path.GetTempPath(), "selbeno-ws-" + Guid.NewGuid().ToString("N"));
            Call("SetCmdOptions", (object)new[] { "/Data=" + dir });
            Call("SetDataDirectory");
            // GlobalInfo is static, so these objects and the database set up here serve every test
            // of the class in this process.
            GlobalInfo.gblMessage = new clsMessage();
            GlobalInfo.Translation = new clsTranslate();
            Assert.True(gmdlMain.InitializeInfoDatabase());
        }

        static void Call(string name, params object[] args) =>
            typeof(gmdlMain).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);

        /// <summary>The posts and updates the stand-in has received.</summary>
        public XmlDocument Received()
        {
            // The root page is an XML document with a Received root holding one Call element per
            // request, each with a BusinessObject attribute and XMLIn and XMLParameters children.
            var doc = new XmlDocument();
            doc.LoadXml(new WebClient().DownloadString(Url));
            return doc;
        }

        /// <summary>
        /// Points the stored connection settings at the stand-in's WCF endpoint and lets the program make
        /// its client, behind the registration check; stock codes unknown on the handheld are accepted.
        /// </summary>
        public void ConnectScreens()
        {
            GlobalInfo.Info.VelnoviaWCF = true;
            GlobalInfo.Info.WebServices = Url + "VelnoviaWCFService/";
            GlobalInfo.Info.OperatorCode = "ADMIN";
            GlobalInfo.Info.Company = "0";
            // Clearing SYSPRO first means the client used afterwards is the one InitializeSyspro
            // makes from these settings.
            GlobalInfo.SYSPRO = null;
            GlobalInfo.Info.InitializeSyspro();
            GlobalInfo.SYSPRO.DisableRegistrationCheck();
            GlobalInfo.Info.SetStockTable("Ask");
        }

        /// <summary>
        /// Runs the scans on the screen (a code starting "tb" names a box typed into instead: a
        /// control of that name, or else the screen's field), posts, closes it, and returns the last
        /// post of the business object.
        /// </summary>
        public XmlElement Posted(DirectForm frm, string bo, params string[] scans)
        {
            DirectFormTests.Run(frm, delegate
            {
                // Scans come as code/value pairs, so the array must have even length:
                // "W","FG","S","A100" scans FG under W, then A100 under S.
                for (int i = 0; i < scans.Length; i += 2)
                    if (scans[i].StartsWith("tb"))
                        (frm.Controls.Find(scans[i], true).SingleOrDefault()
                            ?? (Control)frm.GetType().GetField(scans[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(frm)).Text = scans[i + 1];
                    else
                        DirectFormTests.Scan(frm, scans[i], scans[i + 1]);
                DirectFormTests.Scan(frm, "P", string.Empty);
                DirectFormTests.Scan(frm, "E", string.Empty);
            });
            DirectFormTests.Stop();
            var call = Received().SelectNodes("//Call[@BusinessObject='" + bo + "']").Cast<XmlElement>().LastOrDefault();
            // When the server holds no call of that business object, the failure message joins the
            // texts of the boxes the screen showed with " / ".
            Assert.True(call != null, string.Join(" / ", DirectFormTests.Boxes));
            return call;
        }

        /// <summary>The text at the path in a part (XMLIn, XMLParameters, XMLOut) of a recorded call.</summary>
        public static string Text(XmlElement call, string part, string path)
        {
            var doc = new XmlDocument();
            // The recorded part holds its XML as text, so it is parsed again; a path that matches
            // nothing returns null instead of throwing, which tests use to show an element is
            // absent.
            doc.LoadXml(call[part].InnerText);
            return doc.SelectSingleNode(path)?.InnerText;
        }

        public void Dispose()
        {
            // xUnit disposes a class fixture once all the tests of its class are done, so the
            // server runs for the whole class.
            server.Kill();
        }
    }

    public class WebServiceTests : IClassFixture<SysproServerFixture>
    {
        readonly SysproServerFixture server;

        public WebServiceTests(SysproServerFixture server)
        {
            this.server = server;
        }

        /// <summary>Points the stored connection settings at the stand-in and lets the program make its client.</summary>
        clsSysproBase Connect(bool wcf, bool registrationCheck = false)
        {
            GlobalInfo.Info.VelnoviaWCF = wcf;
            // The one flag picks both the client kind and the URL path, so the two clients reach
            // two endpoints of the same server.
            GlobalInfo.Info.WebServices = server.Url + (wcf ? "VelnoviaWCFService/" : "SYSPROWebServices/");
            GlobalInfo.Info.OperatorCode = "ADMIN";
            GlobalInfo.Info.Company = "0";
            GlobalInfo.SYSPRO = null;
            GlobalInfo.Info.InitializeSyspro();
            if (!registrationCheck)
                GlobalInfo.SYSPRO.DisableRegistrationCheck();
            // Post holds shared static state, so it is cleared and ShowMessage set false before
            // each test.
            Post.Clear();
            Post.ShowMessage = false;
            return GlobalInfo.SYSPRO;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LogonGivesASessionAndLogoffEndsIt(bool wcf)
        {
            clsSysproBase erp = Connect(wcf);
            Assert.IsType(wcf ? typeof(clsSysproWCF) : typeof(clsSysproWeb), erp);
            // Logon must give a non-empty UserID, Logoff must empty it, and a second logon must
            // give a different one.
            Assert.True(erp.Logon(), erp.ErrorString);
            string session = erp.UserID;
            Assert.NotEmpty(session);
            erp.Logoff();
            Assert.Empty(erp.UserID);
            Assert.True(erp.Logon());
            Assert.NotEqual(session, erp.UserID);
            erp.Logoff();
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RegistrationCheckIsRefused(bool wcf)
        {
            clsSysproBase erp = Connect(wcf, registrationCheck: true);
            Assert.Equal("Registration check failed", erp.CheckLogonDetailed());
            // With the check refused, Query also returns an empty reply.
            Assert.Empty(erp.Query("EDIQWL", "<Query />"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void QueryReadsTheWarehouseQuantity(bool wcf)
        {
            Connect(wcf);
            // 200 is the server's quantity of B200 in FG, which no post in this class changes.
            Assert.Equal(200m, new AskQueryClass().StockInWhse("B200", "FG"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ErrorReplyBecomesTheErrorString(bool wcf)
        {
            clsSysproBase erp = Connect(wcf);
            // An unknown stock code gives zero from StockInWhse, while the server's error text
            // lands in the client's ErrorString.
            Assert.Equal(0m, new AskQueryClass().StockInWhse("ZZZ", "FG"));
            Assert.Equal("Stock code 'ZZZ' not found", erp.ErrorString);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PostArrivesAsSentAndItsItemErrorsAreRead(bool wcf)
        {
            Connect(wcf);
            // Read first because the theory runs twice against one server and each run adds 5 to
            // the same A100 stock in FG, so each run expects its own before + 5.
            decimal before = new AskQueryClass().StockInWhse("A100", "FG");
            string parameters = "<PostInvAdjustments><Parameters><IgnoreWarnings>N</IgnoreWarnings></Parameters></PostInvAdjustments>";
            string xmlIn = "<PostInvAdjustments><Item><Warehouse>FG</Warehouse><StockCode>A100</StockCode><Quantity>5</Quantity><BinLocation>A1</BinLocation><Reference>" + (wcf ? "WCF" : "Web") + "</Reference></Item></PostInvAdjustments>";

            Assert.True(Post.PerformPost("INVTMA", parameters, xmlIn));
            Assert.False(Post.ErrorsFound);
            XmlNodeList calls = server.Received().SelectNodes("/Received/Call[@BusinessObject='INVTMA']");
            XmlNode last = calls[calls.Count - 1];
            // Parameters and XMLIn must reach the server character for character, with nothing
            // wrapped around them.
            Assert.Equal(parameters, last["XMLParameters"].InnerText);
            Assert.Equal(xmlIn, last["XMLIn"].InnerText);
            Assert.Equal(before + 5, new AskQueryClass().StockInWhse("A100", "FG"));

            Post.ShowMessage = false;
            // Turning >5< into >-100000< would take the bin negative; the item's error is read
            // into ErrorsFound and ErrorMessage.
            Post.PerformPost("INVTMA", parameters, xmlIn.Replace(">5<", ">-100000<"));
            Assert.True(Post.ErrorsFound);
            Assert.Equal("Quantity on hand in bin 'A1' would become negative (A100)", Post.ErrorMessage);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FetchReadsTheNamedField(bool wcf)
        {
            Connect(wcf);
            Assert.Equal("A1", Post.COMFCH("InvWarehouse", "DefaultBin", "A100", "N", "FG"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void BuildReturnsTheJobsIssueDetails(bool wcf)
        {
            Connect(wcf);
            Post.Job = "J00001";
            // Post.Job and Post.Quantity are set before BuildJobIssue, which fills xmlOut through
            // its ref argument.
            Post.Quantity = 3;
            string xmlOut = null;
            Assert.True(Post.BuildJobIssue(ref xmlOut));
            var doc = new XmlDocument();
            doc.LoadXml(xmlOut);
            Assert.Equal("6", doc.SelectSingleNode("/IssueDetails/Item[StockCode='A100']/QuantityToIssue").InnerText);
            Assert.Equal("12", doc.SelectSingleNode("/IssueDetails/Item[StockCode='B200']/QuantityToIssue").InnerText);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void UpdateChangesTheItemOnTheServer(bool wcf)
        {
            clsSysproBase erp = Connect(wcf);
            // A different serial method per mode shows that the second run's update landed, rather
            // than the first run's value still being read.
            string method = wcf ? "M" : "E";
            string reply = erp.Update("INVSST", "<SetupInvMaster><Parameters><ValidateOnly>N</ValidateOnly></Parameters></SetupInvMaster>",
                "<SetupInvMaster><Item><Key><StockCode>K300</StockCode></Key><SerialMethod>" + method + "</SerialMethod></Item></SetupInvMaster>");
            Assert.NotEmpty(reply);
            Assert.Contains("<SerialMethod>" + method + "</SerialMethod>", erp.Query("INVQRY", "<Query><Key><StockCode>K300</StockCode></Key></Query>"));
        }

        [Fact]
        public void QueuedPostIsReportedByItsCheck()
        {
            // Only the WCF client is connected for queued posts.
            clsSysproBase erp = Connect(true);
            string id = erp.QueuedPost("EDIGCM", "<Post><System>S</System><ID>42</ID></Post>", "");
            Assert.NotEmpty(id);

            var doc = new XmlDocument();
            doc.LoadXml(erp.QueuedCheck(id));
            Assert.Equal("Complete", doc.SelectSingleNode("//Status").InnerText);
            Assert.Equal("<Post><Display>Document 42 posted</Display></Post>", doc.SelectSingleNode("//XMLOut").InnerText);

            // An id the server never issued is reported as Unknown instead of making the check
            // fail.
            doc.LoadXml(erp.QueuedCheck(Guid.NewGuid().ToString()));
            Assert.Equal("Unknown", doc.SelectSingleNode("//Status").InnerText);
        }

        [Fact]
        public void LtmAssignsAnICAndReviewsTheUnit()
        {
            var ltm = new ltmCls();
            // ltmCls is given the server URL directly rather than through the stored connection
            // settings.
            ltm.Server = server.Url;
            Assert.True(ltm.AssignIC("100", 3, "IC-T1", "tester", "HH01", false, "Y", "C"), ltm.ErrorString);
            Assert.Equal("IC IC-T1 assigned to unit 3", ltm.ReturnMessage);
            // The same IC on another unit is refused, and ReturnMessage carries the server's
            // reason.
            Assert.False(ltm.AssignIC("100", 1, "IC-T1", "tester", "HH01", false, "Y", "C"));
            Assert.Equal("IC IC-T1 is already assigned", ltm.ReturnMessage);

            Assert.True(ltm.ReviewUnit("IC-T1", ""));
            // ReviewUnit leaves the unit's reply in LTMUnit.xml under SystemDir, the fixture's
            // data folder.
            Assert.Contains("<ic_num>IC-T1</ic_num>", File.ReadAllText(gmdlMain.SystemDir + "LTMUnit.xml"));
        }
    }
}
