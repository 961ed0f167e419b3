/*
 * A user control that shows the current status record's extra, error or comment rows in a
 * read-only grid under a message label, with a return button below. The caller sets Type and
 * optionally Message, then calls Show. Show lays the control out to fill its parent, binds the
 * matching view from GlobalInfo.Options and adds that view's grid style once. The control becomes
 * visible only when rows exist; otherwise an optional message box reports none. The return button
 * hides the control and raises Accepted.
 */
namespace SelbeNo
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class gcntlInfo : System.Windows.Forms.UserControl
    {
        public delegate void AcceptedEventHandler();

        public delegate void CancelledEventHandler();

        /// <summary>
        /// Handlers for Accepted and Cancelled, combined and removed by the synchronized event
        /// accessors below.
        /// </summary>
        private AcceptedEventHandler iu;

        private CancelledEventHandler iv;
        private string lclMsg = string.Empty;

        private int iYMax;

        private bool Inline;

        private int iY;

        private eInfoType myType;

        public int Line;

        /// <summary>
        /// Show handles only the Extra, Errors and Comments values; the others leave the grid's
        /// data source as it was.
        /// </summary>
        public enum eInfoType : int {
            eInfoTypeBins,
            eInfoTypeLots,
            eInfoTypeSerials,
            eInfoTypeExtra,
            eInfoTypeErrors,
            eInfoTypeComments
        }

        public gcntlInfo()
        {
            this.MouseMove += new MouseEventHandler(info_MouseMove);
            this.MouseDown += new MouseEventHandler(info_MouseDown);
            InitializeComponent();
        }

        public event AcceptedEventHandler Accepted
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                iu = (AcceptedEventHandler)System.Delegate.Combine(iu, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                iu = (AcceptedEventHandler)System.Delegate.Remove(iu, value);
            }
        }

        public event CancelledEventHandler Cancelled
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                add
            {
                iv = (CancelledEventHandler)System.Delegate.Combine(iv, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
                remove
            {
                iv = (CancelledEventHandler)System.Delegate.Remove(iv, value);
            }
        }

        /// <summary>
        /// Needs a parent, since the control takes its size from it with a 1-pixel margin on each
        /// side and 2 at top and bottom, so a 240 by 268 client area gives 238 by 264 at (1, 2).
        /// </summary>
        public void Setup()
        {

            Top = 2;
            Left = 1;
            Width = Parent.ClientSize.Width - 2;
            Height = Parent.ClientSize.Height - 4;

            lblmsg.Top = 10;
            lblmsg.Left = 3;
            lblmsg.Width = this.Width - 6;
            lblmsg.Text = string.Empty;
            lblmsg.Visible = true;
            lblmsg.BringToFront();

            // The button sits 3 pixels above the bottom, and the grid fills the space between
            // label and button with 5-pixel gaps.
            btnReturn.Top = this.Height - btnReturn.Height - 3;
            Window.Center(btnReturn);

            dgInfo.Top = lblmsg.Top + lblmsg.Height + 5;
            dgInfo.Left = 3;
            dgInfo.Width = this.Width - 6;
            dgInfo.Height = btnReturn.Top - dgInfo.Top - 5;
            dgInfo.Visible = true;
            dgInfo.BringToFront();

            Line = 0;
        }

        public eInfoType Type
        {
            set
            {
                myType = value;
            }
        }

        /// <summary>
        /// Setup blanks the label, so Show() reapplies this stored message.
        /// </summary>
        public string Message
        {
            set
            {
                lclMsg = value;
                lblmsg.Text = value;
            }
        }

        public void Show()
        {
            Show(lclMsg);
        }

        public void Show(string Message)
        {
            Show(Message, true);
        }

        public void Show(string Message, bool emptyNotice)
        {
            // Laid out again as it is shown, from the parent's size at that time.
            Setup();

            Window.Waiting(true);

            lclMsg = Message;
            lblmsg.Text = Message;
            dgInfo.RowHeadersVisible = false;
            dgInfo.ReadOnly = true;
            // Selection colors match the normal colors, so selected cells look unselected.
            dgInfo.SelectionBackColor = dgInfo.BackColor;
            dgInfo.SelectionForeColor = dgInfo.ForeColor;

            dgInfo.Left = 3;
            dgInfo.Width = this.Width - 6; 

            switch (myType)
            {
                case eInfoType.eInfoTypeExtra:
                    dgInfo.DataSource = GlobalInfo.Options.ExtraView(GlobalInfo.Status.ID);
                    // A style is added once per view name, and later calls reuse the style already
                    // in the grid.
                    if (!dgInfo.TableStyles.Contains(GlobalInfo.Options.View))
                    {
                        Font fnt = new Font(dgInfo.Font.Name, dgInfo.Font.Size, FontStyle.Bold);
                        dgInfo.TableStyles.Add(GlobalInfo.Options.ExtraStyle(fnt, dgInfo));
                    }
                    break;
                case eInfoType.eInfoTypeErrors:
                    dgInfo.DataSource = GlobalInfo.Options.ErrorView(GlobalInfo.Status.ID);
                    if (!dgInfo.TableStyles.Contains(GlobalInfo.Options.View))
                    {
                        Font fnt = new Font(dgInfo.Font.Name, dgInfo.Font.Size, FontStyle.Bold);
                        dgInfo.TableStyles.Add(GlobalInfo.Options.ErrorStyle(fnt, dgInfo));
                    }
                    break;
                case eInfoType.eInfoTypeComments:
                    dgInfo.DataSource = GlobalInfo.Options.CommentView(GlobalInfo.Status.ID, Line);
                    if (!dgInfo.TableStyles.Contains(GlobalInfo.Options.View))
                    {
                        Font fnt = new Font(dgInfo.Font.Name, dgInfo.Font.Size, FontStyle.Bold);
                        dgInfo.TableStyles.Add(GlobalInfo.Options.CommentStyle(fnt, dgInfo));
                    }
                    Line = 0;
                    break;
            }

            // The cast assumes each view returns a DataTable. With Message Errors and no rows, the
            // box reads No Errors and the control stays hidden.
            if (dgInfo.DataSource == null || ((DataTable)dgInfo.DataSource).Rows.Count == 0)
            {
                if (emptyNotice)
                {
                    Window.mBox("No " + Message);
                }
            }
            else
            {
                dgInfo.RowHeadersVisible = false;
                dgInfo.CaptionVisible = false;
                this.BringToFront();
                this.Visible = true;
            }

            Window.Waiting(false);
        }

        /// <summary>
        /// Hides the control before notifying, so handlers see it closed.
        /// </summary>
        private void ProcessAccept()
        {
            this.Visible = false;
            if (iu != null)
            {
                iu();
            }
        }

        private void ProcessCancel()
        {
            this.Visible = false;
            if (iv != null)
            {
                iv();
            }
        }

        private void btnReturn_Click(System.Object sender, System.EventArgs e)
        {
            this.ProcessAccept();
        }

        private void info_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Records the vertical position where the press started.
            iY = e.Y;
        }

        private void info_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }

    }
}
