/*
 * Contract for a keyboard whose typed text can be both read and replaced.
 */
namespace Raltavan.UI.Login.Keyboard
{
    public interface IKeyboard
    {
        string EnteredText { get; set; }
    }
}
