/*
 * Turns one MedOrderSupply record into display text for a medication order row and keeps the raw
 * values it copies alongside. All the work happens in the constructor. It creates the string
 * observables, fills them from the order and its SupplyItem, and copies keys, quantities and flags
 * into plain properties. How the quantity text is built depends on whether the order is a sliding
 * range.
 */
using Caliburn.Micro;
using NursingWorkStation.Util;
using BRILEVIO.Data;
using BRILEVIO.Data.Model;

namespace NursingWorkStation.Features.Patients.PatientMedOrder
{
    public class MedOrderSupplyItemViewModel : Screen
    {
        public UIObservable<string> Medication { get; set; }
        public UIObservable<string> OrderDose { get; set; }
        public UIObservable<string> GiveTime { get; set; }
        public UIObservable<string> OrderQty { get; set; }
        public UIObservable<string> LastDispensed { get; set; }
        public UIObservable<string> NewOrChanged { get; set; }
        public UIObservable<MedOrderStates> MedOrderState { get; set; }
        public int SupplyKey { get; set; }
        public int? QueueKey { get; set; }
        public bool IsSlidingRange { get; set; }
        public bool IsPharmacyCheckRequired { get; set; }
        public int? MinQuantity { get; set; }
        public int? MaxQuantity { get; set; }
        public string DoseUnits { get; set; }
        public decimal? SlidingRangeQuantity { get; set; }
        public int? PharmacyCheckKey { get; set; }
        public Supply SupplyItem { get; set; }
        public MedOrderSupplyItemViewModel(MedOrderSupply orderSupply)
        {
            QueueKey = null;
            Medication = new UIObservable<string>();
            OrderDose = new UIObservable<string>();
            LastDispensed = new UIObservable<string>();
            NewOrChanged = new UIObservable<string>();
            GiveTime = new UIObservable<string>();
            OrderQty = new UIObservable<string>();

            // orderSupply and its SupplyItem are dereferenced directly, so neither may be null.
            SupplyKey = orderSupply.SupplyItem.SupplyKey;
            Medication.Value = orderSupply.SupplyItem.FullDisplayName;
            // The dose text is the dose, a space, then the dose units; for example, dose 5 with
            // units mg gives "5 mg".
            OrderDose.Value = orderSupply.Dose.ToString();
            OrderDose.Value += " " + orderSupply.DoseUnits;
            // Without a last dispense date, LastDispensed keeps the value its new observable
            // starts with.
            if (orderSupply.LastDispenseDate.HasValue)
            {
                // This reads BelnoNorCultureInfo.Culture, where the usage screen reads
                // DefaultCulture. The fr-CA culture gets a numeric month-day, and others get the
                // abbreviated month.
                if (BelnoNorCultureInfo.Culture == "fr-CA")
                    LastDispensed.Value = orderSupply.LastDispenseDate.Value.ToString("MM-dd HHmm");
                else
                    LastDispensed.Value = orderSupply.LastDispenseDate.Value.ToString("dd-MMM HHmm");
            }
            MinQuantity = orderSupply.MinQuantity;
            MaxQuantity = orderSupply.MaxQuantity;
            DoseUnits = orderSupply.DoseUnits;
            SlidingRangeQuantity = orderSupply.SlidingRangeQty;

            IsSlidingRange = orderSupply.IsSlidingRange;
            IsPharmacyCheckRequired = orderSupply.IsPharmacyCheckRequired;
            PharmacyCheckKey = orderSupply.PharmacyCheckKey;
            SupplyItem = orderSupply.SupplyItem;
            // A sliding-range order shows the span with the supply's size units; for example, min
            // 1, max 3 and units tab give "1 - 3 tab", and a null bound prints as nothing beside
            // the dash.
            if (orderSupply.IsSlidingRange)
            {
                OrderQty.Value = orderSupply.MinQuantity.ToString() + " - " +
                    orderSupply.MaxQuantity.ToString() + " " +
                    orderSupply.SupplyItem.SizeUnits;
            }
            else
            {
                // A fixed order shows its quantity and size units only when Quantity is set;
                // otherwise OrderQty is left as created.
                if (orderSupply.Quantity != null)
                {
                    OrderQty.Value = orderSupply.Quantity.ToString() + " " +
                        orderSupply.SupplyItem.SizeUnits;
                }
            }
            
        }

    }
}
