using System.Windows.Controls;

namespace NursingWorkStation.Features.Patients.DTList
{
    /// <summary>
    /// Interaction logic for DTListView.xaml
    /// </summary>
    public partial class DTListView : UserControl
    {
        /// <summary>
        /// User control showing a DT name through its DtName binding.
        /// </summary>
        public DTListView()
        {
            InitializeComponent();
        }
    }
}
