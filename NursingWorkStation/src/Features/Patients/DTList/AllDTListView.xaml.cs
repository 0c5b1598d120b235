/*
 * Code-behind that only loads the view's XAML when it is constructed.
 */
using System.Windows;

namespace NursingWorkStation.Features.Patients.DTList
{
    public partial class AllDTListView
    {
        public AllDTListView()
        {
            InitializeComponent();
        }
    }
}
