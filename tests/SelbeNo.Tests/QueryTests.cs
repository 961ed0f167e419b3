using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    /// <summary>
    /// The Query menu's screen, opened as the menu opens it, asking the ERP stand-in.
    /// </summary>
    public class QueryTests : IClassFixture<SysproServerFixture>
    {
        readonly SysproServerFixture server;

        public QueryTests(SysproServerFixture server)
        {
            this.server = server;
        }

        static void Menu(gfrmQuery.eQueryType type)
        {
            gmdlMenus.MenuQuery(gmdlMenus.NewMyMenuItem(type), EventArgs.Empty);
        }

        /// <summary>The activation a window manager would give the shown screen (Xvfb runs none).</summary>
        static void Activate(Form frm)
        {
            typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frm, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void JobQueryAfterASalesOrderQuerySavesTheJobsPage()
        {
            DirectFormTests.Start();
            server.ConnectScreens();
            string prompt = null, page = null;
            try
            {
                gfrmQuery frm = My.MyProject.Forms.gfrmQuery;
                DirectFormTests.Run(frm, delegate
                {
                    Activate(frm);
                    frm.Query.btnExit.PerformClick();
                }, () => Menu(gfrmQuery.eQueryType.SalesOrder));
                // A form raises Shown once: the menu's next query gets a new one, as current as the old.
                frm.Dispose();
                frm = My.MyProject.Forms.gfrmQuery;
                DirectFormTests.Run(frm, delegate
                {
                    Activate(frm);
                    prompt = frm.Query.lblInfo.Text;
                    frm.Query.tbInfo.Text = "J00001";
                    frm.Query.btnPost.PerformClick();
                    page = Directory.GetFiles(gmdlMain.SystemDir, "JobQuery-*.html").Select(File.ReadAllText).SingleOrDefault();
                    frm.Query.btnExit.PerformClick();
                }, () => Menu(gfrmQuery.eQueryType.Job));
            }
            finally
            {
                DirectFormTests.Stop();
            }

            Assert.Equal("Job :", prompt);
            Assert.True(page != null, string.Join(" / ", DirectFormTests.Boxes));
            Assert.Contains("<h3>Job J00001</h3>", page);
            Assert.Contains("<td>B200</td><td>FG</td><td>4</td>", page);
            // The FIFO buckets query asks for the stock code entered.
            Assert.Contains("<StockCode>A100</StockCode>", new AskQueryClass().WhereReferenced("A100", "FIFOBuckets").XMLString);
        }
    }
}
