/*
 * Builds the display state for one patient medication order from a MedOrder. The state covers
 * formatted dose, quantity, dispense and give-time text, alert flags, a computed order state,
 * child rows for extra supplies, and the department's DT locations. All of it is computed once in
 * the constructor. The first supply supplies the headline fields, and each further supply becomes
 * a child row. The order state starts Unspecified and becomes Unable when the logged-in user lacks
 * the right to any supply. Otherwise the selected give schedule may raise it to Due or Late.
 * AckChangeNewStatus passes straight through to the wrapped order.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using Caliburn.Micro;
using NursingWorkStation.Features.Patients.DTList;
using BRILEVIO.Data;
using BRILEVIO.Data.Model;

namespace NursingWorkStation.Features.Patients.PatientMedOrder
{
    public class PatientMedOrderItemViewModel : Screen
    {
        public UIObservable<string> Medication { get; set; }
        public UIObservable<string> OrderDose { get; set; }
        public UIObservable<string> OrderQty { get; set; }
        public UIObservable<string> LastDispensed { get; set; }
        public UIObservable<string> NewOrChanged { get; set; }
        public UIObservable<string> Frequency { get; set; }
        public UIObservable<string> Instructions { get; set; }
        public UIObservable<string> Comments { get; set; }
        public UIObservable<MedOrderStates> MedOrderState { get; set; }

        public ObservableCollection<MedOrderSupplyItemViewModel> MedOrderSpplies { get; set; }

        public ObservableCollection<DTSupplyListViewModel> AvaliableDtList { get; set; }
        public ObservableCollection<Image> SupplyLocations { get; set; }
        public UIObservable<string> GiveTime { get; set; }

        public UIObservable<bool> IsMultiSupply { get; set; }
        public UIObservable<bool> IsPharmacyCheckRequired { get; set; }
        public UIObservable<bool> IsHighAlert { get; set; }

        public UIObservable<bool> IsSlidingRange { get; set; }
        public UIObservable<bool> HasLocations { get; set; }        
        public int? QueueKey { get; set; }

        /// <summary>
        /// Key of the give schedule this row stands for, or null. When set, it selects the schedule
        /// that drives Due or Late and the displayed give time.
        /// </summary>
        public int? GiveSheduleKey { get; set; }
        public int MedicationOrderKey { get; set; }

        public int VisitKey { get; set; }
        public int PatientKey { get; set; }
        /// <summary>
        /// Taken from the first supply only, even when the order has several supplies.
        /// </summary>
        public int SupplyKey { get; set; }
        
        public decimal? MedorderSupplySlidingRangeQty { get; set; }


        public MedOrder MedOrder { get; set; }

        public bool IsSelected { get; set; }

        public bool IsPreSelected { get; set; }

        /// <summary>
        /// The order must have at least one supply, because the first entry is indexed without a
        /// check. An empty supply list makes construction throw.
        /// </summary>
        public PatientMedOrderItemViewModel(MedOrder medOrder, int? giveSheduleKey, int patientKey)
        {

            MedOrder = medOrder;
            
            GiveSheduleKey = giveSheduleKey;
            MedicationOrderKey = medOrder.MedicationOrderKey;

            VisitKey = medOrder.VisitKey;
            SupplyKey = medOrder.OrderSupplies[0].SupplyItem.SupplyKey;
            PatientKey = patientKey;


            Medication = new UIObservable<string>();
            OrderDose = new UIObservable<string>();
            LastDispensed = new UIObservable<string>();
            NewOrChanged = new UIObservable<string>();
           
            OrderQty = new UIObservable<string>();
            // These start as empty strings, so they stay blank when the order has nothing for
            // them. LastDispensed and OrderQty use the parameterless constructor instead.
            Frequency = new UIObservable<string>("");
            Instructions = new UIObservable<string>("");
            Comments = new UIObservable<string>("");
            MedOrderState = new UIObservable<MedOrderStates>(MedOrderStates.Unspecified);
            MedOrderSpplies = new ObservableCollection<MedOrderSupplyItemViewModel>();
            AvaliableDtList = new ObservableCollection<DTSupplyListViewModel>();
            HasLocations = new UIObservable<bool>(false);
            GiveTime = new UIObservable<string>("");
            QueueKey = null;
            IsMultiSupply = new UIObservable<bool>(false);
            IsPharmacyCheckRequired = new UIObservable<bool>(false);
            IsHighAlert = new UIObservable<bool>(false);
            IsSlidingRange = new UIObservable<bool>(false);
            MedorderSupplySlidingRangeQty = null;

            Medication.Value = $@"{medOrder.OrderSupplies[0].SupplyItem.FullDisplayName}";
            // Dose and units are joined with a single space, so a dose of 5 with units mg reads "5
            // mg".
            OrderDose.Value = $@"{medOrder.OrderSupplies[0].Dose}";

            OrderDose.Value = OrderDose.Value + @" " + medOrder.OrderSupplies[0].DoseUnits;

            // Only the first character of the change flag's name is shown.
            NewOrChanged.Value = $@"{medOrder.ChangeFlag.ToString().Substring(0, 1)}";
            if (medOrder.OrderSupplies[0].LastDispenseDate != null)
            {
                // The format depends on the culture. fr-CA gets a numeric month-day, and every
                // other culture gets the day with an abbreviated month name. Both end in 24-hour
                // time without a colon. A supply that was never dispensed leaves this field unset.
                if (BelnoNorCultureInfo.Culture == "fr-CA")
                {
                    LastDispensed.Value = medOrder.OrderSupplies[0].LastDispenseDate.Value.ToString("MM-dd HHmm");
                }

                else
                {
                    LastDispensed.Value = medOrder.OrderSupplies[0].LastDispenseDate.Value.ToString("dd-MMM HHmm");
                }
            }

            IsHighAlert.Value = medOrder.OrderSupplies[0].SupplyItem.IsHighAlert;
            IsPharmacyCheckRequired.Value = medOrder.OrderSupplies[0].SupplyItem.IsPharmacyCheckRequired;
            IsSlidingRange.Value = medOrder.OrderSupplies[0].IsSlidingRange;
              
            // A sliding range shows min and max, so min 1, max 3 and units tab gives "1 - 3 tab".
            // Otherwise the fixed quantity is shown, or nothing when the quantity is null.
            if (medOrder.OrderSupplies[0].IsSlidingRange)
            {
                OrderQty.Value = $@"{medOrder.OrderSupplies[0].MinQuantity} - {medOrder.OrderSupplies[0].MaxQuantity} {medOrder.OrderSupplies[0].SupplyItem.SizeUnits}";
            }
            else if (medOrder.OrderSupplies[0].Quantity != null)
            {
                OrderQty.Value = $@"{medOrder.OrderSupplies[0].Quantity} {medOrder.OrderSupplies[0].SupplyItem.SizeUnits}";
            }

            // An Unable state set here is never lowered later: the schedule checks below only
            // apply Due or Late when the state is not already Unable.
            if (!BRILEVIONode.Instance.LoggedInUser.HasSupplyRight(medOrder.OrderSupplies[0].SupplyItem))
            {
                MedOrderState.Value = MedOrderStates.Unable;
            }

            // Supplies after the first become child rows with their own sliding-range and
            // pharmacy-check flags; the order keeps the first supply's and is high-alert if any
            // supply is.
            if (medOrder.OrderSupplies.Count > 1)
            {
                for (int i = 1; i < medOrder.OrderSupplies.Count; i++)
                {
                    MedOrderSpplies.Add( new MedOrderSupplyItemViewModel(medOrder.OrderSupplies[i]));
                    IsMultiSupply.Value = true;
                    IsHighAlert.Value = IsHighAlert.Value || medOrder.OrderSupplies[i].SupplyItem.IsHighAlert;

                    if (!BRILEVIONode.Instance.LoggedInUser.HasSupplyRight(medOrder.OrderSupplies[i].SupplyItem))
                    {
                        MedOrderState.Value = MedOrderStates.Unable;
                    }
                }

            }

            // If an order is both PRN and one-time, the one-time label wins because it is assigned
            // second. A matching give schedule below overwrites either label with its time.
            if (medOrder.IsPRN)
            {
                GiveTime.Value = Properties.Resources.PRN;                
            }
            if (MedOrder.IsOneTimeOrder)
            {
                GiveTime.Value = Properties.Resources.x1;
            }

            if (giveSheduleKey != null)
            {
                // A key with no matching schedule leaves the state and give time as they were set
                // above.
                var sched = medOrder.GiveSchedules.Find(x => x.Key == giveSheduleKey);

                if (sched != null)
                {
                    if (sched.IsDue && MedOrderState.Value != MedOrderStates.Unable)
                    {
                        MedOrderState.Value = MedOrderStates.Due;
                    }

                    // Late is tested after Due, so a schedule that is both due and late ends as
                    // Late.
                    if (sched.IsLate && MedOrderState.Value != MedOrderStates.Unable)
                    {
                        MedOrderState.Value = MedOrderStates.Late;
                    }

                    if (BelnoNorCultureInfo.Culture == "fr-CA")
                    {
                        GiveTime.Value = sched.GiveTime.ToString("MM-dd HHmm");
                    }
                    else
                    {
                        GiveTime.Value = sched.GiveTime.ToString("dd-MMM HHmm");
                    }
                }
            }

            // Instructions always gets a labelled line, falling back to the NONE text. Frequency
            // and Comments are only filled when the order has a value for them.
            if (!String.IsNullOrEmpty(medOrder.SpecialInstructions))
            {
                Instructions.Value = Properties.Resources.Instructions + @": " + medOrder.SpecialInstructions;
            }
            else
            {
                Instructions.Value = Properties.Resources.Instructions + @": " + Properties.Resources.NONE;
            }

            if (!String.IsNullOrEmpty(medOrder.Frequency))
            {
                Frequency.Value = $@"{Properties.Resources.Freq}: {medOrder.Frequency}";
            }

            if (!String.IsNullOrEmpty(medOrder.OrderComments))
            {
                Comments.Value = $@"{Properties.Resources.Comments}: {medOrder.OrderComments}";
            }
            
            // Creates one DTSupplyListViewModel per med order DT in the current department, each
            // given the full supply list. HasLocations becomes true once any of them reports
            // available and is never set back to false.
            var department = Facility.Instance.GetCurrentDepartment();            
            var allDts = department.GetMedOrderDTs();

            
            foreach (ApplicationInfo dt in allDts)
            {
                var dtAppItem = new DTSupplyListViewModel(dt, medOrder.OrderSupplies);                
                AvaliableDtList.Add(dtAppItem);

                if (dtAppItem.IsAvaliable.Value == true )
                {
                    HasLocations.Value = true;
                }
            }
        }

        /// <summary>
        /// Passes through to the wrapped MedOrder; this view model keeps no state of its own for
        /// it.
        /// </summary>
        public void AckChangeNewStatus()
        {
            MedOrder.AckChangeNewStatus();
        }
        
    }
}
