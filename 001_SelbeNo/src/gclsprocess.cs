/*
 * Finds a running process by executable name and ends processes by ID through native calls.
 * GetProcessByName takes a process snapshot and passes one byte buffer to Process32First and
 * Process32Next. It parses each filled buffer into a ProcessEntry32 to read that entry's ID and
 * name. Kill opens a process with terminate rights and ends it. The class also declares public
 * window and message imports.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SelbeNo
{
	public class gclsProcess
	{
		private const int TH32CS_SNAPPROCESS = 0x2;
		private const int TH32CS_SNAPNOHEAPS = 0x40000000;
		private const int PROCESS_TERMINATE = 1;
		private const int INVALID_HANDLE_VALUE = -1;

		/// <summary>
		/// Mirrors the native process-entry record as a flat byte layout: the offset constants give
		/// each field's position in a Size-byte buffer, and only the process ID and executable name
		/// are read back from it.
		/// </summary>
		private class ProcessEntry32
		{
			private const int SizeOffset = 0;
			private const int UsageOffset = 4;
			private const int ProcessIDOffset = 8;
			private const int DefaultHeapIDOffset = 12;
			private const int ModuleIDOffset = 16;
			private const int ThreadsOffset = 20;
			private const int ParentProcessIDOffset = 24;
			private const int PriClassBaseOffset = 28;
			private const int dwFlagsOffset = 32;
			private const int ExeFileOffset = 36;
			private const int MemoryBaseOffset = 556;
			private const int AccessKeyOffset = 560;
			private const int Size = 564;
			private const int MAX_PATH = 260;
			public uint dwSize;
			public uint cntUsage;
			public int th32ProcessID;
			public uint th32DefaultHeapID;
			public uint th32ModuleID;
			public uint cntThreads;
			public uint th32ParentProcessID;
			public long pcPriClassBase;
			public uint dwFlags;
			public string szExeFile;
			public uint th32MemoryBase;
			public uint th32AccessKey;


			public int pid {
				get { return th32ProcessID; }
			}
			public string Name {
				get {
					int iIndex;
					// The name is stored padded with null characters, and the text before the
					// first null is returned: 'app.exe\0\0…' gives 'app.exe', while a leading null
					// or no null at all gives an empty string.
					iIndex = szExeFile.IndexOf("\0");
					if (iIndex > 0) {
						return szExeFile.Substring(0, iIndex);
					} else {
						return string.Empty;
					}
				}
			}
			public byte[] ToByteArray() {
				// The buffer is one byte longer than Size, and its first four bytes carry Size as
				// dwSize, which the native enumeration calls read before they fill the record.
				byte[] b = new byte[Size + 1];
				SetUInt(b, SizeOffset, Size);
				return b;
			}
			public ProcessEntry32() {
			}
			public ProcessEntry32(byte[] aData) {
				th32ProcessID = GetInt(aData, ProcessIDOffset);
				szExeFile = GetString(aData, ExeFileOffset, MAX_PATH);
			}
			private int GetInt(byte[] aData, int offset) {
				int i;
				i = BitConverter.ToInt32(aData, offset);
				return i;
			}
			private uint GetUInt(byte[] aData, int offset) {
				uint ui;
				ui = BitConverter.ToUInt32(aData, offset);
				return ui;
			}
			private void SetUInt(byte[] aData, int offset, int Value) {
				byte[] b = BitConverter.GetBytes(Value);
				Buffer.BlockCopy(b, 0, aData, offset, b.Length);
			}
			private string GetString(byte[] aData, int offset, int Length) {
				string s;
                // Decodes Length bytes as UTF-16, so MAX_PATH bytes yield 130 characters.
                s = System.Text.Encoding.Unicode.GetString(aData, offset, Length);
				return s;
			}
		}
		[DllImport("toolhelp.dll", EntryPoint = "CreateToolhelp32Snapshot", SetLastError = true)]
		private static extern IntPtr CreateToolhelp32Snapshot(int flags, int processid);
		[DllImport("toolhelp.dll", EntryPoint = "CloseToolhelp32Snapshot")]
		private static extern int CloseToolhelp32Snapshot(IntPtr handle);
		[DllImport("toolhelp.dll", EntryPoint = "Process32First")]
		private static extern int Process32First(IntPtr handle, byte[] pe);
		[DllImport("toolhelp.dll", EntryPoint = "Process32Next")]
		private static extern int Process32Next(IntPtr handle, byte[] pe);
		[DllImport("coredll.dll", EntryPoint = "OpenProcess")]
		private static extern IntPtr OpenProcess(int flags, bool fInherit, int PID);
		[DllImport("coredll.dll", EntryPoint = "TerminateProcess")]
		private static extern bool TerminateProcess(IntPtr hProcess, int ExitCode);
		[DllImport("coredll.dll", EntryPoint = "CloseHandle")]
		private static extern bool CloseHandle(int handle);

		[DllImport("coredll.dll", EntryPoint = "SendMessage")]
		public static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);
		[DllImport("coredll.dll", EntryPoint = "GetParent")]
		public static extern int GetParent(int hWnd);
		[DllImport("coredll.dll", EntryPoint = "GetWindowText")]
		static extern int GetWindowText(IntPtr hWnd, [System.Runtime.InteropServices.Out][System.Runtime.InteropServices.MarshalAs(UnmanagedType.LPTStr)] System.Text.StringBuilder lpString, int nMaxCount);
		public delegate int EnumWindowsCallback(int hWnd, int lParam);
		[DllImport("coredll.dll", EntryPoint = "EnumWindows")]
		public static extern bool EnumWindows(IntPtr lpEnumFunc, int lParam);
		[DllImport("coredll.dll", EntryPoint = "GetWindowThreadProcessId")]
		public static extern int GetWindowThreadProcessId(int hwnd, ref int lpdwProcessId);

		public static int GetProcessByName(string ProcessName) {
			int PID = 0;
			PID = 0;
			// A zero handle means the snapshot failed, and the method then returns 0 without
			// enumerating.
			IntPtr h = CreateToolhelp32Snapshot(TH32CS_SNAPPROCESS | TH32CS_SNAPNOHEAPS, 0);
			if (h != IntPtr.Zero) {
				try {
					ProcessEntry32 pe = null;
					ProcessEntry32 peTemp = new ProcessEntry32();
					byte[] b = peTemp.ToByteArray();
					int result = Process32First(h, b);
					// The same buffer is reused for every entry. The loop continues while the
					// native call returns 1, and setting result to -1 stops it at the first exact,
					// case-sensitive name match.
					while (result == 1) {
						pe = new ProcessEntry32(b);
						if (pe.Name == ProcessName) {
							PID = pe.pid;
							result = -1;
						} else {
							result = Process32Next(h, b);
						}
						pe = null;
					}
				} catch {
				}
				// Reached after normal completion and after a swallowed exception alike, so the
				// snapshot handle is released either way.
				CloseToolhelp32Snapshot(h);
			}
			// Holds 0 when no process matched or the snapshot could not be taken.
			return PID;
		}
		public static void Kill(int pid) {
			IntPtr h = default(IntPtr);
			h = OpenProcess(PROCESS_TERMINATE, false, pid);
			// Only a handle equal to -1 counts as failure; any other handle has its process
			// terminated with exit code 0 and is then closed.
			if (h != new IntPtr(INVALID_HANDLE_VALUE)) {
				TerminateProcess(h, 0);
				CloseHandle(h.ToInt32());
			}
		}

    }
}
