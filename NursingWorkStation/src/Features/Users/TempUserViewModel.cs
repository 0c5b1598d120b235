/*
 * Backs the dialog that creates a temporary user. The constructor builds the profile list and
 * subscribes to the event aggregator, so the view's profile and day selections arrive through the
 * two Handle methods. Text fields are filled through the on-screen keyboard methods. Ok runs
 * Validate and then InsecureUserField, and it calls CloseDialog(true) only when both pass, so the
 * caller must set CloseDialog before Ok runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using NursingWorkStation.Util;
using NursingWorkStation.Keyboard;
using Raltavan.UI.Login.Keyboard;
using NursingWorkStation.Models;
using System.Collections.ObjectModel;
using NursingWorkStation.Properties;
using BRILEVIO.Data.Model;
using BRILEVIO.Data.Collections;
using FluentValidation.Results;

namespace NursingWorkStation.Features.Users
{
    class TempUserViewModel : Screen, IUserDialog, Caliburn.Micro.IHandle<UserProfileSelectedEvent>, Caliburn.Micro.IHandle<UserNumberofDaysSelected>
    {
        public UIObservable<string> SelectedFirstName { get; set; }
        public UIObservable<string> SelectedMiddleName { get; set; }
        public UIObservable<string> SelectedLastName { get; set; }
        public UIObservable<string> SelectedCardNumber { get; set; }
        public UIObservable<string> SelectedUserName { get; set; }
        public UIObservable<string> SelectedADUserName { get; set; }
        public UIObservable<string> SelectedHours { get; set; }

        /// <summary>
        /// Set only by the profile selection event, so it stays 0 until a profile is picked.
        /// </summary>
        public int SelectUserProfileKey { get; set; }

        public ObservableCollection<ProfileListItem> ProfileList { get; set; }

        

        /// <summary>
        /// Supplied by whoever opens the dialog; Ok invokes it with true once the input passes both
        /// checks.
        /// </summary>
        public Action<bool> CloseDialog { get; set; }

        /// <summary>
        /// Holds the combo item text as received, so it is only parsed as a number inside Validate.
        /// </summary>
        public string SelectedDays { get; set; }

        public TempUserViewModel()
        {
           
            SelectedFirstName = new UIObservable<string>("");
            SelectedMiddleName = new UIObservable<string>("");
            SelectedLastName = new UIObservable<string>("");
            SelectedCardNumber = new UIObservable<string>("");
            SelectedUserName = new UIObservable<string>("");
            SelectedADUserName = new UIObservable<string>("");
            SelectedHours = new UIObservable<string>("0");
            ProfileList = new ObservableCollection<ProfileListItem>();
            SelectedDays = "0";
            SelectUserProfileKey = 0;
            // A blank profile with BRILEVIOEnabled 'Y' goes first, so the list offers an empty choice
            // ahead of the real profiles.
            UserProfile userProfile = new UserProfile();
            userProfile.BRILEVIOEnabled = 'Y';
            ProfileList.Add(new ProfileListItem(userProfile));
            
            // Only profiles with BRILEVIOEnabled 'Y' are added after the blank entry.
            UserProfileList profileList = userProfile.GetUserProfiles();
            foreach (UserProfile uProfile in profileList)
            {
                if (uProfile.BRILEVIOEnabled == 'Y')
                    ProfileList.Add(new ProfileListItem(uProfile));
            }
            // Subscribing here lets both Handle methods receive the selections the view publishes;
            // without it the chosen profile and days would keep their starting values.
            EventAggregation.Subscribe(this);
        }

        public void Handle(UserProfileSelectedEvent message)
        {
            // Replaces the key each time a profile is chosen in the view, so a later selection
            // overwrites an earlier one.
            SelectUserProfileKey = message.Model.UserProfileKey;
        }

        public void Handle(UserNumberofDaysSelected message)
        {
            SelectedDays = message.Model;
        }

        /// <summary>
        /// Resets only the name, card and directory name fields; hours, days, user name and the
        /// selected profile keep their values.
        /// </summary>
        public void Clear()
        {
            SelectedCardNumber.Value = "";
            SelectedFirstName.Value = "";
            SelectedLastName.Value = "";
            SelectedMiddleName.Value = "";
            SelectedADUserName.Value = "";

        }
        public void Ok()
        {
            // Validate yields its results lazily, so ToList runs every validator and gathers all
            // failures into one combined message.
            var validationResult = Validate().Where(v => !v.IsValid).ToList();
            if (validationResult.Count > 0)
            {
                MsgBox.Show(ValidatorHelpers.GetAllErrorDescriptions(validationResult), Resources.Error_Adding_Temp_User, ColorAccent.Error);
            }
            else 
            {
                // Runs only after validation passes; an empty string means no field was flagged.
                string insecureField = InsecureUserField();
                if (insecureField != string.Empty)
                {
                    MsgBox.Show(insecureField + " " + Resources.is_not_a_valid_entry_, Resources.Error_Adding_Temp_User, ColorAccent.Error);
                } 
            else
            CloseDialog(true);
            }
        }


        /// <summary>
        /// validates the values and will return a list of validation results if there are errors
        /// </summary>
        /// <returns>List of Validation results</returns>
        public IEnumerable<ValidationResult> Validate()
        {

            // Hours and days are combined into one fractional day count, and a failed parse leaves
            // that part at 0. Example: days "2" and hours "12" give 2 + 12/24 = 2.5.
            int hours = 0;
            double days = 0;
            Int32.TryParse(SelectedHours.Value.ToString(), out hours);
            // Double.TryParse uses the current culture, so the combo text must follow that
            // culture's number format.
            Double.TryParse( SelectedDays, out days);
            days = days + ((double) hours / 24);

             

            // Each check is yielded separately, so the caller gets one result per field whether it
            // passed or not.
            yield return new NonEmptyValidator(104, Resources.Card_Number).Validate(SelectedCardNumber.Value.ToString());
            yield return new NonEmptyValidator(30, Resources.First_Name).Validate(SelectedFirstName.Value.ToString());
            yield return new NonEmptyValidator(30, Resources.Last_Name).Validate(SelectedLastName.Value.ToString()); 
            MultiFacility mfac = Facility.Instance.GetMultiFacility();
            // The directory user name is required only when the facility uses Active Directory,
            // which matches when the view shows that field.
            if (mfac.UseActiveDirectory)
            {
                yield return new NonEmptyValidator(30, Resources.AD_Username).Validate(SelectedADUserName.Value.ToString());
            }
            // The hours text is checked on its own against the bounds 0 and 23, apart from the
            // total.
            yield return new IntegerRangeValidator(0, 23, Resources.UHours).Validate(SelectedHours.Value.ToString());
            // The combined total is checked against the bounds 0.00001 and 5, so leaving both days
            // and hours at 0 fails. Example: days "5" with hours "1" gives about 5.04, which is
            // above the upper bound.
            yield return new DecimalRangeValidator(0.00001m, 5, Resources.Expiration_Days).Validate(days.ToString());
        }

        /// <summary>
        /// Method to check what fields are insecure.
        /// </summary>
        /// <returns> string with the insecure field than name, returns empty string when no insecure field is found </returns>
        public string InsecureUserField()
        {
            // A UserDetail is built only to reuse its UnvalidatedUserField check on the entered
            // values; it is not saved here.
            UserDetail userDetail = new UserDetail() { UserFirstName = this.SelectedFirstName.Value.ToString(), UserMiddleName = this.SelectedMiddleName.Value.ToString(), UserLastName = this.SelectedLastName.Value.ToString(), UserCardNumber = this.SelectedCardNumber.Value.ToString(), ADUserName = this.SelectedADUserName.Value.ToString(), AWSUserName = this.SelectedUserName.Value.ToString() };
            return userDetail.UnvalidatedUserField();

        }


        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
        }

        /// <summary>
        /// Opens the on-screen keyboard filled with the current first name and writes the result
        /// back only when the entry was not cancelled; the other Get methods below follow the same
        /// pattern.
        /// </summary>
        public void GetSelectedFirstName()
        {
            KeyboardText keyboardText = new KeyboardText();
            KeyTextResult result = keyboardText.GetKeyboardInput(KeyboardTypes.Standard, SelectedFirstName.Value, Resources.First_Name, 30, Resources.First_Name);
            if (!result.WasCancelled)
            {
                SelectedFirstName.Value = result.EnteredText;
            }

        }
        public void GetSelectedLastName()
        {
            KeyboardText keyboardText = new KeyboardText();
            KeyTextResult result = keyboardText.GetKeyboardInput(KeyboardTypes.Standard, SelectedLastName.Value, Resources.Last_Name, 30, Resources.Last_Name);
            if (!result.WasCancelled)
            {
                SelectedLastName.Value = result.EnteredText;
            }

        }
        public void GetSelectedADUserName()
        {
            KeyboardText keyboardText = new KeyboardText();
            KeyTextResult result = keyboardText.GetKeyboardInput(KeyboardTypes.Standard, SelectedADUserName.Value, Resources.AD_Username, 30, Resources.AD_Username);
            if (!result.WasCancelled)
            {
                SelectedADUserName.Value = result.EnteredText;
            }

        }
        /// <summary>
        /// Uses the numbers-only keyboard layout; Validate still parses the entered text and checks
        /// its range.
        /// </summary>
        public void GetSelectedHours()
        {
            KeyboardText keyboardText = new KeyboardText();
            KeyTextResult result = keyboardText.GetKeyboardInput(KeyboardTypes.NumbersOnly, SelectedHours.Value, Resources.UHours, 15, Resources.UHours);
            if (!result.WasCancelled)
            {
                SelectedHours.Value = result.EnteredText;
            }

        }
        public void GetSelectedCardNumber()
        {
            KeyboardText keyboardText = new KeyboardText();
            KeyTextResult result = keyboardText.GetKeyboardInput(KeyboardTypes.Standard, SelectedCardNumber.Value, Resources.Card_Number, 15, Resources.Card_Number);
            if (!result.WasCancelled)
            {
                SelectedCardNumber.Value = result.EnteredText;
            }
        }
    }
}
