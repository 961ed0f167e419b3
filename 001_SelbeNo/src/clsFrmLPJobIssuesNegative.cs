/*
 * Posts a negative job issue for a license plate. The typed job and plate are checked, the plate
 * is looked up against its status rules, and the plate is issued back through an EDILPQ query
 * before its record is updated. PerformPost sets the order: it clears Post, runs PerformChecks,
 * then runs PerformActions with the registration check disabled and a trace ID set, restoring both
 * afterwards. AskQuery is shared with the plate lookup, so the data parsed while checking is what
 * the posting steps read. Settings read in frm_Load decide which fields exist and how strict the
 * lookup is.
 */
using System;
using System.Windows.Forms;

namespace SelbeNo
{
	public class clsFrmLPJobIssuesNegative : DirectForm
	{
        #region Variables

        /// <summary>
        /// LookupLP hands this instance to LP on first use, so the lookup's parsed LineDetails,
        /// StockCode, Warehouse and Bin feed PerformActions.
        /// </summary>
        AskQueryClass AskQuery;
        gclsLP LP;

        /// <summary>
        /// These flags are read once in frm_Load from the program's settings.
        /// </summary>
        bool bQty;
        bool bLPIssuedFlag;
        bool bLPJobMatch;

        #endregion
        #region Routines
        internal override void Clear()
        {
            Clear(true);
        }
        internal override void Clear(bool ClearAll)
        {
            base.Clear(ClearAll);
            tbJob.Clear();
            tbLP.Clear();
            cChain.SetFirstFocus();
        }
        #endregion
        #region Events
        bool PerformChecks()
        {
            // Each check stops at the first failure; the job is copied into AskQuery only after
            // the plate lookup succeeds, ahead of the query built in PerformActions.
            if (!gmdlChecks.CheckJob(tbJob)) return false;
            if (!gmdlChecks.CheckLP(tbLP)) return false;
            if (!LookupLP(tbLP.Text)) return false;
            AskQuery.Job = tbJob.Text;
            // Quantity is only checked when frm_Load created its field.
            if (bQty && !gmdlChecks.CheckQty(tbQuantity)) return false;
            return true;
        }
        bool PerformActions()
        {
            gclsXML xml = null;
            xml = AskQuery.LPQuery(tbLP.Text, "NegativeJobIssue");

            string R1 = GlobalInfo.SYSPRO.Query("EDILPQ", xml.XMLString);

            System.Xml.XmlDocument XmlDoc = new System.Xml.XmlDocument();
            // With no resolver set, external entities or DTDs named in the reply are not fetched.
            XmlDoc.XmlResolver = null;
            try
            {
                // A reply that fails to parse leaves XmlDoc empty, so no ErrorDescription is found
                // and the raw reply still goes to PerformJobIssue.
                XmlDoc.Load(new System.IO.StringReader(R1));
            }
            catch (Exception)
            {
                //Ignore
            }
            System.Xml.XmlNodeList Desc = XmlDoc.GetElementsByTagName("ErrorDescription");
            if (Desc.Count > 0)
            {
                // Only the first error description is shown, and focus returns to the job field.
                Window.mBoxError(Desc.Item(0).InnerXml);
                cChain.ForceFocus(tbJob);
                return false;
            }

            Post.PerformJobIssue(R1);
            if (Window.mBoxPostError())
                return false;

            GlobalInfo.gblMessage.ShowMessage("Updating License Plate");
            Post.Action = "NegativeIssue";
            // Example: a single-line plate holding 10 with Post.Quantity 4 takes this branch and
            // adds a detail, with the old plate as parent and Merge set. A quantity of 0, a
            // quantity of exactly 10, or a plate with several lines instead updates the master
            // with its lot cleared.
            if (AskQuery.LineDetails.Count == 1 && Post.Quantity > 0 && Post.Quantity != AskQuery.LineDetails[0].Quantity)
            {
                Post.ParentPlate = Post.Plate;
                Post.Plate = string.Empty;
                Post.StockCode = AskQuery.StockCode;
                Post.Warehouse = AskQuery.Warehouse;
                Post.Bin = AskQuery.Bin;
                Post.Lot = AskQuery.LineDetails[0].Lot;
                Post.Serial = AskQuery.LineDetails[0].Serial;
                Post.AddExtraParameters("Merge", "Yes");
                Post.PerformLPDetail();
            }
            else
            {
                Post.AddExtraXMLIn("Clear", "Lot");
                Post.PerformLPMaster();
            }
            if (Window.mBoxPostError())
                return false;
            return true;
        }
        public override bool PerformPost()
        {
            Post.Clear();
            if (!PerformChecks())
                return false;
            GlobalInfo.SYSPRO.DisableRegistrationCheck();
            GlobalInfo.SYSPRO.SetTraceID();
            // The trace ID and the registration check are restored, and the progress message is
            // hidden, whatever PerformActions returns.
            bool Ret = PerformActions();
            GlobalInfo.SYSPRO.ClearTraceID();
            GlobalInfo.SYSPRO.EnableRegistrationCheck();
            GlobalInfo.gblMessage.HideMessage();
            if (Ret == false)
            {
                cChain.ForceFocus(tbJob);
                return false;
            }
            // Passes false to base.Clear on success; the job and plate fields are emptied either
            // way.
            Clear(false);
            return true;
        }
        #endregion

