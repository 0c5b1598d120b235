/*
 * Holds a note's text and fills it from an on-screen keyboard prompt, using localized resource
 * strings for the prompt's labels. The constructor creates the observable note, and
 * GetNoteFromKeyboard overwrites it only when the user confirms the entry.
 */
using Caliburn.Micro;
using System.Windows;
using NursingWorkStation.Keyboard;
using Raltavan.UI.Login.Keyboard;
using BRILEVIO.Data.Model;

namespace NursingWorkStation.Features.Discrepancies
{
    public class AddNoteViewModel
    {
        public UIObservable<string> Note { get; set; }
        public AddNoteViewModel(Discrepancy discrepancy)
        {
            Note = new UIObservable<string>();
        }

        public void GetNoteFromKeyboard()
        {
            KeyboardText kbd = new KeyboardText();
            KeyTextResult result = kbd.GetKeyboardInput(KeyboardTypes.Standard, string.Empty, Properties.Resources.Notes, 1000, Properties.Resources.Enter_Note);

            // A cancelled prompt leaves whatever note was already entered unchanged.
            if (!result.WasCancelled)
            {
                Note.Value = result.EnteredText;
            }

        }
    }
}
