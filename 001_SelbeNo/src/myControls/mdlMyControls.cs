/*
 * Creates the white panel that holds a field's caption box and text box. The width is 210 scaled
 * by the horizontal display factor, so a factor of 1.5 gives 315, and the height is the configured
 * panel height scaled by the vertical factor. Layout is left suspended, so the caller must call
 * ResumeLayout, as myTextbox initialization does.
 */
using System.Windows.Forms;
using System.Drawing;

namespace SelbeNo.myControls
{
    internal static class mdlMyControls
    {
        public static Panel CreatePanel(string PanelName)
        {
            return CreatePanel(PanelName, null, null);
        }
        public static Panel CreatePanel(string PanelName, TextBox PanelLabel)
        {
            return CreatePanel(PanelName, PanelLabel, null);
        }
        public static Panel CreatePanel(string PanelName, TextBox PanelLabel, TextBox PanelTextBox)
        {
            Panel myPanel = new Panel();
            myPanel.SuspendLayout();
            if (PanelLabel != null) {myPanel.Controls.Add(PanelLabel);}
            if (PanelTextBox != null) {myPanel.Controls.Add(PanelTextBox);}

            myPanel.Name = "Panel" + PanelName;
            myPanel.Location = new Point(0, 0);
            myPanel.Size = new Size((int)(210f * GlobalInfo.gblDisplayFactor.Width), (int)(GlobalInfo.gblPanelHeight * GlobalInfo.gblDisplayFactor.Height));
            myPanel.BackColor = Color.White;
            return myPanel;
        }

    }
}
