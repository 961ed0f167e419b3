/*
 * Holds the program's shared state in static members: permission codes, control characters,
 * display scaling factors, lazily loaded colours and control styles, and the shared database and
 * lookup objects. OpenDatabases closes any open system database and picks a per-program handler
 * from gblProgram. It then opens and version-checks the system database, builds the table wrappers
 * on it, reads settings and translates the shared message strings. The colour getters reread the
 * Info settings only while their cached value still equals its starting default, and
 * ResetColorStyle puts those defaults back. GetSystemInfoDT gathers device and session details
 * into a two-column label/value table, which GetSystemInfoDV wraps read-only. Extension classes in
 * the System.Drawing and System.Windows.Forms namespaces scale points, sizes and fonts by the
 * global factors and add small string and browser helpers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using SelbeNo.My;

namespace SelbeNo
{
    /// <summary>
    /// Static class, so every member is one process-wide value that any form or module reads and
    /// writes directly; nothing here is per-instance.
    /// </summary>
    internal static class GlobalInfo
    {
        #region "Global Constants"
        public const string gblRelease = "October 29, 2025";
        public const string gblCopyright = "Copyright (c) 2003-2025";
        public const int GridRowBorderWidth = 35;

        // Images Directory to add to parent directory
        public const string gblImagePrefix = ".Images";

        // Users allowed programs
        public const int gblAllowShipping = 1;
        public const int gblAllowReceiving = 2;
        public const int gblAllowStockTake = 3;
        public const int gblAllowAdjustments = 4;
        public const int gblAllowBinTransfers = 5;
        public const int gblAllowWhseTransfers = 6;
        public const int gblAllowBackFlush = 7;
        public const int gblAllowVMI = 8;
        public const int gblAllowReplenishment = 9;
        public const int gblAllowLTM = 10;
        public const int gblAllowPhysical = 11;
        public const int gblAllowExpense = 12;
        public const int gblAllowJobAllocations = 13;
        public const int gblAllowJobIssues = 14;
        public const int gblAllowJobReceipts = 15;

        public const int gblAllowDirectReceiving = 16;
        public const int gblAllowMaintDefaultBins = 17;
        public const int gblAllowMaintBins = 18;
        public const int gblAllowQueryStockCode = 19;
        public const int gblAllowQuerySalesOrders = 20;
        public const int gblAllowQueryPurchaseOrders = 21;
        public const int gblAllowQueryLotNumbers = 22;
        public const int gblAllowTransferOut = 23; // W/H Transfer -- Step 1: Initiate the transfer 
        public const int gblAllowTransferImmediate = 24; // W/H Transfer -- Step 1 & 2: Initiate the transfer & transfer the stock at the same time
        public const int gblAllowTransferOutND = 25;
        public const int gblAllowTransferIn = 26; // W/H Transfer -- Step 2: Actually move the stock from the "In-Transit Bin" to the "To Bin" 
        public const int gblAllowStockChange = 27;
        public const int gblAllowReceipt = 28;
        public const int gblAllowQueryBins = 29;
        public const int gblAllowDirectStockTake = 30;
        public const int gblAllowQueryJobs = 31;
        public const int gblAllowLabels = 32;
        public const int gblAllowLabelStock = 33;
        public const int gblAllowLabelJob = 34;
        public const int gblAllowLabelPO = 35;
        public const int gblAllowLabelBin = 36;
        public const int gblAllowReqRequests = 37;
        public const int gblAllowQuerySerials = 38;
        public const int gblAllowBulkJobIssues = 39;
        public const int gblAllowKitIssues = 40;

        public const int gblAllowLPLabels = 41;
        public const int gblAllowLPReceipts = 42;
        public const int gblAllowLPBinTransfers = 43;
        public const int gblAllowLPTransferOut = 44;
        public const int gblAllowLPTransferImmediate = 45;
        public const int gblAllowLPTransferOutND = 46;
        public const int gblAllowLPTransferIn = 47;
        /// <summary>
        /// The numbering jumps from 47 to 49 here, and no constant in this class uses 48, so a new
        /// permission needs a number not already taken to stay distinct.
        /// </summary>
        public const int gblAllowVerify = 49;
        public const int gblAllowLPBuild = 50;
        public const int gblAllowQueryLPSummary = 51;
        public const int gblAllowQueryLPDetail = 52;
        public const int gblAllowQueryLP = 53;
        public const int gblAllowLPAcceptance = 54;
        public const int gblAllowLPFinishing = 55;
        public const int gblAllowLPUpdatePlate = 56;
        public const int gblAllowLPAddStock = 57;
        public const int gblAllowLPAddPlate = 58;
        public const int gblAllowLPRemoveStock = 59;
        public const int gblAllowLPRemovePlate = 60;
        public const int gblAllowLPBuildKit = 61;
        public const int gblAllowSOTransfer = 62;
        public const int gblAllowSOAllocations = 63;
        public const int gblAllowQueryDispatchNotes = 64;
        public const int gblAllowLPAdjustments = 65;
        public const int gblAllowLPExpense = 66;
        public const int gblAllowLPReceipt = 67;
        public const int gblAllowLPStockTake = 68;
        public const int gblAllowLPSplit = 69;
        public const int gblAllowLPVerify = 70;
        public const int gblAllowLPInterCompany = 71;
        public const int gblAllowLPMenu = 72;
        public const int gblAllowLCTVerification = 73;
        public const int gblAllowQueryLPSalesOrder = 74;
        public const int gblAllowQueryLPStockCode = 75;
        public const int gblAllowLPTransferStock = 76;
        public const int gblAllowLPJobIssues = 77;
        public const int gblAllowLPCheck = 78;
        public const int gblAllowLPMerge = 79;
        public const int gblAllowShipLoading = 80;
        public const int gblAllowShipRelease = 81;
        public const int gblAllowLP = 82;
        public const int gblAllowQueryPalletCarton = 83;
        public const int gblAllowDocuments = 84;
        public const int gblAllowLPJobIssuesNegative = 85;
        public const int gblAllowInspectionReceiptPO = 86;
        public const int gblAllowInspectionReceiptWIP = 87;
        public const int gblAllowLPHoldOn = 88;
        public const int gblAllowLPHoldOff = 89;
        public const int gblAllowLPJobReceiptByLP = 90;
        public const int gblAllowLPPOReceiptByLP = 91;
        public const int gblAllowLPStatusChange = 92;
        public const int gblAllowPickToLP = 93;
        public const int gblAllowJobReservations = 94;
        public const int gblAllowLPReceiptFromInspection = 95;
        public const int gblAllowCycleCounting = 96;
        public const int gblAllowDirectCycleCounting = 97;
        public const int gblAllowWavePicking = 98;
        public const int gblAllowQueryShipment = 99;
        /// <summary>
        /// The ten custom-query codes are consecutive, so custom query n has code 100 + n; for
        /// example, query 7 is 107.
        /// </summary>
        public const int gblAllowCustomQuery0 = 100;
        public const int gblAllowCustomQuery1 = 101;
        public const int gblAllowCustomQuery2 = 102;
        public const int gblAllowCustomQuery3 = 103;
        public const int gblAllowCustomQuery4 = 104;
        public const int gblAllowCustomQuery5 = 105;
        public const int gblAllowCustomQuery6 = 106;
        public const int gblAllowCustomQuery7 = 107;
        public const int gblAllowCustomQuery8 = 108;
        public const int gblAllowCustomQuery9 = 109;
        public const string gblPrinterID = "Printer";
        public const string gblScaleID = "Scale";
        #endregion

        #region "Global Variables"
        public static string gblSystemName = "Velnovia Handheld WMS";
        /// <summary>
        /// Static field initialisers run in text order, so this copies the starting value of
        /// gblSystemName once; later changes to gblSystemName are not reflected here.
        /// </summary>
        public static string gblSystemNameLocal = gblSystemName;
        public static bool gblDebug = true;
        public static string ConfigurationName = string.Empty;
        /// <summary>
        /// Carriage return (13) and escape (27) as single characters.
        /// </summary>
        public static char Cr = Convert.ToChar(13);
        public static char Esc = Convert.ToChar(27);
        /// <summary>
        /// Built from Cr, which is initialised earlier in text order, giving the two-character
        /// carriage return plus line feed sequence.
        /// </summary>
        public static string CrLf = Cr + Convert.ToChar(10).ToString();
        /// <summary>
        /// Character 9 is the horizontal tab, used as a separator when building text.
        /// </summary>
        public static char Tab = Convert.ToChar(9);
        /// <summary>
        /// A one-character string holding the double quote (34); GS below is the ASCII group
        /// separator (29).
        /// </summary>
        public static string Quote = Convert.ToChar(34).ToString();
        public static char GS = Convert.ToChar(29);
        public static string gblTitle = "<Employee>";
        public static string gblHeader = "<Time>";
        public static string gblName = string.Empty;
        public static string gblDeviceName = string.Empty;
        public static string gblSystem;
        public static gclsInfo.eProgram gblProgram;
        public static gclsInfo.eProgram gblDefault;
        public static int gblCustom;
        public static string gblSettings;
        public static string gblNewInfo;
        public static string gblMsg;
        public static string gblInfoName;
        public static bool gblCheckComplete;
        public static clsMessage gblMessage;
        public static ScanInfoA gblScanInfo = null;
        public static ScanQueue<string> gblScans;
        public static string gblScanPrinterPrefix = "<X>";
        public static bool gblFormStart;
        /// <summary>
        /// Set when the class is first initialised, so until something updates it, it holds the
        /// time of first use of GlobalInfo.
        /// </summary>
        public static DateTime gblLastSettingsUpdate = DateTime.Now;
        public static bool gblEatNextDialogKey = false;

        // Determines whether to maximize all forms to full screen
        public static bool gblDisplayMaximized = false;

        // Font Scaling Factors for proper form scaling
        public static decimal gblDisplayMultiplier = 1.0m;
        /// <summary>
        /// Width and height factors scale horizontal and vertical sizes separately through the
        /// Scaled extensions and the border properties, while gblDisplayMultiplier above scales
        /// font sizes; the (1,1) default leaves sizes unchanged.
        /// </summary>
        public static SizeF gblDisplayFactor = new SizeF(1f, 1f);
        public static bool gblDisplayFactorSet = false;
        public static decimal gblDisplayDescMult = 1;

        public static bool gblReloadButtons = true;
        public static int gblMenuNumber = 0;
        public static Action<object> gblMenuAction = null;
        public static int gblPreviousMenu = 0;
        public static bool gblDataWedge = true;
        public static bool gblTaskBar = false;
        public static int gblPanelTopAdjustment = 0;
        public static int gblPanelHeight = 21;

        // Multi-Company flag
        public static bool gblMultiCompanyAllowed = false;
        public static bool gblMultiCompany = false;
        public static bool gblCompanyAsked = false;
        public static string gblCompanyCode = string.Empty;

        public static bool gblImagesOverComments = true;

        public static CustomForms gblCustomForms = null;
        public static bool gblCustomFormsLoaded = false;
        #endregion

        #region "Border Controls"

        // Height of form border in pixels
        public static int HeightBorder
        {
            // A zero factor is treated as 1 so the border never collapses to 0 pixels; with a
            // height factor of 1.5 the border is (int)(4 * 1.5) = 6 pixels.
            get {
                var displayFactor = gblDisplayFactor.Height;
                if (displayFactor == 0f)
                {
                    displayFactor = 1.0f;
                }
                return (int)(4 * displayFactor);
            }
        }

        // Width of form border in pixels
        public static int WidthBorder
        {
            // Same zero guard as HeightBorder, with a base of 3 pixels; a width factor of 1.5
            // gives (int)4.5 = 4, since the cast truncates.
            get {
                var displayFactor = gblDisplayFactor.Width;
                if (displayFactor == 0f)
                {
                    displayFactor = 1.0f;
                }
                return (int)(3 * displayFactor);
            }
        }
        #endregion

        #region "Global Colours"

        /// <summary>
        /// Lazily loads the configured background colour, and does so only while the cache still
        /// holds its AliceBlue starting value and Info is set. If the setting is missing or parses
        /// back to AliceBlue, the lookup repeats on every read.
        /// </summary>
        public static Color gblBackColor
        {
            get {
                if (Info != null && backColor == Color.AliceBlue)
                {
                    var sColor = Info.FindInfoString("Color", "Background", gclsInfo.eProgram.eUniversal);
                    var newBackColor = ParseColor(sColor, backColor);
                    if (newBackColor != backColor)
                    {
                        // Open forms still painted in the old background are switched to the new
                        // one, so forms created before the settings loaded match the rest; forms
                        // with any other colour are left alone.
                        foreach (Form form in MyProject.MyForms.Forms)
                        {
                            if (form.BackColor == backColor)
                            {
                                form.BackColor = newBackColor;
                            }
                        }
                    }
                    // Storing the new value ends the lazy load, because the cache no longer equals
                    // the AliceBlue sentinel.
                    backColor = newBackColor;
                }
                return backColor;
            }
        }

        /// <summary>
        /// AliceBlue doubles as the "not yet loaded" marker for gblBackColor and is the value
        /// ResetColorStyle restores.
        /// </summary>
        private static Color backColor = Color.AliceBlue;

        /// <summary>
        /// Same lazy pattern as gblBackColor, with SystemColors.Info as the sentinel, but it does
        /// not recolour open forms.
        /// </summary>
        public static Color gblInfoColor
        {
            get {
                if (Info != null && infoColor == SystemColors.Info)
                {
                    var sColor = Info.FindInfoString("Color", "Information", gclsInfo.eProgram.eUniversal);
                    infoColor = ParseColor(sColor, infoColor);
                }
                return infoColor;
            }
        }

        private static Color infoColor = SystemColors.Info;

        public static bool gblUseControlStyling
        {
            get {
                if (Info != null && !useControlStyling)
                {
                    useControlStyling = false;
                }
                return useControlStyling;
            }
        }

        private static bool useControlStyling = false;

        public static event EventHandler ResetColors;

        /// <summary>
        /// Restores the three cached colour and styling values to their starting defaults, so the
        /// next read of each getter consults Info again. The text box and button style dictionaries
        /// are not cleared here.
        /// </summary>
        internal static void ResetColorStyle()
        {
            useControlStyling = false;
            infoColor = SystemColors.Info;
            backColor = Color.AliceBlue;
            if (ResetColors != null)
            {
                // Subscribers receive null for both sender and event arguments, so handlers must
                // not use them.
                ResetColors(null, null);
            }
        }

        // Text Box Styles
        public static Dictionary<string, ControlStyle> gblTextBoxStyles
        {
            get {
                // Loads the text box styles from the "TextBoxStyle" section of the style file in
                // the resource directory, falling back to the built-in defaults if that load
                // returns null. The result is cached; while Info is unset or styling is off, this
                // returns null.
                if (Info != null && textBoxStyles == null && gblUseControlStyling)
                {
                    textBoxStyles = ControlStyle.LoadFromXml(Path.Combine(gmdlMain.ResourceDir, StyleFileName), "TextBoxStyle");
                    if (textBoxStyles == null)
                    {
                        textBoxStyles = TextBoxStyled.DefaultStyles();
                    }
                }
                return textBoxStyles;
            }
        }

        public static Dictionary<string, ControlStyle> gblButtonStyles
        {
            get {
                // Same lazy load and fallback as gblTextBoxStyles, using the "ButtonStyle" section
                // of the same file.
                if (Info != null && buttonStyles == null && gblUseControlStyling)
                {
                    buttonStyles = ControlStyle.LoadFromXml(Path.Combine(gmdlMain.ResourceDir, StyleFileName), "ButtonStyle");
                    if (buttonStyles == null)
                    {
                        buttonStyles = ButtonStyled.DefaultStyles();
                    }
                }
                return buttonStyles;
            }
        }

        private static Dictionary<string, ControlStyle> textBoxStyles = null;
        private static Dictionary<string, ControlStyle> buttonStyles = null;
        /// <summary>
        /// Both style getters read this file name, combined with gmdlMain.ResourceDir.
        /// </summary>
        private const string StyleFileName = "Styles.xml";

        /// <summary>
        /// Expects exactly nine digits, three each for red, green and blue; for example,
        /// "255000128" gives R 255, G 0, B 128. Null, empty or wrong-length input returns
        /// defaultColor unchanged.
        /// </summary>
        public static Color ParseColor(string stringColor, Color defaultColor)
        {
            if (!string.IsNullOrEmpty(stringColor) && stringColor.Length == 9)
            {
                // An all-zero string is not parsed and yields the default.
                if (stringColor != "000000000")
                {
                    Color parsedColor = defaultColor;
                    // Non-numeric text makes Convert.ToInt16 throw, and a part above 255 (such as
                    // "300") makes Color.FromArgb throw; either way the empty catch leaves
                    // parsedColor at the default.
                    try
                    {
                        int red = Convert.ToInt16(stringColor.Substring(0, 3));
                        int green = Convert.ToInt16(stringColor.Substring(3, 3));
                        int blue = Convert.ToInt16(stringColor.Substring(6, 3));
                        parsedColor = Color.FromArgb(red, green, blue);
                    }
                    catch
                    {
                    }
                    return parsedColor;
                }
                else
                {
                    return defaultColor;
                }
            }
            else
            {
                return defaultColor;
            }
        }

        /// <summary>
        /// A negative factor scales each channel towards black, and a positive one moves it towards
        /// 255 by that fraction of the remaining gap. For example, -0.25 turns R 200 into 200 *
        /// 0.75 = 150, and 0.5 turns R 100 into (255 - 100) * 0.5 + 100 = 177.5, stored as 177.
        /// </summary>
        internal static Color ChangeColorBrightness(Color color, float correctionFactor)
        {
            float red = color.R;
            float green = color.G;
            float blue = color.B;

            if (correctionFactor < 0)
            {
                correctionFactor = 1 + correctionFactor;
                red *= correctionFactor;
                green *= correctionFactor;
                blue *= correctionFactor;
            }
            else
            {
                red = (255 - red) * correctionFactor + red;
                green = (255 - green) * correctionFactor + green;
                blue = (255 - blue) * correctionFactor + blue;
            }

            // Casting truncates the float channels. The factor must stay between -1 and 1, because
            // values outside that range give channels below 0 or above 255 and Color.FromArgb
            // throws.
            return Color.FromArgb((int)red, (int)green, (int)blue);
        }
        #endregion

        #region "Global Objects"
        /// <summary>
        /// The colour and style getters, OpenDatabases and GetSystemInfoDT all read settings
        /// through this object, so it must be assigned before they are used.
        /// </summary>
        public static gclsInfo Info
        {
            get {
                return info;
            }
            set {
                info = value;
                // Every assignment, including null, also resets the check fields held by
                // gmdlChecks, so they follow the settings object now in use.
                gmdlChecks.ResetLpCheckFields();
            }
        }

        public static Demo gblDemo = Demo.No;
        public static string gblEmbedded = string.Empty;
        /// <summary>
        /// The instance is kept as a string, starting as "0".
        /// </summary>
        public static string gblInstance = "0";
        public static Direction gblDirection = Direction.Pulling;
        public static clsSysproBase SYSPRO = null;
        public static gclsDatabase SystemDB = null;
        public static clsStatus Status = null;
        public static clsItem Items = null;
        public static clsBin Bins = null;
        public static clsLot Lots = null;
        public static clsDetail Details = null;
        public static clsScan Scans = null;
        public static clsOptions Options = null;
        public static gclsDatabase InfoDB = null;
        private static gclsInfo info = null;
        public static gclsCodes Codes = null;
        public static gclsLists Lists = null;
        public static gclsStockCodes StockLookup = null;
        public static gclsWarehouses WhseLookup = null;
        public static gclsWhseTrans WhseTransfers = null;
        public static gclsBins BinLookup = null;
        public static clsTranslate Translation = null;
        public static gclsLog LogDB = null;
        public static gclsDatabase HistoryDB = null;
        public static gclsHistoryLog HistoryLog = null;
        public static bool StoreHistory = false;
        public static bool HistorySetFromINI = false;
        public static ImageList PieImages = null;
        public static ImageList SignalImages = null;
        public static bool ItemsFormLoaded = false;
        public static IIndividualSystem Individual = null;
        /// <summary>
        /// The assembly that contains GlobalInfo itself, found through typeof rather than the
        /// calling or entry assembly.
        /// </summary>
        public static System.Reflection.Assembly myAssembly = typeof(GlobalInfo).Assembly;
        public static System.Diagnostics.Process RunAtExit = null;
        public static bool InstallUpdate = false;
        public static Font gblFont = null;
        internal static bool gblScreenReset = false;

        /// <summary>
        /// Created during static initialisation, so the scale manager exists from the first time
        /// GlobalInfo is touched.
        /// </summary>
        internal static gclsUsbScale UsbScaleManager = new gclsUsbScale();

        public enum Demo
        {
            No = 0,
            Yes = 1,
            Setup = 2,
        }

        public enum Direction
        {
            Pulling = 0,
            Adding = 1,
            PutAwayOrCount = 2,
        }

        /// <summary>
        /// Plain string fields describing one HID device by path, manufacturer, product and the two
        /// identifiers.
        /// </summary>
        internal struct hidDevice
        {
            public string DevicePath;
            public string Manufacturer;
            public string Product;
            public string ProductId;
            public string VendorID;
        }

        internal enum scaleWeightType
        {
            English = 0,
            Metric = 1,
        }
        #endregion

        #region "post SYSPRO change permissions versus USB access"
        internal static bool gblAndroidFileSystemDisabled = false;
        internal static bool gblAndroidCameraSystemDisabled = false;

        /// <summary>
        /// Both checks simply return the matching flag, which stays false until something sets it.
        /// </summary>
        internal static bool CheckFileAccessDisabled()
        { return gblAndroidFileSystemDisabled; }

        internal static bool CheckCameraAccessDisabled()
        { return gblAndroidCameraSystemDisabled; }
        #endregion

        /// <summary>
        /// Returns true when the program has no handler here or when setup succeeded. It returns
        /// false if the system database cannot be opened or fails its version check, and shows an
        /// error box for the open failure unless the check fails silently. The silent flag only
        /// skips the table clean-up at the end.
        /// </summary>
        public static bool OpenDatabases(bool silent)
        {
            // Any open system database is closed and dropped first, so calling this again starts
            // from a fresh connection.
            CloseDatabases();

            // Create the system instance first
            Individual = null;
            switch (gblProgram)
            {
                case gclsInfo.eProgram.eAdjustments:
                    Individual = new BIN();
                    break;

                case gclsInfo.eProgram.eJobIssues:
                case gclsInfo.eProgram.eBulkJobIssues:
                    Individual = new JobIssues();
                    break;

                case gclsInfo.eProgram.eReceiving:
                    Individual = new Receiving();
                    break;

                case gclsInfo.eProgram.eReplenishment:
                    Individual = new Replenishment();
                    break;

                case gclsInfo.eProgram.eShipping:
                    Individual = new Shipping();
                    break;

                case gclsInfo.eProgram.eStockTake:
                    Individual = new StockTake();
                    break;

                case gclsInfo.eProgram.eLCTVerification:
                    Individual = new LCT();
                    break;

                case gclsInfo.eProgram.eVMI:
                    Individual = new VMI();
                    break;

                case gclsInfo.eProgram.eVerify:
                    Individual = new Verify();
                    break;

                case gclsInfo.eProgram.eCycleCounting:
                    Individual = new CycleCounting();
                    break;

                case gclsInfo.eProgram.ePickToLP:
                    Individual = new PickToLP();
                    break;

                case gclsInfo.eProgram.eWavePicking:
                    Individual = new WavePicking();
                    break;

                // For programs not listed above, no handler is created and no database is opened,
                // and SystemDB stays null after the CloseDatabases call.
                default:
                    return true;
            }

            if (Individual == null)
                return false;

            // Open the system database
            SystemDB = new gclsDatabase(gclsDatabase.eDatabases.eDBSystem);
            // Open reports failure by returning false, and the reason comes from ExceptionMessage.
            if (!SystemDB.Open())
            {
                Window.mBoxError("Unable to Open System Database" + CrLf + SystemDB.ExceptionMessage, gblSystemName);
                return false;
            }

            // Ensure database version is up-to-date
            if (!SystemDB.CheckVersion()) return false;

            // Setup the sub-databases
            Status = new clsStatus(SystemDB);
            // These wrappers, with Status above, are all built on the same SystemDB connection, so
            // closing it affects every one of them.
            Items = new clsItem(SystemDB);
            Details = new clsDetail(SystemDB);
            Bins = new clsBin(SystemDB);
            Lots = new clsLot(SystemDB);
            Scans = new clsScan(SystemDB);
            Options = new clsOptions(SystemDB);

            // Ensure all settings are correct
            Info.Read(gblProgram);
            // Settings are read for the current program before the handler applies its own
            // Settings, which may depend on them. Translation must already be assigned for the
            // four Translate calls that follow.
            Individual.Settings();
            gblName = Translation.Translate(gblName);
            gblNewInfo = Translation.Translate(gblNewInfo);
            gblMsg = Translation.Translate(gblMsg);
            gblInfoName = Translation.Translate(gblInfoName);

            // Ensure tables are all up-to-date
            if (!silent)
            {
                // Status is cleaned and rechecked only when not silent and the settings ask for
                // table cleaning.
                if (Info.CleanTables())
                {
                    Status.Clean();
                    Status.CheckStatus();
                }
            }
            return true;
        }

        /// <summary>
        /// Wraps a freshly built table in a view with adding, editing and deleting all turned off,
        /// so bound grids show it read-only.
        /// </summary>
        internal static DataView GetSystemInfoDV()
        {
            DataView dv = new DataView(GetSystemInfoDT());
            dv.AllowNew = false;
            dv.AllowEdit = false;
            dv.AllowDelete = false;
            return dv;
        }

        /// <summary>
        /// Builds a new table on each call with an "Info" label column and a "Value" column. Info
        /// and the SYSPRO object must both be assigned, because their members are read without null
        /// checks.
        /// </summary>
        internal static DataTable GetSystemInfoDT()
        {
            DataTable dt = new DataTable("SystemInfo");
            dt.Columns.Add(new DataColumn("Info", typeof(string)));
            dt.Columns.Add(new DataColumn("Value", typeof(string)));
            DataRow dr = null;
            NewRow(dt, "Release Date", gblRelease);
            // This row is added only when an employee code exists, and " / name" is appended when
            // an employee name is also set; for example, "E01 / Smith".
            if (Info.Employee.Length > 0)
            {
                dr = dt.NewRow();
                dr[0] = "Employee";
                dr[1] = Info.Employee;
                if (Info.EmployeeName.Length > 0)
                { dr[1] += " / " + Info.EmployeeName; }
                dt.Rows.Add(dr);
            }
            NewRow(dt, "Device Name", gmdlUtility.DeviceUserName);
            if (!string.IsNullOrEmpty(Info.DeviceName))
            {
                NewRow(dt, "Short Name", Info.DeviceName);
            }
            if (!string.IsNullOrEmpty(Info.DeviceComment))
            {
                NewRow(dt, "Device Comment", Info.DeviceComment);
            }
            NewRow(dt, "Group", Info.FindInfoString("Group"));
            NewRow(dt, "Parameters", Info.FindInfoString("ParametersFrom"));
            NewRow(dt, "Employee", Info.Employee);
            NewRow(dt, "Operator", SYSPRO.OperatorCode);
            NewRow(dt, "Company", SYSPRO.CompanyID + " / " + Info.CompanyName);
            NewRow(dt, "IP Address", gmdlUtility.DeviceIPAddress);
            NewRow(dt, "Device Status", SYSPRO.Production ? "Production" : "Test");
            // The signal row appears only when the strength is between 0 and 98 inclusive, so -1
            // and values of 99 or more leave it out.
            if (NetworkStatus.Strength() > -1 && NetworkStatus.Strength() < 99)
            {
                NewRow(dt, "RF Signal", NetworkStatus.Signal() + " (" + NetworkStatus.Strength() + ") ");
            }
            NewRow(dt, "Scanner", Scanning.ScannerDesc);
            NewRow(dt, "Scanner Type", Info.ScannerType.ToString());
            NewRow(dt, "Scanning Type", Info.ScanType.ToString());
            NewRow(dt, "OS", Environment.OSVersion.Platform.ToString());
            NewRow(dt, "OS Platform", gmdlUtility.WinCEPlatform());
            NewRow(dt, "OEM Info", gmdlUtility.GetOemInfo());
            NewRow(dt, "OS Version", Environment.OSVersion.Version.ToString());
            NewRow(dt, "Database", "SqlCE 3.5");
            NewRow(dt, "Main Battery", gmdlUtility.DeviceBatteryInfo);
            NewRow(dt, "Backup Battery", gmdlUtility.DeviceBackupBatteryInfo);
            try
            {
                // Uses the most recently added open form. With no open forms the index is -1, and
                // the exception is swallowed so the row is simply omitted.
                Form myForm = (Form)MyProject.MyForms.Forms[MyProject.MyForms.Forms.Count - 1];
                NewRow(dt, "Screen Size", myForm.ClientRectangle.Top + "," + myForm.ClientRectangle.Right + "," + myForm.ClientRectangle.Height + "," + myForm.ClientRectangle.Width);
            }
            catch
            {
            }
            // Both screen rows list Top, Right, Height and Width, in that order, separated by
            // commas.
            NewRow(dt, "Screen Info", Screen.PrimaryScreen.WorkingArea.Top + "," + Screen.PrimaryScreen.WorkingArea.Right + "," + Screen.PrimaryScreen.WorkingArea.Height + "," + Screen.PrimaryScreen.WorkingArea.Width);
            NewRow(dt, "Task bar", gblTaskBar.ToString());
            NewRow(dt, "Display Factor (W/H)", gblDisplayFactor.Width.ToString() + "," + gblDisplayFactor.Height.ToString());
            if (!string.IsNullOrEmpty(ConfigurationName))
            {
                NewRow(dt, "Configuration", ConfigurationName);
            }
            NewRow(dt, "Data Folder", gmdlMain.DataDir);
            NewRow(dt, "System Folder", gmdlMain.SystemDir);
            NewRow(dt, "Temp Folder", gmdlMain.TempDir);
            return dt;
        }


        /// <summary>
        /// Adds one row with Header in column 0 and Details in column 1.
        /// </summary>
        private static void NewRow(System.Data.DataTable dt, string Header, string Details)
        {
            var dr = dt.NewRow();
            dr[0] = Header;
            dr[1] = Details;
            dt.Rows.Add(dr);
        }

        /// <summary>
        /// Only reports whether the text parses as an int; the parsed value is discarded. Format
        /// and overflow errors give false, but a null argument makes int.Parse throw
        /// ArgumentNullException, which is not caught here.
        /// </summary>
        public static bool TryParseInt32(string value)
        {
            try
            {
                int result = int.Parse(value);
                return true;
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
            return false;
        }

        /// <summary>
        /// Same as TryParseInt32 but for decimal.Parse, with the same rule for null input.
        /// </summary>
        public static bool TryParseDecimal(string value)
        {
            try
            {
                decimal result = decimal.Parse(value);
                return true;
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
            return false;
        }

        /// <summary>
        /// Returns the last iMaxLength characters; for example, ("ABCDEF", 3) gives "DEF", and a
        /// string already that short is returned as it is. iMaxLength must not be negative, because
        /// that reaches Substring with a negative length, which throws.
        /// </summary>
        public static string Right(string sValue, int iMaxLength)
        {
            //Check if the value is valid
            if (string.IsNullOrEmpty(sValue))
            {
                //Set valid empty string as string could be null
                sValue = string.Empty;
            }
            else if (sValue.Length > iMaxLength)
            {
                //Make the string no longer than the max length
                sValue = sValue.Substring(sValue.Length - iMaxLength, iMaxLength);
            }
            //Return the string
            return sValue;
        }

        /// <summary>
        /// Nulling the field after closing lets OpenDatabases and other callers tell that no system
        /// database is open.
        /// </summary>
        public static void CloseDatabases()
        {
            if (SystemDB != null)
            {
                SystemDB.Close();
            }
            SystemDB = null;
        }
        /// <summary>
        /// A custom numeric format with at most three decimals and no forced zeros; for example,
        /// 0.5 formats as ".5" and 0 formats as an empty string.
        /// </summary>
        public const string DecimalToString = "#.###";
        public const string NSWhse = "**";
        public static string SubString = "SUBSTRING";
    }
}

namespace System.Drawing
{
    /// <summary>
    /// scaling support for point, size and font
    /// </summary>
    public static class Scaling
    {
        /// <summary>
        /// Multiplies X by the width factor and Y by the height factor, then truncates; with
        /// factors (1.5, 1.25), (10, 20) becomes (15, 25).
        /// </summary>
        public static Point Scaled(this Point point)
        {
            return new Point((int)(point.X * SelbeNo.GlobalInfo.gblDisplayFactor.Width), (int)(point.Y * SelbeNo.GlobalInfo.gblDisplayFactor.Height));
        }

        /// <summary>
        /// Same truncating scale as for points, applied to width and height.
        /// </summary>
        public static Size Scaled(this Size size)
        {
            return new Size((int)(size.Width * SelbeNo.GlobalInfo.gblDisplayFactor.Width), (int)(size.Height * SelbeNo.GlobalInfo.gblDisplayFactor.Height));
        }

        /// <summary>
        /// Scales by gblDisplayMultiplier rather than gblDisplayFactor and always builds a Regular
        /// font, so bold or italic styles of the source font are not kept; for example, a 9-point
        /// font with multiplier 1.5 becomes 13.5 points.
        /// </summary>
        public static Font Scaled(this Font font)
        {
            return new Font(font.Name, Convert.ToSingle(font.Size * (float)SelbeNo.GlobalInfo.gblDisplayMultiplier), FontStyle.Regular);
        }
    }
}
namespace System.Windows.Forms
{
    /// <summary>
    /// Nothing for padding at this stage
    /// </summary>
    public static class Scaling
    {
        /// <summary>
        /// Returns the padding unchanged, whatever the display factors.
        /// </summary>
        public static Padding Scaled(this Padding padding)
        {
            return padding;
        }
    }
    /// <summary>
    /// support for Trim
    /// </summary>
    public static class Trimming
    {
        /// <summary>
        /// Trims leading and trailing white space; a null string throws because Trim is called on
        /// it.
        /// </summary>
        public static string TrimX(this string Text)
        {
            return Text.Trim();
        }
    }
    /// <summary>
    /// support for ToSqlString
    /// </summary>
    public static class StringFunctions
    {
        /// <summary>
        /// Doubles each single quote so the text can sit inside a quoted SQL literal; for example,
        /// it's becomes it''s. A null string throws.
        /// </summary>
        public static string ToSqlString(this string value)
        {
            return value.Replace("'", "''");
        }
    }
    /// <summary>
    /// methods traditionally found in SelbeNo.SharedOS class
    /// </summary>
    internal static class SharedOS
    {
        /// <summary>
        /// Invokes the action synchronously on the calling thread, so it has finished before this
        /// method returns.
        /// </summary>
        internal static void RunUiDelayed(Action action, int milliseconds)
        {
            action();
        }

        /// <summary>
        /// Clears the browser by navigating it to the blank page.
        /// </summary>
        internal static void Clear(this WebBrowser webBrowser)
        {
            webBrowser.Navigate(new Uri("about:blank"));
        }
    }
    /// misc stuff
    public class Imaging
    {
        public class PictureTakenEventArgs : EventArgs
        {
            public string Path;
            public Image Image;
            /// <summary>
            /// Carries the saved file path and the image to PictureTaken handlers.
            /// </summary>
            public PictureTakenEventArgs(string path, Image image)
            {
                Path = path;
                Image = image;
            }
        }

        public delegate void PictureTakenEventHandler(PictureTakenEventArgs e);

        public static event PictureTakenEventHandler PictureTaken;

        internal static void GetPhotoImage(string Folder)
        {
        }

        /// <summary>
        /// Always reports no camera.
        /// </summary>
        public static bool HasCamera()
        {
            return false;
        }
    }

}
