/*
 * Answers whether an account exists in an Active Directory group, with a local fallback when the
 * directory can't be reached. DoesUserExist checks its inputs, gets a result from
 * Authentication.LookUpOtherUser and returns it as an int ADResult code. On Offline it consults
 * the local list through GetOfflineUser, and on an offline or in-group success it records the
 * account through SaveOffline. The local list is a List<UserCredential> serialized as XML and
 * AES-encrypted in the Common.ADEncryptOfflineFile file; GetOfflineUsers reads it and
 * SaveOfflineUsers rewrites it whole, so each change is read, edit, write. PurgeOfflineAccounts
 * drops entries by last login date.
 */
using BRILEVIO.Log;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.DirectoryServices.AccountManagement;
using System.Xml;
using System.Xml.Serialization;

namespace BRILEVIO.Data.ADLogic
{
    public class ADLogicController
    {
        public static int TestOne() { return 23; }
        public static int TestTwo() { return 33; }
        /// <summary>
        /// The Cdecl, Std and UniStd variants only forward to DoesUserExist; they differ just in
        /// their MarshalAs attributes, LPStr (ANSI) for the first two and LPWStr (wide) for UniStd.
        /// </summary>
        public static int CdeclDoesUserExist([MarshalAs(UnmanagedType.LPStr)] String aDIPAddress, [MarshalAs(UnmanagedType.LPStr)] String groupName, [MarshalAs(UnmanagedType.LPStr)] String userName, [MarshalAs(UnmanagedType.LPStr)] SecureString password, [MarshalAs(UnmanagedType.LPStr)] String lookUpID) { return DoesUserExist(aDIPAddress, groupName, userName, password, lookUpID); }
        public static int StdDoesUserExist([MarshalAs(UnmanagedType.LPStr)] String aDIPAddress, [MarshalAs(UnmanagedType.LPStr)] String groupName, [MarshalAs(UnmanagedType.LPStr)] String userName, [MarshalAs(UnmanagedType.LPStr)] SecureString password, [MarshalAs(UnmanagedType.LPStr)] String lookUpID) { return DoesUserExist(aDIPAddress, groupName, userName, password, lookUpID); }
        public static int UniStdDoesUserExist([MarshalAs(UnmanagedType.LPWStr)] String aDIPAddress, [MarshalAs(UnmanagedType.LPWStr)] String groupName, [MarshalAs(UnmanagedType.LPWStr)] String userName, [MarshalAs(UnmanagedType.LPWStr)] SecureString password, [MarshalAs(UnmanagedType.LPWStr)] String lookUpID) { return DoesUserExist(aDIPAddress, groupName, userName, password, lookUpID); }
        /// <summary>
        /// Returns an ADResult cast to int. Inputs are checked in a fixed order (IP address, group,
        /// user name, password, lookup ID), and the first blank one decides the code, so a call
        /// with every argument blank returns InvalidIPAddressParam (3). aDIPAddress becomes the
        /// Authentication domain, userName and password are the bind credentials, and lookUpID is
        /// the account actually searched for.
        /// </summary>
        public static int DoesUserExist(String aDIPAddress, String groupName, String userName, SecureString password, String lookUpID)
        {
            // isOfflineLookup turns false only when userName and lookUpID match after trimming and
            // lower-casing, e.g. "Admin " and "admin", meaning the caller looks up its own
            // account. In that case the typed password is used offline; otherwise the lookup ID is
            // handled with Common.ADOfflineDefaultUserPassword.
            bool isOfflineLookup = true;
            if (userName?.Trim().ToLower() == lookUpID?.Trim().ToLower())
                isOfflineLookup = false;
            // validate parameters
            if (string.IsNullOrWhiteSpace(aDIPAddress))
            {
                Logging.Info(nameof(ADLogicController), nameof(DoesUserExist), "DoesUserExist ipaddress is null");
                return (int)ADResult.InvalidIPAddressParam;
            }
            if (string.IsNullOrWhiteSpace(groupName))
            {
                Logging.Info(nameof(ADLogicController), nameof(DoesUserExist), "DoesUserExist groupname is null");
                return (int)ADResult.InvalidGroupNameParam;
            }
            if (string.IsNullOrWhiteSpace(userName))
            {
                Logging.Info(nameof(ADLogicController), nameof(DoesUserExist), "DoesUserExist userName is null");
                return (int)ADResult.InvalidUserParam;
            }
            // NetworkCredential unwraps the SecureString to plain text just to test it for blank;
            // a password made only of spaces counts as blank.
            if (string.IsNullOrWhiteSpace(new NetworkCredential(string.Empty, password).Password))
            {
                Logging.Info(nameof(ADLogicController), nameof(DoesUserExist), "DoesUserExist password is null");
                return (int)ADResult.InvalidPasswordParam;
            }
            if (string.IsNullOrWhiteSpace(lookUpID))
            {
                Logging.Info(nameof(ADLogicController), nameof(DoesUserExist), "DoesUserExist lookUpID is null");
                return (int)ADResult.InvalidLookupID;
            }

            // The wait cursor is set on entry and cleared by Dispose on every return inside this
            // block, the early returns included.
            using (new HourGlass())         // curser
            {
                // The bind uses userName and password, while the search is for lookUpID within
                // groupName, so the result describes the lookup account, not the caller.
                var auth = new Authentication(aDIPAddress, userName, password, groupName, lookUpID);
                var adResult = auth.LookUpOtherUser();
                if (adResult == ADResult.Valid)
                {
                    Logging.Info(nameof(ADLogicController), nameof(DoesUserExist), "ValidateUser Valid");
                    return (int)ADResult.Valid;
                }
                if (adResult == ADResult.Invalid)
                {
                    Logging.Info(nameof(ADLogicController), nameof(DoesUserExist), "ValidateUser Valid");
                    return (int)ADResult.Invalid;
                }
                if (adResult == ADResult.InvalidInGroup)
                {
                    Logging.Info(nameof(ADLogicController), nameof(DoesUserExist), "ValidateUser InValidinGroup");
                    return (int)ADResult.InvalidInGroup;
                }
                // Authentication reports Offline for server-down and LDAP errors and for any
                // exception it doesn't treat as a logon failure, so the local list is consulted in
                // all those cases.
                if (adResult == ADResult.Offline)
                {
                    Logging.Info(nameof(ADLogicController), nameof(DoesUserExist), "ValidateUser Offline");
                    UserCredential offlineUser;
                    // Three cases. For another account, lookUpID is searched with the default
                    // offline password, which GetOfflineUser treats as not typed, so only name and
                    // group must match. For the caller's own account, typing the default password
                    // is refused outright with InvalidOffline. Otherwise the stored hash is
                    // verified against the typed password.
                    if (isOfflineLookup)
                        offlineUser = GetOfflineUser(lookUpID, Common.ADOfflineDefaultUserPassword, groupName);
                    else if (new NetworkCredential(string.Empty, password).Password == new NetworkCredential(string.Empty, Common.ADOfflineDefaultUserPassword).Password)
                        offlineUser = null;
                    else
                        offlineUser = GetOfflineUser(userName, password, groupName);
                    // Null means the file is missing or unreadable, no record matches the name and
                    // group, or the password did not verify.
                    if (offlineUser == null)
                    {
                        return (int)ADResult.InvalidOffline;
                    }
                    // save username and password for offline lookup
                    if (!isOfflineLookup)
                        SaveOffline(userName, password, groupName);
                    else
                        SaveOffline(lookUpID, Common.ADOfflineDefaultUserPassword, groupName);
                    // The SaveOffline just before this refreshes LastLoginDate, which pushes the
                    // record's purge deadline forward. For another account the default password is
                    // passed, and SaveOffline does not write that over an existing hash.
                    return (int)ADResult.ValidOffline;
                }
                if (adResult == ADResult.Unknown)
                {
                    Logging.Info(nameof(ADLogicController), nameof(DoesUserExist), "ValidateUser Unknown");
                    return (int)ADResult.Unknown;
                }
                // Caching here lets a later Offline result be answered from the local file for the
                // same name and group.
                if (adResult == ADResult.ValidInGroup)
                {
                    Logging.Info(nameof(ADLogicController), nameof(DoesUserExist), "ValidateUser ValidInGroup");
                    // save username and password for offline lookup
                    if (!isOfflineLookup)
                        SaveOffline(userName, password, groupName);
                    else
                        SaveOffline(lookUpID, Common.ADOfflineDefaultUserPassword, groupName);
                    return (int)ADResult.ValidInGroup;
                }
                // Other results, such as InvalidNonLookupID (12) or DisabledInGroup (15), pass
                // through unchanged as their numbers.
                Logging.Info(nameof(ADLogicController), nameof(DoesUserExist), "ValidateUser exit with valid status " + ((int)adResult).ToString());
                return (int)adResult;
            }
        }

