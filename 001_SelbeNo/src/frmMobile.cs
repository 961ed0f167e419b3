/*
 * Runs one inventory movement form shared by adjustments, expenses, physicals and receipts; the
 * four subclasses only pass their program and title. frm_Load reads that program's settings and
 * builds the fields in an order that depends on them. PerformPost validates each field into Post
 * and, when configured, runs a bucket query for stock leaving. PostAdj then picks the posting call
 * by program, retrying once with warnings ignored when the user accepts them. After a good post
 * the serial location is updated, a license plate is created and stocked when asked, and
 * Clear(false) readies the next entry. Lost-focus handlers on warehouse and stock code enforce the
 * physicals bin rule, fill the warehouse to use and show the current quantity.
 */
using System;
using System.Windows.Forms;


namespace SelbeNo
{
    internal class clsFrmAdjustments : DirectForm
    {
        /// <summary>
        /// Set by each subclass after the base constructor; frm_Load reads it so receipts can
        /// ignore the first serial scan.
        /// </summary>
        internal gclsInfo.eProgram Program;

        AskQueryClass AskQuery = new AskQueryClass();

        /// <summary>
        /// These settings are read once in frm_Load from the parameter set returned by
        /// WhichParameters for this program.
        /// </summary>
        string sDefaultWhse;
        bool bWhseFlag;
        bool bWhseToUse;
        bool showCurrent;
        
        bool bRealTime;
        string sGLDefault;
        bool bGLReset;
        /// <summary>
        /// "Allow" or any value containing "AC" adds the Create Plate checkbox, and values starting
        /// "Accept" or "Require" add the plate box. PerformPost enforces "Require" and "RequireAC".
        /// </summary>
        string sLP;
        bool bQueryBucket;

        myControls.myTextbox tbCurrentQty;
        myControls.myTextbox tbRevision;
        myControls.myTextbox tbRelease;

        // G/L Code entry
        myControls.myTextbox tbGL;

        myControls.StockTextBox stockTextBox;
        /// <summary>
        /// Setting this moves the LostFocus subscription from the old box to the new one, so only
        /// the current stock box triggers the warehouse and quantity refresh.
        /// </summary>
        myControls.StockTextBox tbStock
        {
            get
            {
                return stockTextBox;
            }
            set
            {
                if (stockTextBox != null)
                {
                    stockTextBox.LostFocus -= new EventHandler(tbStock_LostFocus);
                }
                stockTextBox = value;
                if (stockTextBox != null)
                {
                    stockTextBox.LostFocus += new EventHandler(tbStock_LostFocus);
                }
            }
        }

        /// <summary>
        /// Lets CheckSettings be queued with BeginInvoke from frm_Load.
        /// </summary>
        delegate void CallCheckSettings();

        /// <summary>
        /// When serials are scanned first and the default quantity is not blank, the chain stops
        /// setting the quantity from the serial check.
        /// </summary>
        internal override void SetupForm()
        {
            cChain.SetupForm(EProgram);
            if (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eSerial)
            {
                if (cChain.CommonParameters.DefaultQty != gclsInfo.eDefaultQty.BlankQty)
                {
                    cChain.CheckSerialSetQty = false;
                }
            }
            Clear();
        }


        internal override void Clear(bool ClearAll)
        {
            Post.Clear();
            tbSerial.Clear();
            tbStock.Clear();
            // Emptying the cache makes the next exit from the stock box query again, even for the
            // same stock and warehouse.
            if (showCurrent)
            {
                tbCurrentQty.Text = string.Empty;
                static_tbStock_LostFocus_lastWhse = string.Empty;
                static_tbStock_LostFocus_lastStk = string.Empty;
            }
            ClearTB(tbQuantity, "1", cChain.CommonParameters.DefaultQty == gclsInfo.eDefaultQty.One);
            tbBin.Clear();
            tbLot.Clear();
            tbRevision.Clear();
            tbRelease.Clear();
            tbSerial.Enabled = true;
            tbLot.Enabled = true;
            // The G/L code returns to its default only on a full clear or when GLReset is on;
            // otherwise it carries into the next post.
            if (bGLReset || ClearAll) { ClearTB(tbGL, sGLDefault); }
            ClearTB(tbLP);
            ClearNoteAndReference(ClearAll);

            // A full clear refills the default warehouse and starts there; a clear after posting
            // starts at the stock code.
            if (ClearAll)
            {
                // Request #20210: First program opening fails to focus to ProductCode
                // Need null reference check on the control to avoid an exception crash
                if (bd == null)
                {
                    cChain.ToFocus = tbStock; //BZ: 20210 - Split out because focus was being lost on warehouse when selecting a new module from the main menu
                }
                else
                {
                    bd.Text = sDefaultWhse;
                    cChain.ToFocus = bd;
                }
            }
            else
            {
                cChain.ToFocus = tbStock; //BZ: 20210 - Split out because focus was being lost on warehouse when selecting a new module from the main menu
            }
            // Serial-first entry overrides the focus chosen above and resets the warehouse to its
            // default.
            if (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eSerial)
            {
                ClearTB(bd, sDefaultWhse);
                cChain.ToFocus = tbSerial;
            }
            cChain.ForceFocus();
        }

