/*
 * Builds the SQL text for medication give-schedule, order-supply and show-all/show-due order
 * lookups, and runs direct Oracle commands for user details, access rights, PINs, error logging,
 * physician lookup and application version bookkeeping. The query builders only return strings:
 * they splice the order or visit key, the current local time and the facility and department
 * windows into the SQL, and the caller runs them. Each database method opens its own
 * OracleConnection from DBInfo.ConnectionString inside a using block, then catches and logs
 * exceptions from its connection and commands, reporting failure through a false or zero return or
 * not at all. Node and application identity come from the BRILEVIONode singleton or from GetNode,
 * which the constructor calls when the singleton has no node key yet.
 */
using BRILEVIO.Log;
using BRILEVIO.Data.Model;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Oracle.ManagedDataAccess.Client;
using System.Data;

namespace BRILEVIO.Data.DataLayer
{
    /// <summary>
    /// THis class will contain all database related code/SQL 
    /// </summary>
    internal partial class MedServerData
    {
        #region General Queries
        /// <summary>
        /// Gets the give schedule query based on the type
        /// </summary>
        /// <param name="orderKey"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private string GetGiveScheduleQuery(int orderKey, GiveScheduleQueryType type)
        {
            // Reads the facility due and late windows (in hours) and the current department's
            // display span; they decide how far before and after each GiveTime a row still counts
            // as current.
            double overdueWindowInHours = Facility.Instance.DueWindow;
            double lateWindowInHours = Facility.Instance.LateWindow;
            var config = Facility.Instance.GetCurrentDepartment(false);
            int medOrderDisplayHrs = config.MedOrderDisplayHrs;
            // Oracle date arithmetic counts in days, so hours are divided by 24; e.g. a 2-hour due
            // window becomes 0.0833 days and is subtracted from GiveTime in the SQL.
            double overdueWindowInDays = overdueWindowInHours / 24D;
            double lateWindowInDays = lateWindowInHours / 24D;
            double displayHrsInSeconds = 0;
            double displayHrsInDays = 0;

            // A display span of zero leaves both values at 0, which makes the All branch fall back
            // to the due/late windows. Otherwise half the span is used on each side of GiveTime;
            // medOrderDisplayHrs / 2 is integer division, so 8 hours gives 4 * 3600 = 14400
            // seconds = 0.1667 days, and 5 hours gives 2 hours, not 2.5.
            if (medOrderDisplayHrs != 0)
            {
                displayHrsInSeconds = (medOrderDisplayHrs / 2) * 3600;
                displayHrsInDays = displayHrsInSeconds / (60 * 60 * 24);
            }

            // Local time formatted as day, abbreviated month name, four-digit year and 24-hour
            // clock, matching the 'dd-Mon-yyyy hh24:mi:ss' mask passed to to_date in each branch.
            string nowDateTime = DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss");

            StringBuilder sb = new StringBuilder();
            // ShowDue keeps rows where now falls inside [GiveTime - due window, GiveTime + late
            // window]; with a 1-hour due and 2-hour late window, a dose at 10:00 appears from
            // 09:00 to 12:00. Rows with status L, D or G are left out.
            if (type == GiveScheduleQueryType.ShowDue)
            {
                sb.Append("select GiveScheduleKey, MedicationOrderKey, "); 
                sb.Append("GiveTime, ");
                sb.Append("GiveStatus from giveschedule ");
                sb.Append("where medicationorderkey=" + orderKey.ToString() + " and ");
                // InvariantCulture keeps the decimal separator a period, so the number stays valid
                // SQL whatever the machine's culture.
                sb.Append("to_date('" + nowDateTime + "','dd-Mon-yyyy hh24:mi:ss') >= (GiveTime - (" + overdueWindowInDays.ToString(CultureInfo.InvariantCulture) + ")) and "); //give schedule is not yet due            
                sb.Append("to_date('" + nowDateTime + "','dd-Mon-yyyy hh24:mi:ss') <= (GiveTime + (" + lateWindowInDays.ToString(CultureInfo.InvariantCulture) + ")) "); //give schedule is late                                                    
                sb.Append("and GiveStatus != 'L' ");
                sb.Append("and GiveStatus != 'D' ");
                sb.Append("and GiveStatus != 'G' ");
                sb.Append("order by givetime asc");
            }
            else if (type == GiveScheduleQueryType.All)
            {
                // All uses the same order key filter but keeps status D rows, excluding only L and
                // G.
                sb.Append("select GiveScheduleKey, MedicationOrderKey, ");
                sb.Append("GiveTime, ");
                sb.Append("GiveStatus from giveschedule ");
                sb.Append("where medicationorderkey=" + orderKey.ToString() + " and ");
                // With no department display span the window is the due/late window; otherwise it
                // is symmetric, half the span on each side, e.g. 8 display hours shows doses from
                // 4 hours before to 4 hours after now.
                if (displayHrsInSeconds == 0)
                {
                    sb.Append("to_date('" + nowDateTime + "','dd-Mon-yyyy hh24:mi:ss') >= (GiveTime - (" + overdueWindowInDays.ToString(CultureInfo.InvariantCulture) + ")) and "); //give schedule is not yet due
                    sb.Append("to_date('" + nowDateTime + "','dd-Mon-yyyy hh24:mi:ss') <= (GiveTime + (" + lateWindowInDays.ToString(CultureInfo.InvariantCulture) + ")) "); //give schedule is late                                                
                }
                else
                {
                    sb.Append("to_date('" + nowDateTime + "','dd-Mon-yyyy hh24:mi:ss') >= (GiveTime - (" + displayHrsInDays.ToString(CultureInfo.InvariantCulture) + ")) and "); //give schedule is not yet due
                    sb.Append("to_date('" + nowDateTime + "','dd-Mon-yyyy hh24:mi:ss') <= (GiveTime + (" + displayHrsInDays.ToString(CultureInfo.InvariantCulture) + ")) "); //give schedule is late                                                
                }
                sb.Append("and GiveStatus != 'L' ");
                sb.Append("and GiveStatus != 'G' ");
                sb.Append("order by givetime asc");
            }
            else if (type == GiveScheduleQueryType.Mar)
            {
                // The Mar branch has no lower bound: it returns every give time from now on.
                // to_char turns GiveTime into text in the same format used elsewhere, so this
                // column comes back as a string, not a date. Statuses L, D and G are excluded.
                sb.Append("select GiveScheduleKey, MedicationOrderKey, ");
                sb.Append("to_char(GiveTime, 'dd-Mon-yyyy hh24:mi:ss') as givetime, ");
                sb.Append("GiveStatus from giveschedule ");
                sb.Append("where medicationorderkey=" + orderKey.ToString() + " and ");
                sb.Append("to_date('" + nowDateTime + "','dd-Mon-yyyy hh24:mi:ss') <= (GiveTime) "); //give schedule is not yet due                            
                sb.Append("and GiveStatus != 'L' ");
                sb.Append("and GiveStatus != 'D' ");
                sb.Append("and GiveStatus != 'G' ");
                sb.Append("order by givetime asc");
            }            
            // An unrecognised type leaves the builder empty, so the method returns an empty
            // string.
            return sb.ToString();
        }

