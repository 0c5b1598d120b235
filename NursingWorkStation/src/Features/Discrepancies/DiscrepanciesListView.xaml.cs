/*
 * Code-behind for the discrepancy list: on a selection change it takes the first newly selected
 * row and broadcasts it through the event aggregator, so other parts of the screen can react.
 */
using System.Windows.Controls;
using NursingWorkStation.Util;

namespace NursingWorkStation.Features.Discrepancies
{
    public partial class DiscrepanciesListView : UserControl
    {
        public DiscrepanciesListView()
        {
            InitializeComponent();
        }

        void DiscrepancySelected(object sender, SelectionChangedEventArgs e)
        {
            // Selection also changes on deselection, when AddedItems is empty; nothing is
            // published then.
            if (e.AddedItems.Count > 0)
            {
                // Each list item is expected to be a DiscrepanciesListItemViewModel; any other
                // type makes this cast throw.
                DiscrepanciesListItemViewModel selectedDiscrepancy = (DiscrepanciesListItemViewModel)e.AddedItems[0];
                // Publish the object so other parts of the screen are aware of changes.
                EventAggregation.Publish(new DiscrepancySelectedEvent(selectedDiscrepancy));
            }
        }

        private void PrevAccessList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
          
        }
    }
}
