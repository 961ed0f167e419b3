// Stand-in for the ERP behind the web services, a host this machine lacks: sessions, a small stock,
// warehouse, job, sales order, shipment and load data of its own, the business objects SelbeNo calls on
// it, and a record of every post it receives. Its registration check (EDIGRC) always refuses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;

/// <summary>An error the ERP reports for a call (the services turn it into a fault or an in-band exception).</summary>
class ErpException : Exception
{
    public ErpException(string message) : base(message) { }
}

class Erp
{
    class Stock { public string Description, Uom, SerialMethod = "N"; public decimal Cost; public Dictionary<string, Dictionary<string, decimal>> Bins = new Dictionary<string, Dictionary<string, decimal>>(); }
    class Unit { public int Number; public string IC = "", Serial = "", CoilType = ""; public bool OilTest; }
    class Plate { public string Status = "A", Container = "PALLET", Warehouse, Bin, Parent = "", Job = "", Order = ""; public List<string[]> Lines = new List<string[]>(); }  // line: stock, qty

    readonly object gate = new object();
    readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
    readonly Dictionary<string, string> warehouses = new Dictionary<string, string> { { "FG", "Finished goods" }, { "RM", "Raw materials" } };
    readonly Dictionary<string, Stock> stock = new Dictionary<string, Stock>();
    readonly Dictionary<string, string[]> jobs = new Dictionary<string, string[]>();  // job -> component, warehouse, qty per
    readonly Dictionary<string, string[]> made = new Dictionary<string, string[]>();  // job -> stock made, warehouse, qty to make, qty made
    readonly Dictionary<string, string[]> boms = new Dictionary<string, string[]>();  // parent -> component, qty per
    readonly Dictionary<string, string[]> orders = new Dictionary<string, string[]>();  // purchase order -> stock, warehouse, outstanding qty
    readonly Dictionary<string, decimal[]> salesLines = new Dictionary<string, decimal[]>();  // sales order -> order, ship, back order qty of its one line
    readonly Dictionary<string, string[]> salesOrders = new Dictionary<string, string[]>();  // sales order -> customer, line stock, line warehouse
    readonly Dictionary<string, string> dispatches = new Dictionary<string, string>();  // dispatch note -> sales order
    readonly Dictionary<string, string> shipments = new Dictionary<string, string>();  // shipment -> status code
    readonly Dictionary<string, string[]> lots = new Dictionary<string, string[]>();  // lot -> stock, warehouse, bin, qty
    readonly Dictionary<string, string[]> serials = new Dictionary<string, string[]>();  // serial -> stock, warehouse
    readonly Dictionary<string, string[]> transits = new Dictionary<string, string[]>();  // GIT reference -> from and to warehouse, stock, outstanding qty
    readonly Dictionary<string, string[]> sales = new Dictionary<string, string[]>();  // sales orders picked for shipping -> stock, warehouse, ship qty per line
    readonly Dictionary<string, string> files = new Dictionary<string, string>();  // export and saved files by name
    readonly Dictionary<string, string> stored = new Dictionary<string, string>();  // system/document -> saved file
    readonly HashSet<string> verified = new HashSet<string>();  // pallets (sales orders) verified
    int document;
    readonly Dictionary<string, List<Unit>> loads = new Dictionary<string, List<Unit>>();
    readonly Dictionary<string, Plate> plates = new Dictionary<string, Plate>();
    readonly Dictionary<string, string[]> queue = new Dictionary<string, string[]>();  // id -> BO, parameters, XMLIn, reply
    readonly Dictionary<string, decimal> scales = new Dictionary<string, decimal>();
    readonly StringBuilder received = new StringBuilder();
    int journal = 1000;

    public Erp()
    {
        AddStock("A100", "Hex bolt 10mm", "EA", "FG", "A1", 50, "A2", 25);
        AddStock("A100", null, null, "RM", "", 100);
        AddStock("B200", "Flat washer 10mm", "EA", "FG", "A1", 200);
        AddStock("K300", "Bolt kit", "KIT", "FG", "B1", 0);
        stock["A100"].Cost = 0.25m; stock["B200"].Cost = 0.05m; stock["K300"].Cost = 3m;
        jobs["J00001"] = new[] { "A100", "FG", "2", "B200", "FG", "4" };
        made["J00001"] = new[] { "K300", "FG", "10", "0" };
        boms["K300"] = new[] { "A100", "1", "B200", "2" };
        orders["P00001"] = new[] { "B200", "FG", "10" };
        salesOrders["100"] = new[] { "C001", "A100", "FG" };
        salesLines["100"] = new decimal[] { 5, 2, 3 };
        salesOrders["101"] = new[] { "C001", "B200", "FG" };
        salesLines["101"] = new decimal[] { 4, 4, 0 };
        dispatches["D00001"] = "100";
        shipments["1"] = "I";
        lots["LOT001"] = new[] { "B200", "FG", "A1", "50" };
        serials["SN0001"] = new[] { "K300", "FG" };
        serials["MR001"] = new[] { "A100", "FI" };  // a mill roll in finishing
        transits["GIT001"] = new[] { "FG", "RM", "A100", "5" };
        loads["100"] = Enumerable.Range(1, 3).Select(n => new Unit { Number = n, Serial = "S100-" + n }).ToList();
        orders["P00002"] = new[] { "A100", "FG", "10", "B200", "FG", "20" };
        sales["S00001"] = new[] { "A100", "FG", "5", "B200", "FG", "10" };
        AddPlate(1, "", "FG", "A1", "A100", "10");
        AddPlate(2, "", "FG", "A1", "B200", "5");
        AddPlate(3, LicensePlate(1), "FG", "A1", "A100", "4");
        AddPlate(4, "", "RM", "", "A100", "5");
        Plate issued = AddPlate(5, "", "FG", "A1", "A100", "2"), enRoute = AddPlate(6, "", "FG", "", "B200", "10");
        issued.Status = "J"; issued.Job = "J00001";
        enRoute.Status = "E"; enRoute.Order = "P00001";
        AddPlate(7, "", "FG", "A1", "A100", "3").Job = "J00001";
    }

