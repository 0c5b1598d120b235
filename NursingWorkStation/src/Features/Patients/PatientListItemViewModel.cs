/*
 * Turns one Patient into ready-made display strings for a row in a patient list, as a
 * Caliburn.Micro screen. The constructor builds every string once, using the current department's
 * date format, and keeps the patient itself in the Patient field.
 */
using BRILEVIO.Data.Model;
using System;

namespace NursingWorkStation.Features.Patients
{
    public class PatientListItemViewModel : Caliburn.Micro.Screen
    {
        public Patient Patient;
        public PatientListItemViewModel(Patient patient)
        {
            // A null patient leaves every property and the Patient field unset.
            if(patient == null)
            {
                return;
            }
            Department department = Facility.Instance.GetCurrentDepartment(false);
            PID = patient.IDNumber;
            FirstName = patient.FirstName;
            LastName = patient.LastName;
            VisitNumber = patient.ActiveVisitNumber;
            Name = patient.LastName + "," + patient.FirstName;

            // The default DateTime value counts as no birth date, so DOB becomes empty.
            if(patient.BirthDate != Convert.ToDateTime("1/1/0001"))
            {
                DOB = patient.BirthDate.ToString(department.DateFormat);
            }
            else
            {
                DOB = "";
            }
            // Resource labels wrap each part, so ID 123 and visit 45 give "(label) 123 / (label)
            // 45".
            PIDAndVisitNumber = "(" + Properties.Resources.PID + ") " + patient.IDNumber + " / (" + Properties.Resources.Visit + ") " + patient.ActiveVisitNumber;
            RoomBedNumber = "(" + Properties.Resources.Room + ") " + patient.Room + "  " + patient.Bed;

            this.Patient = patient;
        }

        public string Name { get; set; }
        public string DOB { get; set; }
        public string PIDAndVisitNumber { get; set; }
        public string PID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string VisitNumber { get; set; }
        public string RoomBedNumber { get; set; }
    }
}