        /// <summary>
        /// Expenses use PerformINVTME and receipts use PerformReceipt; adjustments and physicals
        /// fall through to PerformINVTMA. PerformPost reads the outcome through Post.WarningsOnly
        /// and mBoxPostError.
        /// </summary>
        bool PostAdj()
        {
            if (EProgram == gclsInfo.eProgram.eExpenses)
            {
                return Post.PerformINVTME();
            }
            else if (EProgram == gclsInfo.eProgram.eReceipts)
            {
                return Post.PerformReceipt();
            }
            else
            {
                return Post.PerformINVTMA();
            }
        }

        public override bool PerformPost()
        {
            Post.Clear();
            // The default warehouse is placed in Post before CheckWH runs on the warehouse box.
            Post.RealTimeGL = bRealTime;
            Post.Warehouse = sDefaultWhse;
            
            if (!gmdlChecks.CheckWH(bd))
            {
                return false;
            }
            if (!gmdlChecks.CheckStk(tbStock))
            {
                return false;
            }

            // Physical is set first and handed to CheckQty, so the quantity is checked as a count
            // for physicals.
            Post.Physical = EProgram == gclsInfo.eProgram.ePhysicals;
            if (!gmdlChecks.CheckQty(tbQuantity, Post.Physical))
            {
                return false;
            }

            if (!gmdlChecks.CheckBin(tbBin))
            {
                return false;
            }

            if (!gmdlChecks.CheckLot(tbLot))
            {
                return false;
            }

            if (!gmdlChecks.CheckRevRel(tbRevision, tbRelease))
            {
                return false;
            }

            // The G/L box exists only when AskGL is Optional or Required, and an empty code passes
            // under Optional.
            if (tbGL != null)
            {
                if (GLOption == "Required" && tbGL.Empty)
                {
                    Window.mBoxError("General ledger code is required");
                    return false;
                }
                Post.LedgerCode = tbGL.Text;
            }

            if (!gmdlChecks.CheckLP(tbLP, true, true, false))
            {
                return false;
            }
            // Example: with "RequireAC", an empty plate box passes only when Create Plate is
            // ticked, since a new plate is then made after posting.
            if (sLP == "Require" && tbLP.Empty)
            {
                Window.mBoxError("License Plate is required");
                return false;
            }
            if (sLP == "RequireAC" && tbLP.Empty && !cbCreateParent.Checked)
            {
                Window.mBoxError("License Plate is required");
                return false;
            }
            if (!gmdlChecks.CheckRef(bf))
            {
                return false;
            }
            if (!gmdlChecks.CheckNote(tbNote))
            {
                return false;
            }
            if (!GLCheckRef())
            {
                return false;
            }
            if (!GLCheckNote())
            {
                return false;
            }

            // The serial is added with the quantity already held in Post at this point.
            if (tbSerial.NotEmpty)
            {
                Post.AddSerial(tbSerial.Text, Post.Quantity);
            }

            // A true result from RunTest stops the post.
            if (Post.RunTest(bf, tbNote))
            {
                return false;
            }

            // The bucket query runs for expenses and for any negative quantity; for example, an
            // adjustment of -5 is queried but +5 is not. The serial is set only for the query and
            // emptied afterwards.
            if (bQueryBucket)
            {
                if (EProgram == gclsInfo.eProgram.eExpenses || Post.Quantity < 0)
                {
                    Post.Serial = tbSerial.Trimmed;
                    Post.PerformBucketQuery();
                    if (Window.mBoxPostError())
                    {
                        return false;
                    }
                    Post.Serial = string.Empty;
                }
            }


            // On warnings only, CheckWarnings asks the user. Acceptance reposts with
            // ForceIgnoreWarnings set, and refusal returns false with the entries kept.
            PostAdj();
            if (Post.WarningsOnly)
            {
                if (Post.CheckWarnings())
                {
                    Post.ForceIgnoreWarnings = true;
                    PostAdj();
                }
                else
                {
                    return false;
                }
            }

            // A posting error returns focus to the warehouse box.
            cChain.LastVisible = true;
            if (Window.mBoxPostError())
            {
                cChain.ToFocus = bd;
                cChain.ForceFocus();
                return false;
            }
            // Serial locations are updated for every program except expenses.
            if (EProgram != gclsInfo.eProgram.eExpenses)
            {
                gmdlBins.UpdateSerialLocation();
            }

            // Plate work runs after the stock is posted; its errors are shown, but PerformPost
            // still returns true and clears.
            CheckLP();
            Clear(false);
            return true;
        }
        /// <summary>
        /// Runs only when a plate was entered or Create Plate is ticked. Stock is added only after
        /// the plate master succeeds.
        /// </summary>
        void CheckLP()
        {
            bool bDo = false;

            if (tbLP != null)
            {
                bDo = tbLP.NotEmpty;
            }
            if (cbCreateParent != null)
            {
                if (cbCreateParent.Checked)
                {
                    bDo = true;
                }
            }
            if (!bDo)
            {
                return;
            }
            if (!CreateLP())
            {
                return;
            }
            AddStockToPlate();
        }
        /// <summary>
        /// Quantity is saved and set to 1 for the plate master record, then restored so
        /// AddStockToPlate works with the posted quantity.
        /// </summary>
        bool CreateLP()
        {
            Post.SaveQuantity();
            Post.Quantity = 1;
            // The container comes from the PalletContainer setting, with "PALLET" when it is not
            // set.
            Post.Container = GlobalInfo.Info.FindIfExists("PalletContainer", "", gclsInfo.eProgram.eUnknown, "PALLET");
            Post.ParentPlate = string.Empty;
            Post.Plate = string.Empty;

            if (tbLP != null)
            {
                Post.ParentPlate = tbLP.Text;
            }
            Post.ClearExtra();
            Post.PerformLPMaster();
            // The notice shows Post.ParentPlate as the master post left it, and only when a parent
            // plate was requested.
            if (cbCreateParent != null && cbCreateParent.Checked)
            {
                cChain.Notice = "Created LP : " + Post.ParentPlate;
            }
            Post.Plate = string.Empty;
            Post.RestoreQuantity();
            return !Window.mBoxPostError("Error creating license plate");
        }
        /// <summary>
        /// Posts the plate detail with Merge set to No and returns false after showing any posting
        /// error.
        /// </summary>
        bool AddStockToPlate()
        {
            Post.AddExtraXMLIn("Merge", "No");
            GlobalInfo.gblMessage.ShowMessage("Adding stock to License Plate");
            Post.PerformLPDetail();
            return !Window.mBoxPostError("Error adding stock to license plate");
        }

