/*
 * Holds the state behind a keyboard dialog: the title, the editable text, the watermark, the
 * length limit and an optional validator. The view calls Complete or Cancel, and these close it
 * through View.TryClose, so View must be assigned first.
 */
using System;
using System.Windows;
using Raltavan.UI.Login.Infrastructure;

namespace Raltavan.UI.Login.Keyboard
{
    public class QWERTYKeyboardViewModel : IKeyboard
    {
        private readonly string m_OriginalText;
        private readonly Func<string, KeyboardValidationResult> m_Validator;

        public int MaximumLength { get; set; }
        public UIObservable<string> WindowTitle { get; set; }
        public UIObservable<string> Text { get; set; }
        public UIObservable<string> Watermark { get; set; }
        public string EnteredText { get; set; }

        public QWERTYKeyboardViewModel(string title
                                     , string text
                                     , string watermark
                                     , int maximumLength
                                     , Func<string, KeyboardValidationResult> validator
                                     , Action<string> changeAction = null)
        {
            MaximumLength = maximumLength;
            // A null or empty title falls back to "Enter text".
            if (string.IsNullOrEmpty(title))
            {
                title = "Enter text";
            }

            WindowTitle = new UIObservable<string>(title);
            Text = new UIObservable<string>(text, changeAction);
            Watermark = new UIObservable<string>(watermark);
            // Keeps the starting text separately from the observable Text, which the user edits.
            m_OriginalText = text;
            m_Validator = validator;
        }

        
        #region IKeyboard Members

        public IKeyboardView View { get; set; }

        /// <summary>
        /// With a validator present, text that fails validation shows its message and leaves the
        /// dialog open. Otherwise the text is stored in EnteredText and the dialog closes with
        /// true.
        /// </summary>
        public void Complete()
        {
            if (m_Validator != null)
            {
                KeyboardValidationResult result = m_Validator(Text.Value);
                if (!result.IsValid)
                {
                    MessageBox.Show (result.Message, "Invalid Data");
                    return;
                }
            }

            EnteredText = Text.Value;
            View.TryClose(true);
        }

        /// <summary>
        /// Closes with false and leaves EnteredText as it is.
        /// </summary>
        public void Cancel()
        {
            View.TryClose(false);
        }
        #endregion
    }
}
