/*
 * Input box whose default prompt asks for the current item's bin.
 */
using System.Windows.Forms;


namespace SelbeNo
{
    public class clsInputBoxBin : clsInputBox
    {
        internal override string DefaultMessage()
        {
            return "Enter Bin for " + GlobalInfo.Items.Item;
        }
    }
}
