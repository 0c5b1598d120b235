/*
 * Code-behind for the report list. It shows a "generating" overlay and, once a report is ready,
 * opens it in an external PDF reader. It works with ReportsListViewModel through the event
 * aggregator and through the static PrintReport fields reportInProgress, reportSelected and
 * reportDateUpdated. Choosing a list entry records the report, shows the overlay and publishes
 * ReportSelectedEvent. A ReportReadyEvent then either reports the failure or launches the reader
 * and clears the selection.
 */
using BRILEVIO.Data.Model;
using BRILEVIO.Log;
using System.Diagnostics;
using System.Windows;

namespace NursingWorkStation.Features.Reports
{
    using System;
    using System.Windows.Controls;
    using Caliburn.Micro;
    using BRILEVIOResources = Properties.Resources;
    using Util;

    /// <summary>
    ///     Report List.
    /// </summary>
    public partial class ReportsListView : UserControl, IHandle<ReportReadyEvent>, IHandle<ReportParameterUpdateEvent>
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        public ReportsListView()
        {
            InitializeComponent();
            // Screens 1024 pixels wide or narrower get a fixed list width of 250.
            if(SystemParameters.FullPrimaryScreenWidth <= 1024)
            {
                ReportList.Width = 250;
            }
            
            // A view that is rebuilt while a report is still running shows the overlay for that
            // report again.
            if (PrintReport.reportInProgress)
            {
                LoadingText.Text = BRILEVIOResources.Please_wait__Generating_report___ + " " + BelnoNorCultureInfo.Get(PrintReport.reportSelected);
                LoadingGrid.Visibility = Visibility.Visible;
            }
            // Subscribing here is what routes both event types to the Handle methods below.
            EventAggregation.Subscribe(this);
        }

        /// <summary>
        ///     Handler for ready report.
        /// </summary>
        /// <param name="message">ready event.</param>
        public void Handle(ReportReadyEvent message)
        {
            if (message == null)
                return;
            // On failure, the overlay shows the error text behind the message box and is collapsed
            // after that call returns.
            if (!message.ReportSuccess)
            {
                LoadingText.Text = BRILEVIOResources.An_error_occurred_generating_report_ + " " + message.ReportName;
                LoadingGrid.Visibility = Visibility.Visible;
                MsgBox.Show(BRILEVIOResources.An_error_occurred_generating_report_ + " " + message.ReportName);
                LoadingGrid.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(message.ReportFile))
                    return;

                LaunchPDFViewer(message.ReportFile);
                // Clearing the selection lets the same entry be chosen again, because
                // SelectionChanged fires only on a change. The clearing itself raises
                // SelectionChanged with SelectedIndex -1, which ReportListSelected ignores.
                ReportList.UnselectAll();
            }
        }

        /// <summary>
        ///     Launch the PDF Viewer.
        /// </summary>
        /// <param name="reportFile">report.</param>
        private void LaunchPDFViewer(string reportFile)
        {
            try
            {
                var readerStartInfo = new ProcessStartInfo();
                readerStartInfo.CreateNoWindow = false;
                readerStartInfo.UseShellExecute = false;
                // The reader path is quoted so an application folder with spaces stays one file
                // name; the report path is quoted as the single argument for the same reason.
                readerStartInfo.FileName = "\"" + BRILEVIONode.Instance.ApplicationPath + "\\Features\\PDFReader\\Reader.exe\"";
                readerStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                readerStartInfo.Arguments = "\"" + reportFile + "\"";
                Logging.Info("Opening PDF: " + reportFile);

                // Disposing releases only the process handle, and the reader keeps running. The
                // overlay is collapsed only when the start succeeds; if it throws, the error is
                // just logged and the overlay stays up.
                using (Process.Start(readerStartInfo))
                {
                    //do nothing
                }

                LoadingGrid.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Logging.Error(ex.Message);
            }
        }

        /// <summary>
        ///     On New Report Selected.
        /// </summary>
        /// <param name="sender">sender.</param>
        /// <param name="e">Event args.</param>
        private void ReportListSelected(object sender, SelectionChangedEventArgs e)
        {
            // Guards against the -1 index raised when the selection is cleared after a report
            // opens.
            if (ReportList.SelectedIndex > -1)
            {
                // The first added item is the entry that was just selected.
                var model = (ReportListItemViewModel)e.AddedItems[0];
                //If previous report is still running ignore new report selection
                if (!PrintReport.reportInProgress)
                {
                    PrintReport.reportSelected = model.ReportFileName;
                    ShowGenerating(BelnoNorCultureInfo.Get(PrintReport.reportSelected));
                }
                // The event is published even while a report runs; ReportsListViewModel drops it
                // in that case.
                EventAggregation.Publish(new ReportSelectedEvent(model));

            }
        }

        public void Handle(ReportParameterUpdateEvent message)
        {
            if (message == null)
                return;
            // reportDateUpdated suppresses the overlay for one update. It is cleared below whether
            // or not it was set.
            if (!PrintReport.reportDateUpdated)
            {
                ShowGenerating(BelnoNorCultureInfo.Get(PrintReport.reportSelected));
            }
            PrintReport.reportDateUpdated = false;
        }


        private void ShowGenerating(string reportName)
        {
            LoadingText.Text = BRILEVIOResources.Please_wait__Generating_report___ + " " + reportName;
            LoadingGrid.Visibility = Visibility.Visible;
        }
    }
}
