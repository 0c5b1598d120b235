using BRILEVIO.Data.Model;

namespace NursingWorkStation.Features.Reports
{
    using Caliburn.Micro;

    /// <summary>
    ///     ViewModel for a report list item.
    /// </summary>
    public class ReportListItemViewModel : Screen
    {
        /// <summary>
        /// The raw report name is kept as the file name while the displayed name is its localised
        /// form, so both must come from the same settings entry.
        /// </summary>
        public ReportListItemViewModel(string reportname, string reportsource)
        {
            // Displayed text only; file lookups use ReportFileName, never this value.
            ReportName = BelnoNorCultureInfo.Get(reportname);
            ReportSource = reportsource;
            ReportFileName = reportname;
        }

        /// <summary>
        ///     Full report name.
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        ///     Report source.
        /// </summary>
        public string ReportSource { get; set; }

        /// <summary>
        /// The actual report file name
        /// </summary>
        public string ReportFileName { get; set; }
    }
}
