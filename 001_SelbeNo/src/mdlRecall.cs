/*
 * Restores a saved working session from the server into the global Status, Items, Details, Options
 * and Scans objects. Recall resolves the target ID, split and level code into static fields.
 * FileCheck then reads those fields and asks the server about the saved file, or about the
 * exported file when the caller allows that fallback. FileCheck compares the returned date and
 * device name with the local state, prompts the user on a mismatch, and leaves the file path and
 * size in further static fields. RetrieveSaved downloads and loads that file and posts a status
 * update through UpdateStatus. Because state passes through these static fields, FileCheck and
 * RetrieveSaved depend on Recall having set them first in the same call.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.IO;

namespace SelbeNo
{
    static class mdlRecall
    {
        #region Variables
        /// <summary>
        /// Selects which server dataset FileCheck queries: saved files or exported files.
        /// </summary>
        private enum eCheck
        {
            eCheckSaved,
            eCheckExport
        }

        /// <summary>
        /// Valid means proceed; an empty XMLFile means keep local data. Abort means stop. NotFound
        /// lets Recall try the exported file.
        /// </summary>
        private enum eCheckReturn
        {
            Valid,
            Abort,
            NotFound
        }

        /// <summary>
        /// Set by FileCheck from the server response; when several conditions apply, the last one
        /// written wins.
        /// </summary>
        private enum eErrorType
        {
            None,
            DateError,
            HandheldError,
            DateAndHandheld,
            FileError,
            NoFile
        }

        private static string chkID = String.Empty;
        private static string chkSplit = String.Empty;
        /// <summary>
        /// Either "ID/Split" or the bare ID; it is compared with the ID the server reports.
        /// </summary>
        private static string chkFullID = String.Empty;
        private static string chkLevelCode = String.Empty;
        private static string RetDate = String.Empty;
        private static string RetHandheld = String.Empty;
        private static string XMLFile = String.Empty;
        private static bool bCheckForExport = false;
        private static bool bForce = false;
        private static eErrorType ErrorType;
        /// <summary>
        /// File size from the response's Bytes tag; RetrieveSaved uses it to pick the transfer
        /// method and stays 0 when the tag is absent.
        /// </summary>
        private static long lFileBytes;
        #endregion
        #region Recall
        /// <summary>
        /// Recalls with an empty ID and every flag off, so the target comes from what SplitID makes
        /// of an empty string or else from the current status.
        /// </summary>
        static public bool Recall()
        {

            return Recall(String.Empty, false, false, false, false);
        }

        static public bool Recall(String sID, bool CheckForExport, bool Force, bool Update)
        {
            return Recall(sID, CheckForExport, Force, Update, false);

        }

        /// <summary>
        /// Returns true when data was loaded, or when FileCheck found the local copy already
        /// current. Archiving runs only in that case.
        /// </summary>
        static public bool Recall(String sID, bool CheckForExport, bool Force, bool Update, bool Clear)
        {
            // When the ID cannot be split but a current ID exists, the base ID and split come from
            // the current status instead; otherwise the values left by the previous call are kept.
            // The level code always comes from the current options.
            chkLevelCode = GlobalInfo.Options.LevelCode;
            if (!GlobalInfo.Status.SplitID(sID, ref chkID, ref chkSplit)
                && GlobalInfo.Status.ID != null && GlobalInfo.Status.ID.Length > 0)
            {
                chkID = GlobalInfo.Status.BaseID;
                chkSplit = GlobalInfo.Options.Split;
                chkLevelCode = GlobalInfo.Options.LevelCode;
            }
            // For example, chkID "1234" and chkSplit "2" give "1234/2"; an empty split leaves just
            // "1234".
            if (chkSplit.Length > 0)
            {
                chkFullID = chkID + "/" + chkSplit;
            }
            else
            {
                chkFullID = chkID;
            }

            bCheckForExport = CheckForExport;
            bForce = Force;

            // Keeps one server connection open across the check, the download, the status post and
            // the archive; it is released at the end whatever the outcome.
            GlobalInfo.SYSPRO.StayConnected = true;

            // Cleared first because in the eVerify program FileCheck returns Valid without
            // touching XMLFile.
            XMLFile = String.Empty;
            Boolean bRetrieve = false;
            switch (FileCheck(eCheck.eCheckSaved))
            {
                case eCheckReturn.Valid:
                    bRetrieve = true;
                    // An empty path means FileCheck decided no download is needed, for example
                    // when date and device both matched, and that counts as success.
                    if (XMLFile.Length > 0)
                    {
                        bRetrieve = RetrieveSaved(XMLFile, Clear);
                    }
                    if (bRetrieve)
                    {
                        // With Clear, only items and options are loaded, so the state restarts as
                        // new instead of in process.
                        if (Clear)
                        {
                            GlobalInfo.Status.UpdateState = clsStatus.eState.eStateNew;
                        }
                        else
                        {
                            GlobalInfo.Status.UpdateState = clsStatus.eState.eStateInProcess;
                        }
                    }
                    break;
                case eCheckReturn.Abort:
                    break;
                case eCheckReturn.NotFound:
                    // The exported file is tried only when the caller allows it. That second
                    // FileCheck overwrites XMLFile with the export path, and the local entry for
                    // the full ID is deleted before loading.
                    if (CheckForExport && FileCheck(eCheck.eCheckExport) == eCheckReturn.Valid)
                    {
                        GlobalInfo.Status.Delete(chkFullID);
                        bRetrieve = GlobalInfo.Individual.RetrieveAndLoad(XMLFile, Update);
                    }
                    break;
            }

            // Archives the files for this ID, split and level code only after a successful recall;
            // Abort and failed loads skip it.
            if (bRetrieve)
            {
                gmdlUpdate.ArchiveAllFiles(GlobalInfo.gblSystem, chkID, chkSplit, chkLevelCode,
                    "Archiving " + GlobalInfo.gblMsg);

            }

            GlobalInfo.SYSPRO.StayConnected = false;

            // Hides any progress message left by FileCheck, RetrieveSaved or UpdateStatus on every
            // path.
            GlobalInfo.gblMessage.HideMessage();

            return bRetrieve;

        }
        #endregion
        #region FileCheck
        //Check for existance and validity of file

        static private eCheckReturn FileCheck(eCheck Which)
        {
            // In the eVerify program no server check is made, and XMLFile stays empty.
            if (GlobalInfo.gblProgram == gclsInfo.eProgram.eVerify)
            {
                return eCheckReturn.Valid;
            }

            string sMessage = String.Empty;
            string sDataset = String.Empty;

            if (Which == eCheck.eCheckExport)
            {
                sMessage = "Checking Exported " + GlobalInfo.gblMsg;
                // The exported-file check queries EDIGCE; the saved-file check queries EDIGCR with
                // the same request shape.
                sDataset = "EDIGCE";
            }
            else
            {
                sMessage = "Checking Saved " + GlobalInfo.gblMsg;
                sDataset = "EDIGCR";
            }
            GlobalInfo.gblMessage.Message = sMessage;
            GlobalInfo.gblMessage.ShowMessage();

            // The company must be set before the query so the server looks in the right company's
            // files.
            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;

            // Request carries the ID and split separately plus the level code, all taken from the
            // fields Recall set.
            gclsXML gclsXMLQuery = new gclsXML("FileInformation");
            gclsXMLQuery.AddTag("Request", "Check");
            gclsXMLQuery.AddTag("System", GlobalInfo.gblSystem);
            gclsXMLQuery.AddTag("ID", chkID);
            gclsXMLQuery.AddTag("Split", chkSplit);
            gclsXMLQuery.AddTag("LevelCode", chkLevelCode);
            gclsXMLQuery.Close();

            string xmlRet = GlobalInfo.SYSPRO.TryQuery(sDataset, gclsXMLQuery.XMLString);

            GlobalInfo.gblMessage.HideMessage();
            // An empty reply is treated as a failed query: the server's error text is shown and
            // the recall aborts.
            if (xmlRet.Length == 0)
            {
                Window.mBoxError("Unable to Check " + GlobalInfo.gblMsg + " : " + chkID + GlobalInfo.CrLf
                    + GlobalInfo.SYSPRO.ErrorString, GlobalInfo.gblSystemName);
                return eCheckReturn.Abort;
            }


            // Malformed reply XML also aborts, so the later parsing only runs on a loaded
            // document.
            XmlDocument xmlResults = new XmlDocument();
            try
            {
                xmlResults.Load(new StringReader(xmlRet));
            }
            catch (System.Exception e)
            {
                Window.mBoxError("Unable to Check " + GlobalInfo.gblMsg + " : " + chkID + GlobalInfo.CrLf
                   + e.Message, GlobalInfo.gblSystemName);

                return eCheckReturn.Abort;
            }

            // The default error remains when no top-level FileInformation node exists; in that
            // case FileCheck ends at NotFound unless an ErrorType message came first.
            String sError = "Invalid Information Returned";
            // Counts the checks that passed on Date and Handheld; 2 means both matched.
            Int32 iValid = 0;

            // Reset so values from an earlier call cannot leak into this result.
            RetDate = String.Empty;
            RetHandheld = String.Empty;
            XMLFile = String.Empty;
            ErrorType = eErrorType.None;
            lFileBytes = 0;

            XmlNode oFileInfo = null;
            foreach (XmlNode oParent in xmlResults.ChildNodes)
            {
                oFileInfo = oParent;
                if (oFileInfo.Name == "FileInformation")
                {

                    XmlNode oChild = null;
                    sError = String.Empty;
                    foreach (XmlNode oNode in oFileInfo.ChildNodes)
                    {
                        oChild = oNode;

                        switch (oChild.Name)
                        {
                            // Only FileError and NoFile change ErrorType; any other Error text is
                            // ignored here.
                            case "Error":
                                switch (oChild.InnerText)
                                {
                                    case "FileError":
                                        ErrorType = eErrorType.FileError;
                                        break;
                                    case "NoFile":
                                        ErrorType = eErrorType.NoFile;
                                        break;
                                }
                                break;
                            case "ErrorDescription":
                                sError = oChild.InnerText;
                                break;
                            case "Info":
                                XmlElement oInfo = null;
                                foreach (XmlElement oElement in oChild.ChildNodes)
                                {
                                    oInfo = oElement;
                                    switch (oInfo.Name)
                                    {
                                        case "ID":
                                            // Compares against the full ID, so a reply of "1234"
                                            // for a request on "1234/2" is a mismatch. That is
                                            // reported only if no ErrorType message takes
                                            // precedence.
                                            if (chkFullID != oInfo.InnerText)
                                            {
                                                sError = GlobalInfo.gblMsg + " ID Mismatch";
                                            }
                                            break;
                                        case "Date":
                                            RetDate = oInfo.InnerText;
                                            // With bForce the date always counts as matched; the
                                            // device name check below is applied either way.
                                            if (!bForce && RetDate != GlobalInfo.Status.Saved.ToString())
                                            {
                                                ErrorType = eErrorType.DateError;
                                            }
                                            else
                                            {
                                                iValid += 1;
                                            }
                                            break;
                                        case "Handheld":
                                            RetHandheld = oInfo.InnerText;
                                            if (RetHandheld != gmdlUtility.DeviceUserName)
                                            {
                                                // When both Date and Handheld mismatch, whichever
                                                // element comes later in the reply decides
                                                // ErrorType.
                                                ErrorType = eErrorType.HandheldError;
                                            }
                                            else
                                            {
                                                iValid += 1;
                                            }
                                            break;
                                        case "File":
                                            XMLFile = oInfo.InnerText;
                                            break;
                                        case "Bytes":
                                            // Non-numeric Bytes text makes Convert throw out of
                                            // FileCheck; this is outside the try.
                                            lFileBytes = Convert.ToInt64(oInfo.InnerText);
                                            break;
                                    }
                                }
                                break;
                        }
                    }
                }
            }

            // Both checks matched without force, so the local copy is current; clearing the path
            // makes Recall skip the download.
            if (iValid == 2 && !bForce)
            {
                XMLFile = String.Empty;
            }

            string message = String.Empty;
            Boolean showContinue = true;
            // Date or device mismatches ask whether to take the server copy; Yes returns Valid
            // with XMLFile still set, so Recall downloads it.
            switch (ErrorType)
            {
                case eErrorType.DateError:
                    message = "Date does not match" + GlobalInfo.CrLf
                        + "Continue with server information?";
                    break;
                case eErrorType.HandheldError:
                    message = "Device Name does not match" + GlobalInfo.CrLf
                        + "Continue with server information?";
                    break;
                case eErrorType.DateAndHandheld:
                    break;
                case eErrorType.FileError:
                    // With no current local ID there is nothing to fall back to, so the user only
                    // gets an OK box and the check aborts.
                    if (GlobalInfo.Status.ID.Length == 0)
                    {
                        message = "Error Reading Save File";
                        showContinue = false;
                    }
                    else
                    {
                        message = "Error Reading Save File" + GlobalInfo.CrLf
                            + "Continue with handheld information?";
                    }
                    break;
                case eErrorType.NoFile:
                    // While export fallback is allowed, a missing file returns NotFound before any
                    // prompt. Recall can then try the exported file, and that second check also
                    // returns NotFound when the export is missing.
                    if (bCheckForExport)
                    {
                        return eCheckReturn.NotFound;
                    }
                    if (GlobalInfo.Status.ID.Length == 0)
                    {
                        message = "Save file not found";
                        showContinue = false;
                    }
                    else
                    {
                        message = "Save file not found" + GlobalInfo.CrLf
                            + "Continue with handheld information?";
                    }
                    break;
            }
            if (message.Length > 0)
            {
                if (showContinue)
                {
                    if (MessageBoxF.Show(message, "Information Recall", MessageBoxButtons.YesNo
                        , MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        return eCheckReturn.Valid;
                    }
                }
                else
                {
                    MessageBox.Show(message, "Information Recall", MessageBoxButtons.OK, MessageBoxIcon.Question
                        , MessageBoxDefaultButton.Button1);
                }
                // Reached on No or after the OK-only box.
                return eCheckReturn.Abort;
            }

            // A plain error text, with no ErrorType message, returns NotFound, which still lets
            // Recall try the export when allowed.
            if (sError.Length > 0)
            {
                Window.mBoxError("Unable to Validate " + GlobalInfo.gblMsg + " : " + chkFullID + GlobalInfo.CrLf
                    + sError, "Save File Recall");
                return eCheckReturn.NotFound;
            }

            return eCheckReturn.Valid;
        }
        #endregion
        #region RetrieveSaved
        /// <summary>
        /// Returns true only when the file was transferred, held a Saved node, and its Status
        /// section loaded; on success it also posts the "Handheld" status.
        /// </summary>
        static private bool RetrieveSaved(String RemoteFile, Boolean Clear)
        {
            Boolean bRetrieved = false;

            GlobalInfo.gblMessage.Message = "Retrieving " + GlobalInfo.gblMsg;
            GlobalInfo.gblMessage.ShowMessage();

            String LocalFile = null;
            LocalFile = gmdlMain.TempDir + "Saved.xml";

            Boolean bRet = false;
            // Files over 500000 bytes use the binary transfer with the expected size. Smaller
            // files, or a size of 0 when Bytes was missing, use the plain transfer.
            if (lFileBytes > 500000)
            {
                bRet = gmdlUpdate.RetrieveBinaryFile(LocalFile, RemoteFile, "Retrieving : " + chkFullID, (int)lFileBytes, false);
            }
            else
            {
                bRet = gmdlUpdate.RetrieveFile(LocalFile, RemoteFile, "Retrieving : " + chkFullID);
            }

            if (!bRet)
            {
                return bRetrieved;
            }

            //We're retrieved... so parse

            XmlDocument xmlDoc = new XmlDocument();

            // A load failure is swallowed; the empty document then yields no Saved node, so the
            // error below is shown and false returned.
            try
            {
                xmlDoc.Load(LocalFile);
            }
            catch
            {
            }

            string sError = "Invalid Information Returned";
            XmlNode oSaved = null;
            foreach (XmlNode oNode in xmlDoc)
            {
                oSaved = oNode;
                if (oSaved.Name == "Saved")
                {
                    XmlNode oCurrent = null;
                    // The local entry named by the file's ID attribute is removed before the
                    // sections are loaded into it.
                    GlobalInfo.Status.Delete(oSaved.Attributes["ID"].Value);

                    sError = String.Empty;

                    foreach (XmlNode oChild in oSaved.ChildNodes)
                    {
                        oCurrent = oChild;
                        switch (oCurrent.Name)
                        {
                            // Sections load in file order, so any section before Status is already
                            // applied when a Status failure returns false.
                            case "Status":
                                if (!GlobalInfo.Status.FromXML(oCurrent))
                                {
                                    return false;
                                }
                                break;
                            // Clear is passed to Items, and Details and Scans are skipped with
                            // Clear; Options always load.
                            case "Items":
                                GlobalInfo.Items.FromXML(oCurrent, Clear);
                                break;
                            case "Details":
                                if (!Clear)
                                {
                                    GlobalInfo.Details.FromXML(oCurrent);
                                }
                                break;
                            case "Options":
                                GlobalInfo.Options.FromXML(oCurrent);
                                break;
                            case "Scans":
                                if (!Clear)
                                {
                                    GlobalInfo.Scans.FromXML(oCurrent);
                                }
                                break;
                        }

                    }
                }
            }
            if (sError.Length > 0)
            {
                Window.mBoxError("Invalid File Retrieved" + GlobalInfo.CrLf + sError, GlobalInfo.gblSystemName);
                return false;
            }

            // Marks the record as on the handheld; the result of this post does not change the
            // return value.
            UpdateStatus("Handheld");

            return true;

        }

        #endregion 
        #region UpdateStatus
        /// <summary>
        /// Shows errors and updates only the current status ID.
        /// </summary>
        static public Boolean UpdateStatus(string newStatus)
        {
            return UpdateStatus(newStatus, true, null);
        }

        static public Boolean UpdateStatus(string newStatus, Boolean DisplayError)
        {
            return UpdateStatus(newStatus, DisplayError, null);
        }

        /// <summary>
        /// Sends one Reference per ID in a single UpdateStatus request. Returns false only when
        /// every post attempt came back empty.
        /// </summary>
        static public Boolean UpdateStatus(string newStatus, Boolean DisplayError, List<string> IDList)
        {

            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;

            // A null list means only the current status ID is updated.
            if (IDList == null)
            {
                IDList = new List<string>();
                IDList.Add(GlobalInfo.Status.ID);
            }

            GlobalInfo.gblMessage.ShowMessage("Status Update");

            string ID = String.Empty;
            string Split = String.Empty;

            gclsXML gclsXMLQuery = new gclsXML("UpdateStatus");
            gclsXMLQuery.AddTag("System", GlobalInfo.gblSystem);
            gclsXMLQuery.AddTag("Status", newStatus);
            gclsXMLQuery.AddTag("Station", GlobalInfo.Info.Station);
            gclsXMLQuery.AddTag("Employee", GlobalInfo.Info.Employee);

            foreach (string IDitem in IDList)
            {
                gclsXMLQuery.AddLevel("Reference");
                // A splittable item sends its parsed ID and split; otherwise the raw item goes as
                // the ID with no Split tag.
                if (GlobalInfo.Status.SplitID(IDitem, ref ID, ref Split))
                {
                    gclsXMLQuery.AddTag("ID", ID);
                    // For a splittable ID the split sent is the one parsed from that item.
                    gclsXMLQuery.AddTag("Split", Split);
                }
                else
                {
                    gclsXMLQuery.AddTag("ID", IDitem);
                }
                // Every reference uses the current options' level code, not a per-item one.
                gclsXMLQuery.AddTag("LevelCode", GlobalInfo.Options.LevelCode);
                gclsXMLQuery.EndLevel();

            }

            gclsXMLQuery.Close();

            string xmlRet = String.Empty;

            // Posts up to 5 times and stops at the first non-empty reply; for example empty,
            // empty, reply means 3 posts. The reply content itself is not inspected.
            for (int tries = 0; (xmlRet.Length == 0) && (tries < 5); tries++)
            {
                xmlRet = GlobalInfo.SYSPRO.Post("EDIGCU", gclsXMLQuery.XMLString);
            }

            GlobalInfo.gblMessage.HideMessage();

            if (xmlRet.Length == 0)
            {
                if (DisplayError)
                {
                    Window.mBoxError("Unable to update status" + GlobalInfo.CrLf
                        + GlobalInfo.SYSPRO.ErrorString, "Status Update");
                }
                return false;
            }

            return true;
        }
        #endregion
    }
}
