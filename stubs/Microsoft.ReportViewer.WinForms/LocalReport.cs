// Stand-in for Microsoft.Reporting.WinForms.LocalReport and the small types around it, written from
// this project's calls (PrintReport, ReportForm, ReportViewModel). It is not a report engine: it reads
// the RDLC for its parameters and the fields of the "ReportDataSet" data set, and lists the report's
// title, parameters and one text line per data row under the field names (see PlainPdf).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;

namespace Microsoft.Reporting.WinForms
{
    public delegate Stream CreateStreamCallback(string name, string extension, Encoding encoding, string mimeType, bool willSeek);

    public delegate void SubreportProcessingEventHandler(object sender, SubreportProcessingEventArgs e);

    public sealed class LocalReport : IDisposable
    {
        private const string MainDataSet = "ReportDataSet";
        private readonly Dictionary<string, ReportParameter> m_parameters = new Dictionary<string, ReportParameter>();
        private string m_embeddedResource;
        private Assembly m_resourceAssembly;

        public string ReportPath { get; set; }

        /// <summary>
        /// A manifest resource of the assembly that sets it; used instead of ReportPath when set.
        /// </summary>
        public string ReportEmbeddedResource
        {
            get { return m_embeddedResource; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_embeddedResource = value;
                m_resourceAssembly = Assembly.GetCallingAssembly();
            }
        }

        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();

        /// <summary>
        /// Never raised: this stand-in does not render subreports.
        /// </summary>
        public event SubreportProcessingEventHandler SubreportProcessing;

