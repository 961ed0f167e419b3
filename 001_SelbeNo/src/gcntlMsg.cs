/*
 * A bordered message panel with two text lines, an animated image cycled from
 * GlobalInfo.PieImages, and a white backing picture. The panel centres itself in its parent and
 * can be dragged vertically. Setup must run once the control has a Parent and at least one image
 * exists. After that, Show displays the panel and TimerMsg ticks advance the animation. Calls from
 * other threads are queued to the UI thread through BeginInvoke.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SelbeNo
{
    public partial class gcntlMsg : UserControl
    {
        delegate void CallSetSetMessage(string value);		
    	/// <summary>
    	/// The message fields start empty, so calling Show before any message is set displays blank
    	/// labels.
    	/// </summary>
    	public gcntlMsg()
    	{
    		lclMsg = string.Empty;
            lclMsg2 = string.Empty;
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gcntlMsg_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gcntlMsg_MouseDown);
    		InitializeComponent();			
    	}

    	string lclMsg;
        string lclMsg2;
        /// <summary>
        /// Stacks the children from the top: lblMsg2 at 5, lblMsg 5 below it, and pbMsg 10 below
        /// that, centred horizontally. For example, a width of 200 and an image 32 wide give
        /// pbMsg.Left = 84. Image 0 fixes the picture size.
        /// </summary>
        public void Setup()
        {
            this.Visible = false;
            this.Width = this.Parent.Width - 2;
            this.Left = 1;
            
            lblMsg2.Top = 5;
            lblMsg2.Left = 0;
            lblMsg2.Width = this.Width;
            lblMsg2.Text = string.Empty;
            lblMsg2.Visible = true;
            lblMsg2.BringToFront();

            lblMsg.Top = lblMsg2.Top + lblMsg2.Height + 5;
            lblMsg.Left = 0;
            lblMsg.Width = this.Width;
            lblMsg.Text = string.Empty;
            lblMsg.Visible = true;
            lblMsg.BringToFront();
            
            pbMsg.Height = GlobalInfo.PieImages.Images[0].Height;
            pbMsg.Width = GlobalInfo.PieImages.Images[0].Width;
            pbMsg.Top = lblMsg.Top + lblMsg.Height + 10;
            pbMsg.Left = (this.Width - pbMsg.Width) / 2;
            pbMsg.Visible = true;
            pbMsg.SizeMode = PictureBoxSizeMode.AutoSize;                                          
            pbMsg.BringToFront();

            // Must come before pbBack is sized, because Center changes Height.
            Center();

            pbBack.Left = 0;
            pbBack.Width = this.Width;
            pbBack.Top = 0;
            pbBack.Height = this.Height;
            pbBack.Visible = true;
            // Sent behind the labels and picture so it only fills the background.
            pbBack.SendToBack();
        }
        
    	/// <summary>
    	/// Height ends 10 below pbMsg. iYMax is the largest Top that keeps the panel inside the
    	/// parent: a parent 300 high and a panel 120 high give iYMax 180 and Top 90. The vertical
    	/// limit uses Parent.Height, while the horizontal limit uses ClientSize.Width.
    	/// </summary>
    	public void Center()
        {
    		//Recalculate size of control so it ends below pbMsg
            this.Height = pbMsg.Top + pbMsg.Height + 10;
    		//* Y Setup
            iYMax = this.Parent.Height - this.Height;
            this.Top = iYMax / 2;
    		iYOriginal = this.Top;
    		//* X Setup
            this.iXMax = this.Parent.ClientSize.Width - this.Width;
            this.Left = iXMax / 2;
    		iXOriginal = this.Left;
        }
        #region Properties - Message/Message2

        public bool NoMessage
        {
            // True only when both labels are empty, because their texts are joined before the
            // test.
            get { return string.IsNullOrEmpty(lblMsg.Text + lblMsg2.Text); }
        }

    	public string Message
        {
    		set {
    			// When queued, the setter returns before the label changes.
    			if (this.InvokeRequired) {
                    CallSetSetMessage SetSetMessage = new CallSetSetMessage(SetMessage);
    				BeginInvoke(SetSetMessage, new object[] { value });
    			} else {
                    SetMessage(value);
    			}
            }
        }
        /// <summary>
        /// Keeps the text in lclMsg so that Show can apply it again later.
        /// </summary>
        void SetMessage(string value)
        {
            gmdlUtility.WriteDebug("gcntlMsg.SetMessage", value);
            lclMsg = value;
            lblMsg.Text = lclMsg;
            lblMsg.Enabled = true;
        }

        public string Message2
        {
        	set
        	{
        		if (this.InvokeRequired) {
                    CallSetSetMessage SetSetMessage = new CallSetSetMessage(SetMessage2);
        			BeginInvoke(SetSetMessage, new object[] { value });
        		} else {
                    SetMessage2(value);
        		}
        		
        	}
        }
        void SetMessage2(string value)
        {            
            lclMsg2 = value;
            lblMsg2.Text = lclMsg2;
            lblMsg2.Enabled = true;
        }
       

        #endregion		
    	#region Methods - Show/Hide
    	/// <summary>
    	/// Show runs on the calling thread. From another thread, InvokeShow queues it instead.
    	/// </summary>
    	public void Show(string Message)
    	{
    		this.Message = Message;
    		Show();
    	}
    	
    	delegate void CallShow();
    	
    	/// <summary>
    	/// Always queues the call, even when already on the UI thread.
    	/// </summary>
    	internal void InvokeShow()
    	{
    		CallShow callShow = new CallShow(Show);
    		BeginInvoke(callShow);
    	}

    	internal void InvokeRefresh()
    	{
    		BeginInvoke(new MethodInvoker(Refresh));
    	}
    	
        /// <summary>
        /// Resets lclImage so NextImage shows image 0 and leaves the index at 1.
        /// </summary>
        public void Show()
        {
    		lblMsg.Text = lclMsg;
    		lclImage = 0;
    		lblMsg.Enabled = true;
    		lblMsg2.Enabled = true;
    		Center();
    	    NextImage();
    		//... Bring to Front
    		BringToFront();
    		//** Show Message
    		Visible = true;
    		//* Reset Top - previous timeouts could have changed it
    		this.Top = iYOriginal;
    		// Refresh followed by DoEvents paints the panel immediately, even if the caller keeps
    		// the UI thread busy afterwards.
    		this.Refresh();
            Application.DoEvents();
        }
    	
    	/// <summary>
    	/// A queued hide takes effect only after this method returns.
    	/// </summary>
    	public void Hide()
    	{
    		if (this.InvokeRequired) 
            {
                CallSetVisibleOff callSetVisibleOff = new CallSetVisibleOff(SetVisibleOff);
    			BeginInvoke(callSetVisibleOff);
    		} 
            else 
            {
    			this.Visible = false;
    		}
    	}
    	
        delegate void CallSetVisibleOff();
        
        void SetVisibleOff()
        {
            this.Visible = false;    
        }
        #endregion        
    	#region Events - Timer, MouseDown, MouseMove/Procedures
    	void TimerMsg_Tick(object sender, EventArgs e)
    	{
            NextImage();
    	}
    	
        int lclImage;
        
    	/// <summary>
    	/// Shows the current image, then advances the index, wrapping at Count. With 4 images the
    	/// sequence is 0, 1, 2, 3, 0.
    	/// </summary>
    	public void NextImage()
        {
    		pbMsg.Image = GlobalInfo.PieImages.Images[lclImage];
    		lclImage += 1;
    	    if (lclImage == GlobalInfo.PieImages.Images.Count)
            {
    	        lclImage = 0;
            }            
    	} 
    	
        int iYOriginal;
        int iYMax;
        int iY;
        int iXOriginal;
        int iXMax;
        
    	/// <summary>
    	/// Records the grab point in control coordinates.
    	/// </summary>
    	void gcntlMsg_MouseDown(object sender, MouseEventArgs e)
    	{
    		//* Start Moving Vertical
            iY = e.Y;
    	}
    
        /// <summary>
        /// While any button is held, the panel moves by the change in Y since the grab, then is
        /// clamped between 1 and iYMax. For example, Top 170 with iYMax 180 and a drag of +20 ends
        /// at 180.
        /// </summary>
        void gcntlMsg_MouseMove(object sender, MouseEventArgs e)
        {
    		if (e.Button == MouseButtons.None)
            {
                return;
            }
    		//* Move vertically
    		Top += e.Y - iY;
    		if (Top < 1)
            {
                Top = 1;                    
            }
    		if (Top > iYMax)
            {
                Top = iYMax;                    
            }
            
        }

        #endregion
    }
}
