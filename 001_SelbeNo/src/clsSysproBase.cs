// clsSysproBase - BASE CLASS FOR VELNOVIA HANDHELD
// ==============================================

using System;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Web.Services.Protocols;
using System.Net;
using SelbeNo.Utility;

namespace SelbeNo
{
    /// <summary>
    /// Abstract base for server access: the public Query, Post, QueuedPost and Add wrappers reset
    /// the error state, store the request in sBO and sXML, run CheckLogon (network, automatic
    /// logon, periodic registration check), call the matching abstract Do method that a subclass
    /// supplies, then save demo output and history and call CheckLogoff. Build, Update and Fetch
    /// call their Do method directly, without the logon, tracking and error-reset steps. The fields
    /// are shared mutable state, so one instance handles one request at a time.
    /// </summary>
    public abstract class clsSysproBase
    {

        /// <summary>
        /// Standard Base64 alphabet with '=' appended at index 64, so DecodeBytes can find a
        /// padding character by its index and treat it as zero.
        /// </summary>
        private const string BASE64_TABLE =
            "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/=";

        protected string sServer = string.Empty;
        protected string sOperator = string.Empty;
        protected string sOperatorPassword = string.Empty;
        protected string sCompanyID = string.Empty;
        protected string sCompanyPassword = string.Empty;
        protected string sErrorType = string.Empty;
        protected string sErrorLong = string.Empty;
        protected string sErrorString = string.Empty;
        protected string sErrorStringRegCheck = string.Empty;
        protected string sUserID = string.Empty;
        protected string sLoginDetails = string.Empty;
        /// <summary>
        /// When false, RegistrationCheck returns true at once without counting down.
        /// </summary>
        protected bool bRegistrationCheck = true;
        /// <summary>
        /// Number of registration-checked requests between two server checks; RegistrationCheck
        /// reloads iRegCheck from it after a successful check.
        /// </summary>
        protected int iRegRecheck = 20;
        protected bool bProduction = true;
        /// <summary>
        /// Set true at the start of each server registration evaluation and false only when that
        /// evaluation fails.
        /// </summary>
        public bool ValidRegistration = true;
        protected string TraceID = string.Empty;

        protected bool bBuildToPost;
        protected bool bEmbedded;
        protected bool bWCF;
        protected SelbeNo.Utility.Language eLanguage;
        protected SelbeNo.Utility.LogDetail elogDetail;
        protected SelbeNo.Utility.Instance eInstance;
        protected bool bErrorSevere;
        protected bool bLogon;
        /// <summary>
        /// True only when the current CheckLogonDetailed call performed the logon itself;
        /// CheckLogoff closes only sessions opened this way.
        /// </summary>
        protected bool bAutoLogon;
        protected bool bStayConnected;
        /// <summary>
        /// One-shot flag set by RegistrationCheck; the next CheckLogoff clears it and skips the
        /// logoff.
        /// </summary>
        protected bool bSkipLogoff;
        protected string sQueryResult;
        protected string sPostResult;
        protected string sAddResult;
        protected string sBuildResult;
        protected string sFetchResult;
        protected string sUpdateResult;
        protected bool bInProcess;
        protected bool bErrProcess;
        protected bool bUserIDErr;
        protected bool bRetry;
        protected int iSignal;
        protected bool bTracking;
        /// <summary>
        /// Business object of the current request; SetForTracking can replace it with the tracking
        /// object, and the Do calls read it after that replacement.
        /// </summary>
        protected string sBO;
        protected string sXML;
        protected string sGUID;
        /// <summary>
        /// Countdown toward the next server registration check; its default of 0 makes the first
        /// checked request contact the server.
        /// </summary>
        protected int iRegCheck;
        protected bool TraceIDReset;

        public clsSysproBase()
        {

        }

        /// <summary>
        /// Sets a fresh GUID string as the trace identifier and raises TraceIDReset so code reading
        /// the flag sees the change.
        /// </summary>
        public void SetTraceID()
        {
            this.TraceID = Guid.NewGuid().ToString();
            this.TraceIDReset = true;
        }

        /// <summary>
        /// Raises TraceIDReset as SetTraceID does, so clearing the identifier also shows up as a
        /// change.
        /// </summary>
        public void ClearTraceID()
        {
            this.TraceID = string.Empty;
            this.TraceIDReset = true;
        }

        public abstract bool Logon();
        public abstract void Logoff();
        public abstract string DoQuery(string BO, string XMLIn);
        public abstract string DoQueryRegCheck(string BO, string XMLIn);
        public abstract string DoPost(string BO, string XMLParameters, string XMLIn);
        public abstract string DoQueuedPost(string BO, string XMLParameters,
                                            string XMLIn);
        public abstract string DoQueuedCheck(string QueueID);
        public abstract string DoFetch(string XMLIn);
        public abstract string DoBuild(string BO, string XMLParameters);
        public abstract string DoUpdate(string BO, string XMLParameters, string XMLIn);
        public abstract string DoAdd(string BO, string XMLParameters, string XMLIn);

        public abstract string Server { set; get; }
        /// <summary>
        /// True when a server value has been stored in sServer; null and empty both count as not
        /// set.
        /// </summary>
        public virtual bool ServerSet { get { return !string.IsNullOrEmpty(this.sServer); } }

        public virtual void Reset()
        {
        }

