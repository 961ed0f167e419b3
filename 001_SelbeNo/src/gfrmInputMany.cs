/*
 * Shows a modal dialog that collects several text values, one row per gfrmInputManyItem, with
 * Accept, Reset and Cancel buttons below. The caller adds rows to Items before calling Show, which
 * links each row's MoveNext to ItemEntered, lays the rows out and opens the dialog. Pressing Enter
 * moves focus down the rows, and past the last row it can accept automatically. Scanner input
 * arrives through ProcessInput, which either sends tagged parts of a scan to rows by field type or
 * writes a plain scan into the focused row. Accept and Cancel both run the rows' callbacks and
 * then the form's own callback, and both finish with Release, which leaves the form with no rows.
 */
namespace SelbeNo
{
    #region using
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Data.SqlServerCe;


    using SelbeNo.myControls;
    #endregion

    class gfrmInputMany : FormBase
    {
        /// <summary>
        /// Rows in display order. The same order sets where Enter moves focus in ItemEntered and
        /// which row SetItem fills first for a field type. Release empties it.
        /// </summary>
        public readonly List<gfrmInputManyItem> Items = new List<gfrmInputManyItem>();
        private LinearLayoutPanel llMain;

        private LinearLayoutPanel llItems;
        private LinearLayoutPanel llCommands;
        private Label lblInstructions = new Label();
        private Button btnAccept;
        private Button btnCancel;
        private Button btnReset;

        /// <summary>
        /// Form-level callbacks. They run after every row's own Accept or Cancel callback, and
        /// Release sets them to null.
        /// </summary>
        private Action OnAccept;
        private Action OnCancel;
        /// <summary>
        /// Set in Show from the "AutoAccept" setting. When true, pressing Enter in the last row
        /// accepts the form.
        /// </summary>
        private bool bAutoAccept;
        protected EventHandler ScanEventHandler;
        /// <summary>
        /// The row to focus the next time the form is activated. Show sets it to the first row, and
        /// InputForm_Activated focuses that row and then clears it.
        /// </summary>
        private gfrmInputManyItem toFocus = null;
        private System.Windows.Forms.Timer delay = new System.Windows.Forms.Timer();

        /// <summary>
        /// Constructor
        /// </summary>
        public gfrmInputMany(FormBase owner, string instructions, Action onAccept, Action onCancel)
            : base(gclsInfo.eProgram.eUniversal)
        {
            this.Owner = owner;
            this.OnAccept = onAccept;
            this.OnCancel = onCancel;
            // Translated before InitializeComponent because that method adds the instructions
            // label only when its text is non-empty.
            this.lblInstructions.Text = GlobalInfo.Translation.Translate(instructions);

            this.Load += new EventHandler(this.InputForm_Load);
            this.Activated += new System.EventHandler(this.InputForm_Activated);
            this.Deactivate += new System.EventHandler(this.InputForm_Deactivated);
            InitializeComponent();
        }

