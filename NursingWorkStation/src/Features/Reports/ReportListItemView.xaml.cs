/*
 * Code-behind for the report list item view; it only loads the XAML content in its constructor.
 */
using System.Windows.Controls;

namespace NursingWorkStation.Features.Reports
{
    /// <summary>
    /// Interaction logic for ReportListItemView.xaml
    /// </summary>
    public partial class ReportListItemView : UserControl
    {
        public ReportListItemView()
        {
            InitializeComponent();
        }
    }
}
