/*
 * Provides WinForms controls that take their colors from shared style tables, an XML model and
 * loader for those tables, and a static packing counter that links license plates into cartons and
 * pallets. ButtonStyled and TextBoxStyled read GlobalInfo's styling flag and style dictionaries in
 * their constructors and re-select a ControlStyle whenever Enabled changes. Each class's
 * DefaultStyles builds a replacement table keyed by state name. ControlStyle.LoadFromXml reads a
 * table of the same shape from a file, and XmlColor converts Colors to and from hex text during
 * deserialization. Palletize keeps its counters, plates and settings in static fields shared by
 * every caller, and drives Post to create plates, link them and print labels when a container
 * fills.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace SelbeNo
{
    /// <summary>
    /// Button whose colors come from the EnabledStyle entry of the shared button table when
    /// GlobalInfo's styling flag is on; with the flag off it behaves like a plain Button.
    /// </summary>
    public class ButtonStyled : Button
    {
        const string keyEnabledStyle = "EnabledStyle";

        /// <summary>
        /// Captured once in the constructor, so later changes to the global flag do not affect a
        /// button that already exists.
        /// </summary>
        bool styleEnabled;
        ControlStyle currentStyle;
        Dictionary<string, ControlStyle> styles;

        public ButtonStyled()
        {
            // Both fields must be set before UpdateStyle runs, because CurrentStyle reads
            // styleEnabled and UpdateStyle reads styles.
            this.styleEnabled = GlobalInfo.gblUseControlStyling;
            this.styles = GlobalInfo.gblButtonStyles;

            this.EnabledChanged += new EventHandler(onEnabledChanged);

            UpdateStyle();
        }

        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            // With styling on, outside assignments are silently dropped, so the style color that
            // CurrentStyle writes through base.BackColor cannot be overwritten later.
            set
            {
                // If control styling is not enabled then rely on the base logic to respect the default color assigned by the designer
                if (!styleEnabled)
                {
                    base.BackColor = value;
                }
            }
        }

        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            // Same rule as BackColor: outside writes take effect only while styling is off.
            set
            {
                // If control styling is not enabled then rely on the base logic to respect the default color assigned by the designer
                if (!styleEnabled)
                {
                    base.ForeColor = value;
                }
            }
        }

        internal ControlStyle CurrentStyle
        {
            // Stores the style every time but copies its colors only when styling is on. It writes
            // to base so the overridden setters, which drop values while styling is on, are
            // bypassed. Any exception raised while applying the colors is swallowed.
            set
            {
                this.currentStyle = value;
                if (this.styleEnabled)
                {
                    try
                    {
                        if (this.BackColor != value.BackColor)
                        {
                            base.BackColor = value.BackColor;
                        }

                        if (this.ForeColor != value.ForeColor)
                        {
                            base.ForeColor = value.ForeColor;
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Builds a one-entry table for EnabledStyle, the only key ButtonStyled looks up.
        /// </summary>
        internal static Dictionary<string, ControlStyle> DefaultStyles()
        {
            var whole = GlobalInfo.gblBackColor;
            // The border is the global back color passed through ChangeColorBrightness with -0.35;
            // the back color is whatever a freshly created Button reports.
            var wholeDark = GlobalInfo.ChangeColorBrightness(whole, -0.35f);

            Dictionary<string, ControlStyle> styles = new Dictionary<string, ControlStyle>();

            styles.Add(keyEnabledStyle,
                new ControlStyle
                {
                    BackColor = (new Button()).BackColor,
                    BorderColor = wholeDark,
                    BorderStyle = BorderStyle.FixedSingle,
                    BorderWidth = 2,
                    CornerRadius = 7,
                    ForeColor = SystemColors.ControlText
                });

            return styles;
        }

        void UpdateStyle()
        {
            // A missing table or a missing EnabledStyle key leaves the current colors untouched.
            // Only EnabledStyle is looked up, so the same style is applied whether the button is
            // enabled or disabled.
            if (this.styles != null && this.styles.ContainsKey(keyEnabledStyle))
            {
                this.CurrentStyle = this.styles[keyEnabledStyle];
            }
        }

        void onEnabledChanged(object s, EventArgs e)
        {
            UpdateStyle();
        }
    }

    /// <summary>
    /// TextBox that picks one of four named styles from the shared text box table according to
    /// Enabled, IsValid and a focus request, falling back to built-in defaults for missing keys.
    /// </summary>
    public class TextBoxStyled : TextBox
    {
        const string keyEnabledStyle = "EnabledStyle";
        const string keyDisabledStyle = "DisabledStyle";
        const string keyFocusStyle = "FocusStyle";
        const string keyErrorStyle = "ErrorStyle";

        bool styleEnabled;
        /// <summary>
        /// Starts true; setting IsValid to false selects ErrorStyle while the box is enabled.
        /// </summary>
        bool isValid;
        ControlStyle currentStyle;
        Dictionary<string, ControlStyle> styles;
        /// <summary>
        /// True only while UpdateStyle is running; the finally block clears it even if a lookup
        /// throws.
        /// </summary>
        bool inUpdateStyle;

        public TextBoxStyled()
        {
            this.styleEnabled = GlobalInfo.gblUseControlStyling;
            this.styles = GlobalInfo.gblTextBoxStyles;

            this.isValid = true;

            this.EnabledChanged += new EventHandler(onEnabledChanged);

            UpdateStyle(false);
        }

        public bool IsValid
        {
            get
            {
                return this.isValid;
            }
            // Every assignment re-selects the style, even when the value is unchanged.
            set
            {
                this.isValid = value;
                UpdateStyle(false);
            }
        }

        internal ControlStyle CurrentStyle
        {
            // Unlike ButtonStyled, this setter only records the style and changes no colors
            // itself.
            set
            {
                this.currentStyle = value;
            }
        }

        /// <summary>
        /// Format for Normal, Disabled, Focused, and Error states together with initial values 
        /// </summary>
        internal static Dictionary<string, ControlStyle> DefaultStyles()
        {
            var whole = GlobalInfo.gblBackColor;
            var blank = Color.White;

            var styles = new Dictionary<string, ControlStyle>();

            styles.Add(keyEnabledStyle,
                new ControlStyle
                {
                    BackColor = blank,
                    BorderColor = whole,
                    BorderStyle = BorderStyle.FixedSingle,
                    BorderWidth = 1,
                    CornerRadius = 7,
                    ForeColor = SystemColors.ControlText
                });

            // The disabled state uses GrayText for both background and border.
            styles.Add(keyDisabledStyle,
                new ControlStyle
                {
                    BackColor = SystemColors.GrayText,
                    BorderColor = SystemColors.GrayText,
                    BorderStyle = BorderStyle.FixedSingle,
                    BorderWidth = 1,
                    CornerRadius = 7,
                    ForeColor = SystemColors.ControlText
                });

            styles.Add(keyFocusStyle,
                new ControlStyle
                {
                    BackColor = blank,
                    BorderColor = Color.Green,
                    BorderStyle = BorderStyle.FixedSingle,
                    BorderWidth = 1,
                    CornerRadius = 7,
                    ForeColor = SystemColors.ControlText
                });

            styles.Add(keyErrorStyle,
                new ControlStyle
                {
                    BackColor = blank,
                    BorderColor = Color.Red,
                    BorderStyle = BorderStyle.FixedSingle,
                    BorderWidth = 1,
                    CornerRadius = 7,
                    ForeColor = SystemColors.ControlText
                });

            return styles;
        }

        /// <summary>
        /// Disabled gives DisabledStyle. Enabled and invalid gives ErrorStyle, whatever
        /// forceFocusedStyle says. Enabled and valid gives FocusStyle when forceFocusedStyle is
        /// true, otherwise EnabledStyle. A null table skips selection entirely and keeps the
        /// previous style.
        /// </summary>
        void UpdateStyle(bool forceFocusedStyle)
        {
            if (this.styles != null)
            {
                this.inUpdateStyle = true;

                try
                {
                    if (this.Enabled)
                    {
                        if (this.isValid)
                        {
                            if (forceFocusedStyle)
                            {
                                this.CurrentStyle = getStyle(TextBoxStyled.keyFocusStyle);
                            }
                            else
                            {
                                this.CurrentStyle = getStyle(TextBoxStyled.keyEnabledStyle);
                            }
                        }
                        else
                        {
                            this.CurrentStyle = getStyle(TextBoxStyled.keyErrorStyle);
                        }
                    }
                    else
                    {
                        this.CurrentStyle = getStyle(TextBoxStyled.keyDisabledStyle);
                    }
                }
                finally
                {
                    this.inUpdateStyle = false;
                }
            }
        }

        /// <summary>
        /// Looks up the instance table first; on a miss it builds a fresh default table on each
        /// call and takes the same key from it. For example, a table holding only EnabledStyle and
        /// ErrorStyle resolves FocusStyle from the defaults, giving a green border on white.
        /// </summary>
        ControlStyle getStyle(string styleName)
        {
            if (this.styles.ContainsKey(styleName))
            {
                return this.styles[styleName];
            }
            else
            {
                // Get the defaults
                var styles = TextBoxStyled.DefaultStyles();

                if (styles.ContainsKey(styleName))
                {
                    return styles[styleName];
                }
                else
                {
                    // Reached only for names outside the four default keys; the defaults always
                    // contain EnabledStyle, so this lookup cannot miss.
                    return styles[TextBoxStyled.keyEnabledStyle];
                }
            }
        }

        void onEnabledChanged(object s, EventArgs e)
        {
            UpdateStyle(false);
        }

    }

    /// <summary>
    /// Serializable description of a control's colors and border; the three Color properties go
    /// through XmlColor so that they appear as hex text in XML.
    /// </summary>
    public class ControlStyle
    {
        [XmlElement(Type = typeof(XmlColor))]
        public Color BackColor { get; set; }

        [XmlElement(Type = typeof(XmlColor))]
        public Color ForeColor { get; set; }

        [XmlElement(Type = typeof(XmlColor))]
        public Color BorderColor { get; set; }

        [XmlElement("BorderWidth")]
        public int BorderWidth { get; set; }

        [XmlElement("CornerRadius")]
        public float CornerRadius { get; set; }

        [XmlElement("BorderStyle")]
        public BorderStyle BorderStyle { get; set; }

        /// <summary>
        /// These values remain for any property that an XML element omits, since XmlSerializer
        /// builds the object through this constructor before setting the elements it finds.
        /// </summary>
        public ControlStyle()
        {
            this.BackColor = Color.Empty;
            this.ForeColor = SystemColors.Control;
            this.BorderColor = SystemColors.ControlText;
            this.BorderWidth = 1;
            this.CornerRadius = 7;
            this.BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Returns a table keyed by each style element's id attribute. It returns null, not an
        /// empty table, when the file cannot be opened, the XML is malformed, deserialization fails
        /// or an id repeats, because Dictionary.Add throws on a duplicate key. A file with no
        /// matching elements yields an empty table.
        /// </summary>
        internal static Dictionary<string, ControlStyle> LoadFromXml(string fileName, string styleType)
        {
            var styles = new Dictionary<string, ControlStyle>();
            XmlReader settingFile;

            try
            {
                // If Create throws, the outer catch returns null without entering the inner
                // finally.
                settingFile = XmlReader.Create(fileName);
                try
                {
                    settingFile.MoveToContent();

                    // End tags share the element's name but carry no attributes, so GetAttribute
                    // returns null for them and the id check skips them.
                    while (settingFile.Read())
                    {
                        // Read Style
                        if (settingFile.Name == styleType)
                        {
                            // Get Id
                            var id = settingFile.GetAttribute("id");
                            // Elements without a non-empty id are ignored. For a matching element,
                            // the reader is stepped to its next node and a ControlStyle is
                            // deserialized from there; a result that is not a ControlStyle is
                            // stored as null.
                            if (!String.IsNullOrEmpty(id))
                            {
                                // Move Down One Level
                                settingFile.Read();

                                // Create an instance of XmlSerializer using the Type of object to serialize or deserialize (ControlStyle)
                                XmlSerializer XmlObj = new XmlSerializer(typeof(ControlStyle));

                                // Load ControlStyle
                                styles.Add(id, XmlObj.Deserialize(settingFile) as ControlStyle);
                            }
                        }
                    }
                }
                finally
                {
                    // Closes the reader on success and on any exception, before the outer catch
                    // turns the exception into a null result.
                    if (settingFile != null) settingFile.Close();
                }
            }
            catch (Exception)
            {
                return null;
            }

            return styles;
        }
    }

    /// <summary>
    /// Wrapper that gives a Color a text form for XmlSerializer; the implicit operators let
    /// ControlStyle's Color properties be serialized through it.
    /// </summary>
    public class XmlColor
    {
        /// <summary>
        /// Black until set, so a new XmlColor and any text that ToColor cannot parse both yield
        /// black.
        /// </summary>
        Color color_ = Color.Black;

        public XmlColor()
        {
        }

        public XmlColor(Color c)
        {
            this.color_ = c;
        }

        public static implicit operator Color(XmlColor x)
        {
            return x.color_;
        }

        public static implicit operator XmlColor(Color c)
        {
            return new XmlColor(c);
        }

        /// <summary>
        /// Opaque colors drop the alpha byte: opaque red (ARGB 0xFFFF0000) becomes "#FF0000". The
        /// same red at alpha 0x80 keeps all eight digits as "#80FF0000".
        /// </summary>
        public static string FromColor(Color color)
        {
            int argb = color.ToArgb();
            if (((argb >> 24) & 0xff) == 0xff)
            {
                return string.Format("#{0:X6}", argb & 0xffffff);
            }
            else
            {
                return string.Format("#{0:X8}", argb);
            }
        }

        /// <summary>
        /// Text of up to six hex digits after '#' is made opaque by adding 0xFF000000, so "#FF0000"
        /// parses to 0x00FF0000 and becomes 0xFFFF0000. Three digits are not expanded: "#F00"
        /// becomes 0xFF000F00. Longer text is full ARGB; "#80FF0000" parses to a negative int that
        /// FromArgb reads as alpha 0x80. A missing '#', null, empty or bare "#" text, bad digits or
        /// more than eight digits all give black.
        /// </summary>
        public static Color ToColor(string value)
        {
            try
            {
                if ((value[0] == '#') == true)
                {
                    var final = value.Length <= 7 ? Color.FromArgb(unchecked((int)0xff000000) + int.Parse(value.Substring(1), System.Globalization.NumberStyles.HexNumber)) :
                        Color.FromArgb(0 + int.Parse(value.Substring(1), System.Globalization.NumberStyles.HexNumber));
                    return final;
                }
                else
                {
                    return Color.Black;

                }
            }
            catch (Exception)
            { }

            return Color.Black;
        }

        /// <summary>
        /// Serialized as the element's text content, so a color element holds only its hex string.
        /// </summary>
        [XmlText]
        public string Default
        {
            get
            {
                return FromColor(this.color_);
            }
            set
            {
                this.color_ = ToColor(value);
            }
        }

    }

    /// <summary>
    /// Static packing state shared by every caller. One item plate at a time is linked into the
    /// current carton, the current pallet or both, new parent plates are created on demand, and a
    /// label is printed when a container fills. A PerCarton or PerPallet of zero turns that level
    /// off.
    /// </summary>
    public class Palletize
    {
        public static int             PerCarton     = 0;
        public static int             PerPallet     = 0;
        /// <summary>
        /// CartonCount is the number of items in the open carton. PalletCount counts the cartons
        /// begun on the open pallet when cartons are used, and the items on it otherwise.
        /// </summary>
        public static int             CartonCount   = 0;
        public static int             PalletCount   = 0;
        public static string          CartonPlate   = string.Empty;
        public static string          PalletPlate   = string.Empty;
        public static string          CartonType    = "BOX";
        public static string          PalletType    = "PALLET";
        public static string          CartonLabel   = "BOX";
        public static string          PalletLabel   = "PALLET";
        public static bool            CreatePlates  = false;
        public static string          User1         = string.Empty;
        public static string          User2         = string.Empty;
        public static string          User3         = string.Empty;
        public static string          User4         = string.Empty;
        public static string          User5         = string.Empty;
        /// <summary>
        /// Plate of the item being packed; the AddPlateTo helpers link it to a parent.
        /// </summary>
        public static string          Plate         = string.Empty;
        public enum eLevel { Carton, Pallet};
        public static Palletize.eLevel Level = Palletize.eLevel.Carton;

        /// <summary>
        /// Resets sizes, counters, parent plates and CreatePlates only; container types, labels,
        /// User fields, Plate and Level keep their values.
        /// </summary>
        public static void Clear()
        {
            PerCarton   = 0;
            PerPallet   = 0;
            CartonCount = 0;
            PalletCount = 0;
            CartonPlate = string.Empty;
            PalletPlate = string.Empty;
            CreatePlates = false;
        }

        /// <summary>
        /// Rebuilds the counters from a total already packed. With PerCarton 12, PerPallet 4 and
        /// Quantity 50: CartonCount = 50 % 12 = 2; cartons begun = (50 + 11) / 12 = 5 by rounded-up
        /// division; PalletCount = 5 % 4 = 1. A Quantity of 48 gives 0 and 0, so the next AddPlate
        /// starts a new carton and pallet.
        /// </summary>
        public static void CurrentQty(int Quantity)
        {
            CartonCount = 0;
            PalletCount = 0;
            if (Quantity == 0) return;

            if (PerCarton > 0) CartonCount = (Quantity % PerCarton);
            if (PerPallet > 0) PalletCount = (PerCarton > 0) ? (((Quantity + PerCarton - 1) / PerCarton) % PerPallet) : (Quantity % PerPallet);
        }

        /// <summary>
        /// Posts a master license plate of quantity 1 for whatever Container the caller set in
        /// Post, attaching only the non-empty User fields as extras. The message is hidden before
        /// the error check, so it also disappears on failure. Failure is judged here by
        /// Post.PostError, whereas PlateDetails checks ErrorMessage.
        /// </summary>
        public static bool CreatePlate()
        {
            GlobalInfo.gblMessage.ShowMessage("Creating License Plates");

            if (Palletize.User1.Length > 0) Post.AddExtra("User1", Palletize.User1);
            if (Palletize.User2.Length > 0) Post.AddExtra("User2", Palletize.User2);
            if (Palletize.User3.Length > 0) Post.AddExtra("User3", Palletize.User3);
            if (Palletize.User4.Length > 0) Post.AddExtra("User4", Palletize.User4);
            if (Palletize.User5.Length > 0) Post.AddExtra("User5", Palletize.User5);

            Post.Quantity = 1;
            Post.PerformLPMaster();
            GlobalInfo.gblMessage.HideMessage();
            if (Post.PostError)
            {
                Window.mBoxError(Post.ErrorMessage, "Posting Error");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Packs the current Plate. It creates parent plates when a new carton or pallet is due,
        /// then links the item, and for a carton's first item also links the carton to its pallet.
        /// Finally it prints labels for containers that became full. It returns false at the first
        /// failed step.
        /// </summary>
        public static bool AddPlate()
        {
            if ((PerCarton == 0) && (PerPallet == 0)) return true;

            // Saved because the linking helpers call Post.Clear(); it is put back on every return
            // once linking has started.
            string pStockCode = Post.StockCode;

            // With CreatePlates false no plates are made here, and the existing CartonPlate and
            // PalletPlate are used as parents as they stand.
            if (CreatePlates)
            {
                // A zero count means a new carton is due; with PerCarton 12 this runs for the 1st,
                // 13th and 25th item.
                if ((PerCarton > 0) && (CartonCount == 0))
                {
                    Post.Container   = CartonType;
                    Post.ParentPlate = string.Empty;
                    Post.Plate       = string.Empty;
                    // When CreatePlate fails nothing is linked; after the call, the new plate is read
                    // from Post.ParentPlate.
                    if (!CreatePlate()) return false;
                    CartonPlate = Post.ParentPlate;
                }
                if ((PerPallet > 0) && (PalletCount == 0))
                {
                    Post.Container   = PalletType;
                    Post.ParentPlate = string.Empty;
                    Post.Plate       = string.Empty;
                    if (!CreatePlate()) return false;
                    PalletPlate = Post.ParentPlate;
                }
            }
            if (PerCarton > 0)
            {
                if (!AddPlateToCarton()) { Post.StockCode = pStockCode; return false; }
                CartonCount++;
                // Only a carton's first item links the carton to the pallet, so when both levels
                // are in use PalletCount rises once per carton, not per item.
                if ((PerPallet > 0) && (CartonCount == 1))
                {
                    if (!AddCartonToPallet()) { Post.StockCode = pStockCode; return false; }
                    PalletCount++;
                }
            }
            else if (PerPallet > 0)
            {
                if (!AddPlateToPallet()) { Post.StockCode = pStockCode; return false; }
                PalletCount++;
            }

            Post.StockCode = pStockCode;

            Post.LabelType = "LICENSE PLATE";

            // A full carton gets its label printed through PerformEDISCL with the carton plate and
            // CartonLabel; the count and plate then reset so that the next item starts a new
            // carton.
            if ((PerCarton > 0) && (PerCarton == CartonCount))
            {
                Post.Plate     = CartonPlate;
                Post.LabelCode = CartonLabel;
                Post.PerformEDISCL();
                CartonCount = 0;
                CartonPlate = string.Empty;
            }
            if ((PerPallet > 0) && (PerPallet == PalletCount))
            {
                ClosePallet();
            }
            return true;
        }

        /// <summary>
        /// Prints the pallet label and resets the pallet, and does nothing when pallets are off or
        /// the pallet is empty. It sets Plate and LabelCode but not LabelType, which keeps whatever
        /// Post already holds.
        /// </summary>
        public static void ClosePallet()
        {
            if ((PerPallet == 0) || (PalletCount == 0)) return;

            Post.Plate     = PalletPlate;
            Post.LabelCode = PalletLabel;
            Post.PerformEDISCL();
            PalletCount = 0;
            PalletPlate = string.Empty;
        }

        /// <summary>
        /// Each linking helper clears Post, sets the child Plate and the ParentPlate, and posts
        /// through PlateDetails.
        /// </summary>
        public static bool AddPlateToCarton()
        {
            Post.Clear();
            Post.Plate       = Plate;
            Post.ParentPlate = CartonPlate;
            return PlateDetails();
        }

        public static bool AddPlateToPallet()
        {
            Post.Clear();
            Post.Plate       = Plate;
            Post.ParentPlate = PalletPlate;
            return PlateDetails();
        }

        public static bool AddCartonToPallet()
        {
            Post.Clear();
            Post.Plate       = CartonPlate;
            Post.ParentPlate = PalletPlate;
            return PlateDetails();
        }

        /// <summary>
        /// Chooses the link from the parent plates that exist. With no carton plate, Plate is
        /// linked to the pallet and Level becomes Pallet. With a carton plate but no pallet plate,
        /// Plate is linked to the carton and Level becomes Carton. With both, the carton is linked
        /// to the pallet and Level is unchanged. With neither, the first case applies with an empty
        /// parent.
        /// </summary>
        public static bool AddPlateToPlate()
        {
            Post.Clear();
            if (CartonPlate.Length == 0)
            {
                Level = Palletize.eLevel.Pallet;
                Post.ParentPlate = PalletPlate;
                Post.Plate       = Plate;
            }
            else if (PalletPlate.Length == 0)
            {
                Level = Palletize.eLevel.Carton;
                Post.ParentPlate = CartonPlate;
                Post.Plate       = Plate;
            }
            else
            {
                Post.ParentPlate = PalletPlate;
                if (CartonPlate.Length > 0) Post.Plate = CartonPlate;
            }
            return PlateDetails();
        }

        /// <summary>
        /// Posts the detail for the Plate and ParentPlate pair already set in Post; any non-empty
        /// ErrorMessage counts as failure and is shown to the user.
        /// </summary>
        public static bool PlateDetails()
        {
            GlobalInfo.gblMessage.ShowMessage("Updating License Plate");
            Post.PerformLPDetail();
            GlobalInfo.gblMessage.HideMessage();
            if (Post.ErrorMessage.Length > 0){
                Window.mBoxError(Post.ErrorMessage, "Posting Error");
                return false;
            }
            return true;
        }

    }
}
