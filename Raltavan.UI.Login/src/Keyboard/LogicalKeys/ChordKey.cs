/*
 * Describes a key that stands for a set of modifier codes plus a set of key codes, shown under one
 * display name. The three shorter constructors wrap any single VirtualKeyCode in a one-element
 * list and chain into the list-taking constructor, which stores both lists and sets VKeyCode to
 * Null. Press only raises the base LogicalKeyPressed event, so acting on ModifierKeys and Keys is
 * left to the event's listeners.
 */
using System.Collections.Generic;

namespace Raltavan.UI.Login.Keyboard.LogicalKeys
{
    public class ChordKey : LogicalKeyBase
    {
        #region Fields

        #endregion Fields

        #region Constructors

        public ChordKey(string displayName, VirtualKeyCode modifierKey, VirtualKeyCode key)
            : this(displayName, new List<VirtualKeyCode> { modifierKey }, new List<VirtualKeyCode> { key })
        {
        }

        public ChordKey(string displayName, IList<VirtualKeyCode> modifierKeys, VirtualKeyCode key)
            : this(displayName, modifierKeys, new List<VirtualKeyCode> { key })
        {
        }

        public ChordKey(string displayName, VirtualKeyCode modifierKey,
            IList<VirtualKeyCode> keys)
            : this(displayName, new List<VirtualKeyCode> { modifierKey }, keys)
        {
        }

        /// <summary>
        /// The lists are stored as passed, without copying, so later changes the caller makes to
        /// them show through ModifierKeys and Keys.
        /// </summary>
        public ChordKey(string displayName, IList<VirtualKeyCode> modifierKeys, IList<VirtualKeyCode> keys)
        {
            DisplayName = displayName;
            ModifierKeys = modifierKeys;
            Keys = keys;
            VKeyCode = VirtualKeyCode.Null;
        }

        #endregion Constructors

        #region Properties

        public IList<VirtualKeyCode> ModifierKeys { get; private set; }

        public IList<VirtualKeyCode> Keys { get; private set; }

        #endregion Properties

        public override void Press()
        {
            base.Press();
        }
    }
}
