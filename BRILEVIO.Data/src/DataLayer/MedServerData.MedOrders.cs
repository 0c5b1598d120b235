/*
 * Reads medication data from an Oracle database into model objects: user profiles that have no
 * product filter, lot details, the orders of a visit, each order's supplies and give schedules,
 * and recent dispense dates for a set of supplies. Each method builds its SQL as text, opens its
 * own connection, reads rows one at a time and copies each non-null column into a new object; a
 * null column leaves the matching property at its default. Single-character columns become
 * booleans by testing for 'Y', or become enum values only when the enum defines that code. Errors
 * are logged with Logging.Fatal and not rethrown. The list methods then return whatever was read
 * before the error, and GetLastDispenseDates returns false. GetLastDispenseDates matches on
 * SupplyItem.SupplyKey, which GetMedOrderSupplies fills, and writes the dates back into the
 * supplies it is given.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.Model;

namespace BRILEVIO.Data.DataLayer
{
    partial class MedServerData    
    {
        /// <summary>
        /// Returns the user profiles whose productfilter is null, sorted by description. The result
        /// is never null: after a logged error it holds the profiles read before the failure, which
        /// may be none.
        /// </summary>
        public UserProfileList GetUserProfiles()
        {
            int ord;
            UserProfileList retVal = new UserProfileList();

            try
            {

                // The Password of a NetworkCredential built from a plain string returns that same
                // string, so the connection opens with the connection string itself. Every method
                // here opens its own connection with it and disposes the connection on exit.
                using (OracleConnection con = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    con.Open();

                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = con;
                    cmd.CommandText = "SELECT userprofilekey, profiledescription, productfilter, nwsenabled ";
                    cmd.CommandText += "FROM userprofile ";
                    cmd.CommandText += "WHERE (productfilter is null) ";
                    cmd.CommandText += "ORDER BY profiledescription";

                    cmd.CommandType = CommandType.Text;


                    OracleDataReader dr = cmd.ExecuteReader();

                    while ((dr.Read()))
                    {
                        UserProfile newProfile = new UserProfile();

                        // Each column's ordinal is looked up by name on every row. The key is read
                        // as a 16-bit integer.
                        ord = dr.GetOrdinal("userprofilekey");
                        if (!dr.IsDBNull(ord)) newProfile.UserProfileKey = dr.GetInt16(ord);

                        ord = dr.GetOrdinal("profiledescription");
                        if (!dr.IsDBNull(ord)) newProfile.ProfileDescription = dr.GetString(ord);

                        // The WHERE clause keeps only rows with a null productfilter, so this
                        // check finds null on every row and ProductFilter keeps the value the
                        // constructor gave it.
                        ord = dr.GetOrdinal("productfilter");
                        if (!dr.IsDBNull(ord)) newProfile.ProductFilter = dr.GetString(ord);

                        ord = dr.GetOrdinal("nwsenabled");
                        // Only the first character of the text is stored, so a value of "YES" is
                        // kept as 'Y'.
                        if (!dr.IsDBNull(ord)) newProfile.BRILEVIOEnabled = dr.GetString(ord)[0];

                        retVal.Add(newProfile);

                    }
                }
                
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the caller receives the partial list
                // either way.
                BRILEVIO.Log.Logging.Fatal(ex);
            }

            return retVal;
        }

        /// <summary>
        /// Retrieves lot information from supplylot/supplypolot based on supplyposition and lot key
        /// </summary>
        /// <param name="supplyPositionKey">The supply position key</param>
        /// <param name="lotKey">The lot key</param>
        public Lot GetLotInfo(int supplyPositionKey, int lotKey)
        {
            int ord;
            // The two keys are formatted straight into the SQL text, so supplyPositionKey 12 and
            // lotKey 5 produce "p.supplypositionkey = 12 and p.lotkey = 5". The join requires the
            // supplylot row to share both lotkey and supplykey with the supplypolot row.
            string sql = string.Format(@"select s.lotnumber,s.expirationdate from supplylot s inner join supplypolot p 
                        on s.lotkey = p.lotkey and s.supplykey = p.supplykey
                        where p.supplypositionkey = {0} and p.lotkey = {1}", supplyPositionKey, lotKey);
            // create blank lot object
            Lot lot = new Lot();
            // LotKey is set before the query runs, so the returned lot always carries the
            // requested key. When no row matches or the query fails, LotNumber and ExpirationDate
            // stay at their defaults.
            lot.LotKey = lotKey;
            try
            {

                using (OracleConnection con = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    con.Open();

                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = con;
                    cmd.CommandText = sql;

                    cmd.CommandType = CommandType.Text;


                    OracleDataReader dr = cmd.ExecuteReader();

                    while ((dr.Read()))
                    {
                        // load lot number
                        ord = dr.GetOrdinal("lotnumber");
                        if (!dr.IsDBNull(ord))
                        {
                            lot.LotNumber = dr.GetString(ord);
                        }
                        // load expiration date
                        ord = dr.GetOrdinal("expirationdate");
                        if (!dr.IsDBNull(ord))
                        {
                            lot.ExpirationDate = dr.GetDateTime(ord);
                        }
                        // Only the first matching row is used. The break leaves any further rows
                        // unread.
                        break;
                    }

                }


            }
            catch (Exception ex)
            {
                BRILEVIO.Log.Logging.Fatal(ex);
            }
            return lot;
        }


        /// <summary>
        /// Loads the orders of one visit and maps each row to a MedOrder. It uses the due-window
        /// query when dueOnly is true and the show-all query otherwise. After a logged error it
        /// returns the orders read up to that point.
        /// </summary>
        public List<MedOrder> GetMedOrders(int visitKey, bool dueOnly)
        {
            // Create Final List
            List<MedOrder> retVal = new List<MedOrder>();


            // Create SQL
            string sql;
            if (dueOnly)
            {
                Facility fac = Facility.Instance;
                // Grab Windows and Apply
                System.DateTime lateWindow = System.DateTime.Now.AddHours(-1.0 * fac.LateWindow);
                // LateWindow and DueWindow are used as hours. The window runs from LateWindow
                // hours before now to DueWindow hours after now. For example, with LateWindow 2,
                // DueWindow 1 and a clock of 10:00, it spans 08:00 to 11:00.
                System.DateTime dueWindow = System.DateTime.Now.AddHours(fac.DueWindow);

                // Both bounds are handed to GetShowDueQuery together with the visit key; the query
                // it returns decides how they filter the orders.
                sql = GetShowDueQuery(visitKey, lateWindow, dueWindow);
            }
            else
            {
                sql = GetShowAllQuery(visitKey);
            }


            // Run Query, Pluck Out, Return
            try
            {
                using (OracleConnection con = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    con.Open();

                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = con;
                    cmd.CommandText = sql;
                    cmd.CommandType = CommandType.Text;

                    int ord;
                    OracleDataReader reader = cmd.ExecuteReader();
                    while ((reader.Read()))
                    {
                        MedOrder newOrder = new MedOrder();

                        ord = reader.GetOrdinal("MedicationOrderKey");
                        if (!reader.IsDBNull(ord))
                            newOrder.MedicationOrderKey = reader.GetInt32(ord);

                        ord = reader.GetOrdinal("VisitKey");
                        if (!reader.IsDBNull(ord))
                            newOrder.VisitKey = reader.GetInt32(ord);

                        ord = reader.GetOrdinal("OrderingPhysicianKey");
                        if (!reader.IsDBNull(ord))
                            newOrder.OrderingPhysicianKey = reader.GetInt32(ord);

                        ord = reader.GetOrdinal("MedOrderStatus");
                        if (!reader.IsDBNull(ord))
                        {
                            // Status is set only when MedOrderStatus defines this number. An
                            // undefined code leaves Status at its default.
                            int status = reader.GetInt32(ord);
                            if (Enum.IsDefined(typeof(MedOrderStatus), status)) newOrder.Status = (MedOrderStatus)status;
                        }

                        ord = reader.GetOrdinal("PlacerOrderNumber");
                        if (!reader.IsDBNull(ord))
                            newOrder.PlacerOrderNumber = reader.GetString(ord);

                        ord = reader.GetOrdinal("RouteKey");
                        if (!reader.IsDBNull(ord))
                            newOrder.RouteKey = reader.GetInt32(ord);

                        ord = reader.GetOrdinal("Frequency");
                        if (!reader.IsDBNull(ord))
                            newOrder.Frequency = reader.GetString(ord);

                        ord = reader.GetOrdinal("MedicationStartDate");
                        // GetOracleDate returns an OracleDate, which the explicit cast converts to
                        // a DateTime.
                        if (!reader.IsDBNull(ord))
                            newOrder.StartDate = (DateTime)reader.GetOracleDate(ord);

                        ord = reader.GetOrdinal("MedicationStopDate");
                        if (!reader.IsDBNull(ord))
                            newOrder.StopDate = (DateTime)reader.GetOracleDate(ord);

                        ord = reader.GetOrdinal("OrderComments");
                        if (!reader.IsDBNull(ord))
                            newOrder.OrderComments = reader.GetString(ord);

                        ord = reader.GetOrdinal("PharmacyChecked");
                        if (!reader.IsDBNull(ord))
                            newOrder.PharmacyChecked = reader.GetString(ord);

                        ord = reader.GetOrdinal("PrnFlag");
                        if (!reader.IsDBNull(ord))
                        {
                            // The flag is true only when the text starts with 'Y'. Any other first
                            // character, or a null column, gives false, so IsPRN is assigned on
                            // every row.
                            if (reader.GetString(ord)[0] == 'Y') newOrder.IsPRN = true;
                            else newOrder.IsPRN = false;
                        }
                        else newOrder.IsPRN = false;

                        ord = reader.GetOrdinal("OrderReceiveDate");
                        if (!reader.IsDBNull(ord))
                            newOrder.ReceiveDate = (DateTime)reader.GetOracleDate(ord);

                        ord = reader.GetOrdinal("OrderPlaceDate");
                        if (!reader.IsDBNull(ord))
                            newOrder.PlaceDate = (DateTime)reader.GetOracleDate(ord);

                        ord = reader.GetOrdinal("SpecialInstructions");
                        if (!reader.IsDBNull(ord))
                            newOrder.SpecialInstructions = reader.GetString(ord);

                        ord = reader.GetOrdinal("IVFlag");
                        if (!reader.IsDBNull(ord))
                        {
                            // This uses the same 'Y' rule as the PRN flag, so IsIV is always
                            // assigned.
                            if (reader.GetString(ord)[0] == 'Y') newOrder.IsIV = true;
                            else newOrder.IsIV = false;
                        }
                        else newOrder.IsIV = false;

                        ord = reader.GetOrdinal("MinPrnInterval");
                        if (!reader.IsDBNull(ord))
                            newOrder.MinPRNInterval = reader.GetInt32(ord);

                        ord = reader.GetOrdinal("IVRate");
                        if (!reader.IsDBNull(ord))
                            newOrder.IVRate = reader.GetString(ord);

                        ord = reader.GetOrdinal("OneTimeOrderFlag");
                        if (!reader.IsDBNull(ord))
                        {
                            // This uses the same 'Y' rule, so IsOneTimeOrder is always assigned.
                            if (reader.GetString(ord)[0] == 'Y') newOrder.IsOneTimeOrder = true;
                            else newOrder.IsOneTimeOrder = false;
                        }
                        else newOrder.IsOneTimeOrder = false;

                        ord = reader.GetOrdinal("NewChangedFlag");
                        if(!reader.IsDBNull(ord))
                        {
                            // The enum check uses the character's code. A flag of 'N' is tested as
                            // 78 and is kept only if MedOrderChangeFlag has a member with that
                            // value; otherwise ChangeFlag keeps its default.
                            char orderFlag = reader.GetString(ord)[0];
                            if(Enum.IsDefined(typeof(MedOrderChangeFlag), (int)orderFlag))
                            {   
                                newOrder.ChangeFlag = (MedOrderChangeFlag)orderFlag;
                            }
                        }

                        ord = reader.GetOrdinal("MedOrderTypeFlag");
                        if (!reader.IsDBNull(ord))
                        {
                            char type = reader.GetString(ord)[0];
                            // This uses the same character-code rule as the change flag, applied
                            // to MedOrderType.
                            if (Enum.IsDefined(typeof(MedOrderType), (int)type)) newOrder.OrderType = (MedOrderType)type;
                        }
                        
                        ord = reader.GetOrdinal("Dose");
                        if (!reader.IsDBNull(ord))
                            newOrder.Dose = reader.GetDecimal(ord).ToString();

                        ord = reader.GetOrdinal("DoseUnits");
                        if (!reader.IsDBNull(ord))
                        {
                            newOrder.DoseUnits = reader.GetString(ord);
                        }

                        ord = reader.GetOrdinal("MedOrderGroupKey");
                        if (!reader.IsDBNull(ord))
                        {
                            newOrder.GroupKey = reader.GetInt32(ord);
                        }

                        retVal.Add(newOrder);
                    }
                }
            }
            catch (Exception e)
            {
                // This catch also covers the connection and reader, so a failed open gives an
                // empty list.
                BRILEVIO.Log.Logging.Fatal(e);
            }
            
            // Return
            return retVal;
        }

        /// <summary>
        /// Loads the supplies of one order using the SQL from GetMedorderSupplyQuery. Each row
        /// becomes a MedOrderSupply, and the same row also fills its Supply item and its Route.
        /// </summary>
        public List<MedOrderSupply> GetMedOrderSupplies(int orderKey)
        {
            // Create Final List
            List<MedOrderSupply> retVal = new List<MedOrderSupply>();

            // Create SQL
            string sql = GetMedorderSupplyQuery(orderKey);

            // Run Query, Pluck Out, Return
            try
            {
                using (OracleConnection con = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    con.Open();

                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = con;
                    cmd.CommandText = sql;
                    cmd.CommandType = CommandType.Text;

                    int ord;
                    OracleDataReader reader = cmd.ExecuteReader();
                    while ((reader.Read()))
                    {
                        MedOrderSupply newSupply = new MedOrderSupply();
                        // The nested Supply and Route are created before any column is read. They
                        // therefore exist on every result, even when all their columns are null,
                        // and the assignments below need no null checks.
                        newSupply.SupplyItem = new Supply();
                        newSupply.SupplyRoute = new Route();

                        ord = reader.GetOrdinal("SupplyKey");
                        if (!reader.IsDBNull(ord))
                            newSupply.SupplyItem.SupplyKey = reader.GetInt32(ord);

                        ord = reader.GetOrdinal("Dose");
                        // Unlike MedOrder.Dose, this dose keeps its decimal value instead of being
                        // converted to text.
                        if (!reader.IsDBNull(ord))
                            newSupply.Dose = reader.GetDecimal(ord);

                        ord = reader.GetOrdinal("DoseUnits");
                        if (!reader.IsDBNull(ord))
                            newSupply.DoseUnits = reader.GetString(ord);

                        ord = reader.GetOrdinal("Quantity");
                        if (!reader.IsDBNull(ord))
                            newSupply.Quantity = reader.GetDecimal(ord);

                        ord = reader.GetOrdinal("SupplyForm");
                        if (!reader.IsDBNull(ord))
                            newSupply.SupplyForm = reader.GetString(ord);

                        ord = reader.GetOrdinal("Volume");
                        if (!reader.IsDBNull(ord))
                            newSupply.Volume = reader.GetDecimal(ord);

                        ord = reader.GetOrdinal("VolumeUnits");
                        if (!reader.IsDBNull(ord))
                            newSupply.VolumeUnits = reader.GetString(ord);

                        ord = reader.GetOrdinal("SequenceNumber");
                        if (!reader.IsDBNull(ord))
                            newSupply.SequenceNumber = reader.GetInt32(ord);

                        ord = reader.GetOrdinal("MinQuantity");
                        // Quantity is read as a decimal, but the minimum and maximum quantities
                        // are read as 32-bit integers.
                        if (!reader.IsDBNull(ord))
                            newSupply.MinQuantity = reader.GetInt32(ord);

                        ord = reader.GetOrdinal("MaxQuantity");
                        if (!reader.IsDBNull(ord))
                            newSupply.MaxQuantity = reader.GetInt32(ord);

                        ord= reader.GetOrdinal("supplytradename");
                        if (!reader.IsDBNull(ord))
                            newSupply.SupplyItem.TradeName = reader.GetString(ord);

                        ord= reader.GetOrdinal("supplygenericname");
                        if (!reader.IsDBNull(ord))
                            newSupply.SupplyItem.GenericName = reader.GetString(ord);

                        ord= reader.GetOrdinal("supplysize");
                        if (!reader.IsDBNull(ord))
                            newSupply.SupplyItem.Size = reader.GetString(ord);

                        ord= reader.GetOrdinal("supplysizeunits");
                        if (!reader.IsDBNull(ord))
                            newSupply.SupplyItem.SizeUnits = reader.GetString(ord);

                        ord= reader.GetOrdinal("itemform");
                        if (!reader.IsDBNull(ord))
                            newSupply.SupplyItem.Form = reader.GetString(ord);

                        ord= reader.GetOrdinal("supplystrength");
                        if (!reader.IsDBNull(ord))
                            newSupply.SupplyItem.Strength = reader.GetString(ord);

                        ord= reader.GetOrdinal("itemcode");
                        if (!reader.IsDBNull(ord))
                            newSupply.SupplyItem.ItemCode = reader.GetString(ord);

                        ord= reader.GetOrdinal("promptpatspec");
                        // Only the first character of promptpatspec is stored.
                        if (!reader.IsDBNull(ord))
                            newSupply.SupplyItem.PromptPatientSpecific = reader.GetString(ord)[0];

                        ord= reader.GetOrdinal("supplyalerttext");
                        if (!reader.IsDBNull(ord))
                            newSupply.SupplyItem.AlertText = reader.GetString(ord);

                        ord= reader.GetOrdinal("highalertflag");
                        if (!reader.IsDBNull(ord))
                        {
                            // The high-alert and refrigerated flags follow the 'Y' rule. A null
                            // column or any other first character gives false, so both are always
                            // assigned.
                            if (reader.GetString(ord)[0] == 'Y') newSupply.SupplyItem.IsHighAlert = true;
                            else newSupply.SupplyItem.IsHighAlert = false;
                        }
                        else newSupply.SupplyItem.IsHighAlert = false;

                        ord = reader.GetOrdinal("pharmacycheckflag");
                        if(!reader.IsDBNull(ord))
                            newSupply.SupplyItem.PharmacyCheckRequired = reader.GetString(ord);

                        ord = reader.GetOrdinal("refrigerated");
                        if (!reader.IsDBNull(ord))
                        {
                            if (reader.GetString(ord)[0] == 'Y') newSupply.SupplyItem.IsRefrigerated = true;
                            else newSupply.SupplyItem.IsRefrigerated = false;
                        }
                        else newSupply.SupplyItem.IsRefrigerated = false;

                        ord = reader.GetOrdinal("routekey");
                        if (!reader.IsDBNull(ord))
                            newSupply.SupplyRoute.Key = reader.GetInt32(ord);

                        ord = reader.GetOrdinal("routedescription");
                        if (!reader.IsDBNull(ord))
                            newSupply.SupplyRoute.Description = reader.GetString(ord);

                        ord = reader.GetOrdinal("CustomerDefinedClassKey");
                        if (!reader.IsDBNull(ord))
                            newSupply.SupplyItem.CDC = reader.GetInt32(ord);

                        ord = reader.GetOrdinal("DEAClass");
                        if (!reader.IsDBNull(ord))
                        {
                            // The column is read twice, once for the check and once for the cast.
                            // A value that DEALevel does not define leaves DEAClass unset.
                            if (Enum.IsDefined(typeof(DEALevel), reader.GetInt32(ord)))
                                newSupply.SupplyItem.DEAClass = (DEALevel)reader.GetInt32(ord);
                        }

                        retVal.Add(newSupply);
                    }
                }
            }
            catch (Exception e)
            {
                // After a logged failure, the loop below still runs over the supplies read before
                // the error.
                BRILEVIO.Log.Logging.Fatal(e);
            }

            // This runs after the connection is closed and also after a failed query. It uses the
            // logged-in user on the BRILEVIONode instance, which must be set.
            foreach (MedOrderSupply supply in retVal)
            {
                BRILEVIONode.Instance.LoggedInUser.HasSupplyRight(supply.SupplyItem);
            }

            return retVal;
        }

        /// <summary>
        /// Loads the give-schedule entries of an order. GetGiveScheduleQuery builds the SQL from
        /// the order key and the query type.
        /// </summary>
        public List<GiveSchedule> GetGiveSchedules(int orderKey, GiveScheduleQueryType type)
        {
            // Create Final List
            List<GiveSchedule> retVal = new List<GiveSchedule>();

            // Create SQL
            string sql = GetGiveScheduleQuery(orderKey, type);

            // Run Query, Pluck Out, Return
            try
            {
                using (OracleConnection con = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    con.Open();

                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = con;
                    cmd.CommandText = sql;
                    cmd.CommandType = CommandType.Text;

                    int ord;
                    OracleDataReader reader = cmd.ExecuteReader();
                    while ((reader.Read()))
                    {
                        GiveSchedule newSchedule = new GiveSchedule();

                        ord = reader.GetOrdinal("GiveScheduleKey");
                        if (!reader.IsDBNull(ord))
                            newSchedule.Key = reader.GetInt32(ord);

                        ord = reader.GetOrdinal("GiveTime");
                        if (!reader.IsDBNull(ord))
                            newSchedule.GiveTime = (DateTime)reader.GetOracleDate(ord);

                        ord = reader.GetOrdinal("GiveStatus");
                        if (!reader.IsDBNull(ord))
                        {
                            // The status character's code must be defined by GiveScheduleStatus;
                            // otherwise Status keeps its default.
                            char status = reader.GetString(ord)[0];
                            if (Enum.IsDefined(typeof(GiveScheduleStatus), (int)status))
                                newSchedule.Status = (GiveScheduleStatus)status;
                        }

                        retVal.Add(newSchedule);
                    }
                }
            }
            catch (Exception e)
            {
                // The list is returned as far as it was filled when the error occurred.
                BRILEVIO.Log.Logging.Fatal(e);
            }

            return retVal;
        }

        /// <summary>
        /// Sets LastDispenseDate on each supply that has a matching recent event for the visit. It
        /// returns false only when building or reading the result fails, after logging the error,
        /// and true otherwise. Supplies with no matching event keep whatever date they already had.
        /// </summary>
        public bool GetLastDispenseDates(List<MedOrderSupply> supplies, int visitKey)
        {
            // A null list needs no lookup and counts as success.
            if (supplies == null) return true;

            StringBuilder sb = new StringBuilder();
            StringBuilder supplyKeySB = new StringBuilder();

            // restrict event query to this visit's supply keys
            bool first = true;
            foreach (MedOrderSupply supp in supplies)
            {
                if (!first) supplyKeySB.Append(" OR");
                int supplyKey = 0;
                if (supp.SupplyItem != null)
                    supplyKey = supp.SupplyItem.SupplyKey;


                // For supplies keyed 10 and 20, the builder ends up as " SupplyKey = 10 OR
                // SupplyKey = 20 )". A supply without a SupplyItem contributes key 0. An empty
                // list writes only the closing parenthesis, so no key condition appears inside it.
                supplyKeySB.Append(" SupplyKey = " + supplyKey.ToString());
                first = false;
            }
            supplyKeySB.Append(" )");

            // restrict event query to only "recent" events
            // the goal is to limit the amount of data we need to load
            int hours = 72; // intial load = something big enough to make timewindows unnecessary
            // The look-back is 72 hours unless a current department is found, in which case its
            // UsageHrs replaces that value.
            Department currentDept = Facility.Instance.GetCurrentDepartment(false);
            if (currentDept != null)
                hours = currentDept.UsageHrs;
            // With UsageHrs 24 and a clock of 10:00, only events after 10:00 on the previous day
            // are loaded.
            System.DateTime timeLimit = System.DateTime.Now.AddHours(-1.0 * hours);
            // This .NET pattern pairs with the Oracle mask given to to_date below: day,
            // abbreviated month name, four-digit year and 24-hour time.
            string timeLimitStr = timeLimit.ToString("dd-MMM-yyyy HH:mm:ss");


            // Create SQL
            sb.Append("select * FROM (SELECT /*+HINT1 FIRST_ROWS INDEX(event,XAKEVENTDATEVISIT) */ supplykey, eventdate from event ");
            // The visit key and the supply keys are written into the SQL as text. The parenthesis
            // opened before VisitKey is closed by the one appended after the key list, because the
            // key list closes its own parenthesis.
            sb.Append("where (VisitKey=" + visitKey.ToString() + " and (" + supplyKeySB + ")");
            sb.Append(" and ");

            // For Dispense Date set event statuses
            sb.Append(
                "(EventStatus = 16" +
                " or EventStatus = 25" +
                " or EventStatus =105" +
                ") and ");

            sb.Append("LinkKey is null and ");
            sb.Append("(eventdate > to_date('" + timeLimitStr + "','dd-Mon-yyyy hh24:mi:ss')) ");
            // Matching events come oldest first, so the last row read for each supply key below
            // is its newest event.
            sb.Append(") dispenseevents order by eventdate asc");

            // Run Query, Pluck Out, Return
            try
            {
                using (OracleConnection con = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    con.Open();

                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = con;
                    cmd.CommandText = sb.ToString();
                    cmd.CommandType = CommandType.Text;

                    int ord;
                    OracleDataReader reader = cmd.ExecuteReader();
                    while ((reader.Read()))
                    {
                        // Each row is matched to the first supply in the list with the same
                        // SupplyKey. If two supplies share a key, only the first one receives a
                        // date.
                        MedOrderSupply foundOrderSupply = null;
                        ord= reader.GetOrdinal("SupplyKey");
                        if (!reader.IsDBNull(ord))
                        {
                            int supKey = reader.GetInt32(ord);
                            foreach (MedOrderSupply sup in supplies)
                            {
                                if(sup.SupplyItem != null)
                                {
                                    if(sup.SupplyItem.SupplyKey == supKey)
                                    {
                                        foundOrderSupply = sup;
                                        break;
                                    }
                                }
                            }
                        }

                        ord = reader.GetOrdinal("eventdate");
                        if (!reader.IsDBNull(ord))
                        {
                            // Rows whose key matches no supply, or whose key or date is null,
                            // leave every supply unchanged.
                            if (foundOrderSupply != null)
                            {
                                foundOrderSupply.LastDispenseDate = (DateTime)reader.GetOracleDate(ord);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                BRILEVIO.Log.Logging.Fatal(e);
                // Dates already set before the failure stay on the supplies, so a false result can
                // follow a partial update.
                return false;
            }
            return true;
        }

    }
}
