/*
 * A logical key tied to one virtual key code, which it stores twice: in KeyCode, whose setter
 * raises PropertyChanged on a new value, and in the inherited VKeyCode. The two constructors that
 * take a code set both. The parameterless constructor sets neither, so both keep the enum's
 * default value.
 */
namespace NursingWorkStation.Keyboard.LogicalKeys
{
    /// <summary>
    ///     A logical key simulates a virtual key on a (physical) keyboard
    /// </summary>
    public class VirtualKey : LogicalKeyBase
    {
        #region Fields

        private VirtualKeyCode _keyCode;

        #endregion Fields

        #region Constructors

        public VirtualKey(VirtualKeyCode keyCode, string displayName)
        {
            DisplayName = displayName;
            KeyCode = keyCode;

            VKeyCode = keyCode;
        }

        public VirtualKey(VirtualKeyCode keyCode)
        {
            KeyCode = keyCode;
            VKeyCode = keyCode;
        }

        public VirtualKey()
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Changing KeyCode later does not update VKeyCode; the two are assigned separately.
        /// </summary>
        public VirtualKeyCode KeyCode
        {
            get
            {
                return _keyCode;
            }

            set
            {
                if (value != _keyCode)
                {
                    _keyCode = value;
                    OnPropertyChanged(nameof(KeyCode));
                }
            }
        }

        #endregion Properties
    }
}
