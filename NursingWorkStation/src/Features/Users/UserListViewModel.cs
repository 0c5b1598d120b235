/*
 * Drives a user-maintenance screen for the current department. It loads the department's users
 * into a sortable list and fills editable fields when a user is picked. It then runs account
 * commands (reset, enable or disable, temporary users, expiration, edit and save) through the
 * logged-in user. On startup it subscribes to the event aggregator, and UserSelectedEvent and
 * UserProfileSelectedEvent then feed the selection state that every command reads.
 * SelectedUserKey, SelectedUserDetail and SelectedUserListItem are set together by the
 * user-selected handler, and the commands expect a selection to have been made first. Access
 * rights for the selected user are loaded afterwards, at background dispatcher priority, into two
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Caliburn.Micro;
using NursingWorkStation.Features.TaskAction;
using NursingWorkStation.Keyboard;
using Raltavan.UI.Login.Keyboard;
using NursingWorkStation.Models;
using NursingWorkStation.Properties;
using NursingWorkStation.Util;
using BRILEVIO.Data.Model;
using BRILEVIO.Log;

namespace NursingWorkStation.Features.Users
{
    /// <summary>
    /// Screen view model that receives a selected user and a selected profile as aggregator events.
    /// Both handlers only run after the constructor's Subscribe call.
    /// </summary>
    public class UserListViewModel : Screen, Caliburn.Micro.IHandle<UserSelectedEvent>, Caliburn.Micro.IHandle<UserProfileSelectedEvent>
    {
        /// <summary>
        /// Profile key that a save writes into the user. Selecting a user sets it to that user's
        /// own key, and a profile-selected event replaces it.
        /// </summary>
        private int userProfileKey;
        /// <summary>
        /// AddTempUser reloads the list by this field's SortByField, which holds "UserLastName"
        /// here.
        /// </summary>
        private SortDataViewModel m_SelectedSort = new SortDataViewModel(Properties.Resources.By_Last_Name, "UserLastName");

        /// <summary>
        /// Users shown in the list, rebuilt from scratch by each GetUserListandSort call.
        /// </summary>
        public ObservableCollection<UserListItemViewModel> UserList { get; set; }

        /// <summary>
        /// Rights of the selected user with a negative CustomerDefinedClassKey and an AccessKey
        /// from the fixed set in ShowAccessRights.
        /// </summary>
        public ObservableCollection<RightListItem> RightList { get; set; }

		/// <summary>
		/// Rights of the selected user whose CustomerDefinedClassKey is zero or more, whatever
		/// their AccessKey.
		/// </summary>
		public ObservableCollection<RightListItem> RightCDCList { get; set; }

        /// <summary>
        /// Profile choices for the picker. Entry 0 is always a blank placeholder profile marked
        /// 'Y', and the real profiles follow it.
        /// </summary>
        public ObservableCollection<ProfileListItem> SelectedProfileDescription { get; set; }

        /// <summary>
        /// This field and the following Selected* strings are editable copies of the chosen user's
        /// fields. Edit copies them back into SelectedUserDetail only on save.
        /// </summary>
        public UIObservable<string> SelectedFirstName { get; set; }

        public UIObservable<string> SelectedMiddleName { get; set; }

        public UIObservable<string> SelectedLastName { get; set; }

        public UIObservable<string> SelectedCardNumber { get; set; }

        public UIObservable<string> SelectedUserName { get; set; }

        public UIObservable<string> SelectedADUserName { get; set; }

        /// <summary>
        /// Expiration text in dateFormat. ChangeExpiration and Edit parse it back with the same
        /// format, so both sides must use one pattern.
        /// </summary>
        public UIObservable<string> SelectedExpirationDate { get; set; }

        /// <summary>
        /// User key as text. Each command calls TryParse on it, so an empty or unparseable value
        /// makes the command skip its server call.
        /// </summary>
        public UIObservable<string> SelectedUserKey { get; set; }

        private UserListItemViewModel SelectedUserListItem { get; set; }

        /// <summary>
        /// Detail record of the selected user that save mutates and sends to UpdateUserData. Null
        /// until a user is selected, which Edit checks for.
        /// </summary>
        private UserDetail SelectedUserDetail { get; set; }

        /// <summary>
        /// Edit mode flag. Edit reads it to decide between entering edit mode and saving.
        /// </summary>
        public UIObservable<bool> IsEditingUser { get; set; }

        public UIObservable<bool> IsDisabledUser { get; set; }

        /// <summary>
        /// Caption of the enable/disable button, kept opposite to IsDisabledUser.
        /// </summary>
        public UIObservable<string> EnableDisable { get; set; }

        /// <summary>
        /// Caption of the edit/save button, EDIT outside edit mode and SAVE inside it.
        /// </summary>
        public UIObservable<string> EditSave { get; set; }

        /// <summary>
        /// True when the user's expiration differs from the fixed sentinel date. A save then also
        /// pushes the expiration.
        /// </summary>
        public UIObservable<bool> IsTempUser { get; set; }

        /// <summary>
        /// Profile description shown for the user. Edit compares it with the literal "no profile"
        /// to allow editing.
        /// </summary>
        public UIObservable<string> IsSelectedProfileDescription { get; set; }

        private bool m_SelectionInProgress = false;

        /// <summary>
        /// Sort key of the last GetUserListandSort call, used to mark the current option in the
        /// sort popup.
        /// </summary>
        private string _sortKey;
        /// <summary>
        /// Department date pattern plus " HH:mm:ss". Formatting and ParseExact both use it so the
        /// text round-trips.
        /// </summary>
        private readonly string dateFormat;

        public UserListViewModel()
        {
            // Read once, so later changes to the department's format do not reach this instance.
            dateFormat = Facility.Instance.GetCurrentDepartment().DateFormat + " HH:mm:ss";

            SelectedFirstName = new UIObservable<string>();
            SelectedMiddleName = new UIObservable<string>();
            SelectedLastName = new UIObservable<string>();
            SelectedCardNumber = new UIObservable<string>();
            SelectedUserName = new UIObservable<string>();
            SelectedADUserName = new UIObservable<string>();
            SelectedExpirationDate = new UIObservable<string>();
            SelectedUserKey = new UIObservable<string>();
            IsEditingUser = new UIObservable<bool>();
            IsEditingUser.Value = false;

            IsTempUser = new UIObservable<bool>();
            IsTempUser.Value = false;

            IsDisabledUser = new UIObservable<bool>();
            IsDisabledUser.Value = false;

            EnableDisable = new UIObservable<string>();
            EnableDisable.Value = Properties.Resources.DISABLE;

            EditSave = new UIObservable<string>();
            EditSave.Value = Properties.Resources.EDIT;

            IsSelectedProfileDescription = new UIObservable<string>();
            IsSelectedProfileDescription.Value = string.Empty;

            RightList = new ObservableCollection<RightListItem>();

			RightCDCList = new ObservableCollection<RightListItem>();

			// Placeholder first entry of the profile picker, marked 'Y' like an enabled profile.
			UserProfile profile = new UserProfile();
            profile.BRILEVIOEnabled = 'Y';

            SelectedProfileDescription = new ObservableCollection<ProfileListItem>();

            SelectedProfileDescription.Add(new ProfileListItem(profile));

            profile = new UserProfile();
            // A fresh UserProfile is used only to call GetUserProfiles, and every returned profile
            // is added, enabled or not.
            var userProfileList = profile.GetUserProfiles();

            foreach (var userProfile in userProfileList)
            {
                SelectedProfileDescription.Add(new ProfileListItem(userProfile));
            }

            UserList = new ObservableCollection<UserListItemViewModel>();

            // Initial load sorted by last name, which also sets _sortKey so the popup marks that
            // option.
            GetUserListandSort("UserLastName");

            // Required before any selection: without it neither Handle method is called and the
            // selection fields stay empty.
            EventAggregation.Subscribe(this);
            EventAggregation.Publish(new ChangeTitleEvent(this,
                   Facility.Instance.GetCurrentDepartment().Name));
            // Cleared so the screen shows no name of its own after the title event is published
            // with the department name.
            DisplayName = string.Empty;
        }

        /// <summary>
        /// Opens a popup with four sort choices. Each entry reloads the list with its key, and an
        /// entry is flagged when its key equals _sortKey.
        /// </summary>
        public void EditUserListFilterSort()
        {
            var sortOptions = new List<TaskActionViewModel>
            {
                new TaskActionViewModel(() => GetUserListandSort("UserLastName"), string.Format(Properties.Resources.By_Last_Name), "", _sortKey == "UserLastName"),
                new TaskActionViewModel(() => GetUserListandSort("UserFirstName"), string.Format(Properties.Resources.By_First_Name), "", _sortKey == "UserFirstName"),
                new TaskActionViewModel(() => GetUserListandSort("UserCardNumber"), string.Format(Properties.Resources.By_Card_Num), "", _sortKey == "UserCardNumber"),
                new TaskActionViewModel(() => GetUserListandSort("ADUserName"), string.Format(Properties.Resources.By_AD_User), "", _sortKey == "ADUserName"),
            };

            var tasksVm = new TasksViewModel(sortOptions, Properties.Resources.User_List_Options);

            // Extra cancel entry that only closes the popup and leaves the list as it is.
            tasksVm.AddCloseAction(new TaskActionViewModel(tasksVm.TryClose, Properties.Resources.Cancel, "", false));

            CommonUIHelpers.ShowUserPopup(tasksVm);
        }

        /// <summary>
        /// Queries the department's users again on each call, then orders them by the field named
        /// in sortKey and applies the profile filter. For example, a sortKey of "UserFirstName"
        /// rebuilds UserList in ascending first-name order.
        /// </summary>
        private void GetUserListandSort(string sortKey)
        {
            var department = Facility.Instance.GetCurrentDepartment();
            var departmentUsers = department.GetDepartmentUsers(true);

            // Set before the switch, so an unknown key still updates _sortKey but returns at
            // default with the list untouched.
            _sortKey = sortKey;
            switch (sortKey)
            {
                // Each case clears the list itself, after the query has succeeded, then adds users
                // in ascending order using the default comparer for that property.
                case "UserLastName":
                    UserList.Clear();
                    foreach (UserDetail item in departmentUsers.OrderBy(t => t.UserLastName))
                    {
                        // A user appears only when BRILEVIOEnabled is 'Y' or no profile description is
                        // present. Users on other profiles are hidden in every sort order.
                        if (item.BRILEVIOEnabled == 'Y' || item.UserProfileDescription == null)
                            UserList.Add(new UserListItemViewModel(item));
                    }
                    break;

                case "UserFirstName":
                    UserList.Clear();
                    foreach (UserDetail item in departmentUsers.OrderBy(t => t.UserFirstName))
                    {
                        if (item.BRILEVIOEnabled == 'Y' || item.UserProfileDescription == null)
                            UserList.Add(new UserListItemViewModel(item));
                    }
                    break;

                case "UserCardNumber":
                    UserList.Clear();
                    foreach (UserDetail item in departmentUsers.OrderBy(t => t.UserCardNumber))
                    {
                        if (item.BRILEVIOEnabled == 'Y' || item.UserProfileDescription == null)
                            UserList.Add(new UserListItemViewModel(item));
                    }
                    break;

                case "ADUserName":
                    UserList.Clear();
                    foreach (UserDetail item in departmentUsers.OrderBy(t => t.ADUserName))
                    {
                        if (item.BRILEVIOEnabled == 'Y' || item.UserProfileDescription == null)
                            UserList.Add(new UserListItemViewModel(item));
                    }
                    break;

                // Unrecognized keys leave UserList exactly as it was.
                default:
                    return;
            }
        }

        /// <summary>
        /// Records the picked profile. The key reaches the user only when Edit saves, while the
        /// description is written to the selected detail at once if a user is selected.
        /// </summary>
        public void Handle(UserProfileSelectedEvent message)
        {
            userProfileKey = message.Model.UserProfileKey;
            if (SelectedUserDetail != null)
                SelectedUserDetail.UserProfileDescription = message.Model.ProfileDescription;
        }

        /// <summary>
        /// Loads a picked user into the editable fields and resets edit mode. It rebuilds the
        /// profile picker, derives the temporary flag and then queues the rights refresh.
        /// </summary>
        public void Handle(UserSelectedEvent message)
        {
            SelectedUserListItem = message.Model;
            SelectedFirstName.Value = SelectedUserListItem.UserFirstName;
            SelectedMiddleName.Value = SelectedUserListItem.UserMiddleName;
            SelectedLastName.Value = SelectedUserListItem.UserLastName;
            SelectedCardNumber.Value = SelectedUserListItem.UserCard;
            SelectedUserName.Value = SelectedUserListItem.UserName;

            // A null AD name becomes "", which keeps the field a string that Validate can call
            // ToString on.
            if (SelectedUserListItem.ADUserName == null)
            { SelectedADUserName.Value = ""; }
            else
            {
                SelectedADUserName.Value = SelectedUserListItem.ADUserName;
            }

            // Sets the button caption to offer the opposite action: ENABLE_USER for a disabled
            // user, DISABLE otherwise.
            IsDisabledUser.Value = SelectedUserListItem.IsDisabledUser;
            if (IsDisabledUser.Value)
            { EnableDisable.Value = Properties.Resources.ENABLE_USER; }
            else
            { EnableDisable.Value = Properties.Resources.DISABLE; }

            // Picking another user drops any pending edit without saving it.
            IsEditingUser.Value = false;
            EditSave.Value = Properties.Resources.EDIT;

            UserProfile profile = new UserProfile();
            profile.BRILEVIOEnabled = 'Y';

            // The profile list is rebuilt with every profile, enabled or not. Edit later narrows
            // it to BRILEVIOEnabled profiles only.
            SelectedProfileDescription.Clear();

            SelectedProfileDescription.Add(new ProfileListItem(profile));

            profile = new UserProfile();
            var userProfileList = profile.GetUserProfiles();

            foreach (var userProfile in userProfileList)
            {
                SelectedProfileDescription.Add(new ProfileListItem(userProfile));
            }

            // A null description shows as empty text.
            if (SelectedUserListItem.ProfileDescription == null)
            { IsSelectedProfileDescription.Value = string.Empty; }
            else { IsSelectedProfileDescription.Value = SelectedUserListItem.ProfileDescription; }

            // Formatted with dateFormat so ChangeExpiration can parse the same text back.
            SelectedExpirationDate.Value = SelectedUserListItem.UserExpirationDate.ToString(dateFormat);

            // An expiration equal to the sentinel marks a permanent user, and any other value
            // marks a temporary one.
            if (SelectedUserListItem.UserExpirationDate == Convert.ToDateTime("1/1/0001"))
            { IsTempUser.Value = false; }
            else
            { IsTempUser.Value = true; }

            SelectedUserDetail = new UserDetail();
            SelectedUserDetail = message.Model.UserDetailItem;
            // Resets userProfileKey to this user's profile, so an earlier profile event does not
            // carry over to a different user.
            userProfileKey = SelectedUserDetail.UserProfileKey;

            // Copies the list item's description into the detail so a later save and the Edit
            // warning read the current text.
            if (SelectedUserListItem.ProfileDescription != null)
                SelectedUserDetail.UserProfileDescription = SelectedUserListItem.ProfileDescription.Value;

            // Stored as text, and the commands parse it back with Int32.TryParse.
            SelectedUserKey.Value = SelectedUserListItem.UserKey.ToString();

            // Queued at background priority, so rights load only after this handler returns and
            // the field updates are processed. It relies on SelectedUserDetail being set above.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                new Action(() => ShowAccessRights(SelectedUserListItem)));
        }

		/// <summary>
		/// Does nothing when no valid key is selected. Otherwise it calls ResetUser and reports the
		/// result in a message box.
		/// </summary>
		public void ResetPin()
		{
			int userKey;
			if (Int32.TryParse(SelectedUserKey.Value, out userKey))
			{
				bool success = BRILEVIONode.Instance.LoggedInUser.ResetUser(userKey);

				if (!success)
				{ MsgBox.Show(Properties.Resources.Unable_to_Reset_User_Password, Properties.Resources.User_Maintenance, MessageBoxButton.OK, ColorAccent.Warning, ""); }
				else
				{ MsgBox.Show(Properties.Resources.Password_Successfully_Reset, Properties.Resources.User_Maintenance, MessageBoxButton.OK, ColorAccent.Info, ""); }
			}
		}

        /// <summary>
        /// Clears both right lists, or creates them if null, then sorts each fetched right into
        /// RightCDCList or RightList by the rules below. Rights that match neither rule are
        /// dropped.
        /// </summary>
        public void ShowAccessRights(UserListItemViewModel selectedUserVm)
        {
            if (RightList == null)
            {
                RightList = new ObservableCollection<RightListItem>();
            }
            else
            {
                RightList.Clear();
            }

			if (RightCDCList == null)
			{
				RightCDCList = new ObservableCollection<RightListItem>();
			}
			else
			{
				RightCDCList.Clear();
			}

			// Fetched through SelectedUserDetail but keyed by the list item's UserKey, so a user
			// must already be selected.
			var rightList = SelectedUserDetail.GetUsersAccessRights(selectedUserVm.UserKey);

            foreach (Right item in rightList)
            {
				// Only include rights that are allowed - (Product Filter is SS or Rx). This is needed as we don't know which Product we are on.
				if(item.ProductFilter == null || item.ProductFilter == "SS+Rx")
				{
					// Checked first, so a right with a non-negative class key goes to RightCDCList
					// even when its AccessKey is also in the set below.
					if (item.CustomerDefinedClassKey >= 0)
						RightCDCList.Add(new RightListItem(item));
					else if (item.AccessKey == 3 || item.AccessKey == 6 || item.AccessKey == 8 || item.AccessKey == 9
						 || item.AccessKey == 10 || item.AccessKey == 11 || item.AccessKey == 12 || item.AccessKey == 13
						 || item.AccessKey == 18 || item.AccessKey == 19 || item.AccessKey == 21 || item.AccessKey == 22
						 || item.AccessKey == 23 || item.AccessKey == 24 || item.AccessKey == 25 || item.AccessKey == 26
						 || item.AccessKey == 27 || item.AccessKey == 32 || item.AccessKey == 36 || item.AccessKey == 37
						 || item.AccessKey == 38 || item.AccessKey == 39 || item.AccessKey == 41 || item.AccessKey == 42
						 || item.AccessKey == 59 || item.AccessKey == 60 || item.AccessKey == 61 || item.AccessKey == 62
						 || item.AccessKey == 63 || item.AccessKey == 64 || item.AccessKey == 65 || item.AccessKey == 66
						 || item.AccessKey == 67 || item.AccessKey == 68
						 || item.AccessKey == 70)
					{ RightList.Add(new RightListItem(item)); }

				}
			}

        }

        /// <summary>
        /// Toggles the selected user between disabled and enabled, depending on IsDisabledUser. An
        /// unparseable key also leaves success false, which brings up the failure message at the
        /// end.
        /// </summary>
        public void Disable()
        {
            int userKey;
            bool success = false;
            if (Int32.TryParse(SelectedUserKey.Value, out userKey))
            {
                if (!IsDisabledUser.Value)
                {
                    // On success, the list item's flag and the button caption change to offer
                    // enabling.
                    success = BRILEVIONode.Instance.LoggedInUser.Disable(userKey);
                    IsDisabledUser.Value = true;

                    // Marks the matching list item's detail with DisableLoginFlag "Y". The enable
                    // branch clears it to "".
                    UserList.Where(i => i.UserDetailItem.UserKey == SelectedUserDetail.UserKey).FirstOrDefault()
                        .UserDetailItem.DisableLoginFlag = "Y";

                    if (success)
                    {
                        UserListItemViewModel filteredItem =
                            UserList.Where(x => x.UserDetailItem.UserKey == SelectedUserDetail.UserKey).FirstOrDefault();
                        filteredItem.IsDisabledUser.Value = true;
                        EnableDisable.Value = Properties.Resources.ENABLE_USER;
                    }
                }
                else
                {
                    UserList.Where(i => i.UserDetailItem.UserKey == SelectedUserDetail.UserKey).FirstOrDefault()
                      .UserDetailItem.DisableLoginFlag = "";

                    // The enable branch clears the flag first, then calls Enable.
                    success = BRILEVIONode.Instance.LoggedInUser.Enable(userKey);
                    IsDisabledUser.Value = false;

                    if (success)
                    {
                        UserListItemViewModel filteredItem =
                            UserList.Where(x => x.UserDetailItem.UserKey == SelectedUserDetail.UserKey).FirstOrDefault();
                        if (filteredItem != null)
                            filteredItem.IsDisabledUser.Value = false;
                        EnableDisable.Value = Properties.Resources.DISABLE;
                    }
                }
            }
            // Shared failure message for both directions and for an unparseable key.
            if (!success)
            { MsgBox.Show(Properties.Resources.Unable_to_enable_user, Properties.Resources.User_Maintenance, MessageBoxButton.OK, ColorAccent.Warning, ""); }
        }

        /// <summary>
        /// Shows the temporary-user dialog. If confirmed, it creates the user with expiration = now
        /// + hours + days, so 8 hours and 2 days give now plus 56 hours. The list is always
        /// reloaded afterwards.
        /// </summary>
        public void AddTempUser()
        {
            bool showDialog = false;
            // Captured before the dialog opens, so the time spent in the dialog is not added to
            // the expiration.
            var expirationDateTime = DateTime.Now;

            TempUserViewModel tVM = new TempUserViewModel();
            showDialog = CommonUIHelpers.ShowUserDialog(new Dialogs.UserDialogViewModel(tVM, "RaltaVan"));

            try
            {
                if (showDialog)
                {
                    expirationDateTime = expirationDateTime.AddHours(Convert.ToDouble((string)tVM.SelectedHours));
                    expirationDateTime = expirationDateTime.AddDays(Convert.ToDouble(tVM.SelectedDays));
                    // A false result is reported as a card ID that already exists.
                    showDialog = BRILEVIONode.Instance.LoggedInUser.CreateTempUser
                        (tVM.SelectedCardNumber.Value, tVM.SelectedFirstName.Value, tVM.SelectedLastName.Value, 
                        tVM.SelectedADUserName.Value, expirationDateTime, tVM.SelectUserProfileKey);
					if (showDialog)
					{ MsgBox.Show(Properties.Resources.New_User_Added, Properties.Resources.User_Maintenance, MessageBoxButton.OK, ColorAccent.Info, ""); }
					else
					{ MsgBox.Show(Properties.Resources.Card_ID_Already_Exists, Properties.Resources.User_Maintenance, MessageBoxButton.OK, ColorAccent.Warning, ""); }
				}
            }

            catch (Exception exception)
            {
                // Logged, then the message of the exception and of each inner exception is shown
                // in turn, outermost first.
                Logging.Fatal(exception);
                Exception innerException = exception.InnerException;
                MsgBox.Show(exception.Message, Properties.Resources.Unable_to_Create_User, MessageBoxButton.OK, ColorAccent.Warning, "");
                while (innerException != null)
                {
                    MsgBox.Show(innerException.Message, Properties.Resources.Unable_to_Create_User, MessageBoxButton.OK, ColorAccent.Warning, "");
                    innerException = innerException.InnerException;
                }
            }
            // Runs on cancel, success and failure alike, so a newly created user appears in the
            // list.
            GetUserListandSort(m_SelectedSort.SortByField);
        }

        /// <summary>
        /// Removes the selected user's expiration. On success the list item gets the sentinel date
        /// and IsTempUser turns false. On failure a message box appears.
        /// </summary>
        public void MakePermanent()
        {
            int userKey;
            bool success = false;
            if (Int32.TryParse(SelectedUserKey.Value, out userKey))
            {
                success = BRILEVIONode.Instance.LoggedInUser.RemoveExpirationOtherUser(userKey);
                if (!success)
                {
                    MsgBox.Show(Properties.Resources.Unable_to_save_changes, Properties.Resources.User_Maintenance, MessageBoxButton.OK, ColorAccent.Warning, "");
                }
            }
            if (success)
            {
                UserListItemViewModel filteredItem = UserList.Where(x => x.UserDetailItem.UserKey == SelectedUserDetail.UserKey).FirstOrDefault();
                if (filteredItem != null)
                    filteredItem.UserExpirationDate = Convert.ToDateTime("1/1/0001");
                IsTempUser.Value = false;
            }
        }

        /// <summary>
        /// Saves the typed expiration for the selected user. The text must match dateFormat exactly
        /// under the invariant culture, or ParseExact throws FormatException.
        /// </summary>
        public void ChangeExpiration()
        {
            int userKey;
            bool success = false;
            if (Int32.TryParse(SelectedUserKey.Value, out userKey))
            {
                success = BRILEVIONode.Instance.LoggedInUser.ChangeExpiration(userKey, DateTime.ParseExact(SelectedExpirationDate.Value, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None));
                if (!success)
                {
                    MsgBox.Show(Properties.Resources.Unable_to_save_changes, Properties.Resources.User_Maintenance, MessageBoxButton.OK, ColorAccent.Warning, "");
                }
            }
            if (success)
            {
                // On success the same text is parsed again to update the matching list item's
                // date.
                UserListItemViewModel filteredItem = UserList.Where(x => x.UserDetailItem.UserKey == SelectedUserDetail.UserKey).FirstOrDefault();
                if (filteredItem != null)
                    filteredItem.UserExpirationDate = DateTime.ParseExact(SelectedExpirationDate.Value, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None);
            }
        }

        /// <summary>
        /// The same command both enters edit mode and saves. While editing, the profile list holds
        /// only BRILEVIOEnabled profiles plus the leading blank entry.
        /// </summary>
        public void Edit()
        {
            // Outside edit mode this branch only prepares editing. Inside edit mode the else
            // branch validates and saves.
            if (!IsEditingUser)
            {
                if (SelectedUserDetail == null)
                    return;

                // Editing is refused when the user's profile is not enabled, unless the shown
                // description is exactly "no profile". The warning names the profile.
                if (SelectedUserDetail.BRILEVIOEnabled != 'Y' && IsSelectedProfileDescription.Value != "no profile")
                {
                    MsgBox.Show(Properties.Resources.Unable_to_Edit_User + ". " + Properties.Resources.Profile_is_not_enabled_for_Nursing_Workstation
                        + ". " + SelectedUserDetail.UserProfileDescription, Properties.Resources.User_Maintenance, MessageBoxButton.OK, ColorAccent.Warning, "");
                }
                else
                {
                    IsEditingUser.Value = true;
                    EditSave.Value = Properties.Resources.SAVE;

                    UserProfile profile = new UserProfile();
                    var userProfileList = profile.GetUserProfiles();

                    // Rebuilt with the placeholder plus only the profiles whose BRILEVIOEnabled is
                    // 'Y'. The same UserProfile object served the query and then becomes the
                    // placeholder.
                    SelectedProfileDescription.Clear();

                    profile.BRILEVIOEnabled = 'Y';
                    SelectedProfileDescription.Add(new ProfileListItem(profile));

                    foreach (var userProfile in userProfileList)
                    {
                        if (userProfile.BRILEVIOEnabled == 'Y')
                        {
                            SelectedProfileDescription.Add(new ProfileListItem(userProfile));
                        }
                    }

                    if (SelectedUserListItem.ProfileDescription == null)
                    { IsSelectedProfileDescription.Value = string.Empty; }
                    else { IsSelectedProfileDescription.Value = SelectedUserListItem.ProfileDescription; }
                }
            }
            else
            {
                // Save path. Each early return below keeps edit mode on, so the user can correct
                // the input and press Save again.
                int userKey;
                bool success = false;
                if (Int32.TryParse(SelectedUserKey.Value, out userKey))
                {
                    SelectedUserDetail.UserFirstName = SelectedFirstName.Value;
                    SelectedUserDetail.UserMiddleName = SelectedMiddleName.Value;
                    SelectedUserDetail.UserLastName = SelectedLastName.Value;
                    SelectedUserDetail.UserCardNumber = SelectedCardNumber.Value;
                    SelectedUserDetail.AWSUserName = SelectedUserName.Value;
                    SelectedUserDetail.ADUserName = SelectedADUserName.Value;
                    // Every saved user is marked 'Y', whatever the previous value.
                    SelectedUserDetail.BRILEVIOEnabled = 'Y';
                    // The previous key is passed to UpdateUserData next to the new one held in
                    // SelectedUserDetail.
                    int originalUserProfileKey = SelectedUserDetail.UserProfileKey;
                    // If no profile was picked for this user, userProfileKey holds the user's own.
                    SelectedUserDetail.UserProfileKey = userProfileKey;

                    // A non-empty result is shown as the invalid entry and stops the save.
                    string error = SelectedUserDetail.UnvalidatedUserField();
                    if (error != string.Empty)
                    {
                        MsgBox.Show(error + " " + Properties.Resources.is_not_a_valid_entry + ".", Properties.Resources.User_Maintenance, MessageBoxButton.OK, ColorAccent.Warning, "");
                        return;
                    }
                    // Valid Card Entry
                    if (BRILEVIONode.Instance.LoggedInUser.EditUserCheck(SelectedCardNumber.Value, userKey))
                    {
                        MsgBox.Show(Properties.Resources.Card_ID_Already_Exists, Properties.Resources.User_Maintenance, MessageBoxButton.OK, ColorAccent.Warning, "");
                        return;
                    }

                    // ToList runs every validator in Validate, so all failures are shown together
                    // in one message.
                    var errors = Validate().Where(v => !v.IsValid).ToList();
                    if (errors.Count > 0)
                    {
                        MsgBox.Show(ValidatorHelpers.GetAllErrorDescriptions(errors), Properties.Resources.Error_Updating_User, ColorAccent.Error);
                        return;
                    }

                    // A thrown update is logged and leaves success false. The expiration step
                    // below still runs, and success stays false if either step failed.
                    try
                    {
                        success = BRILEVIONode.Instance.LoggedInUser.UpdateUserData(SelectedUserDetail, originalUserProfileKey);
                    }
                    catch(Exception e)
                    {
                        Logging.Error("UpdateUserData Error: " + e.Message, Array.Empty<object>());
                    }

                    try
                    {
                        if (Int32.TryParse(SelectedUserKey.Value, out userKey))
                        {
                            // Only temporary users get their expiration saved. ChangeExpiration
                            // runs before the && check, so it is called even after a failed
                            // update. For example, a failed update with a successful expiration
                            // still gives false.
                            if (IsTempUser.Value)
                                success = BRILEVIONode.Instance.LoggedInUser.ChangeExpiration(userKey,
                                    DateTime.ParseExact(SelectedExpirationDate.Value, dateFormat, CultureInfo.InvariantCulture)
                                ) && success;
                        }
                    }
                    catch(Exception e)
                    {
                        Logging.Error("UpdateTempUserData Error: " + e.Message, Array.Empty<object>());
                    }

                    // After both steps succeed, edit mode ends and the matching list item takes on
                    // the saved values and detail.
                    if (success)
                    {
                        IsEditingUser.Value = false;
                        EditSave.Value = Properties.Resources.EDIT;

                        UserListItemViewModel editedItem = UserList.Where(x => x.UserDetailItem.UserKey == SelectedUserDetail.UserKey).FirstOrDefault();
                        editedItem.UserFirstName = SelectedUserDetail.UserFirstName;
                        editedItem.UserMiddleName = SelectedUserDetail.UserMiddleName;
                        editedItem.UserLastName = SelectedUserDetail.UserLastName;
                        editedItem.UserCard = SelectedUserDetail.UserCardNumber;
                        editedItem.UserName = SelectedUserDetail.AWSUserName;
                        editedItem.ADUserName = SelectedUserDetail.ADUserName;
                        editedItem.UserDetailItem = SelectedUserDetail;
                        editedItem.ProfileDescription.Value = SelectedUserDetail.UserProfileDescription;

                        // Rights are refreshed at background priority, as on selection, because a
                        // profile change can alter them.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                        new Action(() => ShowAccessRights(SelectedUserListItem)));
                    }
                }

                // Also reached when the key does not parse, because success is still false.
                if (!success)
                    MsgBox.Show(Properties.Resources.Unable_to_save_changes, Properties.Resources.User_Maintenance, MessageBoxButton.OK, ColorAccent.Warning, "");
            }
        }

        /// <summary>
        /// Lazy iterator: each check runs only when the caller enumerates it. The AD name is
        /// required only when the multi-facility setting uses Active Directory. Each Value must be
        /// non-null before ToString is called.
        /// </summary>
        public IEnumerable<FluentValidation.Results.ValidationResult> Validate()
        {
            yield return new NonEmptyValidator(104, Properties.Resources.Card_Number)
                .Validate(SelectedCardNumber.Value.ToString());

            yield return new NonEmptyValidator(30, Properties.Resources.First_Name)
               .Validate(SelectedFirstName.Value.ToString());

            yield return new NonEmptyValidator(30, Properties.Resources.Last_Name)
                .Validate(SelectedLastName.Value.ToString());

            MultiFacility multiFacility = Facility.Instance.GetMultiFacility();
            if (multiFacility.UseActiveDirectory)
            {
                yield return new NonEmptyValidator(30, Properties.Resources.AD_Username)
                .Validate(SelectedADUserName.Value.ToString());
            }
        }

        /// <summary>
        /// Opens the on-screen keyboard pre-filled with the current value. A cancel leaves the
        /// field unchanged, and the setters below follow the same pattern.
        /// </summary>
        public void GetSelectedFirstName()
        {
            KeyTextResult inputResult = new KeyboardText()
                .GetKeyboardInput(KeyboardTypes.Standard, SelectedFirstName.Value, Properties.Resources.First_Name, 30, Properties.Resources.First_Name);
            if (!inputResult.WasCancelled)
            {
                SelectedFirstName.Value = inputResult.EnteredText;
            }
        }

        public void GetSelectedMiddleName()
        {
            KeyTextResult inputResult = new KeyboardText()
                .GetKeyboardInput(KeyboardTypes.Standard, SelectedMiddleName.Value, Properties.Resources.Middle_Name, 15, Properties.Resources.Middle_Name);
            if (!inputResult.WasCancelled)
            {
                SelectedMiddleName.Value = inputResult.EnteredText;
            }
        }

        public void GetSelectedLastName()
        {
            KeyTextResult inputResult = new KeyboardText()
                .GetKeyboardInput(KeyboardTypes.Standard, SelectedLastName.Value, Properties.Resources.Last_Name, 30, Properties.Resources.Last_Name);
            if (!inputResult.WasCancelled)
            {
                SelectedLastName.Value = inputResult.EnteredText;
            }
        }

        public void GetSelectedCardNumber()
        {
            KeyTextResult inputResult = new KeyboardText()
                .GetKeyboardInput(KeyboardTypes.Standard, SelectedCardNumber.Value, Properties.Resources.Card_Number, 15, Properties.Resources.Card_Number);
            if (!inputResult.WasCancelled)
            {
                SelectedCardNumber.Value = inputResult.EnteredText;
            }
        }

        public void GetSelectedUserName()
        {
            KeyTextResult inputResult = new KeyboardText()
                .GetKeyboardInput(KeyboardTypes.Standard, SelectedUserName.Value, Properties.Resources.User, 15, Properties.Resources.Enter_User);
            if (!inputResult.WasCancelled)
            {
                SelectedUserName.Value = inputResult.EnteredText;
            }
        }

        public void GetSelectedADUserName()
        {
            KeyTextResult inputResult = new KeyboardText()
                .GetKeyboardInput(KeyboardTypes.Standard, SelectedADUserName.Value, Properties.Resources.AD_User, 15, Properties.Resources.Enter_AD_User);
            if (!inputResult.WasCancelled)
            {
                SelectedADUserName.Value = inputResult.EnteredText;
            }
        }

        /// <summary>
        /// Date keyboard starts from the selected list item's stored expiration, not from the
        /// edited text, and checks entries with ValidateExpirationDate. A user must be selected.
        /// </summary>
        public void GetSelectedExpirationDate()
        {
            KeyTextResult inputResult = new KeyboardText()
                .GetDateInput(SelectedUserListItem.UserExpirationDate, Properties.Resources.Expiration_Date, Properties.Resources.Enter_Date, dateFormat, ValidateExpirationDate);
            if (!inputResult.WasCancelled)
            {
                SelectedExpirationDate.Value = inputResult.EnteredText;
            }
        }

        /// <summary>
        /// Adapts the FluentValidation result to the keyboard's result type: the validity flag plus
        /// the error description text.
        /// </summary>
        private KeyboardValidationResult ValidateExpirationDate(string arg)
        {
            var result = new ExpirationDateValidator(new DateTimeFormatProvider())
                .Validate(arg);
            return new KeyboardValidationResult(result.IsValid, ValidatorHelpers.GetErrorDescription(result));
        }
    }
}
