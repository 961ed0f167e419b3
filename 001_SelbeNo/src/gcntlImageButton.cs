/*
 * Draws a borderless image button with double buffering, or, when no Image is set, places a
 * standard Button over its whole area instead. Pressing the mouse marks it pushed and repaints the
 * image one pixel lower and to the right, with a border. Releasing the mouse repaints it and sets
 * the top-level form's DialogResult to this control's value. The fallback button's Click does the
 * same, then raises this control's Click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace SelbeNo
{
	internal class gcntlImageButton : System.Windows.Forms.Control
	{
		#region Controls

        /// <summary>
        /// Moving the Click handler from the old button to the new one keeps it attached to exactly
        /// one button.
        /// </summary>
        internal System.Windows.Forms.Button btnReturn
                {
                    get { return withEventsField_btnReturn; }
                    set
                    {
                        if (withEventsField_btnReturn != null)
                        {
                            withEventsField_btnReturn.Click -= btnReturn_Click;
                        }
                        withEventsField_btnReturn = value;
                        if (withEventsField_btnReturn != null)
                        {
                            withEventsField_btnReturn.Click += btnReturn_Click;
                        }
                    }
                }

        private System.Windows.Forms.Button withEventsField_btnReturn;

        #endregion
        private System.Drawing.Image image;
		private System.Windows.Forms.DialogResult dialogResult;
		private bool bPushed;
		/// <summary>
		/// Made on the first image paint at the client size of that moment, then reused.
		/// </summary>
		private Bitmap m_bmpOffscreen;

		#region Initialisation
		public gcntlImageButton()
		{
			bPushed = false;
			// The default size is 21 by 21 pixels.
			this.Size = new System.Drawing.Size(21, 21);
		}
		public Image Image
		{
			get
			{
				return image;
			}
			set
			{
				image = value;
			}
		}
        public virtual System.Windows.Forms.DialogResult DialogResult
                {
                    get { return dialogResult; }
                    set { dialogResult = value; }
                }

        #endregion
        #region Overrides
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            if (this.image == null)
            {
                // The fallback is built once, sized to the control at that paint and copying its
                // Text and Name; nothing else is drawn.
                if (this.btnReturn == null)
                {
                    this.btnReturn = new Button();
                    this.btnReturn.Location = new System.Drawing.Point(0, 0);
                    this.btnReturn.Size = new System.Drawing.Size(this.Width, this.Height);
                    this.btnReturn.Text = this.Text;
                    this.btnReturn.Name = this.Name;
                    this.Controls.Add(this.btnReturn);
                    Window.AddHoverHighlight(this.btnReturn);
                    this.btnReturn.Visible = true;
                }
                return;
            }
            if (this.m_bmpOffscreen == null)
                this.m_bmpOffscreen = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);

            //Use an offscreen graphic to do D/B to stop flickering
            Graphics grfx = Graphics.FromImage(this.m_bmpOffscreen);
            grfx.Clear(this.BackColor);

            //Fill the background
            Brush br;
            if (!(bPushed))
            {
                // Unpushed, the fill uses the parent's color so the button blends in; pushed, it
                // uses light gray.
                br = new System.Drawing.SolidBrush(this.Parent.BackColor);
            }
            else
            {
                br = new System.Drawing.SolidBrush(Color.LightGray);
            }

            try
            {
                grfx.FillRectangle(br, this.ClientRectangle);
            }
            finally
            {
                if (br != null)
                {
                    br.Dispose();
                }
            }

            //Centre the image within the client area
            int X;
            int Y;
            Rectangle Rct;
            // Example: a 16-pixel image in a 21-pixel control gives X = (21 - 16) / 2 = 2 by
            // integer division.
            X = (this.Width - image.Width) / 2;
            Y = (this.Height - image.Height) / 2;
            if (!bPushed)
            {
                Rct = new Rectangle(X, Y, image.Width, image.Height);
            }
            else
            {
                // Shifting by one pixel makes the pushed image look pressed in.
                Rct = new Rectangle(X + 1, Y + 1, image.Width, image.Height);
            }

            ImageAttributes transPNG = new ImageAttributes();
            // The image's top-left pixel color becomes transparent; with equal low and high keys,
            // only that exact color matches.
            transPNG.SetColorKey(BackgroundImageColor(image), BackgroundImageColor(image));

            grfx.DrawImage(image, Rct, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, transPNG);

            if (bPushed)
            {
                Rectangle r = this.ClientRectangle;
                // DrawRectangle covers Width + 1 pixels, so shrinking by one keeps the right and
                // bottom edges inside; a 21-pixel control gets a border over pixels 0 to 20.
                r.Width = r.Width - 1;
                r.Height = r.Height - 1;
                grfx.DrawRectangle(new System.Drawing.Pen(Color.Black), r);
            }

            //Transfer the offscreen graphic to the screen to do one blit
            e.Graphics.DrawImage(this.m_bmpOffscreen, 0, 0);
            //Let .Net to do its thing
            base.OnPaint(e);
        }

        /// <summary>
        /// Left empty because OnPaint fills the whole client area itself, so no erase happens
        /// before it.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            //do nothing
        }

        private System.Drawing.Color BackgroundImageColor(System.Drawing.Image image)
        {
            // Copies the image into a Bitmap so that GetPixel can read pixel (0, 0).
            Bitmap bmp = new Bitmap(image);
            return bmp.GetPixel(0, 0);
        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            //Mouse has been clicked on - make border visible and fill background
            bPushed = true;
            // Invalidate queues a repaint in the pushed state.
            this.Invalidate();
        }
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            bPushed = false;
            this.Invalidate();
            Form f = (Form)this.TopLevelControl;
            if (f != null)
            {
                // For a form shown with ShowDialog, a DialogResult other than None closes the
                // form.
                f.DialogResult = dialogResult;
            }
        }
        private void btnReturn_Click(object sender, System.EventArgs e)
        {
            Form f = (Form)this.TopLevelControl;
            if (f != null)
            {
                f.DialogResult = dialogResult;
            }
            // Raises this control's Click so its own subscribers hear clicks on the fallback
            // button.
            this.OnClick(e);
        }
        #endregion
        /// <summary>
        /// Scales the whole original into a new bitmap of newX by newY pixels.
        /// </summary>
        private static Bitmap resizeBitmap(Bitmap original, int newX, int newY)
        {
            Rectangle fromR = new Rectangle(0, 0, original.Width, original.Height);
            Rectangle toR = new Rectangle(0, 0, newX, newY);

            Bitmap newBM = new Bitmap(newX, newY);
            Graphics tempGraphic = Graphics.FromImage(newBM);
            tempGraphic.DrawImage(original, toR, fromR, GraphicsUnit.Pixel);
            return newBM;
        }
    }
}
