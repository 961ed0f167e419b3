using System;
using System.IO;
using System.Reflection;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    /// <summary>The order-list modes that GlobalInfo.OpenDatabases makes for the run loop's gfrmMain programs.</summary>
    public class ModeTests
    {
        static object Call(string name, params object[] args) =>
            typeof(gmdlMain).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);

        [Theory]
        [InlineData(gclsInfo.eProgram.eStockTake, typeof(StockTake), "Take")]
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
