/*
 * A data-entry text box that owns a caption box and a panel, can show a magnifier button that
 * opens a lookup dialog, and can force upper case. The constructors record the field settings,
 * build the caption and panel, then set a maximum length from the field type. Assigning Lookup
 * shows or hides the button through DisplayLookup, which narrows the box to make room for it.
 * While the button shows, the new Width and Right report the box and button together, and OnResize
 * moves the button to follow the box. A pick in the dialog is raised again as LookupPicked.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using SelbeNo.myControls;
using System.Reflection;

namespace SelbeNo.myControls
{
    public class myTextbox : TextBoxStyled
    {
        #region "Events"
        public event EventHandler LookupPicked;
        #endregion "Events"
        #region "Lookup Information"
        public LookupType Lookup
        {
            get { return lookup; }
            set {

                if ((value != null))
                {
                    // A stock or warehouse lookup is dropped unless its setting is yes. A bin
                    // lookup is kept if its setting is yes or the bin list is loaded. A dropped
                    // lookup hides the button.
                    if ((value.Type == gfrmLookup.eLookupType.StockCode) && (!GlobalInfo.Info.IsYes("LookupStock"))) { value = null; }
                    if ((value != null) && (value.Type == gfrmLookup.eLookupType.Warehouse) && (!GlobalInfo.Info.IsYes("LookupWhse"))) { value = null; }
                    if ((value != null) && (value.Type == gfrmLookup.eLookupType.Bin) && (!GlobalInfo.Info.IsYes("LookupBin")) && (!GlobalInfo.BinLookup.Loaded)) { value = null; }
                }
                lookup = value;
                DisplayLookup(value != null);
            }
        }
        public class LookupType
        {
            private gfrmLookup.eLookupType lookupType;
            private string filterText = string.Empty;
            private Control filterControl;
            public gfrmLookup.eLookupType Type { get { return lookupType; } }
            /// <summary>
            /// A fixed filter text wins. Otherwise the linked control's text is read at call time,
            /// so it reflects edits made after construction.
            /// </summary>
            public string FilterValue()
            {
                if (string.IsNullOrEmpty(filterText))
                {
                    if (filterControl != null)
                    {
                        return filterControl.Text;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return filterText;
                }
            }
            public LookupType(gfrmLookup.eLookupType LookupType, string FilterText)
            {
                lookupType = LookupType;
                filterControl = null;
                filterText = FilterText;
            }
            public LookupType(gfrmLookup.eLookupType LookupType, Control FilterControl)
            {
                lookupType = LookupType;
                filterControl = FilterControl;
                filterText = string.Empty;
            }
            public LookupType(gfrmLookup.eLookupType LookupType)
            {
                lookupType = LookupType;
                filterControl = null;
                filterText = string.Empty;
            }
        }
        private PictureBox btnLookup = null;
        private LookupType lookup;
        private void DisplayLookup(bool display)
        {
            // Stays set while this runs, so the resize it causes does not make OnResize call back
            // into it.
            this.InDisplayLookup = true;
            if (display)
            {
                if (btnLookup == null)
                {
                    btnLookup = new PictureBox();
                    btnLookup.Name = "btnLookup";
                    btnLookup.Image = new Bitmap(GlobalInfo.myAssembly.GetManifestResourceStream(Window.GetCurrentNamespace() + ".Images.mag.png"));
                    // The button is created only once and added to the parent, so the box must
                    // have a parent when a lookup is first shown.
                    if (!this.Parent.Controls.Contains(btnLookup)) { this.Parent.Controls.Add(btnLookup); }
                    btnLookup.Click += new EventHandler(this.btnLookup_Click);
                }
                btnLookup.SizeMode = PictureBoxSizeMode.StretchImage;
                btnLookup.Size = new Size(Height, Height);
                // The box gives up a square as wide as its height for the button, and only once.
                // Example: base width 200 and height 20 becomes base width 180, while Width still
                // reports 200. A box no wider than it is tall is not narrowed.
                if (this.Width > this.Height)
                {
                    if (!this.ResizedForLookup) { this.Width = this.Width - this.Height; }
                    this.ResizedForLookup = true;
                }
                else
                {
                    this.ResizedForLookup = false;
                }

                // base.Right is the edge of the narrowed box, so the button sits directly to its
                // right.
                btnLookup.Location = new Point(base.Right, this.Top);
                if (!btnLookup.Visible) { btnLookup.Visible = true; }
                btnLookup.BringToFront();
            }
            else
            {
                if (btnLookup != null)
                {
                    btnLookup.Visible = false;
                    // Widening through the new Width while the flag is set restores the base
                    // width. Example: reported 200 plus 20 sets the base width to 220 − 20 = 200.
                    if(this.ResizedForLookup){this.Width = this.Width + this.Height;}
                    this.ResizedForLookup = false;
                }
            }
            this.InDisplayLookup = false;
        }
        public bool Required;
        private void btnLookup_Click(object sender, EventArgs e)
        {
            gfrmLookup l;
            if (!this.Enabled) { return; }
            if (lookup != null)
            {
                if (lookup.Type != gfrmLookup.eLookupType.None)
                {
                    // The dialog opens only if the lookup query file exists in the data
                    // directory's Query folder; otherwise an error message is shown. Clicks on a
                    // disabled box or with a None lookup do nothing.
                    if (File.Exists(gmdlMain.DataDir + Path.DirectorySeparatorChar + "Query" + Path.DirectorySeparatorChar + "LookupList.xsl"))
                    {
                        l = new gfrmLookup(lookup.Type, this, lookup.FilterValue());
                        l.LookupPicked += new EventHandler(lEvent_LookupPicked);
                        l.ShowDialog();
                        // After the modal dialog closes, the return form, if one is set, is shown
                        // again.
                        if (gmdlMain.ReturnForm != null) { gmdlMain.ReturnForm.Show(); }
                        return;
                    }
                    else
                    {
                        Window.mBoxError("Required query file missing.  Please update queries or ask your system manager for assistance.");
                    }
                }
            }
        }
        #endregion "Lookup Information"
        public TextBox Label { get { return lclLabel; } }
        #region "Mouse & Keyboard Events"
        private void Label_Click(Object sender, EventArgs e)
        {
            this.Focus();
        }
        private void Panel_Click(object sender, EventArgs e)
        {
            this.Focus();
        }
        #endregion "Mouse & Keyboard Events"
        private bool InDisplayLookup = false;
        private bool ResizedForLookup = false;

        public void Clear()
        {
            this.Text = string.Empty;
        }
        public bool Empty
        {
            // Text made only of whitespace counts as empty.
            get { return string.IsNullOrEmpty(this.Text.Trim()); }
        }
        public bool NotEmpty
        {
            get { return !string.IsNullOrEmpty(this.Text.Trim()); }

        }
        public string Trimmed
        {
            get { return this.Text.Trim(); }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Only a box already narrowed for its button needs the button moved after a resize.
            if (this.ResizedForLookup)
            {
                if (btnLookup != null)
                {
                    if (!this.InDisplayLookup) { this.DisplayLookup(true); }
                }
            }
        }
        /// <summary>
        /// This hides the base property, so only code using the myTextbox type sees the button's
        /// width included; code using TextBox or Control gets the narrowed width.
        /// </summary>
        public new int Width
        {
            get { if (this.ResizedForLookup) { return base.Width + this.Height; } else { return base.Width; } }
            set { if (this.ResizedForLookup) { base.Width = value - this.Height; } else { base.Width = value; } }

        }
        public new int Right
        {
            get { if (this.ResizedForLookup) { return base.Right + this.Height; } else { return base.Right; } }
        }

        #region "Initialization"
        private void InitmyTextbox()
        {
            //Label...
            lclLabel = new TextBox();
            // Clicking or focusing the caption, or clicking the panel, moves focus to the text
            // box.
            lclLabel.Click += new EventHandler(Label_Click);
            lclLabel.GotFocus += new EventHandler(Label_Click);
            lclPanel = mdlMyControls.CreatePanel(FieldInfo.Name, lclLabel, this);
            lclPanel.Click += new EventHandler(Panel_Click);

            // FieldInfo sets up the caption and this box after both are placed in the panel, and
            // the panel's layout resumes only after that.
            FieldInfo.SetupLabel(ref lclLabel);
            FieldInfo.SetupTextBox(this);
            lclPanel.ResumeLayout();
        }
        #endregion "Initialization"
        #region "Constructors/Destructors"
        private eFieldType lclFieldType;
        private System.Windows.Forms.Control lclNext;
        private System.Windows.Forms.Control lclPrev;
        private System.Windows.Forms.Panel lclPanel;
        private System.Windows.Forms.TextBox lclLabel;
        private eControlType lclControlType;
        internal string lclCaption = string.Empty;
        private int GetMaxLength(eFieldType FieldType)
        {
            switch (FieldType)
            {
                case eFieldType.Bin:
                    return 10;
                case eFieldType.StockCode:
                    return 30;
                case eFieldType.Quantity:
                case eFieldType.Customer:
                    return 15;
                case eFieldType.SO:
                case eFieldType.DocNum:
                case eFieldType.Lot:
                case eFieldType.Password:
                    return 20;
                case eFieldType.Description:
                case eFieldType.Date:
                case eFieldType.Email:
                case eFieldType.EmployeeName:
                    return 50;
            }
            // Field types not listed above get 0.
            return 0;
        }

        public myTextbox(eFieldType FieldType)
        {
            // The field settings are recorded before initialization because the panel name comes
            // from them.
            FieldInfo.Setup(FieldType, string.Empty, string.Empty, 0);
            InitmyTextbox();
            this.MaxLength = GetMaxLength(FieldType);
        }
        public myTextbox(eFieldType FieldType, string Name)
        {
            FieldInfo.Setup(FieldType, Name, string.Empty, 0);
            InitmyTextbox();
            this.MaxLength = GetMaxLength(FieldType);
        }
        public myTextbox(eFieldType FieldType, string Name, string Message)
        {
            FieldInfo.Setup(FieldType, Name, Message, 0);
            InitmyTextbox();
            this.MaxLength = GetMaxLength(FieldType);
        }
        public myTextbox(eFieldType FieldType, string Name, string Message, int Width)
        {
            FieldInfo.Setup(FieldType, Name, Message, Width);
            InitmyTextbox();
            this.MaxLength = GetMaxLength(FieldType);
        }
        /// <summary>
        /// Builds no caption or panel, so Label and Panel return null.
        /// </summary>
        public myTextbox()
        {
        }
        #endregion "Constructors/Destructors"
        #region "Standard Properties"
        public string Caption
        {
            get { return lclLabel.Text; }
            // lclCaption keeps its own copy of the caption alongside the caption box's text.
            set { lclLabel.Text = value; lclCaption = value; }
        }
        public Control NextControl
        {
            get { return lclNext; }
            set { lclNext = value; }
        }
        public Control PreviousControl
        {
            get { return lclPrev; }
            set { lclPrev = value; }
        }
        public eControlType ControlType
        {
            get { return lclControlType; }
            set { lclControlType = value; }
        }
        public eFieldType FieldType
        {
            get { return lclFieldType; }
            set { lclFieldType = value; }
        }
        private bool bIgnoreCaseOption;
        public bool IgnoreCase
        {
            get { return bIgnoreCaseOption; }
            set { bIgnoreCaseOption = value; }
        }
        public bool IsTextBox { get { return true; } }
        public Panel Panel { get { return lclPanel; } }
        #endregion "Standard Properties"
        protected override void OnTextChanged(EventArgs e)
        {
            if (!bInTextChange)
            {
                // Upper-cases the text as the user types, unless IgnoreCase is set or the case
                // setting is off. The caret is put back, so "abxc" with the caret at 3 becomes
                // "ABXC" with the caret still at 3. The flag stops the change event raised by
                // setting Text from repeating this work.
                if ((!bIgnoreCaseOption) && (GlobalInfo.Info.GetCaseFlag))
                {
                    bInTextChange = true;
                    int iSelectionStart = this.SelectionStart;
                    if (this.Text != this.Text.ToUpper())
                    {
                        this.Text = this.Text.ToUpper();
                        this.SelectionStart = iSelectionStart;
                    }
                    bInTextChange = false;
                }
            }
            base.OnTextChanged(e);
        }
        public enum ePersistence
        {
            None = 0,
            Sticky = 1,
            Cleared = 2
        }
        public enum eValidState
        {
            Invalid = 0,
            Validating = 1,
            Valid = 2
        }
        public ePersistence Persistence;
        public void SetPersistence(string value)
        {
            // The match ignores case, and any text other than sticky or cleared gives None. The
            // value must not be null.
            string lpData = value.ToUpper();
            switch (lpData)
            {
                case "STICKY":
                    this.Persistence = ePersistence.Sticky;
                    return;
                case "CLEARED":
                    this.Persistence = ePersistence.Cleared;
                    return;
            }
            this.Persistence = ePersistence.None;
        }

        private bool bInTextChange = false;

        private void lEvent_LookupPicked(object sender, EventArgs e)
        {
            if (LookupPicked != null)
            {
                // Raised with this box as sender, so handlers get the text box rather than the
                // dialog.
                LookupPicked(this, e);
            }
        }
    }
}
