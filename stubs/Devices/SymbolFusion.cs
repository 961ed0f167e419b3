// Stand-in for the Symbol Fusion WLAN SDK (Symbol.Fusion), which this machine lacks: one wireless
// adapter with no radio. Its signal is the level last reported through Adapter.ReportSignal (dBm);
// until one is reported there is no information. Quality follows the level in bands and a change
// of band raises SignalQualityChanged.
using System;

namespace Symbol.Fusion
{
    public enum FusionAccessType { STATISTICS_MODE }

    public class Config : IDisposable
    {
        public Config(FusionAccessType accessType)
        {
        }

        public void Dispose()
        {
        }
    }
}

namespace Symbol.Fusion.WLAN
{
    public class StatusChangeArgs : EventArgs
    {
    }

    public class WLAN : IDisposable
    {
        public Adapter[] Adapters = { new Adapter() };

        public WLAN(FusionAccessType accessType)
        {
        }

        public void Dispose()
        {
            foreach (Adapter adapter in Adapters)
                adapter.Release();
        }
    }

    public class Adapter
    {
        public enum SignalQualityRange
        {
            ExcellentSignal,
            GoodSignal,
            WeakSignal,
            VeryPoorSignal,
            NoSignal,
            InformationNotAvailable
        }

        public delegate void SignalQualityHandler(object sender, StatusChangeArgs e);

        private static int? level;
        private static event EventHandler reported;

        public event SignalQualityHandler SignalQualityChanged;
        private SignalQualityRange lastQuality = SignalQualityRange.InformationNotAvailable;

        public Adapter()
        {
            reported += OnReported;
        }

        /// <summary>
        /// The radio's signal level, in dBm (for example -65).
        /// </summary>
        public static void ReportSignal(int dBm)
        {
            level = dBm;
            if (reported != null)
                reported(null, EventArgs.Empty);
        }

        public int SignalStrength
        {
            get
            {
                if (level == null)
                    throw new InvalidOperationException("No signal information is available.");
                return level.Value;
            }
        }

        public SignalQualityRange SignalQuality
        {
            get
            {
                if (level == null) return SignalQualityRange.InformationNotAvailable;
                if (level >= -55) return SignalQualityRange.ExcellentSignal;
                if (level >= -67) return SignalQualityRange.GoodSignal;
                if (level >= -75) return SignalQualityRange.WeakSignal;
                if (level >= -85) return SignalQualityRange.VeryPoorSignal;
                return SignalQualityRange.NoSignal;
            }
        }

        internal void Release()
        {
            reported -= OnReported;
        }

        private void OnReported(object sender, EventArgs e)
        {
            SignalQualityRange quality = SignalQuality;
            if (quality == lastQuality)
                return;
            lastQuality = quality;
            if (SignalQualityChanged != null)
                SignalQualityChanged(this, new StatusChangeArgs());
        }
    }
}
