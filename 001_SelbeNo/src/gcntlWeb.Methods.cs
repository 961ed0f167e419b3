/*
 * Shows a file in an embedded browser sized to the parent, with a Return button that hides it
 * again. Display lays out through Configure, which needs Parent set. On Windows CE or in query
 * mode it reads an id from the XML, posts the XML with that id as the XSL parameter, and writes
 * the reply to an .html beside it for display. Setup builds the browser and button in code with a
 * scaled size and translated caption.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SelbeNo
{
	public partial class gcntlWeb : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Deleted when Return is clicked; an empty value means nothing to delete.
		/// </summary>
		string fileToDeleteOnExit = string.Empty;
		/// <summary>
		/// Set by Configure so its layout runs once only.
		/// </summary>
		private bool bConfigured;

		public gcntlWeb()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Deletes any pending file, clears the path and hides the browser and control.
		/// </summary>
		private void btnReturn_Click(System.Object sender, System.EventArgs e)
		{
			if (File.Exists(fileToDeleteOnExit))
				File.Delete(fileToDeleteOnExit);
			fileToDeleteOnExit = string.Empty;
			wb.Visible = false;
			Visible = false;
		}

		public void Display(string xmlFile)
		{
			if (string.IsNullOrEmpty(xmlFile))
			{
				Window.mBoxError("Invalid file passed to web display procedure");
				return;
			}

			Configure();

			string dispFile = xmlFile;

			if (gmdlUtility.Platform() == gmdlUtility.ePlatform.WindowsCE || GlobalInfo.Info.Query)
			{
				// Read map Id from xml file
				string mapId = string.Empty;
				using (StreamReader sr = new StreamReader(xmlFile, true))
				{
					sr.ReadLine();
					// The id is six characters from offset 45 of the second line; a shorter line
					// makes Substring throw.
					mapId = sr.ReadLine().Substring(45, 6);
					sr.Close();
				}

				// Post xml to SYSPRO with transform parameter set
				string x = string.Empty;
				// The file is reopened so the whole content is sent, not just what follows the
				// first two lines.
				using (StreamReader sr = new StreamReader(xmlFile, true))
				{
					x = GlobalInfo.SYSPRO.Post("EDITSF", "<Parameters><XSL>" + mapId + "</XSL></Parameters>", sr.ReadToEnd());
					sr.Close();
				}

				// Create new html file
				dispFile = Path.GetDirectoryName(xmlFile) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(xmlFile) + ".html";
				using (StreamWriter sw = new StreamWriter(dispFile, false))
				{
					sw.Write(x);
					sw.Close();
				}

			}

			wb.Url = new Uri("file://" + dispFile);
			wb.Show();
			Visible = true;
			BringToFront();

		}

		/// <summary>
		/// Lays out the screen according. This is kept separate from the New procedure as the parent needs to exist before
		/// before the Configure procedure is called and it is too early to do it in the New procedure
		/// </summary>
		public void Configure()
		{
			// Parent must be set; the button goes bottom centre and the browser fills the area
			// above it.
			if (bConfigured)
            {
                return;
            }

			Height = Parent.ClientRectangle.Height;
			Width = Parent.ClientRectangle.Width;

			Window.Bottom(btnReturn);
			Window.Center(btnReturn);
			wb.Top = 0;
			wb.Left = 0;
			wb.Width = ClientRectangle.Width;
			wb.Height = Window.Above(btnReturn);
			bConfigured = true;
		}

		public void Setup()
		{
			this.wb = new System.Windows.Forms.WebBrowser();
			// Assigning through the btnReturn property wires its Click handler; the width is
			// scaled by the display factor, e.g. 57 × 1.5 gives 85.
			this.btnReturn = new System.Windows.Forms.Button();
			this.SuspendLayout();

			// 
			// wb
			// 
			this.wb.Location = new System.Drawing.Point(3, 5);
			this.wb.Name = "wb";
			this.wb.Size = new System.Drawing.Size(234, 260);
			this.wb.TabIndex = 0;

			// 
			// btnReturn
			// 
			this.btnReturn.Location = new System.Drawing.Point(180, 242);
			this.btnReturn.Name = "btnReturn";
			this.btnReturn.Size = new System.Drawing.Size((int)(57f * GlobalInfo.gblDisplayFactor.Width), (int)(23f * GlobalInfo.gblDisplayFactor.Height));
			this.btnReturn.TabIndex = 1;
			this.btnReturn.Text = GlobalInfo.Translation.Translate(R.gcReturn);

			this.BackColor = Color.White;

			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(btnReturn);
			this.Controls.Add(this.wb);

			this.Name = "gcntlWeb";
			Height = Parent.ClientRectangle.Height;
			Width = Parent.ClientRectangle.Width;
			this.ResumeLayout(false);

			Window.Bottom(btnReturn);
			Window.Center(btnReturn);
			wb.Top = 0;
			wb.Left = 0;
			wb.Width = ClientRectangle.Width;
			wb.Height = Window.Above(btnReturn);


		}

	}

}
