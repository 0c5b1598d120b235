using Encryption;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OracleClient;
using BRILEVIO.Data.DataLayer;
using System.Security;
using System.Net;
using BRILEVIO.Data.Collections;
using BRILEVIO.Log;
using System.Security.Cryptography;
using System.IO;

namespace BRILEVIO.Data.Model
{
    public class User
    {
        internal string enteredCardNumber;
        internal SecureString enteredPw;
        internal string userCardNumber;
        internal char? forcePinChange;
        internal DateTime? lastLoginDate;
        internal int userKey;
        internal char loginAttempts;
        internal string belnoNorUserName;
        internal string adUserName;
        internal List<UserValidation> userValidation;
        private UserLoginState loginState;
        private List<int> accessRightList;

        private static readonly Crypto crypt = new Crypto(Crypto.CryptoTypes.encTypeRC2);

        public UserLoginState LoginState
        {
            get { return loginState; }
        }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public int UserKey
        {
            get { return userKey; }
            set { userKey = value; }
        }

        public string EnteredCardNumber
        {
            get { return enteredCardNumber; }
            set { enteredCardNumber = value; }
        }

        public string UserCardNumber
        {
            get { return userCardNumber; }
            set { userCardNumber = value; }
        }

        public int LegacyUserPin { get; set; }

        public int LegacyPreviousUserPin { get; set; }

        public string BelnoNorUserName
        {
            get { return belnoNorUserName; }
            set { belnoNorUserName = value; }
        }

        public string ADUserName
        {
            get { return adUserName; }
            set { adUserName = value; }
        }

        public int OutStandingWasteCount
        {
            get
            {
                return GetOutStandingWasteCount();
            }
        }

        public char ForcePinChange
        {
            get
            {
                if (forcePinChange.HasValue)
                    return forcePinChange.Value;
                else
                    return 'N';

            }
            set
            {
                forcePinChange = value;
            }
        }

  
        //Temporary password use for fixing 8.4 issues with 9.1 temp password
        public string TempPassword { get; set; } = crypt.Decrypt(BRILEVIO.Data.Properties.Resources.TempPasswordEncrypt);

        //Temporary password used for fixing 8.4 issues with 9.1 temp password
        private string Temp84Pw { get; set; } = "9999";

        // ------------------------------------------------------------------------------------
        // This section of User.cs changed to save new password version (91) as well as the 84 version.
        // ------------------------------------------------------------------------------------
        #region "Password handling functions"

        /// <summary>
        /// Constructor
        /// </summary>
        public User()
        {
            EnteredCardNumber = string.Empty;
            ADUserName = string.Empty;
            userValidation = new List<UserValidation>();
        }

        /// <summary>
        /// This function is used to check the input password
        /// To see if it only contains printable characters
        /// </summary>
        /// <param name="secureInput">Secure input</param>
        /// <returns>True if the input is valid, False if it is not</returns>
        public bool ValidateUserField(SecureString secureInput)
        {
            try
            {
                var sd = new MedServerData();
                string stringIn = (new NetworkCredential(string.Empty, secureInput)).Password;
                if (stringIn !=null)
                {
                    if (!sd.IsSafeDataEntry(stringIn))
                        return false;
                }                                
            }
            catch
            {
                return false;
            }
            return true; 
        }

        /// <summary>
        /// the password passed in will already be valid because it will have been through the password strength tests
        /// so if it has gotten here we can create the new password and insert into the database table 
        /// create temp user
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="firstName"></param>
        /// <param name="lastName"></param>
        /// <param name="adUserName"></param>
        /// <param name="expiration"></param>
        /// <param name="userProfileKey"></param>
        /// <returns></returns>
        public bool CreateTempUser(string cardId, string firstName, string lastName, string adUserName, DateTime expiration, int userProfileKey)
        {
            var data = new MedServerData();

            if (data.UserExists(cardId))
            {
                return false;
            }
            else //temp users are just a user so a few less things to save when we create them 
            {
                var uv = new UserValidation()
                {
                    creationDate = System.DateTime.Now,
                    status = PasswordStatus.Active
                };

                //fixed to 9.1 if 9.1 system wide
                if (Facility.Instance.GetNewPasswordVersion() == SystemNewPasswordVersion.Version8)
                {
                    uv.version = "8.4";
                }
                else
                {
                    uv.version = "9.1";
                }

                uint password = HashPassword(new NetworkCredential(string.Empty, Temp84Pw).SecurePassword);

                int returnedUserId = data.CreateTempUser(cardId, firstName, lastName, adUserName, expiration, userProfileKey, this, password);

                if (returnedUserId == 0)
                {
                    return false;
                }
                else
                {
                    uv.userKey = returnedUserId;
                    //item resetPassword does not matter for a new user and there is no password history check

                    bool resetPassword = true;
                    SecureString newPw = (new NetworkCredential(string.Empty, string.Empty)).SecurePassword;
                    if (!SaveNewPassword(uv, newPw, resetPassword))
                    {
                        return false;
                    }
                    else
                        return true;
                }
            }
        }

        /// <summary>
        /// gets called from manage user form before updating absoluteexpiration date
        /// edit user info
        /// </summary>
        /// <param name="cardId"></param>
        /// <param name="userKey"></param>
        /// <returns></returns>
        public bool EditUserCheck(string cardId, int userKey)
        {
            var data = new MedServerData();
            return data.EditUserCardIDExists(cardId, userKey);
        }

        public bool UpdateUserData(UserDetail userdetail, int previousProfileKey)
        {
            var data = new MedServerData();
            return data.UpdateUserData(userdetail, previousProfileKey);
        }

        public bool RemoveExpirationOtherUser(int user)
        {
            var data = new MedServerData();
            return data.RemoveExpirationOtherUser(user, this);
        }

