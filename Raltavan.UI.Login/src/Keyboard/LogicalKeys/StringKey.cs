/*
 * Key that carries a display name and a string to simulate. Press only raises the base pressed
 * event, so listeners read StringToSimulate. The parameterless constructor leaves both null and
 * VKeyCode at its default.
 */
namespace Raltavan.UI.Login.Keyboard.LogicalKeys
{
    public class StringKey : LogicalKeyBase
    {
        #region Fields

        private string _stringToSimulate;

        #endregion

        #region Constructors

        /// <summary>
        /// Assigns the backing field directly, so no StringToSimulate change notification is raised
        /// during construction.
        /// </summary>
        public StringKey(string displayName, string stringToSimulate)
        {
            DisplayName = displayName;
            _stringToSimulate = stringToSimulate;
            VKeyCode = VirtualKeyCode.Null;
        }

        public StringKey()
        { }


        #endregion Constructors

        #region Properties

        public virtual string StringToSimulate
        {
            get { return _stringToSimulate; }
            set
            {
                if (value != _stringToSimulate)
                {
                    _stringToSimulate = value;
                    OnPropertyChanged("StringToSimulate");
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
