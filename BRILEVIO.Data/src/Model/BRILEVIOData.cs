/*
 * Model classes for user access, user details and hospital visits. UserDetail holds one user's
 * record and has two operations that each create a new MedServerData. One fetches the access
 * rights for a user key. The other trims the name and identifier fields and checks that each is a
 * safe data entry. UserAccess pairs one access right with flags for whether the user and the
 * user's profile hold it. Visit holds a bed number and a visit number.
 */
using System;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.DataLayer;

namespace BRILEVIO.Data.Model
{
    public class UserAccess
    {
        bool userHasAccess;
        bool profileHasAccess;
        public int AccessKey { get; set; }
        public string AccessRightDescription { get; set; }
        public int UserKey { get; set; }
        public int UserProfileKey { get; set; }

        public bool UserHasAccess
        {
            get { return userHasAccess; }
            set { userHasAccess = value; }
        }

        public bool ProfileHasAccess
        {
            get { return profileHasAccess; }
            set { profileHasAccess = value; }
        }
    }

    public class UserDetail
    {

        public int UserKey { get; set; }
        public string UserNamePrefix { get; set; }
        public string UserFirstName { get; set; }
        public string UserMiddleName { get; set; }
        public string UserLastName { get; set; }
        public string UserNameSuffix { get; set; }
        public string AWSUserName { get; set; }
        public string UserCardNumber { get; set; }
        public string ADUserName { get; set; }
        public string UserEmail { get; set; }
        public string DisableLoginFlag { get; set; }
        public int UserProfileKey { get; set; }
        public string UserProfileDescription { get; set; }
        public string UserStatus { get; set; }
        public int CreatedByUserKey { get; set; }
        public int SSUserProfileKey { get; set; }
        public DateTime? LastPINChangeDate { get; set; }
        public DateTime? LastLoginDate { get; set; }
        public DateTime? LoginExpiredDate { get; set; }
        public DateTime? SelfDisableDate { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public string ForcePINChange { get; set; }
        public string BioRegistration { get; set; }
        public char BRILEVIOEnabled { get; set; }

        /// <summary>
        /// Uses the userKey argument rather than this object's UserKey. If the lookup throws, the
        /// empty RightList created beforehand is returned, so a failure gives an empty list instead
        /// of an exception.
        /// </summary>
        public RightList GetUsersAccessRights(int userKey)
        {
            RightList rightList = new RightList();

            try
            {
                MedServerData med = new MedServerData();
                rightList = med.GetRightsOfUser(userKey);
            }
            catch
            {
                return rightList;
            }

            return rightList;
        }

        /// <summary>
        /// Returns the resource label of the first field that IsSafeDataEntry rejects, or an empty
        /// string when every checked field passes. Fields are checked in this order: first, middle
        /// and last name, card number, user name, then AD user name. Each non-null field is trimmed
        /// in place before its check. Because the method stops at the first rejection, fields after
        /// a rejected one are left untrimmed. Null fields are skipped.
        /// </summary>
        public string UnvalidatedUserField()
        {

            string retValue = string.Empty;

            try
            {

                MedServerData med = new MedServerData();
                if (UserFirstName != null)
                {
                    UserFirstName = UserFirstName.Trim();
                    if (!med.IsSafeDataEntry(UserFirstName))
                        return Properties.Resources.First_Name;
                }
                if (UserMiddleName != null)
                {
                    UserMiddleName = UserMiddleName.Trim();

                    if (!med.IsSafeDataEntry(UserMiddleName))
                        return Properties.Resources.Middle_Name;

                }

                if (UserLastName != null)
                {
                    UserLastName = UserLastName.Trim();

                    if (!med.IsSafeDataEntry(UserLastName))
                        return Properties.Resources.Last_Name;
                }
            

                if (UserCardNumber != null)
                {
                    UserCardNumber = UserCardNumber.Trim();

                    if (!med.IsSafeDataEntry(UserCardNumber))
                        return Properties.Resources.Card_ID;
                }

                if (AWSUserName != null)
                {
                    AWSUserName = AWSUserName.Trim();

                    if (!med.IsSafeDataEntry(AWSUserName))
                        return Properties.Resources.User_Name;
                }



                // The AD user name is trimmed and checked only when the facility settings have
                // UseActiveDirectory set to true. Otherwise it is left as is.
                MultiFacility faciltity = Facility.Instance.GetMultiFacility(false);


                if (ADUserName != null && faciltity.UseActiveDirectory == true)
                {
                    ADUserName = ADUserName.Trim();

                    if (!med.IsSafeDataEntry(ADUserName))
                        return Properties.Resources.AD_UserName;
                }
            }
            catch
            {
                // Any exception, including one from the facility lookup, returns the general User
                // label instead of naming a specific field.
                return Properties.Resources.User;
            }
            return retValue;


        }
    }

    public class Visit
    {
        public string BedNumber { get; set; }
        public string VisitNumber { get; set; }
        /// <summary>
        /// Both numbers start as empty strings rather than null.
        /// </summary>
        public Visit()
        {
            BedNumber = "";
            VisitNumber = "";
        }
    }
}
