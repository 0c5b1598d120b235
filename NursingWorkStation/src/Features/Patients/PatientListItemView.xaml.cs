/*
 * Code-behind for a WPF user control; its constructor only loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace NursingWorkStation.Features.Patients
{
    /// <summary>
    /// Interaction logic for PatientListItemView.xaml
    /// </summary>
    public partial class PatientListItemView : UserControl
    {
        public PatientListItemView()
        {
            InitializeComponent();
        }
    }
}
