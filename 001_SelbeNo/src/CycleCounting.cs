/*
 * Runs the cycle-counting (stock take) mode. Settings fills the shared GlobalInfo state with this
 * mode's labels, column positions and sort order. Check validates a warehouse code locally and
 * then on the server. RetrieveNew asks the server to create a take for each warehouse, then
 * downloads the returned file and loads it. Loading walks the file's Takes/Take/Item tree, writing
 * each take into GlobalInfo.Status and GlobalInfo.Options and each item into GlobalInfo.Items,
 * while a static StockCodeList gathers the stock codes of the take being read.
 */
using System;
using System.Linq;

namespace SelbeNo
{
    /// <summary>
    /// Most failures are shown with Window.mBox and reported as false; a file that fails to load in
    /// RetrieveAndLoad returns false with no message.
    /// </summary>
    public class CycleCounting : IIndividualSystem
    {

        public bool Update { get; set; }

        public void Settings()
        {
            GlobalInfo.gblSystemNameLocal = "Visual Cycle Counting";

            GlobalInfo.gblName = "CycleCounting";
            GlobalInfo.gblSystem = "Take";
            GlobalInfo.gblNewInfo = "Warehouses";
            GlobalInfo.gblMsg = "Take";
            GlobalInfo.gblInfoName = "Warehouse";
            GlobalInfo.gblCheckComplete = true;

            GlobalInfo.gblDirection = GlobalInfo.Direction.PutAwayOrCount;

            // The column and sort resets run first, so the values assigned below are set on top of
            // the reset state.
            GlobalInfo.Items.ResetColumns();
            GlobalInfo.Items.ResetSort();

            // -1 marks a column as unused, the same value col returns for an unconfigured field.
            GlobalInfo.Items.ExtraColumn = -1;

            // The order column is not selected here, so the selected columns are numbered in their
            // configured order without its place, and the item column follows the last of them.
            int[] cols = { GlobalInfo.Info.GetStockCodeColumn, GlobalInfo.Info.GetQtyColumn, GlobalInfo.Info.GetBinColumn, GlobalInfo.Info.GetWhseColumn, GlobalInfo.Info.GetDescColumn };
            // Maps a configured column to its compact position by counting the distinct selected
            // columns before it. Example: stock code 3, qty 5, bin -1, whse 0, desc 7 gives stock
            // code 1, qty 2, bin -1, whse 0, desc 3. Two fields sharing one configured column get
            // the same position because of Distinct.
            Func<int, int> col = c => c < 0 ? -1 : cols.Where(x => x >= 0 && x < c).Distinct().Count();
            GlobalInfo.Items.StockCodeColumn = col(GlobalInfo.Info.GetStockCodeColumn);
            GlobalInfo.Items.QuantityColumn = col(GlobalInfo.Info.GetQtyColumn);
            GlobalInfo.Items.BinColumn = col(GlobalInfo.Info.GetBinColumn);
            GlobalInfo.Items.WhseColumn = col(GlobalInfo.Info.GetWhseColumn);
            GlobalInfo.Items.DescColumn = col(GlobalInfo.Info.GetDescColumn);

            GlobalInfo.Items.CodeColumn = -1;
            GlobalInfo.Items.LotColumn = -1;
            // int.MaxValue counts every distinct selected column, so in the example above the item
            // column is 4.
            GlobalInfo.Items.ItemColumn = col(int.MaxValue);

            // Stock code is the primary sort key unless the Sort setting is exactly "Bin", which
            // swaps the two keys.
            GlobalInfo.Items.StockCodeSort = 0;
            GlobalInfo.Items.BinSort = 1;

            if (GlobalInfo.Info.FindInfoString("Sort", string.Empty, gclsInfo.eProgram.eCycleCounting) == "Bin")
            {
                GlobalInfo.Items.BinSort = 0;
                GlobalInfo.Items.StockCodeSort = 1;
            }
        }

        public bool RetrieveNew()
        {
            // With an empty list the loop never runs, so this overload returns true without
            // contacting the server.
            return RetrieveNew(new System.Collections.Generic.List<string>());
        }
        /// <summary>
        /// Warehouses are handled in list order, and the first failure stops the loop. Takes
        /// already loaded for earlier warehouses stay loaded.
        /// </summary>
        public bool RetrieveNew(System.Collections.Generic.List<string> cNew)
        {
            for (int i = 1; i <= cNew.Count; i++)
            {
                if (!RetrieveOne(cNew[i - 1]))
                    return false;

            }
            return true;
        }