        public clsFrmLPJobIssuesNegative()
            : base(gclsInfo.eProgram.eLPJobIssuesNegative)
        {
            AskQuery = new AskQueryClass();
            LP = new gclsLP();
            // The Load handler is attached before Start.
            Load += frm_Load;
            Start("LPJobIssuessNegative", "LP Negative Job Issues");
        }

        private void frm_Load(object sender, System.EventArgs e)
        {
            if (!StartLoad()) return;

            // bQty decides whether the quantity field is created below.
            bQty = GlobalInfo.Info.IsValue("Operator", "Quantity", string.Empty, EProgram);
            bLPIssuedFlag = GlobalInfo.Info.IsYes("LPIssuedOnly", EProgram);
            bLPJobMatch = GlobalInfo.Info.IsYes("LPJobMatch", EProgram);
            tbJob = cChain.CreateTB(eFieldType.Job, "Job", "Job");
            tbLP = cChain.CreateTB(eFieldType.Plate);
            if (bQty) tbQuantity = cChain.CreateQty();

            bf = cChain.CreateTB(eFieldType.Reference);
            tbNote = cChain.CreateTB(eFieldType.Notation);
            EndLoad();

            frm_Activated(sender, e);
        }

        bool LookupLP(string Plate)
        {
            GlobalInfo.gblMessage.ShowMessage(LP.ShowMesssage(Plate));
            if (LP.AskQuery == null)
                LP.AskQuery = AskQuery;

            // With LPIssuedOnly set, the plate must have status J; otherwise it must be active,
            // with status J also accepted.
            if (bLPIssuedFlag)
            {
                LP.CheckActive = false;
                LP.IssuedToJobOK = false;
                LP.CheckIssued = true;
            }
            else
            {
                LP.CheckActive = true;
                LP.IssuedToJobOK = true;
                LP.CheckIssued = false;
            }
            LP.CheckStock = true;
            LP.CheckStockTake = true;
            // Child plates are allowed, and the warehouse is checked.
            LP.CheckTopPlate = false;
            LP.CheckWarehouse = true;
            if (bLPJobMatch)
            {
                // With LPJobMatch off, LP.Job stays empty, which makes gclsLP skip its job
                // comparison.
                LP.Job = Post.Job;
            }

            bool Found = LP.LookupLP(Plate);
            GlobalInfo.gblMessage.HideMessage();
            if (!Found)
            {
                // The error box is titled with the formatted plate.
                Window.mBoxError(LP.ErrorMessage, LP.ErrorHeader(Plate));
                return false;
            }

            return true;
        }

	}
}
