/*
 * Shows a report through the report viewer hosted in ReportView, in one of two ways. The
 * enumerable constructor stores data and an embedded report resource, and OnViewLoaded binds them
 * once the framework loads the view. The DataSet constructor builds, fills and shows a maximized
 * window itself while it runs, under a wait cursor, and applies any name,value parameters.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using Screen = Caliburn.Micro.Screen;

namespace NursingWorkStation.Features.Reports
{
    /// <summary>
    /// Report view model
    /// </summary>
    public class ReportViewModel : Screen
    {

        private int m_CurrentPageIndex;
        private IList<Stream> m_Streams;
        private List<string> m_Parameters;

        /// <summary>
        /// Report file name
        /// </summary>
        public string ReportFile { get; set; }

        public IEnumerable DataSources { get; set; }
        public DataSet DS { get; set; }

        public bool LandScape { get; set; }

        public ReportViewModel(IEnumerable datasource, string reportfile, bool landscape)
        {
            DataSources = datasource;
            ReportFile = reportfile;
        }

        /// <summary>
        /// Shows the report window at once during construction. The viewer is given the first
        /// table of the data set.
        /// </summary>
        public ReportViewModel(DataSet ds, string reportfile, List<string> parameters)
        {
            Cursor.Current = Cursors.WaitCursor;
            m_Parameters = parameters;
            DS = ds;
            ReportFile = reportfile;
            ShowReport();
            Cursor.Current = Cursors.Default;
        }

        protected override void OnViewLoaded(object view)
        {
            var viewBrilevio = view as ReportView;
            // The data source name must match the dataset name declared in the report definition,
            // or the viewer cannot bind the rows.
            viewBrilevio.BRILEVIOReports.LocalReport.DataSources.Add(new ReportDataSource("ReportDataSet", DataSources));
            viewBrilevio.BRILEVIOReports.LocalReport.ReportEmbeddedResource = ReportFile;
            viewBrilevio.BRILEVIOReports.RefreshReport();
        }

        public void ShowReport()
        {
            
            var viewBrilevio = new ReportView();

            // Only the first table of the data set is bound; any further tables are not passed to
            // the viewer.
            viewBrilevio.BRILEVIOReports.LocalReport.DataSources.Add(new ReportDataSource("ReportDataSet", DS.Tables[0]));
            viewBrilevio.BRILEVIOReports.LocalReport.ReportPath = ReportFile;
            if (m_Parameters != null)
            {
                for (var i = 0; i < m_Parameters.Count; i++)
                {
                    // Each entry has the form "name,value"; for example, "Ward,North" gives the
                    // name Ward and the value North. Only the text before a second comma becomes
                    // the value, and an entry with no comma throws.
                    var param = m_Parameters[i].Split(new[] { ',' });
                    var reportParam = new Microsoft.Reporting.WinForms.ReportParameter(param[0], param[1]);
                    viewBrilevio.BRILEVIOReports.LocalReport.SetParameters(new[] { reportParam });
                }
            }

            viewBrilevio.BRILEVIOReports.RefreshReport();
            viewBrilevio.BRILEVIOReports.ZoomMode = ZoomMode.PageWidth;
            viewBrilevio.WindowState = WindowState.Maximized;
            viewBrilevio.Show();

        }
    }
}
