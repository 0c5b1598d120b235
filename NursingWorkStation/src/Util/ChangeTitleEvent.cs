/*
 * Pairs a Caliburn.Micro Screen with a title string; both properties stay writable after
 * construction.
 */
using Caliburn.Micro;

namespace NursingWorkStation.Util
{
    public class ChangeTitleEvent
    {
        public ChangeTitleEvent(Screen screen, string title)
        {
            Screen = screen;
            Title = title;
        }

        public Screen Screen { get; set; }
        public string Title { get; set; }
    }
}
