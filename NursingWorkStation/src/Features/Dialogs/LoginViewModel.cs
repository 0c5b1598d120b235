using Caliburn.Micro;
using BRILEVIO.Data.Model;
using BRILEVIO.Log;
using NursingWorkStation.Keyboard;
using Raltavan.UI.Login.Keyboard;
using NursingWorkStation.Models;
using NursingWorkStation.Properties;
using NursingWorkStation.Util;
using System;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Threading;
using System.Timers;
using Application = System.Windows.Application;
using NursingWorkStation.Features.Departments;
using BRILEVIO.Data;
using NursingWorkStation.Enums;

namespace NursingWorkStation.Features.Dialogs
{
   using Resources = NursingWorkStation.Properties.Resources;

   /// <summary>
   /// Login dialog: checks credentials and LogOn rights, may force a password change, settles the
   /// user's department, then checks outstanding waste on a background thread before calling
   /// OnLogin.
   /// </summary>
   public class LoginViewModel : Screen, IUserDialog
   {
      private const int UserIdMaximumLength = 104;
      private const int PasswordMaximumLength = 104;

      private int LoginUserOutStandingWasteCount { get; set; }
      private bool CheckingOutStandingWaste { get; set; }
      private string Waiting { get; set; }
      private System.Timers.Timer aTimer = new System.Timers.Timer();

      //Explicit default constructor
      public LoginViewModel()
      {
         Logging.Info(MethodBase.GetCurrentMethod().Name);

         ExitButtonText = Resources.Exit;
         ClientForActivityLog = "Unknown";
         ApplicationName = new UIObservable<string>(Resources.Nursing_WorkStation);
         Copyright = new UIObservable<string>($"{Resources.Software__Copyright} © {DateTime.Now.Year} RaltaVan, Inc. {Resources.All_rights_reserved_}");
         Info = new UIObservable<string>(Resources.Please_Login);
         UserId = new UIObservable<string>("", LoginViewModel.UserIdMaximumLength);
         SqlPassword = new UIObservable<string>("");
         LoggedInUser = null;
         LoginSuccessful = false;
         DisableControls = new UIObservable<bool>(false);
      }

      //***********************************************************************
      // Public Properties
      //***********************************************************************

      // Application name
      public UIObservable<string> ApplicationName { get; set; }

      // Copyright notice
      public UIObservable<string> Copyright { get; set; }

      // User id field
      public UIObservable<string> UserId { get; set; }

      // Password field
      public UIObservable<string> SqlPassword { get; set; }

      // User information
      public User LoggedInUser { get; set; }

      // Flag indicating that the user was successfully logged onto the system
      public bool LoginSuccessful { get; set; }

      // Information field
      public UIObservable<string> Info { get; set; }

      // Data entry fields
      public UIObservable<bool> DisableControls { get; set; }

      // Button text
      public string ExitButtonText { get; set; }

      // Client name for ActivityLog
      public string ClientForActivityLog { get; set; }

      public void DefaultInfoText(string infoText)
      {
         if (!string.IsNullOrEmpty(infoText))
         {
            Info.Value = infoText;
         }
      }

      // Callback wanting to be notified if we are logged in
      public Action<User> OnLogin { get; set; }

      // Callback wanting to close dialog
      public Action<bool> CloseDialog { get; set; }

      // Login required?
      public static bool LoginRequired()
      {
         return (false);
      }

