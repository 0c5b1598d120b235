/*
 * Pairs the text a keyboard dialog ended with and whether the dialog was cancelled.
 */
namespace Raltavan.UI.Login.Keyboard
{
    public class KeyTextResult
    {
        public string EnteredText { get; set; }
        public bool WasCancelled { get; set; }

        public KeyTextResult(string enteredText, bool wasCancelled)
        {
            EnteredText = enteredText;
            WasCancelled = wasCancelled;        
        }
    }
}
