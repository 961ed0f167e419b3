/*
 * Exposes a HID device array, starting empty, plus debug text and a scale weight type.
 */
using System.Windows.Forms;

namespace SelbeNo
{
	sealed class gclsUsbScale
	{
		public GlobalInfo.hidDevice[] DeviceList = new GlobalInfo.hidDevice[0];
		public string DebugData;
		public GlobalInfo.scaleWeightType WeightType;

		public void GetWeight(string deviceName, Control textBox)
        {
        }
	}
}
