/*
 * Gives the lot-entry control its UserControl base and its message and drag-limit state.
 */
using System.Windows.Forms;

namespace SelbeNo
{
	public partial class gcntlLot : System.Windows.Forms.UserControl
	{
		private string lclMsg;
		private int iYMax;
		private int iY;
	}
}