        /// <summary>
        /// Default when the subclass has no scale support: always reports a weight of zero.
        /// </summary>
        public virtual decimal Weight(string ScaleCode)
        {
            return 0.0M;
        }

        /// <summary>
        /// Passes a weight of zero to the two-argument overload, so a subclass only has to override
        /// that one.
        /// </summary>
        public virtual int Scale(string ScaleCode)
        {
            return this.Scale(ScaleCode, 0.0M);
        }

        public virtual int Scale(string ScaleCode, decimal Weight)
        {
            return 0;
        }

        public virtual void ClearScale(string ScaleCode)
        {
        }

        public virtual string CheckTrigger(string TriggerCode)
        {
            return string.Empty;
        }

        /// <summary>
        /// Rewrites the pending request into a HandheldTracking envelope sent to the EDIBOT object.
        /// The request XML in sXML goes into Details without escaping, so it stays nested XML. The
        /// device user name and employee are escaped, but the object name and method are not.
        /// Requests to EDITSS are sent unchanged. For example, a Query to object X with XML
        /// &lt;a/&gt; becomes object EDIBOT with Details holding &lt;a/&gt; and Object X. sBO must
        /// be set before this is called.
        /// </summary>
        protected void SetForTracking(string Method)
        {
            string xml;

            if (sBO.Equals("EDITSS", StringComparison.OrdinalIgnoreCase))
                return;

            // A new GUID per tracked call identifies this tracking record.
            sGUID = Guid.NewGuid().ToString();

            xml = "<HandheldTracking>";

            xml = xml + "<GUID>" + sGUID + "</GUID>";
            xml = xml + "<Handheld>" + this.EncodeXML(gmdlUtility.DeviceUserName) + "</Handheld>";
            // The Employee element is added only when an employee is recorded.
            if (GlobalInfo.Info.Employee.Length > 0)
                xml = xml + "<Employee>" + this.EncodeXML(GlobalInfo.Info.Employee) + "</Employee>";

            xml = xml + "<Object>" + this.sBO + "</Object>";
            xml = xml + "<Method>" + Method + "</Method>";
            xml = xml + "<Details>" + this.sXML + "</Details>";

            xml = xml + "</HandheldTracking>";

            this.sBO = "EDIBOT";
            this.sXML = xml;
        }

        /// <summary>
        /// Turns the five predefined XML entities back into characters. An empty string is returned
        /// as is.
        /// </summary>
        public string DecodeXML(string XMLIn)
        {
            string StringOut = null;
            if (XMLIn.Length == 0) {
                return XMLIn;
            }
            // "&amp;" is decoded last, so "&amp;lt;" becomes the literal "&lt;" and not "<".
            StringOut = XMLIn.Replace("&apos;", "'").Replace("&quot;", "\"").Replace("&gt;", ">").Replace("&lt;", "<").Replace("&amp;", "&");
            return (StringOut);
        }

        /// <summary>
        /// Escapes the five XML special characters. The ampersand must be replaced first; otherwise
        /// the '&amp;' in the entities added later would be escaped again, turning "a&lt;b" into
        /// "a&amp;amp;lt;b" instead of "a&amp;lt;b".
        /// </summary>
        private string EncodeXML(string XMLIn)
        {
            string StringOut = null;
            StringOut = XMLIn.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
            return (StringOut);
        }

        /// <summary>
        /// Decodes one four-character Base64 group, passed as byte character codes, into three
        /// bytes. Each character is mapped to its 6-bit index, and the 24 bits are regrouped as
        /// 8+8+8. For "TWFu" the indices are 19, 22, 5 and 46: Byte1 = 19*4 + 22/16 = 77, Byte2 =
        /// (22%16)*16 + 5/4 = 97, Byte3 = (5%4)*64 + 46 = 110, giving "Man".
        /// </summary>
        public void DecodeBytes(byte iByte1, byte iByte2, byte iByte3, byte iByte4, ref byte Byte1, ref byte Byte2, ref byte Byte3)
        {
            byte Byte4 = 0;

            Byte1 = (byte)(BASE64_TABLE.IndexOf((char)iByte1));
            Byte2 = (byte)(BASE64_TABLE.IndexOf((char)iByte2));
            Byte3 = (byte)(BASE64_TABLE.IndexOf((char)iByte3));
            Byte4 = (byte)(BASE64_TABLE.IndexOf((char)iByte4));
            // A padding '=' has index 64 in the table; it is zeroed so the padded group
            // contributes no bits.
            if (Byte3 == 64)
            {
                Byte3 = 0;
            }
            if (Byte4 == 64)
            {
                Byte4 = 0;
            }
            // The (byte) casts keep each product to eight bits before the next index's high bits
            // are added.
            Byte1 = (byte)((byte)(Byte1 * 4) + Byte2 / 16);
            Byte2 = (byte)((byte)((byte)(Byte2 % 16) * 16) + Byte3 / 4);
            Byte3 = (byte)((byte)((byte)(Byte3 % 4) * 64) + Byte4);
        }