        /// <summary>
        /// Builds the supply lines of one medication order, joined to supply details and the
        /// order's route, using Oracle's comma join syntax.
        /// </summary>
        private string GetMedorderSupplyQuery(int orderKey)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select mordsup.*, ");
            sb.Append("s.supplytradename, ");
            sb.Append("s.supplygenericname, ");
            sb.Append("s.supplysize, ");
            sb.Append("s.supplysizeunits, ");
            // supplyform is returned under the alias itemform, so readers of this result must ask
            // for itemform.
            sb.Append("s.supplyform as itemform, ");
            sb.Append("s.supplystrength, ");
            sb.Append("s.itemcode, ");
            sb.Append("s.promptpatspec, ");
            sb.Append("s.supplyalerttext, ");
            sb.Append("s.highalertflag, ");
            sb.Append("s.refrigerated, ");
            sb.Append("s.deaclass, ");
            sb.Append("s.customerdefinedclasskey, ");
            sb.Append("s.pharmacycheckflag, ");
            sb.Append("m.routekey, ");
            sb.Append("r.routedescription ");
            // medordersupply rows are matched to the order and to supply with inner joins, so a
            // line whose supplykey has no supply row is dropped.
            sb.Append("from medordersupply mordsup, supply s, route r, medorder m ");
            sb.Append("where m.medicationorderkey = " + orderKey.ToString() + " ");          
            sb.Append("and mordsup.medicationorderkey = m.medicationorderkey ");
            sb.Append("and s.supplykey = mordsup.supplykey ");
            // The (+) marks route as the optional side, so an order with a null or unmatched
            // routekey still returns its supply lines, with a null routedescription.
            sb.Append("and r.routekey(+) = m.routekey ");
            // Supply lines come back in SequenceNumber order.
            sb.Append("order by SequenceNumber ");

