/*
 * Shows the JPEG images in the data directory as a list with a preview, lets the user capture new
 * photos and remove entries from the list, and closes with OK or Cancel. On Load, SetupForm
 * replaces any previous ControlChain, which supplies the Accept and Cancel buttons, and loads the
 * images; Scale then lays out every control from the chain's post button size. A capture is
 * started by AddImage and its result arrives later through the static PictureTaken event, which
 * adds and selects the new picture. Accept only closes the form while gmdlMain.CurrentForm holds
 * this form's Name, which Activated sets.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO; // [cvt-HHPC-117]

namespace SelbeNo
{
    class gfrmImages : FormBase
    {
        internal Label lblHeader;
        internal Panel PanelInput;
        internal ListBox lstImages;
        internal Button AddImage;
        internal Button DelImage;
        internal PictureBox picImageView;

        internal List<ImageStore> Images = new List<ImageStore>();

        bool bMaximized;

        ControlChain withEventsField_cChain;
        /// <summary>
        /// The setter moves the Post, Reset and Close handlers from the old chain to the new one,
        /// so a replaced chain no longer calls into this form.
        /// </summary>
        ControlChain cChain
        {
            get { return withEventsField_cChain; }
            set
            {
                if (withEventsField_cChain != null)
                {
                    withEventsField_cChain.Post -= cChain_Post;
                    withEventsField_cChain.Reset -= cChain_Reset;
                    withEventsField_cChain.Close -= cChain_Close;
                }
                withEventsField_cChain = value;
                if (withEventsField_cChain != null)
                {
                    withEventsField_cChain.Post += cChain_Post;
                    withEventsField_cChain.Reset += cChain_Reset;
                    withEventsField_cChain.Close += cChain_Close;
                }
            }
        }

        /// <summary>
        /// Positions and sizes set here are only initial; Scale replaces most of them once the
        /// chain exists.
        /// </summary>
        private void InitializeComponent()
        {
        	this.lblHeader = new System.Windows.Forms.Label();
        	this.PanelInput = new System.Windows.Forms.Panel();
        	this.lstImages = new System.Windows.Forms.ListBox();
        	this.AddImage = new System.Windows.Forms.Button();
        	this.DelImage = new System.Windows.Forms.Button();
        	this.picImageView = new System.Windows.Forms.PictureBox();
        	this.SuspendLayout();
        	// 
        	// lblHeader
        	// 
        	this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
        	this.lblHeader.Location = new System.Drawing.Point(0, 11);
        	this.lblHeader.Name = "lblHeader";
        	this.lblHeader.Size = new System.Drawing.Size(240, 20);
        	this.lblHeader.TabIndex = 0;
        	this.lblHeader.Text = GlobalInfo.Status.BaseID;
        	this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        	// 
        	// PanelInput
        	// 
        	this.PanelInput.Controls.Add(this.lstImages);
        	this.PanelInput.Controls.Add(this.AddImage);
        	this.PanelInput.Controls.Add(this.DelImage);
        	this.PanelInput.BackColor = GlobalInfo.gblBackColor;
        	this.PanelInput.Location = new System.Drawing.Point(0, 25);
        	this.PanelInput.Name = "PanelInput";
        	this.PanelInput.Size = new System.Drawing.Size(230, 75);
        	this.PanelInput.TabIndex = 1;
        	// 
        	// picImageView
        	// 
        	this.picImageView.Location = new System.Drawing.Point(0, 113);
        	this.picImageView.Name = "picImageView";
        	this.picImageView.Size = new System.Drawing.Size(222, 87);
        	this.picImageView.TabIndex = 2;
        	this.picImageView.TabStop = false;
        	this.picImageView.BackColor = System.Drawing.Color.Gray;
        	this.picImageView.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        	// 
        	// lstImages
        	// 
        	this.lstImages.Location = new System.Drawing.Point(0, 0);
        	this.lstImages.Name = "Images";
        	this.lstImages.Size = new System.Drawing.Size(120, 82);
        	this.lstImages.TabIndex = 0;
        	// 
        	// AddImage
        	// 
        	this.AddImage.BackColor = System.Drawing.SystemColors.Control;
        	this.AddImage.Location = new System.Drawing.Point(126, 3);
        	this.AddImage.Name = "AddImage";
        	this.AddImage.Size = new System.Drawing.Size(75, 23);
        	this.AddImage.TabIndex = 1;
        	this.AddImage.Text = GlobalInfo.Translation.Translate(R.gcAdd);
        	// 
        	// DelImage
        	// 
        	this.DelImage.BackColor = System.Drawing.SystemColors.Control;
        	this.DelImage.Location = new System.Drawing.Point(126, 32);
        	this.DelImage.Name = "DelImage";
        	this.DelImage.Size = new System.Drawing.Size(75, 23);
        	this.DelImage.TabIndex = 2;
        	this.DelImage.Text = GlobalInfo.Translation.Translate("Delete");
        	// 
        	// gfrmImages
        	// 
        	this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
        	this.AutoScroll = true;
        	this.BackColor = System.Drawing.SystemColors.Window;
        	this.ClientSize = new System.Drawing.Size(240, 268);
        	this.ControlBox = false;
        	this.Controls.Add(this.lblHeader);
        	this.Controls.Add(this.PanelInput);
        	this.Controls.Add(this.picImageView);
        	this.Name = "gfrmImages";
        	this.Text = GlobalInfo.Translation.Translate("Images");
        	this.ResumeLayout(false);
        }

        void Clear()
        {
            cChain.FirstFocus();
            cChain.ForceFocus();
        }

        /// <summary>
        /// Any earlier chain and its panel are removed and disposed before a new one is built, so
        /// repeated calls do not stack panels; the images are loaded last.
        /// </summary>
        void SetupForm()
        {
            GlobalInfo.Options.ID = GlobalInfo.Status.ID;
            if (cChain != null)
            {
                Controls.Remove(cChain.MainPanel);
                cChain.Dispose();
                cChain = null;
            }
            cChain = new ControlChain(this);
            Controls.Add(cChain.CreateMainPanel(Window.Below(lblHeader)));
            cChain.PostButtonText = R.gcAccept;
            cChain.ExitButtonText = R.gcCancel;
            Controls.Add(cChain.AddButtons());
            cChain.SetupForm(gclsInfo.eProgram.eUnknown, -1, Window.Below(lblHeader));
            cChain.FirstFocus();
            cChain.ForceFocus();
            LoadImages(); // [cvt-HHPC-115]
        }

        /// <summary>
        /// A Post raised while another form is current is ignored.
        /// </summary>
        void cChain_Post()
        {
            if (gmdlMain.CurrentForm != Name)
            {
                return;
            }
            DialogResult = DialogResult.OK;
            Close(); // [cvt-HHPC-179] removed roll back, logic in calling form
        }
        void cChain_Reset()
        {
            Clear();
        }

        void cChain_Close()
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// A file that cannot be opened or decoded is skipped by the empty catch and left out of
        /// the list.
        /// </summary>
        void LoadImages()
        {
            lstImages.Items.Clear();

            string[] fileList = Directory.GetFiles(gmdlMain.DataDir, "*.jpg");
            foreach (string filename in fileList)
            {
                Image frmImage = null;
                try
                {
                    FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                    // The image is copied out of the stream-backed bitmap so the stored image does
                    // not depend on the stream, which is closed right after.
                    using (Bitmap loaded = new Bitmap(fs))
                        frmImage = new Bitmap(loaded);
                    fs.Close();
                    ImageStore img = new ImageStore(Path.GetFileName(filename), frmImage);
                    lstImages.Items.Add(img);
                }
                catch { }
            }
        }

        /// <summary>
        /// An event with an empty Path is ignored; otherwise the photo is added, selected and
        /// previewed, and any failure is shown as an error box.
        /// </summary>
        private void PictureTaken(System.Windows.Forms.Imaging.PictureTakenEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Path))
            {
                try
                {
                    ImageStore img = new ImageStore(Path.GetFileName(e.Path), e.Image);
                    int index = lstImages.Items.Add(img);
                    lstImages.SelectedIndex = index;
                    picImageView.Image = e.Image;
                }
                catch (Exception ex)
                {
                    Window.mBoxError(ex.Message);
                }
            }
        }

        /// <summary>
        /// Nothing is returned here; the captured photo comes back through PictureTaken.
        /// </summary>
        void AddImage_Click(System.Object sender, System.EventArgs e)
        {
             System.Windows.Forms.Imaging.GetPhotoImage(gmdlMain.DataDir);
        }

        /// <summary>
        /// Only the list entry is removed; the .jpg stays in DataDir, so LoadImages lists it again
        /// the next time the form is set up.
        /// </summary>
        void DelImage_Click(System.Object sender, System.EventArgs e)
        {
        	if (lstImages.SelectedItem != null)
        	{
        		lstImages.Items.Remove(lstImages.SelectedItem);
        		picImageView.Image = null;
        	}
        	
        }

        void lstImages_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            // SelectedItem is null when the selection is cleared, and the preview then keeps its
            // current image.
            if (lstImages.SelectedItem != null)
            {
                ImageStore img = (ImageStore)lstImages.SelectedItem;
                picImageView.Image = img.Image;
            }
        }

		void gfrmImages_Activated(System.Object sender, System.EventArgs e)
		{
		    gmdlMain.CurrentForm = Name;
		}

		/// <summary>
		/// SetupForm must run before Scale, because Scale does nothing while cChain is null.
		/// </summary>
		void gfrmImages_Load(System.Object sender, System.EventArgs e)
		{
		    Window.GlobalFormSetup(this);
		    SetupForm();
		    Scale();
		    bMaximized = Window.Restore(this);
		}

		void gfrmImages_Resize(System.Object sender, System.EventArgs e)
		{
		    Scale();
		    // bMaximized is passed by reference so the saved window state stays in step with this
		    // form's flag.
		    Window.Save(this, ref bMaximized);
		}

        
		/// <summary>
		/// All sizes derive from the post button: margin is half its height, the input panel is ten
		/// margins tall, and the preview fills the space between the input panel and the button
		/// panel.
		/// </summary>
		void Scale()
		{
            if (cChain != null)
            {
                Size calcsize = cChain.PostButton.Size;
                Font f = cChain.PostButton.Font;
                int margin = calcsize.Height / 2;
                AddImage.Size = calcsize;
                AddImage.Font = f;
                DelImage.Size = calcsize;
                DelImage.Font = f;
                lstImages.Font = f;
                picImageView.Font = f;
                lblHeader.Font = f;
                lblHeader.Height = calcsize.Height;
                Window.Top(lblHeader);
                PanelInput.Location = new Point(0, lblHeader.Bottom);
                PanelInput.Size = new Size(ClientRectangle.Width, margin * 10);
                // Example: a 75x24 post button gives margin 12 and a 120-high panel; at width 240
                // the list is 240 - 75 - 36 = 129 wide at x 12, with the buttons at x 153. When
                // the result is 0 or less, the list and buttons keep their previous places.
                int buttonwidth = PanelInput.ClientSize.Width - calcsize.Width - 3 * margin;
                if (buttonwidth > 0)
                {
                    lstImages.Location = new Point(margin, 0);
                    lstImages.Size = new Size(buttonwidth, PanelInput.ClientSize.Height);
                    AddImage.Location = new Point(buttonwidth + margin * 2, lstImages.Top + margin);
                    DelImage.Location = new Point(buttonwidth + margin * 2, AddImage.Bottom + margin);
                }
                Window.Bottom(cChain.PanelBtns);
                Window.Center(cChain.PanelBtns);
                cChain.PanelBtns.Left = PanelInput.Left;
                cChain.PanelBtns.Width = PanelInput.Width;
                Window.HDistributeWithWidthAdj(cChain.PanelBtns.Controls, cChain.PanelBtns.Width);
                picImageView.Location = new Point(margin, PanelInput.Bottom + margin);
                int h = cChain.PanelBtns.Top - picImageView.Top - margin;
                int w = ClientRectangle.Width - margin * 2;
                // A very small window would give a negative size, so each dimension is held at 1.
                if (h < 0)
                    h = 1;
                if (w < 0)
                    w = 1;
                picImageView.Size = new Size(w, h);
            }
        }

        /// <summary>
        /// Control handlers are attached after InitializeComponent because the controls do not
        /// exist before it.
        /// </summary>
        public gfrmImages(gclsInfo.eProgram program)
            : base(program)
        {
        	// [cvt-HHPC-196] moved this code from form code to enable code driven form rendering without a display
        	this.Load += new System.EventHandler(this.gfrmImages_Load);
        	this.Activated += new System.EventHandler(this.gfrmImages_Activated);
        	this.InitializeComponent();
        	this.Resize += new System.EventHandler(this.gfrmImages_Resize);
        	this.AddImage.Click += new System.EventHandler(this.AddImage_Click);
        	this.DelImage.Click += new System.EventHandler(this.DelImage_Click);
        	this.lstImages.SelectedIndexChanged += new System.EventHandler(this.lstImages_SelectedIndexChanged);
            // Subscribes to a static event; the handler is removed when the form is disposed.
            System.Windows.Forms.Imaging.PictureTaken += PictureTaken;
            this.Disposed += new System.EventHandler(this.gfrmImages_Disposed);
        }

        /// <summary>
        /// Without this, the static event would keep the disposed form reachable and still call
        /// PictureTaken on it.
        /// </summary>
        private void gfrmImages_Disposed(System.Object sender, System.EventArgs e)
        {
            System.Windows.Forms.Imaging.PictureTaken -= PictureTaken;
        }

        /// <summary>
        /// Pairs a file name with its image; the ListBox shows Name through ToString.
        /// </summary>
        internal class ImageStore
        {
            public Image Image;
            public string Name;

            // required by ListBox for display
            public override string ToString()
            {
                return Name;
            }

            public ImageStore(string name, Image image)
            {
                Name = name;
                Image = image;
            }
        }
    }
}
