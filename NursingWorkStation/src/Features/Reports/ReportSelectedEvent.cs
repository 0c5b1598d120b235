namespace NursingWorkStation.Features.Reports
{
    /// <summary>
    ///     Report is selected.
    /// </summary>
    public class ReportSelectedEvent
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="model">ReportListItemViewModel.</param>
        public ReportSelectedEvent(ReportListItemViewModel model)
        {
            // A null model is ignored by the list view model's handler.
            Model = model;
        }

        /// <summary>
        ///     The selected report.
        /// </summary>
        public ReportListItemViewModel Model { get; set; }
    }
}
