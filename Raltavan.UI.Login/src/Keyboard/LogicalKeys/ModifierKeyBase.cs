namespace Raltavan.UI.Login.Keyboard.LogicalKeys
{
    /// <summary>
    /// Base for modifier keys. IsInEffect holds the on/off state that the UI binds to.
    /// </summary>
    public abstract class ModifierKeyBase : VirtualKey
    {
        #region Constructors

        protected ModifierKeyBase(VirtualKeyCode keyCode) : base(keyCode)
        {
        }

        #endregion Constructors

        #region Fields

        private bool m_IsInEffect;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Determines if the modifier key is in effect
        /// </summary>
        /// <remarks>
        /// The UI text can bind to this to display a high-lighted or pressed state
        /// </remarks>
        public bool IsInEffect
        {
            get { return m_IsInEffect; }
            set
            {
                // Only a real change raises PropertyChanged.
                if (value != m_IsInEffect)
                {
                    m_IsInEffect = value;
                    OnPropertyChanged("IsInEffect");
                }
            }
        }

        /// <summary>
        /// Every subclass must implement this; both shown here leave it empty.
        /// </summary>
        public abstract void SynchroniseKeyState();
        #endregion Properties
    }
}
