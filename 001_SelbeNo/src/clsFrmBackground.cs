/*
 * A background form that covers the desktop. On every resize it pins itself to the top-left corner
 * and grows to at least the primary screen's working area. Its PerformPost always reports failure.
 */
using System;

namespace SelbeNo
{
	internal class clsFrmBackground: DirectForm
	{

		// Background form used to "cover" the Windows 5.X desktop

		private void frmBackground_Load(object sender, EventArgs e)
		{
			Window.GlobalFormSetup(this);
		}

		public override bool PerformPost()
		{

			// Should never be called
			bool Success = false;
			return Success;

		}

		private void frmBackground_Resize(object sender, EventArgs e)
		{


			// v11.0
			if (Top != 0)
				Top = 0;
			if (Left != 0)
				Left = 0;
			// The form is only ever enlarged here, so a form already bigger than the working area
			// keeps its size.
			if (Height < System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height)
				Height = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
			if (Width < System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width)
				Width = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;

		}

		/// <summary>
		/// The handlers are wired before Start, so the Load and Resize logic is in place when Start
		/// runs.
		/// </summary>
		public clsFrmBackground(): base(gclsInfo.eProgram.eUnknown)
		{
			this.Resize += frmBackground_Resize;
			Load += frmBackground_Load;
			Start("Background", GlobalInfo.gblSystemName);
		}
	}
}
