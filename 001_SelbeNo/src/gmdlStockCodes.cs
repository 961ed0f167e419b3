/*
 * Downloads the stock code master from SYSPRO through the EDIQSL query and writes it into the
 * local StockLookup table, and into Codes where a scan code comes with it. UpdateStockCodes pages
 * through the list, alternating two steps until the reply reports AtEnd or a step fails:
 * RetrieveCodes sends the request and leaves the raw reply in XMLReturn, and ImportCodes parses
 * that reply. RetrieveOneCode and RetrieveMultipleCodes run one such pair for named codes. The
 * steps share static fields: the paging keys, the Update flag that picks Replace over Add, the
 * error text, and the server date and time. CheckStatic loads the filter settings before they are
 * read, and a filter of "Disable" turns the whole download off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Windows.Forms;

namespace SelbeNo
{
    static class gmdlStockCodes
    {
        /*
        '------------------------------------------------------------
        '  This module contains logic to retrieve the Stock Codes
        '  from SYSPRO
        '       ** Active only when switch is set **
        '------------------------------------------------------------
        */


        static string StartAfter = string.Empty;
        /// <summary>
        /// True for an incremental run based on a stored update date, so AddOneCode replaces rows
        /// instead of adding them. RetrieveOneCode and RetrieveMultipleCodes use the value left by
        /// the last UpdateStockCodes run, which is false before any run.
        /// </summary>
        static bool Update = false;
        /// <summary>
        /// Filled from the reply's ServerDate and ServerTime elements and combined into the update
        /// stamp saved after a successful run.
        /// </summary>
        static string ServerDate = string.Empty;
        static string ServerTime = string.Empty;


        /// <summary>
        /// Loads the settings on first use and returns false only when the stock filter setting is
        /// exactly "Disable".
        /// </summary>
        public static bool Enabled()
        {
            CheckStatic();

            if (static_RetrieveCodes_Filter == "Disable")
            {
                return false;
            }
            else
            {
                return true;
            }
        }  // gmdlStockCodes.Enabled

        public static void UpdateStockCodes()
        {
            CheckStatic();

            if (static_RetrieveCodes_Filter == "Disable")
            {
                return;
            }

            //  get the last key from local info file and signal to SYSPRO to use the new functionality
            StartAfter = GlobalInfo.Info.FindInfoString("StockCodes", "LastKey", gclsInfo.eProgram.eUniversal);
            // The resume key is read from LastKey in the info file, while the stock part of the
            // position always starts empty.
            StartAfterStock = string.Empty;
            string updt = GlobalInfo.Info.FindInfoString("Updated", "StockCodes");

            Update = false;

            //  if we have an update date in the info file use it here
            if (!string.IsNullOrEmpty(updt))
            {
                Update = true;
                try
                {
                    if (string.IsNullOrEmpty(StartAfter))
                    {
                        DateTime dt = Convert.ToDateTime(updt);
                        StartAfter = dt.ToString("yyyyMMddHHmm0000");
                    }
                }
                catch
                {
                    Update = false;
                    StartAfter = string.Empty;
                }
            }


            AtEnd = false;
            ErrMsg = string.Empty;
            // StayConnected and the transaction cover the whole batch loop and are released
            // afterwards. SetTransactionOn(false) runs only if turning the transaction on reported
            // success.
            GlobalInfo.SYSPRO.StayConnected = true;

            Boolean tran = false;
            try
            {
                tran = GlobalInfo.StockLookup.SetTransactionOn(true);

                // Each pass fetches one batch of up to 500 rows and imports it. The loop ends when
                // the reply's AtEnd element says Yes, when the query returns nothing, or when
                // ImportCodes returns false or throws.
                while (!AtEnd)
                {
                    //  Keep the device alive
                    gmdlUtility.ResetIdleTimer();

                    if (!RetrieveCodes() == true)
                    {
                        AtEnd = true;
                    }
                    else
                    {
                        try
                        {
                            //  keep going until we hit the end
                            if (!ImportCodes(false) == true)
                            {
                                AtEnd = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception from one batch is shown and ends the loop with an
                            // error, so the update date is not saved.
                            Window.mBox(ex.Message);
                            ErrMsg = ex.Message;
                            AtEnd = true;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Window.mBox(ex.Message);
            }
            finally
            {
                if (tran)
                {
                    GlobalInfo.StockLookup.SetTransactionOn(false);
                }
            }

            GlobalInfo.gblMessage.HideMessage();
            GlobalInfo.SYSPRO.StayConnected = false;

            //  if no error save the last date otherwise display an error message
            if (string.IsNullOrEmpty(ErrMsg))
            {
                // Only a run that ends with ErrMsg empty stores the server date and time as the
                // new update stamp. A full run also clears LastKey, so the next run starts from
                // that stamp. An incremental run keeps the LastKey written by ImportCodes, so the
                // next run starts after that key.
                GlobalInfo.Info.Updated("StockCodes", GlobalInfo.Info.StringToDate(ServerDate, ServerTime).Value);

                if (Update == false)
                {
                    //  clear the start after key
                    GlobalInfo.Info.SaveInfo("StockCodes", gclsInfo.eProgram.eUniversal, "LastKey", string.Empty, true);
                }
            }
            else
            {
                Window.mBoxError(ErrMsg, "Stock Code Import");
            }

            //  just to rebuild the memory structures
            GlobalInfo.StockLookup.Count();

        }  // gmdlStockCodes.UpdateStockCodes

        /// <summary>
        /// Parses XMLReturn, so RetrieveCodes must run first. SingleCode skips the progress
        /// message, the table reset and the saving of LastKey.
        /// </summary>
        public static Boolean ImportCodes(bool SingleCode)
        {
            // import the xml data returned from SYSPRO

            if (!SingleCode)
            {
                GlobalInfo.gblMessage.Message = "Importing Stock Codes";
                GlobalInfo.gblMessage.ShowMessage();
                Application.DoEvents();
            }

            // Create a new XmlDocument
            XmlDocument objXmlDoc = new XmlDocument();
            // With no resolver, external references in the reply, such as DTDs, are not fetched.
            objXmlDoc.XmlResolver = null;


            try
            {
                // Load the XML string into the XmlDocument
                objXmlDoc.Load(new System.IO.StringReader(XMLReturn));
            }
            catch (Exception ex)
            {
                gmdlUtility.WriteDebug("ImportCodes",ex.Message);
                // A parse failure sets ErrMsg and returns false, so UpdateStockCodes treats the
                // run as failed.
                ErrMsg = "Invalid Information Returned";
                return false;
            }

            // ErrMsg is preset here and cleared only when an InventoryListQuery root is found, so
            // a reply without that root returns false. An ErrorMessage element puts its text back
            // and also gives false, though rows already read stay stored.
            ErrMsg = "Invalid Information Returned";
            XmlNode xmlNode2;

            if (objXmlDoc != null)
            {
                //  Loop through the records
                foreach (XmlNode tempLoopVar_xmlNode2 in objXmlDoc.ChildNodes)
                {
                    xmlNode2 = tempLoopVar_xmlNode2;
                    if (xmlNode2 != null)
                    {
                        if ((xmlNode2.Name == "InventoryListQuery"))
                        {
                            XmlElement xmlElement;
                            ErrMsg = string.Empty;

                            if (!SingleCode)
                            {
                                // The table is dropped and recreated only for a batch run with no
                                // starting key, which is the first batch of a full download. Once
                                // a reply carries LastKey, StartAfter is set and later batches
                                // append. If the drop fails, the import ends with an error.
                                if (string.IsNullOrEmpty(StartAfter))
                                {
                                    //  lose the old table first
                                    if (GlobalInfo.StockLookup.DropTable())
                                    {
                                        GlobalInfo.StockLookup.CreateTable();
                                    }
                                    else
                                    {
                                        ErrMsg = "Unable to drop Stock Code table";
                                        return false;
                                    }
                                }
                            }

                            //  loop thru the child nodes
                            foreach (XmlElement tempLoopVar_xmlElement in xmlNode2.ChildNodes)
                            {
                                xmlElement = tempLoopVar_xmlElement;
                                if (xmlElement != null)
                                {

                                    // Elements not listed here are ignored, and AtEnd is true only
                                    // for the exact text "Yes".
                                    switch (xmlElement.Name)
                                    {
                                        case ("StockItem"):
                                            AddOneCode(xmlElement);
                                            // DoEvents after each row keeps the window responsive
                                            // while a long batch is stored.
                                            Application.DoEvents();
                                            break;
                                        case ("ErrorMessage"):
                                            ErrMsg = xmlElement.InnerText;
                                            break;
                                        case ("LastKey"):
                                            StartAfter = xmlElement.InnerText;
                                            break;
                                        case ("LastStock"):
                                            StartAfterStock = xmlElement.InnerText;
                                            break;
                                        case ("ServerDate"):
                                            ServerDate = xmlElement.InnerText;
                                            break;
                                        case ("ServerTime"):
                                            ServerTime = xmlElement.InnerText;
                                            break;
                                        case ("AtEnd"):
                                            AtEnd = (xmlElement.InnerText == "Yes");
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }

            }

            if (!SingleCode)
            {
                GlobalInfo.gblMessage.HideMessage();

                //  save the last key
                GlobalInfo.Info.SaveInfo("StockCodes", gclsInfo.eProgram.eUniversal, "LastKey", StartAfter, true);

            }

            return string.IsNullOrEmpty(ErrMsg);

        }  //  gmdlStockCodes.ImportCodes

        public static Boolean RetrieveOneCode(string StockCode)
        {
            List<string> Stkcodes = new List<string>();
            Stkcodes.Add(StockCode);
            return RetrieveMultipleCodes(Stkcodes);
        }

        /// <summary>
        /// Returns false without importing when the query returned nothing. Otherwise it returns
        /// the result of ImportCodes in single-code mode, which leaves the table and LastKey alone.
        /// </summary>
        public static Boolean RetrieveMultipleCodes(List<string> StockCodes)
        {
            if (RetrieveCodes(StockCodes) == true)
            {
                return ImportCodes(true);
            }
            else
            {
                return false;
            }
        }  // gmdlStockCodes.RetrieveMultipleCodes

        static Boolean RetrieveCodes()
        {
            return RetrieveCodes(null);
        }

        /// <summary>
        /// Builds and sends one EDIQSL request and stores the raw reply in XMLReturn for
        /// ImportCodes. With StockCodes it asks for exactly those codes, adding CheckScanCodes
        /// after each one when that setting is on. Without them it asks for up to 500 rows after
        /// StartAfter and StartAfterStock, with the update flag and the filter. An empty reply sets
        /// ErrMsg from the SYSPRO error text and returns false.
        /// </summary>
        static Boolean RetrieveCodes(List<string> StockCodes)
        {
            CheckStatic();

            if (StockCodes != null)
            {
                GlobalInfo.gblMessage.Message = "Checking Stock Code";
            }
            else if (!string.IsNullOrEmpty(StartAfter))
            {
                // While paging, the current starting key is shown as progress.
                GlobalInfo.gblMessage.Message = StartAfter;
                GlobalInfo.gblMessage.Message2 = "Requesting Stock Codes";
            }
            else
            {
                GlobalInfo.gblMessage.Message = "Requesting Stock Codes";
            }

            GlobalInfo.gblMessage.ShowMessage();

            //  make sure that we are pointing to the correct company
            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;
            //  Assemble the SYSPRO XML for a call to the EDI_QSL program
            string strUpdate = Update ? "Yes" : "No";
            gclsXML qsl = new gclsXML();

            qsl.Start();
            qsl.AddHandheld();

            //  if we have a code use that else use the LastKey
            if (StockCodes != null)
            {
                foreach (string itm in StockCodes)
                {
                    qsl.AddTag("StockCode", itm);
                    if (static_RetrieveCodes_ScanCodes)
                    {
                        qsl.AddTag("CheckScanCodes", "Yes");
                    }
                }
            }
            else
            {
                qsl.AddTag("StartAfter", StartAfter);
                qsl.AddTag("StartAfterStock", StartAfterStock);
                qsl.AddTag("MaxRowsToReturn", "500");
                qsl.AddTag("Update", strUpdate);
                qsl.AddTag("Filter", static_RetrieveCodes_Filter);
                qsl.AddTag("FilterValue", static_RetrieveCodes_FilterValue);
            }
            if (static_RetrieveCodes_bLong)
            {
                qsl.AddTag("IncludeLong", "Yes");
            }

            qsl.Close();

            XMLReturn = string.Empty;
            XMLReturn = GlobalInfo.SYSPRO.TryQuery("EDIQSL", qsl.XMLString);
            GlobalInfo.gblMessage.HideMessage();

            if (string.IsNullOrEmpty(XMLReturn))
            {
                ErrMsg = "Error querying stock codes" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills the shared StockLookup and Codes buffers from one StockItem element and stores
        /// them. Both buffers are cleared first, so a field the element omits keeps its cleared
        /// value, not the previous item's. A non-numeric quantity makes the Convert call throw; in
        /// a batch run UpdateStockCodes catches this, reports it and treats the run as failed.
        /// </summary>
        static void AddOneCode(XmlNode Code)
        {
            GlobalInfo.StockLookup.Clear();
            GlobalInfo.Codes.Clear();

            bool UseScans = false;

            XmlElement xmlElement;

            foreach (XmlElement tempLoopVar_xmlElement in Code)
            {
                xmlElement = tempLoopVar_xmlElement;
                switch (xmlElement.Name)
                {
                    case ("StockCode"):
                        GlobalInfo.StockLookup.StockCode = xmlElement.InnerText;
                        if (GlobalInfo.StockLookup.StockCode == "CW1")
                        {
                            GlobalInfo.StockLookup.StockCode = "CW1";
                        }
                        break;
                    case ("Description"):
                        GlobalInfo.StockLookup.Description = xmlElement.InnerText;
                        break;
                    case ("LongDesc"):
                        GlobalInfo.StockLookup.LongDesc = xmlElement.InnerText;
                        break;
                    case ("Serials"):
                        GlobalInfo.StockLookup.SetSerials(xmlElement.InnerText);
                        break;
                    case ("Lots"):
                        GlobalInfo.StockLookup.SetLots(xmlElement.InnerText);
                        break;
                    case ("Inspection"):
                        GlobalInfo.StockLookup.SetInspection(xmlElement.InnerText);
                        break;
                    case ("UOM"):
                        GlobalInfo.StockLookup.UOM = xmlElement.InnerText;
                        break;
                    case ("AUOM"):
                        GlobalInfo.StockLookup.AUOM = xmlElement.InnerText;
                        break;
                    case ("OUOM"):
                        GlobalInfo.StockLookup.OUOM = xmlElement.InnerText;
                        break;
                    case ("MUOM"):
                        GlobalInfo.StockLookup.MUOM = xmlElement.InnerText;
                        break;
                    case ("AUOMQuantity"):
                        GlobalInfo.StockLookup.AUOMQuantity = Convert.ToDecimal(xmlElement.InnerText);
                        break;
                    case ("OUOMQuantity"):
                        GlobalInfo.StockLookup.OUOMQuantity = Convert.ToDecimal(xmlElement.InnerText);
                        break;
                    case ("MUOMQuantity"):
                        GlobalInfo.StockLookup.MUOMQuantity = Convert.ToDecimal(xmlElement.InnerText);
                        break;
                    case ("ScanQuantity"):
                        GlobalInfo.StockLookup.ScanQuantity = Convert.ToInt32(xmlElement.InnerText);
                        break;
                    case ("AUOMConversion"):
                        // Any text other than "Divide" means multiply, so an empty element also
                        // selects multiply.
                        GlobalInfo.StockLookup.AUOMMultiply = (xmlElement.InnerText != "Divide");
                        break;
                    case ("OUOMConversion"):
                        GlobalInfo.StockLookup.OUOMMultiply = (xmlElement.InnerText != "Divide");
                        break;
                    case ("MUOMConversion"):
                        GlobalInfo.StockLookup.MUOMMultiply = (xmlElement.InnerText != "Divide");
                        break;
                    case ("CartonQuantity"):
                        GlobalInfo.StockLookup.CtnQuantity = Convert.ToInt32(xmlElement.InnerText);
                        break;
                    case ("PalletQuantity"):
                        GlobalInfo.StockLookup.PltQuantity = Convert.ToInt32(xmlElement.InnerText);
                        break;
                    case ("ECC"):
                        GlobalInfo.StockLookup.SetECC(xmlElement.InnerText);
                        break;
                    case ("LPRequired"):
                        GlobalInfo.StockLookup.SetLPRequired(xmlElement.InnerText);
                        break;
                    case ("LPStdQty"):
                        GlobalInfo.StockLookup.LPStdQty = Convert.ToInt32(xmlElement.InnerText);
                        break;
                    case ("WhseToUse"):
                        GlobalInfo.StockLookup.WarehouseToUse = xmlElement.InnerText;
                        break;
                    case ("Decimals"):
                        GlobalInfo.StockLookup.Decimals = Convert.ToInt32(xmlElement.InnerText);
                        break;
                    case ("ScanCode"):
                        // The scan code takes the stock code read so far, so it depends on
                        // StockCode coming earlier in the element. Only one scan code per item is
                        // kept: a later ScanCode overwrites an earlier one before the single
                        // Codes.Add.
                        UseScans = true;
                        GlobalInfo.Codes.ScanCode = xmlElement.InnerText;
                        GlobalInfo.Codes.StockCode = GlobalInfo.StockLookup.StockCode;
                        break;
                    case ("ScanCodeQuantity"):
                        GlobalInfo.Codes.Quantity = Convert.ToInt32(xmlElement.InnerText);
                        break;
                    case ("ScanCodeShippingFlag"):
                        GlobalInfo.Codes.BoxFlag = xmlElement.InnerText;
                        break;
                    case ("ScanCodeQuantityFlag"):
                        GlobalInfo.Codes.setQuantityFlag(xmlElement.InnerText);
                        break;
                }
            }

            // Update picks Replace for incremental runs and Add otherwise.
            if (Update)
            {
                GlobalInfo.StockLookup.Replace();
            }
            else
            {
                GlobalInfo.StockLookup.Add();
            }

            if (UseScans)
            {
                GlobalInfo.Codes.Add();
            }
        }

        #region "statics"

        private static string static_RetrieveCodes_Filter;
        private static string static_RetrieveCodes_FilterValue;
        private static bool static_RetrieveCodes_bLong;
        private static bool static_RetrieveCodes_ScanCodes;

        /// <summary>
        /// Reads the filter, filter value, long description and scan code settings from the info
        /// file only the first time. A null filter marks the settings as not loaded, so later
        /// changes to those settings are not read again.
        /// </summary>
        static void CheckStatic()
        {
            if (static_RetrieveCodes_Filter == null)
            {
                static_RetrieveCodes_Filter = GlobalInfo.Info.FindInfoString("StockFilter");
                static_RetrieveCodes_FilterValue = GlobalInfo.Info.FindInfoString("StockFilterValue");
                static_RetrieveCodes_bLong = GlobalInfo.Info.IsValue("Long", "StockDesc");
                static_RetrieveCodes_ScanCodes = GlobalInfo.Info.IsValue("Yes", "StockIncludeSC");
            }
        }

        #endregion

        #region "local"

        /// <summary>
        /// Holds the raw reply between RetrieveCodes and ImportCodes.
        /// </summary>
        static string XMLReturn = string.Empty;
        /// <summary>
        /// Set from the reply's AtEnd element; it ends the batch loop in UpdateStockCodes.
        /// </summary>
        static bool AtEnd = false;
        /// <summary>
        /// Retrieval and import failures write their message here, and an empty value at the end of
        /// UpdateStockCodes counts as success.
        /// </summary>
        static string ErrMsg = string.Empty;

        /// <summary>
        /// Second part of the resume position, sent as StartAfterStock. It is reset at the start of
        /// each UpdateStockCodes run and set from the reply's LastStock.
        /// </summary>
        static string StartAfterStock = string.Empty;

        #endregion

    }  // gmdlStockCodes
}
