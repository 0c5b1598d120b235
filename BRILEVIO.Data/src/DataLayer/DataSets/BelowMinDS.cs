/*
 * Defines a typed data set with a nested table and a nested row class. The table declares 24
 * columns by name and CLR type. The row class reads and writes each column through a property that
 * casts the row indexer. The table's overrides make every row it creates a BelowMinRow, whether
 * the row comes from NewBelowMinRow or from loading data, so casts to that type hold. A row is
 * created detached, filled through its properties, and then attached with AddBelowMinRow.
 */
using System.Data;

namespace BRILEVIO.Data.DataLayer.DataSets
{
    /// <summary>
    /// Typed data set of the Below Minimum report: one row per active pocket under its minimum.
    /// </summary>
    public class BelowMinDS : DataSet
    {
        /// <summary>
        /// Deriving from TypedTableBase&lt;BelowMinRow&gt; lets code enumerate and query the table
        /// as BelowMinRow items, with LINQ for example, instead of as plain DataRow.
        /// </summary>
        public class BelowMinDataTable : TypedTableBase<BelowMinRow>
        {
            public BelowMinDataTable()
            {
                // Each Columns.Add below fixes a column name. The row properties index by the same
                // strings, so renaming a column means changing both places.
                TableName = "BelowMin";
                Columns.Add("SUPPLYTRADENAME", typeof(string));
                Columns.Add("SUPPLYGENERICNAME", typeof(string));
                Columns.Add("LOCATIONNUMBER", typeof(string));
                Columns.Add("CABINETDESCRIPTION", typeof(string));
                Columns.Add("SPQUANTITY", typeof(decimal));
                Columns.Add("SPMINIMUMQUANTITY", typeof(decimal));
                Columns.Add("SPMAXIMUMQUANTITY", typeof(decimal));
                Columns.Add("SPDESCRIPTION", typeof(string));
                Columns.Add("INVENTORYTYPEKEY", typeof(decimal));
                Columns.Add("ITEMCODE", typeof(string));
                Columns.Add("SUPPLYSIZE", typeof(string));
                Columns.Add("SUPPLYSIZEUNITS", typeof(string));
                Columns.Add("SUPPLYKEY", typeof(decimal));
                Columns.Add("SUPPLYSTRENGTH", typeof(string));
                Columns.Add("LOGICALPOSITION", typeof(decimal));
                Columns.Add("SEQUENCENUMBER", typeof(decimal));
                Columns.Add("EXPR1", typeof(decimal));
                Columns.Add("DEACLASS", typeof(decimal));
                Columns.Add("INVENTORYSTATUSKEY", typeof(decimal));
                Columns.Add("CONTROLLERCONFIGURATION", typeof(string));
                Columns.Add("SUPPLYPOSTATUS", typeof(string));
                Columns.Add("COMPARTMENT", typeof(string));
                Columns.Add("LOTNUMBER", typeof(string));
                Columns.Add("DESCRIPTION", typeof(string));
            }

            /// <summary>
            /// Creates a row with this table's schema but does not add it to the table. The cast
            /// holds because NewRow builds rows through NewRowFromBuilder.
            /// </summary>
            public BelowMinRow NewBelowMinRow()
            {
                return (BelowMinRow)NewRow();
            }

            public void AddBelowMinRow(BelowMinRow row)
            {
                // The row joins Rows only here, after its properties are set; until then it stays
                // detached.
                Rows.Add(row);
            }

            /// <summary>
            /// DataTable creates every row through this method, so rows from NewRow and rows from
            /// loading data are all BelowMinRow.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new BelowMinRow(builder);
            }

            /// <summary>
            /// Reports the row type that NewRowFromBuilder creates; the two overrides must name the
            /// same class.
            /// </summary>
            protected override System.Type GetRowType()
            {
                return typeof(BelowMinRow);
            }
        }

