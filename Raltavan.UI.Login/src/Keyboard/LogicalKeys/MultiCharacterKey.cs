/*
 * Holds a key that can show one of several display strings, chosen by SelectedIndex. Changing the
 * index updates SelectedKeyDisplay and DisplayName together and raises change notifications for
 * both, so a bound key face follows the selection. CaseSensitiveKey and the other subclasses add
 * no behaviour of their own.
 */
using System;
using System.Collections.Generic;

namespace Raltavan.UI.Login.Keyboard.LogicalKeys
{
    public class MultiCharacterKey : VirtualKey
    {
        #region Fields

        private int m_SelectedIndex;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// A null list throws ArgumentNullException and an empty one ArgumentException. DisplayName
        /// starts at the first entry. SelectedIndex starts at 0, and SelectedKeyDisplay is assigned
        /// only when the index changes.
        /// </summary>
        public MultiCharacterKey(VirtualKeyCode keyCode, IList<string> keyDisplays)
            : base(keyCode)
        {
            if (keyDisplays == null)
                throw new ArgumentNullException("keyDisplays");
            if (keyDisplays.Count <= 0)
                throw new ArgumentException("Please provide a list of one or more keyDisplays", "keyDisplays");

            KeyDisplays = keyDisplays;
            DisplayName = keyDisplays[0];
        }

        #endregion Constructors

        #region Properties

        public IList<string> KeyDisplays { get; protected set; }

        public string SelectedKeyDisplay { get; protected set; }

        /// <summary>
        /// Example: displays ["a", "A"] set to index 1 gives DisplayName "A". An index outside the
        /// list makes the KeyDisplays lookup throw after m_SelectedIndex is already stored.
        /// </summary>
        public int SelectedIndex
        {
            get { return m_SelectedIndex; }
            set
            {
                if (value != m_SelectedIndex)
                {
                    m_SelectedIndex = value;
                    SelectedKeyDisplay = KeyDisplays[value];
                    DisplayName = SelectedKeyDisplay;
                    OnPropertyChanged("SelectedIndex");
                    OnPropertyChanged("SelectedKeyDisplay");
                }
            }
        }

        #endregion Properties
    }

    public class CaseSensitiveKey : MultiCharacterKey
    {
        public CaseSensitiveKey(VirtualKeyCode keyCode, IList<string> keyDisplays) : base(keyCode, keyDisplays)
        {
        }
    }
}
