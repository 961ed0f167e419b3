/*
 *	Routines for retrieving Bins from SYSPRO and writing to handheld
 */

using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace SelbeNo
{
	static class gmdlBins
	{
		#region Bins

		/// <summary>
		/// Counts the request rounds of the current update; RetrieveBins uses it to show rows
		/// requested so far, e.g. 4000 on the third round (2 * 2000).
		/// </summary>
		private static int LoopCount;
		/// <summary>
		/// Holds the LastKey from the previous response page and is sent with the next full-list
		/// request, so paging resumes after it; UpdateBins clears it before the first request.
		/// </summary>
		private static string StartAfter = string.Empty;
		const int MaxRowsToReturn = 2000;
		/// <summary>
		/// AtEnd ends the paging loop in UpdateBins; Update tells AddOneCode whether to look up an
		/// existing row before writing.
		/// </summary>
		private static bool
			AtEnd,
            Update;
		/// <summary>
		/// ErrMsg carries a retrieve or import failure back to UpdateBins; XMLReturn hands the raw
		/// response from RetrieveBins to ImportBins.
		/// </summary>
		private static string
			ErrMsg,
			XMLReturn;
		private static AskQueryClass AskQuery = new AskQueryClass();

		/// <summary>
		/// Fetches bins page by page and writes each one to the bin lookup table inside one table
		/// transaction. An empty Bin asks for the whole list, or for changes since the last update;
		/// a named Bin asks for that bin only. Returns true when no error message was recorded.
		/// </summary>
		public static bool UpdateBins(string Bin)
		{
			// A disabled bin table means there is nothing to refresh, so this counts as success
			// without contacting the server.
			if (GlobalInfo.Info.BinTable == gclsInfo.eBinTable.Disable) return true;

			//prepare
			if (string.IsNullOrEmpty(Bin))
				GlobalInfo.gblMessage.ShowMessage("Updating Bins");
			else
				GlobalInfo.gblMessage.ShowMessage("Querying Bin : " + Bin);
			LoopCount = 0;
			StartAfter = string.Empty;
			AtEnd = false;
			// Keeps the connection open across the repeated page requests; it is set back to false
			// after the loop.
			GlobalInfo.SYSPRO.StayConnected = true;

			//retreive
			bool TransOn = false;
			try
			{
				// TransOn records whether the transaction was switched on here, so finally
				// switches it off only in that case.
				TransOn = GlobalInfo.BinLookup.SetTransactionOn(true);
				while (!AtEnd)
				{
					gmdlUtility.ResetIdleTimer();
					// Each round requests one page and then imports it; a failed request or a
					// failed import ends the loop. ImportBins sets AtEnd to true before parsing,
					// so an exception raised while importing is shown and the loop continues with
					// whatever AtEnd value was set before the throw.
					if (!RetrieveBins(Bin))
						AtEnd = true;
					else
						try
						{
							if (!ImportBins())
								AtEnd = true;
						}
						catch (Exception err)
						{
							ErrMsg = err.Message;
							Window.mBox(err.Message);
						}
				}
			}
			catch (Exception ex)
			{
				Window.mBox(ex.Message);
			}
			finally
			{
				if (TransOn) GlobalInfo.BinLookup.SetTransactionOn(false);
			}

			GlobalInfo.gblMessage.HideMessage();
			GlobalInfo.SYSPRO.StayConnected = false;
			if (string.IsNullOrEmpty(ErrMsg))
			{
				// Only a full-list refresh records the update under "Bins"; a single-bin query
				// does not.
				if (string.IsNullOrEmpty(Bin)) GlobalInfo.Info.Updated("Bins");
				return true;
			}
			else
			{
				Window.mBoxError(ErrMsg, "Error Retrieving Bins");
				return false;
			}
		}

		/// <summary>
		/// Builds the request XML and sends it; on an empty reply it stores the service error text
		/// in ErrMsg and returns false.
		/// </summary>
		private static bool RetrieveBins(string Bin)
		{
			// The progress figure is the number of rows requested before this round, e.g. 0 on the
			// first call and 2000 on the second.
			GlobalInfo.gblMessage.ShowMessage("Requesting Bins", LoopCount * MaxRowsToReturn);
			LoopCount++;

			//build the XML request
			GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;
			gclsXML X = new gclsXML();
			X.Start();
			X.AddHandheld();

			Update = false;
			// A named bin is a single lookup with no paging fields; Update is set so that an
			// existing row is updated rather than added again.
			if (!string.IsNullOrEmpty(Bin))
			{
				Update = true;
				X.AddTag("Bin", Bin);
			}
			else
			{
				// With a stored last-update value, only changes since then are requested; those
				// rows may already exist, hence Update.
				string LastUpdate = GlobalInfo.Info.FindInfoString("Updated", "Bins");
				if (!string.IsNullOrEmpty(LastUpdate))
				{
					Update = true;
					try
					{
						DateTime LastUpdateDate = Convert.ToDateTime(LastUpdate);
						// The format gives year, month, day, hour and minute digits, followed by
						// four literal zeros.
						LastUpdate = LastUpdateDate.ToString("yyyyMMddHHmm0000");
						X.AddTag("LastUpdate", LastUpdate);
					}
					catch
					{
						// If the stored value is not a date, no LastUpdate tag is sent, and paging
						// starts from the beginning.
						StartAfter = string.Empty;
					}
				}
				// This tag is sent even when empty, which asks for the first page.
				X.AddTag("StartAfter", StartAfter);
				X.AddTag("MaxRowsToReturn", MaxRowsToReturn);
			}
			X.Close();
			string tmpXML = X.XMLString;

			//get the response
			XMLReturn = GlobalInfo.SYSPRO.Query("EDIQBL", tmpXML);
			if (string.IsNullOrEmpty(XMLReturn))
			{
				ErrMsg = GlobalInfo.SYSPRO.ErrorString;
				return false;
			}
			else
				return true;
		}

		/// <summary>
		/// Parses the last response, writing each BinItem to the table and picking up the paging
		/// state. Returns false and sets ErrMsg on a parse failure, on an ErrorMessage element, or
		/// when no BinListQuery element is present.
		/// </summary>
		public static bool ImportBins()
		{
			//assume the end
			AtEnd = true;

			//parse the XML
			XmlDocument XMLRead = new XmlDocument();
			// With no resolver, loading does not fetch external DTDs or entities.
			XMLRead.XmlResolver = null;
			// ErrorMessage starts as a failure text and is cleared only when a BinListQuery node
			// is found, so a response without one counts as invalid.
			string
				ErrorMessage = "Invalid bin information returned",
				strNextStart;
			XmlNode XMLfirst = null;
			try
			{
				XMLRead.Load(new StringReader(XMLReturn));
			}
			catch (Exception ex)
			{
				ErrMsg = ex.Message;
				return false;
			}

			//look for the query
			foreach (XmlNode node in XMLRead)
			{
				XMLfirst = node;
				if (XMLfirst != null && XMLfirst.Name == "BinListQuery")
				{
					XmlElement Element = null;
					ErrorMessage = string.Empty;
					foreach (XmlElement child in XMLfirst.ChildNodes)
					{
						Element = child;
						if (Element != null)
							switch (Element.Name)
							{
								case "BinItem":
									AddOneCode(Element);
									break;

								case "ErrorMessage":
									ErrorMessage = Element.InnerText;
									break;

								case "LastKey":
									strNextStart = Element.InnerText;
									StartAfter = strNextStart;
									break;

								case "AtEnd":
									// Any value other than "Yes" continues paging; a missing AtEnd
									// element leaves the earlier default of true, which stops the
									// loop.
									AtEnd = Element.InnerText == "Yes";
									break;
							}
					}

					// Only the first BinListQuery node is processed.
					break;
				}
			}

			//return
			ErrMsg = ErrorMessage;
			return string.IsNullOrEmpty(ErrorMessage);

		}

		/// <summary>
		/// Copies one BinItem's fields into the shared BinLookup record, then updates or adds it;
		/// fields absent from the element stay empty.
		/// </summary>
		private static void AddOneCode(XmlNode Code)
		{
			// Clearing first keeps values from the previous bin out of this one.
			GlobalInfo.BinLookup.Clear();
			string
				BIN = string.Empty,
				wType = string.Empty,
				Location = string.Empty,
				Translation = string.Empty;

			foreach (XmlElement Element in Code)
			{
				switch (Element.Name)
				{
					case "Bin":
						BIN = Element.InnerText;
						break;

					case "Warehouse":
						wType = Element.InnerText;
						break;

					case "Location":
						Location = Element.InnerText;
						break;

					case "Translation":
						Translation = Element.InnerText;
						break;
				}
			}

			//update or add?
			bool IsUpdate = false;
			// On a first full load every row is added without a lookup; otherwise Lookup by bin
			// and warehouse decides between update and add.
			if (Update) IsUpdate = GlobalInfo.BinLookup.Lookup(BIN, wType);
			GlobalInfo.BinLookup.Bin = BIN;
			GlobalInfo.BinLookup.Warehouse = wType;
			GlobalInfo.BinLookup.Location = Location;
			GlobalInfo.BinLookup.Translation = Translation;
			if (IsUpdate)
				GlobalInfo.BinLookup.Update();
			else
				GlobalInfo.BinLookup.Add();
		}

		/// <summary>
		/// Queries the stock item with bins included and sums the on-hand quantity for the matching
		/// bin and warehouse. Returns true only when the bin exists there and the total covers Qty;
		/// otherwise it shows a message.
		/// </summary>
		public static bool VerifyBinQty(string Stock, string Bin, decimal Qty, string Warehouse)
		{
			GlobalInfo.gblMessage.ShowMessage("Checking Bin");

			//read the quantity
			AskQuery.IncludeBins = true;
			string XML;
			XML = GlobalInfo.SYSPRO.Query("INVQRY", AskQuery.STKQuery(Stock).XMLString);
			GlobalInfo.gblMessage.HideMessage();
			if (string.IsNullOrEmpty(XML))
			{
				string ErrMsg = GlobalInfo.SYSPRO.ErrorString;
				// Error text beginning "System" is cut to the part between the first colon and the
				// next period, e.g. "System: Bad item. More" gives " Bad item".
				if (ErrMsg.StartsWith("System")) ErrMsg = ErrMsg.Split(':')[1].Split('.')[0];
				Window.mBoxError(ErrMsg, GlobalInfo.gblSystemName);
				return false;
			}

			//parse this information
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

			//need to add up the available stock for that bin
			string
				CurrentBin = string.Empty,
				BinWarehouse = string.Empty,
				WarehouseLook = string.Empty;
			decimal
				AmtAvailable = 0.0m,
				AmtFound = 0.0m;
			bool BinExists = false;
			// WarehouseLook keeps the last Warehouse element seen, so each BinItem is matched
			// against the warehouse that precedes it within its WarehouseItem.
			foreach (XmlNode node in XMLRead)
			{
				if (node.Name == "InvQuery")
					foreach (XmlNode bin in node.ChildNodes)
					{
						if (bin.Name == "WarehouseItem")
							foreach (XmlNode zone in bin.ChildNodes)
							{
								switch (zone.Name)
								{
									case "Warehouse":
										WarehouseLook = zone.InnerText;
										break;

									case "BinItem":
										//this is the bin name - need to remember
										foreach (XmlNode node2 in zone.ChildNodes)
										{
											switch (node2.Name)
											{
												case "Bin":
													CurrentBin = node2.InnerText;
													break;

												case "QtyOnHand":
													AmtAvailable = Convert.ToDecimal(node2.InnerText);
													break;

											}
										}
										if (CurrentBin == Bin)
										{
											BinExists = true;
											if (WarehouseLook == Warehouse)
											{
												BinWarehouse = CurrentBin;
												// A bin can appear more than once for the warehouse,
												// so its quantities are summed, e.g. 3 and 4 give 7.
												AmtFound += AmtAvailable;
											}
										}
										break;
								}
							}
					}
			}

			//error checking
			if (BinWarehouse != Bin)
			{
				if (BinExists)
					Window.mBoxError("Bin does not exist in warehouse");
				else
					Window.mBoxError("Bin does not exist for stock code");
				return false;
			}
			else if (AmtFound < Qty)
			{
				Window.mBoxError("Not enough stock in bin", GlobalInfo.gblSystemName);
				return false;
			}
			else
				return true;
		}

		/// <summary>
		/// When the setting allows it, posts through Post.PerformINVTSR and shows any posting
		/// error. It then restores Post.PostFile, so the caller's value is kept after the post.
		/// </summary>
		public static void UpdateSerialLocation()
		{
			if (!GlobalInfo.Info.UpdSerialLocation) return;

			//preserve
			string SaveFile = Post.PostFile;

			//post it up
			Post.PerformINVTSR();
			if (!string.IsNullOrEmpty(Post.ErrorMessage))
				Window.mBoxError(Post.ErrorMessage, "Posting Error");

			//restore
			Post.PostFile = SaveFile;
		}
		#endregion
	}
}
