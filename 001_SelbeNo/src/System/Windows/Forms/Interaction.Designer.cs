using System;
using System.Windows.Forms;
using System.Drawing;

namespace System.Windows.Forms
{
    public partial class Interaction
    {
        /// <summary>
        /// Builds a fresh dialog for each InputBox call, since OK and Cancel dispose the last one.
        /// LoadForm places the text box and buttons from these starting positions.
        /// </summary>
        private static void InitializeComponent()
        {
            frmInputDialog = new Form();
            lblPrompt = new Label();
            txtInput = new TextBox();
            btnOK = new Button();
            btnCancel = new Button();
            frmInputDialog.SuspendLayout();
            //
            // lblPrompt
            //
            lblPrompt.Location = new Point(12, 9);
            lblPrompt.Name = "lblPrompt";
            lblPrompt.Size = new Size(200, 40);
            //
            // txtInput
            //
            txtInput.Location = new Point(12, 52);
            txtInput.Name = "txtInput";
            txtInput.Size = new Size(200, 20);
            txtInput.TabIndex = 0;
            //
            // btnOK
            //
            btnOK.Location = new Point(12, 80);
            btnOK.Name = "btnOK";
            btnOK.TabIndex = 1;
            btnOK.Text = "OK";
            btnOK.Click += btnOK_Click;
            //
            // btnCancel
            //
            btnCancel.Location = new Point(100, 80);
            btnCancel.Name = "btnCancel";
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Cancel";
            btnCancel.Click += btnCancel_Click;
            //
            // frmInputDialog
            //
            frmInputDialog.AcceptButton = btnOK;
            frmInputDialog.CancelButton = btnCancel;
            frmInputDialog.ClientSize = new Size(224, 110);
            frmInputDialog.Controls.Add(lblPrompt);
            frmInputDialog.Controls.Add(txtInput);
            frmInputDialog.Controls.Add(btnOK);
            frmInputDialog.Controls.Add(btnCancel);
            frmInputDialog.FormBorderStyle = FormBorderStyle.FixedDialog;
            frmInputDialog.MaximizeBox = false;
            frmInputDialog.MinimizeBox = false;
            frmInputDialog.Name = "InputBoxDialog";
            frmInputDialog.StartPosition = FormStartPosition.CenterScreen;
            frmInputDialog.ResumeLayout(false);
        }
    }
}
