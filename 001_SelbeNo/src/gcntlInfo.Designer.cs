using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelbeNo {
    partial class gcntlInfo : System.Windows.Forms.UserControl {

        //UserControl overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() {
            this.lblmsg = new System.Windows.Forms.Label();
            this.btnReturn = new System.Windows.Forms.Button();
            this.dgInfo = new gcntDataGrid();
            this.SuspendLayout();
            //
            //lblmsg
            //
            this.lblmsg.Location = new System.Drawing.Point(1, 10);
            this.lblmsg.Name = "lblmsg";
            this.lblmsg.Size = new System.Drawing.Size(144, 19);
            this.lblmsg.TabIndex = 3;
            this.lblmsg.Text = GlobalInfo.Translation.Translate("Label1");
            //
            //btnReturn
            //
            this.btnReturn.Location = new System.Drawing.Point(42, 121);
            this.btnReturn.Name = "btnReturn";
            this.btnReturn.Size = new System.Drawing.Size(63, 21);
            this.btnReturn.TabIndex = 1;
            this.btnReturn.Text = GlobalInfo.Translation.Translate(R.gcReturn);
            this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
            //
            //dgInfo
            //
            this.dgInfo.BackgroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(Convert.ToByte(128)), Convert.ToInt32(Convert.ToByte(128)), Convert.ToInt32(Convert.ToByte(128)));
            this.dgInfo.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgInfo.Location = new System.Drawing.Point(3, 32);
            this.dgInfo.Name = "dgInfo";
            this.dgInfo.Size = new System.Drawing.Size(141, 82);
            this.dgInfo.TabIndex = 2;
            //
            //info
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.dgInfo);
            this.Controls.Add(this.btnReturn);
            this.Controls.Add(this.lblmsg);
            this.Name = "gcntlInfo";
            this.Size = new System.Drawing.Size(148, 148);
            Window.ScaleControl(this);
            this.ResumeLayout(false);

        }

        internal System.Windows.Forms.Label lblmsg;

        internal Button btnReturn;

        internal gcntDataGrid dgInfo;
    }
}
