using System;
using System.Linq;
using System.Xml;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    /// <summary>
    /// The license plate and default bin screens that the run loop and menus open, posting to the
    /// ERP stand-in through the program's WCF client.
    /// </summary>
    public class LicensePlateScreenTests : IClassFixture<SysproServerFixture>
    {
        readonly SysproServerFixture server;

        public LicensePlateScreenTests(SysproServerFixture server)
        {
            this.server = server;
        }

        void Open(gclsInfo.eProgram program)
        {
            DirectFormTests.Start();
            server.ConnectScreens();
            GlobalInfo.gblProgram = program;
        }

        /// <summary>Runs the scans on the screen, closes it, and returns the last post of the business object.</summary>
        XmlElement Posted(DirectForm frm, string bo, params string[] scans)
        {
            return Posted(frm, bo, null, scans);
        }

        XmlElement Posted(DirectForm frm, string bo, Action typed, params string[] scans)
        {
            DirectFormTests.Run(frm, delegate
            {
                for (int i = 0; i < scans.Length; i += 2)
                    DirectFormTests.Scan(frm, scans[i], scans[i + 1]);
                typed?.Invoke();
                DirectFormTests.Scan(frm, "P", string.Empty);
                DirectFormTests.Scan(frm, "E", string.Empty);
            });
            DirectFormTests.Stop();
            var call = server.Received().SelectNodes("//Call[@BusinessObject='" + bo + "']").Cast<XmlElement>().LastOrDefault();
            Assert.True(call != null, string.Join(" / ", DirectFormTests.Boxes));
            return call;
        }

        static string Text(XmlElement call, string part, string path)
        {
            var doc = new XmlDocument();
            doc.LoadXml(call[part].InnerText);
            return doc.SelectSingleNode(path)?.InnerText;
        }

        [Theory]
        [InlineData(gclsInfo.eProgram.eLPHoldOn, "Hold")]
        [InlineData(gclsInfo.eProgram.eLPHoldOff, "UnHold")]
        public void HoldScreensPostThePlateWithTheirAction(gclsInfo.eProgram program, string action)
        {
            Open(program);
            DirectForm frm = program == gclsInfo.eProgram.eLPHoldOn ? (DirectForm)My.MyProject.Forms.clsFrmLPHoldOn : My.MyProject.Forms.clsFrmLPHoldOff;
            XmlElement call = Posted(frm, "EDILPM", "1", "4711");
            Assert.Equal(action, Text(call, "XMLParameters", "//Action"));
            Assert.EndsWith("4711", Text(call, "XMLIn", "//LicensePlate/Plate"));
        }

        [Fact]
        public void RemoveStockPostsTheStockTakenOffThePlate()
        {
            Open(gclsInfo.eProgram.eLPDelStock);
            XmlElement call = Posted(My.MyProject.Forms.clsFrmLPDelStock, "EDILPD", "1", "4711", "S", "A100", "Q", "2");
            Assert.Equal("Remove", Text(call, "XMLParameters", "//Action"));
            Assert.EndsWith("4711", Text(call, "XMLIn", "//ParentPlate"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            Assert.Equal(2m, decimal.Parse(Text(call, "XMLIn", "//Item/Quantity"), System.Globalization.CultureInfo.InvariantCulture));
        }

        [Fact]
        public void StockTransferPostsFromOnePlateToTheOther()
        {
            Open(gclsInfo.eProgram.eLPStockTransfer);
            XmlElement call = Posted(My.MyProject.Forms.clsFrmLPStockTransfer, "EDILPD", "1", "4711", "1", "4712");
            Assert.Equal("Transfer", Text(call, "XMLParameters", "//Action"));
            Assert.EndsWith("4711", Text(call, "XMLIn", "//CurrentPlate"));
            Assert.EndsWith("4712", Text(call, "XMLIn", "//ParentPlate"));
        }

        [Fact]
        public void DefaultBinScreenUpdatesTheStockCodesDefaultBin()
        {
            Open(gclsInfo.eProgram.eUnknown);
            clsFrmDefaultBin frm = My.MyProject.Forms.frmDefaultBin;
            XmlElement call = Posted(frm, "EDIGSW", () => frm.tbBin.Text = "B2", "W", "FG", "S", "A100");
            Assert.Equal("Update", Text(call, "XMLParameters", "//Request"));
            Assert.Equal("A100", Text(call, "XMLParameters", "//StockCode"));
            Assert.Equal("B2", Text(call, "XMLIn", "//DefaultBin"));
        }
    }
}
