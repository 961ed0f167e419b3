/*
 * Wraps an Intermec BarcodeReader as the program's IScanner. Each decoded barcode is stored as
 * LastData, appended to GlobalInfo.gblScans and then raised through ScanEvent. The reader state is
 * static, so instances share one reader, and constructing an instance clears that shared state.
 * InitReader must run first: it creates the reader with scanning disabled and sets the status.
 * StartRead and StopRead then toggle the BarcodeRead subscription and scanner enable, and
 * TermReader disposes the reader.
 */
using Intermec.DataCollection2;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace SelbeNo
{
    public class gclsIntermec : IScanner
    {
        public event System.EventHandler ScanEvent;
        private static List<object> _MyScans;
        private static BarcodeReader _MyReader;
        private static System.EventHandler _MyEventHandler;
        /// <summary>
        /// True only after InitReader has created the reader. StartRead, StopRead and TermReader do
        /// nothing while it is false.
        /// </summary>
        private static bool _MyStatus;
        private static string _LastData;

        public string LastData
        {
            get { return _LastData; }
        }

        public bool Status()
        {
            return _MyStatus;
        }

		public bool InitReader()
        {
            // The global scan queue is replaced on every call, even when the reader already exists
            // and the method returns false, so queued scans are dropped. The reader and its status
            // are then left as they are.
            GlobalInfo.gblScans = new ScanQueue<string>();

            if (_MyReader != null)
            {
                return false;
            }
            _MyStatus = false;

            bool MyRet = false;

            // On the desktop Windows NT platform, no reader is created and the status stays false.
            if (gmdlUtility.Platform() == gmdlUtility.ePlatform.Win32NT)
            {
                return false;
            }

            try
            {

                _MyReader = new BarcodeReader();
            }
            catch 
            {
                // If the reader cannot be created, the method returns false with the status still
                // false.
                return MyRet;
            }

            // The reader starts disabled until StartRead enables it.
            ScannerEnable = false;
            _MyStatus = true;
            return true;
        }

        public void StartRead()
        {
            if(!_MyStatus) return;

            // Subscribing only while the scanner is disabled keeps repeated StartRead calls from
            // attaching ReadNotify twice.
            if ((_MyReader != null) && (ScannerEnable == false))
            {
                _MyReader.BarcodeRead += new BarcodeReadEventHandler(ReadNotify);
                ScannerEnable = true;
                _MyReader.PostRead = true;
            }
        }

        public void StopRead()
        {
            if(!_MyStatus) return;

            if ((_MyReader != null) && (ScannerEnable == true))
            {
                ScannerEnable = false;
                // Removing a fresh delegate works because delegate equality compares the target
                // and the method.
                _MyReader.BarcodeRead -= new BarcodeReadEventHandler (ReadNotify);
            }
        }

        public void TermReader()
        {
            if(!_MyStatus) return;

            if (_MyReader != null)
            {
                _MyReader.Dispose();
                _MyReader = null;
            }

            if (_MyScans != null)
            {
                _MyScans.Clear();
                _MyScans = null;
            }
        }

        /// <summary>
        /// The scan is queued before ScanEvent fires, so a handler such as InputForm.HandleScan
        /// finds it waiting in gblScans.
        /// </summary>
        private void ReadNotify(object sender, Intermec.DataCollection2.BarcodeReadEventArgs e)
        {
            _LastData = e.StrBarcodeData;
            GlobalInfo.gblScans.AddToQueue(e.StrBarcodeData);

            if (ScanEvent != null) ScanEvent.Invoke(sender, e);
        }

        /// <summary>
        /// Keeps a single subscriber on ScanEvent. The stored handler is removed before the new one
        /// is added, and null just removes it.
        /// </summary>
        public System.EventHandler MyEventHandler
        {
            set
            {
                if (_MyEventHandler != null) ScanEvent -= _MyEventHandler;
                _MyEventHandler = value;
                if (_MyEventHandler != null) ScanEvent += _MyEventHandler;
            }

            get
            {
                return _MyEventHandler;
            }
        }
        
        System.EventHandler IScanner.EventHandler
        {
            set { MyEventHandler = value; }
            get { return MyEventHandler; }
        }

        public void MyTriggerEvent(object sender, System.EventArgs e)
        {
            if (ScanEvent != null) ScanEvent.Invoke(sender, e);
        }

        void IScanner.TriggerEvent(object sender, System.EventArgs e)
        {
            MyTriggerEvent(sender, e);
        }

        public gclsIntermec()
        {
            _MyScans = null;
            _MyReader = null;
            _MyEventHandler = null;
            _MyStatus = false;
        }
        
        //MY FUNCTIONS
        public bool ScannerEnable
        {
            get
            {
                return _MyReader.ScannerEnable;
            }

            set
            {
                _MyReader.ScannerEnable = value;
            }
        }

    }
}