        public bool ChangeExpiration(int user, DateTime expiration)
        {
            var data = new MedServerData();
            return data.ChangeExpirationOtherUser(user, this, expiration);
        }

        public bool Disable(int user)
        {
            var data = new MedServerData();
            return data.DisableOtherUser(user, this);
        }

        public bool Enable(int user)
        {
            var data = new MedServerData();
            return data.EnableOtherUser(user, this);
        }


        /// <summary>
        /// Resets another user's password to the default password
        /// </summary>
        /// <param name="resetUserKey"></param>
        /// <returns></returns>
        public bool ResetUser(int resetUserKey)
        {
            var data = new MedServerData();

            int defaultPw = data.GetUserPin(resetUserKey);

            if (!data.ResetOtherUser(resetUserKey, defaultPw))
                return false;
            UserValidation uv = new UserValidation()
            {
                userKey = resetUserKey,
                creationDate = System.DateTime.Now,
                version = "9.1",
                status = PasswordStatus.Active
            };

            if (Facility.Instance.GetNewPasswordVersion() == SystemNewPasswordVersion.Version8)
            {
                uv.version = "8.4";
            }

            bool passwordSaved = false;

            passwordSaved = data.UpdateOldUserPassword(uv);
            if (!passwordSaved)
                return false;

            //item resetPassword does not matter for a new user and there is no password history check

            bool resetPassword = true;
            SecureString newPw = (new NetworkCredential(string.Empty, string.Empty)).SecurePassword;
            passwordSaved = SaveNewPassword(uv, newPw, resetPassword);
            return passwordSaved;
        }

        public bool UserPasswordIsResetPassword()
        {
            UserValidation uv = userValidation.Find(u => u.status == PasswordStatus.Active);
            if (uv == null)
            {
                return false;
            }

            return (uv.resetPassword == PasswordReset.ResetPassword);
        }

        public bool PreviousPasswordFound(SecureString encryptedUpperPw)
        {
            MedServerData data = new MedServerData();
            return data.PreviousPasswordFound(this, encryptedUpperPw);
        }

        /// <summary>
        /// This section of User.cs changed to save new password version (91) as well as the 84 version.
        /// </summary>
        /// <param name="oldPw"></param>
        /// <param name="newPw"></param>
        /// <param name="failMessage"></param>
        /// <returns></returns>
        public bool ChangePassword(SecureString oldPw, SecureString newPw, ref string failMessage)
        {
            failMessage = string.Empty;

            var facility = Facility.Instance.GetMultiFacility(false);

            if (facility != null)
            {
                if (facility.UseActiveDirectory)
                {
                    failMessage = Properties.Resources.Password_change_not_allowed_when_Active_Directory_enabled_;
                    return false;
                }
            }

            if (!UserPasswordValid(oldPw))
            {
                failMessage = Properties.Resources.Password_not_valid_;
                return false;
            }

            var data = new MedServerData();

            //this first checks to see if char is printable
            if (!data.IsValidPrintableCharacters(newPw))
            {
                failMessage = Properties.Resources.Password_change_failed_ + " " + Properties.Resources.An_invalid_character_was_found_in_the_password_;
                return false;
            }

            string replaceMessage = string.Empty;

            var unencryptedReplacedPw = ReplacePasswordCharsLegacy(newPw);
            if (!data.PasswordStrengthSatisfied(newPw, HasAccess((int)AccessRight.Administrate), ref replaceMessage))
            {
                failMessage = Properties.Resources.Password_change_failed_ + " " + replaceMessage;
                return false;
            }

            if (Facility.Instance.GetNewPasswordVersion() == SystemNewPasswordVersion.Version8)
            {
                uint unencryptedPwHash = HashPassword(unencryptedReplacedPw);
                if (unencryptedPwHash == LegacyPreviousUserPin)
                {
                    failMessage = Properties.Resources.Password_change_failed_ + " " + Properties.Resources.New_password_is_too_close_to_a_previous_password_;
                    return false;
                }
            }
            else
            {
                var encryptedPwUpper = EncryptPw91(newPw, true);
                if (PreviousPasswordFound(encryptedPwUpper))
                {
                    failMessage = Properties.Resources.Password_change_failed_ + " " + Properties.Resources.New_password_is_too_close_to_a_previous_password_;
                    return false;
                }

                if (facility != null)
                {
                    if (facility.ResetHashedUpperPw == new NetworkCredential(string.Empty, encryptedPwUpper).Password)
                    {
                        failMessage = Properties.Resources.Password_change_failed_ + " " + Properties.Resources.This_password_is_not_allowed_;
                        return false;
                    }
                }
            }
            
            //set active passwords to inactive
            //get active password - should be just one

            UserValidation uv = userValidation.Find(u => u.status == PasswordStatus.Active);
            if (uv == null)
            {
                Logging.Error("User password change error - no active userValidation found to set to inactive", new object[0]);
                return false;
            }

            bool passwordSaved = false;

            //set to inactive first
            passwordSaved = data.UpdateOldUserPassword(uv);
            if (!passwordSaved)
            {
                failMessage = Properties.Resources.Password_change_failed_;
                return false;
            }

            //assign it here too so we can use the new userkey

            UserValidation newUserValidation = new UserValidation()
            {
                userKey = this.UserKey,
                creationDate = System.DateTime.Now,
                version = "9.1",
                status = PasswordStatus.Active
            };

            SecureString password = (new NetworkCredential(string.Empty, string.Empty)).SecurePassword;
            SecureString legacyPassword = (new NetworkCredential(string.Empty, string.Empty)).SecurePassword;
            if (Facility.Instance.GetNewPasswordVersion() == SystemNewPasswordVersion.Version8)
            {
                newUserValidation.version = "8.4";
                password = new NetworkCredential("",HashPassword(unencryptedReplacedPw).ToString()).SecurePassword;
                int tempPWDefault = (int)HashPassword(new NetworkCredential(string.Empty, Temp84Pw).SecurePassword);
                if (LegacyUserPin != tempPWDefault)
                {
                    legacyPassword = new NetworkCredential("", LegacyUserPin.ToString()).SecurePassword; //this is the old password
                }
            }

            bool resetPassword = false;
            passwordSaved = SaveNewPassword(newUserValidation, newPw, resetPassword);

            if (passwordSaved)
            {
                userValidation.Clear();
                userValidation.Add(newUserValidation);
            }

            if (passwordSaved) {
                passwordSaved = data.UpdateUserAfterPasswordChange(this, password, legacyPassword);
            }

            return passwordSaved;
        }

