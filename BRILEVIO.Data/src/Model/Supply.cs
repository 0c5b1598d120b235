/*
 * Describes a stocked supply item with its names, form, size, strength, codes, handling flags, DEA
 * class, alert text, pharmacy-check flag and quantity. It also builds display strings from the
 * name and size fields.
 */
using BRILEVIO.Data.DataLayer;

namespace BRILEVIO.Data.Model
{    
    public class Supply
    {
        public string Dose { get; set; }
        public string DoseUnits { get; set; }
        public int SupplyKey { get; set; }
        public string GenericName { get; set; }
        public string TradeName { get; set; }
        public string Form { get; set; }
        public string Size { get; set; }
        public string Strength { get; set; }
        public string SizeUnits { get; set; }
        public string ItemCode { get; set; }
        public string NDCCode { get; set; }
        public char Refrigerated { get; set; }
        
        public int CDC { get; set; }
        public DEALevel DEAClass { get; set; }
        public char PromptPatientSpecific { get; set; }
        public bool WitnessRequired { get; set; }
        public string CustomerDefinedClass { get; set; }
        public string AlertText { get; set; }
        public bool IsHighAlert { get; set; }
        public bool IsRefrigerated { get; set; }
        public string PharmacyCheckRequired { get; set; }
        public decimal QuantityAtDT { get; set; }       
        
        /// <summary>
        /// Only the exact "Y" counts; null, which is the constructor default, or any other text
        /// means no check is required.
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

        /// <summary>
        /// Each part is added only when non-empty: generic "A", trade "B", strength "5 mg" and form
        /// "tablet" give "A (B) 5 mg (tablet)", and with only the generic name set the result is
        /// just "A".
        /// </summary>
        public string FullDisplayName
        {
            get
            {
                string name = string.Empty;
                if (!string.IsNullOrEmpty(GenericName)) name += GenericName;
                if (!string.IsNullOrEmpty(TradeName)) name += " (" + TradeName + ")";
                if (!string.IsNullOrEmpty(Strength)) name += " " + Strength;
                if (!string.IsNullOrEmpty(Form)) name += " (" + Form + ")";
                return name;
                
            }
        }

        /// <summary>
        /// Tests only for null, so an empty string is still appended with its brackets: generic "A"
        /// with the constructor's empty trade name gives "A ()".
        /// </summary>
        public string GenericAndTrade
        {
            get
            {
                string name = string.Empty;
                if (GenericName != null)  name += GenericName;
                if (TradeName != null) name += " (" + TradeName + ")";
                return name;
            }
        }

        /// <summary>
        /// Size, then units, with one space only when size text exists: "10" and "mL" give "10 mL".
        /// </summary>
        public string SizeAndUnits
        {
            get
            {
                string s = string.Empty;
                if (Size != null)
                    s += Size;
                if (SizeUnits != null)
                {
                    if (s != string.Empty) s += " ";
                    s += SizeUnits;
                }
                return s;
            }
        }
        /// <summary>
        /// Strings start empty instead of null, except PharmacyCheckRequired, which stays null.
        /// ItemCode, the char flags and IsRefrigerated are not set here and keep their type
        /// defaults.
        /// </summary>
        public Supply()
        {
            SupplyKey = 0;
            GenericName = string.Empty;
            TradeName = string.Empty;
            Form = string.Empty;
            Strength = string.Empty;
            Size = string.Empty;
            SizeUnits = string.Empty;
            NDCCode = string.Empty;
            WitnessRequired = false;
            AlertText = string.Empty;
            IsHighAlert = false;
            DEAClass = DEALevel.Unknown;
            CDC = 0;
            PharmacyCheckRequired = null;
            Dose = string.Empty;
            DoseUnits = string.Empty;
            QuantityAtDT = decimal.Zero;
        }    
    }
}
