/*
 * Reads medication usage events from an Oracle database. One method returns a visit's taken and
 * wasted events after a start time, each joined to its physician, visit and location and mapped
 * into a Usage built from Supply, User, Event, Physician, Location and Visit objects. The other
 * four look at events still marked 'O' for outstanding waste for one user within a recent number
 * of hours: three count them and one lists their keys. Every method opens its own connection in a
 * using block and binds its inputs as named parameters. On any exception each logs it as fatal and
 * returns what it had gathered, or 0 for the counts, so calls share no state and can be made in
 * any order.
 */
#region

using Encryption;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;

#endregion

namespace BRILEVIO.Data.DataLayer
{
    internal partial class MedServerData
    {

        #region Usage

        /// <summary>
        /// Returns one Usage per matching event row. A row matches when it belongs to visitKey, its
        /// status is Taken or one of the two wasted statuses, its event date is strictly after
        /// startDate, and it has no LinkKey of its own. withLinkedEvents decides whether events
        /// that other rows point to through LinkKey are kept.
        /// </summary>
        public PatientUsageList GetTakenPatientUsage(int visitKey, DateTime startDate, bool withLinkedEvents)
        {
            var retUsage = new PatientUsageList();
            // The start date is passed to the query as text and parsed there with 'dd-Mon-yyyy
            // hh24:mi:ss'. The MMM month abbreviation comes from the current thread culture, so it
            // has to be one the database session's date language accepts, or to_date raises an
            // error and the method returns an empty list.
            string sDate = startDate.ToString("dd-MMM-yyyy HH:mm:ss");

            try
            {
                // The connection string is carried in the Password of a NetworkCredential and read
                // back from it here. The empty user name is never used.
                using (Oracle.ManagedDataAccess.Client.OracleConnection oc2 = new Oracle.ManagedDataAccess.Client.OracleConnection(new System.Net.NetworkCredential("",DBInfo.ConnectionString).Password))
                {
                    oc2.Open();
                    Oracle.ManagedDataAccess.Client.OracleCommand cmd = new Oracle.ManagedDataAccess.Client.OracleCommand();
                    cmd.Connection = oc2;

                    cmd.CommandText = "select v_patientusagey2k.*, visit.bednumber, visit.visitnumber, location.locationnumber, location.locationdescription, physician.physiciancode, physician.physicianfirstname, physician.physicianlastname, physician.physiciannamesuffix, physician.physiciannameprefix ";
                    cmd.CommandText += "From V_PATIENTUSAGEY2K ";
                    // decode(x, null, 0, x) turns a null key into 0 before joining. Because these
                    // are left joins, a usage row with no physician or visit is still returned,
                    // with null physician, visit and location columns, which the reader below
                    // skips.
                    cmd.CommandText += "Left Join PHYSICIAN On decode(V_PATIENTUSAGEY2K.PHYSICIANKEY, null, 0, V_PATIENTUSAGEY2K.PHYSICIANKEY)  = PHYSICIAN.PHYSICIANKEY ";
                    cmd.CommandText += "Left Join VISIT On decode(V_PATIENTUSAGEY2K.VISITKEY, null, 0, V_PATIENTUSAGEY2K.VISITKEY)  = VISIT.VISITKEY ";
                    cmd.CommandText += " Left Join LOCATION On decode(VISIT.LOCATIONKEY, null, 0, VISIT.LOCATIONKEY) = LOCATION.LOCATIONKEY ";
                    cmd.CommandText += "WHERE V_PATIENTUSAGEY2K.VisitKey = :visitKey AND ";
                    // The status list is built from the EventStatus enum's integer values rather
                    // than bound as parameters. Changing those enum values changes which events
                    // this query selects.
                    cmd.CommandText += "(eventstatus in (" + (int)EventStatus.Taken + ", ";
                    cmd.CommandText += (int)EventStatus.WastedWithAdministration + ", ";
                    cmd.CommandText += (int)EventStatus.WastedWithoutAdministration + ")) AND ";
                    // eventdate is stored as text in this view, so both sides go through to_date
                    // for a real date comparison. The same text is later copied unparsed into
                    // EventDateString.
                    cmd.CommandText += "(to_date(eventdate,'dd-Mon-yyyy hh24:mi:ss') > to_date(:startDate,'dd-Mon-yyyy hh24:mi:ss')) ";
                    // Rows that point at another event through LinkKey are always left out, so
                    // only top-level events come back.
                    cmd.CommandText += "AND (LinkKey IS NULL) ";
                    // When linked events are not wanted, any event that some other row names in
                    // its LinkKey is dropped as well. The IS NOT NULL filter in the subquery
                    // matters: a NOT IN list that contains a null matches nothing, and the query
                    // would then return no rows at all.
                    if (!withLinkedEvents)
                        cmd.CommandText += "AND (EventKey NOT IN (SELECT LinkKey FROM V_PATIENTUSAGEY2K WHERE LinkKey IS NOT NULL)) ";
                    // Newest events come first, with ties ordered by medication order and then
                    // give schedule. Rows are handed to retUsage.Add in exactly this order.
                    cmd.CommandText += "ORDER BY to_date(eventdate,'dd-MON-yyyy hh24:mi:ss') desc,MedicationOrderKey,GiveScheduleKey ";
                    cmd.CommandType = CommandType.Text;
                    cmd.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("visitKey", visitKey));
                    cmd.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("startDate", sDate));
                    var dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        // Every part of the Usage is created up front, so callers get non-null
                        // objects even when the joined columns are null. A field whose column is
                        // null keeps whatever value its new object started with.
                        var tUsage = new Usage();

                        tUsage.Supply = new Supply();
                        tUsage.SupplyPo = new SupplyPosition();
                        tUsage.User = new User();
                        tUsage.Event = new Model.Event();
                        tUsage.Physician = new Physician();
                        tUsage.Location = new Location();
                        tUsage.Visit = new Visit();
                        // EventKey is read without a null check, so a null in that column throws.
                        // That ends the loop and returns only the rows added so far.
                        var iPos = dr.GetOrdinal("EventKey");
                        tUsage.Event.EventKey = dr.GetInt32(iPos);
                        iPos = dr.GetOrdinal("SupplyPositionKey");
                        // A non-null supply position key is stored twice, once on the
                        // SupplyPosition and once on the Event.
                        if (!dr.IsDBNull(iPos))
                        {
                            tUsage.SupplyPo.SupplyPositionKey = dr.GetInt32(iPos);
                            tUsage.Event.SupplyPositionKey = dr.GetInt32(iPos);
                        }

                        iPos = dr.GetOrdinal("SupplyKey");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Supply.SupplyKey = dr.GetInt32(iPos);

                        iPos = dr.GetOrdinal("VisitKey");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.VisitKey = dr.GetInt32(iPos);

                        iPos = dr.GetOrdinal("ProcedureKey");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.ProcedureKey = dr.GetInt32(iPos);

                        iPos = dr.GetOrdinal("MedicationOrderKey");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.MedicationOrderKey = dr.GetInt32(iPos);

                        iPos = dr.GetOrdinal("ReasonKey");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.ReasonKey = dr.GetInt32(iPos);

                        iPos = dr.GetOrdinal("UserKey");
                        if (!dr.IsDBNull(iPos))
                            tUsage.User.userKey = dr.GetInt32(iPos);

                        iPos = dr.GetOrdinal("PhysicianKey");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.PhysicianKey  = dr.GetInt32(iPos);

                        iPos = dr.GetOrdinal("WitnessUserKey");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.WitnessUserKey = dr.GetInt32(iPos);

                        iPos = dr.GetOrdinal("EventDate");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.EventDateString = dr.GetString(iPos);

                        iPos = dr.GetOrdinal("Quantity");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.Quantity = dr.GetDecimal(iPos);

                        // Status codes that are not defined in EventStatus are ignored rather than
                        // cast, leaving the Event's initial status in place.
                        iPos = dr.GetOrdinal("EventStatus");
                        if (!dr.IsDBNull(iPos))
                        {
                            var eVal = dr.GetInt32(iPos);
                            if (Enum.IsDefined(typeof(EventStatus), eVal))
                                tUsage.Event.EventStatus = (EventStatus)eVal;
                        }

                        iPos = dr.GetOrdinal("LinkKey");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.LinkKey = dr.GetInt32(iPos);

                        iPos = dr.GetOrdinal("LotKey");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.LotKey = dr.GetInt32(iPos);

                        iPos = dr.GetOrdinal("UserCountRemaining");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.UserCountRemaining = dr.GetDecimal(iPos);

                        iPos = dr.GetOrdinal("SystemCountRemaining");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.SystemCountRemaining = dr.GetDecimal(iPos);

                        iPos = dr.GetOrdinal("SupplyTradeName");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Supply.TradeName = dr.GetString(iPos);

                        iPos = dr.GetOrdinal("SupplyGenericName");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Supply.GenericName = dr.GetString(iPos);

                        iPos = dr.GetOrdinal("ItemCode");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Supply.ItemCode = dr.GetString(iPos);

                        iPos = dr.GetOrdinal("SupplySize");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Supply.Size = dr.GetString(iPos);

                        iPos = dr.GetOrdinal("SupplySizeUnits");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Supply.SizeUnits = dr.GetString(iPos);

                        iPos = dr.GetOrdinal("SupplyStrength");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Supply.Strength = dr.GetString(iPos);

                        // Only the first character is examined. 'Y' or 'y' sets WitnessRequired to
                        // true, and any other value leaves it untouched rather than setting it
                        // false.
                        iPos = dr.GetOrdinal("witnessrequiredflag");
                        if (!dr.IsDBNull(iPos))
                        {
                            var cBool = dr.GetString(iPos)[0];
                            if (cBool == 'Y' || cBool == 'y')
                                tUsage.Supply.WitnessRequired = true;
                        }

                        iPos = dr.GetOrdinal("UserDispenseCount");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.UserDispenseCount = dr.GetInt32(iPos);

                        iPos = dr.GetOrdinal("SystemDispenseCount");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.SystemDispenseCount = dr.GetInt32(iPos);

                        iPos = dr.GetOrdinal("GiveScheduleKey");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.GiveScheduleKey = dr.GetInt32(iPos);

                        iPos = dr.GetOrdinal("DispenseGroup");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.DispenseGroup = dr.GetInt32(iPos);

                        iPos = dr.GetOrdinal("SupplyForm");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Supply.Form = dr.GetString(iPos);

                        iPos = dr.GetOrdinal("UserFirstName");
                        if (!dr.IsDBNull(iPos))
                            tUsage.User.FirstName = dr.GetString(iPos);

                        iPos = dr.GetOrdinal("UserLastName");
                        if (!dr.IsDBNull(iPos))
                            tUsage.User.LastName = dr.GetString(iPos);

                        // PromptPatSpec, Refrigerated and DiscrepancyFlag keep just their first
                        // character as a char. The rest of the text is discarded.
                        iPos = dr.GetOrdinal("PromptPatSpec");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Supply.PromptPatientSpecific = dr.GetString(iPos)[0];

                        // The DEA class is cast only when DEALevel defines that number. For
                        // example, a value not in the enum leaves DEAClass at the Supply's initial
                        // value.
                        iPos = dr.GetOrdinal("DEAClass");
                        if (!dr.IsDBNull(iPos))
                        {
                            if (Enum.IsDefined(typeof(DEALevel), dr.GetInt32(iPos)))
                                tUsage.Supply.DEAClass = (DEALevel)dr.GetInt32(iPos);
                        }

                        iPos = dr.GetOrdinal("CustomerDefinedClassKey");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Supply.CDC = dr.GetInt32(iPos);

                        iPos = dr.GetOrdinal("Refrigerated");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Supply.Refrigerated = dr.GetString(iPos)[0];

                        iPos = dr.GetOrdinal("DiscrepancyFlag");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.DiscrepancyFlag = dr.GetString(iPos)[0];

                        // Only the physician's first and last names are mapped. The code, prefix
                        // and suffix columns selected by the query are not read.
                        iPos = dr.GetOrdinal("physicianfirstname");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Physician.PhysicianFirst = dr.GetString(iPos);

                        iPos = dr.GetOrdinal("physicianlastname");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Physician.PhysicianLast = dr.GetString(iPos);

                        iPos = dr.GetOrdinal("LocationNumber");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Location.LocationNumber = dr.GetString(iPos);

                        iPos = dr.GetOrdinal("LocationDescription");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Location.LocationDescription = dr.GetString(iPos);

                        iPos = dr.GetOrdinal("BedNumber");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Visit.BedNumber = dr.GetString(iPos);

                        iPos = dr.GetOrdinal("VisitNumber");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Visit.VisitNumber = dr.GetString(iPos);

                        // Adding happens only after the whole row is mapped, so an exception part
                        // way through a row drops that row but keeps the earlier ones.
                        retUsage.Add(tUsage);
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown. An empty list therefore means either
                // no matching events or a failure, including a failed connection open.
                BRILEVIO.Log.Logging.Fatal(e);
            }
            return retUsage;
        }
        #endregion