        /// <summary>
        /// This section of User.cs changed to save new password version (91) as well as the 84 version.
        /// </summary>
        /// <param name="newUserValidation"></param>
        /// <param name="pw"></param>
        /// <param name="resetPassword"></param>
        /// <returns></returns>
        public bool SaveNewPassword(UserValidation newUserValidation, System.Security.SecureString pw, bool resetPassword)
        {
            bool insertSuccess = false;

            try
            {
               
                //if we're saving reset password then just save hashed default pw for this facility
                //why hashed - so the old pw does not get saved as a pw history
                var multiFacility = Facility.Instance.GetMultiFacility(false);
                
                if (resetPassword)
                {
                    if (multiFacility.ResetHashedPw != string.Empty && multiFacility.GetHashedDefaultPwVersion() == PasswordVersion.pw9_1 && Facility.Instance.GetNewPasswordVersion() == SystemNewPasswordVersion.Version9)
                    {
                        newUserValidation.msPw = (new NetworkCredential(string.Empty, multiFacility.ResetHashedPw)).SecurePassword;
                        newUserValidation.msPwupper = (new NetworkCredential(string.Empty, multiFacility.ResetHashedUpperPw)).SecurePassword;
                        newUserValidation.resetPassword = PasswordReset.ResetPassword;
                    }
                    else
                    {
                        // Temp password removes leading zero, which then resolves to the old password, which could break new user setup
                        if (Facility.Instance.GetNewPasswordVersion() == SystemNewPasswordVersion.Version8)
                        {
                            SecureString unencryptedDefaultPW = new NetworkCredential(string.Empty, Temp84Pw).SecurePassword;
                            uint defaultPW = HashPassword(ReplacePasswordCharsLegacy(unencryptedDefaultPW));
                            newUserValidation.msPw = (new NetworkCredential(string.Empty, defaultPW.ToString())).SecurePassword;
                            newUserValidation.resetPassword = PasswordReset.ResetPassword;
                        }
                        else
                        {
                            //changes made here for 9.1
                            SecureString encryptedDefaultPw = EncryptPw91(new NetworkCredential(string.Empty, Temp84Pw).SecurePassword, false);
      
                            newUserValidation.msPw = encryptedDefaultPw;
  
                            newUserValidation.resetPassword = PasswordReset.ResetPassword;
                        }
                    }

                }
                else
                {
                    // Password would already have been confirmed not to be same as an old pw, and all checks on complexity done already coming into this method
                    if (Facility.Instance.GetNewPasswordVersion() == SystemNewPasswordVersion.Version8)
                    {
                        // Concatenated for legacy version, converted to uint, then set as string
                        newUserValidation.msPw = (new NetworkCredential(string.Empty, HashPassword(ReplacePasswordCharsLegacy(pw)).ToString())).SecurePassword;
                        newUserValidation.resetPassword = PasswordReset.NotResetPassword;
                    }
                    else
                    {
                        //changes made here for 9.1
                        //Generate a hashed salt, use it for both hashed pw
                        RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
                        byte[] dash = new byte[32];
                        rng.GetBytes(dash);

                        SecureString dashSalt = (new NetworkCredential(string.Empty, Convert.ToBase64String(dash))).SecurePassword;

                        SecureString pwPlusDashSalt = (new NetworkCredential(string.Empty, new NetworkCredential(string.Empty, pw).Password + new NetworkCredential(string.Empty, dashSalt).Password)).SecurePassword;

                        SecureString hashedPw = EncryptPw91(pwPlusDashSalt, false);

                        SecureString hashedUpperPw = EncryptPw91(pw, true);

                        newUserValidation.msPw = hashedPw;
                        newUserValidation.msPwupper = hashedUpperPw; //this version only adds this hash
                        newUserValidation.dash = dashSalt;

                        newUserValidation.resetPassword = PasswordReset.NotResetPassword;
                    }
                }

                MedServerData data = new MedServerData();

                insertSuccess = data.ChangeUserPassword(newUserValidation);
            }
            catch (Exception e)
            {
                Logging.Error("User", new object[] { "SaveNewPassword", "Exception - " + e.Message});
                return false;
            }

            if (insertSuccess)
            {
                Logging.Info("User", new object[] { "SaveNewPassword", this.UserKey.ToString() + ": password changed" });
            }
            return insertSuccess;
        }
        #endregion

