/*
 * Adds each item of a non-generic collection to a list box's items, one Add call per item, in
 * enumeration order.
 */
using System.Windows.Forms;
using System.Collections;
using System.Runtime.CompilerServices;

namespace SelbeNo
{
    public static class ListBoxExtentions
    {
        public static void AddRange(this ListBox.ObjectCollection col, ICollection c)
        {
            foreach (object o in c)
            {
                col.Add(o);
            }
        }

    }
}
