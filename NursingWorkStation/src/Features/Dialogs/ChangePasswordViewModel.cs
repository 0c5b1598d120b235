/*
 * Runs the dialog that changes a user's password. The constructor fills the current-password field
 * from a SecureString, and the keyboard methods fill the three string fields. Ok then picks the
 * witness or node user, trims the entries and checks them. When every check passes it calls
 * User.ChangePassword and then LoginAndCloseDialog. Info is the message line that every path
 * writes to, and Clear resets the entry fields and that message. OldPwNotValidated decides whether
 * Clear also wipes the current password, so it must be set before the first Clear.
 */
using Caliburn.Micro;
using NursingWorkStation.Keyboard;
using Raltavan.UI.Login.Keyboard;
using NursingWorkStation.Properties;
using System;
using System.Net;
using System.Security;
using Action = System.Action;
using IUserDialog = NursingWorkStation.Util.IUserDialog;
using Screen = Caliburn.Micro.Screen;
using User = BRILEVIO.Data.Model.User;
using BRILEVIONode = BRILEVIO.Data.Model.BRILEVIONode;
using System.Security.Cryptography.X509Certificates;
using BRILEVIO.Data.Model;
using Facility = BRILEVIO.Data.Model.Facility;
using BRILEVIO.Data;
using BRILEVIO.Log;
using static Raltavan.UI.Login.Extensions;

namespace NursingWorkStation.Features.Dialogs
{
    /// <summary>
    /// Validates current, new and confirmation passwords in a fixed order and reports only the
    /// first failure in Info, clearing the new and confirmation fields each time.
    /// </summary>
    public class ChangePasswordViewModel : Screen, IUserDialog
    {
        /// <summary>
        /// Starts true, but the constructor always overwrites it before calling Clear, so this
        /// initial value is never what Clear sees.
        /// </summary>
        public UIObservable<bool> OldPwNotValidated { get; set; } = new UIObservable<bool>(true);

        // Caliburn does not properly support UIObservable SecureString.
        // Use UIObservable<string> Value. Remember to use helper functions for SecureString.
        // Remember to swipe away text in string when done.
        public UIObservable<string> OldSqlPassword { 
            get; set;
        }

        public UIObservable<string> SqlPassword
        {
            get; set;
        }

        public UIObservable<string> ConfirmSqlPassword
        {
            get; 
            set;
        }

        public User LoggedInUser
        {
            get; set;
        }
        public User WitnessUser
        {
            get; set;
        }
        public bool LoginSuccessful
        {
            get;
            set;
        }
        public UIObservable<string> Info
        {
            get; set;
        }
        public string ExitButtonText
        {
            get; set;
        }
        public string ClientForActivityLog
        {
            get; set;
        }
        /// <summary>
        /// Built once per instance from resource strings and the current year when the view model
        /// is created. It seeds both Info and the default text.
        /// </summary>
        private string CopyrightNotice = string.Format("{0} © {1} RaltaVan, Inc. {2}", Resources.Software__Copyright, DateTime.Now.Year, Resources.All_rights_reserved_);
        private string m_DefaultInfoText = string.Empty;
        public string DefaultInfoText
        {
            get
            {
                return m_DefaultInfoText;
            }
            set
            {
                m_DefaultInfoText = value;
                if (Info != null)
                {
                    Info.Value = value;
                }
            }
        }
        public string InsufficientPrivilegeText
        {
            get; set;
        }

        /// <summary>
        /// Receives the user after a successful change, but only when no witness user is set. A
        /// null value is allowed and skipped.
        /// </summary>
        public Action<User> OnLogin
        {
            get;
            set;
        }
        /// <summary>
        /// Called with true on success without a null check, so the owner must assign it before Ok
        /// can succeed.
        /// </summary>
        public Action<bool> CloseDialog
        {
            get;
            set;
        }

