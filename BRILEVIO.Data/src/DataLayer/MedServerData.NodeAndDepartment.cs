/*
 * Reads node identity, sequence keys, the login-try limit, department settings and multi-facility
 * settings from an Oracle database for the partial MedServerData class. Each method opens its own
 * connection from DBInfo.ConnectionString, reads only the first returned row, copies the non-null
 * columns into a model object and returns it. GetNode first checks key values cached on the
 * Facility singleton and queries only when none are cached. It then writes the keys it found back
 * there, so later calls skip the query. Errors are logged; GetNode rethrows them, while the other
 * methods return 0, 3 or null.
 */
using BRILEVIO.Data.Model;
using BRILEVIO.Log;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Net;

namespace BRILEVIO.Data.DataLayer
{
    /// <summary>
    /// Contains methods that allow PharmNet to retrieve data from the MedSite database
    /// </summary>
    internal partial class MedServerData
    {
        /// <summary>
        /// Fills the shared BRILEVIONode singleton with its node, department and application keys
        /// and returns it. It returns null when the node has no computer name, when shared mode has
        /// no configured node name, or when no active node/application row matches.
        /// </summary>
        public BRILEVIONode GetNode()
        {
            // Node is the singleton itself, so every key set below is visible to all other holders
            // of BRILEVIONode.Instance, and the returned object is that same instance.
            BRILEVIONode Node = BRILEVIONode.Instance;
            // Each branch that reaches the query sets this name. In preconfigured mode it is the
            // upper-cased local computer name; otherwise it is the configured shared node name.
            string computerName = string.Empty;

            // Without a computer name, the method tries no lookup in either mode, even when
            // shared-config keys are already cached.
            if (string.IsNullOrEmpty(Node.ComputerName))
                return null;

            // The two modes keep separate caches on Facility: the preconfigured fields and the
            // shared-config fields. The branch chosen here also decides which set is written back
            // after a successful query.
            if (Facility.Instance.IsBRILEVIOPreConfigured)  // if isBRILEVIOPreConfigured = true, then use the static 
            {
                // A positive node key means the keys were set by an earlier successful query or
                // were preset, so all three come from the cache and the database is not called. A
                // value of 0 or less falls through to the query.
                if (Facility.Instance.nodeNodeKeyPreConfigured > 0)
                {
                    Node.NodeKey = Facility.Instance.nodeNodeKeyPreConfigured;
                    Node.DepartmentKey = Facility.Instance.nodeDepartmentKeyPreConfigured;
                    Node.ApplicationKey = Facility.Instance.nodeApplicationKeyPreConfigured;
                    return Node;
                }
                else
                {
                    // The query compares NodeName with =, so the stored name must match this
                    // upper-cased text; for example, a computer named ws-12 is looked up as WS-12.
                    computerName = Node.ComputerName.ToUpper();
                }
            }
            else if (Facility.Instance.nodeNodeKeySharedConfig > 0)
            {
                                
                // In shared-config mode, a positive cached node key skips the query in the same
                // way; the local ComputerName is used only for the empty check above.
                Node.NodeKey = Facility.Instance.nodeNodeKeySharedConfig;
                Node.DepartmentKey = Facility.Instance.nodeDepartmentKeySharedConfig;
                Node.ApplicationKey = Facility.Instance.nodeApplicationKeySharedConfig;
                return Node;
            }
            else
            {

                // With no cached keys, shared mode needs a configured node name to look up;
                // without one the method returns null.
                if (string.IsNullOrEmpty(Facility.Instance.nodeNodeNameSharedConfig))
                {
                    return null;
                }
                else
                {
                    // The configured name is used as it is, without the upper-casing applied in
                    // the preconfigured branch.
                    computerName = Facility.Instance.nodeNodeNameSharedConfig;
                }
                
            }

            
            try
            {
                // The connection string text is read back through NetworkCredential.Password. The
                // using block closes the connection on every return and when an exception is
                // thrown.
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();
                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = connection;
                    // Joins each active node to its active application of the node's AppTypeKey.
                    // The node name is bound as a parameter, while AppTypeKey is written into the
                    // SQL text.
                    cmd.CommandText =
                        "select N.NodeKey, N.DepartmentKey, A.ApplicationKey FROM Node N, Application A WHERE N.NodeName = :nodeName and N.Nodekey = A.Nodekey " +
                        "and A.AppTypeKey = " + Node.AppTypeKey.ToString() +
                        " and N.NodeStatus = 'A' and A.ApplicationStatus ='A'";
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.Parameters.Add(new OracleParameter("nodeName", computerName));
                    OracleDataReader reader = cmd.ExecuteReader();
                    // Only the first returned row is used, because the loop body always ends in
                    // return; the query has no ORDER BY.
                    while (reader.Read())
                    {
                        int i = reader.GetOrdinal("NodeKey");
                        // A null column leaves that key at whatever value the singleton already
                        // held.
                        if (!reader.IsDBNull(i))
                            Node.NodeKey = reader.GetInt32(i);
                        i = reader.GetOrdinal("DepartmentKey");
                        if (!reader.IsDBNull(i))
                            Node.DepartmentKey = reader.GetInt32(i);
                        i = reader.GetOrdinal("ApplicationKey");
                        if (!reader.IsDBNull(i))
                            Node.ApplicationKey = reader.GetInt32(i);

                        // Caches the keys in the Facility fields for the current mode, so the next
                        // call takes an early-return branch above. The preconfigured set also
                        // records the looked-up name; the shared set does not.
                        if (Facility.Instance.IsBRILEVIOPreConfigured)  // if isBRILEVIOPreConfigured = true, then use the static 
                        {
                            Facility.Instance.nodeNodeKeyPreConfigured = Node.NodeKey;
                            Facility.Instance.nodeNodeNamePreConfigured = computerName;
                            Facility.Instance.nodeDepartmentKeyPreConfigured = Node.DepartmentKey;
                            Facility.Instance.nodeApplicationKeyPreConfigured = Node.ApplicationKey;
                        }
                        else
                        {
                            Facility.Instance.nodeNodeKeySharedConfig = Node.NodeKey;
                            Facility.Instance.nodeDepartmentKeySharedConfig = Node.DepartmentKey;
                            Facility.Instance.nodeApplicationKeySharedConfig = Node.ApplicationKey;
                        }
                        return Node;
                    }
                    // No active node/application pair matched, so the method returns null and
                    // leaves Node and the Facility caches unchanged.
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods here, the error is logged and then rethrown, so callers
                // see the original exception.
                Logging.Fatal(ex);
                throw;
            }
        }

