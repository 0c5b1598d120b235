/*
 * The outcome of checking entered text: whether it is valid, plus the message a caller shows when
 * it is not.
 */
namespace NursingWorkStation.Keyboard
{
    public class KeyboardValidationResult
    {
        public KeyboardValidationResult(bool isValid, string message)
        {
            IsValid = isValid;
            Message = message;
        }

        public bool IsValid
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }
    }
}
