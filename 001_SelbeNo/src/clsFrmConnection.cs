/*
 * Lets a user edit, test and save the connection settings for a web service back end: host, port,
 * path, operator and company credentials, an embedded-license flag and a WCF flag. frm_Load builds
 * the fields through the control chain, and Clear fills them from GlobalInfo.Info, splitting the
 * stored URL with SetInfo. FormURL joins the boxes into tmpURL, which Test and Save then check.
 * Test pushes the values into GlobalInfo.SYSPRO and runs a live check, while Save validates with
 * CheckInfo, stores the values in GlobalInfo.Info and closes the form. Toggling the WCF checkbox,
 * or entering the WCF code, swaps the default path and port.
 */
using System;
using System.Net;
using System.Windows.Forms; 
using System.Data.SqlServerCe;

using Enums = SelbeNo.gclsInfo.eProgram;

using SelbeNo.myControls;


namespace SelbeNo
{
	internal class clsFrmConnection : DirectForm
	{
		/// <summary>
		/// Holds the URL built by FormURL, which URLTest, ExtendedURLTest, Test and Save read, so
		/// FormURL must run before them on each path.
		/// </summary>
		string tmpURL;


		private myTextbox tbHost;
		private myTextbox tbPort;
		private myTextbox tbPath;

		private myTextbox tbOperator;
		private myTextbox tbPassword;

		private myTextbox tbCompany;
		private myTextbox tbCompanyPassword;

		private CheckBox cbEmbedded;

		private CheckBox WithEvents_cbVelnoviaWCF;
		/// <summary>
		/// Moves the Click handler from the old checkbox to the new one, so each assignment leaves
		/// exactly one handler attached. Click fires on user clicks, not when code sets Checked.
		/// </summary>
		private CheckBox cbVelnoviaWCF 
		{
			get
			{
				return WithEvents_cbVelnoviaWCF;
			}
			set
			{
				if (WithEvents_cbVelnoviaWCF != null)
				{
					WithEvents_cbVelnoviaWCF.Click -= cbVelnoviaWCF_CheckChanged;
				}

				WithEvents_cbVelnoviaWCF = value;

				if (WithEvents_cbVelnoviaWCF != null)
				{
					WithEvents_cbVelnoviaWCF.Click += cbVelnoviaWCF_CheckChanged;
				}
			}
		}


		//Splits the URL into host, port and path.
		private void SetInfo(string URL) 
		{
			// Empty input returns early, and input the Uri constructor rejects falls into the
			// empty catch, so the boxes keep their old text in both cases.
			if(URL.Length == 0)
			{
				return;
			}

			try
			{
				Uri u = new Uri(URL);

				tbHost.Text = u.Host;
				tbPort.Text = u.Port.ToString();

				// Drops one leading and one trailing slash. For example, a PathAndQuery of
				// "/VelnoviaWCFService/" gives Start 1 and Length 17, which is "VelnoviaWCFService".
				// This undoes the slashes FormURL adds.
				int Start = 0;
				int Length = u.PathAndQuery.Length;

				if (u.PathAndQuery.StartsWith("/"))
				{
					Start = 1;
					Length = Length - 1;
				}

				if(u.PathAndQuery.EndsWith("/"))
				{
					Length = Length - 1;
				}

				tbPath.Text = u.PathAndQuery.Substring(Start, Length);

			}
			catch
			{
			}
		}

		internal override void Clear()
		{
			Clear(true);
		}

		/// <summary>
		/// Port and path are cleared first, so when the saved URL is empty or unparsable
		/// SetDefaultPath sees an empty path and fills in both defaults. ClearAll is not read here.
		/// </summary>
		internal override void Clear(bool ClearAll)
		{
			tbPort.Clear();
			tbPath.Clear();

			SetInfo(GlobalInfo.Info.WebServices);

			tbOperator.Text = GlobalInfo.Info.OperatorCode;
			tbPassword.Text = GlobalInfo.Info.OperatorPassword;

			tbCompany.Text = GlobalInfo.Info.Company;
			tbCompanyPassword.Text = GlobalInfo.Info.CompanyPassword;

			cbEmbedded.Checked = GlobalInfo.Info.EmbeddedLicense;

			// Setting Checked here raises no Click, so the defaults come from the SetDefaultPath
			// call below, which reads this checkbox.
			cbVelnoviaWCF.Checked = GlobalInfo.Info.VelnoviaWCF;


			SetDefaultPath();

			tbHost.Focus();
		}

