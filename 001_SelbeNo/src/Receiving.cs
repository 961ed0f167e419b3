/*
 * Builds and loads receivers for purchase orders. Settings fills the shared GlobalInfo labels and
 * item column mappings. Check validates an order number and queries EDIRCO, passing the last
 * vendor seen. RetrieveNew posts the chosen orders to EDIRCX, reads back a file name, and hands it
 * to RetrieveAndLoad, which fetches the file and parses each Receiver into GlobalInfo.Status,
 * Items and Options. Parsing runs LoadDocument, then ParseOrder, then ParseLine for lines, and
 * SetOption or SetRequest for settings. Static fields (LastVendor, StockCodes, askLots,
 * askSerials) carry state between these calls.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.IO;

namespace SelbeNo
{
    public class Receiving : IIndividualSystem
    {
        /// <summary>
        /// Static, so one value is shared by every instance and kept between Check calls. It is
        /// sent with each CheckOrder request, replaced by any LastVendor in the reply, and emptied
        /// only when Check is called with bClear true.
        /// </summary>
        private static string LastVendor;
        public void Settings()
        {
            GlobalInfo.gblSystemNameLocal=  "Visual Receiving";
            GlobalInfo.gblName =  "Receiving";
            GlobalInfo.gblSystem =  "Receiver";
            GlobalInfo.gblNewInfo = "Purchase Orders";
            GlobalInfo.gblMsg = "Receiver";
            GlobalInfo.gblInfoName = "Order";
            GlobalInfo.gblCheckComplete = true;
            GlobalInfo.gblDirection = GlobalInfo.Direction.PutAwayOrCount;

            GlobalInfo.Items.ResetColumns();
            GlobalInfo.Items.ResetSort();
            // ParseLine stores the order number in Items.Extra, so the extra column is mapped to
            // the order column.
            GlobalInfo.Items.ExtraColumn = GlobalInfo.Info.GetOrderColumn;
            GlobalInfo.Items.StockCodeColumn = GlobalInfo.Info.GetStockCodeColumn;
            GlobalInfo.Items.QuantityColumn = GlobalInfo.Info.GetQtyColumn;
            GlobalInfo.Items.DescColumn = GlobalInfo.Info.GetDescColumn;
            GlobalInfo.Items.BinColumn = GlobalInfo.Info.GetBinColumn;
            GlobalInfo.Items.WhseColumn = GlobalInfo.Info.GetWhseColumn;
            GlobalInfo.Items.LineColumn = GlobalInfo.Info.GetLineColumn;
            GlobalInfo.Items.ItemColumn = GlobalInfo.Info.Columns;
            GlobalInfo.Items.InfoSort = 0;
            GlobalInfo.Items.StockCodeSort = 1;
        }

        public bool RetrieveNew()
        {
            return RetrieveNew(null);
        }

        /// <summary>
        /// Sends one CreateReceiver request covering every order in cNew. The reply must contain a
        /// ReceiverReturn root; its File child names the receiver file that is then loaded and, on
        /// success, archived. Returns false after showing a message on an empty reply, unparsable
        /// XML, a returned Error, or a missing file name.
        /// </summary>
        public bool RetrieveNew(List<string> cNew)
        {
            bool returnValue = false;
            GlobalInfo.gblMessage.Message = "Requesting Receiver";
            GlobalInfo.gblMessage.ShowMessage();

            gclsXML sXML;

            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;
            sXML = new gclsXML("CreateReceiver");

            string sOrder = null;
            // A null list is treated as empty, so the parameterless overload above sends no
            // orders; callers are expected to pass the chosen orders.
            foreach (string cOrder in cNew ?? new List<string>())
            {
                sOrder = cOrder;
                sXML.AddTag("Order", sOrder);
                sXML.AddTag("Warehouse", GlobalInfo.Info.Warehouse);
                sXML.AddTag("Return", "File");
            }
            sXML.Close();

            string sReceiver = GlobalInfo.SYSPRO.Post("EDIRCX", sXML.XMLString);

            GlobalInfo.gblMessage.HideMessage();

            // An empty string is how a failed post shows up here, so the message appends
            // SYSPRO.ErrorString for the cause.
            if (sReceiver.Length == 0)
            {
                MessageBox.Show("Error Creating Receiver" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString, "Create Receiver", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return returnValue;
            }

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, DTDs or external entities named in the reply are not fetched while
            // loading.
            xmlDoc.XmlResolver = null;

            try
            {
                xmlDoc.Load(new StringReader(sReceiver));
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error Creating Receiver" + GlobalInfo.CrLf + ex.Message, "Create Receiver", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return false;
            }

            // Starts as an error so that a reply without a ReceiverReturn root is rejected. The
            // text is cleared only once that root is found, and then set again only by an Error
            // child.
            string sError = "Invalid Information Returned";
            string sFileReceived = string.Empty;
            XmlNode xmlNOuter = null;

            foreach (XmlNode xmlNode in xmlDoc.ChildNodes)
            {
                xmlNOuter = xmlNode;
                if (xmlNOuter.Name == "ReceiverReturn")
                {
                    XmlElement xmlE = null;
                    sError = string.Empty;

                    foreach (XmlElement xmlElem in xmlNOuter.ChildNodes)
                    {
                        xmlE = xmlElem;
                        switch (xmlE.Name)
                        {
                            case "Error":
                                sError = xmlE.InnerText;
                                break;
                            case "File":
                                sFileReceived = xmlE.InnerText;
                                break;
                        }
                    }
                }
            }

            if (sError.Length > 0)
            {
                Window.mBoxError(sError);
                return returnValue;
            }

            if (sFileReceived.Length == 0)
            {
                Window.mBox("File Information Missing");
                return returnValue;
            }

            // The load goes through GlobalInfo.Individual rather than calling this class's method
            // directly.
            returnValue = GlobalInfo.Individual.RetrieveAndLoad(sFileReceived);
            if (returnValue)
            {
                // Archiving happens only after a successful load.
                gmdlUpdate.ArchiveFile(sFileReceived, "Receiver", "Export", "Archiving");
            }

            return returnValue;
	    }
        public bool RetrieveAndLoad(string XMLFile)
	    {
            return RetrieveAndLoad(XMLFile, false);
        }

        /// <summary>
        /// Copies the remote file to a fixed temp path, parses it, resets the shared status, items
        /// and options, then loads each Receiver under a Receivers root. A fetch or parse failure
        /// returns false before that reset, so whatever was loaded earlier stays in place.
        /// </summary>
        public bool RetrieveAndLoad(string XMLFile, bool Update)
        {
            string sXMLFile = null;

            // The same temp file name is used on every call, so each retrieval targets the same
            // local path.
            sXMLFile = gmdlMain.TempDir + "Rcvr.xml";
            bool bResult = false;
            bResult = gmdlUpdate.RetrieveFile(sXMLFile, XMLFile, "Retrieving Receiver");
            if (!(bResult))
            {
                return false;
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(sXMLFile);
            }
            catch
            {
                return false;
            }

            // The reset must come before parsing, because LoadDocument and ParseLine only add to
            // these shared collections.
            GlobalInfo.Items.ResetNextItem();
            GlobalInfo.Status.Clear();
            GlobalInfo.Status.State = clsStatus.eState.eStateNew;
            GlobalInfo.Options.Clear();

            // With no Receiver elements the method still returns true, with empty state.
            bResult = true;

            XmlNode xmlNOuter = null;

            foreach (XmlNode xmlNode in xmlDoc.ChildNodes)
            {
                xmlNOuter = xmlNode;
                if (xmlNOuter.Name == "Receivers")
                {
                    XmlNode xmlNInner = null;

                    foreach (XmlNode xmlNode2 in xmlNOuter.ChildNodes)
                    {
                        xmlNInner = xmlNode2;
                        if (xmlNInner.Name == "Receiver")
                        {
                            // bResult is overwritten for each receiver, so the returned value
                            // reflects the last one. LoadDocument always returns true, so in
                            // practice the result comes from Status.AddIfNew.
                            bResult = LoadDocument(xmlNInner);
                            if (bResult)
                            {
                                bResult = GlobalInfo.Status.AddIfNew();
                            }
                        }
                    }
                }
            }

            // The configured value is lowercased, so "Receipt" and "RECEIPT" both match. Any other
            // value, including an empty one, leaves the default quantity unchanged. This runs
            // after all receivers are loaded.
            switch (GlobalInfo.Info.FindInfoString("Default", string.Empty, gclsInfo.eProgram.eReceiving).ToLower())
            {
                case "receipt":
                    GlobalInfo.Options.SetDefaultQty("YES");
                    break;
                case "one":
                    GlobalInfo.Info.DefaultQty = gclsInfo.eDefaultQty.One;
                    break;
            }

            return bResult;
        }               

        /// <summary>
        /// Shared by all receivers: Init runs at the start of each receiver, Add once per line, and
        /// Retrieve after the receiver's children are done.
        /// </summary>
        private static StockCodeList StockCodes = new StockCodeList();

        /// <summary>
        /// Reads one Receiver element. The Number attribute becomes the status ID, and each child
        /// element is dispatched by name. Children are handled in document order, and that order
        /// matters for the lot and serial flags below.
        /// </summary>
        private static bool LoadDocument(XmlNode Doc)
        {
            StockCodes.Init();
            XmlAttribute xmlAtt = null;
            foreach (XmlAttribute xmlAttribute in Doc.Attributes)
            {
                xmlAtt = xmlAttribute;
                switch (xmlAtt.Name)
                {
                    case "Number":
                        GlobalInfo.Status.ID = xmlAtt.Value;
                        break;
                }
            }

            // Copied after the attribute loop, so Options sees the receiver number read above.
            GlobalInfo.Options.ID = GlobalInfo.Status.ID;

            // Reset to true for each receiver so a previous receiver's Lots or Serials option does
            // not carry over. A Lots or Serials option element only affects lines whose Order
            // element comes after it in the file.
            askLots = true;
            askSerials = true;
            XmlNode xmlN = null;

            foreach (XmlNode xmlNode in Doc.ChildNodes)
            {
                xmlN = xmlNode;


                switch (xmlN.Name)
                {
                    case "Company":
                        GlobalInfo.Status.Company = xmlN.InnerText;
                        break;
                    case "Vendor":
                        GlobalInfo.Status.Code = xmlN.InnerText;
                        break;
                    case "Order":
                        ParseOrder(xmlN);
                        break;
                    case "Systems":
                        CheckSystem();
                        break;

                    case "Request":
                        SetRequest(xmlN);
                        break;

                    // Any element name not handled above goes to SetOption, which ignores names it
                    // does not know. Text, whitespace and comment nodes are skipped by the
                    // NodeType check.
                    default:
                        if (xmlN.NodeType == XmlNodeType.Element)
                        {
                            SetOption(xmlN);
                        }
                        break;
                }

            }

            StockCodes.Retrieve();
            return true;
        }

        private static void CheckSystem()
        {
        }

        /// <summary>
        /// Turns a Request element into a prompted string option. For example, Code="Ref"
        /// Prompt="Reference" Required="YES" Default="A1" adds a required "Reference" prompt preset
        /// to "A1". Required is compared case-insensitively against "yes". An element without a
        /// Code adds nothing.
        /// </summary>
        private static void SetRequest(XmlNode Node)
        {
            string sCode = string.Empty;
            string sPrompt = string.Empty;
            bool bRequired = false;
            string sDefault = string.Empty;
            XmlAttribute att = null;

            foreach (XmlAttribute xmlAttribute in Node.Attributes)
            {
                att = xmlAttribute;

                switch (att.Name)
                {
                    case "Code":
                        sCode = att.Value;
                        break;
                    case "Prompt":
                        sPrompt = att.Value;
                        break;
                    case "Required":
                        bRequired = att.Value.ToLower() == "yes";
                        break;
                    case "Default":
                        sDefault = att.Value;
                        break;
                }
            }

            if (sCode.Length > 0)
            {
                GlobalInfo.Options.AddOptional(sCode, clsOptions.eCodeType.eCTString, sPrompt, bRequired, true);
                if (sDefault.Length > 0)
                {
                    GlobalInfo.Options.SetGenericString(sCode, sDefault, clsOptions.eYesNo.Yes);
                }
            }
        }

        /// <summary>
        /// Applies one setting element, taking the values from its Option and Default attributes.
        /// When the element has no attributes, both values stay empty, and an empty Option counts
        /// as anything other than "Ask".
        /// </summary>
        private static void SetOption(XmlNode Node)
        {
            string sOption = string.Empty;
            string sDefault = string.Empty;
            if (Node.Attributes.Count > 0)
            {
                SetOptionAndDefault(Node.Attributes, ref sOption, ref sDefault);
            }

            switch (Node.Name)
            {
                case "Bins":
                    GlobalInfo.Options.SetBinCapture(sOption);
                    GlobalInfo.Options.Bin = sDefault;
                    break;
                case "Lots":
                    // The comparison is case-sensitive, so only exactly "Ask" keeps lot prompting
                    // on for later lines. "ask", "No" or a missing attribute all switch it off.
                    if (sOption != "Ask")
                    {
                        askLots = false;
                    }
                    GlobalInfo.Options.SetGenericString("Lots", sOption, clsOptions.eYesNo.Yes);
                    GlobalInfo.Options.SetLotCapture(sOption);
                    break;
                case "Serials":
                    if (sOption != "Ask")
                    {
                        askSerials = false;
                    }
                    GlobalInfo.Options.SetGenericString("Serials", sOption, clsOptions.eYesNo.Yes);
                    GlobalInfo.Options.SetSerialCapture(sOption);
                    break;
                // GRN and the three Nm entries share one pattern: "Ask" adds a required prompt,
                // and a non-empty Default presets the value whether or not the prompt was added.
                case "GRN":
                    if (sOption== "Ask")
                    {
                        GlobalInfo.Options.AddOptional("GRN", clsOptions.eCodeType.eCTString, "GRN", true, true);
                    }
                    if (sDefault.Length > 0)
                    {
                        GlobalInfo.Options.SetGenericString("GRN", sDefault, clsOptions.eYesNo.Yes);
                    }
                    break;
                case "GrnDisplay":
                    GlobalInfo.Options.SetGenericString("GrnDisplay", sOption, clsOptions.eYesNo.Yes);
                    break;
                case "NmSupplier":
                    if (sOption == "Ask")
                    {
                        GlobalInfo.Options.AddOptional("NmSupplier", clsOptions.eCodeType.eCTString, "Non-Merch Supplier", true, true);
                    }
                    if (sDefault.Length > 0)
                    {
                        GlobalInfo.Options.SetGenericString("NmSupplier", sDefault, clsOptions.eYesNo.Yes);
                    }
                    break;
                case "NmReference":
                    if (sOption == "Ask")
                    {
                        GlobalInfo.Options.AddOptional("NmReference", clsOptions.eCodeType.eCTString, "Non-Merch Reference", true, true);
                    }
                    if (sDefault.Length > 0)
                    {
                        GlobalInfo.Options.SetGenericString("NmReference", sDefault, clsOptions.eYesNo.Yes);
                    }
                    break;
                case "NmLedgerCode":
                    if (sOption == "Ask")
                    {
                        GlobalInfo.Options.AddOptional("NmLedgerCode", clsOptions.eCodeType.eCTString, "Non-Merch Ledger", true, true);
                    }
                    if (sDefault.Length > 0)
                    {
                        GlobalInfo.Options.SetGenericString("NmLedgerCode", sDefault, clsOptions.eYesNo.Yes);
                    }
                    break;
                case "ScanInterface":
                    GlobalInfo.Options.SetScanInterface(sOption);
                    break;
            }
        }

        /// <summary>
        /// Both outputs are cleared first, so an attribute that is absent yields an empty string
        /// rather than a value left over from the caller.
        /// </summary>
        private static void SetOptionAndDefault(XmlAttributeCollection atts, ref string sOption, ref string sDefault)
        {
            sOption = string.Empty;
            sDefault = string.Empty;
            XmlAttribute xmlAtt = null;
            foreach (XmlAttribute xmlAttribute in atts)
            {
                xmlAtt = xmlAttribute;
                switch (xmlAtt.Name)
                {
                    case "Option":
                        sOption = xmlAtt.Value;
                        break;
                    case "Default":
                        sDefault = xmlAtt.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// Registers the order's Number as a status extra, then parses each Line child under that
        /// number. Without a Number attribute, the extra and the lines' Extra are both the empty
        /// string.
        /// </summary>
        private static void ParseOrder(XmlNode Order)
        {
            string sExtra = string.Empty;
            XmlAttribute att = null;
            foreach (XmlAttribute xmlAttribute in Order.Attributes)
            {
                att = xmlAttribute;
                switch (att.Name)
                {
                    case "Number":
                        sExtra = att.Value;
                        break;
                }
            }

            GlobalInfo.Status.AddExtra(sExtra);

            XmlNode xmlN = null;
            foreach (XmlNode xmlNode in Order)
            {
                xmlN = xmlNode;

                switch (xmlN.Name)
                {
                    case "Line":
                        ParseLine(sExtra, xmlN);
                        break;
                }
            }
        }

        /// <summary>
        /// Set true per receiver in LoadDocument and false by a Lots or Serials option other than
        /// "Ask". ParseLine reads them to decide whether a line's Lots or Serials element takes
        /// effect.
        /// </summary>
        private static bool askLots = false;
        private static bool askSerials = false;
        /// <summary>
        /// GlobalInfo.Items works here as a single line buffer. It is cleared, filled from the
        /// Line's attribute and children, then appended with AddNew. StockCodes.Add is called right
        /// after, while the buffer still holds this line.
        /// </summary>
        private static void ParseLine(string Extra, XmlNode Item)
        {
            GlobalInfo.Items.Clear();
            GlobalInfo.Items.ID = GlobalInfo.Status.ID;
            GlobalInfo.Items.Extra = Extra;

            XmlAttribute att = null;
            foreach (XmlAttribute xmlAttribute in Item.Attributes)
            {
                att = xmlAttribute;
                switch (att.Name)
                {
                    case "Number":
                        // Convert.ToInt32 throws on a non-numeric Number, and nothing in this file
                        // catches the exception.
                        GlobalInfo.Items.Line =  Convert.ToInt32(att.Value);
                        break;
                }
            }

            XmlNode xmlN = null;
            foreach (XmlNode xmlNode in Item)
            {
                xmlN = xmlNode;

                switch (xmlN.Name)
                {
                    case "StockCode":
                        GlobalInfo.Items.StockCode = xmlN.InnerText;
                        break;
                    case "Description":
                        GlobalInfo.Items.Description = xmlN.InnerText;
                        break;
                    case "Warehouse":
                        GlobalInfo.Items.Warehouse = xmlN.InnerText;
                        break;
                    case "Quantity":
                        // Convert uses the invariant culture, so the file's dot decimal separator
                        // is read the same on every device.
                        GlobalInfo.Items.Expected = Convert.ToDecimal(xmlN.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case "UOM":
                        GlobalInfo.Items.UOM = xmlN.InnerText;
                        break;
                    case "Bin":
                        GlobalInfo.Items.Bin = xmlN.InnerText;
                        break;
                    // Only the element's presence matters for lots: its text is ignored, and it
                    // has an effect only while askLots is true. It also forces lot capture on for
                    // the whole option set.
                    case "Lots":
                        if (askLots)
                        {
                            GlobalInfo.Items.Lots = gclsInfo.eYesNo.Yes;
                            GlobalInfo.Options.LotCapture = clsOptions.eLots.Yes;
                        }
                        break;
                    // Unlike Lots and Serials, a Bins element marks the line whatever the Bins
                    // option says.
                    case "Bins":
                        GlobalInfo.Items.Bins = gclsInfo.eYesNo.Yes;
                        break;

                    case "Serials":
                        // The serials text is passed to SetSerials, and serial capture is forced
                        // on, but only while askSerials is true.
                        if (askSerials)
                        {
                            GlobalInfo.Items.SetSerials(xmlN.InnerText);
                            GlobalInfo.Options.SerialCapture = clsOptions.eSerials.Yes;
                        }
                        break;

                    case "Decimals":
                        GlobalInfo.Items.Decimals = Convert.ToInt32(xmlN.InnerText);
                        break;
                }
            }

            GlobalInfo.Items.AddNew();
            StockCodes.Add();
        }
        /// <summary>
        /// ValidatePO takes Item by ref, so the caller may get back a rewritten order number even
        /// when validation fails.
        /// </summary>
        public bool Validate(ref string Item)
        {
            if (!gmdlChecks.ValidatePO(ref Item))
            {
                Window.mBox("Invalid Order");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates the order, rejects it if Status already holds it as an extra, then asks the
        /// host to check it. The duplicate test uses the value ValidatePO returned. Item may be
        /// replaced by CorrectedOrder from the reply, and LastVendor is updated from the reply even
        /// when an error is also returned.
        /// </summary>
        public bool Check(ref string Item, bool bClear)
        {
            if (!Validate(ref Item))
            {
                return false;
            }
            if (GlobalInfo.Status.FindByExtra(Item))
            {
                Window.mBox("Purchase Order already loaded");
                return false;
            }
            if (bClear)
            {
                // Clearing before the request means the host receives an empty LastVendor for the
                // first order of a new batch.
                LastVendor = string.Empty;
            }

            GlobalInfo.gblMessage.Message = "Checking Order";
            GlobalInfo.gblMessage.ShowMessage();

            gclsXML sXML;
            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;
            sXML = new gclsXML("CheckOrder");
            sXML.AddTag("PurchaseOrder", Item);
            sXML.AddTag("LastVendor", LastVendor);
	        sXML.AddTag("Warehouse",GlobalInfo.Info.Warehouse);
            sXML.Close();

            // TryQuery's empty result is treated as failure, with SYSPRO.ErrorString shown to the
            // user.
            string sCheck = GlobalInfo.SYSPRO.TryQuery("EDIRCO", sXML.XMLString);
            GlobalInfo.gblMessage.HideMessage();
            if (sCheck.Length == 0)
            {
                Window.mBox("Unable to Verify Order" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
                return false;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(new StringReader(sCheck));
            }
            catch (Exception ex)
            {
                Window.mBox("Unable to Verify Order" + GlobalInfo.CrLf + ex.Message);
                return false;
            }

            // As in RetrieveNew, the error text stays set unless a CheckOrderReturn root is found.
            string sError = "Invalid Information Returned";
            XmlNode xmlNOuter = null;
            foreach (XmlNode xmlNode in xmlDoc.ChildNodes)
            {
                xmlNOuter = xmlNode;
                if (xmlNOuter.Name == "CheckOrderReturn")
                {
                    XmlElement xmlE = null;
                    sError = string.Empty;

                    foreach (XmlElement xmlElem in xmlNOuter.ChildNodes)
                    {
                        xmlE = xmlElem;
                        switch (xmlE.Name)
                        {
                            case "Error":
                                sError = xmlE.InnerText;
                                break;
                            case "LastVendor":
                                LastVendor = xmlE.InnerText;
                                break;
                            // Writes straight to the caller's ref argument, so a corrected number
                            // reaches the caller even when an Error in the same reply makes the
                            // method return false.
                            case "CorrectedOrder":
                                Item = xmlE.InnerText;
                                break;
                        }
                    }
                }
            }

            if (sError.Length > 0)
            {
                Window.mBox(sError);
                return false;
            }

            return true;
        }

        public eFieldType EntryType()
        {
            return EntryType(eEntryType.Unknown);
        }

        /// <summary>
        /// The argument is ignored, and both overloads return eFieldType.PO.
        /// </summary>
        public eFieldType EntryType(eEntryType NewEntryType)
        {
            return eFieldType.PO;
        }

        /// <summary>
        /// Returns false unconditionally.
        /// </summary>
        bool IIndividualSystem.AlternatePost()
        {
            return false;
        }

        public bool Update { get; set; }
    }

}
