using System;
using System.Windows.Forms;
using System.Xml;

namespace SelbeNo
{
	/// <summary>
	/// Screen for looking up and saving the default bin of a stock code in a warehouse.
	/// </summary>
	internal class clsFrmDefaultBin : DirectForm
	{
		Button btnCheck;

		internal override void Clear()
		{
			Clear(true);
		}

		/// <summary>
		/// A partial clear keeps the warehouse so the next stock code in it can be entered.
		/// </summary>
		internal override void Clear(bool ClearAll)
		{
			Post.Clear();
			be.Text = "";
			tbBin.Text = "";
			if (ClearAll)
			{
				bd.Text = "";
				bd.Focus();
			}
			else
			{
				be.Focus();
			}
		}

		bool CheckFields()
		{
			Post.Clear();
			if (!gmdlChecks.CheckWH(bd))
				return false;
			if (!gmdlChecks.CheckStk(be))
				return false;
			Post.Bin = tbBin.Text.Trim();
			return true;
		}

		/// <summary>
		/// Posts the bin as the new default of the stock code in the warehouse.
		/// </summary>
		public override bool PerformPost()
		{
			if (!CheckFields())
				return false;
			if (Post.Bin.Length == 0)
			{
				Window.mBoxError("Bin is required");
				tbBin.Focus();
				return false;
			}
			if (!Post.PerformEDIGSW())
			{
				Window.mBoxError("Unable to update the default bin");
				return false;
			}
			if (Window.mBoxPostError())
				return false;
			Clear(false);
			return true;
		}

		/// <summary>
		/// Queries the default bin (the bin box is cleared first, so the post only reads it).
		/// </summary>
		void btnCheck_Click(object sender, EventArgs e)
		{
			tbBin.Text = "";
			if (!CheckFields())
				return;
			if (!Post.PerformEDIGSW())
			{
				Window.mBoxError("Unable to query the default bin");
				return;
			}
			if (Window.mBoxPostError())
				return;
			XmlNodeList Bins = Post.XMLReturn.GetElementsByTagName("DefaultBin");
			if (Bins.Count > 0)
				tbBin.Text = Bins.Item(0).InnerText;
			tbBin.Focus();
		}

		private void frm_Load(object sender, EventArgs e)
		{
			if (!StartLoad())
				return;
			bd = cChain.CreateTB(eFieldType.Warehouse);
			be = cChain.CreateStockCode();
			btnCheck = cChain.CreateBTN("btnCheck", "Check");
			btnCheck.Click += btnCheck_Click;
			tbBin = cChain.CreateTB(eFieldType.Bin, "tbBin", "Default Bin:");
			EndLoad();
			frm_Activated(sender, e);
		}

		public clsFrmDefaultBin()
			: base(gclsInfo.eProgram.eUnknown)
		{
			Load += frm_Load;
			Start("DefaultBin", "Default Bins");
		}
	}
}
