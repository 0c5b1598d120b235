/*
 * Carries the text of a pressed on-screen key together with its VirtualKeyCode, both settable
 * after construction, as event data.
 */
using System;
using Raltavan.UI.Login.Keyboard.LogicalKeys;

namespace Raltavan.UI.Login.Keyboard.Controls
{
    public class KeyPressedArgs : EventArgs
    {
        public KeyPressedArgs(string key, VirtualKeyCode virtualKeyCode)
        {
            Key = key;
            VirtualKeyCode = virtualKeyCode;
        }

        public string Key { get; set; }
        public VirtualKeyCode VirtualKeyCode { get; set; }
    }
}
