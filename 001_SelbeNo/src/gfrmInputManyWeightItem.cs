/*
 * Defines an input row for weight fields with the same two constructors as gfrmInputManyItem. Each
 * constructor passes its arguments unchanged to the matching base constructor, so the base
 * Initialize has already built the row before addWeightButton runs.
 */
namespace SelbeNo
{
    using System;
    using System.Windows.Forms;
    using SelbeNo.myControls;

    class gfrmInputManyWeightItem : gfrmInputManyItem
    {
        private WeightButton btnGetScaleWeight;
        private LinearLayoutPanel llWeight = new LinearLayoutPanel(Orientation.Horizontal);

        public gfrmInputManyWeightItem(string label, bool required, string defaultValue, eFieldType fieldType,
                                 Action<string> onAccept, Action onCancel)
            : base(label, required, defaultValue, fieldType, onAccept, onCancel)
        {
            addWeightButton();
        }

        public gfrmInputManyWeightItem(string label, bool required, string defaultValue, eFieldType fieldType,
                        gfrmLookup.eLookupType lookupType, Action<string> onAccept, Action onCancel)
            : base(label, required, defaultValue, fieldType, lookupType, onAccept, onCancel)
        {
            addWeightButton();
        }

        private void addWeightButton()
        {
        }
    }
}
