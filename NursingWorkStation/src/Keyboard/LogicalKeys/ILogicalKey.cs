using System.ComponentModel;

namespace NursingWorkStation.Keyboard.LogicalKeys
{
    /// <summary>
    /// This interface represents a logical on screen keyboard key.  Each key on the keyboard is a logical key,
    /// and the keyboard itself is a collection of logical keys.  With this pattern, special keyboards can be 
    /// constructed for an individual control, just by passing a customized collection of logical keys to the 
    /// standard OnScreenKeyboard class.  This interface allows us to keep the VKeyCode and the displayed name
    /// separate.
    /// </summary>
    public interface ILogicalKey : INotifyPropertyChanged
    {
        /// <summary>
        /// The key displayed on the on screen keyboard.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// The virtual key code mapped to  this key.
        /// </summary>
        VirtualKeyCode VKeyCode { get; set; }

        /// <summary>
        /// This method will execute the key press.
        /// </summary>
        void Press();

        /// <summary>
        /// Represents the event thats executed when the key is pressed.
        /// </summary>
        event LogicalKeyPressedEventHandler LogicalKeyPressed;
    }
}
