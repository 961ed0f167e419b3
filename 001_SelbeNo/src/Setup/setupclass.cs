/*
 * A SOAP client that sends Add, Delete and Update requests to a web service, each as a blocking
 * call or a Begin/End pair. Every operation sends the same four strings in argument order and
 * returns the first element of the reply as a string. The target address is set in the constructor
 * and can be changed through Url before any call. Each Begin call must be finished by the matching
 * End call on the same IAsyncResult to get the result or any fault.
 */
#pragma warning disable 1591

namespace SelbeNo.Setup {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="setupclassSoap", Namespace="http://www.syspro.com/ns/setup/")]
    public class setupclass : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public setupclass() {
            // This is only a default address; callers reach another server by setting Url after
            // construction.
            this.Url = "http://localhost/sysprowebservices/setup.asmx";
        }
        
        /// <summary>
        /// Wrapped document-literal style puts each argument as a child element of an element named
        /// after the operation, in the service namespace.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.syspro.com/ns/setup/Add", RequestNamespace="http://www.syspro.com/ns/setup/", ResponseNamespace="http://www.syspro.com/ns/setup/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Add(string UserId, string BusinessObject, string XMLParameters, string XMLIn) {
            // The array order must follow the parameter order, because Invoke maps values to the
            // method's parameters by position.
            object[] results = this.Invoke("Add", new object[] {
                        UserId,
                        BusinessObject,
                        XMLParameters,
                        XMLIn});
            // The cast leaves a null reply as null, but a reply of another type would throw
            // InvalidCastException.
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginAdd(string UserId, string BusinessObject, string XMLParameters, string XMLIn, System.AsyncCallback callback, object asyncState) {
            // Returns at once; the callback runs when the reply arrives, and asyncState is handed
            // back to it unchanged.
            return this.BeginInvoke("Add", new object[] {
                        UserId,
                        BusinessObject,
                        XMLParameters,
                        XMLIn}, callback, asyncState);
        }
        
        public string EndAdd(System.IAsyncResult asyncResult) {
            // EndInvoke blocks until the reply arrives and raises any SOAP fault here rather than
            // in BeginAdd.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.syspro.com/ns/setup/Delete", RequestNamespace="http://www.syspro.com/ns/setup/", ResponseNamespace="http://www.syspro.com/ns/setup/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Delete(string UserId, string BusinessObject, string XMLParameters, string XMLIn) {
            // Same request shape as Add; only the operation name and SOAP action differ.
            object[] results = this.Invoke("Delete", new object[] {
                        UserId,
                        BusinessObject,
                        XMLParameters,
                        XMLIn});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginDelete(string UserId, string BusinessObject, string XMLParameters, string XMLIn, System.AsyncCallback callback, object asyncState) {
            // Must be finished with EndDelete on the returned handle.
            return this.BeginInvoke("Delete", new object[] {
                        UserId,
                        BusinessObject,
                        XMLParameters,
                        XMLIn}, callback, asyncState);
        }
        
        public string EndDelete(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.syspro.com/ns/setup/Update", RequestNamespace="http://www.syspro.com/ns/setup/", ResponseNamespace="http://www.syspro.com/ns/setup/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Update(string UserId, string BusinessObject, string XMLParameters, string XMLIn) {
            // Same four-string request as Add and Delete, sent under the Update action.
            object[] results = this.Invoke("Update", new object[] {
                        UserId,
                        BusinessObject,
                        XMLParameters,
                        XMLIn});
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginUpdate(string UserId, string BusinessObject, string XMLParameters, string XMLIn, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Update", new object[] {
                        UserId,
                        BusinessObject,
                        XMLParameters,
                        XMLIn}, callback, asyncState);
        }
        
        public string EndUpdate(System.IAsyncResult asyncResult) {
            // Waits for the Update reply and raises any fault it carries.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
    }
}

#pragma warning restore 1591
