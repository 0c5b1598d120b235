/*
 * Maps each EventStatus value to a display string taken from the generated Resources class. The
 * text therefore follows whatever resource strings the assembly carries for the current culture.
 * The switch is the only place the labels are chosen, and any value it does not list falls through
 * to a single generic label.
 */
using System;
using BRILEVIO.Data.Properties;

namespace BRILEVIO.Data
{
  public static class EventStatusToString
  {
    /// <summary>
    /// Each case returns straight away, so no break statements are needed. To label a new
    /// EventStatus member, add a case here; otherwise it shows the Unknown text.
    /// </summary>
    public static string Convert(EventStatus status)
    {
      switch (status)
      {
        // Case order does not matter: each enum value matches exactly one case, and no case shares
        // a label with another.
        case EventStatus.Audit:
          return Resources.Audit;
        case EventStatus.BelowMinOverhead:
          return Resources.Below_Min_Overhead;
        case EventStatus.CancelEvent:
          return Resources.Cancel;
        case EventStatus.CancelPatientSpecific:
          return Resources.Cancel_Patient_Specific;
        case EventStatus.CountedOverhead:
          return Resources.Counted_Over_Head;
        case EventStatus.DepartmentResolvedChargeOverhead:
          return Resources.Dept__Resolve_Charge_Overhead;
        case EventStatus.DepartmentResolvedCreditOverhead:
          return Resources.Dept__Resolve_Credit_Overhead;
        case EventStatus.DepartmentReturnOverhead:
          return Resources.Dept__Return_Overhead;
        case EventStatus.DiagnosticOverhead:
          return Resources.Diagnostic_Overhead;
        case EventStatus.DispenseClosedVisit:
          return Resources.Dispense_Closed_Visit;
        case EventStatus.DispensePatientSpecific:
          return Resources.Dispense_Patient_Specific;
        case EventStatus.ExpiredOverhead:
          return Resources.Expire_Overhead;
        case EventStatus.OpenPositionOverhead:
          return Resources.Open_Position_Overhead;
        case EventStatus.OutofStockOverhead:
          return Resources.Out_of_Stock_Overhead;
        case EventStatus.ParLevelOverhead:
          return Resources.Par_Level_Overhead;
        case EventStatus.PatientResolvedCharge:
          return Resources.Patient_Resolve_Charge;
        case EventStatus.PatientResolvedCredit:
          return Resources.Patient_Resolve_Credit;
        case EventStatus.PositionOnlyOverhead:
          return Resources.Position_Only_Overhead;
        case EventStatus.RestockedOverhead:
          return Resources.Restock_Overhead;
        // The resource names are verb forms ("Retrieve", "Return", "Stock", "Waste") even though
        // the enum members are past tense.
        case EventStatus.Retrieved:
          return Resources.Retrieve;
        // RetrunXFerIn is the enum member's name as it stands; it maps to the return-transfer-in
        // label.
        case EventStatus.RetrunXFerIn:
          return Resources.Return_Transfer_In;
        case EventStatus.ReturnAdjusted:
          return Resources.Return_Adjusted;
        case EventStatus.ReturnCloseVisit:
          return Resources.Return_Closed_Visit;
        case EventStatus.Returned:
          return Resources.Return;
        case EventStatus.ReturnPatientSpecific:
          return Resources.Return_Patient_Specific;
        case EventStatus.ReturnXFerOut:
          return Resources.Return_Transfer_Out;
        case EventStatus.Stocked:
          return Resources.Stock;
        case EventStatus.StockPatientSpecific:
          return Resources.Stock_Patient_Specific;
        // The Taken family of statuses is shown with "Dispensed" labels: Taken, TakenAdjusted,
        // TakenXFerIn and TakenXFerOut each map to a Dispensed resource.
        case EventStatus.Taken:
          return Resources.Dispensed;
        case EventStatus.TakenAdjusted:
          return Resources.Dispensed_Adjusted;
        case EventStatus.TakenXFerIn:
          return Resources.Dispensed_Transfer_In;
        case EventStatus.TakenXFerOut:
          return Resources.Dispensed_Transfer_Out;
        case EventStatus.UnknownReturnOverhead:
          return Resources.Unknown_Return_Overhead;
        // UnknownTakenOverhead likewise shows the Dispensed wording rather than Taken.
        case EventStatus.UnknownTakenOverhead:
          return Resources.Unknown_Dispensed_Overhead;
        case EventStatus.UnknownWasteOverhead:
          return Resources.Unknown_Waste_Overhead;
        case EventStatus.UnloadOverhead:
          return Resources.Unload_Overhead;
        case EventStatus.UnloadPatientSpecific:
          return Resources.Unload_Patient_Specific;
        case EventStatus.WasteCloseVisit:
          return Resources.Waste_Close_Visit;
        case EventStatus.Wasted:
          return Resources.Waste;
        case EventStatus.WastedAdjusted:
          return Resources.Waste_Adjusted;
        case EventStatus.WastedXFerin:
          return Resources.Waste_Transfer_In;
        case EventStatus.WastedXferOut:
          return Resources.Waste_Transfer_Out;
        case EventStatus.WastePatientSpecific:
          return Resources.Waste_Patient_Specific;
      }

      // Reached for any value not listed above, including an integer cast to EventStatus that
      // matches no named member. For example, (EventStatus)9999 returns Resources.Unknown rather
      // than throwing.
      return Resources.Unknown;
    }
  }
}
