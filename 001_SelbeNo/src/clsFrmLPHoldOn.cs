namespace SelbeNo
{
    class clsFrmLPHoldOn : DirectForm
    {
        public clsFrmLPHoldOn() : base(gclsInfo.eProgram.eLPHoldOn)
        {
        }
    }
}
