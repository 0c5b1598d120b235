/*
 * Links a user to a patient within a department, with the date added; the PatientInfo and UserInfo
 * objects start null and are filled by callers.
 */
using System;
using BRILEVIO.Data.DataLayer;
using BRILEVIO.Log;

namespace BRILEVIO.Data.Model
{
    public class UserPatient
    {
        public UserPatient()
        {
            PatientInfo = null;
            UserInfo = null;
        }

        public int UserKey { get; set; }
        public int PatientKey { get; set; }
        public int DepartmentKey { get; set; }
        public DateTime AddedDate { get; set; }

        public Patient PatientInfo { get; set; }
        public User UserInfo { get; set; }
    }
}
