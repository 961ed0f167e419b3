/*
 * A SOAP client proxy for a remote query web service, built on SoapHttpClientProtocol. It exposes
 * five operations: Browse, Fetch, Query, NextKey and PreviousKey. Each operation comes in three
 * forms: a blocking call, a Begin method that starts an asynchronous call, and an End method that
 * finishes it. Every form passes the caller's strings to the base class under the operation's name
 * as an ordered argument array. It returns the first element of the reply, cast to a string. The
 * SOAP attributes on the blocking methods set the action, namespaces, literal encoding and bare
 * parameter style that go on the wire.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace SelbeNo.Query {
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="queryclassSoap", Namespace="http://www.syspro.com/ns/query/")]
    public class queryclass : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public queryclass() {
            // Default endpoint, used until a caller assigns a different Url on the instance.
            this.Url = "http://localhost/SysproWebServices/Query.asmx";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.syspro.com/ns/query/Browse", RequestNamespace="http://www.syspro.com/ns/query/", ResponseNamespace="http://www.syspro.com/ns/query/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        public string Browse(string UserId, string XMLIn) {
            // The order of the argument array must match the bare parameter order the service
            // expects; the base class serializes the arguments by position.
            object[] results = this.Invoke("Browse", new object[] {
                        UserId,
                        XMLIn});
            // The reply arrives as an object array whose first element is the returned string; a
            // null element comes back as null.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginBrowse(string UserId, string XMLIn, System.AsyncCallback callback, object asyncState) {
            // Starts the call and returns at once; the callback, if given, runs when the reply
            // arrives, and asyncState is handed back on the IAsyncResult.
            return this.BeginInvoke("Browse", new object[] {
                        UserId,
                        XMLIn}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndBrowse(System.IAsyncResult asyncResult) {
            // Pass in the IAsyncResult returned by BeginBrowse; EndInvoke waits until that call
            // completes.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.syspro.com/ns/query/Fetch", RequestNamespace="http://www.syspro.com/ns/query/", ResponseNamespace="http://www.syspro.com/ns/query/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        public string Fetch(string UserId, string XMLIn) {
            // Same pattern as Browse: UserId first, then the request XML.
            object[] results = this.Invoke("Fetch", new object[] {
                        UserId,
                        XMLIn});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginFetch(string UserId, string XMLIn, System.AsyncCallback callback, object asyncState) {
            // Must be paired with EndFetch on the returned IAsyncResult to obtain the reply
            // string.
            return this.BeginInvoke("Fetch", new object[] {
                        UserId,
                        XMLIn}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndFetch(System.IAsyncResult asyncResult) {
            // Waits for the call started by BeginFetch, then unwraps the single string result.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.syspro.com/ns/query/Query", RequestNamespace="http://www.syspro.com/ns/query/", ResponseNamespace="http://www.syspro.com/ns/query/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        public string Query(string UserId, string BusinessObject, string XMLIn) {
            // Query is the only operation taking three arguments; BusinessObject sits between
            // UserId and XMLIn in the array, and that position matters.
            object[] results = this.Invoke("Query", new object[] {
                        UserId,
                        BusinessObject,
                        XMLIn});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginQuery(string UserId, string BusinessObject, string XMLIn, System.AsyncCallback callback, object asyncState) {
            // Argument order here must match the blocking Query call so both forms send the same
            // message.
            return this.BeginInvoke("Query", new object[] {
                        UserId,
                        BusinessObject,
                        XMLIn}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndQuery(System.IAsyncResult asyncResult) {
            // Waits for the matching BeginQuery call and casts its first result to a string.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.syspro.com/ns/query/NextKey", RequestNamespace="http://www.syspro.com/ns/query/", ResponseNamespace="http://www.syspro.com/ns/query/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        public string NextKey(string UserId, string XMLIn) {
            // Sends UserId and the request XML under the NextKey operation name and returns the
            // reply string.
            object[] results = this.Invoke("NextKey", new object[] {
                        UserId,
                        XMLIn});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginNextKey(string UserId, string XMLIn, System.AsyncCallback callback, object asyncState) {
            // Starts the NextKey call asynchronously; finish it with EndNextKey.
            return this.BeginInvoke("NextKey", new object[] {
                        UserId,
                        XMLIn}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndNextKey(System.IAsyncResult asyncResult) {
            // Waits for the call started by BeginNextKey and returns its single string result.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.syspro.com/ns/query/PreviousKey", RequestNamespace="http://www.syspro.com/ns/query/", ResponseNamespace="http://www.syspro.com/ns/query/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        public string PreviousKey(string UserId, string XMLIn) {
            // Same two-argument shape as NextKey, sent under the PreviousKey operation name.
            object[] results = this.Invoke("PreviousKey", new object[] {
                        UserId,
                        XMLIn});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginPreviousKey(string UserId, string XMLIn, System.AsyncCallback callback, object asyncState) {
            // Starts the PreviousKey call asynchronously; finish it with EndPreviousKey.
            return this.BeginInvoke("PreviousKey", new object[] {
                        UserId,
                        XMLIn}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndPreviousKey(System.IAsyncResult asyncResult) {
            // Waits for the call started by BeginPreviousKey and returns its single string result.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
    }
}
