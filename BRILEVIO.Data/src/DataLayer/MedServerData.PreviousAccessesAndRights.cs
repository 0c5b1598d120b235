/*
 * Reads two kinds of records from an Oracle database: the events logged against one supply
 * position within a date window, and the access keys held by one user. Each method opens its own
 * connection from DBInfo.ConnectionString, runs a parameterised query, and turns each row into
 * model objects. The event query picks how it finds the position from the position's controller
 * type: by logical position, by physical position, by supply position key, or through a union that
 * also pulls in controller-level events for dispensers. On any exception both methods log through
 * Logging.Fatal and return what they have gathered instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using BRILEVIO.Data.Model;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.DataLayer;
using BRILEVIO.Log;

namespace BRILEVIO.Data.DataLayer
{
    internal partial class MedServerData
    {
        #region GetPreviousAccess
        /// <summary>
        /// Returns null only for a null position; otherwise a list that may be empty, newest event
        /// first. Both date bounds are exclusive: with start 08:00 and end 12:00, events at exactly
        /// 08:00 or 12:00 are left out.
        /// </summary>
        public PreviousAccessList GetPreviousAccess(SupplyPosition supplyPo, DateTime startDate, DateTime endDate)
        {
            if (supplyPo == null)
                return null;
            // Created before the try so that a failed query still returns a list, holding only the
            // rows read before the failure.
            PreviousAccessList prevAccessList = new PreviousAccessList();


            try
            {
                // Passing the connection string through a NetworkCredential and reading back
                // Password gives the same text.
                using (OracleConnection conn = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    conn.Open();
                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = conn;
                    // Binding by name matters because the dispenser query uses :controllerKey,
                    // :startDate and :endDate twice each. Positional binding would need one
                    // parameter per placeholder, added in the order they appear in the text.
                    cmd.BindByName = true;
                    OracleDataReader OraDR;

                    // Drawer-style modules find the position by its controller key together with
                    // its logical position.
                    if (supplyPo.ControllerType == ControllerType.DrawerModule ||
                        supplyPo.ControllerType == ControllerType.SensorDrawerModule ||
                        supplyPo.ControllerType == ControllerType.SensorDrawerModuleTen ||
                        supplyPo.ControllerType == ControllerType.SensorDrawerModuleSIA)
                    {
                        // A new command starts with empty CommandText, so the += pieces build the
                        // whole statement. The leading comment is an Oracle optimizer hint and
                        // does not change which rows come back.
                        cmd.CommandText += "select /*+HINT1 FIRST_ROWS INDEX(event,XAKEVENTDATEVISIT) */ ";
                        cmd.CommandText += "s.spdescription,e.eventkey,p.patientlastname,p.patientfirstname, ";
                        cmd.CommandText += "l.locationnumber,u.userlastname,u.userfirstname,";
                        cmd.CommandText += "e.quantity,e.eventdate,";
                        cmd.CommandText += "e.eventstatus,e.systemcountremaining,e.usercountremaining,";
                        cmd.CommandText += "e.userdispensecount,e.systemdispensecount,v.bednumber ";
                        cmd.CommandText += "from event e, supplypo s, patient p, visit v,users u, location l ";

                        cmd.CommandText += "where s.controllerkey=:controllerKey and s.logicalposition=:logicalPosition and ";
                        // The same excluded status list appears in all five queries of this
                        // method, so a change to it must be repeated in each one to keep the
                        // controller types consistent.
                        cmd.CommandText += "e.eventstatus not in (17,19,20,21,23,24,25,26,27,28,29,30,31,32,35,36,38,39,47) ";
                        cmd.CommandText += "and :startDate < e.eventdate and ";
                        cmd.CommandText += "e.eventdate < :endDate and ";

                        // The user join is an inner join, so an event whose userkey has no
                        // matching user row is dropped.
                        cmd.CommandText += "e.userkey = u.userkey and ";
                        // The (+) marks are Oracle outer joins: events with no visit, patient or
                        // location still come back, with nulls in those columns.
                        cmd.CommandText += "e.visitkey = v.visitkey(+) and ";
                        cmd.CommandText += "v.patientkey=p.patientkey(+) and ";
                        cmd.CommandText += "v.locationkey = l.locationkey(+) and ";
                        cmd.CommandText += "e.supplypositionkey=s.supplypositionkey ";
                        cmd.CommandText += "order by e.eventdate desc";

                        cmd.Parameters.Add("controllerKey", supplyPo.ControllerKey);
                        cmd.Parameters.Add("logicalPosition", supplyPo.LogicalPosition);
                        cmd.Parameters.Add("startDate", OracleDbType.Date).Value = startDate;
                        cmd.Parameters.Add("endDate", OracleDbType.Date).Value = endDate;
                    }

                    else if (supplyPo.ControllerType == ControllerType.ElectronicLockController || supplyPo.ControllerType == ControllerType.SSTLockController)
                    {
                        cmd.CommandText += "select /*+HINT1 FIRST_ROWS INDEX(event,XAKEVENTDATEVISIT) */ ";
                        cmd.CommandText += "s.spdescription,e.eventkey,p.patientlastname,p.patientfirstname, ";
                        cmd.CommandText += "l.locationnumber,u.userlastname,u.userfirstname,";
                        cmd.CommandText += "e.quantity,e.eventdate,";
                        cmd.CommandText += "e.eventstatus,e.systemcountremaining,e.usercountremaining,";
                        cmd.CommandText += "e.userdispensecount,e.systemdispensecount,v.bednumber ";
                        cmd.CommandText += "from event e, supplypo s, patient p, visit v,users u, location l ";

                        // Lock controllers find the position by physical position instead of
                        // logical position, so the bound parameter name changes to match.
                        cmd.CommandText += "where s.controllerkey=:controllerKey and s.physicalposition=:physicalPosition and ";
                        cmd.CommandText += "e.eventstatus not in (17,19,20,21,23,24,25,26,27,28,29,30,31,32,35,36,38,39,47) ";
                        cmd.CommandText += "and :startDate < e.eventdate and ";
                        cmd.CommandText += "e.eventdate < :endDate and ";

                        cmd.CommandText += "e.userkey = u.userkey and ";
                        cmd.CommandText += "e.visitkey = v.visitkey(+) and ";
                        cmd.CommandText += "v.patientkey=p.patientkey(+) and ";
                        cmd.CommandText += "v.locationkey = l.locationkey(+) and ";
                        cmd.CommandText += "e.supplypositionkey=s.supplypositionkey ";
                        cmd.CommandText += "order by e.eventdate desc";

                        cmd.Parameters.Add("controllerKey", supplyPo.ControllerKey);
                        cmd.Parameters.Add("physicalPosition", supplyPo.PhysicalPosition);
                        cmd.Parameters.Add("startDate", OracleDbType.Date).Value = startDate;
                        cmd.Parameters.Add("endDate", OracleDbType.Date).Value = endDate;
                    }

                    else if (supplyPo.ControllerType == ControllerType.VirtualStorage)
                    {
                        cmd.CommandText += "select /*+HINT1 FIRST_ROWS INDEX(event,XAKEVENTDATEVISIT) */ ";
                        cmd.CommandText += "s.spdescription,e.eventkey,p.patientlastname,p.patientfirstname, ";
                        cmd.CommandText += "l.locationnumber,u.userlastname,u.userfirstname,";
                        cmd.CommandText += "e.quantity,e.eventdate,";
                        cmd.CommandText += "e.eventstatus,e.systemcountremaining,e.usercountremaining,";
                        cmd.CommandText += "e.userdispensecount,e.systemdispensecount,v.bednumber ";
                        cmd.CommandText += "from event e, supplypo s, patient p, visit v,users u, location l ";

                        // Virtual storage finds the position by its supply position key alone, so
                        // no controller key is bound here.
                        cmd.CommandText += "where s.supplypositionkey=:supplyPositionKey and ";
                        cmd.CommandText += "e.eventstatus not in (17,19,20,21,23,24,25,26,27,28,29,30,31,32,35,36,38,39,47) ";
                        cmd.CommandText += "and :startDate < e.eventdate and ";
                        cmd.CommandText += "e.eventdate < :endDate and ";

                        cmd.CommandText += "e.userkey = u.userkey and ";
                        cmd.CommandText += "e.visitkey = v.visitkey(+) and ";
                        cmd.CommandText += "v.patientkey=p.patientkey(+) and ";
                        cmd.CommandText += "v.locationkey = l.locationkey(+) and ";
                        cmd.CommandText += "e.supplypositionkey=s.supplypositionkey ";
                        cmd.CommandText += "order by e.eventdate desc";

                        cmd.Parameters.Add("supplyPositionKey", supplyPo.SupplyPositionKey);
                        cmd.Parameters.Add("startDate", OracleDbType.Date).Value = startDate;
                        cmd.Parameters.Add("endDate", OracleDbType.Date).Value = endDate;
                    }

                    else if (supplyPo.ControllerType == ControllerType.VialDispenser ||
                             supplyPo.ControllerType == ControllerType.SolidsDispenser || 
                             supplyPo.ControllerType == ControllerType.VialDispenserFive ||
                             supplyPo.ControllerType == ControllerType.SolidsDispenserSeven)
                    {
                        // The outer select names its columns to match the other branches
                        // (patientlastname, userfirstname and so on). The row-reading loop below
                        // can then find every field by the same name whichever query ran.
                        cmd.CommandText += "select spdescription,eventkey,quantity,eventdate,eventstatus,systemcountremaining,usercountremaining,";
                        cmd.CommandText += "systemdispensecount, userdispensecount,p.patientlastname as patientlastname,p.patientfirstname as patientfirstname,";
                        cmd.CommandText += "l.locationnumber as locationnumber,u.userlastname as userlastname,u.userfirstname as userfirstname,";
                        cmd.CommandText += "v.bednumber as bednumber ";
                        cmd.CommandText += "from patient p,visit v,users u,location l, ";

                        // First half of the union: events on this position, with the position's
                        // description attached.
                        cmd.CommandText += "(( select e.*,s.spdescription from Event e, supplypo s ";
                        cmd.CommandText += "where e.supplypositionkey = s.supplypositionkey and ";
                        cmd.CommandText += "s.controllerkey = :controllerKey and s.logicalposition=:logicalPosition and ";
                        cmd.CommandText += "e.eventstatus not in (17,19,20,21,23,24,25,26,27,28,29,30,31,32,35,36,38,39,47) ";
                        cmd.CommandText += "and :startDate < e.eventdate and ";
                        cmd.CommandText += "e.eventdate < :endDate) ";

                        cmd.CommandText += "union all ";

                        // Second half: events whose securitykey is a controller of type 9 in the
                        // same cabinet and with the same dtkey as the dispenser controller. These
                        // rows are not limited to the logical position and carry a null
                        // description.
                        cmd.CommandText += "select e.*, null as spdescription from event e,ctrlr c,ctrlr cp ";
                        cmd.CommandText += "where cp.controllerkey = :controllerKey and ";
                        cmd.CommandText += "e.eventstatus not in (17,19,20,21,23,24,25,26,27,28,29,30,31,32,35,36,38,39,47) ";
                        // The dispenser type keys are written into the SQL as integers cast from
                        // ControllerType, so these enum values must equal the controllertypekey
                        // values stored in the database.
                        cmd.CommandText += "and cp.controllertypekey in (" + (int)ControllerType.VialDispenser + "," + (int)ControllerType.SolidsDispenser + "," + (int)ControllerType.VialDispenserFive + "," + (int)ControllerType.SolidsDispenserSeven + ") and ";
                        cmd.CommandText += ":startDate < e.eventdate and ";
                        cmd.CommandText += "e.eventdate < :endDate and ";
                        cmd.CommandText += "e.securitykey=c.controllerkey and c.dtkey=cp.dtkey and ";
                        cmd.CommandText += "c.cabinetkey = cp.cabinetkey and c.controllertypekey=9 ";
                        cmd.CommandText += ") vw ";
                        cmd.CommandText += "where vw.userkey = u.userkey and ";
                        cmd.CommandText += "vw.visitkey = v.visitkey(+) and ";
                        cmd.CommandText += "v.patientkey=p.patientkey(+) ";
                        cmd.CommandText += "and v.locationkey = l.locationkey(+) ";
                        cmd.CommandText += "order by to_date(eventdate,'dd-Mon-yyyy hh24:mi:ss') desc";

                        cmd.Parameters.Add("controllerKey", supplyPo.ControllerKey);
                        cmd.Parameters.Add("logicalPosition", supplyPo.LogicalPosition);
                        cmd.Parameters.Add("startDate", OracleDbType.Date).Value = startDate;
                        cmd.Parameters.Add("endDate", OracleDbType.Date).Value = endDate;
                    }
                    // If the controller type matches none of the branches above, no SQL text or
                    // parameters have been set at this point.
                    cmd.CommandType = CommandType.Text;

                    // Get output
                    OraDR = cmd.ExecuteReader();

                    // Rows arrive in descending event date, and are appended in that order.
                    while (OraDR.Read())
                    {
                        // Every nested object is created before any column is read, so a null
                        // column leaves that property at its default instead of leaving a null
                        // reference on PreviousAccess.
                        PreviousAccess prevAccess = new PreviousAccess();
                        prevAccess.Patient = new Patient();
                        prevAccess.PreviousAccessEvent = new Event();
                        prevAccess.SupplyPo = new SupplyPosition();
                        prevAccess.User = new User();

                        // Columns are found by name instead of by position, because the
                        // drawer/lock and dispenser queries list their columns in different
                        // orders.
                        int col = OraDR.GetOrdinal("spdescription");
                        if (!OraDR.IsDBNull(col))
                            prevAccess.SupplyPo.Description = OraDR.GetString(col);

                        col = OraDR.GetOrdinal("eventkey");
                        if (!OraDR.IsDBNull(col))
                            prevAccess.PreviousAccessEvent.EventKey = OraDR.GetInt32(col);

                        col = OraDR.GetOrdinal("patientlastname");
                        if (!OraDR.IsDBNull(col))
                            prevAccess.Patient.nameLast = OraDR.GetString(col);

                        col = OraDR.GetOrdinal("patientfirstname");
                        if (!OraDR.IsDBNull(col))
                            prevAccess.Patient.nameFirst = OraDR.GetString(col);

                        col = OraDR.GetOrdinal("userlastname");
                        if (!OraDR.IsDBNull(col))
                            prevAccess.User.LastName = OraDR.GetString(col);

                        col = OraDR.GetOrdinal("userfirstname");
                        if (!OraDR.IsDBNull(col))
                            prevAccess.User.FirstName = OraDR.GetString(col);

                        col = OraDR.GetOrdinal("quantity");
                        // Quantity and the two remaining counts are read as decimals, but the two
                        // dispense counts are read as Int32.
                        if (!OraDR.IsDBNull(col))
                            prevAccess.PreviousAccessEvent.Quantity = OraDR.GetDecimal(col);

                        col = OraDR.GetOrdinal("eventdate");
                        // The column is read as an OracleDate and cast to DateTime.
                        if (!OraDR.IsDBNull(col))
                            prevAccess.PreviousAccessEvent.EventDate = (DateTime)OraDR.GetOracleDate(col);

                        col = OraDR.GetOrdinal("eventstatus");
                        if (!OraDR.IsDBNull(col))
                        {
                            if (!OraDR.IsDBNull(col))
                            {
                                int indexEventStatus = OraDR.GetInt32(col);
                                // Codes not defined in EventStatus are skipped, so EventStatus
                                // keeps its default instead of holding an unnamed enum value.
                                if (Enum.IsDefined(typeof(EventStatus), indexEventStatus))
                                    prevAccess.PreviousAccessEvent.EventStatus = (EventStatus)indexEventStatus;
                            }
                        }

                        col = OraDR.GetOrdinal("systemcountremaining");
                        if (!OraDR.IsDBNull(col))
                            prevAccess.PreviousAccessEvent.SystemCountRemaining = OraDR.GetDecimal(col);

                        col = OraDR.GetOrdinal("usercountremaining");
                        if (!OraDR.IsDBNull(col))
                            prevAccess.PreviousAccessEvent.UserCountRemaining = OraDR.GetDecimal(col);

                        col = OraDR.GetOrdinal("userdispensecount");
                        if (!OraDR.IsDBNull(col))
                            prevAccess.PreviousAccessEvent.UserDispenseCount = OraDR.GetInt32(col);

                        col = OraDR.GetOrdinal("systemdispensecount");
                        if (!OraDR.IsDBNull(col))
                            prevAccess.PreviousAccessEvent.SystemDispenseCount = OraDR.GetInt32(col);

                        // The PreviousAccess is added only after every column has been read, so an
                        // exception partway through a row leaves that row out of the returned
                        // list.
                        prevAccessList.Add(prevAccess);

                    }

                }



            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed. A caller cannot tell a failed query from
                // one with no matching rows, or from one cut short after some rows.
                Logging.Fatal(ex);
            }
            return prevAccessList;
        }
        #endregion GetPreviousAccess

        #region GetUserAccessRights
        /// <summary>
        /// Returns the AccessKey of every UserAccess row for the user, in whatever order the
        /// database returns them, with duplicates kept. The list is empty when nothing matches or
        /// when the query fails before the first row.
        /// </summary>
        public List<int> GetUserAccessRights(int userKey)
        {
            List<int> accessRights = new List<int>();
            try
            {
                using (OracleConnection conn = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    conn.Open();
                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = conn;

                    // BindByName is left unset, so parameters bind by position; this works because
                    // the query has only one placeholder.
                    cmd.CommandText = "SELECT * from UserAccess WHERE UserKey = :userKey";
                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.Add("userKey", userKey);

                    OracleDataReader OraDR = cmd.ExecuteReader();

                    while (OraDR.Read())
                    {
                        // GetInt32 throws on a null AccessKey. The catch below then returns only
                        // the keys read before that row.
                        accessRights.Add(OraDR.GetInt32(OraDR.GetOrdinal("AccessKey")));
                    }

                }

            }
            catch (Exception ex)
            {
                // As in GetPreviousAccess, the failure is logged and not rethrown.
                Logging.Fatal(ex);
            }
            // Never null: a list is always returned, possibly empty or partial.
            return accessRights;
        }
        #endregion GetUserAccessRights



    }
}
