/*
 * Stores lot quantities per document, item, lot, tare, pack and counter in a local SQL Server
 * Compact table named Lots, building each statement as text with single quotes doubled. Save
 * merges a quantity into the matching row by inserting, updating or deleting it. Lookup opens a
 * reader that NextMatch walks row by row into the fields, and LotsView and LotsStyle feed a
 * DataGrid. Writes go through ExecuteNonQuery, which shows database errors and counts success as
 * exactly one affected row. The constructor creates the table when it is absent.
 */
using System;

namespace SelbeNo
{
	/// <summary>
	/// Summary description for clsLot.
	/// </summary>
	public class clsLot
	{
		private const string	sTable = "Lots";

		private string			sID;
		private int				iItem;
		private string			sLot;
		private int				iCounter;
		private int				iQuantity;
		private int				iTare;
		private int				iPack;
		private string			wText;
		/// <summary>
		/// Reader shared by Lookup and NextMatch; bActive records whether it is still open and
		/// needs closing.
		/// </summary>
		private System.Data.SqlServerCe.SqlCeDataReader		dr;
		private bool			bEOF;
		private bool			bActive;
		private string			sView;
		private string			sViewText;
		/// <summary>
		/// Adapter cached by SetView and rebuilt only when the query text changes; sViewText holds
		/// the text it was built from.
		/// </summary>
		private System.Data.SqlServerCe.SqlCeDataAdapter	daView;
		private System.Data.DataSet							dsView;
		private bool			bView;
		/// <summary>
		/// Column count chosen by LotsView and used by LotsStyle to split the grid width.
		/// </summary>
		private int				viewColumns;
		private gclsDatabase	db;

		// ------------------
		// -- Table Fields --
		// ------------------


		public string ID 
		{ 
			get { return sID; } 
			set { sID = value; }  
		}
		public int Item 
		{ 
			get { return iItem; } 
			set { iItem = value; }  
		}
		public string Lot 
		{ 
			get { return sLot; } 
			set { sLot = value; }  
		}
		public int Quantity 
		{ 
			get { return iQuantity; } 
			set { iQuantity = value; }  
		}
		public int Counter 
		{ 
			get { return iCounter; } 
			set { iCounter = value; }  
		}
		public int Tare 
		{ 
			get { return iTare; } 
			set { iTare = value; }  
		}
		public int Pack 
		{ 
			get { return iPack; } 
			set { iPack = value; }  
		}

		public void Clear()
		{
			sID = string.Empty;
			iItem = 0;
			sLot = string.Empty;
			iTare = 0;
			iPack = 0;
			iQuantity = 0;
			iCounter = 0;
		}

