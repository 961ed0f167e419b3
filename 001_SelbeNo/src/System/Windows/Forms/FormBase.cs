/*
 * Base form that connects a window to the shared scanner. While the form is active and
 * ScannerEnabled is set, it installs its own handler in SelbeNo.Scanning and starts reading; on
 * deactivate it removes the handler and stops reading. Each scan event drains the global gblScans
 * queue on the form's thread and passes every entry to the virtual ProcessInput, which derived
 * forms override.
 */
using System;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    public class FormBase : System.Windows.Forms.Form
    {
        internal readonly SelbeNo.gclsInfo.eProgram EProgram;
        internal bool ScannerEnabled;
        System.EventHandler ScanEventHandler;
        private delegate void CallProcessScan();

        /// <summary>
        /// Set at the start of each drain, before anything is dequeued: true when the queue holds
        /// the entry built from ScanStart, "P" and ScanEnd.
        /// </summary>
        public bool ScanHasProcessFlag;



        public FormBase(SelbeNo.gclsInfo.eProgram Program)
        {
            ScannerEnabled = true;
            this.EProgram = Program;
            ScanEventHandler = new EventHandler(HandleScan);
        }

        /// <summary>
        /// When called off the form's thread, the drain is posted to the form with BeginInvoke.
        /// While a drain is running the call is skipped, because that loop keeps dequeuing and will
        /// pick up the new entries as well.
        /// </summary>
        internal virtual void HandleScan(object sender, System.EventArgs e)
        {
            if (!ProcessingScans)
            {
                if (this.InvokeRequired)
                {
                    CallProcessScan ps = new CallProcessScan(ProcessScans);
                    this.BeginInvoke(ps);
                }
                else
                {
                    ProcessScans();
                }
            }
        }

        protected override void OnActivated(System.EventArgs e)
        {
            if (ScannerEnabled)
            {
                // The comparison keeps the reader from being restarted when the form is
                // reactivated with its handler still installed.
                if (SelbeNo.Scanning.MyEventHandler != ScanEventHandler)
                {
                    SelbeNo.Scanning.MyEventHandler = ScanEventHandler;
                    SelbeNo.Scanning.StartRead();
                }
            }
            base.OnActivated(e);
        }
        protected override void OnDeactivate(EventArgs e)
        {
            if (ScannerEnabled)
            {
                SelbeNo.Scanning.MyEventHandler = null;
                SelbeNo.Scanning.StopRead();
            }
            base.OnDeactivate(e);
        }
        internal bool ProcessingScans;
        /// <summary>
        /// The finally resets the flag even if ProcessInput throws; a flag left true would make
        /// HandleScan ignore every later scan.
        /// </summary>
        internal virtual void ProcessScans()
        {
            this.ProcessingScans = true;
            this.ScanHasProcessFlag = SelbeNo.GlobalInfo.gblScans.Contains(SelbeNo.GlobalInfo.Info.ScanStart + "P" + SelbeNo.GlobalInfo.Info.ScanEnd);
            try
            {
                while (SelbeNo.GlobalInfo.gblScans.Count > 0)
                {
                    ProcessInput(SelbeNo.GlobalInfo.gblScans.Dequeue().ToString());
                }
            }
            finally
            {
                this.ProcessingScans = false;
            }
        }
        internal virtual void ProcessInput(string Scan)
        {
        }


    }

}
