namespace SelbeNo
{
    /// <summary>
    /// Sets up the vendor managed inventory mode: items are added and new lines accepted, as in
    /// replenishment, under its own name and system database.
    /// </summary>
    public class VMI : Replenishment, IIndividualSystem
    {
        public new void Settings()
        {
            base.Settings();
            GlobalInfo.gblSystemNameLocal = "Visual VMI";
            GlobalInfo.gblName = "VMI";
            GlobalInfo.gblSystem = "VMI";
            GlobalInfo.gblNewInfo = "VMI";
            GlobalInfo.gblMsg = "VMI";
        }
    }
}
