/*
 * Downloads files from the server through XML requests, stores them on the device, and uses them
 * to update queries, resources, sounds, code lists and the installed program. Text files come back
 * whole through RetrieveFile, which tries one service and can fall back to another. Binary files
 * come back in numbered, encoded and possibly compressed chunks through RetrieveBinaryFile, which
 * writes them through the shared static stream bFile and SaveCData. The Update* methods request a
 * directory listing and pass it to DownloadFiles, which fetches only the entries whose local copy
 * is missing or not newer. Most calls set the company ID and StayConnected before querying and
 * clear StayConnected afterwards, and they show and hide the shared progress message around the
 * work.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;


namespace SelbeNo
{
    /// <summary>
    /// Static module, so all the fields below are shared by every caller. Two downloads running at
    /// once would share the same output stream and error text.
    /// </summary>
    internal static class gmdlUpdate
    {
        /// <summary>
        /// Service name used by RetrieveFile. It starts as EDIRX2 and switches to EDIRXF for the
        /// rest of the run the first time EDIRX2 fails with an error containing ' not found'.
        /// </summary>
        private static string WhichBO = "EDIRX2";
        /// <summary>
        /// Output stream for the binary download in progress. It is opened on the first saved
        /// chunk, written by SaveCData, and closed and reset to null on every exit from
        /// RetrieveBinaryFile, so it is null again when the next download starts.
        /// </summary>
        private static FileStream bFile;
        private static string gMessage = string.Empty;
        /// <summary>
        /// Last error text. The chunk retry loop and SaveCData set it, and it is appended to the
        /// error boxes shown after a failed download.
        /// </summary>
        private static string ErrorMsg;
        private static bool Complete = false;

        /// <summary>
        /// The shorter overloads pass a size of zero, no remote delete and no abort on not found.
        /// </summary>
        public static bool RetrieveFile(string LocalFile, string RemoteFile, string Message)
        {
            return RetrieveFile(LocalFile, RemoteFile, Message, 0, false, false);
        }

        public static bool RetrieveFile(string LocalFile, string RemoteFile, string Message, int KnownSize)
        {
            return RetrieveFile(LocalFile, RemoteFile, Message, KnownSize, false, false);
        }

        public static bool RetrieveFile(string LocalFile, string RemoteFile, string Message, int KnownSize, bool KillRemote)
        {
            return RetrieveFile(LocalFile, RemoteFile, Message, KnownSize, KillRemote, false);
        }

        /// <summary>
        /// Chooses the service from WhichBO and resets a null value to the default first. Any
        /// exception from either path is passed to HandleFileAccessError, and its result is
        /// returned.
        /// </summary>
        public static bool RetrieveFile(string LocalFile, string RemoteFile, string Message, int KnownSize, bool KillRemote, bool AbortIfNotFound)
        {
            bool bResults = false;
            try
            {
                if (WhichBO == null)
                {
                    WhichBO = "EDIRX2";
                }
                if (WhichBO == "EDIRX2")
                {
                    bResults = RetrieveFileUsingEDIRX2(LocalFile, RemoteFile, Message, KnownSize, KillRemote, AbortIfNotFound);
                    // Only a failure whose error text contains ' not found' switches services. Any
                    // other failure returns false and keeps EDIRX2.
                    if (!bResults && GlobalInfo.SYSPRO.ErrorString.Contains(" not found"))
                    {
                        WhichBO = "EDIRXF";
                    }
                }
                // This is checked after the EDIRX2 attempt rather than as an else. A switch made
                // just above therefore retries the same file through EDIRXF in this call, and
                // every later call comes straight here.
                if (WhichBO == "EDIRXF")
                {
                    bResults = RetrieveFileUsingEDIRXF(LocalFile, RemoteFile, Message, KnownSize, KillRemote, AbortIfNotFound);
                }
            }
            catch (Exception ex)
            {
                return gmdlUtility.HandleFileAccessError(ex);
            }

            return bResults;
        }

        /// <summary>
        /// Requests the whole file and expects a ReadFileResponse root that holds the content in a
        /// CDATA section under FileData, plus a Status element. Returns false without touching the
        /// local file in these cases: the reply is empty with a ' not found' error; AbortIfNotFound
        /// is set and the reply is empty or Status is not Found; or no CDATA section was found.
        /// </summary>
        public static bool RetrieveFileUsingEDIRX2(string LocalFile, string RemoteFile, string Message, int KnownSize, bool KillRemote, bool AbortIfNotFound)
        {
            string XMLReturn;

            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;
            GlobalInfo.SYSPRO.StayConnected = true;

            if (!string.IsNullOrEmpty(Message))
            {
                GlobalInfo.gblMessage.ShowMessage(Message);
            }

            gclsXML XML = new gclsXML("ReadFile");
            XML.Start();
            XML.AddHandheld();
            XML.AddTag("FileName", RemoteFile);
            XML.Close();

            XMLReturn = GlobalInfo.SYSPRO.Query("EDIRX2", XML.XMLString);

            if (string.IsNullOrEmpty(XMLReturn) && (GlobalInfo.SYSPRO.ErrorString.Contains(" not found")))
            {
                return false;
            }
            if (AbortIfNotFound && string.IsNullOrEmpty(XMLReturn))
            {
                return false;
            }

            string VStatus = string.Empty;
            XmlDocument xDoc = new XmlDocument();
            XmlCDataSection cData = null;
            if (!string.IsNullOrEmpty(XMLReturn))
            {

                try
                {
                    // A reply that fails to parse is treated as empty. cData then stays null, and
                    // the check below returns false.
                    xDoc.Load(new StringReader(XMLReturn));

                    foreach (XmlNode oNode0 in xDoc.ChildNodes)
                    {
                        if (oNode0.Name == "ReadFileResponse")
                        {
                            foreach (XmlNode oNode in oNode0.ChildNodes)
                            {
                                switch (oNode.Name)
                                {
                                    case "FileData":
                                        // Assumes the first child of FileData is a CDATA section.
                                        // Any other node type makes the cast throw, and
                                        // RetrieveFile catches it.
                                        cData = (XmlCDataSection)oNode.FirstChild;
                                        break;
                                    case "Status":
                                        VStatus = oNode.InnerText;
                                        break;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    XMLReturn = string.Empty;
                }
            }
            if ((AbortIfNotFound && VStatus != "Found") || cData == null)
            {
                return false;
            }

            // The old local copy is deleted only after usable data has arrived, so a failed
            // request leaves it in place.
            if (File.Exists(LocalFile))
            {
                File.Delete(LocalFile);
            }

            try
            {
                // Creates the target folder when it is missing. A write failure only shows an
                // error box; the method goes on to the remote delete and the cleanup.
                if (Directory.Exists(System.IO.Path.GetDirectoryName(LocalFile)) == false)
                {
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(LocalFile));
                }

                using (StreamWriter writer = File.CreateText(LocalFile))
                {
                    writer.Write(cData.InnerText);
                    writer.Close();
                }
            }
            catch
            {
                Window.mBoxError("Unable to write local file - " + LocalFile);
            }

            // With KillRemote, the remote copy is deleted through EDISCF after the local write has
            // been attempted.
            if (KillRemote)
            {
                KillRemoteFile(RemoteFile);
            }

            GlobalInfo.SYSPRO.StayConnected = false;

            if (!string.IsNullOrEmpty(Message))
            {
                GlobalInfo.gblMessage.HideMessage();
            }

            if (string.IsNullOrEmpty(XMLReturn))
            {
                Window.mBoxError("Problem " + Message + GlobalInfo.CrLf + ErrorMsg);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fetches the file with a Post and treats the whole reply string as the file content, with
        /// no XML unwrapping. Unless AbortIfNotFound is set, the local file is deleted and
        /// rewritten even for an empty reply, and then an error box is shown. The result is true
        /// whenever the reply was non-empty.
        /// </summary>
        public static bool RetrieveFileUsingEDIRXF(string LocalFile, string RemoteFile, string Message, int KnownSize, bool KillRemote, bool AbortIfNotFound)
        {
            bool bResults = false;

            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;
            GlobalInfo.SYSPRO.StayConnected = true;

            if (!string.IsNullOrEmpty(Message))
            {
                GlobalInfo.gblMessage.ShowMessage(Message);
            }

            gclsXML XML = new gclsXML();
            XML.Start();
            XML.AddHandheld();
            XML.AddTag("FileName", RemoteFile);
            XML.Close();

            // This local variable hides the static gMessage field, so the field is not changed
            // here.
            string gMessage = GlobalInfo.SYSPRO.Post("EDIRXF", XML.XMLString);

            if (AbortIfNotFound && string.IsNullOrEmpty(gMessage))
            {
                return false;
            }

            // save returned data to local file

            if (File.Exists(LocalFile))
            {
                File.Delete(LocalFile);
            }

            try
            {
                if (Directory.Exists(System.IO.Path.GetDirectoryName(LocalFile)) == false)
                {
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(LocalFile));
                }

                using (StreamWriter writer = File.CreateText(LocalFile))
                {
                    // TrimStart removes any leading run of these three characters, in any order,
                    // before the reply is written.
                    gMessage = gMessage.TrimStart(new char[] { (char)0xef, (char)0xbb, (char)0xbf });
                    writer.Write(gMessage);
                    writer.Close();
                }
            }
            catch
            {
                Window.mBoxError("Unable to write local file - " + LocalFile);
            }

            if (KillRemote)
            {
                KillRemoteFile(RemoteFile);
            }

            GlobalInfo.SYSPRO.StayConnected = false;

            if (!string.IsNullOrEmpty(Message))
            {
                GlobalInfo.gblMessage.HideMessage();
            }

            if (string.IsNullOrEmpty(gMessage))
            {
                Window.mBoxError("Problem " + Message + GlobalInfo.CrLf + ErrorMsg);
            }
            else
            {
                bResults = true;
            }

            return bResults;
        }

        /// <summary>
        /// The shorter overloads download with no known size, no remote delete and no file name
        /// shown.
        /// </summary>
        public static bool RetrieveBinaryFile(string LocalFile, string RemoteFile, string Message)
        {
            return RetrieveBinaryFile(LocalFile, RemoteFile, Message, 0, false, false);
        }

        public static bool RetrieveBinaryFile(string LocalFile, string RemoteFile, string Message, int KnownSize)
        {
            return RetrieveBinaryFile(LocalFile, RemoteFile, Message, KnownSize, false, false);
        }

        public static bool RetrieveBinaryFile(string LocalFile, string RemoteFile, string Message, int KnownSize, bool KillRemote)
        {
            return RetrieveBinaryFile(LocalFile, RemoteFile, Message, KnownSize, KillRemote, false);
        }

        /// <summary>
        /// Downloads RemoteFile chunk by chunk. Each chunk is requested up to five times, then
        /// parsed for its encoded data, checksum, total size and compression flag, then decoded and
        /// appended through SaveCData. This repeats until a chunk fails, decodes to nothing, or the
        /// byte count reaches FileSize. Compressed downloads are staged in a .gz file and unzipped
        /// to LocalFile at the end. Returns true only when the last chunk arrived and saved a
        /// non-zero number of bytes.
        /// </summary>
        public static bool RetrieveBinaryFile(string LocalFile, string RemoteFile, string Message, int KnownSize, bool KillRemote, bool DisplayFile)
        {
            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;
            GlobalInfo.SYSPRO.StayConnected = true;

            if (DisplayFile)
            {
                GlobalInfo.gblMessage.Reverse = true;
                // If Path.GetFileName rejects the name, only an error box is shown, and the
                // download still goes ahead.
                try
                {
                    GlobalInfo.gblMessage.Message2 = Path.GetFileName(RemoteFile);
                }
                catch (Exception ex)
                {
                    Window.mBoxError(ex.Message);
                }
            }

            GlobalInfo.gblMessage.ShowMessage(Message);

            // several variables are dimensioned below to give more control over
            // the download process.  Specifically, file size to determine busy indicator,
            // file received size, checksum for chunks retrieved and whether or not
            // the file was compressed

            int FileSize = 0;
            int FileReceived = 0;
            int chunkNo = 0;
            int Pct = 0;
            int recvnum = 0;
            string chunkData = null;
            XmlDocument xDoc = null;
            XmlNode oNode = null;
            int i = 0;
            int j = 0;
            string sString = null;
            int iChunkSum = 0;
            int ChunkSize = 0;
            bool Retrieved = false;
            bool Compressed = false;
            // Staging file for compressed chunks: \Temp\a.cab becomes \Temp\a.cab.gz, and
            // Decompress later turns it back into the original name.
            string TempFile = LocalFile + ".gz";

            try
            {
                // Both the target and any leftover staging file are removed first, so the file
                // opened for bFile starts empty.
                if (File.Exists(LocalFile))
                {
                    File.Delete(LocalFile);
                }
                if (File.Exists(TempFile))
                {
                    File.Delete(TempFile);
                }

                do
                {
                    // Chunk numbers start at 1 and are requested in order.
                    chunkNo += 1;

                    ChunkSize = 0;
                    Retrieved = false;

                    // Retries the same chunk. ChunkSize counts attempts here, not bytes, and the
                    // loop gives up after the fifth failure. Each empty reply copies the
                    // connection's error text into ErrorMsg for the final message.
                    do
                    {
                        ChunkSize += 1;

                        // Pct is 0 until the first chunk has been saved and then holds the
                        // estimated chunk count.
                        GlobalInfo.gblMessage.MessageXofY(Message, chunkNo, Pct, ChunkSize);
                        chunkData = GetFileChunk(RemoteFile, chunkNo);

                        if (string.IsNullOrEmpty(chunkData))
                        {
                            ErrorMsg = GlobalInfo.SYSPRO.ErrorString;
                        }
                        else
                        {
                            Retrieved = true;
                        }
                    } while (!(Retrieved == true || ChunkSize == 5));

                    if (Retrieved)
                    {
                        xDoc = new XmlDocument();
                        try
                        {
                            // A chunk that fails to parse leaves xDoc empty. No data is found, so
                            // SaveCData returns 0, which ends the outer loop.
                            xDoc.Load(new StringReader(chunkData));
                        }
                        catch { }

                        sString = string.Empty;
                        iChunkSum = 0;
                        // dimensioned this way so that the
                        // XmlNodeType.Text/XmlElement can be evaluated in the IF statement
                        XmlElement oElement = null;
                        XmlCDataSection cData = null;
                        XmlText txtTemp = null;
                        XmlNode tempNode = null;
                        // Walks a File root. A CDATA child carries the encoded bytes, and element
                        // children give CheckSum, FileSize and Compressed ('yes' in any letter
                        // case). FileSize and Compressed keep their earlier values when a later
                        // chunk omits them.
                        for (i = 0; i <= xDoc.ChildNodes.Count - 1; i++)
                        {
                            oNode = xDoc.ChildNodes.Item(i);
                            if (oNode.Name == "File")
                            {
                                for (j = 0; j <= oNode.ChildNodes.Count - 1; j++)
                                {
                                    tempNode = oNode.ChildNodes.Item(j);
                                    if (tempNode.NodeType == XmlNodeType.CDATA)
                                    {
                                        cData = (XmlCDataSection)tempNode;
                                        sString = cData.Value.ToString();
                                    }
                                    else
                                    {
                                        oElement = (XmlElement)tempNode;
                                        // Every non-CDATA child is cast to XmlElement and must
                                        // have a first child. An element without one makes this
                                        // throw, and the outer catch handles it.
                                        if (oElement.FirstChild.NodeType == XmlNodeType.Text)
                                        {
                                            txtTemp = (XmlText)oElement.FirstChild;
                                            switch (oElement.Name)
                                            {
                                                case "CheckSum":
                                                    iChunkSum = Convert.ToInt32(txtTemp.Value);
                                                    break;
                                                case "FileSize":
                                                    FileSize = Convert.ToInt32(txtTemp.Value);
                                                    break;
                                                case "Compressed":
                                                    Compressed = (txtTemp.Value.ToLower() == "yes");
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        oNode = null;
                        xDoc = null;

                        // if opening file for first time, set local file
                        // if compression used, chunks save to temp file, whether or not compressed
                        if (bFile == null)
                        {
                            if (Compressed == true)
                            {
                                bFile = File.Open(TempFile, FileMode.Create, FileAccess.Write);
                            }
                            else
                            {
                                bFile = File.Open(LocalFile, FileMode.Create, FileAccess.Write);
                            }
                        }

                        // save chunk data to local file
                        recvnum = SaveCData(sString, iChunkSum);
                        FileReceived += recvnum;
                        if (chunkNo == 1 && recvnum > 0)
                        {
                            // Uses integer division: a FileSize of 10000 with a 4096-byte first
                            // chunk gives 2.
                            Pct = -System.Convert.ToInt32(-(FileSize / recvnum));
                        }
                    }
                } while (Retrieved && (recvnum != 0 && FileReceived < FileSize));


                // The stream is closed before decompressing so the .gz file is complete on disk.
                // The remote copy is deleted only when the last chunk saved data.
                if (Retrieved)
                {
                    // now save local file
                    if (bFile != null)
                    {
                        bFile.Close();
                        bFile = null;
                        if (KillRemote && recvnum != 0)
                        {
                            KillRemoteFile(RemoteFile);
                        }
                        // decompress file if it was compressed
                        if (Compressed == true)
                        {
                            Decompress(TempFile);
                        }
                    }
                }

                // Covers the case where the last chunk never arrived, so the stream is always
                // closed and reset before the method returns.
                if (bFile != null)
                {
                    bFile.Close();
                    bFile = null;
                }

                GlobalInfo.SYSPRO.StayConnected = false;
                // Unlike the text download paths, this one also logs off after clearing
                // StayConnected.
                GlobalInfo.SYSPRO.Logoff();

                GlobalInfo.gblMessage.HideMessage();
                if (!Retrieved || recvnum == 0)
                {
                    Window.mBoxError("Problem with " + Message + GlobalInfo.CrLf + ErrorMsg, "File Download");
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (bFile != null)
                {
                    bFile.Close();
                    bFile = null;
                }
                return gmdlUtility.HandleFileAccessError(ex);
            }

            return true;
        }

        public static bool DownloadFileAsync(string LocalFile, string RemoteFile, string Message)
        {
            Complete = false;

            return Complete;
        }

        /// <summary>
        /// Unzips a .gz file next to itself and then deletes the .gz file. The output name removes
        /// three characters starting at the extension, so a.cab.gz becomes a.cab.
        /// </summary>
        private static void Decompress(string gzFile)
        {
            FileInfo fi = new FileInfo(gzFile);

            using (FileStream inFile = fi.OpenRead())
            {
                string curFile = fi.FullName;
                string origName = curFile.Remove(curFile.Length - fi.Extension.Length, 3);
                using (FileStream outFile = File.Create(origName))
                {

                    using (GZipStream Decompress = new GZipStream(inFile, CompressionMode.Decompress))
                    {
                        // Copies through a 4097-byte buffer until Read returns 0, which marks the
                        // end of the decompressed data.
                        byte[] buffer = new byte[4097];
                        int numRead = 0;
                        numRead = Decompress.Read(buffer, 0, buffer.Length);
                        while (numRead != 0)
                        {
                            outFile.Write(buffer, 0, numRead);
                            numRead = Decompress.Read(buffer, 0, buffer.Length);
                        }
                    }
                }
            }
            if (File.Exists(gzFile))
            {
                File.Delete(gzFile);
            }
        }

        /// <summary>
        /// Fixed package name. It is used for both the remote and the local path, and by
        /// UpdateSystem2 to recognise an update file.
        /// </summary>
        private static string GetVersionFileName()
        {
            return "HandheldSolution.cab";
        }

        /// <summary>
        /// Handles a file that is already on the device. If the path ends with the package name,
        /// the user is asked, and OK queues the file with LoadCAB. Returns true for any matching
        /// name whether or not the user confirmed, and false for any other file, which is left
        /// alone. InstallUpdate is cleared first, so a cancel leaves no install queued.
        /// </summary>
        internal static bool UpdateSystem2(string updateFile)
        {
            string fName = GetVersionFileName();

            if (updateFile.EndsWith(fName))
            {
                GlobalInfo.InstallUpdate = false;
                string strMessage = "System will exit to install update.";
                if (MessageBoxF.Show(strMessage, "Program Update", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.OK)
                {
                    LoadCAB(updateFile);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Downloads the package from the server's Cabs folder into gmdlMain.TempDir and, when
        /// Install is set and the user confirms, queues it. TempDir is joined to the name directly,
        /// so it must end with a separator. InstallUpdate is cleared before asking, so afterwards
        /// it is true only if LoadCAB ran; otherwise the saved path is shown. Returns false only
        /// when the download failed.
        /// </summary>
        public static bool UpdateSystem(bool Install)
        {
            string fName = GetVersionFileName();
            string RemoteFile = "Cabs" + Path.DirectorySeparatorChar + fName;
            string LocalFile = gmdlMain.TempDir + fName;

            bool bResult = RetrieveBinaryFile(LocalFile, RemoteFile, "Program Update");
            if (!bResult)
            {
                Window.mBoxError("Unable to download program update", "Program Update");
                return false;
            }

            GlobalInfo.InstallUpdate = false;

            if (Install)
            {
                string strMessage = "System will exit to install update.";
                strMessage += GlobalInfo.CrLf + "Please allow time for the update to silently install before attempting to restart.";
                if (MessageBoxF.Show(strMessage, "Program Update", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.OK)
                {
                    LoadCAB(LocalFile);
                }
            }

            if (!GlobalInfo.InstallUpdate)
            {
                Window.mBox("Update saved as : " + LocalFile, "Program Update");
            }

            return true;
        }

        /// <summary>
        /// This overload marks the program to end for the install.
        /// </summary>
        public static void LoadCAB(string CABFile)
        {
            LoadCAB(CABFile, true);
        }

        /// <summary>
        /// Nothing is started here. The Process that runs the given package with /noui is stored in
        /// GlobalInfo.RunAtExit, and InstallUpdate is set to EndProgram. The package path is quoted
        /// so that spaces in it survive.
        /// </summary>
        public static void LoadCAB(string CABFile, bool EndProgram)
        {
            Process proc = new Process();
            proc.StartInfo.Arguments = "\"" + CABFile + "\"";
            proc.StartInfo.FileName = Path.DirectorySeparatorChar + "Windows" + Path.DirectorySeparatorChar + "WCELOAD.exe";
            proc.StartInfo.Arguments += " /noui";

            GlobalInfo.RunAtExit = proc;
            GlobalInfo.InstallUpdate = EndProgram;
        }

        /// <summary>
        /// For each extension, deletes every top-level file in Folder that matches *.ext, so older
        /// files of those types cannot mix with new downloads. A missing folder makes
        /// Directory.GetFiles throw to the caller.
        /// </summary>
        public static void ClearFiles(string Folder, string[] Extensions)
        {
            // delete files to avoid overlap
            string sExt, sFile;
            foreach (string sExt_loopVariable in Extensions)
            {
                sExt = sExt_loopVariable;
                sFile = "*." + sExt;
                string[] oFiles = Directory.GetFiles(Folder, sFile);
                foreach (string sFile_loopVariable in oFiles)
                {
                    sFile = sFile_loopVariable;
                    File.Delete(sFile);
                }
            }
        }

        /// <summary>
        /// Clears css and xml files from SystemDir, asks EDIGCD for the listing of the query
        /// directory, then fetches outdated entries into QueryDir as text files and records the
        /// update. An empty listing reply shows an error and records nothing.
        /// </summary>
        public static void UpdateQuery()
        {
            GlobalInfo.SYSPRO.StayConnected = true;

            GlobalInfo.gblMessage.ShowMessage("Checking for Query Updates");
            string ToDir = gmdlMain.SystemDir;
            string[] Extentions = new string[] { "css", "xml" };
            ClearFiles(ToDir, Extentions);
            gclsXML XML = new gclsXML("Parameters");
            XML.AddDeviceInfo();
            XML.AddTag("Directory", "query");
            XML.Close();
            string XMLReturn = GlobalInfo.SYSPRO.Query("EDIGCD", XML.XMLString);
            GlobalInfo.gblMessage.HideMessage();
            if (!string.IsNullOrEmpty(XMLReturn))
            {
                DownloadFiles(XMLReturn, gmdlMain.QueryDir);
                GlobalInfo.Info.Updated("Queries");
            }
            else
            {
                Window.mBox("Error querying for file list", "Query Update");
            }
            GlobalInfo.SYSPRO.StayConnected = false;
        }

        /// <summary>
        /// Same listing flow for the resources directory, but the files come down in binary chunks.
        /// Afterwards the Language files are read again into the translation table and the colour
        /// style is reset, so the new resources take effect at once.
        /// </summary>
        public static void UpdateResources()
        {
            GlobalInfo.SYSPRO.StayConnected = true;

            GlobalInfo.gblMessage.ShowMessage("Checking for Resource Updates");
            gclsXML XML = new gclsXML("Parameters");
            XML.AddDeviceInfo();
            XML.AddTag("Directory", "resources");
            XML.Close();

            string XMLReturn = GlobalInfo.SYSPRO.Query("EDIGCD", XML.XMLString);
            GlobalInfo.gblMessage.HideMessage();

            if (!string.IsNullOrEmpty(XMLReturn))
            {
                DownloadFiles(XMLReturn, gmdlMain.ResourceDir, true);
                ParseResources();
                GlobalInfo.Info.Updated("Resources");
                GlobalInfo.ResetColorStyle();
            }
            else
            {
                Window.mBox("Error querying for file list", "Resource Update");
            }

            GlobalInfo.SYSPRO.StayConnected = false;
        }

        /// <summary>
        /// Clears the local code list table and reloads it from the server. UpdateList clears it
        /// again when it finds a ListQuery reply.
        /// </summary>
        public static void UpdateLists()
        {
            GlobalInfo.SYSPRO.StayConnected = true;

            GlobalInfo.gblMessage.ShowMessage("Updating local code lists");
            GlobalInfo.Lists.ClearTable();
            UpdateList();
            GlobalInfo.gblMessage.HideMessage();

            GlobalInfo.SYSPRO.StayConnected = false;
        }

        /// <summary>
        /// Runs EDIQLL with an empty request and loads every Item under a ListQuery root into
        /// GlobalInfo.Lists. Shows an error and returns false when the reply is empty, cannot be
        /// parsed, or has no ListQuery root.
        /// </summary>
        public static bool UpdateList()
        {
            bool Results = false;

            GlobalInfo.gblMessage.ShowMessage("Requesting lists");

            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;

            gclsXML XML = new gclsXML();
            XML.Start();
            XML.Close();
            string XMLReturned = GlobalInfo.SYSPRO.Query("EDIQLL", XML.XMLString);

            GlobalInfo.gblMessage.HideMessage();

            if (string.IsNullOrEmpty(XMLReturned))
            {
                Window.mBoxError("Error Retrieving Lists" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
                return Results;
            }

            GlobalInfo.gblMessage.ShowMessage("Importing lists");

            XmlDocument xDoc = new XmlDocument();
            try
            {
                xDoc.Load(new StringReader(XMLReturned));
            }
            catch
            {
                Window.mBoxError("Error Retrieving Lists" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
                return Results;
            }
            string Error = "Invalid Information Returned";

            foreach (XmlNode oNode in xDoc.ChildNodes)
            {
                if (oNode.Name == "ListQuery")
                {
                    Error = string.Empty;
                    GlobalInfo.Lists.ClearTable();
                    // Every child of ListQuery is cast to XmlElement, and elements other than Item
                    // are skipped.
                    foreach (XmlElement oElem in oNode.ChildNodes)
                    {
                        switch (oElem.Name)
                        {
                            case "Item":
                                AddOneCode(oElem);
                                break;
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(Error))
            {
                Window.mBoxError(Error);
                return Results;
            }

            return true;
        }

        /// <summary>
        /// Fills one list entry from the ListCode, Code, Description and Extra children of an Item
        /// and adds it. Children with other names are ignored. The warehouse lookup is cleared on
        /// every call.
        /// </summary>
        private static void AddOneCode(XmlNode Code)
        {
            GlobalInfo.WhseLookup.Clear();
            XmlElement oElem = null;
            GlobalInfo.Lists.Clear();
            foreach (XmlElement oElem_loopVariable in Code)
            {
                oElem = oElem_loopVariable;
                switch (oElem.Name)
                {
                    case "ListCode":
                        GlobalInfo.Lists.ID = oElem.InnerText;
                        break;
                    case "Code":
                        GlobalInfo.Lists.Code = oElem.InnerText;
                        break;
                    case "Description":
                        GlobalInfo.Lists.Description = oElem.InnerText;
                        break;
                    case "Extra":
                        GlobalInfo.Lists.Extra = oElem.InnerText;
                        break;
                }
            }
            GlobalInfo.Lists.Add();
        }

        private static void ParseResources()
        {
            GlobalInfo.Translation.ClearTable();
            string[] Files = Directory.GetFiles(gmdlMain.ResourceDir, "Language-*.txt");
            foreach (string sFile in Files)
            {
                string[] Params = null;
                // The language code is the second-to-last piece after splitting the path on '-'
                // and '.': Language-EN.txt gives EN.
                string Language = sFile.Split(new char[] { '-', '.' })[sFile.Split(new char[] { '-', '.' }).GetLength(0) - 2];

                using (StreamReader inFile = new StreamReader(sFile))
                {
                    string sTemp = inFile.ReadLine();
                    while (!(sTemp == null))
                    {
                        // Blank lines and lines starting with ';' are skipped. Only lines with
                        // exactly one '=' are added as key and text, so a=b=c and lines with no
                        // '=' are ignored.
                        if (!string.IsNullOrEmpty(sTemp) && !sTemp.StartsWith(";"))
                        {
                            Params = sTemp.Split(new char[] { '=' });
                            if (Params.GetLength(0) == 2)
                            {
                                GlobalInfo.Translation.Add(Language, Params[0], Params[1]);
                            }
                        }
                        sTemp = inFile.ReadLine();
                    }
                }
            }
        }

        /// <summary>
        /// Same listing flow for the sounds directory, with the files fetched as binary chunks into
        /// SoundsDir.
        /// </summary>
        public static void UpdateSounds()
        {
            GlobalInfo.SYSPRO.StayConnected = true;

            GlobalInfo.gblMessage.ShowMessage("Checking for Sound Updates");
            gclsXML XML = new gclsXML("Parameters");
            XML.AddDeviceInfo();
            XML.AddTag("Directory", "sounds");
            XML.Close();

            string XMLReturn = GlobalInfo.SYSPRO.Query("EDIGCD", XML.XMLString);
            GlobalInfo.gblMessage.HideMessage();

            if (!string.IsNullOrEmpty(XMLReturn))
            {
                DownloadFiles(XMLReturn, gmdlMain.SoundsDir, true);
                GlobalInfo.Info.Updated("Sounds");
            }
            else
            {
                Window.mBox("Error querying for file list", "Sounds Update");
            }

            GlobalInfo.SYSPRO.StayConnected = false;
        }

        /// <summary>
        /// One entry of a directory listing: the server folder, the file name, and the server's
        /// last-change time.
        /// </summary>
        public struct UpdateFile
        {
            public string sDirectory;
            public string sName;
            public DateTime Updated;
        }

        private static void DownloadFiles(string XMLListing, string LocalDir)
        {
            DownloadFiles(XMLListing, LocalDir, false);
        }

        /// <summary>
        /// Parses a Listing root of File elements, each with Directory, Name and Updated children.
        /// Then, for each file whose copy in LocalDir is missing or not newer than Updated,
        /// downloads it as text or binary according to UseBinary. A listing that cannot be parsed
        /// yields no entries and downloads nothing. Download results are not checked.
        /// </summary>
        private static void DownloadFiles(string XMLListing, string LocalDir, bool UseBinary)
        {
            List<UpdateFile> RetrieveFiles = new List<UpdateFile>();
            XmlDocument xDoc = new XmlDocument();
            try
            {
                xDoc.Load(new StringReader(XMLListing));
            }
            catch
            {
            }

            CultureInfo provider = new CultureInfo("en-US");

            foreach (XmlNode oNode in xDoc.ChildNodes)
            {
                if (oNode.Name == "Listing")
                {
                    foreach (XmlElement oElem in oNode.ChildNodes)
                    {
                        if (oElem.Name == "File")
                        {
                            UpdateFile oFile = new UpdateFile();
                            foreach (XmlElement oChild in oElem.ChildNodes)
                            {
                                switch (oChild.Name)
                                {
                                    case "Directory":
                                        oFile.sDirectory = oChild.InnerText;
                                        break;
                                    case "Name":
                                        oFile.sName = oChild.InnerText;
                                        break;
                                    case "Updated":
                                        // Updated must be exactly 14 digits in yyyyMMddHHmmss
                                        // form; anything else makes ParseExact throw out of this
                                        // method.
                                        oFile.Updated = DateTime.ParseExact(oChild.InnerText, "yyyyMMddHHmmss", provider);
                                        break;
                                }
                            }

                            // A file with no Updated child gets MaxValue, so no local copy can be
                            // newer and it is downloaded every time.
                            if (oFile.Updated == DateTime.MinValue)
                            {
                                oFile.Updated = DateTime.MaxValue;
                            }

                            RetrieveFiles.Add(oFile);
                        }
                    }
                }
            }

            foreach (UpdateFile oFile in RetrieveFiles)
            {
                // Names that are rooted or contain a '..' segment are skipped, so every download
                // lands under LocalDir.
                if (!StaysInFolder(oFile.sName))
                {
                    continue;
                }
                // LocalDir is joined to the name directly, so it must end with a separator.
                string FileName = LocalDir + oFile.sName;
                bool Refresh = File.Exists(FileName);
                if (Refresh)
                {
                    // Refresh stays true only when the local file is newer than the server time. A
                    // local time of 10:05 against a server time of 10:00 skips the download, while
                    // 09:55 fetches the file again.
                    Refresh = File.GetLastWriteTime(FileName) > oFile.Updated;
                }
                if (!Refresh)
                {
                    if (UseBinary)
                    {
                        // Binary downloads show the file name in the message and pass no size and
                        // no remote delete.
                        RetrieveBinaryFile(FileName, oFile.sDirectory + oFile.sName, "Retrieving", 0, false, true);
                    }
                    else
                    {
                        RetrieveFile(FileName, oFile.sDirectory + oFile.sName, "Retrieving " + oFile.sName);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for rooted names, for names that Path rejects with ArgumentException, and
        /// for names with a '..' segment when split on either slash, ignoring spaces around the
        /// segment. So sub/../x.txt is refused while sub/x.txt is kept. An empty name is accepted.
        /// </summary>
        private static bool StaysInFolder(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return true;
            }
            try
            {
                if (Path.IsPathRooted(name))
                {
                    return false;
                }
            }
            catch (ArgumentException)
            {
                return false;
            }
            foreach (string part in name.Split(new char[] { '\\', '/' }))
            {
                if (part.Trim() == "..")
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the EDISCF request for one numbered chunk of fName, asking for encoded and
        /// compressed data. RetrieveBinaryFile parses the reply.
        /// </summary>
        private static string GetFileChunk(string fName, int Chunk)
        {
            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;
            gclsXML XML = new gclsXML();
            XML.Start();

            XML.AddHandheld();
            XML.AddTag("File", fName);
            XML.AddTag("Encode", "Yes");
            XML.AddTag("Chunk", Chunk);
            XML.AddTag("Compression", "Yes");
            XML.Close();

            return GlobalInfo.SYSPRO.Query("EDISCF", XML.XMLString);
        }

        /// <summary>
        /// Sends the same EDISCF request with KillFile set to delete fName on the server. The reply
        /// is returned, but the callers here ignore it.
        /// </summary>
        private static string KillRemoteFile(string fName)
        {
            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;
            gclsXML XML = new gclsXML();
            XML.Start();

            XML.AddHandheld();
            XML.AddTag("File", fName);
            XML.AddTag("KillFile", "YES");
            XML.Close();

            return GlobalInfo.SYSPRO.Query("EDISCF", XML.XMLString);
        }

        /// <summary>
        /// Decodes one chunk through DecodeBytes, four characters to three bytes, checks the sum of
        /// the decoded bytes against CheckSum, and appends the bytes to bFile, which must already
        /// be open. Returns the number of bytes written, or 0 when the data is empty or the sums
        /// differ, and sets ErrorMsg in both of those cases.
        /// </summary>
        private static int SaveCData(string cData, int CheckSum)
        {
            int Rtn = 0;

            if (string.IsNullOrEmpty(cData))
            {
                ErrorMsg = "Error: No Data";
                return Rtn;
            }

            int iPos = 0;
            int iSkip = 0;
            int iResult = 0;
            byte[] outBytes = null;
            int outLen = 0;

            // Each four characters give three bytes, and each trailing '=' removes one. For
            // example, 8 characters ending in '==' give 6 - 2 = 4 bytes written. The array has one
            // spare byte.
            outLen = (cData.Length / 4) * 3;

            outBytes = new byte[outLen + 1];

            if (cData.EndsWith("="))
            {
                outLen -= 1;
            }

            if (cData.EndsWith("=="))
            {
                outLen -= 1;
            }

            byte byte1 = 0;
            byte byte2 = 0;
            byte byte3 = 0;
            Rtn = 0;

            iSkip = 0;
            // The length must be a multiple of four for Substring to succeed. The sum includes all
            // three bytes of every group, including padding positions.
            for (iPos = 0; iPos < cData.Length; iPos += 4)
            {
                GlobalInfo.SYSPRO.DecodeBytes(cData.Substring(iPos, 4), ref byte1, ref byte2, ref byte3);
                outBytes[iSkip + 0] = byte1;
                outBytes[iSkip + 1] = byte2;
                outBytes[iSkip + 2] = byte3;
                iSkip += 3;
                Rtn += byte1 + byte2 + byte3;
            }

            if (CheckSum != Rtn)
            {
                ErrorMsg = "Error: Checksum error - " + Convert.ToString(iResult) + " - " + Convert.ToString(Rtn);
                return 0;
            }

            bFile.Write(outBytes, 0, outLen);

            return outLen;
        }

        /// <summary>
        /// Asks EDISCA to archive all files for the given System, Number, Split and LevelCode,
        /// sending every tag even when it is empty. Always returns true, because the Post reply is
        /// not checked.
        /// </summary>
        public static bool ArchiveAllFiles(string System, string ID, string Split, string LevelCode, string Message)
        {
            GlobalInfo.gblMessage.ShowMessage(Message);
            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;
            gclsXML XML = new gclsXML("ArchiveFile");
            XML.AddTag("Request", "Archive");
            XML.AddTag("System", System);
            XML.AddTag("Number", ID);
            XML.AddTag("Split", Split);
            XML.AddTag("LevelCode", LevelCode);
            XML.AddTag("Which", "All");
            XML.Close();
            GlobalInfo.SYSPRO.Post("EDISCA", XML.XMLString);
            GlobalInfo.gblMessage.HideMessage();
            return true;
        }

        /// <summary>
        /// The overloads pass empty strings for the optional tags, which are then left out of the
        /// request.
        /// </summary>
        public static bool ArchiveFile(string File, string Message)
        {
            return ArchiveFile(File, string.Empty, string.Empty, Message, string.Empty);
        }

        public static bool ArchiveFile(string File, string System, string Which, string Message)
        {
            return ArchiveFile(File, System, Which, Message, string.Empty);
        }

        /// <summary>
        /// Archives a single file through EDISCA, adding System, Which and LevelCode only when they
        /// are non-empty. Always returns true, whatever the reply.
        /// </summary>
        public static bool ArchiveFile(string File, string System, string Which, string Message, string LevelCode)
        {
            GlobalInfo.gblMessage.ShowMessage(Message);
            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;
            gclsXML XML = new gclsXML("ArchiveFile");
            XML.AddTag("Request", "Archive");
            if (!string.IsNullOrEmpty(System))
            {
                XML.AddTag("System", System);
            }
            if (!string.IsNullOrEmpty(Which))
            {
                XML.AddTag("Which", Which);
            }
            if (!string.IsNullOrEmpty(LevelCode))
            {
                XML.AddTag("LevelCode", LevelCode);
            }
            XML.AddTag("File", File);
            XML.Close();
            GlobalInfo.SYSPRO.Post("EDISCA", XML.XMLString);
            GlobalInfo.gblMessage.HideMessage();
            return true;
        }
    }
}
