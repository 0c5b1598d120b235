namespace NursingWorkStation.Features.Reports
{
    using System;

    /// <summary>
    ///     Report date range has changed.
    /// </summary>
    public class ReportParameterUpdateEvent
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="startDate">Report start date.</param>
        /// <param name="endDate">Report end date.</param>
        public ReportParameterUpdateEvent(DateTime startDate, DateTime endDate)
        {
            // Values are stored as given; no ordering of start and end is enforced.
            StartDate = startDate;
            EndDate = endDate;
        }

        /// <summary>
        ///     Report start date.
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        ///     Report end date.
        /// </summary>
        public DateTime EndDate { get; set; }
    }
}
