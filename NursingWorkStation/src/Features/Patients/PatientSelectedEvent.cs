/*
 * Message object that pairs a PatientListItemViewModel with a ShowOnlyQueuedOrders flag, both
 * taken from the constructor arguments.
 */
namespace NursingWorkStation.Features.Patients
{
    public class PatientSelectedEvent
    {
        public PatientListItemViewModel Model { get; set; }
        public bool ShowOnlyQueuedOrders { get; set; }
        public PatientSelectedEvent(PatientListItemViewModel model, bool showOnlyQueuedOrders)
        {
            Model = model;
            ShowOnlyQueuedOrders = showOnlyQueuedOrders;
        }
    }
}
