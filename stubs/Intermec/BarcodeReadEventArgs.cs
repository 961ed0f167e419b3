// Stand-in for the Intermec barcode reader's event-args types, which this machine lacks (the device SDK).
using System;

namespace Intermec.DataCollection2
{
    public class BarcodeReadEventArgs : EventArgs
    {
        public string StrBarcodeData;

        public BarcodeReadEventArgs(string strBarcodeData)
        {
            StrBarcodeData = strBarcodeData;
        }
    }

    public class NoBarcodeReadEventArgs : EventArgs
    {
    }

    public class BarcodeReadErrorEventArgs : EventArgs
    {
    }

    public class ScannerNotifyEventArgs : EventArgs
    {
    }
}