        /// <summary>
        /// Same regrouping as the byte overload, but it reads the first four characters of a
        /// string. Chars must be at least four characters long, or Substring throws.
        /// </summary>
        public void DecodeBytes(string Chars, ref byte Byte1, ref byte Byte2, ref byte Byte3)
        {
            byte Byte4 = 0;

            Byte1 = (byte)(BASE64_TABLE.IndexOf(Chars.Substring(0, 1)));
            Byte2 = (byte)(BASE64_TABLE.IndexOf(Chars.Substring(1, 1)));
            Byte3 = (byte)(BASE64_TABLE.IndexOf(Chars.Substring(2, 1)));
            Byte4 = (byte)(BASE64_TABLE.IndexOf(Chars.Substring(3, 1)));

            if (Byte3 == 64)
                Byte3 = 0;

            if (Byte4 == 64)
                Byte4 = 0;

            Byte1 = (byte)((byte)(Byte1 * 4) + (Byte2 / 16));
            Byte2 = (byte)(((byte)((Byte2 % 16) * 16)) + (Byte3 / 4));
            Byte3 = (byte)(((byte)((Byte3 % 4) * 64)) + Byte4);
        }

        /// <summary>
        /// Decodes standard Base64 text and returns it as an ASCII string. Checksum is reset and
        /// then receives the sum of all decoded byte values; "QUI=" decodes to bytes 65 and 66,
        /// giving "AB" and a checksum of 131. Input that is not valid Base64 makes
        /// Convert.FromBase64String throw.
        /// </summary>
        public string Base64_Decode(string sSource, ref int Checksum)
        {
            Checksum = 0;
            byte[] tmpBase64DecodeData = Convert.FromBase64String(sSource);
            for (int n = 0; n <= (tmpBase64DecodeData.Length - 1); n++)
                Checksum = Checksum + ((int)tmpBase64DecodeData[n]);

            return System.Text.Encoding.ASCII.GetString(tmpBase64DecodeData, 0, tmpBase64DecodeData.Length);
        }

        public string Base64_Encode(byte[] sSource)
        {
            return System.Convert.ToBase64String(sSource);
        }

        /// <summary>
        /// Text is first turned into bytes with ASCII encoding, so this suits plain ASCII input.
        /// </summary>
        public string Base64_Encode(string sSource)
        {
            byte[] tmpBase64EncodeData = System.Text.Encoding.ASCII.GetBytes(sSource);
            return System.Convert.ToBase64String(tmpBase64EncodeData);
        }

        public bool Production
        {
            get { return this.bProduction; }
        }

        public string UserID
        {
            get { return this.sUserID; }
        }

        /// <summary>
        /// Write-only; embedded mode stops CheckLogoff from logging off and adds a product element
        /// to LogonXMLIn.
        /// </summary>
        public bool Embedded
        {
            set { this.bEmbedded = value; }
        }

        public bool VelnoviaWCF
        {
            get { return this.bWCF; }
            set { this.bWCF = value; }
        }

        /// <summary>
        /// Each set forces Logoff, even when the value is unchanged, so the next request logs on
        /// again with the new value.
        /// </summary>
        public string OperatorCode
        {
            set
            {
                this.sOperator = value;
                this.Logoff();
            }
            get { return this.sOperator; }
        }

        public string OperatorPassword
        {
            set
            {
                this.sOperatorPassword = value;
                this.Logoff();
            }
            get { return this.sOperatorPassword; }
        }

        /// <summary>
        /// Unlike the other credential setters, this one logs off only when the company actually
        /// changes, and it does so before the new value is stored.
        /// </summary>
        public string CompanyID
        {
            set
            {
                if (value != this.sCompanyID) {
                    this.Logoff();
                }
                this.sCompanyID = value;
            }
            get { return this.sCompanyID; }
        }

        public string CompanyPassword
        {
            set
            {
                this.sCompanyPassword = value;
                this.Logoff();
            }
            get { return this.sCompanyPassword; }
        }

        /// <summary>
        /// Minimum signal strength that CheckNetwork requires; 0 turns the network checks off.
        /// </summary>
        public int Signal
        {
            set { this.iSignal = value; }
            get { return this.iSignal; }
        }

        public bool Tracking
        {
            set { this.bTracking = value; }
            get { return this.bTracking; }
        }

        public bool LogonStatus
        {
            get { return this.bLogon; }
        }

        /// <summary>
        /// Based only on sErrorString; failures recorded in sErrorStringRegCheck do not make this
        /// true.
        /// </summary>
        public bool ErrorExists
        {
            get { return this.sErrorString.Length > 0; }
        }

        public string ErrorString
        {
            get { return this.sErrorString; }
        }

        public bool SevereError
        {
            get { return (this.bErrorSevere); }
        }

        /// <summary>
        /// The setter runs CheckLogoff at once, so setting false after an automatic logon can close
        /// that session straight away.
        /// </summary>
        public bool StayConnected
        {
            set
            {
                this.bStayConnected = value;
                this.CheckLogoff();
            }
            get { return this.bStayConnected; }
        }

        public bool BuildToPost
        {
            set { this.bBuildToPost = value; }
            get { return this.bBuildToPost; }
        }

        public string ExtractError()
        {
            return this.ExtractError(string.Empty);
        }

