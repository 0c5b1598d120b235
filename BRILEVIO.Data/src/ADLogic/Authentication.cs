/*
 * Checks an account against Active Directory through System.DirectoryServices.AccountManagement,
 * binding with stored credentials to the server or domain named by Domain. IsValid searches for
 * the bound user itself, while LookUpOtherUser binds the same way but searches for LookupUserName
 * and also reports disabled accounts. Both turn a matching group into ValidInGroup and translate
 * exceptions into results: logon failures become Invalid and other errors Offline, with the
 * exception kept in ADException.
 */
using BRILEVIO.Log;
using System;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.Protocols;
using System.Security;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Authentication;

namespace BRILEVIO.Data.ADLogic
{
    public class Authentication
    {
        private UserCredential userCredentials;
        public UserCredential UserCredentials { get { return userCredentials; } }
        private string domain;
        public string Domain { get { return domain; } }
        private string group;
        public string Group { get { return group; } }
        /// <summary>
        /// Only the catch blocks assign it after construction, so it keeps the last caught
        /// exception even after a later call succeeds.
        /// </summary>
        private Exception adException;      // saves off active directory exception
        public Exception ADException { get { return adException; } }
        // The directory's "user name or password is incorrect" (ERROR_LOGON_FAILURE as an HRESULT).
        private const int LogonFailure = unchecked((int)0x8007052E);

        /// <summary>
        /// Null arguments are logged and replaced with empty values, so the later calls never see
        /// null. The password is copied out of the SecureString into UserCredentials.Password as
        /// plain text for the PrincipalContext bind.
        /// </summary>
        public Authentication(string domain, string username, SecureString password, string groupName = null, string lookUpID = null)
        {
            userCredentials = new UserCredential();
            if (domain == null)
            {
                Logging.Error(nameof(Authentication), nameof(Authentication), "Invalid null domain");
                domain = string.Empty;
            }
            if (username == null)
            {
                Logging.Error(nameof(Authentication), nameof(Authentication), "Invalid null username");
                username = string.Empty;
            }
            if (password == null)
            {
                Logging.Error(nameof(Authentication), nameof(Authentication), "Invalid null password");
                password = new NetworkCredential(string.Empty, string.Empty).SecurePassword;
            }
            if (groupName == null)
            {
                Logging.Error(nameof(Authentication), nameof(Authentication), "Invalid null group");
                groupName = string.Empty;
            }
            if (lookUpID == null)
            {
                Logging.Error(nameof(Authentication), nameof(Authentication), "Invalid null lookUpID");
                lookUpID = string.Empty;
            }
            userCredentials.Username = username;
            userCredentials.Password = new NetworkCredential(string.Empty, password).Password;
            userCredentials.LookupUserName = lookUpID;
            this.domain = domain;
            this.group = groupName;
            this.adException = null;
        }

