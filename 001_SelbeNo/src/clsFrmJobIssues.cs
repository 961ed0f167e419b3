/*
 * Runs a job issue form in which the settings read at load decide which scan fields exist.
 * PerformPost checks those fields and posts a job issue through the shared Post object. If the
 * post returns errors or warnings, it settles known warning codes, may ask the operator, and can
 * post again after allocating stock to the job or after issuing part of the quantity against
 * existing material allocation lines. QueryMaterial runs a WIP query for the job and totals the
 * allocation lines that match Post's stock code and warehouse; both Stock_Event and
 * CheckAllocations use it. PartialIssue reads again the response that QueryMaterial leaves in
 * ParseXML, so it must run after a QueryMaterial call.
 */
using System;
using System.Windows.Forms;
using System.Xml;


using SelbeNo.myControls;

namespace SelbeNo
{
    /// <summary>
    /// Form built on DirectForm for the eJobIssues program; its fields are created in frm_Load, not
    /// in the constructor.
    /// </summary>
    internal class clsFrmJobIssues:DirectForm
    {
        /// <summary>
        /// Builds the WIP query request; QueryMaterial sets IncludeMaterialAllocations on it before
        /// each JobQuery.
        /// </summary>
        AskQueryClass AskQuery;

        bool bClearAll;
        /// <summary>
        /// Setting text compared with "Yes" in CheckAllocations and Stock_Event; on load "Always"
        /// becomes "Yes" when no OverIssue setting exists.
        /// </summary>
        string sAutoAllocate;
        /// <summary>
        /// Asks before allocating a stock code that is not yet allocated to the job, and also sets
        /// bAskOverIssue when the OverIssue setting is empty.
        /// </summary>
        bool bAskAllocate;
        /// <summary>
        /// The code acts on "Issue" (override over-issue error 300092) and "Allocate" (allocate the
        /// shortfall); any other value does neither.
        /// </summary>
        string sOverIssue;
        bool bAskOverIssue;
        /// <summary>
        /// Created only when AskHierarchy is yes, so every use checks for null.
        /// </summary>
        myTextbox tbHierarchy;
        /// <summary>
        /// Default hierarchy written back into tbHierarchy on each clear.
        /// </summary>
        string sHierarchy;
        /// <summary>
        /// True for the Labels setting "Yes" or "Operator"; a successful post then prints labels.
        /// </summary>
        bool bLabels;
        bool bRealTime;
        /// <summary>
        /// Set from DisplayQtys: any value not starting with "N" shows quantities, and a value
        /// starting with "B" shows required/issued in place of available.
        /// </summary>
        bool bDispQty;
        bool bDispQtyBoth;
        bool bDispUOM;
        bool bNeedUOM;
        /// <summary>
        /// Stock_Event queries the job only when this is set or the warehouse field holds "**".
        /// </summary>
        bool bNeedLookup;

        /// <summary>
        /// Set by QueryMaterial when at least one allocation line matched Post's stock code and
        /// warehouse.
        /// </summary>
        bool bExists;
        /// <summary>
        /// Job-unit totals over matching lines, reset at the start of each QueryMaterial parse.
        /// </summary>
        decimal dAvail;
        decimal dReqd;
        decimal dIssued;
        decimal dStkAvail;
        /// <summary>
        /// Unit of measure of the last matching allocation line.
        /// </summary>
        string sUOM;
        string sDefaultWhse;
        bool bWhseFlag;
        string sDefaultBin;
        /// <summary>
        /// Bin mode; the code acts on "Restrict", "Default" and "Warehouse", and sDefaultBin is
        /// kept only for the first two.
        /// </summary>
        string sBinFlag;
        // Member definitions

        public clsFrmJobIssues():base (gclsInfo.eProgram.eJobIssues)
        {

            AskQuery = new AskQueryClass();

            // Defaults that stay in use until frm_Load reads the program settings.
            sAutoAllocate = "No";
            sOverIssue = "No";
            sHierarchy = string.Empty;
            sUOM = string.Empty;

            // The fields are built in frm_Load because they depend on settings read there.
            this.Load += new EventHandler(frm_Load);
       
            Start("JobIssues", "Job Issues");
        }

