using System.Collections.Generic;

namespace SelbeNo
{
    public class PickToLP : Replenishment
    {
    }
}
