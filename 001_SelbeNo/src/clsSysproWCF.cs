/*
 * Connects the program to its business-object server through a SOAP 1.1 WCF client, implementing
 * clsSysproBase's logon, query, add, post, fetch, build, update, scale and trigger calls. Setting
 * Server builds the client, and Logon then stores the session ID in sUserID, which most calls
 * pass. String replies go through CheckForException. It turns an "<exception>" wrapper or a
 * leading ERROR into sErrorString and an empty result, so callers check both the returned string
 * and the error field. The server version is fetched once and cached to choose between Post and
 * ExtendedPost until Reset clears it. Fetch, Build and Update check logon first and call
 * CheckLogoff afterwards.
 */
using System;
using System.Text;
using SelbeNo;
using SelbeNo.Microsoft.Tools.ServiceModel;

using System.ServiceModel;
using System.ServiceModel.Channels;

using System.Windows.Forms;

namespace SelbeNo {
    public class clsSysproWCF : clsSysproBase {
        /// <summary>
        /// Created by the Server setter; every service call goes through it, so Server must be set
        /// before any other member is used.
        /// </summary>
        private VelnoviaWCFLibraryClient VelnoviaService = null;

        private string sVersion = null;
        private Version tVersion = null;
        /// <summary>
        /// Asked of the service once, then cached. If the Version call throws, sVersion stays null
        /// and the next read asks again. If the reply does not parse, 0.1 is cached, so posts use
        /// plain Post until Reset.
        /// </summary>
        private Version vVersion {
            get {
                if (sVersion == null) {
                    try {
                        sVersion = VelnoviaService.Version();
                        tVersion = new Version(sVersion);
                    } catch {
                        tVersion = new Version("0.1");
                    }
                }
                return tVersion;
            }
        }

        /// <summary>
        /// Lowest server version that receives ExtendedPost with device details.
        /// </summary>
        private Version Version2_3 = new Version("2.3");
        private Version Version2_6 = new Version("2.6");

        public clsSysproWCF():base() {
            VelnoviaWCF = true;
        }
        /// <summary>
        /// Clears the cached version so the next post asks the server again.
        /// </summary>
        public override void Reset() {
            sVersion = null;
            tVersion = null;
        }
        public override string Server {
            set {
                sServer = value;
                // An empty value keeps the existing client; any failure while building the client
                // empties sServer.
                if (sServer.Length > 0) {
                    try {
                        if (VelnoviaService != null) VelnoviaService = null;

                        // No separator is added, so the server value must end with its own "/" for
                        // the path to end in /SOAP.
                        string URL = sServer + "SOAP";
                        EndpointAddress newAddress = new EndpointAddress(URL);
                        CustomBinding binding = null;

                        // SOAP 1.1 text in UTF-8 over HTTP; the size limits are raised to
                        // int.MaxValue so replies above the WCF default of 64 KB are accepted.
                        binding = new CustomBinding();
                        TextMessageEncodingBindingElement textBindingElement = new TextMessageEncodingBindingElement();
                        textBindingElement.MessageVersion = MessageVersion.Soap11;
                        textBindingElement.WriteEncoding = Encoding.UTF8;
                        binding.Elements.Add(textBindingElement);
                        HttpTransportBindingElement httpBinding = new HttpTransportBindingElement();
                        httpBinding.MaxReceivedMessageSize = int.MaxValue;
                        httpBinding.MaxBufferSize = int.MaxValue;
                        httpBinding.MaxBufferPoolSize = int.MaxValue;

                        binding.Elements.Add(httpBinding);

                        VelnoviaService = new VelnoviaWCFLibraryClient(binding, newAddress);
                    } catch {
                        sServer = string.Empty;
                    }
                }
            }
            get {
                return sServer;
            }
        }

