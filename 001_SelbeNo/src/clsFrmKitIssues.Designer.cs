using System.Windows.Forms;

namespace SelbeNo
{
	public partial class clsFrmKitIssues: DirectForm
	{
		public clsFrmKitIssues(): base(gclsInfo.eProgram.eKitIssues)
		{
			base.Load += frm_Load;
			Start("KitIssues", "Kit Issues");
		}
		
	}
}
