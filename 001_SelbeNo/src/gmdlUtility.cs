/*
 * Handheld and platform utilities. Platform works out once which OS family the program runs on and
 * caches the answer. Screen size, gestures, OEM and battery info, and beeps all check that cached
 * answer first, so native coredll and aygshell calls are skipped when the platform is Unknown. The
 * file also reads a hardware device ID through a kernel IO control call and sets the system clock
 * from server date strings. It has thin helpers that put SQL text on a caller's SQL CE command and
 * run it, posts XML files to the server to be turned into HTML, and writes tab-separated debug
 * lines.
 */
using System;

namespace SelbeNo {
    internal static class gmdlUtility {
        /// <summary>
        /// Passed to SystemParametersInfo by GetOemInfo to read the OEM information string.
        /// </summary>
        private const int SPI_GETOEMINFO = 258;

        private const int SM_CXSCREEN = 0;

        private const int SM_CYSCREEN = 1;
        private const int MAX_COMPUTERNAME_LENGTH = 31;
        private const int ERROR_NOT_SUPPORTED = 50;
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        /// <summary>
        /// Value that SHRecognizeGesture returns for the context-menu gesture; RecognizeGesture
        /// compares its result with it.
        /// </summary>
        private const int GN_CONTEXTMENU = 1000;
        private const int SHRG_RETURNCMD = 0x00000001;
        private const int SHRG_NOTIFYPARENT = 0x00000002;
        private const int SHRG_LONGDELAY = 0x00000008;
        private const int SHRG_NOANIMATION = 0x00000010;

        /// <summary>
        /// Passed to SystemParametersInfo by CheckWinCEPlatform to read the platform type string.
        /// </summary>
        private static uint SPI_GETPLATFORMTYPE = 257;

        public enum ePlatform {
            UnDetermined,
            PocketPC,
            WindowsCE,
            Smartphone,
            Win32NT,
            Win32S,
            Win32Windows,
            Android,
            Unknown
        }

        private static int METHOD_BUFFERED = 0;
        private static int FILE_ANY_ACCESS = 0;
        private static int FILE_DEVICE_HAL = 0x00000101;
        /// <summary>
        /// Built the same way as the standard CTL_CODE layout: device type times 65536 (shift 16),
        /// access times 16384 (shift 14), function 21 times 4 (shift 2), method in the low bits.
        /// Here that gives 0x101 * 65536 = 0x01010000, plus 21 * 4 = 0x54, so 0x01010054.
        /// </summary>
        private static int IOCTL_HAL_GET_DEVICEID = ((FILE_DEVICE_HAL) * 65536) | ((FILE_ANY_ACCESS) * 16384) | (METHOD_BUFFERED) | (21 * 4);

        /// <summary>
        /// Cache for Platform(). UnDetermined means it has not been worked out yet. Because
        /// CheckWinCEPlatform can itself return UnDetermined, an unrecognised CE device is probed
        /// again on every call.
        /// </summary>
        private static ePlatform lPlatform = ePlatform.UnDetermined;

        /// <summary>
        /// Cache for GetDeviceID; empty until the first successful read.
        /// </summary>
        private static string sDeviceId = string.Empty;

        /// <summary>
        /// Raw platform type text from the last CheckWinCEPlatform run, returned by WinCEPlatform;
        /// empty until Platform() has run on a CE device.
        /// </summary>
        private static string sPlatform = string.Empty;

        /// <summary>
        /// Cache for DeviceIPAddress; stays empty, and the lookup is repeated, while no IPv4
        /// address is found.
        /// </summary>
        private static string static_DeviceIPAddress_ip = string.Empty;

        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        private static extern int GetSystemMetrics(int smIndex);

        [System.Runtime.InteropServices.DllImportAttribute("kernel32")]
        private static extern int GetComputerNameA(string lpBuffer, ref int nSize);

        [System.Runtime.InteropServices.DllImportAttribute("coredll.dll")]
        public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, System.Text.StringBuilder pvParam, uint fWinIni);

