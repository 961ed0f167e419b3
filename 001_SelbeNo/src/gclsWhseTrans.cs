/*
 * Keeps a local WhseTransfers table of transfer rules for pairs of warehouses, and answers whether
 * a transfer between two warehouses is allowed and with which expense, immediate, out and message
 * settings. The constructor creates the table if it is absent, or else counts its rows, and then
 * adds any later columns an existing table lacks. To insert a rule, callers set the per-direction
 * properties and call Add. To query, they call Lookup, which tries several exact, one-sided and
 * blank-warehouse rows through Check and copies the matching direction's settings into the
 * read-only result properties. Check writes the same fields that the setters fill for Add, so a
 * Lookup replaces values prepared for an insert.
 */
using System;
using System.Data.SqlServerCe;

namespace SelbeNo
{
    class gclsWhseTrans
    {
        /// <summary>
        /// Stored as ints in the ExpOneToTwo and ExpTwoToOne columns: Add casts each flag to int,
        /// and Check casts the int back.
        /// </summary>
        public enum eExpenseFlag { Allowed = 0, Auto = 1, NotAllowed = 2 };

        /// <summary>
        /// Per-direction settings, filled either by the setters before Add or by Check from a table
        /// row.
        /// </summary>
        string sWarehouse1;
        string sWarehouse2;
        bool b1To2;
        bool b2To1;
        eExpenseFlag exp1To2;
        eExpenseFlag exp2To1;
        bool bImmed1To2;
        bool bImmed2To1;
        bool bOut1To2;
        bool bOut2To1;
        string sMsg1To2;
        string sMsg2To1;
        /// <summary>
        /// Result of the last Lookup, taken from whichever direction of the matched row applies.
        /// </summary>
        bool bAllowed;
        eExpenseFlag expFlag;
        bool bImmed;
        bool bOut;
        string sMsg;

        /// <summary>
        /// Reader shared by every Check call and closed before Check returns.
        /// </summary>
        SqlCeDataReader dr;
        /// <summary>
        /// Cached row count: set by Count, raised by Add on success, zeroed by ClearTable. If the
        /// constructor creates the table, it stays zero until one of these runs.
        /// </summary>
        int iCount;
        gclsDatabase db;
        SqlCeCommand cmd;
        int CmdResponse;

        public string Warehouse1 { set { this.sWarehouse1 = value; } }
        public string Warehouse2 { set { this.sWarehouse2 = value; } }
        public bool OneToTwo { set { this.b1To2 = value; } }
        public bool TwoToOne { set { this.b2To1 = value; } }

        public eExpenseFlag ExpenseOneToTwo { set { exp1To2 = value; } }
        public eExpenseFlag ExpenseTwoToOne { set { exp2To1 = value; } }
        /// <summary>
        /// Returns the flag without storing it. The match ignores case, so "yes" gives Allowed and
        /// "auto" gives Auto; anything else, including an empty string, gives NotAllowed. A null
        /// Value throws on ToUpper.
        /// </summary>
        public eExpenseFlag SetExpenseFlag(string Value)
        {
            switch (Value.ToUpper())
            {
                case "YES": return eExpenseFlag.Allowed;
                case "AUTO": return eExpenseFlag.Auto;
                default: return eExpenseFlag.NotAllowed;
            }
        }

        public bool ImmediateOneToTwo { set { this.bImmed1To2 = value; } }
        public bool ImmediateTwoToOne { set { this.bImmed2To1 = value; } }
        public bool OutOneToTwo { set { this.bOut1To2 = value; } }
        public bool OutTwoToOne { set { this.bOut2To1 = value; } }
        public string MessageOneToTwo { set { this.sMsg1To2 = value; } }
        public string MessageTwoToOne { set { this.sMsg2To1 = value; } }

        public bool Allowed { get { return bAllowed; } }
        public eExpenseFlag ExpenseFlag { get { return expFlag; } }
        public bool Immediate { get { return bImmed; } }
        public bool Out { get { return bOut; } }
        public string Msg { get { return sMsg; } }

