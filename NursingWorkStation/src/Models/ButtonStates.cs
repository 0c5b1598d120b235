/*
 * Button states; Normal is zero and is the converter's fallback gradient.
 */
namespace NursingWorkStation.Models
{
    public enum ButtonStates
    {
        Normal,
        Default,
        Cancel
    }
}
