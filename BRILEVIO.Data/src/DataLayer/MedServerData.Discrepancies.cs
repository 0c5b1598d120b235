/*
 * Reads and updates discrepancy records in the Oracle medication-server database.
 * GetDepartmentDiscrepancies joins flagged events with their discrepancy log row, resolving event,
 * supply position, controller, node, supply, user and optional visit data, and maps each row into
 * a Discrepancy. UpdateDiscrepancyNotes and ResolveDiscrepancy write back to the same DscrpLog
 * row, found through the discrepancy's EventKey. GetPharmacyCheckAppCfgCount counts application
 * configuration rows reached from a visit's location. Each method opens its own connection per
 * call and shares no state. Database errors are logged and turned into a partial list, zero or
 * false instead of being thrown.
 */
using System;
using System.Data;
using System.Net;
using System.Windows.Forms;
using Encryption;
using BRILEVIO.Data.Model;
using BRILEVIO.Log;
using Oracle.ManagedDataAccess.Client;
using BRILEVIO.Data.Collections;

namespace BRILEVIO.Data.DataLayer
{
    partial class MedServerData
    {
        /// <summary>
        /// Returns discrepancy events for one department within a look-back window, newest first.
        /// It never returns null: on a database error it returns whatever rows were mapped before
        /// the failure.
        /// </summary>
        public DiscrepancyList GetDepartmentDiscrepancies(int deptKey, int hoursInPast)
        {
            DiscrepancyList disc = new DiscrepancyList();
            try
            {
                // The connection string is read through the Password property of a
                // NetworkCredential built from DBInfo.ConnectionString, which yields it as a plain
                // string. The using block closes the connection even when a read throws.
                using (OracleConnection conn = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    conn.Open();
                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = conn;
                    // Inner joins drop any event lacking a log row, resolving event, supply
                    // position, controller, node, supply or user. Visit, location and patient are
                    // outer-joined, so events without a visit still appear, with their patient,
                    // bed and location fields left unset. Sorting is by eventdate descending.
                    string sql = "select /*+ HINT1 FIRST_ROWS INDEX(Event,XAKEVENTDATEVISIT) */ c.controllertypekey, e.eventkey, e.eventdate, e.quantity, e1.quantity as resquantity, e.eventstatus, e1.eventstatus as resstatus, e.usercountremaining, e.systemcountremaining, e.userdispensecount, " +
                                 "e.systemdispensecount, e.userkey, l.locationnumber, p.patientfirstname, p.patientlastname, p.patientidnumber, s.supplytradename, s.supplygenericname, s.supplysize, s.supplystrength, s.supplysizeunits, " +
                                 "s.supplyform, s.deaclass, sp.supplypositionkey, sp.spdescription, sp.controllerkey, sp.logicalposition, sp.physicalposition, d.resolutiontext, d.resolutionflag, " +
                                 "u.userlastname, u.userfirstname, v.bednumber, dt.nodename " +
                                 "from event e inner join dscrplog d on e.eventkey = d.discrepancyeventkey " +
                                 "inner join supplypo sp on e.supplypositionkey = sp.supplypositionkey " +
                                 "inner join ctrlr c  on sp.controllerkey = c.controllerkey " +
                                 "inner join dt on c.dtkey = dt.dtkey " +
                                 "inner join supply s on e.supplykey = s.supplykey " +
                                 "inner join users u on e.userkey = u.userkey " +
                                 "inner join event e1 on d.resolutioneventkey = e1.eventkey " +
                                 "left outer join visit v on e.visitkey = v.visitkey " +
                                 "left outer join location l on v.locationkey = l.locationkey " +
                                 "left outer join patient p on v.patientkey = p.patientkey " +
                                 "where dt.departmentkey = :pDeptKey and e.eventdate > sysdate - :pDaysInPast" +
                                 " and e.discrepancyflag = 'Y' " +
                                 "order by eventdate desc";
                    cmd.CommandText = sql;
                    cmd.CommandType = CommandType.Text;

                    // ODP.NET binds parameters by position unless BindByName is set, so these must
                    // be added in the order their placeholders appear in the SQL.
                    OracleParameter sqlParam = new OracleParameter("pDeptKey", OracleDbType.Int32);
                    sqlParam.Value = deptKey;
                    cmd.Parameters.Add(sqlParam);

                    sqlParam = new OracleParameter("pDaysInPast", OracleDbType.Int32);
                    // The window is passed as whole days because the SQL subtracts it from
                    // sysdate. Integer division truncates, so 48 hours gives 2 days and 36 hours
                    // gives 1.
                    sqlParam.Value = hoursInPast / 24;
                    cmd.Parameters.Add(sqlParam);

                    OracleDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        // The nested objects are created up front so the field mapping below can
                        // set their properties without null checks. A row with all-null columns
                        // still yields non-null sub-objects holding default values.
                        Discrepancy d = new Discrepancy();
                        d.SupplyPo = new SupplyPosition();
                        d.User = new User();
                        d.Patient = new Patient();
                        d.Supply = new Supply();
                        d.Node = new DT();

                        // Controller type and both event statuses are cast only when the integer
                        // is a defined enum member. Otherwise the property keeps its default.
                        int ordinal = dr.GetOrdinal("controllertypekey");
                        if (!dr.IsDBNull(ordinal))
                        {
                            int val = dr.GetInt32(ordinal);
                            if (Enum.IsDefined(typeof(ControllerType), val))
                                d.SupplyPo.ControllerType = (ControllerType)val;
                        }

                        ordinal = dr.GetOrdinal("eventkey");
                        if (!dr.IsDBNull(ordinal))
                            d.EventKey = dr.GetInt32(ordinal);

                        // Only a trimmed "Y" counts as resolved. A null flag, which
                        // ResolveDiscrepancy writes when unresolving, and any other value both
                        // give false.
                        ordinal = dr.GetOrdinal("resolutionflag");
                        if (!dr.IsDBNull(ordinal))
                        {
                            d.IsResolved = dr.GetString(ordinal).Trim().Equals("Y");
                        }
                        else
                        {
                            d.IsResolved = false;
                        }

                        // GetOracleDate returns an OracleDate, which is converted to DateTime by
                        // an explicit cast.
                        ordinal = dr.GetOrdinal("eventdate");
                        if (!dr.IsDBNull(ordinal))
                            d.EventDate = (DateTime)dr.GetOracleDate(ordinal);

                        // Quantities and remaining counts are read as decimal. The dispense counts
                        // further down are read as Int32.
                        ordinal = dr.GetOrdinal("quantity");
                        if (!dr.IsDBNull(ordinal))
                            d.Quantity = dr.GetDecimal(ordinal);

                        // resquantity and resstatus come from the resolving event e1, not the
                        // discrepancy event itself.
                        ordinal = dr.GetOrdinal("resquantity");
                        if (!dr.IsDBNull(ordinal))
                            d.ResolutionQuantity = dr.GetDecimal(ordinal);

                        ordinal = dr.GetOrdinal("eventstatus");
                        if (!dr.IsDBNull(ordinal))
                        {
                            int val = dr.GetInt32(ordinal);
                            if (Enum.IsDefined(typeof(EventStatus), val))
                                d.Status = (EventStatus)val;
                        }
                        ordinal = dr.GetOrdinal("resstatus");
                        if (!dr.IsDBNull(ordinal))
                        {
                            int val = dr.GetInt32(ordinal);
                            if (Enum.IsDefined(typeof(EventStatus), val))
                                d.ResolutionStatus = (EventStatus)val;
                        }

                        ordinal = dr.GetOrdinal("usercountremaining");
                        if (!dr.IsDBNull(ordinal))
                            d.UserCountRemaining = dr.GetDecimal(ordinal);

                        ordinal = dr.GetOrdinal("systemcountremaining");
                        if (!dr.IsDBNull(ordinal))
                            d.SystemCountRemaining = dr.GetDecimal(ordinal);

                        ordinal = dr.GetOrdinal("userdispensecount");
                        if (!dr.IsDBNull(ordinal))
                            d.UserDispenseCount = dr.GetInt32(ordinal);

                        ordinal = dr.GetOrdinal("systemdispensecount");
                        if (!dr.IsDBNull(ordinal))
                            d.SystemDispenseCount = dr.GetInt32(ordinal);

                        // Only the key and names of the user on the discrepancy event are filled
                        // in. Other User fields keep their defaults.
                        ordinal = dr.GetOrdinal("userkey");
                        if (!dr.IsDBNull(ordinal))
                            d.User.UserKey = dr.GetInt32(ordinal);

                        ordinal = dr.GetOrdinal("locationnumber");
                        if (!dr.IsDBNull(ordinal))
                            d.LocationNumber = dr.GetString(ordinal);

                        ordinal = dr.GetOrdinal("patientfirstname");
                        if (!dr.IsDBNull(ordinal))
                            d.Patient.nameFirst = dr.GetString(ordinal);

                        ordinal = dr.GetOrdinal("patientidnumber");
                        if (!dr.IsDBNull(ordinal))
                            d.Patient.idNumber = dr.GetString(ordinal);

                        ordinal = dr.GetOrdinal("patientlastname");
                        if (!dr.IsDBNull(ordinal))
                            d.Patient.nameLast = dr.GetString(ordinal);

                        ordinal = dr.GetOrdinal("supplytradename");
                        if (!dr.IsDBNull(ordinal))
                            d.Supply.TradeName = dr.GetString(ordinal);

                        ordinal = dr.GetOrdinal("supplygenericname");
                        if (!dr.IsDBNull(ordinal))
                            d.Supply.GenericName = dr.GetString(ordinal);

                        ordinal = dr.GetOrdinal("supplystrength");
                        if (!dr.IsDBNull(ordinal))
                            d.Supply.Strength = dr.GetString(ordinal);

                        ordinal = dr.GetOrdinal("supplysizeunits");
                        if (!dr.IsDBNull(ordinal))
                            d.Supply.SizeUnits = dr.GetString(ordinal);

                        ordinal = dr.GetOrdinal("supplyform");
                        if (!dr.IsDBNull(ordinal))
                            d.Supply.Form = dr.GetString(ordinal);

                        ordinal = dr.GetOrdinal("deaclass");
                        if (!dr.IsDBNull(ordinal))
                            d.Supply.DEAClass = (DEALevel)dr.GetInt32(ordinal);

                        ordinal = dr.GetOrdinal("supplypositionkey");
                        if (!dr.IsDBNull(ordinal))
                            d.SupplyPo.SupplyPositionKey = dr.GetInt32(ordinal);

                        ordinal = dr.GetOrdinal("supplysizeunits");
                        if (!dr.IsDBNull(ordinal))
                            d.Supply.SizeUnits = dr.GetString(ordinal);

                        ordinal = dr.GetOrdinal("spdescription");
                        if (!dr.IsDBNull(ordinal))
                            d.SupplyPo.Description = dr.GetString(ordinal);

                        ordinal = dr.GetOrdinal("controllerkey");
                        if (!dr.IsDBNull(ordinal))
                            d.SupplyPo.ControllerKey = dr.GetInt32(ordinal);

                        ordinal = dr.GetOrdinal("logicalposition");
                        if (!dr.IsDBNull(ordinal))
                            d.SupplyPo.LogicalPosition = dr.GetInt32(ordinal);

                        ordinal = dr.GetOrdinal("physicalposition");
                        if (!dr.IsDBNull(ordinal))
                            d.SupplyPo.PhysicalPosition = dr.GetInt32(ordinal);

                        ordinal = dr.GetOrdinal("resolutiontext");
                        if (!dr.IsDBNull(ordinal))
                            d.ResolutionText = dr.GetString(ordinal);

                        ordinal = dr.GetOrdinal("userlastname");
                        if (!dr.IsDBNull(ordinal))
                            d.User.LastName = dr.GetString(ordinal);

                        ordinal = dr.GetOrdinal("userfirstname");
                        if (!dr.IsDBNull(ordinal))
                            d.User.FirstName = dr.GetString(ordinal);

                        ordinal = dr.GetOrdinal("bednumber");
                        if (!dr.IsDBNull(ordinal))
                            d.BedNumber = dr.GetString(ordinal);

                        ordinal = dr.GetOrdinal("nodename");
                        if (!dr.IsDBNull(ordinal))
                            d.Node.NodeName = dr.GetString(ordinal);

                        // Each row is added only after all its columns are mapped. An exception
                        // partway through a row therefore leaves that row out of the list.
                        disc.Add(d);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the list built so far is still
                // returned.
                Logging.Error(ex.Message);
            }

            return disc;
        }

        /// <summary>
        /// Returns the count of appcfg rows for the visit's location whose configuration key and
        /// value match the literals below. It returns 0 on error or when nothing matches.
        /// </summary>
        public int GetPharmacyCheckAppCfgCount(int visitKey)
        {
            try
            {
                using (OracleConnection conn = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    conn.Open();
                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = conn;
                    // The visit leads to its location, dtloc maps that location to a dtkey, and
                    // the dtkey is matched against appcfg.applicationkey.
                    cmd.CommandText = "Select count(*) as cfgCount from visit v, dtloc dl, appcfg ac ";
                    cmd.CommandText += "Where v.visitkey = :pVisitKey and ";
                    cmd.CommandText += "v.locationkey  = dl.locationkey and ";
                    cmd.CommandText += "dl.dtkey = ac.applicationkey and ";
                    cmd.CommandText += "ac.productcfgkey = 47 and ac.cfgvalue in ('MedOrder Dispenses','All Dispenses')";
                    cmd.CommandType = System.Data.CommandType.Text;

                    OracleParameter sqlParam = new OracleParameter("pVisitKey", OracleDbType.Int32);
                    sqlParam.Value = visitKey;
                    cmd.Parameters.Add(sqlParam);

                    OracleDataReader reader = cmd.ExecuteReader();
                    // count(*) yields exactly one row, so the loop returns on its first pass. The
                    // final return 0 applies only when an exception occurred.
                    while (reader.Read())
                    {
                        int ordinal = reader.GetOrdinal("cfgCount");
                        if (!reader.IsDBNull(ordinal))
                        {
                            return reader.GetInt32(ordinal);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Unlike GetDepartmentDiscrepancies, failures here are logged as Fatal with the
                // whole exception.
                Logging.Fatal(e);
            }
            return 0;
        }

        /// <summary>
        /// Appends a signed note to the discrepancy's resolution text and stores it. It returns
        /// false on empty input, a null user or discrepancy, or a database error.
        /// </summary>
        public bool UpdateDiscrepancyNotes(string newNote, User user, Discrepancy discrepancy)
        {
            if (string.IsNullOrEmpty(newNote))
                return false;
            if (user == null)
                return false;
            if (discrepancy == null)
                return false;

            // A null existing text is treated as empty so the new note can be appended to it.
            string note = discrepancy.ResolutionText;
            if (note == null)
                note = string.Empty;

            note += newNote;
            // Each entry ends with the editor's name and the current local time in the current
            // department's date format, then CRLF. For example, "" plus "Recounted" becomes
            // "Recounted (Last,First - <time>)\r\n". This line runs outside the try block, so an
            // exception from Facility propagates to the caller.
            note += " (" + user.LastName + "," + user.FirstName + " - " + DateTime.Now.ToString(Facility.Instance.GetCurrentDepartment(false).DateFormat) + ")\r\n";

            try
            {
                using (OracleConnection conn = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    conn.Open();

                    // The adapter only holds the command; no DataSet or Fill is involved, and
                    // ExecuteNonQuery is called on the command directly.
                    OracleDataAdapter da = new OracleDataAdapter();

                    OracleCommand myUpdateCommand = conn.CreateCommand();
                    myUpdateCommand.CommandTimeout = 10;
                    myUpdateCommand.CommandType = CommandType.Text;
                    // The whole accumulated text replaces ResolutionText, and userkey is
                    // overwritten with the editing user. The update times out after 10 seconds.
                    myUpdateCommand.CommandText = "update DscrpLog SET ResolutionText = :pResolutionText, userkey = :pUserKey WHERE DiscrepancyEventKey = :pDiscEventKey";


                    da.UpdateCommand = myUpdateCommand;
                    OracleParameter sqlParam = new OracleParameter("pResolutionText", OracleDbType.Varchar2);
                    sqlParam.Value = note;
                    da.UpdateCommand.Parameters.Add(sqlParam);

                    sqlParam = new OracleParameter("pUserKey", OracleDbType.Int32);
                    sqlParam.Value = user.userKey;
                    da.UpdateCommand.Parameters.Add(sqlParam);

                    sqlParam = new OracleParameter("pDiscEventKey", OracleDbType.Int32);
                    sqlParam.Value = discrepancy.EventKey;
                    da.UpdateCommand.Parameters.Add(sqlParam);

                    // The affected-row count is not checked, so the method returns true even when
                    // no DscrpLog row has this event key.
                    da.UpdateCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logging.Fatal(ex);
                return false;
            }
            // The in-memory text is updated only after the database write succeeds. On failure,
            // the object keeps its previous text.
            discrepancy.ResolutionText = note;
            return true;
        }

        /// <summary>
        /// Sets or clears the resolution flag on the discrepancy's DscrpLog row and records the
        /// acting user. unresolve selects clearing.
        /// </summary>
        public bool ResolveDiscrepancy(User user, Discrepancy discrepancy, bool unresolve = false)
        {
            if (user == null)
                return false;
            if (discrepancy == null)
                return false;

            try
            {
                using (OracleConnection conn = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    conn.Open();

                    OracleDataAdapter da = new OracleDataAdapter();

                    OracleCommand myUpdateCommand = conn.CreateCommand();
                    myUpdateCommand.CommandTimeout = 10;
                    myUpdateCommand.CommandType = CommandType.Text;
                    // Clearing writes null rather than another value. GetDepartmentDiscrepancies
                    // reads null as unresolved.
                    if (unresolve)
                    {
                        myUpdateCommand.CommandText = "update DscrpLog SET resolutionflag = null, UserKey = :pUserKey WHERE DiscrepancyEventKey = :pDiscEventKey";
                    }
                    else
                    {
                        myUpdateCommand.CommandText = "update DscrpLog SET resolutionflag = 'Y', UserKey = :pUserKey WHERE DiscrepancyEventKey = :pDiscEventKey";
                    }



                    // Parameters are added in the same order as their placeholders, for the
                    // positional binding described above.
                    da.UpdateCommand = myUpdateCommand;
                    OracleParameter sqlParam = new OracleParameter("pUserKey", OracleDbType.Int32);
                    sqlParam.Value = user.userKey;
                    da.UpdateCommand.Parameters.Add(sqlParam);

                    sqlParam = new OracleParameter("pDiscEventKey", OracleDbType.Int32);
                    sqlParam.Value = discrepancy.EventKey;
                    da.UpdateCommand.Parameters.Add(sqlParam);

                    // discrepancy.IsResolved is not changed here, so a caller showing the object
                    // must update or reload it after a true result.
                    da.UpdateCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logging.Fatal(ex);
                return false;
            }
            // As with the note update, true means the statement ran without error, not that a row
            // was matched.
            return true;
        }
    }
}