        [System.Runtime.InteropServices.DllImportAttribute("coredll.dll", SetLastError = true)]
        public static extern bool KernelIoControl(
            Int32 dwIoControlCode,
            IntPtr lpInBuf,
            Int32 nInBufSize,
            Byte[] lpOutBuf,
            Int32 nOutBufSize,
            ref Int32 lpBytesReturned);

        [System.Runtime.InteropServices.DllImportAttribute("coredll.dll")]
        private static extern void SystemIdleTimerReset();

        [System.Runtime.InteropServices.DllImport("aygshell.dll")]
        private static extern
       Int32 SHRecognizeGesture(ref SHRGINFO shrg);

        /// <summary>
        /// Passed by reference to SHRecognizeGesture; cbSize must hold the marshalled size of this
        /// struct before the call.
        /// </summary>
        public struct SHRGINFO {
            public int cbSize;
            public IntPtr hwndClient;
            public int ptDownX;
            public int ptDownY;
            public int dwFlags;
        }

        [System.Runtime.InteropServices.DllImport("coredll.dll", SetLastError = true)]
        private static extern bool SetLocalTime(ref SYSTEMTIME time);

        /// <summary>
        /// Field order mirrors the native SYSTEMTIME, eight 16-bit values, because SetLocalTime
        /// reads it by position.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        private struct SYSTEMTIME {
            public short year;
            public short month;
            public short dayOfWeek;
            public short day;
            public short hour;
            public short minute;
            public short second;
            public short milliseconds;
        }

        /// <summary>
        /// NewDate must hold at least 8 characters as yyyyMMdd and NewTime at least 6 as HHmmss.
        /// Shorter strings make Substring throw before the try is reached. They are joined into
        /// yyyy-MM-ddTHH:mm:ss. A string that fails to parse leaves the clock unchanged. Nothing
        /// happens at all unless Info.Time is set.
        /// </summary>
        public static void SetHandheldDate(string NewDate, string NewTime) {
            if (!GlobalInfo.Info.Time) {
                return;
            }

            string DateAndTime = NewDate.Substring(0, 4) + "-" + NewDate.Substring(4, 2) + "-" + NewDate.Substring(6, 2);
            DateAndTime = DateAndTime + "T" + NewTime.Substring(0, 2) + ":" + NewTime.Substring(2, 2) + ":" + NewTime.Substring(4, 2);
            DateTime DandT = new DateTime();
            try {
                DandT = DateTime.Parse(DateAndTime);
            } catch {
                return;
            }
            // TimeOffset is added in hours; for example, -5 moves the server time five hours back
            // before the clock is set.
            if (GlobalInfo.Info.TimeOffset != 0) {
                DandT = DandT.AddHours(GlobalInfo.Info.TimeOffset);
            }
            SetHandheldDate(DandT);
        }

        /// <summary>
        /// Copies each DateTime part into SYSTEMTIME and sets the local clock. The SetLocalTime
        /// result is ignored, and any exception, such as a missing native library, is swallowed, so
        /// callers never learn whether the clock changed.
        /// </summary>
        public static void SetHandheldDate(DateTime DateAndTime) {
            try {
                SYSTEMTIME st = new SYSTEMTIME();
                st.year = (short)DateAndTime.Year;
                st.month = (short)DateAndTime.Month;
                st.dayOfWeek = (short)DateAndTime.DayOfWeek;
                st.day = (short)DateAndTime.Day;
                st.hour = (short)DateAndTime.Hour;
                st.minute = (short)DateAndTime.Minute;
                st.second = (short)DateAndTime.Second;
                st.milliseconds = (short)DateAndTime.Millisecond;

                SetLocalTime(ref st);
            } catch {
            }
        }

        // coredll exists only on the handheld; elsewhere (Platform Unknown) the screen is asked.
        public static int ScreenHeight() {
            // Height in pixels, from the primary screen off the handheld or from the native metric
            // on it.
            if (Platform() == ePlatform.Unknown) return System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            return GetSystemMetrics(SM_CYSCREEN);
        }

        public static int ScreenWidth() {
            if (Platform() == ePlatform.Unknown) return System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            return GetSystemMetrics(SM_CXSCREEN);
        }

        /// <summary>
        /// Returns true only when the shell reports a tap-and-hold (the context menu gesture) at
        /// the given point; off the handheld (no aygshell) the right button is that gesture.
        /// </summary>
        public static bool RecognizeGesture(int hWnd, int X, int Y,
                   System.Windows.Forms.MouseButtons Button) {
            if (Platform() == ePlatform.Unknown) return Button == System.Windows.Forms.MouseButtons.Right;
            Int32 TapAndHold = GN_CONTEXTMENU;
            SHRGINFO shrg = new SHRGINFO();
            shrg.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(shrg);
            shrg.hwndClient = new IntPtr(hWnd);
            shrg.ptDownX = X;
            shrg.ptDownY = Y;
            // 1 is SHRG_RETURNCMD, which makes the shell return the recognised gesture as the
            // call's result so it can be compared with GN_CONTEXTMENU.
            shrg.dwFlags = 1;

            Int32 iRet = SHRecognizeGesture(ref shrg);
            return (iRet == TapAndHold);
        }

        public static string DeviceMACAddress {
            get {
                string strMAC = string.Empty;

                return strMAC;
            }
        }

        /// <summary>
        /// Scans every address of this host and keeps the last IPv4 one, so with two IPv4 addresses
        /// listed the second wins. The first non-empty result is cached for the rest of the run.
        /// </summary>
        public static string DeviceIPAddress {
            get {
                if (!string.IsNullOrEmpty(static_DeviceIPAddress_ip)) {
                    return static_DeviceIPAddress_ip;
                }
                System.Net.IPHostEntry H = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
                System.Net.IPAddress[] IPa = H.AddressList;
                foreach (System.Net.IPAddress IP in IPa) {
                    if (IP.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) {
                        static_DeviceIPAddress_ip = IP.ToString();
                    }
                }
                return static_DeviceIPAddress_ip;
            }
        }

        /// <summary>
        /// Copies the host name into GlobalInfo.gblDeviceName on first use. After that the stored
        /// value is returned even if something else later changes that field or the host name.
        /// </summary>
        public static string DeviceUserName {
            get {
                if (string.IsNullOrEmpty(GlobalInfo.gblDeviceName)) {
                    GlobalInfo.gblDeviceName = DeviceName;
                }
                return GlobalInfo.gblDeviceName;
            }
        }

        public static string DeviceName {
            get {
                string strComputerName = System.Net.Dns.GetHostName();

                return strComputerName;
            }
        }

        //
        //The function takes a query and returns a SQLCe data reader.
        //
        public static System.Data.SqlServerCe.SqlCeDataReader
        ExecuteReaderLocked(System.Data.SqlServerCe.SqlCeCommand cmd,
                            string sql) {
            // Puts the SQL text on the caller's command and runs it. The caller owns the command
            // and the returned reader and must close them. The other Execute helpers below follow
            // the same pattern.
            cmd.CommandText = sql;
            return cmd.ExecuteReader();
        }

        //
        //The function takes a scaler query and runs it.
        //
        public static object ExecuteScalerLocked(System.Data.SqlServerCe.SqlCeCommand cmd, string sql) {
            cmd.CommandText = sql;
            return cmd.ExecuteScalar();
        }

        //
        //The function takes a sql statement to update the database
        //
        public static int ExecuteNonQueryLocked(System.Data.SqlServerCe.SqlCeCommand cmd, string sql) {
            cmd.CommandText = sql;
            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// The options passed in decide whether the result set can be scrolled or updated.
        /// </summary>
        public static System.Data.SqlServerCe.SqlCeResultSet ExecuteResultSetLocked(System.Data.SqlServerCe.SqlCeCommand cmd, string sql,
                                                                                    System.Data.SqlServerCe.ResultSetOptions options) {
            cmd.CommandText = sql;
            return cmd.ExecuteResultSet(options);
        }

        /// <summary>
        /// Starts or commits a transaction by sending raw BEGIN TRANSACTION or COMMIT text on a new
        /// command from the given connection. Returns false on any exception instead of throwing.
        /// </summary>
        public static bool utilSetTransaction(System.Data.SqlServerCe.SqlCeConnection connection, bool on) {
            try {
                // Begin the transaction if requested
                System.Data.SqlServerCe.SqlCeCommand command = connection.CreateCommand();

                if (on) {
                    command.CommandText = "BEGIN TRANSACTION";
                } else {
                    command.CommandText = "COMMIT";
                }

                command.ExecuteNonQuery();
            } catch (Exception e) {
                string errorMessage = "Unexpected Error: " + e.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unknown is written before the switch, so any OS family not listed, such as Unix or
        /// MacOSX, is cached as Unknown. Only WinCE needs the further native probe.
        /// </summary>
        public static ePlatform Platform() {
            if (lPlatform != ePlatform.UnDetermined) {
                return lPlatform;
            }

            lPlatform = ePlatform.Unknown;

            switch (Environment.OSVersion.Platform) {
                case PlatformID.Win32S:
                    lPlatform = ePlatform.Win32S;
                    break;

                case PlatformID.Win32Windows:
                    lPlatform = ePlatform.Win32Windows;
                    break;

                case PlatformID.Win32NT:
                    lPlatform = ePlatform.Win32NT;
                    break;

                case PlatformID.WinCE:
                    lPlatform = CheckWinCEPlatform();
                    break;
            }
            return lPlatform;
        }

        public static string WinCEPlatform() {
            return sPlatform;
        }

        /// <summary>
        /// Reads the platform type text into a 200-character buffer and matches it
        /// case-insensitively: a fixed list of device names maps to PocketPC or WindowsCE, and any
        /// other text containing "wince" also counts as WindowsCE. Anything else returns
        /// UnDetermined.
        /// </summary>
        private static ePlatform CheckWinCEPlatform() {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(200);

            SystemParametersInfo(SPI_GETPLATFORMTYPE, 200, sb, 0);

            sPlatform = sb.ToString();

            switch (sPlatform.ToLower()) {
                case "pocketpc":
                    return ePlatform.PocketPC;

                case "symbol wince":
                    return ePlatform.WindowsCE;

                case "motorola wince":
                    return ePlatform.WindowsCE;

                case "xscale":
                    return ePlatform.WindowsCE;

                case "wince500":
                    return ePlatform.WindowsCE;

                case "ia32":
                    return ePlatform.WindowsCE;

                case "bt-w series":
                    return ePlatform.WindowsCE;

                default:
                    break;
            }
            if (sPlatform.ToLower().Contains("wince")) {
                return ePlatform.WindowsCE;
            }
            return ePlatform.UnDetermined;
        }

        /// <summary>
        /// Returns the cached ID when one is present. Otherwise it asks the kernel for the device
        /// ID block and loops until the call succeeds or throws. Not-supported becomes
        /// NotSupportedException, and any other error except insufficient buffer becomes
        /// Win32Exception.
        /// </summary>
        public static string GetDeviceID() {
            if (!string.IsNullOrEmpty(sDeviceId)) {
                return sDeviceId;
            }

            // Get the DeviceID structure
            Byte[] outBuffer = new Byte[20];
            Int32 bytesReturned = 0;
            Boolean ret = false;

            // Init cb and ExtendedRawData fields
            Int32 cb = outBuffer.Length;
            BitConverter.GetBytes(cb).CopyTo(outBuffer, 0);
            bytesReturned = 0;

            while (ret == false) {
                ret = KernelIoControl(
                           IOCTL_HAL_GET_DEVICEID, IntPtr.Zero, 0,
                                         outBuffer, cb, ref bytesReturned);
                if (ret == false) {
                    // The extern for KernelIoControl is declared with SetLastError, so this
                    // value is the error recorded by the call above.
                    Int32 error = System.Runtime.InteropServices.Marshal.GetLastWin32Error();

                    switch (error) {
                        case ERROR_NOT_SUPPORTED:
                            throw new
                                   System.NotSupportedException("IOCTL_HAL_GET_DEVICEID is not supported on this device",
                                                                new System.ComponentModel.Win32Exception(error));

                        case ERROR_INSUFFICIENT_BUFFER:
                            // dynamically resize the buffer
                            cb = BitConverter.ToInt32(outBuffer, 0);

                            outBuffer = new Byte[cb + 1];

                            // Init cb and ExtendedRawData fields
                            BitConverter.GetBytes(cb).CopyTo(outBuffer, 0);
                            break;

                        default:
                            throw new
                                   System.ComponentModel.Win32Exception(error,
                                                                        "Unexpected error");
                    }
                }
            }//while

            // The header is five Int32 values: size at 0, then offset and length of the device
            // part at 4 and 8, and offset and length of the vendor part at 12 and 16. Each offset
            // counts from the start of the buffer.
            Int32
                 guidDeviceOffset = BitConverter.ToInt32(outBuffer, 4),
                 guidDeviceSize = BitConverter.ToInt32(outBuffer, 8),
                 guidVendorOffset = BitConverter.ToInt32(outBuffer, 12),
                 guidVendorSize = BitConverter.ToInt32(outBuffer, 16);

            //  Convert the value to a string that we can read
            System.Text.StringBuilder buffer = new System.Text.StringBuilder();

            // Each byte becomes two uppercase hex digits, with a dash between the two parts;
            // device bytes 0A FF and vendor byte 01 give "0AFF-01".
            for (int x = guidDeviceOffset; x < (guidDeviceOffset +
                                                 guidDeviceSize); x++) {
                buffer.Append(String.Format("{0:X2}", outBuffer[x]));
            }
            buffer.Append("-");

            for (int x = guidVendorOffset; x < (guidVendorOffset +
                                                 guidVendorSize); x++) {
                buffer.Append(String.Format("{0:X2}", outBuffer[x]));
            }

            sDeviceId = buffer.ToString();

            return sDeviceId;
        }

        /// <summary>
        /// Filled by GetSystemPowerStatusEx2; field order must stay as is, because the native call
        /// writes it by position. Only BackupBatteryLifePercent is read.
        /// </summary>
        public class SYSTEM_POWER_STATUS_EX2 {
            public byte ACLineStatus;
            public byte BatteryFlag;
            public byte BatteryLifePercent;
            public byte Reserved1;
            public UInt32 BatteryLifeTime;
            public UInt32 BatteryFullLifeTime;
            public byte Reserved2;
            public byte BackupBatteryFlag;
            public byte BackupBatteryLifePercent;
            public byte Reserved3;
            public UInt32 BackupBatteryLifeTime;
            public UInt32 BackupBatteryFullLifeTime;
            public UInt32 BatteryVoltage;
            public UInt32 BatteryCurrent;
            public UInt32 BatteryAverageCurrent;
            public UInt32 BatteryAverageInterval;
            public UInt32 BatterymAHourConsumed;
            public UInt32 BatteryTemperature;
            public UInt32 BackupBatteryVoltage;
            public byte BatteryChemistry;
        }

        [System.Runtime.InteropServices.DllImport("coredll", SetLastError = true)]
        private static extern UInt32 GetSystemPowerStatusEx(
                                     SYSTEM_POWER_STATUS_EX
                                       lpSystemPowerStatus, bool fUpdate);

        [System.Runtime.InteropServices.DllImport("coredll", SetLastError = true)]
        private static extern UInt32 GetSystemPowerStatusEx2(
                                     SYSTEM_POWER_STATUS_EX2
                                      lpSystemPowerStatus,
                                     UInt32 dwLen, bool fUpdate);

        /// <summary>
        /// Filled by GetSystemPowerStatusEx; only BatteryLifePercent is read.
        /// </summary>
        public class SYSTEM_POWER_STATUS_EX {
            public byte ACLineStatus;
            public byte BatteryFlag;
            public byte BatteryLifePercent;
            public byte Reserved1;
            public UInt32 BatteryLifeTime;
            public UInt32 BatteryFullLifeTime;
            public byte Reserved2;
            public byte BackupBatteryFlag;
            public byte BackupBatteryLifePercent;
            public byte Reserved3;
            public UInt32 BackupBatteryLifeTime;
            public UInt32 BackupBatteryFullLifeTime;
        }

        public static string GetOemInfo() {
            if (Platform() == ePlatform.Unknown) return string.Empty;
            System.Text.StringBuilder sb = new System.Text.StringBuilder(200);

            SystemParametersInfo(SPI_GETOEMINFO, 200, sb, 0);

            return sb.ToString();
        }

        /// <summary>
        /// Main battery charge as text, for example 87 becomes "87%". The result is empty off the
        /// handheld or when the native call does not return 1.
        /// </summary>
        public static string DeviceBatteryInfo {
            get {
                if (Platform() == ePlatform.Unknown) return string.Empty;
                String sBatteryInfo = string.Empty;

                SYSTEM_POWER_STATUS_EX ss = new SYSTEM_POWER_STATUS_EX();
                SYSTEM_POWER_STATUS_EX2 ss2 = new SYSTEM_POWER_STATUS_EX2();

                if (Convert.ToInt32(GetSystemPowerStatusEx(ss, false)) == 1) {
                    sBatteryInfo = string.Format("{0}%", ss.BatteryLifePercent);
                }

                return sBatteryInfo;
            }
        }

        public static string DeviceBackupBatteryInfo {
            get {
                if (Platform() == ePlatform.Unknown) return string.Empty;
                String sBackupBatteryInfo = string.Empty;

                SYSTEM_POWER_STATUS_EX ss = new SYSTEM_POWER_STATUS_EX();
                SYSTEM_POWER_STATUS_EX2 ss2 = new SYSTEM_POWER_STATUS_EX2();

                // This call returns the number of bytes it filled, so success means it matched the
                // full struct size passed in.
                if (Convert.ToInt32(GetSystemPowerStatusEx2(ss2,
                        Convert.ToUInt32(System.Runtime.InteropServices.Marshal.SizeOf(ss2)), false)) == System.Runtime.InteropServices.Marshal.SizeOf(ss2)) {
                    sBackupBatteryInfo = string.Format("{0}%", ss2.BackupBatteryLifePercent);
                }

                return sBackupBatteryInfo;
            }
        }

        /// <summary>
        /// Reads the cached field directly rather than calling Platform(), so nothing happens until
        /// Platform() has run once. Major version 5 or higher is required before the reset is
        /// attempted.
        /// </summary>
        public static void ResetIdleTimer() {
            if ((lPlatform == ePlatform.WindowsCE) || (lPlatform == ePlatform.PocketPC)) {
                if (Environment.OSVersion.Version.Major >= 5 /* WM6 */) {
                    SystemIdleTimerReset();
                }
            }
        }

        public static void SoundBeep() {
            // Sends -1 rather than one of the BEEP_ codes below.
            SoundBeep(-1);
        }

        [System.Runtime.InteropServices.DllImport("coredll.dll", SetLastError = true)]
        public static extern void MessageBeep(int code);

        /// <summary>
        /// Codes for SoundBeep(int), forwarded unchanged to MessageBeep.
        /// </summary>
        public const int BEEP_OK = 0;

        public const int BEEP_ERROR = 0x10;

        public const int BEEP_QUESTION = 0x20;

        public const int BEEP_WARNING = 0x30;

        public const int BEEP_INFORMATION = 0x40;

        public static void SoundBeep(int Beep) {
            // No sound off the handheld, since MessageBeep is only loaded from coredll.
            if (Platform() == ePlatform.Unknown) return;
            MessageBeep(Beep);
        }

        /// <summary>
        /// Uses the parsed fragment when there is one, otherwise looks for a percent-encoded "%23"
        /// and treats the rest as the fragment: "page.html%23top" gives "#top". A null URI or no
        /// marker gives an empty string.
        /// </summary>
        public static string FindUriFragment(Uri uri) {
            if (uri == null) {
                return string.Empty;
            }
            if (!string.IsNullOrEmpty(uri.Fragment)) {
                return uri.Fragment;
            }
            string s = uri.ToString();
            int x = s.IndexOf("%23");
            if (x > -1) {
                return "#" + s.Substring(x + 3);
            }
            return string.Empty;
        }

        public static string TransformXmlToHtml(string xmlFile) {
            //This is used to overcome issues in the CF when using docType for transformations
            //It reads the definition from the file and uses it
            return TransformXmlToHtml(xmlFile, string.Empty);
        }

        /// <summary>
        /// Transforms only on WindowsCE, PocketPC, or when Info.Query is set; otherwise the input
        /// path comes back unchanged. Without an xsl name, characters 45 to 50 of the file's second
        /// line are taken as the name, and any read failure (missing file, short line, no second
        /// line) returns the input path. The server's reply is written next to the input with the
        /// same base name and .html, overwriting it: "\data\ship.xml" becomes "\data\ship.html".
        /// </summary>
        public static string TransformXmlToHtml(string xmlFile, string xsl) {
            //This is used to overcome issues in the CF when using docType for transformations
            //It reads the definition from the file and uses it
            string htmlFile = xmlFile;
            if (string.IsNullOrEmpty(xmlFile)) {
                Window.mBoxError("Invalid file passed to Transform XML procedure");
                return xmlFile;
            }
            if (Platform() == ePlatform.WindowsCE ||
                Platform() == ePlatform.PocketPC ||
                GlobalInfo.Info.Query) {
                if (string.IsNullOrEmpty(xsl)) {
                    try {
                        using (System.IO.StreamReader MyStr = new System.IO.StreamReader(xmlFile, true)) {
                            MyStr.ReadLine();
                            xsl = MyStr.ReadLine().Substring(45, 6);
                            MyStr.Close();
                        }
                    } catch {
                        return xmlFile;
                    }
                }
                string xml = string.Empty;
                using (System.IO.StreamReader MyStr = new System.IO.StreamReader(xmlFile, true)) {
                    xml = GlobalInfo.SYSPRO.Post("EDITSF", "<Parameters><XSL>" + xsl + "</XSL></Parameters>", MyStr.ReadToEnd());
                    MyStr.Close();
                }
                htmlFile = System.IO.Path.GetDirectoryName(xmlFile) +
                                System.IO.Path.DirectorySeparatorChar +
                                System.IO.Path.GetFileNameWithoutExtension(xmlFile) +
                                ".html";
                using (System.IO.StreamWriter MyStr = new System.IO.StreamWriter(htmlFile, false)) {
                    MyStr.Write(xml);
                    MyStr.Close();
                }
            }
            //always return the html file whether we (re)create it or just find it
            return htmlFile;
        }

        /// <summary>
        /// Hides the progress message and always returns false.
        /// </summary>
        public static bool HandleFileAccessError(Exception ex) {
            GlobalInfo.gblMessage.HideMessage();
            string errorMessage = ex.Message;

            return false;
        }

        public static void WriteLog(Exception ex, string label) {
        }

        public static void WriteLog(string Message) {
        }

        /// <summary>
        /// Writes one tab-separated line made of the time, Area and each Information value in
        /// order: Area "Scan" with "A", "B" gives "&lt;time&gt;\tScan\tA\tB". With no Information
        /// the upper bound is -1 and the loop is skipped.
        /// </summary>
        public static void WriteDebug(string Area, params string[] Information) {
            string Line;
            System.DateTime t = DateTime.Now;
            Line = t.ToString() + '\t' + Area;

            for (int i = 0; i <= Information.GetUpperBound(0); i++) {
                Line = Line + '\t' + Information[i];
            }

            // Always goes to the debug output. The file copy below is made only when gblDebug is
            // on.
            System.Diagnostics.Debug.WriteLine(Line);

            if (!GlobalInfo.gblDebug) {
                return;
            }
            try {
                // Appends to debug.txt in the data folder, creating it if needed. A write failure
                // is sent to the debug output and never thrown to the caller.
                using (System.IO.StreamWriter wr = System.IO.File.AppendText(gmdlMain.DataDir + "debug.txt")) {
                    wr.WriteLine(Line);
                }
            } catch (Exception e) {
                System.Diagnostics.Debug.WriteLine("WriteDebug error: " + e.Message);
            }
        }
    }
}
