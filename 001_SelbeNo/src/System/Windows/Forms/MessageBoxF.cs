/*
 * Passes the message box arguments straight to MessageBox.Show and returns the button the user
 * chose.
 */
using System.Windows.Forms;

namespace System.Windows.Forms
{
    public class MessageBoxF
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }
    }
}
