/*
 * Drives shipping entry through the GlobalInfo.SYSPRO connection. An entered order, dispatch or
 * shipment number is validated and checked with a CheckOrder query. A CreateShipment post then
 * returns a file path, and that file's XML is downloaded and parsed into the shared GlobalInfo
 * status, options and item list. Settings must run first, because it fixes the entry mode that
 * Validate, Check and RetrieveNew branch on. Check and RetrieveNew share static fields: a split
 * shipment found by Check is posted by RetrieveNew, and the Update flag applies to the next
 * RetrieveNew only.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace SelbeNo
{
    /// <summary>
    /// All state is held in static fields, so every Shipping instance shares the same entry mode,
    /// pending shipment and kit tracking.
    /// </summary>
    public class Shipping : IIndividualSystem
    {
        /// <summary>
        /// Customer and master values echoed back by the last CheckOrder reply and sent with the
        /// next query; Check empties them when ClearLast is true.
        /// </summary>
        private static string sLastInfo1 = string.Empty;
        private static string sLastInfo2 = string.Empty;

        /// <summary>
        /// iEntry is the kind of input Validate recognised last; iDefaultEntry and bEntryShipment
        /// are fixed by Settings from the EntryType setting.
        /// </summary>
        private static eEntryType iEntry;
        private static bool bEntryShipment = false;
        private static eEntryType iDefaultEntry;
        /// <summary>
        /// sShipment holds the split shipment number from the last Check reply, which RetrieveNew
        /// posts in place of the order list; bUpdate is set through the Update property and reset
        /// by RetrieveNew.
        /// </summary>
        private static string sShipment = string.Empty;
        private static bool bUpdate = false;

        /// <summary>
        /// StockCodes gathers the lines of one loaded document: LoadDocument calls Init before
        /// parsing and Retrieve after, and ParseLine adds each line. LastKit and LastParentLine
        /// carry the most recent kit parent so that following component lines inherit it.
        /// </summary>
        private static StockCodeList StockCodes = new StockCodeList();
        private static bool LastKit = false;
        private static int LastParentLine = 0;

        public eFieldType EntryType()
        {
            return EntryType(eEntryType.Unknown);
        }

        /// <summary>
        /// The result depends only on iDefaultEntry: Dispatch maps to the Dispatch field type,
        /// Shipment to Shipment, and Order or anything else to SO.
        /// </summary>
        public eFieldType EntryType(eEntryType NewEntryType)
        {
            eFieldType iEntryType = eFieldType.SO;
            switch (iDefaultEntry)
            {
                case eEntryType.Dispatch:
                    iEntryType = eFieldType.Dispatch;
                    break;
                case eEntryType.Shipment:
                    iEntryType = eFieldType.Shipment;
                    break;
            }
            return iEntryType;
        }

        /// <summary>
        /// Any EntryType value other than Shipment or Dispatch, including an empty one, keeps Order
        /// entry. Only Shipment turns on bEntryShipment, which makes Validate accept shipment
        /// numbers and makes Check skip the server query.
        /// </summary>
        public void Settings()
        {
            iDefaultEntry = eEntryType.Order;
            bEntryShipment = false;
            string sEntryType = GlobalInfo.Info.FindInfoString("EntryType", string.Empty, gclsInfo.eProgram.eShipping);

            switch (sEntryType)
            {
                case "Shipment":
                    bEntryShipment = true;
                    iDefaultEntry = eEntryType.Shipment;
                    break;
                case "Dispatch":
                    iDefaultEntry = eEntryType.Dispatch;
                    break;
            }


            GlobalInfo.gblSystemNameLocal = "Visual Shipping";
            GlobalInfo.gblName = "Shipping";
            GlobalInfo.gblSystem = "Shipment";
            GlobalInfo.gblNewInfo = "Orders";

            GlobalInfo.gblMsg = "Shipment";
            GlobalInfo.gblInfoName = "Order";
            GlobalInfo.gblCheckComplete = true;

            GlobalInfo.gblDirection = GlobalInfo.Direction.PutAwayOrCount;

            // Columns and sort are reset before being reassigned from the Info column settings, so
            // every position comes from the current configuration.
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
            // Sorting puts the info column first and the stock code second.
            GlobalInfo.Items.InfoSort = 0;
            GlobalInfo.Items.StockCodeSort = 1;
        }

        public bool RetrieveNew()
        {
            return RetrieveNew(null);
        }

        /// <summary>
        /// Builds a CreateShipment request and posts it. The expected ShipmentReturn reply carries
        /// either an Error text or the server path of a File. On success that file is loaded
        /// through RetrieveAndLoad, passing the current update flag, and is then archived.
        /// </summary>
        public bool RetrieveNew(List<string> cNew)
        {
            GlobalInfo.gblMessage.Message = "Requesting Shipment";
            GlobalInfo.gblMessage.ShowMessage();

            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;

            gclsXML xFields = new gclsXML("CreateShipment");
            xFields.AddTag("Station", GlobalInfo.Info.Station);
            xFields.AddTag("Employee", GlobalInfo.Info.Employee);
            xFields.AddTag("Return", "File");
            xFields.AddTag("Comments", "Yes");
            xFields.AddTag("Kits", "Yes");
            // A pending shipment from Check overrides the list of orders; a null cNew with no
            // pending shipment adds no Order tag.
            if (sShipment.Length > 0)
                xFields.AddTag("Shipment", sShipment);
            else
            {
                foreach (string sOrder in cNew ?? new List<string>())
                {
                    // In shipment mode, or when updating, each entered value is sent as a Shipment
                    // tag rather than an Order tag.
                    if (bEntryShipment || bUpdate)
                        xFields.AddTag("Shipment", sOrder);
                    else
                        xFields.AddTag("Order", sOrder);
                }
            }
            // The update flag is cleared at the end of this method whatever the result, so it must
            // be set again before each update request.
            if (bUpdate)
                xFields.AddTag("Update", "Yes");

            xFields.Close();

            string DocXML = GlobalInfo.SYSPRO.Post("EDISCX", xFields.XMLString);

            GlobalInfo.gblMessage.HideMessage();

            bool bSuccess = true;
            // An empty reply means the post failed. The message says Retrieving when an existing
            // shipment was requested and Creating otherwise.
            if (DocXML.Length == 0)
            {
                string sErrString = "Creating";
                if (bEntryShipment || bUpdate)
                    sErrString = "Retrieving";

                Window.mBoxCommError("Error " + sErrString + " Shipment");
                bSuccess = false;
            }

            // sError starts as a generic message and is cleared only when a ShipmentReturn root is
            // found, so a reply with any other root fails below.
            string sError = "Invalid Information Returned";
            string sXML = string.Empty;

            if (bSuccess)
            {

                XmlDocument xDoc = new XmlDocument();

                try
                {
                    xDoc.Load(new StringReader(DocXML));
                }
                catch (Exception exc)
                {
                    Debug.WriteLine(exc.Message);
                }

                XmlNode xRoot = null;

                foreach (XmlNode xTemp in xDoc.ChildNodes)
                {
                    xRoot = xTemp;
                    if (xRoot.Name == "ShipmentReturn")
                    {
                        XmlElement xChild = null;

                        sError = string.Empty;
                        foreach (XmlElement xTemp2 in xRoot.ChildNodes)
                        {
                            xChild = xTemp2;
                            switch (xChild.Name)
                            {
                                case "Error":
                                    sError = xChild.InnerText;
                                    break;
                                case "File":
                                    sXML = xChild.InnerText;
                                    break;
                            }
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(sError))
            {
                Window.mBoxError(sError, "Retrieving Shipment");
                bSuccess = false;
            }

            // A reply that has no error but also no File element is treated as a failure.
            if (bSuccess && string.IsNullOrEmpty(sXML))
            {
                Window.mBoxError("File Information Missing", "Retrieving Shipment");
                bSuccess = false;
            }

            if (bSuccess)
                bSuccess = RetrieveAndLoad(sXML, bUpdate);

            // The source file is archived only after it has loaded successfully.
            if (bSuccess)
                gmdlUpdate.ArchiveFile(sXML, "Shipment", "Export", "Archiving", GlobalInfo.Options.LevelCode);

            bUpdate = false;

            return bSuccess;
        }

        public bool RetrieveAndLoad(string XMLFile)
        {
            return RetrieveAndLoad(XMLFile, false);
        }

        /// <summary>
        /// Downloads the server file to Shipment.xml in the temp directory and parses it. A fresh
        /// load resets items, status and options first. An update keeps them and only refreshes the
        /// quantities. The result reflects the last Shipment element processed. A file with no
        /// Shipments/Shipment nodes returns true without loading anything.
        /// </summary>
        public bool RetrieveAndLoad(string XMLFile, bool Update)
        {
            string sLocalFile = null;

            sLocalFile = gmdlMain.TempDir + "Shipment.xml";
            if (!gmdlUpdate.RetrieveFile(sLocalFile, XMLFile, "Retrieving Shipment"))
                return false;

            XmlDocument xDoc = new XmlDocument();

            try
            {
                // A file that cannot be parsed returns false before any global state has been
                // reset.
                xDoc.Load(sLocalFile);
            }
            catch
            {
                return false;
            }

            if (!Update)
            {
                GlobalInfo.Items.ResetNextItem();
                GlobalInfo.Status.Clear();
                GlobalInfo.Status.State = clsStatus.eState.eStateNew;
                GlobalInfo.Options.Clear();
            }

            bool bSuccess = true;
            foreach (XmlNode xOuter in xDoc.ChildNodes)
            {
                if (xOuter.Name == "Shipments")
                {
                    XmlNode xInner = null;

                    foreach (XmlNode xTemp in xOuter.ChildNodes)
                    {
                        xInner = xTemp;
                        if (xInner.Name == "Shipment")
                        {
                            // For an update, the expected and counted values are cleared and
                            // rebuilt from the Order lines. Counted is then set again from the
                            // item detail before ClearAfterUpdate runs.
                            if (Update)
                            {
                                GlobalInfo.Items.ClearExpected();
                                GlobalInfo.Items.ClearCounted();
                                bSuccess = UpdateDocument(xInner);
                                GlobalInfo.Items.SetCountedFromDetail();
                                GlobalInfo.Items.ClearAfterUpdate();
                            }
                            else
                            {
                                // For a fresh load, the AddIfNew result becomes the load result.
                                bSuccess = LoadDocument(xInner);
                                if (bSuccess)
                                    bSuccess = GlobalInfo.Status.AddIfNew();
                            }
                        }
                    }
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Reads the Number and Split attributes into the status and option IDs, then dispatches
        /// each child element to its handler. It returns true whenever it finishes.
        /// </summary>
        private static bool LoadDocument(XmlNode Doc)
        {
            StockCodes.Init();
            XmlAttribute xAttribute = null;
            foreach (XmlAttribute xTemp in Doc.Attributes)
            {
                xAttribute = xTemp;
                switch (xAttribute.Name)
                {
                    case "Number":
                        GlobalInfo.Status.ID = xAttribute.Value;
                        GlobalInfo.Options.ID = GlobalInfo.Status.ID;
                        break;
                    // Example: Number 123 followed by Split 2 gives ID 123/2. The append relies on
                    // Number coming before Split, because a later Number overwrites the whole ID.
                    case "Split":
                        GlobalInfo.Status.ID += "/" + xAttribute.Value;
                        GlobalInfo.Options.ID = GlobalInfo.Status.ID;
                        GlobalInfo.Options.Split = xAttribute.Value;
                        break;
                }
            }

            foreach (XmlNode xNode in Doc.ChildNodes)
            {
                switch (xNode.Name)
                {
                    case "Company":
                        GlobalInfo.Status.Company = xNode.InnerText;
                        break;
                    case "Customer":
                        GlobalInfo.Status.Code = xNode.InnerText;
                        break;
                    case "Order":
                        ParseOrder(xNode, false);
                        break;
                    case "Options":
                        SetOption(xNode);
                        break;
                    case "Totals":
                        SetTotals(xNode);
                        break;
                    case "Request":
                        SetRequest(xNode);
                        break;
                    case "Lots":
                        // Lots, Bins and Serials elements are read expecting a Capture attribute;
                        // the Flag and Default attributes on Bins are optional and saved only when
                        // present.
                        GlobalInfo.Options.SetLotCapture(xNode.Attributes["Capture"].Value);
                        break;
                    case "Bins":
                        GlobalInfo.Options.SetBinCapture(xNode.Attributes["Capture"].Value);
                        if (xNode.Attributes["Flag"] != null)
                            GlobalInfo.Options.SaveOption("Option", "BinFlag", xNode.Attributes["Flag"].Value, clsOptions.eYesNo.Yes);
                        if (xNode.Attributes["Default"] != null)
                            GlobalInfo.Options.SaveOption("Option", "BinDefault", xNode.Attributes["Default"].Value, clsOptions.eYesNo.Yes);
                        break;
                    case "Serials":
                        GlobalInfo.Options.SetSerialCapture(xNode.Attributes["Capture"].Value);
                        break;
                }
            }
            // Retrieve runs once, after ParseLine has added every line of every order.
            StockCodes.Retrieve();
            return true;
        }

        /// <summary>
        /// Only Order elements are read. On update, company, customer, options and the other header
        /// elements are ignored, and the method returns true whenever it finishes.
        /// </summary>
        private static bool UpdateDocument(XmlNode Doc)
        {
            XmlNode xItem = null;
            foreach (XmlNode xTemp in Doc.ChildNodes)
            {
                xItem = xTemp;
                switch (xItem.Name)
                {
                    case "Order":
                        ParseOrder(xItem, true);
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds one optional string prompt from a Request element. A Request without a Code is
        /// skipped. Required matches yes in any letter case. A non-empty Default is stored as the
        /// prompt's initial value.
        /// </summary>
        private static void SetRequest(XmlNode Node)
        {
            string sCode = string.Empty;
            string sPrompt = string.Empty;
            bool bRequired = false;
            string sDefault = string.Empty;

            XmlAttribute xAttribute = null;
            foreach (XmlAttribute xTemp in Node.Attributes)
            {
                xAttribute = xTemp;
                switch (xAttribute.Name)
                {
                    case "Code":
                        sCode = xAttribute.Value;
                        break;
                    case "Prompt":
                        sPrompt = xAttribute.Value;
                        break;
                    case "Required":
                        bRequired = xAttribute.Value.ToLower() == "yes";
                        break;
                    case "Default":
                        sDefault = xAttribute.Value;
                        break;
                }
            }

            if (sCode.Length > 0)
            {
                GlobalInfo.Options.AddOptional(sCode, clsOptions.eCodeType.eCTString, sPrompt, bRequired, true);
                if (sDefault.Length > 0)
                    GlobalInfo.Options.SetGenericString(sCode, sDefault, clsOptions.eYesNo.Yes);
            }
        }

        /// <summary>
        /// Known attributes go to dedicated setters. Edit and ShowBin are accepted and ignored. Any
        /// unrecognised attribute is stored by its own name as a generic option string.
        /// </summary>
        private static void SetOption(XmlNode Node)
        {
            XmlAttribute xAttribute = null;
            foreach (XmlAttribute xTemp in Node.Attributes)
            {
                xAttribute = xTemp;
                switch (xAttribute.Name)
                {
                    case "AlphaNumeric":
                        GlobalInfo.Options.SetAlphaNumeric(xAttribute.Value);
                        break;
                    case "ConvertUpper":
                        GlobalInfo.Options.SetConvertUpper(xAttribute.Value);
                        break;
                    case "Edit":
                        break;
                    case "Freight":
                        // Only the exact value Yes adds a required Freight prompt; any other value
                        // leaves it out.
                        if (xAttribute.Value == "Yes")
                            GlobalInfo.Options.AddOptional("Freight", clsOptions.eCodeType.eCTString, "Freight", true, true);
                        break;
                    case "Labels":
                        GlobalInfo.Options.Labels = xAttribute.Value;
                        break;
                    case "Print":
                        // YES is matched in any letter case.
                        GlobalInfo.Options.PrintLabels = xAttribute.Value.ToUpper() == "YES";
                        break;
                    case "Overship":
                        GlobalInfo.Options.SetOverage(xAttribute.Value);
                        break;
                    case "PackFlag":
                        GlobalInfo.Options.setPackflag(xAttribute.Value);
                        break;
                    case "PackScan":
                        GlobalInfo.Options.setPackScan(xAttribute.Value);
                        break;
                    case "Percentage":
                        // A value that is not a whole number makes Convert.ToInt32 throw, which
                        // ends option parsing.
                        GlobalInfo.Options.OveragePct = Convert.ToInt32(xAttribute.Value);
                        break;
                    case "QtyOnItemScan":
                        GlobalInfo.Options.SetQtyOnStockScan(xAttribute.Value);
                        break;
                    case "QtyOnOtherScan":
                        GlobalInfo.Options.SetQtyOnUPCScan(xAttribute.Value);
                        break;
                    case "ScanInterface":
                        GlobalInfo.Options.SetScanInterface(xAttribute.Value);
                        break;
                    case "ShowBin":
                        break;
                    case "Sort":
                        GlobalInfo.Options.SetSort(xAttribute.Value);
                        break;
                    case "TareScan":
                        GlobalInfo.Options.setTareScan(xAttribute.Value);
                        break;
                    case "DefaultQty":
                        GlobalInfo.Options.SetDefaultQty(xAttribute.Value);
                        break;
                    case "Release":
                        // Only values beginning with Ask are kept, and that prefix is removed:
                        // AskYes stores Yes. Any other value sets nothing.
                        if (xAttribute.Value.StartsWith("Ask"))
                            GlobalInfo.Options.SetOptionString("Release", xAttribute.Value.Substring(3));
                        break;
                    case "SplitUOM":
                        GlobalInfo.Options.SetSplitUOM(xAttribute.Value);
                        break;
                    case "LevelCode":
                        GlobalInfo.Options.LevelCode = xAttribute.Value;
                        break;
                    default:
                        GlobalInfo.Options.SetOptionString(xAttribute.Name, xAttribute.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Each attribute is saved under its own name as a whole number. 12.7 becomes 12 because
        /// the cast truncates, and a value that TryParseDecimal rejects is saved as 0.
        /// </summary>
        private static void SetTotals(XmlNode Node)
        {
            XmlAttribute xAttribute = null;
            foreach (XmlAttribute xTemp in Node.Attributes)
            {
                xAttribute = xTemp;
                decimal dTemp = 0;
                if (GlobalInfo.TryParseDecimal(xAttribute.Value))
                    dTemp = Decimal.Parse(xAttribute.Value);
                int iNum = (int)dTemp;
                GlobalInfo.Options.SaveOption(xAttribute.Name, iNum, clsOptions.eYesNo.Yes);
            }
        }

        /// <summary>
        /// The order Number is added as an extra on the status only for a fresh load. It is passed
        /// to each Line and Comment child. An order with no Number attribute uses an empty key.
        /// </summary>
        private static void ParseOrder(XmlNode Order, bool Update)
        {
            string sOrder = string.Empty;
            foreach (XmlAttribute xTemp in Order.Attributes)
                switch (xTemp.Name)
                {
                    case "Number":
                        sOrder = xTemp.Value;
                        break;
                }

            if (!Update)
                GlobalInfo.Status.AddExtra(sOrder);

            XmlNode xItem = null;
            foreach (XmlNode xTemp in Order)
            {
                xItem = xTemp;
                switch (xItem.Name)
                {
                    case "Line":
                        ParseLine(sOrder, xItem, Update);
                        break;
                    case "Comment":
                        ParseComment(sOrder, xItem, Update);
                        break;
                }
            }
        }

        private static void ParseComment(string Extra, XmlNode Item, bool Update)
        {
            int iLine = 0;
            string sText = string.Empty;
            int iAttached = 0;
            XmlAttribute xAttribute;
            foreach (XmlAttribute xTemp in Item.Attributes)
            {
                xAttribute = xTemp;
                switch (xAttribute.Name)
                {
                    case "Line":
                        iLine = Convert.ToInt32(xAttribute.Value);
                        break;
                }
            }

            XmlNode xItem = null;
            foreach (XmlNode xTemp in Item)
            {
                xItem = xTemp;
                switch (xItem.Name)
                {
                    case "Text":
                        sText = xItem.InnerText;
                        break;
                    case "AttachedTo":
                        iAttached = Convert.ToInt32(xItem.InnerText);
                        break;
                }
            }

            if (!string.IsNullOrEmpty(sText))
            {
                string sKey = (iAttached + 10000).ToString().Substring(1) + (iLine + 10000).ToString().Substring(1);
                GlobalInfo.Options.SaveOption("Comment", sKey, sText, clsOptions.eYesNo.Yes);
            }
        }

        /// <summary>
        /// Fills the single current item in GlobalInfo.Items from one Line element. It then updates
        /// a matching existing item or adds the item as new. Quantities are parsed with the
        /// invariant culture, so the server must send a period as the decimal separator.
        /// </summary>
        private static void ParseLine(string Extra, XmlNode Item, bool Update)
        {
            GlobalInfo.Items.Clear();
            GlobalInfo.Items.ID = GlobalInfo.Status.ID;
            GlobalInfo.Items.Extra = Extra;

            XmlAttribute xAttribute;
            foreach (XmlAttribute xTemp in Item.Attributes)
            {
                xAttribute = xTemp;
                switch (xAttribute.Name)
                {
                    case "Number":
                        GlobalInfo.Items.Line = Convert.ToInt32(xAttribute.Value);
                        break;
                }
            }

            XmlNode xItem = null;
            foreach (XmlNode xTemp in Item)
            {
                xItem = xTemp;
                switch (xItem.Name)
                {
                    case "StockCode":
                        GlobalInfo.Items.StockCode = xItem.InnerText;
                        break;
                    case "Warehouse":
                        GlobalInfo.Items.Warehouse = xItem.InnerText;
                        break;
                    case "Description":
                        GlobalInfo.Items.Description = xItem.InnerText;
                        break;
                    case "ShipQty":
                        GlobalInfo.Items.Expected = Convert.ToDecimal(xItem.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case "UOM":
                        GlobalInfo.Items.UOM = xItem.InnerText;
                        break;
                    case "Bin":
                        GlobalInfo.Items.Bin = xItem.InnerText;
                        break;
                    case "Lot":
                        GlobalInfo.Items.Lot = xItem.InnerText;
                        break;
                    case "PackQty":
                        GlobalInfo.Items.PackQty = Convert.ToDecimal(xItem.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case "Lots":
                        GlobalInfo.Items.Lots = gclsInfo.eYesNo.Yes;
                        break;
                    case "Bins":
                        GlobalInfo.Items.Bins = gclsInfo.eYesNo.Yes;
                        break;
                    case "Serials":
                        GlobalInfo.Items.SetSerials(xItem.InnerText);
                        break;
                    case "CustCode":
                        GlobalInfo.Items.Code = xItem.InnerText;
                        break;
                    case "Decimals":
                        GlobalInfo.Items.Decimals = Convert.ToInt32(xItem.InnerText);
                        break;
                    case "Serial":
                        if (!Update)
                            GlobalInfo.Options.SaveOption("Serial", xItem.InnerText, GlobalInfo.Items.Line, clsOptions.eYesNo.Yes);
                        break;
                    case "CatchWeight":
                        GlobalInfo.Items.CatchWeight = xItem.InnerText == "Yes";
                        break;
                    case "Kit":
                        if (xItem.InnerText != "Component")
                        {
                            GlobalInfo.Items.Parent = true;
                            GlobalInfo.Items.Kit = xItem.InnerText == "Kit";
                            LastKit = GlobalInfo.Items.Kit;
                            LastParentLine = GlobalInfo.Items.Line;
                        }
                        GlobalInfo.Items.ParentLine = LastParentLine;
                        GlobalInfo.Items.Kit = LastKit;
                        break;
                    case "QtyPer":
                        GlobalInfo.Items.QuantityPer = Convert.ToDecimal(xItem.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                }
            }

            bool bFound = false;
            decimal dExpected = GlobalInfo.Items.Expected;

            if (Update)
            {
                string sBin, sLot;

                sBin = GlobalInfo.Items.Bin;
                // When the bin or lot column is not configured (-1), that value is left out of the
                // lookup. Items then match on stock code, line and whichever of bin and lot is in
                // use.
                if (GlobalInfo.Info.GetBinColumn == -1)
                    sBin = string.Empty;
                sLot = GlobalInfo.Items.Lot;
                if (GlobalInfo.Info.GetLotColumn == -1)
                    sLot = string.Empty;

                if (GlobalInfo.Items.LookUp(GlobalInfo.Items.StockCode, sBin, sLot, GlobalInfo.Items.Line))
                {
                    GlobalInfo.Items.UpdateExpected(dExpected);
                    bFound = true;
                }
            }

            // Items not matched during an update, and all items of a fresh load, are added only
            // when the expected quantity is positive. StockCodes still records every line,
            // including zero-quantity ones.
            if (!bFound && dExpected > 0)
                GlobalInfo.Items.AddNew();

            StockCodes.Add();
        }

        /// <summary>
        /// Sets iEntry to the kind of input found and may rewrite Item into its padded form. In
        /// shipment and dispatch modes the input goes to the matching check. Otherwise, a slash
        /// after at least one character marks an order/dispatch pair, and any other input must pass
        /// the order check.
        /// </summary>
        public bool Validate(ref string Item)
        {
            iEntry = eEntryType.Unknown;
            if (bEntryShipment)
                return ValidateShipment(ref Item);

            if (iDefaultEntry == eEntryType.Dispatch)
                return ValidateDispatch(ref Item);

            // Example: 123/5 becomes 000123/0005. A part that is not numeric, or already at full
            // length, is kept as typed. A leading slash (position 0) is treated as an order entry.
            int iPos = Item.IndexOf("/");
            bool bDispatch = iPos > 0;
            if (bDispatch)
            {
                try
                {
                    string sSO = Item.Substring(0, iPos);
                    string sMDN = Item.Substring(iPos + 1);
                    if (GlobalInfo.TryParseInt32(sSO) && (sSO.Length < 6))
                        sSO = Convert.ToInt32(sSO).ToString().PadLeft(6, '0');
                    if (GlobalInfo.TryParseInt32(sMDN) && (sMDN.Length < 4))
                        sMDN = Convert.ToInt32(sMDN).ToString().PadLeft(4, '0');
                    Item = sSO + "/" + sMDN;
                }
                catch
                {
                }
                iEntry = eEntryType.Dispatch;
            }
            else
            {
                if (!gmdlChecks.ValidateSO(ref Item))
                {
                    Window.mBox("Invalid Order");
                    return false;
                }
                iEntry = eEntryType.Order;
            }
            return true;
        }

        /// <summary>
        /// Only a number of up to nine characters is accepted, and it is zero-padded to nine
        /// digits: 42 becomes 000000042.
        /// </summary>
        private bool ValidateShipment(ref string Item)
        {
            if (!GlobalInfo.TryParseInt32(Item) || Item.Length > 9)
            {
                Window.mBox("Invalid Shipment");
                return false;
            }
            Item = Convert.ToInt32(Item).ToString().PadLeft(9, '0');
            iEntry = eEntryType.Shipment;
            return true;
        }

        /// <summary>
        /// With a numeric key, the entry must parse as a number no longer than the configured key
        /// length and is padded to that length, so 57 with length 6 gives 000057. Other key types
        /// accept the entry unchanged.
        /// </summary>
        private bool ValidateDispatch(ref string Item)
        {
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

        /// <summary>
        /// In shipment mode nothing beyond Validate is checked. Otherwise an entry already loaded
        /// is refused, and the rest is sent as a CheckOrder query with the last customer and master
        /// from the previous check. The reply may correct the number, report an error or name a
        /// shipment already in process.
        /// </summary>
        public bool Check(ref string Item, bool ClearLast)
        {
            if (!Validate(ref Item))
                return false;

            if (bEntryShipment)
                return true;

            if (ClearLast)
            {
                sLastInfo1 = string.Empty;
                sLastInfo2 = string.Empty;
            }

            string sEntity = "Order";
            if (iEntry == eEntryType.Dispatch)
                sEntity = "Dispatch";

            if (GlobalInfo.Status.FindByExtra(Item))
            {
                MessageBox.Show(sEntity + " already loaded");
                return false;
            }

            GlobalInfo.gblMessage.Message = "Checking " + sEntity;
            GlobalInfo.gblMessage.ShowMessage();

            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;

            gclsXML xFields = new gclsXML("CheckOrder");
            xFields.AddTag("Station", GlobalInfo.Info.Station);
            xFields.AddTag(sEntity, Item);
            xFields.AddTag("LastCustomer", sLastInfo1);
            xFields.AddTag("LastMaster", sLastInfo2);
            xFields.Close();

            string DocXML = GlobalInfo.SYSPRO.TryQuery("EDISCO", xFields.XMLString);

            GlobalInfo.gblMessage.HideMessage();

            if (DocXML.Length == 0)
            {
                Window.mBox("Unable to Verify " + sEntity + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
                return false;
            }

            XmlDocument xDoc = new XmlDocument();

            try
            {
                xDoc.Load(new StringReader(DocXML));
            }
            catch (Exception exc)
            {
                Window.mBox("Unable to Verify " + sEntity + GlobalInfo.CrLf + exc.Message);
                return false;
            }
            string sError = "Invalid Information Returned";
            // sShipment is reset before the reply is read, so only a Split from this reply is
            // kept.
            sShipment = string.Empty;
            string sSplit = string.Empty;

            XmlNode xRoot = null;
            foreach (XmlNode xTemp in xDoc.ChildNodes)
            {
                xRoot = xTemp;
                if (xRoot.Name == "CheckOrderReturn")
                {
                    XmlElement xChild = null;

                    sError = string.Empty;
                    foreach (XmlElement xTemp2 in xRoot.ChildNodes)
                    {
                        xChild = xTemp2;
                        switch (xChild.Name)
                        {
                            case "Error":
                                sError = xChild.InnerText;
                                break;
                            case "Split":
                                sShipment = xChild.InnerText;
                                break;
                            case "ConfirmSplit":
                                sSplit = xChild.InnerText;
                                break;
                            case "LastCustomer":
                                sLastInfo1 = xChild.InnerText;
                                break;
                            case "LastMaster":
                                sLastInfo2 = xChild.InnerText;
                                break;
                            case "CorrectedOrder":
                                Item = xChild.InnerText;
                                break;
                        }
                    }
                }
            }

            if (sError.Length > 0)
            {
                MessageBox.Show(sError);
                return false;
            }

            // A CorrectedOrder in the reply may have replaced Item, so the already-loaded test is
            // repeated on the final value.
            if (GlobalInfo.Status.FindByExtra(Item))
            {
                MessageBox.Show(sEntity + " already loaded");
                return false;
            }

            // A shipment in process triggers a prompt unless ConfirmSplit is no in any letter
            // case, and the prompt defaults to No. Declining clears the split and rejects the
            // entry. Accepting keeps sShipment for the next RetrieveNew.
            if (sShipment.Length > 0 && sSplit.ToLower() != "no")
            {
                if (MessageBoxF.Show("Create shipment split?",
                "Shipment in process for selected order",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    sShipment = string.Empty;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// This system always reports false here.
        /// </summary>
        bool IIndividualSystem.AlternatePost()
        {
            return false;
        }

        /// <summary>
        /// Set before RetrieveNew to re-read a shipment instead of creating one. RetrieveNew clears
        /// it when it finishes.
        /// </summary>
        public bool Update
        {
            get { return bUpdate; }
            set { bUpdate = value; }
        }
    }
}