        public override bool Logon() {  //  Login using a specified Operator and Company
            sErrorString = string.Empty;
            sUserID = string.Empty;
            bLogon = false;

            // Only instance "1" maps to an enum value; other non-zero values leave eInstance as it
            // was.
            if (GlobalInfo.gblInstance != "0") {
                switch (GlobalInfo.gblInstance) {
                    case "1":
                        eInstance = Utility.Instance.EncoreInstance_1;
                        break;
                }
            }
            // bInProcess marks a server call as in progress for the duration of the logon.
            bInProcess = true;

            try {
                // A reply that CheckForException treats as an error gives an empty ID, so bLogon
                // stays false and sErrorString holds the server's text.
                sUserID = CheckForException(VelnoviaService.Logon(sOperator, sOperatorPassword,
                    sCompanyID, sCompanyPassword, (Language)eLanguage, (LogDetail)elogDetail, 
                    (Instance) eInstance, LogonXMLIn()));
                bLogon = (sUserID.Length > 0);
            } catch (CFFaultException err) {
                sErrorString = err.Message;
            } catch (TimeoutException err) {  // Connection timed out
                sErrorString = "Server did not respond. Logon timed out.";
            } catch (Exception err) {
                sErrorString = err.Message;
            }

            bInProcess = false;

            return bLogon;
        }
        public override void Logoff() {   //  Log off and release my session
            // Without a session there is nothing to release.
            if (sUserID.Length == 0) {
                return;
            }
            
            try {
                VelnoviaService.Logoff(sUserID);
            } catch (CFFaultException err) {
                sErrorString = err.Message;
            }
            // The session is dropped locally even if the server faulted, so the next Logon starts
            // fresh.
            sUserID = string.Empty;
            bLogon = false;
        }
        public override string DoQuery(string BO, string XMLIn) {  //  Run a Query on the Business Object
            try {
                // An empty reply with no error text is logged with its inputs so it can be traced.
                sQueryResult = CheckForException(VelnoviaService.Query(sUserID, BO, XMLIn));
                if (string.IsNullOrEmpty(sQueryResult) && string.IsNullOrEmpty(sErrorString)) {
                    gmdlUtility.WriteLog("DoQuery EMPTY Result ");
                    gmdlUtility.WriteLog("DoQuery BO: " + BO);
                    gmdlUtility.WriteLog("DoQuery XMLIn: " + XMLIn);
                }
            } catch (CFFaultException err) {
                ProcessError(err);
            }
            return sQueryResult;
        }
        public override string DoQueryRegCheck(string BO, string XMLIn) {  //  Run a Query on the Business Object
            // Uses its own error field so a registration check does not overwrite sErrorString,
            // except on timeout. Any other exception is swallowed and an empty string returned.
            string sQuery = string.Empty;
            try {
                sQuery = CheckForExceptionRegCheck(VelnoviaService.Query(sUserID, BO, XMLIn));
                if (string.IsNullOrEmpty(sQuery) && string.IsNullOrEmpty(sErrorStringRegCheck)) {
                    gmdlUtility.WriteLog("DoQueryRegCheck EMPTY Result ");
                    gmdlUtility.WriteLog("DoQueryRegCheck BO: " + BO);
                    gmdlUtility.WriteLog("DoQueryRegCheck XMLIn: " + XMLIn);
                }
            } catch (TimeoutException err) {  // Connection timed out
                sErrorString = "Server did not respond. Check registration timed out.";
            } catch (Exception err) {
            }
            return sQuery;
        }
        public override string DoAdd(string BO, string XMLParameters, string XMLIn) {  //  Add we need to build the Object first
            try {
                sAddResult = CheckForException(VelnoviaService.Add(sUserID, BO, XMLParameters, XMLIn));
                if (string.IsNullOrEmpty(sAddResult) && string.IsNullOrEmpty(sErrorString)) {
                    gmdlUtility.WriteLog("DoAdd EMPTY Result ");
                    gmdlUtility.WriteLog("DoAdd BO: " + BO);
                    gmdlUtility.WriteLog("DoAdd XMLParameters: " + XMLParameters);
                    gmdlUtility.WriteLog("DoAdd XMLIn: " + XMLIn);
                }
            } catch (CFFaultException err) {
                ProcessError(err);
            }
            return sAddResult;
        }
        public override string DoPost(string BO, string XMLParameters, string XMLIn) {  //  Post a Transaction
            try {

                // Example: a server reporting 2.6 gets ExtendedPost with DeviceDetails; one
                // reporting 2.2, or an unparsable version cached as 0.1, gets plain Post.
                if (vVersion >= Version2_3) {
                    sPostResult = CheckForException(VelnoviaService.ExtendedPost(sUserID, BO, XMLParameters, XMLIn, DeviceDetails()));
                } else {
                    sPostResult = CheckForException(VelnoviaService.Post(sUserID, BO, XMLParameters, XMLIn));
                }

                if (string.IsNullOrEmpty(sPostResult) && string.IsNullOrEmpty(sErrorString)) {
                    gmdlUtility.WriteLog("DoPost EMPTY Result ");
                    gmdlUtility.WriteLog("DoPost BO: " + BO);
                    gmdlUtility.WriteLog("DoPost XMLParameters: " + XMLParameters);
                    gmdlUtility.WriteLog("DoPost XMLIn: " + XMLIn);
                }
            } catch (CFFaultException err) {
                ProcessError(err);
            }
            // Any error text, including text taken from the reply by CheckForException, is logged
            // with the inputs.
            if (!string.IsNullOrEmpty(sErrorString)) {
                gmdlUtility.WriteLog("DoPost sErrorString: " + sErrorString);
                gmdlUtility.WriteLog("DoPost BO: " + BO);
                gmdlUtility.WriteLog("DoPost XMLParameters: " + XMLParameters);
                gmdlUtility.WriteLog("DoPost XMLIn: " + XMLIn);
            }
            return sPostResult;
        }
        public override string DoQueuedPost(string BO, string XMLParameters, string XMLIn) {  //  Post a Transaction
            try {
                // Sends sLoginDetails rather than the sUserID session that the other calls use.
                sPostResult = CheckForException(VelnoviaService.QueuePost(sLoginDetails, BO, XMLParameters, XMLIn));

                if (string.IsNullOrEmpty(sPostResult) && string.IsNullOrEmpty(sErrorString)) {
                    gmdlUtility.WriteLog("DoQueuedPost EMPTY Result ");
                    gmdlUtility.WriteLog("DoQueuedPost BO: " + BO);
                    gmdlUtility.WriteLog("DoQueuedPost XMLParameters: " + XMLParameters);
                    gmdlUtility.WriteLog("DoQueuedPost XMLIn: " + XMLIn);
                }
            } catch (CFFaultException err) {
                ProcessError(err);
            }
            return sPostResult;
        }
        public override string DoQueuedCheck(string QueueID) {
            try {
                // Checks a queued post by its ID. A timeout gets its own message; exceptions other
                // than faults and timeouts reach the caller.
                sPostResult = CheckForException(VelnoviaService.QueueCheck(QueueID));

                if (string.IsNullOrEmpty(sPostResult) && string.IsNullOrEmpty(sErrorString)) {
                    gmdlUtility.WriteLog("DoQueuedCheck EMPTY Result ");
                    gmdlUtility.WriteLog("DoQueuedCheck QueueID: " + QueueID);
                }
            } catch (CFFaultException err) {
                ProcessError(err);
            } catch (TimeoutException err) {  // Connection timed out
                sErrorString = "Server did not respond. Queued check timed out.";
            } 
            return sPostResult;
        }

