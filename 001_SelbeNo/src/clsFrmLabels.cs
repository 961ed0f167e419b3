/*
 * A label-printing form reads per-program settings when it loads and creates, through cChain, only
 * the input fields those settings ask for. Any field that was not asked for stays null, so
 * PerformPost tests each one for null before using it. PerformPost checks the fields in a fixed
 * order, fills the shared Post object and sends it to print. Clear resets Post and every field,
 * and PerformPost calls it only after a successful print.
 */
using System;
using System.Windows.Forms;
using SelbeNo.myControls;

namespace SelbeNo
{
    class clsFrmLabels : DirectForm
    {
        /// <summary>
        /// Each flag is set once in frm_Load and decides whether its field is created; when a flag
        /// is false, the matching textbox stays null.
        /// </summary>
        private bool bAskStockCode;
        private bool bAskJob;
        private bool bAskPO;
        private bool bAskWhse;
        private bool bAskBin;
        private bool bAskLot;
        private bool bAskSerial;
        private bool bAskPlate;
        private bool bAskShipment;
        private bool bAskTare;
        private bool bAskPack;
        private bool bAskQty;
        private bool bAskCode;
        private bool bAskExtra;
        /// <summary>
        /// Caption for the extra field, "Extra" unless the program setting gives one.
        /// </summary>
        private String sExtraDesc;
        private bool bAskDate;
        /// <summary>
        /// Caption for the date field, "Label Date" unless the program setting gives one.
        /// </summary>
        private String sDateDesc;
        /// <summary>
        /// Used twice: as the value the warehouse box is reset to, and as the Post warehouse before
        /// the warehouse box is checked.
        /// </summary>
        private String sDefaultWhse;
        private bool bAskLabelQty;

        private myTextbox tbWhse;
        private myTextbox tbDate;
        private myTextbox tbPlate;
        private myTextbox tbShipment;
        private myTextbox tbTare;
        private myTextbox tbPack;




        internal override void SetupForm()
        {
            cChain.SetupForm(gclsInfo.eProgram.eLabels);
            Clear();
        }

        internal override void Clear()
        {
            Clear(true);
        }

        internal override void Clear(bool ClearAll)
        {
			// Post is emptied first so no values from an earlier attempt carry into the next
			// label.
			Post.Clear();
            ClearStock = true;
            base.Clear(ClearAll);
            ClearTB(tbJob);
            ClearTB(tbPO);
            ClearTB(tbWhse, sDefaultWhse);
            ClearTB(tbBin);
            ClearTB(tbLot);
            ClearTB(tbSerial);
            ClearTB(tbPlate);
            ClearTB(tbShipment);
            ClearTB(tbTare);
            ClearTB(tbPack);
            // Whether quantity is reset to "1" depends on the common DefaultQty parameter being
            // One.
            ClearTB(tbQuantity, "1", cChain.CommonParameters.DefaultQty == gclsInfo.eDefaultQty.One);
            ClearTB(tbLabelCode);
            ClearTB(tbExtra1);
            // The date box is reset to today's date in yyyy-MM-dd form.
            ClearTB(tbDate, DateTime.Now.ToString("yyyy-MM-dd"));
            // Focus returns to the first field so scanning can start again.
            cChain.ForceFirstFocus();
        }

