/*
 * Drives the license plate hold, stock removal, stock transfer and default bin screens against the
 * shared server fixture and checks the XML each one posts. Each test first calls Open, which
 * starts the direct form harness, connects the screens to the fixture and sets the global program.
 * It then has the fixture post from the screen and reads single fields of the returned call
 * through Text, using XPath paths within its XMLParameters or XMLIn part.
 */
using System;
using System.Linq;
using System.Xml;
using SelbeNo;
using Xunit;
using static SelbeNo.Tests.SysproServerFixture;

namespace SelbeNo.Tests
{
    /// <summary>
    /// The license plate and default bin screens that the run loop and menus open, posting to the
    /// ERP stand-in through the program's WCF client.
    /// </summary>
    public class LicensePlateScreenTests : IClassFixture<SysproServerFixture>
    {
        /// <summary>
        /// xUnit builds one fixture for the whole class through IClassFixture, so anything it holds
        /// carries over from one test to the next.
        /// </summary>
        readonly SysproServerFixture server;

        public LicensePlateScreenTests(SysproServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// gblProgram is global state, so every test sets it again here and never relies on what an
        /// earlier test left behind.
        /// </summary>
        void Open(gclsInfo.eProgram program)
        {
            DirectFormTests.Start();
            server.ConnectScreens();
            GlobalInfo.gblProgram = program;
        }

        [Theory]
        [InlineData(gclsInfo.eProgram.eLPHoldOn, "Hold")]
        [InlineData(gclsInfo.eProgram.eLPHoldOff, "UnHold")]
        public void HoldScreensPostThePlateWithTheirAction(gclsInfo.eProgram program, string action)
        {
            Open(program);
            // Both hold programs share this theory, so the form is chosen from the program; the
            // cast gives the conditional a common DirectForm type.
            DirectForm frm = program == gclsInfo.eProgram.eLPHoldOn ? (DirectForm)My.MyProject.Forms.clsFrmLPHoldOn : My.MyProject.Forms.clsFrmLPHoldOff;
            XmlElement call = server.Posted(frm, "EDILPM", "1", "4711");
            Assert.Equal(action, Text(call, "XMLParameters", "//Action"));
            // EndsWith rather than Equal, so the check still passes if the posted plate carries
            // more than the 4711 that was given.
            Assert.EndsWith("4711", Text(call, "XMLIn", "//LicensePlate/Plate"));
        }

        [Fact]
        public void RemoveStockPostsTheStockTakenOffThePlate()
        {
            Open(gclsInfo.eProgram.eLPDelStock);
            XmlElement call = server.Posted(My.MyProject.Forms.clsFrmLPDelStock, "EDILPD", "1", "4711", "S", "A100", "Q", "2");
            Assert.Equal("Remove", Text(call, "XMLParameters", "//Action"));
            Assert.EndsWith("4711", Text(call, "XMLIn", "//ParentPlate"));
            Assert.Equal("A100", Text(call, "XMLIn", "//Item/StockCode"));
            // Parsing with the invariant culture keeps the check independent of the machine's
            // decimal separator; a posted 2.000 still equals 2m.
            Assert.Equal(2m, decimal.Parse(Text(call, "XMLIn", "//Item/Quantity"), System.Globalization.CultureInfo.InvariantCulture));
        }

        [Fact]
        public void StockTransferPostsFromOnePlateToTheOther()
        {
            Open(gclsInfo.eProgram.eLPStockTransfer);
            XmlElement call = server.Posted(My.MyProject.Forms.clsFrmLPStockTransfer, "EDILPD", "1", "4711", "1", "4712");
            Assert.Equal("Transfer", Text(call, "XMLParameters", "//Action"));
            Assert.EndsWith("4711", Text(call, "XMLIn", "//CurrentPlate"));
            // The two plates given to the screen are expected as CurrentPlate and ParentPlate, in
            // the order 4711 then 4712.
            Assert.EndsWith("4712", Text(call, "XMLIn", "//ParentPlate"));
        }

        [Fact]
        public void DefaultBinScreenUpdatesTheStockCodesDefaultBin()
        {
            // eUnknown is set because this screen is checked on its own and not under a license
            // plate program.
            Open(gclsInfo.eProgram.eUnknown);
            clsFrmDefaultBin frm = My.MyProject.Forms.frmDefaultBin;
            XmlElement call = server.Posted(frm, "EDIGSW", "W", "FG", "S", "A100", "tbBin", "B2");
            // In this call the request and stock code travel in XMLParameters, and only the new
            // bin travels in XMLIn.
            Assert.Equal("Update", Text(call, "XMLParameters", "//Request"));
            Assert.Equal("A100", Text(call, "XMLParameters", "//StockCode"));
            Assert.Equal("B2", Text(call, "XMLIn", "//DefaultBin"));
        }
    }
}
