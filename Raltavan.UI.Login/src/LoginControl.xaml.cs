/*
 * Checks the login options, sets up a WPF login form with a login box and a change-password box,
 * and validates user input before handing it to host callbacks. The constructor reads
 * LoginFormOptions once and builds the label dictionary that supplies every caption and error
 * message. It also decides which buttons and which box are shown. OK trims all four fields,
 * validates them, and calls OkCallback only when they pass; otherwise SetError shows the message,
 * switches boxes and moves focus. Each change to the error area ends in ResetLayout, which reports
 * the area's height through ResizeCallback so a host window can resize. With touch enabled,
 * buttons beside each field open an on-screen keyboard, and its result replaces the field text
 * unless it is cancelled.
 */
namespace Raltavan.UI.Login
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    using Raltavan.UI.Login.Keyboard;

    /// <summary>
    /// Tells SetError which box to show and which field gets focus; Default leaves box visibility
    /// alone and focuses NewPassword in change-only mode, otherwise UserId.
    /// </summary>
    public enum LoginFormCursor { Default, UserName, Password, NewPassword, ConfirmPassword }

    public partial class LoginControl
    {
        /// <summary>
        /// Holds the text for every caption, button and error message, keyed by
        /// LoginFieldLabelName; lookups use the indexer, so a key missing from the options'
        /// dictionary throws KeyNotFoundException the first time it is read.
        /// </summary>
        private readonly Dictionary<LoginFieldLabelName, string> m_LabelDictionary;

        public LoginControl(LoginFormOptions loginFormOptions)
        {
            this.InitializeComponent();

            // The options are checked only after InitializeComponent, and each exception names the
            // full option path as its parameter.
            if (loginFormOptions.MaximumUserIdLength < 1)
            {
                throw new ArgumentOutOfRangeException(
                    "Raltavan.UI.Login.LoginFormOptions.MaximumUserIdLength",
                    "Maximum UserId Length must be greater than zero");
            }

            if (loginFormOptions.MaximumPasswordLength < 1)
            {
                throw new ArgumentOutOfRangeException(
                    "Raltavan.UI.Login.LoginFormOptions.MaximumPasswordLength",
                    "Maximum Password Length must be greater than zero");
            }

            if (loginFormOptions.CopyrightYear < 2015)
            {
                throw new ArgumentOutOfRangeException(
                    "Raltavan.UI.Login.LoginFormOptions.CopyrightYear", "Copyright Year must be greater than 2014");
            }

            this.LoginFormOptions = loginFormOptions;
            this.m_LabelDictionary = loginFormOptions.GetLabelDictionary();
            this.UserId.Text = loginFormOptions.UserName;
            this.Copyright.Text = this.m_LabelDictionary[LoginFieldLabelName.Copyright];
            this.ApplicationName.Text = loginFormOptions.Title;
            this.Exit.Content = loginFormOptions.CancelButtonText;

            // Collapsed removes the four keyboard buttons from layout entirely, so the fields take
            // their space.
            if (loginFormOptions.AllowTouch)
            {
                this.GetPasswordFromKeyboard.Visibility = Visibility.Visible;
                this.GetUserIdFromKeyboard.Visibility = Visibility.Visible;
                this.GetNewPassword1FromKeyboard.Visibility = Visibility.Visible;
                this.GetNewPassword2FromKeyboard.Visibility = Visibility.Visible;
            }
            else
            {
                this.GetPasswordFromKeyboard.Visibility = Visibility.Collapsed;
                this.GetUserIdFromKeyboard.Visibility = Visibility.Collapsed;
                this.GetNewPassword1FromKeyboard.Visibility = Visibility.Collapsed;
                this.GetNewPassword2FromKeyboard.Visibility = Visibility.Collapsed;
            }

            // Hidden, unlike Collapsed, keeps the button's layout space, so the form does not
            // shift when password change is disabled.
            this.ChangePassword.Visibility = loginFormOptions.AllowPasswordChange ? Visibility.Visible : Visibility.Hidden;

            // Change-only mode starts on the change-password box; otherwise the boxes keep
            // whatever visibility the markup gives them.
            if (loginFormOptions.PasswordChangeOnly)
            {
                this.LoginBox.Visibility = Visibility.Collapsed;
                this.ChangePasswordBox.Visibility = Visibility.Visible;
            }

            // In this class these limits are passed only to the on-screen keyboard, not to the
            // text fields themselves.
            this.MaximumPasswordLength = loginFormOptions.MaximumPasswordLength;
            this.MaximumUserIdLength = loginFormOptions.MaximumUserIdLength;
            // This must run after LoginFormOptions is assigned, because the OK button's caption
            // depends on PasswordChangeOnly.
            this.SetLabelText();
            // Initial focus waits for Loaded, since the controls are not yet in a visual tree at
            // this point.
            this.Loaded += this.OnLoaded;
        }

        /// <summary>
        /// Invoked without a null check once OK passes validation, so the host must set it before
        /// the user can click OK; the form itself does not close.
        /// </summary>
        public Action OkCallback { get; set; }

        /// <summary>
        /// Also invoked without a null check, so it must be set before the Exit button can be
        /// clicked.
        /// </summary>
        public Action CancelCallback { get; set; }

        /// <summary>
        /// Optional and null-checked; it receives the error area's height truncated to whole
        /// pixels, for example 41.7 becomes 41.
        /// </summary>
        public Action<int> ResizeCallback { get; set; }

        public int MaximumPasswordLength { get; set; }

        public int MaximumUserIdLength { get; set; }

        /// <summary>
        /// The field is trimmed only by OkClick or keyboard entry, so between those it may still
        /// carry surrounding spaces.
        /// </summary>
        public string UserIdValue
        {
            get
            {
                return this.UserId.Text;
            }
        }

        public string PasswordValue
        {
            get
            {
                return this.Password.Password;
            }
        }

        public string NewPasswordValue
        {
            get
            {
                return this.NewPassword.Password;
            }
        }

        private LoginFormOptions LoginFormOptions { get; set; }

        /// <summary>
        /// The four field labels get a trailing colon, so a dictionary value "User" is shown as
        /// "User:". In change-only mode the OK button reuses the change-password caption.
        /// </summary>
        private void SetLabelText()
        {
            this.LoginBox.Header = this.m_LabelDictionary[LoginFieldLabelName.PleaseLoginText];
            this.ChangePasswordBox.Header = this.m_LabelDictionary[LoginFieldLabelName.ChangePasswordText];
            this.UserNameLabel.Text = this.m_LabelDictionary[LoginFieldLabelName.UserId] + ":";
            this.PasswordLabel.Text = this.m_LabelDictionary[LoginFieldLabelName.Password] + ":";
            this.NewPasswordLabel.Text = this.m_LabelDictionary[LoginFieldLabelName.NewPassword] + ":";
            this.ConfirmPasswordLabel.Text = this.m_LabelDictionary[LoginFieldLabelName.ConfirmPassword] + ":";

            this.Clear.Content = this.m_LabelDictionary[LoginFieldLabelName.ClearButton];
            this.ChangePassword.Content = this.m_LabelDictionary[LoginFieldLabelName.ChangePasswordButton];
            this.Ok.Content = this.LoginFormOptions.PasswordChangeOnly
                                  ? this.m_LabelDictionary[LoginFieldLabelName.ChangePasswordButton]
                                  : this.m_LabelDictionary[LoginFieldLabelName.OkButton];
        }

        /// <summary>
        /// Errors are cleared first and all four fields are trimmed back into the controls before
        /// any check. This way both the checks and OkCallback see trimmed values, and a password of
        /// only spaces counts as empty.
        /// </summary>
        private void OkClick(object sender, RoutedEventArgs e)
        {
            this.SetErrorOff();
            this.UserId.Text = this.UserId.Text.Trim();
            this.Password.Password = this.Password.Password.Trim();
            this.NewPassword.Password = this.NewPassword.Password.Trim();
            this.ConfirmPassword.Password = this.ConfirmPassword.Password.Trim();

            // In change-only mode the user id and password are not required here.
            if (!this.LoginFormOptions.PasswordChangeOnly)
            {
                if (string.IsNullOrEmpty(this.UserId.Text))
                {
                    this.LoginBox.Visibility = Visibility.Visible;
                    this.ChangePasswordBox.Visibility = Visibility.Collapsed;
                    this.SetError(
                        this.m_LabelDictionary[LoginFieldLabelName.MissingUserNameErrorText],
                        LoginFormCursor.UserName);

                    return;
                }

                if (string.IsNullOrEmpty(this.Password.Password))
                {
                    this.LoginBox.Visibility = Visibility.Visible;
                    this.ChangePasswordBox.Visibility = Visibility.Collapsed;
                    this.SetError(
                        this.m_LabelDictionary[LoginFieldLabelName.MissingPasswordErrorText], LoginFormCursor.Password);

                    return;
                }
            }

            if (this.LoginFormOptions.AllowPasswordChange || this.LoginFormOptions.PasswordChangeOnly)
            {
                // The match check runs when either new-password field has text. "abc" against
                // "abd" fails, and "abc" against an empty confirmation also fails. When both are
                // empty the check passes, and NewPasswordValue is empty.
                if (!string.IsNullOrEmpty(this.NewPassword.Password)
                    || !string.IsNullOrEmpty(this.ConfirmPassword.Password))
                {
                    // The comparison uses CurrentCulture rather than ordinal rules.
                    if (!this.NewPassword.Password.Equals(
                        this.ConfirmPassword.Password, StringComparison.CurrentCulture))
                    {
                        // Both fields are cleared so the user re-enters the pair from scratch.
                        this.NewPassword.Password = "";
                        this.ConfirmPassword.Password = "";
                        // SetError with NewPassword then collapses the login box.
                        this.ChangePasswordBox.Visibility = Visibility.Visible;
                        this.SetError(
                            this.m_LabelDictionary[LoginFieldLabelName.NonMatchingNewPasswordsErrorText],
                            LoginFormCursor.NewPassword);

                        return;
                    }
                }
            }

            // Reached only after every applicable check passes.
            this.OkCallback();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            this.CancelCallback();
        }

        private void ClearClick(object sender, RoutedEventArgs e)
        {
            this.UserId.Text = string.Empty;
            this.Password.Password = string.Empty;
            this.NewPassword.Password = string.Empty;
            this.ConfirmPassword.Password = string.Empty;
            this.SetErrorOff();
        }

        /// <summary>
        /// This method is public so a host can report its own failures, such as a rejected login,
        /// through the same message area. The message is shown, the matching box is made visible,
        /// focus moves, and the layout is then re-measured.
        /// </summary>
        public void SetError(string error, LoginFormCursor loginFormCursor)
        {
            this.Info.Text = error;
            this.Info.Visibility = Visibility.Visible;

            switch (loginFormCursor)
            {
                case LoginFormCursor.UserName:
                    this.SetUserPasswordVisible();
                    this.UserId.Focus();

                    break;

                case LoginFormCursor.Password:
                    this.SetUserPasswordVisible();
                    this.Password.Focus();

                    break;

                case LoginFormCursor.NewPassword:
                    this.SetChangePasswordVisible();
                    this.NewPassword.Focus();

                    break;

                case LoginFormCursor.ConfirmPassword:
                    this.SetChangePasswordVisible();
                    this.ConfirmPassword.Focus();

                    break;

                default:
                    if (this.LoginFormOptions.PasswordChangeOnly)
                    {
                        this.NewPassword.Focus();
                    }
                    else
                    {
                        this.UserId.Focus();
                    }

                    break;
            }

            this.ResetLayout();
        }

        private void SetChangePasswordVisible()
        {
            this.LoginBox.Visibility = Visibility.Collapsed;
            this.ChangePasswordBox.Visibility = Visibility.Visible;
        }

        private void SetUserPasswordVisible()
        {
            this.LoginBox.Visibility = Visibility.Visible;
            this.ChangePasswordBox.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// UpdateLayout forces a layout pass now, so ActualHeight reflects the new error text
        /// before it is reported; without it the host could get the height from before the change.
        /// </summary>
        private void ResetLayout()
        {
            this.ErrorBorder.InvalidateVisual();
            this.ErrorBorder.UpdateLayout();

            if (this.ResizeCallback != null)
            {
                this.ResizeCallback((int)this.ErrorBorder.ActualHeight);
            }
        }

        /// <summary>
        /// Layout is re-measured and reported only when a message was showing, so repeated calls
        /// with no error skip the resize. Hidden keeps the message's layout slot.
        /// </summary>
        public void SetErrorOff()
        {
            if (this.Info.Visibility == Visibility.Visible)
            {
                this.Info.Text = "";
                this.Info.Visibility = Visibility.Hidden;
                // Focus goes to UserId in both branches, whichever box is showing.
                this.UserId.Focus();
                this.ResetLayout();
            }
            else
            {
                this.UserId.Focus();
            }
        }

        /// <summary>
        /// The keyboard starts with the current password and its label, limited to
        /// MaximumPasswordLength. Cancelling leaves the field unchanged, and a null result is
        /// stored as null instead of being trimmed.
        /// </summary>
        private void GetPasswordFromKeyboard_OnClick(object sender, RoutedEventArgs e)
        {
            var keyboardText = new KeyboardText();

            var keyTextResult = keyboardText.GetKeyboardInput(
                KeyboardTypes.Password,
                this.Password.Password,
                this.m_LabelDictionary[LoginFieldLabelName.Password],
                this.MaximumPasswordLength, "");

            if (!keyTextResult.WasCancelled)
            {
                this.Password.Password = keyTextResult.EnteredText == null ? null : keyTextResult.EnteredText.Trim();
            }
        }

        /// <summary>
        /// Same flow as the password keyboard, using the standard layout and the user id limit. A
        /// non-empty result also moves focus on to the password field.
        /// </summary>
        private void GetUserIdFromKeyboard_OnClick(object sender, RoutedEventArgs e)
        {
            var keyboardText = new KeyboardText();

            var keyTextResult = keyboardText.GetKeyboardInput(
                KeyboardTypes.Standard,
                this.UserId.Text,
                this.m_LabelDictionary[LoginFieldLabelName.UserId],
                this.MaximumUserIdLength, "");

            if (!keyTextResult.WasCancelled)
            {
                this.UserId.Text = keyTextResult.EnteredText == null ? null : keyTextResult.EnteredText.Trim();

                if (!string.IsNullOrEmpty(this.UserId.Text))
                {
                    this.Password.Focus();
                }
            }
        }

        /// <summary>
        /// Overrides the cancel text from the options after construction.
        /// </summary>
        public void SetCancelButtonText(string text)
        {
            this.Exit.Content = text;
        }

        /// <summary>
        /// Overrides the title from the options after construction.
        /// </summary>
        public void SetApplicationName(string name)
        {
            this.ApplicationName.Text = name;
        }

        /// <summary>
        /// Fills the new-password field through the password keyboard under the password length
        /// limit.
        /// </summary>
        private void GetNewPassword1FromKeyboard_OnClick(object sender, RoutedEventArgs e)
        {
            var keyboardText = new KeyboardText();

            var keyTextResult = keyboardText.GetKeyboardInput(
                KeyboardTypes.Password,
                this.NewPassword.Password,
                this.m_LabelDictionary[LoginFieldLabelName.NewPassword],
                this.MaximumPasswordLength, "");

            if (!keyTextResult.WasCancelled)
            {
                this.NewPassword.Password = keyTextResult.EnteredText == null ? null : keyTextResult.EnteredText.Trim();
            }
        }

        /// <summary>
        /// Fills the confirmation field the same way as the new-password keyboard.
        /// </summary>
        private void GetNewPassword2FromKeyboard_OnClick(object sender, RoutedEventArgs e)
        {
            var keyboardText = new KeyboardText();

            var keyTextResult = keyboardText.GetKeyboardInput(
                KeyboardTypes.Password,
                this.ConfirmPassword.Password,
                this.m_LabelDictionary[LoginFieldLabelName.ConfirmPassword],
                this.MaximumPasswordLength, "");

            if (!keyTextResult.WasCancelled)
            {
                this.ConfirmPassword.Password = keyTextResult.EnteredText == null
                                                    ? null
                                                    : keyTextResult.EnteredText.Trim();
            }
        }

        /// <summary>
        /// Switching to the change-password box requires a user id and the current password first.
        /// The switch also collapses the ChangePassword button, and nothing in this class shows it
        /// again.
        /// </summary>
        private void ChangePasswordClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.UserId.Text))
            {
                this.SetError(
                    this.m_LabelDictionary[LoginFieldLabelName.MissingUserNameErrorText], LoginFormCursor.UserName);
            }
            else if (string.IsNullOrEmpty(this.Password.Password))
            {
                this.SetError(
                    this.m_LabelDictionary[LoginFieldLabelName.MissingPasswordErrorText], LoginFormCursor.Password);
            }
            else
            {
                this.ChangePasswordBox.Visibility = Visibility.Visible;
                this.LoginBox.Visibility = Visibility.Collapsed;
                this.ChangePassword.Visibility = Visibility.Collapsed;
                this.NewPassword.Focus();
            }
        }

        /// <summary>
        /// A pre-filled user name sends focus straight to the password field. The handler detaches
        /// itself, so it runs once even if Loaded fires again when the control is re-parented.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.UserId.Text))
            {
                this.UserId.DelayedFocus();
            }
            else
            {
                this.Password.DelayedFocus();
            }

            this.Loaded -= this.OnLoaded;
        }
    }
}
