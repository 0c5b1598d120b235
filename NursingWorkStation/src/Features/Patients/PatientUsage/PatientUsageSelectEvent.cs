/*
 * Message object that holds one PatientUsageItemViewModel in Model, which the constructor assigns.
 */
namespace NursingWorkStation.Features.Patients.PatientUsage
{
    public class PatientUsageSelectEvent
    {
        public PatientUsageItemViewModel Model { get; set; }
        public PatientUsageSelectEvent(PatientUsageItemViewModel model)
        {
            Model = model;
        }
    }
}