        /// <summary>
        /// Reads the settings first, because the set of fields created and their order depend on
        /// them.
        /// </summary>
        void frm_Load(object sender, EventArgs e)
        {
            if (!StartLoad()) return;

            bRealTime = GlobalInfo.Info.IsYes("RealTimeInv");
            gclsInfo.eProgram DefParm;

            DefParm = GlobalInfo.Info.WhichParameters(EProgram);

            sDefaultWhse = GlobalInfo.Info.FindInfoString("DefaultWhse", string.Empty, DefParm);
            bWhseFlag = GlobalInfo.Info.IsValue("Restrict", "WhseFlag", string.Empty, DefParm);
            bWhseToUse = GlobalInfo.Info.IsValue("Yes", "WhseToUse", string.Empty, DefParm);
            showCurrent = GlobalInfo.Info.IsValue("Display", "CurrentQty", string.Empty, DefParm);
            GLOption = GlobalInfo.Info.FindInfoString("AskGL", string.Empty, DefParm);
            sGLDefault = GlobalInfo.Info.FindInfoString("GLDefault", string.Empty, DefParm);
            bGLReset = GlobalInfo.Info.IsYes("GLReset", string.Empty, DefParm);
            bQueryBucket = GlobalInfo.Info.IsYes("QueryBucket", string.Empty, DefParm);
            sLP = GlobalInfo.Info.FindInfoString("LP", string.Empty, DefParm);

            // cLast marks where the chain's last button goes. Restricted warehouses with
            // serial-first use the serial's parent. A warehouse box placed before stock uses its
            // parent. Otherwise the stock code's parent is used.
            Control cLast = null;
            if (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eSerial)
            {
                tbSerial = cChain.CreateTB(eFieldType.Serial);
                cChain.CheckSerialZeroOK = false;
                if (Program == gclsInfo.eProgram.eReceipts)
                {
                    cChain.CheckSerialIgnoreFirstScan = true;
                }
            }

            if (bWhseFlag && GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eSerial)
            {
                cLast = tbSerial.Parent;
            }

            // With neither flag, the warehouse box precedes stock; WhseToUse alone puts it after
            // stock; the Restrict flag creates no warehouse box, leaving bd null.
            if (!bWhseFlag && !bWhseToUse)
            {
                bd = cChain.CreateTB(eFieldType.Warehouse);
                bd.LostFocus += new EventHandler(tbWH_LostFocus);
                cLast = bd.Parent;
            }

            tbStock = cChain.CreateStockCode();
            if (cLast == null)
            {
                cLast = tbStock.Parent;
            }
            cChain.AddLastButton(cLast);

            if (!bWhseFlag && bWhseToUse)
            {
                bd = cChain.CreateTB(eFieldType.Warehouse);
                bd.LostFocus += new EventHandler(tbWH_LostFocus);
            }

            if (showCurrent)
            {
                tbCurrentQty = cChain.CreateTB(eFieldType.Other, "CurrentQty", "Current Qty:", 100);
                tbCurrentQty.Enabled = false;
            }


            tbQuantity = cChain.CreateQty();
            // Linking the quantity box to the stock box lets the stock control work with the
            // quantity field.
            tbStock.Qty = tbQuantity;

            tbBin = cChain.CreateTB(eFieldType.Bin);
            
            // The serial box goes after the bin unless serial-first entry already created it at
            // the top.
            if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eSerial)
            {
                tbSerial = cChain.CreateTB(eFieldType.Serial);
            }

