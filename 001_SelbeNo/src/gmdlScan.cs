/*
 * Turns raw scanner input into an item and quantity, and routes special scans. ValidateScan checks
 * and normalises the characters, and its second form also flags SSCC codes. ProcessItemScan tries
 * the scan as a scan code first, falls back to a plain stock code, and reports quantity -1 when
 * the operator must be asked. CheckScanForTareOrPack and CheckScanForDimensions look for prefixes
 * configured in GlobalInfo.Info and change pack, tare or dimension state in GlobalInfo.Options.
 * CheckScanInterface passes the scan to the license plate interface chosen by ScanInterface and
 * maps its answer to an eCheckScan that tells the caller whether to continue, stop or refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data.Common;

namespace SelbeNo
{
    static class gmdlScan
    {
        /*
    '-------------------------------------
    '  This module handles processing of scans and scan codes
    '------------------------------------
    */

        public static Boolean ProcessItemScan(ref string sInput, ref int iQty)
        {
            /*
     ' Description: This will check scan codes, parse the codes to get
    '               quantity, box flags, etc..
    '
    '  Returns: TRUE if successful, FALSE if it is a UPC code with no code format...
    '
    '--------------------------------------------------------------------*/

            string Scan = sInput;

            //  check for a scan code
            if (GlobalInfo.Codes.StartLookup(Scan))
            {
                // Each candidate from the scan code lookup is tried in turn, and the first one
                // whose StockCode is a known item wins. If several codes share one scan string,
                // the order given by StartLookup and NextMatch decides the result.
                do
                {
                    if (GlobalInfo.Items.LookUp(GlobalInfo.Codes.StockCode) == true)
                    {
                        sInput = GlobalInfo.Codes.StockCode;
                        // QtyOnUPCScan sets the quantity for a scan code hit: QtyAsk reports -1 so
                        // the caller prompts, and any other option takes the quantity stored with
                        // the matching scan code.
                        clsOptions.eQtyOptions opt = GlobalInfo.Options.QtyOnUPCScan;
                        if (opt == clsOptions.eQtyOptions.QtyAsk)
                        {
                            iQty = -1;
                        }
                        else
                        {
                            iQty = GlobalInfo.Codes.Quantity;
                        }

                        // CloseLookup runs before each way out of the lookup: here on a match, and
                        // after the loop when no candidate matched.
                        GlobalInfo.Codes.CloseLookup();
                        return true;
                    }
                    else
                    {
                        GlobalInfo.Codes.NextMatch();
                    }
                } while (!GlobalInfo.Codes.EOF);


                GlobalInfo.Codes.CloseLookup();
                //  Didn't find a matching item ... set to UPC Scanned 
            }

            //  set to Stock Scanned but retrieve the Stock Details from SYSPRO if required
            GlobalInfo.Items.LookUp(Scan);
            // The result of LookUp is not tested; Active() decides whether the raw scan is a
            // usable stock code. If it is not, the method returns false with sInput unchanged and
            // iQty not set.
            if (!GlobalInfo.Items.Active())
            {
                return false;
            }

            //  Check if stock code scanning allowed
            switch (GlobalInfo.Options.QtyOnStockScan)
            {
                // For a stock code scan, QtyAsk gives -1. QtyDisallow shows an error and rejects
                // the scan, still setting -1. Every other option counts one unit.
                case (clsOptions.eQtyOptions.QtyAsk):
                    iQty = -1;
                    break;
                case (clsOptions.eQtyOptions.QtyDisallow):
                    Window.mBoxError("Stock Code scanning disabled");
                    iQty = -1;
                    return false;
                default:
                    iQty = 1;
                    break;
            }

            return true;

        }  // gmdlScan.ProcessItemScan

        /// <summary>
        /// Checks each character of the trimmed, upper-cased copy against the range 32 to 126, with
        /// character code 29 as the only exception let through. The first character outside that
        /// shows an error and returns false, leaving Code as it was.
        /// </summary>
        public static bool ValidateScan(ref string Code)
        {
            /*
        '----------------------------------------------
        '  This function validates input ascii codes
        '  from the airflex reader
        '
        '  params: Code               - Scan code to verify
        '
        '  returns true if its ok.
        '
        '--------------------------------------------------
        */

            string sCode = Code.Trim().ToUpper();


            //  Validate all characters ... must be 32 <= x <= 126 (or a Cntl-E)
            int i = 0;
            int code = 0;
            for (i = 0; i <= sCode.Length - 1; i++)
            {
                code = Convert.ToInt32(sCode[i]);
                if ((code < 32 || code > 126))
                {
                    if (code != 29)
                    {
                        Window.mBoxError("Invalid Character! '" + Convert.ToString(code) + "' (" + code.ToString() + ")", GlobalInfo.gblSystemName);
                        return false;
                    }
                }
            }

            // Code is rewritten only after the check passes: upper-cased and trimmed when
            // ConvertUpper is set, otherwise trimmed with its case kept. With no Options loaded it
            // is just trimmed.
            if (GlobalInfo.Options != null)
            {
                if (GlobalInfo.Options.ConvertUpper)
                {
                    Code = sCode;
                }
                else
                {
                    Code = Code.Trim();
                }
            }
            else
            {
                Code = Code.Trim();
            }

            return true;
        }  // gmdlScan.ValidateScan

        /// <summary>
        /// Also reports the kind of scan: "00" followed by 18 digits is an SSCC, handed back
        /// without the "00".
        /// </summary>
        public static bool ValidateScan(ref string Code, ref Scanning.ScanType Type)
        {
            // Type is reset first, so a failed validation leaves it Unknown.
            Type = Scanning.ScanType.Unknown;
            if (!ValidateScan(ref Code))
                return false;
            // The match runs on the already normalised Code. For example, "00" followed by 18
            // digits is 20 characters and comes back as the 18 digits with Type SSCC, while 17 or
            // 19 digits after "00" keep the full code and stay Unknown.
            if (System.Text.RegularExpressions.Regex.IsMatch(Code, "^00[0-9]{18}$"))
            {
                Type = Scanning.ScanType.SSCC;
                Code = Code.Substring(2);
            }
            return true;
        }


        /// <summary>
        /// Reads pairs of the form &lt;tag&gt;value from left to right: "&lt;A&gt;1&lt;B&gt;2"
        /// gives A=1 and B=2, and "&lt;A&gt;&lt;B&gt;2" gives A an empty value. Text before the
        /// first "&lt;" is ignored, no pairs are read if the first "&gt;" comes before the first
        /// "&lt;", and a repeated tag makes Dictionary.Add throw.
        /// </summary>
        public static Dictionary<string, string> ParseScan(string ScanString)
        {
            int start = 0;
            int end = 0;
            string scan = ScanString;
            string tag = null;
            string val = null;
            Dictionary<string, string> lst = new Dictionary<string, string>();

            start = scan.IndexOf("<");
            end = scan.IndexOf(">");

            while (start >= 0 && end >= 0 && start < end)
            {
                tag = scan.Substring(start + 1, end - start - 1);
                scan = scan.Substring(end + 1);
                start = scan.IndexOf("<");

                // start is where the next "<" sits in the remaining text. -1 means the rest is
                // this tag's value and ends the loop. 0 means this tag has no value and the next
                // tag follows at once. Any other position splits the value off before the next
                // tag.
                switch (start)
                {
                    case -1:
                        val = scan;
                        scan = string.Empty;
                        break;
                    case 0:
                        val = string.Empty;
                        end = scan.IndexOf(">");
                        break;
                    default:
                        val = scan.Substring(0, start);
                        scan = scan.Substring(start);
                        start = scan.IndexOf("<");
                        end = scan.IndexOf(">");
                        break;
                }
                lst.Add(tag, val);

            }

            return lst;

        }  // gmdlScan.ParseScan


        /// <summary>
        /// Checks the pack prefix first and then the tare prefix; a prefix of length 0 is skipped.
        /// The text after the prefix is the number: with a pack prefix "P", the scan "P12" goes to
        /// pack 12 and a bare "P" counts as 0. Returns true when either prefix matched; a
        /// non-numeric suffix makes Convert.ToInt32 throw.
        /// </summary>
        public static bool CheckScanForTareOrPack(string Code)
        {
            int Pack = 0;

            if ((GlobalInfo.Info.PackCodeLen > 0) && (Code.StartsWith(GlobalInfo.Info.PackCode)))
            {
                if (Code.Length > GlobalInfo.Info.PackCodeLen)
                {
                    Pack = Convert.ToInt32(Code.Substring(GlobalInfo.Info.PackCodeLen));
                }

                // Pack 0 closes the pack and clears the flag to None; any other number moves to
                // that pack and sets the flag to Disabled.
                if (Pack == 0)
                {
                    GlobalInfo.Options.PackStatus = clsOptions.eStatus.eStatusClosed;
                    GlobalInfo.Info.PackStatus = gclsInfo.ePackFlag.None;
                }
                else
                {
                    GlobalInfo.Options.GoToPack(Pack);
                    GlobalInfo.Info.PackStatus = gclsInfo.ePackFlag.Disabled;
                }

                return true;
            }

            if (GlobalInfo.Info.TareCodeLen > 0 && Code.StartsWith(GlobalInfo.Info.TareCode))
            {
                if (Code.Length > GlobalInfo.Info.TareCodeLen)
                {
                    // As in the pack branch, the number is the text right after the tare prefix.
                    Pack = Convert.ToInt32(Code.Substring(GlobalInfo.Info.TareCodeLen));
                }

                // Tare 0 closes the tare and sets the pack flag to Disabled. Any other number
                // closes the current pack, moves to that tare and clears the pack flag to None.
                if (Pack == 0)
                {
                    GlobalInfo.Options.TareStatus = clsOptions.eStatus.eStatusClosed;
                    GlobalInfo.Info.PackStatus = gclsInfo.ePackFlag.Disabled;
                }
                else
                {
                    GlobalInfo.Options.PackStatus = clsOptions.eStatus.eStatusClosed;
                    GlobalInfo.Options.GoToTare(Pack);
                    GlobalInfo.Info.PackStatus = gclsInfo.ePackFlag.None;
                }

                return true;
            }

            return false;
        }  // gmdlScan.CheckScanForTareOrPack

        public enum eDimensions
        {
            No,
            Yes,
            Ask,
            NoPack
        }

        /// <summary>
        /// Acts only when a dimension prefix is configured and the scan starts with it; otherwise
        /// it returns No. With CurrentPack at 999999999 it returns NoPack and changes nothing. With
        /// text after the prefix, it passes that text to SetDimensions, closes the pack and returns
        /// Yes. With only the prefix it returns Ask.
        /// </summary>
        public static eDimensions CheckScanForDimensions(string Code)
        {
            if (GlobalInfo.Info.DimensionCodeLen > 0)
            {
                if ((Code.StartsWith(GlobalInfo.Info.DimensionCode)))
                {
                    if (GlobalInfo.Options.CurrentPack == 999999999)
                    {
                        return eDimensions.NoPack;

                    }
                    else
                    {
                        if (Code.Length > GlobalInfo.Info.DimensionCodeLen)
                        {
                            GlobalInfo.Options.SetDimensions(Code.Substring(GlobalInfo.Info.DimensionCodeLen));
                            GlobalInfo.Options.PackStatus = clsOptions.eStatus.eStatusClosed;
                            return eDimensions.Yes;
                        }
                        else
                        {
                            return eDimensions.Ask;
                        }
                    }
                }
            }

            return eDimensions.No;
        }

        public enum eCheckScan
        {
            eCheckScanExit,
            eCheckScanRefresh,
            eCheckScanUpdate,
            eCheckScanContinue,
            eCheckScanInvalid,
            eCheckScanFullRefresh
        }

        /// <summary>
        /// Skips the interface when either the site info or the options turn it off. Otherwise
        /// eScanAlreadyProcessed, eScanStatus and eScanProblem stop the caller, and eScanUpdate
        /// asks for a full refresh. eScanInvalid stops the scan only when the interface is the only
        /// allowed source. Interface errors, other invalid scans and eScanContinue carry on with
        /// normal scan handling.
        /// </summary>
        public static eCheckScan CheckScanInterface(ref string ScanCode)
        {
            eScanResponse ret;
            if ((gclsInfo.eScanInterface.ScanInterfaceNone == GlobalInfo.Info.ScanInterface) || (clsOptions.eScanInterface.eScanInterfaceNo == GlobalInfo.Options.ScanInterface))
            {
                return eCheckScan.eCheckScanContinue;

            }
            else
            {
                ret = ScanInterface(ref ScanCode);

                switch (ret)
                {
                    case (eScanResponse.eScanAlreadyProcessed):
                        return eCheckScan.eCheckScanExit;
                    case (eScanResponse.eScanInterfaceError):
                        //  Do nothing ... keep going with the code
                        break;
                    case (eScanResponse.eScanInvalid):
                        if (clsOptions.eScanInterface.eScanInterfaceOnly == GlobalInfo.Options.ScanInterface)
                        {
                            Window.mBoxError("Invalid License Plate", GlobalInfo.gblSystemName);
                            return eCheckScan.eCheckScanInvalid;
                        }
                        break;
                    case (eScanResponse.eScanStatus):
                        return eCheckScan.eCheckScanExit;
                    case (eScanResponse.eScanUpdate):
                        return eCheckScan.eCheckScanFullRefresh;
                    case (eScanResponse.eScanProblem):
                        return eCheckScan.eCheckScanExit;
                }

                return eCheckScan.eCheckScanContinue;
            }
        }

        public enum eScanResponse
        {
            eScanAlreadyProcessed,
            eScanInterfaceError,
            eScanInvalid,
            eScanStatus,
            eScanUpdate,
            eScanProblem,
            eScanContinue
        }

        /// <summary>
        /// Only the SFS interface gets ScanString by reference, so only it can rewrite the scan
        /// that the caller then processes. Every other interface setting takes the EDISLP path with
        /// a copy of the string.
        /// </summary>
        public static eScanResponse ScanInterface(ref string ScanString)
        {
            if (GlobalInfo.Info.ScanInterface == gclsInfo.eScanInterface.SFS)
            {
                //  new sfs interface program
                return mdlLicensePlates.EDICLPInterface(ref ScanString);
            }
            else
            {
                //  customer LP system using old EDISLP program
                return mdlLicensePlates.EDISLPInterface(ScanString);
            }
        }  // gmdlScan.ScanInterface
    }
}