    void AddStock(string code, string description, string uom, string warehouse, params object[] binQty)
    {
        if (!stock.ContainsKey(code)) stock[code] = new Stock { Description = description, Uom = uom };
        var bins = stock[code].Bins[warehouse] = new Dictionary<string, decimal>();
        for (int i = 0; i < binQty.Length; i += 2) bins[(string)binQty[i]] = Convert.ToDecimal(binQty[i + 1]);
    }

    static string LicensePlate(int n) { return n.ToString("D15"); }

    Plate AddPlate(int n, string parent, string warehouse, string bin, params string[] stockQty)
    {
        var p = plates[LicensePlate(n)] = new Plate { Warehouse = warehouse, Bin = bin, Parent = parent };
        for (int i = 0; i < stockQty.Length; i += 2) p.Lines.Add(new[] { stockQty[i], stockQty[i + 1] });
        return p;
    }

    /// <summary>A plate query (EDILPQ): the plate with its stock and the plates on it; for a
    /// NegativeAdjustment the inventory adjustment that takes its stock out of its bin, for a
    /// StockTake the stock take of its stock.</summary>
    string PlateQuery(XmlElement q)
    {
        string lp = Text(q, "Plate"), ret = Text(q, "Return");
        Plate p;
        lock (gate)
        {
            if (!plates.TryGetValue(lp, out p)) throw new ErpException("License plate '" + lp + "' not found");
            if (ret == "NegativeAdjustment")
                return "<PostInvAdjustments>" + string.Concat(p.Lines.Select(l => "<Item>" + Tag("Warehouse", p.Warehouse) + Tag("StockCode", l[0])
                    + Tag("Quantity", "-" + l[1]) + Tag("BinLocation", p.Bin) + "</Item>")) + "</PostInvAdjustments>";
            if (ret == "StockTake")
                return "<PostStockTake>" + string.Concat(p.Lines.Select(l => "<Item>" + Tag("WarehouseCode", p.Warehouse) + Tag("StockCode", l[0])
                    + Tag("Bin", p.Bin) + Tag("Quantity", l[1]) + "</Item>")) + "</PostStockTake>";
            var sb = new StringBuilder("<LicensePlateQuery><LicensePlate>" + Tag("Plate", lp) + Tag("StatusCode", p.Status) + Tag("Container", p.Container) + Tag("Warehouse", p.Warehouse)
                + Tag("Bin", p.Bin) + Tag("Parent", p.Parent) + Tag("Job", p.Job) + Tag("OriginalPO", p.Order));
            if (ret == "Plate")
                sb.Append("<Item>" + string.Concat(p.Lines.Select(l => "<StockDetail>" + Tag("Stock", l[0]) + Tag("Quantity", l[1]) + Tag("Warehouse", p.Warehouse) + "</StockDetail>"))
                    + string.Concat(plates.Where(c => c.Value.Parent == lp).Select(c => "<PlateDetail>" + Tag("Plate", c.Key) + Tag("Warehouse", c.Value.Warehouse) + Tag("Bin", c.Value.Bin) + "</PlateDetail>")) + "</Item>");
            else
                sb.Append(string.Concat(p.Lines.Select(l => "<Item>" + Tag("Stock", l[0]) + Tag("Quantity", l[1]) + "</Item>")));
            return sb + "</LicensePlate></LicensePlateQuery>";
        }
    }

    /// <summary>A plate added (EDILPM Add): the number given or the next one, in the container, warehouse and bin given.</summary>
    string NewPlate(XmlElement master)
    {
        string lp = Text(master, "LicensePlate/Plate");
        lock (gate)
        {
            if (lp.Length == 0) lp = LicensePlate(plates.Count + 1);
            plates[lp] = new Plate { Container = Text(master, "LicensePlate/Container"), Warehouse = Text(master, "LicensePlate/Warehouse"), Bin = Text(master, "LicensePlate/Bin") };
        }
        return lp;
    }

    /// <summary>A job added (WIPTJB Add): the next job number, making the stock code in the warehouse, with no materials yet.</summary>
    string NewJob(XmlElement job)
    {
        lock (gate)
        {
            string number = "J" + (made.Count + 1).ToString("D5");
            made[number] = new[] { Text(job, "Item/StockCode"), Text(job, "Item/Warehouse"), Text(job, "Item/QtyToMake"), "0" };
            jobs[number] = new string[0];
            return number;
        }
    }

    /// <summary>The items on the parent plate of a plate detail post once it is done: its stock lines and plates, with the post's items added or taken off.</summary>
    int Count(XmlElement detail, string action)
    {
        Plate p;
        string lp = Text(detail, "LicensePlate/ParentPlate");
        int items = detail.SelectNodes("LicensePlate/Item").Count;
        lock (gate)
        {
            int now = plates.TryGetValue(lp, out p) ? p.Lines.Count + plates.Values.Count(c => c.Parent == lp) : 0;
            return Math.Max(0, action == "Remove" ? now - items : now + items);
        }
    }

