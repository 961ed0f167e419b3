/*
 * Reports the signal of the first adapter in the Fusion WLAN stack as a number, a text and an
 * image, and raises Changed whenever that adapter reports a quality change. Initialize opens the
 * config and WLAN objects in statistics mode, takes adapter 0 and hooks its quality event.
 * Terminate unhooks and disposes them again. Until Initialize succeeds, the read methods return
 * their fallback values, and read failures go to ErrorMessage instead of being thrown.
 */
using System;
using Symbol.Fusion.WLAN;
using Symbol.Fusion;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace SelbeNo
{
	public class gclsSymbolNetwork:INetwork
	{
		
		/// <summary>
		/// Fallback that Strength returns when no adapter is set or the read throws.
		/// </summary>
		private const int noSignal = 99;
		
		private Symbol.Fusion.Config myConfig;
		private Symbol.Fusion.WLAN.WLAN myWLAN;
		private Symbol.Fusion.WLAN.Adapter myAdapter;
		private Symbol.Fusion.WLAN.Adapter.SignalQualityHandler mySignalQualityHandler;
		private string sError;

		public string ErrorMessage {
			get { return sError; }
			set { sError = value; }
		}

		public int Strength()
		{
			if (myAdapter == null)
				return noSignal;
			int pmSignal;
			try {
				
				// Shifts the adapter reading up by 100, so a reading of -60 gives 40.
				pmSignal = 100 + myAdapter.SignalStrength;
				
			} catch (Exception ex) {
				
				this.sError = ex.Message;
				pmSignal = noSignal;
				
			}
			return pmSignal;
		}
		
		public string Signal()
		{
			if (myAdapter == null)
				return "Unknown";
			try {
				
				return myAdapter.SignalQuality.ToString();
				
			} catch (Exception ex) {
				
				this.sError = ex.Message;
				
			}
			return "Unknown";
		}
		
		public string SetSignalName()
		{
			return string.Empty;
		}
		
		/// <summary>
		/// Maps the adapter's quality range to one of six images in GlobalInfo.SignalImages.
		/// Indices 0 to 4 run from excellent to no signal, and 5 is used when no adapter is set or
		/// the quality can't be read. Any other value falls back to 0.
		/// </summary>
		public Image SetSignal()
		{
			if (myAdapter == null)
				return GlobalInfo.SignalImages.Images[5];
			
			Symbol.Fusion.WLAN.Adapter.SignalQualityRange pmReturn = Symbol.Fusion.WLAN.Adapter.SignalQualityRange.ExcellentSignal;
			
			try {
				
				pmReturn = myAdapter.SignalQuality;
				
			} catch {
				
				pmReturn = Symbol.Fusion.WLAN.Adapter.SignalQualityRange.InformationNotAvailable;
				
			}
			
			switch (pmReturn) {
				
				case Symbol.Fusion.WLAN.Adapter.SignalQualityRange.ExcellentSignal:
					return GlobalInfo.SignalImages.Images[0];
				case Symbol.Fusion.WLAN.Adapter.SignalQualityRange.GoodSignal:
					return GlobalInfo.SignalImages.Images[1];
				case Symbol.Fusion.WLAN.Adapter.SignalQualityRange.WeakSignal:
					return GlobalInfo.SignalImages.Images[2];
				case Symbol.Fusion.WLAN.Adapter.SignalQualityRange.VeryPoorSignal:
					return GlobalInfo.SignalImages.Images[3];
				case Symbol.Fusion.WLAN.Adapter.SignalQualityRange.NoSignal:
					return GlobalInfo.SignalImages.Images[4];
				case Symbol.Fusion.WLAN.Adapter.SignalQualityRange.InformationNotAvailable:
					return GlobalInfo.SignalImages.Images[5];
				
				default:
					return GlobalInfo.SignalImages.Images[0];
				
			}	
		}
		public event EventHandler Changed;
		
		protected virtual void OnChanged()
		{
			if (Changed != null)
				Changed(this, null);
		}
		
		private void myAdapter_SignalQualityChanged(object sender, Symbol.Fusion.WLAN.StatusChangeArgs e)
		{
			
			OnChanged();
			
		}
		
		public bool Initialize()
		{
			
			bool pmReturn = false;
			
			// Once myConfig is set, this returns false without reopening anything. That applies to
			// a second call and also to a call after a later step failed, so both need Terminate
			// first.
			if (myConfig != null)
				return pmReturn;
			
			sError = string.Empty;
			
			try {
				
				myConfig = new Symbol.Fusion.Config(Symbol.Fusion.FusionAccessType.STATISTICS_MODE);
				
			} catch (Exception ex) {
				
				sError = ex.Message;
				return false;
				
			}
			
			try {
				
				myWLAN = new Symbol.Fusion.WLAN.WLAN(Symbol.Fusion.FusionAccessType.STATISTICS_MODE);
				
			} catch (Exception ex) {
				
				sError = ex.Message;
				return false;
				
			}
			
			try {
				
				// An empty adapter list throws here and makes Initialize return false.
				myAdapter = myWLAN.Adapters[0];
				
			} catch (Exception ex) {
				
				sError = ex.Message;
				return false;
				
			}
			
			if (myAdapter != null) {
				
				try {
					
					mySignalQualityHandler = new Symbol.Fusion.WLAN.Adapter.SignalQualityHandler(myAdapter_SignalQualityChanged);
					myAdapter.SignalQualityChanged += mySignalQualityHandler;
					
				} catch (Exception ex) {
					
					sError = ex.Message;
					return false;
					
				}
				
			}
			
			return true;
			
		}
		
		public void Terminate()
		{
			
			// Unhooks the handler before dropping the adapter, so no quality event reaches this
			// object after Terminate.
			if (myAdapter != null) {
				
				myAdapter.SignalQualityChanged -= mySignalQualityHandler;
				myAdapter = null;
				
			}
			
			if (myWLAN != null) {
				
				myWLAN.Dispose();
				myWLAN = null;
				
			}
			
			if (myConfig != null) {
				
				myConfig.Dispose();
				myConfig = null;
				
			}
			
		}
		
	}
	
}
