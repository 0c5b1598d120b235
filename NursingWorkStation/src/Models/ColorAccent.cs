/*
 * Message accent kinds; Info is zero and the converters' fallback color.
 */
namespace NursingWorkStation.Models
{
    public enum ColorAccent
    {
        Info,
        Warning,
        Error,
        Question
    }
}
