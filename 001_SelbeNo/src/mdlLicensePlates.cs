/*
 * Handles license plate scans for two back-end interfaces, and both follow the same flow. First
 * the scan is screened against plates already recorded for the current status ID. Then the plate
 * is queried and every item on it is written to GlobalInfo.Scans as a checking row.
 * EDISLPProcessLP matches those rows to open lines in GlobalInfo.Items, splitting over-quantities
 * across lines or asking to confirm a partial. UpdateItemsWithScan then posts the picks through
 * PickLicensePlate and RemoveScan reverses them. The steps share the static fields below, chiefly
 * ScanError and DetailPickRequired. Each entry point keeps the GlobalInfo.SYSPRO session open with
 * StayConnected and logs off at the end.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace SelbeNo
{
    /// <summary>
    /// All state is static, so the methods expect one plate at a time; values such as ScanError and
    /// LastType carry over from one call to the next.
    /// </summary>
    static class mdlLicensePlates
    {
        /// <summary>
        /// Set by CheckEDISLPNode when it meets a Type element. A later LicensePlateNumber element
        /// reads it to choose TareInfo or PackInfo, so Type must come first in the response.
        /// </summary>
        static string LastType;
        /// <summary>
        /// EDISLPProcessLP resets this to No. It turns Yes when the plate spans more than one stock
        /// code, order or line, or needs a split or partial. UpdateItemsWithScan then posts one
        /// pick per row instead of one pick for the whole plate.
        /// </summary>
        static gclsInfo.eYesNo DetailPickRequired;
        /// <summary>
        /// Empty means no error. EDISLPProcessLP stops matching at the first non-empty value, and
        /// the query and post parsers copy any ErrorDescription text into it.
        /// </summary>
        static string ScanError = string.Empty;
        /// <summary>
        /// Read after a cancel post; while it is false, a cancel returns success without looking at
        /// the transaction status. It is set back to false after each error message.
        /// </summary>
        static bool DisplayError;
        /// <summary>
        /// Plate-level warehouse read by EDICLPGetScanInformation and copied onto every item row by
        /// CheckEDICLPNode. It only applies to items that follow the Warehouse element in the
        /// response.
        /// </summary>
        static string sWarehouse;
        /// <summary>
        /// sMsg is the message box caption and is set only by EDICLPInterface. The other two cache
        /// option values, where null means they must be read again.
        /// </summary>
        static string sMsg, sScanDuplicateFlag, sScanReversalCode;
        /// <summary>
        /// Program the cached duplicate and reversal options were read for; a change forces a
        /// reload.
        /// </summary>
        static gclsInfo.eProgram sScanProgram;
        /// <summary>
        /// Status ID the cached duplicate and reversal options were read for; a change forces a
        /// reload.
        /// </summary>
        static string sScanId;
        /// <summary>
        /// Cached result of comparing the ScanMatch option with "Detail".
        /// </summary>
        static bool ScanMatch;
        /// <summary>
        /// Options.ID the cached ScanMatch value belongs to.
        /// </summary>
        static string ScanMatchID;


        /// <summary>
        /// ScanString is passed by ref because the query may return the plate under a different
        /// number, which is written back at the end. A TestLength of 0 skips the length check.
        /// </summary>
        public static gmdlScan.eScanResponse EDICLPInterface(ref string ScanString)
        {
            sMsg = "License Plate : " + ScanString;
            gmdlScan.eScanResponse ScanResponse = gmdlScan.eScanResponse.eScanContinue;
            // Returns early when the scan is invalid, a duplicate, or was just reversed
            // (eScanUpdate); no session has been opened yet, so no logoff is needed.
            ScanResponse = CheckScanSFS(ScanString, 0);
            if (ScanResponse != gmdlScan.eScanResponse.eScanContinue)
            {
                return ScanResponse;
            }
            string SCAN = ScanString;
            GlobalInfo.gblMessage.Message = ScanString;
            GlobalInfo.gblMessage.Message2 = "Checking License Plate";
            GlobalInfo.gblMessage.ShowMessage();
            // Keeps one back-end session across the query, the processing and the posts; the flag
            // is cleared and the session closed further down.
            GlobalInfo.SYSPRO.StayConnected = true;
            ScanResponse = EDICLPGetScanInformation(ref SCAN);
            switch (ScanResponse)
            {
                case gmdlScan.eScanResponse.eScanStatus:
                    // On a status rejection the query has already added item rows, because the
                    // status checks run after parsing, so those rows are discarded.
                    GlobalInfo.Scans.RemoveScan(SCAN);
                    break;
                case gmdlScan.eScanResponse.eScanContinue:
                    // The SFS path shares the same line-matching and posting logic as the other
                    // interface.
                    ScanResponse = EDISLPProcessLP(SCAN);
                    break;
            }
            GlobalInfo.SYSPRO.StayConnected = false;
            GlobalInfo.SYSPRO.Logoff();
            GlobalInfo.gblMessage.HideMessage();
            // Passes the plate number returned by the query back to the caller.
            ScanString = SCAN;
            return ScanResponse;
        }


        /// <summary>
        /// Only accepts plates exactly 10 characters long, and uses CheckScan, which always offers
        /// reversal of a duplicate.
        /// </summary>
        public static gmdlScan.eScanResponse EDISLPInterface(string ScanString)
        {
            gmdlScan.eScanResponse ScanResponse = gmdlScan.eScanResponse.eScanAlreadyProcessed;
            // Any result other than eScanContinue is returned as it is.
            ScanResponse = CheckScan(ScanString, 10);
            if (ScanResponse != gmdlScan.eScanResponse.eScanContinue)
            {
                return ScanResponse;
            }
            string SCAN = ScanString;
            GlobalInfo.gblMessage.ShowMessage("Checking License Plate");
            // Holds the session open for the query and every post; it is released before
            // returning.
            GlobalInfo.SYSPRO.StayConnected = true;
            ScanResponse = EDISLPGetScanInformation(SCAN);
            if (ScanResponse == gmdlScan.eScanResponse.eScanContinue)
            {
                ScanResponse = EDISLPProcessLP(SCAN);
            }
            GlobalInfo.SYSPRO.StayConnected = false;
            GlobalInfo.SYSPRO.Logoff();
            GlobalInfo.gblMessage.HideMessage();
            return ScanResponse;
        }


        /// <summary>
        /// Screens an SFS scan before any query. ScanDuplicateFlag decides what a duplicate does:
        /// "Ask" prompts and asks for a password, "Code" reverses only when the scan starts with
        /// the reversal code, and any other value rejects it silently. Example: flag "Code",
        /// reversal code "X", scan "X" plus a plate. The prefix is stripped and the plate looked
        /// up; if it was processed it is reversed and eScanUpdate is returned, otherwise a warning
        /// is shown.
        /// </summary>
        static gmdlScan.eScanResponse CheckScanSFS(string ScanString, int TestLength)
        {
            // A positive TestLength demands an exact length; a wrong length returns invalid
            // without a message.
            if (TestLength > 0)
            {
                if (ScanString.Length != TestLength)
                {
                    return gmdlScan.eScanResponse.eScanInvalid;
                }
            }
            // The cached options belong to one status ID and program; switching either clears them
            // so they are read again.
            if (sScanId != GlobalInfo.Status.ID || sScanProgram != GlobalInfo.gblProgram)
            {
                sScanDuplicateFlag = null;
                sScanReversalCode = null;
                sScanProgram = GlobalInfo.gblProgram;
                sScanId = GlobalInfo.Status.ID;
            }
            if (sScanDuplicateFlag == null)
            {
                sScanDuplicateFlag = GlobalInfo.Options.GetOptionString("ScanDuplicateFlag");
                // An empty option defaults to "Ask".
                if (String.IsNullOrEmpty(sScanDuplicateFlag))
                    sScanDuplicateFlag = "Ask";
            }
            if (sScanReversalCode == null)
            {
                sScanReversalCode = GlobalInfo.Options.GetOptionString("ScanReversalCode");
                // "Code" mode needs a prefix to test, so with no reversal code configured it falls
                // back to "Ignore".
                if (String.IsNullOrEmpty(sScanReversalCode) && sScanDuplicateFlag == "Code")
                    sScanDuplicateFlag = "Ignore";
            }
            string SCAN = ScanString;
            bool CancelCode = false;
            if (sScanDuplicateFlag == "Code")
            {
                if (SCAN.StartsWith(sScanReversalCode))
                {
                    CancelCode = true;
                    // Removes the reversal code so the rest is validated and looked up as the
                    // plain plate number.
                    SCAN = SCAN.Replace(sScanReversalCode, String.Empty);
                }
            }
            // ValidateLP takes SCAN by ref and may rewrite it before the duplicate lookup.
            if (!gmdlChecks.ValidateLP(ref SCAN))
            {
                MessageBox.Show("Invalid License Plate", sMsg, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return gmdlScan.eScanResponse.eScanInvalid;
            }
            // A hit in either the status-ID lookup or the scan lookup counts as already processed.
            bool scanThere = (GlobalInfo.Scans.CheckScan(GlobalInfo.Status.ID, SCAN) || GlobalInfo.Scans.CheckScanByScan(GlobalInfo.Status.ID, SCAN));
            if (scanThere)
            {
                if (sScanDuplicateFlag == "Ask")
                {
                    // Button2 makes No the default, so pressing Enter does not reverse the plate.
                    if (MessageBoxF.Show("License Plate already Processed" + GlobalInfo.CrLf + "Do you wish to reverse?", "License Plate", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        // A failed password check falls through to eScanAlreadyProcessed.
                        if (GlobalInfo.Info.CheckPassword("CNCL-LP", "License Plate Cancellation", false))
                        {
                            RemoveScan(SCAN);
                            return gmdlScan.eScanResponse.eScanUpdate;
                        }
                    }
                }
                else if (sScanDuplicateFlag == "Code")
                {
                    if (CancelCode == true)
                    {
                        RemoveScan(SCAN);
                        return gmdlScan.eScanResponse.eScanUpdate;
                    }
                }
                // Reached when the prompt is declined, when "Code" mode has no prefix on the scan,
                // and for any other flag value.
                return gmdlScan.eScanResponse.eScanAlreadyProcessed;
            }
            else if (CancelCode == true)
            {
                // A reversal code on a plate that was never scanned is refused.
                MessageBoxF.Show("License was not previously processed", "License Plate", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return gmdlScan.eScanResponse.eScanAlreadyProcessed;
            }
            return gmdlScan.eScanResponse.eScanContinue;
        }


        /// <summary>
        /// Screens a scan without reversal: it validates the plate and rejects any duplicate with a
        /// warning.
        /// </summary>
        static gmdlScan.eScanResponse oldCheckScanSFS(string ScanString, int TestLength)
        {
            if (TestLength > 0)
            {
                if (ScanString.Length != TestLength)
                {
                    return gmdlScan.eScanResponse.eScanInvalid;
                }
            }
            string SCAN = ScanString;
            if (!gmdlChecks.ValidateLP(ref SCAN))
            {
                MessageBox.Show("Invalid License Plate", sMsg, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return gmdlScan.eScanResponse.eScanInvalid;
            }
            bool scanThere = (GlobalInfo.Scans.CheckScan(GlobalInfo.Status.ID, SCAN) ||
                              GlobalInfo.Scans.CheckScanByScan(GlobalInfo.Status.ID, SCAN));
            if (scanThere)
            {
                MessageBox.Show("License Plate already Processed", sMsg, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return gmdlScan.eScanResponse.eScanAlreadyProcessed;
            }
            return gmdlScan.eScanResponse.eScanContinue;
        }


        /// <summary>
        /// Length and duplicate screening without ValidateLP; a duplicate always prompts for
        /// cancellation behind a password. Example: with TestLength 10, a 9-character scan returns
        /// eScanInvalid with no message.
        /// </summary>
        static gmdlScan.eScanResponse CheckScan(string ScanString, int TestLength)
        {
            if (TestLength > 0)
            {
                if (ScanString.Length != TestLength)
                {
                    return gmdlScan.eScanResponse.eScanInvalid;
                }
            }
            string SCAN = ScanString;
            bool scanThere = (GlobalInfo.Scans.CheckScan(GlobalInfo.Status.ID, SCAN) ||
                              GlobalInfo.Scans.CheckScanByScan(GlobalInfo.Status.ID, SCAN));
            if (scanThere)
            {
                if (MessageBoxF.Show("License Plate already Processed" + GlobalInfo.CrLf + "Do you wish to Cancel?", 
                                     "License Plate", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    if (GlobalInfo.Info.CheckPassword("CNCL-LP", "License Plate Cancellation", false))
                    {
                        RemoveScan(SCAN);
                        return gmdlScan.eScanResponse.eScanUpdate;
                    }
                }
                return gmdlScan.eScanResponse.eScanAlreadyProcessed;
            }
            return gmdlScan.eScanResponse.eScanContinue;
        }


        /// <summary>
        /// Queries the plate and loads its contents into GlobalInfo.Scans, with the box, stock
        /// code, bin, warehouse and lot details requested. Status checks inside the response can
        /// reject the plate with eScanStatus.
        /// </summary>
        public static gmdlScan.eScanResponse EDISLPGetScanInformation(string LicensePlate)
        {
            // Returned unchanged when the file named in the response cannot be retrieved or
            // loaded; no message is shown on those paths.
            gmdlScan.eScanResponse ScanResponse = gmdlScan.eScanResponse.eScanAlreadyProcessed;
            gclsXML ResponseXML = new gclsXML("Query");
            ResponseXML.AddTag("Object", "RITB01");
            ResponseXML.AddLevel("Key");
            ResponseXML.AddTag("LicensePlate", LicensePlate);
            ResponseXML.EndLevel();
            ResponseXML.AddLevel("Option");
            ResponseXML.AddTag("IncludeBoxLP", "Y");
            ResponseXML.AddTag("IncludeStockcodeDetails", "Y");
            ResponseXML.AddTag("IncludeBinDetails", "Y");
            ResponseXML.AddTag("IncludeWarehouseDetails", "Y");
            ResponseXML.AddTag("IncludeLotDetails", "Y");
            ResponseXML.Close();
            // An empty reply is how Query signals failure; ErrorString holds the reason.
            string LookupReturn = GlobalInfo.SYSPRO.Query("EDISCQ", ResponseXML.XMLString);
            if (LookupReturn.Length == 0)
            {
                MessageBox.Show("Unable to query License Plate" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString, GlobalInfo.gblSystemName, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return gmdlScan.eScanResponse.eScanProblem;
            }
            XmlDocument LookupXML = new XmlDocument();
            // A null resolver stops XmlDocument from resolving external DTDs or entities while it
            // loads the reply.
            LookupXML.XmlResolver = null;
            try
            {
                LookupXML.Load(new System.IO.StringReader(LookupReturn));
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to query License Plate" + GlobalInfo.CrLf + ex.Message, GlobalInfo.gblSystemName, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return gmdlScan.eScanResponse.eScanProblem;
            }
            ScanError = string.Empty;
            // An ErrorDescription anywhere in the reply rejects the plate. The text is kept in
            // ScanError but not shown here.
            if (LookupXML.GetElementsByTagName("ErrorDescription").Count > 0)
            {
                ScanError = LookupXML.GetElementsByTagName("ErrorDescription").Item(0).InnerText;
                return gmdlScan.eScanResponse.eScanInvalid;
            }
            // The reply can name a file in place of the data. It is fetched to TempDir plus
            // "LP.xml", and that document replaces the inline one. TempDir must end with a path
            // separator, since the name is appended directly.
            if (LookupXML.GetElementsByTagName("FileName").Count > 0)
            {
                string FileName = LookupXML.GetElementsByTagName("FileName").Item(0).InnerText;
                string TempFile = gmdlMain.TempDir + "LP.xml";
                bool RetrieveFile = gmdlUpdate.RetrieveFile(TempFile, FileName, "Retrieving LP Info", 0, true);
                if (!RetrieveFile)
                {
                    return ScanResponse;
                }
                LookupXML = new XmlDocument();
                LookupXML.XmlResolver = null;
                try
                {
                    LookupXML.Load(TempFile);
                }
                catch
                {
                    return ScanResponse;
                }
            }
            // Starts a fresh scan buffer for this plate. LastScan defaults to pack, and
            // CheckEDISLPNode switches it to tare on a type "S" entry.
            GlobalInfo.Scans.Clear();
            GlobalInfo.Scans.ID = GlobalInfo.Status.ID;
            GlobalInfo.Scans.Scan =  LicensePlate;
            GlobalInfo.Options.LastScan =  clsOptions.eLastScan.eLastScanPack;
            XmlNode ChildElement = null;
            XmlNode ChildElement2 = null;
            // Only the LicensePlateQuery/LicensePlate path is read; the other elements are
            // ignored.
            foreach (XmlNode TmpNode in LookupXML.ChildNodes)
            {
                ChildElement = TmpNode;
                switch (ChildElement.Name)
                {
                    case "LicensePlateQuery":
                        foreach (XmlNode TmpNode2 in ChildElement.ChildNodes)
                        {
                            ChildElement2 = TmpNode2;
                            switch (ChildElement2.Name)
                            {
                                case "LicensePlate":
                                    foreach (XmlNode TmpNode3 in ChildElement2.ChildNodes)
                                    {
                                        XmlNode ChildElement3 = TmpNode3;
                                        switch (ChildElement3.Name)
                                        {
                                            case "LicenseStatus":
                                                // "1" is the only accepted license status.
                                                if (ChildElement3.InnerText != "1")
                                                {
                                                    MessageBox.Show("Not at valid status for picking", "License Plate", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                                    return gmdlScan.eScanResponse.eScanStatus;
                                                }
                                                break;
                                            case "StockTake":
                                                if (ChildElement3.InnerText == "Y")
                                                {
                                                    MessageBox.Show("Stock take in process", "License Plate", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                                    return gmdlScan.eScanResponse.eScanStatus;
                                                }
                                                break;
                                            case "Type":
                                                // Type "S" entries are treated as tare by
                                                // CheckEDISLPNode; they are refused while the
                                                // TareScan option is 0.
                                                if (ChildElement3.InnerText == "S" && (int)GlobalInfo.Options.TareScan == 0)
                                                {
                                                    MessageBox.Show("Full Tare Scans not Allowed", "License Plate", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                                                    return gmdlScan.eScanResponse.eScanStatus;
                                                }
                                                break;
                                        }
                                        // Every child, including those that passed the status
                                        // checks, goes to CheckEDISLPNode, which adds a row on
                                        // each Stockcode element. A later status rejection
                                        // therefore leaves the rows of earlier siblings in the
                                        // buffer.
                                        CheckEDISLPNode(ChildElement3);
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }
            return gmdlScan.eScanResponse.eScanContinue;
        }


        /// <summary>
        /// Matches each checking row of the plate to an open item line. A line whose remaining
        /// quantity equals the scan quantity wins; otherwise the first open line in the right
        /// warehouse is used. An excess is spread over later lines as new open rows, and a
        /// shortfall can be accepted as a partial. On success UpdateItemsWithScan posts the picks;
        /// on failure all scan quantities and rows for the plate are rolled back.
        /// </summary>
        public static gmdlScan.eScanResponse EDISLPProcessLP(string LicensePlate)
        {
            gmdlScan.eScanResponse ScanResponse = gmdlScan.eScanResponse.eScanAlreadyProcessed;
            string LastStockCode = null;
            decimal QtyPicked = 0;
            int PartialItem = 0;
            decimal toShip = 0;
            string LastExtra = string.Empty;
            string LastStock = string.Empty;
            int LastLine = 0;
            bool PartialPick = false;
            bool PartialItemLoop = false;

            // Clears leftover state so quantities and the detail-pick decision come from this
            // plate alone.
            GlobalInfo.Items.ClearScanQty();
            GlobalInfo.Scans.Clear();
            GlobalInfo.Scans.ID = GlobalInfo.Status.ID; 
            GlobalInfo.Scans.Scan = LicensePlate;
            DetailPickRequired = gclsInfo.eYesNo.No;
            ScanError = string.Empty;
            // With no argument, the lookup uses the Scans.Scan value set just above.
            GlobalInfo.Scans.LookUpByScan();
            // Matching stops at the first row that leaves ScanError set.
            while (!GlobalInfo.Scans.EOF && ScanError.Length == 0)
            {
                GlobalInfo.Scans.NextMatch();
                long CurrentScan = GlobalInfo.Scans.Counter;
                if (GlobalInfo.Scans.ScanStatus == clsScan.eScanStatus.eScanChecking)
                {
                    LastStockCode = GlobalInfo.Scans.StockCode;
                    // LastExtra holds the previous row's stock code. Example: rows for A, A, B; at
                    // B, LastExtra is "A", so a detail pick is required.
                    if (LastStockCode != LastExtra)
                    {
                        if (LastExtra.Length > 0)
                        {
                            DetailPickRequired = gclsInfo.eYesNo.Yes;
                        }
                        LastExtra = LastStockCode;
                    }
                    GlobalInfo.Items.LookUp(LastStockCode);
                    // No line for the stock code at all is a hard error.
                    if (GlobalInfo.Items.EOF())
                    {
                        ScanError = "Stock code " + LastStockCode + " not on " + GlobalInfo.gblInfoName;
                        break;
                    }
                    // -1 means no fallback line yet. The first line with open quantity in a
                    // matching warehouse becomes the fallback; an empty scan warehouse matches
                    // any.
                    int ItemAmount = -1;
                    while (!GlobalInfo.Items.EOF())
                    {
                        if (GlobalInfo.Items.Remaining == 0)
                        {
                            // Errors set inside this loop are provisional; an exact match or a
                            // fallback line clears them below.
                            ScanError = "No open lines for stock code : " + LastStockCode;
                        }
                        else
                        {
                            if (!String.IsNullOrEmpty(GlobalInfo.Scans.Warehouse) && GlobalInfo.Items.Warehouse != GlobalInfo.Scans.Warehouse)
                            {
                                ScanError = "Incorrect warehouse for stock code : " + LastStockCode;
                            }
                            else
                            {
                                if (GlobalInfo.Items.Remaining == GlobalInfo.Scans.Quantity)
                                {
                                    // An exact match overrides any fallback. Breaking leaves the
                                    // item cursor on this line.
                                    ItemAmount = -1;
                                    ScanError = string.Empty;
                                    break;
                                }
                                else if (ItemAmount == -1)
                                {
                                    ItemAmount = GlobalInfo.Items.Item;
                                }
                            }
                        }
                        GlobalInfo.Items.NextMatch();
                    }
                    if (ItemAmount > -1)
                    {
                        // Without an exact match, the item cursor goes back to the fallback line.
                        GlobalInfo.Items.ReadItem( ItemAmount);
                        ScanError = string.Empty;
                    }
                    if (ScanError.Length > 0)
                    {
                        break;
                    }
                    // Over-quantity split. Example: scan 10, line remaining 6. This line takes 6
                    // and toShip becomes 4. If the next matching line has 5 left, a new open row
                    // of 4 gets ToShip 4 and the error clears. If that line has only 3, toShip
                    // drops to 1 and the search goes on.
                    if (GlobalInfo.Items.Remaining < GlobalInfo.Scans.Quantity)
                    {
                        // Stays set unless later lines absorb the whole remainder.
                        ScanError = "Over quantity on stock code " + GlobalInfo.Scans.StockCode;
                        QtyPicked = GlobalInfo.Items.Remaining;
                        PartialItem = GlobalInfo.Items.Current;
                        toShip = GlobalInfo.Scans.Quantity - QtyPicked;
                        PartialPick = true;
                        SetScanQuantity(QtyPicked);
                        PartialItemLoop = false;
                        // Moves past the line just filled. Here the warehouse must equal the scan
                        // warehouse exactly.
                        GlobalInfo.Items.NextMatch();
                        while (!GlobalInfo.Items.EOF())
                        {
                            if (GlobalInfo.Items.Remaining > 0 && GlobalInfo.Items.Warehouse == GlobalInfo.Scans.Warehouse)
                            {
                                // On a second or later split, the row added last time gets the
                                // previous line's full remaining quantity before the next row is
                                // added.
                                if (PartialItemLoop == true)
                                {
                                    LastLine = GlobalInfo.Items.Current;
                                    GlobalInfo.Items.Current =  PartialItem;
                                    SetScanQuantity(GlobalInfo.Items.Remaining);
                                    GlobalInfo.Items.Current =  LastLine;
                                }
                                // NextCounter followed by Add creates a new open row for the
                                // remainder, starting with ToShip 0.
                                GlobalInfo.Scans.NextCounter();
                                GlobalInfo.Scans.Quantity = toShip;
                                GlobalInfo.Scans.ToShip = 0;
                                GlobalInfo.Scans.ScanStatus = clsScan.eScanStatus.eScanOpen;
                                GlobalInfo.Scans.Add();
                                DetailPickRequired = gclsInfo.eYesNo.Yes;
                                PartialPick = false;
                                // This line can hold the rest, so the new row ships exactly toShip
                                // and the split is complete.
                                if (GlobalInfo.Items.Remaining >= toShip)
                                {
                                    ScanError = string.Empty;
                                    GlobalInfo.Scans.ToShip = toShip;
                                    break;
                                }
                                else
                                {
                                    toShip -= GlobalInfo.Items.Remaining;
                                    PartialItem = GlobalInfo.Items.Current;
                                    PartialItemLoop = true;
                                }
                            }
                            GlobalInfo.Items.NextMatch();
                        }
                    }
                    // With no argument, SetScanQuantity applies the row's full quantity to the
                    // current line.
                    if (ScanError.Length == 0)
                    {
                        SetScanQuantity();
                        // A second order or order line on the same plate also forces a detail
                        // pick.
                        if (GlobalInfo.Scans.Extra != LastStock)
                        {
                            if (LastStock.Length > 0)
                            {
                                DetailPickRequired = gclsInfo.eYesNo.Yes;
                            }
                            LastStock = GlobalInfo.Scans.Extra;
                        }
                        if (GlobalInfo.Scans.Item != LastLine)
                        {
                            if (LastLine != 0)
                            {
                                DetailPickRequired = gclsInfo.eYesNo.Yes;
                            }
                            LastLine = GlobalInfo.Scans.Item;
                        }
                    }
                    else
                    {
                        // Repositions to the line recorded at the split, if any.
                        GlobalInfo.Items.Current = PartialItem;
                        bool PartialItemCheck = false;
                        if (PartialPick == true)
                        {
                            // If the split-off line can take the whole scan quantity after all,
                            // the difference is added back. Example: 6 picked of 10 adds 4.
                            PartialItemCheck = GlobalInfo.Items.CheckQuantity(GlobalInfo.Scans.Quantity);
                        }
                        if (PartialItemCheck)
                        {
                            AddScanQuantity(QtyPicked, GlobalInfo.Scans.Quantity);
                            ScanError = string.Empty;
                        }
                        else
                        {
                            // Offers what was placed: the quantity already picked after a split,
                            // otherwise whatever the line has left.
                            decimal tRem;
                            if (PartialPick)
                            {
                                tRem = QtyPicked;
                            }
                            else
                            {
                                tRem = GlobalInfo.Items.Remaining;
                            }
                            // Yes is the default button. Answering No leaves ScanError set, which
                            // ends the loop and triggers the rollback.
                            if (MessageBoxF.Show("Confirm pulling of partial quantity of " + Convert.ToString(tRem), "License Plate", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                            {
                                if (!PartialPick)
                                {
                                    // After a split the picked quantity was already applied at the
                                    // start of the split.
                                    SetScanQuantity(GlobalInfo.Items.Remaining);
                                }
                                ScanError = string.Empty;
                                DetailPickRequired = gclsInfo.eYesNo.Yes;
                            }
                        }
                    }
                }
            }
            // Both lookups are closed before the update or rollback below uses the same
            // collections.
            GlobalInfo.Scans.CloseLookup();
            GlobalInfo.Items.CloseLookup();
            if (String.IsNullOrEmpty(ScanError))
            {
                UpdateItemsWithScan(LicensePlate);
                ScanResponse = gmdlScan.eScanResponse.eScanUpdate;
            }
            else
            {
                // Rollback: clears scan quantities and removes every row for the plate. The
                // progress message is hidden so the error box is not covered.
                GlobalInfo.Items.ClearScanQty();
                GlobalInfo.Scans.RemoveScan(LicensePlate);
                GlobalInfo.gblMessage.HideMessage();
                MessageBox.Show(ScanError, sMsg, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                ScanResponse = gmdlScan.eScanResponse.eScanProblem;
            }
            // The buffer and scan quantities are cleared on both outcomes, so nothing carries into
            // the next scan.
            GlobalInfo.Scans.Clear();
            GlobalInfo.Items.ClearScanQty();
            return ScanResponse;
        }

        /// <summary>
        /// Elements with more than one child node are walked recursively, and elements with one
        /// child are read as leaves. Scans is never cleared between rows, so a value not repeated
        /// carries over to the next row. A row is only committed when a Stockcode element is
        /// reached, so its fields must come before it.
        /// </summary>
        static void CheckEDISLPNode(XmlNode Element)
        {
            if (Element.ChildNodes.Count > 1)
            {
                XmlElement ChildElement = null;
                foreach (XmlElement TmpNode in Element.ChildNodes)
                {
                    ChildElement = TmpNode;
                    CheckEDISLPNode(ChildElement);
                }
                return;
            }
            switch (Element.Name)
            {
                // Type "S" counts a tare and marks the last scan as tare; any other type counts a
                // pack.
                case "Type":
                    LastType = Element.InnerText;
                    if (LastType == "S")
                    {
                        GlobalInfo.Scans.IncrementTare();
                        GlobalInfo.Options.LastScan = clsOptions.eLastScan.eLastScanTare;
                    }
                    else
                    {
                        GlobalInfo.Scans.IncrementPack();
                    }
                    break;
                case "LotNumber":
                    GlobalInfo.Scans.Lot = Element.InnerText;
                    break;
                case "BinNumber":
                    GlobalInfo.Scans.Bin = Element.InnerText;
                    break;
                case "WHNumber":
                    GlobalInfo.Scans.Warehouse = Element.InnerText;
                    break;
                case "LicensePlateNumber":
                    // Depends on the most recent Type element, including one from an earlier
                    // sibling.
                    if (LastType == "S")
                    {
                        GlobalInfo.Scans.TareInfo = Element.InnerText;
                    }
                    else
                    {
                        GlobalInfo.Scans.PackInfo = Element.InnerText;
                    }
                    break;
                case "CurrentQuantity":
                    // Expects whole-number text; Convert.ToInt32 throws on text such as "2.5".
                    GlobalInfo.Scans.Quantity = (Int32)Convert.ToInt32(Element.InnerText);
                    break;
                // Committing point: a new counter, checking status, and Add write the row with all
                // fields gathered so far.
                case "Stockcode":
                    GlobalInfo.Scans.StockCode = Element.InnerText;
                    GlobalInfo.Scans.IncrementCounter();
                    GlobalInfo.Scans.ScanStatus = clsScan.eScanStatus.eScanChecking;
                    GlobalInfo.Scans.Add();
                    break;
            }
        }


        /// <summary>
        /// Uses -1 as a sentinel meaning the row's own quantity.
        /// </summary>
        static void SetScanQuantity()
        {
            SetScanQuantity(-1);
        }

        /// <summary>
        /// Adds the quantity to the current item's scan total and copies the item's order, line and
        /// item number onto the current scan row. It then marks the row open and saves five fields.
        /// Example: SetScanQuantity(6) adds 6 to the item and sets ToShip 6. With the -1 sentinel,
        /// ToShip is only rewritten when it is already non-zero, as on split rows. A real quantity
        /// of -1 cannot be passed.
        /// </summary>
        static void SetScanQuantity(decimal Quantity)
        {
            if (Quantity == -1)
            {
                GlobalInfo.Items.AddScanQuantity(GlobalInfo.Scans.Quantity);
                if (GlobalInfo.Scans.ToShip != 0)
                {
                    GlobalInfo.Scans.ToShip = GlobalInfo.Scans.Quantity;
                }
            }
            else
            {
                GlobalInfo.Items.AddScanQuantity(Quantity);
            }
            GlobalInfo.Scans.Extra = GlobalInfo.Items.Extra;
            GlobalInfo.Scans.Line = GlobalInfo.Items.Line;
            GlobalInfo.Scans.Item = GlobalInfo.Items.Item;
            if (Quantity != -1)
            {
                GlobalInfo.Scans.ToShip = Quantity;
            }
            GlobalInfo.Scans.ScanStatus = clsScan.eScanStatus.eScanOpen;
            string[] UpdateTmpFields = { "Extra", "Line", "Item", "ToShip", "ScanStatus" };
            GlobalInfo.Scans.Update(UpdateTmpFields);
        }


        /// <summary>
        /// Adjusts the item by the difference only. Example: old 6, new 10 adds 4. A ToShip equal
        /// to the old quantity becomes 0, so the full row quantity ships. Any other non-zero ToShip
        /// grows by the difference. A ToShip of 0 leaves the row unsaved.
        /// </summary>
        static void AddScanQuantity(decimal oldQty, decimal newQty)
        {
            decimal changeQty = 0;
            changeQty = newQty - oldQty;
            GlobalInfo.Items.AddScanQuantity(changeQty);
            if (GlobalInfo.Scans.ToShip > 0)
            {
                if (GlobalInfo.Scans.ToShip == oldQty)
                {
                    GlobalInfo.Scans.ToShip = 0;
                }
                else
                {
                    GlobalInfo.Scans.ToShip += changeQty;
                }
                string[] UpdateTmpFields = { "ToShip" };
                GlobalInfo.Scans.Update(UpdateTmpFields);
            }
        }


        /// <summary>
        /// Posts the picks for the plate and records the per-row results. These are the detail
        /// rows, pack and tare status, the quantity updates, and the saved PackLP/TareLP options.
        /// LastPack and LastTare track the last pack and tare seen so their statuses can be closed;
        /// SavePack and SaveTare avoid saving the same option twice.
        /// </summary>
        static void UpdateItemsWithScan(string LicensePlate)
        {
            int LastTare = 0;
            int LastPack = 0;
            int SaveTare = 0;
            int SavePack = 0;

            // When every row maps to one order line, a single whole-plate pick is posted before
            // the rows are walked.
            if (DetailPickRequired == gclsInfo.eYesNo.No)
            {
                PickLicensePlate(LicensePlate);
            }
            // Only these two fields are saved back for each row.
            string[] UpdateTmpFields = { "DetailPick", "ScanStatus" };
            GlobalInfo.Scans.LookUpByScan(LicensePlate);
            while (!GlobalInfo.Scans.EOF)
            {
                GlobalInfo.Scans.NextMatch();
                if (GlobalInfo.Scans.ScanStatus == clsScan.eScanStatus.eScanChecking)
                {
                    if (DetailPickRequired == gclsInfo.eYesNo.Yes)
                    {
                        // The pick uses the most specific identifier recorded on the row: pack,
                        // then tare, then stock.
                        string PlateID = GlobalInfo.Scans.PackInfo;
                        if (String.IsNullOrEmpty(PlateID))
                        {
                            PlateID = GlobalInfo.Scans.TareInfo;
                        }
                        if (String.IsNullOrEmpty(PlateID))
                        {
                            PlateID = GlobalInfo.Scans.StockInfo;
                        }
                        // A positive ToShip means the row ships only part of its quantity, so a
                        // quantity pick is posted.
                        if (GlobalInfo.Scans.ToShip > 0)
                        {
                            PickLicensePlate(PlateID, GlobalInfo.Scans.ToShip);
                        }
                        else
                        {
                            PickLicensePlate(PlateID);
                        }
                        GlobalInfo.Scans.DetailPick = gclsInfo.eYesNo.Yes;
                    }
                    // A change of tare between rows closes the tare status.
                    if (LastTare != GlobalInfo.Scans.Tare)
                    {
                        GlobalInfo.Options.TareStatus = clsOptions.eStatus.eStatusClosed;
                        LastTare = GlobalInfo.Scans.Tare;
                    }

                    if (LastPack != GlobalInfo.Scans.Pack)
                    {
                        // A row shipping its whole quantity records the pack without closing it; a
                        // non-split row with a different ToShip closes the pack status.
                        if (GlobalInfo.Scans.Quantity == GlobalInfo.Scans.ToShip)
                        {
                            LastPack = GlobalInfo.Scans.Pack;
                        }
                        else if (GlobalInfo.Scans.Split == false)
                        {
                            GlobalInfo.Options.PackStatus = clsOptions.eStatus.eStatusClosed; ;
                            LastPack =GlobalInfo.Scans.Pack;
                        }
                    }
                    // The row's identifiers are copied onto GlobalInfo.Details before
                    // gmdlMain.UpdateQty runs for this row.
                    GlobalInfo.Details.TareScan = GlobalInfo.Scans.TareInfo;
                    GlobalInfo.Details.PackScan = GlobalInfo.Scans.PackInfo;
                    GlobalInfo.Details.StockScan = GlobalInfo.Scans.StockInfo;
                    GlobalInfo.Details.Lot = GlobalInfo.Scans.Lot;
                    GlobalInfo.Details.Serial = GlobalInfo.Scans.Serial;
                    GlobalInfo.Details.Weight = GlobalInfo.Scans.Weight;
                    GlobalInfo.Items.Current = GlobalInfo.Scans.Item;
                    // Counts ToShip when it is set, otherwise the full row quantity, and records
                    // the row's bin with it.
                    if (GlobalInfo.Scans.ToShip > 0)
                    {
                        gmdlMain.UpdateQty(GlobalInfo.Scans.ToShip, GlobalInfo.Scans.ToShip, GlobalInfo.Scans.Bin);
                    }
                    else
                    {
                        gmdlMain.UpdateQty(GlobalInfo.Scans.Quantity, GlobalInfo.Scans.Quantity, GlobalInfo.Scans.Bin);
                    }
                    // The current pack number is saved against the plate once for each change, and
                    // only for rows that belong to a pack.
                    if (SavePack != GlobalInfo.Options.CurrentPack)
                    {
                        if (GlobalInfo.Scans.Pack > 0)
                        {
                            SavePack = GlobalInfo.Options.CurrentPack;
                            GlobalInfo.Options.SaveOption("PackLP", SavePack.ToString(), GlobalInfo.Scans.Scan);
                        }
                    }
                    // The current tare number is saved against the plate once for each change, and
                    // only for rows that belong to a tare.
                    if (SaveTare != GlobalInfo.Options.CurrentTare)
                    {
                        if (GlobalInfo.Scans.Tare > 0)
                        {
                            SaveTare = GlobalInfo.Options.CurrentTare;
                            GlobalInfo.Options.SaveOption("TareLP", SaveTare.ToString(), GlobalInfo.Scans.Scan);
                        }
                    }
                    // Marks the row complete so it is not picked again.
                    GlobalInfo.Scans.ScanStatus = clsScan.eScanStatus.eScanComplete;
                    GlobalInfo.Scans.Update( UpdateTmpFields);
                }
            }
            GlobalInfo.Scans.CloseLookup();
            // Clears the plate identifiers so they do not remain on GlobalInfo.Details after this
            // plate.
            GlobalInfo.Details.TareScan = string.Empty;
            GlobalInfo.Details.PackScan = string.Empty;
            // Closes pack and tare statuses if any were seen on the plate.
            if (LastPack > 0)
            {
                GlobalInfo.Options.PackStatus = clsOptions.eStatus.eStatusClosed;
            }
            if (LastTare > 0)
            {
                GlobalInfo.Options.TareStatus = clsOptions.eStatus.eStatusClosed;
            }
        }


        /// <summary>
        /// Reverses a processed plate. Each detail-picked row is cancelled on its own for its
        /// ToShip quantity. The first row that was not detail-picked cancels the plate as a whole
        /// and stops the loop. Counted quantities are then reduced by every detail record, and the
        /// plate's details and scan rows are deleted. Example: a detail of 5 calls
        /// UpdateCounted(-5).
        /// </summary>
        public static void RemoveScan(string Plate)
        {
            GlobalInfo.gblMessage.ShowMessage("Removing License Plate");
            GlobalInfo.SYSPRO.StayConnected = true;
            GlobalInfo.Scans.ID =  GlobalInfo.Status.ID;
            GlobalInfo.Scans.LookUpByScan(Plate);
            while (!GlobalInfo.Scans.EOF)
            {
                GlobalInfo.Scans.NextMatch();
                if (GlobalInfo.Scans.DetailPick == gclsInfo.eYesNo.Yes)
                {
                    PickLicensePlate(GlobalInfo.Scans.LowestScan(), true, GlobalInfo.Scans.ToShip);
                }
                else
                {
                    PickLicensePlate(Plate, true);
                    // A single whole-plate cancel covers the remaining rows.
                    break;
                }
            }
            GlobalInfo.Scans.CloseLookup();
            GlobalInfo.Details.ID =  GlobalInfo.Status.ID;
            GlobalInfo.Details.LookUpScan(Plate);
            while (!GlobalInfo.Details.EOF())
            {
                GlobalInfo.Details.NextMatch();
                GlobalInfo.Items.Current = GlobalInfo.Details.Item;
                // Negates the recorded quantity so the counted total drops by what this plate
                // added.
                GlobalInfo.Items.UpdateCounted(-GlobalInfo.Details.Quantity);
            }
            GlobalInfo.Details.ClearScan(Plate);
            GlobalInfo.Scans.RemoveScan(Plate);
            GlobalInfo.gblMessage.HideMessage();
            GlobalInfo.SYSPRO.StayConnected = false;
            GlobalInfo.SYSPRO.Logoff();
        }


        /// <summary>
        /// A whole-plate pick: no cancel, and quantity 0.
        /// </summary>
        public static bool PickLicensePlate(string Plate)
        {
            return PickLicensePlate(Plate, false,0);
        }

        /// <summary>
        /// A quantity pick, where a positive value asks for a partial pick.
        /// </summary>
        public static bool PickLicensePlate(string Plate, decimal PickQuantity)
        {
            return PickLicensePlate(Plate, false, PickQuantity);
        }

        /// <summary>
        /// Pick or cancel of the whole plate.
        /// </summary>
        public static bool PickLicensePlate(string Plate, bool Cancel)
        {
            return PickLicensePlate(Plate, Cancel, 0);
        }


        /// <summary>
        /// An empty plate counts as success so callers can go on. The SFS interface posts with the
        /// quantity; the other path ignores PickQuantity and relies on Scans.Split and ToShip.
        /// </summary>
        public static bool PickLicensePlate(string Plate, bool Cancel, decimal PickQuantity)
        {
            if (String.IsNullOrEmpty(Plate))
            {
                return true;
            }
            if (GlobalInfo.Info.ScanInterface == gclsInfo.eScanInterface.SFS)
            {
                return PickEDICLPLicensePlate(Plate, Cancel, PickQuantity);
            }
            else
            {
                return PickEDISLPLicensePlate(Plate, Cancel);
            }
        }

        /// <summary>
        /// Resets the shared Post object and chooses the action from the program and the cancel
        /// flag. Programs not listed leave the action empty and return true without posting. The
        /// master post runs first; a positive quantity adds a detail post for the current scan
        /// row's stock code, lot and serial, with the plate moved to ParentPlate.
        /// </summary>
        public static bool PickEDICLPLicensePlate(string Plate, bool Cancel, decimal PickQuantity)
        {

            Post.Clear();
            Post.Plate = Plate;
            if (Cancel)
            {
                switch (GlobalInfo.gblProgram)
                {
                    case gclsInfo.eProgram.ePutWip:
                        Post.Action = "CancelPick";
                        // Shipment, order and line are only needed for the WIP put-away actions.
                        SetPickInfo();
                        break;
                    case gclsInfo.eProgram.ePutJobComponents:
                        Post.Action = "ReverseTake";
                        break;
                    case gclsInfo.eProgram.eCycleCounting:
                        Post.Action = "ReverseCycle";
                        break;
                }
            }
            else
            {
                switch (GlobalInfo.gblProgram)
                {
                    case gclsInfo.eProgram.ePutWip:
                        Post.Action = "Pick";
                        if (PickQuantity > 0)
                        {
                            Post.Action = "PartialPick";
                        }
                        SetPickInfo();
                        break;
                    case gclsInfo.eProgram.ePutJobComponents:
                        Post.Action = "Take";
                        break;
                    case gclsInfo.eProgram.eCycleCounting:
                        Post.Action = "Cycle";
                        break;
                }
            }
            if (String.IsNullOrEmpty(Post.Action))
            {
                return true;
            }
            Post.PerformLPMaster();
            if (Window.mBoxPostError())
            {
                return false;
            }
            // This also runs for cancels that carry a quantity, as RemoveScan sends for
            // detail-picked rows.
            if (PickQuantity > 0)
            {
                Post.ParentPlate = Post.Plate;
                Post.Plate = string.Empty;
                Post.StockCode = GlobalInfo.Scans.StockCode;
                Post.Lot = GlobalInfo.Scans.Lot;
                Post.Serial = GlobalInfo.Scans.Serial;
                Post.Quantity = PickQuantity;
                Post.PerformLPDetail();
                if (Window.mBoxPostError())
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Takes the part of the status ID before the first "/" as the shipment number. Example:
        /// "1234/2" gives 1234, and "1234" is used whole. A "/" at position 0 leaves the string
        /// whole. Non-numeric text makes Convert.ToInt32 throw.
        /// </summary>
        static void SetPickInfo()
        {
            int TmpPos = 0;
            string TmpWaveTran = GlobalInfo.Status.ID;
            TmpPos =TmpWaveTran.IndexOf("/");
            if (TmpPos > 0)
            {
                TmpWaveTran = TmpWaveTran.Substring(0, TmpPos);
            }
            Post.Shipment =  Convert.ToInt32(TmpWaveTran);
            Post.SO = GlobalInfo.Scans.Extra;
            Post.SOLine = GlobalInfo.Scans.Line.ToString();
        }


        /// <summary>
        /// Pick without cancel.
        /// </summary>
        public static bool PickEDISLPLicensePlate(string Plate)
        {
            return PickEDISLPLicensePlate(Plate, false);
        }

        /// <summary>
        /// Posts a pick, split or cancel for one plate, choosing CAN, SPP or PIC in that order of
        /// precedence. A plate equal to the row's PackInfo is sent as the box, anything else as the
        /// skid. The transaction XML goes together with a parameter XML naming the object and root.
        /// Empty replies are retried with a logoff between tries, and a returned new plate number
        /// is applied to the scan rows on a split.
        /// </summary>
        public static bool PickEDISLPLicensePlate(string Plate, bool Cancel)
        {
            bool retFlag = false;
            gclsXML TransXML = new gclsXML("PostLicensePlates");
            TransXML.AddLevel("TransactionDetails");
            string TransType = null;
            string MessType = null;
            if (Cancel)
            {
                TransType = "CAN";
                MessType = "cancel";
            }
            else if (GlobalInfo.Scans.Split)
            {
                TransType = "SPP";
                MessType = "split";
            }
            else
            {
                TransType = "PIC";
                MessType = "pick";
            }
            TransXML.AddTag("TransactionType", TransType);
            string SkidLP = string.Empty;
            string BoxLP = string.Empty;
            // "I" means the association tag is left out; only a box pick sends Y when there is no
            // tare and N when there is one.
            string HandleAssoc = "I";
            if (Plate == GlobalInfo.Scans.PackInfo)
            {
                BoxLP = Plate;
                if (TransType == "PIC")
                {
                    if (GlobalInfo.Scans.TareInfo.Length == 0)
                    {
                        HandleAssoc = "Y";
                    }
                    else
                    {
                        HandleAssoc = "N";
                    }
                }
            }
            else
            {
                SkidLP = Plate;
            }
            TransXML.AddTag("SkidLicensePlate", SkidLP);
            TransXML.AddTag("BoxLicensePlate", BoxLP);
            if (HandleAssoc != "I")
            {
                TransXML.AddTag("RemoveBoxSkidAssociation", HandleAssoc);
            }
            TransXML.AddTag("SalesOrder", GlobalInfo.Scans.Extra);
            TransXML.AddTag("SalesOrderLine", GlobalInfo.Scans.Line);
            // Only a split that is not a cancel sends an explicit quantity, taken from ToShip.
            if (GlobalInfo.Scans.Split == true && Cancel == false)
            {
                TransXML.AddTag("Quantity", GlobalInfo.Scans.ToShip);
            }
            TransXML.Close();
            string TmpPassXML = TransXML.XMLString;

            GlobalInfo.gblMessage.Message = MessType + " " + Plate;
            GlobalInfo.gblMessage.ShowMessage();
            TransXML = new gclsXML("PostInfo");
            TransXML.AddTag("Object", "RITB02");
            TransXML.AddTag("ParameterRoot", "PostLicensePlates");
            TransXML.Close();
            string XMLTrans = TransXML.XMLString;
            string PickReturn = GlobalInfo.SYSPRO.Post("EDISCT", XMLTrans, TmpPassXML);
            int LoopCount = 1;
            // Example: after an empty first reply the tries are labelled #2 to #10, so at most 10
            // posts are made.
            while (PickReturn.Length == 0 && LoopCount < 10)
            {
                LoopCount++;
                GlobalInfo.SYSPRO.Logoff();
                GlobalInfo.gblMessage.Message = 
                MessType + " " +
                Plate + " (Try #" +
                LoopCount.ToString() + ")";
                PickReturn = GlobalInfo.SYSPRO.Post("EDISCT", XMLTrans, TmpPassXML);
            }
            if (PickReturn.Length == 0)
            {
                MessageBox.Show("e.Net problem on LP " + MessType + " for " + Plate + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString, "License Plate", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                DisplayError = false;
                return retFlag;
            }
            string TmpReturn = string.Empty;
            string NewLP = string.Empty;
            // ScanError is only overwritten when the reply has an ErrorDescription.
            ParsePickReturn(PickReturn, ref TmpReturn, ref NewLP, ref ScanError);
            if (Cancel && !DisplayError)
            {
                return true;
            }
            // A status beginning "Un" is the failure signal.
            if (TmpReturn.StartsWith("Un"))
            {
                MessageBox.Show("LP " + MessType + " for " + Plate + " Unsuccessful" + GlobalInfo.CrLf + ScanError, "License Plate", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                DisplayError = false;
                return false;
            }
            if (Cancel)
            {
                return true;
            }
            // A plain pick needs no new plate number.
            if (TransType == "PIC")
            {
                return true;
            }
            if (NewLP.Length > 0)
            {
                // A split can return a new plate number, which is applied to the scan rows.
                GlobalInfo.Scans.Change(NewLP, string.Empty, NewLP);
            }
            return true;
        }

        /// <summary>
        /// Reads TrnStatus and LicensePlate from postlicenseplates/TransactionDetails, and the
        /// first ErrorDescription anywhere in the reply. If the reply fails to parse, the error is
        /// only written to the debug log and all three ref values stay as the caller passed them.
        /// </summary>
        private static void ParsePickReturn(string XMLReturn, ref string TrnStatus, ref string NewLP, ref string PickError)
        {
            XmlDocument ParseXML = new XmlDocument();
            ParseXML.XmlResolver = null;
            try
            {
                ParseXML.Load(new System.IO.StringReader(XMLReturn));
            }
            catch (Exception ex)
            {
                gmdlUtility.WriteDebug("ParsePickReturn", ex.Message);
                return;
            }
            XmlNode ChildElement = null;
            XmlNode ChildElement2 = null;
            foreach (XmlNode TmpNode in ParseXML.ChildNodes)
            {
                ChildElement = TmpNode;
                switch (ChildElement.Name)
                {
                    case "postlicenseplates":
                        foreach (XmlNode TmpNode2 in ChildElement.ChildNodes)
                        {
                            ChildElement2 = TmpNode2;
                            switch (ChildElement2.Name)
                            {
                                case "TransactionDetails":
                                    foreach (XmlNode TmpNode3 in ChildElement2.ChildNodes)
                                    {
                                        XmlNode ChildElement3 = TmpNode3;
                                        switch (ChildElement3.Name)
                                        {
                                            case "LicenseStatus":
                                                break;
                                            case "TrnStatus":
                                                TrnStatus = ChildElement3.InnerText;
                                                break;
                                            case "LicensePlate":
                                                NewLP = ChildElement3.InnerText;
                                                break;
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }
            if (ParseXML.GetElementsByTagName("ErrorDescription").Count > 0)
            {
                PickError = ParseXML.GetElementsByTagName("ErrorDescription").Item(0).InnerText;
            }
        }


        /// <summary>
        /// Queries an SFS plate and loads it into GlobalInfo.Scans. The return mode depends on the
        /// program, and the ScanMatch option picks a detail mode for shipping. The reply may
        /// describe a tare holding packs, a pack, or stock, each with items that become checking
        /// rows. Afterwards a status "Error" rejects the plate and the returned plate number
        /// replaces the scanned one. Each program then applies its own status-code rule.
        /// </summary>
        public static gmdlScan.eScanResponse EDICLPGetScanInformation(ref string LicensePlate)
        {
            gclsXML ResponseXML = new gclsXML("LicensePlateQuery");
            ResponseXML.AddTag("Plate", LicensePlate);
            switch (GlobalInfo.gblProgram)
            {
                case gclsInfo.eProgram.eShipping:
                    // The option is read again only when Options.ID changes.
                    if (ScanMatchID != GlobalInfo.Options.ID)
                    {
                        ScanMatch = (GlobalInfo.Options.GetOptionString("ScanMatch") == "Detail");
                        ScanMatchID = GlobalInfo.Options.ID;
                    }
                    if (ScanMatch)
                    {
                        ResponseXML.AddTag("Return", "ShippingDetail");
                    }
                    else
                    {
                        ResponseXML.AddTag("Return", "Shipping");
                    }
                    break;
                default:
                    ResponseXML.AddTag("Return", "Summary");
                    break; 
            }
            ResponseXML.Close();
            string LookupReturn = GlobalInfo.SYSPRO.Query("EDILPQ", ResponseXML.XMLString);
            // An empty reply is how Query signals failure.
            if (LookupReturn.Length == 0)
            {
                MessageBox.Show("Unable to query License Plate" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString, sMsg, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return gmdlScan.eScanResponse.eScanProblem;
            }
            XmlDocument LookupXML = new XmlDocument();
            LookupXML.XmlResolver = null;
            try
            {
                LookupXML.Load(new System.IO.StringReader(LookupReturn));
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to query License Plate" + GlobalInfo.CrLf + ex.Message, sMsg, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                // A reply that fails to parse returns eScanInvalid, whereas a missing reply
                // returns eScanProblem.
                return gmdlScan.eScanResponse.eScanInvalid;
            }
            // Starts a fresh buffer and defaults LastScan to pack for this plate.
            GlobalInfo.Scans.Clear();
            GlobalInfo.Scans.ID = GlobalInfo.Status.ID;
            GlobalInfo.Scans.Scan = LicensePlate;
            GlobalInfo.Options.LastScan = clsOptions.eLastScan.eLastScanPack;
            // Starts as the scanned number and becomes the default identifier for the tare, pack
            // or stock that follows.
            string TmpScan = LicensePlate;
            string TmpStatus = string.Empty;
            string TmpStatus2 = string.Empty;
            string TmpStock = string.Empty;
            string TmpError = string.Empty;
            string TmpError2 = string.Empty;
            // Cleared so a warehouse from an earlier plate is not applied to this one.
            sWarehouse = string.Empty;
            XmlNode ChildElement = null;
            XmlNode ChildElement2 = null;
            XmlNode ChildElement3 = null;
            XmlNode ChildElement4 = null;
            foreach (XmlNode TmpNode in LookupXML.ChildNodes)
            {
                ChildElement = TmpNode;
                switch (ChildElement.Name)
                {
                    case "LicensePlateQuery":
                        foreach (XmlNode TmpNode2 in ChildElement.ChildNodes)
                        {
                            ChildElement2 = TmpNode2;
                            switch (ChildElement2.Name)
                            {
                                case "LicensePlate":
                                    foreach (XmlNode TmpNode3 in ChildElement2.ChildNodes)
                                    {
                                        ChildElement3 = TmpNode3;
                                        switch (ChildElement3.Name)
                                        {
                                            case "Plate":
                                                // Must come before Tare, Pack or Stock elements for
                                                // them to pick up the returned number.
                                                TmpScan = ChildElement3.InnerText;
                                                GlobalInfo.Scans.Scan = TmpScan;
                                                break;
                                            case "StatusCode":
                                                TmpStatus2 = ChildElement3.InnerText;
                                                break;
                                            case "Status":
                                                TmpStatus = ChildElement3.InnerText;
                                                break;
                                            case "StockTakeStatus":
                                                TmpStock = ChildElement3.InnerText;
                                                break;
                                            case "ErrorNumber":
                                                TmpError2 = ChildElement3.InnerText;
                                                break;
                                            case "ErrorDescription":
                                                TmpError = ChildElement3.InnerText;
                                                break;
                                            case "Warehouse":
                                                sWarehouse = ChildElement3.InnerText;
                                                break;
                                            case "Tare":
                                                // One tare counted; each nested Pack counts a pack,
                                                // a Plate inside overrides TareInfo, and Items
                                                // directly under the tare become rows.
                                                GlobalInfo.Scans.IncrementTare();
                                                GlobalInfo.Scans.TareInfo = TmpScan;
                                                foreach (XmlNode TmpNode4 in ChildElement3.ChildNodes)
                                                {
                                                    ChildElement4 = TmpNode4;
                                                    switch (ChildElement4.Name)
                                                    {
                                                        case "Pack":
                                                            CheckEDICLPPack(ChildElement4);
                                                            break;
                                                        case "Plate":
                                                            GlobalInfo.Scans.TareInfo = ChildElement4.InnerText;
                                                            break;
                                                        case "Item":
                                                            CheckEDICLPNode(ChildElement4);
                                                            break;
                                                    }
                                                }
                                                break;
                                            case "Pack":
                                                GlobalInfo.Scans.PackInfo = TmpScan;
                                                CheckEDICLPPack(ChildElement3);
                                                break;
                                            case "Stock":
                                                // Stock also goes through CheckEDICLPPack, so it
                                                // increments the pack count too.
                                                GlobalInfo.Scans.StockInfo = TmpScan;
                                                CheckEDICLPPack(ChildElement3);
                                                break;
                                            case "Item":
                                                CheckEDICLPNode(ChildElement3);
                                                break;
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }
            // Only the Status text is tested here; the error number and description gathered above
            // are not shown.
            if (TmpStatus == "Error")
            {
                return gmdlScan.eScanResponse.eScanInvalid;
            }
            // Hands the returned plate number back to the caller through the ref parameter.
            if (TmpScan.Length > 0)
            {
                LicensePlate = TmpScan;
            }
            // Accepted status codes per program, for example ePutWip allows "A" or "T". Job
            // components and cycle counting also refuse a StockTakeStatus of "S". Programs not
            // listed, such as shipping, have no status check.
            switch (GlobalInfo.gblProgram)
            {
                case  gclsInfo.eProgram.ePutAccay:
                    if (TmpStatus2 != "T" && TmpStatus2 != "E")
                    {
                        Window.mBoxError("License plate not in transit", "License Plate");
                        return gmdlScan.eScanResponse.eScanStatus;
                    }
                    break;
                case gclsInfo.eProgram.ePutWip:
                    if (TmpStatus2 != "A" && TmpStatus2 != "T")
                    {
                        Window.mBoxError("License plate not active", "License Plate");
                        return gmdlScan.eScanResponse.eScanStatus;
                    }
                    break;
                case gclsInfo.eProgram.ePutJobComponents:
                    if (TmpStatus2 != "A")
                    {
                        Window.mBoxError("License plate not active", "License Plate");
                        return gmdlScan.eScanResponse.eScanStatus;
                    }
                    else if (TmpStock == "S")
                    {
                        Window.mBoxError("License plate already scanned during stock take", "License Plate");
                        return gmdlScan.eScanResponse.eScanStatus;
                    }
                    break;
                case gclsInfo.eProgram.eCycleCounting:
                    if (TmpStatus2 != "A")
                    {
                        Window.mBoxError("License plate not active", "License Plate");
                        return gmdlScan.eScanResponse.eScanStatus;
                    }
                    else if (TmpStock == "S")
                    {
                        Window.mBoxError("License plate already scanned during stock take", "License Plate");
                        return gmdlScan.eScanResponse.eScanStatus;
                    }
                    break;
                case gclsInfo.eProgram.eBulkJobIssues:
                    if (TmpStatus2 != "A")
                    {
                        Window.mBoxError("License plate not active", "License Plate");
                        return gmdlScan.eScanResponse.eScanStatus;
                    }
                    break;
            }
            return gmdlScan.eScanResponse.eScanContinue;
        }


        /// <summary>
        /// Counts one pack for each Pack or Stock element. A Plate child overrides PackInfo, and
        /// each Item child becomes a row.
        /// </summary>
        private static void CheckEDICLPPack(XmlNode PackNode)
        {
            GlobalInfo.Scans.IncrementPack();
            XmlNode ChildElement = null;
            foreach (XmlNode TmpNode in PackNode.ChildNodes)
            {
                ChildElement = TmpNode;
                switch (ChildElement.Name)
                {
                    case "Plate":
                        GlobalInfo.Scans.PackInfo = ChildElement.InnerText;
                        break;
                    case "Item":
                        CheckEDICLPNode(ChildElement);
                        break;
                }
            }
        }


        /// <summary>
        /// Turns each Item child into a row without counting a pack.
        /// </summary>
        private static void CheckEDICLPStock(XmlNode PackNode)
        {
            XmlNode ChildElement = null;
            foreach (XmlNode TmpNode in PackNode.ChildNodes)
            {
                ChildElement = TmpNode;
                switch (ChildElement.Name)
                {
                    case "Item":
                        CheckEDICLPNode(ChildElement);
                        break;
                }
            }
        }


        /// <summary>
        /// Commits one checking row from an Item element. The plate-level warehouse is applied
        /// first. Any field the item leaves out keeps its value from the previous row, since Scans
        /// is not cleared between items.
        /// </summary>
        private static void CheckEDICLPNode(XmlNode Element)
        {
            GlobalInfo.Scans.Warehouse = sWarehouse;
            XmlNode ChildElement = null;
            foreach (XmlNode TmpNode in Element.ChildNodes)
            {
                ChildElement = TmpNode;
                switch (ChildElement.Name)
                {
                    case "Lot":
                        GlobalInfo.Scans.Lot = ChildElement.InnerText;
                        break;
                    case "Bin":
                        GlobalInfo.Scans.Bin = ChildElement.InnerText;
                        break;
                    case "Serial":
                        GlobalInfo.Scans.Serial = ChildElement.InnerText;
                        break;
                    case "Quantity":
                        // Convert.ToDecimal parses with the current culture, so the decimal
                        // separator must match the device settings.
                        GlobalInfo.Scans.Quantity =Convert.ToDecimal(ChildElement.InnerText);
                        break;
                    case "Stock":
                        GlobalInfo.Scans.StockCode = ChildElement.InnerText;
                        break;
                    case "Weight":
                        GlobalInfo.Scans.Weight =Convert.ToDecimal(ChildElement.InnerText);
                        break;
                }
            }
            // A new counter and checking status mark the row for EDISLPProcessLP to match.
            GlobalInfo.Scans.IncrementCounter();
            GlobalInfo.Scans.ScanStatus =clsScan.eScanStatus.eScanChecking;
            GlobalInfo.Scans.Add();
        }
    }
}
