/*
 * Reads and writes an Oracle database for department users, per-user access rights,
 * customer-defined classes, waste reasons, linked event quantities and the QUEUEORDER table. Every
 * method opens its own connection inside a using block and runs its SQL as plain text.
 * InsertQueuedOrder runs two statements on that one connection; the other methods run one each.
 * Each row is mapped column by column into a model object, and NULL columns are skipped so those
 * properties keep their defaults. The queued-order methods all share one table: InsertQueuedOrder
 * creates rows that GetQueuedMedOrders and IsMedOrderQueued read and that the two Remove methods
 * delete. Each method catches every exception and logs it as fatal instead of rethrowing, so
 * callers see a failure only in the return value: an empty or partial list, a zero total, false,
 * null, or a default-filled object.
 */
using BRILEVIO.Data;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.Model;
using System;
using System.Collections.Generic;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using System.Linq;
using System.Net;
using System.Text;

namespace BRILEVIO.Data.DataLayer
{
    internal partial class MedServerData
    {
        /// <summary>
        /// Returns the active users assigned to one department, with each user's department
        /// expiration date attached. Rows are added to the list as they are read, so an exception
        /// part way through logs the error and returns the users read up to that point. A failure
        /// before the first row returns an empty list, which looks the same as a department with no
        /// active users.
        /// </summary>
        public UserDetailList GetDepartmentUsers(int deptKey)
        {
            // Reused for every column lookup. GetOrdinal resolves each column by name on every
            // row, so the mapping below does not depend on the column order in the select list.
            int ordinal;
            var users = new UserDetailList();

            try
            {
                // The connection string is read back through NetworkCredential.Password. The using
                // block closes the connection on every exit path, including the one through the
                // catch below.
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    OracleCommand command = new OracleCommand();
                    command.Connection = connection;
                    // With BindByName set, ODP.NET matches parameters to the :name placeholders by
                    // name; without it they would be bound by position, in the order they are
                    // added.
                    command.BindByName = true;

                    // Both the user and their validation row must have status 'A'. Users with no
                    // validation row are dropped by the inner join. The profile is a left join, so
                    // a user without a profile still appears, with no profile description or BRILEVIO
                    // flag.
                    command.CommandText = "select u.userkey, " +
                                          " u.usernameprefix, " +
                                          " u.userfirstname, " +
                                          " u.usermiddlename, " +
                                          " u.userlastname, " +
                                          " u.usernamesuffix, " +
                                          " u.awsusername, " +
                                          " u.usercardnumber, " +
                                          " u.adusername, " +
                                          " u.disableloginflag, " +
                                          " u.userprofilekey, " +
                                          " u.userstatus, " +
                                          " u.forcepinchange, " +
                                          " u.createdbyuserkey, " +
                                          " u.lastpinchangedate, " +
                                          " u.lastlogindate, " +
                                          " u.loginexpireddate," +
                                          " u.useremail, " +
                                          " u.selfdisabledate, " +
                                          " u.bioregistration, " +
                                          " uv.creationdate, " +
                                          " uv.mspw, " +
                                          " uv.mspwupper, " +
                                          " uv.dash, " +
                                          " uv.version, " +
                                          " uv.status as passwordstatus, " +
                                          " uv.resetpw, " +
                                          " up.profiledescription, " +
                                          " up.nwsenabled, " +
                                          " ud.expirationdate " +
                                          " from users u " +
                                          " inner join userdept ud on u.userkey = ud.userkey " +
                                          " inner join uservalidation uv on u.userkey = uv.userkey " +
                                          " left outer join userprofile up on u.userprofilekey = up.userprofilekey " +
                                          " where ud.departmentkey = :deptKey" +
                                          " and u.userstatus='A' and uv.status='A'" +
                                          " order by u.userlastname, u.userfirstname, u.usermiddlename, u.awsusername asc";
                    command.CommandType = CommandType.Text;
                    command.Parameters.Add(new OracleParameter("deptKey", deptKey));

                    OracleDataReader rdr = command.ExecuteReader();

                    // Each row becomes one new UserDetail. A column that is NULL leaves the
                    // matching property at the default UserDetail gives it.
                    while (rdr.Read())
                    {
                        UserDetail user = new UserDetail();

                        //=== USER ==============
                        ordinal = rdr.GetOrdinal("userkey");
                        if (!rdr.IsDBNull(ordinal))
                            user.UserKey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("usernameprefix");
                        if (!rdr.IsDBNull(ordinal))
                            user.UserNamePrefix = rdr.GetString(ordinal);

                        ordinal = rdr.GetOrdinal("userfirstname");
                        if (!rdr.IsDBNull(ordinal))
                            user.UserFirstName = rdr.GetString(ordinal);

                        ordinal = rdr.GetOrdinal("usermiddlename");
                        if (!rdr.IsDBNull(ordinal))
                            user.UserMiddleName = rdr.GetString(ordinal);

                        ordinal = rdr.GetOrdinal("userlastname");
                        if (!rdr.IsDBNull(ordinal))
                            user.UserLastName = rdr.GetString(ordinal);

                        ordinal = rdr.GetOrdinal("usernamesuffix");
                        if (!rdr.IsDBNull(ordinal))
                            user.UserNameSuffix = rdr.GetString(ordinal);

                        ordinal = rdr.GetOrdinal("awsusername");
                        if (!rdr.IsDBNull(ordinal))
                            user.AWSUserName = rdr.GetString(ordinal);

                        ordinal = rdr.GetOrdinal("usercardnumber");
                        if (!rdr.IsDBNull(ordinal))
                            user.UserCardNumber = rdr.GetString(ordinal);

                        ordinal = rdr.GetOrdinal("adusername");
                        if (!rdr.IsDBNull(ordinal))
                            user.ADUserName = rdr.GetString(ordinal);

                        ordinal = rdr.GetOrdinal("disableloginflag");
                        if (!rdr.IsDBNull(ordinal))
                            user.DisableLoginFlag = rdr.GetString(ordinal);

                        ordinal = rdr.GetOrdinal("userprofilekey");
                        // userprofilekey comes from the users table, so it can be set even when
                        // the left join found no profile row and the two profile fields below stay
                        // unset.
                        if (!rdr.IsDBNull(ordinal))
                            user.UserProfileKey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("userstatus");
                        if (!rdr.IsDBNull(ordinal))
                            user.UserStatus = rdr.GetString(ordinal);

                        ordinal = rdr.GetOrdinal("createdbyuserkey");
                        if (!rdr.IsDBNull(ordinal))
                            user.CreatedByUserKey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("lastpinchangedate");
                        // The IsDBNull check has to come first, because converting a null
                        // OracleDate to DateTime throws. The value keeps the whole-second
                        // precision of an Oracle DATE.
                        if (!rdr.IsDBNull(ordinal))
                            user.LastPINChangeDate = (DateTime)rdr.GetOracleDate(ordinal);

                        ordinal = rdr.GetOrdinal("lastlogindate");
                        if (!rdr.IsDBNull(ordinal))
                            user.LastLoginDate = (DateTime)rdr.GetOracleDate(ordinal);

                        ordinal = rdr.GetOrdinal("loginexpireddate");
                        if (!rdr.IsDBNull(ordinal))
                            user.LoginExpiredDate = (DateTime)rdr.GetOracleDate(ordinal);

                        //ORDDEPT
                        ordinal = rdr.GetOrdinal("expirationdate");
                        // expirationdate comes from the userdept row that matched deptKey, so a
                        // user who belongs to several departments can carry a different value in
                        // each department's list.
                        if (!rdr.IsDBNull(ordinal))
                            user.ExpirationDate = (DateTime)rdr.GetOracleDate(ordinal);

                        ordinal = rdr.GetOrdinal("forcepinchange");
                        if (!rdr.IsDBNull(ordinal))
                            user.ForcePINChange = rdr.GetString(ordinal);

                        ordinal = rdr.GetOrdinal("useremail");
                        if (!rdr.IsDBNull(ordinal))
                            user.UserEmail = rdr.GetString(ordinal);

                        ordinal = rdr.GetOrdinal("selfdisabledate");
                        if (!rdr.IsDBNull(ordinal))
                            user.SelfDisableDate = (DateTime)rdr.GetOracleDate(ordinal);

                        ordinal = rdr.GetOrdinal("bioregistration");
                        if (!rdr.IsDBNull(ordinal))
                            user.BioRegistration = rdr.GetString(ordinal);

                        //=== Profile ============
                        ordinal = rdr.GetOrdinal("profiledescription");
                        if (!rdr.IsDBNull(ordinal))
                            user.UserProfileDescription = rdr.GetString(ordinal);

                        ordinal = rdr.GetOrdinal("nwsenabled");
                        // Only the first character of nwsenabled is kept and any characters after
                        // it are dropped. It stays unset when the user has no profile row.
                        if (!rdr.IsDBNull(ordinal))
                            user.BRILEVIOEnabled = rdr.GetString(ordinal)[0];

                        //==========

                        users.Add(user);
                    }

                }
            }
            catch (Exception ex)
            {
                 // The exception is logged and swallowed, and execution falls through to the
                 // return with whatever was added so far.
                 BRILEVIO.Log.Logging.Fatal(ex);
            }

