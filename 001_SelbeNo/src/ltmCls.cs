/*
 * Wraps the LTMSolomon web-service proxy so that callers get blocking, bool-returning calls. Each
 * public method resets the shared result fields, records in Routine which service it is calling,
 * and starts the matching Begin request. It then pumps Windows messages with Application.DoEvents
 * until the async result is complete and that call's callback has set its finished flag. The
 * callback calls End and passes the returned XML to CheckXML, which uses Routine to choose the
 * Check method that reads error_status and return_message. For the review calls, that method also
 * writes the returned tables to a local XML file. Calls share bStatus, sReturnMessage and
 * sErrorString, and each call resets them when it starts.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using SelbeNo.ltmwebservice;

namespace SelbeNo
{
    public class ltmCls
    {
        /// <summary>
        /// Chooses how CheckXML reads a reply. ReviewSerial has no web method of its own;
        /// ReviewUnit picks it when ICNum is empty.
        /// </summary>
        private enum Service : int
        {
            AssignIC = 0,
            UnassignIC = 1,
            ReviewLoad = 2,
            ReviewUnit = 3,
            ReviewSerial = 4
        }

        LTMSolomon LTMws;
        string sReturnMessage;
        string sErrorString;

        /// <summary>
        /// Value returned by every public call. The callbacks set it, and it stays false on any
        /// exception or bad reply.
        /// </summary>
        bool bStatus;
        string sPath = string.Empty;
        Service Routine;

        /// <summary>
        /// One completion flag per web method. ReviewUnitCallbackFinished serves both unit and
        /// serial reviews.
        /// </summary>
        bool HelloCallbackFinished;
        bool AssignICCallbackFinished;
        bool UnassignICCallbackFinished;
        bool ReviewLoadCallbackFinished;
        bool ReviewUnitCallbackFinished;

        /// <summary>
        /// Adds a trailing slash and points the proxy at LTMSolomon.asmx under that path; for
        /// example, "srv" becomes "srv/" with Url "srv/LTMSolomon.asmx". An empty value leaves Url
        /// unchanged. If setting Url throws, the path is cleared and Url is left as it was. A null
        /// value throws on Length.
        /// </summary>
        public string Server
        {
            get { return sPath; }
            set
            {
                sPath = value;
                if (sPath.Length > 0)
                {
                    if (!sPath.EndsWith("/")) sPath = sPath + "/";
                    try
                    {
                        LTMws.Url = sPath + "LTMSolomon.asmx";
                    }
                    catch
                    {
                        sPath = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the proxy address directly, without going through Server, so sPath is not updated.
        /// </summary>
        public string URL
        {
            get { return LTMws.Url; }
            set { LTMws.Url = value; }
        }

        public string ReturnMessage { get { return sReturnMessage; } }
        public string ErrorString { get { return sErrorString; } }

        /// <summary>
        /// Reads the LTMServer setting, falls back to a built-in default when it is empty, and
        /// applies the result through the Server setter so that Url gets the asmx suffix.
        /// </summary>
        public ltmCls()
        {
            LTMws = new LTMSolomon();
            sPath = GlobalInfo.Info.FindInfoString("LTMServer");
            if (sPath.Length == 0) sPath = "http://ltmwebservice/";
            Server = sPath;
        }

        /// <summary>
        /// Returns true when the service answers without an exception, keeping the raw reply text
        /// in ReturnMessage. The reply is not passed through CheckXML.
        /// </summary>
        public bool Hello()
        {
            this.sReturnMessage = string.Empty;
            this.sErrorString = string.Empty;
            bStatus = false;
            HelloCallbackFinished = false;
            AsyncCallback callback = new AsyncCallback(HelloCallback);
            IAsyncResult asyncResult = null;

            // Begin the asynchronous operation.
            asyncResult = LTMws.BeginHello(callback, LTMws);

            // IsCompleted can turn true before the callback has finished writing the result
            // fields, so the loop also waits for the callback's flag. DoEvents keeps the form
            // processing messages while it waits.
            while (!asyncResult.IsCompleted || !HelloCallbackFinished)
            {
                Application.DoEvents();
            }
            return this.bStatus;

        }

        private void HelloCallback(IAsyncResult ar)
        {
            try
            {
                // The flag is set to true only in finally, so even a failed End call lets the
                // waiting loop exit.
                this.HelloCallbackFinished = false;
                LTMSolomon proxy = (LTMSolomon)ar.AsyncState;
                string data = null;
                try
                {
                    data = proxy.EndHello(ar);
                    this.bStatus = true;
                    this.sReturnMessage = data;
                }
                catch (Exception ex)
                {
                    this.sErrorString = ex.Message;
                }
            }
            finally
            {
                this.HelloCallbackFinished = true;
            }
        }

        public bool AssignIC(string LoadNum, int UnitNum, string ICNum, string ScannerUser, string DeviceName,
            bool OilTest, string Assign_IC, string CoilType)
        {
            bStatus = false;
            sReturnMessage = string.Empty;
            sErrorString = string.Empty;
            // Routine must be set before Begin because the callback reads it through CheckXML.
            Routine = Service.AssignIC;
            AssignICCallbackFinished = false;
            // Create the Async Callback
            AsyncCallback callback = new AsyncCallback(AssignICCallback);
            IAsyncResult asyncResult = null;

            // Begin the asynchronous operation.
            asyncResult = LTMws.BeginAssignIC(LoadNum, UnitNum, ICNum, ScannerUser, DeviceName, 
                OilTest, Assign_IC, CoilType, callback, LTMws);
            while (!asyncResult.IsCompleted || !AssignICCallbackFinished)
            {
                Application.DoEvents();
            }
            return bStatus;

        }

        private void AssignICCallback(IAsyncResult ar)
        {
            try
            {
                this.AssignICCallbackFinished = false;
                LTMSolomon proxy = (LTMSolomon)ar.AsyncState;
                string data = string.Empty;

                try
                {
                    data = proxy.EndAssignIC(ar);
                    // CheckXML returns bStatus after the Check method has set it from
                    // error_status. An exception leaves bStatus false and puts the message in
                    // ErrorString.
                    bStatus = CheckXML(data);
                }
                catch (Exception ex)
                {
                    sErrorString = ex.Message;
                }
            }
            finally
            {
                this.AssignICCallbackFinished = true;
            }
        }

        /// <summary>
        /// Same waiting pattern as AssignIC. CheckBasic reads the reply, so the result is
        /// error_status "0" and ReturnMessage is return_message.
        /// </summary>
        public bool UnassignIC(string ICNum, string Unassign_IC, string ScannerUser, 
            string DeviceName)
        {
            bStatus = false;
            sReturnMessage = string.Empty;
            sErrorString = string.Empty;
            Routine = Service.UnassignIC;
            UnassignICCallbackFinished = false;
            // Create the Async Callback
            AsyncCallback callback = new AsyncCallback(UnassignICCallback);
            IAsyncResult asyncResult = null;

            // Begin the asynchronous operation.
            asyncResult = LTMws.BeginUnAssignIC(ICNum, Unassign_IC, ScannerUser,
                DeviceName, callback, LTMws);
            while (!asyncResult.IsCompleted || !UnassignICCallbackFinished)
            {
                Application.DoEvents();
            }
            return bStatus;

        }

        private void UnassignICCallback(IAsyncResult ar)
        {
            try
            {
                this.UnassignICCallbackFinished = false;
                LTMSolomon proxy = (LTMSolomon)ar.AsyncState;
                string data = string.Empty;

                try
                {
                    data = proxy.EndUnAssignIC(ar);
                    bStatus = CheckXML(data);
                }
                catch (Exception ex)
                {
                    sErrorString = ex.Message;
                }
            }
            finally
            {
                this.UnassignICCallbackFinished = true;
            }
        }

        /// <summary>
        /// Same waiting pattern with debug traces. A successful reply is also written to
        /// LTMLoad.xml by CheckLoad.
        /// </summary>
        public bool ReviewLoad(string LoadNum)
        {
            bStatus = false;
            sReturnMessage = string.Empty;
            sErrorString = string.Empty;
            Routine = Service.ReviewLoad;
            string ProcName = "ltmCls.ReviewLoad";
            gmdlUtility.WriteDebug(ProcName, "Create Async Callback");
            ReviewLoadCallbackFinished = false;
            AsyncCallback callback = new AsyncCallback(ReviewLoadCallback);
            IAsyncResult asyncResult = null;

            // Begin the asynchronous operation.
            gmdlUtility.WriteDebug(ProcName, "Begin Review Load");
            asyncResult = LTMws.BeginReviewLoad(LoadNum, callback, LTMws);
            while (!asyncResult.IsCompleted || !ReviewLoadCallbackFinished)
            {
                Application.DoEvents();
            }
            gmdlUtility.WriteDebug(ProcName, "Review Load Complete");
            return bStatus;

        }

        private void ReviewLoadCallback(IAsyncResult ar)
        {
            try
            {
                this.ReviewLoadCallbackFinished = false;
                string ProcName = "ltmCls.ReviewLoadCallback";
                gmdlUtility.WriteDebug(ProcName, "Begin");
                LTMSolomon proxy = (LTMSolomon)ar.AsyncState;
                string data = string.Empty;

                try
                {
                    data = proxy.EndReviewLoad(ar);
                    bStatus = CheckXML(data);
                    gmdlUtility.WriteDebug(ProcName, "Success");
                }
                catch (Exception ex)
                {
                    sErrorString = ex.Message;
                    gmdlUtility.WriteDebug(ProcName, "Error: " + ex.Message);
                }
                gmdlUtility.WriteDebug(ProcName, "Finished");
            }
            finally
            {
                this.ReviewLoadCallbackFinished = true;
            }
        }

        /// <summary>
        /// An empty ICNum switches Routine to ReviewSerial, so the reply is written to
        /// LTMSerial.xml instead of LTMUnit.xml. A null ICNum throws on Length.
        /// </summary>
        public bool ReviewUnit(string ICNum, string SerialNum)
        {
            bStatus = false;
            sReturnMessage = string.Empty;
            sErrorString = string.Empty;
            if (ICNum.Length > 0)
                Routine = Service.ReviewUnit;
            else
                Routine = Service.ReviewSerial;
            ReviewUnitCallbackFinished = false;
            AsyncCallback callback = new AsyncCallback(ReviewUnitCallback);
            IAsyncResult asyncResult = null;

            // Begin the asynchronous operation.
            asyncResult = LTMws.BeginReviewUnit(ICNum, SerialNum, callback, LTMws);
            while (!asyncResult.IsCompleted || !ReviewUnitCallbackFinished)
            {
                Application.DoEvents();
            }
            return bStatus;

        }

        private void ReviewUnitCallback(IAsyncResult ar)
        {
            try
            {
                this.ReviewUnitCallbackFinished = false;
                LTMSolomon proxy = (LTMSolomon)ar.AsyncState;
                string data = string.Empty;

                try
                {
                    data = proxy.EndReviewUnit(ar);
                    bStatus = CheckXML(data);
                }
                catch (Exception ex)
                {
                    sErrorString = ex.Message;
                }
            }
            finally
            {
                this.ReviewUnitCallbackFinished = true;
            }
        }

        /// <summary>
        /// An empty or unparsable reply sets the error text and returns false. The error text stays
        /// set unless a NewDataSet node is found. The return value is bStatus, which is false
        /// unless the chosen Check method reads an error_status of "0".
        /// </summary>
        private bool CheckXML(string xmlReturn)
        {
            if (xmlReturn.Length == 0)
            {
                sErrorString = "Invalid Information Returned";
                return false;
            }
            StringReader stream;
            XmlDocument xDoc = new XmlDocument();
            try
            {
                stream = new StringReader(xmlReturn);
                xDoc.Load(stream);
            }
            catch
            {
                sErrorString = "Invalid Information Returned";
                return false;
            }

            sErrorString = "Invalid Information Returned";
            // ChildNodes of the document holds only top-level nodes, so NewDataSet must be the
            // root element or no Check method runs.
            foreach (XmlNode DataSet in xDoc.ChildNodes)
            {
                if (DataSet.Name == "NewDataSet")
                {
                    sErrorString = string.Empty;
                    switch (Routine)
                    {
                        case Service.AssignIC:
                            CheckBasic(DataSet);
                            break;
                        case Service.UnassignIC:
                            CheckBasic(DataSet);
                            break;
                        case Service.ReviewLoad:
                            CheckLoad(DataSet);
                            break;
                        case Service.ReviewUnit:
                            CheckUnit(DataSet);
                            break;
                        case Service.ReviewSerial:
                            CheckSerial(DataSet);
                            break;
                    }
                }
            }
            return bStatus;
        }

        /// <summary>
        /// Scans every child of every table, and the last error_status and return_message seen win.
        /// For example, tables with statuses "0" then "1" give false.
        /// </summary>
        private void CheckBasic(XmlNode DataSet)
        {
            foreach (XmlNode ITable in DataSet.ChildNodes)
            {
                foreach (XmlNode Child in ITable.ChildNodes)
                {
                    switch (Child.Name)
                    {
                        case "error_status":
                            this.bStatus = (Child.InnerText == "0");
                            break;
                        case "return_message":
                            this.sReturnMessage = Child.InnerText;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads status and message the same way as CheckBasic, and also copies each table into
        /// LTMLoad.xml in SystemDir. The header calls to the XML writer run once, before the first
        /// table.
        /// </summary>
        private void CheckLoad(XmlNode DataSet)
        {
            bool FirstTime = true;
            gclsXML xml = new gclsXML();
            foreach (XmlNode nTable in DataSet.ChildNodes)
            {
                foreach (XmlNode Child in nTable.ChildNodes)
                {
                    switch (Child.Name)
                    {
                        case "error_status":
                            bStatus = (Child.InnerText == "0");
                            break;
                        case "return_message":
                            sReturnMessage = Child.InnerText;
                            break;
                    }
                }
                if (FirstTime)
                {
                    // The file is opened only when the first table is reached, so a data set with
                    // no tables opens no file. StreamWriter replaces any existing file at that
                    // path.
                    xml.File = new StreamWriter(gmdlMain.SystemDir + "LTMLoad.xml");
                    xml.AddVersion();
                    xml.AddXSL("Query" + Path.DirectorySeparatorChar + "LTMLoad.xsl");
                    xml.AddLevel("Load");
                    FirstTime = false;
                }
                // The whole table element is copied unchanged, including its status fields.
                xml.Add(nTable.OuterXml);
            }
            xml.Close();
        }


        /// <summary>
        /// Same as CheckLoad, but writes LTMUnit.xml with the LTMUnit.xsl stylesheet and a Units
        /// level.
        /// </summary>
        private void CheckUnit(XmlNode DataSet)
        {
            bool FirstTime = true;
            gclsXML xml = new gclsXML();
            foreach (XmlNode nTable in DataSet.ChildNodes)
            {
                foreach (XmlNode Child in nTable.ChildNodes)
                {
                    switch (Child.Name)
                    {
                        case "error_status":
                            bStatus = (Child.InnerText == "0");
                            break;
                        case "return_message":
                            sReturnMessage = Child.InnerText;
                            break;
                    }
                }
                if (FirstTime)
                {
                    xml.File = new StreamWriter(gmdlMain.SystemDir + "LTMUnit.xml");
                    xml.AddVersion();
                    xml.AddXSL("Query" + Path.DirectorySeparatorChar + "LTMUnit.xsl");
                    xml.AddLevel("Units");
                    FirstTime = false;
                }
                xml.Add(nTable.OuterXml);
            }
            xml.Close();
        }
        /// <summary>
        /// Same as CheckLoad, but writes LTMSerial.xml with the LTMSerial.xsl stylesheet and a
        /// Serials level.
        /// </summary>
        private void CheckSerial(XmlNode DataSet)
        {
            bool FirstTime = true;
            gclsXML xml = new gclsXML();
            foreach (XmlNode nTable in DataSet.ChildNodes)
            {
                foreach (XmlNode Child in nTable.ChildNodes)
                {
                    switch (Child.Name)
                    {
                        case "error_status":
                            bStatus = (Child.InnerText == "0");
                            break;
                        case "return_message":
                            sReturnMessage = Child.InnerText;
                            break;
                    }
                }
                if (FirstTime)
                {
                    xml.File = new StreamWriter(gmdlMain.SystemDir + "LTMSerial.xml");
                    xml.AddVersion();
                    xml.AddXSL("Query" + Path.DirectorySeparatorChar + "LTMSerial.xsl");
                    xml.AddLevel("Serials");
                    FirstTime = false;
                }
                xml.Add(nTable.OuterXml);
            }
            xml.Close();
        }
    }
}
