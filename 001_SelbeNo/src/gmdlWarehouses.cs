/*
 * Loads the warehouse lookup table and the warehouse transfer table from SYSPRO over XML queries.
 * UpdateWarehouses runs the two loads in order and stops at the first failure. The warehouse list
 * comes back in one reply. Transfers are fetched in pages: UpdateTransferList loops over
 * RetrieveWTL, which sends the request and stores the reply, and ImportWTL, which parses it. The
 * static fields carry the page key, the end flag, the error text and the raw reply between these
 * calls. Each record is built in the shared lookup object's buffer with Clear, then field sets,
 * then Add.
 */
using System;
using System.Xml;

namespace SelbeNo
{
    static class gmdlWarehouses
    {
        /// <summary>
        /// The "Warehouses" update mark is set only when both the warehouse list and the transfer
        /// list load succeed.
        /// </summary>
        public static bool UpdateWarehouses()
        {
            if (!UpdateWarehouseList()) return false;
            if (!UpdateTransferList()) return false;
            GlobalInfo.Info.Updated("Warehouses");
            return true;
        }
        /// <summary>
        /// The request carries only the handheld element, so the whole list comes back in one
        /// reply.
        /// </summary>
        public static bool UpdateWarehouseList()
        {
            GlobalInfo.gblMessage.ShowMessage("Requesting Warehouses");

            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;
            gclsXML XML = new gclsXML();
            XML.Start();
            XML.AddHandheld();
            XML.Close();

            string XMLReturn = GlobalInfo.SYSPRO.Query("EDIQWL", XML.XMLString);
            if (string.IsNullOrEmpty(XMLReturn))
            {
                Window.mBoxCommError("Error Retrieving Warehouses");
                return false;
            }

            GlobalInfo.gblMessage.ShowMessage("Importing Warehouses");
            System.Xml.XmlDocument DataDoc = new System.Xml.XmlDocument();
            // With no resolver, the reply is parsed without fetching any external DTD or entity it
            // refers to.
            DataDoc.XmlResolver = null;
            try
            {
                DataDoc.Load(new System.IO.StringReader(XMLReturn));
            }
            catch (Exception ex)
            {
                GlobalInfo.gblMessage.HideMessage();
                Window.mBoxError("Error Retrieving Warehouses" + GlobalInfo.CrLf + ex.Message);
                return false;
            }

            // The error text stays set unless a top-level WarehouseListQuery node is found, so a
            // reply with any other root is reported as invalid.
            string ErrMsg = "Invalid Information Returned";
            XmlNode Node0 = null;
            if (DataDoc != null)
            {
                foreach (XmlNode Node01 in DataDoc.ChildNodes)
                {
                    Node0 = Node01;
                    if (Node0.Name == "WarehouseListQuery")
                    {
                        XmlElement ChildX = null;
                        ErrMsg = string.Empty;
                        // The existing table is emptied only once a valid reply root is found, so
                        // a rejected reply leaves the previous warehouses in place.
                        GlobalInfo.WhseLookup.ClearTable();
                        foreach (XmlElement ChildX1 in Node0.ChildNodes)
                        {
                            ChildX = ChildX1;
                            if (ChildX != null)
                            {
                                switch (ChildX.Name ?? "")
                                {
                                    case "Warehouse":
                                        AddOneCode(ChildX);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            GlobalInfo.gblMessage.HideMessage();
            if (!string.IsNullOrEmpty(ErrMsg))
            {
                Window.mBoxError(ErrMsg);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Clear resets the shared record buffer first, so a tag missing from this Warehouse
        /// element keeps its cleared value and does not carry over from the previous warehouse.
        /// Tags not listed below are ignored.
        /// </summary>
        private static void AddOneCode(XmlNode Code)
        {
            GlobalInfo.WhseLookup.Clear();
            XmlElement Child = null;
            foreach (XmlElement Child1 in Code)
            {
                Child = Child1;
                var tmpSwitchVar = Child.Name;
                switch (tmpSwitchVar ?? "")
                {
                    case "WarehouseCode":
                        GlobalInfo.WhseLookup.Warehouse = Child.InnerText;
                        break;
                    case "Description":
                        GlobalInfo.WhseLookup.Description = Child.InnerText;
                        break;
                    case "Bins":
                        GlobalInfo.WhseLookup.Bins = GlobalInfo.Info.CheckYes(Child.InnerText);
                        break;
                    case "WhForComp":
                        GlobalInfo.WhseLookup.CompWhse = Child.InnerText;
                        break;
                    case "Route":
                        GlobalInfo.WhseLookup.Route = Child.InnerText;
                        break;
                    case "FIFO":
                        GlobalInfo.WhseLookup.FIFO = GlobalInfo.Info.CheckYes(Child.InnerText);
                        break;
                }
            }
            GlobalInfo.WhseLookup.Add();
        }
        /// <summary>
        /// StayConnected stays on for every page request and is turned off after the loop. The
        /// table is emptied once before the loop, so each page adds to it. The result comes from
        /// ErrMsg as the last page left it.
        /// </summary>
        public static bool UpdateTransferList()
        {
            LoopCount = 0;
            StartAfter = string.Empty;
            AtEnd = false;
            GlobalInfo.SYSPRO.StayConnected = true;
            GlobalInfo.WhseTransfers.ClearTable();
            // The loop ends when a request fails, a reply cannot be parsed, or ImportWTL leaves
            // AtEnd true. ImportWTL sets AtEnd true on entry, so an exception it throws is shown
            // and the loop then checks AtEnd again.
            while (!AtEnd)
            {
                gmdlUtility.ResetIdleTimer();
                if (!RetrieveWTL())
                {
                    AtEnd = true;
                }
                else
                {
                    try
                    {
                        if (!ImportWTL())
                        {
                            AtEnd = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Window.mBox(ex.Message);
                    }
                }
            }

            GlobalInfo.gblMessage.HideMessage();
            GlobalInfo.SYSPRO.StayConnected = false;
            if (string.IsNullOrEmpty(ErrMsg))
                return true;
            Window.mBoxError(ErrMsg, "Error retrieving warehouse transfer list");
            return false;
        }
        /// <summary>
        /// This depends on StartAfter and LoopCount as UpdateTransferList set them. The reply is
        /// stored in XMLReturn for ImportWTL to read.
        /// </summary>
        public static bool RetrieveWTL()
        {
            // The count is taken before the increment, so it shows the rows already requested. For
            // example, the third call shows 2 × 1000 = 2000.
            GlobalInfo.gblMessage.ShowMessage("Requesting Warehouse Transfers", LoopCount * MaxRowsToReturn);
            LoopCount = LoopCount + 1;

            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Info.Company;
            var XML = new gclsXML();
            XML.Start();
            XML.AddHandheld();
            // StartAfter is empty on the first page and holds the previous page's LastKey after
            // that.
            XML.AddTag("StartAfter", StartAfter);
            XML.AddTag("MaxRowsToReturn", MaxRowsToReturn);
            XML.Close();
            XMLReturn = GlobalInfo.SYSPRO.Query("EDIQWT", XML.XMLString);
            if (string.IsNullOrEmpty(XMLReturn))
            {
                ErrMsg = "Error retrieving Warehouse Transfers" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Page size sent to the server. The other fields are state shared by one
        /// UpdateTransferList run.
        /// </summary>
        private static int MaxRowsToReturn = 1000;
        private static int LoopCount;
        private static string StartAfter;
        private static bool AtEnd;
        private static string ErrMsg;
        private static string XMLReturn;
        private static bool ImportWTL()
        {
            // AtEnd defaults to true, so a reply without an AtEnd element ends the paging.
            AtEnd = true;
            GlobalInfo.gblMessage.ShowMessage("Importing Warehouse Transfers");
            var DataDoc = new System.Xml.XmlDocument();
            DataDoc.XmlResolver = null;
            try
            {
                DataDoc.Load(new System.IO.StringReader(XMLReturn));
            }
            catch (Exception ex)
            {
                ErrMsg = "Error Retrieving Warehouse Transfers" + GlobalInfo.CrLf + ex.Message;
                return false;
            }

            // If no WarehouseTransferQuery root is found, ErrMsg keeps this text. AtEnd also stays
            // true, so the loop stops and UpdateTransferList reports the error.
            ErrMsg = "Invalid Information Returned";
            XmlNode Node0 = null;
            foreach (XmlNode Node01 in DataDoc.ChildNodes)
            {
                Node0 = Node01;
                if (Node0.Name == "WarehouseTransferQuery")
                {
                    XmlElement ChildX = null;
                    ErrMsg = string.Empty;
                    foreach (XmlElement ChildX1 in Node0.ChildNodes)
                    {
                        ChildX = ChildX1;
                        switch (ChildX.Name ?? "")
                        {
                            case "Transfer":
                                AddOneTransfer(ChildX);
                                break;
                            case "LastKey":
                                StartAfter = ChildX.InnerText.Trim();
                                break;
                            case "AtEnd":
                                // Only the exact text "Yes" counts as the end. Any other value
                                // keeps the loop fetching pages.
                                AtEnd = ChildX.InnerText == "Yes";
                                break;
                        }
                    }
                }
            }

            // StartAfter is still empty only if no page of this run has returned a LastKey.
            // Without this check, a reply that says more data remains but gives no key would make
            // the next request fetch the first page again.
            if (string.IsNullOrEmpty(StartAfter))
            {
                AtEnd = true;                        // fix to ensure end of transfer records read
            }
            return true;
        }
        /// <summary>
        /// Uses the same buffer pattern as AddOneCode. The two expense fields are set through
        /// SetExpenseFlag and the yes/no fields through CheckYes. Tags not listed below are
        /// ignored.
        /// </summary>
        private static void AddOneTransfer(XmlNode Code)
        {
            GlobalInfo.WhseTransfers.Clear();
            XmlElement Child = null;
            foreach (XmlElement Child1 in Code)
            {
                Child = Child1;
                switch (Child.Name ?? "")
                {
                    case "Warehouse1":
                        GlobalInfo.WhseTransfers.Warehouse1 = Child.InnerText;
                        break;
                    case "Warehouse2":
                        GlobalInfo.WhseTransfers.Warehouse2 = Child.InnerText;
                        break;
                    case "OneToTwo":
                        GlobalInfo.WhseTransfers.OneToTwo = GlobalInfo.Info.CheckYes(Child.InnerText);
                        break;
                    case "TwoToOne":
                        GlobalInfo.WhseTransfers.TwoToOne = GlobalInfo.Info.CheckYes(Child.InnerText);
                        break;
                    case "ExpenseOneToTwo":
                        GlobalInfo.WhseTransfers.ExpenseOneToTwo = GlobalInfo.WhseTransfers.SetExpenseFlag(Child.InnerText);
                        break;
                    case "ExpenseTwoToOne":
                        GlobalInfo.WhseTransfers.ExpenseTwoToOne = GlobalInfo.WhseTransfers.SetExpenseFlag(Child.InnerText);
                        break;
                    case "ImmediateOneToTwo":
                        GlobalInfo.WhseTransfers.ImmediateOneToTwo = GlobalInfo.Info.CheckYes(Child.InnerText);
                        break;
                    case "ImmediateTwoToOne":
                        GlobalInfo.WhseTransfers.ImmediateTwoToOne = GlobalInfo.Info.CheckYes(Child.InnerText);
                        break;
                    case "OutOneToTwo":
                        GlobalInfo.WhseTransfers.OutOneToTwo = GlobalInfo.Info.CheckYes(Child.InnerText);
                        break;
                    case "OutTwoToOne":
                        GlobalInfo.WhseTransfers.OutTwoToOne = GlobalInfo.Info.CheckYes(Child.InnerText);
                        break;
                    case "MsgOneToTwo":
                        GlobalInfo.WhseTransfers.MessageOneToTwo = Child.InnerText;
                        break;
                    case "MsgTwoToOne":
                        GlobalInfo.WhseTransfers.MessageTwoToOne = Child.InnerText;
                        break;
                }
            }
            GlobalInfo.WhseTransfers.Add();
        }
    }
}
