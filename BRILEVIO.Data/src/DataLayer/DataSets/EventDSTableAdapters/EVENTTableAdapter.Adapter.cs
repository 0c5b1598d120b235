/*
 * Builds, on first use, an OracleClient data adapter whose INSERT and UPDATE statements for the
 * EVENT table are assembled from one ordered array of 45 column names. Update runs the UPDATE
 * directly from 90 method arguments. That one array drives the SQL text, the command parameters
 * and the positional values in Update, so its order is the contract between them. The UPDATE
 * changes a row only when every column still equals the value passed as its original, with nulls
 * comparing as equal. Both commands share one lazily made connection read from the
 * ConnectionString setting, and Update leaves that connection open or closed as it found it.
 */
namespace BRILEVIO.Data.DataLayer.DataSets.EventDSTableAdapters {
    
    
    /// <summary>
    /// The adapter half of EVENTTableAdapter: an OracleClient data adapter whose insert and update
    /// commands write all 45 EVENT columns, on a connection made from the ConnectionString setting.
    /// The update writes a row only while the stored row still matches the original values.
    ///</summary>
    public partial class EVENTTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// The one ordered list of EVENT columns, used in this order for the insert and update SQL,
        /// both parameter sets, and the values array in Update. Adding, removing or moving a name
        /// means changing Update's arguments and values array the same way; otherwise values land
        /// in the wrong columns.
        /// </summary>
        private static readonly string[] eventColumns = new string[] {
            "EVENTKEY", "SUPPLYPOSITIONKEY", "SUPPLYKEY", "VISITKEY", "PROCEDUREKEY", "MEDICATIONORDERKEY", "REASONKEY", "USERKEY", "PHYSICIANKEY",
            "WITNESSUSERKEY", "EVENTDATE", "QUANTITY", "UPCOUNTS", "DOWNCOUNTS", "EVENTSTATUS", "LINKKEY", "UNUSEDAMOUNT", "UNUSEDUNITS",
            "USERCOUNTREMAINING", "SYSTEMCOUNTREMAINING", "DISCREPANCYFLAG", "ROUTEKEY", "SITEKEY", "RESOLUTION", "BILLINGSTATUS", "CHARTINGSTATUS",
            "SECURITYKEY", "USERDISPENSECOUNT", "SYSTEMDISPENSECOUNT", "PHYSICALPOSITIONKEY", "ORIGINALSCR", "EVENTPOSTDATE", "APPLICATIONKEY",
            "AUTORESOLVEDEVENTKEY", "LOCATIONKEY", "WITHDRAWAPPKEY", "FORMKEY", "GIVESCHEDULEKEY", "DISPENSEGROUP", "DISPENSEVERIFIED", "SESSIONID",
            "ORIGINALSUPPLYKEY", "NOTEKEY", "ALLERGYDISPLAYED", "PHARMACYCHECKKEY" };
        
        /// <summary>
        /// Null until the Adapter property first runs InitAdapter; after that, both commands live
        /// on it for the life of this component.
        /// </summary>
        private global::System.Data.OracleClient.OracleDataAdapter _adapter;
        
        /// <summary>
        /// Created once on first use and handed to every command by NewCommand, so all commands
        /// share one connection object.
        /// </summary>
        private global::System.Data.OracleClient.OracleConnection _connection;
        