      // Clear the user data entry and result codes
      public void Clear(string infoText)
      {
         UserId.Value = "";
         SqlPassword.Value = "";
         if (!string.IsNullOrEmpty(infoText))
         {
            Info.Value = infoText;
         }
      }
      #region "Login Area"
      // User OK Button was just clicked: validate credentials, user data and authorization
      public void Ok()
      {
         Logging.Info(MethodBase.GetCurrentMethod().Name);
         string userID = UserId.Value;
         // The password is moved into a SecureString at once; later checks unwrap it through
         // NetworkCredential each time they need plain text.
         var securePassword = new NetworkCredential("", SqlPassword.Value).SecurePassword;

         // Test the data entry fields
         if (string.IsNullOrEmpty(userID) || string.IsNullOrWhiteSpace(userID))
         {
            Clear(Resources.Please_Enter_the_User_ID_);
            return;
         }
         else if (string.IsNullOrEmpty(new NetworkCredential("", securePassword).Password) || string.IsNullOrWhiteSpace(new NetworkCredential("", securePassword).Password))
         {
            Clear(Resources.Please_Enter_the_Password_);
            return;
         }

         // Test for password field insecurities
         string insecureField = InsecureUserField();
         // InsecureUserField returns an empty string when the user id passes validation, and
         // otherwise the field label to show in the message.
         if (insecureField != string.Empty)
         {
            Clear(insecureField + " " + Resources.is_not_a_valid_entry_);
            return;
         }

         // Attempt user validation
         User user = new User(userID, securePassword);

         // Building the User performs the credential check; only OK continues, and a disabled
         // account is not logged as an invalid login.
         UserLoginState uls = user.LoginState;
         if (uls != UserLoginState.ValidUser)
         {
            LoginSuccessful = false;
            if (uls == UserLoginState.AccountDisabled)
            {
               Clear(Resources.Account_Disabled_);
            }
            else
            {
               Clear(Resources.The_User_ID_or_password_is_invalid__Please_try_again_);
               LogActivity(userID, string.Empty, (short)CommonActivityEvents.InvalidLogin);
            }
            return;
         }
         
         // Clear and hide the message area
         DefaultInfoText(string.Empty);
         // The LogOn right is checked after the credentials are accepted, so a valid user without
         // it still counts as an invalid login.
         if (!user.HasAccess((int)AccessRight.BRILEVIOLogin))
         {
            LogActivity(userID, string.Empty, (short)CommonActivityEvents.InvalidLogin);
            Clear(Resources.The_User_does_not_have_BRILEVIO_Login_Rights__Please_try_again_);
            return;
         }

         bool useAD = false;
         MultiFacility multiFacility = Facility.Instance.GetMultiFacility(false);
         if (multiFacility != null)
         {
            useAD = multiFacility.UseActiveDirectory;
         }

         // Set the logged in user for the BRILEVIONode Instance
         BRILEVIONode.Instance.LoggedInUser = user;

         // Check if password needs changing - if so, change it and log the user back in using new password
         if (!useAD)
         {
            bool changePassword = false;
            if (user.UserPasswordIsResetPassword())
            {
               changePassword = true;
            }
            else if (user.ForcePinChange == 'W' && !useAD)
            {
               MessageBoxResult result = MsgBox.Show(Resources.Your_password_is_about_to_expire___Do_you_wish_to_change_your_password_, Resources.User_Login, MessageBoxButton.YesNo, ColorAccent.Warning);
               if (result == MessageBoxResult.Yes)
               {
                  changePassword = true;
               }
            }

            // A change is forced when ForcePinChange is 'Y', when the entered password equals the
            // temporary password, or when a reset or the accepted expiry warning set
            // changePassword.
            if (user.ForcePinChange == 'Y' || new NetworkCredential("", securePassword).Password == new NetworkCredential("", user.TempPassword).Password || changePassword)
            {
               // Left null so the change dialog does not complete the login itself; this method
               // carries on once the dialog closes.
               Action<User> dummyOnLogin = null; // Logging in will happen after the password change
               ChangePasswordViewModel changePasswordModel = new ChangePasswordViewModel(securePassword) { DefaultInfoText = "", ExitButtonText = Resources.Cancel, InsufficientPrivilegeText = "", OnLogin = dummyOnLogin };
               UserDialogViewModel dialogModel = new UserDialogViewModel(changePasswordModel, "RaltaVan");
               CommonUIHelpers.ShowUserDialog(dialogModel);

               // If the password change was not successful, just let the users try again
               if (!changePasswordModel.LoginSuccessful)
               {
                  BRILEVIONode.Instance.LoggedInUser = null; // Reset the login user
                  Clear(string.Empty);
                  return;
               }
            }
         }

         // Determine if the BRILEVIO department is to be ProductCategory based or user based
         // Determine if the Department pre-configured or user based.
         if (!GetValidUserDepartment())
         {
            return;
         }
         BRILEVIONode.Instance.LoggedInUser = user;
         CheckingOutStandingWaste = true;
         DisableControls.Value = true;
         // The waste count is read off the UI thread; controls stay disabled until the timer sees
         // CheckingOutStandingWaste turn false.
         Thread CheckingOutStandingWasteThread = new Thread(StartOutStandingWasteCheck);
         CheckingOutStandingWasteThread.Start();
         CheckingOutStandingWasteThread.IsBackground = true;
         // Each call to Ok adds another Elapsed handler to the same timer, so a repeat login after
         // a failed department check fires OnTimedEvent more than once per tick.
         aTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
         aTimer.Interval = 1000; //milliseconds
         aTimer.Enabled = true;
      }      
      