        public static void CdeclPurgeOfflineAccounts(int daysSinceLastLogin){ PurgeOfflineAccounts(daysSinceLastLogin); }
        public static void StdPurgeOfflineAccounts(int daysSinceLastLogin){ PurgeOfflineAccounts(daysSinceLastLogin); }
        /// <summary>
        /// The cutoff is DateTime.Now minus daysSinceLastLogin. With 30, a record last logged in 31
        /// days ago is removed and one from 29 days ago is kept; 0 removes any record not logged in
        /// at this instant, and a negative value moves the cutoff into the future and removes all.
        /// A missing or unreadable file returns without writing; otherwise the file is rewritten
        /// even when nothing was removed.
        /// </summary>
        public static void PurgeOfflineAccounts(int daysSinceLastLogin)
        {
            var offlineUsers = GetOfflineUsers();
            if (offlineUsers == null)
            {
                Logging.Info(nameof(ADLogicController), nameof(PurgeOfflineAccounts), "offline users list is null");
                return;
            }
            offlineUsers.RemoveAll(x => x.LastLoginDate < DateTime.Now.AddDays(-daysSinceLastLogin));
            SaveOfflineUsers(offlineUsers);
        }

        /// <summary>
        /// Replaces the whole file: FileMode.Create truncates it, and a null list is written as an
        /// empty list rather than deleting the file. The key and IV come from Encryption.Crypto,
        /// and GetOfflineUsers must get the same pair for the file to read back. Returns true on
        /// every path that completes; file and crypto errors propagate to the caller.
        /// </summary>
        public static bool SaveOfflineUsers(List<UserCredential> users)
        {
            if (users == null)
            {
                users = new List<UserCredential>();
            }

            // Create a AesCryptoServiceProvider class
            AesCryptoServiceProvider sa = new AesCryptoServiceProvider();
            Encryption.Crypto crypt = new Encryption.Crypto(Encryption.Crypto.CryptoTypes.encTypeAES);

            // Create stream
            using (FileStream fs = new FileStream(Common.ADEncryptOfflineFile, FileMode.Create, FileAccess.Write))
            {
                // The nested usings dispose the CryptoStream before the FileStream, so the final
                // padded block is written before the file closes.
                using (CryptoStream ss = new CryptoStream(fs, sa.CreateEncryptor(crypt.aeskey, crypt.aesiv), CryptoStreamMode.Write))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(List<UserCredential>));
                    xs.Serialize(ss, users);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the first record whose name matches after trimming and lower-casing and whose
        /// group matches the same way; records with the right name but another group are skipped,
        /// not rejected. A blank password or the default offline password turns off verification,
        /// so name and group alone decide. A typed password must verify against the record's hash.
        /// A blank name or group, or a missing or unreadable file, gives null.
        /// </summary>
        public static UserCredential GetOfflineUser(String unhashedUsername, SecureString unhashedPassword, String groupName)
        {
            Logging.Info(nameof(ADLogicController), nameof(GetOfflineUser), "GetOfflineUser enter");
            bool isUserTypedPassword = true;
            if (string.IsNullOrWhiteSpace(unhashedUsername))
            {
                Logging.Info(nameof(ADLogicController), nameof(GetOfflineUser), "unhashedusername is empty");
                return null;
            }

            // A blank password does not cause a null return here; it only sets isUserTypedPassword
            // to false.
            if (string.IsNullOrWhiteSpace(new NetworkCredential(string.Empty, unhashedPassword).Password))
            {
                Logging.Info(nameof(ADLogicController), nameof(GetOfflineUser), "unhashedPassword is empty");
                isUserTypedPassword = false;
            }
            if (new NetworkCredential(string.Empty, unhashedPassword).Password == new NetworkCredential(string.Empty, Common.ADOfflineDefaultUserPassword).Password)
            {
                Logging.Info(nameof(ADLogicController), nameof(GetOfflineUser), "unhashedusername is default password");
                isUserTypedPassword = false;
            }
            if (string.IsNullOrWhiteSpace(groupName))
            {
                Logging.Info(nameof(ADLogicController), nameof(GetOfflineUser), "groupname is null");
                return null;
            }
            var offlineUsers = GetOfflineUsers();
            if (offlineUsers == null)
            {
                Logging.Info(nameof(ADLogicController), nameof(GetOfflineUser), "offline users list is null");
                return null;
            }

            foreach (var offlineUser in offlineUsers)
            {
                // match offline user name
                if (offlineUser.Username.Trim().ToLower() == unhashedUsername.Trim().ToLower())
                {
                    // match offline user group
                    if (offlineUser.ADGroup.Trim().ToLower() != groupName.Trim().ToLower())
                    {
                        Logging.Info(nameof(ADLogicController), nameof(GetOfflineUser), "offline user found but mismatch group name");
                        continue;
                    }

                    // user has not typed password
                    if (!isUserTypedPassword)
                    {
                        Logging.Info(nameof(ADLogicController), nameof(GetOfflineUser), "offline user found - not verifying password");
                        return offlineUser;
                    }

                    // valid user
                    if (PasswordHasher.Verify(unhashedPassword, new NetworkCredential(string.Empty, offlineUser.Password).SecurePassword))
                    {
                        // Reached when Verify, recomputing the hash with the salt and iteration
                        // count stored in the record's Password string, matches. A mismatch falls
                        // through to later records with the same name, and a stored value lacking
                        // the hash marker makes Verify throw, which is not caught here.
                        Logging.Info(nameof(ADLogicController), nameof(GetOfflineUser), "offline user found");
                        return offlineUser;
                    }
                }
            }
            Logging.Info(nameof(ADLogicController), nameof(GetOfflineUser), "offline user not found");
            return null;
        }

        /// <summary>
        /// Adds or updates the record for unhashedUsername and rewrites the file. The password is
        /// stored as a PasswordHasher.Hash string with a random salt and 10000 iterations, so the
        /// same password gives a different string each time. groupName is not checked and is stored
        /// as given. Returns false for a blank name or password, otherwise true.
        /// </summary>
        public static bool SaveOffline(String unhashedUsername, SecureString unhashedPassword, String groupName)
        {
            Logging.Info(nameof(ADLogicController), nameof(SaveOffline), "SaveEncryptedOffline enter");
            if (string.IsNullOrWhiteSpace(unhashedUsername))
            {
                Logging.Info(nameof(ADLogicController), nameof(SaveOffline), "unhashedusername is empty");
                return false;
            }
            if (string.IsNullOrWhiteSpace(new NetworkCredential(string.Empty, unhashedPassword).Password))
            {
                Logging.Info(nameof(ADLogicController), nameof(SaveOffline), "unhashedPassword is empty");
                return false;
            }

            var encryptedPassword = PasswordHasher.Hash(unhashedPassword);
            UserCredential user = new UserCredential();
            user.Username = unhashedUsername;
            user.Password = new NetworkCredential(string.Empty, encryptedPassword).Password;
            user.ADGroup = groupName;
            user.LastLoginDate = DateTime.Now;

            // A missing or unreadable file yields a fresh list, so saving then replaces an
            // unreadable file with one holding only this record.
            var offlineUsers = GetOfflineUsers();
            if (offlineUsers == null)
                offlineUsers = new List<UserCredential>();

            bool userExists = false;
            foreach (var userExist in offlineUsers)
            {
                // Names match case-insensitively, ignoring outer spaces; only the first match is
                // updated because of the break below.
                if (userExist.Username.ToLower().Trim() == user.Username.ToLower().Trim())
                {
                    userExists = true;
                    //only update password if it's not the default offline password
                    if ((new NetworkCredential(string.Empty, unhashedPassword).Password) != (new NetworkCredential(string.Empty, Common.ADOfflineDefaultUserPassword).Password))
                        userExist.Password = user.Password;
                    // Group and LastLoginDate are updated on every save, so an account cached
                    // under one group moves to the new one; CreateDate keeps its stored value.
                    userExist.ADGroup = user.ADGroup;
                    userExist.LastLoginDate = DateTime.Now;
                    break;
                }
            }
            //add if we didnt match and update existing record
            if (!userExists)
                offlineUsers.Add(user);

            SaveOfflineUsers(offlineUsers);
            return true;
        }

        /// <summary>
        /// Returns the decrypted list, or null when the file does not exist or its content fails
        /// XML deserialization; callers treat null as having no local records. Decryption uses the
        /// same Encryption.Crypto key and IV as SaveOfflineUsers.
        /// </summary>
        public static List<UserCredential> GetOfflineUsers()
        {
            Logging.Info(nameof(ADLogicController), nameof(GetOfflineUsers), "GetEncryptedOfflineUsers enter");
            if (!System.IO.File.Exists(Common.ADEncryptOfflineFile))
                return null;

            // Create a AesCryptoServiceProvider class
            AesCryptoServiceProvider sa = new AesCryptoServiceProvider();
            Encryption.Crypto crypt = new Encryption.Crypto(Encryption.Crypto.CryptoTypes.encTypeAES);

            // Create stream
            using (FileStream fs = new FileStream(Common.ADEncryptOfflineFile, FileMode.Open, FileAccess.Read))
            {
                // Create CryptoStream class
                using (CryptoStream ss = new CryptoStream(fs, sa.CreateDecryptor(crypt.aeskey, crypt.aesiv), CryptoStreamMode.Read))
                {
                    try
                    {
                        // Create object to perform serialize/deserialize operations
                        XmlSerializer xs = new XmlSerializer(typeof(List<UserCredential>));
                        // Prohibiting DTDs and clearing the resolver stops the reader from
                        // processing DTD declarations or fetching external entities named in the
                        // decrypted content.
                        XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                        using (XmlReader reader = XmlReader.Create(ss, settings))
                        {
                            return (List<UserCredential>)xs.Deserialize(reader);
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        Logging.Error(nameof(ADLogicController), nameof(GetOfflineUsers), "offline users file is unreadable");
                        return null;
                    }
                    catch (XmlException)
                    {
                        Logging.Error(nameof(ADLogicController), nameof(GetOfflineUsers), "offline users file is unreadable");
                        return null;
                    }
                }
            }
        }
    }
}
