/*
 * Holds one department's settings and fetches its patients, discrepancies, users and DT lists
 * through MedServerData. Most getters cache their result in a private field and return it until
 * the caller asks for the latest list. Other queries go to MedServerData on every call. Some calls
 * swallow errors and return a cached, empty or zero value instead of throwing.
 */
using System;
using System.Globalization;
using System.Data.OracleClient;
using Encryption;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.DataLayer;
using BRILEVIO.Log;

namespace BRILEVIO.Data.Model
{
  public class Department
  {
    /// <summary>
    /// The key and name are fixed at construction; the other fields are caches that stay null until
    /// first fetched.
    /// </summary>
    private readonly int departmentKey;
    private readonly string departmentName;
    
    private PatientList activePatients;
    private DiscrepancyList activeDiscrepancies;
    private UserDetailList departmentUsers;
    private PatientUsageList usageList;
    /// <summary>
    /// GetMedOrderDTs and GetDepartmentDTs share this one cache. Whichever runs first fills it, and
    /// the other then returns that same list unless refreshList is true.
    /// </summary>
    private ApplicationList activeDTSupplies;

    /// <summary>
    /// These defaults apply until a caller overwrites them: 72 usage hours, the "MM/dd/yyyy" date
    /// format and queuing disabled. BRILEVIOWasteEnabled starts empty, so wasting counts as
    /// disabled. Properties not assigned here, such as DTTimeout and the lock-out settings, keep 0
    /// or null.
    /// </summary>
    public Department(int departmentKey, string departmentName)
    {
      this.departmentKey = departmentKey;
      this.departmentName = departmentName;
      activeDiscrepancies = null;
      activePatients = null;
      RequireReason = false;
      UsageHrs = 72;
      DropLeadingDigits = 0;
      DropTrailingDigits = 0;
      DateFormat = "MM/dd/yyyy";
      MedOrderDisplayHrs = 0;
      QueuePurgeHrs = 0;
      MyPatientPurgeHrs = 0;
      PharmacyCheckPrefix = string.Empty;
      TZName = string.Empty;
      DisableQueuing = true;
      BRILEVIOWasteEnabled = string.Empty;
      OutStandingWasteWarningHrs = 0;
      TrackOutStandingWaste = string.Empty;
    }

    public bool RequireReason { get; set; }
    /// <summary>
    /// The constructor assigns the same defaults again, so these initializers and the constructor
    /// must agree.
    /// </summary>
    public string TrackOutStandingWaste { get; set; } = string.Empty;
    public int OutStandingWasteWarningHrs { get; set; } = 0;

    public int DTTimeout { get; set; }
    public int UsageHrs { get; set; }
    public int DropLeadingDigits { get; set; }
    public int DropTrailingDigits { get; set; }
    public string DateFormat { get; set; }
    public int MedOrderDisplayHrs { get; set; }
    public int QueuePurgeHrs { get; set; }
    public int MyPatientPurgeHrs { get; set; }
    public string PharmacyCheckPrefix { get; set; }
    public string TZName { get; set; }
    public bool DisableQueuing { get; set; }
    public int LockOutHrs { get; set; }
    public int LockOutResetDays { get; set; }
    public string LockOutNarc { get; set; }
    public int CountRemainingTimeOut { get; set; }
    public string HideFromFindInDept { get; set; }
    public string HideFromFindOtherFac { get; set; }
    public string LockOutOverride { get; set; }
    public string LockOutMedOrder { get; set; }
    public int BRILEVIOTimeOut { get; set; }

    public string BRILEVIOWasteEnabled { get; set; }
    public string Language { get; set; }
    public string PRNOrderStopDate { get; set; } = string.Empty;
    public string ScheduledOrderStopDate { get; set; } = string.Empty;

    /// <summary>
    /// Reads ScheduledOrderStopDate as hours and returns seconds; for example, "1.5" becomes 1.5 ×
    /// 3600 = 5400. Blank or unparsable text gives 0. The cast drops fractions, so "0.0001" becomes
    /// 0.36 and then 0. Values above about 596523 hours exceed int.MaxValue, and the decimal-to-int
    /// cast then throws OverflowException.
    /// </summary>
    public int GetScheduledOrderStopDateInSeconds()
    {
      if (string.IsNullOrWhiteSpace(ScheduledOrderStopDate))
      {
        return 0;
      }
      decimal seconds = 0;
      if (decimal.TryParse(ScheduledOrderStopDate, NumberStyles.Number, CultureInfo.InvariantCulture, out seconds))
      {
        seconds = seconds * 3600;
      }
      return (int)seconds;
    }

