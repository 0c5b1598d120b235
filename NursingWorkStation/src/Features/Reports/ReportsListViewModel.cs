/*
 * Builds the list of available reports from "name,source" entries in the application settings and
 * deletes leftover PDFs. On a report selection or a date change, it starts a thread running
 * GenerateReport. That method copies the pristine .rdlc from Reports\Orig\<language> over the
 * working copy, queries data according to the report source and hands the data to PrintReport. The
 * static PrintReport.reportInProgress flag is set for the length of a generation, and new
 * selections are dropped while it is set.
 */
using BRILEVIO.Data.Model;
using BRILEVIO.Log;

namespace NursingWorkStation.Features.Reports
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using Caliburn.Micro;
    using Models;
    using Properties;
    using BRILEVIOResources = Properties.Resources;
    using Screen = Caliburn.Micro.Screen;
    using Util;

    /// <summary>
    ///     Report listing view's viewmodel.
    /// </summary>
    public class ReportsListViewModel : Screen, IHandle<ReportSelectedEvent>, IHandle<ReportParameterUpdateEvent>
    {
        /// <summary>
        /// Working report range, seeded from the facility and replaced by each
        /// ReportParameterUpdateEvent; GenerateReport reads it on its own thread.
        /// </summary>
        private DateTime StartDate;
        private DateTime EndDate;
        /// <summary>
        /// Details of the last selected report, kept so that a later date change can regenerate it;
        /// null until a selection arrives.
        /// </summary>
        private string ReportName;
        private string ReportFileName;
        private string ReportSource;

        /// <summary>
        ///     Reports available for selection.
        /// </summary>
        public ObservableCollection<ReportListItemViewModel> ReportList { get; set; }

        /// <summary>
        ///     Report visibility.
        /// </summary>
        public UIObservable<string> ReportVisable { get; set; }

        /// <summary>
        ///     ReportList constructor.
        /// </summary>
        public ReportsListViewModel()
        {

            Logging.Info("Opening Report List...");
            
            ReportList = new ObservableCollection<ReportListItemViewModel>();
            ReportVisable = new UIObservable<string>("Hidden");
            StartDate = Facility.Instance.ReportStartDate;
            
            EndDate = Facility.Instance.ReportEndDate;

            ReportName = null;
            ReportFileName = null;
            ReportSource = null;
            //Clean up fail safe
            CleanupReportDirectory();

            // Each entry has the form "name,source"; for example, "Nurse Usage,UsageReportList"
            // gives the list name Nurse Usage and the source UsageReportList.
            foreach (var item in Properties.Settings.Default.ReportList)
            {
                try
                {
                    var rname = "";
                    var rsource = "";
                    rname = item.Split(new char[] { ',' })[0];
                    rsource = item.Split(new char[] { ',' })[1];
                    ReportList.Add(new ReportListItemViewModel(rname, rsource));
                }
                catch (Exception ex)
                {
                    // An entry without a comma throws here. It is logged and reported with a
                    // message box, and the loop goes on with the remaining entries.
                    Logging.Error(ex.Message);
                    var iex = ex.InnerException;
                    while (iex != null)
                    {
                        Logging.Error(iex.Message);
                        iex = iex.InnerException;
                    }
                    MsgBox.Show(BRILEVIOResources.Error_opening_Report_List);
                }
            }
            DisplayName = "";
            EventAggregation.Subscribe(this);
        }

        /// <summary>
        ///     Which report was selected.
        /// </summary>
        /// <param name="message">Event.</param>
        public void Handle(ReportSelectedEvent message)
        {
            if (message == null)
                return;

            if (message.Model == null)
                return;

            // While a report runs, a new selection is simply dropped; nothing is queued.
            if (PrintReport.reportInProgress)
                return;

            // Writes the working range back to the facility so it matches the dates this report
            // will use.
            if (Facility.Instance.ReportStartDate != StartDate)
            {
                Facility.Instance.ReportStartDate = StartDate;
            }
            if (Facility.Instance.ReportEndDate != EndDate)
            {
                Facility.Instance.ReportEndDate = EndDate;
            }
            
            // These fields are read by GenerateReport on the new thread, so they must be set
            // before it starts.
            ReportName = message.Model.ReportName;
            ReportFileName = message.Model.ReportFileName;
            ReportSource = message.Model.ReportSource;

            Logging.Info("Generating report: " + ReportName + "...");
            // reportInProgress is set by GenerateReport itself once the thread runs, not by this
            // handler.
            var thread = new Thread(GenerateReport);
            thread.Start();
            thread.IsBackground = true;
        }

        /// <summary>
        ///     Report dates were changed.
        /// </summary>
        /// <param name="message">Event.</param>
        public void Handle(ReportParameterUpdateEvent message)
        {
            if (message == null)
                return;

            StartDate = message.StartDate;
            EndDate = message.EndDate;
            Facility.Instance.ReportStartDate = StartDate;
            Facility.Instance.ReportEndDate = EndDate;

            // Regenerates with the source and file name kept from the last selection, unless a
            // report is running or reportDateUpdated is set.
            if (!PrintReport.reportInProgress && !PrintReport.reportDateUpdated)
            {
                var thread = new Thread(GenerateReport);
                thread.Start();
                thread.IsBackground = true;
            }
        }

        private void CleanupReportDirectory()
        {

            // For each configured report code, deletes matching PDFs in Reports\<language>\. An
            // error on one entry is logged and the remaining entries are still processed.
            foreach (var r in Properties.Settings.Default.ReportList)
            {
                try
                {
                    var reportCode = "";
                    reportCode = r.Split(new char[] { ',' })[0];
                    var reportDir = new DirectoryInfo(BRILEVIONode.Instance.ApplicationPath + "\\Reports\\" + BelnoNorCultureInfo.ReportsLanguage + "\\");
                    // Example: the code "Nurse Usage" gives the pattern "*Nurse Usage 90.pdf".
                    foreach (var file in reportDir.GetFiles("*" + reportCode + " 90.pdf"))
                    {
                        Logging.Info("Deleting Report: " + file.Name);
                        file.Delete();
                    }
                    reportDir = new DirectoryInfo(BRILEVIONode.Instance.ApplicationPath + "\\Reports\\" + BelnoNorCultureInfo.ReportsLanguage + "\\");
                    // This runs again for every entry; after the first pass it normally finds
                    // nothing.
                    foreach (var file in reportDir.GetFiles("*Discrepancy Resolution.pdf"))
                    {
                        Logging.Info("Deleting Report: " + file.Name);
                        file.Delete();
                    }

                }
                catch (Exception ex)
                {
                    Logging.Fatal(ex);
                }

            }
        }

        /// <summary>
        /// Restores the working report definition from the Orig folder so each run starts from the
        /// unmodified file. A copy error is only logged, and generation then uses whatever file is
        /// already in place.
        /// </summary>
        private void CopyOriginal()
        {
            try
            {
                var reportDir = new DirectoryInfo(BRILEVIONode.Instance.ApplicationPath + "\\Reports\\Orig\\" + BelnoNorCultureInfo.ReportsLanguage + "\\");
                foreach (var file in reportDir.GetFiles(ReportFileName + " 90.rdlc"))
                {
                    // overwrite true replaces any existing working copy.
                    file.CopyTo(BRILEVIONode.Instance.ApplicationPath + "\\Reports\\" + BelnoNorCultureInfo.ReportsLanguage + "\\" + ReportFileName + " 90.rdlc", true);
                }
            }
            catch (Exception ex)
            {
                Logging.Error("Error copying original: " + ex.Message);
            }
        }


        /// <summary>
        ///     Generate the appropriate report.
        /// </summary>
        private void GenerateReport()
        {
            // Set at the start of the thread; it blocks new selections and regeneration until the
            // reset at the end.
            PrintReport.reportInProgress = true;
            Cursor.Current = Cursors.WaitCursor;
            PrintReport printReport;
            var rs = ReportSource;
            var rn = ReportFileName;
            // Example: the file name Nurse Usage gives ApplicationPath\Reports\<language>\Nurse
            // Usage 90.rdlc, the file that CopyOriginal has just refreshed.
            var rf = BRILEVIONode.Instance.ApplicationPath + "\\Reports\\" + BelnoNorCultureInfo.ReportsLanguage + "\\" + rn + " 90.rdlc";
            var rsuccess = true;

            // Old PDFs are deleted and the definition restored before any data is queried.
            CleanupReportDirectory();
            CopyOriginal();

            try
            {
                Inventory iv = new Inventory();
                var reportHelper = new ReportHelper();
                Logging.Info("Generating Report: " + rn);
                switch (rs)
                {
                    case "UsageReportList":
                        // Only the names Nurse Usage and Patient Usage produce a report for this
                        // source; any other name leaves rsuccess true without printing.
                        if (rn == "Nurse Usage")
                        {

                            printReport = new PrintReport(reportHelper.GetUsage(StartDate, EndDate, "nurse"), rf, rn, true,
                                StartDate, EndDate);
                            rsuccess = printReport.ReportSuccess;
                        }
                        else if (rn == "Patient Usage")
                        {
                            printReport = new PrintReport(reportHelper.GetUsage(StartDate, EndDate, "patient"), rf, rn, true,
                                StartDate, EndDate);

                            rsuccess = printReport.ReportSuccess;
                        }

                        break;
                    // Inventory-type reports pass DateTime.MinValue for both dates instead of the
                    // working range.
                    case "InventoryReportList":
                        printReport = new PrintReport(iv.GetInventorySummary(), rf, rn, true,
                            DateTime.MinValue, DateTime.MinValue);
                        rsuccess = printReport.ReportSuccess;
                        break;
                    case "BelowMinReportList":
                        iv = new Inventory();
                        printReport = new PrintReport(iv.GetBelowMinSummary(), rf, rn, true,
                            DateTime.MinValue, DateTime.MinValue);
                        rsuccess = printReport.ReportSuccess;
                        break;
                    // The working range filters the query here, yet PrintReport still receives
                    // DateTime.MinValue for both dates.
                    case "Scanner":
                        iv = new Inventory();
                        printReport = new PrintReport(iv.GetVerificationSummary(StartDate, EndDate), rf, rn, true,
                            DateTime.MinValue, DateTime.MinValue);
                        rsuccess = printReport.ReportSuccess;
                        break;
                    case "Discrepancies":
                        iv = new Inventory();
                        printReport = new PrintReport(reportHelper.GetDiscrepancies(StartDate, EndDate), rf, rn, true,
                            DateTime.MinValue, DateTime.MinValue);
                        rsuccess = printReport.ReportSuccess;
                        break;
                }
            }
            catch (Exception ex)
            {
                Logging.Error(ex.Message);
                var iex = ex.InnerException;
                while (iex != null)
                {
                    Logging.Error(iex.Message);
                    iex = iex.InnerException;
                }
                // Any exception from data access or printing marks the run as failed; a source
                // matching no case leaves rsuccess true.
                rsuccess = false;
            }


            // A successful run is only logged here.
            if (rsuccess)
            {
                Logging.Info("Report generated: " + rn + ".");
                
            }

            Cursor.Current = Cursors.Default;
            // Because the catch above absorbs exceptions from the switch, they do not skip this
            // reset, and later selections are accepted again.
            PrintReport.reportInProgress = false;
        }




    }
}
