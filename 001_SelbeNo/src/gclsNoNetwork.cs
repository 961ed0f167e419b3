/*
 * Implements INetwork with fixed answers for handhelds without a network: initialization succeeds,
 * strength reads 99, the signal uses the image at index 5 and its matching name, and Terminate
 * does nothing.
 */
using System;
using System.Collections.Generic;


/*****************************************************************************
   CLASS:				gclsNonetwork

   DESCRIPTION:		    This Class contains the methods to for the No Network on the Symbol
                        based handhelds.

 *****************************************************************************/
namespace SelbeNo
{
    public class gclsNoNetwork : INetwork
    {
        private string sError;

        private EventHandler io;

        /// <summary>
        /// The setter stores the message, but the getter always returns an empty string.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return string.Empty;
            }
            set
            {
                sError = value;
            }
        }

        public bool Initialize()
        {
            return true;
        }
        public string SetSignalName()
        {
            return "xsignal5";
        }
        public System.Drawing.Image SetSignal()
        {
            return GlobalInfo.SignalImages.Images[5];
        }
        public string Signal() {
            return String.Empty;
        }

        public int Strength() {
            return 99;
        }
        public void Terminate()
        {
        }

        private void Dummy()
        {
            object o = null;
            EventArgs args = null;
            io(o, args);
        }
        /// <summary>
        /// Handlers are kept in io through Delegate.Combine and Delegate.Remove; removing a handler
        /// that was never added leaves io unchanged.
        /// </summary>
        public event EventHandler Changed
        {
            add
            {
                io = (EventHandler)System.Delegate.Combine(io, value);
            }
            remove
            {
                io = (EventHandler)System.Delegate.Remove(io, value);
            }
        }
    }
}
