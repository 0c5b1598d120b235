/*
 * Holds the state of a number-entry keyboard dialog and decides how it closes. The constructor
 * wraps the title, text and watermark in UIObservable values and keeps the starting text. Complete
 * runs the optional validator on the current text. If the text fails, it shows the validator's
 * message and stays open; otherwise it copies the text to EnteredText and closes with true. Cancel
 * resets EnteredText to the starting text and closes with false.
 */
using System;
using Caliburn.Micro;
using NursingWorkStation.Models;
using NursingWorkStation.Properties;
using NursingWorkStation.Util;
using Raltavan.UI.Login.Keyboard;

namespace NursingWorkStation.Keyboard
{
    public class NumbersOnlyKeyboardViewModel : Screen, IKeyboard
    {
        private readonly string m_OriginalText;
        private readonly Func<string, KeyboardValidationResult> m_Validator;

        public UIObservable<string> WindowTitle { get; set; }
        public UIObservable<string> Text { get; set; }
        public UIObservable<string> Watermark { get; set; }
        public string EnteredText { get; set; }

        public NumbersOnlyKeyboardViewModel(string title, string text, string watermark, int maximumLength,
            Func<string, KeyboardValidationResult> validator, Action<string> changeAction)
        {
            // A null, empty or whitespace title is replaced by the Entertext resource, which then
            // also becomes DisplayName.
            if (string.IsNullOrWhiteSpace(title))
                title = Resources.Entertext;

            WindowTitle = new UIObservable<string>(title);
            Text = new UIObservable<string>(text, changeAction, maximumLength);
            Watermark = new UIObservable<string>(watermark);

            m_OriginalText = text;
            m_Validator = validator;

            DisplayName = title;
        }

        public void Complete()
        {
            // With no validator, any text is accepted.
            if (m_Validator != null)
            {
                var validationResult = m_Validator(Text.Value);
                if (!validationResult.IsValid)
                {
                    MsgBox.Show(validationResult.Message, Resources.InvalidData, System.Windows.MessageBoxButton.OK, ColorAccent.Warning);
                    return;
                }
            }

            EnteredText = Text.Value;
            TryClose(true);
        }

        public void Cancel()
        {
            // Example: a dialog opened with "12" and edited to "125" leaves EnteredText at "12" on
            // Cancel.
            EnteredText = m_OriginalText;
            TryClose(false);
        }
    }   
}
