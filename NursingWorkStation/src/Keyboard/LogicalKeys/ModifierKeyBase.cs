/*
 * Base for modifier keys built on VirtualKey. It adds an IsInEffect flag that raises
 * PropertyChanged only when its value actually changes.
 */
namespace NursingWorkStation.Keyboard.LogicalKeys
{
    public abstract class ModifierKeyBase : VirtualKey
    {
        #region Fields

        private bool m_IsInEffect;

        #endregion Fields

        #region Constructors

        protected ModifierKeyBase(VirtualKeyCode keyCode)
            : base(keyCode)
        {
        }

        #endregion Constructors

        #region Properties

        public bool IsInEffect
        {
            get
            {
                return m_IsInEffect;
            }
            set
            {
                if (value != m_IsInEffect)
                {
                    m_IsInEffect = value;
                    OnPropertyChanged("IsInEffect");
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Every concrete modifier key must implement this. An empty body is allowed when the key
        /// keeps its own state.
        /// </summary>
        public abstract void SynchroniseKeyState();

        #endregion Methods
    }
}