        /// <summary>
        /// constructor that validates password 
        /// This section of User.cs changed to save new password version (91) as well as the 84 version.
        /// </summary>
        /// <param name="enteredUserName"></param>
        /// <param name="enteredPw"></param>
        public User(string enteredUserName, System.Security.SecureString enteredPw)
        {
            this.enteredPw = enteredPw;
            enteredCardNumber = enteredUserName;
            loginState = UserLoginState.Unknown;
            userCardNumber = string.Empty;
            userKey = 0;
            loginAttempts = '0';
            ADUserName = string.Empty;
            BelnoNorUserName = string.Empty;
            LegacyUserPin = 0;
            userValidation = new List<UserValidation>();
            MedServerData data = new MedServerData();

            data.GetUserData(this);
            if (userKey == 0)
            {
                loginState = UserLoginState.UserNotFound;
            }
            else
            {
                bool useActiveDirectoryAndUserEnabled = false;
                var facility = Facility.Instance.GetMultiFacility(false);
                if (facility != null)
                {
                    if (facility.UseActiveDirectory && facility.ADUserEnabled) useActiveDirectoryAndUserEnabled = true;
                }

                //support AD - if User is setup for AD - don't check for account disabled
                if (loginAttempts == 'Y' && !useActiveDirectoryAndUserEnabled)
                {
                    loginState = UserLoginState.AccountDisabled;
                }
                else if (!UserPasswordValid(enteredPw))
                {
                    loginState = UserLoginState.InvalidPin;
                    int attempts = 0;
                    try
                    {
                        attempts = Convert.ToInt16(loginAttempts.ToString());
                        data.FailedLogin(this, attempts);
                    }
                    catch { }
                }
                else
                {
                    loginState = UserLoginState.ValidUser;
                    data.SuccessfullLogin(this);
                    accessRightList = data.GetUserAccessRights(userKey);
                }
            }
        }

        public bool IsUserAssignedToDepartment(int userKey, int deptKey, out string msg)
        {
            var data = new MedServerData();
            return data.UserAssignedToDepartment(userKey, deptKey, out msg);        
        }

        /// <summary>
        /// Public comment: Check if anything other than legacy version fails - then check legacy version
        /// Fall through - return false if nothing returns true or if something gets messed up
        /// This section of User.cs changed to save new password version (91) as well as the 84 version.
        /// </summary>
        public bool UserPasswordValid(System.Security.SecureString pw)
        {
            var facility = Facility.Instance.GetMultiFacility(false); // leave this multifacility version because user can set facility to -1
            if (facility != null)
            {
                if (facility.UseActiveDirectory)
                {
                    // checks to see if the user is a member of a group that is allowed on the system
                    Logging.Info("AD is enabled", new object[] { });
                    var ADServer = new ADServer();
                    var belongsToGroup = ADServer.IsUserValid(facility.ActiveDirectoryIP, facility.ActiveDirectoryGroup, this.ADUserName, pw, this.ADUserName, facility.ADDomainName);
                    return belongsToGroup; //result we need
                }
            }
                        
            if (userValidation == null)
            {
                Logging.Error("User password validation - userValidation is null", new object[] { });
                return false;
            }

            UserValidation uv = userValidation.Find(u => u.status == PasswordStatus.Active);
            if (uv == null)
            {
                Logging.Error("User password validation - no active userValidation", new object[] { });
                return false;
            }

            if (uv.version == "8.4")
            {
                // Concatenated for legacy version, converted to uint, then set as string
                uint unencryptedPwHash = HashPassword(ReplacePasswordCharsLegacy(pw));

                if (new NetworkCredential(string.Empty, uv.msPw).Password == unencryptedPwHash.ToString()) {
                    return true; //result we need
                    }
                else if (this.LegacyUserPin.ToString() == unencryptedPwHash.ToString())
                {
                    return true; //login to conver to the new pw system
                }
                else
                {
                    //if here fall through to set to false below
                    return false;
                }
             
            }
            else
            {
                //previously assigned - but must take into account migration from 39 to 49 first
                                   
                if (uv.version == "9.0")
                {
                    // Salt is introduced here, and pw is hashed when creating new password for 9.1, based on input pw, not pw + dash as done for 9.0
                    // Check first to see if dashless(9.0) user existed, meaning that they are login in for first time with this version number
                    if (!String.IsNullOrEmpty(new NetworkCredential(string.Empty, uv.msPw).Password)) // dashless user exists
                    {
                        // we came from case 0, dash was created as empty in Data for all users, but could exist and be populated depending on other situations
                        if (new NetworkCredential(string.Empty, uv.dash).Password == null) // empty so far, we are coming from 9.0 migration
                        {
                            uv.dash = (new NetworkCredential(string.Empty, string.Empty)).SecurePassword; // for hashing pw, and we will save encrypted pw now
                        }

                        var pwPlusDash = (new NetworkCredential(string.Empty, new NetworkCredential(string.Empty, pw).Password + new NetworkCredential(string.Empty, uv.dash).Password)).SecurePassword;
                        bool encryptionSuccess = true;

                        var hashedPw = HashPassword90(pwPlusDash, false, encryptionSuccess);

                        if (!encryptionSuccess) return false;

                        return (new NetworkCredential(string.Empty, uv.msPw).Password == new NetworkCredential(string.Empty, hashedPw).Password); //result we need
                    }
                }
                    
                if (uv.version == "9.1") {
                                       
                    if (new NetworkCredential(string.Empty, uv.dash).Password == null) // empty so far, we are coming from 9.0 migration
                    {
                        uv.dash = (new NetworkCredential(string.Empty, string.Empty)).SecurePassword; // for hashing pw, and we will save encrypted pw now
                    }

                    // Aes101 Comparison
                    SecureString pwPlusDash = (new NetworkCredential(string.Empty, new NetworkCredential(string.Empty, pw).Password + new NetworkCredential(string.Empty, uv.dash).Password)).SecurePassword;
                    return (new NetworkCredential(string.Empty, uv.msPw).Password == new NetworkCredential(string.Empty, EncryptPw91(pwPlusDash, false)).Password);

                }
                
            }
            
            return false;
        }

