/*
 * Renders an RDLC report to a PDF file on disk and announces the result. All the work happens
 * inside the constructor. It formats the dates, loads the data into a LocalReport under the data
 * set name ReportDataSet, sets parameters chosen by report name, and calls Export. Export renders
 * the report, writes the file and replaces ReportFile with the PDF path. The constructor then
 * publishes a ReportReadyEvent carrying that path, the name and the success flag.
 */
using Microsoft.Reporting.WinForms;
using NursingWorkStation.Util;
using BRILEVIO.Data.Model;
using BRILEVIO.Log;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace NursingWorkStation.Features.Reports
{
    public class PrintReport
    {
        private bool IsLandscape;
        private string ReportName;
        /// <summary>
        /// These are static, so they are shared across every report.
        /// </summary>
        public static bool reportInProgress { get; set; }
        public static bool reportDateUpdated { get; set; }
        public static string reportSelected { get; set; }
        private string ReportFile;
        public bool ReportSuccess { get; set; } = false;

        /// <summary>
        /// The constructor returns nothing else, so callers read the outcome from ReportSuccess or
        /// from the published event. Pass DateTime.MinValue for a date that should stay blank.
        /// </summary>
        public PrintReport(IEnumerable datasource, string reportFile, string reportName, bool landscape, DateTime rptStartDate, DateTime rptEndDate)
        {
            //Declarations
            IsLandscape = landscape;
            ReportSuccess = true;
            ReportFile = reportFile;
            ReportName = reportName;
            string startDate = string.Empty;
            if (rptStartDate != DateTime.MinValue)
            {
                // Uses the department's date pattern plus 24-hour time. The same pattern is sent
                // below as the dateFormat parameter, so the report formats its own dates to match.
                startDate = rptStartDate.ToString((Facility.Instance.GetCurrentDepartment().DateFormat + " HH:mm:ss"));
            }
            string endDate = string.Empty;
            if (rptEndDate != DateTime.MinValue)
            {
                endDate = rptEndDate.ToString((Facility.Instance.GetCurrentDepartment().DateFormat + " HH:mm:ss"));
            }

            try
            {
                using (var report = new LocalReport())
                {
                    report.DataSources.Add(new ReportDataSource("ReportDataSet", datasource));
                    report.ReportPath = reportFile;

                    var reportParameters = new List<ReportParameter>();

                    //Parameters for every report that is created
                    reportParameters.Add(new ReportParameter("dateFormat", Facility.Instance.GetCurrentDepartment().DateFormat + " HH:mm:ss"));

                    // Only the two usage reports receive startDate and endDate; every other name,
                    // including names not listed, gets only dateFormat.
                    switch (reportName)
                    {                        
                        case "Nurse Usage":
                        case "Patient Usage":
                            reportParameters.Add(new ReportParameter("startDate", startDate));
                            reportParameters.Add(new ReportParameter("endDate", endDate));
                            break;
                        case "Inventory Summary":
                            break;
                        case "Below Minimum":
                            break;
                        case "Discrepancies":
                            break;
                        case "Scanner Verification":
                            break;
                    }

                    report.SetParameters(reportParameters.ToArray());
                    // Export logs its own errors and returns false instead of throwing, so this
                    // check is what turns a render or write failure into ReportSuccess being
                    // false.
                    if (!Export(report)) ReportSuccess = false;
                }
            }
            catch (Exception e)
            {
                Logging.Error($"Error generating report {ReportName}. {e.Message}");
                // Walks the inner-exception chain so that each nested cause is logged on its own
                // line after the top-level message.
                for (Exception ex = e.InnerException; ex != null; ex = ex.InnerException)
                {
                    Logging.Error($"{ex.Message}");
                }
                ReportSuccess = false;
            }
            // Published on success and on failure alike. ReportFile holds the PDF path only if
            // Export got as far as building it; otherwise it is still the .rdlc path.
            EventAggregation.Publish(new ReportReadyEvent(ReportFile, ReportName, ReportSuccess));
        }

        private bool Export(LocalReport report)
        {
            // Page setup in inches: portrait is 8.5 by 11 with 0.2 inch margins, and the landscape
            // string below swaps width and height but keeps the same margins.
            string deviceInfo =
              "<DeviceInfo>" +
              "  <OutputFormat>EMF</OutputFormat>" +
              "  <PageWidth>8.5in</PageWidth>" +
              "  <PageHeight>11in</PageHeight>" +
              "  <MarginTop>0.2in</MarginTop>" +
              "  <MarginLeft>0.2in</MarginLeft>" +
              "  <MarginRight>0.2in</MarginRight>" +
              "  <MarginBottom>0.2in</MarginBottom>" +
              "</DeviceInfo>";

            if (IsLandscape)
            {
                deviceInfo =
                "<DeviceInfo>" +
                "  <OutputFormat>EMF</OutputFormat>" +
                "  <PageWidth>11in</PageWidth>" +
                "  <PageHeight>8.5in</PageHeight>" +
                "  <MarginTop>0.2in</MarginTop>" +
                "  <MarginLeft>0.2in</MarginLeft>" +
                "  <MarginRight>0.2in</MarginRight>" +
                "  <MarginBottom>0.2in</MarginBottom>" +
                "</DeviceInfo>";
            }

            Warning[] warnings;
            string[] streams;
            string mimeType, encoding, filenameExtension;
            // Supplies the fraction that prefixes the PDF name. For example, a path ending
            // \Reports\<language>\Usage.rdlc becomes \Reports\<language>\0.4821...Usage.pdf. If
            // the path lacks that language folder, no prefix is added and the PDF is written
            // beside the .rdlc under a fixed name.
            var rnd = new Random();
            try { 
                //Render the report
                var renderedBytes = report.Render("PDF", deviceInfo,
                  out mimeType,
                  out encoding,
                  out filenameExtension,
                  out streams,
                  out warnings);
                // Turns the .rdlc path into a .pdf name and puts a random fraction in front of the
                // file name under the language folder, so the names don't collide.
                ReportFile = report.ReportPath.Replace("rdlc", "pdf").Replace($"\\Reports\\{BelnoNorCultureInfo.ReportsLanguage}\\", $"\\Reports\\{BelnoNorCultureInfo.ReportsLanguage}\\" + rnd.NextDouble().ToString());

                //write the report file out as a .pdf file
                using (var fs = new FileStream(ReportFile, FileMode.Create, FileAccess.ReadWrite))
                {
                    fs.Write(renderedBytes, 0, renderedBytes.Length);
                    fs.Close();
                }

                Logging.Info($"PDF Generated: {ReportFile}");
            }
            catch (Exception e)
            {
                Logging.Error($"Error generating report {ReportName}. {e.Message}");
                for (Exception ex = e.InnerException; ex != null; ex = ex.InnerException)
                {
                    Logging.Error(ex.Message);
                }
                return false;
            }
            return true;
        }
    }
}
