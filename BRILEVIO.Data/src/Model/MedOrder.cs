using System;
using System.Collections.Generic;
using BRILEVIO.Data.DataLayer;

namespace BRILEVIO.Data.Model
{
    /// <summary>
    /// One MEDORDER row with its supplies and, for scheduled orders, its give schedules. Dates the
    /// database leaves null stay DateTime.MinValue.
    /// </summary>
    public class MedOrder
    {
        public int MedicationOrderKey { get; set; }
        public int VisitKey { get; set; }
        public int OrderingPhysicianKey { get; set; }
        public MedOrderStatus Status { get; set; }
        public string PlacerOrderNumber { get; set; }
        public int RouteKey { get; set; }
        public string Frequency { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime StopDate { get; set; }
        public string OrderComments { get; set; }
        public string PharmacyChecked { get; set; }
        public bool IsPRN { get; set; }
        public DateTime ReceiveDate { get; set; }
        public DateTime PlaceDate { get; set; }
        public string SpecialInstructions { get; set; }
        public bool IsIV { get; set; }
        public int MinPRNInterval { get; set; }
        public string IVRate { get; set; }
        public bool IsOneTimeOrder { get; set; }
        public MedOrderChangeFlag ChangeFlag { get; set; }
        public MedOrderType OrderType { get; set; }
        public string Dose { get; set; }
        public string DoseUnits { get; set; }
        public int GroupKey { get; set; }

        public List<MedOrderSupply> OrderSupplies { get; set; }

        /// <summary>
        /// Null unless the order is scheduled and its schedules were loaded.
        /// </summary>
        public List<GiveSchedule> GiveSchedules { get; set; }

        /// <summary>
        /// Scheduled orders (in progress or on hold) are the ones that have give schedules.
        /// </summary>
        public bool IsScheduled
        {
            get { return Status == MedOrderStatus.InProgressScheduled || Status == MedOrderStatus.OnHoldScheduled; }
        }

        /// <summary>
        /// True once the stop date plus the current department's PRN or scheduled order stop
        /// allowance has passed. An order without a stop date never is.
        /// </summary>
        public bool IsPastStopDate()
        {
            if (StopDate == DateTime.MinValue)
                return false;

            int allowanceInSeconds = 0;
            Department department = Facility.Instance.GetCurrentDepartment(false);
            if (department != null)
                allowanceInSeconds = IsPRN ? department.GetPRNOrderStopDateInSeconds() : department.GetScheduledOrderStopDateInSeconds();

            return DateTime.Now > StopDate.AddSeconds(allowanceInSeconds);
        }

        /// <summary>
        /// Clears the order's new/changed flag in the database.
        /// </summary>
        public bool AckChangeNewStatus()
        {
            MedServerData medServerData = new MedServerData();
            return medServerData.AckMedOrderChangeNewStatus(MedicationOrderKey);
        }
    }
}
