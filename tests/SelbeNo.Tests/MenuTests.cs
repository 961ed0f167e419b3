using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    public class MenuTests
    {
        static MenuTests()
        {
            if (GlobalInfo.Translation == null)
                GlobalInfo.Translation = new clsTranslate();
        }

        /// <summary>
        /// The names of the methods a menu item's Click runs (Mono keeps them in the item's
        /// Events list under the static ClickEvent key).
        /// </summary>
        static string[] ClickHandlers(MenuItem mi)
        {
            object key = typeof(MenuItem).GetField("ClickEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var events = (EventHandlerList)typeof(Component).GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mi, null);
            Delegate d = events[key];
            return d == null ? new string[0] : d.GetInvocationList().Select(x => x.Method.Name).ToArray();
        }

        static Dictionary<string, string> Items(Form frm, string menu)
        {
            MenuItem top = frm.Menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == menu);
            return top.MenuItems.Cast<MenuItem>().ToDictionary(m => m.Text, m => ClickHandlers(m).Single());
        }

        [Fact]
        public void ProgramMenuReachesTheHelpServicesAndViewHandlers()
        {
            using (Form frm = new Form())
            {
                // As AddMenu builds them for the main menu screen (less the query menu); a second
                // AddHelp adds nothing.
                gmdlMenus.CreateMenu(frm);
                gmdlMenus.AddView(frm);
                gmdlMenus.AddServices(frm);
                gmdlMenus.AddHelp(frm);
                gmdlMenus.AddHelp(frm);

                Assert.Equal(new[] { "View", "Services", "Help" }, frm.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
                Assert.Equal(new Dictionary<string, string> {
                    { "About", "MenuHelpAbout" }, { "System Information", "MenuHelpSystem" }, { "Scan Test", "MenuHelpScanTest" },
                    { "Set Printer", "MenuHelpSetPrinter" }, { "Set Scale", "MenuHelpSetScale" }, { "Support Logs", "MenuHelpFtpLogFiles" } },
                    Items(frm, "Help"));
                Assert.Equal(new Dictionary<string, string> {
                    { "Updates", "MenuServicesUpdates" }, { "Check", "MenuServicesCheck" }, { "Setup", "MenuServicesSetup" }, { "Settings", "MenuServicesSettings" } },
                    Items(frm, "Services"));
                Assert.Equal(new Dictionary<string, string> {
                    { "Scan Codes", "MenuViewCodes" }, { "Stock Codes", "MenuViewStockCodes" }, { "Warehouses", "MenuViewWarehouses" },
                    { "Bins", "MenuViewBins" }, { "Lists", "MenuViewLists" }, { "Bin Maintenance", "MenuBinMaint" }, { "Default Bin", "MenuDefaultBin" } },
                    Items(frm, "View"));
            }
        }

        [Fact]
        public void UpdateFormsServicesMenuLeavesOutUpdates()
        {
            using (Form frm = new Form())
            {
                gmdlMenus.AddServices(frm, false);
                Assert.Equal(new[] { "Check", "Setup", "Settings" }, Items(frm, "Services").Keys);
            }
        }

        [Fact]
        public void ContextMenuScanEntryFeedsTheScanner()
        {
            using (Label lbl = new Label())
            {
                gmdlMenus.AddContextMenu(lbl);
                MenuItem mi = lbl.ContextMenu.MenuItems.Cast<MenuItem>().Single();
                Assert.Equal("Scan Entry", mi.Text);
                Assert.Equal(new[] { "ScanEntry" }, ClickHandlers(mi));
            }
        }
    }
}
