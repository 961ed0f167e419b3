/*
 * Shows a fixed-size title window that either cycles a pie image or offers a Continue button,
 * depending on the static ContinueStatus flag set through ContinueButton. Layout work runs once,
 * on the first activation, through Initialize. Every activation then refreshes the title and picks
 * the mode. In pie mode, LoadNextPieImage shows one frame from GlobalInfo.PieImages and arms a 100
 * ms timer whose ticks call it again, and Deactivate stops the timer. Continue shows
 * gmdlMain.ReturnForm, if set, and hides the splash.
 */
using System;
using System.Windows.Forms;

namespace SelbeNo
{
    public class Splash : Form
    {

        /// <summary>
        /// Index of the next frame to show from GlobalInfo.PieImages; it wraps to 0 after the last
        /// frame, so between calls it stays within 0 to Count-1.
        /// </summary>
        private int PieImage;
        /// <summary>
        /// Static, so a value set through ContinueButton on any instance applies to every Splash,
        /// and it is read on each activation.
        /// </summary>
        private static bool ContinueStatus;
        /// <summary>
        /// True until Initialize finishes, so scaling and layout run once per instance rather than
        /// on every activation.
        /// </summary>
        private bool NeedToInit;

        public bool ContinueButton
        {
            set
            {
                ContinueStatus = value;
            }
        }

        #region " Windows Form Designer generated code "

        public Splash() : base()
        {
            NeedToInit = true;
            Load += gfrmSplash_Load;
            Deactivate += gfrmSplash_Deactivate;
            Activated += gfrmSplash_Activated;
            VisibleChanged += gfrmSplash_VisibleChanged;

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
        internal System.Windows.Forms.Label lbltitle;
        internal System.Windows.Forms.Label lblSyspro;
        internal System.Windows.Forms.Label lblReleased;
        internal System.Windows.Forms.Label lblDate;
        private System.Windows.Forms.Button _btnContinue;

        internal System.Windows.Forms.Button btnContinue
        {
            get
            {
                return _btnContinue;
            }

            // Detaches the click handler from the old button before attaching it to the new one,
            // so replacing the control never leaves the handler on two buttons or doubled on one.
            set
            {
                EventHandler value1 = btnContinue_Click;
                if (_btnContinue is not null)
                {
                    _btnContinue.Click -= value1;
                }

                _btnContinue = value;
                if (_btnContinue is not null)
                {
                    _btnContinue.Click += value1;
                }
            }
        }

        internal System.Windows.Forms.Label lblCopyright;
        internal System.Windows.Forms.Label lblVelnovia;
        internal System.Windows.Forms.PictureBox pbPie;
        private System.Windows.Forms.Timer _TimerPie;

        internal System.Windows.Forms.Timer TimerPie
        {
            get
            {
                return _TimerPie;
            }

            // Same rewiring as btnContinue: Tick moves from the old timer to the new one, so each
            // tick advances the animation exactly once.
            set
            {
                EventHandler value1 = TimerPie_Tick;
                if (_TimerPie is not null)
                {
                    _TimerPie.Tick -= value1;
                }

                _TimerPie = value;
                if (_TimerPie is not null)
                {
                    _TimerPie.Tick += value1;
                }
            }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Splash));
            lbltitle = new System.Windows.Forms.Label();
            lblSyspro = new System.Windows.Forms.Label();
            lblReleased = new System.Windows.Forms.Label();
            lblDate = new System.Windows.Forms.Label();
            btnContinue = new System.Windows.Forms.Button();
            lblCopyright = new System.Windows.Forms.Label();
            lblVelnovia = new System.Windows.Forms.Label();
            pbPie = new System.Windows.Forms.PictureBox();
            TimerPie = new System.Windows.Forms.Timer();
            SuspendLayout();
            // 
            // lbltitle
            // 
            lbltitle.Font = new System.Drawing.Font("Tahoma", 14.0f, System.Drawing.FontStyle.Bold);
            lbltitle.Location = new System.Drawing.Point(2, 11);
            lbltitle.Name = "lbltitle";
            lbltitle.Size = new System.Drawing.Size(237, 33);
            lbltitle.TabIndex = 8;
            lbltitle.Text = GlobalInfo.gblSystemName;
            lbltitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblSyspro
            // 
            lblSyspro.Font = new System.Drawing.Font("Tahoma", 14.0f, System.Drawing.FontStyle.Bold);
            lblSyspro.Location = new System.Drawing.Point(3, 35);
            lblSyspro.Name = "lblSyspro";
            lblSyspro.Size = new System.Drawing.Size(237, 29);
            lblSyspro.TabIndex = 7;
            lblSyspro.Text = "for SYSPRO";
            lblSyspro.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblReleased
            // 
            lblReleased.Font = new System.Drawing.Font("Tahoma", 14.0f, System.Drawing.FontStyle.Regular);
            lblReleased.Location = new System.Drawing.Point(2, 87);
            lblReleased.Name = "lblReleased";
            lblReleased.Size = new System.Drawing.Size(237, 28);
            lblReleased.TabIndex = 6;
            lblReleased.Text = "Released";
            lblReleased.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblDate
            // 
            lblDate.Font = new System.Drawing.Font("Tahoma", 14.0f, System.Drawing.FontStyle.Regular);
            lblDate.Location = new System.Drawing.Point(3, 115);
            lblDate.Name = "lblDate";
            lblDate.Size = new System.Drawing.Size(237, 28);
            lblDate.TabIndex = 5;
            lblDate.Text = "Jan 1, 2007";
            lblDate.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // btnContinue
            // 
            btnContinue.BackColor = System.Drawing.SystemColors.Control;
            btnContinue.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnContinue.Location = new System.Drawing.Point(70, 189);
            btnContinue.Name = "btnContinue";
            btnContinue.Size = new System.Drawing.Size(100, 24);
            btnContinue.TabIndex = 4;
            btnContinue.Text = "Continue";
            btnContinue.Visible = false;
            // 
            // lblCopyright
            // 
            lblCopyright.Location = new System.Drawing.Point(2, 228);
            lblCopyright.Name = "lblCopyright";
            lblCopyright.Size = new System.Drawing.Size(237, 14);
            lblCopyright.TabIndex = 3;
            lblCopyright.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblVelnovia
            // 
            lblVelnovia.Location = new System.Drawing.Point(2, 248);
            lblVelnovia.Name = "lblVelnovia";
            lblVelnovia.Size = new System.Drawing.Size(237, 14);
            lblVelnovia.TabIndex = 2;
            lblVelnovia.Text = "by Velnovia, Inc.";
            lblVelnovia.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pbPie
            // 
            pbPie.Location = new System.Drawing.Point(105, 155);
            pbPie.Name = "pbPie";
            pbPie.Size = new System.Drawing.Size(31, 25);
            pbPie.TabIndex = 1;
            pbPie.TabStop = false;
            // 
            // Splash
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96.0f, 96.0f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoScroll = true;
            BackColor = System.Drawing.SystemColors.Window;
            ClientSize = new System.Drawing.Size(240, 268);
            ControlBox = false;
            Controls.Add(pbPie);
            Controls.Add(lblVelnovia);
            Controls.Add(lblCopyright);
            Controls.Add(btnContinue);
            Controls.Add(lblDate);
            Controls.Add(lblReleased);
            Controls.Add(lblSyspro);
            Controls.Add(lbltitle);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Name = "Splash";
            ResumeLayout(false);
        }

