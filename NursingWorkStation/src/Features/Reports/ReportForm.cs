/*
 * Shows one RDLC report in a WinForms window and prints it on demand. The caller sets the date,
 * header, filter and connection properties and calls SetReportFile. Load then fills the viewer
 * from the helper's main query and shows the filter and group combos the helper defines. A combo
 * change rebuilds the full parameter set and re-renders. The larger toolbar clicks the hidden
 * built-in toolbar and copies its page labels after each click and render. Printing renders EMF
 * pages into m_streams, which PrintPage draws in order and printDoc_EndPrint closes, while a
 * separate bar scrolls the viewer's inner control.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Microsoft.Reporting.WinForms;
using NursingWorkStation.Util;
using System.Linq; 

namespace NursingWorkStation.Features.Reports
{
    /// <summary>
    /// Report window that loads one RDLC file through ReportsHelper, fills it from the database for
    /// the StartDate..EndDate range, and puts large touch buttons over the viewer's own toolbar,
    /// which is hidden.
    /// </summary>
    public class ReportForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Connection used by every LoadDataTable and GetAllListItems call. Set it before the form
        /// loads, because Load queries the database at once.
        /// </summary>
        private string m_ConnectionString = "";

        /// <summary>
        /// Date text that Load, PrintReport and the drillthrough handler join with " 00:00:00". It
        /// should therefore hold a date with no time part, or the result carries two times.
        /// </summary>
        public string StartDate
        {
            get { return m_StartDate; }
            set { m_StartDate = value; }
        }

        /// <summary>
        /// Date text joined with " 23:59:59" wherever StartDate is joined with " 00:00:00", so it
        /// has the same rule about holding no time part.
        /// </summary>
        public string EndDate
        {
            get { return m_EndDate; }
            set { m_EndDate = value; }
        }

        /// <summary>
        /// Read when queries run, not copied at load, so a later change affects PrintReport and
        /// drillthrough data.
        /// </summary>
        public string ConnectionString
        {
            get { return m_ConnectionString; }
            set { m_ConnectionString = value; }
        }

        /// <summary>
        /// Sent as the "Hdr" parameter on every SetReportParameters call, whatever report is
        /// loaded.
        /// </summary>
        public string ReportHeader
        {
            get { return m_ReportHeader; }
            set { m_ReportHeader = value; }
        }

        /// <summary>
        /// Sent as the "Hdr2" parameter on every SetReportParameters call.
        /// </summary>
        public string ReportHeader2
        {
            get { return m_ReportHeader2; }
            set { m_ReportHeader2 = value; }
        }

        public string ReportFilter
        {
            get { return m_ReportFilter; }
            set { m_ReportFilter = value; }
        }

        /// <summary>
        /// Not put into any SQL text. It reaches the report only as the "ReportFilter2" parameter,
        /// when ListHasReportFilter[1] is true.
        /// </summary>
        public string ReportFilter2
        {
            get { return m_ReportFilter2; }
            set { m_ReportFilter2 = value; }
        }

        /// <summary>
        /// Sent as the "ReportSortField" parameter only when ListHasSortField[0] is true.
        /// </summary>
        public string ReportSortField
        {
            get { return m_ReportSortField; }
            set { m_ReportSortField = value; }
        }

        /// <summary>
        /// Sets the RDLC path. Call this before the form loads, because Load reads m_RdlcFile and
        /// the helper's SQL, filter, group and subreport settings.
        /// </summary>
        public void SetReportFile(string reportFile)
        {
            // Load uses this path as ReportPath. PrintReport uses it for its own LocalReport, so
            // the path is read again on each print.
            m_RdlcFile = reportFile;
            
            // The constructor creates m_reportHelper, so on any constructed form the helper
            // receives the same path.
            if (m_reportHelper != null)
                m_reportHelper.SetReportFile(reportFile);
        }

        private string m_RdlcFile = "";
        private string m_ReportHeader = "";
        private string m_ReportHeader2 = "";
        private string m_StartDate = "";
        private string m_EndDate = "";
        private string m_ReportFilter = "";
        private string m_ReportFilter2 = "";
        private string m_ReportSortField = "";

        /// <summary>
        /// Index into m_streams of the next page that PrintPage draws. Both print paths set it to 0
        /// right before Print.
        /// </summary>
        private int m_currentPageIndex;
        /// <summary>
        /// Created in the constructor. It is the single source of the queries, filter and group
        /// settings, subreport queries and page orientation used across the form.
        /// </summary>
        private ReportsHelper m_reportHelper;
        /// <summary>
        /// One MemoryStream per rendered page. Export creates the list, CreateStream fills it,
        /// PrintPage reads it and printDoc_EndPrint closes the streams and sets the list to null.
        /// </summary>
        private IList<Stream> m_streams;
        /// <summary>
        /// Created near the end of Load's setup. If Load throws before that point it stays null,
        /// and FormAMSReports_FormClosed then returns without disposing.
        /// </summary>
        private ReportViewerDisposer m_reportViewerDisposer;
        /// <summary>
        /// The m_ toolbar fields refer to items of the viewer's built-in toolbar, looked up by name
        /// in Load. They stay null until Load finds that toolbar, and the page and preview handlers
        /// use them without a null check.
        /// </summary>
        private ToolStripButton m_firstPage;
        private ToolStripButton m_previousPage;
        private ToolStripTextBox m_currentPage;
        private ToolStripLabel m_labelOf;
        private ToolStripLabel m_totalPages;
        private ToolStripButton m_nextPage;
        private ToolStripButton m_lastPage;
        private ToolStripButton m_print;
        private ToolStripButton m_printPreview;
        /// <summary>
        /// The viewer's inner scrolling control found in the constructor. vScrollBar1_Scroll and
        /// DisplayScrollBar both do nothing while it is null.
        /// </summary>
        private ScrollableControl m_vScroll;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Its height (34 in the designer) is added to the custom scroll bar's maximum in the
        /// constructor and in DisplayScrollBar.
        /// </summary>
        private System.Windows.Forms.Panel statusPanel;
        private ToolStrip toolStrip1;
        private ToolStripButton close;
        /// <summary>
        /// The visible page buttons below are the large touch buttons. Their clicks are forwarded
        /// to the m_ items of the hidden built-in toolbar.
        /// </summary>
        private ToolStripButton firstPage;
        private ToolStripButton previousPage;
        private ToolStripTextBox currentPage;
        private ToolStripLabel labelOf;
        private ToolStripButton nextPage;
        private ToolStripButton lastPage;
        private ToolStripButton printPreview;
        private ToolStripButton print1;
        private ToolStripLabel totalPages;
        private Panel GroupPanel;
        private ComboBox comboGroup;
        private Label labelGroup;
        private Panel FilterPanel;
        private ComboBox comboFilter4;
        private Label labelFilter4;
        private Label labelFilter1;
        private Label labelFilter3;
        private ComboBox comboFilter1;
        private ComboBox comboFilter2;
        private ComboBox comboFilter3;
        private Label labelFilter2;
        /// <summary>
        /// Docked to fill the space left between the panels and the toolbar. Its RenderingComplete
        /// event keeps the large toolbar's page labels current.
        /// </summary>
        private ReportViewer reportViewer1;
        private Label label2;
        private VScrollBar vScrollBar1;


        /// <summary>
        /// InitializeComponent runs first because the lookups and scroll bar settings below use
        /// reportViewer1, vScrollBar1 and statusPanel, which it creates.
        /// </summary>
        public ReportForm()
        {
            InitializeComponent();

            // The viewer's inner scrolling control is found by its name, "WinRSViewer". If it is
            // not found, m_vScroll stays null and the custom scroll bar does nothing.
            var findControlsResult = reportViewer1.Controls.Find("WinRSViewer", true);
            if (findControlsResult != null && findControlsResult.Length > 0)
            {

                m_vScroll = (ScrollableControl)findControlsResult[0];
                vScrollBar1.Minimum = 0;
                // The status panel's height is added to the maximum so the custom bar can scroll
                // far enough to show the bottom of the report.
                vScrollBar1.Maximum = m_vScroll.DisplayRectangle.Height + statusPanel.Height;
                // AutoScrollPosition.Y is zero or negative when scrolled down, but a ScrollBar
                // value is positive, hence Math.Abs.
                vScrollBar1.Value = Math.Abs(m_vScroll.AutoScrollPosition.Y);
            }

            // The designer sets these buttons to show only their image, so this two-line text
            // replaces the designer's one-line text without being drawn on the button face.
            firstPage.Text = "First\nPage";
            previousPage.Text = "Previous\nPage";
            nextPage.Text = "Next\nPage";
            lastPage.Text = "Last\nPage";
            printPreview.Text = "Print\nPreview";

            // The helper starts with no report file, so SetReportFile must be called after
            // construction and before the form loads.
            m_reportHelper = new ReportsHelper();
        }

        /// <summary>
        /// Every value put into SQL text in this class passes through here: the dates and
        /// ReportFilter in Load, PrintReport, the drillthrough handler and UpdateComboInfo.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            // Quotes a value as a SQL string literal, doubling each embedded quote so the value
            // cannot end the literal early. For example O'Brien becomes 'O''Brien', and null
            // becomes ''.
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// Runs when the form is first shown. An exception at any step skips the rest, so the
        /// toolbar lookup, combos and hidden toolbar may stay unset, but the form remains open.
        /// </summary>
        private void ReportForm_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Reset clears any earlier report state. It must come before ReportPath, data
                // sources and parameters are set, or those settings would be lost.
                reportViewer1.Reset();
                reportViewer1.Name = "ReportDataSet";
                reportViewer1.LocalReport.ReportPath = m_RdlcFile;
                // The subreport handler is attached only when the helper reports a subreport.
                // Without it, subreport data sources stay empty.
                if (m_reportHelper.HasSubreport)
                    reportViewer1.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(LocalReport_SubreportProcessing);
                
                reportViewer1.ZoomMode = ZoomMode.PageWidth;
                reportViewer1.ZoomPercent = 100;

                // The data source name must match the dataset name inside the RDLC. Load,
                // PrintReport and the drillthrough handler all use the same "ReportDataSet" name.
                ReportDataSource reportDataSource = new ReportDataSource();
                reportDataSource.Name = "ReportDataSet";
                // ListSQLString[0] is the main report query. Entries 1 to 4 are the list queries
                // for the four filter combos.
                string sqlStatement = m_reportHelper.ListSQLString[0];
                // The start date gets 00:00:00 and the end date 23:59:59, so both whole days are
                // inside the range. The dates are passed in as strings, so the database must
                // accept the "date time" text that results.
                sqlStatement = sqlStatement.Replace("@BeginDate", SqlLiteral(m_StartDate + " 00:00:00"));
                sqlStatement = sqlStatement.Replace("@EndDate", SqlLiteral(m_EndDate + " 23:59:59"));
                // Replace changes every occurrence, so a query may use each placeholder more than
                // once.
                sqlStatement = sqlStatement.Replace("@ReportFilter", SqlLiteral(m_ReportFilter));
                // The SQL text can hold line breaks and XML-escaped comparison operators. This
                // joins it onto one line and turns &gt; and &lt; back into > and <, so a filter
                // written as "a &gt; b" runs as "a > b".
                sqlStatement = sqlStatement.Replace("\r\n", " ").Replace("&gt;", ">").Replace("&lt;", "<");
                // The query result becomes the report's only main dataset. Its columns must match
                // the fields the RDLC expects.
                reportDataSource.Value = ReportsHelper.LoadDataTable(m_ConnectionString, sqlStatement);
                // Clearing first leaves exactly one main data source on the viewer.
                reportViewer1.LocalReport.DataSources.Clear();
                reportViewer1.LocalReport.DataSources.Add(reportDataSource);

                // Parameters must be set after the data source and before RefreshReport, so the
                // first render uses them.
                SetReportParameters(reportViewer1.LocalReport);
                
                // Attached once per Load. The handler gives a drillthrough report the same main
                // query and parameters as the parent.
                reportViewer1.Drillthrough += new DrillthroughEventHandler(AMSDrillthroughEventHandler);
                m_reportViewerDisposer = new ReportViewerDisposer(this.reportViewer1);
                // Starts rendering with the data and parameters set above, and raises
                // RenderingComplete when the render is done.
                reportViewer1.RefreshReport();

                // Finds the viewer's built-in toolbar by its internal name. The m_ buttons stay
                // null if it is absent, and the page buttons below call PerformClick on them.
                Control[] findControlResult = reportViewer1.Controls.Find("ReportToolBar", true);
                if (findControlResult != null && findControlResult.Length > 0 && findControlResult[0].Controls.Count > 0)
                {
                    ToolStrip viewerToolStrip = findControlResult[0].Controls[0] as ToolStrip;
                    if (viewerToolStrip != null)
                    {
                        // Each item is found by its name in the built-in toolbar and cast to its
                        // expected item type.
                        m_firstPage = (ToolStripButton)viewerToolStrip.Items["firstPage"];
                        m_previousPage = (ToolStripButton)viewerToolStrip.Items["previousPage"];
                        m_currentPage = (ToolStripTextBox)viewerToolStrip.Items["currentPage"];
                        m_labelOf = (ToolStripLabel)viewerToolStrip.Items["labelOf"];
                        m_totalPages = (ToolStripLabel)viewerToolStrip.Items["totalPages"];
                        m_nextPage = (ToolStripButton)viewerToolStrip.Items["nextPage"];
                        m_lastPage = (ToolStripButton)viewerToolStrip.Items["lastPage"];
                        m_print = (ToolStripButton)viewerToolStrip.Items["print"];
                        m_printPreview = (ToolStripButton)viewerToolStrip.Items["printPreview"];
                    }
                }

                // Each filter slot pairs ListFilterFields[n] with ListSQLString[n+1]. An empty
                // field name leaves that combo and its label hidden.
                UpdateComboInfo(m_reportHelper.ListFilterFields[0], labelFilter1, comboFilter1, m_reportHelper.ListSQLString[1]);
                UpdateComboInfo(m_reportHelper.ListFilterFields[1], labelFilter2, comboFilter2, m_reportHelper.ListSQLString[2]);
                UpdateComboInfo(m_reportHelper.ListFilterFields[2], labelFilter3, comboFilter3, m_reportHelper.ListSQLString[3]);
                UpdateComboInfo(m_reportHelper.ListFilterFields[3], labelFilter4, comboFilter4, m_reportHelper.ListSQLString[4]);

                // A non-empty GroupField shows the group row. GroupValueList keys are the combo's
                // display texts, and its values are the field names sent as "GroupField".
                if (m_reportHelper.GroupField.Length > 0)
                {
                    GroupPanel.Visible = true;
                    comboGroup.Visible = true;
                    labelGroup.Visible = true;
                    // The combo lists the keys in the dictionary's enumeration order, so index 0
                    // is the first key enumerated.
                    comboGroup.Items.AddRange(m_reportHelper.GroupValueList.Keys.ToArray());
                    labelGroup.Text = m_reportHelper.GroupField;
                    // Selecting index 0 raises SelectedIndexChanged, which sets the parameters and
                    // refreshes the report with the first grouping.
                    comboGroup.SelectedIndex = 0;
                }

                // Hides the built-in toolbar. Its buttons are still driven through PerformClick
                // from the larger buttons.
                reportViewer1.ShowToolBar = false;

            }
            catch (LocalProcessingException lpe)
            {
                // Shows the outer message first, then each inner message in turn. For example, a
                // chain of three exceptions gives three message boxes.
                Exception ie = lpe.InnerException;
                MsgBox.Show(lpe.Message);
                while (ie != null)
                {
                    MessageBox.Show(ie.Message);
                    ie = ie.InnerException;
                }
            }
            catch (Exception ex)
            {
                // Any other failure is logged as fatal and its message is shown once.
                BRILEVIO.Log.Logging.Fatal(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Shows and fills one filter combo. "All" is always the first item and the starting
        /// choice, and the remaining items come from the list query.
        /// </summary>
        private void UpdateComboInfo(string filterField, Label labelFilter, ComboBox comboFilter, string sqlString)
        {
            // An empty field name shows nothing and leaves the combo empty. SetReportParameters
            // checks the same ListFilterFields entry, so it also leaves out that slot's
            // FilterField parameter.
            if (filterField.Length > 0)
            {
                FilterPanel.Visible = true;
                comboFilter.Visible = true;
                labelFilter.Visible = true;

                string sqlStatement = sqlString;
                // Only @ReportFilter is replaced in a list query. The date placeholders are not
                // replaced here.
                sqlStatement = sqlStatement.Replace("@ReportFilter", SqlLiteral(m_ReportFilter));
                string[] listItems = ReportsHelper.GetAllListItems(m_ConnectionString, sqlStatement);
                // "All" is added ahead of the query's items, so it is at index 0.
                comboFilter.Items.Add("All");
                comboFilter.Items.AddRange(listItems);
                labelFilter.Text = filterField;
                // In a DropDownList combo, setting Text to an item's text selects that item and
                // raises SelectedIndexChanged. The report is then refreshed during Load, and
                // combos that are not filled yet send empty text as their parameter.
                comboFilter.Text = "All";
            }
        }

        /// <summary>
        /// Supplies data for each subreport data source named in SubReportList. A name not in the
        /// list gets no data from this handler.
        /// </summary>
        private void LocalReport_SubreportProcessing(object sender, SubreportProcessingEventArgs e)
        {
            // Clearing first leaves only the sources filled on this pass.
            e.DataSources.Clear();
            foreach (string name in e.DataSourceNames)
            {
                string sqlStatement;
                // Subreport queries run exactly as stored, with no date or filter placeholders
                // replaced.
                if (m_reportHelper.SubReportList.TryGetValue(name, out sqlStatement))
                {
                    ReportDataSource reportDataSource = new ReportDataSource();
                    reportDataSource.Name = name;
                    reportDataSource.Value = ReportsHelper.LoadDataTable(m_ConnectionString, sqlStatement);
                    e.DataSources.Add(reportDataSource);
                }
            }
        }

        /// <summary>
        /// Prints without the viewer. It builds a separate LocalReport with the same data and
        /// parameters, renders it to EMF pages, and sends them to the default printer.
        /// </summary>
        public void PrintReport()
        {
            try
            {
                // The separate LocalReport is not attached to the viewer, so printing leaves the
                // displayed report and its page state unchanged.
                LocalReport rep = new LocalReport();
                rep.ReportPath = m_RdlcFile;
                if (m_reportHelper.HasSubreport)
                {
                    rep.SubreportProcessing += new SubreportProcessingEventHandler(LocalReport_SubreportProcessing);
                }

                ReportDataSource reportDataSource = new ReportDataSource();
                reportDataSource.Name = "ReportDataSet";
                // Same query building as in Load, so the printout uses the same rows as the
                // screen.
                string sqlStatement = m_reportHelper.ListSQLString[0];
                sqlStatement = sqlStatement.Replace("@BeginDate", SqlLiteral(m_StartDate + " 00:00:00"));
                sqlStatement = sqlStatement.Replace("@EndDate", SqlLiteral(m_EndDate + " 23:59:59"));
                sqlStatement = sqlStatement.Replace("@ReportFilter", SqlLiteral(m_ReportFilter));
                sqlStatement = sqlStatement.Replace("\r\n", " ").Replace("&gt;", ">").Replace("&lt;", "<");
                reportDataSource.Value = ReportsHelper.LoadDataTable(m_ConnectionString, sqlStatement);
                rep.DataSources.Clear();
                rep.DataSources.Add(reportDataSource);

                // SetReportParameters reads the current combo texts, so the printout follows the
                // filters and grouping selected on screen.
                SetReportParameters(rep);
                
                // Export fills m_streams with one EMF stream per page, or leaves it empty if
                // rendering fails, in which case Print returns without printing.
                Export(rep);
                // PrintPage walks m_streams from m_currentPageIndex, so the index must be reset to
                // zero before each print.
                m_currentPageIndex = 0;
                Print();

            }
            catch (LocalProcessingException lpe)
            {
                Exception ie = lpe.InnerException;
                MsgBox.Show(lpe.Message);
                while (ie != null)
                {
                    MessageBox.Show(ie.Message);
                    ie = ie.InnerException;
                }
            }
            catch (Exception ex)
            {
                BRILEVIO.Log.Logging.Fatal(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Render callback. Each rendered page gets its own MemoryStream, and m_streams must
        /// already exist (Export creates it) before Render calls this.
        /// </summary>
        private Stream CreateStream(string name, string fileNameExtension, Encoding encoding, string mimeType, bool willSeek)
        {
            // The stream stays open after rendering. printDoc_EndPrint closes it after the pages
            // are drawn.
            Stream stream = new MemoryStream();
            m_streams.Add(stream);
            return stream;
        }

        // Export the given report as EMF (Enhanced Metafile) streams.
        private void Export(LocalReport report)
        {
            // The portrait page is 8.5 by 11 inches with 0.2in margins, which leaves a printable
            // area of 8.1 by 10.6 inches.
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
            // Landscape swaps the page to 11in by 8.5in. The margins stay at 0.2in on every side.
            if (m_reportHelper.Landscape)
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

            // A new list is made for each export, so CreateStream adds only this render's pages.
            m_streams = new List<Stream>();
            try
            {
                Warning[] warnings;
                // The "Image" renderer with OutputFormat EMF produces one metafile per page, each
                // written to a stream from CreateStream.
                report.Render("Image", deviceInfo,
                    CreateStream, out warnings);
            }
            catch (Exception ex)
            {
                // A render failure is logged and shown, but Export still continues. The list then
                // holds only the streams made before the failure.
                BRILEVIO.Log.Logging.Fatal(ex);
                Exception ie = ex.InnerException;
                MsgBox.Show(ex.Message);
                while (ie != null)
                {
                    MessageBox.Show(ie.Message);
                    ie = ie.InnerException;
                }
            }

            // Rewinds each page stream, because the render leaves it at its end and Metafile reads
            // from the current position.
            foreach (Stream stream in m_streams)
                stream.Position = 0;
        }

        // Handler for PrintPageEvents
        private void PrintPage(Object sender, PrintPageEventArgs ev)
        {
            // Reads the page at the current index. Its stream was rewound in Export, so the
            // metafile starts from the page's first byte.
            Metafile pageImage = new
               Metafile(m_streams[m_currentPageIndex]);
            // Stretches the page across PageBounds, the full paper size. The white space at the
            // edges comes from the margins set at render time.
            ev.Graphics.DrawImage(pageImage, ev.PageBounds);

            m_currentPageIndex++;
            // For example, with 3 streams the index goes 1, 2, 3, and the third call sets
            // HasMorePages to false, which ends the job.
            ev.HasMorePages = (m_currentPageIndex < m_streams.Count);
        }

        private void Print()
        {
            // Stays empty unless the loop below finds the default printer.
            string printerName = "";

            // Nothing rendered, or the streams were already released after an earlier print, so
            // there is nothing to send.
            if (m_streams == null || m_streams.Count == 0)
                return;

            PrintDocument printDoc = new PrintDocument();
            // Orientation is set both on the document's page settings and on the printer's
            // defaults, matching the page size chosen in Export.
            printDoc.DefaultPageSettings.Landscape = m_reportHelper.Landscape;
            printDoc.PrinterSettings.DefaultPageSettings.Landscape = m_reportHelper.Landscape;


            String installedPrinter = "";
            // Finds the default printer by trying each installed printer in turn. If none is the
            // default, printerName stays empty, IsValid is false, and the error message is shown
            // instead.
            for (int i = 0; i < PrinterSettings.InstalledPrinters.Count; i++)
            {
                installedPrinter = PrinterSettings.InstalledPrinters[i].ToString();
                printDoc.PrinterSettings.PrinterName = installedPrinter;
                if (printDoc.PrinterSettings.IsDefaultPrinter)
                {
                    printerName = installedPrinter;
                }
            }



            // The loop leaves the last installed printer selected, so the default printer found in
            // the loop is selected again here.
            printDoc.PrinterSettings.PrinterName = printerName;
            if (!printDoc.PrinterSettings.IsValid)
            {
                // With an empty printerName the message shows empty quotes.
                String msg = String.Format("Can't find default printer \"{0}\".", printerName);
                MessageBox.Show(msg, "Print Error");
            }
            else
            {
                // StandardPrintController prints without the page-progress dialog.
                StandardPrintController printController = new StandardPrintController();
                printDoc.PrintController = printController;
                // PrintPage draws one stream per call, moving forward from m_currentPageIndex.
                printDoc.PrintPage += new PrintPageEventHandler(PrintPage);
                
                // EndPrint closes and releases the page streams after the last page.
                printDoc.EndPrint += new PrintEventHandler(printDoc_EndPrint);
                
                printDoc.Print();
            }
        }

        /// <summary>
        /// Closes and drops the page streams once printing ends. A later print renders a fresh list
        /// in Export.
        /// </summary>
        private void printDoc_EndPrint(object sender, PrintEventArgs e)
        {
            if (m_streams != null)
            {
                foreach (Stream stream in m_streams)
                    stream.Close();
                m_streams.Clear();
                m_streams = null;
            }
        }
        private void FormAMSReports_SystemColorsChanged(object sender, System.EventArgs e)
        {

        }

        private void SetColors()
        {
            GroupPanel.BackColor = ProfessionalColors.ToolStripGradientMiddle;
            FilterPanel.BackColor = ProfessionalColors.ToolStripGradientMiddle;
            statusPanel.BackColor = ProfessionalColors.ToolStripGradientMiddle;
        }

        /// <summary>
        /// Builds the full parameter set on every call. Optional parameters are added only when the
        /// helper says the report uses them, because the report must declare every parameter it is
        /// given.
        /// </summary>
        private void SetReportParameters(LocalReport localReport)
        {
            // "Hdr" and "Hdr2" are sent on every call. Every other parameter depends on a helper
            // flag or field.
            List<ReportParameter> reportParameterList = new List<ReportParameter>();
            reportParameterList.Add(new ReportParameter("Hdr", m_ReportHeader));
            reportParameterList.Add(new ReportParameter("Hdr2", m_ReportHeader2));
            if (m_reportHelper.ListHasReportFilter[0])
                reportParameterList.Add(new ReportParameter("ReportFilter", m_ReportFilter));
            if (m_reportHelper.ListHasReportFilter[1])
                reportParameterList.Add(new ReportParameter("ReportFilter2", m_ReportFilter2));
            if (m_reportHelper.ListHasSortField[0])
                reportParameterList.Add(new ReportParameter("ReportSortField", m_ReportSortField));

            if (m_reportHelper.HasDateRange)
            {
                // The same date-and-time text as in the SQL, but sent unquoted as plain parameter
                // values.
                reportParameterList.Add(new ReportParameter("BeginDate", m_StartDate + " 00:00:00"));
                reportParameterList.Add(new ReportParameter("EndDate", m_EndDate + " 23:59:59"));
            }

            if (m_reportHelper.GroupField.Length > 0)
            {
                string groupValue = comboGroup.Text;
                string groupField = "";
                // Maps the group combo's display text to a field name. If the text is unknown,
                // GroupField is not set.
                if (m_reportHelper.GroupValueList.TryGetValue(groupValue, out groupField))
                    reportParameterList.Add(new ReportParameter("GroupField", groupField, true));
            }

            // The combo text, including "All", is passed as the filter value, and the report
            // decides what "All" means.
            if (m_reportHelper.ListFilterFields[0].Length > 0)
                reportParameterList.Add(new ReportParameter("FilterField1", comboFilter1.Text, true));

            if (m_reportHelper.ListFilterFields[1].Length > 0)
                reportParameterList.Add(new ReportParameter("FilterField2", comboFilter2.Text, true));

            if (m_reportHelper.ListFilterFields[2].Length > 0)
                reportParameterList.Add(new ReportParameter("FilterField3", comboFilter3.Text, true));

            if (m_reportHelper.ListFilterFields[3].Length > 0)
                reportParameterList.Add(new ReportParameter("FilterField4", comboFilter4.Text, true));

            // All parameters are applied in one call. Any parameter the report does not declare
            // makes the call fail.
            localReport.SetParameters(reportParameterList.ToArray());
        }

        /// <summary>
        /// Each filter or group change resets all parameters and re-renders. RenderingComplete then
        /// copies the page labels over.
        /// </summary>
        private void comboFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetReportParameters(reportViewer1.LocalReport);
            reportViewer1.RefreshReport();
        }

        /// <summary>
        /// Identical to comboFilter_SelectedIndexChanged. Each combo handler rebuilds every
        /// parameter, not only its own.
        /// </summary>
        private void comboFilter2_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetReportParameters(reportViewer1.LocalReport);
            reportViewer1.RefreshReport();
        }

        private void comboFilter3_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetReportParameters(reportViewer1.LocalReport);
            reportViewer1.RefreshReport();
        }

        private void comboGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetReportParameters(reportViewer1.LocalReport);
            reportViewer1.RefreshReport();
        }

        private void comboFilter4_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetReportParameters(reportViewer1.LocalReport);
            reportViewer1.RefreshReport();
        }

        /// <summary>
        /// The page buttons click the hidden built-in buttons, then copy the page numbers from the
        /// built-in toolbar.
        /// </summary>
        private void firstPage_Click(object sender, EventArgs e)
        {
            // The page number is read from the built-in text box right after the click.
            m_firstPage.PerformClick();
            currentPage.Text = m_currentPage.Text;
            totalPages.Text = m_totalPages.Text;
        }

        private void previousPage_Click(object sender, EventArgs e)
        {
            m_previousPage.PerformClick();
            currentPage.Text = m_currentPage.Text;
            totalPages.Text = m_totalPages.Text;

            // One page back leaves at least one later page, so next and last are enabled.
            nextPage.Enabled = true;
            lastPage.Enabled = true;
            // The page number is compared as text, so "1" marks the first page.
            if (currentPage.Text == "1")
            {
                firstPage.Enabled = false;
                previousPage.Enabled = false;
            }
            else
            {
                firstPage.Enabled = true;
                previousPage.Enabled = true;
            }
        }

        private void nextPage_Click(object sender, EventArgs e)
        {
            m_nextPage.PerformClick();
            currentPage.Text = m_currentPage.Text;
            totalPages.Text = m_totalPages.Text;

            // One page forward leaves at least one earlier page, so first and previous are
            // enabled.
            firstPage.Enabled = true;
            previousPage.Enabled = true;

            // When the current page text matches the total, the last page is showing.
            if (currentPage.Text == totalPages.Text)
            {
                nextPage.Enabled = false;
                lastPage.Enabled = false;
            }
            else
            {
                nextPage.Enabled = true;
                lastPage.Enabled = true;
            }
        }

        private void lastPage_Click(object sender, EventArgs e)
        {
            m_lastPage.PerformClick();
            currentPage.Text = m_currentPage.Text;
            totalPages.Text = m_totalPages.Text;
        }

        private void print_Click(object sender, EventArgs e)
        {
            // Renders the viewer's own LocalReport, so the output follows the viewer's current
            // data and parameters, unlike PrintReport, which builds a separate report.
            Export(reportViewer1.LocalReport);
            // Same index reset as in PrintReport, so printing starts at the first page.
            m_currentPageIndex = 0;
            Print();
        }

        private void printPreview_Click(object sender, EventArgs e)
        {
            // Toggles the built-in print layout. Page counts can change in that layout, so the
            // "of" label and both page labels are copied.
            m_printPreview.PerformClick();
            currentPage.Text = m_currentPage.Text;
            labelOf.Text = m_labelOf.Text;
            totalPages.Text = m_totalPages.Text;
        }

        /// <summary>
        /// Copies the page numbers after every render and reworks the scroll bar, since the page
        /// count and height can change.
        /// </summary>
        private void reportViewer1_RenderingComplete(object sender, Microsoft.Reporting.WinForms.RenderingCompleteEventArgs e)
        {
            // Runs after every render, including the refreshes caused by the combo handlers.
            currentPage.Text = m_currentPage.Text;
            labelOf.Text = m_labelOf.Text;
            totalPages.Text = m_totalPages.Text;

            // A new render can change the content height, so the bar's visibility and maximum are
            // checked again.
            DisplayScrollBar();
            this.Refresh();
        }

        private void close_Click(object sender, EventArgs e)
        {
            // Closing raises FormClosed, which disposes the viewer through m_reportViewerDisposer.
            this.Close();
        }

        #region AMSDrillthroughEventHandler

        private void AMSDrillthroughEventHandler(object sender, DrillthroughEventArgs e)
        {
            // The drillthrough report receives the parent's main query and current parameters. It
            // must therefore have a dataset named "ReportDataSet" and declare each parameter
            // SetReportParameters sends.
            LocalReport report = (LocalReport)e.Report;

            ReportDataSource reportDataSource = new ReportDataSource();
            reportDataSource.Name = "ReportDataSet";
            string sqlStatement = m_reportHelper.ListSQLString[0];
            sqlStatement = sqlStatement.Replace("@BeginDate", SqlLiteral(m_StartDate + " 00:00:00"));
            sqlStatement = sqlStatement.Replace("@EndDate", SqlLiteral(m_EndDate + " 23:59:59"));
            sqlStatement = sqlStatement.Replace("@ReportFilter", SqlLiteral(m_ReportFilter));
            sqlStatement = sqlStatement.Replace("\r\n", " ").Replace("&gt;", ">").Replace("&lt;", "<");
            reportDataSource.Value = ReportsHelper.LoadDataTable(m_ConnectionString, sqlStatement);
            report.DataSources.Clear();
            report.DataSources.Add(reportDataSource);

            SetReportParameters(report);
        }

        #endregion

        private void FormAMSReports_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Null when Load failed before it created the disposer.
            if (m_reportViewerDisposer == null)
                return;
            // Asks the disposer to collect garbage as it disposes the viewer when the form closes.
            m_reportViewerDisposer.CollectGarbageOnDispose = true;
            m_reportViewerDisposer.Dispose();
        }


        private void vScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            if (m_vScroll != null)
            {
                // Moves the inner control to the bar's positive offset. AutoScrollPosition takes a
                // positive value even though it reports a negative one.
                m_vScroll.AutoScrollPosition = new System.Drawing.Point(0, vScrollBar1.Value);
                // Lets the viewer repaint while the bar is being dragged.
                Application.DoEvents();
            }
        }

        private void FormAMSReports_Resize(object sender, EventArgs e)
        {
            // A resize changes the viewer's height, which decides whether the custom bar is shown.
            DisplayScrollBar();
            this.Refresh();

        }


        private void DisplayScrollBar()
        {
            if (m_vScroll != null)
            {
                // Debug.WriteLine is compiled only into debug builds. It writes the content height
                // and the viewer height.
                System.Diagnostics.Debug.WriteLine(m_vScroll.DisplayRectangle.Height.ToString() + "," + reportViewer1.Height.ToString());
                // The custom bar is shown only when the content is taller than the viewer. Its
                // maximum is set again because the content height changes with each render and
                // resize.
                if (m_vScroll.DisplayRectangle.Height > reportViewer1.Height)
                {
                    // For example, content 1500 high with the 34-high status panel gives a maximum
                    // of 1534. With LargeChange 100, the highest value the user can reach is 1534
                    // - 100 + 1 = 1435.
                    vScrollBar1.Maximum = m_vScroll.DisplayRectangle.Height + statusPanel.Height;
                    vScrollBar1.Visible = true;
                }
                else
                    vScrollBar1.Visible = false;
            }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit dispose, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base Form dispose also disposes the child controls, the report viewer included.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportForm));
            this.statusPanel = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.close = new System.Windows.Forms.ToolStripButton();
            this.firstPage = new System.Windows.Forms.ToolStripButton();
            this.previousPage = new System.Windows.Forms.ToolStripButton();
            this.currentPage = new System.Windows.Forms.ToolStripTextBox();
            this.labelOf = new System.Windows.Forms.ToolStripLabel();
            this.totalPages = new System.Windows.Forms.ToolStripLabel();
            this.nextPage = new System.Windows.Forms.ToolStripButton();
            this.lastPage = new System.Windows.Forms.ToolStripButton();
            this.printPreview = new System.Windows.Forms.ToolStripButton();
            this.print1 = new System.Windows.Forms.ToolStripButton();
            this.GroupPanel = new System.Windows.Forms.Panel();
            this.comboGroup = new System.Windows.Forms.ComboBox();
            this.labelGroup = new System.Windows.Forms.Label();
            this.FilterPanel = new System.Windows.Forms.Panel();
            this.comboFilter4 = new System.Windows.Forms.ComboBox();
            this.labelFilter4 = new System.Windows.Forms.Label();
            this.labelFilter1 = new System.Windows.Forms.Label();
            this.labelFilter3 = new System.Windows.Forms.Label();
            this.comboFilter1 = new System.Windows.Forms.ComboBox();
            this.comboFilter2 = new System.Windows.Forms.ComboBox();
            this.comboFilter3 = new System.Windows.Forms.ComboBox();
            this.labelFilter2 = new System.Windows.Forms.Label();
            this.reportViewer1 = new Microsoft.Reporting.WinForms.ReportViewer();
            this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.statusPanel.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.GroupPanel.SuspendLayout();
            this.FilterPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusPanel
            // 
            this.statusPanel.Controls.Add(this.label2);
            this.statusPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.statusPanel.Location = new System.Drawing.Point(0, 569);
            this.statusPanel.Name = "statusPanel";
            this.statusPanel.Size = new System.Drawing.Size(903, 34);
            this.statusPanel.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(12, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(191, 13);
            this.label2.TabIndex = 5;
            this.label2.Text = "To sort, click on column header.";
            // 
            // toolStrip1
            // 
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.Font = new System.Drawing.Font("Tahoma", 12F);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.close,
            this.firstPage,
            this.previousPage,
            this.currentPage,
            this.labelOf,
            this.totalPages,
            this.nextPage,
            this.lastPage,
            this.printPreview,
            this.print1});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(903, 65);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // close
            // 
            this.close.AutoSize = false;
            this.close.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.close.Image = ((System.Drawing.Image)(resources.GetObject("close.Image")));
            this.close.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.close.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.close.Name = "close";
            this.close.Size = new System.Drawing.Size(70, 62);
            this.close.Text = "Close";
            this.close.Click += new System.EventHandler(this.close_Click);
            // 
            // firstPage
            // 
            this.firstPage.AutoSize = false;
            this.firstPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.firstPage.Image = ((System.Drawing.Image)(resources.GetObject("firstPage.Image")));
            this.firstPage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.firstPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.firstPage.Name = "firstPage";
            this.firstPage.Size = new System.Drawing.Size(70, 62);
            this.firstPage.Text = "First Page";
            this.firstPage.Click += new System.EventHandler(this.firstPage_Click);
            // 
            // previousPage
            // 
            this.previousPage.AutoSize = false;
            this.previousPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.previousPage.Image = ((System.Drawing.Image)(resources.GetObject("previousPage.Image")));
            this.previousPage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.previousPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.previousPage.Name = "previousPage";
            this.previousPage.Size = new System.Drawing.Size(70, 62);
            this.previousPage.Text = "Previous Page";
            this.previousPage.Click += new System.EventHandler(this.previousPage_Click);
            // 
            // currentPage
            // 
            this.currentPage.AutoSize = false;
            this.currentPage.Font = new System.Drawing.Font("Tahoma", 12F);
            this.currentPage.Name = "currentPage";
            this.currentPage.Size = new System.Drawing.Size(100, 27);
            // 
            // labelOf
            // 
            this.labelOf.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.labelOf.Name = "labelOf";
            this.labelOf.Size = new System.Drawing.Size(25, 62);
            this.labelOf.Text = "of";
            // 
            // totalPages
            // 
            this.totalPages.AutoSize = false;
            this.totalPages.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.totalPages.Name = "totalPages";
            this.totalPages.Size = new System.Drawing.Size(70, 62);
            this.totalPages.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nextPage
            // 
            this.nextPage.AutoSize = false;
            this.nextPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.nextPage.Image = ((System.Drawing.Image)(resources.GetObject("nextPage.Image")));
            this.nextPage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.nextPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.nextPage.Name = "nextPage";
            this.nextPage.Size = new System.Drawing.Size(70, 62);
            this.nextPage.Text = "Next Page";
            this.nextPage.Click += new System.EventHandler(this.nextPage_Click);
            // 
            // lastPage
            // 
            this.lastPage.AutoSize = false;
            this.lastPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.lastPage.Image = ((System.Drawing.Image)(resources.GetObject("lastPage.Image")));
            this.lastPage.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.lastPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.lastPage.Name = "lastPage";
            this.lastPage.Size = new System.Drawing.Size(70, 62);
            this.lastPage.Text = "Last Page";
            this.lastPage.Click += new System.EventHandler(this.lastPage_Click);
            // 
            // printPreview
            // 
            this.printPreview.AutoSize = false;
            this.printPreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.printPreview.Image = ((System.Drawing.Image)(resources.GetObject("printPreview.Image")));
            this.printPreview.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.printPreview.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.printPreview.Name = "printPreview";
            this.printPreview.Size = new System.Drawing.Size(70, 62);
            this.printPreview.Text = "Preview";
            this.printPreview.Click += new System.EventHandler(this.printPreview_Click);
            // 
            // print1
            // 
            this.print1.AutoSize = false;
            this.print1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.print1.Image = ((System.Drawing.Image)(resources.GetObject("print1.Image")));
            this.print1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.print1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.print1.Name = "print1";
            this.print1.Size = new System.Drawing.Size(70, 62);
            this.print1.Text = "Print";
            this.print1.Click += new System.EventHandler(this.print_Click);
            // 
            // GroupPanel
            // 
            this.GroupPanel.Controls.Add(this.comboGroup);
            this.GroupPanel.Controls.Add(this.labelGroup);
            this.GroupPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.GroupPanel.Location = new System.Drawing.Point(0, 65);
            this.GroupPanel.Name = "GroupPanel";
            this.GroupPanel.Size = new System.Drawing.Size(903, 33);
            this.GroupPanel.TabIndex = 10;
            this.GroupPanel.Visible = false;
            // 
            // comboGroup
            // 
            this.comboGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboGroup.FormattingEnabled = true;
            this.comboGroup.Location = new System.Drawing.Point(114, 6);
            this.comboGroup.Name = "comboGroup";
            this.comboGroup.Size = new System.Drawing.Size(119, 21);
            this.comboGroup.TabIndex = 9;
            this.comboGroup.Visible = false;
            this.comboGroup.SelectedIndexChanged += new System.EventHandler(this.comboGroup_SelectedIndexChanged);
            // 
            // labelGroup
            // 
            this.labelGroup.AutoSize = true;
            this.labelGroup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelGroup.Location = new System.Drawing.Point(12, 9);
            this.labelGroup.Name = "labelGroup";
            this.labelGroup.Size = new System.Drawing.Size(63, 13);
            this.labelGroup.TabIndex = 8;
            this.labelGroup.Text = "Group By:";
            this.labelGroup.Visible = false;
            // 
            // FilterPanel
            // 
            this.FilterPanel.Controls.Add(this.comboFilter4);
            this.FilterPanel.Controls.Add(this.labelFilter4);
            this.FilterPanel.Controls.Add(this.labelFilter1);
            this.FilterPanel.Controls.Add(this.labelFilter3);
            this.FilterPanel.Controls.Add(this.comboFilter1);
            this.FilterPanel.Controls.Add(this.comboFilter2);
            this.FilterPanel.Controls.Add(this.comboFilter3);
            this.FilterPanel.Controls.Add(this.labelFilter2);
            this.FilterPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.FilterPanel.Location = new System.Drawing.Point(0, 98);
            this.FilterPanel.Name = "FilterPanel";
            this.FilterPanel.Size = new System.Drawing.Size(903, 52);
            this.FilterPanel.TabIndex = 11;
            this.FilterPanel.Visible = false;
            // 
            // comboFilter4
            // 
            this.comboFilter4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboFilter4.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboFilter4.FormattingEnabled = true;
            this.comboFilter4.Location = new System.Drawing.Point(738, 13);
            this.comboFilter4.Name = "comboFilter4";
            this.comboFilter4.Size = new System.Drawing.Size(127, 28);
            this.comboFilter4.TabIndex = 9;
            this.comboFilter4.Visible = false;
            this.comboFilter4.SelectedIndexChanged += new System.EventHandler(this.comboFilter4_SelectedIndexChanged);
            // 
            // labelFilter4
            // 
            this.labelFilter4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFilter4.Location = new System.Drawing.Point(667, 9);
            this.labelFilter4.Name = "labelFilter4";
            this.labelFilter4.Size = new System.Drawing.Size(65, 37);
            this.labelFilter4.TabIndex = 8;
            this.labelFilter4.Text = "Canister:";
            this.labelFilter4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelFilter4.Visible = false;
            // 
            // labelFilter1
            // 
            this.labelFilter1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFilter1.Location = new System.Drawing.Point(3, 9);
            this.labelFilter1.Name = "labelFilter1";
            this.labelFilter1.Size = new System.Drawing.Size(57, 37);
            this.labelFilter1.TabIndex = 3;
            this.labelFilter1.Text = "Canister:";
            this.labelFilter1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelFilter1.Visible = false;
            // 
            // labelFilter3
            // 
            this.labelFilter3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFilter3.Location = new System.Drawing.Point(418, 9);
            this.labelFilter3.Name = "labelFilter3";
            this.labelFilter3.Size = new System.Drawing.Size(66, 37);
            this.labelFilter3.TabIndex = 7;
            this.labelFilter3.Text = "Canister:";
            this.labelFilter3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelFilter3.Visible = false;
            // 
            // comboFilter1
            // 
            this.comboFilter1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboFilter1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboFilter1.FormattingEnabled = true;
            this.comboFilter1.Location = new System.Drawing.Point(66, 13);
            this.comboFilter1.Name = "comboFilter1";
            this.comboFilter1.Size = new System.Drawing.Size(132, 28);
            this.comboFilter1.TabIndex = 2;
            this.comboFilter1.Visible = false;
            this.comboFilter1.SelectedIndexChanged += new System.EventHandler(this.comboFilter_SelectedIndexChanged);
            // 
            // comboFilter2
            // 
            this.comboFilter2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboFilter2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboFilter2.FormattingEnabled = true;
            this.comboFilter2.Location = new System.Drawing.Point(278, 13);
            this.comboFilter2.Name = "comboFilter2";
            this.comboFilter2.Size = new System.Drawing.Size(134, 28);
            this.comboFilter2.TabIndex = 4;
            this.comboFilter2.Visible = false;
            this.comboFilter2.SelectedIndexChanged += new System.EventHandler(this.comboFilter2_SelectedIndexChanged);
            // 
            // comboFilter3
            // 
            this.comboFilter3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboFilter3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboFilter3.FormattingEnabled = true;
            this.comboFilter3.Location = new System.Drawing.Point(490, 13);
            this.comboFilter3.Name = "comboFilter3";
            this.comboFilter3.Size = new System.Drawing.Size(171, 28);
            this.comboFilter3.TabIndex = 6;
            this.comboFilter3.Visible = false;
            this.comboFilter3.SelectedIndexChanged += new System.EventHandler(this.comboFilter3_SelectedIndexChanged);
            // 
            // labelFilter2
            // 
            this.labelFilter2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFilter2.Location = new System.Drawing.Point(204, 9);
            this.labelFilter2.Name = "labelFilter2";
            this.labelFilter2.Size = new System.Drawing.Size(68, 37);
            this.labelFilter2.TabIndex = 5;
            this.labelFilter2.Text = "Canister:";
            this.labelFilter2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelFilter2.Visible = false;
            // 
            // reportViewer1
            // 
            this.reportViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportViewer1.Location = new System.Drawing.Point(0, 150);
            this.reportViewer1.Name = "reportViewer1";
            this.reportViewer1.Size = new System.Drawing.Size(903, 419);
            this.reportViewer1.TabIndex = 12;
            this.reportViewer1.RenderingComplete += new Microsoft.Reporting.WinForms.RenderingCompleteEventHandler(this.reportViewer1_RenderingComplete);

            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBar1.LargeChange = 100;
            this.vScrollBar1.Location = new System.Drawing.Point(855, 150);
            this.vScrollBar1.Name = "vScrollBar1";
            this.vScrollBar1.Size = new System.Drawing.Size(48, 419);
            this.vScrollBar1.SmallChange = 10;
            this.vScrollBar1.TabIndex = 13;
            this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar1_Scroll);
            // 
            // ReportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(903, 603);
            this.Controls.Add(this.vScrollBar1);
            this.Controls.Add(this.reportViewer1);
            this.Controls.Add(this.FilterPanel);
            this.Controls.Add(this.GroupPanel);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusPanel);
            this.Name = "ReportForm";
            this.Text = "RaltaVan";
            this.Load += new System.EventHandler(this.ReportForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormAMSReports_FormClosed);
            this.SystemColorsChanged += new System.EventHandler(this.FormAMSReports_SystemColorsChanged);
            this.Resize += new System.EventHandler(this.FormAMSReports_Resize);
            this.statusPanel.ResumeLayout(false);
            this.statusPanel.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.GroupPanel.ResumeLayout(false);
            this.GroupPanel.PerformLayout();
            this.FilterPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
