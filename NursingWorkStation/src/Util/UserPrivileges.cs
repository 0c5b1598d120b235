/*
 * User privileges numbered 0 to 13, each carrying a Description attribute with readable text for
 * the privilege.
 */
using System.ComponentModel;

namespace NursingWorkStation.Util
{
    /// <summary>
    /// Each member has an explicit, consecutive number, so reordering the list does not change any
    /// value. The Description text can be read at run time through reflection or TypeDescriptor,
    /// for example "Run Dispense" for Dispense, which is 6.
    /// </summary>
    public enum UserPrivileges
    {
        [Description("Administer Settings")]
        AdminElite = 0,
        [Description("Create Manual Patient Orders")]
        ManualOrderCreation = 1,
        [Description("Save/Override Scan IDs")]
        SaveOverride = 2,
        [Description("Administer Users")]
        Users = 3,
        [Description("Create/Update Labels")]
        Labels = 4,
        [Description("Create/Update Sort Groups")]
        SortGroups = 5,
        [Description("Run Dispense")]
        Dispense = 6,
        [Description("Run Reports")]
        Reports = 7,
        [Description("Check Trays")]
        CheckTray = 8,
        [Description("Update Tray Medications")]
        UpdateTrayMed = 9,
        [Description("Administer Medication data")]
        AddMedication = 10,
        [Description("Create Repack Batches")]
        CreateRepackBatch = 11,
        [Description("Refill Medications")]
        RefillMedication = 12,
        [Description("Administer Site Configuration")]
        SiteConfig = 13
    }
}
