/*
 * Runs the application's main loop from a hidden form. Once the system has initialized, the loop
 * keeps showing the program menu and then the form for the current program until the user exits.
 * Load runs setup once and hooks Activated, and the first activation queues ChangeProgram with
 * BeginInvoke; ChangeProgram hides the form and spins on ProgramRunning. Each pass of
 * ProgramRunning may ask for the employee, shows pending notifications, shows the menu when
 * ExitToProgramForm is set, reopens databases when the program has changed and opens the matching
 * modal form. Its result decides whether the loop goes on; false leads to ExitSystem and closing
 * this form.
 */
using SelbeNo.My;
using System;
using System.Windows.Forms;

namespace SelbeNo
{

    class clsFrmRunLoop : DirectForm
    {

        #region Settings
        /// <summary>
        /// Set when ChangeProgram starts and never cleared, so later activations and repeat calls
        /// return at once.
        /// </summary>
        private bool LoopRunning;
        /// <summary>
        /// Set on activation and cleared on deactivation, so a second Activated event on an active
        /// form does not queue another loop.
        /// </summary>
        private bool IsActive;
        /// <summary>
        /// True once the employee dialog is accepted; a Retry from the menu clears it so the next
        /// pass asks again.
        /// </summary>
        private bool AskedEmployee;
        /// <summary>
        /// Makes the Load handler's setup run only once.
        /// </summary>
        private bool Loaded;
        #endregion

        private void frmRunLoop_Activated(object sender, EventArgs e)
        {
            //Stops recursion.
            if (LoopRunning || IsActive) { return; };

            IsActive = true;
            //Show if not.
            if (MyProject.Forms.Splash.Visible) { MyProject.Forms.Splash.Hide(); };
            // The form is shown here and hidden again at the start of ChangeProgram.
            this.Visible = true;

            //Start Program.
            CallChangeProgram CCP = new CallChangeProgram(this.ChangeProgram);
            // BeginInvoke queues ChangeProgram on the UI message queue, so it runs after this
            // handler returns rather than inside it; the whole loop then lives in that queued
            // call.
            this.BeginInvoke(CCP);
        }

        public override bool PerformPost()
        {
            // Nothing is posted from this form, so this always reports false.
            bool functionReturnValue = false;
            return functionReturnValue;
        }

        private void frmRunLoop_Deactivate(object sender, EventArgs e)
        {

            // Clearing the flag lets a later activation pass the IsActive check, though it still
            // stops at LoopRunning once the loop has started.
            IsActive = false;


        }
        #region DirectForm

        public clsFrmRunLoop() : base(gclsInfo.eProgram.eUnknown)
        {
            // Activated is not hooked here; Load hooks it only after the system has initialized.
            base.Load += frmRunLoop_Load;
            base.Deactivate += frmRunLoop_Deactivate;
            this.Start("mRunLoop", GlobalInfo.gblSystemName);
        }

        private void frmRunLoop_Load(object sender, EventArgs e)
        {


            //Stops re-load recursion.
            if (Loaded) { return; };
            Loaded = true;

            //Ready the window.
            Window.GlobalFormSetup(this);
            gmdlMain.LoadImages();

            //Program Check.
            if (!gmdlMain.InitializeSystem())
            {
                // When initialization fails the system exits and Activated is never hooked, so the
                // loop never starts.
                gmdlMain.ExitSystem();
                return;
            }

            Window.GlobalFormSetup(this);

            //Load.
            base.Activated += frmRunLoop_Activated;
            // Calling the handler directly starts the loop without waiting for another activation
            // event.
            this.frmRunLoop_Activated(sender, e);
        }
        #endregion

        #region Main Loop
        /// <summary>
        /// Delegate type that lets ChangeProgram be queued with BeginInvoke.
        /// </summary>
        private delegate void CallChangeProgram();
        private void ChangeProgram()
        {

            //Stops recursion.
            if ((LoopRunning)) { return; };

            LoopRunning = true;
            // The host form stays hidden while the program forms are shown as dialogs on top of
            // it.
            base.Visible = false;

            //Start the program back at the beginning.
            GlobalInfo.gblMenuNumber = GlobalInfo.Info.StartMenu;

            // The loop body is empty: ProgramRunning does all the work, and the loop repeats while
            // it returns true. Every modal form runs inside this single call on the UI thread.
            do
            {
            }
            //While not exiting.
            while (!(ProgramRunning() == false));

            // Reached once ProgramRunning returns false, whether through cancel, abort or a clear
            // ExitToProgramForm.
            gmdlMain.ExitSystem();
            this.Close();
        }