        /// <summary>
        /// This function is used to replace input password characters for version 8.4
        /// </summary>
        /// <param name="pw">Secure input containing text-only password</param>
        /// <returns>Text-only password with characters replaced</returns>
        public System.Security.SecureString ReplacePasswordCharsLegacy(System.Security.SecureString pw)
        {
            string replacedPw = string.Empty;
            string unsecuredPw = (new NetworkCredential(string.Empty, pw)).Password;

            //replace valid chars/numbers with proper replacement
            for (int i = 0; i < unsecuredPw.Length; i++)
            {
                char nextChar = unsecuredPw[i];
                switch (nextChar)
                {
                    case '0':
                        replacedPw += "0";
                        break;

                    case '1':
                        replacedPw += "1";
                        break;

                    case '2':
                        replacedPw += "2";
                        break;

                    case '3':
                        replacedPw += "3";
                        break;

                    case '4':
                        replacedPw += "4";
                        break;

                    case '5':
                        replacedPw += "5";
                        break;

                    case '6':
                        replacedPw += "6";
                        break;

                    case '7':
                        replacedPw += "7";
                        break;

                    case '8':
                        replacedPw += "8";
                        break;

                    case '9':
                        replacedPw += "9";
                        break;

                    case 'a':
                    case 'b':
                    case 'c':
                    case 'A':
                    case 'B':
                    case 'C':
                        replacedPw += "2";
                        break;

                    case 'd':
                    case 'e':
                    case 'f':
                    case 'D':
                    case 'E':
                    case 'F':
                        replacedPw += "3";
                        break;

                    case 'g':
                    case 'h':
                    case 'i':
                    case 'G':
                    case 'H':
                    case 'I':
                        replacedPw += "4";
                        break;

                    case 'j':
                    case 'k':
                    case 'l':
                    case 'J':
                    case 'K':
                    case 'L':
                        replacedPw += "5";
                        break;

                    case 'm':
                    case 'n':
                    case 'o':
                    case 'M':
                    case 'N':
                    case 'O':
                        replacedPw += "6";
                        break;

                    case 'p':
                    case 'q':
                    case 'r':
                    case 's':
                    case 'P':
                    case 'Q':
                    case 'R':
                    case 'S':
                        replacedPw += "7";
                        break;

                    case 't':
                    case 'u':
                    case 'v':
                    case 'T':
                    case 'U':
                    case 'V':
                        replacedPw += "8";
                        break;

                    case 'w':
                    case 'x':
                    case 'y':
                    case 'z':
                    case 'W':
                    case 'X':
                    case 'Y':
                    case 'Z':
                        replacedPw += "9";
                        break;
                }
            }
            return (new NetworkCredential(string.Empty, replacedPw)).SecurePassword;            
        }
        
        /// <summary>
        /// This function is used to replace input password characters for version 8.5
        /// </summary>
        /// <param name="pw">Secure input containing text-only password</param>
        /// <returns>Text-only password with characters replaced</returns>
        public System.Security.SecureString ReplacePasswordChars85(System.Security.SecureString pw)
        {
            string replacedPw = string.Empty;
            string unsecuredPw = (new NetworkCredential(string.Empty, pw)).Password;

            //replace valid chars/numbers with proper replacement
            for (int i = 0; i < unsecuredPw.Length; i++)
            {
                char nextChar = unsecuredPw[i];
                switch (nextChar)
                {
                    case '0':
                        replacedPw += "0";
                        break;

                    case '1':
                        replacedPw += "1";
                        break;

                    case '2':
                        replacedPw += "2";
                        break;

                    case '3':
                        replacedPw += "3";
                        break;

                    case '4':
                        replacedPw += "4";
                        break;

                    case '5':
                        replacedPw += "5";
                        break;

                    case '6':
                        replacedPw += "6";
                        break;

                    case '7':
                        replacedPw += "7";
                        break;

                    case '8':
                        replacedPw += "8";
                        break;

                    case '9':
                        replacedPw += "9";
                        break;

                    case 'a':
                    case 'b':
                    case 'c':
                        replacedPw += "2";
                        break;

                    case 'A':
                    case 'B':
                    case 'C':
                        replacedPw += "12";
                        break;

                    case 'd':
                    case 'e':
                    case 'f':
                        replacedPw += "3";
                        break;

                    case 'D':
                    case 'E':
                    case 'F':
                        replacedPw += "13";
                        break;

                    case 'g':
                    case 'h':
                    case 'i':
                        replacedPw += "4";
                        break;

                    case 'G':
                    case 'H':
                    case 'I':
                        replacedPw += "14";
                        break;

                    case 'j':
                    case 'k':
                    case 'l':
                        replacedPw += "5";
                        break;

                    case 'J':
                    case 'K':
                    case 'L':
                        replacedPw += "15";
                        break;

                    case 'm':
                    case 'n':
                    case 'o':
                        replacedPw += "6";
                        break;

                    case 'M':
                    case 'N':
                    case 'O':
                        replacedPw += "16";
                        break;

                    case 'p':
                    case 'q':
                    case 'r':
                    case 's':
                        replacedPw += "7";
                        break;

                    case 'P':
                    case 'Q':
                    case 'R':
                    case 'S':
                        replacedPw += "17";
                        break;

                    case 't':
                    case 'u':
                    case 'v':
                        replacedPw += "8";
                        break;

                    case 'T':
                    case 'U':
                    case 'V':
                        replacedPw += "18";
                        break;

                    case 'w':
                    case 'x':
                    case 'y':
                    case 'z':
                        replacedPw += "9";
                        break;

                    case 'W':
                    case 'X':
                    case 'Y':
                    case 'Z':
                        replacedPw += "19";
                        break;

                    case '!':
                        replacedPw += "30";
                        break;

                    case '@':
                        replacedPw += "31";
                        break;

                    case '#':
                        replacedPw += "32";
                        break;

                    case '$':
                        replacedPw += "33";
                        break;

                    case '%':
                        replacedPw += "34";
                        break;

                    case '^':
                        replacedPw += "35";
                        break;

                    case '&':
                        replacedPw += "36";
                        break;

                    case '*':
                        replacedPw += "37";
                        break;

                    case '(':
                        replacedPw += "38";
                        break;

                    case ')':
                        replacedPw += "39";
                        break;

                    case '-':
                        replacedPw += "40";
                        break;

                    case '_':
                        replacedPw += "41";
                        break;

                    case '+':
                        replacedPw += "42";
                        break;

                    case '=':
                        replacedPw += "43";
                        break;

                    case '[':
                        replacedPw += "44";
                        break;

                    case ']':
                        replacedPw += "45";
                        break;

                    case '{':
                        replacedPw += "46";
                        break;

                    case '}':
                        replacedPw += "47";
                        break;

                    case '|':
                        replacedPw += "48";
                        break;

                    case ';':
                        replacedPw += "49";
                        break;

                    case ':':
                        replacedPw += "50";
                        break;

                    case '~':
                        replacedPw += "51";
                        break;

                    case '<':
                        replacedPw += "52";
                        break;

                    case '>':
                        replacedPw += "53";
                        break;

                    case '?':
                        replacedPw += "54";
                        break;

                    case '.':
                        replacedPw += "55";
                        break;

                    case ',':
                        replacedPw += "56";
                        break;

                    case '\\':
                        replacedPw += "57";
                        break;

                    case '/':
                        replacedPw += "58";
                        break;

                    default:
                        replacedPw += "99";
                        break;
                }
            }
            return (new NetworkCredential(string.Empty, replacedPw)).SecurePassword;
        }