        /// <summary>
        /// Full clear, the same as Clear(true).
        /// </summary>
        internal override void Clear()
        {
           Clear(true);
        }

        /// <summary>
        /// Resets Post and every field, restores the defaults for bin, hierarchy, label quantity
        /// (1) and warehouse, then moves focus to the job field. PerformPost calls Clear(false)
        /// after a successful post.
        /// </summary>
        internal override void Clear(bool ClearAll)
        {
          
            Post.Clear();
            
            base.Clear(ClearAll);
            tbSerial.Clear();
       
            be.Clear();
            tbQuantity.Clear();
            // tbBin is null when the bin is restricted to a default; otherwise it gets the default
            // bin, which is empty unless BinFlag is Restrict or Default.
            if (tbBin != null) { tbBin.Clear(); }
            if (tbBin != null) { tbBin.Text=sDefaultBin; }
            tbLot.Clear();
            if (tbHierarchy != null) { tbHierarchy.Text = sHierarchy; }
            ClearTB(tbLabelCode);
            
            if (tbLabelQty != null) 
            {
                tbLabelQty.Clear();
                tbLabelQty.Text = "1";
            }

            tbJob.Clear();
            // bd is null when the warehouse is restricted, since no warehouse field is created.
            if (bd != null) { bd.Text = sDefaultWhse; }
            // Focus returns to the job, which is the first field of the next issue.
            cChain.ToFocus = tbJob; 
            cChain.ForceFocus();
        }

