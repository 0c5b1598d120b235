/*
 * Code-behind for a user control that does nothing beyond loading its XAML markup.
 */
using System.Windows.Controls;

namespace NursingWorkStation.Features.Patients.DTList
{
    /// <summary>
    /// Interaction logic for DTSupplyListView.xaml
    /// </summary>
    public partial class DTSupplyListView : UserControl
    {
        public DTSupplyListView()
        {
            InitializeComponent();
        }
    }
}