        /// <summary>
        /// Builds a vertical llMain that holds the optional instructions label, the scrolling
        /// llItems and the llCommands button row. Sizes derive from a 75x23 button scaled for DPI.
        /// With an unscaled height of 23, the label is 46 tall, the command row is (int)34.5 = 34
        /// and the command margin is 23/4 = 5.
        /// </summary>
        private void InitializeComponent()
        {
            this.llMain = new LinearLayoutPanel(Orientation.Vertical);
            this.llMain.BackColor = GlobalInfo.gblBackColor;

            this.llItems = new LinearLayoutPanel(Orientation.Vertical);
            this.llItems.BackColor = GlobalInfo.gblBackColor;

            this.llCommands = new LinearLayoutPanel(Orientation.Horizontal);
            this.llCommands.BackColor = GlobalInfo.gblBackColor;

            this.btnAccept = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();

            Size ButtonSize = new System.Drawing.Size(75, 23).Scaled();
            Font ButtonFont = btnAccept.Font.Scaled();

            this.SuspendLayout();

            this.llItems.AutoScroll = true;
            this.llMain.LayoutMargin = new Padding(3, 3, 3, 0).Scaled();
            this.llMain.Dock = DockStyle.Fill;

            this.llCommands.Dock = DockStyle.Bottom;
            this.llCommands.LayoutMargin = new Padding(ButtonSize.Height / 4);

            this.lblInstructions.Font = ButtonFont;
            this.lblInstructions.TextAlign = ContentAlignment.MiddleCenter;
            //
            // btnAccept
            // 
            this.btnAccept.BackColor = System.Drawing.SystemColors.Control;
            this.btnAccept.Name = "btnAccept";
            this.btnAccept.Size = ButtonSize;
            this.btnAccept.Text = GlobalInfo.Translation.Translate(R.gcAccept);
            this.btnAccept.Click += new System.EventHandler(this.Accept_Click);
            this.btnAccept.Font = ButtonFont;
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = ButtonSize;
            this.btnCancel.Text = GlobalInfo.Translation.Translate(R.gcCancel);
            this.btnCancel.Click += new System.EventHandler(this.Cancel_Click);
            this.btnCancel.Font = ButtonFont;
            // 
            // btnReset
            // 
            this.btnReset.BackColor = System.Drawing.SystemColors.Control;
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = ButtonSize;
            this.btnReset.Text = GlobalInfo.Translation.Translate(R.gcReset);
            this.btnReset.Click += new System.EventHandler(this.Reset_Click);
            this.btnReset.Font = ButtonFont;

            this.llCommands.AddControl(btnAccept, LinearLayoutPanel.LayoutModes.FillEvenly, 0,
                                                     LinearLayoutPanel.LayoutModes.Fixed, ButtonSize.Height);
            this.llCommands.AddControl(btnReset, LinearLayoutPanel.LayoutModes.FillEvenly, 0,
                                                 LinearLayoutPanel.LayoutModes.Fixed, ButtonSize.Height);
            this.llCommands.AddControl(btnCancel, LinearLayoutPanel.LayoutModes.FillEvenly, 0,
                                                     LinearLayoutPanel.LayoutModes.Fixed, ButtonSize.Height);

            if ((this.lblInstructions.Text != null) && (this.lblInstructions.Text.Length > 0))
                this.llMain.AddControl(lblInstructions, LinearLayoutPanel.LayoutModes.Percent, 100,
                                                        LinearLayoutPanel.LayoutModes.Fixed, ButtonSize.Height * 2);

            this.llMain.AddControl(llItems, LinearLayoutPanel.LayoutModes.FillEvenly, 0,
                                            LinearLayoutPanel.LayoutModes.FillEvenly, 0);
            this.llMain.AddControl(llCommands, LinearLayoutPanel.LayoutModes.FillEvenly, 0,
                                               LinearLayoutPanel.LayoutModes.Fixed, (int)(ButtonSize.Height * 1.5));
            // 
            // gfrmInputMany
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(240, 268).Scaled();
            this.ControlBox = false;
            this.Controls.Add(this.llMain);
            this.Name = "gfrmInputMany";
            this.Text = GlobalInfo.Translation.Translate("Input");

            this.ResumeLayout(false);
        }

        /// <summary>
        /// All three buttons are disabled while a handler runs, so a second click cannot start
        /// another pass over Items.
        /// </summary>
        private void EnableButtons(bool enable)
        {
            this.btnAccept.Enabled = enable;
            this.btnReset.Enabled = enable;
            this.btnCancel.Enabled = enable;
        }

        /// <summary>
        /// Sets each row's ValidationEnabled. While it is false, a row's Validating handler returns
        /// at once, so focus changes during cancel or reset cannot be held up by a failing
        /// validator.
        /// </summary>
        private void InputValidation(bool enable)
        {
            foreach (gfrmInputManyItem i in Items)
                i.ValidationEnabled = enable;
        }

        /// <summary>
        /// Finds the sender in Items and focuses the row after it. With rows A, B, C, Enter in B
        /// focuses C. Enter in C finds no later row, so it falls through to auto-accept. The same
        /// happens when the sender is not in Items.
        /// </summary>
        private void ItemEntered(object sender, EventArgs e)
        {
            gfrmInputManyItem currentItem = (gfrmInputManyItem)sender;
            bool iFoundCurrent = false;
            foreach (gfrmInputManyItem nextItem in Items)
            {
                if (!iFoundCurrent)
                    iFoundCurrent = (nextItem == currentItem);
                else
                {
                    nextItem.RequestFocus();
                    return;
                }
            }
            //  If this is the last field entered and auto accept is yes then accept end execution
            if (bAutoAccept)
                Accept_Click(btnAccept, new EventArgs());
        }

