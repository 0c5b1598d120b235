/*
 * Message carrying the patient rows that the view asks to move into the My Patients list.
 */
using System.Collections.Generic;

namespace NursingWorkStation.Features.Patients.MyPatients
{
    public class AddMyPatientEvent
    {
        public List<PatientListItemViewModel> Models { get; set; }

        public AddMyPatientEvent(List<PatientListItemViewModel> models)
        {
            Models = models;
        }
    }
}
