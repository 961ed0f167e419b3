/*
 * Implements the Verify mode of the scanning program. A scanned ID is checked against the server,
 * the expected items for that ID are loaded, and the quantities keyed against them are posted
 * back. Validate must run first: it rejects IDs already loaded, runs the verify query, and asks
 * for confirmation before re-verifying a pallet that is not in the Saved state. It then keeps the
 * XmlDocument that ParseXML holds. RetrieveAndLoad reads that kept document into GlobalInfo.Items
 * as expected quantities. Settings and RetrieveNew set the shared GlobalInfo flags for this mode,
 * and AlternatePost builds the header XML and the item XML and posts them as one transaction.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using System.Windows.Forms;

namespace SelbeNo {
    public class Verify:IIndividualSystem {
        AskQueryClass AskQuery = new AskQueryClass();
        /// <summary>
        /// Null until Validate succeeds; Validate nulls it again before each query so a failed
        /// check never leaves the previous ID's items to be loaded.
        /// </summary>
        private XmlDocument LastQueryXML;

        #region Methods
        public void Settings() {
            GlobalInfo.gblSystemNameLocal = "Verify";
            GlobalInfo.gblName = "Verify";
            GlobalInfo.gblSystem = "Verify";
            GlobalInfo.gblNewInfo = "Verify";
            GlobalInfo.gblMsg = "Verify";
            GlobalInfo.gblInfoName = "Verify";

            GlobalInfo.gblCheckComplete = true;
            GlobalInfo.gblDirection = GlobalInfo.Direction.Adding;

            // Columns and sort are reset so a layout left by another mode does not carry over.
            GlobalInfo.Items.ResetColumns();
            GlobalInfo.Items.ResetSort();

            GlobalInfo.Items.AllowNew = true;
        }
        public bool RetrieveNew() {
            return RetrieveNew(null);
        }
        public bool RetrieveNew(List<string> cNew) {
            // If Create fails, false is returned before any option below is changed.
            if (!Retrieved.Create(cNew, "ID Code")) return false;

            // Verify captures counts only: no lot, serial or bin capture and no stock check.
            // Quantity is asked on a stock-code scan but taken from the table on a UPC scan,
            // counts over the expected amount are allowed, and input is saved automatically.
            GlobalInfo.Options.LotCapture = clsOptions.eLots.No;
            GlobalInfo.Options.SerialCapture = clsOptions.eSerials.No;
            GlobalInfo.Options.BinCapture = clsOptions.eCapture.DoNotAsk;
            GlobalInfo.Options.StockCheck = false;
            GlobalInfo.Options.QtyOnStockScan = clsOptions.eQtyOptions.QtyAsk;
            GlobalInfo.Options.QtyOnUPCScan = clsOptions.eQtyOptions.QtyFromTable;
            GlobalInfo.Options.AutoQtyButton = true;
            GlobalInfo.Options.Overage = gclsInfo.eOverage.eOverageAllowed;

            GlobalInfo.Info.InputAutoSave = true;


            return true;
        }
        public bool RetrieveAndLoad(string XMLFile) {
            return RetrieveAndLoad(XMLFile, false);
        }
        public bool RetrieveAndLoad(string XMLFile, bool Update) {
            bool bRetreived = false;
            // Without a document kept by Validate nothing is loaded.
            if (LastQueryXML == null) return bRetreived;

            XmlNode ChildNode = null;
            // Walks the document's top-level nodes looking for VerifyQuery; elements inside it
            // other than Item are ignored.
            foreach (XmlNode cNode in LastQueryXML) {
                ChildNode = cNode;

                if (ChildNode.Name == "VerifyQuery") {
                    XmlElement Child = null;
                    foreach (XmlElement cChild in ChildNode.ChildNodes) {
                        Child = cChild;
                        switch (Child.Name) {
                            case "Item":
                                // Each Item starts from a cleared record tagged with the current
                                // status ID before its fields are set and AddNew stores it.
                                GlobalInfo.Items.Clear();

                                GlobalInfo.Items.ID = GlobalInfo.Status.ID;
                                XmlElement Item = null;
                                foreach (XmlElement cItem in Child.ChildNodes) {
                                    Item = cItem;
                                    switch (Item.Name) {
                                        case "StockCode":
                                            GlobalInfo.Items.StockCode = Item.InnerText;
                                            break;
                                        case "Quantity":
                                            // The invariant culture reads the server's "12.5" as
                                            // 12.5 even on a device whose culture uses a comma as
                                            // the decimal separator.
                                            GlobalInfo.Items.Expected = System.Convert.ToDecimal(Item.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                                            break;
                                    }
                                }
                                GlobalInfo.Items.AddNew();
                                break;
                        }
                    }
                }
            }

            return false;
        }
        public bool Validate(ref string Item) {
            // An ID already found in Status is refused before any server call is made.
            if (GlobalInfo.Status.FindByExtra(Item)) {
                MessageBox.Show("ID already loaded");
                return false;
            }
            GlobalInfo.gblMessage.ShowMessage("Checking ID");
            LastQueryXML = null;

            // ParseVerifyQuery reports its failure text in ParseError, which is shown below.
            bool bResult = AskQuery.ParseVerifyQuery(Item);
            GlobalInfo.gblMessage.HideMessage();
            if (!bResult) {
                Window.mBoxError(AskQuery.ParseError);
                return false;
            }

            // A status other than "Saved" means the pallet was verified before; the second button
            // (No) is the default, so pressing Enter cancels.
            if (AskQuery.Status != "Saved") {
                if (MessageBoxF.Show("Pallet already verified - Verify again?", "Pallet verify", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No) {
                    return false;
                }
            }

            // Read from ParseXML right after the query, before anything else reloads that shared
            // static document.
            LastQueryXML = ParseXML.xmlDoc;

            return true;
        }
        public bool Check(ref string Item, bool Clear) {
            return true;
        }
        /// <summary>
        /// Two documents are sent: the parameters (employee, system, action, label code) and the
        /// data, which holds the ID and one Item per keyed detail row.
        /// </summary>
        public bool AlternatePost() {
            GlobalInfo.gblMessage.ShowMessage("Posting...");
            //Post VERIFY system
            gclsXML xHeader = new gclsXML("Verify");
            xHeader.AddTag("Employee", GlobalInfo.Info.Employee);

            if (GlobalInfo.Info.IsValue("Verify", "Tables", string.Empty, gclsInfo.eProgram.eVerify)) {
                xHeader.AddTag("System", "Verify");
            } else {
                xHeader.AddTag("System", "Shipping");
            }

            xHeader.AddTag("Action", "Verify");
            xHeader.AddTag("LabelCode", GlobalInfo.Info.FindInfoString("Label", string.Empty, gclsInfo.eProgram.eVerify));
            // Close finishes the document; XMLString is read only after that.
            xHeader.Close();
            string XMLParameters = xHeader.XMLString;


            xHeader = new gclsXML("Verify", true);
            xHeader.AddTag("ID", GlobalInfo.Status.Extra);
            xHeader.AddTag("Employee", GlobalInfo.Info.Employee);

            //Post all keyed info
            GlobalInfo.Details.LookUp();
            // The lookup is opened before the loop and closed after it. NextMatch advances to each
            // detail row, and ReadItem loads that row's item so the stock code can come from
            // Items.
            while (!GlobalInfo.Details.EOF()) {
                GlobalInfo.Details.NextMatch();
                GlobalInfo.Items.ReadItem(GlobalInfo.Details.Item);

                xHeader.AddLevel("Item");
                xHeader.AddTag("StockCode", GlobalInfo.Items.StockCode); 
                xHeader.AddTag("Lot", GlobalInfo.Details.Lot);
                xHeader.AddTag("Serial", GlobalInfo.Details.Serial);
                xHeader.AddTag("Quantity", GlobalInfo.Details.Quantity);
                xHeader.EndLevel();
            }
            GlobalInfo.Details.CloseLookup();

            xHeader.Close();

            // Both strings go to business object EDIGCV, and the status is then set to posted.
            GlobalInfo.SYSPRO.Post("EDIGCV", XMLParameters, xHeader.XMLString);

            GlobalInfo.gblMessage.HideMessage();
            GlobalInfo.Status.UpdateState = clsStatus.eState.eStatePosted;
            return true;
        }
        public eFieldType EntryType() {
            return EntryType(eEntryType.Unknown);
        }
        /// <summary>
        /// Every entry is treated as Other, whatever type is passed.
        /// </summary>
        public eFieldType EntryType(eEntryType NewEntryType) {
            return eFieldType.Other;
        }
        #endregion

        #region Properties
        public bool Update { get; set; }
        #endregion
    }
}
