// Stand-in for the Intermec barcode reader (device SDK), which this machine lacks: a scanner with no
// scan engine. A label comes in through Trigger, as a trigger pull over a label would, and reaches
// the BarcodeRead handlers while the scanner is enabled and posting reads.
using System;

namespace Intermec.DataCollection2
{
    public class BarcodeReader : IDisposable
    {
        private static BarcodeReader opened;

        public event BarcodeReadEventHandler BarcodeRead;
        public bool ScannerEnable;
        public bool PostRead;

        public BarcodeReader()
        {
            opened = this;
        }

        /// <summary>
        /// Reads a label with the open reader; false when no reader is open, enabled and posting reads.
        /// </summary>
        public static bool Trigger(string label)
        {
            BarcodeReader reader = opened;
            if (reader == null || !reader.ScannerEnable || !reader.PostRead || reader.BarcodeRead == null)
                return false;
            reader.BarcodeRead(reader, new BarcodeReadEventArgs(label));
            return true;
        }

        public void Dispose()
        {
            if (opened == this)
                opened = null;
            BarcodeRead = null;
        }
    }
}
