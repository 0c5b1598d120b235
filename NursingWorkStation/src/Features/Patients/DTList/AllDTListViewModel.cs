/*
 * Builds the list shown for each DT of the current department and pairs it with supplies from
 * active patients' med orders that the logged-in user has queued. The constructor does all the
 * work once. It gathers the matching supplies, wraps each DT in a DTSupplyListViewModel, and then
 * subscribes to the shared event aggregator.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Caliburn.Micro;
using BRILEVIO.Data;
using BRILEVIO.Data.Model;

namespace NursingWorkStation.Features.Patients.DTList
{
    public class AllDTListViewModel : Screen
    {
        public ObservableCollection<DTSupplyListViewModel> AvaliableDtList { get; set; }
        public AllDTListViewModel()
        {
            AvaliableDtList = new ObservableCollection<DTSupplyListViewModel>();

            var department = Facility.Instance.GetCurrentDepartment();
            var queuedMedOrders = BRILEVIONode.Instance.LoggedInUser.GetQueuedMedOrders();
            var medSupplies = new System.Collections.Generic.List<MedOrderSupply>();
            var patients = department.GetActivePatients();

            // A supply is kept only when the patient's order shares the queued order's medication
            // order key and visit key, and the supply's key equals the queued order's supply key.
            foreach (var medOrder in queuedMedOrders)
            {
                foreach (var patient in patients)
                {
                    if (patients.Any(pt => pt.ActiveVisitKey == medOrder.VisitKey))
                    {
                        var patientMedOrders = patient.GetAllMedOrders(false);
                        foreach (var medOrder2 in patientMedOrders)
                        {
                            if ((medOrder2.MedicationOrderKey == medOrder.MedicationOrderKey) && (medOrder2.VisitKey == medOrder.VisitKey))
                            {
                                foreach (var medOrderSupply in medOrder2.OrderSupplies)
                                {
                                    if (medOrderSupply.SupplyItem.SupplyKey == medOrder.SupplyKey)
                                    {
                                        medSupplies.Add(medOrderSupply);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            var dtList = department.GetMedOrderDTs();
            foreach (var info in dtList)
            {
                // Every DT is given the same combined supply list, not a subset chosen for that
                // DT.
                var dtSupplyListViewModel = new DTSupplyListViewModel(info, medSupplies, true);
                AvaliableDtList.Add(dtSupplyListViewModel);
            }

            Util.EventAggregation.Subscribe(this);
        }
    }
}