        /// <summary>
        /// Sets or replaces the values of the named parameters; they are checked against the
        /// definition when the report is rendered.
        /// </summary>
        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (var p in parameters)
                m_parameters[p.Name] = p;
        }

        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding,
            out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            // Only PDF renders to bytes here, and any other format throws, while the library's
            // LocalReport also renders formats such as Excel, Word and Image.
            if (!string.Equals(format, "PDF", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentOutOfRangeException(nameof(format), format, "Only the PDF format renders to bytes.");
            XmlDocument definition = LoadDefinition();
            var layout = new PageLayout(definition, deviceInfo);
            // The PDF holds only the title, parameter lines, field names and data rows as plain
            // text, not the report's own layout, which the library renders.
            byte[] pdf = PlainPdf.Write(PlainPdf.Pages(Content(definition), layout), layout);
            mimeType = "application/pdf";
            encoding = null;
            fileNameExtension = "pdf";
            streams = new string[0];
            // Warnings are always empty here, while the library can return rendering warnings.
            warnings = new Warning[0];
            return pdf;
        }

        /// <summary>
        /// Page by page: each page is written as a one-page PDF to its own stream from the callback.
        /// </summary>
        public void Render(string format, string deviceInfo, CreateStreamCallback createStream, out Warning[] warnings)
        {
            // Only the Image format is accepted and each page comes out as PDF bytes, whereas the
            // library renders Image pages as image data.
            if (!string.Equals(format, "Image", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentOutOfRangeException(nameof(format), format, "Only the Image format renders to streams.");
            XmlDocument definition = LoadDefinition();
            var layout = new PageLayout(definition, deviceInfo);
            var pages = PlainPdf.Pages(Content(definition), layout);
            for (int i = 0; i < pages.Count; i++)
            {
                byte[] page = PlainPdf.Write(pages.GetRange(i, 1), layout);
                createStream(ReportName() + "_" + (i + 1), "pdf", null, "application/pdf", false).Write(page, 0, page.Length);
            }
            warnings = new Warning[0];
        }

        public void Dispose()
        {
            DataSources.Clear();
        }

        internal ReportContent Content()
        {
            return Content(LoadDefinition());
        }

        private string ReportName()
        {
            return Path.GetFileNameWithoutExtension(m_embeddedResource ?? ReportPath);
        }

        private XmlDocument LoadDefinition()
        {
            try
            {
                var doc = new XmlDocument();
                if (m_embeddedResource != null)
                {
                    using (Stream s = m_resourceAssembly.GetManifestResourceStream(m_embeddedResource))
                    {
                        if (s == null)
                            throw new FileNotFoundException($"The embedded report definition '{m_embeddedResource}' was not found.");
                        doc.Load(s);
                    }
                }
                else if (string.IsNullOrEmpty(ReportPath))
                    throw new InvalidOperationException("The report definition has not been specified.");
                else
                    doc.Load(ReportPath);
                if (doc.DocumentElement.LocalName != "Report")
                    throw new InvalidDataException($"'{ReportName()}' is not a report definition.");
                return doc;
            }
            catch (Exception e)
            {
                throw new LocalProcessingException("An error occurred during local report processing.", e);
            }
        }

        private ReportContent Content(XmlDocument doc)
        {
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("r", doc.DocumentElement.NamespaceURI);
            var content = new ReportContent();
            string title = doc.SelectSingleNode("/r:Report/r:Body/r:ReportItems/r:Textbox/r:Value", ns)?.InnerText;
            // A title written as an expression is not evaluated, and the report's name is shown
            // instead, while the library evaluates report expressions.
            content.Title = string.IsNullOrEmpty(title) || title.StartsWith("=") ? ReportName() : title;

            var declared = doc.SelectNodes("/r:Report/r:ReportParameters/r:ReportParameter", ns).Cast<XmlElement>().ToList();
            string undeclared = m_parameters.Keys.FirstOrDefault(name => !declared.Any(p => p.GetAttribute("Name") == name));
            if (undeclared != null)
                Fail($"An attempt was made to set a report parameter '{undeclared}' that is not defined in this report.");
            foreach (XmlElement p in declared)
            {
                string name = p.GetAttribute("Name");
                ReportParameter set;
                string value = m_parameters.TryGetValue(name, out set) ? string.Join(", ", set.Values.Cast<string>())
                    : p.SelectSingleNode("r:DefaultValue/r:Values/r:Value", ns)?.InnerText;
                if (value == null && p.SelectSingleNode("r:DefaultValue", ns) == null)
                    Fail($"The '{name}' parameter is missing a value.");
                content.Parameters.Add(name + ": " + value);
            }

            // Only the fields of the data set named ReportDataSet are read, and other data sets
            // are ignored, while the library processes every data set the report uses and needs a
            // source for each.
            var fields = doc.SelectNodes($"/r:Report/r:DataSets/r:DataSet[@Name='{MainDataSet}']/r:Fields/r:Field", ns).Cast<XmlElement>().ToList();
            if (fields.Count == 0)
                return content;
            ReportDataSource source = DataSources.FirstOrDefault(d => d.Name == MainDataSet);
            if (source == null)
                Fail($"A data source instance has not been supplied for the data source '{MainDataSet}'.");
            content.Header = string.Join(" | ", fields.Select(f => f.GetAttribute("Name")));
            var dataFields = fields.Select(f => f.SelectSingleNode("r:DataField", ns)?.InnerText).ToList();
            IEnumerable items = source.Value is DataTable table ? table.Rows : source.Value as IEnumerable ?? new object[0];
            foreach (object item in items)
                content.Rows.Add(string.Join(" | ", dataFields.Select(f => Cell(item, f))));
            return content;
        }

        private static string Cell(object item, string dataField)
        {
            if (dataField == null)
                return "";
            if (item is DataRowView view)
                item = view.Row;
            object value;
            if (item is DataRow row)
                value = row.Table.Columns.Contains(dataField) ? row[dataField] : "#Error";
            else
            {
                PropertyInfo property = item?.GetType().GetProperty(dataField);
                value = property == null ? "#Error" : property.GetValue(item, null);
            }
            return value == null || value is DBNull ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        private static void Fail(string message)
        {
            throw new LocalProcessingException("An error occurred during local report processing.", new InvalidOperationException(message));
        }
    }

    /// <summary>
    /// What the stand-in shows of a report: a title, "name: value" per parameter, the field names
    /// and one line per data row.
    /// </summary>
    internal sealed class ReportContent
    {
        public string Title;
        public readonly List<string> Parameters = new List<string>();
        public string Header;
        public readonly List<string> Rows = new List<string>();

        public IEnumerable<string> Lines()
        {
            var lines = new List<string> { Title };
            lines.AddRange(Parameters);
            if (Header != null)
                lines.Add(Header);
            lines.AddRange(Rows);
            return lines;
        }
    }

    public sealed class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    public sealed class ReportDataSource
    {
        public ReportDataSource()
        {
        }

        public ReportDataSource(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        /// <summary>
        /// A DataTable (its rows) or an IEnumerable of objects (their properties).
        /// </summary>
        public object Value { get; set; }
    }

    public sealed class ReportParameter
    {
        public ReportParameter(string name, string value)
            : this(name, value, true)
        {
        }

        public ReportParameter(string name, string value, bool visible)
        {
            Name = name;
            Values.Add(value);
            Visible = visible;
        }

        public string Name { get; set; }
        public StringCollection Values { get; } = new StringCollection();
        public bool Visible { get; set; }
    }

    public sealed class Warning
    {
    }

    public sealed class LocalProcessingException : Exception
    {
        public LocalProcessingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public sealed class SubreportProcessingEventArgs : EventArgs
    {
        public SubreportProcessingEventArgs(string reportPath, IList<string> dataSourceNames)
        {
            ReportPath = reportPath;
            DataSourceNames = dataSourceNames;
        }

        public string ReportPath { get; }
        public IList<string> DataSourceNames { get; }
        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();
    }
}
