/*
 * Drives a form that issues license plate stock to a job. PerformChecks checks the job and the
 * plate and, when a quantity field is configured, checks the quantity against a single-line plate.
 * PerformActions sends a plate query, stops on any ErrorDescription in the reply, and passes the
 * raw reply to the job issue post. It then either splits the plate, for a partial quantity, or
 * updates the plate master.
 */
using System;
using SelbeNo;
namespace SelbeNo
{
    public class clsFrmLPJobIssues : DirectForm
    {
        private AskQueryClass AskQuery;
        private gclsLP LP;
        /// <summary>
        /// True when the Operator setting has the value "Quantity"; only then is the quantity field
        /// created and checked.
        /// </summary>
        private bool bQty;
        /// <summary>
        /// Read from the OverIssue setting and starts as "No". Only "Issue" lets the
        /// over-allocation warning, error 300092, be overridden.
        /// </summary>
        private string sOverIssue;
        private bool bAskOverIssue;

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

        private bool PerformChecks()
        {
            cChain.Notice = string.Empty;
            if (!gmdlChecks.CheckJob(tbJob))
            {
                return false;
            }
            if (!gmdlChecks.CheckLP(tbLP))
            {
                return false;
            }
            // LP Check
            if (!LookupLP(tbLP.Text))
            {
                return false;
            }
            AskQuery.Job = tbJob.Text;
            // A positive quantity is accepted only on a plate with one line, and it must not
            // exceed that line's quantity. For example, on a line holding 10, 12 is rejected and 4
            // is accepted. A quantity of zero skips these limits.
            if (bQty)
            {
                if (!gmdlChecks.CheckQty(tbQuantity, true))
                {
                    return false;
                }
                else if (Post.Quantity > 0M)
                {
                    if (AskQuery.LineDetails.Count > 1)
                    {
                        Window.mBoxError("Quantity not allowed on multiple item LP\'s");
                        return false;
                    }
                    else if (Post.Quantity > AskQuery.LineDetails[0].Quantity)
                    {
                        Window.mBoxError("Issue quantity can not be greater then LP quantity");
                        return false;
                    }
                }
            }
            return true;
        }

