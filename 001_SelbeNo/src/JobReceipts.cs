/*
 * Implements the job-receipts mode of the handheld system: it sets the global labels and item
 * column layout, asks the server to build a shipment from one or more order numbers, and loads the
 * returned shipment file into shared status, option and item state. RetrieveNew posts a
 * CreateShipment request, reads the file name from the ShipmentReturn reply, and passes it to
 * RetrieveAndLoad. RetrieveAndLoad copies the file locally and walks each Shipment node through
 * LoadDocument, ParseOrder and ParseLine. Those methods write into shared GlobalInfo objects and
 * the static StockCodes list, so the order of calls decides what each AddNew or AddIfNew stores.
 * Check pads and verifies a job or order number with a CheckOrder query, carrying the last
 * customer and master values between calls in static fields.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SelbeNo
{
   public class JobReceipts:IIndividualSystem
   {
      /// <summary>
      /// Holds the LastCustomer value from the most recent CheckOrder reply; it is sent back with
      /// the next request and cleared when Check is called with ClearLast set. Being static, it is
      /// shared by every instance.
      /// </summary>
      private static string sLastInfo1;
      /// <summary>
      /// Holds the LastMaster value, kept and cleared the same way as sLastInfo1.
      /// </summary>
      private static string sLastInfo2;
      /// <summary>
      /// Shared stock code list: LoadDocument calls Init at the start of each shipment, ParseLine
      /// calls Add after each line, and LoadDocument calls Retrieve once the shipment's lines are
      /// read.
      /// </summary>
      static StockCodeList StockCodes = new StockCodeList();

      public bool Update { get; set; }
      public void Settings()
      {
         GlobalInfo.gblSystemNameLocal = "Handheld Job Receipts";
         GlobalInfo.gblName = "Jobs";
         GlobalInfo.gblSystem = "JobReceipts";
         GlobalInfo.gblNewInfo = "Jobs";
         GlobalInfo.gblMsg = "Job";
         GlobalInfo.gblInfoName = "Job";
         GlobalInfo.gblCheckComplete = true;

         // Columns and sort order are reset before the explicit assignments below, so any column
         // not assigned here keeps its reset value.
         GlobalInfo.Items.ResetColumns();
           GlobalInfo.Items.ResetSort();
         GlobalInfo.Items.ExtraColumn = 0;
         GlobalInfo.Items.StockCodeColumn = 1;
         GlobalInfo.Items.QuantityColumn = 2;
         GlobalInfo.Items.ItemColumn = 3;
           GlobalInfo.Items.InfoSort = 0;
           GlobalInfo.Items.StockCodeSort = 1;
      }

      public bool RetrieveNew()
      {
         return RetrieveNew(null);
      }

        /// <summary>
        /// Returns true only when the shipment file is both loaded and archived-after-load; every
        /// error path shows a message box and returns false.
        /// </summary>
        public bool RetrieveNew(List<string> cNew)
        {
            bool Results=false;
            // The progress message stays visible during the blocking post and is hidden before any
            // error box appears.
            GlobalInfo.gblMessage.Message = "Requesting Shipment";
            GlobalInfo.gblMessage.ShowMessage();
            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;

            gclsXML gclsXML = new gclsXML("CreateShipment");
            gclsXML.AddTag("Station", GlobalInfo.Info.Station);
            gclsXML.AddTag("Return", "File");

            string OrderNumber=null;
            // A null cNew, as passed by the parameterless overload, adds no Order tag. Each entry
            // adds its own Order tag, so one request can cover several orders.
            foreach(string cAssignment in cNew ?? new List<string>())
            {
      			OrderNumber =cAssignment;
               gclsXML.AddTag("Order", OrderNumber);
            }
            gclsXML.Close();
            // An empty reply is the failure signal, and the server's ErrorString is added to the
            // message shown.
            string XMLString = GlobalInfo.SYSPRO.Post("EDISCX", gclsXML.XMLString);
            GlobalInfo.gblMessage.HideMessage();
            if (XMLString.Length == 0)
            {
                Window.mBox("Error Creating Shipment" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
                return Results;
            }

            System.Xml.XmlDocument XMLDocument = new System.Xml.XmlDocument();
            try
            {
                XMLDocument.Load(new System.IO.StringReader(XMLString));
            }
            catch
            {
                Window.mBox("Error Creating Shipment" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
                return Results;
            }
            // The default text is cleared only when a ShipmentReturn root element is found, so a
            // well-formed reply without that element is still reported as invalid. If several
            // Error children are present, the last one's text is the one kept.
            string Message = "Invalid Information Returned";
            string XMLFileName = string.Empty;
            System.Xml.XmlNode Info = null;
            foreach (System.Xml.XmlNode NodeLabel in XMLDocument.ChildNodes)
            {
                Info = NodeLabel;
                if (Info.Name == "ShipmentReturn")
                {
                    System.Xml.XmlElement tmpElement = null;
                    Message = string.Empty;
                    foreach (System.Xml.XmlElement ThisNode in Info.ChildNodes)
                    {
                        tmpElement = ThisNode;
                        switch (tmpElement.Name)
                        {
                            case "Error":
                                Message = tmpElement.InnerText;
                                break;
                            case "File":
                                XMLFileName = tmpElement.InnerText;
                                break;
                        }
                    }
                }
            }
            if (Message.Length>0)
            {
                Window.mBox(Message);
                return Results;
            }
            // A reply with no error but no File element cannot be loaded, so it is rejected here.
            if (XMLFileName.Length == 0)
            {
                Window.mBox("File Information Missing");
                return Results;
            }

            Results = RetrieveAndLoad(XMLFileName);
            // The server file is archived only after a successful load. If the load fails, the
            // file is left in place.
            if (Results)
            {
                    gmdlUpdate.ArchiveFile(XMLFileName, "Archiving");
            }
            return Results;
        }

        public bool RetrieveAndLoad(string XMLFile)
        {
            return RetrieveAndLoad(XMLFile, false);
        }
        public bool RetrieveAndLoad(string XMLFile, bool Update)
        {
            bool Results=false;
            //Handle Local Save and Load
            Results = false;
	  
            string LocalFile = null;
            // The local copy always has the same name in the temp directory, so each retrieval
            // overwrites the previous copy.
            LocalFile = gmdlMain.TempDir + "Shipment.xml";
            Boolean Success = false;

            Success = gmdlUpdate.RetrieveFile(LocalFile, XMLFile, "Retrieving Shipment");
            if (!Success)
            {
                return Results;
            }

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            try
            {
                // A parse failure returns before any global state is reset, so data already loaded
                // stays in place.
                doc.Load(LocalFile);
            }
            catch
            {
                return false;
            }

            // Item numbering, status, state and options are cleared only once the file has parsed,
            // so the new shipment replaces the old one instead of being merged with it.
            GlobalInfo.Items.ResetNextItem();
            GlobalInfo.Status.Clear();
            GlobalInfo.Status.State = clsStatus.eState.eStateNew;
            GlobalInfo.Options.Clear();

            // Success starts true, so a file with no Shipment nodes returns true with the state
            // just cleared.
            Success = true;
            System.Xml.XmlNode nodeL1 = null;
            foreach (System.Xml.XmlNode nodeLabelxx in doc.ChildNodes)
            {
                nodeL1 = nodeLabelxx;
                switch (nodeL1.Name)
                {

                    case "Shipments":
                        System.Xml.XmlNode nodeL2 = null;
                        foreach (System.Xml.XmlNode nodeLabelx in nodeL1.ChildNodes)
                        {
                            nodeL2 = nodeLabelx;
                            switch (nodeL2.Name)
                            {
                                case "Shipment":
                                    // Success is reassigned for each Shipment node, so the value
                                    // returned reflects the last shipment processed. AddIfNew is
                                    // reached only when LoadDocument returned true.
                                    Success = LoadDocument(nodeL2);
                                    if (Success)
                                        Success = GlobalInfo.Status.AddIfNew();
                                   break;
                            }
                        }
                        break;
                 }
	        }

            Results = Success;
            return Results;

        }

        /// <summary>
        /// Reads one Shipment node. The Number attribute is read first because Options.ID and each
        /// line's Items.ID, set in ParseLine, copy Status.ID. Child elements are then handled in
        /// document order, and unknown ones are skipped. The method returns true in every case that
        /// does not throw.
        /// </summary>
        private static bool LoadDocument(System.Xml.XmlNode Doc)
        {
            StockCodes.Init();

            //read ATTRIBUTES
            System.Xml.XmlAttribute aAttribute = null;
            foreach (System.Xml.XmlAttribute aAttributeX in Doc.Attributes)
            {
                aAttribute = aAttributeX;
                switch (aAttribute.Name)
                {
                    case "Number":
                        GlobalInfo.Status.ID = aAttribute.Value;
                        break;
                }
            }
            GlobalInfo.Options.ID = GlobalInfo.Status.ID;

            //Loop through the TAGS
            System.Xml.XmlNode nodeL1 = null;
            foreach (System.Xml.XmlNode nodeLabelX1 in Doc.ChildNodes)
            {
                nodeL1 = nodeLabelX1;
                switch (nodeL1.Name)
                {
                    case "Company":
                        GlobalInfo.Status.Company = nodeL1.InnerText;
                        break;

                    case "Customer":
                        GlobalInfo.Status.Code = nodeL1.InnerText;
                        break;

                    case "Order":
                        ParseOrder(nodeL1);
                        break;

                    case "Options":
                        SetOption(nodeL1);
                        break;

                    case "Lots":
                        // The Capture attribute is read directly, so a Lots element is expected to
                        // carry it.
                        GlobalInfo.Options.SetLotCapture(nodeL1.Attributes["Capture"].Value);
                        break;

                    case "Bins":
                        // Bins may carry Option, Default or both. Other attributes are ignored.
                        foreach (System.Xml.XmlAttribute aAttributex in nodeL1.Attributes)
                        {
                            aAttribute = aAttributex;
                            switch (aAttribute.Name)
                            {
                                case "Option":
                                    GlobalInfo.Options.SetBinCapture(aAttribute.Value);
                                    break;

                                case "Default":
                                    GlobalInfo.Options.Bin = aAttribute.Value;
                                    break;
                            }
                        }
                        break;

                    case "Serials":
                        GlobalInfo.Options.SetSerialCapture(nodeL1.Attributes["Capture"].Value);
                        break;

                    case "Supplier":
                        foreach (System.Xml.XmlAttribute aAttributex in nodeL1.Attributes)
                        {
                            aAttribute = aAttributex;
                            switch (aAttribute.Name)
                            {
                                case "Option":
                                    // Inside the switch, continue moves on to the next attribute.
                                    // As a result, the Supplier optional field is added only when
                                    // Option is "Ask", while Default is applied whatever Option
                                    // says.
                                    if (aAttribute.Value != "Ask")
                                    {
                                        continue;
                                    }
                                    GlobalInfo.Options.AddOptional("Supplier", clsOptions.eCodeType.eCTString, "Supplier", true);
                                    break;

                                case "Default":
                                    GlobalInfo.Options.SetGenericString("Supplier", aAttribute.Value);
                                    break;
                            }
                        }
                        break;

                    case "Reference":
                        foreach (System.Xml.XmlAttribute aAttributex in nodeL1.Attributes)
                        {
                            aAttribute = aAttributex;
                            switch (aAttribute.Name)
                            {
                                case "Option":
                                    // Same rule as Supplier: the Reference field is asked for only
                                    // when Option is "Ask".
                                    if (aAttribute.Value != "Ask")
                                    {
                                        continue;
                                    }
                                    GlobalInfo.Options.AddOptional("Reference", clsOptions.eCodeType.eCTString, "Reference", true);
                                    break;

                                case "Default":
                                    GlobalInfo.Options.SetGenericString("Reference", aAttribute.Value);
                                    break;
                            }
                        }

                        break;
                }
            }
            // Runs after all Order and Line elements have added their stock codes to the list
            // filled since Init.
            StockCodes.Retrieve();

            return true;
        }

        /// <summary>
        /// Maps attributes of the Options element onto settings, passing the raw string values to
        /// the setters. Unknown attributes are ignored.
        /// </summary>
        static private void SetOption(System.Xml.XmlNode Node)
        {
            System.Xml.XmlAttribute aAttribute = null;
            foreach (System.Xml.XmlAttribute aAttributex in Node.Attributes)
            {
                aAttribute = aAttributex;
                switch (aAttribute.Name)
                {
                    case "ConvertUpper":
                        GlobalInfo.Options.SetConvertUpper(aAttribute.Value);
                        break;

                    case "AlphaNumeric":
                        GlobalInfo.Options.SetAlphaNumeric(aAttribute.Value);
                        break;

                    case "Labels":
                        GlobalInfo.Options.Labels = aAttribute.Value;
                        break;

                    case "PackFlag":
                        GlobalInfo.Options.setPackflag(aAttribute.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// The order Number becomes the Extra value. It is registered on the status through
        /// AddExtra before the lines are parsed, and each line is tagged with it. Without a Number
        /// attribute, an empty string is registered and used.
        /// </summary>
        private static void ParseOrder(System.Xml.XmlNode Order)
        {
            //Read Attributes
            string Extra = string.Empty;
            System.Xml.XmlAttribute aAttribute = null;
            foreach (System.Xml.XmlAttribute aAttributex in Order.Attributes)
            {
                aAttribute = aAttributex;
                switch (aAttribute.Name)
                {
                    case "Number":
                        Extra = aAttribute.Value;
                        break;
                }
            }
            GlobalInfo.Status.AddExtra(Extra);

            System.Xml.XmlNode nodeL1 = null;
            // Only Line children are parsed, and other child nodes are skipped.
            foreach (System.Xml.XmlNode nodeLabelX1 in Order)
            {
                nodeL1 = nodeLabelX1;
                switch (nodeL1.Name)
                {
                    case "Line":
                        ParseLine(Extra, nodeL1);
                        break;
                }
            }
        }

        /// <summary>
        /// GlobalInfo.Items works as a single record buffer. It is cleared, stamped with the
        /// shipment ID and order number, filled from the Line node, then stored by AddNew.
        /// StockCodes.Add follows, after the record is complete.
        /// </summary>
        static void ParseLine(string Extra, System.Xml.XmlNode Item)
        {
            GlobalInfo.Items.Clear();
            GlobalInfo.Items.ID = GlobalInfo.Status.ID;
            GlobalInfo.Items.Extra = Extra;

            //Read Attributes
            System.Xml.XmlAttribute aAttribute = null;
            foreach (System.Xml.XmlAttribute aAttributex in Item.Attributes)
            {
                aAttribute = aAttributex;
                switch (aAttribute.Name)
                {
                    case "Number":
                        // A non-numeric line Number makes Convert.ToInt32 throw FormatException,
                        // which no method in this class catches. The exception therefore leaves
                        // RetrieveAndLoad.
                        GlobalInfo.Items.Line = System.Convert.ToInt32(aAttribute.Value);
                        break;
                }
            }

            //Loop through the TAGS
            System.Xml.XmlNode nodeL1 = null;
            foreach (System.Xml.XmlNode nodeLabelX1 in Item)
            {
                nodeL1 = nodeLabelX1;
                switch (nodeL1.Name)
                {
                    case "StockCode":
                        GlobalInfo.Items.StockCode = nodeL1.InnerText;
                        break;

                    case "Warehouse":
                        GlobalInfo.Items.Warehouse = nodeL1.InnerText;
                        break;

                    case "ShipQty":
                        // Convert.ToDecimal uses the invariant culture, so the file's dot decimal
                        // separator is read the same on every device.
                        GlobalInfo.Items.Expected = System.Convert.ToDecimal(nodeL1.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                        break; 

                    case "UOM":
                        GlobalInfo.Items.UOM = nodeL1.InnerText;
                        break;
                }
            }

            // Only the fields present in this Line node are set; missing ones keep the values left
            // by Clear.
            GlobalInfo.Items.AddNew();
            StockCodes.Add();
        }

        /// <summary>
        /// When job keys are numeric, the entry must parse as an integer and is normalised to eight
        /// digits. For example, "42" becomes "0000000042" and Right keeps "00000042"; "0042" goes
        /// through 42 to the same result. Non-numeric key modes return the entry unchanged.
        /// </summary>
        public bool Validate(ref string Item)
        {
            if (GlobalInfo.Info.JobKey.Key == gclsInfo.eKey.Numeric)
            {
                if (!GlobalInfo.TryParseInt32(Item))
                {
                    Window.mBox("Invalid Job");
                    return false;
                }
                Item = GlobalInfo.Right("00000000" + System.Convert.ToInt32(Item).ToString(),8);
            }
            return true;
        }

        public bool Check(ref string Item, bool ClearLast)
        {
            // Validation runs first, so the padded form is what gets sent to the server and
            // returned through ref.
            if (!Validate(ref Item))
            {
              return false;
            }

            // Clearing the stored customer and master values makes the next request send empty
            // LastCustomer and LastMaster tags.
            if (ClearLast)
            {
                sLastInfo1 = string.Empty;
                sLastInfo2 = string.Empty;
            }

            GlobalInfo.gblMessage.Message = "Checking Order";
            GlobalInfo.gblMessage.ShowMessage();
            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;

            gclsXML gclsXML = new gclsXML("CheckOrder");
            gclsXML.AddTag("Station", GlobalInfo.Info.Station);
            gclsXML.AddTag("Order", Item);
            gclsXML.AddTag("LastCustomer", sLastInfo1);
            gclsXML.AddTag("LastMaster", sLastInfo2);
            gclsXML.Close();
            // Uses Query rather than Post, and as in RetrieveNew, an empty reply counts as
            // failure.
            string XMLString = GlobalInfo.SYSPRO.Query("EDISCO", gclsXML.XMLString);
            GlobalInfo.gblMessage.HideMessage();
            if (XMLString.Length == 0)
            {
                Window.mBox("Unable to Verify Order" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
                return false;
            }


            System.Xml.XmlDocument XMLDocument = new System.Xml.XmlDocument();
            try
            {
                XMLDocument.Load(new System.IO.StringReader(XMLString));
            }
            catch
            {
                Window.mBox("Unable to Verify Order" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
                return false;
            }

            // Same rule as RetrieveNew: without a CheckOrderReturn root, this text is shown. The
            // Last values are stored even when the reply also carries an Error.
            string Message = "Invalid Information Returned";

            System.Xml.XmlNode Info = null;
            foreach (System.Xml.XmlNode NodeLabel in XMLDocument.ChildNodes)
            {
                Info = NodeLabel;
                if (Info.Name == "CheckOrderReturn")
                {
                    System.Xml.XmlElement tmpElement = null;
                    Message = string.Empty;
                    foreach (System.Xml.XmlElement ThisNode in Info.ChildNodes)
                    {
                        tmpElement = ThisNode;
                        switch (tmpElement.Name)
                        {
                            case "Error":
                                Message = tmpElement.InnerText;
                                break;
                            case "LastCustomer":
                                sLastInfo1 = tmpElement.InnerText;
                                break;
                            case "LastMaster":
                                sLastInfo2 = tmpElement.InnerText;
                                break;
                            // A CorrectedOrder replaces the caller's entry through ref, so the
                            // caller and the duplicate check below both see the server's form of
                            // the number.
                            case "CorrectedOrder":
                                Item = tmpElement.InnerText;
                                break;
                        }
                    }
                }
            }
            if (Message.Length > 0)
            {
                Window.mBox(Message);
                return false;
            }

            // Rejects an order whose number was already registered as an Extra by ParseOrder
            // during an earlier load.
            if (GlobalInfo.Status.FindByExtra(Item))
            {
                Window.mBox("Order already loaded");
                return false;
            }

            return true;
        }

        public eFieldType EntryType()
        {
            return EntryType(eEntryType.Unknown);
        }

        /// <summary>
        /// Returns Job whatever entry type is passed. The parameterless overload passes Unknown and
        /// gets the same value.
        /// </summary>
        public eFieldType EntryType(eEntryType NewEntryType)
        {
            return eFieldType.Job;
        }
        /// <summary>
        /// This system has no alternate post, so the explicit interface member always returns
        /// false.
        /// </summary>
        bool IIndividualSystem.AlternatePost()
        {
            return false;
        }
   }
}
