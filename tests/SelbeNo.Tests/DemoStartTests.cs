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
    /// The program started in its own demo mode from the shipped 001_SelbeNo/Demo folder, copied to
    /// a temp folder: the working folder the demo back end reads its files from, with the data
    /// folder Data/ (Global.ini) in it.
    /// A timer plays the user: it answers message boxes and records their text, and fills in and
    /// clicks the screens. Xvfb runs no window manager, so the timer gives each new screen the
    /// activation a window manager would.
    /// </summary>
    public class DemoStartTests
    {
        readonly List<string> Boxes = new List<string>();
        readonly HashSet<Form> Activated = new HashSet<Form>();

        internal static string DemoFolder()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                string demo = Path.Combine(d.FullName, "001_SelbeNo", "Demo");
                if (File.Exists(Path.Combine(demo, "Data", "Global.ini"))) { return demo; }
            }
            throw new DirectoryNotFoundException("001_SelbeNo/Demo");
        }

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// The demo folder copied to a new folder, which becomes the working folder. Of the data
        /// folder only the shipped Global.ini: a demo start leaves its databases and logs there.
        /// </summary>
        internal static void StartFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "selbeno-demo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Data"));
            foreach (string f in Directory.GetFiles(DemoFolder()).Concat(new[] { Path.Combine(DemoFolder(), "Data", "Global.ini") }))
                File.Copy(f, f.Replace(DemoFolder(), dir));
            typeof(gmdlMain).GetMethod("SetCmdOptions", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { "/data=" + Path.Combine(dir, "Data"), "/temp=" + Path.Combine(dir, "temp") } });
            Assert.True((bool)typeof(gmdlMain).GetMethod("SetDataDirectory", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
            Environment.CurrentDirectory = dir;
            GlobalInfo.SYSPRO = null;
            // A new process has no program or screen open yet.
            GlobalInfo.gblProgram = gclsInfo.eProgram.eUnknown;
            DirectFormTests.NewScreens();
            gmdlMain.CurrentForm = string.Empty;
            gmdlMain.ReturnForm = null;
            GlobalInfo.gblScreenReset = false;
            GlobalInfo.Translation = new clsTranslate();
        }

        internal static void Reset(string cwd)
        {
            Environment.CurrentDirectory = cwd;
            gmdlMain.Exiting = false;
            GlobalInfo.gblDemo = GlobalInfo.Demo.No;
            GlobalInfo.SYSPRO = null;
            GlobalInfo.Info = null;
        }

        /// <summary>
        /// Every 100 ms: answers open message boxes (recording their text), gives newly shown
        /// screens their activation, then posts Step for the visible screens. Fails the run after
        /// 60 seconds by ending the application loop.
        /// </summary>
        Timer Drive(Action<Form> Step)
        {
            Timer t = new Timer();
            t.Interval = 100;
            DateTime end = DateTime.Now.AddSeconds(60);
            bool stepping = false;
            t.Tick += delegate
            {
                if (DateTime.Now > end) { t.Stop(); Boxes.Add("timed out"); Application.Exit(); return; }
                // The splash screen another start may have left up takes no part.
                List<Form> forms = Application.OpenForms.Cast<Form>().Where(f => f.Visible && !f.IsDisposed && !(f is Splash)).ToList();
                Activated.IntersectWith(forms);
                foreach (Form f in forms.Where(f => f.GetType().Name == "MessageBoxForm"))
                {
                    System.Reflection.FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Boxes.Add(text == null ? f.Text : (string)text.GetValue(f));
                    f.DialogResult = DialogResult.OK;
                    f.Close();
                    return;
                }
                // Posted, so a dialog a step opens does not hold up this timer; one at a time.
                if (stepping || forms.Count == 0) { return; }
                stepping = true;
                List<Form> fresh = forms.Where(f => Activated.Add(f)).ToList();
                forms[0].BeginInvoke(new Action(() =>
                {
                    try
                    {
                        foreach (Form f in fresh)
                            typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { EventArgs.Empty });
                        if (fresh.Count == 0)
                            foreach (Form f in forms) { Step(f); }
                    }
                    finally { stepping = false; }
                }));
            };
            return t;
        }

        static void Login(Form frm, string employee, string password)
        {
            Field<TextBox>(frm, "tbEmployee").Text = employee;
            Field<TextBox>(frm, "tbPassword").Text = password;
            Field<Button>(frm, "btnlogin").PerformClick();
        }

        [Fact]
        public void DemoStartReachesTheMenuWithTheDemoModules()
        {
            string cwd = Environment.CurrentDirectory;
            try
            {
                StartFolder();
                // What the user enters in the connection screen on the first start.
                Assert.True(gmdlMain.InitializeInfoDatabase());
                GlobalInfo.Info.WebServices = "http://127.0.0.1/";
                GlobalInfo.InfoDB.Close();

                List<string> modules = null;
                int[] loaded = null;
                bool settingsAsked = false;
                Timer t = Drive(f =>
                {
                    if (f is clsFrmEmployee && f.DialogResult == DialogResult.None && Field<TextBox>(f, "tbEmployee") != null)
                    {
                        Login(f, "DEMO", "demo");
                    }
                    else if (f is gfrmProgram)
                    {
                        List<string> buttons = f.Controls.Find("PanelBtns", true).SelectMany(p => p.Controls.Cast<Control>())
                            .SelectMany(c => c.Controls.Cast<Control>()).Where(c => c.Tag is gclsInfo.ModuleStruct)
                            .OrderBy(c => c.TabIndex).Select(c => c.Text).ToList();
                        if (buttons.Count == 0 && !settingsAsked)
                        {
                            // Services > Settings: the first start has no modules until the settings come.
                            settingsAsked = true;
                            f.Menu.MenuItems.Cast<MenuItem>().Single(m => m.Text == "Services").MenuItems.Cast<MenuItem>().Single(m => m.Text == "Settings").PerformClick();
                        }
                        else if (buttons.Count > 0 && GlobalInfo.Lists.Count() > 0)
                        {
                            // The menu downloads the reference lists (AutoUpdate); the code lists come near the end.
                            modules = buttons;
                            loaded = new[] { GlobalInfo.StockLookup.Count(), GlobalInfo.WhseLookup.Count(), GlobalInfo.Codes.Count() };
                            f.DialogResult = DialogResult.Cancel;
                        }
                    }
                });
                t.Start();
                Application.Run(new clsFrmRunLoop());
                t.Stop();

                Assert.DoesNotContain("timed out", Boxes);
                // The settings, then the reference lists they ask to download, all without an error.
                Assert.Equal(new[] { "New settings loaded" }, Boxes);
                Assert.NotNull(modules);
                // Menu 0 of the demo settings: the captions given there and the program names.
                Assert.Equal(new[] { "Adjustments", "Back Flushing", "Bin Transfers", "Job Issues", "Job Receipts", "Warehouse Transfers" }, modules.Take(6));
                Assert.Contains("Receiving", modules);
                Assert.Contains("License Plates", modules);
                Assert.Equal(39, modules.Count);
                Assert.Equal(new[] { 2, 3, 1 }, loaded);
            }
            finally
            {
                Reset(cwd);
            }
        }

        [Fact]
        public void FirstStartConnectionScreenGivesTheMenuBack()
        {
            Form menu = new Form();
            try
            {
                DirectFormTests.Start();
                menu.Show();
                Timer t = new Timer();
                t.Interval = 100;
                t.Tick += delegate
                {
                    gfrmRF f = Application.OpenForms.OfType<gfrmRF>().FirstOrDefault(x => x.Visible);
                    if (f == null) { return; }
                    t.Stop();
                    f.txtURL.Text = "http://127.0.0.1/SYSPROWebServices/";
                    f.txtUser.Text = "ADMIN";
                    f.txtCompany.Text = "0";
                    f.btnSave.PerformClick();
                };
                t.Start();
                Assert.True(GlobalInfo.Info.CheckRFSetup());
                t.Dispose();
                // The form the prompt came from is usable again once the screen is saved.
                Assert.True(menu.Enabled);
            }
            finally
            {
                menu.Dispose();
                DirectFormTests.Stop();
            }
        }

        [Fact]
        public void EmployeeCheckRefusesAWrongOrEmptyPassword()
        {
            string cwd = Environment.CurrentDirectory;
            try
            {
                StartFolder();
                gmdlMain.ReadINI(gmdlMain.DataDir + "Global.ini");
                Assert.Equal(GlobalInfo.Demo.Yes, GlobalInfo.gblDemo);
                Assert.True(gmdlMain.InitializeInfoDatabase());
                GlobalInfo.Info.WebServices = "http://127.0.0.1/";
                GlobalInfo.Info.setEmployeeCheck = "Verify";
                GlobalInfo.Info.InitializeSyspro();
                GlobalInfo.gblMessage = new clsMessage();
                gmdlMain.LoadImages();
                Scanning.InitReader();

                string[] tries = { "wrong", "", "demo" };
                int step = 0;
                clsFrmEmployee frm = new clsFrmEmployee();
                Timer t = Drive(f =>
                {
                    if (f != frm || f.DialogResult != DialogResult.None || step > Boxes.Count) { return; }
                    if (step == tries.Length) { return; }
                    Login(f, "DEMO", tries[step]);
                    step++;
                });
                t.Start();
                frm.ShowDialog();
                t.Stop();

                Assert.Equal(new[] { "Employee password incorrect", "Employee password incorrect" }, Boxes);
                Assert.Equal(DialogResult.OK, frm.DialogResult);
                Assert.Equal("DEMO", GlobalInfo.Info.Employee);
                GlobalInfo.InfoDB.Close();
            }
            finally
            {
                Reset(cwd);
            }
        }
    }
}
