/*
 * Keeps one stock-code record in memory and moves it to and from a StockCodes table in a SQL
 * Server Compact database. The constructor creates or widens the table, counts its rows and
 * prepares a parameterised insert. Lookup fills the fields from a matching row or clears them, and
 * Add or Replace write the fields back. iCount gates Lookup and the three Active checks. Lookup
 * keeps a one-entry cache keyed by the last code, which Add, Replace and the Serials setter
 * discard. Unit conversions, carton quantity, description text and quantity formatting all read
 * the currently loaded fields, and View and Style build a grid's data table and a column layout
 * that matches it.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;

namespace SelbeNo
{
	/// <summary>
	/// One instance is both the current record and the route to the table: the public fields and
	/// properties hold the record, and the methods read or write it through the db object given to
	/// the constructor.
	/// </summary>
	public class gclsStockCodes
	{
		private gclsDatabase db;
		/// <summary>
		/// Taken from db.Command in the constructor; the locked queries, updates and readers in
		/// this class run through it, while the insert has its own command.
		/// </summary>
		private SqlCeCommand cmd;

		private int CmdResponse;
		/// <summary>
		/// Prepared once by SetupInsertCmd with one named parameter per column; Add only fills in
		/// values and executes it.
		/// </summary>
		private SqlCeCommand insertCmd;
		
		private string sStockCode;
		public string StockCode
		{
			get
			{
				return sStockCode;
			}
			set
			{
				sStockCode = value;
			}
		}
		public string Description;
		public string LongDesc;

		/// <summary>
		/// Stored as its int in LotFlag (None 0, Traceable 1), so LotsActive counts Traceable rows
		/// as active.
		/// </summary>
		public enum eLots
		{
			None,
			Traceable
		};
		
		private eLots iLotFlag;
		public eLots Lots
		{
			get
			{
				return iLotFlag;
			}
		}
		/// <summary>
		/// Only "yes", in any letter case, gives Traceable; anything else, including an empty
		/// string, gives None, and a null value throws at ToLower. Only the field changes; nothing
		/// is written to the table.
		/// </summary>
		public void SetLots(string value)
		{
			switch(value.ToLower())
			{
				case "yes":
					iLotFlag = eLots.Traceable;
					break;
				default:
					iLotFlag = eLots.None;
					break;
			}
		}

		/// <summary>
		/// Stored as its int in SerialFlag (None 0, Manual 1, Batch 2), so SerialsActive treats
		/// both Manual and Batch as active.
		/// </summary>
		public enum eSerials
		{
			None,
			Manual,
			Batch
		};
		
		/// <summary>
		/// Code passed to the last Lookup; empty means no cached answer, which is why each path
		/// that writes rows sets it back to empty.
		/// </summary>
		string LookupCacheCode = string.Empty;
		private eSerials iSerialFlag;
		public eSerials Serials
		{
			get
			{

				return iSerialFlag;
			}
			// Unlike SetSerials, this writes straight to the table: it updates SerialFlag on the
			// row whose StockCode is the current sStockCode, passed through db.Fix, e.g. Batch is
			// written as 2. It clears the lookup cache so the next Lookup re-reads the row, but it
			// does not reset the SerialsActive count.
			set
			{
				LookupCacheCode = string.Empty; ;
				iSerialFlag = value;
				gmdlUtility.ExecuteNonQueryLocked(
					cmd,
					"UPDATE StockCodes SET SerialFlag=" 
					+ ((int)(iSerialFlag)) 
					+ " WHERE StockCode='" 
					+ db.Fix(sStockCode) + "'");
			}
		}
		/// <summary>
		/// "manual" and "batch", in any letter case, set those flags and anything else sets None;
		/// only the field changes.
		/// </summary>
		public void SetSerials(string value)
		{
			switch(value.ToLower())
			{
				case "manual":
					iSerialFlag = eSerials.Manual;
					break;
				case "batch":
					iSerialFlag = eSerials.Batch;
					break;
				default:
					iSerialFlag = eSerials.None;
					break;
			}
		}

		public enum eInspection
		{
			No,
			Yes
		};
		
		private eInspection iInspectionFlag;
		public eInspection Inspection
		{
			get
			{
				return iInspectionFlag;
			}
		}
		public void SetInspection(string value)
		{
			switch(value.ToLower())
			{
				case "yes":
					iInspectionFlag = eInspection.Yes;
					break;
				default:
					iInspectionFlag = eInspection.No;
					break;
			}
		}
		
		/// <summary>
		/// The string ConvertUOM overloads match unit names against sUOM, sAUOM and sOUOM, and use
		/// sUOM as the default target, as the enum overloads use Stocking.
		/// </summary>
		private string sUOM;
		public string UOM
		{
			get
			{
				return sUOM;
			}
			set
			{
				sUOM = value;
			}
		}
		private string sAUOM;
		public string AUOM
		{
			get
			{
				return sAUOM;
			}
			set
			{
				sAUOM = value;
			}
		}
		private string sOUOM;
		public string OUOM
		{
			get
			{
				return sOUOM;
			}
			set
			{
				sOUOM = value;
			}
		}
		public string MUOM;
		
		/// <summary>
		/// True means a value in that unit is multiplied by its quantity on the way to the base
		/// unit; false means it is divided.
		/// </summary>
		private bool bAUOMMultiply;
		private bool bOUOMMultiply;
		public bool MUOMMultiply;

		/// <summary>
		/// Clear sets these to 1 so an empty record converts values unchanged; a quantity of 0
		/// makes the divide path return the value as is.
		/// </summary>
		private decimal dAUOMQuantity;
		private decimal dOUOMQuantity;
		public decimal MUOMQuantity;

		private int iScanQuantity;

		public decimal AUOMQuantity
		{
			get
			{
				return dAUOMQuantity;
			}
			set
			{
				dAUOMQuantity = value;
			}
		}
		public decimal OUOMQuantity
		{
			get
			{
				return dOUOMQuantity;
			}
			set
			{
				dOUOMQuantity = value;
			}
		}
		public int ScanQuantity
		{
			get
			{
				return iScanQuantity;
			}
			set
			{
				iScanQuantity = value;
			}
		}
		public bool AUOMMultiply
		{
			get
			{
				return bAUOMMultiply;
			}
			set
			{
				bAUOMMultiply = value;
			}
		}
		public bool OUOMMultiply
		{
			get
			{
				return bOUOMMultiply;
			}
			set
			{
				bOUOMMultiply = value;
			}
		}

		/// <summary>
		/// CartonQty returns CtnQuantity for the CFF, EBQ and PAN settings.
		/// </summary>
		public int CtnQuantity;
		public int PltQuantity;

		/// <summary>
		/// Stored as 0 or 1, so ECCActive counts rows with Yes.
		/// </summary>
		public enum eYesNo
		{
			No,
			Yes
		};

		public eYesNo ECC;
		public eYesNo LPRequired;
		public int LPStdQty;
		public string WarehouseToUse;

		/// <summary>
		/// Same rule as SetLots: only "yes", in any letter case, gives Yes.
		/// </summary>
		public void SetECC(string value)
		{
			switch(value.ToLower())
			{
				case "yes":
					ECC = eYesNo.Yes;
					break;
				default:
					ECC = eYesNo.No;
					break;
			}
		}
		public void SetLPRequired(string value)
		{
			switch(value.ToLower())
			{
				case "yes":
					LPRequired = eYesNo.Yes;
					break;
				default:
					LPRequired = eYesNo.No;
					break;
			}
		}

		#region Checks
		/// <summary>
		/// Returns false without querying when no rows are counted. Otherwise the first call runs
		/// the count and keeps it, and later calls reuse it until Add resets it to -1.
		/// </summary>
		public bool ECCActive()
		{
			if(this.iCount == 0)
				return false;
			if(static_ECCActive_iResponse == -1)
				static_ECCActive_iResponse = db.ExecuteScalerInteger("Select count(*) from StockCodes Where ECC > 0"); 
			return (static_ECCActive_iResponse > 0);
		}
		/// <summary>
		/// A per-instance cache despite its prefix; -1 means the count has not been run yet.
		/// </summary>
		private int static_ECCActive_iResponse = -1;
		/// <summary>
		/// Same caching as ECCActive, checked against SerialFlag.
		/// </summary>
		public bool SerialsActive()
		{
			if(this.iCount==0)
				return false;
			if(static_SerialsActive_iResponse == -1)
				static_SerialsActive_iResponse = db.ExecuteScalerInteger("Select count(*) from StockCodes Where SerialFlag > 0");
			return (static_SerialsActive_iResponse > 0);
		}
		private int static_SerialsActive_iResponse = -1;
		/// <summary>
		/// Same caching as ECCActive, checked against LotFlag.
		/// </summary>
		public bool LotsActive()
		{
			if(this.iCount==0)
				return false;
			if(static_LotsActive_iResponse == -1)
				static_LotsActive_iResponse = db.ExecuteScalerInteger("Select count(*) from StockCodes Where LotFlag > 0"); 
			return (static_LotsActive_iResponse > 0);
		}
		private int static_LotsActive_iResponse = -1;
		#endregion

		/// <summary>
		/// NotSet means the setting has not been read yet; Undefined means it was read but not
		/// recognised, and CartonQty then returns 0.
		/// </summary>
		public enum eCartonInfo
		{
			NotSet,
			Undefined,
			AUOM,
			CFF,
			EBQ,
			PAN
		};
		public enum eCartonFlag
		{
			NotSet,
			Divide,
			Multiply,
			Percentage
		};
		/// <summary>
		/// Both start at NotSet and are filled from GlobalInfo settings on the first CartonQty
		/// call; Clear does not reset them, so each setting is read once per instance.
		/// </summary>
		public eCartonInfo CartonInfo;
		public eCartonFlag CartonFlag;

		/// <summary>
		/// Returns the carton size for the current record. The CartonInfo setting chooses the
		/// source: AUOM gives dAUOMQuantity, CFF, EBQ and PAN give CtnQuantity, and anything else
		/// gives 0. For example, "ebq" with CtnQuantity 24 returns 24. The result depends on
		/// CartonInfo only, not on CartonFlag.
		/// </summary>
		public decimal CartonQty()
		{
			if(this.CartonInfo == eCartonInfo.NotSet)
			{
				string sInfo = GlobalInfo.Info.FindInfoString("CartonInfo").ToLower();
				switch(sInfo)
				{
					case "auom":
						CartonInfo = eCartonInfo.AUOM;
						break;
					case "cff":
						CartonInfo = eCartonInfo.CFF;
						break;
					case "ebq":
						CartonInfo = eCartonInfo.EBQ;
						break;
					case "pan":
						CartonInfo =eCartonInfo.PAN;
						break;
					default:
						CartonInfo = eCartonInfo.Undefined;
						break;
				}
			}
			// An empty or unrecognised setting falls back to Divide, so neither flag is still
			// NotSet after the first call.
			if(this.CartonFlag == eCartonFlag.NotSet)
			{
				string sInfo = GlobalInfo.Info.FindInfoString("CartonFlag").ToLower();
				switch(sInfo)
				{
					case "multiply":
						CartonFlag = eCartonFlag.Multiply;
						break;
					case "percentage":
						CartonFlag = eCartonFlag.Percentage;
						break;
					default:
						CartonFlag = eCartonFlag.Divide;
						break;
				}
			}

			switch(this.CartonInfo)
			{
				case eCartonInfo.AUOM:
					return dAUOMQuantity;
				case eCartonInfo.CFF:
					return CtnQuantity;
				case eCartonInfo.EBQ:
					return CtnQuantity;
				case eCartonInfo.PAN:
					return CtnQuantity;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Set in the constructor from the StockDesc setting; the comparison is case-sensitive, so
		/// only "Long", "None" and "Both" change the display.
		/// </summary>
		public string ShowDesc = string.Empty;
		/// <summary>
		/// "Long" prefers LongDesc but falls back to Description when LongDesc is empty. "Both"
		/// joins them with a slash, e.g. "Bolt/M8 zinc", and gives Description alone when LongDesc
		/// is empty.
		/// </summary>
		public object DescriptionDisplay
		{
			get
			{
				switch(ShowDesc)
				{
					case "Long":
						if(LongDesc.Length > 0)
							return LongDesc;
						return Description;
					case "None":
						return string.Empty;
					case "Both":
						if(LongDesc.Length > 0)
							return Description + "/" + LongDesc;
						return Description;
					default:
						return Description;
				}
			}
		}

		private int iDecimals;
		private string sFormat;
		/// <summary>
		/// Setting Decimals also rebuilds sFormat, e.g. 2 gives "N2". ReadValues and Clear set the
		/// property rather than the field, so the format always follows the decimals.
		/// </summary>
		public int Decimals
		{
			get
			{
				return iDecimals;
			}
			set
			{
				iDecimals = value;
				sFormat = "N" + iDecimals.ToString();
			}
		}
		/// <summary>
		/// Uses the standard N format, so 1234.5 with 2 decimals prints as 1,234.50 under a culture
		/// that groups with commas. Before Decimals is first set, sFormat is null and the general
		/// format applies.
		/// </summary>
		public string QuantityToString(decimal Quantity)
		{
			return Quantity.ToString(sFormat);
		}

		/// <summary>
		/// Math.Round with no mode rounds halves to even: with 2 decimals, 2.345 gives 2.34 and
		/// 2.355 gives 2.36.
		/// </summary>
		public decimal Rounded(decimal Value)
		{
			return Math.Round(Value,iDecimals);
		}
		
		/// <summary>
		/// Converts into the stocking unit.
		/// </summary>
		public decimal ConvertUOM(decimal Value, gclsInfo.eUOM FromUOM)
		{
			return ConvertUOM(Value, FromUOM, gclsInfo.eUOM.Stocking);
		}
		/// <summary>
		/// Only Alternate and Other have conversions; any other unit leaves the value as it is. The
		/// second switch converts Result, so when both ends are non-stocking units the two
		/// conversions are chained.
		/// </summary>
		public decimal ConvertUOM(decimal Value, gclsInfo.eUOM FromUOM, gclsInfo.eUOM ToUOM)
		{
			decimal Result = Value;
			switch(FromUOM)
			{
				case gclsInfo.eUOM.Alternate:
					Result = ConvertAUOM(Value);
					break;
				case gclsInfo.eUOM.Other:
					Result = ConvertOUOM(Value);
					break;
			}
			switch(ToUOM)
			{
				case gclsInfo.eUOM.Alternate:
					// Example: with dAUOMQuantity 12 and AUOMMultiply true, 2 from Alternate
					// becomes 24 in the first switch, and converting 24 to Alternate here divides
					// it back to 2.
					Result = ConvertAUOM(Result, true);
					break;
				case gclsInfo.eUOM.Other:
					Result = ConvertOUOM(Result, true);
					break;
			}
			return Result;
		}
		
		/// <summary>
		/// An empty target makes the overload below use sUOM.
		/// </summary>
		public decimal ConvertUOM(decimal Value, string FromUOM)
		{
			return ConvertUOM(Value, FromUOM, string.Empty);
		}
		public decimal ConvertUOM(decimal Value, string FromUOM, string ToUOM)
		{
			// With no source unit the value is returned unconverted, whatever the target is.
			if(String.IsNullOrEmpty(FromUOM))
				return Value;
			
			string TOUOM = sUOM;
			if(!String.IsNullOrEmpty(ToUOM))
				TOUOM = ToUOM;
			
			decimal Result = Value;
			// The checks run in order, so if the stocking unit name also equals sAUOM or sOUOM,
			// the stocking match wins and nothing is converted. A name that matches none of the
			// three also leaves the value unchanged.
			if(FromUOM == sUOM)
			{
				;
			}
			else if(FromUOM == sAUOM)
			{
				Result = ConvertAUOM(Value);
			}
			else if(FromUOM == sOUOM)
			{
				Result = ConvertOUOM(Value);
			}
			// The target step starts from the result of the FromUOM step, so the two
			// conversions are chained.
			if(TOUOM == sUOM)
			{
				;
			}
			else if(TOUOM == sAUOM)
			{
				Result = ConvertAUOM(Result, true);
			}
			else if(TOUOM == sOUOM)
			{
				Result = ConvertOUOM(Result, true);
			}
			return Result;
		}
		
		private decimal ConvertAUOM(decimal Value)
		{
			return ConvertAUOM(Value, false);
		}
		/// <summary>
		/// Reverse true converts from the base unit into the alternate unit.
		/// </summary>
		private decimal ConvertAUOM(decimal Value, bool Reverse)
		{
			return ConvertUOM(bAUOMMultiply, Value, dAUOMQuantity, Reverse);
		}
		
		private decimal ConvertOUOM(decimal Value)
		{
			return ConvertOUOM(Value, false);
		}
		private decimal ConvertOUOM(decimal Value, bool Reverse)
		{
			return ConvertUOM(bOUOMMultiply, Value, dOUOMQuantity, Reverse);
		}

		/// <summary>
		/// Multiply XOR Reverse picks the operation: a multiply unit going to base, or a divide
		/// unit coming from base, multiplies, and the other two cases divide. For example, with
		/// Multiply false, Conversion 4 and Value 8, going to base gives 2 and coming from base
		/// gives 32. A zero Conversion returns Value instead of dividing.
		/// </summary>
		private decimal ConvertUOM(bool Multiply, decimal Value, decimal Conversion, bool Reverse)
		{
			if(Multiply ^ Reverse)
			{
				return Value * Conversion;
			}
			else
			{
				if(Conversion != 0)
					return Value / Conversion;
				return Value;
			}
		}
		
        #region Querries
		/// <summary>
		/// Resets the record to an empty code with neutral conversions: the multiply flags are true
		/// and the quantities 1. Decimals goes through its property to give N6. CartonInfo,
		/// CartonFlag, ShowDesc, iCount and the caches are left alone.
		/// </summary>
		public void Clear()
		{
			sStockCode = string.Empty;
			Description = string.Empty;
			LongDesc = string.Empty;
		
			iLotFlag = eLots.None;
			iSerialFlag = eSerials.None;
			iInspectionFlag = eInspection.No;
		
			sUOM = string.Empty;
			sAUOM = string.Empty;
			sOUOM = string.Empty;
			MUOM = string.Empty;
		
			bAUOMMultiply = true;
			bOUOMMultiply = true;
			MUOMMultiply = true;
		
			dAUOMQuantity = 1;
			dOUOMQuantity = 1;
			MUOMQuantity = 1;

			iScanQuantity = 0;
		
			CtnQuantity = 0;
			PltQuantity = 0;
			
			ECC = eYesNo.No;
			LPRequired = eYesNo.No;
			LPStdQty = 0;
			WarehouseToUse = string.Empty;
			Decimals = 6;
		}
		/// <summary>
		/// Reports whether rows have been counted, not whether a record is held in the fields.
		/// </summary>
		public bool Loaded
		{
			get
			{
				return iCount > 0;
			}
		}
		/// <summary>
		/// Raised by each successful Add and zeroed by ClearTable.
		/// </summary>
		int iCount;
		public int Count()
		{
			iCount = Convert.ToInt32(gmdlUtility.ExecuteScalerLocked(cmd, "SELECT COUNT(*) FROM StockCodes"));
			return iCount;
		}
		/// <summary>
		/// Deletes any row with the current code and then inserts the fields; the unique index on
		/// StockCode would make a plain Add fail for a code already present. Errors from the delete
		/// are ignored, and the true or false from Add is discarded.
		/// </summary>
		public void Replace()
		{
			LookupCacheCode = string.Empty;
			try
			{
				gmdlUtility.ExecuteNonQueryLocked(
					cmd, 
					"DELETE FROM StockCodes WHERE StockCode = '" + db.Fix(sStockCode) + "'");
			}
			catch{}
			Add();
		}
		public bool SetTransactionOn(bool on)
		{
			return gmdlUtility.utilSetTransaction(db.Connection, on);
		}
		/// <summary>
		/// Copies every field into the prepared insert's parameters and runs it, so SetupInsertCmd
		/// must have succeeded first. Enums go in as their int values. On success the count goes up
		/// and the three Active caches go back to -1 so they query again. On any exception it
		/// returns false and leaves those caches as they were.
		/// </summary>
		public bool Add()
		{
			LookupCacheCode = string.Empty;
			insertCmd.Parameters["@StockCode"].Value = sStockCode;
			insertCmd.Parameters["@Description"].Value = Description;
			insertCmd.Parameters["@LongDesc"].Value = LongDesc;

			insertCmd.Parameters["@LotFlag"].Value = Convert.ToInt32(iLotFlag);
			insertCmd.Parameters["@SerialFlag"].Value = Convert.ToInt32(iSerialFlag);

			insertCmd.Parameters["@UOM"].Value = sUOM;
			insertCmd.Parameters["@AUOM"].Value = sAUOM;
			insertCmd.Parameters["@OUOM"].Value = sOUOM;
			insertCmd.Parameters["@MUOM"].Value = MUOM;
			insertCmd.Parameters["@AUOMQuantity"].Value = dAUOMQuantity;
			insertCmd.Parameters["@OUOMQuantity"].Value = dOUOMQuantity;
			insertCmd.Parameters["@MUOMQuantity"].Value = MUOMQuantity;
			insertCmd.Parameters["@ScanQuantity"].Value = iScanQuantity;

			insertCmd.Parameters["@Inspection"].Value = Convert.ToInt32(iInspectionFlag);

			insertCmd.Parameters["@CtnQuantity"].Value = CtnQuantity;
			insertCmd.Parameters["@PltQuantity"].Value = PltQuantity;
			insertCmd.Parameters["@AUOMMultiply"].Value = bAUOMMultiply;
			insertCmd.Parameters["@OUOMMultiply"].Value = bOUOMMultiply;
			insertCmd.Parameters["@MUOMMultiply"].Value = MUOMMultiply;

			insertCmd.Parameters["@ECC"].Value = Convert.ToInt32(ECC);

			insertCmd.Parameters["@LPRequired"].Value = Convert.ToInt32(LPRequired);
			insertCmd.Parameters["@WarehouseToUse"].Value = WarehouseToUse;
			insertCmd.Parameters["@Decimals"].Value = iDecimals;
			insertCmd.Parameters["@LPStdQty"].Value = LPStdQty;
			try
			{
				CmdResponse = insertCmd.ExecuteNonQuery();
				iCount++;
			}
 			catch (Exception e)
			{
				string sStop = e.Message;
				return(false);
			}
			static_SerialsActive_iResponse = -1;
			static_ECCActive_iResponse = -1;
			static_LotsActive_iResponse = -1;
			return true;
		}
        #endregion

        #region Lookups
		
		/// <summary>
		/// A parameterless delegate type, so the anonymous method below can be passed to
		/// BeginInvoke, which needs a concrete delegate.
		/// </summary>
		private delegate void update();

        /// <summary>
        /// Looks the code up at once on the calling thread, then starts a background thread. If the
        /// code was not found and the stock table mode is Query, that thread calls
        /// gmdlStockCodes.RetrieveOneCode. On success, BeginInvoke hands the second lookup and the
        /// control refresh back to the text box's thread, where WinForms controls must be updated.
        /// Exceptions on both threads are swallowed. The thread is started even when the code was
        /// found, and it then ends at once.
        /// </summary>
        internal void LookupOrRetrieve(SelbeNo.myControls.StockTextBox stockTextBox)
        {
            if (stockTextBox != null)
            {
                string sStockCode = stockTextBox.Text.Trim();
                bool bFound = SelbeNo.GlobalInfo.StockLookup.Lookup(sStockCode);
                // if stock not found in cache, try to retrieve from server
                new System.Threading.Thread(
                    delegate()
                    {
                        try
                        {
                            if (!bFound && (SelbeNo.GlobalInfo.Info.StockTable == gclsInfo.eStockTable.Query))
                            {
                                bFound = gmdlStockCodes.RetrieveOneCode(sStockCode);
                                if (bFound)
                                {
                                    SelbeNo.gclsStockCodes.update d = delegate()
                                    {
                                        try
                                        {
                                            // When GlobalInfo.Codes.ScanCode equals the typed
                                            // text, the second lookup uses
                                            // GlobalInfo.Codes.StockCode instead.
                                            if (SelbeNo.GlobalInfo.Codes.ScanCode == sStockCode)
                                                sStockCode = SelbeNo.GlobalInfo.Codes.StockCode;
                                            SelbeNo.GlobalInfo.StockLookup.Lookup(sStockCode);
                                            stockTextBox.UpdateSecondary();
                                        }
                                        catch
                                        {
                                        }
                                    };
                                    stockTextBox.BeginInvoke(d);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }).Start();
            }
        }
		
		/// <summary>
		/// Answer paired with LookupCacheCode.
		/// </summary>
		bool LookupCacheResult = false;
		/// <summary>
		/// Loads the row for Code into the fields and returns whether one was found. It returns
		/// false without querying when no rows are counted or Code is empty. Repeating the last
		/// code returns the cached answer and does not re-read the fields.
		/// </summary>
		public bool Lookup(string Code)
		{
			if(iCount == 0)
				return false;
			if(string.IsNullOrEmpty(Code))
				return false;
			if(Code == LookupCacheCode)
				return LookupCacheResult;
			
			string Value = Code;
			// With numeric keys the code is left-padded with zeros to 15 characters, so "123" is
			// searched as "000000000000123". The OR also tries the code as typed, but upper-cased.
			if(GlobalInfo.Info.InvKey.Key == gclsInfo.eKey.Numeric)
				Value = Code.PadLeft(15,'0');
			try
			{
				SqlCeDataReader sqlReader;
				sqlReader = gmdlUtility.ExecuteReaderLocked(cmd, "SELECT * FROM StockCodes WHERE StockCode = '" + db.Fix(Value) + "' OR StockCode = '" + db.Fix(Code).ToUpper() + "'");
				// Only the first matching row is read; a miss clears the fields so that no values
				// from an earlier code remain.
				bool bResult = sqlReader.Read();
				if(bResult)
				{
					ReadValues(sqlReader);
				}
				else
				{
					Clear();
				}
				sqlReader.Close();
				sqlReader = null;
				// The cache key is the code as passed, not the padded form.
				LookupCacheCode = Code;
				LookupCacheResult = bResult;
				return bResult;
			}
   			catch(Exception e)
			{
				// The cache is emptied so the next call queries again.
				LookupCacheCode = string.Empty;
				LookupCacheResult = false;
				Window.mBoxError("Could not retrieve stock code: " + e.Message);
				return false;
			}
		}
		/// <summary>
		/// The column names must match those the constructor ensures exist. Ints are cast straight
		/// to the enums. Decimals goes through its property so the format string is rebuilt.
		/// </summary>
		private void ReadValues(SqlCeDataReader dr)
		{
			this.sStockCode = dr["StockCode"].ToString();
			this.Description = dr["Description"].ToString();
			this.LongDesc = dr["LongDesc"].ToString();
		
			this.iLotFlag = (eLots) Convert.ToInt32(dr["LotFlag"]);
			this.iSerialFlag = (eSerials) Convert.ToInt32(dr["SerialFlag"]);
			this.iInspectionFlag = (eInspection) Convert.ToInt32(dr["Inspection"]);

			this.sUOM = dr["UOM"].ToString();
			this.sAUOM = dr["AUOM"].ToString();
			this.sOUOM = dr["OUOM"].ToString();
			this.MUOM = dr["MUOM"].ToString();

			this.dAUOMQuantity = Convert.ToDecimal(dr["AUOMQuantity"]);
			this.dOUOMQuantity = Convert.ToDecimal(dr["OUOMQuantity"]);
			this.MUOMQuantity = Convert.ToDecimal(dr["MUOMQuantity"]);

			this.iScanQuantity = Convert.ToInt32(dr["ScanQuantity"]);
		
			this.bAUOMMultiply = Convert.ToBoolean(dr["AUOMMultiply"]);
			this.bOUOMMultiply = Convert.ToBoolean(dr["OUOMMultiply"]);
			this.MUOMMultiply = Convert.ToBoolean(dr["MUOMMultiply"]);

			this.CtnQuantity = Convert.ToInt32(dr["CtnQuantity"]);
			this.PltQuantity = Convert.ToInt32(dr["PltQuantity"]);

			this.ECC = (eYesNo) Convert.ToInt32(dr["ECC"]);
			this.LPRequired = (eYesNo) Convert.ToInt32(dr["LPRequired"]);
			this.WarehouseToUse = dr["WarehouseToUse"].ToString();
			this.Decimals = Convert.ToInt32(dr["Decimals"]);
			this.LPStdQty = Convert.ToInt32(dr["LPStdQty"]);
		}
        #endregion

		#region View

		#region SortedView
		/// <summary>
		/// Name given to the filled table; Style maps its table style to this name, so View must
		/// run before Style.
		/// </summary>
		string sView = string.Empty;
		public string ViewName
		{
			get { return sView; }
		}
		/// <summary>
		/// Selects code, description, LongDesc only when long descriptions are shown, and UOM.
		/// SortCol counts visible columns: 0 is the code, 1 the description, 2 LongDesc when shown
		/// and otherwise UOM, and 3 UOM. SortAsc false appends DESC. The query runs on
		/// GlobalInfo.InfoDB.Connection, not on this instance's db.
		/// </summary>
		public DataTable View(int SortCol, bool SortAsc)
		{
			sView = "StockCodes";
			SqlCeDataAdapter sqlAdapter;
			DataSet StockCodeSet;
			
			string sql = "SELECT ";
			if(GlobalInfo.Info.InvKey.Key == gclsInfo.eKey.Numeric)
			{
				// For numeric keys the code column goes through GlobalInfo.SubString with start 16
				// - Display and length Display; e.g. Display 6 gives start 10 and length 6. The
				// alias keeps the column named StockCode for the grid.
				sql = sql
					+ GlobalInfo.SubString + "(StockCode,"
					+ (16 - GlobalInfo.Info.InvKey.Display) + "," + GlobalInfo.Info.InvKey.Display + ") as  StockCode";
			}
			else
				sql = sql + "StockCode";
			sql = sql + ", Description";
			if(bShowLongDesc)
				sql = sql + ",LongDesc";
			sql = sql + ", UOM FROM StockCodes ORDER BY ";
			switch(SortCol)
			{
				case 0:
					sql = sql + "StockCode";
					break;
				case 1:
					sql = sql + "Description";
					break;
				case 2:
					if(bShowLongDesc)
						sql = sql + "LongDesc";
					else
						sql = sql + "UOM";
					break;
				case 3:
					sql =  sql + "UOM";
					break;
			}
			if (!SortAsc)
				sql = sql + " DESC";
			
			sqlAdapter = null;
			sqlAdapter = new SqlCeDataAdapter(sql, GlobalInfo.InfoDB.Connection);
			StockCodeSet = new DataSet();
			sqlAdapter.Fill(StockCodeSet, sView);
			// AllowNew false stops the default view from offering a new-row entry.
			StockCodeSet.Tables[0].DefaultView.AllowNew = false;
			return StockCodeSet.Tables[sView];
		}
		#endregion

		#region UnsortedView
		/// <summary>
		/// Same columns in code order, with no key trimming. If the query or the fill throws, the
		/// error is swallowed and the DataSet has no table named sView, so the result is null.
		/// </summary>
		public DataTable View()
		{
			sView = "StockCodes";
			SqlCeDataAdapter sqlAdapter = null;
			DataSet StockCodeSet = new DataSet();
			string sql = string.Empty;
			try
			{
				sql = "SELECT StockCode, Description";
				if(bShowLongDesc)
					sql = sql + ",LongDesc";
				sql = sql + ", UOM FROM StockCodes ORDER BY StockCode";
				sqlAdapter = new SqlCeDataAdapter(sql, GlobalInfo.InfoDB.Connection);
				sqlAdapter.Fill(StockCodeSet, sView);
				StockCodeSet.Tables[0].DefaultView.AllowNew = false;
			}
			catch{}
			return StockCodeSet.Tables[sView];
		}
		#endregion
		
		/// <summary>
		/// Builds a DataGrid table style: code and description, then LongDesc when shown, then UOM.
		/// UOM is sized to its header text in font f. The grid width left after a fixed 27 plus the
		/// UOM width is split evenly among the other columns. For example, with grid width 240 and
		/// UOM width 33, Used is 60, giving 90 each for two columns or 60 each for three.
		/// </summary>
		public System.Windows.Forms.DataGridTableStyle Style(System.Drawing.Font f, System.Windows.Forms.DataGrid c)
		{
			System.Windows.Forms.DataGridTableStyle ts = new System.Windows.Forms.DataGridTableStyle();
			ts.MappingName = this.sView;
			int Width = 27;
			System.Windows.Forms.DataGridColumnStyle ColStyle= null;

			ColStyle = new System.Windows.Forms.DataGridTextBoxColumn();
			ColStyle.MappingName = "StockCode";
			// A placeholder; the real widths are set once UOM has been measured.
			ColStyle.Width = 0;
			ColStyle.HeaderText = " Code ";
			ts.GridColumnStyles.Add(ColStyle);
			
			ColStyle = new System.Windows.Forms.DataGridTextBoxColumn();
			ColStyle.MappingName = "Description";
			ColStyle.Width = 0;
			ColStyle.HeaderText = "  Description";
			ts.GridColumnStyles.Add(ColStyle);

			if(bShowLongDesc)
			{
				ColStyle = new System.Windows.Forms.DataGridTextBoxColumn();
				ColStyle.MappingName = "LongDesc";
				ColStyle.Width = 0;
				ColStyle.HeaderText = "  Long Description";
				ts.GridColumnStyles.Add(ColStyle);
			}
			
			ColStyle = new System.Windows.Forms.DataGridTextBoxColumn();
			ColStyle.MappingName = "UOM";
			ColStyle.Width = c.CreateGraphics().MeasureString(" UOM ", f).ToSize().Width;
			Width = Width + ColStyle.Width;
			ColStyle.HeaderText = " UOM";
			ts.GridColumnStyles.Add(ColStyle);
			
			int Used = Width;
			Width = (c.Width - Used) / 2;
			if(bShowLongDesc)
			{
				Width = (c.Width - Used) / 3;
				ts.GridColumnStyles["LongDesc"].Width = Width;
			}
			ts.GridColumnStyles["StockCode"].Width = Width;
			ts.GridColumnStyles["Description"].Width = Width;
		
			return ts;
		}
		#endregion

		#region Table Management
		/// <summary>
		/// Creates the table on first run. Otherwise it adds any missing columns one at a time and
		/// fills existing rows with defaults, so tables from older layouts can still be read by
		/// ReadValues and written by the insert. The insert is prepared only after the layout is
		/// complete, because it names every column.
		/// </summary>
		public gclsStockCodes(gclsDatabase dbClass)
		{
			this.db = dbClass;
			cmd = db.Command;

			// A newly created table is empty, so only an existing table is counted.
			if(!db.TableExists("StockCodes"))
				CreateTable();
			else
				Count();
		
			if(!db.ColumnExists("StockCodes","AUOMQuantity"))
			{
				gmdlUtility.ExecuteNonQueryLocked(cmd, "ALTER TABLE StockCodes ADD AUOMQuantity numeric(10,6), OUOMQuantity numeric(10,6), ScanQuantity int");
				gmdlUtility.ExecuteNonQueryLocked(cmd, "UPDATE StockCodes SET AUOMQuantity=0,OUOMQuantity=0,ScanQuantity=0");
			}
			// When the check with a type and size fails, both quantity columns are declared again
			// as numeric(10,6).
			if(!db.ColumnExists("StockCodes","AUOMQuantity","numeric",10))
			{
				db.ExecuteNonQuery("ALTER TABLE StockCodes ALTER COLUMN AUOMQuantity numeric(10,6)");
				db.ExecuteNonQuery("ALTER TABLE StockCodes ALTER COLUMN OUOMQuantity numeric(10,6)");
			}
			if(!db.ColumnExists("StockCodes","UOM"))
			{
				gmdlUtility.ExecuteNonQueryLocked(cmd, "ALTER TABLE StockCodes ADD UOM nvarchar (10), AUOM nvarchar (10), OUOM nvarchar (10)");															
				gmdlUtility.ExecuteNonQueryLocked(cmd, "UPDATE StockCodes SET UOM='',AUOM='',OUOM=''");
			}
			if(!db.ColumnExists("StockCodes","Inspection"))
			{
				gmdlUtility.ExecuteNonQueryLocked(cmd, "ALTER TABLE StockCodes ADD Inspection int");
				gmdlUtility.ExecuteNonQueryLocked(cmd, "UPDATE StockCodes SET Inspection=0");
			}
			if(!db.ColumnExists("StockCodes","AUOMMultiply"))
			{
				gmdlUtility.ExecuteNonQueryLocked(cmd, "ALTER TABLE StockCodes ADD AUOMMultiply bit, OUOMMultiply bit");
				gmdlUtility.ExecuteNonQueryLocked(cmd, "UPDATE StockCodes SET AUOMMultiply=1, OUOMMultiply=1");
			}
			if(!db.ColumnExists("StockCodes","LongDesc"))
			{
				gmdlUtility.ExecuteNonQueryLocked(cmd, "ALTER TABLE StockCodes ADD LongDesc nvarchar (100)");
				gmdlUtility.ExecuteNonQueryLocked(cmd, "UPDATE StockCodes SET LongDesc=''");
			}
			if(!db.ColumnExists("StockCodes","MUOM"))
			{
				gmdlUtility.ExecuteNonQueryLocked(cmd, "ALTER TABLE StockCodes ADD MUOM nvarchar (3), MUOMQuantity numeric(10,6), MUOMMultiply bit");
				gmdlUtility.ExecuteNonQueryLocked(cmd, "UPDATE StockCodes SET MUOM='', MUOMQuantity=1, MUOMMultiply=1");
			}
			// This check is positive: when ColumnExists reports Description at size 50, db.Alter
			// is run on each text column with the size listed.
			if(db.ColumnExists("StockCodes", "Description", 50))
			{
				db.Alter("StockCodes", "Description", 50);
				db.Alter("StockCodes", "UOM", 10);
				db.Alter("StockCodes", "AUOM", 10);
				db.Alter("StockCodes", "OUOM", 10);
				db.Alter("StockCodes", "MUOM", 10);
				db.Alter("StockCodes", "LongDesc", 100);
			}
			if(!db.ColumnExists("StockCodes","CtnQuantity"))
			{
				gmdlUtility.ExecuteNonQueryLocked(cmd, "ALTER TABLE StockCodes ADD CtnQuantity int, PltQuantity int");
				gmdlUtility.ExecuteNonQueryLocked(cmd, "UPDATE StockCodes SET CtnQuantity=0,PltQuantity=0");
			}
			if(!db.ColumnExists("StockCodes","ECC"))
			{
				gmdlUtility.ExecuteNonQueryLocked(cmd, "ALTER TABLE StockCodes ADD ECC int");
				gmdlUtility.ExecuteNonQueryLocked(cmd, "UPDATE StockCodes SET ECC=0");
			}
			if(!db.ColumnExists("StockCodes","LPRequired"))
			{
				gmdlUtility.ExecuteNonQueryLocked(cmd, "ALTER TABLE StockCodes ADD LPRequired int");
				gmdlUtility.ExecuteNonQueryLocked(cmd, "UPDATE StockCodes SET LPRequired=0");
			}
			if(!db.ColumnExists("StockCodes","WarehouseToUse"))
			{
				gmdlUtility.ExecuteNonQueryLocked(cmd, "ALTER TABLE StockCodes ADD WarehouseToUse nvarchar (10)");
				gmdlUtility.ExecuteNonQueryLocked(cmd, "UPDATE StockCodes SET WarehouseToUse=''");
			}
			if(!db.ColumnExists("StockCodes","Decimals"))
			{
				gmdlUtility.ExecuteNonQueryLocked(cmd, "ALTER TABLE StockCodes ADD Decimals int");
				gmdlUtility.ExecuteNonQueryLocked(cmd, "UPDATE StockCodes SET Decimals=6");
			}
			if(!db.ColumnExists("StockCodes","LPStdQty"))
			{
				gmdlUtility.ExecuteNonQueryLocked(cmd, "ALTER TABLE StockCodes ADD LPStdQty int");
				gmdlUtility.ExecuteNonQueryLocked(cmd, "UPDATE StockCodes SET LPStdQty=0");
			}

			SetupInsertCmd();

			// View, both overloads, and Style all read bShowLongDesc, so the grid's columns and
			// the data stay matched.
			ShowDesc = GlobalInfo.Info.FindInfoString("StockDesc");
			bShowLongDesc = (ShowDesc == "Long" || ShowDesc == "Both");
		}
		
		private bool bShowLongDesc;
		public void CreateTable()
		{
			// The insert in SetupInsertCmd names its columns, so the column order here does not
			// need to match it.
			string sql = "CREATE TABLE StockCodes (StockCode nvarchar (30) NOT NULL, Description nvarchar (50), LotFlag int, SerialFlag int, UOM nvarchar (10), AUOM nvarchar (10), OUOM nvarchar (10), AUOMQuantity numeric(18,6), OUOMQuantity numeric(18,6), ScanQuantity int, Inspection int, AUOMMultiply bit, OUOMMultiply bit, LongDesc nvarchar (100), MUOM nvarchar (10), MUOMQuantity numeric(18,6), MUOMMultiply bit, CtnQuantity int, PltQuantity int, ECC int, LPRequired int, WarehouseToUse nvarchar (10), Decimals int, LPStdQty int)";
			gmdlUtility.ExecuteNonQueryLocked(cmd, sql);
			// The unique index rejects a second row with the same code, so Add returns false for a
			// duplicate.
			sql = "CREATE UNIQUE INDEX idx_StockCode ON StockCodes (StockCode)";
			gmdlUtility.ExecuteNonQueryLocked(cmd, sql);
		}
		public bool DropTable()
		{
			return db.DropTable("StockCodes");
		}
		
		/// <summary>
		/// Zeroing iCount makes Lookup, Loaded and the Active checks treat the table as empty until
		/// Count runs again.
		/// </summary>
		public void ClearTable()
		{
			db.ClearTable("StockCodes");
			iCount = 0;
		}
		
		/// <summary>
		/// The parameters are looked up by name, so the order they are added in does not matter.
		/// The VALUES list follows the named column list. Returns false when preparing
		/// fails, and Add cannot then be used.
		/// </summary>
		public bool SetupInsertCmd()
		{
			SqlCeParameter parameter = null;
			try
			{
				insertCmd = db.Connection.CreateCommand();
				insertCmd.CommandText =
					"INSERT INTO StockCodes (StockCode, Description, LotFlag, SerialFlag, UOM, AUOM, OUOM, AUOMQuantity, OUOMQuantity, ScanQuantity, Inspection, AUOMMultiply, OUOMMultiply, LongDesc, MUOM, MUOMQuantity, MUOMMultiply, CtnQuantity, PltQuantity, ECC, LPRequired, WarehouseToUse, Decimals, LPStdQty) VALUES "
					+ "(@StockCode, "
					+ "@Description, "
					+ "@LotFlag, "
					+ "@SerialFlag, "
					+ "@UOM, "
					+ "@AUOM, "
					+ "@OUOM, "
					+ "@AUOMQuantity, "
					+ "@OUOMQuantity, "
					+ "@ScanQuantity, "
					+ "@Inspection, "
					+ "@AUOMMultiply, "
					+ "@OUOMMultiply, "
					+ "@LongDesc, "
					+ "@MUOM, "
					+ "@MUOMQuantity, "
					+ "@MUOMMultiply, "
					+ "@CtnQuantity, "
					+ "@PltQuantity, "
					+ "@ECC, "
					+ "@LPRequired, "
					+ "@WarehouseToUse, "
					+ "@Decimals, "
					+ "@LPStdQty"
					+")";
				parameter = new SqlCeParameter("@StockCode", SqlDbType.NVarChar);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@Description", SqlDbType.NVarChar);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@LotFlag", SqlDbType.Int);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@SerialFlag", SqlDbType.Int);
				insertCmd.Parameters.Add(parameter);

				parameter = new SqlCeParameter("@UOM", SqlDbType.NVarChar);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@AUOM", SqlDbType.NVarChar);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@OUOM", SqlDbType.NVarChar);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@MUOM", SqlDbType.NVarChar);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@AUOMQuantity", SqlDbType.Real);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@OUOMQuantity", SqlDbType.Real);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@MUOMQuantity", SqlDbType.Real);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@ScanQuantity", SqlDbType.Int);
				insertCmd.Parameters.Add(parameter);
					
				parameter = new SqlCeParameter("@Inspection", SqlDbType.Int);
				insertCmd.Parameters.Add(parameter);
					
				parameter = new SqlCeParameter("@AUOMMultiply", SqlDbType.Bit);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@OUOMMultiply", SqlDbType.Bit);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@MUOMMultiply", SqlDbType.Bit);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@LongDesc", SqlDbType.NVarChar);
				insertCmd.Parameters.Add(parameter);

				parameter = new SqlCeParameter("@CtnQuantity", SqlDbType.Int);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@PltQuantity", SqlDbType.Int);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@ECC", SqlDbType.Int);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@LPRequired", SqlDbType.Int);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@WarehouseToUse", SqlDbType.NVarChar);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@Decimals", SqlDbType.Int);
				insertCmd.Parameters.Add(parameter);
				parameter = new SqlCeParameter("@LPStdQty", SqlDbType.Int);
				insertCmd.Parameters.Add(parameter);
					
				// Prepares the command once, so repeated Add calls only change parameter values.
				insertCmd.Prepare();
			}
			catch
			{
				return(false);
			}
			return(true);
		}
		#endregion
	}
}