        /// <summary>
        /// Checks the rows first and stops at the first invalid one: it shows a message, focuses
        /// that row and re-enables the buttons, so the form stays open. Only when every row is
        /// valid does it hide the form and call each row's Accept in list order, then the form's
        /// OnAccept.
        /// </summary>
        private void Accept_Click(object sender, EventArgs e)
        {
            EnableButtons(false);

            foreach (gfrmInputManyItem item in Items)
            {
                if (!item.Valid)
                {
                    Window.mBoxError(item.ItemLabel + " is required.");
                    item.RequestFocus();
                    EnableButtons(true);
                    return;
                }
            }

            Hide();

            foreach (gfrmInputManyItem item in Items)
            {
                item.Accept();
            }

            if (OnAccept != null)
                OnAccept();

            EnableButtons(true);

            // Must come after the callbacks, because Release nulls OnAccept and clears Items.
            Release();

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Turns validation off first so the focused row's validators do not run while the form
        /// closes. It is not turned back on, because the form ends here. Each row's Cancel runs
        /// before the form's OnCancel.
        /// </summary>
        private void Cancel_Click(object sender, EventArgs e)
        {
            InputValidation(false);
            EnableButtons(false);

            foreach (gfrmInputManyItem item in Items)
                item.Cancel();

            if (OnCancel != null)
                OnCancel();

            EnableButtons(true);
            Release();

            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// We don't know when dispose will be called.  This function will manually release the input items
        /// </summary>
        private void Release()
        {
            // Each row's Release drops its callbacks and controls. Then the rows are removed from
            // the panel and the list is emptied, so nothing from this Show remains attached to the
            // form.
            foreach (var item in Items)
                item.Release();

            llItems.Controls.Clear();
            Items.Clear();

            OnAccept = null;
            OnCancel = null;
        }

        /// <summary>
        /// Puts each row back to its DefaultValue and focuses a row. That row is the pending
        /// toFocus if one is set, otherwise the first row. The finally block turns validation back
        /// on even if a reset throws.
        /// </summary>
        private void Reset_Click(object sender, EventArgs e)
        {
            InputValidation(false);
            try
            {
                EnableButtons(false);

                foreach (gfrmInputManyItem item in Items)
                {
                    if (toFocus == null)
                        toFocus = item;
                    item.reset();
                }

                EnableButtons(true);
                if (toFocus != null)
                {
                    toFocus.RequestFocus();
                    toFocus = null;
                }
            }
            finally
            {
                InputValidation(true);
            }
        }

        /// <summary>
        /// Hides the base Show with new, so only calls made through a gfrmInputMany reference come
        /// here. It runs modally through ShowDialog.
        /// </summary>
        public new void Show()
        {
            bAutoAccept = GlobalInfo.Info.IsNotNo("AutoAccept", string.Empty, GlobalInfo.gblProgram);
            llItems.Controls.Clear();
            llItems.SuspendLayout();

            foreach (gfrmInputManyItem item in Items)
            {
                item.MoveNext += ItemEntered;
                llItems.AddControl(item.AsControl(), LinearLayoutPanel.LayoutModes.Percent, 100,
                                                                   LinearLayoutPanel.LayoutModes.SizeToContents, 0);
                // The first row becomes toFocus, and InputForm_Activated focuses it once the
                // dialog appears.
                if (toFocus == null)
                    toFocus = item;
            }

            llItems.ResumeLayout();
            llMain.RefreshLayout();

            this.EnableButtons(true);
            this.ShowDialog();
        }

        /// <summary>
        /// Takes over the scanner while this form is active by installing ScanEventHandler and
        /// starting a read. InputForm_Deactivated removes the handler and stops reading.
        /// </summary>
        private void InputForm_Activated(object sender, EventArgs e)
        {
            Scanning.MyEventHandler = this.ScanEventHandler;
            Scanning.StartRead();
            if (toFocus != null)
            {
                toFocus.RequestFocus();
                toFocus = null;
            }
        }
        private void InputForm_Deactivated(object sender, EventArgs e)
        {
            Scanning.MyEventHandler = null;
            Scanning.StopRead();
        }
        private void InputForm_Load(object sender, EventArgs e)
        {
            Window.GlobalFormSetup(this);
            gmdlMenus.AddContextMenu(this);
            // Assigned in Load, which runs before the first Activated event, so the handler is
            // already set when InputForm_Activated installs it.
            ScanEventHandler = HandleScan;
        }
        /// <summary>
        /// Lets gmdlScan.ValidateScan accept or reject the scan, possibly rewrite it, and report
        /// its type. An SSCC goes to the first empty Serial row. A scan starting with
        /// ControlChain.cStart is split into coded parts. Any other scan goes into the focused row,
        /// and focus moves to the next row. With rows A, B, C and focus on A, A gets the value and
        /// B is focused. With no row focused, the scan is dropped.
        /// </summary>
        internal override void ProcessInput(string sInput)
        {
            bool focused = false;
            bool accept = false;
            Scanning.ScanType fieldType = Scanning.ScanType.Unknown;
            string sLocal = sInput;
            if (!gmdlScan.ValidateScan(ref sLocal, ref fieldType))
                return;
            else
                sInput = sLocal;

            // Returns before the accept check, so an SSCC scan never accepts the form.
            if (fieldType == Scanning.ScanType.SSCC)
            {
                focused = SetItem(eFieldType.Serial, sInput);
                return;
            }
            if (sInput.StartsWith(ControlChain.cStart.ToString()))
            {
                //  Find function code
                string[] commands = GlobalInfo.Info.SplitScan(sInput);
                string s = string.Empty;
                //  Execute this until Enter control level
                for (int i = 0; i < commands.Length; i++)
                {
                    // SplitDirect fills s with the code the switch reads and may rewrite
                    // commands[i] by reference. The part as it stands after this call is what gets
                    // stored.
                    if (ControlChain.SplitDirect(0, ref commands[i], ref s))
                        switch (s)
                        {
                            case "S":  //  StockCode
                                focused = SetItem(eFieldType.StockCode, commands[i]);
                                break;
                            case "L":  //  Lot Number
                                focused = SetItem(eFieldType.Lot, commands[i]);
                                break;
                            case "I":  //  Serial number
                                focused = SetItem(eFieldType.Serial, commands[i]);
                                break;
                            case "B":  //  From Bin
                                focused = SetItem(eFieldType.Bin, commands[i]);
                                break;
                            case "1":  //  Plate unique barcode
                                focused = SetItem(eFieldType.Plate, commands[i]);
                                break;
                            case "Q":  //  Quantity  
                                focused = SetItem(eFieldType.Quantity, commands[i]);
                                break;
                            // Only records the request. Accepting waits until every part has been
                            // handled, so values later in the same scan are still stored first.
                            case "P":  //  Process
                                accept = true;
                                break;
                            case "W":  //  From Warehouse
                                focused = SetItem(eFieldType.Warehouse, commands[i]);
                                break;
                            case "J":  //  Warehouse Job                                      
                                focused = SetItem(eFieldType.Job, commands[i]);
                                break;
                            case "O":  //  SO                                      
                                focused = SetItem(eFieldType.SO, commands[i]);
                                break;
                            case "U":  //  PO 
                                focused = SetItem(eFieldType.PO, commands[i]);
                                break;
                            // Any unrecognised code goes to rows whose field type is Other.
                            default:
                                focused = SetItem(eFieldType.Other, commands[i]);
                                break;
                        }
                }
            }
            else
            {
                foreach (gfrmInputManyItem item in Items)
                {
                    if (focused)
                    {
                        item.RequestFocus();
                        break;
                    }
                    if (item.HasFocus)
                    {
                        item.ItemValue = sInput;
                        focused = true;
                    }
                }
            }
            // Accept_Click still checks every row, so a "P" part cannot close the form with a
            // required row empty.
            if (accept)
                Accept_Click(btnAccept, new EventArgs());
        }

        /// <summary>
        /// Fills the first row of the given field type whose value is empty, skipping rows that
        /// already have one. With two Lot rows, a scan with three "L" parts fills both rows, and
        /// the third part returns false and is not stored.
        /// </summary>
        private bool SetItem(eFieldType fieldType, string value)
        {
            foreach (gfrmInputManyItem item in Items)
            {
                if (item.FieldType == fieldType)
                {
                    if (string.IsNullOrEmpty(item.ItemValue))
                    {
                        item.ItemValue = value;
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
