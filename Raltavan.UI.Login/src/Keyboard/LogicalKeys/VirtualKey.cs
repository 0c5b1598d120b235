/*
 * Key bound to one VirtualKeyCode.
 */
namespace Raltavan.UI.Login.Keyboard.LogicalKeys
{
    public class VirtualKey : LogicalKeyBase
    {
        #region Fields

        private VirtualKeyCode _keyCode;

        #endregion Fields

        /// <summary>
        /// Each code-taking constructor writes the same code to KeyCode and VKeyCode. Only KeyCode
        /// raises a change notification, and later setting either one does not update the other.
        /// </summary>
        public VirtualKey(VirtualKeyCode keyCode, string displayName)
        {
            DisplayName = displayName;
            KeyCode = keyCode;
            VKeyCode = keyCode;
        }

        public VirtualKey(VirtualKeyCode keyCode)
        { KeyCode = keyCode;
            VKeyCode = keyCode;
        }

        /// <summary>
        /// Leaves KeyCode, VKeyCode and DisplayName at their defaults.
        /// </summary>
        public VirtualKey()
        {
           
        }

        #region Properties

        public VirtualKeyCode KeyCode
        {
            get { return _keyCode; }
            set
            {
                if (value != _keyCode)
                {
                    _keyCode = value;
                    OnPropertyChanged("KeyCode");
                }
            }
        }

        #endregion Properties

    }
}