        /// <summary>
        /// Cuts a readable message out of sErrorString. Only whether SearchString is empty matters;
        /// its text is never searched for. With a non-empty value, the result runs from the last
        /// "Exception:" to the last " at ". With an empty value, the result starts a fixed 26
        /// characters after the last "COMException (" and ends at the last " at ". Each cut needs
        /// its marker after position 0 and before " at "; otherwise the text is left as it was.
        /// </summary>
        public string ExtractError(string SearchString)
        {
            int i;
            int j;
            string ErrorPart = string.Empty;
            string sError = this.sErrorString;

            if (SearchString.Length > 0) {
                ErrorPart = "Exception:";
            }
            i = this.sErrorString.LastIndexOf(ErrorPart);
            j = this.sErrorString.LastIndexOf(" at ");
            if ((i > 0) && (j > 0) && (i < j)) {
                sError = sError.Substring(i, j - i).Trim();
            }
            if (SearchString.Length == 0) {
                i = this.sErrorString.LastIndexOf("COMException (");
                j = this.sErrorString.LastIndexOf(" at ");
                if ((i > 0) && (j > 0) && (i < j)) {
                    sError = sError.Substring(i + 26, j - i - 26).Trim();
                }
            }
            return sError;
        }

        /// <summary>
        /// Calls Query until it returns text or flags a severe error. iTry is checked after each
        /// call, so there are at most six attempts: the loop continues while iTry is 1 to 5 and
        /// stops after the sixth call. One history entry covers all attempts, from the first start
        /// to the last result.
        /// </summary>
        public string TryQuery(string BO, string XMLIn)
        {
            int iTry = 0;
            string XML = string.Empty;

            // History is written only when storing is enabled and a log object exists; the same
            // test guards the closing write.
            if (GlobalInfo.StoreHistory && (GlobalInfo.HistoryLog != null))
            {
                GlobalInfo.HistoryLog.Clear();
                GlobalInfo.HistoryLog.BO = BO;
                GlobalInfo.HistoryLog.XMLIn = XMLIn;
                GlobalInfo.HistoryLog.StartTime = DateTime.Now;
            }

            do {
                iTry += 1;
                XML = this.Query(BO, XMLIn);
            }
            while ((iTry <= 5) && ((XML.Length <= 0) && !this.bErrorSevere));

            if (GlobalInfo.StoreHistory && (GlobalInfo.HistoryLog != null))
            {
                GlobalInfo.HistoryLog.XMLOut = XML;
                GlobalInfo.HistoryLog.EndTime = DateTime.Now;
                GlobalInfo.HistoryLog.Add();
            }

            return XML;
        }

        /// <summary>
        /// Runs DoQuery on a worker thread and pumps Windows messages with Application.DoEvents
        /// until it finishes, so the UI keeps responding while the call blocks. It returns an empty
        /// string when CheckLogon fails, and otherwise whatever DoQuery returned.
        /// </summary>
        public string Query(string BO, string XMLIn)
        {
            this.sBO = BO;
            this.sXML = XMLIn;
            // The error state is cleared before CheckLogon, so a failure found during logon or
            // registration is not hidden by an earlier error.
            this.sErrorString = string.Empty;
            this.bErrorSevere = false;
            this.sQueryResult = string.Empty;

            if (!this.CheckLogon())
            {
                return string.Empty;
            }

            this.bUserIDErr = false;
            this.bInProcess = true;
            this.sQueryResult = string.Empty;

            // Tracking runs after the logon check and before the thread starts, so the worker
            // sends the rewritten sBO and sXML.
            if (this.bTracking)
                this.SetForTracking("Query");

            string tmpReturn = null;
            bool Finished = false;

            new System.Threading.Thread((delegate()
            {
                try
                {
                    tmpReturn = this.DoQuery(this.sBO, this.sXML);
                }
                finally
                { Finished = true; }
            })).Start();

            while (!Finished)
            {
                Application.DoEvents();
            }

            this.CheckDemo(this.sBO, tmpReturn);
            this.bInProcess = false;

            // Runs after bInProcess is cleared; it may log off a session that CheckLogon opened
            // automatically.
            this.CheckLogoff();

            return tmpReturn;
        }

        /// <summary>
        /// Posts with a placeholder &lt;Dummy&gt;&lt;/Dummy&gt; document as the body.
        /// </summary>
        public string Post(string BO, string XMLParameters)
        {
            return this.Post(BO, XMLParameters, "<Dummy></Dummy>");
        }

        /// <summary>
        /// Same threaded pattern as Query. XMLParameters travels through sXML, so tracking wraps
        /// the parameters, while XMLIn is passed to DoPost unchanged. The history entry keeps the
        /// original BO and parameters, not the tracking versions.
        /// </summary>
        public string Post(string BO, string XMLParameters, string XMLIn)
        {
            string tmpReturn = null;
            bool Finished = false;

            this.sBO = BO;
            this.sXML = XMLParameters;
            this.sErrorString = string.Empty;
            this.bErrorSevere = false;
            this.sPostResult = string.Empty;

            if (!this.CheckLogon())
            {
                return string.Empty;
            }

            this.bUserIDErr = false;
            this.bInProcess = true;
            if (this.bTracking)
                this.SetForTracking("Post");

            if (GlobalInfo.StoreHistory && (GlobalInfo.HistoryLog != null))
            {
                GlobalInfo.HistoryLog.Clear();
                GlobalInfo.HistoryLog.BO = BO;
                GlobalInfo.HistoryLog.XMLIn = XMLIn;
                GlobalInfo.HistoryLog.XMLParameters = XMLParameters;
                GlobalInfo.HistoryLog.StartTime = DateTime.Now;
            }

            new System.Threading.Thread((delegate()
            {
                try
                {
                    tmpReturn = this.DoPost(this.sBO, this.sXML, XMLIn);
                }
                finally
                { Finished = true; }
            })).Start();

            while (!Finished)
            {
                Application.DoEvents();
            }

            this.CheckDemo(this.sBO, tmpReturn);

            if (GlobalInfo.StoreHistory && (GlobalInfo.HistoryLog != null))
            {
                GlobalInfo.HistoryLog.XMLOut = tmpReturn;
                GlobalInfo.HistoryLog.EndTime = DateTime.Now;
                GlobalInfo.HistoryLog.Add();
            }

            this.bInProcess = false;
            this.CheckLogoff();

            return tmpReturn;
        }

