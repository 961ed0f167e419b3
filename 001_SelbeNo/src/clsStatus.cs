/*
 * Keeps one row of the local SQL Server Compact Status table per document ID and mirrors the
 * loaded row in public fields. Setting Current or calling ReadStatus loads a row through
 * SetFields, then points the shared options and items objects at that ID; Add, Update, SetSaved
 * and UpdateState write back against the ID held in sCurrent. LookupAll and LookUpByState open a
 * reader that NextMatch walks one row at a time, and RemoveAll, Clean and CheckStatus loop on it
 * to delete IDs together with their Items, Options, Details and Scans rows. ResetSplit and
 * CheckStatus post XML to a remote service and act on the XML reply.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Xml;
using System.IO;

namespace SelbeNo
{
    /// <summary>
    /// One instance is both the current-record holder and the lookup cursor, so the field values
    /// and the shared reader are overwritten by whichever of ReadStatus, NextMatch or FromXML ran
    /// last.
    /// </summary>
    public class clsStatus
    {
        /// <summary>
        /// ID that updates, resets and ToXML act on; set by the Current setter, SetFields and Add,
        /// so it can differ from the public ID field after AutoID changes ID without loading a row.
        /// </summary>
        private string sCurrent;
        private string sView;
        /// <summary>
        /// Reader shared by ReadStatus and the lookup methods; a ReadStatus call replaces whatever
        /// reader a lookup had open.
        /// </summary>
        private SqlCeDataReader dr;
        /// <summary>
        /// True once the reader has no row left to hand out through NextMatch.
        /// </summary>
        private bool bEOF;
        /// <summary>
        /// Set by StartLookup when a first row exists; stays true after the last row is read, until
        /// CloseLookup closes the reader.
        /// </summary>
        private bool bActive;
        private gclsDatabase db;
        /// <summary>
        /// Last scalar or affected-row count; ExecuteNonQuery forces it to 0 when the database
        /// reports an exception.
        /// </summary>
        private int CmdResponse;
        private bool bStatusComplete;
        private bool bStatusPosted;
        /// <summary>
        /// Month-first 24-hour format used when Saved is written into SQL text; SavedString uses a
        /// separate 12-hour display format.
        /// </summary>
        private const string SaveDateFormat = "MM/dd/yyyy HH:mm:ss";
        /// <summary>
        /// Numeric values are what the State column stores: eStateUnknown is 0, eStateComplete 4,
        /// eStatePosted 5 and eStateImported 6, which are the numbers that appear in the InfoView
        /// and FindByExtra filters.
        /// </summary>
        public  enum eState : int {eStateUnknown, eStateNew, eStateInProcess, eStateSaved , eStateComplete , eStatePosted, eStateImported , eStateError,eStateQueued, Completing, Ready, Suspending}
        /// <summary>
        /// Column names of the table InfoView returns; ColIID names an integer cast of ID, and
        /// ColSTATUS is added after the fill.
        /// </summary>
        public static readonly string ColSID = "ID";
        public static readonly string ColIID = "iID";
        public static readonly string ColEXTRA = "Extra";
        public static readonly string ColEXTRACOUNT = "ExtraCount";
        public static readonly string ColSTATE = "State";
        public static readonly string ColSTATUS = "Status";

        public string ID;
        /// <summary>
        /// Takes the first nine characters of ID, the width SplitID pads to; an ID shorter than
        /// nine characters makes Substring throw.
        /// </summary>
        public string BaseID { get { return ID.Substring(0,9); } }
        public string Extra;
        /// <summary>
        /// Count of cExtra, written to the ExtraCount column by Add.
        /// </summary>
        private int iExtra;
        /// <summary>
        /// Every extra value, written by Add as numbered Extra rows in Options.
        /// </summary>
        private List<string> cExtra;
        public eState State;
        public string Company;
        public string Code;
        public int Counter;
        public DateTime Saved;
        public string QueueID;

        /// <summary>
        /// The first value added while Extra is empty becomes Extra and clears stale list entries;
        /// every value, the first included, is appended. Example: AddExtra("A") then AddExtra("B")
        /// gives Extra "A", cExtra [A, B], iExtra 2. Extra is null until Clear or a load runs.
        /// </summary>
        public void AddExtra(String value) {
            if (Extra.Length == 0)
            {
                Extra = value;
                cExtra.Clear();
            }
            cExtra.Add(value);
            iExtra = cExtra.Count;
        }
        /// <summary>
        /// The new count is written at once to the row named by sCurrent, not to the row named by
        /// ID.
        /// </summary>
        public int IncrementCounter()
        {
            Counter++;
            Update("Counter", Counter);
            return Counter;
        }

        /// <summary>
        /// Builds a nine-character ID from the last digit of the year followed by two-digit month,
        /// day, hour and minute.
        /// </summary>
        public void AutoID()
        {
            ID = DateTime.Now.Year.ToString().Substring(3) + DateTime.Now.Month.ToString().PadLeft(2, '0') +
                DateTime.Now.Day.ToString().PadLeft(2, '0') + DateTime.Now.Hour.ToString().PadLeft(2, '0') +
                DateTime.Now.Minute.ToString().PadLeft(2,'0');


            // Steps the number up by one until no Status row has it; for example, an existing
            // 123456789 makes it try 123456790.
            while (true)
            {
                CmdResponse = db.ExecuteScalerInteger("SELECT COUNT(*) FROM Status WHERE ID=" + ID);
                if (0 == CmdResponse) break;
                ID = Convert.ToString(Convert.ToInt32(ID) + 1);
            }
        }
        /// <summary>
        /// Display form with a 12-hour clock and AM/PM marker.
        /// </summary>
        public String SavedString {get { return Saved.ToString("yyyy/MM/dd hh:mm:ss tt"); }}
        /// <summary>
        /// Assigning reloads at once; an ID with no row leaves every field cleared, because
        /// ReadStatus clears before reading.
        /// </summary>
        public string Current { get { return sCurrent; } set { sCurrent = value; ReadStatus(); } }

        public String View { get { return sView; } }

        /// <summary>
        /// These two flags only decide which states InfoView includes.
        /// </summary>
        public bool StatusComplete
        {
            get { return bStatusComplete; }
            set { bStatusComplete = value; }
        }
        public bool SwitchStatusComplete()
        {
            bStatusComplete = !bStatusComplete;
            return bStatusComplete;
        }

        public bool StatusPosted
        {
            get { return bStatusPosted; }
            set { bStatusPosted = value; }
        }
        public bool SwitchStatusPosted()
        {
            bStatusPosted = !bStatusPosted;
            return bStatusPosted;
        }

        public bool ReadStatus() 
        {
            return ReadStatus(string.Empty);        
        }
        /// <summary>
        /// An empty ID reloads sCurrent. Fields are cleared before the read, so a missing row
        /// returns false with blank fields, while sCurrent keeps its old value.
        /// </summary>
        public bool ReadStatus(String ID)
        {
            string id = ID.Length > 0 ? ID : sCurrent;
            dr = db.ExecuteReader("SELECT * FROM Status WHERE ID='" + SqlText(id) + "'");
            Clear();
            if (!dr.Read())
            {
                dr.Close();
                return false;
            }
            SetFields();
            dr.Close();
            // Must follow SetFields, which fills this.ID; the options are then reread for that ID
            // and the items list is moved to its next item.
            GlobalInfo.Options.ID = this.ID;
            GlobalInfo.Options.Read();
            GlobalInfo.Items.SetNextItem();

            return true;
        }

        /// <summary>
        /// Requires dr to be positioned on a row by a successful Read; copies every column into the
        /// fields and makes the row the current one.
        /// </summary>
        private void SetFields() 
        {
            ID = dr["ID"].ToString();
            Extra = dr["Extra"].ToString();
            State = (eState)Convert.ToInt32(dr["State"]);
            Company = dr["Company"].ToString();
            Code = dr["Code"].ToString();
            Counter = Convert.ToInt32(dr["Counter"]);
            Saved = Convert.ToDateTime(dr["Saved"]);
            QueueID = dr["QueueID"].ToString();
            sCurrent = ID;                    
        }

        /// <summary>
        /// Resets the record fields only; sCurrent, the two view flags and the reader are left
        /// untouched, and Saved becomes the current time rather than an empty date.
        /// </summary>
        public void Clear()       
        {
            ID = string.Empty;
            Extra = string.Empty;
            iExtra = 0;
            cExtra.Clear();
            State = eState.eStateUnknown;
            Company = string.Empty;
            Code = string.Empty;
            Counter = 0;
            Saved = DateTime.Now;
            QueueID = string.Empty;
        }

        /// <summary>
        /// Write-only; skips the database write when the in-memory State already equals the value,
        /// so a stale State can suppress the update.
        /// </summary>
        public eState UpdateState
        {
            set
            {
                if (State == value) return;
                State = value;
                String SQLCmd = "UPDATE Status SET State=" + (int)State + " WHERE ID='" + SqlText(sCurrent) + "'";
                ExecuteNonQuery(SQLCmd);
            }
        }

        /// <summary>
        /// Sets State and Saved in memory and writes both in one UPDATE on the sCurrent row.
        /// </summary>
        public void SetSaved()
        {
            State = eState.eStateSaved;
            Saved = DateTime.Now;
            String SQLCmd = "UPDATE Status SET Saved='" + Saved.ToString(SaveDateFormat) + "', State="+ 
             (int)State +" WHERE ID='" + SqlText(sCurrent) + "'";
            ExecuteNonQuery(SQLCmd);
        }

        /// <summary>
        /// Inserts the current field values, but the Saved column takes the time of the insert
        /// rather than the Saved field. Returns true only when exactly one row is affected.
        /// </summary>
        public bool Add()
        {
            bool Result = false;
            string SQLCmd = "INSERT INTO Status (ID, Extra, ExtraCount, State, Company, Code, Counter, Saved, QueueID) " +
                "values ('" + SqlText(ID) + "', '" + SqlText(Extra) +"', " + iExtra + ", " + (int)State + ", '" + SqlText(Company) + 
                "', '" + SqlText(Code) + "', " + Counter.ToString() + ", '" + DateTime.Now.ToString(SaveDateFormat) + "','" + 
                SqlText(QueueID) + "')";

            // sCurrent is set before the insert, so later updates target the new row even if the
            // insert failed.
            sCurrent = ID;
            Result = ExecuteNonQuery(SQLCmd);
            GlobalInfo.Options.ID = ID;
            // Extras are stored with a 1-based index: with cExtra [A, B], A is saved as index 1
            // and B as index 2.
            for(int i=1; i<= cExtra.Count; i++)
                GlobalInfo.Options.SaveOption("Extra", cExtra[i - 1], i, clsOptions.eYesNo.Yes);
            return Result;
        }

        /// <summary>
        /// Shows an error box and returns false when the ID is already present; otherwise it
        /// inserts.
        /// </summary>
        public bool AddIfNew()
        {
            int Count = db.ExecuteScalerInteger("SELECT COUNT(*) FROM Status WHERE ID = '" + SqlText(ID) + "'");
            if (Count > 0)
            {
                Window.mBoxError("Status ID '" + ID + "' already exists in local database.");
                return false;
            }
            return Add();
        }

        /// <summary>
        /// Joins Status to Options on ID and counts rows that are neither posted (5) nor complete
        /// (4) and whose Extra option matches; true when the count is nonzero.
        /// </summary>
        public bool FindByExtra(String value)
        {
            CmdResponse = db.ExecuteScalerInteger("SELECT COUNT(*) FROM Status INNER JOIN Options ON Status.ID = Options.ID WHERE " +
            "(((Status.State)<>" + (int)eState.eStatePosted + " AND (Status.State)<>" + (int)eState.eStateComplete + ") AND ((Options.Code)='Extra') AND " +
            "((Options.SubCode)='" + SqlText(value) + " '))");
            return (CmdResponse == 0) ? false : true;
        }

        /// <summary>
        /// Uses the same filter as FindByExtra but returns the first matching ID; the ref ID is
        /// emptied first, so a false return always leaves it empty.
        /// </summary>
        public bool FindIDByExtra(String value, ref String ID)
        {
            String SQLCmd = "SELECT Status.ID FROM Status INNER JOIN Options ON Status.ID = Options.ID WHERE " +
            "(((Status.State)<>" + (int)eState.eStatePosted + " AND (Status.State)<>" + (int)eState.eStateComplete + ") AND ((Options.Code)='Extra') AND " +
            "((Options.SubCode)='" + SqlText(value) + " '))";
            string s = db.ExecuteScalerString(SQLCmd);
            ID = string.Empty;
            if (s == null) return false;
            if (s == "") return false;
            ID = s;
            return true;
        }

        /// <summary>
        /// Builds the list table from the view flags. With both flags false the filter is " WHERE
        /// State&lt;&gt;4 AND State &lt;&gt; 5 AND State &lt;&gt; 6"; with only StatusComplete true
        /// it is " WHERE State &lt;&gt; 5 AND State &lt;&gt; 6".
        /// </summary>
        public DataTable InfoView()
        {
            string SQLCmd;
            sView = "Info";
            SQLCmd = "SELECT CAST(ID AS int) AS " + ColIID + ", ID, Extra, ExtraCount, State FROM Status";
            string Included = string.Empty;
            
            if (!bStatusComplete)
                Included += " WHERE State<>" + (int)eState.eStateComplete;

            if (!bStatusPosted)
            {
                Included += (Included.Length == 0 ? " WHERE " : " AND") + " State <> " + (int)eState.eStatePosted +
                    " AND State <> "+(int)eState.eStateImported;
            }

            SQLCmd = SQLCmd + Included  + " ORDER BY ID";
            SqlCeDataAdapter myCommand = new SqlCeDataAdapter(SQLCmd, db.Connection);
            DataSet myDataSet = new DataSet();

            try
            { myCommand.Fill(myDataSet, sView); }
            catch (Exception e)
            {
                // On a failed fill, the error is shown and an empty table with the displayed
                // columns is returned instead of throwing.
                db.DisplayError(ColSTATUS, SQLCmd, e.Message);
                // An empty view with the shown columns, so the grid can still be laid out.
                DataTable empty = new DataTable(sView);
                empty.Columns.Add(ColIID, typeof(int));
                empty.Columns.Add(ColSID);
                empty.Columns.Add(ColEXTRA);
                empty.Columns.Add(ColSTATUS);
                return empty;
            };
            // The status text column is added after the fill. Each row's Extra is reformatted and
            // gets "(+)" when ExtraCount exceeds 1, and then the helper columns are removed,
            // leaving iID, ID, Extra and Status.
            myDataSet.Tables[sView].Columns.Add(ColSTATUS, System.Type.GetType("System.String"));

            DataRow Row = null;
            foreach (DataRow TableRow in myDataSet.Tables[sView].Rows)
            {
                Row = TableRow;
                Row[ColEXTRA] = gmdlChecks.ReformBasedOnProgram(Row[ColEXTRA].ToString());
                if (Convert.ToInt32(Row[ColEXTRACOUNT]) > 1)
                {
                    Row[ColEXTRA] += "(+)";                    
                }
                Row[ColSTATUS] = StateString((eState)Convert.ToInt32(Row[ColSTATE]));

            }
            
            myDataSet.Tables[sView].Columns.Remove(ColEXTRACOUNT);
            myDataSet.Tables[sView].Columns.Remove(ColSTATE);
            
            return myDataSet.Tables[sView];
        }

        public String StateString()
        {
            return StateString(State);
        }

        /// <summary>
        /// Values without a case, including Completing, Ready and Suspending, return "Unknown".
        /// </summary>
        public String StateString(eState State)
        {
            switch (State)
            {
                case eState.eStateUnknown:
                    return "Unknown";
                case eState.eStateNew:
                    return "New";
                case eState.eStateInProcess:
                    return "In Process";
                case eState.eStateSaved:
                    return "Saved";
                case eState.eStateComplete:
                    return "Complete";
                case eState.eStatePosted:
                    return "Posted";
                case eState.eStateImported:
                    return "Imported";
                case eState.eStateError:
                    return "Error";
                case eState.eStateQueued:
                    return "Queued";
            }
            return "Unknown";
        }
        public String Title()
        {
            string t = GlobalInfo.gblSystem;
            if (GlobalInfo.Info.HeaderID)
                t += ": " + ID;
            return t;
        }
        /// <summary>
        /// Example: with HeaderID and HeaderExtra on, ID "000012345" and Extra "X" give "000012345
        /// - " plus the reformatted X. The separator is added only when both parts exist, but the
        /// detail part is always prefixed with " - ", even when nothing precedes it.
        /// </summary>
        public String Header()
        {
            String Result = String.Empty;
            if (GlobalInfo.Info.HeaderID)
                Result = ID;
            if (GlobalInfo.Info.HeaderExtra)
            {
                if (Extra.Length > 0)
                {
                    if (Result.Length > 0) Result += " - ";                    
                    Result += gmdlChecks.ReformBasedOnProgram(Extra);
                }
            }
            if (GlobalInfo.Info.Detail != gclsInfo.eDetail.eDetailNone)
                Result += " - " + GlobalInfo.Options.TarePackString();
            return Result;
        }

        public bool LookupAll()
        {
            return StartLookup("SELECT * FROM Status");
        }

        public bool LookUpByState(eState State)
        {
            return StartLookup("SELECT * FROM Status WHERE State = " + (int)(State));
        }

        /// <summary>
        /// Reads the first row ahead. NextMatch then loads the buffered row and reads the next, so
        /// with two rows the second NextMatch returns row two and sets bEOF, and loops on EOF still
        /// process both.
        /// </summary>
        private bool StartLookup(string cText)
        {
            dr = db.ExecuteReader(cText);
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

        /// <summary>
        /// Returns an empty string once exhausted; the reader is not closed here, so CloseLookup is
        /// still needed.
        /// </summary>
        public string NextMatch()
        {
            if (bEOF)
                return string.Empty;
            else
            {
                SetFields();
                
                bEOF = !dr.Read();
                return ID;
            }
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
            if (bActive) dr.Close();
            bActive = false;
        }
        /// <summary>
        /// Field is inserted as a raw column name; only string values go through SqlText. True only
        /// when exactly one row changes.
        /// </summary>
        public bool Update(string Field, int Value)
        {
            String SQLCmd = "UPDATE Status SET " + Field + "=" + Value + " WHERE ID='" + SqlText(sCurrent) + "'";
            return ExecuteNonQuery(SQLCmd);
        }

        public bool Update(string Field, string Value)
        {
            String SQLCmd = "UPDATE Status SET " + Field + "='" + SqlText(Value) + "' WHERE ID='" + SqlText(sCurrent) + "'";
            return ExecuteNonQuery(SQLCmd);
        }

        /// <summary>
        /// Column widths here are the starting sizes; the constructor then passes its own sizes for
        /// ID, Company and Code to db.CheckColumn.
        /// </summary>
        public bool CreateTable() 
        {
            String SQLCmd = "CREATE TABLE Status (ID nvarchar (20), Extra nvarchar (30), ExtraCount tinyint,  State int, Company " +
                "nvarchar (4), Code nvarchar(20), Counter int, Saved datetime, QueueID nvarchar(36))";
            return ExecuteNonQuery(SQLCmd);            
        }

        public void Reset() {Reset(string.Empty);}
        /// <summary>
        /// A null or empty ID falls back to sCurrent. The split reset must run first, because it
        /// reads the counted items and sends their counts back negated; zeroing Items first would
        /// leave it nothing to send. The Items, plate and Options steps use the resolved id, while
        /// DeleteSubTables and the Counter update act on sCurrent.
        /// </summary>
        public void Reset(String ID)
        {
            string id = ID;
            if (string.IsNullOrEmpty(id)) id = sCurrent;
            if (GlobalInfo.Options.IsSplit())
                ResetSplit();
            string SQLCmd = "UPDATE Items SET Counted=0, CountedFlag=0, ScanQty=0, KitCounted=0, LastUpdate=NULL WHERE ID='" + SqlText(id) + "'";
            ExecuteNonQuery(SQLCmd);
            GlobalInfo.Scans.ResetPlates(id);
            // Options flagged Permanent survive a reset; Delete removes them too.
            SQLCmd = "DELETE FROM Options WHERE ID='" + SqlText(id) + "' AND Permanent<>1";
            ExecuteNonQuery(SQLCmd);
            GlobalInfo.Options.Read();
            DeleteSubTables();
            Counter = 0;
            Update("Counter", Counter);        
        }

        /// <summary>
        /// Returns early when no item is counted. Otherwise it sends each counted line with its
        /// quantity negated, so a count of 3 is sent as -3.
        /// </summary>
        private void ResetSplit()
        {
            GlobalInfo.Items.LookUpCounted(false);
            if (GlobalInfo.Items.EOF())
                return;
            GlobalInfo.gblMessage.ShowMessage("Resetting picks..");
            gclsXML xml = new gclsXML("SplitPick");
            xml.AddTag("System", GlobalInfo.gblSystem);
            xml.AddTag("ID", GlobalInfo.Status.BaseID);
            xml.AddTag("Split", GlobalInfo.Options.Split);
            while (!GlobalInfo.Items.EOF())
            {
                xml.AddLevel("Pick");
                xml.AddTag("Line", GlobalInfo.Items.Line);
                xml.AddTag("Quantity", -1 * GlobalInfo.Items.Counted);
                xml.EndLevel();
                GlobalInfo.Items.NextMatch();
            }
            xml.Close();
            string Response = GlobalInfo.SYSPRO.Post("EDISPP", xml.XMLString);
            GlobalInfo.gblMessage.HideMessage();
            // An empty reply returns silently.
            if (Response.Length == 0)
                return;
            XmlDocument doc = new XmlDocument();
            try
            {
                // A reply that fails to parse leaves the document empty, so the default message
                // below is shown.
                doc.Load(new StringReader(Response));
            }
            catch
            {
            }
            // Stays non-empty unless a SplitPick root is found; that root clears it, and an Error
            // child sets it to the error text, so a SplitPick reply without Error shows nothing.
            string Message = "Invalid information returned";
            XmlNode Node;
            foreach (XmlNode Node2 in doc.ChildNodes)
            {
                Node = Node2;
                if (Node.Name == "SplitPick")
                {
                    Message = string.Empty;
                    foreach (XmlElement xEl in Node.ChildNodes)
                    {
                        switch (xEl.Name)
                        {
                            case "Error":
                                Message = xEl.InnerText;
                                break;
                        }
                    }
                }
            }
            if (Message.Length > 0)
                MessageBox.Show(Message, "Split pick reset",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);

        }
        public void Delete() { Delete(string.Empty);}
        /// <summary>
        /// An empty identifier falls back to the ID field, not sCurrent. Removes the Status, Items
        /// and Options rows, permanent options included, and then Details and Scans.
        /// </summary>
        public void Delete(String Identifier)
        {
            string id = Identifier;
            if(string.IsNullOrEmpty(id)) id = ID;
            String QryFilter = " WHERE ID='" + SqlText(id) + "'";
            String SQLCmd = "DELETE FROM Status" + QryFilter;
            ExecuteNonQuery(SQLCmd);
            SQLCmd = "DELETE FROM Items" + QryFilter;
            ExecuteNonQuery(SQLCmd);
            SQLCmd = "DELETE FROM Options" + QryFilter;
            ExecuteNonQuery(SQLCmd);
            DeleteSubTables(id);
        }
        private void DeleteSubTables(){ DeleteSubTables(string.Empty);}
        private void DeleteSubTables(String ID)
        {
            string id = ID;
            if (id.Length == 0) id = sCurrent;
            String QryFilter = " WHERE ID='" + SqlText(id) + "'";
            String SQLCmd = "DELETE FROM Details" + QryFilter;
            ExecuteNonQuery(SQLCmd);
            SQLCmd = "DELETE FROM Scans" + QryFilter;
            ExecuteNonQuery(SQLCmd);
        }
        /// <summary>
        /// NextMatch loads each row into the fields, so Delete() and the ID added to the list both
        /// refer to that row. Afterwards the cleanup time is recorded and the database is shrunk.
        /// </summary>
        public List<string> RemoveAll()
        {
            List<string> Ids = new List<string>();
            LookupAll();
            while (!EOF())
            {
                NextMatch();
                Delete();
                Ids.Add(ID);
            }
            GlobalInfo.Info.Cleaned = DateTime.Now;
            db.Shrink();
            return Ids;
        }
        public List<string> Clean()
        {
            return Clean(eState.eStatePosted, -1);
        }
        public List<string> Clean(eState State)
        {
            return Clean(State, -1);
        }
        /// <summary>
        /// Days -1 uses the configured CleanDays and records the cleanup time. Days 0 deletes every
        /// row in the state regardless of age. Any other value keeps rows saved no more than that
        /// many whole days ago: with 7, a row 7 days 20 hours old is kept (diff.Days is 7) and one
        /// 8 days old is deleted.
        /// </summary>
        public List<string> Clean(eState State, int Days)
        {
            GlobalInfo.gblMessage.ShowMessage("Cleaning local data");
            List<string> Ids = new List<string>();
            int CleanDays = Days == -1 ? GlobalInfo.Info.CleanDays : Days;
            LookUpByState(State);
            while (!bEOF)
            {
                NextMatch();
                if (Days != 0)
                {
                    TimeSpan diff = DateTime.Now - Saved;
                    if (diff.Days <= CleanDays)
                        continue;
                }
                Delete();
                Ids.Add(ID);
            }
            if(Days==-1)     
                GlobalInfo.Info.Cleaned = DateTime.Now;
            db.Shrink();
            GlobalInfo.gblMessage.HideMessage();
            return Ids;
        }
        /// <summary>
        /// Sends every local ID to the remote service and returns without posting when the table is
        /// empty. A reply item whose local row loads is deleted when it names a different device
        /// user or when its StatusCode is found inside the listed code string by IndexOf, so any
        /// substring of that string matches.
        /// </summary>
        public void CheckStatus()
        {
            gclsXML xml = new gclsXML("Status");
            xml.AddTag("System", GlobalInfo.gblSystem);
            xml.AddHandheld();
            LookupAll();
            if (bEOF) return;
            while (!bEOF)
            {
                NextMatch();
                xml.AddLevel("Reference");
                xml.AddTag("ID", ID);
                xml.EndLevel();
            }
            xml.Close();
            GlobalInfo.gblMessage.ShowMessage("Checking Local Data");
            String Result = GlobalInfo.SYSPRO.Post("EDIGCQ", xml.XMLString);
            // The progress message is hidden on each early return so it does not stay on screen.
            if (0 == Result.Length) 
            { GlobalInfo.gblMessage.HideMessage(); return; }
      
            XmlDocument doc = new XmlDocument();
            try 
            { doc.LoadXml(Result); }
            catch
            { GlobalInfo.gblMessage.HideMessage();  return; }
            String id = String.Empty, StatusCode = String.Empty, User = String.Empty;
            bool Remove = false;
            XmlNode Node=null;            
            foreach (XmlNode Node2 in doc.ChildNodes)
            {
                Node = Node2;
                if (Node.Name == "QueryResults")
                {
                     foreach (XmlNode n in Node.ChildNodes)
                    {
                        if (n.Name == "Item")
                        {
                            id = string.Empty;
                            StatusCode = string.Empty;
                            User = string.Empty;
                            Remove = false;
                            foreach (XmlNode xN in n.ChildNodes) 
                            {
                                switch (xN.Name)
                                {
                                    case "StatusCode":
                                        StatusCode = xN.InnerText;
                                        break;
                                    case "ID":
                                        id = xN.InnerText;
                                        break;
                                    case "Handheld":
                                        User = xN.InnerText;
                                        break;
                                }
                            }
                            // ReadStatus also repoints the shared options and items at each ID as
                            // a side effect, so they end on the last ID checked.
                            if (ReadStatus(id))
                            {
                                if(User.Length>0 && User != gmdlUtility.DeviceUserName)
                                    Remove = true;
                                if (StatusCode.Length > 0)
                                {
                                    if ("CRI".IndexOf(StatusCode) != -1)
                                        Remove = true;
                                }
                               if(Remove) Delete(id);
                            }
                        }
                    }
                }
            }
            db.Shrink();
            GlobalInfo.gblMessage.HideMessage();
        }
        public bool ClearTable()
        {
            String SQLCmd = "DELETE FROM Status";
            return ExecuteNonQuery(SQLCmd);
        }
        /// <summary>
        /// Serialises only the row named by sCurrent.
        /// </summary>
        public void ToXML(gclsXML XML)
        {
            db.ToXML(XML, "Status", "SELECT * FROM Status WHERE ID = '" + SqlText(sCurrent) + "'");
        }
        /// <summary>
        /// Attributes are matched by name; unknown ones are ignored and missing ones keep the Clear
        /// defaults. cExtra stays empty, so Add writes ExtraCount from the attribute but saves no
        /// Extra options. Returns false for a duplicate ID.
        /// </summary>
        public bool FromXML(XmlNode Node)
        {
            Clear();
            XmlAttribute xAttr = null;
            foreach (XmlAttribute x in Node.Attributes)
            {
                xAttr = x;
                switch (xAttr.Name)
                {
                    case "ID":
                        ID = xAttr.InnerText;
                        break;
                    case "Extra":
                        Extra = xAttr.InnerText;
                        break;
                    case "ExtraCount":
                        iExtra = Convert.ToInt32(xAttr.InnerText);
                        break;
                    case "State":
                        State = (eState)Convert.ToInt32(xAttr.InnerText);
                        break;
                    case "Company":
                        Company = xAttr.InnerText;
                        break;
                    case "Code":
                        Code = xAttr.InnerText;
                        break;
                    case "Counter":
                        Counter = Convert.ToInt32(xAttr.InnerText);
                        break;
                    case "Saved":
                        Saved = Convert.ToDateTime(xAttr.InnerText);
                        break;
                    case "QueueID":
                        QueueID = xAttr.InnerText;
                        break;
                }
            }
            return AddIfNew();                            
        }

        /// <summary>
        /// True only when exactly one row is affected, so a DELETE matching zero or several rows
        /// reports false; ClearTable is true only when the table held one row.
        /// </summary>
        private bool ExecuteNonQuery(string cText)
        {
            CmdResponse = db.ExecuteNonQuery(cText);
            if (db.Exception)
            {
                CmdResponse = 0;
                db.DisplayError("Status");
            }
            return CmdResponse == 1 ? true : false;
        }

        /// <summary>
        /// Doubles single quotes for embedding in a quoted SQL literal, so it's becomes it''s; null
        /// becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Splits on '/': "123/5" gives ID "000000123", Split "0005" and true; "123" gives an empty
        /// Split and false; an empty FullID empties both and returns false.
        /// </summary>
        public bool SplitID(String FullID, ref String ID, ref String Split)
        {
            if (FullID.Length == 0)
            {
                ID = string.Empty; Split = string.Empty;
                return false;
            }
            String[] a = FullID.Split('/');
            ID = a[0].PadLeft(9,'0');
            if (a.GetLength(0) > 1)
                Split = a[1].PadLeft(4,'0');
            else
                Split = string.Empty;
            return Split.Length > 0;
        }

        /// <summary>
        /// Creates the Status table when it is missing, passes column sizes to db.CheckColumn and
        /// adds QueueID as nvarchar(36) when absent. Extra stays null until Clear or a load runs,
        /// so AddExtra fails before then.
        /// </summary>
        public clsStatus(gclsDatabase dbClass) {
            db = dbClass;
            if (!db.TableExists("Status")) 
            { CreateTable(); }
            db.CheckColumn("Status", "ID", 9, 20);
            db.CheckColumn("Status", "Company", 1, 4);
            db.CheckColumn("Status", "Code", 10, 20);
            if (!db.ColumnExists("Status", "QueueID", "nvarchar"))
                db.Add("Status", "QueueID", 36);
            cExtra = new List<string> ();
        }
            
      }
}
