/*
 * A form that moves a quantity from an old stock code to a new one in the same warehouse. It
 * issues the quantity out of the old code as a negative INVTMA posting and receives it into the
 * new code by INVTMA or a receipt. Options read at load choose bin handling, destination warehouse
 * and bin fields, an optional bucket query, and the receipt kind. PerformPost runs field checks
 * first, then queries SYSPRO INVQRY for the old code's bin and cost. It confirms the new code is
 * stocked in the warehouse and only then posts.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using SelbeNo.myControls;

namespace SelbeNo
{
    class clsFrmStockChange : DirectForm
    {
        /// <summary>
        /// tbNewWhse and tbNewBin exist only when the AskWhBin option is on; the other boxes are
        /// always created at load.
        /// </summary>
        private StockTextBox tbOldStock;
        private StockTextBox tbNewStock;
        private myTextbox tbNewBin;
        private myTextbox tbNewWhse;

        AskQueryClass AskQuery = new AskQueryClass();

        /// <summary>
        /// Option values read in frm_Load. A BinOption starting with "C" requires the bin found by
        /// the INVQRY query, and one starting with "D" forces BinDefault; either option hides the
        /// bin box.
        /// </summary>
        string sBinOption = string.Empty;
        string sBinDefault = string.Empty;
        bool bAskWhBin;
        bool bQueryBucket;
        /// <summary>
        /// Keeps "Receipt" until frm_Load overwrites it. Only a value starting with "A" switches
        /// the second posting to INVTMA.
        /// </summary>
        string sReceiptType = "Receipt";

        // The form class
        internal override void Clear()
        {
            // The no-argument form is a full clear, including the warehouse.
            Clear(true);
        }

        // The form class
        internal override void Clear(bool ClearAll)
        {
            // Resets the pending post and the scan boxes. ClearAll decides whether the warehouse
            // is also cleared.
            Post.Clear();

            // Clear the text boxes
            ClearTB(tbSerial);
            ClearTB(tbOldStock);
            ClearTB(tbQuantity);
            ClearTB(tbNewStock);
            ClearTB(tbLot);
            ClearTB(tbBin);
            ClearNoteAndReference(ClearAll);

            // Set the focus
            if (ClearAll)
            {
                // A full clear also empties the warehouse and starts entry there. A partial clear
                // keeps the warehouse for the next item and starts at the old stock code.
                bd.Clear();
                cChain.ToFocus = bd;
            }
            else
            {
                cChain.ToFocus = tbOldStock;
            }

            // In serial-first mode the serial box takes focus whatever ClearAll said, and the
            // warehouse is cleared as well.
            if (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eSerial)
            {
                bd.Clear();
                cChain.ToFocus = tbSerial;
            }
            cChain.ForceFocus();
        }

        // DirectForm subclass
        public override bool PerformPost()
        {
            Post.Clear();

            // Validate the fields
            if (!gmdlChecks.CheckStk(tbNewStock, false)) { return false; }
            // Captured between the two stock code checks, so the comparison below catches any
            // change in StockLookup.Serials between them.
            var OriginalSerials = GlobalInfo.StockLookup.Serials;
            if (!gmdlChecks.CheckWH(bd)) { return false; }
            if (!gmdlChecks.CheckStk(tbOldStock)) { return false; }

            // Compared after trimming, so "ABC" and "ABC " count as the same code.
            if (tbNewStock.Text.Trim() == tbOldStock.Text.Trim())
            {
                Window.mBoxError("Stock codes must be different", "Validation");
                tbNewStock.Focus();
                return false;
            }
            if (GlobalInfo.StockLookup.Serials != OriginalSerials)
            {
                Window.mBoxError("Stock codes serial setting do not match", "Validation");
                tbNewStock.Focus();
                return false;
            }
            if (!gmdlChecks.CheckQty(tbQuantity)) { return false; }
            // Quantities below one are rejected, for example 0 or 0.5.
            if (Post.Quantity < 1)
            {
                Window.mBoxError("Invalid Quantity", "Validation");
                ((Control)tbQuantity).Focus();
                return false;
            }

            // Get the current bin and warehouse
            if (!GetCurrentBinAndCost())
            {
                // Covers a failed query, an unparsable reply, or a missing or non-numeric Current
                // value.
                Window.mBoxError("There was a problem querying current informaton!", "Validation");
                return false;
            }
            // With BinOption "C" the bin must come from the query, which sets it only when exactly
            // one bin is returned.
            if ((sBinOption.StartsWith("C")) && (string.IsNullOrEmpty(Post.Bin)))
            {
                Window.mBoxError("No current bin informaton found!", "Validation");
                return false;
            }

            if (!gmdlChecks.CheckBin(tbBin)) { return false; }
            // Applied after the bin check, so the default bin always replaces any bin from the
            // query.
            if (sBinOption.StartsWith("D"))
            {
                Post.Bin = sBinDefault;
            }

            // Continue validation
            if (!gmdlChecks.CheckLot(tbLot)) { return false; }
            if (!gmdlChecks.CheckDestinationWH(tbNewWhse)) { return false; }
            if (!gmdlChecks.CheckDestinationBin(tbNewBin, Post.DestinationWarehouse)) { return false; }
            if (!gmdlChecks.CheckRef(bf)) { return false; }
            if (!gmdlChecks.CheckNote(tbNote)) { return false; }
            if (!gmdlChecks.CheckSerial(tbSerial)) { return false; }

            if (!string.IsNullOrEmpty(tbSerial.Text))
            {
                // The whole quantity is tied to the one scanned serial.
                Post.AddSerial(tbSerial.Text, Post.Quantity);
            }

            // Check the warehouse with the INVQRY transaction
            if (!CheckStockInWhse())
            {
                // An empty ErrorString means the query worked but returned no Warehouse element,
                // so a specific message is shown here.
                if (string.IsNullOrEmpty(GlobalInfo.SYSPRO.ErrorString))
                {
                    Window.mBoxError("New stock code not stocked in whse", "Validation");
                }
                return false;
            }

            if (bQueryBucket)
            {
                // Runs before any posting, so a bucket error stops the change with nothing posted.
                Post.PerformBucketQuery();
                if (Window.mBoxPostError()) { return false; }
            }

            // Do the transfer
            Post.Quantity = -Post.Quantity;
            // Issues the quantity out of the old code: 5 entered becomes -5 here, then is restored
            // to 5 below for the serial and receipt postings.
            if (!Post.PerformINVTMA())
            {
                return false;
            }
            if (Window.mBoxPostError()) { return false; }

            Post.Quantity = -Post.Quantity;
            // The serial posting runs only for serialised stock, between the issue and the
            // receipt.
            if (GlobalInfo.StockLookup.Serials != gclsStockCodes.eSerials.None)
            {
                if (!Post.PerformEDIGSP())
                {
                    return (false);
                }
                if (Window.mBoxPostError()) { return false; }
            }

            if (!gmdlChecks.CheckStk(tbNewStock)) { return false; }

            // The check was good, use the alternate warehouse and/or bins
            if (bAskWhBin)
            {
                // The receipt goes to the destination warehouse and bin when AskWhBin is on;
                // otherwise it uses the source ones.
                Post.Warehouse = Post.DestinationWarehouse;
                Post.Bin = Post.DestinationBin;
            }

            if (!string.IsNullOrEmpty(Post.Notation))
            {
                // Marks the receipt with its origin, for example "Damaged" becomes "Damaged -
                // ABC123".
                Post.Notation = Post.Notation + " - " + tbOldStock.Text;
            }

            // Do the receipt
            if (sReceiptType.StartsWith("A"))
            {
                if (!Post.PerformINVTMA()) { return false; }
            }
            else
            {
                if (!Post.PerformReceipt()) { return false; }
            };

            // Check for returned errors
            if (Window.mBoxPostError())
            {
                // After a posting error the fields are kept for correction. On success only the
                // item fields are cleared and the warehouse stays.
                bd.Focus();
            }
            else
            {
                Clear(false);
            }

            // Returns true once the receipt call succeeds, even when a posting error message was
            // shown.
            cChain.LastVisible = true;
            return true;
        }

        /// <summary>
        /// True only when the INVQRY reply for the new code in the source warehouse contains at
        /// least one Warehouse element. A communication error or an unparsable reply gives false.
        /// </summary>
        private bool CheckStockInWhse()
        {
            GlobalInfo.gblMessage.ShowMessage("Checking StockCode/Warehouse");
            gclsXML SendXML = AskQuery.STKQuery(tbNewStock.Text, Post.Warehouse);
            string RetXML = GlobalInfo.SYSPRO.Query("INVQRY", SendXML.XMLString);
            if (Window.mBoxCommError())
            {
                return false;
            }

            // Load the returned xml
            XmlDocument xmlWarehouse = new XmlDocument();
            try
            {
                xmlWarehouse.Load(new System.IO.StringReader(RetXML));
            }
            catch
            {
                return false;
            }

            XmlNodeList WhReturn = xmlWarehouse.GetElementsByTagName("Warehouse");
            if (WhReturn.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sets Post.Bin only when the reply has exactly one Bin element; with none or several,
        /// Post.Bin keeps its earlier value. Post.Cost comes from the first Current element.
        /// IncludeBins is left set on the shared builder, so later STKQuery calls on this form also
        /// include bins.
        /// </summary>
        public bool GetCurrentBinAndCost()
        {
            // Find the current bin
            GlobalInfo.gblMessage.ShowMessage("Checking current bin");
            AskQuery.IncludeBins = true;
            gclsXML SendXML = AskQuery.STKQuery(tbOldStock.Text, Post.Warehouse);
            string RetXML = GlobalInfo.SYSPRO.Query("INVQRY", SendXML.XMLString);
            if (Window.mBoxCommError())
            {
                return false;
            }
            if (string.IsNullOrEmpty(RetXML))
            {
                return false;
            }

            // Load the returned xml
            XmlDocument xmlBalance = new XmlDocument();
            try
            {
                xmlBalance.Load(new System.IO.StringReader(RetXML));
            }
            catch
            {
                return false;
            }

            XmlNodeList WhReturn = xmlBalance.GetElementsByTagName("Bin");
            if (WhReturn.Count == 1)
            {
                Post.Bin = WhReturn.Item(0).InnerText;
            }

            WhReturn = xmlBalance.GetElementsByTagName("Current");
            // Returns false if no Current element exists or its text is not a number.
            if (WhReturn.Count == 0)
            {
                return false;
            }
            try
            {
                Post.Cost = decimal.Parse(WhReturn.Item(0).InnerText);
            }
            catch
            {
                return false;
            }

            return true;
        }

        // Used from menus
        void frm_Load(object sender, EventArgs e)
        {
            // Standard startup
            if (!(StartLoad())) return;

            // Options are read per program each time the form loads, before the boxes that depend
            // on them are created.
            sBinOption = GlobalInfo.Info.FindInfoString("BinOption", string.Empty, EProgram);
            sBinDefault = GlobalInfo.Info.FindInfoString("BinDefault", string.Empty, EProgram);
            bAskWhBin = GlobalInfo.Info.IsYes("AskWhBin", string.Empty, EProgram);
            sReceiptType = GlobalInfo.Info.FindInfoString("ReceiptType", string.Empty, EProgram);
            bQueryBucket = GlobalInfo.Info.IsYes("QueryBucket", string.Empty, EProgram);

            // Create the text boxes
            if (GlobalInfo.Info.FirstScan == gclsInfo.eFirstScan.eSerial)
            {
                // Creation order sets the entry chain order, so the serial box comes first in
                // serial-first mode and after the new code otherwise.
                tbSerial = cChain.CreateTB(eFieldType.Serial);
            }
            bd = cChain.CreateTB(eFieldType.Warehouse);
            // The last-entry button sits on the warehouse box's panel.
            cChain.AddLastButton((Panel)bd.Parent);
            tbOldStock = cChain.CreateStockCode(string.Empty, "Old Code");
            tbQuantity = cChain.CreateQty();
            // Do not show the bin box if options indicate
            if ((GlobalInfo.Info.Bins) && !(sBinOption.StartsWith("D")) && !(sBinOption.StartsWith("C")))
            {
                // The bin box is shown only when bins are in use and BinOption neither forces a
                // default nor takes the current bin.
                tbBin = cChain.CreateTB(eFieldType.Bin);
            }
            tbNewStock = cChain.CreateStockCode("tbNewStock", "New Code");
            // After a serial lookup, entry moves on to the new stock code.
            cChain.AfterSerialLookup = tbNewStock;
            if (GlobalInfo.Info.FirstScan != gclsInfo.eFirstScan.eSerial)
            {
                tbSerial = cChain.CreateTB(eFieldType.Serial);
            }
            tbLot = cChain.CreateTB(eFieldType.Lot);
            if (bAskWhBin)
            {
                // These boxes feed the destination checks and the destination used by the receipt.
                tbNewWhse = cChain.CreateTB(eFieldType.Warehouse, "NewWhse", "New Warehouse");
                tbNewBin = cChain.CreateTB(eFieldType.Bin, "NewBin", "New Bin");
            }
            this.bf = cChain.CreateTB(eFieldType.Reference);
            tbNote = cChain.CreateTB(eFieldType.Notation);

            // Add the buttons to the form
            this.Controls.Add(cChain.AddButtons());

            // Add menus
            gmdlMenus.AddQueries(this);
            gmdlMenus.AddModules(this);
            gmdlMenus.AddHelp(this);
            gmdlMenus.AddContextMenu(this);

            imgSignal = NetworkStatus.CreateImage();
            this.Controls.Add(imgSignal);

            // Style
            bMaximized = Window.Restore(this);
            // Activated is subscribed for later activations and also called once directly for the
            // first load.
            this.Activated += new EventHandler(frm_Activated);
            frm_Activated(sender, e);
        }

        // Sub New
        public clsFrmStockChange() : base(gclsInfo.eProgram.eStockCodeChange)
        {
            // Load is subscribed before Start, so frm_Load sees the program and title that Start
            // sets.
            Load += frm_Load;
            // Start the Form
            Start("StockChange", "Stock Code Change");
        }
    }
}
