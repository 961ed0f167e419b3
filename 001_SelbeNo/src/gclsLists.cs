/*
 * Wraps a Lists table in the local SQL Server CE database, keyed by ID and Code, with Description
 * and Extra. The public fields act as the current record: lookups copy a row into them, and Add or
 * Replace write them out through a prepared insert. The constructor creates the table if it is
 * missing, widens older columns, adds Extra and then prepares the insert, so it must run before
 * Add. StartLookup, NextMatch and CloseLookup step through rows with one reader held open between
 * calls, while View and Style feed a DataGrid.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using System.Collections.Generic;  

using System.Drawing;

namespace SelbeNo
{
	public class gclsLists
	{
		/// <summary>
		/// Current record: filled by lookups, cleared when nothing matches, and read by Add.
		/// </summary>
		public string ID;
		public string Code;
		public string Description;
		public string Extra;

		/// <summary>
		/// Reader shared by the lookups, left open from StartLookup until CloseLookup while bActive
		/// is true.
		/// </summary>
		private SqlCeDataReader dr;
		private bool bEOF;
		private bool bActive;
		private bool bfound;
		private string sView;

		private gclsDatabase db;
		private SqlCeCommand cmd;
		private int CmdResponse;
		private SqlCeCommand InsertCmd;


		public void Clear()
		{
			ID = string.Empty;
			Code = string.Empty;
			Description = string.Empty;
			Extra = string.Empty;
		}

		public int Count()
		{
			return Convert.ToInt32(gmdlUtility.ExecuteScalerLocked(cmd, "SELECT COUNT(*) FROM Lists"));
		}

		public int Count(string ID)
		{
			return Convert.ToInt32(gmdlUtility.ExecuteScalerLocked(cmd, "SELECT COUNT(*) FROM Lists WHERE ID='" + db.Fix(ID) + "'"));
		}

		public List<string> ListOfCodes(string ID)
		{
			List<string> List = new List<string>();
			// An ID with no rows gives an empty list.
			dr = gmdlUtility.ExecuteReaderLocked(cmd, "SELECT Code FROM Lists WHERE ID='" + db.Fix(ID) + "'");
			while (dr.Read()) { 
				List.Add(dr[0].ToString());
			}
			dr.Close();
			return List;
		}


		/// <summary>
		/// Deletes the row with the current ID and Code, ignoring errors, then inserts the current
		/// fields. With the unique (ID, Code) index, this overwrites an existing record.
		/// </summary>
		public bool Replace()
		{
			try
			{
				gmdlUtility.ExecuteNonQueryLocked(cmd, "DELETE FROM Lists WHERE ID='" + db.Fix(ID) + "' AND Code = '" + db.Fix(Code) + "'");
			}
			catch { }
			return Add();
		}

		/// <summary>
		/// Returns false on any insert error, including a duplicate ID and Code under the unique
		/// index.
		/// </summary>
		public bool Add()
		{
			InsertCmd.Parameters["@ID"].Value = ID;
			InsertCmd.Parameters["@Code"].Value = Code;
			InsertCmd.Parameters["@Description"].Value = Description;
			InsertCmd.Parameters["@Extra"].Value = Extra;
			try
			{
				CmdResponse = InsertCmd.ExecuteNonQuery();
			} catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// One-shot lookup that reads the first match into the fields or clears them, then closes
		/// the reader and leaves the stepping state ended.
		/// </summary>
		public bool Lookup(string ID, string Code)
		{
			dr = gmdlUtility.ExecuteReaderLocked(cmd, "SELECT * FROM Lists WHERE ID='" + db.Fix(ID) + "' AND Code = '" + db.Fix(Code) + "'");
			bfound = dr.Read();
			if (bfound)
			{
				ReadValues();
			} 
			else
			{
				Clear();
			}
			dr.Close();
			bEOF = true;
			bActive = false;
			return bfound;
		}

		/// <summary>
		/// Uses the ID field already set together with the given code. Returns false with cleared
		/// fields on no match; otherwise NextMatch loads the first row.
		/// </summary>
		public bool StartLookup(string Code)
		{
			CloseLookup();
			dr = gmdlUtility.ExecuteReaderLocked(cmd, "SELECT * FROM Lists WHERE ID='" + db.Fix(ID) + "' AND Code = '" + db.Fix(Code) + "'");
			bActive = true;
			bEOF = !dr.Read();
			if (bEOF)
			{
				CloseLookup();
				Clear();
				return false;
			}
			NextMatch();
			return true;
		}

		/// <summary>
		/// The reader runs one row ahead: the current row is copied, the next row is read, and
		/// reaching the end closes the reader. Returns the copied Description, or empty when not
		/// active or at the end.
		/// </summary>
		public string NextMatch()
		{
			if (!bActive) { return string.Empty; }
			if (bEOF) { return string.Empty; }
			ReadValues();
			bEOF = !dr.Read();
			if (bEOF)
			{
				CloseLookup();
			}

			return Description;
		}

		public bool EOF
		{
			get { return bEOF; }
		}

		/// <summary>
		/// Closes the reader only while a lookup is active, so repeated calls just keep EOF true.
		/// </summary>
		public void CloseLookup()
		{
			if (bActive)
			{
				dr.Close();
			}
			bActive = false;
			bEOF = true;
		}

		private void ReadValues()
		{
			ID = dr["ID"].ToString();
			Code = dr["Code"].ToString();
			Description = dr["Description"].ToString();
			Extra = dr["Extra"].ToString();

		}

		public string ViewName
		{
			get { return sView; }
		}

		/// <summary>
		/// DESC applies only to the last sort key, so column 0 descending sorts Code descending
		/// within ascending ID.
		/// </summary>
		public DataTable View(int SortCol, bool SortAsc)
		{
			string Cmd = "SELECT ID, Code, Description, Extra FROM Lists ORDER BY ";

			switch (SortCol)
			{
				case 0:
					Cmd += "ID, Code";
					break;
				case 1:
					Cmd += "Code";
					break;
				case 2:
					Cmd += "Description";
					break;
			}
			if (!SortAsc) { Cmd += " DESC"; }
			return View(Cmd);
		}

		public DataTable View()
		{
			return View(string.Empty);
		}

		/// <summary>
		/// An empty command falls back to all rows ordered by ID and Code. Sets the view name that
		/// Style maps to and turns off new rows in the default view.
		/// </summary>
		public DataTable View(string SelectCommand)
		{
			string Cmd = SelectCommand;
			if (Cmd.Length == 0)
			{
				Cmd = "SELECT ID, Code, Description, Extra FROM Lists ORDER BY ID, Code";
			}
			sView = "Lists";

			SqlCeDataAdapter da = null;
			da = new SqlCeDataAdapter(Cmd, GlobalInfo.InfoDB.Connection);
			DataSet ds = new DataSet();
			da.Fill(ds, sView);
			ds.Tables[0].DefaultView.AllowNew = false;
			return ds.Tables[sView];
		}

		/// <summary>
		/// Maps to sView, so View must run first. 27 is taken off the grid width and the rest split
		/// into five units, with Description taking two; a width of 267 gives 48, and 96 for
		/// Description.
		/// </summary>
		public DataGridTableStyle Style(Font f, DataGrid c)
		{
			DataGridTableStyle ts = new DataGridTableStyle();
			ts.MappingName = sView;
			int w = 27;
			DataGridColumnStyle cs = null;
			cs = new DataGridTextBoxColumn();
			cs.MappingName = "ID";
			cs.Width = 0;
			cs.HeaderText = " " + GlobalInfo.Translation.Translate("List") + " ";
			ts.GridColumnStyles.Add(cs);

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "Code";
			cs.Width = 0;
			cs.HeaderText = "  " + GlobalInfo.Translation.Translate("Code");
			ts.GridColumnStyles.Add(cs);

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "Description";
			cs.Width = 0;
			cs.HeaderText = GlobalInfo.Translation.Translate("Description");
			ts.GridColumnStyles.Add(cs);

			cs = new DataGridTextBoxColumn();
			cs.MappingName = "Extra";
			cs.Width = 0;
			cs.HeaderText = GlobalInfo.Translation.Translate("Extra");
			ts.GridColumnStyles.Add(cs);


			w = (c.Width - w) / 5;
			ts.GridColumnStyles["ID"].Width = w;
			ts.GridColumnStyles["Code"].Width = w;
			ts.GridColumnStyles["Description"].Width = w * 2;
			ts.GridColumnStyles["Extra"].Width = w;

			return ts;
		}

		/// <summary>
		/// A failure in either step is shown through db.DisplayError and does not stop the index
		/// step.
		/// </summary>
		public void CreateTable()
		{
			string Cmd = "CREATE TABLE Lists (ID nvarchar (30) NOT NULL, Code nvarchar (50) NOT NULL, Description nvarchar (100), Extra nvarchar (50))";
			cmd.CommandText = Cmd;
			try{
				gmdlUtility.ExecuteNonQueryLocked(cmd, Cmd);
			}
			catch
			{
				db.DisplayError("Lists");
			}

			Cmd = "CREATE UNIQUE INDEX idx_Code ON Lists (ID, Code)";
			cmd.CommandText = Cmd;
			try
			{
				gmdlUtility.ExecuteNonQueryLocked(cmd, Cmd);
			}
			catch
			{
				db.DisplayError("Lists");
			}
		}

		public bool SetupInsertCmd()
		{
			SqlCeParameter Parameter = null;
			try
			{
				InsertCmd = db.Connection.CreateCommand();
				InsertCmd.CommandText = "INSERT INTO Lists VALUES (@ID, @Code, @Description, @Extra)";
				Parameter = new SqlCeParameter("@ID", SqlDbType.NVarChar);
				InsertCmd.Parameters.Add(Parameter);
				Parameter = new SqlCeParameter("@Code", SqlDbType.NVarChar);
				InsertCmd.Parameters.Add(Parameter);
				Parameter = new SqlCeParameter("@Description", SqlDbType.NVarChar);
				InsertCmd.Parameters.Add(Parameter);
				Parameter = new SqlCeParameter("@Extra", SqlDbType.NVarChar);
				InsertCmd.Parameters.Add(Parameter);
				InsertCmd.Prepare();
			}
			catch
			{
				return false;
			}
			return true;
		}


		public bool DropTable()
		{
			return db.DropTable("Lists");
		}

		public void ClearTable()
		{
			db.ClearTable("Lists");
		}


		/// <summary>
		/// Migrates older layouts: a Code column of width 30 is widened to 50, with its index
		/// dropped before and rebuilt after; a Description of 50 goes to 100; and Extra is added
		/// when absent.
		/// </summary>
		public gclsLists(gclsDatabase dbClass)
		{
			db = dbClass;
			cmd = db.Command;
			
			//Check and create table if it doesn't exist
			if (!db.TableExists("Lists")) { CreateTable(); }
			
			//Check for changes to table
			if (db.ColumnExists("Lists", "Code", 30)) {
				db.DropIndex("Lists", "idx_Code");
				db.Alter("Lists", "Code", 50);
				db.AddIndex("Lists", "idx_Code", "ID, Code");
			}
			if (db.ColumnExists("Lists", "Description", 50)) { db.Alter("Lists", "Description", 100); }
			if (!db.ColumnExists("Lists", "Extra")) { db.Add("Lists", "Extra", 50); }
			
			SetupInsertCmd();
		}

	}
}
