/*
 * Defines an exception that carries an integer error value in a public field alongside the message
 * passed to the base Exception.
 */
using System;

namespace Intermec.DataCollection2
{
    public class BarcodeReaderException : Exception
    {
        # region Public Data Member
        public int ErrorValue;
        #endregion

        #region Constructor
        public BarcodeReaderException(int errValue, String errMessage)
            : base(errMessage)
        {
            // Set the error value
            this.ErrorValue = errValue;
        }
        #endregion


    }
}
