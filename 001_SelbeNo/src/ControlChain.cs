using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using SelbeNo;
using SelbeNo.myControls;
using System.Threading;

namespace SelbeNo
{
    public class ControlChain
    {
        public delegate void ValidatingStockCodeEventHandler(ref bool Cancel);
        /// <summary>
        /// Signature shared by SetFocus and SetFirstFocus, so either one can be queued with
        /// parent.BeginInvoke.
        /// </summary>
        private delegate void CallSetFocus();
        public delegate void SerialCheckEventHandler();
        public delegate void LotCheckEventHandler();
        public delegate void LastEventHandler();
        public delegate void SaveEventHandler();
        public delegate void PostEventHandler();
        public delegate void ResetEventHandler();
        public delegate void CloseEventHandler();
        public delegate void AutoEventHandler();
        /// <summary>
        /// Raised for a scan code the chain does not handle itself. The handler sets Valid to say
        /// it consumed the code. From Handle_KeyPress, setting Collect sends the keys typed after
        /// the code to CollectCode instead of the field.
        /// </summary>
        public delegate void DirectCodeEventHandler(string Code, string Info, ref bool Valid, ref bool Collect);
        public delegate void CollectCodeEventHandler(string Code);
        /// <summary>
        /// Raised on Enter in a chained control before focus moves; a handler that clears MoveFocus
        /// keeps focus where it is.
        /// </summary>
        public delegate void CREventEventHandler(object sender, ref bool MoveFocus);
        /// <summary>
        /// Handlers set Cancel to reject the value of the field being left; HandleValidating turns
        /// that into an invalid result, and focus goes back to that field.
        /// </summary>
        public delegate void EventHandlerWithCancel(ref bool Cancel);
        public delegate void EventHandlerWithValid(bool Valid);
        public delegate void ValidateEventHandler(string Name, ref bool Cancel);
        public delegate void FunctionKeyEventHandler(Keys Key);
        
        /// <summary>
        /// Focus target for DisableButtons. It is not in the chain, so none of the chain's key or
        /// focus handlers are attached to it.
        /// </summary>
        private Label dummy;

        /// <summary>
        /// Program settings, such as the default quantity rule and the reference and note values,
        /// reloaded by DoCheckSettings and SetupForm.
        /// </summary>
        internal gclsInfo.CommonParameters CommonParameters;

        /// <summary>
        /// Every chained control's ChainEntry keyed by control Name. Find, After and Before reach
        /// neighbours through it, so each control needs its Name set, and unique, before it is
        /// added.
        /// </summary>
        internal Dictionary<string, ChainEntry> EntryFields;
        /// <summary>
        /// Current entry: the control last focused, typed in or picked. After(), Text, Name,
        /// FixCase and the Is* properties all read it.
        /// </summary>
        private ChainEntry Entry;
        /// <summary>
        /// Last TabIndex handed out by Add. Clear sets it to -1, so the first control added gets 0.
        /// </summary>
        private int iPtr;
        /// <summary>
        /// Newest and oldest entries. Add places each new control between them, which keeps the
        /// chain a closed ring.
        /// </summary>
        private ChainEntry ceLast;
        private ChainEntry ceFirst;
        /// <summary>
        /// Entry of the control that last lost focus, set by Handle_LostFocus. Handle_Focus
        /// validates it and then clears it.
        /// </summary>
        private ChainEntry cePrev;
        private FormBase parent;
        /// <summary>
        /// Default size of panels made by CreatePanel, scaled by the display factor in the
        /// constructor.
        /// </summary>
        private Size PanelSize;
        /// <summary>
        /// Scaled height given to text boxes and buttons by SizeH.
        /// </summary>
        private int txtHeight;

        /// <summary>
        /// Row panels that DistributePanels and SetPanels lay out top to bottom and that Dispose
        /// disposes.
        /// </summary>
        private List<Control> Panels;
        private Panel PanelMain;
        /// <summary>
        /// Rows of optional fields, kept so that SetupForm can turn a whole row on or off from the
        /// program settings.
        /// </summary>
        private Panel PanelLot;
        private Panel PanelSerial;
        private Panel PanelRef;
        private Panel PanelNote;
        private Panel PanelRev;
        private Panel PanelRel;

        /// <summary>
        /// Label boxes whose widths SetupForm uses to line up the column of inputs.
        /// </summary>
        private List<TextBox> Labels;
        private Label lblStockInfo;
        private Label lblNotice;
        private TextBox tbPO;
        private TextBox tbLocation;
        private TextBox tbSO;
        private TextBox tbJob;
        private myTextbox tbOperation;
        private TextBox tbWhse;
        /// <summary>
        /// tbStock and tbStockCode name the first stock code field added; the S scan code, serial
        /// and lot checks and auto quantity work with it.
        /// </summary>
        private TextBox tbStock;
        private StockTextBox tbStockCode;
        private QuantityTextBox tbQty;
        private TextBox tbBin;
        private TextBox tbLot;
        private myTextbox tbSerial;
        private TextBox tbRef;
        private TextBox tbInspectionRef;
        private TextBox tbNote;
        private TextBox tbLine;
        private myTextbox tbRev;
        private myTextbox tbRel;
        private myTextbox tbParentPlate;
        private myTextbox tbPlate1;
        private myTextbox tbPlate2;

        private Control ctlAfterSerialLookup;

        /// <summary>
        /// Buttons that DisableButtons and EnableButtons switch together.
        /// </summary>
        private List<Button> Buttons;
        /// <summary>
        /// True while the button row is usable. The E, R, T and V scan codes and the deferred
        /// button actions in ProcessInput act only then.
        /// </summary>
        private bool bButtonsActive = false;

        /// <summary>
        /// Gates the P scan code. AddButtons and EnableButtons set it; DisableButtons and Clear
        /// clear it.
        /// </summary>
        public bool PostActive = false;

        /// <summary>
        /// Bottom row made by AddButtons; SetupForm and Notice size the main panel around it.
        /// </summary>
        public Panel PanelBtns;

        /// <summary>
        /// Cross-field checks read from configuration in the constructor. When one is set, text
        /// left in another field is tried as a stock, warehouse or bin code, or as a plate code in
        /// a stock field, and is moved to its own field.
        /// </summary>
        private bool CheckForStocks;
        private bool CheckForWhses;
        private bool CheckForBins;
        private bool CheckForLPinStockCode;

        private Button btnClose;
        private Button btnReset;
        private Button btnSave;
        public Button PostButton
        {
            get { return btnPost; }
            set { btnPost = value; }
        }
        private Button btnPost;
        private PictureBox btnLast;

        /// <summary>
        /// Options for CheckSerial and CheckLot: whether a zero quantity is accepted, and which of
        /// warehouse, bin, lot and quantity the looked-up record fills in. Clear sets their
        /// defaults.
        /// </summary>
        private bool bCheckSerialZeroOK;
        private bool bCheckSerialSetWhse;
        private bool bCheckSerialSetBin;
        private bool bCheckSerialSetLot;
        private bool bCheckSerialSetQty;
        /// <summary>
        /// When set, ValidateSerial accepts a serial without treating it as a first scan.
        /// </summary>
        private bool bCheckSerialIgnoreFirstScan;
        /// <summary>
        /// When false, SetStockInfo accepts any stock code without a lookup.
        /// </summary>
        public bool CheckStockCode;
        /// <summary>
        /// When set, leaving the bin field may fill the stock code (BinToStock).
        /// </summary>
        public bool BinSetsStock;
        /// <summary>
        /// Whether SetStockInfo reports an unknown stock code as an error.
        /// </summary>
        public bool DisplayStockError;
        /// <summary>
        /// Master switch: while false, HandleValidating accepts every field.
        /// </summary>
        private bool bValidation;
        /// <summary>
        /// ValidateSerial checks serials only while this is true.
        /// </summary>
        private bool bCheckSerial;
        /// <summary>
        /// Lets the serial field stay enabled for items that have no serials.
        /// </summary>
        private bool bSerialsOptional;
        /// <summary>
        /// Looks serials up against on-hand rather than available stock, and picks the wording of
        /// the quantity errors.
        /// </summary>
        private bool bSerialOnHand;
        /// <summary>
        /// When set, focus arriving on the Post button posts at once.
        /// </summary>
        public bool AutoPost;

        /// <summary>
        /// Set by CheckAutoQuantity when it filled the quantity. Handle_Focus then passes the
        /// quantity field over once and clears the flag. QtyAutoSet is the public copy, and it
        /// keeps its value.
        /// </summary>
        private bool bQtyAutoSet = false;
        public bool QtyAutoSet = false;
        /// <summary>
        /// AutoQuantity lets CheckAutoQuantity fill the quantity at all; AutoQuantityNegative flips
        /// the sign of what it fills.
        /// </summary>
        public bool AutoQuantity;
        public bool AutoQuantityNegative;
        /// <summary>
        /// One-shot flag: the next FirstFocus call leaves the pending target alone and clears it.
        /// </summary>
        public bool SkipNextFirstFocus;
        /// <summary>
        /// Whether focus moves on after ProcessInput filled a field named by a scan code.
        /// </summary>
        public bool MoveAfterDirectScan;
        /// <summary>
        /// When false, CheckBinsByWhse leaves the bin field's enabled state alone.
        /// </summary>
        public bool ConnectWhseToBin = true;

        /// <summary>
        /// Cancel flag passed by reference to host validation events; HandleValidating resets it
        /// before the checks.
        /// </summary>
        private bool bCancel = false;
        /// <summary>
        /// Control that focus should move to next. SetFocus consumes it; Handle_Focus, validation
        /// and FirstFocus set it or replace it.
        /// </summary>
        private Control ctrlToFocus;
        /// <summary>
        /// Re-entry guard for Handle_Focus. A focus event raised while another is being handled
        /// only records its control as the next target.
        /// </summary>
        private bool bInFocus = false;

        /// <summary>
        /// Scan code frame characters read from configuration by Clear. They are static, so the
        /// latest Clear of any chain sets them for every chain and for SplitDirect.
        /// </summary>
        public static char cStart = '<';
        public static char cEnd = '>';
        /// <summary>
        /// Single configured characters. cPartial is swallowed and marks a partial scan; cAppend is
        /// swallowed. cScanStk or cScanQty typed into an empty field jumps straight to the stock or
        /// quantity field.
        /// </summary>
        private char cPartial;
        public char cScanStk;
        public char cScanQty;
        private char cAppend;

        private string _DefaultReference;
        private string _DefaultNote;

        /// <summary>
        /// The code as scanned when SetStockInfo translated it into a stock code; empty otherwise.
        /// </summary>
        private string _LastScanCode = string.Empty;
        public string LastScanCode { get { return _LastScanCode; } }

        /// <summary>
        /// True once the Notice label has been sized and the button row grown to hold it.
        /// </summary>
        private bool noticeUsed;
        /// <summary>
        /// Scan code state kept across key presses and shared by all chained controls. bStart is
        /// set after cStart, bSet once the code letter is held in sChar, bIgnoreCR to swallow the
        /// CR or Tab that follows a code, and bCollect while typed keys go to CollectCode.
        /// </summary>
        private bool static_bStart;
        private bool static_bSet;
        private bool static_bIgnoreCR;
        private char static_sChar;
        private bool static_bCollect;
        /// <summary>
        /// Set while Dispose disposes controls, so that Handle_LostFocus does nothing.
        /// </summary>
        private bool inDispose;

        #region events declaration

        public event CREventEventHandler CREvent;
        public event SerialCheckEventHandler SerialCheck;
        public event LotCheckEventHandler LotCheck;
        public event LastEventHandler Last;
        public event SaveEventHandler Save;
        public event PostEventHandler Post;
        public event ResetEventHandler Reset;
        public event CloseEventHandler Close;
        public event AutoEventHandler Auto;
        public event DirectCodeEventHandler DirectCode;
        public event CollectCodeEventHandler CollectCode;
        public event EventHandlerWithCancel JobEvent;
        public event EventHandlerWithCancel OperationEvent;
        public event EventHandlerWithCancel POEvent;
        public event EventHandlerWithCancel SOEvent;
        public event EventHandlerWithValid StockEvent;
        public event ValidateEventHandler Validate;
        public event ValidateEventHandler ValidatePlate;
        public event FunctionKeyEventHandler FunctionKey;
        #endregion

        public bool IncludeSaveButton;
        /// <summary>
        /// Read when AddButtons runs, so set them before that call.
        /// </summary>
        public string PostButtonText = GlobalInfo.Translation.Translate(R.gcPost);
        public string ExitButtonText = GlobalInfo.Translation.Translate(R.gcExit);

        /// <summary>
        /// Handle_KeyPress switches. IgnoreScanPrefix turns off the cScanStk and cScanQty shortcut;
        /// IgnoreKeyboard swallows every key.
        /// </summary>
        public bool IgnoreScanPrefix;
        public bool IgnoreKeyboard;
        /// <summary>
        /// Set by DrainKeyboard; dtKeyboardDrain holds the time of the last key swallowed.
        /// </summary>
        private bool bDrainKeyboard;
        public bool IgnoreCodeE; // Ignore <E> codes.
        public bool IgnoreCodeP; // Ignore <P> codes.
        public bool IgnoreCodeV; // Ignore <V> codes.
        /// <summary>
        /// Passed to Codes.Lookup whenever a scanned code is turned into a stock code.
        /// </summary>
        public bool CheckCodesAgainstItems;
        private DateTime dtKeyboardDrain;
        private bool bEntryDisabled = false;
        /// <summary>
        /// Text boxes turned off by DisableEntry, so that EnableEntry turns back on only those.
        /// </summary>
        private List<TextBox> DisabledEntries;
        /// <summary>
        /// When false, the B scan code no longer targets the bin field.
        /// </summary>
        public bool DirectBinCode = true;

        /// <summary>
        /// Starts swallowing keys that arrive in a quick burst; the timing rule is in
        /// Handle_KeyPress.
        /// </summary>
        public void DrainKeyboard()
        {
            bDrainKeyboard = true;
            dtKeyboardDrain = DateTime.Now;
        }

        /// <summary>
        /// Keeps track of the validation enabled state. Such that we don't accidentally
        /// move back to that field (i.e. within 1 second of activating the field)
        /// </summary>
        private bool ValidationRefocusDisabled
        {
            // True while the one-second timer started by DisableValidation runs. During that time
            // Handle_Focus does not queue a pending focus move.
            get
            {
                if (enableValidation == null) return false;
				return enableValidation.Enabled;
			}
        }
        private System.Windows.Forms.Timer enableValidation;
        /// <summary>
        /// Creates the timer on first use and enables it for 1000 ms. Handle_KeyPress calls this
        /// when a scan code letter arrives, so a redirect chosen by validation does not pull focus
        /// back in that window.
        /// </summary>
        private void DisableValidation()
        {
            if (enableValidation == null)
            {
                this.enableValidation = new System.Windows.Forms.Timer();
                this.enableValidation.Enabled = false;
                this.enableValidation.Interval = 1000;
                this.enableValidation.Tick += new EventHandler(EnableValidationTickEvent);
            }
            enableValidation.Enabled = true;
        }
        /// <summary>
        /// Turns the timer off on its first tick, so each window lasts one interval.
        /// </summary>
        private void EnableValidationTickEvent(object s, EventArgs e)
        {
            enableValidation.Enabled = false;
        }

        /// <summary>
        /// Write-only switches the host form sets to configure validation and the serial and lot
        /// checks.
        /// </summary>
        public bool Validation
        {
            set { bValidation = value; }
        }
        public bool CheckSerialZeroOK
        {
            set { bCheckSerialZeroOK = value; }
        }

        public bool CheckSerialSetWhse
        {
            set { bCheckSerialSetWhse = value; }
        }

        public bool CheckSerialSetBin
        {
            set { bCheckSerialSetBin = value; }
        }

        public bool CheckSerialSetLot
        {
            set { bCheckSerialSetLot = value; }
        }

