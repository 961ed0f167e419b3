/*
 * Builds up to ten optional form fields from numbered configuration entries and handles them as a
 * group. Setup reads slots 0 through 9 and creates a text box for each complete slot. Valid, Clear
 * and AddXML then walk that same list, and until Setup has run each of them does nothing or
 * returns false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SelbeNo.myControls;

namespace SelbeNo
{
    public class gclsCFF
    {
        /// <summary>
        /// Pairs a slot's configured type, name and description with the text box made for it. Type
        /// and Name go into the XML, and Description becomes the box's prompt.
        /// </summary>
        private struct CFFInfo
        {
            public string Type;
            public string Name;
            public string Description;
            public myTextbox tbCFF;
        }
        private List<CFFInfo> CFFList;

        public void Setup(ControlChain cChain)
        {
            CFFList = new List<CFFInfo>();
            string sType;
            string sName;
            string sDesc;
            for (int i = 0; i <= 9; i++)
            {
                sType = GlobalInfo.Info.FindInfoString("CFFType" + i.ToString(), string.Empty, GlobalInfo.gblProgram);
                sName = GlobalInfo.Info.FindInfoString("CFFName" + i.ToString(), string.Empty, GlobalInfo.gblProgram);
                sDesc = GlobalInfo.Info.FindInfoString("CFFDesc" + i.ToString(), string.Empty, GlobalInfo.gblProgram);
                // A slot is skipped unless all three entries are non-empty. For example, slot 3
                // with a type and name but no description gets no box, and slots 4 to 9 are still
                // read.
                if ((sType.Length > 0) && (sName.Length > 0) && (sDesc.Length > 0))
                {
                    CFFInfo aCFF = new CFFInfo();
                    aCFF.Type = sType;
                    aCFF.Name = sName;
                    aCFF.Description = sDesc;
                    aCFF.tbCFF = cChain.CreateTB(eFieldType.Other, "CFF" + i.ToString(), sDesc);
                    CFFList.Add(aCFF);
                }
            }

        }
        public bool Valid()
        {
            if (this.CFFList != null)
            {
                foreach (CFFInfo c in CFFList)
                {
                    // Returns true as soon as any field holds non-blank text; no fields, or
                    // all-blank fields, give false.
                    if (c.tbCFF.Text.Trim().Length > 0) { return true; }
                }
            }
            return false;
        }
        public void Clear()
        {
            if (this.CFFList != null)
            {
                foreach (CFFInfo c in CFFList)
                {
                    c.tbCFF.Clear();
                    c.tbCFF.Enabled = true;
                }
            }
        }
        public void AddXML(gclsXML p)
        {
            // Nothing is written when there are no fields. Otherwise every field is written, blank
            // ones included, with its trimmed text as Info.
            if (this.CFFList == null) { return; }
            if (CFFList.Count == 0) { return; }
            p.AddLevel("CustomFormFields");
            foreach (CFFInfo c in CFFList)
            {
                p.AddLevel("CustomFormField");
                p.AddTag("CFFType", c.Type);
                p.AddTag("CFFName", c.Name);
                p.AddTag("Info", c.tbCFF.Text.Trim());
                p.EndLevel();
            }
            p.EndLevel();
        }
    }
}
