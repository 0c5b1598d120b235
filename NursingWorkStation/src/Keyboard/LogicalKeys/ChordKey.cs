/*
 * Describes a key made of one or more modifier keys pressed together with one or more other keys.
 * Three constructors wrap single codes in one-element lists and delegate to the list-based
 * constructor, which stores both lists. Press itself only raises LogicalKeyPressed through the
 * base class and does not read either list.
 */
using System.Collections.Generic;

namespace NursingWorkStation.Keyboard.LogicalKeys
{
    public class ChordKey : LogicalKeyBase
    {
        #region Constructors

        public ChordKey(string displayName, VirtualKeyCode modifierKey, VirtualKeyCode key)
            : this(displayName, new List<VirtualKeyCode> { modifierKey }, new List<VirtualKeyCode> { key })
        {
        }

        public ChordKey(string displayName, IList<VirtualKeyCode> modifierKeys, VirtualKeyCode key)
            : this(displayName, modifierKeys, new List<VirtualKeyCode> { key })
        {
        }

        public ChordKey(string displayName, VirtualKeyCode modifierKey, IList<VirtualKeyCode> keys)
            : this(displayName, new List<VirtualKeyCode> { modifierKey }, keys)
        {
        }

        public ChordKey(string displayName, IList<VirtualKeyCode> modifierKeys, IList<VirtualKeyCode> keys)
        {
            DisplayName = displayName;
            ModifierKeys = modifierKeys;
            Keys = keys;

            // No single code is assigned. The key's codes are held only in ModifierKeys and Keys.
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