        /// <summary>
        /// Defaults deny both the transfer and the expense but leave immediate and out true. These
        /// match the values the constructor writes into rows that lacked those columns.
        /// </summary>
        public void Clear()
        {
            sWarehouse1 = string.Empty;
            sWarehouse2 = string.Empty;
            b1To2 = false;
            b2To1 = false;
            exp1To2 = eExpenseFlag.NotAllowed;
            exp2To1 = eExpenseFlag.NotAllowed;
            bImmed1To2 = true;
            bImmed2To1 = true;
            bOut1To2 = true;
            bOut2To1 = true;
            sMsg1To2 = string.Empty;
            sMsg2To1 = string.Empty;
            bAllowed = false;
            expFlag = eExpenseFlag.NotAllowed;
            bImmed = true;
            bOut = true;
            sMsg = string.Empty;
        }

        public bool Loaded { get { return iCount > 0; } }

        public int Count()
        {
            iCount = Convert.ToInt32(gmdlUtility.ExecuteScalerLocked(cmd, "SELECT COUNT(*) FROM WhseTransfers"));
            return iCount;
        }

        public bool Add()
        {
            string sSQL = "INSERT INTO WhseTransfers (Warehouse1, Warehouse2, OneToTwo, TwoToOne, ExpOneToTwo, ExpTwoToOne, ImmedOneToTwo, ImmedTwoToOne, OutOneToTwo, OutTwoToOne, MsgOneToTwo, MsgTwoToOne) ";
            // Booleans become 0/1 literals, and null strings become empty before they are passed
            // to db.Fix.
            sSQL += "values ('" + db.Fix(sWarehouse1 ?? string.Empty) + "', '" + db.Fix(sWarehouse2 ?? string.Empty) + "', " + ((!(b1To2)) ? "0" : "1") + ", " + ((!(b2To1)) ? "0" : "1");
            sSQL += ", " + (int)exp1To2 + ", " + (int)exp2To1;
            sSQL += "," + ((!(bImmed1To2)) ? "0" : "1") + ", " + ((!(bImmed2To1)) ? "0" : "1");
            sSQL += "," + ((!(bOut1To2)) ? "0" : "1") + ", " + ((!(bOut2To1)) ? "0" : "1");
            sSQL += ",'" + db.Fix(sMsg1To2 ?? string.Empty) + "','" + db.Fix(sMsg2To1 ?? string.Empty) + "')";
            cmd.CommandText = sSQL;
            CmdResponse = gmdlUtility.ExecuteNonQueryLocked(cmd, sSQL);

            // Keeps the cached count in step without running another COUNT query.
            if (CmdResponse > 0) iCount = iCount + 1;
            return (CmdResponse > 0);
        }

        /// <summary>
        /// An empty from or to warehouse returns true with the Clear defaults, so Allowed is false.
        /// Otherwise rows are tried from most to least specific. For From=A, To=B: (A,B) uses
        /// one-to-two; (B,A) uses two-to-one; (A,blank) uses one-to-two; (blank,A) uses two-to-one;
        /// (B,blank) uses two-to-one; (blank,B) uses one-to-two; (blank,blank) uses one-to-two.
        /// </summary>
        public bool Lookup(string FromWhse, string ToWhse)
        {
            Clear();
            if (FromWhse.Length == 0 || ToWhse.Length == 0) return true;
            // This local shadows the field of the same name and records which direction of the
            // matched row applies. this.b1To2 below is the field that Check filled.
            bool b1To2 = true;
            bool bFound = false;
            bFound = Check(FromWhse, ToWhse);
            if (!bFound)
            {
                b1To2 = false;
                bFound = Check(ToWhse, FromWhse);
            }
            if (!bFound)
            {
                b1To2 = true;
                bFound = Check(FromWhse, string.Empty);
            }
            if (!bFound)
            {
                b1To2 = false;
                bFound = Check(string.Empty, FromWhse);
            }
            if (!bFound)
            {
                b1To2 = false;
                bFound = Check(ToWhse, string.Empty);
            }
            if (!bFound)
            {
                b1To2 = true;
                bFound = Check(string.Empty, ToWhse);
            }
            if (!bFound)
            {
                b1To2 = true;
                bFound = Check(string.Empty, string.Empty);
            }
            // When no row matches, the results keep their Clear defaults and false is returned.
            if (bFound)
            {
                if (b1To2)
                {
                    this.bAllowed = this.b1To2;
                    this.expFlag = exp1To2;
                    this.bImmed = bImmed1To2;
                    this.bOut = bOut1To2;
                    this.sMsg = sMsg1To2;
                }
                else
                {
                    this.bAllowed = this.b2To1;
                    this.expFlag = exp2To1;
                    this.bImmed = bImmed2To1;
                    this.bOut = bOut2To1;
                    this.sMsg = sMsg2To1;
                }
            }
            return bFound;
        }