        public string QueuedPost(string BO, string XMLParameters)
        {
            return this.QueuedPost(BO, XMLParameters, "<Dummy></Dummy>");
        }

        /// <summary>
        /// A synchronous counterpart of Post that calls DoQueuedPost on the calling thread. Before
        /// the call it builds sLoginDetails from the global operator and company settings plus
        /// LogonXMLIn, so the queued request can carry its own logon data. The tracking record is
        /// labelled "Post".
        /// </summary>
        public string QueuedPost(string BO, string XMLParameters, string XMLIn)
        {
            string ReturnString = null;

            this.sBO = BO;
            this.sXML = XMLParameters;
            this.sErrorString = string.Empty;
            this.bErrorSevere = false;
            this.sPostResult = string.Empty;

            if (!this.CheckLogon())
            {
                return string.Empty;
            }

            this.bUserIDErr = false;
            this.bInProcess = true;
            if (this.bTracking)
                this.SetForTracking("Post");

            if (GlobalInfo.StoreHistory && (GlobalInfo.HistoryLog != null))
            {
                GlobalInfo.HistoryLog.Clear();
                GlobalInfo.HistoryLog.BO = BO;
                GlobalInfo.HistoryLog.XMLIn = XMLIn;
                GlobalInfo.HistoryLog.XMLParameters = XMLParameters;
                GlobalInfo.HistoryLog.StartTime = DateTime.Now;
            }

            // The credentials come from GlobalInfo.Info, not from the OperatorCode and CompanyID
            // properties of this instance, and each value is XML-escaped.
            this.sLoginDetails = "<LoginDetails>";
            this.sLoginDetails = this.sLoginDetails + "<Operator>" + this.EncodeXML(GlobalInfo.Info.OperatorCode) + "</Operator>";
            this.sLoginDetails = this.sLoginDetails + "<OperatorPassword>" + this.EncodeXML(GlobalInfo.Info.OperatorPassword) + "</OperatorPassword>";
            this.sLoginDetails = this.sLoginDetails + "<Company>" + this.EncodeXML(GlobalInfo.Info.Company) + "</Company>";
            this.sLoginDetails = this.sLoginDetails + "<CompanyPassword>" + this.EncodeXML(GlobalInfo.Info.CompanyPassword) + "</CompanyPassword>";
            this.sLoginDetails = this.sLoginDetails + "<LoginXmlIn>" + this.LogonXMLIn() + "</LoginXmlIn>";
            this.sLoginDetails = this.sLoginDetails + "</LoginDetails>";

            ReturnString = this.DoQueuedPost(this.sBO, this.sXML, XMLIn);
            this.CheckDemo(this.sBO, ReturnString);
            if (GlobalInfo.StoreHistory && (GlobalInfo.HistoryLog != null))
            {
                GlobalInfo.HistoryLog.XMLOut = ReturnString;
                GlobalInfo.HistoryLog.EndTime = DateTime.Now;
                GlobalInfo.HistoryLog.Add();
            }
            this.bInProcess = false;
            this.CheckLogoff();

            return (ReturnString);
        }

        /// <summary>
        /// Passes the queue ID straight through, with no logon, demo or history handling.
        /// </summary>
        public string QueuedCheck(string QueueID)
        {
            string ReturnString = null;

            ReturnString = this.DoQueuedCheck(QueueID);

            return (ReturnString);
        }

        public string Add(string BO, string XMLParameters)
        {
            return this.Add(BO, XMLParameters, "<Dummy></Dummy>");
        }

        /// <summary>
        /// Passes BO and XMLParameters to DoAdd directly; tracking and history are not applied
        /// here.
        /// </summary>
        public string Add(string BO, string XMLParameters, string XMLIn)
        {
            string ReturnString = null;

            this.sBO = BO;
            this.sXML = XMLParameters;
            this.sErrorString = string.Empty;
            this.bErrorSevere = false;
            this.sAddResult = string.Empty;

            if (!this.CheckLogon())
            {
                return string.Empty;
            }

            this.bUserIDErr = false;
            this.bInProcess = true;

            ReturnString = this.DoAdd(BO, XMLParameters, XMLIn);
            this.CheckDemo(this.sBO, ReturnString);
            this.bInProcess = false;
            this.CheckLogoff();

            return (ReturnString);
        }

        /// <summary>
        /// Build, Update and Fetch skip CheckLogon, CheckLogoff and the error reset. Build and
        /// Update pass the stored sBO, not their BO argument, to CheckDemo.
        /// </summary>
        public string Build(string BO, string XMLParameters)
        {
            string ReturnString = null;

            ReturnString = this.DoBuild(BO, XMLParameters);
            this.CheckDemo(this.sBO, ReturnString);

            return (ReturnString);
        }

        public string Update(string BO, string XMLParameters)
        {
            return this.Update(BO, XMLParameters, "<Dummy></Dummy>");
        }