    /// <summary>
    /// Same conversion as GetScheduledOrderStopDateInSeconds, applied to PRNOrderStopDate: "2"
    /// gives 7200, and "-2" is accepted by NumberStyles.Number and gives -7200.
    /// </summary>
    public int GetPRNOrderStopDateInSeconds()
    {
      if (string.IsNullOrWhiteSpace(PRNOrderStopDate))
      {
        return 0;
      }
      decimal seconds = 0;
      if (decimal.TryParse(PRNOrderStopDate, NumberStyles.Number, CultureInfo.InvariantCulture, out seconds))
      {
        seconds = seconds * 3600;
      }
      return (int)seconds;
    }

    /// <summary>
    /// Wasting is enabled only when the setting is exactly "Y"; "y", "N" or empty all disable it.
    /// </summary>
    public bool BRILEVIODisableWasting
    {
      get
      {
        if (BRILEVIOWasteEnabled == "Y")
          return false;
        return true;
      }
    }

    public int Key
    {
      get { return departmentKey; }
    }

    public string Name
    {
      get { return departmentName; }
    }

    /// <summary>
    /// The single | evaluates both operands, which gives the same result as || for these booleans.
    /// A fresh MedServerData is created only when the cache is empty or a refresh is requested.
    /// </summary>
    public PatientList GetActivePatients(bool getLatestList = false)
    {
      if (activePatients == null | getLatestList)
      {
        var servData = new MedServerData();
        activePatients = servData.GetAllActivePatients(departmentKey);
        return activePatients;
      }

      return activePatients;
    }

    /// <summary>
    /// hours is used only when the list is fetched. On a cache hit, the list built for the earlier
    /// hours value is returned, whatever hours is passed now.
    /// </summary>
    public DiscrepancyList GetActiveDiscrepancies(int hours,
                                                  bool getLatestList = false)
    {
      if (activeDiscrepancies == null | getLatestList)
      {
        var servData = new MedServerData();
        activeDiscrepancies = servData.GetDepartmentDiscrepancies(departmentKey,
                                                                  hours);
        return activeDiscrepancies;
      }

      return activeDiscrepancies;
    }

    /// <summary>
    /// Not cached: each call queries the date range again.
    /// </summary>
    public DiscrepancyList GetDiscrepancies(DateTime startDate, DateTime endDate)
    {
      var servData = new MedServerData();
      return servData.GetDepartmentDiscrepanciesForDateRange(departmentKey,
                                                             startDate,
                                                             endDate);
    }

    /// <summary>
    /// The department key is not passed to the query, only the dates and usage type. Each call
    /// queries again and overwrites usageList.
    /// </summary>
    public PatientUsageList GetUsage(DateTime startdate, DateTime enddate, string usageType)
    {
      var servData = new MedServerData();
      usageList = servData.GetPatientUsage(startdate, enddate, usageType);
      return usageList;
    }

    /// <summary>
    /// If the fetch throws, the exception is swallowed and the previous cached list is returned. On
    /// the first call that list is null.
    /// </summary>
    public UserDetailList GetDepartmentUsers(bool getLatest = false)
    {
      if (departmentUsers == null || getLatest)
      {
        try
        {
          var servData = new MedServerData();
          departmentUsers = servData.GetDepartmentUsers(departmentKey);
          return departmentUsers;
        }
        catch
        {
          return departmentUsers;
        }
      }
      return departmentUsers;
    }

    /// <summary>
    /// On failure the error message is logged and an empty ApplicationList is returned, so callers
    /// cannot tell an error from having no matches.
    /// </summary>
    public ApplicationList DTsWithSupply(int supplyKey)
    {
      var DTs = new ApplicationList();
      try
      {
        var servData = new MedServerData();
        DTs = servData.DTsWithSupply(supplyKey);
      }
      catch (Exception ex)
      {
        Logging.Error(ex.Message);
      }
      return DTs;
    }

    /// <summary>
    /// visitKey affects only a real fetch; a cached list from an earlier call or from
    /// GetDepartmentDTs is returned unchanged.
    /// </summary>
    public ApplicationList GetMedOrderDTs(bool refreshList = false, int visitKey = 0)
    {
      if (activeDTSupplies != null && !refreshList) return activeDTSupplies;

      var servData = new MedServerData();
      activeDTSupplies = servData.GetMedOrderDTs(visitKey);

      return activeDTSupplies;
    }

    public ApplicationList GetDepartmentDTs(bool refreshList = false, int visitKey = 0)
    {
      if (activeDTSupplies != null && !refreshList) return activeDTSupplies;

      var servData = new MedServerData();
      activeDTSupplies = servData.GetDepartmentDTs(visitKey);

      return activeDTSupplies;
    }

    /// <summary>
    /// Any exception yields 0, which looks the same as a real count of zero.
    /// </summary>
    public int ProfileDTCount()
    {
      try
      {
        var servData = new MedServerData();
        return servData.GetProfileDTCount();
      }
      catch
      {
        return 0;
      }
    }
  }
}
