/*
 * A form for maintaining bin locations: the operator enters a warehouse and bin, presses Check to
 * fetch the bin's stored location, edits it and posts it. Check and posting both call the shared
 * Post object's PerformEDIGBN, told apart by Request being "Query" or "Update". A successful
 * update is also written into GlobalInfo.BinLookup.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using SelbeNo.myControls;

namespace SelbeNo
{
	internal class clsFrmBins : DirectForm
	{
		TextBox tbToBin;
		TextBox tbLocation;
		Button btnCheck;

		internal override void Clear()
		{
			Clear(true);
		}

		/// <summary>
		/// ClearAll true empties the warehouse and focuses it; false keeps the warehouse, so the
		/// next bin can be entered for the same one.
		/// </summary>
		internal override void Clear(bool ClearAll)
		{
			Post.Clear();
			tbToBin.Text = "";
			tbLocation.Text = "";
			if (ClearAll)
			{
				bd.Text = "";
				bd.Focus();
			}
			else
			{
				tbToBin.Text = "";
				tbToBin.Focus();
			}
		}

		public override bool PerformPost()
		{
			bool bResult = false;
			Post.Clear();
			// An empty warehouse skips validation; only non-empty text must pass CheckWH, and a
			// failure ends the post before anything is sent.
			if (bd.Text.Trim().Length > 0 && !gmdlChecks.CheckWH(bd))
				return bResult;
			Post.Bin = tbToBin.Text;
			Post.Notation = tbLocation.Text;
			Post.Request = "Update";
			bool b = false;
			b = Post.PerformEDIGBN();
			if (!b)
				return bResult;
			if (Post.ErrorMessage.Length > 0)
			{
				MessageBox.Show(Post.ErrorMessage, "Posting Error", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
				bd.Focus();
			}
			else
			{
				// Mirrors the posted bin into the local lookup; Update returning false is taken to
				// mean no record exists, so Add creates it.
				GlobalInfo.BinLookup.Clear();
				GlobalInfo.BinLookup.Bin = Post.Bin;
				GlobalInfo.BinLookup.Warehouse = Post.Warehouse;
				GlobalInfo.BinLookup.Location = Post.Notation;
				if(!GlobalInfo.BinLookup.Update())
					GlobalInfo.BinLookup.Add();
				Clear(false);
			}
			return bResult;
		}

		private void frm_Load(object sender, EventArgs e)
		{
			if (!StartLoad())
				return;
			bd = cChain.CreateTB(eFieldType.Warehouse);
			tbToBin = cChain.CreateTB(eFieldType.Bin, "tbToBin", "Bin:");
			btnCheck = cChain.CreateBTN("btnCheck", "Check");
			btnCheck.Click += btnCheck_Click;
			tbLocation = cChain.CreateTB(eFieldType.Other, "tbLocation", "Location:", 100);
			Controls.Add(cChain.AddButtons());
			gmdlMenus.AddQueries(this);
			gmdlMenus.AddModules(this);
			gmdlMenus.AddHelp(this);
			gmdlMenus.AddContextMenu(this);
			imgSignal = NetworkStatus.CreateImage();
			Controls.Add(imgSignal);
			bMaximized = Window.Restore(this);
			this.Activated += frm_Activated;
			frm_Activated(sender, e);
		}

		void btnCheck_Click(object sender, EventArgs e)
		{
			if (bd.Text.Trim().Length > 0 && !gmdlChecks.CheckWH(bd))
				return;
			Post.Bin = tbToBin.Text;
			Post.Request = "Query";
			Post.Message = "Querying";
			bool b = false;
			b = Post.PerformEDIGBN();
			if (!b)
				return;
			if (Post.ErrorMessage.Length > 0)
			{
				MessageBox.Show(Post.ErrorMessage, "Lookup Error", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
				tbLocation.Text = "";
				bd.Focus();
			}
			else
			{
				// Only the first Location element of the reply is used; with none, the location
				// box keeps its current text.
				XmlNodeList Conts = Post.XMLReturn.GetElementsByTagName("Location");
				if (Conts.Count > 0)
					tbLocation.Text = Conts.Item(0).InnerText;
				tbLocation.Focus();
			}
			return;
		}

		public clsFrmBins()
			: base(gclsInfo.eProgram.eUnknown)
		{
			Load += frm_Load;
			Start("Bins", "Bins");
		}
	}
}
