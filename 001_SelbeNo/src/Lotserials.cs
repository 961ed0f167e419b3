/*
 * Turns a parent stock code's bill of material into a list of components with their lot, serial
 * and bin requirements, and collects lot, serial and bin allocations for them. LoadBOM sends a
 * BOMQRY query, walks the reply and calls AddItem for each component with a positive quantity.
 * AddItem adds a BOMComponent to the BillOfMaterial collection and a matching entry to an internal
 * list, using the stock and warehouse lookups in GlobalInfo. Callers then use Count and SetTo to
 * step through the entries and read them through the properties. AddLot, AddSerial and AddBin fill
 * LSDetail lists, which Find and FindNext scan by stock code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using System.Data.SqlServerCe;
using System.Xml;
using System.IO;
using System.Globalization;

namespace SelbeNo
{
    /// <summary>
    /// Each AddItem call appends one entry to both the BillOfMaterial collection and cList, so
    /// items added only through AddItem share the same index in both.
    /// </summary>
    public class clsLSInfo
    {
        string sErrorMessage = string.Empty;
        BillOfMaterial lclBOM;
        BOMComponent lclComponent;
        /// <summary>
        /// Per-component record; because it is a struct, reading it out of cList gives a copy, so
        /// the property setters below change only the current CS and not the entry already stored
        /// in the list.
        /// </summary>
        struct ComponentStructure
        {
            public string Component;
            public decimal Quantity;
            public gclsStockCodes.eLots Lots;
            public gclsStockCodes.eSerials Serials;
            public bool Bins;
            public string UOM;
            public string PartCategory;
        }
        /// <summary>
        /// The current component: filled by AddItem before it is stored, or copied in from cList by
        /// SetTo; all the component properties read and write this value.
        /// </summary>
        ComponentStructure CS;
        List<ComponentStructure> cList;

        /// <summary>
        /// Each is created on the first AddLot, AddSerial or AddBin call, so until something is
        /// added it stays null and LotInfo, SerialInfo or BinInfo returns null.
        /// </summary>
        LSDetail LotList;
        LSDetail SerialList;
        LSDetail BinList;

        public BOMComponent ComponentInfo
        {
            get { return lclComponent; }
        }
        public string ErrorMessage
        {
            get { return sErrorMessage; }
        }
        public BillOfMaterial BOM
        {
            get { return lclBOM; }
        }

        public void AddItem(string Stock, string Component, decimal Quantity)
        {
            AddItem(Stock, Component, Quantity, string.Empty, string.Empty, string.Empty);
        }

        public void AddItem(string Stock, string Component, decimal Quantity, string UOM)
        {
            AddItem(Stock, Component, Quantity, UOM, string.Empty, string.Empty);
        }
        public void AddItem(string Stock, string Component, decimal Quantity, string UOM, string Category)
        {
            AddItem(Stock, Component, Quantity, UOM, Category, string.Empty);
        }
        /// <summary>
        /// The steps must run in this order: lclComponent has to be set before CheckLS, which
        /// writes the lot and serial flags onto it, and CS has to be reset so nothing from the
        /// previous component carries into the new entry.
        /// </summary>
        public void AddItem(string Stock, string Component, decimal Quantity, string UOM, string Category, string Warehouse)
        {
            lclComponent = lclBOM.Add(Component, Quantity, Category, UOM, Warehouse);
            CS = new ComponentStructure();

            this.Component = Component;
            this.Quantity = Quantity;
            CheckLS(Component);
            CS.UOM = UOM;
            CS.PartCategory = Category;

            // The bin flag depends on the warehouse, not on the stock item, so it is read from the
            // warehouse lookup.
            GlobalInfo.WhseLookup.Lookup(Warehouse);
            CS.Bins = GlobalInfo.WhseLookup.Bins;

            cList.Add(CS);
        }

        public string Component
        {
            set { CS.Component = value; }
            get { return CS.Component; }
        }
        public decimal Quantity
        {
            set { CS.Quantity = value; }
            get { return CS.Quantity; }
        }
        public string UOM
        {
            set { CS.UOM = value; }
            get { return CS.UOM; }
        }
        public string PartCategory
        {
            set { CS.PartCategory = value; }
            get { return CS.PartCategory; }
        }
        public gclsStockCodes.eLots Lots
        { get { return CS.Lots; } }

        public gclsStockCodes.eSerials Serials
        { get { return CS.Serials; } }

        public bool Bins
        { get { return CS.Bins; } }

        /// <summary>
        /// When the stock code is found, copies its lot and serial settings into both the current
        /// entry and the last added BOMComponent. When it isn't, CS keeps the flags it already had,
        /// and the component keeps those set by its own constructor.
        /// </summary>
        public void CheckLS(string sStk)
        {
            if (GlobalInfo.StockLookup.Lookup(sStk))
            {
                CS.Lots = GlobalInfo.StockLookup.Lots;
                CS.Serials = GlobalInfo.StockLookup.Serials;
                lclComponent.Lots = CS.Lots;
                lclComponent.Serials = CS.Serials;
            }
        }

        public int Count
        { get { return cList.Count; } }

        /// <summary>
        /// Makes entry value (zero-based) the current component so the properties read it; an index
        /// outside 0 to Count - 1 throws from the list indexer.
        /// </summary>
        public void SetTo(int value)
        {
            CS = cList[value];
        }

        public void AddLot(string Stock, string Lot, decimal Quantity)
        {
            if (LotList == null) { LotList = new LSDetail(); }
            LotList.AddLot(Stock, Lot, Quantity);
        }
        public void AddSerial(string Stock, string Serial, decimal Quantity)
        {
            if (SerialList == null) { SerialList = new LSDetail(); }
            SerialList.AddSerial(Stock, Serial, Quantity);
        }
        public void AddBin(string Stock, string Bin, decimal Quantity)
        {
            if (BinList == null) { BinList = new LSDetail(); }
            BinList.AddBin(Stock, Bin, Quantity);
        }

        public LSDetail LotInfo
        { get { return LotList; } }
        public LSDetail SerialInfo
        { get { return SerialList; } }
        public LSDetail BinInfo
        { get { return BinList; } }

        public clsLSInfo()
        {
            cList = new List<ComponentStructure>();
            lclBOM = new BillOfMaterial();
        }

        /// <summary>
        /// Uses route "0"; the two-argument form adds the Route tag only when the route is not
        /// empty.
        /// </summary>
        public bool LoadBOM(string StockCode) { return LoadBOM(StockCode, "0"); } // 04-May-2011 - Changed to use route BOM

        /// <summary>
        /// Builds a query of the form Query/Key/StockCode plus Option flags, runs it, and adds each
        /// component in the reply through AddItem. Returns false with ErrorMessage set when the
        /// reply is empty or is not well-formed XML; otherwise returns true, even when no component
        /// was added.
        /// </summary>
        public bool LoadBOM(string StockCode, string Route)
        {
            gclsXML pXML = new gclsXML();

            pXML.AddLevel("Query");
            pXML.AddLevel("Key");
            pXML.AddTag("StockCode", StockCode);
            pXML.EndLevel();
            pXML.AddLevel("Option");

            if (Route.Length > 0)
            { pXML.AddTag("Route", Route); }

            pXML.AddTag("IncludeIcons", "N");
            pXML.AddTag("IncludeComponentNarrations", "N");
            pXML.AddTag("IncludeOperationNarrations", "N");
            pXML.AddTag("IncludeCustomForms", "N");
            pXML.AddTag("IncludeCoProduct", "N");
            pXML.Close();

            // An empty reply is taken as failure, and the query object's ErrorString is appended
            // to the message.
            string BOM = GlobalInfo.SYSPRO.TryQuery("BOMQRY", pXML.XMLString);

            if (BOM.Length == 0)
            {
                sErrorMessage = "Unable to Query BOM" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString;
                return false;
            }

            // Load the xml string into the dom.
            string ComponentStock = string.Empty;
            decimal Quantity = 0;
            string Warehouse = string.Empty;

            string UOM = string.Empty;
            string PartCat = string.Empty;

            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, DTDs or external entities named in the reply are not fetched while
            // loading.
            xmldoc.XmlResolver = null;
            try { xmldoc.Load(new StringReader(BOM)); }
            catch (Exception e) { sErrorMessage = "Unable to Query BOM" + GlobalInfo.CrLf + e.Message; return false; }

            XmlNode bnode = null;
            // Only elements on the path BomQuery, Parent, Component are read; the children of each
            // Component element give the stock code, QtyPer, warehouse, stock unit and part
            // category.
            foreach (XmlNode n in xmldoc.ChildNodes)
            {
                bnode = n;

                if (bnode.Name == "BomQuery")
                {
                    XmlElement xnode = null;
                    foreach (XmlElement e in bnode.ChildNodes) // parent only .. !
                    {
                        xnode = e;
                        if (xnode.Name == "Parent")
                        {
                            XmlElement comp_node = null;
                            foreach (XmlElement e1 in xnode.ChildNodes)
                            {
                                comp_node = e1;
                                if (comp_node.Name == "Component")
                                {
                                    XmlElement eNode = null;
                                    foreach (XmlElement e2 in comp_node.ChildNodes)
                                    {
                                        eNode = e2;
                                        switch (eNode.Name)
                                        {
                                            case "Component":
                                                ComponentStock = eNode.InnerText;
                                                break;

                                            case "QtyPer":
                                                // Parsed with the invariant culture, so a reply
                                                // such as "1.5" reads the same on every locale.
                                                Quantity = Convert.ToDecimal(eNode.InnerText, CultureInfo.InvariantCulture);
                                                break;

                                            case "Warehouse":
                                                Warehouse = eNode.InnerText;
                                                break;

                                            case "StockUom":
                                                UOM = eNode.InnerText;
                                                break;

                                            case "PartCategory":
                                                PartCat = eNode.InnerText;
                                                break;
                                        }
                                    }
                                    // A component is added only with a positive quantity, so zero
                                    // lines are dropped; e.g. QtyPer 0 adds nothing, while QtyPer
                                    // 2.5 adds the component with quantity 2.5.
                                    if (Quantity > 0)
                                    {
                                        AddItem(StockCode, ComponentStock, Quantity, UOM, PartCat, Warehouse);

                                        // Resetting stock code and quantity means a following
                                        // Component element that lacks QtyPer reads 0 and is
                                        // skipped rather than re-adding the previous component.
                                        ComponentStock = string.Empty;
                                        Quantity = 0;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// One BOM line. The constructor looks the component up in the stock lookup and takes its lot,
    /// serial and LPRequired flags from it; Counted starts at zero.
    /// </summary>
    public class BOMComponent
    {
        public string Component;
        public decimal Quantity;
        public decimal Counted;
        public gclsStockCodes.eLots Lots;
        public gclsStockCodes.eSerials Serials;
        public string PartCategory;

        public gclsStockCodes.eYesNo LPRequired;

        public string UOM;
        public string Warehouse;
        public BOMComponent(string Component, decimal Quantity, string PartCategory)
        {
            this.Component = Component;
            this.Quantity = Quantity;
            this.PartCategory = PartCategory;

            Counted = 0;

            GlobalInfo.StockLookup.Lookup(Component);
            Lots = GlobalInfo.StockLookup.Lots;
            Serials = GlobalInfo.StockLookup.Serials;

            LPRequired = GlobalInfo.StockLookup.LPRequired;
        }
    }

    /// <summary>
    /// Typed list of BOMComponent over CollectionBase; the indexer casts each stored object back to
    /// BOMComponent.
    /// </summary>
    public class BillOfMaterial : System.Collections.CollectionBase
    {
        public BOMComponent this[int Index]
        {
            get { return (BOMComponent)List[Index]; }
            set { List[Index] = value; }
        }

        /// <summary>
        /// Creates, stores and returns the component so the caller can keep changing it;
        /// clsLSInfo.CheckLS writes flags through this returned reference.
        /// </summary>
        public BOMComponent Add(string Component, decimal Quantity, string PartCategory, string UOM, string Warehouse)
        {
            BOMComponent NewComp = new BOMComponent(Component, Quantity, PartCategory);
            NewComp.UOM = UOM;
            NewComp.Warehouse = Warehouse;
            List.Add(NewComp);

            return NewComp;
        }
    }


    // ++++++++++++++++++++++++++++++++++++++++++++++++++++

    public class LSDetail
    {
        /// <summary>
        /// One allocation: the stock code, the lot, serial or bin named in LSInfo, and its
        /// quantity.
        /// </summary>
        public struct LotSerialDetail
        {
            public string Component;
            public string LSInfo;
            public decimal Quantity;
        }

        /// <summary>
        /// Separate lists for lots, serials and bins, each created on its first add; only the lot
        /// list is searched by Find.
        /// </summary>
        List<LotSerialDetail> lclLotList;
        List<LotSerialDetail> lclSerialList;
        List<LotSerialDetail> lclBinList;

        /// <summary>
        /// Search state shared by Find and FindNext: iPtr is the index of ls in the lot list, and
        /// sStk is the stock code being sought.
        /// </summary>
        int iPtr;
        LotSerialDetail ls;
        string sStk;

        public void AddLot(string Stock, string Lot, decimal Quantity)
        {
            if (lclLotList == null) { lclLotList = new List<LotSerialDetail>(); }
            LotSerialDetail lsd = new LotSerialDetail();
            lsd.Component = Stock;
            lsd.LSInfo = Lot;
            lsd.Quantity = Quantity;
            lclLotList.Add(lsd);
        }
        public void AddSerial(string Stock, string Serial, decimal Quantity)
        {
            if (lclSerialList == null) { lclSerialList = new List<LotSerialDetail>(); }
            LotSerialDetail lsd = new LotSerialDetail();
            lsd.Component = Stock;
            lsd.LSInfo = Serial;
            lsd.Quantity = Quantity;
            lclSerialList.Add(lsd);
        }
        public void AddBin(string Stock, string Bin, decimal Quantity)
        {
            if (lclBinList == null) { lclBinList = new List<LotSerialDetail>(); }
            LotSerialDetail lsd = new LotSerialDetail();
            lsd.Component = Stock;
            lsd.LSInfo = Bin;
            lsd.Quantity = Quantity;
            lclBinList.Add(lsd);
        }

        /// <summary>
        /// Starts a scan of the lot list at its first entry and returns true when an entry for
        /// Stock is found, leaving that entry in Lot and LotQuantity. E.g. with entries for A, B,
        /// A, Find("B") stops at index 1.
        /// </summary>
        public bool Find(string Stock)
        {
            if (LotList.Count == 0) { return false; }
            sStk = Stock;
            iPtr = 0;
            ls = LotList[iPtr];
            return FindNext();
        }
        public bool FindNext()
        {
            // Advances one entry at a time until the component matches; reaching the last entry
            // without a match returns false. A call made while ls already matches returns true
            // without moving.
            while (sStk != ls.Component)
            {
                if (iPtr < LotList.Count - 1)
                {
                    iPtr = iPtr + 1;
                    ls = LotList[iPtr];
                }
                else { return false; }
            }
            return true;
        }

        public string Lot
        { get { return ls.LSInfo; } }
        /// <summary>
        /// Formatted with the current culture, so the decimal separator follows the device's
        /// settings.
        /// </summary>
        public string LotQuantity
        { get { return ls.Quantity.ToString(); } }

        public List<LotSerialDetail> LotList
        { get { return lclLotList; } }
        public List<LotSerialDetail> SerialList
        { get { return lclSerialList; } }
        public List<LotSerialDetail> BinList
        { get { return lclBinList; } }
    }
}