        /// <summary>
        /// Sends a "WIPQRY" query for the job number, loads the reply into ParseXML, and walks each
        /// MaterialAlloc under WipQuery, adding the lines for Post's stock code and warehouse into
        /// dReqd, dIssued and dAvail. It shows the SYSPRO error and returns 0 when the reply does
        /// not load.
        /// </summary>
        decimal QueryMaterial()
        {
            string XMLstring = "WIPQRY";
            gclsXML Query = null;

            // Only MaterialAlloc children are read below, so the query has to return allocations.
            AskQuery.IncludeMaterialAllocations = true;
            Query = AskQuery.JobQuery(tbJob.Text);
          
            // ParseXML keeps this reply, and PartialIssue walks it again later.
            if (!ParseXML.Load(GlobalInfo.SYSPRO.Query(XMLstring, Query.XMLString)))
            {
                Window.mBoxError(GlobalInfo.SYSPRO.ExtractError(), "Job Number");
                return 0;
            }

            string sStockCode = string.Empty;
            string sWhse = string.Empty;
            decimal dQtyReqdAvail = 0;
            decimal dStkQtyIss = 0;
            decimal dStkReqd = 0;
            decimal dStkQtyAvail = 0;
            string sHierarchy = string.Empty;
            string sHierarchyTemp = string.Empty;
            string sUOMTemp = string.Empty;

            bExists = false;
            dAvail = 0;
            dReqd = 0;
            dIssued = 0;

            foreach (XmlNode node in ParseXML.CurrentLevel)
            {
                switch (node.Name)
                {
                    case "WipQuery":
                        
                        foreach (XmlNode child in node.ChildNodes)
                        {
                            switch (child.Name)
                            {
                                case "MaterialAlloc":
                                    // Stock code and quantities start at zero for each allocation
                                    // line, so a line lacking an element does not reuse the
                                    // previous line's number.
                                    sStockCode = string.Empty;
                                    dStkReqd = 0;
                                    dStkQtyIss = 0;
                                    dStkQtyAvail = 0;
                                    decimal dLineReqd = 0;
                                    decimal dLineIssued = 0;

                                    foreach (XmlNode item in child.ChildNodes)
                                    {
                                        switch (item.Name)
                                        {
                                            case "StockCode":
                                                sStockCode = item.InnerText;
                                                break;

                                            case "Warehouse":
                                                sWhse = item.InnerText;
                                                break;

                                            case "StockingTotalQtyReqd":
                                                dStkReqd = Convert.ToDecimal(item.InnerText);
                                                break;

                                            case "StockingQtyIssued":
                                                dStkQtyIss = Convert.ToDecimal(item.InnerText);
                                                break;

                                            case "TotalQtyReqd":
                                                dLineReqd = Convert.ToDecimal(item.InnerText);
                                                break;

                                            case "QtyIssued":
                                                dLineIssued = Convert.ToDecimal(item.InnerText);
                                                break;

                                            case "Uom":
                                                sUOMTemp = item.InnerText;
                                                break;

                                            // The hierarchy levels are joined with "/", so levels
                                            // A, B and C give "A/B/C"; Job1 starts the text over.
                                            case "HierarchyJob1":
                                                sHierarchyTemp = item.InnerText;
                                                break;

                                            case "HierarchyJob2":
                                                sHierarchyTemp += "/" + item.InnerText;
                                                break;

                                            case "HierarchyJob3":
                                                sHierarchyTemp += "/" + item.InnerText;
                                                break;

                                            case "HierarchyJob4":
                                                sHierarchyTemp += "/" + item.InnerText;
                                                break;

                                            case "HierarchyJob5":
                                                sHierarchyTemp += "/" + item.InnerText;
                                                break;

                                            default:
                                                // Just ignore all of the others
                                                break;
                                        }
                                    }

                                    // Stock_Event and PerformPost fill Post.StockCode and
                                    // Post.Warehouse before this compare is made.
                                    if (sStockCode == Post.StockCode && sWhse == Post.Warehouse)
                                    {
                                        dReqd = dReqd + dLineReqd;
                                        dIssued = dIssued + dLineIssued;
                                        // Uses this line's own values. For example, reqd 10/issued
                                        // 4 then reqd 5/issued 5 gives 6 and then 0, so dAvail
                                        // becomes 6.
                                        dQtyReqdAvail = dLineReqd - dLineIssued;

                                        // A line issued beyond its requirement gives a negative
                                        // remainder, which is skipped so that it does not lower
                                        // the total.
                                        if (dQtyReqdAvail > 0) { dAvail = dAvail + dQtyReqdAvail; }
                                        
                                        dStkQtyAvail = dStkReqd - dStkQtyIss;
                                        
                                        if (dStkQtyAvail > 0)
                                        {
                                            dStkAvail = dStkAvail + dStkQtyAvail;
                                        }

                                        // When several lines match, the hierarchy and unit of the
                                        // last one are kept.
                                        sHierarchy = sHierarchyTemp;

                                        sUOM = sUOMTemp;

                                        bExists = true;
                                    } 	
                                    break;

                                default:
                                    // Just ignore all of the others
                                    break;
                            }
                        }
                        break;

                    default:
                        // Just ignore all of the others
                        break;
                }

            }

            // The queried hierarchy is copied only when Post has none, so a value already in Post
            // is kept.
            if (sHierarchy.Length > 0 && Post.Hierarchy.Length == 0)
            {
                Post.Hierarchy = sHierarchy;
            }

            // Prefers the job-unit total available. It falls back to the stocking-unit remainder of
            // the last matching line when the job-unit total is zero.
            if (dAvail > 0) { return dAvail; }
            else { return dStkQtyAvail; }
        }

