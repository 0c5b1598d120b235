using BRILEVIO.Data;
using BRILEVIO.Data.Model;
using BRILEVIO.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace NursingWorkStation.Models
{
    public class DiscrepancyResolution
    {
        public DateTime EventDate { get; set; }
        public string DrugNameDisplay { get; set; }
        public string DispenseQty { get; set; }
        public string Notes { get; set; }
        public string PatientDisplay { get; set; }
        public string PositionDescription { get; set; }
        public string SystemCount { get; set; }
        public string SystemDispenseCount { get; set; }
        public string UserCount { get; set; }
        public string UserDispenseCount { get; set; }
        public string SupplyTradeName { get; set; }
        public string SupplyGenericName { get; set; }
        public string SupplySize { get; set; }
        public string SupplySizeUnits { get; set; }
        public string SupplyStrength { get; set; }
        public string SupplyForm { get; set; }
        public string DeaSchedule { get; set; }
        public string StatusDescription { get; set; }
    }

    /// <summary>
    /// Builds report rows from the current department's data, flattening nested entities into
    /// display-ready fields.
    /// </summary>
    public class ReportHelper
    {
        public ReportHelper() 
        {
        }

        /// <summary>
        /// Returns discrepancy rows for the range, newest first. If mapping throws, the error is
        /// logged and the rows built so far are returned, so callers can get a partial list rather
        /// than an exception.
        /// </summary>
        public List<DiscrepancyResolution> GetDiscrepancies(DateTime startdate, DateTime enddate)
        {
            var result = new List<DiscrepancyResolution>();

            // This call sits outside the try block, so a failure while fetching the discrepancies
            // reaches the caller instead of being logged here.
            var discrepancies = Facility.Instance.GetCurrentDepartment().GetDiscrepancies(startdate, enddate);

            try
            {

                // Newest events come first, so the report reads from the latest mismatch back to
                // the start of the range.
                foreach (var d in discrepancies.OrderByDescending(t => t.EventDate))
                {
                    var dr = new DiscrepancyResolution();
                    dr.EventDate = d.EventDate;
                    // Counts are stored as strings so the report shows them as text, with no
                    // numeric formatting.
                    dr.DispenseQty = d.Quantity.ToString();
                    dr.SystemDispenseCount = d.SystemDispenseCount.ToString();
                    dr.UserCount = d.UserCountRemaining.ToString();
                    dr.SystemCount = d.SystemCountRemaining.ToString();
                    dr.UserDispenseCount = d.UserDispenseCount.ToString();
                    dr.DrugNameDisplay = d.Supply.FullDisplayName;

                    // When the last name is null or empty, PatientDisplay stays null instead of
                    // holding a lone ", FirstName". Otherwise it becomes "Last, First".
                    if(!string.IsNullOrEmpty(d.Patient.LastName))
                        dr.PatientDisplay = d.Patient.LastName + ", " + d.Patient.FirstName;

                    dr.SupplyTradeName = d.Supply.TradeName.ToString();
                    dr.SupplyGenericName = d.Supply.GenericName.ToString();
                    dr.SupplySize = d.Supply.Size.ToString();
                    dr.SupplySizeUnits = d.Supply.SizeUnits.ToString();
                    dr.SupplyStrength = d.Supply.Strength.ToString();
                    dr.SupplyForm = d.Supply.Form.ToString();
                    dr.DeaSchedule = d.Supply.DEAClass.ToString();
                    // Status is turned into display text here, so the row never holds the raw
                    // status value.
                    dr.StatusDescription = EventStatusToString.Convert(d.Status);
                    dr.Notes = d.ResolutionText;

                    result.Add(dr);
                }
            }
            catch (Exception ex)
            {
                // The outer message is logged first, then each inner exception in turn down to the
                // innermost, one log entry per level.
                Logging.Error(ex.Message);

                var ie = ex.InnerException;

                while (ie != null)
                {
                    Logging.Error(ie.Message);
                    ie = ie.InnerException;
                }
            }
                       
            return result;
        }

        /// <summary>
        /// Returns one flat row per usage record. usageType is passed straight to the department
        /// query, and "patient" is used when it is omitted. There is no try block here, so any
        /// exception reaches the caller.
        /// </summary>
        public List<ReportUsage> GetUsage(DateTime startdate, DateTime enddate, string usageType = "patient")
        {
            var result = new List<ReportUsage>();
            var brilevioFacility = Facility.Instance;
            var department = brilevioFacility.GetCurrentDepartment();

            // With no current department the result is an empty list, not null, so callers can
            // always enumerate it.
            if (department == null)
            {
                return result;
            }

            var usageList = department.GetUsage(startdate, enddate, usageType);
            
            foreach (var u in usageList)
            {
                var r = new ReportUsage();

                // Patient
                r.PatientKey = u.Patient.PatientKey;
                r.ActiveVisitKey = u.Patient.ActiveVisitKey;
                r.VisitStatus = u.Patient.VisitStatus.ToString();
                r.Allergies = u.Patient.Allergies;
                r.Gender = u.Patient.Gender;
                r.LastName = u.Patient.LastName;
                r.FirstName = u.Patient.FirstName;
                r.MiddleName = u.Patient.MiddleName;
                r.Prefix = u.Patient.Prefix;
                r.Suffix = u.Patient.Suffix;
                r.IDNumber = u.Patient.IDNumber;
                r.MedicalRecordNumber = u.Patient.MedicalRecordNumber;

                // Nurse
                r.NurseFirstName = u.User.FirstName;
                r.NurseLastName = u.User.LastName;
                r.NurseUserKey = u.User.UserKey;

                // Position
                r.SupplyPositionKey = u.SupplyPo.SupplyPositionKey;
                r.PhysicalPosition = u.SupplyPo.PhysicalPosition;
                r.LogicalPosition = u.SupplyPo.LogicalPosition;
                r.ControllerKey = u.SupplyPo.ControllerKey;
                r.PositionDescription = u.SupplyPo.Description;

                // Supply
                r.SupplyKey = u.Supply.SupplyKey;
                r.GenericName = u.Supply.GenericName;
                r.TradeName = u.Supply.TradeName;
                r.Form = u.Supply.Form;
                r.Size = u.Supply.Size;
                r.Strength = u.Supply.Strength;
                r.SizeUnits = u.Supply.SizeUnits;
                r.ItemCode = u.Supply.ItemCode;
                r.Refrigerated = u.Supply.Refrigerated;
                r.CDC = u.Supply.CDC;
                // The DEA class is stored as its integer value so the report can group or sort on
                // it as a number.
                r.DEAClass = (int)u.Supply.DEAClass;
                r.PromptPatientSpecific = u.Supply.PromptPatientSpecific;
                r.WitnessRequired = u.Supply.WitnessRequired;
                r.FullDisplayName = u.Supply.FullDisplayName;
                r.CustomerDefinedClass = u.Supply.CustomerDefinedClass;

                // Event
                r.EventKey = u.Event.EventKey;
                r.EventSupplyPositionKey = u.Event.SupplyPositionKey;
                r.EventSupplyKey = u.Event.SupplyKey;
                r.VisitKey = u.Event.VisitKey;
                r.ProcedureKey = u.Event.ProcedureKey;
                r.MedicationOrderKey = u.Event.MedicationOrderKey;
                r.ReasonKey = u.Event.ReasonKey;
                r.UserKey = u.Event.UserKey;
                r.PhysicianKey = u.Event.PhysicianKey;
                r.WitnessUserKey = u.Event.WitnessUserKey;
                r.EventDate = u.Event.EventDate;

                // A null quantity leaves r.Quantity null. Otherwise the sign is dropped, so -2 and
                // 2 both show as 2 and the report lists taken amounts as positive.
                if(u.Event.Quantity != null)
                    r.Quantity = Math.Abs(u.Event.Quantity.Value);

                // The status is converted to display text the same way as in GetDiscrepancies, so
                // both reports use the same wording.
                r.EventStatus = EventStatusToString.Convert(u.Event.EventStatus);
                r.LinkKey = u.Event.LinkKey;
                r.ApplicationKey = u.Event.ApplicationKey;
                r.WithdrawAppKey = u.Event.WithdrawAppKey;
                r.FormKey = u.Event.FormKey;
                r.AutoResolvedEventKey = u.Event.AutoResolvedEventKey;
                r.LocationKey = u.Event.LocationKey;
                r.GiveScheduleKey = u.Event.GiveScheduleKey;
                r.DispenseGroup = u.Event.DispenseGroup;
                r.DispenseVerified = u.Event.DispenseVerified;
                r.SessionID = u.Event.SessionID;
                r.OriginalSupplyKey = u.Event.OriginalSupplyKey;
                r.DiscrepancyFlag = u.Event.DiscrepancyFlag;
                r.EventDateString = u.Event.EventDateString;
                r.Site = u.Event.Site;
                r.Route = u.Event.Route;

                // Physician
                r.PhysicianFirst = u.Physician.PhysicianFirst;
                r.PhysicianLast = u.Physician.PhysicianLast;
                r.PhysicianMiddle = u.Physician.PhysicianMiddle;
                r.PhysicianSuffix = u.Physician.PhysicianSuffix;
                r.PhysicianCode = u.Physician.PhysicianCode;

                // Location
                r.LocationNumber = u.Location.LocationNumber;
                r.LocationDescription = u.Location.LocationDescription;

                // Visit
                r.VisitNumber = u.Visit.VisitNumber;
                r.BedNumber = u.Visit.BedNumber;

                result.Add(r);
            }

            return result;
        }
    }

    /// <summary>
    /// Flat row for the usage reports, with one property per field the report can bind to.
    /// </summary>
    public class ReportUsage
    {
        ///////// PATIENT
        public int PatientKey { get; set; }
        public int ActiveVisitKey { get; set; }
        public string VisitStatus { get; set; }

        public string Allergies { get; set; }

        public string Gender { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string Prefix { get; set; }
        public string Suffix { get; set; }
        public string IDNumber { get; set; }
        public string MedicalRecordNumber { get; set; }

        /////////// USER
        public string NurseFirstName { get; set; }
        public string NurseLastName { get; set; }
        public int NurseUserKey { get; set; }

        ////// POSITION
        public int SupplyPositionKey { get; set; }        // Internal key of SupplyPosition
        public int PhysicalPosition { get; set; }         // Position on the Controller where the supply sits
        public int LogicalPosition { get; set; }          // OffSet of Physical Position for Inventory grouping
        public int ControllerKey { get; set; }            // Controller this Position belongs to
        public string PositionDescription { get; set; }        // User definable Postion name

        //////////// SUPPLY
        public int SupplyKey { get; set; }
        public string GenericName { get; set; }
        public string TradeName { get; set; }
        public string Form { get; set; }
        public string Size { get; set; }
        public string Strength { get; set; }
        public string SizeUnits { get; set; }
        public string ItemCode { get; set; }
        public Char Refrigerated { get; set; }
        public int CDC { get; set; }
        public int DEAClass { get; set; }
        public Char PromptPatientSpecific { get; set; }
        public bool WitnessRequired { get; set; }
        public string FullDisplayName { get; set; }
        public string CustomerDefinedClass { get; set; }

        /////////// EVENT
        // Event Number we assigned
        public int EventKey { get; set; }
        public int? EventSupplyPositionKey { get; set; }        // OffSet of Position the event takes place on
        public int? EventSupplyKey { get; set; }                // OffSet of Supply the event takes place on
        public int? VisitKey { get; set; }                      // OffSet of VisitID the event takes place under
        public int? ProcedureKey { get; set; }                  // Internal procedure number
        public int? MedicationOrderKey { get; set; }
        public int? ReasonKey { get; set; }                     // Assigned Reason the transaction takes place
        public int? UserKey { get; set; }                       // If it is user assisted this is OffSet of person doing the action.
        public int? PhysicianKey { get; set; }                  // OffSet of Ordering Physician
        public int? WitnessUserKey { get; set; }                // OffSet of User assigned to witness for controlled
        public DateTime EventDate { get; set; }                  // Date and time the event is occurring  
        public decimal? Quantity { get; set; }                    // Quantity of supply taken

        // *********** EVENT STATUS ************
        public string EventStatus { get; set; }         // Status of the event
        public int? LinkKey { get; set; }                       // If this is a return connect it to some dispense or the event id of dispense
        public int? ApplicationKey { get; set; }                // Associate it with an application
        public int? WithdrawAppKey { get; set; }                // If we use an application on return
        public int? FormKey { get; set; }                       // If we use a customer form with this 
        /// <summary>
        /// GetUsage never sets SystemCountRemaining, UserCountRemaining, UserDispenseCount or
        /// SystemDispenseCount, so these stay null in its rows.
        /// </summary>
        public decimal? SystemCountRemaining { get; set; }       // System count on the position after this event takes place
        public decimal? UserCountRemaining { get; set; }         // User count on the position after this event takes place
        public int? UserDispenseCount { get; set; }             // If it is user assisted the number assigned for this dispense
        public int? SystemDispenseCount { get; set; }           // Global count of the dispense
        public int? AutoResolvedEventKey { get; set; }          // If this was automatically resolved this is the event that counted it down
        public int? LocationKey { get; set; }                   // Location we have assigned for the event to take place
        public int? GiveScheduleKey { get; set; }
        public int? DispenseGroup { get; set; }                 // Group id for auto resolved events
        public int? DispenseVerified { get; set; }              // We have a return, was it verified in that same grid.
        public string SessionID { get; set; }                   // On a verify for return we will want to know exactly which set were verified to be returned.
        public int? OriginalSupplyKey { get; set; }             // This is where the supply we have originated is

        public char? DiscrepancyFlag { get; set; }              // This Event may have been marked for discrepancy by the controller/user
        public string EventDateString { get; set; }
        public string Site { get; set; }                         // Body Site anatomy location
        public string Route { get; set; }  
        
        ///// Physician info
        public string PhysicianFirst { get; set; }
        public string PhysicianLast { get; set; }
        public string PhysicianMiddle { get; set; }
        public string PhysicianSuffix { get; set; }
        public string PhysicianCode { get; set; }

        ///// Location info
        public string LocationDescription { get; set; }
        public string LocationNumber { get; set; }

        //// Visit (Bed Info)
        public string BedNumber { get; set; }
        public string VisitNumber { get; set; }


    }
}
