/*
 * Message object that holds the WasteReasonItemViewModel picked in the waste window's reason grid.
 */
namespace NursingWorkStation.Features.Patients.PatientUsage
{
    public class WasteReasonSelectedEvent
    {
        public WasteReasonItemViewModel Model { get; set; }
        public WasteReasonSelectedEvent(WasteReasonItemViewModel model)
        {
            Model = model;
        }
    }
}
