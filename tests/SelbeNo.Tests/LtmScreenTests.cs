using System;
using System.Windows.Forms;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    /// <summary>
    /// The LTM screens, opened as the LTM menu opens them, on the ERP stand-in's LTM service.
    /// </summary>
    public class LtmScreenTests : IClassFixture<SysproServerFixture>
    {
        readonly SysproServerFixture server;

        public LtmScreenTests(SysproServerFixture server)
        {
            this.server = server;
        }

        /// <summary>Starts the system with the LTM server the LTM menu saves.</summary>
        void Start()
        {
            DirectFormTests.Start();
            GlobalInfo.Info.SaveInfo("LTMServer", server.Url);
        }

        /// <summary>A label read by the scanner.</summary>
        static void Scan(FormBase frm, string label)
        {
            GlobalInfo.gblScans.Enqueue(label);
            frm.ProcessScans();
            Application.DoEvents();
        }

        [Fact]
        public void AssignICAssignsTheICToTheLoadsUnit()
        {
            Start();
            ltmAssignIC frm = My.MyProject.Forms.ltmAssignIC;
            string serial = null, message = null;
            try
            {
                DirectFormTests.Run(frm, delegate
                {
                    // Load and line in one label: the screen looks up the unit's serial.
                    Scan(frm, "100-1");
                    serial = frm.tbSerial.Text;
                    Scan(frm, "000000101");
                    frm.btnPost.PerformClick();
                    message = frm.tbMsg.Text;
                    frm.btnExit.PerformClick();
                });
            }
            finally
            {
                DirectFormTests.Stop();
            }

            Assert.Equal("S100-1", serial);
            Assert.Equal("IC 000000101 assigned to unit 1", message);
        }

        [Fact]
        public void UnassignICUnassignsTheIC()
        {
            Start();
            var ltm = new ltmCls();
            Assert.True(ltm.AssignIC("100", 2, "000000202", "tester", "HH01", false, "yes", "C"), ltm.ReturnMessage);
            ltmUnAssignIC frm = My.MyProject.Forms.ltmUnAssignIC;
            string serial = null, message = null;
            try
            {
                DirectFormTests.Run(frm, delegate
                {
                    Scan(frm, "000000202");
                    serial = frm.tbSerial.Text;
                    frm.btnPost.PerformClick();
                    message = frm.tbMsg.Text;
                    frm.btnExit.PerformClick();
                });
            }
            finally
            {
                DirectFormTests.Stop();
            }

            Assert.Equal("S100-2", serial);
            Assert.Equal("IC 000000202 unassigned", message);
            // The device that unassigned it, as Assign IC names it.
            var call = (System.Xml.XmlElement)server.Received().SelectSingleNode("//Call[@BusinessObject='UnAssignIC']");
            Assert.Equal(gmdlUtility.DeviceUserName, SysproServerFixture.Text(call, "XMLIn", "//DeviceName"));
        }
    }
}
