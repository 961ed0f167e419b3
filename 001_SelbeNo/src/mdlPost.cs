/*
 * Builds a completion document for the current transaction, sends it for posting as EDIGCM, and
 * tracks the result in the transaction's status. PostData writes Post.xml in the temp directory
 * from shared GlobalInfo state: status, options, detail rows and scans. It saves and stores that
 * file, marks the status Waiting, and then hands off to PostToQueue or PostToSyspro. Both of those
 * send only the short parameter document built by PostParameters. PostReturn turns a direct reply
 * into messages and a Posted or Error state. CheckComplete, its async twin, SavePostPrint and
 * PrintInfo are the entry points that ask the user, save, post and print in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace SelbeNo
{
    /// <summary>
    /// Static helpers that share all their state through GlobalInfo. Each record lookup is opened
    /// and closed inside the method that walks it, so a caller must not hold a lookup open across
    /// these calls.
    /// </summary>
    internal static class mdlPost
    {
        /// <summary>
        /// Shorter overloads of PostData; any flag that is not passed is false.
        /// </summary>
        public static bool PostData()
        {
            return PostData(false, false, false);
        }
        public static bool PostData(bool IgnoreWarnings)
        {
            return PostData(IgnoreWarnings, false, false);
        }
        public static bool PostData(bool IgnoreWarnings, bool ReImport)
        {
            return PostData(IgnoreWarnings, ReImport, false);
        }

        /// <summary>
        /// Returns true on success, or when an alternate post takes over. Returns false only after
        /// showing an error box for a failed save, store, status update or send. Each failure step
        /// sets ResultStr, and an empty ResultStr at the end means success.
        /// </summary>
        public static bool PostData(bool IgnoreWarnings, bool ReImport, bool ForcePost)
        {
            // A mode with a post of its own (Verify) posts that instead.
            if (GlobalInfo.Individual != null && GlobalInfo.Individual.AlternatePost()) return true;

            // Shared suffix for the progress texts, for example "Closing " plus the message prefix
            // and the base ID.
            string LableText = GlobalInfo.gblMsg + " " + GlobalInfo.Status.BaseID;

            GlobalInfo.gblMessage.ShowMessage("Closing " + LableText);

            // Held true across the whole save-and-post sequence and cleared before the outcome is
            // reported. The AlternatePost early return never sets it.
            GlobalInfo.SYSPRO.StayConnected = true;

            gclsXML X = new gclsXML();
            string PostFile = gmdlMain.TempDir + "Post.xml";
            // Counts SaveXML attempts for the retry loop below, which is capped at five.
            int MxTry = 0;

            // Opens the root element and adds its attributes. EndTag(false) then ends the opening
            // tag so that child tags can follow.
            X.Start(PostFile, GlobalInfo.gblSystem, true);
            X.AddAttribute("Number", GlobalInfo.Status.BaseID);
            X.AddAttribute("Split", GlobalInfo.Options.Split);
            X.AddAttribute("LevelCode", GlobalInfo.Options.LevelCode);
            X.AddAttribute("Date", GlobalInfo.Status.SavedString);
            // UseSYSPRODate is "Yes" only when the date rule is eSYSPRO; every other rule writes
            // "No".
            X.AddAttribute("UseSYSPRODate", Convert.ToString(((GlobalInfo.Info.GetDateToUse == gclsInfo.eDateToUse.eSYSPRO) ? "Yes" : "No")));
            X.AddAttribute("Status", "Complete");
            // Only shipping adds the handheld's station.
            if (GlobalInfo.gblProgram == gclsInfo.eProgram.eShipping)
            {
                X.AddAttribute("Station", GlobalInfo.Info.Station);
            }
            X.EndTag(false);
            X.AddHandheld();
            if (GlobalInfo.Info.Employee.Length > 0)
            {
                X.AddTag("Employee", GlobalInfo.Info.Employee);
            }
            // Adds tags that depend on the program. Receiving reads NonStockedWhse under
            // eDirectReceiving. Stock take and cycle counting read their Create* switches under
            // the direct program variants. A Create* tag is written only as "True", and a switch
            // that is off writes nothing.
            switch (GlobalInfo.gblProgram)
            {
                case gclsInfo.eProgram.eReceiving:
                    X.AddTag("Labels", GlobalInfo.Info.FindInfoString("Labels", string.Empty, gclsInfo.eProgram.eReceiving));
                    X.AddTag("NonStockedWhse", GlobalInfo.Info.FindInfoString("NonStockedWhse", string.Empty, gclsInfo.eProgram.eDirectReceiving));
                    break;
                case gclsInfo.eProgram.eStockTake:
                    if (GlobalInfo.Info.IsYes("CreateBins", string.Empty, gclsInfo.eProgram.eDirectStockTake)) { X.AddTag("CreateBins", "True"); }
                    if (GlobalInfo.Info.IsYes("CreateLots", string.Empty, gclsInfo.eProgram.eDirectStockTake)) { X.AddTag("CreateLots", "True"); }
                    if (GlobalInfo.Info.IsYes("CreateSerials", string.Empty, gclsInfo.eProgram.eDirectStockTake)) { X.AddTag("CreateSerials", "True"); }
                    break;
                case gclsInfo.eProgram.eInspectionReceiptPO:
                    X.AddTag("Labels", GlobalInfo.Info.FindInfoString("Labels", string.Empty, gclsInfo.eProgram.eInspectionReceiptPO));
                    X.AddTag("NonStockedWhse", GlobalInfo.Info.FindInfoString("NonStockedWhse", string.Empty, gclsInfo.eProgram.eInspectionReceiptPO));
                    break;
                case gclsInfo.eProgram.eInspectionReceiptWIP:
                    X.AddTag("Labels", GlobalInfo.Info.FindInfoString("Labels", string.Empty, gclsInfo.eProgram.eInspectionReceiptWIP));
                    X.AddTag("NonStockedWhse", GlobalInfo.Info.FindInfoString("NonStockedWhse", string.Empty, gclsInfo.eProgram.eInspectionReceiptWIP));
                    break;
                case gclsInfo.eProgram.eCycleCounting:
                    if (GlobalInfo.Info.IsYes("CreateBins", string.Empty, gclsInfo.eProgram.eDirectCycleCounting)) { X.AddTag("CreateBins", "True"); }
                    if (GlobalInfo.Info.IsYes("CreateLots", string.Empty, gclsInfo.eProgram.eDirectCycleCounting)) { X.AddTag("CreateLots", "True"); }
                    if (GlobalInfo.Info.IsYes("CreateSerials", string.Empty, gclsInfo.eProgram.eDirectCycleCounting)) { X.AddTag("CreateSerials", "True"); }
                    break;
            }

            X.AddTagIfNotBlank("PrinterCode", GlobalInfo.Info.Printer);

            // Copies every generic option into the document as a plain name/value tag, in lookup
            // order. The lookup is closed right after the loop.
            string Name = string.Empty;
            string Value = string.Empty;
            GlobalInfo.Options.LookUpGeneric();
            while (!GlobalInfo.Options.EOF())
            {
                GlobalInfo.Options.NextMatch(ref Name, ref Value);
                X.AddTag(Name, Value);
            }
            GlobalInfo.Options.CloseLookup();
            GlobalInfo.Details.Clear();

            // The detail tree is written before the scan list, and both sit inside the root before
            // Close finishes the file.
            PostDetailInfo(X);
            PostScans(X);

            X.Close();

            string FileName = string.Empty;
            string ResultStr = string.Empty;

            // Retries the save while it returns an empty file name. With five empty results the
            // loop stops, and the code reports "Error saving posting details".
            while ((FileName.Length == 0) && (MxTry < 5))
            {
                FileName = gmdlSave.SaveXML(PostFile, "Storing " + LableText);
                MxTry += 1;
            }

            if (FileName.Length > 0)
            {
                // The file is stored first. The state is set to complete, and only then is the
                // recall status moved to Waiting. Each step that fails yields its own message, and
                // nothing is sent.
                if (gmdlSave.StoreInfo(FileName, "Import"))
                {
                    GlobalInfo.Status.UpdateState = clsStatus.eState.eStateComplete;

                    if (mdlRecall.UpdateStatus("Waiting"))
                    {
                        // Queue mode only hands the job to a queue. Every other mode goes through
                        // PostToSyspro, which itself decides whether to send.
                        if (GlobalInfo.Info.Post == gclsInfo.ePost.Queue)
                        {
                            ResultStr = PostToQueue(IgnoreWarnings, ReImport, ForcePost);
                        }
                        else
                        {
                            ResultStr = PostToSyspro(IgnoreWarnings, ReImport, ForcePost, "Posting " + LableText);
                        }
                    }
                    else
                    {
                        ResultStr = "Error updating status";
                    }
                }
                else
                {
                    ResultStr = "Error storing posting details";
                }
            }
            else
            {
                ResultStr = "Error saving posting details";
            }


            GlobalInfo.gblMessage.HideMessage();

            GlobalInfo.SYSPRO.StayConnected = false;

            // The SYSPRO error text is appended, so failures inside the connection layer also
            // appear. An empty ResultStr returns true, including the case where PostToSyspro chose
            // not to send.
            if (ResultStr.Length > 0)
            {
                Window.mBoxError(ResultStr + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the small Post document that is sent as EDIGCM parameters: system, base ID, level
        /// code, the two flags as Yes/No, and the handheld block. The request carries no detail
        /// rows, only the ID under which they were stored.
        /// </summary>
        private static string PostParameters(bool IgnoreWarnings, bool ReImport)
        {
            gclsXML X = new gclsXML("Post");

            X.AddTag("System", GlobalInfo.gblSystem);
            X.AddTag("ID", GlobalInfo.Status.BaseID);
            X.AddTag("LevelCode", GlobalInfo.Options.LevelCode);
            string Str = ((!IgnoreWarnings) ? "No" : "Yes");
            X.AddTag("IgnoreWarnings", Str);
            Str = ((!ReImport) ? "No" : "Yes");
            X.AddTag("ReImport", Str);
            X.AddHandheld();

            X.Close();

            return X.XMLString;
        }

        /// <summary>
        /// Sends the parameters to the queue instead of posting inline. An empty or null request ID
        /// marks the status as error and returns the message. Otherwise the ID is saved under
        /// QueueID and the state becomes queued, and the empty string means success.
        /// </summary>
        private static string PostToQueue(bool IgnoreWarnings, bool ReImport, bool ForcePost)
        {
            string requestID = GlobalInfo.SYSPRO.QueuedPost("EDIGCM", PostParameters(IgnoreWarnings, ReImport),"");

            if (string.IsNullOrEmpty(requestID))
            {
                GlobalInfo.Status.UpdateState = clsStatus.eState.eStateError;
                return "Error sending data to queue";
            }

            GlobalInfo.Status.Update("QueueID", requestID);
            GlobalInfo.Status.UpdateState = clsStatus.eState.eStateQueued;

            return string.Empty;
        }

        /// <summary>
        /// Posts inline and passes the reply to PostReturn. It returns an empty string both on
        /// success and when posting is skipped, so only an empty reply counts as a failure to
        /// PostData.
        /// </summary>
        private static string PostToSyspro(bool IgnoreWarnings, bool ReImport, bool ForcePost, string Message)
        {
            // Skipped, with success, unless the post setting is Yes or the caller forces it. For
            // example, a Queue or No setting without ForcePost returns here without sending.
            if ((GlobalInfo.Info.Post != gclsInfo.ePost.Yes) && (!ForcePost))
                return string.Empty;

            GlobalInfo.gblMessage.ShowMessage(Message);

            // The company is switched to the transaction's own company before the post, so the
            // call runs against the company the transaction was saved under.
            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Status.Company;

            string XMLOut = GlobalInfo.SYSPRO.Post("EDIGCM", PostParameters(IgnoreWarnings, ReImport),"");

            if (string.IsNullOrEmpty(XMLOut))
            {
                GlobalInfo.gblMessage.HideMessage();
                return "Error posting data";
            }

            // PostReturn shows any messages and sets the Posted or Error state itself. Errors
            // found in the reply do not change this method's empty return.
            PostReturn(XMLOut);

            GlobalInfo.gblMessage.HideMessage();

            return string.Empty;
        }

        /// <summary>
        /// Parses a Post reply and sorts its children. Error, Exception and Message count as
        /// errors, and Display counts as information. All of their texts go into one list that is
        /// saved to the options and shown in a single box. The state ends as Posted unless an error
        /// was seen.
        /// </summary>
        public static void PostReturn(string XMLOut)
        {
            bool err = false;
            bool disp = false;
            List<string> Errors = new List<string>();

            XmlDocument Document = new XmlDocument();

            // If the reply is not valid XML, the parse message becomes the only error. The
            // document then has no nodes, so err stays true and the state ends as Error.
            try
            {
                Document.LoadXml(XMLOut);
            }
            catch (Exception ex)
            {
                err = true;
                Errors.Add(ex.Message);
            }

            XmlNode PostNode = null;

            foreach (XmlNode myNode in Document)
            {
                PostNode = myNode;

                // Only a top-level element named Post is read. Its flags are reset on entry, while
                // the Errors list keeps what was gathered before.
                if (PostNode.Name == "Post")
                {
                    XmlNode ch2 = null;
                    err = false;
                    disp = false;
                    foreach (XmlNode cNode in PostNode.ChildNodes)   //detail
                    {
                        ch2 = cNode;
                        // Children with any other name are ignored, so a reply with only unknown
                        // children leaves both flags false.
                        switch (ch2.Name)
                        {
                            case "Error":
                                Errors.Add(ch2.InnerText);
                                err = true;
                                break;
                            case "Exception":
                                Errors.Add(ch2.InnerText);
                                err = true;
                                break;
                            case "Message":
                                Errors.Add(ch2.InnerText);
                                err = true;
                                break;
                            case "Display":
                                Errors.Add(ch2.InnerText);
                                disp = true;
                                break;
                        }
                    }
                }
            }

            // Cleared on every reply, so errors from an earlier post never linger after a clean
            // one.
            GlobalInfo.Options.ClearErrors();

            if (err || disp)
            {
                GlobalInfo.Options.SaveErrors(Errors);

                GlobalInfo.gblMessage.HideMessage();

                // With only Display children, the title reads "Posting Messages on " plus the ID
                // and the icon is Asterisk. Any error child changes the title to "Posting Error on
                // " and the icon to Hand.
                string MessageTitle = (((!err)) ? "Posting Messages" : "Posting Error") + " on " + GlobalInfo.Status.ID;

                MessageBox.Show(GlobalInfo.Options.ErrorMessage, MessageTitle, MessageBoxButtons.OK, (((!err)) ? MessageBoxIcon.Asterisk : MessageBoxIcon.Hand), MessageBoxDefaultButton.Button1);
            }

            GlobalInfo.Status.UpdateState = ((!err) ? clsStatus.eState.eStatePosted : clsStatus.eState.eStateError);

        }

        /// <summary>
        /// Writes one Item per detail row, nested as Tare, Pack, info-name group, Item, Lot, Bin,
        /// then Serial and Counted. Only consecutive rows with the same tare, pack and group share
        /// an element, so a value that comes back after a different one opens a new element. Trace:
        /// rows (tare 1, pack 0, group A), (1, 2, A), (3, 2, A). Row one opens Tare 1 and then A.
        /// Row two closes A, opens Pack 2 and reopens A. Row three closes A, Pack 2 and Tare 1,
        /// then opens Tare 3, Pack 2 and A.
        /// </summary>
        private static void PostDetailInfo(gclsXML X)
        {
            string currExtra = string.Empty;
            // These start values mean nothing is open yet, so the close switches skip them on the
            // first change.
            int currTare = 999999999;
            int currPack = 999999999;

            GlobalInfo.Details.LookUp();

            while (!GlobalInfo.Details.EOF())
            {
                GlobalInfo.Details.NextMatch();

                GlobalInfo.Items.ReadItem(GlobalInfo.Details.Item);

                // A row whose tare is 0 never enters this block, so it stays inside whatever tare
                // was last opened.
                if ((GlobalInfo.Details.Tare != currTare) && (GlobalInfo.Details.Tare != 0))
                {
                    // Open levels are closed innermost first: group, then pack, then tare.
                    if (!string.IsNullOrEmpty(currExtra))
                    {
                        X.EndLevel();
                        currExtra = string.Empty;
                    }

                    switch (currPack)
                    {
                        case 999999999:
                        case 0:
                            break;
                        default:
                            X.EndLevel();
                            // Resetting the pack to 0 forces the next row's pack to open again
                            // under the new tare, even when it has the same number as before.
                            currPack = 0;
                            break;
                    }

                    switch (currTare)
                    {
                        case 999999999:
                        case 0:
                            break;
                        default:
                            X.EndLevel();
                            break;
                    }

                    currTare = GlobalInfo.Details.Tare;

                    // The existing comments name two values: 999999998 writes Number="Master", and
                    // 999999999 opens no Tare at all. Every other value writes its own number.
                    switch (currTare)
                    {
                        case 999999998:     // master tare
                            X.AddLevel("Tare", true);
                            X.AddAttribute("Number", "Master");
                            X.EndTag(false);
                            break;
                        case 999999999:   // no tare
                            break;
                        default:               // other tare
                            X.AddLevel("Tare", true);
                            X.AddAttribute("Number", currTare);
                            X.EndTag(false);
                            break;
                    }

                    // Pallet details are option values keyed by the tare number as text. A blank
                    // value writes no tag.
                    X.AddTagIfNotBlank("Tracking", GlobalInfo.Options.ReadOption("PalletTracking", currTare.ToString()));
                    X.AddTagIfNotBlank("SSCC", GlobalInfo.Options.ReadOption("PalletMark", currTare.ToString()));
                    X.AddTagIfNotBlank("Packaging", GlobalInfo.Options.ReadOption("PalletCode", currTare.ToString()));
                    X.AddTagIfNotBlank("Weight", GlobalInfo.Options.ReadOption("PalletWeight", currTare.ToString()));
                    X.AddTagIfNotBlank("Dimensions", GlobalInfo.Options.ReadOption("PalletDimensions", currTare.ToString()));
                    X.AddTagIfNotBlank("Plate", GlobalInfo.Details.TareScan);
                }

                // Same rules as the tare block, one level in. A pack of 0 keeps the row in the
                // current pack.
                if ((GlobalInfo.Details.Pack != currPack) && (GlobalInfo.Details.Pack != 0))
                {
                    if (!string.IsNullOrEmpty(currExtra))
                    {
                        X.EndLevel();
                        currExtra = string.Empty;
                    }

                    switch (currPack)
                    {
                        case 999999999:
                        case 0:
                            break;
                        default:
                            X.EndLevel();
                            break;
                    }

                    currPack = GlobalInfo.Details.Pack;

                    switch (currPack)
                    {
                        case 999999998:     // master Pack
                            X.AddLevel("Pack", true);
                            X.AddAttribute("Number", "Master");
                            X.EndTag(false);
                            break;
                        case 999999999:   // no Pack
                            break;
                        default:               // other Pack
                            X.AddLevel("Pack", true);
                            X.AddAttribute("Number", currPack);
                            X.EndTag(false);
                            break;
                    }

                    X.AddTagIfNotBlank("Weight", GlobalInfo.Options.ReadOption("PackWeight", currPack.ToString()));
                    X.AddTagIfNotBlank("Dimensions", GlobalInfo.Options.GetDimensions(currPack));
                    X.AddTagIfNotBlank("Tracking", GlobalInfo.Options.ReadOption("Tracking", currPack.ToString()));
                    // Both option keys are written as Tracking, so a pack that has both values
                    // gets two Tracking tags.
                    X.AddTagIfNotBlank("Tracking", GlobalInfo.Options.ReadOption("PackTracking", currPack.ToString()));
                    X.AddTagIfNotBlank("SSCC", GlobalInfo.Options.ReadOption("PackMark", currPack.ToString()));
                    X.AddTagIfNotBlank("Packaging", GlobalInfo.Options.ReadOption("PackCode", currPack.ToString()));
                    X.AddTagIfNotBlank("Plate", GlobalInfo.Details.PackScan);
                }

                // The group level takes its element name from gblInfoName and its number from the
                // item's Extra value. It is reopened whenever Extra changes or an outer level has
                // just closed it.
                if (GlobalInfo.Items.Extra != currExtra)
                {
                    if (!string.IsNullOrEmpty(currExtra))
                    {
                        X.EndLevel();
                    }

                    currExtra = GlobalInfo.Items.Extra;

                    X.AddLevel(GlobalInfo.gblInfoName, true);
                    X.AddAttribute("Number", currExtra);
                    X.EndTag(false);
                }

                // ReadItem above loads the item for this row, so these attributes and
                // AddQuantity's item checks refer to this row's item.
                X.AddLevel("Item", true);
                // A line of 0 or less omits the Line attribute.
                if (GlobalInfo.Items.Line > 0) { X.AddAttribute("Line", GlobalInfo.Items.Line); }
                X.AddAttribute("StockCode", GlobalInfo.Items.StockCode);
                X.AddAttribute("Warehouse", GlobalInfo.Items.Warehouse);
                X.EndTag(false);

                X.AddTagIfNotBlank("Employee", GlobalInfo.Details.Employee);
                X.AddTagIfNotBlank("Plate", GlobalInfo.Details.StockScan);

                if (!string.IsNullOrEmpty(GlobalInfo.Details.Lot))
                {
                    X.AddLevel("Lot", true);
                    X.AddAttribute("Number", GlobalInfo.Details.Lot);
                    X.EndTag(false);
                }

                if (!string.IsNullOrEmpty(GlobalInfo.Details.Bin))
                {
                    X.AddLevel("Bin", true);
                    X.AddAttribute("Location", GlobalInfo.Details.Bin);
                    X.EndTag(false);
                }

                // Serial is started and ended here with EndTag(true), and it has no matching
                // EndLevel below.
                if (!string.IsNullOrEmpty(GlobalInfo.Details.Serial))
                {
                    X.StartTag("Serial");
                    X.AddAttribute("Number", GlobalInfo.Details.Serial);
                    X.AddAttribute("Quantity", GlobalInfo.Details.Quantity);
                    X.EndTag(true);
                }

                // The unconditional EndLevel after Counted, plus one each when Bin and Lot were
                // opened, matches this row's Item, Lot and Bin AddLevel calls. Each row therefore
                // leaves the writer at its group level.
                X.StartTag("Counted");
                AddQuantity(X, GlobalInfo.Details.Quantity, GlobalInfo.Details.StockingQty);
                X.EndLevel();

                if (!string.IsNullOrEmpty(GlobalInfo.Details.Bin))
                {
                    X.EndLevel();
                }

                if (!string.IsNullOrEmpty(GlobalInfo.Details.Lot))
                {
                    X.EndLevel();
                }
            }

            // After the last row, whatever group, pack and tare are still open are closed in the
            // same innermost-first order. When there were no rows, the start values make all three
            // steps do nothing.
            GlobalInfo.Details.CloseLookup();

            if (!string.IsNullOrEmpty(currExtra))
            {
                X.EndLevel();
            }

            switch (currPack)
            {
                case 999999999:
                case 0:
                    break;
                default:
                    X.EndLevel();
                    break;
            }

            switch (currTare)
            {
                case 999999999:
                case 0:
                    break;
                default:
                    X.EndLevel();
                    break;
            }
        }

        private static void PostSummaryInfo(gclsXML X)
        {
            string currExtra = string.Empty;

            GlobalInfo.Items.LookUp();

            while (!GlobalInfo.Items.EOF())
            {
                if (GlobalInfo.Items.Counted > 0)
                {
                    if (GlobalInfo.Items.Extra != currExtra)
                    {
                        if (currExtra.Length > 0)
                        {
                            X.EndLevel();
                        }

                        currExtra = GlobalInfo.Items.Extra;

                        X.AddLevel(GlobalInfo.gblInfoName, true);
                        X.AddAttribute("Number", currExtra);
                        X.EndTag(false);
                    }

                    X.AddLevel("Item", true);
                    if (GlobalInfo.Items.Line > 0) { X.AddAttribute("Line", GlobalInfo.Items.Line); }
                    X.AddAttribute("StockCode", GlobalInfo.Items.StockCode);
                    X.EndTag(false);

                    X.StartTag("Counted");
                    AddQuantity(X, GlobalInfo.Items.Counted, 0);
                    X.EndLevel();
                }

                GlobalInfo.Items.NextMatch();
            }

            GlobalInfo.Items.CloseLookup();

            if (currExtra.Length > 0)
            {
                X.EndLevel();
            }
        }

        /// <summary>
        /// Adds the quantity attributes to the tag the caller has just started, then ends that tag.
        /// The CatchWeight, UOM, Weight and Zero checks read the current item and detail records,
        /// not the parameters.
        /// </summary>
        private static void AddQuantity(gclsXML X, decimal Quantity, decimal StockingQty)
        {
            X.AddAttribute("Quantity", Quantity);
            // StockingQty is written only for catch-weight items and only when it is not zero.
            if ((GlobalInfo.Items.CatchWeight) && (StockingQty != 0))
            {
                X.AddAttribute("StockingQty", StockingQty);
            }
            if (GlobalInfo.Items.UOM.Length > 0) { X.AddAttribute("UOM", GlobalInfo.Items.UOM); }
            if (GlobalInfo.Details.Weight != 0) { X.AddAttribute("Weight", GlobalInfo.Details.Weight); }
            // Zero="Yes" is based on the current detail's Quantity, not on the Quantity argument.
            if (GlobalInfo.Details.Quantity == 0) { X.AddAttribute("Zero", "Yes"); }

            X.EndTag();
        }


        /// <summary>
        /// Asks EDIGCP to print the transaction on the handheld's printer. It returns false only
        /// when five attempts all come back empty.
        /// </summary>
        public static bool PrintInfo()
        {
            GlobalInfo.gblMessage.ShowMessage("Printing...");
            gclsXML X = new gclsXML("Print");
            X.AddTag("System", GlobalInfo.gblSystem);
            X.AddTag("ID", GlobalInfo.Status.BaseID);
            X.AddTag("Printer", GlobalInfo.Info.Printer);
            X.AddTag("Request", "Print");
            X.Close();
            string XMLOut = string.Empty;
            int cnt = 0;

            while ((XMLOut.Length == 0) && (cnt < 5))
            {
                XMLOut = GlobalInfo.SYSPRO.Post("EDIGCP", X.XMLString);
                cnt += 1;
            }

            GlobalInfo.gblMessage.HideMessage();

            // Only an empty reply counts as a failure. A non-empty reply is not checked for error
            // content.
            if (XMLOut.Length == 0)  //Check for errors
            {
                Window.mBoxError("Printing Error" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Without the ask flag no prompt is shown, and the result is Yes.
        /// </summary>
        public static DialogResult CheckComplete()
        {
            return CheckComplete(false);
        }

        /// <summary>
        /// Returns Yes, No or Cancel for a close request. bComplete can only become false when bAsk
        /// is true, so the first prompt appears exactly when bAsk is true. With bAsk false, Yes
        /// comes back unasked.
        /// </summary>
        public static DialogResult CheckComplete(bool bAsk)
        {
            gmdlUtility.WriteDebug("mdlPost.CheckComplete", "Start");

            bool bComplete = true;

            if (bAsk)
            {
                bComplete = GlobalInfo.Items.Complete();
            }

            DialogResult result = DialogResult.Yes;

            if (bAsk || !bComplete)
            {
                gmdlUtility.WriteDebug("mdlPost.CheckComplete", "A");
                result = MessageBoxF.Show("Input Complete?", "Close Requested", MessageBoxButtons.YesNoCancel,
                            MessageBoxIcon.Question, MessageBoxDefaultButton.Button3);

                if (result == DialogResult.Yes)
                {
                    gmdlUtility.WriteDebug("mdlPost.CheckComplete", "B");
                    // A Yes on an incomplete transaction needs a second confirmation. A refusal
                    // turns the result into Cancel, not No, so the caller stays on the
                    // transaction.
                    if (bAsk && !bComplete)
                    {
                        gmdlUtility.WriteDebug("mdlPost.CheckComplete", "C");
                        if (GlobalInfo.gblProgram == gclsInfo.eProgram.eShipping)
                        {
                            gmdlUtility.WriteDebug("mdlPost.CheckComplete", "D");
                            // For shipping, the confirmation is the ALLOWSHIP password check
                            // instead of a plain Yes/No box.
                            if (!GlobalInfo.Info.CheckPassword("ALLOWSHIP", "Confirm completion with open items?", true))
                            {
                                gmdlUtility.WriteDebug("mdlPost.CheckComplete", "E");
                                result = DialogResult.Cancel;
                            }
                        }
                        else
                        {
                            gmdlUtility.WriteDebug("mdlPost.CheckComplete", "F");
                            if (MessageBoxF.Show("Confirm completion with open items?", "Close Requested", MessageBoxButtons.YesNo,
                                                        MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.No)
                            {
                                gmdlUtility.WriteDebug("mdlPost.CheckComplete", "G");
                                result = DialogResult.Cancel;
                            }
                        }
                    }
                }
            }

            gmdlUtility.WriteDebug("mdlPost.CheckComplete", "End");

            return result;
        }

        /// <summary>
        /// Callback form of CheckComplete. Exactly one of the three actions is meant to run once
        /// the user has answered. When no prompt is needed, isYes runs at once on the calling
        /// thread.
        /// </summary>
        public static void CheckCompleteAsync(Action isYes, Action isNo, Action isCanceled)
        {
            // Reads the global flag rather than taking bAsk as a parameter.
            bool bAsk = GlobalInfo.gblCheckComplete;
            bool bComplete = true;

            if (bAsk)
            {
                bComplete = GlobalInfo.Items.Complete();
            }

            if (bAsk || !bComplete)
            {
                MessageBoxAsync.Show("Input Complete?", "Close Requested", MessageBoxButtons.YesNoCancel
                            , MessageBoxIcon.Question, MessageBoxDefaultButton.Button3,
                            () => {
                                // Runs from the first callback of the close prompt. A complete
                                // transaction goes straight to isYes, and an incomplete one first
                                // needs the password or the second confirmation.
                                if (bAsk && !bComplete)
                                {
                                    if (GlobalInfo.gblProgram == gclsInfo.eProgram.eShipping)
                                    {
                                        GlobalInfo.Info.CheckPasswordAsync("ALLOWSHIP", "Confirm completion with open items?", true,
                                            () =>
                                            {
                                                // yes proceed
                                                isYes();
                                                return;
                                            },
                                            () =>
                                            {
                                                // user cancelled
                                                isCanceled();
                                                return;
                                            });
                                    }
                                    else
                                    {
                                        MessageBoxAsync.Show("Confirm completion with open items?", "Close Requested"
                                            , MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2,
                                            () =>  { isYes();}  // yes, exit also
                                            , null  //nothing 
                                            , () => { isCanceled(); }   // cancel, dont exit
                                        );
                                    }
                                }
                                else
                                {
                                    isYes();
                                }
                            },
                            () =>
                            {
                                isCanceled();
                            },
                            () =>
                            {
                                isNo();
                            }
                    );
            }
            else
            {
                isYes();
            }

            return;
        }

        /// <summary>
        /// Saves, posts and prints in sequence. A step is skipped when the one before it fails. The
        /// method always returns true, so callers learn the outcome only from the messages and the
        /// status state.
        /// </summary>
        public static bool SavePostPrint(bool Complete)
        {
            gmdlUtility.WriteDebug("mdlPost.SavePostPrint", "Start");

            if (GlobalInfo.Info.Post != gclsInfo.ePost.No)
            {
                if ((gmdlSave.SaveData()) && (Complete))
                {
                    // The post ignores warnings. Printing follows only after a successful PostData
                    // and only when the report setting is on.
                    if ((PostData(true)) && (GlobalInfo.Info.Report))
                    {
                        PrintInfo();
                    }
                }
            }
            else
                if (Complete)
                {
                    // With posting switched off, a complete close only marks the state complete,
                    // with no save and no post.
                    GlobalInfo.Status.UpdateState = clsStatus.eState.eStateComplete;
                }
            return true;
        }

        /// <summary>
        /// Lists each distinct scan stored under the base ID in a ScanDetail element, in lookup
        /// order. When there are no scans, the element is left out entirely.
        /// </summary>
        private static void PostScans(gclsXML X)
        {
            HashSet<string> hash = new HashSet<string>();
            bool isWritten = false;
            GlobalInfo.Scans.LookUpByID(GlobalInfo.Status.BaseID);
            while (!GlobalInfo.Scans.EOF)
            {
                if (!isWritten)
                {
                    // The wrapper is opened only once a scan exists, so the EndLevel below is
                    // guarded by the same flag.
                    X.AddLevel("ScanDetail");
                    isWritten = true;
                }
                GlobalInfo.Scans.NextMatch();
                // Duplicates are dropped by exact string match, so scans that differ only in
                // letter case are both written.
                if (!hash.Contains(GlobalInfo.Scans.Scan))
                {
                    X.AddTag("Scan", GlobalInfo.Scans.Scan);
                    hash.Add(GlobalInfo.Scans.Scan);
                }
            }

            if (isWritten)
            {
                X.EndLevel();
            }
        }

        public static string PostFile(string fileName, string uploadFile)
        {
            return "Feature not available";
        }

    }

}
