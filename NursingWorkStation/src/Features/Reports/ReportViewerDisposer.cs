using System;
using Microsoft.Reporting.WinForms;

namespace NursingWorkStation.Features.Reports
{
    /// <summary>
    /// Releases a report viewer and its local report when the window that shows it closes. With
    /// CollectGarbageOnDispose set, the memory they held is collected at once.
    /// </summary>
    public class ReportViewerDisposer : IDisposable
    {
        private readonly ReportViewer m_reportViewer;

        public ReportViewerDisposer(ReportViewer reportViewer)
        {
            m_reportViewer = reportViewer;
        }

        public bool CollectGarbageOnDispose { get; set; }

        public void Dispose()
        {
            m_reportViewer.LocalReport.Dispose();
            m_reportViewer.Dispose();
            if (CollectGarbageOnDispose)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }
    }
}
