/*
 * Reads an RDLC report definition and collects what a report screen needs: dataset query text,
 * filter and group parameter prompts, date-range, page-break and landscape flags, and subreport
 * queries. SetReportFile loads the XML once and runs a fixed series of readers, each filling its
 * own fields, which the read-only properties expose. The static helpers cover the rest of the
 * work. They run OLE DB queries and turn the entity-escaped comparison operators from the XML back
 * into plain ones first. They also export Excel worksheets to comma- or tab-separated text, delete
 * files, and read nested property values by reflection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml;

namespace NursingWorkStation.Util
{
    public class ReportsHelper
    {
        /// <summary>
        /// Full path of the main report, kept so FillSubreportValue can find subreport files in the
        /// same folder.
        /// </summary>
        private string m_reportFile;
        /// <summary>
        /// Set only when the page is exactly 11in wide and 8.5in high, and never reset to false.
        /// </summary>
        private bool m_bLandscape = false;
        /// <summary>
        /// Seven entries in fixed order: index 0 is ReportDataSet, index 1 is FilterDataSet, and
        /// indexes 2 to 6 are FilterDataSet1 to FilterDataSet5. A dataset missing from the report
        /// leaves an empty string at its index.
        /// </summary>
        private List<string> m_listSQLString = new List<string>();
        /// <summary>
        /// Six entries, the prompts of FilterField1 to FilterField6, with an empty string for each
        /// parameter the report lacks.
        /// </summary>
        private List<string> m_listFilterFields = new List<string>();
        /// <summary>
        /// Two entries, telling whether the ReportFilter and ReportFilter2 parameters exist.
        /// </summary>
        private List<bool> m_listHasReportFilter = new List<bool>();
        /// <summary>
        /// One entry, telling whether the ReportSortField parameter exists.
        /// </summary>
        private List<bool> m_listHasSortField = new List<bool>();
        private string m_groupField = "";
        private bool m_hasDateRange = false;
        private bool m_hasSubreport = false;
        private bool m_hasPageBreak = false;
        /// <summary>
        /// Maps each group option's label to its value, both taken from the GroupField parameter's
        /// valid values.
        /// </summary>
        private Dictionary<string, string> m_GroupValueList = new Dictionary<string, string>();
        /// <summary>
        /// Maps each subreport name to the query text of the dataset of the same name inside that
        /// subreport's file.
        /// </summary>
        private Dictionary<string, string> m_SubReportList = new Dictionary<string, string>();

        public ReportsHelper()
        {
        }

        public bool Landscape
        {
            get { return m_bLandscape; }
        }

        /// <summary>
        /// The properties return the live collections, so changes made by a caller are seen by this
        /// instance.
        /// </summary>
        public List<string> ListSQLString
        {
            get { return m_listSQLString; }
        }
        public List<string> ListFilterFields
        {
            get { return m_listFilterFields; }
        }
        public List<bool> ListHasReportFilter
        {
            get { return m_listHasReportFilter; }
        }
        public List<bool> ListHasSortField
        {
            get { return m_listHasSortField; }
        }
        public string GroupField
        {
            get { return m_groupField; }
        }
        public bool HasDateRange
        {
            get { return m_hasDateRange; }
        }
        public bool HasSubreport
        {
            get { return m_hasSubreport; }
        }
        public bool HasPageBreak
        {
            get { return m_hasPageBreak; }
        }
        public Dictionary<string, string> GroupValueList
        {
            get { return m_GroupValueList; }
        }
        public Dictionary<string, string> SubReportList
        {
            get { return m_SubReportList; }
        }
        /// <summary>
        /// XmlDocument.Load throws on a missing or malformed file before any reader runs. Lists and
        /// dictionaries are only appended to, so a second call on the same instance adds another
        /// set of entries, and the dictionary Adds throw on repeated keys; use one instance per
        /// report. Elements are matched through the pf prefix, so a report in another namespace
        /// yields empty strings and false flags, except CheckPageBreak, which searches by tag name
        /// alone.
        /// </summary>
        public void SetReportFile(string reportFile)
        {
            // Must be set before CheckSubReport runs, because FillSubreportValue derives the
            // subreport folder from it.
            m_reportFile = reportFile;
            XmlDocument doc = new XmlDocument();
            doc.Load(m_reportFile);
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(doc.NameTable);
            namespaceManager.AddNamespace("rd", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
            namespaceManager.AddNamespace("pf", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
            FillSQLQueryValue(doc, namespaceManager);
            FillDateRangeValue(doc, namespaceManager);
            FillGroupValue(doc, namespaceManager);
            FillFilterValue(doc, namespaceManager);
            FillPageValue(doc, namespaceManager);
            CheckPageBreak(doc, namespaceManager);
            CheckSubReport(doc, namespaceManager);
            CheckReportFilter(doc, namespaceManager);
        }

        /// <summary>
        /// InnerXml is compared as exact text, so "11in" by "8.5in" counts as landscape while
        /// "11.0in" or centimetre sizes do not.
        /// </summary>
        private void FillPageValue(XmlDocument doc, XmlNamespaceManager namespaceManager)
        {
            string width = "";
            string height = "";
            string xPath = "/pf:Report/pf:PageWidth";
            XmlNode xmlNode = doc.SelectSingleNode(xPath, namespaceManager);
            if (xmlNode != null) width = xmlNode.InnerXml;
            
            xPath = "/pf:Report/pf:PageHeight";
            xmlNode = doc.SelectSingleNode(xPath, namespaceManager);
            if (xmlNode != null) height = xmlNode.InnerXml;

            if (width == "11in" && height == "8.5in") m_bLandscape = true;
        }

        private void CheckPageBreak(XmlDocument doc, XmlNamespaceManager namespaceManager)
        {
            // GetElementsByTagName searches the whole document regardless of namespace, and
            // indexing an empty result gives null, so a report without the element leaves the flag
            // false. Only the first match is read.
            XmlNode xmlNode = doc.GetElementsByTagName("PageBreakAtEnd")[0];
            if (xmlNode != null)
            {
                string value = xmlNode.InnerXml;
                // The text is lowered first, so "True" and "TRUE" also set the flag.
                if (value.ToLower() == "true") m_hasPageBreak = true;
            }
        }
        private void CheckReportFilter(XmlDocument doc, XmlNamespaceManager namespaceManager)
        {
            // Always appends exactly two entries to the filter list and one to the sort list, so
            // index 0 means ReportFilter and index 1 means ReportFilter2.
            string xPath = "/pf:Report/pf:ReportParameters/pf:ReportParameter[@Name='ReportFilter']";
            XmlNode xmlNode = doc.SelectSingleNode(xPath, namespaceManager);
            if (xmlNode != null) m_listHasReportFilter.Add(true);
            else m_listHasReportFilter.Add(false);

            xPath = "/pf:Report/pf:ReportParameters/pf:ReportParameter[@Name='ReportFilter2']";
            xmlNode = doc.SelectSingleNode(xPath, namespaceManager);
            if (xmlNode != null) m_listHasReportFilter.Add(true);
            else m_listHasReportFilter.Add(false);

            xPath = "/pf:Report/pf:ReportParameters/pf:ReportParameter[@Name='ReportSortField']";
            xmlNode = doc.SelectSingleNode(xPath, namespaceManager);
            if (xmlNode != null) m_listHasSortField.Add(true);
            else m_listHasSortField.Add(false);
        }
        private void CheckSubReport(XmlDocument doc, XmlNamespaceManager namespaceManager)
        {
            // Only direct children of the first List's ReportItems in the body are checked.
            // Subreports placed anywhere else are not found.
            string xPath = "/pf:Report/pf:Body/pf:ReportItems/pf:List/pf:ReportItems";
            XmlNode xmlNodes = doc.SelectSingleNode(xPath, namespaceManager);
            if (xmlNodes != null && xmlNodes.HasChildNodes)
            {
                foreach (XmlNode childNode in xmlNodes.ChildNodes)
                {
                    // A child counts as a subreport when it has a ReportName element. Its named
                    // file is loaded right away, so a missing subreport file throws out of
                    // SetReportFile.
                    XmlNode reportNameNode = childNode.SelectSingleNode("./pf:ReportName", namespaceManager);
                    if (reportNameNode != null)
                    {
                        string subReportName = reportNameNode.InnerXml;
                        string value = FillSubreportValue(subReportName);
                        // A repeated subreport name makes Dictionary.Add throw.
                        m_SubReportList.Add(subReportName, value);
                        m_hasSubreport = true;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the subreport file that sits next to the main report and returns the query text of
        /// the dataset whose name equals the subreport name. It returns an empty string when that
        /// dataset or its CommandText is absent.
        /// </summary>
        private string FillSubreportValue(string reportFile)
        {
            string commandText = "";

            int last = m_reportFile.LastIndexOf('\\');
            // Keeps everything up to and including the last backslash. "C:\Reports\Main.rdlc" with
            // subreport "Detail" gives "C:\Reports\Detail.rdlc". With no backslash, last is -1 and
            // the path is empty, so the name resolves against the current directory.
            string path = m_reportFile.Substring(0, last + 1);

            string subReportFile = path + reportFile + ".rdlc";
            XmlDocument doc = new XmlDocument();

            doc.Load(subReportFile);
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(doc.NameTable);
            namespaceManager.AddNamespace("rd", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
            namespaceManager.AddNamespace("pf", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");

            string xPath = "/pf:Report/pf:DataSets/pf:DataSet[@Name='" + reportFile + "']";
            XmlNode xmlNode = doc.SelectSingleNode(xPath, namespaceManager);
            if (xmlNode != null)
            {
                XmlNode xmlNodeDS = xmlNode.SelectSingleNode("./pf:Query/pf:CommandText", namespaceManager);
                if (xmlNodeDS != null) commandText = xmlNodeDS.InnerXml;
            }
            return commandText;
        }

        private void FillDateRangeValue(XmlDocument doc, XmlNamespaceManager namespaceManager)
        {
            // Only the BeginDate parameter is checked, and its presence alone marks the report as
            // having a date range.
            string xPath = "/pf:Report/pf:ReportParameters/pf:ReportParameter[@Name='BeginDate']";
            XmlNode xmlNode = doc.SelectSingleNode(xPath, namespaceManager);
            if (xmlNode != null)
            {
                m_hasDateRange = true;
            }
        }
        /// <summary>
        /// Takes the GroupField parameter's prompt as the group field name and collects its label
        /// and value pairs. Entries missing either part are skipped, and a repeated label makes
        /// Dictionary.Add throw.
        /// </summary>
        private void FillGroupValue(XmlDocument doc, XmlNamespaceManager namespaceManager)
        {
            string xPath = "/pf:Report/pf:ReportParameters/pf:ReportParameter[@Name='GroupField']";
            XmlNode xmlNodes = doc.SelectSingleNode(xPath, namespaceManager);
            if (xmlNodes != null)
            {
                XmlNode groupNodes = xmlNodes.SelectSingleNode("./pf:Prompt", namespaceManager);
                if (groupNodes != null) m_groupField = groupNodes.InnerXml;

                groupNodes = xmlNodes.SelectSingleNode("./pf:ValidValues/pf:ParameterValues", namespaceManager);
                if (groupNodes != null)
                {
                    foreach (XmlNode childNode in groupNodes.ChildNodes)
                    {
                        XmlNode labelNode = childNode.SelectSingleNode("./pf:Label", namespaceManager);
                        XmlNode valueNode = childNode.SelectSingleNode("./pf:Value", namespaceManager);
                        if (labelNode != null && valueNode != null) m_GroupValueList.Add(labelNode.InnerXml, valueNode.InnerXml);
                    }
                }
            }
        }

        /// <summary>
        /// Six lookups always run in this order, so ListFilterFields always has six entries after
        /// one SetReportFile call.
        /// </summary>
        private void FillFilterValue(XmlDocument doc, XmlNamespaceManager namespaceManager)
        {
            m_listFilterFields.Add(GetFilterField(doc, namespaceManager, "FilterField1"));
            m_listFilterFields.Add(GetFilterField(doc, namespaceManager, "FilterField2"));
            m_listFilterFields.Add(GetFilterField(doc, namespaceManager, "FilterField3"));
            m_listFilterFields.Add(GetFilterField(doc, namespaceManager, "FilterField4"));
            m_listFilterFields.Add(GetFilterField(doc, namespaceManager, "FilterField5"));
            m_listFilterFields.Add(GetFilterField(doc, namespaceManager, "FilterField6"));
        }

        /// <summary>
        /// Returns the parameter's Prompt text, or an empty string when the parameter or its prompt
        /// is absent.
        /// </summary>
        private string GetFilterField(XmlDocument doc, XmlNamespaceManager namespaceManager, string filterField)
        {
            string field = "";

            string xPath = "/pf:Report/pf:ReportParameters/pf:ReportParameter[@Name='" + filterField + "']";
            XmlNode xmlNode = doc.SelectSingleNode(xPath, namespaceManager);
            if (xmlNode != null)
            {
                XmlNode xmlNodeDS = xmlNode.SelectSingleNode("./pf:Prompt", namespaceManager);
                if (xmlNodeDS != null) field = xmlNodeDS.InnerXml;
            }
            return field;
        }

        /// <summary>
        /// Seven lookups always run in this order, so ListSQLString index 0 is always the main
        /// report query.
        /// </summary>
        private void FillSQLQueryValue(XmlDocument doc, XmlNamespaceManager namespaceManager)
        {
            m_listSQLString.Add(GetFilterSQLString(doc, namespaceManager, "ReportDataSet"));
            m_listSQLString.Add(GetFilterSQLString(doc, namespaceManager, "FilterDataSet"));
            m_listSQLString.Add(GetFilterSQLString(doc, namespaceManager, "FilterDataSet1"));
            m_listSQLString.Add(GetFilterSQLString(doc, namespaceManager, "FilterDataSet2"));
            m_listSQLString.Add(GetFilterSQLString(doc, namespaceManager, "FilterDataSet3"));
            m_listSQLString.Add(GetFilterSQLString(doc, namespaceManager, "FilterDataSet4"));
            m_listSQLString.Add(GetFilterSQLString(doc, namespaceManager, "FilterDataSet5"));
        }

        /// <summary>
        /// InnerXml returns the text as markup, so comparison operators come back as &amp;gt; and
        /// &amp;lt;. LoadDataTable and GetAllListItems turn those two back before running the
        /// query.
        /// </summary>
        private string GetFilterSQLString(XmlDocument doc, XmlNamespaceManager namespaceManager, string filterDataSet)
        {
            string commandText = "";

            string xPath = "/pf:Report/pf:DataSets/pf:DataSet[@Name='" + filterDataSet + "']";
            XmlNode xmlNode = doc.SelectSingleNode(xPath, namespaceManager);
            if (xmlNode != null)
            {
                XmlNode xmlNodeDS = xmlNode.SelectSingleNode("./pf:Query/pf:CommandText", namespaceManager);
                if (xmlNodeDS != null) commandText = xmlNodeDS.InnerXml;
            }
            return commandText;
        }

        /// <summary>
        /// Runs the query with a 300-second command timeout and loads every column into a new
        /// table. An OleDbException during execution is logged and the table is returned as loaded
        /// so far, often empty. Failures in Open are outside the try block and propagate to the
        /// caller.
        /// </summary>
        public static DataTable LoadDataTable(string connString, string SQLString)
        {
            DataTable myTable = new DataTable();

            using (System.Data.OleDb.OleDbConnection sqlConn = new System.Data.OleDb.OleDbConnection(connString))
            {
                // Only these two entities are restored; the rest of the text is sent unchanged.
                SQLString = SQLString.Replace("&gt;", ">");
                SQLString = SQLString.Replace("&lt;", "<");
                using (System.Data.OleDb.OleDbCommand sqlComm = new System.Data.OleDb.OleDbCommand(SQLString, sqlConn))
                {
                    sqlComm.CommandTimeout = 300;
                    sqlConn.Open();
                    try
                    {
                        System.Data.OleDb.OleDbDataReader myDataReader = sqlComm.ExecuteReader();
                        myTable.Load(myDataReader);
                        myDataReader.Close();
                    }
                    catch (System.Data.OleDb.OleDbException err)
                    {
                        BRILEVIO.Log.Logging.Error(err.Message);
                    }
                    sqlConn.Close();
                }
            }
            return myTable;
        }
        /// <summary>
        /// Returns the first column of every row as text, with database nulls turned into the
        /// literal "&lt;null&gt;" so they stay distinguishable from empty strings. Error handling
        /// matches LoadDataTable: an execution error is logged and the items read so far are
        /// returned.
        /// </summary>
        public static string[] GetAllListItems(string connString, string SQLString)
        {
            List<string> myList = new List<string>();

            using (System.Data.OleDb.OleDbConnection sqlConn = new System.Data.OleDb.OleDbConnection(connString))
            {
                SQLString = SQLString.Replace("&gt;", ">");
                SQLString = SQLString.Replace("&lt;", "<");
                using (System.Data.OleDb.OleDbCommand sqlComm = new System.Data.OleDb.OleDbCommand(SQLString, sqlConn))
                {
                    sqlComm.CommandTimeout = 300;
                    sqlConn.Open();
                    try
                    {
                        System.Data.OleDb.OleDbDataReader myDataReader = sqlComm.ExecuteReader();
                        while (myDataReader.Read())
                        {
                            string item = myDataReader[0].ToString();
                            if (myDataReader[0].Equals(DBNull.Value)) item = "<null>";
                            myList.Add(item);
                        }
                        myDataReader.Close();
                    }
                    catch (System.Data.OleDb.OleDbException err)
                    {
                        BRILEVIO.Log.Logging.Error(err.Message);
                    }
                    sqlConn.Close();
                }
            }
            return myList.ToArray();
        }

        /// <summary>
        /// Reads one worksheet of an .xls file through the Jet 4.0 OLE DB provider and writes it as
        /// quoted, comma-terminated lines. For a row of A and B, the line is "A","B", with a
        /// trailing comma. skipHeader is passed straight in as the HDR value, and IMEX=1 makes
        /// mixed-type columns read as text.
        /// </summary>
        public static void convertExcelToCSV(string sourceFile, string worksheetName, string targetFile, string skipHeader)
        {
            string connStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourceFile + ";Extended Properties=\"Excel 8.0;HDR=" + skipHeader + ";IMEX=1\"";
            System.Data.OleDb.OleDbConnection dataConnection = null;
            StreamWriter wrt = null;
            System.Data.OleDb.OleDbCommand cmd = null;
            System.Data.OleDb.OleDbDataAdapter da = null;

            try
            {
                dataConnection = new System.Data.OleDb.OleDbConnection(connStr);
                dataConnection.Open();
                // Any ']' is removed from the worksheet name so it cannot close the bracket early.
                // A null name becomes empty, and '$' is appended because the provider addresses
                // sheets that way.
                cmd = new System.Data.OleDb.OleDbCommand("SELECT * FROM [" + (worksheetName ?? "").Replace("]", "") + "$]", dataConnection);
                cmd.CommandType = CommandType.Text;
                wrt = new StreamWriter(targetFile);
                da = new System.Data.OleDb.OleDbDataAdapter(cmd);
                DataTable dt = new DataTable();
                da.Fill(dt);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string itemStr = "";
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        itemStr = itemStr + '\"' + dt.Rows[i][j].ToString() + "\",";
                    }
                    wrt.WriteLine(itemStr);
                }
            }
            catch (Exception ex)
            {
                BRILEVIO.Log.Logging.Fatal(ex);
            }
            finally
            {
                // Runs whether or not an exception was thrown, so the connection is closed and
                // each object created before a failure is disposed.
                if (dataConnection != null && dataConnection.State == ConnectionState.Open)
                    dataConnection.Close();
                dataConnection?.Dispose();
                cmd?.Dispose();
                da?.Dispose();
                wrt?.Close();
                wrt?.Dispose();
            }
        }

        /// <summary>
        /// Same flow as convertExcelToCSV, but each quoted field is followed by a tab instead of a
        /// comma.
        /// </summary>
        public static void convertExcelToTTX(string sourceFile, string worksheetName, string targetFile, string skipHeader)
        {
            string connStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + sourceFile + ";Extended Properties=\"Excel 8.0;HDR=" + skipHeader + ";IMEX=1\"";
            System.Data.OleDb.OleDbConnection dataConnection = null;
            StreamWriter wrt = null;
            System.Data.OleDb.OleDbCommand cmd = null;
            System.Data.OleDb.OleDbDataAdapter da = null;

            try
            {
                dataConnection = new System.Data.OleDb.OleDbConnection(connStr);
                dataConnection.Open();
                cmd = new System.Data.OleDb.OleDbCommand("SELECT * FROM [" + (worksheetName ?? "").Replace("]", "") + "$]", dataConnection);
                cmd.CommandType = CommandType.Text;
                wrt = new StreamWriter(targetFile);
                da = new System.Data.OleDb.OleDbDataAdapter(cmd);
                DataTable dt = new DataTable();
                da.Fill(dt);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string itemStr = "";
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        itemStr = itemStr + '\"' + dt.Rows[i][j].ToString() + "\"\t"; //tab delimited
                    }
                    wrt.WriteLine(itemStr);
                }
            }
            catch (Exception ex)
            {
                BRILEVIO.Log.Logging.Fatal(ex);
            }
            finally
            {
                if (dataConnection != null && dataConnection.State == ConnectionState.Open)
                    dataConnection.Close();
                dataConnection?.Dispose();
                cmd?.Dispose();
                da?.Dispose();
                wrt?.Close();
                wrt?.Dispose();
            }
        }

        /// <summary>
        /// Clears the read-only attribute first, because File.Delete throws on read-only files. A
        /// file that does not exist is a no-op.
        /// </summary>
        public static void DeleteFile(string filename)
        {
            if (File.Exists(filename))
            {
                FileAttributes attribute = File.GetAttributes(filename);
                attribute = attribute & ~FileAttributes.ReadOnly;
                File.SetAttributes(filename, attribute);
                File.Delete(filename);
            }
        }

        /// <summary>
        /// Follows a dot-separated path of public or non-public instance properties. For example,
        /// "Patient.Name" reads instance.Patient and then that object's Name. An empty or null path
        /// returns the instance itself.
        /// </summary>
        public static object GetPropertyValue(object instance, string path)
        {
            if (String.IsNullOrEmpty(path))
                return instance;

            foreach (var part in path.Split('.'))
            {
                var type = instance.GetType();
                var propertyInfo = type.GetProperty(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);
                // The assert only acts in debug builds. In release builds an unknown property name
                // leaves propertyInfo null, and the next line throws NullReferenceException, as
                // does a null value partway along the path.
                System.Diagnostics.Debug.Assert(propertyInfo != null, $"Can't find property {part} in object of type {type.FullName}.");
                instance = propertyInfo.GetValue(instance, null);
            }

            return instance;
        }
    }
}