        public override string DoFetch(string XMLIn) {  //  Fetch data into an XML results string
            // Result and error are cleared first, so an empty return with empty sErrorString means
            // a blank reply; a failed CheckLogon returns empty early.
            sErrorString = string.Empty;
            sFetchResult = string.Empty;

            if (!CheckLogon()) return string.Empty;
            // bUserIDErr is reset before the call and bInProcess brackets it; CheckLogoff runs
            // afterwards, pairing with CheckLogon.
            bUserIDErr = false;
            bInProcess = true;
            try {
                sFetchResult = CheckForException(VelnoviaService.Fetch(sUserID, XMLIn));
                if (string.IsNullOrEmpty(sFetchResult) && string.IsNullOrEmpty(sErrorString)) {
                    gmdlUtility.WriteLog("DoFetch EMPTY Result ");
                    gmdlUtility.WriteLog("DoFetch XMLIn: " + XMLIn);
                }
            } catch (CFFaultException err) {
                ProcessError(err);
            }
            bInProcess = false;

            CheckLogoff();

            return sFetchResult;
        }
        public override string DoBuild(string BO, string XMLParameters) {
            // Same sequence as DoFetch: clear the result and error, check logon, make the call,
            // then call CheckLogoff.
            sBuildResult = string.Empty;
            sErrorString = string.Empty;

            if (!CheckLogon()) return string.Empty;

            bUserIDErr = false;
            bInProcess = true;
            try {

                sBuildResult = CheckForException(VelnoviaService.Build(sUserID, BO, XMLParameters));
                if (string.IsNullOrEmpty(sBuildResult) && string.IsNullOrEmpty(sErrorString)) {
                    gmdlUtility.WriteLog("DoBuild EMPTY Result ");
                    gmdlUtility.WriteLog("DoBuild BO: " + BO);
                    gmdlUtility.WriteLog("DoBuild XMLParameters: " + XMLParameters);
                }

            } catch (CFFaultException err) {
                ProcessError(err);
            }
            bInProcess = false; 
            
            CheckLogoff();
            
            return sBuildResult;
        }

