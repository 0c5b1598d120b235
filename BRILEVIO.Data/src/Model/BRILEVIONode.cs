/*
 * Holds process-wide settings for this workstation in one eagerly built shared instance:
 * department, node and application keys, the logged-in user, the workstation type, and the
 * application version and path. The computer name and application path are read lazily and kept
 * after the first successful read. The remaining methods each create a fresh MedServerData and
 * hand one task to it. These tasks are checking pharmacy-check setup for a visit, updating the
 * action table and stored version, registering a node that is not preconfigured, and screening
 * free-text sentence input.
 */
using BRILEVIO.Data.DataLayer;
using BRILEVIO.Log;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace BRILEVIO.Data.Model
{
    public class BRILEVIONode
    {
        private string computerName = string.Empty;
        private User currentLoggedInUser;
        private string applicationPath = string.Empty;
        private int deptKey;

        /// <summary>
        /// Private, so Instance is the only way to reach the object; it starts as a nursing
        /// workstation with department 0 and an empty computer name.
        /// </summary>
        private BRILEVIONode()
        {
            computerName = string.Empty;
            AppTypeKey = (int)AppType.NursingWorkStation;
            deptKey = 0;
        }

        public static BRILEVIONode Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// Built when the type is first used; every caller of Instance shares this object and its
        /// settable properties.
        /// </summary>
        private static readonly BRILEVIONode instance = new BRILEVIONode();        

        public int DepartmentKey { 
            get {
                return deptKey;                   
            }
            set {
                deptKey = value;
            }
        }
        public int NodeKey { get; set; }
        public int ApplicationKey { get; set; }
        public User LoggedInUser { get; set; }
        public int AppTypeKey { get; set; }
        public string ApplicationVersion { get; set; }
        /// <summary>
        /// Read-only; the value comes from GetApplicationPath, which caches it after the first
        /// read.
        /// </summary>
        public string ApplicationPath
        {
            get => GetApplicationPath();
        }

        /// <summary>
        /// Get entry version
        /// </summary>
        public void GetFileVersionInfo()
        {
            // Reads the FileVersion of the entry assembly's file; when that is null or empty,
            // ApplicationVersion falls back to "9.0".
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            ApplicationVersion = FileVersionInfo.GetVersionInfo(entryAssembly.Location).FileVersion;
            if (string.IsNullOrEmpty(ApplicationVersion))
            {
                ApplicationVersion = "9.0";
            }
        }

        private string GetApplicationPath()
        {
            if (string.IsNullOrEmpty(applicationPath))
            {
                // The first read decides the path. Under a debugger it is fixed to C:\BRILEVIO, and
                // attaching a debugger later does not change the kept value.
                if (Debugger.IsAttached)
                {
                    applicationPath = @"C:\BRILEVIO";
                }
                else
                {
                    Assembly entryAssembly = Assembly.GetEntryAssembly();
                    // Directory part of the entry assembly's location: an executable at
                    // D:\App\Run.exe gives D:\App.
                    applicationPath = Path.GetDirectoryName(entryAssembly.Location);                    
                }                
            }
            return applicationPath;
        }

        public bool AutoConfigure
        {
            get
            {
                // True only for the administrative workstation type; the constructor's default
                // nursing type gives false.
                if (AppTypeKey == (int)AppType.AdministrativeWorkStation) return true;                    
                else return false;
            }
        }

        public bool IsPharmacyCheckConfigured(int visitKey)
        {
             MedServerData sdata = new MedServerData();
            // Any nonzero count from the data layer means the visit has pharmacy-check
            // configuration.
            return (sdata.GetPharmacyCheckAppCfgCount(visitKey) != 0);
        }

        public string ComputerName
        {
            get
            {
                // An empty cached name triggers a read of Environment.MachineName. A failed read
                // is logged and leaves the name empty, so the next get tries again. A non-empty
                // value set through the setter is returned as is.
                if (computerName == string.Empty)
                {
                    try
                    {
                        computerName = Environment.MachineName;
                        return computerName;
                    }
                    catch (Exception e)
                    {
                        Logging.Fatal(e);
                        computerName = string.Empty;
                        return computerName;
                    }
                }
                else
                    return computerName;
            }
            set
            {
                computerName = value;
            }
        }

        //Does check and add, and updates applicationversion.
        public void UpdateSWSActionTable(string version)
        {
            // A null or empty version does nothing; otherwise the action-table check runs before
            // the stored application version is updated.
            if (string.IsNullOrEmpty(version))
                return;

            MedServerData md = new MedServerData();
            md.CheckAndUpdateSWSActionTable(version);
            md.UpdateApplicationVersion(version);
        }

        public bool NonPreconfigSetup()
        {
            int nodeKey = 0;
            int userKey = 0;
            string location = string.Empty;

            MedServerData md = new MedServerData();
            // When the lookup finds nothing, the key, location and user key it returned are passed
            // to the add call. The method returns true when the entry was found or added, and
            // false only when the add fails.
            if (!md.FindNonPreDefinedBRILEVIO(out nodeKey, out location, out userKey))
            {
                if (!md.AddNonPreDefinedBRILEVIO(nodeKey, location, userKey))
                {
                    return false;
                }
            }

            return true;
        }

        public bool ValidateSentenceField(string input)
        {
            try
            {
                MedServerData md = new MedServerData();
                // Null input skips the check and counts as valid; any exception from creating the
                // data object or running the check makes the result false.
                if (input != null)
                {
                    if (!md.IsSafeSentenceEntry(input))
                        return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

    }
}
