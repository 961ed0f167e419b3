/*
 * Implements IScanner without any reader: InitReader only replaces the global scan queue
 * GlobalInfo.gblScans and returns true, start, stop and terminate do nothing, Status always
 * reports true, and LastData is always empty. ScanEvent fires only when MyTriggerEvent or
 * IScanner.TriggerEvent is called.
 */
using System;
using System.Windows.Forms;

namespace SelbeNo
{
	public class gclsNoScanner : IScanner
	{
		public event EventHandler ScanEvent;
		public string LastData
		{
			get { return string.Empty; }
		}
		/// <summary>
		/// Static, so one handler is shared by every instance. The setter detaches the old handler
		/// from this instance's ScanEvent before attaching the new one, so reassigning never leaves
		/// both subscribed there.
		/// </summary>
		private static EventHandler _MyEventHandler;
		public EventHandler MyEventHandler
		{
			get { return _MyEventHandler; }
			set
			{
				if (!(_MyEventHandler == null))
					ScanEvent -= _MyEventHandler;
				_MyEventHandler = value;
				if (!(_MyEventHandler == null))
					ScanEvent += _MyEventHandler;
			}
		}
		EventHandler IScanner.EventHandler
		{
			get { return MyEventHandler; }
			set { MyEventHandler = value; }
		}
		public bool InitReader()
		{
			GlobalInfo.gblScans = new ScanQueue<string>();
			return true;
		}
		public void StartRead()
		{
		}
		public bool Status()
		{
			return true;
		}
		public void StopRead()
		{
		}
		public void TermReader()
		{
		}
		public void MyTriggerEvent(object sender, System.EventArgs e)
		{
			if (ScanEvent != null)
				ScanEvent(sender, e);
		}
		void IScanner.TriggerEvent(object sender, System.EventArgs e)
		{
			MyTriggerEvent(sender, e);
		}
		public gclsNoScanner()
		{
			_MyEventHandler = null;
		}
	}
}
