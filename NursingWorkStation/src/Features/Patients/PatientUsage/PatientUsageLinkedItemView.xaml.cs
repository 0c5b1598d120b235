/*
 * WPF code-behind for a user control; the constructor only builds the XAML-defined content through
 * InitializeComponent, with no other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace NursingWorkStation.Features.Patients.PatientUsage
{
    /// <summary>
    /// Interaction logic for PatientUsageLinkedItemView.xaml
    /// </summary>
    public partial class PatientUsageLinkedItemView : UserControl
    {
        public PatientUsageLinkedItemView()
        {
            InitializeComponent();
        }
    }
}
