/*
 * Provides a SOAP client for a remote transaction service with two operations, Build and Post.
 * Each operation can be called as a blocking method or as a Begin/End asynchronous pair. Every
 * call packs its string arguments into an object array in a fixed order and passes it to the
 * SoapHttpClientProtocol machinery. The first element of the reply is then cast back to a string.
 * An instance targets a fixed local endpoint unless the caller assigns Url before making a call.
 */
namespace SelbeNo.Transactions {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="transactionclassSoap", Namespace="http://www.syspro.com/ns/transaction/")]
    public class transactionclass : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public transactionclass() {
            // This is the default endpoint. Every Invoke and BeginInvoke uses the current Url, so
            // assign it after construction to reach another server.
            this.Url = "http://localhost/SysproWebServices/Transaction.asmx";
        }
        
        /// <summary>
        /// Document-literal with the bare parameter style: each argument is serialized as its own
        /// element under the body, so the names and order in the argument array must match the
        /// service description.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.syspro.com/ns/transaction/Build", RequestNamespace="http://www.syspro.com/ns/transaction/", ResponseNamespace="http://www.syspro.com/ns/transaction/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        public string Build(string UserId, string BusinessObject, string XMLIn) {
            // Invoke sends the request synchronously and blocks the calling thread until the reply
            // or a SOAP fault arrives.
            object[] results = this.Invoke("Build", new object[] {
                        UserId,
                        BusinessObject,
                        XMLIn});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the same Build request without blocking. The callback runs when the reply
        /// arrives, and asyncState is handed through to it. Each BeginBuild should be finished by
        /// exactly one EndBuild.
        /// </summary>
        public System.IAsyncResult BeginBuild(string UserId, string BusinessObject, string XMLIn, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Build", new object[] {
                        UserId,
                        BusinessObject,
                        XMLIn}, callback, asyncState);
        }
        
        /// <summary>
        /// Takes the IAsyncResult from BeginBuild. It waits if the call has not yet finished and
        /// raises any fault that came back from the request.
        /// </summary>
        public string EndBuild(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.syspro.com/ns/transaction/Post", RequestNamespace="http://www.syspro.com/ns/transaction/", ResponseNamespace="http://www.syspro.com/ns/transaction/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        public string Post(string UserId, string BusinessObject, string XMLParameters, string XMLIn) {
            // Post carries XMLParameters in addition to XMLIn, placed between BusinessObject and
            // XMLIn in the argument array.
            object[] results = this.Invoke("Post", new object[] {
                        UserId,
                        BusinessObject,
                        XMLParameters,
                        XMLIn});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// This is the asynchronous form of Post; finish it with EndPost using the returned
        /// IAsyncResult.
        /// </summary>
        public System.IAsyncResult BeginPost(string UserId, string BusinessObject, string XMLParameters, string XMLIn, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Post", new object[] {
                        UserId,
                        BusinessObject,
                        XMLParameters,
                        XMLIn}, callback, asyncState);
        }
        
        public string EndPost(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
    }
}
