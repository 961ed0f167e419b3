/*
 *	Routines for checking lot stock in SYSPRO before a quantity is taken
 */

using System;
using System.IO;
using System.Xml;

namespace SelbeNo
{
	static class gmdlLots
	{
		private static AskQueryClass AskQuery = new AskQueryClass();

		/// <summary>
		/// Checks that the warehouse holds at least Quantity of the stock code in the lot (and in
		/// the bin, when one is given). Without a lot this is the bin check of gmdlBins. Extra and
		/// Line name the order line the quantity is for; the stock on hand is the same for any line.
		/// </summary>
		public static bool VerifyLotBinQty(string Warehouse, string StockCode, string Lot, string Bin, decimal Quantity, string Extra, int Line)
		{
			if (string.IsNullOrEmpty(Lot))
			{
				if (string.IsNullOrEmpty(Bin))
					return true;
				return gmdlBins.VerifyBinQty(StockCode, Bin, Quantity, Warehouse);
			}

			GlobalInfo.gblMessage.ShowMessage("Checking Lot");
			AskQuery.IncludeBins = true;
			AskQuery.IncludeLots = true;
			string XML = GlobalInfo.SYSPRO.Query("INVQRY", AskQuery.STKQuery(StockCode, Warehouse).XMLString);
			GlobalInfo.gblMessage.HideMessage();
			if (string.IsNullOrEmpty(XML))
			{
				Window.mBoxError(GlobalInfo.SYSPRO.ErrorString, GlobalInfo.gblSystemName);
				return false;
			}

			XmlDocument XMLRead = new XmlDocument();
			XMLRead.XmlResolver = null;
			try
			{
				XMLRead.Load(new StringReader(XML));
			}
			catch (Exception ex)
			{
				Window.mBoxError(ex.Message, GlobalInfo.gblSystemName);
				return false;
			}

			// Every entry that names the lot (and the bin, where entries carry one) inside the
			// warehouse adds its quantity on hand.
			decimal AmtFound = 0m;
			bool LotExists = false;
			foreach (XmlNode whse in XMLRead.GetElementsByTagName("WarehouseItem"))
			{
				XmlNode w = whse.SelectSingleNode("Warehouse");
				if (w == null || w.InnerText != Warehouse)
					continue;
				foreach (XmlNode lot in whse.SelectNodes(".//*[Lot]"))
				{
					if (lot.SelectSingleNode("Lot").InnerText != Lot)
						continue;
					XmlNode b = lot.SelectSingleNode("Bin");
					if (!string.IsNullOrEmpty(Bin) && b != null && b.InnerText != Bin)
						continue;
					LotExists = true;
					XmlNode q = lot.SelectSingleNode("QtyOnHand");
					if (q != null)
						AmtFound += Convert.ToDecimal(q.InnerText);
				}
			}

			if (!LotExists)
			{
				Window.mBoxError("Lot does not exist in warehouse");
				return false;
			}
			if (AmtFound < Quantity)
			{
				Window.mBoxError("Not enough stock in lot", GlobalInfo.gblSystemName);
				return false;
			}
			return true;
		}
	}
}
