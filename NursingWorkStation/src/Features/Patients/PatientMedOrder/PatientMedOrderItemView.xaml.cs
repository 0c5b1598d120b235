/*
 * Code-behind for a med order row: picking an entry in the available DT list sends that entry to
 * other screens through the event aggregator.
 */
using System.Windows.Controls;
using NursingWorkStation.Features.Patients.DTList;
using NursingWorkStation.Util;

namespace NursingWorkStation.Features.Patients.PatientMedOrder
{
    /// <summary>
    /// Interaction logic for PatientMedOrderItemView.xaml
    /// </summary>
    public partial class PatientMedOrderItemView
    {
        public PatientMedOrderItemView()
        {
            InitializeComponent();
        }

        private void AvaliableDtList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly added item is published, so a change that only clears the
            // selection publishes nothing. The cast assumes the list holds DTSupplyListViewModel
            // items.
            if (e.AddedItems.Count > 0)
            {
                var sel = (DTSupplyListViewModel) e.AddedItems[0];                             
                EventAggregation.Publish(new DtSelectEvent(sel));
            }
        
        }
    }
}
