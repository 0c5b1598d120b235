/*
 * Runs a witness login: it collects a user ID and password, typed or entered on the on-screen
 * keyboard, then checks them and the witness's rights and may force a password change. On success
 * it stores the user and closes its host. Ok performs its checks in a fixed order and stops at the
 * first failure, calling Clear to wipe both fields and show the reason in Info. Success calls the
 * CloseDialog callback, which a hosting UserDialogViewModel assigns, and then the optional OnLogin
 * callback.
 */
using Caliburn.Micro;
using NursingWorkStation.Keyboard;
using Raltavan.UI.Login.Keyboard;
using NursingWorkStation.Properties;
using NursingWorkStation.Util;
using BRILEVIO.Data;
using BRILEVIO.Data.Model;
using BRILEVIO.Log;
using System;
using System.Net;
using System.Reflection;
using System.Windows;

namespace NursingWorkStation.Features.Dialogs
{
    using Resources = NursingWorkStation.Properties.Resources;

    public class WitnessLoginViewModel : Screen, IUserDialog
    {
        #region Data Members

        /// <summary>
        /// Built once per instance with the year at construction time; it seeds both Info and
        /// DefaultInfoText.
        /// </summary>
        string CopyrightNotice = string.Format("{0} © {1} RaltaVan, Inc. {2}",
            Resources.Software__Copyright,
            DateTime.Now.Year,
            Resources.All_rights_reserved_);

        private string m_DefaultInfoText = string.Empty;

        /// <summary>
        /// UserIdMaximumLength caps both the UserId observable and its keyboard entry;
        /// PasswordMaximumLength caps only the keyboard entry, not SqlPassword.
        /// </summary>
        const int UserIdMaximumLength = 104;
        const int PasswordMaximumLength = 104;
        #endregion

        public WitnessLoginViewModel()
        {
            ExitButtonText = Resources.Exit;

            ClientForActivityLog = "Unknown";

            Info = new UIObservable<string>(CopyrightNotice);
            UserId = new UIObservable<string>("", UserIdMaximumLength);
            SqlPassword = new UIObservable<string>("");
            Clear("");

            LoggedInUser = null;
            LoginSuccessful = false;
            DefaultInfoText = CopyrightNotice;

            InsufficientPrivilegeText = Resources.Login_failed__The_user_has_insufficient_privileges_for_this_operation_;
        }
        #region Data Members

        public UIObservable<string> UserId { get; set; }
        public UIObservable<string> SqlPassword { get; set; }

        public User LoggedInUser { get; set; }

        public bool LoginSuccessful { get; set; }

        public UIObservable<string> Info { get; set; }


        public string ExitButtonText { get; set; }

        public string ClientForActivityLog { get; set; }

        public string DefaultInfoText
        {
            get { return m_DefaultInfoText; }
            // Setting it also replaces the currently shown Info text, but only when Info has
            // already been created.
            set
            {
                m_DefaultInfoText = value;
                if (Info != null)
                {
                    Info.Value = value;
                }
            }
        }

        public string InsufficientPrivilegeText { get; set; }

        #endregion

        #region Methods

        public static bool LoginRequired()
        {
            return false;
        }

        /// <summary>
        /// Both inputs are wiped on every call, so after a failed attempt the user must re-enter
        /// the ID and the password; Info changes only when infoText is non-empty.
        /// </summary>
        public void Clear(string infoText)
        {
            UserId.Value = "";
            SqlPassword.Value = "";

            if (!string.IsNullOrEmpty(infoText))
                Info.Value = infoText;
        }

