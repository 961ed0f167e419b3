namespace SelbeNo
{
    class clsFrmLPAdd : DirectForm
    {
        public clsFrmLPAdd() : base(gclsInfo.eProgram.eLPAdd)
        {
        }
    }
}
