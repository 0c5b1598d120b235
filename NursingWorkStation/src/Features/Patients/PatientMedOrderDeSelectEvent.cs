/*
 * Message object that holds one PatientMedOrderItemViewModel in Model, which the constructor
 * assigns.
 */
namespace NursingWorkStation.Features.Patients
{
    public class PatientMedOrderDeSelectEvent
    {
        public PatientMedOrder.PatientMedOrderItemViewModel Model { get; set; }
        public PatientMedOrderDeSelectEvent(PatientMedOrder.PatientMedOrderItemViewModel model)
        {
            Model = model;
        }
    }
}
