/*
 * Keeps the Items table of a local SQL Server Compact database in step with one in-memory row:
 * each row is an expected or counted line keyed by an ID and an Item number, and this object's
 * fields mirror one row at a time. The constructor creates or upgrades the table. Lookups open a
 * forward reader, SetFields copies its current row into the fields, and NextMatch, EOF and
 * CloseLookup step through the rest. Update methods write Counted, Expected, ScanQty and
 * CountedFlag back by ID and Item. ItemView builds a SELECT whose column positions come from the
 * col* fields, and ItemsStyle turns those same positions into grid column styles. Almost every
 * query is limited to GlobalInfo.Status.Current, so it must be set before any call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlServerCe;

namespace SelbeNo
{
    /// <summary>
    /// Holds the fields of one Items row together with lookup cursor, view and column-layout state.
    /// The open reader dr, CmdInteger, CmdDecimal and the cached format values are shared by the
    /// methods, so a lookup, an update and a view built on the same instance affect one another's
    /// state.
    /// </summary>
    public class clsItem
    {
        /// <summary>
        /// Stored as an int in the Serials column. SetSerials maps text to these values, and any
        /// unrecognised text gives None.
        /// </summary>
        public enum eSerialType
        {
            None,
            Manual,
            Batch
        }

        /// <summary>
        /// Alias of the column that ItemView selects from the joined parent row. ReformatViewRow
        /// reads it to put a prefix on kit child stock codes.
        /// </summary>
        const string KitChildFlag = "ParentCode";
        /// <summary>
        /// These kit fields are copied from and written to the Parent, ParentLine, QuantityPer,
        /// KitCounted and Kit columns. ParentLine holds the Line of the parent row, and a value
        /// above zero makes UpdateCounted also add to KitCounted.
        /// </summary>
        public bool Parent;
        public int ParentLine;
        public decimal QuantityPer;
        public decimal KitCounted;
        public bool Kit;
        /// <summary>
        /// Line number of the kit parent whose children are being listed, or 0 for the normal list.
        /// A value above zero switches ItemView, MultipleItems and ResetKit over to the kit
        /// columns. ClearView and ResetKit set it back to 0.
        /// </summary>
        public int ParentView = 0;

        private string sID;
        private string sExtra;
        private string sStockCode;
        private string sUOM;
        private string sWarehouse;
        private int iLine;
        private int iItem;
        private decimal dExpected;
        private decimal dCounted;
        private decimal dScanQty;
        private string sBin;
        private string sLot;
        /// <summary>
        /// Pack size as a decimal despite its prefix. FullPack treats 0 as having no pack size.
        /// </summary>
        private decimal iPackQty;
        private gclsInfo.eYesNo iBins;
        private gclsInfo.eYesNo iLots;
        private eSerialType iSerials;
        private string sDescription;
        private DateTime dtLastUpdate;
        private string sCode;
        private int iDecimals;
        private int iCatch;

        /// <summary>
        /// Item number of the row that is loaded. Setting Current reloads the fields through
        /// SetInfo, and SetFields sets it back to the loaded row's Item, so the two stay equal.
        /// </summary>
        private int iCurrent;
        /// <summary>
        /// Highest Item number handed out so far for this ID. SetNextItem seeds it from the table,
        /// AddNew increments it before inserting, and Add raises it to any larger Item that was set
        /// explicitly.
        /// </summary>
        private int iNextItem;

        private bool bAllowNew;

        /// <summary>
        /// Index in the last view of the first row whose stored stock code sorts at or after
        /// GlobalInfo.Options.LastCode, or -1 when no row qualifies. SetView recomputes it on every
        /// fill.
        /// </summary>
        private int iLastCodeRow = -1;

        /// <summary>
        /// Numeric format used by ExpectedString, RemainingToString and CheckQuantity. Only the
        /// Decimals setter rebuilds it, for example 2 gives "N2". SetFields and Clear assign
        /// iDecimals directly and leave this string unchanged.
        /// </summary>
        private string sFormat = "N6";

        /// <summary>
        /// Name of the DataSet table that SetView fills and that ItemsStyle uses as its mapping
        /// name. ItemView sets it to "Info".
        /// </summary>
        private string sView;
        /// <summary>
        /// SQL text behind the current adapter. SetView compares the new text against it to decide
        /// whether to build a new adapter.
        /// </summary>
        private string sViewText;
        /// <summary>
        /// When true, ReformatViewRow prefixes the quantity cell with "expected/". ItemView forces
        /// it to false whenever remaining quantities are shown.
        /// </summary>
        private bool bExpected = true;

        /// <summary>
        /// Zero-based positions of the optional view columns, both in ItemView's SELECT list and in
        /// the grid. A value of -1 leaves a column out, and only positions 0 to 10 are scanned.
        /// ResetColumns sets the default layout.
        /// </summary>
        private int colExtra;
        private int colStockCode;
        private int colQty;
        private int colLine;
        private int colItem;
        private int colBin;
        private int colWhse;
        private int colDesc;
        private int colCode;
        private int colLot;
        /// <summary>
        /// Positions of the fixed trailing columns, which ItemView computes from colItem.
        /// Items.Item is selected right after the optional columns, so colItem must equal the
        /// number of optional columns in use for these indexes to point at the right cells.
        /// </summary>
        private int colCounted;
        private int colExpected;
        private int colUOM;
        private int colDecimals;
        private int colParent;
        private int colParentLine;
        private int colStockCode2;

        /// <summary>
        /// Sort ranks. A field whose value equals i adds its ORDER BY term at rank i, and -1 leaves
        /// that term out. Fields that share a rank appear in field order.
        /// </summary>
        private int sortInfo;
        private int sortStockCode = 0;
        private int sortBin;
        private int sortReverseBin;
        private int sortItem;

        /// <summary>
        /// Reader kept open from StartLookup until CloseLookup, so that NextMatch can step through
        /// the matches. bEOF records whether the last Read found no row, and bActive records
        /// whether the reader is open.
        /// </summary>
        private SqlCeDataReader dr;
        private bool bEOF;
        private bool bActive;

        /// <summary>
        /// Adapter for the view query. SetView rebuilds it only when the SQL text changes or
        /// ClearView has reset bView.
        /// </summary>
        private SqlCeDataAdapter daView;
        private DataSet dsView;
        private bool bView;
        /// <summary>
        /// Row count of the last filled view, exposed through ViewRows.
        /// </summary>
        private int iRows;
        /// <summary>
        /// Row colours for each counted state. The first ItemView call loads them from the
        /// universal Color settings, falling back to the window colour. Until then, getCountedColor
        /// returns the window colour for every state.
        /// </summary>
        private Color? UncountedColor = null;
        private Color? CountedColor = null;
        private Color? PartialColor = null;
        private Color? ZeroColor = null;

        private gclsDatabase db;

        /// <summary>
        /// Values stored in the CountedFlag column. UpdateCounted derives them from the in-memory
        /// count, and the open-lines filter in ItemView hides rows flagged Zero (3).
        /// </summary>
        private enum eCountedFlag
        {
            UnCounted = 0,
            Partial = 1,
            Counted = 2,
            Zero = 3
        }
        private eCountedFlag CountedFlag;

        // Convenience variables
        private int CmdInteger;
        /// <summary>
        /// Scratch results of the last scalar query or write. Most methods overwrite them, so they
        /// carry no meaning between calls.
        /// </summary>
        private decimal CmdDecimal;

        /// <summary>
        /// Cache for AnyBins, holding the ID the answer was computed for. A change in
        /// GlobalInfo.Status.Current forces a new count.
        /// </summary>
        private string static_AnyBins_ID = string.Empty;
        private bool static_AnyBins_Response;
        /// <summary>
        /// Set by ItemView. When true, ReformatViewRow shows expected minus counted instead of the
        /// counted quantity.
        /// </summary>
        private bool bRemaining = false;

        /// <summary>
        /// Line values gathered by CheckForDeletions(false). The list is null until that call has
        /// run, and CheckForDeletions(true) reads it.
        /// </summary>
        private List<int> DeletionList;

        /// <summary>
        /// ParentLine of the most recent kit parent row met while formatting a view, or 0. SetView
        /// resets it before each fill, and ReformatViewRow uses it to recognise the child rows that
        /// follow a parent.
        /// </summary>
        private int LastParent;

        /// <summary>
        /// Format string cached by QtyFormat together with the decimal count it was built for. The
        /// string is rebuilt only when a row with a different Decimals value comes along.
        /// </summary>
        private string static_QtyFormat_sFmt = "0";
        private int static_QtyFormat_iDec;

        /// <summary>
        /// Makes sure the Items table exists with every column this class reads. Columns added
        /// later are created here when missing. CatchWeight and ParentLine are also back-filled
        /// with 0, so existing rows hold integers when SetFields converts them.
        /// </summary>
        public clsItem(gclsDatabase dbClass)
        {
            db = dbClass;
            if (!db.TableExists("Items")) CreateTable();
            if (!db.ColumnExists("Items", "CatchWeight"))
            {
                db.ExecuteNonQuery("ALTER TABLE Items ADD CatchWeight smallint");
                db.ExecuteNonQuery("UPDATE Items SET CatchWeight=0");
            }
            // An existing int PackQty column is altered with 18 and 6, which matches the
            // numeric(18,6) type CreateTable gives it, so pack sizes can be fractional.
            if (db.ColumnExists("Items", "PackQty", "int")) db.Alter("Items", "PackQty", 18, 6);
            if (!db.ColumnExists("Items", "Parent")) db.Add("Items", "Parent", gclsDatabase.dType.ClearType);
            if (!db.ColumnExists("Items", "ParentLine"))
            {
                db.ExecuteNonQuery("ALTER TABLE Items ADD ParentLine smallint");
                db.ExecuteNonQuery("UPDATE Items SET ParentLine=0");
            }
            if (!db.ColumnExists("Items", "QuantityPer")) db.Add("Items", "QuantityPer", 18, 6);
            if (!db.ColumnExists("Items", "KitCounted")) db.Add("Items", "KitCounted", 18, 6);
            if (!db.ColumnExists("Items", "Kit")) db.Add("Items", "Kit", gclsDatabase.dType.ClearType);
            if (!db.ColumnExists("Items", "CountedFlag")) db.Add("Items", "CountedFlag", gclsDatabase.dType.PQSMallInt);

        }

        public string ID
        {
            get { return sID; }
            set
            {
                sID = value;
            }
        }

        public string Extra
        {
            get { return sExtra; }
            set { sExtra = value; }
        }

        public string StockCode
        {
            get { return sStockCode; }
            set { sStockCode = value; }
        }

        public string UOM
        {
            get { return sUOM; }
            set { sUOM = value; }
        }

        public string Warehouse
        {
            get { return sWarehouse; }
            set { sWarehouse = value; }
        }

        public int Line
        {
            get { return iLine; }
            set { iLine = value; }
        }

        public int Item
        {
            get { return iItem; }
            set { iItem = value; }
        }

        public decimal Expected
        {
            get { return dExpected; }
            set { dExpected = value; }
        }

        /// <summary>
        /// Formats Expected with sFormat. For example, with Decimals set to 2 through the property,
        /// 12 gives "12.00".
        /// </summary>
        public string ExpectedString()
        {
            return Expected.ToString(sFormat);
        }

        public decimal Counted
        {
            get { return dCounted; }
            set { dCounted = value; }
        }

        public decimal ScanQty
        {
            get { return dScanQty; }
            set { dScanQty = value; }
        }

        public string Bin
        {
            get { return sBin; }
            set { sBin = value; }
        }

        public string Lot
        {
            get { return sLot; }
            set { sLot = value; }
        }

        public decimal PackQty
        {
            get { return iPackQty; }
            set { iPackQty = value; }
        }

        public gclsInfo.eYesNo Bins
        {
            get { return iBins; }
            set { iBins = value; }
        }

        public bool AnyBins()
        {
            // Check all items to see if they have bins and return true
            // if this is true, otherwise return false

            // Check global item static_AnyBins

            if (GlobalInfo.Status.Current != static_AnyBins_ID)
            {

                // Counts the current ID's rows with Bins = 1. The answer is cached together with
                // the ID, so later calls for the same ID skip the query.
                String cText = "SELECT COUNT(*) FROM Items WHERE ID='" + GlobalInfo.Status.Current + "' AND Bins = 1";
                CmdInteger = db.ExecuteScalerInteger(cText);

                if (db.Exception)
                {
                    db.DisplayError("Items");
                    // On a database error the cache is left as it was, so the next call queries
                    // again.
                    return false;
                }

                static_AnyBins_ID = GlobalInfo.Status.Current;
                static_AnyBins_Response = CmdInteger > 0;
            }

            return static_AnyBins_Response;
        }

        public gclsInfo.eYesNo Lots
        {
            get { return iLots; }
            set { iLots = value; }
        }

        public eSerialType Serials
        {
            get { return iSerials; }
            set { iSerials = value; }
        }

        /// <summary>
        /// Matches case-insensitively, so "BATCH" and "batch" both give Batch. The value must not
        /// be null, because ToLower is called on it.
        /// </summary>
        public void SetSerials(string value)
        {
            switch (value.ToLower())
            {
                case "batch":
                    iSerials = eSerialType.Batch;
                    break;

                case "manual":
                    iSerials = eSerialType.Manual;
                    break;

                default:
                    iSerials = eSerialType.None;
                    break;
            }
        }

        public string Description
        {
            get { return sDescription; }
            set { sDescription = value; }
        }

        public DateTime LastUpdate
        {
            get { return dtLastUpdate; }
            set { dtLastUpdate = value; }
        }

        public string Code
        {
            get { return sCode; }
            set { sCode = value; }
        }

        /// <summary>
        /// The setter also rebuilds sFormat, for example 3 gives "N3". Assigning through this
        /// property is the only path that changes the format.
        /// </summary>
        public int Decimals
        {
            get { return iDecimals; }
            set
            {
                iDecimals = value;
                sFormat = "N" + iDecimals.ToString();
            }
        }

        /// <summary>
        /// Stored as 1 or 0 in iCatch. Any other number read from the CatchWeight column reads as
        /// false.
        /// </summary>
        public bool CatchWeight
        {
            get { return iCatch == 1; }
            set
            {
                iCatch = 0;
                if (value) iCatch = 1;
            }
        }

        /// <summary>
        /// Read-only. SetView sets it each time a view is filled.
        /// </summary>
        public int LastCodeRow
        {
            get { return iLastCodeRow; }

        }


        #region "Convenience"

        /// <summary>
        /// True when Quantity is a whole multiple of the pack size. For example, with a pack of 12,
        /// a quantity of 36 gives true and 30 gives false. A zero pack is never full, and the early
        /// return also keeps the remainder operator from dividing by zero.
        /// </summary>
        public bool FullPack(decimal Quantity)
        {
            if (iPackQty == 0) return false;
            return ((Quantity % iPackQty) == 0);
        }

        /// <summary>
        /// Adds to the in-memory scan quantity, then writes the new total to the row matching sID
        /// and iItem. A row must therefore be loaded first.
        /// </summary>
        public void AddScanQuantity(decimal value)
        {
            dScanQty += value;
            this.Update("ScanQty", dScanQty);
        }

        /// <summary>
        /// Setting this reloads every field from the database row with that Item number in the
        /// current ID.
        /// </summary>
        public int Current
        {
            get { return iCurrent; }
            set
            {
                iCurrent = value;
                SetInfo();
            }
        }

        /// <summary>
        /// Quantity still open after both committed counts and pending scans. For example, expected
        /// 10, counted 6 and scanned 1 leaves 3; an over-count gives a negative value.
        /// </summary>
        public decimal Remaining
        {
            get { return (dExpected - dCounted - dScanQty); }
        }

        /// <summary>
        /// Returns a decimal rounded to the current display decimals by formatting with sFormat and
        /// parsing the text back. For example, 3.456 with "N2" gives 3.46.
        /// </summary>
        public decimal RemainingToString()
        {
            return Convert.ToDecimal((dExpected - dCounted - dScanQty).ToString(this.sFormat));
        }

        public bool AllowNew
        {
            // When a Lookup returns no records, sometimes adding new records should be available.
            // AllowNew uses this

            get { return bAllowNew; }

            set { bAllowNew = value; }
        }

        public string View
        {
            get { return this.sView; }
        }

        /// <summary>
        /// Clearing the view name and flag forces SetView to build a new adapter next time. Setting
        /// ParentView to 0 returns the list to the normal, non-kit layout.
        /// </summary>
        public void ClearView()
        {
            sView = string.Empty;
            bView = false;
            ParentView = 0;
        }

        public int ExtraColumn
        {
            get { return colExtra; }

            set { colExtra = value; }
        }

        public int StockCodeColumn
        {
            get { return colStockCode; }

            set { colStockCode = value; }
        }

        public int LineColumn
        {
            get { return colLine; }
            set { colLine = value; }
        }

        public int BinColumn
        {
            get { return colBin; }

            set { colBin = value; }
        }

        public int QuantityColumn
        {
            get { return colQty; }

            set { colQty = value; }
        }

        public int WhseColumn
        {
            get { return colWhse; }

            set { colWhse = value; }
        }

        public int DescColumn
        {
            get { return colDesc; }

            set { colDesc = value; }
        }

        public int ItemColumn
        {
            get { return colItem; }
            set { colItem = value; }
        }

        public int CodeColumn
        {
            get { return colCode; }

            set { colCode = value; }
        }

        public int LotColumn
        {
            get { return colLot; }
            set { colLot = value; }
        }

        /// <summary>
        /// Default layout is stock code at 0, the quantity placeholder at 1 and Item at 2, with
        /// every other optional column off. This keeps colItem equal to the number of optional
        /// columns in use.
        /// </summary>
        public void ResetColumns()
        {
            colStockCode = 0;
            colQty = 1;
            colItem = 2;
            colExtra = -1;
            colLine = -1;
            colBin = -1;
            colWhse = -1;
            colDesc = -1;
            colCode = -1;
            colLot = -1;
        }

        public int InfoSort
        {
            get { return sortInfo; }

            set { sortInfo = value; }
        }

        public int StockCodeSort
        {
            get { return sortStockCode; }

            set { sortStockCode = value; }
        }

        public int BinSort
        {
            get { return sortBin; }

            set { sortBin = value; }
        }

        public int ReverseBinSort
        {
            get { return sortReverseBin; }

            set { sortReverseBin = value; }
        }

        public int ItemSort
        {
            get { return sortItem; }

            set { sortItem = value; }
        }

        /// <summary>
        /// Reads the UOM of the shared GlobalInfo.Items object, not this instance's field. It
        /// returns a leading space plus the unit only when ShowUOM is on.
        /// </summary>
        public string DisplayUOM()
        {
            if (GlobalInfo.Info.ShowUOM)
            {
                return " " + GlobalInfo.Items.UOM;
            }

            return string.Empty;
        }

        /// <summary>
        /// Sorts by stock code first and turns every other term off.
        /// </summary>
        public void ResetSort()
        {
            sortStockCode = 0;
            sortInfo = -1;
            sortBin = -1;
            sortReverseBin = -1;
            sortItem = -1;
        }

        /// <summary>
        /// Turns every sort term off, so ItemView's ORDER BY comes down to Items.Item, or to
        /// LastUpdate and then Item for history.
        /// </summary>
        public void ClearSort()
        {
            sortStockCode = -1;
            sortInfo = -1;
            sortBin = -1;
            sortReverseBin = -1;
            sortItem = -1;
        }

        /// <summary>
        /// Ratio of total counted to total expected for the current ID. For example, 45 counted
        /// against 60 expected gives 0.75.
        /// </summary>
        public decimal FillRate()
        {
            String str = "Select Sum(Counted)/Sum(Expected)" + " FROM Items WHERE ID='" + GlobalInfo.Status.Current + "'";

            return db.ExecuteScalerDecimal(str);
        }

        /// <summary>
        /// Total of Counted over every row of the current ID.
        /// </summary>
        public decimal FilledQty()
        {
            String str = "Select Sum(Counted)" + " FROM Items WHERE ID='" + GlobalInfo.Status.Current + "'";

            return db.ExecuteScalerDecimal(str);
        }

        #endregion

        #region "Update Procedures"

        public bool FindItemLine(string tmpCode, decimal tmpQty)
        {
            return FindItemLine(tmpCode, tmpQty, -1);
        }

        /// <summary>
        /// Walks a lookup that must already be open and picks the row to land on. The first row
        /// whose remaining quantity can take tmpQty, and that matches selectedItem when one is
        /// given, wins and stops the walk. Otherwise the first row with anything remaining is kept,
        /// and failing that the first row seen. The cursor is then closed and the chosen row is
        /// reloaded.
        /// </summary>
        public bool FindItemLine(string tmpCode, decimal tmpQty, int selectedItem)
        {
            bool blnLineFound = false;

            int tmpItem = -1;	//		Ensures we get some info, no matter what

            while (!GlobalInfo.Items.EOF())
            {
                if (tmpItem == -1)		// Store the first row to resync when done
                    tmpItem = iCurrent;

                // A row that can take the whole quantity wins even after an earlier partial row
                // was picked, because this test does not look at blnLineFound. For example, with
                // remaining values 2 then 5 and tmpQty 3, the second row is chosen.
                if (tmpQty <= Remaining)
                {
                    if ((selectedItem == -1) || (selectedItem == iCurrent))
                    {
                        tmpItem = iCurrent;
                        blnLineFound = true;
                        break;
                    }
                }
                if ((Remaining > 0) && (blnLineFound == false))  //      Assume counting first not complete lines
                {
                    tmpItem = iCurrent;
                    blnLineFound = true;
                }

                NextMatch();
            }

            CloseLookup();
            // If the cursor was already at EOF, the loop never runs and tmpItem stays -1. ReadItem
            // then finds no row and clears the fields.
            ReadItem(tmpItem);     // Move back to where we were


            // Refuses only when expected quantities are enforced, no line had anything remaining
            // and the Overage option is the enum value 0. In every other case true is returned, so
            // the caller may go on to add a line.
            if ((GlobalInfo.Options.ExpectedQuantity) && (blnLineFound == false) && (int)GlobalInfo.Options.Overage == 0)
            {
                MessageBox.Show("No Open Lines!");
                return false;       // If no adds then BAIL
            }
            return true;
        }

        /// <summary>
        /// Decides whether a quantity may be posted against the loaded row, using the Overage
        /// option. Anything within Remaining passes at once; beyond that, each mode either refuses,
        /// checks a percentage limit or asks the user.
        /// </summary>
        public bool CheckQuantity(decimal Quantity)
        {
            //Return true means allow the update, false means don't allow update

            if (Quantity <= Remaining) return true;

            // Excess over what was open before pending scans, since ScanQty is not subtracted
            // here. For example, expected 10, counted 8 and quantity 5 gives an excess of 3.
            decimal over = Quantity - dExpected + dCounted;

            decimal perc = 0;
            // Percentage of expected. In the example above, 3 over 10 gives 30; when Expected is
            // zero, perc stays 0.
            if (Expected != 0) perc = over / Expected * 100;

            string Sover = "Quantity over by " + over.ToString(sFormat) + " (" + perc.ToString("N2") + "%)" + GlobalInfo.CrLf;

            switch (GlobalInfo.Options.Overage)
            {
                case gclsInfo.eOverage.eOverageNotAllowed:
                    Window.mBox("Quantity remaining exceeded");
                    return false;

                case gclsInfo.eOverage.eOverageAllowed:
                    // An OveragePct of 0 means there is no limit. Otherwise a percentage at or
                    // above the limit is refused: with a limit of 20, an excess of 30 percent is
                    // refused and 15 percent passes.
                    if (GlobalInfo.Options.OveragePct == 0) return true;
                    if (GlobalInfo.Options.OveragePct <= perc)
                    {
                        Window.mBox("Quantity exceeds allowed overage of " + GlobalInfo.Options.OveragePct.ToString("N0") + "%");
                        return false;
                    }
                    return true;

                // Always asks. A Yes allows the quantity, and a No falls through to false.
                case gclsInfo.eOverage.eOverageVerify:
                    if (MessageBoxF.Show(Sover + "Please confirm", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        return true;
                    }
                    break;
                case gclsInfo.eOverage.eOverageAllowVerify:
                    // Passes silently below the limit and asks at or above it. For example, with a
                    // limit of 20, an excess of 10 percent passes without a prompt.
                    if (GlobalInfo.Options.OveragePct <= perc)
                    {
                        if (MessageBoxF.Show(Sover + "Please confirm", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                    break;
            }

            // Reached when the user answers No or when the mode matches none of the cases.
            return false;
        }

        #endregion

        #region "SetInfo"

        /// <summary>
        /// Resets every row field to its empty value, with UnCounted as the flag. iCurrent,
        /// iNextItem, sFormat and the view state are left as they were.
        /// </summary>
        public void Clear()
        {
            sID = string.Empty;
            sExtra = string.Empty;
            sStockCode = string.Empty;
            sUOM = string.Empty;
            sWarehouse = string.Empty;
            sDescription = string.Empty;
            iLine = 0;
            iItem = 0;
            dExpected = 0;
            dCounted = 0;
            dScanQty = 0;

            sBin = string.Empty;
            sLot = string.Empty;
            iPackQty = 0;
            iBins = gclsInfo.eYesNo.No;
            iLots = gclsInfo.eYesNo.No;
            iSerials = clsItem.eSerialType.None;
            dtLastUpdate = new DateTime();
            sCode = string.Empty;
            iDecimals = 0;
            iCatch = 0;
            Parent = false;
            ParentLine = 0;
            QuantityPer = 0;
            KitCounted = 0;
            Kit = false;
            CountedFlag = eCountedFlag.UnCounted;
        }

        /// <summary>
        /// Loads row iCurrent of the current ID into the fields. The row must exist, because
        /// SetFields reads the reader straight after Read.
        /// </summary>
        public void SetInfo()
        {
            String cText = "SELECT * FROM Items WHERE ID='" + GlobalInfo.Status.Current + "' AND Item=" + iCurrent.ToString();
            SqlCeDataReader dr = null;
            dr = db.ExecuteReader(cText);
            if (db.Exception)
            {
                db.DisplayError("Items");
                return;
            }

            dr.Read();
            SetFields(dr);
            dr.Close();
            dr.Dispose();
        }

        /// <summary>
        /// Copies every column of the reader's current row into the fields. Description keeps its
        /// previous value when the column is NULL, and every numeric and bit column must be
        /// non-NULL for the conversions to succeed.
        /// </summary>
        private void SetFields(SqlCeDataReader dr)
        {
            sID = dr["ID"].ToString();
            sExtra = dr["Extra"].ToString();
            sStockCode = dr["StockCode"].ToString();
            sUOM = dr["UOM"].ToString();
            sWarehouse = dr["Warehouse"].ToString();
            if (!(dr["Description"] == DBNull.Value))
            {
                sDescription = dr["Description"].ToString();
            }
            iLine = Convert.ToInt32(dr["Line"]);
            iItem = Convert.ToInt32(dr["Item"]);
            dExpected = Convert.ToDecimal(dr["Expected"]);
            dCounted = Convert.ToDecimal(dr["Counted"]);
            dScanQty = Convert.ToDecimal(dr["ScanQty"]);
            sBin = dr["Bin"].ToString();
            sLot = dr["Lot"].ToString();
            iPackQty = Convert.ToDecimal(dr["PackQty"]);
            iBins = (gclsInfo.eYesNo)Convert.ToInt32(dr["Bins"]);
            iLots = (gclsInfo.eYesNo)Convert.ToInt32(dr["Lots"]);
            iSerials = (eSerialType)Convert.ToInt32(dr["Serials"]);
            sCode = dr["Code"].ToString();
            iDecimals = Convert.ToInt32(dr["Decimals"]);
            iCatch = Convert.ToInt32(dr["CatchWeight"]);
            Parent = Convert.ToBoolean(dr["Parent"]);
            ParentLine = Convert.ToInt32(dr["ParentLine"]);
            QuantityPer = Convert.ToDecimal(dr["QuantityPer"]);
            KitCounted = Convert.ToDecimal(dr["KitCounted"]);
            Kit = Convert.ToBoolean(dr["Kit"]);
            CountedFlag = (eCountedFlag)Convert.ToInt32(dr["CountedFlag"]);

            // Keeps iCurrent equal to the loaded row, which ReadNumber, UpdateNumber and
            // FindItemLine rely on.
            iCurrent = iItem;
        }

        #endregion

        #region "LookUps"

        /// <summary>
        /// Opens a cursor over the current ID's rows that have been counted, or with ZerosOnly over
        /// those with Counted exactly 0. No ORDER BY is applied.
        /// </summary>
        public bool LookUpCounted(bool ZerosOnly)
        {
            String cText = "SELECT * FROM Items WHERE ID='" + GlobalInfo.Status.Current + "'";

            if (ZerosOnly)
                cText = cText + " AND Counted=0";
            else
                cText = cText + " AND Counted<>0";


            return StartLookup(cText);
        }

        public bool LookUp(string Code, string Bin, string Lot)
        {
            return LookUp(Code, Bin, Lot, 0);
        }

        public bool LookUp(string Code, string Bin, string Lot, int Line)
        {
            String cText = "SELECT * FROM Items WHERE ID='" + GlobalInfo.Status.Current + "'";
            if (Code.Length > 0)
                cText = cText + " AND StockCode='" + dbFixCode(Code) + "'";
            if (Bin.Length > 0)
                cText = cText + " AND Bin='" + db.Fix(Bin) + "'";
            if (Lot.Length > 0)
                cText = cText + " AND Lot='" + db.Fix(Lot) + "'";
            if (Line > 0)
                cText += " AND Line=" + Line.ToString();

            cText += " ORDER BY Item";

            // Stores the code as given, without padding. When a row matches, SetFields then
            // replaces it with that row's stored stock code.
            sStockCode = Code;

            return StartLookup(cText);
        }

        /// <summary>
        /// Same as the four-argument overload without the Lot and Line filters.
        /// </summary>
        public bool LookUp(string Code, string Bin)
        {
            String cText = "SELECT * FROM Items WHERE ID='" + GlobalInfo.Status.Current + "'";
            if (Code.Length > 0)
                cText = cText + " AND StockCode='" + dbFixCode(Code) + "'";
            if (Bin.Length > 0)
                cText = cText + " AND Bin='" + db.Fix(Bin) + "'";
            cText += " ORDER BY Item";


            sStockCode = Code;

            return StartLookup(cText);
        }

        public bool LookUp()
        {
            return LookUp(String.Empty);
        }

        /// <summary>
        /// Unlike the Bin and Lot overloads, this one keeps the padded code in sStockCode.
        /// </summary>
        public bool LookUp(string Code)
        {
            String cText = "SELECT * FROM Items WHERE ID='" + GlobalInfo.Status.Current + "'";
            if (Code.Length > 0)
                cText = cText + " AND StockCode='" + dbFixCode(Code) + "'";
            cText += " ORDER BY Item";

            sStockCode = FixCode(Code);

            return StartLookup(cText);
        }

        /// <summary>
        /// True when more than one still-open row matches the code. In a kit view, open means a
        /// child of ParentView whose KitCounted is below QuantityPer; otherwise it means a row
        /// whose Counted is below Expected.
        /// </summary>
        public bool MultipleItems(string Code)
        {
            String cText = "SELECT count(*) FROM Items WHERE ID='" + GlobalInfo.Status.Current + "'";
            if (Code.Length > 0)
                cText = cText + " and StockCode='" + dbFixCode(Code) + "'";

            if (ParentView > 0)
            {
                cText = cText + " and KitCounted<QuantityPer and ParentLine=" + ParentView.ToString();
            }
            else
            {
                cText = cText + " and Counted<Expected";
            }

            sStockCode = FixCode(Code);

            return (db.ExecuteScalerInteger(cText) > 1);
        }

        /// <summary>
        /// Numeric inventory keys are stored left-padded with zeros to 15 characters, for example
        /// "123" becomes "000000000000123". Longer codes and non-numeric keys are returned
        /// unchanged.
        /// </summary>
        private string FixCode(string Code)
        {
            if (GlobalInfo.Info.InvKey.Key == gclsInfo.eKey.Numeric)
                return (Code.PadLeft(15, '0'));

            return (Code);
        }

        /// <summary>
        /// Pads the same way as FixCode, then passes the result through db.Fix before it goes into
        /// the SQL text.
        /// </summary>
        private string dbFixCode(string Code)
        {
            if (GlobalInfo.Info.InvKey.Key == gclsInfo.eKey.Numeric)
                return db.Fix(Code.PadLeft(15, '0'));

            return db.Fix(Code);
        }

        /// <summary>
        /// Closes any earlier cursor, opens a reader and loads the first match into the fields. The
        /// reader stays open, with bActive true, only when a row was found; otherwise it is closed
        /// at once and false is returned.
        /// </summary>
        private bool StartLookup(string cText)
        {
            CloseLookup();
            dr = db.ExecuteReader(cText);
            if (db.Exception) { db.DisplayError("Items"); }
            bEOF = !dr.Read();
            if (bEOF)
            {
                dr.Close();
                bActive = false;
            }
            else
            {
                SetFields(dr);
                bActive = true;
            }

            return !bEOF;
        }

        /// <summary>
        /// Advances the open cursor and returns the new row's stock code, or an empty string once
        /// past the end. At the end only sStockCode is cleared and the other fields keep the last
        /// row's values. The reader stays open until CloseLookup.
        /// </summary>
        public string NextMatch()
        {
            if (bEOF)
                return string.Empty;

            bEOF = !dr.Read();

            if (bEOF)
            {
                sStockCode = string.Empty;       // returns empty at EOF
            }
            else
            {
                SetFields(dr);
            }

            return sStockCode;
        }

        public bool EOF()
        {
            return bEOF;
        }

        public bool Active()
        {
            return bActive;
        }

        /// <summary>
        /// Closes the reader only while a lookup is active, so calling this twice, or with no
        /// lookup open, does nothing.
        /// </summary>
        public void CloseLookup()
        {
            if (bActive) { dr.Close(); }
            bActive = false;
        }

        #endregion

        #region Misc Procedures

        /// <summary>
        /// Loads the row whose Item is tItem in the current ID. When no such row exists, the fields
        /// are cleared and false is returned; FindItemLine relies on this when it passes -1.
        /// </summary>
        public bool ReadItem(int tItem)
        {
            String cText = "SELECT * FROM Items WHERE ID='" + GlobalInfo.Status.Current + "'";
            cText = cText + " AND Item = " + tItem;

            SqlCeDataReader dr = null;
            dr = db.ExecuteReader(cText);
            if (db.Exception)
            {
                db.DisplayError("Items");
                return false;
            }

            bool bReturn = true;

            if (dr.Read())
            {
                SetFields(dr);
            }
            else
            {
                this.Clear();
                bReturn = false;
            }

            dr.Close();
            dr.Dispose();
            return bReturn;
        }

        /// <summary>
        /// With Done false, this records the Line value of every row of the current ID. With Done
        /// true, it loads each recorded value through ReadItem, which looks it up as an Item number
        /// and leaves the fields on the last one read.
        /// </summary>
        public void CheckForDeletions(bool Done)
        {
            int iLine;
            if (Done)
            {
                if (DeletionList.Count > 0)
                {
                    foreach (int iLine_iterator in DeletionList)
                    {
                        iLine = iLine_iterator;
                        this.ReadItem(iLine);
                    }
                }
            }
            else
            {
                DeletionList = new List<int>();
                String cText = "SELECT Line FROM Items WHERE ID='" + GlobalInfo.Status.Current + "' ";

                SqlCeDataReader dr = null;
                dr = db.ExecuteReader(cText);

                while (dr.Read())
                {
                    DeletionList.Add(Convert.ToInt32(dr["Line"]));
                }

                dr.Close();
            }
        }

        /// <summary>
        /// True when no row of the current ID has Counted below Expected, so rows counted over
        /// expected also count as complete. A database error gives false.
        /// </summary>
        public bool Complete()
        {
            string cText = "SELECT COUNT(*) FROM Items " +
                           "WHERE ID='" + GlobalInfo.Status.Current + "' AND Counted < Expected";
            CmdInteger = db.ExecuteScalerInteger(cText);

            if (db.Exception)
            {
                db.DisplayError("Items");
                return false;
            }

            return (CmdInteger == 0);
        }

        public bool ClearItem()
        {
            return ClearItem(-1);
        }

        /// <summary>
        /// Item -1 means the loaded row. Resets Counted, CountedFlag and ScanQty to 0 and sets
        /// LastUpdate to NULL in the database only; the in-memory fields are not changed.
        /// </summary>
        public bool ClearItem(int Item)
        {
            if (Item == -1) Item = this.iCurrent;

            string cText = "UPDATE Items SET Counted=0, CountedFlag=0, ScanQty=0, LastUpdate=NULL " +
                           "Where ID='" + GlobalInfo.Status.Current + "' AND Item=" + Item.ToString();

            return this.ExecuteNonQuery(cText);
        }

        /// <summary>
        /// Zeroes pending scan quantities on every row of the current ID.
        /// </summary>
        public bool ClearScanQty()
        {
            String cText = "UPDATE Items SET ScanQty=0 Where ID='" + GlobalInfo.Status.Current + "'";

            return (this.ExecuteNonQuery(cText));
        }

        /// <summary>
        /// Zeroes Expected on every row of the current ID.
        /// </summary>
        public bool ClearExpected()
        {
            string cText = "UPDATE Items SET Expected=0 Where ID='" + GlobalInfo.Status.Current + "'";

            return this.ExecuteNonQuery(cText);
        }

        /// <summary>
        /// Zeroes Counted and CountedFlag on every row of the current ID; ScanQty is left as it is.
        /// </summary>
        public bool ClearCounted()
        {
            string cText = "UPDATE Items SET Counted=0, CountedFlag=0 Where ID='" + GlobalInfo.Status.Current + "'";

            return this.ExecuteNonQuery(cText);
        }

        /// <summary>
        /// Rebuilds counts from the detail records. For each summed detail, the item row matching
        /// its Bin, Lot and Line is looked up and its count is increased. UpdateCounted adds, so
        /// any count already stored is added to rather than replaced.
        /// </summary>
        public bool SetCountedFromDetail()
        {

            // USed to reset the count details
            if (GlobalInfo.Details.SumQuantities())
            {

                while (!GlobalInfo.Details.EOF())
                {
                    GlobalInfo.Details.NextMatch();
                    // An empty stock code leaves the code filter out. LookUp leaves the cursor on
                    // the first match, and UpdateCounted applies to that row.
                    if (LookUp(string.Empty, GlobalInfo.Details.Bin, GlobalInfo.Details.Lot, GlobalInfo.Details.Line))
                    {
                        UpdateCounted(GlobalInfo.Details.Quantity);
                    }
                    else
                    {
                        Window.mBoxError("Error during update resetting count details!");
                    }
                }

            }

            // Returns true whatever happened; a failed lookup is reported only by the error box.
            return true;
        }

        /// <summary>
        /// Deletes the current ID's rows that have neither an expected nor a counted quantity.
        /// </summary>
        public bool ClearAfterUpdate()
        {
            String cText = "DELETE FROM Items Where ID='" + GlobalInfo.Status.Current +
                "' and Expected=0 and Counted=0";

            return this.ExecuteNonQuery(cText);
        }

        /// <summary>
        /// Adds Quantity to the in-memory count and to the stored Counted of the loaded row, then
        /// stores a flag derived from the new in-memory total. For example, with expected 10,
        /// counting 4 gives Partial, and a further 6 gives Counted. Kit child rows also add to
        /// KitCounted, whose result is not part of the return value.
        /// </summary>
        public bool UpdateCounted(decimal Quantity)
        {
            if (ParentLine > 0)
            {
                KitCounted += Quantity;
                UpdateNumber("KitCounted", Quantity);
            }

            dCounted += Quantity;
            bool bUpdated = UpdateNumber("Counted", Quantity);

            if (bUpdated)
            {
                eCountedFlag x = eCountedFlag.Partial;
                // The Counted test runs last, so a row with both Expected and Counted at 0 gets
                // Counted rather than Zero. A count above Expected stays Partial.
                if (dCounted == 0) x = eCountedFlag.Zero;
                if (dCounted == dExpected) x = eCountedFlag.Counted;

                bUpdated = this.Update("CountedFlag", (int)x);
            }

            return bUpdated;


        }

        /// <summary>
        /// Maps a CountedFlag cell value to its row colour. Null, DBNull or unconvertible values
        /// fall back to the UnCounted colour, and numbers outside the enum give the window colour.
        /// </summary>
        internal Color getCountedColor(object countedFlag)
        {
            eCountedFlag c = eCountedFlag.UnCounted;
            try
            {
                if (countedFlag != null) c = (eCountedFlag)(Convert.ToInt32(countedFlag));
            }
            catch
            { }
            switch (c)
            {
                case eCountedFlag.UnCounted:
                    return UncountedColor ?? SystemColors.Window;

                case eCountedFlag.Partial:
                    return PartialColor ?? SystemColors.Window;

                case eCountedFlag.Counted:
                    return CountedColor ?? SystemColors.Window;

                case eCountedFlag.Zero:
                    return ZeroColor ?? SystemColors.Window;
            }

            return SystemColors.Window;
        }

        public void UpdateFromSplits(decimal Quantity)
        {
            UpdateFromSplits(Quantity, 0, string.Empty, string.Empty, string.Empty);
        }

        public void UpdateFromSplits(decimal Quantity, int Line)
        {
            UpdateFromSplits(Quantity, Line, string.Empty, string.Empty, string.Empty);
        }

        public void UpdateFromSplits(decimal Quantity, int Line, string Bin)
        {
            UpdateFromSplits(Quantity, Line, Bin, string.Empty, string.Empty);
        }

        public void UpdateFromSplits(decimal Quantity, int Line, string Bin, string TransferBin)
        {
            UpdateFromSplits(Quantity, Line, Bin, TransferBin, string.Empty);
        }

        /// <summary>
        /// Takes Quantity off Expected in order: first the TransferBin row, then the Bin row, and
        /// finally the row matched by Line and Lot alone. The earlier rows drop to zero at most;
        /// the last takes whatever remains and may go negative. For example, with 4 in the transfer
        /// bin, 3 in the bin and a quantity of 10, both bins go to 0 and the last row's Expected a
        /// becomes a minus 3. Returns 0 when an earlier row absorbed everything, otherwise the last
        /// row's new value.
        /// </summary>
        public decimal UpdateFromSplits(decimal Quantity, int Line, string Bin, string TransferBin, string Lot)
        {
            decimal a = 0;
            decimal R = Quantity;
            string SQLWhere = string.Empty;
            if (!String.IsNullOrEmpty(TransferBin))
            {
                // ReadNumber also returns the WHERE clause it used through SQLWhere, so the
                // UpdateNumber that follows writes exactly the row that was read.
                a = ReadNumber("Expected", ref SQLWhere, Line, TransferBin, Lot);
                if (a > 0)
                {
                    if (R > a)
                    {
                        this.UpdateNumber("Expected", SQLWhere, 0);
                        R -= a;
                    }
                    else
                    {
                        this.UpdateNumber("Expected", SQLWhere, a - R);
                        R = 0;
                    }
                }
            }

            if (R == 0) return 0;

            if (!String.IsNullOrEmpty(Bin))
            {
                a = ReadNumber("Expected", ref SQLWhere, Line, Bin, Lot);
                if (a > 0)
                {
                    if (R > a)
                    {
                        this.UpdateNumber("Expected", SQLWhere, 0);
                        R -= a;
                    }
                    else
                    {
                        this.UpdateNumber("Expected", SQLWhere, (a - R));
                        R = 0;
                    }
                }
            }

            if (R == 0) return 0;

            a = ReadNumber("Expected", ref SQLWhere, Line, string.Empty, Lot);

            this.UpdateNumber("Expected", SQLWhere, a - R);

            return a - R;
        }

        public bool UpdateExpected(decimal Quantity)
        {
            return UpdateExpected(Quantity, 0, string.Empty);
        }

        public bool UpdateExpected(decimal Quantity, int Item)
        {
            return UpdateExpected(Quantity, Item, string.Empty);
        }

        /// <summary>
        /// Item 0 means the loaded row. The in-memory Expected changes only when the target is the
        /// loaded row, while the stored value is always increased by Quantity.
        /// </summary>
        public bool UpdateExpected(decimal Quantity, int Item, string Bin)
        {
            // Note that when moving quantities bewteen lines, SQL handles the update and
            // doesn't need to update the screen values, though adding a new record does
            if (Item == 0 || Item == this.iItem) dExpected += Quantity;

            return this.UpdateNumber("Expected", Quantity, Item);
        }

        public decimal ReadNumber(string Field, ref string SQLWhere)
        {
            return ReadNumber(Field, ref SQLWhere, 0, string.Empty, string.Empty);
        }

        public decimal ReadNumber(string Field, ref string SQLWhere, int Line)
        {
            return ReadNumber(Field, ref SQLWhere, Line, string.Empty, string.Empty);
        }

        public decimal ReadNumber(string Field, ref string SQLWhere, int Line, string Bin)
        {
            return ReadNumber(Field, ref SQLWhere, Line, Bin, string.Empty);
        }

        /// <summary>
        /// Builds a WHERE clause on the current ID and either Line, when it is non-zero, or the
        /// loaded Item, plus optional Bin and Lot terms. It returns the Field value and passes the
        /// clause out through SQLWhere. Field is placed into the SQL as text, so it must be a
        /// column name.
        /// </summary>
        public decimal ReadNumber(string Field, ref string SQLWhere, int Line, string Bin, string Lot)
        {
            string cText = " WHERE ID = '" + GlobalInfo.Status.Current + "' AND " +
                          ((Line == 0) ? "Item=" + iCurrent.ToString() : "Line=" + Line.ToString());
            if (!string.IsNullOrEmpty(Bin)) cText = cText + " AND Bin='" + db.Fix(Bin) + "'";
            if (!string.IsNullOrEmpty(Lot)) cText = cText + " AND Lot='" + db.Fix(Lot) + "'";

            string sText = "SELECT " + Field + " FROM Items" + cText;
            SQLWhere = cText;

            return db.ExecuteScalerDecimal(sText);
        }

        /// <summary>
        /// Writes an absolute value into Field and stamps LastUpdate, for the rows matched by a
        /// clause from ReadNumber. SQLWhere must start with " WHERE".
        /// </summary>
        public bool UpdateNumber(string Field, string SQLWhere, decimal Number)
        {
            String cText = "UPDATE Items SET " + Field + "=" + Number.ToString() + ", LastUpdate=getdate()" + SQLWhere;
            return ExecuteNonQuery(cText);
        }

        public bool UpdateNumber(string Field, decimal Quantity)
        {
            return UpdateNumber(Field, Quantity, 0);
        }

        /// <summary>
        /// Read-modify-write on one row: reads the stored Field of the item, adds Quantity and
        /// writes the sum back with LastUpdate. For example, stored 4 plus 3 gives 7. Item 0 means
        /// the loaded row, and the in-memory copy of the field is ignored.
        /// </summary>
        public bool UpdateNumber(string Field, decimal Quantity, int Item)
        {
            int iTmpItem = Item;
            if (iTmpItem == 0)
                iTmpItem = this.Item;


            string cText = " WHERE ID = '" + GlobalInfo.Status.Current + "' AND ";
            cText = cText + "Item=" + iTmpItem.ToString();


            string sText = "SELECT " + Field + " FROM Items" + cText;
            CmdDecimal = db.ExecuteScalerDecimal(sText);
            if (db.Exception) { db.DisplayError("Items"); };
            CmdDecimal += Quantity;

            sText = "UPDATE Items SET " + Field + "=" + CmdDecimal.ToString() + ", LastUpdate=getdate()" + cText;
            return this.ExecuteNonQuery(sText);
        }

        /// <summary>
        /// Absolute write keyed on the loaded sID and iItem. Unlike UpdateNumber, it does not stamp
        /// LastUpdate.
        /// </summary>
        private bool Update(string Field, decimal Value)
        {
            string cText = "UPDATE Items SET " + Field + "=" + Value + " WHERE ID='" + db.Fix(sID) + "' AND Item=" + iItem;
            return this.ExecuteNonQuery(cText);
        }

        /// <summary>
        /// Leaves a kit view. Zeroes KitCounted on every child of ParentView, adds 1 to the Counted
        /// of the row whose Line is ParentView, and returns to the normal list. Does nothing
        /// outside a kit view.
        /// </summary>
        public void ResetKit()
        {
            if (ParentView == 0) return;

            string cText = "UPDATE Items SET KitCounted=0 WHERE ID='" + db.Fix(sID) + "' and ParentLine=" + ParentView.ToString();
            ExecuteNonQuery(cText);


            CmdDecimal = db.ExecuteScalerDecimal("SELECT Counted FROM Items WHERE ID='" + db.Fix(sID) + "' and Line=" + ParentView.ToString());
            ++CmdDecimal;
            cText = "UPDATE Items SET Counted=" + CmdDecimal.ToString(System.Globalization.CultureInfo.InvariantCulture) + " WHERE ID='" + db.Fix(sID) + "' and Line=" + ParentView.ToString();
            ExecuteNonQuery(cText);

            ParentView = 0; //clear view
        }

        public void ResetNextItem()
        {
            iNextItem = 0;
        }

        /// <summary>
        /// Takes sID from GlobalInfo.Status.ID rather than Status.Current, and seeds iNextItem with
        /// the highest Item stored for that ID. The first AddNew then inserts Max plus 1.
        /// </summary>
        public void SetNextItem()
        {
            iNextItem = 0;

            sID = GlobalInfo.Status.ID;

            CmdInteger = db.ExecuteScalerInteger("SELECT Max(Item) FROM Items WHERE ID='" + db.Fix(sID) + "'");
            iNextItem = CmdInteger;
        }

        /// <summary>
        /// Requires SetNextItem or ResetNextItem first. It gives the filled-in fields the next free
        /// Item number and inserts them.
        /// </summary>
        public void AddNew()
        {
            ++iNextItem;
            this.Item = iNextItem;
            Add();
        }

        /// <summary>
        /// Inserts the current fields as a new row, with ScanQty and CountedFlag 0 and LastUpdate
        /// left out. Decimals are written with the invariant culture, so the SQL always uses a
        /// point. Raising iNextItem to an explicitly set Item keeps a later AddNew from reusing it.
        /// </summary>
        public bool Add()
        {
            if (iItem > iNextItem)
            {
                iNextItem = iItem;     // No doubles allowed
            }

            String cText = "INSERT INTO Items (ID, Extra, StockCode, UOM, Warehouse, Line, Item, Expected, Counted, ScanQty, Bin, PackQty, Bins, Lots, Serials, Description, Code, Decimals, Lot, CatchWeight, Parent, ParentLine,QuantityPer,KitCounted,Kit,CountedFlag) " +
                "values ('" + db.Fix(sID) + "', '" + db.Fix(sExtra) + "', '" + db.Fix(sStockCode) + "', '" + db.Fix(sUOM) + "', '" + db.Fix(sWarehouse) + "', " + iLine.ToString() +
                ", " + iItem.ToString() + ", " + dExpected.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", " + dCounted.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", 0, '" + db.Fix(sBin) + "'," + PackQty.ToString(System.Globalization.CultureInfo.InvariantCulture) + ","
                + ((int)iBins).ToString() + "," + ((int)iLots).ToString() + "," + ((int)iSerials).ToString() + ",'" + db.Fix(sDescription) + "','" + db.Fix(sCode) +
                "'," + iDecimals.ToString() + ",'" + db.Fix(sLot) + "'," + iCatch.ToString() + "," + ((Parent) ? "1" : "0") + "," + ParentLine.ToString() +
                "," + QuantityPer.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + KitCounted.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + ((Kit) ? "1" : "0") + ",0)";

            return ExecuteNonQuery(cText);
        }

        #endregion

        #region "View Processing"

        public DataTable ItemView()
        {
            return ItemView(false, true, false, false);
        }

        public DataTable ItemView(bool Expected)
        {
            return ItemView(Expected, true, false, false);
        }

        public DataTable ItemView(bool Expected, bool Completed)
        {
            return ItemView(Expected, Completed, false, false);
        }

        public DataTable ItemView(bool Expected, bool Completed, bool History)
        {
            return ItemView(Expected, Completed, History, false);
        }

        /// <summary>
        /// Builds and runs the list query. Optional columns come first in position order 0 to 10,
        /// followed by fixed columns: Item, counted and expected (KitCounted and QuantityPer in a
        /// kit view), UOM, Decimals, Parent, ParentLine, StockCode, CountedFlag and the parent's
        /// stock code. The open-lines filter, the kit filter and the sort ranks follow.
        /// </summary>
        public DataTable ItemView(bool Expected, bool Completed, bool History, bool Remaining)
        {
            bExpected = Expected;
            bRemaining = Remaining;
            // Showing remaining quantities drops the "expected/" prefix, since the remaining
            // figure already depends on Expected.
            if (bRemaining) bExpected = false;


            // Colours are read only on the first call; later changes to the settings need a new
            // instance.
            if (UncountedColor == null)
            {
                UncountedColor = GlobalInfo.ParseColor(GlobalInfo.Info.FindInfoString("Color", "Uncounted", gclsInfo.eProgram.eUniversal), SystemColors.Window);
                CountedColor = GlobalInfo.ParseColor(GlobalInfo.Info.FindInfoString("Color", "Counted", gclsInfo.eProgram.eUniversal), SystemColors.Window);
                PartialColor = GlobalInfo.ParseColor(GlobalInfo.Info.FindInfoString("Color", "Partial", gclsInfo.eProgram.eUniversal), SystemColors.Window);
                ZeroColor = GlobalInfo.ParseColor(GlobalInfo.Info.FindInfoString("Color", "Zero", gclsInfo.eProgram.eUniversal), SystemColors.Window);
            }


            sView = "Info";
            string cText = "SELECT ";

            // Positions set to -1 never match, and two fields sharing a position are both emitted
            // in field order. Every fragment ends in ", ", because the fixed Item column always
            // follows.
            for (int i = 0; i <= 10; i++)
            {
                if (i == colExtra) cText = cText + "Items.Extra, ";
                if (i == colStockCode)
                {
                    // Numeric keys are stored padded to 15 characters, so only the last Display
                    // characters are selected, starting at 16 minus Display. For example, a
                    // Display of 6 takes characters 10 to 15.
                    if (GlobalInfo.Info.InvKey.Key == gclsInfo.eKey.Numeric)
                        cText = cText + GlobalInfo.SubString + "(Items.StockCode," +
                            (16 - GlobalInfo.Info.InvKey.Display).ToString() + "," +
                             GlobalInfo.Info.InvKey.Display.ToString() + ") as DisplayStk, ";
                    else
                        cText = cText + "Items.StockCode as DisplayStk, ";
                }
                if (i == colLine) cText = cText + "Items.Line, ";
                // Blank placeholder column that ReformatViewRow fills for each row with the
                // formatted quantity text.
                if (i == colQty) cText += "' ' as Qty, ";
                if (i == colBin) cText = cText + "Items.Bin, ";
                if (i == colWhse) cText = cText + "Items.Warehouse, ";
                if (i == colDesc) cText = cText + "Items.Description, ";
                if (i == colCode) cText = cText + "Items.Code, ";
                if (i == colLot) cText = cText + "Items.Lot, ";
            }


            cText += "Items.Item, ";
            // In a kit view the count columns are swapped but colCounted and colExpected keep
            // their positions, so ReformatViewRow shows kit quantities without any change.
            if (ParentView == 0)
                cText += "Items.Counted, Items.Expected";
            else
                cText += "Items.KitCounted, Items.QuantityPer";

            cText += ", Items.UOM, Items.Decimals, Items.Parent, Items.ParentLine, Items.StockCode, Items.CountedFlag, ";

            cText += "ItemsDetail.StockCode AS ParentCode";

            // Self-join: a row with Parent set picks up the StockCode of the row in the same ID
            // whose Line equals its ParentLine, as ParentCode. Other rows get NULL there.
            cText += " FROM Items LEFT OUTER JOIN Items AS ItemsDetail ON ";
            cText += "ItemsDetail.ID = Items.ID AND ItemsDetail.Line = Items.ParentLine AND Items.Parent <> 0";

            cText += " WHERE Items.ID='" + GlobalInfo.Status.Current + "'";

            // Fixed column positions follow Item. With the defaults, where colItem is 2, Counted
            // is 3, Expected 4, UOM 5, Decimals 6, Parent 7, ParentLine 8 and StockCode 9.
            colCounted = colItem + 1;
            colExpected = colCounted + 1;
            colUOM = colExpected + 1;
            colDecimals = colUOM + 1;
            colParent = colDecimals + 1;
            colParentLine = colParent + 1;
            colStockCode2 = colParentLine + 1;

            // Open-lines list: rows flagged Zero are dropped. With ListviewPartials only uncounted
            // rows remain; otherwise rows whose count differs from expected remain. In a kit view,
            // children not yet complete are shown together with parent rows.
            if (!Completed && !History)
            {
                cText += " AND Items.CountedFlag<>3";       // if there are completed ones
                if (ParentView == 0)
                {
                    if (GlobalInfo.Info.ListviewPartials)
                        cText += " AND Items.Counted=0";
                    else
                        cText += " AND Items.Expected<>Items.Counted";
                }
                else
                {
                    cText += " AND (Items.QuantityPer<>Items.KitCounted or Items.Parent=1)";     //or child records with same code as parents) 
                }
            }

            if (ParentView > 0)
            {
                cText = cText + " AND Items.ParentLine=" + ParentView.ToString();
            }

            cText += " ORDER BY ";
            // History lists the most recently updated rows first, ahead of the configured sort
            // terms.
            if (History) cText = cText + " Items.LastUpdate DESC,";

            // Terms are appended in rank order. For example, sortStockCode 0 and sortBin 1 give
            // "Items.StockCode, Items.Bin, ".
            for (int i = 0; i <= 10; i++)
            {
                if (sortInfo == i)
                    cText = cText + "Items.Extra, ";
                if (sortStockCode == i)
                    cText = cText + "Items.StockCode, ";
                if (sortBin == i)
                    cText = cText + "Items.Bin, ";
                if (sortReverseBin == i)
                    cText = cText + "Items.Bin DESC, ";
                if (sortItem == i)
                    cText = cText + "Items.Item, ";
            }

            // Without an item sort, Item is appended as the final tie-break. Otherwise the
            // trailing ", " of the last term is cut. Either way the clause ends cleanly when at
            // least one term was written.
            if (sortItem == -1)
            {
                cText = cText + "Items.Item";
            }
            else
            {
                cText = cText.Substring(0, (cText.Length - 2));
            }

            return (SetView(cText));
        }

        /// <summary>
        /// Reuses the adapter while the SQL text is unchanged. Each call fills a new DataSet,
        /// formats every row in place and finds LastCodeRow before returning the table named sView.
        /// </summary>
        private DataTable SetView(string vText)
        {
            if (!bView || vText != sViewText)
            {
                daView = new SqlCeDataAdapter(vText, db.Connection);
                bView = true;
                sViewText = vText;
            }

            dsView = new DataSet();
            daView.Fill(dsView, sView);

            iRows = dsView.Tables[0].Rows.Count;

            iLastCodeRow = -1;
            string L = GlobalInfo.Options.LastCode;

            LastParent = 0;

            for (int i = 0; i <= iRows - 1; i++)
            {
                ReformatViewRow(dsView.Tables[0].Rows[i]);
                if (iLastCodeRow == -1)
                {

                    // Compares the raw stored StockCode, padded for numeric keys, using
                    // culture-sensitive CompareTo. The first row in view order at or after
                    // LastCode is kept, whatever sort is in force.
                    if (dsView.Tables[0].Rows[i][colStockCode2].ToString().CompareTo(L) >= 0)
                    {
                        iLastCodeRow = i;
                    }
                }
            }
            return dsView.Tables[sView];
        }

        /// <summary>
        /// Rewrites the display cells of one row in place. It cleans Extra and Lot through
        /// gmdlChecks, builds the quantity text and marks kit rows. For example, expected 10,
        /// counted 4 and 0 decimals give "10/4" with the expected prefix, or "6" when remaining is
        /// shown.
        /// </summary>
        private void ReformatViewRow(DataRow Row)
        {
            string tmpQty = string.Empty;
            int colDec = Convert.ToInt32(Row[colDecimals]);
            decimal QtyDec = 0;

            if (colExtra != -1)
                Row[colExtra] = gmdlChecks.ReformBasedOnProgram(Row[colExtra].ToString());

            if (colLot != -1)
            {
                string Lot = Row[colLot].ToString();
                gmdlChecks.ValidateLot(ref Lot);
                Row[colLot] = Lot;
            }

            if (bExpected)
            {
                QtyDec = Convert.ToDecimal(Row[colExpected]);
                tmpQty = QtyFormat(QtyDec, colDec) + "/";
            }

            if (bRemaining)
            {
                QtyDec = Convert.ToDecimal(Row[colExpected]);
                QtyDec -= Convert.ToDecimal(Row[colCounted]);
            }
            else
            {
                QtyDec = Convert.ToDecimal(Row[colCounted]);
            }
            tmpQty = tmpQty + QtyFormat(QtyDec, colDec);

            if (GlobalInfo.Info.ShowUOM)
            {
                tmpQty = tmpQty + " " + Row[colUOM];
            }

            bool recParent = false;
            if (!(Row[colParent] is DBNull)) { recParent = Convert.ToBoolean(Row[colParent]); }

            int recParentLine = 0;
            if (!(Row[colParentLine] is DBNull)) { recParentLine = Convert.ToInt32(Row[colParentLine]); }

            // A parent row opens a run of child rows. It shows " Kits" after its quantity on the
            // normal list and an empty quantity inside its own kit view.
            if (recParent)
            {
                LastParent = recParentLine;
                if (ParentView > 0)
                    Row[colQty] = string.Empty;
                else
                    Row[colQty] = tmpQty + " Kits";
            }
            else
            {
                Row[colQty] = tmpQty;
                // Following non-parent rows count as children until one with ParentLine 0 ends the
                // run. The prefix therefore depends on children being sorted directly after their
                // parent.
                if (LastParent > 0)
                {
                    if (recParentLine == 0)
                    {
                        LastParent = 0;
                    }
                    else
                    {
                        // The prefix joins the row's ParentCode cell, R.gcStockFlag and the
                        // displayed code. ItemsStyle gives the stock column the same flag as its
                        // AltFlag.
                        if (Row.Table.Columns.Contains("DisplayStk"))
                            Row["DisplayStk"] = Row[KitChildFlag].ToString() + R.gcStockFlag + Row["DisplayStk"].ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Formats with up to Decimals places and strips trailing zeros. For example, with 2
        /// decimals 1.50 gives "1.5" and 2.00 gives "2"; with 0 decimals the value is rounded to a
        /// whole number. The point stops the zero trim, so 10.00 gives "10", not "1".
        /// </summary>
        private string QtyFormat(decimal Qty, int Decimals)
        {
            string s = string.Empty;

            try
            {
                if (Decimals != this.static_QtyFormat_iDec)
                {
                    static_QtyFormat_iDec = Decimals;
                    // The mask takes at most six zeros, so a Decimals value above 6 makes
                    // Substring throw. The error is logged and an empty string is returned.
                    static_QtyFormat_sFmt = "0" + (static_QtyFormat_iDec == 0 ? string.Empty : "." + "000000".Substring(0, static_QtyFormat_iDec));
                }

                s = Qty.ToString(this.static_QtyFormat_sFmt);

                if (static_QtyFormat_iDec > 0)
                {
                    s = s.TrimEnd('0');
                    s = s.TrimEnd('.');
                }

            }
            catch (Exception ex)
            {
                gmdlUtility.WriteDebug("clsItem.QtyFormat", ex.Message);
            }

            return s;
        }

        public int ViewRows
        {
            get { return iRows; }
        }

        #endregion

        #region "Setup DataGridTableStyle"

        /// <summary>
        /// Makes a grid style for the sView table with one column per optional position, in the
        /// same 0-to-10 order as ItemView's SELECT. Widths are measured from a run of X characters
        /// in the given font, and a zero-width Item column is added last.
        /// </summary>
        public DataGridTableStyle ItemsStyle(Font f, DataGrid c)
        {
            DataGridTableStyle ts = new DataGridTableStyle();
            ts.MappingName = this.sView;

            DataGridColumnStyle cs = null;

            for (int i = 0; i <= 10; i++)
            {
                bool bAdd = false;
                var colName = string.Empty;
                var widthFlag = 0;
                string colLabel = string.Empty;

                if (i == colExtra)
                {
                    bAdd = true;
                    colName = "Extra";
                    widthFlag = GlobalInfo.Info.WidthOrderColumn;
                    colLabel = "Order";
                }
                else if (i == colStockCode)
                {
                    bAdd = true;
                    colName = "DisplayStk";
                    widthFlag = GlobalInfo.Info.WidthStockCodeColumn;
                    colLabel = "  Stock Code";
                }
                else if (i == colLine)
                {
                    bAdd = true;
                    colName = "Line";
                    widthFlag = GlobalInfo.Info.WidthLineColumn;
                    colLabel = "  Line";
                }
                else if (i == colBin)
                {
                    bAdd = true;
                    colName = "Bin";
                    widthFlag = GlobalInfo.Info.WidthBinColumn;
                    colLabel = " Bin";
                }
                else if (i == colQty)
                {
                    bAdd = true;
                    colName = "Qty";
                    // Quantity column is 8 characters wide, or 11 when the UOM is shown after the
                    // number.
                    widthFlag = 8 + (GlobalInfo.Info.ShowUOM ? 3 : 0);
                    colLabel = " Qty";
                }
                else if (i == colWhse)
                {
                    bAdd = true;
                    colName = "Warehouse";
                    widthFlag = 5;
                    colLabel = "Whse";
                }
                else if (i == colDesc)
                {
                    bAdd = true;
                    colName = "Description";
                    widthFlag = 30;
                    colLabel = "Description";
                }
                else if (i == colCode)
                {
                    bAdd = true;
                    colName = "Code";
                    widthFlag = GlobalInfo.Info.WidthStockCodeColumn;
                    colLabel = "Code";
                }
                else if (i == colLot)
                {
                    bAdd = true;
                    colName = "Lot";
                    widthFlag = GlobalInfo.Info.WidthStockCodeColumn;
                    colLabel = "Lot";
                }

                if (bAdd)
                {

                    // special projection for accelerated scanning
                    if (colName == "DisplayStk")
                    {
                        // The stock column gets the alternate flag, arrow prefix and light yellow
                        // back colour, matching the prefix ReformatViewRow puts on kit child
                        // codes.
                        var cs2 = new gcntDataGridTextBoxColumn();
                        cs2.AltFlag = R.gcStockFlag;
                        cs2.AltPrefix = R.gcArrow;
                        cs2.AltBackColor = Color.LightYellow;
                        cs = cs2;
                    }
                    else
                    {
                        cs = new gcntDataGridTextBoxColumn();
                    }

                    cs.MappingName = colName;
                    cs.HeaderText = colLabel;

                    String ps = string.Empty;
                    // The width in characters becomes a run of X's measured in font f; for
                    // example, 8 gives "XXXXXXXX".
                    ps = ps.PadLeft(widthFlag, 'X');

                    // sizing stuffs
                    cs.Width = (int)c.CreateGraphics().MeasureString(ps, f).Width;


                    ts.GridColumnStyles.Add(cs);
                }
            }

            //        'Add other stuffs to the define list
            cs = new DataGridTextBoxColumn();
            // Keeps the Item value in the style at zero width, after all the visible columns.
            cs.MappingName = "Item";
            cs.Width = 0;
            cs.HeaderText = string.Empty;
            ts.GridColumnStyles.Add(cs);

            return ts;
        }

        /// <summary>
        /// Sums the widths of every column before the last, zero-width Item column, plus 2 for the
        /// borders. When the grid is wider than that sum, each of those columns grows by the
        /// difference divided by lines.
        /// </summary>
        public void SetColumnWidths(DataGridTableStyle ts, int Width)
        {
            int lines = ts.GridColumnStyles.Count - 2;

            int w = 2;	//		 2 is the weight width, one for each boundary

            for (int i = 0; i <= lines; i++)
            {
                w += ts.GridColumnStyles[i].Width;
            }

            int add = (Width - w) / lines;
            if (add > 0)
            {
                for (int i = 0; i <= lines; i++)
                {
                    ts.GridColumnStyles[i].Width += add;
                }
            }
        }

        #endregion

        #region "DB Tables"

        /// <summary>
        /// Full current schema. The constructor adds the later columns to tables created before
        /// them.
        /// </summary>
        public bool CreateTable()
        {
            string cText = "CREATE TABLE Items (ID nvarchar(20), Extra nvarchar(30), StockCode nvarchar (30), UOM nvarchar (10), " +
                           "Warehouse nvarchar (10), Line int, Item int, Expected numeric(18,6), Counted numeric(18,6), ScanQty numeric(18,6), " +
                           "Bin nvarchar(20), Lot nvarchar(50), PackQty numeric(18,6), Bins int, Lots int, Serials int, Description nvarchar (100), " +
                           "LastUpdate datetime, Code nvarchar (30), Decimals smallint, CatchWeight smallint, Parent bit, ParentLine smallint, QuantityPer numeric(18,6), KitCounted numeric(18,6), Kit bit, CountedFlag smallint)";

            return ExecuteNonQuery(cText);
        }

        /// <summary>
        /// Deletes the rows of every ID, not only the current one.
        /// </summary>
        public bool ClearTable()
        {
            string cText = "DELETE FROM Items";

            return ExecuteNonQuery(cText);
        }

        /// <summary>
        /// Exports only the current ID's rows.
        /// </summary>
        public void ToXML(gclsXML XML)
        {
            db.ToXML(XML, "Items", "SELECT * FROM Items WHERE ID='" + GlobalInfo.Status.Current + "'");
        }

        public void FromXML(XmlNode Node)
        {
            FromXML(Node, false);
        }

        /// <summary>
        /// Clears the fields, copies the node's attributes by name and inserts the result with Add.
        /// Unknown attribute names are ignored, and missing ones keep the values Clear gave them.
        /// </summary>
        public void FromXML(XmlNode Node, bool Clear)
        {
            this.Clear();

            foreach (XmlAttribute x in Node.Attributes)
            {
                switch (x.Name)
                {
                    case "ID":
                        this.ID = x.InnerText;
                        break;
                    case "Extra":
                        this.Extra = x.Value;
                        break;
                    case "StockCode":
                        this.StockCode = x.InnerText;
                        break;
                    case "UOM":
                        this.UOM = x.InnerText;
                        break;
                    case "Warehouse":
                        this.Warehouse = x.InnerText;
                        break;
                    case "Line":
                        this.Line = Convert.ToInt32(x.InnerText);
                        break;
                    case "Item":
                        this.Item = Convert.ToInt32(x.InnerText);
                        break;
                    case "Expected":
                        this.Expected = Convert.ToDecimal(x.InnerText);
                        break;
                    case "Counted":
                        // Cleaning typically means they keep what the host said, otherwise what
                        // they say is what counts
                        if (!Clear)
                            this.Counted = Convert.ToDecimal(x.InnerText);
                        break;
                    case "ScanQty":
                        this.ScanQty = Convert.ToDecimal(x.InnerText);
                        break;
                    case "Bin":
                        this.Bin = x.InnerText;
                        break;
                    case "Lot":
                        this.Lot = x.InnerText;
                        break;
                    case "PackQty":
                        this.PackQty = Convert.ToDecimal(x.InnerText);
                        break;
                    case "Bins":
                        this.Bins = (gclsInfo.eYesNo)Convert.ToInt32(x.InnerText);
                        break;
                    case "Lots":
                        this.Lots = (gclsInfo.eYesNo)Convert.ToInt32(x.InnerText);
                        break;
                    case "Serials":
                        this.Serials = (eSerialType)Convert.ToInt32(x.InnerText);
                        break;
                    case "Description":
                        this.Description = x.InnerText;
                        break;
                    case "LastUpdate":
                        this.LastUpdate = System.Convert.ToDateTime(x.InnerText);
                        break;
                    case "Code":
                        this.Code = x.InnerText;
                        break;
                    case "Decimals":
                        // Goes through the Decimals setter, so sFormat follows the imported value.
                        this.Decimals = Convert.ToInt32(x.InnerText);
                        break;
                    case "CatchWeight":
                        // Accepts "1", "-1" or "true" in any case with surrounding spaces.
                        // Anything else gives false.
                        CatchWeight = false;
                        string t = x.InnerText.Trim().ToLower();
                        switch (t)
                        {
                            case "1":
                            case "-1":
                            case "true":
                                CatchWeight = true;
                                break;
                        }
                        break;
                    case "Parent":
                        // Only the exact text "1" sets the flag.
                        this.Parent = x.InnerText == "1";
                        break;
                    case "ParentLine":
                        this.ParentLine = Convert.ToInt32(x.InnerText);
                        break;
                    case "QuantityPer":
                        this.QuantityPer = Convert.ToDecimal(x.InnerText);
                        break;
                    case "KitCounted":
                        this.KitCounted = Convert.ToDecimal(x.InnerText);
                        break;
                    case "Kit":
                        this.Kit = x.InnerText == "1";
                        break;
                    case "CountedFlag":
                        // Add always inserts CountedFlag 0, so this imported value stays in memory
                        // only.
                        this.CountedFlag = (eCountedFlag)Convert.ToInt32(x.InnerText);
                        break;

                }
            }


            Add();
        }

        // Standard procedure with exception logic, this is NOT a fetch
        private bool ExecuteNonQuery(string cText)
        {
            // Returns true only when exactly one row was affected. Errors are shown and count as
            // zero rows, so updates that touch several rows also return false.
            CmdInteger = db.ExecuteNonQuery(cText);

            if (db.Exception)
            {
                CmdInteger = 0;
                db.DisplayError("Items");
            }

            return (CmdInteger == 1);
        }

        #endregion
    }
}
