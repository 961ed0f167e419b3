/*
 * Builds the main menu of a WinForms form from translated items and holds the click handlers those
 * items run. CreateMenu attaches one MainMenu per form, and AddMenu then adds the Queries, View,
 * Services and Help groups in that order. AddModules builds a "Switch" menu from the module list
 * held in GlobalInfo.Info. Most handlers open a dialog or call gmdlMain and then show
 * gmdlMain.ReturnForm again if it is set. MyMenuItem carries a query type, so the single handler
 * MenuQuery can serve every query item.
 */
using System;
using System.Windows.Forms;

namespace SelbeNo
{
    static partial class gmdlMenus
    {
        private static EventHandler lclMenuEvent;

        /// <summary>
        /// Returns the form's existing menu, or attaches a new empty MainMenu first. Repeated calls
        /// therefore return the same menu, and every builder below adds to that one instance.
        /// </summary>
        public static MainMenu CreateMenu(Form frm)
        {
            if (frm.Menu == null)
            {
                MainMenu mnuSys = new MainMenu();
                frm.Menu = mnuSys;
            }
            return frm.Menu;
        }

        public static void AddMenu(Form frm)
        {
            // Each builder appends to the end of the menu, so the order of these calls sets the
            // left-to-right order of the top-level menus.
            CreateMenu(frm);

            AddQueries(frm);
            AddView(frm);
            AddServices(frm);
            AddHelp(frm);
        }

        /// <summary>
        /// Returns null when a top-level item whose Text equals the given Text already exists. The
        /// string comparison is ordinal and case-sensitive. Otherwise it appends a new item showing
        /// the translated text. Callers such as AddModules treat null as a sign that the menu is
        /// already built and stop.
        /// </summary>
        public static MenuItem AddTransaltedToMenu(Form frm, String Text)
        {
            MainMenu mnuSys = CreateMenu(frm);
            foreach (MenuItem i in mnuSys.MenuItems)
            {
                if (i.Text == Text)
                {
                    return null;
                }
            }
            MenuItem t = new MenuItem();
            t.Text = GlobalInfo.Translation.Translate(Text);
            mnuSys.MenuItems.Add(t);
            return t;
        }

        /// <summary>
        /// Appends a child with translated text under Menu and subscribes ClickEvent to it. If
        /// ClickEvent is null, no handler is attached.
        /// </summary>
        public static MenuItem AddTranslatedToSubMenu(MenuItem Menu,String Text,EventHandler ClickEvent)
        {
            MenuItem t = new MenuItem();
            t.Text = GlobalInfo.Translation.Translate(Text);
            Menu.MenuItems.Add(t);
            t.Click += ClickEvent;
            return t;
        }
        /// <summary>
        /// Forwards with true as the second argument.
        /// </summary>
        public static void AddServices(Form frm)
        {
            AddServices(frm, true);
        }

        /// <summary>
        /// Forwards with null as the second argument.
        /// </summary>
        public static void AddQueries(Form frm)
        {
            AddQueries(frm, null);
        }

        /// <summary>
        /// Setting MyTag stores the untranslated value and also sets the displayed Text to its
        /// translation, so MyTag and Text can differ. Query selects the mode that MenuQuery passes
        /// to gfrmQuery.
        /// </summary>
        public class MyMenuItem : MenuItem
        {
            private String lclTag;
            public gfrmQuery.eQueryType Query;
            public String MyTag
            {
                get
                {
                    return lclTag;
                }
                set
                {
                    lclTag = value;
                    this.Text = GlobalInfo.Translation.Translate(value);
                }
            }
        }
        /// <summary>
        /// The sender must be a MyMenuItem; a plain MenuItem makes the cast throw
        /// InvalidCastException. QueryType is set before ShowDialog so the form opens in that mode.
        /// ShowDialog blocks until the dialog closes, and only then is ReturnForm shown again.
        /// </summary>
        internal static void MenuQuery(Object sender, EventArgs e)
        {
            MyMenuItem m = (MyMenuItem)sender;

            My.MyProject.Forms.gfrmQuery.QueryType = m.Query;

            My.MyProject.Forms.gfrmQuery.ShowDialog();

            if (gmdlMain.ReturnForm != null)
            {
                gmdlMain.ReturnForm.Show();
            }
        }

