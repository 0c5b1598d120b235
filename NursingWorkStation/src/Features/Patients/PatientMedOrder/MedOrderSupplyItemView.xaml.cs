/*
 * WPF code-behind for a user control; the constructor only builds the XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace NursingWorkStation.Features.Patients.PatientMedOrder
{
    /// <summary>
    /// Interaction logic for MedOrderSupplyItemView.xaml
    /// </summary>
    public partial class MedOrderSupplyItemView : UserControl
    {
        public MedOrderSupplyItemView()
        {
            InitializeComponent();
        }
    }
}