        public class BelowMinRow : DataRow
        {
            /// <summary>
            /// Internal, so rows are only made through the table, which passes the builder that
            /// ties the row to its columns.
            /// </summary>
            internal BelowMinRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each property casts the stored object to the column's type. A column holding DBNull
            /// throws InvalidCastException when read, so check IsNull with the column name first
            /// when a value may be missing.
            /// </summary>
            public string SUPPLYTRADENAME { get { return (string)this["SUPPLYTRADENAME"]; } set { this["SUPPLYTRADENAME"] = value; } }
            public string SUPPLYGENERICNAME { get { return (string)this["SUPPLYGENERICNAME"]; } set { this["SUPPLYGENERICNAME"] = value; } }
            public string LOCATIONNUMBER { get { return (string)this["LOCATIONNUMBER"]; } set { this["LOCATIONNUMBER"] = value; } }
            public string CABINETDESCRIPTION { get { return (string)this["CABINETDESCRIPTION"]; } set { this["CABINETDESCRIPTION"] = value; } }
            public decimal SPQUANTITY { get { return (decimal)this["SPQUANTITY"]; } set { this["SPQUANTITY"] = value; } }
            public decimal SPMINIMUMQUANTITY { get { return (decimal)this["SPMINIMUMQUANTITY"]; } set { this["SPMINIMUMQUANTITY"] = value; } }
            public decimal SPMAXIMUMQUANTITY { get { return (decimal)this["SPMAXIMUMQUANTITY"]; } set { this["SPMAXIMUMQUANTITY"] = value; } }
            public string SPDESCRIPTION { get { return (string)this["SPDESCRIPTION"]; } set { this["SPDESCRIPTION"] = value; } }
            public decimal INVENTORYTYPEKEY { get { return (decimal)this["INVENTORYTYPEKEY"]; } set { this["INVENTORYTYPEKEY"] = value; } }
            public string ITEMCODE { get { return (string)this["ITEMCODE"]; } set { this["ITEMCODE"] = value; } }
            public string SUPPLYSIZE { get { return (string)this["SUPPLYSIZE"]; } set { this["SUPPLYSIZE"] = value; } }
            public string SUPPLYSIZEUNITS { get { return (string)this["SUPPLYSIZEUNITS"]; } set { this["SUPPLYSIZEUNITS"] = value; } }
            public decimal SUPPLYKEY { get { return (decimal)this["SUPPLYKEY"]; } set { this["SUPPLYKEY"] = value; } }
            public string SUPPLYSTRENGTH { get { return (string)this["SUPPLYSTRENGTH"]; } set { this["SUPPLYSTRENGTH"] = value; } }
            public decimal LOGICALPOSITION { get { return (decimal)this["LOGICALPOSITION"]; } set { this["LOGICALPOSITION"] = value; } }
            public decimal SEQUENCENUMBER { get { return (decimal)this["SEQUENCENUMBER"]; } set { this["SEQUENCENUMBER"] = value; } }
            public decimal EXPR1 { get { return (decimal)this["EXPR1"]; } set { this["EXPR1"] = value; } }
            public decimal DEACLASS { get { return (decimal)this["DEACLASS"]; } set { this["DEACLASS"] = value; } }
            public decimal INVENTORYSTATUSKEY { get { return (decimal)this["INVENTORYSTATUSKEY"]; } set { this["INVENTORYSTATUSKEY"] = value; } }
            public string CONTROLLERCONFIGURATION { get { return (string)this["CONTROLLERCONFIGURATION"]; } set { this["CONTROLLERCONFIGURATION"] = value; } }
            public string SUPPLYPOSTATUS { get { return (string)this["SUPPLYPOSTATUS"]; } set { this["SUPPLYPOSTATUS"] = value; } }
            public string COMPARTMENT { get { return (string)this["COMPARTMENT"]; } set { this["COMPARTMENT"] = value; } }
            public string LOTNUMBER { get { return (string)this["LOTNUMBER"]; } set { this["LOTNUMBER"] = value; } }
            /// <summary>
            /// If a property's name string differs from the one given to Columns.Add, the indexer
            /// throws ArgumentException because no such column exists.
            /// </summary>
            public string DESCRIPTION { get { return (string)this["DESCRIPTION"]; } set { this["DESCRIPTION"] = value; } }
        }
    }
}
