namespace SelbeNo
{
    /// <summary>
    /// Takes one scanned plate, or every plate in the list, off hold in one post.
    /// </summary>
    internal class clsFrmLPHoldOff : clsFrmLPHoldOn
    {
        public clsFrmLPHoldOff() : base(gclsInfo.eProgram.eLPHoldOff, "UnHold", "LPHoldOff", "LP Hold Off")
        {
        }
    }
}
