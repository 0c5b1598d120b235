/*
 * A key that passes its key code and display list straight to MultiCharacterKey and adds nothing
 * else.
 */
using System.Collections.Generic;

namespace NursingWorkStation.Keyboard.LogicalKeys
{
    public class CaseSensitiveKey : MultiCharacterKey
    {
        #region Constructors

        public CaseSensitiveKey(VirtualKeyCode keyCode, IList<string> keyDisplays)
            : base(keyCode, keyDisplays)
        {
        }

        #endregion Constructors
    }
}