		public override bool PerformPost()
		{
			bool PerformPost = false;

			return PerformPost;
		}

		/// <summary>
		/// Replaces the path only when it is blank or one of the two built-in service paths,
		/// compared through ToLower, so a custom path such as "api" is kept.
		/// </summary>
		private void SetDefaultPath()
		{
			bool SetDefault = false;

			if(tbPath.Text.Length == 0)
			{
				SetDefault = true;
			}

			if(tbPath.Text.ToLower() == "velnoviawcfservice")
			{
				SetDefault = true;
			}

			if(tbPath.Text.ToLower() == "sysprowebservices")
			{
				SetDefault = true;
			}

			if (!SetDefault)
			{
				return;
			}

			SetPathAndPort();
		}




		private void frm_Load(object sender, System.EventArgs e) 
		{ 
			if(!StartLoad()) 
			{ 
				return; 
			}

			// Assigning through the property attaches the click handler.
			cbVelnoviaWCF = new CheckBox();

			tbHost = cChain.CreateTB(eFieldType.Other, "Host", "Host :");
			tbHost.IgnoreCase = true;
			cChain.Current.IgnoreCaseOption = true;

			tbOperator = cChain.CreateTB(eFieldType.Other, "Operator", "Operator :");
			tbOperator.IgnoreCase = true;
			cChain.Current.IgnoreCaseOption = true;

			tbPassword = cChain.CreateTB(eFieldType.Other, "Password", "Password :");
			tbPassword.IgnoreCase = true;
			tbPassword.PasswordChar = '*';
			cChain.Current.IgnoreCaseOption = true;

			tbCompany = cChain.CreateTB(eFieldType.Other, "Company", "Company :", 50);
			tbCompany.IgnoreCase = true;
			cChain.Current.IgnoreCaseOption = true;

			tbCompanyPassword = cChain.CreateTB(eFieldType.Other, "CPassword", "Password :");
			tbCompanyPassword.IgnoreCase = true;
			tbCompanyPassword.PasswordChar = '*';
			cChain.Current.IgnoreCaseOption = true;

			tbPort = cChain.CreateTB(eFieldType.Other, "Port", "Port :", 50);
			tbPort.IgnoreCase = true;
			cChain.Current.IgnoreCaseOption = true;

			// The path box is created directly, not through cChain, so it gets no chain label;
			// FormURL still reads it.
			tbPath = new SelbeNo.myControls.myTextbox();
			tbPath.IgnoreCase = true;

			cbEmbedded = cChain.CreateCB("Embedded", "Use runtime license");
			cChain.Current.IgnoreCaseOption = true;

			Controls.Add(cChain.AddButtons(true));

			// The post button is relabeled because posting runs Test through cChain_Post.
			cChain.PostButton.Text = GlobalInfo.Translation.Translate("Test");

			gmdlMenus.AddHelp(this);
			gmdlMenus.AddContextMenu(this);

			SetupForm();

			imgSignal = NetworkStatus.CreateImage();
			Controls.Add(imgSignal);


			bMaximized = Window.Restore(
			this
			);

			cChain.Save += new ControlChain.SaveEventHandler(this.cChain_Save);
			cChain.DirectCode += new ControlChain.DirectCodeEventHandler(this.CheckCode);

			this.Activated += new System.EventHandler(frm_Activated);

			this.frm_Activated(sender, e);
		} 


		//Called from the ControlChain module when the user
		//clicks on the POST button.
		internal override void cChain_Post() 
		{
			// The handler acts only when this form is the current form.
			if(gmdlMain.CurrentForm != Name) 
			{
				return;
			}

			// The buttons stay disabled while Test runs a DNS lookup and the service check.
			cChain.DisableButtons();

			Test();
			
			cChain.EnableButtons();
		}


