/*
 * Groups one dispense event with its supply, supply position, user, patient and related records,
 * and computes and records waste against that event. GetAvailableWasteQty, InsertWasteEvent and
 * the two update methods all read the current Event, so it must be set before they are called.
 * InsertWasteEvent builds a new event linked back to Event and stores it through MedServerData.
 * The logged-in user on BRILEVIONode.Instance is the acting user for new waste events and schedule
 * updates.
 */
using System;
using BRILEVIO.Data.DataLayer;
using BRILEVIO.Log;
namespace BRILEVIO.Data.Model
{
    public class Usage
    {
        #region Public Properties

        public SupplyPosition SupplyPo
        { get; set; }
        public User User
        { get; set; }

        public Supply Supply
        {
            get; set;
        }
        public Event Event
        {
            get; set;
        }

        public Physician Physician
        {
            get; set;
        }

        public Location Location
        {
            get; set;
        }

        public Visit Visit
        {
            get; set;
        }
        public Patient Patient
        {
            get; set;
        }

        #endregion Public Properties

        #region Constructor
        /// <summary>
        /// Every association starts null, and callers set the ones each method reads.
        /// </summary>
        public Usage()
        {
            SupplyPo = null;
            Supply = null;
            User = null;
            Event = null;
            Physician = null;
            Location = null;
            Visit = null;
            Patient = null;
        }

        #endregion Constructor


        #region Public Methods

        /// <summary>
        /// The result is the negated dispensed amount minus the total already linked to this event,
        /// or 0 when no Event is set.
        /// </summary>
        public decimal GetAvailableWasteQty()
        {
            
            if (Event == null)
                return 0;

            MedServerData medServerData = new MedServerData();
            decimal quantity = medServerData.GetTotalLinkedQty(Event.EventKey);
            if (Event.DiscrepancyFlag.HasValue)
                if (Event.DiscrepancyFlag.Value == 'Y')
                {
                    //24.0.0.26 checking for null
                    if (Event.UserDispenseCount.HasValue && Event.SystemDispenseCount.HasValue)
                    {
                        // A flagged discrepancy where the user counted more than the system uses
                        // the user's count instead of the event quantity: UserDispenseCount 4,
                        // SystemDispenseCount 3 and linked total 1 give -4 - 1 = -5.
                        if (Event.UserDispenseCount > Event.SystemDispenseCount)
                        {
                            int factor = -1;
                            return factor * Event.UserDispenseCount.Value - quantity;
                        }
                    }
                }
            // For example, Quantity 3 and linked total 1 give -3 - 1 = -4.
            return Decimal.MinusOne * Event.Quantity.Value - quantity;
        }

        public bool InsertWasteEvent(decimal wasteQty, decimal actualQtyentered,WasteReason reason, User witness)
        {
            Event event1 = new Event();
            // Waste from a taken dose or from a dispense on a closed visit is marked Wasted, and
            // any other source status gives WastePatientSpecific.
            if (Event.EventStatus == EventStatus.Taken || Event.EventStatus == EventStatus.DispenseClosedVisit)
                event1.EventStatus = EventStatus.Wasted;
            else
                event1.EventStatus = EventStatus.WastePatientSpecific;

            decimal defaultConversionSize = 1;
            if (!string.IsNullOrEmpty(Supply.Size))
            {
                try
                {
                    defaultConversionSize = Convert.ToDecimal(Supply.Size);
                }
                catch
                {
                    defaultConversionSize = 1;
                }
            }
            event1.DispenseGroup = Event.DispenseGroup;
            event1.SupplyPositionKey = SupplyPo.SupplyPositionKey;
            event1.SupplyKey = Supply.SupplyKey;
            event1.VisitKey = Event.VisitKey;
            // LinkKey points the waste record back to the event being wasted, and the surrounding
            // keys are copied from it so the waste keeps the same visit, order and schedule.
            event1.LinkKey = Event.EventKey;
            event1.GiveScheduleKey = Event.GiveScheduleKey;
            event1.MedicationOrderKey = Event.MedicationOrderKey;
            event1.PhysicianKey = Event.PhysicianKey;            

            // Reason and witness are optional, and when null their keys stay unset on the new
            // event.
            if (reason != null)
                event1.ReasonKey = reason.Key;
            event1.Quantity = wasteQty;

            if (witness != null)
                event1.WitnessUserKey = witness.UserKey;

            event1.UserKey = BRILEVIO.Data.Model.BRILEVIONode.Instance.LoggedInUser.UserKey;
            event1.ApplicationKey = BRILEVIO.Data.Model.BRILEVIONode.Instance.ApplicationKey;                       

            event1.UnUsedAmount = actualQtyentered;            

            //26.0.0.3 updating unused units
            event1.UnusedUnits = Supply.SizeUnits;

            event1.LotKey = Event.LotKey;
            event1.EventDate = DateTime.Now;
            try
            {
                // When the department's zone name differs from the machine's standard zone name,
                // the date is converted to the department's zone, and if the lookup or conversion
                // throws, the error is logged and local time is kept.
                if (Facility.Instance.GetCurrentDepartment(false).TZName != TimeZone.CurrentTimeZone.StandardName)
                {
                    TimeZoneInfo curTimeZone = TimeZoneInfo.FindSystemTimeZoneById(Facility.Instance.GetCurrentDepartment(false).TZName);
                    event1.EventDate = TimeZoneInfo.ConvertTime(DateTime.Now, curTimeZone);
                }
            }
            catch (Exception ex)
            {
                Logging.Fatal(ex);
            }
            MedServerData medServerData = new MedServerData();

            return medServerData.InsertEvent(event1);
           

        }

        /// <summary>
        /// Returns false without calling the data layer when there is no logged-in user, no Event
        /// or no give schedule key.
        /// </summary>
        public bool UnDismissOrder()
        {
            if ((Model.BRILEVIONode.Instance.LoggedInUser == null))
                return false;

            if ((this.Event == null))
                return false;

            if (!this.Event.GiveScheduleKey.HasValue)
                return false;

            MedServerData medServerData = new MedServerData();
            return medServerData.UpdateGiveSchedule(this.Event.GiveScheduleKey.Value, Model.BRILEVIONode.Instance.LoggedInUser.UserKey, " ");
        }

        /// <summary>
        /// Returns false when no Event is set, and otherwise returns the data layer's result for
        /// this event key and newValue.
        /// </summary>
        public bool UpdateOutStandingWaste(string newValue)
        {
            if (Event == null)
                return false;
            MedServerData medServerData = new MedServerData();
            return medServerData.UpdateOutStandingWaste(Event.EventKey, newValue);
        }


        #endregion Public Methods
    }
}
