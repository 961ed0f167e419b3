/*
 * Runs a modal dialog that captures a drawn signature. Accept stays disabled until the pad reports
 * at least PointLimit (100) points. Accept then copies the pad's image into Image, clears the pad
 * and closes with OK; Cancel clears both and closes. IsEmpty, png, PNGasHexString and
 * SaveImageToFile all read the stored Image.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

namespace SelbeNo
{
    //This class is a self-contained dialog box to accept a signature
    class gfrmSignature : Form
    {
        public Bitmap Image { get; set; }
        public bool IsEmpty { get { return Image == null; } }
        /// <summary>
        /// Resets both the stored image and the drawing pad.
        /// </summary>
        public void Clear() 
        { 
            Image = null;
            signaturePad.Clear(true);
        }

        //Gets a the signature as a PNG-format Byte array
        public byte[] png()
        {
            // Image must already be set, for example by Accept.
            byte[] results = null;
            using (MemoryStream stream = new MemoryStream())
            {
                Image.Save(stream, ImageFormat.Png);
                results = stream.ToArray();
            }
            return results;
        }

        //Converts the PNG image to a hex string
        public string PNGasHexString()
        {
            // BitConverter writes byte pairs separated by dashes; removing the dashes leaves two
            // hex digits per byte, so bytes {0x0A, 0xFF} give "0AFF".
            return BitConverter.ToString(png()).Replace("-", "");
        }

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnAccept;
        private SignaturePad signaturePad;
        private System.Windows.Forms.LinearLayoutPanel llMain;
        private System.Windows.Forms.LinearLayoutPanel llCommands;

        private void InitializeComponent()
        {
            this.btnAccept = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.signaturePad = new SignaturePad();
            this.signaturePad.PointLimit = 100;
            this.llMain = new LinearLayoutPanel(System.Windows.Forms.Orientation.Vertical) { BackColor = GlobalInfo.gblBackColor };
            this.llCommands = new LinearLayoutPanel(System.Windows.Forms.Orientation.Horizontal) { BackColor = GlobalInfo.gblBackColor };
            this.SuspendLayout();

            //// Signature
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(238, 240);

            //// Buttons
            this.btnAccept.DialogResult = DialogResult.OK;
            this.btnAccept.Name = "btnContinue";
            this.btnAccept.Size = System.Drawing.Scaling.Scaled(new Size(100, 24));
            this.btnAccept.TabIndex = 1;
            this.btnAccept.Text = GlobalInfo.Translation.Translate(R.gcAccept);
            this.btnAccept.Enabled = false;
            this.btnAccept.Click += btnAccept_Click;

            this.btnCancel.Name = "btnClear";
            this.btnCancel.Size = System.Drawing.Scaling.Scaled(new Size(50, 24));
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = GlobalInfo.Translation.Translate(R.gcCancel);
            this.btnCancel.Click += btnCancel_Click;
            
            //// SignaturePad
            this.signaturePad.StrokeWidth = 3F;

            this.Name = "Signature";
            this.Text = GlobalInfo.Translation.Translate("Signature");

            // Main Panel
            var LMargin = this.btnAccept.Height;

            this.llCommands.Dock = DockStyle.Bottom;
            this.llCommands.LayoutMargin = new Padding(LMargin / 4);
            this.llCommands.AddControl(this.btnAccept, LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, this.btnAccept.Height);
            this.llCommands.AddControl(this.btnCancel, LinearLayoutPanel.LayoutModes.FillEvenly, 0, LinearLayoutPanel.LayoutModes.Fixed, this.btnAccept.Height);

            this.llMain.Dock = DockStyle.Fill;
            this.llMain.AddControl(this.signaturePad, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.FillEvenly, 0);
            this.llMain.AddControl(this.llCommands, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Fixed, this.llCommands.Height);
            this.Controls.Add(this.llMain);
            this.ResumeLayout(false);

            //initialize variables to default state
            this.Image = null;
            signaturePad.LimitCrossed += new System.ComponentModel.ListChangedEventHandler(PointLimitCrossed);
        }

        
        /// <summary>
        /// Throws InvalidOperationException when no signature was accepted.
        /// </summary>
        public void SaveImageToFile(string filePath, ImageFormat format)
        {
            if (Image != null)
                Image.Save(filePath, format);
            else
                throw new InvalidOperationException("No image to save.");
        }

        public gfrmSignature() 
        {
            //initialize components on the form
            InitializeComponent();
        }

        #region Private Methods

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Image = null;
            signaturePad.Clear(true);
            this.Close();				
        }

        private void btnAccept_Click(object sender, EventArgs e)
        {
            this.Image = signaturePad.GetImage();
            signaturePad.Clear(true);
            this.Close();
        }

        //Event - onChange of the signature box. 
        private void PointLimitCrossed(object sender,
            System.ComponentModel.ListChangedEventArgs e)
        {
            // The button follows the current count each time: NewIndex 99 disables Accept, and 100
            // enables it.
            btnAccept.Enabled = (e.NewIndex >= signaturePad.PointLimit);
        }
        #endregion

    }
}
