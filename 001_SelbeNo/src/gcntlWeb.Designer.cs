using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SelbeNo
{
	public partial class gcntlWeb : System.Windows.Forms.UserControl
	{
		
		//UserControl overrides dispose to clean up the component list.
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try {
				if (disposing && components != null) {
					components.Dispose();
				}
			}
			finally {
				base.Dispose(disposing);
			}
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		//Do not modify it using the code editor.
		internal System.Windows.Forms.WebBrowser wb;
		private Button withEventsField_btnReturn;
		internal Button btnReturn {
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
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Name = "gcntlWeb";
			this.Size = new System.Drawing.Size(238, 266);
			Window.ScaleControl(this);
			this.ResumeLayout(false);
			
		}
		
	}
}
