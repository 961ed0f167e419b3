/*
 * Keeps one ID's job settings and tare/pack counters in memory and mirrors each change into a SQL
 * Server CE table named Options. Each row there is keyed by ID, Code and an optional SubCode and
 * holds a boolean, a number or a string. Read resets every field to defaults taken from
 * GlobalInfo.Info, applies the rows stored for the current ID through ParseInfo, then rebuilds
 * item sorting with SetupSort. Property setters and the text-parsing Set methods write back
 * through SaveOption, which deletes and reinserts, or through Update, which counts and then
 * updates or inserts. The tare and pack status setters form a small state machine that hands out
 * numbers, prints labels through gmdlLabels and saves the counters. The same table also stores
 * errors, generic values, dimensions per pack and comments, read back as single values, through a
 * forward-only lookup (LookUpGeneric, NextMatch, CloseLookup) or as DataTables for grids.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Data.SqlServerCe;

namespace SelbeNo
{
    /// <summary>
    /// Every query filters on sID, so the ID must be set before any read or write, either by Clear
    /// (from GlobalInfo.Status.ID) or through the ID property.
    /// </summary>
    public class clsOptions
    {
        /// <summary>
        /// Enum members are saved as their integer values and cast straight back in ParseInfo, so
        /// reordering or inserting members changes how rows already stored are read; no cast checks
        /// the number against the defined members.
        /// </summary>
        public enum eLots { No, Yes, Validate };
        public enum eSplitUOM { No, Yes, AutoOne };
        /// <summary>
        /// SetBinCapture never produces Track; that value can only come from the BinCapture setter
        /// or from a stored row.
        /// </summary>
        public enum eCapture { Ask, UseDefault, AskOnce, DoNotAsk, Verify, Track };
        public enum eSerials { No, Yes, Accept, Validate, Simple };
        public enum eSort { NotSpecified, Order, StockCode, Bin, ReverseBin };
        public enum eLabels { eLabelsNone, eLabelsPack, eLabelsTare, eLabelsBoth };
        public enum ePackFlag { ePackFlagNone, ePackFlagNoIfTare };
        public enum eYesNo { No, Yes };
        /// <summary>
        /// The status setters act on Closed, InProcess, EndMaster and, for tares, Cancel; other
        /// values are stored as given, and EndMaster is never kept because it resolves to Closed or
        /// InProcess.
        /// </summary>
        public enum eStatus
        {
            eStatusClosed, eStatusInProcess, eStatusReopened, eStatusNotUsed,
            eStatusMaster, eStatusEndMaster, eStatusBefore, eStatusCancel
        };
        public enum eLastScan { eLastScanNone, eLastScanTare, eLastScanPack };
        public enum eCodeType { eCTString, eCTInteger, eCTDate };
        public enum eScanInterface { eScanInterfaceNo, eScanInterfaceBoth, eScanInterfaceOnly };

        /// <summary>
        /// Describes one optional prompt; it is stored as a row with Code 'Optional', SubCode equal
        /// to Code, InfoNumber for Type, InfoString for Prompt and InfoBoolean for Required,
        /// written by AddOptional and read back by ParseInfo.
        /// </summary>
        public struct tOptional
        {
            public string Code;
            public eCodeType Type;
            public string Prompt;
            public bool Required;
        }
        /// <summary>
        /// Optional prompts keyed by their code; idxOptional holds the same codes in the order they
        /// were added, so callers can address a prompt by a 1-based position.
        /// </summary>
        private Dictionary<string, tOptional> OptionalInfo = new Dictionary<string, tOptional>();
        /// <summary>
        /// PalletLP and PackLP are not saved to the table by this class; TarePackString shows
        /// PalletLP in parentheses when it is not empty.
        /// </summary>
        public string PalletLP = string.Empty;
        public string PackLP = string.Empty;
        private List<string> idxOptional = new List<string>();

        /// <summary>
        /// SetQtyOption turns unrecognised text into QtyOne, while Clear starts both scan settings
        /// at QtyAsk.
        /// </summary>
        public enum eQtyOptions { QtyAsk, QtyOne, QtyAUM, QtyOUM, QtyDisallow, QtyFromTable };

        // Instance Variables
        private string sID; // ID

        /// <summary>
        /// Split, SplitUpdate and LevelCode are kept as InfoString rows with the Permanent flag
        /// set.
        /// </summary>
        private string sSplit; // Split
        private string sSplitUpdate; // Split Last Updated
        private string sLevelCode; // Level Code

        // Options
        private eSplitUOM lclSplitUOM;

        // Options
        private eLots lclLotCapture;

        // Options
        private eCapture lclBinCapture;
        /// <summary>
        /// Shares the Code 'BinCapture' with lclBinCapture but uses SubCode 'Default' and a string
        /// value; the capture mode uses SubCode 'Option' and a number.
        /// </summary>
        private string lclBin; // Bin if DefaultOption
        private eSerials lclSerialCapture;
        private eSort lclSort;
        private bool lclConvertUpper;
        private bool lclAlphaNumeric;
        private bool lclShowBin;
        private bool lclEdit; // Allow edit of lot number
        private eLabels lclLabels; // Labels
        private bool lclPrintLabels; // Flag to print labels
        private ePackFlag lclPackFlag; // Pack Flag
        private eYesNo lclTareScan; // Tare Scan Requires
        private eYesNo lclPackScan; // Pack Scan Requires
        /// <summary>
        /// Shortage, overage and the overage percentage start from GlobalInfo.Info in Clear and can
        /// be overridden per ID by stored rows.
        /// </summary>
        private gclsInfo.eShortage lclShortage; // Shortage
        private gclsInfo.eOverage lclOverage; // Overage
        private int lclOveragePct; // Overage Pct
        private eScanInterface lclScanInterface; // Scan Interface
        private eYesNo lclDefaultQty; // Default Qty
        private eQtyOptions lclQtyOnStockScan; // Qty on Stock Scans
        private eQtyOptions lclQtyOnUPCScan; // Qty on UPCScans
        private bool lclAutoQtyBtn; // Show Qty Button on Scans
        // Options

        private int iCurrentTare; // Current Tare Count
        /// <summary>
        /// The Current numbers are the open container, 0 when none is open; the Highest numbers are
        /// the largest handed out so far, and the next container gets Highest + 1.
        /// </summary>
        private int iCurrentPack; // Current Pack Count
        private int iHighestTare; // Last Tare Count For Recovery
        private int iHighestPack; // Last Pack Count For Recovery
        /// <summary>
        /// These statuses drive the state machine in TareStatus and PackStatus; NotUsed and Master
        /// make CurrentTare and CurrentPack return fixed placeholder numbers instead of the
        /// counter.
        /// </summary>
        private eStatus iTareStatus; // Current Tare Status
        private eStatus iPackStatus; // Current Pack Status
        /// <summary>
        /// Kept in memory only; PackStatus reads it when a pack closes to decide whether a pack
        /// label prints.
        /// </summary>
        private eLastScan lclLastScan; // Last scan is Pack or Tare
        private string lclLastCode; // Last code used for non-barcoded data
        // Info

        // Lookups
        private string sView; // View name
        /// <summary>
        /// Cache for SetView: the adapter is rebuilt only when no view exists yet or the query text
        /// changes, and dsView is recreated on every fill.
        /// </summary>
        private string sViewText; // Last View QueryText
        private SqlCeDataAdapter daView; // View
        private DataSet dsView; // View
        private bool bView; // Using View
        /// <summary>
        /// Reader and cursor flags for the generic lookup. bActive stays true while LookUpGeneric
        /// found rows and the reader is open; bEOF turns true once no current row is left. Errors()
        /// also assigns dr, so it must not run while a lookup is open.
        /// </summary>
        private SqlCeDataReader dr=null; // Lookup
        private bool bEOF; // EOF
        private bool bActive; // Active
        private gclsDatabase db=null; // database reference
        /// <summary>
        /// Result set walked by Read; ParseInfo reads its current row by column position.
        /// </summary>
        private SqlCeResultSet rs=null; // ResultSet
        /// <summary>
        /// Holds the count or affected-row number from the most recent command; every method shares
        /// it, so its value only means something right after it is set.
        /// </summary>
        private int CmdResponse; // Command Return Value
        // Lookups
        private bool lclStockCheck;

        // Public Routines

        public clsOptions(gclsDatabase dbClass)
        {

            // The table is created on first use, but nothing is loaded here, so Clear or Read must
            // run before the fields hold real settings.
            db = dbClass;

            // Need to see if there is a table
            if (!db.TableExists("Options"))
            {
                CreateTable();
            }
        }
        public bool ExpectedQuantity
        {
            // misc routine to tell if expected quanity should default in
            get
            {
                // Returns false for the VMI, Replenishment and Verify programs and true for every
                // other value of GlobalInfo.gblProgram; nothing is read from the table.
                if (GlobalInfo.gblProgram == gclsInfo.eProgram.eVMI
                    || GlobalInfo.gblProgram == gclsInfo.eProgram.eReplenishment
                    || GlobalInfo.gblProgram == gclsInfo.eProgram.eVerify)
                    return false;
                else
                    return true;
            }
        }
        /// <summary>
        /// Changing the ID only points later reads and writes at other rows; the fields are not
        /// reloaded, so call Read afterwards to pick up that ID's options.
        /// </summary>
        public string ID
        {
            get
            {
                return sID;
            }
            set
            {
                sID = value;
            }
        }
        public bool IsSplit()
        {
            // Both null and empty count as not split.
            return !string.IsNullOrEmpty(sSplit);
        }
        public string Split
        {
            get
            {
                return sSplit;
            }
            set
            {
                sSplit = value;
                // Saved as Permanent; SaveOption first deletes every 'Split' row for this ID, so
                // one row remains.
                SaveOption("Split", value, eYesNo.Yes);
            }
        }
        public string LevelCode
        {
            get
            {
                return sLevelCode;
            }
            set
            {
                sLevelCode = value;
                SaveOption("LevelCode", value, eYesNo.Yes);
            }
        }
        public string SplitUpdate
        {
            get
            {
                return sSplitUpdate;
            }
            set
            {
                // Empty text stamps the current local time as sixteen digits (four-digit year,
                // month, day, 24-hour hour, minute, second, hundredths). A null value throws here,
                // so callers pass string.Empty to ask for a stamp.
                if (value.Length == 0)
                    sSplitUpdate = DateTime.Now.ToString("yyyyMMddHHmmssff");
                else
                    sSplitUpdate = value;
                SaveOption("SplitUpdate", sSplitUpdate, eYesNo.Yes);
            }
        }
        public string LastCode
        {
            get
            {
                return lclLastCode;
            }
            set
            {
                lclLastCode = value;
                // Saved as a Permanent string row, so it survives a reload through Read.
                SaveOption("LastCode", lclLastCode, eYesNo.Yes);
            }
        }
        public string TareText
        { // Tare Text For Display Purposes
            get
            {
                // Display form of the tare: blank when tares are not used, the word Master during
                // a master tare, otherwise the counter, which shows 0 when no tare is open.
                switch (iTareStatus)
                {
                    case eStatus.eStatusNotUsed:
                        return string.Empty;
                    case eStatus.eStatusMaster:
                        return "Master";
                    default:
                        return iCurrentTare.ToString();
                }
            }
        }
        public string PackText
        {
            get
            {
                // Same rules as TareText, applied to the pack status and counter.
                switch (iPackStatus)
                {
                    case eStatus.eStatusNotUsed:
                        return string.Empty;
                    case eStatus.eStatusMaster:
                        return "Master";
                    default:
                        return iCurrentPack.ToString();
                }
            }
        }
        public int CurrentTare
        {
            get
            {
                // Returns 999999999 when tares are not used and 999999998 for a master tare; every
                // other status returns the real counter.
                switch (iTareStatus)
                {
                    case eStatus.eStatusNotUsed:
                        return 999999999;
                    case eStatus.eStatusMaster:
                        return 999999998;
                    default:
                        return iCurrentTare;
                }
            }
            set
            {
                // Only a change is written, so assigning the same number does no database work.
                // Highest follows upward: with HighestTare 3, setting 5 saves CurrentTare 5 and
                // HighestTare 5, while setting 2 leaves HighestTare at 3.
                if (iCurrentTare != value)
                {
                    iCurrentTare = value;
                    Update("CurrentTare", value);
                    if (iHighestTare < value)
                        HighestTare = value;                    
                }
            }
        }
        /// <summary>
        /// Works like CurrentTare for packs: the same placeholder numbers, the same
        /// write-on-change, and the same upward tracking of HighestPack.
        /// </summary>
        public int CurrentPack
        {
            get
            {
                switch (iPackStatus)
                {
                    case eStatus.eStatusNotUsed:
                        return 999999999;
                    case eStatus.eStatusMaster:
                        return 999999998;
                    default:
                        return iCurrentPack;
                }
            }
            set
            {
                if (iCurrentPack != value)
                {
                    iCurrentPack = value;
                    Update("CurrentPack", value);
                    if (iHighestPack < value)
                        HighestPack = value;
                }
            }
        }
        public int HighestTare
        {
            get
            {
                return iHighestTare;
            }
            set
            {
                // Saved through Update as a non-permanent number, and only when the value changes.
                if (iHighestTare != value)
                {
                    iHighestTare = value;
                    Update("HighestTare", value);
                }
            }
        }
        public int HighestPack
        {
            get
            {
                return iHighestPack;
            }
            set
            {
                if (iHighestPack != value)
                {
                    iHighestPack = value;
                    Update("HighestPack", value);
                }
            }
        }

        public eStatus TareStatus
        {
            get
            {
                return iTareStatus;
            }
            set
            {
                // An unchanged status, or an InProcess request while a master tare is active, is
                // ignored, so scans inside a master do not start a numbered tare.
                if (iTareStatus == value)
                    return;
                // do not allow a state change if not needed
                if (value == eStatus.eStatusInProcess && iTareStatus == eStatus.eStatusMaster)
                    return;

                // Closing a tare closes the pack first, so a pending pack label prints before the
                // tare label below.
                if (value == eStatus.eStatusClosed)
                    PackStatus = eStatus.eStatusClosed;

                // With tare detail off, every request ends as NotUsed, which matches no case below
                // and is only saved.
                if (GlobalInfo.Info.TareDetail)
                    iTareStatus = value;
                else
                    iTareStatus = eStatus.eStatusNotUsed;
                switch (iTareStatus)
                {
                    case eStatus.eStatusClosed:
                        // if tare was open and using labels, print tare label
                        if (iCurrentTare != 0 && GlobalInfo.Options.TareLabels)
                            gmdlLabels.PrintLabel(gmdlLabels.eLabelType.eLabelTare);
                        // Resets the counter and saves the reset but leaves HighestTare as it is,
                        // so the next InProcess carries on the numbering.
                        CurrentTare = 0;
                        break;
                    case eStatus.eStatusInProcess:
                        // Opening with no tare open takes the next number: HighestTare 4 gives
                        // CurrentTare 5 and, through the CurrentTare setter, HighestTare 5. A tare
                        // already open keeps its number.
                        if (iCurrentTare == 0)
                            CurrentTare = iHighestTare + 1;
                        break;
                    case eStatus.eStatusCancel:
                        // Cancel gives the number back only when the open tare is the latest one
                        // handed out: current 5 with highest 5 ends as current 0 and highest 4. An
                        // older reopened tare keeps its number, and the status stays Cancel.
                        if (iCurrentTare != 0 && iCurrentTare == iHighestTare)
                        {
                            CurrentTare = 0;
                            iHighestTare = iHighestTare - 1;
                        }
                        break;
                    // EndMaster becomes Closed when no tare is open and InProcess otherwise. It
                    // skips the actions of those cases above, so no label prints and no new number
                    // is taken.
                    case eStatus.eStatusEndMaster:
                        if (iCurrentTare == 0)
                            iTareStatus = eStatus.eStatusClosed;
                        else
                            iTareStatus = eStatus.eStatusInProcess;
                        break;
                }
                // The resulting status is saved, which is not always the one that was requested.
                Update("TareStatus", (int)iTareStatus);
            }
        }
        /// <summary>
        /// Reopens a given tare number. The number is saved through CurrentTare, which raises
        /// HighestTare if it is larger. Both statuses are assigned directly, so they are not saved
        /// here, no label prints and the pack is not closed through PackStatus.
        /// </summary>
        public void GoToTare(int value)
        {
            CurrentTare = value;
            iTareStatus = eStatus.eStatusReopened;
            iPackStatus = eStatus.eStatusClosed;
        }
        public eStatus PackStatus
        {
            get
            {
                return iPackStatus;
            }
            set
            {
                // Same guards as TareStatus: no change, or InProcess during a master pack, returns
                // at once.
                if (iPackStatus == value)
                    return;
                // do not allow a state change if not needed
                if (value == eStatus.eStatusInProcess && iPackStatus == eStatus.eStatusMaster)
                    return;

                // The previous status is kept so the Closed case can skip the label for a reopened
                // pack and the InProcess case can keep Reopened.
                eStatus SavePackStatus = iPackStatus;
                if (GlobalInfo.Info.PackDetail)
                {
                    // if changing to master, and using pack labels, change to inprocess, 
                    // until we know we are at the end
                    if (value == eStatus.eStatusMaster && GlobalInfo.Options.PackLabels)
                        iPackStatus = eStatus.eStatusInProcess;
                    else
                        iPackStatus = value;
                }
                else
                    iPackStatus = eStatus.eStatusNotUsed;
                switch (iPackStatus)
                {
                    // A pack label prints only when a pack is open, pack labels are on, PackFlag
                    // is None or the last scan was not a tare, and the pack was not reopened. For
                    // example, with PackFlag NoIfTare and LastScan Tare no label prints.
                    case eStatus.eStatusClosed:
                        // if pack was open and using labels
                        if (iCurrentPack != 0 && GlobalInfo.Options.PackLabels)
                        {
                            // only if no pack flag, or last scan was pack
                            if (GlobalInfo.Options.PackFlag == ePackFlag.ePackFlagNone
                                || lclLastScan != eLastScan.eLastScanTare)
                            {
                                // if keying after last pack didn't reopen
                                if (SavePackStatus != eStatus.eStatusReopened)
                                    // if closed, print pack label
                                    gmdlLabels.PrintLabel(gmdlLabels.eLabelType.eLabelPack);
                            }
                        }
                        // Saves the cleared counter; HighestPack is kept for the next allocation.
                        CurrentPack = 0;
                        break;
                    case eStatus.eStatusInProcess:
                        // Numbers are taken as for tares: HighestPack 6 with no open pack gives
                        // pack 7. If the pack had been reopened, the status goes back to Reopened,
                        // so a later close still skips the label.
                        if (iCurrentPack == 0)
                            CurrentPack = iHighestPack + 1;
                        if (SavePackStatus == eStatus.eStatusReopened)
                            iPackStatus = SavePackStatus;
                        break;
                    // Resolved the same way as for tares: Closed when no pack is open, otherwise
                    // InProcess, with neither case's actions run.
                    case eStatus.eStatusEndMaster:
                        if (iCurrentPack == 0)
                            iPackStatus = eStatus.eStatusClosed;
                        else
                            iPackStatus = eStatus.eStatusInProcess;
                        break;
                }
                // Saves the resolved status, which may differ from the value requested.
                Update("PackStatus", (int)iPackStatus);
            }
        }
        /// <summary>
        /// Like GoToTare but for the pack alone: the number is saved through CurrentPack, and the
        /// Reopened status is set directly without being saved. The tare status is left as it is.
        /// </summary>
        public void GoToPack(int value)
        {
            CurrentPack = value;
            iPackStatus = eStatus.eStatusReopened;
        }
        public string TarePackString()
        {
            // return string of current state of Tares/Packs
            string s = string.Empty;
            string p = string.Empty;

            if (GlobalInfo.Info.TareDetail)
            {
                // Statuses with no case here, such as Master or EndMaster, add no prefix, so only
                // the highest number shows, for example '3'.
                switch (iTareStatus)
                {
                    case eStatus.eStatusClosed:
                    case eStatus.eStatusNotUsed:
                    case eStatus.eStatusCancel:
                        s = "-/";
                        break;
                    case eStatus.eStatusInProcess:
                    case eStatus.eStatusReopened:
                        s = iCurrentTare.ToString() + "/";
                        break;
                }
                s = s + iHighestTare.ToString();
                if (!string.IsNullOrEmpty(PalletLP))
                    s = s + " (" + PalletLP + ")";
            }
            if (GlobalInfo.Info.PackDetail)
            {
                switch (iPackStatus)
                {
                    case eStatus.eStatusClosed:
                    case eStatus.eStatusNotUsed:
                    case eStatus.eStatusCancel:
                        p = "-/";
                        break;
                    case eStatus.eStatusInProcess:
                    case eStatus.eStatusReopened:
                        p = iCurrentPack.ToString() + "/";
                        break;
                }
                p = p + iHighestPack.ToString();
            }
            // With both details enabled the result is 'T/P: ' plus both parts: tare 2 of 3 with
            // PalletLP X and a closed pack with highest 7 gives 'T/P: 2/3 (X) : -/7'. With one
            // detail enabled it is 'Pack: ' or 'Tare: ' plus that part, and with neither it is
            // empty.
            if (p.Length > 0)
            {
                if (s.Length > 0)
                    return "T/P: " + s + " : " + p;
                else
                    return "Pack: " + p;
            }
            else
            {
                if (s.Length > 0)
                    return "Tare: " + s;
                else
                    return string.Empty;
            }
        }
        public eLots LotCapture
        {
            get
            {
                return lclLotCapture;
            }
            set
            {
                // Saved as a Permanent number row; SetLotCapture writes the same code.
                lclLotCapture = value;
                SaveOption("LotCapture", (int)lclLotCapture, eYesNo.Yes);
            }
        }
        public eLastScan LastScan
        {
            get
            {
                return lclLastScan;
            }
            set
            {
                // Kept in memory only; callers set it after each scan, and PackStatus reads it
                // when a pack closes.
                lclLastScan = value;
            }
        }
        public void SetLotCapture(string value)
        {
            // Matching is case-sensitive: 'Yes' and 'Ask' both give Yes and 'Validate' gives
            // Validate. Anything else, including 'yes', gives No. The result is saved.
            switch (value)
            {
                case "Yes":
                case "Ask":
                    lclLotCapture = eLots.Yes;
                    break;
                case "Validate":
                    lclLotCapture = eLots.Validate;
                    break;
                default:
                    lclLotCapture = eLots.No;
                    break;
            }
            SaveOption("LotCapture", (int)lclLotCapture, eYesNo.Yes);
        }
        public bool StockCheck
        {
            get
            {
                return lclStockCheck;
            }
            set
            {
                // Saved as a Permanent InfoBoolean row. ParseInfo also assigns through this
                // property, so loading a StockCheck row writes it back to the table.
                lclStockCheck = value;
                SaveOption("StockCheck", lclStockCheck, eYesNo.Yes);
            }
        }
        public eCapture BinCapture
        {
            get
            {
                return lclBinCapture;
            }
            set
            {
                lclBinCapture = value;
                // Saved under SubCode 'Option'; SaveOption deletes only that Code/SubCode pair, so
                // the Default bin row survives.
                SaveOption("BinCapture", "Option", (int)lclBinCapture, eYesNo.Yes);
            }
        }
        public void SetBinCapture(string value)
        {
            // Case-sensitive: 'Yes' and 'Ask' give Ask, 'Default' gives UseDefault, 'Single' gives
            // AskOnce and 'Verify' gives Verify. Any other text gives DoNotAsk.
            switch (value)
            {
                case "Yes":
                case "Ask":
                    lclBinCapture = eCapture.Ask;
                    break;
                case "Default":
                    lclBinCapture = eCapture.UseDefault;
                    break;
                case "Single":
                    lclBinCapture = eCapture.AskOnce;
                    break;
                case "Verify":
                    lclBinCapture = eCapture.Verify;
                    break;
                default:
                    lclBinCapture = eCapture.DoNotAsk;
                    break;
            }
            SaveOption("BinCapture", "Option", (int)lclBinCapture, eYesNo.Yes);
        }
        public bool BinsRequired()
        {
            // Reads GlobalInfo.Options rather than this instance. Bins must be enabled in
            // GlobalInfo.Info, and then only Ask, Verify and Track require a bin; UseDefault,
            // AskOnce and DoNotAsk do not.
            if (!GlobalInfo.Info.Bins)
                return false;
            if (GlobalInfo.Options.BinCapture == eCapture.Ask
                || GlobalInfo.Options.BinCapture == eCapture.Verify
                || GlobalInfo.Options.BinCapture == eCapture.Track)
                return true;
            else
                return false;
        }
        public string Bin
        {
            get
            {
                return lclBin;
            }
            set
            {
                lclBin = value;
                // Saved as a string under Code 'BinCapture' and SubCode 'Default', beside the
                // capture mode row.
                SaveOption("BinCapture", "Default", value, eYesNo.Yes);
            }
        }
        public eSerials SerialCapture
        {
            get
            {
                return lclSerialCapture;
            }
            set
            {
                lclSerialCapture = value;
                // Saved as a Permanent number row, the same row SetSerialCapture writes.
                SaveOption("SerialCapture", (int)lclSerialCapture, eYesNo.Yes);
            }
        }
        public void SetSerialCapture(string value)
        {
            // Case-sensitive: 'Single' gives Simple; 'Yes', 'Accept' and 'Validate' give the
            // matching values. Anything else gives No.
            switch (value)
            {
                case "Yes":
                    lclSerialCapture = eSerials.Yes;
                    break;
                case "Single":
                    lclSerialCapture = eSerials.Simple;
                    break;
                case "Accept":
                    lclSerialCapture = eSerials.Accept;
                    break;
                case "Validate":
                    lclSerialCapture = eSerials.Validate;
                    break;
                default:
                    lclSerialCapture = eSerials.No;
                    break;
            }
            SaveOption("SerialCapture", (int)lclSerialCapture, eYesNo.Yes);
        }
        public void SetSort(string value)
        {
            // Case-insensitive, with unknown text giving NotSpecified. The sort is saved and
            // applied at once through SetupSort; null text throws.
            switch (value.ToLower())
            {
                case "bin":
                    lclSort = eSort.Bin;
                    break;
                case "stockcode":
                    lclSort = eSort.StockCode;
                    break;
                case "order":
                    lclSort = eSort.Order;
                    break;
                case "reversebin":
                    lclSort = eSort.ReverseBin;
                    break;
                default:
                    lclSort = eSort.NotSpecified;
                    break;
            }
            SaveOption("Sort", (int)lclSort, eYesNo.Yes);
            SetupSort();
        }
        public bool ConvertUpper
        {
            // Has no setter; it changes only through SetConvertUpper or a loaded row. The same
            // holds for AlphaNumeric.
            get
            {
                return lclConvertUpper;
            }
        }
        public void SetConvertUpper(string value)
        {
            // Only the exact text 'Yes' turns it on; SetBoolean saves the result as Permanent.
            lclConvertUpper = SetBoolean("ConvertUpper", value);
        }
        public bool AlphaNumeric
        {
            get
            {
                return lclAlphaNumeric;
            }
        }
        public void SetAlphaNumeric(string value)
        {
            lclAlphaNumeric = SetBoolean("AlphaNumeric", value);
        }

        public bool PackLabels
        {
            get
            {
                // True only when PrintLabels is on and Labels is Pack or Both. The status setters
                // read this through GlobalInfo.Options.
                if (!lclPrintLabels)
                    return false;
                if (lclLabels == eLabels.eLabelsPack || lclLabels == eLabels.eLabelsBoth)
                    return true;
                return false;
            }
        }
        public bool TareLabels
        {
            get
            {
                // Same rule as PackLabels, for Tare or Both.
                if (!lclPrintLabels)
                    return false;
                if (lclLabels == eLabels.eLabelsTare || lclLabels == eLabels.eLabelsBoth)
                    return true;
                return false;
            }
        }
        public string Labels
        {
            set
            {
                // Write-only and case-insensitive; unknown text, including empty, gives None. The
                // choice is saved as a number.
                switch (value.ToUpper())
                {
                    case "PACK":
                        lclLabels = eLabels.eLabelsPack;
                        break;
                    case "TARE":
                        lclLabels = eLabels.eLabelsTare;
                        break;
                    case "BOTH": 
                        lclLabels = eLabels.eLabelsBoth;
                        break;
                    default: 
                        lclLabels = eLabels.eLabelsNone;
                        break;
                }
                SaveOption("Labels", (int)lclLabels, eYesNo.Yes);
            }
        }
        public bool PrintLabels
        {
            get
            {
                return lclPrintLabels;
            }
            set
            {
                // Master switch over PackLabels and TareLabels; Clear starts it as true.
                lclPrintLabels = value;
                SaveOption("PrintLabels", lclPrintLabels, eYesNo.Yes);
            }
        }
        public ePackFlag PackFlag
        {
            get
            {
                return lclPackFlag;
            }
        }
        public void setPackflag(string vData)
        {
            // Only 'NOIFTARE', in any case, selects NoIfTare; every other text gives None.
            switch (vData.ToUpper())
            {
                case "NOIFTARE": 
                    lclPackFlag = ePackFlag.ePackFlagNoIfTare; 
                    break;
                default: 
                    lclPackFlag = ePackFlag.ePackFlagNone; 
                    break;
            }
            SaveOption("PackFlag", (int)lclPackFlag, eYesNo.Yes);
        }
        public gclsInfo.eShortage Shortage
        {
            get
            {
                return lclShortage;
            }
        }
        public void SetShortage(string value)
        {
            // Only 'CONFIRM', in any case, gives Confirm; every other text allows shortages.
            switch (value.ToUpper())
            {
                case "CONFIRM": 
                    lclShortage = gclsInfo.eShortage.eShortageConfirm; 
                    break;
                default: 
                    lclShortage = gclsInfo.eShortage.eShortageAllow;
                    break;
            }
            SaveOption("Shortage", (int)lclShortage, eYesNo.Yes);
        }
        public gclsInfo.eOverage Overage
        {
            get
            {
                return lclOverage;
            }
            set
            {
                lclOverage = value;
                SaveOption("Overage", (int)lclOverage, eYesNo.Yes);
            }
        }
        public void SetOverage(string value)
        {
            // Goes through the Overage setter, which saves the value; unknown text gives
            // NotAllowed.
            switch (value.ToUpper())
            {
                case "ALLOW":
                    Overage = gclsInfo.eOverage.eOverageAllowed;
                    break;
                case "VERIFY":
                    Overage = gclsInfo.eOverage.eOverageVerify;
                    break;
                case "ALLOWVERIFY":
                    Overage = gclsInfo.eOverage.eOverageAllowVerify;
                    break;
                default:
                    Overage = gclsInfo.eOverage.eOverageNotAllowed;
                    break;
            }
        }
        public int OveragePct
        {
            get
            {
                return lclOveragePct;
            }
            set
            {
                // Stored as given, with no range check.
                lclOveragePct = value;
                SaveOption("OveragePct", lclOveragePct, eYesNo.Yes);
            }
        }

        public eScanInterface ScanInterface
        {
            get
            {
                return lclScanInterface;
            }
        }
        public void SetScanInterface(string value)
        {
            // This parser has no default branch: unrecognised text keeps the current value but
            // still saves it again. 'REFERENCE' gives No, 'INTERFACE' gives Only and 'BOTH' gives
            // Both.
            switch (value.ToUpper())
            {
                case "BOTH":
                    lclScanInterface = eScanInterface.eScanInterfaceBoth;
                    break;
                case "INTERFACE": 
                    lclScanInterface = eScanInterface.eScanInterfaceOnly; 
                    break;
                case "REFERENCE": 
                    lclScanInterface = eScanInterface.eScanInterfaceNo; 
                    break;
            }
            SaveOption("ScanInterface", (int)lclScanInterface, eYesNo.Yes);
        }
        public eYesNo TareScan
        {
            get
            {
                return lclTareScan;
            }
        }
        public void setTareScan(string value)
        {
            // Only 'NO', in any case, turns the requirement off; any other text, including empty,
            // gives Yes.
            switch (value.ToUpper())
            {
                case "NO": 
                    lclTareScan = eYesNo.No; 
                    break;
                default: 
                    lclTareScan = eYesNo.Yes; 
                    break;
            }
            SaveOption("TareScan", (int)lclTareScan, eYesNo.Yes);
        }
        public eYesNo PackScan
        {
            get
            {
                return lclPackScan;
            }
        }
        public void setPackScan(string value)
        {
            // Same rule as setTareScan, for pack scans.
            switch (value.ToUpper())
            {
                case "NO": 
                    lclPackScan = eYesNo.No; 
                    break;
                default: 
                    lclPackScan = eYesNo.Yes; 
                    break;
            }
            SaveOption("PackScan", (int)lclPackScan, eYesNo.Yes);
        }
        public eQtyOptions QtyOnStockScan
        {
            get
            {
                return lclQtyOnStockScan;
            }
            set
            {
                lclQtyOnStockScan = value;
                SaveOption("QtyOnStockScan", (int)lclQtyOnStockScan, eYesNo.Yes);
            }
        }
        public void SetQtyOnStockScan(string value)
        {
            // Parses through SetQtyOption and saves through the QtyOnStockScan setter.
            QtyOnStockScan = SetQtyOption(value);
        }
        public eQtyOptions QtyOnUPCScan
        {
            get
            {
                return lclQtyOnUPCScan;
            }
            set
            {
                lclQtyOnUPCScan = value;
                SaveOption("QtyOnUPCScan", (int)lclQtyOnUPCScan, eYesNo.Yes);
            }
        }
        public void SetQtyOnUPCScan(string value)
        {
            // Parses through SetQtyOption and saves through the QtyOnUPCScan setter.
            QtyOnUPCScan = SetQtyOption(value);
        }
        public eQtyOptions SetQtyOption(string value)
        {
            // A mapping only, with no save. It is case-insensitive, and unrecognised text,
            // including 'one', falls to QtyOne.
            switch (value.ToLower())
            {
                case "ask": return eQtyOptions.QtyAsk;
                case "aum": return eQtyOptions.QtyAUM;
                case "disallow": return eQtyOptions.QtyDisallow;
                case "table": return eQtyOptions.QtyFromTable;
                case "oum": return eQtyOptions.QtyOUM;
                default: return eQtyOptions.QtyOne;
            }
        }
        public eYesNo DefaultQty
        {
            get
            {
                return lclDefaultQty;
            }
        }
        public void SetDefaultQty(string value)
        {
            // Only 'YES', in any case, gives Yes; every other text gives No.
            switch (value.ToUpper())
            {
                case "YES": 
                    lclDefaultQty = eYesNo.Yes; 
                    break;
                default: 
                    lclDefaultQty = eYesNo.No; 
                    break;
            }
            SaveOption("DefaultQty", (int)lclDefaultQty, eYesNo.Yes);
        }
        public bool AutoQtyButton
        {
            get
            {
                return lclAutoQtyBtn;
            }
            set
            {
                lclAutoQtyBtn = value;
                // Saved under the code 'AutoQtyBtn'; ParseInfo also accepts rows named
                // 'AutoQtyButton'.
                SaveOption("AutoQtyBtn", lclAutoQtyBtn, eYesNo.Yes);
            }
        }
        public eSplitUOM SplitUOM
        {
            get
            {
                return lclSplitUOM;
            }
            set
            {
                lclSplitUOM = value;
                SaveOption("SplitUOM", (int)lclSplitUOM, eYesNo.Yes);
            }
        }
        public void SetSplitUOM(string value)
        {
            // Case-insensitive: 'yes' and 'ask' give Yes, 'autoone' gives AutoOne, and anything
            // else gives No.
            switch (value.ToLower())
            {
                case "yes":
                case "ask":
                    lclSplitUOM = eSplitUOM.Yes;
                    break;
                case "autoone":
                    lclSplitUOM = eSplitUOM.AutoOne;
                    break;
                default:
                    lclSplitUOM = eSplitUOM.No;
                    break;
            }
            SaveOption("SplitUOM", (int)lclSplitUOM, eYesNo.Yes);
        }

        public string GetDimensions()
        {
            return GetDimensions(0);
        }

        public string GetDimensions(int PackNum)
        {
            int intPack;

            // A PackNum of 0 means the current pack, read through the CurrentPack getter. So when
            // the pack status is NotUsed, the lookup uses SubCode '999999999'.
            if (PackNum == 0)
                intPack = CurrentPack;
            else
                intPack = PackNum;

            string s = null;
            s = db.ExecuteScalerString("SELECT InfoString FROM Options WHERE ID='" + SqlText(sID) + "' AND Code='Dimensions' AND SubCode='" + intPack + "'");
            // A null result, no row found, becomes an empty string.
            if (s != null)
                return s;
            else
                return string.Empty;
        }

        public void SetDimensions(string value)
        {
            // Stored as non-permanent under the current pack number from the getter, so
            // GetDimensions(0) reads the same row back.
            SaveOption("Dimensions", CurrentPack.ToString(), value, eYesNo.No);
        }

        public void ClearErrors()
        {
            // Removes every error row for this ID, whatever its SubCode.
            db.ExecuteNonQuery("DELETE FROM Options WHERE ID='" + SqlText(sID) + "' AND Code='Error'");
        }

        public void SaveErrors(List<string> Errors)
        {
            // Each message is numbered from '00001' as its SubCode, so ErrorView lists them in
            // order. Older rows are not cleared: saving two errors after three leaves '00003' in
            // place, so call ClearErrors first to replace the whole set.
            for (int i = 0; i < Errors.Count; i++)
            {
                SaveOption("Error", (i + 1).ToString("00000"), db.Fix(Errors[i].ToString()), eYesNo.No);
            }
        }

        public List<string> Errors()
        {
            List<string> ex = new List<string>();
            // Uses the shared dr field and closes it when done; the query has no ORDER BY.
            dr = db.ExecuteReader("SELECT InfoString FROM Options WHERE ID='" + SqlText(sID) + "' AND Code='Error'");
            while (dr.Read())
            {
                ex.Add(dr[0].ToString());
            }
            dr.Close();
            return ex;
        }

        public string ErrorMessage
        {
            get
            {
                string sMsg = string.Empty;
                List<string> ex = Errors();
                // An empty list returns here, before the Substring below, which would fail on a
                // string shorter than two characters.
                if (ex.Count == 0)
                    return string.Empty;

                foreach (string s in ex)
                {
                    sMsg = sMsg + s + GlobalInfo.CrLf;
                }
                // Each message is followed by GlobalInfo.CrLf, and the last two characters of the
                // joined text are cut off.
                return sMsg.Substring(0, sMsg.Length - 2);
            }
        }

        public bool SetBoolean(string Code, string Value)
        {
            bool value;

            // Case-sensitive: only 'Yes' is true. The result is saved as a Permanent InfoBoolean
            // under Code and returned, so callers can keep it in their field.
            switch (Value)
            {
                case "Yes":
                    value = true;
                    break;
                default:
                    value = false;
                    break;
            }
            SaveOption(Code, value, eYesNo.Yes);
            return value;
        }

        public string GetGeneric(int Item)
        {
            // Item is 1-based over the optional prompts in the order they were added. The prompt's
            // Type decides whether the value comes from InfoNumber or InfoString of the 'Generic'
            // row whose SubCode is the prompt code. An Item outside 1 to OptionalCount throws.
            tOptional aTable = OptionalInfo[idxOptional[Item - 1]];
            if (aTable.Type == eCodeType.eCTInteger)
                return Convert.ToString(GetGenericInteger(aTable.Code));
            else
                return GetGenericString(aTable.Code);
        }

        public void SetGeneric(int Item, string value)
        {
            tOptional aTable = OptionalInfo[idxOptional[Item - 1]];
            // Integer prompts need numeric text: Convert.ToInt32 throws on other text and turns
            // null into 0.
            if (aTable.Type == eCodeType.eCTInteger)
                SetGenericInteger(aTable.Code, Convert.ToInt32(value));
            else
                SetGenericString(aTable.Code, value);
        }

        public string GetGenericString(string sCode)
        {
            string s = null;
            // Returns whatever ExecuteScalerString gives, with no empty-string substitution as in
            // GetDimensions.
            s = db.ExecuteScalerString("SELECT InfoString FROM Options WHERE ID='" + SqlText(sID) + "' AND Code='Generic' AND SubCode='" + SqlText(sCode) + "'");
            return s;
        }

        public void SetGenericString(string sCode, string value)
        {
            // A new row made by this short form is not permanent.
            SetGenericString(sCode, value, eYesNo.No);
        }

        public void SetGenericString(string sCode, string value, eYesNo bPerm)
        {
            // Counts the matching rows first. With none, a new row is inserted carrying bPerm;
            // otherwise only InfoString is updated and the stored Permanent flag is kept.
            CmdResponse = db.ExecuteScalerInteger("SELECT COUNT(*) FROM Options WHERE ID='" + SqlText(sID) + "' AND Code='Generic' AND SubCode='" + SqlText(sCode) + "'");
            if (CmdResponse == 0) {
                SaveOption("Generic", sCode, value, bPerm);
            }
            else {
                CmdResponse = db.ExecuteNonQuery("UPDATE Options SET InfoString='" +
                    db.Fix(value) + "' WHERE ID='" + SqlText(sID) + "' AND Code='Generic' AND SubCode='" + SqlText(sCode) + "'");
            }
        }

        public int GetGenericInteger(string sCode)
        {
            int iNum = 0;
            // Reads InfoNumber of the 'Generic' row with this SubCode; the text value on the same
            // row is ignored.
            iNum = db.ExecuteScalerInteger("SELECT InfoNumber FROM Options WHERE ID='" + SqlText(sID) + "' AND Code='Generic' AND SubCode='" + SqlText(sCode) + "'");
            return iNum;
        }

        public void SetGenericInteger(string sCode, int value)
        {
            // Same count-then-insert-or-update scheme as SetGenericString, but for InfoNumber;
            // inserted rows are not permanent.
            CmdResponse = db.ExecuteScalerInteger("SELECT COUNT(*) FROM Options WHERE ID='" + SqlText(sID) + "' AND Code='Generic' AND SubCode='" + SqlText(sCode) + "'");
            if (CmdResponse == 0) {
                SaveOption("Generic", sCode, value);
            }
            else {
                CmdResponse = db.ExecuteNonQuery("UPDATE Options SET InfoNumber=" +
                    value + " WHERE ID='" + SqlText(sID) + "' AND Code='Generic' AND SubCode='" + SqlText(sCode) + "'");
            }
        }

        public int ReadInteger(string Code, string SubCode)
        {
            int i = 0;
            // Rows with a null SubCode match too, so a number saved without a SubCode, for example
            // by Update, is found whatever SubCode is passed.
            i = db.ExecuteScalerInteger("SELECT InfoNumber FROM Options WHERE ID='" + SqlText(sID) + "' AND Code='" + SqlText(Code) + "' AND " +
                "(SubCode is Null or SubCode='" + SqlText(SubCode) + "')");
            return i;
        }

        // Opens generic lookup
        public bool LookUpGeneric()
        {
            // Opens a forward-only walk over all 'Generic' rows of this ID. The first row is read
            // here, so the first NextMatch returns it before moving on. With no rows the reader is
            // closed at once and both flags report nothing to read.
            dr = db.ExecuteReader("SELECT * FROM Options WHERE ID='" + SqlText(sID) + "' AND Code='Generic'");
            // bActive is true if found
            bActive = dr.Read();
            // bEOF is opposite
            bEOF = !(bActive);
            if (bEOF) dr.Close();
            return bActive;
        }
        public string GetOptionString(string sCode)
        {
            string s = null;
            // Options under Code 'Option' are addressed by SubCode; SetOptionString writes the
            // same rows.
            s = db.ExecuteScalerString("SELECT InfoString FROM Options WHERE ID='" + SqlText(sID) + "' AND Code='Option' AND SubCode='" + SqlText(sCode) + "'");
            return s;
        }

        public void SetOptionString(string sCode, string value)
        {
            // Count-then-insert-or-update; new rows are Permanent, while updates change only
            // InfoString.
            CmdResponse = db.ExecuteScalerInteger("SELECT COUNT(*) FROM Options WHERE ID='" + SqlText(sID) + "' AND Code='Option' AND SubCode='" + SqlText(sCode) + "'");
            if (CmdResponse == 0) {
                SaveOption("Option", sCode, value, eYesNo.Yes);
            }
            else {
                CmdResponse = db.ExecuteNonQuery("UPDATE Options SET InfoString='" +
                    db.Fix(value) + "' WHERE ID='" + SqlText(sID) + "' AND Code='Option' AND SubCode='" + SqlText(sCode) + "'");
            }
        }

        public bool OptionMatch(string sCode, string Match)
        {
            // The comparison ignores case. If GetOptionString returns null, the ToLower call
            // throws.
            if (GetOptionString(sCode).ToLower() == Match.ToLower())
                return true;
            return false;
        }

        public bool OptionYes(string sCode)
        {
            // True when the stored option text is 'yes' in any case.
            return OptionMatch(sCode, "yes");
        }

        // Move to next record of lookup
        public void NextMatch(ref string SubCode, ref string iString)
        {
            // Look if active
            if (bEOF) return;
            // Column 2 is SubCode and column 6 is InfoString, in the column order CreateTable
            // defines, and a null InfoString gives empty text. Because the next row is read right
            // after, EOF turns true as soon as the last row has been returned. Once EOF is true,
            // the ref arguments are left as they were.
            iString = string.Empty;
            // Get sub-code and info
            SubCode = dr[2].ToString();
            if (!dr.IsDBNull(6)) iString = dr[6].ToString();
            // Move to next record
            bEOF = !(dr.Read());
        }
        // EOF routine
        public bool EOF()
        {
            // Get EOF
            return bEOF;
        }
        // Active routine
        public bool Active()
        {
            // Get current state of active
            return bActive;
        }
        // Close lookup
        public void CloseLookup()
        {
            // Close reader if still active
            if (bActive) dr.Close();
            // Reset variables
            bActive = false;
            // The reader is closed only when LookUpGeneric found rows, since it closes the reader
            // itself when there are none; afterwards EOF stays true until the next LookUpGeneric.
            bEOF = true;
        }
        public void Update(string sCode, int iNumber)
        {
            // A row inserted through this short form is not permanent.
            Update(sCode, iNumber, eYesNo.No);
        }
        public void Update(string sCode, int iNumber, eYesNo tPermanent)
        {
            // Counts rows by Code alone, ignoring SubCode. With none, it inserts through
            // SaveOption; otherwise it overwrites InfoNumber on every row with that Code and keeps
            // their Permanent flag.
            CmdResponse = db.ExecuteScalerInteger("SELECT COUNT(*) FROM Options WHERE ID='" + SqlText(sID) + "' AND Code='" + SqlText(sCode) + "'");
            // If no rows, insert
            if (CmdResponse == 0)
                SaveOption(sCode, iNumber, tPermanent);
            else
                CmdResponse = db.ExecuteNonQuery("UPDATE Options SET InfoNumber=" + iNumber +
                    " WHERE ID='" + SqlText(sID) + "' AND Code='" + SqlText(sCode) + "'");
        }

        // Save option routine (inserts)
        public bool SaveOption(string Code, int iNumber)
        {
            // A row inserted through this short form is not permanent.
            return SaveOption(Code, iNumber, eYesNo.No);
        }
        /// <summary>
        /// Replaces by deleting: every row with this Code for the ID is removed, whatever its
        /// SubCode, and then one row is inserted. The result is true only when the insert reports
        /// one row.
        /// </summary>
        public bool SaveOption(string Code, int iNumber, eYesNo tPermanent)
        {
            // Delete option if already exists
            Delete(Code);
            // Create insert statement
            string iText = "INSERT INTO Options (ID, Code, Permanent, InfoNumber) values ('" + SqlText(sID) + "', '" + SqlText(Code) +
                "', " + (int)tPermanent + ", " + iNumber + ")";
            // Execute
            return ExecuteNonQuery(iText);
        }
        // Save option routine (inserts)
        public bool SaveOption(string Code, bool iBoolean)
        {
            return SaveOption(Code, iBoolean, eYesNo.No);
        }
        /// <summary>
        /// Stores the flag as 1 or 0 in InfoBoolean. The key comes from the ID property, which
        /// returns the same sID field.
        /// </summary>
        public bool SaveOption(string Code, bool iBoolean, eYesNo tPermanent)
        {
            // Delete option if already exists
            Delete(Code);
            // Create insert statement
            string iText = "INSERT INTO Options (ID, Code, Permanent, InfoBoolean) values ('" + SqlText(ID) + "', '" + SqlText(Code) + "', "
                    + (int)tPermanent + ", " + ((iBoolean) ? 1 : 0) + ")";
            // Execute
            return ExecuteNonQuery(iText);
        }
        // Save option routine (inserts)
        public bool SaveOption(string Code, string SubCode, int iNumber)
        {
            return SaveOption(Code, SubCode, iNumber, eYesNo.No);
        }
        /// <summary>
        /// Deletes only the row with the same Code and SubCode, so several SubCodes can sit under
        /// one Code, as BinCapture's Option and Default rows do.
        /// </summary>
        public bool SaveOption(string Code, string SubCode, int iNumber, eYesNo tPermanent)
        {
            // Delete option if already exists
            Delete(Code, SubCode);
            // Create insert statement
            string iText = "INSERT INTO Options (ID, Code, SubCode, Permanent, InfoNumber) values ('" + SqlText(sID) +
                "', '" + SqlText(Code) + "', '" + SqlText(SubCode) + "', " + (int)tPermanent + ", " + iNumber + ")";
            // Execute
            return ExecuteNonQuery(iText);
        }
        // Save option routine (inserts)
        public bool SaveOption(string Code, string iString)
        {
            return SaveOption(Code, iString, eYesNo.No);
        }
        /// <summary>
        /// The text goes through db.Fix before being placed between quotes; the other columns of
        /// the new row stay null.
        /// </summary>
        public bool SaveOption(string Code, string iString, eYesNo tPermanent)
        {
            // Delete option if already exists
            Delete(Code);
            // Create insert statement
            string iText = "INSERT INTO Options (ID, Code, Permanent, InfoString) values ('" + SqlText(sID) + "', '" + SqlText(Code) + "', "
                + (int)tPermanent + ", '" + db.Fix(iString) + "')";
            // Execute
            return ExecuteNonQuery(iText);
        }
        // Save option routine (inserts)
        public bool SaveOption(string Code, string SubCode, string iString)
        {
            return SaveOption(Code, SubCode, iString, eYesNo.No);
        }
        /// <summary>
        /// Replaces only the matching Code/SubCode row, so the numbered rows that SaveErrors writes
        /// under 'Error' stay separate.
        /// </summary>
        public bool SaveOption(string Code, string SubCode, string iString, eYesNo tPermanent)
        {
            // Delete option if already exists
            Delete(Code, SubCode);
            // Create insert statement
            string iText = "INSERT INTO Options (ID, Code, SubCode, Permanent, InfoString) values ('" + SqlText(sID) + "', '"
                + SqlText(Code) + "', '" + SqlText(SubCode) + "', " + (int)tPermanent + ", '" + db.Fix(iString) + "')";
            // Execute
            return ExecuteNonQuery(iText);
        }
        // Read sub code routine
        public string ReadSubCode(string Code, string Info)
        {
            // A reverse lookup: finds the SubCode of a row from its Code and exact InfoString.
            string s = "SELECT SubCode FROM Options WHERE ID='" + SqlText(sID) + "' AND Code='" + SqlText(Code) + "' AND InfoString='" + SqlText(Info) + "'";
            return db.ExecuteScalerString(s);
        }
        // Read option routine
        public string ReadOption(string Code, string SubCode)
        {
            // The SubCode must match exactly; unlike ReadInteger, a row with a null SubCode is not
            // matched.
            string s = "SELECT InfoString FROM Options WHERE ID='" + SqlText(sID) + "' AND Code='" + SqlText(Code) + "' AND SubCode='" + SqlText(SubCode) + "'";
            return db.ExecuteScalerString(s);
        }
        // Delete Routine
        private bool Delete(string Code, string SubCode)
        {
            // SaveOption ignores this result. Because ExecuteNonQuery returns true only for
            // exactly one affected row, this returns false when no matching row existed.
            string iText = "DELETE FROM Options Where ID='" + SqlText(sID) + "' AND Code='" + SqlText(Code) + "' AND SubCode='" + SqlText(SubCode) + "'";
            return ExecuteNonQuery(iText);
        }
        private bool Delete(string Code)
        {
            // Removes all rows with this Code for the ID, whatever their SubCode.
            string iText = "DELETE FROM Options Where ID='" + SqlText(sID) + "' AND Code='" + SqlText(Code) + "'";
            return ExecuteNonQuery(iText);
        }
        /// <summary>
        /// Sets the column order ID, Code, SubCode, Permanent, InfoBoolean, InfoNumber, InfoString,
        /// which ParseInfo and NextMatch read by position. ID, Code and SubCode hold up to 20
        /// characters and InfoString up to 200. The index is attempted only when the first command
        /// returns true.
        /// </summary>
        public bool CreateTable()
        {
            // Create Options Table
            string cText = "CREATE TABLE Options (ID nvarchar (20), Code nvarchar(20), SubCode nvarchar(20), Permanent Bit, InfoBoolean bit, InfoNumber int, InfoString nvarchar (200))";
            if (!ExecuteNonQuery(cText))
                return false;
            // Create Index
            cText = "CREATE INDEX IdxOption ON Options (ID, Code)";
            return ExecuteNonQuery(cText);
        }
        public bool ClearTable()
        {
            // Deletes the rows of every ID, not only sID.
            string s = "DELETE FROM Options";
            return Convert.ToBoolean(ExecuteNonQuery(s));
        }
        /// <summary>
        /// Resets memory only and leaves the table untouched. Defaults for lots, bins, serials,
        /// shortage, overage and the tare/pack statuses come from GlobalInfo.Info.
        /// </summary>
        public void Clear()
        {
            // Clear out values of options
            sID = GlobalInfo.Status.ID;
            sSplit = string.Empty;
            sSplitUpdate = string.Empty;
            sLevelCode = string.Empty;
            lclLotCapture = (GlobalInfo.Info.Lots) ? eLots.Yes : eLots.No;
            lclBinCapture = (GlobalInfo.Info.Bins) ? eCapture.Ask : eCapture.DoNotAsk;
            lclBin = string.Empty;
            lclSerialCapture = (GlobalInfo.Info.Serials) ? eSerials.Yes : eSerials.No;
            lclSort = eSort.NotSpecified;
            lclConvertUpper = true;
            lclAlphaNumeric = true;
            lclShowBin = false;
            lclEdit = true;
            lclLabels = eLabels.eLabelsNone;
            lclPrintLabels = true;
            lclPackFlag = ePackFlag.ePackFlagNone;
            lclShortage = GlobalInfo.Info.Shortage;
            lclOverage = GlobalInfo.Info.Overage;
            lclOveragePct = GlobalInfo.Info.OveragePct;
            lclScanInterface = clsOptions.eScanInterface.eScanInterfaceNo;
            lclTareScan = eYesNo.Yes;
            lclPackScan = eYesNo.Yes;
            lclQtyOnStockScan = eQtyOptions.QtyAsk;
            lclQtyOnUPCScan = eQtyOptions.QtyAsk;
            lclDefaultQty = eYesNo.No;
            lclAutoQtyBtn = false;
            lclLastCode = string.Empty;
            lclStockCheck = true;

            // Reset counters
            iCurrentPack = 0;
            iCurrentTare = 0;
            iHighestPack = 0;
            iHighestTare = 0;
            // Each status starts Closed when its detail is enabled and NotUsed otherwise, in which
            // case CurrentTare and CurrentPack report their placeholder numbers.
            iPackStatus = (GlobalInfo.Info.PackDetail) ? eStatus.eStatusClosed : eStatus.eStatusNotUsed;
            iTareStatus = (GlobalInfo.Info.TareDetail) ? eStatus.eStatusClosed : eStatus.eStatusNotUsed;
            // Emptied so that Read rebuilds the prompts from the stored 'Optional' rows.
            OptionalInfo.Clear();
            idxOptional.Clear();
        }
        // Read Options from database
        public void Read()
        {
            // Clear out everything first
            Clear();
            // Open lookup
            rs = db.ExecuteResultSet("SELECT * FROM Options WHERE ID = '" + SqlText(sID) + "'");
            // Rows apply in the order the result set returns them; a later row with the same code
            // overwrites an earlier one.
            bool bDone = false;
            // Run through lookup
            if (rs.HasRows)
            {
                // ReadFirst moves to the first row. Each loop step parses the current row and then
                // advances, and DoEvents lets the UI process messages during long loads.
                bDone = rs.ReadFirst();
                while (bDone)
                {
                    Application.DoEvents();
                    ParseInfo();
                    bDone = rs.Read();
                }
            }
            // Setup other structures that are built by options
            SetupSort();
        }
        /// <summary>
        /// After the reset, each choice clears the sort and sets a primary key (0) and a secondary
        /// key (1) on GlobalInfo.Items. For example, Bin sorts by bin and then stock code.
        /// NotSpecified keeps only the ResetSort state.
        /// </summary>
        public void SetupSort()
        {
            // First, reset sorts
            GlobalInfo.Items.ResetSort();

            // Sort structure based on options
            switch (lclSort)
            {
                case eSort.Order:
                    GlobalInfo.Items.ClearSort();
                    GlobalInfo.Items.InfoSort = 0;
                    GlobalInfo.Items.ItemSort = 1;
                    break;
                case eSort.StockCode:
                    GlobalInfo.Items.ClearSort();
                    GlobalInfo.Items.StockCodeSort = 0;
                    GlobalInfo.Items.InfoSort = 1;
                    break;
                case eSort.Bin:
                    GlobalInfo.Items.ClearSort();
                    GlobalInfo.Items.BinSort = 0;
                    GlobalInfo.Items.StockCodeSort = 1;
                    break;
                case eSort.ReverseBin:
                    GlobalInfo.Items.ClearSort();
                    GlobalInfo.Items.ReverseBinSort = 0;
                    GlobalInfo.Items.StockCodeSort = 1;
                    break;
            }
        }
        // Parse option routine
        private void ParseInfo()
        {
            // These defaults stand whenever the matching column is null: empty text, false or 0.
            string C1 = string.Empty;
            string C2 = string.Empty;
            bool B1 = false;
            int I1 = 0;
            string S1 = string.Empty;

            // Parse the options lookup
            C1 = rs[1].ToString();
            
            // Columns are read by position: 1 Code, 2 SubCode, 4 InfoBoolean, 5 InfoNumber, 6
            // InfoString. A row saved with only InfoNumber therefore parses with B1 false and S1
            // empty.
            if (!rs.IsDBNull(2))
                C2 = rs[2].ToString();

            if (!rs.IsDBNull(4))
                B1 = Convert.ToBoolean((rs[4]));

            if (!rs.IsDBNull(5))
                I1 = Convert.ToInt32(rs[5]);
            
            if (!rs.IsDBNull(6))
                S1 = rs[6].ToString();

            // Codes not listed here, such as Error, Generic, Dimensions, Comment, Option and
            // Extra, are skipped.
            switch (C1)
            {
                case "Split":
                    sSplit = S1;
                    break;
                case "SplitUpdate":
                    sSplitUpdate = S1;
                    break;
                case "LevelCode":
                    sLevelCode = S1;
                    break;
                case "SplitUOM":
                    lclSplitUOM = (eSplitUOM)I1;
                    break;
                case "LotCapture":
                    lclLotCapture = (eLots)I1;
                    break;
                // Both BinCapture rows share one Code, and the SubCode decides which field they
                // fill.
                case "BinCapture":
                    switch (C2)
                    {
                        case "Option":
                            lclBinCapture = (eCapture)I1;
                            break;
                        case "Default":
                            lclBin = S1;
                            break;
                    }
                    break;
                case "SerialCapture":
                    lclSerialCapture = (eSerials)I1;
                    break;
                case "Sort":
                    lclSort = (eSort)I1;
                    break;
                case "ConvertUpper":
                    lclConvertUpper = B1;
                    break;
                case "AlphaNumeric":
                    lclAlphaNumeric = B1;
                    break;
                case "ShowBin":
                    lclShowBin = B1;
                    break;
                case "Edit":
                    lclEdit = B1;
                    break;
                case "Labels":
                    lclLabels = (eLabels)I1;
                    break;
                case "PrintLabels":
                    lclPrintLabels = B1;
                    break;
                case "PackFlag":
                    lclPackFlag = (ePackFlag)I1;
                    break;
                case "Shortage":
                    lclShortage = (gclsInfo.eShortage)I1;
                    break;
                case "Overage":
                    lclOverage = (gclsInfo.eOverage)I1;
                    break;
                case "OveragePct":
                    lclOveragePct = I1;
                    break;
                case "TareScan":
                    lclTareScan = (eYesNo)I1;
                    break;
                case "PackScan":
                    lclPackScan = (eYesNo)I1;
                    break;
                case "CurrentPack":
                    iCurrentPack = I1;
                    break;
                case "CurrentTare":
                    iCurrentTare = I1;
                    break;
                case "HighestPack":
                    iHighestPack = I1;
                    break;
                case "HighestTare":
                    iHighestTare = I1;
                    break;
                case "PackStatus":
                    iPackStatus = (eStatus)I1;
                    break;
                case "TareStatus":
                    iTareStatus = (eStatus)I1;
                    break;
                // Skipping known codes avoids the exception Dictionary.Add throws on a duplicate
                // key. Save is false, so loading does not write the row again.
                case "Optional":
                    // If already in structure, don't add it
                    if (OptionalInfo.ContainsKey(C2)) break;
                    AddOptional(C2, (eCodeType)I1, S1, B1, false);
                    break;
                case "QtyOnStockScan":
                    lclQtyOnStockScan = (eQtyOptions)I1;
                    break;
                case "QtyOnUPCScan":
                    lclQtyOnUPCScan = (eQtyOptions)I1;
                    break;
                case "DefaultQty":
                    lclDefaultQty = (eYesNo)I1;
                    break;
                // Both spellings are accepted; the AutoQtyButton setter writes 'AutoQtyBtn'.
                case "AutoQtyButton":
                case "AutoQtyBtn":
                    lclAutoQtyBtn = B1;
                    break;
                case "LastCode":
                    lclLastCode = S1;
                    break;
                // Assigns through the StockCheck property, which also saves the value back to the
                // table as Permanent.
                case "StockCheck":
                    StockCheck = B1;
                    break;
                case "ScanInterface":
                    lclScanInterface = (eScanInterface)I1;
                    break;
            }
        }
        /// <summary>
        /// Exports the rows whose ID is GlobalInfo.Status.Current converted to text, not the rows
        /// for sID.
        /// </summary>
        public void ToXML(gclsXML XML)
        {
            // Writes the current options to XML
            db.ToXML(XML, "Options", "SELECT * FROM Options WHERE ID='" + SqlText(Convert.ToString(GlobalInfo.Status.Current)) + "'");
        }
        // Downloads database from XML node
        public bool FromXML(System.Xml.XmlNode Node)
        {
            // Builds one INSERT from the attributes of a node; ID and Code are already in the
            // column list, so both attributes must be present.
            string cText = "INSERT INTO Options (ID, Code";
            string vText = ") values (";

            // Loop through attributes of node
            System.Xml.XmlAttribute N;
            foreach (System.Xml.XmlAttribute A in Node.Attributes)
            {
                N = A;
                switch (N.Name)
                {
                    // ID adds no leading comma and every other attribute adds one, so the ID
                    // attribute must come before all the others for the values to line up with the
                    // columns.
                    case "ID":
                        vText = vText + "'" + db.Fix(N.InnerText) + "'";
                        break;
                    case "Code":
                        vText = vText + ", '" + db.Fix(N.InnerText) + "'";
                        break;
                    case "SubCode":
                        cText = cText + ", " + N.Name;
                        vText = vText + ", '" + db.Fix(N.InnerText) + "'";
                        break;
                    case "Permanent":
                        cText = cText + ", " + N.Name;
                        // Only the exact text 'True' becomes 1; anything else becomes 0.
                        vText = vText + ", " + ((N.InnerText == "True") ? 1 : 0);
                        break;
                    case "InfoBoolean":
                        cText = cText + ", " + N.Name;
                        vText = vText + ", " + ((N.InnerText == "True") ? 1 : 0);
                        break;
                    case "InfoString":
                        cText = cText + ", " + N.Name;
                        vText = vText + ", '" + db.Fix(N.InnerText) + "'";
                        break;
                    default:
                        // Any other attribute becomes a bracketed column name with ']' doubled and
                        // a quoted value. For example, ID='A' Code='Sort' InfoNumber='2' gives
                        // INSERT INTO Options (ID, Code, [InfoNumber]) values ('A', 'Sort', '2').
                        cText = cText + ", [" + N.Name.Replace("]", "]]") + "]";
                        vText = vText + ", '" + db.Fix(N.InnerText) + "'";
                        break;
                }
            }
            // Put together insert statement
            cText = cText + vText + ")";
            // Insert into database
            return ExecuteNonQuery(cText);
        }

        public void AddOptional(string Code, eCodeType Type, string Prompt, bool Required)
        {
            // Adds the prompt to memory only; nothing is written to the table.
            AddOptional(Code, Type, Prompt, Required, false);
        }
        public void AddOptional(string Code, eCodeType Type, string Prompt, bool Required, bool Save)
        {
            tOptional aTable;
            aTable = new tOptional();
            aTable.Code = Code;
            aTable.Type = Type;
            aTable.Prompt = Prompt;
            aTable.Required = Required;
            // Dictionary.Add throws on a duplicate Code, which keeps one entry per code;
            // idxOptional receives the same code so the positions stay in step.
            OptionalInfo.Add(Code, aTable);
            idxOptional.Add(Code);

            if (Save)
            {
                // The row layout matches what ParseInfo reads back for 'Optional': SubCode is the
                // code, InfoBoolean is Required, InfoNumber is Type and InfoString is Prompt, with
                // Permanent set to 1. No existing row is deleted first.
                string sText = "INSERT INTO Options (ID, Code, SubCode, Permanent, InfoBoolean, InfoNumber, InfoString) values ('" + SqlText(sID) + "', 'Optional', '" + SqlText(Code) + "', 1, ";
                sText = sText + ((Required) ? 1 : 0) + ", " + (int)Type + ", '" + db.Fix(Prompt) + "')";
                ExecuteNonQuery(sText);
            }
        }
        public int OptionalCount
        {
            get
            {
                // The highest valid index for GetGeneric, SetGeneric and OptionalItem.
                return OptionalInfo.Count;
            }
        }

        public tOptional OptionalItem(int num)
        {
            // The index is 1-based; because tOptional is a struct, the caller receives a copy, so
            // changing it leaves the stored entry as it was.
            return OptionalInfo[idxOptional[num - 1]];
        }
        public string View
        {
            get
            {
                // Name of the last view loaded; the style methods use it as their MappingName.
                return sView;
            }
        }

        public DataTable ErrorView(string tmpID)
        {
            // Setup lookup for errors
            sView = "Error";
            // Uses the given tmpID rather than sID. sView is set before SetView because it names
            // the DataTable, and ORDER BY SubCode keeps the numbering from SaveErrors.
            string Qtext = "SELECT InfoString FROM Options WHERE ID='" + SqlText(tmpID) + "' AND Code='Error' ORDER BY SubCode";
            return SetView(Qtext);
        }
        public DataTable ExtraView(string tmpID)
        {
            // Setup show extra information as View
            sView = "Extra";
            // Lists the SubCode values of the 'Extra' rows for tmpID, in text order.
            string Qtext = "SELECT SubCode FROM Options WHERE ID='" + SqlText(tmpID) + "' AND Code='Extra' ORDER BY SubCode";
            return SetView(Qtext);
        }
        public DataTable CommentView(string ID, int Line)
        {
            return CommentView(ID, Line, 0);
        }
        public DataTable CommentView(string ID, int Line, int AlternateLine)
        {
            // Setup lookup for comments
            System.Diagnostics.Debug.WriteLine("CommentView");
            sView = "Comments";
            string a, b, Qtext;
            a = (Line + 10000).ToString().Substring(1);
            b = a + "9999";
            a = a + "0000";
            Qtext = "SELECT InfoString FROM Options WHERE ID='" + SqlText(ID) + "' AND Code='Comment'";
            Qtext = Qtext + " and ((SubCode > '" + a + "' and SubCode < '" + b + "')";
            if (AlternateLine > 0)
            {
                // An AlternateLine above 0 adds a second range, built the same way and joined with
                // OR.
                a = (AlternateLine + 10000).ToString().Substring(1);
                b = a + "9999";
                a = a + "0000";
                Qtext = Qtext + " or (SubCode > '" + a + "' and SubCode < '" + b + "')";
            }

            Qtext = Qtext + ") ORDER BY SubCode";
            return SetView(Qtext);
        }
        private DataTable SetView(string vText)
        {
            // Create dataset/adapter
            if (!bView || vText != sViewText)
            {
                // The adapter is reused while the query text stays the same and rebuilt otherwise.
                // Each call fills a new DataSet under the table name in sView, so the returned
                // table holds the rows as they are now.
                daView = new SqlCeDataAdapter(vText,db.Connection);
                bView = true;
                sViewText = vText;
            }

            // Clear out dataset
            dsView = new DataSet();

            // Fill out table
            daView.Fill(dsView,sView);

            // Return table
            return dsView.Tables[sView];
        }
        public DataGridTableStyle ErrorStyle(Font f, DataGrid c)
        {
            DataGridTableStyle tblReport = new DataGridTableStyle();
            // The mapping comes from sView, so the style binds only when it is called after
            // ErrorView; the column is twice the width of the grid.
            tblReport.MappingName = sView;

            DataGridColumnStyle o1 = null;
            o1 = new DataGridTextBoxColumn();
            o1.MappingName = "InfoString";
            o1.Width = c.Width * 2;
            o1.HeaderText = "  " + GlobalInfo.Translation.Translate("Error Message");
            tblReport.GridColumnStyles.Add(o1);

            return tblReport;
        }
        public DataGridTableStyle CommentStyle(Font f, DataGrid c)
        {
            DataGridTableStyle tblReport = new DataGridTableStyle();
            // The mapping comes from sView, so call this after CommentView; the InfoString column
            // is twice the grid width.
            tblReport.MappingName = sView;

            DataGridColumnStyle o1 = null;
            o1 = new DataGridTextBoxColumn();
            o1.MappingName = "InfoString";
            o1.Width = c.Width * 2;
            o1.HeaderText = "  " + GlobalInfo.Translation.Translate("Comments");
            tblReport.GridColumnStyles.Add(o1);

            return tblReport;
        }
        public DataGridTableStyle ExtraStyle(Font f, DataGrid c)
        {
            DataGridTableStyle tblReport = new DataGridTableStyle();
            // Binds the SubCode column from ExtraView, a little narrower than the grid, with its
            // header from GlobalInfo.gblInfoName.
            tblReport.MappingName = sView;

            DataGridColumnStyle o1 = null;
            o1 = new DataGridTextBoxColumn();
            o1.MappingName = "SubCode";
            o1.Width = c.Width - 5;
            o1.HeaderText = "  " + GlobalInfo.gblInfoName;
            tblReport.GridColumnStyles.Add(o1);

            return tblReport;
        }
        // Private section
        private string SqlText(string value)
        { // Escape a value for use inside a quoted SQL literal
            // Null passes through unchanged, and concatenating null into a query adds no
            // characters, which gives ''.
            return (value == null) ? value : db.Fix(value);
        }
        private bool ExecuteNonQuery(string cText)
        { // Execute non query command
            // On a database exception the count is forced to 0 and the error is shown under the
            // 'Options' caption. The result is true only when exactly one row was affected, so
            // deletes of zero or several rows return false.
            CmdResponse = db.ExecuteNonQuery(cText);
            if (db.Exception)
            {
                CmdResponse = 0;
                db.DisplayError("Options");
            }
            return (CmdResponse == 1);
        }
    }
}