            tbLot = cChain.CreateTB(eFieldType.Lot);
            
            cChain.AddRevRel(ref tbRevision, ref tbRelease);

            if (GLOption == "Optional" || GLOption == "Required")
            {
                tbGL = cChain.CreateTB(eFieldType.Other, "GL", "G/L Code", 150);
                tbGL.Text = sGLDefault;
            }
            // Example: "RequireAC" adds both the checkbox (contains "AC") and the plate box
            // (starts with "Require").
            if (sLP == "Allow" || sLP.Contains("AC"))
            {
                cbCreateParent = cChain.CreateCB("cbCreateParent", "Create Plate?");
            }
            if (sLP.StartsWith("Accept") || sLP.StartsWith("Require"))
            {
                tbLP = cChain.CreateTB(eFieldType.Plate);
            }

            bf = cChain.CreateTB(eFieldType.Reference);
            tbNote = cChain.CreateTB(eFieldType.Notation);

            Controls.Add(cChain.AddButtons());
            cChain.AutoPost = GlobalInfo.Info.IsYes("AutoPost");
            gmdlMenus.AddQueries(this);
            gmdlMenus.AddModules(this);
            gmdlMenus.AddHelp(this);
            gmdlMenus.AddContextMenu(this);

            tbQuantity.UOMDisplay = GlobalInfo.Info.IsNotNo("UOMDisplay", string.Empty, EProgram);

            imgSignal = NetworkStatus.CreateImage();
            Controls.Add(imgSignal);

            bMaximized = Window.Restore(this);

