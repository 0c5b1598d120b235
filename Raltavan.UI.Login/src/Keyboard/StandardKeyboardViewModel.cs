/*
 * Keyboard view model for ordinary text entry. It forwards every argument unchanged to
 * QWERTYKeyboardViewModel, which handles the title default, the validation and the closing.
 * changeAction is optional and defaults to null.
 */
using System;
using Raltavan.UI.Login.Infrastructure;

namespace Raltavan.UI.Login.Keyboard
{
    public class StandardKeyboardViewModel : QWERTYKeyboardViewModel
    {
        public StandardKeyboardViewModel(string title
                                       , string text
                                       , string watermark
                                       , int maximumLength
                                       , Func<string, KeyboardValidationResult> validator
                                       , Action<string> changeAction = null) : base(title, text, watermark, maximumLength, validator, changeAction)
        {
        }
    }
}
