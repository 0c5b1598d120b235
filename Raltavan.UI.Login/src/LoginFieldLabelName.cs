/*
 * Keys for the label dictionary from which LoginControl takes its captions, button texts and error
 * messages; every key here is looked up.
 */
namespace Raltavan.UI.Login
{
    public enum LoginFieldLabelName
    {
        UserId,
        Password,
        NewPassword,
        ConfirmPassword,
        ChangePasswordButton,
        ClearButton,
        OkButton,
        PleaseLoginText,
        ChangePasswordText,
        MissingUserNameErrorText,
        MissingPasswordErrorText,
        NonMatchingNewPasswordsErrorText,
        Copyright
    }
}
