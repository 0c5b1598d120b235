namespace NursingWorkStation.Features.Reports
{
    /// <summary>
    ///     Whether or not a report is ready of not.
    /// </summary>
    public class ReportReadyEvent
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="reportFile">Report file.</param>
        /// <param name="reportName">Report name.</param>
        /// <param name="reportSuccess">Report Success.</param>
        public ReportReadyEvent(string reportFile, string reportName, bool reportSuccess)
        {
            // ReportFile may be empty on success, and the view then opens nothing.
            ReportFile = reportFile;
            ReportName = reportName;
            // When false, the view shows an error instead of opening ReportFile.
            ReportSuccess = reportSuccess;
        }

        /// <summary>
        ///     Report filename.
        /// </summary>
        public string ReportFile { get; set; }

        /// <summary>
        ///     Report name.
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        ///     Report Success
        /// </summary>
        public bool ReportSuccess { get; set; } = false;
    }
}
