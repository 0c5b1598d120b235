/*
 * Holds one facility's login and password policy. This covers the facility name, order override
 * time, Active Directory connection settings, login-try limit, password history rules, per-role
 * password length and character requirements, and hashed reset values. The constructor fills
 * neutral defaults. Two small methods read the policy: one maps the stored reset-hash version to a
 * PasswordVersion, and the other picks the minimum password length by role.
 */
using System;
using BRILEVIO.Data.DataLayer;
using BRILEVIO.Data;
using BRILEVIO.Data.Model;

namespace BRILEVIO.Data.Model
{
    public class MultiFacility
    {
        /// <summary>
        /// Defaults give a minimum length of 4 for both roles and a MaxPreviousPw of 2, with the
        /// override time at DateTime.MinValue; ResetHashedPwVersion is not set here and stays null.
        /// </summary>
        public MultiFacility()
        {
            MultiFacilityKey = 0;
            FacilityName = string.Empty;
            SystemMedOrderOverride = DateTime.MinValue;
            AllowBioOnlyLogin = string.Empty;
            UseActiveDirectory = false;
            ActiveDirectoryIP = string.Empty;
            ActiveDirectoryGroup = string.Empty;
            ADUserEnabled = false;
            ADServiceAccountUser = string.Empty;
            ADServiceAccountPW = string.Empty;
            ADDomainName = string.Empty;
            NumLoginTries = 0;
            MaxPreviousPw = 2;
            MinPreviousPwDays = 0;
            MinAdminPwLength = 4;
            RequireAdminPwLower = string.Empty;
            RequireAdminPwUpper = string.Empty;
            RequireAdminPwNumber = string.Empty;
            RequireAdminPwSpecial = string.Empty;
            MinUserPwLength = 4;
            RequireUserPwLower = string.Empty;
            RequireUserPwUpper = string.Empty;
            RequireUserPwNumber = string.Empty;
            RequireUserPwSpecial = string.Empty;
            ResetHashedPw = string.Empty;
            ResetHashedUpperPw = string.Empty;
        }

        public int MultiFacilityKey { get; set; }
        public string FacilityName { get; set; }
        public DateTime SystemMedOrderOverride { get; set; }
        public string AllowBioOnlyLogin { get; set; }
        public bool UseActiveDirectory { get; set; }
        public string ActiveDirectoryIP { get; set; }
        public string ActiveDirectoryGroup { get; set; }
        public bool ADUserEnabled { get; set; }
        public string ADServiceAccountUser { get; set; }
        public string ADServiceAccountPW { get; set; }
        public string ADDomainName { get; set; }
        public int NumLoginTries { get; set; }
        public int MaxPreviousPw { get; set; }
        public int MinPreviousPwDays { get; set; }
        public int MinAdminPwLength { get; set; }
        public string RequireAdminPwLower { get; set; }
        public string RequireAdminPwUpper { get; set; }
        public string RequireAdminPwNumber { get; set; }
        public string RequireAdminPwSpecial { get; set; }
        public int MinUserPwLength { get; set; }
        public string RequireUserPwLower { get; set; }
        public string RequireUserPwUpper { get; set; }
        public string RequireUserPwNumber { get; set; }
        public string RequireUserPwSpecial { get; set; }
        public string ResetHashedPw { get; set; }
        public string ResetHashedUpperPw { get; set; }
        public string ResetHashedPwVersion { get; set; }

        /// <summary>
        /// Only the exact string "9.1" gives pw9_1; null, empty or any other value, including the
        /// constructor's null default, gives pw9_0.
        /// </summary>
        public PasswordVersion GetHashedDefaultPwVersion()
        {
            if (ResetHashedPwVersion != null)
            {
                if (ResetHashedPwVersion == "9.1")
                {
                    return PasswordVersion.pw9_1;
                }
                else
                    return PasswordVersion.pw9_0;
            }
            else return PasswordVersion.pw9_0;
        }

        /// <summary>
        /// An adminRight of true returns MinAdminPwLength and false returns MinUserPwLength; with
        /// constructor defaults both are 4.
        /// </summary>
        public int GetMinPwLength(bool adminRight)
        {
            if (adminRight)
            {
                return MinAdminPwLength;
            }
            else return MinUserPwLength;
        }
    }
}
