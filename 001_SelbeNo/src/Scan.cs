/*
 * Looks up a scanned serial or lot number in SYSPRO and leaves the result in shared static fields
 * that callers read after the call. Each lookup clears those fields, builds a request with
 * AskQueryClass, and sends it through GlobalInfo.SYSPRO.Query. It then parses the XML reply row by
 * row, keeping a stocked row and stopping early when a row's warehouse matches the one asked for.
 * The serial lookup also records stocked quantity per warehouse. The lot lookup comes in a
 * returning form and a form that reports the outcome through one of two callbacks.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;


namespace SelbeNo
{
    public class Scan
    {
        /// <summary>
        /// One request builder shared by every lookup; it supplies the serial and lot request XML.
        /// </summary>
        private static AskQueryClass AskQuery = new AskQueryClass();

        /// <summary>
        /// Unknown is the value every lookup resets to. Manual is chosen when a reply's
        /// SerialMethod text is exactly "M", and Batch for any other SerialMethod text.
        /// </summary>
        public enum Method
        {
            Unknown = 0,
            Manual = 1,
            Batch = 2,
        }

        public static string Code;
        /// <summary>
        /// Result fields are shared by all callers and replaced by each lookup, so read them
        /// straight after the call returns; a later lookup overwrites them.
        /// </summary>
        public static string StockCode;
        public static string Warehouse;
        public static string Bin;
        public static string Lot;
        /// <summary>
        /// For a serial lookup this holds QtyOnHand or QtyAvailable, chosen by the OnHand argument;
        /// lot lookups always take QtyOnHand.
        /// </summary>
        public static decimal Quantity;
        public static string Serial;
        private static Method mvarMethod;
        /// <summary>
        /// Stocked quantity per warehouse code. It is replaced with an empty dictionary at the
        /// start of every lookup and only the serial lookup adds to it.
        /// </summary>
        public static Dictionary<string, decimal> Warehouses;

        #region Serial

        /// <summary>
        /// The setter lets a caller override the method, but the next lookup resets it to Unknown
        /// before parsing.
        /// </summary>
        public static Method SerialMethod
        {
            get
            {
                return mvarMethod;
            }
            set
            {
                mvarMethod = value;
            }
        }

        /// <summary>
        /// Passes an empty warehouse, so the row scan has no match to stop at and the last stocked
        /// row wins.
        /// </summary>
        public static bool LookupSerial(string CheckSerial, bool OnHand)
        {
            return LookupSerial(CheckSerial, OnHand, string.Empty);
        }

        /// <summary>
        /// Returns true when a stock code was found for the serial. The result comes from the last
        /// stocked row scanned, or from the first matching CheckWhse; with no stocked row it falls
        /// back to a row's values. OnHand picks QtyOnHand over QtyAvailable as the quantity.
        /// </summary>
        public static bool LookupSerial(string CheckSerial, bool OnHand, string CheckWhse)
        {
            GlobalInfo.gblMessage.Message = "Checking Serial Number";
            GlobalInfo.gblMessage.ShowMessage();

            // Serial keeps the scanned value even when the lookup fails. Every other result is
            // cleared first, so a failure leaves no values from an earlier scan.
            Serial = CheckSerial;
            StockCode = string.Empty;
            Warehouse = string.Empty;
            Bin = string.Empty;
            Lot = string.Empty;
            Quantity = 0;
            mvarMethod = Method.Unknown;

            Warehouses = new Dictionary<string, decimal>();

            // Set once the first row's values have been copied, so a stock code is kept even when
            // no row has stock.
            bool InfoSet = false;
            string GotStockCode = string.Empty;
            string GotWarehouse = string.Empty;
            string GotBin = string.Empty;
            string GotLot = string.Empty;
            decimal GotQtyOnHand = 0;
            Method PromotedMethod = Method.Unknown;

            // Create the XML based on the AskQueryClass "SerialQuery" method
            gclsXML sendXML = AskQuery.SerialQuery(Serial, string.Empty, true);

            // Send the XML to SYSPRO
            string Response = GlobalInfo.SYSPRO.Query("INVQSE", sendXML.XMLString);

            // Hidden before any error dialog so the status message is gone when the dialog shows.
            GlobalInfo.gblMessage.HideMessage();

            // Check the Response from SYSPRO to see if the Web transaction worked
            if (Response.Length == 0)
            {
                // An empty reply means the query failed; SYSPRO.ErrorString supplies the text. The
                // results stay cleared and Warehouses stays empty.
                MessageBox.Show(GlobalInfo.SYSPRO.ErrorString,
                   "Serial Query", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            XmlDocument xmlString = new XmlDocument();
            try
            {
                // Convert the Response from SYSPRO as an xml string 
                xmlString.Load(new System.IO.StringReader(Response));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,
                    "Serial Query", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Walks the document's top-level nodes to the InvSerialNumberQuery element, then its
            // child rows.
            foreach (XmlNode xmlChildNode in xmlString)
            {
                if (xmlChildNode.Name == "InvSerialNumberQuery")
                {
                    foreach (XmlNode xmlSerialInfo in xmlChildNode.ChildNodes)
                    {
                        if (xmlSerialInfo.Name == "SerialDetail")
                        {
                            // The Got values are not reset per row, so a row missing an element
                            // carries the previous row's value for it.
                            foreach (XmlNode SerialNode in xmlSerialInfo.ChildNodes)
                            {
                                switch (SerialNode.Name)
                                {
                                    // The mere presence of a SerialMethod element promotes the
                                    // method to Batch; "M" turns it into Manual.
                                    case "SerialMethod":
                                        PromotedMethod = Method.Batch;
                                        if (SerialNode.InnerText == "M")
                                        {
                                            PromotedMethod = Method.Manual;
                                        }
                                        break;

                                    case "StockCode":
                                        GotStockCode = SerialNode.InnerText;
                                        break;

                                    case "Warehouse":
                                        GotWarehouse = SerialNode.InnerText;
                                        break;

                                    case "Bin":
                                        GotBin = SerialNode.InnerText;
                                        break;

                                    // With OnHand false the available quantity is used and
                                    // QtyOnHand is ignored; the reverse holds when OnHand is true.
                                    case "QtyAvailable":
                                        if (!OnHand)
                                        {
                                            GotQtyOnHand = Convert.ToDecimal(SerialNode.InnerText);
                                        }
                                        break;

                                    case "QtyOnHand":
                                        if (OnHand)
                                        {
                                            GotQtyOnHand = Convert.ToDecimal(SerialNode.InnerText);
                                        }
                                        break;

                                    case "Lot":
                                        GotLot = SerialNode.InnerText;
                                        break;

                                    // Location fills the bin only while no bin value is held. A
                                    // Bin element that comes after it in the row still overwrites
                                    // it.
                                    case "Location":
                                        if ((!string.IsNullOrEmpty(SerialNode.InnerText)) &&
                                            (string.IsNullOrEmpty(GotBin)))
                                        {
                                            GotBin = SerialNode.InnerText;
                                        }
                                        break;
                                }
                            }
                        }

                        // This block and the one below run for each child of the query element,
                        // after any SerialDetail parsing.
                        if (!InfoSet)
                        {
                            StockCode = GotStockCode;
                            Warehouse = GotWarehouse;
                            Bin = GotBin;
                            Lot = GotLot;
                            Quantity = GotQtyOnHand;
                            mvarMethod = PromotedMethod;

                            InfoSet = true;
                        }

                        // Each row with stock replaces the results, so later stocked rows win.
                        // Example: rows A qty 0, B qty 5, C qty 3 with no CheckWhse end with
                        // warehouse C, quantity 3, and Warehouses {B:5, C:3}.
                        if (GotQtyOnHand > 0)
                        {
                            StockCode = GotStockCode;
                            Warehouse = GotWarehouse;
                            Bin = GotBin;
                            Lot = GotLot;
                            Quantity = GotQtyOnHand;
                            mvarMethod = PromotedMethod;

                            // A warehouse with stock in two rows keeps the later row's quantity.
                            Warehouses[GotWarehouse] = GotQtyOnHand;

                            // With CheckWhse "B" in the example above, scanning stops at row B, so
                            // the result is B with quantity 5 and Warehouses holds only B. An
                            // empty CheckWhse stops only at a row whose warehouse is empty.
                            if (Warehouse == CheckWhse)
                            {
                                break;
                            }
                        }

                    }
                }
            }

            // Reached when the first row had an empty stock code and no later stocked row set one;
            // the last row's values are used instead.
            if (string.IsNullOrEmpty(StockCode) && InfoSet)
            {
                StockCode = GotStockCode;
                Warehouse = GotWarehouse;
                Bin = GotBin;
                Lot = GotLot;
                Quantity = GotQtyOnHand;
                mvarMethod = PromotedMethod;
            }

            // Success means only that a stock code was found; Quantity may still be zero.
            if (string.IsNullOrEmpty(StockCode))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion

        #region Lot
        /// <summary>
        /// Same as the serial overload: no preferred warehouse, so the last stocked lot row wins.
        /// </summary>
        public static bool LookupLot(string CheckLot, bool OnHand)
        {
            return LookupLot(CheckLot, OnHand, string.Empty);
        }

        /// <summary>
        /// Returns true when some LotInfo row had a quantity on hand above zero. Rows without stock
        /// never set the results, so a lot with no stock anywhere returns false.
        /// </summary>
        public static bool LookupLot(string CheckLot, bool OnHand, string CheckWhse)
        {
            GlobalInfo.gblMessage.ShowMessage("Checking Lot Number");

            // Serial is cleared here because a lot lookup does not identify a serial.
            Lot = CheckLot;
            StockCode = string.Empty;
            Warehouse = string.Empty;
            Bin = string.Empty;
            Serial = string.Empty;
            Quantity = 0;
            mvarMethod = Method.Unknown;

            string GotStockCode = string.Empty;
            string GotWarehouse = string.Empty; ;
            string GotBin = string.Empty;
            string GotLot = CheckLot;
            decimal GotQtyOnHand = 0;
            // Stays Unknown, so a successful lot lookup leaves SerialMethod at Unknown.
            Method GotMethod = Method.Unknown;

            // Emptied for consistency with the serial lookup; the lot parsing below does not fill
            // it.
            Warehouses = new Dictionary<string, decimal>();

            // Create the XML based on the AskQueryClass "LotQuery" method
            gclsXML sendXML = AskQuery.LotQuery(Lot);

            // Send the XML to SYSPRO
            string Response = GlobalInfo.SYSPRO.Query("EDIQLT", sendXML.XMLString);

            GlobalInfo.gblMessage.HideMessage();

            // Check the Response from SYSPRO to see if the Web transaction worked
            if (Response.Length == 0)
            {
                // An empty reply means the query failed; the cleared results stay as they are.
                MessageBox.Show(GlobalInfo.SYSPRO.ErrorString,
                    "LotQuery", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return false;
            }

            XmlDocument xmlString = new XmlDocument();
            try
            {
                xmlString.Load(new System.IO.StringReader(Response));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message,
                   "LotQuery", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Walks the document's top-level nodes to LotQuery, then each LotInfo child, then its
            // StockCode and LotDetails.
            foreach (XmlNode xmlChildNode in xmlString)
            {
                if (xmlChildNode.Name == "LotQuery")
                {
                    foreach (XmlNode xmlLotInfo in xmlChildNode.ChildNodes)
                    {
                        if (xmlLotInfo.Name == "LotInfo")
                        {
                            // Only the quantity is reset per LotInfo; warehouse and bin keep the
                            // previous row's values when a row lacks them.
                            GotQtyOnHand = 0;
                            foreach (XmlNode xmlLotChildNode in xmlLotInfo.ChildNodes)
                            {
                                switch (xmlLotChildNode.Name)
                                {
                                    case "StockCode":
                                        GotStockCode = xmlLotChildNode.InnerText;
                                        break;
                                    // Within one LotDetails the last Warehouse, Bin and QtyOnHand
                                    // elements win.
                                    case "LotDetails":
                                        foreach (XmlNode xmlLotDetailNode in xmlLotChildNode.ChildNodes)
                                        {
                                            switch (xmlLotDetailNode.Name)
                                            {
                                                case "Warehouse":
                                                    GotWarehouse = xmlLotDetailNode.InnerText;
                                                    break;
                                                case "Bin":
                                                    GotBin = xmlLotDetailNode.InnerText;
                                                    break;
                                                case "QtyOnHand":
                                                    GotQtyOnHand = Convert.ToDecimal(xmlLotDetailNode.InnerText);
                                                    break;

                                            }
                                        }
                                        break;
                                }
                            }
                        }
                        // Example: rows W1 qty 2 and W2 qty 7 with CheckWhse "W1" stop at W1 with
                        // quantity 2; with no CheckWhse the result is W2 with 7.
                        if (GotQtyOnHand > 0)
                        {
                            StockCode = GotStockCode;
                            Warehouse = GotWarehouse;
                            Bin = GotBin;
                            // The reply is for the lot asked, so the lot stays the one looked up.
                            Lot = GotLot;
                            Quantity = GotQtyOnHand;
                            mvarMethod = GotMethod;

                            if (Warehouse == CheckWhse)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // Because results are set only for stocked rows, an empty stock code here means no row
            // had stock.
            if (string.IsNullOrEmpty(StockCode))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Performs the same lookup as LookupLot on the calling thread. Instead of returning a
        /// value, it runs isTrue on success or isFalse on failure before returning, so work after
        /// the lookup belongs in those callbacks.
        /// </summary>
        public static void LookupLotAsync(string CheckLot, bool OnHand, string CheckWhse, System.Action isTrue, System.Action isFalse)
        {
            GlobalInfo.gblMessage.ShowMessage("Checking Lot Number");

            Lot = CheckLot;
            StockCode = string.Empty;
            Warehouse = string.Empty;
            Bin = string.Empty;
            Serial = string.Empty;
            Quantity = 0;
            mvarMethod = Method.Unknown;

            string GotStockCode = string.Empty;
            string GotWarehouse = string.Empty; ;
            string GotBin = string.Empty;
            string GotLot = CheckLot;
            decimal GotQtyOnHand = 0;
            Method GotMethod = Method.Unknown;

            Warehouses = new Dictionary<string, decimal>();

            // Create the XML based on the AskQueryClass "LotQuery" method
            gclsXML sendXML = AskQuery.LotQuery(Lot);

            // Send the XML to SYSPRO
            string Response = GlobalInfo.SYSPRO.Query("EDIQLT", sendXML.XMLString);

            GlobalInfo.gblMessage.HideMessage();

            // Check the Response from SYSPRO 
            if (Response.Length == 0)
            {
                MessageBox.Show(GlobalInfo.SYSPRO.ErrorString,
                    "LotQuery", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                isFalse();
                return;
            }

            // The load error is captured so the failure callback runs outside the catch block.
            string LoadError = string.Empty;

            XmlDocument xmlString = new XmlDocument();
            try
            {
                xmlString.Load(new System.IO.StringReader(Response));
            }
            catch (Exception ex)
            {
                LoadError = ex.Message;
                MessageBox.Show(ex.Message,
                   "LotQuery", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            if (!string.IsNullOrEmpty(LoadError))
            {
                isFalse();
                return;
            }

            foreach (XmlNode xmlChildNode in xmlString)
            {
                if (xmlChildNode.Name == "LotQuery")
                {
                    foreach (XmlNode xmlLotInfo in xmlChildNode.ChildNodes)
                    {
                        if (xmlLotInfo.Name == "LotInfo")
                        {
                            GotQtyOnHand = 0;
                            foreach (XmlNode xmlLotChildNode in xmlLotInfo.ChildNodes)
                            {
                                switch (xmlLotChildNode.Name)
                                {
                                    case "StockCode":
                                        GotStockCode = xmlLotChildNode.InnerText;
                                        break;
                                    case "LotDetails":
                                        foreach (XmlNode xmlLotDetailNode in xmlLotChildNode.ChildNodes)
                                        {
                                            switch (xmlLotDetailNode.Name)
                                            {
                                                case "Warehouse":
                                                    GotWarehouse = xmlLotDetailNode.InnerText;
                                                    break;
                                                case "Bin":
                                                    GotBin = xmlLotDetailNode.InnerText;
                                                    break;
                                                case "QtyOnHand":
                                                    GotQtyOnHand = Convert.ToDecimal(xmlLotDetailNode.InnerText);
                                                    break;

                                            }
                                        }
                                        break;
                                }
                            }
                        }
                        // Same selection as LookupLot: later stocked rows win unless one matches
                        // CheckWhse.
                        if (GotQtyOnHand > 0)
                        {
                            StockCode = GotStockCode;
                            Warehouse = GotWarehouse;
                            Bin = GotBin;
                            Lot = GotLot;
                            Quantity = GotQtyOnHand;
                            mvarMethod = GotMethod;

                            if (Warehouse == CheckWhse)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // Success, as in LookupLot, means a stocked row supplied a stock code.
            if (!string.IsNullOrEmpty(StockCode))
            {
                isTrue();
            }
            else
            {
                isFalse();
            }
        }
        #endregion
    }
}
