// Stand-in for the Microsoft.Reporting.WinForms.ReportViewer control and its event types, written
// from this project's calls (ReportForm, ReportViewModel, ReportView.xaml). RefreshReport shows the
// report's text lines (see LocalReport) in a read-only text box, or the error that stopped it.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public enum ZoomMode
    {
        FullPage,
        PageWidth,
        Percent
    }

    public delegate void DrillthroughEventHandler(object sender, DrillthroughEventArgs e);

    public delegate void RenderingCompleteEventHandler(object sender, RenderingCompleteEventArgs e);

    public class ReportViewer : UserControl
    {
        private readonly TextBox m_page = new TextBox
        {
            Multiline = true,
            ReadOnly = true,
            WordWrap = false,
            ScrollBars = ScrollBars.Both,
            Dock = DockStyle.Fill
        };

        public ReportViewer()
        {
            Controls.Add(m_page);
            LocalReport = new LocalReport();
        }

        public LocalReport LocalReport { get; private set; }

        public ZoomMode ZoomMode { get; set; } = ZoomMode.Percent;

        public int ZoomPercent { get; set; } = 100;

        /// <summary>
        /// Kept only: this stand-in has no toolbar.
        /// </summary>
        public bool ShowToolBar { get; set; } = true;

        /// <summary>
        /// Never raised: the text view has no drillthrough links.
        /// </summary>
        public event DrillthroughEventHandler Drillthrough;

        public event RenderingCompleteEventHandler RenderingComplete;

        /// <summary>
        /// Drops the report, its data sources and parameters, and clears the view.
        /// </summary>
        public void Reset()
        {
            LocalReport.Dispose();
            LocalReport = new LocalReport();
            m_page.Clear();
        }

        public void RefreshReport()
        {
            Exception error = null;
            try
            {
                m_page.Lines = LocalReport.Content().Lines().ToArray();
            }
            catch (Exception e)
            {
                error = e;
                m_page.Text = e.Message + (e.InnerException == null ? "" : Environment.NewLine + e.InnerException.Message);
            }
            RenderingComplete?.Invoke(this, new RenderingCompleteEventArgs(new Warning[0], error));
        }
    }

    public sealed class RenderingCompleteEventArgs : EventArgs
    {
        public RenderingCompleteEventArgs(Warning[] warnings, Exception exception)
        {
            Warnings = warnings;
            Exception = exception;
        }

        public Warning[] Warnings { get; }
        public Exception Exception { get; }
    }

    public sealed class DrillthroughEventArgs : CancelEventArgs
    {
        public DrillthroughEventArgs(string reportPath, LocalReport report)
        {
            ReportPath = reportPath;
            Report = report;
        }

        public string ReportPath { get; }
        public LocalReport Report { get; }
    }
}
