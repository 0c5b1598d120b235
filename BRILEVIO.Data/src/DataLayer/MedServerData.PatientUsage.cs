/*
 * Loads a patient visit's recent medication usage events from an Oracle database and then fills in
 * each event's ordered dose. GetAllPatientUsage runs one joined query against the usage view and
 * the supply table, and turns each row into a Usage with new Supply, SupplyPosition, User, Event,
 * Physician, Location and Visit objects. It then passes the whole list to GetUsageDoseInfo. That
 * method runs one more query per usage that has a medication order, and writes the dose and dose
 * units into that usage's Supply object in place. Both methods log database errors and do not
 * rethrow them, so callers get whatever was gathered before the failure.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.Model;
using BRILEVIO.Log;
using Oracle.ManagedDataAccess.Client;
using System.Diagnostics;

namespace BRILEVIO.Data.DataLayer
{
    partial class MedServerData
    {
        /// <summary>
        /// Returns the visit's usage rows from the last hoursInPast hours, newest first, with dose
        /// details added. The result is never null; after an error it holds the rows read so far,
        /// or none.
        /// </summary>
        public PatientUsageList GetAllPatientUsage(int visitKey, int hoursInPast)
        {
            PatientUsageList returnValue = new PatientUsageList();
            try
            {
                // The connection string is passed through a NetworkCredential and its Password is
                // used, so both methods open connections the same way. The using block closes the
                // connection even when reading fails partway.
                using (OracleConnection newConnection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    newConnection.Open();
                    OracleCommand queryCommand = new OracleCommand();
                    queryCommand.Connection = newConnection;
                    // Binding by name lets the :visitKey and :daysInPast placeholders match the
                    // parameters by name rather than by the order they were added.
                    queryCommand.BindByName = true;
                    // The filter keeps rows whose status is outside the listed set. Taken,
                    // DispenseClosedVisit and DispensePatientSpecific are listed, but the second
                    // branch adds them back when linkkey is null, so only their unlinked rows
                    // survive. The adjusted, transfer-out and cancel statuses are always dropped.
                    // The enum values are written into the SQL as integer literals, so their
                    // numeric values must match the stored eventstatus codes.
                    queryCommand.CommandText = "select v_patientusagey2k.*, supply.highalertflag from v_patientusagey2k,supply where VisitKey = :visitKey and ";
                    queryCommand.CommandText += "((eventstatus not in (" + (int)EventStatus.TakenAdjusted + ", ";
                    queryCommand.CommandText += (int)EventStatus.WastedAdjusted + ", ";
                    queryCommand.CommandText += (int)EventStatus.ReturnAdjusted + ", ";
                    queryCommand.CommandText += (int)EventStatus.TakenXFerOut + ", ";
                    queryCommand.CommandText += (int)EventStatus.WastedXferOut + ", ";
                    queryCommand.CommandText += (int)EventStatus.ReturnXFerOut + ", ";
                    queryCommand.CommandText += (int)EventStatus.CancelEvent + ", ";
                    queryCommand.CommandText += (int)EventStatus.Taken + ", ";
                    queryCommand.CommandText += (int)EventStatus.DispensePatientSpecific + ", ";
                    queryCommand.CommandText += (int)EventStatus.CancelPatientSpecific + ", ";
                    queryCommand.CommandText += (int)EventStatus.DispenseClosedVisit + ")) or ";
                    // The opening parentheses here and the three closing ones at the end of the
                    // next-but-one line balance. This makes the whole status test one term ANDed
                    // with the visit, date and join conditions.
                    queryCommand.CommandText += "((eventstatus = " + (int)EventStatus.Taken + " and linkkey is null) or ";
                    queryCommand.CommandText += "(eventstatus = " + (int)EventStatus.DispenseClosedVisit + " and linkkey is null) or ";
                    queryCommand.CommandText += "(eventstatus = " + (int)EventStatus.DispensePatientSpecific + " and linkkey is null))) and ";

                    // eventdate is stored as text, so it is parsed with to_date before the
                    // comparison. Subtracting a number from sysdate in Oracle subtracts days,
                    // which is why the hour window is sent as a fraction of a day.
                    queryCommand.CommandText += "(to_date(eventdate,'dd-Mon-yyyy hh24:mi:ss') > sysdate - :daysInPast) ";
                    // This join supplies highalertflag. A usage row with no matching supply row is
                    // dropped from the result.
                    queryCommand.CommandText += "and supply.supplykey = v_patientusagey2k.supplykey ";
                    // Rows with the same event time are grouped by MedicationOrderKey and then
                    // GiveScheduleKey. The list keeps this order because rows are appended as
                    // read.
                    queryCommand.CommandText += "order by to_date(eventdate,'dd-MON-yyyy hh24:mi:ss') desc,MedicationOrderKey,GiveScheduleKey ";

                    queryCommand.Parameters.Add(new OracleParameter("visitKey", visitKey));
                    // Dividing by 24.0 keeps the fraction: hoursInPast 36 gives 1.5 days, so only
                    // events after sysdate minus 36 hours pass. Integer division would give 1 day,
                    // or 24 hours.
                    queryCommand.Parameters.Add(new OracleParameter("daysInPast", hoursInPast / 24.0));

                    queryCommand.CommandType = CommandType.Text;
                    Trace.WriteLine(queryCommand.CommandText);
                    OracleDataReader reader = queryCommand.ExecuteReader();
                    while (reader.Read())
                    {
                        // Every nested object is created before any column is read, so the
                        // assignments below never hit a null parent. A column that is null in the
                        // database leaves that property at its default.
                        Usage temp = new Usage();
                        temp.Supply = new Supply();
                        temp.SupplyPo = new SupplyPosition();
                        temp.User = new User();
                        temp.Event = new Event();
                        temp.Physician = new Physician();
                        temp.Location = new Location();
                        temp.Visit = new Visit();

                        int columnOrdinal;

                        // EventKey is read without a null check. A null here throws; the outer
                        // catch logs it and the method returns the rows added before this one.
                        columnOrdinal = reader.GetOrdinal("EventKey");
                        temp.Event.EventKey = reader.GetInt32(columnOrdinal);

                        // Supply Position Key
                        columnOrdinal = reader.GetOrdinal("SupplyPositionKey");
                        if (reader.IsDBNull(columnOrdinal) == false)
                        {
                            temp.SupplyPo.SupplyPositionKey = reader.GetInt32(columnOrdinal);
                            // The same key is stored on both the SupplyPosition and the Event, so
                            // either object can be used to find the position.
                            temp.Event.SupplyPositionKey = reader.GetInt32(columnOrdinal);
                        }

                        // Outstanding Waste
                        columnOrdinal = reader.GetOrdinal("OutStandingWaste");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.OutStandingWaste = reader.GetString(columnOrdinal);

                        // Supply Key
                        columnOrdinal = reader.GetOrdinal("SupplyKey");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Supply.SupplyKey = reader.GetInt32(columnOrdinal);

                        // Visit Key
                        columnOrdinal = reader.GetOrdinal("VisitKey");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.VisitKey = reader.GetInt32(columnOrdinal);

                        // Procedure Key
                        columnOrdinal = reader.GetOrdinal("ProcedureKey");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.ProcedureKey = reader.GetInt32(columnOrdinal);

                        // Medication Order Key
                        columnOrdinal = reader.GetOrdinal("MedicationOrderKey");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.MedicationOrderKey = reader.GetInt32(columnOrdinal);

                        // Reason Key
                        columnOrdinal = reader.GetOrdinal("ReasonKey");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.ReasonKey = reader.GetInt32(columnOrdinal);

                        // User Key
                        columnOrdinal = reader.GetOrdinal("UserKey");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.User.userKey = reader.GetInt32(columnOrdinal);

                        // Physician Key
                        columnOrdinal = reader.GetOrdinal("PhysicianKey");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.PhysicianKey = reader.GetInt32(columnOrdinal);

                        // Witness User Key
                        columnOrdinal = reader.GetOrdinal("WitnessUserKey");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.WitnessUserKey = reader.GetInt32(columnOrdinal);

                        // Event Date
                        columnOrdinal = reader.GetOrdinal("EventDate");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.EventDateString = reader.GetString(columnOrdinal);

                        // Quantity 
                        columnOrdinal = reader.GetOrdinal("Quantity");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.Quantity = reader.GetDecimal(columnOrdinal);

                        // EventStatus
                        columnOrdinal = reader.GetOrdinal("EventStatus");
                        if (reader.IsDBNull(columnOrdinal) == false)
                        {
                            // A status code that is not a defined EventStatus member is ignored,
                            // and Event.EventStatus keeps its default.
                            int status = reader.GetInt32(columnOrdinal);
                            if (Enum.IsDefined(typeof(EventStatus), status))
                                temp.Event.EventStatus = (EventStatus)status;
                        }

                        // Link Key
                        columnOrdinal = reader.GetOrdinal("LinkKey");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.LinkKey = reader.GetInt32(columnOrdinal);

                        // Lot Key
                        columnOrdinal = reader.GetOrdinal("LotKey");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.LotKey = reader.GetInt32(columnOrdinal);

                        // User Count Remaining
                        columnOrdinal = reader.GetOrdinal("UserCountRemaining");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.UserCountRemaining = reader.GetDecimal(columnOrdinal);

                        // System Count Remaining
                        columnOrdinal = reader.GetOrdinal("SystemCountRemaining");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.SystemCountRemaining = reader.GetDecimal(columnOrdinal);

                        // Supply Trade Name
                        columnOrdinal = reader.GetOrdinal("SupplyTradeName");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Supply.TradeName = reader.GetString(columnOrdinal);

                        // Supply Generic Name
                        columnOrdinal = reader.GetOrdinal("SupplyGenericName");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Supply.GenericName = reader.GetString(columnOrdinal);

                        // Item Code
                        columnOrdinal = reader.GetOrdinal("ItemCode");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Supply.ItemCode = reader.GetString(columnOrdinal);

                        // Supply Size
                        columnOrdinal = reader.GetOrdinal("SupplySize");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Supply.Size = reader.GetString(columnOrdinal);

                        // Supply Size Units
                        columnOrdinal = reader.GetOrdinal("SupplySizeUnits");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Supply.SizeUnits = reader.GetString(columnOrdinal);

                        // Supply Strength
                        columnOrdinal = reader.GetOrdinal("SupplyStrength");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Supply.Strength = reader.GetString(columnOrdinal);

                        // Witness Required
                        columnOrdinal = reader.GetOrdinal("witnessrequiredflag");
                        if (reader.IsDBNull(columnOrdinal) == false)
                        {
                            string answer = reader.GetString(columnOrdinal);
                            // Only the first character is checked. 'Y' or 'y' sets WitnessRequired
                            // to true; any other value leaves it unchanged rather than setting it
                            // to false.
                            char answerChar = answer[0];
                            if (answerChar == 'Y' || answerChar == 'y')
                                temp.Supply.WitnessRequired = true;
                        }

                        // User Dispense Count
                        columnOrdinal = reader.GetOrdinal("UserDispenseCount");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.UserDispenseCount = reader.GetInt32(columnOrdinal);

                        // System Dispense Count
                        columnOrdinal = reader.GetOrdinal("SystemDispenseCount");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.SystemDispenseCount = reader.GetInt32(columnOrdinal);

                        // Schedule Key
                        columnOrdinal = reader.GetOrdinal("GiveScheduleKey");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.GiveScheduleKey = reader.GetInt32(columnOrdinal);

                        // Dispense Group
                        columnOrdinal = reader.GetOrdinal("DispenseGroup");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.DispenseGroup = reader.GetInt32(columnOrdinal);

                        // Supply Form 
                        columnOrdinal = reader.GetOrdinal("SupplyForm");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Supply.Form = reader.GetString(columnOrdinal);

                        // User First Name
                        columnOrdinal = reader.GetOrdinal("UserFirstName");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.User.FirstName = reader.GetString(columnOrdinal);

                        // User Last Name
                        columnOrdinal = reader.GetOrdinal("UserLastName");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.User.LastName = reader.GetString(columnOrdinal);

                        // Supply Pat. Spec.
                        columnOrdinal = reader.GetOrdinal("PromptPatSpec");
                        // PromptPatSpec, Refrigerated and DiscrepancyFlag below each keep only the
                        // first character of the column's text.
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Supply.PromptPatientSpecific = reader.GetString(columnOrdinal)[0];

                        // DEA Level
                        columnOrdinal = reader.GetOrdinal("DEAClass");
                        if (reader.IsDBNull(columnOrdinal) == false)
                        {
                            // Only values defined in DEALevel are assigned; an unknown class
                            // leaves DEAClass at its default.
                            if (Enum.IsDefined(typeof(DEALevel), reader.GetInt32(columnOrdinal)))
                                temp.Supply.DEAClass = (DEALevel)reader.GetInt32(columnOrdinal);
                        }

                        // Customer Defined Class
                        columnOrdinal = reader.GetOrdinal("CustomerDefinedClassKey");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Supply.CDC = reader.GetInt32(columnOrdinal);

                        // Refrigerated
                        columnOrdinal = reader.GetOrdinal("Refrigerated");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Supply.Refrigerated = reader.GetString(columnOrdinal)[0];

                        // Discrepancy Flag
                        columnOrdinal = reader.GetOrdinal("DiscrepancyFlag");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.DiscrepancyFlag = reader.GetString(columnOrdinal)[0];

                        // UnUsedAmount
                        columnOrdinal = reader.GetOrdinal("UnusedAmount");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.UnUsedAmount = reader.GetDecimal(columnOrdinal);

                        // UnUsedUnits
                        columnOrdinal = reader.GetOrdinal("UnusedUnits");
                        if (reader.IsDBNull(columnOrdinal) == false)
                            temp.Event.UnusedUnits = reader.GetString(columnOrdinal);

                        // High Alert
                        columnOrdinal = reader.GetOrdinal("highalertflag");
                        if (reader.IsDBNull(columnOrdinal) == false)
                        {
                            // Unlike the witness flag, only an uppercase 'Y' counts as true here.
                            // Any other non-null value sets IsHighAlert to false, and a null
                            // leaves it untouched.
                            if (reader.GetString(columnOrdinal)[0] == 'Y')
                                temp.Supply.IsHighAlert = true;
                            else
                                temp.Supply.IsHighAlert = false;
                        }

                        returnValue.Add(temp);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so a query or mapping error still
                // falls through to the dose lookup and the return.
                Logging.Fatal(ex);
            }
            // Runs after the connection above is closed, because it opens its own connection for
            // each usage.
            GetUsageDoseInfo(returnValue);
            return returnValue;
        }

        /// <summary>
        /// Fills Supply.Dose and Supply.DoseUnits for each usage that has a medication order, using
        /// the medordersupply row for that supply and order. It changes the passed list's objects
        /// in place and returns nothing.
        /// </summary>
        public void GetUsageDoseInfo(PatientUsageList usageList)
        {
            if (usageList == null)
                return;
            // The filter reads usage.Event, so a usage or Event that is null would fail in the
            // Where clause before the checks inside the loop run.
            foreach(Usage usage in usageList.Where(usage => usage.Event.MedicationOrderKey != null))
            {
                // These checks return from the whole method instead of skipping one item. A usage
                // with a null Supply or Event stops dose lookup for every usage after it in the
                // list.
                if (usage == null)
                    return;
                Supply supply = usage.Supply;
                if (supply == null)
                    return;
                if (usage.Event == null)
                    return;
                // SupplyKey is read without a null check. If the supply row had no key, the
                // default value is sent, and the lookup simply finds no row.
                int supplyKey = supply.SupplyKey;
                if (usage.Event.MedicationOrderKey == null)
                    return;
                int medicationOrderKey = usage.Event.MedicationOrderKey.Value;

                try
                {
                    // A new connection is opened and closed for each qualifying usage. With N
                    // usages that have orders, that is N round trips.
                    using (OracleConnection newConnection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                    {
                        newConnection.Open();
                        OracleCommand queryCommand = new OracleCommand();
                        queryCommand.Connection = newConnection;
                        queryCommand.BindByName = true;
                        queryCommand.CommandText = "select dose,doseunits from medordersupply where supplykey=:supplyKey and medicationorderkey = :medicationOrderKey";
                        queryCommand.Parameters.Add(new OracleParameter("supplyKey", supplyKey));
                        queryCommand.Parameters.Add(new OracleParameter("medicationOrderKey", medicationOrderKey));
                        queryCommand.CommandType = CommandType.Text;
                        Trace.WriteLine(queryCommand.CommandText);
                        OracleDataReader reader = queryCommand.ExecuteReader();
                        // When several rows match, each one overwrites the last, so the final row
                        // read sets the dose. When none match, Dose and DoseUnits keep their
                        // earlier values.
                        while (reader.Read())
                        {
                            int columnOrdinal;

                            columnOrdinal = reader.GetOrdinal("dose");
                            if (reader.IsDBNull(columnOrdinal) == false)
                                supply.Dose = reader.GetDecimal(columnOrdinal).ToString();

                            columnOrdinal = reader.GetOrdinal("doseunits");
                            if (reader.IsDBNull(columnOrdinal) == false)
                                supply.DoseUnits = reader.GetString(columnOrdinal);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and the loop goes on to the next usage, so one failed
                    // lookup leaves only that supply without dose details.
                    Logging.Fatal(ex);
                }
            }
        }
    }
}