            return sb.ToString();
        }
        
        #endregion

        #region Show All/Due Mar Queries
        /// <summary>
        /// Lists the medication orders of one visit regardless of dates, filtered by order status
        /// and one-time flag and ordered by MedOrderGroupKey.
        /// </summary>
        private string GetShowAllQuery(int visitKey)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("select ");
            sb.Append("m.MedicationOrderKey, ");
            sb.Append("m.VisitKey, ");
            sb.Append("m.OrderingPhysicianKey, ");
            sb.Append("m.MedOrderStatus, ");
            sb.Append("m.PlacerOrderNumber, ");
            sb.Append("m.RouteKey, ");
            sb.Append("m.Frequency, ");
            sb.Append("m.MedicationStartDate, ");
            sb.Append("m.MedicationStopDate, ");
            sb.Append("m.OrderComments, ");
            sb.Append("m.PharmacyChecked, ");
            sb.Append("m.PrnFlag, ");
            sb.Append("m.OrderReceiveDate, ");
            sb.Append("m.OrderPlaceDate, ");
            sb.Append("m.SpecialInstructions, ");
            sb.Append("m.IVFlag, ");
            sb.Append("m.MinPrnInterval, ");
            sb.Append("m.IVRate, ");
            sb.Append("m.OneTimeOrderFlag, ");
            sb.Append("m.NewChangedFlag, ");
            sb.Append("m.MedOrderTypeFlag, ");
            sb.Append("m.Dose, ");
            sb.Append("m.DoseUnits, ");
            sb.Append("m.MedOrderGroupKey ");
            sb.Append("from medorder m where ");
            sb.Append("m.VisitKey= " + visitKey.ToString() + " and ");
            // Only orders whose OneTimeOrderFlag is null or 'Y' pass; any other flag value is
            // excluded.
            sb.Append("(m.OneTimeOrderFlag is null or m.OneTimeOrderFlag = 'Y') and ");
            // The status enum values are cast to int and written into the SQL as numbers, so
            // MedOrderStatus is compared against those integer codes; only the four listed
            // statuses are returned.
            sb.Append("(m.MedOrderStatus = " + (int)MedicationOrderAvailableStatus.Current + " or ");
            sb.Append("m.MedOrderStatus = " + (int)MedicationOrderAvailableStatus.Verified + " or ");
            sb.Append("m.MedOrderStatus = " + (int)MedicationOrderAvailableStatus.Pending + " or ");
            sb.Append("m.MedOrderStatus = " + (int)MedicationOrderAvailableStatus.Completed + ")");
            sb.Append("order by m.MedOrderGroupKey");

