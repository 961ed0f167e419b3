/*
 * Drives the program's start-up and shutdown and holds its shared helpers as static members. Main
 * reads the command-line options, sets up the directories, hooks the unhandled-exception and exit
 * handlers and runs clsFrmRunLoop. InitializeSystem reads the ini files, opens the info database
 * and the optional history database, and starts the scanner and the network monitor. State is
 * shared through static fields here and in GlobalInfo, so directory paths and the dw fields must
 * be set by their setup methods before other helpers read them. ExitSystem reverses start-up only
 * once, and the remaining methods show modal forms, back up or restore databases and post pick and
 * bin updates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Xml;

using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using SelbeNo.My;

namespace SelbeNo
{
    /// <summary>
    /// Every member is static, so all forms see the same directories, flags and wedge-process
    /// details through the fields below and through GlobalInfo.
    /// </summary>
    internal static class gmdlMain
    {
        /// <summary>
        /// DisableDataWedge sets this when it finds a wedge process. EnableDataWedge and DataWedge
        /// do nothing while it is false, so enabling can only follow a disable that found
        /// something.
        /// </summary>
        public static bool dwLoaded = false;
        /// <summary>
        /// True when the process was found under the tray executable name. It makes EnableDataWedge
        /// send the single tray command instead of the two-command pair.
        /// </summary>
        public static bool dwTray = false;
        /// <summary>
        /// Process id found by name. CheckHwnd compares each enumerated window's owning process
        /// against it; zero means no process was found.
        /// </summary>
        public static int dwPID = 0;
        /// <summary>
        /// The command ids reach CheckHwnd through these static fields, because DataWedge(int, int)
        /// passes an lParam of 0 and the callback gets nothing else but the window handle.
        /// </summary>
        public static int dwParam1 = 0;
        public static int dwParam2 = 0;

        #region Messages

        //Windows messages to send to Datawedge
        public const int WM_VSCROLL = 0x115;
        public const int SB_BOTTOM = 7;

        public const uint WM_MOUSEFIRST = 0x200;
        public const uint WM_MOUSEMOVE = 0x200;
        public const uint WM_LBUTTONDOWN = 0x201;
        public const uint WM_LBUTTONUP = 0x202;
        public const uint WM_LBUTTONDBLCLK = 0x203;
        public const uint WM_RBUTTONDOWN = 0x204;
        public const uint WM_RBUTTONUP = 0x205;
        public const uint WM_RBUTTONDBLCLK = 0x206;
        public const uint WM_MBUTTONDOWN = 0x207;
        public const uint WM_MBUTTONUP = 0x208;
        public const uint WM_MBUTTONDBLCLK = 0x209;

        public const uint MK_LBUTTON = 0x001;
        public const uint MK_RBUTTON = 0x002;
        public const uint MK_SHIFT = 0x004;
        public const uint MK_CONTROL = 0x008;
        public const uint MK_MBUTTON = 0x010;

        private const uint SW_HIDE = 0x00000;
        private const uint SW_SHOW = 0x00005;

        private const int wm_user = 0x0400;
        private const int wm_command = 0x0111;

        /// <summary>
        /// The _1 and _2 enable and disable values are sent as a pair to the process found under
        /// the second executable name. The _3 values go alone to the tray process.
        /// </summary>
        private const int dw_enable_1 = 0x61BE;
        private const int dw_disable_1 = 0x61C0;
        private const int dw_enable_2 = 0x61F1;
        private const int dw_disable_2 = 0x61F2;
        private const int dw_enable_3 = 0x8015;
        private const int dw_disable_3 = 0x8016;

        #endregion
        #region Constants

        public const int NoPack = 999999999;
        public const int NoTare = 999999999;
        public const int MasterPack = 999999998;
        public const int MasterTare = 999999998;
        public const char KeyPeriod = '.';

        /// <summary>
        /// Suffix of every file BackupDb writes. The full name is a fixed prefix, the database name
        /// and this suffix, placed in Backup_Folder().
        /// </summary>
        internal const string BACKUP_EXT = "_Backup.xml";
        private const string MIME_APK = "application/vnd.android.package-archive";

        #endregion
        #region API & Windows Control Functions

        // Declare functions
        [DllImport("coredll.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("coredll.dll", CharSet = CharSet.Auto)]
        private static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);

        [DllImport("coredll.dll")]
        private static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

        #endregion
        #region Public Variables

        public static bool ExitToProgramForm = true;

        public static Form ReturnForm = null;

        //Directories
        public static string DataDir = string.Empty;
        public static string SystemDir = string.Empty;
        public static string SoundsDir = string.Empty;
        public static string QueryDir = string.Empty;
        public static string ResourceDir = string.Empty;
        public static string StartingSystemDir = string.Empty;
        public static string TempDir = string.Empty;
        public static string HistoryDir = string.Empty;

        //Other

        public static string CurrentForm = string.Empty;

        /// <summary>
        /// Set to true at the start of ExitSystem and never reset. The ApplicationExit handler and
        /// the unhandled-exception handler therefore cannot run the shutdown a second time.
        /// </summary>
        public static bool Exiting = false;
        private static string lclLastForm = string.Empty;

        public static StreamWriter debug = null;

        public static clsFrmBackground bkgrnd = null;
        /// <summary>
        /// UpdateOtherPicks fills this. It clears RefreshRequired first and sets it when any pick
        /// line was applied; NewAvailableQty holds the value returned for the last applied line.
        /// </summary>
        public struct PickUpdate
        {
            public bool RefreshRequired;
            public decimal NewAvailableQty;
        }

        #endregion

        #region Startup Methods
        /// <summary>
        /// Values from the data= and temp= arguments, empty when absent. SetDataDirectory passes
        /// them to FixPath, where a non-empty value replaces the default directory.
        /// </summary>
        private static string cmdData;
        private static string cmdTemp;
        /// <summary>
        /// Must run before SetDataDirectory, which reads cmdData and cmdTemp. Any argument that
        /// contains ScreenReset (case-sensitive) only sets the reset flag, whatever else it holds.
        /// </summary>
        private static void SetCmdOptions(string[] CmdArgs)
        {
            //Hardcode system to universal.
            GlobalInfo.gblDefault = gclsInfo.eProgram.eUnknown;

            cmdData = string.Empty;
            cmdTemp = string.Empty;

            string[] CmdSplit;

            for (int i = 0; i <= CmdArgs.Length - 1; i++)
            {
                if (CmdArgs[i].Contains("ScreenReset"))
                {
                    GlobalInfo.gblScreenReset = true;
                }
                else
                {
                    CmdSplit = CmdArgs[i].Split('=');

                    // Only an argument that splits into exactly two parts is used. A value that
                    // itself contains '=' gives three or more parts, and the whole argument is
                    // ignored.
                    if (CmdSplit.Length == 2)
                    {
                        // All slashes are removed and the key is lower-cased, so '/Data=D1' and
                        // 'data=D1' both set cmdData to D1. Keys not listed below are ignored.
                        CmdSplit[0] = CmdSplit[0].Replace("/", string.Empty).ToLower();
                        switch (CmdSplit[0])
                        {
                            case "data":
                                cmdData = CmdSplit[1];
                                break;
                            case "temp":
                                cmdTemp = CmdSplit[1];
                                break;
                            case "title":
                                GlobalInfo.gblTitle = CmdSplit[1];
                                break;
                            case "header":
                                GlobalInfo.gblHeader = CmdSplit[1];
                                break;
                            case "device":
                                GlobalInfo.gblDeviceName = CmdSplit[1];
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the shared splash form without blocking, then calls Window.Waiting(false).
        /// EndSplash later disposes this same instance.
        /// </summary>
        public static void Splash()
        {
            SelbeNo.My.MyProject.Forms.Splash.Show();
            Window.Waiting(false);
        }

        /// <summary>
        /// Disposes the shared splash and clears the reference. A second call finds null and does
        /// nothing, so ExitSystem can call it whether or not the splash is still up.
        /// </summary>
        public static void EndSplash()
        {
            if (SelbeNo.My.MyProject.Forms.Splash!= null)
            {
                SelbeNo.My.MyProject.Forms.Splash.Dispose();
                SelbeNo.My.MyProject.Forms.Splash = null;
            }
        }

        public static void Exit()
        {
            Application.Exit();
        }

        /// <summary>
        /// Shows the splash again as a modal dialog with its continue button on. ShowDialog cannot
        /// be called on a form that is already visible, so the form is hidden first. It is hidden
        /// again after closing so the reused instance stays out of sight.
        /// </summary>
        public static void ShowSplash()
        {
            SelbeNo.My.MyProject.Forms.Splash.ContinueButton = true;
            SelbeNo.My.MyProject.Forms.Splash.Hide();
            // Here the open modal screen has disabled the hidden splash, which cannot then be shown modally.
            SelbeNo.My.MyProject.Forms.Splash.Enabled = true;
            SelbeNo.My.MyProject.Forms.Splash.ShowDialog();
            SelbeNo.My.MyProject.Forms.Splash.Hide();
            // Gives up the rest of the thread's time slice after the dialog closes; the other Show
            // helpers end the same way through Sleep_OS(1).
            Thread.Sleep(1);
        }

        #endregion

        #region System Methods

        public static void Sleep_OS(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        /// <summary>
        /// Acts only when gblTaskBar is set. InitializeSystem defaults it to true on Windows CE,
        /// and the ini file can change it. The window is looked up by class name on each call; if
        /// none is found, nothing happens.
        /// </summary>
        public static void DisableTaskbar()
        {
            //Make sure we should disable the main taskbar

            if (GlobalInfo.gblTaskBar == false) return;

            //Try to find taskbar
            IntPtr intTaskBar;
            intTaskBar = FindWindow("HHTaskBar", string.Empty);

            //If found, hide and disable
            if (!intTaskBar.Equals(IntPtr.Zero))
            {
                // Hides the window and disables its input; EnableTaskbar reverses both steps.
                ShowWindow(intTaskBar, (int)SW_HIDE);
                EnableWindow(intTaskBar, false);
            }
        }

        /// <summary>
        /// Mirror of DisableTaskbar, guarded by the same flag, so it only restores what
        /// DisableTaskbar would have hidden. ExitSystem calls it during shutdown.
        /// </summary>
        public static void EnableTaskbar()
        {
            //Make sure we should disable the main taskbar
            if (GlobalInfo.gblTaskBar == false)
                return;

            //Try to find taskbar
            IntPtr intTaskBar;
            intTaskBar = FindWindow("HHTaskBar", string.Empty);

            //If found, show and enable
            if (!intTaskBar.Equals(IntPtr.Zero))
            {
                ShowWindow(intTaskBar, (int)SW_SHOW);
                EnableWindow(intTaskBar, true);
            }
        }

        /// <summary>
        /// Main registers this for exceptions that nothing else catches. It reports through
        /// ShowThreadExceptionDialog. If that throws, for example when ExceptionObject is not an
        /// Exception and the cast fails, a shorter fatal message is tried instead. ExitSystem runs
        /// afterwards in every case.
        /// </summary>
        public static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                Exception exp = (Exception)e.ExceptionObject;
                ShowThreadExceptionDialog("Unexpected problem", exp);
            }
            catch (Exception ex)
            {
                try
                {
                    Window.mBoxError("Fatal Non-UI Error", "Fatal Non-UI Error. Could not write the error to the event log. Reason: " + ex.Message);
                }
                catch { }
            }
            ExitSystem();
        }

        /// <summary>
        /// Writes the full message, stack trace and any inner exception message to Exception.txt in
        /// DataDir, then shows a shorter message. Any failure here, including a null stack trace,
        /// ends in the outer empty catch, so reporting never throws a second exception to the
        /// caller.
        /// </summary>
        private static void ShowThreadExceptionDialog(string title, Exception e)
        {
            try
            {
                string errorMsg = "An unexpected problem occurred - " + '\n' + '\n';
                errorMsg = errorMsg + e.Message + '\n' + '\n' + "Stack Trace:" + '\n';
                string displayMsg = errorMsg;
                string[] stackTrace = e.StackTrace.Split('\n');
                // The display keeps at most two stack lines and drops the last split piece. A
                // 5-line trace gives nLines 4, capped to 2. A single-line trace gives 0, so only
                // the header and the message are shown.
                int nLines = stackTrace.GetLength(0) - 1;
                if (nLines > 2)
                    nLines = 2;
                for (int i = 0; i < nLines; i++)
                    displayMsg = displayMsg + stackTrace[i] + "\n";

                // Opening by path overwrites Exception.txt, so only the latest exception is kept.
                // FtpLogFiles later sends this file by name.
                using (StreamWriter oWriter = new StreamWriter(DataDir + "\\Exception.txt"))
                {
                    oWriter.Write(errorMsg);
                    oWriter.Write(e.StackTrace);
                    if (e.InnerException != null)
                    {
                        oWriter.WriteLine();
                        oWriter.Write(e.InnerException.Message);
                    }
                }

                // A message with this prefix means the native database driver library could not be
                // loaded. The user then gets an install hint instead of the stack trace.
                if (e.Message.StartsWith("Can't find PInvoke DLL 'sqlceme"))
                {
                    //Catch sql CE not installed
                    Window.mBoxError("SqlCE drivers are not installed on this device. Please install them and try again.", title);
                }
                else
                {
                    //Show standard thread exception
                    Window.mBoxError(displayMsg, title);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fills two image lists from embedded bitmap resources named under the current namespace.
        /// Each list has its own try, so a missing wait image does not stop the signal images.
        /// Within one list, the first missing or unreadable resource ends the loop, keeps the
        /// images already added and shows one error.
        /// </summary>
        public static void LoadImages()

        {
            GlobalInfo.PieImages = new ImageList();
            int i = 0;
            string ResourceName = null;

            try
            {
                // Load list of images from embedded resource stream
                i = 100;
                do
                {
                    ResourceName = Window.GetCurrentNamespace() + ".Images.Pie" + GlobalInfo.Right(i.ToString(), 2) + ".bmp";
                    Stream image_stream = GlobalInfo.myAssembly.GetManifestResourceStream(ResourceName);
                    // A missing resource name makes GetManifestResourceStream return null, and
                    // building a Bitmap from it throws. That throw is what sends control to the
                    // catch below.
                    Bitmap image = new Bitmap(image_stream);
                    GlobalInfo.PieImages.Images.Add(image);
                    i = i + 1;
                } while (i <= 115);
            }
            catch
            {
                Window.mBoxError("Unable to load wait symbol images", "System Initialization");
            }
            GlobalInfo.SignalImages = new ImageList();
            try
            {
                // Load list of images from embedded resource stream
                i = 0;
                do
                {
                    // Signal images use the plain number, signal0 to signal5, six images in all.
                    ResourceName = Window.GetCurrentNamespace() + ".Images.signal" + i + ".bmp";
                    Stream image_stream = GlobalInfo.myAssembly.GetManifestResourceStream(ResourceName);
                    Bitmap image = new Bitmap(image_stream);
                    GlobalInfo.SignalImages.Images.Add(image);
                    i += 1;
                } while (i <= 5);
            }
            catch
            {
                Window.mBoxError("Unable to load wireless signal images", "System Initialization");
            }
        }

        /// <summary>
        /// The order matters. Command-line options come first because SetDataDirectory reads them,
        /// and directories come next because error reporting writes to DataDir. If the directories
        /// cannot be set up, Main returns before any handler is attached, so
        /// CurrentDomain_UnhandledException never sees exceptions from that step.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            SetCmdOptions(args);
            if (!SetDataDirectory()) return;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            // Hooking ApplicationExit makes ExitSystem run on any Application.Exit. The Exiting
            // flag stops that handler from repeating the shutdown when ExitSystem itself calls
            // Exit.
            Application.ApplicationExit += ExitingSystem;
            RunApp();
        }

        /// <summary>
        /// Runs the message loop on clsFrmRunLoop until it ends. An exception that escapes is
        /// reported, using its inner exception when there is one. Normal and failed runs both then
        /// go through ExitSystem and Exit.
        /// </summary>
        private static void RunApp()
        {
            try
            {
                Application.Run(new clsFrmRunLoop());
            }
            catch (Exception exp)
            {
                if (exp.InnerException != null)
                {
                    ShowThreadExceptionDialog("Unexpected problem", exp.InnerException);
                }
                else
                {
                    ShowThreadExceptionDialog("Unexpected problem", exp);
                }
            }
            ExitSystem();
            Exit();
        }

        //------------------------------------------------------------------
        //  System Initialization
        //
        // Load system performance critical values
        // and initial values
        //
        public static bool InitializeSystem()
        {
            //Initial methods that need to happen before DB's setup
            GlobalInfo.gblMessage = new clsMessage();
            // InitializeSystem returns false as soon as a database step fails, and the scanner,
            // network monitor and back-end steps that follow are then skipped. The splash shown
            // here stays up until EndSplash disposes it.
            Splash();

            // These CE defaults are set before the ini files are read, so any paneltopadjustment,
            // panelheight or taskbar entry in those files overrides them.
            if (gmdlUtility.Platform() == gmdlUtility.ePlatform.WindowsCE)
            {
                //Panel dimension and position defaults
                GlobalInfo.gblPanelTopAdjustment = 25;
                GlobalInfo.gblPanelHeight = 23;

                //Taskbar is enabled by default on CE
                GlobalInfo.gblTaskBar = true;
            }

            // Translation must exist before ReadINI, whose translation and language keys write
            // into it. Global.ini in DataDir is read before the default ini in SystemDir, so a key
            // in both takes the second file's value. The wedge and taskbar are switched off only
            // after both files are read, because their flags come from them.
            GlobalInfo.Translation = new clsTranslate();

            // Get ini file settings
            ReadINI(DataDir + "Global.ini");

            // Get ini file settings
            ReadINI();

            //Load Custom Forms
            LoadCustomForms();

            // Turn off DataWedge for WM devices
            DisableDataWedge();

            // Turn off Taskbar for CE devices
            DisableTaskbar();

            //Init Info DB
            if (!InitializeInfoDatabase())
            {
                // Open failures have already been shown inside InitializeInfoDatabase; a failed
                // version check returns here with no message from this file.
                return false;
            }

            //Init History DB(if config'd)
            if (GlobalInfo.StoreHistory)
            {
                // The history database is opened only when StoreHistory is set, and the ini
                // history key can change that.
                if (InitializeHistoryDatabase() == false)
                {
                    return false;
                }
            }

            //Barcode Scanner
            Scanning.InitReader();

            //Network status monitor
            NetworkStatus.Initialize();

            //pre-load syspro (required for check of company id rule)
            if (GlobalInfo.SYSPRO == null) GlobalInfo.Info.InitializeSyspro();

            // The back-end object is prepared last, through GlobalInfo.Info, which
            // InitializeInfoDatabase created above.
            return true;
        }

        //Best to call this after the Log File Directory is set
        public static bool InitializeInfoDatabase()
        {
            //Common Database
            GlobalInfo.InfoDB = new gclsDatabase(gclsDatabase.eDatabases.eDBInfo);
            // Every lookup object built below shares this one open connection, so the open must
            // succeed before any of them is created.
            if (!GlobalInfo.InfoDB.Open())
            {
                Window.mBoxError("Unable to open common database" + Environment.NewLine + GlobalInfo.InfoDB.ExceptionMessage, "Initialization Error");
                return false;
            }

            if (!GlobalInfo.InfoDB.CheckVersion())
                return false;

            // Info is created before the optional screen reset. The reset runs once and clears
            // gblScreenReset, so a later call to this method does not repeat it.
            GlobalInfo.Info = new gclsInfo(GlobalInfo.InfoDB, gclsInfo.eProgram.eUnknown);

            if (GlobalInfo.gblScreenReset)
            {
                Window.ResetAllFormPositions();
                GlobalInfo.gblScreenReset = false;
                Window.mBox("Saved screen positions have been reset.");
            }

            GlobalInfo.Codes = new gclsCodes(GlobalInfo.InfoDB);
            GlobalInfo.Lists = new gclsLists(GlobalInfo.InfoDB);
            GlobalInfo.StockLookup = new gclsStockCodes(GlobalInfo.InfoDB);
            GlobalInfo.WhseLookup = new gclsWarehouses(GlobalInfo.InfoDB);
            GlobalInfo.WhseTransfers = new gclsWhseTrans(GlobalInfo.InfoDB);
            GlobalInfo.BinLookup = new gclsBins(GlobalInfo.InfoDB);

            // Translation gets the database last, after all lookups have been built on it.
            GlobalInfo.Translation.Database = GlobalInfo.InfoDB;
            return true;
        }

        /// <summary>
        /// Wraps a new log-type database in gclsLog and opens it. On failure it shows a message and
        /// returns false.
        /// </summary>
        public static bool InitializeLogDatabase()
        {
            //Log Database
            GlobalInfo.LogDB = new gclsLog(new gclsDatabase(gclsDatabase.eDatabases.eDBLog));
            if (!GlobalInfo.LogDB.Open())
            {
                Window.mBoxError("Unable to open log database" + Environment.NewLine + GlobalInfo.InfoDB.ExceptionMessage, "Initialization Error");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the history database, builds HistoryLog on it and purges old entries. The purge
        /// happens on every InitializeSystem run that has StoreHistory set.
        /// </summary>
        public static bool InitializeHistoryDatabase()
        {
            //History Database
            GlobalInfo.HistoryDB = new gclsDatabase(gclsDatabase.eDatabases.eDBHistory);
            if (!GlobalInfo.HistoryDB.Open())
            {
                Window.mBoxError("Unable to open history database" + Environment.NewLine + GlobalInfo.InfoDB.ExceptionMessage, "Initialization Error");
                return false;
            }
            GlobalInfo.HistoryLog = new gclsHistoryLog(GlobalInfo.HistoryDB);
            GlobalInfo.HistoryLog.Purge();
            return true;
        }

        //------------------------------------------------------------------
        //  Exiting System
        //
        // Perform shutdown and exit actions
        // Called from main menu
        //
        public static void ExitingSystem(object sender, EventArgs e)
        {
            ExitSystem();
        }

        /// <summary>
        /// Tears down roughly in reverse start-up order: splash, network monitor, scanner,
        /// databases, then taskbar and wedge. All of that sits in one try with an empty catch. A
        /// throw at one step skips every later step, but control still reaches the exit code below.
        /// </summary>
        public static void ExitSystem()
        {
            //Check if currently exiting (avoid duplicate calls)
            if (Exiting)
            {
                return;
            }
            try
            {
                // Set before any teardown, so a call made during shutdown, such as the
                // ApplicationExit event raised by Exit below, returns at the check above.
                Exiting = true;

                //Close Splash Screen
                EndSplash();

                //Network Status
                NetworkStatus.Terminate();

                //Close Barcode Reader
                Scanning.TermReader();

                // Close databases
                GlobalInfo.CloseDatabases();

                if (GlobalInfo.InfoDB != null)
                {
                    GlobalInfo.InfoDB.Close();

                }

                // After the databases close, these globals are cleared, so later code can test
                // them for null.
                GlobalInfo.Info = null;
                GlobalInfo.Codes = null;
                GlobalInfo.StockLookup = null;
                GlobalInfo.WhseLookup = null;
                GlobalInfo.BinLookup = null;
                GlobalInfo.SYSPRO = null;
                GlobalInfo.InfoDB = null;

                // Enable Taskbar if it was disabled
                EnableTaskbar();

                // Re-instate DataWedge if it was removed
                EnableDataWedge();
            }
            catch
            {
            }
            try
            {
                //If an update was downloaded, run it.
                if (GlobalInfo.RunAtExit != null)
                {
                    // When RunAtExit is set, it is started before the application exits. If
                    // starting it throws, the error is shown and the application still exits.
                    GlobalInfo.RunAtExit.Start();
                    Exit();
                }
                else
                {
                    Exit();
                }
            }
            catch (Exception exc)
            {
                System.Diagnostics.Debug.WriteLine(exc.Message);
                Window.mBoxError("Unable to start update - " + exc.Message);
                Exit();
            }
        }

        //------------------------------------------------------------------
        //  Printer
        //
        // Printer Setup and Usage
        //
        public static void ShowSetPrinter(InputForm inPrinter)
        {
            // Offers a pick list when the Printer list has entries, and a free-text prompt
            // otherwise, with the current printer code as the default. The entered code goes
            // straight to SavePrinterCode, whose own checks and messages decide whether it is
            // kept.
            try
            {
                string CurrentPrinterCode = string.Empty;
                string ListPrompt = "Enter new printer code: ";
                List<string> PrinterList = new List<string>();

                if (GlobalInfo.Info != null)
                {
                    CurrentPrinterCode = GlobalInfo.Info.Printer;

                    if (GlobalInfo.Lists.Count("Printer") > 0)
                    {
                        PrinterList = GlobalInfo.Lists.ListOfCodes("Printer");
                        ListPrompt = "Select new printer code: ";
                    }
                }

                string NewPrinterCode = inPrinter.GetInput(ListPrompt, CurrentPrinterCode, PrinterList, true);

                SavePrinterCode(NewPrinterCode);
                Sleep_OS(1);
            }
            catch (Exception ex)
            {
                Window.mBoxError("Set Printer Error: " + ex.Message);
            }
        }
        /// <summary>
        /// Returns false with no message for an empty code or when Info does not exist yet, so a
        /// blank answer changes nothing. When a Printer list exists the code must be in it; with no
        /// list, any code is passed to Info.SetPrinter.
        /// </summary>
        public static bool SavePrinterCode(string PrinterCode)
        {
            if (!string.IsNullOrEmpty(PrinterCode) && GlobalInfo.Info != null)
            {
                if (GlobalInfo.Lists != null && GlobalInfo.Lists.Count("Printer") > 0 && GlobalInfo.Lists.Lookup("Printer", PrinterCode) == false)
                {
                    Window.mBoxError("Invalid printer code");
                    return false;
                }

                if (GlobalInfo.Info.SetPrinter(PrinterCode, gclsInfo.eProgram.eUniversal) == true)
                {
                    return true;
                }
                else
                {
                    Window.mBoxError("Printer code failed to set");
                }
            }
            return false;
        }
        #endregion

        #region Scale

        /// <summary>
        /// Lists the product names of the devices in UsbScaleManager; with none found, the prompt
        /// gets an empty list. The test-weight control is turned on before the prompt opens.
        /// </summary>
        public static void ShowSetScale(InputForm inScale)
        {
            try
            {
                string CurrentScaleCode = string.Empty;
                string ListPrompt = "Select Scale: ";
                List<string> ScaleList = new List<string>();

                if (GlobalInfo.Info != null)
                {
                    CurrentScaleCode = GlobalInfo.Info.Scale;

                    List<string> tempScaleList = new List<string>();
                    foreach (GlobalInfo.hidDevice dev in GlobalInfo.UsbScaleManager.DeviceList)
                    {
                        tempScaleList.Add(dev.Product);
                    }
                    if (tempScaleList.Count > 0)
                    {
                        ScaleList = tempScaleList;
                    }
                }
                inScale.TestWeightVisible = true;

                string NewScaleCode = inScale.GetInput(ListPrompt, CurrentScaleCode, ScaleList, true);

                SaveScaleCode(NewScaleCode);
                Sleep_OS(1);
            }
            catch (Exception ex)
            {
                Window.mBoxError("Set Scale Error: " + ex.Message);
            }
        }
        /// <summary>
        /// Checks the code against the Scale entries of GlobalInfo.Lists, not against the device
        /// names ShowSetScale offered. With no Scale list, any non-empty name is passed to
        /// Info.SetScale.
        /// </summary>
        public static bool SaveScaleCode(string ScaleCode)
        {
            if (!string.IsNullOrEmpty(ScaleCode) && GlobalInfo.Info != null)
            {
                if (GlobalInfo.Lists != null && GlobalInfo.Lists.Count("Scale") > 0 && GlobalInfo.Lists.Lookup("Scale", ScaleCode) == false)
                {
                    Window.mBoxError("Invalid Scale code");
                    return false;
                }

                if (GlobalInfo.Info.SetScale(ScaleCode, gclsInfo.eProgram.eUniversal) == true)
                {
                    return true;
                }
                else
                {
                    Window.mBoxError("Scale code failed to set");
                }
            }
            return false;
        }

        #endregion
        #region System Operations

        public static void FtpLogFiles()
        {
            // Returns silently unless Info reports that the internal FTP target is configured.
            if (!GlobalInfo.Info.InternalFtpExists())
                return;
            // The log files: debug.txt, Exception.txt and the web services' errors-<date>.txt. An
            // empty result means sent; the first failure stops the rest and is shown.
            List<string> logFiles = new List<string>();
            // Each pattern is matched only in DataDir; the wildcard collects every error file,
            // whatever its date part.
            foreach (string pattern in new string[] { "debug.txt", "Exception.txt", "errors-*.txt" })
            {
                logFiles.AddRange(Directory.GetFiles(DataDir, pattern));
            }
            // When no files are found, result starts non-empty. The loop then posts nothing, and
            // that text is shown as an error.
            string result = logFiles.Count == 0 ? "No log files found" : string.Empty;
            foreach (string logFile in logFiles)
            {
                // Each remote name is Incoming\Logs\ followed by the device user name, a dash and
                // the local file name. For example, debug.txt from user name H1 goes to
                // Incoming\Logs\H1-debug.txt.
                if (string.IsNullOrEmpty(result))
                    result = mdlPost.PostFile(logFile, "Incoming\\Logs\\" + gmdlUtility.DeviceUserName + "-" + Path.GetFileName(logFile));
            }
            // The success count is every file found, since reaching this branch means none failed.
            if (string.IsNullOrEmpty(result))
                Window.mBox(logFiles.Count + " log files sent");
            else
                Window.mBoxError(result);
        }

        /// <summary>
        /// Hide, ShowDialog, Hide is the pattern for these form helpers. A visible form cannot be
        /// shown modally, so it is hidden first, and hiding it after the dialog returns keeps the
        /// reused instance invisible.
        /// </summary>
        public static void ShowSystemInfo()
        {
            SelbeNo.My.MyProject.Forms.SystemInfo.Hide();
            SelbeNo.My.MyProject.Forms.SystemInfo.ShowDialog();
            SelbeNo.My.MyProject.Forms.SystemInfo.Hide();
            Sleep_OS(1);
        }

        public static void ShowScanTest()
        {
            SelbeNo.My.MyProject.Forms.ScanTest.Hide();
            SelbeNo.My.MyProject.Forms.ScanTest.ShowDialog();
            SelbeNo.My.MyProject.Forms.ScanTest.Hide();
            Sleep_OS(1);
        }

        /// <summary>
        /// ShowCodes, ShowStocks, ShowWarehouses, ShowBins and ShowLists share the single gfrmCodes
        /// instance. Each sets Display before ShowDialog to choose what is listed. Each stops with
        /// a message before opening the form when its collection is empty.
        /// </summary>
        public static void ShowCodes()
        {
            if (GlobalInfo.Codes.Count() == 0)
            {
                Window.mBoxError("No Scan Codes have been loaded");
                return;
            }
            My.MyProject.Forms.gfrmCodes.Display = gfrmCodes.eDisplay.Codes;
            My.MyProject.Forms.gfrmCodes.ShowDialog();
            My.MyProject.Forms.gfrmCodes.Hide();
            Sleep_OS(1);
        }

        public static void ShowStocks()
        {
            if (GlobalInfo.StockLookup.Count() == 0)
            {
                Window.mBoxError("No Stock Codes have been loaded");
                return;
            }

            My.MyProject.Forms.gfrmCodes.Display = gfrmCodes.eDisplay.StockCodes;
            My.MyProject.Forms.gfrmCodes.ShowDialog();
            My.MyProject.Forms.gfrmCodes.Hide();
            Sleep_OS(1);
        }

        public static void ShowWarehouses()
        {
            if (GlobalInfo.WhseLookup.Count() == 0)
            {
                Window.mBoxError("No Warehouses have been loaded");
                return;
            }

            My.MyProject.Forms.gfrmCodes.Display = gfrmCodes.eDisplay.Warehouses;
            My.MyProject.Forms.gfrmCodes.ShowDialog();
            My.MyProject.Forms.gfrmCodes.Hide();
            Sleep_OS(1);
        }

        /// <summary>
        /// DataDir is read at each call, so backups follow any change the ini data key made.
        /// </summary>
        internal static string Backup_Folder()
        {
            return DataDir;
        }
        /// <summary>
        /// Writes the text from the database's own Backup() to a file in Backup_Folder(). A
        /// database with an empty name is skipped. The database is opened only when it is closed,
        /// and the finally closes it only in that case, leaving a caller's open connection as it
        /// was.
        /// </summary>
        internal static void BackupDb(gclsDatabase db)
        {
            if (String.IsNullOrEmpty(db.Name))
                return;

            bool OpenedDb = false;

            if (db.IsOpen() == false)
            {
                if (db.Open() == false)
                {
                    Window.mBoxError("Unable to Open " + db.Name + " Database: " + db.ExceptionMessage, GlobalInfo.gblSystemName);
                    return;
                }
                OpenedDb = true;
            }

            try
            {
                using (System.IO.StringWriter strWriter = db.Backup())
                {
                    // The file name is a fixed prefix, an underscore, the database name and
                    // BACKUP_EXT, so a database named Info gives a name ending _Info_Backup.xml.
                    // An existing file of that name is overwritten.
                    string OutputFile = System.IO.Path.Combine(Backup_Folder(), "VelnoviaHandheld_" + db.Name + BACKUP_EXT);
                    // A null result from Backup() writes no file and shows no message.
                    if (strWriter != null)
                    {
                        using (System.IO.StreamWriter writer = new System.IO.StreamWriter(OutputFile))
                        {
                            writer.Write(strWriter.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Window.mBoxError("Unable to Backup " + db.Name + " database: " + ex.Message, GlobalInfo.gblSystemName);
            }
            finally
            {
                if (OpenedDb == true)
                {
                    db.Close();
                }
            }

        }
        /// <summary>
        /// Chooses the target database from the id attribute on HandheldDatabase and restores the
        /// whole document into it. The log, history and info ids map to those databases. Any other
        /// id needs a program attribute naming a gclsInfo.eProgram value. Every failure, including
        /// a load or parse error, is shown and returns false.
        /// </summary>
        internal static bool RestoreDb(System.IO.Stream backupStream)
        {

            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, the loader does not fetch external DTDs or entities that the
            // backup file refers to.
            xmldoc.XmlResolver = null;

            try
            {
                //load the backup file
                xmldoc.Load(backupStream);

                //examine the xml to determine the database object to create
                XmlNode BackupApplication = xmldoc.SelectSingleNode("//HandheldDatabase/@id");
                XmlNode BackupProgram = xmldoc.SelectSingleNode("//HandheldDatabase/@program");
                if (BackupApplication != null)
                {
                    string application = BackupApplication.Value.ToString();

                    switch (application)
                    {
                        case gclsDatabase.LogDbName:

                            return OpenAndRestore(new gclsDatabase(gclsDatabase.eDatabases.eDBLog), xmldoc);

                        case gclsDatabase.HistoryDbName:

                            return OpenAndRestore(new gclsDatabase(gclsDatabase.eDatabases.eDBHistory), xmldoc);

                        case gclsDatabase.InfoDbName:

                            return OpenAndRestore(new gclsDatabase(gclsDatabase.eDatabases.eDBInfo), xmldoc);

                        default:
                            {
                                if (BackupProgram != null)
                                {
                                    //if the system and program object related to a database,
                                    // ie system database is in the backup, 
                                    // temporarily change to that program 
                                    // and handle the restore

                                    //Get the related program id
                                    gclsInfo.eProgram currentBackupProgram = (gclsInfo.eProgram)System.Enum.Parse(typeof(gclsInfo.eProgram), BackupProgram.Value.ToString(), true);

                                    //Program database
                                    gclsDatabase programDatabase = new gclsDatabase(gclsDatabase.eDatabases.eDBSystem, currentBackupProgram);

                                    //Read the options file from a program database
                                    gclsInfo.eProgram savedProgram = GlobalInfo.gblProgram;
                                    // gblProgram is switched to the backup's program only around
                                    // the OpenDatabases and CloseDatabases pair, then put back
                                    // before the restore. The program name was parsed ignoring
                                    // case; an unknown name throws and lands in the outer catch.
                                    GlobalInfo.gblProgram = currentBackupProgram;
                                    GlobalInfo.OpenDatabases(true);
                                    GlobalInfo.CloseDatabases();
                                    GlobalInfo.gblProgram = savedProgram;

                                    //now restore the program database
                                    return OpenAndRestore(programDatabase, xmldoc);

                                }
                                else
                                {
                                    // The message shows the id value, since there is no program
                                    // attribute to report.
                                    Window.mBoxError("Backup file Program not found: " + application, GlobalInfo.gblSystemName);
                                    return false;
                                }
                            }
                    }
                }
                else
                {
                    Window.mBoxError("Invalid backup file", GlobalInfo.gblSystemName);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Window.mBoxError("Restore failed: " + ex.Message, GlobalInfo.gblSystemName);
                return false;
            }
        }
        /// <summary>
        /// Follows the same open-only-if-closed rule as BackupDb. A database opened here is closed
        /// on both the success and failure paths, and one already open is left open.
        /// </summary>
        private static bool OpenAndRestore(gclsDatabase db, XmlDocument xmldoc)
        {
            bool OpenedDb = false;

            if (db.IsOpen() == false)
            {
                if (db.Open() == false)
                {
                    Window.mBoxError("Unable to Open " + db.Name + " database: " + db.ExceptionMessage, GlobalInfo.gblSystemName);
                    return false;
                }
                OpenedDb = true;
            }

            if (!db.Restore(xmldoc))
            {
                Window.mBoxError("Restore failed: " + db.Name + ": " + db.ExceptionMessage, GlobalInfo.gblSystemName);

                if (OpenedDb == true)
                {
                    db.Close();
                }
                return false;
            }
            else
            {
                if (OpenedDb == true)
                {
                    db.Close();
                }
                return true;
            }


        }
        public static void ShowBins()

        {
            if (GlobalInfo.BinLookup.Count() == 0)
            {
                Window.mBoxError("No Bins have been loaded");
                return;
            }
            My.MyProject.Forms.gfrmCodes.Display = gfrmCodes.eDisplay.Bins;
            My.MyProject.Forms.gfrmCodes.ShowDialog();
            My.MyProject.Forms.gfrmCodes.Hide();
            Sleep_OS(1);
        }

        public static void ShowLists()
        {
            if (GlobalInfo.Lists.Count() == 0)
            {
                Window.mBoxError("No Lists have been loaded");
                return;
            }
            My.MyProject.Forms.gfrmCodes.Display = gfrmCodes.eDisplay.Lists;
            My.MyProject.Forms.gfrmCodes.ShowDialog();
            My.MyProject.Forms.gfrmCodes.Hide();
            Sleep_OS(1);
        }

        /// <summary>
        /// Opens the connection dialog only after Info.CheckRFSetup accepts the current setup;
        /// otherwise it returns without showing anything itself.
        /// </summary>
        public static void SetupWebservices()
        {
            //Ensure valid SYSPRO configuration first
            if (!GlobalInfo.Info.CheckRFSetup())
                return;

            SelbeNo.My.MyProject.Forms.frmConnection.ShowDialog();
        }

        public static void ScreenSettings()
        {
            SelbeNo.My.MyProject.Forms.gfrmSettings.ShowDialog();
        }
        #endregion
        #region Directory checks

        /// <summary>
        /// Selects which path the two default-directory helpers return and which word FixPath puts
        /// in its error message.
        /// </summary>
        public enum eDirectory
        {
            System,
            Data,
            Temp,
            History
        }

        /// <summary>
        /// Replaces Path with NewPath when NewPath is non-empty, creates the directory if needed,
        /// then removes one trailing separator and adds one back. For example, NewPath \Data\
        /// becomes Work \Data, the folder is created if missing, and Path ends as \Data\. On
        /// failure Path keeps its old value, a message is shown and false is returned.
        /// </summary>
        private static bool FixPath(ref string Path, string NewPath, eDirectory Which)
        {
            string Work = Path;

            if (NewPath != null)
                if (!string.IsNullOrEmpty(NewPath))
                    Work = NewPath;

            //Remove trailing delimiter if one
            if (Work.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                Work = Work.Substring(0, Work.Length - 1);

            //Check that path exists - if not, create it
            try
            {
                // CreateDirectory also builds any missing parent folders. Any exception it throws
                // is handled in the catch below.
                if (!Directory.Exists(Work))
                {
                    Directory.CreateDirectory(Work);
                }
            }
            catch
            {
                string DirectoryName = string.Empty;
                switch (Which)
                {
                    case eDirectory.System:
                        DirectoryName = "system";
                        break;
                    case eDirectory.Data:
                        DirectoryName = "data";
                        break;
                    case eDirectory.Temp:
                        DirectoryName = "temp";
                        break;
                    case eDirectory.History:
                        DirectoryName = "history";
                        break;
                }


                Window.mBoxError("Unable to establish " + DirectoryName + " directory! (" + Work + ")", "Velnovia SFS");
                return false;
            }
            //Now add trailing delimiter
            Path = Work + System.IO.Path.DirectorySeparatorChar;
            return true;
        }

        /// <summary>
        /// Returns root-relative defaults: system, data and history share the Data folder, and temp
        /// uses Temp. A value not listed gives an empty string.
        /// </summary>
        private static string DefaultDirectory(eDirectory Which)
        {
            switch (Which)
            {
                case eDirectory.System:
                    return Path.DirectorySeparatorChar + "Data" + Path.DirectorySeparatorChar;
                case eDirectory.Data:
                    return Path.DirectorySeparatorChar + "Data" + Path.DirectorySeparatorChar;
                case eDirectory.Temp:
                    return Path.DirectorySeparatorChar + "Temp" + Path.DirectorySeparatorChar;
                case eDirectory.History:
                    return Path.DirectorySeparatorChar + "Data" + Path.DirectorySeparatorChar;
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// On desktop Windows it returns c:\Data\ followed by R.gcAppName for system, data and
        /// history, and the literal text %TEMP% for temp, which is not expanded here. Other
        /// platforms get the same values as DefaultDirectory.
        /// </summary>
        private static string OldDefaultDirectory(eDirectory Which)
        {
            if (gmdlUtility.Platform() == gmdlUtility.ePlatform.Win32NT)
            {
                switch (Which)
                {
                    case eDirectory.System:
                        return "c:" + Path.DirectorySeparatorChar + "Data" + Path.DirectorySeparatorChar + R.gcAppName + Path.DirectorySeparatorChar;
                    case eDirectory.Data:
                        return "c:" + Path.DirectorySeparatorChar + "Data" + Path.DirectorySeparatorChar + R.gcAppName + Path.DirectorySeparatorChar;
                    case eDirectory.Temp:
                        return "%TEMP%";
                    case eDirectory.History:
                        return "c:" + Path.DirectorySeparatorChar + "Data" + Path.DirectorySeparatorChar + R.gcAppName + Path.DirectorySeparatorChar;
                    default:
                        return string.Empty;
                }
            }
            else
            {
                switch (Which)
                {
                    case eDirectory.System:
                        return Path.DirectorySeparatorChar + "Data" + Path.DirectorySeparatorChar;
                    case eDirectory.Data:
                        return Path.DirectorySeparatorChar + "Data" + Path.DirectorySeparatorChar;
                    case eDirectory.Temp:
                        return Path.DirectorySeparatorChar + "Temp" + Path.DirectorySeparatorChar;
                    case eDirectory.History:
                        return Path.DirectorySeparatorChar + "Data" + Path.DirectorySeparatorChar;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Uses the old desktop location when it already exists and the root-relative defaults
        /// otherwise, then lets the command-line data and temp values override through FixPath.
        /// DataDir and HistoryDir start as copies of SystemDir. Later ini keys can change them, but
        /// a later change to SystemDir does not move DataDir, QueryDir, SoundsDir or ResourceDir.
        /// </summary>
        private static bool SetDataDirectory()
        {
            //Determine system directory
            string TestPath = string.Empty;

            TestPath = OldDefaultDirectory(eDirectory.System);
            // The old path counts only if the folder already exists, so a desktop install without
            // it falls back to the defaults.
            if (!String.IsNullOrEmpty(TestPath) && Directory.Exists(TestPath))
            {
                SystemDir = TestPath;
                TempDir = OldDefaultDirectory(eDirectory.Temp);
            }
            else
            {
                SystemDir = DefaultDirectory(eDirectory.System);
                TempDir = DefaultDirectory(eDirectory.Temp);
            }

            if (!FixPath(ref SystemDir, cmdData, eDirectory.System))
            {
                return false;
            }
            if (!FixPath(ref TempDir, cmdTemp, eDirectory.Temp))
            {
                return false;
            }

            DataDir = SystemDir;
            HistoryDir = SystemDir;

            StartingSystemDir = SystemDir;

            // These three subfolders are created directly, not through FixPath, so a creation
            // failure throws instead of returning false.
            QueryDir = SystemDir + "Query" + Path.DirectorySeparatorChar;
            if (!Directory.Exists(QueryDir))
            {
                Directory.CreateDirectory(QueryDir);
            }

            SoundsDir = SystemDir + "Sounds" + Path.DirectorySeparatorChar;
            if (!Directory.Exists(SoundsDir))
            {
                Directory.CreateDirectory(SoundsDir);
            }

            ResourceDir = SystemDir + "Resources" + Path.DirectorySeparatorChar;
            if (!Directory.Exists(ResourceDir))
            {
                Directory.CreateDirectory(ResourceDir);
            }
            return true;
        }
        #endregion

        public static bool CheckWebServices()
        {
            return CheckWebServices(false);
        }
        /// <summary>
        /// Logs on and off once, times the attempt, and reports either the company id or the
        /// extracted error with the elapsed time. With TestFor20 and a 404 in the error text, it
        /// switches the server string between its two suffix forms and tries once more. That second
        /// result decides the return value, and the changed server string is kept either way.
        /// </summary>
        public static bool CheckWebServices(bool TestFor20)
        {
            bool Succes = false;

            GlobalInfo.gblMessage.ShowMessage("Checking Webservices");
            StartInterval();
            // Only the logon result is kept. The session is closed at once, so this check only
            // shows that a logon can succeed.
            Succes = GlobalInfo.SYSPRO.Logon();
            GlobalInfo.SYSPRO.Logoff();
            if (TestFor20 && GlobalInfo.SYSPRO.ErrorString.IndexOf("404") != -1)
            {
                //Just check that there is a version number in the Web Service string
                //then try adding next version number
                string TestString = GlobalInfo.SYSPRO.Server;
                bool bTrySecondTime = false;
                // Both tests read TestString, the original value, so at most one rewrite applies.
                // A server ending in vices/ gets 2.0 inserted before its final slash, giving
                // vices2.0/.
                if (TestString.EndsWith("vices/"))
                {
                    GlobalInfo.SYSPRO.Server = GlobalInfo.SYSPRO.Server.Insert(GlobalInfo.SYSPRO.Server.Length - 1, "2.0");
                    bTrySecondTime = true;
                }
                // For a server ending in vices2.0/, Remove(Length - 4, 3) deletes the three
                // characters 2.0 just before the slash, giving vices/. A server with neither
                // ending is left alone and is not retried.
                if (TestString.EndsWith("vices2.0/"))
                {
                    GlobalInfo.SYSPRO.Server = GlobalInfo.SYSPRO.Server.Remove(GlobalInfo.SYSPRO.Server.Length - 4, 3);
                    bTrySecondTime = true;
                }
                if (bTrySecondTime)
                {
                    //Try to save the setting
                    Succes = GlobalInfo.SYSPRO.Logon();
                    GlobalInfo.SYSPRO.Logoff();
                }
            }
            StopInterval();
            GlobalInfo.gblMessage.HideMessage();
            string message = null;
            if (Succes)
            {
                message = "Logon to SYSPRO Company " + GlobalInfo.SYSPRO.CompanyID + " Successful";
                // When a retry was made, the elapsed time covers both attempts, since StopInterval
                // runs after it.
                Window.mBox(message + Environment.NewLine + "Elapsed Time : " + SpanInterval(), "Connection Check");
            }
            else
            {
                message = "Not Successful!" + Environment.NewLine + GlobalInfo.SYSPRO.ExtractError();
                Window.mBoxError(message + Environment.NewLine + "Elapsed Time : " + SpanInterval(), "Connection Check");
            }
            return Succes;
        }
        //------------------------------------------------------------------
        // START interval timer
        //
        private static DateTime lclSpanStart;

        /// <summary>
        /// StartInterval, StopInterval and SpanInterval share lclSpanStart and lclTimeSpan. One
        /// timing must therefore finish before another starts, and SpanInterval reports the last
        /// span that was stopped.
        /// </summary>
        public static void StartInterval()
        {
            lclSpanStart = DateTime.Now; //Gets the time now
        }

        //------------------------------------------------------------------
        // STOP interval timer
        //
        private static TimeSpan lclTimeSpan;

        public static void StopInterval()
        {
            DateTime now = DateTime.Now; //Gets the time after the execution of code
            lclTimeSpan = now.Subtract(lclSpanStart); //Gets the time taken to execute
        }

        //------------------------------------------------------------------
        // SPAN interval timer
        //
        public static string SpanInterval()
        {
            // Prints the seconds, a dot, then the milliseconds padded to three digits, so a span
            // of 1.05 s prints 1.050 seconds.
            return Convert.ToString(lclTimeSpan.Seconds.ToString("d")) + "." + Convert.ToString(lclTimeSpan.Milliseconds.ToString("d3")) + " seconds"; //Prints the time it took to execute the code
        }

        #region Quantity and Pick Updates

        public static bool UpdateQty(decimal Quantity, decimal StockingQty)
        {
            return UpdateQty(Quantity, StockingQty, string.Empty);
        }
        /// <summary>
        /// Records a counted quantity for the current item. The counted total is updated first,
        /// then one or more detail rows are saved with Bin attached. The work is wrapped in
        /// Window.Waiting(true) and Window.Waiting(false), and the method always returns true.
        /// </summary>
        public static bool UpdateQty(decimal Quantity, decimal StockingQty, string Bin)
        {
            // Logs the status id, line, stock code, quantity and bin before anything is changed.
            gmdlUtility.WriteDebug("UpdateQty", new string[] { GlobalInfo.Status.ID, GlobalInfo.Items.Line.ToString(), GlobalInfo.Items.StockCode, Quantity.ToString(), Bin });

            Window.Waiting(true);
            GlobalInfo.Items.UpdateCounted(Quantity);
            GlobalInfo.Options.LastCode = GlobalInfo.Items.StockCode;
            GlobalInfo.Details.Bin = Bin;

            // One detail holds both quantities unless pack detail is on and Items.FullPack accepts
            // the quantity as full packs.
            if (!GlobalInfo.Info.PackDetail || !GlobalInfo.Items.FullPack(Quantity))
            {
                GlobalInfo.Details.Save(Quantity, StockingQty);
            }
            else
            {
                //Save one detail per full pack
                GlobalInfo.Options.PackStatus = clsOptions.eStatus.eStatusClosed;
                decimal PackCount = 1M;
                // Saves one detail per pack, each with a stocking quantity of zero. For Quantity
                // 10 and PackQty 5, PackCount goes 1, 6, 11, so two details are saved before 11
                // exceeds 10. PackStatus is set to closed before every save.
                while (PackCount <= Quantity)
                {
                    GlobalInfo.Details.Save(GlobalInfo.Items.PackQty, 0M);
                    GlobalInfo.Options.PackStatus = clsOptions.eStatus.eStatusClosed;
                    PackCount = PackCount + GlobalInfo.Items.PackQty;
                }
            }
            Window.Waiting(false);
            return true;
        }

        public static bool RemoveQty(decimal Quantity)
        {
            return RemoveQty(Quantity, string.Empty, -1, -1);
        }
        public static bool RemoveQty(decimal Quantity, string Bin)
        {
            return RemoveQty(Quantity, Bin, -1, -1);
        }
        public static bool RemoveQty(decimal Quantity, string Bin, int Tare)
        {
            return RemoveQty(Quantity, Bin, Tare, -1);
        }
        /// <summary>
        /// Reverses a count: the counted total drops by Quantity, and Details.Remove gets the
        /// quantity with the tare and pack numbers. The shorter overloads pass -1 for whichever of
        /// these they omit. Always returns true.
        /// </summary>
        public static bool RemoveQty(decimal Quantity, string Bin, int Tare, int Pack)
        {
            Window.Waiting(true);
            GlobalInfo.Items.UpdateCounted(-Quantity);
            GlobalInfo.Details.Bin = Bin;
            GlobalInfo.Details.Remove(Quantity, Tare, Pack);
            Window.Waiting(false);
            return true;
        }

        public static bool UpdatePickInfo(decimal Quantity)
        {
            return UpdatePickInfo(Quantity, string.Empty, string.Empty, string.Empty, string.Empty);
        }
        /// <summary>
        /// Posts this line's quantity, serial, bins and lot as a split-pick update and reads an
        /// ErrorMessage from the reply. Picks that are not split return true without posting. It
        /// returns false after a message when nothing comes back, the reply is not XML, there is no
        /// SplitPick root, or that root carries a non-empty ErrorMessage.
        /// </summary>
        public static bool UpdatePickInfo(decimal Quantity, string SerialNumber, string Bin, string TransferBin, string Lot)
        {
            //Only required for split picks
            if (!GlobalInfo.Options.IsSplit())
                return true;

            GlobalInfo.gblMessage.ShowMessage("Updating pick..");

            gclsXML SplitXml = new gclsXML("SplitPick");
            SplitXml.AddTag("System", GlobalInfo.gblSystem);
            SplitXml.AddTag("ID", GlobalInfo.Status.BaseID);
            SplitXml.AddTag("Split", GlobalInfo.Options.Split);
            SplitXml.AddLevel("Pick");
            SplitXml.AddTag("Line", GlobalInfo.Items.Line);
            SplitXml.AddTag("Quantity", Quantity);
            SplitXml.AddTag("SerialNumber", SerialNumber);
            SplitXml.AddTag("Bin", Bin);
            SplitXml.AddTag("TransferBin", TransferBin);
            SplitXml.AddTag("Lot", Lot);
            // A negative quantity with no serial number asks for every serial on the line to be
            // removed.
            if (Quantity < 0M && string.IsNullOrEmpty(SerialNumber))
            {
                SplitXml.AddTag("RemoveAllSerials", "Yes");
            }
            SplitXml.EndLevel();
            SplitXml.Close();

            //Post, retrying if nothing comes back
            string Response = string.Empty;
            int Attempts = 0;
            // Attempts is raised before each post and checked after it, so an empty reply leads to
            // up to six posts in all. After the fifth empty reply Attempts is 5, still within the
            // limit, and the sixth try ends the loop.
            do
            {
                Attempts = Attempts + 1;
                Response = GlobalInfo.SYSPRO.Post("EDISPP", SplitXml.XMLString);
            } while (string.IsNullOrEmpty(Response) && Attempts <= 5);

            GlobalInfo.gblMessage.HideMessage();

            if (string.IsNullOrEmpty(Response))
            {
                Window.mBoxCommError("Unable to update pick details!");
                return false;
            }

            XmlDocument ResponseDoc = new XmlDocument();
            ResponseDoc.XmlResolver = null;
            try
            {
                ResponseDoc.Load(new StringReader(Response));
            }
            catch (Exception ex)
            {
                Window.mBoxCommError("Unable to update pick details! " + ex.Message);
                return false;
            }

            // This default stands when no top-level SplitPick node is found. Finding one clears
            // it, so a SplitPick reply with no ErrorMessage element counts as success. When
            // several ErrorMessage elements exist, the last one wins.
            string ErrorMessage = "Invalid information returned";
            foreach (XmlNode ResponseNode in ResponseDoc.ChildNodes)
            {
                if (ResponseNode.Name == "SplitPick")
                {
                    ErrorMessage = string.Empty;
                    foreach (XmlElement ResponseElement in ResponseNode.ChildNodes)
                    {
                        if (ResponseElement.Name == "ErrorMessage")
                        {
                            ErrorMessage = ResponseElement.InnerText;
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                Window.mBoxError(ErrorMessage, "Split Pick");
                return false;
            }
            return true;
        }

        public static bool UpdateOtherPicks(ref PickUpdate RefreshRequired)
        {
            return UpdateOtherPicks(ref RefreshRequired, 0, string.Empty);
        }
        /// <summary>
        /// Asks for picks made by other split users since Options.SplitUpdate and applies each one
        /// to the local items. RefreshRequired is cleared on entry, even when the order is not
        /// split. An empty or unparsable reply returns false with no message.
        /// </summary>
        public static bool UpdateOtherPicks(ref PickUpdate UpdateRequired, int Line, string SerialNumber)
        {
            UpdateRequired.RefreshRequired = false;

            //Only required for split picks
            if (!GlobalInfo.Options.IsSplit())
                return true;

            GlobalInfo.gblMessage.ShowMessage("Updating picks..");

            gclsXML QueryXml = new gclsXML("SplitQuery");
            QueryXml.AddTag("System", GlobalInfo.gblSystem);
            QueryXml.AddTag("ID", GlobalInfo.Status.BaseID);
            QueryXml.AddTag("Split", GlobalInfo.Options.Split);
            QueryXml.AddTag("Date", GlobalInfo.Options.SplitUpdate);
            QueryXml.AddTag("Line", Line);
            QueryXml.AddTag("SerialNumber", SerialNumber);
            QueryXml.Close();

            string Response = GlobalInfo.SYSPRO.Query("EDISPQ", QueryXml.XMLString);
            GlobalInfo.gblMessage.HideMessage();

            if (string.IsNullOrEmpty(Response))
                return false;

            XmlDocument ResponseDoc = new XmlDocument();
            ResponseDoc.XmlResolver = null;
            try
            {
                ResponseDoc.Load(new StringReader(Response));
            }
            catch
            {
                return false;
            }

            string ErrorMessage = "Invalid information returned";
            int PickLine = 0;
            decimal PickQty = 0M;
            string UpdateDate = string.Empty;
            string UpdateTime = string.Empty;
            string PickBin = string.Empty;
            string PickTransferBin = string.Empty;
            string PickLot = string.Empty;

            foreach (XmlNode ResponseNode in ResponseDoc.ChildNodes)
            {
                if (ResponseNode.Name == "SplitQuery")
                {
                    ErrorMessage = string.Empty;
                    foreach (XmlElement ResponseElement in ResponseNode.ChildNodes)
                    {
                        switch (ResponseElement.Name)
                        {
                            case "Pick":
                                // These values are reset for each Pick element, so a pick missing
                                // its Line or Quantity gets zero instead of the previous pick's
                                // value.
                                PickLine = 0;
                                PickQty = 0M;
                                PickBin = string.Empty;
                                PickTransferBin = string.Empty;
                                PickLot = string.Empty;
                                foreach (XmlElement PickElement in ResponseElement.ChildNodes)
                                {
                                    switch (PickElement.Name)
                                    {
                                        case "Line":
                                            PickLine = Convert.ToInt32(PickElement.InnerText);
                                            break;
                                        case "Quantity":
                                            PickQty = Convert.ToDecimal(PickElement.InnerText);
                                            break;
                                        case "Bin":
                                            PickBin = PickElement.InnerText;
                                            break;
                                        case "TransferBin":
                                            PickTransferBin = PickElement.InnerText;
                                            break;
                                        case "Lot":
                                            PickLot = PickElement.InnerText;
                                            break;
                                    }
                                }
                                if (PickLine > 0 && PickQty != 0M)
                                {
                                    UpdateRequired.NewAvailableQty = GlobalInfo.Items.UpdateFromSplits(PickQty, PickLine, PickBin, PickTransferBin, PickLot);
                                    UpdateRequired.RefreshRequired = true;
                                }
                                break;
                            case "LastUpdateDate":
                                UpdateDate = ResponseElement.InnerText;
                                break;
                            case "LastUpdateTime":
                                UpdateTime = ResponseElement.InnerText;
                                break;
                            case "ErrorMessage":
                                ErrorMessage = ResponseElement.InnerText;
                                break;
                        }
                    }
                }
            }

            // Date and time are joined unchanged into SplitUpdate, which the next query sends as
            // its Date tag. Without a LastUpdateDate, the previous marker stays.
            if (!string.IsNullOrEmpty(UpdateDate))
            {
                GlobalInfo.Options.SplitUpdate = UpdateDate + UpdateTime;
            }
            // The result depends on what Window.mBoxError returns for ErrorMessage. ErrorMessage
            // is empty when a SplitQuery root arrived without an ErrorMessage element, and holds
            // the default text when no such root was found.
            return !Window.mBoxError(ErrorMessage, "Pick Update");
        }

        /// <summary>
        /// Moves the picked quantity between bins when a move is needed. A zero quantity, equal
        /// bins, a missing bin or a warehouse without bins returns true with nothing posted.
        /// </summary>
        public static bool BinTransferOnPick(decimal Quantity, string FromBin, string ToBin, string Lot, string Reference, bool Enhanced)
        {
            //Nothing to transfer
            if (Quantity == 0M)
                return true;
            if (FromBin == ToBin)
                return true;
            if (string.IsNullOrEmpty(FromBin) || string.IsNullOrEmpty(ToBin))
                return true;

            //Only for bin controlled warehouses
            GlobalInfo.WhseLookup.Lookup(GlobalInfo.Items.Warehouse);
            // Lookup selects the item's warehouse inside WhseLookup, and Bins then reads that
            // warehouse's bin-control setting.
            if (!GlobalInfo.WhseLookup.Bins)
                return true;

            GlobalInfo.gblMessage.ShowMessage("Performing Bin Transfer..");
            GlobalInfo.SYSPRO.DisableRegistrationCheck();

            // The shared Post object is cleared first, so fields from an earlier posting do not
            // carry into this one. Warnings are then forced to be ignored.
            Post.Clear();
            Post.ForceIgnoreWarnings = true;
            Post.Bin = FromBin;
            Post.DestinationBin = ToBin;
            Post.Quantity = Quantity;
            Post.StockCode = GlobalInfo.Items.StockCode;
            Post.Warehouse = GlobalInfo.Items.Warehouse;
            Post.SO = GlobalInfo.Items.Extra;
            Post.SOLine = GlobalInfo.Items.Line.ToString();
            Post.Lot = Lot;
            Post.RealTimeGL = GlobalInfo.Info.IsYes("RealTimeInv");
            Post.Reference = Reference;

            // Enhanced selects the advanced transfer with mode E instead of the plain one. The
            // registration check is off around either call and turned back on afterwards. The
            // method returns the opposite of Window.mBoxPostError.
            if (Enhanced)
            {
                Post.PerformAdvancedBinTransfer("E");
            }
            else
            {
                Post.PerformBinTransfer();
            }

            GlobalInfo.SYSPRO.EnableRegistrationCheck(false);
            return !Window.mBoxPostError();
        }

        #endregion

        #region DataWedge

        /// <summary>
        /// Runs only when the datawedge ini key turned it on. The tray executable is looked for
        /// first and, if found, gets its single disable command. Otherwise the second executable
        /// name is looked for and gets the two-command pair. The flags and PID recorded here decide
        /// what EnableDataWedge sends later.
        /// </summary>
        public static void DisableDataWedge()
        {
            if (!GlobalInfo.gblDataWedge)
                return;

            // Reset first, so a call that finds neither process leaves EnableDataWedge and
            // DataWedge inactive.
            dwLoaded = false;
            dwTray = false;

            //Newer DataWedge runs as a tray application
            dwPID = gclsProcess.GetProcessByName("DWTray.exe");
            if (dwPID != 0)
            {
                dwLoaded = true;
                dwTray = true;
                DataWedge(dw_disable_3, 0);
                return;
            }

            dwPID = gclsProcess.GetProcessByName("DataWedge.exe");
            if (dwPID != 0)
            {
                dwLoaded = true;
                DataWedge(dw_disable_1, dw_disable_2);
            }
        }

        /// <summary>
        /// Sends the enable command matching whichever disable DisableDataWedge sent, and nothing
        /// when no process was found.
        /// </summary>
        public static void EnableDataWedge()
        {
            if (!GlobalInfo.gblDataWedge)
                return;

            if (!dwLoaded)
                return;

            if (dwTray)
            {
                DataWedge(dw_enable_3, 0);
                return;
            }

            DataWedge(dw_enable_1, dw_enable_2);
        }

        public static void DataWedge(int wParam1)
        {
            DataWedge(wParam1, 0);
        }
        /// <summary>
        /// Stores the two command ids for CheckHwnd, then enumerates every top-level window with
        /// CheckHwnd as the callback. A wParam2 of 0 means only the first command is sent.
        /// </summary>
        public static void DataWedge(int wParam1, int wParam2)
        {
            if (!dwLoaded)
                return;

            dwParam1 = wParam1;
            dwParam2 = wParam2;

            //Send the commands to the DataWedge top level windows
            gclsProcess.EnumWindowsCallback callback = new gclsProcess.EnumWindowsCallback(CheckHwnd);
            // The delegate is turned into a native function pointer. GC.KeepAlive keeps the
            // delegate from being collected while the native enumeration may still call it.
            IntPtr callbackPointer = Marshal.GetFunctionPointerForDelegate(callback);
            gclsProcess.EnumWindows(callbackPointer, 0);
            GC.KeepAlive(callback);
        }

        /// <summary>
        /// Called once for each top-level window. It sends the stored commands only to parentless
        /// windows owned by dwPID. Returning 1 tells the enumeration to continue, so every matching
        /// window gets the commands.
        /// </summary>
        private static int CheckHwnd(int hWnd, int lParam)
        {
            int ProcessId = 0;
            int ParentHwnd = 0;

            gclsProcess.GetWindowThreadProcessId(hWnd, ref ProcessId);
            if (ProcessId == dwPID)
            {
                ParentHwnd = gclsProcess.GetParent(hWnd);
                if (ParentHwnd == 0)
                {
                    gclsProcess.SendMessage(hWnd, wm_command, dwParam1, 0);
                    if (dwParam2 > 0)
                    {
                        gclsProcess.SendMessage(hWnd, wm_command, dwParam2, 0);
                    }
                }
            }
            return 1;
        }

        #endregion

        #region Configuration
        public static string TranslateSystem(string Code, string Defaultstring)
        {
            return Defaultstring;
        }

        public static void ReadINI()
        {
            ReadINI(string.Empty);
        }
        /// <summary>
        /// Reads key=value lines from INIFile, or from the default ini under SystemDir when no file
        /// is given; a missing file is skipped silently. The headers [mobile], [windows] and
        /// [android] switch PlatformTest, and key lines apply only while it is true. Lines before
        /// any header apply on every platform, and an unknown header keeps the previous section's
        /// setting.
        /// </summary>
        public static void ReadINI(string INIFile)
        {
            //Section flag is used to have a single ini file for both desktop and mobile systems
            string TempFile = INIFile;
            if (string.IsNullOrEmpty(TempFile))
            {
                // SystemDir already ends with a separator, so this path has a doubled separator
                // between the directory and "Velnovia.ini".
                TempFile = SystemDir + Path.DirectorySeparatorChar + "Velnovia.ini";
            }
            if (!File.Exists(TempFile))
                return;

            string[] SplitLine = null;
            string Line = null;

            bool PlatformTest = true;

            // The outer catch ends reading at the first I/O failure; settings applied before that
            // point remain.
            try
            {
                using (StreamReader INIFileReader = new StreamReader(TempFile))
                {
                    while (!INIFileReader.EndOfStream)
                    {
                        Line = INIFileReader.ReadLine();
                        if (Line != null)
                        {
                            if (!string.IsNullOrEmpty(Line))
                            {
                                SplitLine = Line.Split('=');

                                // The number of '=' signs decides the line type. None means a
                                // possible header, one means a setting, and a line with two or
                                // more, such as title=a=b, is ignored.
                                switch (SplitLine.GetLength(0) - 1)
                                {
                                    case 0:
                                        switch (SplitLine[0].ToLower().Trim())
                                        {
                                            case "[mobile]":
                                                // Mobile means any platform other than desktop
                                                // Windows and Android, such as Windows CE.
                                                PlatformTest = (!(gmdlUtility.Platform() == gmdlUtility.ePlatform.Win32NT) && gmdlUtility.Platform() != gmdlUtility.ePlatform.Android);
                                                break;
                                            case "[windows]":
                                                PlatformTest = gmdlUtility.Platform() == gmdlUtility.ePlatform.Win32NT;
                                                break;
                                            case "[android]":
                                                PlatformTest = gmdlUtility.Platform() == gmdlUtility.ePlatform.Android;
                                                break;
                                        }
                                        break;
                                    case 1:
                                        if (PlatformTest)
                                        {
                                            // Keys are matched lower-cased and trimmed, while
                                            // values are only trimmed, so their case is kept
                                            // unless a branch lowers it. A value that fails to
                                            // convert, or an empty value passed to TrueOrFalse,
                                            // throws into the inner catch, and only that one line
                                            // is lost.
                                            string Value = SplitLine[1].Trim();
                                            try
                                            {
                                                switch (SplitLine[0].ToLower().Trim())
                                                {
                                                    case "paneltopadjustment":
                                                        GlobalInfo.gblPanelTopAdjustment = Convert.ToInt32(Value);
                                                        break;
                                                    case "panelheight":
                                                        GlobalInfo.gblPanelHeight = Convert.ToInt32(Value);
                                                        break;
                                                    case "translation":
                                                        // Only the value create, in any case, turns on
                                                        // saving of translations. Any other value leaves
                                                        // Save as it was.
                                                        if (Value.ToLower() == "create")
                                                            GlobalInfo.Translation.Save = true;
                                                        break;
                                                    case "language":
                                                        GlobalInfo.Translation.INILanguage = Value;
                                                        break;
                                                    case "datawedge":
                                                        GlobalInfo.gblDataWedge = TrueOrFalse(Value);
                                                        break;
                                                    case "taskbar":
                                                        GlobalInfo.gblTaskBar = TrueOrFalse(Value);
                                                        break;
                                                    case "demo":
                                                        switch (Value.ToLower())
                                                        {
                                                            case "yes":
                                                            case "true":
                                                            case "demo":
                                                                GlobalInfo.gblDemo = GlobalInfo.Demo.Yes;
                                                                break;
                                                            case "setup":
                                                                GlobalInfo.gblDemo = GlobalInfo.Demo.Setup;
                                                                break;
                                                            default:
                                                                GlobalInfo.gblDemo = GlobalInfo.Demo.No;
                                                                break;
                                                        }
                                                        break;
                                                    case "embedded":
                                                        GlobalInfo.gblEmbedded = Value;
                                                        break;
                                                    case "displaymultiplier":
                                                        SetDisplayMultiplier(Value);
                                                        break;
                                                    case "displaydescmult":
                                                        GlobalInfo.gblDisplayDescMult = Convert.ToDecimal(Value);
                                                        break;
                                                    case "system":
                                                        // The system, data, temp and historypath keys go
                                                        // through FixPath. The folder is created if needed
                                                        // and ends with one separator, and a failure shows a
                                                        // message and keeps the old path.
                                                        FixPath(ref SystemDir, Value, eDirectory.System);
                                                        break;
                                                    case "data":
                                                        FixPath(ref DataDir, Value, eDirectory.Data);
                                                        break;
                                                    case "temp":
                                                        FixPath(ref TempDir, Value, eDirectory.Temp);
                                                        break;
                                                    case "title":
                                                        GlobalInfo.gblTitle = Value;
                                                        break;
                                                    case "header":
                                                        GlobalInfo.gblHeader = Value;
                                                        break;
                                                    case "device":
                                                        GlobalInfo.gblDeviceName = Value;
                                                        break;
                                                    case "history":

                                                        // HistorySetFromINI records that the history setting
                                                        // came from the ini file.
                                                        GlobalInfo.StoreHistory = TrueOrFalse(Value);
                                                        GlobalInfo.HistorySetFromINI = true;
                                                        break;
                                                    case "historypath":
                                                        FixPath(ref HistoryDir, Value, eDirectory.History);
                                                        break;
                                                    case "debug":
                                                        GlobalInfo.gblDebug = TrueOrFalse(Value);
                                                        break;
                                                }
                                            }
                                            catch
                                            {
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    INIFileReader.Close();
                }
            }
            catch
            {
            }
        }

        //Load Custom Forms XML File

        public static void LoadCustomForms()
        {

            // Reads CustomForms.xml from ResourceDir into a CustomForms object with XmlSerializer.
            // gblCustomFormsLoaded becomes true only when at least one form is present, and false
            // after any load error. A file with zero forms leaves the flag as it was.
            string FilePath = ResourceDir + Path.DirectorySeparatorChar + "CustomForms.xml";

            //Cancel if no custom forms file config'd
            if (!System.IO.File.Exists(FilePath)) return;

            try
            {
                //Define the serializer
                System.Xml.Serialization.XmlSerializer formSerializer = new System.Xml.Serialization.XmlSerializer(typeof(CustomForms));
                //Open the file
                using (System.IO.FileStream formFileStream = new System.IO.FileStream(FilePath, FileMode.Open))
                {
                    //Read and assign the class from the file
                    GlobalInfo.gblCustomForms = (CustomForms)formSerializer.Deserialize(formFileStream);
                }

                if (GlobalInfo.gblCustomForms.Forms.Count > 0)
                {
                    GlobalInfo.gblCustomFormsLoaded = true;
                }

            }
            catch (Exception ex)
            {

                Window.mBoxError("Unable to load custom forms: " + ex.Message, GlobalInfo.gblSystemName);
                GlobalInfo.gblCustomFormsLoaded = false;

            }
        }

        /// <summary>
        /// Looks only at the first character, ignoring case: Yes, y, TRUE and t give true, while
        /// No, 1 and x give false. An empty string makes Substring throw, and the caller's catch
        /// absorbs it.
        /// </summary>
        private static bool TrueOrFalse(string TestString)
        {
            if (TestString.Substring(0, 1).ToLower() == "y")
            {
                return true;
            }
            else if (TestString.Substring(0, 1).ToLower() == "t")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Parses only when GlobalInfo.TryParseDecimal accepts the text; otherwise the multiplier
        /// is left unchanged.
        /// </summary>
        public static void SetDisplayMultiplier(string Value)
        {
            decimal decValue = 0.00M;
            if (GlobalInfo.TryParseDecimal(Value))
            {
                decValue = decimal.Parse(Value);
                SetDisplayMultiplier(decValue);
            }
        }
        /// <summary>
        /// Ignored when the value equals the current multiplier or is exactly 1.0, and on platforms
        /// other than desktop Windows and Android. The stored display factor is scaled by new over
        /// old. Going from 1 to 1.5 turns a factor width of 1.0 into 1.5, and a later change to 2
        /// multiplies by 2/1.5 to give 2.0.
        /// </summary>
        public static void SetDisplayMultiplier(decimal Value)
        {
            if (Value != GlobalInfo.gblDisplayMultiplier && Value != 1.0M)
            {
                if (gmdlUtility.Platform() == gmdlUtility.ePlatform.Win32NT || gmdlUtility.Platform() == gmdlUtility.ePlatform.Android)
                {
                    //Factor here is a decimal - if it contains a fractional part it will cause a rounding error in the calculation of sizes and locations on a desktop PC
                    //Converting it to a single avoids this as only part of the floating point will be the fractional part (in theory!)
                    decimal DivisionFactor = Value / GlobalInfo.gblDisplayMultiplier;
                    GlobalInfo.gblDisplayMultiplier = Value;

                    //Reset the factor (assigned to individual forms as they are loaded or show called)
                    //So don't bother if _DisplayFactor has not been set
                    if (GlobalInfo.gblDisplayFactorSet)
                    {
                        GlobalInfo.gblDisplayFactor.Width = GlobalInfo.gblDisplayFactor.Width * (float)DivisionFactor;
                        GlobalInfo.gblDisplayFactor.Height = GlobalInfo.gblDisplayFactor.Height * (float)DivisionFactor;
                    }
                }
            }
        }
        #endregion

        #region Startup

        //
        // Load Module Operation Forms
        //

        public static void ShowModule(gclsInfo.eProgram Program)
        {
            // Opens the modal form for the chosen program. gblProgram is set first and keeps its
            // value after the form closes. Several values open the shared gfrmMain and some open
            // nothing. eRestart only flags the buttons for reload, and values not listed fall
            // through with no form.
            Exception Result = null;

            GlobalInfo.gblProgram = Program;
            try
            {
                switch (GlobalInfo.gblProgram)
                {
                    case gclsInfo.eProgram.eAdjustments:
                        SelbeNo.My.MyProject.Forms.frmAdjustments.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eBackFlush:
                        SelbeNo.My.MyProject.Forms.frmBackFlush.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eBinTransfer:
                        SelbeNo.My.MyProject.Forms.frmBinTransfer.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eJobIssues:
                        SelbeNo.My.MyProject.Forms.frmJobIssues.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eJobReceipts:
                        SelbeNo.My.MyProject.Forms.clsFrmJobReceipts.ShowDialog();
                        break;
                    case gclsInfo.eProgram.ePickByOrder:
                    case gclsInfo.eProgram.ePickByPO:
                    case gclsInfo.eProgram.ePickByBin:
                    case gclsInfo.eProgram.ePickByContainer:
                    case gclsInfo.eProgram.ePickByPallet:
                    case gclsInfo.eProgram.ePickByPalletA4:
                        SelbeNo.My.MyProject.Forms.gfrmMain.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eWarehouses:
                        SelbeNo.My.MyProject.Forms.frmWarehouse.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLineTest:
                        SelbeNo.My.MyProject.Forms.ltmMenu.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLogs:
                    case gclsInfo.eProgram.eLabels:
                        SelbeNo.My.MyProject.Forms.gfrmMain.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eJobAllocations:
                        SelbeNo.My.MyProject.Forms.frmJobAllocations.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eDirectReceiving:
                        SelbeNo.My.MyProject.Forms.frmDirectReceiving.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eStockChange:
                        SelbeNo.My.MyProject.Forms.frmStockChange.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eGITIn:
                        SelbeNo.My.MyProject.Forms.frmGITIn.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eStockTake:
                        SelbeNo.My.MyProject.Forms.frmDirectStockTake.ShowDialog();
                        break;
                    case gclsInfo.eProgram.ePrintLabels:
                        SelbeNo.My.MyProject.Forms.frmLabels.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eIndirectRequisitions:
                        SelbeNo.My.MyProject.Forms.frmDirectRequisitions.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eKitIssues:
                        SelbeNo.My.MyProject.Forms.clsFrmKitIssues.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eRestart:
                        GlobalInfo.gblReloadButtons = true;
                        break;
                    case gclsInfo.eProgram.eReconfigure:
                        break;
                    case gclsInfo.eProgram.eJobReceiptsLP:
                        SelbeNo.My.MyProject.Forms.clsFrmLPJobReceipt.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eJobIssuesLP:
                        SelbeNo.My.MyProject.Forms.clsFrmLPJobIssues.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eBinTransferLP:
                        SelbeNo.My.MyProject.Forms.clsFrmLPBinTransfers.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eWhseTransferLP:
                        SelbeNo.My.MyProject.Forms.clsFrmLPWhseTransfers.ShowDialog();
                        break;
                    case gclsInfo.eProgram.ePickByHULP:
                        SelbeNo.My.MyProject.Forms.gfrmMain.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPAdd:
                        SelbeNo.My.MyProject.Forms.clsFrmLPAdd.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPAddPlate:
                        SelbeNo.My.MyProject.Forms.clsFrmLPAddPlate.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPAddStock:
                        SelbeNo.My.MyProject.Forms.clsFrmLPAddStock.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPDelPlate:
                        SelbeNo.My.MyProject.Forms.clsFrmLPDelPlate.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPDelStock:
                        SelbeNo.My.MyProject.Forms.clsFrmLPDelStock.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPUpdateLot:
                        SelbeNo.My.MyProject.Forms.clsFrmLPUpdate.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPUpdateHU:
                        break;
                    case gclsInfo.eProgram.eLPUpdateAdd:
                        SelbeNo.My.MyProject.Forms.clsFrmLPUpdate.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eFillKanban:
                        SelbeNo.My.MyProject.Forms.clsFrmLPBuildKit.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eSOTransfersLP:
                        SelbeNo.My.MyProject.Forms.clsFrmSOTransfers.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eSOAllocationsLP:
                        SelbeNo.My.MyProject.Forms.clsFrmSOAllocations.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPAdjustments:
                        SelbeNo.My.MyProject.Forms.clsFrmLPAdjustments.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPStockCount:
                        break;
                    case gclsInfo.eProgram.ePickLP:
                        break;
                    case gclsInfo.eProgram.eLPCount:
                        SelbeNo.My.MyProject.Forms.clsFrmLPStockTake.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPSplit:
                        SelbeNo.My.MyProject.Forms.clsFrmLPSplit.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPVerification:
                        SelbeNo.My.MyProject.Forms.clsFrmLPVerify.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPInterCompany:
                        SelbeNo.My.MyProject.Forms.clsFrmLPInterCompany.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPCouple:
                        SelbeNo.My.MyProject.Forms.gfrmMain.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPTransferStock:
                        SelbeNo.My.MyProject.Forms.clsFrmLPStockTransfer.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPCheckStock:
                        SelbeNo.My.MyProject.Forms.clsFrmLPCheck.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPMergeHUs:
                        SelbeNo.My.MyProject.Forms.clsFrmLPMerge.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eShippingLoading:
                        SelbeNo.My.MyProject.Forms.FrmShipmentLoading.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eShippingRelease:
                        SelbeNo.My.MyProject.Forms.FrmShipmentRelease.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPIssuingDocument:
                        SelbeNo.My.MyProject.Forms.frmDocuments.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPNegJobIssues:
                        SelbeNo.My.MyProject.Forms.clsFrmLPJobIssuesNegative.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eInspectionReceiptPO:
                        SelbeNo.My.MyProject.Forms.frmInspectionReceiptPO.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eInspectionReceiptWIP:
                        SelbeNo.My.MyProject.Forms.frmInspectionReceiptWIP.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eStockTransferIn:
                        break;
                    case gclsInfo.eProgram.eStockHoldOn:
                        SelbeNo.My.MyProject.Forms.clsFrmLPHoldOn.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eStockHoldOff:
                        SelbeNo.My.MyProject.Forms.clsFrmLPHoldOff.ShowDialog();
                        break;
                    case gclsInfo.eProgram.ePrintBins:
                        break;
                    case gclsInfo.eProgram.eRenamePlate:
                        break;
                    case gclsInfo.eProgram.eRenameStock:
                        break;
                    case gclsInfo.eProgram.eJobReceiptsBYLP:
                        SelbeNo.My.MyProject.Forms.clsFrmLPJobReceiptByLP.ShowDialog();
                        break;
                    case gclsInfo.eProgram.ePOReceiptBYLP:
                        SelbeNo.My.MyProject.Forms.clsFrmLPPOReceiptByLP.ShowDialog();
                        break;
                    case gclsInfo.eProgram.LPStockStatusChange:
                        SelbeNo.My.MyProject.Forms.clsFrmLPStatusChange.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eShippingLoading2:
                        SelbeNo.My.MyProject.Forms.gfrmMain.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eJobReservations:
                        SelbeNo.My.MyProject.Forms.frmJobReservations.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPStockCountII:
                        SelbeNo.My.MyProject.Forms.clsFrmLPReceiptFromInspection.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eProductionExtract:
                        SelbeNo.My.MyProject.Forms.gfrmMain.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eCycleCounting:
                        SelbeNo.My.MyProject.Forms.frmDirectCycleCounting.ShowDialog();
                        break;
                    case gclsInfo.eProgram.PowerScanSync:
                        SelbeNo.My.MyProject.Forms.gfrmMain.ShowDialog();
                        break;
                }
            }
            catch (Exception ex)
            {
                // An exception from a form is held here and rethrown to the caller after the
                // switch; gblProgram keeps the value set above in that case.
                Result = ex;
            }

            if (Result != null)
                throw Result;
        }
        #endregion
    }
}
