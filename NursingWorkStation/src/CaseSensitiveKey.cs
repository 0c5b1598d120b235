/*
 * Adds nothing to MultiCharacterKey; it passes the key code and display strings to the base
 * constructor.
 */
using NursingWorkStation.Keyboard.LogicalKeys;
using System.Collections.Generic;

namespace NursingWorkStation
{
    public class CaseSensitiveKey : MultiCharacterKey
    {
        public CaseSensitiveKey(VirtualKeyCode keyCode, IList<string> keyDisplays)
            : base(keyCode, keyDisplays)
        {
        }
    }
}
