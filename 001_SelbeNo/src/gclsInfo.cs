/*
 * Keeps the handheld's settings as rows in a local table and in an in-memory dictionary that
 * mirrors it, and turns them into typed values for the screens. Read loads every row into the
 * dictionary and derives the current program's cached values. Every save goes through Store, which
 * updates the dictionary first and then replaces the table row, so reads see the new value at once
 * even when the database write fails and is only logged. Lookups try the row of the requested
 * program and then fall back to the eUniversal row. The same rows also build the menu from the
 * Modules list, set up GlobalInfo's back end client from the connection values, check function
 * passwords and drive how scans are split. The table must exist before Read, so the constructor
 * creates it first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace SelbeNo
{
    /// <summary>
    /// The handheld's settings. Every setting is a row of the Info table in the info database,
    /// keyed by Code, SubCode and Program, holding its value in InfoString (and, for numbers and
    /// flags, also in InfoNumber and InfoBoolean). The rows come from the server's settings
    /// (EDISCP, gmdlSettings), the employee reply (EDISCE) and the connection screens. Rows saved as
    /// Permanent survive ClearTable(true), which runs before a new set of server settings is
    /// applied. Read loads the rows into memory and the settings of the current program into the
    /// typed properties.
    /// </summary>
    public class gclsInfo
    {
        #region Enums

        /// <summary>
        /// The programs (menu codes). The value is the code the server sends in Modules; names that
        /// the screens, the run loop and the settings use for the same program share one value.
        /// 6 is the whole warehouse transfer module and 23 to 26 are kept free for its parts
        /// (see clsFrmWarehouse). Custom forms are 1000 and up.
        /// </summary>
        public enum eProgram
        {
            /// <summary>
            /// Rows read with a null Program column load under this value, and every setter without
            /// a program argument saves under it, so it holds the device-wide settings.
            /// </summary>
            eUnknown = 0,
            /// <summary>
            /// An alias shares its value, so a row saved under either name lands on the same
            /// Program key; ProgramCaption builds a menu caption from one name only.
            /// </summary>
            eAdjustments = 1, eAdjust = eAdjustments,
            eBackflush = 2, eBackFlush = eBackflush, eBackFlushing = eBackflush,
            eBinTransfer = 3, eBinTransfers = eBinTransfer,
            eIssues = 4, eJobIssues = eIssues,
            eJobReceipt = 5, eJobReceipts = eJobReceipt,
            eWarehouse = 6, eWarehouses = eWarehouse, eWhseTransfers = eWarehouse,
            eMove = 7,
            eOperations = 8,
            eOutfield = 9,
            eReceipt = 10, eReceiving = eReceipt, ePurchasing = eReceipt,
            eStockTake = 11,
            eTransfer = 12,
            eClock = 13, eLineTest = eClock,
            eObservation = 14,
            eTickets = 15, eJobAllocations = eTickets,
            eDirectReceipt = 16, eDirectReceiving = eDirectReceipt,
            eStockChange = 17, eStockCodeChange = eStockChange,
            eWIPReceipt = 18, eGITIn = eWIPReceipt, eGITTransferIn = eWIPReceipt,
            eDirectStockTake = 19,
            eLabels = 20,
            eRequisitions = 21, eDirectRequisitions = eRequisitions, eIndirectRequisitions = eRequisitions,
            eKitIssues = 22,
            eRestart = 27,
            eLPLabel = 28, eLPLabels = eLPLabel,
            eLPJobReceipt = 29, eJobReceiptsLP = eLPJobReceipt,
            eLPJobIssues = 30, eJobIssuesLP = eLPJobIssues,
            eLPBinTransfer = 31, eLPBinTransfers = eLPBinTransfer, eBinTransferLP = eLPBinTransfer,
            eLPWhseTransfer = 32, eLPWhseTransfers = eLPWhseTransfer, eWhseTransferLP = eLPWhseTransfer,
            eLPPOReceipt = 33,
            eLPAdd = 34,
            eLPAddPlate = 35,
            eLPAddStock = 36,
            eLPDelPlate = 37,
            eLPDelStock = 38,
            eLPUpdate = 39, eLPUpdatePlate = eLPUpdate, eLPUpdateLot = eLPUpdate,
            eLPAcceptance = 40,
            eLPBuildKit = 41, eFillKanban = eLPBuildKit,
            eSOTransfer = 42, eSOTransfers = eSOTransfer, eSOTransfersLP = eSOTransfer,
            eSOAllocations = 43, eSOAllocationsLP = eSOAllocations,
            eLPAdjustments = 44,
            eLPStockTakeBinSummary = 45, eLPStockTake = eLPStockTakeBinSummary, eLPCount = eLPStockTakeBinSummary,
            eLPSplit = 46,
            eLPVerify = 47, eLPVerification = eLPVerify,
            eLPInterCompany = 48,
            eLPClockOn = 49,
            eLPStockTransfer = 50, eLPTransferStock = eLPStockTransfer,
            eLPCheck = 51, eLPCheckStock = eLPCheck,
            eLPMerge = 52, eLPMergeHUs = eLPMerge,
            eShipmentLoading = 53, eShipLoading = eShipmentLoading, eShippingLoading = eShipmentLoading,
            eShipmentRelease = 54, eShipRelease = eShipmentRelease, eShippingRelease = eShipmentRelease,
            eDocuments = 55, eLPIssuingDocument = eDocuments,
            eLPJobIssuesNegative = 56, eLPNegJobIssues = eLPJobIssuesNegative,
            eInspectionReceiptPO = 57,
            eInspectionReceiptWIP = 58,
            eLPFinishing = 59,
            eLPHoldOn = 60, eStockHoldOn = eLPHoldOn,
            eLPHoldOff = 61, eStockHoldOff = eLPHoldOff,
            eExpenses = 62,
            ePhysicals = 63,
            eReceipts = 64,
            eLPJobReceiptByLP = 65, eJobReceiptsBYLP = eLPJobReceiptByLP,
            eLPPOReceiptByLP = 66, ePOReceiptBYLP = eLPPOReceiptByLP,
            eLPStatusChange = 67, LPStockStatusChange = eLPStatusChange,
            eLPStockTakeByLP = 68,
            eJobReservations = 69,
            eLPReceiptFromInspection = 70, eLPStockCountII = eLPReceiptFromInspection,
            eLPWhseTransferSummaryByLP = 71,
            eDirectCycleCounting = 72, eCycleCounting = eDirectCycleCounting, eInvAdjCycle = eDirectCycleCounting,
            eCustomLPSummary = 73,
            ePickByOrder = 74, ePickByPO = 75, ePickByBin = 76, ePickByContainer = 77,
            ePickByPallet = 78, ePickByPalletA4 = 79,
            eLogs = 80, ePrintLabels = 81, eReconfigure = 82, ePickByHULP = 83,
            eLPUpdateHU = 84, eLPUpdateAdd = 85, eLPStockCount = 86, ePickLP = 87, eLPCouple = 88,
            eStockTransferIn = 89, ePrintBins = 90, eRenamePlate = 91, eRenameStock = 92,
            eShippingLoading2 = 93, eProductionExtract = 94, PowerScanSync = 95,
            eShipping = 96, ePicking = eShipping, ePackShip = eShipping, ePickingBySO = eShipping,
            eVerify = 97,
            eWavePicking = 98, ePickingWave = eWavePicking, eWavePick = eWavePicking,
            eLCTVerification = 99,
            eReplenishment = 100,
            eVMI = 101,
            ePickToLP = 102,
            eBulkJobIssues = 103,
            /// <summary>
            /// Find falls back to rows saved under this program whenever the requested program has
            /// no row of its own; CleanTables reads CleanInterval straight from it.
            /// </summary>
            eUniversal = 104,
            eMenu = 105,
            eNotAssigned = 106,
            eStagedBinTransfers = 107,
            eInventoryMovements = 108,
            eSimpleIssues = 109,
            eLikeLocationTransfer = 110,
            ePutAccay = 111,
            ePutWip = 112,
            ePutJobComponents = 113,
            eMakeToStock = 114,
            eCmtToLot = 115,
            eWaveStd = 116,
            /// <summary>
            /// SetModuleList accepts any code from 1000 up without checking it against this enum
            /// and stores the code minus 1000 as CustomCode, so 1000 gives CustomCode 0 and 1003
            /// gives 3.
            /// </summary>
            eCustom1 = 1000
        }

        /// <summary>
        /// Returned by IsRequired, which maps the setting's text onto these three levels; Required
        /// is an alias, so either name compares equal.
        /// </summary>
        public enum eRequired { IsNotRequested, IsOptional, IsRequired, Required = IsRequired }
        /// <summary>
        /// Most enums below are read through ToEnum, which matches the stored text to member names
        /// ignoring case and spaces and retries with an e prefix, so renaming a member changes
        /// which text it accepts; "Stock Code" and "StockCode" both give eStockCode.
        /// </summary>
        public enum eFirstScan { eDefault, eNot, eStockCode, eBin, eLot, eSerial, ePlate }
        public enum eYesNo { No, Yes }
        /// <summary>
        /// GetKey casts the stored InfoNumber to this enum, so Alpha must stay 0 and Numeric 1 for
        /// existing rows to keep their meaning.
        /// </summary>
        public enum eKey { Alpha, Numeric }
        public enum eScanner { None, Symbol, Intermec, Honeywell, Windows }
        public enum eEmployeeCheck { DoNotAsk, Request, Verify }
        public enum eBinTable { None, Local, Query, Disable }
        public enum eStockTable { Query, Ask }
        public enum eCombine { SeparateItems, CombineItems, CombineIfOne }
        public enum eCreate { No, AtOpen, AtScan, BySYSPRO }
        public enum eDateToUse { ePostDate, eSYSPRO }
        public enum eDefaultQty { None, One, Blank, BlankQty, ScanQty, AUOM, OUOM, Carton, Pallet }
        public enum eDetail { eDetailNone, eDetailTare, eDetailPack, eDetailBoth }
        public enum eECC { DisableECC, Stock, Release }
        public enum eEntry { EntryOnly, EntryAndAccept, NotOrder_OpenOnly }
        /// <summary>
        /// Overage casts the stored InfoNumber to this enum and SetOverage stores
        /// TranslateOverage's result as that number, so the order of these members is part of the
        /// stored data.
        /// </summary>
        public enum eOverage { eOverageNotAllowed, eOverageAllowed, eOverageVerify, eOverageAllowVerify }
        public enum ePackFlag { None, Disabled }
        public enum ePost { Yes, No, Queue }
        public enum eReference { eNotDisplayed, eOptional, eRequired }
        public enum eScaleSelection { Disable, Enable }
        public enum eScanInterface { ScanInterfaceNone, SFS }
        public enum eScanType { Standard, GS1 }
        public enum eShortage { eShortageAllow, eShortageConfirm }
        public enum eShow { InitiallyOn, InitiallyOff, AlwaysOn, Disabled }
        public enum eTapOptions { Ignore, Qty, Change, Description, Select, Script }
        public enum eTextEntry { eSimple, eFull, eNone }
        /// <summary>
        /// The lower-case aliases share the values of Alternate and Other; since ToEnum ignores
        /// case, "alt" and "Alt" both give Alternate.
        /// </summary>
        public enum eUOM { Stocking, Alternate, Other, None, alt = Alternate, other = Other }
        public enum eWarehouseFlags { WarehouseNoFlags, WarehouseAsk }
        public enum eWhseTransfer { eInOut, eIn, eOut, eOutND, eImmediate }
        public enum eXFlag { Disable, StartOff, StartOn, StayOn, AlwaysOn }

        #endregion

        #region Nested types

        /// <summary>
        /// How a document number (stock code, order, lot ...) is keyed: alpha or numeric, its
        /// length, and for numeric keys the width it is zero-padded to.
        /// </summary>
        public class InfoKey
        {
            public enum ifAuto { Manual }

            /// <summary>
            /// The key width; Length and Display both return it, and FormatValue pads numeric
            /// values to it.
            /// </summary>
            public int ilength;
            /// <summary>
            /// Set by GetKey whenever a key row exists, whether that row says alpha or numeric.
            /// </summary>
            public bool bKeySet;
            /// <summary>
            /// Starts as Alpha; GetKey sets it from the stored number, and FormatValue pads only
            /// when it is Numeric.
            /// </summary>
            public eKey Key = eKey.Alpha;
            public ifAuto Auto = ifAuto.Manual;

            /// <summary>
            /// Key and bKeySet keep their defaults here and are set afterwards by GetKey from the
            /// stored row.
            /// </summary>
            public InfoKey(string Name, int Length)
            {
                ilength = Length;
            }

            public int Length { get { return ilength; } }

            public int Display { get { return ilength; } }

            /// <summary>A numeric value is zero-padded to the key's width; anything else is kept.</summary>
            public string FormatValue(string Value)
            {
                // Null gives an empty string instead of throwing, and the value is trimmed before
                // its length is checked.
                if (Value == null) return string.Empty;
                Value = Value.Trim();
                // Example: a numeric key 15 wide turns " 123 " into "000000000000123"; a value
                // GlobalInfo.TryParseInt32 rejects, an empty value, one already 15 or more
                // characters long, or any value of an alpha key is returned trimmed but unpadded.
                if (Key == eKey.Numeric && Value.Length > 0 && Value.Length < Display && GlobalInfo.TryParseInt32(Value))
                    return Value.PadLeft(Display, '0');
                return Value;
            }
        }

        /// <summary>One menu button of gfrmProgram.</summary>
        public class ModuleStruct
        {
            /// <summary>
            /// The caption from the Modules entry, else the words ProgramCaption builds from the
            /// program's name.
            /// </summary>
            public string Name = string.Empty;
            public string Icon = string.Empty;
            /// <summary>
            /// The program code parsed from the Modules entry; for codes 1000 and up it may be a
            /// value no member names.
            /// </summary>
            public eProgram pCode;
            /// <summary>
            /// The menu the button appears on; ActiveModules counts the active buttons per menu.
            /// </summary>
            public int Menu;
            /// <summary>
            /// The menu an eMenu button opens, from the third part of the entry; 0 when that part
            /// is absent or not a number.
            /// </summary>
            public int NextMenu;
            /// <summary>
            /// The code minus 1000 for custom forms, 0 for every other code.
            /// </summary>
            public int CustomCode;
            public string Settings = string.Empty;
            public Action<object> mAction;
            /// <summary>
            /// False when the employee has a module list of his own that leaves this code out.
            /// </summary>
            public bool Active;
        }

        /// <summary>Parameters a screen's control chain starts from.</summary>
        public class CommonParameters
        {
            public eDefaultQty DefaultQty;
            public string RefValue = string.Empty;
            public string NoteValue = string.Empty;
        }

        /// <summary>A custom enquiry sent by the server (Query element).</summary>
        public class CustomQuery
        {
            public string Name = string.Empty;
            public string Function = string.Empty;
            public string Prompt = string.Empty;
            public string Input = string.Empty;
        }

        /// <summary>
        /// The in-memory copy of one table row; the Permanent column is not kept here, and
        /// ClearTable filters on it in the database instead.
        /// </summary>
        private class InfoRow
        {
            public string Code;
            public string SubCode;
            public eProgram Program;
            public bool InfoBoolean;
            public int InfoNumber;
            public string InfoString;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Every statement in this class builds its SQL from this table name.
        /// </summary>
        const string TableName = "Info";

        /// <summary>
        /// The info database; its connection also carries the parameterized commands built by
        /// NewCommand.
        /// </summary>
        private gclsDatabase db;
        /// <summary>
        /// Mirror of the table keyed by RowKey; the comparer ignores case, so "Printer" and
        /// "printer" with the same SubCode and Program are one row in memory.
        /// </summary>
        private Dictionary<string, InfoRow> rows = new Dictionary<string, InfoRow>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// The program the typed properties read with; Read sets it, while the Program setter
        /// changes it without reloading the cached values.
        /// </summary>
        private eProgram lclProgram;

        /// <summary>
        /// Menu buttons keyed by program code, rebuilt by SetModuleList.
        /// </summary>
        public Dictionary<int, ModuleStruct> ModuleList = new Dictionary<int, ModuleStruct>();
        /// <summary>
        /// Enquiries added by AddCustomQuery in call order; nothing in this class empties it.
        /// </summary>
        public List<CustomQuery> QueryList = new List<CustomQuery>();

        // Settings of the current program, loaded by Read and LookupCommonParameters; the setters
        // change them for this session only.
        private eCombine lclCombine;
        private eDefaultQty lclDefaultQty;
        private bool lclInputAutoSave;
        private eReference lclReference;
        private eReference lclNotation;
        private string lclRefValue = string.Empty;
        private string lclNoteValue = string.Empty;
        private bool lclIgnoreWarnings;
        /// <summary>
        /// Reset to None on every Read; only the PackStatus setter changes it afterwards.
        /// </summary>
        private ePackFlag lclPackStatus;
        private eFirstScan lclFirstScan;

        #endregion

        public gclsInfo(gclsDatabase Database, eProgram Program)
        {
            db = Database;
            // A fresh database has no Info table, so it is created before Read, whose query would
            // otherwise fail, be logged, and leave every setting at its default.
            if (!db.TableExists(TableName))
                CreateTable();
            // Loads the rows and makes the given program the current one.
            Read(Program);
        }

        #region Table

        private void CreateTable()
        {
            // Code, SubCode and Program together identify a row; Permanent marks rows that
            // ClearTable(true) keeps; InfoString holds at most 4000 characters.
            db.ExecuteNonQuery("CREATE TABLE " + TableName + " (Code nvarchar(50), SubCode nvarchar(100), Program int, Permanent bit, InfoBoolean bit, InfoNumber int, InfoString nvarchar(4000))");
            // The index covers the three columns that every delete in Store and Remove filters on.
            db.ExecuteNonQuery("CREATE INDEX IdxInfo ON " + TableName + " (Code, SubCode, Program)");
        }

        private static string RowKey(string Code, string SubCode, eProgram Program)
        {
            return (Code ?? string.Empty) + "\u0001" + (SubCode ?? string.Empty) + "\u0001" + ((int)Program).ToString();
        }

        private SqlCeCommand NewCommand(string Text, string Code, string SubCode, eProgram Program)
        {
            // Commands share the database's connection; the three key values are bound as
            // parameters, so the SQL text never contains them.
            SqlCeCommand cmd = db.Connection.CreateCommand();
            cmd.CommandText = Text;
            SqlCeParameter p = new SqlCeParameter("@Code", SqlDbType.NVarChar);
            p.Value = Code ?? string.Empty;
            cmd.Parameters.Add(p);
            p = new SqlCeParameter("@SubCode", SqlDbType.NVarChar);
            p.Value = SubCode ?? string.Empty;
            cmd.Parameters.Add(p);
            p = new SqlCeParameter("@Program", SqlDbType.Int);
            // The program is stored as its integer value, the same number RowKey uses.
            p.Value = (int)Program;
            cmd.Parameters.Add(p);
            return cmd;
        }

        /// <summary>Writes one row, replacing any row with the same Code, SubCode and Program.</summary>
        private void Store(string Code, string SubCode, eProgram Program, bool Permanent, bool InfoBoolean, int InfoNumber, string InfoString)
        {
            // The dictionary is updated before the database, so later reads in this session return
            // the new value even if the write below fails.
            InfoRow row = new InfoRow();
            row.Code = Code ?? string.Empty;
            row.SubCode = SubCode ?? string.Empty;
            row.Program = Program;
            row.InfoBoolean = InfoBoolean;
            row.InfoNumber = InfoNumber;
            row.InfoString = InfoString ?? string.Empty;
            rows[RowKey(Code, SubCode, Program)] = row;

            try
            {
                // Replacing is a delete followed by an insert, so at most one table row per key is
                // left behind by this method.
                SqlCeCommand cmd = NewCommand("DELETE FROM " + TableName + " WHERE Code=@Code AND SubCode=@SubCode AND Program=@Program", Code, SubCode, Program);
                cmd.ExecuteNonQuery();
                // The insert reuses the three key parameters bound by NewCommand and adds the four
                // value columns.
                cmd = NewCommand("INSERT INTO " + TableName + " (Code, SubCode, Program, Permanent, InfoBoolean, InfoNumber, InfoString) VALUES (@Code, @SubCode, @Program, @Permanent, @InfoBoolean, @InfoNumber, @InfoString)", Code, SubCode, Program);
                SqlCeParameter p = new SqlCeParameter("@Permanent", SqlDbType.Bit);
                p.Value = Permanent;
                cmd.Parameters.Add(p);
                p = new SqlCeParameter("@InfoBoolean", SqlDbType.Bit);
                p.Value = InfoBoolean;
                cmd.Parameters.Add(p);
                p = new SqlCeParameter("@InfoNumber", SqlDbType.Int);
                p.Value = InfoNumber;
                cmd.Parameters.Add(p);
                p = new SqlCeParameter("@InfoString", SqlDbType.NVarChar);
                // Uses the row's string, already turned from null to empty, so the column never
                // receives null from here.
                p.Value = row.InfoString;
                cmd.Parameters.Add(p);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // A database error is only logged; callers get no signal, and the in-memory row
                // stays until the next Read reloads from the table.
                gmdlUtility.WriteLog("gclsInfo.Store " + Code + ": " + ex.Message);
            }
        }

        private void Remove(string Code, string SubCode, eProgram Program)
        {
            // The memory copy goes first; when the delete fails it is only logged, and the row
            // comes back at the next Read.
            rows.Remove(RowKey(Code, SubCode, Program));
            try
            {
                NewCommand("DELETE FROM " + TableName + " WHERE Code=@Code AND SubCode=@SubCode AND Program=@Program", Code, SubCode, Program).ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                gmdlUtility.WriteLog("gclsInfo.Remove " + Code + ": " + ex.Message);
            }
        }

        /// <summary>The row of the program, else the universal one (settings for every program).</summary>
        private InfoRow Find(string Code, string SubCode, eProgram Program)
        {
            InfoRow row;
            // Example: Printer for eReceipt looks for the row with Program 10, then for the one
            // with Program 104; asking for eUniversal itself has no second step, and null comes
            // back when neither exists.
            if (!rows.TryGetValue(RowKey(Code, SubCode, Program), out row) && Program != eProgram.eUniversal)
                rows.TryGetValue(RowKey(Code, SubCode, eProgram.eUniversal), out row);
            return row;
        }

        /// <summary>
        /// Empties the table. With KeepPermanent the rows saved as permanent (connection, employee,
        /// device choices, update stamps) stay.
        /// </summary>
        public void ClearTable(bool KeepPermanent)
        {
            // Permanent rows are those saved with Permanent true, such as through SavePermanent,
            // SetPrinter, SetScale and Updated.
            db.ExecuteNonQuery("DELETE FROM " + TableName + (KeepPermanent ? " WHERE Permanent=0" : string.Empty));
            // Reloads so the dictionary and the cached values drop the deleted rows; without it
            // the removed settings would still be served from memory.
            Read(lclProgram);
        }

        /// <summary>Removes every row with this code.</summary>
        public void ClearCode(string Code)
        {
            // Matches are collected first because Remove deletes from the dictionary, and changing
            // it while enumerating its values would throw.
            List<InfoRow> found = new List<InfoRow>();
            foreach (InfoRow row in rows.Values)
                if (string.Compare(row.Code, Code, true) == 0) found.Add(row);
            foreach (InfoRow row in found)
                Remove(row.Code, row.SubCode, row.Program);
        }

        #endregion

        #region Read

        public eProgram Program
        {
            get { return lclProgram; }
            // Only switches the program for later lookups; the values cached by Read (combine,
            // default quantity, reference, notation, warnings) keep the old program's settings
            // until Read or LookupCommonParameters runs.
            set { lclProgram = value; }
        }

        public void Read()
        {
            Read(lclProgram);
        }

        /// <summary>Reloads the table; the argument only says the reload follows new settings.</summary>
        public void Read(bool NewSettings)
        {
            Read(lclProgram);
        }

        /// <summary>Loads every row and the settings of the given program.</summary>
        public void Read(eProgram Program)
        {
            lclProgram = Program;
            // The dictionary is emptied first, so rows deleted from the table since the last load
            // disappear; if the query fails the dictionary stays empty or partly filled and the
            // missing settings fall back to their defaults.
            rows.Clear();
            SqlCeDataReader dr = null;
            try
            {
                dr = db.ExecuteReader("SELECT Code, SubCode, Program, Permanent, InfoBoolean, InfoNumber, InfoString FROM " + TableName);
                // A null reader counts as no rows.
                while (dr != null && dr.Read())
                {
                    InfoRow row = new InfoRow();
                    row.Code = dr.IsDBNull(0) ? string.Empty : Convert.ToString(dr[0]);
                    row.SubCode = dr.IsDBNull(1) ? string.Empty : Convert.ToString(dr[1]);
                    // Index 3, the Permanent column, is skipped; only the table itself needs it.
                    row.Program = dr.IsDBNull(2) ? eProgram.eUnknown : (eProgram)Convert.ToInt32(dr[2]);
                    // Null flags read as false and null numbers as 0, the same values Store writes
                    // for a missing value.
                    row.InfoBoolean = !dr.IsDBNull(4) && Convert.ToBoolean(dr[4]);
                    row.InfoNumber = dr.IsDBNull(5) ? 0 : Convert.ToInt32(dr[5]);
                    row.InfoString = dr.IsDBNull(6) ? string.Empty : Convert.ToString(dr[6]);
                    // A later row with the same key replaces an earlier one in memory.
                    rows[RowKey(row.Code, row.SubCode, row.Program)] = row;
                }
            }
            catch (Exception ex)
            {
                gmdlUtility.WriteLog("gclsInfo.Read: " + ex.Message);
            }
            finally
            {
                // The reader is closed even when reading throws, so the connection is free for the
                // next command.
                if (dr != null) dr.Close();
            }

            // The cached values are derived only after the rows are loaded, since each is looked
            // up in the dictionary; Combine and InputAutoSave use the current program, FirstScan
            // the device-wide row.
            lclCombine = ToEnum(FindInfoString("Combine", string.Empty, lclProgram), eCombine.SeparateItems);
            lclInputAutoSave = CheckYes(FindInfoString("InputAutoSave", string.Empty, lclProgram));
            lclPackStatus = ePackFlag.None;
            lclFirstScan = ToEnum(FindInfoString("FirstScan"), eFirstScan.eDefault);
            // Also fills the reference, notation and default quantity fields for this program.
            LookupCommonParameters(lclProgram);
            SetWarnings(lclProgram);
        }

        #endregion

        #region Find

        public string FindInfoString(string Code, eProgram sUser)
        {
            return FindInfoString(Code, string.Empty, sUser);
        }

        public string FindInfoString(string Code, string SubCode = "", eProgram sUser = eProgram.eUnknown)
        {
            // A missing row gives an empty string, never null, so callers can trim or compare the
            // result directly.
            InfoRow row = Find(Code, SubCode, sUser);
            return row == null ? string.Empty : row.InfoString;
        }

        public int FindInfoInteger(string Code, string SubCode, eProgram sUser, int Default)
        {
            InfoRow row = Find(Code, SubCode, sUser);
            // Returns the stored number, not a parse of the text; a row saved from text holds 0
            // when the text was not an integer.
            return row == null ? Default : row.InfoNumber;
        }

        /// <summary>The value, number and flag of a row; false when there is no such row.</summary>
        public bool FindAllInfo(string Code, string SubCode, eProgram sUser, ref string InfoString, ref int InfoNumber, ref bool InfoBoolean)
        {
            // The ref arguments are left untouched when no row exists.
            InfoRow row = Find(Code, SubCode, sUser);
            if (row == null) return false;
            InfoString = row.InfoString;
            InfoNumber = row.InfoNumber;
            InfoBoolean = row.InfoBoolean;
            return true;
        }

        public int FindIfExists(string Code, eProgram sUser, int Default = 0)
        {
            // Looks only at the row with an empty SubCode.
            InfoRow row = Find(Code, string.Empty, sUser);
            return row == null ? Default : row.InfoNumber;
        }

        public string FindIfExists(string Code, eProgram sUser, string Default)
        {
            InfoRow row = Find(Code, string.Empty, sUser);
            return row == null ? Default : row.InfoString;
        }

        /// <summary>The first character of the setting, or '\0' when it is absent or empty.</summary>
        public char FindIfExists(string Code, string SubCode, eProgram sUser)
        {
            string s = FindInfoString(Code, SubCode, sUser);
            return s.Length > 0 ? s[0] : '\0';
        }

        public string FindIfExists(string Code, string SubCode, eProgram sUser, string Default)
        {
            InfoRow row = Find(Code, SubCode, sUser);
            return row == null ? Default : row.InfoString;
        }

        public bool IsYes(string Code, string SubCode = "", eProgram sUser = eProgram.eUnknown)
        {
            // Absent, empty or any text other than Yes gives false.
            return CheckYes(FindInfoString(Code, SubCode, sUser));
        }

        public bool IsYes(string Code, eProgram sUser)
        {
            return IsYes(Code, string.Empty, sUser);
        }

        /// <summary>True unless the setting says No; an absent setting is true.</summary>
        public bool IsNotNo(string Code, string SubCode = "", eProgram sUser = eProgram.eUnknown)
        {
            return string.Compare(FindInfoString(Code, SubCode, sUser).Trim(), "No", true) != 0;
        }

        public bool IsNotNo(string Code, eProgram sUser)
        {
            return IsNotNo(Code, string.Empty, sUser);
        }

        /// <summary>True when the setting holds Value (any case).</summary>
        public bool IsValue(string Value, string Code, string SubCode = "", eProgram sUser = eProgram.eUnknown)
        {
            return string.Compare(FindInfoString(Code, SubCode, sUser).Trim(), Value, true) == 0;
        }

        /// <summary>Yes or Required asks and requires, Optional asks; absent or anything else does not ask.</summary>
        public eRequired IsRequired(string Code, string SubCode, eProgram sUser)
        {
            string s = FindInfoString(Code, SubCode, sUser).Trim().ToUpper();
            if (s == "YES" || s == "REQUIRED") return eRequired.IsRequired;
            if (s == "OPTIONAL") return eRequired.IsOptional;
            return eRequired.IsNotRequested;
        }

        public bool CheckYes(string Value)
        {
            // Example: " yes " and "YES" are true; "Y", "True" and null are false.
            return Value != null && string.Compare(Value.Trim(), "Yes", true) == 0;
        }

        public eYesNo CheckYesNo(string Value)
        {
            return CheckYes(Value) ? eYesNo.Yes : eYesNo.No;
        }

        private static T ToEnum<T>(string Value, T Default) where T : struct
        {
            T result;
            // Null or empty text gives the default without any parsing.
            if (string.IsNullOrEmpty(Value)) return Default;
            // Spaces are removed so "Initially Off" matches InitiallyOff.
            Value = Value.Trim().Replace(" ", "");
            // IsDefined rejects numbers and combinations that Enum.TryParse accepts but the enum
            // does not name, such as "7" for eShow, so they fall through to the default.
            if (Enum.TryParse<T>(Value, true, out result) && Enum.IsDefined(typeof(T), result)) return result;
            // The retry with an e prefix lets plain names reach members such as eShortageConfirm
            // from "ShortageConfirm".
            if (Enum.TryParse<T>("e" + Value, true, out result) && Enum.IsDefined(typeof(T), result)) return result;
            return Default;
        }

        private int ToInt(string Value, int Default)
        {
            int i;
            // Integer style with the invariant culture: "12" gives 12, while "1,200" or "Yes"
            // gives the default.
            return int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : Default;
        }

        #endregion

        #region Save

        public void SaveInfo(string Code, string InfoString)
        {
            // Device-wide and not permanent, so ClearTable(true) removes it.
            SaveInfo(Code, eProgram.eUnknown, InfoString);
        }

        public void SaveInfo(string Code, int InfoNumber)
        {
            SaveInfo(Code, eProgram.eUnknown, InfoNumber);
        }

        public void SaveInfo(string Code, string InfoString, bool Permanent)
        {
            // Like the other text overloads it fills InfoBoolean from a Yes check and InfoNumber
            // from an integer parse, so "Yes" stores true and 0, and "5" stores false and 5.
            Store(Code, string.Empty, eProgram.eUnknown, Permanent, CheckYes(InfoString), ToInt(InfoString, 0), InfoString);
        }

        public void SaveInfo(string Code, eProgram sUser, string InfoString)
        {
            Store(Code, string.Empty, sUser, false, CheckYes(InfoString), ToInt(InfoString, 0), InfoString);
        }

        public void SaveInfo(string Code, eProgram sUser, int InfoNumber)
        {
            // The number is also stored as text and as a flag: 0 gives "0" and false, 3 gives "3"
            // and true.
            Store(Code, string.Empty, sUser, false, InfoNumber != 0, InfoNumber, InfoNumber.ToString());
        }

        public void SaveInfo(string Code, eProgram sUser, bool InfoBoolean)
        {
            // Stored as Yes or No text so IsYes and IsNotNo read it back.
            Store(Code, string.Empty, sUser, false, InfoBoolean, InfoBoolean ? 1 : 0, InfoBoolean ? "Yes" : "No");
        }

        public void SaveInfo(string Code, eProgram sUser, string SubCode, string InfoString, bool Permanent = false)
        {
            // Program comes before SubCode here, while the next overload has no program and saves
            // under eUnknown.
            Store(Code, SubCode, sUser, Permanent, CheckYes(InfoString), ToInt(InfoString, 0), InfoString);
        }

        public void SaveInfo(string Code, string SubCode, string InfoString, bool Permanent = false)
        {
            Store(Code, SubCode, eProgram.eUnknown, Permanent, CheckYes(InfoString), ToInt(InfoString, 0), InfoString);
        }

        public void SaveInfo(string Code, string SubCode, eProgram sUser, bool Permanent, bool InfoBoolean, int InfoNumber, string InfoString)
        {
            // The only overload that sets the three value columns apart; SetOverage uses it to
            // store a number that differs from the text.
            Store(Code, SubCode, sUser, Permanent, InfoBoolean, InfoNumber, InfoString);
        }

        public void SaveInfoWithSub(string Code, string SubCode, string InfoString, bool Permanent)
        {
            SaveInfo(Code, SubCode, InfoString, Permanent);
        }

        // Device-side values (connection, employee, choices made on the handheld) are permanent.
        private void SavePermanent(string Code, string Value)
        {
            Store(Code, string.Empty, eProgram.eUnknown, true, CheckYes(Value), ToInt(Value, 0), Value);
        }

        private void SavePermanent(string Code, bool Value)
        {
            Store(Code, string.Empty, eProgram.eUnknown, true, Value, Value ? 1 : 0, Value ? "Yes" : "No");
        }

        #endregion

        #region Connection

        public string WebServices
        {
            get { return FindInfoString("WebServices"); }
            // Permanent, like the other connection values, so applying new server settings keeps
            // the stored server.
            set { SavePermanent("WebServices", value); }
        }

        public string OperatorCode
        {
            get { return FindInfoString("Operator"); }
            set { SavePermanent("Operator", value); }
        }

        public string OperatorPassword
        {
            // Stored as hex by Encrypt and turned back by Decrypt with the same key text; an
            // absent row decrypts to an empty string.
            get { return Decrypt(FindInfoString("OperatorPassword"), "Operator"); }
            set { EncryptOperatorPassword(value); }
        }

        public void EncryptOperatorPassword(string Password)
        {
            // Length 0 adds no padding, so the stored hex has two digits per password character.
            SavePermanent("OperatorPassword", Encrypt(Password, "Operator", 0));
        }

        public string Company
        {
            get { return FindInfoString("Company"); }
            set { SavePermanent("Company", value); }
        }

        public string CompanyPassword
        {
            get { return Decrypt(FindInfoString("CompanyPassword"), "Company"); }
            set { EncryptCompanyPassword(value); }
        }

        public void EncryptCompanyPassword(string Password)
        {
            SavePermanent("CompanyPassword", Encrypt(Password, "Company", 0));
        }

        public string CompanyName
        {
            get { return FindInfoString("CompanyName"); }
            // Unlike Company, the name is saved without Permanent, so ClearTable(true) removes it.
            set { SaveInfo("CompanyName", value); }
        }

        public bool EmbeddedLicense
        {
            get { return IsYes("Embedded"); }
            set { SavePermanent("Embedded", value); }
        }

        public bool VelnoviaWCF
        {
            // Read from the row named WCF; InitializeSyspro passes it to CheckSYSPRO to choose the
            // client type.
            get { return IsYes("WCF"); }
            set { SavePermanent("WCF", value); }
        }

        /// <summary>
        /// The value padded with spaces to Length characters (at least its own length), each
        /// character combined with the key's characters in turn, written as hex.
        /// </summary>
        public string Encrypt(string Value, string Key, int Length)
        {
            // Nothing to encode and no padding requested gives empty text, which Decrypt turns
            // back into empty text.
            if (string.IsNullOrEmpty(Value) && Length == 0) return string.Empty;
            // When Length exceeds the value's length the value is padded with spaces; callers in
            // this class pass 0.
            Value = (Value ?? string.Empty).PadRight(Length);
            // An empty key is replaced by a single space, so the modulo below never divides by
            // zero.
            if (string.IsNullOrEmpty(Key)) Key = " ";
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < Value.Length; i++)
                sb.Append(((Value[i] ^ Key[i % Key.Length]) & 0xFF).ToString("X2"));
            return sb.ToString();
        }

        private string Decrypt(string Value, string Key)
        {
            // The hex is turned back into characters first, then each is combined with the key
            // character Encrypt used at the same position.
            string s = HexToAscii(Value);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
                sb.Append((char)((s[i] ^ Key[i % Key.Length]) & 0xFF));
            // Trailing spaces are removed, undoing Encrypt's padding; a value that really ended in
            // spaces loses them too.
            return sb.ToString().TrimEnd(' ');
        }

        /// <summary>"414243" gives "ABC". Characters that are not hex pairs end the text.</summary>
        public string HexToAscii(string Value)
        {
            StringBuilder sb = new StringBuilder();
            if (string.IsNullOrEmpty(Value)) return string.Empty;
            // The loop needs two characters per step, so a trailing odd digit is ignored: "4142Z"
            // gives "AB", while "41ZZ42" stops at ZZ and gives "A".
            for (int i = 0; i + 1 < Value.Length; i += 2)
            {
                int c;
                if (!int.TryParse(Value.Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out c)) break;
                sb.Append((char)c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Makes GlobalInfo.SYSPRO the back end the settings ask for: the demo back end when the
        /// INI says demo=yes, else the WCF or the web services client by the WCF flag. An existing
        /// back end of the right kind is kept.
        /// </summary>
        public void CheckSYSPRO(bool WCF)
        {
            // The demo setting takes precedence over the WCF argument.
            if (GlobalInfo.gblDemo == GlobalInfo.Demo.Yes)
            {
                // An object of the right type is kept with its server, company and operator
                // values; only a change of kind builds a fresh client.
                if (!(GlobalInfo.SYSPRO is clsSysproDemo))
                    GlobalInfo.SYSPRO = new clsSysproDemo();
            }
            else if (WCF)
            {
                if (!(GlobalInfo.SYSPRO is clsSysproWCF))
                    GlobalInfo.SYSPRO = new clsSysproWCF();
            }
            else if (!(GlobalInfo.SYSPRO is clsSysproWeb))
            {
                GlobalInfo.SYSPRO = new clsSysproWeb();
            }
            // The flag is copied on every call, even when the object is kept.
            GlobalInfo.SYSPRO.VelnoviaWCF = WCF;
        }

        /// <summary>Sets up GlobalInfo.SYSPRO from the stored connection settings.</summary>
        public void InitializeSyspro()
        {
            // The client must exist before its properties are set below.
            CheckSYSPRO(VelnoviaWCF);
            // Assigned only when it differs, so an unchanged server leaves the client's Server
            // setter untouched.
            if (GlobalInfo.SYSPRO.Server != WebServices)
                GlobalInfo.SYSPRO.Server = WebServices;
            GlobalInfo.SYSPRO.CompanyID = Company;
            GlobalInfo.SYSPRO.CompanyPassword = CompanyPassword;
            GlobalInfo.SYSPRO.Embedded = EmbeddedLicense;
            GlobalInfo.SYSPRO.Signal = Signal;
            GlobalInfo.SYSPRO.Tracking = Tracking;
            // Sets the operator last: the employee's own operator when there is one, else the
            // device operator from the connection values.
            CheckForEmployeeOperator();
        }

        /// <summary>An employee with an operator of his own logs on as that operator.</summary>
        public void CheckForEmployeeOperator()
        {
            if (GlobalInfo.SYSPRO == null) return;
            // EmployeePassword is passed on as stored, while OperatorPassword comes back through
            // Decrypt.
            if (!string.IsNullOrEmpty(EmployeeOperator))
            {
                GlobalInfo.SYSPRO.OperatorCode = EmployeeOperator;
                GlobalInfo.SYSPRO.OperatorPassword = EmployeePassword;
            }
            else
            {
                GlobalInfo.SYSPRO.OperatorCode = OperatorCode;
                GlobalInfo.SYSPRO.OperatorPassword = OperatorPassword;
            }
        }

        /// <summary>
        /// True when a server is set. Without one the RF setup screen is shown first.
        /// </summary>
        public bool CheckRFSetup()
        {
            // Builds the client from the stored settings when none exists yet.
            if (GlobalInfo.SYSPRO == null) InitializeSyspro();
            if (!GlobalInfo.SYSPRO.ServerSet)
                new gfrmRF().ShowDialog();
            return GlobalInfo.SYSPRO.ServerSet;
        }

        /// <summary>A plain hash of the two strings, as 8 hex digits.</summary>
        public string CreateHashCode(string Value1, string Value2)
        {
            uint hash = 5381;
            foreach (char c in (Value1 ?? string.Empty) + "\u0001" + (Value2 ?? string.Empty))
                hash = unchecked(hash * 33 + c);
            return hash.ToString("X8");
        }

        public int Signal
        {
            // The stored number, 0 when absent; InitializeSyspro copies it to the client.
            get { return FindIfExists("Signal", eProgram.eUnknown); }
            set { SaveInfo("Signal", value); }
        }

        public bool Tracking
        {
            get { return IsYes("Tracking"); }
            set { SaveInfo("Tracking", eProgram.eUnknown, value); }
        }

        public bool Time
        {
            get { return IsYes("Time"); }
            set { SaveInfo("Time", eProgram.eUnknown, value); }
        }

        public int TimeOffset
        {
            get { return FindIfExists("TimeOffset", eProgram.eUnknown); }
            set { SaveInfo("TimeOffset", value); }
        }

        public string Station
        {
            get { return FindInfoString("Station"); }
            set { SaveInfo("Station", value); }
        }

        public decimal SYSPROVersion
        {
            get
            {
                decimal d;
                // Parsed with the invariant culture, so a dot is the decimal separator on every
                // device; unreadable or absent text gives 0.
                return decimal.TryParse(FindInfoString("Version"), NumberStyles.Number, CultureInfo.InvariantCulture, out d) ? d : 0M;
            }
            // Written with the invariant culture so the getter reads it back the same way.
            set { SaveInfo("Version", value.ToString(CultureInfo.InvariantCulture)); }
        }

        #endregion

        #region Device and employee

        public string Employee
        {
            get { return FindInfoString("Employee"); }
            // Employee rows are permanent, so the logged-on employee survives new server settings.
            set { SavePermanent("Employee", value); }
        }

        public string EmployeeName
        {
            get { return FindInfoString("EmployeeName"); }
            set { SavePermanent("EmployeeName", value); }
        }

        public string EmployeeHash
        {
            get { return FindInfoString("EmployeeHash"); }
            set { SavePermanent("EmployeeHash", value); }
        }

        public string EmployeeModules
        {
            get { return FindInfoString("EmployeeModules"); }
            // Same list format as Modules; SetModuleList and ModuleAllowed read only the codes
            // from it.
            set { SavePermanent("EmployeeModules", value); }
        }

        public string EmployeeOperator
        {
            get { return FindInfoString("EmployeeOperator"); }
            // When set, CheckForEmployeeOperator logs on as this operator instead of the device's.
            set { SavePermanent("EmployeeOperator", value); }
        }

        public string EmployeePassword
        {
            get { return FindInfoString("EmployeePassword"); }
            // Stored as given; unlike OperatorPassword it does not pass through Encrypt here.
            set { SavePermanent("EmployeePassword", value); }
        }

        public eEmployeeCheck EmployeeCheck
        {
            // DoNotAsk when the row is absent or its text names no member.
            get { return ToEnum(FindInfoString("EmployeeCheck"), eEmployeeCheck.DoNotAsk); }
        }

        public string setEmployeeCheck
        {
            // Write-only counterpart of EmployeeCheck; the text is saved as given and parsed only
            // on read.
            set { SaveInfo("EmployeeCheck", value); }
        }

        public bool EmployeeScanOnly
        {
            get { return IsYes("EmployeeScanOnly"); }
            set { SaveInfo("EmployeeScanOnly", eProgram.eUnknown, value); }
        }

        public string DeviceName
        {
            get { return FindInfoString("DeviceName"); }
            set { SavePermanent("DeviceName", value); }
        }

        public string DeviceComment
        {
            get { return FindInfoString("DeviceComment"); }
            set { SavePermanent("DeviceComment", value); }
        }

        public string ForceUpdateDate
        {
            get { return FindInfoString("ForceUpdateDate"); }
            set { SavePermanent("ForceUpdateDate", value); }
        }

        public string ForceUpdateTime
        {
            get { return FindInfoString("ForceUpdateTime"); }
            set { SavePermanent("ForceUpdateTime", value); }
        }

        /// <summary>Notes the server sent with the registration reply, oldest first.</summary>
        public List<string> Notes()
        {
            List<InfoRow> found = new List<InfoRow>();
            foreach (InfoRow row in rows.Values)
                if (row.Code == "Note") found.Add(row);
            // SubCode decides the order, compared ordinally as text: "01", "02", "10" keep that
            // order, but "2" would come after "10".
            found.Sort(delegate (InfoRow a, InfoRow b) { return string.CompareOrdinal(a.SubCode, b.SubCode); });
            List<string> notes = new List<string>();
            foreach (InfoRow row in found) notes.Add(row.InfoString);
            return notes;
        }

        public void ClearNotes()
        {
            // Removes the rows from memory and the table, so Notes then returns an empty list.
            ClearCode("Note");
        }

        /// <summary>
        /// A function protected by a server password asks for it; the entry passes when its hash
        /// (CreateHashCode of the function and the entry) or the code matches. A function without
        /// a password passes, after a Yes/No question with the message when Confirm is set.
        /// </summary>
        public bool CheckPassword(string Function, string Message, bool Confirm = false)
        {
            // PasswordExists looks only for a Password row with the function as SubCode, under
            // eUnknown or the universal fallback.
            if (!PasswordExists(Function))
            {
                // No password and no confirmation asked for: passes without any dialog.
                if (!Confirm) return true;
                // Button2 is the default, so pressing Enter answers No.
                return MessageBoxF.Show(Message, "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
            }
            string entry = Interaction.InputBox(Message, "Password", string.Empty, -1, -1, true);
            // An empty entry always fails in PasswordMatches.
            return PasswordMatches(Function, entry);
        }

        public void CheckPasswordAsync(string Function, string Message, bool Confirm, Action Yes, Action Cancel)
        {
            // The check runs at once and the chosen callback is called before this method returns;
            // a null callback is skipped.
            if (CheckPassword(Function, Message, Confirm))
            {
                if (Yes != null) Yes();
            }
            else if (Cancel != null)
            {
                Cancel();
            }
        }

        public bool PasswordExists(string Function)
        {
            return Find("Password", Function, eProgram.eUnknown) != null;
        }

        private bool PasswordMatches(string Function, string Entry)
        {
            // An empty entry never passes, even against a stored code.
            if (string.IsNullOrEmpty(Entry)) return false;
            string stored = FindInfoString("Password", Function);
            string code = string.Empty;
            // The stored value may be "hash/code"; the text after the first slash is a plain code
            // accepted as typed.
            int slash = stored.IndexOf('/');
            if (slash >= 0)
            {
                code = stored.Substring(slash + 1);
                stored = stored.Substring(0, slash);
            }
            // Example: stored "0B87C7C9/1234" for function "A" accepts the entry "B", whose
            // CreateHashCode("A", "B") is 0B87C7C9 (hex case ignored), and also the entry "1234".
            if (string.Compare(stored, CreateHashCode(Function, Entry), true) == 0) return true;
            // The code comparison is exact and case-sensitive, unlike the hash comparison.
            return code.Length > 0 && Entry == code;
        }

        #endregion

        #region Modules

        /// <summary>
        /// Codes the server allows, as a list separated by commas or semicolons. Each entry is
        /// "Code[:Menu[:NextMenu]][=Caption]": Code is the eProgram value (1000 and up are custom
        /// forms), Menu the menu it shows on, NextMenu the menu an eMenu entry opens. Without a
        /// caption the program's name is used ("eBinTransfer" shows "Bin Transfer").
        /// </summary>
        public string Modules
        {
            get { return FindInfoString("Modules"); }
            set { SaveInfo("Modules", value); }
        }

        public int StartMenu
        {
            // Stored under InitialMenu; 0 when absent.
            get { return FindIfExists("InitialMenu", eProgram.eUnknown); }
            set { SaveInfo("InitialMenu", value); }
        }

        public void ClearModuleList()
        {
            ModuleList.Clear();
        }

        /// <summary>
        /// Builds the menu from Modules. An entry is active when the employee's own module list is
        /// empty or names its code too.
        /// </summary>
        public void SetModuleList()
        {
            // Rebuilt from scratch, so buttons of codes no longer in Modules disappear.
            ModuleList.Clear();
            // Only the codes of the employee's list count; its menus and captions are ignored.
            List<int> employee = ModuleCodes(EmployeeModules);
            // Example: "10:1=Receive;3:2;1005:1" gives code 10 on menu 1 captioned Receive, code 3
            // on menu 2 captioned "Bin Transfer", and custom form 1005 on menu 1 with CustomCode
            // 5, captioned "1005".
            foreach (string entry in Modules.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string spec = entry;
                string caption = string.Empty;
                // Only the first = splits, so a caption may contain = but not a comma or
                // semicolon, which already split the list.
                int eq = entry.IndexOf('=');
                if (eq >= 0)
                {
                    spec = entry.Substring(0, eq);
                    caption = entry.Substring(eq + 1).Trim();
                }
                string[] parts = spec.Split(':');
                int code;
                // An entry whose code does not parse, or repeats one already added, is skipped, so
                // the first entry for a code wins.
                if (!int.TryParse(parts[0].Trim(), out code) || ModuleList.ContainsKey(code)) continue;
                // Codes under 1000 must name an eProgram value, so 23 to 26 never become buttons.
                if (code < 1000 && !Enum.IsDefined(typeof(eProgram), code)) continue;

                ModuleStruct m = new ModuleStruct();
                m.pCode = (eProgram)code;
                m.CustomCode = code >= 1000 ? code - 1000 : 0;
                // A menu part that is not an integer gives menu 0.
                if (parts.Length > 1) m.Menu = ToInt(parts[1].Trim(), 0);
                if (parts.Length > 2) m.NextMenu = ToInt(parts[2].Trim(), 0);
                m.Name = caption.Length > 0 ? caption : ProgramCaption(m.pCode);
                // Inactive buttons stay in the list; ActiveModules leaves them out of its count.
                m.Active = employee.Count == 0 || employee.Contains(code);
                ModuleList.Add(code, m);
            }
        }

        private static List<int> ModuleCodes(string List)
        {
            List<int> codes = new List<int>();
            foreach (string entry in (List ?? string.Empty).Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int code;
                // Cuts off the caption and the menu parts, so "10:1=Receive" yields 10; entries
                // whose code does not parse are dropped.
                string spec = entry.Split('=')[0].Split(':')[0].Trim();
                if (int.TryParse(spec, out code)) codes.Add(code);
            }
            return codes;
        }

        /// <summary>The first name declared for the code, in words: eBinTransfer gives "Bin Transfer".</summary>
        private static string ProgramCaption(eProgram Program)
        {
            // The number is the name used when no member has this value, as for custom codes above
            // 1000.
            string name = ((int)Program).ToString();
            foreach (System.Reflection.FieldInfo f in typeof(eProgram).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                if ((eProgram)f.GetValue(null) == Program)
                {
                    name = f.Name;
                    break;
                }
            }
            // The leading e is dropped only when a capital follows, so eUnknown becomes Unknown
            // while a name without that prefix is kept as it is.
            if (name.StartsWith("e") && name.Length > 1 && char.IsUpper(name[1])) name = name.Substring(1);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                // A space goes before a capital that follows a non-capital, so runs of capitals
                // stay together: eLPBinTransfer gives "LPBin Transfer".
                if (i > 0 && char.IsUpper(name[i]) && !char.IsUpper(name[i - 1])) sb.Append(' ');
                sb.Append(name[i]);
            }
            return sb.ToString();
        }

        public int ActiveModules(int Menu)
        {
            int count = 0;
            foreach (ModuleStruct m in ModuleList.Values)
                if (m.Menu == Menu && m.Active) count++;
            return count;
        }

        /// <summary>
        /// True when the server's Modules name the code and the employee's list (when he has one)
        /// does too. Codes that are no program (23 to 26) only grant parts of a screen.
        /// </summary>
        public bool ModuleAllowed(int Code)
        {
            List<int> employee = ModuleCodes(EmployeeModules);
            // Parses both lists on every call, so the answer follows the stored rows even before
            // SetModuleList runs.
            return ModuleCodes(Modules).Contains(Code) && (employee.Count == 0 || employee.Contains(Code));
        }

        public void AddCustomQuery(string Name, string Function, string Prompt, string Input)
        {
            CustomQuery q = new CustomQuery();
            q.Name = Name;
            q.Function = Function;
            q.Prompt = Prompt;
            q.Input = Input;
            // Appended in call order; a repeated name is kept as a second entry.
            QueryList.Add(q);
        }

        #endregion

        #region Program parameters

        /// <summary>
        /// Loads the reference, notation and default quantity settings of a program into the
        /// current values and returns them.
        /// </summary>
        public CommonParameters LookupCommonParameters(eProgram Program)
        {
            // Each lookup uses Find, so a program without its own row takes the universal one, and
            // one without either gets the default shown.
            lclDefaultQty = ToEnum(FindInfoString("DefaultQty", string.Empty, Program), eDefaultQty.None);
            lclReference = ToEnum(FindInfoString("Reference", string.Empty, Program), eReference.eNotDisplayed);
            lclNotation = ToEnum(FindInfoString("Notation", string.Empty, Program), eReference.eNotDisplayed);
            // RefValue and NoteValue are plain text, empty when absent.
            lclRefValue = FindInfoString("RefValue", string.Empty, Program);
            lclNoteValue = FindInfoString("NoteValue", string.Empty, Program);
            // The returned object carries copies of the cached values; changing it leaves this
            // class unchanged.
            CommonParameters p = new CommonParameters();
            p.DefaultQty = lclDefaultQty;
            p.RefValue = lclRefValue;
            p.NoteValue = lclNoteValue;
            return p;
        }

        public void SetWarnings(eProgram Program)
        {
            // Reads the given program, which need not be the current one, and the result replaces
            // the cached flag for every later read.
            lclIgnoreWarnings = IsYes("IgnoreWarnings", string.Empty, Program);
        }

        /// <summary>
        /// The adjustment screens (expenses, physicals, receipts) use their own settings when the
        /// server sent any, else those of Adjustments.
        /// </summary>
        public eProgram WhichParameters(eProgram Program)
        {
            // Any row under the program, whatever its code, counts as its own settings; universal
            // rows do not count.
            foreach (InfoRow row in rows.Values)
                if (row.Program == Program) return Program;
            // Example: with no row saved under 62, eExpenses reads the settings of eAdjustments
            // (1).
            return eProgram.eAdjustments;
        }

        public eDefaultQty DefaultQty
        {
            // Write-only: changes the cached default quantity for this session without saving it.
            set { lclDefaultQty = value; }
        }

        public eReference Reference { get { return lclReference; } }
        public eReference Notation { get { return lclNotation; } }
        public string RefValue { get { return lclRefValue; } }
        public string NoteValue { get { return lclNoteValue; } }
        /// <summary>
        /// 30 characters when neither the current program nor the universal one has a row.
        /// </summary>
        public int ReferenceLength { get { return FindIfExists("ReferenceLength", lclProgram, 30); } }
        public int NotationLength { get { return FindIfExists("NotationLength", lclProgram, 100); } }
        public bool IgnoreWarnings { get { return lclIgnoreWarnings; } }

        public eCombine Combine
        {
            get { return lclCombine; }
            // Changes only the cached value; setCombine saves a row but leaves the cache as it is
            // until the next Read.
            set { lclCombine = value; }
        }

        public void setCombine(string Value, eProgram Program)
        {
            SaveInfo("Combine", Program, Value);
        }

        public bool InputAutoSave
        {
            get { return lclInputAutoSave; }
            // Changes only the cached value; setInputAutoSave saves a row that the cache picks up
            // at the next Read.
            set { lclInputAutoSave = value; }
        }

        public void setInputAutoSave(eProgram Program, string Value)
        {
            SaveInfo("InputAutoSave", Program, Value);
        }

        /// <summary>
        /// AtOpen when the current program has no Create row or its text names no member.
        /// </summary>
        public eCreate Create { get { return ToEnum(FindInfoString("Create", string.Empty, lclProgram), eCreate.AtOpen); } }

        public void SetCreate(string Value, eProgram Program)
        {
            SaveInfo("Create", Program, Value);
        }

        public ePost Post { get { return ToEnum(FindInfoString("Post", string.Empty, lclProgram), ePost.Yes); } }

        public void SetPost(string Value, eProgram Program)
        {
            SaveInfo("Post", Program, Value);
        }

        public eEntry OrderEntry { get { return ToEnum(FindInfoString("Entry", string.Empty, lclProgram), eEntry.EntryOnly); } }

        public void SetOrderEntry(string Value, eProgram Program)
        {
            SaveInfo("Entry", Program, Value);
        }

        public bool OrderCheck { get { return IsYes("Check", string.Empty, lclProgram); } }

        public void SetOrderCheck(string Value, eProgram Program)
        {
            SaveInfo("Check", Program, Value);
        }

        /// <summary>
        /// The stored text is a member name; SetDetail adds the eDetail prefix before saving.
        /// </summary>
        public eDetail Detail { get { return ToEnum(FindInfoString("TarePackDetail", string.Empty, lclProgram), eDetail.eDetailNone); } }
        /// <summary>
        /// eDetailBoth turns on both TareDetail and PackDetail.
        /// </summary>
        public bool TareDetail { get { return Detail == eDetail.eDetailTare || Detail == eDetail.eDetailBoth; } }
        public bool PackDetail { get { return Detail == eDetail.eDetailPack || Detail == eDetail.eDetailBoth; } }

        public void SetDetail(string Value, eProgram Program)
        {
            // Example: "Tare" is stored as "eDetailTare", which ToEnum matches on its first try.
            SaveInfo("TarePackDetail", Program, "eDetail" + Value);
        }

        public bool HeaderID { get { return IsYes("HeaderID", string.Empty, lclProgram); } }

        public void SetHeaderID(string Value, eProgram Program)
        {
            SaveInfo("HeaderID", Program, Value);
        }

        public bool HeaderExtra { get { return IsYes("HeaderExtra", string.Empty, lclProgram); } }

        public void SetHeaderExtra(string Value, eProgram Program)
        {
            SaveInfo("HeaderExtra", Program, Value);
        }

        /// <summary>
        /// The text of the current program's row, empty when absent.
        /// </summary>
        public string Warehouse { get { return FindInfoString("Warehouse", string.Empty, lclProgram); } }

        public void SetWhse(string Value, eProgram Program)
        {
            SaveInfo("Warehouse", Program, Value);
        }

        public eWarehouseFlags WarehouseFlag
        {
            set { SaveInfo("WarehouseFlag", value.ToString()); }
        }

        public eShortage Shortage { get { return ToEnum(FindInfoString("Shortage", string.Empty, lclProgram), eShortage.eShortageAllow); } }

        public void SetShortage(string Value, eProgram Program)
        {
            // Stored with the eShortage prefix, so "Confirm" becomes "eShortageConfirm".
            SaveInfo("Shortage", Program, "eShortage" + Value);
        }

        /// <summary>
        /// Read from the number column, not the text; no row gives 0, eOverageNotAllowed.
        /// </summary>
        public eOverage Overage { get { return (eOverage)FindIfExists("Overage", lclProgram); } }

        public void SetOverage(string Value, eProgram Program)
        {
            // Stores the text as given and TranslateOverage's number in InfoNumber; "AllowVerify"
            // stores 3, which Overage turns back into eOverageAllowVerify.
            SaveInfo("Overage", string.Empty, Program, false, false, (int)TranslateOverage(Value), Value);
        }

        /// <summary>Allow, Verify or AllowVerify; anything else is not allowed.</summary>
        public eOverage TranslateOverage(string Value)
        {
            // Trimmed and compared in upper case, so " allow " matches ALLOW; null counts as
            // empty.
            switch ((Value ?? string.Empty).Trim().ToUpper())
            {
                case "ALLOW": return eOverage.eOverageAllowed;
                case "VERIFY": return eOverage.eOverageVerify;
                case "ALLOWVERIFY": return eOverage.eOverageAllowVerify;
            }
            return eOverage.eOverageNotAllowed;
        }

        public int OveragePct { get { return FindIfExists("OveragePct", lclProgram); } }

        public void SetOveragePct(int Value, eProgram Program)
        {
            SaveInfo("OveragePct", Program, Value);
        }

        public bool Report { get { return IsYes("Report", string.Empty, lclProgram); } }

        public void setReport(string Value, eProgram Program)
        {
            SaveInfo("Report", Program, Value);
        }

        /// <summary>
        /// Each of these four defaults to InitiallyOn when its row is absent or unreadable.
        /// </summary>
        public eShow ShowExpected { get { return ToEnum(FindInfoString("ShowExpected", string.Empty, lclProgram), eShow.InitiallyOn); } }
        public eShow ShowCompleted { get { return ToEnum(FindInfoString("ShowCompleted", string.Empty, lclProgram), eShow.InitiallyOn); } }
        public eShow StatusComplete { get { return ToEnum(FindInfoString("StatusComplete", string.Empty, lclProgram), eShow.InitiallyOn); } }
        public eShow StatusPosted { get { return ToEnum(FindInfoString("StatusPosted", string.Empty, lclProgram), eShow.InitiallyOn); } }

        public void SetShowExpected(ref string Value, eProgram Program)
        {
            SaveInfo("ShowExpected", Program, Value);
        }

        public bool GetVerify(eProgram Program)
        {
            // Reads the given program, not the current one.
            return IsYes("Verify", string.Empty, Program);
        }

        public void SetVerify(eProgram Program, bool Value)
        {
            SaveInfo("Verify", Program, Value);
        }

        /// <summary>The printer of the current program, else the one chosen for all.</summary>
        public string Printer { get { return FindInfoString("Printer", string.Empty, lclProgram); } }

        public bool SetPrinter(string Value, eProgram Program)
        {
            // Saved per program and permanent, so a printer chosen on the device survives new
            // server settings.
            SaveInfo("Printer", Program, string.Empty, Value, true);
            // Always returns true; the save itself reports failures only to the log.
            return true;
        }

        public void setPrinterSelection(string Value)
        {
            SaveInfo("PrinterSelection", Value);
        }

        public string Scale { get { return FindInfoString("Scale", string.Empty, lclProgram); } }

        public bool SetScale(string Value, eProgram Program)
        {
            // Saved like SetPrinter: per program and permanent.
            SaveInfo("Scale", Program, string.Empty, Value, true);
            return true;
        }

        /// <summary>
        /// Device-wide, while Scale itself is read per program.
        /// </summary>
        public eScaleSelection ScaleSelection { get { return ToEnum(FindInfoString("ScaleSelection"), eScaleSelection.Disable); } }

        public void setScaleSelection(string Value)
        {
            SaveInfo("ScaleSelection", Value);
        }

        public eTextEntry TextEntry { get { return ToEnum(FindInfoString("TextEntry", string.Empty, lclProgram), eTextEntry.eSimple); } }

        public void setTextEntry(eProgram Program, string Value)
        {
            SaveInfo("TextEntry", Program, Value);
        }

        public bool TextClear { get { return IsYes("TextClear", string.Empty, lclProgram); } }

        public void setTextClear(eProgram Program, string Value)
        {
            SaveInfo("TextClear", Program, Value);
        }

        public bool TextDescription { get { return IsYes("TextDescription", string.Empty, lclProgram); } }

        public void setTextDescription(eProgram Program, string Value)
        {
            SaveInfo("TextDescription", Program, Value);
        }

        public bool InputCartons { get { return IsYes("InputCartons", string.Empty, lclProgram); } }

        public void setInputCartons(eProgram Program, string Value)
        {
            SaveInfo("InputCartons", Program, Value);
        }

        /// <summary>
        /// Cartons when no row exists.
        /// </summary>
        public string CartonLabel { get { return FindIfExists("CartonLabel", lclProgram, "Cartons"); } }

        public void setCartonLabel(eProgram Program, string Value)
        {
            SaveInfo("CartonLabel", Program, Value);
        }

        public eXFlag XFlag { get { return ToEnum(FindInfoString("XFlag", string.Empty, lclProgram), eXFlag.Disable); } }

        public void setXFlag(eProgram Program, string Value)
        {
            SaveInfo("XFlag", Program, Value);
        }

        public void setXOption(eProgram Program, string Value)
        {
            SaveInfo("XOption", Program, Value);
        }

        #endregion

        #region List columns

        // A column not set is not shown (-1); the order, stock code and quantity columns default
        // to 0, 1 and 2.
        private int Column(string Code, int Default)
        {
            // Looks up the current program's row, then the universal one, and returns its number.
            return FindIfExists(Code, lclProgram, Default);
        }

        public int GetOrderColumn { get { return Column("OrderColumn", 0); } }
        public int GetStockCodeColumn { get { return Column("StkColumn", 1); } }
        public int GetQtyColumn { get { return Column("QtyColumn", 2); } }
        public int GetBinColumn { get { return Column("BinColumn", -1); } }
        public int GetWhseColumn { get { return Column("WhseColumn", -1); } }
        public int GetLineColumn { get { return Column("LineColumn", -1); } }
        public int GetDescColumn { get { return Column("DescColumn", -1); } }
        public int GetCodeColumn { get { return Column("CodeColumn", -1); } }
        public int GetLotColumn { get { return Column("LotColumn", -1); } }

        /// <summary>The number of columns shown, so the item column comes after the last.</summary>
        public int Columns
        {
            get
            {
                // Example: with only the defaults the values are 0, 1, 2 and six times -1, so the
                // largest is 2 and Columns is 3; a LotColumn of 5 makes it 6.
                int[] c = { GetOrderColumn, GetStockCodeColumn, GetQtyColumn, GetBinColumn, GetWhseColumn, GetLineColumn, GetDescColumn, GetCodeColumn, GetLotColumn };
                int max = -1;
                foreach (int i in c) if (i > max) max = i;
                return max + 1;
            }
        }

        public void SetOrderColumn(eProgram Program, int Value) { SaveInfo("OrderColumn", Program, Value); }
        public void SetStockCodeColumn(eProgram Program, int Value) { SaveInfo("StkColumn", Program, Value); }
        public void SetQtyColumn(eProgram Program, int Value) { SaveInfo("QtyColumn", Program, Value); }
        public void SetBinColumn(eProgram Program, int Value) { SaveInfo("BinColumn", Program, Value); }
        public void SetWhseColumn(eProgram Program, int Value) { SaveInfo("WhseColumn", Program, Value); }
        public void SetLineColumn(eProgram Program, int Value) { SaveInfo("LineColumn", Program, Value); }
        public void SetDescColumn(eProgram Program, int Value) { SaveInfo("DescColumn", Program, Value); }
        public void SetCodeColumn(eProgram Program, int Value) { SaveInfo("CodeColumn", Program, Value); }
        public void SetLotColumn(eProgram Program, int Value) { SaveInfo("LotColumn", Program, Value); }

        public int WidthOrderColumn
        {
            // Widths are device-wide, read from the eUnknown row or the universal one.
            get { return FindIfExists("OrderWidth", eProgram.eUnknown, 10); }
            set { SaveInfo("OrderWidth", value); }
        }

        public int WidthStockCodeColumn
        {
            get { return FindIfExists("ItemWidth", eProgram.eUnknown, 15); }
            set { SaveInfo("ItemWidth", value); }
        }

        public int WidthBinColumn
        {
            get { return FindIfExists("BinWidth", eProgram.eUnknown, 10); }
            set { SaveInfo("BinWidth", value); }
        }

        public int WidthLineColumn { get { return FindIfExists("LineWidth", eProgram.eUnknown, 4); } }

        public bool ShowUOM
        {
            get { return IsYes("ShowUOM"); }
            set { SaveInfo("ShowUOM", eProgram.eUnknown, value); }
        }

        public bool LongQty
        {
            get { return IsYes("LongQty"); }
            set { SaveInfo("LongQty", eProgram.eUnknown, value); }
        }

        #endregion

        #region Options

        public bool UpdSerialLocation
        {
            get { return IsYes("UpdSerialLocation"); }
            set { SaveInfo("UpdSerialLocation", eProgram.eUnknown, value); }
        }

        /// <summary>
        /// Matched as a substring of the upper-cased text, so the word only needs to appear
        /// somewhere in it; no row gives ePostDate.
        /// </summary>
        public eDateToUse GetDateToUse { get { return FindInfoString("DateToUse").ToUpper().Contains("SYSPRO") ? eDateToUse.eSYSPRO : eDateToUse.ePostDate; } }

        public void SetDateToUse(string Value)
        {
            SaveInfo("DateToUse", Value);
        }

        public int Issue
        {
            set { SaveInfo("Issue", value); }
        }

        public string Special
        {
            get { return FindInfoString("Special"); }
            set { SaveInfo("Special", value); }
        }

        public eYesNo IMClear
        {
            set { SaveInfo("IMClear", value.ToString()); }
        }

        public eWhseTransfer TransferMethod { get { return ToEnum(FindInfoString("TransferMethod"), eWhseTransfer.eInOut); } }

        public void SetTransferMethod(string Value)
        {
            SaveInfo("TransferMethod", Value);
        }

        public eFirstScan FirstScan
        {
            get { return lclFirstScan; }
            // Changes the cached value only; SetFirstScan also saves it.
            set { lclFirstScan = value; }
        }

        public void SetFirstScan(string Value)
        {
            SaveInfo("FirstScan", Value);
            // Keeps the cache in step with the saved row without a full Read.
            lclFirstScan = ToEnum(Value, eFirstScan.eDefault);
        }

        public void setScanFirst(string Value)
        {
            // Saved under ScanFirst, a different code from the FirstScan row that Read and
            // SetFirstScan use.
            SaveInfo("ScanFirst", Value);
        }

        public eBinTable BinTable { get { return ToEnum(FindInfoString("BinTable"), eBinTable.None); } }

        public void SetBinTable(string Value)
        {
            SaveInfo("BinTable", Value);
        }

        public eStockTable StockTable { get { return ToEnum(FindInfoString("StockTable"), eStockTable.Query); } }

        public void SetStockTable(string Value)
        {
            SaveInfo("StockTable", Value);
        }

        public bool GetCaseFlag { get { return IsYes("CaseFlag"); } }

        public void SetCaseFlag(string Value)
        {
            SaveInfo("CaseFlag", Value);
        }

        public bool GetQtyFlag { get { return IsYes("QtyFlag"); } }

        public void SetQtyFlag(string Value)
        {
            SaveInfo("QtyFlag", Value);
        }

        public bool Serials
        {
            get { return IsYes("Serials"); }
            set { SaveInfo("Serials", eProgram.eUnknown, value); }
        }

        public bool SameSerials
        {
            get { return IsYes("SameSerials"); }
            set { SaveInfo("SameSerials", eProgram.eUnknown, value); }
        }

        public bool SerialsByBin
        {
            get { return IsYes("SerialsByBin"); }
            set { SaveInfo("SerialsByBin", eProgram.eUnknown, value); }
        }

        /// <summary>Lots Yes or Auto turns lots on; Auto also numbers them automatically.</summary>
        public bool Lots { get { return IsYes("Lots") || AutoLots; } }
        /// <summary>
        /// Compares the Lots text with "Auto" ignoring case; "Yes" turns Lots on without AutoLots.
        /// </summary>
        public bool AutoLots { get { return IsValue("Auto", "Lots"); } }

        public void SetLots(string Value)
        {
            SaveInfo("Lots", Value);
        }

        public bool Bins
        {
            get { return IsYes("Bins"); }
            set { SaveInfo("Bins", eProgram.eUnknown, value); }
        }

        public bool GIT
        {
            get { return IsYes("GIT"); }
            set { SaveInfo("GIT", eProgram.eUnknown, value); }
        }

        public bool GITAuto
        {
            get { return IsYes("GITAuto"); }
            set { SaveInfo("GITAuto", eProgram.eUnknown, value); }
        }

        public bool FIFO
        {
            get { return IsYes("FIFO"); }
            set { SaveInfo("FIFO", eProgram.eUnknown, value); }
        }

        public eECC ECC { get { return ToEnum(FindInfoString("ECC"), eECC.DisableECC); } }

        public void SetECC(string Value)
        {
            SaveInfo("ECC", Value);
        }

        public void setScreen(ref string Value)
        {
            SaveInfo("Screen", Value);
        }

        public char ScanStart
        {
            // SplitScan cuts the scan before every occurrence of this character.
            get { string s = FindInfoString("Start"); return s.Length > 0 ? s[0] : '<'; }
        }

        public char ScanEnd
        {
            get { string s = FindInfoString("End"); return s.Length > 0 ? s[0] : '>'; }
        }

        public void setStartFlag(ref string Value)
        {
            SaveInfo("Start", Value);
        }

        public void setEndFlag(ref string Value)
        {
            SaveInfo("End", Value);
        }

        public string ScanPartial
        {
            get { return FindInfoString("ScanPartial"); }
            set { SaveInfo("ScanPartial", value); }
        }

        public string ScanAppend
        {
            get { return FindInfoString("ScanAppend"); }
            set { SaveInfo("ScanAppend", value); }
        }

        /// <summary>The default codes for the parts of a scan, from the ScanList setting.</summary>
        public string[] ScanList { get { return FindInfoString("ScanList").Split(','); } }

        /// <summary>
        /// Splits a scan before each start character, so "&lt;S&gt;ABC&lt;Q&gt;5" gives
        /// "&lt;S&gt;ABC" and "&lt;Q&gt;5".
        /// </summary>
        public string[] SplitScan(string Input)
        {
            List<string> items = new List<string>();
            if (string.IsNullOrEmpty(Input)) return items.ToArray();
            int start = 0;
            // Starting at 1 keeps a leading start character in the first item instead of giving an
            // empty item; text before the first start character stays in its own item, so "AB<Q>5"
            // gives "AB" and "<Q>5".
            for (int i = 1; i < Input.Length; i++)
            {
                // ScanStart is looked up again for every character.
                if (Input[i] == ScanStart)
                {
                    items.Add(Input.Substring(start, i - start));
                    start = i;
                }
            }
            // The tail after the last cut is always added, so input without a start character
            // comes back as one item.
            items.Add(Input.Substring(start));
            return items.ToArray();
        }

        /// <summary>A scan ending with the partial character is partial; the character is removed.</summary>
        public bool CheckPartial(ref string Item)
        {
            return StripEnd(ref Item, ScanPartial);
        }

        /// <summary>A scan ending with the append character is appended; the character is removed.</summary>
        public bool CheckAppend(ref string Item)
        {
            return StripEnd(ref Item, ScanAppend);
        }

        private static bool StripEnd(ref string Item, string Marker)
        {
            // Only the first character of the marker is compared, and one character is removed:
            // with ScanPartial "*", "ABC*" becomes "ABC" and the result is true; an empty marker
            // never matches.
            if (string.IsNullOrEmpty(Marker) || string.IsNullOrEmpty(Item) || !Item.EndsWith(Marker.Substring(0, 1))) return false;
            Item = Item.Substring(0, Item.Length - 1);
            return true;
        }

        public string PackCode
        {
            get { return FindInfoString("PackCode"); }
            set { SaveInfo("PackCode", value); }
        }

        /// <summary>
        /// Length of the stored code, 0 when absent.
        /// </summary>
        public int PackCodeLen { get { return PackCode.Length; } }

        public string PackFlag
        {
            set { SaveInfo("PackFlag", value); }
        }

        public ePackFlag PackStatus
        {
            // Write-only; Read resets it to None.
            set { lclPackStatus = value; }
        }

        public string TareCode
        {
            get { return FindInfoString("TareCode"); }
            set { SaveInfo("TareCode", value); }
        }

        public int TareCodeLen { get { return TareCode.Length; } }

        public string DimensionCode
        {
            get { return FindInfoString("DimensionCode"); }
            set { SaveInfo("DimensionCode", value); }
        }

        public int DimensionCodeLen { get { return DimensionCode.Length; } }

        /// <summary>
        /// Each tap option defaults to Ignore.
        /// </summary>
        public eTapOptions ItemTap { get { return ToEnum(FindInfoString("ItemTap"), eTapOptions.Ignore); } }
        public eTapOptions QuantityTap { get { return ToEnum(FindInfoString("QuantityTap"), eTapOptions.Ignore); } }
        public eTapOptions BinTap { get { return ToEnum(FindInfoString("BinTap"), eTapOptions.Ignore); } }
        public eTapOptions OtherTap { get { return ToEnum(FindInfoString("OtherTap"), eTapOptions.Ignore); } }
        public string setItemTap { set { SaveInfo("ItemTap", value); } }
        public string setQuantityTap { set { SaveInfo("QuantityTap", value); } }
        public string setBinTap { set { SaveInfo("BinTap", value); } }
        public string setOtherTap { set { SaveInfo("OtherTap", value); } }

        public eScanner ScannerType { get { return ToEnum(FindInfoString("ScannerType"), eScanner.None); } }
        public string setScannerType { set { SaveInfo("ScannerType", value); } }
        public eScanType ScanType { get { return ToEnum(FindInfoString("ScanType"), eScanType.Standard); } }
        public string setScanType { set { SaveInfo("ScanType", value); } }
        public string setBoxFlag { set { SaveInfo("BoxFlag", value); } }

        public void setScanKeyCode(string Value)
        {
            SaveInfo("ScannerKeyCode", Value);
        }

        public eScanInterface ScanInterface { get { return ToEnum(FindInfoString("ScanInterface"), eScanInterface.ScanInterfaceNone); } }

        public void setScanInterface(string Value)
        {
            SaveInfo("ScanInterface", Value);
        }

        public bool Query
        {
            get { return IsYes("Query"); }
            set { SaveInfo("Query", eProgram.eUnknown, value); }
        }

        public int CleanDays
        {
            // 7 days when absent; CleanTables reads CleanInterval instead.
            get { return FindIfExists("CleanDays", eProgram.eUnknown, 7); }
            set { SaveInfo("CleanDays", value); }
        }

        public DateTime Cleaned
        {
            // Parsed with the invariant culture, the same form the setter writes; unreadable or
            // missing text gives DateTime.MinValue, which makes CleanTables report a clean as due.
            get { DateTime d; return DateTime.TryParse(FindInfoString("Cleaned"), CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : DateTime.MinValue; }
            // Permanent, so the last clean time survives ClearTable(true).
            set { SavePermanent("Cleaned", value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)); }
        }

        /// <summary>True when the last clean is older than CleanInterval days (1 when not set).</summary>
        public bool CleanTables()
        {
            // Read from the universal row directly; this lookup has no further fallback.
            int days = FindIfExists("CleanInterval", eProgram.eUniversal, 1);
            // Example: a last clean two days ago and no interval row give 2 >= 1, true; with no
            // Cleaned row the age counts from DateTime.MinValue and is far above any usual
            // interval.
            return DateTime.Now.Subtract(Cleaned).TotalDays >= days;
        }

        public bool AutoUpdate { get { return IsYes("AutoUpdate"); } }

        /// <summary>
        /// True when absent; only No turns it off.
        /// </summary>
        public bool Network { get { return IsNotNo("Network"); } }

        public bool ListviewPartials { get { return IsYes("ListviewPartials"); } }

        // Errors always pop up unless turned off; sound and a red background only when set.
        public bool ErrColor { get { return IsYes("Color", "Errors"); } }
        public bool ErrPopup { get { return IsNotNo("Popup", "Errors"); } }
        public bool ErrSound { get { return IsYes("Sound", "Errors"); } }

        public void SetError(string Name, string Value)
        {
            // Saved with the name as Code and Errors as SubCode, device-wide, which are the pairs
            // ErrColor, ErrPopup and ErrSound read.
            SaveInfo(Name, "Errors", Value, false);
        }

        // Numbers of beeps, and the pause between them in milliseconds.
        public int BeepSuccess { get { return ToInt(FindInfoString("Success", "Beeps"), 1); } }
        /// <summary>
        /// Parsed from the text, so a non-number falls back to the default shown.
        /// </summary>
        public int BeepFailure { get { return ToInt(FindInfoString("Failure", "Beeps"), 3); } }
        public int BeepInterval { get { return ToInt(FindInfoString("Interval", "Beeps"), 200); } }

        public void SetBeeps(string Name, string Value)
        {
            SaveInfo(Name, "Beeps", Value, false);
        }

        public int FlashCount { get { return ToInt(FindInfoString("Count", "ScreenFlash"), 0); } }
        /// <summary>
        /// FlashCount defaults to 0 and FlashInterval to 250.
        /// </summary>
        public int FlashInterval { get { return ToInt(FindInfoString("Interval", "ScreenFlash"), 250); } }

        public void SetScreenFlash(string Name, string Value)
        {
            SaveInfo(Name, "ScreenFlash", Value, false);
        }

        public string BTNCalendar { set { SaveInfo("Calendar", "Button", value, false); } }
        public string BTNAddress { set { SaveInfo("Address", "Button", value, false); } }
        public string BTNToDo { set { SaveInfo("ToDo", "Button", value, false); } }
        public string BTNMemo { set { SaveInfo("Memo", "Button", value, false); } }
        public string BTNCalculator { set { SaveInfo("Calculator", "Button", value, false); } }
        public string BTNFind { set { SaveInfo("Find", "Button", value, false); } }
        public string BTNScrollUp { set { SaveInfo("ScrollUp", "Button", value, false); } }
        public string BTNScrollDown { set { SaveInfo("ScrollDown", "Button", value, false); } }
        public string BTNHome { set { SaveInfo("Home", "Button", value, false); } }
        public string BTNMenu { set { SaveInfo("Menu", "Button", value, false); } }

        /// <summary>
        /// 20 when absent.
        /// </summary>
        public int BinLength { get { return FindIfExists("BinLength", eProgram.eUnknown, 20); } }
        public int WarehouseLength { get { return FindIfExists("WarehouseLength", eProgram.eUnknown, 10); } }

        /// <summary>
        /// Per current program; None when absent or unreadable.
        /// </summary>
        public eUOM UOM { get { return ToEnum(FindInfoString("UOM", string.Empty, lclProgram), eUOM.None); } }

        #endregion

        #region Document keys

        /// <summary>The key type saved under Name (InvKey, SOKey ...) with its usual length.</summary>
        private InfoKey GetKey(string Name, int Length)
        {
            InfoKey key = new InfoKey(Name, Length);
            // A device-wide lookup with the universal fallback, whatever the current program.
            InfoRow row = Find(Name, string.Empty, eProgram.eUnknown);
            if (row != null)
            {
                // The kind comes from the number column, 0 Alpha and 1 Numeric; the row's text is
                // not read.
                key.Key = (eKey)row.InfoNumber;
                // Marks that a row exists, even when it keeps the key Alpha.
                key.bKeySet = true;
            }
            return key;
        }

        /// <summary>Numeric (or N) is a numeric key; anything else is alpha.</summary>
        public eKey setKey(string Value)
        {
            string s = (Value ?? string.Empty).Trim().ToUpper();
            // Example: "n" and " Numeric " give Numeric; "Num" or null give Alpha.
            return (s == "NUMERIC" || s == "N") ? eKey.Numeric : eKey.Alpha;
        }

        /// <summary>
        /// Each call builds a new InfoKey from the rows, so changes to one returned object do not
        /// reach the next.
        /// </summary>
        public InfoKey InvKey { get { return GetKey("InvKey", 30); } }
        public InfoKey SOKey { get { return GetKey("SOKey", 15); } }
        public InfoKey SOLineKey { get { return GetKey("SOLineKey", 4); } }
        public InfoKey MDNKey { get { return GetKey("MDNKey", 15); } }
        public InfoKey POKey { get { return GetKey("POKey", 15); } }
        public InfoKey LotKey { get { return GetKey("LotKey", 50); } }
        public InfoKey SerialKey { get { return GetKey("SerialKey", 30); } }
        public InfoKey JobKey { get { return GetKey("JobKey", 15); } }
        public InfoKey ReqKey { get { return GetKey("ReqKey", 10); } }
        public InfoKey CustomerKey { get { return GetKey("CustomerKey", 15); } }
        public InfoKey GITKey { get { return GetKey("GITKey", 20); } }
        public InfoKey GRNKey { get { return GetKey("GRNKey", 20); } }
        public InfoKey InspectionKey { get { return GetKey("InspectionKey", 20); } }
        public InfoKey PalleteCartonKey { get { return GetKey("PalleteCartonKey", 20); } }
        public InfoKey TicketKey { get { return GetKey("TicketKey", 20); } }

        #endregion

        #region Updates

        /// <summary>Notes that a reference table was updated now (or at the server's time).</summary>
        public void Updated(string Name)
        {
            Updated(Name, DateTime.Now);
        }

        public void Updated(string Name, DateTime When)
        {
            // Stored with Updated as Code and the table name as SubCode, permanent and in
            // invariant form, so the stamps survive new server settings.
            SaveInfo("Updated", Name, When.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), true);
        }

        /// <summary>" (date time)" of the last update, or empty.</summary>
        public string WhenUpdated(string Name)
        {
            string s = FindInfoString("Updated", Name);
            return string.IsNullOrEmpty(s) ? string.Empty : " (" + s + ")";
        }

        /// <summary>The server's date and time (yyyyMMdd and HHmmss, or ISO), or null when they do not parse.</summary>
        public DateTime? StringToDate(string Date, string Time)
        {
            DateTime d;
            // The time is padded with zeros and cut to six digits: "0930" becomes "093000", read
            // as 09:30:00, a null time becomes midnight, and "930" becomes "930000", which fails
            // because 93 is no hour.
            if (DateTime.TryParseExact((Date ?? string.Empty) + (Time ?? string.Empty).PadRight(6, '0').Substring(0, 6), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return d;
            // The fallback joins date and time with a space and accepts any invariant form, such
            // as ISO text.
            if (DateTime.TryParse(Date + " " + Time, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return d;
            return null;
        }

        public bool InternalFtpExists()
        {
            // True when the InternalFtp row holds any text.
            return !string.IsNullOrEmpty(FindInfoString("InternalFtp"));
        }

        #endregion
    }
}
