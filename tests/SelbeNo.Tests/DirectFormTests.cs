using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    /// <summary>
    /// A program screen opened as the run loop opens it, driven by scans through the form's own
    /// scan queue. Message boxes are answered by a timer, which records their text.
    /// </summary>
    public class DirectFormTests
    {
        internal static readonly List<string> Boxes = new List<string>();

        /// <summary>
        /// Starts the program's system in a new data folder, with no server behind it.
        /// </summary>
        internal static void Start()
        {
            string dir = Path.Combine(Path.GetTempPath(), "selbeno-df-" + Guid.NewGuid().ToString("N"));
            typeof(gmdlMain).GetMethod("SetCmdOptions", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { "/data=" + dir } });
            Assert.True((bool)typeof(gmdlMain).GetMethod("SetDataDirectory", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
            // The handheld's DataWedge scanner service is not on this machine.
            File.WriteAllText(gmdlMain.DataDir + "Global.ini", "datawedge=no" + Environment.NewLine);
            gmdlMain.Exiting = false;
            NewScreens();
            gmdlMain.CurrentForm = string.Empty;
            gmdlMain.ReturnForm = null;
            GlobalInfo.gblDemo = GlobalInfo.Demo.No;
            GlobalInfo.SYSPRO = null;
            gmdlMain.LoadImages();
            Assert.True(gmdlMain.InitializeSystem());
            // Every screen is sized by the display factor of the first screen set up: in the program
            // the splash, set up on an activation Xvfb (no window manager) does not give it.
            Window.GlobalFormSetup(My.MyProject.Forms.Splash);
        }

        /// <summary>
        /// Disposes the screens the program keeps for their next opening (My.MyProject.Forms), so a
        /// new start makes each afresh, loaded with its own settings.
        /// </summary>
        internal static void NewScreens()
        {
            foreach (Form frm in My.MyProject.MyForms.Forms.Cast<Form>().ToList()) { frm.Dispose(); }
            My.MyProject.MyForms.Forms.Clear();
        }

        internal static void Stop()
        {
            GlobalInfo.InfoDB.Close();
            GlobalInfo.Info = null;
            GlobalInfo.SYSPRO = null;
        }

        internal static void Scan(DirectForm frm, string code, string data)
        {
            GlobalInfo.gblScans.Enqueue(GlobalInfo.Info.ScanStart + code + GlobalInfo.Info.ScanEnd + data);
            frm.ProcessScans();
            Application.DoEvents();
        }

        /// <summary>
        /// Shows the screen modally (or runs Show, which shows it), runs Steps once it is shown, and
        /// fails if the screen does not close by itself within ten seconds.
        /// </summary>
        internal static void Run(Form frm, Action Steps, Action Show = null)
        {
            Boxes.Clear();
            Timer boxes = new Timer();
            boxes.Interval = 100;
            boxes.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (f.GetType().Name != "MessageBoxForm") { continue; }
                    System.Reflection.FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Boxes.Add(text == null ? f.Text : (string)text.GetValue(f));
                    f.DialogResult = DialogResult.OK;
                    f.Close();
                }
            };
            bool timedOut = false;
            Timer guard = new Timer();
            guard.Interval = 10000;
            guard.Tick += delegate { guard.Stop(); timedOut = true; frm.Close(); };
            frm.Shown += delegate { Steps(); };
            boxes.Start();
            guard.Start();
            try
            {
                if (Show == null) frm.ShowDialog(); else Show();
            }
            finally
            {
                // The program keeps the screen for its next opening; with no window manager to activate
                // it then, a test opening it again gets it made afresh. A failed step leaves no timer
                // answering the boxes of the tests after it.
                frm.Dispose();
                boxes.Dispose();
                guard.Dispose();
            }
            Assert.False(timedOut, "the screen did not close from the chain: " + string.Join(" / ", Boxes));
        }

        [Fact]
        public void ScannedFieldIsPostedThroughTheScreensPerformPost()
        {
            Start();
            string so = null, posted = null, afterReset = null;
            try
            {
                GlobalInfo.gblProgram = gclsInfo.eProgram.eSOTransfer;
                clsFrmSOTransfers frm = My.MyProject.Forms.clsFrmSOTransfers;
                Run(frm, delegate
                {
                    Scan(frm, "O", "123");
                    so = frm.tbSO.Text;
                    // Post runs the screen's PerformPost: the order passes its check and goes
                    // into Post, then the order query fails as no server answers.
                    Scan(frm, "P", string.Empty);
                    posted = Post.SO;
                    // Reset clears the screen, order included; Exit closes it.
                    Scan(frm, "R", string.Empty);
                    afterReset = frm.tbSO.Text;
                    Scan(frm, "E", string.Empty);
                });
            }
            finally
            {
                Stop();
            }

            Assert.Equal("123", so);
            Assert.EndsWith("123", posted);
            Assert.Contains("Unable to query sales order", Boxes);
            Assert.Equal(string.Empty, afterReset);
        }

        internal static void Raise(Form frm, string on)
        {
            typeof(Form).GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frm, new object[] { EventArgs.Empty });
        }

        // Scan Entry, from the screen's context menu: the input form takes the scanner while it is
        // up and gives it back to the screen, which under Mono is not activated again.
        [Fact]
        public void ScanEntryReachesTheScreenBelowTheInputForm()
        {
            Start();
            string so = null;
            try
            {
                Scanning.InitReader();
                GlobalInfo.gblProgram = gclsInfo.eProgram.eSOTransfer;
                clsFrmSOTransfers frm = My.MyProject.Forms.clsFrmSOTransfers;
                InputForm input = My.MyProject.Forms.InputForm;
                // The activations Mono gives under a window manager: the screen, the input form,
                // the input form's deactivation as it closes, and nothing more for the screen.
                EventHandler shown = delegate { Raise(input, "OnActivated"); input.tbInput.Text = GlobalInfo.Info.ScanStart + "O" + GlobalInfo.Info.ScanEnd + "123"; input.btnOk.PerformClick(); };
                FormClosedEventHandler closed = delegate { Raise(input, "OnDeactivate"); };
                input.Shown += shown;
                input.FormClosed += closed;
                Run(frm, delegate
                {
                    Raise(frm, "OnActivated");
                    frm.ContextMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Scan Entry").PerformClick();
                    so = frm.tbSO.Text;
                    Scan(frm, "E", string.Empty);
                });
                input.Shown -= shown;
                input.FormClosed -= closed;
            }
            finally
            {
                Stop();
            }
            Assert.Equal("123", so);
        }
    }
}
