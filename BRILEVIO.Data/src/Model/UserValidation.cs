/*
 * Carries a user's password-validation state in internal fields for this assembly: key, three
 * SecureString values, creation date, version text, reset flag and status. Only UserKey is public.
 */
using System;
using System.Net;
using System.Security;
using BRILEVIO.Data.DataLayer;

namespace BRILEVIO.Data.Model
{
    public class UserValidation
    {
        internal int userKey;
        internal SecureString msPw;
        internal SecureString msPwupper;
        internal SecureString dash;
        internal DateTime creationDate;
        internal string version;

        internal PasswordReset resetPassword;
        internal PasswordStatus status;

        public int UserKey
        {
            get
            {
                return userKey;
            }
            set
            {
                userKey = value;
            }
        }
        
        public UserValidation()
        {
            // Each SecureString comes from a NetworkCredential built with an empty password, so
            // all three start as empty secure strings. The creation date starts at MinValue, the
            // status is Inactive and no reset is pending.
            msPw = new NetworkCredential("", string.Empty).SecurePassword;
            msPwupper = new NetworkCredential("", string.Empty).SecurePassword;
            dash = new NetworkCredential("", string.Empty).SecurePassword;
            creationDate = DateTime.MinValue;
            version = string.Empty;
            resetPassword = PasswordReset.NotResetPassword;
            status = PasswordStatus.Inactive;
        }
    }
}
