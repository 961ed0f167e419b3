/*
 * A modal prompt that asks for a line of text, a password or a choice from a list, and returns the
 * trimmed text on OK or an empty string otherwise. GetPassword and GetInput set the caption and
 * masking, then pass to GetResponse, which shows the form; the options overload also fills and
 * shows the list box, copies a picked item into the text box, and can keep OK disabled until the
 * text matches an option. While the form is active, it takes over the shared scanner handler, so
 * each scan event dequeues one scan from GlobalInfo.gblScans into the text box. Pressing Enter in
 * the text box accepts the input when OK is enabled.
 */
using SelbeNo.myControls;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SelbeNo
{
    public class InputForm : Form
    {
        /// <summary>
        /// Set while ProcessScans runs, so HandleScan ignores scan events that arrive during it.
        /// </summary>
        protected bool ProcessingScans;
        /// <summary>
        /// Built in Load around HandleScan and installed as the scanner handler on each activation.
        /// </summary>
        protected System.EventHandler ScanEventHandler;
        // The handler that held the scanner before this form took it, given back when it leaves.
        private System.EventHandler PrevScanEventHandler;

        /// <summary>
        /// Preloaded into the text box by GetResponse. Only the two-argument GetInput sets it, and
        /// the value stays for later prompts on the same instance.
        /// </summary>
        private string DefaultInput;

        private System.ComponentModel.IContainer components;
        internal WeightButton btnTestWeight;
        internal TextBox tbTestWeight;
        internal Label lblInfo;
        internal ListBox lstInput;
        private TextBox _tbInput;
        internal Button btnOk;
        internal Button btnCancel;

        public string GetPassword(string Prompt)
        {
            Text = GlobalInfo.Translation.Translate("Password");
            tbInput.PasswordChar = '*';
            return GetResponse(Prompt);
        }

        public string GetInput(string Prompt)
        {
            Text = GlobalInfo.Translation.Translate("Input Required");
            // Clears any '*' mask left by an earlier GetPassword on this instance.
            tbInput.PasswordChar = '\0';
            return GetResponse(Prompt);
        }

        public string GetInput(string Prompt, string defaultInput)
        {
            DefaultInput = defaultInput;
            return GetInput(Prompt);
        }

        /// <summary>
        /// Shared by the text prompts. The list is hidden, so only the label, text box and buttons
        /// show.
        /// </summary>
        public string GetResponse(string Prompt)
        {
            this.BringToFront();

            lstInput.Visible = false;

            lblInfo.Text = Prompt;
            tbInput.Text = DefaultInput;

            if (!string.IsNullOrEmpty(tbInput.Text))
            {
                // Selecting the default lets the first keystroke replace it instead of appending
                // to it.
                tbInput.SelectAll();
            }
            this.Refresh();
            tbInput.Focus();

            // ShowDialog blocks until the OK or Cancel button (their DialogResult is set in
            // InitializeComponent) or Enter closes the form. Cancel, or closing the window,
            // returns empty, the same as an empty entry.
            if (this.ShowDialog() == DialogResult.OK)
            {
                return tbInput.Text.Trim();
            }

            return string.Empty;
        }

        /// <summary>
        /// Showing the weight button narrows the text box by its own height to make room, and
        /// hiding it widens the box back. For example, a width of 181 and height of 20 give 161,
        /// then 181 again. The width changes only when visibility actually flips, so setting the
        /// same value repeatedly does not keep shrinking the box.
        /// </summary>
        internal bool TestWeightVisible
        {
            get
            {
                return btnTestWeight.Visible;
            }

            set
            {
                if (btnTestWeight.Visible != value)
                {
                    if (value)
                    {
                        tbInput.Width -= tbInput.Height;
                    }
                    else
                    {
                        tbInput.Width += tbInput.Height;
                    }
                }
                btnTestWeight.Location = new System.Drawing.Point(tbInput.Right, tbInput.Location.Y + 1);
                btnTestWeight.Visible = value;
            }
        }

        public string GetInput(string Prompt, string defaultInput, List<string> Options, bool FromOptionsOnly)
        {
            // With no options, this is a plain text prompt.
            if (Options == null || Options.Count == 0)
            {
                return GetInput(Prompt, defaultInput);
            }

            this.BringToFront();

            lstInput.Visible = true;
            lstInput.Items.Clear();

            var Warehouses = new System.Collections.ArrayList();
            // Blank or whitespace-only options are left out of the list but stay in Options for
            // the OK check. For example, ["A", " ", "B"] shows A and B.
            foreach (string warehouse in Options)
            {
                if (!string.IsNullOrEmpty(warehouse.Trim()))
                {
                    Warehouses.Add(warehouse);
                }
            }
            lstInput.Items.AddRange(Warehouses.ToArray());

            lblInfo.Text = Prompt;
            // On a ListBox, setting Text selects the item with that text, if there is one.
            lstInput.Text = defaultInput;
            tbInput.Text = defaultInput;
            this.Refresh();

            // The list handler is added on every call and never removed, so reusing the same form
            // stacks it up.
            lstInput.SelectedIndexChanged += new EventHandler(LocalListBox_SelectedIndexChanged);
            System.EventHandler optionsCheck = null;
            if (FromOptionsOnly)
            {
                // OK is enabled only when the text exactly equals an option (case-sensitive), so
                // typing "a" against the options A and B keeps it disabled. Enter respects the
                // same state through tbInput_KeyPress.
                btnOk.Enabled = Options.Contains(tbInput.Text);
                optionsCheck = new System.EventHandler((s, e) => 
                    { btnOk.Enabled = Options.Contains(tbInput.Text); });
                tbInput.TextChanged += optionsCheck;
            }

            tbInput.Focus();
            bool accepted = this.ShowDialog() == DialogResult.OK;
            if (optionsCheck != null)
            {
                // Removing the check and re-enabling OK leaves the form usable for later prompts
                // that have no option restriction.
                tbInput.TextChanged -= optionsCheck;
                btnOk.Enabled = true;
            }
            if (accepted)
            {
                // Restores the text-only layout for the next prompt.
                tbInput.Visible = true;
                lstInput.Visible = false;
                return tbInput.Text.Trim();
            }

            tbInput.Visible = true;
            lstInput.Visible = false;
            return string.Empty;
        }

        /// <summary>
        /// A picked item is by construction a valid option, so OK is enabled outright. Setting the
        /// text also runs the options check first.
        /// </summary>
        void LocalListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            tbInput.Text = lstInput.Text;
            btnTestWeight.ProductName = tbInput.Text;
            btnOk.Enabled = true;
        }

        /// <summary>
        /// Wired to tbTestWeight's TextChanged in InitializeComponent, not to a click. It runs
        /// whenever that box changes and shows nothing while the box is empty.
        /// </summary>
        private void btnTestWeight_Click(object s, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(tbTestWeight.Text))
            {
                Window.mBox("Weight (pounds): " + tbTestWeight.Text + "\n\nRaw Data: " + btnTestWeight.DebugData);
            }
        }

        /// <summary>
        /// Takes at most one queued scan per call. The finally block clears the flag even if the
        /// dequeue throws, so later scans are not ignored.
        /// </summary>
        public virtual void ProcessScans()
        {
            ProcessingScans = true;

            try
            {
                if (GlobalInfo.gblScans.Count > 0)
                {
                    tbInput.Text = (string)GlobalInfo.gblScans.Dequeue();
                }
            }
            finally
            {
                ProcessingScans = false;
            }
        }

        private delegate void CallPost();
        /// <summary>
        /// Scan events may arrive off the UI thread. BeginInvoke queues ProcessScans on the UI
        /// thread without blocking the scanner's caller.
        /// </summary>
        internal void HandleScan(object sender, System.EventArgs e)
        {
            if (!ProcessingScans)
            {
                if (this.InvokeRequired)
                {
                    CallPost post = new CallPost(ProcessScans);
                    BeginInvoke(post);
                }
                else
                {
                    ProcessScans();
                }
            }
        }

        private void tbInput_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Carriage return or line feed accepts the input only when OK is enabled. Other keys,
            // and Enter while OK is disabled, reach the text box normally.
            if ((e.KeyChar == '\r') || (e.KeyChar == '\n'))
            {
                if (btnOk.Enabled)
                {
                    e.Handled = true;
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                    return;
                }
            }
            e.Handled = false;
        }

        public InputForm()
        {
            DefaultInput = string.Empty;
            
            this.Load += new EventHandler(InputForm_Load);
            this.Activated += new EventHandler(InputForm_Activated);
            this.Deactivate += new EventHandler(InputForm_Deactivated);
            this.InitializeComponent();
        }

        private void InputForm_Activated(object sender, EventArgs e)
        {
            // The scanner is bound on activate and handed back on deactivate, so only the active
            // input form gets scans; under Mono the form below gets no Activated to take it back.
            if (Scanning.MyEventHandler != ScanEventHandler) { PrevScanEventHandler = Scanning.MyEventHandler; }
            Scanning.MyEventHandler = ScanEventHandler;
            Scanning.StartRead();
            tbInput.Focus();
        }

        private void InputForm_Deactivated(object sender, EventArgs e)
        {
            Scanning.MyEventHandler = PrevScanEventHandler;
            // With no earlier handler to return the scanner to, reading stops.
            if (PrevScanEventHandler == null) { Scanning.StopRead(); }
        }

        private void InputForm_Load(object sender, EventArgs e)
        {
            Window.GlobalFormSetup(this);
            // Created in Load, which runs before the first Activated, so the handler exists before
            // activation installs it.
            ScanEventHandler = new EventHandler(HandleScan);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// WeightButton is built around tbTestWeight. Assigning tbInput through its property also
        /// attaches the Enter handling.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblInfo = new Label();
            this.tbInput = new TextBox();
            this.tbTestWeight = new TextBox();
            this.btnTestWeight = new WeightButton(this.tbTestWeight);
            this.lstInput = new ListBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new System.Drawing.Point(3, 32);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(234, 52);
            this.lblInfo.TabIndex = 4;
            this.lblInfo.Text = "Label1";
            this.lblInfo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // tbInput
            // 
            this.tbInput.Location = new System.Drawing.Point(30, 76);
            this.tbInput.Name = "tbInput";
            this.tbInput.Size = new System.Drawing.Size(181, 20);
            this.tbInput.TabIndex = 1;
            this.tbInput.Text = "TextBox1";
            // 
            // btnTestWeight
            // 
            this.btnTestWeight.Size = new System.Drawing.Size(20, 19);
            this.btnTestWeight.Location = new System.Drawing.Point(this.tbInput.Right, this.tbInput.Location.Y + 1);
            this.btnTestWeight.Visible = false;
            // 
            // tbTestWeight
            // 
            this.tbTestWeight.TextChanged += new System.EventHandler(this.btnTestWeight_Click);
            // 
            // lstInput
            // 
            this.lstInput.Location = new System.Drawing.Point(30, 98);
            this.lstInput.Name = "lstInput";
            this.lstInput.Size = new System.Drawing.Size(181, 80);
            this.lstInput.TabIndex = 2;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(30, 181);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(66, 24);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = GlobalInfo.Translation.Translate("OK");
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(145, 181);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(66, 24);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = GlobalInfo.Translation.Translate(R.gcCancel);
            // 
            // InputForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.tbInput);
            this.Controls.Add(this.btnTestWeight);
            this.Controls.Add(this.lstInput);
            this.Controls.Add(this.lblInfo);
            this.Name = "InputForm";
            Window.ScaleForm(this);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The setter moves the KeyPress handler from the old text box to the new one, so Enter
        /// handling follows whichever box is assigned.
        /// </summary>
        internal TextBox tbInput
        {
            get
            {
                return _tbInput;
            }

            set
            {
                if (_tbInput != null)
                {
                    _tbInput.KeyPress -= new KeyPressEventHandler(tbInput_KeyPress);
                }
                _tbInput = value;
                if (_tbInput != null)
                {
                    _tbInput.KeyPress += new KeyPressEventHandler(tbInput_KeyPress);
                }
            }
        }
    }
}
