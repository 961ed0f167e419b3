/*
 * Looks up a load by number and shows the result as HTML in an embedded browser. One-time setup in
 * the Load handler creates the message control, the ltmCls service and a ControlChain over the
 * text box and buttons. A load number reaches Post by three paths: Enter in the text box through
 * HandleCR, the Show button, and scanned or menu-typed input through ProcessInput. Post validates
 * with SetInfo and calls ltm.ReviewLoad. On success it renders LTMLoad.xml through LoadXML; on
 * failure it hides the browser and reports the error.
 */
using System;
using System.Windows.Forms;

namespace SelbeNo
{
    public class ltmReviewLoad : FormBase
    {

        #region " Windows Form Designer generated code "

        public ltmReviewLoad() : base(GlobalInfo.gblProgram)
        {
            Load += ltmReviewLoad_Load;
            Activated += ltmReviewLoad_Activated;
            Deactivate += ltmReviewLoad_Deactivate;

            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        // Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components is not null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.PictureBox imgSignal;
        internal System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Button _btnReset;

        /// <summary>
        /// Each wrapping property moves its handler from the old control to the new one when
        /// replaced, so the assignments in InitializeComponent are what wire btnReset,
        /// cMenuScanEntry and btnPost to their handlers.
        /// </summary>
        internal System.Windows.Forms.Button btnReset
        {
            get
            {
                return _btnReset;
            }

            set
            {
                EventHandler value1 = btnReset_Click;
                if (_btnReset is not null)
                {
                    _btnReset.Click -= value1;
                }

                _btnReset = value;
                if (_btnReset is not null)
                {
                    _btnReset.Click += value1;
                }
            }
        }

        internal System.Windows.Forms.ContextMenu cMenuForm;
        private System.Windows.Forms.MenuItem _cMenuScanEntry;

        internal System.Windows.Forms.MenuItem cMenuScanEntry
        {
            get
            {
                return _cMenuScanEntry;
            }

            set
            {
                EventHandler value1 = cMenuScanEntry_Click;
                if (_cMenuScanEntry is not null)
                {
                    _cMenuScanEntry.Click -= value1;
                }

                _cMenuScanEntry = value;
                if (_cMenuScanEntry is not null)
                {
                    _cMenuScanEntry.Click += value1;
                }
            }
        }

        private System.Windows.Forms.Button _btnPost;

        internal System.Windows.Forms.Button btnPost
        {
            get
            {
                return _btnPost;
            }

            set
            {
                EventHandler value1 = btnPost_Click;
                if (_btnPost is not null)
                {
                    _btnPost.Click -= value1;
                }

                _btnPost = value;
                if (_btnPost is not null)
                {
                    _btnPost.Click += value1;
                }
            }
        }

        internal System.Windows.Forms.TextBox tbReviewLoad;
        internal System.Windows.Forms.Label Label4;

        internal System.Windows.Forms.WebBrowser WebBrowser1;

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            imgSignal = new System.Windows.Forms.PictureBox();
            btnExit = new System.Windows.Forms.Button();
            btnReset = new System.Windows.Forms.Button();
            cMenuForm = new System.Windows.Forms.ContextMenu();
            cMenuScanEntry = new System.Windows.Forms.MenuItem();
            btnPost = new System.Windows.Forms.Button();
            tbReviewLoad = new System.Windows.Forms.TextBox();
            Label4 = new System.Windows.Forms.Label();
            WebBrowser1 = new System.Windows.Forms.WebBrowser();
            SuspendLayout();
            // 
            // imgSignal
            // 
            imgSignal.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(219, 245));
            imgSignal.Name = "imgSignal";
            imgSignal.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(16, 16));
            imgSignal.TabIndex = 1;
            imgSignal.TabStop = false;
            // 
            // btnExit
            // 
            btnExit.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnExit.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(155, 242));
            btnExit.Name = "btnExit";
            btnExit.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(58, 23));
            btnExit.TabIndex = 44;
            btnExit.Text = GlobalInfo.Translation.Translate(R.gcExit);
            // 
            // btnReset
            // 
            btnReset.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(85, 242));
            btnReset.Name = "btnReset";
            btnReset.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(58, 23));
            btnReset.TabIndex = 43;
            btnReset.Text = GlobalInfo.Translation.Translate(R.gcReset);
            // 
            // cMenuForm
            // 
            cMenuForm.MenuItems.Add(cMenuScanEntry);
            // 
            // cMenuScanEntry
            // 
            cMenuScanEntry.Text = GlobalInfo.Translation.Translate(R.gcScanEntry);
            // 
            // btnPost
            // 
            btnPost.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(14, 242));
            btnPost.Name = "btnPost";
            btnPost.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(59, 23));
            btnPost.TabIndex = 42;
            btnPost.Text = GlobalInfo.Translation.Translate(R.gcShow);
            // 
            // tbReviewLoad
            // 
            tbReviewLoad.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(72, 3));
            tbReviewLoad.Name = "tbReviewLoad";
            tbReviewLoad.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(111, 20));
            tbReviewLoad.TabIndex = 45;
            // 
            // Label4
            // 
            Label4.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(12, 6));
            Label4.Name = "Label4";
            Label4.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(54, 20));
            Label4.TabIndex = 46;
            Label4.Text = GlobalInfo.Translation.Translate(R.gcLoad) + " #";
            // 
            // WebBrowser1
            // 
            WebBrowser1.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(3, 30));
            WebBrowser1.Name = "WebBrowser1";
            WebBrowser1.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(235, 207));
            WebBrowser1.TabIndex = 0;
            // 
            // ltmReviewLoad
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96.0f, 96.0f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoScroll = true;
            BackColor = System.Drawing.SystemColors.Window;
            ClientSize = new System.Drawing.Size(257, 285);
            ContextMenu = cMenuForm;
            Controls.Add(WebBrowser1);
            Controls.Add(imgSignal);
            Controls.Add(btnExit);
            Controls.Add(btnReset);
            Controls.Add(btnPost);
            Controls.Add(tbReviewLoad);
            Controls.Add(Label4);
            Name = "ltmReviewLoad";
            Text = GlobalInfo.Translation.Translate("LTM Review Load");
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Created in Load and handed to GlobalInfo.gblMessage on every activation, so the shared
        /// "Retrieving..." display appears on this form.
        /// </summary>
        private gcntlMsg msg;
        /// <summary>
        /// Guards the Load setup so the message control, ltm and the chain are built once per
        /// instance even if Load is raised again.
        /// </summary>
        private bool frmLoaded;

        private ControlChain _cChain;

        private ControlChain cChain
        {
            get
            {
                return _cChain;
            }

            // Subscribes HandleCR to the chain's CREvent, and assigning a new chain drops the
            // subscription on the old one.
            set
            {
                ControlChain.CREventEventHandler value1 = HandleCR;
                if (_cChain is not null)
                {
                    _cChain.CREvent -= value1;
                }

                _cChain = value;
                if (_cChain is not null)
                {
                    _cChain.CREvent += value1;
                }
            }
        }
        #region "Local Variables"

        private ltmCls ltm;
        private string sLoad;

        /// <summary>
        /// True while Post is running, so a second Post started meanwhile returns at once instead
        /// of issuing another ReviewLoad.
        /// </summary>
        private bool Posting;

        #endregion

        private void Clear()
        {
            tbReviewLoad.Text = string.Empty;
            tbReviewLoad.Focus();
        }

        private delegate string XMLString();

        private void LoadXML()
        {
            var myURI = new Uri("file://" + gmdlUtility.TransformXmlToHtml(gmdlMain.SystemDir + "LTMLoad.xml", "LTMLoad"));
            WebBrowser1.Url = myURI;
            WebBrowser1.Show();
        }

        private void DisplayError()
        {
            // Picks the most specific text: ReturnMessage first, then ErrorString, and the generic
            // message only when both are empty. Focus then returns to the text box for another
            // try.
            if (ltm.ReturnMessage.Length == 0)
            {
                if (ltm.ErrorString.Length == 0)
                {
                    Window.mBoxError("Unknown Error");
                }
                else
                {
                    Window.mBoxError(ltm.ErrorString);
                }
            }
            else
            {
                Window.mBoxError(ltm.ReturnMessage);
            }

            tbReviewLoad.Focus();
        }

        private bool SetInfo()
        {
            // Whitespace-only input trims to empty and is rejected, e.g. "  " gives sLoad "" and
            // the error. Otherwise sLoad holds the trimmed number that Post sends to ReviewLoad.
            sLoad = tbReviewLoad.Text.Trim();
            if (sLoad.Length == 0)
            {
                Window.mBoxError("Invalid Load #");
                tbReviewLoad.Focus();
                return false;
            }

            return true;
        }

        private void Post()
        {
            if (!SetInfo())
            {
                return;
            }

            if (!Posting)
            {
                // The finally block always hides the message and clears Posting, so an exception
                // from ReviewLoad or LoadXML leaves neither stuck.
                try
                {
                    Posting = true;
                    GlobalInfo.gblMessage.Message = "Retrieving...";
                    GlobalInfo.gblMessage.ShowMessage();
                    gmdlUtility.WriteDebug("ltmReviewLoad.Post", "Call Review Load");
                    var ret = ltm.ReviewLoad(sLoad);
                    gmdlUtility.WriteDebug("ltmReviewLoad.Post", "Review Load Returned");
                    if (ret)
                    {
                        gmdlUtility.WriteDebug("ltmReviewLoad.Post", "ret is True");
                        // The page is rendered before Clear empties the box, so the browser keeps
                        // showing the load just retrieved while the text box is ready for the next
                        // number.
                        LoadXML();
                        Clear();
                    }
                    else
                    {
                        gmdlUtility.WriteDebug("ltmReviewLoad.Post", "ret is False");
                        // Hiding the browser keeps the previous load's page from staying visible
                        // beside the new error.
                        WebBrowser1.Hide();
                        DisplayError();
                    }
                }
                finally
                {
                    GlobalInfo.gblMessage.HideMessage();
                    Posting = false;
                }
            }
        }

        private void btnPost_Click(object sender, EventArgs e)
        {
            Post();
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            Clear();
            WebBrowser1.Hide();
        }

        private void ltmReviewLoad_Activated(object sender, EventArgs e)
        {
            GlobalInfo.gblMessage.Msg = msg;
            NetworkStatus.Image = imgSignal;
            // The message and signal assignments above run on every activation. The reset below
            // runs only when arriving from a different form; when CurrentForm already matches, the
            // entry and page stay as they were.
            if (gmdlMain.CurrentForm == Name)
            {
                return;
            }

            gmdlMain.CurrentForm = Name;
            Clear();
            WebBrowser1.Hide();
        }

        private void ltmReviewLoad_Deactivate(object sender, EventArgs e)
        {
            NetworkStatus.Image = null;
        }

        private void ltmReviewLoad_Load(object sender, EventArgs e)
        {
            if (frmLoaded)
            {
                return;
            }

            frmLoaded = true;
            Window.GlobalFormSetup(this);
            msg = new gcntlMsg();
            msg.Visible = false;
            Controls.Add(msg);
            msg.Setup();
            ltm = new ltmCls();
            cChain = new ControlChain(this);
            cChain.AddTB(tbReviewLoad, eFieldType.Other);
            cChain.AddBTN(btnPost);
            cChain.AddBTN(btnReset);
            cChain.AddBTN(btnExit);
        }

        private void HandleCR(object sender, ref bool MoveFocus)
        {
            var ctrl = (Control)sender;
            var loopTo = ctrl.Name;
            // The null fallback makes a control without a name fall through the switch. Only the
            // load text box reacts: it posts and sets MoveFocus false, so focus stays on the box
            // instead of moving along the chain.
            switch (loopTo ?? "")
            {
                case "tbReviewLoad":
                    {
                        Post();
                        MoveFocus = false;
                        break;
                    }
            }
        }

        private void HandleFocus(object sender, EventArgs e)
        {
            cChain.Find(sender);
        }

        internal override void ProcessInput(string sInput)
        {
            // Scanned input is accepted only when the chain's current control is a text box. The
            // scan replaces that box's text and, for the load box, posts at once; otherwise focus
            // advances to the next control in the chain.
            if (cChain.IsTextBox)
            {
                cChain.Text = sInput;
                if (cChain.Name == "tbReviewLoad")
                {
                    Post();
                }
                else
                {
                    cChain.After().Focus();
                }
            }
            else
            {
                Window.mBoxError("Invalid Scan");
            }
        }

        private void cMenuScanEntry_Click(object sender, EventArgs e)
        {
            string doScan = null;
            doScan = My.MyProject.Forms.InputForm.GetInput("Enter Scan");
            // The length test runs on the untrimmed text, so input of only spaces passes, trims to
            // empty, and is then rejected by SetInfo when the load box is current.
            if (doScan.Length > 0)
            {
                ProcessInput(doScan.Trim());
            }
        }
    }
}
