using System;
using BRILEVIO.Data.DataLayer;

namespace BRILEVIO.Data.Model
{
    /// <summary>
    /// One EVENT row: a cabinet transaction such as a dispense, waste or return. Columns that can
    /// be null in the database are nullable here.
    /// </summary>
    public class Event
    {
        public int EventKey { get; set; }
        public int? SupplyPositionKey { get; set; }
        public int? SupplyKey { get; set; }
        public int? VisitKey { get; set; }
        public int? ProcedureKey { get; set; }
        public int? MedicationOrderKey { get; set; }
        public int? ReasonKey { get; set; }
        public int? UserKey { get; set; }
        public int? PhysicianKey { get; set; }
        public int? WitnessUserKey { get; set; }
        public DateTime EventDate { get; set; }
        public string EventDateString { get; set; }
        public decimal? Quantity { get; set; }
        public EventStatus EventStatus { get; set; }
        public int? LinkKey { get; set; }
        public int? LotKey { get; set; }
        public decimal? UnUsedAmount { get; set; }
        public string UnusedUnits { get; set; }
        public decimal? UserCountRemaining { get; set; }
        public decimal? SystemCountRemaining { get; set; }
        public char? DiscrepancyFlag { get; set; }
        public int? UserDispenseCount { get; set; }
        public int? SystemDispenseCount { get; set; }
        public int? ApplicationKey { get; set; }
        public int? AutoResolvedEventKey { get; set; }
        public int? LocationKey { get; set; }
        public int? WithdrawAppKey { get; set; }
        public int? FormKey { get; set; }
        public int? GiveScheduleKey { get; set; }
        public int? DispenseGroup { get; set; }
        public int? DispenseVerified { get; set; }
        public string SessionID { get; set; }
        public int? OriginalSupplyKey { get; set; }
        public string OutStandingWaste { get; set; }
        public string Site { get; set; }
        public string Route { get; set; }

        /// <summary>
        /// Null until GetLotInfo has loaded it.
        /// </summary>
        public Lot LotInfo { get; set; }

        /// <summary>
        /// Loads the lot of this event's pocket into LotInfo. Without a supply position or lot key
        /// nothing is loaded and LotInfo keeps its value.
        /// </summary>
        public Lot GetLotInfo()
        {
            if (SupplyPositionKey.HasValue && LotKey.HasValue)
            {
                MedServerData medServerData = new MedServerData();
                LotInfo = medServerData.GetLotInfo(SupplyPositionKey.Value, LotKey.Value);
            }
            return LotInfo;
        }
    }
}