        /// <summary>
        /// Every path to the commands goes through here, so the SQL and parameters exist before
        /// Update fills in values.
        /// </summary>
        protected internal global::System.Data.OracleClient.OracleDataAdapter Adapter {
            get {
                if ((this._adapter == null)) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }
        
        internal global::System.Data.OracleClient.OracleConnection Connection {
            get {
                if ((this._connection == null)) {
                    // The connection string is copied from settings at first access only; a later
                    // change to the setting does not reach this connection.
                    this._connection = new global::System.Data.OracleClient.OracleConnection();
                    this._connection.ConnectionString = global::BRILEVIO.Data.Properties.Settings.Default.ConnectionString;
                }
                return this._connection;
            }
        }
        
        private void InitAdapter() {
            this._adapter = new global::System.Data.OracleClient.OracleDataAdapter();
            // sets holds one assignment per column and matches holds one equality test per column,
            // index for index with eventColumns.
            string[] sets = new string[eventColumns.Length];
            string[] matches = new string[eventColumns.Length];
            // Plain equality with NULL is never true in SQL, so each test also accepts the case
            // where column and original are both null. For EVENTKEY the test reads (EVENTKEY =
            // :Original_EVENTKEY OR (EVENTKEY IS NULL AND :Original_EVENTKEY IS NULL)).
            for (int i = 0; (i < eventColumns.Length); i++) {
                // For EVENTKEY this gives "EVENTKEY = :EVENTKEY", so the SET list writes every
                // column, the key included, from the unprefixed parameters.
                sets[i] = eventColumns[i] + " = :" + eventColumns[i];
                // A null original matches a null column, as in the generated concurrency check.
                matches[i] = "(" + eventColumns[i] + " = :Original_" + eventColumns[i] + " OR (" + eventColumns[i] + " IS NULL AND :Original_" + eventColumns[i] + " IS NULL))";
            }
            // The leading colon plus the ", :" separator puts a colon before every name, as in
            // VALUES (:EVENTKEY, :SUPPLYPOSITIONKEY, ...). The empty prefix gives the parameters
            // the same bare names, so the insert command has 45 parameters.
            this._adapter.InsertCommand = this.NewCommand("INSERT INTO EVENT (" + string.Join(", ", eventColumns) + ") VALUES (:" + string.Join(", :", eventColumns) + ")", "");
            // The WHERE clause joins all 45 tests with AND, so a single changed column makes the
            // statement touch no row. For example, QUANTITY stored as 3 when Original_QUANTITY is
            // 2 is enough.
            this._adapter.UpdateCommand = this.NewCommand("UPDATE EVENT SET " + string.Join(", ", sets) + " WHERE " + string.Join(" AND ", matches), "");
            // These are appended after the 45 bare parameters that NewCommand added, making 90 on
            // the update command. Indexes 0 to 44 carry the new values and 45 to 89 the originals,
            // the layout Update fills by index. Each Original_ name appears twice in the WHERE
            // text; the parameters bind by name, so one value serves both places.
            this.AddParameters(this._adapter.UpdateCommand, "Original_");
        }
        
        /// <summary>
        /// A text command with one parameter per EVENT column, named by the prefix and the column.
        /// </summary>
        private global::System.Data.OracleClient.OracleCommand NewCommand(string commandText, string prefix) {
            global::System.Data.OracleClient.OracleCommand command = new global::System.Data.OracleClient.OracleCommand();
            // Every command gets the shared connection from the Connection property, which creates
            // it on the first call.
            command.Connection = this.Connection;
            command.CommandText = commandText;
            command.CommandType = global::System.Data.CommandType.Text;
            this.AddParameters(command, prefix);
            return command;
        }
        
        private void AddParameters(global::System.Data.OracleClient.OracleCommand command, string prefix) {
            foreach (string column in eventColumns) {
                // Number is the type for every column not named below, including all key and count
                // columns.
                global::System.Data.OracleClient.OracleType type = global::System.Data.OracleClient.OracleType.Number;
                // The two date columns bind as DateTime, matching the DateTime arguments of
                // Update.
                if (column == "EVENTDATE" || column == "EVENTPOSTDATE") {
                    type = global::System.Data.OracleClient.OracleType.DateTime;
                }
                else if (column == "UNUSEDUNITS" || column == "DISCREPANCYFLAG" || column == "RESOLUTION" || column == "BILLINGSTATUS" || column == "CHARTINGSTATUS" || column == "SESSIONID") {
                    // These six string columns match the six string arguments of Update. A new
                    // text column must be added here, or it binds as Number.
                    type = global::System.Data.OracleClient.OracleType.VarChar;
                }
                // Size is 0, and the column name is the source column, which lets a data adapter
                // copy row values by column name; Update instead sets Value directly.
                command.Parameters.Add(new global::System.Data.OracleClient.OracleParameter(prefix + column, type, 0, column));
            }
        }
        
        /// <summary>
        /// Writes the new values (EVENTKEY first) to the row whose stored values still equal the
        /// originals (Original_EVENTKEY first). Null values are written as null. Returns the number
        /// of rows updated: 0 when the row changed or is gone.
        /// </summary>
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(
                    decimal EVENTKEY, global::System.Nullable<decimal> SUPPLYPOSITIONKEY, global::System.Nullable<decimal> SUPPLYKEY,
                    global::System.Nullable<decimal> VISITKEY, global::System.Nullable<decimal> PROCEDUREKEY,
                    global::System.Nullable<decimal> MEDICATIONORDERKEY, global::System.Nullable<decimal> REASONKEY,
                    global::System.Nullable<decimal> USERKEY, global::System.Nullable<decimal> PHYSICIANKEY,
                    global::System.Nullable<decimal> WITNESSUSERKEY, System.DateTime EVENTDATE, global::System.Nullable<decimal> QUANTITY,
                    global::System.Nullable<decimal> UPCOUNTS, global::System.Nullable<decimal> DOWNCOUNTS, decimal EVENTSTATUS,
                    global::System.Nullable<decimal> LINKKEY, global::System.Nullable<decimal> UNUSEDAMOUNT, string UNUSEDUNITS,
                    global::System.Nullable<decimal> USERCOUNTREMAINING, global::System.Nullable<decimal> SYSTEMCOUNTREMAINING,
                    string DISCREPANCYFLAG, global::System.Nullable<decimal> ROUTEKEY, global::System.Nullable<decimal> SITEKEY, string RESOLUTION,
                    string BILLINGSTATUS, string CHARTINGSTATUS, global::System.Nullable<decimal> SECURITYKEY,
                    global::System.Nullable<decimal> USERDISPENSECOUNT, global::System.Nullable<decimal> SYSTEMDISPENSECOUNT,
                    global::System.Nullable<decimal> PHYSICALPOSITIONKEY, global::System.Nullable<decimal> ORIGINALSCR,
                    global::System.Nullable<System.DateTime> EVENTPOSTDATE, global::System.Nullable<decimal> APPLICATIONKEY,
                    global::System.Nullable<decimal> AUTORESOLVEDEVENTKEY, global::System.Nullable<decimal> LOCATIONKEY,
                    global::System.Nullable<decimal> WITHDRAWAPPKEY, global::System.Nullable<decimal> FORMKEY,
                    global::System.Nullable<decimal> GIVESCHEDULEKEY, global::System.Nullable<decimal> DISPENSEGROUP,
                    global::System.Nullable<decimal> DISPENSEVERIFIED, string SESSIONID, global::System.Nullable<decimal> ORIGINALSUPPLYKEY,
                    global::System.Nullable<decimal> NOTEKEY, global::System.Nullable<decimal> ALLERGYDISPLAYED,
                    global::System.Nullable<decimal> PHARMACYCHECKKEY, decimal Original_EVENTKEY,
                    global::System.Nullable<decimal> Original_SUPPLYPOSITIONKEY, global::System.Nullable<decimal> Original_SUPPLYKEY,
                    global::System.Nullable<decimal> Original_VISITKEY, global::System.Nullable<decimal> Original_PROCEDUREKEY,
                    global::System.Nullable<decimal> Original_MEDICATIONORDERKEY, global::System.Nullable<decimal> Original_REASONKEY,
                    global::System.Nullable<decimal> Original_USERKEY, global::System.Nullable<decimal> Original_PHYSICIANKEY,
                    global::System.Nullable<decimal> Original_WITNESSUSERKEY, System.DateTime Original_EVENTDATE,
                    global::System.Nullable<decimal> Original_QUANTITY, global::System.Nullable<decimal> Original_UPCOUNTS,
                    global::System.Nullable<decimal> Original_DOWNCOUNTS, decimal Original_EVENTSTATUS,
                    global::System.Nullable<decimal> Original_LINKKEY, global::System.Nullable<decimal> Original_UNUSEDAMOUNT,
                    string Original_UNUSEDUNITS, global::System.Nullable<decimal> Original_USERCOUNTREMAINING,
                    global::System.Nullable<decimal> Original_SYSTEMCOUNTREMAINING, string Original_DISCREPANCYFLAG,
                    global::System.Nullable<decimal> Original_ROUTEKEY, global::System.Nullable<decimal> Original_SITEKEY,
                    string Original_RESOLUTION, string Original_BILLINGSTATUS, string Original_CHARTINGSTATUS,
                    global::System.Nullable<decimal> Original_SECURITYKEY, global::System.Nullable<decimal> Original_USERDISPENSECOUNT,
                    global::System.Nullable<decimal> Original_SYSTEMDISPENSECOUNT, global::System.Nullable<decimal> Original_PHYSICALPOSITIONKEY,
                    global::System.Nullable<decimal> Original_ORIGINALSCR, global::System.Nullable<System.DateTime> Original_EVENTPOSTDATE,
                    global::System.Nullable<decimal> Original_APPLICATIONKEY, global::System.Nullable<decimal> Original_AUTORESOLVEDEVENTKEY,
                    global::System.Nullable<decimal> Original_LOCATIONKEY, global::System.Nullable<decimal> Original_WITHDRAWAPPKEY,
                    global::System.Nullable<decimal> Original_FORMKEY, global::System.Nullable<decimal> Original_GIVESCHEDULEKEY,
                    global::System.Nullable<decimal> Original_DISPENSEGROUP, global::System.Nullable<decimal> Original_DISPENSEVERIFIED,
                    string Original_SESSIONID, global::System.Nullable<decimal> Original_ORIGINALSUPPLYKEY,
                    global::System.Nullable<decimal> Original_NOTEKEY, global::System.Nullable<decimal> Original_ALLERGYDISPLAYED,
                    global::System.Nullable<decimal> Original_PHARMACYCHECKKEY) {
            // The arguments are listed in eventColumns order, new values first and then originals,
            // because the loop below assigns values[i] to Parameters[i] without checking names.
            object[] values = new object[] {
                    EVENTKEY, SUPPLYPOSITIONKEY, SUPPLYKEY, VISITKEY, PROCEDUREKEY, MEDICATIONORDERKEY, REASONKEY, USERKEY, PHYSICIANKEY,
                    WITNESSUSERKEY, EVENTDATE, QUANTITY, UPCOUNTS, DOWNCOUNTS, EVENTSTATUS, LINKKEY, UNUSEDAMOUNT, UNUSEDUNITS, USERCOUNTREMAINING,
                    SYSTEMCOUNTREMAINING, DISCREPANCYFLAG, ROUTEKEY, SITEKEY, RESOLUTION, BILLINGSTATUS, CHARTINGSTATUS, SECURITYKEY,
                    USERDISPENSECOUNT, SYSTEMDISPENSECOUNT, PHYSICALPOSITIONKEY, ORIGINALSCR, EVENTPOSTDATE, APPLICATIONKEY, AUTORESOLVEDEVENTKEY,
                    LOCATIONKEY, WITHDRAWAPPKEY, FORMKEY, GIVESCHEDULEKEY, DISPENSEGROUP, DISPENSEVERIFIED, SESSIONID, ORIGINALSUPPLYKEY, NOTEKEY,
                    ALLERGYDISPLAYED, PHARMACYCHECKKEY, Original_EVENTKEY, Original_SUPPLYPOSITIONKEY, Original_SUPPLYKEY, Original_VISITKEY,
                    Original_PROCEDUREKEY, Original_MEDICATIONORDERKEY, Original_REASONKEY, Original_USERKEY, Original_PHYSICIANKEY,
                    Original_WITNESSUSERKEY, Original_EVENTDATE, Original_QUANTITY, Original_UPCOUNTS, Original_DOWNCOUNTS, Original_EVENTSTATUS,
                    Original_LINKKEY, Original_UNUSEDAMOUNT, Original_UNUSEDUNITS, Original_USERCOUNTREMAINING, Original_SYSTEMCOUNTREMAINING,
                    Original_DISCREPANCYFLAG, Original_ROUTEKEY, Original_SITEKEY, Original_RESOLUTION, Original_BILLINGSTATUS,
                    Original_CHARTINGSTATUS, Original_SECURITYKEY, Original_USERDISPENSECOUNT, Original_SYSTEMDISPENSECOUNT,
                    Original_PHYSICALPOSITIONKEY, Original_ORIGINALSCR, Original_EVENTPOSTDATE, Original_APPLICATIONKEY,
                    Original_AUTORESOLVEDEVENTKEY, Original_LOCATIONKEY, Original_WITHDRAWAPPKEY, Original_FORMKEY, Original_GIVESCHEDULEKEY,
                    Original_DISPENSEGROUP, Original_DISPENSEVERIFIED, Original_SESSIONID, Original_ORIGINALSUPPLYKEY, Original_NOTEKEY,
                    Original_ALLERGYDISPLAYED, Original_PHARMACYCHECKKEY };
            for (int i = 0; (i < values.Length); i++) {
                // A null string or an empty Nullable boxes to a null reference and is replaced by
                // DBNull, so the database receives NULL. EVENTKEY, EVENTDATE and EVENTSTATUS and
                // their originals are non-nullable and always carry a value.
                this.Adapter.UpdateCommand.Parameters[i].Value = values[i] ?? global::System.DBNull.Value;
            }
            // The state is saved before opening so the finally block knows whether this call is
            // the one that opened the connection.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            // Tests the Open flag with a bitwise AND, so a connection the caller already opened is
            // used as is and not reopened.
            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.UpdateCommand.Connection.Open();
            }
            try {
                // Returns the number of rows affected: 1 when the originals still match, and 0
                // when another writer changed or deleted the row, meaning nothing was written.
                return this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                // Closes the connection only if it was closed on entry, including when
                // ExecuteNonQuery throws. A caller who opened it for several commands therefore
                // keeps it open.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
        }
    }
}
