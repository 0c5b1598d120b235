/*
 * Carries a keyboard dialog's outcome: the text to use and whether the user cancelled rather than
 * confirmed it.
 */
namespace NursingWorkStation.Keyboard
{
    public class KeyTextResult
    {
        public KeyTextResult(string enteredText, bool wasCancelled)
        {
            EnteredText = enteredText;
            WasCancelled = wasCancelled;
        }

        public string EnteredText
        {
            get;
            set;
        }

        public bool WasCancelled
        {
            get;
            set;
        }
    }
}
