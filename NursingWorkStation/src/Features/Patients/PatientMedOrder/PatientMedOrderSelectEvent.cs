/*
 * Message that carries a chosen PatientMedOrderItemViewModel to event subscribers.
 */
namespace NursingWorkStation.Features.Patients.PatientMedOrder
{
    public class PatientMedOrderSelectEvent
    {
        public PatientMedOrderItemViewModel Model { get; set; }

        public PatientMedOrderSelectEvent(PatientMedOrderItemViewModel model)
        {
            Model = model;
        }
    }
}
