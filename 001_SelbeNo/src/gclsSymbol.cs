using System;
using Symbol;
using System.Collections.Generic;
using System.Data.SqlServerCe;

/*****************************************************************************
   CLASS:				gclsSymbol

   DESCRIPTION:		    This Class contains the methods to for the Symbol
                        Barcode Scanner.

 *****************************************************************************/
namespace SelbeNo
{
    /// <summary>
    /// Wraps the Symbol barcode reader behind IScanner. Reader, reader data and status are static,
    /// so every instance shares one physical reader and constructing a new instance closes and
    /// resets that shared state.
    /// </summary>
    public class gclsSymbol : IScanner
    {
        private EventHandler im;

        public event EventHandler ScanEvent
        {
            add
            {
                im += value;
            }
            remove
            {
                im -= value;
            }
        }
        /*************************** GRID DECLARATION ****************************/
        private static List<object> _MyScans = null;

        /*************************** READER INSTANCE ****************************/
        private static Symbol.Barcode.Reader _MyReader = null;

        /*************************** READER DATA INSTANCE ****************************/
        private static Symbol.Barcode.ReaderData _MyReaderData = null;

        /*************************** Event Handler INSTANCE ****************************/
        private static EventHandler _MyEventHandler = null;

        /*************************** Status INSTANCE ****************************/
        private static bool _MyStatus = false;
        /*************************** Last Data INSTANCE ****************************/
        private static string _LastData = null;

        /// <summary>
        /// Closes a reader opened through an earlier instance, then clears the shared static fields.
        /// </summary>
        public gclsSymbol()
        {
            TermReader();
            _MyScans = null;
            _MyReader = null;
            _MyReaderData = null;
            _MyEventHandler = null;
            _MyStatus = false;
        }

