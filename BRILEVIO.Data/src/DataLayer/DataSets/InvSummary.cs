/*
 * Defines a typed data set with a nested table and a nested row class. The table declares 25
 * columns, among them a DateTime EXPIRATIONDATE and several decimal keys. The row class reads and
 * writes each column through a property that casts the row indexer. The table's overrides make
 * every row it creates an InventorySummaryRow, whether the row comes from NewInventorySummaryRow
 * or from loading data. A row is created detached, filled through its properties, and then
 * attached with AddInventorySummaryRow.
 */
using System.Data;

namespace BRILEVIO.Data.DataLayer.DataSets
{
    /// <summary>
    /// Typed data set of the Inventory Summary report: one row per active pocket of the department.
    /// </summary>
    public class InvSummary : DataSet
    {
        /// <summary>
        /// TypedTableBase&lt;InventorySummaryRow&gt; lets code enumerate the table as typed rows,
        /// with LINQ for example, without casting each DataRow.
        /// </summary>
        public class InventorySummaryDataTable : TypedTableBase<InventorySummaryRow>
        {
            public InventorySummaryDataTable()
            {
                // Columns are added in this order under these exact names. The row properties
                // index by the same strings, so renaming a column here without renaming it there
                // makes that property throw ArgumentException.
                TableName = "InventorySummary";
                Columns.Add("LOCATIONNUMBER", typeof(string));
                Columns.Add("LOCATIONKEY", typeof(decimal));
                Columns.Add("SUPPLYTRADENAME", typeof(string));
                Columns.Add("SUPPLYGENERICNAME", typeof(string));
                Columns.Add("SUPPLYKEY", typeof(decimal));
                Columns.Add("SUPPLYSTRENGTH", typeof(string));
                Columns.Add("SUPPLYSIZEUNITS", typeof(string));
                Columns.Add("SUPPLYSIZE", typeof(string));
                Columns.Add("CABINETKEY", typeof(decimal));
                Columns.Add("CABINETDESCRIPTION", typeof(string));
                Columns.Add("SEQUENCENUMBER", typeof(decimal));
                Columns.Add("SUPPLYPOSITIONKEY", typeof(decimal));
                Columns.Add("SPDESCRIPTION", typeof(string));
                Columns.Add("SPQUANTITY", typeof(decimal));
                Columns.Add("SPMINIMUMQUANTITY", typeof(decimal));
                Columns.Add("SPMAXIMUMQUANTITY", typeof(decimal));
                Columns.Add("LOGICALPOSITION", typeof(decimal));
                Columns.Add("COMPARTMENT", typeof(string));
                Columns.Add("LOTNUMBER", typeof(string));
                // The only column that is neither string nor decimal; its property casts to
                // DateTime.
                Columns.Add("EXPIRATIONDATE", typeof(System.DateTime));
                Columns.Add("ITEMCODE", typeof(string));
                Columns.Add("DEACLASS", typeof(decimal));
                Columns.Add("DESCRIPTION", typeof(string));
                Columns.Add("INVENTORYTYPEKEY", typeof(decimal));
                Columns.Add("INVENTORYSTATUSKEY", typeof(decimal));
            }

            /// <summary>
            /// Builds a detached row with this table's columns. The cast is valid because NewRow
            /// goes through NewRowFromBuilder below.
            /// </summary>
            public InventorySummaryRow NewInventorySummaryRow()
            {
                return (InventorySummaryRow)NewRow();
            }

            public void AddInventorySummaryRow(InventorySummaryRow row)
            {
                // The row becomes part of the table only here, after its properties are set.
                Rows.Add(row);
            }

            /// <summary>
            /// DataTable makes every row through this method, so rows loaded from data are also
            /// InventorySummaryRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new InventorySummaryRow(builder);
            }

            /// <summary>
            /// Must name the same class that NewRowFromBuilder creates.
            /// </summary>
            protected override System.Type GetRowType()
            {
                return typeof(InventorySummaryRow);
            }
        }

