using System.Linq;
using System.Xml;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    /// <summary>
    /// The inspection receipt screen, opened as the run loop opens it, receiving a purchase order
    /// line through the ERP stand-in.
    /// </summary>
    public class InspectionReceiptTests : IClassFixture<SysproServerFixture>
    {
        readonly SysproServerFixture server;

        public InspectionReceiptTests(SysproServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void InspectionReceiptPostsWithinTheLinesOutstandingQuantity()
        {
            DirectFormTests.Start();
            server.ConnectScreens();
            GlobalInfo.gblProgram = gclsInfo.eProgram.eInspectionReceiptPO;
            DirectForm frm = My.MyProject.Forms.frmInspectionReceiptPO;
            DirectFormTests.Run(frm, delegate
            {
                // With no Overage setting an over-receipt is refused, so the line's outstanding
                // quantity (10) must be known for a receipt of 2 to pass.
                foreach (string[] scan in new[] { new[] { "U", "P00001" }, new[] { "W", "FG" }, new[] { "S", "B200" }, new[] { "Q", "2" }, new[] { "P", "" }, new[] { "E", "" } })
                    DirectFormTests.Scan(frm, scan[0], scan[1]);
            });
            DirectFormTests.Stop();

            var call = server.Received().SelectNodes("//Call[@BusinessObject='PORTOR']").Cast<XmlElement>().LastOrDefault();
            Assert.True(call != null, string.Join(" / ", DirectFormTests.Boxes));
            var doc = new XmlDocument();
            doc.LoadXml(call["XMLIn"].InnerText);
            Assert.EndsWith("P00001", doc.SelectSingleNode("//PurchaseOrder").InnerText);
            Assert.Equal("B200", doc.SelectSingleNode("//StockCode").InnerText);
            Assert.Equal("2", doc.SelectSingleNode("//Quantity").InnerText);
        }
    }
}
