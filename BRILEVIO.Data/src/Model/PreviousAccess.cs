/*
 * Groups the supply position, patient, user and event that describe an earlier access. Each starts
 * as null, and nothing here loads them, so callers assign all four.
 */
using BRILEVIO.Data.DataLayer;
using BRILEVIO.Data;
using BRILEVIO.Data.Model;
using BRILEVIO.Data.Collections;

namespace BRILEVIO.Data.Model
{ 
    public class PreviousAccess
    {
         public PreviousAccess()
        {
            SupplyPo = null;
            this.Patient = null;
            this.User = null;
            PreviousAccessEvent = null;
        }

        //SupplyPosition table
        public SupplyPosition SupplyPo { get; set; }

        //Patient table
        public Patient Patient { get; set; }

        //User table
        public User User { get; set; }
        
        //Event table
        public Event PreviousAccessEvent { get; set; }        
    }
}