        private bool PerformActions()
        {
            gclsXML XML = null;
            XML = AskQuery.LPQuery(tbLP.Text, "JobIssue");
            string sCallResult;
            sCallResult = GlobalInfo.SYSPRO.Query("EDILPQ", XML.XMLString);
            // With no resolver, external entities are not fetched. If LoadXml fails, the document
            // stays empty, no ErrorDescription is found and posting continues.
            System.Xml.XmlDocument ErrorXML = new System.Xml.XmlDocument();
            ErrorXML.XmlResolver = null;
            try
            {
                ErrorXML.LoadXml(sCallResult);
            }
            catch
            {
            }

            System.Xml.XmlNodeList XMLW = ErrorXML.GetElementsByTagName("ErrorDescription");
            if (XMLW.Count > 0)
            {
                Window.mBoxError(XMLW.Item(0).InnerXml);
                return false;
            }
            // The first post uses the raw query reply.
            Post.PerformJobIssue(sCallResult);
            gmdlChecks.ePostWarning Limited;
            if (Post.ErrorsOrWarning)
            {
                gmdlUtility.WriteDebug("cslFrmLPJobIssue.PerformPost", "Errors Or Warning");
                // Warnings block the post by default. Only error 300092 with OverIssue set to
                // "Issue" switches to override, and when AskOverIssue is on, the operator
                // answering No switches it back.
                Limited = gmdlChecks.ePostWarning.NoOverride;
                // Special checks for "QtyToIssue is greater than outstanding allocation"
                if (Post.ErrorExists(300092) && sOverIssue == "Issue")
                {
                    Limited = gmdlChecks.ePostWarning.Override;
                    if (bAskOverIssue == true)
                    {
                        if (System.Windows.Forms.MessageBoxF.Show("Quantity to issue is greater then oustanding allocation - Continue with issue?", "Warning", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                        {
                            Limited = gmdlChecks.ePostWarning.NoOverride;
                        }
                    }
                }
                // Special check that allocations are setup correctly
                if (Limited != gmdlChecks.ePostWarning.NoOverride)
                {
                    if (!CheckAllocations())
                    {
                    }
                    else
                    {
                        // Posts again, ignoring warnings, only when override was chosen;
                        // CheckAllocations returns true, so this second post always runs in that
                        // case.
                        Post.ForceIgnoreWarnings = (Limited == gmdlChecks.ePostWarning.Override);
                        Post.PerformJobIssue(sCallResult);
                    }
                }
            }
            // Errors from the last post attempt stop the method here, before the plate is changed.
            if (Window.mBoxPostError())
            {
                return false;
            }
            GlobalInfo.gblMessage.ShowMessage("Updating License Plate");
            Post.Action = "Issue";
            // Splits the plate when it has one line and the positive quantity differs from that
            // line's quantity. For example, issuing 4 from a line of 10 takes the split path,
            // while issuing 10 or 0 updates the plate master.
            if (AskQuery.LineDetails.Count == 1 & Post.Quantity > 0M & Post.Quantity != AskQuery.LineDetails[0].Quantity)
            {
                // Split LP
                Post.ParentPlate = Post.Plate;
                // The scanned plate becomes the parent and Plate is cleared, so the plate detail
                // update receives the line's stock, location, lot and serial under a new plate.
                Post.Plate = string.Empty;
                Post.StockCode = AskQuery.StockCode;
                Post.Warehouse = AskQuery.Warehouse;
                Post.Bin = AskQuery.Bin;
                Post.Lot = AskQuery.LineDetails[0].Lot;
                Post.Serial = AskQuery.LineDetails[0].Serial;
                Post.PerformLPDetail();
            }
            else
            {
                Post.PerformLPMaster();
            }
            if (Window.mBoxPostError())
            {
                return false;
            }
            return true;
        }

        public override bool PerformPost()
        {
            Post.Clear();
            if (!PerformChecks())
            {
                return false;
            }
            GlobalInfo.SYSPRO.DisableRegistrationCheck();
            GlobalInfo.SYSPRO.SetTraceID();
            var actionResult = PerformActions();
            GlobalInfo.SYSPRO.ClearTraceID();
            GlobalInfo.SYSPRO.EnableRegistrationCheck();
            GlobalInfo.gblMessage.HideMessage();
            if (!actionResult)
            {
                // After a failure, focus returns to the job field so the operator can start the
                // entry again.
                cChain.ForceFocus(tbJob);
                return false;
            }
            Clear(false);
            return true;
        }

        private bool CheckAllocations()
        {
            return true;
        }

        public clsFrmLPJobIssues()
            : base(gclsInfo.eProgram.eLPJobIssues)
        {
            AskQuery = new AskQueryClass();
            LP = new gclsLP();
            sOverIssue = "No";
            this.Load += this.frm_Load;

            Start("LPJobIssues", "LP Job Issues");
        }

        private void frm_Load(object sender, System.EventArgs e)
        {
            // Check files are installed correctly
            if (!StartLoad())
            {
                return;
            }

            // Setup Controls
            bQty = GlobalInfo.Info.IsValue("Operator", "Quantity", string.Empty, EProgram);
            sOverIssue = GlobalInfo.Info.FindInfoString("OverIssue", string.Empty, EProgram);
            bAskOverIssue = GlobalInfo.Info.IsYes("AskOverIssue", string.Empty, EProgram);
            // -------------
            // Rows        |
            // -------------
            tbJob = cChain.CreateTB(eFieldType.Job, "Job", "Job");
            tbLP = cChain.CreateTB(eFieldType.Plate);
            if (bQty)
            {
                tbQuantity = cChain.CreateQty();
            }

            bf = cChain.CreateTB(eFieldType.Reference);
            tbNote = cChain.CreateTB(eFieldType.Notation);

            // Must be last
            EndLoad();
            frm_Activated(sender, e);
        }

        /// <summary>
        /// Same lookup and check flags as the adjustment form, plus one extra rule: a single-line
        /// plate with a zero quantity is rejected. Plates with several lines are not checked for
        /// quantity here.
        /// </summary>
        private bool LookupLP(string Plate)
        {
            GlobalInfo.gblMessage.ShowMessage(LP.ShowMesssage(Plate));
            if (LP.AskQuery == null)
            {
                LP.AskQuery = AskQuery;
            }
            LP.CheckActive = true;
            LP.CheckStock = true;
            LP.CheckStockTake = true;
            LP.CheckTopPlate = false;
            LP.CheckWarehouse = true;
            bool result = LP.LookupLP(Plate);
            GlobalInfo.gblMessage.HideMessage();
            if (!result)
            {
                Window.mBoxError(LP.ErrorMessage, LP.ErrorHeader(Plate));
                return false;
            }

            // LP Quantity
            if (AskQuery.LineDetails.Count == 1)
            {
                if (AskQuery.LineDetails[0].Quantity == 0M)
                {
                    Window.mBoxError("No quantity available on LP to issue", LP.ErrorHeader(Plate));
                    return false;
                }
            }
            return true;
        }
    }
}
