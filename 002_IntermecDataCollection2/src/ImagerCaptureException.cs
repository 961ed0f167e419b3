/*
 * Defines an exception for imager capture failures that keeps an integer result code in a public
 * field next to the message given to the base Exception.
 */
using System;
using System.Windows.Forms;

namespace Intermec.DataCollection2
{
    public class ImagerCaptureException : Exception
    {
        # region Public Data Member
        public int hResult;
        #endregion

        #region Constructor
        public ImagerCaptureException(int inputResult, String Message)
            : base(Message)
        {
            // Set the hResult value etc.
            this.hResult = inputResult;             
        }
        #endregion
    }
}