        /// <summary>
        /// Spreads Post.Quantity over the matching lines of the last WIP reply and posts one job
        /// issue per line, each up to that line's remainder. Any quantity left over stays in
        /// Post.Quantity, and the method returns true only if some remains. For example, 10 to
        /// issue with line remainders 4 and 3 posts 4 and then 3, leaves 3 and returns true, and
        /// CheckAllocations then allocates that 3.
        /// </summary>
        bool PartialIssue()
        {
            // Reads the reply that QueryMaterial loaded; no new query is made.
            ParseXML.ResetToRoot();
            bool found = ParseXML.NextLevel("WipQuery");

            if (!found)
            {
                MessageBox.Show("Error in WIP Query", "Job Number", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }

            string sStockCode = string.Empty;
            string sLine = string.Empty;
            string sWhse = string.Empty;
            decimal dQtyAvail = 0;
            decimal dQtyReqd = 0;
            decimal dQtyIss = 0;
            decimal dStockQtyReqd = 0;
            decimal dStockQtyIss = 0;

            // dQty counts down the quantity still to place; lines are skipped once it reaches
            // zero.
            decimal dQty = Post.Quantity;

            foreach (XmlNode node in ParseXML.CurrentLevel)
            {
                switch (node.Name)
                {
                    case "MaterialAlloc":
                        sStockCode = string.Empty;
                        sWhse = string.Empty;
                        dQtyReqd = 0;
                        dQtyIss = 0;

                        foreach (XmlNode item in node.ChildNodes)
                        {
                            switch (item.Name)
                            {
                                case "StockCode":
                                    sStockCode = item.InnerText;
                                    break;

                                case "Line":
                                    sLine = item.InnerText;
                                    break;

                                case "Warehouse":
                                    sWhse = item.InnerText;
                                    break;

                                case "StockingTotalQtyReqd":
                                    dStockQtyReqd = Convert.ToDecimal(item.InnerText);
                                    break;

                                case "StockingQtyIssued":
                                    dStockQtyIss = Convert.ToDecimal(item.InnerText);
                                    break;

                                case "TotalQtyReqd":
                                    dQtyReqd = Convert.ToDecimal(item.InnerText);
                                    break;

                                case "QtyIssued":
                                    dQtyIss = Convert.ToDecimal(item.InnerText);
                                    break;

                                default:
                                    // Just ignore all of the others
                                    break;
                            }
                        }

                        if (sStockCode == Post.StockCode && sWhse == Post.Warehouse && dQty>0)
                        {
                            // The stocking-unit remainder comes first, and the job-unit remainder
                            // is used only when that is exactly zero.
                            dQtyAvail = dStockQtyReqd - dStockQtyIss;

                            if (dQtyAvail == 0)
                            {
                                dQtyAvail = dQtyReqd - dQtyIss;
                            }

                            if (dQtyAvail > 0)
                            {
                                // A line takes no more than what is still to be issued.
                                if (dQtyAvail > dQty)
                                {
                                    dQtyAvail = dQty;
                                }

                                // The "#0.###" format rounds to three decimals, so 2.34567 is
                                // posted as 2.346.
                                Post.Quantity = Convert.ToDecimal(dQtyAvail.ToString("#0.###"));
                                Post.Line = Convert.ToInt32(sLine);

                                dQty = dQty - dQtyAvail;

                                // Each matching line gets its own issue posting with its own Line
                                // number.
                                Post.PerformJobIssue();
                            }
                        }
                        break;

                    default:
                        // Just ignore all of the others
                        break;
                }
            }

            // Leaves the unissued rest (3 in the example above) as the quantity for the allocation
            // and the final issue that follow.
            Post.Quantity = 0;
            if (dQty > 0) { Post.Quantity = Convert.ToDecimal(dQty.ToString("#0.###")); }
            return dQty != 0;
        }

        /// <summary>
        /// Checks each field in turn and stops with false at the first that fails, then posts the
        /// issue. Known warnings and allocation shortfalls may lead to a second post. After success
        /// it prints labels if set and clears for the next scan.
        /// </summary>
        public override bool PerformPost()
        {
            gmdlUtility.WriteDebug("cslFrmJobIssue.PerformPost", "Begin Post");
            // Clears values left by an earlier attempt or by Stock_Event before the fields are
            // checked.
            Post.Clear();
            Post.RealTimeGL = bRealTime;
       
            if (!gmdlChecks.CheckJob(tbJob))                return false;
            if (!gmdlChecks.CheckWH(bd))                    return false;
            if (!gmdlChecks.CheckStk(be))                   return false;
            if (!gmdlChecks.CheckQty(tbQuantity))           return false;
            
            if (!gmdlChecks.CheckBin(tbBin))                return false;
            // With Restrict and a default bin no bin field exists, so the default bin is put in
            // Post directly.
            if (sBinFlag == "Restrict" && !string.IsNullOrEmpty(sDefaultBin))
            {
                Post.Bin = sDefaultBin;
            }
            
            if (!gmdlChecks.CheckLot(tbLot))                return false;
            if (!gmdlChecks.CheckRef(bf))                   return false;
            if (!gmdlChecks.CheckNote(tbNote))              return false;
            // A scanned serial is added for the current Post quantity.
            if (tbSerial.NotEmpty)                          { Post.AddSerial(tbSerial.Text, Post.Quantity); }

            // When the label quantity field is shown it must be filled before anything is posted.
            if (tbLabelQty != null && tbLabelQty.Empty) { Window.mBoxError("Label Quantity Required"); return false; }

            if (tbHierarchy != null)
            {
                Post.Hierarchy = tbHierarchy.Text.Trim();
            }

            // First attempt, made without forcing warnings.
            Post.PerformJobIssue();

            if (Post.ErrorsOrWarning)
            {
                gmdlUtility.WriteDebug("cslFrmJobIssue.PerformPost", "Errors Or Warning");
                gmdlChecks.ePostWarning WarningState = gmdlChecks.ePostWarning.NoWarning;

                // The warning state is passed through the three known warning codes in turn, so
                // each call sees the result of the ones before it.
                WarningState = gmdlChecks.CheckPostWarning(300015, "Issue to closed Job", "JI");
                WarningState = gmdlChecks.CheckPostWarning(300084, "Stock on partial hold - Continue with issue", "JI", WarningState);
                WarningState = gmdlChecks.CheckPostWarning(240118, "Bin not found in warehouse for stock code - Continue with issue", "JI", WarningState);

                // With OverIssue "Issue", over-issue error 300092 is overridden unless an earlier
                // warning was refused; with AskOverIssue the operator can still answer No.
                if (WarningState != gmdlChecks.ePostWarning.NoOverride && Post.ErrorExists(300092) && sOverIssue == "Issue")
                {
                    WarningState = gmdlChecks.ePostWarning.Override;

                    if (bAskOverIssue && MessageBoxF.Show("Quantity to issue is greater then oustanding allocation - Continue with issue?", "Warning", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1)== System.Windows.Forms.DialogResult.No)
                    {
                        WarningState = gmdlChecks.ePostWarning.NoOverride;
                    }
                }

                // CheckAllocations may post partial issues and an allocation first; the issue is
                // posted again only if it returns true, and warnings are forced only in the
                // Override state.
                if (WarningState != gmdlChecks.ePostWarning.NoOverride && CheckAllocations())
                {
                    Post.ForceIgnoreWarnings = (WarningState == gmdlChecks.ePostWarning.Override);
                    Post.PerformJobIssue();
                }
            }

            // After a posting error the cursor goes to the serial field when serial is scanned
            // first and the field is enabled, otherwise to the warehouse.
            if (Window.mBoxPostError())
            {
                if (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eSerial && tbSerial.Enabled)
                {
                    tbSerial.Focus();
                }
                else if (bd != null)
                {
                    bd.Focus();
                }
            }
            else  // No errors
            {
                if (bLabels)
                {
                    // Labels are printed only after an issue that posted without errors.
                    Post.LabelType = "JOB ISSUE";
           
                    gmdlChecks.CheckQty(tbQuantity);
                    
                    if (tbLabelCode != null) { Post.LabelCode = tbLabelCode.Text; }

                    // The label count is set only when the label quantity text parses as an
                    // integer.
                    if (tbLabelQty != null && GlobalInfo.TryParseInt32(tbLabelQty.Text)) { Post.LabelCount = Convert.ToInt32(tbLabelQty.Text); }

                    Post.PerformEDISCL();

                    Window.mBoxPostError();
                }
       
                // Clear(false) keeps what the base clear keeps when ClearAll is false.
                Clear(false);
            }

            gmdlUtility.WriteDebug("cslFrmJobIssue.PerformPost", "End Post");
            cChain.LastVisible = true;

            // Returns true even after a posting error; false means that a field check failed and
            // nothing was posted.
            return true;
        }

        /// <summary>
        /// Decides whether a failed issue can be posted again. Errors 300087 and 300088 with
        /// AutoAllocate "Yes" allocate the stock, and error 300092 with OverIssue "Allocate" first
        /// issues against existing lines and then allocates the rest. For example, 10 to issue with
        /// 6 available asks "Only 6 currently allocated"; on Yes, PartialIssue posts 6,
        /// PostAllocation allocates, and PerformPost issues the other 4. If neither case applies,
        /// it returns true and the caller posts again.
        /// </summary>
        bool CheckAllocations()
        {
            bool bQuery = false;
            bool bAsk = false;
            string sMsg = string.Empty;
            decimal dAvail = 0;

            decimal dQty = Post.Quantity;
            bool bPostJobIssue = true;

            if (Post.ErrorExists(300087) || Post.ErrorExists(300088)) // stock code not previously allocated to the job
            {
                if (sAutoAllocate == "Yes")
                {
                    bQuery = true;
                    sMsg = "Stock not previously allocated to Job - Allocate?";
                    bAsk = bAskAllocate;
                }
            }

            if (Post.ErrorExists(300092) && sOverIssue == "Allocate") // quantity greater then oustanding alloc
            {
                // The query also loads the reply that PartialIssue reads.
                dAvail = QueryMaterial();

                bQuery = true;
                // Zero available asks to allocate the whole quantity. Available below the
                // quantity asks to allocate the rest. Any other amount splits without asking.
                if (dAvail == 0)
                {
                    sMsg = "Insufficent stock allocated to Job - Allocate?";

                    bAsk = bAskOverIssue;
                }
                else if (dAvail < dQty)
                {
                    sMsg = "Only " + dAvail.ToString("#0.###") + " currently allocated - Allocate remaining?";
                    bAsk = bAskOverIssue;
                }
                else
                {
                    // With 12 available and 10 to issue, PartialIssue posts all 10 and returns
                    // false, so nothing is allocated and the issue is not posted again.
                    bAsk = false;
                }

            }
                     
            if (bQuery)
            {
               
                // The question is asked only if an ask setting is on and this case set bAsk;
                // otherwise the code goes on without asking.
                if (bAskAllocate || bAskOverIssue)
                {
                    bPostJobIssue = true;
                    if (bAsk)
                    {
                        if (MessageBoxF.Show(sMsg, "Job Issues", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != System.Windows.Forms.DialogResult.Yes)
                        {
                            bPostJobIssue = false;
                        }

                    }
                }

                // dAvail is above zero only in the over-issue case, so a stock code that has no
                // allocation skips the partial issue.
                if (bPostJobIssue && dAvail > 0)
                {
                    bPostJobIssue = PartialIssue();
                }

                if (bPostJobIssue)
                {
                    bPostJobIssue = PostAllocation();
                }
            }

            return bPostJobIssue;
        }

        /// <summary>
        /// Posts a job allocation for Post's values and, on success, stores the "Line" tag of the
        /// reply in Post.AlphaLine before the caller posts again. Returns false when the allocation
        /// call fails, Post reports an error, or no Line tag comes back.
        /// </summary>
        bool PostAllocation()
        {
            bool bRetVal = true;

            bRetVal = Post.PerformJobAllocation();

            if (bRetVal && !Post.PostError)
            {
                string sItem = Post.GetTag("Line");

                if (sItem.Length > 0)
                {
                    Post.AlphaLine = sItem;
                    return true;
                }

            }

            // error was returned in JobAllocate
            return false;
        }

        /// <summary>
        /// Reads the program settings, then creates the fields through cChain: job, a serial or lot
        /// field if scanned first, warehouse, stock code, quantity, bin, the remaining serial or
        /// lot field, hierarchy, reference, note and label fields, then wires the stock lookups.
        /// </summary>
        void frm_Load(object sender, EventArgs e)
        {
            // Nothing is set up if StartLoad fails.
            if (!StartLoad()) { return; }

            sDefaultWhse = GlobalInfo.Info.FindInfoString(@"DefaultWhse", @"", EProgram); 
            bWhseFlag = GlobalInfo.Info.IsValue(@"Restrict", @"WhseFlag", @"", EProgram);
            sDefaultBin = GlobalInfo.Info.FindInfoString(@"BinDefault", @"", EProgram);
            sBinFlag = GlobalInfo.Info.FindInfoString(@"BinFlag", @"", EProgram);

            // A default bin is kept only when BinFlag is Restrict or Default.
            if (sBinFlag != "Restrict" && sBinFlag != "Default") { sDefaultBin = string.Empty; }

            sAutoAllocate = GlobalInfo.Info.FindInfoString(@"AutoAllocate", @"", EProgram); 
            bAskAllocate = GlobalInfo.Info.IsYes(@"AskAllocate", @"", EProgram);

            sOverIssue = GlobalInfo.Info.FindInfoString(@"OverIssue", @"", EProgram);

            // With no OverIssue setting, it follows from AutoAllocate: "No" gives "No", "Yes"
            // gives "Allocate", and "Always" gives "Allocate" with AutoAllocate set to "Yes".
            // Other values leave it empty, and the ask flag copies AskAllocate.
            if (string.IsNullOrEmpty(sOverIssue))
            {
                switch (sAutoAllocate)
                {
                    case "No":
                        sOverIssue = "No";
                        break;

                    case "Yes":
                        sOverIssue = "Allocate";
                        break;

                    case "Always":
                        sOverIssue = "Allocate";
                        sAutoAllocate = "Yes";
                        break;
                }

                bAskOverIssue = bAskAllocate;
            }
            else
            {
                bAskOverIssue = GlobalInfo.Info.IsYes("AskOverIssue", string.Empty, EProgram);
            }

            bClearAll = GlobalInfo.Info.IsYes("Clear", @"", EProgram); 
            bRealTime = GlobalInfo.Info.IsYes("RealTimeWip");
            bDispUOM = GlobalInfo.Info.IsYes("UOMDisplay", EProgram);
            
            string s_QtysEtc = GlobalInfo.Info.FindInfoString(@"DisplayQtys", EProgram);
            
            if (s_QtysEtc.Length > 0 && !s_QtysEtc.StartsWith("N"))
            {
                bDispQty = true;
                if (s_QtysEtc.StartsWith("B")) { bDispQtyBoth = true; }
            }

            bNeedUOM = GlobalInfo.Info.IsYes("CheckUOM", EProgram);
            bNeedLookup = bDispQty || bDispUOM || bNeedUOM;

            // A zero serial quantity is allowed only when CheckSerialQty is exactly "No".
            cChain.CheckSerialZeroOK    = GlobalInfo.Info.FindInfoString("CheckSerialQty", string.Empty, EProgram) == "No";
            tbJob                       = cChain.CreateTB(eFieldType.Job);
            cChain.AddLastButton((Panel)tbJob.Parent);

            // The serial and lot fields are created here when they are scanned first, and after
            // bin otherwise, so each is created once.
            if (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eSerial) { tbSerial = cChain.CreateTB(eFieldType.Serial); }
            if (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eLot) { tbLot = cChain.CreateTB(eFieldType.Lot); }
            // No warehouse field exists when the warehouse is restricted; sDefaultWhse is used in
            // its place.
            if (!bWhseFlag) { bd = cChain.CreateTB(eFieldType.Warehouse); }

            be = cChain.CreateStockCode();
            tbQuantity = cChain.CreateQty();
            // Links the stock code field to its quantity field.
            be.Qty = tbQuantity;

            // A bin field is shown unless the bin is restricted to a non-empty default.
            if (sBinFlag != "Restrict" || string.IsNullOrEmpty(sDefaultBin)) { tbBin = cChain.CreateTB(eFieldType.Bin); }
            if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eSerial) { tbSerial = cChain.CreateTB(eFieldType.Serial); }
            if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eLot) { tbLot = cChain.CreateTB(eFieldType.Lot); }

            if (GlobalInfo.Info.IsYes("AskHierarchy", string.Empty, EProgram))
            {
                tbHierarchy = cChain.CreateTB(eFieldType.Other, "Hierarchy", "Hierarchy");
                sHierarchy = GlobalInfo.Info.FindInfoString("Hierarchy", string.Empty, EProgram);
                tbHierarchy.Text = sHierarchy;
            }

            bf = cChain.CreateTB(eFieldType.Reference);
            tbNote = cChain.CreateTB(eFieldType.Notation);

            // "Yes" prints labels; "Operator" also asks for a label code.
            switch (GlobalInfo.Info.FindInfoString(@"Labels",@"",EProgram) )
            {
                case @"Yes":
                    bLabels = true;
                    break;

                case @"Operator":
                    bLabels = true;
                    tbLabelCode = cChain.CreateTB(eFieldType.Other, "LabelCode", "Label");
                    break;

                default:
                    break;
            }
            
            if (bLabels)
            {
                // The label quantity field appears only when LabelQty is set to "Ask".
                if (GlobalInfo.Info.IsValue(@"Ask", @"LabelQty", @"", EProgram)) { tbLabelQty = cChain.CreateTB(eFieldType.Other, "LabelQty", "Label Qty"); }
            }

            cChain.StockEvent += new ControlChain.EventHandlerWithValid(Stock_Event);
            // A stock code filled by a scan or left by the user triggers the same lookup as the
            // chain's stock event.
            be.TextChanged += new EventHandler(TbStockCode_ValidateWhenChanged);
            be.LostFocus += new EventHandler(TbStockCode_ValidateWhenChanged);

            EndLoad();
            // Calls the activation handler now that the fields exist.
            frm_Activated(sender, e);
        }

