/*
 * Keeps scanned strings in arrival order as a first-in, first-out queue built on CollectionBase.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace SelbeNo
{
   
    public class clsScanInfo : CollectionBase
    {
        public void Add(string Scan)
        {
            List.Add(Scan);
        }

        /// <summary>
        /// Reading this property removes the oldest entry. It returns an empty string when nothing
        /// is queued. The returned text is upper-cased when GlobalInfo.Info.GetCaseFlag is set.
        /// </summary>
        public string Scan
        {
            get
            {
                string s;

               
                    if (List.Count > 0)
                    {
                        s = List[0].ToString();
                        List.RemoveAt(0);
                        if (GlobalInfo.Info.GetCaseFlag)
                        {
                            s = s.ToUpper();
                        }
                        return s;
                    }
                    else
                    {
                        return "";
                    }
               
            }
        }

        public bool Available
        {
            get
            {
                return List.Count > 0;
            }
        }

        /// <summary>
        /// Peeks at any entry without removing it or changing its case.
        /// </summary>
        public string this[int index]
        {
            get
            {
                return List[index].ToString();
            }            
        }

        /// <summary>
        /// Indexes outside 0 to Count-1 are ignored instead of throwing.
        /// </summary>
        public void Remove(int index)
        {
            if (index >= 0 && index < List.Count)
            {
                List.RemoveAt(index);
            }
        }
    }
}
