using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace SelbeNo.My
{
    internal sealed class MyProject
    {
        private static MyForms forms;

        public static MyForms Forms
        {
            get
            {
                if (forms == null)
                {
                    forms = new MyForms();
                }
                return forms;
            }
        }

        internal sealed class MyForms
        {
            private List<clsFrmCustom> clsFrmCustom_instance = new List<clsFrmCustom>();

            private List<bool> clsFrmCustom_isCreating = new List<bool>();


            public clsFrmCustom clsFrmCustom(int index)
            {
                while (clsFrmCustom_instance.Count - 1 < index)
                {
                    clsFrmCustom_instance.Add(null);
                    clsFrmCustom_isCreating.Add(false);
                }
                clsFrmCustom instance = clsFrmCustom_instance[index];
                bool isCreating = clsFrmCustom_isCreating[index];
                clsFrmCustom result = GetForm(ref instance, ref isCreating);
                clsFrmCustom_instance[index] = instance;
                clsFrmCustom_isCreating[index] = isCreating;
                return result;
            }


            public static ArrayList Forms = new ArrayList();


            public MyForms()
            {
            }

            private static T GetForm<T>(ref T instance, ref bool isCreating) where T : Form, new()
            {
                if ((instance == null) || (instance.IsDisposed == true))
                {
                    if (isCreating == true)
                    {
                        throw new InvalidOperationException("WinForms_RecursiveFormCreate");
                    }
                    isCreating = true;
                    try
                    {
                        instance = new T();
                        Forms.Add(instance);
                    }
                    catch (TargetInvocationException TargetInvocationExceptionAccess)
                    {
                        throw new InvalidOperationException("WinForms_SeeInnerException", TargetInvocationExceptionAccess.InnerException);
                    }
                    finally
                    {
                        isCreating = false;
                    }
                }
                return instance;
            }


            internal static void SetForm<T>(ref T instance, T value) where T : Form
            {
                if (instance != value)
                {
                    if (value == null)
                    {
                        instance.Dispose();
                        Forms.Remove(instance);
                        instance = null;
                    }
                    else
                    {
                        throw new ArgumentException("Property can only be set to null");
                    }
                }
            }

            public static void ClearAllForms()
            {
                for (int Ix = Forms.Count - 1; Ix >= 1; Ix--)
                {
                    try
                    {
                        Form frm = (Form)Forms[Ix];
                        string n = frm.ToString();
                        if (!n.Contains("clsFrmRunLoop") && !n.Contains("gfrmProgram") && !n.Contains("clsFrmEmployee"))
                        {
                            SetForm<Form>(ref frm, null);
                            frm = null;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }


            private gfrmOptional gfrmOptional_instance;

            private bool gfrmOptional_isCreating;

            public gfrmOptional gfrmOptional
            {
                [DebuggerStepThrough]
                get { return GetForm(ref gfrmOptional_instance, ref gfrmOptional_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref gfrmOptional_instance, value); }
            }

            private clsFrmLPAcceptance clsFrmLPAcceptance_instance;

            private bool clsFrmLPAcceptance_isCreating;

            public clsFrmLPAcceptance clsFrmLPAcceptance
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPAcceptance_instance, ref clsFrmLPAcceptance_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPAcceptance_instance, value); }
            }

            private clsFrmLots frmLots_instance;

            private bool frmLots_isCreating;

            public clsFrmLots frmLots
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmLots_instance, ref frmLots_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmLots_instance, value); }
            }

            private gfrmCodes gfrmCodes_instance;

            private bool gfrmCodes_isCreating;

            public gfrmCodes gfrmCodes
            {
                [DebuggerStepThrough]
                get { return GetForm(ref gfrmCodes_instance, ref gfrmCodes_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref gfrmCodes_instance, value); }
            }

            private gfrmSettings gfrmSettings_instance;

            private bool gfrmSettings_isCreating;

            public gfrmSettings gfrmSettings
            {
                [DebuggerStepThrough]
                get { return GetForm(ref gfrmSettings_instance, ref gfrmSettings_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref gfrmSettings_instance, value); }
            }

            private clsFrmDirectStockTake frmDirectStockTake_instance;

            private bool frmDirectStockTake_isCreating;

            public clsFrmDirectStockTake frmDirectStockTake
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmDirectStockTake_instance, ref frmDirectStockTake_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmDirectStockTake_instance, value); }
            }

            private clsFrmDirectCycleCounting frmDirectCycleCounting_instance;

            private bool frmDirectCycleCounting_isCreating;

            public clsFrmDirectCycleCounting frmDirectCycleCounting
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmDirectCycleCounting_instance, ref frmDirectCycleCounting_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmDirectCycleCounting_instance, value); }
            }

            private clsFrmLPUpdate clsFrmLPUpdate_instance;

            private bool clsFrmLPUpdate_isCreating;

            public clsFrmLPUpdate clsFrmLPUpdate
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPUpdate_instance, ref clsFrmLPUpdate_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPUpdate_instance, value); }
            }

            private gfrmProgram gfrmProgram_instance;

            private bool gfrmProgram_isCreating;

            public gfrmProgram gfrmProgram
            {
                get { return GetForm(ref gfrmProgram_instance, ref gfrmProgram_isCreating); }
                set { SetForm(ref gfrmProgram_instance, value); }
            }

            private clsFrmEmployee frmEmployee_instance;

            private bool frmEmployee_isCreating;

            public clsFrmEmployee frmEmployee
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmEmployee_instance, ref frmEmployee_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmEmployee_instance, value); }
            }

            private clsFrmLPWhseTransfers clsFrmLPWhseTransfers_instance;

            private bool clsFrmLPWhseTransfers_isCreating;

            public clsFrmLPWhseTransfers clsFrmLPWhseTransfers
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPWhseTransfers_instance, ref clsFrmLPWhseTransfers_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPWhseTransfers_instance, value); }
            }

            private clsFrmLPAdjustments clsFrmLPAdjustments_instance;

            private bool clsFrmLPAdjustments_isCreating;

            public clsFrmLPAdjustments clsFrmLPAdjustments
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPAdjustments_instance, ref clsFrmLPAdjustments_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPAdjustments_instance, value); }
            }

            private clsFrmLPVerify clsFrmLPVerify_instance;

            private bool clsFrmLPVerify_isCreating;

            public clsFrmLPVerify clsFrmLPVerify
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPVerify_instance, ref clsFrmLPVerify_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPVerify_instance, value); }
            }

            private clsFrmLPSplit clsFrmLPSplit_instance;

            private bool clsFrmLPSplit_isCreating;

            public clsFrmLPSplit clsFrmLPSplit
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPSplit_instance, ref clsFrmLPSplit_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPSplit_instance, value); }
            }

            private clsFrmLPInterCompany clsFrmLPInterCompany_instance;

            private bool clsFrmLPInterCompany_isCreating;

            public clsFrmLPInterCompany clsFrmLPInterCompany
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPInterCompany_instance, ref clsFrmLPInterCompany_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPInterCompany_instance, value); }
            }

            private clsFrmLPStockTake clsFrmLPStockTake_instance;

            private bool clsFrmLPStockTake_isCreating;

            public clsFrmLPStockTake clsFrmLPStockTake
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPStockTake_instance, ref clsFrmLPStockTake_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPStockTake_instance, value); }
            }

            private clsFrmSOAllocations clsFrmSOAllocations_instance;

            private bool clsFrmSOAllocations_isCreating;

            public clsFrmSOAllocations clsFrmSOAllocations
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmSOAllocations_instance, ref clsFrmSOAllocations_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmSOAllocations_instance, value); }
            }

            private clsFrmGITIn frmGITIn_instance;

            private bool frmGITIn_isCreating;

            public clsFrmGITIn frmGITIn
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmGITIn_instance, ref frmGITIn_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmGITIn_instance, value); }
            }

            private clsFrmSOTransfers clsFrmSOTransfers_instance;

            private bool clsFrmSOTransfers_isCreating;

            public clsFrmSOTransfers clsFrmSOTransfers
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmSOTransfers_instance, ref clsFrmSOTransfers_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmSOTransfers_instance, value); }
            }

            private gfrmCreate gfrmCreate_instance;

            private bool gfrmCreate_isCreating;

            public gfrmCreate gfrmCreate
            {
                [DebuggerStepThrough]
                get { return GetForm(ref gfrmCreate_instance, ref gfrmCreate_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref gfrmCreate_instance, value); }
            }

            private clsFrmRunLoop frmRunLoop_instance;

            private bool frmRunLoop_isCreating;

            public clsFrmRunLoop frmRunLoop
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmRunLoop_instance, ref frmRunLoop_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmRunLoop_instance, value); }
            }

            private gfrmQuery gfrmQuery_instance;

            private bool gfrmQuery_isCreating;

            public gfrmQuery gfrmQuery
            {
                [DebuggerStepThrough]
                get { return GetForm(ref gfrmQuery_instance, ref gfrmQuery_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref gfrmQuery_instance, value); }
            }

            private gfrmDetails gfrmDetails_instance;

            private bool gfrmDetails_isCreating;

            public gfrmDetails gfrmDetails
            {
                [DebuggerStepThrough]
                get { return GetForm(ref gfrmDetails_instance, ref gfrmDetails_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref gfrmDetails_instance, value); }
            }

            private clsFrmWarehouse frmWarehouse_instance;

            private bool frmWarehouse_isCreating;

            public clsFrmWarehouse frmWarehouse
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmWarehouse_instance, ref frmWarehouse_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmWarehouse_instance, value); }
            }

            private clsFrmLabels frmLabels_instance;

            private bool frmLabels_isCreating;

            public clsFrmLabels frmLabels
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmLabels_instance, ref frmLabels_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmLabels_instance, value); }
            }

            private clsFrmDocuments frmDocuments_instance;

            private bool frmDocuments_isCreating;

            public clsFrmDocuments frmDocuments
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmDocuments_instance, ref frmDocuments_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmDocuments_instance, value); }
            }

            private SystemInfo SystemInfo_instance;

            private bool SystemInfo_isCreating;

            public SystemInfo SystemInfo
            {
                [DebuggerStepThrough]
                get { return GetForm(ref SystemInfo_instance, ref SystemInfo_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref SystemInfo_instance, value); }
            }

            private clsFrmStockChange frmStockChange_instance;

            private bool frmStockChange_isCreating;

            public clsFrmStockChange frmStockChange
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmStockChange_instance, ref frmStockChange_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmStockChange_instance, value); }
            }

            private ScanTest ScanTest_instance;

            private bool ScanTest_isCreating;

            public ScanTest ScanTest
            {
                [DebuggerStepThrough]
                get { return GetForm(ref ScanTest_instance, ref ScanTest_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref ScanTest_instance, value); }
            }

            private InputForm InputForm_instance;

            private bool InputForm_isCreating;

            public InputForm InputForm
            {
                [DebuggerStepThrough]
                get { return GetForm(ref InputForm_instance, ref InputForm_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref InputForm_instance, value); }
            }

            private Splash Splash_instance;

            private bool Splash_isCreating;

            public Splash Splash
            {
                get { return GetForm(ref Splash_instance, ref Splash_isCreating); }
                set { SetForm(ref Splash_instance, value); }
            }

            private gfrmItems gfrmItems_instance;

            private bool gfrmItems_isCreating;

            public gfrmItems gfrmItems
            {
                [DebuggerStepThrough]
                get { return GetForm(ref gfrmItems_instance, ref gfrmItems_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref gfrmItems_instance, value); }
            }

            private clsFrmBins frmBins_instance;

            private bool frmBins_isCreating;

            public clsFrmBins frmBins
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmBins_instance, ref frmBins_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmBins_instance, value); }
            }

            private clsFrmAdjustment frmAdjustments_instance;

            private bool frmAdjustments_isCreating;

            public clsFrmAdjustment frmAdjustments
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmAdjustments_instance, ref frmAdjustments_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmAdjustments_instance, value); }
            }

            private clsFrmExpenses frmExpenses_instance;

            private bool frmExpenses_isCreating;

            public clsFrmExpenses frmExpenses
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmExpenses_instance, ref frmExpenses_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmExpenses_instance, value); }
            }

            private clsFrmPhysicals frmPhysicals_instance;

            private bool frmPhysicals_isCreating;

            public clsFrmPhysicals frmPhysicals
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmPhysicals_instance, ref frmPhysicals_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmPhysicals_instance, value); }
            }

            private clsFrmReceipts frmReceipts_instance;

            private bool frmReceipts_isCreating;

            public clsFrmReceipts frmReceipts
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmReceipts_instance, ref frmReceipts_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmReceipts_instance, value); }
            }

            private clsFrmShipmentLoading FrmShipmentLoading_instance;

            private bool FrmShipmentLoading_isCreating;

            public clsFrmShipmentLoading FrmShipmentLoading
            {
                [DebuggerStepThrough]
                get { return GetForm(ref FrmShipmentLoading_instance, ref FrmShipmentLoading_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref FrmShipmentLoading_instance, value); }
            }

            private clsFrmShipmentRelease FrmShipmentRelease_instance;

            private bool FrmShipmentRelease_isCreating;

            public clsFrmShipmentRelease FrmShipmentRelease
            {
                [DebuggerStepThrough]
                get { return GetForm(ref FrmShipmentRelease_instance, ref FrmShipmentRelease_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref FrmShipmentRelease_instance, value); }
            }

            private gfrmUpdate gfrmUpdate_instance;

            private bool gfrmUpdate_isCreating;

            public gfrmUpdate gfrmUpdate
            {
                [DebuggerStepThrough]
                get { return GetForm(ref gfrmUpdate_instance, ref gfrmUpdate_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref gfrmUpdate_instance, value); }
            }

            private ltmAssignIC ltmAssignIC_instance;

            private bool ltmAssignIC_isCreating;

            public ltmAssignIC ltmAssignIC
            {
                [DebuggerStepThrough]
                get { return GetForm(ref ltmAssignIC_instance, ref ltmAssignIC_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref ltmAssignIC_instance, value); }
            }

            private clsFrmDefaultBin frmDefaultBin_instance;

            private bool frmDefaultBin_isCreating;

            public clsFrmDefaultBin frmDefaultBin
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmDefaultBin_instance, ref frmDefaultBin_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmDefaultBin_instance, value); }
            }

            private clsFrmBackFlush frmBackFlush_instance;

            private bool frmBackFlush_isCreating;

            public clsFrmBackFlush frmBackFlush
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmBackFlush_instance, ref frmBackFlush_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmBackFlush_instance, value); }
            }

            private clsFrmDirectReceiving frmDirectReceiving_instance;

            private bool frmDirectReceiving_isCreating;

            public clsFrmDirectReceiving frmDirectReceiving
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmDirectReceiving_instance, ref frmDirectReceiving_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmDirectReceiving_instance, value); }
            }

            private clsFrmInspectionReceiptPO frmInspectionReceiptPO_instance;

            private bool FrmInspectionReceiptPO_isCreating;

            public clsFrmInspectionReceiptPO frmInspectionReceiptPO
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmInspectionReceiptPO_instance, ref FrmInspectionReceiptPO_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmInspectionReceiptPO_instance, value); }
            }

            private clsFrmInspectionReceiptWIP frmInspectionReceiptWIP_instance;

            private bool FrmInspectionReceiptWIP_isCreating;

            public clsFrmInspectionReceiptWIP frmInspectionReceiptWIP
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmInspectionReceiptWIP_instance, ref FrmInspectionReceiptWIP_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmInspectionReceiptWIP_instance, value); }
            }

            private clsFrmBackground frmBackground_instance;

            private bool frmBackground_isCreating;

            public clsFrmBackground frmBackground
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmBackground_instance, ref frmBackground_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmBackground_instance, value); }
            }

            private clsFrmBinTransfer frmBinTransfer_instance;

            private bool frmBinTransfer_isCreating;

            public clsFrmBinTransfer frmBinTransfer
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmBinTransfer_instance, ref frmBinTransfer_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmBinTransfer_instance, value); }
            }

            private ltmMenu ltmMenu_instance;

            private bool ltmMenu_isCreating;

            public ltmMenu ltmMenu
            {
                [DebuggerStepThrough]
                get { return GetForm(ref ltmMenu_instance, ref ltmMenu_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref ltmMenu_instance, value); }
            }

            private ltmReviewLoad ltmReviewLoad_instance;

            private bool ltmReviewLoad_isCreating;

            public ltmReviewLoad ltmReviewLoad
            {
                [DebuggerStepThrough]
                get { return GetForm(ref ltmReviewLoad_instance, ref ltmReviewLoad_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref ltmReviewLoad_instance, value); }
            }

            private clsFrmJobAllocations frmJobAllocations_instance;

            private bool frmJobAllocations_isCreating;

            public clsFrmJobAllocations frmJobAllocations
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmJobAllocations_instance, ref frmJobAllocations_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmJobAllocations_instance, value); }
            }

            private gfrmMain gfrmMain_instance;

            private bool gfrmMain_isCreating;

            public gfrmMain gfrmMain
            {
                [DebuggerStepThrough]
                get { return GetForm(ref gfrmMain_instance, ref gfrmMain_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref gfrmMain_instance, value); }
            }

            private clsFrmJobIssues frmJobIssues_instance;

            private bool frmJobIssues_isCreating;

            public clsFrmJobIssues frmJobIssues
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmJobIssues_instance, ref frmJobIssues_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmJobIssues_instance, value); }
            }

            private clsFrmJobIssues frmJobReservations_instance;

            private bool frmJobReservations_isCreating;

            public clsFrmJobIssues frmJobReservations
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmJobReservations_instance, ref frmJobReservations_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmJobReservations_instance, value); }
            }

            private gfrmNew gfrmNew_instance;

            private bool gfrmNew_isCreating;

            public gfrmNew gfrmNew
            {
                [DebuggerStepThrough]
                get { return GetForm(ref gfrmNew_instance, ref gfrmNew_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref gfrmNew_instance, value); }
            }

            private ltmUnAssignIC ltmUnAssignIC_instance;

            private bool ltmUnAssignIC_isCreating;

            public ltmUnAssignIC ltmUnAssignIC
            {
                [DebuggerStepThrough]
                get { return GetForm(ref ltmUnAssignIC_instance, ref ltmUnAssignIC_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref ltmUnAssignIC_instance, value); }
            }

            private ltmUnitStatus ltmUnitStatus_instance;

            private bool ltmUnitStatus_isCreating;

            public ltmUnitStatus ltmUnitStatus
            {
                [DebuggerStepThrough]
                get { return GetForm(ref ltmUnitStatus_instance, ref ltmUnitStatus_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref ltmUnitStatus_instance, value); }
            }

            private clsFrmConnection frmConnection_instance;

            private bool frmConnection_isCreating;

            public clsFrmConnection frmConnection
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmConnection_instance, ref frmConnection_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmConnection_instance, value); }
            }

            private clsFrmDirectRequisitions frmDirectRequisitions_instance;

            private bool frmDirectRequisitions_isCreating;

            public clsFrmDirectRequisitions frmDirectRequisitions
            {
                [DebuggerStepThrough]
                get { return GetForm(ref frmDirectRequisitions_instance, ref frmDirectRequisitions_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref frmDirectRequisitions_instance, value); }
            }

            private clsFrmJobReceipts clsFrmJobReceipts_instance;

            private bool clsFrmJobReceipts_isCreating;

            public clsFrmJobReceipts clsFrmJobReceipts
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmJobReceipts_instance, ref clsFrmJobReceipts_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmJobReceipts_instance, value); }
            }

            private clsFrmKitIssues clsFrmKitIssues_instance;

            private bool clsFrmKitIssues_isCreating;

            public clsFrmKitIssues clsFrmKitIssues
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmKitIssues_instance, ref clsFrmKitIssues_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmKitIssues_instance, value); }
            }

            private clsFrmLPLabel clsFrmLPAdd_instance;

            private bool clsFrmLPAdd_isCreating;

            public clsFrmLPLabel clsFrmLPAdd
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPAdd_instance, ref clsFrmLPAdd_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPAdd_instance, value); }
            }

            private clsFrmLPAddPlate clsFrmLPAddPlate_instance;

            private bool clsFrmLPAddPlate_isCreating;

            public clsFrmLPAddPlate clsFrmLPAddPlate
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPAddPlate_instance, ref clsFrmLPAddPlate_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPAddPlate_instance, value); }
            }

            private clsFrmLPAddStock clsFrmLPAddStock_instance;

            private bool clsFrmLPAddStock_isCreating;

            public clsFrmLPAddStock clsFrmLPAddStock
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPAddStock_instance, ref clsFrmLPAddStock_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPAddStock_instance, value); }
            }

            private clsFrmLPCheck clsFrmLPCheck_instance;

            private bool clsFrmLPCheck_isCreating;

            public clsFrmLPCheck clsFrmLPCheck
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPCheck_instance, ref clsFrmLPCheck_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPCheck_instance, value); }
            }

            private clsFrmLPBinTransfers clsFrmLPBinTransfers_instance;

            private bool clsFrmLPBinTransfers_isCreating;

            public clsFrmLPBinTransfers clsFrmLPBinTransfers
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPBinTransfers_instance, ref clsFrmLPBinTransfers_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPBinTransfers_instance, value); }
            }

            private clsFrmLPJobReceiptByLP clsFrmLPJobReceiptByLP_instance;

            private bool clsFrmLPJobReceiptByLP_isCreating;

            public clsFrmLPJobReceiptByLP clsFrmLPJobReceiptByLP
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPJobReceiptByLP_instance, ref clsFrmLPJobReceiptByLP_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPJobReceiptByLP_instance, value); }
            }

            private clsFrmLPReceiptFromInspection clsFrmLPReceiptFromInspection_instance;

            private bool clsFrmLPReceiptFromInspection_isCreating;

            public clsFrmLPReceiptFromInspection clsFrmLPReceiptFromInspection
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPReceiptFromInspection_instance, ref clsFrmLPReceiptFromInspection_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPReceiptFromInspection_instance, value); }
            }

            private clsFrmLPPOReceiptByLP clsFrmLPPOReceiptByLP_instance;

            private bool clsFrmLPPOReceiptByLP_isCreating;

            public clsFrmLPPOReceiptByLP clsFrmLPPOReceiptByLP
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPPOReceiptByLP_instance, ref clsFrmLPPOReceiptByLP_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPPOReceiptByLP_instance, value); }
            }

            private clsFrmLPJobIssues clsFrmLPJobIssues_instance;

            private bool clsFrmLPJobIssues_isCreating;

            public clsFrmLPJobIssues clsFrmLPJobIssues
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPJobIssues_instance, ref clsFrmLPJobIssues_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPJobIssues_instance, value); }
            }

            private clsFrmLPJobIssuesNegative clsFrmLPJobIssuesNegative_instance;

            private bool clsFrmLPJobIssuesNegative_isCreating;

            public clsFrmLPJobIssuesNegative clsFrmLPJobIssuesNegative
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPJobIssuesNegative_instance, ref clsFrmLPJobIssuesNegative_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPJobIssuesNegative_instance, value); }
            }

            private clsFrmLPBuildKit clsFrmLPBuildKit_instance;

            private bool clsFrmLPBuildKit_isCreating;

            public clsFrmLPBuildKit clsFrmLPBuildKit
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPBuildKit_instance, ref clsFrmLPBuildKit_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPBuildKit_instance, value); }
            }

            private clsFrmLPDelPlate clsFrmLPDelPlate_instance;

            private bool clsFrmLPDelPlate_isCreating;

            public clsFrmLPDelPlate clsFrmLPDelPlate
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPDelPlate_instance, ref clsFrmLPDelPlate_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPDelPlate_instance, value); }
            }

            private clsFrmLPDelStock clsFrmLPDelStock_instance;

            private bool clsFrmLPDelStock_isCreating;

            public clsFrmLPDelStock clsFrmLPDelStock
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPDelStock_instance, ref clsFrmLPDelStock_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPDelStock_instance, value); }
            }

            private clsFrmLPStockTransfer clsFrmLPStockTransfer_instance;

            private bool clsFrmLPStockTransfer_isCreating;

            public clsFrmLPStockTransfer clsFrmLPStockTransfer
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPStockTransfer_instance, ref clsFrmLPStockTransfer_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPStockTransfer_instance, value); }
            }

            private clsFrmLPJobReceipt clsFrmLPJobReceipt_instance;

            private bool clsFrmLPJobReceipt_isCreating;

            public clsFrmLPJobReceipt clsFrmLPJobReceipt
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPJobReceipt_instance, ref clsFrmLPJobReceipt_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPJobReceipt_instance, value); }
            }

            private clsFrmLPLabel clsFrmLPLabel_instance;

            private bool clsFrmLPLabel_isCreating;

            public clsFrmLPLabel clsFrmLPLabel
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPLabel_instance, ref clsFrmLPLabel_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPLabel_instance, value); }
            }

            private clsfrmLPFinishing clsfrmLPFinishing_instance;

            private bool clsfrmLPFinishing_isCreating;

            public clsfrmLPFinishing clsfrmLPFinishing
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsfrmLPFinishing_instance, ref clsfrmLPFinishing_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsfrmLPFinishing_instance, value); }
            }

            private clsFrmLPMerge clsFrmLPMerge_instance;

            private bool clsFrmLPMerge_isCreating;

            public clsFrmLPMerge clsFrmLPMerge
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPMerge_instance, ref clsFrmLPMerge_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPMerge_instance, value); }
            }

            private clsFrmLPHoldOn clsFrmLPHoldOn_instance;

            private bool clsFrmLPHoldOn_isCreating;

            public clsFrmLPHoldOn clsFrmLPHoldOn
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPHoldOn_instance, ref clsFrmLPHoldOn_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPHoldOn_instance, value); }
            }

            private clsFrmLPHoldOff clsFrmLPHoldOff_instance;

            private bool clsFrmLPHoldOff_isCreating;

            public clsFrmLPHoldOff clsFrmLPHoldOff
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPHoldOff_instance, ref clsFrmLPHoldOff_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPHoldOff_instance, value); }
            }

            private clsFrmLPStatusChange clsFrmLPStatusChange_instance;

            private bool clsFrmLPStatusChange_isCreating;

            public clsFrmLPStatusChange clsFrmLPStatusChange
            {
                [DebuggerStepThrough]
                get { return GetForm(ref clsFrmLPStatusChange_instance, ref clsFrmLPStatusChange_isCreating); }
                [DebuggerStepThrough]
                set { SetForm(ref clsFrmLPStatusChange_instance, value); }
            }
        }
    }
}
