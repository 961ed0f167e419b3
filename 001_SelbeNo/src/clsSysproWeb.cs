/*
 * Talks to a remote business-object server through four web-service proxies (utilities, query,
 * transaction, setup), as the web implementation of clsSysproBase. Setting Server points every
 * proxy at an endpoint under that base address. Logon obtains the session user ID that later calls
 * pass. It runs asynchronously but blocks its caller in a message-pumping loop until the callback
 * finishes. Apart from DoQueryRegCheck and DoQueuedCheck, the Do methods retry once after logging
 * off and on when the service returns an empty string, and pass exceptions to ProcessError.
 */
namespace SelbeNo {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System;
    using System.Windows.Forms;
    using System.Xml.Serialization;


    public class clsSysproWeb : clsSysproBase {
        
        private SelbeNo.Utility.utilitiesclass SYSPROUtilities;

        private SelbeNo.Query.queryclass SYSPROQuery;

        private SelbeNo.Transactions.transactionclass SYSPROTransaction;

        private SelbeNo.Setup.setupclass SYSPROSetup;

        #region Methods Overrides
        /// <summary>
        /// Endpoint names are appended directly to the value, so the base must end with its
        /// separator: a base ending in '/' gives base + 'query.asmx'. An empty value leaves the
        /// proxies unchanged, and an exception while setting them clears sServer. Each proxy gets
        /// an empty web proxy, so requests bypass any configured proxy.
        /// </summary>
        public override string Server 
        { 
            get { return sServer; }
            set
            {
                sServer = value;

                if (sServer.Length > 0)
                {

                    try
                    {
                        SYSPROUtilities.Url = sServer + @"utilities.asmx";
                        SYSPROUtilities.Proxy = System.Net.GlobalProxySelection.GetEmptyWebProxy();

                        SYSPROQuery.Url = sServer + @"query.asmx";
                        SYSPROQuery.Proxy = System.Net.GlobalProxySelection.GetEmptyWebProxy();

                        SYSPROTransaction.Url = sServer + @"transaction.asmx";
                        SYSPROTransaction.Proxy = System.Net.GlobalProxySelection.GetEmptyWebProxy();

                        SYSPROSetup.Url = sServer + @"setup.asmx";
                        SYSPROSetup.Proxy = System.Net.GlobalProxySelection.GetEmptyWebProxy();

                    }
                    catch
                    {
                        sServer = string.Empty;
                    }
                }

            }

        }

        /// <summary>
        /// Returns false without contacting the server when CheckNetwork fails. sUserID, bLogon and
        /// bLogonFinished are reset before BeginLogon, so the wait below cannot end on an earlier
        /// call's state. The utilities proxy is passed as the async state for LogonCallback.
        /// </summary>
        public override bool Logon()
        {
            sErrorString = string.Empty;

            if (!CheckNetwork())
            {
                return false;
            }

            sUserID = string.Empty;
            bLogon = false;

            AsyncCallback AC = new AsyncCallback(LogonCallback);
            IAsyncResult ar = null;

            bLogonFinished = false;
            ar = SYSPROUtilities.BeginLogon(sOperator, sOperatorPassword, sCompanyID, sCompanyPassword, eLanguage,
                elogDetail, eInstance, LogonXMLIn(), AC, SYSPROUtilities);


            // Busy-waits on IsCompleted and on the callback, which sets bLogon, so the result is
            // read only after the callback has run.
            while (!ar.IsCompleted || !bLogonFinished)
            {
                Application.DoEvents();
            }

            return bLogon;
        }

