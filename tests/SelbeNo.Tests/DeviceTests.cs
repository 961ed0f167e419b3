using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    // The scanners and the wireless signal through the program's own Scanning and NetworkStatus, as
    // gmdlMain.InitializeSystem starts them, with the scanner type chosen in the settings; the devices
    // are the stand-ins of stubs/Devices.
    public class DeviceTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "selbeno-dev-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        int scans;

        public DeviceTests()
        {
            Directory.CreateDirectory(dir);
            gmdlMain.DataDir = dir;
            gmdlMain.HistoryDir = dir;
            GlobalInfo.Translation = new clsTranslate();
            Assert.True(gmdlMain.InitializeInfoDatabase());
        }

        public void Dispose()
        {
            Scanning.TermReader();
            NetworkStatus.Terminate();
            GlobalInfo.CloseDatabases();
            GlobalInfo.InfoDB.Close();
            Directory.Delete(dir, true);
        }

        void Start(string scannerType)
        {
            GlobalInfo.Info.setScannerType = scannerType;
            Assert.True(Scanning.InitReader());
            Scanning.MyEventHandler = (s, e) => scans++;
            Scanning.StartRead();
        }

        [Fact]
        public void SymbolReadBecomesTheProgramsScan()
        {
            Start("Symbol");
            Assert.Equal("Motorola/Zebra", Scanning.ScannerDesc);

            // Each read re-arms the reader, so the next label is read too, and each raises the scan once.
            Assert.True(Symbol.Barcode.Reader.Trigger("A100"));
            Assert.True(Symbol.Barcode.Reader.Trigger("B200"));
            Assert.Equal(2, scans);
            // Re-arming keeps the one read handler on the reader.
            object reader = typeof(gclsSymbol).GetField("_MyReader", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Single(((Delegate)typeof(Symbol.Barcode.Reader).GetField("ReadNotify", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(reader)).GetInvocationList());
            Assert.Equal("A100", GlobalInfo.gblScans.Dequeue());
            Assert.Equal("B200", GlobalInfo.gblScans.Dequeue());

            // Stopping flushes the armed read: a label is no longer taken.
            Scanning.StopRead();
            Assert.False(Symbol.Barcode.Reader.Trigger("C300"));
            Assert.Equal(0, GlobalInfo.gblScans.Count);
        }

        // Help > Scan Test: a message box over the screen stops the reader, which reads again once
        // the screen is back.
        [Fact]
        public void ScanTestListsAScanReadAfterTheScreenComesBack()
        {
            GlobalInfo.myAssembly = typeof(gmdlMain).Assembly;
            gmdlMain.CurrentForm = string.Empty;
            Start("Symbol");
            ScanTest frm = My.MyProject.Forms.ScanTest;
            frm.Show();
            foreach (string on in new[] { "OnActivated", "OnDeactivate", "OnActivated" })
                DirectFormTests.Raise(frm, on);
            Assert.True(Symbol.Barcode.Reader.Trigger("A100"));
            Assert.Equal("A100", ((System.Data.DataTable)frm.dgInfo.DataSource).Rows[0][0]);
            frm.Dispose();
        }

        [Fact]
        public void IntermecReadBecomesTheProgramsScan()
        {
            Start("Intermec");
            Assert.Equal("Intermec", Scanning.ScannerDesc);

            Assert.True(Intermec.DataCollection2.BarcodeReader.Trigger("A100"));
            Assert.Equal(1, scans);
            Assert.Equal("A100", GlobalInfo.gblScans.Dequeue());

            Scanning.StopRead();
            Assert.False(Intermec.DataCollection2.BarcodeReader.Trigger("B200"));
            // A restart attaches the read handler again.
            Scanning.StartRead();
            Assert.True(Intermec.DataCollection2.BarcodeReader.Trigger("B200"));
            Assert.Equal(2, scans);
        }

        [Fact]
        public void SignalStrengthReachesNetworkStatus()
        {
            GlobalInfo.SignalImages = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
            Color[] colors = { Color.Green, Color.YellowGreen, Color.Yellow, Color.Orange, Color.Red, Color.Gray };
            foreach (Color c in colors)
            {
                Bitmap b = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(b)) g.Clear(c);
                GlobalInfo.SignalImages.Images.Add(b);
            }
            GlobalInfo.Info.setScannerType = "Symbol";
            Assert.True(NetworkStatus.Initialize());
            PictureBox picture = NetworkStatus.CreateImage();
            NetworkStatus.Image = picture;

            Symbol.Fusion.WLAN.Adapter.ReportSignal(-65);
            Assert.Equal(35, NetworkStatus.Strength());
            Assert.Equal("GoodSignal", NetworkStatus.Signal());
            Assert.Equal(Color.YellowGreen.ToArgb(), ((Bitmap)picture.Image).GetPixel(8, 8).ToArgb());

            // A change of quality changes the picture.
            Symbol.Fusion.WLAN.Adapter.ReportSignal(-90);
            Assert.Equal("NoSignal", NetworkStatus.Signal());
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)picture.Image).GetPixel(8, 8).ToArgb());
        }
    }
}
