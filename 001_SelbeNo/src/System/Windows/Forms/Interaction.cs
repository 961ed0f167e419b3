/*
 * Shows a modal text-input dialog from static methods and returns what the user typed. InputBox
 * stores the caption, prompt, default and position in static fields. LoadForm copies them onto the
 * controls and lays the controls out from the prompt's line count. ShowDialog then blocks until a
 * button handler records the result and disposes the form. The controls and the result are static
 * too, so every call shares and overwrites the same fields.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace System.Windows.Forms
{
    public partial class Interaction
    {
        #region Variables

        private static string _formCaption = string.Empty;
        private static string _formPrompt = string.Empty;
        /// <summary>
        /// Shared result record; LoadForm resets it on each call and the button handlers fill it
        /// before the form closes.
        /// </summary>
        private static InputBoxResult _outputResponse = new InputBoxResult();
        private static string _defaultValue = string.Empty;
        /// <summary>
        /// -1 marks that no position was given; the setters below only store non-negative values.
        /// </summary>
        private static int _xPos = -1;
        private static int _yPos = -1;

        /// <summary>
        /// Pairs the button that closed the dialog with the text to return.
        /// </summary>
        private class InputBoxResult
        {
            public DialogResult ReturnCode;
            public string Text;
        }

        #endregion

        #region Form Code

        private static Form frmInputDialog;
        private static Label lblPrompt;
        private static Button btnOK;
        private static Button btnCancel;
        private static TextBox txtInput;
        #endregion

        /// <summary>
        /// InputBox()
        /// </summary>
        /// <param name="Prompt">Prompt for the InputBox()</param>
        /// <param name="Title">Input Box title</param>
        /// <param name="Default">Default value to be set into InputBox()</param>
        public static string InputBox(string Prompt, string Title, string Default, int XPos, int YPos, bool Password)
        {
            // InitializeComponent runs before LoadForm, which reads and changes the form, label,
            // text box and buttons.
            InitializeComponent();
            FormCaption = Title;
            FormPrompt = Prompt;
            DefaultValue = Default;
            XPosition = XPos;
            YPosition = YPos;
            LoadForm();
            // ShowDialog blocks until a button handler disposes the form; closing it any other way
            // leaves Text empty, as LoadForm set it.
            frmInputDialog.ShowDialog();
            return OutputResponse.Text;
        }

        private static void LoadForm()
        {
            // Ignore and an empty string stand as the result when neither button is pressed.
            OutputResponse.ReturnCode = DialogResult.Ignore;
            OutputResponse.Text = string.Empty;
            txtInput.Text = _defaultValue;
            lblPrompt.Text = _formPrompt;
            frmInputDialog.Text = _formCaption;
            Rectangle _NewRect = Screen.PrimaryScreen.WorkingArea;
            // Count how many lines there are in the prompt.  Each '\n' counts as one line.
            String _TempStr = lblPrompt.Text;
            int _LineNum = 0;
            int _Start = 0;
            // Example: "A\nB\nC" holds two newlines, so _LineNum ends at 2; each search restarts
            // one character past the newline just found.
            while (_TempStr.IndexOf("\n", _Start) > -1)
            {
                _Start = _TempStr.IndexOf("\n", _Start) + 1;
                _LineNum += 1;
            }
            // If there are no lines (thus no '\n'), make the _LineNum equal 1.
            if (_LineNum == 0)
            {
                // A prompt with exactly one newline also ends at 1, so one-line and two-line
                // prompts get the same 4-pixel offset.
                _LineNum = 1;
            }
            // Since the Prompt can have more than one line, move the input textbox down.
            txtInput.Location = new Point(txtInput.Location.X, txtInput.Location.Y + (_LineNum * 4));
            // Move the frmInputDialog's height down in order to accommodate the extra lines.
            frmInputDialog.Size = new Size(frmInputDialog.Size.Width, frmInputDialog.Size.Height + (_LineNum * 4));
            // Set the txtInput width to fill the dialog's client width.
            txtInput.Width = frmInputDialog.ClientSize.Width - (2 * txtInput.Left);
            // Set the buttons' widths.
            btnOK.Width = frmInputDialog.Width / 4;
            // Example: a 400-pixel-wide form gives OK a width of 100 from the line above; its
            // height copies the text box height.
            btnOK.Height = (int)(txtInput.Height * 1.0);
            // Right-aligns OK with the text box's right edge.
            btnOK.Left = txtInput.Right - btnOK.Width;
            btnCancel.Left = btnOK.Left;
            // Cancel sits under OK, separated by a quarter of the text box height, and takes OK's
            // size.
            btnCancel.Top = btnOK.Bottom + txtInput.Height / 4;
            btnCancel.Size = btnOK.Size;
            // Selecting the whole default lets the first keystroke replace it.
            txtInput.SelectionStart = 0;
            txtInput.SelectionLength = txtInput.Text.Length;
            txtInput.Focus();
            // Sets the form height to the text box bottom plus half the text box height, replacing
            // the height grown by the line count above.
            frmInputDialog.Height = txtInput.Bottom + txtInput.Height / 2;
        }

        /// <summary>
        /// Stores the typed text before Dispose closes the form, which ends the ShowDialog call in
        /// InputBox.
        /// </summary>
        private static void btnOK_Click(System.Object sender, System.EventArgs e)
        {
            OutputResponse.ReturnCode = DialogResult.OK;
            OutputResponse.Text = txtInput.Text;
            frmInputDialog.Dispose();
        }

        private static void btnCancel_Click(System.Object sender, System.EventArgs e)
        {
            // Cancel returns an empty string, the same result as closing the dialog.
            OutputResponse.ReturnCode = DialogResult.Cancel;
            OutputResponse.Text = string.Empty;
            frmInputDialog.Dispose();
        }

        /// <summary>
        /// Write-only; LoadForm reads the backing field directly.
        /// </summary>
        private static string FormCaption
        {
            set
            {
                _formCaption = value;
            }
        }

        private static string FormPrompt
        {
            set
            {
                _formPrompt = value;
            }
        }

        private static InputBoxResult OutputResponse
        {
            get
            {
                return _outputResponse;
            }
            set
            {
                _outputResponse = value;
            }
        }

        private static string DefaultValue
        {
            set
            {
                _defaultValue = value;
            }
        }

        /// <summary>
        /// Negative values are ignored, so the stored position stays at whatever an earlier call
        /// set, or at -1.
        /// </summary>
        private static int XPosition
        {
            set
            {
                if (value >= 0)
                {
                    _xPos = value;
                }
            }
        }

        private static int YPosition
        {
            set
            {
                if (value >= 0)
                {
                    _yPos = value;
                }
            }
        }
    }
}
