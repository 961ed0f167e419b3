/*
 * Refreshes the local scan code table from the server, requesting at most 500 rows per block.
 * Between SetTransactionOn(true) and SetTransactionOn(false), UpdateScanCodes alternates
 * RetrieveScanCodes, which sends a request and keeps the reply in XMLReturn, with ImportScanCodes.
 * That method parses the reply, writes each code through AddOneCode and sets StartAfter and AtEnd
 * for the next request. The methods share state only through the static fields, so UpdateScanCodes
 * must set them before the other two run. The resume key is saved after every block, so a run that
 * stops early can be resumed.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace SelbeNo {
    static class gmdlCodes {
        /// <summary>
        /// Update true sends each code through Replace, while false sends it through Add.
        /// </summary>
        static bool Update = false;
        static bool bIncludeGlobal = true;
        static bool bIncludeCoded = true;
        static string sFilterCoded = string.Empty;

        static string XMLReturn;
        static bool AtEnd;
        /// <summary>
        /// StartAfter is the key the next request resumes after; empty means start from the
        /// beginning.
        /// </summary>
        static string StartAfter;
        static string LastUpdate;
        static string ErrMsg;    // Passed Back as Debug String
        
        public static bool UpdateScanCodes(){  // Success is True
            bool Success = false;
            
            StartAfter = GlobalInfo.Info.FindInfoString("ScanCodes", "LastKey",gclsInfo.eProgram.eUniversal);
            bIncludeGlobal = GlobalInfo.Info.IsNotNo("ScanCodeGlobals");
            bIncludeCoded = GlobalInfo.Info.IsNotNo("ScanCodeCoded");
            sFilterCoded = GlobalInfo.Info.FindInfoString("ScanCodeFilter");

            LastUpdate = string.Empty;
            Update = false;
            // Only a fresh start with no saved resume key can be incremental; when resuming,
            // Update stays false and LastUpdate stays empty.
            if (String.IsNullOrEmpty(StartAfter)) {
                LastUpdate = GlobalInfo.Info.FindInfoString("Updated", "ScanCodes");
                if (!String.IsNullOrEmpty(LastUpdate)) {
                    Update = true;
                    try {
                        DateTime LDate = Convert.ToDateTime(LastUpdate);
                        // The request wants the time as year through minute followed by four
                        // literal zeros; if the stored text will not convert, Update reverts to
                        // false.
                        LastUpdate = LDate.ToString("yyyyMMddHHmm0000");
                    } catch ( Exception Ex) {
                        Update = false;
                    }
                }
            }

            AtEnd = false;
            ErrMsg = string.Empty;

            Boolean bIsOpen = false;

            try{
                // bIsOpen records whether the transaction was actually turned on, so finally turns
                // off only one this call opened.
                bIsOpen = GlobalInfo.Codes.SetTransactionOn(true);
                // The loop ends when a reply reports AtEnd or an import fails. A failed retrieval
                // returns at once; finally still runs, but Updated is not recorded.
                while (!AtEnd){
                    gmdlUtility.ResetIdleTimer();  // reset time being used so we don't log out
                    // Get one block of scan codes
                    if (!RetrieveScanCodes()) return Success;

                    // Put the scan codes in table
                    if (!ImportScanCodes()) AtEnd = true;
                }

            } catch (Exception Ex) {
                // Any exception from the loop, including a non-numeric Quantity in a code, lands
                // here and makes the run unsuccessful.
                ErrMsg = Ex.Message;
                Window.mBox(Ex.Message);
            } finally {
                if (bIsOpen)   GlobalInfo.Codes.SetTransactionOn(false);
            }


            if (String.IsNullOrEmpty(ErrMsg)){
                // Records the update time so a later run that is not resuming can pass it as
                // LastUpdate.
                GlobalInfo.Info.Updated("ScanCodes");      // Update that we did update
                Success = true;
            } else {
                Window.mBoxError(ErrMsg);
            }
            // Success is true only when every block was retrieved and imported without error.
            return Success;
        }

        public static bool ImportScanCodes(){
                GlobalInfo.gblMessage.Message = "Importing Scan Codes";
                GlobalInfo.gblMessage.ShowMessage();
                // DoEvents lets the message paint before the import starts.
                Application.DoEvents();

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;

                try {
                    doc.Load(new StringReader(XMLReturn));
                } catch (Exception Ex) {
                    gmdlUtility.WriteDebug("ImportScanCodes", Ex.Message);  // Log This One
                    ErrMsg = "Import Scan Code Error: " + Ex.Message;
                    Window.mBoxError("Import Scan Code Error: " + Ex.Message);
                    return false;
                }

                // This error stays set unless the reply has a root element named
                // ScancodeInformation, so any other reply fails the import.
                ErrMsg = "Invalid Information Returned";

                // Get the Xml root element
                XmlNode XMLRoot = null;
                if (doc != null) {
                    foreach (XmlNode Node in doc.ChildNodes) {
                        XMLRoot = Node;
                        if (XMLRoot != null) {
                            if (XMLRoot.Name == "ScancodeInformation") {
                                XmlElement XMLDetailElement = null;
                                ErrMsg = string.Empty;

                                // The table is dropped and recreated only for a full import's
                                // first block, because later blocks have StartAfter set and
                                // incremental runs have LastUpdate set.
                                if (String.IsNullOrEmpty(StartAfter) && string.IsNullOrEmpty(LastUpdate)) {
                                    if (GlobalInfo.Codes.DropTable()) {
                                        GlobalInfo.Codes.CreateTable();
                                    } else {
                                        ErrMsg = "Unable to drop Scan Code table";
                                        MessageBox.Show("Unable to drop Scan Code table", "Scan Code Import", 
                                                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        return false;
                                    }
                                }

                                foreach (XmlElement El in XMLRoot.ChildNodes) {
                                    XMLDetailElement = El;
                                    if (XMLDetailElement != null) {
                                        switch (XMLDetailElement.Name) {
                                            case "ScanCode":
                                                AddOneCode(XMLDetailElement);
                                                Application.DoEvents();
                                                break;
                                            case "LastKey":
                                                StartAfter = XMLDetailElement.InnerText;
                                                break;
                                            case "AtEnd":
                                                // Any text other than exactly Yes leaves the import
                                                // unfinished, so another block is requested.
                                                AtEnd = (XMLDetailElement.InnerText == "Yes");
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                GlobalInfo.gblMessage.HideMessage();

                // The next request resumes after the code last loaded into GlobalInfo.Codes, which
                // replaces any LastKey value read from the reply.
                StartAfter = GlobalInfo.Codes.ScanCode;
                // The saved key is cleared once the end is reached so the next run starts over;
                // otherwise it is kept so an interrupted run can resume.
                if (AtEnd) {
                    GlobalInfo.Info.SaveInfo("ScanCodes", gclsInfo.eProgram.eUniversal, "LastKey", string.Empty, true);
                } else {
                    GlobalInfo.Info.SaveInfo("ScanCodes", gclsInfo.eProgram.eUniversal, "LastKey", StartAfter, true);
                }

            if (!String.IsNullOrEmpty(ErrMsg)) {
                gmdlUtility.WriteDebug("ImportScanCodes", ErrMsg);  // Log This One
            }
            return (String.IsNullOrEmpty(ErrMsg));
        }
        static bool RetrieveScanCodes() {

            string message = "Requesting Scan Codes";
            if (!String.IsNullOrEmpty(StartAfter)) message = "Requesting - " + StartAfter;
            GlobalInfo.gblMessage.Message = message;
            GlobalInfo.gblMessage.ShowMessage();

            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;

            string updateyn;
            if (!Update) {
                updateyn = "No";
            } else {
                updateyn = "Yes";
            }

            gclsXML XMLD = new gclsXML();
            XMLD.Start();
            XMLD.AddHandheld();
            XMLD.AddTag("StartAfter", StartAfter);
            XMLD.AddTag("MaxRowsToReturn", "500");
            // An empty LastUpdate or StartAfter is sent as a self-closed tag.
            XMLD.AddTag("LastUpdate", LastUpdate);
            XMLD.AddTag("Update", updateyn);
            XMLD.AddTag("ReturnInfo", "Direct");
            if (bIncludeGlobal) {
                XMLD.AddTag("Include", "Global");
            }
            if (bIncludeCoded) {
                XMLD.AddTag("Include", "Coded");
                XMLD.AddTag("CodedFilter", sFilterCoded);
            }

            // Writes the end tag of the Parameters root opened by Start.
            XMLD.Close();

            XMLReturn = string.Empty;
                                        // ***** Returned is the result
            XMLReturn = GlobalInfo.SYSPRO.TryQuery("EDISCC", XMLD.XMLString);  // ***** Use the string

            GlobalInfo.gblMessage.HideMessage();
            // An empty reply counts as failure and shows the query's error string.
            if (String.IsNullOrEmpty(XMLReturn)) {
                Window.mBoxError("Error Retrieving Scan Codes" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
                return false;
            }
            return true;
        }
        static void AddOneCode(XmlNode Code){
            GlobalInfo.Codes.Clear();
            XmlAttribute attribute=null;
            foreach (XmlAttribute A in Code.Attributes) {
               attribute = A;
               switch (attribute.Name) {
                   case "Code":
                       GlobalInfo.Codes.ScanCode = attribute.Value;
                       break;
               }
            }

            XmlElement element=null;
            // A Code child element is read after the Code attribute, so it wins when both are
            // present. Convert.ToInt32 throws on a non-numeric Quantity, which ends the whole run.
            foreach (XmlElement E in Code) {
                element = E;
                string EName = element.Name;

                switch (EName) {
                    case "Code":
                        GlobalInfo.Codes.ScanCode = element.InnerText;
                        break;
                    case "StockCode":
                        GlobalInfo.Codes.StockCode = element.InnerText;
                        break;
                    case "Quantity":
                        GlobalInfo.Codes.Quantity = Convert.ToInt32(element.InnerText);
                        break;
                    case "ShippingFlag":
                        GlobalInfo.Codes.BoxFlag = element.InnerText;
                        break;
                    case "QuantityFlag":
                        GlobalInfo.Codes.setQuantityFlag(element.InnerText);
                        break;
                }
            }
            // We have one code
            if (Update) {
                // Update mode uses Replace, while other runs use Add.
                GlobalInfo.Codes.Replace();
            } else {
                GlobalInfo.Codes.Add();
            }

        }
    }
}