        public bool CheckSerialSetQty
        {
            set { bCheckSerialSetQty = value; }
        }
        public bool CheckSerialIgnoreFirstScan
        {
            set { bCheckSerialIgnoreFirstScan = value; }
        }
        public bool CheckSerialOverride
        {
            set { bCheckSerial = value; }
        }
        public bool SerialsOptional
        {
            set { bSerialsOptional = value; }
        }
        public bool SerialsUseOnHand
        {
            set { bSerialOnHand = value; }
        }
        /// <summary>
        /// These read the current entry, so a control must have been added or focused first.
        /// </summary>
        public bool IsTextBox
        {
            get { return Entry.IsTextBox; }
        }
        public bool IsStockCode
        {
            get { return Entry.IsStockCode; }
        }
        public bool IsSerial
        {
            get { return Entry.IsSerial; }
        }
        /// <summary>
        /// Text and Name of the current entry's control.
        /// </summary>
        public string Text
        {
            get { return Entry.This.Text; }
            set { Entry.This.Text = value; }
        }
        public string Name
        {
            get { return Entry.This.Name; }
        }
        public string Notice
        {
            get { return lblNotice.Text; }
            set
            {
                // Does nothing until AddButtons has created the button row and the label.
                if (PanelBtns != null)
                {
                    // Clearing hides the label but leaves the row height and button positions as
                    // they are, so a later notice reuses the space.
                    if (String.IsNullOrEmpty(value))
                    {
                        lblNotice.Text = null;
                        lblNotice.Visible = false;
                        lblNotice.Enabled = false;
                    }
                    else
                    {
                        // The first notice sizes the label to one scaled line across the row and
                        // grows the row to hold it. At display factor 1, for example, the label is
                        // 15 high, the row grows by 21 and every other control moves to Top 21.
                        if(noticeUsed == false)
                        {
                            lblNotice.Height = (int)(15 * GlobalInfo.gblDisplayFactor.Height);
                            lblNotice.Width = lblNotice.Parent.ClientSize.Width; 
                            lblNotice.Font = btnClose.Font;
                            lblNotice.TextAlign = ContentAlignment.TopLeft;
                            if (String.IsNullOrEmpty(lblNotice.Text))
                            {
                                PanelBtns.Height += (lblNotice.Height + (int)(6 * GlobalInfo.gblDisplayFactor.Height));
                            }
                            try
                            {
                                // Moves every control except the label below it; an error in the
                                // loop is swallowed.
                                foreach (Control ctrl in PanelBtns.Controls)
                                {
                                    if (ctrl != lblNotice)
                                    {
                                        ctrl.Top = lblNotice.Height + (int)(6 * GlobalInfo.gblDisplayFactor.Height);
                                    }
                                }
                            }
                            catch
                            {

                            }
                            lblNotice.Text = value;
                            lblNotice.Visible = true;
                            lblNotice.Enabled = true;
                            // Lays the main panel out again above the now taller button row, using
                            // the global program rather than the form's.
                            SetupForm(GlobalInfo.gblProgram);
                            noticeUsed = true;
                        }
                        else
                        {
                            // Later notices only change the text and show the label.
                            lblNotice.Text = value;
                            lblNotice.Visible = true;
                            lblNotice.Enabled = true;
                        }
                    }
                }
            }
        }
        public ChainEntry Current
        {
            get
            {
                return Entry;
            }
        }
        /// <summary>
        /// Control of the oldest entry, the start of the ring.
        /// </summary>
        public Control First
        {
            get
            {
                return ceFirst.This;
            }
        }
        public int PanelCount
        {
            get
            {
                return Panels.Count;
            }
        }
        /// <summary>
        /// The live list, not a copy, so changes to it affect later layout and disposal.
        /// </summary>
        public List<Control> PanelList
        {
            get { return Panels; }
        }
        public Control AfterSerialLookup
        {
            set { ctlAfterSerialLookup = value; }
        }
        public Control ToFocus
        {
            get { return ctrlToFocus; }
            set { ctrlToFocus = value; }
        }

        public void FirstFocus()
        {
            FirstFocus(false);
        }

        /// <summary>
        /// Picks the first enabled text box in the dictionary's enumeration order, or with
        /// SkipFilled the first empty one, as the pending focus target. It does not move focus
        /// itself; SetFirstFocus does that.
        /// </summary>
        public bool FirstFocus(bool SkipFilled)
        {
            bool Found = false;
            if (!SkipNextFirstFocus)
            {
                foreach (ChainEntry ce in EntryFields.Values)
                {
                    if (ce.ControlType == eControlType.TextBox)
                    {
                        if (ce.This.Enabled == true)
                        {
                            if (!SkipFilled || String.IsNullOrEmpty(ce.This.Text))
                            {
                                ctrlToFocus = ce.This;
                                Found = true;
                                break;
                            }
                        }
                    }
                }
            }
            // When no field qualifies and no earlier target is pending, the Post button becomes
            // the target.
            if (ctrlToFocus == null && btnPost != null)
            {
                ctrlToFocus = btnPost;
            }
            // SkipNextFirstFocus suppresses only one call.
            SkipNextFirstFocus = false;
            return Found;
        }

        /// <summary>
        /// Moves focus directly and at once, unlike ForceFocus, which queues the move.
        /// </summary>
        public void Focus()
        {
            gmdlUtility.WriteDebug("ControlChain.Focus", "Force Focus");
            Entry.This.Focus();
        }

        /// <summary>
        /// Walks backwards from the current entry to the nearest enabled control; each step looks
        /// up the neighbour's own entry by its name.
        /// </summary>
        public Control Before
        {
            get
            {
                if (Entry.Before.Enabled)
                {
                    return Entry.Before;
                }
                else
                {
                    ChainEntry ce = Entry;
                    while (true)
                    {
                        if (ce.Before.Enabled)
                        {
                            break;
                        }
                        else
                        {
                            ce = EntryFields[ce.Before.Name];
                        }
                    }
                    return ce.Before;
                }
            }
        }
        public Control After()
        {
            return After(Entry);
        }
        /// <summary>
        /// Walks forward to the first enabled successor. In a ring A, B, C where B is disabled,
        /// After(A) finds B disabled, looks up B's entry and returns C.
        /// </summary>
        public Control After(ChainEntry ce)
        {
            while (true)
            {
                if (ce.After.Enabled)
                {
                    break;
                }
                else
                {
                    ce = EntryFields[ce.After.Name];
                }
            }
            return ce.After;
        }
        public Control After(TextBox tb)
        {
            ChainEntry ce = Find(tb);
            return After(ce);
        }
        /// <summary>
        /// Unnamed controls are matched by reference and named ones by dictionary key; the result
        /// is null for a control that is not chained.
        /// </summary>
        public ChainEntry Find(Control c)
        {
            if (String.IsNullOrEmpty(c.Name))
            {
                foreach (ChainEntry ce in EntryFields.Values)
                {
                    if (ce.This == c)
                    {
                        return ce;
                    }
                }
                return null;
            }
            else
            {
                if (EntryFields.ContainsKey(c.Name))
                {
                    return EntryFields[c.Name];
                }
                else
                {
                    return null;
                }
            }
        }
        public ChainEntry Find(object o)
        {
            // The object must be a Control; event senders are passed straight in.
            Control c = (Control)o;
            return Find(c);
        }
        public Panel CreatePanel(string PanelName)
        {
            return CreatePanel(PanelName, null, null);
        }
        public Panel CreatePanel(string PanelName, TextBox PanelLabel)
        {
            return CreatePanel(PanelName, PanelLabel, null);
        }
        /// <summary>
        /// Adds an empty row panel to PanelMain with its layout suspended; callers add their field
        /// and then call ResumeLayout. The panel stays at the origin until SetupForm places it.
        /// </summary>
        public Panel CreatePanel(string PanelName, TextBox PanelLabel, StockTextBox PanelTextBox)
        {
            Panel panel = new Panel();
            panel.SuspendLayout();
            // PanelMain must be created or assigned before any row is made.
            PanelMain.Controls.Add(panel);
            if (PanelLabel != null)
            {
                panel.Controls.Add(PanelLabel);
            }
            if (PanelTextBox != null)
            {
                panel.Controls.Add(PanelTextBox);
            }
            panel.Name = "Panel" + PanelName;
            panel.Location = new System.Drawing.Point(0, 0);
            panel.Size = PanelSize;
            panel.BackColor = PanelMain.BackColor;

            return panel;
        }
        public myTextbox CreateTB(eFieldType FieldType)
        {
            return CreateTB(FieldType, String.Empty, String.Empty, 0);
        }
        public myTextbox CreateTB(eFieldType FieldType, String Name)
        {
            return CreateTB(FieldType, Name, String.Empty, 0);
        }
        public myTextbox CreateTB(eFieldType FieldType, String Name, String Message)
        {
            return CreateTB(FieldType, Name, Message, 0);
        }
        /// <summary>
        /// myTextbox builds its own row panel and label; the panel goes into PanelMain and is
        /// registered together with the field.
        /// </summary>
        public myTextbox CreateTB(eFieldType FieldType, String Name, String Message, int Width)
        {
            myTextbox tb = new myTextbox(FieldType, Name, Message, Width);
            PanelMain.Controls.Add(tb.Panel);
            AddTB(tb, FieldType, tb.Panel, tb.Label);
            return tb;
        }
        /// <summary>
        /// Unlike CreateTB, the row panel is not put into PanelMain. AddTB still adds it to Panels,
        /// so layout passes treat it as a row.
        /// </summary>
        public myTextbox CreateCustomerTB()
        {
            myTextbox tb = new myTextbox(eFieldType.Customer, String.Empty, String.Empty, 0);
            AddTB(tb, eFieldType.Customer, tb.Panel, tb.Label);
            return tb;
        }
        public QuantityTextBox CreateQty()
        {
            return CreateQty(true, String.Empty, true);
        }
        public QuantityTextBox CreateQty(bool WithMultiplier)
        {
            return CreateQty(WithMultiplier, String.Empty, true);
        }
        public QuantityTextBox CreateQty(bool WithMultiplier, String Name)
        {
            return CreateQty(WithMultiplier, Name, true);
        }
        /// <summary>
        /// Only a MainQuantity box is registered as the Quantity field, which makes it tbQty for
        /// auto quantity and for serial and lot quantities. Other boxes are chained as ordinary
        /// fields.
        /// </summary>
        public QuantityTextBox CreateQty(bool WithMultiplier, String Name, bool MainQuantity)
        {
            QuantityTextBox tb = null;
            if (Name.Length > 0)
            {
                tb = new QuantityTextBox(Name);
            }
            else
            {
                tb = new QuantityTextBox();
            }
            PanelMain.Controls.Add(tb.Panel);
            if (MainQuantity)
            {
                AddTB(tb, eFieldType.Quantity, tb.Panel, tb.Label);
            }
            else
            {
                AddTB(tb, eFieldType.Other, tb.Panel, tb.Label);
            }

            if (WithMultiplier)
            {
                tb.CreateMult();
            }
            return tb;
        }
        public StockTextBox CreateSTB()
        {
            return CreateSTB(String.Empty, String.Empty, 0);
        }
        public StockTextBox CreateSTB(String Name)
        {
            return CreateSTB(Name, String.Empty, 0);
        }
        public StockTextBox CreateSTB(String Name, String Message)
        {
            return CreateSTB(Name, Message, 0);
        }
        /// <summary>
        /// FieldInfo.Setup prepares the name, message and width that SetupLabel and SetupTextBox
        /// then apply to the label and the stock box.
        /// </summary>
        public StockTextBox CreateSTB(String Name, String Message, int Width)
        {
            TextBox tb = new TextBox();
            StockTextBox stb = new StockTextBox();
            FieldInfo.Setup(eFieldType.StockCode, Name, Message, Width);
            Panel panel = CreatePanel(FieldInfo.Name, tb, stb);
            FieldInfo.SetupLabel(ref tb);
            FieldInfo.SetupTextBox(ref stb);
            // Balances the SuspendLayout done in CreatePanel.
            panel.ResumeLayout();
            // Registering as a StockCode field makes the first such box tbStock.
            AddTB(stb, eFieldType.StockCode, panel, tb);
            return stb;
        }
        public StockTextBox CreateStockCode()
        {
            return CreateStockCode(String.Empty, String.Empty, true);
        }
        public StockTextBox CreateStockCode(String Name)
        {
            return CreateStockCode(Name, String.Empty, true);
        }
        public StockTextBox CreateStockCode(String Name, String Message)
        {
            return CreateStockCode(Name, Message, true);
        }
        public StockTextBox CreateStockCode(String Name, String Message, bool ShowDescription)
        {
            StockTextBox stb = CreateSTB(Name, Message);
            // The description label is skipped when the stock lookup's ShowDesc setting is None or
            // the caller asks for no description.
            if (GlobalInfo.StockLookup.ShowDesc != "None" && ShowDescription)
            {
                stb.Description = AddDescriptionBox(stb, "StockInfo");
            }
            return stb;
        }
        /// <summary>
        /// Creates Revision and Release fields and keeps them and their row panels, so SetupForm
        /// and the stock checks can enable them according to the ECC settings.
        /// </summary>
        public void AddRevRel(ref myTextbox Rev, ref myTextbox Rel)
        {
            Rev = CreateTB(eFieldType.Other, "Revision", "Revision");
            tbRev = Rev;
            PanelRev = (Panel)Rev.Parent;
            Rel = CreateTB(eFieldType.Other, "Release", "Release");
            tbRel = Rel;
            PanelRel = (Panel)Rel.Parent;
        }
        /// <summary>
        /// Attaches a label under Field as the InfoBox of the newest chain entry, so call it right
        /// after Field was added. The row panel grows to end at the label's bottom edge.
        /// </summary>
        public Label AddDescriptionBox(TextBox Field, String Name)
        {
            Panel panel = (Panel)Field.Parent;
            Label Info = new Label();
            ceLast.InfoBox = Info;
            Info.BackColor = GlobalInfo.gblInfoColor;
            Info.Location = new Point((int)(10 * GlobalInfo.gblDisplayFactor.Width + GlobalInfo.WidthBorder), Field.Height);
            Info.Name = "lbl" + Name;
            Info.Size = SizeH(200);
            Info.Height = (int)(Field.Height * GlobalInfo.gblDisplayDescMult);
            Info.TextAlign = ContentAlignment.TopCenter;
            Info.Visible = true;
            Info.Enabled = true;
            Info.Font = Field.Font;
            panel.Height = Info.Top + Info.Height;
            panel.Controls.Add(Info);
            return Info;
        }
        public Panel AddButtons()
        {
            return AddButtons(false, true, true, true);
        }
        public Panel AddButtons(bool IncludeSave)
        {
            return AddButtons(IncludeSave, true, true, true);
        }
        public Panel AddButtons(bool IncludeSave, bool IncludePost)
        {
            return AddButtons(IncludeSave, IncludePost, true, true);
        }
        public Panel AddButtons(bool IncludeSave, bool IncludePost, bool IncludeReset)
        {
            return AddButtons(IncludeSave, IncludePost, IncludeReset, true);
        }
        /// <summary>
        /// Builds the bottom row: a hidden notice label and Post, Save, Reset and Close buttons.
        /// All four buttons are created and chained even when excluded; an excluded button is
        /// disabled, so After skips it.
        /// </summary>
        public Panel AddButtons(bool IncludeSave, bool IncludePost, bool IncludeReset, bool IncludeClose)
        {
            PanelBtns = new Panel();
            PanelBtns.SuspendLayout();
            lblNotice = new Label();
            btnClose = new Button();
            btnReset = new Button();
            btnPost = new Button();
            btnSave = new Button();
            int ButtonWidth = 60;

            btnReset.Enabled = IncludeReset;
            btnPost.Enabled = IncludePost;
            btnClose.Enabled = IncludeClose;
            btnSave.Enabled = IncludeSave;

            lblNotice.Enabled = false;

            //
            // create the buttons
            //
            if (IncludeSave) { ButtonWidth = 45; }
            // Position and size are scaled, and buttons are 60 wide, or 45 when Save is included.
            // SetupForm later moves the row to the bottom of the form.
            PanelBtns.Location = Point(5, 240);
            PanelBtns.Name = "PanelBtns";
            PanelBtns.Size = Size(200, 20);
            PanelBtns.BackColor = Color.White;
            //
            // lblNotice
            //
            lblNotice.Location = new Point(0, 4);
            lblNotice.Visible = false;
            lblNotice.BackColor = GlobalInfo.gblInfoColor;
            lblNotice.TextAlign = ContentAlignment.TopCenter;
            //
            // btnPost
            //
            btnPost.Location = new Point(0, 0);
            btnPost.Name = "btnPost";
            btnPost.Size = SizeH(ButtonWidth);
            btnPost.TabIndex = 0;
            btnPost.Text = PostButtonText;
            //
            // btnSave
            //
            btnSave.Location = new Point(0, 0);
            btnSave.Name = "btnSave";
            btnSave.Size = SizeH(ButtonWidth);
            btnSave.TabIndex = 1;
            btnSave.Text = GlobalInfo.Translation.Translate(R.gcSave);
            //
            // btnReset
            //
            btnReset.Location = new Point(0, 0);
            btnReset.Name = "btnReset";
            btnReset.Size = SizeH(ButtonWidth);
            btnReset.TabIndex = 1;
            btnReset.Text = GlobalInfo.Translation.Translate(R.gcReset);
            //
            // btnClose
            //
            btnClose.Location = new Point(0, 0);
            btnClose.Name = "btnClose";
            btnClose.Size = SizeH(ButtonWidth);
            btnClose.TabIndex = 2;
            btnClose.Text = ExitButtonText;

            // The buttons share one sized font, built only when the display multiplier is not 1.
            if (GlobalInfo.gblDisplayMultiplier != 1)
            {
                btnPost.Font = SizedFont(btnPost);
                btnSave.Font = btnPost.Font;
                btnReset.Font = btnPost.Font;
                btnClose.Font = btnPost.Font;
            }

            Buttons.Add(btnPost);
            Buttons.Add(btnSave);
            Buttons.Add(btnReset);
            Buttons.Add(btnClose);

            //
            // setup events
            //
            btnPost.Click += new System.EventHandler(this.btnPost_Click);
            btnReset.Click += new System.EventHandler(this.btnReset_Click);
            btnClose.Click += new System.EventHandler(this.btnClose_Click);
            btnSave.Click += new System.EventHandler(this.btnSave_Click);
            //
            // draw the stuff
            //
            PanelBtns.Controls.Add(lblNotice);
            PanelBtns.Controls.Add(btnPost);
            PanelBtns.Controls.Add(btnSave);
            PanelBtns.Controls.Add(btnReset);
            PanelBtns.Controls.Add(btnClose);
            // Spaces the four buttons evenly across the row.
            Window.HDistribute(btnPost, btnSave, btnReset, btnClose);
            PanelBtns.ResumeLayout();

            // Chaining the buttons after the fields makes Enter on the last enabled field land on
            // Post.
            AddBTN(btnPost);
            AddBTN(btnSave);
            AddBTN(btnReset);
            AddBTN(btnClose);

            // The row starts active, so scan codes that need the buttons work at once.
            bButtonsActive = true;
            PostActive = true;

            return PanelBtns;


        }