    /// <summary>A handheld query (EDIQRY): a page of this server's data for the key asked, by the
    /// query the parameters name; an unknown key is the query's error.</summary>
    string QueryPage(string type, XmlElement q)
    {
        string key, title;
        var rows = new List<string[]>();  // the first row holds the column heads
        lock (gate)
            switch (type)
            {
                case "InvQuery":
                    {
                        key = Text(q, "Key/StockCode");
                        Stock s = FindStock(key);
                        string[] only = Filter(q, "Warehouse");
                        title = "Stock code " + key + " " + s.Description;
                        rows.Add(new[] { "Warehouse", "Bin", "On hand" });
                        foreach (var w in s.Bins.Where(w => only == null || only.Contains(w.Key)))
                            rows.AddRange(w.Value.Select(b => new[] { w.Key, b.Key, Qty(b.Value) }));
                        break;
                    }
                case "BinQuery":
                    key = Text(q, "Key/Bin");
                    title = "Bin " + key;
                    rows.Add(new[] { "Stock code", "Warehouse", "On hand" });
                    foreach (var s in stock)
                        rows.AddRange(s.Value.Bins.Where(w => w.Value.ContainsKey(key)).Select(w => new[] { s.Key, w.Key, Qty(w.Value[key]) }));
                    if (rows.Count == 1) throw new ErpException("Bin '" + key + "' not found");
                    break;
                case "SoQuery":
                    key = Text(q, "Key/SalesOrder").TrimStart('0');
                    title = "Sales order " + key;
                    rows = SalesLines(key);
                    break;
                case "PoQuery":
                    key = Text(q, "Key/PurchaseOrder");
                    title = "Purchase order " + key;
                    rows = OrderLines(Find(orders, key, "Purchase order"));
                    break;
                case "DispatchQuery":
                    {
                        key = Text(q, "Key/DispatchNote");
                        string so = Find(dispatches, key, "Dispatch note");
                        title = "Dispatch note " + key + " for sales order " + so;
                        rows = SalesLines(so);
                        break;
                    }
                case "Shipment":
                    {
                        key = Text(q, "Key/Shipment").TrimStart('0');
                        title = "Shipment " + key;
                        rows.Add(new[] { "Status" });
                        rows.Add(new[] { Find(shipments, key, "Shipment") == "I" ? "Open" : "Released" });
                        break;
                    }
                case "JobQuery":
                    {
                        key = Text(q, "Key/Job");
                        string[] m = Find(jobs, key, "Job");
                        title = "Job " + key;
                        rows.Add(new[] { "Component", "Warehouse", "Qty per" });
                        for (int i = 0; i < m.Length; i += 3) rows.Add(new[] { m[i], m[i + 1], m[i + 2] });
                        break;
                    }
                case "LotQuery":
                    key = Text(q, "Key/LotJob");
                    title = "Lot " + key;
                    rows.Add(new[] { "Stock code", "Warehouse", "Bin", "On hand" });
                    rows.Add(Find(lots, key, "Lot"));
                    break;
                case "SerialQuery":
                    {
                        string[] serial = Filter(q, "SerialNumber"), code = Filter(q, "StockCode");
                        key = serial != null ? serial[0] : code != null ? code[0] : "";
                        title = "Serial " + key;
                        rows.Add(new[] { "Serial", "Stock code", "Warehouse" });
                        rows.AddRange(serials.Where(x => (serial == null || x.Key == serial[0]) && (code == null || x.Value[0] == code[0]))
                            .Select(x => new[] { x.Key, x.Value[0], x.Value[1] }));
                        if (rows.Count == 1) throw new ErpException("Serial '" + key + "' not found");
                        break;
                    }
                case "PalletCartonQuery":
                case "LPSummary":
                case "LPDetail":
                case "LPList":
                    {
                        key = Text(q, type == "PalletCartonQuery" ? "Key/PalletCarton" : "Plate");
                        Plate p = Find(plates, key, "License plate");
                        title = "License plate " + key + " in " + p.Warehouse + " " + p.Bin;
                        rows.Add(new[] { "Stock code / plate", "Quantity" });
                        rows.AddRange(p.Lines.Select(l => new[] { l[0], l[1] }));
                        rows.AddRange(plates.Where(c => c.Value.Parent == key).Select(c => new[] { c.Key, "" }));
                        break;
                    }
                case "LPListBySO":
                case "LPStockCode":
                    key = Text(q, type == "LPListBySO" ? "SalesOrder" : "StockCode");
                    title = "License plates for " + key;
                    rows.Add(new[] { "Plate", "Warehouse", "Bin" });
                    rows.AddRange(plates.Where(p => type == "LPListBySO" ? p.Value.Order == key : p.Value.Lines.Any(l => l[0] == key))
                        .Select(p => new[] { p.Key, p.Value.Warehouse, p.Value.Bin }));
                    if (rows.Count == 1) throw new ErpException("No license plates for '" + key + "'");
                    break;
                default:
                    throw new ErpException("Query " + type + " is not available on this server");
            }
        return "<html><head><title>" + SecurityElement.Escape(title) + "</title></head><body><h3>" + SecurityElement.Escape(title) + "</h3><table>"
            + string.Concat(rows.Select(r => "<tr>" + string.Concat(r.Select(c => Tag("td", c))) + "</tr>")) + "</table></body></html>";
    }

    static List<string[]> OrderLines(string[] l)
    {
        var rows = new List<string[]> { new[] { "Line", "Stock code", "Warehouse", "Quantity" } };
        for (int i = 0; i < l.Length; i += 3) rows.Add(new[] { (i / 3 + 1).ToString(), l[i], l[i + 1], l[i + 2] });
        return rows;
    }

    /// <summary>A sales order's line as query rows.</summary>
    List<string[]> SalesLines(string so)
    {
        string[] o = Find(salesOrders, so, "Sales order");
        decimal[] l = salesLines[so];
        return new List<string[]> { new[] { "Customer", "Stock code", "Warehouse", "Ordered", "To ship", "Back order" },
            new[] { o[0], o[1], o[2], Qty(l[0]), Qty(l[1]), Qty(l[2]) } };
    }

    static T Find<T>(Dictionary<string, T> data, string key, string what)
    {
        T found;
        if (!data.TryGetValue(key, out found)) throw new ErpException(what + " '" + key + "' not found");
        return found;
    }

    /// <summary>The values a query's filter on the field asks for; null where it asks for all.</summary>
    static string[] Filter(XmlElement q, string field)
    {
        XmlElement filter = q.SelectSingleNode("Filter/" + field) as XmlElement;
        return filter != null && filter.GetAttribute("FilterType") != "A" ? filter.GetAttribute("FilterValue").Split(',') : null;
    }

    // ---- sessions ----
    public string Logon(string op, string opPassword, string company, string companyPassword)
    {
        // Passwords are ignored in this stub: any non-empty operator and company get a fresh
        // session id, whereas the real server checks them.
        if (op.Length == 0) throw new ErpException("Operator not supplied");
        if (company.Length == 0) throw new ErpException("Company not supplied");
        string id = Guid.NewGuid().ToString("N").ToUpper();
        lock (gate) sessions[id] = op + "/" + company;
        return id;
    }

    public string Logoff(string id)
    {
        lock (gate) sessions.Remove(id ?? "");
        return "0";
    }

    void CheckUser(string id)
    {
        lock (gate) if (!sessions.ContainsKey(id ?? "")) throw new ErpException("UserId is invalid or has expired");
    }

