using Caliburn.Micro;

namespace NursingWorkStation.Util
{
    /// <summary>
    /// Event to show a specific screen
    /// </summary>
    public class ShowScreenEvent
    {
        /// <summary>
        /// Holds the Screen instance itself, so receivers act on that same object.
        /// </summary>
        public ShowScreenEvent(Screen screen)
        {
            Screen = screen;
        }

        public Screen Screen { get; set; }
    }
}
