using System;
using System.IO;

namespace SelbeNo;

internal static class mdlPrinting
{
    #region "Label Variables"

    /// <summary>
    /// This is the Label Number to print, it must match a file with the name LABEL.LBL
    /// This file will be located in the Velnovia System Folder
    /// The Label File will have settings to control the printer itself
    /// and it will specify variable fields to be replaced
    /// 
    /// This Label Number is often obtained from GlobalInfo.Info.FindInfoString
    /// It is often entered in the WFM file.
    /// </summary>
    private static string lclLabel;

    /// <summary>
    /// This is the text of the Control Label
    /// This is read from the .LBL file by the OpenLabel function
    /// Various parts may be replaced by the TranslateLabel function
    /// </summary>
    private static string lblText;

    /// <summary>
    /// This is the Local Printer Port  (number only assumes COM)
    /// It is found in the INFO table, however there is really no fallback for this one
    /// </summary>
    private static string static_OutputLabel_LocalPort;
    #endregion
    /// <summary>
    /// This asumes the system has already been Logged in then the Info information
    /// is loaded via the LoadInfo Method
    /// </summary>
    public static bool GenerateLabel(string Label)
    {
        // The label name is kept in a static field, so concurrent calls would overwrite each
        // other's label and text.
        lclLabel = Label;
        if (!OpenLabel())
        {
            return false;
        }

        if (!TranslateLabel())
        {
            return false;
        }

        return OutputLabel();
    }

    /// <summary>
    /// Open and read the label (.lbl) control file
    /// </summary>
    private static bool OpenLabel()
    {
        string sPath;
        // SystemDir must end with a separator, because "Resources" is appended directly to it.
        sPath = gmdlMain.SystemDir + @"Resources" + Path.DirectorySeparatorChar + lclLabel + ".lbl";
        if (!File.Exists(sPath))
        {
            return false;
        }

        try
        {
            lblText = string.Empty;
            using var sr = File.OpenText(sPath);
            lblText = sr.ReadToEnd();
        }
        catch (Exception ex)
        {
            Window.mBoxError("Unable to open or read label control file" + '\r' + ex.Message);
            return false;
        }

        return true;
    }

    private static bool TranslateLabel()
    {
        TranslateOne("StockCode", Post.StockCode);
        TranslateOne("Description", GlobalInfo.StockLookup.Description);
        TranslateOne("Quantity", Post.Quantity.ToString());
        TranslateOne("Ticket", Post.Ticket);
        TranslateOne("Employee", GlobalInfo.Info.Employee);
        // Uses the device's current culture format for the date and time.
        TranslateOne("LongDate", DateTime.Now.ToString());
        return true;
    }

    private static void TranslateOne(string Token, string Replacement)
    {
        if (string.IsNullOrEmpty(Token))
        {
            return;
        }

        // An empty or null value leaves the marker in the label untouched, so the printer receives
        // the raw marker text.
        if (string.IsNullOrEmpty(Replacement))
        {
            return;
        }

        var sToken = "<" + Token.ToLower();
        var lcText = lblText.ToLower();
        var nPos = lcText.IndexOf(sToken);
        // The search restarts from the start of the label after each replacement. A replacement
        // that itself contains the marker would be found again, and the loop would not end.
        while (nPos != -1)
        {
            // Removes the "<" plus the token name plus one more character, so the marker is taken
            // to be closed by a single character right after the name. With "<StockCode>",
            // Substring skips 1 + 9 + 1 = 11 characters. Matching ignores case, but the
            // replacement text is inserted as given.
            lblText = lblText.Substring(0, nPos) + Replacement + lblText.Substring(nPos + (sToken.Length + 1));
            lcText = lblText.ToLower();
            nPos = lcText.IndexOf(sToken);
        }
    }

    private static bool OutputLabel()
    {
        // The port is read once and kept for later calls. A setting changed while the app runs is
        // not seen here, and an empty setting is looked up again on every print.
        if (string.IsNullOrEmpty(static_OutputLabel_LocalPort))
        {
            static_OutputLabel_LocalPort = GlobalInfo.Info.FindInfoString("PrinterPort", string.Empty, gclsInfo.eProgram.eUnknown).Trim();
        }

        try
        {
            System.IO.Ports.SerialPort port = null;
            // Only the port number is stored, so "COM" is prefixed. The baud rate and other
            // settings are the SerialPort defaults.
            port = new System.IO.Ports.SerialPort("COM" + static_OutputLabel_LocalPort);
            port.Open();
            port.Write(lblText);
            port.Close();
            port.Dispose();
        }
        catch (Exception ex)
        {
            Window.mBoxError("Unable to send label to printer on COM" + static_OutputLabel_LocalPort + '\r' + ex.Message);
            return false;
        }

        return true;
    }
}