        #region helpers

        public bool HasAccess(int right)
        {
            if (accessRightList == null)
                return false;
            return accessRightList.Contains(right);
        }

        public bool HasDispenseDEARight(Supply supply)
        {
            if (supply == null)
                return false;
            switch (supply.DEAClass)
            {
                case DEALevel.DEALegend:
                    return HasAccess((int)AccessRight.DEALegend);
                case DEALevel.DEAOTC:
                    return HasAccess((int)AccessRight.DEAOTC);
                case DEALevel.DEASchedule1:
                    return HasAccess((int)AccessRight.DEASchedule1);
                case DEALevel.DEASchedule2:
                    return HasAccess((int)AccessRight.DEASchedule2);
                case DEALevel.DEASchedule3:
                    return HasAccess((int)AccessRight.DEASchedule3);
                case DEALevel.DEASchedule4:
                    return HasAccess((int)AccessRight.DEASchedule4);
                case DEALevel.DEASchedule5:
                    return HasAccess((int)AccessRight.DEASchedule5);
                case DEALevel.DEASchedule6:
                    return HasAccess((int)AccessRight.DEASchedule6);
                case DEALevel.Unknown:
                    return false;
                default:
                    return false;
            }

        }

        public bool HasCDCAccessRight(Supply supply)
        {
            if (supply == null)
                return false;
            if (supply.CDC == 0)
                return false;
            if (accessRightList == null)
                return false;
            Facility facility = Facility.Instance;
            if (facility == null)
                return false;
            List<CDC> cdcs = facility.GetCustomerDefinedClasses(false);
            if (cdcs == null)
                return false;

            foreach (CDC cdc in cdcs)
            {
                if (cdc.CDCKey == supply.CDC)
                    return accessRightList.Contains(cdc.AccessKey);
            }

            return false;
        }


        public bool HasSupplyRight(Supply supply)
        {
            if (supply == null)
                return false;

            if (supply.CDC == 0 && supply.DEAClass == DEALevel.Unknown)
                return true; //return true here to save some processing time

            if ((supply.DEAClass != DEALevel.Unknown) && (supply.CDC == 0))
                return HasDispenseDEARight(supply);

            else
                return HasCDCAccessRight(supply);
        }

        #endregion helpers

        /// <summary>
        /// This function is to test if the input password is enclosed 
        /// with a ; on the beginning of the string, as well as an = as the last character of the string.
        /// </summary>
        /// <param name="password">The secure input we are testing against</param>
        /// <returns>True if barcode format, False if not</returns>
        public static bool IsBarcodePassword(SecureString password)
        {
            string unsecuredPw = (new NetworkCredential(string.Empty, password)).Password;
            if (string.IsNullOrEmpty(unsecuredPw))
                return false;
            if (unsecuredPw.Length == 0)
                return false;
            if ((unsecuredPw[0] == (char)BarcodeReaderToken.Start) && ((unsecuredPw[unsecuredPw.Length - 1] == (char)BarcodeReaderToken.End)))
                return true;
            else return false;
        }

        /// <summary>
        /// This function is to remove the header and check portion of 
        /// pw entry from barcode wedge, which is ; and =
        /// </summary>
        /// <param name="barcodeInput">Token input to trim</param>
        /// <returns>Trimmed secure input</returns>
        public static SecureString GetPasswordFromBarcode(SecureString barcodeInput)
        {
            if (!IsBarcodePassword(barcodeInput))
                return (new NetworkCredential(string.Empty, string.Empty)).SecurePassword;

            SecureString trimmedPw = (new NetworkCredential(string.Empty, new NetworkCredential(string.Empty, barcodeInput).Password.Remove(0, 1))).SecurePassword;
            trimmedPw = (new NetworkCredential(string.Empty, new NetworkCredential(string.Empty, trimmedPw).Password.Remove(new NetworkCredential(string.Empty, trimmedPw).Password.Length - 1))).SecurePassword;

            Department dept = Facility.Instance.GetCurrentDepartment(false);
            if (dept.DropLeadingDigits > 0)
                trimmedPw = (new NetworkCredential(string.Empty, new NetworkCredential(string.Empty, trimmedPw).Password.Remove(0, dept.DropLeadingDigits))).SecurePassword;

            if ((new NetworkCredential(string.Empty, trimmedPw).Password.Length >= dept.DropTrailingDigits) && (dept.DropTrailingDigits > 0))
                trimmedPw = (new NetworkCredential(string.Empty, new NetworkCredential(string.Empty, trimmedPw).Password.Remove(new NetworkCredential(string.Empty, trimmedPw).Password.Length - dept.DropTrailingDigits))).SecurePassword;

            return (new NetworkCredential(string.Empty, trimmedPw)).SecurePassword;
        }