        /// <summary>
        /// Builds "Switch" only once, because a second call gets null and returns. A module with
        /// Menu == 0 goes directly under Switch if it is active and is not the eMenu program. Any
        /// other Menu value puts an active module into the "License Plating" submenu. For example,
        /// with modules A (Menu 0, active) and B (Menu 1, inactive), Switch gets only A.
        /// </summary>
        public static void AddModules(Form frm)
        {
            MenuItem sys = AddTransaltedToMenu(frm, "Switch");
            if (sys == null)
            {
                return;
            }
            MenuItem module = new MenuItem();
            module.Text = GlobalInfo.Translation.Translate("License Plating");

            foreach (gclsInfo.ModuleStruct m in GlobalInfo.Info.ModuleList.Values)
            {
                if (m.Menu == 0)
                {
                    if ((m.pCode != gclsInfo.eProgram.eMenu) && (m.Active))
                    {
                        AddOneModule(sys, m.Name, m.pCode, -1);
                    }
                }
                else
                {
                    if (m.Active)
                    {
                        AddOneModule(module, m.Name, m.pCode, -1);
                    }
                }
            }
            // The submenu is attached only when at least one module went into it, so no empty
            // "License Plating" entry appears.
            if (module.MenuItems.Count > 0)
            {
                sys.MenuItems.Add(module);
            }
        }

        /// <summary>
        /// The same pattern is used by the Help handlers below: run the modal action, then show
        /// ReturnForm again if one is set.
        /// </summary>
        private static void MenuDefaultBin(Object sender, EventArgs e)
        {
            My.MyProject.Forms.frmDefaultBin.ShowDialog();
            if (gmdlMain.ReturnForm != null) {
                gmdlMain.ReturnForm.Show();
            }
        }
        private static void MenuBinMaint(Object sender, EventArgs e)
        {
            My.MyProject.Forms.frmBins.ShowDialog();
            if (gmdlMain.ReturnForm != null) {
                gmdlMain.ReturnForm.Show();
            }
        }
        private static void MenuHelpAbout(Object sender, EventArgs e)
        {
            gmdlMain.ShowSplash();
            if (gmdlMain.ReturnForm != null)
            {
                gmdlMain.ReturnForm.Show();
            }
        }

        private static void MenuHelpSetPrinter(Object sender, EventArgs e)
        {
            gmdlMain.ShowSetPrinter(new InputForm());
            if (gmdlMain.ReturnForm != null)
            {
                gmdlMain.ReturnForm.Show();
            }
        }
        private static void MenuHelpSetScale(Object sender, EventArgs e)
        {
            gmdlMain.ShowSetScale(new InputForm());
            if (gmdlMain.ReturnForm != null)
            {
                gmdlMain.ReturnForm.Show();
            }
        }

        private static void MenuHelpFtpLogFiles(Object sender, EventArgs e)
        {
            // When file access is disabled, this returns before the upload and also skips showing
            // ReturnForm again.
            if (GlobalInfo.CheckFileAccessDisabled()) { return; }
            gmdlMain.FtpLogFiles();
            if (gmdlMain.ReturnForm != null)
            {
                gmdlMain.ReturnForm.Show();
            }
        }
        private static void MenuHelpSystem(Object sender, EventArgs e)
        {
            gmdlMain.ShowSystemInfo();
            if (gmdlMain.ReturnForm != null)
            {
                gmdlMain.ReturnForm.Show();
            }
        }

        private static void MenuHelpScanTest(Object sender, EventArgs e)
        {
            gmdlMain.ShowScanTest();
            if (gmdlMain.ReturnForm != null)
            {
                gmdlMain.ReturnForm.Show();
            }
        }

