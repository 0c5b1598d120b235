/*
 * Reads and writes pharmacy check codes, queue order fields, department time zones and user
 * department assignments in an Oracle database, and holds simple input checks. Each database
 * method opens its own connection, using the Password of a NetworkCredential built from
 * DBInfo.ConnectionString as the connection string, and runs one or two text commands. No state is
 * shared between calls except the ForbiddenInput.Input table. Exceptions are logged with
 * Logging.Fatal and turned into a fallback result: -1, false, a default time zone name or the list
 * built so far.
 */
using System;
using System.Data;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

using Oracle.ManagedDataAccess.Client;

using BRILEVIO.Log;
using BRILEVIO.Data.Model;
using BRILEVIO.Data.Collections;
namespace BRILEVIO.Data.DataLayer
{
  internal partial class MedServerData
  {
    public int InsertPharmacyCode(string approvingPharmacist, string pharmacyCode, DateTime creationDate, DateTime expirationDate, int statusKey, int patientKey, int userKey, int supplyKey, int departmentKey)
    {
      // Stays 0 until a key is drawn, but every path returns either -1 or the drawn key.
      int pharmacyCheckKey = 0;

      if (pharmacyCode == null)
      {
        return -1;
      }

      // The key comes from the sequence before the connection opens, so a failed insert still uses
      // up a sequence value.
      pharmacyCheckKey = GetNextSequence("PHARMACYCHECK");

      try
      {
        using (OracleConnection cn = new OracleConnection(new NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
        {
          cn.Open();

          // Placeholders {1} and {2} are not in the template; those two values go in as bound
          // parameters. The dates are formatted with the current culture's month abbreviation,
          // which the to_date 'Mon' mask must accept.
          var query = string.Format(@"insert into pharmacycheck (pharmacycheckkey, approvingpharmacist, code, creationdate, expirationdate, statuskey, patientkey, userkey, supplykey, departmentkey) values ({0},:approvingPharmacist,:pharmacyCode,to_date('{3}','dd-Mon-yyyy hh24:mi:ss'),to_date('{4}','dd-Mon-yyyy hh24:mi:ss'),{5},{6},{7},{8},{9})", pharmacyCheckKey, approvingPharmacist, pharmacyCode, creationDate.ToString("dd-MMM-yyyy HH:mm:ss"), expirationDate.ToString("dd-MMM-yyyy HH:mm:ss"), statusKey, patientKey, userKey, supplyKey, departmentKey);
          using (OracleCommand cmd = new OracleCommand())
          {
            cmd.Connection = cn;
            cmd.CommandText = query;
            cmd.CommandType = CommandType.Text;
            // The parameters are matched to :approvingPharmacist and :pharmacyCode by name rather
            // than by their order.
            cmd.BindByName = true;
            // A null pharmacist is stored as a database null instead of being rejected.
            cmd.Parameters.Add(new OracleParameter("approvingPharmacist", (object)approvingPharmacist ?? DBNull.Value));
            cmd.Parameters.Add(new OracleParameter("pharmacyCode", pharmacyCode));
            cmd.ExecuteNonQuery();
          }
        }
      }
      catch (Exception ex)
      {
        Logging.Fatal(ex);
        return -1;
      }

      // The returned key lets a caller link the check to a queue entry through UpdateQueueOrder.
      return pharmacyCheckKey;
    }

    public bool UpdateQueueOrder(int queueKey, int pharmacyCheckKey)
    {
      try
      {
        using (OracleConnection cn = new OracleConnection(new NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
        {
          cn.Open();

          using (OracleCommand cmd = new OracleCommand())
          {
            cmd.Connection = cn;
            cmd.CommandText = string.Format(@"update queueorder set PharmacyCheckKey = {0} where QueueKey = {1}", pharmacyCheckKey, queueKey);
            cmd.CommandType = CommandType.Text;
            // The affected row count is ignored, so a queueKey that matches no row still returns
            // true.
            cmd.ExecuteNonQuery();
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

    public bool UpdateQueueOrderRange(int queueKey, decimal slidingRangeQuantity)
    {
      try
      {
        using (OracleConnection cn = new OracleConnection(new NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
        {
          cn.Open();

          using (OracleCommand cmd = new OracleCommand())
          {
            cmd.Connection = cn;
            // InvariantCulture keeps the decimal point as '.', so 2.5 is written as 2.5; under a
            // comma-decimal culture it would become "2,5" and change the SQL.
            cmd.CommandText = string.Format(CultureInfo.InvariantCulture, @"update queueorder set SlidingRangeQty = {0} where QueueKey = {1}", slidingRangeQuantity, queueKey);
            cmd.CommandType = CommandType.Text;
            cmd.ExecuteNonQuery();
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

    public string GetDepartmentTimeZone(int departmentKey)
    {
      // This is the fallback when the department has no row, the column is null or the query
      // fails.
      string timeZone = TimeZone.CurrentTimeZone.StandardName;

      try
      {
        using (OracleConnection cn = new OracleConnection(new NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
        {
          cn.Open();

          using (OracleCommand cmd = new OracleCommand())
          {
            cmd.Connection = cn;
            cmd.CommandText = string.Format(@"select WINDOWSTZID from timezoneinfo tmz, department dept where dept.departmentkey = {0} and tmz.timezoneinfokey = dept.timezoneinfokey", departmentKey);
            cmd.CommandType = CommandType.Text;
            OracleDataReader dr = cmd.ExecuteReader();

            // If several rows come back, the last non-null value wins.
            while (dr.Read())
            {
              int ord = dr.GetOrdinal("WINDOWSTZID");
              if (!dr.IsDBNull(ord)) timeZone = dr.GetString(ord);
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logging.Fatal(ex);
      }

      return timeZone;
    }

    /// <summary>
    /// Get user departments
    /// </summary>
    public DepartmentList GetUserDepartments(int userKey)
    {
      // On an exception, the records added before it are still returned.
      DepartmentList list = new DepartmentList();

      try
      {
        using (OracleConnection cn = new OracleConnection(new NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
        {
          cn.Open();

          OracleCommand cmd = new OracleCommand()
          {
            Connection = cn,
            CommandText = "SELECT d.departmentkey, d.departmentname, mf.multifacilitykey, mf.facilityname FROM userdept ud, department d, facilitydept fd, multifacility mf WHERE ud.userkey = " + userKey.ToString() +
            " and ud.departmentkey = d.departmentkey and (ud.expirationdate is null or ud.expirationdate > sysdate) and d.departmentkey = fd.departmentkey and fd.multifacilitykey = mf.multifacilitykey ",
            CommandType = CommandType.Text
          };

          OracleDataReader dr = cmd.ExecuteReader();

          while (dr.Read())
          {
            DepartmentInfo record = new DepartmentInfo();

            int ord = dr.GetOrdinal("departmentkey");
            // The keys are read as 16-bit integers.
            if (!dr.IsDBNull(ord)) record.DepartmentKey = dr.GetInt16(ord);

            ord = dr.GetOrdinal("departmentname");
            if (!dr.IsDBNull(ord)) record.DepartmentName = dr.GetString(ord);

            ord = dr.GetOrdinal("multifacilitykey");
            if (!dr.IsDBNull(ord)) record.MultiFacilityKey = dr.GetInt16(ord);

            ord = dr.GetOrdinal("facilityname");
            if (!dr.IsDBNull(ord)) record.MultiFacilityName = dr.GetString(ord);

            list.Add(record);
          }
        }
      }
      catch (Exception ex)
      {
        Logging.Fatal(ex);
      }

      return list;
    }

    /// <summary>
    /// Determine whether user is assigned to department
    /// </summary>
    public bool UserAssignedToDepartment(int userKey, int deptKey, out string msg)
    {
      msg = string.Empty;

      try
      {
        using (OracleConnection cn = new OracleConnection(new NetworkCredential(string.Empty, DBInfo.ConnectionString).Password))
        {
          cn.Open();

          OracleCommand cmd = new OracleCommand()
          {
            Connection = cn,
            CommandText = "SELECT  ud.expirationdate, ud.departmentkey FROM userdept ud WHERE ud.userkey = " +
              userKey.ToString() + " and ud.departmentkey = " + deptKey.ToString(),
            CommandType = CommandType.Text
          };

          OracleDataReader dr = cmd.ExecuteReader();
          // Only the first matching assignment row is looked at.
          if (!dr.Read())
          {
            msg = "User is not assigned to this department.";
            return false;
          }

          int ord = dr.GetOrdinal("expirationdate");
          // A null expiration date means the assignment never expires, so the method falls through
          // to true.
          if (!dr.IsDBNull(ord))
          {
            // A second query asks the database whether the expiration date is still in the future,
            // instead of comparing dates on the client.
            OracleCommand cmd2 = new OracleCommand()
            {
              Connection = cn,
              CommandText = "SELECT  ud.expirationdate, ud.departmentkey FROM userdept ud WHERE ud.userkey = " +
              userKey.ToString() + " and ud.departmentkey = " + deptKey.ToString() + " and ud.expirationdate > sysdate ",
              CommandType = CommandType.Text
            };

            OracleDataReader dr2 = cmd2.ExecuteReader();
            if (!dr2.Read())
            {
              msg = "User has expired at this department.";
              return false;
            }
          }
        }
      }
      catch (Exception ex)
      {
        Logging.Fatal(ex);
        msg = "Unable to verify department assignment.";
        return false;
      }

      // On success msg stays empty.
      return true;
    }

    private void LoadForbidden()
    {
      // The table is filled only once; later calls return right away if it already holds any
      // entry.
      if (ForbiddenInput.Input.Count > 0)
        return;

      ForbiddenInput.Input.Add(1, "insert");
      ForbiddenInput.Input.Add(2, "delete");
      ForbiddenInput.Input.Add(3, "update");
      ForbiddenInput.Input.Add(4, "commit");
      ForbiddenInput.Input.Add(5, "rollback");
    }

    public bool IsSafeDataEntry(string input)
    {
      // Allows only ASCII letters, digits, spaces and the trailing literal '-'. The empty string
      // matches because of '*'. A null input makes IsMatch throw ArgumentNullException.
      Regex r = new Regex("^[a-zA-Z0-9 -]*$");

      return r.IsMatch(input);
    }

    public bool IsSafeSentenceEntry(string input)
    {
      // In the class, ",-." is a range from ',' to '.', so it allows ',', '-' and '.', along with
      // letters, digits, space, '!' and '?'.
      Regex r = new Regex("^[a-zA-Z0-9 !,-.?]*$");

      return r.IsMatch(input);
    }
  }
}