        public string Update(string BO, string XMLParameters, string XMLIn)
        {
            string ReturnString = null;

            ReturnString = this.DoUpdate(BO, XMLParameters, XMLIn);
            this.CheckDemo(this.sBO, ReturnString);

            return (ReturnString);
        }

        public string Fetch(string XMLin)
        {
            string ReturnString = null;

            ReturnString = this.DoFetch(XMLin);

            return (ReturnString);
        }

        /// <summary>
        /// Only in demo setup mode, saves the server response to a file named "Demo_" plus the
        /// object name, with an xml extension.
        /// </summary>
        private void CheckDemo(string BO, string XML)
        {
            if (GlobalInfo.gblDemo != GlobalInfo.Demo.Setup)
                return;

            gmdlSave.SaveToFile(XML, "Demo_" + BO, "xml");
        }

        /// <summary>
        /// True when CheckLogonDetailed reports no problem, meaning it returned an empty string.
        /// </summary>
        public bool CheckLogon()
        {
            return string.IsNullOrEmpty(this.CheckLogonDetailed());
        }

        /// <summary>
        /// Checks the network, logs on if no session is open, then runs the registration countdown.
        /// It returns an empty string on success or a short reason text on failure. bAutoLogon is
        /// cleared first and set only when this call opened the session, which is how CheckLogoff
        /// later knows whether to close it.
        /// </summary>
        public string CheckLogonDetailed()
        {
            if (!this.CheckNetwork())
            {
                return ("Network not availabe");
            }

            this.bAutoLogon = false;
            if (!this.bLogon)
            {
                this.Logon();
                if (this.bLogon)
                {
                    this.bAutoLogon = true;
                }
                else
                {
                    return ("Logon failed");
                }
            }

            if (!this.RegistrationCheck())
                return ("Registration check failed");

            return string.Empty;

        }

        /// <summary>
        /// Turns the checks back on. With Reset, the counter goes to 0 so the next checked request
        /// contacts the server (0 - 1 = -1, which is not above 0). Without Reset, the current
        /// countdown continues.
        /// </summary>
        public void EnableRegistrationCheck(bool Reset)
        {
            this.bRegistrationCheck = true;
            if (Reset)
                this.iRegCheck = 0;
        }

        public void EnableRegistrationCheck()
        {
            this.bRegistrationCheck = true;
            this.iRegCheck = 0;
        }

        /// <summary>
        /// Also loads the counter with iRegRecheck, so re-enabling without a reset waits a full
        /// cycle before the next server check.
        /// </summary>
        public void DisableRegistrationCheck()
        {
            this.bRegistrationCheck = false;
            this.iRegCheck = iRegRecheck;
        }

