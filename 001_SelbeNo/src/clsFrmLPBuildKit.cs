/*
 * Builds a carton license plate for a kit from a stock code, a box size, an inspector and scanned
 * component plates. Entering the stock code loads the stock code's bill of materials into cList
 * and fills the box size with the carton quantity. Validating the box size sets dQty, the kit
 * count that scales every BOM quantity, and redraws the BOM rows in lbList. Each accepted plate is
 * added to lbList as a "C:" row, and PerformPost then runs straight away. PerformPost creates the
 * carton master, posts a detail for each scanned plate and for each BOM component that needs no
 * plate, and prints the parent plate label.
 */
using System;
using SelbeNo.myControls;

namespace SelbeNo
{

    public class clsFrmLPBuildKit : DirectForm
    {

        #region Constructor
        /// <summary>
        /// Parses the scanned plate text in AddLP; its Container value goes into the list row for
        /// that plate.
        /// </summary>
        private AskQueryClass AskQuery;
        /// <summary>
        /// Bill of materials that GetBOM loads for the stock code; it is replaced on each lookup
        /// and read by LoadBOM and PerformPost.
        /// </summary>
        private clsLSInfo cList;
        /// <summary>
        /// Kit count taken from the box size field as a whole number; it multiplies each component
        /// quantity and stays 0 until that text parses as an integer.
        /// </summary>
        private decimal dQty;
        private System.Windows.Forms.Button btnLP;

        internal override void Clear()
        {
            // The parameterless form clears everything, stock code included.
            Clear(true);
        }

        internal override void Clear(bool ClearAll)
        {
            base.Clear(ClearAll);

            this.tbLP.Clear();
            this.tbExtra1.Clear();
            this.tbExtra2.Clear();
            dQty = new decimal(0);

            // A full clear also empties the stock code; otherwise the stock code stays and focus
            // returns to the first field of the chain for the next carton.
            if (ClearAll)
            {
                be.Clear();
            }
            else
            {
                cChain.SetFirstFocus();
            }
        }

        public override bool PerformPost()
        {

            // Post is reset before the master fields are set, so nothing from the last posting
            // carries over.
            Post.Clear();
            GlobalInfo.gblMessage.ShowMessage("Creating carton plate");
            Post.Container = "CARTON";
            Post.AddExtra("User1", tbExtra1.Text);
            Post.AddExtra("User2", tbExtra2.Text);

            // The master record is posted with a quantity of 1.
            Post.Quantity = new decimal(1);

            Post.PerformLPMaster();
            GlobalInfo.gblMessage.HideMessage();
            // The progress message is already hidden, so an error box shows alone and posting
            // stops before any detail.
            if (Post.ErrorMessage.Length > 0)
            {
                Window.mBoxError(Post.ErrorMessage, "Posting Error");
                return false ;
            }

            // Only rows that start with "C:" are scanned plates; BOM rows start with "BOM:" and
            // are skipped. The plate is the text after the first "/", so "C: BOX / LP1" posts
            // "LP1".
            foreach (string Item in lbList.Items)
            {
                if (Item.StartsWith("C:"))
                {
                    Post.Plate = Item.Substring(Item.IndexOf("/") + 1).Trim();
                    Post.PerformLPDetail();
                    if (Post.ErrorMessage.Length > 0)
                    {
                        Window.mBoxError(Post.ErrorMessage, "Posting Error");
                        return false;
                    }
                }
            }

            // Components that need no plate are posted without one, scaled by dQty: a Quantity of
            // 2.5 with dQty 4 posts 10.
            foreach (BOMComponent Comp in  cList.BOM)
            {
                if (Comp.LPRequired == gclsStockCodes.eYesNo.No)
                {
                    // Plate is emptied because the previous loop left the last scanned plate in
                    // Post.Plate.
                    Post.Plate = string.Empty;
                    Post.StockCode = Comp.Component;
                    Post.Quantity = Comp.Quantity * dQty;

                    Post.PerformLPDetail();
                    if (Post.ErrorMessage.Length > 0)
                    {
                        Window.mBoxError(Post.ErrorMessage, "Posting Error");
                        return false;
                    }
                }
            }

            //Print the P/Plate.
            Post.LabelType = "LICENSE PLATE";
            // The label is printed for Post.ParentPlate.
            Post.Plate = Post.ParentPlate;
            Post.Message = "Printing License Plates";
            Post.PerformEDISCL();
            // When the label post reports an error, the method returns before Clear, so the list
            // and fields keep their contents.
            if ((Window.mBoxPostError()))
                return false;
            ;

            GlobalInfo.gblMessage.HideMessage();
            // After a successful post the stock code is kept and only the other fields are
            // cleared.
            Clear(false);
            return true;

        }

        public clsFrmLPBuildKit() : base(gclsInfo.eProgram.eLPBuildKit)
        {
            AskQuery = new AskQueryClass();

            Load += frm_Load;
            this.Start("LPBuildKit", "LP Build Kit");
        }