        /// <summary>
        /// Completes the logon, possibly on another thread. A returned user ID sets bLogon; an
        /// exception leaves bLogon false and stores the message. bLogonFinished is written last, so
        /// Logon sees the other results once it reads true.
        /// </summary>
        public void LogonCallback(IAsyncResult ar)
        {
            SelbeNo.Utility.utilitiesclass SU = (SelbeNo.Utility.utilitiesclass)ar.AsyncState;
       
            try
            {

                sUserID = SU.EndLogon(ar);
                bLogon = true;

            }
            catch (Exception e)
            {

                sErrorString = e.Message;

            }
            bLogonFinished = true;
        }
        /// <summary>
        /// Volatile, so the polling loop in Logon rereads it on every pass instead of using a
        /// cached value.
        /// </summary>
        private volatile bool bLogonFinished;

        /// <summary>
        /// Does nothing without a session ID. A failed logoff only records the message; the session
        /// ID and logon flag are cleared either way.
        /// </summary>
        public override void Logoff()
        {
            if (sUserID.Length == 0)
            {
                return;
            }

            try
            {


                SYSPROUtilities.Logoff(sUserID);

            }
            catch (Exception e)
            {
                sErrorString = e.Message;
            }

            
            sUserID = string.Empty;
            bLogon = false;

        }

        /// <summary>
        /// Unlike DoFetch, DoBuild and DoUpdate, it runs no CheckLogon, does not clear sErrorString
        /// and does not set bInProcess. An empty or null result leads to one logoff, logon and
        /// repeat; a second empty result is returned as it is.
        /// </summary>
        public override string DoQuery(string BO, string XMLIn)
        {


            try
            {

                sQueryResult = SYSPROQuery.Query(sUserID, BO, XMLIn);

                if (string.IsNullOrEmpty(sQueryResult))
                {

                    Logoff();

                    Logon();

                    sQueryResult = SYSPROQuery.Query(sUserID, BO, XMLIn);

                }
                
            }
            catch (Exception e)
            {

                ProcessError(e);

            }

            return sQueryResult;
        }

        /// <summary>
        /// A single query attempt with no retry and no error recording; any exception gives an
        /// empty string.
        /// </summary>
        public override string DoQueryRegCheck(string BO, string XMLIn)
        {
            string sResult = string.Empty;

           

            try
            {

                sResult = SYSPROQuery.Query(sUserID, BO, XMLIn);

            }
            catch
            {

            }

            return sResult;
        }

        /// <summary>
        /// The same retry-once pattern as DoQuery, through the setup service's Add with an extra
        /// XML parameters document.
        /// </summary>
        public override string DoAdd(string BO, string XMLParameters, string XMLIn)
        {

            try
            {

                sAddResult = SYSPROSetup.Add(sUserID, BO, XMLParameters, XMLIn);

                if (string.IsNullOrEmpty(sAddResult))
                {
                    Logoff();

                    Logon();

                    sAddResult = SYSPROSetup.Add(sUserID, BO, XMLParameters, XMLIn);
                }



            }
            catch (Exception e)
            {
                ProcessError(e);
            }

            return sAddResult;
        }

        /// <summary>
        /// The same retry-once pattern, through the transaction service's Post.
        /// </summary>
        public override string DoPost(string BO, string XMLParameters, string XMLIn)
        {
            try
            {

                sPostResult = SYSPROTransaction.Post(sUserID, BO, XMLParameters, XMLIn);

                if (string.IsNullOrEmpty(sPostResult))
                {
                    Logoff();
                    Logon();
                    sPostResult = SYSPROTransaction.Post(sUserID, BO, XMLParameters, XMLIn);

                }
            }
            catch (Exception e)
            {
                ProcessError(e);
            }

            return sPostResult;
        }

        /// <summary>
        /// Performs the same immediate transaction post as DoPost; no queue is involved, and
        /// DoQueuedCheck always returns an empty string.
        /// </summary>
        public override string DoQueuedPost(string BO, string XMLParameters, string XMLIn)
        {
            try
            {

                sPostResult = SYSPROTransaction.Post(sUserID, BO, XMLParameters, XMLIn);

                if (string.IsNullOrEmpty(sPostResult))
                {
                    Logoff();
                    Logon();
                    sPostResult = SYSPROTransaction.Post(sUserID, BO, XMLParameters, XMLIn);

                }
            }
            catch (Exception e)
            {
                ProcessError(e);
            }

            return sPostResult;
        }