            // BeginInvoke queues CheckSettings on the form's message loop, so it runs after Load
            // has finished.
            CallCheckSettings cCheckSetting = this.CheckSettings;
            BeginInvoke(cCheckSetting);
            Activated += new EventHandler(frm_Activated);
            frm_Activated(sender, e);
        }
        private void tbWH_LostFocus(object sender, EventArgs e)
        {
            // Only physicals check bins; counts are refused on multi-bin warehouses and focus
            // returns to the emptied warehouse, so the screen can still be posted or left.
            if (EProgram != gclsInfo.eProgram.ePhysicals) return;
            if (bd.Empty) return;
            GlobalInfo.WhseLookup.Lookup(bd.Text);
            if (GlobalInfo.WhseLookup.Bins)
            {
                Window.mBoxError("Physicals not allowed on multi-bin warehouses");
                bd.Clear();
                cChain.ForceFocus(bd);
            }
        }
        /// <summary>
        /// These per-instance caches hold the last warehouse and stock used for the current
        /// quantity; Clear empties them.
        /// </summary>
        string static_tbStock_LostFocus_lastWhse = string.Empty;
        string static_tbStock_LostFocus_lastStk = string.Empty;
        /// <summary>
        /// With WhseToUse, the warehouse comes from StockLookup.WarehouseToUse and is copied into
        /// the warehouse box when one exists. The current quantity is then refreshed only when
        /// showCurrent is on.
        /// </summary>
        private void tbStock_LostFocus(object sender, EventArgs e)
        {
            if (tbStock.Empty) return;
            if (bWhseToUse)
            {
                sDefaultWhse = GlobalInfo.StockLookup.WarehouseToUse;
                if (bd != null)
                {
                    bd.Text = sDefaultWhse;
                }
                cChain.SetFirstFocus(true);
            }
            if (!showCurrent) return;

            string sWhse = sDefaultWhse;
            if (bd != null)
            {
                sWhse = bd.Trimmed;
            }

            // Example: leaving the stock box twice with the same code in the same warehouse runs
            // the stock query only once.
            if (static_tbStock_LostFocus_lastWhse == sWhse && static_tbStock_LostFocus_lastStk == tbStock.Text)
            {
                return;
            }
            if (string.IsNullOrEmpty(sWhse))
            {
                return;
            }
            if (tbStock.Empty)
            {
                return;
            }

            static_tbStock_LostFocus_lastWhse = sWhse;
            static_tbStock_LostFocus_lastStk = tbStock.Trimmed;
            tbCurrentQty.Text = GlobalInfo.StockLookup.QuantityToString(AskQuery.StockInWhse(static_tbStock_LostFocus_lastStk, static_tbStock_LostFocus_lastWhse));
            
        }

        /// <summary>
        /// Load is hooked here; each subclass then calls Start and sets Program.
        /// </summary>
        public clsFrmAdjustments(gclsInfo.eProgram program) :
            base(program)
        {
            Load += frm_Load;
        }
    }

    /// <summary>
    /// The adjustments screen; posts through PerformINVTMA.
    /// </summary>
    internal class clsFrmAdjustment : clsFrmAdjustments
    {
        public clsFrmAdjustment() :
            base(gclsInfo.eProgram.eAdjustments)
        {
            Start("Adjustments", "Adjustments");
            Program = gclsInfo.eProgram.eAdjustments;
        }
    }
    /// <summary>
    /// The expenses screen; it posts through PerformINVTME, always runs the bucket query when
    /// enabled and skips the serial location update.
    /// </summary>
    internal class clsFrmExpenses : clsFrmAdjustments
    {
        public clsFrmExpenses() :
            base(gclsInfo.eProgram.eExpenses)
        {
            Start("Expenses", "Expenses");
            Program = gclsInfo.eProgram.eExpenses;
        }
    }
    /// <summary>
    /// The physicals screen; its quantity is checked as a count, and multi-bin warehouses are
    /// refused when leaving the warehouse box.
    /// </summary>
    internal class clsFrmPhysicals : clsFrmAdjustments
    {
        public clsFrmPhysicals() :
            base(gclsInfo.eProgram.ePhysicals)
        {
            Start("Physicals", "Physicals");
            Program = gclsInfo.eProgram.ePhysicals;
        }
    }
    /// <summary>
    /// The receipts screen; it posts through PerformReceipt and ignores the first serial scan when
    /// serials come first.
    /// </summary>
    internal class clsFrmReceipts : clsFrmAdjustments
    {
        
        public clsFrmReceipts() :
            base(gclsInfo.eProgram.eReceipts)
        {
            Start("Receipts", "Receipts");
            Program = gclsInfo.eProgram.eReceipts;
        }
    }
}
