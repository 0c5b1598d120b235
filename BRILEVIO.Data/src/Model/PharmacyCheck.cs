/*
 * Models one pharmacy-check code with its approving pharmacist, creation and expiry dates, status,
 * and the patient, user, supply and department it applies to. InsertPharmacyCode and
 * FindUnusedPharmacyCode pass these properties to MedServerData and store the returned key in
 * PharmacyCheckKey, where -1 means failure or no match. The two queue methods forward their
 * arguments to the data layer and use no instance state.
 */
using System;
using System.Linq;
using BRILEVIO.Data.DataLayer;
using BRILEVIO.Log;

namespace BRILEVIO.Data.Model
{
    public class PharmacyCheck
    {
        public PharmacyCheck()
        {
            SupplyInfo = null;
            PatientInfo = null;            
        }

        public int PharmacyCheckKey { get; set; }
        public string ApprovingPharmacist { get; set; }
        public string Code { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime ExpirationDate { get; set; }

#region Fields from PharmacyCheckStatus

        public int StatusKey { get; set; }
        public EventStatus EventStatus { get; set; }
        
#endregion
        public int PatientKey { get; set; }
        public int UserKey { get; set; }
        public int SupplyKey { get; set; }
        public int DepartmentKey { get; set; }

        public Supply SupplyInfo { get; set; }
        public Patient PatientInfo { get; set; }

        public bool InsertPharmacyCode()
        {
            MedServerData md = new MedServerData();
            PharmacyCheckKey = md.InsertPharmacyCode(ApprovingPharmacist, Code,
                                       CreationDate, ExpirationDate,
                                       StatusKey, PatientKey, UserKey, SupplyKey, DepartmentKey);
            
            // A -1 from the data layer means no key was produced; PharmacyCheckKey keeps that -1
            // after the call.
            if (PharmacyCheckKey == -1) return false;
            else
                return true;
        }

        public bool FindUnusedPharmacyCode(ref bool expiredCodeFound, out string approvingPharmacist)
        {
            // Requires Facility to have a current department, whose key is read directly; the
            // DepartmentKey property is not used for this lookup.
            int deptKey = Facility.Instance.GetCurrentDepartment(false).Key;
            MedServerData md = new MedServerData();
            // expiredCodeFound is passed by ref, so the caller must set it first and then sees
            // whatever the lookup leaves in it.
            PharmacyCheckKey = md.FindUnusedPharmacyCode(Code, PatientKey, SupplyKey, deptKey,
                                                            ref expiredCodeFound, out approvingPharmacist);

            if (PharmacyCheckKey == -1) return false;
            else
                return true;
        }

        public bool UpdateQueueOrder(int queueKey, int pharmacyCheckKey)
        {
            MedServerData md = new MedServerData();
            return md.UpdateQueueOrder(queueKey, pharmacyCheckKey);
        }

        public bool UpdateQueueOrderRange(int queueKey, decimal slidingRangeQuantity)
        {
            MedServerData md = new MedServerData();
            return md.UpdateQueueOrderRange(queueKey, slidingRangeQuantity);
        }

    }
}
