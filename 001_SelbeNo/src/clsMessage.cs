/*
 * Wraps a gcntlMsg control so callers can set, format, show and hide status text, doing nothing
 * when no control is attached. Setting Msg attaches or detaches the control and sets the bMsg flag
 * that the other members check. Message stores the text and resets the counter that
 * IncrementMessage appends. When Reverse is set the two text lines swap, and calls made off the
 * control's thread go through its Invoke methods.
 */
using System.Windows.Forms;

namespace SelbeNo
{
    public class clsMessage
    {
        private gcntlMsg cMsg;
        private string sMsg = string.Empty;
        private string saveMsg = string.Empty;
        private bool bMsg;
        private int lMsgCount;

        public bool Reverse;

        public gcntlMsg Msg
        {
            set
            {
                if (value == null)
                {
                    cMsg = null;
                    bMsg = false;
                }
                else
                {
                    cMsg = value;
                    bMsg = true;
                }
            }
        }

        public void DisableMessage()
        {
            cMsg = null;
            bMsg = false;
        }

        /// <summary>
        /// Reads straight from the control, so a control must be attached first.
        /// </summary>
        public bool NoMessage
        {
            get
            {
                return cMsg.NoMessage;
            }
        }

        /// <summary>
        /// Without Reverse the second line is cleared so old detail text does not stay under new
        /// main text; with Reverse only the second line is replaced.
        /// </summary>
        public string Message
        {
            set
            {
                sMsg = value;
                lMsgCount = 0;
                if (bMsg)
                {
                    if (Reverse) cMsg.Message2 = value;
                    else
                    {
                        cMsg.Message = value;
                        cMsg.Message2 = string.Empty;
                    }
                    if (cMsg.InvokeRequired)
                        cMsg.InvokeRefresh();
                    else cMsg.Refresh();
                }
            }
        }

        public string Message2
        {
            set
            {
                if (bMsg)
                {
                    if (Reverse) cMsg.Message = value;
                    else cMsg.Message2 = value;
                    if (cMsg.InvokeRequired)
                        cMsg.InvokeRefresh();
                    else cMsg.Refresh();
                }
            }
        }

        public void SaveMessage()
        {
            saveMsg = sMsg;
        }

        /// <summary>
        /// Goes through the Message setter, so the counter resets and Reverse applies again.
        /// </summary>
        public void RestoreMessage()
        {
            this.Message = saveMsg;
        }

        /// <summary>
        /// Appends a running count to the stored text, e.g. "Loading" becomes "Loading -3" on the
        /// third call; the control is not refreshed here.
        /// </summary>
        public void IncrementMessage()
        {
            lMsgCount = lMsgCount + 1;
            if (bMsg)
                cMsg.Message = sMsg + " -" + lMsgCount.ToString();
        }

    
        public void MessageXofY(string NewMessage, int X, int Y)
        {
            MessageXofY(NewMessage, X, Y, 0);
        }

        /// <summary>
        /// Adds " - X/Y" to the translated text, shows "?" when Y is not positive, and adds the try
        /// count only above 1, e.g. X 3, Y 0, Trys 2 gives "text - 3/? (2)".
        /// </summary>
        public void MessageXofY(string NewMessage, int X, int Y, int Trys)
        {
            string strMessage = GlobalInfo.Translation.Translate(NewMessage);
            strMessage = strMessage + " - {0}/{1}";
            if (Trys > 1)
            {
                strMessage = strMessage + " ({2})";
            }
            string yValue = "?";
            if (Y > 0) yValue = Y.ToString();
            this.Message = string.Format(strMessage, X, yValue, Trys);
        }

        public void FormatMessage(string NewMessage, params object[] arg)
        {
            this.Message = string.Format(GlobalInfo.Translation.Translate(NewMessage), arg);
        }

        public void ShowMessage(string NewMessage, params object[] arg)
        {
            FormatMessage(NewMessage, arg);
            ShowMessage();            
        }
        /// <summary>
        /// The counter is shown with group separators in brackets, e.g. 1234 gives "(1,234)"; zero
        /// shows the text alone, and NewMessage is not translated here.
        /// </summary>
        public void ShowMessage(string NewMessage, int Counter)
        {
            if ( Counter != 0 )
            {
                this.Message = NewMessage + " " + Counter.ToString("(#,###)");
            }
            else
            {
                this.Message = NewMessage;
            }
            ShowMessage();
        }


        public void ShowMessage(string NewMessage)
        {
            this.Message = NewMessage;
            ShowMessage();
        }


        public void ShowMessage()
        {
            if (bMsg) 
            {
                if (cMsg.InvokeRequired)
                    cMsg.InvokeShow();
                else
                    cMsg.Show();
            }
        }

        /// <summary>
        /// Errors are swallowed; Reverse is reset so the next message uses normal line order.
        /// </summary>
        public void HideMessage()
        {
            try
            {
                if (bMsg)
                {
                    cMsg.Hide();
                    Reverse = false;
                    cMsg.Message = string.Empty;
                    cMsg.Message2 = string.Empty;
                    sMsg = string.Empty;
                }
            }
            catch { }
        }

        private delegate void CallShow();

    }
    

}
