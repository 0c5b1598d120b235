/*
 * Defines a typed data set with a nested table and a nested row class. The table has five columns:
 * four strings and a decimal COUNTEVENTS. The row class exposes each column as a property that
 * casts the row indexer. The table's overrides make every row it creates a ScannerVerifyRow, so
 * the cast in NewScannerVerifyRow holds.
 */
using System.Data;

namespace BRILEVIO.Data.DataLayer.DataSets
{
    /// <summary>
    /// Typed data set of the Scanner Verification report: dispenses counted per node, user and verification source.
    /// </summary>
    public class ScannerVerify : DataSet
    {
        public class ScannerVerifyDataTable : TypedTableBase<ScannerVerifyRow>
        {
            public ScannerVerifyDataTable()
            {
                // Column names are kept exactly as written, including KEYUNIQUEUE, CONCATUNSERNAME
                // and TRANACTIONSOURCE, because the row properties index by these same strings.
                TableName = "ScannerVerify";
                Columns.Add("DTNODENAME", typeof(string));
                Columns.Add("KEYUNIQUEUE", typeof(string));
                Columns.Add("CONCATUNSERNAME", typeof(string));
                Columns.Add("TRANACTIONSOURCE", typeof(string));
                Columns.Add("COUNTEVENTS", typeof(decimal));
            }

            public ScannerVerifyRow NewScannerVerifyRow()
            {
                return (ScannerVerifyRow)NewRow();
            }

            public void AddScannerVerifyRow(ScannerVerifyRow row)
            {
                // A row from NewScannerVerifyRow stays detached until it is added here.
                Rows.Add(row);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ScannerVerifyRow(builder);
            }

            protected override System.Type GetRowType()
            {
                return typeof(ScannerVerifyRow);
            }
        }

        public class ScannerVerifyRow : DataRow
        {
            internal ScannerVerifyRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Reading a column that holds DBNull throws InvalidCastException; check IsNull first.
            /// </summary>
            public string DTNODENAME { get { return (string)this["DTNODENAME"]; } set { this["DTNODENAME"] = value; } }
            public string KEYUNIQUEUE { get { return (string)this["KEYUNIQUEUE"]; } set { this["KEYUNIQUEUE"] = value; } }
            public string CONCATUNSERNAME { get { return (string)this["CONCATUNSERNAME"]; } set { this["CONCATUNSERNAME"] = value; } }
            public string TRANACTIONSOURCE { get { return (string)this["TRANACTIONSOURCE"]; } set { this["TRANACTIONSOURCE"] = value; } }
            /// <summary>
            /// The only numeric column; its getter casts to decimal.
            /// </summary>
            public decimal COUNTEVENTS { get { return (decimal)this["COUNTEVENTS"]; } set { this["COUNTEVENTS"] = value; } }
        }
    }
}