    // ---- queries ----
    public string Query(string id, string bo, string xmlIn)
    {
        CheckUser(id);
        if (bo == "EDIBOT") Untrack(ref bo, ref xmlIn);
        XmlElement q = Parse(xmlIn);
        switch (bo)
        {
            case "EDIGRC":
                // The licence server's answer: always a refusal, never a registration.
                throw new ErpException("Registration refused: this stand-in server registers no handhelds");
            case "EDILPQ":
                return PlateQuery(q);
            case "WIPQRY":
                {
                    string job = Text(q, "Key/Job");
                    string[] h, m;
                    if (!made.TryGetValue(job, out h) || !jobs.TryGetValue(job, out m)) throw new ErpException("Job '" + job + "' not found");
                    var sb = new StringBuilder("<WipQuery><JobHeader>" + Tag("Job", job) + Tag("StockCode", h[0]) + Tag("Warehouse", h[1]) + Tag("QtyToMake", h[2])
                        + Tag("StockingQtyToMake", h[2]) + Tag("QtyManufactured", h[3]) + Tag("JobUnitOfMeasure", stock[h[0]].Uom) + Tag("Complete", "N") + "</JobHeader>");
                    for (int i = 0; i < m.Length; i += 3)
                        sb.Append("<MaterialAlloc>" + Tag("StockCode", m[i]) + Tag("Warehouse", m[i + 1]) + Tag("UnitQtyReqd", m[i + 2]) + Tag("Uom", stock[m[i]].Uom) + "</MaterialAlloc>");
                    return sb + "</WipQuery>";
                }
            case "BOMQRY":
                {
                    string parent = Text(q, "Key/StockCode");
                    string[] c;
                    if (!boms.TryGetValue(parent, out c)) throw new ErpException("Stock code '" + parent + "' has no bill of materials");
                    var sb = new StringBuilder("<BomQuery><Parent>" + Tag("StockCode", parent));
                    for (int i = 0; i < c.Length; i += 2)
                        sb.Append("<Component>" + Tag("Component", c[i]) + Tag("QtyPer", c[i + 1]) + Tag("StockUom", stock[c[i]].Uom) + "</Component>");
                    return sb + "</Parent></BomQuery>";
                }
            case "EDIRCO":
                {
                    string po = Text(q, "PurchaseOrder");
                    return "<CheckOrderReturn>" + (orders.ContainsKey(po) ? "" : Tag("Error", "Purchase order '" + po + "' not found")) + "</CheckOrderReturn>";
                }
            case "EDITCO":
                {
                    string wh = Text(q, "Warehouse");
                    return "<WarehouseCheckReturn>" + (warehouses.ContainsKey(wh) ? "" : Tag("Error", "Warehouse '" + wh + "' not found")) + "</WarehouseCheckReturn>";
                }
            case "EDISCO":
                {
                    string so = Text(q, "Order");
                    return "<CheckOrderReturn>" + (sales.ContainsKey(so) ? "" : Tag("Error", "Sales order '" + so + "' not found")) + "</CheckOrderReturn>";
                }
            case "EDIGCO":
                {
                    string job = Text(q, "Job");
                    return "<Check>" + (jobs.ContainsKey(job) ? "" : Tag("Error", "Job '" + job + "' not found")) + "</Check>";
                }
            case "EDIQVF":
                {
                    // A pallet to verify is a sales order with the quantities to ship.
                    string so = Text(q, "Key/ID");
                    string[] l;
                    if (!sales.TryGetValue(so, out l)) throw new ErpException("Pallet '" + so + "' not found");
                    var sb = new StringBuilder("<VerifyQuery>" + Tag("SalesOrder", so) + Tag("Status", verified.Contains(so) ? "Verified" : "Saved"));
                    for (int i = 0; i < l.Length; i += 3) sb.Append("<Item>" + Tag("StockCode", l[i]) + Tag("Quantity", l[i + 2]) + "</Item>");
                    return sb + "</VerifyQuery>";
                }
            case "EDIGCR":
                {
                    // The document's saved file, as its last save stored it.
                    string doc = Text(q, "ID"), split = Text(q, "Split"), file, data = null;
                    lock (gate) if (stored.TryGetValue(Text(q, "System") + "/" + doc, out file)) files.TryGetValue(file, out data);
                    if (data == null) return "<FileInformation>" + Tag("Error", "NoFile") + "</FileInformation>";
                    XmlElement saved = Parse(data);
                    return "<FileInformation><Info>" + Tag("ID", split.Length > 0 ? doc + "/" + split : doc) + Tag("Date", saved.GetAttribute("Date"))
                        + Tag("Handheld", saved.GetAttribute("Handheld")) + Tag("File", file) + Tag("Bytes", data.Length.ToString()) + "</Info></FileInformation>";
                }
            case "EDIQSL":
                {
                    // The stock codes asked for, or the whole stock list after StartAfter.
                    var asked = q.SelectNodes("StockCode").Cast<XmlNode>().Select(n => n.InnerText.Trim()).ToList();
                    string after = Text(q, "StartAfter");
                    var sb = new StringBuilder("<InventoryListQuery>");
                    foreach (var s in stock.Where(s => asked.Count > 0 ? asked.Contains(s.Key) : string.CompareOrdinal(s.Key, after) > 0).OrderBy(s => s.Key, StringComparer.Ordinal))
                        sb.Append("<StockItem>" + Tag("StockCode", s.Key) + Tag("Description", s.Value.Description) + Tag("UOM", s.Value.Uom) + "</StockItem>");
                    foreach (string code in asked.Where(c => !stock.ContainsKey(c)))
                        sb.Append(Tag("ErrorMessage", "Stock code '" + code + "' not found"));
                    return sb + Tag("ServerDate", DateTime.Now.ToString("yyyyMMdd")) + Tag("ServerTime", DateTime.Now.ToString("HHmmss")) + Tag("AtEnd", "Yes") + "</InventoryListQuery>";
                }
            case "EDIRX2":
                {
                    string name = Text(q, "FileName"), data;
                    lock (gate) if (!files.TryGetValue(name, out data)) throw new ErpException("File '" + name + "' does not exist");
                    return "<ReadFileResponse>" + Tag("Status", "Found") + "<FileData><![CDATA[" + data + "]]></FileData></ReadFileResponse>";
                }
            case "EDIQWL":
                return "<WarehouseListQuery>" + string.Concat(warehouses.Select(w =>
                    "<Warehouse>" + Tag("WarehouseCode", w.Key) + Tag("Description", w.Value) + Tag("Bins", "Yes") + "</Warehouse>")) + "</WarehouseListQuery>";
            case "INVQGT":
                {
                    string gtr = Text(q, "Key/GtrReference");
                    string[] t;
                    lock (gate)
                    {
                        t = Find(transits, gtr, "GIT reference");
                        return "<GoodsInTransitQuery><GoodsInTransitItem>" + Tag("GtrReference", gtr) + Tag("SourceWarehouse", t[0]) + Tag("TargetWarehouse", t[1])
                            + string.Concat(Enumerable.Range(0, (t.Length - 2) / 2).Select(i => "<GoodsInTransitDetail>" + Tag("Line", (i + 1).ToString())
                                + Tag("StockCode", t[2 + 2 * i]) + Tag("OutstandingQty", t[3 + 2 * i]) + "</GoodsInTransitDetail>")) + "</GoodsInTransitItem></GoodsInTransitQuery>";
                    }
                }
            case "PORQRY":
                {
                    string po = Text(q, "Key/PurchaseOrder");
                    string[] l;
                    if (!orders.TryGetValue(po, out l)) throw new ErpException("Purchase order '" + po + "' not found");
                    var sb = new StringBuilder("<PorDetail>" + Tag("PurchaseOrder", po));
                    for (int i = 0; i < l.Length; i += 3)
                        sb.Append("<PurchaseOrderLine><Merchandise>" + Tag("Line", (i / 3 + 1).ToString()) + Tag("MStockCode", l[i]) + Tag("MWarehouse", l[i + 1])
                            + Tag("MOutstandingQty", l[i + 2]) + Tag("MOrderUom", stock[l[i]].Uom) + Tag("MStockingUom", stock[l[i]].Uom) + "</Merchandise></PurchaseOrderLine>");
                    return sb + "</PorDetail>";
                }
            case "INVQSE":
                {
                    XmlElement f = q.SelectSingleNode("Filter/SerialNumber") as XmlElement;
                    string sn = f == null ? "" : f.GetAttribute("FilterValue");
                    string[] l;
                    if (!serials.TryGetValue(sn, out l)) throw new ErpException("Serial '" + sn + "' not found");
                    return "<InvSerialNumberQuery><SerialDetail>" + Tag("SerialNumber", sn) + Tag("StockCode", l[0]) + Tag("Warehouse", l[1])
                        + Tag("QtyOnHand", "1") + "</SerialDetail></InvSerialNumberQuery>";
                }
            case "SORQRY":
                {
                    string so = Text(q, "Key/SalesOrder").TrimStart('0');
                    string[] o;
                    if (!salesOrders.TryGetValue(so, out o)) throw new ErpException("Sales order '" + so + "' not found");
                    decimal[] l;
                    lock (gate) l = (decimal[])salesLines[so].Clone();
                    return "<SorDetail>" + Tag("SalesOrder", so) + Tag("Customer", o[0]) + Tag("OrderStatus", "1") + "<SalesOrderLine><Merchandise>" + Tag("SalesOrderLine", "1")
                        + Tag("MStockCode", o[1]) + Tag("MWarehouse", o[2]) + Tag("MOrderQty", Qty(l[0])) + Tag("MOrderQtyInStockingUm", Qty(l[0])) + Tag("MShipQty", Qty(l[1])) + Tag("MStockQtyToShp", Qty(l[1]))
                        + Tag("MBackOrderQty", Qty(l[2])) + "</Merchandise></SalesOrderLine></SorDetail>";
                }
            case "EDIQSH":
                {
                    string number = Text(q, "Key/Shipment").TrimStart('0'), code;
                    lock (gate) if (!shipments.TryGetValue(number, out code)) throw new ErpException("Shipment '" + number + "' not found");
                    return "<ShipmentQuery><Shipment><Header>" + Tag("Number", number) + Tag("Status", code == "I" ? "Open" : "Released") + Tag("StatusCode", code)
                        + "</Header></Shipment></ShipmentQuery>";
                }
            case "EDIQCV":
                // A custom form's post to its script function: this stand-in has no scripts, so it records the call and accepts it.
                Record("Query", bo, "", xmlIn);
                return "<CustomValidation>" + Tag("Status", "Success") + Tag("Message", "Function " + Text(q, "Function") + " received") + "</CustomValidation>";
            case "INVQRY":
                {
                    string code = Text(q, "Key/StockCode");
                    Stock s = FindStock(code);
                    string[] only = Filter(q, "Warehouse");
                    var sb = new StringBuilder("<InvQuery><StockItem>" + Tag("StockCode", code) + Tag("Description", s.Description)
                        + Tag("StockUom", s.Uom) + Tag("SerialMethod", s.SerialMethod));
                    lock (gate)
                        foreach (var w in s.Bins.Where(w => only == null || only.Contains(w.Key)))
                        {
                            sb.Append("<WarehouseItem>" + Tag("Warehouse", w.Key) + Tag("QtyOnHand", Qty(w.Value.Values.Sum())) + Tag("Current", Qty(s.Cost)));
                            foreach (var b in w.Value.Where(b => b.Key.Length > 0))
                                sb.Append("<BinItem>" + Tag("Bin", b.Key) + Tag("QtyOnHand", Qty(b.Value)) + "</BinItem>");
                            sb.Append("</WarehouseItem>");
                        }
                    return sb + "</StockItem></InvQuery>";
                }
        }
        throw new ErpException("Business object " + bo + " is not available on this server");
    }

