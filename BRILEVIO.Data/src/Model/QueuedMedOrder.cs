/*
 * Plain record of one queued medication order: queue, order, supply, visit, user and department
 * keys, plus an optional give schedule, queue date, status character, sliding-range quantity and
 * pharmacy-check key. The constructor sets nothing, so nullable members start null and ints start
 * at 0.
 */
using System;
using BRILEVIO.Data.DataLayer;
using BRILEVIO.Log;

namespace BRILEVIO.Data.Model
{
    public class QueuedMedOrder
    {
        public int QueueKey { get; set; }
        public int MedicationOrderKey { get; set; }
        public int SupplyKey { get; set; }
        public int VisitKey { get; set; }
        public int? GiveScheduleKey { get; set; }
        public int Userkey { get; set; }
        public DateTime? QueueDate { get; set; }
        public char? QueueOrderStatus { get; set; }
        public int DepartmentKey { get; set; }
        public decimal? SlidingRangeQty { get; set; }
        public int? PharmacyCheckKey { get; set; }

        public QueuedMedOrder()
        {
            
        }    
    }
}
