/*
 * Shows a standard message box, which blocks until it is answered, then runs the callback that
 * matches the answer. Yes or OK runs PositiveAction, Cancel runs CancelAction and No runs
 * NegativeAction. The shorter overloads pass null for the callbacks they omit.
 */
using System;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    public class MessageBoxAsync
    {
        /// <summary>
        /// Passes null for both the cancel and the negative callbacks.
        /// </summary>
        public static void Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, Action PositiveAction)
        {
            Show(text, caption, buttons, icon, defaultButton, PositiveAction, null, null);
        }
        public static void Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, Action PositiveAction, Action CancelAction)
        {
            Show(text, caption, buttons, icon, defaultButton, PositiveAction, CancelAction, null);
        }
        public static void Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, Action PositiveAction, Action CancelAction, Action NegativeAction)
        {
            DialogResult Result = DialogResult.None;

            Result = MessageBox.Show(text, caption, buttons, icon, defaultButton);

            // Any other result, such as Abort, Retry or Ignore, runs no callback, and a null
            // callback is skipped.
            switch (Result)
            {
                //Is it Yes or OK?
                case DialogResult.Yes:
                case DialogResult.OK:
                    //Invoke the Positive action
                    if (PositiveAction != null)
                        PositiveAction();
                    break;
                //If it's Cancel
                case DialogResult.Cancel:
                    if (CancelAction != null)
                        CancelAction();
                    break;
                //If it's No
                case DialogResult.No:
                    if (NegativeAction != null)
                        NegativeAction();
                    break;
            }
        }
    }
}