    public string Fetch(string id, string xmlIn)
    {
        CheckUser(id);
        XmlElement f = Parse(xmlIn);
        string table = Text(f, "TableName"), code = Text(f, "Key"), warehouse = Text(f, "OptionalKey1");
        if (table != "InvWarehouse") throw new ErpException("Table " + table + " is not available on this server");
        Stock s = FindStock(code);
        Dictionary<string, decimal> bins;
        if (!s.Bins.TryGetValue(warehouse, out bins)) throw new ErpException("Stock code " + code + " is not stocked in warehouse " + warehouse);
        lock (gate)
            return "<InvWarehouse>" + Tag("StockCode", code) + Tag("Warehouse", warehouse) + Tag("DefaultBin", bins.Keys.First())
                + Tag("QtyOnHand", Qty(bins.Values.Sum())) + "</InvWarehouse>";
    }

    // ---- transactions ----
    public string Post(string id, string bo, string parameters, string xmlIn)
    {
        CheckUser(id);
        if (bo == "EDIBOT") Untrack(ref bo, ref parameters);
        Record("Post", bo, parameters, xmlIn);
        return DoPost(bo, parameters, xmlIn);
    }

    string DoPost(string bo, string parameters, string xmlIn)
    {
        if (bo == "EDIGCM") return "<Post>" + Tag("Display", "Document " + Text(Parse(parameters), "ID") + " posted") + "</Post>";
        if (bo == "EDIQRY") return QueryPage(Text(Parse(parameters), "Query"), Parse(xmlIn));
        XmlElement p = new[] { "EDISCX", "EDIGCX", "EDILSX", "EDIRCX", "EDITCX", "EDISCA", "EDISXF", "EDIGCS", "EDIGCU" }.Contains(bo) ? Parse(parameters) : null;
        switch (bo)
        {
            case "EDIRCX":
                return "<ReceiverReturn>" + Export("Receiver", "Order", "Quantity", p.SelectNodes("Order"), orders) + "</ReceiverReturn>";
            case "EDITCX":
                return "<CreateTakeReturn>" + Take(Text(p, "Warehouse")) + "</CreateTakeReturn>";
            case "EDISCX":
                return "<ShipmentReturn>" + Export("Shipment", "Order", "ShipQty", p.SelectNodes("Order"), sales) + "</ShipmentReturn>";
            case "EDIGCX":
                if (p.Name == "CreateWavePick")
                    return "<WavePickReturn>" + Export("WavePick", "Order", "ShipQty", p.SelectNodes("WavePick"), sales) + "</WavePickReturn>";
                return "<Get>" + Export("JobIssue", "Order", "Quantity", p.SelectNodes("Order"), jobs) + "</Get>";
            case "EDILSX":
                return "<LCTReturn>" + Export("LCT", "Shipment", "Quantity", p.SelectNodes("Shipment"), sales) + "</LCTReturn>";
            case "EDIGCV":
                {
                    string so = Text(Parse(xmlIn), "ID");
                    lock (gate) if (!sales.ContainsKey(so)) throw new ErpException("Pallet '" + so + "' not found");
                    lock (gate) verified.Add(so);
                    return "<Verify>" + Tag("Status", "Verified") + "</Verify>";
                }
            case "EDISCA":
                lock (gate) files.Remove(Text(p, "File"));
                return "<ArchiveFile />";
            case "EDISXF":
                {
                    // A saved document, sent in parts: the first part names the file, later parts append to it.
                    string name = Text(p, "FileName");
                    lock (gate)
                    {
                        if (Text(p, "Append") != "Yes") name = "Save" + (++document).ToString("D9") + ".xml";
                        else if (!files.ContainsKey(name)) throw new ErpException("File '" + name + "' does not exist");
                        files[name] = (Text(p, "Append") == "Yes" ? files[name] : "") + xmlIn;
                    }
                    return "<SaveXMLResponse>" + Tag("FileName", name) + "</SaveXMLResponse>";
                }
            case "EDIGCS":
                lock (gate)
                {
                    if (!files.ContainsKey(Text(p, "File"))) throw new ErpException("File '" + Text(p, "File") + "' does not exist");
                    if (Text(p, "Type") == "Save") stored[Text(p, "System") + "/" + Text(p, "ID")] = Text(p, "File");
                }
                return "<Store>" + Tag("Status", "Stored") + "</Store>";
            case "EDIGCU":
                return "<UpdateStatus>" + Tag("Status", Text(p, "Status")) + "</UpdateStatus>";
        }
        XmlElement root = Parse(xmlIn);
        int processed = 0, invalid = 0;
        var sb = new StringBuilder("<" + root.Name + ">");
        if (bo == "EDILPM" && Text(Parse(parameters), ".//Action") == "Add") sb.Append(Tag("Plate", NewPlate(root)));
        if (bo == "WIPTJB" && Text(Parse(parameters), ".//ActionType") == "A") sb.Append(Tag("Job", NewJob(root)));
        if (bo == "EDILPD" && Text(Parse(parameters), ".//Return") == "Count") sb.Append(Tag("Count", Count(root, Text(Parse(parameters), ".//Action")).ToString()));
        foreach (XmlElement item in root.SelectNodes("Item"))
        {
            sb.Append("<Item>");
            string error = bo == "INVTMA" ? Adjust(item) : bo == "SORTBO" ? ReleaseBackOrder(item) : bo == "EDISRB" ? ReleaseShipment(item) : null;
            if (error == null)
            {
                processed++;
                int j; lock (gate) j = ++journal;
                sb.Append("<Key>" + Tag("Journal", j.ToString()) + Tag("Warehouse", Text(item, "Warehouse")) + Tag("StockCode", Text(item, "StockCode")) + "</Key>");
            }
            else
            {
                invalid++;
                sb.Append(Tag("ErrorNumber", "100001") + Tag("ErrorDescription", error) + Tag("Value", Text(item, "StockCode")));
            }
            sb.Append("</Item>");
        }
        return sb + "<StatusOfItems>" + Tag("ItemsProcessed", processed.ToString()) + Tag("ItemsInvalid", invalid.ToString()) + "</StatusOfItems></" + root.Name + ">";
    }

