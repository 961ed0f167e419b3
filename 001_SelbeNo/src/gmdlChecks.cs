/*
 * Validates values typed into Windows Forms text boxes, such as orders, jobs, warehouses, bins,
 * stock codes, lots, plates, quantities and dates, and copies accepted values into the shared Post
 * fields. Nearly every Check method starts with CheckTB, which skips a missing or disabled box,
 * and then tests the trimmed text. On failure it shows a message box and puts focus back on the
 * box; on success it writes the value to the matching Post field. Keyed fields go through
 * Validate, which compares the text with an InfoKey from GlobalInfo.Info and reformats numeric
 * values. Warehouses, stock codes and bins are also looked up in GlobalInfo tables when those are
 * loaded, and an unknown entry can be accepted after a Yes/No prompt, either blocking or, in the
 * Async variants, through isTrue/isFalse callbacks. License-plate settings are read once into
 * static fields and reused until ResetLpCheckFields is called.
 */
using System;
using System.Windows.Forms; 

using SelbeNo.Transactions;
using SelbeNo.myControls;

namespace SelbeNo
{
    internal static class gmdlChecks
    {
        #region Private Variables

        /// <summary>
        /// Zero character stripped from the front of numeric keys in Validate and used to left-pad
        /// the numeric middle of a license plate in ValidateLP.
        /// </summary>
        const char chZero = '0';
        /// <summary>
        /// When true, CheckTB and the quantity checks validate disabled boxes instead of skipping
        /// them; being static, the setting applies to every later caller until it is set back.
        /// </summary>
        public static bool IgnoreEnabledState = false;
        /// <summary>
        /// These five values are license-plate settings cached by ValidateLP on its first run. They
        /// stay in force until ResetLpCheckFields clears bLpCheckFieldsLoaded, so a settings change
        /// is not picked up before that call.
        /// </summary>
        static bool bReformatNumeric;
        static bool bAllowCustomNum;
        static bool bAllowCustomAlpha;
        static int iLeadingAlpha;
        static int iNumericDigits;
        /// <summary>
        /// False makes the next ValidateLP call reload the cached plate settings above.
        /// </summary>
        static bool bLpCheckFieldsLoaded;

        #endregion

        #region CheckTB

        /// <summary>
        /// Returns true to mean "skip this check": the box is null, or it is disabled and
        /// IgnoreEnabledState is false. Only when it returns false has Value been overwritten with
        /// the trimmed box text, so a preset Value survives a skipped box.
        /// </summary>
        static bool CheckTB(TextBox tb, ref string Value)
        {
            if (tb == null) return true;
            if (!tb.Enabled & !IgnoreEnabledState) return true;

            // Callers such as TestWH and TestBin pass in a preset Value and depend on it being
            // replaced only on this path.
            Value = tb.Text.TrimX();

            return false;
        }

        #endregion

        #region Check Sales Order

        /// <summary>
        /// Check entered Sales Order. Required flag is set.
        /// </summary>
        public static bool CheckSO(TextBox tb)
        {
            // One-argument form treats the Sales Order as required.
            return CheckSO(tb, true);
        }
        /// <summary>
        /// Check entered Sales Order with explicit Required option.
        /// </summary>
        public static bool CheckSO(TextBox tb, bool Required)
        {
            // Tests run in a fixed order: skip an unavailable box, accept an empty optional value,
            // reject an empty required one, then check the text against the SO key. Post.SO is
            // only written when every test passes.
            string SO = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref SO)) return true;

            // return true if not required and empty
            if (!Required & string.IsNullOrEmpty(SO)) return true;

            // At this point the text is known to be empty only when Required is true, so this
            // branch covers exactly the required-but-blank case.
            if (Required & string.IsNullOrEmpty(SO))
            {
                DisplayMsg("Sales Order Required");
                tb.Focus();
                return false;
            }

            // verify valid data
            bool bValid = ValidateSO(ref SO);

            if (!bValid)
            {
                DisplayMsg("Invalid Sales Order");
                tb.Focus();
                return false;
            }

            // Writing the value back makes the box show the same formatted order that is posted.
            tb.Text = SO;
            Post.SO = SO;

