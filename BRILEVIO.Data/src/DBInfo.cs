/*
 * Holds database connection details as static members. ConnectionString is built once, when the
 * type is first used, from the Facility.Instance protocol, host, port and SID plus a decrypted
 * password, and is kept as a SecureString.
 */
using System.Net;
using System.Security;
using Encryption;
using BRILEVIO.Data.Model;

namespace BRILEVIO.Data
{
  public static class DBInfo
  {
    public const string DefaultUsername = "awsuser";

    /// <summary>
    /// Static initializers run in textual order, so crypt must stay declared above
    /// ConnectionString. If it were moved below, it would still be null when the connection string
    /// is built.
    /// </summary>
    private static readonly Crypto crypt =
      new Crypto(Crypto.CryptoTypes.encTypeRijndael);

    public static string DBName = string.Empty;
    public static SecureString ConnectionString =
      new NetworkCredential("", "Data Source=(DESCRIPTION = (ADDRESS_LIST = (ADDRESS = (PROTOCOL = " +
        Facility.Instance.ConnectionProtocol + ")(HOST = " + Facility.Instance.DBServer + ")" +
        "(PORT = " + Facility.Instance.DBPort + ")))(CONNECT_DATA =(SID = " +
        Facility.Instance.Database_SID + ")));User Id=awsuser;Password=" +
        crypt.Decrypt("ENCRYPTED_DB_PASSWORD_PLACEHOLDER")).SecurePassword;

    public const string TracName = "trac";
    public const string TractstName = "tractst";

    /// <summary>
    /// Returns the SID from Facility.Instance, not the DBName field.
    /// </summary>
    public static string GetDBName()
    {
      return Facility.Instance.Database_SID;
    }
  }
}
