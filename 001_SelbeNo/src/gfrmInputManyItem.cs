/*
 * Builds one labelled input row for gfrmInputMany: a label, a styled text box and, when a lookup
 * is allowed, a lookup button, all laid out in a horizontal panel that AsControl returns. The
 * constructors store the settings, and Initialize builds the controls and fills in the default
 * value. Pressing Enter raises MoveNext. Validating runs OnValidate and then OnValidateTB unless
 * ValidationEnabled is false. Accept and Cancel pass through to the row's callbacks, and Release
 * detaches them and removes the label and text box from the panel.
 */
namespace SelbeNo
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.IO;
    using System.Data.SqlServerCe;
    using static SelbeNo.myControls.myTextbox;

    using System.ComponentModel;

    class gfrmInputManyItem
    {
        /// <summary>
        /// Scaled height from a 20-pixel base. It is shared by the label, the text box and the
        /// square lookup button.
        /// </summary>
        internal int controlHeight;
        internal TextBoxStyled itemControl;
        internal LinearLayoutPanel llControl = new LinearLayoutPanel(Orientation.Horizontal);
        private Label itemLabel = new Label();
        private string labelText;
        /// <summary>
        /// Receives the text box's final text when the form accepts.
        /// </summary>
        private Action<string> OnAccept;
        private Action OnCancel;
        /// <summary>
        /// The first constructor does not set this, so it keeps the field's default value when
        /// Initialize compares it with None.
        /// </summary>
        private gfrmLookup.eLookupType LookupType;
        internal eFieldType FieldType;
        private LookupType lookup;
        private PictureBox btnLookup;
        public event EventHandler MoveNext;
        /// <summary>
        /// OnValidate gets the text, and OnValidateTB gets the text box. If the first sets
        /// e.Cancel, the second is not called.
        /// </summary>
        public Action<string, CancelEventArgs> OnValidate;
        public Action<TextBoxStyled, CancelEventArgs> OnValidateTB;
        public bool Required;
        public string DefaultValue;
        /// <summary>
        /// The setter translates the new text again and appends a colon to the label.
        /// </summary>
        public string ItemLabel
        {
            get { return this.labelText; }
            set
            {
                this.labelText = value;
                setLabel();
            }
        }
        public string ItemValue
        {
            get { return this.itemControl.Text; }
            set { this.itemControl.Text = value; }
        }
        public bool HasFocus
        {
            get { return this.itemControl.Focused; }
        }
        /// <summary>
        /// A required row needs at least one character, and spaces count. A row that is not
        /// required is always valid.
        /// </summary>
        public bool Valid
        {
            get
            {
                if (this.Required)
                    return (this.Required && (this.itemControl.Text.Length > 0));
                return true;
            }
        }
        public bool ValidationEnabled = true;

        public gfrmInputManyItem(string label, bool required, string defaultValue, eFieldType fieldType,
                                 Action<string> onAccept, Action onCancel)
        {
            this.itemControl = new TextBoxStyled();
            this.labelText = label;
            this.Required = required;
            this.DefaultValue = defaultValue;
            this.FieldType = fieldType;

            this.OnAccept = onAccept;
            this.OnCancel = onCancel;
            Initialize();
        }
        /// <summary>
        /// LookupType is set before Initialize because Initialize decides from it whether to build
        /// a lookup button.
        /// </summary>
        public gfrmInputManyItem(string label, bool required, string defaultValue, eFieldType fieldType, gfrmLookup.eLookupType lookupType,
                                 Action<string> onAccept, Action onCancel)
        {
            this.itemControl = new TextBoxStyled();
            this.labelText = label;
            this.Required = required;
            this.DefaultValue = defaultValue;
            this.FieldType = fieldType;
            this.OnAccept = onAccept;
            this.OnCancel = onCancel;
            this.LookupType = lookupType;
            Initialize();
        }

        /// <summary>
        /// setLookup runs before the layout because btnLookup decides between two columns and
        /// three. Without a button, label and text box take 50% each. With one, the text box takes
        /// 40% and the button is a fixed controlHeight square. reset fills in the default text
        /// before the layout.
        /// </summary>
        private void Initialize()
        {
            Size cSize = new Size(181, 20).Scaled();
            controlHeight = cSize.Height;

            Font fontLabel = itemLabel.Font.Scaled();

            this.itemControl.Validating += Validate;
            this.itemControl.KeyPress += Handle_Keypress;
            this.itemControl.Size = new Size(181, controlHeight).Scaled();
            this.itemLabel.Size = new Size(100, controlHeight).Scaled();
            this.itemLabel.Font = fontLabel;
            this.itemLabel.TextAlign = ContentAlignment.MiddleRight;
            this.itemControl.Font = fontLabel;
            setLabel();

            if (this.LookupType != gfrmLookup.eLookupType.None)
                setLookup();

            this.reset();

            this.llControl.SuspendLayout();
            if (this.btnLookup == null)
            {
                this.llControl.AddControl(this.itemLabel, LinearLayoutPanel.LayoutModes.Percent, 50,
                                                          LinearLayoutPanel.LayoutModes.Fixed, controlHeight);
                this.llControl.AddControl(this.itemControl, LinearLayoutPanel.LayoutModes.Percent, 50,
                                                            LinearLayoutPanel.LayoutModes.Fixed, controlHeight);
            }
            else
            {
                this.llControl.AddControl(this.itemLabel, LinearLayoutPanel.LayoutModes.Percent, 50,
                                                          LinearLayoutPanel.LayoutModes.Fixed, controlHeight);
                this.llControl.AddControl(this.itemControl, LinearLayoutPanel.LayoutModes.Percent, 40,
                                                            LinearLayoutPanel.LayoutModes.Fixed, controlHeight);
                this.llControl.AddControl(this.btnLookup, LinearLayoutPanel.LayoutModes.Fixed, controlHeight,
                                                          LinearLayoutPanel.LayoutModes.Fixed, controlHeight);
            }
            this.llControl.ResumeLayout();
        }
        private void setLabel()
        {
            this.itemLabel.Text = GlobalInfo.Translation.Translate(labelText) + ":";            
        }

        public void Accept()
        {
            if (OnAccept != null)
                OnAccept(this.itemControl.Text);
        }

        public void Cancel()
        {
            if (OnCancel != null)
                OnCancel();
        }

        public void reset()
        {
            this.itemControl.Text = this.DefaultValue;
        }
        /// <summary>
        /// Selects any existing text, so the next keystrokes or scan replace it instead of adding
        /// to it.
        /// </summary>
        public void RequestFocus()
        {
            this.itemControl.Focus();
            if (this.itemControl.TextLength > 0)
                this.itemControl.SelectAll();
        }

        /// <summary>
        /// Only the character equal to GlobalInfo.Cr raises MoveNext. All other keys pass through
        /// unchanged.
        /// </summary>
        private void Handle_Keypress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == GlobalInfo.Cr)
                if (MoveNext != null)
                    MoveNext(this, new EventArgs());
        }

        private void Validate(object sender, CancelEventArgs e)
        {
            if (!this.ValidationEnabled)
                return;
            if (this.OnValidate != null)
                OnValidate(this.itemControl.Text, e);
            if (!e.Cancel && (OnValidateTB != null))
                OnValidateTB(this.itemControl, e);
        }

        /// <summary>
        /// Refreshes the panel's layout before handing it to the form's item list.
        /// </summary>
        public Control AsControl()
        {
            this.llControl.RefreshLayout();
            return this.llControl;
        }

        public void Release()
        {
            this.OnAccept = null;
            this.OnCancel = null;
            this.OnValidate = null;
            this.OnValidateTB = null;
            this.llControl.RemoveControl(itemLabel);
            this.llControl.RemoveControl(itemControl);
        }
        /// <summary>
        /// Builds a LookupType for the text box, then drops it for stock codes unless "LookupStock"
        /// is yes, and for warehouses unless "LookupWhse" is yes. A bin lookup is dropped only when
        /// "LookupBin" is not yes and the bin lookup is not loaded. A surviving lookup gets a
        /// square button whose image is the embedded resource mag.png.
        /// </summary>
        private void setLookup()
        {
            lookup = new LookupType(LookupType, this.itemControl);
            if (lookup != null && lookup.Type == gfrmLookup.eLookupType.StockCode && !GlobalInfo.Info.IsYes("LookupStock"))
                lookup = null;
            if (lookup != null && lookup.Type == gfrmLookup.eLookupType.Warehouse && !GlobalInfo.Info.IsYes("LookupWhse"))
                lookup = null;
            if (lookup != null && lookup.Type == gfrmLookup.eLookupType.Bin &&
                !GlobalInfo.Info.IsYes("LookupBin") && !GlobalInfo.BinLookup.Loaded)
                lookup = null;
            if (lookup != null)
            {
                this.btnLookup = new System.Windows.Forms.PictureBox();
                this.btnLookup.Name = "btnLookup";
                this.btnLookup.Image = (System.Drawing.Image)new Bitmap(GlobalInfo.myAssembly.GetManifestResourceStream(Window.GetCurrentNamespace() + ".Images.mag.png"));
                this.btnLookup.Click += this.btnLookup_Click;
                this.btnLookup.SizeMode = PictureBoxSizeMode.StretchImage;
                this.btnLookup.Size = new Size(controlHeight, controlHeight);
            }
        }

        /// <summary>
        /// Ignores clicks while the text box is disabled. It opens gfrmLookup modally only when
        /// LookupList.xsl exists under the data directory's Query folder, passing the text box and
        /// the lookup's filter value. Otherwise it shows an error.
        /// </summary>
        private void btnLookup_Click(object sender, EventArgs e)
        {
            if (!this.itemControl.Enabled)
                return;
            if (lookup != null && lookup.Type != gfrmLookup.eLookupType.None)
            {
                if (File.Exists(gmdlMain.DataDir + Path.DirectorySeparatorChar + "Query" +
                                Path.DirectorySeparatorChar + "LookupList.xsl"))
                {
                    gfrmLookup LookupForm = new gfrmLookup(lookup.Type, this.itemControl, lookup.FilterValue());
                    LookupForm.ShowDialog();
                }
                else
                    Window.mBoxError("Required query file missing.  Please update queries or ask your system manager for assistance.");
            }
        }
    }
}
