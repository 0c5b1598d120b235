/*
 * Reads and writes the database tables behind display-terminal cabinets, their supply stock, a
 * user's patient list and pharmacy check codes. Each public method opens its own Oracle
 * connection, runs one SQL statement, maps each row to model objects and returns a list or key.
 * The terminal lookups call the supply lookups once per returned terminal, so the supply methods
 * run while the outer reader is still open, on a separate connection. The current department,
 * taken from Facility.Instance, scopes the terminal queries. Every method catches any exception,
 * logs it through Logging.Fatal and returns whatever it had gathered so far instead of throwing.
 */
namespace BRILEVIO.Data.DataLayer
{
    using BRILEVIO.Data.Collections;
    using BRILEVIO.Data.Model;
    using System;
    using System.Data;
    using System.Net;
    using Oracle.ManagedDataAccess.Client;

    internal partial class MedServerData
    {
        /// <summary>
        /// Returns the active terminals of the current department that also have a dtcfg row whose
        /// productcfgkey equals the fixed value in the query. The application type is the fixed
        /// value 10 in the query. Each terminal comes back with its node details and its supply
        /// list attached.
        /// </summary>
        public ApplicationList GetMedOrderDTs(int visitKey)
        {
            ApplicationList list = new ApplicationList();
            // The department key found here is used both as a filter in the SQL and as the
            // DepartmentKey of every Node built below.
            Department currentDepartment = Facility.Instance.GetCurrentDepartment(false);
            int key = currentDepartment.Key;
            try
            {
                // The connection string is read back through NetworkCredential's Password
                // property. The using block closes the connection even when the catch below
                // handles an error.
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();
                    // The department key and the two fixed filter values are joined into the SQL
                    // text. The join to dtcfg drops any application that has no dtcfg row.
                    OracleCommand command = new OracleCommand
                    {
                        Connection = connection,
                        CommandText = string.Concat(new object[] { "SELECT a.applicationkey, a.apptypekey, a.applicationname, a.versionnumber, a.lastlogindate, a.applicationstatus, n.nodekey, n.nodename, n.ipaddress FROM node n, application a, dtcfg WHERE n.departmentkey = ", key, " and n.nodekey = a.nodekey and a.apptypekey = 10 and a.applicationstatus = 'A' and a.applicationkey = dtcfg.dtkey and dtcfg.productcfgkey = ", 2 }),
                        CommandType = CommandType.Text
                    };
                    // Each row becomes one ApplicationInfo plus a Node holding the same node
                    // fields. A column that is DB null leaves that property at its default value.
                    OracleDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        ApplicationInfo item = new ApplicationInfo();
                        Node node = new Node();
                        // Columns are looked up by name, so their order in the SELECT list does
                        // not matter here. Keys are read with GetInt16, so the values must fit a
                        // 16-bit integer. Otherwise the read throws and the catch returns the rows
                        // mapped up to that point.
                        int ordinal = reader.GetOrdinal("applicationkey");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.ApplicationKey = reader.GetInt16(ordinal);
                        }
                        ordinal = reader.GetOrdinal("apptypekey");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.AppTypeKey = reader.GetInt16(ordinal);
                        }
                        ordinal = reader.GetOrdinal("applicationname");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.ApplicationName = reader.GetString(ordinal);
                        }
                        ordinal = reader.GetOrdinal("versionnumber");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.VersionNumber = reader.GetString(ordinal);
                        }
                        ordinal = reader.GetOrdinal("lastlogindate");
                        if (!reader.IsDBNull(ordinal))
                        {
                            // The OracleDate is converted explicitly to DateTime and then wrapped,
                            // so LastLoginDate stays null when the column is null.
                            item.LastLoginDate = new DateTime?((DateTime)reader.GetOracleDate(ordinal));
                        }
                        ordinal = reader.GetOrdinal("applicationstatus");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.ApplicationStatus = reader.GetString(ordinal);
                        }
                        ordinal = reader.GetOrdinal("nodekey");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.NodeKey = reader.GetInt16(ordinal);
                            // The node fields are copied onto the separate Node object, which is
                            // attached as AppNode further down.
                            node.NodeKey = item.NodeKey;
                        }
                        ordinal = reader.GetOrdinal("nodename");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.NodeName = reader.GetString(ordinal);
                            node.NodeName = item.NodeName;
                        }
                        ordinal = reader.GetOrdinal("ipaddress");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.IPAddress = reader.GetString(ordinal);
                            node.IPAddress = item.IPAddress;
                        }
                        // The department key comes from the method's lookup, not from the row,
                        // because the query filters on it but does not select it.
                        node.DepartmentKey = key;
                        // This starts one extra query per terminal row. A positive visitKey limits
                        // the supplies to those on that visit's medication orders. Zero or a
                        // negative value returns all supplies stocked at the terminal.
                        item.SupplyList = (visitKey > 0) ? this.GetMedOrderSuppliesAtDT(item.ApplicationKey, visitKey) : this.GetSuppliesAtDT(item.ApplicationKey);
                        item.AppNode = node;
                        list.Add(item);
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors are logged, not thrown, so callers cannot tell a failure apart from a
                // department that has no matching terminals.
                BRILEVIO.Log.Logging.Fatal(exception);
            }
            // If a row throws partway through, the list holds only the terminals completed before
            // the error.
            return list;
        }

        /// <summary>
        /// Returns the same shape of data as GetMedOrderDTs for every active display terminal in
        /// the current department that has a dtcfg row. Unlike GetMedOrderDTs, it does not filter
        /// on productcfgkey.
        /// </summary>
        public ApplicationList GetDepartmentDTs(int visitKey)
        {
            ApplicationList list = new ApplicationList();
            Department currentDepartment = Facility.Instance.GetCurrentDepartment(false);
            int key = currentDepartment.Key;
            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();
                    // The type filter is the integer value of AppType.DisplayTerminal. The join to
                    // dtcfg still limits the results to terminals that have a configuration row.
                    OracleCommand command = new OracleCommand
                    {
                        Connection = connection,
						CommandText = "SELECT a.applicationkey, a.apptypekey, a.applicationname, a.versionnumber, a.lastlogindate, a.applicationstatus, n.nodekey, n.nodename, n.ipaddress FROM node n, application a, dtcfg WHERE n.departmentkey = " + key + " and n.nodekey = a.nodekey and a.apptypekey = " + (int)AppType.DisplayTerminal + " and a.applicationstatus = 'A' and a.applicationkey = dtcfg.dtkey ",
						CommandType = CommandType.Text
                    };
                    OracleDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        ApplicationInfo item = new ApplicationInfo();
                        Node node = new Node();
                        int ordinal = reader.GetOrdinal("applicationkey");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.ApplicationKey = reader.GetInt16(ordinal);
                        }
                        ordinal = reader.GetOrdinal("apptypekey");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.AppTypeKey = reader.GetInt16(ordinal);
                        }
                        ordinal = reader.GetOrdinal("applicationname");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.ApplicationName = reader.GetString(ordinal);
                        }
                        ordinal = reader.GetOrdinal("versionnumber");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.VersionNumber = reader.GetString(ordinal);
                        }
                        ordinal = reader.GetOrdinal("lastlogindate");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.LastLoginDate = new DateTime?((DateTime)reader.GetOracleDate(ordinal));
                        }
                        ordinal = reader.GetOrdinal("applicationstatus");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.ApplicationStatus = reader.GetString(ordinal);
                        }
                        ordinal = reader.GetOrdinal("nodekey");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.NodeKey = reader.GetInt16(ordinal);
                            node.NodeKey = item.NodeKey;
                        }
                        ordinal = reader.GetOrdinal("nodename");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.NodeName = reader.GetString(ordinal);
                            node.NodeName = item.NodeName;
                        }
                        ordinal = reader.GetOrdinal("ipaddress");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.IPAddress = reader.GetString(ordinal);
                            node.IPAddress = item.IPAddress;
                        }
                        node.DepartmentKey = key;
                        // The supply list follows the same visitKey rule as GetMedOrderDTs: a
                        // positive key gives the visit-filtered supplies, any other value gives
                        // the full stock.
                        item.SupplyList = (visitKey > 0) ? this.GetMedOrderSuppliesAtDT(item.ApplicationKey, visitKey) : this.GetSuppliesAtDT(item.ApplicationKey);
                        item.AppNode = node;
                        list.Add(item);
                    }
                }
            }
            catch (Exception exception)
            {
                BRILEVIO.Log.Logging.Fatal(exception);
            }
            return list;
        }

        /// <summary>
        /// Returns one Supply per supply item stocked at the given terminal. QuantityAtDT is the
        /// sum of spquantity over all supplypo rows in every position group of that terminal that
        /// holds the item. For example, two positions holding 4 and 6 of the same supply give a
        /// single Supply with a quantity of 10.
        /// </summary>
        public SupplyList GetSuppliesAtDT(int applicationKey)
        {
            SupplyList list = new SupplyList();
            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();
                    // The applicationKey is put into the SQL as the posgrp.dtkey filter. Grouping
                    // by the supply's descriptive columns as well as its key is what yields one
                    // row per supply.
                    OracleCommand command = new OracleCommand
                    {
                        Connection = connection,
                        CommandText = "SELECT pg.supplykey, sum(sp.spquantity) as totalquantity, s.supplytradename, s.supplygenericname,s.supplysize, s.supplystrength, s.supplysizeunits, s.supplyform FROM supplypo sp, posgrp pg, supply s WHERE pg.dtkey = " + applicationKey + " and pg.positiongroupkey = sp.positiongroupkey and pg.supplykey = s.supplykey group by pg.supplykey, s.supplytradename, s.supplygenericname,s.supplysize, s.supplystrength, s.supplysizeunits, s.supplyform",
                        CommandType = CommandType.Text
                    };
                    OracleDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        Supply item = new Supply();
                        int ordinal = reader.GetOrdinal("supplykey");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.SupplyKey = reader.GetInt16(ordinal);
                        }
                        ordinal = reader.GetOrdinal("totalquantity");
                        if (!reader.IsDBNull(ordinal))
                        {
                            // The SUM comes back as an Oracle NUMBER, so it is read as a decimal,
                            // not as an integer.
                            item.QuantityAtDT = reader.GetDecimal(ordinal);
                        }
                        ordinal = reader.GetOrdinal("supplytradename");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.TradeName = reader.GetString(ordinal);
                        }
                        ordinal = reader.GetOrdinal("supplygenericname");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.GenericName = reader.GetString(ordinal);
                        }
                        ordinal = reader.GetOrdinal("supplystrength");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.Strength = reader.GetString(ordinal);
                        }
                        ordinal = reader.GetOrdinal("supplysize");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.Size = reader.GetString(ordinal);
                        }
                        ordinal = reader.GetOrdinal("supplysizeunits");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.SizeUnits = reader.GetString(ordinal);
                        }
                        ordinal = reader.GetOrdinal("supplyform");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.Form = reader.GetString(ordinal);
                        }
                        // A terminal with no stocked supplies gives an empty list, not null.
                        list.Add(item);
                    }
                }
            }
            catch (Exception exception)
            {
                BRILEVIO.Log.Logging.Fatal(exception);
            }
            return list;
        }

        /// <summary>
        /// Like GetSuppliesAtDT, but it keeps only supplies that appear on the given visit's
        /// medication orders. The result still carries the terminal's stocked quantity for each of
        /// those supplies, not the ordered amount.
        /// </summary>
        public SupplyList GetMedOrderSuppliesAtDT(int applicationKey, int visitKey)
        {
            SupplyList list = new SupplyList();
            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();
                    OracleCommand command = new OracleCommand();
                    command.Connection = connection;
                    // The inner select totals each supply's stock at the terminal. Joining that
                    // total to medordersupply repeats it once for every matching order-supply row
                    // of the visit. Dividing the sum by the count undoes this. For example, 12
                    // units stocked and 3 matching order rows give a sum of 36, a count of 3, and
                    // so 12.
                    command.CommandText = "SELECT sp2.supplykey, sum(sp2.supplysumbydt)/count(mos.supplykey) as totalquantity, s.supplytradename, s.supplygenericname,s.supplysize, s.supplystrength, s.supplysizeunits, s.supplyform FROM medorder mo, medordersupply mos, supply s, (select sum(sp.spquantity) as supplysumbydt, pg.supplykey as supplykey from supplypo sp, posgrp pg where pg.dtkey = " + applicationKey + " and pg.positiongroupkey = sp.positiongroupkey group by pg.supplykey) sp2 WHERE mo.visitkey = " + visitKey + " and mo.medicationorderkey = mos.medicationorderkey and mos.supplykey = sp2.supplykey and sp2.supplykey = s.supplykey group by sp2.supplykey, s.supplytradename, s.supplygenericname, s.supplysize, s.supplystrength, s.supplysizeunits, s.supplyform";
                    command.CommandType = CommandType.Text;
                    OracleDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        Supply item = new Supply();
                        int ordinal = reader.GetOrdinal("supplykey");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.SupplyKey = reader.GetInt16(ordinal);
                        }
                        ordinal = reader.GetOrdinal("totalquantity");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.QuantityAtDT = reader.GetDecimal(ordinal);
                        }
                        ordinal = reader.GetOrdinal("supplytradename");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.TradeName = reader.GetString(ordinal);
                        }
                        ordinal = reader.GetOrdinal("supplygenericname");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.GenericName = reader.GetString(ordinal);
                        }
                        ordinal = reader.GetOrdinal("supplystrength");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.Strength = reader.GetString(ordinal);
                        }
                        ordinal = reader.GetOrdinal("supplysize");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.Size = reader.GetString(ordinal);
                        }
                        ordinal = reader.GetOrdinal("supplysizeunits");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.SizeUnits = reader.GetString(ordinal);
                        }
                        ordinal = reader.GetOrdinal("supplyform");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.Form = reader.GetString(ordinal);
                        }
                        list.Add(item);
                    }
                }
            }
            catch (Exception exception)
            {
                BRILEVIO.Log.Logging.Fatal(exception);
            }
            return list;
        }

        /// <summary>
        /// Lists every terminal in the current department that stocks the given supply, with the
        /// total quantity of that supply at each terminal. The list is sorted by node name. Only
        /// the node key, application key, node name and quantity are filled in; AppNode and
        /// SupplyList stay unset.
        /// </summary>
        public ApplicationList DTsWithSupply(int supplyKey)
        {
            ApplicationList list = new ApplicationList();
            Department currentDepartment = Facility.Instance.GetCurrentDepartment(false);
            int key = currentDepartment.Key;
            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();
                    OracleCommand command = new OracleCommand();
                    command.Connection = connection;
                    // The query joins through posgrp and supplypo without an application type or
                    // status filter, so any application in the department with position groups for
                    // the supply is included.
                    command.CommandText = "SELECT a.applicationkey, n.nodename, n.nodekey, sum(sp.spquantity) as totalquantity  FROM node n, application a, posgrp pg, supplypo sp WHERE n.departmentkey = " + key + " and n.nodekey = a.nodekey and a.applicationkey = pg.dtkey and pg.positiongroupkey = sp.positiongroupkey and pg.supplykey = " + supplyKey + " group by a.applicationkey, n.nodekey, n.nodename order by n.nodename";
                    command.CommandType = CommandType.Text;
                    OracleDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        ApplicationInfo item = new ApplicationInfo();
                        int ordinal = reader.GetOrdinal("nodekey");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.NodeKey = reader.GetInt16(ordinal);
                        }
                        ordinal = reader.GetOrdinal("applicationkey");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.ApplicationKey = reader.GetInt16(ordinal);
                        }
                        ordinal = reader.GetOrdinal("nodename");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.NodeName = reader.GetString(ordinal);
                        }
                        ordinal = reader.GetOrdinal("totalquantity");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.QuantityOfSupply = reader.GetDecimal(ordinal);
                        }
                        // The supply key is not among the selected columns, so it is copied from
                        // the argument to show which supply QuantityOfSupply refers to.
                        item.SupplyKeyOfSupply = supplyKey;
                        list.Add(item);
                    }
                }
            }
            catch (Exception exception)
            {
                BRILEVIO.Log.Logging.Fatal(exception);
            }
            return list;
        }

        /// <summary>
        /// For one visit, returns each terminal in the current department with a list of the
        /// visit's ordered supplies it stocks and its quantity of each. The query returns one flat
        /// row per terminal and supply, ordered by applicationkey. The loop folds consecutive rows
        /// with the same key into a single ApplicationInfo.
        /// </summary>
        public ApplicationList DTsWithSupplyByVisit(int visitKey)
        {
            ApplicationList objectList = new ApplicationList();
            Department currentDepartment = Facility.Instance.GetCurrentDepartment(false);
            int key = currentDepartment.Key;
            // A previous key of 0 means no group has been started yet. This relies on real
            // application keys being positive.
            int previousApplicationKey = 0;
            int applicationKey = 0;
            // These hold the group being built. They are swapped for new objects each time the
            // application key changes.
            ApplicationInfo info = new ApplicationInfo();
            SupplyList supplyList = new SupplyList();
            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();
                    OracleCommand command = new OracleCommand();
                    command.Connection = connection;
                    // This uses the same sum-divided-by-count step as GetMedOrderSuppliesAtDT to
                    // undo the repetition caused by the join to medordersupply. The ORDER BY on
                    // applicationkey is required, because the grouping loop below only looks at
                    // adjacent rows.
                    command.CommandText = "SELECT sp2.applicationkey, sp2.nodename, sp2.supplykey, sum(sp2.supplysumbydt)/count(mos.supplykey) as totalquantity FROM medorder mo, medordersupply mos, (select a.applicationkey as applicationkey, n.nodename as nodename, sum(sp.spquantity) as supplysumbydt, pg.supplykey as supplykey from supplypo sp, posgrp pg, application a, node n where n.departmentkey = " + key + " and n.nodekey = a.nodekey and a.applicationkey = pg.dtkey and pg.positiongroupkey = sp.positiongroupkey group by a.applicationkey, n.nodename, pg.supplykey) sp2 WHERE mo.visitkey = " + visitKey + " and mo.medicationorderkey = mos.medicationorderkey and mos.supplykey = sp2.supplykey group by sp2.applicationkey, sp2.nodename, sp2.supplykey order by sp2.applicationkey";
                    command.CommandType = CommandType.Text;
                    OracleDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        int ordinal = reader.GetOrdinal("applicationkey");
                        if (!reader.IsDBNull(ordinal))
                        {
                            applicationKey = reader.GetInt16(ordinal);
                        }
                        // A change of key closes the current group. For example, rows for keys 5,
                        // 5 and 7 produce one entry for key 5 with two supplies, and the entry for
                        // 7 is added after the loop.
                        if (applicationKey != previousApplicationKey)
                        {
                            // On the first row, previousApplicationKey is still 0, so the blank
                            // initial ApplicationInfo is thrown away instead of being added.
                            if (previousApplicationKey > 0)
                            {
                                info.SupplyList = supplyList;
                                objectList.Add(info);
                            }
                            // The node name is read only on the first row of each group. It is the
                            // same on every row for a given application, because nodename is part
                            // of the grouping.
                            info = new ApplicationInfo();
                            supplyList = new SupplyList();
                            info.ApplicationKey = applicationKey;
                            ordinal = reader.GetOrdinal("nodename");
                            if (!reader.IsDBNull(ordinal))
                            {
                                info.NodeName = reader.GetString(ordinal);
                            }
                        }
                        // Every row, whether it starts a group or not, adds one supply to the
                        // current group's list.
                        Supply item = new Supply();
                        ordinal = reader.GetOrdinal("supplykey");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.SupplyKey = reader.GetInt16(ordinal);
                        }
                        ordinal = reader.GetOrdinal("totalquantity");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.QuantityAtDT = reader.GetDecimal(ordinal);
                        }
                        supplyList.Add(item);
                        // The key is remembered only after the row's supply has been added, so the
                        // next row compares against the group that now holds it.
                        previousApplicationKey = applicationKey;
                    }
                    // The last group is never closed inside the loop, so it is attached and added
                    // here, after the reader has run out of rows.
                    info.SupplyList = supplyList;
                    objectList.Add(info);
                }
            }
            catch (Exception exception)
            {
                BRILEVIO.Log.Logging.Fatal(exception);
            }
            return objectList;
        }

        /// <summary>
        /// Returns the user's patient entries for a department that were added within the last
        /// hoursInPast hours. The cutoff is worked out in the database: sysdate minus
        /// hoursInPast/24 days, so 12 gives 0.5 of a day. Entries older than that are left in the
        /// table but are not returned.
        /// </summary>
        public MyPatientList GetMyPatients(int userKey, int deptKey, int hoursInPast)
        {
            MyPatientList list = new MyPatientList();
            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();
                    // The three integer arguments are formatted straight into the SQL. Only
                    // patientkey and addeddate are read from the rows that come back.
                    OracleCommand command = new OracleCommand
                    {
                        Connection = connection,
                        CommandText = string.Format("select * from UserPatient where userkey = {0} and departmentkey = {1} and ADDEDDATE >  (sysdate - ({2}/24)) ", userKey, deptKey, hoursInPast),
                        CommandType = CommandType.Text
                    };
                    OracleDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        UserPatient item = new UserPatient();
                        int ordinal = reader.GetOrdinal("patientkey");
                        if (!reader.IsDBNull(ordinal))
                        {
                            item.PatientKey = reader.GetInt32(ordinal);
                        }
                        ordinal = reader.GetOrdinal("addeddate");
                        if (!reader.IsDBNull(ordinal))
                        {
                            // AddedDate is set by AddMyPatient from the database's localtimestamp,
                            // so it uses the database clock, not the client's.
                            item.AddedDate = (DateTime)reader.GetOracleDate(ordinal);
                        }
                        // The user and department keys are copied from the arguments because the
                        // WHERE clause already pins them for every row.
                        item.UserKey = userKey;
                        item.DepartmentKey = deptKey;
                        list.Add(item);
                    }
                }
            }
            catch (Exception exception)
            {
                BRILEVIO.Log.Logging.Fatal(exception);
            }
            return list;
        }

        /// <summary>
        /// Deletes every UserPatient row for this user and department, whatever its age. A failure
        /// is only logged.
        /// </summary>
        public void CleartMyPatients(int userKey, int deptKey)
        {
            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();
                    OracleCommand command = new OracleCommand
                    {
                        Connection = connection,
                        CommandText = string.Format("delete UserPatient where userkey = {0} and departmentkey = {1} ", userKey, deptKey),
                        CommandType = CommandType.Text
                    };
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception exception)
            {
                BRILEVIO.Log.Logging.Fatal(exception);
            }
        }

        /// <summary>
        /// Adds one patient to the user's list for a department, stamped with the database's
        /// localtimestamp. Nothing here checks for an existing row, so adding the same patient
        /// again is left to the table's own constraints.
        /// </summary>
        public void AddMyPatient(int userKey, int deptKey, int patientKey)
        {
            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();
                    // The timestamp written here is the value GetMyPatients compares with sysdate
                    // to apply its hours window.
                    OracleCommand command = new OracleCommand
                    {
                        Connection = connection,
                        CommandText = string.Format("insert into userpatient (userkey, departmentkey, patientkey, addeddate) values ({0}, {1}, {2}, localtimestamp) ", userKey, deptKey, patientKey),
                        CommandType = CommandType.Text
                    };
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception exception)
            {
                BRILEVIO.Log.Logging.Fatal(exception);
            }
        }

        /// <summary>
        /// Runs the same delete as CleartMyPatients: all of this user's patient rows for the
        /// department are removed.
        /// </summary>
        public void ClearMyPatient(int userKey, int deptKey)
        {
            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();
                    OracleCommand command = new OracleCommand
                    {
                        Connection = connection,
                        CommandText = string.Format("delete userpatient where userkey = {0} and departmentkey = {1}", userKey, deptKey),
                        CommandType = CommandType.Text
                    };
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception exception)
            {
                BRILEVIO.Log.Logging.Fatal(exception);
            }
        }

        /// <summary>
        /// Looks for an active pharmacy check code that matches the code, patient, supply and
        /// department and has not yet expired. It returns that check's key and its approving
        /// pharmacist, or -1 with an empty pharmacist when nothing valid is found. The expired flag
        /// reports whether any matching row that was skipped had expired. It can be true even when
        /// a key is returned, if an expired row was read before the valid one.
        /// </summary>
        public int FindUnusedPharmacyCode(string pharmacyCode, int patientKey, int supplyKey, int deptKey, ref bool expired, out string approvingPharmacist)
        {
            // -1 is the "no valid code" result. It is also what the caller gets when the query
            // fails and the catch logs the error.
            int pharmacyCheckKey = -1;
            bool foundExpired = false;
            bool isValid = false;
            // Both outputs are reset before the query so that every path, including the catch,
            // leaves them set.
            expired = false;
            approvingPharmacist = string.Empty;
            try
            {
                using (OracleConnection connection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
                {
                    connection.Open();
                    OracleCommand command = new OracleCommand();
                    command.Connection = connection;
                    // The status filter is the integer value of PharmacyCheckStatus.Active. The
                    // (+) is Oracle's outer-join syntax, so a supply with no customer-defined
                    // class still yields a row.
                    command.CommandText = "SELECT pc.pharmacycheckkey, pc.approvingpharmacist, pc.code, pc.creationdate, pc.expirationdate, pc.statuskey, pc.patientkey, pc.userkey, pc.supplykey, s.supplytradename, s.supplygenericname, s.itemcode, s.supplyform, s.supplysize, s.supplysizeunits, s.supplystrength, s.ndccode, s.customerdefinedclasskey, s.deaclass, c.description FROM pharmacycheck pc, supply s, customerdefinedclass c WHERE (pc.code = :pharmacyCode) and (pc.statuskey = " + (int)PharmacyCheckStatus.Active + ") and (pc.departmentkey = " + deptKey + ") and (pc.patientkey = " + patientKey + ") and (pc.supplykey = " + supplyKey + ") and (pc.supplykey = s.supplykey) and (s.customerdefinedclasskey = c.customerdefinedclasskey (+)) ";
                    // The code text goes in as a bind parameter. A null code is sent as DBNull,
                    // and the equality test then matches no rows.
                    command.Parameters.Add(new OracleParameter("pharmacyCode", (object)pharmacyCode ?? DBNull.Value));
                    command.CommandType = CommandType.Text;
                    OracleDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        // Only an expiration date later than DateTime.Now on this machine counts
                        // as valid. A null expiration date is treated the same as an expired one.
                        int ordinal = reader.GetOrdinal("expirationdate");
                        if (!reader.IsDBNull(ordinal))
                        {
                            DateTime time = (DateTime)reader.GetOracleDate(ordinal);
                            if (time > DateTime.Now)
                            {
                                isValid = true;
                            }
                        }
                        // An invalid row marks foundExpired and moves on, so a later row with a
                        // future expiration date can still be accepted.
                        if (!isValid)
                        {
                            foundExpired = true;
                            continue;
                        }
                        ordinal = reader.GetOrdinal("pharmacycheckkey");
                        if (!reader.IsDBNull(ordinal))
                        {
                            pharmacyCheckKey = reader.GetInt32(ordinal);
                        }
                        ordinal = reader.GetOrdinal("approvingpharmacist");
                        if (!reader.IsDBNull(ordinal))
                        {
                            approvingPharmacist = reader.GetString(ordinal);
                        }
                        // The first valid row wins. Any rows after it are not read, even if they
                        // would also be valid.
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                BRILEVIO.Log.Logging.Fatal(exception);
            }
            // The flag is copied out after the try block so that it is set even when the query
            // fails partway through.
            expired = foundExpired;
            return pharmacyCheckKey;
        }
    }
}
