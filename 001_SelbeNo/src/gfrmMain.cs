/*
 * Keeps the main document list for the handheld workflow: a grid bound to GlobalInfo.Status, with
 * taps, a context menu, main-menu actions and typed or scanned entries that open, save, recall,
 * reset, post or remove documents. Load builds the hidden resident controls, hooks Activated and
 * calls frm_Activated, which runs SetupForm once per program and then LoadData. LoadData binds the
 * grid, rebuilds its table style and polls queued postings every five seconds. Choosing a document
 * goes through StartVerify and the Verify control's events to ShowItemsForm, which opens the items
 * dialog and reloads. GlobalInfo.Status works as a shared cursor: most actions set Current or walk
 * LookupAll, EOF and NextMatch before calling modules that act on the current record.
 */
namespace SelbeNo {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Passes the active program to FormBase, and overrides ProcessInput and ProcessScans so that
	/// typed and scanned values reach this list.
	/// </summary>
	public class gfrmMain : FormBase {
		private delegate void CallPost( );

		/// <summary>
		/// Each value picks one branch in DoAction. Save, Recall, Reset and Remove reload the grid
		/// when they finish; Post, Select, View and ViewError leave reloading to the code they
		/// start or skip it.
		/// </summary>
		private enum eAction {
			ActionSave,
			ActionRecall,
			ActionReset,
			ActionPost,
			ActionRemove,
			ActionSelect,
			ActionView,
			ActionViewError
		}

		private gcntlMsg		msg;
		private gcntlVerify		withEventsField_Verify;
		/// <summary>
		/// Like the other withEventsField properties here, the setter detaches the handlers from
		/// the old control and attaches them to the new one. Assigning null therefore unhooks the
		/// events, and assigning a new control moves the subscription to it.
		/// </summary>
		private gcntlVerify Verify {
			get { return withEventsField_Verify; }
			set {
				if( withEventsField_Verify != null ) {
					withEventsField_Verify.Cancelled  -= Verify_Cancelled;
					withEventsField_Verify.Clear      -= Verify_Clear;
					withEventsField_Verify.Verified   -= Verify_Verified;
				}

				withEventsField_Verify = value;

				if( withEventsField_Verify != null ) {
					withEventsField_Verify.Cancelled  += Verify_Cancelled;
					withEventsField_Verify.Clear      += Verify_Clear;
					withEventsField_Verify.Verified   += Verify_Verified;
				}
			}
		}

		private gcntlID		    withEventsField_cntlLoadID;
		/// <summary>
		/// Hidden ID entry control opened by Actions &gt; Load; its Accepted and Cancelled events
		/// finish that request.
		/// </summary>
		private gcntlID cntlLoadID {
			get { return withEventsField_cntlLoadID; }
			set {
				if( withEventsField_cntlLoadID != null ) {
					withEventsField_cntlLoadID.Accepted  -= cntlLoadID_Accepted;
					withEventsField_cntlLoadID.Cancelled -= cntlLoadID_Cancelled;
				}

				withEventsField_cntlLoadID = value;

				if( withEventsField_cntlLoadID != null ) {
					withEventsField_cntlLoadID.Accepted  += cntlLoadID_Accepted;
					withEventsField_cntlLoadID.Cancelled += cntlLoadID_Cancelled;
				}
			}
		}

		/// <summary>
		/// Shared panel that DoAction uses for both the extra-information view and the
		/// posting-error view, switching its Type before each Show.
		/// </summary>
		private gcntlInfo		DisplayInfo;
		private System.Windows.Forms.PictureBox imgSignal;
		/// <summary>
		/// Holds the result of Window.Restore, taken at the end of frm_Load.
		/// </summary>
		private bool			bMaximized;
		/// <summary>
		/// Builds the bottom panel with the entry box and buttons; SetupForm disposes and rebuilds
		/// it on every call.
		/// </summary>
		private ControlChain	cChain;
		private System.Windows.Forms.TextBox		withEventsField_tbEntry;
		/// <summary>
		/// Entry box created only when order entry is not open-only and the entry type is known, so
		/// it can be null. Its Enter key sends the text to ProcessInput.
		/// </summary>
		private System.Windows.Forms.TextBox tbEntry {
			get { return withEventsField_tbEntry; }
			set {
				if( withEventsField_tbEntry != null ) {
					withEventsField_tbEntry.KeyPress -= Handle_KeyPress;
				}

				withEventsField_tbEntry = value;

				if( withEventsField_tbEntry != null ) {
					withEventsField_tbEntry.KeyPress += Handle_KeyPress;
				}
			}
		}

		private System.Windows.Forms.Button		btnNew;
		private System.Windows.Forms.Button		withEventsField_btnExit;
		private System.Windows.Forms.Button btnExit {
			get { return withEventsField_btnExit; }
			set {
				if( withEventsField_btnExit != null ) {
					withEventsField_btnExit.Click -= btnExit_Click;
				}

				withEventsField_btnExit = value;

				if( withEventsField_btnExit != null ) {
					withEventsField_btnExit.Click += btnExit_Click;
				}
			}
		}

		/// <summary>
		/// Grid row under the last tap. MouseDown sets it to -1 when the tap misses a cell or row
		/// header, and DoAction does nothing while it is negative.
		/// </summary>
		private int				ClickRow;

		/// <summary>
		/// Program this form was set up for. Zero means SetupForm has not run yet, and
		/// frm_Activated uses a nonzero value to restore GlobalInfo.gblProgram.
		/// </summary>
		private gclsInfo.eProgram lclProgram;

		/// <summary>
		/// ShowItemsForm sets this before opening the items dialog so that frm_Activated returns
		/// without setting up or reloading.
		/// </summary>
		public bool DoNotActivate;
		/// <summary>
		/// True between an activation that got past its guards and the next deactivation, so
		/// frm_Deactivate only does its work once per activation.
		/// </summary>
		private bool			bActivated;
		/// <summary>
		/// Passed as the update flag to the Recall calls. In cntlLoadID_Accepted, false also clears
		/// status and options before the load.
		/// </summary>
		private bool			bUpdateRequest;
		/// <summary>
		/// Read from the program's "Update" setting in SetupForm. ShowItemsForm refreshes a
		/// document from the server when this is set and the document was not New.
		/// </summary>
		private bool			bUpdate;
		/// <summary>
		/// Stops DoAction from starting a second action while one is running, for example from a
		/// tap that arrives while a dialog is open.
		/// </summary>
		private bool			bInAction;
		/// <summary>
		/// Created the first time LoadData finds queued documents. It is stopped before user
		/// actions and on deactivation.
		/// </summary>
		private System.Windows.Forms.Timer timerQueue;

		/// <summary>
		/// Set while CheckQueued walks the queued records, so that a nested call made during that
		/// walk returns at once.
		/// </summary>
		private bool bInQueueEvent;
		/// <summary>
		/// Set when MouseDown shows the context menu, so the MouseUp that follows is swallowed and
		/// does not also select the row.
		/// </summary>
		private bool bInRightClick;
		#region "Top Banner"

		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.Label lblHeader;
		#endregion
		#region "Data Grid"

		private gcntDataGrid withEventsField_dgMain;
		/// <summary>
		/// Main document grid. MouseDown opens the context menu, MouseUp selects a row, and
		/// ColumnSorted saves the sort order.
		/// </summary>
		internal gcntDataGrid dgMain {
			get { return withEventsField_dgMain; }
			set {
				if( withEventsField_dgMain != null ) {
					withEventsField_dgMain.Click         -= dgMain_Click;
					withEventsField_dgMain.MouseDown     -= dgMain_MouseDown;
					withEventsField_dgMain.MouseUp       -= dgMain_MouseUp;
					withEventsField_dgMain.ColumnSorted  -= dgMain_ColumnSorted;
				}

				withEventsField_dgMain = value;

				if( withEventsField_dgMain != null ) {
					withEventsField_dgMain.Click         += dgMain_Click;
					withEventsField_dgMain.MouseDown     += dgMain_MouseDown;
					withEventsField_dgMain.MouseUp       += dgMain_MouseUp;
					withEventsField_dgMain.ColumnSorted  += dgMain_ColumnSorted;
				}
			}
		}
		#endregion
		#region "Context menu"