    /// <summary>
    /// A new document for the orders (sales orders or jobs) asked, written as an export file in the
    /// form the handheld loads (kinds/kind/group/Line); returns the File, or the Error, of the reply.
    /// </summary>
    string Export(string kind, string group, string qtyTag, XmlNodeList asked, Dictionary<string, string[]> source)
    {
        var sb = new StringBuilder();
        lock (gate)
        {
            foreach (XmlNode a in asked)
            {
                string[] l;
                if (!source.TryGetValue(a.InnerText.Trim(), out l)) return Tag("Error", group + " '" + a.InnerText.Trim() + "' not found");
                sb.Append("<" + group + " Number=\"" + SecurityElement.Escape(a.InnerText.Trim()) + "\">");
                for (int i = 0; i < l.Length; i += 3)
                    sb.Append("<Line Number=\"" + (i / 3 + 1) + "\">" + Tag("StockCode", l[i]) + Tag("Warehouse", l[i + 1]) + Tag("Description", stock[l[i]].Description)
                        + Tag(qtyTag, l[i + 2]) + Tag("UOM", stock[l[i]].Uom) + "</Line>");
                sb.Append("</" + group + ">");
            }
            if (sb.Length == 0) return Tag("Error", "No " + group.ToLower() + " given");
            string number = (++document).ToString("D9"), name = kind + number + ".xml";
            files[name] = "<" + kind + "s><" + kind + " Number=\"" + number + "\">" + Tag("Company", "0") + sb + "</" + kind + "></" + kind + "s>";
            return Tag("File", name);
        }
    }

