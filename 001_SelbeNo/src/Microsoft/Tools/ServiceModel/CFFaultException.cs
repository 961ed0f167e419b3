using System;
using System.ServiceModel;

namespace SelbeNo.Microsoft.Tools.ServiceModel
{
    /// <summary>
    /// Represents a SOAP fault in a CF service environment.
    /// </summary>
    public class CFFaultException : CommunicationException
    {
        /// <summary>
        /// The fault text is kept separately and is not passed to the base exception, so Message
        /// does not contain it.
        /// </summary>
        private string _faultMessage;

        /// <summary>
        /// Initializes a <see cref="CFFaultException"/> instance
        /// </summary>
        public CFFaultException(string faultMessage)
        {
            _faultMessage = faultMessage;
        }
        /// <summary>
        /// Gets the fault message.
        /// </summary>
        /// <value>String value containing the fault message.</value>
        public string FaultMessage
        {
            get
            {
                return _faultMessage;
            }
        }
    }
}
