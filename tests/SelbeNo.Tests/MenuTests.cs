/*
 * Checks the menus that gmdlMenus builds in two ways: which handler each item's Click is wired to,
 * read by reflection, and what happens when an item is clicked on a shown screen. Click handles
 * the second case from start to finish. It shows a bare form modally, clicks the item once the
 * form is shown, and uses a timer to deal with every dialog that opens. Message box texts, errors
 * and timeouts collect in Boxes, which each test expects to be empty or to equal a known list.
 */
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
        /// <summary>
        /// Runs once, before any test builds a menu; a translator that was already set elsewhere is
        /// kept and not replaced.
        /// </summary>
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
            // ClickEvent is a static key object, so GetValue takes null; the handlers are the
            // delegate stored under that key in Component's non-public Events list.
            object key = typeof(MenuItem).GetField("ClickEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var events = (EventHandlerList)typeof(Component).GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mi, null);
            Delegate d = events[key];
            // An item with no handler gives an empty array, and one with several handlers gives
            // their method names in invocation order.
            return d == null ? new string[0] : d.GetInvocationList().Select(x => x.Method.Name).ToArray();
        }

        /// <summary>
        /// Single throws if the menu is missing or appears twice, and the inner Single throws if an
        /// item has no handler or more than one. A duplicate item text makes ToDictionary throw.
        /// Any of these wiring errors fails the test right here.
        /// </summary>
        static Dictionary<string, string> Items(Form frm, string menu)
        {
            MenuItem top = frm.Menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == menu);
            return top.MenuItems.Cast<MenuItem>().ToDictionary(m => m.Text, m => ClickHandlers(m).Single());
        }

        /// <summary>
        /// xUnit creates a new MenuTests for every test, so each test starts with an empty list.
        /// </summary>
        readonly List<string> Boxes = new List<string>();

        /// <summary>
        /// Shows a menu screen as the run loop shows its screens and clicks Menu > Item on it. A
        /// timer answers message boxes, recording their text, gives each dialog the item opens
        /// the activation a window manager would (Xvfb runs none), then hands it to Leave, which
        /// leaves it as the user would. An error or ten seconds close the dialog, recorded too.
        /// </summary>
        void Click(string menu, string item, Action<Form> Leave, Action Before = null)
        {
            DirectFormTests.Start();
            Before?.Invoke();
            Form frm = new Form();
            gmdlMenus.CreateMenu(frm);
            gmdlMenus.AddView(frm);
            gmdlMenus.AddHelp(frm);
            // One ten second limit, counted from before the screen is shown, covers all the
            // dialogs the click opens.
            DateTime end = DateTime.Now.AddSeconds(10);
            var activated = new HashSet<Form>();
            Timer t = new Timer();
            t.Interval = 100;
            t.Tick += delegate
            {
                // ToList takes a copy first, because closing a dialog changes
                // Application.OpenForms while it is being walked; the menu screen itself is
                // skipped.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && f != frm).ToList())
                {
                    // The timeout is checked first, so once it passes, every dialog still open is
                    // cancelled and recorded, message boxes included. Message boxes are recognised
                    // by the runtime's type name, and their text is read from a private field.
                    if (DateTime.Now > end) { Boxes.Add("timed out"); f.DialogResult = DialogResult.Cancel; }
                    else if (f.GetType().Name == "MessageBoxForm") { Boxes.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f)); f.Close(); }
                    else
                    {
                        // OnActivated is invoked by reflection, so anything it throws arrives
                        // wrapped in TargetInvocationException; the inner message is recorded and
                        // the dialog is cancelled. Exceptions thrown by Leave itself are not
                        // caught here.
                        try
                        {
                            // The first tick that sees a dialog only activates it, and Leave runs
                            // on a later tick. Leave runs again on every tick for as long as the
                            // dialog stays open.
                            if (activated.Add(f))
                                typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { EventArgs.Empty });
                            else
                                Leave(f);
                        }
                        catch (TargetInvocationException e) { Boxes.Add(e.InnerException.Message); f.DialogResult = DialogResult.Cancel; }
                    }
                }
            };
            frm.Shown += delegate
            {
                // Set before the click, so the item's handler already sees this menu screen as
                // ReturnForm.
                gmdlMain.ReturnForm = frm;
                frm.Menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == menu).MenuItems.Cast<MenuItem>().Single(m => m.Text == item).PerformClick();
                // PerformClick runs the handler synchronously, including any modal dialog it
                // opens, so this Close ends ShowDialog only after that work is done.
                frm.Close();
            };
            t.Start();
            try
            {
                frm.ShowDialog();
            }
            finally
            {
                // Both stops run even if ShowDialog throws, so a failing test leaves no timer or
                // harness running for the next test.
                t.Stop();
                DirectFormTests.Stop();
            }
        }

        [Fact]
        public void BinMaintenanceIsNotShownAgainAfterExit()
        {
            // Leaves the bins screen by scanning E with an empty value; the screen is then hidden
            // anyway, so later tests don't find it left open.
            Click("View", "Bin Maintenance", f => DirectFormTests.Scan((clsFrmBins)f, "E", string.Empty));
            clsFrmBins bins = My.MyProject.Forms.frmBins;
            bool shown = bins.Visible;
            bins.Hide();
            Assert.False(shown);
            Assert.Empty(Boxes);
        }

        [Fact]
        public void AboutShowsTheSplashUntilContinue()
        {
            Click("Help", "About", f => ((Splash)f).btnContinue.PerformClick());
            Assert.Empty(Boxes);
        }

        [Fact]
        public void SystemInformationShowsUntilContinue()
        {
            Click("Help", "System Information", f => ((SystemInfo)f).btnContinue.PerformClick());
            Assert.Empty(Boxes);
        }

        [Fact]
        public void SetScaleWithNoScaleFoundAsksForACode()
        {
            // With no scale found, an input form asks for a code, and cancelling it must bring up
            // no message box.
            Click("Help", "Set Scale", f => ((InputForm)f).btnCancel.PerformClick());
            Assert.Empty(Boxes);
        }

        // With an internal FTP site set, a web services error log goes to PostFile, whose answer
        // in this version the user sees.
        [Fact]
        public void SupportLogsTellsTheUploadsResult()
        {
            // Before runs after the harness starts but before the menu is built, so the FTP
            // setting and the error log file already exist when the item runs.
            Click("Help", "Support Logs", f => { }, delegate
            {
                GlobalInfo.Info.SaveInfo("InternalFtp", "localhost");
                System.IO.File.WriteAllText(gmdlMain.SystemDir + "errors-20261214.txt", "Error occuring at Monday, December 14, 2026");
            });
            // Exactly one box with this text is expected; a timeout or any other message would
            // appear as an extra entry.
            Assert.Equal(new[] { "Feature not available" }, Boxes);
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
                // Items maps each item's text to its single handler name, so this fails if an item
                // is renamed, missing, extra or wired to another method.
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
                // With false, the Services menu is built without Updates, and the remaining three
                // items are compared in order.
                gmdlMenus.AddServices(frm, false);
                Assert.Equal(new[] { "Check", "Setup", "Settings" }, Items(frm, "Services").Keys);
            }
        }

        [Fact]
        public void ContextMenuScanEntryFeedsTheScanner()
        {
            using (Label lbl = new Label())
            {
                // The label must get a context menu with exactly one item, or the following Single
                // throws.
                gmdlMenus.AddContextMenu(lbl);
                MenuItem mi = lbl.ContextMenu.MenuItems.Cast<MenuItem>().Single();
                Assert.Equal("Scan Entry", mi.Text);
                Assert.Equal(new[] { "ScanEntry" }, ClickHandlers(mi));
            }
        }
    }
}
