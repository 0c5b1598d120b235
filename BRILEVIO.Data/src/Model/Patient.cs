/*
 * Represents one patient and the visit in use, with name and ID properties that read back as empty
 * strings instead of null. The Get methods load usage and medication-order data for ActiveVisitKey
 * through a fresh MedServerData and cache each result in its own field; later calls return the
 * cached list until forceRefresh is true. Windows for linked-event takens and for all usage come
 * from the current department's UsageHrs, so those two return null when Facility has no current
 * department. Medication orders are loaded with their supplies, last dispense dates and, for
 * scheduled orders, give schedules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRILEVIO.Data.DataLayer;
using BRILEVIO.Data.Model;
using BRILEVIO.Data;
using BRILEVIO.Data.Collections;

namespace BRILEVIO.Data.Model
{    public class Patient
    {
        /// <summary>
        /// Internal fields let code in this assembly fill the patient directly; the public name and
        /// ID properties map null in these fields to empty strings.
        /// </summary>
        internal string nameLast;
        internal string idNumber;
        internal string medicalRecordNumber;        
        internal string namePrefix;
        internal string nameFirst;
        internal string nameMiddle;
        internal string nameSuffix;
        internal string gender;
        internal string allergies;

        /// <summary>
        /// ActiveVisitKey has no public setter and is set only through this internal field; every
        /// Get method queries by it.
        /// </summary>
        internal int activeVisitKey;        
        internal int patienKey;
        
        /// <summary>
        /// Each cache starts null and is filled on the first call to its Get method; after that,
        /// only forceRefresh makes that method reload.
        /// </summary>
        private PatientUsageList usageList;
        private PatientUsageList takensWithOutLinkedEvents;
        private PatientUsageList takensWithLinkedEvents;
        private List<MedOrder> allMedOrders;
        private List<MedOrder> dueMedOrders;        
        
        
        public Patient()
        {
            usageList = null;
            takensWithLinkedEvents = null;
            takensWithOutLinkedEvents = null;
            allMedOrders = null;
            dueMedOrders = null;
            ActiveVisitNumber = string.Empty;
            Bed = string.Empty;
            Room = string.Empty;
        }

        public string ActiveVisitNumber { get; set; }
        public int PatientKey { 
            get {
                return patienKey;
            }
            set {
                patienKey = value;
            }
        }
        public int ActiveVisitKey
        {
            get { return activeVisitKey; }
        }
        public VisitStatus VisitStatus { get; set; }
        public string Allergies { 
            get {
                if (allergies == null) return string.Empty;
                else return allergies;
            }
            set { 
                allergies = value;
            }
        }
        public string Gender { 
            get {
                if (gender == null) return string.Empty;
                else return gender;
            }
            set
            {
                gender = value;
            }
        }
        public string LastName { 
            get {
                if (nameLast == null) return string.Empty;
                else return nameLast;
            }
            set
            {
                nameLast = value;
            }
        }
        public string FirstName { 
            get {
                    if (nameFirst == null) return string.Empty;
                else return nameFirst;
            }
            set
            {
                nameFirst = value;
            }
        }
        public string MiddleName { 
            get {
                if (nameMiddle == null) return string.Empty;
                else return nameMiddle;
            }
            set
            {
                nameMiddle = value;
            }
        }
        public string Prefix {
            get
            {
                if (namePrefix == null) return string.Empty;
                else return namePrefix;
            }
            set
            {
                namePrefix = value;
            }
        }
        public string Suffix { 
            get {
                if (nameSuffix == null) return string.Empty;
                else return nameSuffix;
            }
            set
            {
                nameSuffix = value;
            }
        }
        public string IDNumber { 
            get {
                if (idNumber == null) return string.Empty;
                else return idNumber;
            }
            set
            {
                idNumber = value;
            }
        }
        public string MedicalRecordNumber { 
            get {
                if (medicalRecordNumber == null) return string.Empty;
                else return medicalRecordNumber;
            }
            set
            {
                medicalRecordNumber = value;
            }
        }
        public DateTime BirthDate { get; set; }
        public string Bed { get; set; }
        public string Room { get; set; }

        public PatientUsageList GetTakensWOutLinkedEvents(bool forceRefresh = false)
        {
            // The single | evaluates both operands and gives the same result as ||. The window is
            // fixed at 72 hours before now rather than the department setting, and false asks for
            // takens without linked events.
            if (takensWithOutLinkedEvents == null | forceRefresh)
            {
                MedServerData md = new MedServerData();
                takensWithOutLinkedEvents = md.GetTakenPatientUsage(ActiveVisitKey, DateTime.Now.AddHours(-72), false);
            }

            return takensWithOutLinkedEvents;
        }

        public PatientUsageList GetTakensWithLinkedEvents(bool forceRefresh = false)
        {
            Department department = Facility.Instance.GetCurrentDepartment(false);

            // With no current department this returns null before the cache is checked, so even a
            // cached list is not returned in that case.
            if (department == null) return null;

            if (takensWithLinkedEvents == null | forceRefresh)
            {
                MedServerData md = new MedServerData();
                // The window starts at now minus UsageHrs: with UsageHrs 24 and a call at 10:00,
                // it covers takens since 10:00 the previous day.
                takensWithLinkedEvents = md.GetTakenPatientUsage(ActiveVisitKey, DateTime.Now.AddHours((-1 * department.UsageHrs)), true);
            }
            return takensWithLinkedEvents;
        }

        public PatientUsageList GetAllPatientUsage(bool forceRefresh = false)
        {
            Department department = Facility.Instance.GetCurrentDepartment(false);
            if (department == null)
                return null;

            if (usageList == null | forceRefresh)
            {
                MedServerData md = new MedServerData();
                // Here the hour count itself is passed to the data layer, not a computed start
                // time.
                usageList = md.GetAllPatientUsage(ActiveVisitKey, department.UsageHrs);
            }

            return usageList;
        }

        public List<MedOrder> GetAllMedOrders(bool forceRefresh = false)
        {
            if (allMedOrders == null | forceRefresh)
            {
                MedServerData sdata = new MedServerData();
                allMedOrders = sdata.GetMedOrders(ActiveVisitKey, false);

                // Each order gets its supplies first, because GetLastDispenseDates works on that
                // supply list. All give schedules are loaded, but only for in-progress or on-hold
                // scheduled orders.
                foreach (MedOrder medOrder in allMedOrders)
                {
                    medOrder.OrderSupplies = sdata.GetMedOrderSupplies(medOrder.MedicationOrderKey);

                    if (medOrder.Status == MedOrderStatus.InProgressScheduled || medOrder.Status == MedOrderStatus.OnHoldScheduled)
                    {
                        //Get the give schedules
                        medOrder.GiveSchedules = sdata.GetGiveSchedules(medOrder.MedicationOrderKey, GiveScheduleQueryType.All);
                    }

                    sdata.GetLastDispenseDates(medOrder.OrderSupplies, medOrder.VisitKey);
                }
            }

            return allMedOrders;
        }

        public List<MedOrder> GetDueMedOrders(bool forceRefresh = false)
        {
            if (dueMedOrders == null | forceRefresh)
            {
                MedServerData sdata = new MedServerData();
                dueMedOrders = sdata.GetMedOrders(ActiveVisitKey, true);
                // A null result from the data layer becomes an empty list, so callers of this
                // method never get null.
                if (dueMedOrders == null)
                    dueMedOrders = new List<MedOrder>();
                // Walking backwards lets RemoveAt drop an entry without shifting entries not yet
                // visited: with three orders, removing index 1 still leaves index 0 to visit.
                for (int i = dueMedOrders.Count - 1; i >= 0; i--)
                {
                    MedOrder medOrder = dueMedOrders[i];
                    // Only scheduled orders are filtered, by their due schedules; an order with
                    // none due is removed and its supply load is skipped. Unscheduled orders are
                    // always kept.
                    if (medOrder.Status == MedOrderStatus.InProgressScheduled || medOrder.Status == MedOrderStatus.OnHoldScheduled)
                    {
                        //Get the give schedules
                        medOrder.GiveSchedules = sdata.GetGiveSchedules(medOrder.MedicationOrderKey, GiveScheduleQueryType.ShowDue);
                        //This order has no schedules, don't display it.
                        if (medOrder.GiveSchedules.Count == 0)
                        {
                            dueMedOrders.RemoveAt(i);
                            continue;
                        }
                    }

                    medOrder.OrderSupplies = sdata.GetMedOrderSupplies(medOrder.MedicationOrderKey);
                    sdata.GetLastDispenseDates(medOrder.OrderSupplies, medOrder.VisitKey);
                }
            }

            return dueMedOrders;
        }
    }
}