		private static string SqlText(string value)
		{
			// Doubles each single quote so text stays inside its SQL literal, e.g. AB'C becomes
			// AB''C; null passes through and concatenates as empty text.
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Matches the row keyed by all six current fields, so this must be built after the fields
		/// have been set.
		/// </summary>
		private string SetWhere()
		{
			return	" WHERE ID='" + SqlText(sID) + "'" +
				" AND Item=" + iItem +
				" AND Lot='" + SqlText(sLot) + "'" +
				" AND Tare=" + iTare +
				" AND Pack=" + iPack +
				" AND Counter=" + iCounter;
		}

		public bool Save(string Lot, int Quantity)
		{
			return Save(Lot, Quantity, -1, -1);
		}
		public bool Save(string Lot, int Quantity, int Tare)
		{
			return Save(Lot, Quantity, Tare, -1);
		}
		public bool Save(string Lot, int Quantity, int Tare, int Pack)
		{
			Clear();
			sID = GlobalInfo.Status.ID;
			iItem = GlobalInfo.Items.Item;
			sLot = Lot;
			// A Tare or Pack of -1 falls back to the current option value, which is what the
			// shorter overloads pass.
			if (Tare == -1)
				iTare = GlobalInfo.Options.CurrentTare;
			else
				iTare = Tare;
			if (Pack == -1)
				iPack = GlobalInfo.Options.CurrentPack;
			else
				iPack = Pack;
			iQuantity = Quantity;
			iCounter = GlobalInfo.Details.Counter;
			wText = SetWhere();

			// Reads the stored quantity for this exact key; a result of 0 sends the lot to Add as
			// a new row.
			CmdResponse = db.ExecuteScalerInteger("SELECT Quantity" +
													" FROM " + sTable + wText);
			if (db.Exception)
				db.DisplayError("Lots");

			if (CmdResponse == 0)
				return Add();

			// A negative Quantity subtracts: stored 5 with -5 totals 0 and the row is deleted,
			// while stored 5 with 3 updates it to 8.
			int iTotal = iQuantity + CmdResponse;
			if (iTotal == 0)
				return ExecuteNonQuery("DELETE FROM " + sTable + wText);

			// wText is still set from above, so Update reuses this WHERE clause and then clears
			// it.
			return Update(R.gcQuantity, iQuantity + CmdResponse);
		}


		public bool Lookup(int Item, int Counter)
		{
			string cSQL;

			// Lookups filter on GlobalInfo.Status.Current, whereas Save keys new rows on
			// GlobalInfo.Status.ID.
			cSQL = "SELECT * FROM " + sTable +
					" WHERE ID='" + SqlText(GlobalInfo.Status.Current) + "'" +
					" AND Item=" + Item + 
					" AND Counter=" + Counter;

			return StartLookup(cSQL);
		}
		public bool Lookup(int Item)
		{
			string cSQL;

			cSQL = "SELECT * FROM " + sTable +
					" WHERE ID='" + SqlText(GlobalInfo.Status.Current) + "'" +
					" AND Item=" + Item;

			return StartLookup(cSQL);
		}
		public bool Lookup()
		{
			string cSQL;

			cSQL = "SELECT * FROM " + sTable + " WHERE ID='" + SqlText(GlobalInfo.Status.Current) + "'" ;
			cSQL += "ORDER BY ID, Item, Lot, Counter";

			return StartLookup(cSQL);
		}
		/// <summary>
		/// Closes any reader left open, then reads the first row without copying it into the
		/// fields; the caller calls NextMatch to load it. An empty result closes the reader at once
		/// and returns false.
		/// </summary>
		private bool StartLookup(string cText)
		{
			if (bActive)
				dr.Close();
			bActive = false;

			dr = db.ExecuteReader(cText);
			if (db.Exception)
				db.DisplayError("Lots");

			bEOF = !dr.Read();
			if (bEOF)
			{
				dr.Close();
				bActive = false;
			}
			else
				bActive = true;

			return !bEOF;
		}

		public bool NextMatch()
		{
			if (bEOF)
				return false;

			// Copies the row the reader is on, then advances; the result is bEOF, true once the
			// last row has been consumed. The reader stays open at the end, so CloseLookup is
			// still needed.
			SetFields();
			bEOF = !dr.Read();
			return bEOF;
		}
		public bool EOF()
		{
			return bEOF;
		}
		public bool Active()
		{
			return bActive;
		}
		public void CloseLookup()
		{
			if (bActive)
				dr.Close();
			bActive = false;
		}
		public string View
		{
			get { return sView; }
		}
		public System.Data.DataTable LotsView(string tmpID, int tmpItem)
		{
			sView = sTable;
			string	cTare;

			cTare = string.Empty;
			viewColumns = 2;
			// viewColumns counts Lot and Quantity plus whichever of Tare and Pack the detail
			// setting adds; the same prefix also leads the ORDER BY.
			switch (GlobalInfo.Info.Detail)
			{
				case gclsInfo.eDetail.eDetailBoth:
					cTare = "Tare, Pack,";
					viewColumns = 4;
					break;
				case gclsInfo.eDetail.eDetailTare:
					cTare = "Tare,";
					viewColumns = 3;
					break;
				case gclsInfo.eDetail.eDetailPack:
					cTare = "Pack,";
					viewColumns = 3;
					break;
			}
	
			string cSQL;
			cSQL = "SELECT " + cTare + " Lot, Quantity FROM " + sTable + 
					" WHERE ID='" + SqlText(tmpID) + "'" +
					" AND Item=" + tmpItem +
					" ORDER BY " +  cTare + " Lot";

			return SetView(cSQL);
		}
		private System.Data.DataTable SetView(string vText)
		{
			// Only a new or changed query builds a new adapter; each call still fills a fresh
			// DataSet, so tables returned earlier are not refilled.
			if (! bView || vText != sViewText)
			{
				daView = new System.Data.SqlServerCe.SqlCeDataAdapter(vText, db.Connection);
				bView = true;
				sViewText = vText;
			}
			dsView = new System.Data.DataSet();
			daView.Fill(dsView, sView);
			return dsView.Tables[sView];
		}
		public System.Windows.Forms.DataGridTableStyle LotsStyle(System.Drawing.Font f,
																 System.Windows.Forms.DataGrid c)
		{
			System.Windows.Forms.DataGridTableStyle		o;
			o = new System.Windows.Forms.DataGridTableStyle();
			o.MappingName = sView;

			System.Windows.Forms.DataGridColumnStyle	d;
			// LotsView has to run first: this reads sView and divides by viewColumns, which is
			// zero before then. A 245-pixel grid with 4 columns gives (245 - 5) / 4 = 60 each.
			int iColumnWidth = (c.Width - (5)) / viewColumns;

			// Tare and Pack columns are added according to the TareDetail and PackDetail flags.
			if (GlobalInfo.Info.TareDetail)
			{
				d = new System.Windows.Forms.DataGridTextBoxColumn();
				d.MappingName = "Tare";
				d.Width = iColumnWidth;
				d.HeaderText = "  " + GlobalInfo.Translation.Translate("Tare");
				o.GridColumnStyles.Add(d);
			}
			if (GlobalInfo.Info.PackDetail)
			{
				d = new System.Windows.Forms.DataGridTextBoxColumn();
				d.MappingName = "Pack";
				d.Width = iColumnWidth;
				d.HeaderText = "  " + GlobalInfo.Translation.Translate("Pack");
				o.GridColumnStyles.Add(d);
			}
			d = new System.Windows.Forms.DataGridTextBoxColumn();
			d.MappingName = "Lot";
			d.Width = iColumnWidth;
			d.HeaderText = "  " + GlobalInfo.Translation.Translate("Lot");
			o.GridColumnStyles.Add(d);

			d = new System.Windows.Forms.DataGridTextBoxColumn();
			d.MappingName = "Quantity";
			d.Width = iColumnWidth;
			d.HeaderText = " " + GlobalInfo.Translation.Translate("Qty");
			o.GridColumnStyles.Add(d);

			return o;
		}

		// -- Private Methods

		private void SetFields()
		{
			// Column names match CreateTable; Convert.ToInt32 throws if a numeric column holds
			// DBNull.
			sID = dr["ID"].ToString();
			sLot = dr["Lot"].ToString();
			iQuantity = Convert.ToInt32(dr["Quantity"]);
			iItem = Convert.ToInt32(dr["Item"]);
			iTare = Convert.ToInt32(dr["Tare"]);
			iPack = Convert.ToInt32(dr["Pack"]);
			iCounter = Convert.ToInt32(dr["Counter"]);
		}

		public bool Add()
		{
	    String cSQL;

				cSQL = "INSERT INTO " + sTable + " (ID, Item, Lot, Quantity, Tare, Pack, Counter ) " + 
	   					"values ('" +
	    				SqlText(sID) +		"', " +
	    				iItem +				", '" +
	    				SqlText(sLot) +		"', " +
	    				iQuantity +			", " +
	    				iTare +				", " +
	    				iPack +				", " +
	    				iCounter +			")";

	    	return ExecuteNonQuery(cSQL);
	  }

		/// <summary>
		/// Sets one integer field on the row matched by wText, building the clause from the current
		/// fields when it is empty and clearing it afterwards so a later call cannot reuse an old
		/// key.
		/// </summary>
		private bool Update(string Field, int Value)
		{
			bool bReturn;
			
			// -- Must call before change wText
			if (wText.Length == 0)
				wText = SetWhere();

			String cSQL;
			cSQL = "UPDATE " + sTable + " SET " + Field	+ "=" + Value;

			cSQL = cSQL + wText;
			wText = string.Empty;
	  	bReturn =	ExecuteNonQuery(cSQL);

			return bReturn;
		}

		// -- Class Methods
		public bool CreateTable()
		{
			// -- Client --
			string cSQL;

			cSQL = "CREATE TABLE " + sTable + " (" +
						"ID nvarchar (20), " +
						"Item int, " +
						"Lot nvarchar(50), " +
						"Counter int, " +
						"Quantity int, " +
						"Tare int, " +
						"Pack int)";

			return ExecuteNonQuery(cSQL);
		}
		public bool ClearTable()
		{
			// -- Client --
			string cSQL;

			cSQL = "DELETE FROM " + sTable;
			return ExecuteNonQuery(cSQL);
		}
		/// <summary>
		/// Removes every lot of one item in the current document, across all counters, tares and
		/// packs.
		/// </summary>
		public bool ClearItem(int iItem)
		{
			// -- Client --
			string cSQL;

			cSQL = "DELETE FROM " + sTable + 
					" WHERE ID='" + SqlText(GlobalInfo.Status.Current) + "'" +
					" AND Item=" + iItem.ToString();
			return ExecuteNonQuery(cSQL);
		}

		public void ToXML(gclsXML XML)
		{
			// -- Write Lots to XML
			db.ToXML(XML, sTable, "SELECT * FROM " + sTable + " WHERE ID='" + SqlText(GlobalInfo.Status.Current) + "'");

		}

		public void FromXML(System.Xml.XmlNode Node)
		{
			// Clearing first leaves fields whose attributes are missing at empty or zero; unknown
			// attribute names are ignored and a non-numeric value makes Convert.ToInt32 throw. The
			// row is then inserted with Add, without the merging Save does.
			Clear();

			// -- Run through the Attributes; filling the Table
			foreach (System.Xml.XmlAttribute a in Node.Attributes)
			{
				switch(a.Name)
				{
					case "ID":
						sID = a.InnerText;
						break;
					case "Item":
						iItem = Convert.ToInt32(a.InnerText);
						break;
					case "Lot":
						sLot = a.InnerText;
						break;
					case "Quantity":
						iQuantity = Convert.ToInt32(a.InnerText);
						break;
					case "Tare":
						iTare = Convert.ToInt32(a.InnerText);
						break;
					case "Pack":
						iPack = Convert.ToInt32(a.InnerText);
						break;
					case "Counter":
						iCounter = Convert.ToInt32(a.InnerText);
						break;
				}
			}

			// Add;
			Add();
		}

		private int CmdResponse;


		private bool ExecuteNonQuery(string cText)
		{
			// -- Client --
			CmdResponse = db.ExecuteNonQuery(cText);
			if (db.Exception)
			{
				CmdResponse = 0;
				db.DisplayError("Lot");
			}
			// Success means exactly one affected row; on an error CmdResponse is forced to 0, so
			// statements touching no rows or several rows return false.
			return(CmdResponse == 1);
		}


		public clsLot(gclsDatabase dbClass)
		{
			db = dbClass;
			// Ensures the Lots table exists before any query; the ALTER sets Lot to nvarchar(50),
			// the width CreateTable uses, when ColumnExists reports the column for the argument 6.
			if (!db.TableExists(sTable))
				CreateTable();

			if (db.ColumnExists(sTable, "Lot", 6))
				db.ExecuteNonQuery("ALTER TABLE " + sTable + " ALTER COLUMN Lot nvarchar(50)");
		}
	}
}
