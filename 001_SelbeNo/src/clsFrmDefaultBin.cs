namespace SelbeNo
{
    class clsFrmDefaultBin : DirectForm
    {
        public clsFrmDefaultBin() : base(gclsInfo.eProgram.eUniversal)
        {
        }
    }
}