        internal void Reset()
        {
            //Close all forms.
            int cnt = MyProject.MyForms.Forms.Count;
            // The count is read once before the loop; any exception from closing a form is
            // swallowed and the loop moves on to the next index.
            for (int i = 0; i <= cnt - 1; i++)
            {
                Form Frm = (Form)MyProject.MyForms.Forms[i];
                try
                {
                    if (Frm != MyProject.Forms.frmRunLoop && Frm != MyProject.Forms.gfrmProgram)
                    {
                        Frm.Close();
                    }
                }
                catch
                {
                }
            }
            // The program form is closed last, outside the loop that skips it.
            MyProject.Forms.gfrmProgram.Close();
        }


        private bool ProgramRunning()
        {
            bool functionReturnValue = false;

            // Exiting is checked first, so no dialog opens once shutdown has begun.
            if (gmdlMain.Exiting) return false;
            // r starts as 0 (DialogResult.None), so a pass that shows no form leaves
            // ExitToProgramForm unchanged at the end.
            DialogResult r = 0;

            //Perform employee check if we have one.
            if ((GlobalInfo.Info.EmployeeCheck != gclsInfo.eEmployeeCheck.DoNotAsk) & (!AskedEmployee))
            {
                // Cancelling the employee dialog ends the loop; accepting it marks the employee as
                // asked and flags the buttons for reload.
                if (MyProject.Forms.frmEmployee.ShowDialog() == DialogResult.Cancel)
                {
                    return false;
                }
                else
                {
                    AskedEmployee = true;
                    GlobalInfo.gblReloadButtons = true;
                };
            }
            ;

            // Pending notes are shown on every pass before the menu.
            ShowNotifications();
            //This form is used as a requester and displayer.
            //Exit to main.
            if (gmdlMain.ExitToProgramForm)
            {
                // ShowDialog cannot be called on a form that is already visible, so the menu form
                // is hidden first.
                if (MyProject.Forms.gfrmProgram.Visible)
                    MyProject.Forms.gfrmProgram.Hide();
                r = MyProject.Forms.gfrmProgram.ShowDialog();
                switch (r)
                {
                    // Back out of the menu.
                    case DialogResult.Cancel:
                        // Cancel steps back one menu unless already at 0 or the start menu, which
                        // ends the loop. With start menu 1, menu 5 and previous 2, the menu
                        // becomes 2 and previous becomes 0; a further Cancel goes to 0, and one
                        // after that returns false.
                        if (GlobalInfo.gblMenuNumber > 0 && GlobalInfo.gblMenuNumber != GlobalInfo.Info.StartMenu)
                        {
                            //Perform increment restart.
                            GlobalInfo.gblMenuNumber = GlobalInfo.gblPreviousMenu;
                            GlobalInfo.gblPreviousMenu = 0;
                            GlobalInfo.gblReloadButtons = true;
                            GlobalInfo.gblProgram = gclsInfo.eProgram.eUnknown;
                        }
                        else
                        {
                            return false;
                        }

                        break;
                    // On Request of Close Program.
                    case DialogResult.Abort:
                        // functionReturnValue is still false here, so Abort ends the loop.
                        return functionReturnValue;

                    // Back to Employee Login.
                    case DialogResult.Retry:
                        // Retry clears the program and the asked flag, so the next pass asks for
                        // the employee again.
                        GlobalInfo.gblProgram = gclsInfo.eProgram.eUnknown;
                        AskedEmployee = false;
                        break;
                }
                // Exiting is checked again because the menu dialog may have started shutdown.
                if (gmdlMain.Exiting)
                    return false;
            }

            //Check for program changes.
            if (GlobalInfo.gblProgram != GlobalInfo.Info.Program)
            {
                // Info.Program is changed before Read, so Read runs for the new program.
                GlobalInfo.Info.Program = GlobalInfo.gblProgram;
                GlobalInfo.Info.Read();
                //Open relevant databases.
                if (!GlobalInfo.OpenDatabases(false))
                    return true;
            }
            ;

            //Used on HandHeld to highlight the first panel.
            GlobalInfo.gblFormStart = true;

            MyProject.Forms.gfrmMain = null;

            //Start the right form.
            switch (GlobalInfo.gblProgram)
            {
                // Each case shows one modal form and keeps its result in r, and many programs
                // share gfrmMain. Values with no case, eUnknown among them, open nothing here, and
                // r keeps the menu result or 0.
                case gclsInfo.eProgram
                    .eAdjustments:
                    r = MyProject.Forms.frmAdjustments.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eBackflush:
                    r = MyProject.Forms.frmBackFlush.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eBinTransfer:
                    r = MyProject.Forms.frmBinTransfer.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eIssues:
                    r = MyProject.Forms.frmJobIssues.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eJobReceipt:
                    r = MyProject.Forms.clsFrmJobReceipts.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eMove:
                    r = MyProject.Forms.gfrmMain.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eOperations:
                    r = MyProject.Forms.gfrmMain.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eOutfield:
                    r = MyProject.Forms.gfrmMain.ShowDialog();
                    break;
                // These programs all fall through to the same gfrmMain dialog.
                case gclsInfo.eProgram
                    .eReceipt:
                case gclsInfo.eProgram
                    .eShipping:
                case gclsInfo.eProgram
                    .eVerify:
                case gclsInfo.eProgram
                    .eWavePicking:
                case gclsInfo.eProgram
                    .eLCTVerification:
                case gclsInfo.eProgram
                    .eReplenishment:
                case gclsInfo.eProgram
                    .eVMI:
                case gclsInfo.eProgram
                    .ePickToLP:
                case gclsInfo.eProgram
                    .eBulkJobIssues:
                    r = MyProject.Forms.gfrmMain.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eStockTake:
                    r = MyProject.Forms.gfrmMain.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eTransfer:
                    r = MyProject.Forms.gfrmMain.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eWarehouse:
                    r = MyProject.Forms.frmWarehouse.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eClock:
                    r = MyProject.Forms.ltmMenu.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eObservation:
                    r = MyProject.Forms.gfrmMain.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eTickets:
                    r = MyProject.Forms.frmJobAllocations.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eDirectReceipt:
                    r = MyProject.Forms.frmDirectReceiving.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eStockChange:
                    r = MyProject.Forms.frmStockChange.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eWIPReceipt:
                    r = MyProject.Forms.frmGITIn.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eDirectStockTake:
                    r = MyProject.Forms.frmDirectStockTake.ShowDialog();
                    break;
                case gclsInfo.eProgram
                    .eLabels:
                        r = MyProject.Forms.frmLabels.ShowDialog();
                        break;
                case gclsInfo.eProgram
                    .eRequisitions:
                        r = MyProject.Forms.frmDirectRequisitions.ShowDialog();
                        break;
                case gclsInfo.eProgram
                    .eKitIssues:
                        r = MyProject.Forms.clsFrmKitIssues.ShowDialog();
                        break;
                case gclsInfo.eProgram
                    .eRestart:
                        if (!(GlobalInfo.gblMenuAction == null)) 
                            GlobalInfo.gblMenuAction(new object());
                        GlobalInfo.gblMenuAction = null;
                        GlobalInfo.gblReloadButtons = true;
                        break;
                    case gclsInfo.eProgram.eLPLabel:
                        r = MyProject.Forms.clsFrmLPLabel.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPJobReceipt:
                        r = MyProject.Forms.clsFrmLPJobReceipt.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPJobIssues:
                        r = MyProject.Forms.clsFrmLPJobIssues.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPBinTransfer:
                        r = MyProject.Forms.clsFrmLPBinTransfers.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPWhseTransfer:
                        r = MyProject.Forms.clsFrmLPWhseTransfers.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPPOReceipt:
                        r = MyProject.Forms.gfrmMain.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPAdd:
                        r = MyProject.Forms.clsFrmLPAdd.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPAddPlate:
                        r = MyProject.Forms.clsFrmLPAddPlate.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPAddStock:
                        r = MyProject.Forms.clsFrmLPAddStock.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPDelPlate:
                        r = MyProject.Forms.clsFrmLPDelPlate.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPDelStock:
                        r = MyProject.Forms.clsFrmLPDelStock.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPUpdate:
                        r = MyProject.Forms.clsFrmLPUpdate.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPAcceptance:
                        r = MyProject.Forms.clsFrmLPAcceptance.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPBuildKit:
                        r = MyProject.Forms.clsFrmLPBuildKit.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eSOTransfer:
                        r = MyProject.Forms.clsFrmSOTransfers.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eSOAllocations:
                        r = MyProject.Forms.clsFrmSOAllocations.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPAdjustments:
                        r = MyProject.Forms.clsFrmLPAdjustments.ShowDialog();
                        break;

                    case gclsInfo.eProgram.eLPStockTakeBinSummary:
                        r = MyProject.Forms.clsFrmLPStockTake.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPSplit:
                        r = MyProject.Forms.clsFrmLPSplit.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPVerify:
                        r = MyProject.Forms.clsFrmLPVerify.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPInterCompany:
                        r = MyProject.Forms.clsFrmLPInterCompany.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPClockOn:
                        r = MyProject.Forms.gfrmMain.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPStockTransfer:
                        r = MyProject.Forms.clsFrmLPStockTransfer.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPCheck:
                        r = MyProject.Forms.clsFrmLPCheck.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPMerge:
                        r = MyProject.Forms.clsFrmLPMerge.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eShipmentLoading:
                        r = MyProject.Forms.FrmShipmentLoading.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eShipmentRelease:
                        r = MyProject.Forms.FrmShipmentRelease.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eDocuments:
                        r = MyProject.Forms.frmDocuments.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPJobIssuesNegative:
                        r = MyProject.Forms.clsFrmLPJobIssuesNegative.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eInspectionReceiptPO:
                        r = MyProject.Forms.frmInspectionReceiptPO.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eInspectionReceiptWIP:
                        r = MyProject.Forms.frmInspectionReceiptWIP.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPFinishing:
                        r = MyProject.Forms.clsfrmLPFinishing.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPHoldOn:
                        r = MyProject.Forms.clsFrmLPHoldOn.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPHoldOff:
                        r = MyProject.Forms.clsFrmLPHoldOff.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eExpenses:
                        r = MyProject.Forms.frmExpenses.ShowDialog();
                        break;
                    case gclsInfo.eProgram.ePhysicals:
                        r = MyProject.Forms.frmPhysicals.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eReceipts:
                        r = MyProject.Forms.frmReceipts.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPJobReceiptByLP:
                        r = MyProject.Forms.clsFrmLPJobReceiptByLP.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPPOReceiptByLP:
                        r = MyProject.Forms.clsFrmLPPOReceiptByLP.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPStatusChange:
                        r = MyProject.Forms.clsFrmLPStatusChange.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPStockTakeByLP:
                        r = MyProject.Forms.gfrmMain.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eJobReservations:
                        r = MyProject.Forms.frmJobReservations.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPReceiptFromInspection:
                        r = MyProject.Forms.clsFrmLPReceiptFromInspection.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eLPWhseTransferSummaryByLP:
                        r = MyProject.Forms.gfrmMain.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eDirectCycleCounting:
                        r = MyProject.Forms.frmDirectCycleCounting.ShowDialog();
                        break;
                    case gclsInfo.eProgram.eCustomLPSummary:
                        r = MyProject.Forms.gfrmMain.ShowDialog();
                        break;
                }
            ;

            //Custom programs.
            if ((int)GlobalInfo.gblProgram >= 1000)
            {
                // Only a loaded custom forms file has the forms to build.
                if (GlobalInfo.gblCustomFormsLoaded)
                    r = MyProject.Forms.clsFrmCustom((int)GlobalInfo.gblProgram - 1000).ShowDialog();
                else
                    Window.mBoxError("Custom forms not loaded");
            }
            ;

            //Post Options.
            if (r == DialogResult.Ignore) gmdlMain.ExitToProgramForm = true;
            return gmdlMain.ExitToProgramForm;
        }

        public void ShowNotifications()
        {
            // Each note is shown as its own modal box, and all notes are then cleared so they are
            // not shown again.
            foreach (string Note in GlobalInfo.Info.Notes())
                Window.mBox(Note, "Notification");
            GlobalInfo.Info.ClearNotes();
        }
        #endregion

        public void TEST()
        {
            // Starts the program at a fixed path and blocks the calling thread until it exits.
            System.Diagnostics.Process process = null;
            process = new System.Diagnostics.Process();
            process.StartInfo.FileName = @"\Program Files\SmartDeviceProject1\SmartDeviceProject1.exe";
            process.Start();
            process.WaitForExit();
            process = null;


        }
    }
}
