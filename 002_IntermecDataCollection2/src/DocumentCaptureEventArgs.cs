/*
 * Carries a document-capture result to event handlers: a file path and an in-process flag, both
 * copied unchanged from the constructor into public fields.
 */
using System;

namespace Intermec.DataCollection2
{
    public class DocumentCaptureEventArgs : System.EventArgs
    {
        public string DocCapFile;
        public bool DocCapInProcess;

        public DocumentCaptureEventArgs(string inpDocCapFile,
                                        bool inpDocCapInProcess)
        {
            DocCapFile = inpDocCapFile;
            DocCapInProcess = inpDocCapInProcess;
        }

        ~DocumentCaptureEventArgs()
        {
        }
    }

}
