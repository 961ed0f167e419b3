using System.Collections.Generic;

namespace SelbeNo
{
    public class VMI : Replenishment
    {
    }
}
