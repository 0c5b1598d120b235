/*
 * Reads and updates medication-cabinet records in an Oracle database for MedServerData. It covers
 * three jobs: listing active supply pockets whose stock is under their minimum, inserting an event
 * row under a key drawn from a sequence, and changing single columns of existing rows, plus a
 * count query for the current department. Each method opens and disposes its own OracleConnection,
 * so no connection or transaction spans two calls. Methods tied to a department read it from
 * Facility.Instance when called. Exceptions are caught and logged, so callers only see a result: a
 * possibly empty table, false, or a count of 0.
 */
using System;
using System.Data;
using System.Net;
using Oracle.ManagedDataAccess.Client;
using BRILEVIO.Log;
using BRILEVIO.Data.Model;
using BRILEVIO.Data.DataLayer.DataSets;

namespace BRILEVIO.Data.DataLayer
{
    /// <summary>
    /// Class for the MedServer database.
    /// </summary>
    internal partial class MedServerData
    {
        /// <summary>
        /// Returns the supply pockets of the current department that are below their minimum quantity.
        /// </summary>
        public BelowMinDS.BelowMinDataTable GetBelowMinInventoryForDepartment()
        {
            // We will always query for the below min at the current locations department
            var departmentKey = Facility.Instance.GetCurrentDepartment(false).Key;

            // The table is created outside the try so it is returned even when the query fails. In
            // that case it holds whatever rows were added before the exception.
            var bmTable = new BelowMinDS.BelowMinDataTable();
            try
            {
                // The connection string is passed through a NetworkCredential and read back as
                // plain text from its Password property before the connection is opened.
                using (var conn = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    conn.Open();
                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = conn;
                    // The joins lead supplypo to ctrlr, then to cabinet and location for the
                    // display columns, and from ctrlr to dt for the department filter. Only
                    // pockets with status 'A' and quantity strictly under their minimum match. For
                    // example, quantity 2 with minimum 5 is returned, while quantity 5 with
                    // minimum 5 is not. The expr1 and description columns exist to fill the typed
                    // row's columns of those names.
                    string qry = @"select s.supplytradename, s.supplygenericname, l.locationnumber, c.cabinetdescription, sp.spquantity, sp.spminimumquantity, sp.spmaximumquantity, sp.spdescription, sp.inventorytypekey, s.itemcode, s.supplysize, s.supplysizeunits, s.supplykey, s.supplystrength, sp.logicalposition, ct.sequencenumber, sp.spminimumquantity as expr1, s.deaclass, sp.inventorystatuskey, ct.controllerconfiguration, sp.supplypostatus, sp.compartment, sp.lotnumber, '' as description from supplypo sp inner join ctrlr ct on sp.controllerkey = ct.controllerkey inner join cabinet c on ct.cabinetkey = c.cabinetkey inner join dt on ct.dtkey = dt.dtkey inner join supply s on sp.supplykey = s.supplykey inner join location l on c.locationkey = l.locationkey where (dt.departmentkey = {0}) and (sp.supplypostatus = 'A') and (sp.spquantity < sp.spminimumquantity)";
                    // The department key is written into the {0} placeholder as text, so the
                    // statement sent to Oracle carries the number itself.
                    cmd.CommandText = String.Format(qry, departmentKey);
                    cmd.CommandType = CommandType.Text;
                    OracleDataReader reader = cmd.ExecuteReader();
                    // Each result row becomes one BelowMin row. Columns are looked up in upper
                    // case because Oracle reports unquoted identifiers in upper case.
                    while (reader.Read())
                    {
                        var row = bmTable.NewBelowMinRow();
                        Int32 fieldIndex = reader.GetOrdinal("SUPPLYTRADENAME");
                        // A NULL column is skipped, which leaves that typed-row column unset
                        // (DBNull) rather than holding a default value.
                        if (!reader.IsDBNull(fieldIndex))
                            row.SUPPLYTRADENAME = reader.GetString(fieldIndex);

                        fieldIndex = reader.GetOrdinal("SUPPLYGENERICNAME");
                        if (!reader.IsDBNull(fieldIndex))
                            row.SUPPLYGENERICNAME = reader.GetString(fieldIndex);

                        fieldIndex = reader.GetOrdinal("LOCATIONNUMBER");
                        if (!reader.IsDBNull(fieldIndex))
                            row.LOCATIONNUMBER = reader.GetString(fieldIndex);

                        fieldIndex = reader.GetOrdinal("CABINETDESCRIPTION");
                        if (!reader.IsDBNull(fieldIndex))
                            row.CABINETDESCRIPTION = reader.GetString(fieldIndex);

                        fieldIndex = reader.GetOrdinal("SPQUANTITY");
                        // The getter must match the column's Oracle type. SPQUANTITY is read as
                        // decimal while the minimum and maximum are read as Int16. A mismatch
                        // throws, which stops the loop and falls into the catch with a partly
                        // filled table.
                        if (!reader.IsDBNull(fieldIndex))
                            row.SPQUANTITY = reader.GetDecimal(fieldIndex);

                        fieldIndex = reader.GetOrdinal("SPMINIMUMQUANTITY");
                        if (!reader.IsDBNull(fieldIndex))
                            row.SPMINIMUMQUANTITY = reader.GetInt16(fieldIndex);

                        fieldIndex = reader.GetOrdinal("SPMAXIMUMQUANTITY");
                        if (!reader.IsDBNull(fieldIndex))
                            row.SPMAXIMUMQUANTITY = reader.GetInt16(fieldIndex);

                        fieldIndex = reader.GetOrdinal("SPDESCRIPTION");
                        if (!reader.IsDBNull(fieldIndex))
                            row.SPDESCRIPTION = reader.GetString(fieldIndex);

                        fieldIndex = reader.GetOrdinal("INVENTORYTYPEKEY");
                        if (!reader.IsDBNull(fieldIndex))
                            row.INVENTORYTYPEKEY = reader.GetInt16(fieldIndex);

                        fieldIndex = reader.GetOrdinal("ITEMCODE");
                        if (!reader.IsDBNull(fieldIndex))
                            row.ITEMCODE = reader.GetString(fieldIndex);

                        fieldIndex = reader.GetOrdinal("SUPPLYSIZE");
                        if (!reader.IsDBNull(fieldIndex))
                            row.SUPPLYSIZE = reader.GetString(fieldIndex);

                        fieldIndex = reader.GetOrdinal("SUPPLYSIZEUNITS");
                        if (!reader.IsDBNull(fieldIndex))
                            row.SUPPLYSIZEUNITS = reader.GetString(fieldIndex);

                        fieldIndex = reader.GetOrdinal("SUPPLYKEY");
                        if (!reader.IsDBNull(fieldIndex))
                            row.SUPPLYKEY = reader.GetInt32(fieldIndex);

                        fieldIndex = reader.GetOrdinal("SUPPLYSTRENGTH");
                        if (!reader.IsDBNull(fieldIndex))
                            row.SUPPLYSTRENGTH = reader.GetString(fieldIndex);

                        fieldIndex = reader.GetOrdinal("LOGICALPOSITION");
                        if (!reader.IsDBNull(fieldIndex))
                            row.LOGICALPOSITION = reader.GetInt16(fieldIndex);

                        fieldIndex = reader.GetOrdinal("SEQUENCENUMBER");
                        if (!reader.IsDBNull(fieldIndex))
                            row.SEQUENCENUMBER = reader.GetInt16(fieldIndex);

                        // EXPR1 is the alias that repeats sp.spminimumquantity, so it always
                        // equals SPMINIMUMQUANTITY for the same row.
                        fieldIndex = reader.GetOrdinal("EXPR1");
                        if (!reader.IsDBNull(fieldIndex))
                            row.EXPR1 = reader.GetInt16(fieldIndex);

                        fieldIndex = reader.GetOrdinal("DEACLASS");
                        if (!reader.IsDBNull(fieldIndex))
                            row.DEACLASS = reader.GetInt16(fieldIndex);

                        fieldIndex = reader.GetOrdinal("INVENTORYSTATUSKEY");
                        if (!reader.IsDBNull(fieldIndex))
                            row.INVENTORYSTATUSKEY = reader.GetInt16(fieldIndex);

                        fieldIndex = reader.GetOrdinal("CONTROLLERCONFIGURATION");
                        if (!reader.IsDBNull(fieldIndex))
                            row.CONTROLLERCONFIGURATION = reader.GetString(fieldIndex);

                        fieldIndex = reader.GetOrdinal("SUPPLYPOSTATUS");
                        if (!reader.IsDBNull(fieldIndex))
                            row.SUPPLYPOSTATUS = reader.GetString(fieldIndex);

                        fieldIndex = reader.GetOrdinal("COMPARTMENT");
                        if (!reader.IsDBNull(fieldIndex))
                            row.COMPARTMENT = reader.GetString(fieldIndex);

                        fieldIndex = reader.GetOrdinal("LOTNUMBER");
                        if (!reader.IsDBNull(fieldIndex))
                            row.LOTNUMBER = reader.GetString(fieldIndex);

                        // DESCRIPTION comes from the '' literal, which Oracle treats as NULL. The
                        // IsDBNull check is then true and the column stays unset.
                        fieldIndex = reader.GetOrdinal("DESCRIPTION");
                        if (!reader.IsDBNull(fieldIndex))
                            row.DESCRIPTION = reader.GetString(fieldIndex);

                        // The row joins the table only after every column has been read, so a
                        // failure mid-row never adds a half-filled row.
                        bmTable.AddBelowMinRow(row);
                    } 
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged here, unlike the other methods, which log
                // the whole exception. The table is still returned to the caller.
                Logging.Error(ex.Message);
            }

            return bmTable;
        }

        /// <summary>
        /// Creates a Med Administration transaction
        /// </summary>
        public bool InsertEvent(Event newEvent)
        {
            // A null event returns false before any sequence value is drawn or connection opened.
            if (newEvent == null) return false;

            // The primary key is taken from the sequence before the insert. A result of 0 is
            // treated as failure and nothing is written.
            int key = GetNextSequence("Event");
            if (key == 0) return false;
            
            try
            {
                // Every column in the list has a placeholder of the same name. The parameters
                // below are matched to these names, not to their position in the list.
                var qry = "INSERT INTO BELNONOR.EVENT (EVENTKEY, SUPPLYPOSITIONKEY, SUPPLYKEY, VISITKEY,PROCEDUREKEY, MEDICATIONORDERKEY, REASONKEY, USERKEY, PHYSICIANKEY, WITNESSUSERKEY,EVENTDATE, QUANTITY, UPCOUNTS, DOWNCOUNTS, EVENTSTATUS, LINKKEY, UNUSEDAMOUNT, UNUSEDUNITS, USERCOUNTREMAINING, SYSTEMCOUNTREMAINING,DISCREPANCYFLAG, ROUTEKEY, SITEKEY, RESOLUTION, BILLINGSTATUS, CHARTINGSTATUS, SECURITYKEY, USERDISPENSECOUNT, SYSTEMDISPENSECOUNT, PHYSICALPOSITIONKEY,ORIGINALSCR, EVENTPOSTDATE, APPLICATIONKEY, AUTORESOLVEDEVENTKEY, LOCATIONKEY, WITHDRAWAPPKEY, FORMKEY, GIVESCHEDULEKEY, DISPENSEGROUP, DISPENSEVERIFIED, SESSIONID, ORIGINALSUPPLYKEY, NOTEKEY, ALLERGYDISPLAYED, PHARMACYCHECKKEY) VALUES (:EVENTKEY, :SUPPLYPOSITIONKEY, :SUPPLYKEY, :VISITKEY, :PROCEDUREKEY, :MEDICATIONORDERKEY, :REASONKEY, :USERKEY, :PHYSICIANKEY, :WITNESSUSERKEY,:EVENTDATE, :QUANTITY, :UPCOUNTS, :DOWNCOUNTS, :EVENTSTATUS, :LINKKEY, :UNUSEDAMOUNT, :UNUSEDUNITS, :USERCOUNTREMAINING, :SYSTEMCOUNTREMAINING,:DISCREPANCYFLAG, :ROUTEKEY, :SITEKEY, :RESOLUTION, :BILLINGSTATUS, :CHARTINGSTATUS, :SECURITYKEY, :USERDISPENSECOUNT, :SYSTEMDISPENSECOUNT,:PHYSICALPOSITIONKEY,:ORIGINALSCR, :EVENTPOSTDATE, :APPLICATIONKEY, :AUTORESOLVEDEVENTKEY, :LOCATIONKEY, :WITHDRAWAPPKEY, :FORMKEY, :GIVESCHEDULEKEY, :DISPENSEGROUP, :DISPENSEVERIFIED, :SESSIONID, :ORIGINALSUPPLYKEY, :NOTEKEY, :ALLERGYDISPLAYED, :PHARMACYCHECKKEY)";

                using (var conn = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    conn.Open();
                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = conn;
                    cmd.CommandText = qry;
                    cmd.CommandType = CommandType.Text;
                    // With BindByName on, ODP.NET pairs each parameter with the placeholder of the
                    // same name. Without it, binding is positional, and the Add order below, which
                    // does not follow the column list, would put values in the wrong columns.
                    cmd.BindByName = true;

                    // SessionID is a reference value, so null maps to DBNull. The nullable
                    // properties below use HasValue instead: a missing value becomes DBNull,
                    // otherwise the unwrapped value is bound.
                    cmd.Parameters.Add("SESSIONID", newEvent.SessionID == null ? (object)DBNull.Value : newEvent.SessionID);
                    cmd.Parameters.Add("ORIGINALSUPPLYKEY", newEvent.OriginalSupplyKey.HasValue ? (object)newEvent.OriginalSupplyKey.GetValueOrDefault() : DBNull.Value);
                    // NOTEKEY, ALLERGYDISPLAYED and PHARMACYCHECKKEY are always inserted as NULL,
                    // whatever the event holds.
                    cmd.Parameters.Add("NOTEKEY", DBNull.Value);
                    cmd.Parameters.Add("ALLERGYDISPLAYED", DBNull.Value);
                    cmd.Parameters.Add("PHARMACYCHECKKEY", DBNull.Value);
                    cmd.Parameters.Add("DISCREPANCYFLAG", newEvent.DiscrepancyFlag.HasValue ? (object)newEvent.DiscrepancyFlag.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("ROUTEKEY", DBNull.Value);
                    cmd.Parameters.Add("SITEKEY", DBNull.Value);
                    cmd.Parameters.Add("RESOLUTION", DBNull.Value);
                    // Billing and charting status are always written as the string "0" on insert.
                    cmd.Parameters.Add("BILLINGSTATUS", "0");
                    cmd.Parameters.Add("CHARTINGSTATUS", "0");
                    cmd.Parameters.Add("SECURITYKEY", DBNull.Value);
                    cmd.Parameters.Add("USERDISPENSECOUNT", newEvent.UserDispenseCount.HasValue ? (object)newEvent.UserDispenseCount.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("SYSTEMDISPENSECOUNT", newEvent.SystemDispenseCount.HasValue ? (object)newEvent.SystemDispenseCount.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("PHYSICALPOSITIONKEY", DBNull.Value);
                    cmd.Parameters.Add("ORIGINALSCR", DBNull.Value);
                    // EVENTPOSTDATE takes the same EventDate as EVENTDATE below, so both columns
                    // start with one value.
                    cmd.Parameters.Add("EVENTPOSTDATE", (object)newEvent.EventDate);
                    cmd.Parameters.Add("APPLICATIONKEY", newEvent.ApplicationKey.HasValue ? (object)newEvent.ApplicationKey.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("AUTORESOLVEDEVENTKEY", newEvent.AutoResolvedEventKey.HasValue ? (object)newEvent.AutoResolvedEventKey.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("LOCATIONKEY", newEvent.LocationKey.HasValue ? (object)newEvent.LocationKey.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("WITHDRAWAPPKEY", newEvent.WithdrawAppKey.HasValue ? (object)newEvent.WithdrawAppKey.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("FORMKEY", newEvent.FormKey.HasValue ? (object)newEvent.FormKey.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("GIVESCHEDULEKEY", newEvent.GiveScheduleKey.HasValue ? (object)newEvent.GiveScheduleKey.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("DISPENSEGROUP", newEvent.DispenseGroup.HasValue ? (object)newEvent.DispenseGroup.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("DISPENSEVERIFIED", newEvent.DispenseVerified.HasValue ? (object)newEvent.DispenseVerified.GetValueOrDefault() : DBNull.Value);
                    // EVENTKEY is bound to the sequence value, not to newEvent.EventKey, so any
                    // key already on the event is ignored.
                    cmd.Parameters.Add("EVENTKEY", key);
                    cmd.Parameters.Add("SUPPLYPOSITIONKEY", newEvent.SupplyPositionKey.HasValue ? (object)newEvent.SupplyPositionKey.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("SUPPLYKEY", newEvent.SupplyKey.HasValue ? (object)newEvent.SupplyKey.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("VISITKEY", newEvent.VisitKey.HasValue ? (object)newEvent.VisitKey.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("PROCEDUREKEY", newEvent.ProcedureKey.HasValue ? (object)newEvent.ProcedureKey.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("MEDICATIONORDERKEY", newEvent.MedicationOrderKey.HasValue ? (object)newEvent.MedicationOrderKey.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("REASONKEY", newEvent.ReasonKey.HasValue ? (object)newEvent.ReasonKey.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("USERKEY", newEvent.UserKey.HasValue ? (object)newEvent.UserKey.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("PHYSICIANKEY", newEvent.PhysicianKey.HasValue ? (object)newEvent.PhysicianKey.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("WITNESSUSERKEY", newEvent.WitnessUserKey.HasValue ? (object)newEvent.WitnessUserKey.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("EVENTDATE", (object)newEvent.EventDate);
                    cmd.Parameters.Add("QUANTITY", newEvent.Quantity.HasValue ? (object)newEvent.Quantity.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("UPCOUNTS", DBNull.Value);
                    cmd.Parameters.Add("DOWNCOUNTS", DBNull.Value);
                    // The status enum is cast to Int32, so its numeric value is what is stored.
                    cmd.Parameters.Add("EVENTSTATUS", (Int32)newEvent.EventStatus);
                    cmd.Parameters.Add("LINKKEY", newEvent.LinkKey.HasValue ? (object)newEvent.LinkKey.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("UNUSEDAMOUNT", newEvent.UnUsedAmount.HasValue ? (object)newEvent.UnUsedAmount.GetValueOrDefault() : DBNull.Value);
                    // The null-coalescing form binds DBNull whenever UnusedUnits is null.
                    cmd.Parameters.Add("UNUSEDUNITS", (object)newEvent.UnusedUnits ?? DBNull.Value);
                    cmd.Parameters.Add("USERCOUNTREMAINING", newEvent.UserCountRemaining.HasValue ? (object)newEvent.UserCountRemaining.GetValueOrDefault() : DBNull.Value);
                    cmd.Parameters.Add("SYSTEMCOUNTREMAINING", newEvent.SystemCountRemaining.HasValue ? (object)newEvent.SystemCountRemaining.GetValueOrDefault() : DBNull.Value);


                    // The affected-row count is not checked. Success means only that no exception
                    // was thrown.
                    cmd.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                // On failure the whole exception is logged, false is returned, and
                // newEvent.EventKey keeps its earlier value.
                Logging.Fatal(ex);
                return false;
            }

            // update the eventkey in the passed event parm with the generated event key
            newEvent.EventKey = key;
            
            // EventKey has been set only after the insert succeeded, so a caller can read the new
            // key from the object it passed in.
            return true;
        }

        /// <summary>
        /// Clears NewChangedFlag on one medication order. Writing '' stores NULL in Oracle. True is
        /// returned whenever no exception occurs, even if no row had that key.
        /// </summary>
        public bool AckMedOrderChangeNewStatus(Int32 medicationOrderKey)
        {
            try
            {
                using (var conn = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    conn.Open();
                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = conn;
                    // The key is an Int32 formatted into the statement, so the text holds only its
                    // digits.
                    cmd.CommandText = string.Format("update medorder set NewChangedFlag = '' where medicationOrderKey = {0} ", medicationOrderKey);
                    cmd.CommandType = CommandType.Text;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logging.Fatal(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets or clears outstandingwaste for one event. A null, empty or whitespace value writes
        /// SQL NULL. Any other value is bound as a parameter. For example, "  " clears the column,
        /// while "2 mL" is stored as given.
        /// </summary>
        public bool UpdateOutStandingWaste(Int32 eventKey, string newValue)
        {
            string qry = string.Empty;
            if (string.IsNullOrWhiteSpace(newValue))
            {
                // The event key is interpolated as an Int32, while the free-text value is never
                // placed in the SQL text.
                qry = $"update event set outstandingwaste = null where eventkey = {eventKey}";
            }
            else
            {
                qry = $"update event set outstandingwaste = :pNewValue where eventkey = {eventKey}";
            }

            try
            {
                using (var conn = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    conn.Open();
                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = conn;
                    cmd.CommandText = qry;
                    cmd.CommandType = CommandType.Text;
                    // The parameter is added only in the branch whose SQL contains :pNewValue, so
                    // the bind count matches the statement text.
                    if (!string.IsNullOrWhiteSpace(newValue))
                        cmd.Parameters.Add("pNewValue", newValue);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logging.Fatal(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the user and status on one give-schedule row. The outcome is reported as true
        /// unless an exception was thrown.
        /// </summary>
        public bool UpdateGiveSchedule(Int32 giveScheduleKey, Int32 userKey, string giveStatus)
        {
            try
            {
                using (var conn = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    conn.Open();
                    // The adapter only carries the command as its UpdateCommand. ExecuteNonQuery
                    // is called on that command directly, so no DataTable or Update call is
                    // involved.
                    OracleDataAdapter da = new OracleDataAdapter();
                    OracleCommand cmd = conn.CreateCommand();
                    // The statement is cancelled with an exception after 10 seconds, which then
                    // returns false through the catch.
                    cmd.CommandTimeout = 10;
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "UPDATE GiveSchedule SET UserKey = :pUserKey, GiveStatus = :pGiveStatus WHERE GiveScheduleKey = :pGiveScheduleKey";
                    da.UpdateCommand = cmd;

                    OracleParameter parm;
                    // BindByName is not set on this command, so binding is positional. The three
                    // parameters must stay in the same order as their placeholders in the UPDATE
                    // text.
                    parm = new OracleParameter("pUserKey", OracleDbType.Int32);
                    parm.Value = userKey;
                    da.UpdateCommand.Parameters.Add(parm);
                    parm = new OracleParameter("pGiveStatus", OracleDbType.Varchar2);
                    parm.Value = giveStatus;
                    da.UpdateCommand.Parameters.Add(parm);
                    parm = new OracleParameter("pGiveScheduleKey", OracleDbType.Int32);
                    parm.Value = giveScheduleKey;
                    da.UpdateCommand.Parameters.Add(parm);

                    da.UpdateCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logging.Fatal(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts the applications bound to nodes of the current department that pass the filters
        /// below. It returns 0 when the query fails.
        /// </summary>
        public int GetProfileDTCount()
        {
            int count = 0;
            int departmentKey = Facility.Instance.GetCurrentDepartment(false).Key;
            try
            {
                using (var conn = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    conn.Open();
                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = conn;
                    // A row is counted when its node is in the department, its apptypekey is 10,
                    // its status is 'A', and its dtcfg row, joined on dtkey, has productcfgkey 2.
                    // The department key is concatenated into the text as a number.
                    cmd.CommandText = @"SELECT count(a.applicationkey) as dtcount FROM node n, application a, dtcfg " +
                                        "WHERE n.departmentkey = " + departmentKey.ToString() + 
                                        " and n.nodekey = a.nodekey and a.apptypekey = 10 and a.applicationstatus = 'A'" +
                                        " and a.applicationkey = dtcfg.dtkey and dtcfg.productcfgkey = 2";
                    cmd.CommandType = CommandType.Text;
                    OracleDataReader reader = cmd.ExecuteReader();
                    // An aggregate with no GROUP BY yields exactly one row, and count() gives 0
                    // rather than NULL when nothing matches.
                    if (reader.Read())
                    {
                        Int32 fieldIndex = reader.GetOrdinal("dtcount");
                        // The count is read with GetInt16, so the value must fit that type for the
                        // read to succeed.
                        if (!reader.IsDBNull(fieldIndex))
                            count = reader.GetInt16(fieldIndex);
                        // Returning inside the using block still disposes the connection before
                        // the value leaves the method.
                        return count;
                    }
                }
            }
            catch (Exception ex)
            {
                // After a logged failure the method falls through and returns 0, the same value as
                // a department with no matching applications.
                Logging.Fatal(ex);
            }

            return count;
        }
    }
}
