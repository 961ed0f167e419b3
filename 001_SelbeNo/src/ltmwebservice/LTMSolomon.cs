/*
 * SOAP client proxy for the LTM service: each operation comes as a blocking call plus a Begin/End
 * pair, and all three send the same arguments under the operation's name and read back one string.
 * The base SoapHttpClientProtocol builds each wrapped, literal request from the SoapDocumentMethod
 * attribute and from the method's parameter names, matching them by position to the values in the
 * object array. Array order and parameter names must therefore follow the service description. A
 * SOAP fault or transport failure surfaces as an exception from Invoke or EndInvoke, not in the
 * returned string.
 */
namespace SelbeNo.ltmwebservice {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="LTMSolomonSoap", Namespace="http://tempuri.org/")]
    public class LTMSolomon : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <remarks/>
        public LTMSolomon() {
            // A fixed default endpoint; set Url on the instance before calling to reach another
            // host, as every call reads it when it sends.
            this.Url = "http://ltmwebservice/LTMSolomon.asmx";
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/Hello", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string Hello() {
            // Invoke blocks the calling thread until the reply arrives or Timeout passes, so on
            // the UI thread the form freezes meanwhile; the return value is the first element of
            // results, cast to string.
            object[] results = this.Invoke("Hello", new object[] {});
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginHello(System.AsyncCallback callback, object asyncState) {
            // Returns at once; callback runs on completion, and EndHello must then be called with
            // the same IAsyncResult to collect the string or the exception.
            return this.BeginInvoke("Hello", new object[] {}, callback, asyncState);
        }

        /// <remarks/>
        public string EndHello(System.IAsyncResult asyncResult) {
            // EndInvoke waits if the call is still running and rethrows any failure raised while
            // it ran.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AssignIC", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string AssignIC(string LoadNum, int UnitNum, string ICNum, string ScannerUser, string DeviceName, bool OilTest, string Assign_IC, string CoilType) {
            // Eight values in this method's parameter order: UnitNum goes as an integer, OilTest
            // as a boolean and the rest as strings.
            object[] results = this.Invoke("AssignIC", new object[] {
                        LoadNum,
                        UnitNum,
                        ICNum,
                        ScannerUser,
                        DeviceName,
                        OilTest,
                        Assign_IC,
                        CoilType});
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginAssignIC(string LoadNum, int UnitNum, string ICNum, string ScannerUser, string DeviceName, bool OilTest, string Assign_IC, string CoilType, System.AsyncCallback callback, object asyncState) {
            // The values are sent exactly as by AssignIC; callback and asyncState stay on this
            // side and only steer the completion.
            return this.BeginInvoke("AssignIC", new object[] {
                        LoadNum,
                        UnitNum,
                        ICNum,
                        ScannerUser,
                        DeviceName,
                        OilTest,
                        Assign_IC,
                        CoilType}, callback, asyncState);
        }

        /// <remarks/>
        public string EndAssignIC(System.IAsyncResult asyncResult) {
            // Same cast as the blocking call: a reply without a string result would fail here, not
            // in BeginAssignIC.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UnAssignIC", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string UnAssignIC(string ICNum, string Unassign_IC, string ScannerUser, string DeviceName) {
            // ICNum leads here, whereas AssignIC has it third; each array follows its own method's
            // parameter order, not a shared layout.
            object[] results = this.Invoke("UnAssignIC", new object[] {
                        ICNum,
                        Unassign_IC,
                        ScannerUser,
                        DeviceName});
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginUnAssignIC(string ICNum, string Unassign_IC, string ScannerUser, string DeviceName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("UnAssignIC", new object[] {
                        ICNum,
                        Unassign_IC,
                        ScannerUser,
                        DeviceName}, callback, asyncState);
        }

        /// <remarks/>
        public string EndUnAssignIC(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ReviewLoad", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ReviewLoad(string LoadNum) {
            // The only value sent is the load number, so the reply covers everything the service
            // returns for that load.
            object[] results = this.Invoke("ReviewLoad", new object[] {
                        LoadNum});
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginReviewLoad(string LoadNum, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReviewLoad", new object[] {
                        LoadNum}, callback, asyncState);
        }

        /// <remarks/>
        public string EndReviewLoad(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ReviewUnit", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ReviewUnit(string ICNum, string SerialNum) {
            // Both values are always sent, even when a caller leaves one empty.
            object[] results = this.Invoke("ReviewUnit", new object[] {
                        ICNum,
                        SerialNum});
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginReviewUnit(string ICNum, string SerialNum, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReviewUnit", new object[] {
                        ICNum,
                        SerialNum}, callback, asyncState);
        }

        /// <remarks/>
        public string EndReviewUnit(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
    }
}
