/*
 * Validates a user through ADLogic.ADLogicController and writes the outcome to the log. It can
 * also ask the controller to purge offline accounts.
 */
using System.Security;

namespace BRILEVIO.Data.Model
{
  /// <summary>
  /// Interacts with AD server
  /// </summary>
  public class ADServer
  {
    public bool IsUserValid(string ipAddress,string groupName, string userName, SecureString password, string lookupId,
                            string adDomainName)
    {
      int adresult = 0;
      if (string.IsNullOrWhiteSpace(adDomainName))
      {
        adresult = ADLogic.ADLogicController.DoesUserExist(ipAddress, groupName, userName, password, lookupId);
      }
      else
      {
        string domainUserName = adDomainName + "\\" + userName;
        adresult = ADLogic.ADLogicController.DoesUserExist(ipAddress, groupName, domainUserName, password, lookupId);
      }

      // Only results 7 and 9 count as valid; every other code returns false.
      if (adresult == (int)ADResult.ADValidInGroup ||
          adresult == (int)ADResult.ADValidOffline)
      {
        Log.Logging.Info("Valid user");
        return true;
      }
      else
      {
        Log.Logging.Info("Invalid user");
        return false;
      }
    }


    public void PurgeOfflineData(int daysSinceLastLogin)
    {
      ADLogic.ADLogicController.PurgeOfflineAccounts(daysSinceLastLogin);
    }

    /// <summary>
    /// Only the two accepted result codes are named here.
    /// </summary>
    private enum ADResult
    {
      ADValidInGroup      = 7,
      ADValidOffline      = 9,
    }
  }
}