    /// <summary>A stock take of the warehouse: an export file with each stock code stocked there and its
    /// quantity on hand; returns the File, or the Error, of the reply.</summary>
    string Take(string warehouse)
    {
        if (!warehouses.ContainsKey(warehouse)) return Tag("Error", "Warehouse '" + warehouse + "' not found");
        lock (gate)
        {
            string number = (++document).ToString("D9"), name = "Take" + number + ".xml";
            files[name] = "<Takes><Take Number=\"" + number + "\" Warehouse=\"" + SecurityElement.Escape(warehouse) + "\">" + Tag("Company", "0")
                + string.Concat(stock.Where(s => s.Value.Bins.ContainsKey(warehouse)).Select(s => "<Item>" + Tag("StockCode", s.Key) + Tag("Description", s.Value.Description)
                    + Tag("Quantity", Qty(s.Value.Bins[warehouse].Values.Sum())) + Tag("UOM", s.Value.Uom) + "</Item>")) + "</Take></Takes>";
            return Tag("File", name);
        }
    }

    /// <summary>An inventory adjustment: adds the quantity to the bin; returns the error text, or null.</summary>
    string Adjust(XmlElement item)
    {
        Stock s;
        string code = Text(item, "StockCode"), warehouse = Text(item, "Warehouse"), bin = Text(item, "BinLocation");
        decimal qty;
        if (!stock.TryGetValue(code, out s)) return "Stock code '" + code + "' not found";
        if (!s.Bins.ContainsKey(warehouse)) return "Stock code '" + code + "' is not stocked in warehouse '" + warehouse + "'";
        if (!decimal.TryParse(Text(item, "Quantity"), NumberStyles.Number, CultureInfo.InvariantCulture, out qty)) return "Invalid quantity";
        lock (gate)
        {
            var bins = s.Bins[warehouse];
            decimal now;
            bins.TryGetValue(bin, out now);
            if (now + qty < 0) return "Quantity on hand in bin '" + bin + "' would become negative";
            bins[bin] = now + qty;
        }
        return null;
    }

    /// <summary>A back order release: moves the quantity from the line's back order to its ship quantity; returns the error text, or null.</summary>
    string ReleaseBackOrder(XmlElement item)
    {
        decimal[] l;
        decimal qty;
        lock (gate)
        {
            if (!salesLines.TryGetValue(Text(item, "SalesOrder").TrimStart('0'), out l) || Text(item, "SalesOrderLine") != "1") return "Sales order line not found";
            if (!decimal.TryParse(Text(item, "Quantity"), NumberStyles.Number, CultureInfo.InvariantCulture, out qty) || qty > l[2]) return "Quantity exceeds the back order";
            l[1] += qty; l[2] -= qty;
        }
        return null;
    }

    /// <summary>A shipment release: an open shipment becomes released; returns the error text, or null.</summary>
    string ReleaseShipment(XmlElement item)
    {
        string number = Text(item, "Shipment").TrimStart('0'), code;
        lock (gate)
        {
            if (!shipments.TryGetValue(number, out code)) return "Shipment '" + number + "' not found";
            if (code != "I") return "Shipment '" + number + "' is not open";
            shipments[number] = "R";
        }
        return null;
    }

    public string Build(string id, string bo, string xmlIn)
    {
        CheckUser(id);
        XmlElement b = Parse(xmlIn);
        if (bo != "WIPRMI") throw new ErpException("Business object " + bo + " is not available on this server");
        string job = Text(b, "Parameters/Job");
        string[] m;
        if (!jobs.TryGetValue(job, out m)) throw new ErpException("Job '" + job + "' not found");
        decimal kit = decimal.Parse(Text(b, "Parameters/KitQuantity"), CultureInfo.InvariantCulture);
        var sb = new StringBuilder("<IssueDetails>");
        for (int i = 0; i < m.Length; i += 3)
            sb.Append("<Item>" + Tag("Job", job) + Tag("StockCode", m[i]) + Tag("Warehouse", m[i + 1])
                + Tag("QuantityToIssue", Qty(decimal.Parse(m[i + 2], CultureInfo.InvariantCulture) * kit)) + Tag("UnitOfMeasure", stock[m[i]].Uom) + "</Item>");
        return sb + "</IssueDetails>";
    }

    public string Update(string id, string bo, string parameters, string xmlIn)
    {
        CheckUser(id);
        Record("Update", bo, parameters, xmlIn);
        if (bo != "INVSST") throw new ErpException("Business object " + bo + " is not available on this server");
        XmlElement root = Parse(xmlIn);
        var sb = new StringBuilder("<" + root.Name + ">");
        foreach (XmlElement item in root.SelectNodes("Item"))
        {
            string code = Text(item, "Key/StockCode");
            Stock s = FindStock(code);
            if (item["SerialMethod"] != null) lock (gate) s.SerialMethod = item["SerialMethod"].InnerText;
            sb.Append("<Item><Key>" + Tag("StockCode", code) + "</Key>" + Tag("SerialMethod", s.SerialMethod) + "</Item>");
        }
        return sb + "</" + root.Name + ">";
    }

    public string Add(string id, string bo, string parameters, string xmlIn)
    {
        CheckUser(id);
        throw new ErpException("Business object " + bo + " is not available on this server");
    }

    // ---- queued posts: sent with the logon details instead of a session ----
    public string QueuePost(string loginDetails, string bo, string parameters, string xmlIn)
    {
        XmlElement login = Parse(loginDetails);
        Logon(Text(login, "Operator"), Text(login, "OperatorPassword"), Text(login, "Company"), Text(login, "CompanyPassword"));
        Record("QueuePost", bo, parameters, xmlIn);
        string id = Guid.NewGuid().ToString();
        lock (gate) queue[id] = new[] { bo, parameters, xmlIn, null };
        return id;
    }

