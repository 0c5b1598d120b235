using System;

namespace BRILEVIO.Data.Model
{
    /// <summary>
    /// One scheduled administration time of a medication order.
    /// </summary>
    public class GiveSchedule
    {
        public int Key { get; set; }
        public DateTime GiveTime { get; set; }
        public GiveScheduleStatus Status { get; set; }

        /// <summary>
        /// Due from the facility's due window (hours) before GiveTime until its late window (hours)
        /// after it, the same window the due give schedule query uses. Given and dismissed
        /// schedules are never due.
        /// </summary>
        public bool IsDue
        {
            get
            {
                if (Status == GiveScheduleStatus.Given || Status == GiveScheduleStatus.Dismissed)
                    return false;
                DateTime now = DateTime.Now;
                return now >= GiveTime.AddHours(-1.0 * Facility.Instance.DueWindow) && now <= GiveTime.AddHours(Facility.Instance.LateWindow);
            }
        }

        /// <summary>
        /// Late once GiveTime has passed and it is neither given nor dismissed.
        /// </summary>
        public bool IsLate
        {
            get
            {
                if (Status == GiveScheduleStatus.Given || Status == GiveScheduleStatus.Dismissed)
                    return false;
                return DateTime.Now > GiveTime;
            }
        }
    }
}
