/*
 * Checks a license plate against a set of status rules. LookupLP has the shared AskQuery parse the
 * plate, then tests the parsed data rule by rule, each rule switched on by a public flag. It stops
 * at the first failure with ErrorMessage set. Callers set AskQuery and the flags before calling,
 * then use ErrorMessage and ErrorHeader to report a failure. The constructor reads whether
 * exceeding the standard plate quantity is allowed.
 */
using System;
using System.Windows.Forms;

namespace SelbeNo
{
    class gclsLP
    {
        /// <summary>
        /// Must be set before LookupLP, which otherwise fails with an internal error message.
        /// </summary>
        public AskQueryClass AskQuery;
        /// <summary>
        /// IssuedToJobOK, CheckIssued, CheckHold, CheckTransfer and CheckEnRoute start false; the
        /// flags declared further down start true.
        /// </summary>
        public bool IssuedToJobOK;
        public bool CheckIssued;
        public bool CheckHold;
        public bool CheckTransfer;
        public bool CheckEnRoute;
        public bool StockTakeInProcess;
        public bool Transferred;
        /// <summary>
        /// Uses the Summary return type.
        /// </summary>
        public bool LookupLP(string LP)
        {
            return LookupLP(LP, "Summary");
        }
        /// <summary>
        /// ParseReturn is the query's return type: "Summary" fills LineDetails, "Plate" also
        /// fills PlateDetails with the plates on the plate.
        /// </summary>
        public bool LookupLP(string LP, string ParseReturn)
        {
            ErrorMessage = string.Empty;
            // StockTakeInProcess and Transferred are reset only after this check, so on this
            // failure they keep their earlier values.
            if (AskQuery == null)
            {
                ErrorMessage = "Internal error - 'AskQuery' not defined";
                return false;
            }
            StockTakeInProcess = false;
            Transferred = false;

            if (!AskQuery.ParseLPQuery(LP, ParseReturn))
            {
                ErrorMessage = AskQuery.ParseError;
                return false;
            }

            // A parse that succeeds can still carry an error message from the query.
            if (!string.IsNullOrEmpty(AskQuery.ErrorMessage))
            {
                ErrorMessage = AskQuery.ErrorMessage;
                return false;
            }

            if (CheckStockTake && !string.IsNullOrEmpty(AskQuery.Status2))
            {
                ErrorMessage = "Stock take in process for license plate";
                StockTakeInProcess = true;
                return false;
            }

            if (CheckTransfer && AskQuery.Status == "O")
            {
                ErrorMessage = "License plate has already been transferred";
                Transferred = true;
                return false;
            }

            // Example: status J passes when IssuedToJobOK is true and fails as not active when it
            // is false; status A always passes.
            if (CheckActive && AskQuery.Status != "A")
            {
                if (!IssuedToJobOK || AskQuery.Status != "J")
                {
                    ErrorMessage = "License plate is not active";
                    return false;
                }
            }

            if (CheckIssued && AskQuery.Status != "J")
            {
                ErrorMessage = "License plate is not issued to a job";
                return false;
            }

            // CheckIssued, CheckHold and CheckEnRoute each require one exact status, so turning on
            // two of them fails every plate.
            if (CheckHold && AskQuery.Status != "H")
            {
                ErrorMessage = "License plate is not on hold";
                return false;
            }

            if (CheckEnRoute && AskQuery.Status != "E")
            {
                ErrorMessage = "License plate is not en route";
                return false;
            }

            if (CheckTopPlate && !string.IsNullOrEmpty(AskQuery.ParentPlate))
            {
                ErrorMessage = "Top level parent license plate required!";
                return false;
            }

            if (CheckStock && AskQuery.LineDetails.Count == 0)
            {
                ErrorMessage = "No stock on license plate";
                return false;
            }

            if (CheckWarehouse && AskQuery.WarehouseRequired && string.IsNullOrEmpty(AskQuery.Warehouse))
            {
                ErrorMessage = "License plate is not in a warehouse";
                return false;
            }

            // An empty Job skips this test; otherwise Job is compared with the plate's job after
            // JobKey formatting.
            if (!string.IsNullOrEmpty(Job) && Job != GlobalInfo.Info.JobKey.FormatValue(AskQuery.Job))
            {
                ErrorMessage = "License plate has a different job";
                return false;
            }

            // The stock code is compared only when the plate holds a single stock code, using its
            // first line.
            if (!string.IsNullOrEmpty(StockCode) && AskQuery.SingleStock && AskQuery.LineDetails[0].StockCode != StockCode)
            {
                ErrorMessage = "License plate has a different stock code";
                return false;
            }

            return true;
        }
        public string Message(string message, string Plate)
        {
            // Fills {0} with the plate as formatted by DisplayLP.
            return string.Format(message,gmdlChecks.DisplayLP(Plate));
        }
        public string ShowMesssage(string Plate)
        {
            return Message("Checking Plate '{0}'", Plate);
        }
        public string ErrorHeader(string Plate)
        {
            return Message("License Plate '{0}'", Plate);
        }
        public string ErrorMessage = string.Empty;
        public bool CheckStockTake = true;
        public bool CheckActive = true;
        public bool CheckTopPlate = true;
        public bool CheckStock = true;
        public bool CheckWarehouse = true;
        public string StockCode = string.Empty;
        public string Job = string.Empty;
        public bool AllowedToExceedLPStdQty = true;

        public gclsLP()
        {
            // Only "no", in any letter case, turns the allowance off; any other value leaves it
            // true.
            string val = GlobalInfo.Info.FindInfoString("LPStdQtyFlag");
            if (val.ToLower() == "no")
            {
                AllowedToExceedLPStdQty = false;
            }
        }
    }
}
