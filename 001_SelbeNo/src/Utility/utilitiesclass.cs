/*
 * Wraps a SOAP endpoint for logging on and off by deriving from SoapHttpClientProtocol. Each
 * public method packs its arguments into an object array in signature order. It passes that array
 * to the base class's Invoke or BeginInvoke under the operation name, then casts the first
 * returned element to string. An instance holds only the endpoint Url and the connection settings
 * inherited from the base class, so it can be reused across calls.
 */
namespace SelbeNo.Utility {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="utilitiesclassSoap", Namespace="http://www.syspro.com/ns/utilities/")]
    public class utilitiesclass : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <remarks/>
        public utilitiesclass() {
            // Default endpoint on the local machine; to reach another server, assign Url after
            // construction and before the first call.
            this.Url = "http://localhost/SysproWebServices/Utilities.asmx";
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.syspro.com/ns/utilities/Logon", RequestNamespace="http://www.syspro.com/ns/utilities/", ResponseNamespace="http://www.syspro.com/ns/utilities/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        public string Logon(string Operator, string OperatorPassword, string CompanyId, string CompanyPassword, Language LanguageCode, LogDetail LogLevel, Instance EncoreInstance, string XMLIn) {
            // Invoke sends the request synchronously and blocks until the reply arrives. The base
            // class pairs array values with this method's parameters by position, so the array
            // order must match the signature. A SOAP fault from the server surfaces here as an
            // exception.
            object[] results = this.Invoke("Logon", new object[] {
                        Operator,
                        OperatorPassword,
                        CompanyId,
                        CompanyPassword,
                        LanguageCode,
                        LogLevel,
                        EncoreInstance,
                        XMLIn});
            // Element zero of the results holds the operation's return value. It is cast, not
            // converted.
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginLogon(string Operator, string OperatorPassword, string CompanyId, string CompanyPassword, Language LanguageCode, LogDetail LogLevel, Instance EncoreInstance, string XMLIn, System.AsyncCallback callback, object asyncState) {
            // Sends the same Logon request but returns at once. The reply is collected by passing
            // the returned IAsyncResult to EndLogon; callback, when given, runs once the call
            // completes.
            return this.BeginInvoke("Logon", new object[] {
                        Operator,
                        OperatorPassword,
                        CompanyId,
                        CompanyPassword,
                        LanguageCode,
                        LogLevel,
                        EncoreInstance,
                        XMLIn}, callback, asyncState);
        }

        /// <remarks/>
        public string EndLogon(System.IAsyncResult asyncResult) {
            // EndInvoke waits if the call is still running and rethrows any error raised while it
            // ran.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.syspro.com/ns/utilities/Logoff", RequestNamespace="http://www.syspro.com/ns/utilities/", ResponseNamespace="http://www.syspro.com/ns/utilities/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
        public string Logoff(string UserId) {
            // The wire message for this call carries only the UserId value.
            object[] results = this.Invoke("Logoff", new object[] {
                        UserId});
            return ((string)(results[0]));
        }
    }
}
