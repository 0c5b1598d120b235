/*
 * Message that carries a chosen inactivity timeout mode and a minute count. Both stay writable
 * after construction.
 */
namespace NursingWorkStation.Util
{
    public class InactivityTimeoutChangedEvent
    {
        public InactivityTimeoutChangedEvent(InactivityTimeoutModes inactivityTimeoutMode, int customMinutes)
        {
            InactivityTimeoutMode = inactivityTimeoutMode;
            CustomMinutes = customMinutes;
        }

        public InactivityTimeoutModes InactivityTimeoutMode { get; set; }
        public int CustomMinutes { get; set; }
    }
}
