/*
 * Sets up the handheld bin transfer system behind the IIndividualSystem interface. Settings writes
 * the display names, a pulling direction and a stock code, bin, quantity and item column layout
 * into the shared GlobalInfo. New entries are fetched through Retrieved.Create under the
 * "Warehouse" key, and every entry field is treated as a bin. Validation and checks accept every
 * item, XML loading always reports failure, and no alternate post is used.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace SelbeNo
{
    public class BIN : IIndividualSystem
    {
        #region IIndividualSystem Members
        public void Settings()
        {
            GlobalInfo.gblSystemNameLocal = "Handheld Bin Transfers";
            GlobalInfo.gblName = "BIN";
            GlobalInfo.gblSystem = "BIN";
            GlobalInfo.gblNewInfo = "Orders";
            GlobalInfo.gblMsg = "Bins";
            GlobalInfo.gblInfoName = "Bins";
            GlobalInfo.gblCheckComplete = true;
            GlobalInfo.gblDirection = GlobalInfo.Direction.Pulling;
            // Columns and sort are reset first so the indexes assigned below start from a known
            // state.
            GlobalInfo.Items.ResetColumns();
            GlobalInfo.Items.ResetSort();
            
            //Setup Columns
            GlobalInfo.Items.StockCodeColumn = 0;
            GlobalInfo.Items.BinColumn = 1;
            GlobalInfo.Items.QuantityColumn = 2;
            GlobalInfo.Items.ItemColumn = 3;

            //Setup Allowances
            GlobalInfo.Items.AllowNew = true;
        }

        public bool RetrieveNew()
        {
            return RetrieveNew(null);
        }

        /// <summary>
        /// The parameterless overload passes null here, so both routes reach Retrieved.Create with
        /// the same fixed key.
        /// </summary>
        public bool RetrieveNew(List<string> cNew)
        {
            return Retrieved.Create(cNew, "Warehouse");
        }

        public bool RetrieveAndLoad(string XMLFile)
        {
            return RetrieveAndLoad(XMLFile, false);
        }
        
        public bool RetrieveAndLoad(string XMLFile, bool Update)
        {
            return false;
        }

        public bool Validate(ref string Item) { return true; }

        public bool Check(ref string Item, bool bClear) { return true; }

        
        public eFieldType EntryType() { return EntryType(eEntryType.Unknown); }

        /// <summary>
        /// The requested entry type is ignored and every call answers Bin.
        /// </summary>
        public eFieldType EntryType(eEntryType NewEntryType)
        {
            return eFieldType.Bin;
        }

        bool IIndividualSystem.AlternatePost() { return false; }

        public bool Update { get; set; }

        #endregion
    }
}
