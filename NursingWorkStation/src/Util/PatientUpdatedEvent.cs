/*
 * Message with no fields, so subscribers can act only on its type.
 */
namespace NursingWorkStation.Util
{
    public class PatientUpdatedEvent
    {
        public PatientUpdatedEvent()
        {
        }
    }
}