        /// <summary>
        /// Maps the clicked item's Text to a program by exact, case-sensitive match against these
        /// English labels. Text that matches no case leaves prog as eUnknown, and that value is
        /// still passed to ShowModule.
        /// </summary>
        private static void MenuHelpSwitchModule(Object sender, EventArgs e)
        {

            MenuItem mi = (MenuItem)sender;
            gclsInfo.eProgram prog = gclsInfo.eProgram.eUnknown;
            switch (mi.Text)
            {
                case "Adjustments":
                    prog = gclsInfo.eProgram.eAdjustments;
                    break;
                case "Back Flushing":
                    prog = gclsInfo.eProgram.eBackFlushing;
                    break;
                case "Bin Transfers":
                    prog = gclsInfo.eProgram.eBinTransfers;
                    break;
                case "Job Allocations":
                    prog = gclsInfo.eProgram.eJobAllocations;
                    break;
                case "Job Issues":
                    prog = gclsInfo.eProgram.eJobIssues;
                    break;
                case "Job Receipts":
                    prog = gclsInfo.eProgram.eJobReceipts;
                    break;
                case "Kit Issues":
                    prog = gclsInfo.eProgram.eKitIssues;
                    break;
                case "Receiving":
                    prog = gclsInfo.eProgram.eDirectReceiving;
                    break;
                case "Requisitions":
                    prog = gclsInfo.eProgram.eDirectRequisitions;
                    break;
                case "Stock Take":
                    prog = gclsInfo.eProgram.eDirectStockTake;
                    break;
                case "Warehouse Transfers":
                    prog = gclsInfo.eProgram.eWhseTransfers;
                    break;
            }
            gmdlMain.ShowModule(prog);
        }

        /// <summary>
        /// Unlike the Help handlers, the Services and View handlers do not show ReturnForm again
        /// afterwards.
        /// </summary>
        private static void MenuServicesUpdates(Object sender, EventArgs e)
        {
            My.MyProject.Forms.gfrmUpdate.ShowDialog();
        }
        private static void MenuServicesCheck(Object sender, EventArgs e)
        {
            gmdlMain.CheckWebServices();
        }
        private static void MenuServicesSetup(Object sender, EventArgs e)
        {
            gmdlMain.SetupWebservices();
        }
        private static void MenuServicesSettings(Object sender, EventArgs e)
        {
            // Settings are edited only after the RF setup check passes; otherwise an error box is
            // shown and nothing changes.
            if (GlobalInfo.Info.CheckRFSetup() == false)
            {
                Window.mBoxError("WebServices Not Setup!", GlobalInfo.gblSystemName);
                return;
            }
            gmdlSettings.UpdateSettings();
            // After the settings are updated, the current program is reset to eUnknown.
            GlobalInfo.gblProgram = gclsInfo.eProgram.eUnknown;
        }

        /// <summary>
        /// Clears the stored codes under three keys. Because it takes no sender or EventArgs, it
        /// cannot be subscribed directly as a Click handler.
        /// </summary>
        private static void MenuServicesResetScreens()
        {
            GlobalInfo.Info.ClearCode("FormSave");
            GlobalInfo.Info.ClearCode("TableColumns");
            GlobalInfo.Info.ClearCode("TableColumnsSort");
        }

        private static void MenuViewCodes(Object sender, EventArgs e)
        {
            gmdlMain.ShowCodes();
        }
        private static void MenuViewStockCodes(Object sender, EventArgs e)
        {
            gmdlMain.ShowStocks();
        }
        private static void MenuViewWarehouses(Object sender, EventArgs e)
        {
            gmdlMain.ShowWarehouses();
        }
        private static void MenuViewBins(Object sender, EventArgs e)
        {
            gmdlMain.ShowBins();
        }
        private static void MenuViewLists(Object sender, EventArgs e)
        {
            gmdlMain.ShowLists();
        }
        /// <summary>
        /// Creates an item with only Query set. Its Text stays empty until MyTag is assigned, and
        /// the caller must still attach MenuQuery to Click.
        /// </summary>
        public static MyMenuItem NewMyMenuItem(gfrmQuery.eQueryType QueryType)
        {
            MyMenuItem i = new MyMenuItem();
            i.Query = QueryType;
            return i;
        }
    }
}