        public override string DoQueuedCheck(string QueueID)
        {
            return string.Empty;
        }

        /// <summary>
        /// Clears the result and error and returns empty if CheckLogon fails. bInProcess is true
        /// only around the fetch and its retry, and it is cleared before CheckLogoff runs.
        /// </summary>
        public override string DoFetch(string XMLIn)
        {

            sErrorString = string.Empty;
            sQueryResult = string.Empty;

            if (!CheckLogon())
            {
                return string.Empty;
            }

            bUserIDErr = false;
            bInProcess = true;
            
            try
            {

                sQueryResult = SYSPROQuery.Fetch(sUserID, XMLIn);

                if (string.IsNullOrEmpty(sQueryResult))
                {
                    Logoff();
                    Logon();

                    sQueryResult = SYSPROQuery.Fetch(sUserID, XMLIn);
                }

            }
            catch (Exception e)
            {

                ProcessError(e);

            }

            bInProcess = false;

            CheckLogoff();

            return sQueryResult;
        }

        /// <summary>
        /// The same guarded pattern as DoFetch, calling the transaction service's Build, which
        /// takes no XMLIn document.
        /// </summary>
        public override string DoBuild(string BO, string XMLParameters)
        {

            sBuildResult = string.Empty;
            sErrorString = string.Empty;

            if (!CheckLogon())
            {
                return string.Empty;
            }

            bUserIDErr = false;
            bInProcess = true;

            try
            {

                
                
                sBuildResult = SYSPROTransaction.Build(sUserID, BO, XMLParameters);

                if (string.IsNullOrEmpty(sBuildResult))
                {

                    Logoff();
                    Logon();

                    sBuildResult = SYSPROTransaction.Build(sUserID, BO, XMLParameters);

                }

            }
            catch (Exception e)
            {

                ProcessError(e);

            }

            bInProcess = false;

            CheckLogoff();

            return sBuildResult;
        }

        /// <summary>
        /// The same guarded pattern as DoFetch, through the setup service's Update.
        /// </summary>
        public override string DoUpdate(string BO, string XMLParameters, string XMLIn)
        {

            sUpdateResult = string.Empty;
            sErrorString = string.Empty;

            if (!CheckLogon())
            {
                return string.Empty;
            }

            bUserIDErr = false;
            bInProcess = true;

            try
            {

                sUpdateResult = SYSPROSetup.Update(sUserID, BO, XMLParameters,XMLIn);

                if (string.IsNullOrEmpty(sUpdateResult))
                {

                    Logoff();
                    Logon();

                    sUpdateResult = SYSPROSetup.Update(sUserID, BO, XMLParameters, XMLIn);

                }
            }
            catch (Exception e)
            {
                ProcessError(e);
            }

            bInProcess = false;

            CheckLogoff();

            return sUpdateResult;
        }
        #endregion


        /// <summary>
        /// VelnoviaWCF is set false. The Server setter assigns to these proxies, so they have to
        /// exist before it is used.
        /// </summary>
        public clsSysproWeb()
        {
            this.VelnoviaWCF = false;
            this.SYSPROUtilities = new SelbeNo.Utility.utilitiesclass();
            this.SYSPROQuery = new SelbeNo.Query.queryclass();
            this.SYSPROTransaction = new SelbeNo.Transactions.transactionclass();
            this.SYSPROSetup = new SelbeNo.Setup.setupclass();
        }

        /// <summary>
        /// The finalizer disposes the four proxies when the object is collected.
        /// </summary>
        ~clsSysproWeb()
        {
            SYSPROUtilities.Dispose();
            SYSPROQuery.Dispose();
            SYSPROTransaction.Dispose();
            SYSPROSetup.Dispose();

        }

    }
}
