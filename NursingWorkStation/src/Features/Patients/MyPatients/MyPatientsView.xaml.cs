/*
 * Turns the selections in the two lists into aggregator messages instead of calling the view model
 * directly. MyPatientsViewModel handles these messages by moving the selected rows between its
 * collections.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace NursingWorkStation.Features.Patients.MyPatients
{
    public partial class MyPatientsView
    {
        public MyPatientsView()
        {
            InitializeComponent();
        }

        private void AddItem_Click(object sender, RoutedEventArgs e)
        {
            if (AllPatients.SelectedItems == null)
                return;

            // An empty selection still publishes an event with an empty list, and the handler then
            // has nothing to iterate over.
            Util.EventAggregation.Publish(new AddMyPatientEvent(AllPatients.SelectedItems.Cast<PatientListItemViewModel>().ToList()));
        }

        private void RemoveItem_Click(object sender, RoutedEventArgs e)
        {
            if (MyPatients.SelectedItems == null)
                return;

            Util.EventAggregation.Publish(new RemoveMyPatientEvent(MyPatients.SelectedItems.Cast<PatientListItemViewModel>().ToList()));            
        }
    }
}
