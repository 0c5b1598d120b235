/*
 * WPF code-behind for a user control; the constructor only builds the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace NursingWorkStation.Features.Patients.PatientUsage
{
    /// <summary>
    /// Interaction logic for PatientUsageItemView.xaml
    /// </summary>
    public partial class PatientUsageItemView : UserControl
    {
        public PatientUsageItemView()
        {
            InitializeComponent();
        }
    }
}