		//Called from the ControlChain module when the user
		//clicks on the SAVE button.
		private void cChain_Save() 
		{
			if(gmdlMain.CurrentForm != Name) 
			{
				return;
			}

			this.Save();
		}

		//Called from the ControlChain module when the user
		//clicks on the ACCEPT button.
		internal override void cChain_Close() 
		{
			if(gmdlMain.CurrentForm != Name) 
			{
				return;
			}

			GlobalInfo.Info.InitializeSyspro();
			
			if(cChain != null) 
			{
				cChain.Dispose();
			}
			
			cChain = null;
			frmLoaded = false;
			
			DialogResult = DialogResult.OK;
			Close();
		}


		/// <summary>
		/// Checks only that tmpURL parses as a Uri, so Save does not need the host to resolve.
		/// </summary>
		private bool URLTest()
		{
			try
			{
				Uri u = new Uri(tmpURL);
			}
			catch(Exception e)
			{
				Window.mBoxError(e.Message, "Problem with URL");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Adds a DNS lookup of the host to the parse check. If the lookup throws, the URL is
		/// rejected only when DnsSafeHost differs from Host; otherwise the method still returns
		/// true.
		/// </summary>
		private bool ExtendedURLTest()
		{
			Uri u = null;
			IPHostEntry iphe;

			try
			{
				u = new Uri(tmpURL);
			}
			catch(Exception e)
			{
				Window.mBoxError(e.Message, "Problem with URL");
				return false;
			}

			try
			{
				iphe = Dns.GetHostEntry(u.Host);

				// An empty address list counts as an unresolved host.
				if(iphe.AddressList.GetLength(0) == 0)
				{
					Window.mBoxError("Could not resolve host address", "Problem with URL");
					return false;
				}

				IPAddress ipaddress = iphe.AddressList[0];
			}
			catch
			{
				if(u.DnsSafeHost != u.Host)
				{
					Window.mBoxError("Could not resolve host name", "Problem with URL");
					return false;
				}
			}

			return true;
		}

		private void FormURL()
		{
			tmpURL = "http://" + tbHost.Text.Trim();

			if(tbPort.Text.Length > 0)
			{
				tmpURL = tmpURL + ":" + tbPort.Text.Trim();
			}

			tmpURL = tmpURL + "/" + tbPath.Text.Trim() + "/";
		}

		private void Test()
		{
			FormURL();

			if(!ExtendedURLTest())
			{
				return;
			}

			// The form's values go into GlobalInfo.SYSPRO and Reset is called before the check,
			// without writing them to the saved settings.
			GlobalInfo.Info.CheckSYSPRO(cbVelnoviaWCF.Checked);

			GlobalInfo.SYSPRO.Server = tmpURL;

			GlobalInfo.SYSPRO.OperatorCode = tbOperator.Text.Trim();
			GlobalInfo.SYSPRO.OperatorPassword = tbPassword.Text.Trim();

			GlobalInfo.SYSPRO.CompanyID = tbCompany.Text.Trim();
			GlobalInfo.SYSPRO.CompanyPassword = tbCompanyPassword.Text.Trim();

			GlobalInfo.SYSPRO.Embedded = cbEmbedded.Checked;
			GlobalInfo.SYSPRO.Reset();

			gmdlMain.CheckWebServices(!cbVelnoviaWCF.Checked);

			// When the check changed the server URL, the new one is split back into the host, port
			// and path boxes.
			if(GlobalInfo.SYSPRO.Server != tmpURL)
			{
				SetInfo(GlobalInfo.SYSPRO.Server);
			}
		}

		private void Save()
		{
			// CheckInfo runs before FormURL, so a blank host or path is reported as a required
			// entry rather than as a URL error.
			string Message = CheckInfo();
			
			if(Message.Length > 0)
			{
				Window.mBoxError(Message
				                     , "Required Entry"
				);
				
				return;
			}
			
			FormURL();
			
			if(!URLTest())
			{
				return;
			}
			
			GlobalInfo.Info.WebServices = tmpURL;
			
			GlobalInfo.Info.OperatorCode = tbOperator.Text.Trim();
			// Passwords are passed to the encrypt calls rather than assigned directly.
			GlobalInfo.Info.EncryptOperatorPassword(tbPassword.Text.Trim());
			
			GlobalInfo.Info.Company = tbCompany.Text.Trim();
			GlobalInfo.Info.EncryptCompanyPassword(tbCompanyPassword.Text.Trim());
			
			GlobalInfo.Info.EmbeddedLicense = cbEmbedded.Checked;

			GlobalInfo.Info.VelnoviaWCF = cbVelnoviaWCF.Checked;
			
			GlobalInfo.Info.CheckForEmployeeOperator();
			
			GlobalInfo.Info.InitializeSyspro();
			
			DialogResult = DialogResult.OK;
			Close();
		}
		
		private string CheckInfo()
		{
			if(tbHost.Text.Trim().Length == 0)
			{
				return("No host name entered");
			}
			else if(tbPort.Text.Trim().Length > 0
			        && !GlobalInfo.TryParseInt32(tbPort.Text))
			{
				return("Invalid port entered");
			}
			else if(tbPath.Text.Trim().Length == 0)
			{
				return("No path entered");
			}
			else if(tbOperator.Text.Trim().Length == 0)
			{
				return("No operator entered");
			}
			else if(tbCompany.Text.Trim().Length == 0)
			{
				return("No company entered");
			}
			else if((GlobalInfo.Info.SYSPROVersion == 0.0M || GlobalInfo.Info.SYSPROVersion >= 7.0M)
			        && tbCompany.Text.Trim().Length > 4 )
			{
				return("Invalid company entered");
			}
			else if(GlobalInfo.Info.SYSPROVersion != 0.0M && GlobalInfo.Info.SYSPROVersion < 7.0M
			        && tbCompany.Text.Trim().Length > 1 )
			{
				return("Invalid company entered");
			}
			
			return(string.Empty);
		}

		private void cbVelnoviaWCF_CheckChanged(object sender, System.EventArgs e)
		{
			SetPathAndPort();
		}

		/// <summary>
		/// Sets the path for the chosen mode and changes the port only when it is blank or still
		/// holds the other mode's default. With WCF checked, 80 becomes 1991 and 8080 stays.
		/// </summary>
		private void SetPathAndPort()
		{
			if (cbVelnoviaWCF.Checked)
			{
				tbPath.Text = "VelnoviaWCFService";

				if(tbPort.Text == "80" || tbPort.Text.Length == 0)
				{
					tbPort.Text = "1991";
				}
			}
			else
			{
				tbPath.Text = "SYSPROWebServices";

				if(tbPort.Text == "1991" || tbPort.Text.Length == 0)
				{
					tbPort.Text = "80";
				}
			}
		}
		
		/// <summary>
		/// WS and IP load a whole URL into the boxes, U, UP, C and CP only move the focus, and E
		/// and WCF set flags. Valid stays false for focus-only and unknown codes.
		/// </summary>
		private void CheckCode(string Code, string Info, ref bool Valid, ref bool Collect) 
		{ 
			Valid = false;

			switch(Code)
			{
				case "WS":
					SetInfo(Info);
					Valid = true;
					break;

				case "IP":
					SetInfo(Info);
					Valid = true;
					break;

				case "U":
					tbOperator.Focus();
					break;

				case "UP":
					tbPassword.Focus();
					break;

				case "C":
					tbCompany.Focus();
					break;

				case "CP":
					tbCompanyPassword.Focus();
					break;

				case "E":
					cbEmbedded.Checked = true;
					Valid = true;
					break;

				case "WCF":

					// Setting Checked in code raises no Click, so SetPathAndPort is called here
					// directly.
					cbVelnoviaWCF.Checked = true;
					SetPathAndPort();
					Valid = true;

					break;

				default:
					break;
			}
		}


		public clsFrmConnection() : base(Enums.eAdjustments)
		{ 
			// The controls are built in frm_Load on load; the constructor only attaches that
			// handler and calls Start.
			this.Load += new System.EventHandler(this.frm_Load);

			this.Start("Connection", "SYSPRO Connection");
		}
	}
}
