/*
 * Shows a modal on-screen keyboard window and turns its outcome into a KeyTextResult. The shorter
 * GetKeyboardInput overloads pass null for the validator and change callback and chain into the
 * full overload. The full overload picks a view and view model pair for Standard or Password and
 * throws for any other KeyboardTypes value. The UIObservable overloads wrap a validator in
 * ResultValidator, seed the dialog from the field, copy the result back only when not cancelled,
 * and always publish a SetFocusEvent for the field's element afterwards.
 */
using System;
using System.Windows;
using System.Windows.Input;
using FluentValidation.Results;
using Raltavan.UI.Login.Infrastructure;
using Raltavan.UI.Login.Keyboard.Controls;

namespace Raltavan.UI.Login.Keyboard
{
    public class KeyboardText
    {
        public KeyTextResult GetKeyboardInput(KeyboardTypes keyboardType, string currentText, string title, int maximumLength, string watermark)
        {
            return  GetKeyboardInput(keyboardType, currentText, title, maximumLength, watermark, null, null);
        }

        public KeyTextResult GetKeyboardInput(KeyboardTypes keyboardType, string currentText, string title, int maximumLength, string watermark, Func<string, KeyboardValidationResult> validator)
        {
            return GetKeyboardInput(keyboardType, currentText, title, maximumLength, watermark, validator, null);
        }

        public KeyTextResult GetKeyboardInput(KeyboardTypes keyboardType, string currentText, string title, int maximumLength, string watermark, Func<string, KeyboardValidationResult> validator, Action<string> changeAction)
        {
            switch (keyboardType)
            {
                case KeyboardTypes.Standard:
                    StandardKeyboardView keyboardView = new StandardKeyboardView();
                    StandardKeyboardViewModel keyboard = new StandardKeyboardViewModel(title, currentText, watermark, maximumLength, validator, changeAction);
                    return ShowKeyboard(keyboardView, keyboard);

                case KeyboardTypes.Password:
                    PasswordKeyboardView passwordKeyboardView = new PasswordKeyboardView();
                    PasswordKeyboardViewModel passwordKeyboardViewModel = new PasswordKeyboardViewModel(title, currentText, watermark, maximumLength, validator, changeAction);
                    return ShowKeyboard(passwordKeyboardView, passwordKeyboardViewModel);

                default:
                    throw new ArgumentOutOfRangeException("keyboardType");
            }
        }

        /// <summary>
        /// DataContext is set before ShowDialog, because ShowDialog blocks until the window closes.
        /// ShowDialog returns a nullable bool, and only true counts as accepted; false or null
        /// gives WasCancelled true. EnteredText is passed through in both cases, so callers must
        /// check WasCancelled before using it.
        /// </summary>
        private KeyTextResult ShowKeyboard(Window keyboardView, IKeyboard keyboard)
        {
            keyboardView.DataContext = keyboard;
            var result = keyboardView.ShowDialog();
            return result.GetValueOrDefault() ? new KeyTextResult(keyboard.EnteredText, false) : new KeyTextResult(keyboard.EnteredText, true);
        }

        /// <summary>
        /// Uses a ResultValidator around a NullValidator. The dialog watermark is "Enter " plus
        /// description, so "User name" shows "Enter User name". Focus is requested even after a
        /// cancel.
        /// </summary>
        public void GetKeyboardInput(KeyboardTypes keyboardType,UIObservable<string> field, string description, object validateFieldIsNotEmpty)
        {
            var validatorHelper = new ResultValidator(new NullValidator());
            KeyTextResult result = GetKeyboardInput(keyboardType, field.Value, description, field.MaximumLength, "Enter " + description, validatorHelper.Validate);
            if (!result.WasCancelled)
            {
                field.Value = result.EnteredText;
            }
            EventAggregation.Publish(new SetFocusEvent(field.ElementName));
        }

        /// <summary>
        /// Same flow as the overload above but validates with the supplied IValidator. A null
        /// validator is accepted and makes ResultValidator report every value as valid.
        /// </summary>
        public void GetKeyboardInput(KeyboardTypes keyboardType, UIObservable<string> field, string description, IValidator validator)
        {
            var validatorHelper = new ResultValidator(validator);
            KeyTextResult result = GetKeyboardInput(keyboardType, field.Value, description, field.MaximumLength, "Enter " + description, validatorHelper.Validate);
            if (!result.WasCancelled)
            {
                field.Value = result.EnteredText;
            }
            EventAggregation.Publish(new SetFocusEvent(field.ElementName));
        }


        /// <summary>
        /// Adapts a FluentValidation IValidator to the Func&lt;string, KeyboardValidationResult&gt;
        /// shape the keyboard view models take.
        /// </summary>
        public class ResultValidator
        {
            protected IValidator Validator { get; set; }

            public ResultValidator(IValidator validator)
            {
                Validator = validator;
            }

            /// <summary>
            /// With no validator it returns valid with an empty message. Otherwise IsValid comes
            /// from FluentValidation and the message is built by
            /// ValidatorHelpers.GetErrorDescription.
            /// </summary>
            public KeyboardValidationResult Validate(string value)
            {
                if (Validator != null)
                {
                    ValidationResult result = Validator.Validate(value);
                    return new KeyboardValidationResult(result.IsValid, ValidatorHelpers.GetErrorDescription(result));
                }
                return new KeyboardValidationResult(true,"");
            }
        }
    }
}