            return true;
        }

        #endregion

        #region Check Sales Order Line

        /// <summary>
        /// Check entered Sales Order Line. Required flag is set.
        /// </summary>
        public static bool CheckSOLine(TextBox tb)
        {
            return CheckSOLine(tb, true);
        }
        /// <summary>
        /// Check entered Sales Order Line with explicit Required option.
        /// </summary>
        public static bool CheckSOLine(TextBox tb, bool Required)
        {
            // Same sequence as CheckSO, but with the SO line key and the SO line field in Post.
            string SOLine = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref SOLine)) return true;

            // return true if not required and empty
            if (!Required & string.IsNullOrEmpty(SOLine)) return true;

            if (Required & string.IsNullOrEmpty(SOLine))
            {
                DisplayMsg("Sales Order Line Required");
                tb.Focus();
                return false;
            }

            // verify valid data
            bool bValid = ValidateSOLine(ref SOLine);

            if (!bValid)
            {
                DisplayMsg("Invalid Sales Order Line");
                tb.Focus();
                return false;
            }

            tb.Text = SOLine;
            // Post takes the text just written to the box, which is the validated and possibly
            // reformatted line.
            Post.SOLine = tb.Text;

            return true;
        }

        #endregion

        #region Check Purchase Order

        /// <summary>
        /// Check entered Purchase Order. Required flag is set.
        /// </summary>
        public static bool CheckPO(TextBox tb)
        {
            // Unlike CheckSO, an empty Purchase Order is always rejected here. The validated value
            // goes to Post only, so the box keeps the text as typed.
            string PO = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref PO)) return true;

            // return false if required and empty
            if (string.IsNullOrEmpty(PO))
            {
                DisplayMsg("Purchase Order Required");
                tb.Focus();
                return false;
            }

            // verify valid data
            bool bValid = ValidatePO(ref PO);

            if (!bValid)
            {
                DisplayMsg("Invalid Purchase Order");
                tb.Focus();
                return false;
            }

            Post.PO = PO;
            
            return true;
        }

        /// <summary>
        /// Check that the SO is valid and the proper length.
        /// </summary>
        public static bool ValidateSO(ref string SO)
        {
            // Delegates to Validate with the SO key, so a numeric SO may come back reformatted
            // through the ref argument.
            return Validate(ref SO, GlobalInfo.Info.SOKey);
        }
        /// <summary>
        /// Formats a stored order through the same key that validates it; ReformBasedOnProgram
        /// chooses among these Display helpers.
        /// </summary>
        public static string DisplaySO(string SO)
        {
            return GlobalInfo.Info.SOKey.FormatValue(SO);
        }
        public static bool ValidateDispatch(ref string DN)
        {
            // Checks a value against MDNKey with the same length and numeric rules as every other
            // keyed field.
            return Validate(ref DN, GlobalInfo.Info.MDNKey);
        }
        public static bool ValidateSOLine(ref string SOLine)
        {
            return Validate(ref SOLine, GlobalInfo.Info.SOLineKey);
        }
        public static bool ValidatePO(ref string PO)
        {
            return Validate(ref PO, GlobalInfo.Info.POKey);
        }
        public static bool ValidateCustomer(ref string Customer)
        {
            return Validate(ref Customer, GlobalInfo.Info.CustomerKey);
        }
        public static string DisplayPO(string PO)
        {
            return GlobalInfo.Info.POKey.FormatValue(PO);
        }
        public static string DisplayCustomer(string Customer)
        {
            return GlobalInfo.Info.CustomerKey.FormatValue(Customer);
        }

        #endregion

        #region Check Goods Receipt Note

        /// <summary>
        /// Check entered Goods Receipt Note. Required flag is set.
        /// </summary>
        public static bool CheckGRN(TextBox tb)
        {
            // An empty value is always rejected. A passing value is posted, but the box is left
            // unchanged.
            string GRN = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref GRN)) return true;

            // return false if required and empty
            if (string.IsNullOrEmpty(GRN))
            {
                DisplayMsg("Goods Receipt Note Required");
                tb.Focus();
                return false;
            }

            // verify valid data
            bool bValid = ValidateGRN(ref GRN);

            if (!bValid)
            {
                DisplayMsg("Invalid Goods Receipt Note");
                tb.Focus();
                return false;
            }

            Post.GRN = GRN;

            return true;
        }

        /// <summary>
        /// Check that the GRN is valid and the proper length.
        /// </summary>
        public static bool ValidateGRN(ref string GRN)
        {
            return Validate(ref GRN, GlobalInfo.Info.GRNKey);
        }

        #endregion

        #region Check Inspection Reference

        /// <summary>
        /// Check entered Inspection Reference. Required flag is set.
        /// </summary>
        public static bool CheckInspectionReference(TextBox tb)
        {
            // Same pattern as CheckGRN, validated with InspectionKey and posted to Post.Reference.
            string InsRef = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref InsRef)) return true;

            // return false if required and empty
            if (string.IsNullOrEmpty(InsRef))
            {
                DisplayMsg("Inspection Reference Required");
                tb.Focus();
                return false;
            }

            // validate the TB contents
            bool bValid = ValidateInspectionReference(ref InsRef);

            if (!bValid)
            {
                DisplayMsg("Invalid Inspection Reference");
                tb.Focus();
                return false;
            }

            Post.Reference = InsRef;

            return true;
        }

        public static bool ValidateInspectionReference(ref string InsRef)
        {
            return Validate(ref InsRef, GlobalInfo.Info.InspectionKey);
        }

        #endregion

        #region Check Job

        /// <summary>
        /// Check entered Job. Required flag is set.
        /// </summary>
        public static bool CheckJob(TextBox tb)
        {
            // A blank job is rejected before the key check, so Validate only ever sees a non-empty
            // job from this path.
            string Job = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref Job)) return true;

            // return false if required and empty
            if (string.IsNullOrEmpty(Job))
            {
                DisplayMsg("Job Number Required");
                tb.Focus();
                return false;
            }

            // verify the valid job
            bool bValid = ValidateJob(ref Job);
            
            if (!bValid)
            {
                DisplayMsg("Invalid Job Number");
                tb.Focus();
                return false;
            }

            Post.Job = Job;

            return true;
        }

        public static bool ValidateJob(ref string Job)
        {
            // The JobKey used here is the same key DisplayJob formats with.
            return Validate(ref Job, GlobalInfo.Info.JobKey);
        }

        #endregion

        #region Validate

        /// <summary>
        /// Shared rule for all keyed fields. The value must be non-empty and no longer than
        /// key.Length. For a Numeric key, leading zeros do not count toward that length, the text
        /// must pass GlobalInfo.TryParseInt32, and the value handed back is replaced by
        /// key.FormatValue of the zero-stripped text. Keys of any other kind get only the length
        /// test and are returned unchanged.
        /// </summary>
        public static bool Validate(ref string value, gclsInfo.InfoKey key)
        {
            // Empty or null input is always invalid, which is why the Check methods decide the
            // "not required" case before calling Validate.
            if (string.IsNullOrEmpty(value)) return false;

            // check the length
            string temp = value;

            // Example: with a Numeric key of length 6, "0000123" has seven characters but trims to
            // "123", so it passes the length test.
            if (key.Key == gclsInfo.eKey.Numeric) temp = temp.TrimStart(chZero);

            // For non-numeric keys the untrimmed text is measured, so every character counts.
            if (temp.Length > key.Length)
            {
                return false;
            }

            // An all-zero numeric value such as "000" trims to empty, skips this block, and is
            // returned unchanged as valid.
            if (key.Key == gclsInfo.eKey.Numeric && !string.IsNullOrEmpty(temp))
            {
                // The parse test uses the original text with its zeros, while formatting below
                // uses the trimmed text.
                if (!GlobalInfo.TryParseInt32(value))
                {
                    return false;
                }

                // The caller's variable now holds the formatted value, which is why Check methods
                // post the ref result rather than the box text.
                value = key.FormatValue(temp);
            }

            // we're here then the value is ok
            return true;
        }

        public static bool ValidatePalletCarton(ref string PalletCarton)
        {
            // Validates against PalleteCartonKey with the shared key rules.
            return Validate(ref PalletCarton, GlobalInfo.Info.PalleteCartonKey);
        }
        public static string DisplayJob(string Job)
        {
            return GlobalInfo.Info.JobKey.FormatValue(Job);
        }

        #endregion

        #region Check Operation

        /// <summary>
        /// Check entered Operation. Required flag is set.
        /// </summary>
        public static bool CheckOperation(TextBox tb)
        {
            // Operations are not keyed: any text of one to three characters is accepted and posted
            // as typed.
            string Operation = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref Operation)) return true;

            bool bValid = true;

            // The non-short-circuit | still evaluates Length on an empty string, which is safe
            // because CheckTB never returns a null value.
            if (string.IsNullOrEmpty(Operation) | Operation.Length > 3)
            {
                bValid = false;
            }

            if (!bValid)
            {
                DisplayMsg("Invalid Operation");
                tb.Focus();
                return false;
            }

            Post.Operation = Operation;

            return true;
        }

        #endregion

        #region Check Supplier 

        /// <summary>
        /// Check entered Supplier.
        /// </summary>
        public static bool CheckSupplier(TextBox tb)
        {
            // Copies the box text to Post.Supplier without trimming or any check and always
            // reports success.
            Post.Supplier = tb.Text;
            return true;
        }

        #endregion

        #region Check Warehouse

        /// <summary>
        /// Seeds the working value from Post.Warehouse, so when the box is skipped the existing
        /// Post value is written back unchanged.
        /// </summary>
        public static bool CheckWH(TextBox tb)
        {
            string Whse= Post.Warehouse;
            bool bRes = TestWH(tb, ref Whse);
            // Written back whatever TestWH returned, so a rejected entry still replaces
            // Post.Warehouse with the trimmed text.
            Post.Warehouse = Whse;
            return bRes;
        }
        /// <summary>
        /// Same seed-test-write-back sequence as CheckWH, applied to Post.DestinationWarehouse.
        /// </summary>
        public static bool CheckDestinationWH(TextBox tb)
        {
            string Whse = Post.DestinationWarehouse;
            bool bRes = TestWH(tb, ref Whse);
            Post.DestinationWarehouse = Whse;
            return bRes;
        }
        /// <summary>
        /// Same sequence for Post.IssueWarehouse.
        /// </summary>
        public static bool CheckIssueWH(TextBox tb)
        {
            string Whse = Post.IssueWarehouse;
            bool bRes = TestWH(tb, ref Whse);
            Post.IssueWarehouse = Whse;
            return bRes;
        }
        /// <summary>
        /// ValidateWH shows its own message, so this method only adds the focus change on failure.
        /// </summary>
        static bool TestWH(TextBox tb, ref string Whse)
        {
            // return true if unavailable or disabled
            if (CheckTB(tb, ref Whse)) return true;

            if (!ValidateWH(Whse))
            {
                tb.Focus();
                return false;
            }

            return true;
        }
        /// <summary>
        /// Callback form of TestWH. The ref value is read once after CheckTB and passed by value to
        /// ValidateWHAsync, so the lambdas never capture the ref parameter.
        /// </summary>
        private static void TestWHAsync(TextBox tb, ref string Whse, Action isTrue, Action isFalse)
        {
            // return true if unavailable or disabled
            if (CheckTB(tb, ref Whse))
            {
                isTrue();
                return;
            }

            ValidateWHAsync(Whse,
                () => isTrue(),
                () =>
                {
                    tb.Focus();
                    isFalse();
                }
                );
        }
        /// <summary>
        /// Empty and over-length values fail with a message. A well-formed value that is missing
        /// from a loaded warehouse table is put to the user through Verify. When the table is not
        /// loaded, any well-formed value passes.
        /// </summary>
        public static bool ValidateWH(string Whse)
        {
            bool bValid = true;

            string Display = string.Empty;

            if (string.IsNullOrEmpty(Whse))
            {
                Display = "Warehouse Required";
                bValid = false;
            }
            else if (Whse.Length > GlobalInfo.Info.WarehouseLength)
            {
                Display = "Invalid Warehouse";
                bValid = false;
            }

            // is this a known warehouse?
            if (bValid && GlobalInfo.WhseLookup.Loaded && (!GlobalInfo.WhseLookup.Lookup(Whse)))
            {
                // If the user declines here, Display is still empty, so DisplayMsg below shows
                // nothing and only the false result is returned.
                bValid = Verify("Warehouse");
            }

            if (!bValid)
            {
                DisplayMsg(Display);
            }

            return bValid;
        }

        /// <summary>
        /// Callback form of ValidateWH: each path ends in exactly one call to isTrue or isFalse,
        /// either directly or through the VerifyAsync answer.
        /// </summary>
        public static void ValidateWHAsync(string Whse, Action isTrue, Action isFalse)
        {
            if (string.IsNullOrEmpty(Whse))
            {
                DisplayMsg("Warehouse Required");
                isFalse();
                return;
            }

            if (Whse.Length > GlobalInfo.Info.WarehouseLength)
            {
                DisplayMsg("Invalid Warehouse");
                isFalse();
                return;
            }

            // is this a known warehouse?
            if (GlobalInfo.WhseLookup.Loaded && (!GlobalInfo.WhseLookup.Lookup(Whse)))
            {
                // The method returns at once; the outcome arrives later through the Yes or No
                // callback.
                VerifyAsync("Warehouse", () => isTrue(), () => isFalse());
                return;
            }

            isTrue();
        }
        #endregion

        #region Check Stock Code

        /// <summary>
        /// Check entered Stock Code. Required flag is set.
        /// </summary>
        public static bool CheckStk(TextBox tb)
        {
            // Defaults: post the stock code and show error messages.
            return CheckStk(tb, true, true);
        }

        public static bool CheckStk(TextBox tb, bool SetPost)
        {
            return CheckStk(tb, SetPost, true);
        }

        /// <summary>
        /// The two flags are independent: SetPost false validates without touching Post.StockCode,
        /// and DisplayError false suppresses the message but still moves focus to the box.
        /// </summary>
        public static bool CheckStk(TextBox tb, bool SetPost, bool DisplayError)
        {
            string stk = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref stk)) return true;

            string Error = string.Empty;

            if (string.IsNullOrEmpty(stk))
            {
                Error = "Stock Code Required";
            }

            // Checked after the empty test; an empty code has length zero, so the "Required"
            // message is not overwritten.
            if (stk.Length > 30)
            {
                Error = "Invalid Stock Code";
            }

            if (!string.IsNullOrEmpty(Error))
            {
                if (DisplayError) DisplayMsg(Error);
                tb.Focus();
                return false;
            }

            // is this a known stock code?
            if (GlobalInfo.StockLookup.Loaded && (!GlobalInfo.StockLookup.Lookup(stk)))
            {
                // An unknown stock code is only checked when the stock table is loaded, and the
                // user can accept it; declining keeps Post unchanged.
                if (!Verify("Stock Code"))
                {
                    tb.Focus();
                    return false;
                }
            }

            // Post.StockCode is written only after every check, including a possible user
            // confirmation, has passed.
            if (SetPost) Post.StockCode = stk;

            return true;
        }
        /// <summary>
        /// Callback form of CheckStk. On a confirmation prompt, Post.StockCode is set inside the
        /// Yes callback, so it changes only when the user accepts.
        /// </summary>
        internal static void CheckStkAsync(TextBox tb, bool SetPost, bool DisplayError, Action isTrue, Action isFalse)
        {
            string stk = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref stk)) { isTrue(); return; }

            string Error = string.Empty;

            if (string.IsNullOrEmpty(stk))
            {
                Error = "Stock Code Required";
            }

            if (stk.Length > 30)
            {
                Error = "Invalid Stock Code";
            }

            if (!string.IsNullOrEmpty(Error))
            {
                if (DisplayError) DisplayMsg(Error);
                tb.Focus(); isFalse(); return;
            }

            // is this a known stock code?
            if (GlobalInfo.StockLookup.Loaded && (!GlobalInfo.StockLookup.Lookup(stk)))
            {

                // The lambdas capture the local stk, which no later code changes, so the posted
                // code is the one the prompt asked about.
                VerifyAsync("Stock Code",
                () => { if (SetPost) Post.StockCode = stk; isTrue(); },
                () => { tb.Focus(); isFalse(); }
                );
                return;
            }

            if (SetPost) Post.StockCode = stk;
            isTrue();
        }
        #endregion

        #region Check Bin

        public static bool CheckBin(TextBox tb)
        {
            // Bins are checked against the warehouse already posted, so CheckWH is expected to
            // have run first.
            return CheckBin(tb, Post.Warehouse);
        }
        public static bool CheckBin(TextBox tb, string Warehouse)
        {
            // Seeds from Post.Bin so a skipped box leaves the current bin in place; a rejected
            // entry still replaces Post.Bin, as in CheckWH.
            string Bin = Post.Bin;
            bool bRes = TestBin(tb, ref Bin, Warehouse);
            Post.Bin = Bin;
            return bRes;
        }

        /// <summary>
        /// Starts from the trimmed Post.Bin. If the box is skipped, that trimmed value is what both
        /// callbacks write back.
        /// </summary>
        internal static void CheckBinAsync (TextBox tb, string Warehouse, Action isTrue, Action isFalse)
        {
            // temp is assigned through the ref argument before any callback runs, so the callbacks
            // post the value that was tested.
            string temp = Post.Bin.TrimX();
            TestBinAsync(tb, ref temp, Warehouse,
                () => { Post.Bin = temp; isTrue(); },
                () => { Post.Bin = temp; isFalse(); }
                );
        }
        /// <summary>
        /// Same seed-test-write-back pattern as CheckBin, applied to Post.DestinationBin and
        /// checked against the given warehouse.
        /// </summary>
        public static bool CheckDestinationBin(TextBox tb, string Warehouse)
        {
            string Bin = Post.DestinationBin;
            bool bRes = TestBin(tb, ref Bin, Warehouse);
            Post.DestinationBin = Bin;
            return bRes;
        }
        /// <summary>
        /// Validation is skipped entirely when GlobalInfo.Info.Bins is off. Otherwise the bin must
        /// be non-empty and within BinLength, and it must then be found for the given warehouse,
        /// with the BinTable mode deciding what happens to an unknown bin.
        /// </summary>
        public static bool TestBin(TextBox tb, ref string Bin, string Warehouse)
        {
            // return true if unavailable or disabled
            if (CheckTB(tb, ref Bin)) return true;

            // return true if not required and not checking
            if (!GlobalInfo.Info.Bins) return true;

            // Error is filled by the empty test and then the length test, and is shown once.
            string Error = string.Empty;

            if (string.IsNullOrEmpty(Bin))
            {
                Error = "Bin Required";
            }

            // An empty bin has length zero and never reaches this message, so "Bin Required" is
            // kept.
            if (Bin.Length > GlobalInfo.Info.BinLength)
            {
                Error = "Invalid Bin - " + Bin;
            }

            if (!string.IsNullOrEmpty(Error))
            {
                DisplayMsg(Error);
                tb.Focus();
                return false;
            }

            // is this a known bin?
            if ((!GlobalInfo.BinLookup.Loaded) && GlobalInfo.Info.BinTable == gclsInfo.eBinTable.Query)
            {
                // In Query mode, an unloaded lookup is first filled through gmdlBins.UpdateBins
                // for this bin, so the check below can run.
                gmdlBins.UpdateBins(Bin);
            }

            // If the lookup is still not loaded, the bin is accepted without a table check.
            if (GlobalInfo.BinLookup.Loaded)
            {
                bool bFound = GlobalInfo.BinLookup.Lookup(Bin, Warehouse);

                // A Query-mode miss triggers one refresh for this bin and a second lookup before
                // the bin is treated as unknown.
                if (!bFound && GlobalInfo.Info.BinTable == gclsInfo.eBinTable.Query)
                {
                    gmdlBins.UpdateBins(Bin);
                    bFound = GlobalInfo.BinLookup.Lookup(Bin, Warehouse);
                }

                if (!bFound)
                {
                    // With no bin table, an unknown bin is rejected outright; in every other mode
                    // the user may accept it.
                    switch (GlobalInfo.Info.BinTable)
                    {
                        case gclsInfo.eBinTable.None:
                            DisplayMsg("Unknown Bin - " + Bin);
                            tb.Focus();
                            return false;
                        default:
                            if (!Verify("Bin : " + Bin))
                            {
                                tb.Focus();
                                return false;
                            }
                            break;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Callback form of TestBin with the same empty, length and table checks. Unlike TestBin it
        /// makes no gmdlBins.UpdateBins call, so a Query table is checked only against bins already
        /// loaded.
        /// </summary>
        internal static void TestBinAsync(TextBox tb, ref string Bin, string Warehouse, Action isTrue, Action isFalse)
        {
            // return true if unavailable or disabled
            if (CheckTB(tb, ref Bin)) { isTrue(); return; }

            // return true if not required and not checking
            if (!GlobalInfo.Info.Bins) { isTrue(); return; }

            string Error = string.Empty;

            if (string.IsNullOrEmpty(Bin))
            {
                Error = "Bin Required";
            }

            if (Bin.Length > GlobalInfo.Info.BinLength)
            {
                Error = "Invalid Bin - " + Bin;
            }

            if (!string.IsNullOrEmpty(Error))
            {
                DisplayMsg(Error);
                tb.Focus();
                isFalse();
                return;
            }

            // is this a known bin?
            if (GlobalInfo.BinLookup.Loaded)
            {
                // Each branch ends in exactly one callback: a hard reject, the verify prompt, or
                // isTrue for a known bin.
                if (!GlobalInfo.BinLookup.Lookup(Bin, Warehouse))
                {
                    switch (GlobalInfo.Info.BinTable)
                    {
                        case gclsInfo.eBinTable.None:
                            DisplayMsg("Unknown Bin - " + Bin);
                            tb.Focus();
                            isFalse();
                            break;
                        default:
                            VerifyAsync("Bin : " + Bin,
                                () => { isTrue(); },
                                () => { tb.Focus(); isFalse(); }
                                );
                            break;
                    }
                }
                else
                {
                    isTrue();
                }
            }
            else
            {
                isTrue();
            }

            return;
        }
        #endregion

        #region Check Lot

        /// <summary>
        /// Validate the Lot against the format.
        /// </summary>
        public static bool ValidateLot(ref string Lot)
        {
            return Validate(ref Lot, GlobalInfo.Info.LotKey);
        }

        /// <summary>
        /// Check entered Lot. An empty Lot is accepted.
        /// </summary>
        public static bool CheckLot(TextBox tb)
        {
            // The one-argument form treats an empty Lot as acceptable.
            return CheckLot(tb, false);
        }

        /// <summary>
        /// Check entered Lot with explicit Required option.
        /// </summary>
        public static bool CheckLot(TextBox tb, bool Required)
        {
            // Required only decides whether an empty Lot may skip validation. An empty required
            // Lot goes on to Validate, which rejects empty input, so the user sees "Invalid Lot"
            // rather than a "Required" message.
            string Lot = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref Lot)) return true;

            // return true if not required and empty
            if (!Required & string.IsNullOrEmpty(Lot)) return true;

            bool bValid = ValidateLot(ref Lot);

            if (!bValid)
            {
                DisplayMsg("Invalid Lot");
                tb.Focus();
                return false;
            }

            // Post.Lot is left untouched when an optional Lot is blank, because that path returns
            // earlier.
            Post.Lot = Lot;

            return true;
        }

        #endregion

        #region Check Requisition

        /// <summary>
        /// Validate the Requisition against the format.
        /// </summary>
        public static bool ValidateReq(ref string Req)
        {
            return Validate(ref Req, GlobalInfo.Info.ReqKey);
        }

        /// <summary>
        /// Check entered Requisition.
        /// </summary>
        public static bool CheckReq(TextBox tb)
        {
            // A requisition is always optional: a blank value passes without posting anything.
            string Req = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref Req)) return true;

            if (string.IsNullOrEmpty(Req))
            {
                return true;
            }

            // Only non-empty text reaches ReqKey validation.
            bool bValid = ValidateReq(ref Req);

            if (!bValid)
            {
                DisplayMsg("Invalid Requisition");
                tb.Focus();
                return false;
            }

            Post.Lot = Req;

            return true;
        }

        #endregion

        #region Check Serial

        public static string DisplaySerial(string Serial)
        {
            // Formats a serial through SerialKey, the same key ValidateSerial uses.
            return GlobalInfo.Info.SerialKey.FormatValue(Serial);
        }

        public static bool ValidateSerial(ref string Serial)
        {
            return Validate(ref Serial, GlobalInfo.Info.SerialKey);
        }

        /// <summary>
        /// Check entered Serial. If the stock code is serial tracked then a serial is required.
        /// </summary>
        public static bool CheckSerial(TextBox tb)
        {
            // Whether a serial is required depends on the serial setting currently held by
            // GlobalInfo.StockLookup, not on anything in this box.
            string Serial = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref Serial)) return true;

            bool bValid = true;
            string Display = string.Empty;

            // required if tracked
            if (GlobalInfo.StockLookup.Serials != gclsStockCodes.eSerials.None
                && string.IsNullOrEmpty(Serial))
            {
                // A tracked item with a blank serial fails here. An untracked item with a blank
                // serial skips both branches and posts an empty serial.
                bValid = false;
                Display = "Serial Number Required";
            }
            else if (!string.IsNullOrEmpty(Serial) && !ValidateSerial(ref Serial))
            {
                bValid = false;
                Display = "Invalid Serial Number";
            }

            if (!bValid)
            {
                DisplayMsg(Display);
                tb.Focus();
                return false;
            }

            // Post and the box both take the value as Validate returned it, so a numeric serial is
            // shown formatted.
            Post.Serial = Serial;
            tb.Text = Serial;

            return true;
        }

        #endregion

        #region Check GIT

        public static bool ValidateGIT(ref string GIT)
        {
            // Validates against GITKey with the shared key rules.
            return Validate(ref GIT, GlobalInfo.Info.GITKey);
        }

        #endregion

        #region Check Quantity

        public static bool CheckQty(QuantityTextBox tb)
        {
            // Defaults: zero not allowed, and the message reads "Invalid quantity".
            return CheckQty(tb, false, "quantity");
        }

        public static bool CheckQty(QuantityTextBox tb, bool AllowZero)
        {
            return CheckQty(tb, AllowZero, "quantity");
        }

        /// <summary>
        /// Relies on the QuantityTextBox for parsing: its Valid flag and Quantity value are used as
        /// they are, and only the zero rule is added here.
        /// </summary>
        public static bool CheckQty(QuantityTextBox tb, bool AllowZero, string Description)
        {
            if (tb == null) return true;
            if (!tb.Enabled & !IgnoreEnabledState) return true;

            decimal Qty = tb.Quantity;
            bool bValid = tb.Valid;

            // Zero fails unless AllowZero is set, even when the box reports itself valid.
            if (Qty == 0 && !AllowZero)
            {
                bValid = false;
            }

            if (!bValid)
            {
                DisplayMsg("Invalid " + Description);
                tb.Focus();
                return false;
            }

            // The unit of measure is posted along with the quantity, both taken from the box.
            Post.Quantity = tb.Quantity;
            Post.UOM = tb.UOM;

            return true;
        }

        /// <summary>
        /// Check Quantity.
        /// </summary>
        public static bool CheckQty(int iMult, TextBox tb)
        {
            // Plain-TextBox form with zero not allowed.
            return CheckQty(iMult, tb, false);
        }

        /// <summary>
        /// Check Quantity.
        /// </summary>
        public static bool CheckQty(int iMult, TextBox tb, bool AllowZero)
        {
            // Parses the text itself. It rejects blank text when zero is not allowed, anything
            // that fails GlobalInfo.TryParseDecimal, text longer than 11 characters, and a zero
            // value unless AllowZero. Unlike the QuantityTextBox overload, it does not post a UOM.
            if (tb == null) return true;
            if (!tb.Enabled & !IgnoreEnabledState) return true;

            string Qty = tb.Text.Trim();
            bool bValid = true;

            // check null
            if (string.IsNullOrEmpty(Qty) && !AllowZero)
            {
                bValid = false;
            }
            else if (!GlobalInfo.TryParseDecimal(Qty) || Qty.Length > 11)
            {
                // The 11-character limit counts the whole trimmed text, including any sign or
                // decimal point.
                bValid = false;
            }
            else if (System.Convert.ToDecimal(Qty) == 0 && !AllowZero)
            {
                bValid = false;
            }

            if (!bValid)
            {
                DisplayMsg("Invalid Quantity");
                tb.Focus();
                return false;
            }

            decimal qty;

            // Multipliers of 1 or less leave the value as entered; for example "2.5" with iMult 12
            // posts 30.
            if (iMult <= 1)
            {
                qty = System.Convert.ToDecimal(Qty);
            }
            else
            {
                qty = System.Convert.ToDecimal(Qty) * iMult;
            }

            Post.Quantity = qty;

            return true;
        }

        /// <summary>
        /// Value is 0 on every early return and on most failures, so callers should look at the
        /// return value before using it. Nothing is written to Post.
        /// </summary>
        public static bool CheckInteger(TextBox tb, bool AllowZero, out int Value)
        {
            Value = 0;

            if (tb == null) return true;
            if (!tb.Enabled & !IgnoreEnabledState) return true;

            string Qty = tb.Text.Trim();
            bool bValid = true;

            // check null
            if (string.IsNullOrEmpty(Qty) && !AllowZero)
            {
                bValid = false;
            }
            else if (!GlobalInfo.TryParseInt32(Qty) || Qty.Length > 11)
            {
                bValid = false;
            }
            else
            {
                // Conversion runs only after the parse test and length limit have passed, and the
                // zero rule is then applied to the parsed number.
                Value = System.Convert.ToInt32(Qty);
                if (Value == 0 && !AllowZero) bValid = false;
            }

            if (!bValid)
            {
                DisplayMsg("Invalid Quantity");
                tb.Focus();
                return false;
            }

            return true;
        }
        #endregion

        #region Check Reference

        /// <summary>
        /// Check the Reference field. Reference field must exist.
        /// </summary>
        public static bool CheckRef(TextBox tb)
        {
            // set post field to standard - in case they don't get warehouse
            Post.Reference = GlobalInfo.Info.RefValue;

            // Post.Reference is set to the default reference before the box is read, so a missing
            // or disabled box still leaves a usable value posted.
            string value = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref value)) return true;

            bool bValid = true;
            string Display = string.Empty;

            // Length is tested before the required rule, so an over-long value always gets the
            // "too long" message.
            if (value.Length > GlobalInfo.Info.ReferenceLength)
            {
                Display = "Reference too long";
                bValid = false;
            }
            else if (GlobalInfo.Info.Reference == gclsInfo.eReference.eRequired && string.IsNullOrEmpty(value))
            {
                Display = "Reference Required";
                bValid = false;
            }

            if (!bValid)
            {
                DisplayMsg(Display);
                tb.Focus();
                return false;
            }

            // A blank reference that is not required replaces the default with an empty string.
            Post.Reference = value;

            return true;
        }

        /// <summary>
        /// Check the Notation.
        /// </summary>
        public static bool CheckNote(TextBox tb)
        {
            // set post field to standard - in case they don't get notation
            Post.Notation = GlobalInfo.Info.NoteValue;

            // Mirrors CheckRef for the notation field: the default NoteValue is posted first, then
            // the typed value replaces it if it passes the length and required rules.
            string value = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref value)) return true;

            bool bValid = true;
            string Display = string.Empty;

            if (value.Length > GlobalInfo.Info.NotationLength)
            {
                Display = "Notation too long";
                bValid = false;
            }
            else if (GlobalInfo.Info.Notation == gclsInfo.eReference.eRequired && string.IsNullOrEmpty(value))
            {
                Display = "Notation Required";
                bValid = false;
            }

            if (!bValid)
            {
                DisplayMsg(Display);
                tb.Focus();
                return false;
            }

            Post.Notation = value;

            return true;
        }

        #endregion

        #region RevRel

        /// <summary>
        /// Stops early, accepting the entry, when ECC is disabled for the company or the current
        /// stock item has no ECC. Otherwise a revision is required, and a release is also required
        /// only in Release mode.
        /// </summary>
        public static bool CheckRevRel(TextBox tbRev, TextBox tbRel)
        {
            // if company has disabled ECC just return true
            if (GlobalInfo.Info.ECC == gclsInfo.eECC.DisableECC) return true;

            // if stock code doesn't support ECC just return true
            if (GlobalInfo.StockLookup.ECC == gclsStockCodes.eYesNo.No) return true;

            string Rev = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tbRev, ref Rev)) return true;

            // A blank revision fails here, before anything is posted.
            if (string.IsNullOrEmpty(Rev))
            {
                DisplayMsg("Revision Required");
                tbRev.Focus();
                return false;
            }

            // we're here means it's available! so, set it in post
            Post.Revision = Rev;

            // if we're not doing release just exit here
            if (GlobalInfo.Info.ECC != gclsInfo.eECC.Release) return true;

            // Post.Revision is already set at this point, so a later failure on the release still
            // leaves the new revision posted.
            string Rel = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tbRel, ref Rel)) return true;

            if (string.IsNullOrEmpty(Rel))
            {
                DisplayMsg("Release Required");
                tbRel.Focus();
                return false;
            }

            Post.Release = Rel;

            return true;
        }

        #endregion

        #region Route

        /// <summary>
        /// A route is optional. When given, it must be a single character that passes
        /// GlobalInfo.TryParseInt32, which in practice means one digit.
        /// </summary>
        public static bool CheckRoute(TextBox tb)
        {
            string Route= string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref Route)) return true;

            if (!string.IsNullOrEmpty(Route))
            {
                // Example: "7" passes and "12" fails on length; a blank route skips this block and
                // posts an empty string.
                if (!GlobalInfo.TryParseInt32(Route) || Route.Length > 1)
                {
                    DisplayMsg("Invalid Route");
                    tb.Focus();
                    return false;
                }
            }

            Post.Route = Route;

            return true;
        }

        #endregion

        #region Ticket

        /// <summary>
        /// A ticket is optional; a blank box returns true without changing Post.Ticket.
        /// </summary>
        public static bool CheckTicket(TextBox tb)
        {
            string Ticket = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref Ticket)) return true;

            if (string.IsNullOrEmpty(Ticket))
            {
                return true;
            }

            // A passing ticket is posted in the form Validate returned, so a numeric TicketKey may
            // reformat it.
            if (!Validate(ref Ticket, GlobalInfo.Info.TicketKey))
            {
                DisplayMsg("Invalid Ticket Number");
                tb.Focus();
                return false;
            }

            Post.Ticket = Ticket;

            return true;
        }

        #endregion

        #region Expiry Date

        /// <summary>
        /// Parses the box into a date and writes it to the caller's field as yyyy-MM-dd. When the
        /// box is skipped or blank, the method returns true and PostField is left unchanged.
        /// </summary>
        public static bool CheckDate(TextBox tb, ref string PostField)
        {
            string Expiry = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref Expiry)) return true;

            bool bValid = true;
            DateTime Date = new DateTime();

            if (string.IsNullOrEmpty(Expiry)) return true;

            // sort out some common formats
            try
            {
                // The first attempt is a plain culture-based conversion; the fixed-length formats
                // below are tried only if it throws.
                Date = System.Convert.ToDateTime(Expiry);
            }
            catch
            {
                // fix up some common formats
                try
                {
                    int iLen = Expiry.Length;

                    switch (iLen)
                    {
                        // Six characters mean a year and month, and the date becomes the last day
                        // of that month. Example: "202403" becomes 2024/03/01, then 2024/04/01,
                        // then 2024-03-31.
                        case 6:
                            if (Expiry.StartsWith("20"))
                            {
                                Date = System.Convert.ToDateTime(Expiry.Substring(0, 4) + "/" + Expiry.Substring(4, 2) + "/01");
                            }
                            else
                            {
                                // A six-character value that does not start with "20" is read as
                                // month then year; "032024" gives "2024/03/01".
                                Date = System.Convert.ToDateTime(Expiry.Substring(2, 4) + "/" + Expiry.Substring(0, 2) + "/01");
                            }
                            // add one month, take off a day
                            Date = Date.AddMonths(1);
                            // Adding a month and then stepping back a day gives the month's last
                            // day, including February in leap years.
                            Date = Date.AddDays(-1);
                            break;
                        case 7:
                            bValid = false;
                            break;
                        // Eight characters are read as yyyyMMdd when they start with "20", for
                        // example "20240315" as 2024/03/15, and otherwise as MMddyyyy, for example
                        // "03152024" as 2024/03/15.
                        case 8:
                            if (Expiry.StartsWith("20"))
                            {
                                Date = System.Convert.ToDateTime(Expiry.Substring(0, 4) + "/" + Expiry.Substring(4, 2) + "/" + Expiry.Substring(6, 2));
                            }
                            else
                            {
                                Date = System.Convert.ToDateTime(Expiry.Substring(4, 4) + "/" + Expiry.Substring(0, 2) + "/" + Expiry.Substring(2, 2));
                            }
                            break;
                        case 9:
                            bValid = false;
                            break;
                        case 10:
                            Date = System.Convert.ToDateTime(Expiry);
                            break;
                        default:
                            bValid = false;
                            break;
                    }
                }
                catch
                {
                    // Any exception from the rebuilt strings, such as month 13, ends up here as an
                    // invalid date.
                    bValid = false;
                }
            }

            // Only a successful parse reaches PostField, so on failure the caller's field keeps
            // its old value.
            if (!bValid)
            {
                DisplayMsg("Invalid date");
                tb.Focus();
                return false;
            }

            // format it as yyyy-MM-dd
            PostField = Date.ToString("yyyy-MM-dd");

            return true;
        }

        #endregion Expiry Date

        #region LP Check

        public static bool CheckLP(TextBox tb)
        {
            // Default form: show errors, post to Post.Plate, and require a plate.
            return CheckLP(tb, true, false, true);
        }
        public static bool CheckLP(TextBox tb, bool DisplayError)
        {
            return CheckLP(tb, DisplayError, false, true);
        }
        /// <summary>
        /// DisplayError false suppresses both the message and the focus change but still returns
        /// false. ParentPlate chooses between Post.ParentPlate and Post.Plate.
        /// </summary>
        public static bool CheckLP(TextBox tb, bool DisplayError, bool ParentPlate, bool Required)
        {
            string Plate = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref Plate)) return true;

            string Error = string.Empty;

            // A blank plate that is not required leaves Error empty, so the code below clears the
            // box text and posts an empty plate.
            if (string.IsNullOrEmpty(Plate))
            {
                if (Required) Error = "License Plate Required";
            }
            else if (!ValidateLP(ref Plate))
            {
                Error = "Invalid License Plate";
            }

            if (!string.IsNullOrEmpty(Error))
            {
                if (DisplayError)
                {
                    DisplayMsg(Error);
                    tb.Focus();
                }
                return false;
            }

            // The box shows the plate as ValidateLP reshaped it, with the numeric part padded.
            tb.Text = Plate;

            if (ParentPlate)
            {
                Post.ParentPlate = Plate;
            }
            else
            {
                Post.Plate = Plate;
            }

            return true;
        }

        #region LP Formatting

        /// <summary>
        /// Alpha characters are at the start and end of the plate. The lead in and out alphas can be
        /// any type of alpha/numeric. Obviously it cannot include any delimiters used to designate the
        /// numerics. The numerics in the middle are always numeric and are padded to 15 digits.
        /// </summary>
        public static string DisplayLP(string Plate)
        {
            // Runs ValidateLP in display mode on a copy, so the padded numeric part is cut to
            // iNumericDigits digits; the return value is not checked.
            if (string.IsNullOrEmpty(Plate)) return string.Empty;
            string temp = Plate;
            ValidateLP(ref temp, true);
            return temp;
        }
        /// <summary>
        /// Call after plate settings change so the next ValidateLP call reloads them.
        /// </summary>
        public static void ResetLpCheckFields()
        {
            bLpCheckFieldsLoaded = false;
        }
        /// <summary>
        /// Non-display form: a reshaped plate keeps its full 15-digit numeric part.
        /// </summary>
        public static bool ValidateLP(ref string Plate)
        {
            return ValidateLP(ref Plate, false);
        }
        /// <summary>
        /// Splits a plate into leading text, a numeric middle and trailing text, and may rebuild it
        /// with the middle zero-padded to 15 digits, or cut to iNumericDigits for display. The only
        /// false result is for an empty plate; every non-empty plate returns true, with or without
        /// reshaping.
        /// </summary>
        public static bool ValidateLP(ref string Plate, bool Display)
        {
            // load fields
            if (!bLpCheckFieldsLoaded)
            {
                // LPReformatNumeric is read with IsNotNo while the two custom flags use IsYes.
                bReformatNumeric = GlobalInfo.Info.IsNotNo("LPReformatNumeric", "", gclsInfo.eProgram.eUnknown);
                bAllowCustomAlpha = GlobalInfo.Info.IsYes("LPAllowCustomAlpha", "", gclsInfo.eProgram.eUnknown);
                bAllowCustomNum = GlobalInfo.Info.IsYes("LPAllowCustomNumeric", "", gclsInfo.eProgram.eUnknown);

                // currently a numeric only value - may be extended in the future
                iLeadingAlpha = GlobalInfo.Info.FindIfExists("LPLeadingAlpha", gclsInfo.eProgram.eUnknown);
                // A missing or zero digit count falls back to 15, the width the numeric part is
                // padded to below.
                iNumericDigits = GlobalInfo.Info.FindIfExists("LPNumericDigits", gclsInfo.eProgram.eUnknown, 15);

                if (iNumericDigits == 0) iNumericDigits = 15;

                bLpCheckFieldsLoaded = true;
            }

            if (string.IsNullOrEmpty(Plate))
            {
                return false;
            }

            // split the Plate into Alphas and Numerics
            string work = Plate;
            string PostNumeric = string.Empty;
            string PlateAlpha = string.Empty;
            string PlateSuperAlpha = string.Empty;


            // Characters before the first digit go to PlateAlpha, the first run of digits goes to
            // PostNumeric, and everything after that run, digits included, goes to
            // PlateSuperAlpha. Example: "AB12C3" gives "AB", "12" and "C3".
            for (int i = 0; i <= work.Length - 1; i += 1)
            {
                if (!char.IsDigit(work[i]))
                {
                    if (string.IsNullOrEmpty(PostNumeric))
                    {
                        PlateAlpha = PlateAlpha + work[i];
                    }
                    else
                    {
                        PlateSuperAlpha = PlateSuperAlpha + work[i];
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(PlateSuperAlpha))
                    {
                        PostNumeric = PostNumeric + work[i];
                    }
                    else
                    {
                        PlateSuperAlpha = PlateSuperAlpha + work[i];
                    }
                }
            }

            // A plate with no digits is left as typed. The three early exits that follow also keep
            // the plate unchanged: reformatting is off and there is no text around the digits;
            // custom numerics are allowed and there is no leading text; or custom text is allowed
            // and the leading text is longer than iLeadingAlpha + 1 characters, for example "ABC"
            // when iLeadingAlpha is 1.
            if (string.IsNullOrEmpty(PostNumeric)) return true;

            // *** ADDITIONAL CHECKS ***

            // if we're not reformatting numeric and there's no alpha (non-single char) then leave now.
            if (!bReformatNumeric & string.IsNullOrEmpty(PlateAlpha) & string.IsNullOrEmpty(PlateSuperAlpha)) return true;

            // if we allow custom numerics and there's no pre-alpha then we can stop now, because there will be no conversion.
            if (bAllowCustomNum && string.IsNullOrEmpty(PlateAlpha)) return true;

            // if we allowcustomalpha
            if (bAllowCustomAlpha && PlateAlpha.Length - 1 > iLeadingAlpha) return true;

            // the number is padded up to 15 digits in length
            string PaddedNumeric = string.Empty;
            // PadLeft only lengthens, so a numeric part longer than 15 digits stays as it is.
            PaddedNumeric = PostNumeric.PadLeft(15, chZero);

            // Display mode keeps the last iNumericDigits characters; with 6 digits,
            // "000000000000123" becomes "000123".
            if (Display) PaddedNumeric = PaddedNumeric.Substring(15 - iNumericDigits);

            // re-establish the plate.
            Plate = PlateAlpha + PaddedNumeric + PlateSuperAlpha;

            return true;
        }

        #endregion

        #endregion

        #region Shipment

        /// <summary>
        /// Check entered Shipment Number. Required flag is set.
        /// </summary>
        public static bool CheckShipment(TextBox tb)
        {
            // One-argument form passes true for DisplayError.
            return CheckShipment(tb, true);
        }

        /// <summary>
        /// The Shipment must be non-empty and pass ValidateShipment. Validation failures always
        /// show a message and move focus, and the accepted value is written back to the box before
        /// being posted as an integer.
        /// </summary>
        public static bool CheckShipment(TextBox tb, bool DisplayError)
        {
            string Shipment = string.Empty;

            // return true if unavailable or disabled
            if (CheckTB(tb, ref Shipment)) return true;

            string Error = string.Empty;

            if (string.IsNullOrEmpty(Shipment))
            {
                Error = "Shipment Required";
            }
            else if (!ValidateShipment(ref Shipment))
            {
                Error = "Invalid Shipment";
            }

            if (!string.IsNullOrEmpty(Error))
            {
                DisplayMsg(Error);
                tb.Focus();
                return false;
            }

            tb.Text = Shipment;
            // ValidateShipment allows at most nine significant digits that pass the Int32 parse
            // test, and 999999999 fits in an Int32.
            Post.Shipment = System.Convert.ToInt32(Shipment);

            return true;
        }
        public static bool ValidateShipment(ref string Shipment)
        {
            // Builds a new nine-digit numeric key on every call instead of reading one from
            // GlobalInfo.Info, so shipments follow the shared numeric rules of Validate.
            gclsInfo.InfoKey Key = new gclsInfo.InfoKey("ShipmentKey", 9);
            Key.ilength = 9;
            Key.Key = gclsInfo.eKey.Numeric;
            Key.bKeySet = true;
            return Validate(ref Shipment, Key);
        }
        #endregion

        #region Reformat Numbers

        /// <summary>
        /// Picks a display formatter from the running program: PO for receipts, SO for wave picking
        /// and picking by SO, and Job for bulk job issues. Any other program gets the text back
        /// unchanged.
        /// </summary>
        public static string ReformBasedOnProgram(string Info)
        {
            string Display = Info;

            switch (GlobalInfo.gblProgram)
            {
                case gclsInfo.eProgram.eReceipt:
                    Display = gmdlChecks.DisplayPO(Display);
                    break;
                case gclsInfo.eProgram.eWavePicking:
                case gclsInfo.eProgram.ePickingBySO:
                    Display = DisplaySO(Display);
                    break;
                case gclsInfo.eProgram.eBulkJobIssues:
                    Display = DisplayJob(Display);
                    break;
            }

            return Display;
        }

        #endregion

        #region Post Warnings

        /// <summary>
        /// NoWarning means the warning did not apply, Override means posting may go ahead despite
        /// it, and NoOverride blocks the transaction.
        /// </summary>
        public enum ePostWarning { NoWarning, NoOverride, Override }

        /// <summary>
        /// Chains several warning checks into one result. Once NoOverride is reached it stays; a
        /// warning that does not apply keeps the previous result; otherwise the new result wins.
        /// Example: previous Override plus a new NoWarning gives Override, while previous Override
        /// plus a new NoOverride gives NoOverride.
        /// </summary>
        public static ePostWarning CheckPostWarning
            (int Warning, string Message, string Prefix, ePostWarning PreviousPostWarning)
        {
            // a previous block stays a block
            if (PreviousPostWarning == ePostWarning.NoOverride)
            {
                return ePostWarning.NoOverride;
            }

            // When the previous result is NoOverride this check is skipped, so the user sees no
            // further prompts for it.
            ePostWarning Result = CheckPostWarning(Warning, Message, Prefix);

            if (Result == ePostWarning.NoWarning)
            {
                return PreviousPostWarning;
            }
            else
            {
                return Result;
            }
        }

        /// <summary>
        /// Applies only when Post reports this warning number. The configured action for the
        /// warning and the current program decides the result.
        /// </summary>
        public static ePostWarning CheckPostWarning(int Warning, string Message, string Prefix)
        {
            // if there is no check to be done then there is no error
            if (!Post.ErrorExists(Warning)) return ePostWarning.NoWarning;

            // The action text is compared exactly with Ignore, Ask, Block and Password; any other
            // value, including a missing one, falls through to NoOverride.
            string Action = GlobalInfo.Info.FindInfoString("Warning", Warning.ToString(), GlobalInfo.gblProgram);

            switch (Action)
            {
                case "Ignore":
                    return ePostWarning.Override;
                case "Ask":
                    // Ask overrides only on a Yes answer; a No answer falls through to block.
                    if (MessageBoxF.Show(Message + "?", "Warning",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                    {
                        return ePostWarning.Override;
                    }
                    break;
                case "Block":
                    // Block only informs the user, prefixing the message with "Unable to", and
                    // always blocks.
                    MessageBox.Show("Unable to " + Message, "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    break;
                case "Password":
                    // The password prompt is keyed by prefix and warning number, for example
                    // "REC-5" for prefix "REC" and warning 5; a failed check blocks.
                    if (GlobalInfo.Info.CheckPassword(Prefix + "-" + Warning.ToString(), Message, true))
                    {
                        return ePostWarning.Override;
                    }
                    break;
            }

            // else block the transaction
            return ePostWarning.NoOverride;
        }

        #endregion

        #region Verify

        /// <summary>
        /// Yes/No prompt for accepting an unknown value. The default button is No, so pressing
        /// Enter declines.
        /// </summary>
        private static bool Verify(string What)
        {
            return MessageBoxF.Show("Unknown " + What + " - Accept?", "Verification",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
        }
        /// <summary>
        /// Non-blocking form of Verify: the Yes and No answers go to isYes and isNo, and null is
        /// passed for the middle callback.
        /// </summary>
        private static void VerifyAsync(string What, Action isYes, Action isNo)
        {
            MessageBoxAsync.Show("Unknown " + What + " - Accept?", "Verification",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, isYes, null, isNo);
        }
        #endregion

        #region Display Message

        /// <summary>
        /// Empty messages are ignored, which lets ValidateWH return false silently after the user
        /// declines an unknown warehouse.
        /// </summary>
        static void DisplayMsg(string msg)
        {
            if (string.IsNullOrEmpty(msg)) return;
            MessageBox.Show(msg, "Verification", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }

        #endregion

        #region Overage

        /// <summary>
        /// Returns true at once when Quantity does not exceed Expected. Otherwise the overage
        /// percentage is worked out and OverageFlag decides whether to allow, reject, or ask the
        /// user to confirm.
        /// </summary>
        public static bool CheckOverage(gclsInfo.eOverage OverageFlag, decimal OveragePct, decimal Expected, decimal Quantity)
        {
            if (Quantity <= Expected) return true;

            string Error;

            decimal Difference = Quantity - Expected;
            decimal CurrentPct = 0;

            if (Expected != 0)
            {
                // With Expected zero the percentage stays 0, which avoids division by zero.
                // Example: Expected 100 and Quantity 110 give Difference 10 and CurrentPct 10.
                CurrentPct = Difference / Expected * 100;
            }

            // This text is used only by the confirmation prompt at the end.
            Error = "Quantity over by " + GlobalInfo.StockLookup.QuantityToString(Difference) +
                " (" + CurrentPct.ToString("N2") + "%)" + GlobalInfo.CrLf;
            
            switch (OverageFlag)
            {
                // Any excess is rejected, even a tiny one.
                case gclsInfo.eOverage.eOverageNotAllowed:
                    Window.mBox("Quantity Exceeded");
                    return false;
                case gclsInfo.eOverage.eOverageAllowed:
                    // An OveragePct of 0 allows any excess. Otherwise the limit is strict: with
                    // 10% over, a limit of 15 passes but a limit of exactly 10 is rejected.
                    if (OveragePct == 0 || OveragePct > CurrentPct) return true;
                    Window.mBox("Quantity exceeds allowed overage of " + OveragePct.ToString("N0") + "%");
                    return false;
                case gclsInfo.eOverage.eOverageVerify:
                    // Here exceeding a non-zero limit rejects, but a percentage equal to the
                    // limit, or any percentage when the limit is 0, goes on to the confirmation
                    // prompt.
                    if (OveragePct != 0 && OveragePct < CurrentPct)
                    {
                        Window.mBox("Quantity exceeds allowed overage of " + OveragePct.ToString("N0") + "%");
                        return false;
                    }
                    break;
                case gclsInfo.eOverage.eOverageAllowVerify:
                    // Within the limit the quantity passes silently; at or above it, including any
                    // excess when the limit is 0 and Expected is positive, the user must confirm.
                    if (OveragePct > CurrentPct) return true;
                    break;
            }

            // Reached by the Verify and AllowVerify modes and by any other flag value; only a Yes
            // answer accepts the overage.
            return MessageBoxF.Show(Error + "Please confirm", "", MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes;
        }

        #endregion

        #region Generic LPUser Field Validation

        /// <summary>
        /// A null or disabled field passes with an empty PostTo. An enabled field that is required
        /// and empty fails with an error box. Otherwise the field's trimmed text is returned in
        /// PostTo, and Post is not written.
        /// </summary>
        public static bool ValidateLPUserField(myTextbox LPUserField, gclsInfo.eRequired AskLPUserField, string LPUserPrompt, out string PostTo)
        {
            PostTo = string.Empty;

            if (LPUserField != null && LPUserField.Enabled)
            {
                if (AskLPUserField == gclsInfo.eRequired.Required && LPUserField.Empty)
                {
                    Window.mBoxError(LPUserPrompt + " required", "Validation Error");
                    return false;
                }

                // Optional fields left blank still reach this line and return their trimmed,
                // possibly empty, text.
                PostTo = LPUserField.Trimmed;
            }

            return true;
        }

        #endregion
    }
}
