/*
 * Adds nothing to QWERTYKeyboardViewModel and passes every constructor argument through unchanged,
 * giving the password view a view-model type of its own.
 */
using System;
using Raltavan.UI.Login.Keyboard;

namespace NursingWorkStation.Keyboard
{
    public class PasswordKeyboardViewModel : QWERTYKeyboardViewModel
    {
        public PasswordKeyboardViewModel(string title, string text, string watermark, int maximumLength,
            Func<string, KeyboardValidationResult> validator, Action<string> changeAction)
            : base(title, text, watermark, maximumLength, validator, changeAction)
        {
        }
    }   
}
