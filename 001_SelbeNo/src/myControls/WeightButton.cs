/*
 * Links a button to another control and fills that control from a USB scale. A click on the
 * enabled bound control looks for a device whose Product equals ProductName in the shared scale
 * manager's device list and asks the manager to write a weight into a hidden text box. That box's
 * TextChanged handler copies the manager's debug data and weight type, then writes
 * convertedWeight's result into the bound control. With no product name, or no matching device,
 * the scale setup form is shown.
 */
using System;
using System.Windows.Forms;
using SelbeNo;

namespace SelbeNo.myControls
{
    class WeightButton : Button
    {
        #region Member Variables
        Control boundControl = null;
        /// <summary>
        /// This box is the target handed to GetWeight; it is not added to any form here, and its
        /// TextChanged event carries each reading on to the bound control.
        /// </summary>
        TextBox weightControl = new TextBox();
        GlobalInfo.scaleWeightType weightType; 
        string debugData = string.Empty;
        /// <summary>
        /// Starts as the configured scale name when the button is built; ProductName can replace it
        /// later.
        /// </summary>
        string productName = GlobalInfo.Info.Scale;

        public GlobalInfo.scaleWeightType WeightType
        {
            get { return weightType; }
        }
        public string DebugData
        {
            get { return debugData; }
        }
        #endregion

        #region Constructor
        public WeightButton(Control bindTo)
        {
            boundControl = bindTo;
            Text = R.gcScale.ToString();

            Click += new EventHandler(thisClick);
            weightControl.TextChanged += new EventHandler(weightControl_TextChanged);
        }
        #endregion

        #region Private Functions
        private string convertedWeight(string weight)
        {
            string retVal = string.Empty;
            return retVal;
        }
        #endregion

        #region Properties
        internal string ProductName
        {
            get { return productName; }
            set { productName = value; }
        }
        #endregion 
        #region (Private) Event Procedures
        private void thisClick(object sender, EventArgs e)
        {
            if (!boundControl.Enabled)
                return;
            if (string.IsNullOrEmpty(ProductName))
            {
                gmdlMain.ShowSetScale(new InputForm());
                return;
            }

            gclsUsbScale myScale = GlobalInfo.UsbScaleManager;
            GlobalInfo.hidDevice[]  dl =  myScale.DeviceList;
            bool found = false;
            // The first exact name match wins. found is set even when GetWeight throws, so only a
            // missing name leads to the setup form.
            foreach (GlobalInfo.hidDevice d in dl)
            {
                if (d.Product == ProductName)
                {
                    try
                    {
                        myScale.GetWeight(d.Product, weightControl);
                    }
                    catch (Exception ex)
                    {
                        Window.mBoxError(ex.Message);
                    }
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                Window.mBoxError("Device not found");
                gmdlMain.ShowSetScale(new InputForm());
            }
        }

        void weightControl_TextChanged(object s, EventArgs e)
        {
            // Both values come from the shared manager at the moment the text changes, so they
            // follow its most recent reading.
            this.debugData = GlobalInfo.UsbScaleManager.DebugData;
            this.weightType = GlobalInfo.UsbScaleManager.WeightType;
            this.boundControl.Text = this.convertedWeight(this.weightControl.Text);
        }

        #endregion
    }
}
