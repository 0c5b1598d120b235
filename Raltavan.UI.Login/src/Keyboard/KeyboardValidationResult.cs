/*
 * Holds whether entered keyboard text passed validation and the message to show about it.
 */
namespace Raltavan.UI.Login.Keyboard
{
    public class KeyboardValidationResult
    {
        public bool IsValid { get; set; }
        public string Message { get; set; }

        public KeyboardValidationResult(bool isValid, string message)
        {
            IsValid = isValid;
            Message = message;
        }
    }
}