        public override string DoUpdate(string BO, string XMLParameters, string XMLIn) {
            // Follows the DoFetch sequence, sending parameters and input to Update.
            sUpdateResult = string.Empty;
            sErrorString = string.Empty;

            if (!CheckLogon()) return string.Empty;

            bUserIDErr = false;
            bInProcess = true;
            try {
                sUpdateResult = CheckForException(VelnoviaService.Update(sUserID, BO, XMLParameters, XMLIn));
                if (string.IsNullOrEmpty(sUpdateResult) && string.IsNullOrEmpty(sErrorString)) {
                    gmdlUtility.WriteLog("DoUpdate EMPTY Result ");
                    gmdlUtility.WriteLog("DoUpdate BO: " + BO);
                    gmdlUtility.WriteLog("DoUpdate XMLParameters: " + XMLParameters);
                    gmdlUtility.WriteLog("DoUpdate XMLIn: " + XMLIn);
                }
            } catch (CFFaultException err) {
                ProcessError(err);
            }
            bInProcess = false; 
            
            CheckLogoff();
            
            return sUpdateResult;
        }
        public override decimal Weight(string ScaleName) {  //  Return a scale weight
            decimal iWeight = 0;
            try {
                // A fault gives a weight of 0, the same value as an empty scale.
                iWeight = VelnoviaService.Weight(ScaleName);
            } catch (CFFaultException err) {
                ProcessError(err);
                iWeight = 0;
            }
            return iWeight;
        }

        public override void ClearScale(string ScaleName) {
            try {
                VelnoviaService.ClearScale(ScaleName);
            } catch (CFFaultException err) {
                ProcessError(err);
            }
        }
        public override int Scale(string ScaleName) {  //  Return a scale Status/Weight
            // The one-argument form passes a weight of 0.
            return Scale(ScaleName, 0);
        }
        public override int Scale(string ScaleName, decimal Weight) {  //  Return a scale Status/Weight
            int iStatus = 0;
            try {
                iStatus = VelnoviaService.Scale(ScaleName, Weight);

                iStatus = VelnoviaService.Scale(ScaleName, Weight);
            } catch (CFFaultException err) {
                ProcessError(err);
                iStatus = 0;
            }
            return iStatus;
        }
        public override string CheckTrigger(string TriggerCode) {
            string sTrigger = string.Empty;
            try {
                // A fault returns an empty trigger string.
                sTrigger = VelnoviaService.CheckTrigger(TriggerCode);
            } catch (CFFaultException err) {
                ProcessError(err);
                sTrigger = string.Empty;
            }
            return sTrigger;
        }
        /// <summary>
        /// Example: "&lt;exception&gt;Bad ID&lt;/exception&gt;" is 29 characters, and Substring(11,
        /// 29 - 23) skips the 11-character opening tag and leaves off the 12-character closing tag,
        /// giving "Bad ID". A reply starting with ERROR in any letter case is kept whole as the
        /// error. Null and error replies both return empty.
        /// </summary>
        private string CheckForException(string Info) {
            if (Info == null) {
                return string.Empty;
            }

            if (Info.StartsWith("<exception>")) {
                sErrorString = Info.Substring(11, Info.Length - 23);
                return string.Empty;
            }
            if (Info.ToUpper().StartsWith("ERROR")) {
                sErrorString = Info;
                return string.Empty;
            }
            return Info;
        }
        /// <summary>
        /// Same rules as CheckForException, but the error goes to sErrorStringRegCheck, which is
        /// also cleared on a good reply.
        /// </summary>
        private string CheckForExceptionRegCheck(string Info) {
            if (Info == null) {
                return string.Empty;
            }

            if (Info.StartsWith("<exception>")) {
                sErrorStringRegCheck = Info.Substring(11, Info.Length - 23);
                return string.Empty;
            }
            if (Info.ToUpper().StartsWith("ERROR")) {
                sErrorStringRegCheck = Info;
                return string.Empty;
            }
            sErrorStringRegCheck = string.Empty;
            return Info;
        }


        /// <summary>
        /// Static, so one cached DeviceDetails document is shared by all instances. It is rebuilt
        /// only when absent or when TraceIDReset is set, so Employee and TraceID are the values
        /// from the last rebuild.
        /// </summary>
        private static gclsXML dd;
        private string DeviceDetails() {
            if (dd == null || TraceIDReset) {
                dd = new gclsXML("DeviceDetails", true);
                dd.AddTag("Employee", GlobalInfo.Info.Employee);
                dd.AddTag("TraceID", TraceID);
                dd.Close();
                // Cleared so later posts reuse the cached XML until TraceIDReset is set again.
                TraceIDReset = false;
            }
            return dd.XMLString;
        }
    }
}
