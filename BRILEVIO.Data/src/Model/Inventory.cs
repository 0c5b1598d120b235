using System;
using BRILEVIO.Data.DataLayer;
using BRILEVIO.Data.DataLayer.DataSets;

namespace BRILEVIO.Data.Model
{
    /// <summary>
    /// Report data on the current department's inventory.
    /// </summary>
    public class Inventory
    {
        /// <summary>
        /// The department's active pockets.
        /// </summary>
        public InvSummary.InventorySummaryDataTable GetInventorySummary()
        {
            MedServerData medServerData = new MedServerData();
            return medServerData.GetInvSummaryForDepartment();
        }

        /// <summary>
        /// The department's active pockets below their minimum quantity.
        /// </summary>
        public BelowMinDS.BelowMinDataTable GetBelowMinSummary()
        {
            MedServerData medServerData = new MedServerData();
            return medServerData.GetBelowMinInventoryForDepartment();
        }

        /// <summary>
        /// Dispense verifications (scanner or user) in the department between the two dates.
        /// </summary>
        public ScannerVerify.ScannerVerifyDataTable GetVerificationSummary(DateTime startDate, DateTime endDate)
        {
            MedServerData medServerData = new MedServerData();
            return medServerData.GetScannerVerifyForDepartment(startDate, endDate);
        }
    }
}
