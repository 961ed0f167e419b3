/*
 * Posts one immediate warehouse transfer for a sales order, moving every line that has a quantity
 * to ship from the configured FromWarehouse to the line's own warehouse. PerformPost parses the
 * order and builds one XML document with an item for each shippable line. It posts the document
 * only if at least one item was added.
 */
namespace SelbeNo
{
    public class clsFrmSOTransfers : DirectForm
    {
        private AskQueryClass AskQuery = new AskQueryClass();
        /// <summary>
        /// The source warehouse is read from the "FromWarehouse" setting for this program at load.
        /// </summary>
        private string sFromWH = string.Empty;

        internal override void Clear()
        {
            Clear(true);
        }

        internal override void Clear(bool ClearAll)
        {
            Post.Clear();
            base.Clear(ClearAll);
            cChain.ForceFocus();
        }

        public override bool PerformPost()
        {
            Post.Clear();
            // RealTime comes from the "RealTimeInv" setting read at load.
            Post.RealTimeGL = this.RealTime;

            if (!gmdlChecks.CheckSO(tbSO))
                return false;
            if (!AskQuery.ParseSOQuery(tbSO.Text))
            {
                Window.mBoxError("Unable to query sales order");
                return false;
            }

            Post.WhseTransferType = gclsInfo.eWhseTransfer.eImmediate;
            int iCount = 0;
            gclsXML xml = Post.WhseTransferOut_XMLIn_Start();
            // Example: lines with ship quantities 4, 0 and 2 give two items, of 4 and 2; the Post
            // fields are set again for each item before it is added to the shared XML.
            foreach (AskQueryClass.LineDetail ld in AskQuery.LineDetails)
            {
                if (ld.ToShipInStockingUOM > 0)
                {
                    Post.Warehouse = this.sFromWH;
                    Post.DestinationWarehouse = ld.Warehouse;
                    Post.StockCode = ld.StockCode;
                    Post.Quantity = ld.ToShipInStockingUOM;
                    Post.WhseTransferIn_XMLOut_Item(xml);
                    iCount += 1;
                }
            }
            // The XML is closed before the count test; with no items nothing is posted.
            xml.Close();

            if (iCount == 0)
            {
                Window.mBoxError("No lines with a ship quantity on the sales order");
                return false;
            }

            Post.PerformWhseTransfer(xml.XMLString);
            // Fields are cleared only when the transfer shows no post error.
            if (!Window.mBoxPostError())
                this.Clear(true);
            return true;
        }

        public clsFrmSOTransfers() : base(gclsInfo.eProgram.eSOTransfers)
        {
            this.Load += this.frm_Load;
            Start("SOTransfers", "Sales Order Transfers");
        }

        private void frm_Load(System.Object sender, System.EventArgs e)
        {
            if (!StartLoad())
                return;

            this.RealTime = GlobalInfo.Info.IsYes("RealTimeInv");
            this.sFromWH = GlobalInfo.Info.FindInfoString("FromWarehouse", string.Empty, this.EProgram);

            this.tbSO = cChain.CreateTB(eFieldType.SO);

            EndLoad();
            frm_Activated(sender, e);
        }
    }
}
