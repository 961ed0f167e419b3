/*
 * A full-size confirmation panel that shows the current status record's info, ID and state and
 * lets the user continue, clear or go back. CheckState uses GlobalInfo.Status.State to decide
 * whether to skip the panel and raise Verified or Cancelled straight away, or to show it. Each
 * button hides the panel and raises its matching event.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace SelbeNo
{
	public partial class gcntlVerify:UserControl
	{
		
		[DebuggerNonUserCode()]
		public gcntlVerify() : base()
		{
			
			//This call is required by the Windows Form Designer.
			InitializeComponent();
			
		}
		public delegate void VerifiedEventHandler();
		private VerifiedEventHandler VerifiedEvent;
		
		public event VerifiedEventHandler Verified {
			add {
				VerifiedEvent = (VerifiedEventHandler) Delegate.Combine(VerifiedEvent, value);
			}
			remove {
				VerifiedEvent = (VerifiedEventHandler) Delegate.Remove(VerifiedEvent, value);
			}
		}
		public delegate void ClearEventHandler();
		private ClearEventHandler ClearEvent;
		
		public event ClearEventHandler Clear {
			add {
				ClearEvent = (ClearEventHandler) Delegate.Combine(ClearEvent, value);
			}
			remove {
				ClearEvent = (ClearEventHandler) Delegate.Remove(ClearEvent, value);
			}
		}
		public delegate void CancelledEventHandler();
		private CancelledEventHandler CancelledEvent;
		
		public event CancelledEventHandler Cancelled {
			add {
				CancelledEvent = (CancelledEventHandler) Delegate.Combine(CancelledEvent, value);
			}
			remove {
				CancelledEvent = (CancelledEventHandler) Delegate.Remove(CancelledEvent, value);
			}
		}
		#region "Methods"
		
		public void CheckState()
		{
			
			// Hidden first, so the paths that return early leave the panel hidden.
			this.Visible = false;
			
			// Complete skips the panel and raises Verified. Saved and Ready first try
			// mdlRecall.Recall and raise Cancelled if it returns false. Completing, Suspending and
			// any other state fall through to Show.
			switch (GlobalInfo.Status.State) {
				
				case clsStatus.eState.eStateComplete:
					if (VerifiedEvent != null)
						VerifiedEvent();
					return;
				case clsStatus.eState.Completing:
					break;
				case clsStatus.eState.eStateSaved:
				case clsStatus.eState.Ready:
					if (!mdlRecall.Recall()) {
						if (CancelledEvent != null)
							CancelledEvent();
						return;
					}
					break;
				case clsStatus.eState.Suspending:
					break;
			}
			
			this.Show();
			
		}
		
		public new void Show()
		{
			this.Top = 0;
			this.Left = 0;
			// Fills the parent's client area, so the control must already have a parent.
			this.Height = this.Parent.ClientSize.Height;

			this.Width = this.Parent.ClientSize.Width;
			
			lblInfoName.Text = GlobalInfo.gblInfoName + " : ";
			
			lblInfo.Text = gmdlChecks.ReformBasedOnProgram(GlobalInfo.Status.Extra);
			lblID.Text = GlobalInfo.Status.ID;
			lblStatus.Text = GlobalInfo.Status.StateString();
			
			this.BringToFront();
			this.Visible = true;

			btnContinue.Focus();
			
			Window.Waiting(false);
			
		}
		
		private void btnContinue_Click(System.Object sender, System.EventArgs e)
		{
			
			this.Visible = false;
			if (VerifiedEvent != null)
				VerifiedEvent();
			(My.MyProject.Forms.gfrmItems as gfrmItems).SetFocus();
			
		}
		
		private void btnClear_Click(object sender, System.EventArgs e)
		{
			
			this.Visible = false;
			if (ClearEvent != null)
				ClearEvent();
			(My.MyProject.Forms.gfrmItems as gfrmItems).SetFocus();
			
		}
		
		private void btnReturn_Click(System.Object sender, System.EventArgs e)
		{
			
			// Unlike Continue and Clear, Return does not move focus to gfrmItems afterwards.
			this.Visible = false;
			if (CancelledEvent != null)
				CancelledEvent();
			
		}
		#endregion
	}
	
}
