using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;

namespace SelbeNo
{
	partial class gcntlVerify:System.Windows.Forms.UserControl
	{
		
		//UserControl overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try {
				if (disposing && components != null) {
					components.Dispose();
				}
			} finally {
				base.Dispose(disposing);
			}
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.lblStatus = new System.Windows.Forms.Label();
			this.lblStatusName = new System.Windows.Forms.Label();
			this.lblID = new System.Windows.Forms.Label();
			this.lblIDName = new System.Windows.Forms.Label();
			this.lblInfo = new System.Windows.Forms.Label();
			this.lblInfoName = new System.Windows.Forms.Label();
			this.btnReturn = new System.Windows.Forms.Button();
			this.btnClear = new System.Windows.Forms.Button();
			this.btnContinue = new System.Windows.Forms.Button();
			this.lblHeader = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			//lblStatus
			//
			this.lblStatus.Location = new System.Drawing.Point(96, 77);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(105, 22);
			this.lblStatus.TabIndex = 0;
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			//
			//lblStatusName
			//
			this.lblStatusName.Location = new System.Drawing.Point(5, 77);
			this.lblStatusName.Name = "lblStatusName";
			this.lblStatusName.Size = new System.Drawing.Size(78, 22);
			this.lblStatusName.TabIndex = 1;
			this.lblStatusName.Text = GlobalInfo.Translation.Translate("Status") + " :";
			this.lblStatusName.TextAlign = System.Drawing.ContentAlignment.TopRight;
			//
			//lblID
			//
			this.lblID.Location = new System.Drawing.Point(96, 55);
			this.lblID.Name = "lblID";
			this.lblID.Size = new System.Drawing.Size(105, 22);
			this.lblID.TabIndex = 2;
			this.lblID.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			//
			//lblIDName
			//
			this.lblIDName.Location = new System.Drawing.Point(5, 55);
			this.lblIDName.Name = "lblIDName";
			this.lblIDName.Size = new System.Drawing.Size(78, 22);
			this.lblIDName.TabIndex = 3;
			this.lblIDName.Text = GlobalInfo.Translation.Translate("ID") + " :";
			this.lblIDName.TextAlign = System.Drawing.ContentAlignment.TopRight;
			//
			//lblInfo
			//
			this.lblInfo.Location = new System.Drawing.Point(96, 33);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(105, 22);
			this.lblInfo.TabIndex = 4;
			this.lblInfo.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			//
			//lblInfoName
			//
			this.lblInfoName.Location = new System.Drawing.Point(5, 33);
			this.lblInfoName.Name = "lblInfoName";
			this.lblInfoName.Size = new System.Drawing.Size(78, 22);
			this.lblInfoName.TabIndex = 5;
			this.lblInfoName.Text = GlobalInfo.Translation.Translate("Info") + " :";
			this.lblInfoName.TextAlign = System.Drawing.ContentAlignment.TopRight;
			//
			//btnReturn
			//
			this.btnReturn.Location = new System.Drawing.Point(60, 169);
			this.btnReturn.Name = "btnReturn";
			this.btnReturn.Size = new System.Drawing.Size(118, 20);
			this.btnReturn.TabIndex = 12;
			this.btnReturn.Text = GlobalInfo.Translation.Translate(R.gcReturn);
			//
			//btnClear
			//
			this.btnClear.Location = new System.Drawing.Point(60, 139);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(118, 20);
			this.btnClear.TabIndex = 10;
			this.btnClear.Text = GlobalInfo.Translation.Translate(R.gcClear);
			//
			//btnContinue
			//
			this.btnContinue.Location = new System.Drawing.Point(59, 109);
			this.btnContinue.Name = "btnContinue";
			this.btnContinue.Size = new System.Drawing.Size(118, 20);
			this.btnContinue.TabIndex = 8;
			this.btnContinue.Text = GlobalInfo.Translation.Translate(R.gcContinue);
			//
			//lblHeader
			//
			this.lblHeader.Font = new System.Drawing.Font("Tahoma", 9.0f, System.Drawing.FontStyle.Bold);
			this.lblHeader.Location = new System.Drawing.Point(4, 4);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(233, 20);
			this.lblHeader.TabIndex = 13;
			this.lblHeader.Text = GlobalInfo.Translation.Translate("Please verify selection");
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			//
			//gcntlVerify
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96.0f, 96.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.lblStatusName);
			this.Controls.Add(this.lblID);
			this.Controls.Add(this.lblIDName);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.lblInfoName);
			this.Controls.Add(this.btnReturn);
			this.Controls.Add(this.btnClear);
			this.Controls.Add(this.btnContinue);
			this.Controls.Add(this.lblHeader);
			this.Name = "gcntlVerify";
			this.Size = new System.Drawing.Size(240, 268);
			Window.ScaleControl(this);
			this.ResumeLayout(false);
		}
		internal System.Windows.Forms.Label lblStatus;
		internal System.Windows.Forms.Label lblStatusName;
		internal System.Windows.Forms.Label lblID;
		internal System.Windows.Forms.Label lblIDName;
		internal System.Windows.Forms.Label lblInfo;
		internal System.Windows.Forms.Label lblInfoName;
		
		private System.Windows.Forms.Button withEventsField_btnReturn;
		internal System.Windows.Forms.Button btnReturn {
			get { return withEventsField_btnReturn; }
			set {
				if (withEventsField_btnReturn != null) {
					withEventsField_btnReturn.Click -= btnReturn_Click;
				}
				withEventsField_btnReturn = value;
				if (withEventsField_btnReturn != null) {
					withEventsField_btnReturn.Click += btnReturn_Click;
				}
			}
		}
		private System.Windows.Forms.Button withEventsField_btnClear;
		internal System.Windows.Forms.Button btnClear {
			get { return withEventsField_btnClear; }
			set {
				if (withEventsField_btnClear != null) {
					withEventsField_btnClear.Click -= btnClear_Click;
				}
				withEventsField_btnClear = value;
				if (withEventsField_btnClear != null) {
					withEventsField_btnClear.Click += btnClear_Click;
				}
			}
		}
		
		private System.Windows.Forms.Button withEventsField_btnContinue;
		internal System.Windows.Forms.Button btnContinue {
			get { return withEventsField_btnContinue; }
			set {
				if (withEventsField_btnContinue != null) {
					withEventsField_btnContinue.Click -= btnContinue_Click;
				}
				withEventsField_btnContinue = value;
				if (withEventsField_btnContinue != null) {
					withEventsField_btnContinue.Click += btnContinue_Click;
				}
			}
		}
		internal System.Windows.Forms.Label lblHeader;
	}
	
}
