/*
 * Builds XML requests for pack and tare labels and verification records, posts them to the server
 * and reports the outcome to the operator. PrintLabel gathers the current pack or tare and its
 * detail lines into a LabelInfo document. It posts that document, retrying as long as the operator
 * asks. It then reads the Serial from the reply and hands it to LabelPrint, which posts a separate
 * print request. SaveVerification follows the same read-then-post path, but sends a parameter
 * document and a data document together. All of them depend on the current tare, pack, company and
 * station held in GlobalInfo.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data.SqlServerCe;
using System.Xml;

namespace SelbeNo {
    static class gmdlLabels {
        public enum eLabelError {
            Printing, PrintingError, PrintingOK
        }
        public enum eLabelType {
            eLabelPack, eLabelTare
        }
        /// <summary>
        /// Shared result of the last PrintLabel run: set to Printing on entry, and to PrintingOK or
        /// PrintingError before the method finishes.
        /// </summary>
        public static eLabelError LabelError = eLabelError.Printing;

        public static void PrintLabel(eLabelType which) {
            LabelError = eLabelError.Printing;

            string Label;
            if (which == eLabelType.eLabelPack) {
                Label = "Pack";
            } else {
                Label = "Tare";
            }
            GlobalInfo.gblMessage.ShowMessage("Saving " + Label + " label");
            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Status.Company;
            gclsXML xml = new gclsXML("LabelInfo");
            xml.AddEmployee();
            xml.AddTag("Station", GlobalInfo.Info.Station);
            xml.AddTag("Shipment", GlobalInfo.Status.ID);
            xml.AddTag("Order", GlobalInfo.Items.Extra);
            xml.AddTag("Tare", GlobalInfo.Options.CurrentTare);
            xml.AddTag("Pack", GlobalInfo.Options.CurrentPack);
            xml.AddTag("TareOrPack", Label);
            if (which == eLabelType.eLabelPack) {
                // Dimensions are optional; the tag is left out entirely when no dimension string
                // is stored for the pack.
                string Dimension = GlobalInfo.Options.GetDimensions(GlobalInfo.Options.CurrentPack);
                if (!string.IsNullOrEmpty(Dimension)) {
                    xml.AddTag("Dimensions", Dimension);
                }
                // The same three option names are read for both kinds, with different prefixes.
                // Pack labels use the current pack number and tare labels use the current tare
                // number, and they land in the same three tags, so the server sees one layout.
                AddLabelOption(xml, "Tracking", GlobalInfo.Options.CurrentPack, "Tracking");
                AddLabelOption(xml, "PackMark", GlobalInfo.Options.CurrentPack, "SSCC");
                AddLabelOption(xml, "PackCode", GlobalInfo.Options.CurrentPack, "Packaging");
            } else {
                AddLabelOption(xml, "PalletTracking", GlobalInfo.Options.CurrentTare, "Tracking");
                AddLabelOption(xml, "PalletMark", GlobalInfo.Options.CurrentTare, "SSCC");
                AddLabelOption(xml, "PalletCode", GlobalInfo.Options.CurrentTare, "Packaging");
            }
            // This request only saves the label and asks the server for a serial; printing happens
            // afterwards in LabelPrint.
            xml.AddTag("Print", "No");

            if (which == eLabelType.eLabelPack) {
                // The lookup starts the match set that the EOF and NextMatch loop below walks.
                // Item, Quantity and Lot are read only after each NextMatch.
                GlobalInfo.Details.LookUpPack(GlobalInfo.Options.CurrentPack);
            } else {
                GlobalInfo.Details.LookUpTare(GlobalInfo.Options.CurrentTare);
            }
            int Count = 0;
            // Count is tested before it is incremented, so at most 151 detail lines are written:
            // Count 150 still enters the loop and becomes 151.
            while (!GlobalInfo.Details.EOF() && Count <= 150) {
                Count = Count + 1;
                GlobalInfo.Details.NextMatch();
                GlobalInfo.Items.ReadItem(GlobalInfo.Details.Item);
                xml.AddLevel("ItemDetail");
                xml.AddTag("Item", GlobalInfo.Items.StockCode);
                xml.AddTag("Quantity", GlobalInfo.Details.Quantity);
                xml.AddTag("Order", GlobalInfo.Items.Extra);
                xml.AddTag("Line", GlobalInfo.Items.Line);
                xml.AddTag("Lot", GlobalInfo.Details.Lot);
                xml.EndLevel();
            }
            xml.Close();
            string strResult = "";
            int Count2 = 0;
            string strMsg = "Error saving " + Label + " label" + GlobalInfo.CrLf; ;
            // A first empty reply is retried silently. From the second attempt on, the counter is
            // shown in the message and each failure asks the operator. Yes loops again, and No
            // sets PrintingError to end the loop. Any non-empty reply ends it with PrintingOK.
            while (LabelError == eLabelError.Printing) {
                Count2 = Count2 + 1;
                if (Count2 > 1) {
                    GlobalInfo.gblMessage.Message = "Saving " + Label + " label (" + Convert.ToString(Count2) + ")";
                }
                strResult = GlobalInfo.SYSPRO.Post("EDISCK", xml.XMLString);
                if (string.IsNullOrEmpty(strResult)) {
                    if (Count2 > 1) {
                        if (MessageBoxF.Show(strMsg + GlobalInfo.SYSPRO.ErrorString + GlobalInfo.CrLf + "Try Again", "Label Printing", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No) {
                            LabelError = eLabelError.PrintingError;
                        }
                    }
                } else {
                    LabelError = eLabelError.PrintingOK;
                }
            }
            var xdom = new XmlDocument();
            // External resolution is switched off, so the reply is parsed as plain text and no
            // referenced DTDs or entities are fetched.
            xdom.XmlResolver = null;
            try {
                xdom.Load(new StringReader(strResult));
            } catch (Exception ex) {
                MessageBoxF.Show(strMsg + ex.Message + GlobalInfo.CrLf + "Try Again", "Label Printing", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                LabelError = eLabelError.PrintingError;
            }

            GlobalInfo.gblMessage.HideMessage();
            // The progress message is already hidden here, so a failed save returns without
            // further dialogs.
            if (LabelError == eLabelError.PrintingError) {
                return;
            }
            string strErrorHeading = "Error saving " + Label + " label" + GlobalInfo.CrLf;
            string strErrorBody = strErrorHeading + "Invalid information returned";
            string Serial = string.Empty;
            foreach (XmlNode child in xdom.ChildNodes) {
                XmlNode xnode = child;
                if (xnode.Name == "LabelInfo") {
                    foreach (XmlNode xchild in xnode.ChildNodes) {
                        if (xchild.Name == "Serial") {
                            Serial = xchild.InnerText;
                            // A serial that is blank or made only of zeros counts as no label. For
                            // example, "000000" trims to an empty string and produces "Unable to
                            // create label", while "000123" trims to "123" and is printed.
                            if (Serial.Trim().Trim('0').Length == 0) {
                                strErrorBody = strErrorHeading + "Unable to create label";
                                Serial = string.Empty;
                            } else {
                                LabelPrint(Serial, Label);
                            }
                        }
                    }
                }
            }
            // Serial stays empty if the reply has no LabelInfo/Serial node or the serial was all
            // zeros, and either case ends in one error box.
            if (string.IsNullOrEmpty(Serial)) {
                Window.mBoxError(strErrorBody);
            }
        }

        /// <summary>
        /// Reads the option keyed by name and by the tare or pack number as text, and adds the tag
        /// only when a value is stored.
        /// </summary>
        private static void AddLabelOption(gclsXML p, string Option, int TarePack, string Tag) {
            string OptionValue = GlobalInfo.Options.ReadOption(Option, TarePack.ToString());
            if (!string.IsNullOrEmpty(OptionValue)) {
                p.AddTag(Tag, OptionValue);
            }
        }
        /// <summary>
        /// Posts a print request for a serial that was already saved, aimed at this station's
        /// configured printer. An empty reply from the post is treated as failure and shows the
        /// server's error text.
        /// </summary>
        public static void LabelPrint(string Serial, string Label) {
            GlobalInfo.gblMessage.ShowMessage("Printing " + Label + " Label");
            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Status.Company;
            gclsXML p = new gclsXML("LabelPrint");
            p.AddTag("Serial", Serial);
            p.AddTag("PrinterCode", GlobalInfo.Info.Printer);
            p.AddHandheld();
            p.AddEmployee();
            p.Close();
            string strError = GlobalInfo.SYSPRO.Post("EDISCL", p.XMLString);
            GlobalInfo.gblMessage.HideMessage();
            if (string.IsNullOrEmpty(strError)) {
                Window.mBoxError("Error printing " + Label + " label" + GlobalInfo.CrLf + GlobalInfo.SYSPRO.ErrorString);
            }
        }

        /// <summary>
        /// Posts two documents in one call: a fixed parameter block asking for an update, and the
        /// data block with the pallet tracking ID, shipment base ID, split, sales order and one
        /// Item level per detail line. Unlike PrintLabel there is no line cap and no retry. An
        /// empty reply shows the generic post error.
        /// </summary>
        public static void SaveVerification(eLabelType which) {
            LabelError = eLabelError.Printing;
            string Label;
            if (which == eLabelType.eLabelPack) {
                Label = "Pack";
            } else {
                Label = "Tare";
            }
            GlobalInfo.gblMessage.ShowMessage("Saving " + Label + " information");
            GlobalInfo.SYSPRO.CompanyID = GlobalInfo.Status.Company;
            gclsXML p = new gclsXML("Verify");
            p.AddTag("System", "Verify");
            p.AddTag("Action", "Update");
            p.Close();
            gclsXML doc = new gclsXML("Verify");
            doc.AddEmployee();
            // The ID comes from the PalletTracking option of the current tare even when a pack is
            // being verified.
            doc.AddTag("ID", GlobalInfo.Options.ReadOption("PalletTracking", Convert.ToString(GlobalInfo.Options.CurrentTare)));
            doc.AddTag("Station", GlobalInfo.Info.Station);
            doc.AddTag("Shipment", GlobalInfo.Status.BaseID);
            doc.AddTag("Split", GlobalInfo.Options.Split);
            doc.AddTag("SalesOrder", GlobalInfo.Items.Extra);
            if (which == eLabelType.eLabelPack) {
                GlobalInfo.Details.LookUpPack(GlobalInfo.Options.CurrentPack);
            } else {
                GlobalInfo.Details.LookUpTare(GlobalInfo.Options.CurrentTare);
            }
            while (!GlobalInfo.Details.EOF()) {
                GlobalInfo.Details.NextMatch();
                GlobalInfo.Items.ReadItem(GlobalInfo.Details.Item);
                doc.AddLevel("Item");
                doc.AddTag("StockCode", GlobalInfo.Items.StockCode);
                doc.AddTag("Quantity", GlobalInfo.Details.Quantity);
                doc.EndLevel();
            }
            doc.Close();
            string strError = GlobalInfo.SYSPRO.Post("EDIGCV", p.XMLString, doc.XMLString);
            GlobalInfo.gblMessage.HideMessage();
            if (string.IsNullOrEmpty(strError)) {
                Window.mBoxPostError();
            }
        }
    }
}
