namespace SelbeNo
{
    /// <summary>
    /// Sets up the stock take mode: a warehouse take created and counted as in cycle counting,
    /// under its own name.
    /// </summary>
    public class StockTake : CycleCounting, IIndividualSystem
    {
        public new void Settings()
        {
            base.Settings();
            GlobalInfo.gblSystemNameLocal = "Visual Stock Take";
            GlobalInfo.gblName = "StockTake";
        }
    }
}
