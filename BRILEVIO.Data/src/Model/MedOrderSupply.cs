/*
 * Carries one supply line of a medication order: dose, quantity, form, volume, optional
 * sliding-range bounds, the supply and route, last dispense date and pharmacy-check data, with
 * computed views for range, dose text and pharmacy-check need.
 */
using System;


namespace BRILEVIO.Data.Model
{
    public class MedOrderSupply
    {
        public System.Nullable<decimal> Dose { get; set; }
        public string DoseUnits { get; set; }
        public System.Nullable<decimal> Quantity { get; set; }
        public string SupplyForm { get; set; }
        public System.Nullable<decimal> Volume { get; set; }
        public string VolumeUnits { get; set; }
        public System.Nullable<int> MinQuantity { get; set; }
        public System.Nullable<int> MaxQuantity { get; set; }
        public int SequenceNumber { get; set; }
        public Supply SupplyItem { get; set; }
        public Route SupplyRoute { get; set; }
        public DateTime? LastDispenseDate { get; set; }
        public System.Nullable<decimal> SlidingRangeQty { get; set; }
        public string PharmacyCheckRequired { get; set; }
        public System.Nullable<int> PharmacyCheckKey { get; set; }
        /// <summary>
        /// True when either MinQuantity or MaxQuantity has a value; only when both are null is the
        /// supply a fixed quantity.
        /// </summary>
        public bool IsSlidingRange
        {
            get
            {
                if (MinQuantity.HasValue) return true;
                else if (MaxQuantity.HasValue) return true; else return false;
            }

        }
        /// <summary>
        /// Dose, then units, with a space only when dose text exists: Dose 2.5 and "mg" give "2.5
        /// mg"; with no dose and "mg" the result is just "mg".
        /// </summary>
        public string DoseAndUnits
        {
            get
            {
                string s = string.Empty;
                if (Dose.HasValue)
                    s += Dose.ToString();
                if (DoseUnits != null)
                {
                    if (s != string.Empty) s += " ";
                    s += DoseUnits;
                }
                return s;
            }
        }
        /// <summary>
        /// Only the exact, case-sensitive "Y" counts; null, "y" or any other text gives false.
        /// </summary>
        public bool IsPharmacyCheckRequired
        {
            get
            {
                if (PharmacyCheckRequired != null)
                    if (PharmacyCheckRequired == "Y") return true;
                    
                return false;
            }
        }
        public MedOrderSupply()
        {
            SupplyItem = null;
            Dose = null;
            // DoseUnits starts as an empty string rather than null, so DoseAndUnits on a fresh
            // object yields "".
            DoseUnits = string.Empty;
            Quantity = null;
            SupplyForm = null;
            Volume = null;
            VolumeUnits = null;
            MinQuantity = null;
            MaxQuantity = null;
            SupplyRoute = null;
            LastDispenseDate = null;
            SlidingRangeQty = null;
            PharmacyCheckRequired = null;
            PharmacyCheckKey = null;
        }
    }
}
