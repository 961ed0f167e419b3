/*
 * Configures the shared GlobalInfo state for a replenishment session and answers the
 * IIndividualSystem calls with mostly fixed results. Settings needs to run before the item grid is
 * used, because it resets the grid's columns and sort before placing the stock code, optional bin,
 * quantity and item columns. Loading from XML always reports failure, while Validate and Check
 * always accept.
 */
using System.Collections.Generic;

namespace SelbeNo
{
    public class Replenishment : IIndividualSystem
    {
        public void Settings()
        {
            GlobalInfo.gblSystemNameLocal = "Visual Replenishment";
            GlobalInfo.gblName = "Replenishment";
            GlobalInfo.gblSystem = "Replenishment";
            GlobalInfo.gblNewInfo = "Replenishment";
            GlobalInfo.gblMsg = "Replenishment";
            GlobalInfo.gblInfoName = "Line";
            GlobalInfo.gblCheckComplete = true;
            GlobalInfo.gblDirection = GlobalInfo.Direction.Adding;

            GlobalInfo.Items.ResetColumns();
            GlobalInfo.Items.ResetSort();

            GlobalInfo.Items.StockCodeColumn = 0;

            // With bins on, the bin takes column 1 and pushes quantity and item one place right;
            // without bins, quantity sits at 1 and item at 2.
            if (GlobalInfo.Info.Bins)
            {
                GlobalInfo.Items.BinColumn = 1;
                GlobalInfo.Items.QuantityColumn = 2;
                GlobalInfo.Items.ItemColumn = 3;
            }
            else
            {
                GlobalInfo.Items.QuantityColumn = 1;
                GlobalInfo.Items.ItemColumn = 2;
            }

            GlobalInfo.Items.AllowNew = true;
        }

        public bool RetrieveNew()
        {
            return RetrieveNew(null);
        }

        /// <summary>
        /// A new replenishment has no lines yet, so the codes entered are checked against the stock
        /// list rather than against the document's lines.
        /// </summary>
        public bool RetrieveNew(List<string> cNew)
        {
            // When Retrieved.Create fails, this returns false before StockCheck is touched, so
            // that option keeps its previous value.
            if (!Retrieved.Create(cNew, "Line")) return false;
            GlobalInfo.Options.StockCheck = false;
            return true;
        }

        public bool RetrieveAndLoad(string XMLFile)
        {
            return RetrieveAndLoad(XMLFile, false);
        }

        public bool RetrieveAndLoad(string XMLFile, bool Update)
        {
            // Always false whatever the file or Update flag, so no replenishment is loaded from
            // XML through this path.
            return false;
        }

        public bool Validate(ref string Item)
        {
            return true;
        }

        public bool Check(ref string Item, bool bClear)
        {
            return true;
        }


        public eFieldType EntryType()
        {
            return EntryType(eEntryType.Unknown);
        }

        public eFieldType EntryType(eEntryType NewEntryType)
        {
            // Every call yields PO and ignores the entry type passed in; the parameterless
            // overload simply passes Unknown.
            return eFieldType.PO;
        }

        public bool Update { get; set; }

        bool IIndividualSystem.AlternatePost()
        {
            return false;
        }
    }
}
