/*
 * Reads facility settings and two department inventory reports from an Oracle database. Each
 * method opens its own connection, runs one text query and copies each column from the reader,
 * skipping database nulls. PopulateFacilityData writes its row into the shared Facility.Instance
 * object. The two report methods read the current department's key from that same object and
 * return a typed DataTable they fill themselves. Failures are caught and logged rather than
 * thrown, so callers get false, or a table holding whatever rows were read before the error.
 */
using BRILEVIO.Data.Model;
using BRILEVIO.Log;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace BRILEVIO.Data.DataLayer
{
    internal partial class MedServerData
    {

        /// <summary>
        /// Loads the facility row whose key is 1 into the Facility.Instance singleton. It returns
        /// false only when an exception is raised and logged. If the query finds no row, the loop
        /// body never runs, the singleton keeps its earlier values and the method still returns
        /// true.
        /// </summary>
        public bool PopulateFacilityData()
        {
            string sql = @"select facilitykey,
                                duewindow,
                                latewindow,
                                automatedpharmacycheck,
                                pharmacycheckexpiration,
                                nwspreconfig,
                                nwsuserbased,
                                queuepurgehrs,
                                nwsqueueenabled,
                                nwstimeout,
                                nwswasteenabled,
                                numlogintries,
                                newpasswordversion
from facility where facilitykey = 1";
            try
            {
                // The connection string is passed through a NetworkCredential and read back from
                // its Password property, which gives OracleConnection a plain string. The using
                // block closes the connection on every exit, including the catch path.
                using (OracleConnection conn = new OracleConnection(new System.Net.NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    conn.Open();

                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = conn;

                    cmd.CommandText = sql;
                    cmd.CommandType = CommandType.Text;

                    OracleDataReader OracleDR = cmd.ExecuteReader();
                    while (OracleDR.Read())
                    {
                        // Every assignment below writes into the one shared instance, so each row
                        // read would overwrite the previous one; the key filter of 1 limits the
                        // result to that facility's row.
                        BRILEVIO.Data.Model.Facility fac = Facility.Instance;
                        // Columns are looked up by name with GetOrdinal, so the order of the
                        // select list can change without affecting this mapping.
                        int ord = OracleDR.GetOrdinal("FacilityKey");
                        if (!OracleDR.IsDBNull(ord))
                            fac.Key = OracleDR.GetInt32(ord);

                        // The NUMBER value arrives as a decimal and is converted to double for the
                        // window properties; for example, 1.5 stays 1.5.
                        ord = OracleDR.GetOrdinal("DueWindow");
                        if (!OracleDR.IsDBNull(ord))
                            fac.DueWindow = (double)OracleDR.GetDecimal(ord);

                        ord = OracleDR.GetOrdinal("LateWindow");
                        if (!OracleDR.IsDBNull(ord))
                            fac.LateWindow = (double)OracleDR.GetDecimal(ord);
                        ord = OracleDR.GetOrdinal("AutomatedPharmacyCheck");
                        if (!OracleDR.IsDBNull(ord))
                            fac.AutomatedPharmacyCheck = OracleDR.GetString(ord);
                        ord = OracleDR.GetOrdinal("PharmacyCheckExpiration");
                        if (!OracleDR.IsDBNull(ord))
                            fac.PharmacyCheckExpiration = OracleDR.GetDecimal(ord);

                        // For the four flag columns read as strings here and below (nwspreconfig,
                        // nwsuserbased, nwsqueueenabled, nwswasteenabled), a null is stored as
                        // "N". Every other null column leaves whatever value the singleton already
                        // held.
                        ord = OracleDR.GetOrdinal("nwspreconfig");
                        if (!OracleDR.IsDBNull(ord))
                            fac.BRILEVIOPreconfig = OracleDR.GetString(ord);
                        else
                            fac.BRILEVIOPreconfig = "N";

                        ord = OracleDR.GetOrdinal("nwsuserbased");
                        if (!OracleDR.IsDBNull(ord))
                            fac.BRILEVIOUserBased = OracleDR.GetString(ord);
                        else
                            fac.BRILEVIOUserBased = "N";

                        ord = OracleDR.GetOrdinal("QueuePurgeHrs");
                        if (!OracleDR.IsDBNull(ord))
                            fac.BRILEVIOQueuePurgeHrs = OracleDR.GetInt16(ord);

                        ord = OracleDR.GetOrdinal("nwsqueueenabled");
                        if (!OracleDR.IsDBNull(ord))
                            fac.BRILEVIOQueueEnabled = OracleDR.GetString(ord);
                        else
                            fac.BRILEVIOQueueEnabled = "N";

                        ord = OracleDR.GetOrdinal("nwstimeout");
                        if (!OracleDR.IsDBNull(ord))
                            fac.BRILEVIOTimeOut = OracleDR.GetInt16(ord);

                        ord = OracleDR.GetOrdinal("nwswasteenabled");
                        if (!OracleDR.IsDBNull(ord))
                            fac.BRILEVIOWasteEnabled = OracleDR.GetString(ord);
                        else
                            fac.BRILEVIOWasteEnabled = "N";

                        ord = OracleDR.GetOrdinal("numlogintries");
                        if (!OracleDR.IsDBNull(ord))
                            fac.NumLoginTries = OracleDR.GetInt16(ord);

                        ord = OracleDR.GetOrdinal("NewPasswordVersion");
                        if (!OracleDR.IsDBNull(ord))
                            fac.NewPasswordVersion = OracleDR.GetString(ord);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any connection, SQL or conversion error ends here and is reported as false.
                // Properties assigned before the failure stay changed on the singleton.
                Logging.Error(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get all rows for Inventory Department.
        /// </summary>
        /// <returns></returns>
        public DataLayer.DataSets.InvSummary.InventorySummaryDataTable GetInvSummaryForDepartment()
        {
            // The department is taken from Facility.Instance at call time. This lookup sits
            // outside the try block, so an exception raised here reaches the caller instead of
            // being logged.
            int dept = BRILEVIO.Data.Model.Facility.Instance.GetCurrentDepartment(false).Key;
            
            // The table is created before the try so that a table is returned in every handled
            // case: empty when nothing matched, or holding the rows read before an error.
            DataLayer.DataSets.InvSummary.InventorySummaryDataTable InvSType = new DataSets.InvSummary.InventorySummaryDataTable();

            try
            {
                using (OracleConnection conn = new OracleConnection(new System.Net.NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    conn.Open();

                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = conn;
                    // Each active supply position (supplypostatus 'A') is joined through its
                    // controller to a cabinet and to the dt row that carries the department key,
                    // then to its supply and to the cabinet's location. The result has one row per
                    // matching position.
                    string qString = "select l.locationnumber, l.locationkey, s.supplytradename, s.supplygenericname, s.supplykey, s.supplystrength, s.supplysizeunits," +
                " s.supplysize, c.cabinetkey, c.cabinetdescription, ct.sequencenumber, sp.supplypositionkey, sp.spdescription, sp.spquantity, sp.spminimumquantity, " +
                "sp.spmaximumquantity, sp.logicalposition, sp.compartment, sp.lotnumber, sp.expirationdate, s.itemcode, s.deaclass, " +
                "'' as description, sp.inventorytypekey, sp.inventorystatuskey " +
                @"from supplypo sp inner join 
ctrlr ct on sp.controllerkey = ct.controllerkey inner join 
cabinet c on ct.cabinetkey = c.cabinetkey inner join
dt on ct.dtkey = dt.dtkey
inner join supply s on sp.supplykey = s.supplykey
inner join location l on c.locationkey = l.locationkey
where (dt.departmentkey = :departmentKey) and (sp.supplypostatus = 'A')";

                    //set the query and command type
                    cmd.CommandText = qString;
                    cmd.CommandType = CommandType.Text;
                    // Only one bind variable appears in the text, so the default positional
                    // binding matches this parameter to :departmentKey without setting BindByName.
                    cmd.Parameters.Add("departmentKey", dept);

                    OracleDataReader MedDR = cmd.ExecuteReader();
                    while (MedDR.Read())
                    {
                        // The new row is detached until AddInventorySummaryRow runs. Columns that
                        // are null in the database are never assigned and keep the row's defaults.
                        DataLayer.DataSets.InvSummary.InventorySummaryRow r = InvSType.NewInventorySummaryRow();

                        int ord = MedDR.GetOrdinal("LOCATIONNUMBER");
                        if (!MedDR.IsDBNull(ord))
                            r.LOCATIONNUMBER = MedDR.GetString(ord);

                        ord = MedDR.GetOrdinal("LOCATIONKEY");
                        if (!MedDR.IsDBNull(ord))
                            r.LOCATIONKEY = MedDR.GetInt32(ord);

                        ord = MedDR.GetOrdinal("SUPPLYTRADENAME");
                        if (!MedDR.IsDBNull(ord))
                            r.SUPPLYTRADENAME = MedDR.GetString(ord);

                        ord = MedDR.GetOrdinal("SUPPLYGENERICNAME");
                        if (!MedDR.IsDBNull(ord))
                            r.SUPPLYGENERICNAME = MedDR.GetString(ord);

                        ord = MedDR.GetOrdinal("SUPPLYKEY");
                        if (!MedDR.IsDBNull(ord))
                            r.SUPPLYKEY = MedDR.GetInt32(ord);

                        ord = MedDR.GetOrdinal("SUPPLYSTRENGTH");
                        if (!MedDR.IsDBNull(ord))
                            r.SUPPLYSTRENGTH = MedDR.GetString(ord);

                        ord = MedDR.GetOrdinal("SUPPLYSIZEUNITS");
                        if (!MedDR.IsDBNull(ord))
                            r.SUPPLYSIZEUNITS = MedDR.GetString(ord);

                        ord = MedDR.GetOrdinal("SUPPLYSIZE");
                        if (!MedDR.IsDBNull(ord))
                            r.SUPPLYSIZE = MedDR.GetString(ord);

                        ord = MedDR.GetOrdinal("CABINETKEY");
                        if (!MedDR.IsDBNull(ord))
                            r.CABINETKEY = MedDR.GetInt32(ord);

                        ord = MedDR.GetOrdinal("CABINETDESCRIPTION");
                        if (!MedDR.IsDBNull(ord))
                            r.CABINETDESCRIPTION = MedDR.GetString(ord);

                        ord = MedDR.GetOrdinal("SEQUENCENUMBER");
                        if (!MedDR.IsDBNull(ord))
                            r.SEQUENCENUMBER = MedDR.GetInt16(ord);

                        ord = MedDR.GetOrdinal("SUPPLYPOSITIONKEY");
                        if (!MedDR.IsDBNull(ord))
                            r.SUPPLYPOSITIONKEY = MedDR.GetInt32(ord);

                        ord = MedDR.GetOrdinal("SPDESCRIPTION");
                        if (!MedDR.IsDBNull(ord))
                            r.SPDESCRIPTION = MedDR.GetString(ord);

                        ord = MedDR.GetOrdinal("SPQUANTITY");
                        // SPQUANTITY is read as a decimal, while the minimum and maximum
                        // quantities below are read as Int16.
                        if (!MedDR.IsDBNull(ord))
                            r.SPQUANTITY = MedDR.GetDecimal(ord);

                        ord = MedDR.GetOrdinal("SPMINIMUMQUANTITY");
                        if (!MedDR.IsDBNull(ord))
                            r.SPMINIMUMQUANTITY = MedDR.GetInt16(ord);

                        ord = MedDR.GetOrdinal("SPMAXIMUMQUANTITY");
                        if (!MedDR.IsDBNull(ord))
                            r.SPMAXIMUMQUANTITY = MedDR.GetInt16(ord);

                        ord = MedDR.GetOrdinal("LOGICALPOSITION");
                        if (!MedDR.IsDBNull(ord))
                            r.LOGICALPOSITION = MedDR.GetInt16(ord);

                        ord = MedDR.GetOrdinal("COMPARTMENT");
                        if (!MedDR.IsDBNull(ord))
                            r.COMPARTMENT = MedDR.GetString(ord);

                        ord = MedDR.GetOrdinal("LOTNUMBER");
                        if (!MedDR.IsDBNull(ord))
                            r.LOTNUMBER = MedDR.GetString(ord);

                        ord = MedDR.GetOrdinal("EXPIRATIONDATE");
                        // GetOracleDate returns an OracleDate whose Value is the DateTime stored
                        // on the row.
                        if (!MedDR.IsDBNull(ord))
                            r.EXPIRATIONDATE = MedDR.GetOracleDate(ord).Value;

                        ord = MedDR.GetOrdinal("ITEMCODE");
                        if (!MedDR.IsDBNull(ord))
                            r.ITEMCODE = MedDR.GetString(ord);

                        ord = MedDR.GetOrdinal("DEACLASS");
                        if (!MedDR.IsDBNull(ord))
                            r.DEACLASS = MedDR.GetInt16(ord);

                        ord = MedDR.GetOrdinal("DESCRIPTION");
                        if (!MedDR.IsDBNull(ord))
                            r.DESCRIPTION = MedDR.GetString(ord);

                        ord = MedDR.GetOrdinal("INVENTORYTYPEKEY");
                        if (!MedDR.IsDBNull(ord))
                            r.INVENTORYTYPEKEY = MedDR.GetInt16(ord);

                        ord = MedDR.GetOrdinal("INVENTORYSTATUSKEY");
                        if (!MedDR.IsDBNull(ord))
                            r.INVENTORYSTATUSKEY = MedDR.GetInt16(ord);

                        InvSType.AddInventorySummaryRow(r);
                    }

                }
            }
            catch (Exception ex)
            {
                // Only the exception's message is logged. Execution continues to the return, so
                // the caller receives the empty or partly filled table as normal.
                Logging.Error(ex.Message);
            }

            return InvSType;
        }

        /// <summary>
        /// Get data for all the rows of the legacy view V_SCANNERVERIFY given a date range.  The SP which runs the report passes startDate and endDate 
        ///  which are both there DateTimePicker Values. Sample code copied from above GetInvSummaryForDepartment.
        /// </summary>
        public DataLayer.DataSets.ScannerVerify.ScannerVerifyDataTable GetScannerVerifyForDepartment(DateTime startDate, DateTime endDate)
        {
            // Builds a summary of verified dispense events for the current department between two
            // date-times. It returns one row per node, user and transaction source, with a count
            // of distinct events.
            DataLayer.DataSets.ScannerVerify.ScannerVerifyDataTable ScannerVType = new DataSets.ScannerVerify.ScannerVerifyDataTable();
            int dept = BRILEVIO.Data.Model.Facility.Instance.GetCurrentDepartment(false).Key;
            try
            {
                using (OracleConnection conn = new OracleConnection(new System.Net.NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    conn.Open();
                    OracleCommand cmd = new OracleCommand();
                    // The query's subquery D2 takes qualifying events in this department and
                    // groups them on four keys. These are the node name, the user name, the user
                    // name joined with the card number, and the transaction source decoded from
                    // DISPENSEVERIFIED (99 gives Scanner, 101 gives User, 100 or any other value
                    // gives Not). D2 counts distinct event keys in each group. D1 lists the same
                    // four keys once per event, and the outer Distinct join keeps one row per
                    // group with its count, treating two nulls as equal on each key.
                    cmd.Connection = conn;
                    //original SQL string was modified to include where clause and avoid ORA error, also BarcodeVarAQB and 
                    //BarcodeVar are hard coded for 'Registered' condition like original SQL.

                    cmd.CommandText = @"Select Distinct DTNODENAME,
KEYUNIQUEUE,
CONCATUNSERNAME,
TRANACTIONSOURCE, 
COUNTEVENTS
From (Select Decode(T3.DISPENSEVERIFIED, 99, 'Scanner', 100, 'Not', 101, 'User', 'Not') c11, 
Concat(Concat(T2.USERLASTNAME, ', '), T2.USERFIRSTNAME) c12, 
Concat(Concat(Concat(T2.USERLASTNAME, ', '), T2.USERFIRSTNAME), T2.USERCARDNUMBER) c13, 
T1.NODENAME c14, 
Count(Distinct T3.EVENTKEY) COUNTEVENTS From STATUS T5,
((EVENT T3 Left Outer Join(APPLICATION T6 Left Outer Join NODE T1 On T6.NODEKEY = T1.NODEKEY) On T3.APPLICATIONKEY = T6.APPLICATIONKEY) Left Outer Join USERS T2 On T3.USERKEY = T2.USERKEY) Left Outer Join BARCODE T4 On T3.SUPPLYKEY = T4.TABLEKEY And 51 = T4.BARCODETYPE Where T3.EVENTSTATUS = T5.STATUSKEY And (T1.DEPARTMENTKEY = :dept And ('Registered' = 'ALL' Or Not T4.BARCODE Is Null) And T3.EVENTDATE >= To_Date(:startDate, 'YYYY-MM-DD HH24:MI:SS') And T3.EVENTDATE <= To_Date(:endDate, 'YYYY-MM-DD HH24:MI:SS') And (T3.EVENTSTATUS = 16 Or T3.EVENTSTATUS = 33 Or T3.EVENTSTATUS = 25 Or T3.EVENTSTATUS = 105 Or T3.EVENTSTATUS = 92) And Not T3.DISPENSEVERIFIED Is Null And T5.STATUSTYPE <> 'P') Group By Decode(T3.DISPENSEVERIFIED, 99, 'Scanner', 100, 'Not', 101, 'User', 'Not'), Concat(Concat(T2.USERLASTNAME, ', '), T2.USERFIRSTNAME), Concat(Concat(Concat(T2.USERLASTNAME, ', '), T2.USERFIRSTNAME), T2.USERCARDNUMBER), T1.NODENAME) D2, (Select Decode(T3.DISPENSEVERIFIED, 99, 'Scanner', 100, 'Not', 101, 'User', 'Not') TRANACTIONSOURCE, Concat(Concat(T2.USERLASTNAME, ', '), T2.USERFIRSTNAME) CONCATUNSERNAME, Concat(Concat(Concat(T2.USERLASTNAME, ', '), T2.USERFIRSTNAME), T2.USERCARDNUMBER) KEYUNIQUEUE, T1.NODENAME DTNODENAME, Decode(T3.LINKKEY, Null, 1, Decode(T3.EVENTSTATUS, 16, 1, 25, 1, 12, 1, 20, 1, 92, 1, 15, 1, Decode(T5.STATUSTYPE, 'P', 1, 0))) c20, DECODE(SIGN(T3.QUANTITY), 0, 1) ABS_QTY, DECODE(T3.DISCREPANCYFLAG, 'Y', 1, 0) DISCREPANCY From STATUS T5,((EVENT T3 Left Outer Join(APPLICATION T6 Left Outer Join NODE T1 On T6.NODEKEY = T1.NODEKEY) On T3.APPLICATIONKEY = T6.APPLICATIONKEY) Left Outer Join USERS T2 On T3.USERKEY = T2.USERKEY) Left Outer Join BARCODE T4 On T3.SUPPLYKEY = T4.TABLEKEY And 51 = T4.BARCODETYPE Where T3.EVENTSTATUS = T5.STATUSKEY And (('Registered' = 'ALL' Or Not T4.BARCODE Is Null) And T3.EVENTDATE >= To_Date(:startDate, 'YYYY-MM-DD HH24:MI:SS') And T3.EVENTDATE <= To_Date(:endDate, 'YYYY-MM-DD HH24:MI:SS') And (T3.EVENTSTATUS = 16 Or T3.EVENTSTATUS = 33 Or T3.EVENTSTATUS = 25 Or T3.EVENTSTATUS = 105 Or T3.EVENTSTATUS = 92) And Not T3.DISPENSEVERIFIED Is Null And T5.STATUSTYPE <> 'P')) D1 Where (D1.DTNODENAME = D2.c14 Or D1.DTNODENAME Is Null And D2.c14 Is Null) And (D1.KEYUNIQUEUE = D2.c13 Or D1.KEYUNIQUEUE Is Null And D2.c13 Is Null) And (D1.CONCATUNSERNAME = D2.c12 Or D1.CONCATUNSERNAME Is Null And D2.c12 Is Null) And (D1.TRANACTIONSOURCE = D2.c11 Or D1.TRANACTIONSOURCE Is Null And D2.c11 Is Null) Order By D1.DTNODENAME, D1.KEYUNIQUEUE, D1.CONCATUNSERNAME, D1.TRANACTIONSOURCE";
                    // Both date bounds are inclusive (>= and <=). Both subqueries drop events with
                    // a null DISPENSEVERIFIED and events whose status has STATUSTYPE 'P'. Rows are
                    // ordered by node, user-with-card, user name and source.
                    cmd.CommandType = CommandType.Text;
                    // :startDate and :endDate each occur twice in the text, and positional binding
                    // would need one parameter per occurrence. Binding by name lets the three
                    // parameters below fill all five placeholders.
                    cmd.BindByName = true;
                    cmd.Parameters.Add("dept", dept);
                    // The dates are sent as strings in the layout the To_Date mask expects, with
                    // HH giving a 24-hour hour; for example, 3:05:09 pm becomes "15:05:09", which
                    // HH24:MI:SS reads back unchanged. Fractions of a second are dropped, so an
                    // end time of 10:00:00.750 compares as 10:00:00.
                    cmd.Parameters.Add("startDate", startDate.ToString("yyyy-MM-dd HH:mm:ss"));
                    cmd.Parameters.Add("endDate", endDate.ToString("yyyy-MM-dd HH:mm:ss"));

                    OracleDataReader MedDR = cmd.ExecuteReader();
                    while (MedDR.Read())
                    {
                        DataLayer.DataSets.ScannerVerify.ScannerVerifyRow r = ScannerVType.NewScannerVerifyRow();

                        int ord = MedDR.GetOrdinal("DTNODENAME");
                        if (!MedDR.IsDBNull(ord))
                            r.DTNODENAME = MedDR.GetString(ord);

                        ord = MedDR.GetOrdinal("KEYUNIQUEUE");
                        if (!MedDR.IsDBNull(ord))
                            r.KEYUNIQUEUE = MedDR.GetString(ord);

                        ord = MedDR.GetOrdinal("CONCATUNSERNAME");
                        if (!MedDR.IsDBNull(ord))
                            r.CONCATUNSERNAME = MedDR.GetString(ord);

                        ord = MedDR.GetOrdinal("TRANACTIONSOURCE");
                        if (!MedDR.IsDBNull(ord))
                            r.TRANACTIONSOURCE = MedDR.GetString(ord);

                        // The Count result is read as Int32. The four string columns above stay
                        // unassigned on the row when null.
                        ord = MedDR.GetOrdinal("COUNTEVENTS");
                        if (!MedDR.IsDBNull(ord))
                            r.COUNTEVENTS = MedDR.GetInt32(ord);


                        ScannerVType.AddScannerVerifyRow(r);
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure is logged at fatal level instead of being thrown, and the table
                // built so far is returned.
                Logging.Fatal(ex);
            }

            return ScannerVType;
        }

    }
}
