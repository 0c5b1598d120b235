/*
 * Names fixed numeric codes used across the data layer. The numbers are explicit and often
 * non-contiguous, and several enums hold single characters cast to int, so a member's value is its
 * character code, e.g. CDCType.Dispense is 'D', 68. Some enums share numbers so values can be cast
 * across: MedicationOrderAvailableStatus reuses MedOrderStatus, PharmacyCheckStatus matches
 * EventStatus 157 to 159, and DEALevel shares DEAOTC and DEALegend with AccessRight. Renumbering a
 * member changes what any stored number means.
 */
namespace BRILEVIO.Data
{
    public enum AccessRight
    {
        AwsLogin = 2,
        Witness = 6,
        Administrate = 16,
        Discrepancy = 17,
        BRILEVIOLogin = 20,
        BRILEVIOUserManagement = 78,
        /// <summary>
        /// The schedule number can't be derived from these values: DEASchedule1 is 26, DEASchedule2
        /// to 5 are 10 to 13, and DEASchedule6 is 19, while DEALevel holds the plain 1 to 6.
        /// </summary>
        DEASchedule1 = 26,
        DEASchedule2 = 10,
        DEASchedule3 = 11,
        DEASchedule4 = 12,
        DEASchedule5 = 13,
        DEASchedule6 = 19,
        DEAOTC = 37,
        DEALegend = 38,
    }

    /// <summary>
    /// Values run from 10 to 35 with 15 and 17 unused.
    /// </summary>
    public enum AppType
    {
        DisplayTerminal = 10,
        AdministrativeWorkStation = 11,
        ADTInterface = 12,
        MedOrderInterface = 13,
        NursingWorkStation = 14,
        RxBillingInterface = 16,
        ErrorLogInterface = 18,
        Centrack = 19,
        SSDisplayTerminal = 20,
        ConfigureIt = 21,
        ControlCenter = 22,
        PaperTracking = 23,
        ReplenishInterface = 24,
        FormularyInterface = 25,
        ChartingInterface = 26,
        SSBillingInterface = 27,
        ConfigureRx = 28,
        Impromptu = 29,
        ExaminerRx = 30,
        ExaminerCt = 31,
        ExaminerSS = 32,
        EXPInterface = 33,
        Database = 34,
        SupportWorkStation = 35,
    }

    // Will not be all controllers in this list
    public enum ControllerType
    {
        ManualRegister = 3,
        BoxRegister = 4,
        HookRegister = 5,
        DrawerModule = 6,
        VialDispenser = 7,
        VialDispenserFive = 23,
        SolidsDispenser = 8,
        SolidsDispenserSeven = 24,
        IOController = 9,
        SensorDrawerModule = 10,
        SensorDrawerModuleTen = 26,
        SensorDrawerModuleSIA = 42,
        ElectronicLockController = 11,
        SSTLockController = 12,
        SSTShelfController = 13,
        SSTCathlabController = 14,
        ADCStorage = 254,
        VirtualStorage = 255,
        /// <summary>
        /// Unknown is listed last but is 0, so it is the value of an unset ControllerType field.
        /// </summary>
        Unknown = 0,
    }

    public enum CDCType
    {
        /// <summary>
        /// Stored as character codes: 'D' is 68, 'R' 82 and 'A' 65.
        /// </summary>
        Dispense = (int) 'D',
        Restock = (int) 'R',
        Audit = (int) 'A',
    }

    public enum DEALevel
    {
        DEASchedule1 = 1,
        DEASchedule2 = 2,
        DEASchedule3 = 3,
        DEASchedule4 = 4,
        DEASchedule5 = 5,
        DEASchedule6 = 6,
        /// <summary>
        /// DEAOTC and DEALegend equal AccessRight's 37 and 38, so those two cast across directly;
        /// the schedules do not, e.g. DEASchedule1 is 1 here but 26 in AccessRight.
        /// </summary>
        DEAOTC = 37,
        DEALegend = 38,
        Unknown = 0,
    }

