/*
 * Static helper used by the program's Windows Forms screens for layout, display scaling, control
 * creation, message boxes, persisted grid settings, beeps and a timed background flash.
 * GlobalFormSetup fixes the shared display multiplier and display factor in GlobalInfo the first
 * time it runs, and Top, Button and Label read that factor afterwards, so forms should be set up
 * before those helpers size anything. Grid column widths and sort order go through GlobalInfo.Info
 * under the TableColumns and TableColumnsSort keys. Every message box first hides the shared
 * GlobalInfo.gblMessage. Flash stores the form and colours in static fields that tColor_Tick keeps
 * toggling while the timer runs.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using Timer = System.Windows.Forms.Timer;

namespace SelbeNo
{
	internal static class Window
	{
		/// <summary>
		/// Numeric values for the PlaySound flags, given as plain ints; the same values also appear
		/// in PlaySoundFlag.
		/// </summary>
		public const int SND_SYNC = 0;
		public const int SND_ASYNC = 1;
		public const int SND_FILENAME = 131072;
		public const int SND_RESOURCE = 262148;

		public const string FormSave = "FormSave";
        /// <summary>
        /// Key under which RestoreColumnSort and ClearColumnSort store a grid's sort, kept as
        /// "column,True" or "column,False".
        /// </summary>
        public const string TableColumnsSort = "TableColumnsSort";
		/// <summary>
		/// Key under which SaveColumnWidths stores a grid's widths as a comma-separated list.
		/// </summary>
		public const string TableColumns = "TableColumns";

		/// <summary>
		/// Flag values passed to PlaySound; they can be combined, for example SND_FileName |
		/// SND_Async plays a wave file without waiting for it.
		/// </summary>
		[Flags()]
		internal enum PlaySoundFlag
		{
			/// <summary>play synchronously (default)</summary>
			SND_Sync = 0x0000,
			/// <summary>play asynchronously</summary>
			SND_Async = 0x0001,
			/// <summary>silence (!default) if sound not found</summary>
			SND_NoDefault = 0x0002,
			/// <summary>pszSound points to a memory file</summary>
			SND_Memory = 0x0004,
			/// <summary>loop the sound until next sndPlaySound</summary>
			SND_Loop = 0x0008,
			/// <summary>don't stop any currently playing sound</summary>
			SND_NoStop = 0x0010,
			/// <summary>don't wait if the driver is busy</summary>
			SND_NoWait = 0x00002000,
			/// <summary>name is a registry alias</summary>
			SND_Alias = 0x00010000,
			/// <summary>alias is a predefined ID</summary>
			SND_AliasID = 0x00110000,
			/// <summary>name is file name</summary>
			SND_FileName = 0x00020000,
			/// <summary> name is resource name or atom</summary>
			SND_Resource = 0x00040004,
			SND_Purge = 0x40,
			SND_Application = 0x80
		}

		/// <summary>
		/// Imports PlaySound from coredll.dll, the core library of Windows CE; with a file name
		/// hmod is IntPtr.Zero, and it is only read for resource names.
		/// </summary>
		[DllImport("coredll.dll")]
		internal static extern bool PlaySound([In(), MarshalAs(UnmanagedType.LPTStr)] string pszSound, IntPtr hmod, PlaySoundFlag fdwSound);

        /// <summary>
        /// Flash state shared by Flash and tColor_Tick: the form's original colour, the flash
        /// colour, how many flashes remain, whether the flash colour is showing now, and the form
        /// being flashed.
        /// </summary>
        static Color oColor;
        static Color nColor;
        static int iColor;
        static bool bColor;
        static Form fColor;
        /// <summary>
        /// One timer shared by all forms, so only one form can flash at a time.
        /// </summary>
        private static Timer withEventsField_tColor = new Timer();
        static Timer tBeep = new Timer();
		/// <summary>
		/// Together with LastTime, lets mBoxErrorOnceIn3 hold back a repeated message.
		/// </summary>
		static string LastMessage = "";

        static Dictionary<Form, Size> FormSizes = new Dictionary<Form, Size>();

        private static Timer tColor
        {
            get { return withEventsField_tColor; }
        }

        /// <summary>
        /// Returns the client-area width, which leaves out borders and scroll bars, or 0 for a null
        /// control so that callers can pass a missing parent.
        /// </summary>
        public static int Width(Control c)
        {
            if (c != null) { return c.ClientRectangle.Width; }
            else { return 0; }
        }

        public static int Height(Control c)
        {
            if (c != null) { return c.ClientRectangle.Height;  }
            else { return 0; }
        }

        /// <summary>
        /// Docks c across the top of its parent: one border height down, plus the scaled panel
        /// adjustment, with the full width of the parent. The parent must not be null.
        /// </summary>
        public static void Top(Control c)
        {
			c.Top = GlobalInfo.HeightBorder;
			// The adjustment is multiplied by the display height factor, so it grows with the same
			// scale as the other scaled controls.
			c.Top = c.Top + (int)(GlobalInfo.gblPanelTopAdjustment * GlobalInfo.gblDisplayFactor.Height);
            c.Left = 0;
            c.Width = c.Parent.Width;
        }

        /// <summary>
        /// Puts c one border height above the bottom of its parent's client area; the horizontal
        /// position does not change.
        /// </summary>
        public static void Bottom(Control c)
        {
            c.Top = Window.Height(c.Parent) - c.Height;
            c.Top -= GlobalInfo.HeightBorder;
		}

		/// <summary>
		/// Enforces a minimum gap: any distance smaller than GlobalInfo.HeightBorder, including the
		/// 0 the short overloads pass, becomes HeightBorder.
		/// </summary>
		static int CheckDistance(int Distance)
        {
			if (Distance > GlobalInfo.HeightBorder) { return Distance; }
			else { return GlobalInfo.HeightBorder; }
        }

        public static int Below(Control c) { return Below(c, 0); }
        /// <summary>
        /// Returns the Y just below c, e.g. Top 10, Height 20, Distance 0 and HeightBorder 4 give
        /// 34.
        /// </summary>
        public static int Below(Control c, int Distance)
        {
			return c.Top + c.Height + CheckDistance(Distance);
        }

        public static int Above(Control c) { return Above(c, 0); }
        public static int Above(Control c, int Distance)
        {
            return c.Top - CheckDistance(Distance);
        }

        public static void PlaceAbove(Control c, Control a) { PlaceAbove(c, a, 0); }
        /// <summary>
        /// Moves c so that its bottom sits at least one border above the top of a.
        /// </summary>
        public static void PlaceAbove(Control c, Control a, int Distance)
        {
            c.Top = a.Top - c.Height - CheckDistance(Distance);
        }

        /// <summary>
        /// Centres c horizontally in its parent's client area, with a left edge of 0 when c is
        /// wider than the parent.
        /// </summary>
        public static void Center(Control c)
        {
            if (c == null) { return; }
			int L = (Window.Width(c.Parent) - c.Width) / 2;
			if (L < 0) { L = 0; }
			c.Left = L;
        }

        /// <summary>
        /// Centres c1 and c2 as one group set side by side with no gap; here a group wider than the
        /// parent is not clamped, so L can be negative.
        /// </summary>
        public static void Center(Control c1, Control c2)
        {
            int L = (Window.Width(c1.Parent) - c1.Width - c2.Width) / 2;
            c1.Left = L;
            c2.Left = L + c1.Width;
        }

        /// <summary>
        /// Stacks the enabled controls top to bottom with even gaps and hides the disabled ones. It
        /// returns true when the stack runs past height, so the caller can tell that the controls
        /// do not fit.
        /// </summary>
        public static bool VDistribute(List<Control> c, int height)
        {
            // i starts at 1 and is raised for each enabled control, so it counts the gaps: one
            // more than the number of controls.
            int i = 1, c1Height = 0;
            Control r = null;

            try
            {
                foreach (Control c2 in c)
                {
                    r = c2;
                    if (r.Enabled)
                    {
                        i = i + 1;
                        c1Height = c1Height + r.Height;
                        r.Visible = true;
                    }
                    else { r.Visible = false; }
                }
            }
            catch { }

            // Worked example: height 200 with three enabled controls of 40 each gives (200 - 120 -
            // 10) / 4 = 17, limited to 8, so the tops are 8, 56 and 104, and wTop ends at 152,
            // which is not over 200.
            int wAdjust = (height - c1Height - 10) / i;
            if (wAdjust < 1) { wAdjust = 1; } 
            if (wAdjust > 8) { wAdjust = 8; }
			int wTop = wAdjust;
            try
            {
                foreach (Control c2 in c)
                {
                    r = c2;
                    if (r.Enabled)
                    {
                        r.Top = wTop;
                        wTop = wTop + r.Height + wAdjust;
                    }
                }
            }
            catch { }

            return wTop > height;
        }

        /// <summary>
        /// Resizes the enabled controls to equal widths with 5-pixel margins and gaps, and hides
        /// the disabled ones.
        /// </summary>
        public static void HDistributeWithWidthAdj(Control.ControlCollection c, int Width)
        {
            int i = 0;
            Control r = null;
            try
            {
                foreach (Control c2 in c.Cast<Control>())
                {
                    r = c2;
                    if (r.Enabled)
                    {
                        i = i + 1;
                        r.Visible = true;
                    }
                    else { r.Visible = false; }
                }
            }
            catch { }
			// With no enabled controls there is nothing to size, and returning here keeps the
			// division below from dividing by zero.
			if (i == 0) { return; }

			// Worked example: Width 320 with three enabled controls gives (320 - 20) / 3 = 100, so
			// the left edges are 5, 110 and 215.
			int wWidth = (Width - (5 * (i + 1))) / i;
			int wLeft = 5;
            try
            {
                foreach (Control c2 in c.Cast<Control>())
                {
                    r = c2;
                    if (r.Enabled)
                    {
                        r.Left = wLeft;
                        r.Width = wWidth;
                        wLeft = wLeft + r.Width + 5;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Spreads the enabled controls across Width with equal gaps and keeps their widths;
        /// disabled controls are hidden.
        /// </summary>
        public static void HDistribute(Control.ControlCollection c, int Width)
        {
            int i = 1, wTotalWidth = 0;
            Control r = null;

            try
            {
                foreach (Control c2 in c.Cast<Control>())
                {
                    r = c2;
                    if (r.Enabled)
                    {
                        i = i + 1;
                        wTotalWidth = wTotalWidth + r.Width;
                        r.Visible = true;
                    }
                    else { r.Visible = false; }
                }
            }
            catch { }

            // Unlike VDistribute the gap is not clamped: Width 300 and two controls of 80 give
            // (300 - 160 - 10) / 3 = 43, so the lefts are 43 and 166. Controls wider than Width
            // make the gap negative, and they overlap.
            int wAdjust = (Width - wTotalWidth - 10) / i;
			int wLeft = wAdjust;
            try
            {
                foreach (Control c2 in c.Cast<Control>())
                {
                    r = c2;
                    if (r.Enabled)
                    {
                        r.Left = wLeft;
                        wLeft = wLeft + r.Width + wAdjust;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Same spreading as the collection overload, for a list in the caller's order.
        /// </summary>
        public static void HDistribute(List<Control> c, int Width)
        {
            int i = 1, c1Width = 0;
            Control r = null;

            try
            {
                foreach (Control c2 in c)
                {
                    r = c2;
                    if (r.Enabled)
                    {
                        i = i + 1;
                        c1Width = c1Width + r.Width;
                        r.Visible = true;
                    }
                    else { r.Visible = false; }
                }
            }
            catch { }

            int wAdjust = (Width - c1Width - 10) / i;
			int wLeft = wAdjust;
            try
            {
                foreach (Control c2 in c)
                {
                    r = c2;
                    if (r.Enabled)
                    {
                        r.Left = wLeft;
                        wLeft = wLeft + r.Width + wAdjust;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// The fixed-count overloads all use the first control's parent outer Width, not its client
        /// width, as the space to fill.
        /// </summary>
        public static void HDistribute(Control c1, Control c2)
        {
            List<Control> wControls = new List<Control>();
            wControls.Add(c1);
            wControls.Add(c2);
			Window.HDistribute(wControls, c1.Parent.Width);
        }

        public static void HDistribute(Control c1, Control c2, Control c3)
        {
            List<Control> wControls = new List<Control>();
            wControls.Add(c1);
            wControls.Add(c2);
            wControls.Add(c3);
            Window.HDistribute(wControls, c1.Parent.Width);
        }

        public static void HDistribute(Control c1, Control c2, Control c3, Control c4)
        {
            List<Control> wControls = new List<Control>();
            wControls.Add(c1);
            wControls.Add(c2);
            wControls.Add(c3);
            wControls.Add(c4);
            Window.HDistribute(wControls, c1.Parent.Width);
        }

        public static void HDistribute(Control c1, Control c2, Control c3, Control c4, Control c5, Control c6)
        {
            List<Control> wControls = new List<Control>();
            wControls.Add(c1);
            wControls.Add(c2);
            wControls.Add(c3);
            wControls.Add(c4);
            wControls.Add(c5);
            wControls.Add(c6);
            Window.HDistribute(wControls, c1.Parent.Width);
        }

        public static void HDistribute(Control c1, Control c2, Control c3, Control c4, Control c5, Control c6, Control c7)
        {
            List<Control> wControls = new List<Control>();
            wControls.Add(c1);
            wControls.Add(c2);
            wControls.Add(c3);
            wControls.Add(c4);
            wControls.Add(c5);
            wControls.Add(c6);
            wControls.Add(c7);
            Window.HDistribute(wControls, c1.Parent.Width);
        }

        public static void HDistribute(Control c1, Control c2, Control c3, Control c4, Control c5, Control c6, Control c7, Control c8)
        {
            List<Control> wControls = new List<Control>();
            wControls.Add(c1);
            wControls.Add(c2);
            wControls.Add(c3);
            wControls.Add(c4);
            wControls.Add(c5);
            wControls.Add(c6);
            wControls.Add(c7);
            wControls.Add(c8);
            Window.HDistribute(wControls, c1.Parent.Width);
        }

        /// <summary>
        /// Any number of controls; an empty call does nothing, and the space is the outer width of
        /// the first control's parent.
        /// </summary>
        public static void HDistribute(params Control[] controls)
        {
            if (controls.Length == 0) { return; }
            List<Control> wControls = new List<Control>();
            try
            {
                foreach (Control wControl in controls)
                {
                    wControls.Add(wControl);
                }
            }
            catch { }
            Window.HDistribute(wControls, controls[0].Parent.Width);
        }

        /// <summary>
        /// Enables or disables only the menu's top-level items; submenus follow because their
        /// parents cannot be opened.
        /// </summary>
        public static void SetMenu(MainMenu Menu, bool Enabled)
		{
			MenuItem m = null;
			foreach (MenuItem item in Menu.MenuItems)
			{
				m = item;
				m.Enabled = Enabled;
			}
        }

        /// <summary>
        /// Colours an input to match its state and skips hidden ones. Enabled controls get the
        /// window colour, except the custom text box, which keeps its own colour. Disabled ones get
        /// GrayText, again except the custom text box, and all disabled controls have their text
        /// cleared.
        /// </summary>
        public static void SetFieldBkgrd(Control cntrl)
        {
            if (cntrl != null)
            {
                if(cntrl.Visible == false) { return; }
                if (cntrl.Enabled)
				{
					// The custom text box is found by looking for ".myTextbox" in the control's
					// ToString() text, which starts with its full type name.
					if (cntrl.ToString().Contains(".myTextbox") == true) { return; }
					else { cntrl.BackColor = SystemColors.Window; }
					return;
				}
				if (cntrl.ToString().Contains(".myTextbox") == false) { cntrl.BackColor = SystemColors.GrayText; }
				cntrl.Text = "";
			}
        }

        /// <summary>
        /// Strict comparisons: a point on c's edge counts as outside. The mouse point must be in
        /// the same coordinates as c's Left and Top, which means the coordinates of the parent.
        /// </summary>
        public static bool Within(MouseEventArgs e, Control c)
        {
            if (e.X > c.Left && e.X < (c.Left + c.Width))
            {
                if (e.Y > c.Top && e.Y < (c.Top + c.Height)) { return true; }
            }
            return false;
        }

		/// <summary>
		/// Builds the wave path from SoundsDir plus the name plus ".wav", and returns when that
		/// file does not exist.
		/// </summary>
		public static void Play(string Sound)
		{
			string waveFile;
			waveFile = gmdlMain.SoundsDir + Sound + ".wav";
			if (!File.Exists(waveFile)) { return; }
		}

		public static void Beep() { Window.Beep(1, -1, 0); }
        public static void Beep(int Count) { Window.Beep(Count, -1, 0); }
        public static void Beep(int Count, int iBeep) { Window.Beep(Count, iBeep, 0); }
		/// <summary>
		/// Beeps Count times with Delay milliseconds between beeps and no sleep after the last,
		/// blocking the calling thread. For example Count 3 with Interval 0 and a BeepInterval of
		/// 200 gives three beeps and 400 ms of sleeping; a Count below 1 does nothing.
		/// </summary>
		public static void Beep(int Count, int iBeep, int Interval)
        {
			if (Count < 1) { return; }
			int Delay = Interval;
			// An Interval of 0 or less means "use the configured BeepInterval".
			if (Interval < 1) { Delay = GlobalInfo.Info.BeepInterval; }
            for (int i = 1; i <= Count; i++)
            {
                gmdlUtility.SoundBeep(iBeep);
				if (i != Count) { Thread.Sleep(Delay); }
			}
		}

        /// <summary>
        /// Used to build the manifest resource name of the form icon.
        /// </summary>
        public static string GetCurrentNamespace()
        {
            return typeof(Window).Namespace;
        }

        /// <summary>
        /// The icon is loaded from the assembly once and the same Icon object is given to every
        /// form.
        /// </summary>
        static Icon static_GlobalFormSetup_iconVelnovia;
        /// <summary>
        /// Prepares a form: it works out the global scaling once, gives the form the shared icon,
        /// sizes it to the screen, sets white colours and then calls SetFormSize.
        /// </summary>
        public static void GlobalFormSetup(Form frm)
        {
            decimal newPercentage;
	        decimal newWidthPercentage;
	        // A multiplier of 100 makes the code work one out from the screen. The integer
	        // division keeps whole steps only: a 1080 x 1920 working area gives 3 and 7, the
	        // smaller value 3 is used, and the minimum is 1.
	        if (GlobalInfo.gblDisplayMultiplier == 100)
	        {//	set multiplier to fit screen resolution
		        GlobalInfo.gblDisplayMaximized = true;
				newPercentage = Screen.PrimaryScreen.WorkingArea.Height / 320;
				newWidthPercentage = Screen.PrimaryScreen.WorkingArea.Width / 250;
				if (newPercentage > newWidthPercentage) { GlobalInfo.gblDisplayMultiplier = newWidthPercentage; }
				else { GlobalInfo.gblDisplayMultiplier = newPercentage; }
				if (GlobalInfo.gblDisplayMultiplier < 1) { GlobalInfo.gblDisplayMultiplier = 1; }
	        }
	        // The factor is worked out only once, from the first form set up: DPI over 96 times
	        // the multiplier, e.g. 120 DPI and multiplier 3 give 1.25 * 3 = 3.75.
	        if (!GlobalInfo.gblDisplayFactorSet)
	        {
		        GlobalInfo.gblDisplayFactor = new SizeF(frm.CurrentAutoScaleDimensions.Width / 96f, frm.CurrentAutoScaleDimensions.Height / 96f);
                GlobalInfo.gblDisplayFactor.Width *= (float)GlobalInfo.gblDisplayMultiplier;
				GlobalInfo.gblDisplayFactor.Height *= (float)GlobalInfo.gblDisplayMultiplier;
                GlobalInfo.gblDisplayFactorSet = true;
	        }

            if (static_GlobalFormSetup_iconVelnovia == null)
            {
                // The resource name is the namespace, then the Images folder, then the file name;
                // a wrong name gives a null stream and the Icon constructor fails.
                string fileName = GetCurrentNamespace() + ".Images.VelnoviaSFS.ico";
                Stream iconStream = GlobalInfo.myAssembly.GetManifestResourceStream(fileName);
                static_GlobalFormSetup_iconVelnovia = new Icon(iconStream);
            }
            frm.Icon = static_GlobalFormSetup_iconVelnovia;

            frm.AutoScroll = false;
	        if(GlobalInfo.Info != null) { GlobalInfo.Info.FindInfoString("Color", "Background", gclsInfo.eProgram.eUniversal); }
	        frm.Height = gmdlUtility.ScreenHeight();
	        frm.Width = gmdlUtility.ScreenWidth();
	        frm.BackColor = Color.White;
	        // Here (Platform Unknown) controls inherit the form's ForeColor, which would blank their text.
	        if (gmdlUtility.Platform() != gmdlUtility.ePlatform.Unknown) frm.ForeColor = Color.White;
	        SetFormSize(frm);
        }

        public static void ScaleForm(Form form)
        {

        }

        public static void ScaleControl(UserControl uControl)
        {

        }

	    /// <summary>
	    /// Creates the shared background form on first use and then shows it; the 1 ms sleep gives
	    /// up the rest of the time slice straight after Show.
	    /// </summary>
	    public static void ShowBackground()
        {
			if (gmdlMain.bkgrnd == null) { gmdlMain.bkgrnd = new clsFrmBackground(); }
			gmdlMain.bkgrnd.Show();
            Thread.Sleep(1);
		}

		/// <summary>
		/// Stores the sort as "column,True" or "column,False", the format that RestoreColumnSort
		/// splits on the comma.
		/// </summary>
		public static void SaveColumnSort(string SortColumnName, bool Ascending, string Name)
        {
			GlobalInfo.Info.SaveInfo(Window.TableColumnsSort, Name, SortColumnName + "," + Ascending.ToString(), true);
        }

		public static void RestoreColumnSort(gcntDataGrid Grid, string Name)
		{
			Window.RestoreColumnSort(Grid, Name, false);
		}

		/// <summary>
		/// Applies a saved sort to the grid. With AutoCol set and nothing saved, it sorts ascending
		/// by the first column of the first table style, provided the grid has a data source and at
		/// least one column.
		/// </summary>
		public static void RestoreColumnSort(gcntDataGrid Grid, string Name, bool AutoCol)
		{
			string [] SortInfo;
			int iCnt;
            string wSortColumnName;
			bool Ascending = true;
            string sSort = GlobalInfo.Info.FindInfoString(Window.TableColumnsSort, Name);
			if (AutoCol == true && string.IsNullOrEmpty(sSort) == true && Grid.DataSource != null && Grid.TableStyles[0].GridColumnStyles.Count > 0) { sSort = Grid.TableStyles[0].GridColumnStyles[0].MappingName + ",True"; }
            if (string.IsNullOrEmpty(sSort) == false)
            {
                try
                {
					SortInfo = sSort.Split(new char[] {','});
                    iCnt = SortInfo.Length;
                    wSortColumnName = SortInfo[0];
                    // Without a direction part, the sort stays ascending; a direction that cannot
                    // be read as a bool throws, and the catch below drops the whole restore.
                    if (SortInfo.Length > 1) { Ascending = Convert.ToBoolean(SortInfo[1]); }
                    Grid.SortColumn(wSortColumnName, Ascending);
                }
                catch { }
            }
        }

        /// <summary>
        /// An empty string counts as "nothing saved" in RestoreColumnSort.
        /// </summary>
        public static void ClearColumnSort(string Name)
        {
			GlobalInfo.Info.SaveInfo(Window.TableColumnsSort, Name, "", true);
        }

        /// <summary>
        /// Every width is followed by a comma, e.g. columns of 50 and 120 are saved as "50,120,".
        /// </summary>
        public static void SaveColumnWidths(DataGridTableStyle TableStyle, string Name)
        {
            string sWidths = "";
            foreach (DataGridColumnStyle c in TableStyle.GridColumnStyles)
            {
                sWidths = sWidths + c.Width.ToString() + ",";
            }
            if (GlobalInfo.Info != null) { GlobalInfo.Info.SaveInfo(Window.TableColumns, Name, sWidths, true); }
        }

		public static void ClearColumnWidths(string Name)
		{
            if (GlobalInfo.Info != null) { GlobalInfo.Info.SaveInfo(Window.TableColumns, Name, "", true); }
		}

        /// <summary>
        /// Puts saved widths back into the columns by position. Only columns that already have a
        /// width above 0 are changed, and saved widths of 0 or below are skipped, so hidden columns
        /// stay hidden.
        /// </summary>
        public static void RestoreColumnWidths(DataGridTableStyle TableStyle, string Name)
        {
			string [] iWidths;
			int iCnt;
			int i;
			int iNewWidth;
            string sWidths = GlobalInfo.Info.FindInfoString(Window.TableColumns, Name);
            if (string.IsNullOrEmpty(sWidths)) { return; }
			iWidths = sWidths.Split(new char[] {','});
			// Length minus one drops the empty piece after the trailing comma: "50,120," splits
			// into three pieces, so two widths are read, and never more than the grid has columns.
			iCnt = iWidths.Length - 1;
			if (iCnt > TableStyle.GridColumnStyles.Count) { iCnt = TableStyle.GridColumnStyles.Count; }
			for( i = 0 ; i<= iCnt-1 ; i++)
			{
				if (TableStyle.GridColumnStyles[i].Width > 0)
				{
					iNewWidth = Convert.ToInt32(iWidths[i]);
					if (iNewWidth > 0) { TableStyle.GridColumnStyles[i].Width = iNewWidth; }
				}
			}
		}

		public static void mBox(string Message)
        {
            Window.mBox(Message, GlobalInfo.gblSystemName);
        }

		/// <summary>
		/// Hides the shared message before the modal box so the box is not covered; this version
		/// also shows an empty message.
		/// </summary>
		public static void mBox(string Message, string Title)
		{
			if (GlobalInfo.gblMessage != null) { GlobalInfo.gblMessage.HideMessage(); }
			MessageBox.Show(Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }

        public static void mBoxWarning(string Message)
        {
            mBoxWarning(Message, GlobalInfo.gblSystemName);
        }

        /// <summary>
        /// Does nothing for a null or empty message; otherwise it shows an exclamation box.
        /// </summary>
        public static void mBoxWarning(string Message, string Title)
		{
			if (string.IsNullOrEmpty(Message)) { return; }
			if (GlobalInfo.gblMessage != null) { GlobalInfo.gblMessage.HideMessage(); }
			MessageBox.Show(Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

		/// <summary>
		/// For connection lost, which will fire off many times.
		/// </summary>
		public static void mBoxErrorOnceIn3(string Message)
		{
			// A different message is always shown; the same one is shown again only when more than
			// 3 seconds have passed since it was last shown. On the first call LastTime is
			// DateTime.MinValue, so the check passes.
			if (Message != LastMessage || DateTime.Now > LastTime.AddSeconds(3))
			{
				Window.mBoxError(Message);
				LastMessage = Message;
				LastTime = DateTime.Now;
			}
		}
		static DateTime LastTime;

		public static void mBoxErrorAsync(string Message)
		{
			Window.mBoxError(Message, GlobalInfo.gblSystemName);
		}

		public static bool mBoxError(string Message)
		{
			return Window.mBoxError(Message, GlobalInfo.gblSystemName);
		}

		/// <summary>
		/// Writes every call to the log, even an empty message, then shows a stop box and returns
		/// true, or returns false for an empty message.
		/// </summary>
		public static bool mBoxError(string Message, string Title)
		{
			gmdlUtility.WriteLog("mBox Error: " + Message);
			if (string.IsNullOrEmpty(Message)) { return false; }
			if (GlobalInfo.gblMessage != null) { GlobalInfo.gblMessage.HideMessage(); }
			MessageBox.Show(Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
			return true;
        }

        public static bool mBoxCommError()
        {
			return Window.mBoxCommError("", "Communications Error", true);
        }

        public static bool mBoxCommError(string Message)
        {
			return Window.mBoxCommError(Message, "Communications Error");
        }

        public static bool mBoxCommError(string Message, string Title)
        {
			return Window.mBoxCommError(Message, Title, true);
        }

        public static bool mBoxCommError(string Title, bool HideMessageIfNoError)
        {
			return Window.mBoxCommError("", Title, HideMessageIfNoError);
        }

        /// <summary>
        /// Shows the shared error string, with Message and a line break in front of it when Message
        /// is given, and returns whether a box was shown. The shared message is hidden when there
        /// is an error or when HideMessageIfNoError is set.
        /// </summary>
        public static bool mBoxCommError(string Message, string Title, bool HideMessageIfNoError)
        {
			if (GlobalInfo.gblMessage != null){if (!(string.IsNullOrEmpty(GlobalInfo.SYSPRO.ErrorString)) || HideMessageIfNoError == true) { GlobalInfo.gblMessage.HideMessage(); }}
            if (string.IsNullOrEmpty(GlobalInfo.SYSPRO.ErrorString)) { return false; }
            string wMessage = "";
            if(!string.IsNullOrEmpty(Message)) { wMessage = Message + GlobalInfo.CrLf; }
			wMessage = wMessage + GlobalInfo.SYSPRO.ErrorString;
			MessageBox.Show(wMessage, Title, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
			return true;
		}

		public static bool mBoxPostError(Form Screen) { return Window.mBoxPostError(Screen, "", "Posting Error"); }

		public static bool mBoxPostError(Form Screen, string Message) { return Window.mBoxPostError(Screen, Message, "Posting Error"); }

		/// <summary>
		/// When Post.ErrorMessage is set, flashes the form red and then shows the posting error;
		/// otherwise it returns false without flashing.
		/// </summary>
		public static bool mBoxPostError(Form Screen, string Message, string Title)
		{
			if (string.IsNullOrEmpty(Post.ErrorMessage)) { return false; }
			Window.FlashError(Screen);
			return Window.mBoxPostError(Message, Title, true);
		}

		public static bool mBoxPostError() { return Window.mBoxPostError("", "", true); }

		public static bool mBoxPostError(bool HideMessageIfNoError) { return Window.mBoxPostError("", "", HideMessageIfNoError); }

		public static bool mBoxPostError(string Title) { return Window.mBoxPostError("", Title, true); }

		public static bool mBoxPostError(string Message, string Title) { return Window.mBoxPostError(Message, Title, true); }

		public static bool mBoxPostError(string Title, bool HideMessageIfNoError) { return Window.mBoxPostError("", Title, HideMessageIfNoError); }
		
		/// <summary>
		/// Shows Post.ErrorMessage, with Message in front of it when given. An empty Title falls
		/// back to "Posting Error", which covers the overloads that pass "".
		/// </summary>
		public static bool mBoxPostError(string Message, string Title, bool HideMessageIfNoError)
        {
			if (GlobalInfo.gblMessage != null)
			{
				if (!(string.IsNullOrEmpty(Post.ErrorMessage)) || HideMessageIfNoError == true) { GlobalInfo.gblMessage.HideMessage(); }
			}
            if (string.IsNullOrEmpty(Post.ErrorMessage)) { return false; }
            string wMessage = "";
			if (!string.IsNullOrEmpty(Message)) { wMessage = Message + GlobalInfo.CrLf; }
			wMessage = wMessage + Post.ErrorMessage;
            string wTitle = "Posting Error";
            if (!string.IsNullOrEmpty(Title)) { wTitle = Title; }
			MessageBox.Show(wMessage, wTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
			return true;
        }

        public static Button Button(string Text)
        {
            return Button(Text, 100, 22);
        }

        public static Button Button(string Text, int Width)
        {
			return Window.Button(Text, Width, 22);
        }

        /// <summary>
        /// Creates a button scaled by the display factor, e.g. width 100 at a factor of 3.75
        /// becomes 375 pixels. It is named "btn" plus its text without spaces, and its font is
        /// enlarged only when the multiplier is not 1.
        /// </summary>
        public static Button Button(string Text, int Width, int Height)
        {
			Button wButton;
			wButton = new Button();
			wButton.BackColor = SystemColors.Control;
			// With DialogResult Cancel, clicking the button on a modal form closes that form with
			// Cancel unless the caller sets another result.
			wButton.DialogResult = DialogResult.Cancel;
			wButton.Name = "btn" + Text.Replace(" ", "");
            wButton.Size = new Size((int)(Width * GlobalInfo.gblDisplayFactor.Width), (int)(Height * GlobalInfo.gblDisplayFactor.Height));
			wButton.TabIndex = 2;
			wButton.Text = Text;
            if (GlobalInfo.gblDisplayMultiplier != 1)
            {
                wButton.Font = new Font(wButton.Font.Name, Convert.ToSingle(wButton.Font.Size * (float)GlobalInfo.gblDisplayMultiplier), FontStyle.Regular);
            }
            return wButton;
        }

        public static Label Label(string Name, string Text)
        {
            return Window.Label(Name, Text, 100, 20);
        }

        public static Label Label(string Name, string Text, int Width)
        {
			return Window.Label(Name, Text, Width, 20);
        }

        /// <summary>
        /// Creates a label named "lbl" plus Name, with top-centred text, sized and with its font
        /// scaled in the same way as Button.
        /// </summary>
        public static Label Label(string Name, string Text, int Width, int Height)
        {
			Label wLabel;
			wLabel = new Label();
			wLabel.Name = "lbl" + Name;
            wLabel.Size = new Size((int)(Width * GlobalInfo.gblDisplayFactor.Width), (int)(Height * GlobalInfo.gblDisplayFactor.Height));
			wLabel.Text = Text;
			wLabel.TextAlign = ContentAlignment.TopCenter;
            if (GlobalInfo.gblDisplayMultiplier != 1)
            {
                wLabel.Font = new Font(wLabel.Font.Name, Convert.ToSingle(wLabel.Font.Size * (float)GlobalInfo.gblDisplayMultiplier), FontStyle.Regular);
            }
            return wLabel;
        }

        /// <summary>
        /// The first call fixes the shared font from this control's font; later calls return that
        /// same Font no matter which control is passed.
        /// </summary>
        public static Font SizedFont(Control c)
        {
			if (GlobalInfo.gblFont == null) { GlobalInfo.gblFont = new Font(c.Font.Name, Convert.ToSingle(c.Font.Size * (float)GlobalInfo.gblDisplayMultiplier), FontStyle.Regular); }
			return GlobalInfo.gblFont;
        }

		public static void ResetAllFormPositions()
		{
		}

		public static void Save(Form FormToSave)
		{
		}

		public static void Save(Form FormToSave, ref bool Maximized)
		{
		}

		public static bool Restore(Form FormToSave)
		{
			return true;
		}

        static bool IsOnScreen(int formLeft, int formTop, int formWidth, int formHeight)
        {
			Rectangle formRectangle = new Rectangle(formLeft, formTop, formWidth, formHeight);
            return true;
        }

		/// <summary>
		/// Cuts names longer than 20 characters down to their first 20.
		/// </summary>
		static string CheckName(string Name)
		{
			if (Name.Length > 20) { return Name.Substring(0, 20); }
			else { return Name; }
		}

        public static void CheckPosition(Form F)
		{
		}

		public static void AddHoverHighlight(Button button)
		{
		}

        public static void FlashError(Form F) { Window.Flash(F, Color.Red); }

        public static void FlashWarning(Form F) { Window.Flash(F, Color.Yellow); }

		public static void FlashGood(Form F) { Window.Flash(F, Color.Green); }

		/// <summary>
		/// Starts flashing F in colour C, unless FlashCount is 0. When a flash is already running,
		/// only the colour and the remaining count are replaced, while the original form, its saved
		/// colour and the interval stay the same.
		/// </summary>
		public static void Flash(Form F, Color C)
		{
            if (GlobalInfo.gblMessage != null) { GlobalInfo.gblMessage.HideMessage(); }
			if (GlobalInfo.Info.FlashCount == 0) { return; }
			nColor = C;
			iColor = GlobalInfo.Info.FlashCount;
			if (Window.tColor.Enabled) { return; }
			Window.tColor.Interval = GlobalInfo.Info.FlashInterval;
			// The original colour is saved before it is overwritten so tColor_Tick can put it
			// back.
			oColor = F.BackColor;
            fColor = F;
            fColor.BackColor = nColor;
			bColor = true;
			Window.tColor.Enabled = true;
		}

        /// <summary>
        /// Toggles between the original and the flash colour on each tick. The count goes down only
        /// when the original colour comes back, so the timer stops with the form in its own colour,
        /// e.g. FlashCount 2 stops after four ticks.
        /// </summary>
        static void tColor_Tick(System.Object sender, System.EventArgs e)
		{
            if (bColor == true)
            {
                fColor.BackColor = oColor;
                bColor = false;
                iColor = iColor - 1;
                if (iColor == 0) { tColor.Enabled = false; }
            }
            else
            {
                fColor.BackColor = nColor;
                bColor = true;
            }
		}

        public static void Disable(Form F)
        {
			Window.DisableEnable(F.Controls, false);
        }

        public static void Enable(Form F)
        {
			Window.DisableEnable(F.Controls, true);
        }

		/// <summary>
		/// Sets Enabled only on text boxes, buttons and check boxes; an exception ends the walk
		/// without an error, leaving the later controls unchanged.
		/// </summary>
		static void DisableEnable(Control.ControlCollection CC, bool Enabled)
		{
			try
			{
				foreach (Control C in CC.Cast<Control>())
				{
					// The match uses the full type name, including the namespace. Child
					// collections are always visited, so nested containers are covered.
					switch (C.GetType().ToString())
					{
						case "SelbeNo.myControls.QuantityTextBox":
						case "SelbeNo.myControls.myTextbox":
						case "System.Windows.Forms.TextBox":
						case "System.Windows.Forms.Button":
						case "System.Windows.Forms.CheckBox":
							C.Enabled = Enabled;
							break;
					}
					if (C.Controls.Count > 0) { Window.DisableEnable(C.Controls, Enabled); }
				}
			}
			catch { }
		}

        /// <summary>
        /// Children are repainted before F.BackColor is changed, because the form's current colour
        /// is the one passed as OldColor.
        /// </summary>
        public static void BackColor(Form F, Color Color)
        {
			Window.SetBackColor(F.Controls, F.BackColor, Color);
			F.BackColor = Color;
        }

		public static void SetBackColor(Control.ControlCollection CC, Color OldColor, Color NewColor)
		{
			try
			{
				foreach (Control C in CC.Cast<Control>())
				{
					// Writes one debug line for each control visited.
					gmdlUtility.WriteDebug("Window.SetbackColor", C.Name + " - " + C.Text + " - " + C.GetType().ToString());
					// The full type name is matched here as well. Only controls whose background
					// equals the old form colour are repainted, which keeps deliberately coloured
					// controls unchanged.
					switch (C.GetType().ToString())
					{
						case "System.Windows.Forms.Panel":
						case "System.Windows.Forms.Label":
						case "System.Windows.Forms.TextBox":
							if (C.BackColor == OldColor) { C.BackColor = NewColor; }
							break;
					}
					if (C.Controls.Count > 0) { Window.SetBackColor(C.Controls, OldColor, NewColor); }
				}
			}
			catch { }
		}

        /// <summary>
        /// Sets Cursor.Current, which shows the wait cursor only until the application next updates
        /// the cursor or the current call finishes.
        /// </summary>
        public static void Waiting(bool ShowWaiting)
		{
			if (ShowWaiting) { Cursor.Current = Cursors.WaitCursor; }
			else { Cursor.Current = Cursors.Default; }
        }

		internal static void Waiting(bool ShowWaiting, string Message)
		{
			if (ShowWaiting) { Cursor.Current = Cursors.WaitCursor; }
			else { Cursor.Current = Cursors.Default; }
		}

		public static void SetFormSize(Form form)
		{

		}

		public static void CheckFormSize(Form form)
		{

		}

		public static void ReleaseFormSize(Form form)
		{

		}

		/// <summary>
		/// The last control FitText resized; a second call for the same control does nothing until
		/// another control has been fitted.
		/// </summary>
		static Control inFitText = null;

		/// <summary>
		/// Shrinks the control's font so its text fits in the client width minus 10 pixels, and
		/// never enlarges it. For example a client width of 110 with text measuring 200 gives 0.5,
		/// so a 10-point font becomes 5. Sizes stay at 4 or above, and any error leaves the font
		/// unchanged.
		/// </summary>
		public static void FitText(this Control control, int imageWidth)
		{
			try	
			{
				if (inFitText == null || inFitText != control)
				{
					inFitText = control;
					Graphics graphics = control.CreateGraphics();
					SizeF textSize = graphics.MeasureString(control.Text, control.Font);
					int Adjustment = -10;
					float zoomFactor = (control.ClientRectangle.Width + Adjustment) / textSize.Width;
					if (zoomFactor == 0 || zoomFactor > 1) { zoomFactor = 1; }
					float newSize = control.Font.Size * zoomFactor;
					if (newSize < 4) { newSize = 4; }
					control.Font = new Font(control.Font.Name, newSize, control.Font.Style);
				}
			}
			catch { }
		}
    }
}
