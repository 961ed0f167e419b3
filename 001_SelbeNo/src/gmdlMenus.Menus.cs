/*
 * Builds a form's top-level Help, View, Services and Query menus, adds a Switch-menu entry for
 * each module, and gives a control a right-click Scan Entry item. Each builder asks
 * AddTransaltedToMenu for its top-level item and stops without adding anything when that comes
 * back null. The items are wired to handlers kept in the other part of gmdlMenus. All query items
 * share the static lclMenuEvent, so AddQueries must set it before it calls AddQuery.
 */
using System;
using System.Windows.Forms;

namespace SelbeNo
{
    /// <summary>
    /// The menu builders: each adds one top-level menu to the form (once) and attaches the
    /// handlers kept in gmdlMenus.cs.
    /// </summary>
    static partial class gmdlMenus
    {
        public static void AddHelp(Form frm)
        {
            MenuItem help = AddTransaltedToMenu(frm, "Help");
            // A null item means there is no top-level menu to fill, so none of the sub-items below
            // are added.
            if (help == null)
            {
                return;
            }
            AddTranslatedToSubMenu(help, "About", MenuHelpAbout);
            AddTranslatedToSubMenu(help, R.gcSystemInformation, MenuHelpSystem);
            AddTranslatedToSubMenu(help, "Scan Test", MenuHelpScanTest);
            AddTranslatedToSubMenu(help, "Set Printer", MenuHelpSetPrinter);
            AddTranslatedToSubMenu(help, "Set Scale", MenuHelpSetScale);
            AddTranslatedToSubMenu(help, R.gcSupportLogs, MenuHelpFtpLogFiles);
        }

        /// <summary>
        /// Gives the control a context menu with "Scan Entry", which feeds a typed scan through the
        /// scanner queue like a hardware read.
        /// </summary>
        public static void AddContextMenu(Control ctl)
        {
            // An existing context menu is kept and the new item goes after its items, so each call
            // adds one more Scan Entry.
            if (ctl.ContextMenu == null)
            {
                ctl.ContextMenu = new ContextMenu();
            }
            MenuItem t = new MenuItem();
            t.Text = GlobalInfo.Translation.Translate(R.gcScanEntry);
            t.Click += Scanning.ScanEntry;
            ctl.ContextMenu.MenuItems.Add(t);
        }

        public static void AddView(Form frm)
        {
            MenuItem view = AddTransaltedToMenu(frm, R.gcView);
            if (view == null)
            {
                return;
            }
            AddTranslatedToSubMenu(view, R.gcScanCodes, MenuViewCodes);
            AddTranslatedToSubMenu(view, R.gcStockCodes, MenuViewStockCodes);
            AddTranslatedToSubMenu(view, R.gcWarehouses, MenuViewWarehouses);
            AddTranslatedToSubMenu(view, R.gcBins, MenuViewBins);
            AddTranslatedToSubMenu(view, "Lists", MenuViewLists);
            AddTranslatedToSubMenu(view, "Bin Maintenance", MenuBinMaint);
            AddTranslatedToSubMenu(view, "Default Bin", MenuDefaultBin);
        }

        /// <summary>
        /// Adds one module to the "Switch" menu; MenuHelpSwitchModule later maps its caption back to
        /// the program. A Position below 0 appends.
        /// </summary>
        public static MenuItem AddOneModule(MenuItem Menu, string Name, gclsInfo.eProgram Program, int Position)
        {
            MenuItem t = AddTranslatedToSubMenu(Menu, Name, MenuHelpSwitchModule);
            // The item was just appended last; removing it and inserting it again moves it to
            // index Position. For example, 0 makes it the first entry and shifts the others down
            // by one.
            if (Position >= 0)
            {
                Menu.MenuItems.Remove(t);
                Menu.MenuItems.Add(Position, t);
            }
            return t;
        }

