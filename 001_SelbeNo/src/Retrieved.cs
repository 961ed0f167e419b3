/*
 * Gathers one or two entry values from the create dialog and starts a new status record from them.
 * Create shows the dialog, prefilled from the first entry of the given list. It validates the
 * first value and passes both trimmed values to CreateNew. CreateNew builds and adds the status
 * record, then saves each value as an option under the question keys that Create stored in the
 * static fields, so CreateNew relies on an earlier Create call for those keys.
 */
namespace SelbeNo
{
    using System;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using SelbeNo.My;

    static class Retrieved
    {
        /// <summary>
        /// Question keys from the last Create call, read by CreateNew when it saves options; an
        /// empty key means its option is not saved.
        /// </summary>
        static string sQ1;
        static string sQ2;
        public static bool Create(List<string> cNew) 
        {
            return Create(cNew, string.Empty, string.Empty);
        }

        public static bool Create(List<string> cNew, string Q1) 
        {
            return Create(cNew, Q1, string.Empty);
        }

        public static bool Create(List<string> cNew, string Q1, string Q2) 
        {

            string sCompare = string.Empty;
            if (cNew != null)
            {
                if (cNew.Count > 0)
                {
                    sCompare = cNew[0];
                }
            }

            sQ1 = Q1;
            sQ2 = Q2;
            if (MyProject.Forms.gfrmCreate.GetInfo(sQ1, sQ2, sCompare, string.Empty) == DialogResult.Cancel)
            {
                return false;
            }

            string sText = MyProject.Forms.gfrmCreate.tb1.Text.Trim();
            // Validate may rewrite the text through ref, and the result goes back into the textbox
            // on both paths so the user sees the corrected value.
            if (!GlobalInfo.Individual.Validate(ref sText))
            {
                MyProject.Forms.gfrmCreate.tb1.Text = sText;
                return false;
            }
            MyProject.Forms.gfrmCreate.tb1.Text = sText;

            return CreateNew(MyProject.Forms.gfrmCreate.tb1.Text.Trim(), MyProject.Forms.gfrmCreate.tb2.Text.Trim());

        }

        public static bool CreateNew(string sInfo1, string sInfo2) 
        {
            GlobalInfo.Items.ResetNextItem();
            GlobalInfo.Status.Clear();
            GlobalInfo.Status.State = clsStatus.eState.eStateNew;
            GlobalInfo.Status.AutoID();
            GlobalInfo.Status.Company = GlobalInfo.Info.Company;
            GlobalInfo.Status.Extra = sInfo1;
            if (!string.IsNullOrEmpty(sInfo2)) 
            {
                // Values A1 and B give Extra A1/B.
                GlobalInfo.Status.Extra += "/" + sInfo2;
            }
            if (!GlobalInfo.Status.AddIfNew()) {
                return false;
            }

            GlobalInfo.Status.UpdateState = clsStatus.eState.eStateNew;

            GlobalInfo.Options.Clear();
            GlobalInfo.Options.ID = GlobalInfo.Status.ID;

            if (!string.IsNullOrEmpty(sQ1) && !string.IsNullOrEmpty(sInfo1))
            {
                GlobalInfo.Options.SaveOption("Generic", sQ1, sInfo1);
            }
            if (!string.IsNullOrEmpty(sQ2) && !string.IsNullOrEmpty(sInfo2))
            {
                GlobalInfo.Options.SaveOption("Generic", sQ2, sInfo2);
            }

            GlobalInfo.Individual.RetrieveAndLoad(string.Empty);

            return true;
        }
    }

    
}
