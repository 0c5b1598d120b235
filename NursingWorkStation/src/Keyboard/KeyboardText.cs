using Caliburn.Micro;
using NursingWorkStation.Util;
using System;
using System.Windows;
using NursingWorkStation.Properties;
using Raltavan.UI.Login.Keyboard;

namespace NursingWorkStation.Keyboard
{
    /// <summary>
    /// Opens keyboard dialogs modally and wraps each outcome as a KeyTextResult.
    /// </summary>
    public class KeyboardText
    {
        readonly WindowManager m_WindowManager = new WindowManager();

        /// <summary>
        /// Open the keyboard, and set up the result
        /// </summary>
        /// <param name="keyboardType">Type of keyboard - eg Standard</param>
        /// <param name="currentText">Default text</param>
        /// <param name="title">Title of the window</param>
        /// <param name="maximumLength">Maximum text length allowed</param>
        /// <param name="watermark">Watermark help text</param>
        /// <returns>Keyboard text result</returns>
        public KeyTextResult GetKeyboardInput(KeyboardTypes keyboardType, string currentText, string title, int maximumLength, string watermark)
        {
            return GetKeyboardInput(keyboardType, currentText, title, maximumLength, watermark, null, null);
        }
        /// <summary>
        /// Same as the basic overload, but with changeAction passed through to the view model and
        /// no validator.
        /// </summary>
        public KeyTextResult GetKeyboardInputDynamic(KeyboardTypes keyboardType, string currentText, string title, int maximumLength, string watermark, Action<string> changeAction)
        {
            return GetKeyboardInput(keyboardType, currentText, title, maximumLength, watermark, null, changeAction);
        }

        /// <summary>
        /// Open the keyboard, and set up the result
        /// </summary>
        /// <param name="keyboardType">Type of keyboard - eg Standard</param>
        /// <param name="currentText">Default text</param>
        /// <param name="title">Title of the window</param>
        /// <param name="maximumLength">Maximum text length allowed</param>
        /// <param name="watermark">Watermark help text</param>
        /// <param name="validator">Validator that will be used to validate the input</param>
        /// <returns>Keyboard text result</returns>
        public KeyTextResult GetKeyboardInput(KeyboardTypes keyboardType, string currentText, string title, int maximumLength, string watermark, Func<string, KeyboardValidationResult> validator)
        {
            return GetKeyboardInput(keyboardType, currentText, title, maximumLength, watermark, validator, null);
        }

        public KeyTextResult GetKeyboardInput(KeyboardTypes keyboardType, string currentText, string title, int maximumLength, string watermark, Func<string, KeyboardValidationResult> validator, Action<string> changeAction)
        {
            switch (keyboardType)
            {
                case KeyboardTypes.Standard:
                    return ShowKeyboard(new StandardKeyboardViewModel(title, currentText, watermark, maximumLength, validator, changeAction));
                case KeyboardTypes.Password:
                    return ShowKeyboard(new PasswordKeyboardViewModel(title, currentText, watermark, maximumLength, validator, changeAction));
                case KeyboardTypes.Numeric:
                    return ShowKeyboard(new NumericKeyboardViewModel(title, currentText, watermark, maximumLength, validator, changeAction));
                case KeyboardTypes.RefillQuantity:
                    return ShowKeyboard(new RefillQtyKeyboardViewModel(title, currentText, watermark, maximumLength, validator, changeAction));
                case KeyboardTypes.NumbersOnly:
                    return ShowKeyboard(new NumbersOnlyKeyboardViewModel(title, currentText, watermark, maximumLength, validator, changeAction));
                default:
                    // Any KeyboardTypes value without a case here is rejected rather than opening
                    // a default keyboard.
                    throw new ArgumentOutOfRangeException(nameof(keyboardType));
            }
        }

        /// <summary>
        /// Show the input keyboard
        /// </summary>
        /// <param name="keyboard">Keyboard to show</param>
        /// <returns>Keyboard text result</returns>
        KeyTextResult ShowKeyboard(IKeyboard keyboard)
        {
            // ShowDialog blocks until the window closes. Its nullable result is null if the window
            // closes without a dialog result.
            var result = m_WindowManager.ShowDialog(keyboard);
            // Only an explicit true counts as accepted; false and null are both reported as
            // cancelled. EnteredText is returned either way.
            return ((result == true) ? new KeyTextResult(keyboard.EnteredText, false) : new KeyTextResult(keyboard.EnteredText, true));
        }

        /// <summary>
        /// Show the date input keyboard
        /// </summary>
        /// <param name="currentValue">Current date</param>
        /// <param name="title">Title of the window</param>
        /// <param name="watermark">Watermark help text</param>
        /// <param name="dateFormat">Date string format</param>
        /// <param name="validator">Validator that will be used to validate the input</param>
        /// <returns>Keyboard text result</returns>
        public KeyTextResult GetDateInput(DateTime currentValue, string title, string watermark, string dateFormat, Func<string, KeyboardValidationResult> validator)
        {
            return ShowKeyboard(new DateKeyboardViewModel(title, currentValue, watermark, dateFormat, validator));
        }

        /// <summary>
        /// Adapts an IValidator to the Func&lt;string, KeyboardValidationResult&gt; shape the
        /// keyboards expect.
        /// </summary>
        public class ResultValidator
        {
            public ResultValidator(IValidator validator)
            {
                Validator = validator;
            }

            protected IValidator Validator { get; set; }

            /// <summary>
            /// If there is a validator and the entered value is not valid, create an appropriate message
            /// </summary>
            /// <param name="value">user entered text</param>
            /// <returns>Validation result</returns>
            public KeyboardValidationResult Validate(string value)
            {
                // A null validator accepts every value with an empty message.
                if (Validator == null)
                    return new KeyboardValidationResult(true, "");

                var result = Validator.Validate(value);
                // The message comes from ValidatorHelpers and is shown in the invalid-data box
                // when IsValid is false.
                return new KeyboardValidationResult(result.IsValid, ValidatorHelpers.GetErrorDescription(result));
            }

        }

        public void GetKeyboardInput(KeyboardTypes keyboardType, UIObservable<string> field, string description, object validateFieldIsNotEmpty)
        {
            var resultValidator = new ResultValidator(new NullValidator());
            var result = GetKeyboardInput(keyboardType, field.Value, description, field.MaximumLength, Resources.Enter + @" " + description, resultValidator.Validate);
            if (!result.WasCancelled)
                field.Value = result.EnteredText;
            // Focus is sent back to the field even when entry is cancelled.
            EventAggregation.Publish(new SetFocusEvent(field.ElementName));
        }

        /// <summary>
        /// The title doubles as the description, and the watermark reads "Enter" followed by the
        /// description. The field keeps its value on cancel.
        /// </summary>
        public void GetKeyboardInput(KeyboardTypes keyboardType, UIObservable<string> field, string description, IValidator validator)
        {
            var resultValidator = new ResultValidator(validator);

            var result = GetKeyboardInput(keyboardType, field.Value, description, field.MaximumLength, Resources.Enter + @" " + description, resultValidator.Validate);
            if (!result.WasCancelled)
                field.Value = result.EnteredText;
            EventAggregation.Publish(new SetFocusEvent(field.ElementName));
        }
    }
}
