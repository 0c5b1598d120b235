/*
 * Turns one user's stored details into a list row. It copies the names, user names, card and key,
 * builds a display name and a user/card label, flags disabled logins, and picks a profile
 * description or a fallback text.
 */
using System;
using Caliburn.Micro;
using BRILEVIO.Data.Model;
using NursingWorkStation.Util;

namespace NursingWorkStation.Features.Users
{
    public class UserListItemViewModel : Screen
    {
        public string UserLastName { get; set; }
        public string UserFirstName { get; set; }
        public string UserMiddleName { get; set; }
        public string UserName { get; set; }
        public string ADUserName { get; set; }
        public string UserCard { get; set; }
        public int UserKey { get; set; }

        public string GroupProfileDescription { get; set; }

        public string Name { get; set; } 

        public string UserAndCard { get; set; }

        public UIObservable<string> ProfileDescription { get; set; }

        public DateTime UserExpirationDate { get; set; }

        public UIObservable<bool> IsDisabledUser { get; set; }

        public UserDetail UserDetailItem { get; set; } 

        public bool ProfileBRILEVIOEditable { get; set; }

        public UserListItemViewModel(UserDetail userDetail)
        {
            // The detail is kept even when it is null, but then every other member, including the
            // observables, stays null or at its default.
            UserDetailItem = userDetail;
            if (userDetail != null)
            {
                UserLastName = userDetail.UserLastName;
                UserFirstName = userDetail.UserFirstName;
                UserMiddleName = userDetail.UserMiddleName;
                UserName = userDetail.AWSUserName;
                ADUserName = userDetail.ADUserName;
                UserCard = userDetail.UserCardNumber;
                UserKey = userDetail.UserKey;
                IsDisabledUser = new UIObservable<bool>(false);
                IsDisabledUser.Value = false;
                ProfileDescription = new UIObservable<string>("");
                // Only the exact value "Y" marks the user as disabled; any other value, null
                // included, leaves it false.
                if (userDetail.DisableLoginFlag == "Y")
                    IsDisabledUser.Value = true;

                // Without an expiration date the property keeps DateTime's default value.
                if (userDetail.ExpirationDate.HasValue)
                    UserExpirationDate = userDetail.ExpirationDate.Value; 
                
                // The comma is always added, so a missing first name gives "Smith, " and missing
                // both names gives ", ".
                Name = string.Empty;
                if (userDetail.UserLastName != null)
                    Name += userDetail.UserLastName;
                Name += ", ";
                if (userDetail.UserFirstName != null)
                    Name += userDetail.UserFirstName;

                // Joins the user name and card with a slash when both exist, for example
                // "abc/123"; otherwise it uses whichever one exists, or an empty string.
                if (userDetail.AWSUserName != null && userDetail.UserCardNumber != null)
                    UserAndCard = userDetail.AWSUserName + "/" + userDetail.UserCardNumber;
                else if (userDetail.AWSUserName != null)
                    UserAndCard = userDetail.AWSUserName;
                else if (userDetail.UserCardNumber != null)
                    UserAndCard = userDetail.UserCardNumber;
                else
                    UserAndCard = string.Empty;

                // A user with no profile description shows the no_profile resource text instead.
                if (userDetail.UserProfileDescription != null)
                    ProfileDescription.Value = userDetail.UserProfileDescription;
                else
                    ProfileDescription.Value = Properties.Resources.no_profile;
                 
            }
        }
    }
}
