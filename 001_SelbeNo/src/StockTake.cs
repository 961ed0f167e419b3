using System.Collections.Generic;

namespace SelbeNo
{
    public class StockTake : Replenishment
    {
    }
}
