/*
 * A key that hands its key code and display list to MultiCharacterKey unchanged and adds nothing
 * else.
 */
using System.Collections.Generic;

namespace NursingWorkStation.Keyboard.LogicalKeys
{
    public class NumLockSensitiveKey : MultiCharacterKey
    {
        #region Constructors

        public NumLockSensitiveKey(VirtualKeyCode keyCode, IList<string> keyDisplays)
            : base(keyCode, keyDisplays)
        {
        }

        #endregion Constructors
    }
}
