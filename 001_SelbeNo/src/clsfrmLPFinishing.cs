/*
 * Posts finishing labels for a mill roll. The operator enters stock code, mill roll, sales order,
 * employee and machine, plus either a reject code or a chart, EBCU and starting number.
 * PerformPost validates these fields in order and checks that the roll is in warehouse FI. It also
 * checks that the sales order is open, has one matching stock line and has no completed job, then
 * sends the labels through Post.PerformEDISCL. Direct codes from the control chain reach
 * CheckCode, which routes each one into its extra field, and validating the reject box runs
 * UpdateReject to show that code's description. After a good post only focus moves, so the entries
 * carry over and Start at advances to the next label number.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace SelbeNo
{
    public class clsfrmLPFinishing : DirectForm
    {
        /// <summary>
        /// One query object serves both the sales order and the job lookups, so Status holds
        /// whichever was parsed last.
        /// </summary>
        AskQueryClass AskQuery = new AskQueryClass();

        /// <summary>
        /// CheckCode empties this and derives its Collect result from its length.
        /// </summary>
        string sLastCode;
        myControls.myTextbox tbPerSet;
        myControls.myTextbox tbStart;
        Label lblReject;
        /// <summary>
        /// Holds the reject code last looked up, so UpdateReject only queries when the reject text
        /// changes; a full Clear empties it so the same code is looked up again on a fresh screen.
        /// </summary>
        string lastReject = string.Empty;

        internal override void Clear()
        {
            Clear(true);
        }
        /// <summary>
        /// With ClearAll false, every entry is kept and only the post button gets focus, so the
        /// next post reuses the values and the advanced Start at number. A full clear empties the
        /// fields and restores Per Set 2 and Rolls 1.
        /// </summary>
        internal override void Clear(bool ClearAll)
        {
            if (!ClearAll)
            {
                cChain.PostButton.Focus();
                return;
            }

            base.Clear(ClearAll);
            tbExtra1.Clear();
            tbExtra2.Clear();
            tbExtra3.Clear();
            lblReject.Text = string.Empty;
            lastReject = string.Empty;
            tbExtra4.Clear();
            tbExtra5.Clear();
            be.Clear();
            tbSerial.Clear();
            tbSO.Clear();
            tbQuantity.Clear();
            tbStart.Clear();
            tbPerSet.Text = "2";
            tbQuantity.Text = "1";
        }
        /// <summary>
        /// Each check shows a message and returns false at the first failure; true comes back only
        /// once PerformEDISCL leaves no error message.
        /// </summary>
        public override bool PerformPost()
        {
            if (be.Text.Trim().Length == 0)
            {
                Window.mBoxError("Stock Code Required");
                return false;
            }
            if (tbSerial.Text.Trim().Length == 0)
            {
                Window.mBoxError("Mill Roll ID Required");
                return false;
            }
            if (tbSO.Text.Trim().Length == 0)
            {
                Window.mBoxError("Sales Order Required");
                return false;
            }
            if (tbExtra2.Text.Trim().Length == 0)
            {
                Window.mBoxError("Employee # Required");
                return false;
            }
            if (tbExtra5.Text.Trim().Length == 0)
            {
                Window.mBoxError("Machine Required");
                return false;
            }

            // A reject code (tested untrimmed) makes chart, EBCU and starting number optional, and
            // the label sequence then starts at 1 instead.
            if (tbExtra3.Text.Length == 0)
            {
                if (tbExtra4.Text.Trim().Length == 0)
                {
                    Window.mBoxError("Chart Required");
                    return false;
                }
                if (tbExtra1.Text.Trim().Length == 0)
                {
                    Window.mBoxError("EBCU Required");
                    return false;
                }
                if (tbStart.Text.Trim().Length == 0)
                {
                    Window.mBoxError("Starting number Required");
                    return false;
                }
                // Validating the number here lets the Convert.ToInt32 calls below run only on text
                // that parses.
                if (!GlobalInfo.TryParseInt32(tbStart.Text.Trim()))
                {
                    Window.mBoxError("Invalid Starting number");
                    return false;
                }
            }

            if (tbPerSet.Text.Trim().Length == 0)
            {
                Window.mBoxError("Per Set Quantity Required");
                return false;
            }
            if (!GlobalInfo.TryParseInt32(tbPerSet.Text.Trim()))
            {
                Window.mBoxError("Invalid Per Set Quantity");
                return false;
            }

            // Post is emptied before the label settings are filled; the LabelCount of 1 is
            // replaced by the per set quantity once all checks pass.
            Post.Clear();
            Post.LabelCode = "FINISH";
            Post.LabelType = "STOCK CODE";
            Post.LabelCount = 1;

            if (!gmdlChecks.CheckStk(be))
            {
                return false;
            }

            if (!gmdlChecks.CheckSerial(tbSerial))
            {
                return false;
            }

            // The roll must be found by LookupSerial for "FI" and must then report warehouse "FI";
            // a roll found elsewhere gets its own message.
            if (!Scan.LookupSerial(tbSerial.Text, false, "FI"))
            {
                tbSerial.Focus();
                Window.mBoxError("Unable to validate Mill Roll : " + tbSerial.Text);
                return false;
            }
            if (Scan.Warehouse != "FI")
            {
                tbSerial.Focus();
                Window.mBoxError("Mill Roll not in finishing warehouse!");
                return false;
            }


            if (!gmdlChecks.CheckSO(tbSO))
            {
                return false;
            }


            if (!AskQuery.ParseSOQuery(tbSO.Text))
            {
                Window.mBoxError("Unable to query sales order");
                return false;
            }

            // The status text must occur inside "123S", so single statuses 1, 2, 3 or S pass and
            // anything else stops the post.
            if ("123S".IndexOf(AskQuery.Status) == -1)
            {
                Window.mBoxError("Sales order not open");
                return false;
            }

            // Only a single-line order can be matched; the comparison below is exact and
            // case-sensitive against the untrimmed stock code.
            if (AskQuery.LineDetails.Count != 1)
            {
                Window.mBoxError("Sales order has an invalid number of stock code lines");
                return false;
            }

            if (AskQuery.LineDetails[0].StockCode != be.Text)
            {
                Window.mBoxError("Sales order stock code does not match entered stock code");
                return false;
            }

            // The job number comes from the order's JOB001 field, and a blank field skips the job
            // check. Parsing the job replaces AskQuery.Status, so the "Y" test reads the job's
            // status.
            string sJob = AskQuery.CFFString("JOB001");
            if (sJob.Length > 0)
            {
                if (!AskQuery.ParseJobQuery(sJob))
                {
                    Window.mBoxError("Unable to query job");
                    return false;
                }
                if (AskQuery.Status == "Y")
                {
                    Window.mBoxError("Job is complete");
                    return false;
                }
            }

            if (!gmdlChecks.CheckQty(tbQuantity))
            {
                return false;
            }

            // Example: Per Set 2, Rolls 3 and Start at 100 give 3 sets of 2 labels with the
            // sequence starting at 100.
            Post.LabelCount = System.Convert.ToInt32(tbPerSet.Text);
            Post.LabelSets = System.Convert.ToInt32(tbQuantity.Text);
            if (tbExtra3.Text.Length == 0)
            {
                Post.LabelSequence = System.Convert.ToInt32(tbStart.Text);
            }
            else
            {
                Post.LabelSequence = 1;
            }

            // Each ExtraN value goes with a NameN entry giving its label. The reject code is sent
            // even when empty.
            Post.AddExtra("Extra1", tbExtra1.Text);
            Post.AddExtra("Name1", "EBCU");
            Post.AddExtra("Extra2", tbExtra2.Text);
            Post.AddExtra("Name2", "OPERATOR");
            Post.AddExtra("Extra3", tbExtra3.Text);
            Post.AddExtra("Name3", "REJECTCODE");
            Post.AddExtra("Extra4", tbExtra4.Text);
            Post.AddExtra("Name4", "CHART");
            Post.AddExtra("Extra5", tbExtra5.Text);
            Post.AddExtra("Name5", "MACHINE");
            Post.AddExtra("SerialCheck", "No");

            // The employee identity is checked after all field checks and just before the post is
            // sent.
            if (GlobalInfo.Info.Employee.Trim().Length == 0)
            {
                Window.mBoxError("I have forgotten who I am.  Please close program and restart");
                return false;
            }

            GlobalInfo.gblMessage.ShowMessage("Finishing");
            Post.PerformEDISCL();
            GlobalInfo.gblMessage.HideMessage();

            // On failure every entry stays as typed and focus goes to the EBCU box.
            if (Post.ErrorMessage.Length > 0)
            {
                Window.mBoxError(Post.ErrorMessage, "Posting Error");
                tbExtra1.Focus();
                return false;
            }

            // Example: start 100 with 3 sets leaves Start at showing 103; with a reject code the
            // sequence was 1, so 3 sets leave 4.
            tbStart.Text = (Post.LabelSequence + Post.LabelSets).ToString();

            Clear(false);

            return true;
        }

        /// <summary>
        /// Maps a direct code letter to its field: Y chart, Z machine, C reject code, F employee, X
        /// EBCU. Focus is forced onto the box before its text is set. Any other letter sets Valid
        /// false. When the form is not active, the method returns at once and leaves Valid and
        /// Collect as the caller passed them.
        /// </summary>
        private void CheckCode(string Code, string Info, ref bool Valid, ref bool Collect)
        {
            if (!bActive) return;

            Valid = true;
            sLastCode = string.Empty;
            switch (Code)
            {
                
                case "Y":
                    cChain.ForceFocus(tbExtra4);
                    tbExtra4.Text = Info;
                    break;

                    
                case "Z":   //Machine
                    cChain.ForceFocus(tbExtra5);
                    tbExtra5.Text = Info;
                    break;
                case "C":   //Reject Code
                    cChain.ForceFocus(tbExtra3);
                    tbExtra3.Text = Info;
                    break;
                case "F":   //Employee
                    cChain.ForceFocus(tbExtra2);
                    tbExtra2.Text = Info;
                    break;
                case "X":   //EBCU
                    cChain.ForceFocus(tbExtra1);
                    tbExtra1.Text = Info;
                    break;
                default:
                    Valid = false;
                    break;
            }
            // sLastCode is emptied above and no case sets it, so Collect comes out false here.
            Collect = sLastCode.Length > 0;
        }
        /// <summary>
        /// Reacts only to the control name "tbReject" and never sets Cancel.
        /// </summary>
        public void HandleValidate(string Name, ref bool Cancel)
        {
            switch (Name)
            {
                case "tbReject":
                    UpdateReject();
                    break;
            }
        }
        /// <summary>
        /// Looks up the reject code's description with a COMFND query on WipScrapCode, matching
        /// NonProdScrap to the code and asking for one row's Description.
        /// </summary>
        void UpdateReject()
        {
            if (tbExtra3.Text == lastReject)
            {
                return;
            }
            // The code is recorded before querying, so re-validating an unknown code does not
            // repeat the warning.
            lastReject = tbExtra3.Text;

            StringBuilder xsb = new StringBuilder();
            xsb.Append("<?xml version=\"1.0\" encoding=\"Windows-1252\"?>");
            xsb.Append("<Query xmlns:xsd=\"http://www.w3.org/2001/XMLSchema-instance\" xsd:noNamespaceSchemaLocation=\"COMFND.XSD\">");
            xsb.Append("<TableName>WipScrapCode</TableName>");
            xsb.Append("<ReturnRows>1</ReturnRows>");
            xsb.Append("<Columns>");
            xsb.Append("<Column>Description</Column>");
            xsb.Append("</Columns>");
            xsb.Append("<Where>");
            xsb.Append("<Expression>");
            xsb.Append("<OpenBracket>(</OpenBracket>");
            xsb.Append("<Column>NonProdScrap</Column>");
            xsb.Append("<Condition>EQ</Condition>");
            // Ampersand is replaced first so the entities added for < and > are not escaped twice;
            // this keeps the reject text from breaking the query XML.
            xsb.Append("<Value>" + tbExtra3.Text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;") + "</Value>");
            xsb.Append("<CloseBracket>)</CloseBracket>");
            xsb.Append("</Expression>");
            xsb.Append("</Where>");
            xsb.Append("</Query>");

            ParseXML.XML = GlobalInfo.SYSPRO.Query("COMFND", xsb.ToString());
            ParseXML.Load();
            // An empty Description means no row matched; the warning does not clear the code or
            // block a later post.
            lblReject.Text = ParseXML.GetXMLTagString("Description");
            if (lblReject.Text.Length == 0)
            {
                Window.mBoxError("Unknown reject code - Please verify");
            }
        }

        /// <summary>
        /// Load is hooked before Start runs, so frm_Load builds the fields once the form loads.
        /// </summary>
        public clsfrmLPFinishing() : 
            base(gclsInfo.eProgram.eLPFinishing)
        {
            Load += frm_Load;
            Start("LPLabels", "Finishing");
        }
        /// <summary>
        /// Builds the entry fields through the control chain and stores them in the inherited
        /// fields that Clear and PerformPost use; it stops early when StartLoad fails.
        /// </summary>
        private void frm_Load(object sender, EventArgs e)
        {
            if (!StartLoad())
            {
                return;
            }
            be = cChain.CreateStockCode();
            tbSerial = cChain.CreateTB(eFieldType.Serial, "MillRoll", "Mill Roll ID:", 150);           
            // The chain treats serials as optional, but PerformPost still requires the mill roll
            // itself.
            cChain.SerialsOptional = true;


            tbSO = cChain.CreateTB(eFieldType.SO);

            tbExtra4 = cChain.CreateTB(eFieldType.Other, "Chart", "Chart:");
            tbExtra2 = cChain.CreateTB(eFieldType.Other, "Employee", "Employee #:");
            tbExtra5 = cChain.CreateTB(eFieldType.Other, "Machine", "Machine:");
            tbExtra1 = cChain.CreateTB(eFieldType.Other, "EBCU", "EBCU:");

            tbExtra3 = cChain.CreateTB(eFieldType.Other, "Reject", "Reject Code:");
            lblReject = cChain.AddDescriptionBox(tbExtra3, "Description");


            tbQuantity = cChain.CreateQty(false);
            tbQuantity.UOMDisplay = false;
            tbQuantity.Caption = "Rolls:";
            tbPerSet = cChain.CreateTB(eFieldType.Other, "PerSet", "Per Set:", 50);

            tbStart = cChain.CreateTB(eFieldType.Other, "Start", "Start at:", 50);


            // The handlers are attached only after every box exists, because CheckCode and
            // UpdateReject write into them.
            cChain.Validate += new ControlChain.ValidateEventHandler(HandleValidate);
            cChain.DirectCode += new ControlChain.DirectCodeEventHandler(CheckCode);


            EndLoad();
            // frm_Activated is called once directly after EndLoad.
            frm_Activated(sender, e);
        }
    }
}
