using System.Windows;

namespace Raltavan.UI.Login.Keyboard.Controls
{
    /// <summary>
    ///     Routed event args that points to an <see cref="OnScreenKey" />
    /// </summary>
    public class OnScreenKeyEventArgs : RoutedEventArgs
    {
        #region Constructors

        /// <summary>
        /// Carries the on-screen key that was pressed, alongside the routed event.
        /// </summary>
        public OnScreenKeyEventArgs(RoutedEvent routedEvent, OnScreenKey onScreenKey) : base(routedEvent)
        {
            OnScreenKey = onScreenKey;
        }

        #endregion Constructors

        #region Properties

        public OnScreenKey OnScreenKey { get; private set; }

        #endregion Properties
    }
}
