/*
 * Queues stock codes between Init and Retrieve and fetches them in one batch. Retrieve sets the
 * list to null, so Add does nothing until Init runs again.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SelbeNo
{
    public class StockCodeList
    {
        private List<string> stockCodes;
        public void Init()
        {
            stockCodes = new List<string>();
        }

        private void Clear()
        {
            stockCodes = null;
        } 
        public void Retrieve()
        {
            if (stockCodes != null && stockCodes.Count > 0)
            {
                gmdlStockCodes.RetrieveMultipleCodes(stockCodes);
            }
            Clear();
        }

        public void Add()
        {
            // Queues a code only when the stock table is Query and the lookup misses; repeats are
            // not filtered.
            if (stockCodes != null && GlobalInfo.Info.StockTable == gclsInfo.eStockTable.Query && !GlobalInfo.StockLookup.Lookup(GlobalInfo.Items.StockCode))
            {
                stockCodes.Add(GlobalInfo.Items.StockCode);
            }
        }
    } 
}
