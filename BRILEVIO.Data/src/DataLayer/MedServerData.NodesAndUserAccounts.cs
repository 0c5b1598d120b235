/*
 * Manages node registration rows and user account state in an Oracle database. Each public method
 * opens its own OracleConnection from DBInfo.ConnectionString, read through a NetworkCredential's
 * Password property, runs its statements and disposes the connection, so no connection or
 * transaction is shared between calls. FindNonPreDefinedBRILEVIO and AddNonPreDefinedBRILEVIO form
 * a pair: the keys found by the first are passed to the second, and both write the node name into
 * the Facility.Instance and BRILEVIONode.Instance singletons. The remaining methods update login
 * counters, access, department expiration and PIN state, and check a SecureString password's
 * characters and complexity against facility settings. Error handling differs by method: some log
 * and return a default, others log and rethrow.
 */
using System;
using System.Security;
using System.Text.RegularExpressions;
using BRILEVIO.Data.Model;
using BRILEVIO.Log;
using Oracle.ManagedDataAccess.Client;
using BRILEVIO.Data.Properties;

namespace BRILEVIO.Data.DataLayer
{
    internal partial class MedServerData
    {

        // Returns true if a non-pre-defined hardware product BRILEVIO node is found.
        public bool FindNonPreDefinedBRILEVIO(out int existingNodeKey, out string existingNodeName, out int existingAppKey)
        {
            // These defaults reach the caller when no row matches or the query fails: false, keys
            // 0 and an empty name.
            bool bAlreadyExist = false;
            int nodeKey = 0;
            int appKey = 0;
            string nodeName = string.Empty;

            try
            {
                using (OracleConnection connection = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    OracleCommand myComm = new OracleCommand();
                    myComm.Connection = connection;
                    // Selects active nodes that have an active application of type 14 whose appcfg
                    // entry for product config key 57 holds 'N'. AddNonPreDefinedBRILEVIO inserts
                    // rows with exactly these values, so a node it creates is found here on the
                    // next call.
                    myComm.CommandText = "Select n.nodekey, n.nodename, a.applicationkey ";
                    myComm.CommandText += "from node n, application a, appcfg ac ";
                    myComm.CommandText += "where n.nodestatus = 'A' and n.nodekey = a.nodekey and ";
                    myComm.CommandText += "a.apptypekey = 14 and a.applicationkey = ac.applicationkey and ";
                    myComm.CommandText += "a.applicationstatus = 'A' and ";
                    myComm.CommandText += "ac.productcfgkey = 57 and ac.cfgvalue = 'N'";
                    myComm.CommandType = System.Data.CommandType.Text;
                    OracleDataReader myReader = myComm.ExecuteReader();

                    // Every matching row overwrites the locals, so with two matches the second
                    // row's keys and name are returned. A NULL column keeps the value from the
                    // previous row rather than resetting it.
                    while (myReader.Read())
                    {
                        bAlreadyExist = true;
                        int ordinalNodeKey = myReader.GetOrdinal("nodekey");

                        if (!myReader.IsDBNull(ordinalNodeKey))
                            nodeKey = myReader.GetInt16(ordinalNodeKey);

                        ordinalNodeKey = myReader.GetOrdinal("nodename");

                        if (!myReader.IsDBNull(ordinalNodeKey))
                        {
                            nodeName = myReader.GetString(ordinalNodeKey);
                            // Besides the out value, the name is pushed into both shared
                            // singletons as a side effect of the lookup.
                            Facility.Instance.nodeNodeNameSharedConfig = nodeName;
                            BRILEVIONode.Instance.ComputerName = nodeName;
                        }

                        int ordinalAppKey = myReader.GetOrdinal("applicationkey");

                        if (!myReader.IsDBNull(ordinalAppKey))
                            appKey = myReader.GetInt16(ordinalAppKey);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed. If it happens after a row was read, the
                // method still returns true with the values read so far.
                Logging.Fatal(ex);
            }

            // The out parameters are assigned after the try block, so they are set on every path,
            // including failure.
            existingAppKey = appKey;
            existingNodeKey = nodeKey;
            existingNodeName = nodeName;

            return bAlreadyExist;
        }

        /// <summary>
        /// Returns true when at least one node row has exactly the upper-cased name. The SQL
        /// comparison is case-sensitive, so a stored name in mixed case will not match. A null name
        /// throws inside the try, is logged, and yields false.
        /// </summary>
        public bool NodeNameExists(string nodeName)
        {
            bool bNodeExist = false;

            try
            {
                using (OracleConnection connection = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    OracleCommand myComm = new OracleCommand();
                    myComm.Connection = connection;

                    myComm.CommandText = "Select nodekey from node where nodename = :pNodeName";
                    myComm.Parameters.Add(new OracleParameter("pNodeName", nodeName.ToUpper()));
                    myComm.CommandType = System.Data.CommandType.Text;
                    OracleDataReader myReader = myComm.ExecuteReader();

                    // Only the existence of a first row matters; the key value itself is not read.
                    if (myReader.Read())
                    {
                        bNodeExist = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Fatal(ex);
            }

            return bNodeExist;
        }

        /// <summary>
        /// Registers the shared node in up to three inserts (node, application, appcfg), each on
        /// the same connection with no surrounding transaction, so a failure partway leaves earlier
        /// rows in place. Returns false when a sequence key or department key cannot be obtained.
        /// Other exceptions are logged and rethrown.
        /// </summary>
        public bool AddNonPreDefinedBRILEVIO(int existingNodeKey, string existingNodeName, int existingAppKey)
        {
            try
            {

                using (OracleConnection connection = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    // The adapter serves only as a holder for InsertCommand, which is replaced
                    // before each statement.
                    OracleDataAdapter myAdapter = new OracleDataAdapter();

                    // A key of 0 or less, which FindNonPreDefinedBRILEVIO returns when nothing
                    // matched, means a node row must be created first. Otherwise the existing node
                    // is reused.
                    if (existingNodeKey <= 0)
                    {
                        //add node kv-410797 to avoid non-mdi client registration as nwsnode data not pushed to client
                        int nodeKey = GetNextSequence("NODE");
                        // A sequence value of 0 is treated as failure, and the method returns
                        // before anything has been inserted.
                        if (nodeKey == 0) return false;
                        existingNodeKey = nodeKey;

                        // GetFirstDepartmentKey rethrows on error, so a database failure here
                        // propagates out of this method rather than returning false.
                        int deptKey = GetFirstDepartmentKey();
                        if (deptKey <= 0) return false;

                        // add unique machine name
                        string strnodeNodeName = "BRILEVIO-SHARED";

                        // Up to three candidate names are tried. The third is used without being
                        // checked, so if all three already exist, the insert proceeds with the
                        // third name anyway. Each check opens its own connection.
                        if (NodeNameExists(strnodeNodeName))
                        {
                            strnodeNodeName = "BRILEVIO-SHARED2";

                            if (NodeNameExists(strnodeNodeName))
                            {
                                strnodeNodeName = "BRILEVIO-SHARED3";
                            }
                        }

                        Facility.Instance.nodeNodeNameSharedConfig = strnodeNodeName;

                        string strCommand = "INSERT INTO Node(NodeKey, NodeName, DepartmentKey, IPAddress, NodeStatus) ";
                        // The node name is embedded in the SQL text and taken from the Facility
                        // singleton just set above, while the node key and department key are
                        // bound as parameters.
                        strCommand = strCommand + "VALUES(:pNodeKey, '" + Facility.Instance.nodeNodeNameSharedConfig + "', :pDeptKey, '0.0.0.0', 'A')";

                        myAdapter.InsertCommand = new OracleCommand(strCommand, connection);

                        OracleParameter pNodeKey = new OracleParameter("pNodeKey", OracleDbType.Int16);
                        pNodeKey.Value = nodeKey;
                        myAdapter.InsertCommand.Parameters.Add(pNodeKey);

                        OracleParameter pDeptKey = new OracleParameter("pDeptKey", OracleDbType.Int16);
                        pDeptKey.Value = deptKey;
                        myAdapter.InsertCommand.Parameters.Add(pDeptKey);
                        myAdapter.InsertCommand.ExecuteNonQuery();
                    }
                    // When an existing node was found, existingNodeKey is still the found key.
                    // Otherwise it now holds the key of the node just inserted.
                    int appKey = GetNextSequence("DT");
                    if (appKey == 0)
                        return false;

                    string sqlStatement1 = "INSERT INTO Application(ApplicationKey, NodeKey, AppTypeKey, ApplicationName, VersionNumber, SessionID, LastLoginDate, ApplicationStatus) ";
                    // Application type 14 and the fixed application name tie this row to the
                    // filter used by FindNonPreDefinedBRILEVIO.
                    sqlStatement1 += "VALUES(:pAppKey, :pNodeKey, 14, 'BRILEVIO-SHAREDNWS', null, null, null, 'A')";

                    myAdapter.InsertCommand = new OracleCommand(sqlStatement1, connection);

                    OracleParameter insertparmAppKey = new OracleParameter("pAppKey", OracleDbType.Int16);
                    insertparmAppKey.Value = appKey;
                    myAdapter.InsertCommand.Parameters.Add(insertparmAppKey);

                    OracleParameter insertParmNodeKey = new OracleParameter("pNodeKey", OracleDbType.Int16);
                    insertParmNodeKey.Value = existingNodeKey;
                    myAdapter.InsertCommand.Parameters.Add(insertParmNodeKey);
                    myAdapter.InsertCommand.ExecuteNonQuery();

                    string sqlStatement2 = "INSERT INTO AppCfg(ApplicationKey, ProductCfgKey, CfgValue) ";
                    // Config key 57 with value 'N' completes the match that
                    // FindNonPreDefinedBRILEVIO looks for.
                    sqlStatement2 += "VALUES(:pApplicationKey, 57, 'N')";

                    myAdapter.InsertCommand = new OracleCommand(sqlStatement2, connection);

                    OracleParameter insertParmApplicationKey = new OracleParameter("pApplicationKey", OracleDbType.Int16);
                    insertParmApplicationKey.Value = appKey;
                    myAdapter.InsertCommand.Parameters.Add(insertParmApplicationKey);

                    myAdapter.InsertCommand.ExecuteNonQuery();

                    // When an existing node was reused, no name was set in this method, so the
                    // computer name comes from whatever Facility already held, for example the
                    // value stored by FindNonPreDefinedBRILEVIO.
                    BRILEVIONode.Instance.ComputerName = Facility.Instance.nodeNodeNameSharedConfig;
                }
            }
            catch (Exception ex)
            {
                Logging.Fatal(ex);
                // Rethrowing lets callers tell a database failure (exception) apart from a missing
                // sequence or department (false).
                throw;
            }
            return true;
        }

        /// <summary>
        /// Returns the smallest DepartmentKey among departments with a NULL ProductFilter. The
        /// initial -1 is replaced on success; on any failure the exception is logged and rethrown,
        /// so -1 is never returned. With no qualifying rows, MIN yields NULL and the decimal cast
        /// throws.
        /// </summary>
        public int GetFirstDepartmentKey()
        {
            int firstDeptKey = -1;

            try
            {
                using (OracleConnection connection = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    OracleCommand myComm = new OracleCommand();
                    myComm.Connection = connection;
                    myComm.CommandText = string.Format("select MIN(DepartmentKey) from department where ProductFilter is null");
                    myComm.CommandType = System.Data.CommandType.Text;
                    decimal firstDepKeyResult = (decimal)myComm.ExecuteScalar();

                    // decimal.ToInt16 throws OverflowException for keys outside the Int16 range,
                    // and that exception is rethrown below.
                    firstDeptKey = decimal.ToInt16(firstDepKeyResult);
                }
            }
            catch (Exception ex)
            {
                Logging.Fatal(ex);
                throw;
            }

            return firstDeptKey;
        }

        // This method is called when a user logs in successfully
        public void SuccessfullLogin(User user)
        {
            try
            {
                using (OracleConnection connection = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    OracleCommand upd = new OracleCommand();
                    upd.Connection = connection;
                    // The .NET pattern dd-MMM-yyyy HH:mm:ss pairs with Oracle's dd-Mon-yyyy
                    // hh24:mi:ss. The month abbreviation comes from the current culture and must
                    // be one Oracle's session language accepts.
                    string dateStamp = DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss");
                    upd.CommandText = string.Format("update users set DISABLELOGINFLAG='0', LastLoginDate=to_date('" + dateStamp + "','dd-Mon-yyyy hh24:mi:ss') WHERE UserKey={0}", user.userKey);
                    upd.CommandType = System.Data.CommandType.Text;
                    upd.ExecuteNonQuery();

                    UpdateApplicationLastLogin();
                }
            }
            catch (Exception ex)
            {
                Logging.Error(ex, 800);
            }
        }

        // This function is called when a login fails
        public void FailedLogin(User user, int lastAttempt)
        {
            int numberTries = Facility.Instance.GetNumLoginTries;

            try
            {
                using (OracleConnection connection = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    OracleCommand upd = new OracleCommand();
                    upd.Connection = connection;

                    // numberTries - 2 is the last count that can still be incremented without
                    // reaching the limit.
                    if (lastAttempt <= numberTries - 2)
                    {
                        upd.CommandText = string.Format("update users set DISABLELOGINFLAG='{0}' where UserKey={1}",
                                                    lastAttempt + 1, user.userKey);
                    }
                    else
                    {
                        upd.CommandText = string.Format("update users set DISABLELOGINFLAG='Y', SELFDISABLEDATE=to_date('{0}','dd-Mon-yyyy hh24:mi:ss') where UserKey={1}",
                            DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss"), user.userKey);
                    }
                    upd.CommandType = System.Data.CommandType.Text;
                    upd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // A failed update is logged with code 847 and does not stop the error-log entry
                // below.
                Logging.Error(ex, 847);
            }


            string exceptionMessage = "Invalid login with userkey " + user.userKey.ToString();
            // Runs outside the try block, so the entry is attempted even when the update failed,
            // and any exception from InsertErrorlog is not caught here.
            InsertErrorlog(exceptionMessage, user);
        }

        // IsValidPrintableCharacters is called when a user attempts to change a password.  Only printable
        // ASCII characters are allowed in the password.
        public bool IsValidPrintableCharacters(SecureString input)
        {
            bool bMatches = false;
            // The class lists letters, digits, space and every ASCII punctuation mark, which
            // together cover the printable range from space to tilde. Tabs, other control
            // characters and non-ASCII letters fail the match. Because of the * quantifier, an
            // empty password matches.
            Regex validChars = new Regex(@"^[a-zA-Z0-9 !\""/#$%&'()*+,-./:;<=>?@[\\\]^_`{|}~]*$");
            // The SecureString is turned into a plain string for the match.
            bMatches = validChars.IsMatch(new System.Net.NetworkCredential(string.Empty, input).Password);
            if (!bMatches)
            {
                Logging.Info("Password change failed - not a supported character");
            }
            return bMatches;
        }

        // PasswordStrengthSatisfied is called when a user attempts to change a password.  If the configuration
        // settings require certain character types the function will validate the password complexity.
        public bool PasswordStrengthSatisfied(SecureString pw, 
                                                        bool adminUser, 
                                                        ref String failMsg)
        {
            bool bRequireLower = false;
            bool bRequireUpper = false;
            bool bRequireNumber = false;
            bool bRequireSpec = false;
            bool bHasLower = false;
            bool bHasUpper = false;
            bool bHasNumber = false;
            bool bHasSpec = false;

            // We don't reach PasswordStrengthSatisfied if the new password is invalid.
            if (Facility.Instance.GetNewPasswordVersion() == SystemNewPasswordVersion.Version8)
            {
                // Skip checking password complexity.
            }
            else
            {
                // Admin and ordinary users have separate sets of requirement flags, each stored as
                // "Y" in the multi-facility settings.
                if (adminUser)
                {
                    bRequireLower = (Facility.Instance.GetMultiFacility(false).RequireAdminPwLower == "Y");
                    bRequireUpper = (Facility.Instance.GetMultiFacility(false).RequireAdminPwUpper == "Y");
                    bRequireNumber = (Facility.Instance.GetMultiFacility(false).RequireAdminPwNumber == "Y");
                    bRequireSpec = (Facility.Instance.GetMultiFacility(false).RequireAdminPwSpecial == "Y");

                }
                else
                {
                    bRequireLower = (Facility.Instance.GetMultiFacility(false).RequireUserPwLower == "Y");
                    bRequireUpper = (Facility.Instance.GetMultiFacility(false).RequireUserPwUpper == "Y");
                    bRequireNumber = (Facility.Instance.GetMultiFacility(false).RequireUserPwNumber == "Y");
                    bRequireSpec = (Facility.Instance.GetMultiFacility(false).RequireUserPwSpecial == "Y");
                }

                //if none of the complexity flags are set, return true.  no complexity requirements
                bHasLower = !bRequireLower;
                // A category that is not required starts as already satisfied, so the final check
                // only waits on the required ones.
                bHasUpper = !bRequireUpper;
                bHasNumber = !bRequireNumber;
                bHasSpec = !bRequireSpec;
                if (bHasLower && bHasUpper && bHasNumber && bHasSpec)
                {
                    return true;
                }
            }
            bool pwInvalid = false;
            // ASCII encoding replaces each non-ASCII character with '?' (63), which falls in the
            // 58–64 special range below. Such characters therefore count as special and never set
            // pwInvalid. Only control bytes, 0–31 and 127, mark the password invalid.
            byte[] ba = System.Text.Encoding.ASCII.GetBytes(new System.Net.NetworkCredential(string.Empty, pw).Password);
            foreach (byte letter in ba)
            {
                // The byte ranges are ASCII codes: 97–122 lower case, 65–90 upper case, 48–57
                // digits, and the four gaps between and around them for printable punctuation and
                // space.
                if ((letter >= 97) && (letter <= 122))
                {
                    bHasLower = true;
                }
                // check for upper
                else if ((letter >= 65) && (letter <= 90))
                {
                    bHasUpper = true;
                }
                // check for digit
                else if ((letter >= 48) && (letter <= 57))
                {
                    bHasNumber = true;
                }

                else
                {
                    // check for special
                    if ((letter >= 32) && (letter <= 47)) { bHasSpec = true; }
                    else if ((letter >= 58) && (letter <= 64)) { bHasSpec = true; }
                    else if ((letter >= 91) && (letter <= 96)) { bHasSpec = true; }
                    else if ((letter >= 123) && (letter <= 126)) { bHasSpec = true; }
                    else { pwInvalid = true; }
                }
            }

            // Under version 8, the complexity flags are ignored and only a control character fails
            // the check.
            if (Facility.Instance.GetNewPasswordVersion() == SystemNewPasswordVersion.Version8)
            {
                if (pwInvalid)
                {
                    // A missing resource string falls back to an empty message rather than null.
                    failMsg = Properties.Resources.An_invalid_character_was_found_in_the_password_ ?? "";
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                if (bHasLower && bHasUpper && bHasNumber && bHasSpec)
                {
                    return true;
                }
            }
            
            // This point is reached only when at least one required category is missing, so at
            // least one requirement flag is set and f is never empty when trimmed below.
            failMsg = string.Empty;
            string f = string.Empty;
            int count = 0;

            if (bRequireLower)
            {
                count++;
                f += "lower case, ";
            }
            if (bRequireUpper)
            {
                count++;
                f += "upper case, ";
            }
            if (bRequireNumber)
            {
                count++;
                f += "number, ";
            }
            if (bRequireSpec)
            {
                count++;
                f += "special character, ";
            }
            // Drops the trailing ", ". With lower case and number required, "lower case, number, "
            // becomes "lower case, number", and the replacement below turns it into "lower case
            // and number". With three or four requirements, the commas stay.
            f = f.Substring(0, f.Length - 2);
            if (count == 2)
            {
                f = f.Replace(", ", " and ");
            }

            failMsg = "Please provide a stronger password including " + f + ".";
            return false;
        }


        // UserExists is called when a new user is added and checks to see if the genpad ID is already registered
        public bool UserExists(string cardId)
        {
            try
            {
                using (OracleConnection connection = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    OracleCommand selectCommand = new OracleCommand();
                    selectCommand.Connection = connection;

                    selectCommand.CommandText = "select count(*) from users where UPPER(USERCARDNUMBER) = :pCardId";
                    selectCommand.Parameters.Add(new OracleParameter("pCardId", cardId.ToUpper()));

                    selectCommand.CommandType = System.Data.CommandType.Text;
                    
                    // Oracle returns count(*) as a NUMBER, which arrives here as a decimal.
                    decimal result = (decimal)selectCommand.ExecuteScalar();

                    if (result == 0)
                        return false;
                    else return true;
                }
            }
            catch (Exception ex)
            {
                Logging.Error(ex, 1083);
            }

            return false;
        }

        // EditUserCardIDExists is called when a user is edited and checks to see if the genpad ID is already registered to another user
        public bool EditUserCardIDExists(string cardId, int userKey)
        {
            try{using (OracleConnection connection = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    connection.Open();
                    OracleCommand selectCommand = new OracleCommand();
                    selectCommand.Connection = connection;
                    selectCommand.CommandText = string.Format("select count(*) from users where UPPER(USERCARDNUMBER) = :pCardId AND USERKEY != '{0}'", userKey);
                    selectCommand.Parameters.Add(new OracleParameter("pCardId", cardId.ToUpper()));
                    selectCommand.CommandType = System.Data.CommandType.Text;
                    
                    decimal result = (decimal)selectCommand.ExecuteScalar();

                    if (result == 0)
                        return false;
                    else return true;
                }
            }
            catch (Exception ex)
            {
                Logging.Fatal(ex);
                throw;
            }
        }

        // This function is called when adding a new user to the system
        public int CreateTempUser(string cardId, string firstName, string lastName, string adUserName, DateTime expiration, int userProfileKey, User newUser, uint pinHashResetPw)
        {
            int userKey = 0;
            try
            {
                using (OracleConnection connection = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    // The key comes from the USER sequence and is not checked for 0 here.
                    userKey = GetNextSequence("USER");
                    
                    OracleCommand myComm = new OracleCommand();
                    myComm.Connection = connection;
                    // USERPROFILEKEY is written only for a positive profile key. Otherwise the
                    // column is left out of the insert.
                    if (userProfileKey > 0)
                        myComm.CommandText = string.Format("insert into users (USERFIRSTNAME, USERLASTNAME, USERCARDNUMBER, USERPIN, DISABLELOGINFLAG, USERSTATUS, ADUSERNAME, CREATEDBYUSERKEY, USERKEY, USERPROFILEKEY) values (:pFirstName, :pLastName, :pCardId, {0}, '0', 'A', :pAdUserName, {1}, {2}, {3})",
                                                        pinHashResetPw, newUser.UserKey, userKey, userProfileKey);
                    else
                        myComm.CommandText = string.Format("insert into users (USERFIRSTNAME, USERLASTNAME, USERCARDNUMBER, USERPIN, DISABLELOGINFLAG, USERSTATUS, ADUSERNAME, CREATEDBYUSERKEY, USERKEY) values (:pFirstName, :pLastName, :pCardId, {0}, '0', 'A', :pAdUserName, {1}, {2})",
                                                        pinHashResetPw, newUser.UserKey, userKey);

                    myComm.Parameters.Add(new OracleParameter("pFirstName", firstName));
                    myComm.Parameters.Add(new OracleParameter("pLastName", lastName));
                    myComm.Parameters.Add(new OracleParameter("pCardId", cardId));
                    myComm.Parameters.Add(new OracleParameter("pAdUserName", adUserName));

                    OracleParameter userKeyParm = new OracleParameter("newUserKey", OracleDbType.Int32);

                    myComm.Parameters.Add(userKeyParm);
                    // Binding by name lets the parameters be matched to the :p placeholders
                    // regardless of the order they were added.
                    myComm.BindByName = true;
                    myComm.CommandType = System.Data.CommandType.Text;
                    myComm.ExecuteNonQuery();

                    if (userProfileKey > 0)
                    {
                        myComm = new OracleCommand();
                        myComm.Connection = connection;
                        // Copies every access key of the profile into useraccess for the new user,
                        // skipping keys the user already holds, so repeated grants do not create
                        // duplicates. The statement has a 10-second timeout.
                        myComm.CommandText = string.Format("insert into useraccess (userkey, accesskey) " +
                                        "select {0}, accesskey from profileaccess acccess " +
                                        "where userprofilekey = {1} and accesskey not in " +
                                        "(select accesskey from useraccess where userkey = {0}) ",
                                        userKey, userProfileKey);
                        myComm.CommandType = System.Data.CommandType.Text;
                        myComm.CommandTimeout = 10;
                        myComm.ExecuteNonQuery();
                    }
                    else
                    {
                        myComm = new OracleCommand();
                        myComm.Connection = connection;
                        // Without a profile, the user receives the single access key 3.
                        myComm.CommandText = string.Format("insert into useraccess (accesskey, userkey) values (3, '{0}')", userKey);

                        myComm.CommandType = System.Data.CommandType.Text;
                        myComm.ExecuteNonQuery();
                    }

                    myComm = new OracleCommand();
                    myComm.Connection = connection;
                    // An expiration in the future is stored for the current department. A past or
                    // current value stores NULL, meaning no expiration.
                    if (expiration > DateTime.Now)
                        myComm.CommandText = string.Format("insert into userdept (userkey, departmentkey, expirationdate) values ({0}, {1}, to_date('{2}','dd-Mon-yyyy hh24:mi:ss'))", userKey, Facility.Instance.GetCurrentDepartment(false).Key, expiration.ToString("dd-MMM-yyyy HH:mm:ss"));
                    else
                        myComm.CommandText = string.Format("insert into userdept (userkey, departmentkey, expirationdate) values ({0}, {1}, null)", userKey, Facility.Instance.GetCurrentDepartment(false).Key);

                    myComm.CommandType = System.Data.CommandType.Text;
                    myComm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logging.Error(ex, 1207);
                return 0;
            }
            return userKey;
        }

        /// <summary>
        /// Clears the expiration only for the current department's userdept row. Returns false when
        /// the authority lacks EDIT_PROFILE or the update throws. An update that matches no row
        /// still returns true.
        /// </summary>
        public bool RemoveExpirationOtherUser(int userToChange, User authority)
        {
            if (!authority.HasAccess(RolesType.AccessOption.EDIT_PROFILE)){ 
                return false;
            }

            try
            {
                using (OracleConnection connection = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                                {
                    connection.Open();

                    OracleCommand myComm = new OracleCommand();
                    myComm.Connection = connection;
                    myComm.CommandText = string.Format("update userdept set EXPIRATIONDATE=null where UserKey={0} and DepartmentKey={1}",
                                                userToChange, Facility.Instance.GetCurrentDepartment(false).Key);
                    myComm.CommandType = System.Data.CommandType.Text;
                    myComm.ExecuteNonQuery();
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
        /// Sets the expiration for the current department's row using the same date formats as the
        /// login stamps. The access check and result rules match RemoveExpirationOtherUser.
        /// </summary>
        public bool ChangeExpirationOtherUser(int userToChange, User authority, DateTime expiration)
        {
            if (!authority.HasAccess(RolesType.AccessOption.EDIT_PROFILE)){ 
                return false;
            }

            try
            {
                using (OracleConnection connection = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                                {
                    connection.Open();

                    OracleCommand myComm = new OracleCommand();
                    myComm.Connection = connection;
                    myComm.CommandText = string.Format("update userdept set EXPIRATIONDATE=to_date('{0}','dd-Mon-yyyy hh24:mi:ss') where UserKey={1} and DepartmentKey={2}",
                                                expiration.ToString("dd-MMM-yyyy HH:mm:ss"), userToChange, Facility.Instance.GetCurrentDepartment(false).Key);
                    myComm.CommandType = System.Data.CommandType.Text;
                    myComm.ExecuteNonQuery();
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
        /// Sets the same 'Y' value that FailedLogin uses for a lockout, so the user cannot log in
        /// until the flag is reset. Requires EDIT_PROFILE; returns false on a denied check or any
        /// error.
        /// </summary>
        public bool DisableOtherUser(int userToChange, User authority)
        {
            if (!authority.HasAccess(RolesType.AccessOption.EDIT_PROFILE)){
                return false;
            }

            try
            {
                using (OracleConnection connection = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                                {
                    connection.Open();

                    OracleCommand myComm = new OracleCommand();
                    myComm.Connection = connection;
                    myComm.CommandText = string.Format("update users set DISABLELOGINFLAG='Y' where UserKey={0}", userToChange);
                    myComm.CommandType = System.Data.CommandType.Text;
                    myComm.ExecuteNonQuery();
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
        /// Writing '0' both unlocks the account and resets the failure count that FailedLogin
        /// increments.
        /// </summary>
        public bool EnableOtherUser(int userToChange, User authority)
        {
            try
            {
                using (OracleConnection connection = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                                {
                    connection.Open();

                    OracleCommand myComm = new OracleCommand();
                    myComm.Connection = connection;
                    myComm.CommandText = string.Format("update users set DISABLELOGINFLAG='0' where UserKey={0}", userToChange);
                    myComm.CommandType = System.Data.CommandType.Text;
                    myComm.ExecuteNonQuery();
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
        /// Resets the user's PIN to the fixed value 37600, clears LoginExpiredDate, stamps
        /// LastPinChangeDate and forces a PIN change. Returns false if the update throws.
        /// </summary>
        public bool ResetOtherUser(int userToChange, int legacyUserPin)
        {
            try
            {
                using (OracleConnection connection = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                                {
                    connection.Open();

                    string sqlCommand = string.Empty;

                    // The old PIN is kept in PreviousPin only when it is positive and not already
                    // the reset value. For example, a legacyUserPin of 0 or 37600 takes the other
                    // branch and leaves PreviousPin unchanged.
                    if (legacyUserPin != 37600 && legacyUserPin > 0)
                    {
                        sqlCommand = string.Format("update users set UserPin=37600, LoginExpiredDate=Null, LastPinChangeDate=to_date('{0}','dd-Mon-yyyy hh24:mi:ss'), ForcePinChange='Y', PreviousPin={1} where UserKey={2}",
                                                DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss"), legacyUserPin, userToChange);
                    }
                    else
                    {
                        sqlCommand = string.Format("update users set UserPin=37600, LoginExpiredDate=Null, LastPinChangeDate=to_date('{0}','dd-Mon-yyyy hh24:mi:ss'), ForcePinChange='Y' where UserKey={1}",
                                                DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss"), userToChange);
                    }

                    OracleCommand myComm = new OracleCommand();
                    myComm.Connection = connection;
                    myComm.CommandText = sqlCommand;
                    myComm.CommandType = System.Data.CommandType.Text;
                    myComm.ExecuteNonQuery();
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
        /// Marks every active uservalidation row of the user as 'I', leaving no active entry for
        /// that user. Returns false, after logging with code 1419, if the update throws. Matching
        /// zero rows still counts as success.
        /// </summary>
        public bool UpdateOldUserPassword(UserValidation userValidation)
        {
            try
            {
                string strSetValue = "update uservalidation set status = 'I' where UserKey = " + userValidation.userKey.ToString() + " and status = 'A'";

                using (OracleConnection connection = new OracleConnection(new System.Net.NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
                {
                    connection.Open();

                    OracleCommand myComm = new OracleCommand();
                    myComm.Connection = connection;
                    myComm.CommandText = strSetValue;
                    myComm.CommandType = System.Data.CommandType.Text;
                    myComm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logging.Error(ex,1419);
                return false;
            }

            return true;
        }

    }
}
