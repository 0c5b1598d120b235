/*
 * Contract for a keyboard view that exposes its WPF window and can close with a result.
 */
namespace Raltavan.UI.Login.Keyboard
{
    using System.Windows;

    public interface IKeyboardView
    {
        Window View { get; }
        void TryClose(bool result);
    }
}
