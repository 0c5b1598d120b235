/*
 * Writes user password and PIN changes to an Oracle database and reads back password history and
 * open discrepancies. Every method opens its own connection from DBInfo.ConnectionString, which it
 * turns into plain text through NetworkCredential.Password. It binds named parameters and catches
 * exceptions, logging them instead of rethrowing. ChangeUserPassword adds history rows to
 * uservalidation, and PreviousPasswordFound later scans those rows newest first to decide whether
 * a password is being reused. UpdateUserAfterPasswordChange changes the users row first and then
 * copies the new PINs onto the in-memory User. GetDepartmentDiscrepanciesForDateRange joins event
 * data into a DiscrepancyList.
 */
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;
using System.Net;
using BRILEVIO.Data;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.Model;
using BRILEVIO.Log;
using System.Security;

namespace BRILEVIO.Data.DataLayer
{
    internal partial class MedServerData
    {


        /// <summary>
        /// update UserValidation table with new data from newUserValidation
        /// </summary>
        /// <param name="newUserValidation"></param>
        /// <returns></returns>
        public bool ChangeUserPassword(UserValidation newUserValidation)
        {
            // Adds a new history row rather than changing an existing one, so each password change
            // leaves a row that PreviousPasswordFound later reads. Any exception, such as a
            // connection or constraint error, is logged and reported as false. True means the
            // insert ran without throwing.
            try
            {
                string newResetPasswordString = "N";
                // Only PasswordReset.ResetPassword is stored as "Y". Every other value is stored
                // as "N", which PreviousPasswordFound counts as a normal password toward its
                // history limit.
                if (newUserValidation.resetPassword == PasswordReset.ResetPassword) newResetPasswordString = "Y";
                string statusString = "A";
                // Only PasswordStatus.Inactive becomes "I"; any other status is written as "A".
                if (newUserValidation.status == PasswordStatus.Inactive) statusString = "I";
                // The creation date is bound as text and parsed by to_date, so the .NET format
                // used for the creationdate parameter and this mask must describe the same layout;
                // HH and hh24 are both 24-hour clocks.
                string cmdText = "insert into uservalidation (userkey,mspw,dash,mspwupper,creationdate,version,resetpw,status) values (:userkey,:mspw,:dash,:mspwupper,to_date(:creationdate,'dd-Mon-yyyy hh24:mi:ss'),:version,:resetpw,:status)";
				// The using block closes the connection when the method leaves it, whether
				// normally or by exception.
				using (OracleConnection orConnection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
				{

					orConnection.Open();
					OracleCommand orCommand = new OracleCommand();
					orCommand.Connection = orConnection;
					orCommand.CommandText = cmdText;
					orCommand.CommandType = CommandType.Text;
					// BindByName makes Oracle match parameters by name instead of by position, so
					// the Add order below does not have to follow the placeholder order in the
					// statement.
					orCommand.BindByName = true;
					orCommand.Parameters.Add(new OracleParameter("userkey", newUserValidation.userKey));
					// Each SecureString field is unwrapped to a plain string through
					// NetworkCredential.Password, because the parameter is given the string value.
					orCommand.Parameters.Add(new OracleParameter("mspw", new NetworkCredential("", newUserValidation.msPw).Password));
					orCommand.Parameters.Add(new OracleParameter("dash", new NetworkCredential("", newUserValidation.dash).Password));
					orCommand.Parameters.Add(new OracleParameter("mspwupper", new NetworkCredential("", newUserValidation.msPwupper).Password));
					// MMM gives the month abbreviation of the current thread culture, so to_date
					// can parse it only when it matches the month names of the Oracle session's
					// language.
					orCommand.Parameters.Add(new OracleParameter("creationdate", newUserValidation.creationDate.ToString("dd-MMM-yyyy HH:mm:ss")));
					orCommand.Parameters.Add(new OracleParameter("version", newUserValidation.version));
					orCommand.Parameters.Add(new OracleParameter("resetpw", newResetPasswordString));
					orCommand.Parameters.Add(new OracleParameter("status", statusString));
					orCommand.ExecuteNonQuery();
				}
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
                return false;
            }

            return true;
        }


        /// <summary>
        /// update user pin to database
        /// </summary>
        /// <param name="user"></param>
        /// <param name="secUserPin"></param>
        /// <param name="secPreviousPin"></param>
        /// <returns></returns>
        public bool UpdateUserAfterPasswordChange(User user, SecureString secUserPin, SecureString secPreviousPin)
        {
            // Works in two phases. A failure in the database update returns false. A failure in
            // the in-memory copy that follows is only logged, because by then the row has already
            // been changed.
            try
            {
                string additionalsql = string.Empty;

                // Any ForcePinChange value other than 'N' is set to null in the same update.
                if (user.ForcePinChange != 'N')
                    additionalsql += ", ForcePinChange = null";
                // An empty SecureString leaves that PIN unchanged, and neither its set clause nor
                // its parameter is added. Example: a non-empty new PIN with an empty previous PIN
                // gives "... , userpin = :userpin where UserKey = :userkey".
                if (new NetworkCredential("", secUserPin).Password != string.Empty)
                    additionalsql += ", userpin = :userpin";
                if (new NetworkCredential("", secPreviousPin).Password != string.Empty)
                    additionalsql += ", previouspin = :previouspin";

                // LastPinChangeDate is always set, using the application's local clock embedded as
                // a literal, with the same format and mask pairing used for the insert above.
                string cmdText = "update users set LastPinChangeDate = to_date('" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "','dd-Mon-yyyy hh24:mi:ss')";
                cmdText += additionalsql;
                cmdText += " where UserKey = :userkey";                

				using (OracleConnection orConnection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
				{

					orConnection.Open();
					OracleCommand orCommand = new OracleCommand();
					orCommand.Connection = orConnection;
					orCommand.CommandText = cmdText;
					orCommand.CommandType = CommandType.Text;
					orCommand.BindByName = true;
					// These conditions mirror the ones that built additionalsql, and the two must
					// stay in step, because each :name placeholder in the text needs a parameter
					// of that name.
					if (new NetworkCredential("", secUserPin).Password != string.Empty)
						orCommand.Parameters.Add(new OracleParameter("userpin", new NetworkCredential("", secUserPin).Password));
					if (new NetworkCredential("", secPreviousPin).Password != string.Empty)
						orCommand.Parameters.Add(new OracleParameter("previouspin", new NetworkCredential("", secPreviousPin).Password));
					orCommand.Parameters.Add(new OracleParameter("userkey", user.userKey.ToString()));
					orCommand.ExecuteNonQuery();
				}
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
                return false;
            }

            //after database is updated, update the memory copy
            try
            {
                // Int32.Parse throws on non-numeric PIN text or values beyond the Int32 range, and
                // the catch below logs it. If the new PIN was already copied into LegacyUserPin,
                // it stays set even when the previous PIN then fails to parse.
                if (new NetworkCredential("", secUserPin).Password != string.Empty)
                {
                    int newuserpin = Int32.Parse(new NetworkCredential("", secUserPin).Password);
                    user.LegacyUserPin = newuserpin;                    
                }
                if (new NetworkCredential("", secPreviousPin).Password != string.Empty)
                {
                    int previouspin = Int32.Parse(new NetworkCredential("", secPreviousPin).Password);
                    user.LegacyPreviousUserPin = previouspin;                    
                }
            }
            catch (Exception ex)
            {
                Logging.Error(ex);
            }
            // Reached even when the in-memory update failed, because the database row has already
            // been changed.
            return true;
        }

        /// <summary>
        /// look password history to see if found same password
        /// </summary>
        /// <param name="user"></param>
        /// <param name="encryptedUpperPw"></param>
        /// <returns></returns>
        public bool PreviousPasswordFound(User user, SecureString encryptedUpperPw)
        {
            // The method returns true only when the value passed in equals a stored mspwupper that
            // is still protected, either by its rank among the latest normal passwords or by its
            // age.
            bool usedPw = false;
            int pwCount = 0;
            SecureString dbupperPw = new NetworkCredential("", "").SecurePassword;
            string dbResetPw = string.Empty;
            DateTime creationDate = DateTime.MinValue;
           
            try
            {
                // Ordering by creationdate descending turns pwCount into a rank: the newest normal
                // row is 1, the next 2, and so on.
                string cmdText = "select mspw, mspwupper, creationdate, resetpw from uservalidation where (userkey = :userkey) order by creationdate desc";
                int maxUserPw = Facility.Instance.GetMultiFacility(false).MaxPreviousPw;
                int minPreviousPwDays = Facility.Instance.GetMultiFacility(false).MinPreviousPwDays;
                // Example: minPreviousPwDays of 90 gives a cutoff 90 days before now. A matching
                // row created after the cutoff still counts as reused even when it falls outside
                // the count limit; a value of 0 puts the cutoff at now.
                DateTime maxAgeDate = DateTime.Now.AddDays(-1 * minPreviousPwDays);
				using (OracleConnection orConnection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
				{

					orConnection.Open();
					OracleCommand orCommand = new OracleCommand();
					orCommand.Connection = orConnection;
					orCommand.CommandText = cmdText;
					orCommand.CommandType = CommandType.Text;
					orCommand.BindByName = true;
					orCommand.Parameters.Add(new OracleParameter("userkey", user.UserKey.ToString()));


					OracleDataReader orReader = orCommand.ExecuteReader();
					// Reading stops at the first match judged as reused. A match outside both
					// limits does not stop the loop, so older rows are still checked.
					while (orReader.Read() && (usedPw == false))
					{
						// Both per-row values are reset before each row is read, so a NULL column
						// never keeps the previous row's value.
						dbupperPw = new NetworkCredential("", "").SecurePassword;
						int col = orReader.GetOrdinal("mspwupper");
						if (orReader.IsDBNull(col) == false)
						{
							dbupperPw = new NetworkCredential("", orReader.GetString(col)).SecurePassword;
						}
						dbResetPw = string.Empty;
						col = orReader.GetOrdinal("resetpw");
						if (orReader.IsDBNull(col) == false)
						{
							dbResetPw = orReader.GetString(col);
						}
						// db value "N" means normal, non-reset
						// pwCount is used to count normal passwords
						if (dbResetPw == "N") pwCount++;
						// The unwrapped strings are compared exactly, so the caller's value must
						// be in the same form as the stored mspwupper. A NULL column becomes an
						// empty string, which an empty input would match.
						if (new NetworkCredential("", dbupperPw).Password == new NetworkCredential("", encryptedUpperPw).Password)
						{
							// Rows with resetpw "Y" or NULL do not raise pwCount, but a match on
							// them is still tested against the current count. Example: with
							// maxUserPw 3 and rows newest first N, Y, N, N, N, a match on the
							// fifth row gives pwCount 4, which exceeds 3, so the creation date
							// decides.
							if (pwCount <= maxUserPw)
							{
								usedPw = true;
								Logging.Info("Change Password - new password entered is within last " + maxUserPw.ToString() + " previous passwords");

							}
							else
							{
								// look up creation date                                     
								Logging.Info(String.Format("Prev UpperPw Check: PreviousPW found; count > max of={0}, Checking creation date", maxUserPw));
								creationDate = DateTime.MinValue;
								col = orReader.GetOrdinal("creationdate");
								if (orReader.IsDBNull(col) == false)
								{
									creationDate = orReader.GetDateTime(col);
								}
								// A NULL creation date stays DateTime.MinValue, which is never
								// later than the cutoff, so such a row is not treated as reused.
								if (DateTime.Compare(creationDate, maxAgeDate) > 0)
								{
									// still past password                                    
									usedPw = true;
									Logging.Info("Change Password - new password entered is within last " + minPreviousPwDays.ToString() + " days of previous passwords");

								}
							}
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a configuration or connection error, returns false, the
                // same answer as no match found.
                Logging.Error(ex);
                return false;
            }

            return usedPw;
        }

        /// <summary>
        /// Returns unresolved discrepancy events for one department whose eventdate is after
        /// startDate and at or before endDate, newest first. When one call's endDate is the next
        /// call's startDate, an event on that boundary is returned only once.
        /// </summary>
        public DiscrepancyList GetDepartmentDiscrepanciesForDateRange(int deptKey, DateTime startDate, DateTime endDate)
        {

            DiscrepancyList discrepancies = new DiscrepancyList();

            // Both bounds use the same format and mask pairing as the inserts above, so the
            // culture rule for MMM applies here too.
            string startDateString = startDate.ToString("dd-MMM-yyyy HH:mm:ss");
            string endDateString = endDate.ToString("dd-MMM-yyyy HH:mm:ss");

            // Inner joins drop any event that lacks its log row, supply position, controller,
            // node, supply or user. Outer joins keep events with no resolution event, visit,
            // location or patient; those columns then read as NULL and leave the model defaults.
            // The filter d.resolutionflag is null keeps only unresolved discrepancies.
            string strSelectStatement = "select /*+ HINT1 FIRST_ROWS INDEX(Event,XAKEVENTDATEVISIT) */ c.controllertypekey, e.eventkey, e.eventdate, e.quantity, e1.quantity as resquantity, e.eventstatus, e1.eventstatus as resstatus, e.usercountremaining, e.systemcountremaining, e.userdispensecount, e.systemdispensecount, "
                + "e.userkey, l.locationnumber, p.patientfirstname, p.patientlastname, p.patientidnumber, s.supplytradename, s.supplygenericname, s.supplysize, s.supplystrength, s.supplysizeunits, s.supplyform, s.deaclass, "
                + "sp.supplypositionkey, sp.spdescription, sp.controllerkey, sp.logicalposition, sp.physicalposition, d.resolutiontext, d.resolutionflag, u.userlastname, u.userfirstname, v.bednumber, dt.nodename from event e "
                + "inner join dscrplog d on e.eventkey = d.discrepancyeventkey "
                + "inner join supplypo sp on e.supplypositionkey = sp.supplypositionkey "
                + "inner join ctrlr c  on sp.controllerkey = c.controllerkey "
                + "inner join dt on c.dtkey = dt.dtkey "
                + "inner join supply s on e.supplykey = s.supplykey "
                + "inner join users u on e.userkey = u.userkey "
                + "left outer join event e1 on d.resolutioneventkey = e1.eventkey "  // resolutioneventkey can be null, but it doesn't matter, just want values if it's not null.
                + "left outer join visit v on e.visitkey = v.visitkey "
                + "left outer join location l on v.locationkey = l.locationkey "
                + "left outer join patient p on v.patientkey = p.patientkey "
                + "where dt.departmentkey = :deptkey and e.eventdate > to_date(:startdate,'dd-Mon-yyyy hh24:mi:ss') and e.eventdate <= to_date(:enddate,'dd-Mon-yyyy hh24:mi:ss') and e.discrepancyflag = 'Y' and d.resolutionflag is null "
                + "order by eventdate desc";
            try
            {
				using (OracleConnection orConnection = new OracleConnection(new NetworkCredential("", DBInfo.ConnectionString).Password))
				{

					orConnection.Open();
					OracleCommand orCommand = new OracleCommand();
					orCommand.Connection = orConnection;
					orCommand.CommandText = strSelectStatement;
					orCommand.CommandType = CommandType.Text;
					orCommand.BindByName = true;
					orCommand.Parameters.Add(new OracleParameter("deptkey", deptKey.ToString()));
					orCommand.Parameters.Add(new OracleParameter("startdate", startDateString));
					orCommand.Parameters.Add(new OracleParameter("enddate", endDateString));

                    // Columns are found by name through GetOrdinal, so the mapping does not depend
                    // on select-list order, and each one is checked with IsDBNull before it is
                    // read.
                    OracleDataReader orReader = orCommand.ExecuteReader();
                    while (orReader.Read())
                    {
                        // The nested objects are created before any column is read, so each
                        // assignment below has a target even when the joined columns are NULL.
                        Discrepancy discrepancy = new Discrepancy();
                        discrepancy.SupplyPo = new SupplyPosition();
                        discrepancy.User = new User();
                        discrepancy.Patient = new Patient();
                        discrepancy.Supply = new Supply();
                        discrepancy.Node = new DT();

                        // Controller type and the event statuses are cast only when Enum.IsDefined
                        // accepts the number. An unknown value leaves the property at its default.
                        int discrepanciesIndex = orReader.GetOrdinal("controllertypekey");
                        if (orReader.IsDBNull(discrepanciesIndex) == false)
                        {
                            int type = orReader.GetInt32(discrepanciesIndex);
                            if (Enum.IsDefined(typeof(ControllerType), type))
                                discrepancy.SupplyPo.ControllerType = (ControllerType)type;
                        }
                        discrepanciesIndex = orReader.GetOrdinal("eventkey");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.EventKey = orReader.GetInt32(discrepanciesIndex);
                        // The query selects only rows whose resolutionflag is NULL, so this sets
                        // IsResolved to false for every row returned here.
                        discrepanciesIndex = orReader.GetOrdinal("resolutionflag");
                        if (orReader.IsDBNull(discrepanciesIndex) == false)
                            discrepancy.IsResolved = orReader.GetString(discrepanciesIndex).Trim().Equals("Y");
                        else discrepancy.IsResolved = false;

                        discrepanciesIndex = orReader.GetOrdinal("eventdate");
                        // GetOracleDate returns an OracleDate, which its explicit cast turns into
                        // a DateTime.
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.EventDate = (DateTime)orReader.GetOracleDate(discrepanciesIndex);
                        discrepanciesIndex = orReader.GetOrdinal("quantity");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.Quantity = orReader.GetDecimal(discrepanciesIndex);

                        // resquantity and resstatus come from the outer-joined resolution event
                        // and stay unset when there is none.
                        discrepanciesIndex = orReader.GetOrdinal("resquantity");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.ResolutionQuantity = orReader.GetDecimal(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("eventstatus");
                        if (orReader.IsDBNull(discrepanciesIndex) == false)
                        {
                            int evst = orReader.GetInt32(discrepanciesIndex);
                            if (Enum.IsDefined(typeof(EventStatus), evst))
                                discrepancy.Status = (EventStatus)evst;
                        }

                        discrepanciesIndex = orReader.GetOrdinal("resstatus");
                        if (orReader.IsDBNull(discrepanciesIndex) == false)
                        {
                            int resevst = orReader.GetInt32(discrepanciesIndex);
                            if (Enum.IsDefined(typeof(EventStatus), resevst))
                                discrepancy.ResolutionStatus = (EventStatus)resevst;
                        }

                        discrepanciesIndex = orReader.GetOrdinal("usercountremaining");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.UserCountRemaining = orReader.GetDecimal(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("systemcountremaining");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.SystemCountRemaining = orReader.GetDecimal(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("userdispensecount");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.UserDispenseCount = orReader.GetInt32(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("systemdispensecount");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.SystemDispenseCount = orReader.GetInt32(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("userkey");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.User.UserKey = orReader.GetInt32(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("locationnumber");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.LocationNumber = orReader.GetString(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("patientfirstname");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.Patient.nameFirst = orReader.GetString(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("patientidnumber");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.Patient.idNumber = orReader.GetString(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("patientlastname");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.Patient.nameLast = orReader.GetString(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("supplytradename");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.Supply.TradeName = orReader.GetString(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("supplygenericname");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.Supply.GenericName = orReader.GetString(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("supplystrength");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.Supply.Strength = orReader.GetString(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("supplysize");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.Supply.Size = orReader.GetString(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("supplysizeunits");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.Supply.SizeUnits = orReader.GetString(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("supplyform");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.Supply.Form = orReader.GetString(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("deaclass");
                        // deaclass is cast to DEALevel without an IsDefined check, so any number
                        // read is stored as it is.
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.Supply.DEAClass = (DEALevel)orReader.GetInt32(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("spdescription");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.SupplyPo.Description = orReader.GetString(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("supplypositionkey");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.SupplyPo.SupplyPositionKey = orReader.GetInt32(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("controllerkey");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.SupplyPo.ControllerKey = orReader.GetInt32(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("logicalposition");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.SupplyPo.LogicalPosition = orReader.GetInt32(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("physicalposition");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.SupplyPo.PhysicalPosition = orReader.GetInt32(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("resolutiontext");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.ResolutionText = orReader.GetString(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("userlastname");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.User.LastName = orReader.GetString(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("userfirstname");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.User.FirstName = orReader.GetString(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("bednumber");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.BedNumber = orReader.GetString(discrepanciesIndex);

                        discrepanciesIndex = orReader.GetOrdinal("nodename");
                        if (orReader.IsDBNull(discrepanciesIndex) == false) discrepancy.Node.NodeName = orReader.GetString(discrepanciesIndex);
                        discrepancies.Add(discrepancy);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, and rows read before the failure are still returned.
                // A failure before the first row gives the same empty list as a range with no
                // discrepancies.
                Logging.Error(ex.Message);
            }

            return discrepancies;

        }


	}
}
