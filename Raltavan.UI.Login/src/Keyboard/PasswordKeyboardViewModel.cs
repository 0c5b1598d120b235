/*
 * Keyboard view model for password entry. It passes every argument unchanged to
 * QWERTYKeyboardViewModel, which supplies the title default, the validation and the closing.
 * changeAction is optional and defaults to null.
 */
using System;
using Raltavan.UI.Login.Infrastructure;

namespace Raltavan.UI.Login.Keyboard
{
    public class PasswordKeyboardViewModel : QWERTYKeyboardViewModel
    {
        public PasswordKeyboardViewModel(string title
                                       , string text
                                       , string watermark
                                       , int maximumLength
                                       , Func<string, KeyboardValidationResult> validator
                                       , Action<string> changeAction = null) : base(title, text, watermark, maximumLength, validator, changeAction)
        {
        }
    }
}
