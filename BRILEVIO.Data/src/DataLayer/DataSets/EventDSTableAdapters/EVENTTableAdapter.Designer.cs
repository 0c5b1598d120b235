namespace BRILEVIO.Data.DataLayer.DataSets.EventDSTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class EVENTTableAdapter : global::System.ComponentModel.Component {

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "15.0.0.0")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Insert(decimal EVENTKEY, System.Nullable<decimal> SUPPLYPOSITIONKEY, System.Nullable<decimal> SUPPLYKEY, System.Nullable<decimal> VISITKEY, System.Nullable<decimal> PROCEDUREKEY, System.Nullable<decimal> MEDICATIONORDERKEY, System.Nullable<decimal> REASONKEY, System.Nullable<decimal> USERKEY, System.Nullable<decimal> PHYSICIANKEY, System.Nullable<decimal> WITNESSUSERKEY, System.DateTime EVENTDATE, System.Nullable<decimal> QUANTITY, System.Nullable<decimal> UPCOUNTS, System.Nullable<decimal> DOWNCOUNTS, decimal EVENTSTATUS, System.Nullable<decimal> LINKKEY, System.Nullable<decimal> UNUSEDAMOUNT, string UNUSEDUNITS, System.Nullable<decimal> USERCOUNTREMAINING, System.Nullable<decimal> SYSTEMCOUNTREMAINING, string DISCREPANCYFLAG, System.Nullable<decimal> ROUTEKEY, System.Nullable<decimal> SITEKEY, string RESOLUTION, string BILLINGSTATUS, string CHARTINGSTATUS, System.Nullable<decimal> SECURITYKEY, System.Nullable<decimal> USERDISPENSECOUNT, System.Nullable<decimal> SYSTEMDISPENSECOUNT, System.Nullable<decimal> PHYSICALPOSITIONKEY, System.Nullable<decimal> ORIGINALSCR, System.Nullable<System.DateTime> EVENTPOSTDATE, System.Nullable<decimal> APPLICATIONKEY, System.Nullable<decimal> AUTORESOLVEDEVENTKEY, System.Nullable<decimal> LOCATIONKEY, System.Nullable<decimal> WITHDRAWAPPKEY, System.Nullable<decimal> FORMKEY, System.Nullable<decimal> GIVESCHEDULEKEY, System.Nullable<decimal> DISPENSEGROUP, System.Nullable<decimal> DISPENSEVERIFIED, string SESSIONID, System.Nullable<decimal> ORIGINALSUPPLYKEY, System.Nullable<decimal> NOTEKEY, System.Nullable<decimal> ALLERGYDISPLAYED, System.Nullable<decimal> PHARMACYCHECKKEY) {
            this.Adapter.InsertCommand.Parameters[0].Value = ((decimal)(EVENTKEY));
            if ((SUPPLYPOSITIONKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[1].Value = ((decimal)(SUPPLYPOSITIONKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[1].Value = global::System.DBNull.Value;
            }
            if ((SUPPLYKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[2].Value = ((decimal)(SUPPLYKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[2].Value = global::System.DBNull.Value;
            }
            if ((VISITKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[3].Value = ((decimal)(VISITKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[3].Value = global::System.DBNull.Value;
            }
            if ((PROCEDUREKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[4].Value = ((decimal)(PROCEDUREKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((MEDICATIONORDERKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[5].Value = ((decimal)(MEDICATIONORDERKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            if ((REASONKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[6].Value = ((decimal)(REASONKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((USERKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[7].Value = ((decimal)(USERKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((PHYSICIANKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[8].Value = ((decimal)(PHYSICIANKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((WITNESSUSERKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[9].Value = ((decimal)(WITNESSUSERKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            this.Adapter.InsertCommand.Parameters[10].Value = ((System.DateTime)(EVENTDATE));
            if ((QUANTITY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[11].Value = ((decimal)(QUANTITY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            if ((UPCOUNTS.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[12].Value = ((decimal)(UPCOUNTS.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((DOWNCOUNTS.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[13].Value = ((decimal)(DOWNCOUNTS.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            this.Adapter.InsertCommand.Parameters[14].Value = ((decimal)(EVENTSTATUS));
            if ((LINKKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[15].Value = ((decimal)(LINKKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((UNUSEDAMOUNT.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[16].Value = ((decimal)(UNUSEDAMOUNT.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            if ((UNUSEDUNITS == null)) {
                this.Adapter.InsertCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[17].Value = ((string)(UNUSEDUNITS));
            }
            if ((USERCOUNTREMAINING.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[18].Value = ((decimal)(USERCOUNTREMAINING.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((SYSTEMCOUNTREMAINING.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[19].Value = ((decimal)(SYSTEMCOUNTREMAINING.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            if ((DISCREPANCYFLAG == null)) {
                this.Adapter.InsertCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[20].Value = ((string)(DISCREPANCYFLAG));
            }
            if ((ROUTEKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[21].Value = ((decimal)(ROUTEKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            if ((SITEKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[22].Value = ((decimal)(SITEKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            if ((RESOLUTION == null)) {
                this.Adapter.InsertCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[23].Value = ((string)(RESOLUTION));
            }
            if ((BILLINGSTATUS == null)) {
                this.Adapter.InsertCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[24].Value = ((string)(BILLINGSTATUS));
            }
            if ((CHARTINGSTATUS == null)) {
                this.Adapter.InsertCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[25].Value = ((string)(CHARTINGSTATUS));
            }
            if ((SECURITYKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[26].Value = ((decimal)(SECURITYKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            if ((USERDISPENSECOUNT.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[27].Value = ((decimal)(USERDISPENSECOUNT.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((SYSTEMDISPENSECOUNT.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[28].Value = ((decimal)(SYSTEMDISPENSECOUNT.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            if ((PHYSICALPOSITIONKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[29].Value = ((decimal)(PHYSICALPOSITIONKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            if ((ORIGINALSCR.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[30].Value = ((decimal)(ORIGINALSCR.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            if ((EVENTPOSTDATE.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[31].Value = ((System.DateTime)(EVENTPOSTDATE.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[31].Value = global::System.DBNull.Value;
            }
            if ((APPLICATIONKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[32].Value = ((decimal)(APPLICATIONKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            if ((AUTORESOLVEDEVENTKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[33].Value = ((decimal)(AUTORESOLVEDEVENTKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[33].Value = global::System.DBNull.Value;
            }
            if ((LOCATIONKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[34].Value = ((decimal)(LOCATIONKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[34].Value = global::System.DBNull.Value;
            }
            if ((WITHDRAWAPPKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[35].Value = ((decimal)(WITHDRAWAPPKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[35].Value = global::System.DBNull.Value;
            }
            if ((FORMKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[36].Value = ((decimal)(FORMKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            if ((GIVESCHEDULEKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[37].Value = ((decimal)(GIVESCHEDULEKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[37].Value = global::System.DBNull.Value;
            }
            if ((DISPENSEGROUP.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[38].Value = ((decimal)(DISPENSEGROUP.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[38].Value = global::System.DBNull.Value;
            }
            if ((DISPENSEVERIFIED.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[39].Value = ((decimal)(DISPENSEVERIFIED.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[39].Value = global::System.DBNull.Value;
            }
            if ((SESSIONID == null)) {
                this.Adapter.InsertCommand.Parameters[40].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[40].Value = ((string)(SESSIONID));
            }
            if ((ORIGINALSUPPLYKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[41].Value = ((decimal)(ORIGINALSUPPLYKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[41].Value = global::System.DBNull.Value;
            }
            if ((NOTEKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[42].Value = ((decimal)(NOTEKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[42].Value = global::System.DBNull.Value;
            }
            if ((ALLERGYDISPLAYED.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[43].Value = ((decimal)(ALLERGYDISPLAYED.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[43].Value = global::System.DBNull.Value;
            }
            if ((PHARMACYCHECKKEY.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[44].Value = ((decimal)(PHARMACYCHECKKEY.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[44].Value = global::System.DBNull.Value;
            }
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.InsertCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
            return returnValue;
        }
    }
}
