using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelbeNo
{
    /// <summary>
    /// Static front for the network provider, as Scanning is for the scanner: Symbol devices get
    /// gclsSymbolNetwork, everything else gclsNoNetwork. The current form hands over its signal
    /// picture in Image, and the picture follows the provider's Changed event.
    /// </summary>
    public class NetworkStatus
    {
        private static INetwork Network;
        private static PictureBox imgSignal;

        public static bool Initialize()
        {
            gclsInfo.eScanner type = GlobalInfo.Info.ScannerType;
            // The OEM string comes from Windows CE, so only a handheld looks at it.
            if (type == gclsInfo.eScanner.None && gmdlUtility.Platform() == gmdlUtility.ePlatform.WindowsCE)
            {
                string oem = gmdlUtility.GetOemInfo().ToLower();
                if (oem.IndexOf("symbol") > -1 || oem.IndexOf("motorola") > -1)
                {
                    type = gclsInfo.eScanner.Symbol;
                }
            }
            if (type == gclsInfo.eScanner.Symbol)
            {
                Network = new gclsSymbolNetwork();
            }
            else
            {
                Network = new gclsNoNetwork();
            }
            Network.Changed += Network_Changed;
            return Network.Initialize();
        }

        public static void Terminate()
        {
            if (Network != null)
            {
                Network.Changed -= Network_Changed;
                Network.Terminate();
                Network = null;
            }
            imgSignal = null;
        }

        /// <summary>
        /// The picture that shows the signal; null stops updating the previous one.
        /// </summary>
        public static PictureBox Image
        {
            set
            {
                imgSignal = value;
                Refresh();
            }
        }

        public static void ClearImage()
        {
            imgSignal = null;
        }

        /// <summary>
        /// A signal picture of the standard size, scaled to the display.
        /// </summary>
        public static PictureBox CreateImage()
        {
            PictureBox img = new PictureBox();
            img.Name = "imgSignal";
            img.Size = new Size((int)(16f * GlobalInfo.gblDisplayFactor.Width), (int)(18f * GlobalInfo.gblDisplayFactor.Height));
            img.SizeMode = PictureBoxSizeMode.StretchImage;
            img.TabStop = false;
            return img;
        }

        /// <summary>
        /// Fits the signal image to the picture's current size.
        /// </summary>
        public static void Resize()
        {
            if (imgSignal == null)
                return;
            imgSignal.SizeMode = PictureBoxSizeMode.StretchImage;
            Refresh();
        }

        public static string Signal()
        {
            return (Network == null) ? string.Empty : Network.Signal();
        }

        public static int Strength()
        {
            return (Network == null) ? 99 : Network.Strength();
        }

        private static void Network_Changed(object sender, EventArgs e)
        {
            Refresh();
        }

        private static void Refresh()
        {
            if (imgSignal == null || Network == null || GlobalInfo.SignalImages == null)
                return;
            imgSignal.Image = Network.SetSignal();
        }
    }
}
