/*
 * Plugs LCT shipment verification into the host through IIndividualSystem, with all results kept
 * in shared GlobalInfo state. RetrieveNew posts a request listing the entered shipments to SYSPRO
 * as "EDILSX" and reads a file name from the reply. RetrieveAndLoad downloads that file, resets
 * Status, Options and the item cursor, then walks each LCT element. LoadDocument, ParseShipment
 * and ParseLine fill Status, Options and Items in that nesting, while the static StockCodes list
 * is initialised, added to per line and retrieved once per LCT.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace SelbeNo 
{
    class LCT : IIndividualSystem
     {

		/// <summary>
		/// Sets the shared captions and behaviour for this system, clears the item grid's column
		/// and sort settings and turns AllowNew off on the item list.
		/// </summary>
		public void Settings()
		{
			GlobalInfo.gblSystemNameLocal = "LCT Verification";
			GlobalInfo.gblName = "LCT Verification";
			GlobalInfo.gblSystem = "LCT";
			GlobalInfo.gblNewInfo = "LCT Shipments";

			GlobalInfo.gblMsg = "Shipment";
			GlobalInfo.gblInfoName = "Shipment";

			GlobalInfo.gblCheckComplete = true;
			GlobalInfo.gblDirection = GlobalInfo.Direction.PutAwayOrCount;

			GlobalInfo.Items.ResetColumns();
			GlobalInfo.Items.ResetSort();
			GlobalInfo.Items.AllowNew = false;
		}

		/// <summary>
		/// Passing null sends a request with only the Return tag and no Shipment tags.
		/// </summary>
		public bool RetrieveNew()
		{
			return RetrieveNew((List<string>)null);
		}

        /// <summary>
        /// Each failure shows a box and returns false: an empty reply, unparseable XML, an Error
        /// element or a missing File name. Otherwise the result is RetrieveAndLoad's, and the
        /// remote file is archived only when that load succeeded.
        /// </summary>
        public bool RetrieveNew(List<string> cNew)
        {
            // Retrieve shipment info out of SYSPRO
			// Return:      File - XML filename
			// Shipment(s): From entered info
            var Retrieve = false;

			GlobalInfo.gblMessage.Message = "Requesting LCT";
            GlobalInfo.gblMessage.ShowMessage();

			GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;

            var RetrieveXML = new gclsXML("LCTRequest");
			RetrieveXML.AddTag("Return", "File");

			string RetrieveId = null;
			// A null cNew adds no Shipment tags; each entered shipment becomes its own Shipment tag.
			foreach (string Shipment in cNew ?? new List<string>())
			{
				RetrieveId = Shipment;
				RetrieveXML.AddTag("Shipment", RetrieveId);
			}

            RetrieveXML.Close();

			var RetrieveXMLReturn = GlobalInfo.SYSPRO.Post("EDILSX", RetrieveXML.XMLString);
            GlobalInfo.gblMessage.HideMessage();
            // An empty or null reply means the post itself failed, so SYSPRO's own error string is
            // shown instead.
            if (string.IsNullOrEmpty(RetrieveXMLReturn))
            {
				Window.mBox("Error retrieving LCT(s)" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);

                return Retrieve;
            }

			var XMLReturn = new XmlDocument();
            try
            {
				XMLReturn.Load(new System.IO.StringReader(RetrieveXMLReturn));
            }
            catch (Exception ex)
            {
                Window.mBox("Error retrieving LCT(s)" + GlobalInfo.CrLf + ex.Message);

                return Retrieve;
            }

			// The default message survives only if no root element is named LCTReturn. Finding
			// that root clears it, so only an Error child can set one again. For example,
			// LCTReturn with just File "x" leaves errMsg empty and XMLFile "x".
			var errMsg = "Invalid Information Returned";
			string XMLFile = string.Empty;

			XmlNode childNode = null;
			foreach (XmlNode cChildNode in XMLReturn.ChildNodes)
			{
				childNode = cChildNode;
				if (childNode.Name == "LCTReturn")
				{
					XmlElement retChild = null;
					errMsg = string.Empty;
					foreach (XmlElement cRetChild in childNode.ChildNodes)
					{
						retChild = cRetChild;
						switch (retChild.Name)
						{
							case "Error":
								errMsg = retChild.InnerText;
								break;
							case "File":
								XMLFile = retChild.InnerText;
								break;
						}
					}
				}
			}
			if (errMsg.Length > 0)
			{
                Window.mBox(errMsg);

				return Retrieve;
			}

			if (XMLFile.Length == 0)
			{
				Window.mBox("File Information Missing");

				return Retrieve;
			}

			// Ok, load the file
			Retrieve = RetrieveAndLoad(XMLFile);
			if (Retrieve)
			{
				gmdlUpdate.ArchiveFile(XMLFile, "Archiving");
			}

			// Shouldn't ever ask them now
			GlobalInfo.Options.BinCapture = clsOptions.eCapture.DoNotAsk;
			GlobalInfo.Options.LotCapture = clsOptions.eLots.No;
			GlobalInfo.Options.SerialCapture = clsOptions.eSerials.No;

            return Retrieve;
        }

        public bool RetrieveAndLoad(string XMLFile)
        {
			return RetrieveAndLoad(XMLFile, false);
        }

		// Ugly...
		public bool RetrieveAndLoad(string XMLFile, bool Update)
        {
            var Retrieve = false;
			Retrieve = false;

			// Retrieve the .xml file from the specified path     
			string Temp = null;

			Temp = gmdlMain.TempDir + "LCT.xml";
			bool WriteLoad = false;

			WriteLoad = gmdlUpdate.RetrieveFile(Temp, XMLFile, "Retrieving Job(s)");
			if (!WriteLoad)
			{
				return Retrieve;
			}

			// File should be downloaded now, load it into an xml document       
			var xmldoc = new XmlDocument();
			try
			{
				xmldoc.Load(Temp);
			}
			catch
			{
				return false;
			}

			// Find the job and put it in the object array
			GlobalInfo.Items.ResetNextItem();
			GlobalInfo.Status.Clear();
			GlobalInfo.Status.State = clsStatus.eState.eStateNew;
			GlobalInfo.Options.Clear();

			// A file with no LCTs root or no LCT child leaves this true, so the method reports
			// success.
			WriteLoad = true;

			XmlNode mainNode = null;
			foreach (XmlNode cMainNode in xmldoc.ChildNodes)
			{
				mainNode = cMainNode;
				if (mainNode.Name == "LCTs")
				{
					XmlNode childNode = null;
					foreach (XmlNode cChildNode in mainNode.ChildNodes)
					{
						childNode = cChildNode;
						switch (childNode.Name)
						{
							case "LCT":
								// LoadDocument as shown always returns true, so AddIfNew decides
								// the outcome. WriteLoad is overwritten per LCT, so only the last
								// one counts. For example, if the first fails and the second
								// succeeds, the result is true.
								WriteLoad = LoadDocument(childNode);
								if (WriteLoad)
								{
									WriteLoad = GlobalInfo.Status.AddIfNew();
								}
								break;
						}
					}
				}
			}

			Retrieve = WriteLoad;
			return Retrieve;
        }

        /// <summary>
        /// Handles one LCT element: the Number attribute becomes Status.ID, and known children are
        /// dispatched by name while others are ignored. Lots, Bins and Serials index their
        /// attribute directly, so a missing attribute throws NullReferenceException.
        /// </summary>
        static bool LoadDocument(XmlNode Doc)
		{
			var Retrieve = true;
			StockCodes.Init();

			XmlAttribute childNodeAttr = null;
			foreach (XmlAttribute cChildNodeAttr in Doc.Attributes)
			{
				childNodeAttr = cChildNodeAttr;
            	switch (childNodeAttr.Name)
				{
					case "Number":
						GlobalInfo.Status.ID = childNodeAttr.Value;
                    	break;
				}
			}
			// Copied after the attribute loop so Options carries the same ID. Without a Number
			// attribute, both keep whatever Status.ID holds after Clear.
			GlobalInfo.Options.ID = GlobalInfo.Status.ID;

			XmlNode childNode = null;
			foreach (XmlNode cChildNode in Doc.ChildNodes)
			{
				childNode = cChildNode;
				switch (childNode.Name)
				{
					case "Company":
						GlobalInfo.Status.Company = childNode.InnerText;
						break;
					case "Vessel":
						// Unique id for an order - required in GlobalInfo.Status or we'll get an error
						GlobalInfo.Status.Code = childNode.InnerText;
						break;
					case "Shipment":
						// Go off to the shipment information node
						ParseShipment(childNode);
						break;
					case "Options":
						SetOption(childNode);
						break;
					case "Lots":
						GlobalInfo.Options.SetLotCapture(childNode.Attributes["Capture"].Value);
						break;
					case "Bins":
						GlobalInfo.Options.SetBinCapture(childNode.Attributes["Option"].Value);
						break;
					case "Serials":
						GlobalInfo.Options.SetSerialCapture(childNode.Attributes["Capture"].Value);
						break;
				}
			}

			// Runs once after all shipments and lines of this LCT have been added.
			StockCodes.Retrieve();

			return Retrieve;
		}

        /// <summary>
        /// Only the four named attributes are applied; any other attribute on Options is ignored.
        /// </summary>
        static void SetOption(XmlNode Node)
		{
			XmlAttribute childNodeAttr = null;
			foreach (XmlAttribute cChildNodeAttr in Node.Attributes)
			{
				childNodeAttr = cChildNodeAttr;
            	switch (childNodeAttr.Name)
				{
					case "ConvertUpper":
						GlobalInfo.Options.SetConvertUpper(childNodeAttr.Value);
                    	break;
					case "AlphaNumeric":
						GlobalInfo.Options.SetAlphaNumeric(childNodeAttr.Value);
                    	break;
					case "Labels":
						GlobalInfo.Options.Labels = childNodeAttr.Value;
                    	break;
					case "PackFlag":
						GlobalInfo.Options.setPackflag(childNodeAttr.Value);
                    	break;
				}
			}
		}

		/// <summary>
		/// Builds the shipment key passed to every line as Extra. Number "1234" with Sequence "2"
		/// gives "1234/2", and with no Sequence gives "1234".
		/// </summary>
		static void ParseShipment(XmlNode Order)
        {
            string SONumber = string.Empty;
            string Sequence = string.Empty;

			XmlAttribute childNodeAttr = null;
			foreach (XmlAttribute cChildNodeAttr in Order.Attributes)
			{
				childNodeAttr = cChildNodeAttr;
            	switch (childNodeAttr.Name)
				{
					case "Number":
						SONumber = childNodeAttr.Value;
                    	break;
					case "Sequence":
						Sequence = childNodeAttr.Value;
                    	break;
				}
			}

			if (Sequence.Length > 0)
			{
				SONumber = SONumber + "/" + Sequence;
			}

			// GlobalInfo.Status must be loaded before the lines
			GlobalInfo.Status.AddExtra(SONumber);

			XmlNode childNode = null;
			foreach (XmlNode cChildNode in Order)
			{
				childNode = cChildNode;
            	switch (childNode.Name)
				{
					case "Line":
						ParseLine(SONumber, childNode);
                    	break;
				}
			}
        }

        /// <summary>
        /// Clears the item record, stamps it with the status ID and shipment key, fills it from the
        /// Line element and commits it with AddNew. A non-numeric Number or Decimals, or a bad
        /// Quantity, throws FormatException, which nothing in this file catches.
        /// </summary>
        static void ParseLine(string Extra, XmlNode Item)
        {
            GlobalInfo.Items.Clear();
            GlobalInfo.Items.ID = GlobalInfo.Status.ID;
            GlobalInfo.Items.Extra = Extra;

			XmlAttribute childNodeAttr = null;
			foreach (XmlAttribute cChildNodeAttr in Item.Attributes)
			{
				childNodeAttr = cChildNodeAttr;
            	switch (childNodeAttr.Name)
				{
					case "Number":
						GlobalInfo.Items.Line = Convert.ToInt32(childNodeAttr.Value);
                    	break;
				}
			}

			XmlNode childNode = null;
			foreach (XmlNode cChildNode in Item)
			{
				childNode = cChildNode;
            	switch (childNode.Name)
				{
					case "StockCode":
						GlobalInfo.Items.StockCode = childNode.InnerText;
						break;
					case "Warehouse":
						GlobalInfo.Items.Warehouse = childNode.InnerText;
						break;
					case "Description":
						GlobalInfo.Items.Description = childNode.InnerText;
						break;
					case "Quantity":
						// The invariant culture makes "12.5" read as twelve and a half whatever
						// the device's regional settings are.
						GlobalInfo.Items.Expected = Convert.ToDecimal(childNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
						break;
					case "UOM":
						GlobalInfo.Items.UOM = childNode.InnerText;
						break;
					case "Lots":
						// The Lots element only needs to be present to mark the line lot-tracked
						// and switch lot capture on; its content is not read.
						GlobalInfo.Options.LotCapture = clsOptions.eLots.Yes;
						GlobalInfo.Items.Lots = gclsInfo.eYesNo.Yes;
						break;
					case "Bin":
						GlobalInfo.Items.Bin = childNode.InnerText;
						break;
					case "Serials":
						GlobalInfo.Items.SetSerials(childNode.InnerText);
						GlobalInfo.Options.SerialCapture = clsOptions.eSerials.Yes;
						break;
					case "Decimals":
						GlobalInfo.Items.Decimals = Convert.ToInt32(childNode.InnerText);
						break;
				}
			}

            // StockCodes.Add runs once per line, between the Init and Retrieve calls in
            // LoadDocument.
            GlobalInfo.Items.AddNew();
			StockCodes.Add();
		}

        /// <summary>
        /// Static, so one list is shared by every instance; LoadDocument re-initialises it for each
        /// LCT.
        /// </summary>
        private static StockCodeList StockCodes = new StockCodeList();

        /// <summary>
        /// Always returns true and leaves Item unchanged.
        /// </summary>
        public bool Validate(ref string Item)
        {
            var Valid = true;

            // No validations for now
            return Valid;
        }

        /// <summary>
        /// Always returns true and ignores both arguments.
        /// </summary>
        public bool Check(ref string Item, bool bClear)
        {
            var Check = true;

            // No checks for now
            return Check;
        }

        public bool AlternatePost()
        {
            return (false);
        }

        public eFieldType EntryType()
        {
            return EntryType(eEntryType.Unknown);
        }

        /// <summary>
        /// The argument is ignored; every entry is treated as Other.
        /// </summary>
        public eFieldType EntryType(eEntryType NewEntryType)
        {
            return eFieldType.Other;
        }
		
        public bool Update { get; set; }
    }
}
