/*
 * Multi-character key type kept distinct by class, with no added behaviour.
 */
using System.Collections.Generic;

namespace Raltavan.UI.Login.Keyboard.LogicalKeys
{
    public class ShiftSensitiveKey : MultiCharacterKey
    {
        public ShiftSensitiveKey(VirtualKeyCode keyCode, IList<string> keyDisplays) : base(keyCode, keyDisplays)
        {
        }
    }
}