        /// <summary>
        /// Raises Post only when bPost holds. A click passes true; Handle_Focus passes AutoPost.
        /// </summary>
        private void PerformPost(bool bPost)
        {
            if (bPost && Post != null)
            {
                this.Post();
            }
        }
        private void btnPost_Click(object sender, EventArgs e)
        {
            PerformPost(true);
        }
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (this.Save != null)
            {
                this.Save();
            }
        }
        private void btnReset_Click(object sender, EventArgs e)
        {
            if (this.Reset != null)
            {
                this.Reset();
            }
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            if (this.Close != null)
            {
                this.Close();
            }
        }

        public Button AddButton(Control Panel, String Text, EventHandler EventToCall)
        {
            return AddButton(Panel, Text, EventToCall, false);
        }
        public Button AddButton(Control Panel, String Text, EventHandler EventToCall, bool Resize)
        {
            return AddButton((Panel)Panel, Text, EventToCall, Resize);
        }
        public Button AddButton(Panel Panel, String Text, EventHandler EventToCall)
        {
            return AddButton(Panel, Text, EventToCall, false);
        }
        /// <summary>
        /// Adds a small button at scaled (175, 0). It is neither chained nor a tab stop, but it is
        /// listed in Buttons, so DisableButtons turns it off. With Resize, each control on the same
        /// row that reaches past the button's left edge is cut to end HeightBorder short of it; at
        /// factor 1 a box at Left 80 with a border of 2 gets Width 93.
        /// </summary>
        public Button AddButton(Panel Panel, String Text, EventHandler EventToCall, bool Resize)
        {
            Button b = new Button();
            b.Location = Point(175, 0);
            // The name uses the untranslated text and the caption uses the translation.
            b.Name = "btn" + Text;
            b.Size = SizeH(35);
            b.TabStop = false;
            b.Text = GlobalInfo.Translation.Translate(Text);
            b.Font = SizedFont(b);
            b.Visible = true;
            b.Click += EventToCall;
            if (Resize)
            {
                try
                {
                    foreach (Control ctrl in Panel.Controls)
                    {
                        if (ctrl.Top == b.Top && ctrl.Right > b.Left)
                        {
                            ctrl.Width = b.Left - ctrl.Left - GlobalInfo.HeightBorder;
                        }
                    }
                }
                catch
                {

                }
            }
            Panel.Controls.Add(b);
            Buttons.Add(b);
            return b;
        }
        /// <summary>
        /// Shows the embedded Last.png image as a clickable button. With Resize, the picture
        /// becomes a square as tall as the row's tb box, the box shrinks by that width, and the
        /// picture sits at the box's new right edge. It is neither chained nor in Buttons.
        /// </summary>
        public PictureBox AddLastImageButton(Panel Panel, String Text, EventHandler EventToCall, bool Resize)
        {
            PictureBox pb = new PictureBox();
            pb.Location = Point(175, 0);
            pb.Name = "btn" + Text;
            pb.Size = SizeH(35);
            pb.SizeMode = PictureBoxSizeMode.StretchImage;
            pb.TabStop = false;
            pb.Image = new Bitmap(GlobalInfo.myAssembly.GetManifestResourceStream(Window.GetCurrentNamespace() + ".Images." + "Last.png"));
            pb.Visible = true;
            pb.Click += EventToCall;
            if (Resize)
            {
                try
                {
                    foreach (Control ctrl in Panel.Controls)
                    {
                        // Children whose names start with tb are taken as myTextbox; a child of
                        // another type ends the loop in the catch.
                        if (ctrl.Name.StartsWith("tb"))
                        {
                            myTextbox tb = (myTextbox)ctrl;
                            pb.Size = new Size(tb.Height, tb.Height);
                            tb.Width -= pb.Width;
                            pb.Left = tb.Right;
                        }
                    }
                }
                catch
                {

                }
            }
            Panel.Controls.Add(pb);
            return pb;
        }
        public void AddLastButton(Control Panel)
        {
            AddLastButton((Panel)Panel);
        }
        /// <summary>
        /// The Last button stays hidden until LastVisible is set.
        /// </summary>
        public void AddLastButton(Panel Panel)
        {
            btnLast = AddLastImageButton(Panel, "Last", new EventHandler(this.btnLast_Click), true);
            btnLast.Visible = false;
        }
        private void btnLast_Click(object sender, EventArgs e)
        {
            if (this.Last != null)
            {
                this.Last();
            }
        }

        /// <summary>
        /// Disables every enabled chained text box and remembers them, so EnableEntry re-enables
        /// only those. Controls that were already disabled stay disabled.
        /// </summary>
        public void DisableEntry()
        {
            // With no chained fields it does nothing and leaves the disabled state unset.
            if (EntryFields.Count == 0) { return; }
            DisabledEntries = new List<TextBox>();
            foreach (ChainEntry ce in EntryFields.Values)
            {
                // Only text boxes are touched; buttons and other chained controls keep their
                // state.
                if (ce.This.Enabled && ce.This is TextBox)
                {
                    ce.This.Enabled = false;
                    DisabledEntries.Add((TextBox)ce.This);
                }
            }
            bEntryDisabled = true;


        }
        public void EnableEntry()
        {
            // Does nothing unless DisableEntry ran and recorded at least one box.
            if (!bEntryDisabled) { return; }
            if (DisabledEntries.Count == 0) { return; }
            foreach (TextBox tb in DisabledEntries)
            {
                tb.Enabled = true;
            }
            bEntryDisabled = false;
            // Forgets the record, so a second call does nothing.
            DisabledEntries.Clear();
            DisabledEntries = null;
        }
        /// <summary>
        /// Asks focus onto the unchained dummy label before disabling, then turns off every listed
        /// button and the P scan code.
        /// </summary>
        public void DisableButtons()
        {
            if (Buttons.Count == 0) { return; }
            // The label is added to the form on first use.
            if (!MainForm.Controls.Contains(dummy))
            {
                MainForm.Controls.Add(dummy);
            }
            dummy.Focus();
            foreach (Button b in Buttons)
            {
                b.Enabled = false;
            }
            bButtonsActive = false;
            PostActive = false;
        }
        /// <summary>
        /// Post becomes active again only if a button named btnPost is in the list.
        /// </summary>
        public void EnableButtons()
        {
            if (Buttons.Count == 0) { return; }
            foreach (Button b in Buttons)
            {
                b.Enabled = true;
                if (b.Name == "btnPost") { PostActive = true; }
            }
            bButtonsActive = true;
        }
        /// <summary>
        /// Shows or hides the Last image button when one was added.
        /// </summary>
        public bool LastVisible
        {
            set
            {
                if (btnLast != null)
                {
                    btnLast.Visible = value;
                }
            }
        }
        public void AddTB(Control c, eFieldType FieldType)
        {
            AddTB(c, FieldType, null, null);
        }
        public void AddTB(Control c, eFieldType FieldType, Panel Panel)
        {
            AddTB(c, FieldType, Panel, null);
        }
        /// <summary>
        /// Chains c as a text box. Only when a row panel is given is the panel added to Panels and
        /// the control recorded under the field it serves, so AddTB without a panel chains the
        /// control but gives it no field role. A Label, when given, joins Labels for alignment.
        /// </summary>
        public void AddTB(Control c, eFieldType FieldType, Panel Panel, TextBox Label)
        {
            Add(ref c, eControlType.TextBox, FieldType);
            if (Panel != null)
            {
                Panels.Add(Panel);
                switch (FieldType)
                {
                    case eFieldType.Warehouse:
                        // Only a warehouse box named tbWhse or tbWarehouse becomes tbWhse. Every
                        // warehouse field gets the warehouse lookup, and a pick moves focus on.
                        if (c.Name == "tbWhse" || c.Name == "tbWarehouse")
                        {
                            tbWhse = (TextBox)c;
                        }
                        myTextbox twTB = (myTextbox)c;
                        twTB.Lookup = new myTextbox.LookupType(gfrmLookup.eLookupType.Warehouse);
                        twTB.LookupPicked += new System.EventHandler(PickedFocusNext);
                        break;
                    case eFieldType.StockCode:
                        // Later stock code fields get the lookup but do not replace tbStock.
                        if (tbStock == null)
                        {
                            tbStock = (TextBox)c;
                            tbStockCode = (StockTextBox)c;
                        }
                        myTextbox tsTB = (myTextbox)c;

                        SetNumeric(tbStock, GlobalInfo.Info.InvKey.Key);
                        tsTB.Lookup = new myTextbox.LookupType(gfrmLookup.eLookupType.StockCode);
                        tsTB.LookupPicked += new System.EventHandler(PickedFocusNext);
                        break;
                    case eFieldType.Quantity:
                        tbQty = (QuantityTextBox)c;
                        break;
                    case eFieldType.Bin:
                        // Only the box named tbBin becomes tbBin, and its row is enabled by the
                        // Bins setting.
                        if (c.Name == "tbBin")
                        {
                            Panel.Enabled = GlobalInfo.Info.Bins;
                            tbBin = (TextBox)c;
                        }
                        myTextbox tbTB = (myTextbox)c;
                        // The bin lookup is tied to tbWhse as it stands at this moment, so the
                        // warehouse field must be added first for the lookup to see it.
                        tbTB.Lookup = new myTextbox.LookupType(gfrmLookup.eLookupType.Bin, tbWhse);
                        tbTB.LookupPicked += new System.EventHandler(PickedFocusNext);
                        break;
                    case eFieldType.Serial:
                        // Serial, lot, reference and note rows are kept so that SetupForm can
                        // enable them from the settings.
                        PanelSerial = Panel;
                        tbSerial = (myTextbox)c;
                        SetNumeric(tbSerial, GlobalInfo.Info.SerialKey.Key);
                        break;
                    case eFieldType.Lot:
                        PanelLot = Panel;
                        tbLot = (TextBox)c;
                        SetNumeric(tbLot, GlobalInfo.Info.LotKey.Key);
                        break;
                    case eFieldType.Reference:
                        PanelRef = Panel;
                        tbRef = (TextBox)c;
                        break;
                    case eFieldType.Notation:
                        PanelNote = Panel;
                        tbNote = (TextBox)c;
                        break;
                    case eFieldType.Job:
                        tbJob = (TextBox)c;
                        SetNumeric(tbJob, GlobalInfo.Info.JobKey.Key);
                        break;
                    case eFieldType.Operation:
                        tbOperation = (myTextbox)c;
                        SetNumeric(tbOperation, gclsInfo.eKey.Numeric);
                        break;
                    case eFieldType.PO:
                        tbPO = (TextBox)c;
                        SetNumeric(tbPO, GlobalInfo.Info.POKey.Key);
                        break;
                    case eFieldType.SO:
                        tbSO = (TextBox)c;
                        SetNumeric(tbSO, GlobalInfo.Info.SOKey.Key);
                        break;
                    case eFieldType.Customer:
                        break;
                    case eFieldType.Operator:
                        break;
                    case eFieldType.ParentPlate:
                        tbParentPlate = (myTextbox)c;
                        break;
                    case eFieldType.Plate:
                        // The first plate field becomes tbPlate1 and any later one tbPlate2.
                        if (tbPlate1 == null)
                        {
                            tbPlate1 = (myTextbox)c;
                        }
                        else
                        {
                            tbPlate2 = (myTextbox)c;
                        }
                        break;
                    case eFieldType.Line:
                        tbLine = (TextBox)c;
                        break;
                    case eFieldType.Not_Used_1:
                        break;
                    case eFieldType.Location:
                        tbLocation = (TextBox)c;
                        break;
                    case eFieldType.OnHand: // field is used by myTextBox, only info here
                        break;
                    case eFieldType.InspectionRef:
                        // Shares PanelRef with the reference field. Whichever of the two is added
                        // last is the row SetupForm enables by the reference setting.
                        PanelRef = Panel;
                        tbInspectionRef = (TextBox)c;
                        SetNumeric(tbInspectionRef, GlobalInfo.Info.InspectionKey.Key);
                        break;
                }
            }
            if (Label != null)
            {
                Labels.Add(Label);
            }
        }


        /// <summary>
        /// After a lookup pick, focus goes to the next enabled control after the picking field,
        /// queued through ForceFocus.
        /// </summary>
        private void PickedFocusNext(object sender, EventArgs e)
        {
            Entry = Find((myTextbox)sender);
            ctrlToFocus = After();
            ForceFocus();
        }