      /// <summary>
      /// Runs on a thread-pool thread once a second; it shows a growing row of dots until the
      /// background check finishes, then ends the login.
      /// </summary>
      private void OnTimedEvent(Object source, ElapsedEventArgs e)
      {
         DefaultInfoText(Resources.Checking_User_OutStanding_Waste + Waiting);
         if (!CheckingOutStandingWaste)
         {
            aTimer.Enabled = false;
            if (LoginUserOutStandingWasteCount > 0)
            {
               // MsgBox is a WPF window, so it must be shown on the UI dispatcher; Invoke blocks
               // this tick until the user dismisses it.
               System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
               {
                  ShowLoginUserOutStandingWaste();
               }));

            }
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
               DefaultInfoText(string.Empty);
               DisableControls.Value = false;
               LoginAndCloseDialog(BRILEVIONode.Instance.LoggedInUser);
            }));
         }
         Waiting = Waiting + ".";
         // The dots cycle from none up to six and then back to none.
         if (Waiting.Length > 5)
         {
            Waiting = "";
         }
      }

      private void ShowLoginUserOutStandingWaste()
      {         
         string msg = Resources.Please_make_sure_any_dispenses_with_outstanding_waste_are_wasted_;
         MsgBox.Show(msg, Resources.OutStanding_Waste, MessageBoxButton.OK, ColorAccent.Warning);
      }      

      /// <summary>
      /// Background thread body; the count is stored before the flag is cleared so the timer never
      /// reads a stale count.
      /// </summary>
      private void StartOutStandingWasteCheck()
      {
         LoginUserOutStandingWasteCount = BRILEVIONode.Instance.LoggedInUser.OutStandingWasteCount;
         CheckingOutStandingWaste = false;
      }

      // Validate the user field
      public string InsecureUserField()
      {
         // A fresh User is created only to reach ValidateUserField; the trimmed user id is wrapped
         // as a SecureString for it.
         User user = new User();
         string result = String.Empty;
         if (!user.ValidateUserField(new NetworkCredential("",UserId.Value.Trim()).SecurePassword))
         {
            result = Resources.User_ID;
         }
         return (result);
      }

      // For user based departments, user must be assigned to viable dept.
      public bool GetValidUserDepartment()
      {
         Logging.Info(MethodBase.GetCurrentMethod().Name);


         // Determine if BRILEVIO is a single department environment
         if (Facility.Instance.IsBRILEVIOPreConfigured && !Facility.Instance.IsBRILEVIOUserBased)
         {
            // Determine if a single department assigned to login user 
            string message = string.Empty;
            User user = new User();
            if (user.IsUserAssignedToDepartment(BRILEVIONode.Instance.LoggedInUser.UserKey, Facility.Instance.GetCurrentDepartment(false).Key, out message))
            {
               return true;
            }
            else
            {
               MsgBox.Show(message, Resources.User_Login, MessageBoxButton.OK, ColorAccent.Warning);
            }
         }
         else
         {
            // A multi department environment
            DepartmentsViewModel vm = new DepartmentsViewModel((BRILEVIONode.Instance.LoggedInUser.UserKey));

            // With no departments login stops; with exactly one, no picker is shown; with more,
            // the user chooses in a modal dialog.
            if (vm.DepartmentCount == 0)
            {
               Info.Value = Resources.No_Departments_Currently_Assigned_To_User;
               return (false);
            }
            else if (vm.DepartmentCount > 1)
            {
               WindowManager manager = new WindowManager();
               manager.ShowDialog(vm);
            }
            return (true);
         }
         // Reached only when the user is not assigned to the preconfigured department.
         return (false);

      }

      #endregion
      #region "Keyboards"
      // Get a user id or barcode from the keyboard
      public void GetUserIdFromKeyboard()
      {
         Logging.Info(MethodBase.GetCurrentMethod().Name);
         KeyTextResult result = new KeyboardText().GetKeyboardInput(KeyboardTypes.Standard, UserId.Value, Resources.User, LoginViewModel.UserIdMaximumLength, Resources.Enter_User);
         if (!result.WasCancelled)
         {
            UserId.Value = result.EnteredText;
         }
      }

      // Get a password from the keyboard
      public void GetPasswordFromKeyboard()
      {
         Logging.Info(MethodBase.GetCurrentMethod().Name);
         // The password keyboard uses the user id length limit; both limits are 104.
         KeyTextResult result = new KeyboardText().GetKeyboardInput(KeyboardTypes.Password, SqlPassword.Value, Resources.Password, LoginViewModel.UserIdMaximumLength, Resources.Enter_Password);
         if (!result.WasCancelled)
         {
            SqlPassword.Value = result.EnteredText;
         }
      }
      #endregion

      #region "Window Action Handlers"
      // The view model is being activated
      protected override void OnActivate()
      {
         Logging.Info(MethodBase.GetCurrentMethod().Name);

         // Don't forget to call base so viewmodel will know it's initiated
         base.OnActivate();
         Start();
      }

      // Just before we leave this viewmodel
      protected override void OnDeactivate(bool close)
      {
         Logging.Info(MethodBase.GetCurrentMethod().Name);

         base.OnDeactivate(close);
         // we received a close request and are about to close the viewmodel
         Stop();
      }
      #endregion

      #region "Touch Login"
      private void LogActivity(string userID, string userName, short eventID)
      {
      }

      protected void Start()
      {
      }

      protected void Stop()
      {
      }
      #endregion


      #region "Login and complete"
      // LoginAndCloseDialog
      //-------------------------------------------------------------
      /// These are the actual actions to take when a user has 
      //verified password login and we are ready to close this dialog
      private void LoginAndCloseDialog(User user)
      {
         Logging.Info(MethodBase.GetCurrentMethod().Name);
         Facility.Instance.RefreshAttributes();
         Facility.Instance.GetCurrentDepartment(true);
         LoggedInUser = user;
         LoginSuccessful = true;
         // CloseDialog must be set by the host; the attribute and department refresh happens first
         // so OnLogin sees current data.
         CloseDialog(true);
         if (OnLogin != null) OnLogin(user);
      }
      #endregion
      #region "Biometrics"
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
