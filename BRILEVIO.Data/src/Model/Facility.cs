using System;
using System.Collections.Generic;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.DataLayer;

namespace BRILEVIO.Data.Model
{
    /// <summary>
    /// Process-wide singleton holding the database settings (set by the application from its
    /// configuration), the facility row (loaded by SetApplicationParameters), this node's cached
    /// keys and the current department. The Get methods load from the database on first use and
    /// keep the result until a refresh is asked for or RefreshAttributes is called.
    /// </summary>
    public class Facility
    {
        private static readonly Facility instance = new Facility();

        private Department currentDepartment;
        private MultiFacility multiFacility;
        private List<CDC> customerDefinedClasses;
        private List<WasteReason> wasteReasons;

        private Facility()
        {
        }

        public static Facility Instance
        {
            get
            {
                return instance;
            }
        }

        // Database and workstation settings, set by the application before DBInfo is first used.
        public string ConnectionProtocol { get; set; }
        public string DBServer { get; set; }
        public string DBPort { get; set; }
        public string Database_SID { get; set; }
        public string DefaultCulture { get; set; }
        public bool KioskMode { get; set; }
        /// <summary>
        /// Hours of discrepancies shown.
        /// </summary>
        public int Discrepancies { get; set; }
        public int PreviousAccessDays { get; set; }

        // Screen state shared between views.
        public int SelectedDepartmentKey { get; set; }
        public DateTime ReportStartDate { get; set; }
        public DateTime ReportEndDate { get; set; }

        // The facility row, loaded by MedServerData.PopulateFacilityData.
        public int Key { get; set; }
        /// <summary>
        /// Hours before a give time that it becomes due.
        /// </summary>
        public double DueWindow { get; set; }
        /// <summary>
        /// Hours after a give time that it can still be given.
        /// </summary>
        public double LateWindow { get; set; }
        public string AutomatedPharmacyCheck { get; set; }
        public decimal PharmacyCheckExpiration { get; set; }
        public string BRILEVIOPreconfig { get; set; }
        public string BRILEVIOUserBased { get; set; }
        public int BRILEVIOQueuePurgeHrs { get; set; }
        public string BRILEVIOQueueEnabled { get; set; }
        public int BRILEVIOTimeOut { get; set; }
        public string BRILEVIOWasteEnabled { get; set; }
        public int NumLoginTries { get; set; }
        public string NewPasswordVersion { get; set; }

        // Node keys cached by MedServerData.GetNode, one set per configuration mode.
        public int nodeNodeKeyPreConfigured { get; set; }
        public string nodeNodeNamePreConfigured { get; set; }
        public int nodeDepartmentKeyPreConfigured { get; set; }
        public int nodeApplicationKeyPreConfigured { get; set; }
        public int nodeNodeKeySharedConfig { get; set; }
        public string nodeNodeNameSharedConfig { get; set; }
        public int nodeDepartmentKeySharedConfig { get; set; }
        public int nodeApplicationKeySharedConfig { get; set; }

        /// <summary>
        /// Each workstation is preconfigured as a node of one department.
        /// </summary>
        public bool IsBRILEVIOPreConfigured
        {
            get { return BRILEVIOPreconfig == "Y"; }
        }

        /// <summary>
        /// Users choose among their own departments at login.
        /// </summary>
        public bool IsBRILEVIOUserBased
        {
            get { return BRILEVIOUserBased == "Y"; }
        }

        public bool BRILEVIODisableQueuing
        {
            get { return BRILEVIOQueueEnabled != "Y"; }
        }

        public bool BRILEVIODisableWasting
        {
            get { return BRILEVIOWasteEnabled != "Y"; }
        }

        public bool AutomatedPharmacyCheckTurnedOn
        {
            get { return AutomatedPharmacyCheck == "Y"; }
        }

        /// <summary>
        /// Read from the facility table on every use; 3 when it can't be read.
        /// </summary>
        public int GetNumLoginTries
        {
            get
            {
                MedServerData medServerData = new MedServerData();
                return medServerData.GetLoginTries();
            }
        }

        /// <summary>
        /// Snapshots the database name and loads the facility row.
        /// </summary>
        public void SetApplicationParameters()
        {
            DBInfo.DBName = Database_SID;
            MedServerData medServerData = new MedServerData();
            medServerData.PopulateFacilityData();
        }

        /// <summary>
        /// Drops the cached department, multi-facility settings, customer defined classes and waste
        /// reasons, so each is read again on its next use.
        /// </summary>
        public void RefreshAttributes()
        {
            currentDepartment = null;
            multiFacility = null;
            customerDefinedClasses = null;
            wasteReasons = null;
        }

        /// <summary>
        /// The department chosen at login, or else this node's department, with its time zone.
        /// Null when the department can't be read; a null result is not cached.
        /// </summary>
        public Department GetCurrentDepartment(bool refresh = false)
        {
            if (currentDepartment == null || refresh)
            {
                // Creating the data object resolves this node's keys first.
                MedServerData medServerData = new MedServerData();
                int departmentKey = SelectedDepartmentKey > 0 ? SelectedDepartmentKey : BRILEVIONode.Instance.DepartmentKey;
                currentDepartment = medServerData.GetDepartment(departmentKey);
                if (currentDepartment != null)
                    currentDepartment.TZName = medServerData.GetDepartmentTimeZone(departmentKey);
            }
            return currentDepartment;
        }

        /// <summary>
        /// The multi-facility (login, Active Directory and password) settings of the current
        /// department's facility. Null when there is no department or it belongs to no facility.
        /// </summary>
        public MultiFacility GetMultiFacility(bool refresh = false)
        {
            if (multiFacility == null || refresh)
            {
                Department department = GetCurrentDepartment(false);
                if (department == null)
                    return null;
                MedServerData medServerData = new MedServerData();
                multiFacility = medServerData.GetMultiFacility(department.Key);
            }
            return multiFacility;
        }

        /// <summary>
        /// "Y" in the facility row selects the new (9.x) password version.
        /// </summary>
        public SystemNewPasswordVersion GetNewPasswordVersion()
        {
            if (NewPasswordVersion == "Y")
                return SystemNewPasswordVersion.Version9;
            return SystemNewPasswordVersion.Version8;
        }

        public List<CDC> GetCustomerDefinedClasses(bool refresh)
        {
            if (customerDefinedClasses == null || refresh)
            {
                MedServerData medServerData = new MedServerData();
                customerDefinedClasses = medServerData.GetCDCList();
            }
            return customerDefinedClasses;
        }

        public List<WasteReason> GetWasteReasons(bool refresh)
        {
            if (wasteReasons == null || refresh)
            {
                MedServerData medServerData = new MedServerData();
                wasteReasons = medServerData.GetWasteReasons();
            }
            return wasteReasons;
        }

        /// <summary>
        /// The departments the user is assigned to and not expired from; read on every call.
        /// </summary>
        public DepartmentList GetUserDepartments(int userKey)
        {
            MedServerData medServerData = new MedServerData();
            return medServerData.GetUserDepartments(userKey);
        }
    }
}
