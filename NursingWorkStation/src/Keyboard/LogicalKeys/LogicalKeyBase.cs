/*
 * Shared base for logical keys. It holds a display name and a virtual key code and reports two
 * kinds of change to listeners. Setting DisplayName to a new value raises PropertyChanged, while
 * Press raises LogicalKeyPressed with args that carry the key itself. Subclasses override Press
 * and call OnKeyPressed or OnPropertyChanged to reuse this reporting.
 */
using System.ComponentModel;

namespace NursingWorkStation.Keyboard.LogicalKeys
{
    public abstract class LogicalKeyBase : ILogicalKey, INotifyPropertyChanged
    {
        #region Fields

        private string m_DisplayName;

        #endregion Fields

        #region Events

        public event LogicalKeyPressedEventHandler LogicalKeyPressed;

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

		#region Properties

        public virtual string DisplayName
        {
            get
            {
                return m_DisplayName;
            }
            set
            {
                // Assigning the same name again raises no notification.
                if (value != m_DisplayName)
                {
                    m_DisplayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        #endregion Properties

        #region ILogicalKey Members

        public VirtualKeyCode VKeyCode { get; set; }

        public virtual void Press()
        {
            OnKeyPressed();
        }

        #endregion ILogicalKey Members

        protected void OnKeyPressed()
        {
            LogicalKeyPressed?.Invoke(this, new LogicalKeyEventArgs(this));
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // handler list, even if handlers are added or removed in between.
            var handler = PropertyChanged;
            if (handler != null)
            {
                var args = new PropertyChangedEventArgs(propertyName);
                handler(this, args);
            }
        }
    }
}