        #region "My Med"

        public MyPatientList GetMyPatient()
        {
            Department dept = Facility.Instance.GetCurrentDepartment(false);

            var data = new MedServerData();
            return data.GetMyPatients(this.UserKey, dept.Key, dept.MyPatientPurgeHrs);
        }

        public void AddMyPatient(int patientKey)
        {
            Department dept = Facility.Instance.GetCurrentDepartment(false);

            var data = new MedServerData();
            data.AddMyPatient(this.UserKey, dept.Key, patientKey);
        }

        public void ClearMyPatient()
        {
            Department dept = Facility.Instance.GetCurrentDepartment(false);

            var data = new MedServerData();
            data.ClearMyPatient(this.UserKey, dept.Key);
        }
        #endregion "My Med"

        #region "OutStanding Waste" 

        /// <summary>
        /// This method gets called from the MedEntry - Device Waste event handler 
        /// then from the MedSel Dashboard - Waste event
        /// </summary>
        /// <returns></returns>
        public List<Usage> GetAllOutStandingWaste()
        {
            Department dept = Facility.Instance.GetCurrentDepartment(false);
            var data = new MedServerData();
            return data.GetOutstandingWasteUsage(this.UserKey, dept.OutStandingWasteWarningHrs);
        }

        /// <summary>
        /// Allow institutions to disable stranding waste and allow
        /// waste tracking for medication, override and/or all verify users
        /// This method gets called after waste the User.OutStandingWasteCount property.
        /// We are using a property here so that we don't have to remember to call
        /// UpdateProperties after a new outstanding waste event
        /// </summary>
        /// <returns></returns>
        private int GetOutStandingWasteCount()
        {
            Department dept = Facility.Instance.GetCurrentDepartment(false);
            if (String.IsNullOrEmpty(dept.TrackOutStandingWaste))
            {
                return 0;
            }
            else if (dept.TrackOutStandingWaste == "Y")
            {
                // All Users
                var data = new MedServerData();
                return data.GetOutstandingWasteUsageCount(this.UserKey, dept.OutStandingWasteWarningHrs);
            }
            else if (dept.TrackOutStandingWaste == "M")
            {
                // Medication Users Only
                var data = new MedServerData();
                return data.GetOutstandingMedOrderWasteUsageCount(this.UserKey, dept.OutStandingWasteWarningHrs);
            }
            else if (dept.TrackOutStandingWaste == "O")
            {
                // Override Users Only
                var data = new MedServerData();
                return data.GetOutstandingOverrideWasteUsageCount(this.UserKey, dept.OutStandingWasteWarningHrs);
            }
            else
            {
                // Don't come here, but as a prophilaxis, return count of 0 if truly stranding waste is turned off
                return 0;
            }
        }

        #endregion "OutStanding Waste"

        #region "QueuedMedorders"

        public List<QueuedMedOrder> GetQueuedMedOrders()
        {
            Department dept = Facility.Instance.GetCurrentDepartment(false);

            var data = new MedServerData();

            return data.GetQueuedMedOrders(this.UserKey, dept.Key, dept.QueuePurgeHrs);
        }


        public int? QueuedMedOrders(int medicationOrderKey, int? giveScheduleKey,
            int supplyKey, int visitKey, double? slidingRanegQty, int? pharmacyCheckKey)
        {
            Department dept = Facility.Instance.GetCurrentDepartment(false);

            var data = new MedServerData();
            return data.InsertQueuedOrder(medicationOrderKey, giveScheduleKey, supplyKey, visitKey,
                this.userKey, dept.Key, "A", slidingRanegQty, pharmacyCheckKey);
        }

        public bool RemoveQueuedMedOrder(int queueKey)
        {
            var data = new MedServerData();
            return data.RemoveQueuedOrder(queueKey);
        }

        public bool RemoveQueuedOrdersOfMedorder(int medicationOrderKey)
        {
            var data = new MedServerData();
            return data.RemoveQueuedOrdersOfMedorder(medicationOrderKey);
        }

        public bool IsMedOrderQueuedByAnotherUser(int medicationOrderKey, int? giveScheduleKey)
        {
            var data = new MedServerData();
            QueuedMedOrder q = data.IsMedOrderQueued(medicationOrderKey, giveScheduleKey);
            if (q == null)
                return false;
            else
                return !(q.Userkey == this.UserKey);
        }

        #endregion "QueuedMedorders"

        #region Encyrpt and Decrypt routines for 9.1 changes

