/*
 * Configures and runs a mode for issuing stock against jobs. Settings reads program options into
 * static fields and sets the shared GlobalInfo labels, column mappings and sort order. RetrieveNew
 * posts a Get request that names the wanted jobs and reads an Error or File element from the
 * reply. RetrieveAndLoad then downloads that file and walks each JobIssue element through
 * LoadDocument, ParseOrder and ParseLine, which fill GlobalInfo.Status, Options and Items.
 * Validate and Check normalise a scanned job or issue number; in job mode Check also confirms the
 * job remotely and rejects one already loaded. Because the mode fields are static, Settings must
 * run before Validate, Check or EntryType.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SelbeNo
{
    // Bulk Job Issues
    public class JobIssues : IIndividualSystem
    {
        /// <summary>
        /// Reset to empty by Check when its ClearLast argument is true.
        /// </summary>
        private static string sLastInfo1;
        private static string sLastInfo2;
        /// <summary>
        /// Decides what EntryType returns. Settings sets it to Job unless the EntryType option is
        /// "Issue".
        /// </summary>
        private static eEntryType iDefaultEntry;
        /// <summary>
        /// When true, Validate takes the numeric issue path and Check returns straight after
        /// validation, with no remote job check.
        /// </summary>
        private static bool bEntryIssue = false;

        private static string sIssue = string.Empty;

        /// <summary>
        /// Static list shared by all instances. LoadDocument calls Init before a job and Retrieve
        /// after it, and ParseLine calls Add for each line, so it holds one job's stock codes at a
        /// time.
        /// </summary>
        private static StockCodeList StockCodes = new StockCodeList();

        /// <summary>
        /// Both mode fields are reset to Job before the option is read, so calling Settings again
        /// after the option changes does not keep a stale Issue mode.
        /// </summary>
        public void Settings()
        {
            iDefaultEntry = eEntryType.Job;
            bEntryIssue = false;

            // The lookup defaults to an empty string. Any value other than "Issue", including
            // empty, leaves the mode as Job.
            string sTemp = GlobalInfo.Info.FindInfoString("EntryType", string.Empty, gclsInfo.eProgram.eBulkJobIssues);
            switch (sTemp)
            {
                // Issue 
                case "Issue":
                    bEntryIssue = true;
                    iDefaultEntry = eEntryType.Issue;
                    break;
            }

            GlobalInfo.gblSystemNameLocal = "Visual Job Issues";
            GlobalInfo.gblName = "Jobs Issues";
            GlobalInfo.gblSystem = "JobIssues";
            GlobalInfo.gblNewInfo = "Jobs";
            GlobalInfo.gblMsg = "Job Issue";
            GlobalInfo.gblInfoName = "Job";
            GlobalInfo.gblCheckComplete = true;

            // Direction

            GlobalInfo.gblDirection = GlobalInfo.Direction.PutAwayOrCount;

            // Columns
            GlobalInfo.Items.ResetColumns();

            // Sort Column
            GlobalInfo.Items.ResetSort();

            GlobalInfo.Items.ExtraColumn = -1;
            // The order column is mapped as the extra column, which matches ParseLine storing each
            // line's job or job/sequence key in Items.Extra.
            GlobalInfo.Items.ExtraColumn = GlobalInfo.Info.GetOrderColumn;
            GlobalInfo.Items.StockCodeColumn = GlobalInfo.Info.GetStockCodeColumn;
            GlobalInfo.Items.QuantityColumn = GlobalInfo.Info.GetQtyColumn;
            GlobalInfo.Items.BinColumn = GlobalInfo.Info.GetBinColumn;
            GlobalInfo.Items.WhseColumn = GlobalInfo.Info.GetWhseColumn;
            GlobalInfo.Items.DescColumn = GlobalInfo.Info.GetDescColumn;
            GlobalInfo.Items.CodeColumn = GlobalInfo.Info.GetCodeColumn;
            GlobalInfo.Items.LotColumn = GlobalInfo.Info.GetLotColumn;
            GlobalInfo.Items.ItemColumn = GlobalInfo.Info.Columns;

            // With Sort set to "Bin", rows order by bin, then job, then stock code. Otherwise they
            // order by job, then stock code, and BinSort keeps whatever ResetSort gave it.
            if (GlobalInfo.Info.FindInfoString("Sort", string.Empty, gclsInfo.eProgram.eBulkJobIssues) == "Bin")
            {
                GlobalInfo.Items.BinSort = 0;
                GlobalInfo.Items.InfoSort = 1;
                GlobalInfo.Items.StockCodeSort = 2;
            }
            else
            {
                GlobalInfo.Items.InfoSort = 0;
                GlobalInfo.Items.StockCodeSort = 1;
            }
        }

        public bool RetrieveNew()
        {
            // Sends the request with no Order tags.
            return RetrieveNew(null);
        }

        /// <summary>
        /// Each string in cNew becomes its own Order tag, in list order. A null or empty list adds
        /// none.
        /// </summary>
        public bool RetrieveNew(List<string> cNew)
        {

            GlobalInfo.gblMessage.ShowMessage("Requesting Job");

            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;
            var NewJobQuery = new gclsXML("Get");
            NewJobQuery.AddTag("System", "JobIssues");
            NewJobQuery.AddTag("Return", "File");
            string sJob = null;

            if (cNew != null)
            {
                foreach (var Job in cNew)
                {
                    sJob = Job;
                    NewJobQuery.AddTag("Order", sJob);
                }
            }

            // Sort and AreaRestriction are forwarded exactly as configured for this program.
            NewJobQuery.AddTag("Sort", GlobalInfo.Info.FindInfoString("Sort", gclsInfo.eProgram.eBulkJobIssues));
            NewJobQuery.AddTag("AreaRestriction", GlobalInfo.Info.FindInfoString("AreaRestriction", gclsInfo.eProgram.eBulkJobIssues));

            NewJobQuery.Close();

            string sXML;
            // An empty reply counts as failure, and the SYSPRO error text is shown with the
            // message.
            sXML = GlobalInfo.SYSPRO.Post("EDIGCX", NewJobQuery.XMLString);

            GlobalInfo.gblMessage.HideMessage();

            if (sXML.Length == 0)
            {
                Window.mBox("Error retrieving job(s)" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
                return false;
            }

            // Parse xml

            var doc = new XmlDocument();
            // With no resolver, the load does not fetch external resources that the reply refers
            // to.
            doc.XmlResolver = null;

            try
            {
                // A parse failure is ignored here. The document then has no children, the loop
                // below finds no Get root, and sError keeps its default, so the user still sees an
                // error.
                doc.Load(new StringReader(sXML));
            }
            catch
            {
            }

            // The default error is cleared only when a Get root is found. After that, only an
            // Error child sets it again. If File or Error appears more than once, the last one
            // wins.
            string sError = "Invalid Information Returned";
            string sDownloadFile = string.Empty;

            XmlNode c = null;
            foreach (XmlNode Node in doc.ChildNodes)
            {
                c = Node;
                if (c.Name == "Get")
                {
                    XmlElement ele = null;
                    sError = string.Empty;
                    foreach (XmlElement n2 in c.ChildNodes)
                    {
                        ele = n2;

                        switch (ele.Name)
                        {
                            case "Error":
                                sError = ele.InnerText;
                                break;
                            case "File":
                                sDownloadFile = ele.InnerText;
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

            // Retrieve the file

            if (sDownloadFile.Length == 0)
            {
                Window.mBox("File Information Missing");
                return false;
            }

            // The downloaded file is archived only after it has been fully loaded. Any failure
            // returns before archiving.
            if (RetrieveAndLoad(sDownloadFile) == false)
                return false;

            // Successful
            gmdlUpdate.ArchiveFile(sDownloadFile, "Archiving");

            return true;
        }

        public bool RetrieveAndLoad(string XMLFile)
        {
            return RetrieveAndLoad(XMLFile, false);
        }

        /// <summary>
        /// Always downloads to the same temp path, TempDir plus "Issue.xml", and then loads that
        /// local copy.
        /// </summary>
        public bool RetrieveAndLoad(string XMLFile, bool Update)
        {
            string sFile = null;
            sFile = gmdlMain.TempDir + "Issue.xml";
            bool bResult;
            bResult = false;
            bResult = gmdlUpdate.RetrieveFile(sFile, XMLFile, "Retrieving Job(s)");
            if (!(bResult == true))
                return false;

            var myDoc = new XmlDocument();
            myDoc.XmlResolver = null;
            try
            {
                // If the file cannot be parsed, the method returns before any shared state is
                // cleared, so the previously loaded data stays as it was.
                myDoc.Load(sFile);
            }
            catch
            {
                return false;
            }

            // The next-item position, status and options are reset only once per file, before any
            // job is parsed. Every JobIssue in the file therefore accumulates into the same state.
            GlobalInfo.Items.ResetNextItem();

            GlobalInfo.Status.Clear();

            GlobalInfo.Status.State = clsStatus.eState.eStateNew;

            GlobalInfo.Options.Clear();

            // Starts as true, so a file with no JobIssue elements returns true with nothing
            // loaded.
            bResult = true;

            foreach (XmlNode Node in myDoc.ChildNodes)
            {
                if (Node.Name == "JobIssues")
                {
                    foreach (XmlNode SubNode in Node.ChildNodes)
                    {
                        if (SubNode.Name == "JobIssue")
                        {
                            // AddIfNew is tried only after LoadDocument reports success for that
                            // job.
                            bResult = LoadDocument(SubNode);
                            if (bResult)
                                bResult = GlobalInfo.Status.AddIfNew();
                        }
                    }
                }
            }

            return bResult;
        }

        private static bool LoadDocument(XmlNode Doc)
        {
            // Init runs first so the list covers only this job's lines. Retrieve runs after all
            // children, including every Order and Line, have been parsed.
            StockCodes.Init();

            XmlAttribute myAtt = null;

            foreach (XmlAttribute myAtt_loopVariable in Doc.Attributes)
            {
                myAtt = myAtt_loopVariable;
                switch (myAtt.Name)
                {
                    case "Number":
                        GlobalInfo.Status.ID = myAtt.Value;
                        break;
                }
            }

            // Copied after the attribute loop, so Options carries the job number that the lines
            // below are parsed under.
            GlobalInfo.Options.ID = GlobalInfo.Status.ID;

            XmlNode myNode = null;

            foreach (XmlNode myNode_loopVariable in Doc.ChildNodes)
            {
                myNode = myNode_loopVariable;
                switch (myNode.Name)
                {
                    case "Company":
                        GlobalInfo.Status.Company = myNode.InnerText;
                        break;
                    case "Customer":
                        GlobalInfo.Status.Code = myNode.InnerText;
                        break;
                    case "Order":
                        ParseOrder(myNode);
                        break;
                    case "Lots":
                        // Job-level lot, bin and serial settings come from attributes. ParseLine
                        // can later force lot, bin or serial capture on for individual lines.
                        GlobalInfo.Options.SetLotCapture(myNode.Attributes["Capture"].Value);
                        break;
                    case "Bins":
                        GlobalInfo.Options.SetBinCapture(myNode.Attributes["Option"].Value);
                        break;
                    case "Serials":
                        GlobalInfo.Options.SetSerialCapture(myNode.Attributes["Capture"].Value);
                        break;
                    // Any other element is treated as a carrier of option attributes. Text,
                    // whitespace and comment nodes are skipped.
                    default:
                        if (myNode.NodeType == XmlNodeType.Element)
                            SetOption(myNode);
                        break;
                }
            }

            StockCodes.Retrieve();

            return true;
        }

        /// <summary>
        /// Only the five known attribute names are applied, and any others are ignored. If several
        /// elements carry the same attribute, the one later in document order wins.
        /// </summary>
        private static void SetOption(XmlNode Node)
        {
            XmlAttribute myAtt = null;

            foreach (XmlAttribute myAtt_loopVariable in Node.Attributes)
            {
                myAtt = myAtt_loopVariable;
                switch (myAtt.Name)
                {
                    case "ConvertUpper":
                        GlobalInfo.Options.SetConvertUpper(myAtt.Value);
                        break;
                    case "AlphaNumeric":
                        GlobalInfo.Options.SetAlphaNumeric(myAtt.Value);
                        break;
                    case "Labels":
                        GlobalInfo.Options.Labels = myAtt.Value;
                        break;
                    case "PackFlag":
                        GlobalInfo.Options.setPackflag(myAtt.Value);
                        break;
                    case "ScanInterface":
                        GlobalInfo.Options.SetScanInterface(myAtt.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the key for this order as Number, or Number/Sequence when Sequence is present and
        /// non-empty. For example, Number "J100" with Sequence "3" gives "J100/3". The key is
        /// registered with Status before the lines, and each line stores it as Extra.
        /// </summary>
        private static void ParseOrder(XmlNode Order)
        {
            string sIssue = string.Empty;
            string sSeq = string.Empty;
            XmlAttribute myAtt = null;

            foreach (XmlAttribute myAtt_loopVariable in Order.Attributes)
            {
                myAtt = myAtt_loopVariable;
                switch (myAtt.Name)
                {
                    case "Number":
                        sIssue = myAtt.Value;
                        break;
                    case "Sequence":
                        sSeq = myAtt.Value;
                        break;
                }
            }

            if (sSeq.Length > 0)
                sIssue = sIssue + "/" + sSeq;

            GlobalInfo.Status.AddExtra(sIssue);

            // Go thru the items
            XmlNode myNode = null;
            // Enumerating the node visits its children. Only Line elements are parsed, and
            // anything else is skipped.
            foreach (XmlNode myNode_loopVariable in Order)
            {
                myNode = myNode_loopVariable;
                switch (myNode.Name)
                {
                    case "Line":
                        ParseLine(sIssue, myNode);
                        break;
                }
            }
        }

        /// <summary>
        /// Items acts as a one-record buffer: it is cleared, filled from the Line element, and then
        /// committed by AddNew. A non-numeric Number attribute makes Convert.ToInt32 throw.
        /// </summary>
        private static void ParseLine(string Extra, XmlNode Item)
        {
            GlobalInfo.Items.Clear();
            GlobalInfo.Items.ID = GlobalInfo.Status.ID;

            GlobalInfo.Items.Extra = Extra;

            XmlAttribute myAtt = null;

            foreach (XmlAttribute myAtt_loopVariable in Item.Attributes)
            {
                myAtt = myAtt_loopVariable;
                switch (myAtt.Name)
                {
                    case "Number":
                        GlobalInfo.Items.Line = Convert.ToInt32(myAtt.Value);
                        break;
                }
            }

            XmlNode myNode = null;

            foreach (XmlNode myNode_loopVariable in Item)
            {
                myNode = myNode_loopVariable;
                switch (myNode.Name)
                {
                    case "StockCode":
                        GlobalInfo.Items.StockCode = myNode.InnerText;
                        break;
                    case "Warehouse":
                        GlobalInfo.Items.Warehouse = myNode.InnerText;
                        break;
                    case "Description":
                        GlobalInfo.Items.Description = myNode.InnerText;
                        break;
                    case "Quantity":
                        // Parsed with the invariant culture, so "12.5" reads as twelve and a half
                        // whatever the device locale is.
                        GlobalInfo.Items.Expected = Convert.ToDecimal(myNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case "UOM":
                        GlobalInfo.Items.UOM = myNode.InnerText;
                        break;
                    case "Lots":
                        // Any Lots element, whatever its content, switches lot capture on in the
                        // shared Options. That setting then holds for the rest of the file,
                        // because Options is cleared only in RetrieveAndLoad.
                        GlobalInfo.Options.LotCapture = clsOptions.eLots.Yes;
                        GlobalInfo.Items.Lots = gclsInfo.eYesNo.Yes;
                        break;
                    case "Lot":
                        GlobalInfo.Items.Lot = myNode.InnerText;
                        break;
                    case "Bin":
                        // The bin is stored even when empty. Only a non-empty bin switches bin
                        // capture to Ask and flags the line.
                        GlobalInfo.Items.Bin = myNode.InnerText;
                        if (!string.IsNullOrEmpty(myNode.InnerText))
                        {
                            GlobalInfo.Options.BinCapture = clsOptions.eCapture.Ask;
                            GlobalInfo.Items.Bins = gclsInfo.eYesNo.Yes;
                        }
                        break;
                    case "Bins":
                        GlobalInfo.Items.Bins = gclsInfo.eYesNo.Yes;
                        break;
                    case "Serials":
                        GlobalInfo.Items.SetSerials(myNode.InnerText);
                        // Any Serials element switches serial capture on in the shared Options, as
                        // Lots does.
                        GlobalInfo.Options.SerialCapture = clsOptions.eSerials.Yes;
                        break;
                    case "Decimals":
                        GlobalInfo.Items.Decimals = Convert.ToInt32(myNode.InnerText);
                        break;
                }
            }

            // Commits the buffered line. StockCodes.Add takes no arguments and is called only
            // after the line's fields are all set.
            GlobalInfo.Items.AddNew();

            StockCodes.Add();
        }

        /// <summary>
        /// In job mode, the text before the first slash is the job and the text after it must be an
        /// integer sequence. For example, "J100/3" becomes "J100/000003". With two or more slashes
        /// no sequence is kept, and only the part before the first slash is validated.
        /// </summary>
        public bool Validate(ref string Item)
        {
            if (bEntryIssue == true)
                return ValidateIssue(ref Item);

            // Check for Job Separator
            string[] Split;
            Split = Item.Split('/');

            string sJob = Split[0];
            string sSeq = string.Empty;
            if (Split.GetLength(0) == 2)
            {
                sSeq = Split[1];
                if (!GlobalInfo.TryParseInt32(sSeq))
                {
                    Window.mBox("Invalid Sequence");
                    return false;
                }
                // Converting and padding strips and then restores leading zeros: "03" becomes 3
                // and then "000003". A sequence with more than six digits is kept unpadded.
                sSeq = "/" + Convert.ToInt32(sSeq).ToString().PadLeft(6, '0');
            }
            

            // ValidateJob takes the job by ref and may rewrite it. The rewritten job is used in
            // the returned Item.
            if (gmdlChecks.ValidateJob(ref sJob) == false)
            {
                Window.mBox("Invalid Job");
                return false;
            }

            Item = sJob + sSeq;
            return true;
        }

        private bool ValidateIssue(ref string Item)
        {

            // The length limit applies to the raw text, so "0000000001" (ten characters) is
            // rejected even though its value fits.
            if (GlobalInfo.TryParseInt32(Item) == false ||
                Item.Length > 9)
            {
                Window.mBox("Invalid Issue");
                return false;
            }

            // Normalised to nine digits: "4521" and "0004521" both become "000004521".
            Item = Convert.ToInt32(Item).ToString().PadLeft(9, '0');
            return true;
        }

        public bool Check(ref string Item, bool ClearLast)
        {
            // Validate may rewrite Item, so everything below works on the normalised form, with
            // the sequence already zero-padded.
            if (Validate(ref Item) == false)
                return false;

            if (bEntryIssue == true)
                return true;

            if (ClearLast == true)
            {
                sLastInfo1 = string.Empty;
                sLastInfo2 = string.Empty;
            }

            GlobalInfo.gblMessage.Message = "Checking Job";
            GlobalInfo.gblMessage.ShowMessage();

            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;

            // Check for Job Separator
            var Split = Item.Split('/');

            string sJob = Split[0];

            gclsXML CheckJobXML;
            CheckJobXML = new gclsXML("Check");
            // Only the job part is sent for checking. The sequence is carried through unchanged.
            CheckJobXML.AddTag("Job", sJob);

            CheckJobXML.Close();

            // An empty reply means the job could not be verified, and the SYSPRO error text is
            // shown.
            string sXML = GlobalInfo.SYSPRO.TryQuery("EDIGCO", CheckJobXML.XMLString);

            GlobalInfo.gblMessage.HideMessage();

            if (sXML.Length == 0)
            {
                Window.mBox("Unable to Verify Job" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
                return false;
            }

            // parse the xml

            var doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                // Unlike RetrieveNew, a parse failure here is reported straight away and stops the
                // check.
                doc.Load(new StringReader(sXML));
            }
            catch (Exception ex)
            {
                Window.mBoxError(ex.Message, GlobalInfo.gblSystemNameLocal);
                return false;
            }

            // Uses the same pattern as RetrieveNew: the default error stays only if no Check root
            // is found, and an Error child sets it again.
            string sError = "Invalid Information Returned";

            XmlNode c = null;

            foreach (XmlNode Node in doc.ChildNodes)
            {
                c = Node;
                if (c.Name == "Check")
                {
                    XmlElement ele = null;
                    sError = string.Empty;
                    foreach (XmlElement n2 in c.ChildNodes)
                    {
                        ele = n2;

                        switch (ele.Name)
                        {
                            case "Error":
                                sError = ele.InnerText;
                                break;
                            case "Corrected":
                                // The server's corrected job replaces the scanned one. Both the
                                // duplicate lookup and the returned Item use the corrected form.
                                sJob = ele.InnerText;
                                break;
                        }
                    }
                }
            }

            if (sError.Length > 0)
            {
                Window.mBoxError(sError, GlobalInfo.gblSystemNameLocal);
                return false;
            }

            // Check to see if that job/sequence is already loaded
            if (GlobalInfo.Status.FindByExtra(Split.GetLength(0) == 2 ? sJob + "/" + Split[1] : sJob))
            {
                Window.mBoxError("Job already loaded", GlobalInfo.gblSystemNameLocal);
                return false;
            }

            // Returns the corrected job plus the padded sequence. This is the same key just looked
            // up with FindByExtra, and it is compared against the keys that ParseOrder registers
            // through AddExtra.
            Item = sJob;
            if (Split.GetLength(0) == 2)
                Item = sJob + "/" + Split[1];

            return true;
        }

        public eFieldType EntryType()
        {
            return EntryType(eEntryType.Unknown);
        }

        /// <summary>
        /// Only iDefaultEntry decides the result. Issue maps to the Issue field type, and every
        /// other value, including unset ones, maps to Job.
        /// </summary>
        public eFieldType EntryType(eEntryType NewEntryType)
        {
            switch (iDefaultEntry)
            {
                case eEntryType.Issue:
                    return eFieldType.Issue;
                case eEntryType.Job:
                    return eFieldType.Job;
                default:
                    return eFieldType.Job;
            }
        }

        public bool AlternatePost()
        {
            return false;
        }

        public bool Update { get; set; }

    }
}