        public override bool PerformPost()
        {
            // Post is cleared here too, because a failed attempt returns early and leaves partial
            // values in it.
            Post.Clear();

            // Optional fields are checked only when they hold text, and the first failed check
            // returns false with the form left as it is for correction.
            if (be != null && be.NotEmpty && !gmdlChecks.CheckStk(be))                                                  {return false;}
            if (tbJob != null && tbJob.NotEmpty && !gmdlChecks.CheckJob(tbJob))                                         {return false;}
            if (tbPO != null && tbPO.NotEmpty && !gmdlChecks.CheckPO(tbPO))                                             {return false;}
            // The default warehouse is set before the warehouse box is checked, so it stays in
            // place when that box is absent or empty.
            Post.Warehouse = sDefaultWhse;
            if (tbWhse != null && tbWhse.NotEmpty && !gmdlChecks.CheckWH(tbWhse))                                       {return false;}
            if (tbBin != null && tbBin.NotEmpty && !gmdlChecks.CheckBin(tbBin))                                         {return false;}
            if (tbLot != null && tbLot.NotEmpty && !gmdlChecks.CheckLot(tbLot))                                         {return false;}
            if (tbSerial != null && tbSerial.NotEmpty && !gmdlChecks.CheckSerial(tbSerial))                             {return false;}
            if (tbPlate != null && tbPlate.NotEmpty && !gmdlChecks.CheckLP(tbPlate))                                    {return false;}
            if (tbShipment != null && tbShipment.NotEmpty && !gmdlChecks.CheckShipment(tbShipment))                    {return false;}
            // Any shipment number above zero switches the label to the Shipping type.
            if (Post.Shipment > 0)                      {Post.LabelType = "Shipping";}
            // Tare and pack are not checked; their text is passed on as named extras.
            if (tbTare != null && tbTare.NotEmpty)                      {Post.AddExtra("Tare", tbTare.Text);}
            if (tbPack != null && tbPack.NotEmpty)                      {Post.AddExtra("Pack", tbPack.Text);}
            // Unlike the fields above, quantity is checked even when empty.
            if (tbQuantity != null && !gmdlChecks.CheckQty(tbQuantity))                                                 {return false;}
            if (tbLabelCode != null)                        {Post.LabelCode = tbLabelCode.Text;}
            if (tbExtra1 != null)                       {Post.AddExtra("Extra1", tbExtra1.Text);}
            if (tbDate != null)
            {
                String sOut = String.Empty;
                // CheckDate returns the value to send in sOut, and that value, not the raw text,
                // goes into the extras.
                if (!gmdlChecks.CheckDate(tbDate, ref sOut))                { return false; }
                Post.AddExtra("Date", sOut);
            }
            if (tbLabelQty != null)
            {
                Int32 Out = 0;
                if (!gmdlChecks.CheckInteger(tbLabelQty, false, out Out))           { return false; }
                Post.LabelCount = Out;
            }

                            //Set to print
            GlobalInfo.gblMessage.ShowMessage("Printing Label");
            Post.PerformEDISCL();
            // On a post error the form is not cleared, so the user can retry with the same
            // entries.
            if (Window.mBoxPostError())     {return false;}
            Clear(true);
            return true;
        }