            return users;
        }

        /// <summary>
        /// Returns the access rights granted to one user, read through useraccess into accessright.
        /// A user with no useraccess rows gets an empty list.
        /// </summary>
        public RightList GetRightsOfUser(int userKey)
        {
            int ordinal;
            var rights = new RightList();

            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    OracleCommand command = new OracleCommand();
                    command.Connection = connection;
                    command.BindByName = true;

                    command.CommandText = "select ar.accesskey, ar.accessdescription, ar.sequencenumber, ar.customerdefinedclasskey, ";
                    command.CommandText += "ar.productfilter ";
                    // The comma join with the key match in the where clause acts as an inner join,
                    // so a useraccess row whose accesskey has no accessright row is dropped.
                    command.CommandText += "from useraccess ua, accessright ar ";
                    command.CommandText += "where ua.userkey = :userKey and ";
                    command.CommandText += "ua.accesskey = ar.accesskey ";
                    // This sort fixes the order of the returned list. Rights with equal sequence
                    // numbers come back in no set order, and NULL sequence numbers sort last in
                    // Oracle's ascending order.
                    command.CommandText += "order by ar.sequencenumber asc";

                    command.CommandType = CommandType.Text;
                    command.Parameters.Add(new OracleParameter("userKey", userKey));

                    OracleDataReader rdr = command.ExecuteReader();

                    while (rdr.Read())
                    {
                        var right = new Right();

                        ordinal = rdr.GetOrdinal("accesskey");
                        if (!rdr.IsDBNull(ordinal))
                            right.AccessKey = rdr.GetInt16(ordinal);

                        ordinal = rdr.GetOrdinal("accessdescription");
                        if (!rdr.IsDBNull(ordinal))
                            right.AccessDescription = rdr.GetString(ordinal);

                        ordinal = rdr.GetOrdinal("sequencenumber");
                        if (!rdr.IsDBNull(ordinal))
                            right.SequenceNumber = rdr.GetInt16(ordinal);

                        ordinal = rdr.GetOrdinal("customerdefinedclasskey");
                        if (!rdr.IsDBNull(ordinal))
                            right.CustomerDefinedClassKey = rdr.GetInt16(ordinal);
                        
                        ordinal = rdr.GetOrdinal("productfilter");
                        if (!rdr.IsDBNull(ordinal))
                            right.ProductFilter = rdr.GetString(ordinal);


                        rights.Add(right);
                    }

                }
            }
            catch (Exception ex)
            {
                BRILEVIO.Log.Logging.Fatal(ex);
            }

            // These are set after the try block, so the list is stamped with the requested user
            // and marked as having no pending change even when the query failed and the list is
            // empty or partial.
            rights.UserKey = userKey;
            rights.AccessRightChange = false;

            return rights;
        }


        /// <summary>
        /// Builds the list of customer-defined classes from accessright rows of access type 'D'
        /// that carry a class key, and marks every one as a dispense class. The query has no order
        /// by, so the order of the list is whatever the database returns.
        /// </summary>
        public List<CDC> GetCDCList()
        {
            List<CDC> list = new List<CDC>();

            string query = "select AccessKey,AccessDescription,CustomerDefinedClassKey from AccessRight ";
            query += "where CustomerDefinedClassKey is not null and AccessType = 'D'";

            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    OracleCommand command = new OracleCommand();
                    command.Connection = connection;

                    // The query takes no parameters, so BindByName is not set here.
                    command.CommandText = query;

                    command.CommandType = CommandType.Text;

                    OracleDataReader rdr = command.ExecuteReader();

                    while (rdr.Read())
                    {
                        CDC cdc = new CDC();

                        int ordinal = rdr.GetOrdinal("AccessKey");
                        if (!rdr.IsDBNull(ordinal))
                            cdc.AccessKey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("AccessDescription");
                        if (!rdr.IsDBNull(ordinal))
                            cdc.Description = rdr.GetString(ordinal);

                        ordinal = rdr.GetOrdinal("CustomerDefinedClassKey");
                        if (!rdr.IsDBNull(ordinal))
                            cdc.CDCKey = rdr.GetInt32(ordinal);

                        // The type is not read from the database. Every row passes through
                        // AccessType = 'D' in the where clause, and the code sets the type to
                        // Dispense for all of them.
                        cdc.Type = CDCType.Dispense;

                        list.Add(cdc);
                    }

                }
            }
            catch (Exception ex)
            {
                BRILEVIO.Log.Logging.Fatal(ex);
            }

            return list;
        }


        /// <summary>
        /// Returns waste reasons sorted by description. Reasons with REASONTYPE 'W' and reasons
        /// with no type at all are included; any other type is left out. A failure returns the
        /// reasons read so far, or an empty list.
        /// </summary>
        public List<WasteReason> GetWasteReasons()
        {
            List<WasteReason> list = new List<WasteReason>();

            string query = "SELECT ReasonKey, ReasonDescription FROM Reason WHERE (REASONTYPE = 'W' OR REASONTYPE IS NULL) ORDER BY ReasonDescription ASC";
            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    OracleCommand command = new OracleCommand();
                    command.Connection = connection;

                    command.CommandText = query;

                    command.CommandType = CommandType.Text;

                    OracleDataReader rdr = command.ExecuteReader();

                    while (rdr.Read())
                    {
                        WasteReason reason = new WasteReason();

                        int ordinal = rdr.GetOrdinal("ReasonKey");
                        if (!rdr.IsDBNull(ordinal))
                            reason.Key = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("ReasonDescription");
                        if (!rdr.IsDBNull(ordinal))
                            reason.Description = rdr.GetString(ordinal);

                        list.Add(reason);

                    }

                }
            }
            catch (Exception ex)
            {
                BRILEVIO.Log.Logging.Fatal(ex);
            }

            return list;
        }

       
        //=== QUEUED ORDERS ===
        public bool RemoveQueuedOrder(int queueKey)
        {
            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    OracleCommand command = new OracleCommand();
                    command.Connection = connection;
                    command.BindByName = true;

                    command.CommandText = "delete Queueorder where queuekey = :queueKey";
                    command.CommandType = CommandType.Text;
                    command.Parameters.Add(new OracleParameter("queueKey", queueKey));

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                BRILEVIO.Log.Logging.Fatal(ex);
                // False is returned only when opening the connection or running the delete threw;
                // the error has already been logged.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes every queued order for a medication order, whatever its give schedule. Like
        /// RemoveQueuedOrder, it returns true whether zero or many rows were removed, and false
        /// only on an exception.
        /// </summary>
        public bool RemoveQueuedOrdersOfMedorder(int medicationOrderKey)
        {
            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    OracleCommand command = new OracleCommand();
                    command.Connection = connection;
                    command.BindByName = true;

                    command.CommandText = "delete Queueorder where medicationorderkey = :medicationOrderKey";
                    command.CommandType = CommandType.Text;
                    command.Parameters.Add(new OracleParameter("medicationOrderKey", medicationOrderKey));

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                BRILEVIO.Log.Logging.Fatal(ex);
                return false;
            }

            return true;

        }

        /// <summary>
        /// Adds one queued order and returns its new key, or null if anything fails. The key is
        /// taken from the nextQUEUEKEY sequence by a first query on the same connection, so the
        /// caller gets the key without reading the row back.
        /// </summary>
        public int? InsertQueuedOrder(int medicationOrderKey, int? giveScheduleKey, int supplyKey,
                                         int visitKey, int userKey, int departmentKey, string queueOrderStatus,
                                         double? slidingRangeQty, int? pharmacyCheckKey)
        {
            int? queueKey = null;

            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    OracleCommand command = new OracleCommand();
                    command.Connection = connection;
                    // The sequence value is fetched before the insert. If the insert then fails,
                    // that value is consumed and not reused, and the method returns null rather
                    // than the key.
                    command.CommandText = "select nextQUEUEKEY.nextval from dual";
                    command.CommandType = CommandType.Text;

                    OracleDataReader rdr = command.ExecuteReader();

                    // Selecting from dual yields exactly one row, so the result of Read is not
                    // tested before GetInt32 reads column 0.
                    rdr.Read();

                    queueKey = rdr.GetInt32(0);

                    command = new OracleCommand();
                    command.Connection = connection;
                    command.BindByName = true;
                    command.CommandText = "insert into QUEUEORDER (queuekey, medicationorderkey, giveschedulekey, supplykey, visitkey, userkey, departmentkey, queuedate, queueorderstatus, slidingrangeqty, pharmacycheckkey) values (:queueKey, :medicationOrderKey, :giveScheduleKey, :supplyKey, :visitKey, :userKey, :departmentKey, :queueDate, 'A', :slidingRangeQty, :pharmacyCheckKey)";
                    // queueKey always holds a value at this point, set from the sequence just
                    // above.
                    command.Parameters.Add(new OracleParameter("queueKey", queueKey.Value));
                    command.Parameters.Add(new OracleParameter("medicationOrderKey", medicationOrderKey));
                    // Nullable arguments become DBNull.Value so the column is written as NULL. For
                    // example, giveScheduleKey = null stores a row with no give schedule, which
                    // IsMedOrderQueued then finds only through its medication order key search.
                    command.Parameters.Add(new OracleParameter("giveScheduleKey", giveScheduleKey.HasValue ? (object)giveScheduleKey.Value : DBNull.Value));
                    command.Parameters.Add(new OracleParameter("supplyKey", supplyKey));
                    command.Parameters.Add(new OracleParameter("visitKey", visitKey));
                    command.Parameters.Add(new OracleParameter("userKey", userKey));
                    command.Parameters.Add(new OracleParameter("departmentKey", departmentKey));
                    // The queue date comes from this machine's local clock as an Oracle DATE,
                    // which keeps whole seconds. GetQueuedMedOrders compares against the same
                    // local clock.
                    command.Parameters.Add(new OracleParameter("queueDate", OracleDbType.Date) { Value = DateTime.Now });
                    // slidingRangeQty goes in as a double and is read back by the get methods as a
                    // decimal.
                    command.Parameters.Add(new OracleParameter("slidingRangeQty", slidingRangeQty.HasValue ? (object)slidingRangeQty.Value : DBNull.Value));
                    command.Parameters.Add(new OracleParameter("pharmacyCheckKey", pharmacyCheckKey.HasValue ? (object)pharmacyCheckKey.Value : DBNull.Value));
                    command.CommandType = CommandType.Text;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                BRILEVIO.Log.Logging.Fatal(ex);
                // A non-null result therefore means the insert statement ran without an exception;
                // any failure, including one after the sequence step, gives null.
                return null;
            }

            return queueKey;
        }
        
        /// <summary>
        /// Returns one user's queued orders in one department that were queued within the last
        /// hoursInPast hours. PharmacyCheckKey is not filled in here, while IsMedOrderQueued does
        /// read it.
        /// </summary>
        public List<QueuedMedOrder> GetQueuedMedOrders(int userKey, int deptKey, int hoursInPast)
        {
            List<QueuedMedOrder> list = new List<QueuedMedOrder>();

            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    OracleCommand command = new OracleCommand();
                    command.Connection = connection;
                    command.BindByName = true;

                    // Subtracting a number from an Oracle DATE subtracts days, so hoursInPast/24
                    // turns hours into a fraction of a day. With hoursInPast = 6 and now at 14:00,
                    // the cutoff is now - 0.25, which is 08:00, and only orders queued after 08:00
                    // are returned. The comparison is strict, so an order queued exactly at the
                    // cutoff is left out, and hoursInPast = 0 matches only rows dated after the
                    // current moment.
                    command.CommandText = "select * from Queueorder where userkey = :userKey and departmentkey = :deptKey and queuedate >  " +
                                          "(:now - (:hoursInPast/24))";
                    command.CommandType = CommandType.Text;
                    command.Parameters.Add(new OracleParameter("userKey", userKey));
                    command.Parameters.Add(new OracleParameter("deptKey", deptKey));
                    // The current time is taken from this machine rather than the database clock,
                    // the same way InsertQueuedOrder stamps queuedate.
                    command.Parameters.Add(new OracleParameter("now", OracleDbType.Date) { Value = DateTime.Now });
                    command.Parameters.Add(new OracleParameter("hoursInPast", hoursInPast));

                    OracleDataReader rdr = command.ExecuteReader();

                    while (rdr.Read())
                    {
                        QueuedMedOrder order = new QueuedMedOrder();

                        int ordinal = rdr.GetOrdinal("queuekey");
                        if (!rdr.IsDBNull(ordinal))
                            order.QueueKey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("medicationorderkey");
                        if (!rdr.IsDBNull(ordinal))
                            order.MedicationOrderKey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("giveschedulekey");
                        if (!rdr.IsDBNull(ordinal))
                            order.GiveScheduleKey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("supplykey");
                        if (!rdr.IsDBNull(ordinal))
                            order.SupplyKey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("visitkey");
                        if (!rdr.IsDBNull(ordinal))
                            order.VisitKey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("userkey");
                        if (!rdr.IsDBNull(ordinal))
                            order.Userkey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("queuedate");
                        if (!rdr.IsDBNull(ordinal))
                            order.QueueDate = (DateTime)rdr.GetOracleDate(ordinal);

                        ordinal = rdr.GetOrdinal("queueorderstatus");
                        // Only the first character of the status column is kept.
                        if (!rdr.IsDBNull(ordinal))
                            order.QueueOrderStatus = rdr.GetString(ordinal)[0];

                        ordinal = rdr.GetOrdinal("departmentkey");
                        if (!rdr.IsDBNull(ordinal))
                            order.DepartmentKey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("slidingrangeqty");
                        if (!rdr.IsDBNull(ordinal))
                            order.SlidingRangeQty = rdr.GetDecimal(ordinal);


                        list.Add(order);
                    }

                }
            }
            catch (Exception ex)
            {
                // The orders read before the failure are still returned.
                BRILEVIO.Log.Logging.Fatal(ex);
            }

            return list;
        }

        /// <summary>
        /// Looks up a queued order for a give schedule when one is given, and otherwise for the
        /// medication order. Returns the order, or null when no queued row matches.
        /// </summary>
        public QueuedMedOrder IsMedOrderQueued(int medicationOrderKey, int? giveScheduleKey)
        {
            var order = new QueuedMedOrder();

            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    OracleCommand command = new OracleCommand();
                    command.Connection = connection;
                    command.BindByName = true;

                    // When giveScheduleKey has a value, medicationOrderKey is ignored and the
                    // search is by give schedule alone.
                    if (giveScheduleKey.HasValue)
                    {
                        command.CommandText = "select * from Queueorder where giveschedulekey = :giveScheduleKey ";
                        command.Parameters.Add(new OracleParameter("giveScheduleKey", giveScheduleKey.Value));
                    }
                    else
                    {
                        command.CommandText = "select * from Queueorder where medicationorderkey = :medicationOrderKey ";
                        command.Parameters.Add(new OracleParameter("medicationOrderKey", medicationOrderKey));
                    }

                    command.CommandType = CommandType.Text;

                    OracleDataReader rdr = command.ExecuteReader();

                    // Only the first matching row is read. If several rows match, there is no
                    // order by, so the database decides which one is returned.
                    if (rdr.Read())
                    {
                        int ordinal = rdr.GetOrdinal("queuekey");
                        if (!rdr.IsDBNull(ordinal))
                            order.QueueKey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("medicationorderkey");
                        if (!rdr.IsDBNull(ordinal))
                            order.MedicationOrderKey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("giveschedulekey");
                        if (!rdr.IsDBNull(ordinal))
                            order.GiveScheduleKey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("supplykey");
                        if (!rdr.IsDBNull(ordinal))
                            order.SupplyKey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("visitkey");
                        if (!rdr.IsDBNull(ordinal))
                            order.VisitKey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("userkey");
                        if (!rdr.IsDBNull(ordinal))
                            order.Userkey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("queuedate");
                        if (!rdr.IsDBNull(ordinal))
                            order.QueueDate = (DateTime)rdr.GetOracleDate(ordinal);

                        ordinal = rdr.GetOrdinal("queueorderstatus");
                        if (!rdr.IsDBNull(ordinal))
                            order.QueueOrderStatus = rdr.GetString(ordinal)[0];

                        ordinal = rdr.GetOrdinal("departmentkey");
                        if (!rdr.IsDBNull(ordinal))
                            order.DepartmentKey = rdr.GetInt32(ordinal);

                        ordinal = rdr.GetOrdinal("slidingrangeqty");
                        if (!rdr.IsDBNull(ordinal))
                            order.SlidingRangeQty = rdr.GetDecimal(ordinal);

                        ordinal = rdr.GetOrdinal("pharmacycheckkey");
                        if (!rdr.IsDBNull(ordinal))
                            order.PharmacyCheckKey = rdr.GetInt32(ordinal);
                    }
                    else
                    {
                        // Null means the query ran and found nothing. If an exception is raised
                        // earlier, the catch leaves order as the object created at the top, so the
                        // caller gets a non-null QueuedMedOrder with default or partly filled
                        // fields instead of null.
                        order = null;
                    }

                }
            }
            catch (Exception ex)
            {
                BRILEVIO.Log.Logging.Fatal(ex);
            }

            return order;
        }

        /// <summary>
        /// Returns the sum of Quantity over all events whose LinkKey equals eventKey; for example,
        /// linked quantities of 2 and 3.5 give 5.5.
        /// </summary>
        public decimal GetTotalLinkedQty(int eventKey)
        {
            decimal totalQty = 0;

            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    OracleCommand command = new OracleCommand();
                    command.Connection = connection;
                    command.BindByName = true;

                    // SUM over no rows still returns one row holding NULL, so when no events are
                    // linked the IsDBNull check keeps the starting total of 0.
                    command.CommandText = "SELECT SUM(Quantity) AS DblValue FROM Event WHERE LinkKey = :eventKey";

                    command.CommandType = CommandType.Text;
                    command.Parameters.Add(new OracleParameter("eventKey", eventKey));

                    OracleDataReader rdr = command.ExecuteReader();

                    // The aggregate yields a single row, so this loop body runs once.
                    while (rdr.Read())
                    {
                        int ordinal = rdr.GetOrdinal("DblValue");
                        if (!rdr.IsDBNull(ordinal))
                            totalQty = rdr.GetDecimal(ordinal);

                    }

                }
            }
            catch (Exception ex)
            {
                // A failure also returns 0, the same value as having no linked events.
                BRILEVIO.Log.Logging.Fatal(ex);
            }

            return totalQty;
        }
    }
}
