/*
 * Keeps one shared description of an input field (type, control name suffix, prompt text and
 * width) and applies it to Windows Forms controls. Setting FieldType or calling Setup loads that
 * type's defaults through SetFieldInfo. Setup then overrides them with any non-empty name or
 * message or any positive width. SetupLabel and SetupTextBox read whatever was set last, so the
 * field must be configured before the controls are set up. All state is static and shared by every
 * caller.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SelbeNo
{
	class FieldInfo
	{
		private static eFieldType tFieldType;

		public static eFieldType FieldType
		{
			get
			{
				return tFieldType;
			}
			set
			{
				tFieldType = value;
				// Any earlier custom Name, Msg or Width is overwritten by the new type's defaults.
				SetFieldInfo();
			}
		}
		private static string tName = String.Empty;
		public static String Name
		{
			get
			{
				return tName;
			}
			set
			{
				tName = value;
			}
		}
		private static string tMsg = String.Empty;
		public static String Msg
		{
			get
			{
				return tMsg;
			}
			set
			{
				tMsg = value;
			}
		}
		private static int tWidth = 0;
		public static Int32 Width
		{
			get
			{
				return tWidth;
			}
			set
			{
				tWidth = value;
			}
		}
		/// <summary>
		/// The shorter overloads pass empty strings and 0, which Setup treats as "keep the
		/// default".
		/// </summary>
		public static void Setup(eFieldType FieldType)
		{
			Setup(FieldType, String.Empty, String.Empty, 0);
		}
		public static void Setup(eFieldType FieldType, string Name)
		{
			Setup(FieldType, Name, String.Empty, 0);
		}
		public static void Setup(eFieldType FieldType, string Name, string Message)
		{
			Setup(FieldType, Name, Message, 0);
		}
		public static void Setup(eFieldType FieldType, string Name, string Message, Int32 Width)
		{
			tFieldType = FieldType;
			// Defaults are loaded before the overrides below, so values passed by the caller win
			// over them.
			SetFieldInfo();
			if (Name.Length > 0)
			{
				tName = Name;
			}
			if (Message.Length > 0)
			{
				tMsg = Message;

				// A message such as "Lot" becomes "Lot:", while "Lot:" is left as it is.
				if (!tMsg.EndsWith(":"))
				{
					tMsg += ":";
				}
			}
			if (Width > 0)
			{
				tWidth = Width;
			}
		}

		public static void SetupLabel(ref TextBox lbl)
		{
			lbl.Name = "lbl" + tName;
			// The message text, including its trailing colon, is passed to the translator.
			lbl.Text = GlobalInfo.Translation.Translate(tMsg);
			// Sizes are scaled and truncated to int. With a width factor of 1.5, the label sits at
			// x = 3 and is 112 wide (75 × 1.5 = 112.5).
			lbl.Location = new Point((int)(2.0f * GlobalInfo.gblDisplayFactor.Width), 0);
			lbl.Size = new Size((int)(75.0f * GlobalInfo.gblDisplayFactor.Width), (int)(18.0f * GlobalInfo.gblDisplayFactor.Height));
			lbl.Enabled = true;
			lbl.TabStop = false;
			lbl.BorderStyle = BorderStyle.None;
			lbl.BackColor = Color.White;
			// The font is rebuilt only when the multiplier differs from 1, and the new font is
			// always Regular style.
			if (GlobalInfo.gblDisplayMultiplier != 1)
			{
				lbl.Font = new Font(lbl.Font.Name, Convert.ToSingle(lbl.Font.Size * (float)GlobalInfo.gblDisplayMultiplier), FontStyle.Regular);
			}
		}

		public static void SetupTextBox( TextBox tb)
		{
			tb.Name = "tb" + tName;
			// The box starts at 80 scaled units, just right of the label, which runs from 2 to 77.
			tb.Location = new Point((int)(80.0f * GlobalInfo.gblDisplayFactor.Width), 0);
			tb.Size = new Size((int)(tWidth * GlobalInfo.gblDisplayFactor.Width), (int)(20.0f * GlobalInfo.gblDisplayFactor.Height));
			if (GlobalInfo.gblDisplayMultiplier != 1)
			{
				tb.Font = new Font(tb.Font.Name, Convert.ToSingle(tb.Font.Size * (float)GlobalInfo.gblDisplayMultiplier), FontStyle.Regular);
			}
		}

		/// <summary>
		/// Unlike the TextBox overload, this one leaves the font unscaled.
		/// </summary>
		public static void SetupTextBox(ref myControls.StockTextBox tb)
		{
			tb.Name = "tb" + tName;
			tb.Location = new Point((int)(80.0f * GlobalInfo.gblDisplayFactor.Width), 0);
			tb.Size = new Size((int)(tWidth * GlobalInfo.gblDisplayFactor.Width), (int)(20.0f * GlobalInfo.gblDisplayFactor.Height));
		}

		private static void SetFieldInfo()
		{
			switch (FieldType)
			{
				case eFieldType.Warehouse:
					tName = "Whse";
					tMsg = "Warehouse:";
					// When SYSPROVersion is 7 or higher, this field, Bin, PO and SO all widen to
					// 120.
					if (GlobalInfo.Info.SYSPROVersion >= 7)
					{
						tWidth = 120;
					}
					else
					{
						tWidth = 40;
					}
					break;
				case eFieldType.StockCode:
					tName = "Stock";
					tMsg = "Stock Code:";
					tWidth = 120;
					break;
				case eFieldType.Quantity:
					tName = "Qty";
					tMsg = "Quantity:";
					if (GlobalInfo.Info.LongQty)
					{
						tWidth = 120;
					}
					else
					{
						tWidth = 50;
					}
					break;
				case eFieldType.Bin:
					tName = "Bin";
					tMsg = "Bin:";
					if (GlobalInfo.Info.SYSPROVersion >= 7)
					{
						tWidth = 120;
					}
					else
					{
						tWidth = 60;
					}
					break;
				case eFieldType.Serial:
					tName = "Serial";
					tMsg = "Serial:";
					tWidth = 120;
					break;
				case eFieldType.Lot:
					tName = "Lot";
					tMsg = "Lot:";
					tWidth = 120;
					break;
				case eFieldType.Reference:
					tName = "Ref";
					tMsg = "Reference:";
					tWidth = 100;
					break;
				case eFieldType.Notation:
					tName = "Note";
					tMsg = "Notation:";
					tWidth = 120;
					break;
				case eFieldType.Job:
					tName = "Job";
					tMsg = "Job:";
					tWidth = 120;
					break;
				case eFieldType.Operation:
					tName = "Operation";
					tMsg = "Operation:";
					tWidth = 50;
					break;
				case eFieldType.PO:
					tName = "PO";
					tMsg = "PO:";
					if (GlobalInfo.Info.SYSPROVersion >= 7)
					{
						tWidth = 120;
					}
					else
					{
						tWidth = 70;
					}
					break;
				case eFieldType.SO:
					tName = "SO";
					tMsg = "Order:";
					if (GlobalInfo.Info.SYSPROVersion >= 7)
					{
						tWidth = 120;
					}
					else
					{
						tWidth = 70;
					}
					break;
				case eFieldType.Shipment:
					tName = "Shp";
					tMsg = "Shipment:";
					tWidth = 100;
					break;
				case eFieldType.Plate:
					tName = "LP";
					tMsg = "Plate:";
					tWidth = 130;
					break;
				case eFieldType.ParentPlate:
					tName = "LPParent";
					tMsg = "Parent Plate:";
					tWidth = 130;
					break;
				case eFieldType.Dispatch:
					tName = "MDN";
					tMsg = "Dispatch:";
					tWidth = 120;
					break;
				case eFieldType.Issue:
					tName = "Issue";
					tMsg = "Issue:";
					tWidth = 100;
					break;
				case eFieldType.Line:
					tName = "Line";
					tMsg = "Line:";
					tWidth = 80;
					break;
				case eFieldType.InspectionRef:
					tName = "IRef";
					tMsg = "Reference:";
					tWidth = 100;
					break;
				// Unlisted types clear Name and Msg, so the label is named just "lbl" with empty
				// text unless Setup supplies values.
				default:
					tName = String.Empty;
					tMsg = String.Empty;
					tWidth = 100;
					break;
			}
		}
	}
}
