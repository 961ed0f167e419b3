namespace SelbeNo
{
    class clsFrmLPHoldOff : DirectForm
    {
        public clsFrmLPHoldOff() : base(gclsInfo.eProgram.eLPHoldOff)
        {
        }
    }
}