		/// <summary>
		/// Row context menu. MouseDown fills in the current record and enables the error item
		/// before showing it.
		/// </summary>
		internal System.Windows.Forms.ContextMenu cMenuItems;
		private System.Windows.Forms.MenuItem		withEventsField_cMenuItemSave;
		internal System.Windows.Forms.MenuItem cMenuItemSave {
			get { return withEventsField_cMenuItemSave; }
			set {
				if( withEventsField_cMenuItemSave != null ) {
					withEventsField_cMenuItemSave.Click -= cMenuItemSave_Click;
				}

				withEventsField_cMenuItemSave = value;

				if( withEventsField_cMenuItemSave != null ) {
					withEventsField_cMenuItemSave.Click += cMenuItemSave_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_cMenuItemRecall;
		internal System.Windows.Forms.MenuItem cMenuItemRecall {
			get { return withEventsField_cMenuItemRecall; }
			set {
				if( withEventsField_cMenuItemRecall != null ) {
					withEventsField_cMenuItemRecall.Click -= cMenuItemRecall_Click;
				}

				withEventsField_cMenuItemRecall = value;

				if( withEventsField_cMenuItemRecall != null ) {
					withEventsField_cMenuItemRecall.Click += cMenuItemRecall_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_cMenuItemPost;
		internal System.Windows.Forms.MenuItem cMenuItemPost {
			get { return withEventsField_cMenuItemPost; }
			set {
				if( withEventsField_cMenuItemPost != null ) {
					withEventsField_cMenuItemPost.Click -= cMenuItemPost_Click;
				}

				withEventsField_cMenuItemPost = value;

				if( withEventsField_cMenuItemPost != null ) {
					withEventsField_cMenuItemPost.Click += cMenuItemPost_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_cMenuItemRemove;
		internal System.Windows.Forms.MenuItem cMenuItemRemove {
			get { return withEventsField_cMenuItemRemove; }
			set {
				if( withEventsField_cMenuItemRemove != null ) {
					withEventsField_cMenuItemRemove.Click -= cMenuItemRemove_Click;
				}

				withEventsField_cMenuItemRemove = value;

				if( withEventsField_cMenuItemRemove != null ) {
					withEventsField_cMenuItemRemove.Click += cMenuItemRemove_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_cMenuItemReset;
		internal System.Windows.Forms.MenuItem cMenuItemReset {
			get { return withEventsField_cMenuItemReset; }
			set {
				if( withEventsField_cMenuItemReset != null ) {
					withEventsField_cMenuItemReset.Click -= cMenuItemReset_Click;
				}

				withEventsField_cMenuItemReset = value;

				if( withEventsField_cMenuItemReset != null ) {
					withEventsField_cMenuItemReset.Click += cMenuItemReset_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_cMenuItemView;
		internal System.Windows.Forms.MenuItem cMenuItemView {
			get { return withEventsField_cMenuItemView; }
			set {
				if( withEventsField_cMenuItemView != null ) {
					withEventsField_cMenuItemView.Click -= cMenuItemView_Click;
				}

				withEventsField_cMenuItemView = value;

				if( withEventsField_cMenuItemView != null ) {
					withEventsField_cMenuItemView.Click += cMenuItemView_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_cMenuItemError;
		internal System.Windows.Forms.MenuItem cMenuItemError {
			get { return withEventsField_cMenuItemError; }
			set {
				if( withEventsField_cMenuItemError != null ) {
					withEventsField_cMenuItemError.Click -= cMenuItemError_Click;
				}

				withEventsField_cMenuItemError = value;

				if( withEventsField_cMenuItemError != null ) {
					withEventsField_cMenuItemError.Click += cMenuItemError_Click;
				}
			}
		}
		#endregion
		#region "View"

		/// <summary>
		/// Parent of the scan-code, complete and posted view items; SetupForm decides which filters
		/// the user may toggle.
		/// </summary>
		internal System.Windows.Forms.MenuItem MenuView;
		private System.Windows.Forms.MenuItem		withEventsField_MenuViewCodes;
		internal System.Windows.Forms.MenuItem MenuViewCodes {
			get { return withEventsField_MenuViewCodes; }
			set {
				if( withEventsField_MenuViewCodes != null ) {
					withEventsField_MenuViewCodes.Click -= MenuViewCodes_Click;
				}

				withEventsField_MenuViewCodes = value;

				if( withEventsField_MenuViewCodes != null ) {
					withEventsField_MenuViewCodes.Click += MenuViewCodes_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_MenuViewComplete;
		internal System.Windows.Forms.MenuItem MenuViewComplete {
			get { return withEventsField_MenuViewComplete; }
			set {
				if( withEventsField_MenuViewComplete != null ) {
					withEventsField_MenuViewComplete.Click -= MenuViewCompleted_Click;
				}

				withEventsField_MenuViewComplete = value;

				if( withEventsField_MenuViewComplete != null ) {
					withEventsField_MenuViewComplete.Click += MenuViewCompleted_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_MenuViewPosted;
		internal System.Windows.Forms.MenuItem MenuViewPosted {
			get { return withEventsField_MenuViewPosted; }
			set {
				if( withEventsField_MenuViewPosted != null ) {
					withEventsField_MenuViewPosted.Click -= MenuViewPosted_Click;
				}

				withEventsField_MenuViewPosted = value;

				if( withEventsField_MenuViewPosted != null ) {
					withEventsField_MenuViewPosted.Click += MenuViewPosted_Click;
				}
			}
		}
		#endregion
		#region "Actions"

		private System.Windows.Forms.MainMenu mainMenu1;
		/// <summary>
		/// Parent of the bulk actions. Remove and Clean are submenu holders with no Click handlers
		/// of their own.
		/// </summary>
		internal System.Windows.Forms.MenuItem MenuActions;
		private System.Windows.Forms.MenuItem		withEventsField_MenuActionSave;
		internal System.Windows.Forms.MenuItem MenuActionSave {
			get { return withEventsField_MenuActionSave; }
			set {
				if( withEventsField_MenuActionSave != null ) {
					withEventsField_MenuActionSave.Click -= MenuActionSave_Click;
				}

				withEventsField_MenuActionSave = value;

				if( withEventsField_MenuActionSave != null ) {
					withEventsField_MenuActionSave.Click += MenuActionSave_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_MenuActionRecall;
		internal System.Windows.Forms.MenuItem MenuActionRecall {
			get { return withEventsField_MenuActionRecall; }
			set {
				if( withEventsField_MenuActionRecall != null ) {
					withEventsField_MenuActionRecall.Click -= MenuActionRecall_Click;
				}

				withEventsField_MenuActionRecall = value;

				if( withEventsField_MenuActionRecall != null ) {
					withEventsField_MenuActionRecall.Click += MenuActionRecall_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_MenuActionsPost;
		internal System.Windows.Forms.MenuItem MenuActionsPost {
			get { return withEventsField_MenuActionsPost; }
			set {
				if( withEventsField_MenuActionsPost != null ) {
					withEventsField_MenuActionsPost.Click -= MenuActionsPost_Click;
				}

				withEventsField_MenuActionsPost = value;

				if( withEventsField_MenuActionsPost != null ) {
					withEventsField_MenuActionsPost.Click += MenuActionsPost_Click;
				}
			}
		}

		internal System.Windows.Forms.MenuItem MenuActionRemove;
		private System.Windows.Forms.MenuItem		withEventsField_MenuActionRemovePosted;
		internal System.Windows.Forms.MenuItem MenuActionRemovePosted {
			get { return withEventsField_MenuActionRemovePosted; }
			set {
				if( withEventsField_MenuActionRemovePosted != null ) {
					withEventsField_MenuActionRemovePosted.Click -= MenuActionRemovePosted_Click;
				}

				withEventsField_MenuActionRemovePosted = value;

				if( withEventsField_MenuActionRemovePosted != null ) {
					withEventsField_MenuActionRemovePosted.Click += MenuActionRemovePosted_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_MenuActionRemoveCompleted;
		internal System.Windows.Forms.MenuItem MenuActionRemoveCompleted {
			get { return withEventsField_MenuActionRemoveCompleted; }
			set {
				if( withEventsField_MenuActionRemoveCompleted != null ) {
					withEventsField_MenuActionRemoveCompleted.Click -= MenuActionRemoveCompleted_Click;
				}

				withEventsField_MenuActionRemoveCompleted = value;

				if( withEventsField_MenuActionRemoveCompleted != null ) {
					withEventsField_MenuActionRemoveCompleted.Click += MenuActionRemoveCompleted_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_MenuActionRemoveSaved;
		internal System.Windows.Forms.MenuItem MenuActionRemoveSaved {
			get { return withEventsField_MenuActionRemoveSaved; }
			set {
				if( withEventsField_MenuActionRemoveSaved != null ) {
					withEventsField_MenuActionRemoveSaved.Click -= MenuActionRemoveSaved_Click;
				}

				withEventsField_MenuActionRemoveSaved = value;

				if( withEventsField_MenuActionRemoveSaved != null ) {
					withEventsField_MenuActionRemoveSaved.Click += MenuActionRemoveSaved_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_MenuActionRemoveNew;
		internal System.Windows.Forms.MenuItem MenuActionRemoveNew {
			get { return withEventsField_MenuActionRemoveNew; }
			set {
				if( withEventsField_MenuActionRemoveNew != null ) {
					withEventsField_MenuActionRemoveNew.Click -= MenuActionRemoveNew_Click;
				}

				withEventsField_MenuActionRemoveNew = value;

				if( withEventsField_MenuActionRemoveNew != null ) {
					withEventsField_MenuActionRemoveNew.Click += MenuActionRemoveNew_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_MenuActionRemoveAll;
		internal System.Windows.Forms.MenuItem MenuActionRemoveAll {
			get { return withEventsField_MenuActionRemoveAll; }
			set {
				if( withEventsField_MenuActionRemoveAll != null ) {
					withEventsField_MenuActionRemoveAll.Click -= MenuActionRemoveAll_Click;
				}

				withEventsField_MenuActionRemoveAll = value;

				if( withEventsField_MenuActionRemoveAll != null ) {
					withEventsField_MenuActionRemoveAll.Click += MenuActionRemoveAll_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_MenuActionsReset;
		internal System.Windows.Forms.MenuItem MenuActionsReset {
			get { return withEventsField_MenuActionsReset; }
			set {
				if( withEventsField_MenuActionsReset != null ) {
					withEventsField_MenuActionsReset.Click -= MenuActionsReset_Click;
				}

				withEventsField_MenuActionsReset = value;

				if( withEventsField_MenuActionsReset != null ) {
					withEventsField_MenuActionsReset.Click += MenuActionsReset_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_MenuActionsCreate;
		internal System.Windows.Forms.MenuItem MenuActionsCreate {
			get { return withEventsField_MenuActionsCreate; }
			set {
				if( withEventsField_MenuActionsCreate != null ) {
					withEventsField_MenuActionsCreate.Click -= MenuActionsCreate_Click;
				}

				withEventsField_MenuActionsCreate = value;

				if( withEventsField_MenuActionsCreate != null ) {
					withEventsField_MenuActionsCreate.Click += MenuActionsCreate_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_MenuActionsLoad;
		internal System.Windows.Forms.MenuItem MenuActionsLoad {
			get { return withEventsField_MenuActionsLoad; }
			set {
				if( withEventsField_MenuActionsLoad != null ) {
					withEventsField_MenuActionsLoad.Click -= MenuActionsLoad_Click;
				}

				withEventsField_MenuActionsLoad = value;

				if( withEventsField_MenuActionsLoad != null ) {
					withEventsField_MenuActionsLoad.Click += MenuActionsLoad_Click;
				}
			}
		}

		internal System.Windows.Forms.MenuItem MenuActionClean;
		private System.Windows.Forms.MenuItem		withEventsField_MenuActionCleanPurge;
		internal System.Windows.Forms.MenuItem MenuActionCleanPurge {
			get { return withEventsField_MenuActionCleanPurge; }
			set {
				if( withEventsField_MenuActionCleanPurge != null ) {
					withEventsField_MenuActionCleanPurge.Click -= MenuActionCleanPurge_Click;
				}

				withEventsField_MenuActionCleanPurge = value;

				if( withEventsField_MenuActionCleanPurge != null ) {
					withEventsField_MenuActionCleanPurge.Click += MenuActionCleanPurge_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_MenuActionCleanReCreate;
		internal System.Windows.Forms.MenuItem MenuActionCleanReCreate {
			get { return withEventsField_MenuActionCleanReCreate; }
			set {
				if( withEventsField_MenuActionCleanReCreate != null ) {
					withEventsField_MenuActionCleanReCreate.Click -= MenuActionCleanReCreate_Click;
				}

				withEventsField_MenuActionCleanReCreate = value;

				if( withEventsField_MenuActionCleanReCreate != null ) {
					withEventsField_MenuActionCleanReCreate.Click += MenuActionCleanReCreate_Click;
				}
			}
		}

		private System.Windows.Forms.MenuItem		withEventsField_MenuActionsExit;
		internal System.Windows.Forms.MenuItem MenuActionsExit {
			get { return withEventsField_MenuActionsExit; }
			set {
				if( withEventsField_MenuActionsExit != null ) {
					withEventsField_MenuActionsExit.Click -= MenuActionsExit_Click;
				}

				withEventsField_MenuActionsExit = value;

				if( withEventsField_MenuActionsExit != null ) {
					withEventsField_MenuActionsExit.Click += MenuActionsExit_Click;
				}
			}
		}
		#endregion

		/// <summary>
		/// Load and Deactivate are hooked here, but Activated is hooked only inside frm_Load, after
		/// the resident controls it uses have been created.
		/// </summary>
		public gfrmMain( ) : base( GlobalInfo.gblProgram ) {
			Load += frm_Load;
			Deactivate += frm_Deactivate;
			Click += frmMain_Click;

			//This call is required by the Windows Form Designer.
			InitializeComponent( );
		}

		/// <summary>
		/// Disposes the designer container's components along with the form.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing && components != null ) {
				components.Dispose( );
			}

			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the fixed grid, the menus and their translated captions. SetupForm later moves
		/// and resizes the header, grid and bottom panel to fit the current program and display
		/// factor.
		/// </summary>
		private void InitializeComponent( ) {
			components = new System.ComponentModel.Container( );
			lblHeader = new System.Windows.Forms.Label( );
			dgMain = new gcntDataGrid( );
			cMenuItems = new System.Windows.Forms.ContextMenu( );
			cMenuItemError = new System.Windows.Forms.MenuItem( );
			cMenuItemSave = new System.Windows.Forms.MenuItem( );
			cMenuItemRecall = new System.Windows.Forms.MenuItem( );
			cMenuItemPost = new System.Windows.Forms.MenuItem( );
			cMenuItemRemove = new System.Windows.Forms.MenuItem( );
			cMenuItemReset = new System.Windows.Forms.MenuItem( );
			cMenuItemView = new System.Windows.Forms.MenuItem( );
			MenuViewCodes = new System.Windows.Forms.MenuItem( );
			MenuViewComplete = new System.Windows.Forms.MenuItem( );
			MenuViewPosted = new System.Windows.Forms.MenuItem( );
			MenuView = new System.Windows.Forms.MenuItem( );
			mainMenu1 = new System.Windows.Forms.MainMenu( );
			MenuActions = new System.Windows.Forms.MenuItem( );
			MenuActionSave = new System.Windows.Forms.MenuItem( );
			MenuActionRecall = new System.Windows.Forms.MenuItem( );
			MenuActionsPost = new System.Windows.Forms.MenuItem( );
			MenuActionRemove = new System.Windows.Forms.MenuItem( );
			MenuActionRemovePosted = new System.Windows.Forms.MenuItem( );
			MenuActionRemoveCompleted = new System.Windows.Forms.MenuItem( );
			MenuActionRemoveSaved = new System.Windows.Forms.MenuItem( );
			MenuActionRemoveNew = new System.Windows.Forms.MenuItem( );
			MenuActionRemoveAll = new System.Windows.Forms.MenuItem( );
			MenuActionsReset = new System.Windows.Forms.MenuItem( );
			MenuActionsCreate = new System.Windows.Forms.MenuItem( );
			MenuActionsLoad = new System.Windows.Forms.MenuItem( );
			MenuActionClean = new System.Windows.Forms.MenuItem( );
			MenuActionCleanPurge = new System.Windows.Forms.MenuItem( );
			MenuActionCleanReCreate = new System.Windows.Forms.MenuItem( );
			MenuActionsExit = new System.Windows.Forms.MenuItem( );
			SuspendLayout( );

			// lblHeader
			lblHeader.Font = new Font( "Tahoma", 10F, FontStyle.Bold );
			lblHeader.Location = new Point( 0, 5 );
			lblHeader.Name = "lblHeader";
			lblHeader.Size = new Size( 240, 19 );
			lblHeader.TabIndex = 4;
			lblHeader.Text = "Handheld Systems";
			lblHeader.TextAlign = ContentAlignment.TopCenter;

			// dgMain
			dgMain.BackgroundColor = Color.FromArgb( 128, 128, 128 );
			dgMain.HeaderForeColor = SystemColors.ControlText;
			dgMain.Location = new Point( 8, 70 );
			dgMain.Name = "dgMain";
			dgMain.RowHeadersVisible = false;
			dgMain.Size = new Size( 228, 152 );
			dgMain.TabIndex = 2;

			// cMenuItems
			cMenuItems.MenuItems.Add( cMenuItemError );
			cMenuItems.MenuItems.Add( cMenuItemSave );
			cMenuItems.MenuItems.Add( cMenuItemRecall );
			cMenuItems.MenuItems.Add( cMenuItemPost );
			cMenuItems.MenuItems.Add( cMenuItemRemove );
			cMenuItems.MenuItems.Add( cMenuItemReset );
			cMenuItems.MenuItems.Add( cMenuItemView );

			cMenuItemError.Text = GlobalInfo.Translation.Translate( "View Error" );
			cMenuItemSave.Text = GlobalInfo.Translation.Translate( R.gcSave );
			cMenuItemRecall.Text = GlobalInfo.Translation.Translate( "Recall" );
			cMenuItemPost.Text = GlobalInfo.Translation.Translate( R.gcPost );
			cMenuItemRemove.Text = GlobalInfo.Translation.Translate( R.gcRemove );
			cMenuItemReset.Text = GlobalInfo.Translation.Translate( R.gcReset );
			cMenuItemView.Text = GlobalInfo.Translation.Translate( R.gcView );

			// View menu
			MenuViewCodes.Text = GlobalInfo.Translation.Translate( R.gcScanCodes );
			MenuViewComplete.Text = GlobalInfo.Translation.Translate( "Complete" );
			MenuViewPosted.Text = GlobalInfo.Translation.Translate( "Posted" );

			MenuView.MenuItems.Add( MenuViewCodes );
			MenuView.MenuItems.Add( MenuViewComplete );
			MenuView.MenuItems.Add( MenuViewPosted );
			MenuView.Text = GlobalInfo.Translation.Translate( R.gcView );

			// mainMenu1
			mainMenu1.MenuItems.Add( MenuView );
			mainMenu1.MenuItems.Add( MenuActions );

			// Actions menu
			MenuActions.MenuItems.Add( MenuActionSave );
			MenuActions.MenuItems.Add( MenuActionRecall );
			MenuActions.MenuItems.Add( MenuActionsPost );
			MenuActions.MenuItems.Add( MenuActionRemove );
			MenuActions.MenuItems.Add( MenuActionsReset );
			MenuActions.MenuItems.Add( MenuActionsCreate );
			MenuActions.MenuItems.Add( MenuActionsLoad );
			MenuActions.MenuItems.Add( MenuActionClean );
			MenuActions.MenuItems.Add( MenuActionsExit );
			MenuActions.Text = GlobalInfo.Translation.Translate( R.gcActions );

			MenuActionSave.Text = GlobalInfo.Translation.Translate( R.gcSave );
			MenuActionRecall.Text = GlobalInfo.Translation.Translate( "Recall" );
			MenuActionsPost.Text = GlobalInfo.Translation.Translate( R.gcPost );

			MenuActionRemove.MenuItems.Add( MenuActionRemovePosted );
			MenuActionRemove.MenuItems.Add( MenuActionRemoveCompleted );
			MenuActionRemove.MenuItems.Add( MenuActionRemoveSaved );
			MenuActionRemove.MenuItems.Add( MenuActionRemoveNew );
			MenuActionRemove.MenuItems.Add( MenuActionRemoveAll );
			MenuActionRemove.Text = GlobalInfo.Translation.Translate( R.gcRemove );

			MenuActionRemovePosted.Text = GlobalInfo.Translation.Translate( "Posted" );
			MenuActionRemoveCompleted.Text = GlobalInfo.Translation.Translate( "Completed" );
			MenuActionRemoveSaved.Text = GlobalInfo.Translation.Translate( "Saved" );
			MenuActionRemoveNew.Text = GlobalInfo.Translation.Translate( "New" );
			MenuActionRemoveAll.Text = GlobalInfo.Translation.Translate( "All" );

			MenuActionsReset.Text = GlobalInfo.Translation.Translate( R.gcReset );
			MenuActionsCreate.Text = GlobalInfo.Translation.Translate( "Create" );
			MenuActionsLoad.Text = GlobalInfo.Translation.Translate( R.gcLoad );

			MenuActionClean.MenuItems.Add( MenuActionCleanPurge );
			MenuActionClean.MenuItems.Add( MenuActionCleanReCreate );
			MenuActionClean.Text = GlobalInfo.Translation.Translate( "Clean" );

			MenuActionCleanPurge.Text = GlobalInfo.Translation.Translate( "Purge" );
			MenuActionCleanReCreate.Text = GlobalInfo.Translation.Translate( "Recreate" );

			MenuActionsExit.Text = GlobalInfo.Translation.Translate( R.gcExit );

			// gfrmMain
			AutoScaleDimensions = new SizeF( 96F, 96F );
			AutoScaleMode = AutoScaleMode.Dpi;
			BackColor = SystemColors.Window;
			ClientSize = new Size( 387, 303 );
			Controls.Add( dgMain );
			Controls.Add( lblHeader );
			Menu = mainMenu1;
			Name = "gfrmMain";
			Text = GlobalInfo.Translation.Translate( "Main" );
			ResumeLayout( false );
		}

		// Business Banner ***********************************************************
		private void SetupForm( ) {
			// SetupForm rebuilds the form for the current program's settings: the view-filter
			// menus, the header, the bottom entry and button panel, and the grid bounds. It is
			// called on first activation and again from MenuServicesSettings.
			gclsInfo.eShow  show;
			eFieldType	EntryType;
			Panel		mPanel;
			string		buttonText;
			int			maxRow;

			// Maps the setting to menu state. AlwaysOn and Disabled lock the menu with the filter
			// on or off, and InitiallyOn and InitiallyOff leave it togglable with that starting
			// value. Any other value leaves the filter as it was.
			show = GlobalInfo.Info.StatusComplete;

			switch( show ) {
				case gclsInfo.eShow.AlwaysOn:
					MenuViewComplete.Enabled = false;

					GlobalInfo.Status.StatusComplete = true;

					break;

				case gclsInfo.eShow.Disabled:
					MenuViewComplete.Enabled = false;

					GlobalInfo.Status.StatusComplete = false;

					break;

				case gclsInfo.eShow.InitiallyOn:
					MenuViewComplete.Enabled = true;

					GlobalInfo.Status.StatusComplete = true;

					break;

				case gclsInfo.eShow.InitiallyOff:
					MenuViewComplete.Enabled = true;

					GlobalInfo.Status.StatusComplete = false;

					break;
			}

			// The check mark follows the status flag itself, so it is right even when no case
			// above matched.
			MenuViewComplete.Checked = GlobalInfo.Status.StatusComplete;

			// Same four-way mapping as above, applied to the posted filter.
			show = GlobalInfo.Info.StatusPosted;

			switch( show ) {
				case gclsInfo.eShow.AlwaysOn:
					MenuViewPosted.Enabled = false;

					GlobalInfo.Status.StatusPosted = true;

					break;

				case gclsInfo.eShow.Disabled:
					MenuViewPosted.Enabled = false;

					GlobalInfo.Status.StatusPosted = false;

					break;

				case gclsInfo.eShow.InitiallyOn:
					MenuViewPosted.Enabled = true;

					GlobalInfo.Status.StatusPosted = true;

					break;

				case gclsInfo.eShow.InitiallyOff:
					MenuViewPosted.Enabled = true;

					GlobalInfo.Status.StatusPosted = false;

					break;
			}

			MenuViewPosted.Checked = GlobalInfo.Status.StatusPosted;

			this.Text = GlobalInfo.gblSystemName;

			lblHeader.Text = GlobalInfo.gblSystemNameLocal;
			// Scales the design height to the screen; a height factor of 1.5 gives (int)(19 * 1.5)
			// = 28 pixels.
			lblHeader.Height = ( int )( 19 * GlobalInfo.gblDisplayFactor.Height );

			Window.Top( lblHeader );
			Window.Center( lblHeader );

			// With no extra-information name the View item is disabled; otherwise its caption
			// becomes the translated "View" followed by that name.
			if( GlobalInfo.gblNewInfo.Length == 0 ) {
				cMenuItemView.Enabled = false;
			} else {
				cMenuItemView.Text = GlobalInfo.Translation.Translate( R.gcView ) + " " + GlobalInfo.gblNewInfo;
			}

			// Destroy controls on panel C
			if( cChain != null ) {
				// Tears down the previous panel before rebuilding it. Setting the properties to
				// null runs their setters, which unhook KeyPress and Click from the old controls;
				// then the old PanelMain is taken off the form.
				cChain.Dispose( );

				cChain = null;
				tbEntry = null;
				btnNew = null;
				btnExit = null;

				for( int i = 0; i <= Controls.Count - 2; i++ ) {
					if( Controls[i].Name == "PanelMain" ) {
						Controls.Remove( Controls[i] );

						break;
					}
				}
			}

			// The new chain's main panel is added before any text boxes or buttons are created on
			// it.
			cChain = new ControlChain( this );

			Controls.Add( cChain.CreateMainPanel( ) );

			// Open-only mode gets no entry box. The Unknown type also creates none, and the Other
			// type labels the box with the info name and the document message.
			if( GlobalInfo.Info.OrderEntry != gclsInfo.eEntry.NotOrder_OpenOnly ) {
				EntryType = GlobalInfo.Individual.EntryType( );

				switch( EntryType ) {
					case eFieldType.Unknown:
						break;

					case eFieldType.Other:
						tbEntry = cChain.CreateTB( EntryType, GlobalInfo.gblInfoName, GlobalInfo.gblMsg + ":" );

						break;

					default:
						tbEntry = cChain.CreateTB( EntryType );

						break;
				}
			}

			// The Exit button is always created. The New button exists unless the mode is
			// entry-only, and takes the "ButtonText" setting, or Accept for entry-and-accept, or
			// "New".
			mPanel  = cChain.CreatePanel( "Buttons" );

			btnExit = cChain.CreateBTN( mPanel, "Exit", "Exit" );
			btnExit.DialogResult = DialogResult.OK;
			btnExit.Click += btnExit_Click;

			Window.HDistribute( btnExit );

			if( GlobalInfo.Info.OrderEntry != gclsInfo.eEntry.EntryOnly ) {
				buttonText = GlobalInfo.Info.FindInfoString( "ButtonText", string.Empty, GlobalInfo.gblProgram );

				if( string.IsNullOrEmpty( buttonText ) ) {
					buttonText = GlobalInfo.Info.OrderEntry == gclsInfo.eEntry.EntryAndAccept ? R.gcAccept : "New";
				}

				btnNew = cChain.CreateBTN( mPanel, "New", buttonText );
				btnNew.Click += btnNew_Click;
				// New is enabled only when creation is allowed at all and the "AllowNew" setting
				// is not No.
				btnNew.Enabled = GlobalInfo.Info.Create != gclsInfo.eCreate.No && GlobalInfo.Info.IsNotNo( "AllowNew", GlobalInfo.gblProgram );

				Window.HDistribute( btnNew, btnExit );
			}

			// SetPanels lays out the sub-panels and returns the total height, which becomes the
			// main panel's height before it is docked at the bottom of the form.
			cChain.DistributePanels( );

			maxRow = 0;

			cChain.MainPanel.Height = cChain.SetPanels( ref maxRow );

			cChain.MainPanel.AutoScroll = false;

			Window.Bottom( cChain.MainPanel );

			if( tbEntry != null ) {
				// Indents the entry box's panel by 10 pixels, scaled; a width factor of 2 gives
				// 20.
				tbEntry.Parent.Left = ( int )( 10 * GlobalInfo.gblDisplayFactor.Width );
			}

			bUpdate = GlobalInfo.Info.IsYes( "Update", string.Empty, GlobalInfo.gblProgram );

			// The grid fills the gap between header and bottom panel. With header top 5, height 19
			// and border 2 the grid starts at 26; with the panel top at 250 its height is 250 - 26
			// - 2 = 222.
			dgMain.Top = lblHeader.Top + lblHeader.Height + GlobalInfo.HeightBorder;
			dgMain.Height = cChain.MainPanel.Top - dgMain.Top - GlobalInfo.HeightBorder;
		}

		/// <summary>
		/// Rebuilds the grid's column layout for the current status view. LoadData binds the data
		/// source first, and the style's MappingName matches that view, so the column lookups below
		/// find the bound table's columns.
		/// </summary>
		private void SetTableStyle( ) {
			DataGridTableStyle  ts  = new DataGridTableStyle( );
			ts.MappingName = GlobalInfo.Status.View;

			int c = 0;
			dgMain.Font = cChain.SizedFont( dgMain );

			dgMain.TableStyles.Add( ts );

			var boldArial = new Font( dgMain.Font.Name, dgMain.Font.Size, FontStyle.Bold );
			int	gridLen = 35;

			// Widths are measured from sample strings in the grid font, so the ID column fits nine
			// digits whatever the screen scaling.
			int colLen = ( int )dgMain.CreateGraphics( ).MeasureString( " 000000000 ", dgMain.Font ).Width;
			gridLen += colLen;

			ts.GridColumnStyles[clsStatus.ColIID].Width = colLen;
			ts.GridColumnStyles[clsStatus.ColIID].HeaderText = "ID     ";

			// Width zero hides this column; DoAction and MouseDown still read the row's key from
			// the grid data directly.
			ts.GridColumnStyles[clsStatus.ColSID].Width = 0;
			ts.GridColumnStyles[clsStatus.ColSID].HeaderText = string.Empty;

			colLen = ( int )( dgMain.CreateGraphics( ).MeasureString( "  " + GlobalInfo.gblInfoName, boldArial ) ).Width;
			gridLen += colLen;
			ts.GridColumnStyles[clsStatus.ColEXTRA].Width = colLen;
			ts.GridColumnStyles[clsStatus.ColEXTRA].HeaderText = "  " + GlobalInfo.gblInfoName;

			colLen = ( int )dgMain.CreateGraphics( ).MeasureString( " In Process ", dgMain.Font ).Width;
			gridLen += colLen;

			ts.GridColumnStyles[clsStatus.ColSTATUS].Width = colLen;

			dgMain.Left = 3;
			dgMain.Width = ClientRectangle.Width - 6;

			// Whatever width is left goes to the extra column. With a grid 234 wide at left 3 and
			// gridLen 245, c = 234 - 245 - 3 - 5 = -19, so that column shrinks by 19.
			c = dgMain.Width - gridLen - dgMain.Left - 5;
			ts.GridColumnStyles[clsStatus.ColEXTRA].Width += c;

			// Saved widths and sort, keyed by form name plus system, are applied last and override
			// the computed widths.
			Window.RestoreColumnWidths( dgMain.TableStyles[0], Name + GlobalInfo.gblSystem );
			Window.RestoreColumnSort( dgMain, Name + GlobalInfo.gblSystem );
		}

		/// <summary>
		/// Reloads the grid. Queued postings are checked first so that their results show in the
		/// view, and a failing view query leaves the grid empty rather than throwing.
		/// </summary>
		private void LoadData( ) {
			Window.Waiting( true );

			CheckQueued( );

			try {
				dgMain.DataSource = GlobalInfo.Status.InfoView( );
			} catch {
				dgMain.DataSource = null;
			}

			// Both branches rebuild the style; existing styles are cleared first so that only one
			// style maps to the view.
			if( dgMain.TableStyles.Count == 0 ) {
				SetTableStyle( );
			} else {
				// Reset the table styles
				dgMain.TableStyles.Clear( );
				SetTableStyle( );
			}

			// While any document is still queued, the timer fires after five seconds. Its handler
			// stops it and calls LoadData, which starts it again, so polling goes on until none
			// are queued.
			if( GlobalInfo.Status.LookUpByState( clsStatus.eState.eStateQueued ) ) {
				if( timerQueue == null ) {
					timerQueue = new System.Windows.Forms.Timer( );
					timerQueue.Tick += OnQueueTimedEvent;
				}

				timerQueue.Interval = 5000;

				timerQueue.Enabled = true;
			}

			Window.Waiting( false );

			if( tbEntry != null ) {
				// Returns focus to the entry box so the next scan or keystroke goes there.
				cChain.ForceFocus( tbEntry );
			}
		}

		/// <summary>
		/// Does nothing before LoadData has created the timer.
		/// </summary>
		private void DisableTimer( ) {
			if( timerQueue != null ) {
				timerQueue.Enabled = false;
			}
		}

		/// <summary>
		/// Stops the timer first so that a slow reload cannot be reentered by the next tick.
		/// </summary>
		private void OnQueueTimedEvent( object source, EventArgs e ) {
			DisableTimer( );
			LoadData( );
		}

		/// <summary>
		/// Walks every queued record and checks each with CheckQueue. Any exception ends the walk
		/// silently, and the finally block hides the message and clears the reentry flag either
		/// way.
		/// </summary>
		private void CheckQueued( ) {
			if( bInQueueEvent ) {
				return;
			}

			bInQueueEvent = true;

			try {
				if( GlobalInfo.Status.LookUpByState( clsStatus.eState.eStateQueued ) ) {
					GlobalInfo.gblMessage.ShowMessage( "Checking queue" );

					while( !GlobalInfo.Status.EOF( ) ) {
						GlobalInfo.Status.NextMatch( );

						CheckQueue( );
					}
				}
			} catch {
			} finally{
				GlobalInfo.gblMessage.HideMessage( );

				bInQueueEvent = false;
			}
		}

		/// <summary>
		/// Asks the server for the current record's queue status and acts on the reply. A null or
		/// malformed reply leaves the XML empty, the status stays empty, and no case runs.
		/// </summary>
		private void CheckQueue( ) {
			string				response;
			System.Xml.XmlDocument xml      = new System.Xml.XmlDocument( );
			System.Xml.XmlNodeList xmlNodes;
			string				status   = string.Empty;
			string				xmlInfo  = string.Empty;

			response = GlobalInfo.SYSPRO.QueuedCheck( GlobalInfo.Status.QueueID );

			try {
				xml.Load( new System.IO.StringReader( response.ToString( ) ) );
			} catch {
			}

			xmlNodes = xml.GetElementsByTagName( "Status" );

			if( xmlNodes.Count > 0 ) {
				status = xmlNodes[0].InnerText;
			}

			switch( status ) {
				// Complete: the XMLOut text is handed to mdlPost.PostReturn. An empty XMLOut
				// reports an invalid response for this document's ID and stops there.
				case "Complete":

					xmlNodes = xml.GetElementsByTagName( "XMLOut" );

					if( xmlNodes.Count > 0 ) {
						xmlInfo = xmlNodes[0].InnerText;
					}

					if( string.IsNullOrEmpty( xmlInfo ) ) {
						Window.mBoxError( "Invalid response from queued posting of shipment " + GlobalInfo.Status.ID );

						return;
					}

					mdlPost.PostReturn( xmlInfo );

					break;

				// Unknown marks the document as Error. Pending, and any other status, leaves it
				// queued for the next poll.
				case "Unknown":
					GlobalInfo.Status.UpdateState = clsStatus.eState.eStateError;

					break;

				case "Pending":
					break;
			}
		}

		/// <summary>
		/// Tapping the form outside the grid clears the grid's row selection.
		/// </summary>
		private void frmMain_Click( object sender, EventArgs e ) {
			if( dgMain.CurrentRowIndex > -1 ) {
				dgMain.UnSelect( dgMain.CurrentRowIndex );
			}
		}

		/// <summary>
		/// Skips everything while the app is exiting or an items dialog is open. It points the
		/// shared message service and network image at this form's controls each time.
		/// </summary>
		private void frm_Activated( object sender, EventArgs e ) {
			if( gmdlMain.Exiting || DoNotActivate ) {
				return;
			}

			bActivated = true;

			GlobalInfo.gblMessage.Msg = msg;

			NetworkStatus.Image = imgSignal;

			// The first activation builds the form. Later ones put back this form's program if
			// another form changed GlobalInfo.gblProgram.
			if( lclProgram == 0 ) {
				SetupForm( );

				lclProgram = GlobalInfo.gblProgram;
			} else if( lclProgram != GlobalInfo.gblProgram ) {
				GlobalInfo.gblProgram = lclProgram;
			}

			// If this form is already recorded as current, activation does not reload, so
			// returning focus does not re-query the list.
			if( gmdlMain.CurrentForm == Name ) {
				return;
			}

			LoadData( );

			gmdlMain.CurrentForm = Name;
			gmdlMain.ReturnForm = this;

			My.MyProject.Forms.Splash.Hide( );
		}

		/// <summary>
		/// Stops queue polling and detaches the network image while the form is in the background.
		/// </summary>
		private void frm_Deactivate( object sender, EventArgs e ) {
			if( !bActivated ) {
				return;
			}

			if( timerQueue != null ) {
				timerQueue.Enabled = false;
			}

			NetworkStatus.Image = null;

			bActivated = false;
		}

		/// <summary>
		/// Drops the shared items and new-document form references.
		/// </summary>
		private void frm_Closing( object sender, EventArgs e ) {
			My.MyProject.Forms.gfrmItems = null;
			My.MyProject.Forms.gfrmNew = null;
		}

		/// <summary>
		/// Creates the resident hidden controls and the network image before anything that uses
		/// them. It then hooks Activated and calls it directly, so the first setup and load happen
		/// during Load.
		/// </summary>
		private void frm_Load( object sender, EventArgs e ) {
			Window.GlobalFormSetup( this );

			//  Dynamic and resident controls
			msg = new gcntlMsg( );
			msg.Visible = false;
			Controls.Add( msg );
			msg.Setup( );

			Verify = new gcntlVerify( );
			Verify.Visible = false;
			Controls.Add( Verify );

			cntlLoadID = new gcntlID( );
			cntlLoadID.Visible = false;
			Controls.Add( cntlLoadID );
			cntlLoadID.Setup( );

			DisplayInfo = new gcntlInfo( );
			DisplayInfo.Visible = false;
			Controls.Add( DisplayInfo );
			DisplayInfo.Setup( );

			imgSignal = NetworkStatus.CreateImage( );
			Controls.Add( imgSignal );

			// Activate the menus
			gmdlMenus.AddQueries( this );
			gmdlMenus.AddModules( this );
			gmdlMenus.AddHelp( this );
			gmdlMenus.AddContextMenu( this );

			Activated += frm_Activated;

			frm_Activated( sender, e );

			// Then set window state
			bMaximized = Window.Restore( this );
		}

		private void MenuActionsExit_Click( object sender, EventArgs e ) {
			gmdlMain.ExitSystem( );
		}

		/// <summary>
		/// Re-applies settings: rebuilds this form, rebuilds the items form and clears its view if
		/// it is loaded, then reloads the list.
		/// </summary>
		private void MenuServicesSettings( object sender, EventArgs e ) {
			SetupForm( );

			if( GlobalInfo.ItemsFormLoaded ) {
				My.MyProject.Forms.gfrmItems.SetupForm( );

				GlobalInfo.Items.ClearView( );
			}

			LoadData( );
		}

		private void MenuViewCodes_Click( object sender, EventArgs e ) {
			gmdlMain.ShowCodes( );
		}

		/// <summary>
		/// Follows the create mode. Open mode with entry-and-accept processes the typed text, and
		/// otherwise opens the new-document form. Scan mode retrieves a new document and shows the
		/// items form if that succeeds. The server mode asks the server for the next document
		/// through CreateViaAOM.
		/// </summary>
		private void btnNew_Click( object sender, EventArgs e ) {
			GlobalInfo.Items.ParentView = 0;

			switch( GlobalInfo.Info.Create ) {
				case gclsInfo.eCreate.AtOpen:
					if( GlobalInfo.Info.OrderEntry == gclsInfo.eEntry.EntryAndAccept ) {
						// An empty entry box only shows a prompt. The button is disabled while the
						// input is processed so that it cannot be pressed twice.
						if( tbEntry.TextLength == 0 ) {
							Window.mBox( "Please enter document to process", GlobalInfo.gblSystemName );

							break;
						}

						btnNew.Enabled = false;

						ProcessInput( tbEntry.Text );

						btnNew.Enabled = true;
					} else {
						My.MyProject.Forms.gfrmNew.Show( );

						My.MyProject.Forms.gfrmNew.txtNew.Focus( );
					}

					break;

				case gclsInfo.eCreate.AtScan:
					btnNew.Enabled = false;

					if( GlobalInfo.Individual.RetrieveNew( ) ) {
						My.MyProject.Forms.gfrmItems.Show( );
					}

					btnNew.Enabled = true;

					break;

				case gclsInfo.eCreate.BySYSPRO:
					btnNew.Enabled = false;

					CreateViaAOM( );

					btnNew.Enabled = true;

					break;

				default:
					// Normally unreachable, because SetupForm disables New when the create setting
					// is No.
					Window.mBox( "You should not have been able to do this", GlobalInfo.gblSystemName );

					break;
			}
		}

		/// <summary>
		/// Starts checking the current document. Polling stops and the main menu is disabled until
		/// Verify raises Cancelled, Clear or Verified, whose handlers turn the menu back on.
		/// </summary>
		private void StartVerify( ) {
			DisableTimer( );

			Window.Waiting( true );

			Window.SetMenu( mainMenu1, false );

			Verify.CheckState( );

			Window.Waiting( false );
		}

		/// <summary>
		/// Restores the menu and reloads, which also restarts queue polling if any documents are
		/// queued.
		/// </summary>
		private void Verify_Cancelled( ) {
			Window.SetMenu( mainMenu1, true );

			LoadData( );

			Focus( );

			Window.Waiting( false );
		}

		/// <summary>
		/// Clear resets the document's status before the items form opens; Verified keeps it as it
		/// is.
		/// </summary>
		private void Verify_Clear( ) {
			ShowItemsForm( true );
		}

		private void Verify_Verified( ) {
			ShowItemsForm( false );
		}

		/// <summary>
		/// Opens the items dialog for the current document, either resetting it or keeping it.
		/// </summary>
		private void ShowItemsForm( bool Reset ) {
			clsStatus.eState    lastState;

			try {
				Window.Waiting( true );

				Window.SetMenu( mainMenu1, true );

				// The state is read before it is changed to InProcess, because the server refresh
				// below depends on the earlier state; a document that was New is not refreshed.
				lastState = GlobalInfo.Status.State;

				GlobalInfo.Items.ParentView = 0;

				mdlRecall.UpdateStatus( "Handheld" );

				GlobalInfo.Status.UpdateState = clsStatus.eState.eStateInProcess;

				if( Reset ) {
					GlobalInfo.Status.Reset( );
				}

				if( bUpdate && lastState != clsStatus.eState.eStateNew ) {
					GlobalInfo.Individual.Update = true;

					var uList = new List<string> { GlobalInfo.Status.ID };

					GlobalInfo.Individual.RetrieveNew( uList );
				}

				// Keeps frm_Activated from running while the modal items dialog opens and closes.
				DoNotActivate = true;

				GlobalInfo.gblFormStart = true;
			} finally {
				Window.Waiting( false );
			}

			My.MyProject.Forms.gfrmItems.ShowDialog( );

			// ShowDialog blocks until the items dialog closes, so this runs only after the user
			// leaves it.
			My.MyProject.Forms.gfrmItems.AllowTap = 0;

			// Under Mono this form gets no Activated when the items dialog closes, so it is made
			// current again here with its message control, and the list is reloaded to show the
			// document's new state.
			gmdlMain.CurrentForm = Name;
			gmdlMain.ReturnForm = this;
			GlobalInfo.gblMessage.Msg = msg;
			LoadData( );
		}

		/// <summary>
		/// Runs one row action against the row in ClickRow. Reentry and a missing row are rejected,
		/// polling stops, and the current record is set from the row's second grid column before
		/// the action starts.
		/// </summary>
		private void DoAction( eAction Which ) {
			bool	reload;
			DialogResult  mResult;
			System.Threading.ThreadStart callPost = null;

			if( bInAction ) {
				return;
			}

			if( ClickRow < 0 ) {
				return;
			}

			DisableTimer( );

			bInAction = true;

			GlobalInfo.Status.Current = dgMain[ClickRow, 1].ToString( );

			reload = true;

			switch( Which ) {
				case eAction.ActionSave:
					gmdlSave.SaveData( );

					break;

				case eAction.ActionRecall:
					mdlRecall.Recall( );

					break;

				case eAction.ActionReset:
					// Reset only moves the document back to InProcess; the reload below shows the
					// new state.
					GlobalInfo.Status.UpdateState = clsStatus.eState.eStateInProcess;

					break;

				case eAction.ActionPost:
					reload = false;

					// Posting is queued on the UI thread so the grid's context-menu handler can
					// return at once. reload is false here because postData calls LoadData itself
					// once posting finishes.
					if( callPost == null ) {
						callPost = postData;
					}

					// postData shows message boxes and reloads the list, and under Mono a window
					// touched, or messages pumped, off the UI thread can hang the screen; the post
					// keeps the screen answering by pumping messages while it waits.
					BeginInvoke( callPost );

					break;

				// Removal needs the program's password first. Cancel keeps the document; Yes
				// resets its plates and marks it Cancelled before deleting; No deletes it without
				// that marking. The default button is No.
				case eAction.ActionRemove:
					if( CheckRemovePassword( ) ) {
						mResult = MessageBoxF.Show( "Cancel " + GlobalInfo.gblMsg + "?", "Remove Requested", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 );

						if( mResult != DialogResult.Cancel ) {
							if( mResult == DialogResult.Yes ) {
								GlobalInfo.Scans.ResetPlates( GlobalInfo.Status.ID );

								mdlRecall.UpdateStatus( "Cancelled" );
							}

							GlobalInfo.Status.Delete( );
						}
					}

					break;

				case eAction.ActionSelect:
					reload = false;

					// No reload here: the Verify event handlers reload when checking ends.
					StartVerify( );

					break;

				case eAction.ActionView:
					reload = false;

					// The main menu is disabled while the information panel is shown and
					// re-enabled afterwards.
					Window.SetMenu( mainMenu1, false );

					DisplayInfo.Type = gcntlInfo.eInfoType.eInfoTypeExtra;

					DisplayInfo.Show( GlobalInfo.gblNewInfo + " for " + GlobalInfo.gblMsg + " " + GlobalInfo.Status.ID );

					Window.SetMenu( mainMenu1, true );

					break;

				case eAction.ActionViewError:
					reload = false;

					Window.SetMenu( mainMenu1, false );

					DisplayInfo.Type = gcntlInfo.eInfoType.eInfoTypeErrors;

					DisplayInfo.Show( "Posting Error(s) for " + GlobalInfo.gblMsg + " " + GlobalInfo.Status.ID );

					Window.SetMenu( mainMenu1, true );

					break;
			}

			if( reload ) {
				LoadData( );
			}

			// For Post the flag is cleared before postData runs, because BeginInvoke only queues
			// it.
			bInAction = false;
		}

		/// <summary>
		/// Save all: the confirmation defaults to Yes. The cursor walks every record,
		/// SaveData(false) runs on each, and the grid reloads once at the end.
		/// </summary>
		private void MenuActionSave_Click( object sender, EventArgs e ) {
			if( MessageBoxF.Show( "Save all?", "Save Requested", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.No ) {
				return;
			}

			GlobalInfo.Status.LookupAll( );

			while( !GlobalInfo.Status.EOF( ) ) {
				GlobalInfo.Status.NextMatch( );

				gmdlSave.SaveData( false );
			}

			LoadData( );
		}

		/// <summary>
		/// Same cursor walk as Save all, recalling every record.
		/// </summary>
		private void MenuActionRecall_Click( object sender, EventArgs e ) {
			if( MessageBoxF.Show( "Recall all?", "Recall Requested", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.No ) {
				return;
			}

			GlobalInfo.Status.LookupAll( );

			while( !GlobalInfo.Status.EOF( ) ) {
				GlobalInfo.Status.NextMatch( );

				mdlRecall.Recall( );
			}

			LoadData( );
		}

		/// <summary>
		/// Moves every document except New ones back to InProcess.
		/// </summary>
		private void MenuActionsReset_Click( object sender, EventArgs e ) {
			if( MessageBoxF.Show( "Reset all?", "Reset Requested", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.No ) {
				return;
			}

			GlobalInfo.Status.LookupAll( );

			while( !GlobalInfo.Status.EOF( ) ) {
				GlobalInfo.Status.NextMatch( );

				if( GlobalInfo.Status.State != clsStatus.eState.eStateNew ) {
					GlobalInfo.Status.UpdateState = clsStatus.eState.eStateInProcess;
				}
			}

			LoadData( );
		}

		/// <summary>
		/// Walks only Complete documents. Each document's options are read under its ID before it
		/// is posted.
		/// </summary>
		private void MenuActionsPost_Click( object sender, EventArgs e ) {
			if( MessageBoxF.Show( "Post all completed?", "Post Requested", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.No ) {
				return;
			}

			GlobalInfo.Status.LookUpByState( clsStatus.eState.eStateComplete );

			while( !GlobalInfo.Status.EOF( ) ) {
				GlobalInfo.Status.NextMatch( );

				GlobalInfo.Options.ID = GlobalInfo.Status.ID;
				GlobalInfo.Options.Read( );

				mdlPost.PostData( false, false, true );
			}

			LoadData( );
		}

		/// <summary>
		/// Bulk removal behind a confirmation, the password check and, when askToCancel is set, a
		/// cancel question.
		/// </summary>
		private void RemoveData( clsStatus.eState? State, string Message, bool askToCancel ) {
			// Starts as No, so when the cancel question is not asked the documents are removed
			// without being marked Cancelled.
			DialogResult  mResult = DialogResult.No;
			List<string> orderNumbers;

			if( MessageBoxF.Show( "Remove " + Message + "?", "Remove Requested", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.No ) {
				return;
			}

			if( !CheckRemovePassword( ) ) {
				return;
			}

			// For example, Remove > Saved asks this question. Yes removes the saved documents and
			// marks them Cancelled, No only removes them, and Cancel stops before anything is
			// removed.
			if( askToCancel ) {
				mResult = MessageBoxF.Show( "Cancel " + GlobalInfo.gblMsg + "(s)?", "Remove Requested", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 );

				if( mResult == DialogResult.Cancel ) {
					return;
				}
			}

			// RemoveAll and Clean both return the numbers of the removed documents, so they can
			// then be marked Cancelled in one call when Yes was answered.
			if( State == null ) {
				orderNumbers = GlobalInfo.Status.RemoveAll( );
			} else {
				orderNumbers = GlobalInfo.Status.Clean( ( clsStatus.eState )State, 0 );
			}

			if( mResult == DialogResult.Yes ) {
				mdlRecall.UpdateStatus( "Cancelled", false, orderNumbers );
			}

			LoadData( );
		}

		/// <summary>
		/// Posted and completed removals skip the cancel question; saved, new and all ask it.
		/// </summary>
		private void MenuActionRemovePosted_Click( object sender, EventArgs e ) {
			RemoveData( clsStatus.eState.eStatePosted, "posted", false );
		}

		private void MenuActionRemoveCompleted_Click( object sender, EventArgs e ) {
			RemoveData( clsStatus.eState.eStateComplete, "completed", false );
		}

		private void MenuActionRemoveSaved_Click( object sender, EventArgs e ) {
			RemoveData( clsStatus.eState.eStateSaved, "saved", true );
		}

		private void MenuActionRemoveNew_Click( object sender, EventArgs e ) {
			RemoveData( clsStatus.eState.eStateNew, "new", true );
		}

		private void MenuActionRemoveAll_Click( object sender, EventArgs e ) {
			RemoveData( null, "all", true );		// remove all, any state
		}

		/// <summary>
		/// Only shows the ID control; the load continues in cntlLoadID_Accepted or ends in
		/// cntlLoadID_Cancelled.
		/// </summary>
		private void MenuActionsLoad_Click( object sender, EventArgs e ) {
			cntlLoadID.Show( );
		}

		/// <summary>
		/// Loads one document by ID from the server after the user confirms an overwrite of any
		/// local copy, then reloads the list if the recall succeeds.
		/// </summary>
		private void cntlLoadID_Accepted( ) {
			string loadID;

			cntlLoadID.Visible = false;

			// Left-pads the ID with zeros to nine characters, so "1234" becomes "000001234".
			loadID = cntlLoadID.Text.PadLeft( 9, "0"[ 0 ] );

			if( GlobalInfo.Status.ReadStatus( loadID ) ) {
				if( MessageBoxF.Show( "Overwrite current information from server?", "Load Requested", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) == DialogResult.No ) {
					return;
				}
			}

			// Unless this is an update request, local status and options are cleared before the
			// recall.
			if( !bUpdateRequest ) {
				GlobalInfo.Status.Clear( );

				GlobalInfo.Options.Clear( );
			}

			if( mdlRecall.Recall( loadID, true, true, bUpdateRequest ) ) {
				LoadData( );
			}
		}

		private void cntlLoadID_Cancelled( ) {
			cntlLoadID.Visible = false;

			Focus( );
		}

		/// <summary>
		/// Carriage return or line feed submits the entry box and marks the key handled so it is
		/// not added to the text; other keys pass through.
		/// </summary>
		private void Handle_KeyPress( object sender, System.Windows.Forms.KeyPressEventArgs e ) {
			if( e.KeyChar == '\r' || e.KeyChar == '\n' ) {
				ProcessInput( tbEntry.Text );

				e.Handled = true;
			} else {
				e.Handled = false;
			}
		}

		/// <summary>
		/// Handles a typed or scanned document number by opening the matching local document or
		/// creating one.
		/// </summary>
		internal override void ProcessInput( string value ) {
			string	id = string.Empty;
			string	orderNumber = value;

			DisableTimer( );

			// Validate can rewrite the number through ref. On failure the method returns with the
			// entry text left in place.
			if( !GlobalInfo.Individual.Validate( ref orderNumber ) ) {
				return;
			}

			try {
				EnableButtons( false );

				// A document already held locally with this number is made current and checked at
				// once.
				if( GlobalInfo.Status.FindIDByExtra( orderNumber, ref id ) ) {
					GlobalInfo.Status.Current = id;

					StartVerify( );
				} else {
					// When OrderCheck is off, a missing number is created without asking; when it
					// is on, the user confirms first.
					var found = !GlobalInfo.Info.OrderCheck;

					if( !found ) {
						found = MessageBoxF.Show( GlobalInfo.gblMsg + " with " + GlobalInfo.gblInfoName + " " + value + " not found - create new " + GlobalInfo.gblMsg.ToLower( ), GlobalInfo.gblSystemName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1 ) == DialogResult.Yes;
					}

					if( found ) {
						found = false;

						if (GlobalInfo.Individual.Check(ref orderNumber, true)) {
							// The Issue entry type recalls the document from the server and forces
							// lot capture on; other types retrieve it as a new document.
							if( GlobalInfo.Individual.EntryType( ) == eFieldType.Issue ) {
								found = mdlRecall.Recall( orderNumber, true, true, bUpdateRequest, true );

								GlobalInfo.Options.LotCapture = clsOptions.eLots.Yes;
								GlobalInfo.Items.Lots = gclsInfo.eYesNo.Yes;
							} else {
								var uList = new List<string> { orderNumber };

								found = GlobalInfo.Individual.RetrieveNew( uList );
							}

							if( found ) {
								StartVerify( );
							}
						}
					}

					// On failure the entry box is re-enabled and focused so the user can try
					// again.
					if( !found && tbEntry != null ) {
						tbEntry.Enabled = true;

						cChain.ForceFocus( tbEntry );
					}
				}
			} finally {
				EnableButtons( true );
			}

			// The entry box is cleared on every path except a validation failure.
			if( tbEntry != null ) {
				tbEntry.Text = string.Empty;
			}
		}

		/// <summary>
		/// Each control is checked for null because SetupForm may not have created it for this
		/// program.
		/// </summary>
		private void EnableButtons( bool enable ) {
			if( tbEntry != null ) {
				tbEntry.Enabled = enable;
			}

			if( btnNew != null ) {
				btnNew.Enabled = enable;
			}

			if( btnExit != null ) {
				btnExit.Enabled = enable;
			}
		}

		/// <summary>
		/// Drains the global scan queue. Picking and adjust scans go straight to RetrieveNew, and
		/// other programs send each scan through ProcessInput. ProcessingScans is set for the whole
		/// loop and cleared in finally.
		/// </summary>
		internal override void ProcessScans( ) {
			ProcessingScans = true;

			try {
				while( GlobalInfo.gblScans.Count > 0 ) {
					switch( GlobalInfo.gblProgram ) {
						case gclsInfo.eProgram.ePicking:
						case gclsInfo.eProgram.eAdjust:
							var uList = new List<string> { GlobalInfo.gblScans.Dequeue( ).ToString( ) };

							GlobalInfo.Individual.RetrieveNew( uList );

							break;

						default:
							ProcessInput( GlobalInfo.gblScans.Dequeue( ).ToString( ) );

							break;
					}
				}
			} finally {
				ProcessingScans = false;
			}
		}

		private void dgMain_Click( object sender, EventArgs e ) {
		}

		/// <summary>
		/// Saves the sort under the same form-plus-system key that SetTableStyle restores from.
		/// </summary>
		private void dgMain_ColumnSorted( object sender, DataGridColumnSortArgs e ) {
			Window.SaveColumnSort( e.ColumnName, e.Ascending, Name + GlobalInfo.gblSystem );
		}

		/// <summary>
		/// Records the tapped row. When gmdlUtility.RecognizeGesture accepts a cell tap, the row's
		/// document becomes current and the context menu opens.
		/// </summary>
		private void dgMain_MouseDown( object sender, MouseEventArgs e ) {
			DataGrid.HitTestInfo hitTest = null;

			hitTest = dgMain.HitTest( e.X, e.Y );

			ClickRow = -1;

			switch( hitTest.Type ) {
				case DataGrid.HitTestType.Cell:
					ClickRow = hitTest.Row;

					if( !gmdlUtility.RecognizeGesture( dgMain.Handle.ToInt32( ), e.X, e.Y, e.Button ) ) {
						break;
					}

					if( ClickRow < 0 ) {
						return;
					}

					bInRightClick = true;

					GlobalInfo.Status.Current = dgMain[ClickRow, 1].ToString( );

					// View Error is enabled only for documents in the Error state.
					cMenuItemError.Enabled = GlobalInfo.Status.State == clsStatus.eState.eStateError;

					// Show the context menu
					cMenuItems.Show( dgMain, new Point( e.X, e.Y ) );

					// Returns right after the menu so the row header branch is not reached;
					// bInRightClick makes the next MouseUp do nothing.
					return;

				case DataGrid.HitTestType.RowHeader:
					ClickRow = hitTest.Row;

					break;
			}
		}

		/// <summary>
		/// A plain tap on a cell or row header selects that row and starts checking it through
		/// DoAction.
		/// </summary>
		private void dgMain_MouseUp( object sender, MouseEventArgs e ) {
			if( bInRightClick ) {
				bInRightClick = false;
				return;
			}

			DataGrid.HitTestInfo hitTest = null;

			hitTest = dgMain.HitTest( e.X, e.Y );

			switch( hitTest.Type ) {
				case DataGrid.HitTestType.Cell:
				case DataGrid.HitTestType.RowHeader:
					ClickRow = hitTest.Row;

					DoAction( eAction.ActionSelect );

					break;
			}
		}

		/// <summary>
		/// Each context-menu handler passes its action to DoAction, which acts on the row chosen in
		/// MouseDown.
		/// </summary>
		private void cMenuItemSave_Click( object sender, EventArgs e ) {
			DoAction( eAction.ActionSave );
		}

		private void cMenuItemRecall_Click( object sender, EventArgs e ) {
			DoAction( eAction.ActionRecall );
		}

		private void cMenuItemPost_Click( object sender, EventArgs e ) {
			DoAction( eAction.ActionPost );
		}

		private void cMenuItemRemove_Click( object sender, EventArgs e ) {
			DoAction( eAction.ActionRemove );
		}

		private void cMenuItemReset_Click( object sender, EventArgs e ) {
			DoAction( eAction.ActionReset );
		}

		private void cMenuItemView_Click( object sender, EventArgs e ) {
			DoAction( eAction.ActionView );
		}

		/// <summary>
		/// SwitchStatusComplete returns the new filter state for the check mark, and the reload
		/// applies the filter.
		/// </summary>
		private void MenuViewCompleted_Click( object sender, EventArgs e ) {
			MenuViewComplete.Checked = GlobalInfo.Status.SwitchStatusComplete( );

			LoadData( );
		}

		private void MenuViewPosted_Click( object sender, EventArgs e ) {
			MenuViewPosted.Checked = GlobalInfo.Status.SwitchStatusPosted( );

			LoadData( );
		}

		/// <summary>
		/// Stops polling, then asks with No as the default before deleting the system database and
		/// reopening the databases.
		/// </summary>
		private void MenuActionCleanReCreate_Click( object sender, EventArgs e ) {
			DisableTimer( );

			if( MessageBoxF.Show( "Confirm clearing of database?", GlobalInfo.gblSystemName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 ) == DialogResult.No ) {
				return;
			}

			GlobalInfo.SystemDB.Delete( );

			GlobalInfo.OpenDatabases( false );
		}

		/// <summary>
		/// Stops polling and asks with No as the default before calling Status.Clean with no
		/// arguments.
		/// </summary>
		private void MenuActionCleanPurge_Click( object sender, EventArgs e ) {
			DisableTimer( );

			if( MessageBoxF.Show( "Confirm purging of database?", GlobalInfo.gblSystemName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 ) == DialogResult.No ) {
				return;
			}

			GlobalInfo.Status.Clean( );
		}

		private void cMenuItemError_Click( object sender, EventArgs e ) {
			DoAction( eAction.ActionViewError );
		}

		/// <summary>
		/// Asks the server for the next document or documents to work on and retrieves them
		/// locally. It returns false after showing a message when the reply is empty, not XML, or
		/// carries an error.
		/// </summary>
		private bool CreateViaAOM( ) {
			gclsXML xmlIn, xmlOut;
			string	xmlResponse;
			System.Xml.XmlDocument xml = new System.Xml.XmlDocument( );
			List<string> docs = new List<string>();
			string	error = "Invalid Information Returned";
			string	counter = string.Empty;
			System.Xml.XmlNode	node   = null;

			DisableTimer( );

			GlobalInfo.gblMessage.Message = "Checking";
			GlobalInfo.gblMessage.ShowMessage( );

			// Two XML parts are sent: one with the NEXT request, and one with the employee, group
			// and level from the info settings.
			xmlIn = new gclsXML( "ShipmentRequest", false );

			xmlIn.AddTag( "Request", "NEXT" );

			xmlIn.Close( );

			xmlOut = new gclsXML( "ShipmentRequest" );

			xmlOut.AddEmployee( );
			xmlOut.AddTag( "Group", GlobalInfo.Info.FindInfoString( "Group" ) );
			xmlOut.AddTag( "Level", GlobalInfo.Info.FindInfoString( "EmployeeLevel" ) );

			xmlOut.Close( );

			// Posts both parts under the given business-object code and gets the reply as a
			// string.
			xmlResponse = GlobalInfo.SYSPRO.Post( "EDISCN", xmlIn.XMLString, xmlOut.XMLString );

			GlobalInfo.gblMessage.HideMessage( );

			if( string.IsNullOrEmpty( xmlResponse ) ) {
				MessageBox.Show( "Invalid return querying for shipment", "Shipment Query", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1 );

				return false;
			}

			try {
				xml.Load( new System.IO.StringReader( xmlResponse.ToString( ) ) );
			} catch {
				MessageBox.Show( "Invalid return querying for shipment", "Shipment Query", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1 );

				return false;
			}

			// The error text stays at its invalid-reply default unless a ShipmentRequest root is
			// found. Elements are read in order: Error sets the text, and a later Document clears
			// it again while collecting its Number values.
			foreach( var nodeItem in xml.ChildNodes ) {
				node = ( System.Xml.XmlNode )nodeItem;

				if( node.Name == "ShipmentRequest" ) {
					System.Xml.XmlElement element = null;

					error = string.Empty;

					foreach (var elementItem in node.ChildNodes) {
						element = (System.Xml.XmlElement) elementItem;

						switch( element.Name ) {
							case "Error":
								error = element.InnerText;

								break;

							case "Counter":
								counter = element.InnerText;

								break;

							// For example, an Error element followed by a Document with Number 100
							// ends with no error and docs holding "100". An error placed after the
							// Document is shown, and the method returns false.
							case "Document":
								System.Xml.XmlElement child = null;

								error = string.Empty;

								foreach (var childItem in element.ChildNodes) {
									child = (System.Xml.XmlElement) childItem;

									if( child.Name == "Number" ) {
										docs.Add( child.InnerText );
									}
								}

								break;
						}
					}
				}
			}

			if( error.Length > 0 ) {
				Window.mBoxError( error, "Retrieving Shipment" );

				return false;
			}

			GlobalInfo.Individual.RetrieveNew( docs );

			docs.Clear( );

			GlobalInfo.gblMessage.HideMessage( );

			LoadData( );

			return true;
		}
		/// <summary>
		/// Open and server create modes both open the new-document form; scan mode retrieves a new
		/// document and shows the items form if that succeeds.
		/// </summary>
		private void MenuActionsCreate_Click( object sender, EventArgs e ) {
			DisableTimer( );

			switch( GlobalInfo.Info.Create ) {
				case gclsInfo.eCreate.AtOpen:
				case gclsInfo.eCreate.BySYSPRO:
					My.MyProject.Forms.gfrmNew.Show( );

					break;

				case gclsInfo.eCreate.AtScan:
					if( GlobalInfo.Individual.RetrieveNew( ) ) {
						My.MyProject.Forms.gfrmItems.Show( );
					}

					break;

				default:
					Window.mBox( "You should not have been able to do this", GlobalInfo.gblSystemName );

					break;
			}
		}

		/// <summary>
		/// Saves the grid's column widths under the key SetTableStyle restores from, then drops the
		/// shared form references.
		/// </summary>
		private void btnExit_Click( object sender, EventArgs e ) {
			Window.SaveColumnWidths( dgMain.TableStyles[0], Name + GlobalInfo.gblSystem );

			My.MyProject.Forms.gfrmItems = null;
			My.MyProject.Forms.gfrmNew = null;
		}

		/// <summary>
		/// Posts the current document.
		/// </summary>
		private void postData( ) {
			bool useException = true;
			bool continueOn = false;

			// A document already in error asks first. Cancel stops the post; Yes and No post with
			// continueOn set, ignoring warnings or not.
			if( GlobalInfo.Status.State == clsStatus.eState.eStateError ) {
				switch( MessageBoxF.Show( "Ignore SYSPRO Warning during posting", "Previous Posting errors exist", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 ) ) {
					case DialogResult.Cancel:
						return;

					case DialogResult.Yes:
						useException = true;

						break;

					case DialogResult.No:
						useException = false;

						break;
				}

				continueOn = true;
			}

			// Options are read under the document's ID so that the post uses its own settings.
			GlobalInfo.Options.ID = GlobalInfo.Status.ID;
			GlobalInfo.Options.Read( );

			mdlPost.PostData( useException, continueOn, true );

			// The reload refreshes the list and restarts queue polling if any document is now
			// queued.
			LoadData( );
		}

		/// <summary>
		/// Asks for a removal password whose code depends on the program. Programs with no code
		/// listed here remove without a prompt and return true.
		/// </summary>
		private bool CheckRemovePassword( ) {
			bool	result = true;
			string	password = string.Empty;

			switch( GlobalInfo.gblProgram ) {
				case gclsInfo.eProgram.eReceiving:
					password = "DEL-REC";
					break;

				case gclsInfo.eProgram.ePackShip:
					password = "DEL-SHIP";
					break;

				case gclsInfo.eProgram.eIssues:
					password = "DEL-TAKE";
					break;

				case gclsInfo.eProgram.ePickingWave:
					password = "DEL-WAVE";
					break;

				case gclsInfo.eProgram.eCycleCounting:
					password = "DEL-CYCLE";
					break;

				case gclsInfo.eProgram.eBulkJobIssues:
					password = "DEL-VJI";
					break;
			}

			if( password.Length > 0 ) {
				result = GlobalInfo.Info.CheckPassword( password, "Remove", false );
			}

			return result;
		}
	}
}
