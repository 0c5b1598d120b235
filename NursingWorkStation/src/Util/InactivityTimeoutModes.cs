/*
 * Inactivity timeout modes: Off is zero, followed by Default and Custom.
 */
namespace NursingWorkStation.Util
{
    public enum InactivityTimeoutModes
    {
        Off,
        Default,
        Custom,
    }
}
