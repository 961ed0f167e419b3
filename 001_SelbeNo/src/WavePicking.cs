/*
 * Handles wave picking: it checks an order, dispatch or wave-pick number that was scanned, asks
 * the back end to create or return a wave pick, and loads the returned XML file into the shared
 * GlobalInfo status, options and item tables. Settings runs first and reads the configured entry
 * type. Validate and Check then judge the scanned value, and Check may record a wave pick in
 * sWavePick. RetrieveNew sends the request and hands the returned file name to RetrieveAndLoad.
 * That method walks each WavePick node and calls LoadDocument for a fresh load or UpdateDocument
 * when the Update flag is set. All state lives in static fields, so every instance shares it: the
 * entry type, the last customer and master, the pending wave pick, the update flag and the kit
 * parent carried from line to line.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelbeNo
{
    public class WavePicking : IIndividualSystem
    {
        /// <summary>
        /// Entry type found by the latest Validate call. Check reads it to choose between the
        /// "Order" and "Dispatch" labels and request tags.
        /// </summary>
        static private eEntryType iEntry;
        /// <summary>
        /// Set only by Settings from the configured EntryType. It decides which validation route
        /// Validate takes and which field type EntryType reports.
        /// </summary>
        static private eEntryType iDefaultEntry;
        /// <summary>
        /// Last customer and master values returned by the check request. Each later Check sends
        /// them back, and a Check with ClearLast set blanks them first.
        /// </summary>
        static string sLastInfo1 = string.Empty;
        static string sLastInfo2 = string.Empty;
        /// <summary>
        /// True only when the configured EntryType is "WavePick". Validate then accepts wave-pick
        /// numbers only, and Check returns right after validation without querying the back end.
        /// </summary>
        static bool bEntryWavePick = false;
        /// <summary>
        /// Wave pick taken from the "Split" element of a check response. RetrieveNew sends it in
        /// preference to any list passed in.
        /// </summary>
        static string sWavePick = string.Empty;
        /// <summary>
        /// Backing field of the Update property. When true, RetrieveNew requests an update and
        /// RetrieveAndLoad merges into the current items instead of resetting them. RetrieveNew
        /// sets it back to false before returning.
        /// </summary>
        static private bool bUpdate = false;

        /// <summary>
        /// Gathers the stock codes of loaded lines. LoadDocument calls Init before parsing and
        /// Retrieve after it, and ParseLine calls Add once per line.
        /// </summary>
        static private StockCodeList StockCodes = new StockCodeList();

        /// <summary>
        /// Carry kit information from a parent line to the component lines after it. Because they
        /// are static, the values last from one document and call to the next until another parent
        /// line replaces them.
        /// </summary>
        static private bool LastKit = false;
        static private int LastParentLine = 0;

        public  eFieldType EntryType()
        {
            // Delegates with Unknown. The result depends only on iDefaultEntry.
            return EntryType(eEntryType.Unknown);
        }

        /// <summary>
        /// Maps the configured default entry to a field type: Dispatch gives Dispatch, WavePick
        /// gives WavePick, and anything else, including Order, gives SO.
        /// </summary>
        public eFieldType EntryType(eEntryType NewEntryType)
        {
            eFieldType FieldType = eFieldType.SO;
            switch (iDefaultEntry)
            {
                case eEntryType.Dispatch:
                    FieldType = eFieldType.Dispatch;
                    break;

                case eEntryType.WavePick:
                    FieldType = eFieldType.WavePick;
                    break;
            }

            return FieldType;
        }

        public  void Settings()
        {
            // Order is the starting value, so a missing or unrecognised configured value leaves
            // the system in order entry.
            iDefaultEntry = eEntryType.Order;//by default, so if bEntryWavePick is false, we have an Order entry type.
            bEntryWavePick = false;
            // Only "WavePick" turns on bEntryWavePick. "Dispatch" changes the default entry but
            // still validates as a dispatch, not as a wave pick.
            switch (GlobalInfo.Info.FindInfoString("EntryType", string.Empty, gclsInfo.eProgram.eWavePicking))
            {
                case "WavePick":
                    bEntryWavePick=true;
                    iDefaultEntry = eEntryType.WavePick;
                    break;
                case "Dispatch":
                    iDefaultEntry = eEntryType.Dispatch;
                    break;
            }
            GlobalInfo.gblSystemNameLocal = "Visual Wave Picking";
            GlobalInfo.gblName = "Visual Wave Picking";
            GlobalInfo.gblSystem = "WavePicking";
            GlobalInfo.gblNewInfo = "Waves";
            GlobalInfo.gblMsg = "Wave Picking";
            GlobalInfo.gblInfoName = "Wave";

            GlobalInfo.gblCheckComplete = true;

            GlobalInfo.gblDirection = GlobalInfo.Direction.PutAwayOrCount;

            // Columns and sort are reset first, and each column index is then copied from the
            // configuration, so no mapping from earlier settings remains.
            GlobalInfo.Items.ResetColumns();
            GlobalInfo.Items.ResetSort();

            GlobalInfo.Items.ExtraColumn = GlobalInfo.Info.GetOrderColumn;
            GlobalInfo.Items.StockCodeColumn = GlobalInfo.Info.GetStockCodeColumn;
            GlobalInfo.Items.QuantityColumn = GlobalInfo.Info.GetQtyColumn;
            GlobalInfo.Items.BinColumn = GlobalInfo.Info.GetBinColumn;
            GlobalInfo.Items.LineColumn = GlobalInfo.Info.GetLineColumn;
            GlobalInfo.Items.WhseColumn = GlobalInfo.Info.GetWhseColumn;
            GlobalInfo.Items.DescColumn = GlobalInfo.Info.GetDescColumn;
            GlobalInfo.Items.CodeColumn = GlobalInfo.Info.GetCodeColumn;

            GlobalInfo.Items.LotColumn = GlobalInfo.Info.GetLotColumn;
            GlobalInfo.Items.ItemColumn = GlobalInfo.Info.Columns;

            GlobalInfo.Items.InfoSort = 0;
            GlobalInfo.Items.StockCodeSort = 1;
        }

        public  bool RetrieveNew()
        {
            // With no list, the request carries a WavePick tag only when Check has stored one in
            // sWavePick.
            return RetrieveNew(null);
        }

        public bool RetrieveNew(List<string> cNew)
        {
            // all done in the XML
            GlobalInfo.gblMessage.Message = "Requesting Wave Pick";
            // Shows a progress message while the request is built and posted, and hides it once
            // the response comes back.
            GlobalInfo.gblMessage.ShowMessage();
            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;

            // Builds the request: station, employee, a file return, comments and kits, the wave
            // picks to fetch, and an update marker when bUpdate is set. The back end answers with
            // the name of a file that RetrieveAndLoad then fetches.
            gclsXML XML = new gclsXML("CreateWavePick");
            XML.AddTag("Station", GlobalInfo.Info.Station);
            XML.AddTag("Employee", GlobalInfo.Info.Employee);
            XML.AddTag("Return", "File");
            XML.AddTag("Comments", "Yes");
            XML.AddTag("Kits", "Yes");

            // A stored sWavePick wins, and the list is then ignored. Otherwise each list entry
            // adds its own WavePick tag. A null or empty list adds none.
            if (sWavePick.Length > 0)
                XML.AddTag("WavePick", sWavePick);
            else if (cNew != null)
            {
                foreach (string cPick in cNew)
                    XML.AddTag("WavePick", cPick);
            }

            if (bUpdate)
                XML.AddTag("Update", "Yes");
            
            XML.Close();

            // An empty response is treated as a communication failure and stops the load.
            string sOutXML = GlobalInfo.SYSPRO.Post("EDIGCX", XML.XMLString);

            GlobalInfo.gblMessage.HideMessage();

            bool RetVal = true;

            if (sOutXML.Length == 0)
            {
                string cOperation = "Creating";

                // The wording follows the request: "Retrieving" for a wave-pick entry or an
                // update, where an existing wave pick is wanted, and "Creating" otherwise.
                if (bEntryWavePick || bUpdate)
                    cOperation = "Retrieving";

                Window.mBoxCommError("Error " + cOperation + " WavePick");
                RetVal = false;
            }

            // The error starts with a default value and is cleared only when a WavePickReturn root
            // element is found. A response that fails to parse leaves the document empty, so it
            // still fails here with that default message.
            string sError = "Invalid Information Returned";
            string sFile = string.Empty;

            if (RetVal)
            {
                System.Xml.XmlDocument xmlResponse = new System.Xml.XmlDocument();
                

                try
                {
                    xmlResponse.Load(new System.IO.StringReader(sOutXML));
                }
                catch (Exception XMLEx)
                {

                    System.Diagnostics.Debug.WriteLine(XMLEx.Message);
 
                }
                System.Xml.XmlNode xNodeLocator = null;

                foreach (System.Xml.XmlNode xNode in xmlResponse.ChildNodes)
                {
                    xNodeLocator = xNode;

                    if (xNodeLocator.Name == "WavePickReturn")
                    {
                        System.Xml.XmlElement xElem = null;
                        sError = string.Empty;

                        // Reads the Error and File children of the return element. A non-empty
                        // Error fails the call even when a File is also present.
                        foreach (System.Xml.XmlElement xChild in xNodeLocator.ChildNodes)
                        {
                            xElem = xChild;
                            switch (xElem.Name)
                            {
                                case "Error":
                                    sError = xElem.InnerText;
                                    break;
                                case "File":
                                    sFile = xElem.InnerText;
                                    break;
                            }
                        }
                    }
                }
            }

            if (sError.Length > 0)
            {
                Window.mBoxError(sError, "Retrieving Wave Pick");
                RetVal = false;
            }

            // A reply without an error still needs a file name to fetch.
            if (RetVal && sFile.Length == 0)
            {
                Window.mBoxError("File Information Missing", "Retrieving Wave Pick");
                RetVal = false;
            }

            if (RetVal)
                RetVal = RetrieveAndLoad(sFile, bUpdate);

            // The file is archived only after a successful load, using the LevelCode taken from
            // the loaded options.
            if (RetVal)
                gmdlUpdate.ArchiveFile(sFile, "WavePick", "Export", "Archiving", GlobalInfo.Options.LevelCode);

            // Set Update back to false
            bUpdate = false;

            return RetVal;
        }

        public  bool RetrieveAndLoad(string XMLFile)
        {
            // Plain load: clears the current status and options and rebuilds them from the file.
            return RetrieveAndLoad(XMLFile, false);
        }

        public bool RetrieveAndLoad(string XMLFile, bool Update)
        {
            string FilePath = null;
            // Fixed temporary path, so each retrieval overwrites the previous download.
            FilePath = gmdlMain.TempDir + "WavePick.xml";
            
             // On a failed download or an unparsable file it returns false before any shared state
             // has been cleared.
             if (!gmdlUpdate.RetrieveFile(FilePath, XMLFile, "Retrieving Wave Pick"))
                return false;

            // Load file into XML
            System.Xml.XmlDocument XML = new System.Xml.XmlDocument();
            try
            {
                XML.Load(FilePath);
            }
            catch
            {
                return false;
            }

            if (!Update)
            {
                // A fresh load resets the item cursor, status and options so the new wave replaces
                // whatever was loaded. An update keeps them.
                GlobalInfo.Items.ResetNextItem();
                GlobalInfo.Status.Clear();
                GlobalInfo.Status.State = clsStatus.eState.eStateNew;
                GlobalInfo.Options.Clear();
            }

            bool RetVal = true;

            // Walks WavePicks/WavePick nodes. RetVal is overwritten for each WavePick, so with
            // several nodes only the last one's result is returned. For example, a failure on the
            // first and a success on the second returns true.
            foreach (System.Xml.XmlNode xNode in XML.ChildNodes)
            {
                if (xNode.Name == "WavePicks")
                {
                    System.Xml.XmlNode xNodeLoc = null;

                    foreach (System.Xml.XmlNode xNodeCurrent in xNode.ChildNodes)
                    {
                        xNodeLoc = xNodeCurrent;

                        if (xNodeLoc.Name == "WavePick")
                        {
                            if (Update)
                            {
                                // Expected and counted amounts are cleared before the document
                                // quantities are read again. Counted values are then rebuilt from
                                // the detail, so lines left out of the update end with nothing
                                // expected.
                                GlobalInfo.Items.ClearExpected();
                                GlobalInfo.Items.ClearCounted();

                                RetVal = UpdateDocument(xNodeLoc);

                                GlobalInfo.Items.SetCountedFromDetail();
                                GlobalInfo.Items.ClearAfterUpdate();
                            }
                            else
                            {
                                RetVal = LoadDocument(xNodeLoc);

                                // The wave is registered in the status only after its document
                                // loaded.
                                if (RetVal)
                                    RetVal = GlobalInfo.Status.AddIfNew();
                            }
                        }
                    }
                }
            }
            return RetVal;
        }

        static private bool LoadDocument(System.Xml.XmlNode Doc)
        {
            // Init here and Retrieve at the end bracket the StockCodes.Add calls made by ParseLine
            // for every line.
            StockCodes.Init();

            System.Xml.XmlAttribute Attr = null;
            // The ID is built from the Number and Split attributes. For example, Number "000123"
            // and Split "0002" give "000123/0002". Split appends to whatever the ID holds at that
            // point, so the attribute order in the XML matters.
            foreach (System.Xml.XmlAttribute cAttr in Doc.Attributes)
            {
                Attr = cAttr;
                switch (Attr.Name)
                {
                    case "Number":
                        GlobalInfo.Status.ID = Attr.Value;
                        GlobalInfo.Options.ID = GlobalInfo.Status.ID;
                        break;

                    case "Split":
                        GlobalInfo.Status.ID += "/" + Attr.Value;
                        GlobalInfo.Options.ID = GlobalInfo.Status.ID;
                        GlobalInfo.Options.Split = Attr.Value;
                        break;
                }
            }

            // Each known child element sets one part of status or options. Elements with other
            // names are ignored.
            foreach (System.Xml.XmlNode cElement in Doc.ChildNodes)
            {
                switch (cElement.Name)
                {
                    case "Company":
                        {
                            GlobalInfo.Status.Company = cElement.InnerText;

                            continue;
                        }

                    case "Customer":
                        {
                            GlobalInfo.Status.Code = cElement.InnerText;

                            continue;
                        }

                    case "Order":
                        {
                            ParseOrder(cElement, false);

                            continue;
                        }

                    case "Options":
                        {
                            SetOption(cElement);

                            continue;
                        }

                    case "Totals":
                        {
                            SetTotals(cElement);

                            continue;
                        }

                    case "Request":
                        {
                            SetRequest(cElement);

                            continue;
                        }

                    case "Lots":
                        {
                            // Lots, Bins and Serials must carry a Capture attribute. If it is
                            // missing, the indexer returns null and reading Value throws.
                            GlobalInfo.Options.SetLotCapture(cElement.Attributes["Capture"].Value);

                            continue;
                        }

                    case "Bins":
                        {
                            GlobalInfo.Options.SetBinCapture(cElement.Attributes["Capture"].Value);

                            // Flag and Default are optional. Each is saved only when present.
                            if (cElement.Attributes["Flag"] != null)
                                GlobalInfo.Options.SaveOption("Option", "BinFlag", cElement.Attributes["Flag"].Value, clsOptions.eYesNo.Yes);

                            if (cElement.Attributes["Default"] != null)
                                GlobalInfo.Options.SaveOption("Option", "BinDefault", cElement.Attributes["Default"].Value, clsOptions.eYesNo.Yes);

                            continue;
                        }

                    case "Serials":
                        {

                            GlobalInfo.Options.SetSerialCapture(cElement.Attributes["Capture"].Value);
                            continue;
                        }
                }
            }

            // Looks up the stock codes only after every line has been added.
            StockCodes.Retrieve();

            return true;
        }

        /// <summary>
        /// An update reads only Wave children and parses their lines in update mode. Company,
        /// options and totals stay as loaded.
        /// </summary>
        static private bool UpdateDocument(System.Xml.XmlNode Doc)
        {
            // Count Actual - as wave picking is so different

            System.Xml.XmlNode Child;

            foreach (System.Xml.XmlNode cChild in Doc.ChildNodes)
            {
                Child = cChild;
                switch (Child.Name)
                {
                    case "Wave":
                        {
                            ParseOrder(Child, true);
                            continue;
                        }
                }
            }

            return true;
        }

        /// <summary>
        /// Turns a Request element into an optional string field the user is asked to fill in.
        /// Required matches "yes" in any case. For example, Code="PO", Prompt="PO Number",
        /// Required="YES" adds a required PO field.
        /// </summary>
        static private void SetRequest(System.Xml.XmlNode Node)
        {
            string sCode = string.Empty;
            string sPrompt = string.Empty;
            bool bRequired = false;
            string sDefault = string.Empty;

            System.Xml.XmlAttribute Attribute = null;
            foreach (System.Xml.XmlAttribute cAttribute in Node.Attributes)
            {
                Attribute = cAttribute;

                switch (Attribute.Name)
                {
                    case "Code":
                        sCode = Attribute.Value;
                        break;

                    case "Prompt":
                        sPrompt = Attribute.Value;
                        break;

                    case "Required":
                        bRequired = Attribute.Value.ToLower() == "yes";
                        break;

                    case "Default":
                        sDefault = Attribute.Value;
                        break;
                }
            }

            // Without a Code nothing is registered. A Default is applied only when it is
            // non-empty.
            if (sCode.Length > 0)
            {
                GlobalInfo.Options.AddOptional(sCode, clsOptions.eCodeType.eCTString, sPrompt, bRequired, true);

                if (sDefault.Length > 0)
                    GlobalInfo.Options.SetGenericString(sCode, sDefault, clsOptions.eYesNo.Yes);
            }
        }

        /// <summary>
        /// Each attribute is either handled by a named case, where continue moves to the next
        /// attribute, or falls through to the generic SetOptionString at the bottom.
        /// </summary>
        static private void SetOption(System.Xml.XmlNode Node)
        {
            System.Xml.XmlAttribute Attribute = null;
            foreach (System.Xml.XmlAttribute cAttribute in Node.Attributes)
            {
                Attribute = cAttribute;
                switch (Attribute.Name)
                {
                    case "AlphaNumeric":
                        {
                            GlobalInfo.Options.SetAlphaNumeric(Attribute.Value);

                            continue;
                        }

                    case "ConvertUpper":
                        {
                            GlobalInfo.Options.SetConvertUpper(Attribute.Value);

                            continue;
                        }

                    case "Edit":
                        {
                            // Edit and ShowBin are consumed here, so they are not stored as
                            // generic options either.
                            continue;

                        }

                    case "Freight":
                        {
                            // Add Freight
                            if (Attribute.Value == "Yes")
                                GlobalInfo.Options.AddOptional("Freight", clsOptions.eCodeType.eCTString, "Freight", true, true);

                            continue;
                        }

                    case "Labels":
                        {
                            GlobalInfo.Options.Labels = Attribute.Value;

                            continue;
                        }

                    case "Print":
                        {
                            // Any casing of "yes" turns label printing on, and any other value
                            // turns it off.
                            GlobalInfo.Options.PrintLabels = Attribute.Value.ToUpper() == "YES";

                            continue;
                        }

                    case "Overship":
                        {
                            GlobalInfo.Options.SetOverage(Attribute.Value);

                            continue;
                        }

                    case "PackFlag":
                        {
                            GlobalInfo.Options.setPackflag(Attribute.Value);

                            continue;
                        }

                    case "PackScan":
                        {
                            GlobalInfo.Options.setPackScan(Attribute.Value);

                            continue;
                        }

                    case "Percentage":
                        {
                            // Convert.ToInt32 throws on a value that is not an integer, such as
                            // "10.5", which stops the load.
                            GlobalInfo.Options.OveragePct = Convert.ToInt32(Attribute.Value);

                            continue;
                        }

                    case "QtyOnItemScan":
                        {
                            GlobalInfo.Options.SetQtyOnStockScan(Attribute.Value);

                            continue;
                        }

                    case "QtyOnOtherScan":
                        {
                            GlobalInfo.Options.SetQtyOnUPCScan(Attribute.Value);

                            continue;
                        }

                    case "ScanInterface":
                        {
                            GlobalInfo.Options.SetScanInterface(Attribute.Value);

                            continue;
                        }

                    case "ShowBin":
                        {
                            // nothing to do yet
                            continue;
                        }

                    case "Sort":
                        {
                            GlobalInfo.Options.SetSort(Attribute.Value);

                            continue;
                        }

                    case "TareScan":
                        {
                            GlobalInfo.Options.setTareScan(Attribute.Value);
                            continue;
                        }

                    case "DefaultQty":
                        {
                            GlobalInfo.Options.SetDefaultQty(Attribute.Value);

                            continue;
                        }

                    case "Release":
                        {
                            // Only values starting with "Ask" are stored, minus that prefix. For
                            // example, "AskYes" stores "Yes". Other values are dropped and not
                            // stored as generic options.
                            if (Attribute.Value.StartsWith("Ask"))
                                GlobalInfo.Options.SetOptionString("Release", Attribute.Value.Substring(3));

                            continue;
                        }

                    case "SplitUOM":
                        {
                            GlobalInfo.Options.SetSplitUOM(Attribute.Value);

                            continue;
                        }

                    case "LevelCode":
                        {
                            // RetrieveNew reads this value when it archives the wave pick file.
                            GlobalInfo.Options.LevelCode = Attribute.Value;

                            continue;
                        }
                }
                // Any attribute without its own case is stored under its own name and raw value.
                GlobalInfo.Options.SetOptionString(Attribute.Name, Attribute.Value);
            }
        }

        /// <summary>
        /// Stores each Totals attribute as a whole number under its own name.
        /// </summary>
        static private void SetTotals(System.Xml.XmlNode Node)
        {
            System.Xml.XmlAttribute Attribute = null;
            foreach (System.Xml.XmlAttribute cAttribute in Node.Attributes)
            {
                Attribute = cAttribute;

                // A value that is not numeric stores 0. The int cast truncates toward zero, so
                // "12.7" becomes 12 and "-3.9" becomes -3.
                decimal cValue = 0;
                if (GlobalInfo.TryParseDecimal(Attribute.Value))
                    cValue = decimal.Parse(Attribute.Value);

                int iValue = ((int)cValue);

                GlobalInfo.Options.SaveOption(Attribute.Name, iValue, clsOptions.eYesNo.Yes);
            }

        }

        /// <summary>
        /// Serves both a fresh load, for Order elements, and an update, for Wave elements. The
        /// Number attribute becomes the Extra key given to every line, and it is empty when the
        /// attribute is absent.
        /// </summary>
        static private void ParseOrder(System.Xml.XmlNode Order, bool Update)
        {
            string Extra = string.Empty;

            System.Xml.XmlAttribute Attribute = null;
            foreach (System.Xml.XmlAttribute cAttribute in Order.Attributes)
            {
                Attribute = cAttribute;

                switch (Attribute.Name)
                {
                    case "Number":
                        Extra = Attribute.Value;
                        break;
                }
            }

            // Only a fresh load records the order number in the status, which lets Check's
            // FindByExtra detect an order that is already loaded.
            if (!Update)
                GlobalInfo.Status.AddExtra(Extra);

            System.Xml.XmlNode Child = null;
            // Only Line and Comment children are parsed. Other children are ignored.
            foreach (System.Xml.XmlNode cChild in Order)
            {
                Child = cChild;

                switch (Child.Name)
                {
                    case "Line":
                        {
                            ParseLine(Extra, Child, Update);

                            continue;
                        }

                    case "Comment":
                        {

                            ParseComment(Extra, Child, Update);

                            continue;
                        }
                }
            }
        }

        /// <summary>
        /// Saves a comment under a key built from the line it is attached to and its own line
        /// number. The Extra and Update arguments are not read.
        /// </summary>
        static private void ParseComment(string Extra, System.Xml.XmlNode Item, bool Update)
        {
            int iLine = 0;

            System.Xml.XmlAttribute Attribute = null;
            foreach (System.Xml.XmlAttribute cAttribute in Item.Attributes)
            {
                Attribute = cAttribute;
                switch (Attribute.Name)
                {
                    case "Line":
                        // Convert.ToInt32 throws when the Line or AttachedTo text is not an
                        // integer.
                        iLine = Convert.ToInt32(Attribute.Value);
                        break;
                }
            }

            string sComment = string.Empty;
            int iAttachedTo = 0;

            System.Xml.XmlNode Child = null;
            foreach (System.Xml.XmlNode cChild in Item)
            {
                Child = cChild;

                switch (Child.Name)
                {
                    case "Text":
                        {
                            sComment = Child.InnerText;

                            continue;
                        }

                    case "AttachedTo":
                        {

                            iAttachedTo = Convert.ToInt32(Child.InnerText);

                            continue;
                        }
                }
            }

            // Comments with no text are not saved.
            if (sComment.Length > 0)
            {
                string sKey = (iAttachedTo + 10000).ToString().Substring(1) + (iLine + 10000).ToString().Substring(1);

                GlobalInfo.Options.SaveOption("Comment", sKey, sComment, clsOptions.eYesNo.Yes);
            }
        }

        /// <summary>
        /// Uses GlobalInfo.Items as a scratch record: it is cleared, filled from this Line element,
        /// then either matched to an existing item or added as new. The ID is copied from the
        /// status, so LoadDocument's Number and Split attributes must be read before any Line.
        /// </summary>
        static private void ParseLine(string Extra, System.Xml.XmlNode Item, bool Update)
        {
            // we need to add a line
            GlobalInfo.Items.Clear();
            GlobalInfo.Items.ID = GlobalInfo.Status.ID;
            GlobalInfo.Items.Extra = Extra;

            System.Xml.XmlAttribute Attribute = null;
            foreach (System.Xml.XmlAttribute cAttribute in Item.Attributes)
            {
                Attribute = cAttribute;
                switch (Attribute.Name)
                {
                    case "Number":
                        // Attributes are read before child elements, so Line is already set when
                        // the Serial and Kit cases below use it.
                        GlobalInfo.Items.Line = Convert.ToInt32(Attribute.Value);
                        break;
                }
            }

            System.Xml.XmlNode Child = null;
            foreach (System.Xml.XmlNode Child2 in Item)
            {
                Child = Child2;
                switch (Child.Name)
                {
                    case "StockCode":
                        {
                            GlobalInfo.Items.StockCode = Child.InnerText;

                            continue;
                        }

                    case "Warehouse":
                        {
                            GlobalInfo.Items.Warehouse = Child.InnerText;

                            continue;
                        }

                    case "Description":
                        {
                            GlobalInfo.Items.Description = Child.InnerText;


                            continue;
                        }

                    case "ShipQty":
                        {
                            // ShipQty, PackQty, Decimals and QtyPer go through Convert, which
                            // throws on text that is not numeric.
                            GlobalInfo.Items.Expected = Convert.ToDecimal(Child.InnerText);

                            continue;
                        }

                    case "UOM":
                        {
                            GlobalInfo.Items.UOM = Child.InnerText;

                            continue;
                        }

                    case "Bin":
                        {
                            GlobalInfo.Items.Bin = Child.InnerText;

                            continue;
                        }

                    case "Lot":
                        {
                            GlobalInfo.Items.Lot = Child.InnerText;

                            continue;
                        }

                    case "PackQty":
                        {
                            GlobalInfo.Items.PackQty = Convert.ToDecimal(Child.InnerText);

                            continue;
                        }

                    case "Lots":
                        {
                            GlobalInfo.Items.Lots = gclsInfo.eYesNo.Yes;
                            continue;
                        }

                    case "Bins":
                        {
                            GlobalInfo.Items.Bins = gclsInfo.eYesNo.Yes;
                            continue;
                        }

                    case "Serials":
                        {
                            GlobalInfo.Items.SetSerials(Child.InnerText);
                            continue;
                        }

                    case "CustCode":
                        {
                            GlobalInfo.Items.Code = Child.InnerText;
                            continue;
                        }

                    case "Decimals":
                        {
                            GlobalInfo.Items.Decimals = Convert.ToInt32(Child.InnerText);
                            continue;
                        }

                    case "Serial":
                        {
                            if (!Update)  // it has been assigned by main application
                                GlobalInfo.Options.SaveOption("Serial", Child.InnerText, GlobalInfo.Items.Line, clsOptions.eYesNo.Yes);
                            continue;
                        }

                    case "CatchWeight":
                        {
                            GlobalInfo.Items.CatchWeight = Child.InnerText == "Yes";
                            continue;
                        }

                    case "Kit":
                        {
                            if (Child.InnerText != "Component")
                            {
                                GlobalInfo.Items.Parent = true;
                                GlobalInfo.Items.Kit = Child.InnerText == "Kit";

                                LastKit = GlobalInfo.Items.Kit;
                                LastParentLine = GlobalInfo.Items.Line;
                            }

                            GlobalInfo.Items.ParentLine = LastParentLine;
                            GlobalInfo.Items.Kit = LastKit;

                            continue;
                        }

                    case "QtyPer":
                        {
                            GlobalInfo.Items.QuantityPer = Convert.ToDecimal(Child.InnerText);

                            continue;
                        }
                }
            }

            // if we are updating lookup the stock code
            bool Found = false;

            decimal pqty = GlobalInfo.Items.Expected;  // Do this because Expected changes on Lookup

            // On an update, bin and lot take part in the match only when their columns are
            // configured. A column index of -1 means the value is left out of the lookup.
            if (Update)
            {
                string Bin = GlobalInfo.Items.Bin;
                if (GlobalInfo.Info.GetBinColumn == -1)
                    Bin = string.Empty;

                string Lot = GlobalInfo.Items.Lot;
                if (GlobalInfo.Info.GetLotColumn == -1)
                    Lot = string.Empty;

                // A match on stock code, bin, lot and line has its expected quantity set to the
                // quantity saved before the lookup.
                if (GlobalInfo.Items.LookUp(GlobalInfo.Items.StockCode, Bin, Lot, GlobalInfo.Items.Line))
                {
                    GlobalInfo.Items.UpdateExpected(pqty);
                    Found = true;
                }
            }

            // A line that found no match is added only when its quantity is positive. A ShipQty of
            // 0 on a fresh load adds no item.
            if (!Found && pqty > 0)
            {
                GlobalInfo.Items.AddNew();
            }

            // Every parsed line is passed to StockCodes, including lines that were not added.
            StockCodes.Add();
        }
        

        public  bool Validate(ref string Item)
        {
            // iEntry is reset first, so a value that fails validation leaves it Unknown.
            iEntry = eEntryType.Unknown;

            if (bEntryWavePick)
                return ValidateWavePick(ref Item);

            if (iDefaultEntry == eEntryType.Dispatch)
                return ValidateDispatch(ref Item);

            // A slash after the first character marks an invoice/split dispatch entry. A leading
            // slash or no slash is treated as a sales order.
            int Pos = Item.IndexOf("/");
            bool IsSplitFormat = Pos > 0;

            if (IsSplitFormat)
            {
                
                try
                {
                    string sInv = Item.Substring(0, Pos);
                
                    String sSplit = Item.Substring(Pos + 1);

                    // Numeric parts are zero-padded: the invoice to six digits and the split to
                    // four. For example, "123/2" becomes "000123/0002". Parts that are longer or
                    // not numeric are kept as typed, so "1234567/12" becomes "1234567/0012".
                    if (GlobalInfo.TryParseInt32(sInv) && sInv.Length < 6)
                    {
                        int Inv = Convert.ToInt32(sInv);
                        sInv = Inv.ToString().PadLeft(6, '0');
                    }

                    if (GlobalInfo.TryParseInt32(sSplit) && sSplit.Length < 4)
                    {
                        int Split = Convert.ToInt32(sSplit);
                        sSplit = Split.ToString().PadLeft(4, '0');
                    }

                    Item = sInv + "/" + sSplit;
                }
                catch
                {

                }

                // Slash entries are accepted as dispatches without further checks.
                iEntry = eEntryType.Dispatch;
            }
            else
            {
                // ValidateSO may rewrite Item before it is accepted as an order.
                if (!gmdlChecks.ValidateSO(ref Item))
                {
                    Window.mBox("Invalid Order");
                    return false;
                }

                iEntry = eEntryType.Order;
            }

            return true;
        }

        private bool ValidateWavePick(ref string Item)
        {
            // Accepts a number of up to nine characters and pads it to nine digits. For example,
            // "4521" becomes "000004521". "0000004521" is rejected for its length even though it
            // is numeric.
            if (!GlobalInfo.TryParseInt32(Item) || Item.Length > 9)
            {
                Window.mBox("Invalid Wave Pick");
                return false;
            }

            Item = Convert.ToInt32(Item).ToString().PadLeft(9, '0');
            iEntry = eEntryType.WavePick;

            return true;
        }

        private bool ValidateDispatch(ref string Item)
        {
            // Only numeric dispatch keys are checked and padded to the configured key length. For
            // example, a length of 8 turns "77" into "00000077". Other key types accept the input
            // unchanged.
            if (GlobalInfo.Info.MDNKey.Key == gclsInfo.eKey.Numeric)
            {
                if (!GlobalInfo.TryParseInt32(Item) || Item.Length > GlobalInfo.Info.MDNKey.Length)
                {
                    Window.mBox("Invalid Dispatch");
                    return false;
                }

                Item = Convert.ToInt32(Item).ToString().PadLeft(GlobalInfo.Info.MDNKey.Length, '0');
            }

            iEntry = eEntryType.Dispatch;

            return true;
        }
                
        public  bool Check(ref string Item, bool ClearLast)
        {
            if (!Validate(ref Item))
                return false;

            // In wave-pick entry, validation alone is enough, and the back end is not queried.
            if (bEntryWavePick)
                return true;

            // ClearLast stops the query from carrying the customer and master of the previous
            // scan.
            if (ClearLast)
            {
                sLastInfo1 = string.Empty;
                sLastInfo2 = string.Empty;
            }

            string sMessage = "Order";
            if (iEntry == eEntryType.Dispatch)
                sMessage = "Dispatch";

            // The duplicate test runs once on the value as entered, and again below on any
            // CorrectedOrder value the back end returns.
            if (GlobalInfo.Status.FindByExtra(Item))
            {
                System.Windows.Forms.MessageBox.Show(sMessage + " already loaded");
                return false;
            }

            GlobalInfo.gblMessage.Message = "Checking " + sMessage;
            GlobalInfo.gblMessage.ShowMessage();
            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;

            // The request carries the number under the tag "Order" or "Dispatch", following the
            // entry type, along with the last customer and master.
            gclsXML XML = new gclsXML("CheckOrder");
            XML.AddTag("Station", GlobalInfo.Info.Station);
            XML.AddTag(sMessage, Item);
            XML.AddTag("LastCustomer", sLastInfo1);
            XML.AddTag("LastMaster", sLastInfo2);

            XML.Close();

            // An empty reply counts as a failed check, and the message includes the connection's
            // error text.
            string ReturnXML = GlobalInfo.SYSPRO.TryQuery("EDISCO", XML.XMLString);

            GlobalInfo.gblMessage.HideMessage();

            if (ReturnXML.Length == 0)
            {
                Window.mBox("Unable to Verify " + sMessage + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
                return false;
            }


            System.Xml.XmlDocument xXML = new System.Xml.XmlDocument();
            try
            {
                xXML.Load(new System.IO.StringReader(ReturnXML));
            }
            catch (Exception XMLex)
            {
                Window.mBox("Unable to Verify " + sMessage + GlobalInfo.CrLf + XMLex.Message);
                return false;
            }

            // As in RetrieveNew, the default error remains unless a CheckOrderReturn element is
            // found. sWavePick is cleared before parsing, so a value from an earlier Check is
            // dropped once a reply is parsed.
            string sError = "Invalid Information Returned";
            sWavePick = string.Empty;
            string sSplit = string.Empty;

            System.Xml.XmlNode xNode = null;

            foreach (System.Xml.XmlNode xNode2 in xXML.ChildNodes)
            {
                xNode = xNode2;
                if (xNode.Name == "CheckOrderReturn")
                {
                    System.Xml.XmlElement xElem = null;
                    sError = string.Empty;

                    foreach (System.Xml.XmlElement xChild in xNode.ChildNodes)
                    {
                        xElem = xChild;
                        switch (xElem.Name)
                        {
                            case "Error":
                                sError = xElem.InnerText;
                                break;
                            case "Split":
                                sWavePick = xElem.InnerText;
                                break;
                            case "ConfirmSplit":
                                sSplit = xElem.InnerText;
                                break;
                            case "LastCustomer":
                                sLastInfo1 = xElem.InnerText;
                                break;
                            case "LastMaster":
                                sLastInfo2 = xElem.InnerText;
                                break;
                            case "CorrectedOrder":
                                // The back end may replace the entered value, and the caller
                                // receives the corrected value through the ref parameter.
                                Item = xElem.InnerText;
                                break;
                        }
                    }
                }
            }
            
            if (sError.Length > 0)
            {
                System.Windows.Forms.MessageBox.Show(sError);
                return false;
            }

            // check if Order has been loaded
            if (GlobalInfo.Status.FindByExtra(Item))
            {
                System.Windows.Forms.MessageBox.Show(sMessage + " already loaded");
                return false;
            }

            // When a wave pick is returned and ConfirmSplit is anything but "no" in any case, the
            // user must confirm, with No as the default button. Answering No clears the wave pick
            // and rejects the entry. When ConfirmSplit is "no", the wave pick is kept without a
            // prompt for RetrieveNew to use.
            if (sWavePick.Length > 0 && sSplit.ToLower() != "no")
            {
                // we need to get wave pick
                if (System.Windows.Forms.MessageBoxF.Show("Split Wave Pick", "Order", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No)
                {
                    sWavePick = string.Empty;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IIndividualSystem
        /// reference. It always returns false.
        /// </summary>
        bool IIndividualSystem.AlternatePost()
        {
            return false;
        }

        /// <summary>
        /// Wraps the static flag, so setting it on any instance affects all of them. RetrieveNew
        /// clears it after each request.
        /// </summary>
        public bool Update { get { return bUpdate; } set { bUpdate = value; } }
    }
}
