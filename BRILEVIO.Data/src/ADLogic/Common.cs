using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using BRILEVIO.Log;
using System.Security;

namespace BRILEVIO.Data.ADLogic
{
    public enum ADResult
    {
        InvalidUserParam = 1,
        InvalidPasswordParam = 2,
        InvalidIPAddressParam = 3,
        InvalidGroupNameParam = 4,
        Valid = 5,
        Invalid = 6,
        ValidInGroup = 7,
        InvalidInGroup = 8,
        ValidOffline = 9,
        InvalidOffline = 10,
        InvalidLookupID = 11,
        InvalidNonLookupID = 12,
        Unknown = 13,
        Offline = 14,
        DisabledInGroup = 15
    }

    public class Common
    {
        // Default User Name and Password available if domain controller is not available.
        // This is to support Offline authentication
        public const string ADOfflineFile = "ad.bin";
        public const string ADEncryptOfflineFile = "ms.bin";
        static Encryption.Crypto crypt = new Encryption.Crypto(Encryption.Crypto.CryptoTypes.encTypeAES);
        public static readonly SecureString ADOfflineDefaultUserPassword = new NetworkCredential(string.Empty, crypt.Decrypt("")).SecurePassword;
    }

    /// <summary>
    /// Class that implements IDispoable to automaticaly enable the hourglass cursor
    /// specifically of Windows Forms
    /// This allows a using statement to wrap operations while the hourglass cursor
    /// is active
    /// </summary>
    public class HourGlass : IDisposable
    {
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        // Managed
        public HourGlass()       // Constructor starts hourglass
        {
            Enabled = true;
        }

        public void Dispose()   // Destructor clears it
        {
            Enabled = false;
        }

        public static bool Enabled
        {
            set
            {
                if (value == System.Windows.Forms.Application.UseWaitCursor)
                    return;
                System.Windows.Forms.Application.UseWaitCursor = value;
                var form = System.Windows.Forms.Form.ActiveForm;
                if (form != null && form.Handle != IntPtr.Zero)
                    SendMessage(form.Handle, 0x20 /* WM_SETCURSOR */, form.Handle, (IntPtr)1 /* HTCLIENT */);
            }
            get
            {
                return System.Windows.Forms.Application.UseWaitCursor;
            }
        }
    }

    /// <summary>
    /// Provides methods for hashing and validating passwords
    /// </summary>
    public sealed class PasswordHasher
    {
        private const int SaltSize = 16;
        private const int HashSize = 20;

        /// <summary>
        /// Hashes the specified password securely
        /// </summary>
        /// <param name="password">Password to hash</param>
        /// <param name="iterations">
        /// How many iterations of the underlying hashing algorithm to undertake - the more iterations, the
        /// slower it is and thus the greater it is secured.
        /// </param>
        public static SecureString Hash(SecureString password, int iterations)
        {
            // Generate a salt
            byte[] salt;
            new RNGCryptoServiceProvider().GetBytes(salt = new byte[SaltSize]);

            // Create hash
            var pbkdf2 = new Rfc2898DeriveBytes(new NetworkCredential(string.Empty, password).Password, salt, iterations);
            var hash = pbkdf2.GetBytes(HashSize);

            // Combine salt and hash
            var hashBytes = new byte[SaltSize + HashSize];
            Array.Copy(salt, 0, hashBytes, 0, SaltSize);
            Array.Copy(hash, 0, hashBytes, SaltSize, HashSize);

            // Convert to base64
            var base64Hash = Convert.ToBase64String(hashBytes);

            // Format hash with extra information
            return new NetworkCredential(string.Empty, string.Format("$MYHASH$V1${0}${1}", iterations, base64Hash)).SecurePassword;
        }

        /// <summary>
        /// Hashes the specified password securely and returns a SecureString with the
        /// Hash Format
        /// 
        /// Uses the default 10000 iterations
        /// </summary>
        /// <param name="password">Password to hash</param>
        public static SecureString Hash(SecureString password)
        {
            return PasswordHasher.Hash(password, 10000);
        }


        /// <summary>
        /// Identifies whether the specified password hash is supported by this library
        /// </summary>
        /// <param name="hashString">The password hash to test</param>
        public static bool IsHashSupported(SecureString hashString)
        {
            return (new NetworkCredential(string.Empty, hashString).Password).Contains("$MYHASH$V1$");
        }

        /// <summary>
        /// Verifies a password against a hash
        /// </summary>
        /// <param name="password">The password to check</param>
        /// <param name="hashedPassword">The hash to check against</param>
        public static bool Verify(SecureString password, SecureString hashedPassword)
        {
            // Check hash
            if (!IsHashSupported(hashedPassword))
            {
                throw new NotSupportedException("The hashtype is not supported");
            }

            // Extract iteration and Base64 string
            var splittedHashedPassword = new NetworkCredential(string.Empty, hashedPassword).Password.Replace("$MYHASH$V1$", "").Split('$');
            var iterations = int.Parse(splittedHashedPassword[0]);
            var base64Hash = splittedHashedPassword[1];

            // Get hash bytes
            var hashBytes = Convert.FromBase64String(base64Hash);

            // Get salt
            var salt = new byte[SaltSize];
            Array.Copy(hashBytes, 0, salt, 0, SaltSize);

            // Create hash with given salt
            var pbkdf2 = new Rfc2898DeriveBytes(new NetworkCredential(string.Empty, password).Password, salt, iterations);
            byte[] hash = pbkdf2.GetBytes(HashSize);

            // Get result
            for (var i = 0; i < HashSize; i++)
            {
                if (hashBytes[i + SaltSize] != hash[i])
                {
                    return false;
                }
            }
            return true;
        }
    }

    [Serializable]
    public class UserCredential
    {
        public string Username { get; set; }

        // encrypted password
        public string Password { get; set; }

        // ad group
        public string ADGroup { get; set; }

        // ad domain
        public string ADDomain { get; set; }

        // created date
        public DateTime CreateDate { get; set; }

        // last login date - used for password purge
        public DateTime LastLoginDate { get; set; }

        //use to lookup other user from same domain/group.
        public string LookupUserName { get; set; }

        public UserCredential()
        {
            this.CreateDate = DateTime.Now;
        }
    }
}
