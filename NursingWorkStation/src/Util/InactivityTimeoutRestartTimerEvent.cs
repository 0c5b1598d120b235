/*
 * Message with no fields or behavior, so subscribers can act only on its type.
 */
namespace NursingWorkStation.Util
{
    public class InactivityTimeoutRestartTimerEvent
    {
        public InactivityTimeoutRestartTimerEvent()
        {
        }
    }
}