        /// <summary>
        /// Asks the server to create a take for one warehouse, reads the take file name from the
        /// reply, then downloads and loads that file.
        /// </summary>
        private bool RetrieveOne(string Item)
        {
            bool Value =false;

            GlobalInfo.gblMessage.Message = "Requesting Warehouse - " + Item;
            GlobalInfo.gblMessage.ShowMessage();

            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;

            gclsXML cXML = new gclsXML();
            cXML.Start("CreateTake");
            cXML.AddHandheld();
            cXML.AddTag("Warehouse", Item);
            // Bins=Yes is sent only when the configured bin column is above zero.
            if (GlobalInfo.Info.GetBinColumn > 0)
                cXML.AddTag("Bins", "Yes");

            cXML.Close();


            string Response = GlobalInfo.SYSPRO.Post("EDITCX", cXML.XMLString);

            GlobalInfo.gblMessage.HideMessage();

            // An empty reply is treated as a failed post, and SYSPRO.ErrorString supplies the
            // detail.
            if (Response.Length == 0)
            {
                Window.mBox("Error Creating Take" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
                return Value;
            }

            System.Xml.XmlDocument Xdoc = new System.Xml.XmlDocument();
            // A null resolver stops the document from fetching DTDs or external entities while it
            // loads.
            Xdoc.XmlResolver = null;
            try
            {
                Xdoc.Load(new System.IO.StringReader(Response));
            }
            catch (System.Exception e)
            {
                Window.mBox("Error Creating Take" + GlobalInfo.CrLf + e.Message );
                return false;
            }


            // The generic error is cleared only when the root is CreateTakeReturn, so a reply with
            // any other root fails with this text.
            string cErr = "Invalid Information Returned";

            string cFile = string.Empty;

            System.Xml.XmlNode Node = null;
            System.Xml.XmlNode Main = null;

            foreach (System.Xml.XmlNode Node_loopVariable in Xdoc.ChildNodes)
            {
                Main = Node_loopVariable;
                Node = Main;
                if (Node.Name == "CreateTakeReturn")
                {
                    System.Xml.XmlElement element = null;
                    cErr = string.Empty;
                    // An Error child sets the message and a File child sets the file name; other
                    // children are ignored. A later Error overwrites an earlier one.
                    foreach (System.Xml.XmlElement element_loopVariable in Node.ChildNodes)
                    {
                        element = element_loopVariable;
                        switch (element.Name)
                        {
                            case "Error":
                                cErr = element.InnerText;
                                break;
                            case "File":
                                cFile = element.InnerText;

                                break;
                        }
                    }
                }
            }

            if (cErr.Length > 0)
            {
                Window.mBox(cErr);
                return false;
            }
            // A reply with no Error but no File still fails.
            if (cFile.Length == 0)
            {
                Window.mBox("Take File Information Missing");
                return false;
            }

            Value = RetrieveAndLoad(cFile);

            // The server file is archived only after a successful load, so after a failed load it
            // is left in place.
            if (Value)
                    gmdlUpdate.ArchiveFile(cFile, "Take", "Export",
                                           "Archiving...");

            return Value;
        }
        public bool RetrieveAndLoad(string XMLFile)
        {
            return RetrieveAndLoad(XMLFile, false);
        }
        /// <summary>
        /// Downloads the take file and rebuilds the loaded take state from its Takes/Take elements.
        /// </summary>
        public bool RetrieveAndLoad(string XMLFile, bool Update)
        {
            bool Value = false;

            Value = false;

            string TempFile = null;


            // Every take is downloaded to this same temp path.
            TempFile = gmdlMain.TempDir + "Take.xml";

            bool Flag = false;

            Flag = gmdlUpdate.RetrieveFile(TempFile, XMLFile,
               "Retrieving...");
            if (!Flag)
                return Value;


            System.Xml.XmlDocument XDoc = new System.Xml.XmlDocument();
            XDoc.XmlResolver = null;

            try
            {
                XDoc.Load(TempFile);
            }
            catch
            {
                // Unlike the server-reply parsing, a load failure here shows no message.
                return false;
            }

            // State is cleared before parsing. A file with no Take elements therefore leaves it
            // cleared and still returns true.
            GlobalInfo.Items.ResetNextItem();
            GlobalInfo.Status.Clear();
            GlobalInfo.Status.State = clsStatus.eState.eStateNew;
            GlobalInfo.Options.Clear();

            // Flag is overwritten for each Take, so the result is that of the last Take read.
            Flag = true;

            System.Xml.XmlNode Node = null;
            System.Xml.XmlNode Main = null;

            foreach (System.Xml.XmlNode Main_loopVariable in XDoc.ChildNodes)
            {
                Main = Main_loopVariable;

                Node = Main;
                if (Node.Name == "Takes")
                {
                    System.Xml.XmlNode subNode = null;

                    foreach (System.Xml.XmlNode subNode_loopVariable in Node.ChildNodes)
                    {
                        subNode = subNode_loopVariable;
                        if (subNode.Name == "Take")
                        {
                            Flag = LoadDocument(subNode);

                            if (Flag)
                                Flag = GlobalInfo.Status.AddIfNew();
                        }
                    }
                }
            }

            return Flag;
        }

        /// <summary>
        /// Loads one Take element. Its attributes set the take number and warehouse, and its
        /// children set the company, items and options; it returns true in every path shown.
        /// </summary>
        private static bool LoadDocument(System.Xml.XmlNode Take)
        {
            // StockCodes is initialised once per take, added to by each item in ParseItem, and its
            // Retrieve is called after all items.
            StockCodes.Init();

            System.Xml.XmlAttribute Att = null;

            foreach (System.Xml.XmlAttribute Att_loopVariable in Take.Attributes)
            {
                Att = Att_loopVariable;

                switch (Att.Name)
                {
                    case "Number":
                        GlobalInfo.Status.ID = Att.Value;
                        break;
                    case "Warehouse":
                        GlobalInfo.Status.Extra = Att.Value;
                        GlobalInfo.Status.AddExtra(GlobalInfo.Status.Extra);
                        break;
                }
            }

            // Copied after the attributes are read, so it takes the Number attribute's value.
            GlobalInfo.Options.ID = GlobalInfo.Status.ID;

            // Ask is replaced by Track after the children are read whenever a bin column is
            // configured above zero.
            if (GlobalInfo.Info.Bins)
                GlobalInfo.Options.BinCapture =  clsOptions.eCapture.Ask;

            System.Xml.XmlNode Node = null;

            foreach (System.Xml.XmlNode Node_loopVariable in Take.ChildNodes)
            {
                Node = Node_loopVariable;

                switch (Node.Name)
                {
                    case "Company":
                        GlobalInfo.Status.Company = Node.InnerText;
                        break;
                    case "Item":
                        ParseItem(Node);
                        break;
                    default:
                        // Comments, whitespace and other non-element nodes are skipped; any other
                        // element is passed to SetOption.
                        if (Node.NodeType == System.Xml.XmlNodeType.Element)
                            SetOption(Node);
                        break;
                }
            }

            if (GlobalInfo.Info.GetBinColumn > 0)
                GlobalInfo.Options.BinCapture = clsOptions.eCapture.Track;

            StockCodes.Retrieve();

            return true;
        }

        /// <summary>
        /// Only the ScanInterface attribute is read; the element's name and other attributes are
        /// ignored.
        /// </summary>
        private static void SetOption(System.Xml.XmlNode Node)
        {
            System.Xml.XmlAttribute Att = null;

            foreach (System.Xml.XmlAttribute Att_loopVariable in Node.Attributes)
            {
                Att = Att_loopVariable;

                switch (Att.Name)
                {
                    case "ScanInterface":
                        GlobalInfo.Options.SetScanInterface(Att.Value);
                        break;
                }
            }
        }
        /// <summary>
        /// GlobalInfo.Items acts as one shared buffer. It is cleared, given defaults from the take,
        /// filled from the child elements, then appended with AddNew.
        /// </summary>
        private static void ParseItem(System.Xml.XmlNode Item)
        {
            GlobalInfo.Items.Clear();
            GlobalInfo.Items.ID = GlobalInfo.Status.ID;
            GlobalInfo.Items.Warehouse = GlobalInfo.Status.Extra;

            System.Xml.XmlNode Node = null;

            foreach (System.Xml.XmlNode Node_loopVariable in Item)
            {
                Node = Node_loopVariable;

                switch (Node.Name)
                {
                    case "StockCode":
                        GlobalInfo.Items.StockCode = Node.InnerText;

                        break;
                    case "Warehouse":
                        GlobalInfo.Items.Warehouse = Node.InnerText;

                        if (GlobalInfo.Items.Warehouse != GlobalInfo.Status.Extra)
                        {
                            GlobalInfo.Status.Extra = Node.InnerText;
                            GlobalInfo.Status.AddExtra(GlobalInfo.Status.Extra);
                        }

                        break;
                    case "Description":
                        GlobalInfo.Items.Description = Node.InnerText;

                        break;
                    case "UOM":
                        GlobalInfo.Items.UOM = Node.InnerText;

                        break;
                    case "Bin":
                        GlobalInfo.Items.Bin = Node.InnerText;

                        break;
                    case "Quantity":
                        // Convert.ToDecimal uses the invariant culture, so the file's dot decimal
                        // separator is read the same on every device; non-numeric text throws.
                        GlobalInfo.Items.Expected = System.Convert.ToDecimal(Node.InnerText, System.Globalization.CultureInfo.InvariantCulture);

                        break;
                    // The mere presence of Lots or Bins sets the flags; their text is ignored.
                    case "Lots":
                        GlobalInfo.Options.LotCapture = clsOptions.eLots.Yes;
                        GlobalInfo.Items.Lots = gclsInfo.eYesNo.Yes;

                        break;
                    case "Bins":
                        GlobalInfo.Items.Bins = gclsInfo.eYesNo.Yes;

                        break;
                    case "Serials":
                        GlobalInfo.Items.SetSerials(Node.InnerText);
                        GlobalInfo.Options.SerialCapture = clsOptions.eSerials.Yes;

                        break;
                    case "Decimals":
                        // Non-integer text throws here. The exception is not caught in this class,
                        // so it escapes RetrieveAndLoad.
                        GlobalInfo.Items.Decimals = System.Convert.ToInt32(Node.InnerText);
                        break;
                }
            }

            GlobalInfo.Items.AddNew();

            StockCodes.Add();
        }
        /// <summary>
        /// Static, so every CycleCounting instance shares one list of stock codes.
        /// </summary>
        private static StockCodeList StockCodes = new StockCodeList();
        /// <summary>
        /// Trims through ref, so the caller keeps the trimmed code: "  W1 " becomes "W1". Empty
        /// input, or input longer than WarehouseLength after trimming, is rejected.
        /// </summary>
        public bool Validate(ref string Item)
        {
            Item = Item.Trim();

            if (Item.Length < 1 || Item.Length > GlobalInfo.Info.WarehouseLength)
            {
                Window.mBox("Invalid Warehouse");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates the code, rejects a warehouse already present among the loaded takes, then
        /// asks the server to confirm it.
        /// </summary>
        public bool Check(ref string Warehouse,bool ClearLast)
        {
            if (!Validate(ref Warehouse))
                return false;

            // The duplicate check uses the trimmed code, before any server correction.
            if (GlobalInfo.Status.FindByExtra(Warehouse))
            {
                Window.mBox("Warehouse already loaded");
                return false;
            }

            GlobalInfo.gblMessage.ShowMessage("Checking Warehouse");
            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;

            gclsXML cXML = new gclsXML("WarehouseCheck");
            cXML.AddTag("Warehouse", Warehouse);
            cXML.Close();

            // Uses TryQuery on EDITCO, while creating a take posts to EDITCX.
            string Response = GlobalInfo.SYSPRO.TryQuery("EDITCO", cXML.XMLString);

            GlobalInfo.gblMessage.HideMessage();

            if (Response.Length == 0)
            {
                Window.mBox("Unable to Verify Warehouse" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
                return false;
            }

            System.Xml.XmlDocument Xdoc = new System.Xml.XmlDocument();
            Xdoc.XmlResolver = null;
            try
            {
                Xdoc.Load(new System.IO.StringReader(Response));
            }
            catch (System.Exception e)
            {
                Window.mBox("Unable to Verify Warehouse" + GlobalInfo.CrLf + e.Message );
                return false;
            }


            // As in RetrieveOne, the error is cleared only when the root is WarehouseCheckReturn.
            string cErr = "Invalid Information Returned";

            System.Xml.XmlNode Node = null;
            System.Xml.XmlNode Main = null;

            foreach (System.Xml.XmlNode Node_loopVariable in Xdoc.ChildNodes)
            {
                Main = Node_loopVariable;

                Node = Main;
                if (Node.Name == "WarehouseCheckReturn")
                {
                    System.Xml.XmlElement element = null;
                    cErr = string.Empty;
                    foreach (System.Xml.XmlElement element_loopVariable in Node.ChildNodes)
                    {
                        element = element_loopVariable;
                        switch (element.Name)
                        {
                            case "Error":
                                cErr = element.InnerText;
                                break;
                            // The server's corrected code replaces the caller's value through ref,
                            // even if the check then fails on a later Error.
                            case "CorrectedWarehouse":
                                Warehouse = element.InnerText;

                                break;
                        }
                    }
                }
            }

            if (cErr.Length > 0)
            {
                Window.mBox(cErr);
                return false;
            }

            return true;
        }

        public SelbeNo.eFieldType EntryType()
        {
            return EntryType(eEntryType.Unknown);
        }

        /// <summary>
        /// The argument is ignored; entry is always a warehouse.
        /// </summary>
        public SelbeNo.eFieldType EntryType(eEntryType NewEntryType)
        {
            return eFieldType.Warehouse;
        }
        /// <summary>
        /// Returns false unconditionally.
        /// </summary>
        bool IIndividualSystem.AlternatePost()
        {
            return false;
        }
    }
}