        /// <summary>
        /// Counts events for userKey that are flagged 'O' in outstandingwaste with an event date
        /// inside the last hoursInPast hours. For the same inputs and data it equals the sum of the
        /// medication-order and override counts below, because those split the same rows on
        /// medicationorderkey being null or not; for example, 3 plus 2 gives 5.
        /// </summary>
        public int GetOutstandingWasteUsageCount(int userKey, int hoursInPast)
        {            
            BRILEVIO.Log.Logging.Info("GetOutstandingWasteUsageCount enter");
            var startTime = DateTime.Now;
            // The hour count is turned into days for date arithmetic: hoursInPast 36 gives 36 / 24
            // = 1.5, so events newer than 1.5 days ago are counted. hoursInPast 0 counts only
            // events dated after the current database time.
            var sql = "select count(eventkey) as owcount from event where outstandingwaste = 'O' and userkey = :userKey and eventdate > sysdate - :hoursInPast / 24";
            int returnVal = 0;

            try
            {
                using (Oracle.ManagedDataAccess.Client.OracleConnection oc2 = new Oracle.ManagedDataAccess.Client.OracleConnection(new System.Net.NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    oc2.Open();

                    Oracle.ManagedDataAccess.Client.OracleCommand cmd = new Oracle.ManagedDataAccess.Client.OracleCommand();
                    cmd.Connection = oc2;
                    cmd.CommandType = CommandType.Text;
                    
                    cmd.CommandText = sql;
                    cmd.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("userKey", userKey));
                    cmd.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("hoursInPast", hoursInPast));
                    var dr = cmd.ExecuteReader();
                    // count always returns exactly one row, so the loop runs once and returnVal
                    // holds that count. If the query fails, returnVal stays 0.
                    while (dr.Read())
                    {
                        var iPos = dr.GetOrdinal("owcount");
                        returnVal = dr.GetInt32(iPos);
                    }
                }
            }
            catch (Exception e)
            {
                BRILEVIO.Log.Logging.Fatal(e);
            }