        private void frm_Load(object sender, EventArgs e)
        {

            if (!StartLoad())
                return;

            be = cChain.CreateStockCode();
            tbExtra1 = cChain.CreateTB(eFieldType.Other, "BoxSize", "Box Size", 150);
            tbExtra2 = cChain.CreateTB(eFieldType.Other, "Inspector", "Inspector", 150);
            tbLP = cChain.CreateTB(eFieldType.Plate, "LP", "Plate : ", 150);
            // The plate panel is made twice as tall so the Add Plate button fits below the text
            // box.
            tbLP.Parent.Height *= 2;

            btnLP = cChain.AddButton(tbLP.Panel, "Add Plate", new System.EventHandler(btnLP_Click));
            btnLP.Width *= 2;
            Window.Bottom(btnLP);
            DirectForm.CallResizeList crs = new DirectForm.CallResizeList(this.ResizeList);

            Window.HDistribute(new System.Windows.Forms.Control[] {btnLP });
            AddList();

            cChain.StockEvent += LookupStock;
            cChain.ValidatePlate += ValidateLP;
            cChain.Validate += Validate;
            EndLoad();
            //Proper resize of the list.
            this.BeginInvoke(crs);

            frm_Activated(sender, e);
        }

        private void LookupStock(bool Valid)
        {
            if (!Valid)
                return;
            if (!gmdlChecks.CheckStk(be))
                return;
            // A carton quantity above zero fills the box size field; otherwise the field is left
            // blank.
            if (GlobalInfo.StockLookup.CartonQty() > 0)
            {
                tbExtra1.Text = GlobalInfo.StockLookup.CartonQty().ToString();
            }
            else
            {
                tbExtra1.Text = string.Empty;
            }

            // This only loads the BOM; its rows are drawn when the box size is validated.
            GetBOM();
        }

        private void LoadBOM()
        {
            int x = 0;
            // Existing rows are overwritten by index and only extra components are appended, so a
            // new dQty refreshes the quantities in place.
            foreach (BOMComponent comp in cList.BOM)
            {
                if ((lbList.Items.Count > x))
                {
                    lbList.Items[x] = BOMListText(comp);
                }
                else
                {
                    lbList.Items.Add(BOMListText(comp));
                }
                x += 1;
            }
        }

        private string BOMListText(BOMComponent Comp)
        {
            string Text = string.Empty ;
            // With dQty 3, Quantity 2, LPRequired Yes and Counted 1, the row reads "BOM: ABC
            // (6/1)"; with dQty 0, "#.###" prints nothing for the first number.
            Text = "BOM: " + Comp.Component + " (" + (dQty * Comp.Quantity).ToString("#.###");
            if (Comp.LPRequired == gclsStockCodes.eYesNo.Yes)
                Text += "/" + Comp.Counted.ToString("0.###");
            Text += ")";
            return(Text);
        }

        private bool GetBOM()
        {

            cList = new clsLSInfo();
            msg.Show("Retrieving BOM");

            // The BOM is loaded for Post.StockCode; on failure its error is shown, and LookupStock
            // ignores the returned value.
            bool retVal = cList.LoadBOM(Post.StockCode);
            msg.Hide();
            if (!retVal)
            {
                Window.mBoxError(cList.ErrorMessage.ToString());
            }
            return retVal;
        }


        private void Validate(string Name, ref bool Cancel)
        {
            switch (Name)
            {
                case "tbBoxSize":
                    try
                    {
                        // Convert.ToInt32 throws for text such as "2.5" or an empty box, and dQty
                        // then falls back to 0; Cancel is never set, so focus can still leave the
                        // field.
                        dQty = (decimal)Convert.ToInt32(this.tbExtra1.Text);
                        LoadBOM();
                    }
                    catch
                    {
                        dQty = new decimal(0);
                    }

                    break;
            }
        }

        #endregion


        #region Screen Functions 

        private void ValidateLP(string Name, ref bool Cancel)
        {
            switch (Name)
            {
                case "tbLP":
                    AddLP();
                    break;
            }
        }

        private void btnLP_Click(object sender, EventArgs e)
        {
            AddLP();
        }

        private void AddLP()
        {
            if (!gmdlChecks.CheckLP(tbLP))
                return;

            if (lbList.Items.Contains(Post.Plate))
            {
                Window.mBoxError("Duplicate Plate");
                return;
            }
            // When dQty is still 0, the box size is parsed again here, so a plate scanned before
            // the box size was validated still gets a kit count.
            if (dQty == 0)
            {
                try
                {
                    dQty = (decimal)Convert.ToInt32(this.tbExtra1.Text);
                }
                catch
                {
                    dQty = new decimal(0);
                }
            }
            GlobalInfo.gblMessage.ShowMessage("Checking Plate...");
            if (!AskQuery.ParseLPQuery(tbLP.Text))
            {
                Window.mBoxError(AskQuery.ParseError);
                return ;
            }

            GlobalInfo.gblMessage.HideMessage();
            // Listed as the post reads a scanned plate: "C:", then the plate after the "/".
            AddToList("C: " + AskQuery.Container + " / " + tbLP.Text);
        
            bool Valid = true;
            tbLP.Clear();
            cChain.ForceFocus(tbLP);
            // Every accepted plate runs PerformPost at once.
            if (Valid)
                PerformPost();
        }


        #endregion
    }
}
