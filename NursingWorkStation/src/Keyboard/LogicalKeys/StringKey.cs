namespace NursingWorkStation.Keyboard.LogicalKeys
{
    /// <summary>
    ///     Simulates a string of characters when the key is pressed.
    /// </summary>
    public class StringKey : LogicalKeyBase
    {
        #region Fields

        private string _stringToSimulate;

        #endregion Fields

        #region Constructors

        public StringKey(string displayName, string stringToSimulate)
        {
            DisplayName = displayName;
            _stringToSimulate = stringToSimulate;

            // Null marks this key as text rather than a single virtual key.
            VKeyCode = VirtualKeyCode.Null;
        }

        /// <summary>
        /// Leaves DisplayName and StringToSimulate null and VKeyCode at its default.
        /// </summary>
        public StringKey()
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        ///     Gets or sets the string to simulate.
        /// </summary>
        /// <value>
        ///     The string to simulate.
        /// </value>
        public virtual string StringToSimulate
        {
            get
            {
                return _stringToSimulate;
            }

            set
            {
                // Raises PropertyChanged only on a real change.
                if (value != _stringToSimulate)
                {
                    _stringToSimulate = value;
                    OnPropertyChanged(nameof(StringToSimulate));
                }
            }
        }

        #endregion Properties

        public override void Press()
        {
            base.Press();
        }
    }
}
