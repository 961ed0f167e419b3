/*
 * Draws one signature page onto a form: it loads fixed icon and background images, keeps two point
 * arrays of MyHelper.MAX_CAPTURE_POINTS entries, and plots stored points as one-pixel dots.
 * TreatCommFormCommand reacts to a save flag and update sequence from an IxOut state object by
 * repainting the background, the note box and the points, and by resetting counters on close.
 * TreatCaptureSignatureTabCommand replots the points for sequence 3. A point counts as present
 * only while its X coordinate is nonzero, and the owner should call Dispose to release the pens
 * and images.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace Intermec.DataCollection2
{
    public class SignatureScenario : IDisposable
    {
        /// <summary>
        /// 400 by 240 pixels, copied into boxArea, whose location stays at 0,0 for BoxAreaContains.
        /// </summary>
        private Size sigBoundaries;
        private Color myPenColor;
        private Color myErasColor;
        private Rectangle boxArea;
        /// <summary>
        /// Rectangle at 10,200, sized 220 by 25. The comment icon is drawn just left of it, and the
        /// starting ypoint of 223 is its bottom edge minus 2.
        /// </summary>
        private Rectangle textbox;
        private Point myPoint;
        private Point startPoint;
        private Point lastPoint;
        private Point nextPoint;
        private Graphics buttonArea;
        private Pen myPen;
        private Pen erase;
        private Image oriBackgroundImage;
        private Image commentIcon;
        private Image myNextPicture;
        private Image myPreviousPicture;
        private Image myCancelPic;
        private Boolean IsCaptureSignature;
        /// <summary>
        /// Both arrays are filled with objects up front and cleared in place by
        /// ClearPointDataArray. The redraw code counts entries with a nonzero Point_X and plots
        /// that many from the start, so points must be packed at the front.
        /// </summary>
        private SignaturePoints[] oldPoints;
        private SignaturePoints[] cmdPoints;
        private Boolean waitForPoints;
        private int numOfOldPoints;
        private int numOfnewPoints;
        private int xpoint;
        private int ypoint;
        private Label SignatureDateLabel;
        private TextBox noteBox = new TextBox();

        /// <summary>
        /// tmpSigIndex 0 to 3 picks the background file. Any other value leaves the file name
        /// empty, so loading it throws and the constructor fails.
        /// </summary>
        public SignatureScenario(int tmpSigIndex)
        {
            sigBoundaries = new Size(400, 240);
            boxArea.Size = sigBoundaries;
            textbox.Size = new System.Drawing.Size(220, 25);
            textbox.Location = new System.Drawing.Point(10, 200);
            myPenColor = Color.Red;
            myErasColor = Color.White;
            myPen = new Pen(myPenColor, 1);
            erase = new Pen(myErasColor, 1); // for eraser
            // The four icons are loaded from fixed files; a missing file throws out of the
            // constructor.
            myCancelPic = new Bitmap(Image.FromFile("\\My Documents\\If_Cancel.bmp"));
            commentIcon = new Bitmap(Image.FromFile("\\My Documents\\PinkComment.bmp"));
            myNextPicture = new Bitmap(Image.FromFile("\\My Documents\\If_Forward.bmp"));
            myPreviousPicture = new Bitmap(Image.FromFile("\\My Documents\\If_Back.bmp"));
            IsCaptureSignature = false;
            xpoint = 0;
            ypoint = 0;
            numOfOldPoints = 0;
            numOfnewPoints = 0;
            waitForPoints = false;
            oldPoints = new SignaturePoints[MyHelper.MAX_CAPTURE_POINTS];
            for (int ind = 0; ind < MyHelper.MAX_CAPTURE_POINTS; ind++)
            {
                oldPoints[ind] = new SignaturePoints();
            }
            cmdPoints = new SignaturePoints[MyHelper.MAX_CAPTURE_POINTS];
            for (int ind = 0; ind < MyHelper.MAX_CAPTURE_POINTS; ind++)
            {
                cmdPoints[ind] = new SignaturePoints();
            }
            SignatureDateLabel = new Label();
            SignatureDateLabel.Location = new System.Drawing.Point(20, 10);
            SignatureDateLabel.Text = DateTime.Now.ToString("f");
            // Width is estimated at 10 pixels per character plus 2, so a 20-character date text
            // gives 202.
            SignatureDateLabel.Width = 2 + SignatureDateLabel.Text.Length * 10;
            SignatureDateLabel.BackColor = System.Drawing.Color.Transparent;
            SignatureDateLabel.ForeColor = System.Drawing.Color.Blue;
            SignatureDateLabel.Font = new Font("Arial", 9, FontStyle.Italic);
            // Get the back ground image size to delete the faint strongline by own
            string oriBackgroundImageFile = "";
            switch (tmpSigIndex)
            {
            case 0:
                oriBackgroundImageFile = "\\My Documents\\Image\\background.jpg";
                break;
            case 1:
                oriBackgroundImageFile = "\\My Documents\\Image\\2.jpg";
                break;
            case 2:
                oriBackgroundImageFile = "\\My Documents\\Image\\3.jpg";
                break;
            case 3:
                oriBackgroundImageFile = "\\My Documents\\Image\\4.jpg";
                break;
            }
            oriBackgroundImage = new Bitmap(Image.FromFile(oriBackgroundImageFile));
        }

        /// <summary>
        /// Releases the two pens and the five images; the finalizer calls this as well.
        /// </summary>
        public void Dispose()
        {
            myPen.Dispose();
            erase.Dispose();
            if (myCancelPic != null) myCancelPic.Dispose();
            if (commentIcon != null) commentIcon.Dispose();
            if (myNextPicture != null) myNextPicture.Dispose();
            if (myPreviousPicture != null) myPreviousPicture.Dispose();
            if (oriBackgroundImage != null) oriBackgroundImage.Dispose();
            GC.SuppressFinalize(this);
        }

        ~SignatureScenario()
        {
            Dispose();
        }

        /// <summary>
        /// saveFlag selects the screen action and updateSequence the step. Sequence 2 starts a
        /// page, and sequence 20 handles a finished page together with the overflow, auto, suspend
        /// and close flags on myIxOut.
        /// </summary>
        public void TreatCommFormCommand(int saveFlag,int updateSequence,IxOut myIxOut,Graphics myGraphics,Form mySender)
        {
            switch(saveFlag)
            {
                case 1:
                    if (updateSequence == 2)
                    {
                        if (!IsCaptureSignature)
                        {
                            ClearPointDataArray();
                            mySender.BackColor = Color.White;
                            // Add the background image 
                            myGraphics.DrawImage(oriBackgroundImage, 0, 0, mySender.Width, mySender.Height);
                            ReDrawNoteArea(myIxOut, myGraphics, mySender);
                            SignatureDateLabel.Text = DateTime.Now.ToString("f");
                            xpoint = 20;
                            // 223 is the text box top of 200 plus its height of 25, minus 2.
                            ypoint = 200+25-2;
                        }
                    }
                    if (updateSequence == 20)
                    {	// One page has received totally (inclding the “enable” point)
                        // or not. So this is the “display-data” update.

                        if ((IsCaptureSignature)&&(myIxOut.bl_pic))
                        {	// Display comment area's Next Icon
                            mySender.BackColor = Color.White;
                            // Add the background image 
                            myGraphics.DrawImage(oriBackgroundImage, 0, 0, mySender.Width, mySender.Height);
                            ReDrawNoteArea(myIxOut,myGraphics,mySender);
                            myGraphics.DrawImage(myNextPicture,new Point(200,300));
                            SignatureDateLabel.Text = DateTime.Now.ToString("f");
                            ClearPointDataArray();
                            IsCaptureSignature = false;
                        }

                        if (myIxOut.DS_overflow)
                        {
                            myIxOut.DS_overflow = false; //Clear the overflow flag.
                        }

                        if (myIxOut.DS_auto)
                        { // datas are comming from reading auto.
                            mySender.BackColor = Color.White;
                            // Add the background image 
                            myGraphics.DrawImage(oriBackgroundImage, 0, 0, mySender.Width, mySender.Height);
                            ReDrawNoteArea(myIxOut,myGraphics,mySender);
                            SignatureDateLabel.Text = DateTime.Now.ToString("f");

                            if (!IsCaptureSignature)
                            {
                                xpoint = 20;
                                ypoint = 200+25-2;
                            }
                            // Example: pop_PreSend 9 gives numOfOldPoints 10, which bounds the
                            // oldPoints loop in ReDrawSignatureArea; the check below skips the
                            // redraw when the count is not positive.
                            numOfOldPoints = myIxOut.pop_PreSend + 1;
                            if (numOfOldPoints > 0)
                            {
                                ReDrawSignatureArea(myIxOut,myGraphics);
                            }
                        }

                        // Deal with suspend point begin
                        if (myIxOut.DS_suspend)
                        {
                            myIxOut.DS_suspend = false;
                        }
                        // deal with suspend point end
                    }
                    // CLOSE IMMEDIATELY WITHOUT REMEMBER WHERE YOU WERE.
                    if (((saveFlag==1)||(saveFlag==16)||(saveFlag==17))&&myIxOut.DS_close)
                    {
                        // Inside case 1 the saveFlag test is already met, so DS_close alone
                        // decides: the page is marked finished, the push and pop counters are
                        // zeroed and the points are cleared.
                        myIxOut.Finished = true;
                        myIxOut.waitingDisable = false;
                        ClearPointDataArray();
                        myIxOut.pop_Count = 0;
                        myIxOut.push_Count = 0;
                        mySender.BackColor = Color.White; //Reset Client form back.
                        Point ClosePoint = new Point(mySender.Width / 2, mySender.Height - 40);
                        Label mLabel = new Label();
                        mLabel.Location = ClosePoint;
                        mLabel.Text = "Generating...";
                        mLabel.Width = 2 + mLabel.Text.Length * 10;
                        mLabel.BackColor = System.Drawing.Color.Transparent;
                        mLabel.ForeColor = System.Drawing.Color.Green;
                        mLabel.Font = new Font("Arial",12,FontStyle.Regular|FontStyle.Italic);
                        mLabel.SizeChanged += new EventHandler(this.SignLoad);
                    }
                    // DS_close is cleared on every pass through case 1, whether or not it was
                    // acted on.
                    myIxOut.DS_close = false;
                    break;

                // Entering this tab at sequence 2 refreshes the date label and draws the comment
                // icon at 10,131 and beside the note text box.
                case 16:	// user choiced "Capture Signature" Tab
                    if (updateSequence == 2)
                    {	// Enter the function's initial
                        mySender.BackColor = Color.White; //Reset Client form back.
                        SignatureDateLabel.Text = DateTime.Now.ToString("f");
                        myGraphics.DrawImage(commentIcon,new Point(10,121+10));
                        myGraphics.DrawImage(commentIcon,new Point(textbox.X-commentIcon.Width,textbox.Y));
                    }
                    break;

                // Same drawing as case 16 but without refreshing the date label.
                case 17:	// user choiced "Capture Signature" Tab
                    if (updateSequence == 2)
                    {	// Enter the function's initial
                        mySender.BackColor = Color.White; //Reset Client form back.
                        myGraphics.DrawImage(commentIcon,new Point(10,121+10));
                        myGraphics.DrawImage(commentIcon,new Point(textbox.X-commentIcon.Width,textbox.Y));
                    }
                    break;
            }
        }

        /// <summary>
        /// boxArea sits at 0,0, so this tests 0 &lt;= X &lt; 400 and 0 &lt;= Y &lt; 240.
        /// </summary>
        public Boolean BoxAreaContains(Point myPoint)
        {
            return boxArea.Contains(myPoint);
        }
        private void SignLoad(System.Object mySendObj, System.EventArgs myEventArgs)
        {
        }
        /// <summary>
        /// Resets the plot position and the old-point count, and zeroes every entry of both arrays
        /// while keeping the objects themselves.
        /// </summary>
        public void ClearPointDataArray()
        {
            xpoint=0;
            ypoint=0;
            numOfOldPoints=0;
            for (int ind=0;ind<MyHelper.MAX_CAPTURE_POINTS;ind++)
            {
                oldPoints[ind].Point_X=0;
                oldPoints[ind].Point_Y=0;
                oldPoints[ind].sequence=0;
                cmdPoints[ind].Point_X=0;
                cmdPoints[ind].Point_Y=0;
                cmdPoints[ind].sequence=0;
            }
        }

        /// <summary>
        /// Centres graf1 inside the signature area: the X offset is marginSigareaX + (widthSigarea
        /// - graf1.width) / 2, for example 10 + (300 - 200) / 2 = 60. Points come from the first
        /// non-empty source in the order cmdPoints, graf1.signData, oldPoints, and each is drawn as
        /// a line from the point to itself, which makes a single dot.
        /// </summary>
        private void ReDrawSignatureArea(IxOut myIxOut, Graphics myGraphics)
        {
            // Re draw the signature graph with received points
            int XposGraf1 = MyHelper.marginSigareaX + (MyHelper.widthSigarea - myIxOut.graf1.width) / 2; //define x Position in insgrafBuffer object
            int YposGraf1 = MyHelper.marginSigareaY + (MyHelper.heightSigarea - myIxOut.graf1.height) / 2; //define y Position in insgrafBuffer object

            int ind_1 = 0;
            foreach (SignaturePoints tmp_point in oldPoints)
            {
                if (tmp_point.Point_X != 0)
                {
                    ind_1++;
                }
            }
            int ind_2 = 0;
            foreach (SignaturePoints tmp_point in cmdPoints)
            {
                if (tmp_point.Point_X != 0)
                {
                    ind_2++;
                }
            }
            int ind_3 = 0;
            foreach (SignaturePoints tmp_point in myIxOut.graf1.signData)
            {
                if (tmp_point.Point_X != 0)
                {
                    ind_3++;
                }
            }
            if (ind_2 != 0)
            {
                for (int ind = 0; ind < ind_2; ind++)
                {
                    xpoint = cmdPoints[ind].Point_X;
                    ypoint = cmdPoints[ind].Point_Y;
                    myGraphics.DrawLine(myPen, xpoint + XposGraf1, ypoint + YposGraf1, xpoint + XposGraf1, ypoint + YposGraf1);
                }
            }
            else if (ind_3 != 0)
            {
                for (int ind = 0; ind < ind_3; ind++)
                {
                    xpoint = myIxOut.graf1.signData[ind].Point_X;
                    ypoint = myIxOut.graf1.signData[ind].Point_Y;
                    myGraphics.DrawLine(myPen, xpoint + XposGraf1, ypoint + YposGraf1, xpoint + XposGraf1, ypoint + YposGraf1);
                }
            }
            else if (ind_1 != 0)
            {
                // Only this source uses numOfOldPoints as the loop bound and skips zero entries
                // within it.
                for (int ind = 0; ind < numOfOldPoints; ind++)
                {
                    if (oldPoints[ind].Point_X != 0)
                    {
                        xpoint = oldPoints[ind].Point_X;
                        ypoint = oldPoints[ind].Point_Y;
                        myGraphics.DrawLine(myPen, xpoint + XposGraf1, ypoint + YposGraf1, xpoint + XposGraf1, ypoint + YposGraf1);
                    }
                }											
            }
        }

        /// <summary>
        /// Adds the note TextBox to the form when notes are enabled, recreating it if it has been
        /// disposed; the Contains check keeps it from being added twice.
        /// </summary>
        private void ReDrawNoteArea(IxOut myIxOut,Graphics myGraphics,Form mySender)
        {
            if (myIxOut.SignatureNoteEnable)
            {
                if (noteBox.IsDisposed) noteBox = new TextBox();
                if (!mySender.Controls.Contains(noteBox)) mySender.Controls.Add(noteBox);
            }
        }

        /// <summary>
        /// Handles only sequence 3: the points are replotted with no offset, using the same source
        /// priority as ReDrawSignatureArea, on a Graphics created from the form at each call.
        /// </summary>
        public void TreatCaptureSignatureTabCommand(int updateSequence, IxOut myIxOut, Form mySender)
        {
            Graphics myGraphics;
            int XposGraf;
            int YposGraf;

            switch (updateSequence)
            {
                case 3:	// received CaptureData + InsBox.SCAN flag
                    // Re draw the signature graph with received points
                    XposGraf = 0;
                    YposGraf = 0;
                    int ind;
                    int ind_1 = 0;
                    foreach (SignaturePoints tmp_point in oldPoints)
                    {
                        if (tmp_point.Point_X != 0)
                        {
                            ind_1++;
                        }
                    }
                    int ind_2 = 0;
                    foreach (SignaturePoints tmp_point in cmdPoints)
                    {
                        if (tmp_point.Point_X != 0)
                        {
                            ind_2++;
                        }
                    }
                    int ind_3 = 0;
                    foreach (SignaturePoints tmp_point in myIxOut.graf1.signData)
                    {
                        if (tmp_point.Point_X != 0)
                        {
                            ind_3++;
                        }
                    }
                    myGraphics = mySender.CreateGraphics();
                    if (ind_2 != 0)
                    {
                        for (ind = 0; ind < ind_2; ind++)
                        {
                            xpoint = cmdPoints[ind].Point_X;
                            ypoint = cmdPoints[ind].Point_Y;
                            myGraphics.DrawLine(myPen, xpoint + XposGraf, ypoint + YposGraf, xpoint + XposGraf, ypoint + YposGraf);
                        }
                    }
                    else if (ind_3 != 0)
                    {
                        for (ind = 0; ind < ind_3; ind++)
                        {
                            xpoint = myIxOut.graf1.signData[ind].Point_X;
                            ypoint = myIxOut.graf1.signData[ind].Point_Y;
                            myGraphics.DrawLine(myPen, xpoint + XposGraf, ypoint + YposGraf, xpoint + XposGraf, ypoint + YposGraf);
                        }
                    }
                    else if (ind_1 != 0)
                    {
                        for (ind = 0; ind < numOfOldPoints; ind++)
                        {
                            if (oldPoints[ind].Point_X != 0)
                            {
                                xpoint = oldPoints[ind].Point_X;
                                ypoint = oldPoints[ind].Point_Y;
                                myGraphics.DrawLine(myPen, xpoint + XposGraf, ypoint + YposGraf, xpoint + XposGraf, ypoint + YposGraf);
                            }
                        }											
                    }
                    break;
            }
        }
    }
}
