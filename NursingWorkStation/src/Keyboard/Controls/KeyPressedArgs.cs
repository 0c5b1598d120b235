using NursingWorkStation.Keyboard.LogicalKeys;
using System;

namespace NursingWorkStation.Keyboard.Controls
{
    /// <summary>
    ///     Args for the key pressed event when a key is pressed in the
    ///     <see cref="OnScreenKeyboard" />
    /// </summary>
    public class KeyPressedArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// Key is the pressed key's text and VirtualKeyCode decides how the view handles it. Both
        /// stay settable after construction.
        /// </summary>
        public KeyPressedArgs(string key, VirtualKeyCode virtualKeyCode)
        {
            Key = key;
            VirtualKeyCode = virtualKeyCode;
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        ///     Gets or sets the key.
        /// </summary>
        /// <value>
        ///     The key.
        /// </value>
        public string Key { get; set; }

        /// <summary>
        ///     Gets or sets the virtual key code.
        /// </summary>
        /// <value>
        ///     The virtual key code.
        /// </value>
        public VirtualKeyCode VirtualKeyCode { get; set; }
        #endregion Properties
    }
}