        public void Ok()
        {
            Logging.Info(MethodBase.GetCurrentMethod().Name);

            #region Check that Witness ID and Password were supplied

            // Leading and trailing whitespace is trimmed from both the ID and the password before
            // any check, so a password typed as " abc " is tested as "abc".
            string witnessID = UserId.Value.Trim();
            // NetworkCredential turns the trimmed password into a SecureString; the checks below
            // convert it back to plain text the same way.
            var securePassword = new NetworkCredential(string.Empty, SqlPassword.Value.Trim()).SecurePassword;

            // After Trim, a whitespace-only ID is already empty. The ID is checked first, so a
            // missing ID is reported before a missing password.
            if ((string.IsNullOrEmpty(witnessID)) || (string.IsNullOrWhiteSpace(witnessID)))
            {
                Clear(Resources.Please_Enter_the_User_ID_);
                return;
            }

            if ((string.IsNullOrEmpty(new NetworkCredential(string.Empty, securePassword).Password)) ||
                (string.IsNullOrWhiteSpace(new NetworkCredential(string.Empty, securePassword).Password)))
            {
                Clear(Resources.Please_Enter_the_Password_);
                return;
            }

            #endregion

            // The User built from the ID and password exposes LoginState, which decides whether
            // the remaining checks run.
            User witness = new User(witnessID, securePassword);

            // Is the user valid?
            if (witness.LoginState != UserLoginState.ValidUser)
            {
                LoginSuccessful = false;
                // A disabled account gets its own message and is not passed to LogActivity; every
                // other invalid state is logged as a failure.
                if (witness.LoginState == UserLoginState.AccountDisabled)
                    Clear(Resources.Account_Disabled_);
                else
                {
                    Clear(Resources.The_User_ID_or_password_is_invalid__Please_try_again_);
                    LogActivity(witnessID, string.Empty, 103); //APP_LOGIN_COMPLETE_FAILURE
                }
                return;
            }

            Info.Value = string.Empty;

            #region Check witness user access

            // Does the user have Witness rights?
            if (!witness.HasAccess((short)AccessRight.Witness))
            {
                LoginSuccessful = false;
                LogActivity(witnessID, string.Empty, 103); //APP_LOGIN_COMPLETE_FAILURE
                Clear(Resources.The_User_does_not_have_Witness_Rights__Please_try_again_);
                return;
            }

            // Can't be same as logged in user
            if (BRILEVIONode.Instance.LoggedInUser !=null)
            {
                if (witness.UserKey == BRILEVIONode.Instance.LoggedInUser.UserKey)
                {
                    LoginSuccessful = false;
                    LogActivity(witnessID, string.Empty, 103); //APP_LOGIN_COMPLETE_FAILURE
                    Clear(Resources.The_witness_and_logged_in_user_must_be_different__Please_try_again_);
                    return;
                }
            }
            string whyNotAssigned = string.Empty;
            // The department check fills whyNotAssigned, and that text becomes the message shown
            // to the user.
            if (!witness.IsUserAssignedToDepartment(witness.UserKey,
                Facility.Instance.GetCurrentDepartment().Key,
                out whyNotAssigned))
            {
                LoginSuccessful = false;
                LogActivity(witnessID, string.Empty, 103); //APP_LOGIN_COMPLETE_FAILURE
                Clear(whyNotAssigned);
                return;
            }

            #endregion

            #region Password Expiration

            // Do not bother checking the next chunk of code using Active Directory to validate the user
            bool hasActiveDirectory = false;
            // A missing multi-facility configuration counts as no Active Directory, so the
            // password-expiry checks below run.
            MultiFacility multiFacility =
                Facility.Instance.GetMultiFacility();

            if (multiFacility != null)
                hasActiveDirectory = multiFacility.UseActiveDirectory;

            // When Active Directory is in use, the whole password-change section is skipped and
            // the witness goes straight to login.
            if (!hasActiveDirectory)
            {
                bool showPasswordChangeScreen = false; // Used to display the Change Password screen
                string userPassword; // holds the password stored in the table

                // user password as a temp password = force password change
                userPassword = new NetworkCredential(string.Empty, witness.TempPassword).Password;

                // The checks run in order and the first that applies decides. A reset password
                // forces the change, then an entered password equal to the temporary one, then
                // ForcePinChange 'Y'; 'W' only asks. Example: with ForcePinChange 'W' and a
                // non-temporary password, answering No skips the change screen.
                if (witness.UserPasswordIsResetPassword())
                {
                    // force the user to change the password
                    showPasswordChangeScreen = true;
                }
                // Check if users password has expired or we're replacing temp password
                else if (new NetworkCredential(string.Empty, securePassword).Password == userPassword)
                {
                    // force the user to change the password
                    showPasswordChangeScreen = true;
                }
                else
                {
                    if (witness.ForcePinChange == 'Y')
                    {
                        // force the user to change the password
                        showPasswordChangeScreen = true;
                    }
                    else
                    {
                        // if the password is about to expire, give a warning
                        if (witness.ForcePinChange == 'W')
                        {
                            MessageBoxResult askChangePasswordResult =
                                MsgBox.Show(Properties.Resources.Your_password_is_about_to_expire___Do_you_wish_to_change_your_password_, Properties.Resources.Witness_Login, MessageBoxButton.YesNo,
                                    Models.ColorAccent.Warning);

                            if (askChangePasswordResult == MessageBoxResult.Yes)
                            {
                                // force the user to change the password
                                showPasswordChangeScreen = true;
                            }
                        }
                    }
                }

                // The change screen gets the entered password and this witness, with no OnLogin
                // callback. It is hosted in a UserDialogViewModel so it can close itself.
                if (showPasswordChangeScreen)
                {
                    // Create the view model and pass it to a popup dialog.
                    ChangePasswordViewModel viewModel =
                        new ChangePasswordViewModel(securePassword)
                        {
                            DefaultInfoText = string.Empty,
                            ExitButtonText = Resources.Cancel,
                            InsufficientPrivilegeText = string.Empty,
                            OnLogin = null,
                            WitnessUser = witness
                        };
                    UserDialogViewModel dialogViewModel =
                        new UserDialogViewModel(viewModel, "RaltaVan");

                    CommonUIHelpers.ShowUserDialog(dialogViewModel);

                    // The outcome is read from the change dialog's LoginSuccessful after
                    // ShowUserDialog returns. If the change did not succeed, the witness login
                    // fails and the fields are wiped.
                    if (!viewModel.LoginSuccessful)
                    {
                        LoginSuccessful = false;
                        LogActivity(witnessID, string.Empty, 103); //APP_LOGIN_COMPLETE_FAILURE
                        Clear(Resources.The_witness_password_must_be_changed_);
                        return;
                    }
                }
            }

            #endregion

            LoginAndCloseDialog(witness);

        }

