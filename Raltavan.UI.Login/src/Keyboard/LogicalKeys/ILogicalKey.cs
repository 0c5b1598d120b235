/*
 * A logical key has a display name and a settable key code, can be pressed, and raises a pressed
 * event.
 */
namespace Raltavan.UI.Login.Keyboard.LogicalKeys
{
    using System.ComponentModel;

    public interface ILogicalKey : INotifyPropertyChanged
    {
        string DisplayName { get; }

        VirtualKeyCode VKeyCode { get; set; }

        void Press();

        event LogicalKeyPressedEventHandler LogicalKeyPressed;
    }
}