        //AES101Encryption
        public SecureString EncryptPw91(SecureString pw, bool useUpperCase)
        {           
            SecureString encryptedPw = (new NetworkCredential(string.Empty, string.Empty)).SecurePassword;
            SecureString aesKey = (new NetworkCredential(string.Empty, "YOUR_32_CHARACTER_AES_KEY_HERE__")).SecurePassword;
            SecureString aesVector = (new NetworkCredential(string.Empty, "YOUR_16_CHAR_IV_")).SecurePassword;

            try
            {
                if (useUpperCase)
                {
                    //use upper case here because we can handle that when it is this function
                    //for hashing the unswapped upper password chars
                    pw = (new NetworkCredential(string.Empty, new NetworkCredential(string.Empty, pw).Password.ToUpper())).SecurePassword;
                }

                byte[] bKey = System.Text.Encoding.UTF8.GetBytes(new NetworkCredential(string.Empty, aesKey).Password);
                byte[] bIV = System.Text.Encoding.UTF8.GetBytes(new NetworkCredential(string.Empty, aesVector).Password);
                
                byte[] key = new byte[32];
                byte[] iv = new byte[16];

                key = bKey;
                iv = bIV;


                byte[] byteEncryptedValue = Encrypt912(pw, key, iv);
                encryptedPw = (new NetworkCredential(string.Empty, Convert.ToBase64String(byteEncryptedValue))).SecurePassword;
              
            }
            catch (System.Exception exErr)
            {
                // Error
                encryptedPw = (new NetworkCredential(string.Empty, exErr.Message)).SecurePassword;
            }

            return encryptedPw;
        }
             
        public byte[] Encrypt912(SecureString pw, byte[] key, byte[] iv)
        {

            //64 chars = 32 bytes
            // 32 chars = 16 bytes
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = iv;
                aesAlg.Padding = PaddingMode.PKCS7;

                // Create an encryptor to perform the stream transform.
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for encryption.
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        byte[] byteEncryptValue = Encoding.UTF8.GetBytes(new NetworkCredential(string.Empty, pw).Password);
                        csEncrypt.Write(byteEncryptValue, 0, byteEncryptValue.Length);
                                              
                    }
                    return msEncrypt.ToArray();
                }
            }


        }

        public SecureString Decrypt912(byte[] ciphertext, byte[] key, byte[] iv)
        {
           
            SecureString decryptedPw = (new NetworkCredential(string.Empty, string.Empty)).SecurePassword;
            // Create an Aes object
            // with the specified key and IV.
            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = key;
                aesAlg.IV = iv;
                aesAlg.Padding = PaddingMode.PKCS7;

                // Create a decrytor to perform the stream transform.
                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                // Create the streams used for decryption.
                using (MemoryStream msDecrypt = new MemoryStream(ciphertext))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            csDecrypt.CopyTo(ms);
                            byte[] decryptedValue = ms.ToArray();
                            decryptedPw = (new NetworkCredential(string.Empty, Encoding.UTF8.GetString(decryptedValue))).SecurePassword;
                        }
                                              
                    }
                }
            }

            return decryptedPw;
        }

        /// <summary>
        /// SHA256 hash used for 9.0 passwords
        /// </summary>
        /// <param name="pw"></param>
        /// <param name="useUpperCase"></param>
        /// <param name="encryptionSuccess"></param>
        /// <returns></returns>
        public static System.Security.SecureString HashPassword90(System.Security.SecureString pw, bool useUpperCase, bool encryptionSuccess)
        {
            
            encryptionSuccess = true; 
            SecureString hashedPw = (new NetworkCredential(string.Empty, string.Empty)).SecurePassword;
            System.Security.Cryptography.SHA256 sha256 = null;

            try
            {
                if (useUpperCase)
                {
                    //use upper case here because we can handle that when it is this function
                    //for hashing the unswapped upper password chars
                    pw = (new NetworkCredential(string.Empty, new NetworkCredential(string.Empty, pw).Password.ToUpper())).SecurePassword;
                }
              
                sha256 = new System.Security.Cryptography.SHA256Managed();
                Byte[] pwHash = sha256.ComputeHash(System.Text.Encoding.ASCII.GetBytes(new NetworkCredential(string.Empty, pw).Password));
                hashedPw = (new NetworkCredential(string.Empty, Convert.ToBase64String(pwHash))).SecurePassword;
            }
            catch (System.Exception exErr)
            {
                // Error
                hashedPw = (new NetworkCredential(string.Empty, "Error1: " + exErr.Message)).SecurePassword;
                encryptionSuccess = false;
            }
            finally
            {
                if (sha256 != null)
                {
                    sha256.Clear();
                }
            }

            return hashedPw;
        }
        #endregion "Encyrpt and Decrypt routines for 9.1 changes"


        #region logic ported from setPasswordResetter
        /// <summary>
        /// This function is the core hashing algorithm for the handling
        /// of passwords. This function takes hashes the input password by each character,
        /// starting with its last character. This function is optimized for input from integer format
        /// because we need to return the unefficient code at the last line to keep the consistent hash
        /// values between 32 and 64-bit systems. Using the BKDR Hash algorithm.
        /// 9_0 SP2 algoritm
        /// </summary>
        /// <param name="password">Unencrypted input as secure data</param>
        /// <returns></returns>
        public static uint HashPassword(System.Security.SecureString password)
        {
            uint output = 0;
            int num = new NetworkCredential(string.Empty, password).Password.Length;
            for (int i = 0; i < num; i++)
            {
                output = (output * 10) + ((uint)new NetworkCredential(string.Empty, password).Password[num - i - 1] - 48);
            }
            return RandomNumber(output) % 104729;
        }

        /// <summary>
        /// This function is used to create the final integer for a given hash
        /// This is for AMD-64 processors, so this is used for 9.0 RTM version
        /// </summary>
        /// <param name="seed"></param>
        /// <returns></returns>
        private static uint RandomNumber(uint seed)
        {
            uint num = 175;
            uint num2 = 0;
            int i = 0;
            int j = 0;
            while (j < 0x20)
            {
                num2 += (seed % 2) << i;
                if ((seed >> 0x1f) != 0)
                {
                    seed = (seed << 1) ^ num;
                }
                else
                {
                    seed = seed << 1;
                }
                j++;
                i++;
            }
            return num2;
        }

        #endregion logic ported from setPasswordResetter
      
    }
}
