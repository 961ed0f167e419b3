namespace SelbeNo
{
    /// <summary>
    /// Sets up the pick to license plate mode: sales orders are picked as in shipping, under its
    /// own name.
    /// </summary>
    public class PickToLP : Shipping, IIndividualSystem
    {
        public new void Settings()
        {
            base.Settings();
            GlobalInfo.gblSystemNameLocal = "Visual Pick to LP";
            GlobalInfo.gblName = "PickToLP";
        }
    }
}
