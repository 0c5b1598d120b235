/*
 * Keyboard contract exposing entered text that can be both read and written.
 */
namespace NursingWorkStation.Keyboard
{
    public interface IKeyboard
    {
        string EnteredText { get; set; }
    }
}
