/*
 * Builds, sends and logs ERP business-object requests for one transaction at a time, all through
 * static members that share a single current PostDetails. Callers clear the state, fill the
 * forwarding properties, then call a Perform or Build method. That method runs a pair of builders
 * that turn the properties into parameter and input XML, and PerformPost or PerformBuild sends
 * them. The reply is parsed into error and warning maps, journal numbers and requested return
 * tags, then written to disk for later display. Afterwards callers read PostError, ErrorsFound or
 * CheckWarnings and then GetTag or XMLReturn. Scripted validation (PerformAction, PerformCustom)
 * and custom form field updates (WriteCFF) share the same reply fields, so whichever call ran last
 * decides what GetTag, XMLOut and ErrorMessage return.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.IO;
using System.Collections.Generic;
namespace SelbeNo
{
	/// <summary>
	/// Every member is static, so all callers in the process share one current transaction and one
	/// last reply. To run a second transaction without losing the first, wrap it in PushDetails or
	/// PushAndClear and PopDetails.
	/// </summary>
	public class Post
	{
    #region "Variables"
    /// <summary>
    /// Nearly every property below reads and writes through this object, so it must never be null
    /// while they are used. The static constructor's call to Clear creates it before first use.
    /// After that only PopDetails and the push methods replace it.
    /// </summary>
    public static PostDetails PostDetail = null;
    /// <summary>
    /// Created lazily by the first PushDetails. It is a first-in first-out queue, not a stack, so
    /// with several pushes outstanding PopDetails returns the oldest saved details first.
    /// </summary>
    public static Queue<PostDetails> pdQueue = null;
    /// <summary>
    /// One-shot progress text set through the Message property. bPost shows it for the next post
    /// only and then empties it, so later posts fall back to "Posting".
    /// </summary>
    private static string sMessage = string.Empty;
    /// <summary>
    /// Holds receipt items appended by SavePOReceipt, each built without the root element. While it
    /// is non-empty, the parameterless PerformPOReceipt posts this batch instead of the current
    /// details. Only ClearSave empties it; Clear leaves it as it is.
    /// </summary>
    private static string sSave = string.Empty;
    /// <summary>
    /// Sent as AutoDepleteLotsBins by WIPTMI_Parameters. Only PerformJobIssue(string, bool) sets
    /// it, and nothing resets it, so the last value chosen there also applies to later job issues
    /// and reservations.
    /// </summary>
    private static bool bAutoDeplete = false;
    /// <summary>
    /// Holds Quantity between SaveQuantity and RestoreQuantity. Clear resets it to 0, so a restore
    /// after a Clear sets Quantity to 0.
    /// </summary>
    private static decimal SavedQuantity = 0;
    /// <summary>
    /// Holds the signed quantity while PerformLPDetail has flipped a negative add into a remove.
    /// PerformPost puts it back into Quantity and resets it to 0. A value of 0 means nothing is
    /// waiting to be restored.
    /// </summary>
    private static decimal lclSavedQuantity = 0;
    /// <summary>
    /// True only while bPost has the progress message on screen. Each exit path checks it so the
    /// message is hidden once and the flag is cleared.
    /// </summary>
    private static bool ShowingMessage = false;
    /// <summary>
    /// Set by PerformPost before each call. StoreJournal uses it as a second cache key, so the
    /// journal of a successful post can be found again by object name.
    /// </summary>
    private static string CurrentBO = string.Empty;
    /// <summary>
    /// Journal numbers from earlier replies, keyed by warehouse and by object name. Clear does not
    /// touch it, so journals carry over between transactions; only JournalError empties it.
    /// </summary>
    private static Dictionary<string,string> Journals = new Dictionary<string,string>();
    /// <summary>
    /// One error or warning from a reply. Number always holds the number the ERP sent, even when
    /// the dictionary key has been offset to avoid a duplicate.
    /// </summary>
    public struct ErrorInfo
    {
      public int Number;
      public string Description;
    }
    /// <summary>
    /// Errors from the last parsed reply. A repeated number is stored under a key offset by
    /// 1,000,000 (see AppendEW), so read the number from the value, not from the key.
    /// </summary>
    private static Dictionary<int, ErrorInfo> Errors = new Dictionary<int, ErrorInfo>();
    /// <summary>
    /// Warnings from the last parsed reply, keyed the same way as Errors. Only CheckWarnings shows
    /// them to the user.
    /// </summary>
    private static Dictionary<int, ErrorInfo> Warnings = new Dictionary<int, ErrorInfo>();
    /// <summary>
    /// A free tag and value pair used by the extras, parameter, input and return lists below.
    /// </summary>
    public struct ExtraInfo
    {
      public string Tag;
      public string Value;
    }
    /// <summary>
    /// Tags added by AddExtra and written by AddExtrasToXML. They end up in labels, scripts, bin
    /// transfer parameters and plate documents. Clear and ClearExtra empty the list; posting does
    /// not.
    /// </summary>
    private static List<ExtraInfo> Extra = new List<ExtraInfo>();
    /// <summary>
    /// Extra tags for the input document. Job receipt, purchase order receipt and licence plate
    /// builders write them through AddExtrasToXMLIn.
    /// </summary>
    public static List<ExtraInfo> ExtraXMLIn = new List<ExtraInfo>();
    /// <summary>
    /// Extra tags for the parameter document. Only builders that call AddExtrasToParameters write
    /// them: labour parameters and plate detail parameters.
    /// </summary>
    public static List<ExtraInfo> ExtraParameters = new List<ExtraInfo>();
    /// <summary>
    /// Tags the caller wants read back from a reply. AddReturn adds a tag with an empty value,
    /// ParseReturn fills it from a clean reply, and GetReturnValue reads it.
    /// </summary>
    private static List<ExtraInfo> ExtraReturn = new List<ExtraInfo>();
    /// <summary>
    /// The builders are passed as delegates. PerformPost's overloads call them in order, parameters
    /// first and then input, so each builder sees any setup the Perform method did before posting.
    /// </summary>
    private delegate string XMLString();
    /// <summary>
    /// Holds the joined errors and warnings of the last reply, one per line. Script, query and
    /// plate checks also store their own failure text here. PostError is true whenever it is
    /// non-empty.
    /// </summary>
    private static string errMsg = string.Empty;
    /// <summary>
    /// Path of the result file written by the last PerformPost. ClearErrors empties it.
    /// </summary>
    private static string pFile = string.Empty;
    /// <summary>
    /// Direction and kind of warehouse transfer. It is kept outside PostDetail, so it survives
    /// Clear and the push methods, and it decides both the object name and the XML shape in the
    /// transfer builders.
    /// </summary>
    private static gclsInfo.eWhseTransfer WhseTransfer = gclsInfo.eWhseTransfer.eInOut;
    /// <summary>
    /// Component lot details for backflush posts, set through LotList and cleared to null by Clear.
    /// </summary>
    private static LSDetail lclLotList = null;
    private static LSDetail lclSerialList = null;
    /// <summary>
    /// Result-file path per program, so each program keeps its own last result when the user
    /// switches programs.
    /// </summary>
    private static Dictionary<gclsInfo.eProgram,string> PostFiles = new Dictionary<gclsInfo.eProgram,string>();
    /// <summary>
    /// Last parameter text sent by bPost, Build or a chained script post.
    /// </summary>
    private static string sXMLParameters;
    /// <summary>
    /// Last input text. Perform overloads that take prepared input store it here, and Local_XMLIn
    /// hands it back. bPost overwrites it with what was actually sent, and PerformPost copies it
    /// into the result file.
    /// </summary>
    private static string sXMLIn;
    /// <summary>
    /// Last raw reply from a post, build, script or query. CustomValidation sends it back to the
    /// script whenever it is not empty.
    /// </summary>
    private static string sXMLOut;
    /// <summary>
    /// Parsed form of the last reply. bPost, Build, PerformCustom, COMFCH and COMQMM each replace
    /// it, and GetTag, XMLReturn and the error and journal parsers read it.
    /// </summary>
    private static XmlDocument XMLDoc = null;
    /// <summary>
    /// When true, custom form field updates are collected in xmlWriteCFF and posted together. When
    /// false, each update posts at once.
    /// </summary>
    private static bool bWriteCFFDelayed = false;
    /// <summary>
    /// Open builder for custom form field items. It is null when no batch is pending, and PostCFF
    /// sets it back to null after sending.
    /// </summary>
    private static gclsXML xmlWriteCFF = null;
    /// <summary>
    /// One scrap line for a labour post: the quantity and its code.
    /// </summary>
    private struct ScrapInfo
    {
      public decimal Quantity;
      public string Code;
    }
    /// <summary>
    /// Scrap lines for the next labour post, filled by AddScrap and emptied by Clear.
    /// </summary>
    private static List<ScrapInfo> Scrap = new List<ScrapInfo>();
    /// <summary>
    /// Runs Clear once when the class is first used, so PostDetail exists before any property is
    /// touched.
    /// </summary>
    static Post()
    {
      Clear();
    }
    #endregion
    #region "Variable-Like Properties"
    /// <summary>
    /// Each forwarding property below reads or writes the same-named member of PostDetail. Their
    /// values therefore belong to the current details object and change whenever the push and pop
    /// methods swap that object.
    /// </summary>
    public static string Supplier
    {
      get { return PostDetail.Supplier; }
      set { PostDetail.Supplier = value; }
    }
    public static string GRN
    {
      get { return PostDetail.GRN; }
      set { PostDetail.GRN = value; }
    }
    public static string Job
    {
      get { return PostDetail.Job; }
      set { PostDetail.Job = value; }
    }
    public static string Operation
    {
      get { return PostDetail.Operation; }
      set { PostDetail.Operation = value; }
    }
    public static int Shipment
    {
      get { return PostDetail.Shipment; }
      set { PostDetail.Shipment = value; }
    }
    public static string ToCompany
    {
      get { return PostDetail.ToCompany; }
      set { PostDetail.ToCompany = value; }
    }
    public static string Employee
    {
      get { return PostDetail.Employee; }
      set { PostDetail.Employee = value; }
    }
    public static string WorkCenter
    {
      get { return PostDetail.WorkCenter; }
      set { PostDetail.WorkCenter = value; }
    }
    public static string RateIndicator
    {
      get { return PostDetail.RateIndicator; }
      set { PostDetail.RateIndicator = value; }
    }
    public static decimal Runtime
    {
      get { return PostDetail.Runtime; }
      set { PostDetail.Runtime = value; }
    }
    public static decimal SetupTime
    {
      get { return PostDetail.SetupTime; }
      set { PostDetail.SetupTime = value; }
    }
    public static decimal StartupTime
    {
      get { return PostDetail.StartupTime; }
      set { PostDetail.StartupTime = value; }
    }
    public static decimal TeardownTime
    {
      get { return PostDetail.TeardownTime; }
      set { PostDetail.TeardownTime = value; }
    }
    public static bool Complete
    {
      get { return PostDetail.Complete; }
      set { PostDetail.Complete = value; }
    }
    public static string Customer
    {
      get { return PostDetail.Customer; }
      set { PostDetail.Customer = value; }
    }
    public static string PO
    {
      get { return PostDetail.PO; }
      set { PostDetail.PO = value; }
    }
    public static string SO
    {
      get { return PostDetail.SO; }
      set { PostDetail.SO = value; }
    }
    public static string SOLine
    {
      get { return PostDetail.SOLine; }
      set { PostDetail.SOLine = value; }
    }
    public static string StockCode
    {
      get { return PostDetail.StockCode; }
      set { PostDetail.StockCode = value; }
    }
    /// <summary>
    /// Read by most builders. PerformLPDetail and RunTest change its sign, and a successful script
    /// reply may overwrite it.
    /// </summary>
    public static decimal Quantity
    {
      get { return PostDetail.Quantity; }
      set { PostDetail.Quantity = value; }
    }
    /// <summary>
    /// WIPTJB_XMLIn sends this as QtyToMake when it is positive; otherwise it sends Quantity.
    /// </summary>
    public static decimal JobQty
    {
      get { return PostDetail.JobQty; }
      set { PostDetail.JobQty = value; }
    }
    /// <summary>
    /// Example: KitQty 0 with Quantity 12 reads as 12, while KitQty 4 reads as 4 whatever Quantity
    /// holds.
    /// </summary>
    public static decimal KitQty
    {
      // A zero kit quantity means "use the transaction quantity", so kit-based builds follow
      // Quantity unless a kit size was set.
      get { return PostDetail.KitQty == 0 ? PostDetail.Quantity : PostDetail.KitQty; }
      set { PostDetail.KitQty = value; }
    }
    /// <summary>
    /// WIPTJR_XMLIn sends this when it is positive, instead of Quantity.
    /// </summary>
    public static decimal ReceiptQty
    {
      get { return PostDetail.ReceiptQty; }
      set { PostDetail.ReceiptQty = value; }
    }
    /// <summary>
    /// Builders read Bin after translation, so the value in the XML can differ from the scanned
    /// text.
    /// </summary>
    public static string Bin
    {
      get { return PostDetail.Bin; }
      // Scanned bins are trimmed and mapped through the bin lookup before storage, so Bin may
      // differ from what the user typed. A null value throws here.
      set { PostDetail.Bin = GlobalInfo.BinLookup.Translate(value.Trim()); }
    }
    public static string DestinationBin
    {
      get { return PostDetail.DestinationBin; }
      // Same trimming and translation as Bin; a null value throws.
      set { PostDetail.DestinationBin = GlobalInfo.BinLookup.Translate(value.Trim()); }
    }
    public static string Lot
    {
      get { return PostDetail.Lot; }
      set { PostDetail.Lot = value; }
    }
    public static string Serial
    {
      get { return PostDetail.Serial; }
      set { PostDetail.Serial = value; }
    }
    public static bool AutoSerial
    {
      get { return PostDetail.AutoSerial; }
      set { PostDetail.AutoSerial = value; }
    }
    public static string Revision
    {
      get { return PostDetail.Revision; }
      set { PostDetail.Revision = value; }
    }
    public static string Release
    {
      get { return PostDetail.Release; }
      set { PostDetail.Release = value; }
    }
    public static string Reference
    {
      get { return PostDetail.Reference; }
      set { PostDetail.Reference = value; }
    }
    public static string Notation
    {
      get { return PostDetail.Notation; }
      set { PostDetail.Notation = value; }
    }
    public static string Ticket
    {
      get { return PostDetail.Ticket; }
      set { PostDetail.Ticket = value; }
    }
    public static string UOM
    {
      get { return PostDetail.UOM; }
      set { PostDetail.UOM = value; }
    }
    public static bool Physical
    {
      get { return PostDetail.Physical; }
      set { PostDetail.Physical = value; }
    }
    public static bool BFIssue
    {
      get { return PostDetail.BFIssue; }
      set { PostDetail.BFIssue = value; }
    }
    public static bool BFLevel
    {
      get { return PostDetail.BFLevel; }
      set { PostDetail.BFLevel = value; }
    }
    public static string JnlWH
    {
      get { return PostDetail.JnlWH; }
      set { PostDetail.JnlWH = value; }
    }
    public static string Request
    {
      get { return PostDetail.Request; }
      set { PostDetail.Request = value; }
    }
    public static bool ForceIgnoreWarnings
    {
      get { return PostDetail.ForceIgnoreWarnings; }
      set { PostDetail.ForceIgnoreWarnings = value; }
    }
    public static bool AdjustExpiredLots
    {
      get { return PostDetail.AdjustExpiredLots; }
      set { PostDetail.AdjustExpiredLots = value; }
    }
    public static string Classification
    {
      get { return PostDetail.Classification; }
      set { PostDetail.Classification = value; }
    }
    public static string Route
    {
      get { return PostDetail.Route; }
      set { PostDetail.Route = value; }
    }
    /// <summary>
    /// Numeric line used by purchase order receipts, label prints and GIT receipts. WIPTMI_XMLIn
    /// turns it into AlphaLine when AlphaLine is empty.
    /// </summary>
    public static int Line
    {
      get { return PostDetail.Line; }
      set { PostDetail.Line = value; }
    }
    /// <summary>
    /// Once WIPTMI_XMLIn has filled this from Line, the padded text stays on the details and is
    /// reused until Clear or an explicit set.
    /// </summary>
    public static string AlphaLine
    {
      get { return PostDetail.AlphaLine; }
      set { PostDetail.AlphaLine = value; }
    }
    /// <summary>
    /// Sent as UnitCost, ReceiptCost or SubcontractValue depending on the post. Setting Basis to
    /// "Z" and a "Found" bucket query both overwrite it.
    /// </summary>
    public static decimal Cost
    {
      get { return PostDetail.Cost; }
      set { PostDetail.Cost = value; }
    }
    public static decimal MaterialValue
    {
      get { return PostDetail.MaterialValue; }
      set { PostDetail.MaterialValue = value; }
    }
    public static decimal LaborValue
    {
      get { return PostDetail.LaborValue; }
      set { PostDetail.LaborValue = value; }
    }
    public static bool Labels
    {
      get { return PostDetail.Labels; }
      set { PostDetail.Labels = value; }
    }
    public static string LabelType
    {
      get { return PostDetail.LabelType; }
      set { PostDetail.LabelType = value; }
    }
    public static string LabelCode
    {
      get { return PostDetail.LabelCode; }
      set { PostDetail.LabelCode = value; }
    }
    public static bool LabelCodeOptional
    {
      get { return PostDetail.LabelCodeOptional; }
      set { PostDetail.LabelCodeOptional = value; }
    }
    public static string Action
    {
      get { return PostDetail.Action; }
      set { PostDetail.Action = value; }
    }
    public static string Status
    {
      get { return PostDetail.Status; }
      set { PostDetail.Status = value; }
    }
    public static string JobCreationUOM
    {
      get { return PostDetail.JobCreationUOM; }
      set { PostDetail.JobCreationUOM = value; }
    }
    public static bool IssueSubContractLabor
    {
      get { return PostDetail.IssueSubContractLabor; }
      set { PostDetail.IssueSubContractLabor = value; }
    }
    public static string LedgerCode
    {
      get { return PostDetail.LedgerCode; }
      set { PostDetail.LedgerCode = value; }
    }
    public static bool IncludeAllocations
    {
      get { return PostDetail.IncludeAllocations; }
      set { PostDetail.IncludeAllocations = value; }
    }
    public static string ID
    {
      get { return PostDetail.ID; }
      set { PostDetail.ID = value; }
    }
    public static int LabelCount
    {
      get { return PostDetail.LabelCount; }
      set { PostDetail.LabelCount = value; }
    }
    public static int LabelSets
    {
      get { return PostDetail.LabelSets; }
      set { PostDetail.LabelSets = value; }
    }
    public static int LabelSequence
    {
      get { return PostDetail.LabelSequence; }
      set { PostDetail.LabelSequence = value; }
    }
    public static string User
    {
      get { return PostDetail.User; }
      set { PostDetail.User = value; }
    }
    /// <summary>
    /// Sent as UserPassword in requisitions. A script reply with status "password" can replace it.
    /// </summary>
    public static string Password
    {
      get { return PostDetail.Password; }
      set { PostDetail.Password = value; }
    }
    /// <summary>
    /// When true, Journal always returns empty, StoreJournal caches nothing, and PerformPost skips
    /// the journal retry.
    /// </summary>
    public static bool RealTimeGL
    {
      get { return PostDetail.RealTimeGL; }
      set { PostDetail.RealTimeGL = value; }
    }
    public static bool Inspection
    {
      get { return PostDetail.Inspection; }
      set { PostDetail.Inspection = value; }
    }
    public static string LotExpiry
    {
      get { return PostDetail.LotExpiry; }
      set { PostDetail.LotExpiry = value; }
    }
    public static string Hierarchy
    {
      get { return PostDetail.Hierarchy; }
      set { PostDetail.Hierarchy = value; }
    }
    public static bool CreateBins
    {
      get { return PostDetail.CreateBins; }
      set { PostDetail.CreateBins = value; }
    }
    public static bool CreateLots
    {
      get { return PostDetail.CreateLots; }
      set { PostDetail.CreateLots = value; }
    }
    public static bool CreateSerials
    {
      get { return PostDetail.CreateSerials; }
      set { PostDetail.CreateSerials = value; }
    }
    public static string Container
    {
      get { return PostDetail.Container; }
      set { PostDetail.Container = value; }
    }
    public static string Plate
    {
      get { return PostDetail.Plate; }
      set { PostDetail.Plate = value; }
    }
    public static List<PlateInfo> PlateList
    {
      get { return PostDetail.PlateList; }
      set { PostDetail.PlateList = value; }
    }
    public static string ParentPlate
    {
      get { return PostDetail.ParentPlate; }
      set { PostDetail.ParentPlate = value; }
    }
    public static string PalletCarton
    {
      get { return PostDetail.PalletCarton; }
      set { PostDetail.PalletCarton = value; }
    }
    public static decimal Weight
    {
      get { return PostDetail.Weight; }
      set { PostDetail.Weight = value; }
    }
    public static string VBValidation
    {
      get { return PostDetail.VBValidation; }
      set { PostDetail.VBValidation = value; }
    }
    public static string VBProcess
    {
      get { return PostDetail.VBProcess; }
      set { PostDetail.VBProcess = value; }
    }
    /// <summary>
    /// bPost sets this back to true on every post, so a false value suppresses the progress message
    /// for the next post only.
    /// </summary>
    public static bool ShowMessage
    {
      get { return PostDetail.ShowMessage; }
      set { PostDetail.ShowMessage = value; }
    }
    /// <summary>
    /// Journal of the last key in a clean reply that carried one. StoreJournal empties it at the
    /// start of every clean parse.
    /// </summary>
    public static string LastJournal
    {
      get { return PostDetail.LastJournal; }
      set { PostDetail.LastJournal = value; }
    }
    /// <summary>
    /// May be null until AddSerial creates it. AddSerials, PerformINVTSR and EDILPD_XMLIn enumerate
    /// it directly, so it must be non-null whenever those run.
    /// </summary>
    public static List<SerialInfo> Serials
    {
      get { return PostDetail.Serials; }
      set { PostDetail.Serials = value; }
    }
    /// <summary>
    /// Clear passes this to the details' own Clear, which decides whether the serials survive.
    /// </summary>
    public static bool KeepSerials
    {
      get { return PostDetail.KeepSerials; }
      set { PostDetail.KeepSerials = value; }
    }
    /// <summary>
    /// When set, its AddXML call adds fields to job and purchase order receipts. When Valid is also
    /// true, those receipts switch to the EDITJR or EDITOR object.
    /// </summary>
    public static gclsCFF CFFClass
    {
      get { return PostDetail.CFFClass; }
      set { PostDetail.CFFClass = value; }
    }
    /// <summary>
    /// Running total kept by AddScrap and sent to scripts as Scrap. The labour builder computes its
    /// own total from the Scrap list instead.
    /// </summary>
    public static decimal ScrapQty
    {
      get { return PostDetail.ScrapQty; }
      set { PostDetail.ScrapQty = value; }
    }
    /// <summary>
    /// Material lines. When present, they replace the single stock code in job issues and
    /// allocations. A successful script reply can rebuild the whole list.
    /// </summary>
    public static List<MaterialInfo> Material
    {
      get { return PostDetail.Material; }
      set { PostDetail.Material = value; }
    }
    /// <summary>
    /// Holds the parsed reply of the last script or bucket query, separate from XMLDoc.
    /// </summary>
    public static XmlDocument ScriptDoc
    {
      get { return PostDetail.ScriptDoc; }
      set { PostDetail.ScriptDoc = value; }
    }
    public static System.Drawing.Bitmap Image
    {
      get { return PostDetail.Image; }
      set { PostDetail.Image = value; }
    }
    /// <summary>
    /// Raw text of whichever post, build, script or query ran last.
    /// </summary>
    public static string XMLOut
    {
      get { return sXMLOut; }
    }
    /// <summary>
    /// Write-only. The text is used once, by the next bPost that shows a progress message.
    /// </summary>
    public static string Message
    {
      set { sMessage = value; }
    }
    /// <summary>
    /// Can also be assigned, which changes what GetTag, GetXMLTagString and the journal check read
    /// next.
    /// </summary>
    public static XmlDocument XMLReturn
    {
      get { return XMLDoc; }
      set { XMLDoc = value; }
    }
    public static string Warehouse
    {
      get { return PostDetail.Warehouse; }
      set { PostDetail.Warehouse = value; }
    }
    public static string DestinationWarehouse
    {
      get { return PostDetail.DestinationWarehouse; }
      set { PostDetail.DestinationWarehouse = value; }
    }
    public static string IssueWarehouse
    {
      get { return PostDetail.IssueWarehouse; }
      set { PostDetail.IssueWarehouse = value; }
    }
    /// <summary>
    /// Stored in a static field rather than in PostDetail, so it stays as set across Clear and push
    /// or pop.
    /// </summary>
    public static gclsInfo.eWhseTransfer WhseTransferType
    {
      get { return WhseTransfer; }
      set { WhseTransfer = value; }
    }
    /// <summary>
    /// Passed explicitly by the job receipt and job closure parameters. A script reply can replace
    /// it.
    /// </summary>
    public static DateTime TransactionDate
    {
      get { return PostDetail.TransactionDate; }
      set { PostDetail.TransactionDate = value; }
    }
    public static DateTime LotExpiryDate
    {
      get { return PostDetail.LotExpiryDate; }
      set { PostDetail.LotExpiryDate = value; }
    }
    public static string NmReference
    {
      get { return PostDetail.NmReference; }
      set { PostDetail.NmReference = value; }
    }
    public static string NmLedgerCode
    {
      get { return PostDetail.NmLedgerCode; }
      set { PostDetail.NmLedgerCode = value; }
    }
    public static string NmSupplier
    {
      get { return PostDetail.NmSupplier; }
      set { PostDetail.NmSupplier = value; }
    }
    public static decimal NmAmount
    {
      get { return PostDetail.NmAmount; }
      set { PostDetail.NmAmount = value; }
    }
    public static string LPMasterUser1
    {
      get { return PostDetail.LPMasterUser1; }
      set { PostDetail.LPMasterUser1 = value; }
    }
    public static string LPMasterUser2
    {
      get { return PostDetail.LPMasterUser2; }
      set { PostDetail.LPMasterUser2 = value; }
    }
    public static string LPMasterUser3
    {
      get { return PostDetail.LPMasterUser3; }
      set { PostDetail.LPMasterUser3 = value; }
    }
    public static string LPMasterUser4
    {
      get { return PostDetail.LPMasterUser4; }
      set { PostDetail.LPMasterUser4 = value; }
    }
    public static string LPMasterUser5
    {
      get { return PostDetail.LPMasterUser5; }
      set { PostDetail.LPMasterUser5 = value; }
    }
    public static string LPDetailUser1
    {
      get { return PostDetail.LPDetailUser1; }
      set { PostDetail.LPDetailUser1 = value; }
    }
    public static string LPDetailUser2
    {
      get { return PostDetail.LPDetailUser2; }
      set { PostDetail.LPDetailUser2 = value; }
    }
    public static string LPDetailUser3
    {
      get { return PostDetail.LPDetailUser3; }
      set { PostDetail.LPDetailUser3 = value; }
    }
    public static string LPDetailUser4
    {
      get { return PostDetail.LPDetailUser4; }
      set { PostDetail.LPDetailUser4 = value; }
    }
    public static string LPDetailUser5
    {
      get { return PostDetail.LPDetailUser5; }
      set { PostDetail.LPDetailUser5 = value; }
    }
    public static string CycleCount
    {
      get { return PostDetail.CycleCount; }
      set { PostDetail.CycleCount = value; }
    }
    public static string ScanCode
    {
      get { return PostDetail.ScanCode; }
      set { PostDetail.ScanCode = value; }
    }
    public static string Bucket
    {
      get { return PostDetail.Bucket; }
      set { PostDetail.Bucket = value; }
    }

    /// <summary>
    /// True whenever errMsg holds text. That includes warnings and messages set by scripts or
    /// checks, not only errors from a post.
    /// </summary>
    public static bool PostError
    {
      get { return errMsg.Length > 0; }
    }
    /// <summary>
    /// Setting it by hand also changes PostError, because both read the same field.
    /// </summary>
    public static string ErrorMessage
    {
      get { return errMsg; }
      set { errMsg = value; }
    }
    /// <summary>
    /// True when the last parsed reply held any error or warning. ParseReturn uses it to skip
    /// return values and journals.
    /// </summary>
    public static bool ErrorsOrWarning
    {
      get { return ErrorsFound || WarningsFound; }
    }
    public static bool ErrorsFound
    {
      get { return Errors.Count > 0; }
    }
    /// <summary>
    /// True when the post may still go ahead after the user accepts the warnings in CheckWarnings.
    /// </summary>
    public static bool WarningsOnly
    {
      get { return Warnings.Count > 0 && !ErrorsFound; }
    }
    public static bool WarningsFound
    {
      get { return Warnings.Count > 0; }
    }
    /// <summary>
    /// The map is keyed by GlobalInfo.gblProgram, so the program must be set before PerformPost
    /// writes the path.
    /// </summary>
    public static string PostFile
    {
      // The post file path is kept per program, so switching programs shows each program's own
      // last result.
      get { return PostFiles.ContainsKey(GlobalInfo.gblProgram) ? PostFiles[GlobalInfo.gblProgram] : string.Empty; }
      set
      {
        if (PostFiles.ContainsKey(GlobalInfo.gblProgram))
          PostFiles[GlobalInfo.gblProgram] = value;
        else
          PostFiles.Add(GlobalInfo.gblProgram, value);
      }
    }
    /// <summary>
    /// Write-only. AddComponentDetails reads it for backflush posts, and Clear resets it to null.
    /// </summary>
    public static LSDetail LotList
    {
      set { lclLotList = value; }
    }
    public static LSDetail SerialList
    {
      set { lclSerialList = value; }
    }
    /// <summary>
    /// Only manual basis "M" makes WIPTJR_XMLIn send ReceiptCost. Example: setting Cost 12.5 and
    /// then Basis "Z" leaves Basis "M" and sends ReceiptCost 0.
    /// </summary>
    public static string Basis
    {
      get { return PostDetail.Basis; }
      set
      {
        PostDetail.Basis = value;
        // "Z" is not passed to the ERP: it is sent as manual cost basis "M" with a zero cost.
        // Setting Basis after Cost therefore overwrites any cost already given.
        if (PostDetail.Basis == "Z")
        {
          PostDetail.Basis = "M";
          Cost = 0;
        }
      }
    }
    #endregion
    #region "Methods"
    /// <summary>
    /// Looks up the plain number only. A repeated error is still found, because its first
    /// occurrence always keeps the unoffset key.
    /// </summary>
    public static bool ErrorExists(int ErrorNum)
    {
      return Errors.ContainsKey(ErrorNum) || Warnings.ContainsKey(ErrorNum);
    }
    /// <summary>
    /// True while SavePOReceipt has batched receipts that ClearSave has not yet discarded.
    /// </summary>
    public static bool SaveActive()
    {
      return sSave.Length > 0;
    }
    /// <summary>
    /// Copies the current quantity. A Clear between this call and RestoreQuantity resets the saved
    /// value to 0.
    /// </summary>
    public static void SaveQuantity()
    {
      SavedQuantity = Quantity;
    }
    /// <summary>
    /// Writes the saved value back through the Quantity property, into whichever details object is
    /// current at the time.
    /// </summary>
    public static void RestoreQuantity()
    {
      Quantity = SavedQuantity;
    }
    /// <summary>
    /// Empties only the general extras. The input, parameter and return lists are kept.
    /// </summary>
    public static void ClearExtra()
    {
      Extra.Clear();
    }
    /// <summary>
    /// Must be called after a batched receipt post; otherwise the next receipt post sends the same
    /// items again.
    /// </summary>
    public static void ClearSave()
    {
      sSave = string.Empty;
    }
    /// <summary>
    /// Queues the current details object itself, not a copy. PostDetail still points to it, so
    /// later property writes also change the queued entry until PostDetail is replaced.
    /// </summary>
    public static void PushDetails()
    {
      if (pdQueue == null)
        pdQueue = new Queue<PostDetails>();
      pdQueue.Enqueue(PostDetail);
    }
    /// <summary>
    /// A null queue means nothing was ever pushed, and PostDetail is then left as it is.
    /// </summary>
    public static void PopDetails()
    {
      if (pdQueue == null)
        return;
      // The queue is first-in first-out, so the oldest pushed details come back first. Dequeue
      // throws when the queue exists but is empty.
      PostDetail = pdQueue.Dequeue();
    }
    /// <summary>
    /// The copy is made by the details' own CopyTo into a fresh object, so later edits go to the
    /// copy and leave the queued original unchanged.
    /// </summary>
    public static void PushAndCopy()
    {
      // The copy is taken from Peek, the oldest queued details; with an empty queue before the
      // push this is the details just pushed.
      PushDetails();
      PostDetail = new PostDetails();
      pdQueue.Peek().CopyTo(PostDetail);
    }
    /// <summary>
    /// The previous details stay queued untouched, while the new ones start from empty state.
    /// </summary>
    public static void PushAndClear()
    {
      PushDetails();
      PostDetail = new PostDetails();
      // Clear resets every list and error on the new details, not only the fields.
      Clear();
    }
    /// <summary>
    /// Resets the per-transaction state but keeps the journal cache, the transfer type, the
    /// result-file paths, the receipt batch, the pending CFF batch and the last reply.
    /// </summary>
    public static void Clear()
    {
      // The first call creates the details; later calls clear them, keeping serials when
      // KeepSerials is set.
      if (PostDetail == null)
        PostDetail = new PostDetails();
      else
        PostDetail.Clear(KeepSerials);

      // Clearing SavedQuantity means RestoreQuantity after a Clear yields 0.
      SavedQuantity = 0;
      errMsg = string.Empty;
      // Component lot and serial lists are dropped, so backflush details must be set again for
      // each post.
      lclLotList = null;
      lclSerialList = null;
      // ClearErrors also empties pFile, so the last result path is forgotten; PostFile keeps its
      // own per-program copy.
      ClearErrors();
      Extra.Clear();
      ExtraXMLIn.Clear();
      ExtraParameters.Clear();
      ExtraReturn.Clear();
      Scrap.Clear();
    }
    /// <summary>
    /// Example: AddScrap(2, "A") followed by AddScrap(3, "B") stores two entries and raises
    /// ScrapQty by 5, so WIPTLP_XMLIn sends MultipleScrap blocks.
    /// </summary>
    public static void AddScrap(decimal Quantity, string Code)
    {
      // Zero scrap is ignored so it never creates an empty scrap entry; ScrapQty keeps the running
      // total sent to scripts.
      if (Quantity == 0)
        return;
      ScrapInfo Scrap = new ScrapInfo();
      Scrap.Quantity = Quantity;
      Scrap.Code = Code;
      Post.Scrap.Add(Scrap);
      ScrapQty += Quantity;
    }
    /// <summary>
    /// Every entry takes the Warehouse current at the moment of the call, so set Warehouse first.
    /// Material must already be a list.
    /// </summary>
    public static void AddMaterial(string Code, string Bin, decimal Quantity)
    {
      MaterialInfo Material = new MaterialInfo();
      Material.Quantity = Quantity;
      Material.Code = Code;
      Material.Bin = Bin;
      Material.Whse = Warehouse;
      Post.Material.Add(Material);
    }
    /// <summary>
    /// A null text box counts as an empty bin, and a null quantity box as zero.
    /// </summary>
    public static void AddMaterial(string Code, SelbeNo.myControls.myTextbox Bin, SelbeNo.myControls.QuantityTextBox Quantity)
    {
      string s = string.Empty;
      if (Bin != null)
        s = Bin.Text;
      decimal q = 0;
      if (Quantity != null)
        q = Quantity.Quantity;
      AddMaterial(Code, s, q);
    }
    /// <summary>
    /// Adding the same tag twice creates two entries, and GetReturnValue returns the first one.
    /// </summary>
    public static void AddReturn(string Tag)
    {
      AddExtraInfo(ExtraReturn, Tag, string.Empty);
    }
    /// <summary>
    /// Linear search where the first match wins. An unknown tag, or a tag whose reply had errors or
    /// warnings, gives an empty string.
    /// </summary>
    public static string GetReturnValue(string Tag)
    {
      for (int i = 0; i <= ExtraReturn.Count - 1; i++)
      {
        if (ExtraReturn[i].Tag == Tag)
          return ExtraReturn[i].Value;
      }
      return string.Empty;
    }
    /// <summary>
    /// ExtraInfo is a struct, so a fresh value is filled and added. Duplicate tags are allowed and
    /// are written in insertion order.
    /// </summary>
    private static void AddExtraInfo(List<ExtraInfo> ExtraList, string Tag, string Value)
    {
      ExtraInfo Extra = new ExtraInfo();
      Extra.Tag = Tag;
      Extra.Value = Value;
      ExtraList.Add(Extra);
    }
    private static void AddExtrasToXML(gclsXML p, List<ExtraInfo> ExtraList)
    {
      AddExtrasToXML(p, ExtraList, string.Empty);
    }
    /// <summary>
    /// An empty list writes nothing, not even the wrapper level. With a level name, the tags are
    /// written inside that level, which is opened and closed here.
    /// </summary>
    private static void AddExtrasToXML(gclsXML p, List<ExtraInfo> ExtraList, string Level)
    {
      if (ExtraList.Count == 0)
        return;
      if (!string.IsNullOrEmpty(Level))
        p.AddLevel(Level);
      ExtraInfo Extra = new ExtraInfo();
      for (int i = 0; i <= ExtraList.Count - 1; i++)
      {
        Extra = ExtraList[i];
        p.AddTag(Extra.Tag, Extra.Value);
      }
      if (!string.IsNullOrEmpty(Level))
        p.EndLevel();
    }
    public static void AddExtra(string Tag, string Value)
    {
      AddExtraInfo(Extra, Tag, Value);
    }
    /// <summary>
    /// The number is stored as its decimal text, so 7 is written as "7".
    /// </summary>
    public static void AddExtra(string Tag, int Value)
    {
      AddExtraInfo(Extra, Tag, Value.ToString());
    }
    /// <summary>
    /// Wraps the extras in an Extras level. The bin transfer parameters, label prints, CustomVBS
    /// and plate builders use this form.
    /// </summary>
    public static void AddExtrasToXML(gclsXML p)
    {
      AddExtrasToXML(p, false);
    }
    public static void AddExtrasToXML(gclsXML p, bool Flat)
    {
      string s = "Extras";
      // Flat mode writes the extras directly into the current level without an Extras wrapper.
      if (Flat)
        s = string.Empty;
      AddExtrasToXML(p, Extra, s);
    }
    /// <summary>
    /// Only written where a builder calls AddExtrasToParameters: the labour parameters and the
    /// plate detail parameters.
    /// </summary>
    public static void AddExtraParameters(string Tag, string Value)
    {
      AddExtraInfo(ExtraParameters, Tag, Value);
    }
    public static void AddExtrasToParameters(gclsXML p)
    {
      AddExtrasToXML(p, ExtraParameters);
    }
    /// <summary>
    /// Job receipts, purchase order receipts and the plate builders write these into their input.
    /// </summary>
    public static void AddExtraXMLIn(string Tag, string Value)
    {
      AddExtraInfo(ExtraXMLIn, Tag, Value);
    }
    public static void AddExtrasToXMLIn(gclsXML p)
    {
      AddExtrasToXML(p, ExtraXMLIn);
    }
    /// <summary>
    /// The null checks only matter if the dictionaries have been replaced with null, since both are
    /// created when the class loads.
    /// </summary>
    public static void ClearErrors()
    {
      pFile = string.Empty;
      if (Errors == null)
        Errors = new Dictionary<int, ErrorInfo>();
      Errors.Clear();
      if (Warnings == null)
        Warnings = new Dictionary<int, ErrorInfo>();
      Warnings.Clear();
    }
    /// <summary>
    /// Both builders run here, parameters first, so a side effect in the parameter builder is
    /// visible to the input builder. EDIGSW_Parameters, for example, sets Request.
    /// </summary>
    private static bool PerformPost(string BO, XMLString xmlParameter, XMLString xmlIn)
    {
      return PerformPost(BO, xmlParameter(), xmlIn());
    }
    private static bool PerformPost(string BO, XMLString xmlParameter, string xmlIn)
    {
      return PerformPost(BO, xmlParameter(), xmlIn);
    }
    /// <summary>
    /// Returns true when the ERP gave a parseable reply, even if that reply lists errors. Callers
    /// must also test ErrorsFound or PostError. The steps run in a fixed order: clear, post,
    /// optional retry, parse, write the file, restore Quantity.
    /// </summary>
    public static bool PerformPost(string BO, string xmlParameter, string xmlIn)
    {
      ClearErrors();
      // Stored before the post so StoreJournal can file the returned journal under this name.
      CurrentBO = BO;
      var ret = bPost(BO, xmlParameter, xmlIn);

      // A successful call can still report error 240203 or 230085, which this code treats as a
      // journal problem; JournalError also empties the cached journal map, so the retry strips
      // every journal tag and lets the ERP pick fresh journals. Only done when journals are not
      // real-time GL, because in that mode Journal() never supplies one.
      if (ret && !RealTimeGL && JournalError())
        ret = bPost(BO, xmlParameter, RemoveJournal(xmlIn));
      // Errors, warnings, journals and return values are parsed only from a reply that loaded. A
      // failed call leaves the error maps empty after ClearErrors.
      if (ret)
        ParseReturn();

      // The combined input, errors and warnings are written to <BO>.xml with an XSL stylesheet
      // reference, and the path is remembered per program for later display. This happens even
      // when the post failed.
      pFile = gmdlMain.SystemDir + BO + ".xml";
      PostFile = pFile;
      // Rewritten on every post of the same object, so the file always shows the latest attempt
      // for that object.
      using (StreamWriter p = new StreamWriter(pFile))
      {
        p.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
        p.WriteLine("<?xml-stylesheet type=\"text/xsl\" href=\"Query\\" + BO + ".xsl\"?>");
        p.WriteLine("<Post>");
        p.WriteLine(sXMLIn);


        // Error text is written as-is inside the elements.
        if (Errors.Count > 0)
        {
          p.WriteLine("<Errors>");
          foreach (ErrorInfo Info in Errors.Values)
            p.WriteLine("<Error><Number>" + Info.Number + "</Number><Description>" + Info.Description + "</Description></Error>");
          p.WriteLine("</Errors>");
        }

        if (Warnings.Count > 0)
        {
          p.WriteLine("<Warnings>");
          foreach (ErrorInfo Info in Warnings.Values)
            p.WriteLine("<Warning><Number>" + Info.Number + "</Number><Description>" + Info.Description + "</Description></Warning>");
          p.WriteLine("</Warnings>");
        }

        // Communication errors from the ERP layer are kept in the same file so failed posts can be
        // diagnosed from it.
        if (GlobalInfo.SYSPRO.ErrorString.Length > 0)
        {
          p.WriteLine("<eNetError>");
          p.WriteLine(GlobalInfo.SYSPRO.ErrorString);
          p.WriteLine("</eNetError>");
        }

        p.WriteLine("</Post>");
        p.Close();
      }

      // Undoes the sign change made by PerformLPDetail so the caller's Quantity is unchanged after
      // the post.
      if (lclSavedQuantity != 0)
      {
        Quantity = lclSavedQuantity;
        lclSavedQuantity = 0;
      }
      return ret;
    }
    /// <summary>
    /// Unlike PerformPost, it writes no result file, makes no journal retry and does not restore
    /// Quantity.
    /// </summary>
    private static bool PerformBuild(string BO, XMLString xmlParameter, ref string xmlOut)
    {
      ClearErrors();
      bool rc = Build(BO, xmlParameter());
      if (rc)
        ParseReturn();

      // The caller's string is always reset, so a failed build never leaves older text behind.
      xmlOut = string.Empty;
      // The build reply is handed back only when no errors were found, even if the call returned
      // true.
      if (Errors.Count == 0)
        xmlOut = sXMLOut;
      return rc;
    }
    /// <summary>
    /// Each exchange leaves &lt;BO&gt;-In.xml and &lt;BO&gt;-Para.xml written before the call and
    /// &lt;BO&gt;-Out.xml written after it, so the last request and reply for each object stay on
    /// disk.
    /// </summary>
    private static bool bPost(string BO, string XMLParameters, string XMLIn)
    {
      // The progress message is shown only when the caller has not turned it off and no other
      // message is already up; ShowMessage is reset to true afterwards, so turning it off lasts
      // for one post only.
      if (ShowMessage && GlobalInfo.gblMessage.NoMessage)
      {
        GlobalInfo.gblMessage.Message = (sMessage.Length > 0 ? sMessage : "Posting");
        sMessage = string.Empty;
        GlobalInfo.gblMessage.ShowMessage();
        ShowingMessage = true;
      }
      ShowMessage = true;

      string Err = string.Empty;

      // Err records which step was running so a logged exception names the step. After a caught
      // exception the reply is parsed only when this call already received one.
      try
      {
        // Clearing the reply first lets the catch block tell whether this call got a reply before
        // the failure.
        sXMLOut = string.Empty;
        Err = "Write XML In:";
        using (StreamWriter o = new StreamWriter(gmdlMain.SystemDir + BO + "-In.xml"))
        {
          o.Write(XMLIn);
          o.Close();
        }
        Err = "Write XML Parameters:";
        using (StreamWriter o = new StreamWriter(gmdlMain.SystemDir + BO + "-Para.xml"))
        {
          o.Write(XMLParameters);
          o.Close();
        }
        Err = "Calling Post:";
        // The texts are stored before the call so PerformPost can copy the input into the result
        // file, even if the call fails.
        sXMLParameters = XMLParameters;
        sXMLIn = XMLIn;
        // An empty input uses the two-argument post, which sends parameters only.
        if (string.IsNullOrEmpty(sXMLIn))
          sXMLOut = GlobalInfo.SYSPRO.Post(BO, sXMLParameters);
        else
          sXMLOut = GlobalInfo.SYSPRO.Post(BO, sXMLParameters, sXMLIn);

        if (ShowingMessage)
        {
          GlobalInfo.gblMessage.HideMessage();
          ShowingMessage = false;
        }
        // An empty reply means the ERP call failed; its error string is shown and nothing is
        // parsed.
        if (sXMLOut.Length == 0)
        {
          Window.mBoxError(GlobalInfo.SYSPRO.ErrorString, "Posting Error");
          return false;
        }
        Err = "Write XML Out:";
        using (StreamWriter o = new StreamWriter(gmdlMain.SystemDir + BO + "-Out.xml"))
        {
          o.Write(sXMLOut);
          o.Close();
        }
        Err = string.Empty;
      }
      catch (Exception ex)
      {
        gmdlUtility.WriteLog("Post Error " + Err + ex.Message);
        // With no reply the error is shown and nothing is parsed, as for an empty reply.
        if (string.IsNullOrEmpty(sXMLOut))
        {
          if (ShowingMessage)
          {
            GlobalInfo.gblMessage.HideMessage();
            ShowingMessage = false;
          }
          Window.mBoxError(ex.Message, "Posting Error");
          return false;
        }
      }

      // XMLDoc is replaced on every call, so GetTag, XMLReturn and the journal check always read
      // the latest reply.
      XMLDoc = new XmlDocument();
      try
      {
        XMLDoc.Load(new StringReader(sXMLOut));
      }
      catch (Exception e)
      {
        Window.mBoxError(e.Message, "Posting Error");
        return false;
      }

      return true;
    }
    /// <summary>
    /// Like bPost, but it writes the parameter file only after the call and shows no progress
    /// message. Failures are reported through mBoxCommError rather than mBoxError.
    /// </summary>
    private static bool Build(string BO, string XMLParameters)
    {
      sXMLParameters = XMLParameters;
      sXMLOut = GlobalInfo.SYSPRO.Build(BO, XMLParameters);
      using (StreamWriter o = new StreamWriter(gmdlMain.SystemDir + BO + "-Para.xml"))
      {
        o.Write(XMLParameters);
        o.Close();
      }
      // An empty reply stops before anything is written to <BO>-Out.xml or parsed.
      if (sXMLOut.Length == 0)
      {
        Window.mBoxCommError("Build Error", true);
        return false;
      }

      using (StreamWriter o = new StreamWriter(gmdlMain.SystemDir + BO + "-Out.xml"))
      {
        o.Write(sXMLOut);
        o.Close();
      }
      // The loaded reply replaces XMLDoc, so ParseReturn and GetTag then read the build result.
      XMLDoc = new XmlDocument();
      try
      {
        XMLDoc.Load(new StringReader(sXMLOut));
      }
      catch (Exception e)
      {
        Window.mBoxCommError("Build Error: " + e.Message, true);
        return false;
      }

      return true;
    }
    /// <summary>
    /// Checks every ErrorNumber element anywhere in the reply and stops at the first matching
    /// number.
    /// </summary>
    private static bool JournalError()
    {
      // Finding one of these numbers clears the whole journal cache, not just the entry that
      // failed.
      XmlNodeList obj = XMLDoc.GetElementsByTagName("ErrorNumber");
      if (obj.Count > 0)
      {
        XmlNode node = null;
        foreach (XmlNode iterNode in obj)
        {
          node = iterNode;
          if (node.InnerText == "240203" || node.InnerText == "230085")
          {
            Journals.Clear();
            return true;
          }
        }
      }
      return false;
    }
    /// <summary>
    /// Strips all four journal tags, so whichever ones the builder wrote, the retry goes out with
    /// none.
    /// </summary>
    private static string RemoveJournal(string xmlIn)
    {
      string ret = RemoveNode(xmlIn, "Journal");
      ret = RemoveNode(ret, "ParentJournal");
      ret = RemoveNode(ret, "ComponentJournal");
      ret = RemoveNode(ret, "ToWhJournal");
      return ret;
    }
    /// <summary>
    /// Only the exact plain tag text is matched, so an element with attributes or a self-closing
    /// element is left in place.
    /// </summary>
    private static string RemoveNode(string xmlIn, string Node)
    {
      int i = 0;
      string sRet = xmlIn;
      string sStart = "<" + Node + ">";
      string sEnd = "</" + Node + ">";
      i = sRet.IndexOf(sStart);
      // IndexOf returns -1 when absent; the loop also stops at 0, so a tag at the very start of
      // the string is never removed. Each pass cuts from the opening tag to the first closing tag
      // and searches again until none remain.
      while (i > 0)
      {
        sRet = sRet.Substring(0, i - 1) + sRet.Substring(sRet.IndexOf(sEnd) + sEnd.Length - 1);
        i = sRet.IndexOf(sStart);
      }
      return sRet;
    }
    private static bool IsWarning(int ErrorNumber)
    {
      switch (ErrorNumber)
      {
        case 250068:
        case 250077:
        case 250088:
          return true;
        default:
          return false;
      }
    }
    /// <summary>
    /// Reads only the Warnings map, so it must follow a post. With no warnings it returns true
    /// without asking. Cancel is the default button, so pressing Enter stops the post.
    /// </summary>
    public static bool CheckWarnings()
    {
      foreach (ErrorInfo Warning in Warnings.Values)
      {
        // A warning is shown unless the program's info marks that number "Ignore". Cancel on any
        // warning stops at once and returns false; OK moves to the next.
        if (GlobalInfo.Info.FindInfoString("Warning", Warning.Number.ToString(), GlobalInfo.gblProgram) != "Ignore")
        {
          if (MessageBox.Show(Warning.Description, "Posting Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Cancel) return false;
        }
      }
      return true;
    }
    /// <summary>
    /// Finds ErrorDescription elements anywhere in the reply and reads the siblings under the same
    /// parent. A reply with several error blocks therefore adds one error per block.
    /// </summary>
    private static bool FindErrors()
    {
      XmlNodeList obj = XMLDoc.GetElementsByTagName("ErrorDescription");
      foreach (XmlNode node in obj)
      {
        int Number = 0;
        string Description = string.Empty;
        string Value = string.Empty;
        foreach (XmlNode child in node.ParentNode.ChildNodes)
        {
          switch (child.Name)
          {
            case "ErrorNumber":
              // A non-numeric error number throws here and ends the parse.
              Number = System.Convert.ToInt32(child.InnerText);
              break;
            case "ErrorDescription":
              Description = child.InnerText;
              break;
            case "Value":
              Value = child.InnerText;
              break;
          }
        }
        // Each ErrorDescription node is read together with its sibling number and value; a node
        // with an empty description is skipped.
        if (Description.Length > 0)
          AppendError(Description, Number, Value);
      }
      return Errors.Count > 0;
    }
    /// <summary>
    /// Keys on WarningNumber, where FindErrors keys on the description, so a warning block without
    /// a number is never seen.
    /// </summary>
    private static bool FindWarnings()
    {
      XmlNodeList obj = XMLDoc.GetElementsByTagName("WarningNumber");
      foreach (XmlNode node in obj)
      {
        int Number = 0;
        string Description = string.Empty;
        foreach (XmlNode child in node.ParentNode.ChildNodes)
        {
          switch (child.Name)
          {
            case "WarningNumber":
              // A non-numeric warning number throws and ends the parse, just as for errors.
              Number = System.Convert.ToInt32(child.InnerText);
              break;
            case "WarningDescription":
              Description = child.InnerText;
              break;
          }
        }
        // Warnings need both a description and a positive number to be recorded.
        if (Description.Length > 0 && Number > 0)
          AppendWarning(Description, Number);
      }
      return Warnings.Count > 0;
    }
    /// <summary>
    /// Returns the inner text of the first element with that name anywhere in the last reply, or
    /// empty when there is none. XMLDoc must already be loaded.
    /// </summary>
    public static string GetTag(string Tag)
    {
      XmlNodeList nodes = null;
      nodes = XMLDoc.GetElementsByTagName(Tag);
      if (nodes.Count == 0)
        return string.Empty;
      return nodes.Item(0).InnerText;
    }
    /// <summary>
    /// Called only after a reply has loaded. It fills the error and warning maps and, for a clean
    /// reply, the journal cache and the return values.
    /// </summary>
    private static void ParseReturn()
    {
      // errMsg is rebuilt from this reply alone; AppendEW then adds each message to it.
      errMsg = string.Empty;
      FindErrors();
      FindWarnings();

      // Return values and journals are only collected from a clean reply; any error or warning
      // leaves ExtraReturn values as they were and keeps the old journal cache.
      if (ErrorsOrWarning)
        return;
      // Key elements anywhere in the reply are treated as journal carriers.
      XmlNodeList Nodes = null;
      Nodes = XMLDoc.GetElementsByTagName("Key");
      if (Nodes.Count > 0)
        StoreJournal(Nodes);

      ExtraInfo Extra = new ExtraInfo();
      // ExtraInfo is a struct, so each item is copied, updated and written back to the list;
      // changing the loop variable alone would have no effect.
      for (int i = 0; i <= ExtraReturn.Count - 1; i++)
      {
        Extra = ExtraReturn[i];
        Extra.Value = GetTag(Extra.Tag);
        ExtraReturn[i] = Extra;
      }
    }
    /// <summary>
    /// LastJournal ends up as the journal of the last key that had one. An empty journal in a later
    /// key does not clear it.
    /// </summary>
    private static void StoreJournal(XmlNodeList keys)
    {
      LastJournal = string.Empty;
      string sBO = null;
      string sJournal = null;
      XmlNode cKey = null;
      // Each key's direct children are read; only Journal and Warehouse matter, and other children
      // are ignored.
      foreach (XmlNode iterCKey in keys)
      {
        cKey = iterCKey;
        sBO = string.Empty;
        sJournal = string.Empty;
        XmlNode node = null;
        foreach (XmlNode iterNode in cKey)
        {
          node = iterNode;
          switch (node.Name)
          {
            case "Journal":
              sJournal = node.InnerText;
              break;
            case "Warehouse":
              sBO = node.InnerText;
              break;
          }
        }

        if (!string.IsNullOrEmpty(sJournal))
          LastJournal = sJournal;
        // Keys returned by the ERP are cached per warehouse so later posts in the same session add
        // to the same journal instead of opening a new one. A later key for the same warehouse
        // replaces the earlier one.
        if (!RealTimeGL && !string.IsNullOrEmpty(sBO) && !string.IsNullOrEmpty(sJournal))
        {
          if (Journals.ContainsKey(sBO))
            Journals.Remove(sBO);
          Journals.Add(sBO, sJournal);
        }
      }
      // The journal is also stored under the business-object name, so later calls that pass a BO
      // key (job receipts and closures use "WIPTJR") can reuse it when no warehouse entry matches.
      if (!RealTimeGL && !string.IsNullOrEmpty(LastJournal) && !string.IsNullOrEmpty(CurrentBO))
      {
        if (Journals.ContainsKey(CurrentBO))
          Journals.Remove(CurrentBO);
        Journals.Add(CurrentBO, LastJournal);
      }
    }
    /// <summary>
    /// Warehouse-only lookup for builders that have no object-name fallback.
    /// </summary>
    private static string Journal(string whse)
    {
      return Journal(whse, string.Empty);
    }
    /// <summary>
    /// Example: with the cache holding "01" as "123" and "WIPTJR" as "124", Journal("01", "WIPTJR")
    /// returns "123", Journal("", "WIPTJR") returns "124", and Journal("02") returns an empty
    /// string.
    /// </summary>
    private static string Journal(string whse, string BO)
    {
      // With real-time GL no journal number is sent, leaving the ERP to assign one per post. The
      // warehouse key wins over the BO key when both are cached.
      if (RealTimeGL)
        return string.Empty;
      if (whse.Length == 0 && BO.Length == 0)
        return string.Empty;
      if (Journals == null)
        Journals = new Dictionary<string, string>();
      if (whse.Length > 0 && Journals.ContainsKey(whse))
        return Journals[whse] + string.Empty;
      if (BO.Length > 0 && Journals.ContainsKey(BO))
        return Journals[BO] + string.Empty;
      return string.Empty;
    }
    /// <summary>
    /// Errors and warnings share this path, so both feed errMsg and both make PostError true.
    /// </summary>
    private static void AppendEW(Dictionary<int, ErrorInfo> EW, string Description, int Number)
    {
      ErrorInfo ew = new ErrorInfo();
      ew.Description = Description;
      ew.Number = Number;

      // Duplicate error numbers are kept apart by adding 1,000,000 until the key is free: a second
      // 250068 is stored under 1250068 and a third under 2250068. The stored ErrorInfo keeps the
      // real number, so callers must read Number from the value, not from the key.
      while (EW.ContainsKey(Number))
        Number += 1000000;
      EW.Add(Number, ew);

      // Every error and warning is also joined into errMsg, one per line, which is what PostError
      // tests.
      if (errMsg.Length == 0)
        errMsg = Description;
      else
        errMsg += GlobalInfo.CrLf + Description;
    }
    /// <summary>
    /// Adds to the warning map and to errMsg.
    /// </summary>
    private static void AppendWarning(string Description, int Number)
    {
      AppendEW(Warnings, Description, Number);
    }
    private static void AppendError(string Description, int Number)
    {
      AppendEW(Errors, Description, Number);
    }
    /// <summary>
    /// Value is the ERP's Value element for this error. It is empty when absent, and the
    /// description is then stored unchanged.
    /// </summary>
    private static void AppendError(string Description, int Number, string Value)
    {
      // The ERP value is appended in brackets unless the text already holds it, so "Stock code not
      // found" with value "ABC" becomes "Stock code not found (ABC)".
      if (Value.Length > 0 && !Description.Contains(Value))
        AppendEW(Errors, Description + " (" + Value + ")", Number);
      else
        AppendEW(Errors, Description, Number);
    }
    /// <summary>
    /// Does nothing when no serial list has been created yet.
    /// </summary>
    public static void ClearSerials()
    {
      if (Serials != null)
        Serials.Clear();
    }
    /// <summary>
    /// The two-argument form replaces any earlier serial, so only the new one remains.
    /// </summary>
    public static bool AddSerial(string Serial, decimal Quantity)
    {
      return AddSerial(Serial, Quantity, true);
    }
    /// <summary>
    /// A serial already in the list is rejected before anything changes. With Clear true (the
    /// default) the new serial replaces the whole list, so only one serial is held.
    /// </summary>
    public static bool AddSerial(string Serial, decimal Quantity, bool Clear)
    {
      // An empty serial is refused, and a null one throws on Length.
      if (Serial.Length == 0)
        return false;
      if (Serials == null)
        Serials = new List<SerialInfo>();
      SerialInfo xmlSerialInfo = new SerialInfo();
      // SerialInfo is a struct, so the copy left after the loop is reused as the new entry and its
      // fields are fully overwritten below.
      foreach (SerialInfo iterxmlSerialInfo in Serials)
      {
        xmlSerialInfo = iterxmlSerialInfo;
        if (xmlSerialInfo.Number == Serial)
          return false;
      }

      xmlSerialInfo.Number = Serial;
      xmlSerialInfo.Quantity = Quantity;

      if (Clear)
        Serials.Clear();
      Serials.Add(xmlSerialInfo);
      return true;
    }
    /// <summary>
    /// Returns false for an empty serial, a missing list or an unknown number. Remove compares
    /// whole struct values, so it removes the first entry equal to the one just found.
    /// </summary>
    public static bool RemoveSerial(string Serial)
    {
      if (Serial.Length == 0)
        return false;
      if (Serials == null)
        return false;
      SerialInfo xmlSerialInfo = new SerialInfo();
      foreach (SerialInfo iterxmlSerialInfo in Serials)
      {
        xmlSerialInfo = iterxmlSerialInfo;
        if (xmlSerialInfo.Number == Serial)
        {
          // Removing inside the foreach is allowed only because the method returns at once
          // afterwards.
          Serials.Remove(xmlSerialInfo);
          return true;
        }
      }
      return false;
    }
    private static void AddSerials(gclsXML p, decimal Qty)
    {
      AddSerials(p, Qty, string.Empty);
    }
    /// <summary>
    /// Writes one Serials level per entry. An empty list writes nothing, and the Serials list must
    /// not be null.
    /// </summary>
    private static void AddSerials(gclsXML p, decimal Qty, string Bin)
    {
      foreach (SerialInfo Info in Serials)
      {
        p.AddLevel("Serials");
        if (AutoSerial)
          p.AddTag("AutoSerial", Info.Number);
        else
          p.AddTag("SerialNumber", Info.Number);

        // Serial quantities are stored positive; when the line quantity is negative the serial is
        // negated to match (Qty -2, serial 1 gives -1). A serial already negative is left as it
        // is.
        decimal q = (Qty < 0 && Info.Quantity > 0) ? -Info.Quantity : Info.Quantity;
        // Converted into the transaction UOM before writing, with three decimals.
        q = GlobalInfo.StockLookup.ConvertUOM(q, UOM);
        p.AddTag("SerialQuantity", q, 3);
        p.AddTagIfNotBlank("SerialFifoBucket", Bucket);
        // The serial carries its own bin only when serials are tracked by bin; otherwise the bin
        // goes in the separate Bins block.
        if (GlobalInfo.Info.SerialsByBin && !string.IsNullOrEmpty(Bin))
          p.AddTag("SerialBin", Bin);
        p.EndLevel();
      }
    }
    /// <summary>
    /// Writes a single Bins block for Bin and Quantity. It is skipped when the serials already
    /// carry their bins.
    /// </summary>
    private static void AddBins(gclsXML p)
    {
      // With serials tracked by bin, each serial already states its bin, so a Bins block would
      // duplicate the quantity.
      if (GlobalInfo.Info.SerialsByBin && Serials != null && Serials.Count > 0)
        return;

      decimal q = Quantity;
      // Bin quantities are sent in the stock's own UOM: 2 boxes of 12 become 24 before rounding by
      // the stock lookup.
      if (!string.IsNullOrEmpty(UOM) && UOM != GlobalInfo.StockLookup.UOM)
      {
        q = GlobalInfo.StockLookup.ConvertUOM(q, UOM, GlobalInfo.StockLookup.UOM);
        q = GlobalInfo.StockLookup.Rounded(q);
      }
      if (!string.IsNullOrEmpty(Bin))
      {
        p.AddLevel("Bins");
        p.AddTag("BinLocation", Bin);
        p.AddTag("BinQuantity", q);
        p.EndLevel();
      }
    }
    /// <summary>
    /// This form skips the unit conversion and the serials check, and writes the quantity exactly
    /// as given with the given number of decimals.
    /// </summary>
    private static void AddBins(gclsXML p, string Bin, decimal Quantity, int Decimals)
    {
      if (!string.IsNullOrEmpty(Bin))
      {
        p.AddLevel("Bins");
        p.AddTag("BinLocation", Bin);
        p.AddTag("BinQuantity", Quantity, Decimals);
        p.EndLevel();
      }
    }
    /// <summary>
    /// Writes a Labels level into the caller's open item. Extras are written flat inside it,
    /// without an Extras wrapper.
    /// </summary>
    private static void AddLabels(gclsXML p, string Type)
    {
      // Labels are added only when requested; the type tells the label service which document it
      // came from.
      if (!Labels)
        return;
      p.AddLevel("Labels");
      p.AddTag("LabelType", Type);
      p.AddTag("LabelCode", LabelCode);
      p.AddTag("LabelQty", LabelCount);
      p.AddHandheld();
      p.AddEmployee();
      p.AddTag("Group", GlobalInfo.Info.FindInfoString("Group"));
      AddExtrasToXML(p, true);
      p.EndLevel();
    }
    /// <summary>
    /// Lets prepared input from a Perform overload travel the same delegate path as built input.
    /// </summary>
    private static string Local_XMLIn()
    {
      return sXMLIn;
    }
    /// <summary>
    /// Everything travels in the parameter document. The input is a fixed empty LabelPrint element.
    /// </summary>
    public static bool PerformEDISCL()
    {
      gclsXML xmlXML = new gclsXML("LabelPrint", false);
      if (string.IsNullOrEmpty(LabelType))
        xmlXML.AddTag("Type", "Generic");
      else
        xmlXML.AddTag("Type", LabelType);
      // The ID is sent under a tag named for the current program; other programs send no ID.
      if (!string.IsNullOrEmpty(ID))
      {
        switch (GlobalInfo.gblProgram)
        {
          case gclsInfo.eProgram.eShipping:
            xmlXML.AddTag("Shipment", ID);
            break;
          case gclsInfo.eProgram.eBulkJobIssues:
            xmlXML.AddTag("Issue", ID);
            break;
          case gclsInfo.eProgram.eWavePicking:
            xmlXML.AddTag("WavePicking", ID);
            break;
        }
      }
      // PO and SO each take their line from Line, so both get the same line number when both are
      // set.
      if (!string.IsNullOrEmpty(PO))
      {
        xmlXML.AddTag("PurchaseOrder", PO);
        if (Line > 0)
          xmlXML.AddTag("PurchaseOrderLine", Line);
      }
      if (!string.IsNullOrEmpty(SO))
      {
        xmlXML.AddTag("SalesOrder", SO);
        if (Line > 0)
          xmlXML.AddTag("SalesOrderLine", Line);
      }
      // Reads PostDetail directly; the Job and Operation properties give the same values.
      if (!string.IsNullOrEmpty(PostDetail.Job))
      {
        xmlXML.AddTag("Job", PostDetail.Job);
        // The operation is sent only when positive; a non-numeric operation throws here.
        if (!string.IsNullOrEmpty(PostDetail.Operation) && System.Convert.ToInt32(PostDetail.Operation) > 0)
          xmlXML.AddTag("Operation", PostDetail.Operation);
      }
      // A zero quantity prints as one label quantity.
      if (Quantity == 0)
        xmlXML.AddTag("Quantity", "1");
      else
        xmlXML.AddTag("Quantity", Quantity);
      xmlXML.AddTag("StockCode", StockCode);
      xmlXML.AddTag("Warehouse", Warehouse);
      xmlXML.AddTag("Bin", Bin);
      xmlXML.AddTag("Lot", Lot);
      xmlXML.AddTag("SerialNumber", Serial);
      // Plate is preferred; ParentPlate is used only when no plate is set.
      if (!string.IsNullOrEmpty(Plate))
        xmlXML.AddTag("LicensePlate", Plate);
      else if (!string.IsNullOrEmpty(ParentPlate))
        xmlXML.AddTag("LicensePlate", ParentPlate);
      if (Shipment > 0)
        xmlXML.AddTag("Shipment", Shipment);
      xmlXML.AddTag("Container", Container);
      xmlXML.AddTag("LabelCode", LabelCode);
      xmlXML.AddTagYN("LabelCodeOptional", LabelCodeOptional);
      AddExtrasToXML(xmlXML);
      xmlXML.AddHandheld();
      xmlXML.AddEmployee();
      xmlXML.AddTag("LabelCount", LabelCount);
      xmlXML.AddTag("LabelSets", LabelSets);
      xmlXML.AddTag("LabelSequence", LabelSequence);
      xmlXML.AddTag("PrinterCode", GlobalInfo.Info.Printer);
      // The journal is looked up for the current warehouse and is empty with real-time GL.
      xmlXML.AddTag("Journal", Journal(Warehouse));
      xmlXML.AddTag("Reference", Reference);
      xmlXML.AddTag("Notation", Notation);
      xmlXML.Close();
      return PerformPost("EDISCL", xmlXML.XMLString, "<LabelPrint />");
    }
    /// <summary>
    /// Both builders use the current details. Serials follow the sign of Quantity.
    /// </summary>
    public static bool PerformINVTME()
    {
      return PerformPost("INVTME", new XMLString(INVTME_Parameters), new XMLString(INVTME_XMLIn));
    }
    private static string INVTME_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostInvExpenseIssues");
      xmlXML.AddParametersLevel();
      xmlXML.AddIgnoreWarnings(ForceIgnoreWarnings);
      xmlXML.AddApplyIfEntireDocumentValid(true);
      xmlXML.AddValidateOnly(false);
      xmlXML.AddTransactionDate();
      xmlXML.AddTag("PostingPeriod", "C");
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    private static string INVTME_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostInvExpenseIssues");
      xmlXML.AddLevel("Item");
      xmlXML.AddTag("Journal", Journal(Warehouse));
      xmlXML.AddTag("Warehouse", Warehouse);
      xmlXML.AddTag("StockCode", StockCode);
      xmlXML.AddTag("Version", Revision);
      xmlXML.AddTag("Release", Release);
      xmlXML.AddTag("Quantity", Quantity);
      xmlXML.AddTag("UnitOfMeasure", UOM);
      xmlXML.AddTag("Units");
      xmlXML.AddTag("Pieces");
      xmlXML.AddTag("BinLocation", Bin);
      xmlXML.AddTag("Lot", Lot);
      xmlXML.AddTag("FifoBucket", Bucket);
      xmlXML.AddTag("Reference", Reference);
      xmlXML.AddTag("Notation", Notation);
      xmlXML.AddTag("LedgerCode", LedgerCode);
      xmlXML.AddTag("PasswordForLedgerCode");
      AddSerials(xmlXML, Quantity);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Only the parameters are built here. The caller's input is stored in sXMLIn and returned
    /// through Local_XMLIn.
    /// </summary>
    public static bool PerformINVTMA(string XMLIn)
    {
      sXMLIn = XMLIn;
      return PerformPost("INVTMA", new XMLString(INVTMA_Parameters), new XMLString(Local_XMLIn));
    }
    /// <summary>
    /// Builds a single adjustment item from the current details.
    /// </summary>
    public static bool PerformINVTMA()
    {
      return PerformPost("INVTMA", new XMLString(INVTMA_Parameters), new XMLString(INVTMA_XMLIn));
    }
    private static string INVTMA_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostInvAdjustments");
      xmlXML.AddParametersLevel();
      xmlXML.AddIgnoreWarnings(ForceIgnoreWarnings, true);
      xmlXML.AddApplyIfEntireDocumentValid(true);
      xmlXML.AddValidateOnly(false);
      xmlXML.AddTransactionDate();
      // Physical and AdjustExpiredLots come from the details and are sent as Y or N.
      xmlXML.AddTagYN("PhysicalCount", Physical);
      xmlXML.AddTagYN("AdjustExpiredLots", AdjustExpiredLots);
      xmlXML.AddTag("PostingPeriod", "C");
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    private static string INVTMA_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostInvAdjustments");
      xmlXML.AddLevel("Item");
      xmlXML.AddTag("Journal", Journal(Warehouse));
      xmlXML.AddTag("Warehouse", Warehouse);
      xmlXML.AddTag("StockCode", StockCode);
      xmlXML.AddTag("Version", Revision);
      xmlXML.AddTag("Release", Release);
      xmlXML.AddTag("Quantity", Quantity);
      xmlXML.AddTag("UnitOfMeasure", UOM);
      xmlXML.AddTag("Units");
      xmlXML.AddTag("Pieces");
      xmlXML.AddTag("BinLocation", Bin);
      xmlXML.AddTag("Lot", Lot);
      xmlXML.AddTag("FifoBucket", Bucket);
      xmlXML.AddTag("Reference", Reference);
      xmlXML.AddTag("Notation", Notation);
      xmlXML.AddTag("LedgerCode", LedgerCode);
      xmlXML.AddTag("PasswordForLedgerCode");
      AddSerials(xmlXML, Quantity);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Example: eIn without GIT posts INVTMI, eInOut with GIT posts INVTMT, and eOut posts INVTMO
    /// whether GIT is on or off.
    /// </summary>
    public static bool PerformWhseTransfer()
    {
      string BO = null;
      XMLString Parameters = null;
      XMLString XMLIn = null;
      // The business object depends on direction and on goods-in-transit: inbound uses INVTMN with
      // GIT or INVTMI without; outbound uses INVTMO, except in-out with GIT which uses INVTMT.
      if (WhseTransfer == gclsInfo.eWhseTransfer.eIn)
      {
        Parameters = new XMLString(WhseTransferIn_Parameters);
        XMLIn = new XMLString(WhseTransferIn_XMLIn);
        if (GlobalInfo.Info.GIT)
          BO = "INVTMN";
        else
          BO = "INVTMI";
      }
      else
      {
        Parameters = new XMLString(WhseTransferOut_Parameters);
        XMLIn = new XMLString(WhseTransferOut_XMLIn);
        BO = "INVTMO";
        if (WhseTransfer == gclsInfo.eWhseTransfer.eInOut)
        {
          if (GlobalInfo.Info.GIT)
            BO = "INVTMT";
        }
      }
      return PerformPost(BO, Parameters, XMLIn);
    }
    /// <summary>
    /// Chooses the object the same way as the parameterless form, but sends the caller's prepared
    /// input.
    /// </summary>
    public static bool PerformWhseTransfer(string XMLIn)
    {
      sXMLIn = XMLIn;
      string BO = null;
      XMLString Parameters = null;
      if (WhseTransfer == gclsInfo.eWhseTransfer.eIn)
      {
        Parameters = new XMLString(WhseTransferIn_Parameters);
        if (GlobalInfo.Info.GIT)
          BO = "INVTMN";
        else
          BO = "INVTMI";
      }
      else
      {
        Parameters = new XMLString(WhseTransferOut_Parameters);
        BO = "INVTMO";
        if (WhseTransfer == gclsInfo.eWhseTransfer.eInOut)
        {
          if (GlobalInfo.Info.GIT)
            BO = "INVTMT";
        }
      }
      return PerformPost(BO, Parameters, new XMLString(Local_XMLIn));
    }
    /// <summary>
    /// The root element follows GIT only, because inbound transfers never use the in-out form.
    /// </summary>
    private static string WhseTransferIn_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      if (GlobalInfo.Info.GIT)
        xmlXML.AddLevel("PostInvGitWhTransferIn");
      else
        xmlXML.AddLevel("PostInvWhTransferIn");
      xmlXML.AddParametersLevel();
      xmlXML.AddTransactionDate();
      xmlXML.AddIgnoreWarnings(ForceIgnoreWarnings);
      xmlXML.AddApplyIfEntireDocumentValid(true);
      xmlXML.AddValidateOnly(false);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Returns an open builder holding only the root level. The caller adds items with
    /// WhseTransferIn_XMLOut_Item and closes the builder itself.
    /// </summary>
    public static gclsXML WhseTransferOut_XMLIn_Start()
    {
      gclsXML xmlXML = new gclsXML();
      // Root element must match the business object chosen in PerformWhseTransfer, so the same GIT
      // and direction test is repeated.
      if (WhseTransfer == gclsInfo.eWhseTransfer.eInOut && GlobalInfo.Info.GIT)
        xmlXML.AddLevel("PostInvGitWhTransferOut");
      else
        xmlXML.AddLevel("PostInvWhTransferOut");
      return xmlXML;
    }
    /// <summary>
    /// Writes one item with the same tags as WhseTransferOut_XMLIn's item, so several items can
    /// share one root from WhseTransferOut_XMLIn_Start.
    /// </summary>
    public static void WhseTransferIn_XMLOut_Item(gclsXML p)
    {
      p.AddLevel("Item");
      p.AddTag("Journal", Journal(Warehouse));
      p.AddTag("FromWarehouse", Warehouse);
      if (WhseTransfer == gclsInfo.eWhseTransfer.eInOut && GlobalInfo.Info.GIT)
      {
        p.AddTag("GtrReference", Reference);
        p.AddTag("BinLocation", Bin);
      }
      else
      {
        // Immediate and NoDestination are derived from the transfer type, so at most one of them
        // is "Y".
        p.AddTagYN("Immediate", WhseTransfer == gclsInfo.eWhseTransfer.eImmediate);
        p.AddTagYN("NoDestination", WhseTransfer == gclsInfo.eWhseTransfer.eOutND);
        p.AddTag("FromBin", Bin);
        p.AddTag("ToBin", DestinationBin);
        p.AddTag("ToWhJournal", Journal(DestinationWarehouse));
        p.AddTag("Reference", Reference);
        p.AddTag("Notation", Notation);
        p.AddTag("LedgerCode");
        p.AddTag("PasswordForLedgerCode");
      }
      p.AddTag("StockCode", StockCode);
      p.AddTag("Version", Revision);
      p.AddTag("Release", Release);
      p.AddTag("Quantity", Quantity);
      p.AddTag("UnitOfMeasure", UOM);
      p.AddTag("Units");
      p.AddTag("Pieces");
      p.AddTag("ToWarehouse", DestinationWarehouse);
      p.AddTag("Lot", Lot);
      p.AddTag("Notation", Notation);
      AddSerials(p, Quantity);
      p.EndLevel();
    }
    /// <summary>
    /// GIT receipts identify the transfer through the Key level, while plain receipts send stock
    /// and journal details.
    /// </summary>
    private static string WhseTransferIn_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      if (GlobalInfo.Info.GIT)
        xmlXML.AddLevel("PostInvGitWhTransferIn");
      else
        xmlXML.AddLevel("PostInvWhTransferIn");
      xmlXML.AddLevel("Item");
      // GIT receipts are keyed by the transit reference, source, target and line, not by stock
      // code.
      if (GlobalInfo.Info.GIT)
      {
        xmlXML.AddLevel("Key");
        xmlXML.AddTag("GtrReference", Reference);
        xmlXML.AddTag("SourceWarehouse", Warehouse);
        xmlXML.AddTag("TargetWarehouse", DestinationWarehouse);
        xmlXML.AddTag("LineNumber", Line);
        xmlXML.EndLevel();
        xmlXML.AddTag("TargetBin", Bin);
        // For GIT receipts the lot goes in its own level and is left out when empty.
        if (!string.IsNullOrEmpty(Lot))
        {
          xmlXML.AddLevel("Lot");
          xmlXML.AddTag("LotNumber", Lot);
          xmlXML.EndLevel();
        }
        AddSerials(xmlXML, Quantity);
      }
      else
      {
        xmlXML.AddTag("Journal", Journal(Warehouse));
        xmlXML.AddTag("StockCode", StockCode);
        xmlXML.AddTag("Version", Revision);
        xmlXML.AddTag("Release", Release);
        xmlXML.AddTag("UnitOfMeasure", UOM);
        xmlXML.AddTag("Warehouse", Warehouse);
        xmlXML.AddTag("Lot", Lot);
        xmlXML.AddTag("Reference", Reference);
        xmlXML.AddTag("LedgerCode");
        xmlXML.AddTag("Bin", Bin);
      }
      xmlXML.AddTag("Quantity", Quantity);
      xmlXML.AddTag("Units");
      xmlXML.AddTag("Pieces");
      xmlXML.AddTag("PasswordForLedgerCode");
      xmlXML.AddTag("Notation", Notation);
      // GIT receipts already wrote their serials inside the GIT branch, so this call covers the
      // plain case only.
      if (!GlobalInfo.Info.GIT)
        AddSerials(xmlXML, Quantity);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// CreateDestinationWarehouse is always "N", so the destination warehouse must already exist
    /// for the stock code.
    /// </summary>
    private static string WhseTransferOut_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      if (WhseTransfer == gclsInfo.eWhseTransfer.eInOut && GlobalInfo.Info.GIT)
        xmlXML.AddLevel("PostInvGitWhTransferOut");
      else
        xmlXML.AddLevel("PostInvWhTransferOut");
      xmlXML.AddParametersLevel();
      xmlXML.AddTransactionDate();
      xmlXML.AddIgnoreWarnings(ForceIgnoreWarnings);
      xmlXML.AddTag("CreateDestinationWarehouse", "N");
      xmlXML.AddApplyIfEntireDocumentValid(true);
      xmlXML.AddValidateOnly(false);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// The GIT in-out form names the transit reference and one bin, while other transfers name both
    /// bins and both journals.
    /// </summary>
    private static string WhseTransferOut_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      if (WhseTransfer == gclsInfo.eWhseTransfer.eInOut && GlobalInfo.Info.GIT)
        xmlXML.AddLevel("PostInvGitWhTransferOut");
      else
        xmlXML.AddLevel("PostInvWhTransferOut");
      xmlXML.AddLevel("Item");
      xmlXML.AddTag("Journal", Journal(Warehouse));
      xmlXML.AddTag("FromWarehouse", Warehouse);
      if (WhseTransfer == gclsInfo.eWhseTransfer.eInOut && GlobalInfo.Info.GIT)
      {
        // With automatic GIT references the ERP assigns the reference, so none is sent.
        if (!GlobalInfo.Info.GITAuto)
          xmlXML.AddTag("GtrReference", Reference);
        xmlXML.AddTag("BinLocation", Bin);
      }
      else
      {
        xmlXML.AddTagYN("Immediate", WhseTransfer == gclsInfo.eWhseTransfer.eImmediate);
        xmlXML.AddTagYN("NoDestination", WhseTransfer == gclsInfo.eWhseTransfer.eOutND);
        xmlXML.AddTag("FromBin", Bin);
        xmlXML.AddTag("ToBin", DestinationBin);
        xmlXML.AddTag("ToWhJournal", Journal(DestinationWarehouse));
        xmlXML.AddTag("Reference", Reference);
        xmlXML.AddTag("Notation", Notation);
        xmlXML.AddTag("LedgerCode");
        xmlXML.AddTag("PasswordForLedgerCode");
      }
      xmlXML.AddTag("StockCode", StockCode);
      xmlXML.AddTag("Version", Revision);
      xmlXML.AddTag("Release", Release);
      xmlXML.AddTag("Quantity", Quantity);
      xmlXML.AddTag("UnitOfMeasure", UOM);
      xmlXML.AddTag("Units");
      xmlXML.AddTag("Pieces");
      xmlXML.AddTag("ToWarehouse", DestinationWarehouse);
      xmlXML.AddTag("Lot", Lot);
      xmlXML.AddTag("Notation", Notation);
      AddSerials(xmlXML, Quantity);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Uses the current details plus any component lot and serial lists set through LotList and
    /// SerialList.
    /// </summary>
    public static bool PerformBackFlush()
    {
      return PerformPost("INVTBF", new XMLString(INVTBF_Parameters), new XMLString(INVTBF_XMLIn));
    }
    private static string INVTBF_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostInvBackflushing");
      xmlXML.AddParametersLevel();
      xmlXML.AddTransactionDate();
      // Warnings are always ignored here, whatever ForceIgnoreWarnings holds, and
      // ApplyIfEntireDocumentValid is false, unlike most posts.
      xmlXML.AddIgnoreWarnings(true);
      xmlXML.AddValidateOnly(false);
      xmlXML.AddApplyIfEntireDocumentValid(false);
      // "A" backflushes all levels, "S" a single level.
      if (BFLevel)
        xmlXML.AddTag("BackflushLevel", "A");
      else
        xmlXML.AddTag("BackflushLevel", "S");
      // When not issuing from the component's own warehouse, the issue warehouse is named and its
      // journal is sent in ComponentJournal.
      if (BFIssue)
      {
        xmlXML.AddTag("IssueFromComponentWarehouseToUse", "Y");
      }
      else
      {
        xmlXML.AddTag("IssueFromComponentWarehouseToUse", "N");
        xmlXML.AddTag("ComponentWarehouseToIssueFrom", IssueWarehouse);
      }
      xmlXML.AddTag("ExcludeComponentsIfBoughtOut", "N");
      xmlXML.AddTag("IgnoreBomWh", "N");
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    private static string INVTBF_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostInvBackflushing");
      xmlXML.AddLevel("Item");
      // The parent journal comes from Warehouse. The component journal is added only when issuing
      // from IssueWarehouse.
      xmlXML.AddTag("ParentJournal", Journal(Warehouse));
      if (!BFIssue)
        xmlXML.AddTag("ComponentJournal", Journal(IssueWarehouse));
      xmlXML.AddTag("Warehouse", Warehouse);
      xmlXML.AddTag("StockCode", StockCode);
      xmlXML.AddTag("Version", Revision);
      xmlXML.AddTag("Release", Release);
      xmlXML.AddTag("Quantity", Quantity);
      xmlXML.AddTag("UnitOfMeasure", UOM);
      xmlXML.AddTag("Units");
      xmlXML.AddTag("Pieces");
      // Bins and serials follow the shared rules: the Bins block is skipped when the serials
      // already carry their bins.
      AddBins(xmlXML);
      AddSerials(xmlXML, Quantity);
      xmlXML.AddTag("FifoBucket", Bucket);
      xmlXML.AddTag("Lot", Lot);
      xmlXML.AddTag("Reference", Reference);
      xmlXML.AddTag("Notation", Notation);
      xmlXML.AddTag("LedgerCode");
      xmlXML.AddTag("PasswordForLedgerCode");
      if (!string.IsNullOrEmpty(Route))
        xmlXML.AddTag("RouteToUse", Route);
      // Job defaults to "1" when no job is set.
      if (!string.IsNullOrEmpty(Job))
        xmlXML.AddTag("Job", Job);
      else
        xmlXML.AddTag("Job", "1");
      AddComponentDetails(xmlXML);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Every component lot or serial becomes its own ComponentDetails level, even when several
    /// entries share a component.
    /// </summary>
    private static void AddComponentDetails(gclsXML p)
    {
      // Lot and serial details for components come from the lists set through LotList and
      // SerialList; both are cleared by Clear.
      if (lclLotList != null)
      {
        foreach (LSDetail.LotSerialDetail LotInfo in lclLotList.LotList)
        {
          p.AddLevel("ComponentDetails");
          p.AddTag("StockCode", LotInfo.Component);
          p.AddLevel("LotAndSerial");
          p.AddTag("Lot", LotInfo.LSInfo);
          p.AddTag("LotQuantity", LotInfo.Quantity);
          p.EndLevel();
          p.EndLevel();
        }
      }
      // Serial components nest one level deeper than lots, inside a Serials level.
      if (lclSerialList != null)
      {
        foreach (LSDetail.LotSerialDetail SerialInfo in lclSerialList.SerialList)
        {
          p.AddLevel("ComponentDetails");
          p.AddTag("StockCode", SerialInfo.Component);
          p.AddLevel("LotAndSerial");
          p.AddLevel("Serials");
          p.AddTag("SerialNumber", SerialInfo.LSInfo);
          p.AddTag("SerialQuantity", SerialInfo.Quantity);
          p.EndLevel();
          p.EndLevel();
          p.EndLevel();
        }
      }
    }
    /// <summary>
    /// Uses the job issue builders unchanged; only the object name passed to PerformPost differs.
    /// </summary>
    public static bool PerformJobReservation()
    {
      return PerformPost("WIPXXX", new XMLString(WIPTMI_Parameters), new XMLString(WIPTMI_XMLIn));
    }
    public static bool PerformJobIssue()
    {
      return PerformPost("WIPTMI", new XMLString(WIPTMI_Parameters), new XMLString(WIPTMI_XMLIn));
    }
    /// <summary>
    /// Prepared job issue input defaults to auto-depletion on.
    /// </summary>
    public static bool PerformJobIssue(string XMLIn)
    {
      return PerformJobIssue(XMLIn, true);
    }
    /// <summary>
    /// The AutoDeplete flag is stored before posting so WIPTMI_Parameters can read it when
    /// PerformPost runs the builder.
    /// </summary>
    public static bool PerformJobIssue(string XMLIn, bool AutoDeplete)
    {
      sXMLIn = XMLIn;
      bAutoDeplete = AutoDeplete;
      return PerformPost("WIPTMI", new XMLString(WIPTMI_Parameters), new XMLString(Local_XMLIn));
    }
    private static string WIPTMI_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostMaterial");
      xmlXML.AddParametersLevel();
      xmlXML.AddTransactionDate();
      xmlXML.AddTag("PostingPeriod", "C");
      xmlXML.AddIgnoreWarnings(ForceIgnoreWarnings);
      xmlXML.AddApplyIfEntireDocumentValid(true);
      xmlXML.AddValidateOnly(false);
      xmlXML.AddTag("PostFloorStock", "N");
      xmlXML.AddTagYN("AutoDepleteLotsBins", bAutoDeplete);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Fills AlphaLine first, so both the single and the multi builder send the same line text.
    /// </summary>
    private static string WIPTMI_XMLIn()
    {
      // Job lines are sent as text; a numeric line is padded to two digits, so 5 becomes "05".
      if (AlphaLine.Length == 0)
        AlphaLine = Line.ToString("00");
      // When a material list is present it replaces the single stock code entirely.
      if (Material.Count > 0)
        return WIPTMI_XMLIn_Multi();
      else
        return WIPTMI_XMLIn_Single();
    }
    private static string WIPTMI_XMLIn_Single()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostMaterial");
      xmlXML.AddLevel("Item");
      xmlXML.AddTag("Journal", Journal(Warehouse));
      xmlXML.AddTag("Job", Job);
      xmlXML.AddTag("Warehouse", Warehouse);
      xmlXML.AddTag("StockCode", StockCode);
      xmlXML.AddTag("Line", AlphaLine);
      // The issued quantity is written with three decimals.
      xmlXML.AddTag("QtyIssued", Quantity, 3);
      AddBins(xmlXML);
      AddSerials(xmlXML, Quantity);
      xmlXML.AddTag("Lot", Lot);
      xmlXML.AddTag("LotConcession", "Dummy");
      xmlXML.AddTag("Reference", Reference);
      xmlXML.AddTag("Notation", Notation);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Each material entry becomes an Item with its own warehouse and that warehouse's journal,
    /// while all items share Job and the line text.
    /// </summary>
    private static string WIPTMI_XMLIn_Multi()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostMaterial");
      foreach (MaterialInfo Info in Material)
      {
        xmlXML.AddLevel("Item");
        xmlXML.AddTag("Journal", Journal(Info.Whse));
        xmlXML.AddTag("Job", Job);
        xmlXML.AddTag("Warehouse", Info.Whse);
        xmlXML.AddTag("StockCode", Info.Code);
        xmlXML.AddTag("Line", AlphaLine);
        // Lines without a bin are sent with six decimals and no Bins block; lines with a bin use
        // three decimals on both the issue and the bin.
        if (string.IsNullOrEmpty(Info.Bin))
        {
          xmlXML.AddTag("QtyIssued", Info.Quantity, 6);
        }
        else
        {
          xmlXML.AddTag("QtyIssued", Info.Quantity, 3);
          AddBins(xmlXML, Info.Bin, Info.Quantity, 3);
        }
        xmlXML.EndLevel();
      }
      // Reference and Notation are written once, after all items, at the root level.
      xmlXML.AddTag("Reference", Reference);
      xmlXML.AddTag("Notation", Notation);

      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Builds a single labour item from the current details and the scrap list.
    /// </summary>
    public static bool PerformLaborIssue()
    {
      return PerformPost("WIPTLP", new XMLString(WIPTLP_Parameters), new XMLString(WIPTLP_XMLIn));
    }
    public static bool PerformLaborIssue(string XMLIn)
    {
      sXMLIn = XMLIn;
      return PerformPost("WIPTLP", new XMLString(WIPTLP_Parameters), new XMLString(Local_XMLIn));
    }
    private static string WIPTLP_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostLabour");
      xmlXML.AddParametersLevel();
      xmlXML.AddValidateOnly(false);
      xmlXML.AddTag("PostingPeriod", "C");
      xmlXML.AddIgnoreWarnings(true);
      xmlXML.AddTransactionDate();
      // A negative quantity sets UncompleteNonMile; for example, Quantity -3 sends "Y".
      xmlXML.AddTagYN("UncompleteNonMile", (Quantity < 0));
      xmlXML.AddTag("UpdateQtyToMakeWithScrap", "N");
      // Only the parameter extras are added here, after the fixed parameters.
      AddExtrasToParameters(xmlXML);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// With no scrap entries, no scrap tags are written at all.
    /// </summary>
    private static string WIPTLP_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostLabour");
      xmlXML.AddLevel("Item");
      xmlXML.AddTag("Journal", Journal(Warehouse));
      xmlXML.AddTag("Job", Job);
      xmlXML.AddTag("LOperation", Operation);
      xmlXML.AddTag("LWorkCentre", WorkCenter);
      // Cost is sent as the subcontract value, and the times are sent as hours.
      xmlXML.AddTag("SubcontractValue", Cost);
      xmlXML.AddTagYN("OperCompleted", Complete);
      xmlXML.AddTag("LEmployee", Employee);
      xmlXML.AddTag("LWcRateInd", RateIndicator);
      xmlXML.AddTag("LQtyComplete", Quantity);
      xmlXML.AddTag("Reference", Reference);
      xmlXML.AddTag("AdditionalReference", Notation);
      xmlXML.AddTag("LRunTimeHours", Runtime);
      xmlXML.AddTag("LSetUpHours", SetupTime);
      xmlXML.AddTag("LStartupHours", StartupTime);
      xmlXML.AddTag("LTeardownHours", TeardownTime);
      // One scrap entry is sent flat; several are sent as MultipleScrap blocks with their total in
      // LQtyScrapped, e.g. 2 and 3 give 5.
      if (Scrap.Count == 1)
      {
        xmlXML.AddTag("MultipleScrapEntries", "N");
        xmlXML.AddTag("ScrapCode", Scrap[0].Code);
        xmlXML.AddTag("LQtyScrapped", Scrap[0].Quantity);
      }
      else if (Scrap.Count > 1)
      {
        xmlXML.AddTag("MultipleScrapEntries", "Y");
        decimal q = 0;
        foreach (ScrapInfo scrap in Scrap)
        {
          xmlXML.AddLevel("MultipleScrap");
          xmlXML.AddTag("MultipleScrapCode", scrap.Code);
          xmlXML.AddTag("MultipleScrapQty", scrap.Quantity);
          q += scrap.Quantity;
          xmlXML.EndLevel();
        }
        xmlXML.AddTag("LQtyScrapped", q);
      }
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    public static bool PerformJobAllocation()
    {
      return PerformPost("WIPTJM", new XMLString(WIPTJM_Parameters), new XMLString(WIPTJM_XMLIn));
    }
    private static string WIPTJM_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostMaterialAllocations");
      xmlXML.AddParametersLevel();
      xmlXML.AddValidateOnly(false);
      xmlXML.AddIgnoreWarnings(true);
      xmlXML.AddTag("Snapshot", "N");
      xmlXML.AddTag("ActionType", "A");
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Hierarchy must not be null, since its length is read before AddHierarchy runs.
    /// </summary>
    private static string WIPTJM_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostMaterialAllocations");
      // Multiple materials each become their own allocation item on the same job, with six-decimal
      // quantities; a single item uses three.
      if (Material.Count > 0)
      {
        foreach (MaterialInfo Info in Material)
        {
          xmlXML.AddLevel("Item");
          xmlXML.AddTag("Job", Job);
          xmlXML.AddTag("StockCode", Info.Code);
          xmlXML.AddTag("Warehouse", Info.Whse);
          xmlXML.AddTag("QtyReqdType", "T");
          xmlXML.AddTag("QtyReqd", Info.Quantity, 6);
          xmlXML.AddTag("OperationOffset", "1");
          // An empty Hierarchy adds no HierarchyJob level.
          if (Hierarchy.Length > 0)
            AddHierarchy(xmlXML);
          xmlXML.EndLevel();
        }
      }
      else
      {
        xmlXML.AddLevel("Item");
        xmlXML.AddTag("Job", Job);
        xmlXML.AddTag("StockCode", StockCode);
        xmlXML.AddTag("Warehouse", Warehouse);
        xmlXML.AddTag("QtyReqdType", "T");
        xmlXML.AddTag("QtyReqd", Quantity, 3);
        xmlXML.AddTag("OperationOffset", "1");
        if (Hierarchy.Length > 0)
          AddHierarchy(xmlXML);
      }
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Split keeps empty parts, so "A//C" sends an empty Section1 and then Section2 "C".
    /// </summary>
    private static void AddHierarchy(gclsXML p)
    {
      // The hierarchy is split on "/" into a head and up to four sections; extra parts beyond the
      // fifth are ignored, and "A/B" sends only Head and Section1.
      string[] splitHierarchy = Hierarchy.Split('/');
      p.AddLevel("HierarchyJob");
      p.AddTag("Head", splitHierarchy[0]);
      if (splitHierarchy.Length > 1)
        p.AddTag("Section1", splitHierarchy[1]);
      if (splitHierarchy.Length > 2)
        p.AddTag("Section2", splitHierarchy[2]);
      if (splitHierarchy.Length > 3)
        p.AddTag("Section3", splitHierarchy[3]);
      if (splitHierarchy.Length > 4)
        p.AddTag("Section4", splitHierarchy[4]);
      p.EndLevel();
    }
    /// <summary>
    /// Uses the same builders as the advanced transfer, but without the extras setup.
    /// </summary>
    public static bool PerformBinTransfer()
    {
      return PerformPost("INVTMB", new XMLString(INVTMB_Parameters), new XMLString(INVTMB_XMLIn));
    }
    public static bool PerformBinTransfer(string XMLIn)
    {
      sXMLIn = XMLIn;
      return PerformPost("INVTMB", new XMLString(INVTMB_Parameters), new XMLString(Local_XMLIn));
    }
    /// <summary>
    /// The extras added by the setup stay in Extra after the post until Clear or ClearExtra, so a
    /// second call without Clear sends them twice.
    /// </summary>
    public static bool PerformAdvancedBinTransfer(string AllocType, string XMLIn)
    {
      sXMLIn = XMLIn;
      // The extras added here are the only difference from a plain bin transfer; they are written
      // into the parameters.
      SetupAdvancedBinTransfer(AllocType);
      return PerformPost("EDITMB", new XMLString(INVTMB_Parameters), new XMLString(Local_XMLIn));
    }
    public static bool PerformAdvancedBinTransfer(string AllocType)
    {
      SetupAdvancedBinTransfer(AllocType);
      return PerformPost("EDITMB", new XMLString(INVTMB_Parameters), new XMLString(INVTMB_XMLIn));
    }
    /// <summary>
    /// Every advanced transfer also sends the signed-on employee and the device user name as
    /// extras.
    /// </summary>
    private static void SetupAdvancedBinTransfer(string AllocType)
    {
      // Only "E" adds the Method extra; any other AllocType adds nothing for it.
      if (AllocType == "E")
        AddExtra("Method", "Extended");

      // Sales order details are sent only when both order and line are known.
      if (SO.Length > 0 && SOLine.Length > 0)
      {
        AddExtra("SalesOrder", SO);
        AddExtra("SalesOrderLine", SOLine);
      }
      AddExtra("Employee", GlobalInfo.Info.Employee);
      AddExtra("Device", gmdlUtility.DeviceUserName);
    }
    /// <summary>
    /// The extras are written as an Extras level under the root, after the parameters.
    /// </summary>
    private static string INVTMB_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostInvBinTransfers");
      xmlXML.AddParametersLevel();
      xmlXML.AddTransactionDate();
      xmlXML.AddIgnoreWarnings(ForceIgnoreWarnings);
      xmlXML.AddTag("PostingPeriod", "C");
      xmlXML.AddApplyIfEntireDocumentValid(true);
      xmlXML.AddValidateOnly(false);
      // The lot-date warning parameter is only sent to ERP version 7.0 and later.
      if (GlobalInfo.Info.SYSPROVersion >= 7.0m)
        xmlXML.AddTag("WarnIfLotDatesDiffer", "N");

      // Closes the parameters level so the extras land directly under the root, not inside
      // Parameters.
      xmlXML.EndLevel();
      AddExtrasToXML(xmlXML);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// One item moves Quantity of the stock code from Bin to DestinationBin in Warehouse.
    /// </summary>
    private static string INVTMB_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostInvBinTransfers");
      xmlXML.AddLevel("Item");
      xmlXML.AddTag("Journal", Journal(Warehouse));
      xmlXML.AddTag("Warehouse", Warehouse);
      xmlXML.AddTag("StockCode", StockCode);
      xmlXML.AddTag("Version", Revision);
      xmlXML.AddTag("Release", Release);
      xmlXML.AddTag("Quantity", Quantity);
      xmlXML.AddTag("UnitOfMeasure", UOM);
      xmlXML.AddTag("Units");
      xmlXML.AddTag("Pieces");
      xmlXML.AddTag("FromBin", Bin);
      xmlXML.AddTag("ToBin", DestinationBin);
      xmlXML.AddTag("Lot", Lot);
      // The from-bin is passed so that serials carry it when serials are tracked by bin.
      AddSerials(xmlXML, Quantity, Bin);
      xmlXML.AddTag("Reference", Reference);
      xmlXML.AddTag("Notation", Notation);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// The caller's string receives the build reply only when no errors were parsed.
    /// </summary>
    public static bool BuildJobIssue(ref string XMLOut)
    {
      return PerformBuild("WIPRMI", new XMLString(WIPRMI_Parameters), ref XMLOut);
    }
    private static string WIPRMI_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("Build");
      xmlXML.AddParametersLevel();
      xmlXML.AddTag("Job", Job);
      // KitQty already falls back to Quantity when zero, so the else branch is reached only for a
      // negative kit quantity.
      if (KitQty > 0)
        xmlXML.AddTag("KitQuantity", KitQty);
      else
        xmlXML.AddTag("KitQuantity", Quantity);
      xmlXML.AddTagYN("IssueNonStockedMaterial", false);
      xmlXML.AddTagYN("IssueNegativeAllocations", true);
      // These three flags are read from PostDetail directly, because no forwarding properties
      // exist for them.
      xmlXML.AddTagYN("IssueCompletedAllocations", PostDetail.IssueCompletedAllocations);
      xmlXML.AddTagYN("IssueToMaxOutstanding", PostDetail.IssueToMaxOutstanding);
      xmlXML.AddTagYN("ReturnWhenQtyIssueZero", PostDetail.ReturnWhenQtyIssueZero);
      xmlXML.AddTagYN("ReturnValidMaterialsOnly", true);
      xmlXML.AddIgnoreWarnings(true);
      xmlXML.AddTagYN("IncludeFloorStock", false);
      xmlXML.EndLevel();
      xmlXML.AddLevel("Filter");
      xmlXML.AddTagFilterSingle("Operation", Operation);
      xmlXML.EndLevel();
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Same flow as BuildJobIssue, using the labour build object and parameters.
    /// </summary>
    public static bool BuildLaborIssue(ref string XMLOut)
    {
      return PerformBuild("WIPRLI", new XMLString(WIPRLI_Parameters), ref XMLOut);
    }
    private static string WIPRLI_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("Build");
      xmlXML.AddParametersLevel();
      xmlXML.AddTag("Job", Job);
      // Kit quantity falls back to Quantity; before ERP version 7.0 it is sent with two decimals.
      if (KitQty > 0)
        xmlXML.AddTag("KitQuantity", KitQty);
      else if (GlobalInfo.Info.SYSPROVersion < 7.0m)
        xmlXML.AddTag("KitQuantity", Quantity, 2);
      else
        xmlXML.AddTag("KitQuantity", Quantity);
      xmlXML.AddTagYN("IssueSubcontractLabor", IssueSubContractLabor);
      xmlXML.AddIgnoreWarnings(true);
      xmlXML.EndLevel();
      xmlXML.AddLevel("Filter");
      xmlXML.AddTagFilterSingle("Operation", Operation);
      xmlXML.AddTagFilter("Operation", Operation, "S");
      xmlXML.EndLevel();
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    public static bool PerformJobReceipt()
    {
      return PerformJobReceipt("WIPTJR");
    }
    /// <summary>
    /// The object name passed in is kept unless one of the checks below switches it to EDITJR.
    /// </summary>
    public static bool PerformJobReceipt(string BuisnessObject)
    {
      string BO = BuisnessObject;
      // Custom form fields, automatic serials and labels each need the EDITJR object instead of
      // the plain receipt object; any one of them switches it.
      if (CFFClass != null && CFFClass.Valid())
        BO = "EDITJR";
      if (AutoSerial)
        BO = "EDITJR";
      if (Labels)
        BO = "EDITJR";
      return PerformPost(BO, new XMLString(WIPTJR_Parameters), new XMLString(WIPTJR_XMLIn));
    }
    /// <summary>
    /// Passes the details' TransactionDate explicitly, unlike posts that call AddTransactionDate
    /// with no argument.
    /// </summary>
    private static string WIPTJR_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostJobReceipts");
      xmlXML.AddParametersLevel();
      xmlXML.AddTransactionDate(TransactionDate);
      xmlXML.AddIgnoreWarnings(true);
      xmlXML.AddApplyIfEntireDocumentValid(true);
      xmlXML.AddValidateOnly(false);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    private static string WIPTJR_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostJobReceipts");
      xmlXML.AddLevel("Item");
      xmlXML.AddTag("Job", Job);
      // JnlWH, not Warehouse, selects the journal for a receipt.
      xmlXML.AddTag("Journal", Journal(JnlWH, "WIPTJR"));
      // A separate receipt quantity, when set, wins over Quantity.
      if (ReceiptQty > 0)
        xmlXML.AddTag("Quantity", ReceiptQty);
      else
        xmlXML.AddTag("Quantity", Quantity, 3);
      if (!string.IsNullOrEmpty(Basis))
      {
        xmlXML.AddTag("CostBasis", Basis);
        if (Basis == "M")
        {
          xmlXML.AddTag("ReceiptCost", Cost);
          // Distribution values are sent only if one of them is positive, so a manual cost alone
          // is sent without them.
          if (MaterialValue > 0 || LaborValue > 0)
          {
            xmlXML.AddTag("MaterialDistributionValue", MaterialValue);
            xmlXML.AddTag("LaborDistributionValue", LaborValue);
          }
        }
      }
      AddExtrasToXMLIn(xmlXML);
      if (!string.IsNullOrEmpty(Bin))
        xmlXML.AddTag("BinLocation", Bin);
      if (!string.IsNullOrEmpty(Lot))
        xmlXML.AddTag("Lot", Lot);
      // The lot expiry date is always added, whether or not a lot is set.
      xmlXML.AddDate("LotExpiryDate", LotExpiryDate);
      AddSerials(xmlXML, Quantity);
      AddLabels(xmlXML, "Job");
      // Custom form fields are written whenever CFFClass is set, even if Valid returned false.
      if (CFFClass != null)
        CFFClass.AddXML(xmlXML);
      xmlXML.AddTag("Reference", Reference);
      xmlXML.AddTag("Notation", Notation);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    public static bool PerformJobClose()
    {
      return PerformPost("WIPTJC", new XMLString(WIPTJC_Parameters), new XMLString(WIPTJC_XMLIn));
    }
    private static string WIPTJC_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostJobClosure");
      xmlXML.AddParametersLevel();
      xmlXML.AddIgnoreWarnings(true);
      xmlXML.AddTransactionDate(TransactionDate);
      xmlXML.AddTag("PostingPeriod", "C");
      xmlXML.AddTag("TriggerAps", "Y");
      xmlXML.AddTag("IncludeDimensionAnalysis", "N");
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    private static string WIPTJC_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostJobClosure");
      xmlXML.AddLevel("Item");
      xmlXML.AddTag("Job", Job);
      xmlXML.AddTag("Journal", Journal(JnlWH, "WIPTJR"));
      xmlXML.AddTag("Complete", "Y");
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// The action is stored on the details, so it remains set for later posts until Clear.
    /// </summary>
    public static bool PerformJobCreate()
    {
      // Job creation defaults to the add action.
      if (string.IsNullOrEmpty(Action))
        Action = "A";
      return PerformPost("WIPTJB", new XMLString(WIPTJB_Parameters), new XMLString(WIPTJB_XMLIn));
    }
    private static string WIPTJB_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostJob");
      xmlXML.AddParametersLevel();
      xmlXML.AddTag("ActionType", Action);
      xmlXML.AddValidateOnly(false);
      xmlXML.AddApplyIfEntireDocumentValid(true);
      xmlXML.AddIgnoreWarnings(true);
      xmlXML.AddTag("Snapshot", "N");
      xmlXML.AddTag("TriggerAps", "Y");
      xmlXML.AddTag("UseParentWhRoute", "N");
      xmlXML.AddTag("UseParentCompWh", "N");
      xmlXML.AddTag("StatusInProcess", "N");
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// With Job set, only the quantity, the dates and the job are sent. Without it, a new job is
    /// described from stock and order details.
    /// </summary>
    private static string WIPTJB_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostJob");
      xmlXML.AddLevel("Item");
      // A separate job quantity, when set, wins over Quantity.
      if (JobQty > 0)
        xmlXML.AddTag("QtyToMake", JobQty);
      else
        xmlXML.AddTag("QtyToMake", Quantity);
      // Start and delivery dates are both the current local time.
      xmlXML.AddTag("JobStartDate", DateTime.Now);
      xmlXML.AddTag("JobDeliveryDate", DateTime.Now);
      // An existing job is referenced by number; otherwise the job is built from stock, warehouse
      // and order details.
      if (Job.Length > 0)
        xmlXML.AddTag("Job", Job);
      else
      {
        xmlXML.AddTag("StockCode", StockCode);
        xmlXML.AddTag("Warehouse", Warehouse);
        xmlXML.AddTag("UnitOfMeasure", JobCreationUOM);
        xmlXML.AddTag("Customer", Customer);
        xmlXML.AddTag("SalesOrder", SO);
        xmlXML.AddTag("SalesOrderLine", SOLine);
        xmlXML.AddTag("ConfirmedFlag", "Y");
        xmlXML.AddTag("JobClassification", Classification);
        xmlXML.AddTag("Route", Route);
        xmlXML.AddTagYN("IncludeAllocations", IncludeAllocations);
      }
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// The input is built right away, before PerformPost runs the parameter builder.
    /// </summary>
    public static bool PerformReqRequest()
    {
      return PerformPost("PORTRQ", new XMLString(PORTRQ_Parameters), PORTRQ_XMLIn());
    }
    private static string PORTRQ_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostRequisition");
      xmlXML.AddParametersLevel();
      xmlXML.AddTag("AllowNonStockedItems", "N");
      xmlXML.AddTag("AcceptGLCodeforStocked", "N");
      xmlXML.AddIgnoreWarnings(ForceIgnoreWarnings);
      xmlXML.AddTag("ActionType", "A");
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    private static string PORTRQ_XMLIn()
    {
      return PORTRQ_XMLIn(true);
    }
    /// <summary>
    /// The flag allows an item without the root level, matching the receipt batch pattern.
    /// </summary>
    private static string PORTRQ_XMLIn(bool RootLevel)
    {
      gclsXML xmlXML = new gclsXML();
      if (RootLevel)
        xmlXML.AddLevel("PostRequisition");
      xmlXML.AddLevel("Item");
      // The requisition user defaults to the signed-on employee.
      if (!string.IsNullOrEmpty(User))
        xmlXML.AddTag("User", User);
      else
        xmlXML.AddTag("User", GlobalInfo.Info.Employee);
      xmlXML.AddTag("UserPassword", Password);
      xmlXML.AddTag("RequisitionNumber", PO);
      xmlXML.AddTag("Warehouse", Warehouse);
      xmlXML.AddTag("Supplier", Supplier);
      xmlXML.AddTag("StockCode", StockCode);
      xmlXML.AddTag("Quantity", Quantity);
      xmlXML.AddTag("Reason", Reference);
      xmlXML.AddTag("Notes", Notation);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Each call appends one item from the current details, so callers change the details between
    /// calls.
    /// </summary>
    public static void SavePOReceipt()
    {
      // Items are built without the root element so several can be joined into one post.
      sSave = sSave + PORTOR_XMLIn(false);
    }
    /// <summary>
    /// The object name is chosen from the current details even when a saved batch is sent.
    /// </summary>
    public static bool PerformPOReceipt()
    {
      string BO = "PORTOR";
      // A receipt with no warehouse, custom form fields, automatic serials or labels is sent
      // through EDITOR instead of PORTOR.
      if (Warehouse.Length == 0)
        BO = "EDITOR";
      if (CFFClass != null && CFFClass.Valid())
        BO = "EDITOR";
      if (AutoSerial)
        BO = "EDITOR";
      if (Labels)
        BO = "EDITOR";

      // Saved receipts from SavePOReceipt are posted together under one root element; call
      // ClearSave afterwards, as the saved text stays until cleared.
      if (sSave.Length > 0)
        return PerformPost(BO, new XMLString(PORTOR_Parameters), "<PostPurchaseOrderReceipts>" + sSave + "</PostPurchaseOrderReceipts>");
      else
        return PerformPost(BO, new XMLString(PORTOR_Parameters), PORTOR_XMLIn());
    }
    /// <summary>
    /// Accepts only prepared input; the parameters come from WIPTAI_Parameters.
    /// </summary>
    public static bool PerformWIPAccept(string XMLIn)
    {
      sXMLIn = XMLIn;
      return PerformPost("WIPTAI", new XMLString(WIPTAI_Parameters), new XMLString(Local_XMLIn));
    }
    private static string WIPTAI_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostWIPInspectAccept");
      xmlXML.AddParametersLevel();
      xmlXML.AddTransactionDate();
      xmlXML.AddIgnoreWarnings(ForceIgnoreWarnings);
      xmlXML.AddApplyIfEntireDocumentValid(true);
      xmlXML.AddValidateOnly(false);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Always posts PORTOR with the caller's input. The saved batch and the EDITOR conditions are
    /// not checked.
    /// </summary>
    public static bool PerformPOReceipt(string XMLIn)
    {
      sXMLIn = XMLIn;
      return PerformPost("PORTOR", new XMLString(PORTOR_Parameters), new XMLString(Local_XMLIn));
    }
    private static string PORTOR_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostPurchaseOrderReceipts");
      xmlXML.AddParametersLevel();
      xmlXML.AddTransactionDate();
      xmlXML.AddIgnoreWarnings(ForceIgnoreWarnings);
      // DestinationWarehouse is sent as the warehouse for non-stocked items.
      xmlXML.AddTag("NonStockedWhToUse", DestinationWarehouse);
      xmlXML.AddApplyIfEntireDocumentValid(true);
      xmlXML.AddValidateOnly(false);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    private static string PORTOR_XMLIn()
    {
      return PORTOR_XMLIn(true);
    }
    /// <summary>
    /// The item's inner level is ReceiptIntoInspection when Inspection is set, otherwise Receipt,
    /// and the tags below go inside it.
    /// </summary>
    private static string PORTOR_XMLIn(bool RootLevel)
    {
      gclsXML xmlXML = new gclsXML();
      if (RootLevel)
        xmlXML.AddLevel("PostPurchaseOrderReceipts");
      xmlXML.AddLevel("Item");
      if (Inspection)
        xmlXML.AddLevel("ReceiptIntoInspection");
      else
        xmlXML.AddLevel("Receipt");
      // The receipt journal comes from Warehouse and is empty with real-time GL.
      xmlXML.AddTag("Journal", Journal(Warehouse));
      xmlXML.AddTag("PurchaseOrder", PO);
      xmlXML.AddTag("Warehouse", Warehouse);
      xmlXML.AddTag("StockCode", StockCode);
      if (Line > 0)
        xmlXML.AddTag("PurchaseOrderLine", Line);
      xmlXML.AddTag("Quantity", Quantity);
      xmlXML.AddTag("CostBasis", "P");
      xmlXML.AddTag("GRNSource", "1");
      xmlXML.AddTag("Lot", Lot);
      xmlXML.AddTag("LotExpiryDate", LotExpiry);
      AddBins(xmlXML);
      AddSerials(xmlXML, Quantity);
      AddExtrasToXMLIn(xmlXML);
      xmlXML.AddTag("Reference", Reference);
      // Receipts into inspection use Narration instead of Notation.
      if (Inspection)
        xmlXML.AddTag("Narration", Notation);
      else
        xmlXML.AddTag("Notation", Notation);
      AddLabels(xmlXML, "PurchaseOrder");
      // The debit ledger code is written only when LedgerCode is not blank.
      xmlXML.AddTagIfNotBlank("DebitLedgerCode", LedgerCode);
      // Non-merchandise cost is sent only for a non-zero amount, together with its distribution
      // line.
      if (NmAmount != 0)
      {
        xmlXML.AddTag("ApplyCostMultiplier", "Y");
        xmlXML.AddTag("CostMultiplier", string.Empty);
        xmlXML.AddTag("NonMerchandiseCost", NmAmount);
        xmlXML.AddLevel("NonMerchandiseDistribution");
        xmlXML.AddTag("NmReference", NmReference);
        xmlXML.AddTag("NmLedgerCode", NmLedgerCode);
        xmlXML.AddTag("NmSupplier", NmSupplier);
        xmlXML.AddTag("NmAmount", NmAmount);
        xmlXML.EndLevel();
      }
      if (CFFClass != null)
        CFFClass.AddXML(xmlXML);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Queries or updates the default bin of the stock code in Warehouse.
    /// </summary>
    public static bool PerformEDIGSW()
    {
      return PerformPost("EDIGSW", new XMLString(EDIGSW_Parameters), new XMLString(EDIGSW_XMLIn));
    }
    private static string EDIGSW_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("StockWhseInformation");
      xmlXML.AddParametersLevel();
      xmlXML.AddTag("Warehouse", Warehouse);
      xmlXML.AddTag("StockCode", StockCode);
      // A bin given means update the default bin; no bin means only read it. Request is stored so
      // the caller can see which was made.
      Request = Bin.Length != 0 ? "Update" : "Query";
      xmlXML.AddTag("Request", Request);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    private static string EDIGSW_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("StockWhseInformation");
      xmlXML.AddTag("DefaultBin", Bin);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Request is sent as stored, possibly the value left by EDIGSW_Parameters, so set it before
    /// calling.
    /// </summary>
    public static bool PerformEDIGBN()
    {
      return PerformPost("EDIGBN", new XMLString(EDIGBN_Parameters), new XMLString(EDIGBN_XMLIn));
    }
    private static string EDIGBN_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("BinInformation");
      xmlXML.AddParametersLevel();
      xmlXML.AddTag("Warehouse", Warehouse);
      xmlXML.AddTag("Bin", Bin);
      xmlXML.AddTag("Request", Request);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    private static string EDIGBN_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("BinInformation");
      // Notation is sent as the bin's Location.
      xmlXML.AddTag("Location", Notation);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Builds an inventory receipt with UnitCost taken from Cost.
    /// </summary>
    public static bool PerformReceipt()
    {
      return PerformPost("INVTMR", new XMLString(INVTMR_Parameters), new XMLString(INVTMR_XMLIn));
    }
    private static string INVTMR_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostInvReceipts");
      xmlXML.AddParametersLevel();
      xmlXML.AddTransactionDate();
      xmlXML.AddIgnoreWarnings(ForceIgnoreWarnings);
      xmlXML.AddApplyIfEntireDocumentValid(true);
      xmlXML.AddValidateOnly(false);
      xmlXML.AddTag("ManualSerialTransfersAllowed", "N");
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    private static string INVTMR_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostInvReceipts");
      xmlXML.AddLevel("Item");
      xmlXML.AddTag("Journal", Journal(Warehouse));
      xmlXML.AddTag("Warehouse", Warehouse);
      xmlXML.AddTag("StockCode", StockCode);
      xmlXML.AddTag("Version", Revision);
      xmlXML.AddTag("Release", Release);
      xmlXML.AddTag("Quantity", Quantity);
      xmlXML.AddTag("UnitOfMeasure", UOM);
      xmlXML.AddTag("UnitCost", Cost);
      xmlXML.AddTag("Units");
      xmlXML.AddTag("Pieces");
      xmlXML.AddTag("Lot", Lot);
      xmlXML.AddTag("FifoBucket", Bucket);
      // Serials come before the Bins block; when serials carry bins, AddBins writes nothing.
      AddSerials(xmlXML, Quantity, Bin);
      AddBins(xmlXML);
      xmlXML.AddTag("Reference", Reference);
      xmlXML.AddTag("Notation", Notation);
      xmlXML.AddTag("LedgerCode");
      xmlXML.AddTag("PasswordForLedgerCode");
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Only the parameters are built; the prepared count lines come from the caller.
    /// </summary>
    public static bool PerformStockTake(string XMLIn)
    {
      sXMLIn = XMLIn;
      return PerformPost("INVTSC", new XMLString(INVTSC_Parameters), new XMLString(Local_XMLIn));
    }
    public static bool PerformStockTake()
    {
      return PerformPost("INVTSC", new XMLString(INVTSC_Parameters), new XMLString(INVTSC_XMLIn));
    }
    /// <summary>
    /// The Key and Option levels describe the stock take for Warehouse and the create flags from
    /// the details.
    /// </summary>
    private static string INVTSC_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("StockTake");
      xmlXML.AddLevel("Key");
      xmlXML.AddTag("WarehouseCode", Warehouse);
      xmlXML.EndLevel();
      xmlXML.AddLevel("Option");
      xmlXML.AddTagYN("CreateBins", CreateBins);
      xmlXML.AddTagYN("CreateSerials", CreateSerials);
      xmlXML.AddTagYN("CreateLots", CreateLots);
      xmlXML.AddTag("ValidateReturnsAll", "N");
      xmlXML.AddValidateOnly(false);
      xmlXML.AddTag("IgnoreOtherWhsItems", "Y");
      // Ticket numbers are captured only when Ticket is set, and Ticket must not be null.
      xmlXML.AddTagYN("CaptureTicketNumbers", Ticket.Length > 0);
      xmlXML.AddTag("TicketNumbersExist", "N");
      // CaptureReplace picks "R" or "I" as the default capture method; the cycle count builder
      // uses the same choice.
      xmlXML.AddTag("DefaultCaptureMethod", PostDetail.CaptureReplace ? "R" : "I");
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// One count line for the current stock code. Bin is left out when empty.
    /// </summary>
    private static string INVTSC_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("StockTake");
      xmlXML.AddLevel("StockTakeDetail");
      xmlXML.AddLevel("Item");
      xmlXML.AddTag("LineType", "S");
      xmlXML.AddTag("WarehouseCode", Warehouse);
      xmlXML.AddTag("StockCode", StockCode);
      xmlXML.AddTag("QtyCaptured", Quantity);
      if (!string.IsNullOrEmpty(Bin))
        xmlXML.AddTag("Bin", Bin);
      xmlXML.AddTag("Reference", Reference);
      xmlXML.AddTag("Lot", Lot);
      xmlXML.AddTag("Serial", Serial);
      xmlXML.AddTag("Version", Revision);
      xmlXML.AddTag("Release", Release);
      xmlXML.AddTag("TicketNumber", Ticket);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    public static bool PerformEDIGSP()
    {
      return PerformPost("EDIGSP", new XMLString(EDIGSP_Parameters), new XMLString(EDIGSP_XMLIn));
    }
    private static string EDIGSP_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("SerialPurge");
      xmlXML.AddParametersLevel();
      xmlXML.AddTransactionDate();
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    private static string EDIGSP_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("SerialPurge");
      xmlXML.AddTag("Warehouse", Warehouse);
      xmlXML.AddTag("StockCode", StockCode);
      AddSerials(xmlXML, Quantity);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Serials must be a list even when Serial is set, because its Count is read first.
    /// </summary>
    public static bool PerformINVTSR()
    {
      bool rc = false;
      // When no single serial was given the first scanned one is used; with neither the post is
      // skipped and false is returned. Serials must not be null here.
      if (Serial.Length == 0 && Serials.Count > 0)
      {
        SerialInfo Info = new SerialInfo();
        Info = Serials[0];
        Serial = Info.Number;
      }
      if (Serial.Length == 0)
        return rc;
      return PerformPost("INVTSR", new XMLString(INVTSR_Parameters), new XMLString(INVTSR_XMLIn));
    }
    private static string INVTSR_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostInvSerialTransactions");
      xmlXML.AddParametersLevel();
      xmlXML.AddApplyIfEntireDocumentValid(true);
      xmlXML.AddValidateOnly(false);
      // Unlike most posts, both arguments here are false.
      xmlXML.AddIgnoreWarnings(false, false);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    private static string INVTSR_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostInvSerialTransactions");
      xmlXML.AddLevel("Item");
      xmlXML.AddTag("TransactionType", "S");
      xmlXML.AddTag("TransactionCode", "MOVE");
      xmlXML.AddTag("StockCode", StockCode);
      xmlXML.AddTag("SerialNumber", Serial);
      // The destination warehouse and bin replace the source ones when set.
      if (DestinationWarehouse.Length > 0)
        xmlXML.AddTag("Warehouse", DestinationWarehouse);
      else
        xmlXML.AddTag("Warehouse", Warehouse);
      xmlXML.AddTag("Reference", Reference);
      xmlXML.AddTag("Notation", Notation);
      xmlXML.AddTag("Quantity", Quantity);
      if (DestinationBin.Length > 0)
        xmlXML.AddTag("NewLocation", DestinationBin);
      else
        xmlXML.AddTag("NewLocation", Bin);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Releases the shipment held in Shipment, with handheld and employee details.
    /// </summary>
    public static bool PerformEDISRB()
    {
      return PerformPost("EDISRB", new XMLString(EDISRB_Parameters), new XMLString(EDISRB_XMLIn));
    }
    private static string EDISRB_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("ShipmentRelease");
      xmlXML.AddParametersLevel();
      xmlXML.AddApplyIfEntireDocumentValid(true);
      xmlXML.AddValidateOnly(false);
      xmlXML.AddIgnoreWarnings(false);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    private static string EDISRB_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("ShipmentRelease");
      xmlXML.AddLevel("Item");
      xmlXML.AddTag("Shipment", Shipment);
      xmlXML.AddHandheld();
      xmlXML.AddEmployee();
      if (!string.IsNullOrEmpty(Notation))
      {
        xmlXML.AddLevel("Questions");
        // Notation is added through Add, the same call CustomVBS uses for unencoded details,
        // inside a Questions level.
        xmlXML.Add(Notation);
        xmlXML.EndLevel();
      }
      AddExtrasToXML(xmlXML, true);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Sends the shipment and Action, with handheld and employee details.
    /// </summary>
    public static bool PerformEDISLB()
    {
      return PerformPost("EDISLB", new XMLString(EDISLB_Parameters), new XMLString(EDISLB_XMLIn));
    }
    private static string EDISLB_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("ShipmentLoad");
      xmlXML.AddParametersLevel();
      xmlXML.AddApplyIfEntireDocumentValid(true);
      xmlXML.AddValidateOnly(false);
      xmlXML.AddIgnoreWarnings(false);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    private static string EDISLB_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("ShipmentLoad");
      xmlXML.AddLevel("Item");
      xmlXML.AddTag("Shipment", Shipment);
      xmlXML.AddTag("Action", Action);
      xmlXML.AddHandheld();
      xmlXML.AddEmployee();
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Actions other than "Add" go straight to the post without the container check or the quantity
    /// default.
    /// </summary>
    public static bool PerformLPMaster()
    {
      // Adding a plate needs a container and at least one unit; a missing container stops before
      // any post, with the reason in ErrorMessage.
      if (string.IsNullOrEmpty(Action))
        Action = "Add";
      if (Action == "Add")
      {
        if (Container.Length == 0)
        {
          ErrorMessage = "Container Required";
          return false;
        }
        if (Quantity == 0)
          Quantity = 1;
      }
      bool rc = PerformPost("EDILPM", new XMLString(EDILPM_Parameters), new XMLString(EDILPM_XMLIn));
      if (!rc)
        return false;
      if (Action == "Add")
      {
        // The new plate number returned by the add becomes ParentPlate, so following detail posts
        // attach to it.
        XmlNodeList Nodes = XMLReturn.GetElementsByTagName("Plate");
        if (Nodes.Count > 0)
        {
          foreach (XmlNode node in Nodes)
          {
            switch (node.Name)
            {
              case "Plate":
                ParentPlate = node.InnerText;
                gmdlUtility.WriteDebug("Post.PerformLPMaster", ParentPlate);
                break;
            }
          }
        }
      }
      return true;
    }
    /// <summary>
    /// The parameter document carries only the employee and the action.
    /// </summary>
    private static string EDILPM_Parameters()
    {
      gclsXML xmlXML = new gclsXML("LicensePlateMaster");
      xmlXML.AddEmployee();
      xmlXML.AddTag("Action", Action);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// PlateList must be a list for the Hold, UnHold and Status actions.
    /// </summary>
    private static string EDILPM_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("LicensePlateMaster");
      // Hold, UnHold and Status act on every plate in PlateList and send only the plate numbers.
      if (Action == "Hold" || Action == "UnHold" || Action == "Status")
      {
        foreach (PlateInfo plate in PlateList)
        {
          xmlXML.AddLevel("LicensePlate");
          xmlXML.AddTag("Plate", plate.Plate);
          AddExtrasToXMLIn(xmlXML);
          xmlXML.EndLevel();
        }
        xmlXML.Close();
        return xmlXML.XMLString;
      }

      xmlXML.AddLevel("LicensePlate");
      // ParentPlate is preferred over Plate when both are set.
      if (!string.IsNullOrEmpty(ParentPlate))
        xmlXML.AddTag("Plate", ParentPlate);
      else if (!string.IsNullOrEmpty(Plate))
        xmlXML.AddTag("Plate", Plate);
      // Take sends only the plate number.
      if (Action != "Take")
      {
        xmlXML.AddTag("Container", Container);
        // PartialPick sends the quantity as PickQuantity.
        if (Action == "PartialPick")
          xmlXML.AddTag("PickQuantity", Quantity);
        else
          xmlXML.AddTag("Quantity", Quantity);
        xmlXML.AddTag("Shipment", Shipment);
        xmlXML.AddTag("Job", Job);
        xmlXML.AddTag("Operation", Operation);
        xmlXML.AddTag("SalesOrder", SO);
        xmlXML.AddTag("SalesOrderLine", SOLine);
        xmlXML.AddTag("PurchaseOrder", PO);
        xmlXML.AddTag("Warehouse", Warehouse);
        xmlXML.AddTag("Bin", Bin);
        xmlXML.AddTag("Weight", Weight);
        xmlXML.AddTag("Location", string.Empty);
        xmlXML.AddTag("Status", Status);
        xmlXML.AddTag("User1", LPMasterUser1);
        xmlXML.AddTag("User2", LPMasterUser2);
        xmlXML.AddTag("User3", LPMasterUser3);
        xmlXML.AddTag("User4", LPMasterUser4);
        xmlXML.AddTag("User5", LPMasterUser5);
        AddExtrasToXML(xmlXML);
        AddExtrasToXMLIn(xmlXML);
      }
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Builds one back order release line from the current details.
    /// </summary>
    public static bool PerformSOAllocations()
    {
      return PerformPost("SORTBO", new XMLString(SORTBO_Parameters), new XMLString(SORTBO_XMLIn));
    }
    private static string SORTBO_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostSorBackOrderRelease");
      xmlXML.AddParametersLevel();
      xmlXML.AddIgnoreWarnings(false);
      xmlXML.AddValidateOnly(false);
      xmlXML.AddApplyIfEntireDocumentValid(true);
      xmlXML.AddTagYN("AddQuantityToBatchSerial", false);
      // bResult is true exactly when Bin is non-empty.
      bool bResult = false;
      // Auto-depletion is ignored when a bin is given, since the bin then names where the stock
      // comes from.
      if (!string.IsNullOrEmpty(Bin))
        bResult = true;
      xmlXML.AddTagYN("IgnoreAutoDepletion", bResult);
      xmlXML.AddTag("ShipKitFromDefaultBin", "N");
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// The Bins block uses the same rules as other posts, and is skipped when serials carry bins.
    /// </summary>
    private static string SORTBO_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostSorBackOrderRelease");
      xmlXML.AddLevel("Item");
      xmlXML.AddTag("SalesOrder", SO);
      xmlXML.AddTag("SalesOrderLine", SOLine);
      xmlXML.AddTag("Quantity", Quantity);
      xmlXML.AddTag("Lot", Lot);
      xmlXML.AddTag("OrderStatus", "N");
      AddSerials(xmlXML, Quantity);
      AddBins(xmlXML);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// The action is stored on the details, so a flipped "Remove" remains set after the post until
    /// Clear.
    /// </summary>
    public static bool PerformLPDetail()
    {
      if (string.IsNullOrEmpty(Action))
        Action = "Add";
      // A negative add is turned into a remove of the positive quantity; the signed value is saved
      // so PerformPost can restore Quantity afterwards and the caller sees the value it set.
      if (Action == "Add" & Quantity < 0)
      {
        Action = "Remove";
        lclSavedQuantity = Quantity;
        Quantity = -Quantity;
      }
      // Quantity is restored by PerformPost after the post, not here.
      return PerformPost("EDILPD", new XMLString(EDILPD_Parameters), new XMLString(EDILPD_XMLIn));
    }
    /// <summary>
    /// Both parameter and input extras are written into the parameter document.
    /// </summary>
    private static string EDILPD_Parameters()
    {
      gclsXML xmlXML = new gclsXML("LicensePlateDetail");
      xmlXML.AddEmployee();
      xmlXML.AddTag("Action", Action);
      AddExtrasToParameters(xmlXML);
      AddExtrasToXMLIn(xmlXML);
      xmlXML.AddTag("Return", "Count");
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Serials and PlateList must both be lists, since their counts are read.
    /// </summary>
    private static string EDILPD_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("LicensePlateDetail");
      xmlXML.AddLevel("LicensePlate");
      xmlXML.AddTag("ParentPlate", ParentPlate);
      // Transfer names the current plate, while Issue and NegativeIssue name the job.
      switch (Action)
      {
        case "Transfer":
          xmlXML.AddTag("CurrentPlate", Plate);
          break;
        case "Issue":
          xmlXML.AddTag("Job", Job);
          break;
        case "NegativeIssue":
          xmlXML.AddTag("Job", Job);
          break;
      }
      // With no plate list, each scanned serial becomes its own item; otherwise one item holds
      // either the plate or the stock details.
      if (PlateList.Count == 0)
      {
        if (Serials.Count > 0)
        {
          foreach (SerialInfo Info in Serials)
          {
            xmlXML.AddLevel("Item");
            xmlXML.AddTag("StockCode", StockCode);
            xmlXML.AddTag("Weight", Weight);
            xmlXML.AddTag("Quantity", Info.Quantity);
            xmlXML.AddTag("Serial", Info.Number);
            xmlXML.AddTag("Lot", Lot);
            AddLPDetailUserToXML(xmlXML);
            AddExtrasToXML(xmlXML);
            xmlXML.EndLevel();
          }
        }
        else
        {
          xmlXML.AddLevel("Item");
          // PlateList is empty in this branch, so only Plate decides between plate and stock
          // fields.
          if (Plate.Length > 0 || PlateList.Count > 0)
            xmlXML.AddTag("Plate", Plate);
          else
          {
            xmlXML.AddTag("StockCode", StockCode);
            xmlXML.AddTag("Weight", Weight);
            xmlXML.AddTag("Quantity", Quantity);
            xmlXML.AddTag("Serial", Serial);
            xmlXML.AddTag("Lot", Lot);
          }
          AddLPDetailUserToXML(xmlXML);
          AddExtrasToXML(xmlXML);
          xmlXML.EndLevel();
        }
      }
      else
      {
        // Each plate-list entry is either a nested plate or a stock line, decided by whether Plate
        // is blank.
        foreach (PlateInfo Info in PlateList)
        {
          xmlXML.AddLevel("Item");
          xmlXML.AddTagIfNotBlank("Action", Info.Action);
          if (string.IsNullOrEmpty(Info.Plate))
          {
            xmlXML.AddTag("StockCode", Info.StockCode);
            xmlXML.AddTag("Quantity", Info.Quantity);
            xmlXML.AddTag("Serial", Info.Serial);
            xmlXML.AddTag("Lot", Info.Lot);
            xmlXML.AddTag("User1", Info.DetailUser1);
            xmlXML.AddTag("User2", Info.DetailUser2);
            xmlXML.AddTag("User3", Info.DetailUser3);
            xmlXML.AddTag("User4", Info.DetailUser4);
            xmlXML.AddTag("User5", Info.DetailUser5);
          }
          else
            xmlXML.AddTag("Plate", Info.Plate);
          xmlXML.EndLevel();
        }
      }
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    private static void AddLPDetailUserToXML(gclsXML p)
    {
      p.AddTag("User1", LPDetailUser1);
      p.AddTag("User2", LPDetailUser2);
      p.AddTag("User3", LPDetailUser3);
      p.AddTag("User4", LPDetailUser4);
      p.AddTag("User5", LPDetailUser5);
    }
    /// <summary>
    /// Sends Plate, Shipment and ToCompany, with the employee in the parameters.
    /// </summary>
    public static bool PerformLPTransfer()
    {
      return PerformPost("EDILPT", new XMLString(EDILPT_Parameters), new XMLString(EDILPT_XMLIn));
    }
    private static string EDILPT_Parameters()
    {
      gclsXML xmlXML = new gclsXML("LicenseTransfer");
      xmlXML.AddEmployee();
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// No Item level is used; the three tags go directly under the root.
    /// </summary>
    private static string EDILPT_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("LicensePlateTransfer");
      xmlXML.AddTag("Plate", Plate);
      xmlXML.AddTag("Shipment", Shipment);
      xmlXML.AddTag("Company", ToCompany);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Only the parameters are built; the caller's input sets the selection.
    /// </summary>
    public static bool PerformSelectStockTake(string XMLIn)
    {
      sXMLIn = XMLIn;
      return PerformPost("INVT60", new XMLString(INVT60_Parameters), new XMLString(Local_XMLIn));
    }
    public static bool PerformSelectStockTake()
    {
      return PerformPost("INVT60", new XMLString(INVT60_Parameters), new XMLString(INVT60_XMLIn));
    }
    private static string INVT60_Parameters()
    {
      gclsXML xmlXML = new gclsXML("PostSelectStockTake");
      xmlXML.AddParametersLevel();
      xmlXML.AddIgnoreWarnings(true);
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Warehouse, StockCode and Bin narrow the selection, while the other filters are written
    /// without values.
    /// </summary>
    private static string INVT60_XMLIn()
    {
      gclsXML xmlXML = new gclsXML("PostSelectStockTake");
      xmlXML.AddLevel("Options");
      xmlXML.AddTagYN("IncludeZeroQuantitiesOnHand", true);
      xmlXML.AddTagYN("ReturnSelectedStockCodes", false);
      xmlXML.EndLevel();
      xmlXML.AddLevel("Filter");

      xmlXML.AddTagFilterSingle("Warehouse", Warehouse);
      xmlXML.AddTagFilterSingle("StockCode", StockCode);
      xmlXML.AddTagFilter("Supplier");
      xmlXML.AddTagFilterSingle("Bin", Bin);
      xmlXML.AddTagFilter("ProductClass");
      xmlXML.AddTagFilter("CycleCount");
      xmlXML.AddTagFilter("UnitOfMeasure");
      xmlXML.AddTagFilter("AMCClass");
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    public static bool PerformSelectCycleCounting()
    {
      return false;
    }
    /// <summary>
    /// Captures one count against the cycle count named in CycleCount.
    /// </summary>
    public static bool PerformCycleCounting()
    {
      return PerformPost("INVTCR", new XMLString(INVTCR_Parameters), new XMLString(INVTCR_XMLIn));
    }
    private static string INVTCR_Parameters()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostCycleCountCapture");
      xmlXML.AddLevel("Key");
      xmlXML.AddTag("CycleCount", CycleCount);
      xmlXML.EndLevel();
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// Bin is written only when it is set.
    /// </summary>
    private static string INVTCR_XMLIn()
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("PostCycleCountCapture");
      xmlXML.AddLevel("Item");
      xmlXML.AddTag("WarehouseCode", Warehouse);
      xmlXML.AddTag("StockCode", StockCode);
      xmlXML.AddTag("QtyCaptured", Quantity);
      if (!string.IsNullOrEmpty(Bin))
        xmlXML.AddTag("Bin", Bin);
      xmlXML.AddTag("Reference", Reference);
      xmlXML.AddTag("Lot", Lot);
      xmlXML.AddTag("Serial", Serial);
      xmlXML.AddTag("Version", Revision);
      xmlXML.AddTag("Release", Release);
      // The action letter follows CaptureReplace, as in the stock take parameters.
      xmlXML.AddTag("Action", PostDetail.CaptureReplace ? "R" : "I");
      xmlXML.Close();
      return xmlXML.XMLString;
    }
    /// <summary>
    /// On success the found bucket and cost are written into the details, so the next post sends
    /// them.
    /// </summary>
    public static bool PerformBucketQuery()
    {
      // The FIFO/LIFO bucket is looked up by lot, or by serial when there is no lot; with neither
      // there is nothing to look up and true is returned without a query.
      string Key = Lot;
      if (Key.Length == 0)
        Key = Serial;
      if (Key.Length == 0)
        return true;

      gclsXML xmlXML = new gclsXML("FifoLifoQuery");
      xmlXML.AddLevel("Item");
      xmlXML.AddTag("Warehouse", Warehouse);
      xmlXML.AddTag("StockCode", StockCode);
      xmlXML.AddTag("LotSerial", Key);
      xmlXML.Close();
      // The query goes directly through the ERP layer, not PerformPost, so no error maps, result
      // files or journals change.
      string xmlOut = GlobalInfo.SYSPRO.Query("EDIQFL", xmlXML.XMLString);
      ScriptDoc = new XmlDocument();
      if (xmlOut.Length == 0)
      {
        errMsg = GlobalInfo.SYSPRO.ErrorString;
        if (errMsg.Length == 0)
          errMsg = "No information returned from FIFO/LIFO Bucket query";
        return false;
      }
      try
      {
        ScriptDoc.Load(new StringReader(xmlOut));
      }
      catch (Exception ex)
      {
        errMsg = ex.Message;
        return false;
      }

      // The XPath paths start at the FifoLifoQuery root, unlike the script readers, which use the
      // CustomValidation root.
      string sStatus = GenericText(ScriptDoc, "FifoLifoQuery/Status", string.Empty);
      // Only a "Found" status sets Bucket and Cost; any other status leaves them unchanged and
      // reports an error.
      if (sStatus == "Found")
      {
        Bucket = GenericText(ScriptDoc, "FifoLifoQuery/Bucket", string.Empty);
        Cost = GenericDecimal(ScriptDoc, "FifoLifoQuery/Cost", 0);
        return true;
      }
      else
      {
        errMsg = "No information found during FIFO/LIFO Bucket query";
        return false;
      }
    }
    /// <summary>
    /// The numeric value is the action number sent to scripts and used in the info key: None is 0,
    /// OnVerify 1, AfterPost 2 and Setup 3.
    /// </summary>
    public enum ScriptAction
    {
      None,
      OnVerify,
      AfterPost,
      Setup
    }
    /// <summary>
    /// NoScript means no script is active, and Message is returned for an unrecognised status.
    /// </summary>
    public enum ScriptActionResponse
    {
      NoScript,
      Success,
      Message,
      Problem,
      Warning,
      Notice,
      EndPost,
      WarnReturn,
      Password
    }
    /// <summary>
    /// The default progress text is "Validating", and no function name is sent.
    /// </summary>
    public static ScriptActionResponse PerformAction(ScriptAction Action)
    {
      return PerformAction(Action, "Validating", string.Empty);
    }
    public static ScriptActionResponse PerformAction(ScriptAction Action, string Message)
    {
      return PerformAction(Action, Message, string.Empty);
    }
    /// <summary>
    /// On Success the reply may have changed many posting fields, so callers should re-read the
    /// details before posting.
    /// </summary>
    public static ScriptActionResponse PerformAction(ScriptAction Action, string Message, string Function)
    {
      // Scripted actions run only when the program's info record for this action, keyed by the
      // action number padded to five digits (OnVerify becomes "00001"), is set to "Active".
      // ScriptAction.None skips this check and always runs.
      if (Action != ScriptAction.None && GlobalInfo.Info.FindInfoString("Script", ((int)Action).ToString().PadLeft(5, '0'), GlobalInfo.gblProgram) != "Active")
        return ScriptActionResponse.NoScript;
      GlobalInfo.gblMessage.ShowMessage(Message);
      string RetBO = string.Empty;
      sXMLOut = string.Empty;
      sXMLOut = CustomValidation(Function, Action);
      // Scripts may chain business-object calls: while the reply names a BusinessObject, that
      // object is posted or queried with the XMLIn the script supplied, and the result is fed back
      // to the script through CustomValidation. The loop ends only when a reply carries no
      // BusinessObject.
      do
      {
        GlobalInfo.gblMessage.HideMessage();
        // ScriptDoc is replaced on every pass, so the status and fields read after the loop come
        // from the final reply.
        ScriptDoc = new XmlDocument();
        if (sXMLOut.Length == 0)
        {
          errMsg = GlobalInfo.SYSPRO.ErrorString;
          if (errMsg.Length == 0)
            errMsg = "No information returned from script";
          return ScriptActionResponse.Problem;
        }

        try
        {
          ScriptDoc.Load(new StringReader(sXMLOut));
        }
        catch (Exception ex)
        {
          errMsg = ex.Message;
          return ScriptActionResponse.Problem;
        }

        // An empty BusinessObject ends the loop after this pass.
        RetBO = ScriptText(ScriptDoc, "BusinessObject", string.Empty);
        if (!string.IsNullOrEmpty(RetBO))
        {
          // Method defaults to Post. Any other method name leaves sXMLOut as the script reply,
          // which is then sent back to the script.
          string BOMethod = ScriptText(ScriptDoc, "Method", "Post");
          string ValFunction = ScriptText(ScriptDoc, "Function", string.Empty);
          // The script's XMLIn is stored in sXMLIn and used for both the post and the query.
          sXMLIn = ScriptText(ScriptDoc, "XMLIn", string.Empty);
          switch (BOMethod.ToLower())
          {
            case "post":
              sXMLParameters = ScriptText(ScriptDoc, "XMLParameters", string.Empty);
              sXMLOut = GlobalInfo.SYSPRO.Post(RetBO, sXMLParameters, sXMLIn);
              break;
            case "query":
              sXMLOut = GlobalInfo.SYSPRO.Query(RetBO, sXMLIn);
              break;
          }
          sXMLOut = CustomValidation(ValFunction, Action);
        }
      } while (!(string.IsNullOrEmpty(RetBO)));

      // The message is read for every status; an unknown status returns Message so the caller
      // shows errMsg.
      errMsg = ScriptText(ScriptDoc, "Message", string.Empty);
      // A reply without a Status tag counts as success.
      string Status = ScriptText(ScriptDoc, "Status", "Success");
      switch (Status.ToLower())
      {
        case "warning":
          return ScriptActionResponse.Warning;
        // Only a success reply may change the posting fields; each field keeps its current value
        // when the script leaves its tag out.
        case "success":
        {
          // Bin goes through the Bin setter, so a scripted bin is trimmed and translated like a
          // typed one.
          Lot = ScriptText(ScriptDoc, "Lot", Lot);
          Bin = ScriptText(ScriptDoc, "Bin", Bin);
          Classification = ScriptText(ScriptDoc, "Class", Classification);
          Route = ScriptText(ScriptDoc, "Route", Route);
          Ticket = ScriptText(ScriptDoc, "Ticket", Ticket);
          LedgerCode = ScriptText(ScriptDoc, "LedgerCode", LedgerCode);
          Quantity = ScriptDecimal(ScriptDoc, "Quantity", Quantity);
          JobQty = ScriptDecimal(ScriptDoc, "JobQty", JobQty);
          KitQty = ScriptDecimal(ScriptDoc, "KitQty", KitQty);
          ReceiptQty = ScriptDecimal(ScriptDoc, "ReceiptQty", ReceiptQty);
          // The script's ReceiptCost tag sets Cost.
          Cost = ScriptDecimal(ScriptDoc, "ReceiptCost", Cost);
          MaterialValue = ScriptDecimal(ScriptDoc, "MaterialValue", MaterialValue);
          LaborValue = ScriptDecimal(ScriptDoc, "LaborValue", LaborValue);
          TransactionDate = ScriptDate(ScriptDoc, "TransactionDate", TransactionDate);
          LotExpiryDate = ScriptDate(ScriptDoc, "LotExpiryDate", LotExpiryDate);
          NmReference = ScriptText(ScriptDoc, "NmReference", NmReference);
          NmLedgerCode = ScriptText(ScriptDoc, "NmLedgerCode", NmLedgerCode);
          NmSupplier = ScriptText(ScriptDoc, "NmSupplier", NmSupplier);
          NmAmount = ScriptDecimal(ScriptDoc, "NmAmount", NmAmount);
          LPMasterUser1 = ScriptText(ScriptDoc, "LPMasterUser1", LPMasterUser1);
          LPMasterUser2 = ScriptText(ScriptDoc, "LPMasterUser2", LPMasterUser2);
          LPMasterUser3 = ScriptText(ScriptDoc, "LPMasterUser3", LPMasterUser3);
          LPMasterUser4 = ScriptText(ScriptDoc, "LPMasterUser4", LPMasterUser4);
          LPMasterUser5 = ScriptText(ScriptDoc, "LPMasterUser5", LPMasterUser5);
          LPDetailUser1 = ScriptText(ScriptDoc, "LPDetailUser1", LPDetailUser1);
          LPDetailUser2 = ScriptText(ScriptDoc, "LPDetailUser2", LPDetailUser2);
          LPDetailUser3 = ScriptText(ScriptDoc, "LPDetailUser3", LPDetailUser3);
          LPDetailUser4 = ScriptText(ScriptDoc, "LPDetailUser4", LPDetailUser4);
          LPDetailUser5 = ScriptText(ScriptDoc, "LPDetailUser5", LPDetailUser5);
          // Material tags are searched anywhere in the reply, not only under the root.
          XmlNodeList objMaterial = ScriptDoc.GetElementsByTagName("Material");
          // A script that returns any Material nodes replaces the whole material list.
          if (objMaterial.Count > 0)
          {
            Material.Clear();
            foreach (XmlNode node in objMaterial)
              ScriptMaterial(node);
          }
          return ScriptActionResponse.Success;
        }
        case "notice":
          return ScriptActionResponse.Notice;
        case "endpost":
          return ScriptActionResponse.EndPost;
        case "warnreturn":
          return ScriptActionResponse.WarnReturn;
        // The script's password, if any, is kept so the caller can retry with it.
        case "password":
          Password = ScriptText(ScriptDoc, "Password", Password);
          return ScriptActionResponse.Password;
      }
      return ScriptActionResponse.Message;
    }
    /// <summary>
    /// Fields the script leaves out stay at their defaults: null text and zero quantity.
    /// </summary>
    private static void ScriptMaterial(XmlNode Node)
    {
      MaterialInfo Material = new MaterialInfo();
      // Only element children are expected; a non-element child such as a comment throws the cast.
      // A non-numeric quantity throws too.
      foreach (XmlElement child in Node.ChildNodes)
      {
        switch (child.Name)
        {
          case "StockCode":
            Material.Code = child.InnerText;
            break;
          case "Bin":
            Material.Bin = child.InnerText;
            break;
          case "Warehouse":
            Material.Whse = child.InnerText;
            break;
          case "Quantity":
            Material.Quantity = System.Convert.ToDecimal(child.InnerText);
            break;
        }
      }
      Post.Material.Add(Material);
    }
    /// <summary>
    /// One material line: quantity, stock code, bin and warehouse.
    /// </summary>
    public struct MaterialInfo
    {
      public decimal Quantity;
      public string Code;
      public string Bin;
      public string Whse;
    }
    /// <summary>
    /// An entry with Plate set is sent as a nested plate; otherwise its stock fields and user
    /// values are sent.
    /// </summary>
    public struct PlateInfo
    {
      public string Plate;
      public string StockCode;
      public decimal Quantity;
      public string Lot;
      public string Serial;
      public string Action;
      public string DetailUser1;
      public string DetailUser2;
      public string DetailUser3;
      public string DetailUser4;
      public string DetailUser5;
    }
    /// <summary>
    /// Serial number and its positive quantity; AddSerials applies the sign.
    /// </summary>
    public struct SerialInfo
    {
      public string Number;
      public decimal Quantity;
    }
    /// <summary>
    /// Takes an XPath from the document root. Any lookup error is swallowed and the default is
    /// returned.
    /// </summary>
    private static string GenericText(XmlDocument ScriptDoc, string Tag, string IfBlank)
    {
      string sRet = IfBlank;
      try
      {
        XmlNode node = ScriptDoc.SelectSingleNode(Tag);
        if (node != null)
          sRet = node.InnerText;
      }
      catch
      {
      }
      return sRet;
    }
    /// <summary>
    /// An empty or non-numeric value keeps the default, as in ScriptDecimal.
    /// </summary>
    private static decimal GenericDecimal(XmlDocument ScriptDoc, string Tag, decimal IfZero)
    {
      decimal dRet = IfZero;
      try
      {
        XmlNode node = ScriptDoc.SelectSingleNode(Tag);
        if (node != null && node.InnerText.Length > 0)
        {
          try
          {
            dRet = System.Convert.ToDecimal(node.InnerText);
          }
          catch
          {
          }
        }
      }
      catch
      {
      }
      return dRet;
    }
    /// <summary>
    /// Script replies are read under the CustomValidation root; a missing tag keeps the default,
    /// while an empty tag returns empty text.
    /// </summary>
    private static string ScriptText(XmlDocument ScriptDoc, string Tag, string IfBlank)
    {
      string sRet = IfBlank;
      try
      {
        XmlNode node = ScriptDoc.SelectSingleNode("CustomValidation/" + Tag);
        if (node != null)
          sRet = node.InnerText;
      }
      catch
      {
      }
      return sRet;
    }
    /// <summary>
    /// An empty or non-numeric value keeps the default instead of zero.
    /// </summary>
    private static decimal ScriptDecimal(XmlDocument ScriptDoc, string Tag, decimal IfZero)
    {
      decimal dRet = IfZero;
      try
      {
        XmlNode node = ScriptDoc.SelectSingleNode("CustomValidation/" + Tag);
        if (node != null && node.InnerText.Length > 0)
        {
          try
          {
            dRet = System.Convert.ToDecimal(node.InnerText);
          }
          catch
          {
          }
        }
      }
      catch
      {
      }
      return dRet;
    }
    /// <summary>
    /// An unparseable date keeps the default.
    /// </summary>
    private static DateTime ScriptDate(XmlDocument ScriptDoc, string Tag, DateTime IfBlank)
    {
      DateTime dtRet = IfBlank;
      try
      {
        XmlNode node = ScriptDoc.SelectSingleNode("CustomValidation/" + Tag);
        if (node != null && node.InnerText.Length > 0)
        {
          try
          {
            dtRet = System.Convert.ToDateTime(node.InnerText);
          }
          catch
          {
          }
        }
      }
      catch
      {
      }
      return dtRet;
    }
    /// <summary>
    /// Sends no details and uses the text "Validating".
    /// </summary>
    public static bool PerformCustom(string VBSFunction)
    {
      return PerformCustom(VBSFunction, string.Empty, true, "Validating");
    }
    public static bool PerformCustom(string VBSFunction, string Details)
    {
      return PerformCustom(VBSFunction, Details, true, "Validating");
    }
    public static bool PerformCustom(string VBSFunction, string Details, string Message)
    {
      return PerformCustom(VBSFunction, Details, true, Message);
    }
    /// <summary>
    /// Returns true only when the reply's first Status is exactly "Success". errMsg holds the
    /// reply's first Message, or the failure text.
    /// </summary>
    public static bool PerformCustom(string VBSFunction, string Details, bool Encode, string Message)
    {
      GlobalInfo.gblMessage.ShowMessage(Message);
      // Without details the standard validation request is sent; with details the script gets them
      // either escaped as text or, with Encode false, inserted as raw XML.
      if (Details.Length == 0)
        sXMLOut = CustomValidation(VBSFunction);
      else
        sXMLOut = CustomVBS(VBSFunction, Details, Encode);
      GlobalInfo.gblMessage.HideMessage();
      if (sXMLOut.Length == 0)
      {
        errMsg = GlobalInfo.SYSPRO.ErrorString;
        return false;
      }

      XMLDoc = new XmlDocument();
      try
      {
        XMLDoc.Load(new StringReader(sXMLOut));
      }
      catch (Exception e)
      {
        errMsg = e.Message;
        return false;
      }
      // XMLDoc now holds the script reply, so GetTag reads it until the next post.
      XmlNodeList messages = null;

      errMsg = string.Empty;
      messages = XMLDoc.GetElementsByTagName("Message");
      if (messages.Count > 0)
        errMsg = messages.Item(0).InnerText;

      // An HTML block in the reply replaces sXMLOut so the caller can display it.
      messages = XMLDoc.GetElementsByTagName("HTML");
      // The caller then reads the HTML through XMLOut instead of the raw reply.
      if (messages.Count > 0)
        sXMLOut = messages.Item(0).OuterXml;

      messages = XMLDoc.GetElementsByTagName("Status");
      // A reply without Status counts as failure; only the exact text "Success" passes.
      if (messages.Count == 0)
      {
        errMsg = "Invalid status returned";
        return false;
      }
      return (messages.Item(0).InnerText == "Success");
    }
    /// <summary>
    /// Sends only identity, function and extras, with no action numbers.
    /// </summary>
    public static string CustomValidation(string VBSFunction)
    {
      return CustomValidation(VBSFunction, ScriptAction.None);
    }
    /// <summary>
    /// Returns the raw script reply. An empty string means the logon or the query failed.
    /// </summary>
    public static string CustomValidation(string VBSFunction, ScriptAction Action)
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("CustomValidation");
      xmlXML.AddTag("Group", GlobalInfo.Info.FindInfoString("Group"));
      xmlXML.AddEmployee();
      xmlXML.AddHandheld();
      if (!string.IsNullOrEmpty(VBSFunction))
        xmlXML.AddTag("Function", VBSFunction);
      // Module and action numbers are sent only for scripted actions, so the script can tell which
      // program and step called it.
      if (Action > 0)
      {
        xmlXML.AddTag("ModuleNumber", System.Convert.ToInt32(GlobalInfo.gblProgram));
        xmlXML.AddTag("ActionNumber", System.Convert.ToInt32(Action));
      }
      // The company code always goes with the request, whether or not an action is given.
      xmlXML.AddTag("Company", GlobalInfo.Info.Company);
      // The operator must be logged on before credentials can be sent; if logon fails an empty
      // reply is returned, which callers treat as failure.
      if (string.IsNullOrEmpty(GlobalInfo.SYSPRO.UserID) && !GlobalInfo.SYSPRO.Logon())
        return string.Empty;
      xmlXML.AddTag("OperatorCode", GlobalInfo.SYSPRO.OperatorCode);
      // Both passwords are passed through Encrypt before they are sent.
      xmlXML.AddTag("OperatorPassword", GlobalInfo.Info.Encrypt(GlobalInfo.SYSPRO.OperatorPassword, "<operator-password-key>", 30));
      xmlXML.AddTag("CompanyPassword", GlobalInfo.Info.Encrypt(GlobalInfo.SYSPRO.CompanyPassword, "<company-password-key>", 30));
      // Transaction details go to the script only for a scripted action; plain function calls send
      // just identity and extras.
      if (Action != ScriptAction.None)
      {
        xmlXML.AddTag("Warehouse", Warehouse);
        xmlXML.AddTag("DestinationWarehouse", DestinationWarehouse);
        xmlXML.AddTag("StockCode", StockCode);
        xmlXML.AddTagIfNotBlank("ScanCode", ScanCode);
        xmlXML.AddTag("Quantity", Quantity);
        xmlXML.AddTag("Bin", Bin);
        xmlXML.AddTag("DestinationBin", DestinationBin);
        xmlXML.AddTag("Lot", Lot);
        xmlXML.AddTag("Serial", Serial);
        xmlXML.AddTag("Reference", Reference);
        xmlXML.AddTag("Notation", Notation);
        xmlXML.AddTag("SalesOrder", SO);
        xmlXML.AddTag("PurchaseOrder", PO);
        xmlXML.AddTag("Job", Job);
        xmlXML.AddTag("Scrap", ScrapQty);
        xmlXML.AddTag("Class", Classification);
        xmlXML.AddTag("Route", Route);
        xmlXML.AddTag("LedgerCode", LedgerCode);
        xmlXML.AddTagIfNotBlank("LPMasterUser1", LPMasterUser1);
        xmlXML.AddTagIfNotBlank("LPMasterUser2", LPMasterUser2);
        xmlXML.AddTagIfNotBlank("LPMasterUser3", LPMasterUser3);
        xmlXML.AddTagIfNotBlank("LPMasterUser4", LPMasterUser4);
        xmlXML.AddTagIfNotBlank("LPMasterUser5", LPMasterUser5);
        xmlXML.AddTagIfNotBlank("LPDetailUser1", LPDetailUser1);
        xmlXML.AddTagIfNotBlank("LPDetailUser2", LPDetailUser2);
        xmlXML.AddTagIfNotBlank("LPDetailUser3", LPDetailUser3);
        xmlXML.AddTagIfNotBlank("LPDetailUser4", LPDetailUser4);
        xmlXML.AddTagIfNotBlank("LPDetailUser5", LPDetailUser5);
        foreach (MaterialInfo Info in Material)
        {
          xmlXML.AddLevel("Material");
          xmlXML.AddTag("StockCode", Info.Code);
          xmlXML.AddTag("Bin", Info.Bin);
          xmlXML.AddTag("Quantity", Info.Quantity);
          xmlXML.AddTag("Warehouse", Info.Whse);
          xmlXML.EndLevel();
        }
      }
      // Extras are written flat, without an Extras wrapper.
      AddExtrasToXML(xmlXML, true);
      // The previous reply is passed back to the script inside CDATA, so a chained call can see
      // the result of the business object it asked for.
      if (!string.IsNullOrEmpty(sXMLOut))
      {
        xmlXML.AddLevel("XMLOut");
        xmlXML.AddCDATA(sXMLOut);
        xmlXML.EndLevel();
      }
      xmlXML.Close();
      // The request goes to the custom validation query, and the reply is returned unparsed.
      return GlobalInfo.SYSPRO.Query("EDIQCV", xmlXML.XMLString);
    }
    /// <summary>
    /// Sends UserID as stored, without the logon attempt CustomValidation makes.
    /// </summary>
    public static string CustomVBS(string VBSFunction, string Details, bool Encode)
    {
      gclsXML xmlXML = new gclsXML("CustomValidation");
      xmlXML.AddTag("Group", GlobalInfo.Info.FindInfoString("Group"));
      xmlXML.AddEmployee();
      xmlXML.AddHandheld();
      xmlXML.AddTag("Function", VBSFunction);
      xmlXML.AddTag("UserID", GlobalInfo.SYSPRO.UserID);
      xmlXML.AddTag("Company", GlobalInfo.Info.Company);
      // Extras are added both before and after the details.
      AddExtrasToXML(xmlXML);
      if (Encode)
        xmlXML.AddTag("Details", Details);
      else
        xmlXML.Add(Details);
      AddExtrasToXML(xmlXML);
      xmlXML.Close();
      return GlobalInfo.SYSPRO.Query("EDIQCV", xmlXML.XMLString);
    }
    /// <summary>
    /// Form types other than ORD, ORDLIN and JOB are written without key tags, and any extra key
    /// values are ignored.
    /// </summary>
    private static void StartCFF(string FormType, string FieldName, params string[] KeyInfo)
    {
      // In delayed mode field updates are collected into one document and posted together;
      // otherwise each update starts a new document and posts at once.
      if (!bWriteCFFDelayed || xmlWriteCFF == null)
        xmlWriteCFF = new gclsXML("CustomFormFieldUpdate");
      xmlWriteCFF.AddLevel("Item");
      xmlWriteCFF.AddTag("FormType", FormType);
      xmlWriteCFF.AddTag("FieldName", FieldName);
      switch (FormType)
      {
        // Keys are positional: sales order first, then line for ORDLIN. Other form types get no
        // key tags.
        case "ORD":
          xmlWriteCFF.AddTag("SalesOrder", KeyInfo[0]);
          break;
        case "ORDLIN":
          xmlWriteCFF.AddTag("SalesOrder", KeyInfo[0]);
          xmlWriteCFF.AddTag("SalesOrderLine", KeyInfo[1]);
          break;
        case "JOB":
          xmlWriteCFF.AddTag("Job", KeyInfo[0]);
          break;
      }
    }
    /// <summary>
    /// In delayed mode the item stays in the batch and an empty string is returned.
    /// </summary>
    private static string FinishCFF()
    {
      xmlWriteCFF.EndLevel();
      if (bWriteCFFDelayed)
        return string.Empty;
      else
        return PostCFF();
    }
    /// <summary>
    /// Each post's parameter document holds only ValidateOnly set to false.
    /// </summary>
    private static string PostCFF()
    {
      xmlWriteCFF.Close();
      gclsXML xmlCFF = new gclsXML("CustomFormFieldUpdate");
      xmlCFF.AddParametersLevel();
      xmlCFF.AddValidateOnly(false);
      xmlCFF.Close();
      string cffRet = GlobalInfo.SYSPRO.Post("EDIGCF", xmlCFF.XMLString, xmlWriteCFF.XMLString);
      // Clearing the builder starts the next batch empty.
      xmlWriteCFF = null;
      return cffRet;
    }
    /// <summary>
    /// Setting the current value again does nothing and posts nothing.
    /// </summary>
    public static bool WriteCFFDelayed
    {
      get { return bWriteCFFDelayed; }
      set
      {
        // Changing the mode first posts anything still waiting, so no delayed update is lost on
        // the switch.
        if (value == bWriteCFFDelayed)
          return;
        WriteDelayedCFF();
        bWriteCFFDelayed = value;
      }
    }
    /// <summary>
    /// Does nothing unless delayed mode is on and a batch is pending.
    /// </summary>
    public static void WriteDelayedCFF()
    {
      if (!bWriteCFFDelayed)
        return;
      if (xmlWriteCFF == null)
        return;
      // The flag is cleared before posting; the setter then stores the requested value.
      bWriteCFFDelayed = false;
      PostCFF();
    }
    /// <summary>
    /// Example: WriteCFF("ORDLIN", "Field1", "Red", "100", "2") writes one item with SalesOrder
    /// "100", SalesOrderLine "2" and AlphaValue "Red".
    /// </summary>
    public static void WriteCFF(string FormType, string FieldName, string Value, params string[] KeyInfo)
    {
      StartCFF(FormType, FieldName, KeyInfo);
      xmlWriteCFF.AddTag("AlphaValue", Value);
      FinishCFF();
    }
    /// <summary>
    /// Same as the text form, but writes NumericValue.
    /// </summary>
    public static void WriteCFF(string FormType, string FieldName, decimal Value, params string[] KeyInfo)
    {
      StartCFF(FormType, FieldName, KeyInfo);
      xmlWriteCFF.AddTag("NumericValue", Value);
      FinishCFF();
    }
    /// <summary>
    /// Reads through XMLReturn, so it follows any document assigned there.
    /// </summary>
    public static string GetXMLTagString(string Tag)
    {
      XmlNodeList nodes = XMLReturn.GetElementsByTagName(Tag);
      if (nodes.Count == 0)
        return string.Empty;
      return nodes.Item(0).InnerText;
    }
    /// <summary>
    /// A missing tag returns 0.
    /// </summary>
    public static decimal GetXMLTagDecimal(string Tag)
    {
      XmlNodeList nodes = XMLReturn.GetElementsByTagName(Tag);
      if (nodes.Count == 0)
        return 0;
      string val = nodes.Item(0).InnerText;
      // Only whole numbers are accepted; a value with decimals returns 0.
      if (GlobalInfo.TryParseInt32(val))
        return System.Convert.ToDecimal(val);
      return 0;
    }
    /// <summary>
    /// FullKeyProvided defaults to "N" and the optional key to empty.
    /// </summary>
    public static string COMFCH(string Table, string Field, string Key)
    {
      // The field is chosen by name when the reply is read.
      return COMFCH(Table, Field, Key, "N", string.Empty);
    }
    public static string COMFCH(string Table, string Field, string Key, string FullKeyProvided)
    {
      return COMFCH(Table, Field, Key, FullKeyProvided, string.Empty);
    }
    /// <summary>
    /// Replaces XMLDoc and sXMLOut as a post does, so GetTag afterwards reads the fetch reply.
    /// </summary>
    public static string COMFCH(string Table, string Field, string Key, string FullKeyProvided, string OptionalKey1)
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("Fetch");
      xmlXML.AddTag("TableName", Table);
      xmlXML.AddTag("Key", Key);
      xmlXML.AddTag("OptionalKey1", OptionalKey1);
      xmlXML.AddTag("FullKeyProvided", FullKeyProvided);
      xmlXML.Close();
      // Any fetch or parse failure returns an empty string, the same as a missing field.
      try
      {
        sXMLOut = GlobalInfo.SYSPRO.Fetch(xmlXML.XMLString);
        XMLDoc = new XmlDocument();
        XMLDoc.Load(new StringReader(sXMLOut));
        XmlNodeList Nodes = XMLDoc.GetElementsByTagName(Field);
        if (Nodes.Count > 0)
          return Nodes.Item(0).InnerText;
      }
      catch
      {
      }
      return string.Empty;
    }
    /// <summary>
    /// Returns an empty string when there is no image, when the internal FTP check fails, or when
    /// the upload fails.
    /// </summary>
    public static string PostImage()
    {
      if (Image == null)
        return string.Empty;
      if (!GlobalInfo.Info.InternalFtpExists())
        return string.Empty;
      string localSignature = gmdlMain.TempDir + "Signature.png";
      // The remote name uses the shipment number, so each shipment keeps one signature file and a
      // repeat upload overwrites it.
      string receiptSignature = "Incoming\\Shipments\\Signature-" + Shipment + ".png";
      // The local file name is fixed, so each call overwrites the previous temporary file.
      Image.Save(localSignature, System.Drawing.Imaging.ImageFormat.Png);
      string result = mdlPost.PostFile(localSignature, receiptSignature);
      // The local file is deleted whatever the upload result; an empty result means success and
      // the remote path is returned.
      File.Delete(localSignature);
      if (string.IsNullOrEmpty(result))
        return receiptSignature;
      else
        return string.Empty;
    }
    /// <summary>
    /// Sends the image text in the input document and returns the raw reply unparsed.
    /// </summary>
    public static string PostImage(string Image)
    {
      gclsXML xmlService = new gclsXML("SaveImage", false);
      xmlService.AddTag("Image", Image);
      xmlService.Close();
      gclsXML xmlParm = new gclsXML("SaveImage");
      xmlParm.AddParametersLevel();
      xmlParm.AddValidateOnly(false);
      xmlParm.AddTag("FileName", "G:\\temp\\aa.png");
      xmlParm.Close();
      return GlobalInfo.SYSPRO.Post("EDIIMG", xmlParm.XMLString, xmlService.XMLString);
    }
    /// <summary>
    /// Example: a note of "4" runs four passes, and after each pass the note shows the pass number.
    /// </summary>
    public static bool RunTest(SelbeNo.myControls.myTextbox tbRef, SelbeNo.myControls.myTextbox tbNote)
    {
      if (tbRef == null)
        return false;
      if (tbNote == null)
        return false;
      // Test mode runs only when the reference field reads "RUNTEST"; the note gives the count,
      // with a bad or negative value giving 100 and an empty one giving 0.
      if (tbRef.Text != "RUNTEST")
        return false;
      int nCount = 0;
      if (tbNote.Text.Length > 0)
      {
        try
        {
          nCount = System.Convert.ToInt32(tbNote.Text);
        }
        catch
        {
          nCount = 100;
        }
      }
      if (nCount < 0)
        nCount = 100;
      bool ret = true;
      int i = 1;
      string Swap = string.Empty;
      // Timing covers every pass, including any message boxes.
      gmdlMain.StartInterval();
      while (ret && i <= nCount)
      {
        tbNote.Text = i.ToString();
        tbNote.Refresh();
        // A program not listed here posts nothing; ret stays true, so the loop only counts.
        switch (GlobalInfo.gblProgram)
        {
          case gclsInfo.eProgram.eInventoryMovements:
            ret = PerformINVTMA();
            break;
          case gclsInfo.eProgram.eSimpleIssues:
          case gclsInfo.eProgram.eLikeLocationTransfer:
          case gclsInfo.eProgram.eWhseTransfers:
            ret = PerformWhseTransfer();
            break;
          case gclsInfo.eProgram.eBinTransfers:
            ret = PerformBinTransfer();
            break;
        }
        // Any error stops the loop before the counter moves, so the note shows the failing pass.
        if (ErrorMessage.Length > 0)
        {
          MessageBox.Show(ErrorMessage, "Posting Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
          ret = false;
        }
        else
        {
          // Each pass reverses the last one (sign flip or swap of source and destination), so
          // stock ends where it began after an even count.
          switch (GlobalInfo.gblProgram)
          {
            case gclsInfo.eProgram.eInventoryMovements:
            case gclsInfo.eProgram.eSimpleIssues:
              Quantity = -Quantity;
              break;
            case gclsInfo.eProgram.eBinTransfers:
              Swap = Bin;
              Bin = DestinationBin;
              DestinationBin = Swap;
              break;
            case gclsInfo.eProgram.eWhseTransfers:
              Swap = DestinationWarehouse;
              DestinationWarehouse = Warehouse;
              Warehouse = Swap;
              Swap = Bin;
              Bin = DestinationBin;
              DestinationBin = Swap;
              break;
          }
          // The counter advances only after a clean pass.
          i += 1;
        }
      }
      // Returns true even when a pass failed; the message box has already reported it.
      gmdlMain.StopInterval();
      MessageBox.Show("Test Time: " + gmdlMain.SpanInterval());
      return true;
    }
    /// <summary>
    /// Returns the first ObjectFullPath in the reply, or empty on any failure, and replaces XMLDoc
    /// and sXMLOut.
    /// </summary>
    public static string COMQMM(string StockCode, string ObjectType)
    {
      gclsXML xmlXML = new gclsXML();
      xmlXML.AddLevel("Query");
      xmlXML.AddLevel("Key");
      xmlXML.AddTag("MultimediaFlag", "STK");
      xmlXML.AddTag("KeyField", StockCode);
      xmlXML.AddTag("ObjectType", ObjectType);
      xmlXML.AddLevel("Option");
      xmlXML.AddTag("FullPathOnly", "Y");
      xmlXML.Close();
      try
      {
        sXMLOut = GlobalInfo.SYSPRO.Query("COMQMM", xmlXML.XMLString);
        XMLDoc = new XmlDocument();
        XMLDoc.Load(new StringReader(sXMLOut));
        XmlNodeList Nodes = XMLDoc.GetElementsByTagName("ObjectFullPath");
        if (Nodes.Count > 0)
          return Nodes.Item(0).InnerText;
      }
      catch
      {
      }
      return string.Empty;
    }
    #endregion
	}
}