        /// <summary>
        /// The result starts as Valid once the search principal is set up. For each group of each
        /// found user, a group whose SamAccountName matches Group after trimming and lower-casing
        /// returns ValidInGroup at once, and any other group sets InvalidInGroup. So a user only in
        /// Staff, with Group "nurses", gives InvalidInGroup, while a search with no hits, or a user
        /// with no groups, stays Valid.
        /// </summary>
        public ADResult IsValid()
        {
            ADResult result = ADResult.Unknown;
            try
            {
                // Constructing the context with credentials binds to the directory, so unreachable
                // servers and wrong passwords surface here as exceptions handled below.
                using (PrincipalContext context = new PrincipalContext(ContextType.Domain, Domain, UserCredentials.Username, UserCredentials.Password))
                {
                    var adUser = new UserPrincipal(context);
                    try
                    {
                        adUser.SamAccountName = UserCredentials.Username;
                        result = ADResult.Valid;
                    }
                    catch (Exception)
                    {
                        // This early return leaves ADException unset.
                        return ADResult.Invalid;
                    }

                    PrincipalSearcher searcher = new PrincipalSearcher(adUser);        // looks up userprincipal only
                    foreach (var aduser in searcher.FindAll())
                    {
                        UserPrincipal user = aduser as UserPrincipal;

                        if (user != null)
                        {
                            foreach (Principal pr in user.GetGroups())
                            {
                                if (pr.SamAccountName.ToLower().Trim() == Group.Trim().ToLower())
                                    return ADResult.ValidInGroup;
                                result = ADResult.InvalidInGroup;
                            }
                        }
                    }
                    return result;
                }
            }
            catch (PrincipalServerDownException ex)
            {
                result = ADResult.Offline;
                adException = ex;
                Logging.Error(nameof(Authentication), nameof(IsValid), ex.ToString());
            }
            catch (LdapException ex)
            {
                result = ADResult.Offline;
                adException = ex;
                Logging.Error(nameof(Authentication), nameof(IsValid), ex.ToString());
            }
            catch (Exception ex) when (ex is AuthenticationException || (ex as COMException)?.ErrorCode == LogonFailure)
            {
                // The directory answered but rejected the credentials, so this is Invalid, not
                // Offline. The filter must stay ahead of the general catch below, which would
                // otherwise report a wrong password as Offline and send the caller to its local
                // fallback.
                result = ADResult.Invalid;
                adException = ex;
                Logging.Error(nameof(Authentication), nameof(IsValid), ex.ToString());
            }
            catch (Exception ex)        // this catches timeouts
            {
                // Every other exception, timeouts included, is treated as the directory being
                // unreachable.
                result = ADResult.Offline;
                adException = ex;
                Logging.Error(nameof(Authentication), nameof(IsValid), ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Uses the same bind and exception mapping as IsValid, but the search is for
        /// LookupUserName and the default is Invalid, so an account the search doesn't find returns
        /// Invalid; failing to set the search name returns InvalidNonLookupID. In a matching group,
        /// the account's Enabled flag picks ValidInGroup or DisabledInGroup; an account found in no
        /// matching group gives InvalidInGroup.
        /// </summary>
        public ADResult LookUpOtherUser()
        {
            ADResult result = ADResult.Unknown;
            try
            {
                using (PrincipalContext context = new PrincipalContext(ContextType.Domain, Domain, UserCredentials.Username, UserCredentials.Password))
                {
                    var adUser = new UserPrincipal(context);
                    try
                    {
                        adUser.SamAccountName = UserCredentials.LookupUserName;
                        // Stays Invalid when the search finds no such account.
                        result = ADResult.Invalid;
                    }
                    catch (Exception)
                    {
                        return ADResult.InvalidNonLookupID;
                    }

                    PrincipalSearcher searcher = new PrincipalSearcher(adUser);        // looks up userprincipal only
                    foreach (var aduser in searcher.FindAll())
                    {
                        UserPrincipal user = aduser as UserPrincipal;
                        if (user != null)
                        {
                            foreach (Principal pr in user.GetGroups())
                            {
                                if (pr.SamAccountName.ToLower().Trim() == Group.Trim().ToLower())
                                {
                                    // Enabled is a nullable bool; only an explicit false yields
                                    // DisabledInGroup.
                                    bool enabled = true;    // default to enabled__HD_144-10528
                                    if (user.Enabled.HasValue)
                                        enabled = user.Enabled.Value;
                                    if (enabled)
                                        return ADResult.ValidInGroup;
                                    return ADResult.DisabledInGroup;
                                }
                                result = ADResult.InvalidInGroup;
                            }
                        }
                    }
                    return result;
                }
            }
            catch (PrincipalServerDownException ex)
            {
                result = ADResult.Offline;
                adException = ex;
                Logging.Error(nameof(Authentication), nameof(LookUpOtherUser), ex.ToString());
            }
            catch (LdapException ex)
            {
                result = ADResult.Offline;
                adException = ex;
                Logging.Error(nameof(Authentication), nameof(LookUpOtherUser), ex.ToString());
            }
            catch (Exception ex) when (ex is AuthenticationException || (ex as COMException)?.ErrorCode == LogonFailure)
            {
                result = ADResult.Invalid;
                adException = ex;
                Logging.Error(nameof(Authentication), nameof(LookUpOtherUser), ex.ToString());
            }
            catch (Exception ex)        // this catches timeouts
            {
                result = ADResult.Offline;
                adException = ex;
                Logging.Error(nameof(Authentication), nameof(LookUpOtherUser), ex.ToString());
            }
            return result;
        }
    }
}
