namespace SelbeNo
{
    public partial class ltmUnitStatus : System.Windows.Forms.FormBase
    {
        //Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.WebBrowser1 = new System.Windows.Forms.WebBrowser();
            this.btnPost = new System.Windows.Forms.Button();
            this.tbReviewIC = new System.Windows.Forms.TextBox();
            this.Label4 = new System.Windows.Forms.Label();
            this.cMenuScanEntry = new System.Windows.Forms.MenuItem();
            this.imgSignal = new System.Windows.Forms.PictureBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.cMenuForm = new System.Windows.Forms.ContextMenu();
            this.btnReset = new System.Windows.Forms.Button();
            this.tbSerialNum = new System.Windows.Forms.TextBox();
            this.Label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // WebBrowser1
            // 
            this.WebBrowser1.Location = new System.Drawing.Point(3, 47);
            this.WebBrowser1.Name = "WebBrowser1";
            this.WebBrowser1.Size = new System.Drawing.Size(235, 190);
            this.WebBrowser1.TabIndex = 0;
            // 
            // btnPost
            // 
            this.btnPost.Location = new System.Drawing.Point(16, 241);
            this.btnPost.Name = "btnPost";
            this.btnPost.Size = new System.Drawing.Size(59, 23);
            this.btnPost.TabIndex = 2;
            this.btnPost.Text = GlobalInfo.Translation.Translate(R.gcShow);
            // 
            // tbReviewIC
            // 
            this.tbReviewIC.Location = new System.Drawing.Point(68, 3);
            this.tbReviewIC.Name = "tbReviewIC";
            this.tbReviewIC.Size = new System.Drawing.Size(111, 20);
            this.tbReviewIC.TabIndex = 0;
            // 
            // Label4
            // 
            this.Label4.Location = new System.Drawing.Point(14, 6);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(54, 20);
            this.Label4.TabIndex = 53;
            this.Label4.Text = GlobalInfo.Translation.Translate(R.gcIC) + " #";
            // 
            // cMenuScanEntry
            // 
            this.cMenuScanEntry.Text = GlobalInfo.Translation.Translate(R.gcScanEntry);
            // 
            // imgSignal
            // 
            this.imgSignal.Location = new System.Drawing.Point(221, 247);
            this.imgSignal.Name = "imgSignal";
            this.imgSignal.Size = new System.Drawing.Size(16, 16);
            this.imgSignal.TabIndex = 54;
            this.imgSignal.TabStop = false;
            // 
            // btnExit
            // 
            this.btnExit.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnExit.Location = new System.Drawing.Point(157, 241);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(58, 23);
            this.btnExit.TabIndex = 4;
            this.btnExit.Text = GlobalInfo.Translation.Translate(R.gcExit);
            // 
            // cMenuForm
            // 
            this.cMenuForm.MenuItems.Add(this.cMenuScanEntry);
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(87, 241);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(58, 23);
            this.btnReset.TabIndex = 3;
            this.btnReset.Text = GlobalInfo.Translation.Translate(R.gcReset);
            // 
            // tbSerialNum
            // 
            this.tbSerialNum.Location = new System.Drawing.Point(68, 25);
            this.tbSerialNum.Name = "tbSerialNum";
            this.tbSerialNum.Size = new System.Drawing.Size(111, 20);
            this.tbSerialNum.TabIndex = 1;
            // 
            // Label1
            // 
            this.Label1.Location = new System.Drawing.Point(14, 28);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(48, 16);
            this.Label1.TabIndex = 56;
            this.Label1.Text = GlobalInfo.Translation.Translate(R.gcSerial) + " #";
            // 
            // ltmUnitStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ContextMenu = this.cMenuForm;
            this.Controls.Add(this.tbSerialNum);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.WebBrowser1);
            this.Controls.Add(this.btnPost);
            this.Controls.Add(this.tbReviewIC);
            this.Controls.Add(this.Label4);
            this.Controls.Add(this.imgSignal);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnReset);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Menu = this.mainMenu1;
            this.Name = "ltmUnitStatus";
            this.Text = GlobalInfo.Translation.Translate("LTM Unit Status");
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.MainMenu mainMenu1;
        internal System.Windows.Forms.WebBrowser WebBrowser1;
        private System.Windows.Forms.Button withEventsField_btnPost;
        internal System.Windows.Forms.Button btnPost {
            get { return withEventsField_btnPost; }
            set {
                if (withEventsField_btnPost != null) {
                    withEventsField_btnPost.Click -= btnPost_Click;
                }
                withEventsField_btnPost = value;
                if (withEventsField_btnPost != null) {
                    withEventsField_btnPost.Click += btnPost_Click;
                }
            }
        }
        internal System.Windows.Forms.TextBox tbReviewIC;
        internal System.Windows.Forms.Label Label4;
        private System.Windows.Forms.MenuItem withEventsField_cMenuScanEntry;
        internal System.Windows.Forms.MenuItem cMenuScanEntry {
            get { return withEventsField_cMenuScanEntry; }
            set {
                if (withEventsField_cMenuScanEntry != null) {
                    withEventsField_cMenuScanEntry.Click -= cMenuScanEntry_Click;
                }
                withEventsField_cMenuScanEntry = value;
                if (withEventsField_cMenuScanEntry != null) {
                    withEventsField_cMenuScanEntry.Click += cMenuScanEntry_Click;
                }
            }
        }
        internal System.Windows.Forms.PictureBox imgSignal;
        internal System.Windows.Forms.Button btnExit;
        internal System.Windows.Forms.ContextMenu cMenuForm;
        private System.Windows.Forms.Button withEventsField_btnReset;
        internal System.Windows.Forms.Button btnReset {
            get { return withEventsField_btnReset; }
            set {
                if (withEventsField_btnReset != null) {
                    withEventsField_btnReset.Click -= btnReset_Click;
                }
                withEventsField_btnReset = value;
                if (withEventsField_btnReset != null) {
                    withEventsField_btnReset.Click += btnReset_Click;
                }
            }
        }
        internal System.Windows.Forms.TextBox tbSerialNum;
        internal System.Windows.Forms.Label Label1;
    }
}