    public enum EventStatus
    {
        TakenAdjusted = 12,
        ExpiredOverhead = 13,
        Returned = 14,
        Stocked = 15,
        Taken = 16,
        Wasted = 17,
        Retrieved = 18,
        PatientResolvedCredit = 19,
        TakenXFerOut = 20,
        WastedAdjusted = 21,
        ReturnAdjusted = 22,
        WastedXferOut = 23,
        ReturnXFerOut = 24,
        TakenXFerIn = 25,
        RetrunXFerIn = 26,
        WastedXFerin = 27,
        DiagnosticOverhead = 28,
        PatientResolvedCharge = 29,
        OutofStockOverhead = 30,
        BelowMinOverhead = 31,
        RestockedOverhead = 32,
        UnknownTakenOverhead = 33,
        UnknownReturnOverhead = 34,
        PositionOnlyOverhead = 35,
        UnknownWasteOverhead = 36,
        OpenPositionOverhead = 37,
        DepartmentResolvedChargeOverhead = 38,
        DepartmentResolvedCreditOverhead = 39,
        DepartmentReturnOverhead = 47,
        ParLevelOverhead = 48,
        CountedOverhead = 49,
        CancelEvent = 72,
        UnloadOverhead = 73,
        DispensePatientSpecific = 92,
        UnloadPatientSpecific = 93,
        StockPatientSpecific = 94,
        ReturnPatientSpecific = 95,
        CancelPatientSpecific = 96,
        WastePatientSpecific = 97,
        Audit = 102,
        Login = 103,
        DispenseClosedVisit = 105,
        WasteCloseVisit = 106,
        ReturnCloseVisit = 107,
        WastedWithAdministration = 108,
        WastedWithoutAdministration = 109,
        /// <summary>
        /// ActivePharmacyCheck to UsedPharmacyCheck share 157 to 159 with PharmacyCheckStatus
        /// Active, Recalled and Used.
        /// </summary>
        ActivePharmacyCheck = 157,
        RecalledPharmacyCheck = 158,
        UsedPharmacyCheck = 159,
        RECS_STOCK_ADJ = 161,
        MED_ALT_MANUAL_REVW_PND = 162,
        MED_ALT_SUGG_REVW_PND = 163,
        MED_ALT_APRV = 164,
        MED_ALT_DENIED = 165,
        MNL_RESOL_REVW_PND = 166,
        MNL_RESOL_APRV = 167,
        RESOL_DNIED = 168,
        MEDDEV_MARKED = 169,
        MEDDEV_RESTS_MADE = 170,
        BALANCE_RECONCILIATION = 171,
    }

    public enum GiveScheduleQueryType
    {
        ShowDue = 0,
        All = 1,
        Mar = 2,
    }

    public enum GiveScheduleStatus
    {
        Late = (int) 'L',
        Given = (int) 'G',
        Dismissed = (int) 'D',
        /// <summary>
        /// Available is the space character, 32.
        /// </summary>
        Available = (int) ' ',
        Inactive = (int) 'I',
    }

    public enum MedOrderChangeFlag
    {
        New = (int) 'N',
        Change = (int) 'C',
        Acknowledge = (int) 'A',
        /// <summary>
        /// NULL is the letter 'B', 66, not zero.
        /// </summary>
        NULL = (int) 'B'
    }

    public enum MedOrderStatus
    {
        Unknown = 0,
        Cancelled = 4,
        Completed = 5,
        Discontinued = 6,
        NotFound = 7,
        OnHoldScheduled = 8,
        InProgressUnspecified = 9,
        Replaced = 10,
        InProgressScheduled = 11,
        OnHoldUnspecified = 46,
    }

    // The MedOrderStatus values of orders shown to the nurse.
    public enum MedicationOrderAvailableStatus
    {
        /// <summary>
        /// Each member equals a MedOrderStatus number, e.g. Current is 11 (InProgressScheduled), so
        /// a status read as MedOrderStatus casts straight to this enum when it is one of these
        /// four.
        /// </summary>
        Current = (int)MedOrderStatus.InProgressScheduled,
        Verified = (int)MedOrderStatus.InProgressUnspecified,
        Pending = (int)MedOrderStatus.OnHoldScheduled,
        Completed = (int)MedOrderStatus.Completed,
    }

    public enum MedOrderType 
    {
        Unknown = (int)'U',
        Joined = (int) 'J',
        Chained = (int) 'C',
        Exclusive = (int) 'E',
    }

    public enum PasswordReset
    {
        ResetPassword = (int) 'Y',
        NotResetPassword = (int) 'N'
    }

    public enum PasswordStatus
    {
        Active = (int) 'A',
        Inactive = (int) 'I',
    }
    
    public enum PasswordVersion
    {
        /// <summary>
        /// Only pw8_4 has an explicit value; pw9_0 and pw9_1 take 1 and 2 implicitly, so inserting
        /// a member above them would renumber them.
        /// </summary>
        pw8_4 = 0,
        pw9_0,
        pw9_1      // add 2/25/15
    }

    public enum PharmacyCheckStatus
    {
        Active = 157,
        Recalled = 158,
        Used = 159,
        /// <summary>
        /// NULL is 160, one past Used, not zero.
        /// </summary>
        NULL = 160
    }

    public enum ProductCfgKeyValue
    {
        PharmacyCheck = (int) '/',
    }

    public enum SystemNewPasswordVersion 
    {
        Version8 = 0,
        Version9 = 1,
    }

    public enum VisitStatus
    {
        Visit_Open = 1,
        Visit_OnHold = 2,
        Visit_Closed = 3,
        /// <summary>
        /// Visit_NULL is 0, the default for an unset VisitStatus.
        /// </summary>
        Visit_NULL = 0
    }

    public enum UserLoginState
    {
        /// <summary>
        /// ValidUser is 0, so an unset UserLoginState reads as ValidUser, not Unknown (6).
        /// </summary>
        ValidUser = 0,
        InvalidPin = 1,
        UserNotFound = 2,
        AccountDisabled = 3,
        ForcePinChange = 4,
        LoginExpired = 5,
        Unknown = 6
    }

    public enum BarcodeReaderToken
    {
        /// <summary>
        /// The char constants convert to int implicitly, without the (int) cast used elsewhere: ';'
        /// is 59 and '=' is 61.
        /// </summary>
        Start = ';',
        End = '='
    }
}