        /// <summary>
        /// Asks the server, through EDIGRC, whether this device is registered, but only when the
        /// countdown runs out. With iRegRecheck at 20, a success sets the counter to 20; the next
        /// 19 calls decrement it to 19 down to 1 and return true, and the 20th call reaches 0 and
        /// checks again. Demo mode and disabled checks return true without contacting the server.
        /// </summary>
        public bool RegistrationCheck()
        {
            string GUID;
            gclsXML XMLRequest;
            string[] Strings;
            string ReturnString;
            System.Xml.XmlDocument XMLReturn;
            System.Xml.XmlNode n;
            System.Xml.XmlNode x;
            string sError;
            string sReturnCode;
            string sSystemDate;
            string sSystemTime;
            string sForceUpdateDate;
            string sForceUpdateTime;
            string sDeviceName;
            string sDeviceComment;
            string sReturn;
            int Cnt;

            Cnt = 0;
            if (!this.bRegistrationCheck)
                return true;

            this.iRegCheck -= 1;
            if (this.iRegCheck > 0)
                return true;

            if (GlobalInfo.gblDemo == GlobalInfo.Demo.Yes)
                return true;

            // The fresh GUID goes into the request and into the hash check on the reply, so a
            // reply is accepted only for this request.
            GUID = Guid.NewGuid().ToString();
            XMLRequest = new gclsXML("RegistrationCheck", true);

            // The employee is sent only when employee verification is configured and the current
            // object is not EDISCE.
            if (this.sBO != "EDISCE" && GlobalInfo.Info.EmployeeCheck == gclsInfo.eEmployeeCheck.Verify)
                XMLRequest.AddTag("Employee", GlobalInfo.Info.Employee);

            XMLRequest.AddTag("Parameters", GlobalInfo.Info.FindInfoString("ParametersFrom"));
            XMLRequest.AddTag("SettingsUpdate", GlobalInfo.Info.FindInfoString("SettingsUpdate"));
            XMLRequest.AddDeviceInfo();
            XMLRequest.AddTag("Address", gmdlUtility.DeviceIPAddress);
            XMLRequest.AddTag("Company", this.CompanyID);

            // The release text is split at '(': the part before it is parsed as a date and sent as
            // yyyyMMdd, and the first character after '(', if there is one, becomes SubRelease.
            Strings = "October 29, 2025".Split('(');
            XMLRequest.AddTag("Release", Convert.ToDateTime(Strings[0]).ToString("yyyyMMdd"));
            if (Strings.GetLength(0) > 1)
                XMLRequest.AddTag("SubRelease", Strings[1].Substring(0, 1));

            XMLRequest.AddTag("Database", "SqlCE 3.5");
            XMLRequest.AddTag("ID", GUID);
            XMLRequest.Close();

            // Makes the next CheckLogoff skip its logoff, so the session used for this check stays
            // open for the request that triggered it.
            this.bSkipLogoff = true;

            ReturnString = this.DoQueryRegCheck("EDIGRC", XMLRequest.XMLString);
            if (string.IsNullOrEmpty(ReturnString))
            {
                this.sErrorStringRegCheck = "Unable to validate registration";
                this.bErrorSevere = true;
                return false;
            }

            XMLReturn = new System.Xml.XmlDocument();
            try
            {
                XMLReturn.Load(new StringReader(ReturnString));
            }
            catch (Exception ex)
            {
                // ProcessError resets bErrorSevere, so the severe flag and the specific message
                // are set after it.
                this.ProcessError(ex);
                this.sErrorStringRegCheck = "Unable to validate registration: " + ex.Message + ": " + ReturnString;
                this.bErrorSevere = true;
                return false;
            }

            // Starts as a failure; it is cleared only when a top-level RegistrationCheck element
            // is found, and a Message element inside it sets the error again.
            sError = "Unable to validate registration";
            sReturn = null;
            sReturnCode = string.Empty;
            sSystemDate = string.Empty;
            sSystemTime = string.Empty;
            sForceUpdateDate = string.Empty;
            sForceUpdateTime = string.Empty;
            sDeviceName = string.Empty;
            sDeviceComment = string.Empty;

            foreach (System.Xml.XmlNode XMLNode in XMLReturn.ChildNodes)
            {
                n = XMLNode;
                if (n.Name == "RegistrationCheck")
                {
                    sError = string.Empty;
                    foreach (System.Xml.XmlNode XMLNode1 in n.ChildNodes)
                    {
                        x = XMLNode1;
                        sReturn = x.InnerText;
                        switch (x.Name)
                        {
                            case "SystemDate":
                                sSystemDate = sReturn;
                                break;
                            case "SystemTime":
                                sSystemTime = sReturn;
                                break;
                            case "ReturnCode":
                                sReturnCode = sReturn;
                                break;
                            case "Employee":
                                break;
                            case "Message":
                                sError = sReturn;
                                break;
                            case "Name":
                                break;
                            case "Hash":
                                break;
                            case "Modules":
                                break;
                            case "Scale":
                                break;
                            case "Operation":
                                break;
                            case "OpMessage":
                                break;
                            case "DeviceName":
                                sDeviceName = sReturn;
                                break;
                            case "Comment":
                                sDeviceComment = sReturn;
                                break;
                            case "Note":
                                // Each Note is saved under the current OLE date plus a running
                                // count, so several notes in one reply get distinct keys.
                                GlobalInfo.Info.SaveInfoWithSub("Note", (DateTime.Now.ToOADate() + Cnt).ToString(), sReturn, true);
                                Cnt++;
                                break;
                            case "ForceUpdateDate":
                                GlobalInfo.Info.ForceUpdateDate = sReturn;
                                break;
                            case "ForceUpdateTime":
                                GlobalInfo.Info.ForceUpdateTime = sReturn;
                                break;
                        }
                    }
                }
            }

            ValidRegistration = true;

            if (string.IsNullOrEmpty(sError))
            {
                // The reply is valid only when the hash of the server's time and date, keyed by
                // the request GUID, matches the returned code.
                if (GlobalInfo.Info.CreateHashCode(sSystemTime + sSystemDate, GUID) != sReturnCode)
                    sError = "Invalid Registration";
            }

            // On failure the user sees a message box, the error is marked severe, and
            // ValidRegistration becomes false.
            if (!string.IsNullOrEmpty(sError))
            {
                Window.mBoxError(sError, "Registraton");
                this.bErrorSevere = true;
                this.sErrorStringRegCheck = string.Empty;
                this.ValidRegistration = false;
                return (false);
            }

            this.bProduction = true;
            // After a valid reply, the device clock is set from the server's date and time, and
            // the device name and comment are stored.
            gmdlUtility.SetHandheldDate(sSystemDate, sSystemTime);
            GlobalInfo.Info.DeviceName = sDeviceName;
            GlobalInfo.Info.DeviceComment = sDeviceComment;

            this.iRegCheck = this.iRegRecheck;
            return true;
        }

        /// <summary>
        /// Logs off only when CheckLogonDetailed opened the session itself and the instance is
        /// neither kept connected nor embedded. A pending bSkipLogoff is used up here instead.
        /// </summary>
        protected void CheckLogoff()
        {
            if (this.bSkipLogoff)
            {
                this.bSkipLogoff = false;
                return;
            }

            if (this.bAutoLogon && !this.bStayConnected && !this.bEmbedded)
            {
                this.Logoff();
            }
        }

        /// <summary>
        /// Builds the logon options: buildtopost is always Y, and a product element is added only
        /// in embedded mode, taken from the global setting or from a fixed code when that setting
        /// is empty.
        /// </summary>
        protected string LogonXMLIn()
        {
            string xml;

            xml = "<logon>";
            xml = xml + "<buildtopost>Y</buildtopost>";
            if (this.bEmbedded)
            {
                if (GlobalInfo.gblEmbedded.Length > 0)
                    xml = xml + "<product>" + GlobalInfo.gblEmbedded + "</product>";
                else
                    xml = xml + "<product>PRODUCT-ID-PLACEHOLDER</product>";
            }

            return xml + "</logon>";
        }