        private void frm_Load(System.Object sender, System.EventArgs e)
        {
            // Loading stops here when StartLoad reports failure, and then no fields are built.
            if (!StartLoad()){return;}
            bAskStockCode = GlobalInfo.Info.IsNotNo("AskStockCode", String.Empty, EProgram);
            bAskJob = GlobalInfo.Info.IsNotNo("AskJob", String.Empty, EProgram);
            bAskPO = GlobalInfo.Info.IsNotNo("AskPO", String.Empty, EProgram);
            bAskWhse = GlobalInfo.Info.IsNotNo("AskWarehouse", "", EProgram);
            bAskBin = GlobalInfo.Info.IsNotNo("AskBin", String.Empty, EProgram);
            // Lot, plate, shipment, tare and pack are read with IsYes, unlike the IsNotNo used for
            // the other flags.
            bAskLot = GlobalInfo.Info.IsYes("AskLot", String.Empty, EProgram);
            bAskSerial = GlobalInfo.Info.IsNotNo("AskSerial", String.Empty, EProgram);
            bAskPlate = GlobalInfo.Info.IsYes("AskPlate", String.Empty, EProgram);
            bAskShipment = GlobalInfo.Info.IsYes("AskShipment", String.Empty, EProgram);
            bAskTare = GlobalInfo.Info.IsYes("AskTare", String.Empty, EProgram);
            bAskPack = GlobalInfo.Info.IsYes("AskPack", String.Empty, EProgram);
            bAskQty = GlobalInfo.Info.IsNotNo("AskQuantity", String.Empty, EProgram);
            bAskCode = GlobalInfo.Info.IsNotNo("AskCode", String.Empty, EProgram);
            bAskExtra = GlobalInfo.Info.IsNotNo("AskExtra", String.Empty, EProgram);
            sExtraDesc = GlobalInfo.Info.FindIfExists("ExtraDesc", EProgram, "Extra");
            bAskDate = GlobalInfo.Info.IsNotNo("AskDate", String.Empty, EProgram);
            sDateDesc = GlobalInfo.Info.FindIfExists("DateDesc", EProgram, "Label Date");
            sDefaultWhse = GlobalInfo.Info.FindInfoString("DefaultWhse", "", EProgram);
            bAskLabelQty = GlobalInfo.Info.IsNotNo("AskLabelQuantity", String.Empty, EProgram);
            cChain.CheckSerialOverride = false;

                                //Items
            if (bAskStockCode)  {be = cChain.CreateStockCode();}
            if (bAskJob)        {tbJob = cChain.CreateTB(eFieldType.Job);}
            if (bAskPO)         {tbPO = cChain.CreateTB(eFieldType.PO);}
            if (bAskWhse)       {tbWhse = cChain.CreateTB(eFieldType.Warehouse);}
            // The bin field needs both its own setting and the global Bins flag.
            if ((bAskBin && GlobalInfo.Info.Bins))       {tbBin = cChain.CreateTB(eFieldType.Bin);}
            if (bAskLot)        {tbLot = cChain.CreateTB(eFieldType.Lot);}
            if (bAskSerial)     {tbSerial = cChain.CreateTB(eFieldType.Serial);}
            if (bAskPlate)      {tbPlate = cChain.CreateTB(eFieldType.Plate);}
            if (bAskShipment)   {tbShipment = cChain.CreateTB(eFieldType.Shipment);}
            if (bAskTare)       {tbTare = cChain.CreateTB(eFieldType.Other, "Tare", "Tare");}
            if (bAskPack)       {tbPack = cChain.CreateTB(eFieldType.Other, "Pack", "Pack");}
            if (bAskQty)        {tbQuantity = cChain.CreateQty();}
            if (bAskCode)       {tbLabelCode = cChain.CreateTB(eFieldType.Other, "LabelCode", "Label");}
            // Extra and date fields take their captions from the descriptions read above.
            if (bAskExtra)      {tbExtra1 = cChain.CreateTB(eFieldType.Other, "Extra1", sExtraDesc);}
            if (bAskDate)       {tbDate = cChain.CreateTB(eFieldType.Other, "Date", sDateDesc);}
            if (bAskLabelQty)   { tbLabelQty = cChain.CreateTB(eFieldType.Other, "LabelQty", "Label Qty"); }

            Controls.Add(cChain.AddButtons());
            gmdlMenus.AddQueries(this);
            gmdlMenus.AddModules(this);
            gmdlMenus.AddHelp(this);
            gmdlMenus.AddContextMenu(this);
            imgSignal = NetworkStatus.CreateImage();
            Controls.Add(imgSignal);

      
            // Window.Restore brings back the saved window state, and its result is kept in
            // bMaximized.
            bMaximized = Window.Restore(this);

            // The handler is attached for later activations and also called once here, because the
            // form is already active when Load finishes.
            this.Activated += frm_Activated;
            frm_Activated(sender, e);
        }


        public clsFrmLabels():base(SelbeNo.gclsInfo.eProgram.eLabels)
        {
            // Load is hooked before Start runs, so frm_Load fires when the form is first shown.
            this.Load += new System.EventHandler(frm_Load);
            Start("Labels", "Labels");
        }

    }
}
