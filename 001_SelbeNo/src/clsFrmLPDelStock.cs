namespace SelbeNo
{
    class clsFrmLPDelStock : DirectForm
    {
        public clsFrmLPDelStock() : base(gclsInfo.eProgram.eLPDelStock)
        {
        }
    }
}
