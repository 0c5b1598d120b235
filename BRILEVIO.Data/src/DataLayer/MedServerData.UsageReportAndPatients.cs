/*
 * Reads medication usage events and active patient visits for one department from an Oracle
 * database and turns each result row into model objects. GetPatientUsage builds one large joined
 * query over events, visits, patients, supplies, users and optional lookup tables. It binds the
 * current department and a date window, maps each row into a Usage with freshly created
 * sub-objects, and then passes the list to GetUsageDoseInfo. GetAllActivePatients takes a
 * department key and returns a Patient for each distinct open or on-hold visit row. Both methods
 * open their own connection per call, log and swallow any exception, and return whatever was
 * collected up to that point.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;
using System.Diagnostics;
using Oracle.ManagedDataAccess.Client;
using BRILEVIO.Log;
using BRILEVIO.Data.Model;
using BRILEVIO.Data.Collections;

namespace BRILEVIO.Data.DataLayer
{
    internal partial class MedServerData
    {
        /// <summary>
        /// Returns usage rows for the current department whose event date falls after startDate and
        /// at or before endDate. The usageType argument only chooses the sort order.
        /// </summary>
        public PatientUsageList GetPatientUsage(DateTime startDate, DateTime endDate, String usageType)
        {
            // The list is created outside the try so the same object is returned even when the
            // query throws.
            PatientUsageList list = new PatientUsageList();

            // Both bounds are formatted with the current culture's abbreviated month name. They
            // are then passed as text to Oracle's to_date with the matching Mon mask, so client
            // culture and session date language must agree on month names. Fractional seconds are
            // dropped: an endDate of 10:15:30.700 becomes 10:15:30, and events later in that
            // second fall outside the window.
            String beginDate = startDate.ToString("dd-MMM-yyyy HH:mm:ss");
            String finishDate = endDate.ToString("dd-MMM-yyyy HH:mm:ss");
            // The department is not a parameter; its key is read from the facility singleton when
            // the query is built.
            object departmentKey = Model.Facility.Instance.GetCurrentDepartment(false).Key;

            // The event date is selected twice: once as text formatted by Oracle for
            // EventDateString, and once as a native date for EventDate.
            String sql = "select e.eventkey, e.supplypositionkey, e.supplykey, e.visitkey, e.procedurekey, ";
            sql += "e.medicationorderkey, e.reasonkey, e.userkey, e.physiciankey, e.witnessuserkey, ";
            sql += "to_char(e.eventdate, 'dd-Mon-yyyy hh24:mi:ss') as eventdatestring, e.eventdate, e.quantity, e.upcounts, e.downcounts, ";
            sql += "e.eventstatus, e.linkkey, e.lotkey, e.unusedamount, e.unusedunits, e.usercountremaining, e.systemcountremaining, ";
            sql += "e.discrepancyflag, e.routekey, e.sitekey, e.resolution, ";
            sql += "s.supplytradename, s.supplygenericname, s.itemcode, s.supplysize, s.supplysizeunits, s.supplystrength, ";
            sql += "s.witnessrequiredflag, s.rtrnmedstodrw, ";
            sql += "c.controllertypekey, ";
            sql += "e.securitykey, e.userdispensecount, e.systemdispensecount, e.physicalpositionkey, e.giveschedulekey, e.dispensegroup, ";
            sql += "s.supplyform, u.userfirstname, u.userlastname, s.promptpatspec, s.deaclass, s.customerdefinedclasskey, ";
            sql += "s.refrigerated, v.bednumber, v.visitnumber, l.locationnumber, l.locationdescription, ph.physiciancode, ";
            sql += "ph.physicianfirstname, ph.physicianlastname, ph.physiciannamesuffix, ph.physiciannameprefix, site.sitedescription, ";
            sql += "route.routedescription, cdc.description as cdcdescription, pp.ppdescription, ";
            sql += "p.patientkey, p.patientallergies, p.patientgender, p.patientfirstname, p.patientmiddlename, p.patientlastname, p.patientnameprefix, ";
            sql += "p.patientnamesuffix, p.patientidnumber, p.medicalrecordnumber, v.visitstatus ";
            sql += "from event e ";
            // Inner joins drop any event that lacks a visit, patient, supply position, supply,
            // controller, DT row, user or physical position. Only location, physician, site, route
            // and customer defined class are optional, which is why their columns may come back
            // null below.
            sql += "inner join visit v on e.visitkey = v.visitkey ";
            sql += "inner join patient p on v.patientkey = p.patientkey ";
            sql += "inner join supplypo sp on e.supplypositionkey = sp.supplypositionkey ";
            sql += "inner join supply s on e.supplykey = s.supplykey ";
            sql += "inner join ctrlr c on sp.controllerkey = c.controllerkey ";
            sql += "inner join dt on c.dtkey = dt.dtkey ";
            sql += "inner join users u on e.userkey = u.userkey ";
            sql += "inner join physicalposition pp on sp.physicalpositionkey = pp.physicalpositionkey ";
            sql += "left outer join location l on l.locationkey = v.locationkey ";
            sql += "left outer join physician ph on ph.physiciankey = e.physiciankey ";
            sql += "left outer join site on site.sitekey = e.sitekey ";
            sql += "left outer join route on route.routekey = e.routekey ";
            sql += "left outer join customerdefinedclass cdc on cdc.customerdefinedclasskey = s.customerdefinedclasskey ";
            // Only the department key and the two date strings are bind variables. The event
            // status lists below are built from enum values and inlined as integer literals.
            sql += "where (dt.departmentkey = :departmentKey) ";
            // The window is half open: an event exactly at startDate is excluded and one exactly
            // at endDate is included. Consecutive calls that reuse the previous endDate as the
            // next startDate therefore neither miss nor repeat a boundary event.
            sql += "and (e.eventdate > to_date(:beginDate,'dd-Mon-yyyy hh24:mi:ss')) ";
            sql += "and (e.eventdate <= to_date(:finishDate,'dd-Mon-yyyy hh24:mi:ss')) ";
            // The first branch excludes every listed status. RESOL_DNIED, BALANCE_RECONCILIATION
            // and MEDDEV_MARKED appear in both lists, so an event with one of those three statuses
            // is returned only when its linkkey is null.
            sql += "and ((e.eventstatus not in (" + (int)EventStatus.RECS_STOCK_ADJ + "," + (int)EventStatus.MED_ALT_MANUAL_REVW_PND + ","
                + (int)EventStatus.MED_ALT_SUGG_REVW_PND + "," + (int)EventStatus.MED_ALT_APRV + "," + (int)EventStatus.MED_ALT_DENIED + "," + (int)EventStatus.MNL_RESOL_REVW_PND + ","
                + (int)EventStatus.MNL_RESOL_APRV + "," + (int)EventStatus.RESOL_DNIED + "," + (int)EventStatus.MEDDEV_MARKED + "," + (int)EventStatus.MEDDEV_RESTS_MADE + "," + (int)EventStatus.BALANCE_RECONCILIATION + ")) ";
            sql += "or ((e.eventstatus in (" + (int)EventStatus.RESOL_DNIED + "," + (int)EventStatus.BALANCE_RECONCILIATION + "," + (int)EventStatus.MEDDEV_MARKED + ") and e.linkkey is null))) ";

            // The comparison is exact and case sensitive. Only "patient" sorts newest first. Any
            // other value, null included, groups rows by user last name and then first name,
            // ignoring case, with the newest first inside each user. Medication order and give
            // schedule keys break ties in both orders.
            if (usageType == "patient")
            {
                sql += "order by e.eventdate desc, e.medicationorderkey, e.giveschedulekey";
            }
            else
            {
                sql += "order by upper(u.userlastname) asc, upper(u.userfirstname) asc, e.eventdate desc, e.medicationorderkey, e.giveschedulekey";
            }

            try
            {
                // The Password property of a NetworkCredential built from DBInfo.ConnectionString
                // yields the connection string as plain text. The using block closes the
                // connection even when reading throws.
                using (OracleConnection conn = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    conn.Open();
                    OracleCommand comm = new OracleCommand();
                    comm.Connection = conn;
                    comm.CommandText = sql;
                    // Parameters are matched by name rather than by the order they are added;
                    // without this ODP.NET binds them positionally.
                    comm.BindByName = true;
                    comm.Parameters.Add(new OracleParameter("departmentKey", departmentKey));
                    comm.Parameters.Add(new OracleParameter("beginDate", beginDate));
                    comm.Parameters.Add(new OracleParameter("finishDate", finishDate));
                    // The trace receives the SQL with its placeholders, not the bound values.
                    Trace.WriteLine(comm.CommandText);
                    OracleDataReader reader = comm.ExecuteReader();

                    // This is logged as soon as ExecuteReader returns, before any row has been
                    // read.
                    BRILEVIO.Log.Logging.Info("Query executed...");

                    while (reader.Read())
                    {
                        // Every sub-object is created up front, so each field below can be
                        // assigned directly. Callers receive non-null sub-objects even when the
                        // optional joins return nothing.
                        Usage u = new Usage();
                        u.Supply = new BRILEVIO.Data.Model.Supply();
                        u.SupplyPo = new BRILEVIO.Data.Model.SupplyPosition();
                        u.User = new BRILEVIO.Data.Model.User();
                        u.Event = new BRILEVIO.Data.Model.Event();
                        u.Physician = new BRILEVIO.Data.Model.Physician();
                        u.Location = new BRILEVIO.Data.Model.Location();
                        u.Visit = new BRILEVIO.Data.Model.Visit();
                        u.Patient = new BRILEVIO.Data.Model.Patient();

                        // EventKey is read without a null check; a null here would throw and end
                        // reading through the catch below. Column lookups by name are repeated on
                        // every row.
                        int ordinal = reader.GetOrdinal("EventKey");
                        u.Event.EventKey = reader.GetInt32(ordinal);

                        // The supply position key is stored on both the SupplyPo and the Event.
                        ordinal = reader.GetOrdinal("SupplyPositionKey");
                        if (!reader.IsDBNull(ordinal))
                        {
                            u.SupplyPo.SupplyPositionKey = reader.GetInt32(ordinal);
                            u.Event.SupplyPositionKey = reader.GetInt32(ordinal);
                        }

                        ordinal = reader.GetOrdinal("SupplyKey");
                        if (!reader.IsDBNull(ordinal)) u.Supply.SupplyKey = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("VisitKey");
                        if (!reader.IsDBNull(ordinal)) u.Event.VisitKey = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("ProcedureKey");
                        if (!reader.IsDBNull(ordinal)) u.Event.ProcedureKey = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("MedicationOrderKey");
                        if (!reader.IsDBNull(ordinal)) u.Event.MedicationOrderKey = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("ReasonKey");
                        if (!reader.IsDBNull(ordinal)) u.Event.ReasonKey = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("UserKey");
                        if (!reader.IsDBNull(ordinal)) u.User.userKey = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("PhysicianKey");
                        if (!reader.IsDBNull(ordinal)) u.Event.PhysicianKey = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("WitnessUserKey");
                        if (!reader.IsDBNull(ordinal)) u.Event.WitnessUserKey = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("eventdatestring");
                        if (!reader.IsDBNull(ordinal)) u.Event.EventDateString = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("EventDate");
                        if (!reader.IsDBNull(ordinal)) u.Event.EventDate = reader.GetDateTime(ordinal);

                        ordinal = reader.GetOrdinal("Quantity");
                        if (!reader.IsDBNull(ordinal)) u.Event.Quantity = reader.GetDecimal(ordinal);

                        // A status code that the EventStatus enum does not define leaves the
                        // Event's status at its initial value instead of storing an undefined enum
                        // value.
                        ordinal = reader.GetOrdinal("EventStatus");
                        if (!reader.IsDBNull(ordinal))
                        {
                            Int32 val = reader.GetInt32(ordinal);
                            if (Enum.IsDefined(typeof(EventStatus), val)) u.Event.EventStatus = (EventStatus)val;
                        }

                        ordinal = reader.GetOrdinal("LinkKey");
                        if (!reader.IsDBNull(ordinal)) u.Event.LinkKey = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("LotKey");
                        if (!reader.IsDBNull(ordinal)) u.Event.LotKey = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("UserCountRemaining");
                        if (!reader.IsDBNull(ordinal)) u.Event.UserCountRemaining = reader.GetDecimal(ordinal);

                        ordinal = reader.GetOrdinal("SystemCountRemaining");
                        if (!reader.IsDBNull(ordinal)) u.Event.SystemCountRemaining = reader.GetDecimal(ordinal);

                        ordinal = reader.GetOrdinal("SupplyTradeName");
                        if (!reader.IsDBNull(ordinal)) u.Supply.TradeName = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("SupplyGenericName");
                        if (!reader.IsDBNull(ordinal)) u.Supply.GenericName = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("ItemCode");
                        if (!reader.IsDBNull(ordinal)) u.Supply.ItemCode = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("SupplySize");
                        if (!reader.IsDBNull(ordinal)) u.Supply.Size = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("SupplySizeUnits");
                        if (!reader.IsDBNull(ordinal)) u.Supply.SizeUnits = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("SupplyStrength");
                        if (!reader.IsDBNull(ordinal)) u.Supply.Strength = reader.GetString(ordinal);

                        // Only a first character of Y or y turns WitnessRequired on; any other
                        // value leaves it at its default.
                        ordinal = reader.GetOrdinal("witnessrequiredflag");
                        if (!reader.IsDBNull(ordinal))
                        {
                            char val = reader.GetString(ordinal)[0];
                            if (val == 'Y' || val == 'y') u.Supply.WitnessRequired = true;
                        }

                        ordinal = reader.GetOrdinal("UserDispenseCount");
                        if (!reader.IsDBNull(ordinal)) u.Event.UserDispenseCount = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("SystemDispenseCount");
                        if (!reader.IsDBNull(ordinal)) u.Event.SystemDispenseCount = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("GiveScheduleKey");
                        if (!reader.IsDBNull(ordinal)) u.Event.GiveScheduleKey = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("DispenseGroup");
                        if (!reader.IsDBNull(ordinal)) u.Event.DispenseGroup = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("SupplyForm");
                        if (!reader.IsDBNull(ordinal)) u.Supply.Form = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("UserFirstName");
                        if (!reader.IsDBNull(ordinal)) u.User.FirstName = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("UserLastName");
                        if (!reader.IsDBNull(ordinal)) u.User.LastName = reader.GetString(ordinal);

                        // PromptPatSpec, Refrigerated and DiscrepancyFlag each keep only the first
                        // character of the column text.
                        ordinal = reader.GetOrdinal("PromptPatSpec");
                        if (!reader.IsDBNull(ordinal)) u.Supply.PromptPatientSpecific = reader.GetString(ordinal)[0];

                        ordinal = reader.GetOrdinal("DEAClass");
                        if (!reader.IsDBNull(ordinal))
                        {
                            // This follows the same rule as the event status: an undefined DEA
                            // code leaves DEAClass untouched.
                            if (Enum.IsDefined(typeof(DEALevel), reader.GetInt32(ordinal))) u.Supply.DEAClass = (DEALevel)reader.GetInt32(ordinal);
                        }

                        ordinal = reader.GetOrdinal("CustomerDefinedClassKey");
                        if (!reader.IsDBNull(ordinal)) u.Supply.CDC = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("Refrigerated");
                        if (!reader.IsDBNull(ordinal)) u.Supply.Refrigerated = reader.GetString(ordinal)[0];

                        ordinal = reader.GetOrdinal("DiscrepancyFlag");
                        if (!reader.IsDBNull(ordinal)) u.Event.DiscrepancyFlag = reader.GetString(ordinal)[0];

                        //Data Associations
                        ordinal = reader.GetOrdinal("physicianfirstname");
                        // The columns from here on come from joined lookup tables, several of them
                        // through outer joins, so nulls are common and each one is checked.
                        if (!reader.IsDBNull(ordinal)) u.Physician.PhysicianFirst = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("physicianlastname");
                        if (!reader.IsDBNull(ordinal)) u.Physician.PhysicianLast = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("LocationNumber");
                        if (!reader.IsDBNull(ordinal)) u.Location.LocationNumber = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("LocationDescription");
                        if (!reader.IsDBNull(ordinal)) u.Location.LocationDescription = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("BedNumber");
                        if (!reader.IsDBNull(ordinal)) u.Visit.BedNumber = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("PPDESCRIPTION");
                        if (!reader.IsDBNull(ordinal)) u.SupplyPo.Description = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("VisitNumber");
                        if (!reader.IsDBNull(ordinal)) u.Visit.VisitNumber = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("sitedescription");
                        // The Event stores the site and route descriptions, not the keys read
                        // earlier.
                        if (!reader.IsDBNull(ordinal)) u.Event.Site = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("routedescription");
                        if (!reader.IsDBNull(ordinal)) u.Event.Route = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("cdcdescription");
                        if (!reader.IsDBNull(ordinal)) u.Supply.CustomerDefinedClass = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("patientkey");
                        if (!reader.IsDBNull(ordinal)) u.Patient.PatientKey = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("patientallergies");
                        if (!reader.IsDBNull(ordinal)) u.Patient.Allergies = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("patientgender");
                        if (!reader.IsDBNull(ordinal)) u.Patient.Gender = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("patientfirstname");
                        if (!reader.IsDBNull(ordinal)) u.Patient.FirstName = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("patientmiddlename");
                        if (!reader.IsDBNull(ordinal)) u.Patient.MiddleName = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("patientlastname");
                        if (!reader.IsDBNull(ordinal)) u.Patient.LastName = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("patientnameprefix");
                        if (!reader.IsDBNull(ordinal)) u.Patient.Prefix = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("patientnamesuffix");
                        if (!reader.IsDBNull(ordinal)) u.Patient.Suffix = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("patientidnumber");
                        if (!reader.IsDBNull(ordinal)) u.Patient.IDNumber = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("medicalrecordnumber");
                        if (!reader.IsDBNull(ordinal)) u.Patient.MedicalRecordNumber = reader.GetString(ordinal);

                        // The three known codes map directly, and any other non-null code is
                        // treated as Open. Only a null status yields Visit_NULL.
                        ordinal = reader.GetOrdinal("visitstatus");
                        if (!reader.IsDBNull(ordinal))
                        {
                            int val = reader.GetInt32(ordinal);
                            if (val == (int)VisitStatus.Visit_OnHold) u.Patient.VisitStatus = VisitStatus.Visit_OnHold;
                            else if (val == (int)VisitStatus.Visit_Open) u.Patient.VisitStatus = VisitStatus.Visit_Open;
                            else if (val == (int)VisitStatus.Visit_Closed) u.Patient.VisitStatus = VisitStatus.Visit_Closed;
                            else u.Patient.VisitStatus = VisitStatus.Visit_Open;
                        }
                        else
                        {
                            u.Patient.VisitStatus = VisitStatus.Visit_NULL;
                        }

                        list.Add(u);
                    }
                }
            }

            catch (Exception ex)
            {
                // Each nested inner exception message is logged, outermost first, and then the
                // exception is swallowed. A failed query returns the rows read before the failure,
                // possibly none.
                Logging.Error(ex.Message);
                Exception innerEx = ex.InnerException;
                while (innerEx != null)
                {
                    Logging.Error(innerEx.Message);
                    innerEx = innerEx.InnerException;
                }
            }

            Logging.Info("List populated...");
            // This runs even after a failed query, on the partial or empty list, and the same list
            // object is returned afterwards.
            GetUsageDoseInfo(list);
            Logging.Info("List dose populated...");
            return list;
        }

        /// <summary>
        /// Returns a Patient for each open or on-hold visit whose location is mapped through DTLOC
        /// to a DT in the given department. An empty list comes back both when nothing matches and
        /// when the query fails.
        /// </summary>
        public PatientList GetAllActivePatients(int departmentKey)
        {
            PatientList patients = new PatientList();
            try
            {
                using (OracleConnection conn = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    conn.Open();
                    OracleCommand comm = new OracleCommand();
                    comm.Connection = conn;
                    // distinct collapses repeated rows that arise when a visit's location is
                    // linked to more than one DT of the same department.
                    comm.CommandText = "select distinct p.PATIENTLASTNAME, p.PATIENTIDNUMBER, v.VISITSTATUS, v.VISITKEY, v.VISITNUMBER, p.PATIENTKEY, p.MEDICALRECORDNUMBER,";
                    comm.CommandText += "v.BEDNUMBER,l.LOCATIONNUMBER, p.PATIENTNAMEPREFIX, p.PATIENTFIRSTNAME,p.PATIENTMIDDLENAME, p.PATIENTNAMESUFFIX, ";
                    comm.CommandText += "p.PATIENTGENDER, p.PATIENTALLERGIES, p.PatientBirthDate ";
                    comm.CommandText += "FROM DTLOC, DT, VISIT v, PATIENT p, LOCATION l ";
                    // The (+) is Oracle's outer join syntax: it keeps a visit without a matching
                    // LOCATION row, and LOCATIONNUMBER is then null.
                    comm.CommandText += "WHERE  DTLOC.DTKEY = DT.DTKEY AND DTLOC.LOCATIONKEY = v.LOCATIONKEY AND l.LOCATIONKEY(+) = v.LOCATIONKEY AND v.PATIENTKEY = p.PATIENTKEY AND ";
                    comm.CommandText += "((DT.DEPARTMENTKEY = :departmentKey) AND";
                    // Visit status codes are inlined from the enum; only the department key is
                    // bound.
                    comm.CommandText += " ((v.VISITSTATUS = " + (int)VisitStatus.Visit_Open + ") OR (v.VISITSTATUS = " + (int)VisitStatus.Visit_OnHold + ")))";
                    comm.CommandType = System.Data.CommandType.Text;
                    comm.BindByName = true;
                    comm.Parameters.Add(new OracleParameter("departmentKey", departmentKey));
                    OracleDataReader reader = comm.ExecuteReader();
                    while (reader.Read())
                    {
                        BRILEVIO.Data.Model.Patient p = new Data.Model.Patient();

                        int ordinal = reader.GetOrdinal("PATIENTLASTNAME");
                        if (!reader.IsDBNull(ordinal)) p.nameLast = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("BEDNUMBER");
                        if (!reader.IsDBNull(ordinal)) p.Bed = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("LOCATIONNUMBER");
                        if (!reader.IsDBNull(ordinal)) p.Room = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("PATIENTIDNUMBER");
                        if (!reader.IsDBNull(ordinal)) p.idNumber = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("VISITSTATUS");
                        // The query returns only Open and OnHold visits, so any non-null status
                        // other than OnHold is recorded as Open.
                        if (!reader.IsDBNull(ordinal))
                        {
                            int visitStatus = reader.GetInt32(ordinal);
                            if (visitStatus == (int)VisitStatus.Visit_OnHold) p.VisitStatus = VisitStatus.Visit_OnHold;
                            else p.VisitStatus = VisitStatus.Visit_Open;
                        }
                        else p.VisitStatus = VisitStatus.Visit_NULL;

                        ordinal = reader.GetOrdinal("VISITKEY");
                        if (!reader.IsDBNull(ordinal)) p.activeVisitKey = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("VISITNUMBER");
                        if (!reader.IsDBNull(ordinal)) p.ActiveVisitNumber = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("PATIENTKEY");
                        if (!reader.IsDBNull(ordinal)) p.patienKey = reader.GetInt32(ordinal);

                        ordinal = reader.GetOrdinal("MEDICALRECORDNUMBER");
                        if (!reader.IsDBNull(ordinal)) p.medicalRecordNumber = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("PatientNamePrefix");
                        if (!reader.IsDBNull(ordinal)) p.namePrefix = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("PatientFirstName");
                        if (!reader.IsDBNull(ordinal)) p.nameFirst = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("PatientMiddleName");
                        if (!reader.IsDBNull(ordinal)) p.nameMiddle = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("PatientNameSuffix");
                        if (!reader.IsDBNull(ordinal)) p.nameSuffix = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("PatientGender");
                        if (!reader.IsDBNull(ordinal)) p.gender = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("PatientAllergies");
                        if (!reader.IsDBNull(ordinal)) p.allergies = reader.GetString(ordinal);

                        ordinal = reader.GetOrdinal("PatientBirthDate");
                        // The Oracle date is turned into a DateTime through OracleDate's explicit
                        // conversion. A null birth date leaves BirthDate unset.
                        if (!reader.IsDBNull(ordinal)) p.BirthDate = (DateTime)reader.GetOracleDate(ordinal);

                        patients.Add(p);
                    }
                }

            }

            catch (Exception ex)
            {
                // Unlike GetPatientUsage, this passes the whole exception to Logging.Fatal.
                // Patients read before the failure are still returned.
                Logging.Fatal(ex);
            }

            return patients;
        }
    }
}
