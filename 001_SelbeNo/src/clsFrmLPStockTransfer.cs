namespace SelbeNo
{
    class clsFrmLPStockTransfer : DirectForm
    {
        public clsFrmLPStockTransfer() : base(gclsInfo.eProgram.eLPStockTransfer)
        {
        }
    }
}