        #endregion

        private void gfrmSplash_Activated(object sender, EventArgs e)
        {
            if (NeedToInit)
            {
                Initialize();
            }

            lbltitle.Text = GlobalInfo.gblSystemName;
            // With ContinueStatus set, the timer stops and the button replaces the pie. Otherwise
            // the animation resumes from the current PieImage frame, because Deactivate turned the
            // timer off.
            if (ContinueStatus)
            {
                btnContinue.Visible = true;
                pbPie.Visible = false;
                TimerPie.Enabled = false;
            }
            else
            {
                btnContinue.Visible = false;
                pbPie.Visible = true;
                LoadNextPieImage();
            }

            gmdlMain.CurrentForm = Name;
            Refresh();
        }

        /// <summary>
        /// Shown again as a dialog (Help > About), the splash is still an open form, which
        /// ShowDialog disables with the others; disabled, it would take no click or activation.
        /// </summary>
        private void gfrmSplash_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible) Enabled = true;
        }

        private void gfrmSplash_Deactivate(object sender, EventArgs e)
        {
            TimerPie.Enabled = false;
        }

        /// <summary>
        /// Needs GlobalInfo.PieImages to hold at least two images, since the picture box takes its
        /// size from Images[1]. It runs after GlobalFormSetup and ScaleForm, so the positions below
        /// use scaled coordinates.
        /// </summary>
        private void Initialize()
        {
            Window.GlobalFormSetup(this);
            lblDate.Text = "October 29, 2025";
            lbltitle.Text = GlobalInfo.gblSystemName;
            lblCopyright.Text = "Copyright (c) 2003-2025";
            Window.ScaleForm(this);
            pbPie.Height = GlobalInfo.PieImages.Images[1].Height;
            pbPie.Top = lblDate.Top + lblDate.Height + (lblCopyright.Top - lblDate.Top - lblDate.Height - pbPie.Height) / 2;
            pbPie.Width = GlobalInfo.PieImages.Images[1].Width;
            pbPie.Left = (Width - pbPie.Width) / 2;
            pbPie.SizeMode = PictureBoxSizeMode.StretchImage;
            // An exception from Window.Center is swallowed, so controls after the failing one stay
            // uncentered. NeedToInit is still cleared, so the layout is not retried.
            try
            {
                foreach (Control c in Controls)
                    Window.Center(c);
            }
            catch
            {
            }

            NeedToInit = false;
        }

        private void gfrmSplash_Load(object sender, EventArgs e)
        {
        }

        private void btnContinue_Click(object sender, EventArgs e)
        {
            if (gmdlMain.ReturnForm is not null)
            {
                gmdlMain.ReturnForm.Show();
            }

            // Lets pending window messages run before the splash hides.
            Application.DoEvents();
            Hide();
        }

        private void LoadNextPieImage()
        {
            pbPie.Image = GlobalInfo.PieImages.Images[PieImage];
            // Example: with 8 frames, showing frame 7 makes PieImage 8, which equals Count and
            // resets it to 0.
            PieImage = PieImage + 1;
            if (PieImage == GlobalInfo.PieImages.Images.Count)
            {
                PieImage = 0;
            }

            TimerPie.Interval = 100;
            TimerPie.Enabled = true;
        }

        private void TimerPie_Tick(object sender, EventArgs e)
        {
            LoadNextPieImage();
        }
    }
}