        /// <summary>
        /// This method creates a value based on the table to be inserted into.  The current value is then returned
        /// </summary>
        /// <returns>The new primary key value to be used in the insert in the calling method</returns>
        private int GetNextSequence(string tableName)
        {
            // The sequence name is built from tableName: for tableName Department the query is
            // select nextDepartmentkey.nextval from dual. Each call advances the sequence, so a
            // value that is fetched but not used is skipped.
            int Key;
            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();
                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = connection;
                    // tableName is written into the SQL text, so the caller must pass a name for
                    // which a sequence of this form exists.
                    cmd.CommandText =
                        "select next" + tableName + "key.nextval from dual";
                    cmd.CommandType = System.Data.CommandType.Text;
                    OracleDataReader reader = cmd.ExecuteReader();
                    // dual yields a single row, so one Read is enough. A value outside the Int32
                    // range makes GetInt32 throw, which the catch turns into 0.
                    reader.Read();
                    Key = reader.GetInt32(0);
                }
            }
            catch (Exception ex)
            {
                Logging.Fatal(ex);
                // After logging, 0 is returned instead of an exception, so callers must treat 0 as
                // a failed key fetch.
                return 0;
            }
            return Key;
        }

        /// <summary>
        /// Returns NumLoginTries from the first facility row. It returns 3 when the table is empty,
        /// when the value is null, or when any error occurs.
        /// </summary>
        public int GetLoginTries()
        {
            //get value from facility table
            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();
                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = connection;
                    cmd.CommandText = 
                        "select numlogintries from facility";
                    cmd.CommandType = System.Data.CommandType.Text;

                    OracleDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        int j;
                        // "Init" is here to give the NumLoginTries variable an initial value
                        // with the assumption that it will not have a number of 0 tries since this value is not allowed in the Facility screen.
                        int NumLoginTries = 3;

                        //NumLoginTries
                        j = reader.GetOrdinal("NumLoginTries");
                        // A null column keeps the default of 3.
                        if (!reader.IsDBNull(j))
                        {
                            NumLoginTries = reader.GetInt32(j);
                        }
                        return NumLoginTries;
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Fatal(ex);
            }
            // Reached when no row exists or after a logged exception, giving the same default of 3
            // as the null case.
            return 3;
        }

        /// <summary>
        /// Loads one department's settings by key into a Department. It returns null when no row
        /// matches, when DepartmentName is null, or when the query fails; a failure is logged, not
        /// thrown.
        /// </summary>
        public Department GetDepartment(int departmentKey)
        {
            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();
                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = connection;
                    // departmentKey is formatted into the SQL text; for example, 42 yields WHERE
                    // DepartmentKey = 42.
                    cmd.CommandText =
                        "SELECT BRILEVIOQueueEnabled,DepartmentName,RequireReason,DTTimeOut,UsageDisplayHrs,DropLeadingDigits,DropTrailingDigits,DateFormat,MedOrderDisplayHrs,PharmacyCheckPrefix,QueuePurgeHrs,MyPatientPurgeHrs,LockOutHrs,LockOutResetDays,LockOutNarc,CountRemainingTimeOut,HideFromFindInDept,HideFromFindOtherFac,LockOutOverride,LockOutMedOrder,BRILEVIOTimeOut,BRILEVIOWasteEnabled, " +
                        String.Format("TrackOutstandingWaste,OutstandingWasteWarningHrs,PRNOrderStopDate,ScheduledOrderStopDate,Language FROM Department WHERE DepartmentKey = {0}", departmentKey);
                    cmd.CommandType = System.Data.CommandType.Text;

                    OracleDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        Department Department;
                        // DepartmentName is read first because the Department is built from it; a
                        // null name makes the result null even if other columns hold values.
                        int j = reader.GetOrdinal("DepartmentName");

                        if (!reader.IsDBNull(j))
                        {
                            Department = new Department(departmentKey, reader.GetString(j));
                        }
                        else
                        {
                            return null;
                        }
                        // Every later column is optional: a null leaves that property at whatever
                        // the Department constructor set.
                        j = reader.GetOrdinal("OutstandingWasteWarningHrs");
                        if (!reader.IsDBNull(j))
                        {
                            Department.OutStandingWasteWarningHrs = reader.GetInt32(j);
                        }

                        j = reader.GetOrdinal("TrackOutstandingWaste");
                        if (!reader.IsDBNull(j))
                        {
                            // Flags such as TrackOutstandingWaste are kept as raw strings, not
                            // turned into bools as RequireReason is.
                            Department.TrackOutStandingWaste = reader.GetString(j);
                        }

                        j = reader.GetOrdinal("RequireReason");
                        if (!reader.IsDBNull(j))
                        {
                            // Only the first character is checked, for Y or y; any other value,
                            // such as N or X, sets false.
                            if (reader.GetString(j)[0] == 'Y' || reader.GetString(j)[0] == 'y')
                                Department.RequireReason = true;
                            else
                                Department.RequireReason = false;
                        }
                        j = reader.GetOrdinal("BRILEVIOQueueEnabled");
                        if (!reader.IsDBNull(j))
                        {
                            // The flag is inverted: a queue-enabled Y sets DisableQueuing to false
                            // and anything else sets it to true. A null column leaves
                            // DisableQueuing unchanged.
                            if (reader.GetString(j)[0] == 'Y' || reader.GetString(j)[0] == 'y')
                                Department.DisableQueuing = false;
                            else
                                Department.DisableQueuing = true;
                        }
                        // Oracle reports unquoted column names in upper case, and GetOrdinal finds
                        // them whatever case is written here, so DTTIMEOUT and DTTimeOut both
                        // work.
                        j = reader.GetOrdinal("DTTIMEOUT");
                        if (!reader.IsDBNull(j))
                        {
                            Department.DTTimeout = reader.GetInt32(j);
                        }
                        j = reader.GetOrdinal("UsageDisplayHrs");
                        if (!reader.IsDBNull(j))
                        {
                            Department.UsageHrs = reader.GetInt32(j);
                        }
                        j = reader.GetOrdinal("DropLeadingDigits");
                        if (!reader.IsDBNull(j))
                        {
                            Department.DropLeadingDigits = reader.GetInt32(j);
                        }
                        j = reader.GetOrdinal("DropTrailingDigits");
                        if (!reader.IsDBNull(j))
                        {
                            Department.DropTrailingDigits = reader.GetInt32(j);
                        }
                        j = reader.GetOrdinal("DateFormat");
                        if (!reader.IsDBNull(j))
                        {
                            Department.DateFormat = reader.GetString(j);
                            // Lower-case m becomes M, which .NET date format strings read as
                            // month; for example, mm/dd/yyyy becomes MM/dd/yyyy. Any m meant as
                            // minutes is changed as well.
                            Department.DateFormat = Department.DateFormat.Replace('m', 'M');
                        }
                        j = reader.GetOrdinal("MedOrderDisplayHrs");
                        if (!reader.IsDBNull(j))
                        {
                            Department.MedOrderDisplayHrs = reader.GetInt32(j);
                        }
                        j = reader.GetOrdinal("PharmacyCheckPrefix");
                        if (!reader.IsDBNull(j))
                        {
                            Department.PharmacyCheckPrefix = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("QueuePurgeHrs");
                        if (!reader.IsDBNull(j))
                        {
                            Department.QueuePurgeHrs = reader.GetInt32(j);
                        }
                        j = reader.GetOrdinal("MyPatientPurgeHrs");
                        if (!reader.IsDBNull(j))
                        {
                            Department.MyPatientPurgeHrs = reader.GetInt32(j);
                        }
                        j = reader.GetOrdinal("LockOutHrs");
                        if (!reader.IsDBNull(j))
                        {
                            // LockOutHrs and LockOutResetDays are read as Int16, unlike the Int32
                            // reads around them, so their values must fit in a short.
                            Department.LockOutHrs = reader.GetInt16(j);
                        }
                        j = reader.GetOrdinal("LockOutResetDays");
                        if (!reader.IsDBNull(j))
                        {
                            Department.LockOutResetDays = reader.GetInt16(j);
                        }
                        j = reader.GetOrdinal("LockOutNarc");
                        if (!reader.IsDBNull(j))
                        {
                            Department.LockOutNarc = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("CountRemainingTimeOut");
                        if (!reader.IsDBNull(j))
                        {
                            Department.CountRemainingTimeOut = reader.GetInt32(j);
                        }
                        j = reader.GetOrdinal("HideFromFindInDept");
                        if (!reader.IsDBNull(j))
                        {
                            Department.HideFromFindInDept = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("HideFromFindOtherFac");
                        if (!reader.IsDBNull(j))
                        {
                            Department.HideFromFindOtherFac = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("LockOutOverride");
                        if (!reader.IsDBNull(j))
                        {
                            Department.LockOutOverride = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("LockOutMedOrder");
                        if (!reader.IsDBNull(j))
                        {
                            Department.LockOutMedOrder = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("BRILEVIOTimeOut");
                        if (!reader.IsDBNull(j))
                        {
                            Department.BRILEVIOTimeOut = reader.GetInt32(j);
                        }
                        j = reader.GetOrdinal("BRILEVIOWasteEnabled");
                        if (!reader.IsDBNull(j))
                        {
                            Department.BRILEVIOWasteEnabled = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("ScheduledOrderStopDate");
                        if (!reader.IsDBNull(j))
                        {
                            Department.ScheduledOrderStopDate = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("PRNOrderStopDate");
                        if (!reader.IsDBNull(j))
                        {
                            Department.PRNOrderStopDate = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("Language");
                        if (!reader.IsDBNull(j))
                        {
                            Department.Language = reader.GetString(j);
                        }
                        // Only the first matching row is used; with no row the loop is skipped and
                        // the method returns null below.
                        return Department;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged with code 3887 and not rethrown, so callers get null, the
                // same as for a missing department.
                Logging.Error(ex, 3887, "GetDepartment");
            }
            return null;
        }

        /// <summary>
        /// Loads the multi-facility settings of the facility that the department belongs to,
        /// joining through facilitydept. It returns null when nothing matches, when
        /// multifacilitykey is null, or after a logged error.
        /// </summary>
        public MultiFacility GetMultiFacility(int departmentKey)
        {
            // The AS alias keeps the REGEXP_REPLACE result under the adserviceaccountpw name that
            // the reader looks up below. departmentKey is written into the text as a number.
            string SQLText = "select m.multifacilitykey,m.facilityname,m.useactivedirectory,m.activedirectorygroup,m.activedirectoryip,m.aduserenable,m.adserviceaccountuser,REGEXP_REPLACE(m.adserviceaccountpw, '...((.)..(.)?)?','\\\\2\\\\3') As adserviceaccountpw,m.addomainname,m.numlogintries,m.maxpreviouspw,m.minpreviouspwdays," +
                     "m.minadminpwlength,m.requireadminpwlower,m.requireadminpwupper,m.requireadminpwnumber,m.requireadminpwspecial," +
                     "m.minuserpwlength,m.requireuserpwlower,m.requireuserpwupper,m.requireuserpwnumber,m.requireuserpwspecial,m.systemmedorderoverride,m.allowbioonlylogin, " +
                     "m.resethashedpw, m.resethashedupperpw, m.resethashedpwversion from multifacility m inner join facilitydept fd on m.multifacilitykey = fd.multifacilitykey where fd.departmentkey = " + departmentKey.ToString();

            // Created before the query so its fields fill in as columns are read; it is returned
            // only when a row is found.
            MultiFacility multiFacility = new MultiFacility();
            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();
                    OracleCommand cmd = new OracleCommand();
                    cmd.Connection = connection;
                    cmd.CommandText = SQLText;
                    cmd.CommandType = System.Data.CommandType.Text;

                    OracleDataReader reader = cmd.ExecuteReader();
                    // When a department maps to several multi-facility rows, only the first one
                    // returned is used.
                    while (reader.Read())
                    {
                        int j = reader.GetOrdinal("multifacilitykey");
                        // A null multifacilitykey rejects the row and returns null rather than a
                        // partly filled object.
                        if (!reader.IsDBNull(j))
                            multiFacility.MultiFacilityKey = reader.GetInt32(j);
                        else
                            return null;
                        j = reader.GetOrdinal("FacilityName");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.FacilityName = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("SystemMedOrderOverride");
                        if (!reader.IsDBNull(j))
                        {
                            // SystemMedOrderOverride is a date column read as a DateTime.
                            multiFacility.SystemMedOrderOverride = reader.GetDateTime(j);
                        }
                        j = reader.GetOrdinal("AllowBioOnlyLogin");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.AllowBioOnlyLogin = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("UseActiveDirectory");
                        if (!reader.IsDBNull(j))
                        {
                            // Only exactly y or Y, after ToLower, counts as true; values such as
                            // Yes set false.
                            if (reader.GetString(j).ToLower() == "y")
                                multiFacility.UseActiveDirectory = true;
                            else
                                multiFacility.UseActiveDirectory = false;
                        }
                        j = reader.GetOrdinal("ActiveDirectoryGroup");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.ActiveDirectoryGroup = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("ActiveDirectoryIP");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.ActiveDirectoryIP = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("ADUserEnable");
                        if (!reader.IsDBNull(j))
                        {
                            if (reader.GetString(j).ToLower() == "y")
                                multiFacility.ADUserEnabled = true;
                            else
                                multiFacility.ADUserEnabled = false;
                        }
                        j = reader.GetOrdinal("ADServiceAccountUser");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.ADServiceAccountUser = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("ADServiceAccountPW");
                        if (!reader.IsDBNull(j))
                        {
                            // This receives the REGEXP_REPLACE result from the query, not the
                            // stored column value.
                            multiFacility.ADServiceAccountPW = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("numlogintries");
                        if (!reader.IsDBNull(j))
                        {
                            // numlogintries, maxpreviouspw, minadminpwlength and minuserpwlength
                            // are read as Int16, while minpreviouspwdays is read as Int32.
                            multiFacility.NumLoginTries = reader.GetInt16(j);
                        }
                        j = reader.GetOrdinal("maxpreviouspw");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.MaxPreviousPw = reader.GetInt16(j);
                        }
                        j = reader.GetOrdinal("minpreviouspwdays");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.MinPreviousPwDays = reader.GetInt32(j);
                        }
                        j = reader.GetOrdinal("minadminpwlength");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.MinAdminPwLength = reader.GetInt16(j);
                        }
                        j = reader.GetOrdinal("requireadminpwlower");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.RequireAdminPwLower = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("requireadminpwupper");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.RequireAdminPwUpper = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("requireadminpwnumber");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.RequireAdminPwNumber = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("requireadminpwspecial");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.RequireAdminPwSpecial = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("minuserpwlength");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.MinUserPwLength = reader.GetInt16(j);
                        }
                        j = reader.GetOrdinal("requireuserpwlower");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.RequireUserPwLower = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("requireuserpwupper");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.RequireUserPwUpper = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("requireuserpwnumber");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.RequireUserPwNumber = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("requireuserpwspecial");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.RequireUserPwSpecial = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("resethashedpw");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.ResetHashedPw = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("resethashedupperpw");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.ResetHashedUpperPw = reader.GetString(j);
                        }
                        j = reader.GetOrdinal("resethashedpwversion");
                        if (!reader.IsDBNull(j))
                        {
                            multiFacility.ResetHashedPwVersion = reader.GetString(j);
                        }
                        
                        return multiFacility;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged with code 4066 and not rethrown, so callers get null, as for
                // a department with no multi-facility row.
                Logging.Error(ex, 4066, "GetMultiFacility");
            }
            return null;
        }
    }
}
