/*
 * A virtual key that shows one of several labels, chosen by an index into a list supplied at
 * construction. The constructor rejects a null or empty list and shows the first label. Setting
 * SelectedIndex to a new value looks up that label, makes it both SelectedKeyDisplay and
 * DisplayName, and raises change notifications.
 */
using System;
using System.Collections.Generic;

namespace NursingWorkStation.Keyboard.LogicalKeys
{
    public class MultiCharacterKey : VirtualKey
    {
        #region Fields

        private int m_SelectedIndex;

        #endregion Fields

        #region Constructors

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

        public int SelectedIndex
        {
            get
            {
                return m_SelectedIndex;
            }
            set
            {
                // m_SelectedIndex starts at 0, so assigning 0 first changes nothing, and
                // SelectedKeyDisplay stays null until another index is chosen.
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
}
