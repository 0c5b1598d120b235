/*
 * Message carrying the patient rows that the view asks to move out of My Patients and back to the
 * full list.
 */
using System.Collections.Generic;

namespace NursingWorkStation.Features.Patients.MyPatients
{
    public class RemoveMyPatientEvent
    {
        public List<PatientListItemViewModel> Models { get; set; }

        public RemoveMyPatientEvent(List<PatientListItemViewModel> models)
        {
            Models = models;
        }
    }
}
