/*
 * Message object that holds a search string, assigned by the constructor.
 */
namespace NursingWorkStation.Features.Patients
{
    public class PatientSearchEvent
    {
        public string SearchText { get; set; }

        public PatientSearchEvent(string text)
        {
            SearchText = text;
        }
    }
}
