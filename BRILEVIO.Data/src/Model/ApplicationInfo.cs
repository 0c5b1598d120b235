/*
 * Holds an application's key, node, version, login and supply details as settable properties.
 */
using System;
using BRILEVIO.Data.Collections;

namespace BRILEVIO.Data.Model
{
  public class ApplicationInfo
  {
    public int ApplicationKey { get; set; }
    public int NodeKey { get; set; }
    public int AppTypeKey { get; set; }
    public string VersionNumber { get; set; }
    public string ApplicationName { get; set; }
    public DateTime? LastLoginDate { get; set; }
    /// <summary>
    /// Empty when no login date is set. Otherwise it uses the default DateTime.ToString, so the
    /// text follows the current culture rather than any department DateFormat.
    /// </summary>
    public string FormattedLastLoginDate
    {
      get
      {
        if (!LastLoginDate.HasValue) return string.Empty;
        else return LastLoginDate.ToString();   
      }
    }
    public int? SessionId { get; set; }
    public string ApplicationStatus { get; set; }
    public Node AppNode { get; set; }
    public SupplyList SupplyList { get; set; }
    public string NodeName { get; set; }
    public string IPAddress { get; set; }
    public decimal QuantityOfSupply { get; set; }
    public int SupplyKeyOfSupply { get; set; }
  }
}
