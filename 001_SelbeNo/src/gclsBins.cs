/*
 * Keeps one bin record (Bin, Warehouse, Location, Translation) in public fields, backed by a SQL
 * Server CE table named Bins, and caches its row count so lookups can skip the query when the
 * table is empty. The constructor creates or counts the table and adjusts its columns, so it must
 * run before Lookup or Translate. Lookup loads a matching row into the fields or clears them, and
 * Translate reuses that loaded row when the bin already matches. Add and Update write the fields
 * back, View and Style feed a DataGrid, and DefaultBin caches default bins per warehouse and stock
 * code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Drawing;
using System.Windows.Forms;


namespace SelbeNo
{
	public class gclsBins
	{
		public string Bin;
		public string Warehouse;
		public string Location;
		public string Translation;

		/// <summary>
		/// False whenever the bin table is disabled in settings; otherwise true only while the
		/// cached count is positive, so Count, Add and ClearTable must keep iCount current.
		/// </summary>
		public bool Loaded
		{
			get
			{
				if (GlobalInfo.Info.BinTable == gclsInfo.eBinTable.Disable)
                {
                    return false;
                }

				return iCount >0;
			}
		}

		/// <summary>
		/// Returns the input unchanged unless the global BinLookup instance is loaded, a row exists
		/// for the code and its Translation is non-empty; for example "A1" with Translation ""
		/// gives back "A1".
		/// </summary>
		public string Translate(string BinToCheck)
		{

			if (!GlobalInfo.BinLookup.Loaded)
            {
                return BinToCheck;
            }

			// The query is skipped when the fields already hold this bin; the lookup passes no
			// warehouse, so a row from any warehouse can match.
			if (Bin != BinToCheck)
			{
				if (Lookup(BinToCheck) == false)
                {
                    return BinToCheck;
                }
			}

			if (!string.IsNullOrEmpty(Translation))
            {
                return Translation;
            }

			return BinToCheck;


		}
		/// <summary>
		/// Cached row count; Lookup returns false at once when it is zero, so it must track inserts
		/// and clears.
		/// </summary>
		private int iCount;
		/// <summary>
		/// Opened by Lookup, read by ReadValues, and closed before Lookup returns.
		/// </summary>
		private SqlCeDataReader dr;
		private gclsDatabase db;
		/// <summary>
		/// Borrowed from the database class, so its CommandText is shared with other users of that
		/// command.
		/// </summary>
		private SqlCeCommand cmd;
		int CmdResponse;
		// Constructor for this class is passed the database class
		// and uses its Command object
		public gclsBins(gclsDatabase dbClass)
		{
			db = dbClass;
			cmd = db.Command;

			// Go to the table to check we have a BinTable
			if (!db.TableExists("Bins"))
			{
				CreateTable();
			}
			else
			{
				// Only counted when the table already existed; after CreateTable the count stays
				// zero.
				Count();
			}

            // Check for correct Bins column and type
            if (db.ColumnExists("Bins", "Bin", 6))
            {
                // Each check is paired with a wider size passed to Alter, for example Bin 6 then
                // 20.
                db.Alter("Bins", "Bin", 20);
            }
            if (db.ColumnExists("Bins", "Warehouse", 2))
            {
                db.Alter("Bins", "Warehouse", 10);
            }
            if (db.ColumnExists("Bins", "Location", 30))
            {
                db.Alter("Bins", "Location", 50);
            }

			if (!db.ColumnExists("Bins", "Translation"))
			{
				// Existing rows get an empty Translation so Translate sees "" for them.
				gmdlUtility.ExecuteNonQueryLocked(cmd, "ALTER TABLE Bins ADD Translation nvarchar (20)");
				gmdlUtility.ExecuteNonQueryLocked(cmd, "UPDATE Bins SET Translation=''");
			}


		}


		public void Clear()
		{
			Bin = string.Empty;
			Warehouse = string.Empty;
			Location = string.Empty;
			Translation = string.Empty;
		}

		// Returns the number of BinTable references
		public int Count()
		{
			// The COUNT(*) scalar is converted to int and cached for Lookup and Loaded.
			iCount = Convert.ToInt32(gmdlUtility.ExecuteScalerLocked(cmd, "SELECT COUNT(*) FROM Bins"));
			return iCount;
		}

		public bool SetTransactionOn(bool on)
		{
			return gmdlUtility.utilSetTransaction(db.Connection, on);
		}


		/// <summary>
		/// Builds the INSERT from the current fields; any non-zero result converts to true and
		/// bumps the cached count.
		/// </summary>
		public bool Add()
		{
			string sSQL = "INSERT INTO Bins (Bin, Warehouse, Location, Translation) ";
			sSQL = sSQL + "values (" + db.Quote(Bin, true) + db.Quote(Warehouse, true) + db.Quote(Location,true) + db.Quote(Translation) + ")";
			cmd.CommandText = sSQL;
			CmdResponse = gmdlUtility.ExecuteNonQueryLocked(cmd, sSQL);

			if (Convert.ToBoolean(CmdResponse))
            {
                iCount += 1;
            }

			return Convert.ToBoolean(CmdResponse);
		}

		/// <summary>
		/// Changes only Location, keyed by Bin and Warehouse; a null or empty Warehouse matches
		/// rows stored with ''. Returns true when a row was affected.
		/// </summary>
		public bool Update()
		{
			string sSQL = "UPDATE Bins SET Location=" + db.Quote(Location);
			sSQL = sSQL + " WHERE Bin=" + db.Quote(Bin);
			if (string.IsNullOrEmpty(Warehouse))
			{
				sSQL = sSQL + " AND Warehouse=''";
			}
			else
			{
				sSQL = sSQL + " AND Warehouse=" + db.Quote(Warehouse);
			}
			cmd.CommandText = sSQL;
			return Convert.ToBoolean(gmdlUtility.ExecuteNonQueryLocked(cmd, sSQL));
		}


		public bool Lookup(string Code)
		{
			return Lookup(Code, string.Empty);
		}

		/// <summary>
		/// With a warehouse given, rows with a blank warehouse also match, so a bin can apply to
		/// all warehouses; only the first row read is loaded. On no match the fields are cleared so
		/// stale values do not remain.
		/// </summary>
		public bool Lookup(string Code, string Whse)
		{
			if (iCount == 0)
            {
                return false;
            }

			string sSQL = "SELECT * FROM Bins WHERE Bin=" + db.Quote(Code);
			if (!string.IsNullOrEmpty( Whse))
			{
				sSQL += " AND (Warehouse='' OR Warehouse=" + db.Quote(Whse) + ")";
			}
			dr = gmdlUtility.ExecuteReaderLocked(cmd, sSQL);
			bool hasRows = dr.Read();
			if (hasRows)
				ReadValues();
			else
				Clear();

			dr.Close();
			return hasRows;
		}

		// Transfer data from the data reader object to class properties
		private void ReadValues()
		{
			Bin = dr["Bin"].ToString();
			Warehouse = dr["Warehouse"].ToString();
			Location = dr["Location"].ToString();
			Translation = dr["Translation"].ToString();

		}

		public string ViewName { get; private set; }

		/// <summary>
		/// Uses the InfoDB connection, not db; sets ViewName, which Style uses as its mapping name,
		/// so call View before Style. AllowNew false stops the grid adding rows.
		/// </summary>
		public DataTable View()
		{
			ViewName = "Bins";
			SqlCeDataAdapter da = null;
			da = new SqlCeDataAdapter("SELECT Bin, Warehouse, Location, Translation FROM Bins", GlobalInfo.InfoDB.Connection);
			DataSet ds = new DataSet();
			da.Fill(ds, ViewName);
			ds.Tables[0].DefaultView.AllowNew = false;
			return ds.Tables[ViewName];
		}

		public DataTable View(int SortCol, bool SortAsc)
		{
			ViewName = "Bins";
			string SortColumn = "SELECT Bin, Warehouse, Location, Translation FROM Bins ORDER BY ";
			// 0 sorts by Bin, 1 by Warehouse, 2 by Location; Translation has no sort option.
			switch (SortCol)
			{
				case 0:
					SortColumn = SortColumn + "Bin";
					break;
				case 1:
					SortColumn = SortColumn + "Warehouse";
					break;
				case 2:
					SortColumn = SortColumn + "Location";
					break;
			}
			if (SortAsc == false)
			{
				SortColumn = SortColumn + " DESC";
			}

			SqlCeDataAdapter da = null;
			da = new SqlCeDataAdapter(SortColumn, GlobalInfo.InfoDB.Connection);
			DataSet ds = new DataSet();
			da.Fill(ds, ViewName);
			ds.Tables[0].DefaultView.AllowNew = false;
			return ds.Tables[ViewName];
		}


		public DataGridTableStyle Style(Font f, DataGrid g)
		{

			DataGridTableStyle cs = new DataGridTableStyle();
			cs.MappingName = ViewName;

			int gridWidth = 27;
			DataGridColumnStyle cst = new DataGridTextBoxColumn();
			cst.MappingName = "Bin";
			cst.Width = 0;
			cst.HeaderText = " Code ";
			cs.GridColumnStyles.Add(cst);

			cst = new DataGridTextBoxColumn();
			cst.MappingName = "Warehouse";
			cst.Width = 0;
			cst.HeaderText = " Whse ";
			cs.GridColumnStyles.Add(cst);

			cst = new DataGridTextBoxColumn();
			cst.MappingName = "Location";
			cst.Width = 0;
			cst.HeaderText = "  Location";
			cs.GridColumnStyles.Add(cst);

			cst = new DataGridTextBoxColumn();
			cst.MappingName = "Translation";
			cst.Width = 0;
			cst.HeaderText = "  Translation";
			cs.GridColumnStyles.Add(cst);


			// 27 pixels are reserved and the rest split four ways, e.g. width 240 gives (240 - 27)
			// / 4 = 53 after integer division.
			gridWidth = (g.Width - gridWidth) / 4;

			cs.GridColumnStyles["Bin"].Width = gridWidth;
			cs.GridColumnStyles["Warehouse"].Width = gridWidth;
			cs.GridColumnStyles["Location"].Width = gridWidth;
			cs.GridColumnStyles["Translation"].Width = gridWidth;

			return cs;
		}

		/// <summary>
		/// Errors are shown through DisplayError rather than thrown, so the constructor carries on
		/// to the column checks.
		/// </summary>
		public void CreateTable()
		{
			string sSQL = "CREATE TABLE Bins (Bin nvarchar (20), Warehouse nvarchar(10), Location nvarchar (50), Translation nvarchar (20))";
			cmd.CommandText = sSQL;

			try
			{
				gmdlUtility.ExecuteNonQueryLocked(cmd, sSQL);
			}
			catch (Exception ex)
			{
				db.DisplayError("Info.Bins", cmd.CommandText, ex.Message);
			}

		}

		/// <summary>
		/// Resetting the count makes Lookup return false until rows are counted or added again.
		/// </summary>
		public void ClearTable()
		{
			db.ClearTable("Bins");
			iCount = 0;
		}

		private Dictionary<string, Dictionary<string, string>> DefaultBinWarehouses;

		/// <summary>
		/// Two-level cache, warehouse then stock code, created on first use; the first request for
		/// a pair calls Post.COMFCH and stores whatever it returns, and entries stay for the life
		/// of the instance.
		/// </summary>
		public string DefaultBin(string StockCode, string Warehouse)
		{
			if (DefaultBinWarehouses == null)
            {
                DefaultBinWarehouses = new Dictionary<string, Dictionary<string, string>>();
            }

			Dictionary<string, string> DefaultBins;
			if (DefaultBinWarehouses.ContainsKey(Warehouse))
			{
				DefaultBins = DefaultBinWarehouses[Warehouse];
			}
			else
			{
				DefaultBins = new Dictionary<string, string>();
				DefaultBinWarehouses.Add(Warehouse, DefaultBins);
			}

			string bin;
			if (DefaultBins.ContainsKey(StockCode))
			{
				bin = DefaultBins[StockCode];
			}
			else
			{
				bin = Post.COMFCH("InvWarehouse", "DefaultBin", StockCode, "N", Warehouse);
				DefaultBins.Add(StockCode, bin);
			}
			return bin;
		}

	}
}
