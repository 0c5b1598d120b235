/*
 * View model for a full-keyboard text-entry dialog. It keeps the starting text and an optional
 * validator next to the UIObservable title, text and watermark. Complete validates the current
 * text: a failure shows the message and keeps the dialog open, and a pass stores the text in
 * EnteredText and closes with true. Cancel restores EnteredText to the starting text and closes
 * with false.
 */
using System;
using Caliburn.Micro;
using NursingWorkStation.Models;
using NursingWorkStation.Properties;
using NursingWorkStation.Util;
using Raltavan.UI.Login.Keyboard;

namespace NursingWorkStation.Keyboard
{
    public class QWERTYKeyboardViewModel : Screen, IKeyboard
    {
        private readonly string m_OriginalText;
        private readonly Func<string, KeyboardValidationResult> m_Validator;

        public UIObservable<string> WindowTitle { get; set; }
        public UIObservable<string> Text { get; set; }
        public UIObservable<string> Watermark { get; set; }
        public string EnteredText { get; set; }

        public QWERTYKeyboardViewModel(string title, string text, string watermark, int maximumLength,
            Func<string, KeyboardValidationResult> validator, Action<string> changeAction)
        {
            // A null, empty or whitespace title becomes the Entertext resource, which is also used
            // as DisplayName.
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
            if (m_Validator != null)
            {
                var validationResult = m_Validator(Text.Value);
                if (!validationResult.IsValid)
                {
                    // Unlike the numeric view models, this calls the MsgBox.Show overload that
                    // takes no button argument.
                    MsgBox.Show(validationResult.Message, Resources.InvalidData, ColorAccent.Warning);
                    return;
                }
            }

            EnteredText = Text.Value;
            TryClose(true);
        }
        public void Cancel()
        {
            // Example: opened with "abc" and edited to "abcd", Cancel leaves EnteredText as "abc".
            EnteredText = m_OriginalText;
            TryClose(false);
        }
    }   
}
