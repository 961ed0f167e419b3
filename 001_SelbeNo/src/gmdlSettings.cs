/*
 * Pulls the handheld's settings from the server and applies them to the shared GlobalInfo.Info
 * store. UpdateSettings checks that a server is configured and that logon succeeds, then shows a
 * busy message and runs UpdateSettingsAndConfig with the registration check turned off.
 * UpdateSettingsAndConfig downloads Global.ini, the device ini file and HandheldConfig.xml, runs
 * the EDISCP query and walks the XML reply. UpdateFromXML recurses down to leaf elements and hands
 * each one to SetOne. SetOne dispatches on the element name and then on each attribute name, using
 * setters, SaveInfo rows or the generic helpers SaveAttributes, SetProgram, SetWarning,
 * SetDisplay, SetInput and SetX. On success the table is reread, every form is cleared, and the
 * program form is closed with a Retry result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace SelbeNo
{
    /// <summary>
    /// Static and stateless: every value it reads or writes lives in GlobalInfo (SYSPRO, Info,
    /// gblMessage) or in gmdlMain, so callers see the results only through those shared objects.
    /// </summary>
    static class gmdlSettings
    {
        /// <summary>
        /// Entry point for a settings refresh. It returns after showing an error box when no server
        /// is set or the logon check reports a problem. Otherwise it brackets the real work with
        /// the busy message and the registration-check toggle.
        /// </summary>
        public static void UpdateSettings()
        {
            // No server name means nothing can be downloaded or queried, so the method stops
            // before touching the network or the message box.
            if (string.IsNullOrEmpty(GlobalInfo.SYSPRO.Server))
            {
                Window.mBoxError("Server connection has not been setup!");
                return;
            }
            // The code treats a null or empty reply from CheckLogonDetailed as success and any
            // other text as an error description. That text is appended to the box title text
            // shown below.
            string error = GlobalInfo.SYSPRO.CheckLogonDetailed();
            if (!string.IsNullOrEmpty(error))
            {
                // mBoxCommError returns a bool; when it returns false the same message is shown
                // through the plain mBoxError, so the logon failure still reaches the user before
                // the method returns.
                if (!Window.mBoxCommError("Unable to retrieve settings: " + error, "Settings Update"))
                    Window.mBoxError("Unable to retrieve settings: " + error, "Settings Update");
                return;
            }

            // Shown before any download starts and hidden only after UpdateSettingsAndConfig
            // returns, so it stays visible through the file transfers, the server query and any
            // error boxes raised on the way.
            GlobalInfo.gblMessage.ShowMessage("Retrieving Settings");

            // The registration check is off for the whole download and parse. The early returns
            // inside UpdateSettingsAndConfig are ordinary returns, so control still comes back
            // here and the check is switched on again.
            GlobalInfo.SYSPRO.DisableRegistrationCheck();
            gmdlSettings.UpdateSettingsAndConfig();
            GlobalInfo.SYSPRO.EnableRegistrationCheck();

            GlobalInfo.gblMessage.HideMessage();
        }

        /// <summary>
        /// Does the full refresh in a fixed order. Global.ini comes first because reading it can
        /// change gmdlMain.SystemDir, and the device ini path is built from SystemDir afterwards.
        /// The server query and XML parse come last. Info is cleared only once a valid Parameters
        /// element is found, so a failed download, query or parse leaves the current settings in
        /// place.
        /// </summary>
        public static void UpdateSettingsAndConfig()
        {
            bool Result = false;
            // DataDir is read once and joined to file names by plain concatenation, so it has to
            // carry its own trailing separator for "Global.ini" to land inside the folder.
            string directory = gmdlMain.DataDir;
            // The first attempt looks for Global.ini under the Settings folder on the server and
            // the fallback under INI. The local copy goes to DataDir in both cases. Only the bool
            // result is used to decide whether to read the file.
            Result = gmdlUpdate.RetrieveFile(directory + "Global.ini", "Settings" + Path.DirectorySeparatorChar + "Global.ini", string.Empty, 0, false, true);
            if (!Result)
                Result = gmdlUpdate.RetrieveFile(directory + "Global.ini", "INI" + Path.DirectorySeparatorChar + "Global.ini", string.Empty, 0, false, true);
            if (Result)
            {
                // SystemDir is captured before ReadINI so the code can tell whether the newly
                // downloaded Global.ini pointed it somewhere else.
                string SystemDir = gmdlMain.SystemDir;
                gmdlMain.ReadINI(directory + "Global.ini");
                // When the system folder changed, the info database is initialised again for the
                // new location. If that fails, the whole refresh stops here, before the device
                // ini, HandheldConfig.xml or the server query are attempted.
                if (SystemDir != gmdlMain.SystemDir)
                    if (!gmdlMain.InitializeInfoDatabase()) return;
            }

            // Built after Global.ini has been read, so it uses the SystemDir value that file may
            // have just changed.
            string DeviceINIFilename = gmdlMain.SystemDir + "Velnovia.ini";
            // The second argument is a comma-separated list of candidate files: a per-device file
            // named after the device user, then the shared Velnovia.ini. Spaces in the user name
            // become underscores, so a user "Dock 3" gives "Dock_3.ini". The local copy is always
            // saved as Velnovia.ini in SystemDir.
            Result = gmdlUpdate.RetrieveFile(DeviceINIFilename,"Settings" + Path.DirectorySeparatorChar +
                gmdlUtility.DeviceUserName.Replace(" ", "_") + ".ini,INI" +  Path.DirectorySeparatorChar + "Velnovia.ini", string.Empty, 0, false, true);
            // If the Settings folder gave nothing, the same pair of candidates is tried again
            // under the INI folder. The per-device file comes first and the shared Velnovia.ini
            // second, and the local target is unchanged.
            if (!Result)
            {
                DeviceINIFilename = gmdlMain.SystemDir + "Velnovia.ini";
                Result = gmdlUpdate.RetrieveFile(DeviceINIFilename, "INI" + Path.DirectorySeparatorChar +
                    gmdlUtility.DeviceUserName.Replace(" ", "_") + ".ini,INI" +  Path.DirectorySeparatorChar + "Velnovia.ini", string.Empty, 0, false, true);
            }
            // The parameterless ReadINI runs only when one of the device candidates was retrieved.
            // Otherwise whatever was loaded earlier stays in effect.
            if (Result)
                gmdlMain.ReadINI();

            // HandheldConfig.xml is fetched from the Settings folder into DataDir. The method goes
            // on to the server query whether or not this download succeeded.
            Result = gmdlUpdate.RetrieveFile(directory + "HandheldConfig.xml", "Settings" + Path.DirectorySeparatorChar + "HandheldConfig.xml", string.Empty, 0, false, true);

            /// Retrieve the options from SYSPRO
            gclsXML parms = new gclsXML("RequestParameters");
            parms.Close();
            // The request carries only an empty RequestParameters element. A null or empty reply
            // aborts with a communication error box, and at this point nothing in Info has been
            // cleared yet.
            string ReturnInfo = GlobalInfo.SYSPRO.TryQuery("EDISCP", parms.XMLString);
            if (string.IsNullOrEmpty(ReturnInfo))
            {
                Window.mBoxCommError("Unable to retrieve settings", "Settings Update");
                return;
            }

            // A reply that is not well-formed XML aborts here as well, again before any stored
            // settings are cleared. The parser's message follows a carriage return in the box.
            XmlDocument settings = new XmlDocument();
            try
            {
                settings.Load(new StringReader(ReturnInfo));
            }
            catch (Exception exc)
            {
                Window.mBoxError("Unable to parse settings" + '\r' + exc.Message, "Settings Update");
                return;
            }

            // ErrorMessage starts as the invalid-reply text and becomes empty only when a
            // Parameters element is found directly under a HandheldParameters element. Any other
            // reply shape leaves the error text set for the check below.
            XmlNode node = null;
            string ErrorMessage = "Invalid Information Returned";
            // Only the document's own children are examined, so HandheldParameters has to be the
            // root element. The XML declaration and comments at document level fail the name test
            // and are skipped.
            foreach (XmlNode child in settings.ChildNodes)
            {
                node = child;
                if (node.Name == "HandheldParameters")
                {
                    ErrorMessage = "Invalid Information Returned";
                    XmlNode subnode = null;
                    // Only direct children named Parameters are applied. Other children of
                    // HandheldParameters are ignored, as is anything nested deeper that is not
                    // under a Parameters element.
                    foreach (XmlNode child2 in node.ChildNodes)
                    {
                        subnode = child2;
                        if (subnode.Name == "Parameters")
                        {
                            // Clearing the error here means the success path below is taken even
                            // if some individual settings later raise their own error boxes inside
                            // UpdateFromXML.
                            ErrorMessage = string.Empty;
                            // The table is cleared and the custom query list replaced just before
                            // applying. If several Parameters elements appear, each starts from an
                            // empty table and an empty query list, so only the last one's Query
                            // entries remain in QueryList.
                            GlobalInfo.Info.ClearTable(true);
                            GlobalInfo.Info.QueryList = new List<gclsInfo.CustomQuery>();
                            UpdateFromXML(subnode);
                        }
                    }
                }
            }
            // The method continues only when mBoxError returns false. The success path depends on
            // that being the result for the empty message left after a Parameters element was
            // applied. A non-empty error message stops the method before the reload.
            if (Window.mBoxError(ErrorMessage, "Settings Update"))
                return;

            // Info is reread after all SetOne calls have written their values, so later code sees
            // the freshly applied settings rather than the cleared state.
            GlobalInfo.Info.Read(true);
            Window.mBox("New settings loaded", GlobalInfo.gblSystemName);
            // The in-memory timestamp and the saved SettingsUpdate row are both taken from
            // DateTime.Now. The saved text uses the current culture's short date and long time
            // formats, joined by one space.
            GlobalInfo.gblLastSettingsUpdate = DateTime.Now;
            GlobalInfo.Info.SaveInfo("SettingsUpdate", DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString(), true);

            // Every form is cleared so none keeps values from before the refresh. The main program
            // form is then closed with Retry as its dialog result, which its caller sees when the
            // form returns.
            SelbeNo.My.MyProject.MyForms.ClearAllForms();
            SelbeNo.My.MyProject.Forms.gfrmProgram.DialogResult = DialogResult.Retry;
            SelbeNo.My.MyProject.Forms.gfrmProgram.Close();
        }

        /// <summary>
        /// Walks the Parameters subtree depth first. Any node with children is recursed into and
        /// never passed to SetOne itself, so only leaf nodes are applied. For example, the
        /// attributes of a Shipping element that has its own child element would not be read.
        /// </summary>
        static void UpdateFromXML(XmlNode Node)
        {
            XmlNode node = null;
           
            // The outer try catches failures while enumerating the tree. The inner try around each
            // SetOne call lets one bad setting show its own box and still lets the loop go on to
            // the next sibling.
            try
            {
                foreach (XmlNode child in Node.ChildNodes)
                {
                    node = child;
                    if (node.ChildNodes.Count > 0)
                        UpdateFromXML(node);
                    else
                    {
                        // An exception inside SetOne, such as Convert.ToInt32 on a non-numeric
                        // value, stops the rest of that element's attributes. Attributes already
                        // handled keep their new values, and later siblings are still processed.
                        try { SetOne(node); }
                        catch (Exception ex) { Window.mBoxError("Error encountered during settings update!" + GlobalInfo.CrLf + ex.Message); }
                    }
                }
            }
            catch (Exception exc)
            {
                Window.mBoxError(exc.Message, "Parsing Settings");
            }
        }

        /// <summary>
        /// Applies one leaf element. The element name picks a branch, and inside most branches each
        /// attribute name picks a setter, a SaveInfo call or the branch's default. Element names
        /// without a case go to SaveAttributes. Attribute names are compared exactly, so the case
        /// of the server's names matters.
        /// </summary>
        public static void SetOne(XmlNode Node)
        {
            // attribute and Value are shared across all branches and reassigned at the top of each
            // loop pass. A setter that changes Value through ref therefore does not affect the
            // next attribute.
            XmlAttribute attribute = null;
            string Value = string.Empty;

            // Used by the default attribute branch of Option and by the Script branch. It is
            // assigned fresh in both places before it is read.
            gclsInfo.eProgram program = gclsInfo.eProgram.eUnknown;
            switch (Node.Name)
            {
                // Only the Company attribute is honoured here, and it sets CompanyName. The
                // Company attribute on an Option element sets a different property, Company.
                case "Registration":
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        Value = attribute.Value;
                        switch (attribute.Name)
                        {
                            case "Company":
                                GlobalInfo.Info.CompanyName = Value;
                                break;
                        }
                    }
                    break;
                // Option and RFInfo elements share one attribute table. An attribute appearing on
                // either element has the same effect, and the one processed last wins.
                case "Option":
                case "RFInfo":
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        Value = attribute.Value;
                        switch (attribute.Name)
                        {
                            case "Version":
                                // Convert.ToDecimal parses with the current culture. A non-numeric
                                // value throws, which skips the remaining attributes of this
                                // element through the handler in UpdateFromXML.
                                GlobalInfo.Info.SYSPROVersion = Convert.ToDecimal(Value);
                                break;
                            case "UpdSerialLocation":
                                GlobalInfo.Info.UpdSerialLocation = GlobalInfo.Info.CheckYes(Value);
                                break;
                            case "DateToUse":
                                GlobalInfo.Info.SetDateToUse(Value);
                                break;
                            case "InitialMenu":
                                // InitialMenu is both set on Info and written as a saved row. A
                                // non-integer value throws before either happens.
                                GlobalInfo.Info.StartMenu = Convert.ToInt32(Value);
                                GlobalInfo.Info.SaveInfo("InitialMenu", GlobalInfo.Info.StartMenu);
                                break;
                            case "Issue":
                                GlobalInfo.Info.Issue = Convert.ToInt32(Value);
                                break;
                            case "Modules":
                                GlobalInfo.Info.Modules = Value;
                                break;
                            case "Special":
                                GlobalInfo.Info.Special = Value;
                                break;
                            case "IMClear":
                                GlobalInfo.Info.IMClear = GlobalInfo.Info.CheckYesNo(Value);
                                break;
                            case "TransferMethod":
                                GlobalInfo.Info.SetTransferMethod(Value);
                                break;
                            case "FirstScan":
                                GlobalInfo.Info.SetFirstScan(Value);
                                break;
                            case "BinTable":
                                GlobalInfo.Info.SetBinTable(Value);
                                break;
                            case "StockTable":
                                GlobalInfo.Info.SetStockTable(Value);
                                break;
                            case "CaseFlag":
                                GlobalInfo.Info.SetCaseFlag(Value);
                                break;
                            case "QtyFlag":
                                GlobalInfo.Info.SetQtyFlag(Value);
                                break;
                            #region Verify Settings
                            case "Verify":
                                // Shipping verify is on for any value except "no" in any letter
                                // case, whereas the other verify flags below use CheckYes. So "No"
                                // turns it off, but "N" or an empty string turns it on. The raw
                                // value is also saved for each program.
                                GlobalInfo.Info.SetVerify(gclsInfo.eProgram.eShipping, (Value.ToLower() != "no"));
                                GlobalInfo.Info.SaveInfo("VerifyOption", gclsInfo.eProgram.eShipping, Value);
                                break;
                            case "TakeVerify":
                                GlobalInfo.Info.SetVerify(gclsInfo.eProgram.eStockTake, GlobalInfo.Info.CheckYes(Value));
                                GlobalInfo.Info.SaveInfo("VerifyOption", gclsInfo.eProgram.eStockTake, Value);
                                break;
                            case "CycleVerify":
                                GlobalInfo.Info.SetVerify(gclsInfo.eProgram.eCycleCounting, GlobalInfo.Info.CheckYes(Value));
                                GlobalInfo.Info.SaveInfo("VerifyOption", gclsInfo.eProgram.eCycleCounting, Value);
                                break;
                            case "VJIVerify":
                                GlobalInfo.Info.SetVerify(gclsInfo.eProgram.eBulkJobIssues, GlobalInfo.Info.CheckYes(Value));
                                GlobalInfo.Info.SaveInfo("VerifyOption", gclsInfo.eProgram.eBulkJobIssues, Value);
                                break;
                            #endregion
                            #region Serial / Bin / Lots
                            case "Serials":
                                GlobalInfo.Info.Serials = GlobalInfo.Info.CheckYes(Value);
                                break;
                            case "SameSerials":
                                GlobalInfo.Info.SameSerials = GlobalInfo.Info.CheckYes(Value);
                                break;
                            case "EnableSerials":
                                // EnableSerials and EnableLots are only written as universal rows,
                                // with the CheckYes result as the value. No Info property is set
                                // for them here.
                                GlobalInfo.Info.SaveInfo("EnableSerials", gclsInfo.eProgram.eUniversal,
                                    GlobalInfo.Info.CheckYes(Value));
                                break;
                            case "SerialsByBin":
                                GlobalInfo.Info.SerialsByBin = GlobalInfo.Info.CheckYes(Value);
                                break;
                            case "Lots":
                                GlobalInfo.Info.SetLots(Value);
                                break;
                            case "EnableLots":
                                GlobalInfo.Info.SaveInfo("EnableLots", gclsInfo.eProgram.eUniversal,
                                    GlobalInfo.Info.CheckYes(Value));
                                break;
                            case "Bins":
                                GlobalInfo.Info.Bins = GlobalInfo.Info.CheckYes(Value);
                                break;
                            case "GIT":
                                GlobalInfo.Info.GIT = GlobalInfo.Info.CheckYes(Value);
                                break;
                            case "GITAuto":
                                GlobalInfo.Info.GITAuto = GlobalInfo.Info.CheckYes(Value);
                                break;
                            case "FIFO":
                                GlobalInfo.Info.FIFO = GlobalInfo.Info.CheckYes(Value);
                                break;
                            case "ECC":
                                GlobalInfo.Info.SetECC(Value);
                                break;

                            #endregion
                            #region Shipping Settings
                            case "Warehouse":
                                // Only the exact strings "Ask" and "None" change WarehouseFlag.
                                // Any other value, or a different letter case, leaves the flag as
                                // it was before this attribute.
                                switch (Value)
                                {
                                    case "Ask":
                                        GlobalInfo.Info.WarehouseFlag = gclsInfo.eWarehouseFlags.WarehouseAsk;
                                        break;
                                    case "None":
                                        GlobalInfo.Info.WarehouseFlag = gclsInfo.eWarehouseFlags.WarehouseNoFlags;
                                        break;
                                }
                                break;
                            case "Default":
                                GlobalInfo.Info.SetWhse(Value, gclsInfo.eProgram.eShipping);
                                break;
                            case "Screen":
                                // Screen, Start, End and RecQuantity pass Value by ref. Any change
                                // the setter makes is overwritten when the loop reads the next
                                // attribute into Value.
                                GlobalInfo.Info.setScreen(ref Value);
                                break;
                            case "ScanFirst":
                                GlobalInfo.Info.setScanFirst(Value);
                                break;
                            case "TarePackDetail":
                                // TarePackDetail goes through SetDetail for shipping. TareFlag and
                                // TareOpenFlag below are only saved as raw shipping rows.
                                GlobalInfo.Info.SetDetail(Value, gclsInfo.eProgram.eShipping); break;
                            case "TareFlag":
                                GlobalInfo.Info.SaveInfo("TareFlag", gclsInfo.eProgram.eShipping, Value);
                                break;
                            case "TareOpenFlag":
                                GlobalInfo.Info.SaveInfo("TareOpenFlag", gclsInfo.eProgram.eShipping, Value);
                                break;
                            case "Start":
                                GlobalInfo.Info.setStartFlag(ref Value);
                                break;
                            case "End":
                                GlobalInfo.Info.setEndFlag(ref Value);
                                break;
                            case "PackCode":
                                GlobalInfo.Info.PackCode = Value;
                                break;
                            case "PackFlag":
                                GlobalInfo.Info.PackFlag = Value;
                                break;
                            case "TareCode":
                                GlobalInfo.Info.TareCode = Value;
                                break;
                            case "DimensionCode":
                                GlobalInfo.Info.DimensionCode = Value;
                                break;
                            case "EmployeeCheck":
                                // These entries assign raw strings to set-prefixed properties, so
                                // any parsing of the value happens inside Info, not here.
                                GlobalInfo.Info.setEmployeeCheck = Value; break;
                            case "EmployeeScanOnly":
                                GlobalInfo.Info.EmployeeScanOnly = GlobalInfo.Info.CheckYes(Value); break;
                            case "ItemTap":
                                GlobalInfo.Info.setItemTap = Value; break;
                            case "QuantityTap":
                                GlobalInfo.Info.setQuantityTap = Value; break;
                            case "BinTap":
                                GlobalInfo.Info.setBinTap = Value; break;
                            case "OtherTap":
                                GlobalInfo.Info.setOtherTap = Value; break;
                            case "Combine":
                                GlobalInfo.Info.setCombine(Value, gclsInfo.eProgram.eShipping);
                                break;
                            case "TextEntry":
                                GlobalInfo.Info.setTextEntry(gclsInfo.eProgram.eShipping, Value); break;
                            #endregion
                            #region Printer / Scale / Scanner Settings
                            case "PrinterSelection":
                                GlobalInfo.Info.setPrinterSelection(Value);
                                break;
                            case "PrinterDefault":
                                // The server default is applied only when Info has no printer yet,
                                // so an existing printer value is kept. ScaleDefault below follows
                                // the same rule for Scale.
                                if (string.IsNullOrEmpty(GlobalInfo.Info.Printer))
                                    GlobalInfo.Info.SetPrinter(Value, gclsInfo.eProgram.eUniversal);
                                break;
                            case "ScaleSelection":
                                GlobalInfo.Info.setScaleSelection(Value); break;
                            case "ScaleDefault":
                                if (string.IsNullOrEmpty(GlobalInfo.Info.Scale))
                                    GlobalInfo.Info.SetScale(Value, gclsInfo.eProgram.eUniversal);
                                break;
                            case "ScannerType":
                                GlobalInfo.Info.setScannerType = Value; break;
                            case "ScanType":
                                GlobalInfo.Info.setScanType = Value; break;
                            case "ScannerKeyCode":
                                GlobalInfo.Info.setScanKeyCode(Value); break;
                            case "BoxFlag":
                                GlobalInfo.Info.setBoxFlag = Value; break;
                            case "WebServices":
                                GlobalInfo.Info.WebServices = Value; break;
                            case "ScanInterface":
                                GlobalInfo.Info.setScanInterface(Value); break;
                            #endregion
                            #region Station Settings
                            case "Operator":
                                GlobalInfo.Info.OperatorCode = Value; break;
                            case "OperatorPassword":
                                // Both passwords arrive as hex text and are stored after
                                // HexToAscii. The Operator and Company codes beside them are
                                // stored as received.
                                GlobalInfo.Info.OperatorPassword = GlobalInfo.Info.HexToAscii(Value); break;
                            case "Company":
                                GlobalInfo.Info.Company = Value; break;
                            case "CompanyPassword":
                                GlobalInfo.Info.CompanyPassword = GlobalInfo.Info.HexToAscii(Value); break;
                            case "Signal":
                                // Signal and TimeOffset must be integer text. Convert.ToInt32
                                // rejects decimals such as "1.5" and throws.
                                GlobalInfo.Info.Signal = Convert.ToInt32(Value); break;
                            case "Time":
                                GlobalInfo.Info.Time = GlobalInfo.Info.CheckYes(Value); break;
                            case "TimeOffset":
                                GlobalInfo.Info.TimeOffset = Convert.ToInt32(Value); break;
                            case "Tracking":
                                GlobalInfo.Info.Tracking = GlobalInfo.Info.CheckYes(Value); break;
                            case "Station":
                                GlobalInfo.Info.Station = Value; break;
                            #endregion
                            #region Database Settings
                            // The Create and Post attributes differ only in the program they
                            // target. Each prefix (Ship, Rec, Take, Cycle) maps to its own
                            // eProgram value.
                            case "ShipCreate":
                                GlobalInfo.Info.SetCreate(Value, gclsInfo.eProgram.eShipping); break;
                            case "RecCreate":
                                GlobalInfo.Info.SetCreate(Value, gclsInfo.eProgram.eReceiving); break;
                            case "TakeCreate":
                                GlobalInfo.Info.SetCreate(Value, gclsInfo.eProgram.eStockTake); break;
                            case "CycleCreate":
                                GlobalInfo.Info.SetCreate(Value, gclsInfo.eProgram.eCycleCounting); break;
                            case "ShipPost":
                                GlobalInfo.Info.SetPost(Value, gclsInfo.eProgram.eShipping); break;
                            case "RecPost":
                                GlobalInfo.Info.SetPost(Value, gclsInfo.eProgram.eReceiving); break;
                            case "TakePost":
                                GlobalInfo.Info.SetPost(Value, gclsInfo.eProgram.eStockTake); break;
                            case "CyclePost":
                                GlobalInfo.Info.SetPost(Value, gclsInfo.eProgram.eCycleCounting); break;
                            // All eleven key attributes share one branch. The attribute's own name
                            // becomes the saved row name, and setKey's result is stored as an int.
                            // For example, SOKey is saved under "SOKey".
                            case "InvKey":
                            case "SOKey":
                            case "MDNKey":
                            case "POKey":
                            case "LotKey":
                            case "SerialKey":
                            case "JobKey":
                            case "ReqKey":
                            case "SupplierKey":
                            case "GITKey":
                            case "GRNKey":
                                GlobalInfo.Info.SaveInfo(attribute.Name, (int)GlobalInfo.Info.setKey(Value));
                                break;
                            #endregion
                            #region Receiving Settings
                            case "RecQuantity":
                                GlobalInfo.Info.SetShowExpected(ref Value, gclsInfo.eProgram.eReceiving); break;
                            case "RecWhse":
                                GlobalInfo.Info.SetWhse(Value, gclsInfo.eProgram.eReceiving); break;
                            case "RecShortage":
                                GlobalInfo.Info.SetShortage(Value, gclsInfo.eProgram.eReceiving); break;
                            case "RecOverage":
                                GlobalInfo.Info.SetOverage(Value, gclsInfo.eProgram.eReceiving); break;
                            case "RecOveragePct":
                                // The overage percentage must be whole-number text. "10" works,
                                // but "10.5" makes Convert.ToInt32 throw and ends this element's
                                // processing.
                                GlobalInfo.Info.SetOveragePct(Convert.ToInt32(Value), gclsInfo.eProgram.eReceiving); break;

                            case "RecReport":
                                GlobalInfo.Info.setReport(Value, gclsInfo.eProgram.eReceiving);
                                break;
                            case "RecPrinter":
                                GlobalInfo.Info.SetPrinter(Value, gclsInfo.eProgram.eReceiving); break;
                            case "RecScale":
                                GlobalInfo.Info.SetScale(Value, gclsInfo.eProgram.eReceiving); break;
                            #endregion
                            #region Order Entry Settings
                            case "ScanPartial":
                                // ScanPartial and ScanAppend are stored as the raw attribute text,
                                // with no yes/no conversion.
                                GlobalInfo.Info.ScanPartial = Value; break;
                            case "ScanAppend":
                                GlobalInfo.Info.ScanAppend = Value; break;
                            #endregion
                            #region Data cleaning / Update Settings
                            // CleanInterval and UpdateInterval are saved as universal integer rows
                            // under their attribute names, while CleanDays sets a property. All
                            // three throw on non-integer text.
                            case "CleanInterval":
                                GlobalInfo.Info.SaveInfo(attribute.Name, gclsInfo.eProgram.eUniversal,
                                    Convert.ToInt32(Value));
                                break;
                            case "CleanDays":
                                GlobalInfo.Info.CleanDays = Convert.ToInt32(Value); break;
                            case "UpdateInterval":
                                GlobalInfo.Info.SaveInfo(attribute.Name, gclsInfo.eProgram.eUniversal,
                                    Convert.ToInt32(Value));
                                break;
                            #endregion
                            #region Query Settings
                            case "Query":
                                // Query is true only for the exact value "Server". Any other text,
                                // including "server" in lower case, sets it to false.
                                GlobalInfo.Info.Query = (Value == "Server");
                                break;
                            case "AutoDepleteOrders":
                                GlobalInfo.Info.SaveInfo(attribute.Name, gclsInfo.eProgram.eUniversal, Value);
                                break;
                            case "AutoDepleteKits":
                                GlobalInfo.Info.SaveInfo(attribute.Name, gclsInfo.eProgram.eUniversal, Value);
                                break;
                            // This explicit empty case keeps AutoDepleteSalesOrders out of the
                            // default branch, so it is neither set nor saved.
                            case "AutoDepleteSalesOrders":
                                break;
                            #endregion
                            #region History Settings
                            case "History":
                                // History is true only for the exact string "Yes". This is a plain
                                // comparison rather than CheckYes, so "yes" or "Y" store false.
                                GlobalInfo.Info.SaveInfo(attribute.Name, gclsInfo.eProgram.eUniversal, (Value == "Yes"));
                                break;
                            case "HistoryDays":
                                GlobalInfo.Info.SaveInfo(attribute.Name, gclsInfo.eProgram.eUniversal, Convert.ToInt32(Value));
                                break;
                            #endregion
                            // Unrecognised attributes are saved under their own name. Names
                            // beginning with "Rec" go under eReceiving, because the named Rec
                            // cases above have already taken theirs, and the rest go under
                            // eUnknown. For example, "RecLabel" goes under eReceiving and "Pallet"
                            // under eUnknown.
                            default:
                                program = gclsInfo.eProgram.eUnknown;
                                if (attribute.Name.StartsWith("Rec"))
                                    program = gclsInfo.eProgram.eReceiving;
                                GlobalInfo.Info.SaveInfo(attribute.Name, program, Value);
                                break;
                        }
                    }
                    break;
                // The per-program sections share one pattern: Entry and Check go through the order
                // setters for that program, and every other attribute is saved as a raw row under
                // it. Here OrderEntry has an explicit empty case and is not saved.
                case "Shipping":
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        Value = attribute.Value;
                        switch (attribute.Name)
                        {
                            case "OrderEntry":
                                break;
                            case "Entry":
                                GlobalInfo.Info.SetOrderEntry(Value, gclsInfo.eProgram.eShipping);
                                break;
                            case "Check":
                                GlobalInfo.Info.SetOrderCheck(Value, gclsInfo.eProgram.eShipping);
                                break;
                            default:
                                GlobalInfo.Info.SaveInfo(attribute.Name, gclsInfo.eProgram.eShipping, Value);
                                break;
                        }
                    }
                    break;
                // Receiving also handles Combine, routed through the same setCombine used by the
                // Option element for shipping.
                case "Receiving":
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        Value = attribute.Value;
                        switch (attribute.Name)
                        {
                            case "Entry":
                                GlobalInfo.Info.SetOrderEntry(Value, gclsInfo.eProgram.eReceiving);
                                break;
                            case "Check":
                                GlobalInfo.Info.SetOrderCheck(Value, gclsInfo.eProgram.eReceiving);
                                break;
                            case "Combine":
                                GlobalInfo.Info.setCombine(Value, gclsInfo.eProgram.eReceiving);
                                break;
                            default:
                                GlobalInfo.Info.SaveInfo(attribute.Name, gclsInfo.eProgram.eReceiving, Value);
                                break;
                        }
                    }
                    break;
                // Take and Cycle follow the same Entry/Check/default pattern, targeting eStockTake
                // and eCycleCounting respectively.
                case "Take":
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        Value = attribute.Value;
                        switch (attribute.Name)
                        {
                            case "Entry":
                                GlobalInfo.Info.SetOrderEntry(Value, gclsInfo.eProgram.eStockTake);
                                break;
                            case "Check":
                                GlobalInfo.Info.SetOrderCheck(Value, gclsInfo.eProgram.eStockTake);
                                break;
                            default:
                                GlobalInfo.Info.SaveInfo(attribute.Name, gclsInfo.eProgram.eStockTake, Value);
                                break;
                        }
                    }
                    break;
                case "Cycle":
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        Value = attribute.Value;
                        switch (attribute.Name)
                        {
                            case "Entry":
                                GlobalInfo.Info.SetOrderEntry(Value, gclsInfo.eProgram.eCycleCounting);
                                break;
                            case "Check":
                                GlobalInfo.Info.SetOrderCheck(Value, gclsInfo.eProgram.eCycleCounting);
                                break;
                            default:
                                GlobalInfo.Info.SaveInfo(attribute.Name, gclsInfo.eProgram.eCycleCounting, Value);
                                break;
                        }
                    }
                    break;
                // The Verify element handles only Entry specially. Everything else is saved under
                // eVerify, and there is no Check case here.
                case "Verify":
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        Value = attribute.Value;
                        switch (attribute.Name)
                        {
                            case "Entry":
                                GlobalInfo.Info.SetOrderEntry(Value, gclsInfo.eProgram.eVerify);
                                break;
                            default:
                                GlobalInfo.Info.SaveInfo(attribute.Name, gclsInfo.eProgram.eVerify, Value);
                                break;
                        }
                    }
                    break;
                // Issues adds Post, Overage and OveragePct for eBulkJobIssues. OveragePct has the
                // same whole-number requirement as RecOveragePct.
                case "Issues":
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        Value = attribute.Value;
                        switch (attribute.Name)
                        {
                            case "Post":
                                GlobalInfo.Info.SetPost(Value, gclsInfo.eProgram.eBulkJobIssues);
                                break;
                            case "Entry":
                                GlobalInfo.Info.SetOrderEntry(Value, gclsInfo.eProgram.eBulkJobIssues);
                                break;
                            case "Check":
                                GlobalInfo.Info.SetOrderCheck(Value, gclsInfo.eProgram.eBulkJobIssues);
                                break;
                            case "Overage":
                                GlobalInfo.Info.SetOverage(Value, gclsInfo.eProgram.eBulkJobIssues);
                                break;
                            case "OveragePct":
                                GlobalInfo.Info.SetOveragePct(Convert.ToInt32(Value), gclsInfo.eProgram.eBulkJobIssues);
                                break;
                            default:
                                GlobalInfo.Info.SaveInfo(attribute.Name, gclsInfo.eProgram.eBulkJobIssues, Value);
                                break;
                        }
                    }
                    break;
                // Only Shipment and Customer are recognised. Other attributes on Header are
                // dropped, not saved.
                case "Header":
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        Value = attribute.Value;
                        switch (attribute.Name)
                        {
                            case "Shipment":
                                GlobalInfo.Info.SetHeaderID(Value, gclsInfo.eProgram.eShipping); break;
                            case "Customer":
                                GlobalInfo.Info.SetHeaderExtra(Value, gclsInfo.eProgram.eShipping); break;
                        }
                    }
                    break;
                // The width attributes need integer text. Quantity sets LongQty only for the exact
                // value "Long", and every other value clears it.
                case "Display":
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        Value = attribute.Value;
                        switch (attribute.Name)
                        {
                            case "OrderWidth": GlobalInfo.Info.WidthOrderColumn = Convert.ToInt32(Value); break;
                            case "ItemWidth": GlobalInfo.Info.WidthStockCodeColumn = Convert.ToInt32(Value); break;
                            case "BinWidth": GlobalInfo.Info.WidthBinColumn = Convert.ToInt32(Value); break;
                            case "ShowUOM": GlobalInfo.Info.ShowUOM = GlobalInfo.Info.CheckYes(Value); break;
                            case "Quantity": GlobalInfo.Info.LongQty = (Value == "Long"); break;
                        }
                    }
                    break;
                // Ten button names are mapped to BTN properties as raw strings. Any other
                // attribute on Button is ignored.
                case "Button":
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        Value = attribute.Value;
                        switch (attribute.Name)
                        {
                            case "Calendar": GlobalInfo.Info.BTNCalendar = Value; break;
                            case "Address": GlobalInfo.Info.BTNAddress = Value; break;
                            case "ToDo": GlobalInfo.Info.BTNToDo = Value; break;
                            case "Memo": GlobalInfo.Info.BTNMemo = Value; break;
                            case "Calculator": GlobalInfo.Info.BTNCalculator = Value; break;
                            case "Find": GlobalInfo.Info.BTNFind = Value; break;
                            case "ScrollUp": GlobalInfo.Info.BTNScrollUp = Value; break;
                            case "ScrollDown": GlobalInfo.Info.BTNScrollDown = Value; break;
                            case "Home": GlobalInfo.Info.BTNHome = Value; break;
                            case "Menu": GlobalInfo.Info.BTNMenu = Value; break;
                        }
                    }
                    break;
                // Collects all attributes first, because their order in the element is not fixed.
                // The row is saved only when Function is present. Hash "x1" with Code "9" is
                // stored as "x1/9", and with no Code it is stored as just "x1".
                case "Password":
                    string access = string.Empty;
                    string hash = string.Empty;
                    string code2 = string.Empty;
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        string NAME = attribute.Name;
                        switch (NAME)
                        {
                            case "Function":
                                access = attribute.Value; break;
                            case "Hash":
                                hash = attribute.Value; break;
                            case "Code":
                                code2 = attribute.Value; break;
                        }
                    }
                    if (string.IsNullOrEmpty(access)) break;
                    if (!string.IsNullOrEmpty(code2))
                        hash += "/" + code2;
                    GlobalInfo.Info.SaveInfo("Password", access, hash);
                    break;
                // Module and Action are both required. Module must be the numeric value of an
                // eProgram member, since it is converted to an integer and cast directly.
                // Non-numeric text throws. The row is saved with "Active" and false.
                case "Script":
                    string module = string.Empty;
                    string action2 = string.Empty;
                    string code3 = string.Empty;
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        string NAME = attribute.Name;
                        switch (NAME)
                        {
                            case "Module":
                                module = attribute.Value; break;
                            case "Action":
                                action2 = attribute.Value; break;
                            case "Code":
                                code3 = attribute.Value; break;
                        }
                    }
                    if (string.IsNullOrEmpty(module) || string.IsNullOrEmpty(action2)) break;
                    program = (gclsInfo.eProgram)Convert.ToInt32(module);
                    GlobalInfo.Info.SaveInfo("Script", program, action2, "Active", false);
                    break;
                // Each Release element is one question for ship release, stored in three rows
                // under the key "Q" plus the counter in five digits, as the release screen reads
                // them. Counter 3 gives "Q00003". DisplayOnly is saved with the Line row, Required with the
                // Question row, and the Location row always has false.
                case "Release":
                    string Cnumber = string.Empty;
                    string Cline = string.Empty;
                    string Cquestion = string.Empty;
                    string Clocation = string.Empty;
                    bool Crequired = false;
                    bool CdisplayOnly = false;
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        string NAME = attribute.Name;
                        switch (NAME)
                        {
                            case "Counter":
                                Cnumber = attribute.Value; break;
                            case "Line":
                                Cline = attribute.Value; break;
                            case "Question":
                                Cquestion = attribute.Value; break;
                            case "Location":
                                Clocation = attribute.Value; break;
                            case "Required":
                                Crequired = attribute.Value == "Yes"; break;
                            case "DisplayOnly":
                                CdisplayOnly = attribute.Value == "Yes"; break;
                        }
                    }
                    // Both Line and Question are required, but Counter and Location may be empty.
                    // An empty Counter gives "Q00000". PadLeft never truncates, so Counter
                    // "123456" stays as "Q123456".
                    if (string.IsNullOrEmpty(Cline) || string.IsNullOrEmpty(Cquestion)) break;
                    Cnumber = Cnumber.PadLeft(5, '0');
                    GlobalInfo.Info.SaveInfo("Q" + Cnumber, "Line", gclsInfo.eProgram.eShipRelease, false, CdisplayOnly, 0, Cline);
                    GlobalInfo.Info.SaveInfo("Q" + Cnumber, "Question", gclsInfo.eProgram.eShipRelease, false, Crequired, 0, Cquestion);
                    GlobalInfo.Info.SaveInfo("Q" + Cnumber, "Location", gclsInfo.eProgram.eShipRelease, false, false, 0, Clocation);
                    break;
                // The Input elements carry text-entry options per program. Each element name only
                // selects which eProgram SetInput writes to.
                case "ShipInput":
                    SetInput(Node, gclsInfo.eProgram.eShipping);
                    break;
                case "RecInput":
                    SetInput(Node, gclsInfo.eProgram.eReceiving);
                    break;
                case "TakeInput":
                    SetInput(Node, gclsInfo.eProgram.eStockTake);
                    break;
                case "CycleInput":
                    SetInput(Node, gclsInfo.eProgram.eCycleCounting);
                    break;
                case "IssueInput":
                    SetInput(Node, gclsInfo.eProgram.eBulkJobIssues);
                    break;
                // The X elements pass Flag and Option to SetX for the four listed programs.
                case "ShipX":
                    SetX(Node, gclsInfo.eProgram.eShipping);
                    break;
                case "RecX":
                    SetX(Node, gclsInfo.eProgram.eReceiving);
                    break;
                case "TakeX":
                    SetX(Node, gclsInfo.eProgram.eStockTake);
                    break;
                case "CycleX":
                    SetX(Node, gclsInfo.eProgram.eCycleCounting);
                    break;
                // Display column positions per program. SetDisplay parses each one as an integer.
                case "ShipDisplay":
                    SetDisplay(Node, gclsInfo.eProgram.eShipping); break;
                case "RecDisplay":
                    SetDisplay(Node, gclsInfo.eProgram.eReceiving); break;
                case "TakeDisplay":
                    SetDisplay(Node, gclsInfo.eProgram.eStockTake); break;
                case "CycleDisplay":
                    SetDisplay(Node, gclsInfo.eProgram.eCycleCounting); break;
                case "IssuesDisplay":
                    SetDisplay(Node, gclsInfo.eProgram.eBulkJobIssues); break;
                // These names reach SaveAttributes just as the default branch would. Each of them
                // is listed in SetProgram, so their rows are stored under a specific program
                // rather than eUnknown.
                case "Adjustments":
                case "BinTransfers":
                case "WhseTransfers":
                case "Backflushing":
                case "DirectReceiving":
                case "JobReceipts":
                case "JobIssues":
                case "StockCodeChange":
                case "DirectStockTake":
                case "Requisitions":
                case "KitIssues":
                case "SOTransfers":
                case "Labels":
                    SaveAttributes(Node); break;
                case "Warning":
                    SetWarning(Node);
                    break;
                // Errors, Beeps and ScreenFlash pass every attribute name and value pair straight
                // to their setter, with no filtering by name.
                case "Errors":
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        GlobalInfo.Info.SetError(attribute.Name, attribute.Value);
                    }
                    break;
                case "Beeps":
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        GlobalInfo.Info.SetBeeps(attribute.Name, attribute.Value);
                    }
                    break;
                case "ScreenFlash":
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        GlobalInfo.Info.SetScreenFlash(attribute.Name, attribute.Value);
                    }
                    break;
                // General is not listed in SetProgram, so its attributes are saved under eUnknown.
                // LPA and LPJR map to eLPAcceptance and eLPJobReceipt.
                case "General":
                    SaveAttributes(Node);
                    break;
                case "LPA":
                    SaveAttributes(Node);
                    break;
                case "LPJR":
                    SaveAttributes(Node);
                    break;
                // CFF and Colors are saved as universal rows under a fixed key, "CFF" or "Color",
                // with the attribute name as the second part. Every attribute on the element is
                // kept.
                case "CFF":
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        GlobalInfo.Info.SaveInfo("CFF", gclsInfo.eProgram.eUniversal, attribute.Name, attribute.Value);
                    }
                    break;
                case "Colors":
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        GlobalInfo.Info.SaveInfo("Color", gclsInfo.eProgram.eUniversal, attribute.Name, attribute.Value);
                    }
                    break;
                // This is the element form of Query, separate from the Query attribute on Option.
                // Name is required. Function, Prompt and Input may be empty, and the entry is
                // added to the QueryList that was reset before parsing began.
                case "Query":
                    string qName = string.Empty;
                    string qProgram = string.Empty;
                    string qPrompt = string.Empty;
                    string qInput = string.Empty;
                    foreach (XmlAttribute child in Node.Attributes)
                    {
                        attribute = child;
                        string NAME = attribute.Name;
                        switch (NAME)
                        {
                            case "Name":
                                qName = attribute.Value;
                                break;
                            case "Function":
                                qProgram = attribute.Value;
                                break;
                            case "Prompt":
                                qPrompt = attribute.Value;
                                break;
                            case "Input":
                                qInput = attribute.Value;
                                break;
                        }
                    }
                    if (string.IsNullOrEmpty(qName)) break;
                    GlobalInfo.Info.AddCustomQuery(qName, qProgram, qPrompt, qInput);
                    break;
                // Any element name without its own case has all of its attributes saved under the
                // program that SetProgram derives from the name.
                default:
                    SaveAttributes(Node);
                    break;
            }
        }

        /// <summary>
        /// Resolves the element name to a program once, then writes each attribute as a row with
        /// that program. Names SetProgram does not know end up under eUnknown rather than being
        /// dropped.
        /// </summary>
        static void SaveAttributes(XmlNode Node)
        {
            gclsInfo.eProgram program = SetProgram(Node.Name);

            foreach (XmlAttribute child in Node.Attributes)
            {
                XmlAttribute attribute = child;
                GlobalInfo.Info.SaveInfo(attribute.Name, program, attribute.Value);
            }
        }

        /// <summary>
        /// Maps element names, and Program attribute values used by SetWarning, to eProgram values
        /// by exact, case-sensitive match. Both LPCK and LPC return eLPCheck. Any other name
        /// returns eUnknown.
        /// </summary>
        static gclsInfo.eProgram SetProgram(string ProgramName)
        {
            switch (ProgramName)
            {
                case "Adjustments": return gclsInfo.eProgram.eAdjustments;
                case "Expenses": return gclsInfo.eProgram.eExpenses;
                case "Physicals": return gclsInfo.eProgram.ePhysicals;
                case "Receipts": return gclsInfo.eProgram.eReceipts;
                case "BinTransfers": return gclsInfo.eProgram.eBinTransfers;
                case "WhseTransfers": return gclsInfo.eProgram.eWhseTransfers;
                case "GITIn": return gclsInfo.eProgram.eGITTransferIn;
                case "Backflushing": return gclsInfo.eProgram.eBackFlushing;
                case "Receiving": return gclsInfo.eProgram.eReceiving;
                case "DirectReceiving": return gclsInfo.eProgram.eDirectReceiving;
                case "InspectionReceivingPO": return gclsInfo.eProgram.eInspectionReceiptPO;
                case "InspectionReceivingWIP": return gclsInfo.eProgram.eInspectionReceiptWIP;
                case "JobReceipts": return gclsInfo.eProgram.eJobReceipts;
                case "JobIssues": return gclsInfo.eProgram.eJobIssues;
                case "JobReservations": return gclsInfo.eProgram.eJobReservations;
                case "KitIssues": return gclsInfo.eProgram.eKitIssues;
                case "StockCodeChange": return gclsInfo.eProgram.eStockCodeChange;
                case "DirectStockTake": return gclsInfo.eProgram.eDirectStockTake;
                case "DirectCycleCounting": return gclsInfo.eProgram.eDirectCycleCounting;
                case "Requisitions": return gclsInfo.eProgram.eDirectRequisitions;
                case "Verify": return gclsInfo.eProgram.eVerify;
                case "LCT": return gclsInfo.eProgram.eLCTVerification;
                case "PickToLP": return gclsInfo.eProgram.ePickToLP;
                case "Replenishment": return gclsInfo.eProgram.eReplenishment;
                case "VMI": return gclsInfo.eProgram.eVMI;
                case "LPA": return gclsInfo.eProgram.eLPAcceptance;
                case "LPJR": return gclsInfo.eProgram.eLPJobReceipt;
                case "LPCP": return gclsInfo.eProgram.eLPLabels;
                case "LPAP": return gclsInfo.eProgram.eLPAddPlate;
                case "LPHoldOn": return gclsInfo.eProgram.eLPHoldOn;
                case "LPHoldOff": return gclsInfo.eProgram.eLPHoldOff;
                case "LPAS": return gclsInfo.eProgram.eLPAddStock;
                case "LPRS": return gclsInfo.eProgram.eLPDelStock;
                case "LPCK": return gclsInfo.eProgram.eLPCheck;
                case "LPU": return gclsInfo.eProgram.eLPUpdatePlate;
                case "LPST": return gclsInfo.eProgram.eLPStockTake;
                case "LPV": return gclsInfo.eProgram.eLPVerify;
                case "LPB": return gclsInfo.eProgram.eLPBinTransfers;
                case "JRLP": return gclsInfo.eProgram.eLPJobReceiptByLP;
                case "WALP": return gclsInfo.eProgram.eLPReceiptFromInspection;
                case "POLP": return gclsInfo.eProgram.eLPPOReceiptByLP;
                case "LPW": return gclsInfo.eProgram.eLPWhseTransfers;
                case "LPC": return gclsInfo.eProgram.eLPCheck;
                case "LPSP": return gclsInfo.eProgram.eLPSplit;
                case "LPM": return gclsInfo.eProgram.eLPMerge;
                case "LPADJ": return gclsInfo.eProgram.eLPAdjustments;
                case "LPJI": return gclsInfo.eProgram.eLPJobIssues;
                case "LPNI": return gclsInfo.eProgram.eLPJobIssuesNegative;
                case "SOTransfers": return gclsInfo.eProgram.eSOTransfers;
                case "SOAllocations": return gclsInfo.eProgram.eSOAllocations;
                case "SL": return gclsInfo.eProgram.eShipLoading;
                case "SRL": return gclsInfo.eProgram.eShipRelease;
                case "Labels": return gclsInfo.eProgram.eLabels;
                case "LPSC": return gclsInfo.eProgram.eLPStatusChange;
            }
            return gclsInfo.eProgram.eUnknown;
        }

        /// <summary>
        /// Gathers Program, Number and Action in any order, then saves one Warning row. Without
        /// Number nothing is saved. Program falls back to eUnknown when it is missing or not
        /// recognised. For example, Program "JobIssues", Number "12" and Action "x" save the row
        /// ("Warning", eJobIssues, "12", "x").
        /// </summary>
        static void SetWarning(XmlNode Node)
        {
            gclsInfo.eProgram program = gclsInfo.eProgram.eUnknown;

            string number = string.Empty;
            string action = string.Empty;
            XmlAttribute attribute = null;
            foreach (XmlAttribute child in Node.Attributes)
            {
                attribute = child;
                string name = attribute.Name;
                switch (name)
                {
                    case "Program":
                        program = SetProgram(attribute.Value);
                        break;
                    case "Number":
                        number = attribute.Value;
                        break;
                    case "Action":
                        action = attribute.Value;
                        break;
                }
            }

            if (string.IsNullOrEmpty(number)) return;
            GlobalInfo.Info.SaveInfo("Warning", program, number, action);
        }

        /// <summary>
        /// Each recognised column attribute must be integer text. A bad value throws part way
        /// through, after the earlier columns of this element have been set. Unrecognised attribute
        /// names are ignored.
        /// </summary>
        static void SetDisplay(XmlNode Node, gclsInfo.eProgram program)
        {
            XmlAttribute attribute = null;

            foreach (XmlAttribute child in Node.Attributes)
            {
                attribute = child;
                switch (attribute.Name)
                {
                    case "OrderColumn":
                        GlobalInfo.Info.SetOrderColumn(program, Convert.ToInt32(attribute.Value));
                        break;
                    case "LineColumn":
                        GlobalInfo.Info.SetLineColumn(program, Convert.ToInt32(attribute.Value));
                        break;
                    case "StkColumn":
                        GlobalInfo.Info.SetStockCodeColumn(program, Convert.ToInt32(attribute.Value));
                        break;
                    case "BinColumn":
                        GlobalInfo.Info.SetBinColumn(program, Convert.ToInt32(attribute.Value));
                        break;
                    case "QtyColumn":
                        GlobalInfo.Info.SetQtyColumn(program, Convert.ToInt32(attribute.Value));
                        break;
                    case "WhseColumn":
                        GlobalInfo.Info.SetWhseColumn(program, Convert.ToInt32(attribute.Value));
                        break;
                    case "DescColumn":
                        GlobalInfo.Info.SetDescColumn(program, Convert.ToInt32(attribute.Value));
                        break;
                    case "CodeColumn":
                        GlobalInfo.Info.SetCodeColumn(program, Convert.ToInt32(attribute.Value));
                        break;
                    case "LotColumn":
                        GlobalInfo.Info.SetLotColumn(program, Convert.ToInt32(attribute.Value));
                        break;
                }
            }
        }

        /// <summary>
        /// Values are passed as raw strings, and the setters decide how to read them. Unrecognised
        /// attribute names are ignored, and the caller fixes which program is written.
        /// </summary>
        static void SetInput(XmlNode Node, gclsInfo.eProgram program)
        {
            XmlAttribute attribute = null;

            foreach (XmlAttribute child in Node.Attributes)
            {
                attribute = child;
                switch (attribute.Name)
                {
                    case "Style":
                        GlobalInfo.Info.setTextEntry(program, attribute.Value);
                        break;
                    case "Clear":
                        GlobalInfo.Info.setTextClear(program, attribute.Value);
                        break;
                    case "Description":
                        GlobalInfo.Info.setTextDescription(program, attribute.Value);
                        break;
                    case "AutoSave":
                        GlobalInfo.Info.setInputAutoSave(program, attribute.Value);
                        break;
                    case "Cartons":
                        GlobalInfo.Info.setInputCartons(program, attribute.Value);
                        break;
                    case "CartonLabel":
                        GlobalInfo.Info.setCartonLabel(program, attribute.Value);
                        break;
                }
            }
        }

        /// <summary>
        /// Only Flag and Option are read, as raw strings for the caller's program. Other attributes
        /// on the X element are ignored.
        /// </summary>
        static void SetX(XmlNode Node, gclsInfo.eProgram program)
        {
            XmlAttribute attribute = null;

            foreach (XmlAttribute child in Node.Attributes)
            {
                attribute = child;
                switch (attribute.Name)
                {
                    case "Flag":
                        GlobalInfo.Info.setXFlag(program, attribute.Value);
                        break;
                    case "Option":
                        GlobalInfo.Info.setXOption(program, attribute.Value);
                        break;
                }
            }
        }
    }
}