    /// <summary>Runs a queued post on its first check; reports Complete with its reply, or Unknown.</summary>
    public string QueueCheck(string id)
    {
        string[] q;
        lock (gate) queue.TryGetValue(id ?? "", out q);
        if (q == null) return "<QueueCheck>" + Tag("Status", "Unknown") + "</QueueCheck>";
        if (q[3] == null)
        {
            string reply;
            try { reply = DoPost(q[0], q[1], q[2]); }
            catch (ErpException e) { reply = "<Post>" + Tag("Error", e.Message) + "</Post>"; }
            q[3] = reply;
        }
        return "<QueueCheck>" + Tag("Status", "Complete") + Tag("XMLOut", q[3]) + "</QueueCheck>";
    }

    // ---- scales ----
    public int Scale(string scale, decimal weight) { lock (gate) scales[scale] = weight; return 1; }
    public decimal Weight(string scale) { decimal w; lock (gate) scales.TryGetValue(scale, out w); return w; }
    public void ClearScale(string scale) { lock (gate) scales.Remove(scale); }
    public string CheckTrigger(string code) { return ""; }

    // ---- LTM service: loads of units carrying IC numbers ----
    public string Ltm(string op, Func<string, string> p)
    {
        lock (gate)
        {
            switch (op)
            {
                case "Hello":
                    return "Hello from the LTM stand-in";
                case "AssignIC":
                    {
                        Unit u = LtmUnit(p("LoadNum"), int.Parse(p("UnitNum")));
                        if (u == null) return LtmRows(1, "Unit " + p("UnitNum") + " not found on load " + p("LoadNum"));
                        if (p("Assign_IC") == "no") return LtmRows(0, u.Serial);  // the lookup: the unit's serial
                        if (u.IC.Length > 0) return LtmRows(1, "Unit already has IC " + u.IC);
                        if (loads.Values.SelectMany(l => l).Any(x => x.IC == p("ICNum"))) return LtmRows(1, "IC " + p("ICNum") + " is already assigned");
                        u.IC = p("ICNum"); u.OilTest = p("OilTest") == "true"; u.CoilType = p("CoilType");
                        return LtmRows(0, "IC " + u.IC + " assigned to unit " + u.Number);
                    }
                case "UnAssignIC":
                    {
                        Unit u = loads.Values.SelectMany(l => l).FirstOrDefault(x => x.IC.Length > 0 && x.IC == p("ICNum"));
                        if (u == null) return LtmRows(1, "IC " + p("ICNum") + " is not assigned");
                        if (p("Unassign_IC") == "no") return LtmRows(0, u.Serial);  // the lookup: the serial of the IC's unit
                        Record("Ltm", op, "", "<UnAssignIC>" + Tag("ICNum", p("ICNum")) + Tag("DeviceName", p("DeviceName")) + "</UnAssignIC>");
                        u.IC = "";
                        return LtmRows(0, "IC " + p("ICNum") + " unassigned");
                    }
                case "ReviewLoad":
                    {
                        List<Unit> l;
                        if (!loads.TryGetValue(p("LoadNum"), out l)) return LtmRows(1, "Load " + p("LoadNum") + " not found");
                        return "<NewDataSet>" + string.Concat(l.Select(u => "<Table>" + Tag("error_status", "0") + Tag("return_message", "")
                            + Tag("load_num", p("LoadNum")) + LtmUnitTags(u) + "</Table>")) + "</NewDataSet>";
                    }
                case "ReviewUnit":
                    {
                        var found = loads.SelectMany(l => l.Value.Select(u => new { Load = l.Key, Unit = u }))
                            .FirstOrDefault(x => p("ICNum").Length > 0 ? x.Unit.IC == p("ICNum") : x.Unit.Serial == p("SerialNum"));
                        if (found == null) return LtmRows(1, "Unit not found");
                        return "<NewDataSet><Table>" + Tag("error_status", "0") + Tag("return_message", "") + Tag("load_num", found.Load) + LtmUnitTags(found.Unit) + "</Table></NewDataSet>";
                    }
            }
        }
        return null;
    }

    Unit LtmUnit(string load, int number)
    {
        List<Unit> l;
        return loads.TryGetValue(load, out l) ? l.FirstOrDefault(u => u.Number == number) : null;
    }

    static string LtmUnitTags(Unit u)
    {
        return Tag("unit_num", u.Number.ToString()) + Tag("ic_num", u.IC) + Tag("serial_num", u.Serial) + Tag("coil_type", u.CoilType) + Tag("oil_test", u.OilTest ? "1" : "0");
    }

    static string LtmRows(int status, string message)
    {
        return "<NewDataSet><Table>" + Tag("error_status", status.ToString()) + Tag("return_message", message) + "</Table></NewDataSet>";
    }

    /// <summary>Unwraps a call the handheld sent wrapped for tracking (business object EDIBOT).</summary>
    static void Untrack(ref string bo, ref string xml)
    {
        XmlElement t = Parse(xml);
        bo = Text(t, "Object");
        xml = t["Details"].InnerXml;
    }

    // ---- what was received, for whoever runs the stand-in ----
    void Record(string method, string bo, string parameters, string xmlIn)
    {
        lock (gate)
            received.Append("<Call Method=\"" + method + "\" BusinessObject=\"" + SecurityElement.Escape(bo) + "\">"
                + Tag("XMLParameters", parameters) + Tag("XMLIn", xmlIn) + "</Call>");
    }

    public string Received()
    {
        lock (gate) return "<Received>" + received + "</Received>";
    }

    // ---- helpers ----
    Stock FindStock(string code)
    {
        Stock s;
        if (!stock.TryGetValue(code ?? "", out s)) throw new ErpException("Stock code '" + code + "' not found");
        return s;
    }

    static XmlElement Parse(string xml)
    {
        var doc = new XmlDocument();
        if (string.IsNullOrEmpty(xml)) throw new ErpException("No XML supplied");
        try { doc.LoadXml(xml); }
        catch (XmlException e) { throw new ErpException("Invalid XML: " + e.Message); }
        return doc.DocumentElement;
    }

    static string Text(XmlElement e, string path)
    {
        XmlNode n = e.SelectSingleNode(path);
        return n == null ? "" : n.InnerText.Trim();
    }

    static string Qty(decimal q) { return q.ToString("0.######", CultureInfo.InvariantCulture); }

    public static string Tag(string name, string value) { return "<" + name + ">" + SecurityElement.Escape(value ?? "") + "</" + name + ">"; }
}