        public class InventorySummaryRow : DataRow
        {
            /// <summary>
            /// Internal, so rows are made only by the table, which supplies the builder that binds
            /// the row to these columns.
            /// </summary>
            internal InventorySummaryRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Reading a column that holds DBNull throws InvalidCastException, because DBNull
            /// cannot be cast to string, decimal or DateTime. Check IsNull with the column name
            /// first.
            /// </summary>
            public string LOCATIONNUMBER { get { return (string)this["LOCATIONNUMBER"]; } set { this["LOCATIONNUMBER"] = value; } }
            public decimal LOCATIONKEY { get { return (decimal)this["LOCATIONKEY"]; } set { this["LOCATIONKEY"] = value; } }
            public string SUPPLYTRADENAME { get { return (string)this["SUPPLYTRADENAME"]; } set { this["SUPPLYTRADENAME"] = value; } }
            public string SUPPLYGENERICNAME { get { return (string)this["SUPPLYGENERICNAME"]; } set { this["SUPPLYGENERICNAME"] = value; } }
            public decimal SUPPLYKEY { get { return (decimal)this["SUPPLYKEY"]; } set { this["SUPPLYKEY"] = value; } }
            public string SUPPLYSTRENGTH { get { return (string)this["SUPPLYSTRENGTH"]; } set { this["SUPPLYSTRENGTH"] = value; } }
            public string SUPPLYSIZEUNITS { get { return (string)this["SUPPLYSIZEUNITS"]; } set { this["SUPPLYSIZEUNITS"] = value; } }
            public string SUPPLYSIZE { get { return (string)this["SUPPLYSIZE"]; } set { this["SUPPLYSIZE"] = value; } }
            public decimal CABINETKEY { get { return (decimal)this["CABINETKEY"]; } set { this["CABINETKEY"] = value; } }
            public string CABINETDESCRIPTION { get { return (string)this["CABINETDESCRIPTION"]; } set { this["CABINETDESCRIPTION"] = value; } }
            public decimal SEQUENCENUMBER { get { return (decimal)this["SEQUENCENUMBER"]; } set { this["SEQUENCENUMBER"] = value; } }
            public decimal SUPPLYPOSITIONKEY { get { return (decimal)this["SUPPLYPOSITIONKEY"]; } set { this["SUPPLYPOSITIONKEY"] = value; } }
            public string SPDESCRIPTION { get { return (string)this["SPDESCRIPTION"]; } set { this["SPDESCRIPTION"] = value; } }
            public decimal SPQUANTITY { get { return (decimal)this["SPQUANTITY"]; } set { this["SPQUANTITY"] = value; } }
            public decimal SPMINIMUMQUANTITY { get { return (decimal)this["SPMINIMUMQUANTITY"]; } set { this["SPMINIMUMQUANTITY"] = value; } }
            public decimal SPMAXIMUMQUANTITY { get { return (decimal)this["SPMAXIMUMQUANTITY"]; } set { this["SPMAXIMUMQUANTITY"] = value; } }
            public decimal LOGICALPOSITION { get { return (decimal)this["LOGICALPOSITION"]; } set { this["LOGICALPOSITION"] = value; } }
            public string COMPARTMENT { get { return (string)this["COMPARTMENT"]; } set { this["COMPARTMENT"] = value; } }
            public string LOTNUMBER { get { return (string)this["LOTNUMBER"]; } set { this["LOTNUMBER"] = value; } }
            /// <summary>
            /// A missing expiration date reads as DBNull and throws here instead of returning a
            /// default date.
            /// </summary>
            public System.DateTime EXPIRATIONDATE { get { return (System.DateTime)this["EXPIRATIONDATE"]; } set { this["EXPIRATIONDATE"] = value; } }
            public string ITEMCODE { get { return (string)this["ITEMCODE"]; } set { this["ITEMCODE"] = value; } }
            public decimal DEACLASS { get { return (decimal)this["DEACLASS"]; } set { this["DEACLASS"] = value; } }
            public string DESCRIPTION { get { return (string)this["DESCRIPTION"]; } set { this["DESCRIPTION"] = value; } }
            public decimal INVENTORYTYPEKEY { get { return (decimal)this["INVENTORYTYPEKEY"]; } set { this["INVENTORYTYPEKEY"] = value; } }
            /// <summary>
            /// Setters store the value under the column name through the indexer; nothing here
            /// checks ranges or key values.
            /// </summary>
            public decimal INVENTORYSTATUSKEY { get { return (decimal)this["INVENTORYSTATUSKEY"]; } set { this["INVENTORYSTATUSKEY"] = value; } }
        }
    }
}