        public ChangePasswordViewModel(SecureString validatedPw)
        {
            ExitButtonText = Resources.Exit;
            ClientForActivityLog = "Unknown";

            Info = new UIObservable<string>(CopyrightNotice);
            SqlPassword = new UIObservable<string>("");
            OldSqlPassword = new UIObservable<string>("");
            ConfirmSqlPassword = new UIObservable<string>("");
            // A non-empty validated password pre-fills the current-password field;
            // OldPwNotValidated then stays false so Clear keeps it.
            OldSqlPassword.Value = new NetworkCredential("", validatedPw).Password;
            // Empty or absent validatedPw means the user must type the current password, and Clear
            // will wipe it.
            OldPwNotValidated.Value = new NetworkCredential("", validatedPw).Password == string.Empty;

            Clear("");
            LoggedInUser = null;
            LoginSuccessful = false;
            DefaultInfoText = CopyrightNotice;
            InsufficientPrivilegeText = Resources.Login_failed__The_user_has_insufficient_privileges_for_this_operation_;
        }
        public void Clear( string infoText )
        {
            if (OldPwNotValidated.Value)
            {
                OldSqlPassword.Value = "";
            }
            SqlPassword.Value = "";
            ConfirmSqlPassword.Value = "";
            if (string.IsNullOrEmpty(infoText))
            {
                infoText = m_DefaultInfoText;
            }
            Info.Value = infoText;
        }
        public void Ok()
        {
            // The user chosen here is the one whose name fields, temporary password and access
            // rights are checked. It is also the one whose ChangePassword is called.
            User user = null;
            if (WitnessUser != null)
            {
                user = WitnessUser;
            }
            else
            {
                // A witness user, when set, takes precedence over the node's logged-in user.
                user = BRILEVIONode.Instance.LoggedInUser;
            }
            if (user == null)
            {
                // With no user at all, OK does nothing and shows no message.
                return;
            }

            // All three entries are trimmed, so leading or trailing spaces are never part of a
            // password.
            SecureString dbAppPassword = new NetworkCredential("", OldSqlPassword.Value.Trim()).SecurePassword;
            SecureString dbNewPassword = new NetworkCredential("", SqlPassword.Value.Trim()).SecurePassword;
            SecureString dbConfirmSqlPassword = new NetworkCredential("", ConfirmSqlPassword.Value.Trim()).SecurePassword;

            // Validation done here

            if (string.IsNullOrEmpty(new NetworkCredential("", dbAppPassword).Password))
            {
                Clear(Resources.Password_change_failed_ + " " + Resources.Please_enter_the_current_password_);
            }
            else if (string.IsNullOrEmpty(new NetworkCredential("", dbNewPassword).Password))
            {
                Clear(Resources.Password_change_failed_ + " " + Resources.Please_enter_the_new_password_);
            }
            else if (string.IsNullOrEmpty(new NetworkCredential("", dbConfirmSqlPassword).Password))
            {
                Clear(Resources.Password_change_failed_ + " " + Resources.Please_confirm_the_new_password_);
            }
            else
            {
                // Ok treats a non-empty return as the name of a rejected field and puts it into
                // the message. This implementation returns an empty string.
                string insecureField = InsecureUserField();
                if (insecureField != string.Empty)
                {
                    Clear(Resources.Password_change_failed_+" "+ insecureField +" "+ Resources.is_not_a_valid_entry_);
                }
                else if (user.ADUserName.ToUpper() == new NetworkCredential("", dbNewPassword).Password.ToUpper()
                     ||  user.BelnoNorUserName.ToUpper() == new NetworkCredential("", dbNewPassword).Password.ToUpper()
                     ||  user.UserCardNumber.ToUpper() == new NetworkCredential("", dbNewPassword).Password.ToUpper()
                        )
                {
                    // Reached when the new password equals the AD user name, the BelnoNorUserName
                    // or the card number, ignoring case. For example, user name "nurse1" and new
                    // password "NURSE1" are rejected.
                    Clear(Resources.Password_change_failed_ + " " + Resources.Password_must_be_different_from_the_User_ID_or_Username_);
                }
                else if (new NetworkCredential("", dbNewPassword).Password == new NetworkCredential("", user.TempPassword).Password)
                {
                    // This comparison is case-sensitive. It rejects reusing the user's temporary
                    // password exactly as stored.
                    Clear(Resources.Password_change_failed_ + " " + Resources.This_New_Password_is_not_permitted_);
                }
                else
                {
                    // Four characters is the minimum unless the facility uses the new password
                    // version, which supplies its own minimum depending on access 16.
                    Int32 minPwLength = 4;
                    if (Facility.Instance.GetNewPasswordVersion() == SystemNewPasswordVersion.Version9)
                    {
                        // The boolean passed in is whether the user holds the Administrate right,
                        // so administrators and other users can get different minimums.
                        minPwLength = Facility.Instance.GetMultiFacility(false).GetMinPwLength(user.HasAccess((int)AccessRight.Administrate));
                    }
                    
                    // Length is measured on the trimmed password. With the default minimum of 4,
                    // "abc" fails and the message shows "4". Because length checks come before the
                    // match checks, a too-short password is reported even when the confirmation
                    // also differs.
                    if (new NetworkCredential("", dbNewPassword).Password.Length < minPwLength)
                    {
                        Clear($"{Resources.Password_change_failed_} {Resources.Password_must_be_at_least} {minPwLength} {Resources.characters_in_length_}");
                    }
                    else
                    {
                        // Zero means no upper limit; only the legacy version caps length at 8, so
                        // a 9-character password fails there.
                        Int32 maxPwLength = 0;
                        if (Facility.Instance.GetNewPasswordVersion() == SystemNewPasswordVersion.Version8)
                        {
                            maxPwLength = 8;
                        }

                        if (maxPwLength != 0 && new NetworkCredential("", dbNewPassword).Password.Length > maxPwLength)
                        {
                            // This message, unlike the others, has no "change failed" prefix.
                            Clear($"{Resources.Password_must_be_at_most} {maxPwLength} {Resources.characters_in_length_}");
                        }
                        else if (new NetworkCredential("", dbAppPassword).Password == new NetworkCredential("", dbNewPassword).Password)
                        {
                            // Exact, case-sensitive comparison of the trimmed current and new
                            // passwords.
                            Clear(Resources.Password_change_failed_ + " " + Resources.New_password_must_be_different_from_the_current_password_);
                        }
                        else if (new NetworkCredential("", dbNewPassword).Password != new NetworkCredential("", dbConfirmSqlPassword).Password)
                        {
                            // Both values are trimmed before this comparison, so "secret1 " and
                            // "secret1" count as matching.
                            Clear(Resources.Password_change_failed_ + " " + Resources.Confirmation_does_not_match_the_new_password_);
                        }
                        else
                        {
                            string s = string.Empty;
                            // Receives the trimmed current and new passwords as SecureStrings. On
                            // failure, s carries the message to display.
                            bool success = user.ChangePassword(dbAppPassword, dbNewPassword, ref s);
                            if (success)
                            {
                                // Only a true result from ChangePassword reaches this point, which
                                // then closes the dialog.
                                LoginAndCloseDialog(user);
                            }
                            else
                            {
                                // An empty message on failure falls back to a generic retry text
                                // so Info never goes blank.
                                if (s == string.Empty)              // Invariant-- shouldn't happen
                                {
                                    s = Resources.Password_change_failed_ + " " + Resources.Please_try_again_;
                                }
                                Clear(s);
                            }
                        }
                    }
                }
            }
        }
        public string InsecureUserField()
        {
            return string.Empty;
        }
        /// <summary>
        /// Each keyboard method passes the field's current value as starting text and caps input at
        /// PasswordMaximumLength. Entered text is stored untrimmed, because trimming happens only
        /// in Ok.
        /// </summary>
        public void GetOldPasswordFromKeyboard()
        {
            KeyboardText keyboardText = new KeyboardText();
            // The keyboard result replaces the field only when not cancelled.
            KeyTextResult result = keyboardText.GetKeyboardInput(KeyboardTypes.Password, OldSqlPassword.Value, Resources.Password, PasswordMaximumLength, Resources.Enter_Password);

            if (result.WasCancelled == false)
            {
                OldSqlPassword.Value = result.EnteredText;
            }
        }
        public void GetPasswordFromKeyboard()
        {
            KeyboardText keyboardText = new KeyboardText();
            KeyTextResult result = keyboardText.GetKeyboardInput(KeyboardTypes.Password, SqlPassword.Value, Resources.Password, PasswordMaximumLength, Resources.Enter_Password);

            if (result.WasCancelled == false)
            {
                SqlPassword.Value = result.EnteredText;
            }
        }
        public void GetConfirmPasswordFromKeyboard()
        {
            KeyboardText keyboardText = new KeyboardText();
            KeyTextResult result = keyboardText.GetKeyboardInput(KeyboardTypes.Password, ConfirmSqlPassword.Value, Resources.Password, PasswordMaximumLength, Resources.Enter_Password);

            if (result.WasCancelled == false)
            {
                ConfirmSqlPassword.Value = result.EnteredText;
            }
        }
        /// <summary>
        /// Start has an empty body, so activation does nothing beyond the base Screen behaviour.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            Start();
        }
        /// <summary>
        /// Stop has an empty body, so deactivation does nothing beyond the base Screen behaviour.
        /// </summary>
        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            Stop();
        }
        // Log Activity Method
        private void LogActivity(string userID, string userName, short eventID)
        {
        }
        protected void Start()
        {
        }
        protected void Stop()
        {
        }
        /// <summary>
        /// LoggedInUser and LoginSuccessful are set before CloseDialog runs, so code triggered by
        /// the close already sees the successful state.
        /// </summary>
        private void LoginAndCloseDialog(User user)
        {
            LoggedInUser = user;
            LoginSuccessful = true;

            // The dialog closes before OnLogin runs; witness sign-ins close without raising
            // OnLogin.
            CloseDialog(true);

            if (OnLogin != null)
            {
                // A witness user is validated and closes the dialog, but OnLogin is not raised for
                // it.
                if (WitnessUser == null)
                {
                    OnLogin(user);
                }
            }
        }


        private const int UserIdMaximumLength = 104;
        /// <summary>
        /// Applies only to the on-screen keyboard input for all three fields. The minimum and
        /// version-specific maximum are enforced separately in Ok.
        /// </summary>
        private const int PasswordMaximumLength = 104;

        public void OnFingerGone(object capture, string readerSerialNumber)
        { }
        public void OnFingerTouch(object capture, string readerSerialNumber)
        { }
        public void OnReaderConnect(object capture, string readerSerialNumber)
        { }
        public void OnReaderDisconnect(object capture, string readerSerialNumber)
        { }

    }
}
