namespace SelbeNo
{
    
    partial class gcntlMsg
    {
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblMsg = new System.Windows.Forms.Label();
            this.pbMsg = new System.Windows.Forms.PictureBox();
            this.pbBack = new System.Windows.Forms.PictureBox();
            this.lblMsg2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblMsg
            // 
            this.lblMsg.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblMsg.Location = new System.Drawing.Point(6, 0);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(126, (int)(38F * GlobalInfo.gblDisplayFactor.Height));
            this.lblMsg.TabIndex = 2;
            this.lblMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pbMsg
            // 
            this.pbMsg.Location = new System.Drawing.Point(55, 48);
            this.pbMsg.Name = "pbMsg";
            this.pbMsg.Size = new System.Drawing.Size(27, 26);
            this.pbMsg.TabIndex = 1;
            this.pbMsg.TabStop = false;
            // 
            // pbBack
            // 
            this.pbBack.BackColor = System.Drawing.Color.White;
            this.pbBack.Location = new System.Drawing.Point(9, 74);
            this.pbBack.Name = "pbBack";
            this.pbBack.Size = new System.Drawing.Size(19, 19);
            this.pbBack.TabIndex = 0;
            this.pbBack.TabStop = false;
            // 
            // lblMsg2
            // 
            this.lblMsg2.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblMsg2.Location = new System.Drawing.Point(3, 29);
            this.lblMsg2.Name = "lblMsg2";
            this.lblMsg2.Size = new System.Drawing.Size(126, 19);
            this.lblMsg2.TabIndex = 3;
            this.lblMsg2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // gcntlMsg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lblMsg2);
            this.Controls.Add(this.pbBack);
            this.Controls.Add(this.pbMsg);
            this.Controls.Add(this.lblMsg);
            this.Name = "gcntlMsg";
            this.Size = new System.Drawing.Size(144, 106);
            SelbeNo.Window.ScaleControl(this);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Label lblMsg;
        internal System.Windows.Forms.PictureBox pbMsg;
        private System.Windows.Forms.Timer withEventsField_TimerMsg;
        internal System.Windows.Forms.Timer TimerMsg
        {
            get { return withEventsField_TimerMsg; }
            set
            {
                if (withEventsField_TimerMsg != null)
                {
                    withEventsField_TimerMsg.Tick -= TimerMsg_Tick;
                }
                withEventsField_TimerMsg = value;
                if (withEventsField_TimerMsg != null)
                {
                    withEventsField_TimerMsg.Tick += TimerMsg_Tick;
                }
            }
        }
        internal System.Windows.Forms.PictureBox pbBack;
        internal System.Windows.Forms.Label lblMsg2;
    }
}
