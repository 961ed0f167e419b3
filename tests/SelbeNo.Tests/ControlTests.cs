using System;
using System.Linq;
using System.Windows.Forms;
using SelbeNo;
using Xunit;

namespace SelbeNo.Tests
{
    public class ControlTests
    {
        static ControlTests()
        {
            if (GlobalInfo.Translation == null)
                GlobalInfo.Translation = new clsTranslate();
        }

        /// <summary>
        /// Runs the action while closing every message box it opens; returns how many it closed.
        /// </summary>
        internal static int ClosingMessageBoxes(Action a)
        {
            int n = 0;
            using (Timer t = new Timer { Interval = 100 })
            {
                t.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                    {
                        f.Close();
                        n++;
                    }
                };
                t.Start();
                a();
            }
            return n;
        }

        [Fact]
        public void QuantityEntryAppliesMultiplierAndRefusesWhatBreaksTheLimits()
        {
            using (Form frm = new Form())
            {
                gcntlQty Qty = new gcntlQty();
                frm.Controls.Add(Qty);
                frm.Show();
                Qty.Setup();
                int accepted = 0;
                Qty.Accepted += () => accepted++;

                // 3 cartons of 4 are 12.
                Qty.Decimals = 0;
                Qty.Multiplier = 4;
                Qty.Maximum = 0;
                Qty.MaxType = gcntlNumbers.eMaxType.UseMaximum;
                Qty.Show();
                Qty.Text = "3";
                Qty.Accept();
                Assert.Equal(1, accepted);
                Assert.Equal(12m, Qty.Quantity);
                Assert.False(Qty.Visible);

                // Over the maximum after the multiplier, more decimals than the item has, and no
                // number at all: each is refused with a message and the panel stays open.
                Qty.Maximum = 10;
                foreach (string entry in new[] { "3", "1.5", "x" })
                {
                    Qty.Show();
                    Qty.Text = entry;
                    Assert.Equal(1, ClosingMessageBoxes(Qty.Accept));
                    Assert.Equal(1, accepted);
                    Assert.True(Qty.Visible);
                }

                // Within the maximum and the item's two decimals.
                Qty.Decimals = 2;
                Qty.Multiplier = 1;
                Qty.Text = "2.25";
                Qty.Accept();
                Assert.Equal(2, accepted);
                Assert.Equal(2.25m, Qty.Quantity);
            }
        }

        // A quantity set on a screen's quantity box keeps the decimals the item allows.
        [Fact]
        public void QuantityBoxShowsAQuantitySetToTheItemsDecimals()
        {
            DirectFormTests.Start();
            try
            {
                var tb = new SelbeNo.myControls.QuantityTextBox();
                tb.Decimals = 2;
                tb.Quantity = 1.25m;
                Assert.Equal(1.25m.ToString(), tb.Text);
                Assert.Equal(1.25m, tb.Quantity);
            }
            finally
            {
                DirectFormTests.Stop();
            }
        }
    }
}