        /// <summary>
        /// Runs the lookup only when the stock field is not focused, so typing into it does not
        /// query on every keystroke.
        /// </summary>
        void TbStockCode_ValidateWhenChanged(object sender, EventArgs e)
        {
            if (be.NotEmpty && !be.Focused)
            {
                Stock_Event(true);
            }
        }

        /// <summary>
        /// When this form is current and a lookup is needed, it sets Post's stock code and
        /// warehouse, queries the job's allocations, shows quantity and unit, and with BinFlag
        /// "Warehouse" fills in the default bin.
        /// </summary>
        void Stock_Event(bool Valid)
        {
            // Ignores stock events raised while another form is current.
            if (gmdlMain.CurrentForm != this.Name) { return; }

            bool bLook = bNeedLookup;

            if (bd != null)
            {
                // A warehouse of "**" forces the lookup and is passed through without the
                // warehouse check.
                if (bd.Text == "**") { bLook = true; }
            }

            if (!bLook) {                return; }

            if (bDispQty)
            {
                // Clears the old quantity text first, so that a failed lookup does not leave a
                // stale figure.
                tbQuantity.Extra = string.Empty;
            }

            if (!gmdlChecks.CheckJob(tbJob))
            {                return;            }

            // Reset so that QueryMaterial matches only the stock code and warehouse set below.
            Post.Warehouse = string.Empty;
            Post.StockCode = string.Empty;

            if (bWhseFlag) { Post.Warehouse = sDefaultWhse; }
            if (bd != null)
            {
                if (bd.Text == "**")
                {
                    Post.Warehouse = "**";
                    Post.StockCode = be.Text;
                }
                else
                {
                    if (!gmdlChecks.CheckWH(bd))
                    {                    return;                    }
                    if (!gmdlChecks.CheckStk(be))
                    {                    return;                    }
                }
            }
            else { Post.StockCode = be.Text; }

            GlobalInfo.StockLookup.Lookup(be.Text);
      
            // Refuses the stock code only when nothing is available, no line matched, and
            // auto-allocation is off; the message is shown only when SYSPRO's ErrorString is
            // empty.
            if (QueryMaterial() == 0 && !bExists && sAutoAllocate != "Yes")
            {
                if (string.IsNullOrEmpty(GlobalInfo.SYSPRO.ErrorString))
                {
                    Window.mBoxError("Stock code not found in job allocations");
                }
                be.Focus();
                return;
            }

            if (bDispQty)
            {
                if (bDispQtyBoth)
                {
                    // The format holds a trailing space, so required 10, issued 4 and unit EA show
                    // "10 /4 EA".
                    tbQuantity.Extra = dReqd.ToString("#0.### ") + "/" + dIssued.ToString("#0.### ") + sUOM;
                }
                else
                {
                    // Available 6 with unit EA shows "6 EA".
                    tbQuantity.Extra = dAvail.ToString("#0.### ") + sUOM;
                }

            }

            if (bDispUOM)
            {
                tbQuantity.UOM = sUOM;
                tbQuantity.UOMDisplay = true;
            }

            // ok ask for bin ...
            if (sBinFlag != "Warehouse") {           return;  }

            // bd is null when the warehouse is restricted, and the default warehouse is then
            // used.
            string sWhs = (bd != null) ? bd.Trimmed : sDefaultWhse;
            if (string.IsNullOrEmpty(sWhs)) {        return;  }

            // The message stays up only while the default bin lookup runs.
            GlobalInfo.gblMessage.ShowMessage("Looking up Default Bin");
            tbBin.Text = GlobalInfo.BinLookup.DefaultBin(be.Text,sWhs);
            GlobalInfo.gblMessage.HideMessage();
        }
    }
}
