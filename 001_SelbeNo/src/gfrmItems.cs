/*
 * A partial form class that holds the state and child controls of a stock item entry screen. It
 * covers the working quantity, bin, lot and serial values, many option flags, and the layout built
 * in InitializeComponent. Most child controls sit behind properties whose setters unhook the
 * form's handlers from the old instance and hook them onto the new one. Because
 * InitializeComponent assigns controls through those setters, building the form also wires their
 * events. WideMode re-splits the main horizontal layout between a left pane and a right pane.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Data.SqlServerCe;
using System.Web.Services.Protocols;

namespace SelbeNo
{
	public partial class gfrmItems : System.Windows.Forms.FormBase, IWideMode
	{
		/// <summary>
		/// The first three members are compile-time constants: a command word, a small delay count
		/// and the message text for a save that was canceled for lack of quantity.
		/// </summary>
		private const string CLOSE = "close";
		private const int psaDelay = 1;
		private const string UC = "Save Canceled: Sufficent quantity no longer available.";

		private int buttonMarginV;

		private bool wideMode;

		private AskQueryClass AskQuery = new AskQueryClass();

		/// <summary>
		/// Field-tracking state: CurrentField and NextField start on OrderQty, while FieldOverride
		/// and FirstField start on OrderQtyRem; FocusedField starts null until a text box is
		/// assigned.
		/// </summary>
		private eCurrentField CurrentField = eCurrentField.OrderQty;
		private eCurrentField FieldOverride = eCurrentField.OrderQtyRem;
		private eCurrentField FirstField = eCurrentField.OrderQtyRem;
		private eCurrentField NextField = eCurrentField.OrderQty;
		private TextBox FocusedField;

		private gcntlMsg msg = new gcntlMsg();

		/// <summary>
		/// Working values for the entry in progress; numbers start at zero and codes start as empty
		/// strings, not null, so they can be compared or concatenated without a null check.
		/// </summary>
		private decimal Cartons = 0m;
		private decimal Quantity = 0m;
		private decimal QuantityPer = 0m;
		private decimal StockingQty = 0m;
		private decimal StockingQtyPer = 0m;
		private string Bin = "";
		private string Lot = "";
		private string Serial = "";
		private decimal Weight = 0m;

		/// <summary>
		/// Setter pattern used for every event-bearing control: detach from the old instance, store
		/// the new one, attach to it. Assigning the same instance twice leaves exactly one
		/// subscription, and assigning null only detaches.
		/// </summary>
		private gcntlQty withEventsField_Qty;
		private gcntlQty Qty
		{
			get
			{
				return withEventsField_Qty;
			}
			set
			{
				if (withEventsField_Qty != null)
				{
					withEventsField_Qty.Accepted -= Qty_Accepted;
					withEventsField_Qty.Cancelled -= Qty_Cancelled;
				}

				withEventsField_Qty = value;
				if (withEventsField_Qty != null)
				{
					withEventsField_Qty.Accepted += Qty_Accepted;
					withEventsField_Qty.Cancelled += Qty_Cancelled;
				}
			}
		}
		/// <summary>
		/// Same detach-then-attach setter, for the bin input's Accepted and Cancelled events.
		/// </summary>
		private clsInputBoxBin withEventsField_BinInput;
		private clsInputBoxBin BinInput
		{
			get
			{
				return withEventsField_BinInput;
			}
			set
			{
				if (withEventsField_BinInput != null)
				{
					withEventsField_BinInput.Accepted -= BinInput_Accepted;
					withEventsField_BinInput.Cancelled -= BinInput_Cancelled;
				}

				withEventsField_BinInput = value;
				if (withEventsField_BinInput != null)
				{
					withEventsField_BinInput.Accepted += BinInput_Accepted;
					withEventsField_BinInput.Cancelled += BinInput_Cancelled;
				}
			}
		}
		/// <summary>
		/// Same pattern, for the lot input's Accepted and Cancelled events.
		/// </summary>
		private gcntlLot withEventsField_LotInput;
		private gcntlLot LotInput
		{
			get
			{
				return withEventsField_LotInput;
			}
			set
			{
				if (withEventsField_LotInput != null)
				{
					withEventsField_LotInput.Accepted -= LotInput_Accepted;
					withEventsField_LotInput.Cancelled -= LotInput_Cancelled;
				}

				withEventsField_LotInput = value;
				if (withEventsField_LotInput != null)
				{
					withEventsField_LotInput.Accepted += LotInput_Accepted;
					withEventsField_LotInput.Cancelled += LotInput_Cancelled;
				}
			}
		}
		/// <summary>
		/// Same pattern, for the serial input's Accepted and Cancelled events.
		/// </summary>
		private gcntlSerial withEventsField_SerialInput;
		private gcntlSerial SerialInput
		{
			get
			{
				return withEventsField_SerialInput;
			}
			set
			{
				if (withEventsField_SerialInput != null)
				{
					withEventsField_SerialInput.Accepted -= SerialInput_Accepted;
					withEventsField_SerialInput.Cancelled -= SerialInput_Cancelled;
				}

				withEventsField_SerialInput = value;
				if (withEventsField_SerialInput != null)
				{
					withEventsField_SerialInput.Accepted += SerialInput_Accepted;
					withEventsField_SerialInput.Cancelled += SerialInput_Cancelled;
				}
			}
		}

		private gcntlInfo DisplayInfo = new gcntlInfo();

		/// <summary>
		/// Same pattern for the general input box, routed to Input_Accepted and Input_Cancelled.
		/// </summary>
		private clsInputBox withEventsField_Input;
		private clsInputBox Input
		{
			get
			{
				return withEventsField_Input;
			}
			set
			{
				if (withEventsField_Input != null)
				{
					withEventsField_Input.Accepted -= Input_Accepted;
					withEventsField_Input.Cancelled -= Input_Cancelled;
				}

				withEventsField_Input = value;
				if (withEventsField_Input != null)
				{
					withEventsField_Input.Accepted += Input_Accepted;
					withEventsField_Input.Cancelled += Input_Cancelled;
				}
			}
		}

		/// <summary>
		/// Both tare flags start false.
		/// </summary>
		private bool bTareFlag = false;
		private bool bTareOpenFlag = false;

		/// <summary>
		/// Same pattern for the tare input box, routed to TareInput_Accepted and
		/// TareInput_Cancelled.
		/// </summary>
		private clsInputBox withEventsField_TareInput;
		private clsInputBox TareInput
		{
			get
			{
				return withEventsField_TareInput;
			}
			set
			{
				if (withEventsField_TareInput != null)
				{
					withEventsField_TareInput.Accepted -= TareInput_Accepted;
					withEventsField_TareInput.Cancelled -= TareInput_Cancelled;
				}

				withEventsField_TareInput = value;
				if (withEventsField_TareInput != null)
				{
					withEventsField_TareInput.Accepted += TareInput_Accepted;
					withEventsField_TareInput.Cancelled += TareInput_Cancelled;
				}
			}
		}

		/// <summary>
		/// Only Click is wired for this menu item, so replacing it moves just that one handler.
		/// </summary>
		private System.Windows.Forms.MenuItem withEventsField_cMenuQuery;
		private System.Windows.Forms.MenuItem cMenuQuery
		{
			get
			{
				return withEventsField_cMenuQuery;
			}
			set
			{
				if (withEventsField_cMenuQuery != null)
				{
					withEventsField_cMenuQuery.Click -= cMenuQuery_Click;
				}

				withEventsField_cMenuQuery = value;
				if (withEventsField_cMenuQuery != null)
				{
					withEventsField_cMenuQuery.Click += cMenuQuery_Click;
				}
			}
		}

		/// <summary>
		/// bMaximized starts true; every other bool below without an initializer starts false by
		/// default.
		/// </summary>
		private bool bMaximized = true;

		private int _clickrow = 0;
		private bool XStatus = false;
		private bool lclShowExpected = false;
		private bool lclShowCompleted = false;
		private bool bCompleteOnClose = false;

		private bool bAlternateLot;
		private bool bAutoAccept;

		private bool bCloseTare = false;
		private bool bClosePack = false;
		private bool bCheckPackTare;
		private bool bCheckDupSerials;
		private bool bCheckDupLots;
		private bool bQuantityRemaining;
		private bool bScanToFirst;
		private bool bLabelsOnline;
		private bool bPackageTracking;
		private bool bSelectIfMultiple;

		private bool ChangeQty = false;

		/// <summary>
		/// iRows starts at zero, and bInRightClick starts false.
		/// </summary>
		private int iRows = 0;
		private bool bInRightClick = false;

		/// <summary>
		/// frmLoaded starts false, lclProgram starts as eNotAssigned, and cntlActive starts false.
		/// </summary>
		private bool frmLoaded = false;
		private gclsInfo.eProgram lclProgram = gclsInfo.eProgram.eNotAssigned;
		private bool cntlActive = false;
		private Color GoodBackColor;

		private string sPackMark;
		private string sPackCode;
		private string sPackWeight;
		private string sPackDimensions;
		private string sPalletWeight;
		private string sPalletDimensions;
		private string sPalletTracking;
		private bool bPalletTrackingAsLP;
		private string sPalletMark;
		private string sPalletCode;
		private string sClickedBin;
		private string sTareBtnAction;
		/// <summary>
		/// The four LP check settings share the eLPCheck type, one each for pallet mark, pack mark,
		/// pallet tracking and pack tracking.
		/// </summary>
		private eLPCheck bPalletMarkLPCheck;
		private eLPCheck bPackMarkLPCheck;
		private eLPCheck bPalletTrackLPCheck;
		private eLPCheck bPackTrackLPCheck;

		private decimal dSimpleQty = 0m;
		private decimal dSimpleDone = 0m;
		private string sPalletLPCreate;
		private bool bBinSel;

		private bool bLPInUse = false;
		private bool bPerformTransfer = false;
		private bool bPerformEnhancedTransfer = false;
		private string sBinTransferRef;
		private string sBinTransferFixedRef;

		private bool bWideQueries;
		private bool bAltLotQueryActive;

		private bool bHistoryView;
		private string sLastDirectCode;
		private string sLastDirectString;
		private bool bDirectCodeActive;
		private string sZeroAllowed;
		private string sTransferBin;
		private bool bInspection;

		private bool bAssumeBin;
		private bool bQtyIsWeight;

		/// <summary>
		/// AllowTap is public, unlike the surrounding state, so other code can read or set it; it
		/// starts at 0.
		/// </summary>
		public int AllowTap = 0;

		private string sAuto;

		private System.Windows.Forms.Button withEventsField_btnAuto;
		private System.Windows.Forms.Button withEventsField_btnPut;
		private System.Windows.Forms.Button withEventsField_btnPull;
		private System.Windows.Forms.Button withEventsField_btnX;
		private System.Windows.Forms.Button withEventsField_btnPack;
		private System.Windows.Forms.Button withEventsField_btnTare;
		private System.Windows.Forms.Button withEventsField_btnClose;
		private System.Windows.Forms.Button withEventsField_btnRefresh;
		private System.Windows.Forms.Button withEventsField_btnAskQty;

		private LPBasis CartonLP = new LPBasis();

		private bool bCartonLP;
		private string sLPContainer;

		/// <summary>
		/// Order-level and line-level comments are kept in two separate DisplayComments instances.
		/// </summary>
		private DisplayComments OrderComments = new DisplayComments();
		private DisplayComments LineComments = new DisplayComments();

		private bool DefaultBinChecked;
		private string DefaultBin;

		private gcntlQuery cQuery;

		private gcntlInfoS displayComments;
		private WebBrowser displayWebImage;

		/// <summary>
		/// llMain is horizontal and holds llLeft and llRight. llLeft is vertical and stacks the
		/// header, mainPanelHolder, the grid, the input panel and the button panel. llImages and
		/// llComments each hold a single control at full size.
		/// </summary>
		private LinearLayoutPanel llMain;
		private LinearLayoutPanel llLeft;
		private LinearLayoutPanel llRight;
		private Panel mainPanelHolder;
		private LinearLayoutPanel llImages;
		private LinearLayoutPanel llComments;

		/// <summary>
		/// In AddControl the first mode and value pair sizes the width and the second sizes the
		/// height; the header's fixed height shows this. With the 428-pixel client width, wide mode
		/// gives each pane about 214 pixels before margins, and narrow mode gives llLeft everything
		/// and llRight zero width.
		/// </summary>
		public bool WideMode
		{
			get
			{
				return wideMode;
			}
			set
			{
				// Returning on an unchanged value avoids rebuilding the layout, and in wide mode
				// avoids calling UpdateAdditionalInfo again.
				if (value == wideMode)
					return;

				wideMode = value;
				if (value)
				{
					// Both panes are removed before re-adding so each is in llMain only once, and
					// re-adding llLeft first keeps it on the left.
					llMain.RemoveControl(llLeft);
					llMain.RemoveControl(llRight);
					llMain.AddControl(llLeft, LinearLayoutPanel.LayoutModes.Percent, 50, LinearLayoutPanel.LayoutModes.Percent, 100);
					llMain.AddControl(llRight, LinearLayoutPanel.LayoutModes.Percent, 50, LinearLayoutPanel.LayoutModes.Percent, 100);

					//' new logic to update the additional infos
					UpdateAdditionalInfo();
				}
				else
				{
					// Narrow mode keeps llRight in llMain at zero percent width rather than
					// dropping it, so switching back only needs new percentages; the right pane's
					// info is not refreshed here.
					llMain.RemoveControl(llLeft);
					llMain.RemoveControl(llRight);
					llMain.AddControl(llLeft, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Percent, 100);
					llMain.AddControl(llRight, LinearLayoutPanel.LayoutModes.Percent, 0, LinearLayoutPanel.LayoutModes.Percent, 100);
				}
			}
		}

		private string lastItemId = "";
		private System.Collections.Generic.List<string> hasViewedList = new System.Collections.Generic.List<string>();
		private System.Action OnTareReturn;
		private System.Action OnTareCancel;

		/// <summary>
		/// These flags keep their values between calls of tbQty_GotFocus and ProcessSave; both
		/// start false.
		/// </summary>
		private bool static_tbQty_GotFocus_bInRoutine = false;
		private bool static_ProcessSave_inProcess = false;

		/// <summary>
		/// The line being saved: SaveRecord takes it from ActualProcessSaveAsync, and its callbacks
		/// read it after the bin check returns.
		/// </summary>
		private string tmpCode;
		/// <summary>
		/// The quantities of the line being saved start at zero, but tmpCartons starts at 1.
		/// </summary>
		private decimal tmpQty;
		private decimal tmpQtyPer;
		private decimal tmpStkQty;
		private decimal tmpStkQtyPer;
		private decimal tmpCartons = 1m;

		/// <summary>
		/// Pallet loading by pick order: the pallet item being filled and the quantity loaded on it.
		/// </summary>
		private string sPickOrder = string.Empty;
		private PalletItem currentPalletItem;
		private decimal sTotalLoaded;

		/// <summary>
		/// One pallet entry: the quantity it holds and whether it has been loaded.
		/// </summary>
		private class PalletItem
		{
			public decimal Quantity;
			public bool Loaded;
		}

		/// <summary>
		/// Starts at -1, which is outside any valid row index.
		/// </summary>
		private int HoldSelectedItem = -1;

		internal System.Windows.Forms.Panel PanelBtns;

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Created through My.MyProject.Forms for the program that gfrmMain is running.
		/// </summary>
		public gfrmItems() : base(GlobalInfo.gblProgram)
		{
			// Load and Deactivate are hooked before InitializeComponent runs. The controls
			// InitializeComponent assigns go through the property setters, so their handlers are
			// attached during construction.
			Load += frm_Load;
			Deactivate += frm_Deactivate;
			InitializeComponent();
		}

		//Form overrides dispose to clean up the component list.
		protected override void Dispose(bool disposing)
		{
			// The components container is disposed only on an explicit Dispose, not during
			// finalization, and the base class is called in both cases.
			if (disposing)
			{
				if ((components != null))
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		private void InitializeComponent()
		{
			this.AskQuery = new AskQueryClass();
			this.lblHeader = new System.Windows.Forms.Label();
			this.dgItems = new gcntDataGrid();
			this.cMenuItems = new System.Windows.Forms.ContextMenu();
			this.cMenuClear = new System.Windows.Forms.MenuItem();
			this.cMenuChange = new System.Windows.Forms.MenuItem();
			this.cMenuComments = new System.Windows.Forms.MenuItem();
			this.cMenuBins = new System.Windows.Forms.MenuItem();
			this.PanelInput = new System.Windows.Forms.Panel();
			this.btnGo = new System.Windows.Forms.Button();
			this.txtInput = new System.Windows.Forms.TextBox();
			this.cMenuForm = new System.Windows.Forms.ContextMenu();
			this.cMenuScanEntry = new System.Windows.Forms.MenuItem();
			this.displayWebImage = new System.Windows.Forms.WebBrowser();
			this.displayComments = new gcntlInfoS();
			this.mainPanelHolder = new System.Windows.Forms.Panel();
			this.PanelBtns = new System.Windows.Forms.Panel();
			this.llMain = new LinearLayoutPanel(Orientation.Horizontal);
			this.llLeft = new LinearLayoutPanel(Orientation.Vertical);
			this.llRight = new LinearLayoutPanel(Orientation.Vertical);
			this.llImages = new LinearLayoutPanel(Orientation.Vertical);
			this.llComments = new LinearLayoutPanel(Orientation.Vertical);
			this.PanelInput.SuspendLayout();
			this.SuspendLayout();
			this.displayWebImage.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.displayWebImage_DocumentCompleted);
			this.displayWebImage.Visible = false;
			this.displayComments.Visible = false;
			//
			//lblHeader
			//
			this.lblHeader.Location = new System.Drawing.Point(9, 3);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(222, 21);
			this.lblHeader.TabIndex = 25;
			this.lblHeader.Text = GlobalInfo.Translation.Translate("Stock Code Detail");
			this.lblHeader.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			//
			//dgItems
			//
			this.dgItems.BackgroundColor = System.Drawing.Color.FromArgb(Convert.ToInt32(Convert.ToByte(128)), Convert.ToInt32(Convert.ToByte(128)), Convert.ToInt32(Convert.ToByte(128)));
			this.dgItems.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgItems.Location = new System.Drawing.Point(3, 176);
			this.dgItems.Name = "dgItems";
			this.dgItems.RowHeadersVisible = false;
			this.dgItems.Size = new System.Drawing.Size(236, 43);
			this.dgItems.TabIndex = 2;
			//
			//cMenuItems
			//
			this.cMenuItems.MenuItems.Add(this.cMenuClear);
			this.cMenuItems.MenuItems.Add(this.cMenuChange);
			this.cMenuItems.MenuItems.Add(this.cMenuBins);
			this.cMenuClear.Text = GlobalInfo.Translation.Translate(R.gcClear);
			this.cMenuChange.Text = GlobalInfo.Translation.Translate("Change");
			this.cMenuBins.Text = GlobalInfo.Translation.Translate("Bins");
			this.cMenuComments.Text = GlobalInfo.Translation.Translate("Comments");
			//
			//PanelInput
			//
			this.PanelInput.Controls.Add(this.btnGo);
			this.PanelInput.Controls.Add(this.txtInput);
			this.PanelInput.Location = new System.Drawing.Point(9, 225);
			this.PanelInput.Name = "PanelInput";
			this.PanelInput.Size = new System.Drawing.Size(230, 27);
			this.PanelInput.TabIndex = 27;
			//
			//btnGo
			//
			this.btnGo.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(166, 0));
			this.btnGo.Name = "btnGo";
			this.btnGo.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(31, 20));
			this.btnGo.TabIndex = 7;
			this.btnGo.Text = GlobalInfo.Translation.Translate("Go");
			//
			//txtInput
			//
			this.txtInput.Location = System.Drawing.Scaling.Scaled(new System.Drawing.Point(33, 0));
			this.txtInput.Name = "txtInput";
			this.txtInput.Size = System.Drawing.Scaling.Scaled(new System.Drawing.Size(127, 20));
			this.txtInput.TabIndex = 6;

			//
			//PanelBtns
			//
			this.PanelBtns.Name = "PanelBtns";
			this.PanelBtns.Size = new System.Drawing.Size(235, 13);
			this.PanelBtns.Location = new System.Drawing.Point(9, 225);
			this.PanelBtns.TabIndex = 28;
			this.PanelBtns.Visible = true;

			//
			//cMenuForm
			//
			this.cMenuForm.MenuItems.Add(this.cMenuScanEntry);
			this.cMenuScanEntry.Text = GlobalInfo.Translation.Translate(R.gcScanEntry);

			//llLeft
			this.llLeft.LayoutMargin = System.Windows.Forms.Scaling.Scaled(new Padding(3, 0, 3, 3));
			this.llLeft.AddControl(this.lblHeader, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Fixed, System.Drawing.Scaling.Scaled(new Size(0, 21)).Height);
			this.llLeft.AddControl(this.mainPanelHolder, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.SizeToContents, 0);
			this.llLeft.AddControl(this.dgItems, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Percent, 100);
			this.llLeft.AddControl(this.PanelInput, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.SizeToContents, 0);
			this.llLeft.AddControl(this.PanelBtns, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.SizeToContents, 0);

			this.SetWidviewContents();

			//llComments
			this.llComments.AddControl(this.displayComments, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Percent, 100);


			//llImages
			this.llImages.LayoutMargin = new System.Windows.Forms.Padding(0, 0, 0, 0);
			this.llImages.AddControl(this.displayWebImage, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Percent, 100);

			//llMain
			this.llMain.Name = "llMain";
			this.llMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.llMain.AddControl(this.llLeft, LinearLayoutPanel.LayoutModes.Percent, 100, LinearLayoutPanel.LayoutModes.Percent, 100);
			this.llMain.AddControl(this.llRight, LinearLayoutPanel.LayoutModes.Percent, 0, LinearLayoutPanel.LayoutModes.Percent, 100);

			//Layout the main form
			this.AutoScaleDimensions = new System.Drawing.SizeF(96.0f, 96.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(428, 300);
			this.Controls.Add(this.llMain);
			this.Name = "gfrmItems";

			this.PanelInput.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// A plain auto-property, so no events of the header label are handled.
		/// </summary>
		internal System.Windows.Forms.Label lblHeader { get; set; }

		private gcntDataGrid withEventsField_dgItems;
		/// <summary>
		/// The grid's MouseDown, MouseUp and ColumnSorted go to the dgItems_ handlers and follow
		/// the grid if it is replaced.
		/// </summary>
		internal gcntDataGrid dgItems
		{
			get { return withEventsField_dgItems; }
			set
			{
				if (withEventsField_dgItems != null)
				{
					withEventsField_dgItems.MouseDown -= dgItems_MouseDown;
					withEventsField_dgItems.MouseUp -= dgItems_MouseUp;
					withEventsField_dgItems.ColumnSorted -= dgItems_ColumnSorted;
				}

				withEventsField_dgItems = value;
				if (withEventsField_dgItems != null)
				{
					withEventsField_dgItems.MouseDown += dgItems_MouseDown;
					withEventsField_dgItems.MouseUp += dgItems_MouseUp;
					withEventsField_dgItems.ColumnSorted += dgItems_ColumnSorted;
				}
			}
		}

		/// <summary>
		/// InitializeComponent adds Clear, Change and Bins to this context menu, in that order.
		/// </summary>
		internal System.Windows.Forms.ContextMenu cMenuItems;

		private System.Windows.Forms.MenuItem withEventsField_cMenuClear;
		/// <summary>
		/// Same setter pattern, wiring the Clear menu item's Click to cMenuClear_Click.
		/// </summary>
		internal System.Windows.Forms.MenuItem cMenuClear
		{
			get { return withEventsField_cMenuClear; }
			set
			{
				if (withEventsField_cMenuClear != null)
				{
					withEventsField_cMenuClear.Click -= cMenuClear_Click;
				}

				withEventsField_cMenuClear = value;
				if (withEventsField_cMenuClear != null)
				{
					withEventsField_cMenuClear.Click += cMenuClear_Click;
				}
			}
		}
		private System.Windows.Forms.MenuItem withEventsField_cMenuBins;
		/// <summary>
		/// Same setter pattern, wiring the Bins menu item's Click to cMenuBins_Click.
		/// </summary>
		internal System.Windows.Forms.MenuItem cMenuBins
		{
			get { return withEventsField_cMenuBins; }
			set
			{
				if (withEventsField_cMenuBins != null)
				{
					withEventsField_cMenuBins.Click -= cMenuBins_Click;
				}

				withEventsField_cMenuBins = value;
				if (withEventsField_cMenuBins != null)
				{
					withEventsField_cMenuBins.Click += cMenuBins_Click;
				}
			}
		}
		private System.Windows.Forms.MenuItem withEventsField_cMenuComments;
		/// <summary>
		/// Same setter pattern, wiring the Comments menu item's Click to cMenuComments_Click.
		/// </summary>
		internal System.Windows.Forms.MenuItem cMenuComments
		{
			get { return withEventsField_cMenuComments; }
			set
			{
				if (withEventsField_cMenuComments != null)
				{
					withEventsField_cMenuComments.Click -= cMenuComments_Click;
				}

				withEventsField_cMenuComments = value;
				if (withEventsField_cMenuComments != null)
				{
					withEventsField_cMenuComments.Click += cMenuComments_Click;
				}
			}
		}
		private System.Windows.Forms.MenuItem withEventsField_cMenuChange;
		/// <summary>
		/// Same setter pattern, wiring the Change menu item's Click to cMenuChange_Click.
		/// </summary>
		internal System.Windows.Forms.MenuItem cMenuChange
		{
			get { return withEventsField_cMenuChange; }
			set
			{
				if (withEventsField_cMenuChange != null)
				{
					withEventsField_cMenuChange.Click -= cMenuChange_Click;
				}

				withEventsField_cMenuChange = value;
				if (withEventsField_cMenuChange != null)
				{
					withEventsField_cMenuChange.Click += cMenuChange_Click;
				}
			}
		}

		/// <summary>
		/// PanelInput holds btnGo and txtInput, placed with scaled coordinates inside it.
		/// </summary>
		internal System.Windows.Forms.Panel PanelInput;

		private System.Windows.Forms.Button withEventsField_btnGo;
		/// <summary>
		/// Go button clicks go to btnGo_Click.
		/// </summary>
		internal System.Windows.Forms.Button btnGo
		{
			get { return withEventsField_btnGo; }
			set
			{
				if (withEventsField_btnGo != null)
				{
					withEventsField_btnGo.Click -= btnGo_Click;
				}

				withEventsField_btnGo = value;
				if (withEventsField_btnGo != null)
				{
					withEventsField_btnGo.Click += btnGo_Click;
				}
			}
		}
		private System.Windows.Forms.TextBox withEventsField_txtInput;
		/// <summary>
		/// Only KeyPress is handled for txtInput, so text typed into it reaches the form through
		/// txtInput_KeyPress.
		/// </summary>
		internal System.Windows.Forms.TextBox txtInput
		{
			get { return withEventsField_txtInput; }
			set
			{
				if (withEventsField_txtInput != null)
				{
					withEventsField_txtInput.KeyPress -= txtInput_KeyPress;
				}

				withEventsField_txtInput = value;
				if (withEventsField_txtInput != null)
				{
					withEventsField_txtInput.KeyPress += txtInput_KeyPress;
				}
			}
		}

		internal System.Windows.Forms.ContextMenu cMenuForm;

		private System.Windows.Forms.MenuItem withEventsField_cMenuScanEntry;
		/// <summary>
		/// The scan-entry item is the only entry in cMenuForm.
		/// </summary>
		internal System.Windows.Forms.MenuItem cMenuScanEntry
		{
			get { return withEventsField_cMenuScanEntry; }
			set
			{
				if (withEventsField_cMenuScanEntry != null)
				{
					withEventsField_cMenuScanEntry.Click -= cMenuScanEntry_Click;
				}

				withEventsField_cMenuScanEntry = value;
				if (withEventsField_cMenuScanEntry != null)
				{
					withEventsField_cMenuScanEntry.Click += cMenuScanEntry_Click;
				}
			}
		}

		/// <summary>
		/// Stock, bin, lot, serial and stocking-quantity boxes are plain fields, so the form
		/// attaches no handlers to them through a setter.
		/// </summary>
		private SelbeNo.myControls.StockTextBox tbStock;
		private SelbeNo.myControls.myTextbox tbBin;
		private SelbeNo.myControls.myTextbox tbLot;
		private SelbeNo.myControls.myTextbox tbSerial;
		private SelbeNo.myControls.QuantityTextBox tbStkQty;
		private SelbeNo.myControls.QuantityTextBox withEventsField_tbQty;
		/// <summary>
		/// Unlike the other entry boxes, tbQty routes GotFocus and KeyPress to the form.
		/// </summary>
		private SelbeNo.myControls.QuantityTextBox tbQty
		{
			get
			{
				return withEventsField_tbQty;
			}
			set
			{
				if (withEventsField_tbQty != null)
				{
					withEventsField_tbQty.GotFocus -= tbQty_GotFocus;
					withEventsField_tbQty.KeyPress -= tbQty_KeyPress;
				}

				withEventsField_tbQty = value;
				if (withEventsField_tbQty != null)
				{
					withEventsField_tbQty.GotFocus += tbQty_GotFocus;
					withEventsField_tbQty.KeyPress += tbQty_KeyPress;
				}
			}
		}
		/// <summary>
		/// tbCartons is a plain field with no handlers wired through a setter.
		/// </summary>
		private SelbeNo.myControls.QuantityTextBox tbCartons;

		private System.Windows.Forms.Button withEventsField_btnSave;
		/// <summary>
		/// Save button clicks go to btnSave_Click.
		/// </summary>
		private System.Windows.Forms.Button btnSave
		{
			get { return withEventsField_btnSave; }
			set
			{
				if (withEventsField_btnSave != null)
				{
					withEventsField_btnSave.Click -= btnSave_Click;
				}

				withEventsField_btnSave = value;
				if (withEventsField_btnSave != null)
				{
					withEventsField_btnSave.Click += btnSave_Click;
				}
			}
		}
		private System.Windows.Forms.Button withEventsField_btnClear;
		/// <summary>
		/// Clear button clicks go to btnClear_Click.
		/// </summary>
		private System.Windows.Forms.Button btnClear
		{
			get { return withEventsField_btnClear; }
			set
			{
				if (withEventsField_btnClear != null)
				{
					withEventsField_btnClear.Click -= btnClear_Click;
				}

				withEventsField_btnClear = value;
				if (withEventsField_btnClear != null)
				{
					withEventsField_btnClear.Click += btnClear_Click;
				}
			}
		}
		private System.Windows.Forms.Button withEventsField_btnLot;
		/// <summary>
		/// Lot button clicks go to btnLot_Click.
		/// </summary>
		private System.Windows.Forms.Button btnLot
		{
			get { return withEventsField_btnLot; }
			set
			{
				if (withEventsField_btnLot != null)
				{
					withEventsField_btnLot.Click -= btnLot_Click;
				}

				withEventsField_btnLot = value;
				if (withEventsField_btnLot != null)
				{
					withEventsField_btnLot.Click += btnLot_Click;
				}
			}
		}
		private ControlChain withEventsField_cChain;
		/// <summary>
		/// The entry fields of full text entry. The chain's Post, FunctionKey and StockEvent go to
		/// btnPost, FunctionKey and cChain_StockEvent, and move with the chain when SetupForm
		/// replaces it.
		/// </summary>
		private ControlChain cChain
		{
			get { return withEventsField_cChain; }
			set
			{
				if (withEventsField_cChain != null)
				{
					withEventsField_cChain.Post -= btnPost;
					withEventsField_cChain.FunctionKey -= FunctionKey;
					withEventsField_cChain.StockEvent -= cChain_StockEvent;
				}

				withEventsField_cChain = value;
				if (withEventsField_cChain != null)
				{
					withEventsField_cChain.Post += btnPost;
					withEventsField_cChain.FunctionKey += FunctionKey;
					withEventsField_cChain.StockEvent += cChain_StockEvent;
				}
			}
		}

		/// <summary>
		/// The main menu items are plain fields, so none of their Click events are wired by a
		/// setter.
		/// </summary>
		internal System.Windows.Forms.MainMenu mainMenu;
		internal System.Windows.Forms.MenuItem MenuView;
		internal System.Windows.Forms.MenuItem MenuViewCodes;
		internal System.Windows.Forms.MenuItem MenuViewExpected;
		internal System.Windows.Forms.MenuItem MenuViewCompleted;
		internal System.Windows.Forms.MenuItem MenuViewDetails;
		internal System.Windows.Forms.MenuItem MenuViewHistory;
		internal System.Windows.Forms.MenuItem MenuViewFill;
		internal System.Windows.Forms.MenuItem MenuViewComments;
		internal System.Windows.Forms.MenuItem MenuActions;
		internal System.Windows.Forms.MenuItem MenuActionsPack;
		internal System.Windows.Forms.MenuItem MenuActionsTare;
		internal System.Windows.Forms.MenuItem MenuActionsReloadData;
		internal System.Windows.Forms.MenuItem MenuActionsSave;
		internal System.Windows.Forms.MenuItem MenuActionsVerify;
		internal System.Windows.Forms.MenuItem MenuActionsPicks;
		internal System.Windows.Forms.MenuItem MenuActionsImages;
		private System.Windows.Forms.MenuItem withEventsField_MenuHelpAbout;
	}
}