        /// <summary>
        /// With a zero threshold there is no check. With no signal, it first waits through
        /// WaitForNetwork. While the strength stays below the threshold, it keeps showing an
        /// OK/Cancel prompt, and Cancel reports failure.
        /// </summary>
        protected bool CheckNetwork()
        {
            if (this.iSignal == 0)
                return true;

            if (NetworkStatus.Strength() == 0 && !this.WaitForNetwork())
                return false;

            while (NetworkStatus.Strength() < this.iSignal)
            {
                DialogResult Result;

                Result = MessageBox.Show("Please move into network range", "Weak Signal (" + NetworkStatus.Signal().ToString() + ")", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                if (Result == DialogResult.Cancel)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Polls up to nine times, two seconds apart, while the signal strength is zero. It then
        /// always sleeps two more seconds, so the wait lasts at most about 20 seconds. The status
        /// message is saved and restored around the countdown. The method reports failure once
        /// Count reaches 10.
        /// </summary>
        protected bool WaitForNetwork()
        {
            int Count = 1;

            GlobalInfo.gblMessage.SaveMessage();
            while ((Count < 10) && (NetworkStatus.Strength() == 0))
            {
                GlobalInfo.gblMessage.Message = "Waiting for network (" + Count.ToString() + ")";
                System.Threading.Thread.Sleep(2000);
                Count += 1;
            }

            GlobalInfo.gblMessage.RestoreMessage();

            System.Threading.Thread.Sleep(2000);

            if (Count == 10)
            {
                this.sErrorString = "Network not available";
                this.bErrorSevere = true;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts an exception into sErrorLong and sErrorString and appends details to a daily
        /// file errors-yyyyMMdd.txt in the system folder. An invalid-user-ID error that a new logon
        /// resolves is not logged. On the first such error it sets bUserIDErr and bRetry; the error
        /// text stays empty, so ErrorExists is false.
        /// </summary>
        protected void ProcessError(Exception ex)
        {
            StreamWriter sw;
            Exception CurrentError;
            WebException WebError;
            SoapException SoapError;
            int idx;

            this.bErrProcess = true;
            this.sErrorType = string.Empty;
            this.sErrorString = string.Empty;
            this.sErrorLong = string.Empty;
            this.bErrorSevere = false;

            if (this.UserIDError(ex.Message))
            {
                if (!this.bUserIDErr)
                {
                    this.bUserIDErr = true;
                    this.bRetry = true;
                }
            }
            else
            {
                using (sw = new StreamWriter(gmdlMain.SystemDir + "errors-" + DateTime.Now.ToString("yyyyMMdd") + ".txt", true))
                {
                    sw.WriteLine("Error occuring at " + DateTime.Now.ToLongDateString());
                    CurrentError = ex;
                    while ((CurrentError != null))
                    {
                        if (this.sErrorLong.Length > 0)
                        {
                            this.sErrorLong = this.sErrorLong + GlobalInfo.CrLf;
                        }
                        sw.WriteLine(CurrentError.GetType().ToString());
                        sw.WriteLine(CurrentError.Message);

                        // Matches by exact type name, so subclasses of these exceptions fall to
                        // the default case. A TargetInvocationException adds no text, but its
                        // inner exceptions are still walked.
                        switch (CurrentError.GetType().ToString())
                        {
                            case "System.Net.WebException":
                                WebError = (WebException)CurrentError;
                                this.sErrorType = "WebException: ";
                                this.sErrorLong = this.sErrorLong + WebError.Message;
                                sw.WriteLine(WebError.StackTrace.ToString());
                                sw.WriteLine(WebError.Status.ToString());
                                break;

                            case "System.Web.Services.Protocols.SoapException":
                                SoapError = (SoapException)CurrentError;
                                this.sErrorType = "SoapException: ";
                                this.sErrorLong = this.sErrorLong + SoapError.Message;
                                sw.WriteLine(SoapError.StackTrace.ToString());
                                sw.WriteLine(SoapError.Detail);
                                sw.WriteLine(SoapError.Actor);
                                break;

                            case "System.Reflection.TargetInvocationException":
                                break;

                            default:
                                // Uses the outermost exception's type with the current exception's
                                // message.
                                this.sErrorLong = this.sErrorLong + ex.GetType().ToString() + ": " + CurrentError.Message;
                                break;
                        }
                        CurrentError = CurrentError.InnerException;
                    }
                    sw.Close();
                }
            }

            // Keeps only the text after the first "->" when it appears past position 0; for
            // example, "Foo -> Bar" yields "Bar".
            idx = this.sErrorLong.IndexOf("->");
            if (idx > 0)
            {
                this.sErrorString = this.sErrorLong.Substring(idx + 2).Trim();
            }
            else
            {
                this.sErrorString = this.sErrorLong;
            }

            this.bErrProcess = false;
        }

        /// <summary>
        /// Matches the message without regard to case, and calls Logon as a side effect. It returns
        /// true only when the message matches and that logon succeeds.
        /// </summary>
        private bool UserIDError(string Message)
        {
            if (Message.ToLower().Contains("userid is invalid") && this.Logon())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Thin wrappers over the Base64 helpers, with the same checksum and ASCII behaviour.
        /// </summary>
        public string aDecode(string Encoded, ref int Checksum)
        {
            return this.Base64_Decode(Encoded, ref Checksum);
        }

        public string aEncode(byte[] Decoded)
        {
            return this.Base64_Encode(Decoded);
        }

        public string aEncode(string Decoded)
        {
            return this.Base64_Encode(Decoded);
        }

    }

}
