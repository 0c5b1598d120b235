using System.ComponentModel;
using Raltavan.UI.Login.Keyboard.LogicalKeys;

namespace Raltavan.UI.Login.Keyboard.LogicalKeys
{
    /// <summary>
    /// Base for every on-screen key. It holds the display text and virtual key code, raises
    /// LogicalKeyPressed on Press, and raises PropertyChanged for bound properties.
    /// </summary>
    public abstract class LogicalKeyBase : ILogicalKey, INotifyPropertyChanged
    {
        #region Fields

        private string m_DisplayName;

        private VirtualKeyCode vkCode;

        #endregion Fields

        #region Events

        /// <summary>
        /// Raised when the virtual key is pressed.
        /// </summary>
        public event LogicalKeyPressedEventHandler LogicalKeyPressed;

        #endregion Events

        #region Properties

        /// <summary>
        /// Determines the display content of control in the keyboard that represents this key.
        /// This is typically the name such as "SHIFT" or "á" for Up, or the value such as "A" or "0".
        /// </summary>
        public virtual string DisplayName
        {
            get { return m_DisplayName; }
            set
            {
                // Only a real change raises PropertyChanged, so setting the same text again does
                // not refresh bindings.
                if (value != m_DisplayName)
                {
                    m_DisplayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        /// <summary>
        /// Gets the virtual key code that this logical key represents.
        /// </summary>
        public VirtualKeyCode VKeyCode
        {
            // VKeyCode raises no PropertyChanged, so bindings do not see later changes to it.
            get { return vkCode; }
            set { vkCode = value; }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Subclasses override this to change state before the event is raised.
        /// </summary>
        public virtual void Press()
        {
            OnKeyPressed();
        }

        protected void OnKeyPressed()
        {
            // Nothing is raised when there are no subscribers; the args carry this key.
            if (LogicalKeyPressed != null)
                LogicalKeyPressed(this, new LogicalKeyEventArgs(this));
        }

        #endregion Methods

        #region Auto Properties

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so an unsubscribe between the check and the call
            // cannot leave it null.
            var handler = PropertyChanged;
            if (handler != null)
            {
                var property = new PropertyChangedEventArgs(propertyName);
                handler(this, property);
            }
        }
        #endregion
    }
}
