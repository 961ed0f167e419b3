/*
 * Checks a manufacturing job and posts material, labor and scrap against it through the shared
 * Post object. LookupJob fills the public job fields and the CFF cache from AskQuery, and it
 * caches by job number in LastJob. CheckJobOperation builds on that lookup to validate an
 * operation and set Operation. PerformAutoIssue either runs a manual kit issue when Post.Material
 * has entries, or builds issue XML with PerformAutoIssueBuild, which leaves it in XMLDoc for
 * PerformAutoKitIssue to add lots, serials and bins before posting. PerformAutoLabor and
 * PerformScrap post labor from Post's fields, while IssueXML and bNegIssue carry state between the
 * build and bin steps.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Forms;
using SelbeNo.myControls;
using SelbeNo.My;

namespace SelbeNo
{
    /// <summary>
    /// Holds one job's looked-up values plus the settings that steer auto issue, labor and scrap.
    /// Callers set the public fields before calling the Perform methods, and the instance keeps the
    /// last job so repeat lookups are skipped.
    /// </summary>
    public class clsJobUtilities
    {
        /// <summary>
        /// Says how the operation number is obtained. eOperation holds the value, and the three
        /// Operation properties test it. With NotRequired, PerformScrap posts against the last
        /// operation, TotalOps.
        /// </summary>
        public enum OperationFlag
        {
            NotRequired = 0,
            Ask = 1,
            UseLast = 2
        }

        /// <summary>
        /// Outcome of PerformAutoIssueBuild. PerformAutoIssue stops with false on eError and with
        /// true on eNoMaterial or eNotRequired, and it only goes on to the kit issue on eOk.
        /// </summary>
        public enum AutoIssueResponse
        {
            eError = 0,
            eOk = 1,
            eNoMaterial = 2,
            eNotRequired = 3,
        }
        /// <summary>
        /// Source of job data. After LookupJob, its LaborAlloc, MaterialAlloc and
        /// component-equals-parent fields are read by the check and issue methods, so they reflect
        /// the job in LastJob.
        /// </summary>
        internal AskQueryClass AskQuery = new AskQueryClass();

        /// <summary>
        /// Job number whose data is loaded. It is cleared before a lookup and set only when the
        /// lookup succeeds, so a failed lookup makes the next call query again.
        /// </summary>
        public string LastJob;
        public string Status;
        public string Status2;
        public string StockCode;
        public string UOM;
        /// <summary>
        /// Number of operations on the job. It is the upper bound in CheckJobOperation and the
        /// operation PerformScrap uses when eOperation is NotRequired.
        /// </summary>
        public int TotalOps;
        /// <summary>
        /// Operation chosen by the last successful CheckJobOperation. PerformScrap sets it to
        /// TotalOps and then back to 0 when no operation is required.
        /// </summary>
        public int Operation;
        public string Route;
        public string Version;
        public string Release;
        /// <summary>
        /// When false, PerformAutoLabor rewrites OperCompleted Y to N. When true, CheckJobOperation
        /// requires the previous operation to be complete. PerformScrap copies it to Post.Complete.
        /// </summary>
        public bool Complete;       
        public decimal QtyManufactured;
        public decimal QtyToMake;
        /// <summary>
        /// QtyToMake minus QtyManufactured, set by LookupJob; for example, 100 to make with 40 made
        /// gives 60.
        /// </summary>
        public decimal QtyRemaining;
        public string Warehouse;
        public bool Confirmed;

        /// <summary>
        /// Working issue XML text shared by PerformAutoIssueBuild, PerformAutoKitIssue and
        /// PerformAutoLabor, each of which resets or overwrites it before use.
        /// </summary>
        private string IssueXML;

        public bool AutoIssue;
        /// <summary>
        /// A non-empty value is added as the bin for each item that has a quantity, and it takes
        /// precedence over AutoIssueWhseBin.
        /// </summary>
        public string AutoIssueBin = string.Empty;
        public bool AutoIssueWhseBin;
        public bool AutoIssueAskBin;
        public string AutoIssueLotsSerialsFlag = string.Empty;
        /// <summary>
        /// When set, PerformAutoKitIssue walks each Item to gather lot, serial and bin details;
        /// otherwise the built XML is posted as it is.
        /// </summary>
        public bool AutoIssueCheck;
        /// <summary>
        /// Passed to Post.PostDetail for positive issues, while a negative issue forces it to true.
        /// Together with IssueToMaxOutstanding, it also turns on Post.ForceIgnoreWarnings during
        /// the auto kit issue.
        /// </summary>
        public bool IssueCompletedAllocations;
        /// <summary>
        /// Defaults to true, and a negative issue forces it to false for that build.
        /// </summary>
        public bool IssueToMaxOutstanding = true;

        public bool AutoLabor;
        public string Employee = string.Empty;
        /// <summary>
        /// Sent as the UseWCRateIfEmpRateZero parameter, Y or N, on each auto labor posting.
        /// </summary>
        public bool UseWCRates;
        public bool CheckLotsSerials;
        /// <summary>
        /// When set, post error 300186 after the build yields eNoMaterial instead of showing the
        /// error box.
        /// </summary>
        public bool NoMaterialOK;

        /// <summary>
        /// Issue document built by PerformAutoIssueBuild with its root renamed to PostMaterial.
        /// PerformAutoKitIssue consumes it and sets it back to null after serialising it.
        /// </summary>
        public XmlDocument XMLDoc;
        /// <summary>
        /// Enables PerformScrap. Through PerformAutoIssue, it also makes the build take the BOM
        /// path with AskQuery.QtyToMakeFactor.
        /// </summary>
        public bool Scrap;

        public bool Material;
        public bool MaterialWhse;
        public bool MaterialBin;
        public bool MaterialQty;

        /// <summary>
        /// Only the first character is stored, with C for null or empty. For example, setting
        /// "Material" stores M, which makes CheckCost validate the cost.
        /// </summary>
        public string Basis
        {
            get
            {
                return sBasis;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    sBasis = "C";
                }
                else
                {
                    sBasis = value.Substring(0, 1);
                }
            }
        }

        public bool OperationNotRequired
        {
            get
            {
                return eOperation == OperationFlag.NotRequired;
            }
        }

        public bool OperationAsk
        {
            get
            {
                return eOperation == OperationFlag.Ask;
            }
        }

        public bool OperationUseLast
        {
            get
            {
                return eOperation == OperationFlag.UseLast;
            }
        }

        /// <summary>
        /// Keys whose values LookupJob copies into CFF, and a non-empty list also makes the query
        /// include custom forms. Because LookupJob fills CFF with Dictionary.Add, a key that
        /// appears twice raises ArgumentException there.
        /// </summary>
        public List<string> CFFKeys = new List<string>();
        public string Error = string.Empty;

        /// <summary>
        /// True while the current build is for a negative Post.Quantity. AddBin and the QtyIssued
        /// pass use it to put a minus sign back on quantities built from the absolute value.
        /// </summary>
        private bool bNegIssue;
        private string sBasis;
        private Dictionary<string, string> CFF = new Dictionary<string, string>(); // lookup values for above keys
        /// <summary>
        /// Lets CheckCost accept a cost of 0 when Basis is M.
        /// </summary>
        public bool ZeroCostOK;
        public clsJobUtilities.OperationFlag eOperation;

        /// <summary>
        /// Operation minus one, which is 0 when Operation is 1.
        /// </summary>
        public int PreviousOp
        {
            get
            {
                return Operation - 1;
            }
        }

        /// <summary>
        /// Empty keys are ignored. A new key only takes effect on the next LookupJob for a
        /// different job, because the same job returns early from the cache.
        /// </summary>
        public void AddCFFKey(string Key)
        {
            if (Key.Length > 0)
            {
                CFFKeys.Add(Key);
            }
        }

        /// <summary>
        /// Returns the cached value from the last successful lookup, or an empty string when the
        /// key is empty or not cached.
        /// </summary>
        public string LookupCFF(string Key)
        {
            string CFFString = string.Empty;
            if (Key.Length > 0 && CFF.ContainsKey(Key))
            {
                CFFString = CFF[Key];
            }
            return CFFString;
        }

        /// <summary>
        /// Returns true at once when Job equals LastJob, so repeat calls reuse the loaded fields
        /// without querying. A null or empty job returns false without touching state.
        /// </summary>
        public bool LookupJob(string Job)
        {
            if (string.IsNullOrEmpty(Job))
            {
                return false;
            }
            if (string.Equals(Job, LastJob))
            {
                return true;
            }

            GlobalInfo.gblMessage.ShowMessage("Checking Job...");
            // Cleared before the query so that a failure leaves no job marked as loaded, while the
            // other fields keep their old values.
            LastJob = string.Empty;

            // Custom forms are requested only when there are keys to read. Allocations are always
            // requested because CheckJobOperation and the issue methods read LaborAlloc and
            // MaterialAlloc.
            AskQuery.IncludeCustomForms = CFFKeys.Count > 0;
            AskQuery.IncludeOperationAllocations = true;
            AskQuery.IncludeMaterialAllocations = true;
            AskQuery.IncludeMaterialsCustomForm = true;
            // On failure, the busy message is hidden before the error box, and false is returned
            // with LastJob left empty.
            if (!AskQuery.ParseJobQuery(Job))
            {
                GlobalInfo.gblMessage.HideMessage();
                Window.mBoxError(GlobalInfo.SYSPRO.ExtractError(), "Job Lookup");
                return false;
            }

            // Rebuilt from scratch so values from the previous job do not linger.
            CFF.Clear();

            foreach (string Key in CFFKeys)
            {
                if (Key.Length > 0)
                {
                    CFF.Add(Key, AskQuery.CFFString(Key));
                }
                else
                {
                    // Only reachable for keys placed in CFFKeys directly, since AddCFFKey skips
                    // empty ones.
                    CFF.Add(Key, string.Empty);
                }
            }

            // Loads the stock item into the shared StockLookup, and its result is not checked
            // here.
            GlobalInfo.StockLookup.Lookup(AskQuery.StockCode);

            Status = AskQuery.Status;
            Status2 = AskQuery.Status2;
            StockCode = AskQuery.StockCode;
            Warehouse = AskQuery.Warehouse;
            TotalOps = AskQuery.Operations;
            QtyManufactured = AskQuery.QtyManufactured;
            QtyToMake = AskQuery.QtyToMake;
            UOM = AskQuery.JobUOM;
            Confirmed = AskQuery.Confirmed;
            Route = AskQuery.Route;
            Version = AskQuery.Version;
            Release = AskQuery.Release;
            QtyRemaining = QtyToMake - QtyManufactured;

            // Set last so that only a fully loaded job is treated as cached.
            LastJob = Job;
            GlobalInfo.gblMessage.HideMessage();
            return true;
        }
        /// <summary>
        /// Shows the returned Error text in a message box when the check fails.
        /// </summary>
        public bool CheckJobOperation(string Job, int Operation, decimal Quantity)
        {
            string Error = string.Empty;
            if (!CheckJobOperation(Job, Operation, Quantity, ref Error))
            {
                Window.mBoxError(Error);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Checks run in order, and the first failing one sets Error. The job must look up; the
        /// operation must be above zero, not above TotalOps and present in LaborAlloc; it must not
        /// already be complete when a positive quantity is booked; and, when Complete is set, the
        /// previous operation must be complete. Example: TotalOps 5 and Operation 6 gives
        /// "Operation must be &lt;= 5".
        /// </summary>
        public bool CheckJobOperation(string Job, int Operation, decimal Quantity, ref string Error)
        {
            Error = string.Empty;
            if (!LookupJob(Job)) // Checks job only when different from previous job
            {
                return false;
            }

            // Only zero is rejected here, so a negative value goes on to the LaborAlloc check.
            if (Operation == 0)
            {
                Error = "Operation must be > 0";
                return false;
            }
            if (Operation > TotalOps)
            {
                Error = "Operation must be <= " + TotalOps.ToString();
                return false;
            }

            if (!AskQuery.LaborAlloc.ContainsKey(Operation))
            {
                Error = "Operation not in job";
                return false;
            }

            // A zero or negative quantity may still be posted to a completed operation.
            if (AskQuery.LaborAlloc[Operation].Completed && Quantity > 0)
            {
                Error = "Operation is complete";
                return false;
            }

            // Only checked when this posting completes the operation, and operation 1 has no
            // predecessor to check.
            if (Operation > 1 && Complete && !AskQuery.LaborAlloc[Operation - 1].Completed)
            {
                Error = "Previous operation is not complete";
                return false;
            }

            // Set only after every check passes, so a failed check keeps the prior Operation.
            this.Operation = Operation;
            return true;
        }

        /// <summary>
        /// Sets GlobalInfo.SYSPRO.BuildToPost only for the duration of the Post.BuildJobIssue call.
        /// PerformAutoIssueBuild ignores the returned flag and checks for post errors instead.
        /// </summary>
        private bool BuildJobIssue(ref string XMLOut)
        {
            GlobalInfo.SYSPRO.BuildToPost = true;
            bool PostResult = Post.BuildJobIssue(ref XMLOut);
            GlobalInfo.SYSPRO.BuildToPost = false;
            return PostResult;
        }
        /// <summary>
        /// Builds one IssueDetails Item per BOM component of StockCode on Post.Route, with quantity
        /// equal to component quantity × Post.KitQty × Factor at three decimals; for example, 2 × 5
        /// × 0.5 gives 5.000. A failed BOM load shows a message, but the XML is still built from
        /// what LSInfo.BOM holds, and Result carries the failure back.
        /// </summary>
        private bool BuildJobIssueViaBOM(ref string XMLOut, decimal Factor)
        {
            clsLSInfo LSInfo = new clsLSInfo();
            bool Result = LSInfo.LoadBOM(StockCode, Post.Route);
            if (!Result)
                Window.mBoxError(LSInfo.ErrorMessage, "Build Job Issue Via BOM");


            gclsXML XML = new gclsXML("IssueDetails", false);
            foreach (BOMComponent BOM in LSInfo.BOM)
            {
                XML.AddLevel("Item", false);
                XML.AddTag("Job", Post.Job);
                XML.AddTag("NonStockedFlag", "N");
                XML.AddTag("Warehouse", BOM.Warehouse);
                XML.AddTag("StockCode", BOM.Component);
                XML.AddTag("QtyIssued", (BOM.Quantity * Post.KitQty * Factor).ToString("F3"));
                XML.AddTag("UnitOfMeasure", BOM.UOM);
                XML.AddTag("QuantityToIssueUom", "S");
                XML.EndLevel();
            }
            XML.Close();
            XMLOut = XML.XMLString;
            XMLDoc = new XmlDocument();
            XMLDoc.PreserveWhitespace = false;
            try
            {
                // PerformAutoIssueBuild passes the IssueXML field as XMLOut by reference, so the
                // string just assigned is what gets parsed here.
                XMLDoc.LoadXml(IssueXML);
            }
            catch (Exception ex)
            {
                Window.mBoxError(ex.Message, "Build Job Issue Via BOM");
                return false;
            }
            // The parsed document becomes Post.XMLReturn, which the bin helpers later read and
            // edit.
            Post.XMLReturn = XMLDoc;
            return Result;
        }

        /// <summary>
        /// Default path: a standard build with no BOM and factor 0, which is unused when UseBOM is
        /// false.
        /// </summary>
        public AutoIssueResponse PerformAutoIssueBuild()
        {
            return PerformAutoIssueBuild(false, 0);
        }

        /// <summary>
        /// Returns eNotRequired without side effects when AutoIssue is off. Otherwise it builds
        /// issue XML, stops on post errors, optionally adds bins, renames the root to PostMaterial,
        /// loads XMLDoc and adjusts each QtyIssued. A negative Post.Quantity is made positive for
        /// the build and flipped back before every return after that point.
        /// </summary>
        public AutoIssueResponse PerformAutoIssueBuild(bool UseBOM, decimal Factor)
        {
            if (!AutoIssue)
            {
                return AutoIssueResponse.eNotRequired;
            }

            GlobalInfo.gblMessage.ShowMessage("Issuing material");
            IssueXML = string.Empty;

            // A negative quantity means a return of material. The build runs on the absolute value
            // with completed allocations included and no max-outstanding top-up, and minus signs
            // are added back afterwards; for example, -10 is built as 10, and a QtyIssued of 4
            // becomes -4.
            bNegIssue = Post.Quantity < 0;
            if (bNegIssue)
            {
                Post.Quantity = Math.Abs(Post.Quantity);
                Post.PostDetail.IssueCompletedAllocations = true;
                Post.PostDetail.IssueToMaxOutstanding = false;
            }
            else
            {
                Post.PostDetail.IssueCompletedAllocations = IssueCompletedAllocations;
                Post.PostDetail.IssueToMaxOutstanding = IssueToMaxOutstanding;
            }

            if (UseBOM)
            {
                if (!BuildJobIssueViaBOM(ref IssueXML, Factor))
                {
                    GlobalInfo.gblMessage.HideMessage();
                    if (bNegIssue)
                    {
                        Post.Quantity = -Post.Quantity;
                    }
                    return AutoIssueResponse.eError;
                }
            }
            else
            {
                // When the job's component equals its parent, the build is asked to return items
                // whose issue quantity is zero, so the loop below can fill them from the
                // FromParent value.
                Post.PostDetail.ReturnWhenQtyIssueZero = AskQuery.ComponentEqParent;
                BuildJobIssue(ref IssueXML);
            }

            GlobalInfo.gblMessage.HideMessage();
            // Checked before the general error box so that this specific error can be treated as
            // nothing to issue.
            if (NoMaterialOK && Post.ErrorExists(300186))
            {
                if (bNegIssue)
                {
                    Post.Quantity = -Post.Quantity;
                }
                return AutoIssueResponse.eNoMaterial;
            }
            if (Window.mBoxPostError())
            {
                if (bNegIssue)
                {
                    Post.Quantity = -Post.Quantity;
                }
                return AutoIssueResponse.eError;
            }

            // The fixed bin wins over warehouse default bins. Both helpers edit Post.XMLReturn, so
            // IssueXML is reread from it.
            if (!string.IsNullOrEmpty(AutoIssueBin))
            {
                AddBinToAutoIssue();
                IssueXML = Post.XMLReturn.InnerXml;
            }
            else if (AutoIssueWhseBin)
            {
                AddWhseBinToAutoIssue();
                IssueXML = Post.XMLReturn.InnerXml;
            }

            // A plain text replace, which renames both the opening and the closing root tag.
            IssueXML = IssueXML.Replace("IssueDetails", "PostMaterial");
            XMLDoc = new XmlDocument();
            XMLDoc.PreserveWhitespace = false;
            try
            {
                XMLDoc.LoadXml(IssueXML);
            }
            catch
            {
                if (bNegIssue)
                {
                    Post.Quantity = -Post.Quantity;
                }
                return AutoIssueResponse.eError;
            }
            XmlNodeList nodes = XMLDoc.GetElementsByTagName("QtyIssued");
            List<XmlNode> nodeCopy = new List<XmlNode>();
            foreach (XmlNode n in nodes)
            {
                nodeCopy.Add(n);
            }
            foreach (XmlNode x in nodeCopy)
            {
                // A zero quantity either takes the parent-derived quantity, when the component
                // equals the parent, or drops its Item. A nonzero quantity only gets the minus
                // sign for returns. Convert.ToDecimal throws on non-numeric text.
                if (Convert.ToDecimal(x.InnerText) == 0)
                {
                    if (AskQuery.ComponentEqParent)
                    {
                        try
                        {
                            // The quantity comes from the FromParent custom form value of the
                            // allocation at ComponentEqParentSeqNum. Any lookup or arithmetic
                            // failure lands in the catch, which shows the message and leaves the
                            // zero in place.
                            AskQueryClass.MaterialAllocDetail m = AskQuery.MaterialAlloc[AskQuery.ComponentEqParentSeqNum];
                            string SourceQty = m.CFFinfo["FromParent"];
                            Decimal NewQty = 0;
                            if (GlobalInfo.TryParseDecimal(SourceQty))
                            {
                                NewQty = decimal.Parse(SourceQty);
                            }

                            // A full-job quantity uses the stored text unchanged; otherwise it is
                            // scaled. For example, FromParent 20 with QtyToMake 100 and
                            // Post.Quantity 25 gives 20 / 100 × 25 = 5.
                            if (Post.Quantity == AskQuery.QtyToMake)
                            {
                                x.InnerText = SourceQty;
                            }
                            else
                            {
                                NewQty = (NewQty / AskQuery.QtyToMake) * Post.Quantity;
                                x.InnerText = NewQty.ToString();
                            }
                            // NewQty stays 0 when the source text does not parse, and then no sign
                            // is added.
                            if (bNegIssue && NewQty != 0)
                            {
                                x.InnerText = "-" + x.InnerText.Trim();
                            }

                        }
                        catch (Exception ex)
                        {
                            Window.mBoxError(ex.Message, "Building job issue where component = parent");
                        }
                    }
                    else
                    {
                        // The Item node is removed; the loop runs over a copy of the
                        // GetElementsByTagName list, so the removal does not disturb it.
                        x.ParentNode.ParentNode.RemoveChild(x.ParentNode);
                    }
                }
                else
                {
                    if (bNegIssue)
                    {
                        x.InnerText = "-" + x.InnerText.Trim();
                    }
                }
            }
            // Post.Quantity is restored here on the eOk path; the earlier returns restore it
            // before returning.
            if (bNegIssue)
            {
                Post.Quantity = -Post.Quantity;
            }
            return AutoIssueResponse.eOk;
        }

        /// <summary>
        /// Walks the IssueDetails children of Post.XMLReturn and gives each Item a Bins entry for
        /// AutoIssueBin. It uses the Item's QuantityToIssue or QtyIssued, whichever appears last,
        /// and AddBin skips Items with neither.
        /// </summary>
        public void AddBinToAutoIssue()
        {
            string Qty = string.Empty;
            foreach (XmlNode n in Post.XMLReturn)
            {
                if (n.Name == "IssueDetails")
                {
                    foreach (XmlNode n2 in n)
                    {
                        if (n2.Name == "Item")
                        {
                            Qty = string.Empty;
                            foreach (XmlNode n3 in n2.ChildNodes)
                            {
                                if (n3.Name == "QuantityToIssue" || n3.Name == "QtyIssued")
                                {
                                    Qty = n3.InnerXml;
                                }
                            }
                            AddBin(Qty, n2, AutoIssueBin);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works in two passes. It first sends one query listing each item's warehouse and stock
        /// code through GlobalInfo.SYSPRO.Query and maps each stock code to its DefaultBin from the
        /// reply. It then adds a Bins entry to each Item in Post.XMLReturn with that bin and the
        /// Item's QtyIssued.
        /// </summary>
        public void AddWhseBinToAutoIssue()
        {
            string Qty = string.Empty;
            string Stock = string.Empty;
            string Warehouse = string.Empty;
            string Bin = string.Empty;

            gclsXML XML = new gclsXML("Query", false);

            foreach (XmlNode n in Post.XMLReturn)
            {
                if (n.Name == "IssueDetails")
                {
                    foreach (XmlNode n2 in n)
                    {
                        if (n2.Name == "Item")
                        {
                            XML.AddLevel("Item");
                            foreach (XmlNode n3 in n2.ChildNodes) // Build Query XML
                            {
                                switch (n3.Name)
                                {
                                    case "Warehouse":
                                        XML.AddTag("Warehouse", n3.InnerXml);
                                        break;
                                    case "StockCode":
                                        XML.AddTag("StockCode", n3.InnerXml);
                                        Stock = n3.InnerXml;
                                        break;
                                }
                            }
                            XML.EndLevel();
                        }
                    }
                }
            }
            XML.Close();
            string QueryResult = GlobalInfo.SYSPRO.Query("EDIQSW", XML.XMLString);
            Dictionary<string, string> Bins = new Dictionary<string, string>();
            XmlDocument Query = new XmlDocument();
            Query.PreserveWhitespace = false;
            try
            {
                Query.LoadXml(QueryResult);
            }
            catch (Exception ex)
            {
                // A failed query is shown, and the items go on without default bins.
                Window.mBoxError(string.IsNullOrEmpty(GlobalInfo.SYSPRO.ErrorString) ? ex.Message : GlobalInfo.SYSPRO.ExtractError(), "Warehouse Default Bins");
                return;
            }
            // Only the first default bin seen for each stock code is kept.
            XmlNodeList nodes = Query.GetElementsByTagName("Item");
            foreach (XmlNode n in nodes)
            {
                // Stock and Bin are not reset per Item, so a reply Item missing either tag reuses
                // the value from the Item before it.
                foreach (XmlNode n2 in n.ChildNodes)
                {
                    switch (n2.Name)
                    {
                        case "StockCode":
                            Stock = n2.InnerXml;
                            break;
                        case "DefaultBin":
                            Bin = n2.InnerXml;
                            break;
                    }
                }
                if (!Bins.ContainsKey(Stock))
                {
                    Bins.Add(Stock, Bin);
                }
            }

            nodes = Post.XMLReturn.GetElementsByTagName("Item");
            foreach (XmlNode n in nodes)
            {
                foreach (XmlNode x in n.ChildNodes)
                {
                    switch (x.Name)
                    {
                        case "StockCode":
                            Stock = x.InnerXml;
                            break;
                        case "QtyIssued":
                            Qty = x.InnerXml;
                            break;
                    }
                }
                // Qty and Stock also carry over between Items when a tag is missing.
                AddBin(Qty, n, Bins[Stock]);
            }
        }

        /// <summary>
        /// Appends Bins, holding BinLocation and BinQuantity, under the item, creating the elements
        /// from Post.XMLReturn so they belong to that document. An empty Qty adds nothing. For a
        /// return, a quantity of 4 is written as -4 because the build used absolute values.
        /// </summary>
        private void AddBin(string Qty, System.Xml.XmlNode Node, string Bin)
        {
            if (!string.IsNullOrEmpty(Qty))
            {
                XmlNode l = null;
                XmlNode m = null;
                l = Post.XMLReturn.CreateElement("Bins");
                Node.AppendChild(l);

                m = Post.XMLReturn.CreateElement("BinLocation");
                m.InnerText = Bin;
                l.AppendChild(m);

                m = Post.XMLReturn.CreateElement("BinQuantity");
                m.InnerText = (bNegIssue ? "-" : "") + Qty.Trim();
                l.AppendChild(m);
            }
        }

        /// <summary>
        /// Returns true without posting when AutoLabor is off. Otherwise it builds labor XML via
        /// Post and stops on a build error shown by mBoxPostError(false). It then rewrites the text
        /// into a PostLabour document with the employee on each item, sets the rate parameter and
        /// posts, returning false if the posting reports an error.
        /// </summary>
        public bool PerformAutoLabor()
        {
            if (!AutoLabor)
            {
                return true;
            }

            GlobalInfo.gblMessage.ShowMessage("Issuing labor");
            IssueXML = string.Empty;
            if (!Post.BuildLaborIssue(ref IssueXML))
            {
                return false;
            }
            if (Window.mBoxPostError(false))
            {
                return false;
            }
            IssueXML =IssueXML.Replace("IssueDetails", "PostLabour");
            // Inserted by string replace before every closing Item tag, so each item carries the
            // same Employee.
            IssueXML = IssueXML.Replace("</Item>", "<LEmployee>" + Employee + "</LEmployee></Item>");
            if (!Complete) // forcefully not complete whether SYSPRO wants it or not because it will do calcs in the background that messup material cost
            {
                IssueXML = IssueXML.Replace("<OperCompleted>Y</OperCompleted>", "<OperCompleted>N</OperCompleted>");
            }
            if (UseWCRates)
            {
                Post.AddExtraParameters("UseWCRateIfEmpRateZero", "Y");
            }
            else
            {
                Post.AddExtraParameters("UseWCRateIfEmpRateZero", "N");
            }
            Post.PerformLaborIssue(IssueXML);

            return !Window.mBoxPostError();
        }

        /// <summary>
        /// Returns true with no posting when Scrap is off or Post.ScrapQty is 0. Otherwise it fills
        /// Post's work centre, rate and times from the operation's labor allocation, scales the
        /// runtime and posts a labor issue. The result is Post.PostError rather than the error box
        /// used elsewhere.
        /// </summary>
        public bool PerformScrap()
        {
            if (!Scrap)
            {
                return true;
            }

            if (Post.ScrapQty == 0)
            {
                return true;
            }

            GlobalInfo.gblMessage.ShowMessage("Processing Scrap...");

            // With no operation required, scrap is booked at the last operation, and Operation is
            // put back to 0 after posting.
            if (eOperation == OperationFlag.NotRequired)
            {
                Post.Operation = TotalOps.ToString();
                Operation = TotalOps;
            }

            // If the operation has no allocation, Post keeps whatever work centre and times it
            // already held.
            if (AskQuery.LaborAlloc.ContainsKey(Operation))
            {
                Post.WorkCenter = AskQuery.LaborAlloc[Operation].WorkCenter;
                Post.RateIndicator = AskQuery.LaborAlloc[Operation].RateIndicator;
                Post.Runtime = AskQuery.LaborAlloc[Operation].UnitRunTime;
                Post.StartupTime = AskQuery.LaborAlloc[Operation].StartupTime;
                Post.SetupTime = AskQuery.LaborAlloc[Operation].SetupTime;
                Post.TeardownTime = AskQuery.LaborAlloc[Operation].ShutdownTime;
            }

            // Runtime is per unit, so it is multiplied by the kit quantity when one is set, or
            // else by the posted quantity; for example, a unit run time of 0.2 with Quantity 50
            // gives 10.
            if (Post.KitQty > 0)
            {
                Post.Runtime = Post.Runtime * Post.KitQty;
            }
            else
            {
                Post.Runtime = Post.Runtime * Post.Quantity;
            }
            Post.Complete = Complete;
            Post.PerformLaborIssue();
            GlobalInfo.gblMessage.HideMessage();
            if (eOperation == OperationFlag.NotRequired)
            {
                Post.Operation = string.Empty;
                Operation = 0;
            }
            return Post.PostError;

        }

        /// <summary>
        /// The scrap code must exist in the Reject list and the quantity must be nonzero, so
        /// negatives are accepted. Each failure shows its own message box.
        /// </summary>
        public bool CheckScrap(string ScrapCode, decimal Quantity)
        {
            if (!GlobalInfo.Lists.Lookup("Reject", ScrapCode))
            {
                Window.mBoxError("Invalid Scrap Code");
                return false;
            }
            if (Quantity == 0)
            {
                Window.mBoxError("Invalid Scrap Quantity");
                return false;
            }
            return true;
        }
        public bool CheckMaterial(string Material, QuantityTextBox Quantity)
        {
            return true;
        }
        /// <summary>
        /// Only a basis of M requires a cost. The text must parse as a decimal, it is then stored
        /// in Post.Cost, and zero is refused unless ZeroCostOK is set. Failures set Error instead
        /// of showing a box, which leaves display to the caller.
        /// </summary>
        public bool CheckCost(myTextbox tbCost)
        {
            Error = string.Empty;
            if (Basis != "M")
            {
                return true;
            }
            if (!GlobalInfo.TryParseDecimal(tbCost.Text))
            {
                Error = "Invalid cost";
                return false;
            }
            else
            {
                Post.Cost = Convert.ToDecimal(tbCost.Text);
                if (!ZeroCostOK && Post.Cost == 0)
                {
                    Error = "Zero cost not allowed";
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Entry point for material. A null Post.Material fails, and a non-empty list takes the
        /// manual kit path. Otherwise the auto build runs, with Scrap choosing the BOM path and
        /// AskQuery.QtyToMakeFactor as the factor, before PerformAutoKitIssue posts the result.
        /// </summary>
        public bool PerformAutoIssue()
        {
            if (Post.Material == null)
            {
                return false;
            }

            if (Post.Material.Count > 0)
            {
                return PerformManualKitIssue();
            }

            switch (PerformAutoIssueBuild(Scrap, AskQuery.QtyToMakeFactor))
            {
                case AutoIssueResponse.eError:
                    return false;
                case AutoIssueResponse.eOk:
                    break;
                case AutoIssueResponse.eNoMaterial:
                    return true;
                case AutoIssueResponse.eNotRequired:
                    return true;
            }
            return PerformAutoKitIssue();
        }

        /// <summary>
        /// Posts the XMLDoc left by PerformAutoIssueBuild. With AutoIssueCheck on, each Item is
        /// added to a fresh clsLSInfo. When a bin is asked for or the component is lot-traceable or
        /// serialised, frmLots is shown, and the chosen lots, serials and bins are appended as
        /// children of that Item. A cancel returns false with nothing posted.
        /// </summary>
        private bool PerformAutoKitIssue()
        {
            GlobalInfo.gblMessage.ShowMessage("Issuing material");
            XmlNodeList nodes = null;

            clsLSInfo LSInfo = new clsLSInfo();
            string StockCode = string.Empty;
            decimal ItemQty = 0;
            string ItemQtyStr = string.Empty;
            string iType = string.Empty;
            string Warehouse = string.Empty;
            if (AutoIssueCheck)
            {
                nodes = XMLDoc.GetElementsByTagName("Item");
                foreach (XmlNode n in nodes)
                {
                    foreach (XmlNode x in n.ChildNodes)
                    {
                        switch (x.Name)
                        {
                            case "StockCode":
                                StockCode = x.InnerText;
                                break;
                            case "QtyIssued":
                                {
                                    ItemQtyStr = x.InnerText;
                                    // Quantities made negative for a return, such as -4, parse as
                                    // negative values here.
                                    ItemQty = Convert.ToDecimal(ItemQtyStr);
                                    break;
                                }
                            case "QuantityToIssueUom":
                                iType = x.InnerText;
                                break;
                            case "Warehouse":
                                Warehouse = x.InnerText;
                                break;
                        }
                    }
                    // These locals are only overwritten when a tag is present, so a missing tag in
                    // one Item keeps the previous Item's value.
                    LSInfo.AddItem(this.StockCode, StockCode, ItemQty, iType, string.Empty, Warehouse);
                    if (AutoIssueAskBin || LSInfo.ComponentInfo.Lots == gclsStockCodes.eLots.Traceable || LSInfo.ComponentInfo.Serials != gclsStockCodes.eSerials.None)
                    {
                        My.MyProject.Forms.frmLots.LSInfo = LSInfo;
                        My.MyProject.Forms.frmLots.ParentQty = 1;
                        My.MyProject.Forms.frmLots.Initialize();
                        bool Cancel = (My.MyProject.Forms.frmLots.ShowDialog() == DialogResult.Cancel);
                        Application.DoEvents();
                        if (Cancel)
                        {
                            return false;
                        }
                        if (LSInfo.LotInfo != null)
                        {
                            XmlElement qty = null;
                            foreach (LSDetail.LotSerialDetail l in LSInfo.LotInfo.LotList)
                            {
                                qty = XMLDoc.CreateElement("Lot");
                                qty.InnerText = l.LSInfo;
                                n.AppendChild(qty);
                            }
                        }
                        if (LSInfo.SerialInfo != null)
                        {
                            XmlElement qty = null;
                            XmlElement qty2 = null;
                            foreach (LSDetail.LotSerialDetail l in LSInfo.SerialInfo.SerialList)
                            {
                                qty = XMLDoc.CreateElement("Serials");
                                n.AppendChild(qty);
                                qty2 = XMLDoc.CreateElement("SerialNumber");
                                qty2.InnerText = l.LSInfo;
                                qty.AppendChild(qty2);
                                qty2 = XMLDoc.CreateElement("SerialQuantity");
                                qty2.InnerText = l.Quantity.ToString();
                                qty.AppendChild(qty2);
                            }
                        }
                        if (LSInfo.BinInfo != null)
                        {
                            XmlElement qty = null;
                            XmlElement qty2 = null;
                            foreach (LSDetail.LotSerialDetail l in LSInfo.BinInfo.BinList)
                            {
                                qty = XMLDoc.CreateElement("Bins");
                                n.AppendChild(qty);
                                qty2 = XMLDoc.CreateElement("BinLocation");
                                qty2.InnerText = l.LSInfo;
                                qty.AppendChild(qty2);
                                qty2 = XMLDoc.CreateElement("BinQuantity");
                                qty2.InnerText = l.Quantity.ToString();
                                qty.AppendChild(qty2);
                            }
                        }
                    }
                    // A new clsLSInfo per Item keeps one item's lot and serial picks out of the
                    // next.
                    LSInfo = new clsLSInfo();
                }
            }
            // XMLDoc is cleared after serialising, so each kit issue needs a fresh
            // PerformAutoIssueBuild first.
            IssueXML = XMLDoc.OuterXml;
            nodes = null;
            XMLDoc = null;
            // Warnings are ignored only for this posting, when either allocation option is on, and
            // the flag is reset afterwards.
            Post.ForceIgnoreWarnings = IssueCompletedAllocations | IssueToMaxOutstanding;
            Post.PerformJobIssue(IssueXML);
            Post.ForceIgnoreWarnings = false;
            return !Window.mBoxPostError();
        }

        /// <summary>
        /// Used when Post.Material already lists items. It allocates them to the job, stops if that
        /// reports an error, and then issues with Post.ForceIgnoreWarnings set to true.
        /// </summary>
        private bool PerformManualKitIssue()
        {
            GlobalInfo.gblMessage.ShowMessage("Issuing material");

            Post.PerformJobAllocation();
            if (Window.mBoxPostError(false))
            {
                return false;
            }

            Post.ForceIgnoreWarnings = true;
            Post.PerformJobIssue();

            return !Window.mBoxPostError();
        }

    }

}