        /// <summary>
        /// Reads only the first matching row and fills both directions' fields from it. If no row
        /// matches, the fields are left as they were.
        /// </summary>
        public bool Check(string FromWhse, string ToWhse)
        {
            dr = gmdlUtility.ExecuteReaderLocked(cmd, "SELECT * FROM WhseTransfers WHERE Warehouse1='" + db.Fix(FromWhse) + "' AND Warehouse2='" + db.Fix(ToWhse) + "'");
            bool bFound = dr.Read();
            if (bFound)
            {
                this.b1To2 = Convert.ToBoolean(dr["OneToTwo"]);
                exp1To2 = (eExpenseFlag)Convert.ToInt32(dr["ExpOneToTwo"]);
                this.bImmed1To2 = Convert.ToBoolean(dr["ImmedOneToTwo"]);
                this.bOut1To2 = Convert.ToBoolean(dr["OutOneToTwo"]);
                this.sMsg1To2 = dr["MsgOneToTwo"].ToString();
                this.b2To1 = Convert.ToBoolean(dr["TwoToOne"]);
                exp2To1 = (eExpenseFlag)Convert.ToInt32(dr["ExpTwoToOne"]);
                this.bImmed2To1 = Convert.ToBoolean(dr["ImmedTwoToOne"]);
                this.bOut2To1 = Convert.ToBoolean(dr["OutTwoToOne"]);
                this.sMsg2To1 = dr["MsgTwoToOne"].ToString();
            }
            dr.Close();
            return bFound;
        }

        /// <summary>
        /// Builds the table with every column the class uses. The message columns are 50 wide here,
        /// but 30 when they are added by the constructor's ALTER.
        /// </summary>
        public void CreateTable()
        {
            string SQL = "CREATE TABLE WhseTransfers (Warehouse1 nvarchar (10), Warehouse2 nvarchar (10), OneToTwo bit, TwoToOne bit, ExpOneToTwo int, ExpTwoToOne int, ImmedOneToTwo bit, ImmedTwoToOne bit, OutOneToTwo bit, OutTwoToOne bit, MsgOneToTwo nvarchar (50), MsgTwoToOne nvarchar (50))";
            cmd.CommandText = SQL;
            gmdlUtility.ExecuteNonQueryLocked(cmd, SQL);
        }

        /// <summary>
        /// Resets the cached count so that Loaded turns false.
        /// </summary>
        public void ClearTable()
        {
            db.ClearTable("WhseTransfers");
            iCount = 0;
        }

        public gclsWhseTrans(gclsDatabase dbClass)
        {
            this.db = dbClass;
            this.cmd = db.Command;
            // The table must exist before the column checks. A newly created table already has
            // every column, so both ALTER blocks are skipped.
            if (!db.TableExists("WhseTransfers"))
                CreateTable();
            else
                Count();
            if (!db.ColumnExists("WhseTransfers", "ExpOneToTwo"))
            {
                gmdlUtility.ExecuteNonQueryLocked(cmd, "ALTER TABLE WhseTransfers ADD ExpOneToTwo int, ExpTwoToOne int");
                // Existing rows get 0, which is Allowed, for the new expense columns.
                gmdlUtility.ExecuteNonQueryLocked(cmd, "UPDATE WhseTransfers SET ExpOneToTwo=0,ExpTwoToOne=0");
            }
            if (!db.ColumnExists("WhseTransfers", "ImmedOneToTwo"))
            {
                gmdlUtility.ExecuteNonQueryLocked(cmd, "ALTER TABLE WhseTransfers ADD ImmedOneToTwo bit, ImmedTwoToOne bit, OutOneToTwo bit, OutTwoToOne bit, MsgOneToTwo nvarchar (30), MsgTwoToOne nvarchar (30)");
                // Existing rows get immediate and out set to true and empty messages, the same as
                // the Clear defaults.
                gmdlUtility.ExecuteNonQueryLocked(cmd, "UPDATE WhseTransfers SET ImmedOneToTwo=1,ImmedTwoToOne=1,OutOneToTwo=1,OutTwoToOne=1,MsgOneToTwo='',MsgTwoToOne=''");
            }
        }
    }
}
