/*
 * Drives the settings store through the calls the program uses. Each test starts on a fresh data
 * directory, where the constructor opens the info database. Server setting elements are applied
 * one at a time through Setting. Many tests close and reopen the database with Reopen, so the
 * asserts read what was stored rather than what is in memory. The tests share static state in
 * GlobalInfo (InfoDB, Info, SYSPRO, gblDemo, Translation) and gmdlMain.DataDir, which the
 * constructor sets and Dispose resets. Tests that touch the same statics therefore interfere if
 * they run at once.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    // The settings (gclsInfo) as the program fills and reads them: the server's settings through
    // gmdlSettings.SetOne, the connection screens' properties, the menu built from Modules and the
    // back end InitializeSyspro makes.
    public class InfoTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own empty directory
        /// and database.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "selbeno-info-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public InfoTests()
        {
            Directory.CreateDirectory(dir);
            // Set before InitializeInfoDatabase, so the database is made in this test's directory.
            gmdlMain.DataDir = dir;
            GlobalInfo.Translation = new clsTranslate();
            GlobalInfo.gblDemo = GlobalInfo.Demo.No;
            // Cleared so that a back end left by an earlier test does not carry into this one.
            GlobalInfo.SYSPRO = null;
            Assert.True(gmdlMain.InitializeInfoDatabase());
        }

        public void Dispose()
        {
            // The database is closed before the directory is deleted; any delete error is
            // swallowed, so cleanup never fails a test.
            GlobalInfo.InfoDB.Close();
            GlobalInfo.SYSPRO = null;
            GlobalInfo.gblDemo = GlobalInfo.Demo.No;
            try { Directory.Delete(dir, true); } catch { }
        }

        // One element of the server's HandheldParameters/Parameters, applied as UpdateFromXML does.
        static void Setting(string xml)
        {
            // Wraps the text in a document so SetOne receives an XmlElement, the node type it is
            // given for each child of the server's reply.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            gmdlSettings.SetOne(doc.DocumentElement);
        }

        static gclsInfo Reopen()
        {
            // Closing and reinitializing reloads the settings from disk; callers use the returned
            // GlobalInfo.Info rather than a reference taken before the reopen.
            GlobalInfo.InfoDB.Close();
            Assert.True(gmdlMain.InitializeInfoDatabase());
            return GlobalInfo.Info;
        }

        [Fact]
        public void ServerSettingsAreKeptPerProgramAndReadBackAfterARestart()
        {
            // Each attribute of the one Option element becomes its own setting; for example
            // CleanDays='3' reads back below as the integer 3.
            Setting("<Option Serials='Yes' BinTable='Local' ShipCreate='AtScan' RecPost='Queue' CleanDays='3' />");
            Setting("<BinTransfers AutoPost='Yes' SerialFirstBin='No' />");
            Setting("<WhseTransfers DefaultWhse='W2' />");
            // A Warning element keys its value by Program and Number: it reads back as setting
            // Warning, sub-key 12, for the bin transfer program.
            Setting("<Warning Program='BinTransfers' Number='12' Action='Ask' />");
            // Colors/Background reads back as setting Color with sub-key Background, found for the
            // universal program and for any other.
            Setting("<Colors Background='Blue' />");
            Setting("<ShipDisplay BinColumn='2' QtyColumn='3' />");

            gclsInfo Info = Reopen();
            Assert.True(Info.Serials);
            Assert.Equal(gclsInfo.eBinTable.Local, Info.BinTable);
            Assert.Equal(3, Info.CleanDays);
            // The screen names its program eBinTransfers, the run loop eBinTransfer: one program.
            Assert.True(Info.IsYes("AutoPost", string.Empty, gclsInfo.eProgram.eBinTransfers));
            Assert.True(Info.IsYes("AutoPost", string.Empty, gclsInfo.eProgram.eBinTransfer));
            Assert.False(Info.IsYes("AutoPost", string.Empty, gclsInfo.eProgram.eWhseTransfers));
            Assert.False(Info.IsNotNo("SerialFirstBin", string.Empty, gclsInfo.eProgram.eBinTransfers));
            // The named form clsFrmWarehouse uses, under the run loop's name of that screen.
            Assert.Equal("W2", Info.FindInfoString("DefaultWhse", sUser: gclsInfo.eProgram.eWarehouse));
            Assert.Equal("Ask", Info.FindInfoString("Warning", "12", gclsInfo.eProgram.eBinTransfer));
            // Universal settings apply to every program.
            Assert.Equal("Blue", Info.FindInfoString("Color", "Background", gclsInfo.eProgram.eUniversal));
            Assert.Equal("Blue", Info.FindInfoString("Color", "Background", gclsInfo.eProgram.eReceiving));

            // Per-program typed settings follow the program Read loads.
            Info.Read(gclsInfo.eProgram.eShipping);
            // Read(program) loads the typed properties for that program: after eShipping, Create
            // is AtScan from ShipCreate and the bin column is 2 from ShipDisplay.
            Assert.Equal(gclsInfo.eCreate.AtScan, Info.Create);
            Assert.Equal(2, Info.GetBinColumn);
            Assert.Equal(4, Info.Columns);
            // Reading another program resets them. Create falls back to AtOpen because ShipCreate
            // applied to shipping only. Post is Queue from RecPost, and GetBinColumn is -1 with no
            // column set for receiving.
            Info.Read(gclsInfo.eProgram.eReceiving);
            Assert.Equal(gclsInfo.eCreate.AtOpen, Info.Create);
            Assert.Equal(gclsInfo.ePost.Queue, Info.Post);
            Assert.Equal(-1, Info.GetBinColumn);
        }

        [Fact]
        public void AbsentSettingsTakeTheirDefaults()
        {
            gclsInfo Info = GlobalInfo.Info;
            // Labels='yes' is lowercase yet IsYes still reads it as true below.
            Setting("<LPU AskBin='Required' AskJob='Optional' AskWarehouse='No' Labels='yes' />");
            gclsInfo.eProgram p = gclsInfo.eProgram.eLPUpdatePlate;

            // IsRequired maps Required, Optional, No and an absent setting onto eRequired; No and
            // absent both give IsNotRequested.
            Assert.Equal(gclsInfo.eRequired.IsRequired, Info.IsRequired("AskBin", string.Empty, p));
            Assert.Equal(gclsInfo.eRequired.IsOptional, Info.IsRequired("AskJob", string.Empty, p));
            Assert.Equal(gclsInfo.eRequired.IsNotRequested, Info.IsRequired("AskWarehouse", string.Empty, p));
            Assert.Equal(gclsInfo.eRequired.IsNotRequested, Info.IsRequired("AskPurchaseOrder", string.Empty, p));
            Assert.True(Info.IsYes("Labels", string.Empty, p));
            // An absent flag differs by call: IsYes gives false and IsNotNo gives true, so the
            // call chosen sets the default.
            Assert.False(Info.IsYes("RetainBin", string.Empty, p));
            Assert.True(Info.IsNotNo("RetainBin", string.Empty, p));
            // FindIfExists returns the given default when nothing is stored: 15 here, "Allow" on
            // the next line.
            Assert.Equal(15, Info.FindIfExists("LPNumericDigits", gclsInfo.eProgram.eUnknown, 15));
            Assert.Equal("Allow", Info.FindIfExists("Overage", string.Empty, p, "Allow"));
            // With nothing set, EmployeeCheck is DoNotAsk and ScanStart is '<'.
            Assert.Equal(gclsInfo.eEmployeeCheck.DoNotAsk, Info.EmployeeCheck);
            Assert.Equal('<', Info.ScanStart);
        }

        [Fact]
        public void NewServerSettingsReplaceTheOldButKeepTheConnectionAndDeviceChoices()
        {
            gclsInfo Info = GlobalInfo.Info;
            // What clsFrmConnection.Save stores.
            Info.WebServices = "http://127.0.0.1:1991/VelnoviaWCFService/";
            Info.OperatorCode = "ADMIN";
            // The password is stored enciphered: after the reopen OperatorPassword gives back the
            // plain text, while the raw stored value differs from it.
            Info.EncryptOperatorPassword("secret");
            Info.Company = "A";
            Info.VelnoviaWCF = true;
            // The printer chosen on the device is saved for every program; a later server
            // PrinterDefault does not replace it, as the check after the next Setting shows.
            Info.SetPrinter("P1", gclsInfo.eProgram.eUniversal);
            // What clsFrmEmployee keeps of the employee's reply.
            Info.SaveInfo("EmployeeLevel", gclsInfo.eProgram.eUniversal, "3");
            // This bin survives the clear below, while EmployeeLevel saved with SaveInfo does not.
            Info.SaveInfoWithSub("Bin", "Receiving", "R-01", true);
            Assert.Equal("3", Info.FindInfoString("EmployeeLevel"));
            Setting("<Option Bins='Yes' PrinterDefault='P9' />");
            Assert.Equal("P1", Info.Printer);

            // gmdlSettings.UpdateSettings clears before it applies the new reply.
            Info.ClearTable(true);
            // The clear dropped the server's settings (Bins reads false after the reopen) but kept
            // the connection, password, WCF flag, printer and the bin saved with its sub-key.
            // Lots='Auto' then turns on both Lots and AutoLots.
            Setting("<Option Lots='Auto' />");

            Info = Reopen();
            Assert.False(Info.Bins);
            Assert.True(Info.Lots);
            Assert.True(Info.AutoLots);
            Assert.Equal("http://127.0.0.1:1991/VelnoviaWCFService/", Info.WebServices);
            Assert.Equal("secret", Info.OperatorPassword);
            Assert.NotEqual("secret", Info.FindInfoString("OperatorPassword"));
            Assert.True(Info.VelnoviaWCF);
            Assert.Equal("P1", Info.Printer);
            Assert.Equal("R-01", Info.FindInfoString("Bin", "Receiving"));
            // After the clear the employee's level reads back as an empty string, not null.
            Assert.Equal(string.Empty, Info.FindInfoString("EmployeeLevel"));
        }

        [Fact]
        public void MenuComesFromTheServersModulesAndTheEmployeesOwnList()
        {
            gclsInfo Info = GlobalInfo.Info;
            // Modules is a comma list. A bare number grants a module under its built-in name, and
            // N=Name renames it. 105:0:2 sits on menu 0 and opens menu 2, 31:2 sits on menu 2, and
            // 1003 gives CustomCode 3.
            Setting("<Option Modules='1,6,16=Receive PO,23,105:0:2=License Plating,31:2,1003=Custom' InitialMenu='0' />");
            // SetModuleList must run after the setting is applied; it rebuilds ModuleList from it.
            Info.SetModuleList();

            // Menu 0 holds 1, 6, 16, 105 and 1003, five buttons; menu 2 holds only 31; 23 adds no
            // button.
            Assert.Equal(5, Info.ActiveModules(0));
            Assert.Equal(1, Info.ActiveModules(2));
            gclsInfo.ModuleStruct receive = Info.ModuleList[16];
            Assert.Equal("Receive PO", receive.Name);
            // The code the server sends opens the run loop's case and is the screen's own program.
            Assert.Equal(gclsInfo.eProgram.eDirectReceipt, receive.pCode);
            // eDirectReceipt and eDirectReceiving are equal values, so either name matches the
            // module's pCode.
            Assert.Equal(gclsInfo.eProgram.eDirectReceiving, receive.pCode);
            Assert.Equal(gclsInfo.eProgram.eMenu, Info.ModuleList[105].pCode);
            Assert.Equal(2, Info.ModuleList[105].NextMenu);
            Assert.Equal(3, Info.ModuleList[1003].CustomCode);
            Assert.Equal("Adjustments", Info.ModuleList[1].Name);
            // 23 only grants a part of the warehouse transfer screen: allowed, but no button.
            Assert.True(Info.ModuleAllowed(6));
            Assert.True(Info.ModuleAllowed(23));
            Assert.False(Info.ModuleAllowed(24));
            Assert.False(Info.ModuleList.ContainsKey(23));

            // An employee with a module list of his own sees only those.
            Info.EmployeeModules = "1,31";
            // After rebuilding, only 1 and 31 remain: menu 0 keeps one button and 6, though
            // granted by the server, is no longer allowed.
            Info.SetModuleList();
            Assert.Equal(1, Info.ActiveModules(0));
            Assert.False(Info.ModuleAllowed(6));
            Assert.True(Info.ModuleList[31].Active);
        }

        [Fact]
        public void InitializeSysproMakesTheBackEndTheSettingsAskFor()
        {
            gclsInfo Info = GlobalInfo.Info;
            Info.WebServices = "http://127.0.0.1/SysproWebServices/";
            Info.OperatorCode = "OP";
            Info.EncryptOperatorPassword("pw");
            Info.Company = "C";
            Info.EncryptCompanyPassword("cpw");

            // The back end follows the settings: the web services class by default, the WCF class
            // when the WCF flag is true, and the demo class when gblDemo is Yes. Each call
            // replaces GlobalInfo.SYSPRO.
            Info.InitializeSyspro();
            Assert.IsType<clsSysproWeb>(GlobalInfo.SYSPRO);
            Assert.Equal("http://127.0.0.1/SysproWebServices/", GlobalInfo.SYSPRO.Server);
            Assert.Equal("OP", GlobalInfo.SYSPRO.OperatorCode);
            // Passwords stored enciphered reach the back end deciphered.
            Assert.Equal("pw", GlobalInfo.SYSPRO.OperatorPassword);
            Assert.Equal("C", GlobalInfo.SYSPRO.CompanyID);
            Assert.Equal("cpw", GlobalInfo.SYSPRO.CompanyPassword);

            Info.VelnoviaWCF = true;
            Info.InitializeSyspro();
            Assert.IsType<clsSysproWCF>(GlobalInfo.SYSPRO);

            // An employee with his own operator logs on as that operator.
            Info.EmployeeOperator = "EMPOP";
            Info.EmployeePassword = "emppw";
            Info.InitializeSyspro();
            Assert.Equal("EMPOP", GlobalInfo.SYSPRO.OperatorCode);
            Assert.Equal("emppw", GlobalInfo.SYSPRO.OperatorPassword);

            // Demo takes precedence over the WCF flag, which is still true here.
            GlobalInfo.gblDemo = GlobalInfo.Demo.Yes;
            Info.InitializeSyspro();
            Assert.IsType<clsSysproDemo>(GlobalInfo.SYSPRO);
        }
    }
}
