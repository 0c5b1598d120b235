namespace NursingWorkStation.Enums
{
    /// <summary>
    /// Activity-log event ids written by the login screens.
    /// </summary>
    public enum CommonActivityEvents
    {
        InvalidLogin
    }
}