        public void GetUserIdFromKeyboard()
        {
            KeyboardText keyboardText = new KeyboardText();
            // The keyboard starts with the current user ID and accepts at most UserIdMaximumLength
            // characters.
            KeyTextResult keyTextResult = keyboardText.GetKeyboardInput(KeyboardTypes.Standard, UserId.Value,
                Resources.User, UserIdMaximumLength, Resources.Enter_User);

            // Only capture it if the entry wasn't canceled.
            if (!keyTextResult.WasCancelled)
            {
                UserId.Value = keyTextResult.EnteredText;
            }
        }

        public void GetPasswordFromKeyboard()
        {
            KeyboardText keyboardText = new KeyboardText();
            KeyTextResult keyTextResult = keyboardText.GetKeyboardInput(KeyboardTypes.Password, SqlPassword.Value,
                Resources.Password, PasswordMaximumLength, Resources.Enter_Password);

            // Only capture it if the entry wasn't canceled.
            if (!keyTextResult.WasCancelled)
            {
                SqlPassword.Value = keyTextResult.EnteredText;
            }
        }
        #endregion

        #region Screen Overrides

        protected override void OnActivate()
        {
            base.OnActivate();
            Start();
        }
        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            Stop();
        }
        #endregion

        #region Helper Methods

        private void LogActivity(string userID, string userName, short eventID)
        {
        }

        protected void Start()
        {

        }

        protected void Stop()
        {

        }

        private void LoginAndCloseDialog(User user)
        {
            // LoggedInUser and LoginSuccessful are set before CloseDialog runs, so whoever handles
            // the close can already read them; OnLogin runs after the close request.
            LoggedInUser = user;
            LoginSuccessful = true;

            // CloseDialog must have been assigned, as UserDialogViewModel's constructor does, or
            // this call throws a NullReferenceException.
            CloseDialog(true);
            if (OnLogin != null)
            {
                OnLogin(user);
            }
        }

        /// <summary>
        /// Optional; Ok invokes it with the accepted witness only after a successful login.
        /// </summary>
        public Action<User> OnLogin { get; set; }
        /// <summary>
        /// Set by the hosting dialog; passing true reports a successful login to the host.
        /// </summary>
        public Action<bool> CloseDialog { get; set; }

        #endregion
        #region IUserDialog - unused

        public void OnFingerGone(object capture, string readerSerialNumber)
        {

        }

        public void OnFingerTouch(object capture, string readerSerialNumber)
        {

        }

        public void OnReaderConnect(object capture, string readerSerialNumber)
        {

        }

        public void OnReaderDisconnect(object capture, string readerSerialNumber)
        {

        }
        #endregion
    }
}
