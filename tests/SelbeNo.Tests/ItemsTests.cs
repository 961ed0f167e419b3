/*
 * Exercises the items screen on its own, without a full system start. It points the program at a
 * new data folder through private gmdlMain methods, builds the info database, and sets receiving
 * options. It then opens the databases and seeds one receiver with a single line expecting 5. The
 * test types into the screen's private text boxes and clicks save, checking the Details table
 * after each save. It also checks that closing the screen brings back gfrmMain with the receiver
 * listed. Call and Field reach private members by reflection.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    public class ItemsTests
    {
        /// <summary>
        /// Invokes a non-public static method by name. GetMethod gives null for an unknown name, so
        /// a renamed method shows up here as a NullReferenceException, not as an assertion failure.
        /// </summary>
        static object Call(Type t, string name, params object[] args) =>
            t.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);

        /// <summary>
        /// Reads a non-public instance field from the object's runtime type and casts it to T. A
        /// wrong T throws InvalidCastException.
        /// </summary>
        static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        [Fact]
        public void ItemEnteredOnItemsScreenIsSavedAndListed()
        {
            string dir = Path.Combine(Path.GetTempPath(), "selbeno-items-" + Guid.NewGuid().ToString("N"));
            // The array is cast to object so that params passes it as the method's single argument
            // instead of spreading its two strings into two arguments. The temp folder sits beside
            // the data folder.
            Call(typeof(gmdlMain), "SetCmdOptions", (object)new[] { "/data=" + dir, "/temp=" + dir + "-temp" });
            Assert.True((bool)Call(typeof(gmdlMain), "SetDataDirectory"));
            GlobalInfo.myAssembly = typeof(gmdlMain).Assembly;
            gmdlMain.LoadImages();
            GlobalInfo.gblMessage = new clsMessage();
            GlobalInfo.Translation = new clsTranslate();
            // Runs before the settings below, which are written through GlobalInfo.Info.
            Assert.True(gmdlMain.InitializeInfoDatabase());

            GlobalInfo.gblProgram = gclsInfo.eProgram.eReceiving;
            GlobalInfo.Info.setTextEntry(GlobalInfo.gblProgram, "Full");
            // Cartons with a stocking quantity.
            GlobalInfo.Info.setInputCartons(GlobalInfo.gblProgram, "Yes");
            // The databases are opened only after the cartons and text entry settings have been
            // saved.
            Assert.True(GlobalInfo.OpenDatabases(true));

            // A receiver with one line, as RetrieveNew leaves it.
            GlobalInfo.Status.Clear();
            GlobalInfo.Status.ID = "000000001";
            GlobalInfo.Status.AddExtra("PO100");
            GlobalInfo.Status.State = clsStatus.eState.eStateNew;
            // The status row gives the receiver its ID and purchase order. The item line below
            // carries the same ID and Extra.
            Assert.True(GlobalInfo.Status.Add());
            GlobalInfo.Items.Clear();
            GlobalInfo.Items.ID = "000000001";
            GlobalInfo.Items.Extra = "PO100";
            GlobalInfo.Items.StockCode = "A100";
            GlobalInfo.Items.Warehouse = "WH";
            GlobalInfo.Items.UOM = "EA";
            GlobalInfo.Items.Line = 1;
            // The line's total. Saves of 3, then 2 cartons of 1, count 3 + 2 = 5, which leaves
            // nothing open for the third save.
            GlobalInfo.Items.Expected = 5m;
            GlobalInfo.Items.AddNew();
            GlobalInfo.Status.Current = "000000001";
            GlobalInfo.Options.SplitUOM = clsOptions.eSplitUOM.Yes;

            // gfrmMain opens the items screen for the chosen document.
            GlobalInfo.gblFormStart = true;
            gfrmItems items = My.MyProject.Forms.gfrmItems;
            items.Show();
            // Lets the screen finish showing before its fields are filled.
            Application.DoEvents();

            var tbStock = Field<TextBox>(items, "tbStock");
            var tbQty = Field<TextBox>(items, "withEventsField_tbQty");
            var tbStkQty = Field<TextBox>(items, "tbStkQty");
            tbStock.Text = "A100";
            tbStkQty.Text = "3";
            tbQty.Text = "3";
            Field<Button>(items, "withEventsField_btnSave").PerformClick();
            Application.DoEvents();

            // The first save counted 3 against the line, and wrote one Details row with quantity
            // 3.
            Assert.True(GlobalInfo.Items.LookUp("A100"));
            Assert.Equal(3m, GlobalInfo.Items.Counted);
            Assert.Equal(1, GlobalInfo.SystemDB.ExecuteScalerInteger("SELECT COUNT(*) FROM Details WHERE ID='000000001' AND Quantity=3"));

            // Each carton is saved with the quantities of one carton.
            tbStock.Text = "A100";
            tbStkQty.Text = "4";
            tbQty.Text = "1";
            Field<TextBox>(items, "tbCartons").Text = "2";
            Field<Button>(items, "withEventsField_btnSave").PerformClick();
            // With 2 in tbCartons, one save writes two rows, each with Quantity 1 and StockingQty
            // 4.
            Assert.Equal(2, GlobalInfo.SystemDB.ExecuteScalerInteger("SELECT COUNT(*) FROM Details WHERE ID='000000001' AND Quantity=1 AND StockingQty=4"));

            // With the line's 5 counted, one more finds no open line: nothing is saved and the entry
            // stays for the user.
            tbStock.Text = "A100";
            tbStkQty.Text = "4";
            tbQty.Text = "1";
            // The save runs inside ControlTests.ClosingMessageBoxes, and its result must be 1, the
            // one refusal.
            Assert.Equal(1, ControlTests.ClosingMessageBoxes(() => { Field<Button>(items, "withEventsField_btnSave").PerformClick(); Application.DoEvents(); }));
            Assert.Equal("1", tbQty.Text);
            // Still 3 rows: 1 from the first save and 2 from the cartons.
            Assert.Equal(3, GlobalInfo.SystemDB.ExecuteScalerInteger("SELECT COUNT(*) FROM Details WHERE ID='000000001'"));

            // Closing the items screen brings back gfrmMain, whose list shows the receiver.
            typeof(gfrmItems).GetMethod("CloseConfirmed", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(items, null);
            Application.DoEvents();
            gfrmMain main = My.MyProject.Forms.gfrmMain;
            Assert.True(main.Visible);
            // The main list is bound to a DataTable, searched here by its ID column.
            var list = (DataTable)main.dgMain.DataSource;
            Assert.Contains(list.Rows.Cast<DataRow>(), r => r["ID"].ToString() == "000000001");
            // Hidden, not disposed, so My.MyProject.Forms still holds gfrmMain.
            main.Hide();
        }
    }
}