            return sb.ToString();
        }

        /// <summary>
        /// Same columns and filters as the show-all query, plus a test that the order's active span
        /// overlaps the window from startDueTime to endDueTime.
        /// </summary>
        private string GetShowDueQuery(int visitKey, DateTime startDueTime, DateTime endDueTime)
        {
            StringBuilder sb = new StringBuilder();
            // Both bounds use the same text format as the to_date mask below.
            string formattedStartDueTime = startDueTime.ToString("dd-MMM-yyyy HH:mm:ss");
            string formattedEndDueTime = endDueTime.ToString("dd-MMM-yyyy HH:mm:ss");
            sb.Append("select ");
            sb.Append("m.MedicationOrderKey, ");
            sb.Append("m.VisitKey, ");
            sb.Append("m.OrderingPhysicianKey, ");
            sb.Append("m.MedOrderStatus, ");
            sb.Append("m.PlacerOrderNumber, ");
            sb.Append("m.RouteKey, ");
            sb.Append("m.Frequency, ");
            sb.Append("m.MedicationStartDate, ");
            sb.Append("m.MedicationStopDate, ");
            sb.Append("m.OrderComments, ");
            sb.Append("m.PharmacyChecked, ");
            sb.Append("m.PrnFlag, ");
            sb.Append("m.OrderReceiveDate, ");
            sb.Append("m.OrderPlaceDate, ");
            sb.Append("m.SpecialInstructions, ");
            sb.Append("m.IVFlag, ");
            sb.Append("m.MinPrnInterval, ");
            sb.Append("m.IVRate, ");
            sb.Append("m.OneTimeOrderFlag, ");
            sb.Append("m.Dose, ");
            sb.Append("m.DoseUnits, ");
            sb.Append("m.NewChangedFlag, ");
            sb.Append("m.MedOrderTypeFlag, ");
            sb.Append("m.MedOrderGroupKey ");
            sb.Append("from ");
            sb.Append("medorder m ");            
            sb.Append("where ");
            sb.Append("m.VisitKey = " + visitKey.ToString() + " and ");
            // Overlap test: the order must stop after the window starts (or have no stop date) and
            // start before the window ends. With a window 08:00 to 12:00, an order from 11:00 to
            // 20:00 is included, one that stopped at 07:00 is not, and one stopping exactly at
            // 08:00 is also excluded because the comparison is strict.
            sb.Append("(m.MedicationStopDate > to_date('" + formattedStartDueTime + "', 'dd-Mon-yyyy hh24:mi:ss') or ");
            sb.Append("m.MedicationStopDate is null) and ");
            sb.Append("(m.OneTimeOrderFlag is null or m.OneTimeOrderFlag = 'Y') and ");
            sb.Append("m.MedicationStartDate < to_date('" + formattedEndDueTime + "', 'dd-Mon-yyyy hh24:mi:ss') and ");
            sb.Append("(m.MedOrderStatus = " + (int)MedicationOrderAvailableStatus.Current + " or ");
            sb.Append("m.MedOrderStatus = " + (int)MedicationOrderAvailableStatus.Verified + " or ");
            sb.Append("m.MedOrderStatus = " + (int)MedicationOrderAvailableStatus.Pending + " or ");
            sb.Append("m.MedOrderStatus = " + (int)MedicationOrderAvailableStatus.Completed + ") ");
            sb.Append("order by m.MedOrderGroupKey");

            return sb.ToString();
        }
        #endregion


        #region build-in functions


        /// <summary>
        /// Calls GetNode only when the BRILEVIONode singleton's node key is still 0; a null result
        /// triggers one more GetNode call, and neither returned node is stored by this constructor.
        /// </summary>
        public MedServerData()
        {
            if (BRILEVIONode.Instance.NodeKey == 0)
            {
                BRILEVIONode node = GetNode();
                if (node == null)
                {
                    GetNode();
                }
            }

        }
        /// <summary>
        /// This function updates user's privileges based on profilekey change
        /// </summary>
        /// <param name="user"></param>
        /// <returns>Boolean</returns>
        public bool UpdateUserData(UserDetail user, int previousProfileKey)
        {
            // Runs three statements on one connection: update the users row, remove access granted
            // by the previous profile, then add access from the new profile. No transaction is
            // opened here, so if a later statement fails the earlier ones stay applied and the
            // method returns false.
            try
            {
                // NetworkCredential's Password property hands DBInfo.ConnectionString to
                // OracleConnection as a plain string; the using block closes the connection on
                // every exit path.
                using (OracleConnection conn = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    //Open Connection
                    conn.Open();
                    OracleCommand commUpdateUser = new OracleCommand();
                    commUpdateUser.Connection = conn;
                    // Parameters are added in a different order from their appearance in the SQL,
                    // so binding by name is required; ODP.NET binds by position otherwise.
                    commUpdateUser.BindByName = true;
                    // A profile key of zero or less writes NULL into userprofilekey and binds no
                    // profileKey parameter, since that statement has no :profileKey placeholder.
                    if (user.UserProfileKey > 0)
                    {
                        commUpdateUser.CommandText = "UPDATE users SET Usermiddlename=:middleName, userfirstname= :firstName, userlastname = :lastName, userprofilekey=:profileKey, usercardnumber=:cardNumber, Awsusername=:awsUserName, adusername=:adUserName where userkey=:userKey";
                        commUpdateUser.Parameters.Add("profileKey", (object)user.UserProfileKey);
                    }
                    else
                        commUpdateUser.CommandText = "UPDATE users SET Usermiddlename=:middleName, userfirstname= :firstName, userlastname = :lastName, userprofilekey=null, usercardnumber=:cardNumber, Awsusername=:awsUserName, adusername=:adUserName where userkey=:userKey";
                    // Casting to object lets ?? replace a null string with DBNull.Value, which
                    // Oracle stores as NULL.
                    commUpdateUser.Parameters.Add("middleName", (object)user.UserMiddleName ?? DBNull.Value);
                    commUpdateUser.Parameters.Add("firstName", (object)user.UserFirstName ?? DBNull.Value);
                    commUpdateUser.Parameters.Add("lastName", (object)user.UserLastName ?? DBNull.Value);
                    commUpdateUser.Parameters.Add("cardNumber", (object)user.UserCardNumber ?? DBNull.Value);
                    commUpdateUser.Parameters.Add("awsUserName", (object)user.AWSUserName ?? DBNull.Value);
                    commUpdateUser.Parameters.Add("adUserName", (object)user.ADUserName ?? DBNull.Value);
                    commUpdateUser.Parameters.Add("userKey", (object)user.UserKey);
                    commUpdateUser.CommandType = CommandType.Text;
                    // Each statement gets 10 seconds before the command times out and throws,
                    // which lands in the catch below.
                    commUpdateUser.CommandTimeout = 10;
                    commUpdateUser.ExecuteNonQuery();

                    commUpdateUser = new OracleCommand();
                    commUpdateUser.Connection = conn;
                    // Deletes only the user's access rows whose accesskey belongs to
                    // previousProfileKey; rights granted outside that profile survive. Example:
                    // old profile grants {1,2} and the user holds {1,2,5}, so {5} remains.
                    commUpdateUser.CommandText = String.Format("delete useraccess where userkey = {0} and accesskey in (select accesskey from profileaccess acccess where userprofilekey = {1})", user.UserKey, previousProfileKey);
                    commUpdateUser.CommandType = CommandType.Text;
                    commUpdateUser.CommandTimeout = 10;
                    commUpdateUser.ExecuteNonQuery();

                    commUpdateUser = new OracleCommand();
                    commUpdateUser.Connection = conn;
                    // Copies the new profile's access keys the user does not yet hold. Continuing
                    // the example, a new profile granting {2,3} turns {5} into {2,3,5}; the not-in
                    // check keeps a key from being inserted twice.
                    commUpdateUser.CommandText = String.Format("insert into useraccess (userkey, accesskey) select {0}, accesskey from profileaccess acccess where userprofilekey = {1} and accesskey not in (select accesskey from useraccess where userkey = {0}) ", user.UserKey, user.UserProfileKey);
                    commUpdateUser.CommandType = CommandType.Text;
                    commUpdateUser.CommandTimeout = 10;
                    commUpdateUser.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged at fatal level and reported only as false.
                Logging.Fatal(ex);
                return false;
            }
            return true;
        }

        public bool InsertErrorlog(string message, User user = null)
        {
            // Blank or whitespace-only messages are rejected before any database work. A missing
            // user is recorded with user key 0.
            if (string.IsNullOrWhiteSpace(message))
                return false;
            int userKey = 0;
            if (user != null)
                userKey = user.userKey;
            // A sequence value of 0 is treated as failure, as is a null node; the node's
            // AppTypeKey and NodeKey fill errorkey and dtkey.
            int nextErrorLogKey = GetNextSequence("Errlog");
            if (nextErrorLogKey == 0)
                return false;
            BRILEVIONode node = GetNode();
            if (node == null)
                return false;

            try
            {
                using (OracleConnection conn = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    //Open Connection
                    conn.Open();
                    OracleCommand commErrorLog = new OracleCommand();
                    commErrorLog.Connection = conn;
                    commErrorLog.BindByName = true;
                    // Keys are numeric and written straight into the SQL text, while the message
                    // is bound as :message so its text is passed as a value. errordate comes from
                    // the database clock (sysdate), not the local machine.
                    string errorLogSQL = "INSERT INTO ERRORLOG (errorlogkey,errorkey,dtkey,systemparm,errorcodeparm,errordate,userkey)" +
                                        "values (" + nextErrorLogKey.ToString() + "," + node.AppTypeKey.ToString() + "," + node.NodeKey.ToString() + ",'BRILEVIO Error',:message,sysdate," + userKey.ToString() + ")";

                    commErrorLog.CommandText = errorLogSQL;
                    commErrorLog.Parameters.Add("message", message);
                    commErrorLog.CommandType = CommandType.Text;
                    commErrorLog.ExecuteNonQuery();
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
        /// Builds physician
        /// </summary>
        public void GetPhysician(Physician physician)
        {
            // Fills the given physician in place from its PhysicianKey. Null columns leave the
            // current property values untouched, no matching row leaves the object unchanged, and
            // errors are only logged, so the caller cannot tell a failed lookup from an empty one.
            try
            {
                using (OracleConnection conn = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    //Open Connection
                    conn.Open();
                    OracleCommand commPhysician = new OracleCommand();
                    commPhysician.Connection = conn;
                    commPhysician.CommandText = "select * from PHYSICIAN WHERE PHYSICIANKEY = " + physician.PhysicianKey.ToString();
                    commPhysician.CommandType = CommandType.Text;
                    OracleDataReader drphy = commPhysician.ExecuteReader();
                    // If several rows matched, the last one read wins.
                    while (drphy.Read())
                    {
                        int ord = drphy.GetOrdinal("PHYSICIANFIRSTNAME");
                        if (!drphy.IsDBNull(ord))
                            physician.PhysicianFirst = drphy.GetString(ord);
                        ord = drphy.GetOrdinal("PHYSICIANMIDDLENAME");
                        if (!drphy.IsDBNull(ord))
                            physician.PhysicianMiddle = drphy.GetString(ord);
                        ord = drphy.GetOrdinal("PHYSICIANLASTNAME");
                        if (!drphy.IsDBNull(ord))
                            physician.PhysicianLast = drphy.GetString(ord);
                        ord = drphy.GetOrdinal("PHYSICIANNAMESUFFIX");
                        if (!drphy.IsDBNull(ord))
                            physician.PhysicianSuffix = drphy.GetString(ord);
                        ord = drphy.GetOrdinal("PHYSICIANCODE");
                        if (!drphy.IsDBNull(ord))
                            physician.PhysicianCode = drphy.GetString(ord);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Fatal(ex);
            }
        }

        /// <summary>
        /// Retrieves userpin
        /// </summary>
        /// <param name="userKey"></param>
        /// <returns></returns>
        public int GetUserPin(int userKey)
        {
            // Returns 0 when no row matches, when userpin is NULL, or when the query fails, so 0
            // cannot be told apart from a missing PIN. With more than one row the last read wins.
            int userPin = 0;
            string sql = "select userpin from users where userkey = " + userKey.ToString();
            try
            {
                using (OracleConnection conn = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    //Open Connection
                    conn.Open();
                    OracleCommand commUserPin = new OracleCommand();
                    commUserPin.Connection = conn;
                    commUserPin.CommandText = sql;
                    commUserPin.CommandType = CommandType.Text;
                    OracleDataReader reader = commUserPin.ExecuteReader();
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            int ord = reader.GetOrdinal("userpin");
                            if (!reader.IsDBNull(ord))
                            {
                                userPin = reader.GetInt32(ord);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
                return 0;
            }
            return userPin;
        }

        /// <summary>
        /// Retrieves user data
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public bool GetUserData(User user)
        {
            // Looks a user up by the entered value, fills the given User from the row and appends
            // one UserValidation per row; returns true when at least one row matched.
            // enteredCardNumber must be non-null, because ToLower runs before the try and a null
            // would throw to the caller.
            bool validName = false;
            string enteredCardNumber = user.enteredCardNumber.ToLower();
            // The lowercased entry is compared case-insensitively against the usercardnumber,
            // awsusername and adusername columns, and both the users row and the uservalidation
            // row must have status 'A'. The single :cardNumber parameter fills all three
            // placeholders because BindByName is on.
            string sql = "select u.userkey, u.usercardnumber, u.userpin, u.userfirstname, u.userlastname, u.awsusername, u.adusername, u.disableloginflag, u.forcepinchange, uv.mspw, uv.mspwupper, uv.dash, uv.version, uv.status, uv.resetpw, u.previouspin from users u inner join uservalidation uv on u.userkey = uv.userkey where (LOWER(u.usercardnumber) = :cardNumber or LOWER(u.awsusername) = :cardNumber or LOWER(u.adusername) = :cardNumber) and u.userstatus='A' and uv.status='A'";
            try
            {
                using (OracleConnection conn = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    //Open Connection
                    conn.Open();
                    OracleCommand commValidateUser = new OracleCommand();
                    commValidateUser.Connection = conn;
                    commValidateUser.BindByName = true;
                    commValidateUser.CommandText = sql;
                    commValidateUser.Parameters.Add("cardNumber", enteredCardNumber);
                    commValidateUser.CommandType = CommandType.Text;
                    OracleDataReader reader = commValidateUser.ExecuteReader();
                    if (reader.HasRows)
                    {
                        validName = true;
                        // The join yields one row per validation record; user-level fields are
                        // overwritten by each row, the last row winning, while a new
                        // UserValidation is added per row to user.userValidation, which must
                        // already exist.
                        while (reader.Read())
                        {
                            int ord = reader.GetOrdinal("userkey");
                            user.userKey = reader.GetInt32(ord);
                            ord = reader.GetOrdinal("usercardnumber");
                            if (!reader.IsDBNull(ord))
                            {
                                user.userCardNumber = reader.GetString(ord);
                            }
                            ord = reader.GetOrdinal("userfirstname");
                            if (!reader.IsDBNull(ord))
                            {
                                user.FirstName = reader.GetString(ord);
                            }
                            ord = reader.GetOrdinal("userlastname");
                            if (!reader.IsDBNull(ord))
                            {
                                user.LastName = reader.GetString(ord);
                            }
                            ord = reader.GetOrdinal("awsusername");
                            if (!reader.IsDBNull(ord))
                            {
                                user.BelnoNorUserName = reader.GetString(ord);
                            }
                            ord = reader.GetOrdinal("adusername");
                            if (!reader.IsDBNull(ord))
                            {
                                user.ADUserName = reader.GetString(ord);
                            }
                            ord = reader.GetOrdinal("disableloginflag");
                            if (!reader.IsDBNull(ord))
                            {
                                // Only the first character of disableloginflag and of
                                // forcepinchange is kept, as a char.
                                user.loginAttempts = reader.GetString(ord)[0];
                            }
                            ord = reader.GetOrdinal("forcepinchange");
                            if (!reader.IsDBNull(ord))
                            {
                                user.ForcePinChange = reader.GetString(ord)[0];
                            }
                            ord = reader.GetOrdinal("userpin");
                            if (!reader.IsDBNull(ord))
                            {
                                user.LegacyUserPin = reader.GetInt32(ord);
                            }
                            ord = reader.GetOrdinal("previouspin");
                            if (!reader.IsDBNull(ord))
                            {
                                user.LegacyPreviousUserPin = reader.GetInt32(ord);
                            }

                            UserValidation userValidation = new UserValidation();
                            userValidation.userKey = user.userKey;
                            ord = reader.GetOrdinal("mspw");
                            if (!reader.IsDBNull(ord))
                            {
                                // The three secret columns are wrapped into SecureString via
                                // NetworkCredential.SecurePassword rather than kept as plain
                                // strings on the object.
                                userValidation.msPw = new System.Net.NetworkCredential(string.Empty, reader.GetString(ord)).SecurePassword;
                            }
                            ord = reader.GetOrdinal("mspwupper");
                            if (!reader.IsDBNull(ord))
                            {
                                userValidation.msPwupper = new System.Net.NetworkCredential(string.Empty, reader.GetString(ord)).SecurePassword;
                            }
                            ord = reader.GetOrdinal("dash");
                            if (!reader.IsDBNull(ord))
                            {
                                userValidation.dash = new System.Net.NetworkCredential(string.Empty, reader.GetString(ord)).SecurePassword;
                            }
                            ord = reader.GetOrdinal("version");
                            if (!reader.IsDBNull(ord))
                            {
                                userValidation.version = reader.GetString(ord);
                            }
                            ord = reader.GetOrdinal("status");
                            if (!reader.IsDBNull(ord))
                            {
                                string status = reader.GetString(ord);
                                // Any status other than exactly "A" maps to Inactive; NULL leaves
                                // the default.
                                if (status == "A")
                                {
                                    userValidation.status = PasswordStatus.Active;
                                }
                                else
                                {
                                    userValidation.status = PasswordStatus.Inactive;
                                }
                            }
                            ord = reader.GetOrdinal("resetpw");
                            if (!reader.IsDBNull(ord))
                            {
                                string resetPw = reader.GetString(ord);
                                // Only "Y" means ResetPassword; any other non-null value maps to
                                // NotResetPassword.
                                if (resetPw == "Y")
                                {
                                    userValidation.resetPassword = PasswordReset.ResetPassword;
                                }
                                else
                                {
                                    userValidation.resetPassword = PasswordReset.NotResetPassword;
                                }
                            }
                            user.userValidation.Add(userValidation);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and reported as false, the same as no match; a User filled
                // partway before the error keeps what was already set.
                Logging.Error(ex);
                return false;
            }
            return validName;
        }

        /// <summary>
        /// This function checks the SWSAction table and adds an entry for the current version if necessary
        /// </summary>
        /// <param name="currentVersion"></param>
        public void CheckAndUpdateSWSActionTable(string currentVersion)
        {
            // Makes sure an SWSAction row exists for this application and version with StatusKey
            // 147, inserting one with the next SWSACTION sequence value when none is found.
            // Failures are logged and swallowed.
            try
            {
                using (OracleConnection conn = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    //Open Connection
                    conn.Open();
                    OracleCommand commComm = new OracleCommand();
                    commComm.Connection = conn;
                    commComm.BindByName = true;
                    commComm.CommandText = "SELECT SWSActionKey FROM SWSAction WHERE StatusKey = 147 AND AppVersion = :appVersion AND ApplicationKey = " + BRILEVIONode.Instance.ApplicationKey.ToString();
                    // A null version binds DBNull; since equality with NULL is never true in SQL,
                    // the lookup finds nothing and a new row is inserted on each call.
                    commComm.Parameters.Add("appVersion", (object)currentVersion ?? DBNull.Value);
                    commComm.CommandType = CommandType.Text;
                    OracleDataReader reader = commComm.ExecuteReader();
                    bool exists = false;
                    // Any row at all sets exists; its values are not read.
                    while (reader.Read())
                    {
                        exists = true;
                    }
                    if (!exists)
                    {
                        // The insert uses the same version binding and application key as the
                        // lookup, so a later call with the same version finds this row and inserts
                        // nothing.
                        int nextSWSActionKey = GetNextSequence("SWSACTION");

                        commComm = new OracleCommand();
                        commComm.Connection = conn;
                        commComm.BindByName = true;
                        commComm.CommandText = String.Format("insert into SWSAction (SWSActionKey, StatusKey, AppVersion,ApplicationKey,ActionDate) VALUES ({0},{1},:appVersion,{2},sysdate)", nextSWSActionKey, 147, BRILEVIONode.Instance.ApplicationKey);
                        commComm.Parameters.Add("appVersion", (object)currentVersion ?? DBNull.Value);
                        commComm.CommandType = CommandType.Text;
                        commComm.CommandTimeout = 10;
                        commComm.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Fatal(ex);
            }
        }

        public bool UpdateApplicationVersion(string currentVersion)
        {
            // A null or empty version returns false without touching the database.
            if (string.IsNullOrEmpty(currentVersion))
                return false;
            try
            {
                using (OracleConnection conn = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    //Open Connection
                    conn.Open();
                    OracleCommand commApp = new OracleCommand();
                    commApp.Connection = conn;
                    commApp.BindByName = true;
                    // Reads the stored version for the current application; a differing or NULL
                    // stored value (left as the empty string) marks an update as needed. If no
                    // application row exists, nothing is updated and the method still returns
                    // true.
                    commApp.CommandText = "SELECT versionnumber FROM application WHERE ApplicationKey = " + BRILEVIONode.Instance.ApplicationKey.ToString();
                    commApp.CommandType = CommandType.Text;
                    OracleDataReader readerVersion = commApp.ExecuteReader();
                    bool versionUpdateRequired = false;
                    string appVersion = string.Empty;
                    while (readerVersion.Read())
                    {
                        int ord = readerVersion.GetOrdinal("versionnumber");
                        if (!readerVersion.IsDBNull(ord))
                            appVersion = readerVersion.GetString(ord);
                        if (appVersion != currentVersion)
                            versionUpdateRequired = true;
                    }
                    if (versionUpdateRequired)
                    {
                        // The same command object is reused for the update, now with
                        // :versionNumber bound by name; only the version column changes.
                        commApp.CommandText = String.Format("update application set versionnumber=:versionNumber WHERE ApplicationKey={0}", BRILEVIONode.Instance.ApplicationKey);
                        commApp.Parameters.Add("versionNumber", currentVersion);
                        commApp.CommandType = CommandType.Text;
                        commApp.ExecuteNonQuery();
                    }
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
        /// Stamps LastLoginDate for the current application with the local machine's time,
        /// formatted to match the to_date mask; failures are only logged.
        /// </summary>
        public void UpdateApplicationLastLogin()
        {
            try
            {
                using (OracleConnection conn = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    //Open Connection
                    conn.Open();
                    OracleCommand commLogin = new OracleCommand();
                    commLogin.Connection = conn;
                    string nowDateTime = DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss");
                    // The timestamp is concatenated into the format string first, then
                    // String.Format fills {0} with the application key.
                    commLogin.CommandText = String.Format("update application set LastLoginDate=to_date('" + nowDateTime + "','dd-Mon-yyyy hh24:mi:ss') WHERE ApplicationKey={0}", BRILEVIONode.Instance.ApplicationKey);
                    commLogin.CommandType = CommandType.Text;
                    commLogin.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logging.Fatal(ex);
            }
        }
        #endregion
    }
}