        public string LastData { get { return _LastData; } }
        public bool Status()
        {
            return _MyStatus;
        }
        /// <summary>
        /// Returns true only when the reader was created, enabled and configured. It replaces the
        /// global scan queue before any check, so even a failed or repeated call discards queued
        /// scans.
        /// </summary>
        public bool InitReader()
        {
            Boolean rtnValue = false;
            GlobalInfo.gblScans = new ScanQueue<string>();
            // A second call while a reader exists returns false and leaves the reader and its
            // status as they are.
            if (_MyReader != null)
            {
                return (false); //Already allocated
            }
            _MyStatus = false;
            // On desktop Windows there is no Symbol hardware, so initialization stops before the
            // Symbol library is touched.
            if (gmdlUtility.Platform() == gmdlUtility.ePlatform.Win32NT)
            {
                return false;
            }

            try
            {
                _MyReader = new Symbol.Barcode.Reader();

            }
            catch
            {
                return (rtnValue);
            }
            //Creates an instance of "ReaderData" and specifies the default
            //ReaderDataTypes as "Text" and the ReaderDataLengths as "MaximumLabel".
            _MyReaderData = new Symbol.Barcode.ReaderData(
                Symbol.Barcode.ReaderDataTypes.Text,
                Symbol.Barcode.ReaderDataLengths.MaximumLabel);
            //Enables the reader's actions
            try
            {
                _MyReader.Actions.Enable();
            }
            catch
            {
                return (rtnValue);
            }

            // Set the ScanType
            _MyReader.Parameters.ScanType =
                Symbol.Barcode.ScanTypes.Foreground;

            // Success beep length, in milliseconds.
            _MyReader.Parameters.Feedback.Success.BeepTime = 100;

            // Status is set only after every step succeeded; StartRead, StopRead and TermReader
            // all do nothing while it is false.
            _MyStatus = true;
            rtnValue = true;
            return (rtnValue);
        }
        /// <summary>
        /// Arms one asynchronous read. ReadNotify calls this again after each good scan to keep
        /// reading continuously.
        /// </summary>
        public void StartRead()
        {
            if (_MyStatus == false)
            {
                return;
            }
            // The handler is attached once, whatever the number of calls, including the re-arm
            // from ReadNotify, so StopRead removes it.
            if (_MyReader != null && _MyReaderData != null)
            {
                //Subscribes the "ReadNotify" event
                _MyReader.ReadNotify -= new EventHandler(this.ReadNotify);
                _MyReader.ReadNotify += new EventHandler(this.ReadNotify);
                //Calls "Read" if "IsPending" is false, otherwise it will cause an exception.
                if (_MyReaderData.IsPending == false)
                {
                    try
                    {
                        _MyReader.Actions.Read(_MyReaderData);
                    }
                    catch
                    {
                        // A failed Read marks the reader unusable, which also makes StopRead and
                        // TermReader return early without releasing it.
                        _MyStatus = false;
                        return;
                    }
                }
            }

        }
        /// <summary>
        /// Removes one ReadNotify subscription and flushes the pending read so no further
        /// notification arrives for it.
        /// </summary>
        public void StopRead()
        {
            if (_MyStatus == false)
            {
                return;
            }
            if (_MyReader != null)
            {
                //Unsubscribes the "ReadNotify" event
                _MyReader.ReadNotify -= new EventHandler(this.ReadNotify);
                //Calls "Flush" to cancel the corresponding outstanding operation of "ReaderData".
                _MyReader.Actions.Flush();
            }
        }
        /// <summary>
        /// Releases the reader and its data buffer in that order, after disabling actions. It is
        /// skipped entirely when Status is false.
        /// </summary>
        public void TermReader()
        {
            if (_MyStatus == false)
            {
                return;
            }
            if (_MyReader != null)
            {

                _MyReader.Actions.Disable();
                //Removes the reader's instance
                _MyReader.Dispose();
                _MyReader = null;
            }
            if (_MyReaderData != null)
            {
                _MyReaderData.Dispose();
                _MyReaderData = null;
            }
            if (_MyScans != null)
            {
                _MyScans.Clear();
                _MyScans = null;
            }
            _MyStatus = false;


        }
        //This sub procedure is invoked when a barcode is read.
        private void ReadNotify(Object sender, System.EventArgs e)
        { //dispatch the data

            // Try to Get
            Symbol.Barcode.ReaderData NextData = _MyReader.GetNextReaderData();

            // If the data is good, retrieve the data
            if (NextData.Result == Symbol.Results.SUCCESS)
            {
                // The scan is stored and queued before the read is re-armed and before listeners
                // run, so a listener can already read LastData and dequeue the scan.
                _LastData = NextData.Text;
                GlobalInfo.gblScans.AddToQueue(NextData.Text);
                StartRead();

                // Forwards the reader's own sender and arguments; listeners receive no scan text
                // and must read it from LastData or the global queue.
                if (im != null) im(sender, e);

            }

        }

        /// <summary>
        /// Holds at most one handler that is set through this property. Assigning a new one removes
        /// the previous one from the ScanEvent list first, so it is not added twice.
        /// </summary>
        public EventHandler MyEventHandler
        {
            get { return _MyEventHandler; }
            set
            {
                if (_MyEventHandler != null)
                {
                    im -= _MyEventHandler;
                }
                _MyEventHandler = value;
                if (_MyEventHandler != null)
                {
                    im += _MyEventHandler;
                }
            }
        }

        EventHandler IScanner.EventHandler
        {
            get
        {
                return MyEventHandler;
            }
            set
            {
                MyEventHandler = value;
            }
        }
        /// <summary>
        /// Raises ScanEvent without a scan, using the caller's sender and arguments.
        /// </summary>
        public void MyTriggerEvent(object sender, EventArgs e)
        {
            if (im != null) im(sender, e);
        }
        void IScanner.TriggerEvent(object sender, EventArgs e)
        {
            MyTriggerEvent(sender, e);
        }
    }
}