            // The elapsed time is measured from before the connection opens, so it includes
            // connection setup as well as the query.
            BRILEVIO.Log.Logging.Info(string.Format("Time to execute GetOutstandingWasteUsageCount: {0} ms", (DateTime.Now - startTime).TotalMilliseconds));

            return returnVal;
        }

        /// <summary>
        /// Same count as GetOutstandingWasteUsageCount, restricted to events that have a medication
        /// order key.
        /// </summary>
        public int GetOutstandingMedOrderWasteUsageCount(int userKey, int hoursInPast)
        {
            BRILEVIO.Log.Logging.Info("GetOutstandingMedOrderWasteUsageCount enter");
            var startTime = DateTime.Now;
            // Apart from the medicationorderkey filter, the window and the bound parameters are
            // identical to the total count, so the hours-to-days conversion works the same way
            // here.
            var sql = "select count(eventkey) as owcount from event where medicationorderkey is not null and outstandingwaste = 'O' and userkey = :userKey and eventdate > sysdate - :hoursInPast / 24";
            int returnVal = 0;

            try
            {
                using (Oracle.ManagedDataAccess.Client.OracleConnection oc2 = new Oracle.ManagedDataAccess.Client.OracleConnection(new System.Net.NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    oc2.Open();

                    Oracle.ManagedDataAccess.Client.OracleCommand cmd = new Oracle.ManagedDataAccess.Client.OracleCommand();
                    cmd.Connection = oc2;
                    cmd.CommandType = CommandType.Text;
                   
                    cmd.CommandText = sql;
                    cmd.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("userKey", userKey));
                    cmd.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("hoursInPast", hoursInPast));
                    var dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        var iPos = dr.GetOrdinal("owcount");
                        returnVal = dr.GetInt32(iPos);
                    }
                }
            }
            catch (Exception e)
            {
                BRILEVIO.Log.Logging.Fatal(e);
            }

            BRILEVIO.Log.Logging.Info(string.Format("Time to execute GetOutstandingMedOrderWasteUsageCount: {0} ms", (DateTime.Now - startTime).TotalMilliseconds));
            return returnVal;
        }
        /// <summary>
        /// Same count as GetOutstandingWasteUsageCount, restricted to events with no medication
        /// order key. These are the events not tied to an order, the complement of the
        /// medication-order count.
        /// </summary>
        public int GetOutstandingOverrideWasteUsageCount(int userKey, int hoursInPast)
        {
            BRILEVIO.Log.Logging.Info("GetOutstandingOverrideWasteUsageCount enter");            
            var startTime = DateTime.Now;
            // The medicationorderkey is null filter is the only difference from the total count
            // query.
            var sql = "select count(eventkey) as owcount from event where medicationorderkey is null and outstandingwaste = 'O' and userkey = :userKey and eventdate > sysdate - :hoursInPast / 24";
            int returnVal = 0;

            try
            {
                using (Oracle.ManagedDataAccess.Client.OracleConnection oc2 = new Oracle.ManagedDataAccess.Client.OracleConnection(new System.Net.NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    oc2.Open();

                    Oracle.ManagedDataAccess.Client.OracleCommand cmd = new Oracle.ManagedDataAccess.Client.OracleCommand();
                    cmd.Connection = oc2;
                    cmd.CommandType = CommandType.Text;
                    
                    cmd.CommandText = sql;
                    cmd.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("userKey", userKey));
                    cmd.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("hoursInPast", hoursInPast));
                    var dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        var iPos = dr.GetOrdinal("owcount");
                        returnVal = dr.GetInt32(iPos);
                    }
                }
            }
            catch (Exception e)
            {
                BRILEVIO.Log.Logging.Fatal(e);
            }

            BRILEVIO.Log.Logging.Info(string.Format("Time to execute GetOutstandingOverrideWasteUsageCount: {0} ms", (DateTime.Now - startTime).TotalMilliseconds));
            return returnVal;
        }


        /// <summary>
        /// Lists the same events that GetOutstandingWasteUsageCount counts, with no ordering. Each
        /// Usage carries only an Event holding its key, medication order key and outstanding waste
        /// flag. Supply, User and the other parts are not created by this method.
        /// </summary>
        public List<Usage> GetOutstandingWasteUsage(int userKey, int hoursInPast)
        {
            BRILEVIO.Log.Logging.Info("GetOutstandingWasteUsage enter");
            var startTime = DateTime.Now;
            var retUsage = new PatientUsageList();            

            // The column names are lowercase here and mixed case in GetOrdinal below. The lookups
            // still work because Oracle reports unquoted column names in upper case and the reader
            // matches names without regard to case.
            var sql = "select eventkey, medicationorderkey, outstandingwaste from event where outstandingwaste = 'O' and userkey = :userKey and eventdate > sysdate - :hoursInPast / 24";

            try
            {
                using (Oracle.ManagedDataAccess.Client.OracleConnection oc2 = new Oracle.ManagedDataAccess.Client.OracleConnection(new System.Net.NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    oc2.Open();

                    Oracle.ManagedDataAccess.Client.OracleCommand cmd = new Oracle.ManagedDataAccess.Client.OracleCommand();
                    cmd.Connection = oc2;
                    cmd.CommandType = CommandType.Text;
                    
                    cmd.CommandText = sql; 
                    cmd.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("userKey", userKey));
                    cmd.Parameters.Add(new Oracle.ManagedDataAccess.Client.OracleParameter("hoursInPast", hoursInPast));
                    var dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        var tUsage = new Usage();
                        tUsage.Event = new Model.Event();
                        var iPos = dr.GetOrdinal("EventKey");
                        // EventKey is read without a null check, unlike the two columns after it.
                        tUsage.Event.EventKey = dr.GetInt32(iPos);

                        iPos = dr.GetOrdinal("MedicationOrderKey");
                        // A null medicationorderkey marks an event with no order; such events are
                        // the ones the override count counts.
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.MedicationOrderKey = dr.GetInt32(iPos);

                        iPos = dr.GetOrdinal("OutStandingWaste");
                        if (!dr.IsDBNull(iPos))
                            tUsage.Event.OutStandingWaste = dr.GetString(iPos);
                        
                        retUsage.Add(tUsage);
                    }
                }
            }       
            catch (Exception e)
            {
                // As in the other methods, the error is logged and not rethrown. The list gathered
                // so far is returned, which can be empty or partial.
                BRILEVIO.Log.Logging.Fatal(e);
            }

            BRILEVIO.Log.Logging.Info(string.Format("Time to execute GetOutstandingWasteUsage: {0} ms", (DateTime.Now - startTime).TotalMilliseconds));
            return retUsage;
        }
    }
}