        /// <summary>
        /// IncludeUpdates is false on the update form itself, so it does not offer to open itself.
        /// </summary>
        public static void AddServices(Form frm, bool IncludeUpdates)
        {
            MenuItem services = AddTransaltedToMenu(frm, "Services");
            if (services == null)
            {
                return;
            }
            if (IncludeUpdates)
            {
                AddTranslatedToSubMenu(services, "Updates", MenuServicesUpdates);
            }
            AddTranslatedToSubMenu(services, "Check", MenuServicesCheck);
            AddTranslatedToSubMenu(services, "Setup", MenuServicesSetup);
            AddTranslatedToSubMenu(services, "Settings", MenuServicesSettings);
        }

        /// <summary>
        /// The standard queries, then the custom queries from the settings (Custom1 is the first).
        /// QueryEvent replaces MenuQuery when a form runs the query itself.
        /// </summary>
        public static void AddQueries(Form frm, EventHandler QueryEvent)
        {
            MenuItem query = AddTransaltedToMenu(frm, "Query");
            if (query == null)
            {
                return;
            }
            // The handler is stored rather than passed down. AddQuery subscribes whatever
            // lclMenuEvent holds when each item is added, so a later AddQueries call with another
            // handler changes only the items added after it.
            lclMenuEvent = (QueryEvent == null) ? new EventHandler(MenuQuery) : QueryEvent;

            AddQuery(query, gfrmQuery.eQueryType.StockCode, "Stock Code");
            AddQuery(query, gfrmQuery.eQueryType.Warehouse, "Warehouse");
            AddQuery(query, gfrmQuery.eQueryType.Bin, "Bin");
            AddQuery(query, gfrmQuery.eQueryType.LotNumber, "Lot");
            AddQuery(query, gfrmQuery.eQueryType.Serial, "Serial");
            AddQuery(query, gfrmQuery.eQueryType.SalesOrder, "Sales Order");
            AddQuery(query, gfrmQuery.eQueryType.PurchaseOrder, "Purchase Order");
            AddQuery(query, gfrmQuery.eQueryType.Job, "Job");
            AddQuery(query, gfrmQuery.eQueryType.DispatchNote, "Dispatch Note");
            AddQuery(query, gfrmQuery.eQueryType.Shipment, "Shipment");
            AddQuery(query, gfrmQuery.eQueryType.PalletCarton, "Pallet/Carton");

            // The license-plate queries are filled into their own submenu before it is attached
            // under Query; its caption is translated here.
            MenuItem plates = new MenuItem();
            plates.Text = GlobalInfo.Translation.Translate("License Plates");
            AddQuery(plates, gfrmQuery.eQueryType.LPSummary, "Plate Summary");
            AddQuery(plates, gfrmQuery.eQueryType.LPDetail, "Plate Detail");
            AddQuery(plates, gfrmQuery.eQueryType.LPList, "Plate List");
            AddQuery(plates, gfrmQuery.eQueryType.LPListBySO, "Plates by Sales Order");
            AddQuery(plates, gfrmQuery.eQueryType.LPStockCode, "Plates by Stock Code");
            query.MenuItems.Add(plates);

            if (GlobalInfo.Info.QueryList != null)
            {
                // Each saved query QueryList[i] is paired with the type Custom1 + i. The loop
                // stops at the end of the list or once that type would pass Custom9, and list
                // entries beyond that point get no item. With three saved queries, i runs from 0
                // to 2 and uses Custom1 through Custom1 + 2.
                for (int i = 0; i < GlobalInfo.Info.QueryList.Count && gfrmQuery.eQueryType.Custom1 + i <= gfrmQuery.eQueryType.Custom9; i++)
                {
                    AddQuery(query, gfrmQuery.eQueryType.Custom1 + i, GlobalInfo.Info.QueryList[i].Name);
                }
            }
        }

        private static void AddQuery(MenuItem Menu, gfrmQuery.eQueryType QueryType, string Caption)
        {
            // The caption is stored on MyTag as given, untranslated. The item is tied to the
            // handler chosen by the most recent AddQueries call.
            MyMenuItem i = NewMyMenuItem(QueryType);
            i.MyTag = Caption;
            i.Click += lclMenuEvent;
            Menu.MenuItems.Add(i);
        }
    }
}
