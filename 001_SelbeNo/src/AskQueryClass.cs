/*
 * Builds XML inquiry requests, sends several of them through the query call on GlobalInfo, and
 * parses the replies into public fields and detail collections on one reusable instance. Builders
 * such as SOQuery, JobQuery, STKQuery and LPQuery read the include flags and the XSL field, and
 * several of them switch the flags off through ResetIncludes once the request is built. Each Parse
 * method calls Clear, builds and sends a request, locates a level in ParseXML and walks its nodes.
 * Header values go into scalar fields, and repeated elements go into LineDetails, PlateDetails,
 * LaborAlloc or MaterialAlloc. Elements under CustomForm land in CFFInfo or in a per-line CFFinfo
 * dictionary, which CFFString, CFFDecimal and CFFInteger read back later.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace SelbeNo
{
	/// <summary>
	/// One instance carries both the options for the next request and the results of the last
	/// parse, so running two inquiries on the same instance mixes their state.
	/// </summary>
	internal class AskQueryClass
	{
		/// <summary>
		/// The Option sections of the builders read these flags. Builders that end with
		/// ResetIncludes switch them all off, so set them just before each build rather than once.
		/// </summary>
		public bool IncludeBins;
		public bool IncludeLots;
		/// <summary>
		/// Starts true, but the first ResetIncludes sets it false, so only requests built before
		/// that point include serials without the caller asking.
		/// </summary>
		public bool IncludeSerials = true;
		public bool IncludeCustomForms;
		/// <summary>
		/// ResetIncludes does not touch this flag, so once it is set it stays on for every later
		/// POQuery on this instance.
		/// </summary>
		public bool IncludeSalesOrders;
		public bool IncludeMaterialAllocations;
		public bool IncludeMaterialsCustomForm;
		public bool IncludeMaterialNarrations;
		public bool IncludeMaterialTransactions;
		public bool IncludeOperationAllocations;
		public bool IncludeOperationNarrations;
		public bool IncludeOperationTransactions;
		/// <summary>
		/// When set, LPQuery adds TopLevelRequired with the value No; nothing in this class clears
		/// it.
		/// </summary>
		public bool DisableLPTopLevelRequired;
		public string WarehouseFilter = string.Empty;
		public decimal QtyManufactured;
		public decimal QtyToMake;
		/// <summary>
		/// Clear does not reset this field; ParseJobQuery divides it by QtyToMake to derive
		/// QtyToMakeFactor.
		/// </summary>
		public decimal StockingQtyToMake;
		public string StockCode = string.Empty;
		public string Warehouse = string.Empty;
		public string DestinationWarehouse = string.Empty;
		public string JobUOM = string.Empty;
		/// <summary>
		/// Holds the error taken from GlobalInfo when a parse cannot find its level; ParseShipQuery
		/// and ParseSOQuery return false without setting it.
		/// </summary>
		public string ParseError = string.Empty;
		/// <summary>
		/// Ratio of StockingQtyToMake to QtyToMake, set by ParseJobQuery, and 1 when either value
		/// is zero. For example, 120 stocking units for a job quantity of 10 gives 12.
		/// </summary>
		public decimal QtyToMakeFactor;
		public decimal Quantity;
		public string Bin = string.Empty;
		public string DestinationBin = string.Empty;
		public string SalesOrder = string.Empty;
		public string Job = string.Empty;
		public int Operation;
		public string Shipment = string.Empty;
		public decimal Weight;
		public string PurchaseOrder = string.Empty;
		public string Container = string.Empty;
		public string Customer = string.Empty;
		public string CustomerName = string.Empty;
		public string TargetWhse = string.Empty;
		public string Status = string.Empty;
		public string Status2 = string.Empty;
		/// <summary>
		/// Filled from the ErrorNumber and ErrorDescription of a license plate reply; Clear resets
		/// both fields.
		/// </summary>
		public int ErrorNumber;
		public string ErrorMessage;
		public int Operations;
		public int Priority;
		public decimal Scrapped;
		public string Route = string.Empty;
		public string Version = string.Empty;
		public string Release = string.Empty;
		public bool Confirmed;
		public string ParentPlate = string.Empty;
		public string Lot = string.Empty;
		public string Serial = string.Empty;
		public decimal Length;
		public decimal Width;
		public decimal Height;
		public string Employee = string.Empty;
		public string Handheld = string.Empty;
		public string User1 = string.Empty;
		public string User2 = string.Empty;
		public string User3 = string.Empty;
		public string User4 = string.Empty;
		public string User5 = string.Empty;
		public bool ComponentEqParent;
		/// <summary>
		/// -1 means no material allocation matched the job's stock code; ParseMaterialAlloc
		/// overwrites it with the matching sequence number.
		/// </summary>
		public int ComponentEqParentSeqNum = -1;
		public bool SingleStock;
		/// <summary>
		/// Defaults to true, and goes false only when a license plate reply's WarehouseFlag starts
		/// with d in any case.
		/// </summary>
		public bool WarehouseRequired = true;
		/// <summary>
		/// Stylesheet path, which Clear does not reset. Some builders always overwrite it, while
		/// STKQuery, VerifyQuery and ShipmentQuery set their default only when it is empty. Those
		/// three therefore reuse a path left by an earlier builder, for example SorDetail.xsl after
		/// SOQuery.
		/// </summary>
		public string XSL = string.Empty;
		public List<string> ShipmentMarks = new List<string>();
		/// <summary>
		/// Holds every child of a shipment reply's Header element, keyed by element name.
		/// </summary>
		public Dictionary<string, string> HeaderInfo = new Dictionary<string, string>();
		/// <summary>
		/// Each entry becomes an Include-prefixed tag in ShipmentQuery's Option level;
		/// ResetIncludes empties it.
		/// </summary>
		public Dictionary<string, string> IncludeOptions = new Dictionary<string, string>();
		public Dictionary<string, string> CFFInfo = new Dictionary<string, string>();
		/// <summary>
		/// Keyed by operation number, and ParseLaborAlloc stores only operations above zero.
		/// </summary>
		public Dictionary<int, LaborAllocDetail> LaborAlloc = new Dictionary<int, LaborAllocDetail>();
		/// <summary>
		/// Keyed by sequence number, with -1 standing for an allocation whose SequenceNum was
		/// empty.
		/// </summary>
		public Dictionary<int, MaterialAllocDetail> MaterialAlloc = new Dictionary<int, MaterialAllocDetail>();
		public List<LineDetail> LineDetails = new List<LineDetail>();
		public List<PlateDetail> PlateDetails = new List<PlateDetail>();
		/// <summary>
		/// Cached in a static field shared by all instances. STKQuery looks it up while it is still
		/// null and reuses it otherwise.
		/// </summary>
		private static String ImageMM = null;

        /// <summary>
        /// Resets the reply fields and empties the result collections before each parse. It leaves
        /// as they are the include flags, IncludeOptions, XSL, the destination fields, Operation,
        /// Employee, Handheld, StockingQtyToMake, QtyToMakeFactor, Operations, Priority, Route,
        /// Version, Release and Confirmed. Those fields keep earlier values unless the next reply
        /// sets them.
        /// </summary>
        public void Clear()
        {
			StockCode = string.Empty;
			Warehouse = string.Empty;
			QtyManufactured = 0;
			QtyToMake = 0;
			JobUOM = string.Empty;
			ParseError = string.Empty;
			Quantity = 0;
			Bin = string.Empty;
			SalesOrder = string.Empty;
			Job = string.Empty;
			Shipment = string.Empty;
			Weight = 0;
			PurchaseOrder = string.Empty;
			Container = string.Empty;
			Customer = string.Empty;
			CustomerName = string.Empty;
			TargetWhse = string.Empty;
			Status = string.Empty;
			Status2 = string.Empty;
			Scrapped = 0;
			ParentPlate = string.Empty;
			Lot = string.Empty;
			Serial = string.Empty;
			SingleStock = false;
			WarehouseRequired = true;
			Length = 0;
			Width = 0;
			Height = 0;
			User1 = string.Empty;
			User2 = string.Empty;
			User3 = string.Empty;
			User4 = string.Empty;
			User5 = string.Empty;
			ComponentEqParent = false;
			ComponentEqParentSeqNum = -1;
			ErrorMessage = string.Empty;
			ErrorNumber = 0;
			LineDetails.Clear();
			PlateDetails.Clear();
            CFFInfo.Clear();
            LaborAlloc.Clear();
            MaterialAlloc.Clear();
            ShipmentMarks.Clear();
            HeaderInfo.Clear();
		}

		/// <summary>
		/// Turns every listed flag off, IncludeSerials included, and empties IncludeOptions.
		/// IncludeSalesOrders and DisableLPTopLevelRequired stay as they were set.
		/// </summary>
		public void ResetIncludes()
		{
			IncludeBins = false;
			IncludeLots = false;
			IncludeSerials = false;
			IncludeCustomForms = false;
			IncludeMaterialAllocations = false;
			IncludeMaterialNarrations = false;
			IncludeMaterialsCustomForm = false;
			IncludeMaterialTransactions = false;
			IncludeOperationAllocations = false;
			IncludeOperationNarrations = false;
			IncludeOperationTransactions = false;
			IncludeOptions.Clear();
		}

		/// <summary>
		/// Writes one tag per IncludeOptions entry, named Include followed by the key. For example,
		/// key Cartons with value Y gives an IncludeCartons tag holding Y. With AddOptionLevel set,
		/// the tags are wrapped in an Option level.
		/// </summary>
		private void AddIncludes(gclsXML p, Boolean AddOptionLevel)
		{
			if (AddOptionLevel)
				p.AddLevel("Option");
			KeyValuePair<string, string> thisOption;
			foreach (KeyValuePair<string, string> tryme in IncludeOptions)
			{
				thisOption = (KeyValuePair<string, string>)tryme;
				p.AddTag("Include" + thisOption.Key, thisOption.Value);
			}
			if (AddOptionLevel) p.EndLevel();
		}

		/// <summary>
		/// Reads from the header CFFInfo by passing line -1.
		/// </summary>
		public string CFFString(string FieldName)
		{
			return CFFString(FieldName, -1);
		}
		
		/// <summary>
		/// Line -1 reads the header CFFInfo, and any other value indexes LineDetails. That value
		/// must be a valid list index, and the line's CFFinfo must be set, which ParseSOQuery does
		/// for each line it adds. A blank or whitespace field name, or a missing key, gives an
		/// empty string.
		/// </summary>
		public string CFFString(string FieldName, int Line)
		{
			if (string.IsNullOrEmpty(FieldName) || FieldName.Trim().Length == 0)
				return string.Empty;
			
			if (Line == -1)
			{
				if (CFFInfo.ContainsKey(FieldName))
					return CFFInfo[FieldName].ToString();
			}
			else
			{
				if (LineDetails[Line].CFFinfo.ContainsKey(FieldName))
					return LineDetails[Line].CFFinfo[FieldName].ToString();
			}
				
			return string.Empty;
		}
		
		public decimal CFFDecimal(string FieldName)
		{
			return CFFDecimal(FieldName, -1);
		}

		/// <summary>
		/// Reads the text through CFFString and converts it only when GlobalInfo.TryParseDecimal
		/// accepts it. Blank, missing or rejected values give 0.
		/// </summary>
		public decimal CFFDecimal(string FieldName, int Line)
		{
			if (string.IsNullOrEmpty(FieldName) || FieldName.Trim().Length == 0)
                return 0;
			string value = CFFString(FieldName, Line);
			if (!string.IsNullOrEmpty(value))
			{
				if (GlobalInfo.TryParseDecimal(value))
					return Convert.ToDecimal(value);
			}
			return 0;
		}
		
		public int CFFInteger(string FieldName)
		{
			return CFFInteger(FieldName, -1);
		}

		/// <summary>
		/// Trims the text and drops everything from the first dot, so 12.7 becomes 12 and -3.9
		/// becomes -3, which truncates rather than rounds. A value starting with a dot leaves an
		/// empty string and gives 0, as does text that TryParseInt32 rejects.
		/// </summary>
		public int CFFInteger(string FieldName, int Line)
		{
            if (string.IsNullOrEmpty(FieldName) || FieldName.Trim().Length == 0)
                return 0;
			string Info = CFFString(FieldName, Line).Trim();
			if (Info.Contains("."))
                Info = Info.Substring(0, Info.IndexOf("."));
			if (!string.IsNullOrEmpty(Info))
            {
				if (GlobalInfo.TryParseInt32(Info))
                    return Convert.ToInt32(Info);
            }
			return 0;
		}

		/// <summary>
		/// Builds a sales order query for stocked lines, completed lines included. Serial, lot and
		/// bin options, plus both custom form options, come from the include flags, which are
		/// cleared once the request is closed.
		/// </summary>
		public gclsXML SOQuery(string Info)
		{
			XSL = "Query" + Path.DirectorySeparatorChar + "SorDetail.xsl";
			gclsXML MyXML = new gclsXML("Query", false);
			MyXML.AddLevel("Key");
			MyXML.AddTag("SalesOrder", Info);
			MyXML.EndLevel(); //Key
            MyXML.AddLevel("Option");
			MyXML.AddTagYN("IncludeStockedLines", true);
			MyXML.AddTagYN("IncludeNonStockedLines", false);
			MyXML.AddTagYN("IncludeFreightLines", false);
			MyXML.AddTagYN("IncludeMiscLines", false);
			MyXML.AddTagYN("IncludeCommentLines", false);
            MyXML.AddTagYN("IncludeCompletedLines", true);
			MyXML.AddTagYN("IncludeSerials", IncludeSerials);
			MyXML.AddTagYN("IncludeLots", IncludeLots);
			MyXML.AddTagYN("IncludeBins", IncludeBins);
			MyXML.AddTagYN("IncludeAttachedItems", false);
			MyXML.AddTagYN("IncludeCustomForms", IncludeCustomForms);
			MyXML.AddTagYN("IncludeDetailLineCustomForms", IncludeCustomForms);
			MyXML.AddTag("XslStylesheet", XSL);
            MyXML.EndLevel(); //Options
			MyXML.Close();
			ResetIncludes();
			return MyXML;
		}

		/// <summary>
		/// Same shape as SOQuery, keyed by dispatch note, with no completed-lines or attached-items
		/// option. It sets the stylesheet to DispatchDetail.xsl every time.
		/// </summary>
		public gclsXML DispatchQuery(string Info)
		{
			XSL = "Query" + Path.DirectorySeparatorChar + "DispatchDetail.xsl";
			gclsXML MyXML = new gclsXML("Query", false);
			MyXML.AddLevel("Key");
			MyXML.AddTag("DispatchNote", Info);
			MyXML.EndLevel(); //Key
            MyXML.AddLevel("Option");
			MyXML.AddTagYN("IncludeStockedLines", true);
			MyXML.AddTagYN("IncludeNonStockedLines", false);
			MyXML.AddTagYN("IncludeFreightLines", false);
			MyXML.AddTagYN("IncludeMiscLines", false);
			MyXML.AddTagYN("IncludeCommentLines", false);
			MyXML.AddTagYN("IncludeSerials", IncludeSerials);
			MyXML.AddTagYN("IncludeLots", IncludeLots);
			MyXML.AddTagYN("IncludeBins", IncludeBins);
			MyXML.AddTagYN("IncludeCustomForms", IncludeCustomForms);
			MyXML.AddTag("XslStylesheet", XSL);
            MyXML.EndLevel(); //Options
			MyXML.Close();
			ResetIncludes();
			return MyXML;
		}

		/// <summary>
		/// Asks for stocked and non-stocked lines, completed lines included. It passes
		/// IncludeSalesOrders, which stays on after ResetIncludes runs here.
		/// </summary>
		public gclsXML POQuery(string Info)
		{
			XSL = "Query" + Path.DirectorySeparatorChar + "PorDetail.xsl";
			gclsXML MyXML = new gclsXML("Query", false);
			MyXML.AddLevel("Key");
			MyXML.AddTag("PurchaseOrder", Info);
			MyXML.EndLevel(); //Key
            MyXML.AddLevel("Option");
			MyXML.AddTagYN("IncludeStockedLines", true);
			MyXML.AddTagYN("IncludeNonStockedLines", true);
			MyXML.AddTagYN("IncludeFreightLines", false);
			MyXML.AddTagYN("IncludeMiscellaneousLines", false);
			MyXML.AddTagYN("IncludeCommentLines", false);
			MyXML.AddTagYN("IncludeCompletedLines", true);
			MyXML.AddTagYN("IncludeGrns", false);
			MyXML.AddTagYN("IncludeHistory", false);
			MyXML.AddTagYN("IncludeLctDetails", false);
			MyXML.AddTagYN("IncludeRequisitionDetails", false);
			MyXML.AddTagYN("IncludeRequisitionRouting", false);
			MyXML.AddTagYN("IncludeSalesOrders", IncludeSalesOrders);
			MyXML.AddTagYN("IncludeCustomForms", IncludeCustomForms);
			MyXML.AddTag("XslStylesheet", XSL);
            MyXML.EndLevel(); //Options
			MyXML.Close();
			ResetIncludes();
			return MyXML;
		}

		/// <summary>
		/// Passes an empty warehouse, so the Warehouse filter list carries no value.
		/// </summary>
		public gclsXML STKQuery(string Info)
		{
			return STKQuery(Info, string.Empty);
		}

		/// <summary>
		/// Keyed by stock code, with history, movements, narrations and foreign prices all off.
		/// Whse goes into a Warehouse filter list. The include flags are cleared after the build,
		/// so StockInWhse and StockCFFInfo also reset them.
		/// </summary>
		public gclsXML STKQuery(string Info, string Whse)
		{
			if (string.IsNullOrEmpty(XSL))
				XSL = "Query" + Path.DirectorySeparatorChar + "InvQuery.xsl";

            gclsXML MyXML = new gclsXML("Query", false);
                if (ImageMM == null)
                    ImageMM = GlobalInfo.Info.FindIfExists("ImageMM", gclsInfo.eProgram.eUnknown, string.Empty);
				MyXML.AddLevel("Key");
                MyXML.AddTag("StockCode", Info);
				MyXML.EndLevel(); //Key
                MyXML.AddLevel("Option");
				MyXML.AddTagIfNotBlank("MultiMediaImageType", ImageMM);
				MyXML.AddTagYN("IncludeHistory", false);
				MyXML.AddTagYN("IncludeBins", IncludeBins);
				MyXML.AddTagYN("IncludeLots", IncludeLots);
				MyXML.AddTagYN("IncludeSerials", IncludeSerials);
				MyXML.AddTagYN("IncludeMovements", false);
				MyXML.AddTagYN("IncludeCustomForms", IncludeCustomForms);
				MyXML.AddTagYN("IncludeMovementIssues", false);
				MyXML.AddTagYN("IncludeMovementTransfers", false);
				MyXML.AddTag("IncludeMovementTransfers", false);
				MyXML.AddTagYN("IncludeMovementReceipts", false);
				MyXML.AddTagYN("IncludeMovementPhysical", false);
				MyXML.AddTagYN("IncludeMovementAdjustments", false);
				MyXML.AddTagYN("IncludeMovementCostChanges", false);
				MyXML.AddTagYN("IncludeMovementCostMods", false);
				MyXML.AddTagYN("IncludeMovementBinTransfers", false);
				MyXML.AddTagYN("IncludeMovementInvoices", false);
				MyXML.AddTagYN("IncludeMovementCreditNotes", false);
				MyXML.AddTagYN("IncludeMovementDebitNotes", false);
				MyXML.AddTagYN("IncludeMovementDispatchNotes", false);
				MyXML.AddTagYN("IncludeEcc", false);
				MyXML.AddTagYN("IncludeApprovedManuf", false);
				MyXML.AddTagYN("IncludeNarrations", false);
				MyXML.AddTagYN("ReturnNarrationsinBlock", true);
				MyXML.AddTagYN("IncludeForeignPrices", false);
				MyXML.AddTag("XslStylesheet", XSL);
                MyXML.EndLevel(); //Options
				MyXML.AddLevel("Filter");
				MyXML.AddTagFilterList("Warehouse", Whse);
				MyXML.EndLevel(); //Filter
				MyXML.Close();
				ResetIncludes();
				return MyXML;
		}

		/// <summary>
		/// Keyed by ID, with only a stylesheet tag, and it leaves the include flags as they were
		/// set.
		/// </summary>
		public gclsXML VerifyQuery(string Info)
		{
			if (string.IsNullOrEmpty(XSL))
				XSL = "Query" + Path.DirectorySeparatorChar + "VerifyQuery.xsl";
			gclsXML MyXML = new gclsXML("Query", false);
			MyXML.AddLevel("Key");
			MyXML.AddTag("ID", Info);
			MyXML.EndLevel(); //Key
			MyXML.AddTag("XslStylesheet", XSL);
			MyXML.Close();
			return MyXML;
		}

		/// <summary>
		/// The Option level comes from IncludeOptions through AddIncludes, not from the boolean
		/// include flags.
		/// </summary>
		public gclsXML ShipmentQuery(string Info)
		{
			if (string.IsNullOrEmpty(XSL))
				XSL = "Query" + Path.DirectorySeparatorChar + "ShipmentQuery.xsl";
			gclsXML MyXML = new gclsXML("Query", false);
			MyXML.AddLevel("Key");
			// Keys longer than nine characters are sent as a Mark and shorter ones as a Shipment
			// number. For example, a ten-character scan goes out as Mark.
			MyXML.AddTag((Info.Length > 9)?"Mark":"Shipment", Info);
			MyXML.EndLevel(); //Key
			AddIncludes(MyXML,true);
			MyXML.AddTag("XslStylesheet", XSL);
			MyXML.Close();
			ResetIncludes();
			return MyXML;
		}

		/// <summary>
		/// Shows a message while the INVQRY call runs, then reads the first QtyOnHand element of
		/// the reply. An empty reply, XML that fails to load, or a reply with no QtyOnHand each
		/// give 0. STKQuery builds the request, so an XSL left by an earlier builder is sent and
		/// the include flags are cleared.
		/// </summary>
		public decimal StockInWhse(string StockCode, string Whse)
		{
			GlobalInfo.gblMessage.ShowMessage("Checking Stock/Whse");
			string Response = GlobalInfo.SYSPRO.Query("INVQRY", STKQuery(StockCode, Whse).XMLString);
			GlobalInfo.gblMessage.HideMessage();
			if (string.IsNullOrEmpty(Response))
				return 0;
			XmlDocument XMLDoc = new XmlDocument();
			try
			{
				XMLDoc.Load(new StringReader(Response));
			}
			catch
			{
				return 0;
			}
			XmlNodeList XMLElements = XMLDoc.GetElementsByTagName("QtyOnHand");
			if (XMLElements.Count == 0)
				return 0;
			return Convert.ToDecimal(XMLElements.Item(0).InnerText);
		}

		/// <summary>
		/// Each Keys entry becomes a tag named by its key inside KeyFields, written in the
		/// dictionary's enumeration order.
		/// </summary>
		public bool CFFDetails(string FormType, Dictionary<string, string> Keys)
		{
			gclsXML Query = new gclsXML("Query");
			Query.AddLevel("Key");
			Query.AddTag("FormType", FormType);
			Query.AddLevel("KeyFields");
			KeyValuePair<string, string> Key;
			foreach (KeyValuePair<string, string> tryme in Keys)
			{
				Key = (KeyValuePair<string, string>)tryme;
				Query.AddTag(Key.Key, Key.Value);
			}
			Query.Close();
			return CFFDetailsCall(Query.XMLString);
		}

		/// <summary>
		/// Sends a single KeyField tag instead of a KeyFields level.
		/// </summary>
		public bool CFFDetails(string FormType, String Key)
		{
			gclsXML Query = new gclsXML("Query");
			Query.AddLevel("Key");
			Query.AddTag("FormType", FormType);
			Query.AddTag("KeyField", Key);
			Query.Close();
			return CFFDetailsCall(Query.XMLString);
		}

		/// <summary>
		/// Replaces CFFInfo with a new dictionary before the COMQFM call, so on failure it is left
		/// empty and ParseError holds the extracted error. Each node under the Query level
		/// contributes its Name and Value children, and nodes without a Name are skipped. A Name
		/// seen twice makes Dictionary.Add throw out of this method.
		/// </summary>
		private bool CFFDetailsCall(string XML)
		{
			CFFInfo = new Dictionary<string, string>();
			string Name = string.Empty;
			string Value = string.Empty;
			ParseXML.XML = GlobalInfo.SYSPRO.Query("COMQFM", XML);
			if (!ParseXML.FindLevel("Query"))
			{
				ParseError = GlobalInfo.SYSPRO.ExtractError();
				return false;
			}
			foreach (MyNode Node in ParseXML.cLevel)
			{
				Name = string.Empty;
				Value = string.Empty;
				foreach (System.Xml.XmlNode Child in Node.ChildNodes)
				{
					switch (Child.Name)
					{
						case "Name":
							Name = Child.InnerText;
							break;
						case "Value":
							Value = Child.InnerText;
							break;
					}
				}
				if (!string.IsNullOrEmpty(Name))
				{
					CFFInfo.Add(Name, Value);
				}
			}
			return true;
		}

        /// <summary>
        /// Does not call Clear; it only replaces CFFInfo, forces custom forms into the STKQuery
        /// request, and reads the Name and Value children of each node under InvQuery, StockItem,
        /// CustomForm. A repeated Name makes Dictionary.Add throw.
        /// </summary>
        public bool StockCFFInfo(string StockCode)
        {
            CFFInfo = new Dictionary<string, string>();
            IncludeCustomForms = true;
            gclsXML StockXML = null;
            StockXML = STKQuery(StockCode);
            string Name = string.Empty;
            string Value = string.Empty;
			ParseXML.XML = GlobalInfo.SYSPRO.Query("INVQRY", StockXML.XMLString);
			if (!ParseXML.FindLevel("InvQuery", "StockItem", "CustomForm"))
			{
				ParseError = GlobalInfo.SYSPRO.ExtractError();
				return false;
			}
			foreach (MyNode Node in ParseXML.cLevel)
            {
				Name = string.Empty;
				Value = string.Empty;
				foreach (XmlNode Child in Node.ChildNodes)
				{
					switch (Child.Name)
					{
						case "Name":
							Name = Child.InnerText;
							break;
						case "Value":
							Value = Child.InnerText;
							break;
					}
				}
				if (!string.IsNullOrEmpty(Name))
				{
					CFFInfo.Add(Name, Value);
				}
            }
            return true;
        }

		/// <summary>
		/// Keyed by lot job, and leaves the include flags as they were set after the build.
		/// </summary>
		public gclsXML LotQuery(string Info)
		{
			XSL = "Query" + Path.DirectorySeparatorChar + "LotQuery.xsl";
			gclsXML MyXML = new gclsXML("Query", false);
			MyXML.AddLevel("Key");
			MyXML.AddTag("LotJob", Info);
			MyXML.EndLevel(); //Key
            MyXML.AddLevel("Option");
			MyXML.AddTagYN("IncludeZeroQtyLots", false);
			MyXML.AddTagYN("IncludeTransactions", false);
			MyXML.AddTagYN("IncludeInspectionGoods", false);
			MyXML.AddTagYN("IncludeWipInspectionGoods", false);
			MyXML.AddTagYN("IncludeCustomForms", IncludeCustomForms);
			MyXML.AddTag("XslStylesheet", XSL);
            MyXML.EndLevel(); //Options
			MyXML.Close();
			return MyXML;
		}

		/// <summary>
		/// Uses InvSerialQuery.xsl when a stock code is given and SerialQuery.xsl otherwise.
		/// IncludeOnHand drives the IncludeZeroQtyOnHand option. Serial and StockCode are
		/// single-value filters, and the other filters are written with no value.
		/// </summary>
		public gclsXML SerialQuery(string Serial, string StockCode, bool IncludeOnHand)
		{
			XSL = "Query" + Path.DirectorySeparatorChar + "SerialQuery.xsl";
			if (!string.IsNullOrEmpty(StockCode))
				XSL = "Query" + Path.DirectorySeparatorChar + "InvSerialQuery.xsl";
			gclsXML MyXML = new gclsXML("Query", false);
            MyXML.AddLevel("Option");
			MyXML.AddTag("Sequence", "S");
			MyXML.AddTagYN("IncludeTransactions", false);
			MyXML.AddTagYN("IncludeZeroQtyOnHand", IncludeOnHand);
			MyXML.AddTagYN("IncludeOnlyUnitsInService", false);
			MyXML.AddTagYN("IncludeOnlyUnitsOnLoan", false);
			MyXML.AddTagYN("IncludeOnlyUnitsAtDepot", false);
			MyXML.AddTag("XslStylesheet", XSL);
            MyXML.EndLevel(); //Options
			MyXML.AddLevel("Filter");
			MyXML.AddTagFilterSingle("SerialNumber", Serial);
			MyXML.AddTagFilterSingle("StockCode", StockCode);
			MyXML.AddTagFilter("Warehouse");
			MyXML.AddTagFilter("Location");
			MyXML.AddTagFilter("ExpiryDate");
			MyXML.AddTagFilter("ScrapDate");
			MyXML.AddTagFilter("DateCreated");
			MyXML.AddTagFilter("Customer");
			MyXML.AddTagFilter("EntryDate");
			MyXML.EndLevel(); //Filter
			MyXML.Close();
			ResetIncludes();
			return MyXML;
		}

		/// <summary>
		/// Material and operation options come from the include flags. ParseJobQuery sets none of
		/// them itself, so the caller enables the sections it wants before parsing.
		/// </summary>
		public gclsXML JobQuery(string Info)
		{
			XSL = "Query" + Path.DirectorySeparatorChar + "JobQuery.xsl";
			gclsXML MyXML = new gclsXML("Query", false);
			MyXML.AddLevel("Key");
			MyXML.AddTag("Job", Info);
			MyXML.EndLevel(); //Key
            MyXML.AddLevel("Option");
			MyXML.AddTagYN("IncludeCustomForms", IncludeCustomForms);
			MyXML.AddTagYN("IncludeIcons", false);
			MyXML.AddTagYN("IncludeJobNarrations", false);
			MyXML.AddTagYN("IncludeMaterialAllocations", IncludeMaterialAllocations);
			MyXML.AddTagYN("IncludeMaterialNarrations", IncludeMaterialNarrations);
			MyXML.AddTagYN("IncludeMaterialTransactions", IncludeMaterialTransactions);
			MyXML.AddTagYN("IncludeMaterialBins", false);
			MyXML.AddTagYN("IncludeMaterialSerials", false);
			MyXML.AddTagYN("IncludePurchaseOrders", false);
			MyXML.AddTagYN("IncludeOperationAllocations", IncludeOperationAllocations);
			MyXML.AddTagYN("IncludeOperationNarrations", IncludeOperationNarrations);
			MyXML.AddTagYN("IncludeOperationTransactions", IncludeOperationTransactions);
			MyXML.AddTagYN("IncludePartBooked", false);
			MyXML.AddTagYN("IncludeReservedLots", false);
			MyXML.AddTagYN("IncludeReservedSerials", false);
			MyXML.AddTagYN("IncludeMaterialReservedLots", false);
			MyXML.AddTagYN("IncludeMaterialReservedSerials", false);
			MyXML.AddTagYN("IncludeCoProducts", false);
			MyXML.AddTagYN("IncludeOperationsCustomForm", false);
			MyXML.AddTagYN("IncludeMaterialsCustomForm", IncludeMaterialsCustomForm);
			MyXML.AddTag("XslStylesheet", XSL);
            MyXML.EndLevel(); //Options
			MyXML.Close();
			ResetIncludes();
			return MyXML;
        }

        /// <summary>
        /// Keyed by PalletCarton, with only a stylesheet tag and no options.
        /// </summary>
        public gclsXML PalletCartonQuery(string Info)
        {
            XSL = "Query" + Path.DirectorySeparatorChar + "PalletCartonQuery.xsl";
            gclsXML MyXML = new gclsXML("Query", false);
            MyXML.AddLevel("Key");
            MyXML.AddTag("PalletCarton", Info);
            MyXML.EndLevel(); //Key
            MyXML.AddTag("XslStylesheet", XSL);
            MyXML.EndLevel();
            MyXML.Close();
            ResetIncludes();
            return MyXML;
        }

		/// <summary>
		/// Returns false if GlobalInfo reports an error or the ShipmentQuery, Shipment level is
		/// missing; neither path sets ParseError. Number and Status can come from the level itself
		/// and from Header, and whichever the walk reaches later wins.
		/// </summary>
		public bool ParseShipQuery(string Info)
		{
			Clear();
			ParseXML.XML = GlobalInfo.SYSPRO.Query("EDIQSH", ShipmentQuery(Info).XMLString);
			if (GlobalInfo.SYSPRO.ErrorExists)
				return false;
			if (!ParseXML.FindLevel("ShipmentQuery", "Shipment"))
				return false;
			MyNode myNode = null;
			foreach (MyNode node in ParseXML.cLevel)
			{
				myNode = node;
				switch (myNode.Name)
				{
					case "Number":
						Shipment = myNode.sInfo;
						break;
					case "Status":
						Status = myNode.sInfo;
						break;
					case "Header":
						foreach (XmlElement child in myNode.ChildNodes)
						{
                            // Every Header child is copied before the mapped fields are set. A
                            // child name that appears twice makes Dictionary.Add throw out of this
                            // method.
                            HeaderInfo.Add(child.Name, child.InnerText);
							switch (child.Name)
							{
								case "Number":
									Shipment = child.InnerText;
									break;
								case "Status":
									Status = child.InnerText;
									break;
								case "StatusCode":
									Status2 = child.InnerText;
									break;
							}
						}
						break;
					case "Tare":
						foreach (XmlElement child in myNode.ChildNodes)
						{
							switch (child.Name)
							{
								case "Mark":
									// Keeps only the Mark children of Tare, trimmed, in reply
									// order.
									ShipmentMarks.Add(child.InnerText.Trim());
									break;
							}
						}
						break;
				}
			}
			return true;
		}

		/// <summary>
		/// Forces custom forms on, so SOQuery also asks for line custom forms, and returns false
		/// without setting ParseError when SorDetail is missing. Each Merchandise element under a
		/// SalesOrderLine node becomes one LineDetail with its own CFFinfo. L numbers these 0, 1, 2
		/// in reply order across all lines.
		/// </summary>
		public bool ParseSOQuery(string Info)
		{
            Clear();
			IncludeCustomForms = true;
			ParseXML.XML = GlobalInfo.SYSPRO.Query("SORQRY", SOQuery(Info).XMLString);
			if (!ParseXML.FindLevel("SorDetail"))
				return false;
			int L = 0;
			MyNode myNode = null;
			LineDetail detail;
			foreach (MyNode node in ParseXML.cLevel)
			{
                myNode = node;
				switch (myNode.Name)
				{
                    case "Customer":
                        Customer = myNode.sInfo;
                        break;
                    case "CustomerName":
                        CustomerName = myNode.sInfo;
                        break;
					case "CustomerPONumber":
						PurchaseOrder = myNode.sInfo;
						break;
					case "TargetWarehouse":
						TargetWhse = myNode.sInfo;
						break;
					case "OrderStatus":
						Status = myNode.sInfo;
						break;
					case "SalesOrderLine":
						foreach (XmlElement child in myNode.ChildNodes)
						{
							if (child.Name == "Merchandise")
							{
								detail = new LineDetail();
								detail.CFFinfo = new Dictionary<string, string>();
								foreach (XmlElement sub in child.ChildNodes)
								{
									switch (sub.Name)
									{
										case "SalesOrderLine":
											// Converted with Convert.ToInt32, so a non-numeric
											// line number throws out of this method.
											detail.Line = Convert.ToInt32(sub.InnerText.Trim());
											break;
										case "SalesOrderInitLine":
											detail.InitLine = sub.InnerText;
											break;
										case "MWarehouse":
											detail.Warehouse = sub.InnerText;
											break;
										case "MStockCode":
											detail.StockCode = sub.InnerText;
											break;
										case "MBin":
											detail.Bin = sub.InnerText;
											break;
										case "MOrderQty":
											detail.Quantity = Convert.ToDecimal(sub.InnerText);
											break;
										case "MOrderQtyInStockingUm":
											detail.QuantityInStockingUOM = Convert.ToDecimal(sub.InnerText);
											break;
										case "MShipQty":
											detail.ToShip = Convert.ToDecimal(sub.InnerText);
											break;
										case "MStockQtyToShp":
											detail.ToShipInStockingUOM = Convert.ToDecimal(sub.InnerText);
											break;
										case "MBackOrderQty":
											detail.Backorder = Convert.ToDecimal(sub.InnerText);
											break;
										case "MBackOrderQtyInStockingUm":
											detail.BackorderInStockingUOM = Convert.ToDecimal(sub.InnerText);
											break;
										case "CustomForm":
											ParseCustomForm((MyNode)sub, detail.CFFinfo);
											break;
									}
								}
								// Because Clear emptied LineDetails and L starts at 0, Count
								// equals the list index, which is what CFFString's Line parameter
								// expects.
								detail.Count = L;
								L++;
								LineDetails.Add(detail);
							}
						}
						break;
					case "CustomForm":
                        ParseCustomForm(myNode);
						break;
				}
			}
			return true;
		}

        /// <summary>
        /// Reads the JobHeader fields, then one LaborAlloc entry per LabourAlloc node and one
        /// MaterialAlloc entry per MaterialAlloc node. Finally it derives QtyToMakeFactor. It
        /// returns false with ParseError set only when WipQuery is missing.
        /// </summary>
        public bool ParseJobQuery(string Info)
        {
            Clear();
            ParseXML.XML = GlobalInfo.SYSPRO.Query("WIPQRY", JobQuery(Info).XMLString);
            if (!ParseXML.FindLevel("WipQuery"))
            {
                ParseError = GlobalInfo.SYSPRO.ExtractError();
                return false;
            }
            MyNode myNode = null;
			try
			{
				foreach (MyNode node in ParseXML.cLevel)
				{
					switch (node.Name)
					{
						case "JobHeader":
							foreach (XmlNode child in node.ChildNodes)
							{
								myNode = (MyNode)child;
								switch (myNode.Name)
								{
									case "Nontranslated_JobStatus":
										Status2 = myNode.sInfo;
										break;
									case "StockCode":
										StockCode = myNode.sInfo;
										break;
									case "Warehouse":
										Warehouse = myNode.sInfo;
										break;
									case "QtyManufactured":
										QtyManufactured = myNode.dInfo;
										break;
									case "QtyToMake":
										QtyToMake = myNode.dInfo;
										break;
									case "StockingQtyToMake":
										StockingQtyToMake = myNode.dInfo;
										break;
									case "JobUnitOfMeasure":
										JobUOM = myNode.sInfo;
										break;
									case "Complete":
										Status = myNode.sInfo;
										break;
									case "TotalOps":
										Operations = myNode.iInfo;
										break;
									case "Priority":
										Priority = myNode.iInfo;
										break;
									case "Route":
										Route = myNode.sInfo;
										break;
									case "Version":
										Version = myNode.sInfo;
										break;
									case "Release":
										Release = myNode.sInfo;
										break;
									case "TotalQtyScrapped":
										Scrapped = myNode.dInfo;
										break;
									case "ConfirmedFlag":
										// Compared case-insensitively, so y or Y sets Confirmed
										// and any other value clears it.
										Confirmed = string.Equals(myNode.sInfo, "y", StringComparison.OrdinalIgnoreCase);
										break;
									case "CustomForm":
										ParseCustomForm(myNode);
										break;
								}
							}
							break;
						case "LabourAlloc":
							ParseLaborAlloc(node);
							break;
                        case "MaterialAlloc":
                            ParseMaterialAlloc(node);
                            break;
                    }
				}
			}
			catch (Exception ex)
			{
				// Any exception during the walk, such as a repeated operation in ParseLaborAlloc,
				// is shown to the user and ends the walk. The factor below is still computed and
				// the method still returns true.
				Window.mBox(ex.Message);
			}
			// For example, StockingQtyToMake 120 and QtyToMake 10 give 12. If either value is
			// zero, the factor stays 1 and no division happens.
			QtyToMakeFactor = 1;
			if (QtyToMake != 0 && StockingQtyToMake != 0)
				QtyToMakeFactor = StockingQtyToMake / QtyToMake;
        	return true;
		}

		/// <summary>
		/// Forces custom forms on and keeps only the CustomForm children of InvQuery, StockItem.
		/// Their fields go into CFFInfo through ParseCustomForm.
		/// </summary>
		public bool ParseStkQuery(string Info)
		{
			Clear();
			IncludeCustomForms = true;
			ParseXML.XML = GlobalInfo.SYSPRO.Query("INVQRY", STKQuery(Info).XMLString);
			if (!ParseXML.FindLevel("InvQuery", "StockItem"))
			{
				ParseError = GlobalInfo.SYSPRO.ExtractError();
				return false;
			}
			MyNode myNode = null;
			foreach (MyNode node in ParseXML.cLevel)
			{
				myNode = node;
				switch (myNode.Name)
				{
					case "CustomForm":
						ParseCustomForm(myNode);
						break;
				}
			}
			return true;
		}

		/// <summary>
		/// Keyed by bin, with the stylesheet tag after the Key level; the include flags stay as
		/// they were set.
		/// </summary>
		public gclsXML BinQuery(string Info)
		{
			XSL = "Query" + Path.DirectorySeparatorChar + "BinQuery.xsl";
			gclsXML MyXML = new gclsXML("Query");
			MyXML.AddLevel("Key");
			MyXML.AddTag("Bin", Info);
			MyXML.EndLevel();
			MyXML.AddTag("XslStylesheet", XSL);
			MyXML.EndLevel();
			MyXML.Close();
			return MyXML;
		}

		/// <summary>
		/// Sends warehouse and stock code with QueryType Default and no options.
		/// </summary>
		public gclsXML RecommendedBinQuery(string Warehouse, string StockCode)
		{
			gclsXML MyXML = new gclsXML("Query");
			MyXML.AddLevel("Key");
			MyXML.AddTag("Warehouse", Warehouse);
			MyXML.AddTag("StockCode", StockCode);
			MyXML.AddTag("QueryType", "Default");
			MyXML.EndLevel();
			MyXML.Close();
			return MyXML;
		}

		/// <summary>
		/// Each entry in BinList becomes its own ExcludeBin tag, and an empty list adds none.
		/// BinList must not be null, since foreach would throw.
		/// </summary>
		public gclsXML NextBinQuery(
			string Warehouse, string StockCode, decimal Quantity, List<string> BinList)
		{
			gclsXML MyXML = new gclsXML("Query");
			MyXML.AddLevel("Key");
            MyXML.AddTag("Warehouse", Warehouse);
			MyXML.AddTag("StockCode", StockCode);
			MyXML.AddTag("QtyRequired", Quantity);
            foreach (string Bin in BinList)
				MyXML.AddTag("ExcludeBin", Bin);
            MyXML.EndLevel();
			MyXML.Close();
			return MyXML;
		}

		public gclsXML WhereReferenced(string Info, String ReturnType)
		{
			gclsXML MyXML = new gclsXML("Query");
			MyXML.AddLevel("Key");
			// The key is the stock code asked for. A return type other than the two shown adds no
			// option tag.
			MyXML.AddTag("StockCode", Info);
			MyXML.EndLevel();
			MyXML.AddLevel("Option");
			switch (ReturnType)
			{
				case "FIFOBuckets":
					MyXML.AddTag("IncludeFIFOBuckets", "Y");
					break;
				case "WhereUsed":
					MyXML.AddTag("IncludeBomWhereUsed", "Y");
					break;
			}
			MyXML.EndLevel();
			MyXML.Close();
			return MyXML;
		}

		public gclsXML LPQuery(string Info)
		{
			return LPQuery(Info, "Plate", "Plate");
		}

		public gclsXML LPQuery(string Info, string ReturnType)
		{
			return LPQuery(Info, ReturnType, "Plate");
		}

		/// <summary>
		/// QueryType names the tag that carries Info, and ReturnType is sent as Return and decides
		/// which extra tags follow. The plate query is built from this instance's Job,
		/// PurchaseOrder, Bin and destination fields, plus values from Post.
		/// </summary>
		public gclsXML LPQuery(string Info, String ReturnType, String QueryType)
		{
			gclsXML MyXML = new gclsXML("LicensePlateQuery");
			MyXML.AddTag(QueryType, Info);
            MyXML.AddTag("Return", ReturnType);
			if (ReturnType == "BinTransfer")
				MyXML.AddTag("ToBin", DestinationBin);
			// Any ReturnType whose first four characters are Whse adds both the destination
			// warehouse and the destination bin.
			if (ReturnType.Substring(0, 4) == "Whse")
            {
				MyXML.AddTag("ToWarehouse", DestinationWarehouse);
				MyXML.AddTag("ToBin", DestinationBin);
            }
			// JobIssue and NegativeJobIssue send the Job field with Post.Quantity, not this
			// class's Quantity.
			if (ReturnType == "JobIssue")
			{
				MyXML.AddTag("Job", Job);
				MyXML.AddTag("Quantity", Post.Quantity);
			}
			if (ReturnType == "NegativeJobIssue")
			{
				MyXML.AddTag("Job", Job);
				MyXML.AddTag("Quantity", Post.Quantity);
			}
			if (ReturnType == "POReceipt")
			{
				MyXML.AddTag("PurchaseOrder", PurchaseOrder);
				MyXML.AddTag("Bin", Bin);
			}
			// Reference, Notation and LedgerCode come from Post for every return type.
			MyXML.AddTag("Reference", Post.Reference);
			MyXML.AddTag("Notation", Post.Notation);
			MyXML.AddTag("LedgerCode", Post.LedgerCode);
            MyXML.AddTag("PasswordForLedgerCode");
            if (DisableLPTopLevelRequired)
            {
                MyXML.AddTag("TopLevelRequired", "No");
            }
			MyXML.Close();
			return MyXML;
		}

		/// <summary>
		/// Sends only the stock code under LicensePlateQuery.
		/// </summary>
		public gclsXML LPStockCodeQuery(string Info)
		{
			gclsXML MyXML = new gclsXML("LicensePlateQuery");
			MyXML.AddTag("StockCode", Info);
			MyXML.Close();
			return MyXML;
		}

		public bool ParseLPQuery(string Info)
		{
			return ParseLPQuery(Info, "Plate");
		}

		/// <summary>
		/// Only the Plate and Summary return types parse Item nodes; for any other ReturnType the
		/// call fills only the scalar fields. Count runs across all Item nodes, so numbering
		/// continues from one item to the next.
		/// </summary>
		public bool ParseLPQuery(string Info, String ReturnType)
		{
			Clear();
			gclsXML Request = null;
			Request = LPQuery(Info, ReturnType);
			ParseXML.XML = GlobalInfo.SYSPRO.Query("EDILPQ", Request.XMLString);
			if (!ParseXML.FindLevel("LicensePlateQuery", "LicensePlate"))
			{
				ParseError = GlobalInfo.SYSPRO.ExtractError();
				return false;
			}
			int Count = 0;
			MyNode myNode = null;
			foreach (MyNode node in ParseXML.cLevel)
			{
				myNode = node;
				switch (myNode.Name)
				{
					case "Item":
						switch (ReturnType)
						{
							case "Plate":
								ParseLPQueryPlate(myNode, ref Count);
								break;
							case "Summary":
								ParseLPQuerySummary(myNode, ref Count);
								break;
						}
						break;
					case "StatusCode":
						Status = myNode.sInfo;
						break;
					case "Bin":
						Bin = myNode.sInfo;
						break;
					case "Warehouse":
						Warehouse = myNode.sInfo;
						break;
					case "Job":
						Job = myNode.sInfo;
						break;
					case "Operation":
						Operation = myNode.iInfo;
						break;
					case "SalesOrder":
						SalesOrder = myNode.sInfo;
						break;
					case "OriginalPO":
						PurchaseOrder = myNode.sInfo;
						break;
					case "Shipment":
						// Passed through CheckDecimal, so 00123 becomes 123 and non-numeric text
						// becomes 0.
						Shipment = CheckDecimal(myNode.sInfo).ToString();
						break;
					case "Container":
						Container = myNode.sInfo;
						break;
					case "Weight":
						Weight = CheckDecimal(myNode.sInfo);
						break;
					case "Length":
						Length = CheckDecimal(myNode.sInfo);
						break;
					case "Width":
						Width = CheckDecimal(myNode.sInfo);
						break;
					case "Height":
						Height = CheckDecimal(myNode.sInfo);
						break;
					case "User1":
						User1 = myNode.sInfo;
						break;
					case "User2":
						User2 = myNode.sInfo;
						break;
					case "User3":
						User3 = myNode.sInfo;
						break;
					case "User4":
						User4 = myNode.sInfo;
						break;
					case "User5":
						User5 = myNode.sInfo;
						break;
					case "Parent":
						ParentPlate = myNode.sInfo;
						break;
					case "StockTakeStatus":
						Status2 = myNode.sInfo;
						break;
					case "SingleStock":
						// Case-insensitive: any value starting with y sets SingleStock.
						SingleStock = myNode.sInfo.ToLower().StartsWith("y");
						break;
					case "WarehouseFlag":
						WarehouseRequired = !myNode.sInfo.ToLower().StartsWith("d");
						break;
					case "ErrorDescription":
						ErrorMessage = myNode.sInfo;
						break;
					case "ErrorNumber":
						// Unlike the dimensions, this value is not passed through CheckDecimal, so
						// non-numeric text throws.
						ErrorNumber = Convert.ToInt32(myNode.sInfo);
						break;
				}
			}
			return true;
		}

		/// <summary>
		/// Each StockDetail also writes the class-level StockCode, Quantity, Weight, Lot, Serial
		/// and Warehouse. After the walk those fields hold the last stock detail's values. Count is
		/// shared by stock and plate details: StockDetail, PlateDetail, StockDetail are numbered 0,
		/// 1, 2.
		/// </summary>
		private void ParseLPQueryPlate(MyNode Node, ref int Count)
		{
			foreach (XmlNode Child in Node.ChildNodes)
			{
				if (Child.Name == "StockDetail")
				{
					LineDetail Detail = new LineDetail();
					foreach (XmlNode Sub in Child.ChildNodes)
					{
						switch (Sub.Name)
						{
							case "Stock":
								StockCode = Sub.InnerText;
								Detail.StockCode = StockCode;
								break;
							case "Quantity":
								Quantity = CheckDecimal(Sub.InnerText);
								Detail.Quantity = Quantity;
								break;
							case "Weight":
								Weight = CheckDecimal(Sub.InnerText);
								Detail.Weight = Weight;
								break;
							case "Lot":
								Lot = Sub.InnerText;
								Detail.Lot = Lot;
								break;
							case "Serial":
								Serial = Sub.InnerText;
								Detail.Serial = Serial;
								break;
							case "Warehouse":
								// An empty Warehouse leaves both the class field and the detail's
								// value unchanged.
								if (!string.IsNullOrEmpty(Sub.InnerText))
								{
									Warehouse = Sub.InnerText;
									Detail.Warehouse = Warehouse;
								}
								break;
						}
					}
					Detail.Count = Count;
					Count++;
					LineDetails.Add(Detail);
				}
				if (Child.Name == "PlateDetail")
				{
					PlateDetail Detail = new PlateDetail();
					foreach (XmlNode Sub in Child.ChildNodes)
					{
						switch (Sub.Name)
						{
							case "Plate":
								Detail.Plate = Sub.InnerText;
								break;
							case "Weight":
								Detail.Weight = CheckDecimal(Sub.InnerText);
								break;
							case "Bin":
								Detail.Bin = Sub.InnerText;
								break;
							case "Warehouse":
								Detail.Warehouse = Sub.InnerText;
								break;
						}
					}
					Detail.Count = Count;
					Count++;
					PlateDetails.Add(Detail);
				}
			}
		}

		/// <summary>
		/// Makes one LineDetail per Item. StockCode and Quantity go to both the class and the
		/// detail, Weight goes only to the class field, and Lot and Serial go only to the detail.
		/// </summary>
		private void ParseLPQuerySummary(MyNode Node, ref int Count)
		{
			LineDetail Detail = new LineDetail();
			foreach (XmlNode Sub in Node.ChildNodes)
			{
				switch (Sub.Name)
				{
					case "Stock":
						StockCode = Sub.InnerText;
						Detail.StockCode = StockCode;
						break;
					case "Quantity":
						Quantity = CheckDecimal(Sub.InnerText);
						Detail.Quantity = Quantity;
						break;
					case "Weight":
						Weight = CheckDecimal(Sub.InnerText);
						break;
					case "Lot":
						Detail.Lot = Sub.InnerText;
						break;
					case "Serial":
						Detail.Serial = Sub.InnerText;
						break;
				}
			}
			Detail.Count = Count;
			Count++;
			LineDetails.Add(Detail);
		}

		/// <summary>
		/// SavedBy and VerifiedBy both write Employee, and SavedOn and VerifiedFrom both write
		/// Handheld. Whichever element comes later in the reply decides the value.
		/// </summary>
		public bool ParseVerifyQuery(string Info)
		{
			Clear();
			ParseXML.XML = GlobalInfo.SYSPRO.Query("EDIQVF", VerifyQuery(Info).XMLString);
			if (!ParseXML.FindLevel("VerifyQuery"))
			{
				ParseError = GlobalInfo.SYSPRO.ExtractError();
				return false;
			}
			MyNode myNode = null;
			foreach (MyNode node in ParseXML.cLevel)
			{
				myNode = node;
				switch (myNode.Name)
				{
					case "SalesOrder":
						SalesOrder = myNode.sInfo;
						break;
					case "Shipment":
						Shipment = CheckDecimal(myNode.sInfo).ToString();
						break;
					case "Status":
						Status = myNode.sInfo;
						break;
					case "SavedBy":
						Employee = myNode.sInfo;
						break;
					case "SavedOn":
						Handheld = myNode.sInfo;
						break;
					case "VerifiedBy":
						Employee = myNode.sInfo;
						break;
					case "VerifiedFrom":
						Handheld = myNode.sInfo;
						break;
				}
			}
			return true;
		}

		/// <summary>
		/// Trims the text, then returns 0 for empty text or for text that
		/// GlobalInfo.TryParseDecimal rejects.
		/// </summary>
		private decimal CheckDecimal(string Info)
		{
			string InfoT = Info.Trim();
			if (string.IsNullOrEmpty(InfoT))
				return 0;
			if (!GlobalInfo.TryParseDecimal(InfoT))
				return 0;
			return Convert.ToDecimal(InfoT);
		}

		/// <summary>
		/// A null collection sends the fields to CFFInfo.
		/// </summary>
		private void ParseCustomForm(MyNode CustomFormNode)
		{
			ParseCustomForm(CustomFormNode, null);
		}

		/// <summary>
		/// Each Field child is stored under its Name and, when Column is non-empty and different,
		/// also under Column. For example, Name Colour, Column Col1 and Value Red give two keys
		/// holding Red. Fields without a Name are skipped.
		/// </summary>
		private void ParseCustomForm(MyNode CustomFormNode, Dictionary<string, string> CFFCollection)
		{
			string Name = string.Empty;
			string Column = string.Empty;
			string Value = string.Empty;
			foreach (XmlElement child in CustomFormNode.ChildNodes)
			{
				if (child.Name == "Field")
				{
					Name = string.Empty;
					Value = string.Empty;
					Column = string.Empty;
					foreach (XmlElement sub in child.ChildNodes)
					{
						switch (sub.Name)
						{
							case "Name":
								Name = sub.InnerText;
								break;
							case "Column":
								Column = sub.InnerText;
								break;
							case "Value":
								Value = sub.InnerText;
								break;
						}
					}
					// A key already present makes Add throw, and the empty catch drops the rest of
					// this field. If the Name add fails, its Column entry is skipped too, while
					// entries added earlier stay.
					try
					{
						if (!string.IsNullOrEmpty(Name))
						{
							if (CFFCollection != null)
							{
								CFFCollection.Add(Name, Value);
								if (!string.IsNullOrEmpty(Column) && Name != Column)
									CFFCollection.Add(Column, Value);
							}
							else
							{
								CFFInfo.Add(Name, Value);
								if (!string.IsNullOrEmpty(Column) && Name != Column)
									CFFInfo.Add(Column, Value);
							}
						}
					}
					catch { }
				}
			}
		}

        /// <summary>
        /// Builds one MaterialAllocDetail from an allocation node and stores it by sequence number,
        /// with an empty SequenceNum becoming -1. Entries without a stock code are dropped.
        /// </summary>
        private void ParseMaterialAlloc(MyNode CustomFormNode)
        {
            MaterialAllocDetail Detail = new MaterialAllocDetail();
            MyNode myNode = null;
            foreach (XmlElement child in CustomFormNode.ChildNodes)
            {
                myNode = (MyNode)child;
                switch (myNode.Name)
                {
                    case "SequenceNum":
						if (string.IsNullOrEmpty(myNode.sInfo))
							Detail.SequenceNumber = -1;
						else
							Detail.SequenceNumber = myNode.iInfo;
                        break;
                    case "StockCode":
                        Detail.StockCode = myNode.sInfo;
                        break;
					case "Warehouse":
						Detail.Warehouse = myNode.sInfo;
						break;
					case "StockingTotalQtyReqd":
						Detail.StkRequired = myNode.dInfo;
						break;
					case "StockingQtyIssued":
						Detail.StkIssued = myNode.dInfo;
						break;
					case "TotalQtyReqd":
						// Both this element and StockingTotalQtyReqd write StkRequired, so the one
						// that comes later in the node decides its value.
						Detail.StkRequired = myNode.dInfo;
						break;
					case "QtyIssued":
						Detail.Issued = myNode.dInfo;
						break;
					case "Uom":
						Detail.UOM = myNode.sInfo;
						break;
					case "HierarchyJob1":
						// HierarchyJob1 starts the path and HierarchyJob2 to 5 append with
						// slashes, so A, B, C gives A/B/C. Anything appended before HierarchyJob1
						// is replaced by it.
						Detail.Hierarchy = myNode.sInfo;
						break;
					case "HierarchyJob2":
						Detail.Hierarchy += "/" + myNode.sInfo;
						break;
					case "HierarchyJob3":
						Detail.Hierarchy += "/" + myNode.sInfo;
						break;
					case "HierarchyJob4":
						Detail.Hierarchy += "/" + myNode.sInfo;
						break;
					case "HierarchyJob5":
						Detail.Hierarchy += "/" + myNode.sInfo;
						break;
                    case "CustomForm":
						ParseCustomForm(myNode, Detail.CFFinfo);
						break;
                }
            }
            if (!string.IsNullOrEmpty(Detail.StockCode))
			{
                try
                {
                    // A sequence number already stored keeps its first detail and this one is
                    // dropped, but the parent check below still runs.
                    MaterialAlloc.Add(Detail.SequenceNumber, Detail);
                }
                catch { }
				// Compares against the StockCode read from JobHeader, so the match depends on
				// JobHeader coming before the allocations in the reply. The last matching
				// allocation sets the sequence number.
				if (Detail.StockCode == StockCode)
				{
					ComponentEqParent = true;
					ComponentEqParentSeqNum = Detail.SequenceNumber;
				}
			}
        }

		/// <summary>
		/// OperCompleted counts as done only when it is exactly Y. Only operations above zero are
		/// added, and a repeated operation makes Add throw, which ParseJobQuery catches and shows.
		/// </summary>
		private void ParseLaborAlloc(MyNode CustomFormNode)
		{
			LaborAllocDetail Detail = new LaborAllocDetail();
			MyNode myNode = null;
			foreach (XmlElement child in CustomFormNode.ChildNodes)
			{
				myNode = (MyNode)child;
				switch (myNode.Name)
				{
					case "Operation":
						Detail.Operation = myNode.iInfo;
						break;
					case "IWcRateInd":
						Detail.RateIndicator = myNode.sInfo;
						break;
					case "WorkCentre":
						Detail.WorkCenter = myNode.sInfo;
						break;
					case "OperCompleted":
						Detail.Completed = myNode.sInfo == "Y";
						break;
					case "QtyCompleted":
						Detail.QtyCompleted = myNode.dInfo;
						break;
					case "QtyScrapped":
						Detail.QtyScrapped = myNode.dInfo;
						break;
					case "IExpUnitRunTim":
						Detail.UnitRunTime = myNode.dInfo;
						break;
					case "IExpSetUpTime":
						Detail.SetupTime = myNode.dInfo;
						break;
					case "IExpStartupTime":
						Detail.StartupTime = myNode.dInfo;
						break;
					case "IExpShutdownTim":
						Detail.ShutdownTime = myNode.dInfo;
						break;
				}
			}
			if (Detail.Operation > 0)
				LaborAlloc.Add(Detail.Operation, Detail);
		}

		/// <summary>
		/// Asks for one row of Column from Table where the StockCode column matches Key; the Where
		/// expression uses StockCode whatever the table. The reply is loaded into ParseXML, and the
		/// text of the Column tag is returned.
		/// </summary>
		public string COMFND(string Table, string Column, string Key)
		{
			gclsXML Query = new gclsXML("Query", false);
			Query.AddTag("TableName", Table);
			Query.AddTag("ReturnRows", 1);
			Query.AddLevel("Columns");
			Query.AddTag("Column", Column);
			Query.EndLevel();
			Query.AddLevel("Where");
			Query.AddLevel("Expression");
			Query.AddTag("OpenBracket", "(");
			Query.AddTag("Column", "StockCode");
			Query.AddTag("Value", Key);
			Query.AddTag("CloseBracket", ")");
			Query.Close();
			ParseXML.XML = GlobalInfo.SYSPRO.Query("COMFND", Query.ToString());
			ParseXML.Load();
			return ParseXML.GetXMLTagString(Column);
		}

		/// <summary>
		/// Count numbers details in parse order. For sales order lines it equals the LineDetails
		/// index, but in plate parses it is shared with PlateDetails. CFFinfo stays null unless the
		/// parser sets it.
		/// </summary>
		public class LineDetail
		{
			public int Count;
			public string InitLine = string.Empty;
			public int Line;
			public string StockCode = string.Empty;
			public string Warehouse = string.Empty;
			public string Bin = string.Empty;
			public decimal Quantity;
			public decimal QuantityInStockingUOM;
			public decimal ToShip;
			public decimal ToShipInStockingUOM;
			public decimal Backorder;
			public decimal BackorderInStockingUOM;
			public Dictionary<string, string> CFFinfo;
			public decimal Weight;
			public string Lot = string.Empty;
			public string Serial = string.Empty;
		}

        /// <summary>
        /// CFFinfo starts empty so ParseCustomForm can add to it directly.
        /// </summary>
        public class MaterialAllocDetail
        {
            public int SequenceNumber;
			public string StockCode;
			public string Warehouse;
            public decimal Issued;
            public decimal StkIssued;
            public decimal StkRequired;
            public string UOM;
            public string Hierarchy;
            public Dictionary<string, string> CFFinfo = new Dictionary<string, string>();
        }

		/// <summary>
		/// A struct, so LaborAlloc holds copies. Assigning to a field of LaborAlloc[op] does not
		/// compile, and a changed copy has to be stored back under its key.
		/// </summary>
		public struct LaborAllocDetail
		{
			public int Operation;
			public string RateIndicator;
			public string WorkCenter;
			public bool Completed;
			public decimal QtyCompleted;
			public decimal QtyScrapped;
			public decimal UnitRunTime;
			public decimal SetupTime;
			public decimal StartupTime;
			public decimal ShutdownTime;
		}

		/// <summary>
		/// Also a struct held by copy; in ParseLPQueryPlate its Count shares one numbering with
		/// LineDetail.Count.
		/// </summary>
		public struct PlateDetail
		{
			public int Count;
			public string Plate;
			public string Warehouse;
			public string Bin;
			public decimal Weight;
			public bool Found;
		}
	}
}
