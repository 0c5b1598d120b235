/*
 * Message object that carries one DTSupplyListViewModel in Model, which the constructor sets.
 */
using NursingWorkStation.Features.Patients.DTList;

namespace NursingWorkStation.Features.Patients.PatientMedOrder
{
    public class DtSelectEvent
    {
        public DTSupplyListViewModel Model { get; set; }
        public DtSelectEvent(DTSupplyListViewModel model)
        {
            Model = model;
        }
    }
}
