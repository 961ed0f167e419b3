/*
 * Saves the current session by writing status, items, details, options and scans to a local XML
 * file, uploading it in chunks with SaveXML, and then registering the returned server file name
 * with StoreInfo. SaveXML sends the first chunk without a file name and takes the name from the
 * first response through FindFileName. Every later chunk is sent with Append and that name. The
 * upload and the store post are each retried up to five times while they come back empty.
 * SaveToFile is a separate helper that writes text to a local file.
 */
using System;
using System.Xml;
using System.IO;

namespace SelbeNo
{
	internal static class gmdlSave
	{
		public static bool SaveData()
		{
			// The parameterless call also updates the status after a successful save.
			return SaveData(true);
		}

		public static bool SaveData(bool SetStatus)
		{
			GlobalInfo.gblMessage.ShowMessage("Saving...");
			// Keeps the connection open across the several posts made below.
			GlobalInfo.SYSPRO.StayConnected = true;

			string XMLFile = gmdlMain.TempDir + "Save.xml";
			string sError = string.Empty;

			GlobalInfo.Status.SetSaved();
			gclsXML xmlSave = new gclsXML();
			xmlSave.Start(XMLFile, "Saved", true);
			xmlSave.AddAttribute("System", GlobalInfo.gblSystem);
			xmlSave.AddAttribute("ID", GlobalInfo.Status.ID);
			xmlSave.AddAttribute("Split", GlobalInfo.Options.Split);
			xmlSave.AddAttribute("LevelCode", GlobalInfo.Options.LevelCode);
			xmlSave.AddAttribute("Date", GlobalInfo.Status.Saved.ToString());
            xmlSave.AddHandheld(true);
			xmlSave.EndTag(false);
			GlobalInfo.Status.ToXML(xmlSave);
			GlobalInfo.Items.ToXML(xmlSave);
			GlobalInfo.Details.ToXML(xmlSave);
			GlobalInfo.Options.ToXML(xmlSave);
			GlobalInfo.Scans.ToXML(xmlSave);
			xmlSave.LineEnd();
			xmlSave.Close();

			string SaveFile = string.Empty;
			int cnt = 0;
			// Each attempt uploads the whole file again, and the loop stops at the first attempt
			// that returns a file name.
			while (string.IsNullOrEmpty(SaveFile) && cnt < 5)
			{
				SaveFile = SaveXML(XMLFile, "Saving...");
				cnt++;
			}

			// Only the first failing step sets sError. The state moves to in-process only when
			// every step succeeds and UpdateStatus returns true.
			if (!string.IsNullOrEmpty(SaveFile))
			{
				if (StoreInfo(SaveFile, "Save"))
				{
					if (SetStatus)
					{
						if (mdlRecall.UpdateStatus("Saved", false))
						{
							GlobalInfo.Status.State = clsStatus.eState.eStateInProcess;
						}
						else
							sError = "Error updating status to saved";
					}
				}
				else
					sError = "Error storing save data";
			}
			else
				sError = "Error saving data";

			GlobalInfo.gblMessage.HideMessage();
			if (!string.IsNullOrEmpty(sError))
			{
				Window.mBoxError(sError + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
				return false;
			}
			else
				return true;
		}

		public static string SaveXML(string LocalFile, string Message)
		{
			// The parameters for the first chunk carry no Append or FileName tags.
			gclsXML xml = new gclsXML("SaveXML");
			xml.Close();

			GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Status.Company;
			FileInfo fi = new FileInfo(LocalFile);
			TextReader tr = new StreamReader(LocalFile);
			try
			{
				string s = string.Empty;
				string SaveFile = string.Empty;

				char[] c = new Char[500000];
				long FileLength = fi.Length;
				long BytesRead = 0;
				int cnt = 0;
				// The chunk count comes from the file length. For example, 1,200,000 gives
				// Ceiling(2.4) = 3, so the message reads "Saving...(1/3)".
				double BufferNum = Math.Ceiling((double)FileLength / 500000L);
				long Buffer = 0;
				string Result = string.Empty;
				while (BytesRead < FileLength)
				{
					Buffer += 1;
					// From the second chunk on, the parameters append to SaveFile, which the first
					// response supplied. These parameters are built once and reused for the rest
					// of the chunks.
					if (Buffer == 2)
					{
						xml = new gclsXML("SaveXML");
						xml.AddTag("Append", "Yes");
						xml.AddTag("FileName", SaveFile);
						xml.Close();
					}
					if (BufferNum > 1)
						GlobalInfo.gblMessage.Message = Message + "(" + Buffer.ToString() + "/" + BufferNum.ToString() + ")";
					cnt = tr.Read(c, 0, 500000);
					// A read that returns zero ends the loop, even if BytesRead is still short of
					// FileLength.
					if (cnt == 0)
					{
						BytesRead = FileLength;
					}
					else
					{
						BytesRead += cnt;
						s = new string(c, 0, cnt);

						Result = GlobalInfo.SYSPRO.Post("EDISXF", xml.XMLString, s);
						// An empty response abandons the upload and returns an empty name, so
						// SaveData's loop tries again.
						if (string.IsNullOrEmpty(Result))
						{
							SaveFile = string.Empty;
							break;
						}
						else
						{
							// Only the first response's file name is kept.
							if (string.IsNullOrEmpty(SaveFile))
								SaveFile = FindFileName(Result);
						}
					}
				}
				tr.Close();

				return SaveFile;
			}
			finally
			{
				if (tr != null)
				{
					tr.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns empty when the response cannot be parsed or when no top-level SaveXMLResponse
		/// node has a FileName child.
		/// </summary>
		private static string FindFileName(string XMLIn)
		{
			XmlDocument doc = new XmlDocument();
			try
			{
				doc.Load(new StringReader(XMLIn));
			}
			catch
			{
				return string.Empty;
			}

			XmlNode node = null;
			foreach (XmlNode tempcurrNode in doc.ChildNodes)
			{
				node = tempcurrNode;
				if (node.Name == "SaveXMLResponse")
				{
					XmlElement ele = null;
					foreach (XmlNode tempcurrNode_2 in node.ChildNodes)
					{
						ele = (XmlElement)tempcurrNode_2;
						if (ele.Name == "FileName")
						{
							return ele.InnerText;
						}
					}
				}
			}
			return string.Empty;
		}

		public static bool StoreInfo(string XMLFile, string sType)
		{
			gclsXML xml = new gclsXML("Store");
			xml.AddTag("System", GlobalInfo.gblSystem);
			xml.AddTag("ID", GlobalInfo.Status.BaseID);
			xml.AddTag("Split", GlobalInfo.Options.Split);
			xml.AddTag("LevelCode", GlobalInfo.Options.LevelCode);
			xml.AddTag("Extra", GlobalInfo.Status.Extra);
			xml.AddTag("File", XMLFile);
			xml.AddTag("Type", sType);
			xml.Close();

			string Result = string.Empty;
			int cnt = 0;
			// Retries the same request up to five times while the result is empty.
			while (string.IsNullOrEmpty(Result) && cnt < 5)
			{
				Result = GlobalInfo.SYSPRO.Post("EDIGCS", xml.XMLString);
				cnt++;
			}
			return !string.IsNullOrEmpty(Result);
		}

		public static string SaveToFile(string Info, string Name)
		{
			return SaveToFile(Info, Name, string.Empty, string.Empty);
		}
		public static string SaveToFile(string Info, string Name, string Extension)
		{
			return SaveToFile(Info, Name, Extension, string.Empty);
		}
		/// <summary>
		/// Name is appended to the folder directly, so Folder needs a trailing separator. For
		/// example, Name "log" with no extension gives SystemDir + "log.txt". Any exception while
		/// writing returns an empty string.
		/// </summary>
		public static string SaveToFile(string Info, string Name, string Extension, string Folder)
		{
			string File = string.Empty;
			if (string.IsNullOrEmpty(Folder))
				File = gmdlMain.SystemDir;
			else
				File = Folder;
			File = File + Name;
			if (string.IsNullOrEmpty(Extension))
				File = File + ".txt";
			else
				File = File + "." + Extension;
			try
			{
				StreamWriter stream = new StreamWriter(File);
				try
				{
					stream.Write(Info);
					stream.Close();
				}
				finally
				{
					if (stream != null)
					{
						stream.Dispose();
					}
				}
			}
			catch (Exception)
			{
				File = string.Empty;
			}
			return File;
		}
    }
}