        public static void SetNumeric(TextBox textBox, gclsInfo.eKey key)
        {
        }
        public void AddBTN(Button c)
        {
            AddBTN(c, false);
        }
        /// <summary>
        /// Chains a button and lists it for DisableButtons. Clear marks it with the ClearButton
        /// field type.
        /// </summary>
        public void AddBTN(Button c, bool Clear)
        {
            Control ctrl = c;
            Add(ref ctrl, eControlType.Button, (!Clear) ? eFieldType.Button : eFieldType.ClearButton);
            Buttons.Add(c);
        }
        public void AddBTN(Control c, Panel Panel)
        {
            AddBTN(c, Panel, false);
        }
        /// <summary>
        /// Chains any control as a button without adding it to Buttons; the panel joins Panels only
        /// once.
        /// </summary>
        public void AddBTN(Control c, Panel Panel, bool Clear)
        {
            Add(ref c, eControlType.Button, (!Clear) ? eFieldType.Button : eFieldType.ClearButton);
            if (Panel != null)
            {
                if (!Panels.Contains(Panel))
                {
                    Panels.Add(Panel);
                }
            }
        }
        public Button CreateBTN(Panel cbPanel, String Name, String Message)
        {
            return CreateBTN(cbPanel, Name, Message, null);
        }
        /// <summary>
        /// Adds a button to cbPanel at scaled (70, 0), keeps the untranslated message in Tag,
        /// re-spaces every control across the panel width and chains it. ResumeLayout balances the
        /// suspend from CreatePanel.
        /// </summary>
        public Button CreateBTN(Panel cbPanel, String Name, String Message, EventHandler EventToCall)
        {
            Button b = new Button();
            cbPanel.Controls.Add(b);
            b.Location = Point(70, 0);
            b.Name = "btn" + Name;
            b.Size = SizeH(60);
            b.Tag = Message;
            b.Text = GlobalInfo.Translation.Translate(Message);
            b.Font = SizedFont(b);
            Window.HDistribute(cbPanel.Controls, cbPanel.Width);
            cbPanel.ResumeLayout();
            AddBTN(b, cbPanel, false);
            // The click handler is attached after the button is chained.
            if (EventToCall != null) { b.Click += EventToCall; }
            return b;
        }
        public Button CreateBTN(String Name, String Message)
        {
            return CreateBTN(CreatePanel(Name), Name, Message);
        }
        public Button CreateBTN(String Name, String Message, EventHandler EventToCall)
        {
            return CreateBTN(CreatePanel(Name), Name, Message, EventToCall);
        }
        /// <summary>
        /// Places the check box by how many controls the panel already held: the first at (10, 0),
        /// the second at (10, 22) with the panel height doubled, and a third or later at (0, 0).
        /// These offsets are not scaled.
        /// </summary>
        public CheckBox CreateCB(Panel cbPanel, String Name, String Message)
        {
            CheckBox cb = new CheckBox();
            cbPanel.Controls.Add(cb);
            Point cbPoint = new Point();
            switch (cbPanel.Controls.Count - 1)
            {
                case 0: cbPoint = new Point(10, 0); break;
                case 1:
                    cbPoint = new Point(10, 22);
                    cbPanel.Height = cbPanel.Height * 2;
                    break;
            }
            cb.Location = cbPoint;
            cb.Name = "cb" + Name;
            cb.Size = SizeH(160);
            cb.Tag = Message;
            cb.Text = GlobalInfo.Translation.Translate(Message);
            cb.Font = SizedFont(cb);
            cbPanel.ResumeLayout();
            AddCB(ref cb, cbPanel);
            return cb;
        }
        public CheckBox CreateCB(String Name, String Message)
        {
            return CreateCB(CreatePanel(Name), Name, Message);
        }
        /// <summary>
        /// Adds a label box and a date picker at unscaled (80, 0), chained as a DateTimePicker
        /// entry. Such entries get no LostFocus or TextChanged handler, so HandleValidating never
        /// checks them.
        /// </summary>
        public DateTimePicker CreateDTP(Panel cbPanel, String Name, String Message)
        {
            TextBox tb = new TextBox();
            DateTimePicker dtp = new DateTimePicker();
            cbPanel.Controls.Add(tb);
            cbPanel.Controls.Add(dtp);
            FieldInfo.Setup(eFieldType.Other, Name, Message, 100);
            FieldInfo.SetupLabel(ref tb);
            dtp.Location = new Point(80, 0);
            dtp.Name = "dtp" + Name;
            dtp.Size = SizeH(160);
            dtp.Text = Message;
            cbPanel.ResumeLayout();
            Control c = dtp;
            AddDTP(ref c, cbPanel);
            Labels.Add(tb);
            return dtp;
        }
        public DateTimePicker CreateDTP(String Name, String Message)
        {
            return CreateDTP(CreatePanel(Name), Name, Message);
        }
        public RadioButton CreateRB(Panel rbPanel, String Name, String Message)
        {
            RadioButton rb = new RadioButton();
            rbPanel.Controls.Add(rb);
            Point rbPoint = new Point();
            // Radio buttons fill a two-by-two grid of scaled positions. The third doubles the
            // panel height; a fifth or later stays at (0, 0).
            switch (rbPanel.Controls.Count - 1)
            {
                case 0: rbPoint = Point(5, 0); break;
                case 1: rbPoint = Point(115, 0); break;
                case 2:
                    rbPoint = Point(5, 22);
                    rbPanel.Height = rbPanel.Height * 2;
                    break;
                case 3: rbPoint = Point(115, 22); break;
            }
            rb.Location = rbPoint;
            rb.Name = "rb" + Name;
            rb.Size = SizeH(110);
            rb.Tag = Message;
            rb.Text = GlobalInfo.Translation.Translate(Message);
            rb.Font = SizedFont(rb);
            rbPanel.ResumeLayout();
            AddRB(ref rb, rbPanel);
            return rb;
        }
        /// <summary>
        /// Combo and list boxes are chained through AddDTP, so they count as DateTimePicker
        /// entries. Both are named box plus Name, so a combo box and a list box with the same Name
        /// would share one key in EntryFields.
        /// </summary>
        public ComboBox CreateComboBox(Panel cbPanel, String Name, String Message)
        {
            TextBox tb = new TextBox();
            ComboBox cb = new ComboBox();
            cbPanel.Controls.Add(tb);
            cbPanel.Controls.Add(cb);
            FieldInfo.Setup(eFieldType.Other, Name, Message, 100);
            FieldInfo.SetupLabel(ref tb);
            cb.Location = Point(80, 0);
            cb.Name = "box" + Name;
            cb.Size = SizeH(160);
            // DropDownList limits the value to the items in the list.
            cb.DropDownStyle = ComboBoxStyle.DropDownList;
            cbPanel.ResumeLayout();
            Control c = cb;
            AddDTP(ref c, cbPanel);
            Labels.Add(tb);
            return cb;
        }
        public ComboBox CreateComboBox(String Name, String Message)
        {
            return CreateComboBox(CreatePanel(Name), Name, Message);
        }
        public ListBox CreateListBox(Panel cbPanel, String Name, String Message)
        {
            TextBox tb = new TextBox();
            ListBox lb = new ListBox();
            cbPanel.Controls.Add(tb);
            cbPanel.Controls.Add(lb);
            FieldInfo.Setup(eFieldType.Other, Name, Message, 100);
            FieldInfo.SetupLabel(ref tb);
            lb.Location = Point(80, 0);
            lb.Name = "box" + Name;
            lb.Size = SizeH(140);
            lb.Font = SizedFont(lb);
            cbPanel.ResumeLayout();
            Control c = lb;
            AddDTP(ref c, cbPanel);
            Labels.Add(tb);
            return lb;
        }
        public ListBox CreateListBox(String Name, String Message)
        {
            return CreateListBox(CreatePanel(Name), Name, Message);
        }
        public void AddDTP(ref Control c)
        {
            AddDTP(ref c, null);
        }
        /// <summary>
        /// A panel shared by several controls is added to Panels only once.
        /// </summary>
        public void AddDTP(ref Control c, Panel Panel)
        {
            Add(ref c, eControlType.DateTimePicker, eFieldType.Other);
            if (Panel != null && !Panels.Contains(Panel))
            {
                Panels.Add(Panel);
            }
        }
        public void AddCB(ref CheckBox c)
        {
            AddCB(ref c, null);
        }
        public void AddCB(ref CheckBox c, Panel Panel)
        {
            Control c2 = c;
            Add(ref c2, eControlType.CheckBox, eFieldType.Other);
            if (Panel != null && !Panels.Contains(Panel))
            {
                Panels.Add(Panel);
            }
        }
        public void AddRB(ref RadioButton c)
        {
            AddRB(ref c, null);
        }
        public void AddRB(ref RadioButton c, Panel Panel)
        {
            Control c2 = c;
            Add(ref c2, eControlType.RadioButton, eFieldType.Other);
            if (Panel != null && !Panels.Contains(Panel))
            {
                Panels.Add(Panel);
            }
        }
        public void Add(ref Control c)
        {
            Add(ref c, eControlType.Other, eFieldType.Other);
        }
        /// <summary>
        /// Links c into the ring after the newest entry and before the oldest. With A, B and C
        /// added, A.Before is C, C.After is A, and B sits between them. c must already sit in a
        /// container and have a Name not used before, because Dictionary.Add throws on a repeated
        /// key.
        /// </summary>
        public void Add(ref Control c, eControlType ControlType, eFieldType FieldType)
        {
            Entry = new ChainEntry();
            Entry.ControlType = ControlType;
            Entry.FieldType = FieldType;
            Entry.This = c;
            // The first control points to itself both ways until a second one arrives.
            if (ceLast == null)
            {
                Entry.Before = c;
            }
            else
            {
                Entry.Before = ceLast.This;
                ceLast.After = c;
            }
            ceLast = Entry;
            if (ceFirst == null)
            {
                Entry.After = c;
                ceFirst = Entry;
            }
            else
            {
                Entry.After = ceFirst.This;
                ceFirst.Before = c;
            }
            EntryFields.Add(c.Name, Entry);
            iPtr++;
            // A control in a row panel (a parent whose type is exactly Panel) gives its tab order
            // to the panel and comes first inside it; otherwise the control takes the order
            // itself.
            if (c.Parent.GetType().Name == "Panel")
            {
                c.Parent.TabIndex = iPtr;
                c.TabIndex = 0;
            }
            else
            {
                c.TabIndex = iPtr;
            }
            // Every control gets the key and focus handlers. Only text boxes get LostFocus and
            // TextChanged, so only text boxes are validated when left.
            c.KeyPress += new KeyPressEventHandler(Handle_KeyPress);
            c.KeyDown += new KeyEventHandler(Handle_KeyDown);
            c.GotFocus += new EventHandler(Handle_Focus);
            if (ControlType == eControlType.TextBox)
            {
                c.LostFocus += new EventHandler(Handle_LostFocus);
                c.TextChanged += new EventHandler(Handle_TextChanged);
            }
        }
        public FormBase MainForm
        {
            get { return parent; }
            set { parent = value; }
        }
        public Panel MainPanel
        {
            get { return PanelMain; }
            set { PanelMain = value; }
        }
        public Panel CreateMainPanel()
        {
            return CreateMainPanel(3, 3, 237, 231);
        }
        public Panel CreateMainPanel(int y)
        {
            return CreateMainPanel(3, y, 237, 231);
        }
        /// <summary>
        /// The location is used as given and the size is scaled; SetupForm sets AutoScroll again.
        /// </summary>
        public Panel CreateMainPanel(int x, int y, int width, int height)
        {
            PanelMain = new Panel();
            PanelMain.AutoScroll = true;
            PanelMain.Location = new System.Drawing.Point(x, y);
            PanelMain.Name = "PanelMain";
            PanelMain.Size = Size(width, height);
            PanelMain.BackColor = System.Drawing.Color.White;
            return PanelMain;
        }
        /// <summary>
        /// The stock description label is laid out as a row, and SetupForm enables it once stock
        /// data has loaded.
        /// </summary>
        public Label Stockinfo
        {
            set
            {
                lblStockInfo = value;
                Panels.Add(value);
            }
        }
        /// <summary>
        /// Values that DoCheckSettings treats as untouched defaults in the reference and note
        /// fields.
        /// </summary>
        public void SetDefaultSettings(string DefaultReference, string DefaultNote)
        {
            _DefaultReference = DefaultReference;
            _DefaultNote = DefaultNote;
        }
        /// <summary>
        /// Should only be used when doing a background operation, handling of settings should be done.
        /// </summary>
        public void DoCheckSettings()
        {
            try
            {
                CommonParameters = GlobalInfo.Info.LookupCommonParameters(parent.EProgram);
                GlobalInfo.Info.SetWarnings(parent.EProgram);

                // A field still holding its default, compared without regard to case, takes the
                // program's configured value; text the user typed is kept.
                if (tbRef != null && _DefaultReference != null && tbRef.Text.ToUpper() == _DefaultReference.ToUpper())
                {
                    tbRef.Text = CommonParameters.RefValue;
                }
                if (tbNote != null && _DefaultNote != null && tbNote.Text.ToUpper() == _DefaultNote.ToUpper())
                {
                    tbNote.Text = CommonParameters.NoteValue;
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged.
                gmdlUtility.WriteLog("cChain.DoCheckSettings error: " + ex.Message);
            }
        }
        public void SetupForm()
        {
            SetupForm(parent.EProgram);
        }
        /// <summary>
        /// Works only once the button row exists: the main panel gets the space above the row. A
        /// client height of 300, a row 20 high and a border of 2, for example, give 278, which
        /// becomes the main panel's height and the row's new Top.
        /// </summary>
        public void SetupForm(gclsInfo.eProgram Program)
        {
            PanelMain.Parent.SuspendLayout();
            if (PanelBtns != null)
            {
                int ah;
                ah = PanelBtns.Parent.ClientRectangle.Height - PanelBtns.Height - GlobalInfo.HeightBorder;
                SetupForm(Program, ah);
                PanelBtns.Top = ah;
            }
            PanelMain.Parent.ResumeLayout();
        }
        private string ObjToString(object Obj)
        {
            if (Obj == null)
            {
                return String.Empty;
            }
            else
            {
                return Obj.ToString();
            }
        }
        public void SetupForm(gclsInfo.eProgram Program, int Height)
        {
            SetupForm(Program, Height, -1);
        }
        /// <summary>
        /// A Height or Top of -1 means derive it from the form. The default Top is offset by the
        /// form's scroll position, so a scrolled form is laid out from its visible top.
        /// </summary>
        public void SetupForm(gclsInfo.eProgram Program, int Height, int Top)
        {
            int t = Top;
            int h = Height;
            int w;
            int l;
            if (t == -1)
            {
                t = PanelMain.Parent.ClientRectangle.Top + MainForm.AutoScrollPosition.Y;
            }
            // Without a given height, the space above the button row is used, less Top when a Top
            // was given.
            if (h == -1 && PanelBtns != null)
            {
                h = PanelBtns.Parent.ClientRectangle.Height - PanelBtns.Height - GlobalInfo.HeightBorder;
                if (Top != -1)
                {
                    h = h - Top;
                }
            }
            // Settings are reloaded for Program, but the lot rule below reads the global program.
            CommonParameters = GlobalInfo.Info.LookupCommonParameters(Program);
            GlobalInfo.Info.SetWarnings(Program);
            PanelMain.SuspendLayout();
            if (lblStockInfo != null)
            {
                lblStockInfo.Enabled = GlobalInfo.StockLookup.Loaded;
            }
            // A row whose Tag is Hide, in any case, keeps its state; other serial and lot rows
            // follow the Serials and Lots settings.
            if (PanelSerial != null && !string.Equals(ObjToString(PanelSerial.Tag), "Hide", StringComparison.OrdinalIgnoreCase))
            {
                PanelSerial.Enabled = GlobalInfo.Info.Serials;
            }
            if (PanelLot != null && !string.Equals(ObjToString(PanelLot.Tag), "Hide", StringComparison.OrdinalIgnoreCase))
            {
                PanelLot.Enabled = GlobalInfo.Info.Lots;
                // With automatic lots, back flushing and direct receiving keep the lot row off.
                if (GlobalInfo.gblProgram == gclsInfo.eProgram.eBackFlushing || GlobalInfo.gblProgram == gclsInfo.eProgram.eDirectReceiving)
                {
                    if (GlobalInfo.Info.AutoLots)
                    {
                        PanelLot.Enabled = false;
                    }
                }
            }
            // Revision shows unless ECC is Stock; release shows only under ECC Release.
            if (PanelRev != null)
            {
                PanelRev.Enabled = (GlobalInfo.Info.ECC != gclsInfo.eECC.Stock);
            }
            if (PanelRel != null)
            {
                PanelRel.Enabled = GlobalInfo.Info.ECC == gclsInfo.eECC.Release;
            }
            if (PanelRef != null)
            {
                PanelRef.Enabled = (GlobalInfo.Info.Reference != gclsInfo.eReference.eNotDisplayed);
            }
            if (PanelNote != null)
            {
                PanelNote.Enabled = (GlobalInfo.Info.Notation != gclsInfo.eReference.eNotDisplayed);
            }
            // Top moves down and the height shrinks by the scaled top adjustment. For example, h
            // 278, border 2 and adjustment 5 at factor 1 give height 271 and Top t + 5.
            PanelMain.Top = t;
            PanelMain.Left = PanelMain.Parent.ClientRectangle.Left + MainForm.AutoScrollPosition.X;
            PanelMain.Width = PanelMain.Parent.ClientRectangle.Width;
            PanelMain.Height = h - GlobalInfo.HeightBorder;
            PanelMain.Top += (int)(GlobalInfo.gblPanelTopAdjustment * GlobalInfo.gblDisplayFactor.Height);
            PanelMain.Height = PanelMain.Height - (int)(GlobalInfo.gblPanelTopAdjustment * GlobalInfo.gblDisplayFactor.Height);
            // Distributes the rows; the result decides whether the main panel scrolls.
            PanelMain.AutoScroll = DistributePanels();
            w = 0;
            t = SetPanels(ref w);
            // Without scrolling, the panel shrinks to end at the last enabled row.
            if (!PanelMain.AutoScroll)
            {
                PanelMain.Height = t;
            }
            l = 0;
            // Labels go to the left edge, and inputs start past the widest label plus a border.
            // Labels 60 and 75 wide with a border of 3, for example, put every text box at Left
            // 78.
            foreach (TextBox tb in Labels)
            {
                tb.Left = GlobalInfo.WidthBorder;
                tb.Top = 1;
                if (tb.Width > l) { l = tb.Width; }
            }
            l = l + GlobalInfo.WidthBorder;
            foreach (ChainEntry entry in EntryFields.Values)
            {
                switch (entry.ControlType)
                {
                    case eControlType.TextBox:
                        entry.This.Left = l;
                        break;
                    case eControlType.CheckBox:
                        // Check boxes take the full row width.
                        entry.This.Width = w;
                        break;
                    default:
                        break;
                }
            }
            PanelMain.ResumeLayout();
        }
        /// <summary>
        /// Validates the field just left as another chained control gains focus, and decides where
        /// focus should go next.
        /// </summary>
        public void Handle_Focus(object sender, EventArgs e)
        {
            // Step marker reported in the diagnostic when an exception is caught.
            string InfoData = "0";
            try
            {
                // A focus move raised while one is being handled is only recorded; the outer call
                // queues SetFocus for it.
                if (bInFocus)
                {
                    gmdlUtility.WriteDebug("ControlChain.Handle_Focus bInFocus " + Thread.CurrentThread.ManagedThreadId);
                    ctrlToFocus = (Control)sender;
                    return;
                }
                // Set before any work, so nested focus events are caught; the finally clears it.
                bInFocus = true;
                try
                {
                    InfoData = "2";
                    Entry = Find(sender);
                    // Reset and Close are reached without validating the field left, so a field
                    // that fails its checks cannot block them.
                    if (Entry.This.Name == "btnReset" || Entry.This.Name == "btnClose")
                    {
                        bInFocus = false;
                        return;
                    }
                    CallSetFocus d = new CallSetFocus(SetFocus);

                    Control c = null;
                    InfoData = "3";
                    if (cePrev != null)
                    {
                        gmdlUtility.WriteDebug("ControlChain.Handle_Focus", Entry.This.Name + " - " + cePrev.This.Name);
                        // There is nothing to check when focus comes back to the same control or
                        // the field left is empty. Arriving on Post that way still posts when
                        // AutoPost is set.
                        if (Entry.This.Name == cePrev.This.Name || cePrev.This.Text.Length == 0)
                        {
                            bInFocus = false;
                            if (Entry.This.Name == "btnPost")
                            {
                                PerformPost(AutoPost);
                            }
                            return;
                        }
                        // cePrev is saved because validation can clear it: SetFocus, reached
                        // through CheckSerial, CheckLot or CheckBinsByWhse, sets it to null. A
                        // failed check sends focus back to the saved field.
                        ChainEntry ce = cePrev;
                        bool bValid;
                        bValid = HandleValidating();
                        if (!bValid)
                        {
                            cePrev = ce;
                            if (cePrev == null)
                            {
                                c = ce.This;
                            }
                            else
                            {
                                c = cePrev.This;
                            }
                        }
                    }
                    InfoData = "4";
                    // A failed check takes priority; otherwise a quantity field just filled
                    // automatically is passed over once, to the control after it.
                    if (c != null)
                    {
                        ctrlToFocus = c;
                    }
                    else if (Entry.This.Name == "tbQty" && bQtyAutoSet)
                    {
                        bQtyAutoSet = false;
                        ctrlToFocus = Entry.After;
                    }
                    else if (ctrlToFocus == null && !Entry.This.Enabled)
                    {
                        // The check of the field left disabled this one (a serial box for a stock
                        // code without serials); under Mono it would keep the focus and the keys.
                        ctrlToFocus = After(Entry);
                    }
                    InfoData = "5";
                    // The pending move is queued with BeginInvoke so that it runs after this focus
                    // event. During the one-second window after a scan code letter it is not
                    // queued.
                    if (ctrlToFocus != null && !ValidationRefocusDisabled)
                    {
                        parent.BeginInvoke(d);
                    }
                    else
                    {
                        // Arriving from another field with no redirect selects the whole text, so
                        // the next scan replaces it; arriving on Post posts when AutoPost is set.
                        if (cePrev != null && Entry.This.Name != cePrev.This.Name)
                        {
                            if (Entry.IsTextBox)
                            {
                                InfoData = "6";
                                TextBox tb = Entry.This as TextBox;
                                tb.SelectAll();
                            }
                            else
                            {
                                if (Entry.This.Name == "btnPost") 
                                {
                                    PerformPost(AutoPost);
                                }
                            }
                        }
                    }
                    // The field left is dealt with: focus coming back to this control, as when a
                    // message box its validation showed closes, does not validate it again.
                    cePrev = null;
                }
                catch (Exception showEx)
                {
                    Diag($"Got Focus (Threaded) Error at step {InfoData}: {showEx.Message}", sender);
                }
                finally
                {
                    bInFocus = false;
                }
            }
            catch (Exception showEx)
            {
                Diag($"Got Focus Error: {showEx.Message}", sender);
            }
        }
        /// <summary>
        /// Records which field is being left, for Handle_Focus to validate.
        /// </summary>
        public void Handle_LostFocus(object sender, EventArgs e)
        {
            try
            {
                if (inDispose)
                    return;

                Diag("ControlChain.Lost Focus", sender);
                cePrev = Find(sender);
            }
            catch (Exception showEx)
            {
                Diag($"ControlChain.Lost Focus Error: {showEx.Message}", sender);
            }
        }
        /// <summary>
        /// Only clearing a field matters. Its description label empties, and clearing the stock
        /// field turns serial, lot, revision and release back on, because no item is known any
        /// more.
        /// </summary>
        private void Handle_TextChanged(object sender, EventArgs e)
        {
            try
            {
                TextBox tb = (TextBox)sender;
                if (tb.Text.Length == 0)
                {
                    if (tb.Name != Entry.This.Name)
                    {
                        Entry = Find(sender);
                    }
                    if (Entry.InfoBox != null)
                    {
                        Entry.InfoBox.Text = string.Empty;
                    }
                    if (Entry.This.Name == "tbStock")
                    {
                        SetSerialLotECC(false);
                    }
                }
            }
            catch (Exception Ex)
            {
                Diag("Text Changed Error: " + Ex.Message, sender);
            }
        }
        /// <summary>
        /// Picks the first target, or the first empty field, and moves focus to it at once.
        /// </summary>
        public void SetFirstFocus(bool SkipFilled)
        {
            FirstFocus(SkipFilled);
            SetFocus();
        }
        public void SetFirstFocus()
        {
            FirstFocus();
            SetFocus();
        }
        /// <summary>
        /// Consumes ctrlToFocus before focusing, so handlers raised by Focus see no pending target,
        /// then makes the focused control the current entry.
        /// </summary>
        private void SetFocus()
        {
            if (ctrlToFocus != null)
            {
                cePrev = null;
                Control c = ctrlToFocus;
                ctrlToFocus = null;
                c.Focus();
                Entry = Find(c);
            }
        }
        public void ForceFocus(Control c)
        {
            ctrlToFocus = c;
            ForceFocus();
        }
        /// <summary>
        /// Queues SetFocus on the form's thread, so the move happens after the current event
        /// handler returns.
        /// </summary>
        public void ForceFocus()
        {
            CallSetFocus d = new CallSetFocus(SetFocus);
            parent.BeginInvoke(d);
        }
        public void ForceFirstFocus()
        {
            CallSetFocus d = new CallSetFocus(SetFirstFocus);
            parent.BeginInvoke(d);
        }
        /// <summary>
        /// Upper-cases s when the current entry has ChangeCase set.
        /// </summary>
        private void FixCase(ref string s)
        {
            if (Entry.ChangeCase)
            {
                s = s.ToUpper();
            }
        }
        /// <summary>
        /// F1 to F5 go to FunctionKey. Handled is left alone, so the control still sees the key.
        /// </summary>
        private void Handle_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F1:
                    if (this.FunctionKey != null) { this.FunctionKey(Keys.F1); }
                    break;
                case Keys.F2:
                    if (this.FunctionKey != null) { this.FunctionKey(Keys.F2); }
                    break;
                case Keys.F3:
                    if (this.FunctionKey != null) { this.FunctionKey(Keys.F3); }
                    break;
                case Keys.F4:
                    if (this.FunctionKey != null) { this.FunctionKey(Keys.F4); }
                    break;
                case Keys.F5:
                    if (this.FunctionKey != null) { this.FunctionKey(Keys.F5); }
                    break;
            }
        }
        /// <summary>
        /// Runs for every key typed in a chained control and drives the scan code state machine.
        /// With &lt; and &gt; as frame characters, typing &lt;S&gt; swallows all three keys and
        /// jumps to the stock field, while &lt;ab stays in the box as text.
        /// </summary>
        private void Handle_KeyPress(object sender, KeyPressEventArgs e)
        {
            gmdlUtility.WriteDebug("ControlChain.Handle_KeyPress", ((Control)sender).Name + " : " + Convert.ToChar(e.KeyChar) + "-" + e.KeyChar.ToString());
            e.Handled = false;
            if (IgnoreKeyboard)
            {
                e.Handled = true;
                gmdlUtility.WriteDebug("ControlChain.Handle_KeyPress", "Ignored : " + Convert.ToChar(e.KeyChar) + "-" + e.KeyChar.ToString());
                return;
            }
            // After DrainKeyboard, keys less than 50 ms apart are swallowed, and each swallowed
            // key restarts the wait. If the drain started at 0 ms, keys at 20 and 60 ms are
            // dropped and a key at 130 ms ends the drain and is handled.
            if (bDrainKeyboard)
            {
                DateTime dtNow = DateTime.Now;
                TimeSpan ts = dtNow.Subtract(dtKeyboardDrain);
                if (ts.TotalMilliseconds > 50)
                {
                    bDrainKeyboard = false;
                }
                else
                {
                    gmdlUtility.WriteDebug("ControlChain.Handle_KeyPress", "Drained : " + Convert.ToChar(e.KeyChar) + "-" + e.KeyChar.ToString());
                    dtKeyboardDrain = DateTime.Now;
                    e.Handled = true;
                    return;
                }
            }
            char c = e.KeyChar;
            Control ctrl = (Control)sender;
            Entry = Find(sender);
            if (c <= ' ')
            {
                gmdlUtility.WriteDebug("ControlChain.Handle_KeyPress", Convert.ToUInt16(e.KeyChar).ToString());
            }
            else
            {
                gmdlUtility.WriteDebug("ControlChain.Handle_KeyPress", e.KeyChar.ToString());
            }
            // After a code or a partial marker, one following CR or Tab is swallowed; any other
            // key clears the flag.
            if (static_bIgnoreCR)
            {
                if (c == GlobalInfo.Cr || c == GlobalInfo.Tab)
                {
                    gmdlUtility.WriteDebug("ControlChain.Handle_KeyPress", "Ignore CR");
                    e.Handled = true;
                    static_bIgnoreCR = false;
                    return;
                }
            }
            static_bIgnoreCR = false;

            // The partial marker is swallowed and the CR after it ignored, so focus stays put for
            // more input.
            if (cPartial != 0 && c == cPartial)
            {
                e.Handled = true;
                static_bIgnoreCR = true;
                return;
            }
            if (cAppend != 0 && c == cAppend)
            {
                e.Handled = true;
                return;
            }

            // In an empty field the stock or quantity scan prefix alone acts as a complete S or Q
            // code: c is turned into cEnd so the dispatch below runs at once.
            if (String.IsNullOrEmpty(ctrl.Text) && !IgnoreScanPrefix)
            {
                var foundScan = false;
                if (c == cScanStk)
                {
                    foundScan = true;
                    static_sChar = 'S';
                }
                if (c == cScanQty)
                {
                    foundScan = true;
                    static_sChar = 'Q';
                }
                if (foundScan)
                {
                    c = cEnd;
                    static_bSet = true;
                }
            }
            // A code is complete; act on the letter held in static_sChar.
            if (static_bSet && c == cEnd)
            {
                bool Executed = false;
                switch (static_sChar)
                {
                    case '0':
                        if (tbOperation != null)
                        {
                            ForceFocus(tbOperation);
                            Executed = true;
                        }
                        break;
                    case '1':       // PLATE
                        if (tbPlate1 != null)
                        {
                            if (String.IsNullOrEmpty(tbPlate1.Text) || tbPlate2 == null)
                            {
                                ForceFocus(tbPlate1);
                            }
                            else
                            {
                                ForceFocus(tbPlate2);
                            }
                            Executed = true;
                        }
                        break;
                    case 'a':
                    case 'A':
                        // Auto counts as handled even when no one subscribes.
                        if (Auto != null)
                        {
                            Auto();
                        }
                        Executed = true;
                        break;
                    case 'b':
                    case 'B':
                        if (tbBin != null && DirectBinCode)
                        {
                            ForceFocus(tbBin);
                            Executed = true;
                        }
                        break;
                    case 'e':
                    case 'E':
                        // With IgnoreCodeE set, the code falls through to DirectCode.
                        if (IgnoreCodeE) { break; }
                        if (bButtonsActive)
                        {
                            if (Close != null)
                            {
                                Close();
                            }
                            Executed = true;
                        }
                        // Set whenever E is acted on, whether or not the buttons are active.
                        GlobalInfo.gblEatNextDialogKey = true;
                        break;
                    case 'i':
                    case 'I':
                        if (tbSerial != null)
                        {
                            ForceFocus(tbSerial);
                            Executed = true;
                        }
                        break;
                    case 'j':
                    case 'J':
                        if (tbJob != null)
                        {
                            ForceFocus(tbJob);
                            Executed = true;
                        }
                        break;
                    case 'l':
                    case 'L':
                        if (tbLot != null)
                        {
                            ForceFocus(tbLot);
                            Executed = true;
                        }
                        break;
                    case 'm':
                    case 'M':
                        if (tbLine != null)
                        {
                            ForceFocus(tbLine);
                            Executed = true;
                        }
                        break;
                    case 'o':
                    case 'O':
                        if (tbSO != null)
                        {
                            ForceFocus(tbSO);
                            Executed = true;
                        }
                        else if (tbPO != null)
                        {
                            ForceFocus(tbPO);
                            Executed = true;
                        }
                        break;
                    case 'p':
                    case 'P':
                        // Post runs 250 ms later on the UI thread instead of inside this key
                        // event.
                        if (PostActive && !IgnoreCodeP)
                        {
                            if (Post != null)
                            {
                                SharedOS.RunUiDelayed(new Action(Post), 250);
                            }
                            Executed = true;
                        }
                        break;
                    case 'q':
                    case 'Q':
                        if (tbQty != null)
                        {
                            ForceFocus(tbQty);
                            Executed = true;
                        }
                        break;
                    case 'r':
                    case 'R':
                        if (bButtonsActive)
                        {
                            if (Reset != null)
                            {
                                Reset();
                            }
                            Executed = true;
                        }
                        break;
                    case 's':
                    case 'S':
                        if (tbStock != null)
                        {
                            ForceFocus(tbStock);
                            Executed = true;
                        }
                        break;
                    case 't':
                    case 'T':
                        if (bButtonsActive)
                        {
                            if (Last != null)
                            {
                                Last();
                            }
                            Executed = true;
                        }
                        break;
                    case 'u':
                    case 'U':
                        if (tbPO != null)
                        {
                            ForceFocus(tbPO);
                            Executed = true;
                        }
                        break;
                    case 'v':
                    case 'V':
                        if (bButtonsActive && !IgnoreCodeV)
                        {
                            if (Save != null)
                            {
                                Save();
                            }
                            Executed = true;
                        }
                        break;
                    case 'w':
                    case 'W':
                        if (tbWhse != null)
                        {
                            ForceFocus(tbWhse);
                            Executed = true;
                        }
                        break;
                }
                // Codes not handled here go to DirectCode, which may also switch on collecting of
                // the keys that follow.
                if (Executed == false)
                {
                    if (DirectCode != null)
                    {
                        DirectCode(static_sChar.ToString(), String.Empty, ref Executed, ref static_bCollect);
                    }
                }

                // Resets the state for the next code; the CR or Tab that follows the code is then
                // swallowed.
                static_bSet = false;
                static_bStart = false;
                static_sChar = '\0';

                e.Handled = true;
                static_bIgnoreCR = true;

                return;
            }
            // The key after cStart is the code letter. It also starts the one-second window in
            // which validation does not pull focus back.
            if (static_bStart && !static_bSet)
            {
                DisableValidation();
                static_sChar = c;
                static_bSet = true;

                e.Handled = true;
                return;
            }
            // cStart opens a code and ends any collecting.
            if (!static_bStart && !static_bSet && c == cStart)
            {
                static_bStart = true;
                static_bSet = false;
                static_sChar = '\0';

                e.Handled = true;

                static_bCollect = false;
                return;
            }
            // The key after the letter was not cEnd, so the start character and the letter were
            // ordinary text. They are put back into the box, and this key is then handled
            // normally.
            if (static_bStart)
            {
                TextBox tb = (TextBox)sender;
                tb.Text = tb.Text + cStart.ToString() + static_sChar.ToString();
                tb.SelectionStart = tb.TextLength;
                static_bStart = false;
                static_bSet = false;
            }
            // On Enter the host may keep focus through CREvent; otherwise focus moves at once to
            // the next enabled control.
            if (c == GlobalInfo.Cr)
            {
                bool MoveFocus = true;
                gmdlUtility.WriteDebug("ControlChain.Handle_KeyPress", "In <CR> Processing");
                if (this.CREvent != null)
                {
                    this.CREvent(sender, ref MoveFocus);
                }
                gmdlUtility.WriteDebug("ControlChain.Handle_KeyPress", "After <CR> Event");
                if (MoveFocus)
                {
                    After().Focus();
                }
                e.Handled = true;
                static_bCollect = false;
            }
            // In collect mode, keys still unhandled go to CollectCode instead of the field.
            if (static_bCollect && !e.Handled)
            {
                if (CollectCode != null)
                {
                    CollectCode(e.KeyChar.ToString());
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// Checks a stock code field and returns whether its item is accepted, translating scanned
        /// codes into stock codes along the way.
        /// </summary>
        private bool SetStockInfo(ChainEntry tmpStk)
        {
            bool bStockField = tmpStk.This.Name == "tbStock";
            bool bFound = false;
            string s = Trimming.TrimX(tmpStk.This.Text);
            _LastScanCode = string.Empty;
            // An empty field clears the description and the scanned quantity and is not accepted.
            if ((string.IsNullOrEmpty(s)))
            {
                if (tmpStk.InfoBox != null)
                {
                    tmpStk.InfoBox.Text = String.Empty;
                }
                GlobalInfo.Codes.Quantity = 0;
            }
            else if(CheckStockCode)
            {
                // A scanned code that maps to an item replaces the field text with the stock code;
                // the scanned form is kept in _LastScanCode.
                if(GlobalInfo.Codes.Lookup(s, CheckCodesAgainstItems))
                {
                    _LastScanCode = s;
                    s = GlobalInfo.Codes.StockCode;
                    tmpStk.This.Text = s;
                }
                // With numeric inventory keys, an integer entry is put into the key's display
                // format before the lookup.
                if (GlobalInfo.Info.InvKey.Key == gclsInfo.eKey.Numeric &&
                    tmpStk.This.Text.Length > 0 && GlobalInfo.TryParseInt32(Trimming.TrimX(tmpStk.This.Text)))
                {
                    tmpStk.This.Text = GlobalInfo.Info.InvKey.FormatValue(Trimming.TrimX(tmpStk.This.Text));
                    s = tmpStk.This.Text;
                }
                bFound = GlobalInfo.StockLookup.Lookup(s);
                // In Query mode a code missing locally is fetched on its own. If the fetched scan
                // code equals the entry, the entry is replaced by its stock code, then the lookup
                // and the secondary display are refreshed.
                if (!bFound && GlobalInfo.Info.StockTable == gclsInfo.eStockTable.Query)
                {
                    bFound = gmdlStockCodes.RetrieveOneCode(s);
                    if (bFound)
                    {
                        if (GlobalInfo.Codes.ScanCode == s)
                        {
                            s = GlobalInfo.Codes.StockCode;
                            tmpStk.This.Text = s;
                        }
                        GlobalInfo.StockLookup.Lookup(s);
                        tbStockCode.UpdateSecondary();
                    }
                }
                if (!bFound)
                {
                    // In Ask mode an unknown code is still accepted.
                    if (GlobalInfo.Info.StockTable == gclsInfo.eStockTable.Ask)
                    {
                        gmdlUtility.WriteLog("cChain.SetStockInfo found: " + s);
                        bFound = true;
                    }
                    else if (DisplayStockError)
                    {
                        gmdlUtility.WriteLog("cChain.SetStockInfo Unknown stock code: " + s);
                        DisplayError("Unknown stock code!");
                    }
                }
                else 
                { 
                    bFound = true;
                }
            }
            else
            {
                // With CheckStockCode off, every entry is accepted without a lookup.
                return true;
            }
            // Only the field named tbStock drives auto quantity and the serial, lot and ECC
            // fields.
            if (bStockField && bFound)
            {
                if (GlobalInfo.Info.InvKey.Key == gclsInfo.eKey.Numeric && tmpStk.This.Text.Length > 0 && GlobalInfo.TryParseInt32(tmpStk.This.Text))
                {
                    tmpStk.This.Text = GlobalInfo.Info.InvKey.FormatValue(Trimming.TrimX(tmpStk.This.Text));
                }
                CheckAutoQuantity();
                SetSerialLotECC(bFound);
            }
            return bFound;
        }

        public void SetSerialLotECC()
        {
            SetSerialLotECC(true);
        }
        /// <summary>
        /// When Found, serial is enabled if the item has serials (or if SerialsOptional allows it
        /// for items without), lot for traceable items, revision for ECC items, and release for ECC
        /// items under ECC Release. When not found, all four are enabled, since no item restricts
        /// them.
        /// </summary>
        public void SetSerialLotECC(bool Found)
        {
            if (Found)
            {
                if (tbSerial != null) { tbSerial.Enabled = (GlobalInfo.StockLookup.Serials == gclsStockCodes.eSerials.None) ? bSerialsOptional : true; }
                if (tbLot != null) { tbLot.Enabled = GlobalInfo.StockLookup.Lots == gclsStockCodes.eLots.Traceable; }
                if (tbRev != null) { tbRev.Enabled = GlobalInfo.StockLookup.ECC == gclsStockCodes.eYesNo.Yes; }
                if (tbRel != null) { tbRel.Enabled = (GlobalInfo.StockLookup.ECC == gclsStockCodes.eYesNo.Yes) ? GlobalInfo.Info.ECC == gclsInfo.eECC.Release : false; }
            }
            else
            {
                if (tbSerial != null) { tbSerial.Enabled = true; }
                if (tbLot != null) { tbLot.Enabled = true; }
                if (tbRev != null) { tbRev.Enabled = true; }
                if (tbRel != null) { tbRel.Enabled = true; }
            }
            Window.SetFieldBkgrd(tbSerial);
            Window.SetFieldBkgrd(tbLot);
            Window.SetFieldBkgrd(tbRev);
            Window.SetFieldBkgrd(tbRel);
        }
        /// <summary>
        /// Fills the quantity from the scanned code's quantity or from the program's default rule.
        /// A carton code for 12 scanned into a box with a multiplier under default One, for
        /// example, gives multiplier 12 and quantity 1.
        /// </summary>
        public void CheckAutoQuantity()
        {
            bQtyAutoSet = false;
            QtyAutoSet = false;
            if (!AutoQuantity)
            {
                return;
            }
            if (tbQty == null)
            {
                return;
            }
            // A code quantity above 1, or exactly 1 when the box has no multiplier, goes into the
            // multiplier; without a multiplier box that counts as filling the quantity.
            if ((GlobalInfo.Codes.Quantity > 1) || (!tbQty.HasMultiplier && GlobalInfo.Codes.Quantity == 1))
            {
                tbQty.Multiplier = GlobalInfo.Codes.Quantity;
                if (tbQty.HasMultiplier == false)
                {
                    bQtyAutoSet = true;
                }
                tbQty.SelectAll();
                if (CommonParameters.DefaultQty == gclsInfo.eDefaultQty.One)
                {
                    tbQty.Quantity = 1;
                    bQtyAutoSet = true;
                }
            }
            else
            {
                // Otherwise the default rule picks the quantity. Scan, carton and pallet
                // quantities are used only when above 0, the one, alternate and other unit
                // quantities always, and blank never.
                switch (CommonParameters.DefaultQty)
                {
                    case gclsInfo.eDefaultQty.ScanQty:
                        if (GlobalInfo.StockLookup.ScanQuantity > 0)
                        {
                            tbQty.Quantity = GlobalInfo.StockLookup.ScanQuantity;
                            bQtyAutoSet = true;
                        }
                        break;
                    case gclsInfo.eDefaultQty.One:
                        tbQty.Quantity = 1;
                        bQtyAutoSet = true;
                        break;
                    case gclsInfo.eDefaultQty.AUOM:
                        tbQty.Quantity = GlobalInfo.StockLookup.AUOMQuantity;
                        bQtyAutoSet = true;
                        break;
                    case gclsInfo.eDefaultQty.OUOM:
                        tbQty.Quantity = GlobalInfo.StockLookup.OUOMQuantity;
                        bQtyAutoSet = true;
                        break;
                    case gclsInfo.eDefaultQty.Blank:
                        break;
                    case gclsInfo.eDefaultQty.Carton:
                        if (GlobalInfo.StockLookup.CtnQuantity > 0)
                        {
                            tbQty.Quantity = GlobalInfo.StockLookup.CtnQuantity;
                            bQtyAutoSet = true;
                        }
                        break;
                    case gclsInfo.eDefaultQty.Pallet:
                        if (GlobalInfo.StockLookup.PltQuantity > 0)
                        {
                            tbQty.Quantity = GlobalInfo.StockLookup.PltQuantity;
                            bQtyAutoSet = true;
                        }
                        break;
                }
            }
            // For example, 12 becomes -12 when AutoQuantityNegative is set.
            if (bQtyAutoSet && AutoQuantityNegative)
            {
                tbQty.Quantity = -tbQty.Quantity;
            }
            QtyAutoSet = bQtyAutoSet;
        }
        /// <summary>
        /// Looks tbStock up, shows its description and enables the dependent fields. Unlike
        /// SetSerialLotECC, serials stay off for items without them, whatever SerialsOptional says.
        /// </summary>
        public void Stock_Lookup()
        {
            if (GlobalInfo.StockLookup.Lookup(tbStock.Text))
            {
                if (lblStockInfo != null) { lblStockInfo.Text = GlobalInfo.StockLookup.Description; }
                if (tbSerial != null) { tbSerial.Enabled = (GlobalInfo.StockLookup.Serials == gclsStockCodes.eSerials.None) ? false : true; }
                if (tbLot != null) { tbLot.Enabled = GlobalInfo.StockLookup.Lots == gclsStockCodes.eLots.Traceable; }
                if (tbRev != null) { tbRev.Enabled = GlobalInfo.StockLookup.ECC == gclsStockCodes.eYesNo.Yes; }
                if (tbRel != null) { tbRel.Enabled = (GlobalInfo.StockLookup.ECC == gclsStockCodes.eYesNo.Yes) ? GlobalInfo.Info.ECC == gclsInfo.eECC.Release : false; }
            }
            else
            {
                if (lblStockInfo != null) { lblStockInfo.Text = String.Empty; }
                if (tbSerial != null) { tbSerial.Enabled = true; }
                if (tbLot != null) { tbLot.Enabled = true; }
                if (tbRev != null) { tbRev.Enabled = true; }
                if (tbRel != null) { tbRel.Enabled = true; }
            }
            Window.SetFieldBkgrd(tbSerial);
            Window.SetFieldBkgrd(tbLot);
            Window.SetFieldBkgrd(tbRev);
            Window.SetFieldBkgrd(tbRel);
        }
        /// <summary>
        /// When text left in another field is a known bin and the bin field exists and is empty,
        /// the text is moved there, the source field is cleared and true is returned.
        /// HandleValidating then reports the source invalid, so focus returns to it. Errors count
        /// as no bin.
        /// </summary>
        internal bool CheckIfBin(Control ctrl)
        {
            string code;
            bool IsBin;
            try
            {
                if (ctrl == tbBin)
                {
                    IsBin = false;
                }
                else if (tbBin == null)
                {
                    IsBin = false;
                }
                else if (tbBin.Text.Length > 0)
                {
                    IsBin = false;
                }
                else
                {
                    code = ctrl.Text.Trim();
                    if (GlobalInfo.BinLookup.Lookup(code))
                    {
                        tbBin.Text = code;
                        ctrl.Text = string.Empty;
                        IsBin = true;
                    }
                    else
                    {
                        IsBin = false;
                    }
                }
            }
            catch
            {
                IsBin = false;
            }
            return IsBin;
        }
        /// <summary>
        /// Same rule as CheckIfBin, for stock codes moved into tbStock.
        /// </summary>
        internal bool CheckIfStock(Control ctrl)
        {
            string code;
            bool IsStock;
            try
            {
                if (ctrl == tbStock)
                {
                    IsStock = false;
                }
                else if (tbStock == null)
                {
                    IsStock = false;
                }
                else if (tbStock.Text.Length > 0)
                {
                    IsStock = false;
                }
                else
                {
                    code = ctrl.Text.Trim();
                    if (GlobalInfo.StockLookup.Lookup(code))
                    {
                        tbStock.Text = code;
                        ctrl.Text = string.Empty;
                        IsStock = true;
                    }
                    else
                    {
                        IsStock = false;
                    }
                }
            }
            catch
            {
                IsStock = false;
            }
            return IsStock;
        }
        /// <summary>
        /// Same rule as CheckIfBin, for warehouses moved into tbWhse.
        /// </summary>
        internal bool CheckIfWhse(Control ctrl)
        {
            string code;
            bool IsWhse;
            try
            {
                if (ctrl == tbWhse)
                {
                    IsWhse = false;
                }
                else if (tbWhse == null)
                {
                    IsWhse = false;
                }
                else if (tbWhse.Text.Length > 0)
                {
                    IsWhse = false;
                }
                else
                {
                    code = ctrl.Text.Trim();
                    if (GlobalInfo.WhseLookup.Lookup(code))
                    {
                        tbWhse.Text = code;
                        ctrl.Text = string.Empty;
                        IsWhse = true;
                    }
                    else
                    {
                        IsWhse = false;
                    }
                }
            }
            catch
            {
                IsWhse = false;
            }
            return IsWhse;
        }
        /// <summary>
        /// Same rule as CheckIfBin, for plate codes looked up through gclsLP and moved into
        /// tbPlate1.
        /// </summary>
        internal bool CheckIfLP(Control ctrl)
        {
            string code;
            gclsLP lpInfo;
            bool IsLP;
            try
            {
                if (ctrl == tbPlate1)
                {
                    IsLP = false;
                }
                else if (tbPlate1 == null)
                {
                    IsLP = false;
                }
                else if (tbPlate1.Text.Length > 0)
                {
                    IsLP = false;
                }
                else
                {
                    code = ctrl.Text.Trim();
                    lpInfo = new gclsLP();
                    if (lpInfo.LookupLP(code))
                    {
                        tbPlate1.Text = code;
                        ctrl.Text = string.Empty;
                        IsLP = true;
                    }
                    else
                    {
                        IsLP = false;
                    }
                }
            }
            catch
            {
                IsLP = false;
            }
            return IsLP;
        }
        /// <summary>
        /// Validates cePrev and returns whether focus may leave it; host events set bCancel to
        /// reject the value.
        /// </summary>
        internal bool HandleValidating()
        {
            Diag("ControlChain.Validating", cePrev.This);
            string s;
            bool bValid;
            try
            {
                if (!bValidation)
                {
                    return true;
                }
                // Empty fields are always accepted.
                if (cePrev == null || cePrev.This.Text.Length == 0)
                {
                    return true;
                }

                s = Trimming.TrimX(cePrev.This.Text);
                FixCase(ref s);

                bValid = true;

                // Clears any pending target, so only a redirect chosen during validation is
                // applied.
                ctrlToFocus = null;
                // For stock fields the switch below still runs. A field named tbStock reaches its
                // default branch, so the value returned is !bCancel from Validate, and
                // SetStockInfo's result reaches the host through StockEvent.
                if (cePrev.IsStockCode)
                {
                    bValid = SetStockInfo(cePrev);
                    if (!bValid && CheckForLPinStockCode)
                    {
                        if (CheckIfLP(cePrev.This)) { return false; }
                    }
                    if (StockEvent != null)
                    {
                        this.StockEvent(bValid);
                    }
                }

                bCancel = false;
                // Cross-field checks move text into the field it belongs to and return invalid, so
                // focus goes back to the now empty field.
                if (CheckForBins)
                {
                    if (CheckIfBin(cePrev.This)) { return false; }
                }
                if (CheckForStocks)
                {
                    if (CheckIfStock(cePrev.This)) { return false; }
                }
                if (CheckForWhses)
                {
                    if (CheckIfWhse(cePrev.This)) { return false; }
                }
                if (cePrev != null && cePrev.This != null)
                {
                    switch (cePrev.This.Name)
                    {
                        // A warehouse change may enable or disable the bin field.
                        case "tbWhse": ValidateWhse(); break;
                        // Order and job numbers are normalised, written back and offered to the
                        // host, which may cancel.
                        case "tbPO":
                            gmdlChecks.ValidatePO(ref s);
                            cePrev.This.Text = s;
                            if (POEvent != null)
                            {
                                this.POEvent(ref bCancel);
                            }
                            bValid = !bCancel;
                            break;
                        case "tbSO":
                            gmdlChecks.ValidateSO(ref s);
                            cePrev.This.Text = s;
                            if (SOEvent != null)
                            {
                                this.SOEvent(ref bCancel);
                            }
                            bValid = !bCancel;
                            break;
                        case "tbJob":
                            gmdlChecks.ValidateJob(ref s);
                            cePrev.This.Text = s;
                            if (JobEvent != null)
                            {
                                this.JobEvent(ref bCancel);
                            }
                            bValid = !bCancel;
                            break;
                        case "tbOperation":
                            cePrev.This.Text = s;
                            if (OperationEvent != null)
                            {
                                this.OperationEvent(ref bCancel);
                            }
                            bValid = !bCancel;
                            break;
                        // Lot and serial fields run their first-scan checks; a bin may fill the
                        // stock code.
                        case "tbLot": bValid = LotValidation(); break;
                        case "tbSerial": bValid = ValidateSerial(); break;
                        case "tbBin": BinToStock(); break;
                        case "tbLPParent":
                        case "tbLP":
                            gmdlChecks.ValidateLP(ref s);
                            cePrev.This.Text = s;
                            if (ValidatePlate != null)
                            {
                                this.ValidatePlate(cePrev.This.Name, ref bCancel);
                            }
                            bValid = !bCancel;
                            break;
                        default:
                            // Other lot-type fields are normalised, and every remaining field is
                            // offered to Validate by name.
                            switch (cePrev.FieldType)
                            {
                                case eFieldType.Lot: gmdlChecks.ValidateLot(ref s); cePrev.This.Text = s; break;
                            }
                            if (Validate != null)
                            {
                                this.Validate(cePrev.This.Name, ref bCancel);
                            }
                            bValid = !bCancel;
                            break;
                    }
                }
                return bValid;
            }
            catch (Exception Ex)
            {
                if (cePrev != null)
                {
                    Diag($"Validation Error: {Ex.Message}", cePrev.This);
                }
                else
                {
                    gmdlUtility.WriteDebug($"Validation Error null control: {Ex.Message}");
                }
                // An exception counts as invalid, so focus returns to the field.
                return false;
            }
        }
        /// <summary>
        /// With BinSetsStock on, a bin that is both a known bin and a code for an item fills the
        /// stock field and picks the first empty field as the target, which Handle_Focus then
        /// queues.
        /// </summary>
        private void BinToStock()
        {
            if (!BinSetsStock)
            {
                return;
            }
            if (tbBin == null)
            {
                return;
            }
            if (tbStockCode == null)
            {
                return;
            }
            if (GlobalInfo.BinLookup.Lookup(tbBin.Text))
            {
                if (GlobalInfo.Codes.Lookup(tbBin.Text, CheckCodesAgainstItems))
                {
                    tbStockCode.Text = GlobalInfo.Codes.StockCode;
                    FirstFocus(true);
                }
            }
        }
        private void ValidateWhse()
        {
            CheckBinsByWhse(tbWhse, tbBin);
        }
        public void CheckBinsByWhse(TextBox WhseTextBox, TextBox BinTextBox)
        {
            if (WhseTextBox == null)
            {
                return;
            }
            if (BinTextBox == null)
            {
                return;
            }
            CheckBinsByWhse(WhseTextBox.Text, BinTextBox);
        }
        /// <summary>
        /// Enables the bin field unless the warehouse is ** or is a loaded, known warehouse without
        /// bins, then recolours it. When a warehouse is given and the bin field is enabled and
        /// empty, focus moves at once to the first empty field.
        /// </summary>
        public void CheckBinsByWhse(string Whse, TextBox BinTextBox)
        {
            if (BinTextBox == null)
            {
                return;
            }
            if (!ConnectWhseToBin)
            {
                return;
            }
            BinTextBox.Enabled = true;
            if (Whse == "**")
            {
                BinTextBox.Enabled = false;
            }
            else if (GlobalInfo.WhseLookup.Loaded && GlobalInfo.WhseLookup.Lookup(Whse))
            {
                if (!GlobalInfo.WhseLookup.Bins)
                {
                    BinTextBox.Enabled = false;
                }
            }
            Window.SetFieldBkgrd(BinTextBox);
            if (String.IsNullOrEmpty(Whse))
            {
                return;
            }
            if (BinTextBox.Enabled && BinTextBox.Text.Length == 0)
            {
                SetFirstFocus(true);
            }
        }
        /// <summary>
        /// Turns tbStock into a stock code when it holds a scanned code. The multiplier comes from
        /// a code quantity above 1, or goes back to 1 when the text is no code. The item is then
        /// refreshed and reported to StockEvent as valid.
        /// </summary>
        public void ValidateStock()
        {
            if (GlobalInfo.Codes.Lookup(tbStock.Text, CheckCodesAgainstItems))
            {
                tbStock.Text = GlobalInfo.Codes.StockCode;
                if (GlobalInfo.Codes.Quantity > 1)
                {
                    tbQty.Multiplier = GlobalInfo.Codes.Quantity;
                    tbQty.SelectAll();
                }
            }
            else
            {
                tbQty.Multiplier = 1;
            }
            Stock_Lookup();
            if (StockEvent != null)
            {
                this.StockEvent(true);
            }
        }
        /// <summary>
        /// Accepts missing, disabled or empty lot fields. When lots are the configured first scan,
        /// an entry that is really a scanned or stock code moves into the stock field; otherwise
        /// the lot is looked up through CheckLot and LotCheck is raised.
        /// </summary>
        public bool LotValidation()
        {
            if (tbLot == null || !tbLot.Enabled)
            {
                return true;
            }
            string s = tbLot.Text;
            if (!gmdlChecks.ValidateLot(ref s))
            {
                return false;
            }
            tbLot.Text = s;
            if (tbLot.Text.Length == 0)
            {
                return true;
            }

            if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eLot)
            {
                return true;
            }
            string ti = tbLot.Text;
            if (GlobalInfo.Codes.Lookup(ti) || GlobalInfo.StockLookup.Lookup(ti))
            {
                tbLot.Text = String.Empty;
                tbStock.Text = ti;
                ValidateStock();
                ctrlToFocus = After(tbStock);
                return true;
            }
            if (CheckLot(tbLot.Text))
            {
                if (this.LotCheck != null)
                {
                    this.LotCheck();
                }
                return true;
            }
            // Also sets bCancel, so the failure reaches Handle_Focus and focus stays on the lot
            // field.
            bCancel = true;
            return false;
        }
        public bool ValidateSerial()
        {
            // Integer serials under a numeric key are zero-padded to the display width; 42 with
            // width 6 becomes 000042.
            if (GlobalInfo.Info.SerialKey.Key == gclsInfo.eKey.Numeric &&
                tbSerial.Text.Length > 0 && GlobalInfo.TryParseInt32(tbSerial.Text))
            {
                tbSerial.Text = tbSerial.Text.Trim().PadLeft(GlobalInfo.Info.SerialKey.Display, '0');
            }
            // The check runs only when it is enabled, the field is not empty, first scans are not
            // ignored and serials are the first scan.
            if (!bCheckSerial)
            {
                return true;
            }
            if (tbSerial.Empty)
            {
                return true;
            }
            if (bCheckSerialIgnoreFirstScan)
            {
                return true;
            }
            if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eSerial)
            {
                return true;
            }
            string ti = tbSerial.Text;
            // A scanned or stock code typed into the serial field moves into the stock field.
            if (GlobalInfo.Codes.Lookup(ti) || GlobalInfo.StockLookup.Lookup(ti))
            {
                tbSerial.Text = String.Empty;
                tbStock.Text = ti;
                ValidateStock();
                ctrlToFocus = After(tbStock);
                return true;
            }
            if (CheckSerial(tbSerial.Text))
            {
                if (SerialCheck != null)
                {
                    SerialCheck();
                }
                return true;
            }
            bCancel = true;
            return false;
        }
        /// <summary>
        /// Applies a whole scanned string. Each non-empty item goes to the field its code names, or
        /// to the field of its default code from ScanList by position, or else into the current
        /// field. Codes E, P, T and V are acted on after the loop.
        /// </summary>
        public void ProcessInput(string sInput)
        {
            string Input = sInput;
            string sDirect = String.Empty;
            string osDirect = String.Empty;
            bool DirectMove = true;
            bool bValid = false;
            string[] Items = GlobalInfo.Info.SplitScan(Input);
            TextBox tbDirect = null;
            int a = 0;
            bool ScanFinished = false;
            bool DirectFound = false;
            try
            {
                for (int n = 0; n < Items.Length; n++)
                {
                    if (!String.IsNullOrEmpty(Items[n]))
                    {
                        tbDirect = null;
                        sDirect = string.Empty;
                        bValid = false;
                        ScanFinished = false;
                        if (Items[n].Length > 0)
                        {
                            // Default code of the a-th non-empty item; an explicit code inside the
                            // item overrides it.
                            sDirect = GlobalInfo.Info.ScanList[a];
                        }
                        bValid = SplitDirect(0, ref Items[n], ref sDirect);
                        if (bValid)
                        {
                            bool bFound = false;
                            switch (sDirect)
                            {
                                // Reset runs at once when the buttons are active; the item itself
                                // is dropped.
                                case "R":
                                    if (bButtonsActive)
                                    {
                                        if (this.Reset != null)
                                        {
                                            Reset();
                                        }
                                    }
                                    bFound = true;
                                    ScanFinished = true;
                                    break;
                                // Button codes stop the item and are acted on after all items, and
                                // the last such code wins. When ignored, they go to DirectCode.
                                case "E":
                                    if (IgnoreCodeE) { break; }
                                    osDirect = sDirect;
                                    bFound = true;
                                    ScanFinished = true;
                                    break;
                                case "P":
                                    if (IgnoreCodeP) { break; }
                                    osDirect = sDirect;
                                    bFound = true;
                                    ScanFinished = true;
                                    break;
                                case "T":
                                    osDirect = sDirect;
                                    bFound = true;
                                    ScanFinished = true;
                                    break;
                                case "V":
                                    if (IgnoreCodeV) { break; }
                                    osDirect = sDirect;
                                    bFound = true;
                                    ScanFinished = true;
                                    break;
                                // Field codes pick the target box; if the form has no such field,
                                // the item is dropped.
                                case "S":
                                    if (tbStock != null)
                                    {
                                        tbDirect = tbStock;
                                        bFound = true;
                                    }
                                    else
                                    {
                                        ScanFinished = true;
                                    }
                                    break;
                                case "I":
                                    if (tbSerial != null)
                                    {
                                        tbDirect = tbSerial;
                                        bFound = true;
                                    }
                                    else
                                    {
                                        ScanFinished = true;
                                    }
                                    break;
                                case "Q":
                                    if (tbQty != null)
                                    {
                                        tbDirect = tbQty;
                                        bFound = true;
                                    }
                                    else
                                    {
                                        ScanFinished = true;
                                    }
                                    break;
                                case "B":
                                    if (tbBin != null)
                                    {
                                        // With DirectBinCode off, a B item is offered to
                                        // DirectCode and otherwise lands in the current field.
                                        if (DirectBinCode)
                                        {
                                            tbDirect = tbBin;
                                            bFound = true;
                                        }
                                    }
                                    else
                                    {
                                        ScanFinished = true;
                                    }
                                    break;
                                case "L":
                                    if (tbLot != null)
                                    {
                                        tbDirect = tbLot;
                                        bFound = true;
                                    }
                                    else
                                    {
                                        ScanFinished = true;
                                    }
                                    break;
                                case "W":
                                    if (tbWhse != null)
                                    {
                                        tbDirect = tbWhse;
                                        bFound = true;
                                    }
                                    else
                                    {
                                        ScanFinished = true;
                                    }
                                    break;
                                case "J":
                                    if (tbJob != null)
                                    {
                                        tbDirect = tbJob;
                                        bFound = true;
                                    }
                                    else
                                    {
                                        ScanFinished = true;
                                    }
                                    break;
                                case "0":
                                    if (tbOperation != null)
                                    {
                                        tbDirect = tbOperation;
                                        bFound = true;
                                    }
                                    else
                                    {
                                        ScanFinished = true;
                                    }
                                    break;
                                case "O":
                                    if (tbSO != null)
                                    {
                                        tbDirect = tbSO;
                                        bFound = true;
                                    }
                                    else if (tbPO != null)
                                    {
                                        tbDirect = tbPO;
                                        bFound = true;
                                    }
                                    else
                                    {
                                        ScanFinished = true;
                                    }
                                    break;
                                case "U":
                                    if (tbPO != null)
                                    {
                                        tbDirect = tbPO;
                                        bFound = true;
                                    }
                                    else
                                    {
                                        ScanFinished = true;
                                    }
                                    break;
                                case "1":       // PLATE
                                    if (tbPlate1 != null)
                                    {
                                        tbDirect = (String.IsNullOrEmpty(tbPlate1.Text) || tbPlate2 == null) ? tbPlate1 : tbPlate2;
                                        bFound = true;
                                    }
                                    else
                                    {
                                        ScanFinished = true;
                                    }
                                    break;
                                case "D":
                                    if (tbInspectionRef != null)
                                    {
                                        tbDirect = tbInspectionRef;
                                        bFound = true;
                                    }
                                    else
                                    {
                                        ScanFinished = true;
                                    }
                                    break;
                                case "F":
                                    if (tbRef != null)
                                    {
                                        tbDirect = tbRef;
                                        bFound = true;
                                    }
                                    else
                                    {
                                        ScanFinished = true;
                                    }
                                    break;
                                case "M":
                                    if (tbLine != null)
                                    {
                                        tbDirect = tbLine;
                                        bFound = true;
                                    }
                                    else
                                    {
                                        ScanFinished = true;
                                    }
                                    break;
                                case "N":
                                    if (tbNote != null)
                                    {
                                        tbDirect = tbNote;
                                        bFound = true;
                                    }
                                    else
                                    {
                                        ScanFinished = true;
                                    }
                                    break;
                                default:
                                    break;
                            }

                            if (bFound)
                            {
                                DirectFound = true;
                            }
                            else
                            {
                                // Unknown codes go to the host. If it takes the item, the rest of
                                // the scan is not processed.
                                bool ValidFromCode = false;
                                bool Collect = false;
                                if (this.DirectCode != null)
                                {
                                    DirectCode(sDirect, Items[n], ref ValidFromCode, ref Collect);
                                }
                                if (ValidFromCode)
                                {
                                    return;
                                }
                            }
                        }
                        if (!ScanFinished)
                        {
                            // An item with no target goes into the current field; a current
                            // control that is not a text box ends the scan with an error.
                            if (tbDirect == null)
                            {
                                if (!Entry.IsTextBox)
                                {
                                    DisplayError("Invalid Scan");
                                    return;
                                }
                                else
                                {
                                    tbDirect = (TextBox)Entry.This;
                                }
                            }
                            else
                            {
                                // A field reached by a code moves focus on only if
                                // MoveAfterDirectScan is set.
                                DirectMove = MoveAfterDirectScan;
                            }
                            // Partial and append markers are stripped from the item. An append
                            // adds to the field text; otherwise a non-empty item replaces it, and
                            // the stock field is looked up or fetched.
                            bool PartialScan = GlobalInfo.Info.CheckPartial(ref Items[n]);
                            bool AppendScan = GlobalInfo.Info.CheckAppend(ref Items[n]);
                            gmdlUtility.WriteLog("Processed Scan was: " + Items[n]);
                            if (AppendScan)
                            {
                                tbDirect.Text = tbDirect.Text + Items[n];
                            }
                            else
                            {
                                if (Items[n].Length > 0)
                                {
                                    tbDirect.Text = Items[n];
                                    if(tbStock != null && tbDirect.Name == tbStock.Name)
                                    {
                                        GlobalInfo.StockLookup.LookupOrRetrieve((StockTextBox)tbDirect);
                                    }
                                }
                            }
                            gmdlUtility.WriteLog("Process Scan field now is: " + tbDirect.Text);

                            // A partial scan leaves the caret at the end and focus in place for
                            // more input.
                            if (PartialScan)
                            {
                                tbDirect.SelectionStart = tbDirect.TextLength;
                                DirectMove = false;
                            }
                        }
                        a++;
                    }
                }
            }
            catch
            {

            }
            // Deferred button codes run only while the buttons are active; either way, nothing
            // more is done with the scan.
            if (osDirect != String.Empty)
            {
                if (bButtonsActive)
                {
                    switch (osDirect)
                    {
                        case "P":
                            if (Post != null)
                            {
                                Post();
                            }
                            break;
                        case "E":
                            if (Close != null)
                            {
                                Close();
                            }
                            break;
                        case "T":
                            if (Last != null)
                            {
                                Last();
                            }
                            break;
                        case "V":   
                            if (Save != null)
                            {
                                Save();
                            }
                            break;
                    }
                }
                return;
            }
            // A current field without the focus (Scan Entry's box took it, and under Mono gives it
            // no focus back) takes it first, so that moving on leaves the field and checks it as a
            // scan into the focused field.
            if ((DirectFound || DirectMove) && !Entry.This.Focused)
            {
                Entry.This.Focus();
            }
            // After a direct code, focus goes to the first empty field; otherwise, when DirectMove
            // holds, to the next enabled control.
            if (DirectFound)
            {
                SetFirstFocus(true);
            }
            else if (DirectMove)
            {
                ctrlToFocus = After();
                SetFocus();
            }
        }
        /// <summary>
        /// Splits a leading code off Info. With &lt; and &gt; as frame characters, &lt;s&gt;ABC123
        /// gives Direct S and Info ABC123, and s&gt;12 gives S and 12. Without an end character
        /// past the first position, Info is kept and the default code in Direct is used if anything
        /// remains after removing frame characters; false when nothing remains.
        /// </summary>
        public static bool SplitDirect(int Start, ref string Info, ref string Direct)
        {
            int x = Info.IndexOf(cEnd);
            int y = Start;
            if (y == 0 && Info.StartsWith(cStart.ToString()))
            {
                y = 1;
            }
            if (x > 0)
            {
                Direct = Info.Substring(y, x - y).ToUpper();
                if (Info.Length > x + 1)
                {
                    Info = Info.Substring(x + 1);
                }
                else
                {
                    Info = String.Empty;
                }
                return true;
            }
            else
            {
                if (Direct != null)
                {
                    Direct = Direct.Replace(cStart.ToString(), "").Replace(cEnd.ToString(), "");
                }
                if (!String.IsNullOrEmpty(Direct))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Looks the serial up, rejecting with an error and a cleared field a serial that is
        /// unknown or, unless zero is allowed, has no quantity. On success it fills warehouse, bin,
        /// lot and stock from the record, then the quantity, and moves focus to the first empty
        /// field.
        /// </summary>
        public bool CheckSerial(string Serial)
        {
            string s = Serial.Trim();
            if (String.IsNullOrEmpty(s))
            {
                return false;
            }
            if (!Scan.LookupSerial(s, bSerialOnHand))
            {
                tbSerial.Text = String.Empty;
                DisplayError("Unable to validate serial number: " + s);
                return false;
            }
            if (Scan.Quantity == 0 && !bCheckSerialZeroOK)
            {
                tbSerial.Text = String.Empty;
                string ErrorMsg = "No quantity ";
                if (bSerialOnHand)
                {
                    ErrorMsg += "on hand";
                }
                else
                {
                    ErrorMsg += "available";
                }
                // The message names the serial, the warehouse when known, and the stock code.
                ErrorMsg += " for serial number : " + s + GlobalInfo.CrLf;
                if (!String.IsNullOrEmpty(Scan.Warehouse))
                {
                    ErrorMsg += GlobalInfo.CrLf + "Whse : " + Scan.Warehouse + " / ";
                }
                ErrorMsg += "Stock Code : " + Scan.StockCode;
                DisplayError(ErrorMsg);
                return false;
            }
            tbSerial.Text = s;
            // Setting the warehouse also re-applies its bin rule, and the bin is filled only when
            // that rule left the field enabled.
            if (bCheckSerialSetWhse && tbWhse != null)
            {
                tbWhse.Text = Scan.Warehouse;
                CheckBinsByWhse(tbWhse, tbBin);
            }
            if (bCheckSerialSetBin && tbBin != null && tbBin.Enabled)
            {
                tbBin.Text = Scan.Bin;
            }
            if (bCheckSerialSetLot && tbLot != null)
            {
                tbLot.Text = Scan.Lot;
            }
            tbStock.Text = Scan.StockCode;
            Stock_Lookup();
            // Quantity is filled only when SetQty is on, CheckAutoQuantity has not filled it, and
            // a warehouse is known or there is no warehouse field. The record's quantity is
            // converted from stocking units to the configured unit and printed with up to six
            // decimals (2.5 as 2.5, 3 as 3). A non-positive quantity clears the box when zero is
            // allowed, and gives 1 otherwise.
            bool bScanToQty = true;
            if (tbWhse != null)
            {
                bScanToQty = !String.IsNullOrEmpty(tbWhse.Text);
            }
            if (bCheckSerialSetQty && !bQtyAutoSet && bScanToQty)
            {
                if (Scan.Quantity > 0)
                {
                    tbQty.Text = (GlobalInfo.StockLookup.ConvertUOM(Scan.Quantity, gclsInfo.eUOM.Stocking, GlobalInfo.Info.UOM)).ToString("0.######");
                }
                else if (bCheckSerialZeroOK)
                {
                    tbQty.Clear();
                }
                else
                {
                    tbQty.Text = "1";
                }
            }
            SetFirstFocus(true);
            return true;
        }
        /// <summary>
        /// Lot counterpart of CheckSerial. Here a zero quantity is always rejected, the bin is
        /// filled whether or not it is enabled, and the bin rule is not re-applied.
        /// </summary>
        public bool CheckLot(string Lot)
        {
            Lot = Trimming.TrimX(Lot);
            if (String.IsNullOrEmpty(Lot))
            {
                return false;
            }
            if (!Scan.LookupLot(Lot, true))
            {
                tbLot.Text = String.Empty;
                DisplayError("Unable to validate lot number: " + Lot);
                return false;
            }
            if (Scan.Quantity == 0)
            {
                tbLot.Text = String.Empty;
                string ErrorMsg = "No quantity ";
                if (bSerialOnHand)
                {
                    ErrorMsg += "on hand";
                }
                else
                {
                    ErrorMsg += "available";
                }
                ErrorMsg += " for lot : " + Lot + GlobalInfo.CrLf;
                if (!String.IsNullOrEmpty(Scan.Warehouse))
                {
                    ErrorMsg += GlobalInfo.CrLf + "Whse : " + Scan.Warehouse + " / ";
                }
                ErrorMsg += "Stock Code : " + Scan.StockCode;
                DisplayError(ErrorMsg);
                return false;
            }
            tbLot.Text = Lot;
            if (bCheckSerialSetWhse && tbWhse != null)
            {
                tbWhse.Text = Scan.Warehouse;
            }
            if (bCheckSerialSetBin && tbBin != null)
            {
                tbBin.Text = Scan.Bin;
            }
            tbStock.Text = Scan.StockCode;
            Stock_Lookup();
            bool bOkToScan = true;
            if (tbWhse != null)
            {
                bOkToScan = !String.IsNullOrEmpty(tbWhse.Text);
            }
            if (bCheckSerialSetQty && !bQtyAutoSet && bOkToScan)
            {
                if (Scan.Quantity > 0)
                {
                    tbQty.Text = (GlobalInfo.StockLookup.ConvertUOM(Scan.Quantity, gclsInfo.eUOM.Stocking, GlobalInfo.Info.UOM)).ToString("0.######");
                }
                else if (bCheckSerialZeroOK)
                {
                    tbQty.Clear();
                }
                else
                {
                    tbQty.Text = "1";
                }
            }
            SetFirstFocus(true);
            return true;
        }

        /// <summary>
        /// Asynchronous form of CheckLot. The lookup reports through the two callbacks, which run
        /// the same filling and error steps and then call isTrue or isFalse. An empty lot calls
        /// isFalse at once.
        /// </summary>
        public void CheckLotAsync(string Lot, System.Action isTrue, System.Action isFalse)
        {
            if (string.IsNullOrEmpty(Lot))
            {
                isFalse.Invoke();
                return;
            }

            Scan.LookupLotAsync(Lot, true, string.Empty, () =>
            {
                string ErrorMsg;
                if (Scan.Quantity == 0)
                {
                    tbLot.Text = String.Empty;
                    ErrorMsg = "No quantity ";
                    if (bSerialOnHand)
                    {
                        ErrorMsg += "on hand";
                    }
                    else
                    {
                        ErrorMsg += "available";
                    }
                    ErrorMsg += " for lot : " + Lot + GlobalInfo.CrLf;
                    if (!String.IsNullOrEmpty(Scan.Warehouse))
                    {
                        ErrorMsg += GlobalInfo.CrLf + "Whse : " + Scan.Warehouse + " / ";
                    }
                    ErrorMsg += "Stock Code : " + Scan.StockCode;
                    DisplayError(ErrorMsg);
                    isFalse();
                }
                else
                {
                    tbLot.Text = Lot;
                    if (bCheckSerialSetWhse && tbWhse != null)
                    {
                        tbWhse.Text = Scan.Warehouse;
                    }
                    if (bCheckSerialSetBin && tbBin != null)
                    {
                        tbBin.Text = Scan.Bin;
                    }
                    tbStock.Text = Scan.StockCode;
                    Stock_Lookup();
                    bool bOkToScan = true;
                    if (tbWhse != null)
                    {
                        bOkToScan = !String.IsNullOrEmpty(tbWhse.Text);
                    }
                    if (bCheckSerialSetQty && !bQtyAutoSet && bOkToScan)
                    {
                        if (Scan.Quantity > 0)
                        {
                            tbQty.Text = (GlobalInfo.StockLookup.ConvertUOM(Scan.Quantity, gclsInfo.eUOM.Stocking, GlobalInfo.Info.UOM)).ToString("0.######");
                        }
                        else if (bCheckSerialZeroOK)
                        {
                            tbQty.Clear();
                        }
                        else
                        {
                            tbQty.Text = "1";
                        }
                    }
                    SetFirstFocus(true);
                    isTrue();
                }
            }, () =>
            {
                tbLot.Text = String.Empty;
                DisplayError("Unable to validate lot number: " + Lot);
                isFalse();
            });
        }

        /// <summary>
        /// Reports an error by popup, sound and a red form background, each as configured.
        /// </summary>
        private void DisplayError(string msg) 
        {
            if (GlobalInfo.Info.ErrPopup)
            {
                Window.mBoxErrorAsync(msg);
            }
            if (GlobalInfo.Info.ErrSound)
            {
                Window.Play("Error");
            }
            if (parent != null)
            {
                if (GlobalInfo.Info.ErrColor)
                {
                    parent.BackColor = Color.Red;
                }
            }
        }

        /// <summary>
        /// sender must be a Control.
        /// </summary>
        public void Diag(string Info, object sender)
        {
            Control c = (Control)sender;
            gmdlUtility.WriteDebug(Info, c.Name);
        }

        /// <summary>
        /// Scales design units by the display factor, truncating the result; at factor 1.5,
        /// Point(175, 0) gives (262, 0). SizeH keeps the fixed scaled text height.
        /// </summary>
        public System.Drawing.Point Point(int x, int y)
        {
            return new System.Drawing.Point((int)(x * GlobalInfo.gblDisplayFactor.Width), (int)(y * GlobalInfo.gblDisplayFactor.Height));
        }
        public System.Drawing.Size Size(int width, int height)
        {
            return new System.Drawing.Size((int)(width * GlobalInfo.gblDisplayFactor.Width), (int)(height * GlobalInfo.gblDisplayFactor.Height));
        }
        public System.Drawing.Size SizeH(int width)
        {
            return new System.Drawing.Size((int)(width * GlobalInfo.gblDisplayFactor.Width), txtHeight);
        }
        /// <summary>
        /// The first call creates one global font from that control's font at its size times the
        /// multiplier, so 8 pt at 1.5 gives 12 pt. Later calls return that font for every control.
        /// </summary>
        public Font SizedFont(Control c)
        {
            if (GlobalInfo.gblFont == null)
            {
                GlobalInfo.gblFont = new Font(c.Font.Name, Convert.ToSingle(c.Font.Size * (float)GlobalInfo.gblDisplayMultiplier), FontStyle.Regular);
            }
            return GlobalInfo.gblFont;
        }

        /// <summary>
        /// One link of the chain: the control, its neighbours (stored as controls and turned back
        /// into entries by name), its control and field type, and an optional description label.
        /// </summary>
        public class ChainEntry
        {
            private Control ceThis;
            private Control ceBefore;
            private Control ceAfter;
            private eControlType ceControlType;
            private eFieldType ceFieldType;

            private bool bIgnoreCaseOption;
            private Label lblInfo;

            public Control This
            {
                get { return ceThis; }
                set { ceThis = value; }
            }
            public Control Before
            {
                get { return ceBefore; }
                set { ceBefore = value; }
            }
            public Control After
            {
                get { return ceAfter; }
                set { ceAfter = value; }
            }
            public eControlType ControlType
            {
                get { return ceControlType; }
                set { ceControlType = value; }
            }
            public eFieldType FieldType
            {
                get { return ceFieldType; }
                set { ceFieldType = value; }
            }
            public bool IgnoreCaseOption
            {
                get { return bIgnoreCaseOption; }
                set { bIgnoreCaseOption = value; }
            }
            /// <summary>
            /// Text boxes follow the global case flag unless IgnoreCaseOption is set; other
            /// controls never change case.
            /// </summary>
            public bool ChangeCase
            {
                get
                {
                    if (!bIgnoreCaseOption && IsTextBox)
                    {
                        return GlobalInfo.Info.GetCaseFlag;
                    }
                    return false;
                }
            }
            public bool IsTextBox
            {
                get { return (eControlType.TextBox == ceControlType); }
            }
            public bool IsButton
            {
                get { return (eControlType.Button == ceControlType); }
            }
            public bool IsStockCode
            {
                get { return (eFieldType.StockCode == ceFieldType); }
            }
            public bool IsSerial
            {
                get { return (eFieldType.Serial == ceFieldType); }
            }
            public Label InfoBox
            {
                get { return lblInfo; }
                set { lblInfo = value; }
            }
            /// <summary>
            /// Drops the references only; the controls are not disposed here.
            /// </summary>
            public void Dispose()
            {
                ceThis = null;
                ceBefore = null;
                ceAfter = null;
                lblInfo = null;
            }
            public ChainEntry()
            {
                ceThis = null;
                ceBefore = null;
                ceAfter = null;
                ceControlType = eControlType.Other;
                ceFieldType = eFieldType.Other;
                bIgnoreCaseOption = false;
                lblInfo = null;
            }
        }

        #region Dispose() Proper destruction and cleanup of memory.
        /// <summary>
        /// Detaches the control from its parent without disposing it.
        /// </summary>
        private void DisposeControl(Control ctrl)
        {
            if (ctrl != null)
            {
                if (ctrl.Parent != null)
                {
                    ctrl.Parent.Controls.Remove(ctrl);
                }
                ctrl = null;
            }
        }

        /// <summary>
        /// Takes the chain apart: detaches the named fields and rows, unhooks the handlers Add
        /// attached, drops every entry, then disposes panels, label boxes and buttons. Afterwards
        /// the collections are null, so the chain cannot be used again until Clear rebuilds them.
        /// </summary>
        public void Dispose()
        {
            Entry = null;
            ceLast = null;
            ceFirst = null;

            DisposeControl(lblStockInfo);
            DisposeControl(tbPO);
            DisposeControl(tbJob);
            DisposeControl(tbOperation);
            DisposeControl(tbWhse);
            DisposeControl(tbStock);
            DisposeControl(tbQty);
            DisposeControl(tbBin);
            DisposeControl(tbLot);
            DisposeControl(tbSerial);
            DisposeControl(btnLast);
            DisposeControl(btnClose);
            DisposeControl(btnReset);
            DisposeControl(btnPost);
            DisposeControl(PanelBtns);
            DisposeControl(PanelMain);
            DisposeControl(PanelLot);
            DisposeControl(PanelSerial);
            DisposeControl(PanelRef);
            DisposeControl(PanelNote);

            foreach (ChainEntry entry in EntryFields.Values)
            {
                // New delegates to the same method and target compare equal, so these remove the
                // handlers Add attached.
                entry.This.KeyPress -= new System.Windows.Forms.KeyPressEventHandler(this.Handle_KeyPress);
                entry.This.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.Handle_KeyDown);
                entry.This.GotFocus -= new System.EventHandler(this.Handle_Focus);
                if (entry.ControlType == eControlType.TextBox)
                {
                    entry.This.LostFocus -= new System.EventHandler(this.Handle_LostFocus);
                    entry.This.TextChanged -= new System.EventHandler(this.Handle_TextChanged);
                }
                entry.Dispose();
            }
            EntryFields.Clear();
            EntryFields = null;

            inDispose = true;
            // An exception stops the rest of that list but not the later steps.
            try
            {
                foreach (Control c in Panels)
                {
                    c.Dispose();
                }
            }
            catch
            {
            }
            Panels.Clear();
            Panels = null;
            try
            {
                foreach (TextBox tb in Labels)
                {
                    tb.Dispose();
                }
            }
            catch
            {
            }
            Labels.Clear();
            Labels = null;
            try
            {
                foreach (Button b in Buttons)
                {
                    b.Dispose();
                }
            }
            catch
            {
            }
            Buttons.Clear();
            Buttons = null;
            inDispose = false;
        }
        #endregion
        /// <summary>
        /// Reads the scaled layout sizes and the cross-field check settings, loads the program
        /// settings and calls Clear for the defaults. At factor 1.5 with a panel height of 25, for
        /// example, rows are 315 by 37 and text boxes 30 high.
        /// </summary>
        public ControlChain(FormBase MainForm)
        {
            Label dummy = new Label();
            dummy.Visible = true;
            this.dummy = dummy;
            parent = MainForm;
            this.PanelSize = new System.Drawing.Size(210, GlobalInfo.gblPanelHeight);
            this.PanelSize.Height = (int)(this.PanelSize.Height * GlobalInfo.gblDisplayFactor.Height);
            this.PanelSize.Width = (int)(this.PanelSize.Width * GlobalInfo.gblDisplayFactor.Width);
            this.txtHeight = (int)(20 * GlobalInfo.gblDisplayFactor.Height);
            this.CheckForStocks = GlobalInfo.Info.IsYes("CheckForStocks");
            this.CheckForWhses = GlobalInfo.Info.IsYes("CheckForWhses");
            this.CheckForBins = GlobalInfo.Info.IsYes("CheckForBins");
            this.CheckForLPinStockCode = GlobalInfo.Info.IsYes("CheckForLPinStockCode");
            this.BinSetsStock = GlobalInfo.Info.IsYes("BinSetsStock");
            // Runs before any field exists, so only the settings are loaded.
            this.DoCheckSettings();
            Clear();
        }
        /// <summary>
        /// Resets the collections and options to their defaults and reads the scan characters. iPtr
        /// -1 makes the first Add give TabIndex 0.
        /// </summary>
        public void Clear()
        {
            EntryFields = new Dictionary<string, ChainEntry>();
            Panels = new List<Control>();
            Labels = new List<TextBox>();
            Buttons = new List<Button>();
            iPtr = -1;
//Defaults
            bCheckSerialZeroOK = false;
            bCheckSerialSetWhse = true;
            bCheckSerialSetBin = true;
            bCheckSerialSetLot = false;
            bCheckSerialSetQty = true;
            CheckStockCode = true;
            DisplayStockError = true;
            bValidation = true;
            bButtonsActive = false;
            PostActive = false;
            bCheckSerial = true;
            bSerialsOptional = false;
            bSerialOnHand = false;

            // Only the first character of the partial and append settings is used.
            if (GlobalInfo.Info.ScanPartial.Length > 0)
            {
                cPartial = Convert.ToChar(GlobalInfo.Info.ScanPartial.ToCharArray()[0]);
            }
            if (GlobalInfo.Info.ScanAppend.Length > 0)
            {
                cAppend = Convert.ToChar(GlobalInfo.Info.ScanAppend.ToCharArray()[0]);
            }
            cStart = GlobalInfo.Info.ScanStart;
            cEnd = GlobalInfo.Info.ScanEnd;

            cScanStk = GlobalInfo.Info.FindIfExists("ScanStock", String.Empty, gclsInfo.eProgram.eUnknown);
            cScanQty = GlobalInfo.Info.FindIfExists("ScanQuantity", String.Empty, gclsInfo.eProgram.eUnknown);
        }
        /// <summary>
        /// Returns Window.VDistribute's answer for the rows within PanelMain's height; SetupForm
        /// uses it as AutoScroll.
        /// </summary>
        public bool DistributePanels()
        {
            return Window.VDistribute(Panels, PanelMain.Height);
        }
        /// <summary>
        /// A Width of 0 means 15 less than PanelMain's width, and that value is passed back.
        /// Enabled rows are stretched to it, and the bottom of the last enabled row in list order
        /// is returned; rows at Top 0 and 32, each 30 high, give 62.
        /// </summary>
        public int SetPanels(ref int Width)
        {
            int w = Width;
            if (w == 0)
            {
                w = PanelMain.Width - 15;
            }
            Width = w;
            int h = 0;
            try
            {
                foreach (Control c in Panels)
                {
                    if (c.Enabled)
                    {
                        c.Left = 0;
                        c.Width = w;
                        h = c.Top + c.Height;
                    }
                }
            }
            catch
            {
            }
            return h;
        }
        //Resize the main panel to exact height.
        public void Trim()
        {
            // Errors leave the height as it was.
            try
            {
                int tallest = -1;
                foreach (Control c in PanelMain.Controls)
                {
                    if (c.Top > tallest)
                    {
                        tallest = c.Top + c.Height;
                    }
                }
                PanelMain.Height = tallest;
            }
            catch
            {
            }
        }
    }
}
